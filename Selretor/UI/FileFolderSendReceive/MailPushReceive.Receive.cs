/*
 * Handles at most one queued push file per call. It picks and marks a name in FileHt under
 * SemaphoreFile, runs DealMessage on the file's text, counts and lists the result on the UI
 * thread, then deletes the file or moves it into FailDir. With nothing queued, it clears
 * ExistFiles and sleeps one scan interval. The FileHt entry is removed at the end, whatever
 * happened.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Selretor.Framework;

namespace Selretor.UI.FileFolderSendReceive
{
	public partial class MailPushReceive
	{
		/// <summary>
		/// 处理一个推送到临时目录的文件：保存成功删除临时文件，失败移入失败目录
		/// </summary>
		private int ReceivePushFile()
		{
			string fileName;
			lock(this.SemaphoreFile)
			{
				fileName = FileHt.Select(0);
				if(fileName != string.Empty)
				{
					FileHt.Update(fileName,1);
				}
			}

			//队列中没有文件，等待下一轮扫描
			if(fileName == string.Empty)
			{
				lock(this.SignalExitFile)
				{
					this.ExistFiles = 0;
				}
				// Thread.Sleep takes milliseconds. Convert.ToInt32 rounds a fractional product to
				// the nearest even integer, so 2.5 gives 2.
				Thread.Sleep(Convert.ToInt32(CommonFunc.TimerIntervalBase * ph.ReceiveSearchMin));
				return CommonFunc.RetRight;
			}

			string retFileName = string.Empty;
			int RetValue;
			try
			{
				RetValue = DealMessage(File.ReadAllText(fileName), out retFileName);
			}
			catch(Exception exp)
			{
				ReceiveLog.Log(SysPos.receive, "处理接收文件异常-" + fileName + " 错误信息：" + exp.Message, "-7409");
				RetValue = CommonFunc.RetWrong;
			}

			//计数按处理结果，界面线程稍后执行
			int counted = RetValue;
			ShowOnUI(delegate
			{
				lock(this.SignalExitFile)
				{
					lbTotal.Text = (Convert.ToInt32(lbTotal.Text.Trim())+1).ToString();
					if(counted == CommonFunc.RetRight)
					{
						lbSuccess.Text = (Convert.ToInt32(lbSuccess.Text.Trim())+1).ToString();
					}
					else
					{
						lbFail.Text = (Convert.ToInt32(lbFail.Text.Trim())+1).ToString();
					}
				}
			});

			try
			{
				if(RetValue == CommonFunc.RetRight)
				{
					ShowOnUI(delegate
					{
						lock(lvSuc)
						{
							if(lvSuc.Items.Count > CommonFunc.MaxRowsListViewShow)
							{
								ResetView(lvSuc);
							}
							lvSuc.Items.Add(new ListViewItem(new string[] {retFileName, DateTime.Now.ToString(CommonFunc.TimeMat)}));
						}
					});
					File.Delete(fileName);
				}
				else
				{
					string reason = retFileName == RecIdErro ? "报文id不符" : "报文处理失败";
					ShowOnUI(delegate
					{
						this.buttonFail.ImageIndex = FailWaringImageIndex;
						lock(lvFail)
						{
							if(lvFail.Items.Count > CommonFunc.MaxRowsListViewShow)
							{
								ResetView(lvFail);
							}
							lvFail.Items.Add(new ListViewItem(new string[] {fileName, reason, DateTime.Now.ToString(CommonFunc.TimeMat)}));
						}
					});
					// FailDir is joined by plain concatenation, so it must end with a separator. A
					// same-named file is deleted first because File.Move throws when the target
					// exists.
					string failFile = FailDir + Path.GetFileName(fileName);
					if(File.Exists(failFile))
					{
						File.Delete(failFile);
					}
					File.Move(fileName, failFile);
				}
			}
			catch(Exception exp)
			{
				ReceiveLog.Log(SysPos.receive, "显示或移动接收文件异常-" + fileName + " 错误信息：" + exp.Message, "-7410");
				RetValue = CommonFunc.RetWrong;
			}

			lock(this.SemaphoreFile)
			{
				FileHt.Delete(fileName,1);
			}
			return RetValue;
		}
	}
}
