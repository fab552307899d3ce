/*
 * Base for the service screens: Start, Stop and Init move Status between Spare, Busy and Stop, and
 * call virtual hooks that subclasses override. AtomicOperate is the worker loop; it idles until
 * CanStart is set, then calls AtomicOperate_Child while Status stays Busy. RunNo numbers the runs,
 * so workers from an earlier run leave their loops and no longer change ThreadCount.
 */
using System.Threading;
using System.Windows.Forms;

namespace Selretor.Framework
{
	/// <summary>
	/// 服务界面基类：服务状态、开始/停止流程和工作线程
	/// </summary>
	public class BaseUserControl : UserControl
	{
		public string ThisType = string.Empty;
		public string IcCode = string.Empty;
		public ParameterHelper ph = new ParameterHelper();
		public ConfigInfo ConfigConstants = new ConfigInfo();
		public CommonFunc.ServiceStatus Status = CommonFunc.ServiceStatus.Spare;

		//工作线程，下标0到12
		public Thread[] thread = new Thread[13];
		public int ThreadCount;
		public bool CanStart;
		//每次启动的编号，旧的工作线程据此退出
		private int RunNo;

		public BaseUserControl()
		{
		}

		/// <summary>
		/// 界面置为空闲状态
		/// </summary>
		public void Init()
		{
			Status = CommonFunc.ServiceStatus.Spare;
			SetStatus();
		}

		public void SetStatus()
		{
			SetStatus_Child();
		}

		/// <summary>
		/// 开始服务
		/// </summary>
		public void Start()
		{
			// Any result but RetRight aborts before Status changes, so a refused start leaves the
			// screen as it was.
			if (Start_Child_Before() != CommonFunc.RetRight)
			{
				return;
			}
			Status = CommonFunc.ServiceStatus.Busy;
			SetStatus();
			Start_Child_After();
		}

		/// <summary>
		/// 停止服务，不等待工作线程
		/// </summary>
		public void Stop()
		{
			// EndInit runs while Status is Stop, so the workers' Busy loops are already told to
			// end before the status returns to Spare.
			Status = CommonFunc.ServiceStatus.Stop;
			EndInit();
			Status = CommonFunc.ServiceStatus.Spare;
			SetStatus();
		}

		/// <summary>
		/// 每次启动前重置线程记录
		/// </summary>
		public void InitConstractor()
		{
			lock (this)
			{
				RunNo++;
				ThreadCount = 0;
				CanStart = false;
			}
		}

		/// <summary>
		/// 工作线程的主体
		/// </summary>
		public void AtomicOperate(int type)
		{
			// Captured once. After a later InitConstractor the two values differ, and this thread
			// exits without decrementing the new run's count.
			int runNo = RunNo;
			while (!CanStart && runNo == RunNo)
			{
				Thread.Sleep(10);
			}
			while (Status == CommonFunc.ServiceStatus.Busy && runNo == RunNo)
			{
				AtomicOperate_Child(type);
			}
			lock (this)
			{
				if (runNo == RunNo)
				{
					ThreadCount--;
				}
			}
		}

		/// <summary>
		/// 工作线程更新界面：交给界面线程执行
		/// </summary>
		public void ShowOnUI(MethodInvoker show)
		{
			// BeginInvoke queues the delegate and returns at once, so a worker never waits on the
			// UI thread.
			if (InvokeRequired)
			{
				BeginInvoke(show);
			}
			else
			{
				show();
			}
		}

		public virtual bool EndInit()
		{
			return true;
		}

		public virtual void SetStatus_Child()
		{
		}

		public virtual int Start_Child_Before()
		{
			return CommonFunc.RetRight;
		}

		public virtual int Start_Child_After()
		{
			return CommonFunc.RetRight;
		}

		public virtual int AtomicOperate_Child(int type)
		{
			return CommonFunc.RetRight;
		}
	}
}
