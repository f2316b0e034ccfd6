using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Net.Mail;
using System.Threading;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Common.Disinfection;
using Ixmelor.DoucheSysteem.Domain.Units;

namespace Ixmelor.DoucheSysteem.Domain
{
    /// <summary>
    /// The controller's work beside the unit polling, when it has a database: the event log, the
    /// tasks of the task table, the scheduled disinfection, the state history, the splash reports,
    /// the daily upkeep and the e-mail notifications.
    /// </summary>
    public partial class CCU
    {
        /// <summary>
        /// Unit, DisinfectionProcess and CommunicationManager log with Trace.WriteLine(message,
        /// "&lt;eLogMessageTypes number&gt;"); this writes those lines to the event log.
        /// </summary>
        private class LogListener : TraceListener
        {
            private Storage.StorageManager storageManager;

            internal LogListener(Storage.StorageManager storageManager)
            {
                this.storageManager = storageManager;
            }

            public override void Write(string message) { }

            public override void WriteLine(string message) { }

            public override void WriteLine(string message, string category)
            {
                int id;
                if (!int.TryParse(category, NumberStyles.None, CultureInfo.InvariantCulture, out id))
                    return;
                try
                {
                    storageManager.WriteLogMessage(message, (eLogMessageTypes)id);
                }
                catch (Exception)
                {
                }
            }
        }

        private const int HOUSEKEEPING_INTERVAL_MILLISECONDS = 2000;
        private const int STATE_HISTORY_INTERVAL_MINUTES = 5;
        private const int NOTIFICATION_CHECK_INTERVAL_MINUTES = 1;
        // A unit's last splash may be this much older than its SplashReportInterval.
        private const int SPLASH_REPORT_MARGIN_MINUTES = 10;
        // A notification of units without communication or without splash report, or of a TCU
        // outside its bounds, is sent at most once in this time (settings LastNotificationSent and
        // LastTempNotificationSent).
        private const int NOTIFICATION_REPEAT_HOURS = 24;
        private const int SMTP_TIMEOUT_MILLISECONDS = 4000;

        private LogListener logListener;
        private DateTime dtStartTime = DateTime.Now;
        private Thread thrTasks;
        private Thread thrHousekeeping;
        private DateTime? dtLastScheduledDisinfection;
        private Dictionary<byte, DateTime> dicNextSplashReport = new Dictionary<byte, DateTime>();

        private void StartLog()
        {
            if (storageManager == null)
                return;
            logListener = new LogListener(storageManager);
            Trace.Listeners.Add(logListener);
            if (storageManager.CcuIsStarted() == true)
                Log(eLogMessageTypes.CcuUnexpectedlyShuttedDown, "");
            storageManager.SetSetting(eGeneralSettings.CCU_Is_Started, "1");
            Log(eLogMessageTypes.CpuStarted, "");
        }

        private void StopLog()
        {
            if (logListener == null)
                return;
            storageManager.SetSetting(eGeneralSettings.CCU_Is_Started, "0");
            Log(eLogMessageTypes.CpuStopped, "");
            Trace.Listeners.Remove(logListener);
        }

        private static void Log(eLogMessageTypes type, string message)
        {
            Trace.WriteLine(message, ((int)type).ToString());
        }

        private void StartBackgroundWork()
        {
            if (storageManager == null)
                return;
            thrTasks = new Thread(TaskThread);
            thrTasks.IsBackground = true;
            thrTasks.Start();
            thrHousekeeping = new Thread(HousekeepingThread);
            thrHousekeeping.IsBackground = true;
            thrHousekeeping.Start();
        }

        private void StopBackgroundWork()
        {
            foreach (Thread thread in new[] { thrTasks, thrHousekeeping })
                if (thread != null && thread != Thread.CurrentThread)
                    thread.Join(10000);
        }

        #region Housekeeping
        private void HousekeepingThread()
        {
            DateTime dtLastStateHistory = DateTime.Now;
            DateTime dtLastNotificationCheck = DateTime.Now;
            DateTime dtLastDailyWork = DateTime.MinValue;
            while (!bStopping)
            {
                try
                {
                    StartScheduledDisinfection();
                    if (DateTime.Now >= dtLastStateHistory.AddMinutes(STATE_HISTORY_INTERVAL_MINUTES))
                    {
                        dtLastStateHistory = DateTime.Now;
                        SaveStateHistory();
                    }
                    if (DateTime.Now >= dtLastNotificationCheck.AddMinutes(NOTIFICATION_CHECK_INTERVAL_MINUTES))
                    {
                        dtLastNotificationCheck = DateTime.Now;
                        CheckUnitNotifications();
                    }
                    SaveSplashReports();
                    if (DateTime.Now >= dtLastDailyWork.AddDays(1))
                    {
                        dtLastDailyWork = DateTime.Now;
                        storageManager.ShrinkDatabaseIfNecesarry();
                        // The unit clocks drive the daily reset of the splash counters and the splash calendar.
                        communicationManager.UpdateDatetimeOfAllUnits();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
                for (int i = 0; i < HOUSEKEEPING_INTERVAL_MILLISECONDS / 100 && !bStopping; i++)
                    Thread.Sleep(100);
            }
        }

        /// <summary>
        /// With UseDisinfection set, a disinfection starts once the next start time has passed and
        /// the last disinfection did not start at or after it. A start that fails is not repeated
        /// for the same start time.
        /// </summary>
        private void StartScheduledDisinfection()
        {
            DisinfectionCfg config = runningConfig.DisinfectionConfig;
            if (config == null || !config.UseDisinfection || currentRunMode != eModes.Run)
                return;
            DisinfectionReport lastReport = storageManager.GetLastDisinfectionReport();
            DateTime next = config.GetNextDisinfectionTimeToday(lastReport);
            if (next > DateTime.Now || (lastReport != null && lastReport.StartTime >= next) || dtLastScheduledDisinfection == next)
                return;
            dtLastScheduledDisinfection = next;
            try
            {
                StartDisinfection();
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Scheduled disinfection not started: " + ex.Message);
            }
        }

        /// <summary>
        /// The water used in the last 5 minutes (litres) with each unit's latest state.
        /// </summary>
        private void SaveStateHistory()
        {
            foreach (Unit unit in GetAllUnits())
            {
                UnitState state = unit.CurrentState;
                decimal litres = unit.StateHistory.GetWaterConsumptionOfLast5MinAndReset();
                if (state != null)
                    storageManager.SaveStateHistory(state, (ushort)Math.Min(Math.Round(litres), ushort.MaxValue));
            }
        }

        /// <summary>
        /// At each unit's SplashReportInterval the times of its last automatic and manual splash
        /// are stored as splash reports. A unit whose last splash is older than the interval has
        /// no splash report: that is notified (NoSplashReport). Units without a state are left to
        /// the notification of units without communication.
        /// </summary>
        private void SaveSplashReports()
        {
            List<string> units = new List<string>();
            foreach (Unit unit in GetAllUnits())
            {
                DateTime next;
                if (!unit.SaveSplashReportsInDb || unit.CurrentState == null
                    || (dicNextSplashReport.TryGetValue(unit.LanAddress, out next) && next > DateTime.Now))
                    continue;
                dicNextSplashReport[unit.LanAddress] = DateTime.Now + unit.SplashReportInterval;
                DateTime? auto = communicationManager.GetTimeLastAutoSplash(unit.LanAddress);
                DateTime? manual = communicationManager.GetTimeLastManuelSplash(unit.LanAddress);
                if (auto.HasValue)
                    storageManager.SaveSplashReport(new SplashReport { LanAddress = unit.LanAddress, Date = auto.Value });
                if (manual.HasValue)
                    storageManager.SaveSplashReport(new SplashReport { LanAddress = unit.LanAddress, Date = manual.Value, IsManuelStarted = true });
                DateTime last = auto.GetValueOrDefault() > manual.GetValueOrDefault() ? auto.Value : manual.GetValueOrDefault();
                if (last < DateTime.Now - unit.SplashReportInterval - TimeSpan.FromMinutes(SPLASH_REPORT_MARGIN_MINUTES))
                    units.Add(unit.ToString());
            }
            // Units without communication and without splash report share the setting
            // LastNotificationSent.
            if (units.Count > 0)
                SendLimitedNotification(eNotificationTypes.NoSplashReport, eGeneralSettings.LastNotificationSent, units);
        }
        #endregion

        #region Notifications
        private void CheckUnitNotifications()
        {
            List<string> units = GetAllUnits().FindAll(u => u.HasCommunicationErrors).ConvertAll(u => u.ToString());
            if (units.Count > 0)
                SendLimitedNotification(eNotificationTypes.NoCommunication, eGeneralSettings.LastNotificationSent, units);

            DateTime since = GetSettingTime(eGeneralSettings.LastTempNotificationSent) ?? dtStartTime;
            if (since < dtStartTime)
                since = dtStartTime;
            units = GetAllUnits().FindAll(u => u.UnitType == UnitCfg.eUnitTypes.TCU && u.UnitWasOutsideCriticalBounds(since, storageManager)).ConvertAll(u => u.ToString());
            if (units.Count > 0)
                SendLimitedNotification(eNotificationTypes.TcuCriticalTemperature, eGeneralSettings.LastTempNotificationSent, units);
        }

        private void SendLimitedNotification(eNotificationTypes type, eGeneralSettings lastSent, List<string> units)
        {
            DateTime? last = GetSettingTime(lastSent);
            if (last.HasValue && last.Value.AddHours(NOTIFICATION_REPEAT_HOURS) > DateTime.Now)
                return;
            if (SendNotification(type, null, units))
                storageManager.SetSetting(lastSent, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        private DateTime? GetSettingTime(eGeneralSettings setting)
        {
            DateTime time;
            if (DateTime.TryParseExact(storageManager.GetSetting(setting), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
                return time;
            return null;
        }

        /// <summary>
        /// A finished disinfection is reported by its result, outside the poll thread.
        /// </summary>
        private void SendDisinfectionNotification(DisinfectionReport report)
        {
            if (storageManager == null || report == null)
                return;
            eNotificationTypes type = report.Result == eDisinfectionResult.Success ? eNotificationTypes.DisinfectionSuccessFull : eNotificationTypes.DisinfectionFailed;
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    SendNotification(type, null, new List<string>());
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Notification not sent: " + ex.Message);
                }
            });
        }

        /// <summary>
        /// Mails the message of the type, in the language of the setting Language, to the
        /// addresses given, or else to those set for the type. False when there is no address;
        /// SmtpException when the server refuses.
        /// </summary>
        private bool SendNotification(eNotificationTypes type, string addresses, List<string> units)
        {
            NotificationSettings settings = storageManager.GetNotificationSettings();
            NotificationMessageSetting messageSetting = addresses != null
                ? new NotificationMessageSetting { NotificationType = type, Addresses = addresses }
                : settings.NotificationMessageSettings.Find(m => m.NotificationType == type);
            List<string> emails = messageSetting == null ? new List<string>() : messageSetting.GetEmails();
            if (emails.Count == 0 || string.IsNullOrEmpty(settings.SmtpHost))
                return false;

            int language;
            LH.eLanguages lang = int.TryParse(storageManager.GetSetting(eGeneralSettings.Language), out language) ? (LH.eLanguages)language : LH.eLanguages.Dutch;
            string location = storageManager.GetSetting(eGeneralSettings.LocationName);
            string from = settings.SmtpUserName != null && settings.SmtpUserName.Contains("@") ? settings.SmtpUserName : "ccu@localhost";
            using (MailMessage mail = new MailMessage())
            using (SmtpClient smtp = new SmtpClient(settings.SmtpHost, settings.SmtpPortNumber))
            {
                mail.From = new MailAddress(from);
                foreach (string email in emails)
                    mail.To.Add(email);
                mail.Subject = LH.GetNotificationSubject(lang) + (string.IsNullOrEmpty(location) ? "" : " " + location);
                mail.Body = LH.GetNotificationMessage(lang, type) + Environment.NewLine + string.Join(Environment.NewLine, units.ToArray());
                smtp.EnableSsl = settings.SmtpUseSSL;
                smtp.Timeout = SMTP_TIMEOUT_MILLISECONDS;
                if (!string.IsNullOrEmpty(settings.SmtpUserName))
                    smtp.Credentials = new NetworkCredential(settings.SmtpUserName, settings.SmtpPassword);
                smtp.Send(mail);
            }
            return true;
        }
        #endregion
    }
}
