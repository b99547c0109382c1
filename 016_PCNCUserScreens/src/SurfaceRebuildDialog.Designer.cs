namespace PCNCUserScreens
{
    partial class SurfaceRebuildDialog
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
            this.label1 = new System.Windows.Forms.Label();
            this.numRadius = new System.Windows.Forms.NumericUpDown();
            this.checkNoWeights = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numRadius)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(54, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Радиус фильтра (1-15)";
            // 
            // numRadius
            // 
            this.numRadius.Location = new System.Drawing.Point(12, 14);
            this.numRadius.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numRadius.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRadius.Name = "numRadius";
            this.numRadius.Size = new System.Drawing.Size(39, 20);
            this.numRadius.TabIndex = 1;
            this.numRadius.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // checkNoWeights
            // 
            this.checkNoWeights.AutoSize = true;
            this.checkNoWeights.Location = new System.Drawing.Point(12, 47);
            this.checkNoWeights.Name = "checkNoWeights";
            this.checkNoWeights.Size = new System.Drawing.Size(162, 17);
            this.checkNoWeights.TabIndex = 2;
            this.checkNoWeights.Text = "Агрессивное сглаживание";
            this.checkNoWeights.UseVisualStyleBackColor = true;
            // 
            // SurfaceRebuildDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkNoWeights);
            this.Controls.Add(this.numRadius);
            this.Controls.Add(this.label1);
            this.Name = "SurfaceRebuildDialog";
            this.Size = new System.Drawing.Size(183, 76);
            ((System.ComponentModel.ISupportInitialize)(this.numRadius)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numRadius;
        private System.Windows.Forms.CheckBox checkNoWeights;

    }
}
