/*
 * Reads configuration values from the shared PropHelper table, converts them to typed settings,
 * and forces each one into an allowed range or set of codes. PublicInfoEnv loads the settings
 * common to both roles and runs on construction. GetSendEnv and GetReceiveEnv run it again, then
 * load the sender or receiver settings, returning CommonFunc.RetWrong with a message at the first
 * missing directory or bad ID. Because every call re-reads the table, the values follow the latest
 * RefreshProperty load, and the role-specific adjustments are applied on top of the common ones.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Selretor.Framework
{
	/// <summary>
	/// 从属性中读取配置参数的通用类
	/// </summary>
	public class ParameterHelper
	{
		/* 系统配置字段 */		
		private ConfigInfo Cf = new ConfigInfo();

		/* 私有变量 */
		private string _sendDir;//发送文件目录
		private string _sendSuccessDir;//发送成功文件目录
		private string _sendFailDir;	//发送失败文件目录
		private string _receiveDir;//接收文件目录
		private string _publicDir;//公共文件目录（用来存放接收的文件进行公开）
		private string _certDir;//证书存放目录
		private string _logDir;//日志文件目录
		private string _sendId;//发送者ID
		private string _receiveId;//接收者ID
		private int _signType;//签名方式：0-枚举校验码模式  1-读取对应证书模式
		private int _verifySignFlag;//是否验证对方签名
		/// <summary>
		/// GetReceiveEnv inverts this flag when the transmit type is 0.
		/// </summary>
		private int _recFlag;//是否是回执接收器
		private int _transmitPort;//传输报文端口号
		private int _machineType;//机器类型
		private int _messageType;//消息类型-单一交易、序列交易、科技接口
		private int _msgCheck;//消息校验模式
		private int _serviceType;//服务方式
		private int _cardType;//USBKey卡类型
		private int _receiveType;//接受方式
		/// <summary>
		/// Kept between 1 and 9, and forced to 1 when the transmit type is 1.
		/// </summary>
		private int _threadNum;//发送转换工作线程数，如果多线程有问题则为1.
		/// <summary>
		/// Clamped between Cf.DefaultSearchTimerMin and Cf.DefaultSearchTimerMax.
		/// </summary>
		private double _sendSearchMin;   //发送轮询间隔时间，单位是分
		private double _receiveSearchMin;   //收取轮询间隔时间，单位是分
		private string _msgTypes;//接收器的消息类型
		private int _transmitType;//传输方式
        private int _mailBoxType;		//邮箱类型，SMTP或者POP3
		private string _receiveTmpDir;//临时接收文件目录
		private string _serviceURL;//报文确认url地址
		private string _tomCatServAdr;//检查Tomcat服务和MQ服务
		private int _fileNameMaxLen;//文件名最大长度
		private int _morelog;//更细日志
		private int _receivefilename;//回执文件名
		private double _regsterToSelretorMin;//注册到scax是轮询时间
		private double _checkTomcatMin;//tomcat状态获取轮询时间
		/// <summary>
		/// Configured in megabytes but stored in bytes by GetSendEnv.
		/// </summary>
		private int _msgContentMaxLen;//消息体安全长度
		private int _decryptType;//发送转换器解密方式
		/// <summary>
		/// Either Cf.DefaultEnvPriority unchanged, or that string with one code letter moved to the
		/// front.
		/// </summary>
		private string _envpriority;//环境优先级

		#region 构造函数和属性
		/// <summary>
		/// Loads the common settings at once so the getters return values before either role method
		/// runs; the role-specific fields keep their defaults until then.
		/// </summary>
		public ParameterHelper()
		{
			PublicInfoEnv();//公共信息、环境
		}
		public string SendDir
		{
			get{return _sendDir;}
		}
		public string SendSuccessDir
		{
			get{return _sendSuccessDir;}
		}
		public string SendFailDir
		{
			get{return _sendFailDir;}
		}
		public string ReceiveDir
		{
			get{return _receiveDir;}
		}
		public string PublicDir
		{
			get{return _publicDir;}
		}
		public string CertDir
		{
			get{return _certDir;}
		}
		public string LogDir
		{
			get{return _logDir;}
		}
		public string SendId
		{
			get{return _sendId;}
		}
		public string ReceiveId
		{
			get{return _receiveId;}
		}
		public int SignType
		{
			get{return _signType;}
		}
		public int VerifySignFlag
		{
			get{return _verifySignFlag;}
		}
		public int RecFlag
		{
			get{return _recFlag;}
		}
		public int TransmitPort
		{
			get{return _transmitPort;}
		}
		public int MachineType
		{
			get{return _machineType;}
		}
		public int MessageType
		{
			get{return _messageType;}
		}
		public int MsgCheck
		{
			get{return _msgCheck;}
		}
		public int ServiceType
		{
			get{return _serviceType;}
		}
		public int CardType
		{
			get{return _cardType;}
		}
		public int ReceiveType
		{
			get{return _receiveType;}
		}
		public int ThreadNum
		{
			get{return _threadNum;}
		}
		public double SendSearchMin
		{
			get{return _sendSearchMin;}
		}
		public double ReceiveSearchMin
		{
			get{return _receiveSearchMin;}
		}
		public string MsgTypes
		{
			get{return _msgTypes;}
		}
		public int TransmitType
		{
			get{return this._transmitType;}
		}
		public int MailBoxType
		{
			get{return this._mailBoxType;}
		}
		public string ReceiveTmpDir
		{
			get{return _receiveTmpDir;}
		}
		public string ServiceURL
		{
			get{return _serviceURL;}
		}
		public string TomCatServAdr
		{
			get{return this._tomCatServAdr;}
		}
		public int FileNameMaxLen
		{
			get{return this._fileNameMaxLen;}
		}
		public int MoreLog
		{
			get{return this._morelog;}
		}
		public int ReceiveFileName
		{
			get{return this._receivefilename;}
		}
		public double RegsterToSelretorMin
		{
			get{return this._regsterToSelretorMin;}
		}
		public double CheckTomcatMin
		{
			get{return this._checkTomcatMin;}
		}
		public int MsgContentMaxLen
		{
			get{return this._msgContentMaxLen;}
		}
		public int DecryptType
		{
			get{return this._decryptType;}
		}
		public string EnvPriority
		{
			get{return this._envpriority;}
		}
		#endregion

		#region 公共参数和环境参数
		/// <summary>
		/// 获取公共系统参数
		/// </summary>
		private void PublicInfoEnv()
		{
			// Each integer code goes through CommonFunc.String2Int, and any result outside its
			// allowed set falls back to a fixed default, here 0.
			_transmitType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.TransmitType));//传输方式
			if(_transmitType!=0 && _transmitType!=1)
				_transmitType = 0;

			string basedir = AppDomain.CurrentDomain.BaseDirectory;//当前执行主目录
			// The configured certificate path is relative to the application base directory; an
			// empty entry switches to Cf.DefaultCertName under that directory.
			_certDir = CommonFunc.Convert2UniformPath(basedir) + PropHelper.GetInstance().GetProperty(Cf.CertDir);//证书存放目录
			if(PropHelper.GetInstance().GetProperty(Cf.CertDir)==string.Empty)	_certDir = CommonFunc.Convert2UniformPath(basedir)+this.Cf.DefaultCertName;//论文证书放在根目录下 

			_signType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.SignType));//签名方式：0-枚举校验码模式  1-读取对应证书模式
			if(_signType!=0 && _signType!=1)
				_signType = 0;

			_verifySignFlag = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.VerifySignFlag));//是否验证对方签名
			if(_verifySignFlag!=1 && _verifySignFlag!=0)
				_verifySignFlag = 0;

			_machineType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.MachineType));//机器类型
			if(_machineType!=1 && _machineType!=0)
				_machineType = 0;

			_messageType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.MessageType));//消息类型
			// Unlike most codes here, an invalid message type falls back to 1, not 0; _recFlag and
			// _morelog below do the same.
			if(_messageType!=0 && _messageType!=1)
				_messageType = 1;

			_serviceType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.ServiceType));//服务方式
			if(_serviceType!=0 && _serviceType!=1 
				&& _serviceType!=2 && _serviceType!=3)
				_serviceType = 0;

			_cardType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.CardType));//USBKey卡类型
			if(_cardType!=0 && _cardType!=1)
				_cardType = 0;

			_recFlag = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.RecFlag));//是否是回执接收器
			if(_recFlag!=0 && _recFlag!=1)
				_recFlag = 1;
			
			_threadNum = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.ThreadNum));//多线程线程数
			// Allowed counts are 1 to 9, so a parse error, 0 or 10 all become 1.
			if(_threadNum==CommonFunc.String2NumErro || _threadNum>9 || _threadNum<1)	
				_threadNum = 1;

			_logDir = PropHelper.GetInstance().GetProperty(Cf.LogDir);//日志文件目录
			// A configured log directory that does not exist, including an empty entry, is
			// replaced by Cf.DefaultLogDir under the base directory.
			if(!Directory.Exists(_logDir)) 	_logDir = CommonFunc.Convert2UniformPath(AppDomain.CurrentDomain.BaseDirectory + Cf.DefaultLogDir);//木有发现用根目录下的logs目录

			_mailBoxType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.MailBoxType));//邮箱类型
			if(_mailBoxType!=0 && _mailBoxType!=1)
				_mailBoxType = 0;

			// The port, temporary directory, service URL and Tomcat address are stored as read,
			// with no range or existence check.
			this._transmitPort= CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.TransmitPort));//传输报文端口号
			this._receiveTmpDir= PropHelper.GetInstance().GetProperty(Cf.ReceiveTmpDir);//接收器临时文件夹路径
			this._serviceURL= PropHelper.GetInstance().GetProperty(Cf.ServiceURL);//回执报文URL
			this._tomCatServAdr= PropHelper.GetInstance().GetProperty(Cf.TomCatServAdr);//检查TomCat地址
			this._fileNameMaxLen= CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.FileNameMaxLen));//文件名最大长度
			// A negative length falls back to Cf.DefaultFileNameLen, and one above
			// Cf.DefaultFileNameMaxLen is capped to it; 0 is kept.
			if(this._fileNameMaxLen<0)
				this._fileNameMaxLen = Cf.DefaultFileNameLen;
			else if(this._fileNameMaxLen> Cf.DefaultFileNameMaxLen)
				this._fileNameMaxLen = Cf.DefaultFileNameMaxLen;

			this._morelog= CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.MoreLog));//日志更详细
			if(_morelog!=0 && _morelog!=1)
				_morelog = 1;

			int envprio = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.EnvPriority));
			// Codes 0 to 5 are turned into a letter; any other code keeps the whole default
			// priority string.
			if(envprio<0 || envprio>5)
				_envpriority = Cf.DefaultEnvPriority;
			else
			{
				try
				{
					ASCIIEncoding ascii1=new ASCIIEncoding();
					byte[] b1=ascii1.GetBytes(envprio.ToString());
					// The digit's ASCII code plus 17 gives a letter: 0 (48) becomes 'A' (65), and
					// 2 (50) becomes 'C' (67).
					int tmp = b1[0]+17;//编码和解码的算法
					char envcode = Convert.ToChar(tmp);
					int cr = Cf.DefaultEnvPriority.IndexOf(envcode.ToString());
					// Splitting the default on that letter and joining the parts behind it moves
					// the letter to the front; for example "ABCDEF" with code 2 gives "CABDEF".
					string[] tmpstrlist = Cf.DefaultEnvPriority.Split(envcode);
                    _envpriority = envcode.ToString() + tmpstrlist[0] + tmpstrlist[1];
				}
				catch
				{
					// If the letter is absent from the default, the split yields one part and
					// indexing the second throws, which ends up here.
					_envpriority = Cf.DefaultEnvPriority;
				}
			}
		}
		#endregion

		#region 发送转换器
		/// <summary>
		/// 从当前环境参数解析出发送参数
		/// </summary>
		public int GetSendEnv(out string errMsg)
		{
			// The common settings are reloaded first so the overrides below, such as the thread
			// count, are applied to fresh values.
			PublicInfoEnv();//公共信息、环境

			int ret = CommonFunc.RetRight;
			errMsg = string.Empty;
	
			// Directories are checked in the order send, success, fail. The first missing one ends
			// the call with RetWrong, and the later fields keep their earlier values.
			this._sendDir= CommonFunc.Convert2UniformPath(PropHelper.GetInstance().GetProperty(Cf.SendDir));//发送文件目录
			if(!Directory.Exists(this._sendDir))
			{
				errMsg = "发送目录不存在\n";
				return CommonFunc.RetWrong;
			}
			this._sendSuccessDir= CommonFunc.Convert2UniformPath(PropHelper.GetInstance().GetProperty(Cf.SendSucDir));//发送成功文件目录
			if(!Directory.Exists(this._sendSuccessDir))
			{
				errMsg = "发送成功目录不存在\n";
				return CommonFunc.RetWrong;
			}
			this._sendFailDir= CommonFunc.Convert2UniformPath(PropHelper.GetInstance().GetProperty(Cf.SendFailDir));//发送失败文件目录
			if(!Directory.Exists(this._sendFailDir))
			{
				errMsg = "发送失败目录不存在\n";
				return CommonFunc.RetWrong;
			}

			this._sendId= PropHelper.GetInstance().GetProperty(Cf.SendId);//发送者ID
			if(_sendId==string.Empty)
			{
				errMsg = "发送者ID为空\n";
				return CommonFunc.RetWrong;
			}
			// The sender ID must be exactly Cf.AppIdLen characters long, while the receiver ID
			// below is only checked for being non-empty.
			if(_sendId.Length!=Cf.AppIdLen)
			{
				errMsg = "发送方ID位数不对\n";
				return CommonFunc.RetWrong;
			}
			this._receiveId= PropHelper.GetInstance().GetProperty(Cf.ReceiveId);//接收者ID
			if(_receiveId==string.Empty)
			{
				errMsg = "接收方ID为空\n";
				return CommonFunc.RetWrong;
			}

			// Transmit type 1 runs single-threaded whatever thread count was configured; this has
			// to come after PublicInfoEnv, which resets the count.
			if(_transmitType == 1)		_threadNum = 1;//邮件只有单线程

			this._msgCheck = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.MsgCheck));//消息校验模式
			if(this._msgCheck!=0 && this._msgCheck!=1)
				this._msgCheck = 0;

			this._msgTypes = PropHelper.GetInstance().GetProperty(Cf.MsgTypes);
			this._sendSearchMin= CommonFunc.String2Double(PropHelper.GetInstance().GetProperty(Cf.SendSearchMin));
			// Negative or above-maximum intervals become the maximum, and values from 0 up to just
			// below the minimum become the minimum; with bounds of 1 and 60, -2 gives 60 and 0.5
			// gives 1.
			if(this._sendSearchMin<0 || this._sendSearchMin>Cf.DefaultSearchTimerMax)	//发送扫描时间间隔
				this._sendSearchMin = Cf.DefaultSearchTimerMax;
			else if(this._sendSearchMin<Cf.DefaultSearchTimerMin)				//定时器的扫描时间间隔
				this._sendSearchMin = Cf.DefaultSearchTimerMin;

			this._msgContentMaxLen= CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.MsgContentMaxLen));//消息体最大长度（MB）
			// The setting is read in megabytes and stored in bytes: 5 becomes 5 × 1024 × 1024 =
			// 5,242,880. A negative or too-large value uses Cf.DefaultMsgContentMaxLen megabytes
			// instead.
			if(_msgContentMaxLen<0 || _msgContentMaxLen>Cf.DefaultMsgContentMaxLen)
				this._msgContentMaxLen = Cf.DefaultMsgContentMaxLen*1024*1024;
			else
				this._msgContentMaxLen = _msgContentMaxLen*1024*1024;
			return ret ;
		}
		#endregion

		#region 接收转换器
		/// <summary>
		/// 从当前环境参数解析出接收参数
		/// </summary>
		public int GetReceiveEnv(out string errMsg)
		{
			// Reloading resets _recFlag from the table, so the inversion below happens once per
			// call and does not flip back and forth across calls.
			PublicInfoEnv();//公共信息、环境

			int ret = CommonFunc.RetRight;
			errMsg = string.Empty;

			// For transmit type 0 the receipt flag is inverted, 1 to 0 and 0 to 1; other transmit
			// types keep it as read.
			if(_transmitType == 0)//ftp接收器要分回执和非回执
			{
				if(this._recFlag==1)	
					this._recFlag=0;
				else
					this._recFlag=1;
			}

			// The sender ID follows the same rules as in GetSendEnv; the receiver ID is not read
			// in this role.
			this._sendId= PropHelper.GetInstance().GetProperty(Cf.SendId);//发送者ID
			if(_sendId==string.Empty)
			{
				errMsg = "发送者ID为空\n";
				return CommonFunc.RetWrong;
			}
			if(_sendId.Length!=Cf.AppIdLen)
			{
				errMsg = "发送方ID位数不对\n";
				return CommonFunc.RetWrong;
			}

			// The receive and public directories must both exist, and the first missing one
			// returns RetWrong.
			this._receiveDir= CommonFunc.Convert2UniformPath(PropHelper.GetInstance().GetProperty(Cf.receiveDir));//接收文件目录
			if(!Directory.Exists(this._receiveDir))
			{
				errMsg = "接收目录不存在\n";
				return CommonFunc.RetWrong;
			}
			this._publicDir= CommonFunc.Convert2UniformPath(PropHelper.GetInstance().GetProperty(Cf.PublicDir));//接收公共文件目录
			if(!Directory.Exists(this._publicDir))
			{
				errMsg = "接收公共信息目录不存在\n";
				return CommonFunc.RetWrong;
			}
			
			this._receiveType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.ReceiveType));
			if(this._receiveType!=0&& this._receiveType!=1
				&& this._receiveType!=2 && this._receiveType!=3)
				this._receiveType = 0;

			this._receiveSearchMin= CommonFunc.String2Double(PropHelper.GetInstance().GetProperty(Cf.ReceiveSearchMin));
			// Clamped like the send interval: a negative or too-large value gives the maximum, and
			// one below the minimum gives the minimum.
			if(this._receiveSearchMin<0 || this._receiveSearchMin>Cf.DefaultSearchTimerMax)//接收扫描时间间隔
				this._receiveSearchMin = Cf.DefaultSearchTimerMax;
			else if(this._receiveSearchMin<Cf.DefaultSearchTimerMin)			//定时器的扫描时间间隔
				this._receiveSearchMin = Cf.DefaultSearchTimerMin;

			_receivefilename = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.ReceiveFileName));
			if(_receivefilename!=0 && _receivefilename!=1)
				_receivefilename = 0;

			// Read with String2Int into a double, unlike the search intervals. A negative value or
			// one above Cf.DefaultRegToSelretorMin uses that default, while 0 is kept.
			this._regsterToSelretorMin = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.RegsterToSelretorMin));
			if(this._regsterToSelretorMin<0 || this._regsterToSelretorMin>Cf.DefaultRegToSelretorMin)
				this._regsterToSelretorMin = Cf.DefaultRegToSelretorMin;

			// Same rule, with Cf.DefaultCheckTomcatMin as both the cap and the fallback.
			this._checkTomcatMin = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.CheckTomcatMin));
			if(this._checkTomcatMin<0 || this._checkTomcatMin>Cf.DefaultCheckTomcatMin)
				this._checkTomcatMin = Cf.DefaultCheckTomcatMin;

			this._decryptType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(Cf.DecryptType));
			if(this._decryptType!=0 && this._decryptType!=1)
				this._decryptType = 0;

			return ret ;
		}
		#endregion
	}
}
