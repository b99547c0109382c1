/*
 * Hosts one control of type T above a bottom strip of six buttons, and can show the progress of a
 * server session in the title. The constructor stores the name and the server, builds the
 * controls, lays them out, then subscribes to the session's NewSessionState. Each state change
 * rewrites the title as the initial title plus a reason text and a percentage. The buttons and the
 * Load event only call virtual methods, most of them empty here, for subclasses to fill in.
 * Closing the form restores the title, unsubscribes and calls DestroyControl.
 */
using EvvaVo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTra
{
    /// <summary>
    /// T needs a parameterless constructor because InitializeComponent creates the hosted control
    /// with new T().
    /// </summary>
    public class LabServerForm<T> : Form where T : Control, new()
    {
        protected IContainer components;
        #region Fields

        protected T _control;

        /// <summary>
        /// Used as the hosted control's Name, so it is assigned before InitializeComponent runs.
        /// </summary>
        protected string _control_name;
        /// <summary>
        /// The title that progress text is appended to; it is captured in Init and restored on
        /// close.
        /// </summary>
        protected string _init_title = "";
        protected AbstractServer _server;
        #region Controls

        protected Button button_OK;
        protected Button button_Load;
        protected Button button_Save;
        protected Button button_Close;
        protected Button button_Load_xml;
        protected Button button_Save_xml;

        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// The order matters: InitializeComponent reads _control_name, ReallocateControls needs the
        /// buttons, and Init records the title after InternalInitializeControl has changed it.
        /// </summary>
        public LabServerForm(AbstractServer server, string control_name)
        {
            _control_name = control_name;
            _server = server;
            InitializeComponent();
            ReallocateControls();
            Init();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            _control = new T();
            button_OK = new Button();
            button_Load = new Button();
            button_Save = new Button();
            button_Close = new Button();
            button_Load_xml = new Button();
            button_Save_xml = new Button();
            this.SuspendLayout();
            // 
            // _control
            // 
            this._control.AutoSize = false;
            this._control.Location = new System.Drawing.Point(2, 3);
            this._control.Name = _control_name;
            this._control.Size = new System.Drawing.Size(284, 264);
            this._control.TabIndex = 0;
            this._control.Dock = System.Windows.Forms.DockStyle.None;
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(0, 532);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(113, 23);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "Применить";
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Load
            // 
            this.button_Load.Location = new System.Drawing.Point(134, 532);
            this.button_Load.Name = "button_Load";
            this.button_Load.Size = new System.Drawing.Size(113, 23);
            this.button_Load.TabIndex = 2;
            this.button_Load.Text = "Загрузить ...";
            this.button_Load.UseVisualStyleBackColor = true;
            this.button_Load.Click += new System.EventHandler(this.button_Load_Click);
            // 
            // button_Save
            // 
            this.button_Save.Location = new System.Drawing.Point(266, 532);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new System.Drawing.Size(113, 23);
            this.button_Save.TabIndex = 3;
            this.button_Save.Text = "Сохранить ...";
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
            // 
            // button_Close
            // 
            this.button_Close.Location = new System.Drawing.Point(680, 532);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(113, 23);
            this.button_Close.TabIndex = 4;
            this.button_Close.Text = "Закрыть окно";
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // button_Load_xml
            // 
            this.button_Load_xml.Location = new System.Drawing.Point(402, 532);
            this.button_Load_xml.Name = "button_Load_xml";
            this.button_Load_xml.Size = new System.Drawing.Size(113, 23);
            this.button_Load_xml.TabIndex = 5;
            this.button_Load_xml.Text = "Загрузить xml ...";
            this.button_Load_xml.UseVisualStyleBackColor = true;
            this.button_Load_xml.Click += new System.EventHandler(this.button_Load_xml_Click);
            // 
            // button_Save_xml
            // 
            this.button_Save_xml.Location = new System.Drawing.Point(538, 532);
            this.button_Save_xml.Name = "button_Save_xml";
            this.button_Save_xml.Size = new System.Drawing.Size(113, 23);
            this.button_Save_xml.TabIndex = 6;
            this.button_Save_xml.Text = "Сохранить xml ...";
            this.button_Save_xml.UseVisualStyleBackColor = true;
            this.button_Save_xml.Click += new System.EventHandler(this.button_Save_xml_Click);
            // 
            // LabServerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Text = "LabServerForm";
            InternalInitializeControl(_control);
            this.Controls.Add(this._control);
            this.Controls.Add(this.button_Save_xml);
            this.Controls.Add(this.button_Load_xml);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.button_Save);
            this.Controls.Add(this.button_Load);
            this.Controls.Add(this.button_OK);
            this.Name = "LabServerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Closing);
            this.Resize += new System.EventHandler(this.Form_Resize);
            this.Load += new System.EventHandler(this.Form_Load);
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

        private void Form_Load(Object sender, EventArgs e)
        {
            InitControl();
        }
        /// <summary>
        /// Session events are hooked only when both a server and its Session exist; OnClose does
        /// the matching unsubscribe.
        /// </summary>
        protected virtual void Init()
        {
            _init_title = Text;
            if (_server == null || _server.Session == null) return;
            _server.Session.NewSessionState += Session_NewSessionState;
        }

        /// <summary>
        /// Builds the title suffix. Start shows the reason with 0 %, and End clears the suffix. Any
        /// other kind shows curValue * 100 / maxValue with integer division, so 37 of 200 gives 18
        /// %; a maxValue of 0 shows 0 %.
        /// </summary>
        private void Session_NewSessionState(Object sender, ChangeSessionStateEventArgs args)
        {
            if (_server == null || _server.Session == null) return;
            String prgs = "";
            switch (args.updateKind)
            {
                case SessionUpdateKind.Start:
                    prgs = ((AbstractTypedSession<SessionReasons>)_server.Session).GetStringReasonValue(args.reason) + " (0 %)";
                    break;
                case SessionUpdateKind.End:
                    prgs = "";
                    break;
                default:
                    UInt32 percent = 0;
                    if (args.maxValue != 0)
                    {
                        percent = (args.curValue * 100) / args.maxValue;
                    }

                    prgs = ((AbstractTypedSession<SessionReasons>)_server.Session).GetStringReasonValue(args.reason) + " (" + percent + " %)";
                    break;
            }
            // The title is always the initial title, a space and the suffix, so repeated updates
            // never pile up.
            SetTitleText(_init_title + " " + prgs);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// From another thread the update is posted with BeginInvoke and the call returns at once;
        /// on the UI thread it is applied directly.
        /// </summary>
        public void SetTitleText(string text)
        {
            if (InvokeRequired)
            {
                DlgString _SetTitleText = new
                    DlgString(InternalSetTitleText);

                BeginInvoke(_SetTitleText, new Object[] { text });
                return;
            }
            InternalSetTitleText(text);
        }
        protected void InternalSetTitleText(string text)
        {
            try
            {
                // Skipped until the window handle exists.
                if (!IsHandleCreated) return;
                Text = text;
            }
            catch { }
        }
        #endregion

        #region Events
        private void button_OK_Click(object sender, EventArgs e)
        {
            Apply();
        }
        protected virtual void Apply()
        {

        }
        /// <summary>
        /// OnClose runs before DestroyControl, so the session is unhooked before the subclass tears
        /// down its control.
        /// </summary>
        private void Form_Closing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            OnClose();
            DestroyControl();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Called inside InitializeComponent before the controls are added; this default replaces
        /// the 792 x 566 size and the title set just above with 640 x 480 and "Form".
        /// </summary>
        protected virtual void InternalInitializeControl(T control)
        {
            Name = "Form";
            Text = "Form";
            StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(640, 480);
        }
        protected virtual void OnClose()
        {
            Text = _init_title;
            if (_server == null || _server.Session == null) return;
            _server.Session.NewSessionState -= Session_NewSessionState;
        }
        private void button_Load_Click(object sender, EventArgs e)
        {
            LoadFromFile();
        }
        protected virtual void LoadFromFile()
        {

        }

        private void button_Save_Click(object sender, EventArgs e)
        {
            SaveToFile();
        }
        protected virtual void SaveToFile()
        {

        }

        private void button_Close_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Refreshes the hosted control on the UI thread, posting the call with BeginInvoke from
        /// other threads.
        /// </summary>
        protected virtual void SafeRefresh()
        {
            if (InvokeRequired)
            {
                DlgVoid _SafeRefresh = new DlgVoid(InternalRefresh);
                BeginInvoke(_SafeRefresh);
                return;
            }
            InternalRefresh();

        }
        protected virtual void InternalRefresh()
        {
            _control.Refresh();
        }
        private void button_Load_xml_Click(object sender, EventArgs e)
        {
            LoadFromXml();
        }
        protected virtual void LoadFromXml()
        {

        }

        private void button_Save_xml_Click(object sender, EventArgs e)
        {
            SaveToXml();
        }
        protected virtual void SaveToXml()
        {

        }

        private void Form_Resize(Object sender, EventArgs e)
        {
            ReallocateControls();
        }
        /// <summary>
        /// The hosted control fills all but a 20-pixel strip at the bottom, where six buttons share
        /// the width. Each button gets width / 6 and Close takes the rest. Example: width 640 gives
        /// 106-pixel buttons at 0, 106, 212, 318 and 424, and Close at 530 with width 110.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int width = ClientSize.Width;
            int height = ClientSize.Height;
            int bottom = 20;
            int new_height = height - bottom;
            _control.SetBounds(0, 0, width, new_height);

            int left = 0;
            int cw = width / 6;
            button_OK.SetBounds(left, new_height, cw, bottom);
            left += cw;
            button_Load.SetBounds(left, new_height, cw, bottom);
            left += cw;
            button_Save.SetBounds(left, new_height, cw, bottom);
            left += cw;
            button_Load_xml.SetBounds(left, new_height, cw, bottom);
            left += cw;
            button_Save_xml.SetBounds(left, new_height, cw, bottom);
            left += cw;
            button_Close.SetBounds(left, new_height, width - left, bottom);
        }
        /// <summary>
        /// Called from the form's Load event; empty here.
        /// </summary>
        protected virtual void InitControl()
        {

        }
        protected virtual void DestroyControl()
        {

        }
        #endregion
    }
}
