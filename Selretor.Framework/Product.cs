/*
 * Defines the common shape of the signing back ends: four abstract operations and three output
 * properties where results are left for the caller. Factory.Create returns this type, and
 * CipherApi fills OutputSignData after a successful call.
 */
namespace Selretor.Framework
{
	/// <summary>
	/// Product 的摘要说明。
	/// </summary>
	public abstract class Product
	{
		/// <summary>
		/// These fields start as null until a subclass or caller sets them; CertOcx sets them to
		/// empty strings.
		/// </summary>
		private string signData;
		private string encryptData;
		private string decryptData;

		protected Product()
		{
		}

		public abstract string SignData(string userData, string certout);
		public abstract string VerifySignData(string userData, string signData, string certDir);
		public abstract int EncryptData(string encryptData, string cert);
		public abstract int DecryptData(string encryptData);

		public string OutputSignData
		{
			get
			{
				return this.signData;
			}
			set
			{
				this.signData = value;
			}
		}

		public string OutputDecryptData
		{
			get
			{
				return this.decryptData;
			}
			set
			{
				this.decryptData = value;
			}
		}

		public string OutputEncryptData
		{
			get
			{
				return this.encryptData;
			}
			set
			{
				this.encryptData = value;
			}
		}
	}
}
