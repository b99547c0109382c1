/*
 * Shows machine load in a WinForms user control as five vertical bars, each with a label under it:
 * RAM use, user and kernel CPU load for all processes, and the same two loads for the Nc process.
 * A read-only text box under the labels holds the CPU count, the frequency and the RAM totals.
 * InitControl turns on a 500 ms timer only after base initialization succeeds. While the control
 * is visible, each tick fills the shared _ncud struct through the server's GetNcUsage, then
 * redraws the bars, their colors and the labels from it. ReallocateControls replaces the designer
 * positions with five equal columns and puts the text box at the bottom, and DestroyControl stops
 * the timer before detaching the server.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcCommClient;

namespace WinNcTestApp
{
    // Вертикальная версия LabNcUsageControl
    public class LabNcUsageControlVert : AbstractBaseControlLab
    {
        protected System.ComponentModel.IContainer components;
        private LabVerticalProgressBar verticalProgressBar_used_ram;
        private LabVerticalProgressBar verticalProgressBar_allUserCpuUsage;
        private LabVerticalProgressBar verticalProgressBar_allKernelCpuUsage;
        private LabVerticalProgressBar verticalProgressBar_ncUserCpuUsage;
        private LabVerticalProgressBar verticalProgressBar_ncKernelCpuUsage;
        private System.Windows.Forms.Label label_used_ram;
        private System.Windows.Forms.Label label_allUserCpuUsage;
        private System.Windows.Forms.Label label_allKernelCpuUsage;
        private System.Windows.Forms.Label label_ncUserCpuUsage;
        private System.Windows.Forms.Label label_ncKernelCpuUsage;
        private System.Windows.Forms.TextBox textBox;
        private System.Windows.Forms.Timer timer1;



        /// <summary>
        /// Filled by reference on each successful tick and kept between ticks; on failure only the
        /// five load fields are zeroed, so the CPU and RAM totals keep their last values but are
        /// not shown.
        /// </summary>
        protected NcUsageData_t _ncud;

        public LabNcUsageControlVert()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it calls SetBounds on the controls
            // created there.
            ReallocateControls();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label_used_ram = new System.Windows.Forms.Label();
            this.label_allUserCpuUsage = new System.Windows.Forms.Label();
            this.label_allKernelCpuUsage = new System.Windows.Forms.Label();
            this.label_ncUserCpuUsage = new System.Windows.Forms.Label();
            this.label_ncKernelCpuUsage = new System.Windows.Forms.Label();
            this.textBox = new System.Windows.Forms.TextBox();
            this.verticalProgressBar_used_ram = new WinNcTestApp.LabVerticalProgressBar();
            this.verticalProgressBar_allUserCpuUsage = new WinNcTestApp.LabVerticalProgressBar();
            this.verticalProgressBar_allKernelCpuUsage = new WinNcTestApp.LabVerticalProgressBar();
            this.verticalProgressBar_ncUserCpuUsage = new WinNcTestApp.LabVerticalProgressBar();
            this.verticalProgressBar_ncKernelCpuUsage = new WinNcTestApp.LabVerticalProgressBar();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label_used_ram
            // 
            this.label_used_ram.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_used_ram.Location = new System.Drawing.Point(17, 235);
            this.label_used_ram.Name = "label_used_ram";
            this.label_used_ram.Size = new System.Drawing.Size(20, 23);
            this.label_used_ram.TabIndex = 6;
            this.label_used_ram.Text = "RAM";
            this.label_used_ram.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // label_allUserCpuUsage
            // 
            this.label_allUserCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_allUserCpuUsage.Location = new System.Drawing.Point(71, 235);
            this.label_allUserCpuUsage.Name = "label_allUserCpuUsage";
            this.label_allUserCpuUsage.Size = new System.Drawing.Size(20, 23);
            this.label_allUserCpuUsage.TabIndex = 7;
            this.label_allUserCpuUsage.Text = "∑ U";
            this.label_allUserCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // label_allKernelCpuUsage
            // 
            this.label_allKernelCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_allKernelCpuUsage.Location = new System.Drawing.Point(112, 235);
            this.label_allKernelCpuUsage.Name = "label_allKernelCpuUsage";
            this.label_allKernelCpuUsage.Size = new System.Drawing.Size(23, 23);
            this.label_allKernelCpuUsage.TabIndex = 8;
            this.label_allKernelCpuUsage.Text = "∑ K";
            this.label_allKernelCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // label_ncUserCpuUsage
            // 
            this.label_ncUserCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_ncUserCpuUsage.Location = new System.Drawing.Point(167, 235);
            this.label_ncUserCpuUsage.Name = "label_ncUserCpuUsage";
            this.label_ncUserCpuUsage.Size = new System.Drawing.Size(20, 23);
            this.label_ncUserCpuUsage.TabIndex = 9;
            this.label_ncUserCpuUsage.Text = "Nc K";
            this.label_ncUserCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // label_ncKernelCpuUsage
            // 
            this.label_ncKernelCpuUsage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_ncKernelCpuUsage.Name = "label_ncUserCpuUsage";
            this.label_ncKernelCpuUsage.Size = new System.Drawing.Size(20, 23);
            this.label_ncKernelCpuUsage.TabIndex = 10;
            this.label_ncKernelCpuUsage.Text = "Nc U";
            this.label_ncKernelCpuUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            // 
            // textBox
            // 
            this.textBox.Location = new System.Drawing.Point(15, 309);
            this.textBox.Multiline = true;
            this.textBox.Name = "textBox";
            this.textBox.ReadOnly = true;
            this.textBox.Size = new System.Drawing.Size(210, 108);
            this.textBox.TabIndex = 11;
            // 
            // verticalProgressBar_used_ram
            // 
            this.verticalProgressBar_used_ram.Location = new System.Drawing.Point(20, 70);
            this.verticalProgressBar_used_ram.Name = "verticalProgressBar_used_ram";
            this.verticalProgressBar_used_ram.Size = new System.Drawing.Size(17, 144);
            this.verticalProgressBar_used_ram.TabIndex = 1;
            // 
            // verticalProgressBar_allUserCpuUsage
            // 
            this.verticalProgressBar_allUserCpuUsage.Location = new System.Drawing.Point(71, 70);
            this.verticalProgressBar_allUserCpuUsage.Name = "verticalProgressBar_allUserCpuUsage";
            this.verticalProgressBar_allUserCpuUsage.Size = new System.Drawing.Size(17, 144);
            this.verticalProgressBar_allUserCpuUsage.TabIndex = 2;
            // 
            // verticalProgressBar_allKernelCpuUsage
            // 
            this.verticalProgressBar_allKernelCpuUsage.Location = new System.Drawing.Point(112, 70);
            this.verticalProgressBar_allKernelCpuUsage.Name = "verticalProgressBar_allKernelCpuUsage";
            this.verticalProgressBar_allKernelCpuUsage.Size = new System.Drawing.Size(17, 144);
            this.verticalProgressBar_allKernelCpuUsage.TabIndex = 3;
            // 
            // verticalProgressBar_ncUserCpuUsage
            // 
            this.verticalProgressBar_ncUserCpuUsage.Location = new System.Drawing.Point(167, 70);
            this.verticalProgressBar_ncUserCpuUsage.Name = "verticalProgressBar_ncUserCpuUsage";
            this.verticalProgressBar_ncUserCpuUsage.Size = new System.Drawing.Size(17, 144);
            this.verticalProgressBar_ncUserCpuUsage.TabIndex = 4;
            // 
            // verticalProgressBar_ncKernelCpuUsage
            // 
            this.verticalProgressBar_ncKernelCpuUsage.Location = new System.Drawing.Point(209, 70);
            this.verticalProgressBar_ncKernelCpuUsage.Name = "verticalProgressBar_ncKernelCpuUsage";
            this.verticalProgressBar_ncKernelCpuUsage.Size = new System.Drawing.Size(17, 144);
            this.verticalProgressBar_ncKernelCpuUsage.TabIndex = 5;

            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // LabNcUsageControlHor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.label_used_ram);
            this.Controls.Add(this.label_allUserCpuUsage);
            this.Controls.Add(this.label_allKernelCpuUsage);
            this.Controls.Add(this.label_ncUserCpuUsage);
            this.Controls.Add(this.label_ncKernelCpuUsage);
            this.Controls.Add(this.verticalProgressBar_used_ram);
            this.Controls.Add(this.verticalProgressBar_allUserCpuUsage);
            this.Controls.Add(this.verticalProgressBar_allKernelCpuUsage);
            this.Controls.Add(this.verticalProgressBar_ncUserCpuUsage);
            this.Controls.Add(this.verticalProgressBar_ncKernelCpuUsage);
            this.Name = "LabNcUsageControlHor";
            this.Size = new System.Drawing.Size(250, 428);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void ReallocateControls()
        {
            int w = this.ClientSize.Width;
            int h = this.ClientSize.Height;

            // Bars get the height left after the label row and the text box; with h = 428, rh =
            // 428 - 70 = 358.
            int textH = 30;
            int labelH = 40;
            int rh = h - (labelH + textH);
            // A control shorter than 70 px would give a negative bar height; then h = 60 gives 20
            // px each to bars, labels and text box.
            if (rh < 0)
            {
                textH = h / 3;
                labelH = h / 3;
                rh = h / 3;
            }

            int y = 0;
            int x = 0;
            // With w = 250, rw = 50 and columns start at 0, 50, 100, 150, 200; with w = 252 the
            // last column gets w - x = 52, taking the leftover pixels.
            int rw = w / 5;
            // Any exception thrown while positioning is discarded, and the control is still
            // invalidated.
            try
            {
                verticalProgressBar_used_ram.SetBounds(x, y, rw, rh, BoundsSpecified.All);
                // Each label sits directly under its bar, at y = rh, in the same column width.
                label_used_ram.SetBounds(x, rh, rw, textH, BoundsSpecified.All);
                x += rw;
                verticalProgressBar_allUserCpuUsage.SetBounds(x, y, rw, rh, BoundsSpecified.All);
                label_allUserCpuUsage.SetBounds(x, rh, rw, textH, BoundsSpecified.All);
                x += rw;
                verticalProgressBar_allKernelCpuUsage.SetBounds(x, y, rw, rh, BoundsSpecified.All);
                label_allKernelCpuUsage.SetBounds(x, rh, rw, textH, BoundsSpecified.All);
                x += rw;
                verticalProgressBar_ncUserCpuUsage.SetBounds(x, y, rw, rh, BoundsSpecified.All);
                label_ncUserCpuUsage.SetBounds(x, rh, rw, textH, BoundsSpecified.All);
                x += rw;
                rw = w - x;
                verticalProgressBar_ncKernelCpuUsage.SetBounds(x, y, rw, rh, BoundsSpecified.All);
                label_ncKernelCpuUsage.SetBounds(x, rh, rw, textH, BoundsSpecified.All);

                x = 0;
                y = rh + textH;
                // The text box gets what remains, h - rh - textH, which equals labelH (40 px)
                // unless the short-height fallback ran.
                textBox.SetBounds(x, y, w - x, h - y, BoundsSpecified.All);
            }
            catch { 
            }
            this.Invalidate();
        }

        // Можно не переопределять OnPaint, там нет ничего полезного.

        /// <summary>Подготовить виджеты к отображению</summary>
        /// <param name="server">Соединение с сервером</param>
        /// <param name="activate">false - остановка работы</param>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes rc = base.InitControl(server, activate);
            // A base failure is returned unchanged and the timer is left as it was.
            if (rc != ErrorCodes.NoError) return rc;
            // Polling starts, when activated, only after base initialization succeeds; false
            // stops it.
            timer1.Enabled = activate;
            return ErrorCodes.NoError;
        }

        /// <summary>Отцепить сервер, больше не вызывать никакие функции сервера</summary>
        public override void DestroyControl()
        {
            // Stopped first so no tick can call into the server while or after the base detaches
            // it.
            timer1.Enabled = false;
            base.DestroyControl();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // A hidden control skips the whole tick, so bars and labels keep their last values.
            if (!Visible) return;

            // Обновляем надписи и виджеты

            if (_Server == null ||
                _Server.NcFunctions == null ||
                _Server.ConnectState != ConnectStates.Connected ||
                _Server.NcFunctions.GetNcUsage(ref _ncud) != ErrorCodes.NoError)
            {
                textBox.Text = "Нет соединения или не удаётся получить данные о загрузке процессоров";
                // Zeroing makes the bars and labels below drop to 0 instead of showing stale load.
                _ncud.used_ram_percent = 0;
                _ncud.allProcessesUserCpuUsage = 0;
                _ncud.allProcessesKernelCpuUsage = 0;
                _ncud.ncProcessUserCpuUsage = 0;
                _ncud.ncProcessKernelCpuUsage = 0;
            }
            else
            {
                string s = "";

                s += _ncud.cpu_count.ToString() + " проц., " + _ncud.cpu_freq_MHz.ToString() + " МГц";
                // Integer division by 1 048 576 drops any fraction; 8 589 934 592 becomes 8192.
                s += "\r\n" + (_ncud.total_ram / (1024 * 1024)).ToString() + " MB";
                s += ", доступно " + (_ncud.available_ram / (1024 * 1024)).ToString() + " MB";

                textBox.Text = s;
            }

            // Обновляем виджеты
            int v;
            Color c;

            // GetPbProp returns, through out, the bar value and the bar color for the given
            // percentage.
            LabGuiUtilities.GetPbProp(_ncud.used_ram_percent, out v, out c);
            verticalProgressBar_used_ram.ForeColor = c;
            verticalProgressBar_used_ram.Value = v;
            // "G3" keeps at most three significant digits, so 45.678 shows as 45.7 and 100 stays
            // 100.
            label_used_ram.Text = "RAM\r\n" + _ncud.used_ram_percent.ToString("G3");

            LabGuiUtilities.GetPbProp(_ncud.allProcessesUserCpuUsage, out v, out c);
            verticalProgressBar_allUserCpuUsage.ForeColor = c;
            verticalProgressBar_allUserCpuUsage.Value = v;
            label_allUserCpuUsage.Text = "∑ U\r\n" +
                _ncud.allProcessesUserCpuUsage.ToString("G3");

            LabGuiUtilities.GetPbProp(_ncud.allProcessesKernelCpuUsage, out v, out c);
            verticalProgressBar_allKernelCpuUsage.ForeColor = c;
            verticalProgressBar_allKernelCpuUsage.Value = v;
            label_allKernelCpuUsage.Text = "∑ K\r\n" + _ncud.allProcessesKernelCpuUsage.ToString("G3");

            LabGuiUtilities.GetPbProp(_ncud.ncProcessUserCpuUsage, out v, out c);
            verticalProgressBar_ncUserCpuUsage.ForeColor = c;
            verticalProgressBar_ncUserCpuUsage.Value = v;
            label_ncUserCpuUsage.Text = "Nc U\r\n" + _ncud.ncProcessUserCpuUsage.ToString("G3");

            LabGuiUtilities.GetPbProp(_ncud.ncProcessKernelCpuUsage, out v, out c);
            verticalProgressBar_ncKernelCpuUsage.ForeColor = c;
            verticalProgressBar_ncKernelCpuUsage.Value = v;
            // Each label's text is rebuilt on every tick, replacing the designer text.
            label_ncKernelCpuUsage.Text = "Nc K\r\n" + _ncud.ncProcessKernelCpuUsage.ToString("G3");
        }
    }
}
