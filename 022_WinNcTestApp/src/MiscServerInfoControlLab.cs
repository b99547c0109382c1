/*
 * Shows statistics on asynchronous packets received from the server in a read-only text box,
 * refreshed once a second by timer1 while the server is connected and the control is visible.
 * InitControl subscribes to the server's ChangeConnectState event and enables the timer after the
 * base setup succeeds. DestroyControl disables the timer and unsubscribes before the base
 * teardown. If reading the figures throws, the box keeps its previous text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp {
    public class MiscServerInfoControlLab : AbstractBaseControlLab {
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Timer timer1;
        protected System.Windows.Forms.TextBox textBox_info;

        //////////////////////////////////////////////////////////////////////////
        public MiscServerInfoControlLab() {
            InitializeComponent();
            ReallocateControls();
        }

        // Перестройка клиентской зоны окна
        protected override void ReallocateControls() {
            // There is no child layout here, because the text box docks to fill the control, so
            // only a repaint is requested.
            this.Invalidate();
        }

        //////////////////////////////////////////////////////////////////////////
        public override ErrorCodes InitControl(AbstractServer server, bool activate) {
            // On failure the base result is returned unchanged, with no subscription and no timer
            // change.
            ErrorCodes res = base.InitControl(server, activate);

            if (res != ErrorCodes.NoError) {
                return res;
            }

            if (_Server != null) {
                _Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);
            }

            if (timer1 != null) {
                timer1.Enabled = true;
            }

            return ErrorCodes.NoError;
        }

        void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args) {
            ConnectStates state = args.state;
            
        }

        public override void DestroyControl() {
            if (timer1 != null) {
                timer1.Enabled = false;
            }
            if (_Server != null) {
                // A new delegate for the same target and method compares equal, so this removes
                // the handler added in InitControl.
                _Server.ChangeConnectState -= new OnChangeConnectState(_Server_ChangeConnectState);
            }
            base.DestroyControl();
        }

        //////////////////////////////////////////////////////////////////////////
        private void timer1_Tick(object sender, EventArgs e) {
            UpdateData();
        }

        //////////////////////////////////////////////////////////////////////////
        protected virtual void UpdateData()
        {
            // Skips the refresh while disconnected, hidden or without ServerInfo, so the last text
            // stays on screen.
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected || !Visible || _Server.ServerInfo == null)
            {
                return;
            }

            AsyncConnectInfo async_info;
            string str = "";
            try
            {
                // An exception while reading AsyncInfo or its figures abandons this refresh; the
                // text box is assigned only after the whole string is built.
                async_info = _Server.ServerInfo.AsyncInfo;

                // Информация об асинхронных пакетах, полученных с сервера
                str += "Асинхронные сообщения (";
                str += async_info.PacketsCount.ToString();
                str += " пакетов):\r\n";
                str = str + "Принято " + async_info.ReceivedDataKB.ToString("F3") + " КБ\r\n";
                str = str + "Обработано " + async_info.HandledDataKB.ToString("F3") + " КБ\r\n";
                str = str + "Удалено " + async_info.DeletedDataKB.ToString("F3") + " КБ\r\n";
                str = str + "Разница " + async_info.UnhandledDataKB.ToString("F3") + " КБ\r\n";
                str = str + "Максимум " + async_info.MaxUnhandledDataKB.ToString("F3") + " КБ\r\n";
            }
            catch
            {
                // Если необходимые данные отсутствуют по каким-то причинам
                // (например, коннект произошёл, а данные ещё не обновились, или сервер работал,
                // а потом отвалился и был перезапущен) - просто выходим
                // (до появления данных)
                return;
            }

            // Обновление информации в окне просмотра
            textBox_info.Text = str;
        }

        //////////////////////////////////////////////////////////////////////////
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// timer1 is already enabled here, so ticks can arrive before InitControl; UpdateData's
        /// null check on _Server covers that case.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.textBox_info = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // textBox_info
            // 
            this.textBox_info.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_info.Location = new System.Drawing.Point(0, 0);
            this.textBox_info.Multiline = true;
            this.textBox_info.Name = "textBox_info";
            this.textBox_info.ReadOnly = true;
            this.textBox_info.Size = new System.Drawing.Size(282, 274);
            this.textBox_info.TabIndex = 0;
            // 
            // MiscServerInfoControlLab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox_info);
            this.Name = "MiscServerInfoControlLab";
            this.Size = new System.Drawing.Size(282, 274);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
