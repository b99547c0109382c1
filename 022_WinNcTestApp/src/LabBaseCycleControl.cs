/*
 * Provides a WinForms control with a start/stop button and a period text box that hands a
 * bool-returning delegate, the entered period and normal thread priority to a BaseCycleHelper. A
 * button click toggles between Start and Stop. Start creates the helper, subscribes to its
 * StartStop event and starts it. Stop stops, disposes and clears the helper. Both raise this
 * control's own StartStop event. Helper notifications are marshalled to the UI thread, where a
 * reported stop tears the cycle down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;

namespace WinNcTestApp
{
    public class LabBaseCycleControl : UserControl
    {
        /// <summary>
        /// Raised with true at the beginning of Start, before the helper exists, and with false at
        /// the end of Stop; exceptions thrown by handlers are swallowed.
        /// </summary>
        public event EventHandler<ChangeBoolEventArgs> StartStop;

        protected BaseCycleHelper _baseCycleHelper;

        private System.ComponentModel.IContainer components;

        public LabBaseCycleControl()
        {
            _baseCycleHelper = null;
            _started = false;
            // Defaults to CycleFunction; setting Function to null makes Start do nothing.
            _function = CycleFunction;
            // Must run before UpdateControls and ReallocateControls, which both touch the child
            // controls it creates.
            InitializeComponent();
            UpdateControls();
            ReallocateControls();
        }
        
        public DlgBoolVoid Function
        {
            get { return _function; }
            set { _function = value; }
        }

        public bool IsStarted
        {
            get { return _started; }
        }

        protected override void Dispose(bool disposing)
        {
            // The helper is stopped and disposed whether or not disposing is true.
            if(_baseCycleHelper != null)
            {
                _baseCycleHelper.Stop();
                _baseCycleHelper.Dispose();
                _baseCycleHelper = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_start_stop = new System.Windows.Forms.Button();
            this.label_ms = new System.Windows.Forms.Label();
            this.textBox_ms = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // button_start_stop
            // 
            this.button_start_stop.Location = new System.Drawing.Point(46, 32);
            this.button_start_stop.Name = "button_start_stop";
            this.button_start_stop.Size = new System.Drawing.Size(75, 23);
            this.button_start_stop.TabIndex = 0;
            this.button_start_stop.Text = "button1";
            this.button_start_stop.UseVisualStyleBackColor = true;
            this.button_start_stop.Click += new System.EventHandler(this.button_start_stop_Click);
            // 
            // label_ms
            // 
            this.label_ms.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_ms.Location = new System.Drawing.Point(3, 58);
            this.label_ms.Name = "label_ms";
            this.label_ms.Size = new System.Drawing.Size(71, 13);
            this.label_ms.TabIndex = 1;
            this.label_ms.Text = "Период, мс";
            // 
            // textBox_ms
            // 
            this.textBox_ms.Location = new System.Drawing.Point(91, 58);
            this.textBox_ms.Name = "textBox_ms";
            this.textBox_ms.Size = new System.Drawing.Size(59, 20);
            this.textBox_ms.TabIndex = 2;
            this.textBox_ms.Text = "50";
            // 
            // LabBaseCycleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBox_ms);
            this.Controls.Add(this.label_ms);
            this.Controls.Add(this.button_start_stop);
            this.Name = "LabBaseCycleControl";
            this.Size = new System.Drawing.Size(177, 104);
            this.Resize += new System.EventHandler(this.LabBaseCycleControl_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected Button button_start_stop;
        #region Controls update
        protected virtual void UpdateControls()
        {
            // When called off the UI thread, the update is queued with BeginInvoke and runs later,
            // not before this method returns.
            if (InvokeRequired)
            {
                BeginInvoke(new DlgVoid(InternalUpdateControls));
                return;
            }
            InternalUpdateControls();
        }

        protected virtual void InternalUpdateControls()
        {
            if(_started)
            {
                button_start_stop.Text = "Остановить";
                button_start_stop.BackColor = System.Drawing.Color.LightPink;
            }
            else
            {
                button_start_stop.Text = "Запустить";
                button_start_stop.BackColor = System.Drawing.SystemColors.ButtonFace;
            }
        }
        #endregion

        #region Start Stop events

        private void button_start_stop_Click(object sender, EventArgs e)
        {
            // Start/stop failures are ignored; the button is refreshed anyway so it shows whatever
            // _started ended up as.
            try
            {
                InternalStartStop();
            }
            catch
            {
            }
            InternalUpdateControls();
        }

        protected virtual void InternalStartStop()
        {
            if (_started) Stop();
            else Start();
        }

        protected virtual void Start()
        {
            if (_started || (_function == null)) return;
            // Set before the helper is built so that if construction or Start throws, the Stop
            // call in the catch passes its guard, clears the helper and raises StartStop(false).
            _started = true;

            try
            {
                if (StartStop != null) StartStop(this, new ChangeBoolEventArgs(true));
            }
            catch
            {
            }
            try
            {
                _baseCycleHelper = new BaseCycleHelper(Name);
                _baseCycleHelper.StartStop += BaseCycleHelperStartStop;
                _baseCycleHelper.Start(_function, PeriodMs, System.Threading.ThreadPriority.Normal);
            }
            catch
            {
                Stop();
            }
        }

        protected virtual void Stop()
        {
            // Makes repeated calls harmless, so StartStop(false) is raised once per started cycle.
            if (!_started)
            {
                return;
            }
            _started = false;

            if (_baseCycleHelper != null)
            {
                try
                {
                    _baseCycleHelper.Stop();
                    _baseCycleHelper.Dispose();
                }
                catch
                {
                }
            }
            // Cleared even if Stop or Dispose threw.
            _baseCycleHelper = null;

            try
            {
                if (StartStop != null) StartStop(this, new ChangeBoolEventArgs(false));
            }
            catch
            {
            }
        }
        #endregion

        #region Period List
        public int PeriodMs
        {
            get
            {
                int period = 0;
                try
                {
                    // Non-numeric text such as "abc" yields 0; "-5" parses and is returned
                    // unchanged, because only the setter clamps.
                    if (int.TryParse(textBox_ms.Text, out period))
                    {
                        return period;
                    }
                }
                catch
                {
                }
                return 0;
            }
            set
            {
                // Zero or negative values are stored as 1, e.g. setting 0 writes "1".
                if (value <= 0) value = 1;
                textBox_ms.Text = value.ToString();
            }
        }
        #endregion

        #region Cycle implementation
        protected Label label_ms;
        protected TextBox textBox_ms;
        protected bool _started;
        protected DlgBoolVoid _function;

        void BaseCycleHelperStartStop(object sender, ChangeBoolEventArgs e)
        {
            if (InvokeRequired)
            {
                // The helper may raise its event on another thread, so the bool is forwarded
                // through BeginInvoke to run on the UI thread.
                BeginInvoke(new DlgBool(InternalOnStartStopEvent), new object[] { e.value });
                return;
            }
            InternalOnStartStopEvent(e.value);
        }

        #endregion

        #region Allocate controls
        private void LabBaseCycleControl_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        protected virtual void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;

            int line = 20;
            // With a client width of 177: the button spans 0–177 in the top 20 px, the label spans
            // 0–88 and the text box starts at 88 with width 89 in the next row.
            button_start_stop.SetBounds(0, 0, w, line);
            label_ms.SetBounds(0, line, w/2, line);
            textBox_ms.SetBounds(w/2, line, w - w/2, line);
        }
        #endregion

        #region Implementation
        protected virtual void InternalOnStartStopEvent(bool started)
        {
            // A notification matching the current state is ignored. A false while running calls
            // Stop, which disposes the helper. A true while stopped only refreshes the button.
            if(started == _started) return;
            if (!started) Stop();
            InternalUpdateControls();
        }

        /// <summary>
        /// Default work item; derived classes can override it or assign Function instead.
        /// </summary>
        protected virtual bool CycleFunction()
        {
            return true;
        }
        #endregion
    }
}
