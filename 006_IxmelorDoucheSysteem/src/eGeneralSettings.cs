/*
 * Numbers the keys of general settings, such as database version, activation, language, location
 * name, and the notification messages and SMTP options. The values are explicit, so code that
 * refers to settings by number depends on them staying fixed.
 */
namespace Ixmelor.DoucheSysteem
{
    public enum eGeneralSettings
    {
        DbVersion = 1,
        ActivationCode = 2,
        CCU_Is_Started = 3,
        Notification_Message_DisinfectionFailed = 4,
        Notification_Message_NoSplashReport = 5,
        Notification_Message_NoCommunication = 6,
        Notification_Message_TcuCriticalTemperature = 7,
        Notification_SmtpHost = 8,
        Notification_SmtpUserName = 9,
        Notification_SmtpPort = 10,
        Notification_SmtpPassword = 11,
        Notification_SmtpSSL = 12,
        Language = 13,
        LocationName = 14,
        LastNotificationSent = 15,
        Notification_Message_DisinfectionSuccessFull = 16,
        LastTempNotificationSent = 17
    }
}
