/*
 * Wraps one ActiveX card control behind static calls; the static constructor creates it once per
 * process and hosts it in a ContainerControl. A caller opens the card with InitKey, checks a
 * password with VerifyPw and releases the card with CloseKey. All three act on the same shared
 * control, so their order matters across the whole process. Failures come back as negative codes
 * instead of exceptions.
 */
using System;
using System.Windows.Forms;

namespace Selretor.Framework
{
	public class CertOcx : Product
	{
		private static AxUSERCPUCARDLib.AxUserCpuCard cardOcx = null;
		private static ContainerControl form = null;

		/// <summary>
		/// BeginInit and EndInit bracket adding the control to its container. An error anywhere in
		/// this block is shown in a message box, and any field not yet assigned keeps its null
		/// value.
		/// </summary>
		static CertOcx()
		{
			try
			{
				cardOcx = new AxUSERCPUCARDLib.AxUserCpuCard();
				((System.ComponentModel.ISupportInitialize)(cardOcx)).BeginInit();
			
				form = new ContainerControl();
				form.Controls.Add(cardOcx);
				((System.ComponentModel.ISupportInitialize)(cardOcx)).EndInit();
			}
			catch(Exception err)
			{
				MessageBox.Show(err.Message);
			}		
		}
		
		public static AxUSERCPUCARDLib.AxUserCpuCard CardOcx
		{
			get
			{
				return cardOcx;
			}
		}		

		/// <summary>
		/// 初始化卡设备
		/// </summary>
		/// <returns></returns>
		public static int InitKey()
		{
			int nRet = 0;
			try
			{
				cardOcx.InitCpuCard();
			}
			catch
			{
				// -1101 stands for any exception thrown by the control while it initializes the
				// card.
				nRet = -1101;
				return nRet;
			}
		
			return nRet;
		}
	
		/// <summary>
		///  验证口令
		/// </summary>
		/// <param name="userPWD"></param>
		/// <returns></returns>
		public static int VerifyPw(string userPWD)
		{
			int nRet = 0;
			try
			{
				cardOcx.UserPWD = userPWD;
				cardOcx.verifyPassWD();
				// The result of the check is read from the control's nResult after verifyPassWD
				// runs. -1201 replaces it only when one of these calls throws.
				nRet = cardOcx.nResult;
			}
			catch
			{
				nRet = -1201;
				return nRet;
			}
		
			return nRet;
		}
	
	
		public static void CloseKey()
		{
			try
			{
				// Exceptions are swallowed, so a failed close does nothing and reports nothing.
				cardOcx.CloseCpuCard();
			}
			catch{}
		}

		#region public method
		public CertOcx()
		{
			OutputDecryptData = string.Empty;
			OutputEncryptData = string.Empty;
			OutputSignData = string.Empty;
		}

		public override string SignData(string userData, string cert)
		{
			return "";
		}

		public override string VerifySignData(string userData, string signData, string cert)
		{
			return "";
		}

		public override int EncryptData(string encryptData, string cert)
		{
			int ret = -1;
			return ret;
		}
		
		public override int DecryptData(string encryptData)
		{
			int ret = -1;
			return ret;
		}
		#endregion
	}
}
