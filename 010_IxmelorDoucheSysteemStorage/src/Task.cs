/*
 * Represents one command in the `task` table, which serves as a queue between the side that
 * requests a command and the side that carries it out. A factory method builds an unsaved Task
 * with an Id of 0. Execute then inserts the task as a row and polls that row every 100 ms until a
 * result appears or the task's time limit runs out. The executing side loads pending rows through
 * GetTaskWhichMustBeExecuted and writes the outcome back with SetResult. Both sides share only the
 * database row. Each side holds its own Task object.
 */
using System;
using Ixmelor.DoucheSysteem.Common;

namespace Ixmelor.DoucheSysteem.Storage
{
    public class Task
    {
        /// <summary>
        /// These values are stored as integers in the TaskId column and cast back when rows are
        /// read, so existing numbers must not change.
        /// </summary>
        public enum eTasksTypes {SetNewConfiguration = 1,StartSplash = 2,StopSlash = 3,StartDisinfection = 4,StartRunningMode = 5,StopRunningMode = 6,StartPulsingSplash =7,OpenThreeWayValve =8,CloseThreeWayValve=9,    GetCCUState = 10,    StopDisinfection = 11,RebootCCU = 12,   GetHardwareId = 13, SetTime= 14, StartDatabaseBackup=15,ResetAllLanAddresses=16, ShutDown=17, ResetToDefaultsAndClear=18, Update=19,   DeleteUnit=20, SetTemperatureOffset=21,ReplaceUnit=22,GetTemperatureOffset=23, CCU_IsActivated=24, Activate_CCU=25,Do_Ucu_Custom_Command=26,TestNotification=27, GetFirmwareVersion = 28,CalibrateWaterConsumption=29,   GetUCUFirmwareInfoCollection=30,UpdateFirmwareUCU=31};
        /// <summary>
        /// NotResultSet (0) marks a row as still pending. Both the polling loop in Execute and the
        /// pending-task query depend on it.
        /// </summary>
        public enum eResults {NotResultSet = 0, Success = 1, Fails_No_Communication_With_Unit = 2, Fails = 3};

        /// <summary>
        /// A value of 0 or less means the task is not yet stored, and Save then inserts instead of
        /// updating.
        /// </summary>
        private long lId;
        public string ResultString { get 
        {
            // Replaces a null result text with an empty string so that the Replace calls in Save
            // can always run.
            if (strResultString == null) { strResultString = ""; }
            return strResultString; 
        }
       
        }
        public long Id { get { return lId; } }
        private byte bLanAddress;
        public byte LanAddress { get { return bLanAddress; } }
        private Task.eTasksTypes taskType;
        public Task.eTasksTypes TaskType { get { return taskType; } }
        private Task.eResults result;
        public Task.eResults Result { get { return result; } }
        private DateTime dtCreationTime = DateTime.Now;
        public DateTime CreationTime { get { return dtCreationTime; } }
        private string strParameter1;
        public string Parameter1 { get { return strParameter1; } }
        private int iParameter2;
        public int Parameter2 { get { return iParameter2; } }
        /// <summary>
        /// Tasks that don't use Parameter3 still need a valid date for the INSERT, so this fixed
        /// default is stored.
        /// </summary>
        private DateTime dtParameter3 = new DateTime(2000, 01, 01);
        public DateTime Parameter3 { get { return dtParameter3; } }
        private string strResultString ="";
        /// <summary>
        /// This is the number of seconds Execute waits for a result. Some factories raise or lower
        /// it, but it is never saved, so a Task loaded from a row always uses the default.
        /// </summary>
        private int iMaxExecutionTimeInSeconds = DEFAULT_EXECUTION_TIME_IN_SECONDS;
        public const int DEFAULT_EXECUTION_TIME_IN_SECONDS = 10;

        /// <summary>
        /// Set only by SetResult. When it is null, Save leaves the ExecutionTime column unchanged.
        /// </summary>
        private DateTime? dtExecutionTime;
        /// <summary>
        /// Set only by Execute once a result has been read back. When it is null, Save leaves the
        /// ResultReadedTime column unchanged.
        /// </summary>
        private DateTime? dtResultReadedTime;

        private Task() { }

        /// <summary>
        /// haal een task uit de database
        /// </summary>
        /// <param name="row"></param>
        private Task(System.Data.DataRow row)
        {
            // Numeric columns are read through ToString and Parse, so they work whatever integer
            // type the driver returns. Parameter3 and CreationTime are cast directly and must come
            // back as DateTime values.
            this.lId = long.Parse(row["Id"].ToString());
            this.bLanAddress = byte.Parse(row["LanAddress"].ToString());
            this.taskType = (eTasksTypes)int.Parse(row["TaskId"].ToString());
            this.strParameter1 = row["Parameter1"].ToString();
            this.iParameter2 = int.Parse(row["Parameter2"].ToString());
            this.dtParameter3 = (DateTime)row["Parameter3"];
            this.result = (eResults)int.Parse(row["ResultId"].ToString());
            this.dtCreationTime = (DateTime)row["CreationTime"];
        }

        /// <summary>
        /// voer de opdracht uit en geeft het resultat terug. return waarde is "Success" indien de taak succesvol is uitgevoerd.
        /// </summary>
        /// <param name="storageManager"></param>
        /// <returns></returns>
        public eResults Execute(StorageManager storageManager)
        {
            // The first Save inserts the row and sets dtCreationTime, which the wait below
            // measures from.
            Save(storageManager);

            //wacht maximaal iMaxExecutionTimeInSeconds seconden op resultaat
            while (DateTime.Now.AddSeconds(-iMaxExecutionTimeInSeconds) < this.CreationTime && this.Result == eResults.NotResultSet)
            {
                System.Threading.Thread.Sleep(100);//elke 100 ms kijk kijken
                RefreshFromDb(storageManager);
            }
            // Only a result that actually came back is marked as read. After a timeout the row
            // keeps NotResultSet and no read time.
            if (this.Result !=eResults.NotResultSet)
            {
                //update dat callcenter het resultaat ophaalt.
                dtResultReadedTime = DateTime.Now;
                // This UPDATE also writes back Result and ResultId, using the values RefreshFromDb
                // just loaded, together with the read time.
                Save(storageManager);
            }
            return this.Result;
        }


        private void Save(StorageManager storageManager)
        {
            // New tasks are inserted. Stored tasks only have their result text, result id and
            // optional timestamps updated, and their parameters are never rewritten.
            if (this.Id < 1)
            {
                if (this.strParameter1 == null) { strParameter1 = ""; }
                // Text longer than 250 characters is cut to its first 249 characters.
                if (strParameter1.Length > 250) { strParameter1 = strParameter1.Substring(0, 249); }

                // The local creation time is what Execute's timeout is measured from, while the
                // row itself receives the database's NOW().
                dtCreationTime = DateTime.Now;
                // Backslashes and single quotes are doubled to keep the text inside its SQL literal,
                // and LAST_INSERT_ID returns the new row's Id in the same call.
                this.lId = long.Parse(storageManager.GetRecordset("INSERT INTO task(LanAddress,TaskId,Parameter1,Parameter2,Parameter3,ResultId,CreationTime) VALUES("+this.LanAddress+","+(int)this.TaskType+",'"+strParameter1.Replace("\\","\\\\").Replace("'","''")+"', "+this.Parameter2+",'"+this.Parameter3.ToString("yyyy-MM-dd HH:mm:ss")+"', "+(int)this.Result+",NOW());SELECT LAST_INSERT_ID();").Rows[0][0].ToString());
            }
            else
            {
                string executionTimeString = "";
                if (dtExecutionTime.HasValue)
                {
                    executionTimeString = ", ExecutionTime='" + dtExecutionTime.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                }
                string readTimeString = "";
                if (dtResultReadedTime.HasValue)
                {
                    readTimeString = ", ResultReadedTime='"  + dtResultReadedTime.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                }
                    // The optional clauses are empty strings when their timestamps are unset, so
                    // the SET list then holds only Result and ResultId.
                    storageManager.ExecuteQuery("UPDATE task SET Result='" + ResultString.Replace("\\", "\\\\").Replace("'", "''") + "', ResultId="+(int)Result+" "+executionTimeString+" "+readTimeString+" WHERE Id=" + Id);
            }
        }
        /// <summary>
        /// Called on the executing side. It records the outcome and execution time in the row, and
        /// the requesting side's poll in Execute picks them up.
        /// </summary>
        public void SetResult(eResults result, StorageManager storageManager, string resultString)
        {
            this.result = result;
            dtExecutionTime = DateTime.Now;
            this.strResultString = resultString;
            Save(storageManager);
        }

        /// <summary>
        /// Only the result fields are reloaded. If the row is missing, meaning zero rows are
        /// returned, the object is left unchanged.
        /// </summary>
        internal void RefreshFromDb(StorageManager storageManager)
        {
            System.Data.DataTable dt = storageManager.GetRecordset("SELECT ResultId, Result FROM task WHERE Id=" + this.Id);
            if (dt.Rows.Count == 1)
            {
                result = (eResults)int.Parse(dt.Rows[0][0].ToString());
                strResultString = dt.Rows[0][1].ToString();        
            }
        }

        /// <summary>
        /// haal een openstaande task op die nog uitgevoerd moet worden
        /// </summary>
        /// <param name="storageManager"></param>
        /// <returns>IF there no task to deal with returns null</returns>
        public static Task GetTaskWhichMustBeExecuted(StorageManager storageManager)
        {
            // Only unresolved rows created within the last 2 seconds qualify. For example, a task
            // created at 12:00:00 can be picked up until 12:00:02 and is skipped after that, even
            // though the requester may still be waiting.
            System.Data.DataTable dt = storageManager.GetRecordset("SELECT * FROM task WHERE ResultId=" + (int)eResults.NotResultSet + " AND ADDTIME(CreationTime,'00:00:02')> NOW()");
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is returned. The query has no ORDER BY, so the
                // database decides which pending task comes first.
                return new Task(dt.Rows[0]);
            }
            return null;
        }
      /// <summary>
      /// start een splash
      /// </summary>
      /// <param name="lanAddress"></param>
      /// <param name="duration">0 == eindeloos</param>
      /// <returns></returns>
        public static Task CreateNewStartSplashTask(byte lanAddress, byte duration)
        {
            // Factories fill in only the fields that their task type uses. Unset fields keep
            // LanAddress 0, Parameter2 0, the default Parameter3 and a 10-second limit.
            Task task = new Task();
            task.bLanAddress = lanAddress;
            task.iParameter2 = duration;
            task.taskType = eTasksTypes.StartSplash;
            return task;
        }

        public static Task CreateNewStartPulsingSplashTask(byte lanAddress,int seconds)
        {
            Task task = new Task();
            task.bLanAddress = lanAddress;
            task.iParameter2 = seconds;
            task.taskType = eTasksTypes.StartPulsingSplash;
            return task;
        }

        public static Task CreateNewStopSplashTask(byte lanAddress)
        {
            Task task = new Task();
            task.bLanAddress = lanAddress;
            task.iParameter2 = 0;
            task.taskType = eTasksTypes.StopSlash;
            return task;
        }

        public static Task CreateNewStartRunningModeTask(byte lanAddress)
        {

            Task task = new Task();
            task.bLanAddress = lanAddress;
            task.taskType = eTasksTypes.StartRunningMode;
            return task;
        }


        public static Task CreateNewStopRunningModeTask(byte lanAddress)
        {
            Task task = new Task();
            task.bLanAddress = lanAddress;
            task.taskType = eTasksTypes.StopRunningMode;
            return task;
        }

        public static Task CreateNewOpenThreeWayValveTask(byte lanAddress)
        {

            Task task = new Task();
            task.bLanAddress = lanAddress;
            task.taskType = eTasksTypes.OpenThreeWayValve;
            return task;
        }

        public static Task CreateNewCloseThreeWayValveTask(byte lanAddress)
        {
            Task task = new Task();
            task.bLanAddress = lanAddress;
            task.taskType = eTasksTypes.CloseThreeWayValve;
            return task;
        }

        /// <summary>
        /// The flag travels as 1 or 0 in Parameter2, because that is the column's only integer
        /// slot.
        /// </summary>
        public static Task CreateNewSetNewConfigurationTask(bool resetNetwork)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.SetNewConfiguration;
            task.iParameter2 = resetNetwork ? 1 : 0;
            return task;
        }

        public static Task CreateNewStartDisinfectionTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.StartDisinfection;
            return task;
        }

        public static Task CreateNewGetCCUStateTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.GetCCUState;
            return task;
        }

        public static Task CreateNewStopDisinfectionTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.StopDisinfection;
            return task;
        }

        public static Task CreateNewRebootCCUTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.RebootCCU;
            return task;
        }

        public static Task CreateNewGetHardwareIdTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.GetHardwareId;
            // The wait for this task's result is shortened to 4 seconds instead of the default 10.
            task.iMaxExecutionTimeInSeconds = 4;
            return task;
        }
        /// <summary>
        /// Let op!! Bij opstarten wordt hiermee officieel bepaald hoe laat hij is !!
        /// </summary>
        /// <param name="newTime"></param>
        public static Task CreateNewSetTimeTask(DateTime newTime)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.SetTime;
            task.dtParameter3 = newTime;
            return task;
        }

        /// <summary>
        /// maakt een nieuwe task voor het maken van een database backup
        /// </summary>
        /// <param name="connectionString">the connection string to the source database</param>
        /// <returns></returns>
        public static Task CreateNewStartDatabaseBackupTask(string connectionString)
        {
            Task task = new Task();
            // The wait is raised to 300 seconds. The connection string in Parameter1 is still
            // subject to Save's 250-character cut.
            task.iMaxExecutionTimeInSeconds = 300;
            task.taskType = eTasksTypes.StartDatabaseBackup;
            task.strParameter1 = connectionString;
            return task;
        }

        public static Task CreateNewResetAllLanAddressesTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.ResetAllLanAddresses;
            return task;
        }

        public static Task CreateNewShutDownTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.ShutDown;
            return task;
        }


        public static Task CreateNewResetToDefaultsAndClearTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.ResetToDefaultsAndClear;
            return task;
        }

        public static Task CreateNewUpdateTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.Update;
            return task;
        }

        public static Task CreateNewDeleteUnitTask(byte lanAddress)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.DeleteUnit;
            task.bLanAddress = lanAddress;
            return task;
        }

        public static Task CreateNewGetTemperatureOffsetTask(byte lanAddress)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.GetTemperatureOffset;
            task.bLanAddress = lanAddress;
            return task;
        }
        public static Task CreateNewSetTemperatureOffsetTask(byte lanAddress, decimal newOffset)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.SetTemperatureOffset;
            // decimal.ToString follows the current culture, so a comma separator is turned into a
            // dot. For example, "1,5" becomes "1.5".
            task.strParameter1 = newOffset.ToString().Replace(",", ".");
            task.bLanAddress = lanAddress;
            return task;
        }

        public static Task CreateNewReplaceUnitTask(byte lanAddressOldUnit,byte lanAddressNewUnit)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.ReplaceUnit;
            task.bLanAddress = lanAddressOldUnit;
            // The old unit's address goes in LanAddress and the new unit's address in Parameter2.
            task.iParameter2 = lanAddressNewUnit;
            return task;
        }
        public static Task CreateNewActivateCCUTask(string activationCode)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.Activate_CCU;
            task.strParameter1 = activationCode;
            return task;
        }

        public static Task CreateNewCCuIsActivatedTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.CCU_IsActivated;
            task.iMaxExecutionTimeInSeconds = 5;
            return task;
        }

        public static Task CreateNewDoUcuCustomCommandTask(string command)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.Do_Ucu_Custom_Command;
            task.strParameter1 = command;
            task.iMaxExecutionTimeInSeconds = 5;
            return task;

        
        }
        public static Task CreateNewGetFirmwareVersionTask(byte lanAddress)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.GetFirmwareVersion;
            task.bLanAddress = lanAddress;
            task.iMaxExecutionTimeInSeconds = 5;
            return task;
        }

        public static Task CreateNewTestNotificationTask(NotificationMessageSetting messageSetting)
        {
            // Throws before any task is built when the addresses fail validation or are empty.
            // Nothing is then stored.
            if (!messageSetting.ValidateAddresses() || string.IsNullOrEmpty(messageSetting.Addresses))
            {
                throw new ArgumentNullException("MessageSetting must have valid values.");
            }

            Task task = new Task();
            task.taskType = eTasksTypes.TestNotification;
            task.iMaxExecutionTimeInSeconds = 5;
            // The address list is passed as text in Parameter1, so Save cuts it to 249 characters
            // if it is longer than 250.
            task.strParameter1 = messageSetting.Addresses;
            return task;
        }


       /// <summary>
       ///  Calibreer een unit door het verbruikt aantal liters mee te geven en de datum van de start van het meetmoment
       /// </summary>
       /// <param name="lanAddress"></param>
       /// <param name="consumptionInLitres"></param>
       /// <param name="starttimeOfMeasurement"></param>
       /// <returns></returns>
        public static Task CreateNewCalibrateWaterConsumptionTask(byte lanAddress,decimal consumptionInLitres, DateTime starttimeOfMeasurement)
        {
            Task task = new Task();
            task.taskType = eTasksTypes.CalibrateWaterConsumption;
            // The litres value is written with a dot separator in the same way as the temperature
            // offset, and the start of the measurement goes in Parameter3.
            task.strParameter1 = consumptionInLitres.ToString().Replace(",",".");
            task.bLanAddress = lanAddress;
            task.dtParameter3 = starttimeOfMeasurement;
            return task;
        }

        public static Task CreateNewGetUCUFirmwareInfoCollectionTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.GetUCUFirmwareInfoCollection;
            task.iMaxExecutionTimeInSeconds = 15;
            return task;
        }

        public static Task CreateNewUpdateFirmwareTask()
        {
            Task task = new Task();
            task.taskType = eTasksTypes.UpdateFirmwareUCU;
            // Firmware updates wait up to 120 seconds for a result, the second-longest limit after
            // the database backup's 300.
            task.iMaxExecutionTimeInSeconds = 120;
            return task;
        }


    }
}
