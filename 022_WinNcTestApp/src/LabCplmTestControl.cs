/*
 * Shows and sends drive commands through a block of shared PLC memory on the NC server, from a
 * one-row panel of command selector, three parameter boxes and a send button, with a result label
 * below. SetData packs the chosen command code and three Int32 parameters into the first 13 bytes
 * at ReservedMemOffset. UpdateData reads 1024 bytes from the same offset and decodes those 13
 * bytes plus six status bytes that follow them. The decoded text goes to the label through
 * SetOutput, which can be called from any thread. Both methods require a connected server and a
 * created window handle.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EvvaVo;
using PcNcCommClient;

namespace WinNcTestApp
{
	public class LabCplmTestControl : AbstractBaseControlLab
	{
		// необходимая переменная конструктора
		protected System.ComponentModel.IContainer components = null;
		protected System.Windows.Forms.Label label_text;
		protected System.Windows.Forms.Label label_cmd_code;
		protected System.Windows.Forms.ComboBox comboBox_cmd;
		protected System.Windows.Forms.Label label_param_1;
		protected System.Windows.Forms.TextBox textBox_param_1;
		protected System.Windows.Forms.Label label_param_2;
		protected System.Windows.Forms.TextBox textBox_param_2;
		protected System.Windows.Forms.Label label_param_3;
		protected System.Windows.Forms.TextBox textBox_param_3;
		protected System.Windows.Forms.Button button_set;
		/// <summary>
		/// Overwritten by the out argument of every GetCommonPlcMemInfo call, so it only holds the
		/// info from the latest read or write.
		/// </summary>
		protected CommonPlcMemInfoData _common_plc_mem_info = new CommonPlcMemInfoData();

		public LabCplmTestControl()
		{
			InitializeComponent();
			// InitializeComponent has already filled the list, so index 0 selects the first enum
			// value, code 0 (nop).
			comboBox_cmd.SelectedIndex = 0;
		}

		private void LabCplmTestControl_Resize(object sender, EventArgs e)
		{
			ReallocateControls();
		}

		protected override void ReallocateControls()
		{
			// размер рабочей области
			int W = ClientSize.Width;
			int H = ClientSize.Height;

			// начальные координаты
			int x = 0;
			int y = 0;

			// The top half holds nine equal cells and the bottom half holds the text label. With a
			// 455×56 client area, hl = 28 and wl = 50, so the eight leading controls cover x =
			// 0..400.
			int hl = H / 2;
			int wl = W / 9;

			label_cmd_code.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			comboBox_cmd.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			label_param_1.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			textBox_param_1.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			label_param_2.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			textBox_param_2.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			label_param_3.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			textBox_param_3.SetBounds(x, y, wl, hl, BoundsSpecified.All);
			x = x + wl;
			// The button takes all the width that is left, so it absorbs the rounding from W / 9.
			// In the 455-wide example it is 55 wide.
			button_set.SetBounds(x, y, W-x, hl, BoundsSpecified.All);

			label_text.SetBounds(0, hl, W, H - hl, BoundsSpecified.All);
		}

		/// <summary>
		///  Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		protected void InitializeComponent()
		{
			this.label_text = new System.Windows.Forms.Label();
			this.label_cmd_code = new System.Windows.Forms.Label();
			this.label_param_1 = new System.Windows.Forms.Label();
			this.textBox_param_1 = new System.Windows.Forms.TextBox();
			this.label_param_2 = new System.Windows.Forms.Label();
			this.textBox_param_2 = new System.Windows.Forms.TextBox();
			this.button_set = new System.Windows.Forms.Button();
			this.label_param_3 = new System.Windows.Forms.Label();
			this.textBox_param_3 = new System.Windows.Forms.TextBox();
			this.comboBox_cmd = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label_text
			// 
			this.label_text.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label_text.Location = new System.Drawing.Point(3, 28);
			this.label_text.Name = "label_text";
			this.label_text.Size = new System.Drawing.Size(432, 27);
			this.label_text.TabIndex = 0;
			// 
			// label_cmd_code
			// 
			this.label_cmd_code.Location = new System.Drawing.Point(3, 4);
			this.label_cmd_code.Name = "label_cmd_code";
			this.label_cmd_code.Size = new System.Drawing.Size(56, 18);
			this.label_cmd_code.TabIndex = 1;
			this.label_cmd_code.Text = "Cmd code";
			this.label_cmd_code.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBox_cmd
			// 
			string s_cmd = "";
			foreach (SoftPlcDriveCommandCodes code in Enum.GetValues(typeof(SoftPlcDriveCommandCodes)))
			{
				s_cmd = GetCmdCodeString((byte)code);
				comboBox_cmd.Items.Add(s_cmd);
			}
			this.comboBox_cmd.Location = new System.Drawing.Point(65, 3);
			this.comboBox_cmd.Name = "comboBox_cmd";
			this.comboBox_cmd.Size = new System.Drawing.Size(56, 21);
			this.comboBox_cmd.TabIndex = 2;
			// 
			// label_param_1
			// 
			this.label_param_1.Location = new System.Drawing.Point(118, 4);
			this.label_param_1.Name = "label_param_1";
			this.label_param_1.Size = new System.Drawing.Size(41, 18);
			this.label_param_1.TabIndex = 3;
			this.label_param_1.Text = "Par. 1";
			this.label_param_1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBox_param_1
			// 
			this.textBox_param_1.Location = new System.Drawing.Point(165, 4);
			this.textBox_param_1.Name = "textBox_param_1";
			this.textBox_param_1.Size = new System.Drawing.Size(41, 20);
			this.textBox_param_1.TabIndex = 4;
			this.textBox_param_1.Text = "0";
			// 
			// label_param_2
			// 
			this.label_param_2.Location = new System.Drawing.Point(212, 4);
			this.label_param_2.Name = "label_param_2";
			this.label_param_2.Size = new System.Drawing.Size(41, 18);
			this.label_param_2.TabIndex = 5;
			this.label_param_2.Text = "Par. 2";
			this.label_param_2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBox_param_2
			// 
			this.textBox_param_2.Location = new System.Drawing.Point(259, 3);
			this.textBox_param_2.Name = "textBox_param_2";
			this.textBox_param_2.Size = new System.Drawing.Size(44, 20);
			this.textBox_param_2.TabIndex = 6;
			this.textBox_param_2.Text = "0";
			// 
			// label_param_3
			// 
			this.label_param_3.Location = new System.Drawing.Point(309, 5);
			this.label_param_3.Name = "label_param_3";
			this.label_param_3.Size = new System.Drawing.Size(41, 18);
			this.label_param_3.TabIndex = 7;
			this.label_param_3.Text = "Par. 3";
			this.label_param_3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBox_param_3
			// 
			this.textBox_param_3.Location = new System.Drawing.Point(356, 4);
			this.textBox_param_3.Name = "textBox_param_3";
			this.textBox_param_3.Size = new System.Drawing.Size(44, 20);
			this.textBox_param_3.TabIndex = 8;
			this.textBox_param_3.Text = "0";
			// 
			// button_set
			// 
			this.button_set.Location = new System.Drawing.Point(397, 6);
			this.button_set.Name = "button_set";
			this.button_set.Size = new System.Drawing.Size(37, 18);
			this.button_set.TabIndex = 9;
			this.button_set.Text = "-->";
			this.button_set.UseVisualStyleBackColor = true;
			this.button_set.Click += new System.EventHandler(this.button_set_Click);
			// 
			// LabCplmTestControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.comboBox_cmd);
			this.Controls.Add(this.label_param_3);
			this.Controls.Add(this.textBox_param_3);
			this.Controls.Add(this.button_set);
			this.Controls.Add(this.label_param_2);
			this.Controls.Add(this.textBox_param_2);
			this.Controls.Add(this.label_param_1);
			this.Controls.Add(this.textBox_param_1);
			this.Controls.Add(this.label_cmd_code);
			this.Controls.Add(this.label_text);
			this.Name = "LabCplmTestControl";
			this.Size = new System.Drawing.Size(447, 55);
			this.Resize += new System.EventHandler(this.LabCplmTestControl_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		protected void button_set_Click(object sender, EventArgs e)
		{
			SetData();
		}

		public void SetOutput(string text)
		{
			try
			{
				// When called off the UI thread, the update is posted to the control's thread. Any
				// exception, such as one from a disposed control, is swallowed.
				if (InvokeRequired)
				{
					// можно безопасно обращаться к контролам
					DlgString d = new DlgString(InternalSetOutput);
					// BeginInvoke only queues the update, so the caller does not wait for the
					// label to change.
					BeginInvoke(d, new object[] { text });
				}
				else
				{
					InternalSetOutput(text);
				}
			}
			catch { }
		} // SetOutput

		public void InternalSetOutput(string text)
		{
			label_text.Text = text;
			label_text.Refresh();
		} // InternalSetOutput

		protected enum SoftPlcDriveStates : int
		{
			SPDS_init = 0,
			SPDS_wait_drive_ready,
			SPDS_ready
		}; // SoftPlcDriveStates

		protected enum SoftPlcDriveErrors : int
		{
			SPDE_no_error = 0
		}; // SoftPlcDriveErrors

		/// <summary>
		/// Enum.GetValues returns these values sorted, and they run 0..6 with no gaps. The combo
		/// box is filled in that order, so a combo index equals its command code, which SetData
		/// depends on.
		/// </summary>
		protected enum SoftPlcDriveCommandCodes : int
		{
			SPDCC_nop = 0,
			SPDCC_clear = 1,
			SPDCC_stop = 2,
			SPDCC_vel = 3,
			SPDCC_abs_pos = 4,
			SPDCC_rel_pos = 5,
			SPDCC_ref1 = 6
		}; // SoftPlcDriveCommandCodes

		/// <summary>
		/// Formats a code as its number plus a short name, for example 4 gives "4 (abs pos)". Codes
		/// outside 0..6 get " (unknown)".
		/// </summary>
		public virtual string GetCmdCodeString(byte cmd_code)
		{
			switch (cmd_code)
			{
				case (int)SoftPlcDriveCommandCodes.SPDCC_nop:
					return cmd_code.ToString() + " (nop)";
				case (int)SoftPlcDriveCommandCodes.SPDCC_clear:
					return cmd_code.ToString() + " (clear)";
				case (int)SoftPlcDriveCommandCodes.SPDCC_stop:
					return cmd_code.ToString() + " (stop)";
				case (int)SoftPlcDriveCommandCodes.SPDCC_vel:
					return cmd_code.ToString() + " (vel)";
				case (int)SoftPlcDriveCommandCodes.SPDCC_abs_pos:
					return cmd_code.ToString() + " (abs pos)";
				case (int)SoftPlcDriveCommandCodes.SPDCC_rel_pos:
					return cmd_code.ToString() + " (rel pos)";
				case (int)SoftPlcDriveCommandCodes.SPDCC_ref1:
					return cmd_code.ToString() + " (ref 1)";
				default:
					return cmd_code.ToString() + " (unknown)";
			} // switch
		} // GetCmdCodeString

		public virtual void UpdateData()
		{
			// The handle check matters because SetOutput relies on InvokeRequired and BeginInvoke,
			// which need a window handle.
			if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions == null || !IsHandleCreated)
			{
				SetOutput("Нет соединения");
				return;
			}

			if (_Server.NcFunctions.GetCommonPlcMemInfo(out _common_plc_mem_info) != ErrorCodes.NoError || _common_plc_mem_info == null)
			{
				SetOutput("Ошибка");
				return;
			}

			// адрес и смещение в данных
			string text = "";
			byte[] bytes = null;
			int offset = 0;
			
			// прочитать данные
			uint mem_offset = _common_plc_mem_info.ReservedMemOffset;
			// Only the first 19 bytes of the 1024 read are decoded below.
			uint data_len = 1024;

			if (_Server.NcFunctions.GetCommonPlcMemData(mem_offset, data_len, out bytes) != ErrorCodes.NoError)
			{
				SetOutput("Ошибка");
				return;
			}

			string s_in = "in: ";
			string s_out = "out: ";

			byte drive_cmd_code = 0;
			int drive_cmd_param_1 = 0;
			int drive_cmd_param_2 = 0;
			int drive_cmd_param_3 = 0;
			byte drive_busy = 0;
			byte drive_error = 0;
			byte drive_error_code = 0;
			byte drive_status = 0;
			byte drive_last_cmd_code = 0;

			// Memory layout: byte 0 command code, bytes 1–12 three Int32 parameters, then one byte
			// each for operator panel status, busy, error flag, error code, drive state and last
			// command code. Values are decoded in the machine's byte order.
			drive_cmd_code = bytes[offset];
			offset++;
			drive_cmd_param_1 = BitConverter.ToInt32(bytes, offset);
			offset += 4;
			drive_cmd_param_2 = BitConverter.ToInt32(bytes, offset);
			offset += 4;
			drive_cmd_param_3 = BitConverter.ToInt32(bytes, offset);
			offset += 4;
			byte operator_panel_status = bytes[offset];
			offset++;
			drive_busy = bytes[offset];
			offset++;
			drive_error = bytes[offset];
			offset++;
			drive_error_code = bytes[offset];
			offset++;
			drive_status = bytes[offset];
			offset++;
			drive_last_cmd_code = bytes[offset];
			offset++;

			s_in = s_in + "cmd " + GetCmdCodeString(drive_cmd_code);
			s_in = s_in + ", par. 1 = " + drive_cmd_param_1.ToString();
			s_in = s_in + ", par. 2 = " + drive_cmd_param_2.ToString();
			s_in = s_in + ", par. 3 = " + drive_cmd_param_3.ToString();

			// Any nonzero byte counts as on for the panel flag and as busy for the busy flag.
			if (operator_panel_status == 0)
			{
				s_out += "OP-";
			}
			else
			{
				s_out += "OP+";
			}
			if (drive_busy == 0)
			{
				s_out += ", Ready";
			}
			else
			{
				s_out += ", Busy";
			}
			switch (drive_status)
			{
				case (int)SoftPlcDriveStates.SPDS_init:
					s_out = s_out + ", state " + drive_status.ToString() + " (init)";
					break;
				case (int)SoftPlcDriveStates.SPDS_wait_drive_ready:
					s_out = s_out + ", state " + drive_status.ToString() + " (wait ready)";
					break;
				case (int)SoftPlcDriveStates.SPDS_ready:
					s_out = s_out + ", state " + drive_status.ToString() + " (ready)";
					break;
				default:
					s_out = s_out + ", state " + drive_status.ToString() + " (unknown)";
					break;
			} // switch
			s_out = s_out + ", last cmd " + GetCmdCodeString(drive_last_cmd_code);
			// The error code is shown only when the error flag is nonzero. Code 0 is named "no
			// errors" and every other code is named "unknown error".
			if (drive_error != 0)
			{
				s_out = s_out + ", ERROR " + drive_error_code.ToString() + " (";
				if (drive_error_code == (int)SoftPlcDriveErrors.SPDE_no_error)
				{
					s_out = s_out + "no errors";
				}
				else
				{
					s_out = s_out + "unknown error";
				}
				s_out = s_out + ")";
			}
			text = s_in + ", " + s_out;
			SetOutput(text);
		} // UpdateData

		protected void SetData()
		{
			int drive_cmd_code = 0;
			int drive_cmd_param_1 = 0;
			int drive_cmd_param_2 = 0;
			int drive_cmd_param_3 = 0;

			if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions == null || !IsHandleCreated)
			{
				MessageBox.Show("Нет соединения");
				return;
			}

			// This sends the combo index as the command code, which is only correct while the list
			// order matches the enum values.
			drive_cmd_code = comboBox_cmd.SelectedIndex;
			// The parameters are parsed left to right and parsing stops at the first bad box.
			// Nothing is sent unless all three boxes hold valid Int32 values.
			if (!int.TryParse(textBox_param_1.Text, out drive_cmd_param_1) || !int.TryParse(textBox_param_2.Text, out drive_cmd_param_2) || !int.TryParse(textBox_param_3.Text, out drive_cmd_param_3))
			{
				MessageBox.Show("Неверный ввод");
				return;
			}

			// адрес и смещение в данных
			uint data_len = 13;
			if (_Server.NcFunctions.GetCommonPlcMemInfo(out _common_plc_mem_info) != ErrorCodes.NoError || _common_plc_mem_info == null)
			{
				SetOutput("Ошибка");
				return;
			}
			uint mem_offset = _common_plc_mem_info.ReservedMemOffset;
			int offset = 0;
			try
			{
				// The 13 bytes are the command code plus three 4-byte parameters, in the order
				// UpdateData reads them. The status bytes after them are not written.
				byte[] data = new byte[data_len];

				data[offset] = (byte)drive_cmd_code;
				offset++;
				// BitConverter uses the machine's byte order, which matches how UpdateData decodes
				// the same bytes.
				Array.Copy(BitConverter.GetBytes(drive_cmd_param_1), 0, data, offset, 4);
				offset += 4;
				Array.Copy(BitConverter.GetBytes(drive_cmd_param_2), 0, data, offset, 4);
				offset += 4;
				Array.Copy(BitConverter.GetBytes(drive_cmd_param_3), 0, data, offset, 4);
				offset += 4;
				// A failed write is reported in the label, not in a message box.
				if (_Server.NcFunctions.SetCommonPlcMemData(mem_offset, data_len, data) != ErrorCodes.NoError)
				{
					SetOutput("Ошибка");
				}
			}
			catch
			{
				// Catches exceptions from packing the buffer or from the SetCommonPlcMemData call.
				MessageBox.Show("Что-то не вышло");
			}
		}
	} // end of class LabCplmTestControl
}
