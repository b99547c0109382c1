/*
 * Shows a caption next to an editable value: the caption fills the left three quarters, a 2 px
 * panel separates the two, and a text box takes the rest. The height follows the text box. The
 * same layout is recomputed when settings are applied and on every size change. The text box's
 * Validating and Validated events are re-raised as the control's own, so handlers attached to the
 * control see them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	public class LabelValueControl : BaseUserControl
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
					components.Dispose();			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// label1
			this.label1.AutoSize = true;
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Margin = new System.Windows.Forms.Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// panel1
			this.panel1.Location = new System.Drawing.Point(38, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(11, 13);
			this.panel1.TabIndex = 1;
			// textBox1
			this.textBox1.Location = new System.Drawing.Point(78, 3);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(100, 20);
			this.textBox1.TabIndex = 2;
			this.textBox1.Text = "0.000";
			this.textBox1.Validating += new System.ComponentModel.CancelEventHandler(this.textBox1_Validating);
			this.textBox1.Validated += new System.EventHandler(this.textBox1_Validated);
			// panel2
			this.panel2.Controls.Add(this.label1);
			this.panel2.Location = new System.Drawing.Point(3, 14);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(32, 13);
			this.panel2.TabIndex = 1;
			// LabelValueControl
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "LabelValueControl";
			this.Size = new System.Drawing.Size(181, 27);
			this.SizeChanged += new System.EventHandler(this.LabelValueControl_SizeChanged);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		public LabelValueControl()
		{
			InitializeComponent();
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			// The result of the base call is discarded; this method always reports NoError.
			base.InitControl(server, activate);
			return ErrorCodes.NoError;
		}

		public override void DestroyControl()
		{
			base.DestroyControl();
		}

		public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
		{
			base.UpdateInterfaceSettings(InterfaceSettings);

			BackColor = InterfaceSettings.ControlBackColor;
			label1.BackColor = InterfaceSettings.HeaderBackColor;
			panel1.BackColor = InterfaceSettings.ControlBackColor;
			panel2.BackColor = InterfaceSettings.HeaderBackColor;
			textBox1.BackColor = InterfaceSettings.ControlBackColor;
			
			label1.ForeColor = InterfaceSettings.HeaderForeColor;
			textBox1.ForeColor = InterfaceSettings.ControlForeColor;
			
			label1.Font = InterfaceSettings.HeaderUnitFont;
			textBox1.Font = InterfaceSettings.HeaderUnitFont;
			
			// Explicit layout
			label1.Top			= 0;
			panel1.Top			= 0;
			panel2.Top			= 0;
			textBox1.Top		= 0;
			// Layout arithmetic uses integer division first: width 181 gives 181/4*3 = 135, the
			// separator spans 135–137, and the text box starts at 137 and is 44 wide.
			Height				= textBox1.Height;
			label1.Height		= textBox1.Height;
			panel1.Height		= textBox1.Height;
			panel2.Height		= textBox1.Height;
			label1.Width		= Width / 4 * 3;
			panel1.Left			= Width / 4 * 3;
			panel2.Left			= 0;
			panel2.Width		= Width / 4 * 3;
			panel1.Width		= 2;
			textBox1.Left		= Width / 4 * 3 + 2;
			textBox1.Width		= Width - (Width / 4 * 3 + 2);
		}

		private void LabelValueControl_SizeChanged(object sender, System.EventArgs e)
		{
			// Setting Height inside the handler can raise SizeChanged again, so the handler is
			// detached during layout and attached again afterwards.
			SizeChanged -= new EventHandler(this.LabelValueControl_SizeChanged);

			// Explicit layout
			label1.Top			= 0;
			panel1.Top			= 0;
			panel2.Top			= 0;
			textBox1.Top		= 0;
			Height				= textBox1.Height;
			label1.Height		= textBox1.Height;
			panel1.Height		= textBox1.Height;
			panel2.Height		= textBox1.Height;
			// The label is docked Fill inside panel2, so panel2's width is what bounds the
			// caption.
			label1.Width		= Width / 4 * 3;
			panel1.Left			= Width / 4 * 3;
			panel2.Left			= 0;
			panel2.Width		= Width / 4 * 3;
			panel1.Width		= 2;
			textBox1.Left		= Width / 4 * 3 + 2;
			textBox1.Width		= Width - (Width / 4 * 3 + 2);

			SizeChanged += new EventHandler(this.LabelValueControl_SizeChanged);
		}

		public string NameText
		{
			get { return label1.Text; }
			set { label1.Text = value; }
		}

		public string ValueText
		{
			get { return textBox1.Text; }
			set { textBox1.Text = value; }
		}

		#region Events
		private void textBox1_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The same CancelEventArgs is passed on, so a handler on this control that sets Cancel
			// cancels the text box's validation.
			OnValidating(e);
		}
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			base.OnValidating(e);
		}
		private void textBox1_Validated(object sender, System.EventArgs e)
		{
			OnValidated(e);
		}
		protected override void OnValidated(System.EventArgs e)
		{
			base.OnValidated (e);
		}
		#endregion
	}
}
