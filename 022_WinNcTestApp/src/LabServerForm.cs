/*
 * Hosts one T control above a row of six buttons, and shows a server session's progress in the
 * form title. The buttons either call overridable hooks (apply, or load and save from file or xml)
 * or close the form. Init runs in the constructor after layout. It records the title, which is
 * then the one set by InternalInitializeControl, and subscribes to the session's state events.
 * OnClose, run during closing, restores that title and unsubscribes. Session events reach the
 * title through BeginInvoke.
 */
using System;
using System.Windows.Forms;
using EvvaVo;
using System.Drawing;

namespace WinNcTestApp
{
	/// <summary>
	/// Summary description for LabServerForm.
	/// </summary>
	public class LabServerForm<T> : System.Windows.Forms.Form where T : System.Windows.Forms.Control, new()
	{
		protected System.ComponentModel.IContainer components;
		protected T	_control;
		protected string	_control_name;
		/// <summary>
		/// May be null or have no Session; in either case no title tracking happens.
		/// </summary>
		protected EvvaVo.AbstractServer	_server;

        protected Button button_OK;
        protected Button button_Load;
        protected Button button_Save;
        protected Button button_Close;
        protected Button button_Load_xml;
        protected Button button_Save_xml;
		protected String _init_title = "";

		public LabServerForm(AbstractServer server, string control_name)
		{
			_control_name = control_name;
			_server = server;

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Lays out once now so the control and buttons fit before the first Resize event.
			ReallocateControls();

			Init();
		}

		private void InitializeComponent() 
        {
			System.ComponentModel.ComponentResourceManager res_man = new System.ComponentModel.ComponentResourceManager(typeof(Form1));

            this.components = new System.ComponentModel.Container();
			_control = new T();

            this.button_OK = new System.Windows.Forms.Button();
            this.button_Load = new System.Windows.Forms.Button();
            this.button_Save = new System.Windows.Forms.Button();
            this.button_Close = new System.Windows.Forms.Button();
            this.button_Load_xml = new System.Windows.Forms.Button();
            this.button_Save_xml = new System.Windows.Forms.Button();

            this.SuspendLayout();

			_control.AutoSize = false;
			_control.Location = new System.Drawing.Point(2, 3);
			_control.Name = _control_name;
			_control.Size = new System.Drawing.Size(284, 264);
			_control.TabIndex = 0;
			_control.Dock = System.Windows.Forms.DockStyle.None;

            this.button_OK.Location = new System.Drawing.Point(0, 532);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(113, 23);
            this.button_OK.TabIndex = 1;
            this.button_OK.Text = "Применить";
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);

            this.button_Load.Location = new System.Drawing.Point(134, 532);
            this.button_Load.Name = "button_Load";
            this.button_Load.Size = new System.Drawing.Size(113, 23);
            this.button_Load.TabIndex = 2;
            this.button_Load.Text = "Загрузить ...";
            this.button_Load.UseVisualStyleBackColor = true;
            this.button_Load.Click += new System.EventHandler(this.button_Load_Click);

            // button_Save
            // 
            this.button_Save.Location = new System.Drawing.Point(266, 532);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new System.Drawing.Size(113, 23);
            this.button_Save.TabIndex = 3;
            this.button_Save.Text = "Сохранить ...";
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new System.EventHandler(this.button_Save_Click);

            this.button_Close.Location = new System.Drawing.Point(680, 532);
            this.button_Close.Name = "button_Close";
            this.button_Close.Size = new System.Drawing.Size(113, 23);
            this.button_Close.TabIndex = 4;
            this.button_Close.Text = "Закрыть окно";
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);

            this.button_Load_xml.Location = new System.Drawing.Point(402, 532);
            this.button_Load_xml.Name = "button_Load_xml";
            this.button_Load_xml.Size = new System.Drawing.Size(113, 23);
            this.button_Load_xml.TabIndex = 5;
            this.button_Load_xml.Text = "Загрузить xml ...";
            this.button_Load_xml.UseVisualStyleBackColor = true;
            this.button_Load_xml.Click += new System.EventHandler(this.button_Load_xml_Click);

            this.button_Save_xml.Location = new System.Drawing.Point(538, 532);
            this.button_Save_xml.Name = "button_Save_xml";
            this.button_Save_xml.Size = new System.Drawing.Size(113, 23);
            this.button_Save_xml.TabIndex = 6;
            this.button_Save_xml.Text = "Сохранить xml ...";
            this.button_Save_xml.UseVisualStyleBackColor = true;
            this.button_Save_xml.Click += new System.EventHandler(this.button_Save_xml_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Text = "LabServerForm";

			this.InternalInitializeControl(_control);

            // LabServerForm
            // 
			Controls.Add(_control);
			Controls.Add(this.button_Save_xml);
			Controls.Add(this.button_Load_xml);
			Controls.Add(this.button_Close);
			Controls.Add(this.button_Save);
			Controls.Add(this.button_Load);
			Controls.Add(this.button_OK);
            this.Icon = ((System.Drawing.Icon)(res_man.GetObject("$this.Icon")));
            this.Name = "LabServerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            FormClosing += new FormClosingEventHandler(Form_Closing);
            Resize += new EventHandler(Form_Resize);
            Load += new EventHandler(Form_Load);

            this.ResumeLayout(false);
			this.PerformLayout();
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

		private void Form_Load(object sender, EventArgs e)
		{
			InitControl();
		}

		protected virtual void Init()
		{
			_init_title = Text;

			if( _server == null || _server.Session == null )
			{
				return;
			}

			_server.Session.NewSessionState += new ChangeSessionState(Session_NewSessionState);
		}

		/// <summary>
		/// Builds the title suffix: the reason text with 0 % on Start, nothing on End, and
		/// otherwise curValue * 100 / maxValue in unsigned integer math. Example: 37 of 150 gives
		/// 3700 / 150 = 24 %. A zero maximum shows 0 %. The session must be an
		/// AbstractTypedSession&lt;SessionReasons&gt;, otherwise the cast throws.
		/// </summary>
		private void Session_NewSessionState(object sender, ChangeSessionStateEventArgs args)
		{
			if( _server == null || _server.Session == null )
			{
				return;
			}

			AbstractTypedSession<SessionReasons> session = (AbstractTypedSession<SessionReasons>)_server.Session;
			string s = "";
			switch( args.updateKind )
			{
				case SessionUpdateKind.Start:
					s = session.GetStringReasonValue(args.reason) + " (0 %)";
					break;
				case SessionUpdateKind.End:
					s = "";
					break;
				default:
					UInt32 percents = 0;
					if( args.maxValue != 0 )
					{
						percents = args.curValue * 100 / args.maxValue;
					}
					s = session.GetStringReasonValue(args.reason) + " (" + percents.ToString() + " %)";
					break;
			}
			// After End the title is the base title plus one trailing space.
			SetTitleText(_init_title + " " + s);
		}

		/// <summary>
		/// Callable from any thread; off the UI thread it queues the update with BeginInvoke and
		/// returns at once.
		/// </summary>
		public void SetTitleText(string text)
		{
			if( InvokeRequired )
			{
				DlgString func = new DlgString(InternalSetTitleText);
				BeginInvoke(func, new object[]{text});
				return;
			}

			InternalSetTitleText(text);
		}

		protected void InternalSetTitleText(string text)
		{
			try
			{
				// Until the window handle exists the update is dropped.
				if( !IsHandleCreated )
				{
					return;
				}

				Text = text;
			}
			catch
			{
			}
		}

        private void button_OK_Click(object sender, EventArgs e)
        {
			Apply();
        }

		protected virtual void Apply()
		{
		}

        /// <summary>
        /// OnClose runs before DestroyControl, so the title is restored and the session handler
        /// removed before subclass cleanup.
        /// </summary>
        private void Form_Closing(object sender, FormClosingEventArgs e)
        {
			OnClose();
			DestroyControl();
		}

		protected virtual void InternalInitializeControl(T control)
		{
			Name = "Form";
			Text = "Form";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(640, 480);
		}

		protected virtual void OnClose()
		{
			Text = _init_title;

			if( _server == null || _server.Session == null )
			{
				return;
			}

			_server.Session.NewSessionState -= new ChangeSessionState(Session_NewSessionState);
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
            Close();
        }

		protected virtual void SafeRefresh()
		{
			// Repaints only the hosted control, posting the repaint to the UI thread when needed.
			if( InvokeRequired )
			{
				DlgVoid func = new DlgVoid(InternalRefresh);
				BeginInvoke(func);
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

		private void Form_Resize(object sender, EventArgs e)
		{
			ReallocateControls();
		}

		/// <summary>
		/// The control gets everything except a 20-pixel strip at the bottom, and the six buttons
		/// share that strip. Each of the first five buttons gets an equal share of the width, and
		/// Close takes the rest. Example: width 800 gives 133 each, and Close starts at 665 with a
		/// width of 135.
		/// </summary>
		protected virtual void ReallocateControls()
		{
			int w = this.ClientSize.Width;
			int h = this.ClientSize.Height;

			int bh = 20;
			int tbh1 = h - bh;
			_control.SetBounds(0, 0, w, tbh1, System.Windows.Forms.BoundsSpecified.All);

			int curx = 0;
			int curw = (int)(w / 6);

			button_OK.SetBounds(curx, tbh1, curw, bh, System.Windows.Forms.BoundsSpecified.All);
			curx += curw;
			button_Load.SetBounds(curx, tbh1, curw, bh, System.Windows.Forms.BoundsSpecified.All);
			curx += curw;
			button_Save.SetBounds(curx, tbh1, curw, bh, System.Windows.Forms.BoundsSpecified.All);
			curx += curw;
			button_Load_xml.SetBounds(curx, tbh1, curw, bh, System.Windows.Forms.BoundsSpecified.All);
			curx += curw;
			button_Save_xml.SetBounds(curx, tbh1, curw, bh, System.Windows.Forms.BoundsSpecified.All);
			curx += curw;
			button_Close.SetBounds(curx, tbh1, (w - curx), bh, System.Windows.Forms.BoundsSpecified.All);
		}

		protected virtual void InitControl()
		{
		}

		protected virtual void DestroyControl()
		{
		}
	}
}
