/*
 * Gathers configuration constants. ConfigInfo holds enums whose numbers select modes, the names of
 * the XML files, nodes and attributes, the key strings used to look up settings, and default
 * values. ConfigStruct holds one parsed setting. The readonly strings are instance fields, so a
 * ConfigInfo object must be created to read them, while DefaultSaveLogs is static. The enum
 * numbers matter wherever settings are kept as integers; Factory.Create, for example, compares an
 * int against EnumMachineType.
 */
using System.Collections;

namespace Selretor.Framework
{
	/// <summary>
	/// ConfigStrc 的摘要说明。
	/// </summary>
	public class ConfigInfo
	{
		#region  elements const
		/// <summary>
		/// This field is static and writable, unlike the readonly members below, so any code can
		/// change it for the whole process.
		/// </summary>
		public static int DefaultSaveLogs = -10;
		#endregion

		#region 查找名称、属性 const关键字

		public enum EnumFileCode
		{
			/// <summary>
			/// GB2312 is 0 and the rest follow as 1 to 3.
			/// </summary>
			GB2312 = 0,
			UTF7,
			UTF8,
			UTF16LE,
		};

		public enum EnumMessageType
		{
			No = 0,
			Yes,
		};

		public enum EnumSignType
		{
			No = 0,
			Yes,
		};

		public enum EnumCardType
		{
			/// <summary>
			/// Ic is 0 and Ikey is 1.
			/// </summary>
			Ic = 0,
			Ikey,
		};

		public enum EnumServiceType
		{
			/// <summary>
			/// Values run from Common at 0 to Level3 at 3, in declaration order.
			/// </summary>
			Common = 0,
			Level2,
			Express,
			Level3,
		};

		public enum EnumVerifySignFlag
		{
			No = 0,
			Yes,
		};

		public enum EnumPri
		{
			/// <summary>
			/// SendFinish is pinned to 9 while the others take 0 to 2, so the values 3 to 8 name no
			/// member.
			/// </summary>
			Common = 0,
			RecFinish,
			Express,
			SendFinish = 9,
		};

		public enum EnumTransmitType
		{
			WebService = 0,
			MQ,
		};

		public enum EnumReceiveType
		{
			/// <summary>
			/// BothTimeSubId is 0, SubId 1, Time 2 and None 3.
			/// </summary>
			BothTimeSubId = 0,
			SubId,
			Time,
			None,
		};

		public enum EnumDecryptType
		{
			No = 0,
			Yes,
		};

		public enum EnumMachineType
		{
			/// <summary>
			/// Factory.Create maps 0 to SpSecureAPI and 1 to CipherApi.
			/// </summary>
			IcCard = 0,
			EncryptMachine,
		};

		public enum EnumReceiveFileName
		{
			HaveSendId = 0,
			NotHave,
		};

		public enum EnumRecFlag
		{
			Fail = 0,
			Success,
		};

		public enum EnumEnvPriority
		{
			/// <summary>
			/// A to F take the values 0 to 5. DefaultEnvPriority below is a string of letters and
			/// is not converted into this enum here.
			/// </summary>
			A = 0,
			B,
			C,
			D,
			E,
			F,
		};

		public enum EnumMoreLog
		{
			No = 0,
			Yes,
		};

		public enum EnumMailBoxType
		{
			Selretor = 0,
			eNotebook,
		}

		public enum EnumMsgCheck
		{
			No = 0,
			Yes,
		}


		/// <summary>
		/// These are the names of the two XML configuration files. The node-name fields that follow
		/// are grouped by their System and User prefixes.
		/// </summary>
		public readonly string UserConfigFileName = "SelretorConfig.xml";
		public readonly string SystemConfigFileName = "SystemConfig.xml";

		public readonly string SystemBaseNodeName = "userbase";
		public readonly string SystemMsgNodeName = "usermsg";
		public readonly string SystemSysNodeName = "system";

		public readonly string UserBaseNodeName = "file";
		public readonly string UserMsgNodeName = "msgfile";
		public readonly string MsgTypeName = "msgtype";//2009-4-02
		
		public readonly string RootName = "Selretor";		//例如：根节点---Selretor
		public readonly string UserNodeName = "file";	//FAX
		
		public readonly string NameAttriName = "name";
		public readonly string AliasAttriName = "alias";
		public readonly string ValueAttriName = "value";
		public readonly string ControlAtrriName = "control";
		public readonly string ShowAttriName = "show";

		/// <summary>
		/// ',' separates choices and '#' separates paired values, so neither character can appear
		/// inside a single value that is split this way.
		/// </summary>
		public readonly char ChooseSplit = ','; //对应多个下拉中的 值分隔符				
		public readonly char CorreSplit = '#'; //对应下拉控件显示之间的 值分隔符				
				

		// 2： 5个查找路径
		public readonly string StrTxbNum = "txbnum";
		public readonly string StrTxbSendId = "txbsendid";
		public readonly string StrTxbRecId = "txbrecid";
		public readonly string StrComboBox = "cmb";
		public readonly string StrFolderBrowsDialog = "fbd";

		// 其他属性查找关键字
		//2009-4-02

		public readonly string MsgContentMaxLen = "msgcontent";
		public readonly string EportConfig = "eportconfig";
		public readonly string MsgTypes = "msgtypes";

		/// <summary>
		/// Each string is the exact key text in the config and need not match its member name, as
		/// RegsterToSelretorMin shows. Change a key only together with the files that use it.
		/// </summary>
		public readonly string SendDir = "senddir";
		public readonly string receiveDir = "receivedir";
		public readonly string SendSucDir = "sendsuccessdir";
		public readonly string SendFailDir = "sendfaildir";
		public readonly string PublicDir = "publicdir";
		public readonly string SendId = "sendid";
		public readonly string ReceiveId = "receiveid";
		public readonly string ReceiveType = "receivetype";
		public readonly string FileCode = "filecode";
		public readonly string Pri = "pri";
		public readonly string MsgCheck = "msgcheck";
		public readonly string CardType = "cardtype";
		public readonly string CertDir = "certdir";
		public readonly string CheckTomcatMin = "checktomcatmin";
		public readonly string DecompressType = "decompresstype";
		public readonly string DecryptType = "decrypttype";
		public readonly string EncompressType = "encompresstype";
		public readonly string EncryptType = "encrypttype";
		public readonly string LogDir = "logdir";
		public readonly string MessageType = "messagetype";
		public readonly string MenuDir = "menudir";
		public readonly string MoreLog = "morelog";
		public readonly string MachineType = "machinetype";
		//对应ini
		public readonly string MailBoxType = "mailboxtype";
		//对应ini
		public readonly string ServiceURL = "serviceurl";
		public readonly string ReceiveFileName = "receivefilename";
		public readonly string ReceiveTmpDir = "receivetmpdir";
		public readonly string ReceiveSearchMin = "receivesearchmin";
		public readonly string ReceiveFileType = "receivefiletype";
		public readonly string RegsterToSelretorMin = "regstertoscaxmin";
		public readonly string RecFlag = "recflag";
		public readonly string ServiceType = "servicetype";
		public readonly string SendSearchMin = "sendsearchmin";
		public readonly string SignType = "signtype";
		public readonly string TransmitType = "transmittype";
		public readonly string TransmitPort = "transmitport";
		public readonly string ThreadNum = "threadnum";
		public readonly string TomCatServAdr = "tomcatservadr";
		public readonly string VerifySignFlag = "verifysignflag";
		public readonly string FileNameMaxLen = "filenamemaxlen";
		public readonly string EnvPriority = "envpriority";

		//--------------默认值--------------
		
		public readonly int DefaultMsgContentMaxLen = 10;

		public readonly string DefaultCertName = "server1s.cer"; 
		public readonly string DefaultEportConfig = "http://config.example:8090/test1/"; 
		public readonly string DefaultLogDir = "log";
		public readonly string DefaultMenuDir = "";
		public readonly double DefaultSearchTimerMax = 1.0;
		public readonly double DefaultSearchTimerMin = 0.1;
		public readonly int DefaultFileNameLen = 50;
		public readonly int DefaultFileNameMaxLen = 100;
		public readonly int DefaultRegToSelretorMin = 60;
		public readonly int DefaultCheckTomcatMin = 5;
		/// <summary>
		/// These seven letters are kept as one string and are not parsed into EnumEnvPriority here.
		/// </summary>
		public readonly string DefaultEnvPriority = "EFBCDAG";

		public readonly int AppIdLen = 10;
		/// <summary>
		/// The separator is two characters long, so splitting on it needs the string overload of
		/// Split, not the single-char one.
		/// </summary>
		public readonly string FileAndItsNameSplit = "##";

		#endregion
	}

	/// <summary>
	/// Holds one configuration entry as string properties, each starting empty instead of null,
	/// plus the htShow table, which the constructor creates empty.
	/// </summary>
	public class ConfigStruct
	{
		private string parentName;
		private string name;
		private string alias;
		private string vaLue;	// 该属性如果为XML文件，则对应XML文件的路径名称；如果为一般的属性配置，则为其本身的值
		private string defaultValue;
		private string control;
		
		/// <summary>
		/// This is a public field, not a property, so callers can add to the table or replace it
		/// directly.
		/// </summary>
		public Hashtable htShow;

		public ConfigStruct()
		{				
			this.parentName = "";
			this.name = "";
			this.alias = "";		
			this.vaLue = "";		
			this.defaultValue = "";
			this.control = "";
			htShow = new Hashtable();
		}

		public string ParentName
		{
			get
			{
				return this.parentName;
			}
			set
			{
				this.parentName = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
		public string Alias
		{
			get
			{
				return this.alias;
			}
			set
			{
				this.alias = value;
			}
		}
		public string Value
		{
			get
			{
				return this.vaLue;
			}
			set
			{
				this.vaLue = value;
			}
		}
		public string DefaultValue
		{
			get
			{
				return this.defaultValue;
			}
			set
			{
				this.defaultValue = value;
			}
		}
		public string Control
		{
			get
			{
				return this.control;
			}
			set
			{
				this.control = value;
			}
		}
	}
}
