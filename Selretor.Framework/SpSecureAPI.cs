using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

namespace Selretor.Framework
{
	/// <summary>
	/// Summary description for SpSecureAPI.
	/// </summary>

	public class SpSecureAPI:Product
	{
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcSetInitEnvPriority(string szInitEnvPriority);
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcInitEnvEx();
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcClearEnv();
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcVerifyPIN(string szPIN,int nPINLen);

		// 名称：SpcGetCardID
		// 功能：取得智能卡号
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcGetCardID(System.Text.StringBuilder szCardID, ref int nCardIDLen);

		// 名称：SpcGetCertNo
		// 功能：取得证书序列号
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcGetCertNo(out string szCertNo,ref int nCertNoLen);
		// 名称：GetUName
		// 功能：取得证书机构名，如BJCA
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcGetUName(out string szUserName,ref int entNameLen);
		// 名称：GetEntID
		// 功能：取得企业编码
		[DllImport("SPSecureAPI.dll")]
		public static extern int GetEntID(out string szEntID,ref int nEntIDLen);
		// 名称：SpcGetEntName
		// 功能：取得企事业单位名称
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcGetEntName(out string szEntName,ref int nEntNameLen);
		// 名称：SpcGetEntMode
		// 功能：取得企业类型
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcGetEntMode(out string szEntMode,ref int nEntModeLen);
		
		// 名称：SpcGetCardUserInfo
		// 功能：一次性读取IC卡中所有信息，该函数和启动包中对应的单个函数的功能一致
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcGetCardUserInfo(out string szInfo,ref int nInfoLen);

		// 名称：SpcSignData
		// 功能：对数据进行SM1签名，哈希算法为SM3，可直接用于申报通
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcSignData(string szInData,int nInDataLen,byte[] szSignData,ref int nSignDataLen);
		
		// 名称：SpcSignDataNoHash
		// 功能：对数据进行SM1签名，由上层应用自己做SM3哈希运算，而中间件只做加密签名,可直接用于申报通
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcSignDataNoHash(string szInData,int nInDataLen,byte[] szSignData,ref int nSignDataLen);
		// 名称：SpcVerifySignData
		// 功能：验证P7签名（对签名时的原文做SM3 Hash计算），可直接用于申报通
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcVerifySignData(byte[] szCert,int nCertLen,string szInData,int nInDataLen,string szSignData,int nSignDataLen);

		// 名称：SpcVerifySignDataNoHash
		// 功能：验证P7签名（由上层应用自己做SM3哈希运算）,可直接用于申报通
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcVerifySignDataNoHash(string szCert,int nCertLen,string szInData,int nInDataLen,string szSignData,int nSignDataLen);

		// 名称：SpcVerifyCert
		// 功能：验证证书
		// 检验证书的合法性(其中包括:对时间,证书序列号,证书主题名等项的检查),但其他注册程序与认证服务器结合实现的功能不包含在内
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcVerifyCert(string szRootCert,int nRootCertLen,string szCert,int nCertLen,string szTime);

		// 名称：SpcGetValidTimeFromCert
		// 功能：从证书中取出有效期
		[DllImport("SPSecureAPI.dll")]
		public static extern int SpcGetValidTimeFromCert(byte[] szCert,int nCertLen,StringBuilder szStartTime,StringBuilder szEndTime);

		//***********对封装SpsecureAPI.dll 几个函数，对外提供接口 2009-4-13
		public SpSecureAPI()
		{}

		/// <summary>
		/// Sets the priority first and returns early on a nonzero result; otherwise returns
		/// SpcInitEnvEx's code. A throw in the first step is swallowed and still proceeds to the
		/// second; a throw in the second returns -1.
		/// </summary>
		public static int InitCard()
		{
			int ret = 0;
			ParameterHelper conBase = new ParameterHelper();
			string szInitEnvPriority =conBase.EnvPriority;
			try
			{
				ret = SpcSetInitEnvPriority(szInitEnvPriority);
			}
			catch
			{}
			if (ret != 0){
				return ret;
			}
			
			try
			{
				ret = SpcInitEnvEx();
			}
			catch
			{
				ret = -1;
			}
	
			return ret;
		}
		/// <summary>
		/// Unlike InitCard, this does not set the priority. It returns -1 if the call throws.
		/// </summary>
		public int InitCardForAll()
		{
			int ret = -1;
			try
			{
				ret = SpcInitEnvEx();
			}
			catch
			{}
			return ret;
		}

		public static int CloseCard()
		{
			int ret = -1;
			try
			{
				ret = SpcClearEnv();				
			}
			catch
			{}
			return ret;
		
		}
		public int CloseCardForAll()
		{
			int ret = -1;
			try
			{
				ret = SpcClearEnv();				
			}
			catch
			{}
			return ret;
		}

		public static int VerifyPwd(string passWord)
		{
			int ret = -1;
			try
			{
				// The PIN length comes from the string. A null password throws inside the try, so
				// -1 is returned.
				ret = SpcVerifyPIN(passWord,passWord.Length);
			}
			catch{}
			return ret;
		}

		public static int GetICCode(out string cardID)
		{
			cardID = "";
			int ret = -1; 
			int outTmp =200;
			try
			{
				lock((cardID))
				{
					StringBuilder strBuilderCardID = new StringBuilder(1024);					
					ret = SpcGetCardID(strBuilderCardID,ref outTmp);					
					if(ret == 0)
					{
						cardID = strBuilderCardID.ToString();
					}
					else
					{
						// On a nonzero return, the caller gets "-0000" as the ID along with the
						// code. An exception leaves cardID empty and returns -1.
						cardID = "-0000";
					}
				}
			}
			catch
			{}
			return ret;
		}

		/// <summary>
		/// Returns the native code. outSignData is set only when the code is 0, trimmed to the
		/// length the call reports in outTmp. The buffer handed to the call holds 4096 bytes, and
		/// the length passed is that of the marshalled (ANSI) bytes.
		/// </summary>
		public static int SignData(string userData, out Byte[] outSignData)
		{
			outSignData = null;
			int ret = -1;
			int inLen = userData.Length;
			
			int outTmp = 4096;
			try
			{
				Byte[] outContentTmp = new Byte[4096];
				ret = SpcSignData(userData, Encoding.Default.GetByteCount(userData),outContentTmp,ref outTmp);
				Byte[] outContent = new Byte[outTmp];
				for(int i=0;i<outTmp;i++)
				{
					outContent[i] = outContentTmp[i];
				}

				if(ret == 0)
				{
					outSignData = outContent;
				}
			}
			catch{}
			return ret;

		}

		public override string SignData(string userData, string cert)
		{
			return "-1";
		}


		/// <summary>
		/// 验证签名
		/// </summary>
		/// <param name="userData">原文</param>
		/// <param name="signData">签名</param>
		/// <param name="certDir">证书路径</param>
		/// <returns></returns>
		public override string VerifySignData(string userData, string signData, string certDir)
		{
			int ret = -1;
			Byte[] cert = null;

			try
			{
				// A certificate file that cannot be read gives -1 and skips verification.
				ret = GetCert(certDir,out cert);
				if(ret == 0)
				{
					ret = SpcVerifySignData(cert, cert.Length,userData, Encoding.Default.GetByteCount(userData), signData, signData.Length);

				}
			}
			catch
			{
				ret = -1;
			}
			// The native code is returned as text. A thrown call returns -1.
			return ret.ToString();
		}

		/// <summary>
		/// Loads the whole file into cert. On any failure it returns -1 and cert stays null.
		/// </summary>
		public static int GetCert(string certDir, out Byte[] cert)
		{
			cert = null;
							
			try
			{
				FileStream fsread =new FileStream(certDir,FileMode.Open,FileAccess.Read);
				long len = fsread.Length;
				byte[] certTmp =new Byte[len];
				for(int i=0;i<len;i++)
				{
					certTmp[i] = (byte)fsread.ReadByte();
				}
				cert = certTmp; 

				fsread.Close();
			}
			catch
			{
				return -1;
			}
			return 0;			
		}

		public static int GetValidTimeFromCert(Byte[] cert, out string startTime, out string endTime)
		{
			int outRet = 0;
			StringBuilder startTimeTmp =new StringBuilder(1024);
			StringBuilder endTimeTmp = new StringBuilder(1024);
			startTime = ""; 
			endTime ="";
			
			try
			{
				outRet = SpcGetValidTimeFromCert(cert,cert.Length,startTimeTmp,endTimeTmp);
				// Keeps the first 8 characters of each time. If a string is shorter, Substring
				// throws and the error is swallowed, so that value stays empty. The native code is
				// still returned, and a null cert leaves both values empty and returns 0.
				startTime =startTimeTmp.ToString().Substring(0,8);
				endTime = endTimeTmp.ToString().Substring(0,8);
			}
			catch
			{}
			return outRet;
		}

		public override int EncryptData(string encryptData, string cert)
		{
			return 0;
		}

		public override int DecryptData(string encryptData)
		{
			return 0;
		}
	}
}
