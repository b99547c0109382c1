/*
 * Hosts a single T control that fills the form, and passes the form's load, resize and closing
 * events to overridable hooks. The constructor stores the name first because InitializeComponent
 * assigns it to the new control. InternalInitializeControl runs before the control is added to the
 * form. Its base version replaces the 100x100 client size set earlier with 640x480 and the title
 * with "Form".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinNcTestApp
{
    public class LabBaseForm<T> : System.Windows.Forms.Form where T : System.Windows.Forms.Control, new()
    {
        protected System.ComponentModel.IContainer	components;
        protected T _control;
        protected string	_control_name;

        public LabBaseForm(string control_name)
        {
            _control_name = control_name;

            InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager res_man = new System.ComponentModel.ComponentResourceManager(typeof(Form1));

            this.components = new System.ComponentModel.Container();
			_control = new T();

            this.SuspendLayout();

			_control.AutoSize = false;
			_control.Location = new System.Drawing.Point(2, 3);
			_control.Name = _control_name;
			_control.Size = new System.Drawing.Size(284, 264);
			_control.TabIndex = 0;
			_control.Dock = System.Windows.Forms.DockStyle.Fill;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(100, 100);
            this.Icon = ((System.Drawing.Icon)(res_man.GetObject("$this.Icon")));

			this.InternalInitializeControl(_control);

			Controls.Add(_control);

			Resize += new EventHandler(Form_Resize);
			FormClosing += new FormClosingEventHandler(Form_Closing);
			Load += new EventHandler(Form_Load);

            this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void Form_Load(object sender, EventArgs e)
		{
			InitControl();
		}

        private void Form_Resize(object sender, EventArgs e)
		{
			ReallocateControls();
		}

        private void Form_Closing(object sender, FormClosingEventArgs e)
		{
			DestroyControl();
		}

		protected virtual void InternalInitializeControl(T control)
		{
			Name = "Form";
			Text = "Form";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(640, 480);
		}

		protected virtual void InitControl()
		{
		}

		protected virtual void DestroyControl()
		{
		}

		protected virtual void ReallocateControls()
		{
			try
			{
				// Exceptions from SetBounds are swallowed, and the form is repainted either way.
				_control.SetBounds(0, 0, ClientSize.Width, ClientSize.Height);
			}
			catch
			{
			}
			Invalidate();
		}
    }
}
