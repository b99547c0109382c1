namespace PCNCUserScreens.PlcDiagnocticsViews
{
    partial class PlcDiagnostics_Messages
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
            this._plcDiagnosticMessageControl = new DravoTra.PlcDiagnosticMessageControl();
            this.SuspendLayout();
            // 
            // _plcDiagnosticMessageControl
            // 
            this._plcDiagnosticMessageControl.Active = false;
            this._plcDiagnosticMessageControl.ControlBackColor = System.Drawing.SystemColors.Control;
            this._plcDiagnosticMessageControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._plcDiagnosticMessageControl.ControlFontLargeSize = 1.25F;
            this._plcDiagnosticMessageControl.ControlFontSmallSize = 0.75F;
            this._plcDiagnosticMessageControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this._plcDiagnosticMessageControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this._plcDiagnosticMessageControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._plcDiagnosticMessageControl.HeaderBackColor = System.Drawing.Color.Empty;
            this._plcDiagnosticMessageControl.HeaderFont = null;
            this._plcDiagnosticMessageControl.HeaderForeColor = System.Drawing.Color.Empty;
            this._plcDiagnosticMessageControl.Location = new System.Drawing.Point(0, 0);
            this._plcDiagnosticMessageControl.Name = "_plcDiagnosticMessageControl";
            this._plcDiagnosticMessageControl.Size = new System.Drawing.Size(500, 300);
            this._plcDiagnosticMessageControl.TabIndex = 0;
            this._plcDiagnosticMessageControl.TabStop = false;
            // 
            // PlcDiagnostics_Messages
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._plcDiagnosticMessageControl);
            this.Name = "PlcDiagnostics_Messages";
            this.Size = new System.Drawing.Size(500, 300);
            this.ResumeLayout(false);

        }

        #endregion

        private DravoTra.PlcDiagnosticMessageControl _plcDiagnosticMessageControl;
    }
}
