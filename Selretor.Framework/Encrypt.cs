/*
 * Exposes two functions of Encrypt.dll through static wrappers. Each wrapper starts its output at
 * an empty string and returns the native result code unchanged. The wrappers add no error
 * handling, so a missing DLL or entry point reaches the caller as an exception.
 */
using System.Runtime.InteropServices; 
using System.Windows.Forms;
using Selretor.Framework;

namespace Selretor.Framework
{
	/// <summary>
	/// Encrypt 的摘要说明。
	/// </summary>
	public class Encrypt
	{
		[DllImport("Encrypt.dll",EntryPoint="EportEncryptUserData")]
		public static extern int EportEncryptUserData(string OriUserData,ref string EncryptUserData);
		[DllImport("Encrypt.dll",EntryPoint="EportDecryptUserData")]
		public static extern int EportDecryptUserData(string EncryptUserData,ref string OriUserData);

		public Encrypt(){}

		public static int UserEncrypt(string OriUserData,out string EncryptUserData)
		{
			EncryptUserData =string.Empty;
			int ret =EportEncryptUserData(OriUserData,ref EncryptUserData);
			return ret;
		}

		public static int UserDecrypt(string EncryptUserData,out string OriUserData)
		{
			OriUserData =string.Empty;
			int ret =EportDecryptUserData(EncryptUserData,ref OriUserData);
			return ret;
		}
	}
}
