/*
 * Signs and verifies data through two native functions in CSCipher.dll and turns their integer
 * results into coded strings. Each call stores the raw native code in err_no and a description in
 * err_msg, which ErrorNum and ErrorMsg return until the next call. The returned string is "0" on
 * success, or a code such as "-2002(...)" built from the native value. A signature made by
 * SignData is left in OutputSignData.
 */
using System;
using System.Runtime.InteropServices; 
using System.Text;
using System.Windows.Forms;

namespace Selretor.Framework
{
	/// <summary>
	/// CipherApi 的摘要说明。
	/// </summary>
	public class CipherApi:Product
	{
		int err_no = 0;
		string err_msg = "";

		[DllImport("CSCipher.dll",CharSet=CharSet.Ansi,CallingConvention=CallingConvention.StdCall)]
		public static extern int ChangeSignUserData(string szSrcData,StringBuilder szSign,string szCertID);
		[DllImport("CSCipher.dll",CharSet=CharSet.Ansi,CallingConvention=CallingConvention.StdCall)]
		public static extern int VerifyUserData(string szSign,string szSrcData,string szCertID);

		#region public method
		public CipherApi()
		{
			System.Collections.IDictionary environmentVariables = Environment.GetEnvironmentVariables();
			environmentVariables.Contains("SECURE_BASE_DIR");
		}

		public override string SignData(string userData, string cert)
		{
			// The native signer writes into this buffer, so a signature must fit in 4096
			// characters.
			StringBuilder signData = new StringBuilder(4096);
			int ret = -1;
			try
			{
				// szSign is a 4096-character ANSI buffer that receives the signature.
				ret = ChangeSignUserData(userData, signData, cert);
			}
			catch
			{
				// Only an exception during the native call reaches here, and in that case err_no
				// and err_msg keep their previous values.
				return "-2003(加签异常)";
			}

			this.err_no = ret;
			err_msg = GetSignErrorMsg(err_no);

			if(ret == 0)
			{
				this.OutputSignData = signData.ToString();
			}
			else
			{
				// Native codes are moved into the -2000 range, so -2 becomes "-2002" and -30
				// becomes "-2030". Any value not listed returns "-2000".
				switch(ret)
				{
					case -1:
						return "-2001(初始化加密机失败)";
					case -2:
						return "-2002(证书号错误)";
					case -20:
						return "-2020(签名失败)";
					case -30:
						return "-2030(PEM编码失败)";
					default:
						return "-2000(其他错误)";
				}
			}
			return "0";
		}

		public override string VerifySignData(string userData, string signData, string cert)
		{
			int ret = -1;
			try
			{
				// The native function takes the signature first and the original data second, the
				// reverse of this method's parameter order.
				ret = VerifyUserData(signData, userData, cert);
			}
			catch
			{
				return "-2104(验签异常)";
			}

			this.err_no = ret;
			err_msg = GetVerifySignErrMsg(ret);

			if(ret != 0)
			{
				// Codes map into the -2100 range, so -30 becomes "-2130". A value without a case
				// here, such as -31, returns "-2100" even though GetVerifySignErrMsg has its own
				// text for it.
				switch(ret)
				{
					case -1:
						return "-2101(初始化加密机失败)";
					case -2:
						return "-2102(证书号错误)";
					case -3:
						return "-2103(无法打开证书文件)";
					case -4:
						return "-2104(证书无效)";
					case -20:
						return "-2120(PEM解码失败)";
					case -30:
						return "-2130(验签不通过)";
					case -32:
						return "-2132(调用加密机出错)";
					default:
						return "-2100(其他错误)";
				}
			}
			return "0";
		}

		public override int EncryptData(string encryptData, string cert)
		{
			int ret = -2005;
			return ret;
		}
		
		public override int DecryptData(string encryptData)
		{
			int ret = -2006;
			return ret;
		}

		public int ErrorNum
		{
			get
			{
				return this.err_no;
			}
		}

		public string ErrorMsg
		{
			get
			{
				return this.err_msg;
			}
		}

		/// <summary>
		/// Gives the text stored in err_msg after a verification. -31 and any code not listed share
		/// the same fallback text.
		/// </summary>
		private string GetVerifySignErrMsg(int err_no)
		{
			switch(err_no)
			{
				case 0:
					return "验签通过";
				case -1:
					return "初始化加密机失败";
				case -2:
					return "环境变量SECURE_BASE_DIR未设置";
				case -3:
					return "无法打开证书文件";
				case -4:
					return "拆分证书项出错(证书无效)";
				case -20:
					return "PEM解码失败";
				case -30:
					return "验签不通过(传入数据不是签名对应的明文)";
				case -31:
					return "调用加密机验签出错，未知错误";
				case -32:
					return "调用加密机出错";
			}
			return "调用加密机验签出错，未知错误";
		}

		/// <summary>
		/// Gives the text stored in err_msg after a signing, with a generic message for any code
		/// other than 0, -1, -2, -20 and -30.
		/// </summary>
		private string GetSignErrorMsg(int ern)
		{
			switch(ern)
			{
				case 0:
					return "加签通过";
				case -1:
					return "初始化加密机失败";
				case -2:
					return "证书号错误";
				case -20:
					return "签名失败";
				case -30:
					return "PEM编码失败";
			}
			return "调用加密机加签出错：未知错误！";
		}
		#endregion
	}
}
