/*
 * A channel control made of a single label docked over the whole client area. Fonts set on the
 * control are passed on to the label.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class ChanLabelControl : AbstractNcChanControl
    {
        protected System.ComponentModel.IContainer components;
        protected Label _label;

        public ChanLabelControl() : base()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Sets the control's Name after the designer code has run.
            this.Name = "ChanLabelControlLab";
        }

        /// <summary>
        /// The setter passes the font to the inner label as well, so the label's text follows the
        /// control's font. The getter returns the base value.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                _label.Font = value;
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this._label = new Label();
            this.SuspendLayout();
            // 
            // label
            // 
            this._label.Dock = DockStyle.Fill;
            this._label.Font = this.Font;
            this._label.Location = new System.Drawing.Point(59, 0);
            this._label.Name = "label";
            this._label.Padding = new Padding(5, 0, 0, 0);
            this._label.Size = new System.Drawing.Size(101, 58);
            this._label.TabIndex = 0;
            this._label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ChannelLabelControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._label);
            this.DoubleBuffered = true;
            this.Margin = new Padding(0);
            this.Size = new System.Drawing.Size(100, 20);
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code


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

        /// <summary>
        /// Gives the label the full client area and requests a repaint.
        /// </summary>
        protected override void ReallocateControls()
        {
            int _clientWidth = this.ClientSize.Width;
            int _clientHeight = this.ClientSize.Height;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, _clientWidth, _clientHeight);
            _label.Bounds = rect;
            this.Invalidate();
        }
    }
}
