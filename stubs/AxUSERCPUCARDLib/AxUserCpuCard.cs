// Stand-in for the CPU-card ActiveX control AxUSERCPUCARDLib.AxUserCpuCard (a device that can't
// be had here). The card is present only when SELRETOR_CARD_ID is set; its PIN is SELRETOR_CARD_PIN.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxUSERCPUCARDLib
{
	public class AxUserCpuCard : Control, ISupportInitialize
	{
		public string UserPWD;
		public int nResult;

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void InitCpuCard()
		{
			if(Environment.GetEnvironmentVariable("SELRETOR_CARD_ID") == null)
			{
				throw new InvalidOperationException("no card");
			}
		}

		public void verifyPassWD()
		{
			string pin = Environment.GetEnvironmentVariable("SELRETOR_CARD_PIN");
			nResult = (pin != null && pin == UserPWD) ? 0 : -1;
		}

		public void CloseCpuCard()
		{
		}
	}
}
