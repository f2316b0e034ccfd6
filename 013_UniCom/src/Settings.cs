/*
 * Holds the configuration for the TCP, RAS and serial transports. A Settings object is filled
 * either through its properties or from an .ini-style text file by the internal constructor. That
 * constructor resets fields to their defaults, then reads key = value lines. It maps each key
 * through a Hashtable to a case number and parses the value into the matching field. An unknown
 * key or an unparsable value aborts loading with an exception naming the key. Several setters
 * clamp their input, Clone makes a shallow copy such as the one the serial monitor keeps, and
 * ToString renders every field as one line per setting.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using UniCom.Serial;

namespace UniCom
{
    /// <summary>
    /// The settings class of UniCom. Each UniCom object must have a settings object. These settings are used by all communication protocols.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ProgId("UniCom.Settings")]
    public class Settings
    {
        //general
        bool debugMode = false;
        /// <summary>
        /// Defaults to the system temp directory, evaluated when each object is created.
        /// </summary>
        string logPath = System.IO.Path.GetTempPath();
        int logDays = 30;

        ConnectionTypes connectionType = ConnectionTypes.TCP_IP;

        //for both
        bool usingEncryption = false;

        //TCP
        bool reconnect = true;
        bool encryptionRequired = false;

        /// <summary>
        /// Stays null until the file key or SetRemoteIPAddress sets it; the RemoteIPAddress
        /// property has no setter.
        /// </summary>
        IPAddress remoteIPAddress = null;
        /// <summary>
        /// Both ports start at -1 and change only through their file keys or setters, and neither
        /// checks the range of the value.
        /// </summary>
        int remotePort = -1;
        int localMonitorPort = -1;

        /// <summary>
        /// Seconds an unacknowledged datagram is kept, per the TTL property's description; the
        /// default is 50.
        /// </summary>
        int tTL = 50;

        /// <summary>
        /// Number of resend attempts; neither the file key nor the setter restricts its range.
        /// </summary>
        int sendRetries = 1;

        //Ras 
        int rasCountryCode;		
        string rasAreaCode = "";		
		string rasLocalPhoneNumber = "";
		/// <summary>
		/// Held as a string. The file reader accepts only the listed RASET_ and RASDT_ names, while
		/// the RASDeviceType setter stores any string.
		/// </summary>
		string rasDeviceType = "RASDT_Modem";
		string rasDeviceName = "";						
		string rasUserName = "";
		string rasPassword = "";
		string rasDomain = "";
		/// <summary>
		/// Holds one numeric option value. The file reader sets it to a single mapped constant per
		/// key, and the setter accepts any uint.
		/// </summary>
		uint rasOptions = 0;
		/// <summary>
		/// Redial count; the RASRedials setter floors it at 0, but the file key stores whatever int
		/// it parses.
		/// </summary>
		int rasRedials = 1;
        /// <summary>
        /// ArrayList of strings. The file key appends to it, and SetRASAlternateTelephonenumbers
        /// replaces it with a new list. A Clone shares the same list object.
        /// </summary>
        internal System.Collections.ArrayList rasAlternateTelephonenumber = new System.Collections.ArrayList();

        /// <summary>
        /// Seconds per alive cycle; the setter raises anything below 2 to 2, while the file key
        /// does not.
        /// </summary>
        int aliveCyclusTime = 10;

        /// <summary>
        /// Null until a COM port name is given; ToString then shows an empty value.
        /// </summary>
        string serialComPort = null;

        /// <summary>
        /// Until the file or the setters change them, the serial defaults are 9600 baud, no parity,
        /// 8 data bits, one stop bit and no handshake.
        /// </summary>
        int serialBaudRate = 9600;
        Parity serialParity = Parity.none;
        int serialDataBits = 8;
        StopBits serialStopBits = StopBits.one;
        Handshake serialHandshake = Handshake.none;
        

        /// <summary>
        /// Create a new settings object which will not contain any settings; they are all default.
        /// </summary>
        public Settings()
        {
        }

        /// <summary>
        /// This constructor is called by UniCom to create Settings object from a file.
        /// </summary>
        /// <param name="fileName">The filename of the .ini file from which the settings will be read</param>
        internal Settings(string fileName)
        {
            // Maps each accepted key, spelled exactly as in the file including spaces and case, to
            // the case number used in the switch below. String keys in a Hashtable compare
            // case-sensitively, so "debug mode" is rejected as unknown.
            Hashtable ht = new Hashtable();
            ht.Add("Debug Mode",0);
            ht.Add("Log Path",1);
            ht.Add("Log Days",2);
            ht.Add("Using Encryption",3);
            ht.Add("Encryption Required",4);
            ht.Add("Alive Cyclus Time",5);
            ht.Add("Send Retries",6);
            ht.Add("Time to Life",7);

            ht.Add("Connection Type",8);

            ht.Add("Remote Port",9);
            ht.Add("Local Monitor Port",10);
            ht.Add("Remote IPAddress",11);

            ht.Add("Ras Country Code",12);		
            ht.Add("Ras Area Code",13);		
            ht.Add("Ras Local Phone Number",14);
            ht.Add("Ras Device Type",15);
            ht.Add("Ras Device Name",16);						
            ht.Add("Ras User Name",17);
            ht.Add("Ras Password",18);
            ht.Add("Ras Domain",19);
            ht.Add("Ras Options",20);
            ht.Add("Ras Redials",21);
            ht.Add("Ras Alternate Telephone Numbers",22);

            ht.Add("Serial Com Port",23);
            ht.Add("Serial Baudrate",24);
            ht.Add("Serial Parity",25);
            ht.Add("Serial Data Bits",26);
            ht.Add("Serial Stop Bits",27);
            ht.Add("Serial Handshake",28);

            // Sets the fields back to the same defaults as their initializers, so keys absent from
            // the file leave these values in place.
            debugMode = false;
            logPath = System.IO.Path.GetTempPath();
            logDays = 30;

            connectionType = ConnectionTypes.TCP_IP;

            usingEncryption = false;
            reconnect = true;
            encryptionRequired = false;

            //networks

            remoteIPAddress = null;
            remotePort = -1;
            localMonitorPort = -1;

            tTL = 50;
            sendRetries = 1;

            //RAS network
            rasAreaCode = "";
            rasLocalPhoneNumber = "";
            rasDeviceType = "RASDT_Modem";
            rasDeviceName = "";
            rasUserName = "";
            rasPassword = "";
            rasDomain = "";
            rasOptions = 0;
            rasRedials = 1;
            rasAlternateTelephonenumber = new System.Collections.ArrayList();

            aliveCyclusTime = 10;

            //Serial network
            serialComPort = null;

            serialBaudRate = 9600;
            serialParity = Parity.none;
            serialDataBits = 8;
            serialStopBits = StopBits.one;
            serialHandshake = Handshake.none;
            
            StreamReader sr = null;
            
            try
            {
                // Opening happens outside the parsing try. A missing or locked file is therefore
                // reported as a load error, and the finally that closes sr only runs once sr
                // exists.
                sr = File.OpenText(fileName);
            }
            catch (Exception exc)
            {
                // The inner message is appended, so a missing file reports "Error loading file: "
                // followed by the I/O error text.
                throw new Exception("Error loading file: " + exc.Message);
            }

            try
            {
                string s = null;
                // Reads line by line until ReadLine returns null at end of file; an empty file
                // leaves all the defaults set above.
                while ((s = sr.ReadLine()) != null)
                {
                    s = s.Trim();
                    // Blank lines, lines starting with ';' and '[' section headers are skipped.
                    // Sections therefore carry no meaning, and a key repeated under two sections
                    // is read twice, the later value winning for single-valued fields.
                    if (s != "" && s[0] != ';' && s[0] != '[')
                    {
                        // Only lines with exactly one '=' are used. A line with no '=' or with
                        // several, such as "Ras Password = a=b", is silently ignored rather than
                        // reported.
                        if (s.Split('=').Length == 2)
                        {
                            // Key and value are each trimmed, so "Log Days=7" and "  Log Days  =
                            // 7" read the same.
                            string field = s.Split('=')[0].Trim();
                            string value = s.Split('=')[1].Trim();
                            // An empty key or value, e.g. "Log Days =", also skips the line and
                            // keeps the default.
                            if (value != "" && field != "")
                            {
                                // An unknown key yields null from the Hashtable and aborts
                                // loading. The key text becomes the message, which the outer catch
                                // turns into "Field or value <key> is invalid."
                                object index = ht[field];
                                if (index == null)
                                {
                                    throw new Exception(field);
                                }
                                // Each case parses the value into one field and, on failure,
                                // throws an exception carrying a key name as its message, so
                                // errors reach the caller in the same wrapped form.
                                switch ((int)index)
                                {
                                    case 0:
                                        // Boolean keys accept only the lowercase words true and
                                        // false; "True" or "1" fail.
                                        switch (value)
                                        { 
                                            case "true":
                                                debugMode = true;
                                                break;
                                            case "false":
                                                debugMode = false;
                                                break;
                                            default:
                                                throw new Exception("Debug Mode");
                                        }
                                        break;
                                    case 1:
                                        // Any non-empty text is taken as the log path, without
                                        // checking that the directory exists.
                                        logPath = value;
                                        break;
                                    case 2:
                                        try
                                        {
                                            // int.Parse throws on non-numeric or out-of-range
                                            // text. No clamping happens here, so a negative Log
                                            // Days from the file is kept, unlike with the LogDays
                                            // setter.
                                            logDays = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Log Days");
                                        }
                                        break;
                                    case 3:
                                        switch (value)
                                        {
                                            case "true":
                                                usingEncryption = true;
                                                break;
                                            case "false":
                                                usingEncryption = false;
                                                break;
                                            default:
                                                throw new Exception("Using Encryption");
                                        }
                                        break;
                                    case 4:
                                        switch (value)
                                        {
                                            case "true":
                                                encryptionRequired = true;
                                                break;
                                            case "false":
                                                encryptionRequired = false;
                                                break;
                                            default:
                                                throw new Exception("Encryption Required");
                                        }
                                        break;
                                    case 5:
                                        try
                                        {
                                            // Parsed without the minimum of 2 that the
                                            // AliveCyclusTime setter applies, so a file value of 1
                                            // is kept as 1.
                                            aliveCyclusTime = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Alive Cyclus Time");
                                        }
                                        break;
                                    case 6:
                                        try
                                        {
                                            sendRetries = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Sent Retries");
                                        }
                                        break;
                                    case 7:
                                        try
                                        {
                                            // Stored as parsed, so a negative TTL from the file is
                                            // not raised to 0 as the TTL setter would do.
                                            tTL = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Time to Life");
                                        }
                                        break;
                                    case 8:
                                        switch (value)
                                        {
                                            // The value must match one of the three listed enum
                                            // member names exactly.
                                            case "TCP_IP":
                                                connectionType = ConnectionTypes.TCP_IP;
                                                break;
                                            case "RAS_AND_TCP_IP":
                                                connectionType = ConnectionTypes.RAS_AND_TCP_IP;
                                                break;
                                            case "SERIAL":
                                                connectionType = ConnectionTypes.SERIAL;
                                                break;
                                            default:
                                                throw new Exception("Connection Type");
                                        }
                                        break;
                                    case 9:
                                        try
                                        {
                                            // Stored as parsed, with no check against the 0 to
                                            // 65535 port range.
                                            remotePort = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Remote Port");
                                        }
                                        break;
                                    case 10:
                                        try
                                        {
                                            localMonitorPort = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Local Monitor Port");
                                        }
                                        break;
                                    case 11:
                                        try
                                        {
                                            remoteIPAddress = IPAddress.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            try
                                            {
                                                // GetHostByName may block on DNS and throws for
                                                // names that cannot be resolved; AddressList[0]
                                                // keeps whichever address the resolver lists first.
                                                remoteIPAddress = System.Net.Dns.GetHostByName(value).AddressList[0];
                                            }
                                            catch (Exception)
                                            {
                                                throw new Exception("Remote IPAddress");
                                            }
                                        }
                                        break;
                                    case 12:
                                        try
                                        {
                                            // Only the country code is numeric; the area code and
                                            // phone number below stay strings, so leading zeros
                                            // are kept.
                                            rasCountryCode = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Ras Country Code");
                                        }
                                        break;
                                    case 13:
                                        rasAreaCode = value;
                                        break;
                                    case 14:
                                        rasLocalPhoneNumber = value;
                                        break;
                                    case 15:
                                        switch (value)
                                        {
                                            // Device type names are matched exactly and stored as
                                            // that same string; any other text fails with "Ras
                                            // Device Type".
                                            case "RASET_Phone":
                                                rasDeviceType = "RASET_Phone";
                                                break;
                                            case "RASET_Vpn":
                                                rasDeviceType = "RASET_Vpn";
                                                break;
                                            case "RASET_Direct":
                                                rasDeviceType = "RASET_Direct";
                                                break;
                                            case "RASET_Internet":
                                                rasDeviceType = "RASET_Internet";
                                                break;
                                            case "RASDT_Modem":
                                            case "RASDT_Isdn":
                                            case "RASDT_X25":
                                            case "RASDT_Vpn":
                                            case "RASDT_Pad":
                                            case "RASDT_Generic":
                                            case "RASDT_Serial":
                                            case "RASDT_FrameRelay":
                                            case "RASDT_Atm":
                                            case "RASDT_Sonet":
                                            case "RASDT_SW56":
                                            case "RASDT_Irda":
                                            case "RASDT_Parallel":
                                            case "RASDT_PPPoE":
                                                rasDeviceType = value;
                                                break;
                                            default:
                                                throw new Exception("Ras Device Type");
                                        }
                                        break;
                                    case 16:
                                        rasDeviceName = value;
                                        break;
                                    case 17:
                                        rasUserName = value;
                                        break;
                                    case 18:
                                        rasPassword = value;
                                        break;
                                    case 19:
                                        rasDomain = value;
                                        break;
                                    case 20:
                                        switch (value)
                                        {
                                            // One option name per key is accepted, and it replaces
                                            // any earlier value; for example, RASEO_SwCompression
                                            // gives 512. Options cannot be combined through the
                                            // file.
                                            case "RASEO_UseCountryAndAreaCodes":
                                                rasOptions = 1;
                                                break;
                                            case "RASEO_SwCompression":
                                                rasOptions = 512;
                                                break;
                                            case "RASEO_RequireEncryptedPw":
                                                rasOptions = 1024;
                                                break;
                                            case "RASEO_RequireMsEncryptedPw":
                                                rasOptions = 2048;
                                                break;
                                            default:
                                                throw new Exception("Ras Options");
                                        }
                                        break;
                                    case 21:
                                        try
                                        {
                                            rasRedials = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Ras Redials");
                                        }
                                        break;
                                    case 22:
                                        // Splits on commas and appends each trimmed piece, so "a,
                                        // b" adds two entries. A second such line appends to the
                                        // list rather than replacing it.
                                        string[] numbers = value.Split(',');
                                        try
                                        {
                                            for (int a = 0; a < numbers.Length; a++)
                                            {
                                                // An empty piece, as in "a,,b", is still added, as
                                                // an empty string.
                                                rasAlternateTelephonenumber.Add(numbers[a].Trim());
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Ras Alternate Telephone Numbers");
                                        }
                                        break;
                                    case 23:
                                        serialComPort = value;
                                        break;
                                    case 24:
                                        try
                                        {
                                            // No minimum is applied here, so a 0 from the file is
                                            // kept, whereas the SerialBaudRate setter would store
                                            // 1.
                                            serialBaudRate = int.Parse(value);
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Serial Baudrate");
                                        }
                                        break;
                                    case 25:
                                        switch (value)
                                        {
                                            case "none":
                                                // Parity names are lowercase and must match exactly.
                                                serialParity = Parity.none;
                                                break;
                                            case "odd":
                                                serialParity = Parity.odd;
                                                break;
                                            case "even":
                                                serialParity = Parity.even;
                                                break;
                                            case "mark":
                                                serialParity = Parity.mark;
                                                break;
                                            case "space":
                                                serialParity = Parity.space;
                                                break;
                                            default:
                                                throw new Exception("Serial Parity");
                                        }
                                        break;
                                    case 26:
                                        try
                                        {
                                            serialDataBits = int.Parse(value);
                                            // Values outside 1 to 8 throw an exception with no
                                            // message. The catch below replaces it, so bad text
                                            // and out-of-range numbers both report "Serial Data
                                            // Bits".
                                            if (serialDataBits < 1 || serialDataBits > 8)
                                            {
                                                throw new Exception();
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            throw new Exception("Serial Data Bits");
                                        }
                                        break;
                                    case 27:
                                        switch (value)
                                        {
                                            // Stop-bit names are case-sensitive: "onePointFive"
                                            // works, "OnePointFive" fails.
                                            case "one":
                                                serialStopBits = StopBits.one;
                                                break;
                                            case "onePointFive":
                                                serialStopBits = StopBits.onePointFive;
                                                break;
                                            case "two":
                                                serialStopBits = StopBits.two;
                                                break;
                                            default:
                                                throw new Exception("Serial Stop Bits");
                                        }
                                        break;
                                    case 28:
                                        switch (value)
                                        {
                                            case "none":
                                                // Handshake names are case-sensitive: "XonXoff"
                                                // works, "xonxoff" fails.
                                                serialHandshake = Handshake.none;
                                                break;
                                            case "XonXoff":
                                                serialHandshake = Handshake.XonXoff;
                                                break;
                                            case "CtsRts":
                                                serialHandshake = Handshake.CtsRts;
                                                break;
                                            case "DsrDtr":
                                                serialHandshake = Handshake.DsrDtr;
                                                break;
                                            default:
                                                throw new Exception("Serial Handshake");
                                        }
                                        break;
                                    default:
                                        throw new Exception(field);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Every failure during parsing, including those from int.Parse and DNS, is
                // rewrapped keeping only its message; the original exception type and stack trace
                // are not carried along.
                throw new Exception("Field or value " + exc.Message + " is invalid.");
            }
            finally
            {
                // Runs after both success and failure, so the file handle is released either way.
                sr.Close();
            }
        }

        /// <summary>
        /// Returns the RemoteIPAddress
        /// </summary>
        public IPAddress RemoteIPAddress
        {
            // Read-only; the value comes from the file constructor or from SetRemoteIPAddress.
            get
            {
                return this.remoteIPAddress;
            }
        }

        /// <summary>
        /// The remote port
        /// </summary>
        public int RemotePort
        {
            set
            {
                // Any int is stored, including the initial -1.
                this.remotePort = value;
            }
            get
            {
                return remotePort;
            }
        }

        /// <summary>
        /// The local monitoring port
        /// </summary>
        public int LocalMonitorPort
        {
            set
            {
                this.localMonitorPort = value;
            }
            get
            {
                return localMonitorPort;
            }
        }

        /// <summary>
        /// The amount of resend tries (if a data transmission fails due to transmission error)
        /// </summary>
        public int SendRetries
        {
            set
            {
                sendRetries = value;
            }
            get
            {
                return sendRetries;
            }
        }

        /// <summary>
        /// Whether or not to use encryption for sending and receiving datagrams
        /// </summary>
        public bool UsingEncryption
        {
            set
            {
                usingEncryption = value;
            }
            get
            {
                return usingEncryption;
            }
        }

        /// <summary>
        /// The path to log file.
        /// </summary>
        public string LogPath
        {
            set
            {
                // Not checked; null or a nonexistent directory is stored as given.
                logPath = value;
            }
            get
            {
                return logPath;
            }
        }

        /// <summary>
        /// The amount of days of logs being stored.
        /// </summary>
        public int LogDays
        {
            set
            {
                // Negative values become 0, e.g. -5 stores 0, while 45 stays 45.
                logDays = Math.Max(value,0);
            }
            get
            {
                return logDays;
            }
        }

        /// <summary>
        /// The connection type that is used.
        /// </summary>
        public ConnectionTypes ConnectionType
        {
            set
            {
                connectionType = value;
            }
            get
            {
                return connectionType;
            }
        }

        /// <summary>
        /// Whether or not encryption is required. If encryption is required, both sides must send datagrams encrypted, and unencrypted datagrams will be ignored.
        /// </summary>
        public bool EncryptionRequired
        {
            set
            {
                encryptionRequired = value;
            }
            get
            {
                return encryptionRequired;
            }
        }

        /// <summary>
        /// The amount of seconds that an unacknowledged datagram will be saved; if this TTL has passed the datagram will be deleted and won't be resend.
        /// </summary>
        public int TTL
        {
            set
            {
                // A negative TTL becomes 0, e.g. -1 stores 0.
                tTL = Math.Max(value,0);
            }
            get
            {
                return tTL;
            }
        }

        /// <summary>
        /// Enable debug mode. Debug mode will cause that datagram which are sent will also be received and called by the OnDatagramReceived event. Note: debug works only on datagram level.
        /// </summary>
        public bool DebugMode
        {
            set
            {
                debugMode = value;
            }
            get
            {
                return debugMode;
            }
        }

        /// <summary>
        /// The RAS country code.
        /// </summary>
        public int RASCountryCode
        {
            set
            {
                // Any int is accepted; without a setter call or file key the field keeps its
                // default of 0.
                rasCountryCode = value;
            }
            get
            {
                return rasCountryCode;
            }
        }

        /// <summary>
        /// The RAS area code.
        /// </summary>
        public string RASAreaCode
        {
            set
            {
                rasAreaCode = value;
            }
            get
            {
                return rasAreaCode;
            }
        }

        /// <summary>
        /// The RAS local phone number.
        /// </summary>
        public string RASLocalPhoneNumber
        {
            set
            {
                rasLocalPhoneNumber = value;
            }
            get
            {
                return rasLocalPhoneNumber;
            }
        }

        /// <summary>
        /// The RAS device type.
        /// </summary>
        public string RASDeviceType
        {
            set
            {
                // Stores any string, without the name check the file reader applies.
                rasDeviceType = value;
            }
            get
            {
                return rasDeviceType;
            }
        }

        /// <summary>
        /// The RAS device name.
        /// </summary>
        public string RASDeviceName
        {
            set
            {
                rasDeviceName = value;
            }
            get
            {
                return rasDeviceName;
            }
        }

        /// <summary>
        /// The RAS user name.
        /// </summary>
        public string RASUserName
        {
            set
            {
                rasUserName = value;
            }
            get
            {
                return rasUserName;
            }
        }

        /// <summary>
        /// The RAS password.
        /// </summary>
        public string RASPassword
        {
            set
            {
                rasPassword = value;
            }
            get
            {
                return rasPassword;
            }
        }

        /// <summary>
        /// The RAS domain.
        /// </summary>
        public string RASDomain
        {
            set
            {
                rasDomain = value;
            }
            get
            {
                return rasDomain;
            }
        }

        /// <summary>
        /// The RAS options.
        /// </summary>
        public uint RASOptions
        {
            set
            {
                // Accepts any uint, so a combined option value can be set here, unlike through the
                // file key, which takes a single name.
                rasOptions = value;
            }
            get
            {
                return rasOptions;
            }
        }

        /// <summary>
        /// The RAS redial count.
        /// </summary>
        public int RASRedials
        {
            set
            {
                // Negative counts become 0, e.g. -3 stores 0.
                rasRedials = Math.Max(value, 0);
            }
            get
            {
                return rasRedials;
            }
        }

        /// <summary>
        /// The alive cycle time in seconds; the smallest value is 2 seconds.
        /// </summary>
        public int AliveCyclusTime
        {
            set
            {
                // Values below 2 are raised to 2: 1 stores 2, and 10 stays 10.
                aliveCyclusTime = Math.Max(value, 2);
            }
            get
            {
                return aliveCyclusTime;
            }
        }

        /// <summary>
        /// The string containing the COM port we are using
        /// </summary>
        public string SerialComPort
        {
            set
            {
                // Stored as given; null is possible and shows as an empty value in ToString.
                serialComPort = value;
            }
            get
            {
                return serialComPort;
            }
        }

        /// <summary>
        /// The baud rate of the serial port
        /// </summary>
        public int SerialBaudRate
        {
            set
            {
                // Values below 1 become 1, e.g. 0 stores 1; there is no upper bound.
                serialBaudRate = Math.Max(value, 1);
            }
            get
            {
                return serialBaudRate;
            }
        }
        /// <summary>
        /// The parity of the serial communication
        /// </summary>
        public Parity SerialParity
        {
            set
            {
                serialParity = value;
            }
            get
            {
                return serialParity;
            }
        }

        /// <summary>
        /// The number of data bits (from 1 to 8) of the serial communication
        /// </summary>
        public int SerialDataBits
        {
            set
            {
                // Clamps into 1..8: 0 becomes 1, 12 becomes 8, and 7 stays 7.
                serialDataBits = Math.Min(Math.Max(1, value), 8);
            }
            get
            {
                return serialDataBits;
            }
        }

        /// <summary>
        /// The number of stop bits per character
        /// </summary>
        public StopBits SerialStopBits
        {
            set
            {
                serialStopBits = value;
            }
            get
            {
                return serialStopBits;
            }
        }

        /// <summary>
        /// Obtains or sets the handshake protocol of the serial port
        /// </summary>
        public Handshake SerialHandshake
        {
            set
            {
                serialHandshake = value;
            }
            get
            {
                return serialHandshake;
            }
        }

        /// <summary>
        /// Sets the remote IP address. If the value isn't a valid IP address the remote IP address is cleared.
        /// </summary>
        /// <param name="s">The IP Address</param>
        public void SetRemoteIPAddress(string s)
        {
            try
            {
                // Only literal addresses are accepted. Unlike the file key there is no host-name
                // lookup, so any parse failure, including a null string, clears the address to
                // null.
                remoteIPAddress = IPAddress.Parse(s);
            }
            catch (Exception)
            {
                remoteIPAddress = null;
            }
        }

        /// <summary>
        /// Sets the RAS alternate phone numbers.
        /// </summary>
        /// <param name="numbers">Array of strings; each element will contain an alternate phone number.</param>
        public void SetRASAlternateTelephonenumbers(string[] numbers)
        {
            // A new list is created rather than the old one being cleared, so earlier clones keep
            // their previous list. A null array throws at numbers.Length.
            rasAlternateTelephonenumber = new ArrayList();
            for (int a = 0; a < numbers.Length; a++)
            {
                // Adds each array element to the new list, so later changes to the caller's array
                // do not affect the stored numbers.
                rasAlternateTelephonenumber.Add(numbers[a]);
            }
        }


        /// <summary>
        /// Returns a clone copy of the Settings object.
        /// </summary>
        /// <returns>Another Settings object which contains the same settings.</returns>
        public Settings Clone()
        {
            // MemberwiseClone copies fields shallowly. Value fields are independent, and strings
            // are immutable, but the ArrayList and the IPAddress are the same objects as in the
            // source.
            return (Settings)this.MemberwiseClone();
        }

        /// <summary>
        /// Returns a string containing all the settings.
        /// </summary>
        /// <returns>A string which contains all the settings.</returns>
        public override string ToString()
        {
            // Joins the alternate numbers with ", ": entries a and b give "a, b", and an empty
            // list gives an empty string.
            object[] o = rasAlternateTelephonenumber.ToArray();
            string alternatephones = "";
            for(int a = 0; a < o.Length; a++)
            {
                // The first entry is taken as is, and each later one gets a ", " prefix.
                if (alternatephones == "")
                {
                    alternatephones = o[a].ToString();
                }
                else alternatephones += ", " + o[a];
            }
            // Produces one "Name = value" line per field, separated by \n. Null fields such as an
            // unset remote IP or COM port appear as empty values, because string concatenation
            // treats null as empty.
            return "DebugMode = " + debugMode + "\nLog Path = " + logPath + "\nLog Days = " + logDays + "\n" +
                
                "Connection Type = "+connectionType + "\nUsing Encryption = " + usingEncryption + "\nReconnect = "+reconnect +"\n" +
                "Encrpytion Required = " + encryptionRequired + "\nRemote IP = "+remoteIPAddress +"\nRemote Port = " + remotePort + "\n" +
                "Local Port = " + localMonitorPort + "\nTTL = " + tTL + "\n" +

                "Send Retries = " + sendRetries + "\nRas Country Code = " + rasCountryCode + "\n" +
                "Ras Area Code = " + rasAreaCode + "\nRas Local PhoneNumber = " + rasLocalPhoneNumber + "\n" +
                "Ras Device Type = " + rasDeviceType + "\nRas Device Name = " + rasDeviceName + "\n" +
                "Ras User Name = " + rasUserName + "\nRas Password = " + rasPassword + "\nRas Domain = " + rasDomain + "\n"+
                "Ras Options = " + rasOptions + "\nRas Redials = " + rasRedials + "\n" +
                "Ras Alternate Phonenumbers = " + alternatephones+"\nAlive Cyclus Time = "+aliveCyclusTime +
                
                "\nSerial Com Port = "+serialComPort+"\nSerial Baudrate = "+serialBaudRate+"\n"+
                "Serial Parity = "+serialParity+"\nSerial Data Bits = "+serialDataBits+"\nSerial Stop Bits = "+serialStopBits+"\n"+
                "Serial Handshake = "+serialHandshake;
        }
    }
}
