/*
 * Scans a root send folder and per-type send folders for files, queues each new file in a shared
 * priority table, and lets worker threads send them one at a time, either as a web-service request
 * or as a queue message, then move each file into a dated success or failure folder.
 * Start_Child_Before checks the settings and resets the counters, and Start_Child_After scans once
 * and starts ThreadNum workers, while timer1 keeps rescanning. Each worker runs SendFile, which
 * hands off to the base class; the AtomicOperate_Child override here runs MultiThreadSendFile,
 * which takes one entry, calls DealFile or DealFileMQ, updates the lists and counters, then
 * removes the entry. FileHt is guarded by SemaphoreFile, the counter labels, ExistFiles and the
 * status bar by SignalExitFile, and each list view by a lock on itself. EndInit stops the timer,
 * empties the table and closes the log.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using Selretor.Framework;

namespace Selretor.UI.FileFolderSendReceive
{
	/// <summary>
	/// Summary description for MailSend.
	/// </summary>
	public class MailSend : BaseUserControl
	{
		private System.Windows.Forms.StatusBar statusBar1;
		/// <summary>
		/// Polling timer for rescans. The designer enables it with 60000 ms, but the constructor
		/// turns it off; Start_Child_Before turns it on with the configured period and EndInit
		/// turns it off again.
		/// </summary>
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Idle flag, 0 or 1. Scans set it and idle workers clear it under SignalExitFile, while
		/// timer1_Tick reads it without taking the lock.
		/// </summary>
		int ExistFiles = 0;
		/// <summary>
		/// MultiThreadSendFile strips the type with Remove(0, prefix length + 1), so this separator
		/// must stay one character long.
		/// </summary>
		String FileInHtTypeSplit = ".";		//发送文件存入哈希表记录文件名和类型之间的间隔符
		/// <summary>
		/// Only MultiThreadSendFile changes this, from RetRight to RetWrong on the first failed
		/// send, and nothing in this control sets it back.
		/// </summary>
		int IsError = CommonFunc.RetRight;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolBar operateToolBar;
		private System.Windows.Forms.ToolBar operateToolBar2;
		private System.Windows.Forms.ToolBar operateToolBar3;
		private System.Windows.Forms.ToolBarButton tbAdd;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolBarButton tbStop;
		private System.Windows.Forms.ToolBarButton tbClear;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.ListView listViewSend;
		private System.Windows.Forms.ListView listViewSuc;
		private System.Windows.Forms.ListView listViewFail;
		private System.Windows.Forms.ColumnHeader colheadSendName;
		private System.Windows.Forms.ColumnHeader colheadSearchTime;
		private System.Windows.Forms.ColumnHeader colheadSucName;
		private System.Windows.Forms.ColumnHeader colheadSucTime;
		private System.Windows.Forms.ColumnHeader colheadFailName;
		private System.Windows.Forms.ColumnHeader colheadFailReason;
		private System.Windows.Forms.ColumnHeader colheadFailTime;
		private System.Windows.Forms.Panel panelCount1;
		private System.Windows.Forms.Label lbCountHead;
		private System.Windows.Forms.Panel panelInfo;
		private System.Windows.Forms.Label lbInfoHead;
		private System.Windows.Forms.Panel panelInfo1;
		private System.Windows.Forms.Panel panelCount;
		public System.Windows.Forms.Label lbLeftInfo;
		public System.Windows.Forms.Label lbSend;
		public System.Windows.Forms.Label lbTotalInfo;
		public System.Windows.Forms.Label lbFail;
		public System.Windows.Forms.Label lbSuccess;
		public System.Windows.Forms.Label lbSendInfo;
		public System.Windows.Forms.Label lbLeft;
		public System.Windows.Forms.Label lbTotal;
		public System.Windows.Forms.Label lbFailInfo;
		public System.Windows.Forms.Label lbSuccessInfo;
        private Splitter splitter1;
        private Panel panelListView;
        private Button buttonSend;
        private Button buttonSuc;
        private Button buttonFail;

		/// <summary>
		/// Status bar text is built as StrSystem followed by a state word from SetStatus_Child and,
		/// when written by a worker, one of the two file messages below.
		/// </summary>
		readonly String StrSystem = "    发送服务    "+"系统状态——";
		readonly String StrSpaceStatus = "闲    ";
		readonly String StrBusyStatus = "忙    ";
		readonly String StrRunSataus = "正在运行    ";
		readonly String StrStopStatus = "正在停止    ";
		readonly String StrEndStatus = "正在结束    ";
		readonly String StrCloseStatus = "关闭    ";
		readonly String StrNoFileMes = "暂时没有要发送的文件！";
		readonly String StrHaveFileMes = "文件发送中！";

		/// <summary>
		/// Pending-file table shared by the scanner and all workers. Keys have the form
		/// "path.type"; levels 0 to 8 hold waiting files, and a worker moves the entry it takes to
		/// the processing level with Update. Every access goes through a lock on SemaphoreFile.
		/// </summary>
		public CommHashtable FileHt;
		/// <summary>
		/// Chosen in InitEnv from the machine type. DealFileMQ signs through it and also locks on
		/// it while signing.
		/// </summary>
		private Product Tool;
		/// <summary>
		/// Recreated by InitEnv on every start and closed by EndInit. It stays null until the first
		/// start, which EndInit checks for.
		/// </summary>
		private Logger SendLog;
		/// <summary>
		/// Indexes into imageList1. The start, stop and clear images go on the toolbar buttons; the
		/// fail-warning image marks buttonFail after a failed send, and Clear removes it.
		/// </summary>
		private const int StartImageIndex = 0;
		private const int StopImageIndex = 1;
		private const int ClearImageIndex = 2;
		private const int FailWaringImageIndex = 3;
		private const int NonClickImageIndex = 4;
		private const int ClickImageIndex = 5;
		/// <summary>
		/// These texts are assigned to the toolbar buttons in the constructor and matched again in
		/// operateToolBar_ButtonClick.
		/// </summary>
		private const string StartText = " 开始发送     ";
		private const string StopText = " 停止发送     ";
		private const string ClearText = " 清空文件列表 ";

		/// <summary>
		/// Lock object for every read or write of FileHt, so that selecting an entry and marking it
		/// as taken is one step for the workers.
		/// </summary>
		private object SemaphoreFile;
		/// <summary>
		/// Lock object for the counter labels, ExistFiles and the status bar text.
		/// </summary>
		private object SignalExitFile;
		/// <summary>
		/// Runs the optional XML format check in both DealFile and DealFileMQ.
		/// </summary>
		private ManagerCheck MsgCheck;
		/// <summary>
		/// Current state word, written by SetStatus_Child and read by the workers when they rebuild
		/// the status bar text.
		/// </summary>
		private string SystemStatus;

        /// <summary>
        /// Builds the designer controls first, so that timer1 and the toolbar buttons exist before
        /// they are configured here.
        /// </summary>
        public MailSend()
		{
			InitializeComponent();	
			// ThisType names the log subfolder used by InitEnv and is the type tag on keys of
			// root-folder files. InitEnv's cutoff name is spelled "SEND", so the two must agree.
			base.ThisType = "send";
			//发送文件的哈希表初始化
			FileHt = new CommHashtable();
			SemaphoreFile = new object();
			SignalExitFile = new object();
			MsgCheck = new ManagerCheck();
			
			// IcCode is read once here and later appended to sender_id for some mailbox types.
			IcCode = CommonFunc.IcCode;
			// The designer enables the timer, so it is turned off here until a start is accepted.
			timer1.Enabled = false;			//默认的timer不运行
			tbAdd.Text = StartText;
			tbAdd.ImageIndex = StartImageIndex;
			tbStop.Text = StopText;
			tbStop.ImageIndex = StopImageIndex;
			tbClear.Text = ClearText;
			tbClear.ImageIndex = ClearImageIndex;
		}

		/// <summary>
		/// Prepares one send run: it chooses the signing tool, opens the log, removes old log
		/// files, then calls base.InitConstractor. It always returns RetRight; an exception from
		/// listing the log folder is not caught here and goes on through Start_Child_Before.
		/// </summary>
		private int InitEnv()
		{
			// Any machine type other than the encrypt machine gets the IcCard tool.
			if (base.ph.MachineType == (int)ConfigInfo.EnumMachineType.EncryptMachine)
			{
				Tool = Factory.Create((int)ConfigInfo.EnumMachineType.EncryptMachine);
			}
			else
			{
				Tool = Factory.Create((int)ConfigInfo.EnumMachineType.IcCard);
			}

			SendLog = new Logger(base.ph.LogDir,base.ThisType);
			//** 删除保存期之前的日志
			String d;	//系统当前时间和logDir
			String[] filesSend;
			DateTime dt = DateTime.Now;
			dt = dt.AddDays(ConfigInfo.DefaultSaveLogs);
			d = dt.ToString(CommonFunc.DateMat);
			// The folder path is LogDir + ThisType + "/", so LogDir has to end with a path
			// separator.
			filesSend = System.IO.Directory.GetFiles(base.ph.LogDir+base.ThisType+"/");
			foreach (String file in filesSend)
			{
				// The cutoff is today plus DefaultSaveLogs days, added as is. File paths are
				// compared as upper-case strings against "SEND/ULOGyyyy-MM-dd.TXT" under the log
				// directory, so any name that sorts before the cutoff is deleted; only log names
				// of that form sort by date.
				if (File.Exists(file) && file.ToUpper().CompareTo(base.ph.LogDir.ToUpper()+"SEND/ULOG"+d+".TXT") < 0)			//文件存在，且早于保存期，删除之
				{
					File.Delete(file);
				}
			}
			base.InitConstractor();
			return CommonFunc.RetRight;
		}

		/// <summary>
		/// Handles clicks from all three toolbars, since each toolbar holds a single button.
		/// </summary>
		private void operateToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{	
			// Dispatch is on the button text, so the button texts must stay equal to these
			// constants, trailing spaces included.
			switch(e.Button.Text)
			{
				case StartText:
					base.Start();
					break;
				case StopText:
					base.Stop();
					break;
				case ClearText:
					Clear();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Final shutdown step. The timer is stopped first so that no new scan adds entries while
		/// the table is being emptied; then the log is closed. It always returns true.
		/// </summary>
		public override bool EndInit()
		{
			//关闭timer
			timer1.Enabled = false;
			String strFile =String.Empty;
			// Drains every priority from 8 down to 0. A level moves on only when Select returns
			// empty for it, and any exception stops the drain silently.
			int times = 8;
			try
			{
				lock(SemaphoreFile)
				{
					while (times >= 0)
					{
						strFile = FileHt.Select(times);
						if (strFile != String.Empty)
						{
							// Only levels 8 down to 0 are drained, so entries a worker has already
							// moved to the processing level are not removed here.
							FileHt.Delete(strFile,times);
						}
						else
						{
							times--;
						}
					}
				}
			}
			catch
			{}
			// SendLog is still null when the control ends without ever having started.
			if (SendLog != null)
			{
				SendLog.CloseStream();
			}
			GC.Collect();
			return true;
		}


		private void ResetView(ListView lv)
		{
			lv.Items.Clear();	
		}

		/// <summary>
		/// Empties only the success and failure lists; the pending list and the counters stay as
		/// they are. ImageIndex -1 shows no image on buttonFail.
		/// </summary>
		public void Clear()
		{
			listViewSuc.Items.Clear();
			listViewFail.Items.Clear();
            buttonFail.ImageIndex = -1;
		}

		/// <summary>
		/// Both toolbar buttons are disabled first, and then only the action valid for the state is
		/// enabled again: Spare and Stop allow Start, Busy allows Stop, and End and Close leave
		/// both off. For Stop, the state word finally shown is the idle one.
		/// </summary>
		public override void SetStatus_Child()
		{
			tbAdd.Enabled = false;
			tbStop.Enabled = false;
			if (base.Status == CommonFunc.ServiceStatus.Spare)
			{	
				SystemStatus = StrSpaceStatus;
				tbAdd.Enabled = true;		
			}
			if (base.Status == CommonFunc.ServiceStatus.Busy)
			{				
				SystemStatus = StrRunSataus;
				tbStop.Enabled = true;
			}
			if (base.Status == CommonFunc.ServiceStatus.Stop)
			{
				SystemStatus = StrStopStatus;
				tbAdd.Enabled = true;
				SystemStatus = StrSpaceStatus;
			}
			if (base.Status == CommonFunc.ServiceStatus.End)
			{
				SystemStatus = StrEndStatus;
			}
			if (base.Status == CommonFunc.ServiceStatus.Close)
			{
				SystemStatus = StrCloseStatus;
			}
			if (IsError == CommonFunc.RetWrong)
			{
				statusBarPanel1.Text = StrSystem	+SystemStatus;
			}
			else
			{
				statusBarPanel1.Text = StrSystem	+SystemStatus;
			} 
		}

		/// <summary>
		/// The checks run in order, and any failure returns RetWrong before the counters, lists or
		/// timer are touched: no entry still processing, the property refresh succeeds, the send
		/// settings are valid, then InitEnv.
		/// </summary>
		public override int Start_Child_Before()
		{
			int iRet = 0;
            string msg = string.Empty;

			// Refuses to restart while the table still holds entries from the previous run.
			if (FileHt.ValueCount((int)CommonFunc.EnumStatus.e_comprocessing) != 0)	//哈希表中还有要处理的文件
			{
				MessageBox.Show("正在处理停止之前文件，请稍候再点击！");
				return CommonFunc.RetWrong;
			}
			bool isRefreshed = PropHelper.GetInstance().RefreshProperty();
			if (!isRefreshed)
			{
				MessageBox.Show("配置文件有错误！");
				return CommonFunc.RetWrong;			
			}
			// GetSendEnv fills ph from the settings and sets msg to the reason when it fails; msg
			// is shown ahead of the prompt to reconfigure.
			iRet = base.ph.GetSendEnv(out msg);//从配置文件里读入参数
			if (iRet == CommonFunc.RetWrong)
			{
				MessageBox.Show(msg+ "请重新配置系统参数！");
				return CommonFunc.RetWrong;
			}
			if (InitEnv() == CommonFunc.RetWrong)	//初始化发送所需的环境
			{
				return CommonFunc.RetWrong;
			}
			// The counters must be reset to numeric text, because every later update parses them
			// with Convert.ToInt32.
			lbTotal.Text = "0";
			lbSuccess.Text = "0";
			lbFail.Text = "0";
			lbLeft.Text = "0";
			lbSend.Text = "0";
			Clear();
			timer1.Enabled = true;
			// The polling period is TimerIntervalBase times SendSearchMin; workers that find
			// nothing sleep for the same period.
			timer1.Interval = Convert.ToInt32(CommonFunc.TimerIntervalBase * base.ph.SendSearchMin);

			return CommonFunc.RetRight;
		}

		/// <summary>
		/// Runs after a start has passed Start_Child_Before. The pending list is cleared and one
		/// scan runs at once, so workers find files without waiting a full timer period.
		/// </summary>
		public override int Start_Child_After()
		{
			ResetView(listViewSend);
            SearchFile();
			// ThreadCount is reset before the loop and counts each worker as it is created.
			base.ThreadCount = 0;
			// ThreadNum 0 starts no worker and leaves CanStart unset. The thread array comes from
			// the base class and needs at least ThreadNum slots.
			for (int i = 0; i < ph.ThreadNum; i++)//起线程
			{
				base.ThreadCount = base.ThreadCount + 1;
				// CanStart is set just before the last worker is created, after ThreadCount
				// already counts all of them.
				if (i == ph.ThreadNum-1)
				{
					base.CanStart = true;				
				}
				// Every worker runs SendFile, and the threads are named "thread0", "thread1" and
				// so on.
				thread[i] = new Thread(new ThreadStart(SendFile));
				thread[i].Name = "thread"+i;
				thread[i].Start();		
			}	
		
			return CommonFunc.RetRight;
		}

		/// <summary>
		/// A Windows Forms timer raises Tick on the UI thread, so the scan it starts touches the
		/// list and the labels from that thread.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// ExistFiles is set to 1 when a scan queues a file and reset to 0 by a worker that
			// finds nothing to select. The timer rescans only while it is 0.
			if (ExistFiles == 0)
			{	
				SearchFile();								
			}
		}

        /// <summary>
        /// Queues new files from the root send folder, then from each type folder named in
        /// MsgTypes. Directory.GetFiles returns only files directly in a folder, so nested folders
        /// are not scanned. A file whose key Insert does not report as new is skipped, so a file
        /// that is already waiting is not counted twice.
        /// </summary>
        private void SearchFile()
		{	
			bool isNew;
			string[] files;

			String strProSubDir;
			try	//取ROOT下的文件
			{
				// A failure to list the root folder is logged and ends the whole scan, so the type
				// folders are not scanned on that pass either.
				files = Directory.GetFiles(base.ph.SendDir);
			}
			catch (Exception ex)
			{
				SendLog.Log(SysPos.send,"取根目录下的文件异常:"+ph.SendDir+" 错误信息：" + ex.Message ,"-7101");
				return;
			}
 
			// Each insert takes the lock on its own, so workers can take files while the scan is
			// still running.
			foreach (String file in files)
			{
                isNew = false;
				lock(SemaphoreFile)	//*插入哈希表
				{
					// Root files are keyed as path + "." + ThisType at priority 0. Subfolder files
					// are keyed as path + "." + subfolder type at their configured priority.
					// MultiThreadSendFile splits the key at the last ".", so a type name must not
					// contain ".".
					isNew = FileHt.Insert(file+this.FileInHtTypeSplit+base.ThisType,0);
				}
				// The list and counters grow only when Insert returns true.
				if (isNew == true)
				{		
					// For a root file the counters grow even if the file has gone since the
					// listing; only the list row requires it to still exist.
					if (File.Exists(file))
					{
						lock (listViewSend)//*插入显示列表
						{
							// Rows hold the full path and the scan time; workers later find a row
							// by that path.
							String[] row0 = {file, DateTime.Now.ToString(CommonFunc.TimeMat)};
							ListViewItem row = new ListViewItem(row0);
							listViewSend.Items.Add(row);
						}
					}
					lock(SignalExitFile)	//修改累加器
					{
						this.ExistFiles = 1;
						// Counters live only in the label text. Each update parses and rewrites it
						// under SignalExitFile, and left is always total minus processed.
						lbTotal.Text = (Convert.ToInt32(lbTotal.Text.Trim())+1).ToString();
						lbLeft.Text = (Convert.ToInt32(lbTotal.Text.Trim()) - Convert.ToInt32(lbSend.Text.Trim())).ToString();
					}
				}
			}	

			// With no types configured the scan ends after the root folder.
			if (ph.MsgTypes=="")
			{
				return;
			}

			// Type names are split on CommaSplit and used as they are, as prefixes of property
			// keys.
			String[] subdirs = ph.MsgTypes.Split(CommonFunc.CommaSplit.ToCharArray());
			int pri = 0;
			foreach (String subdir in subdirs)
			{
                // Each type in MsgTypes needs its own send-folder property; a type without one is
                // logged and skipped.
                strProSubDir = PropHelper.GetInstance().GetProperty(subdir + ConfigConstants.SendDir);
                if (strProSubDir == "")
                {
                    SendLog.Log(SysPos.send, "找不到名为" + subdir + "的子目录的发送路径信息", "-5101");
                    continue;
                }
				strProSubDir = CommonFunc.Convert2UniformPath(strProSubDir);
				// A configured folder that does not exist is skipped without a log entry, unlike a
				// missing setting.
				if (!Directory.Exists(strProSubDir))
				{
					continue;
				}
				try	//取子目录下的文件
				{
					files = Directory.GetFiles(strProSubDir);
				}
				catch (Exception ex)
				{
					SendLog.Log(SysPos.send,"从名为" + subdir + "的子目录发送路径下取文件异常 错误信息：" + ex.Message ,"-7102");
					continue;
				}
				
				foreach (String file in files)
				{
					isNew = false;
					// The priority setting is read again for every file in the folder.
					pri	= CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(subdir + ConfigConstants.Pri));
					// Priorities outside 0..8 become 0; 9 marks a file a worker has taken.
					if (pri<0 || pri>8)
					{
						pri = 0;
					}
					lock(SemaphoreFile)	//插入哈希表
					{
						isNew = FileHt.Insert(file + this.FileInHtTypeSplit +subdir,pri);
					}
					// Here both the list row and the counters require the file to still exist.
					if (isNew == true && File.Exists(file))		
					{
						lock (listViewSend)//*插入显示列表
						{
							String[] row0 = {file, DateTime.Now.ToString(CommonFunc.TimeMat)};
							ListViewItem row = new ListViewItem(row0);
							listViewSend.Items.Add(row);
						}
						lock(SignalExitFile)	//修改累加器
						{
							this.ExistFiles = 1;
							lbTotal.Text = (Convert.ToInt32(lbTotal.Text.Trim())+1).ToString();
							lbLeft.Text = (Convert.ToInt32(lbTotal.Text.Trim()) - Convert.ToInt32(lbSend.Text.Trim())).ToString();
						}
					}
				}				
			}
		}

		/// <summary>
		/// Worker thread entry point. It passes the configured transmit type to the base class's
		/// AtomicOperate.
		/// </summary>
		private void SendFile()
		{			
			base.AtomicOperate(base.ph.TransmitType);
		}

        /// <summary>
        /// Both branches run MultiThreadSendFile; the choice between the service and the queue is
        /// made inside it from ph.TransmitType.
        /// </summary>
        public override int AtomicOperate_Child(int type)
		{
			if (type == (int)(ConfigInfo.EnumTransmitType.WebService))
			{
				return MultiThreadSendFile();
			}
			else
			{
				return MultiThreadSendFile();
			}
		}
		
		/// <summary>
		/// Handles at most one file per call. It takes the highest-priority entry, splits its key,
		/// sends the file with DealFile or DealFileMQ, moves it to a dated success or failure
		/// folder, updates the counters and lists through ShowOnUI, and finally deletes the entry.
		/// It returns RetWrong only when moving or displaying a sent file fails.
		/// </summary>
		private int MultiThreadSendFile()
		{
			String fileName = String.Empty;
			String subDirInFHt = String.Empty;
			String subDir = String.Empty;
			String filePrefix = String.Empty;
			String fileInSHt = String.Empty;

			DateTime now = DateTime.Now;
			// Holds the current date as yyyyMMdd. Success and failure copies go under folders of
			// that name.
			String today = now.ToString("yyyyMMdd");	//系统时间，成功和不成功目录下都以这个日期建目录，存到相同目录下，以便于交换

			int k = 8;
			lock(SemaphoreFile)	//获得哈希表中要处理的文件
			{
				// Priorities 8 down to 0 are taken here, highest first. The entry is marked
				// processing inside the same lock, so two workers cannot pick the same file.
				while (k>=0)
				{
					fileName = FileHt.Select(k);
					if (fileName == String.Empty)
					{
						k--;
					}
					else
					{
						FileHt.Update(fileName,(int)CommonFunc.EnumStatus.e_comprocessing);		//改变文件状态
						break;
					}					
				}
			}

			// When nothing is waiting, the worker shows the no-file message, clears ExistFiles so
			// the timer scans again, and sleeps one polling period before returning, so idle
			// workers do not spin.
			if (fileName == String.Empty)	//表中没有要处理的文件
			{
				ShowOnUI(delegate
				{
					lock(SignalExitFile)
					{
						statusBarPanel1.Text = StrSystem + SystemStatus + StrNoFileMes;
						ExistFiles = 0;
					}
				});
				k = 8;
				Thread.Sleep(Convert.ToInt32(CommonFunc.TimerIntervalBase * ph.SendSearchMin));
				return CommonFunc.RetRight;
			}

			// Splits the table key back into the file path and its type. For example,
			// "D:/out/a/x.xml.typeA" gives the path "D:/out/a/x.xml" and the type "typeA", while a
			// type equal to ThisType marks a root file.
			int pos = fileName.LastIndexOf(this.FileInHtTypeSplit);
			filePrefix = fileName.Substring(0,pos);
			// fileInSHt becomes the type part of the key; Remove skips the prefix and the
			// one-character separator.
			fileInSHt = fileName.Remove(0,filePrefix.Length+1);		//文件存到文件状态哈希表中的值
			if (fileInSHt == ThisType)	//送到根目录下存不存在
			{
				// A root file is sent with an empty type, so DealFile looks up settings by the
				// bare key suffixes, for example ConfigConstants.MessageType alone.
				fileInSHt = "";
				subDirInFHt = "";
				// subDir ends up as the path relative to its send folder. With SendDir "D:/send/",
				// "D:/send/x.xml" becomes "x.xml", and the same relative name is used in the
				// success and failure folders.
				subDir = filePrefix.Replace(ph.SendDir,"");
			}
			else
			{
				// The type folder is looked up again here. It has to give the same path SearchFile
				// used, or Replace leaves subDir as the full path.
				string strProSubDir = CommonFunc.Convert2UniformPath(PropHelper.GetInstance().GetProperty(fileInSHt + ConfigConstants.SendDir));
				subDir = filePrefix.Replace(strProSubDir,"");
				// subDirInFHt is the subfolder's position under SendDir, so the dated success and
				// failure trees mirror the send tree.
				subDirInFHt = strProSubDir.Replace(ph.SendDir,"");
			}
			String strFai = ""; //发送失败原因

			SendLog.Log(SysPos.send, "有文件","");
			ShowOnUI(delegate
			{
				lock(SignalExitFile)
				{
					statusBarPanel1.Text = StrSystem + SystemStatus + StrHaveFileMes;
				}
			});

			//发送文件：调AP接口
			if (base.ph.TransmitType == (int)(ConfigInfo.EnumTransmitType.WebService))
			{
				strFai = DealFile(filePrefix, subDir, fileInSHt);
			}
			else
			{
				strFai = this.DealFileMQ(filePrefix, subDir, fileInSHt);
			}
			
			// DealFile and DealFileMQ return "0" only on success; any other string is the failure
			// reason shown in the list.
			if (strFai == "0")	//发送成功
			{
				try
				{
					// Example: a type folder "D:/send/a/" under SendDir "D:/send/" gives
					// subDirInFHt "a/", so "D:/send/a/x.xml" is moved to SendSuccessDir + today +
					// "/a/" + "/x.xml".
					String successDirTemp = ph.SendSuccessDir + today + "/" + subDirInFHt;		//成功目录中转目录名
					String successFileNameTemp = successDirTemp + "/" + subDir;						//成功目录中转文件名
					
					// If the file is already gone, nothing is moved, but the send still counts as
					// a success below.
					if (File.Exists(filePrefix))
					{
						// A leftover file of the same name is deleted only when the dated folder
						// already existed, since a newly created folder cannot hold one. File.Move
						// fails if the target exists, so this step has to come first.
						if (!Directory.Exists(successDirTemp))	//不存在要创建
						{
							Directory.CreateDirectory(successDirTemp);
						}
						else if (File.Exists(successFileNameTemp))
						{
							File.Delete(successFileNameTemp);	//应付异常退出的情况
						}
						File.Move(filePrefix,successFileNameTemp);	//成功后从发送区移动到成功区，以便于交换
					}
					ShowOnUI(delegate
					{
						lock(SignalExitFile)	//修改累加器
						{
							lbSend.Text = (Convert.ToInt32(lbSend.Text.Trim())+1).ToString();
							lbLeft.Text = (Convert.ToInt32(lbTotal.Text.Trim()) - Convert.ToInt32(lbSend.Text.Trim())).ToString();
							lbSuccess.Text = (Convert.ToInt32(lbSuccess.Text.Trim())+1).ToString();
						}
					
						int j;
						lock(listViewSend)	//清空发送信息列表中的信息
						{
							for (j=0; j<listViewSend.Items.Count; j++)
							{
								// Rows are matched on the full path in the first column, and only
								// the first matching row is removed.
								if (listViewSend.Items[j].SubItems[0].Text == filePrefix)
								{
									listViewSend.Items.RemoveAt(j);
									break;
								}
							}
						}
						String[] row0 = {filePrefix, DateTime.Now.ToString(CommonFunc.TimeMat)};
						ListViewItem row = new ListViewItem(row0);
						lock(listViewSuc)	//成功后从发送文件列表移动到成功列表中，以便于用户查看
						{
							// The list is cleared once it holds more than MaxRowsListViewShow
							// rows, so it peaks at that limit plus one: with a limit of 100 it
							// reaches 101 rows, and the next addition leaves 1.
							if (listViewSuc.Items.Count > CommonFunc.MaxRowsListViewShow)	//列表信息超过一定量清空
							{
								ResetView(listViewSuc);
							}
							listViewSuc.Items.Add(row);
						}
					});
				}
				catch (Exception e1)
				{	
					// This catch covers errors from creating, deleting or moving the file.
					SendLog.Log(SysPos.send, "发送成功但显示或移动到成功目录异常-"+ filePrefix + " 错误信息：" + e1.Message ,"-7401");
					ShowOnUI(delegate
					{
						lock(SignalExitFile)
						{
							statusBarPanel1.Text = "文件发送成功，但移动文件到发送成功目录异常，请手动移动后再发送其他文件！";
						}
					});
					// Returns before the table entry is deleted, so the entry stays marked as
					// processing.
					return CommonFunc.RetWrong;				
				}
				SendLog.Log(SysPos.send, filePrefix + " 发送成功！\n\n","");
			}
			else	//发送失败
			{
				try
				{
                    // The warning image on buttonFail is requested before the move, so it is set
                    // even if the move then fails.
                    ShowOnUI(delegate { buttonFail.ImageIndex = FailWaringImageIndex; });
					String failDirTemp = ph.SendFailDir + today + "/" + subDirInFHt;  //失败目录中转目录名
					String failFileNameTemp = failDirTemp + "/" + subDir;
					if (File.Exists(filePrefix))
					{
						if (!Directory.Exists(failDirTemp))	//不存在要创建
						{
							Directory.CreateDirectory(failDirTemp);
						}
						else if (File.Exists(failFileNameTemp))
						{
							File.Delete(failFileNameTemp);	//应付异常退出的情况
						}
						File.Move(filePrefix,failFileNameTemp);		//失败后从发送区移动发送失败区
					}

					ShowOnUI(delegate
					{
						lock(SignalExitFile)	//修改累加器
						{
							lbSend.Text = (Convert.ToInt32(lbSend.Text.Trim())+1).ToString();
							lbLeft.Text = (Convert.ToInt32(lbTotal.Text.Trim()) - Convert.ToInt32(lbSend.Text.Trim())).ToString();
							lbFail.Text = (Convert.ToInt32(lbFail.Text.Trim())+1).ToString();
						}
						// The reason is cut to 35 characters to fit the reason column.
						if (strFai.Length > 35)
						{
							strFai = strFai.Substring(0,35);
						}
					
						int j;
						lock(listViewSend)	//清空发送信息列表中的信息
						{
							for (j=0; j<listViewSend.Items.Count; j++)
							{
								if (listViewSend.Items[j].SubItems[0].Text == filePrefix)
								{
									listViewSend.Items.RemoveAt(j);
									break;
								}
							}
						}
						// Failure rows carry the shortened reason between the path and the time,
						// matching the three columns of listViewFail.
						String[] row0 = {filePrefix, strFai, DateTime.Now.ToString(CommonFunc.TimeMat)};
						ListViewItem row = new ListViewItem(row0);
						lock(listViewFail)	//发送失败后从发送文件列表移动到失败列表中，以便于用户查看
						{
							if (listViewFail.Items.Count > CommonFunc.MaxRowsListViewShow)	//列表信息超过一定量清空
							{
								ResetView(listViewFail);
							}
							listViewFail.Items.Add(row);
						}
						// After the first failure the status bar shows the busy text.
						if (IsError == CommonFunc.RetRight)
						{
							IsError = CommonFunc.RetWrong;
							lock(SignalExitFile)
							{
								statusBarPanel1.Text = StrSystem	+StrBusyStatus;
							}
						}
					});
				}
				catch (Exception e1)
				{	
					SendLog.Log(SysPos.send, "发送失败但显示或移动到成功目录异常-"+ filePrefix + " 错误信息：" + e1.Message ,"-7402");
					ShowOnUI(delegate
					{
						lock(SignalExitFile)
						{
							statusBarPanel1.Text = "文件发送失败，而且移动文件到发送失败目录异常，请手动移动后再发送其他文件！";
						}
					});
					return CommonFunc.RetWrong;				
				}
				SendLog.Log(SysPos.send, filePrefix + " 发送失败！\n\n","");
				// Only a failed send pauses the worker for a second before its entry is deleted.
				Thread.Sleep(1000);
			}

			// Delete names the processing level, the same level the entry was moved to by Update
			// during selection.
			lock(SemaphoreFile)	//*哈希表状态修改
			{
				// The entry is removed only after the file has been moved and the display updated.
				FileHt.Delete(fileName, (int)CommonFunc.EnumStatus.e_comprocessing);
			}				
			return CommonFunc.RetRight;
		}

		private string CheckCardStatus()
		{
			int nRes = 0;
			string strMsg = "";
			nRes = SpSecureAPI.CloseCard();
			if (nRes != 0)
			{
                strMsg = "请插卡！";
			}
			return strMsg;
		}

		/// <summary>
		/// Builds and sends one service request for a file and returns "0" on success or a short
		/// failure reason otherwise. fileFullName is the file's path, fileName its path relative to
		/// its send folder, and msgType the type used as a prefix of property keys, empty for root
		/// files. The steps run in order: read, length check, optional format check, header,
		/// optional encryption, optional signing, the call, and the result check; the first step
		/// that fails returns its reason.
		/// </summary>
		private String DealFile(String fileFullName, String fileName, String msgType)
		{	
			SendLog.Log(SysPos.send, "-----DealFile----"+fileFullName,"");
			String sendRet = string.Empty;

			if (File.Exists(fileFullName) == false)
			{
				SendLog.Log(SysPos.send, "发送处理时，文件不存在-"+fileFullName ,"-7104");
				return "文件不存在";
			}

			// Code-page setting: 0, or a value that fails to parse, gives 936; 1 gives 65000; 2
			// gives 65001; 3 gives 1200. Any other value keeps 936.
			int intFileCodePage = 936;
			int nCode = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(msgType + ConfigConstants.FileCode));
			if ((nCode == CommonFunc.String2NumErro) ||(nCode == (int)ConfigInfo.EnumFileCode.GB2312))
			{
				intFileCodePage = 936;	
			}
			else if (nCode == (int)ConfigInfo.EnumFileCode.UTF7)
			{
				intFileCodePage = 65000;
			}
			else if (nCode == (int)ConfigInfo.EnumFileCode.UTF8)
			{
				intFileCodePage = 65001;
			}
            else if (nCode == (int)ConfigInfo.EnumFileCode.UTF16LE)
            {
                intFileCodePage = 1200;
            }
            // The raw setting value is logged, not the chosen code page.
            SendLog.Log(SysPos.send, "filecode = " + nCode, "");
            StreamReader sr = null;
			int attempts = 0;

			string data = string.Empty;	//文件报文
			// Up to 10 attempts, one second apart, if opening fails. A read error after a
			// successful open returns at once without retrying.
			while (attempts < 10)
			{
				try
				{
					// A new reader is opened on every attempt, so a file held open by another
					// process is retried after a one-second pause.
					sr = new StreamReader(fileFullName, Encoding.GetEncoding(intFileCodePage));
					try
					{
						data = sr.ReadToEnd();
					}
					catch (Exception e)
					{
						sr.Close();
						SendLog.Log(SysPos.send, "读文件内容异常-" + fileFullName + " 错误信息：" + e.Message,"-7201");
						return "读文件内容异常";
					}
					sr.Close();
				}
				catch (Exception e)
				{
					SendLog.Log(SysPos.send, "文件被其他进程使用-" + fileFullName + " 错误信息：" + e.Message,"-7202");
					Thread.Sleep(1000);
					attempts++;			
					continue;
				}
				break;
			}
			// attempts reaches 10 only when every attempt failed.
			if (attempts==10)
			{
				SendLog.Log(SysPos.send, "文件一直被占用-" + fileFullName,"-7203");
				return "读文件异常";
			}	
			SendLog.Log(SysPos.send, "读文件正常","");

			// CRLF is folded to LF before the length check, so the limit applies to the normalized
			// text. The check uses >=, so with a limit of 100 at most 99 characters pass.
			data = data.Replace("\r\n","\n");
			if (data.Length >= ph.MsgContentMaxLen)
			{
				SendLog.Log(SysPos.send, "报文超长-"+fileFullName + " 长度为-" + data.Length.ToString() ,"-7501");
				return "报文超长";
			}
			String checkKind = PropHelper.GetInstance().GetProperty(msgType + ConfigConstants.MsgCheck);

			// Format checking runs only when the setting parses to EnumMsgCheck.Yes; a missing or
			// different value skips it.
			int checkKindNum = CommonFunc.String2Int(checkKind);
			if (checkKindNum == (int)(ConfigInfo.EnumMsgCheck.Yes)) //如果配置为格式检查
			{
                SendLog.Log(SysPos.send, "格式检查", "");
				String strCheck = checkKindNum.ToString();
	
				try
				{
					// DealBiz is called with the check setting as text and "CheckXML", and its
					// result is cast to an object array; a failure of the call or the cast is
					// reported by the catch below as a failed check.
					object[] objRes = (object[])MsgCheck.DealBiz(strCheck,"CheckXML",data,"",null,null);
					// Format check passes only when the first result element is "1"; the second
					// element is logged as the reason.
					if (objRes[0].ToString() != "1")
					{
						SendLog.Log(SysPos.send, "文件格式非法-"+fileFullName + " ret = " + objRes[1].ToString() ,"-7601");
						return "格式非法";
					}
				}
				catch(Exception e)
				{
					SendLog.Log(SysPos.send, "格式效验失败-"+fileFullName + " 错误信息：" +e.Message,"-7602");
					return "格式效验失败";
				}
			}	
            // This sets the working directory for the whole process, so it affects every worker
            // thread.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            
				// A new service proxy and request are built for each file.
				DXPApp.Service dxpserver4Java = new DXPApp.Service();
			    
				DXPSendRequest	sendRequest = new DXPSendRequest();
				DXP_DATAHEAD dxp_DataHead = new DXP_DATAHEAD();
				

			//----------添加报文头-----------
            int nMsgType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(msgType + ConfigConstants.MessageType));
			// EnumMessageType.Yes selects header type "m"; any other or unparsable value selects
			// "n" and sends the content alone.
			if (nMsgType == (int)ConfigInfo.EnumMessageType.Yes)
			{
				dxp_DataHead.message_type = "m";	//文件格式

				// In file mode the relative name travels in front of the content and is checked
				// against FileNameMaxLen.
				if (fileName.Length > ph.FileNameMaxLen)	//  文件名超长
				{
					SendLog.Log(SysPos.send, "文件名超长-"+fileFullName + " len = " +fileName.Length.ToString() ,"-7502");
					return "文件名超长";
				}
                sendRequest.dxp_data = fileName + ConfigConstants.FileAndItsNameSplit + data;	//dxp_data = file_name + "\n" + file_content
			}
			else			//普通报文
			{
				dxp_DataHead.message_type ="n";	
				sendRequest.dxp_data = data;
			}
			GC.Collect(GC.MaxGeneration); 
            // sender_id shape depends on the mailbox type: old gives SendId + "||" + IcCode,
            // compromise gives SendId + IcCode, and any other type gives SendId alone.
            if (base.ph.MailBoxType == (int)ConfigInfo.EnumMailBoxType.Selretor)
            {
                dxp_DataHead.sender_id = ph.SendId + "||" + IcCode;
            }
            else if (base.ph.MailBoxType == (int)ConfigInfo.EnumMailBoxType.eNotebook)
            {
                dxp_DataHead.sender_id = ph.SendId + IcCode;
            }
            else
            {
                dxp_DataHead.sender_id = ph.SendId;
            }
                
			String[] strRecIds = new String[11];
			// The receiver is looked up first by type plus file extension, both lower-cased: type
			// "TypeA" and "x.XML" give the key "typeaxml". It falls back to the type's ReceiveId.
			// With neither set, receiver_id stays an array of 11 null entries.
			String[] fileDirStrip = fileName.Split('.');
			String fileType = fileDirStrip[fileDirStrip.Length-1];
            String strProReceiveId = PropHelper.GetInstance().GetProperty(msgType.ToLower() + fileType.ToLower());
            if (strProReceiveId == string.Empty)
            {
                strProReceiveId = PropHelper.GetInstance().GetProperty(msgType.ToLower() + ConfigConstants.ReceiveId);
            } 
			if (strProReceiveId != string.Empty)
			{
				// Receivers are split on ChooseSplit, and the unsplit text stays in
				// strProReceiveId for the log and the signed text.
				strRecIds = strProReceiveId.Split(ConfigConstants.ChooseSplit);
			}
			
			dxp_DataHead.receiver_id	= strRecIds;
			// service_id is trimmed here and is also part of the text that gets signed.
			dxp_DataHead.service_id		= PropHelper.GetInstance().GetProperty(msgType + ConfigConstants.ServiceType).Trim();
			
			dxp_DataHead.hash_sign		= "";	//签名时先给置空
			dxp_DataHead.sign_size		= "0";
			// Sign, encrypt and receiver settings are looked up with the type in lower case, while
			// format, message-type, code-page and service settings use it as given.
			int signTypeNum = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(msgType.ToLower() + ConfigConstants.SignType));
			// Any configured sign type other than the two true-sign values falls back to the
			// global SignType.
			if ((signTypeNum != (int)(CommonFunc.EnumSignType.CFCA_TRUE_SIGN)) && (signTypeNum != (int)(CommonFunc.EnumSignType.CERTCOM_TRUE_SIGN)))		//配置不正确
			{
				dxp_DataHead.sign_type = ph.SignType.ToString();
			}
			else
			{
				dxp_DataHead.sign_type = signTypeNum.ToString();
			}
            
            // Encryption runs only when the setting is exactly "1".
            string strEncryptType = PropHelper.GetInstance().GetProperty(msgType.ToLower() + ConfigConstants.EncryptType);
			// Encryption runs before signing, so the signature below covers the encrypted payload.
			// An empty payload is never encrypted.
			if (strEncryptType == "1" && sendRequest.dxp_data.Length > 0)
			{
				int nRes = 0;
                // data is reused as the output, so after this call it no longer holds the original
                // file text.
                nRes = Encrypt.UserEncrypt(sendRequest.dxp_data, out data);
				if (nRes == (int)(CommonFunc.EnumEncryptRetVal.AGTRET_EFFECTIVE))	// succeed
				{
					sendRequest.dxp_data = data;
				}
				else
				{
					SendLog.Log(SysPos.send, "加密文件失败-"+fileFullName + " ret = " + nRes.ToString() ,"-1501");
					return "加密文件失败";
				}
			}

            Byte[] byPkcs7 = null;

			// Only CFCA_TRUE_SIGN is signed here; every other type leaves hash_sign empty and
			// sign_size "0".
			if (dxp_DataHead.sign_type == ((int)(CommonFunc.EnumSignType.CFCA_TRUE_SIGN)).ToString())		//需要签名
			{
				// The signing lock is shared through CommonFunc, so only one thread signs at a
				// time.
				lock(CommonFunc.SignSemaphore)	//避免多线程方式下，签名时被占用
				{
					try
					{
						int signRet = 0;
                        // Signed text is SendId, then the receiver list with commas removed, then
                        // service_id, then the payload. The receiving side must build the same
                        // string in the same order.
                        signRet = SpSecureAPI.SignData(ph.SendId + strProReceiveId.Replace(",", "") + dxp_DataHead.service_id + sendRequest.dxp_data, out byPkcs7);
                        if (signRet == 0)
                        {
                            // The signature bytes pass through DXPApp.base64.EncodePEM and are
                            // read back as text with the default encoding; sign_size is the length
                            // of that text.
                            data = Encoding.Default.GetString(DXPApp.base64.EncodePEM(byPkcs7));
                            dxp_DataHead.hash_sign = data;
                            dxp_DataHead.sign_size = data.Length.ToString();
                        }
                        else	// failed to sign
                        {
                            SendLog.Log(SysPos.send, "签名失败(" + signRet.ToString() + ")-" + fileFullName, "-1301");
                            return "签名失败(" + signRet.ToString() + ")";
                        }
					}
					catch (Exception e)
					{
						SendLog.Log(SysPos.send, "签名异常-：" + fileFullName + " 错误信息：" + e.Message ,"-1302");
						return "签名异常";
					}
				}	
			}
			
			sendRequest.dxp_datahead = dxp_DataHead;
            // The extra log lines are written only when MoreLog is Yes, and the signature they log
            // is the encoded text.
            if (ph.MoreLog == (int)ConfigInfo.EnumMoreLog.Yes)
            {
                SendLog.Log(SysPos.send, "发送文件是：[" + fileFullName + "]", "");
                SendLog.Log(SysPos.send, "发送者是：[" + dxp_DataHead.sender_id + "]", "");
                SendLog.Log(SysPos.send, "接收者是：[" + strProReceiveId + "]", "");
                SendLog.Log(SysPos.send, "发送签名是：[" + dxp_DataHead.hash_sign + "]", "");
            }

            DXPSendResponse retSendResponse;
            try
            {
                // Any exception from the call is reported as a send failure, without a retry.
                retSendResponse = dxpserver4Java.sendData(sendRequest);
            }
            catch (Exception e)
            {
                SendLog.Log(SysPos.send, "调用web服务接口异常-" + fileFullName + " 错误信息：" + e.Message, "-6101");
                return "发送异常";
            }
            int error = 0;
            // err_no is checked before feedback[0]. Both codes map through ShowWebServiceRetErr,
            // and the mapped text becomes the failure reason.
            if (retSendResponse.err_no != "0")
            {
                sendRet = ShowWebServiceRetErr(retSendResponse.err_no, out error);
                SendLog.Log(SysPos.send, sendRet + "-" + fileFullName, error.ToString());
                return sendRet;
            }
            // Only the first feedback entry is checked.
            if (retSendResponse.feedback[0].feedback_type != "0")
            {
                sendRet = ShowWebServiceRetErr(retSendResponse.feedback[0].feedback_type, out error);
                SendLog.Log(SysPos.send, sendRet + "-" + fileFullName, error.ToString());
                return sendRet;
            }
			// At this point feedback_type is "0", which MultiThreadSendFile takes as success.
			return retSendResponse.feedback[0].feedback_type;	//发送成功
		}

        /// <summary>
        /// Maps a service result code to a reason text and a log code from -6201 to -6215; anything
        /// unlisted gives -6216.
        /// </summary>
        private string ShowWebServiceRetErr(string response, out int errCode)
        {
            errCode = 0;
            string strRes = "";

            // Codes are compared as exact strings, so "01" or " 1" falls to the default case.
            switch (response)
            {
                case "1":
                    errCode = -6201;
                    strRes = "发送方ID非法";
                    break;
                case "2":
                    errCode = -6202;
                    strRes = "发送方ID与IP不匹配";
                    break;
                case "3":
                    errCode = -6203;
                    strRes = "验签不通过";
                    break;
                case "4":
                    errCode = -6204;
                    strRes = "用户欠费";
                    break;
                case "5":
                    errCode = -6205;
                    strRes = "用户被禁用";
                    break;
                case "6":
                    errCode = -6206;
                    strRes = "接收者ID非法";
                    break;
                case "7":
                    errCode = -6207;
                    strRes = "接受者ID非法";
                    break;
                case "8":
                    errCode = -6208;
                    strRes = "发送接收者不在同一节点下";
                    break;
                case "9":
                    errCode = -6209;
                    strRes = "文件名不存在";
                    break;
                case "10":
                    errCode = -6210;
                    strRes = "验证系统ID出错";
                    break;
                case "11":
                    errCode = -6211;
                    strRes = "发送数据长度超长";
                    break;
                case "12":
                    errCode = -6212;
                    strRes = "服务不存在";
                    break;
                case "13":
                    errCode = -6213;
                    strRes = "报文内容长度为空";
                    break;
                case "14":
                    errCode = -6214;
                    strRes = "报文类型长度超长";
                    break;
                case "15":
                    errCode = -6215;
                    strRes = "服务类型错误";
                    break;
                default:
                    errCode = -6216;
                    strRes = "未知错误";
                    break;
            }
            return strRes;
        }

		/// <summary>
		/// Queue variant of DealFile with the same return rule, "0" or a reason. It differs in
		/// reading with the default encoding, never encrypting, signing through Tool, adding
		/// file_name to the header, and putting the serialized message on a queue chosen by the
		/// first receiver id.
		/// </summary>
		private string DealFileMQ(String fileFullName, String fileName, String msgType)
		{
			String strResult = string.Empty;
			
			if(File.Exists(fileFullName)==false)
			{
				SendLog.Log(SysPos.send, "文件不存在"+fileFullName ,"-7101");
				return "文件不存在";
			}
			StreamReader sr = null;
			int attempts = 0;
			string data = string.Empty;	//文件报文
			// Same retry rule as DealFile, but a failed open is not logged each time; only the
			// final give-up is.
			while(attempts < 10)
			{
				try
				{
					// This path always reads with the system default encoding; the per-type
					// code-page setting is not used.
					sr = new StreamReader(fileFullName,Encoding.Default);
					try
					{
						data = sr.ReadToEnd();
					}
					catch(Exception e)
					{
						sr.Close();
						SendLog.Log(SysPos.send, "读文件异常-" + fileFullName +"错误信息：" + e.Message,"-7102");
						strResult = "读文件异常";
						return strResult;
					}
					sr.Close();
				}
				catch
				{
					Thread.Sleep(1000);
					attempts ++;			
					continue;
				}
				break;
			}
			if(attempts==10)
			{
				SendLog.Log(SysPos.send, "文件可能一直被占用-" + fileFullName ,"-7103");
				return "读文件异常";
			}	
			// The same CRLF folding and the same >= length rule as in DealFile apply here.
			data = data.Replace("\r\n","\n");
			if (data.Length >= ph.MsgContentMaxLen)
			{
				SendLog.Log(SysPos.send, "报文超长-"+fileFullName + " 长度为-" + data.Length.ToString() ,"-7104");
				return "报文超长";
			}
			String checkKind = PropHelper.GetInstance().GetProperty(msgType + ConfigConstants.MsgCheck);
			int checkKindNum = CommonFunc.String2Int(checkKind);
			if (checkKindNum == (int)(ConfigInfo.EnumMsgCheck.Yes)) //如果配置为格式检查
			{
				String strCheck = checkKindNum.ToString();
				try
				{
					object[] objRes = (object[])MsgCheck.DealBiz(strCheck,"CheckXML",data,"",null,null);
					if (objRes[0].ToString() != "1")
					{
						SendLog.Log(SysPos.send, "文件格式非法" + fileFullName +" ret = " + objRes[1].ToString() ,"-7105");
						return "格式非法";
					}
				}
				catch
				{
					// The exception text is not logged here, unlike in DealFile.
					SendLog.Log(SysPos.send, "格式效验失败" + fileFullName ,"-7106");
					return "格式效验失败";
				}
			}	

			MQAPI.MQCommonData.MQSendData mqSendData = new MQAPI.MQCommonData.MQSendData();
			MQAPI.MQCommonData.DATAHEAD mqDataHead = new MQAPI.MQCommonData.DATAHEAD();
		
			//----------添加报文头-----------
			int nMsgType = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(msgType + ConfigConstants.MessageType));
			// The queue header carries the numeric message-type setting, while the web-service
			// header uses "m" or "n".
			mqDataHead.message_type = nMsgType.ToString();
			if (nMsgType == (int)ConfigInfo.EnumMessageType.Yes)
			{
				if (fileName.Length > ph.FileNameMaxLen)	//  文件名超长
				{
					SendLog.Log(SysPos.send, "文件名超长-"+fileFullName + " len = " +fileName.Length.ToString() ,"-7107");
					return "文件名超长";
				}
				mqSendData.dxp_data = fileName + ConfigConstants.FileAndItsNameSplit + data;				//dxp_data = file_name + "\n" + file_content
			}
			else			//普通报文
			{	
				mqSendData.dxp_data = data;
			}

			if (base.ph.MailBoxType == (int)ConfigInfo.EnumMailBoxType.Selretor)
			{
				mqDataHead.sender_id = ph.SendId + "||" + IcCode;
			}
			else if (base.ph.MailBoxType == (int)ConfigInfo.EnumMailBoxType.eNotebook)
			{
				mqDataHead.sender_id = ph.SendId + IcCode;
			}
			else
			{
				mqDataHead.sender_id = ph.SendId;		
			}
			// With no receiver setting the array stays 11 null entries, and its first entry is
			// also the queue lookup key further down.
			String[] strRecIds = new String[11];
			String[] fileDirStrip = fileName.Split('.');
			String fileType = fileDirStrip[fileDirStrip.Length-1];
			String strProReceiveId = PropHelper.GetInstance().GetProperty(msgType.ToLower() + fileType.ToLower());
			if (strProReceiveId == string.Empty)
			{
				strProReceiveId = PropHelper.GetInstance().GetProperty(msgType.ToLower() + ConfigConstants.ReceiveId);
			}
			if (strProReceiveId != string.Empty)
			{
				strRecIds = strProReceiveId.Split(ConfigConstants.ChooseSplit);
			}
			
			mqDataHead.receiver_id	= strRecIds;
			mqDataHead.service_id = PropHelper.GetInstance().GetProperty(msgType + ConfigConstants.ServiceType).Trim();
			
			mqDataHead.hash_sign = "";	//签名时先给置空
			mqDataHead.sign_size = "0";
			// The sign type falls back to the global setting in the same way as in DealFile.
			int signTypeNum = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(msgType.ToLower() + ConfigConstants.SignType));
			if ((signTypeNum != (int)(CommonFunc.EnumSignType.CFCA_TRUE_SIGN)) && (signTypeNum != (int)(CommonFunc.EnumSignType.CERTCOM_TRUE_SIGN)))		//配置不正确
			{
				mqDataHead.sign_type = ph.SignType.ToString();
			}
			else
			{
				mqDataHead.sign_type = signTypeNum.ToString();
			}
			// The queue header also carries the relative file name, in every message mode.
			mqDataHead.file_name = fileName;
			if (mqDataHead.sign_type == ((int)(CommonFunc.EnumSignType.CFCA_TRUE_SIGN)).ToString())		//需要签名
			{
				// Signing here goes through Tool, which is locked, and Tool's result string is
				// returned as the failure reason when it is not "0".
				lock(Tool)
				{
					try
					{
						strResult = Tool.SignData(ph.SendId + strProReceiveId.Replace(",", "") + mqDataHead.service_id + mqSendData.dxp_data, "");
						if (strResult == "0")
						{
							// Tool gives the signature as text in OutputSignData. It is turned
							// into bytes with the default encoding before encoding, and sign_size
							// is the length of the result.
							byte[] pkcs7Data = Encoding.Default.GetBytes(Tool.OutputSignData);
							String strPkcs7Data = Encoding.Default.GetString(DXPApp.base64.EncodePEM(pkcs7Data));
							mqDataHead.hash_sign = strPkcs7Data;
							mqDataHead.sign_size = strPkcs7Data.Length.ToString();
						}
						else	// failed to sign
						{
							SendLog.Log(SysPos.send, "签名失败-"+fileFullName + "ret = " + strResult ,"-7109");	
							// Tool's own result string becomes the failure reason shown in the
							// list.
							return strResult;
						}
					}
					catch(Exception e)
					{
						SendLog.Log(SysPos.send, "签名异常" + fileFullName + "错误信息：" + e.Message ,"-7110");	
						return "签名异常";
					}
				}	
			}
				
			mqSendData.dxp_datahead = mqDataHead;
			// Queue settings are keyed by the first receiver id and read as
			// "QueueManagerName,QueueName"; only the first two fields are used.
			String strSendQueueFormat = PropHelper.GetInstance().GetProperty(strRecIds[0]);		//SendQueueFormat格式为：QueueManagerName,QueueName
			if (strSendQueueFormat == "" || strSendQueueFormat.IndexOf(",")<0)
			{
				// The returned reason starts with code -3701 and names the receiver setting.
				return "-3701:" + strProReceiveId + "对应的发送队列管理器,队列名设定错误";
			}
			// Example: the setting "QM1,Q1" gives the manager "QM1" and the queue "Q1".
			String strQMName = strSendQueueFormat.Split(',')[0];
			String strQName = strSendQueueFormat.Split(',')[1];
			SendLog.Log(SysPos.send, "接受节点对应的队列信息是;"+strQMName+","+strQName,"");
			try
			{
				// The header and data are serialized into message_string, and a serialization
				// failure is reported as -3502.
				mqSendData.Member2Message();
			}
			catch (Exception ex)
			{
				SendLog.Log(SysPos.send, "错误信息：" + ex.Message,"");
				strResult = "-3502(报文格式错误)";
				return strResult;
			}
			// PutToAMQ returns 0 on success; any other value is mapped below to a coded reason
			// text.
			int nRet = MQAPI.AMQAPI.PutToAMQ(mqSendData.message_string,strQMName,strQName,"");
			if (nRet != 0)
			{
				// Each known library code maps to a different code in the returned text, for
				// example -20 to -3220, and any unlisted code gives -3200.
				switch(nRet)
				{
					case -1:
						strResult = "-3201(调用MQ底层失败)";
						break;
					case -10:
						strResult = "-3210(输入参数qmName错误)";
						break;
					case -11:
						strResult = "-3211(输入参数qName错误)";
						break;
					case -20:
						strResult = "-3220(无法连接到队列管理器)";
						break;
					case -21:
						strResult = "-3221(无法打开队列)";
						break;
					case -30:
						strResult = "-3230(向队列中发送消息失败)";
						break;
					case -3001:
						// The library code -3001 is reported as -3202.
						strResult = "-3202(报文超长>4M)";
						break;
					default:
						strResult = "-3200:(未知的错误)";
						break;
				}
				
				return strResult;
			}
			// Reaching here means nRet is 0, so the caller gets "0", its success value.
			return nRet.ToString();
		}

		/// <summary>
		/// The three buttons act as tabs over panelListView: the chosen one turns maroon, the
		/// others black, and its list is brought to the front.
		/// </summary>
		private void buttonSend_Click(object sender, System.EventArgs e)
		{
			buttonSend.ForeColor = System.Drawing.Color.Maroon;	//修改字体颜色
			buttonSuc.ForeColor = System.Drawing.Color.Black;	//修改字体颜色
			buttonFail.ForeColor = System.Drawing.Color.Black;	//修改字体颜色
			listViewSend.BringToFront();
		}

		/// <summary>
		/// Shows the success list, following the same pattern as buttonSend_Click.
		/// </summary>
		private void buttonSuc_Click(object sender, System.EventArgs e)
		{
            buttonSend.ForeColor = System.Drawing.Color.Black;	//修改字体颜色
			buttonSuc.ForeColor = System.Drawing.Color.Maroon;	//修改字体颜色
			buttonFail.ForeColor = System.Drawing.Color.Black;	//修改字体颜色
			listViewSuc.BringToFront();
		}

		/// <summary>
		/// Shows the failure list; the warning image on buttonFail stays until Clear runs.
		/// </summary>
		private void buttonFail_Click(object sender, System.EventArgs e)
		{
			buttonSend.ForeColor = System.Drawing.Color.Black;	//修改字体颜色
			buttonSuc.ForeColor = System.Drawing.Color.Black;	//修改字体颜色
			buttonFail.ForeColor = System.Drawing.Color.Maroon;	//修改字体颜色
			listViewFail.BringToFront();
		}

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds timer1 and imageList1, which the designer created with this
			// container.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MailSend));
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.operateToolBar = new System.Windows.Forms.ToolBar();
			this.tbAdd = new System.Windows.Forms.ToolBarButton();
			this.operateToolBar2 = new System.Windows.Forms.ToolBar();
			this.tbStop = new System.Windows.Forms.ToolBarButton();
			this.operateToolBar3 = new System.Windows.Forms.ToolBar();
			this.tbClear = new System.Windows.Forms.ToolBarButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.lbCountHead = new System.Windows.Forms.Label();
			this.panelCount1 = new System.Windows.Forms.Panel();
			this.panelInfo = new System.Windows.Forms.Panel();
            this.buttonFail = new System.Windows.Forms.Button();
            this.buttonSuc = new System.Windows.Forms.Button();
            this.buttonSend = new System.Windows.Forms.Button();
            this.panelListView = new System.Windows.Forms.Panel();
            this.listViewSend = new System.Windows.Forms.ListView();
            this.colheadSendName = new System.Windows.Forms.ColumnHeader();
            this.colheadSearchTime = new System.Windows.Forms.ColumnHeader();
            this.listViewSuc = new System.Windows.Forms.ListView();
            this.colheadSucName = new System.Windows.Forms.ColumnHeader();
            this.colheadSucTime = new System.Windows.Forms.ColumnHeader();
            this.listViewFail = new System.Windows.Forms.ListView();
            this.colheadFailName = new System.Windows.Forms.ColumnHeader();
            this.colheadFailReason = new System.Windows.Forms.ColumnHeader();
            this.colheadFailTime = new System.Windows.Forms.ColumnHeader();
            this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelInfo1 = new System.Windows.Forms.Panel();
			this.lbInfoHead = new System.Windows.Forms.Label();
			this.panelCount = new System.Windows.Forms.Panel();
            this.lbLeftInfo = new System.Windows.Forms.Label();
            this.lbSend = new System.Windows.Forms.Label();
            this.lbTotalInfo = new System.Windows.Forms.Label();
            this.lbFail = new System.Windows.Forms.Label();
            this.lbSuccess = new System.Windows.Forms.Label();
            this.lbSendInfo = new System.Windows.Forms.Label();
            this.lbLeft = new System.Windows.Forms.Label();
            this.lbTotal = new System.Windows.Forms.Label();
            this.lbFailInfo = new System.Windows.Forms.Label();
            this.lbSuccessInfo = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panelCount1.SuspendLayout();
			this.panelInfo.SuspendLayout();
			this.panelListView.SuspendLayout();
			this.panelInfo1.SuspendLayout();
			this.panelCount.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 390);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						   this.statusBarPanel1});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(750, 22);
			this.statusBar1.TabIndex = 0;
			this.statusBar1.Text = "文件发送";
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Width = 730;
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 60000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(22, 22);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// operateToolBar
			// 
			this.operateToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.operateToolBar.AutoSize = false;
			this.operateToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							   this.tbAdd});
			this.operateToolBar.ButtonSize = new System.Drawing.Size(110, 24);
			this.operateToolBar.Dock = System.Windows.Forms.DockStyle.None;
			this.operateToolBar.DropDownArrows = true;
			this.operateToolBar.ImageList = this.imageList1;
			this.operateToolBar.Location = new System.Drawing.Point(0, 0);
			this.operateToolBar.Name = "operateToolBar";
			this.operateToolBar.ShowToolTips = true;
			this.operateToolBar.Size = new System.Drawing.Size(118, 26);
			this.operateToolBar.TabIndex = 0;
			this.operateToolBar.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.operateToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.operateToolBar_ButtonClick);
			// 
			// operateToolBar2
			// 
			this.operateToolBar2.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.operateToolBar2.AutoSize = false;
			this.operateToolBar2.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																								this.tbStop});
			this.operateToolBar2.ButtonSize = new System.Drawing.Size(110, 24);
			this.operateToolBar2.Dock = System.Windows.Forms.DockStyle.None;
			this.operateToolBar2.DropDownArrows = true;
			this.operateToolBar2.ImageList = this.imageList1;
			this.operateToolBar2.Location = new System.Drawing.Point(0, 0);
			this.operateToolBar2.Name = "operateToolBar2";
			this.operateToolBar2.ShowToolTips = true;
			this.operateToolBar2.Size = new System.Drawing.Size(118, 26);
			this.operateToolBar2.TabIndex = 0;
			this.operateToolBar2.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.operateToolBar2.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.operateToolBar_ButtonClick);
			// 
			// operateToolBar3
			// 
			this.operateToolBar3.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.operateToolBar3.AutoSize = false;
			this.operateToolBar3.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																								this.tbClear});
			this.operateToolBar3.ButtonSize = new System.Drawing.Size(110, 24);
			this.operateToolBar3.Dock = System.Windows.Forms.DockStyle.None;
			this.operateToolBar3.DropDownArrows = true;
			this.operateToolBar3.ImageList = this.imageList1;
			this.operateToolBar3.Location = new System.Drawing.Point(0, 0);
			this.operateToolBar3.Name = "operateToolBar3";
			this.operateToolBar3.ShowToolTips = true;
			this.operateToolBar3.Size = new System.Drawing.Size(118, 26);
			this.operateToolBar3.TabIndex = 0;
			this.operateToolBar3.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.operateToolBar3.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.operateToolBar_ButtonClick);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.operateToolBar);
			this.panel1.ForeColor = System.Drawing.Color.Maroon;
			this.panel1.Location = new System.Drawing.Point(5, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(118, 29);
			this.panel1.TabIndex = 17;
			// 
			// panel2
			// 
			this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
			this.panel2.Controls.Add(this.operateToolBar2);
			this.panel2.ForeColor = System.Drawing.Color.Maroon;
			this.panel2.Location = new System.Drawing.Point(125, 5);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(118, 29);
			this.panel2.TabIndex = 18;
			// 
			// panel3
			// 
			this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
			this.panel3.Controls.Add(this.operateToolBar3);
			this.panel3.ForeColor = System.Drawing.Color.Maroon;
			this.panel3.Location = new System.Drawing.Point(245, 5);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(118, 29);
			this.panel3.TabIndex = 19;
			// 
			// lbCountHead
			// 
			this.lbCountHead.BackColor = System.Drawing.Color.Transparent;
			this.lbCountHead.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.lbCountHead.Location = new System.Drawing.Point(72, 8);
			this.lbCountHead.Name = "lbCountHead";
			this.lbCountHead.Size = new System.Drawing.Size(56, 15);
			this.lbCountHead.TabIndex = 54;
			this.lbCountHead.Text = "发送信息";
			// 
			// panelCount1
			// 
			this.panelCount1.BackColor = System.Drawing.Color.Black;
			this.panelCount1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelCount1.BackgroundImage")));
			this.panelCount1.Controls.Add(this.lbCountHead);
			this.panelCount1.Location = new System.Drawing.Point(0, 0);
			this.panelCount1.Name = "panelCount1";
			this.panelCount1.Size = new System.Drawing.Size(204, 24);
			this.panelCount1.TabIndex = 55;
			// 
			// panelInfo
			// 
			this.panelInfo.Controls.Add(this.buttonFail);
			this.panelInfo.Controls.Add(this.buttonSuc);
			this.panelInfo.Controls.Add(this.buttonSend);
			this.panelInfo.Controls.Add(this.panelListView);
			this.panelInfo.Controls.Add(this.splitter1);
			this.panelInfo.Controls.Add(this.panelInfo1);
			this.panelInfo.Location = new System.Drawing.Point(209, 34);
			this.panelInfo.Name = "panelInfo";
			this.panelInfo.Size = new System.Drawing.Size(530, 356);
			this.panelInfo.TabIndex = 55;
            // 
            // buttonFail
            // 
            this.buttonFail.BackColor = System.Drawing.SystemColors.Control;
            this.buttonFail.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFail.BackgroundImage")));
            this.buttonFail.ForeColor = System.Drawing.Color.Black;
            this.buttonFail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonFail.ImageList = this.imageList1;
            this.buttonFail.Location = new System.Drawing.Point(354, 24);
            this.buttonFail.Name = "buttonFail";
            this.buttonFail.Size = new System.Drawing.Size(176, 32);
            this.buttonFail.TabIndex = 60;
            this.buttonFail.Text = "发送失败文件列表";
            this.buttonFail.Click += new System.EventHandler(this.buttonFail_Click);
            // 
            // buttonSuc
            // 
            this.buttonSuc.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSuc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonSuc.BackgroundImage")));
            this.buttonSuc.Location = new System.Drawing.Point(178, 24);
            this.buttonSuc.Name = "buttonSuc";
            this.buttonSuc.Size = new System.Drawing.Size(176, 32);
            this.buttonSuc.TabIndex = 59;
            this.buttonSuc.Text = "发送成功文件列表";
            this.buttonSuc.Click += new System.EventHandler(this.buttonSuc_Click);
            // 
            // buttonSend
            // 
            this.buttonSend.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSend.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonSend.BackgroundImage")));
            this.buttonSend.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonSend.Location = new System.Drawing.Point(1, 24);
            this.buttonSend.Name = "buttonSend";
            this.buttonSend.Size = new System.Drawing.Size(177, 32);
            this.buttonSend.TabIndex = 58;
            this.buttonSend.Text = "发送文件列表";
            this.buttonSend.Click += new System.EventHandler(this.buttonSend_Click);
            // 
            // panelListView
            // 
            this.panelListView.Controls.Add(this.listViewSend);
            this.panelListView.Controls.Add(this.listViewSuc);
            this.panelListView.Controls.Add(this.listViewFail);
            this.panelListView.Location = new System.Drawing.Point(1, 56);
            this.panelListView.Name = "panelListView";
            this.panelListView.Size = new System.Drawing.Size(528, 299);
            this.panelListView.TabIndex = 57;
			// 
			// listViewSend
			// 
			this.listViewSend.AllowColumnReorder = true;
			this.listViewSend.BackColor = System.Drawing.Color.GhostWhite;
			this.listViewSend.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listViewSend.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
						   this.colheadSendName,
																							  this.colheadSearchTime});
			this.listViewSend.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.listViewSend.ForeColor = System.Drawing.SystemColors.ControlText;
			this.listViewSend.GridLines = true;
			this.listViewSend.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewSend.Location = new System.Drawing.Point(0, 0);
			this.listViewSend.Name = "listViewSend";
			this.listViewSend.Size = new System.Drawing.Size(526, 300);
			this.listViewSend.TabIndex = 0;
			this.listViewSend.View = System.Windows.Forms.View.Details;
			// 
			// colheadSendName
			// 
			this.colheadSendName.Text = "文件名";
			this.colheadSendName.Width = 359;
			// 
			// colheadSearchTime
			// 
			this.colheadSearchTime.Text = "时间";
			this.colheadSearchTime.Width = 150;
			// 
			// listViewSuc
			// 
			this.listViewSuc.AllowColumnReorder = true;
			this.listViewSuc.BackColor = System.Drawing.Color.WhiteSmoke;
			this.listViewSuc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewSuc.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
						   this.colheadSucName,
																							  this.colheadSucTime});
			this.listViewSuc.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.listViewSuc.GridLines = true;
			this.listViewSuc.Location = new System.Drawing.Point(0, 0);
			this.listViewSuc.Name = "listViewSuc";
			this.listViewSuc.Size = new System.Drawing.Size(526, 300);
			this.listViewSuc.TabIndex = 1;
			this.listViewSuc.View = System.Windows.Forms.View.Details;
			// 
			// colheadSucName
			// 
			this.colheadSucName.Text = "文件名";
			this.colheadSucName.Width = 357;
			// 
			// colheadSucTime
			// 
			this.colheadSucTime.Text = "时间";
			this.colheadSucTime.Width = 149;
			// 
			// listViewFail
			// 
			this.listViewFail.AllowColumnReorder = true;
			this.listViewFail.BackColor = System.Drawing.Color.Gainsboro;
			this.listViewFail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewFail.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
						   this.colheadFailName,
																							  this.colheadFailReason,
																							  this.colheadFailTime});
			this.listViewFail.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.listViewFail.FullRowSelect = true;
			this.listViewFail.GridLines = true;
			this.listViewFail.Location = new System.Drawing.Point(0, 0);
			this.listViewFail.Name = "listViewFail";
			this.listViewFail.Size = new System.Drawing.Size(526, 300);
			this.listViewFail.TabIndex = 1;
			this.listViewFail.View = System.Windows.Forms.View.Details;
			// 
			// colheadFailName
			// 
			this.colheadFailName.Text = "文件名";
			this.colheadFailName.Width = 223;
			// 
			// colheadFailReason
			// 
			this.colheadFailReason.Text = "失败原因";
			this.colheadFailReason.Width = 143;
			// 
			// colheadFailTime
			// 
			this.colheadFailTime.Text = "时间";
			this.colheadFailTime.Width = 139;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ControlText;
            this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(1, 356);
            this.splitter1.TabIndex = 56;
            this.splitter1.TabStop = false;
			// 
			// panelInfo1
			// 
			this.panelInfo1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelInfo1.BackgroundImage")));
			this.panelInfo1.Controls.Add(this.lbInfoHead);
			this.panelInfo1.Location = new System.Drawing.Point(0, 0);
			this.panelInfo1.Name = "panelInfo1";
			this.panelInfo1.Size = new System.Drawing.Size(530, 24);
			this.panelInfo1.TabIndex = 5;
			// 
			// lbInfoHead
			// 
			this.lbInfoHead.BackColor = System.Drawing.Color.Transparent;
			this.lbInfoHead.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.lbInfoHead.Location = new System.Drawing.Point(224, 8);
			this.lbInfoHead.Name = "lbInfoHead";
			this.lbInfoHead.Size = new System.Drawing.Size(72, 15);
			this.lbInfoHead.TabIndex = 4;
			this.lbInfoHead.Text = "文件信息";
			// 
			// panelCount
			// 
			this.panelCount.BackColor = System.Drawing.Color.OldLace;
			this.panelCount.Controls.Add(this.panelCount1);
            this.panelCount.Controls.Add(this.lbLeftInfo);
            this.panelCount.Controls.Add(this.lbSend);
            this.panelCount.Controls.Add(this.lbTotalInfo);
            this.panelCount.Controls.Add(this.lbFail);
            this.panelCount.Controls.Add(this.lbSuccess);
            this.panelCount.Controls.Add(this.lbSendInfo);
            this.panelCount.Controls.Add(this.lbLeft);
            this.panelCount.Controls.Add(this.lbTotal);
            this.panelCount.Controls.Add(this.lbFailInfo);
            this.panelCount.Controls.Add(this.lbSuccessInfo);
			this.panelCount.Location = new System.Drawing.Point(5, 34);
			this.panelCount.Name = "panelCount";
			this.panelCount.Size = new System.Drawing.Size(204, 356);
			this.panelCount.TabIndex = 54;
            // 
            // lbLeftInfo
            // 
            this.lbLeftInfo.BackColor = System.Drawing.Color.Transparent;
            this.lbLeftInfo.ForeColor = System.Drawing.Color.Maroon;
            this.lbLeftInfo.Location = new System.Drawing.Point(16, 144);
            this.lbLeftInfo.Name = "lbLeftInfo";
            this.lbLeftInfo.Size = new System.Drawing.Size(96, 21);
            this.lbLeftInfo.TabIndex = 51;
            this.lbLeftInfo.Text = "未处理文件";
            this.lbLeftInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSend
            // 
            this.lbSend.BackColor = System.Drawing.Color.Transparent;
            this.lbSend.ForeColor = System.Drawing.Color.Maroon;
            this.lbSend.Location = new System.Drawing.Point(112, 104);
            this.lbSend.Name = "lbSend";
            this.lbSend.Size = new System.Drawing.Size(88, 21);
            this.lbSend.TabIndex = 50;
            this.lbSend.Text = "0";
            this.lbSend.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbTotalInfo
            // 
            this.lbTotalInfo.BackColor = System.Drawing.Color.Transparent;
            this.lbTotalInfo.ForeColor = System.Drawing.Color.Maroon;
            this.lbTotalInfo.Location = new System.Drawing.Point(16, 64);
            this.lbTotalInfo.Name = "lbTotalInfo";
            this.lbTotalInfo.Size = new System.Drawing.Size(96, 21);
            this.lbTotalInfo.TabIndex = 49;
            this.lbTotalInfo.Text = "文件总数";
            this.lbTotalInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbFail
            // 
            this.lbFail.BackColor = System.Drawing.Color.Transparent;
            this.lbFail.ForeColor = System.Drawing.Color.Maroon;
            this.lbFail.Location = new System.Drawing.Point(112, 224);
            this.lbFail.Name = "lbFail";
            this.lbFail.Size = new System.Drawing.Size(88, 21);
            this.lbFail.TabIndex = 53;
            this.lbFail.Text = "0";
            this.lbFail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSuccess
            // 
            this.lbSuccess.BackColor = System.Drawing.Color.Transparent;
            this.lbSuccess.ForeColor = System.Drawing.Color.Maroon;
            this.lbSuccess.Location = new System.Drawing.Point(112, 184);
            this.lbSuccess.Name = "lbSuccess";
            this.lbSuccess.Size = new System.Drawing.Size(88, 21);
            this.lbSuccess.TabIndex = 52;
            this.lbSuccess.Text = "0";
            this.lbSuccess.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSendInfo
            // 
            this.lbSendInfo.BackColor = System.Drawing.Color.Transparent;
            this.lbSendInfo.ForeColor = System.Drawing.Color.Maroon;
            this.lbSendInfo.Location = new System.Drawing.Point(16, 104);
            this.lbSendInfo.Name = "lbSendInfo";
            this.lbSendInfo.Size = new System.Drawing.Size(96, 21);
            this.lbSendInfo.TabIndex = 50;
            this.lbSendInfo.Text = "已处理文件";
            this.lbSendInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbLeft
            // 
            this.lbLeft.BackColor = System.Drawing.Color.Transparent;
            this.lbLeft.ForeColor = System.Drawing.Color.Maroon;
            this.lbLeft.Location = new System.Drawing.Point(112, 144);
            this.lbLeft.Name = "lbLeft";
            this.lbLeft.Size = new System.Drawing.Size(88, 21);
            this.lbLeft.TabIndex = 51;
            this.lbLeft.Text = "0";
            this.lbLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbTotal
            // 
            this.lbTotal.BackColor = System.Drawing.Color.Transparent;
            this.lbTotal.ForeColor = System.Drawing.Color.Maroon;
            this.lbTotal.Location = new System.Drawing.Point(112, 64);
            this.lbTotal.Name = "lbTotal";
            this.lbTotal.Size = new System.Drawing.Size(88, 21);
            this.lbTotal.TabIndex = 49;
            this.lbTotal.Text = "0";
            this.lbTotal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbFailInfo
            // 
            this.lbFailInfo.BackColor = System.Drawing.Color.Transparent;
            this.lbFailInfo.ForeColor = System.Drawing.Color.Maroon;
            this.lbFailInfo.Location = new System.Drawing.Point(16, 224);
            this.lbFailInfo.Name = "lbFailInfo";
            this.lbFailInfo.Size = new System.Drawing.Size(96, 21);
            this.lbFailInfo.TabIndex = 53;
            this.lbFailInfo.Text = "发送失败文件";
            this.lbFailInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lbSuccessInfo
            // 
            this.lbSuccessInfo.BackColor = System.Drawing.Color.Transparent;
            this.lbSuccessInfo.ForeColor = System.Drawing.Color.Maroon;
            this.lbSuccessInfo.Location = new System.Drawing.Point(16, 184);
            this.lbSuccessInfo.Name = "lbSuccessInfo";
            this.lbSuccessInfo.Size = new System.Drawing.Size(96, 21);
            this.lbSuccessInfo.TabIndex = 52;
            this.lbSuccessInfo.Text = "发送成功文件";
            this.lbSuccessInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// MailSend
			// 
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.panelInfo);
			this.Controls.Add(this.panelCount);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.statusBar1);
			this.Name = "MailSend";
			this.Size = new System.Drawing.Size(750, 412);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panelCount1.ResumeLayout(false);
			this.panelInfo.ResumeLayout(false);
			this.panelListView.ResumeLayout(false);
			this.panelInfo1.ResumeLayout(false);
			this.panelCount.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
