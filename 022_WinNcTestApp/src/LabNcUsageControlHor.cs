/*
 * Shows memory and CPU load of the whole machine and of the Nc process as five coloured bars with
 * percentage labels, plus a summary line, and lets the user switch the server's usage monitor on
 * or off. After a successful InitControl with activate set, a 500 ms timer polls GetNcUsage into
 * _ncud and repaints; DestroyControl stops it. _connected records whether the last poll succeeded,
 * so that on the first success after a failure the checkbox is set from the server's state, and
 * the checkbox handler ignores changes until then.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using EvvaVo;

namespace WinNcTestApp
{
	public class LabNcUsageControlHor : AbstractBaseControlLab
	{
		#region Данные об элементах этого пользовательского компонента


		protected System.ComponentModel.IContainer components;
		private Label label_used_ram;
		private Label label_allUserCpuUsage;
		private Label label_allKernelCpuUsage;
		private Label label_ncUserCpuUsage;
		private Label label_ncKernelCpuUsage;
		private CheckBox checkBox1;
		private LabHorizontalProgressBar horProgressBar_used_ram;
		private LabHorizontalProgressBar horProgressBar_allUserCpuUsage;
		private LabHorizontalProgressBar horProgressBar_allKernelCpuUsage;
		private LabHorizontalProgressBar horProgressBar_ncUserCpuUsage;
		private LabHorizontalProgressBar horProgressBar_ncKernelCpuUsage;
		private TextBox textBox;
		private Timer timer1;

		#endregion

		#region Свои переменные
		/// <summary>
		/// Last usage sample, kept between ticks, so a failed poll still sees the update period
		/// from the last successful one.
		/// </summary>
		protected NcUsageData_t _ncud;

		protected bool _connected = false;

		#endregion

		#region Методы
		public LabNcUsageControlHor()
		{
			InitializeComponent();
			ReallocateControls();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label_used_ram = new System.Windows.Forms.Label();
			this.label_allUserCpuUsage = new System.Windows.Forms.Label();
			this.label_allKernelCpuUsage = new System.Windows.Forms.Label();
			this.label_ncUserCpuUsage = new System.Windows.Forms.Label();
			this.label_ncKernelCpuUsage = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.horProgressBar_used_ram = new WinNcTestApp.LabHorizontalProgressBar();
			this.horProgressBar_allUserCpuUsage = new WinNcTestApp.LabHorizontalProgressBar();
			this.horProgressBar_allKernelCpuUsage = new WinNcTestApp.LabHorizontalProgressBar();
			this.horProgressBar_ncUserCpuUsage = new WinNcTestApp.LabHorizontalProgressBar();
			this.horProgressBar_ncKernelCpuUsage = new WinNcTestApp.LabHorizontalProgressBar();
			this.textBox = new System.Windows.Forms.TextBox();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			//
			// label_used_ram
			//
			this.label_used_ram.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label_used_ram.Location = new System.Drawing.Point(3, 3);
			this.label_used_ram.Name = "label_used_ram";
			this.label_used_ram.Size = new System.Drawing.Size(62, 23);
			this.label_used_ram.TabIndex = 1;
			this.label_used_ram.Text = "RAM";
			this.label_used_ram.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			//
			// label_allUserCpuUsage
			//
			this.label_allUserCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label_allUserCpuUsage.Location = new System.Drawing.Point(3, 32);
			this.label_allUserCpuUsage.Name = "label_allUserCpuUsage";
			this.label_allUserCpuUsage.Size = new System.Drawing.Size(62, 23);
			this.label_allUserCpuUsage.TabIndex = 2;
			this.label_allUserCpuUsage.Text = "∑ U";
			this.label_allUserCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			//
			// label_allKernelCpuUsage
			//
			this.label_allKernelCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label_allKernelCpuUsage.Location = new System.Drawing.Point(3, 61);
			this.label_allKernelCpuUsage.Name = "label_allKernelCpuUsage";
			this.label_allKernelCpuUsage.Size = new System.Drawing.Size(62, 23);
			this.label_allKernelCpuUsage.TabIndex = 3;
			this.label_allKernelCpuUsage.Text = "∑ K";
			this.label_allKernelCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			//
			// label_ncUserCpuUsage
			//
			this.label_ncUserCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label_ncUserCpuUsage.Location = new System.Drawing.Point(3, 90);
			this.label_ncUserCpuUsage.Name = "label_ncUserCpuUsage";
			this.label_ncUserCpuUsage.Size = new System.Drawing.Size(62, 23);
			this.label_ncUserCpuUsage.TabIndex = 4;
			this.label_ncUserCpuUsage.Text = "Nc K";
			this.label_ncUserCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			//
			// label_ncKernelCpuUsage
			//
			this.label_ncKernelCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label_ncKernelCpuUsage.Location = new System.Drawing.Point(3, 119);
			this.label_ncKernelCpuUsage.Name = "label_ncUserCpuUsage";
			this.label_ncKernelCpuUsage.Size = new System.Drawing.Size(62, 23);
			this.label_ncKernelCpuUsage.TabIndex = 5;
			this.label_ncKernelCpuUsage.Text = "Nc U";
			this.label_ncKernelCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			//
			// checkBox1
			//
			this.checkBox1.Location = new System.Drawing.Point(3, 148);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(62, 24);
			this.checkBox1.TabIndex = 6;
			this.checkBox1.Text = "Вкл.";
			this.checkBox1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			//
			// horProgressBar_used_ram
			//
			this.horProgressBar_used_ram.Location = new System.Drawing.Point(71, 3);
			this.horProgressBar_used_ram.Name = "horProgressBar_used_ram";
			this.horProgressBar_used_ram.Size = new System.Drawing.Size(310, 23);
			this.horProgressBar_used_ram.TabIndex = 7;
			//
			// horProgressBar_allUserCpuUsage
			//
			this.horProgressBar_allUserCpuUsage.Location = new System.Drawing.Point(71, 32);
			this.horProgressBar_allUserCpuUsage.Name = "horProgressBar_allUserCpuUsage";
			this.horProgressBar_allUserCpuUsage.Size = new System.Drawing.Size(310, 23);
			this.horProgressBar_allUserCpuUsage.TabIndex = 8;
			//
			// horProgressBar_allKernelCpuUsage
			//
			this.horProgressBar_allKernelCpuUsage.Location = new System.Drawing.Point(71, 61);
			this.horProgressBar_allKernelCpuUsage.Name = "horProgressBar_allKernelCpuUsage";
			this.horProgressBar_allKernelCpuUsage.Size = new System.Drawing.Size(310, 23);
			this.horProgressBar_allKernelCpuUsage.TabIndex = 9;
			//
			// horProgressBar_ncUserCpuUsage
			//
			this.horProgressBar_ncUserCpuUsage.Location = new System.Drawing.Point(71, 90);
			this.horProgressBar_ncUserCpuUsage.Name = "horProgressBar_ncUserCpuUsage";
			this.horProgressBar_ncUserCpuUsage.Size = new System.Drawing.Size(310, 23);
			this.horProgressBar_ncUserCpuUsage.TabIndex = 10;
			//
			// horProgressBar_ncKernelCpuUsage
			//
			this.horProgressBar_ncKernelCpuUsage.Location = new System.Drawing.Point(71, 119);
			this.horProgressBar_ncKernelCpuUsage.Name = "horProgressBar_ncKernelCpuUsage";
			this.horProgressBar_ncKernelCpuUsage.Size = new System.Drawing.Size(310, 23);
			this.horProgressBar_ncKernelCpuUsage.TabIndex = 11;
			//
			// textBox
			//
			this.textBox.Location = new System.Drawing.Point(71, 148);
			this.textBox.Multiline = true;
			this.textBox.Name = "textBox";
			this.textBox.ReadOnly = true;
			this.textBox.Size = new System.Drawing.Size(310, 23);
			this.textBox.TabIndex = 12;
			//
			// timer1
			//
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// LabNcUsageControlHor
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label_used_ram);
			this.Controls.Add(this.label_allUserCpuUsage);
			this.Controls.Add(this.label_allKernelCpuUsage);
			this.Controls.Add(this.label_ncUserCpuUsage);
			this.Controls.Add(this.label_ncKernelCpuUsage);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.horProgressBar_used_ram);
			this.Controls.Add(this.horProgressBar_allUserCpuUsage);
			this.Controls.Add(this.horProgressBar_allKernelCpuUsage);
			this.Controls.Add(this.horProgressBar_ncUserCpuUsage);
			this.Controls.Add(this.horProgressBar_ncKernelCpuUsage);
			this.Controls.Add(this.textBox);
			this.Name = "LabNcUsageControlHor";
			this.Size = new System.Drawing.Size(387, 177);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		override protected void ReallocateControls()
		{
			int w = this.ClientSize.Width;
			int h = this.ClientSize.Height;

			// The label takes the first fifth of the width, the bar or text box the rest, and
			// there are six equal rows. At the design size 387 by 177, nbw is 77 and nbh is 29, so
			// bars start at x 77 and are 310 wide; integer division leaves 3 pixels unused at the
			// bottom.
			int nbw = w / 5; int nbh = h / 6;
			int top = 0;
			int left = 0;
			try
			{
				this.label_used_ram.SetBounds(left, top, nbw, nbh,BoundsSpecified.All);                
				this.horProgressBar_used_ram.SetBounds(nbw, top, w - nbw, nbh, BoundsSpecified.All);

				top += nbh;
				this.label_allUserCpuUsage.SetBounds(left, top, nbw, nbh, BoundsSpecified.All);
				this.horProgressBar_allUserCpuUsage.SetBounds(nbw, top, w - nbw, nbh, BoundsSpecified.All);

				top += nbh;
				this.label_allKernelCpuUsage.SetBounds(left, top, nbw, nbh, BoundsSpecified.All);
				this.horProgressBar_allKernelCpuUsage.SetBounds(nbw, top, w - nbw, nbh, BoundsSpecified.All);

				top += nbh;
				this.label_ncUserCpuUsage.SetBounds(left, top, nbw, nbh, BoundsSpecified.All);
				this.horProgressBar_ncUserCpuUsage.SetBounds(nbw, top, w - nbw, nbh, BoundsSpecified.All);

				top += nbh;
				this.label_ncKernelCpuUsage.SetBounds(left, top, nbw, nbh, BoundsSpecified.All);
				this.horProgressBar_ncKernelCpuUsage.SetBounds(nbw, top, w - nbw, nbh, BoundsSpecified.All);

				top += nbh;
				this.checkBox1.SetBounds(left, top, nbw, nbh, BoundsSpecified.All);
				this.textBox.SetBounds(nbw, top, w - nbw, nbh, BoundsSpecified.All);

			}
			catch
			{ // возможны ошибки при нестабильных значениях
			}
			this.Invalidate();
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			ErrorCodes erc = base.InitControl(server, activate);
			if (erc != ErrorCodes.NoError)
				return erc;

			// Polling starts, when activated, only after base initialisation has succeeded; false
			// stops it.
			this.timer1.Enabled = activate;
			return ErrorCodes.NoError;
		}

		public override void DestroyControl()
		{
			this.timer1.Enabled = false;

			base.DestroyControl();
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// A hidden control skips the whole poll, including the server call.
			if (!this.Visible)
				return;

			int intVal = 0;
			Color col = Color.White;


			// GetNcUsage is called only after the null and connection checks pass. On failure the
			// five percentages are zeroed and _connected cleared, but min_update_time_mks keeps
			// its last value.
			if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions.GetNcUsage(ref _ncud) != ErrorCodes.NoError)
			{
				this.textBox.Text = "Нет соединения или не удаётся получить данные о загрузке процессоров";
				_ncud.used_ram_percent = 0;
				_ncud.allProcessesUserCpuUsage = 0;
				_ncud.allProcessesKernelCpuUsage = 0;
				_ncud.ncProcessUserCpuUsage = 0;
				_ncud.ncProcessKernelCpuUsage = 0;
				_connected = false;
			}
			else
			{ // подключены, и данные получены
				String s = "";
				s += _ncud.cpu_count.ToString()+" проц., "+_ncud.cpu_freq_MHz.ToString()+" МГц";
				// Integer division by 1048576 truncates, so 1572864 bytes shows as 1 MB.
				s += ", памяти "+ (_ncud.total_ram / 1048576).ToString() + " MB";
				s += ", доступно " + (_ncud.available_ram / 1048576).ToString() + " MB";
			    s += ", отсчёт " + _ncud.version.ToString();
				// An update period under 250000 µs is taken as monitoring off: the summary is
				// replaced and the bars go to zero. Otherwise the period is appended in ms, for
				// example 500000 µs gives "500 мс".
				if (_ncud.min_update_time_mks < 250000)
				{
					s = "Мониторинг отключен";
					this.horProgressBar_used_ram.Value = intVal;
					this.horProgressBar_allUserCpuUsage.Value = intVal;
					this.horProgressBar_allKernelCpuUsage.Value = intVal;
					this.horProgressBar_ncUserCpuUsage.Value = intVal;
					this.horProgressBar_ncKernelCpuUsage.Value = intVal;
				}
                else
                    s += ", " + (_ncud.min_update_time_mks / 1000).ToString()+" мс"; 				
				this.textBox.Text = s;
				// The checkbox is set while _connected is still false, so its CheckedChanged
				// handler returns early and does not send the state back to the server.
				if (!_connected)
				{
					if (_ncud.min_update_time_mks < 250000)
						this.checkBox1.Checked = false;
					else
						this.checkBox1.Checked = true;
					_connected = true;
				}
			}

			// With monitoring off, the labels and bar colours keep their last values.
			if (_ncud.min_update_time_mks < 250000)
				return;

			// GetPbProp turns a percentage into a bar value and a colour; the same three steps
			// repeat for each of the five bars.
			LabGuiUtilities.GetPbProp(_ncud.used_ram_percent, out intVal, out col);
			this.horProgressBar_used_ram.ForeColor = col;
			this.horProgressBar_used_ram.Value = intVal;
			this.label_used_ram.Text = "RAM "+_ncud.used_ram_percent.ToString("G3")+"%";

			LabGuiUtilities.GetPbProp(_ncud.allProcessesUserCpuUsage, out intVal, out col);
			this.horProgressBar_allUserCpuUsage.ForeColor = col;
			this.horProgressBar_allUserCpuUsage.Value = intVal;
			this.label_allUserCpuUsage.Text = "∑ User " + _ncud.allProcessesUserCpuUsage.ToString("G3")+"%";

			LabGuiUtilities.GetPbProp(_ncud.allProcessesKernelCpuUsage, out intVal, out col);
			this.horProgressBar_allKernelCpuUsage.ForeColor = col;
			this.horProgressBar_allKernelCpuUsage.Value = intVal;
			this.label_allKernelCpuUsage.Text = "∑ Kernel " + _ncud.allProcessesKernelCpuUsage.ToString("G3")+"%";

			LabGuiUtilities.GetPbProp(_ncud.ncProcessUserCpuUsage, out intVal, out col);
			this.horProgressBar_ncUserCpuUsage.ForeColor = col;
			this.horProgressBar_ncUserCpuUsage.Value = intVal;
			this.label_ncUserCpuUsage.Text = "Nc User " + _ncud.ncProcessUserCpuUsage.ToString("G3")+"%";

			LabGuiUtilities.GetPbProp(_ncud.ncProcessKernelCpuUsage, out intVal, out col);
			this.horProgressBar_ncKernelCpuUsage.ForeColor = col;
			this.horProgressBar_ncKernelCpuUsage.Value = intVal;
			this.label_ncKernelCpuUsage.Text = "Nc Kernel " + _ncud.ncProcessKernelCpuUsage.ToString("G3")+"%";
		}

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			// The box is ignored until a poll has succeeded and the server is still connected.
			if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected || !_connected)
				return;
			
			// вызываем, только если значение изменилось
			if (object.Equals(_Server.NcFunctions.IsNcUsageMonitorOn(), this.checkBox1.Checked))
				return;

			// Reached only when the box differs from the server's current monitor state, so
			// unchanged states are not sent again.
			_Server.NcFunctions.OnOffNcUsageMonitor(this.checkBox1.Checked);
		}


		#endregion
	}
}
