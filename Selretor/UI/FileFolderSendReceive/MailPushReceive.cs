/*
 * A Windows Forms control that runs a mail-push receive service and shows what it received.
 * Starting it reloads the configuration, checks memory and the transmit port, and launches a local
 * eport-mbox process on that port. It then polls that process over HTTP until it answers and
 * registers the node with the DXPApp web service; after that, timers and worker thread slot 11
 * take over. SearchFile queues files from the receive temp directory into FileHt, DealMessage
 * unpacks pushed messages, and SaveFile writes them to disk, keeping each path inside its base
 * directory. "Active get" runs on thread slot 12: it queries, fetches, saves and confirms waiting
 * files one at a time and lists each result as success or failure. Stopping unregisters the node,
 * asks the local service to exit over HTTP, and kills the processes if that request fails.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Threading;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using Selretor.Framework;
using System.Runtime.InteropServices;

namespace Selretor.UI.FileFolderSendReceive
{
	public partial class MailPushReceive : BaseUserControl
	{
		/// <summary>
		/// 工具类对象
		/// </summary>
		Product Tool;
		/// <summary>
		/// 状态栏中用于表示运行状态的图片在 操作工具栏imagelist中的索引
		/// </summary>
		const int StartImageIndex = 0;
		/// <summary>
		/// Indexes into imageList1: 0 to 3 are the four toolbar buttons, 4 marks the failure-list
		/// button when something failed, and 5 and 6 are the stopped and running pictures of the
		/// lbstatuspic light.
		/// </summary>
		const int StopImageIndex = 1;
		const int ClearImageIndex = 2;
		const int ActiveImageIndex = 3;
		const int FailWaringImageIndex = 4;
		const int CaxStopImageIndex = 5;
		const int CaxStartImageIndex = 6;
		//
		int ExistFiles=0;
        /// <summary>
        /// Threshold in bytes for available physical memory in InitEnv: 64 × 1024 × 1024 =
        /// 67108864.
        /// </summary>
        private readonly uint MinAvailMemory = 67108864;//64M

		//Tomcat 重启最大次数
		private readonly int Tomcat_MaxReStarCount = 5;
			
		//以下为入口参数中存在的，同时要求服务端必须返回的信息
		private readonly int ServerRealFileCount = 11;
			
		//定义文件接收成功分割符
		private readonly string SplitRecFileName = ",";
		//定义公共ID
		private readonly string PublicId ="0000000000";
		/// <summary>
		/// 此服务的日志管理类对象
		/// </summary>
		Logger ReceiveLog;
		/// <summary>
		/// 存放未处理文件的哈希表
		/// </summary>
		CommHashtable FileHt;

		/// <summary>
		/// Lock objects: SemaphoreFile guards inserts into FileHt, and SignalExitFile guards writes
		/// to ExistFiles, which SearchTimer_Tick reads to decide whether to scan again.
		/// </summary>
		object SemaphoreFile;//文件信号量锁定对象
		object SignalExitFile;//信号量锁定对象，用于设置ExistFiles变量
		//定义从服务端接收文件后存放在服务器的中间临时目录名
		string ServiceReceiveDir;
		//定义进程名镜像名称名
		private readonly string JavaProcessName = "java";
//以下为文件接收错误
		/// <summary>
		/// 报文id不符
		/// </summary>
		private readonly string RecIdErro = "recIderro";
		//以下为状态栏标志信息flg
		//分割符
		private readonly string SplitIdIc = "||";
		//接收状态信息
		private readonly string StrSystem = "    接收服务    系统状态——";
		private readonly string StrSpaceStatus = "闲    ";
		private readonly string StrRunSataus = "正在运行    " ;
		private readonly string StrStopStatus = "正在停止    ";
		private readonly string StrEndStatus= "正在结束    ";
		private readonly string StrCloseStatus = "关闭    ";
		private readonly string StrReceiveFile="文件接收中！";
		private readonly string StrActiveRecFile="紧急获取中！";
		private readonly string StrStartSuc="启动服务成功！";
		private readonly string StrQueryErro="查询无回执！";
		private readonly string StrStartFailReg="注册失败,请检查配置信息和卡是否是申请的卡！";
		private readonly string StrStartErro = "系统异常，请重新启动服务！";
		private readonly string StrServerNotStart = "安全交换系统服务未启动！";
		private readonly string StrStartOverTime = "启动服务超时，请重新启动服务！";
		private readonly string StrStarting="启动服务中，请等待！";
        private System.ComponentModel.IContainer components;
		//系统状态
		string SystemStatus;
		//接收失败文件保存路径
		private string FailDir;
		private StatusBar statusBar1;
		private StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.Timer RegToSelretorTimer;
		private const string StartText = " 开始接收     ";
		private const string StopText = " 停止接收     ";
		private const string ClearText = " 清空文件列表 ";
		private const string ActiveText = " 紧急获取     ";
	    private ImageList imageList1;
		private Panel panelStatus;
		private Label labelStatus;
		private Panel panelCount;
		private Label labelCount;
		private Panel panelInfo;
		private Splitter splitter1;
		private Label label1;
		private Panel panelServe;
		private Button buttonSuc;
		private Button buttonFail;
		private Panel panelInfo1;
		private Panel panel1;
		private Panel panel2;
		private Panel panel3;
		private Panel panel4;
		private ToolBar operateToolBar;
		private ToolBar operateToolBar2;
		private ToolBar operateToolBar3;
		private ToolBar operateToolBar4;
		private ToolBarButton tbAdd;
		private ToolBarButton tbStop;
		private ToolBarButton tbClear;
		private ToolBarButton tbActive;
		private Label lbstatusInfo;
		private Label lbstatuspic;
		private ProgressBar ServiceStartProcess;
		public Label lbFail;
		public Label lbSuccess;
		public Label lbTotal;
		public Label lbFailInfo;
		public Label lbSuccessInfo;
		public Label lbTotalInfo;
		private ListView lvSuc;
		private ListView lvFail;
		private System.Windows.Forms.Timer CheckTomcatTimer;
		private ColumnHeader colheadSucTime;
		private ColumnHeader colheadFailTime;
		private ColumnHeader colheadSucFileName;
		private ColumnHeader colheadFailFileName;
		private ColumnHeader colheadFailReason;
		private System.Windows.Forms.Timer SearchTimer;
		
		/// <summary>
		/// Sets ThisType to "receive", which InitEnv uses to name the log subfolder. Also creates
		/// the queue and the lock objects, and sets the toolbar texts that
		/// operateToolBar_ButtonClick later matches on.
		/// </summary>
		public MailPushReceive()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//设置本类的类型为收端
			this.ThisType = "receive";
			
		//初始化文件缓冲区链表
					FileHt = new CommHashtable();
		//初始化信号量
					SemaphoreFile = new object();
					this.SignalExitFile = new object();
			//读发送者ICCORD
					this.IcCode = CommonFunc.IcCode;
					
			//初始化界面
					tbAdd.Text=StartText;
					tbAdd.ImageIndex=StartImageIndex;
					tbStop.Text=StopText;
					tbStop.ImageIndex=StopImageIndex;
					tbClear.Text=ClearText;
					tbClear.ImageIndex=ClearImageIndex;
					tbActive.Text = ActiveText;
					tbActive.ImageIndex=ActiveImageIndex;
					lbstatuspic.ImageIndex=CaxStopImageIndex;
					this.buttonFail.ImageList = imageList1;
					this.buttonFail.ImageIndex = -1;
					
					// Only the local service's own java (jre\bin\java.exe) is ended, as in EndService.
					try
					{
						// GetProcessesByName returns every "java" process, but only the first one
						// in that array is checked and killed, and only if its executable path
						// contains jre\bin\java.exe; any error is swallowed.
						Process[] tomcatProcess=System.Diagnostics.Process.GetProcessesByName(JavaProcessName);
						if(tomcatProcess.Length>0 && tomcatProcess[0].MainModule.FileName.IndexOf("jre\\bin\\java.exe")>=0)
						{
							tomcatProcess[0].Kill();
						}
					}
					catch
					{}

					
		}

		/// <summary>
		/// 清理所有正在使用的资源
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; timers created with this.components
			// are released through it.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region 组件设计器生成的代码
		/// <summary>
		/// lvSuc and lvFail share the same location and size inside panelInfo, so only one is
		/// visible at a time; buttonSuc_Click and buttonFail_Click swap them with BringToFront.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MailPushReceive));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.lbstatuspic = new System.Windows.Forms.Label();
			this.lbstatusInfo = new System.Windows.Forms.Label();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.RegToSelretorTimer = new System.Windows.Forms.Timer(this.components);
			this.lbFail = new System.Windows.Forms.Label();
			this.lbSuccess = new System.Windows.Forms.Label();
			this.lbTotal = new System.Windows.Forms.Label();
			this.lbFailInfo = new System.Windows.Forms.Label();
			this.lbSuccessInfo = new System.Windows.Forms.Label();
			this.lbTotalInfo = new System.Windows.Forms.Label();
			this.lvSuc = new System.Windows.Forms.ListView();
			this.colheadSucFileName = new System.Windows.Forms.ColumnHeader();
			this.colheadSucTime = new System.Windows.Forms.ColumnHeader();
			this.lvFail = new System.Windows.Forms.ListView();
			this.colheadFailFileName = new System.Windows.Forms.ColumnHeader();
			this.colheadFailReason = new System.Windows.Forms.ColumnHeader();
			this.colheadFailTime = new System.Windows.Forms.ColumnHeader();
			this.ServiceStartProcess = new System.Windows.Forms.ProgressBar();
			this.CheckTomcatTimer = new System.Windows.Forms.Timer(this.components);
			this.SearchTimer = new System.Windows.Forms.Timer(this.components);
			this.panelStatus = new System.Windows.Forms.Panel();
			this.panelCount = new System.Windows.Forms.Panel();
			this.labelCount = new System.Windows.Forms.Label();
			this.panelServe = new System.Windows.Forms.Panel();
			this.labelStatus = new System.Windows.Forms.Label();
			this.panelInfo = new System.Windows.Forms.Panel();
			this.buttonFail = new System.Windows.Forms.Button();
			this.buttonSuc = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelInfo1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.operateToolBar = new System.Windows.Forms.ToolBar();
			this.tbAdd = new System.Windows.Forms.ToolBarButton();
			this.panel2 = new System.Windows.Forms.Panel();
			this.operateToolBar2 = new System.Windows.Forms.ToolBar();
			this.tbStop = new System.Windows.Forms.ToolBarButton();
			this.panel3 = new System.Windows.Forms.Panel();
			this.operateToolBar3 = new System.Windows.Forms.ToolBar();
			this.tbClear = new System.Windows.Forms.ToolBarButton();
			this.panel4 = new System.Windows.Forms.Panel();
			this.operateToolBar4 = new System.Windows.Forms.ToolBar();
			this.tbActive = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			this.panelStatus.SuspendLayout();
			this.panelCount.SuspendLayout();
			this.panelServe.SuspendLayout();
			this.panelInfo.SuspendLayout();
			this.panelInfo1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(22, 22);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lbstatuspic
			// 
			this.lbstatuspic.ImageList = this.imageList1;
			this.lbstatuspic.Location = new System.Drawing.Point(112, 56);
			this.lbstatuspic.Name = "lbstatuspic";
			this.lbstatuspic.Size = new System.Drawing.Size(24, 24);
			this.lbstatuspic.TabIndex = 26;
			// 
			// lbstatusInfo
			// 
			this.lbstatusInfo.ForeColor = System.Drawing.Color.DarkGreen;
			this.lbstatusInfo.Location = new System.Drawing.Point(16, 56);
			this.lbstatusInfo.Name = "lbstatusInfo";
			this.lbstatusInfo.Size = new System.Drawing.Size(80, 24);
			this.lbstatusInfo.TabIndex = 26;
			this.lbstatusInfo.Text = "邮箱服务状态";
			this.lbstatusInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 390);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel1});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(750, 22);
			this.statusBar1.TabIndex = 25;
			this.statusBar1.Text = "文件发送";
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.Width = 730;
			// 
			// RegToSelretorTimer
			// 
			this.RegToSelretorTimer.Tick += new System.EventHandler(this.RegToSelretorTimer_Tick);
			// 
			// lbFail
			// 
			this.lbFail.BackColor = System.Drawing.Color.Transparent;
			this.lbFail.ForeColor = System.Drawing.Color.DarkGreen;
			this.lbFail.Location = new System.Drawing.Point(112, 256);
			this.lbFail.Name = "lbFail";
			this.lbFail.Size = new System.Drawing.Size(88, 21);
			this.lbFail.TabIndex = 73;
			this.lbFail.Text = "0";
			this.lbFail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbSuccess
			// 
			this.lbSuccess.BackColor = System.Drawing.Color.Transparent;
			this.lbSuccess.ForeColor = System.Drawing.Color.DarkGreen;
			this.lbSuccess.Location = new System.Drawing.Point(112, 216);
			this.lbSuccess.Name = "lbSuccess";
			this.lbSuccess.Size = new System.Drawing.Size(88, 21);
			this.lbSuccess.TabIndex = 71;
			this.lbSuccess.Text = "0";
			this.lbSuccess.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbTotal
			// 
			this.lbTotal.BackColor = System.Drawing.Color.Transparent;
			this.lbTotal.ForeColor = System.Drawing.Color.DarkGreen;
			this.lbTotal.Location = new System.Drawing.Point(112, 176);
			this.lbTotal.Name = "lbTotal";
			this.lbTotal.Size = new System.Drawing.Size(88, 21);
			this.lbTotal.TabIndex = 65;
			this.lbTotal.Text = "0";
			this.lbTotal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbFailInfo
			// 
			this.lbFailInfo.BackColor = System.Drawing.Color.Transparent;
			this.lbFailInfo.ForeColor = System.Drawing.Color.DarkGreen;
			this.lbFailInfo.Location = new System.Drawing.Point(16, 256);
			this.lbFailInfo.Name = "lbFailInfo";
			this.lbFailInfo.Size = new System.Drawing.Size(96, 21);
			this.lbFailInfo.TabIndex = 74;
			this.lbFailInfo.Text = "接收失败文件";
			this.lbFailInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbSuccessInfo
			// 
			this.lbSuccessInfo.BackColor = System.Drawing.Color.Transparent;
			this.lbSuccessInfo.ForeColor = System.Drawing.Color.DarkGreen;
			this.lbSuccessInfo.Location = new System.Drawing.Point(16, 216);
			this.lbSuccessInfo.Name = "lbSuccessInfo";
			this.lbSuccessInfo.Size = new System.Drawing.Size(96, 21);
			this.lbSuccessInfo.TabIndex = 72;
			this.lbSuccessInfo.Text = "接收成功文件";
			this.lbSuccessInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbTotalInfo
			// 
			this.lbTotalInfo.BackColor = System.Drawing.Color.Transparent;
			this.lbTotalInfo.ForeColor = System.Drawing.Color.DarkGreen;
			this.lbTotalInfo.Location = new System.Drawing.Point(16, 176);
			this.lbTotalInfo.Name = "lbTotalInfo";
			this.lbTotalInfo.Size = new System.Drawing.Size(96, 21);
			this.lbTotalInfo.TabIndex = 66;
			this.lbTotalInfo.Text = "文件总数";
			this.lbTotalInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lvSuc
			// 
			this.lvSuc.AllowColumnReorder = true;
			this.lvSuc.BackColor = System.Drawing.Color.GhostWhite;
			this.lvSuc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvSuc.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					this.colheadSucFileName,
																					this.colheadSucTime});
			this.lvSuc.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lvSuc.GridLines = true;
			this.lvSuc.Location = new System.Drawing.Point(0, 56);
			this.lvSuc.Name = "lvSuc";
			this.lvSuc.Size = new System.Drawing.Size(530, 300);
			this.lvSuc.TabIndex = 1;
			this.lvSuc.View = System.Windows.Forms.View.Details;
			// 
			// colheadSucFileName
			// 
			this.colheadSucFileName.Text = "文件名";
			this.colheadSucFileName.Width = 344;
			// 
			// colheadSucTime
			// 
			this.colheadSucTime.Text = "时间";
			this.colheadSucTime.Width = 162;
			// 
			// lvFail
			// 
			this.lvFail.AllowColumnReorder = true;
			this.lvFail.BackColor = System.Drawing.Color.Gainsboro;
			this.lvFail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lvFail.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this.colheadFailFileName,
																					 this.colheadFailReason,
																					 this.colheadFailTime});
			this.lvFail.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.lvFail.FullRowSelect = true;
			this.lvFail.GridLines = true;
			this.lvFail.Location = new System.Drawing.Point(0, 56);
			this.lvFail.Name = "lvFail";
			this.lvFail.Size = new System.Drawing.Size(530, 300);
			this.lvFail.TabIndex = 1;
			this.lvFail.View = System.Windows.Forms.View.Details;
			// 
			// colheadFailFileName
			// 
			this.colheadFailFileName.Text = "文件名";
			this.colheadFailFileName.Width = 221;
			// 
			// colheadFailReason
			// 
			this.colheadFailReason.Text = "失败原因";
			this.colheadFailReason.Width = 137;
			// 
			// colheadFailTime
			// 
			this.colheadFailTime.Text = "时间";
			this.colheadFailTime.Width = 148;
			// 
			// ServiceStartProcess
			// 
			this.ServiceStartProcess.Location = new System.Drawing.Point(320, 400);
			this.ServiceStartProcess.Name = "ServiceStartProcess";
			this.ServiceStartProcess.Size = new System.Drawing.Size(408, 16);
			this.ServiceStartProcess.TabIndex = 28;
			this.ServiceStartProcess.Visible = false;
			// 
			// CheckTomcatTimer
			// 
			this.CheckTomcatTimer.Tick += new System.EventHandler(this.CheckTomcatTimer_Tick);
			// 
			// SearchTimer
			// 
			this.SearchTimer.Tick += new System.EventHandler(this.SearchTimer_Tick);
			// 
			// panelStatus
			// 
			this.panelStatus.BackColor = System.Drawing.Color.OldLace;
			this.panelStatus.Controls.Add(this.panelCount);
			this.panelStatus.Controls.Add(this.panelServe);
			this.panelStatus.Controls.Add(this.lbstatusInfo);
			this.panelStatus.Controls.Add(this.lbstatuspic);
			this.panelStatus.Controls.Add(this.lbTotalInfo);
			this.panelStatus.Controls.Add(this.lbSuccessInfo);
			this.panelStatus.Controls.Add(this.lbFailInfo);
			this.panelStatus.Controls.Add(this.lbTotal);
			this.panelStatus.Controls.Add(this.lbSuccess);
			this.panelStatus.Controls.Add(this.lbFail);
			this.panelStatus.Location = new System.Drawing.Point(5, 34);
			this.panelStatus.Name = "panelStatus";
			this.panelStatus.Size = new System.Drawing.Size(204, 356);
			this.panelStatus.TabIndex = 34;
			// 
			// panelCount
			// 
			this.panelCount.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelCount.BackgroundImage")));
			this.panelCount.Controls.Add(this.labelCount);
			this.panelCount.Location = new System.Drawing.Point(0, 112);
			this.panelCount.Name = "panelCount";
			this.panelCount.Size = new System.Drawing.Size(204, 24);
			this.panelCount.TabIndex = 27;
			// 
			// labelCount
			// 
			this.labelCount.BackColor = System.Drawing.Color.Transparent;
			this.labelCount.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelCount.Location = new System.Drawing.Point(64, 5);
			this.labelCount.Name = "labelCount";
			this.labelCount.Size = new System.Drawing.Size(64, 16);
			this.labelCount.TabIndex = 24;
			this.labelCount.Text = "接收信息";
			// 
			// panelServe
			// 
			this.panelServe.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelServe.BackgroundImage")));
			this.panelServe.Controls.Add(this.labelStatus);
			this.panelServe.Location = new System.Drawing.Point(0, 0);
			this.panelServe.Name = "panelServe";
			this.panelServe.Size = new System.Drawing.Size(204, 24);
			this.panelServe.TabIndex = 25;
			// 
			// labelStatus
			// 
			this.labelStatus.BackColor = System.Drawing.Color.Transparent;
			this.labelStatus.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.labelStatus.Location = new System.Drawing.Point(56, 8);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(80, 16);
			this.labelStatus.TabIndex = 24;
			this.labelStatus.Text = "邮箱服务信息";
			// 
			// panelInfo
			// 
			this.panelInfo.BackColor = System.Drawing.SystemColors.Control;
			this.panelInfo.Controls.Add(this.buttonFail);
			this.panelInfo.Controls.Add(this.buttonSuc);
			this.panelInfo.Controls.Add(this.splitter1);
			this.panelInfo.Controls.Add(this.panelInfo1);
			this.panelInfo.Controls.Add(this.lvSuc);
			this.panelInfo.Controls.Add(this.lvFail);
			this.panelInfo.Location = new System.Drawing.Point(209, 34);
			this.panelInfo.Name = "panelInfo";
			this.panelInfo.Size = new System.Drawing.Size(530, 356);
			this.panelInfo.TabIndex = 35;
			// 
			// buttonFail
			// 
			this.buttonFail.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonFail.BackgroundImage")));
			this.buttonFail.ForeColor = System.Drawing.SystemColors.ControlText;
			this.buttonFail.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonFail.Location = new System.Drawing.Point(264, 24);
			this.buttonFail.Name = "buttonFail";
			this.buttonFail.Size = new System.Drawing.Size(267, 32);
			this.buttonFail.TabIndex = 5;
			this.buttonFail.Text = "接收失败文件列表";
			this.buttonFail.Click += new System.EventHandler(this.buttonFail_Click);
			// 
			// buttonSuc
			// 
			this.buttonSuc.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonSuc.BackgroundImage")));
			this.buttonSuc.Location = new System.Drawing.Point(1, 24);
			this.buttonSuc.Name = "buttonSuc";
			this.buttonSuc.Size = new System.Drawing.Size(263, 32);
			this.buttonSuc.TabIndex = 4;
			this.buttonSuc.Text = "接收成功文件列表";
			this.buttonSuc.Click += new System.EventHandler(this.buttonSuc_Click);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ControlText;
			this.splitter1.Location = new System.Drawing.Point(0, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(1, 356);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// panelInfo1
			// 
			this.panelInfo1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelInfo1.BackgroundImage")));
			this.panelInfo1.Controls.Add(this.label1);
			this.panelInfo1.Location = new System.Drawing.Point(1, 0);
			this.panelInfo1.Name = "panelInfo1";
			this.panelInfo1.Size = new System.Drawing.Size(530, 24);
			this.panelInfo1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.label1.Location = new System.Drawing.Point(224, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 28;
			this.label1.Text = "文件信息";
			// 
			// panel1
			// 
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.operateToolBar);
			this.panel1.ForeColor = System.Drawing.Color.DarkGreen;
			this.panel1.Location = new System.Drawing.Point(5, 5);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(118, 29);
			this.panel1.TabIndex = 36;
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
			// panel2
			// 
			this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
			this.panel2.Controls.Add(this.operateToolBar2);
			this.panel2.ForeColor = System.Drawing.Color.DarkGreen;
			this.panel2.Location = new System.Drawing.Point(125, 5);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(118, 29);
			this.panel2.TabIndex = 37;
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
			// panel3
			// 
			this.panel3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel3.BackgroundImage")));
			this.panel3.Controls.Add(this.operateToolBar3);
			this.panel3.ForeColor = System.Drawing.Color.DarkGreen;
			this.panel3.Location = new System.Drawing.Point(245, 5);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(118, 29);
			this.panel3.TabIndex = 38;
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
			// panel4
			// 
			this.panel4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel4.BackgroundImage")));
			this.panel4.Controls.Add(this.operateToolBar4);
			this.panel4.ForeColor = System.Drawing.Color.DarkGreen;
			this.panel4.Location = new System.Drawing.Point(365, 5);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(118, 29);
			this.panel4.TabIndex = 39;
			// 
			// operateToolBar4
			// 
			this.operateToolBar4.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.operateToolBar4.AutoSize = false;
			this.operateToolBar4.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																								this.tbActive});
			this.operateToolBar4.ButtonSize = new System.Drawing.Size(110, 24);
			this.operateToolBar4.Dock = System.Windows.Forms.DockStyle.None;
			this.operateToolBar4.DropDownArrows = true;
			this.operateToolBar4.ImageList = this.imageList1;
			this.operateToolBar4.Location = new System.Drawing.Point(0, 0);
			this.operateToolBar4.Name = "operateToolBar4";
			this.operateToolBar4.ShowToolTips = true;
			this.operateToolBar4.Size = new System.Drawing.Size(118, 26);
			this.operateToolBar4.TabIndex = 0;
			this.operateToolBar4.TextAlign = System.Windows.Forms.ToolBarTextAlign.Right;
			this.operateToolBar4.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.operateToolBar_ButtonClick);
			// 
			// MailPushReceive
			// 
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.panel4);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelInfo);
			this.Controls.Add(this.panelStatus);
			this.Controls.Add(this.ServiceStartProcess);
			this.Controls.Add(this.statusBar1);
			this.Name = "MailPushReceive";
			this.Size = new System.Drawing.Size(750, 412);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			this.panelStatus.ResumeLayout(false);
			this.panelCount.ResumeLayout(false);
			this.panelServe.ResumeLayout(false);
			this.panelInfo.ResumeLayout(false);
			this.panelInfo1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 初始化系统环境
		/// </summary>
		/// <returns>成功返回RetRight，失败返回RetWrong</returns>
		private int InitEnv(out string errMsg)
		{
			//初始化输出参数
			errMsg="";
			
			// GlobalMemoryStatus fills this struct through the Kernel32 import declared further
			// down; dwAvailPhys is the available physical memory in bytes.
			MemoryInfo MemInfo =  new MemoryInfo(); 

			//判断系统的物理内存，如果小于64M报错
			try 
			{
				GlobalMemoryStatus(ref MemInfo);
				// With 48 MB free, dwAvailPhys is about 50331648, which is below 67108864, so
				// startup fails here before any port, timer or log setup.
				if(MemInfo.dwAvailPhys<MinAvailMemory)
				{
					errMsg="可用物理内存小于64M，请关掉一些程序以保证足够的内存！";
					MessageBox.Show(MemInfo.dwAvailPhys.ToString());
					return CommonFunc.RetWrong;
				}
			}
			catch(Exception exp)
			{
				MessageBox.Show(exp.Message);
				return CommonFunc.RetWrong;
			}
		
			//检测接收服务-接收端口状态
			string hostName=Dns.GetHostName();
			// Only the first address that resolves for the local host name is taken; myIPAddress
			// is computed from it, but the port probe below connects by host name.
			IPAddress localIp=Dns.Resolve(hostName).AddressList.GetValue(0) as IPAddress;
			string myIPAddress=localIp.ToString();
			TcpClient testClient=null;
			try
			{
				// A successful connect means something is already listening on TransmitPort, so
				// startup is refused. A refused connection throws into the empty catch, which is
				// the normal case of a free port.
				testClient = new TcpClient( hostName,ph.TransmitPort );
				errMsg = ph.TransmitPort.ToString() + "端口已被占用，请检查！";
				return CommonFunc.RetWrong;
			}
			catch 
			{}
			finally
			{
				if (testClient != null)
				{
					testClient.Close();
				}
			}

			//时间控件
			CheckTomcatTimer.Interval = Convert.ToInt32(ph.CheckTomcatMin*CommonFunc.TimerIntervalBase);
			RegToSelretorTimer.Interval = Convert.ToInt32(ph.RegsterToSelretorMin*CommonFunc.TimerIntervalBase);
			SearchTimer.Interval = Convert.ToInt32(ph.ReceiveSearchMin*CommonFunc.TimerIntervalBase);

			//加载工具类
			if (ph.MachineType==(int)ConfigInfo.EnumMachineType.EncryptMachine)
			{
				// Tool supplies VerifySignData in FetchFile; only the encrypt-machine setting
				// chooses the first variant, and every other MachineType value gets the IC card
				// variant.
				Tool = Factory.Create((int)ConfigInfo.EnumMachineType.EncryptMachine);
			}
			else
			{
				Tool = Factory.Create((int)ConfigInfo.EnumMachineType.IcCard);
			}

			//初始化日志对象，如果日志路径不存在则采用默认路径
			ReceiveLog = new Logger(ph.LogDir, ThisType);

			//删除以前的超期日志
			DateTime tempDt = System.DateTime.Now;
			// The cutoff is today shifted by ConfigInfo.DefaultSaveLogs days and formatted with
			// DateMat. Log files whose upper-cased path sorts before
			// "<LOGDIR>RECEIVE/ULOG<cutoff>.TXT" are deleted.
			tempDt = tempDt.AddDays(ConfigInfo.DefaultSaveLogs);
			string deleteMaxData = tempDt.ToString(CommonFunc.DateMat);

			//获得以前遗留的日志文件信息
			string[] oldLogFiles = System.IO.Directory.GetFiles(ph.LogDir + ThisType + "/");
			//逐一判断
			foreach(string logFile in oldLogFiles)
			{
				//如果是日志文件(并且在中止时间以前)则删除之
				if((System.IO.File.Exists(logFile)) && (logFile.ToUpper().CompareTo(ph.LogDir.ToUpper()+"RECEIVE/ULOG" + deleteMaxData + ".TXT") < 0))
				{
					// The comparison is an ordinal string comparison on full paths, so it works as
					// a date comparison only when the file names share that prefix and DateMat
					// sorts chronologically.
					System.IO.File.Delete(logFile);
				}
			}

			//新建接收错误目录
			FailDir = CommonFunc.Convert2UniformPath( ph.ReceiveDir + "fail" );
			if( !Directory.Exists( FailDir ) )
			{
				Directory.CreateDirectory( FailDir );
			}

			//初始化定时器
			InitConstractor();
			return CommonFunc.RetRight;
		}
		
		#region 工具栏对象响应函数，用于触发工具栏的方法
		
		// 操作工具栏
		private void operateToolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			// Dispatch is by the button's Text, so StartText, StopText, ClearText and ActiveText
			// must match exactly, including their padding spaces, what the constructor assigned.
			switch (e.Button.Text)
			{
				case StartText:
					Start();
					break;

				case StopText:
					Stop();
					break;
					
				case ClearText:
					Clear();
					break;
				case ActiveText:
					ActiveGet();
					break;
			}
		}
		
		#endregion
		
		#region 自定义事件
        /// <summary>
        /// Win32 call that fills a MemoryInfo passed by reference; InitEnv is the only caller.
        /// </summary>
        [DllImport("Kernel32.dll")]//传入地址;
        private static extern void GlobalMemoryStatus(ref MemoryInfo memInfo);
		#endregion
		

		#region 接口函数，函数原型见基类

		/// <summary>
		/// <see cref="MasterControl.Framework.BaseUserControl.EndInit()"/>
		/// </summary>
		/// <returns></returns>
		public override bool EndInit()
		{
			//初始化Java进程结束工作分量
			int ReturnInt=1;
			// Set to 1 only when CloseService was called and reported failure; if the status test
			// already failed, it stays 0 and no process is killed.
			int CloseReturn=0;
			//关闭Java进程定时器不允许启动
			CheckTomcatTimer.Enabled=false;
			//关闭监视定时器
			SearchTimer.Enabled=false;

			//关闭注册定时器
			RegToSelretorTimer.Enabled=false;

			//关闭服务之前先进行一次注销工作
			DXPApp.Service WebProxy = new DXPApp.Service ();
			try
			{
				// The third argument false unregisters the same "SendId||IcCode" identity and port
				// that LoginService registered with true; failure is only logged.
				WebProxy.registerSELRETOR( ph.SendId + this.SplitIdIc + this.IcCode,ph.TransmitPort.ToString(), false );
			}
			catch 
			{
				if(ReceiveLog != null)
				{
					ReceiveLog.Log(SysPos.receive,"注销服务调用失败","-4104");
				}
			}
			
			//测试Tomcat状态
		    ReturnInt=TestServiceStatus();
			if(ReturnInt==CommonFunc.RetRight)
			{
				CloseReturn=CloseService();
			}

			//如果关闭返回值为失败,Kill掉Tomcat的进程
			if(CloseReturn==1)
			{
				// Each java process whose executable path contains jre\bin\java.exe is killed,
				// then every eport-mbox process; any exception in either loop shows a warning and
				// moves on.
				try
				{
					Process[] tomcatProcess=System.Diagnostics.Process.GetProcessesByName("java");
					for(int i=0;i<tomcatProcess.Length;i++)
					{
						if(tomcatProcess[i].MainModule.FileName.IndexOf("jre\\bin\\java.exe")>=0)
						{
							tomcatProcess[i].Kill();
						}
					}
				}
				catch
				{
					MessageBox.Show("退出服务错误！","警告");
				}
				try
				{
					Process[] POPProcess=System.Diagnostics.Process.GetProcessesByName("eport-mbox");
					foreach(Process p in POPProcess)
					{
						p.Kill();
					}
				}
				catch
				{
					MessageBox.Show("退出服务错误！","警告");
				}
			}
			//关闭灯
			lbstatuspic.ImageIndex=CaxStopImageIndex;
			//关闭探测线程
			if(base.thread[12]!=null)
			{
				// Slot 12 holds the active-get thread, so shutting down aborts any fetch still in
				// progress.
				base.thread[12].Abort();
			}
			if(ReceiveLog != null)
			{
				ReceiveLog.CloseStream();
			}
			GC.Collect();
			return true;
		}

		/// <summary>
		/// 清空文件列表
		/// </summary>
		public void Clear()
		{
			// Also clears the failure marker on buttonFail; the counter labels are reset
			// separately by callers.
			lvSuc.Items.Clear();
			lvFail.Items.Clear();
			this.buttonFail.ImageIndex = -1;
		}

		/// <summary>
		/// 重置监视队列
		/// </summary>
		/// <param name="lv"></param>
		private void ResetView(ListView lv)
		{
			lv.Items.Clear();
		}
		
		
		/// <summary>
		/// 设置工具栏按扭和临界区状态
		/// <see cref="baseHandle.SetStatus_Child()"/>
		/// </summary>
		public override void SetStatus_Child()
		{
			//设置控描述
			this.tbAdd.Enabled = false;
			// Both buttons start disabled and each status branch re-enables only the one that
			// makes sense: start when idle, stop when running.
			this.tbStop.Enabled = false;

			if(this.Status == CommonFunc.ServiceStatus.Spare)
			{
				this.SystemStatus = StrSpaceStatus;
				this.tbAdd.Enabled = true;
			}
			if(this.Status == CommonFunc.ServiceStatus.Busy)
			{
				this.SystemStatus =this.StrRunSataus;
				this.tbStop.Enabled = true;
			}
			if(this.Status == CommonFunc.ServiceStatus.Stop)
			{
				this.SystemStatus = this.StrStopStatus;
				this.tbAdd.Enabled = true;
				// In the Stop state the status text ends up as the idle text, so the bar shows
				// idle and start is enabled again.
				this.SystemStatus =StrSpaceStatus;
			}
			if(this.Status == CommonFunc.ServiceStatus.End)
			{
				this.SystemStatus =this.StrEndStatus;
			}
			if(this.Status == CommonFunc.ServiceStatus.Close)
			{
				this.SystemStatus =this.StrCloseStatus;
			}
			// The status bar text is the fixed prefix StrSystem followed by the state text chosen
			// above.
			this.statusBarPanel1.Text = this.StrSystem+this.SystemStatus;
		}


		/// <summary>
		///<see cref="baseHandle.Start_Child_Before()"/> 
		/// </summary>
		/// <returns></returns>
		public override int Start_Child_Before()
		{
			// Returns RetWrong from the first failing step and shows that step's message; RetRight
			// means configuration, environment, counters and queue are all reset.
			int RetValue = CommonFunc.RetWrong;//返回值
			//存储错误信息
			string errMsg = string.Empty;
			//启用操作前判断是否常规操作，如果是主动接收则结束此操作
			if(!this.tbActive.Enabled)
			{
				// tbActive is disabled while an active get runs, so a normal start is refused
				// until it finishes.
				return CommonFunc.RetWrong;
			}

            //修改为读取配置文件中的配置信息
            bool refreshresult = PropHelper.GetInstance().RefreshProperty();
            // The property file is reread on every start, so edits take effect without restarting
            // the program.
            if( !refreshresult )
            {
                MessageBox.Show("配置文件有错误！");
                return CommonFunc.RetWrong;
            }


			//获取启动时的系统配置信息
			RetValue = ph.GetReceiveEnv( out errMsg );
			// GetReceiveEnv fills ph from the refreshed properties; its message is shown with a
			// prompt to reconfigure.
			if(RetValue == CommonFunc.RetWrong)
			{
				MessageBox.Show(errMsg + "请重新配置系统参数！");
				return RetValue;
			}

			//初始化系统环境
			RetValue = InitEnv(out errMsg);
			// InitEnv also enables nothing itself; it sets timer intervals, the tool, the log and
			// the fail directory that later steps depend on.
			if(RetValue == CommonFunc.RetWrong)
			{
				MessageBox.Show(errMsg);
				return RetValue;
			}

			//清除队列和显示信息
			lbTotal.Text = "0";
			lbSuccess.Text = "0";
			lbFail.Text = "0";

			// Clear empties both lists; the three counters are zeroed just above because Clear
			// leaves them alone.
			this.Clear();


			//获取服务器接收临时目录
			ServiceReceiveDir = ph.ReceiveTmpDir;

             //清除fileht可能还有的没处理的信息
			string tmpfilename = string.Empty;
			// Drains FileHt: for index 1 it deletes the name Select returns until Select gives an
			// empty string, then moves to index 0 and does the same; the loop ends when i drops
			// below 0.
			for(int i=1 ; i>= 0 ; )
			{
				tmpfilename = FileHt.Select(i);
				if(tmpfilename !=  string.Empty)
				{
					FileHt.Delete(tmpfilename,i);
				}
				else
				{
					i--;
				}
			}
			return CommonFunc.RetRight;
		}


		/// <summary>
		/// <see cref="BaseServiceLib.BaseHandle.Start_Child_After()"/>
		/// </summary>
		/// <returns></returns>
		public override int Start_Child_After()
		{
			// One worker thread is declared to the base class, which CanStart then allows to run.
			base.ThreadCount = 1;
			base.CanStart		= true;
				

			//启动Tomcat
			StartService();
						
			//提示启动中
			this.statusBarPanel1.Text = this.StrStarting;
			
			//显示服务启动的图标
			this.ServiceStartProcess.Visible = true;
			this.ServiceStartProcess.Value = 1;

			// Up to 49 one-second waits; the service is probed only at ic = 10, 20, 30 and 40. If
			// it answers at ic = 20, the bar jumps to 100. If it never answers, the bar climbs
			// from 1 by 2 per wait to 99 and the loop exits with ic = 50.
			int ic = 1;
			for(;ic<50;ic++)
			{
				System.Threading.Thread.Sleep(1000);
				if(ic%10==0&&TestServiceStatus()==CommonFunc.RetRight)
				{
					this.ServiceStartProcess.Value = 100;
					break;
				}
				this.ServiceStartProcess.Value = this.ServiceStartProcess.Value + 2;
			}
			//启动时间超时，可能需要人工干预
			if(ic >= 50)
			{
				// On timeout the state goes to Stop but RetRight is still returned, so the caller
				// does not treat it as a start error; registration and timers are skipped.
				this.statusBarPanel1.Text = StrStartOverTime;
				base.Status = CommonFunc.ServiceStatus.Stop;
				base.SetStatus();
				this.ServiceStartProcess.Visible = false;
				return CommonFunc.RetRight;
			}

			//自动注册
			int ReturnInt = LoginService();

			this.ServiceStartProcess.Visible = false;
			// On failure LoginService has already ended the service and set the Stop state, so
			// nothing more is done here.
			if(ReturnInt == CommonFunc.RetRight)
			{
				//更改注册状态指示灯颜色
				this.lbstatuspic.ImageIndex=CaxStartImageIndex;
				//关闭启动小图标
				this.ServiceStartProcess.Visible = false;
				this.statusBarPanel1.Text = this.StrStartSuc;
				//关闭尝试注册
				this.RegToSelretorTimer.Enabled = false;
				//立即使能线程1
						this.CheckTomcatTimer.Enabled=true;
						// Polling starts only after a successful registration, so files are not
						// queued before the node is known to the web service.
						this.SearchTimer.Enabled = true;
						// An immediate scan, so files already waiting are queued without waiting
						// for the first SearchTimer tick.
						this.SearchFile();
						// Slot 11 runs ReceiveFile; ActiveGet checks this slot to refuse an active
						// get while receiving.
						base.thread[11]=new Thread(new ThreadStart(this.ReceiveFile));
						base.thread[11].Start();
			}
			return CommonFunc.RetRight;
				
		}
		#endregion
		#region 线程函数

		/// <summary>
		/// 周期到并且上一轮交换已完成后交换
		/// </summary>
		private void SearchTimer_Tick(object sender, System.EventArgs e)
		{
			// ExistFiles is set to 1 by SearchFile when it queues files, so ticks skip scanning
			// until the flag is set back to 0.
			if(this.ExistFiles == 0)
			{
				SearchFile();
			}
		}

		// 监视文件
		private void SearchFile()
		{
			//将当前工作路径置为可执行文件的根路径(修正了Windows服务下求路径的方式)
			Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
			string[] fileList;
			// The current directory was just reset to the program folder, so a relative
			// ReceiveTmpDir resolves against it.
			try
			{
				//获取文件列表
				fileList = Directory.GetFiles(ServiceReceiveDir);
			}
			catch(Exception exp)
			{
				ReceiveLog.Log(SysPos.receive,"接收服务器目录下取文件异常 错误信息："+exp.Message,"-7103");
				return ;
			}

			if(fileList.Length>0)
			{
				// The flag is raised before the inserts so a tick arriving during the loop does
				// not start a second scan.
				lock(this.SignalExitFile)//信号量置为非0值
				{
					this.ExistFiles = 1;
				}
				foreach(string tstr in fileList)
					lock(this.SemaphoreFile)
				{
					// Every file is queued with index 0, which is one of the two indexes
					// Start_Child_Before drains.
					FileHt.Insert(tstr,0);
				}
			}			
		}
		//接收文件注册
		private void ReceiveFile()
		{
			// ReceiveFile runs on thread slot 11, so the status bar update is marshalled to the UI
			// thread through ShowOnUI.
			ShowOnUI(delegate
			{
				//修改状态栏工作状态
				this.statusBarPanel1.Text = this.StrSystem + SystemStatus+this.StrReceiveFile;
			});
			//传入进程TransmitPush（接收推送线程）
			base.AtomicOperate(ph.TransmitType);
		}

      
		/// <summary>
		/// <see cref="baseHandle.AtomicOperate_Child()"/>
		/// </summary>
		/// <returns></returns>
		public override int AtomicOperate_Child(int type)
		{
			// Every transmit type goes to the same ReceivePushFile handler; the type argument is
			// not used here.
			return ReceivePushFile();

		}
		
		/// <summary>
		/// 分析客户端传来的数据，将文件内容格式化文件保存
		/// </summary>
		/// <param name="msgContent">报文内容</param>
		/// <param name="retFileName">返回文件名称</param>
		/// <returns></returns>
		private int DealMessage(string msgContent,out string retFileName)
		{
			//变量
			string errMsg = string.Empty;

			string fileName = string.Empty;

			//定义输出参数
			retFileName = string.Empty;

			//定义内部变量
			int RetValue,FileStart,FileEnd;

			// Filled in two parts: dxp_data from the body between the dxp_data tags, and the
			// header fields by Message2Member.
			MQAPI.MQCommonData.PushReceiveData message = new MQAPI.MQCommonData.PushReceiveData();

			//取出报文的接收方Id
			int RecIdBeg = "<receiver_id>".Length;
			// "<receiver_id>" is 13 characters long, so for "<receiver_id>X</receiver_id>"
			// FileStart = 0, FileEnd = 14, and the substring is (13, 1) = "X".
			FileStart = msgContent.IndexOf("<receiver_id>");
			FileEnd = msgContent.IndexOf("</receiver_id>");
			if(FileStart < 0 || FileEnd < 0)
			{
				ReceiveLog.Log(SysPos.receive, "文件内容格式非法！","-7601");
				return CommonFunc.RetWrong;
			}
			string tempRecId = msgContent.Substring(FileStart+RecIdBeg, FileEnd-FileStart-RecIdBeg).Replace("\n","\r\n");

			// A message addressed to another node is rejected, and retFileName is set to RecIdErro
			// so the caller can tell this case from a format error.
			if( tempRecId != ph.SendId )
			{
				ReceiveLog.Log(SysPos.receive, "报文接收Id与本机节点Id不符！","-7408");
				retFileName = RecIdErro;
				return CommonFunc.RetWrong;
			}

			//取出报文的内容 - 主体容器		
			int BodyBeg = "<dxp_data>".Length;			
			FileStart = msgContent.IndexOf("<dxp_data>");
			FileEnd = msgContent.IndexOf("</dxp_data>");

			// A length of zero or less rejects an empty body and missing tags alike: if both
			// IndexOf calls return -1, the length is -1 - (-1) - 10 = -10.
			if(FileEnd-FileStart-BodyBeg > 0)
			{
				message.dxp_data = msgContent.Substring(FileStart+BodyBeg, FileEnd-FileStart-BodyBeg).Replace("\n","\r\n");
				//文件解密
				if(ph.DecryptType == (int)ConfigInfo.EnumDecryptType.Yes)
				{
					string tempDecryptStr = string.Empty;
					// Decryption is applied only when DecryptType is Yes; any return other than
					// AGTRET_EFFECTIVE rejects the message and logs the code.
					RetValue = Selretor.Framework.Encrypt.UserDecrypt( message.dxp_data,out tempDecryptStr);
					if(RetValue == (int)CommonFunc.EnumEncryptRetVal.AGTRET_EFFECTIVE)
					{
						message.dxp_data = tempDecryptStr.Replace("\n","\r\n");
					}
					else
					{
						ReceiveLog.Log(SysPos.receive,"解密文件失败：" + RetValue,"-1601");
						return CommonFunc.RetWrong;
					}

				}

				// message_string is the whole message with the raw body text removed, and
				// Message2Member is then called on it; an exception and a non-RetRight result are
				// logged with different codes.
				message.message_string = msgContent.Replace(msgContent.Substring(FileStart+BodyBeg, FileEnd-FileStart-BodyBeg),"");
				try
				{
					RetValue = message.Message2Member();
				}
				catch(Exception exp)
				{
					ReceiveLog.Log(SysPos.receive,"拆分文件异常，错误信息" + exp.Message,"-7603");
					return CommonFunc.RetWrong;
				}
				

				if(RetValue != CommonFunc.RetRight)
				{
					ReceiveLog.Log(SysPos.receive, "拆分文件错误，错误信息" + RetValue,"-7604");
					return CommonFunc.RetWrong;
				}
					


				//处理完毕进行文件保存操作，文件名以 发送标识－文件名 来区别
				string retSaveFileName = SaveFile(message.dxp_data, message.dxp_datahead.file_name, message.dxp_datahead.sender_id, message.dxp_datahead.message_type, message.dxp_datahead.receiver_id[0]);


				// SaveFile signals every failure with the literal "-1"; any other value is the
				// full path written.
				if(retSaveFileName != "-1")
				{
					retFileName = retSaveFileName;
					return CommonFunc.RetRight;
				}
				else
				{
					//报文保存错误
					ReceiveLog.Log(SysPos.receive, "保存接收文件失败："+ retSaveFileName,"-7405");
					return CommonFunc.RetWrong;
				}
			}
			else
			{
				//报文文件内容长度错误
				ReceiveLog.Log(SysPos.receive, "文件内容格式非法！","-7601");
				return CommonFunc.RetWrong;
			}
		}

		/// <summary>
		/// 保存文件到相应路径并返回文件名（公共目录:发送节点编号/文件名;用户目录:收取节点编号/年月日/文件名或者收取节点编号/文件名或者年月日/文件名）
		/// </summary>
		/// <param name="dxp_data">文件内容</param>
		/// <param name="fileName">文件名称</param>
		/// <param name="sendId">发送方ID</param>
		/// <param name="messageType">消息类型</param>
		/// <param name="RecId">收取方ID</param>
		/// <returns></returns>
		private string SaveFile(string dxp_data, string fileName, string sendId, string messageType, string RecId)
		{
			//局部变量
			StreamWriter tWrite = null;			
			int FileLength = 0;
			// The FileCode property chooses the encoding for normal saves: UTF-7, UTF-8 or
			// UTF-16LE by code page, and 936 when the setting names none of these.
			int FileCode = CommonFunc.String2Int(PropHelper.GetInstance().GetProperty(ConfigConstants.FileCode));
			int Code = 936;

			if(FileCode == (int)ConfigInfo.EnumFileCode.UTF7)
			{
				Code = 65000;
			}
			else if(FileCode == (int)ConfigInfo.EnumFileCode.UTF8)
			{
				Code = 65001;
			}
			else if(FileCode == (int)ConfigInfo.EnumFileCode.UTF16LE)
			{
				Code = 1200;
			}

			//如果其他处理不采用文件头标记在内容里面的方式删除此段
			//*************************************************************************************
			if(sendId.Equals(PublicId))
			{
				// Content from PublicId carries its own target file name in front of the data,
				// ended by FileAndItsNameSplit; without that separator nothing is written.
				FileLength = dxp_data.IndexOf(ConfigConstants.FileAndItsNameSplit);
				if(FileLength < 0)
				{
					ReceiveLog.Log(SysPos.receive, "保存公共信息异常-" + fileName, "-7406");
					return "-1";
				}
				// The name comes from message content, so the combined path is checked to stay
				// under PublicDir before anything is opened.
				string tFileName = System.IO.Path.Combine(ph.PublicDir,dxp_data.Substring(0,FileLength));
				if(!IsPathInside(ph.PublicDir, tFileName))
				{
					ReceiveLog.Log(SysPos.receive, "保存公共信息异常-" + fileName, "-7406");
					return "-1";
				}
				// Public content is always written with code page 936, whatever FileCode says.
				tWrite = new StreamWriter(tFileName , false,System.Text.Encoding.GetEncoding(936) );
                try
                {
                    dxp_data = dxp_data.Replace("] ]>", "]]>");
                    dxp_data = dxp_data.Replace("<//DXPMessage>", "</DXPMessage>");
                    // Skipping FileLength + 2 characters drops the name and a two-character
                    // separator, so only the data after them is written.
                    tWrite.Write(dxp_data.Substring(FileLength + 2));
                    tWrite.Flush();
                    tWrite.Close();
                    return tFileName;
                }
                catch
                {
                    tWrite.Close();
                    ReceiveLog.Log(SysPos.receive, "保存公共信息异常-" + fileName, "-7406");
                    return "-1";
                }                
			}
			//*************************************************************************************

			string SpecialDir = "";
			string DateDir = "";
			string SaveDir = "";
			// With SubId or BothTimeSubId, a receiver id of exactly AppIdLen characters gives a
			// subfolder from its characters 6 to 9; any other length uses "0000/".
			if(ph.ReceiveType == (int)ConfigInfo.EnumReceiveType.BothTimeSubId || ph.ReceiveType == (int)ConfigInfo.EnumReceiveType.SubId)
			{
				if(RecId.Length ==  ConfigConstants.AppIdLen)
				{
					// If characters 6 to 9 of the receiver id are "1234" and ReceiveType is
					// BothTimeSubId, the target becomes base + "1234/" + "yyyyMMdd/".
					SpecialDir = RecId.Substring(6,4)+"/";
				}
				else
				{
					SpecialDir = "0000/";
				}

				
			}
			// The date folder is today's local date as yyyyMMdd, so files received after midnight
			// go to a new folder.
			if(ph.ReceiveType == (int)ConfigInfo.EnumReceiveType.BothTimeSubId || ph.ReceiveType == (int)ConfigInfo.EnumReceiveType.Time)
			{
				DateDir = System.DateTime.Now.ToString("yyyyMMdd")+"/";
			}
			
			//存放文件目录
			SaveDir = PropHelper.GetInstance().GetProperty(messageType.ToLower());
			//容错处理
			if(!Directory.Exists(SaveDir))
			{
				// The per-message-type folder comes from the property named by the lower-cased
				// type; if it is empty or does not exist, ReceiveDir is used.
				SaveDir = ph.ReceiveDir;
			}

			string BaseSaveDir = SaveDir;
			// SpecialDir and DateDir come from the receiver id and the clock, so the combined
			// folder is checked to stay inside its base before it is created.
			SaveDir = System.IO.Path.Combine(SaveDir,SpecialDir+DateDir);
			if(!IsPathInside(BaseSaveDir, SaveDir))
			{
				ReceiveLog.Log(SysPos.receive,fileName + "保存接收回执异常, 错误信息：" + SaveDir,"-7407");
				return "-1";
			}
			if(!Directory.Exists(SaveDir))
			{
				Directory.CreateDirectory(SaveDir);
			}



			//m型报文中含有文件名称，进行处理
			if(messageType =="m" || messageType.ToUpper() == "USR001" || messageType.ToUpper() == "USR005")
			{
				// For type "m", USR001 and USR005 the data may start with its own file name. It
				// replaces the header name only when the separator sits after position 0 and
				// within FileNameMaxLen characters; otherwise the data is kept whole.
				FileLength = dxp_data.IndexOf(ConfigConstants.FileAndItsNameSplit);
				if(FileLength > 0 && FileLength <= ph.FileNameMaxLen)
				{
					fileName = dxp_data.Substring(0,FileLength);
					dxp_data = dxp_data.Substring(FileLength+2);
				}
			}
			
			//根据配置确定是否是 发送者编号 + 文件名 的形式
			if(ph.ReceiveFileName == (int)ConfigInfo.EnumReceiveFileName.HaveSendId)
			{
				// With HaveSendId, a file "a.xml" from sender S is saved as "S-a.xml".
				fileName = sendId + "-" + fileName;
			}
			string FileDir = SaveDir;
			// Plain concatenation, so the folder is expected to end with a separator; the check
			// below rejects names like "..\x" that would leave it.
			SaveDir = SaveDir + fileName;
			if(!IsPathInside(FileDir, SaveDir))
			{
				ReceiveLog.Log(SysPos.receive,fileName + "保存接收回执异常, 错误信息：" + fileName,"-7407");
				return "-1";
			}

			//查看有没有重名的文件
			if(File.Exists(SaveDir))
			{
				string headpart= "";
				string tailpart= "";
				//获取前后要素
				FileLength = SaveDir.LastIndexOf('.');
				if(FileLength>0)
				{
					headpart = SaveDir.Substring(0,FileLength);
					tailpart = SaveDir.Substring(FileLength,SaveDir.Length-FileLength);
				}
				else
				{
					headpart = SaveDir;
				}
				//根据前后缀获取唯一的文件名
				for(int ic=1;ic<50000;ic++)
				{
					// If "a.xml" exists, "a-1.xml", then "a-2.xml" and so on are tried up to
					// "a-49999.xml"; if all exist, the last candidate is written over.
					SaveDir=headpart+"-"+ic.ToString()+tailpart;
					if(!File.Exists(SaveDir))
					{
						break;
					}
				}
			}

			try
			{
				// append is false, so the file is created or truncated; a failure to open or write
				// is logged with -7407 and returns "-1".
				tWrite = new StreamWriter(SaveDir , false,System.Text.Encoding.GetEncoding(Code));
				ReceiveLog.Log(SysPos.receive,"filecode = " + Code, "" );
				// Both replacements are applied to every saved file, here and in the public
				// branch, before the text is written.
				dxp_data = dxp_data.Replace("] ]>","]]>");
                dxp_data = dxp_data.Replace("<//DXPMessage>", "</DXPMessage>");
				tWrite.Write(dxp_data);
			}
			catch(Exception exp)
			{
				ReceiveLog.Log(SysPos.receive,fileName + "保存接收回执异常, 错误信息：" + exp.Message,"-7407");
				if(tWrite!=null)
				{
					tWrite.Close();
				}
				return "-1";
			}

			// Flush and Close run outside the try, so an error here propagates to the caller
			// instead of returning "-1".
			tWrite.Flush();
			tWrite.Close();
			return SaveDir;
		}
		//判断路径是否位于指定目录之内
		private static bool IsPathInside(string baseDir, string path)
		{
			try
			{
				// Both paths are made absolute with GetFullPath, so ".." segments are resolved
				// before comparing; an empty base means the current directory. Any exception, such
				// as from an invalid path, returns false.
				string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
				if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
				{
					// The trailing separator stops "C:\data" from matching "C:\data2\x", which
					// would otherwise pass a plain prefix test.
					root += Path.DirectorySeparatorChar;
				}
				string full = Path.GetFullPath(path);
				// The comparison ignores case, which matches how Windows file names behave.
				return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
			}
			catch
			{
				return false;
			}
		}
		//注册定时器
		private void RegToSelretorTimer_Tick(object sender, System.EventArgs e)
		{
			// Retries registration on each tick; LoginService handles failure itself by ending the
			// service and setting the Stop state.
			this.LoginService();
		}


		/// <summary>
		/// 自动登录接收服务,注册服务中不停止，只在启动时阻挡
		/// </summary>
		/// <returns></returns>
		private int LoginService()
		{
			//错误代码
			int ReturnInt = CommonFunc.RetWrong;

			//注册信息
			string result = "";

			//声明操作对象
			DXPApp.Service WebProxy = null;

			XmlDocument xmlDoc;
			XmlNodeList  rootList,childList;
			try
			{
				//初始化后台接口
				WebProxy = new DXPApp.Service ();
				// Registers "SendId||IcCode" with the port; true marks registration, and EndInit
				// sends false with the same values to unregister.
				result=WebProxy.registerSELRETOR( ph.SendId + this.SplitIdIc + this.IcCode,ph.TransmitPort.ToString(), true );
			}
			catch(Exception exp)
			{
				// A call that throws means the web service could not be reached, so the
				// just-started local service is shut down again.
				this.EndService();
				lbstatuspic.ImageIndex=CaxStopImageIndex;
				base.Status = CommonFunc.ServiceStatus.Stop;
				base.SetStatus();
				this.statusBarPanel1.Text = this.StrServerNotStart;
				this.ReceiveLog.Log(SysPos.receive,this.StrServerNotStart + " 错误信息：" + exp.Message,"-4101");
				return CommonFunc.RetWrong;
			}

			//加载XML
			xmlDoc=new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities named in the
			// reply.
			xmlDoc.XmlResolver = null;
			try
			{
				xmlDoc.LoadXml(result);
			}
			catch
			{
				lbstatuspic.ImageIndex=CaxStopImageIndex;
				base.Status = CommonFunc.ServiceStatus.Stop;
				base.SetStatus();
				this.statusBarPanel1.Text = this.StrStartErro;
				this.ReceiveLog.Log(SysPos.receive, this.StrStartErro,"-4102");
				return CommonFunc.RetWrong;
			}
			
			//拆分字段
			rootList=xmlDoc.ChildNodes;
			// Only children of top-level nodes are searched for err_no; the first err_no found
			// decides, "0" being success and any other value a registration failure.
			foreach(XmlNode parentObj in rootList)
			{
				childList =parentObj.ChildNodes;
				foreach(XmlNode childObj in childList)
				{
					if(childObj.Name=="err_no"&&childObj.InnerText=="0")
					{
						ReturnInt = CommonFunc.RetRight;
						return ReturnInt;
					}
					else if(childObj.Name == "err_no" && childObj.InnerText !="0")
					{
						//注册错误关闭服务
						this.EndService();
						lbstatuspic.ImageIndex=CaxStopImageIndex;
						base.Status = CommonFunc.ServiceStatus.Stop;
						base.SetStatus();
						this.statusBarPanel1.Text = this.StrStartFailReg;
						this.ReceiveLog.Log(SysPos.receive, this.StrStartFailReg,"-4103"); 
						return CommonFunc.RetWrong;
					}
				}
            }
            // A reply with no err_no element at that depth counts as success.
            return CommonFunc.RetRight;
		}

		//启动Tomcat
		private void StartService()
		{
			Process POPProcess=new Process();
			// Started by bare file name, so it is found relative to the current directory or on
			// the path; its only argument is the transmit port.
			POPProcess.StartInfo.FileName="eport-mbox.exe";
			POPProcess.StartInfo.Arguments=ph.TransmitPort.ToString();
			POPProcess.StartInfo.UseShellExecute=false;
			// Output is not redirected: nothing reads it, and a full pipe would stop the service.
			POPProcess.StartInfo.RedirectStandardOutput=false;
			POPProcess.StartInfo.CreateNoWindow=true;
			POPProcess.Start();
			// Close only releases this Process object; the started program keeps running and is
			// later stopped through CloseService or killed by name.
			POPProcess.Close();
		}
		//结束服务
		private int EndService()
		{
			//错误代码
			int ReturnInt=1;
			// Same close-then-kill steps as EndInit, without the warning boxes; every path returns
			// 0, so callers cannot tell the outcomes apart.
			int CloseReturn=0;

			//测试Tomcat状态
			ReturnInt=TestServiceStatus();
			if(ReturnInt==CommonFunc.RetRight)
			{
				CloseReturn=CloseService();
			}

			//如果关闭返回值为失败,Kill掉Tomcat的进程
			if(CloseReturn==1)
			{
				try
				{
					Process[] tomcatProcess=System.Diagnostics.Process.GetProcessesByName("java");
					for(int i=0;i<tomcatProcess.Length;i++)
					{
						if(tomcatProcess[i].MainModule.FileName.IndexOf("jre\\bin\\java.exe")>=0)
						{
							tomcatProcess[i].Kill();
						}
					}
				}
				catch
				{
					return 0;
				}
				try
				{
					Process[] POPProcess=System.Diagnostics.Process.GetProcessesByName("eport-mbox");
					foreach(Process p in POPProcess)
					{
						p.Kill();
					}
				}
				catch
				{
					return 0;
				}
			}
			return 0;
		}
		//关闭服务
		private int CloseService()
		{
			//创建HTTP请求操作
			HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create("http://127.0.0.1:"+ph.TransmitPort+"/ReceiveData/mbox/ExitServle?key=YOUR_EXIT_KEY");

			//关闭Http的保持连接
			request.KeepAlive=false;

			string retString=string.Empty;

			try
			{
				//测试请求
				HttpWebResponse response=(HttpWebResponse)request.GetResponse();
				Stream ss=response.GetResponseStream();
				StreamReader sr=new StreamReader(ss);
				char[] bo=new char[21];
				// Only the first 20 characters of the reply are read, which is enough to compare
				// with "WRONG_KEY".
				int readcount=sr.Read(bo,0,20);
				retString=new string(bo,0,readcount);
				ss.Close();
				sr.Close();
				response.Close();
			}
			catch
			{
				this.ReceiveLog.Log(SysPos.receive,"关闭服务异常","-2101");
				return 1;
			}
			// The exit request counts as failed when it throws or when the reply is "WRONG_KEY";
			// either returns 1, which makes the callers kill the processes.
			if(retString=="WRONG_KEY")
			{
				this.ReceiveLog.Log(SysPos.receive,"关闭服务出错","-2102");
				return 1;
			}
			return 0;

		}


		//检查Tomcat服务进程
		private void CheckTomcatTimer_Tick(object sender, System.EventArgs e)
		{
			// The counter starts at 0 on every tick, so the restart limit applies per tick, not
			// over the life of the service.
			int restartCount=0;
			//如果有操作则停止操作，否则匹配轮询
			if(base.Status==CommonFunc.ServiceStatus.Busy)
			{
				// Each tick makes up to Tomcat_MaxReStarCount restart attempts, giving the
				// service a second to start before testing again.
				while(restartCount<this.Tomcat_MaxReStarCount)
				{
					int ReturnInt=TestServiceStatus();
					if(ReturnInt==CommonFunc.RetWrong)
					{
						//启动Tomcat
						StartService();
						restartCount++;
						// This Windows Forms timer ticks on the UI thread, so these one-second
						// waits hold the form for up to about five seconds per tick.
						System.Threading.Thread.Sleep(1000);
					}
					else
					{
						break;
					}
				}
				// Reached only when every attempt in this tick failed, the last start included. The
				// whole service is then stopped.
				if(restartCount==this.Tomcat_MaxReStarCount && TestServiceStatus()==CommonFunc.RetWrong)
				{
					base.Stop();
				}
			}
		}

		//测试服务状态
		private int TestServiceStatus()
		{
            // The local service counts as running when its WSDL page at this URL answers over
            // HTTP.
            string requestString = "http://127.0.0.1:" + ph.TransmitPort.ToString() + "/ReceiveData/services/ReveiveDataService?wsdl";
			
			//创建HTTP请求操作
            HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(requestString);

			//关闭Http的保持连接
			request.KeepAlive=false;

			try
			{
				//测试请求
				HttpWebResponse response=(HttpWebResponse)request.GetResponse();
				response.Close();
			}
			catch
			{
				// GetResponse throws for connection errors and for error status codes alike, so
				// both count as not running.
				if(this.ReceiveLog!=null)
				{
					this.ReceiveLog.Log(SysPos.receive,"本地服务未启动","-2201");
				}
				return CommonFunc.RetWrong;

			}
			return CommonFunc.RetRight;
		}

		#endregion
		#region 主动获取相关处理函数

		/// <summary>
		/// 清空队列,触发动作
		/// </summary>
		private void ActiveGet()
		{
			//错误代码
			int RetValue=CommonFunc.RetWrong;

			//接收服务运行，紧急获取不可用
			if(thread[11]!=null&&thread[11].IsAlive)
			{
				// Slot 11 alive means normal receiving is on, and active get must not run
				// alongside it.
				MessageBox.Show("请先停止接收服务！");
				return;
			}

			//接收服务为停止状态，启动
			if(thread[11]==null)
			{
				// When normal receiving was never started, the configuration and environment are
				// loaded here; when slot 11 holds a finished thread, the earlier start's settings
				// are reused.
				RetValue=this.Start_Child_Before();
				if(RetValue==CommonFunc.RetWrong)
				{
					return;
				}
			}

			//清空队列
			lbTotal.Text = "0";
			lbSuccess.Text = "0";
			lbFail.Text = "0";

			this.Clear();

			//不响应事件
			tbAdd.Enabled=false;
			// Both start and active get stay disabled until ActiveGetFile re-enables them on the
			// UI thread at its end.
			tbActive.Enabled=false;

			//修改状态栏工作状态
			this.statusBarPanel1.Text = this.StrSystem+this.StrActiveRecFile;
			
			//通知探测线程主动获取
			thread[12]=new Thread(new ThreadStart(this.ActiveGetFileThread));
			// Slot 12 is the one EndInit aborts on shutdown.
			thread[12].Start();
		}
		//主动获取线程函数
		private void ActiveGetFileThread()
		{
			this.ActiveGetFile();
		}

		/// <summary>
		/// 主动获取函数
		/// </summary>
		private void ActiveGetFile()
		{
			//错误代码
			int RetValue=CommonFunc.RetWrong;

			//列表项
			ListViewItem tempItem;
			
			//查询文件列表
			string[] retFiles=null;
			
			//处理日志
			try
			{
				//查询主动获取的文件
				RetValue=QueryFile(out retFiles);
				// RetRight with a null list means the query worked but nothing was returned; that
				// case only sets the status text below.
				if(RetValue==CommonFunc.RetRight&&retFiles!=null)
				{
					ShowOnUI(delegate
					{
						//计数查询到的文件
						this.lbTotal.Text=(Convert.ToInt32(this.lbTotal.Text.Trim())+retFiles.Length).ToString();

						lbstatuspic.ImageIndex = CaxStartImageIndex;
					});
					// Files are fetched and confirmed one per request, so one failure does not
					// stop the rest of the list.
					foreach(string retFile in retFiles)
					{
						// Declared for each file, since the list updates run later on the UI thread.
						//获取是successfiles和path
						string retStr=string.Empty;
						string retSucFiles,retSucPath;
						//定义将要获取的文件为数组
						string[] fetchFiles=new string[1];
						fetchFiles[0]=retFile;
						// FetchFile returns "0" on success and a readable error text otherwise,
						// which becomes the reason column in the failure list.
						retStr=FetchFile(fetchFiles,out retSucFiles,out retSucPath);
						if(retStr!="0")
						{
							// Counter and list updates are marshalled to the UI thread; the short
							// sleep after each failure spaces out the next request.
							ShowOnUI(delegate
							{
								this.buttonFail.ImageIndex=FailWaringImageIndex;
								//计数
								lock(lbFail)
								{
									lbFail.Text=(Convert.ToInt32(lbFail.Text.Trim())+1).ToString();
								}
								//定义接收的失败文件列表
								string[] lsFail=new string[3];
								//显示在列表中
								lsFail[0]=retFile;
								lsFail[1]=retStr;
								lsFail[2]=System.DateTime.Now.ToString(CommonFunc.TimeMat);
								tempItem=new ListViewItem(lsFail);
								this.lvFail.Items.Add(tempItem);
							});
							//暂停
							Thread.Sleep(100);

						}
						else //接收文件成功
						{
							//确认报文并获取错误返回信息
							retStr=ConfirmFile(retSucFiles);
							// Only a confirm reply of exactly "0" counts as success; any other
							// text, including "确认报文异常", is shown as the failure reason.
							if(retStr=="0")
							{
								ShowOnUI(delegate
								{
									//计数
									lbSuccess.Text=(Convert.ToInt32(lbSuccess.Text.Trim())+1).ToString();
									//定义一个部分信息数组
									string[] lsSuccess=new string[2];
									//用于显示的数组
									lsSuccess[0]=retSucPath;
									lsSuccess[1]=System.DateTime.Now.ToString(CommonFunc.TimeMat);
									tempItem=new ListViewItem(lsSuccess);
									this.lvSuc.Items.Add(tempItem);
								});
							}
							else //存在失败可能，确认文件不成功
							{
								ShowOnUI(delegate
								{
									this.buttonFail.ImageIndex=FailWaringImageIndex;
									//计数
									lock(lbFail)
									{
										lbFail.Text=(Convert.ToInt32(lbFail.Text.Trim())+1).ToString();
									}
								});
								//删除文件：确认失败的文件会再次获取，删除已保存的本地文件
								if(System.IO.File.Exists(retSucPath))
								{
									System.IO.File.Delete(retSucPath);
								}
								ShowOnUI(delegate
								{
									//定义接收的失败文件列表
									string[] lsFail=new string[3];
									//显示在列表中
									lsFail[0]=retFile;
									lsFail[1]=retStr;
									lsFail[2]=System.DateTime.Now.ToString(CommonFunc.TimeMat);
									tempItem=new ListViewItem(lsFail);
									this.lvFail.Items.Add(tempItem);
								});
							}
						}
									
					}
				}
				else
				{
					// A failed query and an empty result both end here; only the empty result
					// shows the no-receipt text.
					if(RetValue==CommonFunc.RetRight&&retFiles==null)
					{
						ShowOnUI(delegate
						{
							//状态栏显示无回执
							this.statusBarPanel1.Text=this.StrSystem+SystemStatus + this.StrQueryErro;
						});
					}

					//判断不符线程停止
					Thread.Sleep(100);
				}
				
			}
			catch(Exception exp)
			{
				//错误日志
				this.ReceiveLog.Log(SysPos.receive,"主动获取主流程控制异常，错误信息：" + exp.Message,"-0103");
			}
			// Runs after success, failure or a caught exception alike, restoring the idle status
			// and both buttons.
			ShowOnUI(delegate
			{
				//如果主动获取异常，则将探测线程设置为停止状态
				lbstatuspic.ImageIndex = CaxStopImageIndex;
				//恢复状态线程
				SystemStatus = StrSpaceStatus;
				this.statusBarPanel1.Text = this.StrSystem+SystemStatus;
				this.tbActive.Enabled=true;
				this.tbAdd.Enabled=true;
			});
			// thread[12] is this thread itself, so the method ends by aborting its own thread.
			thread[12].Abort();


		}

		/// <summary>
		/// 提供给主动获取方法检测远端服务器有无需要获取的文件
		/// </summary>
		/// <param name="files">查询到的文件名称数组</param>
		/// <returns></returns>
		private int QueryFile(out string[] files)
		{
			//输出变量
			files = null;
			
			//获取服务对象
			DXPApp.Service WebProxy = new DXPApp.Service();
			DXPQueryRequest queryRequest = new DXPQueryRequest();
			// The query uses the plain SendId, while fetch and confirm send "SendId||IcCode".
			queryRequest.dxp_appid = PropHelper.GetInstance().GetProperty(ConfigConstants.SendId);

			DXPQueryResponse queryResponse;
			try
			{
				queryResponse = WebProxy.queryData(queryRequest);
			}
			catch(Exception exp)
			{
				this.ReceiveLog.Log(SysPos.receive,"主动获取,查询报文异常，错误信息：" + exp.Message,"-6301");
				return CommonFunc.RetWrong;
			}

			// files keeps its null default when the reply has no names; the method still returns
			// RetRight.
			if(queryResponse.file_name!=null)
			{
				files = queryResponse.file_name;
			}
			return CommonFunc.RetRight;

		}

		/// <summary>
		/// 负责主动获取指定文件
		/// </summary>
		/// <param name="files">要获取的文件名称列表</param>
		/// <param name="fileSucNames">主动获取成功的文件名列表</param>
		/// <param name="fileSucPath">主动获取成功的文件路径列表</param>
		/// <returns></returns>
		private string FetchFile(string[] files,out string  fileSucNames, out string fileSucPath)
		{
			//初始化输出路径为“”
			fileSucNames="";
			fileSucPath="";

			//初始化本地变量
			string retString=string.Empty;
			string logInfo = string.Empty;
			int RetValue = CommonFunc.RetWrong;

			//实例化服务对象
			DXPApp.Service WebProxy = new DXPApp.Service ();
			DXPFetchRequest fetchRequest = new DXPFetchRequest();
			
			//添加请求报文内容
			fetchRequest.dxp_appid = PropHelper.GetInstance().GetProperty(ConfigConstants.SendId) + this.SplitIdIc + CommonFunc.IcCode;
			// FetchFile always receives a one-element array from ActiveGetFile, but the request
			// carries the whole array.
			fetchRequest.file_name = files;
			fetchRequest.random = "123";
			fetchRequest.hash_sign = "123";
			fetchRequest.sign_type="0";

			//连接进行签名计算的字符串,连接文件名
			string	verifySignString=string.Empty;
			// The signed text is the file names joined with no separator, so ["a", "b"] is signed
			// as "ab".
			foreach(string tstr in files)
			{
				verifySignString+=tstr;
			}
				
			//签名子串
			fetchRequest.sign_type=ph.SignType.ToString();
			byte[] SignData = null;
			// Signing uses the shared CommonFunc.SignSemaphore lock. A nonzero return or an
			// exception ends the fetch with a readable reason; otherwise hash_sign holds the
			// signature in PEM-style base64, and sign_size holds that text's length.
			if(ph.SignType == (int)ConfigInfo.EnumSignType.Yes)
			{
				lock (CommonFunc.SignSemaphore)
				{
					try 
					{
						RetValue=SpSecureAPI.SignData(verifySignString, out SignData);
						if(RetValue == 0)
						{
							//对获取的字符串进行进一步处理
							string hashsign = System.Text.Encoding.Default.GetString(DXPApp.base64.EncodePEM(SignData));
							fetchRequest.hash_sign =hashsign;
							fetchRequest.sign_size=hashsign.Length.ToString();
						}
						else
						{
							retString="签名失败("+RetValue.ToString()+")";
							ReceiveLog.Log(SysPos.receive, "主动获取,获取报文,"+retString+"-" + verifySignString,"-1301");
							return retString;
						}
					}
					catch(Exception exp)
					{
						retString="签名异常";
						ReceiveLog.Log(SysPos.receive, "主动获取,获取报文,"+retString+"-" + verifySignString + ",错误信息：" + exp.Message,"-1302");
						return retString;
					}
				}
			}

			//获取交换文件对象
			DXPFetchResponse fetchResponse;

			try
			{
				//返回不为0时对返回文件进行处理
				fetchResponse = WebProxy.fetchData(fetchRequest);
				// Reading the first entry's data makes an empty or missing dxp_fetch throw here,
				// so that case is reported as a fetch exception.
				int temptest = fetchResponse.dxp_fetch[0].dxp_data.Length;
			}
			catch(Exception exp)
			{
				retString="获取报文异常";
				ReceiveLog.Log(SysPos.receive, "主动获取,获取报文异常-"+ verifySignString + ",错误信息：" + exp.Message,"-6401");
				return retString;
			}

			//无错误则获取推送文件
			if( fetchResponse.err_no != "0")	
			{
				int errTag = 0;
				// A non-"0" err_no is turned into a readable message and log code by
				// ShowWebServiceRetErr; that message is the return value.
				string retErrValue = this.ShowWebServiceRetErr( fetchResponse.err_no ,out errTag);

				logInfo = "主动获取," + retErrValue;

				ReceiveLog.Log( SysPos.receive, logInfo, errTag.ToString() );

				return retErrValue;
			}

			//进行返回报文的验证签名
			if(ph.VerifySignFlag==(int)ConfigInfo.EnumVerifySignFlag.Yes)
			{
				string verifySignatureString= String.Empty;
				foreach(DXP_FetchInfo  fetchInfo in fetchResponse.dxp_fetch)
				{
					// The verified text is, for each entry in order, its file name, sender id,
					// first receiver id, service id, hash sign and data, all joined with no
					// separators.
					verifySignatureString+= fetchInfo.dxp_datahead.file_name +
											fetchInfo.dxp_datahead.sender_id +
											fetchInfo.dxp_datahead.receiver_id[0] +
											fetchInfo.dxp_datahead.service_id +
											fetchInfo.dxp_datahead.hash_sign +
											fetchInfo.dxp_data;
				}

				// 对返回报文验签
				lock (CommonFunc.SignSemaphore)
				{
					// Verification runs under the same lock as signing; any result other than "0"
					// rejects the whole reply before anything is saved.
					retString=Tool.VerifySignData(verifySignatureString, fetchResponse.dxp_sign, ph.CertDir);
					if(retString !="0")
					{
						ReceiveLog.Log(SysPos.receive,"主动获取,获取报文,验签失败("+retString+")-" + verifySignString ,"-1401");
						retString="验签失败("+retString+")";
						return retString;
					}
				}
			}

			foreach(DXP_FetchInfo fetchInfo in fetchResponse.dxp_fetch)
			{
				//根据接收服务器配置进行报文处理函数
				retString=this.SaveFile(fetchInfo.dxp_data,fetchInfo.dxp_datahead.file_name,fetchInfo.dxp_datahead.sender_id,"m",fetchInfo.dxp_datahead.receiver_id[0]);

				//回收垃圾
				System.GC.Collect(System.GC.MaxGeneration);

				// Entries are saved with type "m", so a file name at the start of the data
				// replaces the header name; failed saves are skipped.
				if(retString != "-1")
				{
					fileSucNames = fileSucNames + SplitRecFileName+fetchInfo.dxp_datahead.file_name;
					fileSucPath = fileSucPath + SplitRecFileName + retString;
				}
			}

			//回收垃圾
			System.GC.Collect(System.GC.MaxGeneration);

			// The call fails only when no entry was saved; partly saved replies still return "0".
			if(fileSucNames == "")
			{
				this.ReceiveLog.Log(SysPos.receive,"主动获取,获取报文失败-" + verifySignString,"-6402");
				return "获取报文失败";
			}
			// Each name was added with a leading comma, so ",a,b" becomes "a,b" once the first
			// character is dropped.
			fileSucNames = fileSucNames.Substring(1);
			if(fileSucPath != "")
			{
				fileSucPath = fileSucPath.Substring(1);
			}
			return "0";
		}
		/// <summary>
		/// 回执函数
		/// </summary>
		/// <param name="fileNames">要回执的文件名称</param>
		/// <returns></returns>
		private string ConfirmFile(string fileNames)
		{
			//初始化本地变量
			string retString=string.Empty;
			int RetValue = CommonFunc.RetWrong;

			//实例化服务对象
			DXPApp.Service WebProxy = new DXPApp.Service();
			DXPConfirmRequest confirmRequest=new DXPConfirmRequest();
			
			//添加请求报文内容
			confirmRequest.dxp_appid = PropHelper.GetInstance().GetProperty(ConfigConstants.SendId) + this.SplitIdIc + CommonFunc.IcCode;
			confirmRequest.rec_flag = ph.RecFlag.ToString();
			// Splits the comma-joined names from FetchFile back into an array; the signature below
			// covers the joined string as given.
			confirmRequest.file_name = fileNames.Split(Convert.ToChar(this.SplitRecFileName));

			byte[] SignData = null;
			//sign
			if(ph.SignType == (int)ConfigInfo.EnumSignType.Yes)
			{
				lock (CommonFunc.SignSemaphore)
				{
					try 
					{
						// Same signing steps as FetchFile, but over the comma-joined names.
						RetValue=SpSecureAPI.SignData(fileNames, out SignData);
						if(RetValue == 0)
						{
							//对获取的字符串进行进一步处理
							string hashsign = System.Text.Encoding.Default.GetString(DXPApp.base64.EncodePEM(SignData));
							confirmRequest.hash_sign =hashsign;
							confirmRequest.sign_size=hashsign.Length.ToString();
						}
						else
						{
							retString="签名失败("+RetValue.ToString()+")";
							ReceiveLog.Log(SysPos.receive, "主动获取,确认报文,"+retString+"-" + fileNames,"-1301");
							return retString;
						}
					}
					catch(Exception exp)
					{
						retString="签名异常";
						ReceiveLog.Log(SysPos.receive, "主动获取,确认报文，"+retString+"-" + fileNames + ",错误信息：" + exp.Message,"-1302");
						return retString;
					}
				}
			}
			
			//确认文件交换，并且进行错误度分类处理
			string confirmResponse;
			try
			{
				confirmResponse = WebProxy.confirmData(confirmRequest);
			}
			catch(Exception exp)
			{
				ReceiveLog.Log(SysPos.receive,"主动获取，确认报文异常-" + fileNames+", 错误信息：" + exp.Message,"-6501");
				return "确认报文异常";
			}

			// The service's reply is returned unchanged; the caller treats "0" as success.
			return confirmResponse;
		}

		/// <summary>
		/// 根据错误类型给出详细的错误信息
		/// </summary>
		/// <param name="response"></param>
		/// <returns></returns>
		private string ShowWebServiceRetErr(string response, out int errCode)
		{
			errCode = 0;
			string retErrValue = "";
            // Maps err_no "1" to "15" onto log codes -6201 to -6215, so "3" gives -6203 and the
            // signature-check message; any other value gives -6216.
            switch (response)
			{
				case "1":
					errCode = -6201;
					retErrValue ="发送方ID非法";
					break;

				case "2":
					errCode = -6202;
					retErrValue ="发送方ID与IP不匹配";
					break;

				case "3":
					errCode = -6203;
					retErrValue ="验签不通过";
					break;

				case "4":
					errCode = -6204;
					retErrValue ="用户欠费";
					break;

				case "5":
					errCode  = -6205;
					retErrValue ="用户被禁用";
					break;

				case "6":
					errCode = -6206;
					retErrValue ="接收者ID非法";
					break;

				case "7":
					errCode = -6207;
					retErrValue ="接受者ID非法";
					break;

				case "8":
					errCode = -6208;
					retErrValue ="发送接收者不在同一节点下";
					break;

				case "9":
					errCode =-6209;
					retErrValue ="文件名不存在";
					break;

				case "10":
					errCode = -6210;
					retErrValue ="验证系统ID出错";
					break;

				case "11":
					errCode = -6211;
					retErrValue ="发送数据长度超长";
					break;

				case "12":
					errCode = -6212;
					retErrValue ="服务不存在";
					break;

				case "13":
					errCode = -6213;
					retErrValue ="报文内容长度为空";
					break;

				case "14":
					errCode = -6214;
					retErrValue ="报文类型长度超长";
					break;

				case "15":
					errCode = -6215;
					retErrValue ="服务类型错误";
					break;

				default:
					errCode = -6216;
					retErrValue ="未知错误";
					break;
			}
			return retErrValue;
		}
		#endregion

		#region 成功失败选项卡响应事件
		//选择成功选项卡时应当在失败选项卡上显示
		private void buttonSuc_Click(object sender, System.EventArgs e)
		{
			// The selected button is drawn dark green and the other black, and its list is brought
			// to the front over the other list, which shares its bounds.
			this.buttonSuc.ForeColor=System.Drawing.Color.DarkGreen;
			this.buttonFail.ForeColor=System.Drawing.Color.Black;
			//显示在成功匹配区
			this.lvSuc.BringToFront();
		}
		//选择失败选项卡时应当在成功选项卡上显示
		private void buttonFail_Click(object sender, System.EventArgs e)
		{
			// Mirror of buttonSuc_Click. It leaves the warning image on buttonFail, which only
			// Clear removes.
			this.buttonSuc.ForeColor=System.Drawing.Color.Black;
			this.buttonFail.ForeColor=System.Drawing.Color.DarkGreen;
			//显示在失败匹配区
			this.lvFail.BringToFront();
		}
		#endregion
	}
}
