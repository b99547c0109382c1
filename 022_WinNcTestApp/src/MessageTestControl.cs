/*
 * Runs a message test on the connected server and reports its progress. The Start button checks
 * the input fields and calls NcFunctions.RunTest, timer1 then polls GetTestData every 500 ms to
 * drive the status line, progress bar and remaining-time estimate, and Cancel sends a RunTest with
 * test kind None. The control keeps a three-step state (Init, Ready, Run) in _state: ChangeState
 * starts or stops the timer and logs the active message count, then UpdateControls sets the status
 * text and button enabling from the state and the connection. ChangeState, UpdateControls and
 * AddStringToOutput marshal to the UI thread with BeginInvoke, so calls from other threads take
 * effect after they return.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class MessageTestControl : AbstractBaseControlLab
    {
        //////////////////////////////////////////////////////////////////////////
        // Перечисления

        // состояния
        [TypeConverter(typeof(EnumTypeConverter))]
        public enum ControlStates {
            [Description("Нет соединения")]
            Init,
            [Description("Можно запустить")]
            Ready,
            [Description("Тест запущен")]
            Run
        };


        /// <summary>
        /// Has the same signature as InternalChangeState, so ChangeState can pass it to
        /// BeginInvoke.
        /// </summary>
        public delegate void DlgControlState(ControlStates value);
        protected ControlStates _state;
        /// <summary>
        /// State before the latest change; InternalChangeState reads it to write the stop summary
        /// only on a Run to Ready transition.
        /// </summary>
        protected ControlStates _last_state;
        /// <summary>
        /// Environment.TickCount taken at Start, the base for the elapsed work time in the timer,
        /// in Cancel and in the stop summary.
        /// </summary>
        protected int _start_ticks;
        /// <summary>
        /// Cycle count requested at Start; the timer divides the polled count by it for the
        /// percentage and subtracts from it for the remaining time, and skips the percentage while
        /// it is 0.
        /// </summary>
        protected UInt32 _start_msg_count;
        /// <summary>
        /// Count from the latest GetTestData poll; reset to 0 on Start and sent back with the
        /// Cancel request.
        /// </summary>
        protected UInt32 _last_msg_count;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_title_test;
        private System.Windows.Forms.Label label_msg_type;
        private System.Windows.Forms.Label label_msg_num;
        private System.Windows.Forms.Label label_msg_count;
        private System.Windows.Forms.Label label_timeout;
        private System.Windows.Forms.ComboBox comboBox_test_kind;
        private System.Windows.Forms.TextBox textBox_number;
        private System.Windows.Forms.TextBox textBox_count;
        private System.Windows.Forms.TextBox textBox_timeout_ms;
        private System.Windows.Forms.Label label_status;
        private System.Windows.Forms.Button button_test_start;
        private System.Windows.Forms.Button button_test_cancel;
        private System.Windows.Forms.Button button_clear_output;
        private System.Windows.Forms.TextBox textBox_output;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ComboBox comboBox_msg_type;
        private System.Windows.Forms.Label label_test_kind;
        private System.Windows.Forms.ProgressBar progressBar_percent;

        //////////////////////////////////////////////////////////////////////////
        // Инициализация
        public MessageTestControl()
        {
            _start_msg_count = 0;
            _last_msg_count = 0;
            _start_ticks = Environment.TickCount;
            _state = ControlStates.Init;
            _last_state = ControlStates.Init;
            // Must run before the combo and layout lines below, which use the controls it creates.
            InitializeComponent();

            comboBox_test_kind.SelectedIndex = 0;

            // Fills the type combo with the EwiTypes names; Start turns the selected text back
            // into a value with Enum.Parse, so the items must stay the exact enum names.
            foreach (EwiTypes v in Enum.GetValues(typeof(EwiTypes))) {
                comboBox_msg_type.Items.Add(v.ToString());
            }
            // Preselects the item whose index equals the numeric value of Info.
            comboBox_msg_type.SelectedIndex = (int)EwiTypes.Info;

            ReallocateControls();
            // With no server yet this shows Disconnected and disables both buttons; its request
            // for Init is ignored because the state is already Init.
            InternalUpdateControls();
        }


        //////////////////////////////////////////////////////////////////////////
		protected override ErrorCodes InternalInitControl() {
            // Without a server the control reports an unsuitable state instead of syncing with the
            // connection.
            if (_Server == null) {
                return ErrorCodes.Error_unsuitable_state;
            }

            // Brings the state in line with the server's current connection: Ready when connected,
            // Init otherwise.
            InternalChangeConnectState(_Server.ConnectState);

            return ErrorCodes.NoError;
        }

        public override void DestroyControl()
        {
            // Stops polling before the base teardown, so no further tick reaches the server.
            timer1.Stop();
            base.DestroyControl();
        }

        //////////////////////////////////////////////////////////////////////////
        protected override void ReallocateControls() {
            int full_width = this.ClientSize.Width;
            int full_height = this.ClientSize.Height;

            // Lays the children out in rows of five columns, each a fifth of the width, with the
            // last column taking the remainder; at a width of 375, off_x is 75 and the last column
            // is 375 - 300 = 75.
            int off_x = full_width / 5;
            int off_y = 20;
            // The input row uses the test-kind combo's height rather than the 20-pixel label
            // height.
            int combo_y = comboBox_test_kind.Height;
            int y = 0;
            int x = 0;
            label_title_test.SetBounds(x, y, full_width, off_y, BoundsSpecified.All);
            y += off_y;

            x = 0;
            label_test_kind.SetBounds(x, y, off_x, off_y, BoundsSpecified.All);
            x += off_x;
            label_msg_type.SetBounds(x, y, off_x, off_y, BoundsSpecified.All);
            x += off_x;
            label_msg_num.SetBounds(x, y, off_x, off_y, BoundsSpecified.All);
            x += off_x;
            label_msg_count.SetBounds(x, y, off_x, off_y, BoundsSpecified.All);
            x += off_x;
            label_timeout.SetBounds(x, y, full_width - x, off_y, BoundsSpecified.All);
            y += off_y;

            x = 0;
            comboBox_test_kind.SetBounds(x, y, off_x, combo_y, BoundsSpecified.All);
            x += off_x;
            comboBox_msg_type.SetBounds(x, y, off_x, combo_y, BoundsSpecified.All);
            x += off_x;
            textBox_number.SetBounds(x, y, off_x, combo_y, BoundsSpecified.All);
            x += off_x;
            textBox_count.SetBounds(x, y, off_x, combo_y, BoundsSpecified.All);
            x += off_x;
            textBox_timeout_ms.SetBounds(x, y, full_width - x, combo_y, BoundsSpecified.All);
            y += combo_y;

            x = 0;
            // Status takes two thirds of the width and the progress bar the rest: 250 and 125
            // pixels at a width of 375.
            label_status.SetBounds(x, y, full_width * 2 / 3, off_y, BoundsSpecified.All);
            x += full_width * 2 / 3;
            progressBar_percent.SetBounds(x, y, full_width - x, off_y, BoundsSpecified.All);
            y += off_y;

            x = 0;
            button_test_start.SetBounds(x, y, off_x, off_y, BoundsSpecified.All);
            x += off_x;
            button_test_cancel.SetBounds(x, y, off_x, off_y, BoundsSpecified.All);
            x += off_x;
            // Leaves the third column empty, so Clear output starts at 3 * off_x and stretches to
            // the right edge.
            x += off_x;
            button_clear_output.SetBounds(x, y, full_width - x, off_y, BoundsSpecified.All);
            y += off_y;

            x = 0;
            // The output box takes whatever height is left below the button row.
            textBox_output.SetBounds(x, y, full_width, full_height - y, BoundsSpecified.All);
        }

        //////////////////////////////////////////////////////////////////////////
        protected void ChangeState(ControlStates state) {
            // Off the UI thread the change is queued with BeginInvoke, and this method returns
            // before it is applied.
            if (InvokeRequired) {
                DlgControlState dlg = new DlgControlState(InternalChangeState);
                BeginInvoke(dlg, new Object[] { state });
                return;
            }

            InternalChangeState(state);
        }

        protected void InternalChangeState(ControlStates state) {
            // A request for the current state does nothing, which also ends the mutual calls with
            // InternalUpdateControls.
            if (_state == state) {
                return;
            }

            // Without a server or its EwiHandler the request is dropped and _state keeps its old
            // value.
            if (_Server == null || _Server.EwiHandler == null) {
                return;
            }

            // _last_state is saved before _state is overwritten, so the Ready branch can tell that
            // a test has just ended.
            _last_state = _state;
            _state = state;


            List<AbstractEWI> active_list = null;

            switch (_state) {
                case ControlStates.Ready:
                    timer1.Stop();

                    // The summary is written only when coming out of Run; elapsed time is counted
                    // from the _start_ticks set on Start.
                    if (_last_state == ControlStates.Run) {
                        active_list = _Server.EwiHandler.GetActiveMessagesList(false);
                        if (active_list != null) {
                            long wr_time_ms = Environment.TickCount - _start_ticks;
                            TimeSpan wr_time = TimeSpan.FromMilliseconds(wr_time_ms);
                            AddStringToOutput("Test stopped, active messages " + active_list.Count.ToString() + ", work time " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(wr_time) + " !" );
                        }
                    }
                    break;

                // Logs the active message count and starts polling; a null list skips only the log
                // line.
                case ControlStates.Run:
                    active_list = _Server.EwiHandler.GetActiveMessagesList(false);
                    if (active_list != null) {
                        AddStringToOutput("Test started, active messages " + active_list.Count.ToString() + " !");
                    }
                    timer1.Start();
                    break;

                default:
                    timer1.Stop();
                    break;
            }

            // Refreshes the buttons and status text for the new state.
            UpdateControls();
        }
        
      
        protected void UpdateControls() {
            if (InvokeRequired) {
                DlgVoid dlg = new DlgVoid(InternalUpdateControls);
                BeginInvoke(dlg, null);
                return;
            }

            InternalUpdateControls();
        }
        
        /// <summary>
        /// Sets the status text, buttons and progress bar from the connection and _state, and may
        /// itself change the state.
        /// </summary>
        protected void InternalUpdateControls() {
            bool enable = true;

            // A missing server, missing NcFunctions or any state other than Connected counts as
            // disconnected.
            if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected) {
                enable = false;                
            }

            if (!enable) {
                label_status.Text = "Disconnected";
                button_test_start.Enabled = false;
                button_test_cancel.Enabled = false;
                progressBar_percent.Value = 0;

                // Forces Init; if the state changed, InternalChangeState calls back here once
                // more, and that call ends at the same branch with no further change.
                InternalChangeState(ControlStates.Init);
                return;
            }

            switch (_state)
            {
                case ControlStates.Init:
                    // With a live connection, Init moves straight to Ready, and the nested
                    // UpdateControls call sets the Ready texts; if EwiHandler is null the state
                    // stays Init and the labels keep their old values.
                    InternalChangeState(ControlStates.Ready);
                    break;

                case ControlStates.Ready:
                    label_status.Text = "Ready";
                    button_test_start.Enabled = true;
                    button_test_cancel.Enabled = false;
                    progressBar_percent.Value = 0;
                    break;

                case ControlStates.Run:
                    label_status.Text = "Run";
                    button_test_start.Enabled = false;
                    button_test_cancel.Enabled = true;
                    // The bar is reset here, and the timer sets it again on its next tick.
                    progressBar_percent.Value = 0;
                    break;

                default:
                    label_status.Text = "";
                    button_test_start.Enabled = false;
                    button_test_cancel.Enabled = false;
                    progressBar_percent.Value = 0;
                    break;
            }
        }

        //////////////////////////////////////////////////////////////////////////
        public void AddStringToOutput(string text) {
            // Same marshalling as ChangeState: off the UI thread the line is appended later.
            if (InvokeRequired) {
                DlgString dlg = new DlgString(InternalAddStringToOutput);
                BeginInvoke(dlg, new Object[] { text });
                return;
            }

            InternalAddStringToOutput(text);
        } 

        public void InternalAddStringToOutput(string text)
        {
            // Text sent before the window handle exists is dropped.
            if (!IsHandleCreated)
            {
                return;
            }

            text = text + "\r\n";
            string tt = textBox_output.Text;
            // Once the box holds more than 65536 characters, the oldest 1024 are cut before
            // appending; 70000 characters become 68976, so the box stays near that size.
            if (!String.IsNullOrEmpty(tt) && tt.Length > 65536 )
            {
                tt = tt.Substring(1024);
            }
            textBox_output.Text = tt + text;
            // Moves the caret to the end and scrolls to it, so the newest line is visible.
            textBox_output.Select(textBox_output.Text.Length, textBox_output.Text.Length);
            textBox_output.ScrollToCaret();
        }

        /// <summary>
        /// Connected maps to Ready and any other state to Init, through ChangeState, which marshals
        /// if called off the UI thread.
        /// </summary>
        protected override void InternalChangeConnectState(ConnectStates state) {
            if (state == ConnectStates.Connected) {
                ChangeState(ControlStates.Ready);
            } else {
                ChangeState(ControlStates.Init);
            }           
        }
        
        private void button_test_start_Click(object sender, EventArgs e)
        {
            // Start does nothing unless the server is connected and NcFunctions is available.
            if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }

            TestData_t td = new TestData_t();
            // Index 0 of the test-kind combo is Set & Clear; any other index is Pulse.
            if (comboBox_test_kind.SelectedIndex == 0) {
                td.test_kind = TestKinds.SetClearMessages;
            }
            else {
                td.test_kind = TestKinds.PulseMessages;
            }

            // Number and timeout accept 0, but a zero cycle count is rejected; each bad field logs
            // a line and aborts before anything is sent.
            if (!UInt32.TryParse(textBox_number.Text, out td.msg_number)) {
                AddStringToOutput("Incorrect value of EWI number");
                return;
            }

            if (!UInt32.TryParse(textBox_count.Text, out td.msg_count) || td.msg_count == 0) {
                AddStringToOutput("Incorrect value of cycles count");
                return;
            }

            if ( !UInt32.TryParse(textBox_timeout_ms.Text, out td.msg_timeout_ms) ) {
                AddStringToOutput("Incorrect value of timeout");
                return;
            }

            string type_name = (string) comboBox_msg_type.SelectedItem;
            EwiTypes msg_type = (EwiTypes) Enum.Parse(typeof(EwiTypes), type_name);
            td.msg_type = (UInt32)msg_type;
            // If the server refuses the start, the state and counters are left untouched.
            if (_Server.NcFunctions.RunTest(ref td) != ErrorCodes.NoError) {
                AddStringToOutput("Error of RunTest(Start)");
                return;
            }

            // Counters are reset only after RunTest succeeds; the td.msg_count value after the
            // call becomes the 100 % mark for the timer.
            _start_ticks = Environment.TickCount;
            _start_msg_count = td.msg_count;
            _last_msg_count = 0;

            // Entering Run logs the start line and starts timer1.
            ChangeState(ControlStates.Run);
        }

        private void button_test_cancel_Click(object sender, EventArgs e){
            if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected) {
                return;
            }

            // Cancel is a RunTest with test kind None that carries the last polled count.
            TestData_t td = new TestData_t();
            td.test_kind = TestKinds.None;
            td.msg_count = _last_msg_count;

            if (_Server.NcFunctions.RunTest(ref td) != ErrorCodes.NoError) {
                AddStringToOutput("Error of RunTest(Cancel)");
                return;
            }

            // Cancel does not leave Run; the switch to Ready happens in timer1_Tick when the
            // polled data report test kind None.
            long wr_time_ms = Environment.TickCount - _start_ticks;
            TimeSpan wr_time = TimeSpan.FromMilliseconds(wr_time_ms);
            AddStringToOutput("Test cancelled, work time " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(wr_time) + " !");
        }

      private void button_clear_output_Click(object sender, EventArgs e) {
            textBox_output.Text = "";
        }

        /// <summary>
        /// Polls the running test, updates the progress bar and status line, and ends the run when
        /// the server reports test kind None.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) {
            if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected) {
                return;
            }

            TestData_t td = new TestData_t();            
            if (_Server.NcFunctions.GetTestData(ref td) != ErrorCodes.NoError) {
                AddStringToOutput("Error of GetTestData()");
                return;
            }

            int current_ticks = Environment.TickCount;
            long wr_time_ms = current_ticks - _start_ticks;
            TimeSpan wr_time = TimeSpan.FromMilliseconds(wr_time_ms);
            string wrt_str = PcNcFormatUtilities.GetStringTimeFromTimeSpan(wr_time);
            double wrt_sec = wr_time_ms / 1000.0;
            string str = "";
            double prc = 0.0;
            int pi = 0;

            // The polled count is treated as the cycles done so far and is kept for Cancel.
            _last_msg_count = td.msg_count;

            // Example: 2500 of 10000 gives 25.0 % and a bar value of 25, and values over 100 are
            // capped at 100; with a start count of 0 the text shows 0.0 % and the bar is left
            // alone.
            if (_start_msg_count > 0) {
                prc = _last_msg_count * 100.0 / _start_msg_count;
                pi = (int)prc;
                if (pi > 100) {
                    pi = 100;
                }
                progressBar_percent.Value = pi;
            }

            str = prc.ToString("F1") + " % ";

            // Rate is cycles per elapsed second: 2500 cycles after 5 s gives 500.0 cycl/sec, and
            // the remaining 7500 cycles give a rest of 15 s.
            if (wrt_sec > 0.0) {
                double cps = _last_msg_count / wrt_sec;
                str += ", " + cps.ToString("F1") + " cycl/sec";

                if (cps > 0.0) {
                    TimeSpan rest_time = TimeSpan.FromSeconds((int)((int)(_start_msg_count - _last_msg_count) / cps));
                    string rst_str = PcNcFormatUtilities.GetStringTimeFromTimeSpan(rest_time);
                    str += ", rest " + rst_str;
                }
            }

            // Test kind None means the server has stopped the test, so the final line goes to the
            // output and the state returns to Ready, which stops the timer and writes the summary.
            if (td.test_kind == TestKinds.None) {
                str = "End, " + str;
                AddStringToOutput(str);
                ChangeState(ControlStates.Ready);
            }
            else {
                str = "Run, " + str;
                // While the test runs, the line only replaces the status label.
                label_status.Text = str;
            }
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label_title_test = new System.Windows.Forms.Label();
            this.label_msg_type = new System.Windows.Forms.Label();
            this.label_msg_num = new System.Windows.Forms.Label();
            this.label_msg_count = new System.Windows.Forms.Label();
            this.label_timeout = new System.Windows.Forms.Label();
            this.comboBox_test_kind = new System.Windows.Forms.ComboBox();
            this.textBox_number = new System.Windows.Forms.TextBox();
            this.textBox_count = new System.Windows.Forms.TextBox();
            this.textBox_timeout_ms = new System.Windows.Forms.TextBox();
            this.label_status = new System.Windows.Forms.Label();
            this.button_test_start = new System.Windows.Forms.Button();
            this.button_test_cancel = new System.Windows.Forms.Button();
            this.button_clear_output = new System.Windows.Forms.Button();
            this.textBox_output = new System.Windows.Forms.TextBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.comboBox_msg_type = new System.Windows.Forms.ComboBox();
            this.label_test_kind = new System.Windows.Forms.Label();
            this.progressBar_percent = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // label_title_test
            // 
            this.label_title_test.Location = new System.Drawing.Point(9, 0);
            this.label_title_test.Name = "label_title_test";
            this.label_title_test.Size = new System.Drawing.Size(363, 17);
            this.label_title_test.TabIndex = 0;
            this.label_title_test.Text = "Messages test";
            this.label_title_test.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_msg_type
            // 
            this.label_msg_type.Location = new System.Drawing.Point(74, 31);
            this.label_msg_type.Name = "label_msg_type";
            this.label_msg_type.Size = new System.Drawing.Size(72, 17);
            this.label_msg_type.TabIndex = 2;
            this.label_msg_type.Text = "Type";
            this.label_msg_type.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_msg_num
            // 
            this.label_msg_num.Location = new System.Drawing.Point(143, 31);
            this.label_msg_num.Name = "label_msg_num";
            this.label_msg_num.Size = new System.Drawing.Size(72, 17);
            this.label_msg_num.TabIndex = 3;
            this.label_msg_num.Text = "Number";
            this.label_msg_num.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_msg_count
            // 
            this.label_msg_count.Location = new System.Drawing.Point(209, 31);
            this.label_msg_count.Name = "label_msg_count";
            this.label_msg_count.Size = new System.Drawing.Size(72, 17);
            this.label_msg_count.TabIndex = 4;
            this.label_msg_count.Text = "Msg count";
            this.label_msg_count.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_timeout
            // 
            this.label_timeout.Location = new System.Drawing.Point(291, 31);
            this.label_timeout.Name = "label_timeout";
            this.label_timeout.Size = new System.Drawing.Size(72, 17);
            this.label_timeout.TabIndex = 5;
            this.label_timeout.Text = "Timeout, ms";
            this.label_timeout.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // comboBox_test_kind
            // 
            this.comboBox_test_kind.FormattingEnabled = true;
            this.comboBox_test_kind.Items.AddRange(new object[] {
            "Set & Clear",
            "Pulse"});
            this.comboBox_test_kind.Location = new System.Drawing.Point(12, 56);
            this.comboBox_test_kind.Name = "comboBox_test_kind";
            this.comboBox_test_kind.Size = new System.Drawing.Size(66, 21);
            this.comboBox_test_kind.TabIndex = 6;
            // 
            // textBox_number
            // 
            this.textBox_number.Location = new System.Drawing.Point(146, 57);
            this.textBox_number.Name = "textBox_number";
            this.textBox_number.Size = new System.Drawing.Size(76, 20);
            this.textBox_number.TabIndex = 8;
            this.textBox_number.Text = "1990";
            this.textBox_number.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_count
            // 
            this.textBox_count.Location = new System.Drawing.Point(212, 57);
            this.textBox_count.Name = "textBox_count";
            this.textBox_count.Size = new System.Drawing.Size(76, 20);
            this.textBox_count.TabIndex = 9;
            this.textBox_count.Text = "10000";
            this.textBox_count.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBox_timeout_ms
            // 
            this.textBox_timeout_ms.Location = new System.Drawing.Point(287, 57);
            this.textBox_timeout_ms.Name = "textBox_timeout_ms";
            this.textBox_timeout_ms.Size = new System.Drawing.Size(76, 20);
            this.textBox_timeout_ms.TabIndex = 10;
            this.textBox_timeout_ms.Text = "5000";
            this.textBox_timeout_ms.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label_status
            // 
            this.label_status.Location = new System.Drawing.Point(9, 83);
            this.label_status.Name = "label_status";
            this.label_status.Size = new System.Drawing.Size(225, 17);
            this.label_status.TabIndex = 11;
            this.label_status.Text = "Disconnected";
            this.label_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_test_start
            // 
            this.button_test_start.Location = new System.Drawing.Point(14, 103);
            this.button_test_start.Name = "button_test_start";
            this.button_test_start.Size = new System.Drawing.Size(76, 23);
            this.button_test_start.TabIndex = 12;
            this.button_test_start.Text = "Start";
            this.button_test_start.UseVisualStyleBackColor = true;
            this.button_test_start.Click += new System.EventHandler(this.button_test_start_Click);
            // 
            // button_test_cancel
            // 
            this.button_test_cancel.Location = new System.Drawing.Point(99, 103);
            this.button_test_cancel.Name = "button_test_cancel";
            this.button_test_cancel.Size = new System.Drawing.Size(76, 23);
            this.button_test_cancel.TabIndex = 13;
            this.button_test_cancel.Text = "Cancel";
            this.button_test_cancel.UseVisualStyleBackColor = true;
            this.button_test_cancel.Click += new System.EventHandler(this.button_test_cancel_Click);
            // 
            // button_clear_output
            // 
            this.button_clear_output.Location = new System.Drawing.Point(266, 103);
            this.button_clear_output.Name = "button_clear_output";
            this.button_clear_output.Size = new System.Drawing.Size(76, 23);
            this.button_clear_output.TabIndex = 14;
            this.button_clear_output.Text = "Clear output";
            this.button_clear_output.UseVisualStyleBackColor = true;
            this.button_clear_output.Click += new System.EventHandler(this.button_clear_output_Click);
            // 
            // textBox_output
            // 
            this.textBox_output.Location = new System.Drawing.Point(21, 158);
            this.textBox_output.Multiline = true;
            this.textBox_output.Name = "textBox_output";
            this.textBox_output.ReadOnly = true;
            this.textBox_output.Size = new System.Drawing.Size(321, 131);
            this.textBox_output.TabIndex = 15;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // comboBox_msg_type
            // 
            this.comboBox_msg_type.FormattingEnabled = true;
            this.comboBox_msg_type.Location = new System.Drawing.Point(77, 56);
            this.comboBox_msg_type.Name = "comboBox_msg_type";
            this.comboBox_msg_type.Size = new System.Drawing.Size(66, 21);
            this.comboBox_msg_type.TabIndex = 7;
            // 
            // label_test_kind
            // 
            this.label_test_kind.Location = new System.Drawing.Point(11, 31);
            this.label_test_kind.Name = "label_test_kind";
            this.label_test_kind.Size = new System.Drawing.Size(72, 17);
            this.label_test_kind.TabIndex = 1;
            this.label_test_kind.Text = "Test";
            this.label_test_kind.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar_percent
            // 
            this.progressBar_percent.Location = new System.Drawing.Point(261, 77);
            this.progressBar_percent.Name = "progressBar_percent";
            this.progressBar_percent.Size = new System.Drawing.Size(102, 23);
            this.progressBar_percent.TabIndex = 16;
            // 
            // MessageTestControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.progressBar_percent);
            this.Controls.Add(this.label_test_kind);
            this.Controls.Add(this.comboBox_msg_type);
            this.Controls.Add(this.textBox_output);
            this.Controls.Add(this.button_clear_output);
            this.Controls.Add(this.button_test_cancel);
            this.Controls.Add(this.button_test_start);
            this.Controls.Add(this.label_status);
            this.Controls.Add(this.textBox_timeout_ms);
            this.Controls.Add(this.textBox_count);
            this.Controls.Add(this.textBox_number);
            this.Controls.Add(this.comboBox_test_kind);
            this.Controls.Add(this.label_timeout);
            this.Controls.Add(this.label_msg_count);
            this.Controls.Add(this.label_msg_num);
            this.Controls.Add(this.label_msg_type);
            this.Controls.Add(this.label_title_test);
            this.Name = "MessageTestControl";
            this.Size = new System.Drawing.Size(375, 304);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
