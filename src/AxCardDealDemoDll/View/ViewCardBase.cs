/*
 * A Windows Forms view that owns a card reader, polls it for cards on a timer and wraps the
 * reader's M1, ISO 14443, PSAM, device-buffer and formatting calls so that each result is logged
 * through Disp. Create opens the reader, starts the timer and sets AutoRequest, and each tick then
 * requests a card, fires NewCard when the physical number changes, and shows it in the status
 * strip. M1_Auth records the sector in LastAuthSect, and every later block operation turns its 0–3
 * index into an absolute block from that sector, so authentication must come first. BeginOp and
 * EndOp bracket an operation to show its elapsed milliseconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using FlashForms;

using AxCardDealDemoDll.Dll;

namespace AxCardDealDemoDll.View
{
	public class ViewCardBase : ViewBase, ICardView
	{
		//*****************************************************************
		// 控件
		//*****************************************************************

		private StatusStrip statusStrip1;
		/// <summary>
		/// Shows the current card as decimal, hex and card type, and is blanked when a request
		/// fails.
		/// </summary>
		private ToolStripStatusLabel toolStripStatusCardno;
		private Timer timer1;
		private System.ComponentModel.IContainer components;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private ToolStripStatusLabel toolStripStatusLabel2;
		/// <summary>
		/// Written only by EndOp with the elapsed milliseconds.
		/// </summary>
		private ToolStripStatusLabel toolStripStatusLabelTime;
		private ToolStripStatusLabel toolStripStatusLabel3;
		/// <summary>
		/// Reads "正常" while the reader is open and is blanked when a request times out and the
		/// reader is closed.
		/// </summary>
		private ToolStripStatusLabel toolStripStatusLabelReader;

		public ViewCardBase()
		{
			InitializeComponent();
		}

		//*****************************************************************
		// 角色
		//*****************************************************************
		// 初始化
		public void Create()
		{
			ICardDealReader pICardDealReader = new AxCardDealReader();

			if (pICardDealReader.Open() == false)
			{
				// Thrown before Reader is assigned and before the timer starts, so a failed Create
				// leaves polling off.
				throw new Exception("请插入发卡器");
			}
			Reader = pICardDealReader;

			// No Interval is set in InitializeComponent, so the Windows Forms default of 100 ms
			// applies.
			timer1.Start();
			AutoRequest = true;
		}

		// 卡信息
		public ICardDealReader Reader
		{
			get;
			set;
		}

		/// <summary>
		/// Returns the same object as Reader, which stays null until Create succeeds or a caller
		/// assigns it.
		/// </summary>
		public ICardDealReader GetReader()
		{
			return Reader;
		}

        /// <summary>
        /// Stops polling before closing the reader. Reader and AutoRequest keep their values, so
        /// restarting the timer would resume polling on a closed reader, which the tick then
        /// reopens.
        /// </summary>
        public virtual void Close()
        {
            timer1.Stop();
            if (Reader != null)
            {
                Reader.Close();
            }
            
        }

		/// <summary>
		/// Designer layout: the status strip holds, from left to right, the reader state, the
		/// physical card number and the elapsed time, each after a caption label.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabelReader = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusCardno = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabelTime = new System.Windows.Forms.ToolStripStatusLabel();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel3,
            this.toolStripStatusLabelReader,
            this.toolStripStatusLabel1,
            this.toolStripStatusCardno,
            this.toolStripStatusLabel2,
            this.toolStripStatusLabelTime});
			this.statusStrip1.Location = new System.Drawing.Point(0, 375);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(784, 25);
			this.statusStrip1.TabIndex = 0;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripStatusLabel3
			// 
			this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
			this.toolStripStatusLabel3.Size = new System.Drawing.Size(55, 20);
			this.toolStripStatusLabel3.Text = "读卡器 : ";
			// 
			// toolStripStatusLabelReader
			// 
			this.toolStripStatusLabelReader.AutoSize = false;
			this.toolStripStatusLabelReader.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
			this.toolStripStatusLabelReader.Name = "toolStripStatusLabelReader";
			this.toolStripStatusLabelReader.Size = new System.Drawing.Size(131, 20);
			this.toolStripStatusLabelReader.Text = "正常";
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(67, 20);
			this.toolStripStatusLabel1.Text = "物理卡号 : ";
			// 
			// toolStripStatusCardno
			// 
			this.toolStripStatusCardno.AutoSize = false;
			this.toolStripStatusCardno.Name = "toolStripStatusCardno";
			this.toolStripStatusCardno.Size = new System.Drawing.Size(300, 20);
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(67, 20);
			this.toolStripStatusLabel2.Text = "操作耗时 : ";
			// 
			// toolStripStatusLabelTime
			// 
			this.toolStripStatusLabelTime.AutoSize = false;
			this.toolStripStatusLabelTime.Name = "toolStripStatusLabelTime";
			this.toolStripStatusLabelTime.Size = new System.Drawing.Size(131, 20);
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// ViewCardBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.Controls.Add(this.statusStrip1);
			this.Name = "ViewCardBase";
			this.Size = new System.Drawing.Size(784, 400);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		//*****************************************************************
		// 窗口任务
		//*****************************************************************

		// 物理卡号
		public ulong phyNoCur { get; set; }
		/// <summary>
		/// Early returns for a missing reader, AutoRequest off or a failed reopen leave the timer
		/// running, so the next tick tries again.
		/// </summary>
		public void timer1_Tick(object sender, EventArgs e)
		{
			RETURNCODE result;
			byte cardtype;
			UInt64 phyno;

			if (Reader == null)
			{
				return;
			}

			if (!AutoRequest)
			{
				return;
			}

			// 检测读卡器
			if (!Reader.IsOpen())
			{
				// Reopens a reader that a timeout closed on an earlier tick and restores the "正常"
				// label on success.
				if (!Reader.Open())
				{
					return;
				}
				else
				{
					toolStripStatusLabelReader.Text = "正常";
				}
			}


			// 开始询卡
			timer1.Stop();

			// The timer was stopped just above so that no tick is queued while RequestCard runs,
			// and it is restarted at the end.
			result = Reader.RequestCard(out cardtype, out phyno);

			if (result == RETURNCODE.RET_SUCESS)
			{
				// 卡号变化，触发新卡事件
				if (phyNoCur != phyno)
				{
					// NewCard fires only when the number differs from phyNoCur, so a card left on
					// the reader raises one event, not one per tick.
					if (NewCard != null)
					{
						NewCard(phyno);
					}

					phyNoCur = phyno;
				}
				
				// 显示卡号
				toolStripStatusCardno.Text = phyno.ToString() + "( 0x" + phyno.ToString("X") + "-" + cardtype.ToString() + " )";
			}
			else
			{
				// Clearing phyNoCur means the same card, once taken away and presented again,
				// counts as new and fires NewCard again.
				phyNoCur = 0;
				toolStripStatusCardno.Text = "";
				if (result == RETURNCODE.RET_TIMEOUT)
				{
					// Only a timeout closes the reader. Other failures, such as no card present,
					// keep it open.
					Reader.Close();
					toolStripStatusLabelReader.Text = "";
				}
			}

			// 继续询卡
			timer1.Start();
		}

		// 操作时间，毫秒单位
		// 读取时间差,开始动作时调用
		public void BeginOp()
		{
			// Environment.TickCount counts milliseconds since system start.
			begintick = Environment.TickCount;
		}

		public int begintick;
		// 计算时间差，结束时调用
		public void EndOp()
		{
			// Subtraction of the two ticks still gives the right difference after TickCount wraps
			// past int.MaxValue. Example: 42 ms formats as "      42ms", right-aligned in eight
			// characters.
			int got = Environment.TickCount - begintick;
			toolStripStatusLabelTime.Text = string.Format("{0,8}ms", got);
		}

		// 新卡至，新卡号回调函数
		public FuncNewCard NewCard;

		//*****************************************************************
		// 操作
		//*****************************************************************

		// 标记，表示请求卡片循环可用
		public bool AutoRequest = false;

		// 密钥认证，操作函数用此扇区
		public int LastAuthSect { get; set; }

		// 认证
		public RETURNCODE M1_Auth(int sectno, M1_AUTH_MODE mode, string key)
		{
			RETURNCODE result;
			// Stored before the call, so even a failed authentication changes the sector used by
			// later block operations.
			LastAuthSect = sectno;

			// The reader is given the sector's first block. Example: sector 2 passes block 8.
			result = Reader.M1_Auth(sectno * 4, new AuthParam(mode, key));

			StringBuilder str = new StringBuilder(100);
			str.AppendFormat("扇区{0,2}\t", sectno);
			if (mode == M1_AUTH_MODE.AUTHA)
			{
				str.Append("A密钥认证\t");
			}
			else
			{
				str.Append("B密钥认证\t");
			}
			str.AppendFormat("密钥:{0}\t结果:{1,2}\r\n", key, result);

			Disp(str.ToString());
			return result;
		}

		// 读块
		public RETURNCODE M1_ReadBlk(int blkindex, out string data)
		{
			RETURNCODE result;
			byte[] temp;
			// Example: LastAuthSect 2 and blkindex 3 give block 11.
			int blkno = LastAuthSect * 4 + blkindex;


			result = Reader.M1_ReadBlk(blkno, out temp);

			StringBuilder str = new StringBuilder(60);
			if (result == RETURNCODE.RET_SUCESS)
			{
				for (int i = 0; i < temp.Length; i++)
				{
					str.AppendFormat("{0:X2}", temp[i]);
				}

				// Block index 3 in each sector is the trailer, so its access bits are decoded and
				// appended after the hex data.
				if ((blkno % 4) == 3)
				{
					byte GeneralDataBlock0, GeneralDataBlock1, GeneralDataBlock2, SectorTrailerBlock;
					AxCardDealApi.M1_GetControl(temp, out GeneralDataBlock0, out GeneralDataBlock1, out GeneralDataBlock2, out SectorTrailerBlock);
					str.AppendFormat("\tCtrl:{0,1}{1,1}{2,1}{3,1}", GeneralDataBlock0, GeneralDataBlock1, GeneralDataBlock2, SectorTrailerBlock);
				}
			}
			else
			{
				str.AppendFormat("结果:{0,2}", result);
			}

			data = str.ToString();

			StringBuilder str2 = new StringBuilder(100);
			str2.AppendFormat("读块{0,2} : {1}\r\n", blkno, str);
			Disp(str2.ToString());
			return result;
		}

		// 写块
		public RETURNCODE M1_WriteBlk(int blkindex, string data)
		{
			RETURNCODE result;
			int blkno;
			byte[] tempbyte = new byte[16];


			// Example: LastAuthSect 0 and blkindex 0 give block 0, which returns success below
			// without writing.
			blkno = LastAuthSect * 4 + blkindex;

			if (blkno == 0)
			{
				return RETURNCODE.RET_SUCESS;	// 认证不允许，故区0返回成功
			}

			// data is parsed as hex into exactly 16 bytes, one block's size.
			AxCardDealApi.string2hex(data, tempbyte, 16);
			result = Reader.M1_WriteBlk(blkno, tempbyte);

			StringBuilder str = new StringBuilder(60);
			if (result == RETURNCODE.RET_SUCESS)
			{
				for (int i = 0; i < tempbyte.Length; i++)
				{
					str.AppendFormat("{0:X2}", tempbyte[i]);
				}
			}
			else
			{
				str.AppendFormat("结果:{0,2}", result);
			}

			data = str.ToString();

			StringBuilder str2 = new StringBuilder(100);
			str2.AppendFormat("写块{0,2} : {1}\r\n", blkno, str);
			Disp(str2.ToString());
			return result;
		}

		// 读值
		public RETURNCODE M1_ReadValue(int blkindex, out UInt32 value)
		{
			RETURNCODE result;
			int blkno = LastAuthSect * 4 + blkindex;


			result = Reader.M1_ReadValue(blkno, out value);

			if (result == RETURNCODE.RET_SUCESS)
			{
				Disp("读值\t" + value.ToString() + "\r\n");
			}
			else
			{
				Disp("读值\t" + result.ToString() + "\r\n");
			}
			return result;
		}

		// 写值
		public RETURNCODE M1_WriteValue(int blkindex, UInt32 value)
		{
			RETURNCODE result;
			int blkno = LastAuthSect * 4 + blkindex;


			result = Reader.M1_WriteValue(blkno, value);

			if (result == RETURNCODE.RET_SUCESS)
			{
				Disp("写值\t" + value.ToString() + "\r\n");
			}
			else
			{
				Disp("写值\t" + result.ToString() + "\r\n");
			}
			return result;
		}

		public RETURNCODE M1_CopyValue(int blkindex, int blkindexto)
		{
			RETURNCODE result;
			int blkno = LastAuthSect * 4 + blkindex;
			int blknoto = LastAuthSect * 4 + blkindexto;

			// The target block, blknoto, is passed before the source block, blkno.
			result = Reader.M1_Copy(blknoto, blkno);

			Disp("复制\t" + result.ToString() + "\r\n");
			return result;
		}

		public RETURNCODE M1_IncValue(int blkindex, UInt32 value)
		{
			RETURNCODE result;
			int blkno = LastAuthSect * 4 + blkindex;

			result = Reader.M1_Inc(blkno, value);

			Disp("加值\t" + result.ToString() + "\r\n");
			return result;
		}

		public RETURNCODE M1_DecValue(int blkindex, UInt32 value)
		{
			RETURNCODE result;
			int blkno = LastAuthSect * 4 + blkindex;

			result = Reader.M1_Dec(blkno, value);

			Disp("减值\t" + result.ToString() + "\r\n");
			return result;
		}

		//*****************************************************************
		// 自编功能
		//*****************************************************************

		// 复位
		public RETURNCODE iso14443_reset(out string outstr)
		{
			RETURNCODE result;
			StringBuilder str = new StringBuilder(512);
			byte[] temp = new byte[256];
			int outlen;

			// The reply is hex-encoded only for outlen bytes of the 256-byte buffer, and outstr is
			// empty on failure.
			result = Reader.iso14443_reset(temp, out outlen);
			if (result == RETURNCODE.RET_SUCESS)
			{
				for (int i = 0; i < outlen; i++)
				{
					str.Append(temp[i].ToString("X2"));
				}

				Disp("复位成功\t" + str + "\r\n");
			}
			else
			{
				Disp("复位失败\r\n");
			}

			outstr = str.ToString();
			return result;
		}

		/// <summary>
		/// Same reset as iso14443_reset but without any Disp output.
		/// </summary>
		public RETURNCODE iso14443_reset_silent(out string outstr)
		{
			RETURNCODE result;
			StringBuilder str = new StringBuilder(512);
			byte[] temp = new byte[256];
			int outlen;

			result = Reader.iso14443_reset(temp, out outlen);
			if (result == RETURNCODE.RET_SUCESS)
			{
				for (int i = 0; i < outlen; i++)
				{
					str.Append(temp[i].ToString("X2"));
				}
			}

			outstr = str.ToString();
			return result;
		}

		// 收发
		public RETURNCODE iso14443_transceive(string instr, out string outstr)
		{
			RETURNCODE result;
			byte[] in_temp = new byte[256];
			byte[] out_temp = new byte[256];
			int outlen;
			int inlen;

			outstr = "";
			// The length passed is half the hex string's character count. Example: "0084000008"
			// gives 5. Convert.ToByte throws an OverflowException for strings longer than 511
			// characters.
			inlen = AxCardDealApi.string2hex(instr, in_temp, Convert.ToByte(instr.Length / 2));
			result = Reader.iso14443_transceive(in_temp, inlen, out_temp, out outlen);
			if (result == RETURNCODE.RET_SUCESS)
			{
				StringBuilder disp = new StringBuilder(1024);
				disp.Append("发送 : ").Append(instr).Append("\r\n");
				disp.Append("接收 : ");
				for (int i = 0; i < outlen; i++)
				{
					disp.Append(out_temp[i].ToString("X2"));
				}
				// Takes only the last outlen*2 characters, so outstr holds just the reply hex
				// without the "发送" and "接收" prefixes. Example: a 3-byte reply yields 6 characters.
				outstr = disp.ToString(disp.Length - outlen * 2, outlen * 2);
				disp.Append("\r\n");

				Disp(disp.ToString());
			}
			else
			{
				Disp("发送失败\r\n");
			}

			return result;
		}

		public RETURNCODE iso14443_transceive_silent(string instr, out string outstr)
		{
			RETURNCODE result;
			byte[] in_temp = new byte[256];
			byte[] out_temp = new byte[256];
			int outlen;
			int inlen;

			outstr = "";
			// Same exchange as iso14443_transceive, but only the hex of the reply is built and
			// nothing is logged.
			inlen = AxCardDealApi.string2hex(instr, in_temp, Convert.ToByte(instr.Length / 2));
			result = Reader.iso14443_transceive(in_temp, inlen, out_temp, out outlen);
			if (result == RETURNCODE.RET_SUCESS)
			{
				StringBuilder disp = new StringBuilder(1024);
				for (int i = 0; i < outlen; i++)
				{
					disp.Append(out_temp[i].ToString("X2"));
				}

				outstr = disp.ToString();
			}
			return result;
		}

		public RETURNCODE iso14443_halt()
		{
			return Reader.iso14443_halt();
		}

		// PSAM复位
		public RETURNCODE psam_reset(int slot, out string outstr)
		{
			RETURNCODE result;
			StringBuilder str = new StringBuilder(512);
			byte[] temp = new byte[256];
			int outlen;

			// The slot selects which PSAM the reset goes to, and the ATR bytes are hex-encoded as
			// in iso14443_reset.
			result = Reader.iso7816_reset(slot, temp, out outlen);
			if (result == RETURNCODE.RET_SUCESS)
			{
				for (int i = 0; i < outlen; i++)
				{
					str.Append(temp[i].ToString("X2"));
				}

				Disp("PSAM 复位成功\t" + str + "\r\n");
			}
			else
			{
				Disp("PSAM 复位失败\r\n");
			}

			outstr = str.ToString();
			return result;
		}

		// PSAM通讯
		public RETURNCODE psam_transceive(int slot, string instr, out string outstr)
		{
			RETURNCODE result;
			byte[] in_temp = new byte[256];
			byte[] out_temp = new byte[256];
			int outlen;
			int inlen;

			outstr = "";
			// Same hex conversion and length rule as iso14443_transceive, then the command is sent
			// to the given PSAM slot.
			inlen = AxCardDealApi.string2hex(instr, in_temp, Convert.ToByte(instr.Length / 2));
			result = Reader.iso7816_transceive(slot, in_temp, inlen, out_temp, out outlen);
			if (result == RETURNCODE.RET_SUCESS)
			{
				StringBuilder disp = new StringBuilder(1024);
				disp.Append("PSAM 发送 : ").Append(instr).Append("\r\n");
				disp.Append("PSAM 接收 : ");
				for (int i = 0; i < outlen; i++)
				{
					disp.Append(out_temp[i].ToString("X2"));
				}
				outstr = disp.ToString(disp.Length - outlen * 2, outlen * 2);
				disp.Append("\r\n");

				Disp(disp.ToString());
			}
			else
			{
				Disp("发送失败\r\n");
			}

			return result;
		}


		// 读自定义存储区
		public RETURNCODE Hid_ReadBuf(int Index, out string str)
		{
			RETURNCODE result;
			byte[] outbuf = new byte[16];

			// Always reads 16 bytes from the buffer at Index, and str is empty on failure.
			result = Reader.Hid_ReadBuf(Index, outbuf);
			if (result == RETURNCODE.RET_SUCESS)
			{
				StringBuilder sb = new StringBuilder(100);
				for (int i = 0; i < 16; i++)
				{
					sb.Append(outbuf[i].ToString("X2"));
				}

				str = sb.ToString();
				Disp("缓存" + Index.ToString("D2") + " : " + sb.ToString() + "\r\n");
			}
			else
			{
				str = "";
				Disp("缓存" + Index.ToString("D2") + " : 读取失败");
			}

			return result;
		}

		// 写自定义存储区
		public RETURNCODE Hid_WriteBuf(int Index, string str)
		{
			RETURNCODE result;
			byte[] outbuf = new byte[16];

			// str is parsed into 16 bytes, and those bytes, not the input text, are what gets
			// echoed on success.
			AxCardDealApi.string2hex(str, outbuf, 16);
			result = Reader.Hid_WriteBuf(Index, outbuf);
			if (result == RETURNCODE.RET_SUCESS)
			{
				StringBuilder sb = new StringBuilder(100);
				for (int i = 0; i < 16; i++)
				{
					sb.Append(outbuf[i].ToString("X2"));
				}

				str = sb.ToString();
				Disp("缓存" + Index.ToString("D2") + " : " + sb.ToString() + "\r\n");
			}
			else
			{
				str = "";
				Disp("缓存" + Index.ToString("D2") + " : 设置失败");
			}

			return result;
		}

		// 读取设备信息
		public RETURNCODE Hid_GetSeq(out string str,out UInt16 devid)
		{
			RETURNCODE result;
			// The serial is 8 bytes, shown as 16 hex characters, and devid comes straight from the
			// reader.
			byte[] outbuf = new byte[8];

			result = Reader.Hid_GetSeq(outbuf,out devid);
			if (result == RETURNCODE.RET_SUCESS)
			{
				StringBuilder sb = new StringBuilder(100);
				for (int i = 0; i < 8; i++)
				{
					sb.Append(outbuf[i].ToString("X2"));
				}

				str = sb.ToString();
				Disp("机号 : " + devid.ToString("D2") + "\r\n" + "序号 : " + sb.ToString() + "\r\n");
			}
			else
			{
				str = "";
				Disp("机号 : 设置失败");
			}

			return result;
		}

		// 写设备信息
		public RETURNCODE Hid_SetSeq(string seq,UInt16 devid)
		{
			RETURNCODE result;
			byte[] outbuf = new byte[16];
			// Converts up to 16 bytes even though Hid_GetSeq reads 8, and nothing is logged on
			// either outcome.
			AxCardDealApi.string2hex(seq, outbuf, 16);
			result = Reader.Hid_SetSeq(outbuf,devid);
			
			return result;
		}

		// 灯光显示
		public RETURNCODE Hid_Led(UInt32 ms, int count)
		{
			return Reader.Hid_Led(ms, count);
		}

		// 蜂鸣器
		public RETURNCODE Hid_Beep(UInt32 ms, int count)
		{
			return Reader.Hid_Beep(ms, count);
		}

		//*****************************************************************
		// 功能模块
		//*****************************************************************

		public string formatselect;

		// 初始化
		public RETURNCODE FormatInitCard()
		{
			// formatselect is passed unchanged, and it is null unless a caller sets it first.
			RETURNCODE result = Reader.FormatInitCard(formatselect);
			return result;
		}


		// 回收
		public RETURNCODE FormatRecyleCard()
		{
			RETURNCODE result = Reader.FormatRecyleCard(formatselect);
			return result;
		}

		// 读取
		public RETURNCODE FormatReadCard()
		{
			// Passes null rather than formatselect.
			RETURNCODE result = Reader.FormatReadCard(null);
			return result;
		}

		// 写入
		public RETURNCODE FormatWriteCard()
		{
			RETURNCODE result = Reader.FormatWriteCard();

			return result;
		}
	}
}
