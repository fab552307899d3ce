/*
 * Reads service endpoints and a mode from SystemConfig.xml and forwards calls to the remote SOAP
 * service through DXPServiceService. The settings are parsed into a static table when the first
 * Helper is built, and later instances reuse it; each constructor then copies the settings into
 * fields. service picks an endpoint by RemoteServerType and, in the main mode, falls back from the
 * main URL to the slave URL with retries. registerSELRETOR uses one URL chosen by that setting and
 * returns the reply as text.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;


namespace DXPApp
{
    public class Helper
    {
        private string serviceURL;
        private string serviceURLSlave;
        private string serviceURLBak;

        /// <summary>
        /// Every Helper shares this table. It stays empty until initProperty succeeds, and
        /// initProperty then replaces it as a whole.
        /// </summary>
        private static Hashtable property = new Hashtable();

        private string compressType;

        private string remoteType; //0-主 1-备
        /// <summary>
        /// A new proxy is created on every call, so this holds only the one used last.
        /// </summary>
        private DXPServiceService dxpService;

        /// <summary>
        /// The file is opened relative to the process's current directory, and a missing file
        /// throws from the constructor.
        /// </summary>
        private readonly string ConfigFileName = "SystemConfig.xml";
        private readonly string NameAttriName = "name";
        private readonly string ValueAttriName = "value";
        private readonly string StrServiceURL = "ServiceURL";
        private readonly string StrServiceURLSlave = "ServiceURLSlave";
        private readonly string StrServiceURLBak = "ServiceURLBak";
        private readonly string StrRemoteServerType = "RemoteServerType";
        private readonly string StrCompressType = "CompressType";


        public Helper()
        {
            // This must run before the reads below. A name that is absent from the file leaves its
            // field null.
            initProperty();
            serviceURL = (string)property[StrServiceURL];
            serviceURLSlave = (string)property[StrServiceURLSlave];
            serviceURLBak = (string)property[StrServiceURLBak];
            remoteType = (string)property[StrRemoteServerType];
            compressType = (string)property[StrCompressType];
        }

        private void initProperty()
        {
            /// If the config xml file has been loaded yet.
            if (property.Count > 0) return;

            string tmp = "";
            string val = "";
            /// Filled whole before it takes the place of the static table.
            Hashtable table = new Hashtable();
            /// 获取配置文件
            FileStream fs = new FileStream(ConfigFileName, FileMode.Open);
            XmlDocument doc = new XmlDocument();
            // With no resolver set, external DTDs or entities referenced by the file are not
            // fetched during Load.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fs);
            }
            finally
            {
                // Closing in finally releases the file even when the XML is malformed and Load
                // throws.
                fs.Close();
            }
            XmlElement root = doc.DocumentElement;
            for (int i = 0; i < root.ChildNodes.Count; i++)
            {
                /// Comments and other non-element nodes carry no setting.
                XmlElement ele = root.ChildNodes[i] as XmlElement;
                if (ele == null) continue;
                tmp = ele.GetAttribute(NameAttriName);
                // Only these five names are kept, and any other element is ignored.
                if (tmp == StrServiceURL
                    || tmp == StrServiceURLSlave
                    || tmp == StrServiceURLBak
                    || tmp == StrRemoteServerType
                    || tmp == StrCompressType)
                {
                    val = ele.GetAttribute(ValueAttriName);
                    // Hashtable.Add throws ArgumentException when a name appears twice, so a
                    // duplicate setting makes the constructor fail.
                    table.Add(tmp, val);
                }

            }
            // The table is assigned only after the loop finishes. A parse failure therefore leaves
            // the static table empty, and the next Helper reads the file again.
            property = table;
        }

        /// <summary>
        /// A SOAP standard interface method for remote service invoking.
        /// </summary>
        /// <param name="serviceType">Service type</param>
        /// <param name="compressType">Compress type</param>
        /// <param name="b">Messages</param>
        public byte[] service(string serviceType, string compressType, byte[] b)
        {
            byte[] retBytes = new byte[0];
            // A missing RemoteServerType setting makes this throw NullReferenceException. Mode "1"
            // calls only the backup URL, once, and every exception reaches the caller.
            if (remoteType.Equals("1"))
            {
                Console.WriteLine("ServiceURLBak: " + this.serviceURLBak);
                this.dxpService = new DXPServiceService(serviceURLBak);
                retBytes = dxpService.service(serviceType, compressType, b);
                return retBytes;
            }

            Console.WriteLine("ServiceURL: " + this.serviceURL);
            this.dxpService = new DXPServiceService(serviceURL);
            // A WebException from the main URL is swallowed so that the slave URL can be tried,
            // while any other exception propagates.
            try
            {
                retBytes = this.dxpService.service(serviceType, compressType, b);
            }
            catch(System.Net.WebException)
            {
            }

            if (retBytes.Length > 0)
            {
                return retBytes;
            }

            this.dxpService = new DXPServiceService(serviceURLSlave);
            // Makes up to three attempts and leaves on the first call that returns without a
            // WebException, even if its reply is empty. After three failures, retBytes is still
            // the empty result from the main attempt, so callers must check for Length == 0.
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    retBytes = this.dxpService.service(serviceType, compressType, b);
                }
                catch (System.Net.WebException)
                {
                    continue;
                }
                break;
            }

             return retBytes;
        }

        /// <summary>
        /// To get the property from SystemConfig.xml
        /// <param name="key"></param>
        /// </summary>
        public string getProperty(string key)
        {
            // Returns null for any name that was not loaded from the config.
            return (string)property[key];
        }

        /// <summary>
        /// Service for service register & service logout.
        /// </summary>
        /// <param name="appId">AppId</param>
        /// <param name="port">The service port to regitster by the app</param>
        /// <param name="isRegister">true - register; false - logout</param>
        public string registerSELRETOR(string appId, string port, bool isRegister)
        {
            // Unlike in service, only "0" selects the main URL here, and any other value selects
            // the backup. There is no fallback or retry.
            if (remoteType.Equals("0"))
            {
                dxpService = new DXPServiceService(serviceURL);
            }
            else
            {
                dxpService = new DXPServiceService(serviceURLBak);
            }
            byte[] result = dxpService.registerSELRETOR(appId, port, isRegister);
            // Turns the reply into text using the platform's default encoding.
            return Encoding.Default.GetString(result);
        }

    }
}
