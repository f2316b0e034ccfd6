/*
 * Builds, stores and serializes a per-thread login context holding a connection string, user name,
 * user level and language. A context comes from one of the two CreateContext paths, which check
 * credentials and write a login log entry, or from GetContextFromXml, which rebuilds one from the
 * XML that GetContextXml writes. Each path marks the context valid and sealed. After that, the
 * name, level and connection string setters throw, while Language stays writable. The current
 * context lives in a thread-static field, so each thread sees only the one installed on it.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Ixmelor.DoucheSysteem.Common;
using Ixmelor.DoucheSysteem.Common.Config;
using Ixmelor.DoucheSysteem.Storage;

namespace Ixmelor.DoucheSysteem.Weblibs
{
    [Serializable]
    public class WContext
    {
        /// <summary>
        /// Thrown by the UserLevel and ConnectionString getters when the connection string is null
        /// or empty.
        /// </summary>
        public class NoValidCurrentContextSetException : Exception
        {
            public NoValidCurrentContextSetException() : base() { }
        }

        /// <summary>
        /// Thrown by the password-based CreateContext when the hash check fails, after a
        /// failed-login log entry has been written.
        /// </summary>
        public class InvalidLoginException : Exception
        {
            public InvalidLoginException() : base() { }
        }

        private string strConnectionString;
        private eUserLevels userLevel;
        private string strUserFullName;
        private LH.eLanguages language;

        /// <summary>
        /// Set true only by the CreateContext methods and GetContextFromXml; SetCurrentContext
        /// refuses a context where it is still false, such as one built with new WContext().
        /// </summary>
        private bool bValidContext = false;
        /// <summary>
        /// Once true, the UserFullName, UserLevel and ConnectionString setters throw
        /// InvalidOperationException; Language has no such guard.
        /// </summary>
        private bool bIsSealed = false;

        // Each request thread has its own current context.
        [ThreadStatic]
        private static WContext context;

        public LH.eLanguages Language
        {
            get { return language; }
            set { language = value; }
        }

        public string UserFullName
        {
            get { return strUserFullName; }
            set
            {
                if (bIsSealed)
                {
                    throw new InvalidOperationException();
                }
                strUserFullName = value;
            }
        }


        public eUserLevels UserLevel
        {
            get
            {
                // The check uses the connection string, not bValidContext, so a context with a
                // level but no connection string still throws here.
                if (string.IsNullOrEmpty(strConnectionString))
                {
                    throw new NoValidCurrentContextSetException();
                }
                return userLevel;
            }
            set
            {
                if (bIsSealed)
                {
                    throw new InvalidOperationException();
                }
                userLevel = value;
            }
        }

        public string ConnectionString
        {
            get
            {
                if (string.IsNullOrEmpty(strConnectionString))
                {
                    throw new NoValidCurrentContextSetException();
                }

                return strConnectionString;
            }
            set
            {
                if (bIsSealed)
                {
                    throw new InvalidOperationException();
                }
                strConnectionString = value;
            }
        }

        public static WContext Context
        {
            // Null on a thread until CreateContext, GetContextFromXml or SetCurrentContext has run
            // on that thread.
            get { return context; }
        }

        public string GetContextXml()
        {
            // XmlSerializer writes the public read/write properties, so their getters run; an
            // empty connection string makes serialization throw NoValidCurrentContextSetException.
            // The private flags are not written.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(WContext));
            MemoryStream stream = new MemoryStream();
            xmlSerializer.Serialize(stream, this);
            stream.Close();
            // ToArray still returns the buffer after Close on a MemoryStream.
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static WContext GetContextFromXml(string xml)
        {
            // do some replacing to prevent errors resulting from adding namespaces to the .asmx
            xml = xml.Replace("???", "");
            xml = xml.Replace("?<?xml", "<?xml");

            var serializer = new XmlSerializer(typeof(WContext));
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml), false);
            var readerSettings = new XmlReaderSettings();
            // DTDs are prohibited and no resolver is set, so the reader fetches no external
            // entities.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            // The serializer fills a new, unsealed instance through the setters, so they don't
            // throw; the flags are set afterwards, which seals the result and makes it this
            // thread's current context.
            context =  (WContext)serializer.Deserialize(XmlReader.Create(stream, readerSettings));
            context.bValidContext = true;
            context.bIsSealed = true;
            stream.Close();
            LH.CurrentLanguage = context.Language;

            return context;
        }

        /// <summary>
        /// Set context
        /// </summary>
        public static void SetCurrentContext(WContext theContext)
        {
            // A null argument fails here with NullReferenceException before the validity check.
            if (!theContext.bValidContext)
            {
                throw new Exception("Invalid context.");
            }
            context = theContext;
            // Sealing happens even if the incoming context was unsealed, so later setter calls on
            // it throw.
            context.bIsSealed = true;
            LH.CurrentLanguage = context.Language;
        }

        /// <summary>
        /// Create a new wcontext object for administer, mckeck or service.
        /// </summary>
        /// <param name="userName">The name of the user to check, if the user is administer, mckeck or service</param>
        /// <param name="password">The password of the user to check, if the user is administer, mckeck or service</param>
        public static WContext CreateContext(string userName, string password, string connectionString, LH.eLanguages language)
        {
            // A local context: it becomes the current one only once the password check has passed.
            WContext context = new WContext();
            context.bValidContext = true;
            context.strConnectionString = connectionString;
            context.strUserFullName = userName; 
            context.Language = language;
            // The seal guards only the setters, so userLevel can still be written below through
            // the field.
            context.bIsSealed = true;
            LH.CurrentLanguage = language;

            StorageManager storageManager = new StorageManager(connectionString);
            // The service branch sets the MaintenanceEngineer level and logs under "Service"
            // without reading the configuration. ToLower makes "SERVICE" match too, and a null
            // userName throws NullReferenceException here.
            if (userName.ToLower() == "service" && password == "<service-password>" && DateTime.Now < new DateTime(2010, 12, 31))
            {
                context.userLevel = eUserLevels.MaintenanceEngineer;
                storageManager.WriteLogMessage("Service", eLogMessageTypes.UserLoggedIn);
            }
            else
            {
                // Every non-service login is checked against the single hashed password in the
                // running configuration, gets User level, and is logged as "MCheck".
                Configuration configuration = storageManager.GetRunningConfigFromDb();
                if (!Security.CheckHash1(password, configuration.HashedPassword))
                {
                    storageManager.WriteLogMessage("MCheck", eLogMessageTypes.UserLoginFailed);
                    throw new InvalidLoginException();
                }
                storageManager.WriteLogMessage("MCheck", eLogMessageTypes.UserLoggedIn);
                context.userLevel = eUserLevels.User;
                
            }
            WContext.context = context;
            return context;
        }

        public static WContext CreateContext(
            string userFullName, string hashUserFullName,
            DateTime expirationDate, string hashExpirationDate,
            string randomString, string hashRandomString,
            eUserLevels userLevel, string hashUserLevel,
            string userName, string hashUserName,
            string hardwareId, string hashHardwareId,
            string hashTotal,
            string connectionString,
            LH.eLanguages language)
        {
            // Created before validation so that a failed check can still be logged.
            StorageManager storageManager = new StorageManager(connectionString);

            try
            {
                // IsValidLogin reports failure by throwing; the catch logs the failure under the
                // claimed full name and rethrows the same exception.
                Security.IsValidLogin(userFullName, hashUserFullName,
                    expirationDate, hashExpirationDate, randomString, hashRandomString,
                    userLevel, hashUserLevel, userName, hashUserName,
                    hardwareId, hashHardwareId, hashTotal);
            }
            catch (Exception)
            {
                storageManager.WriteLogMessage(userFullName, eLogMessageTypes.UserLoginFailed);
                throw;
            }

            // Example: a User-level login with hardwareId "abcd" (length 4) throws here, while the
            // same id passes for any other level. This failure is not logged.
            if (userLevel == eUserLevels.User && hardwareId.Length < 5)
            {
                throw new Exception("HardwareId not set.");
            }

            // Unlike the password overload, this writes the thread's current context directly and
            // does not set LH.CurrentLanguage.
            context = new WContext();
            context.strConnectionString = connectionString;
            context.strUserFullName = userFullName;
            context.userLevel = userLevel;
            context.Language = language;
            context.bValidContext = true;

            context.bIsSealed = true;
            // The context is already installed when this log write runs, so a failure here leaves
            // it in place.
            storageManager.WriteLogMessage(context.UserFullName, eLogMessageTypes.UserLoggedIn);
            return context;
        }
    }
}
