namespace PCNCUserScreens.AutoModeViews
{
    partial class AutoMode_GraphicFull
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            this.graphicMotionControl = new DravoTra.GraphicMotionControl();
            this.SuspendLayout();
            // 
            // graphicMotionControl
            // 
            this.graphicMotionControl.Active = false;
            this.graphicMotionControl.BackColor = System.Drawing.SystemColors.Control;
            this.graphicMotionControl.ChannelIndex = 0;
            this.graphicMotionControl.ControlBackColor = System.Drawing.SystemColors.Control;
            this.graphicMotionControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.graphicMotionControl.ControlFontLargeSize = 1.25F;
            this.graphicMotionControl.ControlFontSmallSize = 0.75F;
            this.graphicMotionControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.graphicMotionControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.graphicMotionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphicMotionControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.graphicMotionControl.ForeColor = System.Drawing.SystemColors.ControlText;
            this.graphicMotionControl.HeaderBackColor = System.Drawing.Color.Empty;
            this.graphicMotionControl.HeaderFont = null;
            this.graphicMotionControl.HeaderForeColor = System.Drawing.Color.Empty;
            this.graphicMotionControl.Location = new System.Drawing.Point(0, 0);
            this.graphicMotionControl.Name = "graphicMotionControl";
            this.graphicMotionControl.Size = new System.Drawing.Size(849, 333);
            this.graphicMotionControl.TabIndex = 0;
            this.graphicMotionControl.TabStop = false;
            // 
            // AutoMode_GraphicFull
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.graphicMotionControl);
            this.Name = "AutoMode_GraphicFull";
            this.Size = new System.Drawing.Size(849, 333);
            this.ResumeLayout(false);

        }

        #endregion

        private DravoTra.GraphicMotionControl graphicMotionControl;
    }
}
