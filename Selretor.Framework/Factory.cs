/*
 * Picks a Product implementation from an int machine type: 0 gives SpSecureAPI, 1 gives CipherApi,
 * and any other value gives null.
 */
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
		public static Product Create(int type)
		{
			if(type == (int)ConfigInfo.EnumMachineType.IcCard)
			{
				return new SpSecureAPI();
			}
			if(type == (int)ConfigInfo.EnumMachineType.EncryptMachine)
			{
				return new CipherApi();
			}
			return null;
		}
	}
}
