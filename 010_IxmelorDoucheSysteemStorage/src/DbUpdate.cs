/*
 * Brings the database schema up to the current layout one version step at a time. DoUpdate reads
 * the stored version string and runs the schema change for that version. It then stores the next
 * version and calls itself again. The chain ends when the stored version matches no case, such as
 * "1.08" after the last step or any unknown string. Every step swallows query exceptions, so a
 * change that fails (for example because the table or column already exists) still advances the
 * version.
 */
using System;

namespace Ixmelor.DoucheSysteem.Storage
{
    public class DbUpdate
    {
        /// <summary>
        /// The storage layer used for every query and for reading and writing the version. It is
        /// set once in the constructor.
        /// </summary>
        private StorageManager storageManager;
        public DbUpdate(StorageManager storageManager)
        {
            this.storageManager = storageManager;
        }
        public void DoUpdate()
        {
            // Each case ends by recursing, so a database at "1.00" runs all eight steps in one
            // call: 1.00 → 1.01 → … → 1.08. New steps go at the end as another case keyed on the
            // previous last version.
            switch (storageManager.GetDbVersion())
            {
                case "1.00":

                    //voeg Setting tabel toe
                    try
                    {
                        // If this fails, the exception is ignored and the version still moves on.
                        // A table that already exists therefore doesn't stop the chain.
                        storageManager.ExecuteQuery("CREATE TABLE `setting` (`Id` INT NOT NULL ,`Value` VARCHAR( 500 ) NOT NULL ,PRIMARY KEY ( `Id` ) ) ENGINE = InnoDB");
                    }
                    catch (Exception) { }
                    // The new version is written before recursing so that the next GetDbVersion
                    // call falls into the following case instead of repeating this one.
                    storageManager.SetDbVersion("1.01");
                    // The recursion depth equals the number of steps still to run. The break below
                    // is reached only after all later steps have finished.
                    DoUpdate();
                    break;
                case "1.01":

                    //voeg SplashReport tabel toe
                    try
                    {
                        // The primary key is the pair LanAddress and Date, so one unit can have
                        // only one report per timestamp.
                        storageManager.ExecuteQuery("CREATE TABLE `splashreport` (`LanAddress` INT( 3 ) NOT NULL ,`Date` DATETIME NOT NULL ,`IsManuel` INT( 1 ) NOT NULL ,PRIMARY KEY ( `LanAddress` , `Date` ) ) ENGINE = InnoDB ");
                    }
                    catch (Exception) { }
                    storageManager.SetDbVersion("1.02");
                    DoUpdate();
                    break;
                case "1.02":

                    //unitstate moet lan adres gewoon primary key worden
                    try
                    {
                        // Each statement has its own try, so if one fails the rest still run,
                        // and the version moves to 1.03.
                        storageManager.ExecuteQuery("ALTER TABLE `unitstate` DROP INDEX `LanAddress`");
                    }
                    catch (Exception) { }
                    try
                    {
                        storageManager.ExecuteQuery("ALTER TABLE `unitstate` DROP `Id` ");
                    }
                    catch (Exception) { }
                    try
                    {
                        storageManager.ExecuteQuery("ALTER TABLE `unitstate` ADD PRIMARY KEY ( `LanAddress` ) ");
                    }
                    catch (Exception) { }
                    storageManager.SetDbVersion("1.03");
                    DoUpdate();
                    break;
                case "1.03":
                    //task.result mag null zijn
                    try
                    {
                        storageManager.ExecuteQuery("ALTER TABLE `task` ADD `Result` TEXT NULL ");
                    }
                    catch (Exception) { }
                    storageManager.SetDbVersion("1.04");
                    DoUpdate();
                    break;
                case "1.04":
                    //task.parameter1 wordt varchar(250) utf8
                    try
                    {
                        storageManager.ExecuteQuery("ALTER TABLE `task` CHANGE `Parameter1` `Parameter1` VARCHAR( 250 ) CHARACTER SET utf8 COLLATE utf8_unicode_ci NOT NULL; ");
                    }
                    catch (Exception) { }
                    storageManager.SetDbVersion("1.05");
                    DoUpdate();
                    break;
                case "1.05":
                    //task add ExecutionTime and resultreadtime
                    try
                    {
                        // Two ALTER statements are sent in a single ExecuteQuery call and share
                        // one try block.
                        storageManager.ExecuteQuery("ALTER TABLE `task` ADD ExecutionTime DATETIME; ALTER TABLE `task` ADD ResultReadedTime DATETIME;");
                    }
                    catch (Exception) { }
                    storageManager.SetDbVersion("1.06");
                    DoUpdate();
                    break;
                case "1.06":
                    //change config value to big object(for firmware load)
                    try
                    {
                        // MEDIUMBLOB lets a config value hold far more than a text column, and
                        // existing values are converted in place.
                        storageManager.ExecuteQuery("ALTER TABLE `config` CHANGE `Value` `Value` MEDIUMBLOB NOT NULL;");
                    }
                    catch (Exception) { }
                    storageManager.SetDbVersion("1.07");
                    DoUpdate();
                    break;
                case "1.07":
                    //consumption towards unitstatehistory
                    try
                    {
                        // DEFAULT '0' gives every existing history row a consumption of 0, so the
                        // NOT NULL column can be added to a filled table.
                        storageManager.ExecuteQuery("ALTER TABLE `unitstatehistory` ADD `Consumption` SMALLINT UNSIGNED NOT NULL DEFAULT '0';");
                    }
                    catch (Exception) { }
                    storageManager.SetDbVersion("1.08");
                    DoUpdate();
                    break;
            }

        }
    }
}
