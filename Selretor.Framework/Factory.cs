namespace Selretor.Framework
{
	/// <summary>
	/// Factory 的摘要说明。
	/// </summary>
	public class Factory
	{
		public Factory()
		{
		}	
		/// <summary>
		/// 0 and 1 line up with EnumMachineType IcCard and EncryptMachine. Any other type returns
		/// null, so callers must check.
		/// </summary>
		public static Product Create(int type)
		{
			if(type == 0)
			{
				return new SpSecureAPI();
			}
			if(type == 1)
			{
				return new CipherApi();
			}
			return null;
		}
	}
}
