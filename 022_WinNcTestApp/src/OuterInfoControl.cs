/*
 * Polls the connected server once a second for outer communication counters and shows them as text
 * in a read-only box, adding per-second rates derived from the previous sample. Each tick does
 * nothing unless the control has a handle, is visible, the server is connected and the update
 * checkbox is checked. The last sample and its tick count are kept between ticks as the baseline
 * for the rates.
 */
using EvvaVo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinNcTestApp
{
	public class OuterInfoControl : AbstractBaseControlLab
	{
		private IContainer components;

		protected CheckBox checkBox_update;

		protected TextBox textBox_info;

		protected Timer timer1;

		protected OuterCommInfo _lastCommInfo;

		protected int _lastMs;

		public OuterInfoControl()
		{
			InitializeComponent();
			_lastCommInfo = new OuterCommInfo();
			// Starting baseline, so the first rates are measured from construction time.
			_lastMs = Environment.TickCount;
		}

		protected override void ReallocateControls()
		{
			int width = base.ClientSize.Width;
			int num = base.ClientSize.Height;
			int num2 = 0;
			int num3 = 0;
			int num4 = 20;
			checkBox_update.SetBounds(num3, num2, width, num4, BoundsSpecified.All);
			num2 += num4;
			// The text box takes all height left below the 20-pixel checkbox row.
			textBox_info.SetBounds(num3, num2, width, num - num2, BoundsSpecified.All);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.checkBox_update = new System.Windows.Forms.CheckBox();
			this.textBox_info = new System.Windows.Forms.TextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			base.SuspendLayout();
			this.checkBox_update.Checked = true;
			this.checkBox_update.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox_update.Location = new System.Drawing.Point(30, 2);
			this.checkBox_update.Name = "checkBox_update";
			this.checkBox_update.Size = new System.Drawing.Size(244, 25);
			this.checkBox_update.TabIndex = 0;
			this.checkBox_update.Text = "Обновлять";
			this.checkBox_update.UseVisualStyleBackColor = true;
			this.textBox_info.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
			this.textBox_info.Location = new System.Drawing.Point(36, 46);
			this.textBox_info.Multiline = true;
			this.textBox_info.Name = "textBox_info";
			this.textBox_info.ReadOnly = true;
			this.textBox_info.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBox_info.Size = new System.Drawing.Size(237, 98);
			this.textBox_info.TabIndex = 1;
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(timer1_Tick);
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Controls.Add(this.textBox_info);
			base.Controls.Add(this.checkBox_update);
			base.Name = "OuterInfoControl";
			base.Size = new System.Drawing.Size(301, 170);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			if (!IsHandleCreated || !base.Visible || _Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected || !checkBox_update.Checked)
			{
				return;
			}
			// Stopped during the query and restarted on both exit paths, so the next sample starts
			// a full interval after this one ends.
			timer1.Stop();
			string text = "";
			OuterCommInfo outerCommInfo = new OuterCommInfo();
			// A nonzero result is a failure. The error marker is prefixed only once and older text
			// stays. The baseline is left as is, so the next success averages over the longer gap.
			if (_Server.NcFunctions.GetOuterCommInfo(ref outerCommInfo) != 0)
			{
				if (!textBox_info.Text.Contains("Ошибка !"))
				{
					text = "Ошибка !\r\n" + textBox_info.Text;
					if (textBox_info.Text != text)
					{
						textBox_info.Text = text;
					}
				}
				timer1.Start();
				return;
			}
			int tickCount = Environment.TickCount;
			// Elapsed seconds since the baseline, e.g. packets going from 1500 to 2500 over 2000
			// ms gives 500.0 per second.
			double num = (double)(tickCount - _lastMs) / 1000.0;
			double num2 = 0.0;
			text = text + "Состояние " + outerCommInfo.state + "\r\n";
			text = text + "Устройств " + outerCommInfo.dev_count + "\r\n";
			text = text + "Пакетов в списке " + outerCommInfo.packets_list_size + "\r\n";
			text = text + "Всего пакетов " + outerCommInfo.packets_count;
			// Rates are skipped when TickCount has not advanced or has wrapped below the baseline,
			// avoiding a zero or negative time span.
			if (tickCount > _lastMs)
			{
				num2 = (outerCommInfo.packets_count - _lastCommInfo.packets_count) / num;
				text = text + " ( " + num2.ToString("F1") + " в секунду )";
			}
			text += "\r\n";
			text = text + "Ошибок " + outerCommInfo.err_packets_count;
			if (tickCount > _lastMs)
			{
				num2 = (outerCommInfo.err_packets_count - _lastCommInfo.err_packets_count) / num;
				text = text + " ( " + num2.ToString("F1") + " в секунду )";
			}
			text += "\r\n";
			text = text + "Запросов в пакете " + outerCommInfo.reqv_in_packet + "\r\n";
			text = text + "Запросов " + outerCommInfo.reqv_count;
			if (tickCount > _lastMs)
			{
				num2 = (outerCommInfo.reqv_count - _lastCommInfo.reqv_count) / num;
				text = text + " ( " + num2.ToString("F1") + " в секунду )";
			}
			text += "\r\n";
			text = text + "Циклов " + outerCommInfo.cycle_count;
			if (tickCount > _lastMs)
			{
				num2 = (outerCommInfo.cycle_count - _lastCommInfo.cycle_count) / num;
				text = text + " ( " + num2.ToString("F1") + " в секунду )";
			}
			text += "\r\n";
			_lastCommInfo = outerCommInfo;
			_lastMs = tickCount;
			// Assigning only on change avoids needless updates of an unchanged box.
			if (textBox_info.Text != text)
			{
				textBox_info.Text = text;
			}
			timer1.Start();
		}
	}
}
