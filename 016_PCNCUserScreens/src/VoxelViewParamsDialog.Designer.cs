namespace PCNCUserScreens
{
    partial class VoxelViewParamsDialog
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
            this.labelRotation = new System.Windows.Forms.Label();
            this.numRotation = new System.Windows.Forms.NumericUpDown();
            this.labelScaling = new System.Windows.Forms.Label();
            this.numScaling = new System.Windows.Forms.NumericUpDown();
            this.checkLighting = new System.Windows.Forms.CheckBox();
            this.labelAmbient = new System.Windows.Forms.Label();
            this.numAmbientLight = new System.Windows.Forms.NumericUpDown();
            this.btnAxisColor = new System.Windows.Forms.Button();
            this.picAxisColor = new System.Windows.Forms.PictureBox();
            this.checkShowAxis = new System.Windows.Forms.CheckBox();
            this.btnModelColor = new System.Windows.Forms.Button();
            this.picModelColor = new System.Windows.Forms.PictureBox();
            this.btnBkColor = new System.Windows.Forms.Button();
            this.picBkColor = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numPeriod = new System.Windows.Forms.NumericUpDown();
            this.checkGrid = new System.Windows.Forms.CheckBox();
            this.numIntervals = new System.Windows.Forms.NumericUpDown();
            this.labelIntervCount = new System.Windows.Forms.Label();
            this.btnProcessedColor = new System.Windows.Forms.Button();
            this.picProcessedColor = new System.Windows.Forms.PictureBox();
            this.checkStatistics = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScaling)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAmbientLight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAxisColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picModelColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBkColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPeriod)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIntervals)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessedColor)).BeginInit();
            this.SuspendLayout();
            // 
            // labelRotation
            // 
            this.labelRotation.AutoSize = true;
            this.labelRotation.Location = new System.Drawing.Point(59, 193);
            this.labelRotation.Name = "labelRotation";
            this.labelRotation.Size = new System.Drawing.Size(191, 13);
            this.labelRotation.TabIndex = 29;
            this.labelRotation.Text = "Чувствительность вращения (0-100)";
            // 
            // numRotation
            // 
            this.numRotation.Location = new System.Drawing.Point(9, 191);
            this.numRotation.Name = "numRotation";
            this.numRotation.Size = new System.Drawing.Size(45, 20);
            this.numRotation.TabIndex = 28;
            // 
            // labelScaling
            // 
            this.labelScaling.AutoSize = true;
            this.labelScaling.Location = new System.Drawing.Point(59, 166);
            this.labelScaling.Name = "labelScaling";
            this.labelScaling.Size = new System.Drawing.Size(233, 13);
            this.labelScaling.TabIndex = 27;
            this.labelScaling.Text = "Чувствительность масштабирования (0-100)";
            // 
            // numScaling
            // 
            this.numScaling.Location = new System.Drawing.Point(9, 163);
            this.numScaling.Name = "numScaling";
            this.numScaling.Size = new System.Drawing.Size(45, 20);
            this.numScaling.TabIndex = 26;
            // 
            // checkLighting
            // 
            this.checkLighting.AutoSize = true;
            this.checkLighting.Location = new System.Drawing.Point(9, 246);
            this.checkLighting.Name = "checkLighting";
            this.checkLighting.Size = new System.Drawing.Size(131, 17);
            this.checkLighting.TabIndex = 25;
            this.checkLighting.Text = "Сложное освещение";
            this.checkLighting.UseVisualStyleBackColor = true;
            // 
            // labelAmbient
            // 
            this.labelAmbient.AutoSize = true;
            this.labelAmbient.Location = new System.Drawing.Point(59, 138);
            this.labelAmbient.Name = "labelAmbient";
            this.labelAmbient.Size = new System.Drawing.Size(171, 13);
            this.labelAmbient.TabIndex = 24;
            this.labelAmbient.Text = "Окружающее освещение (0 - 20)";
            // 
            // numAmbientLight
            // 
            this.numAmbientLight.Location = new System.Drawing.Point(9, 135);
            this.numAmbientLight.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numAmbientLight.Name = "numAmbientLight";
            this.numAmbientLight.Size = new System.Drawing.Size(45, 20);
            this.numAmbientLight.TabIndex = 23;
            // 
            // btnAxisColor
            // 
            this.btnAxisColor.Location = new System.Drawing.Point(8, 97);
            this.btnAxisColor.Name = "btnAxisColor";
            this.btnAxisColor.Size = new System.Drawing.Size(152, 23);
            this.btnAxisColor.TabIndex = 22;
            this.btnAxisColor.Text = "Цвет осей...";
            this.btnAxisColor.UseVisualStyleBackColor = true;
            this.btnAxisColor.Click += new System.EventHandler(this.btnAxisColor_Click);
            // 
            // picAxisColor
            // 
            this.picAxisColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picAxisColor.Location = new System.Drawing.Point(166, 97);
            this.picAxisColor.Name = "picAxisColor";
            this.picAxisColor.Size = new System.Drawing.Size(97, 23);
            this.picAxisColor.TabIndex = 21;
            this.picAxisColor.TabStop = false;
            // 
            // checkShowAxis
            // 
            this.checkShowAxis.AutoSize = true;
            this.checkShowAxis.Location = new System.Drawing.Point(9, 269);
            this.checkShowAxis.Name = "checkShowAxis";
            this.checkShowAxis.Size = new System.Drawing.Size(166, 17);
            this.checkShowAxis.TabIndex = 20;
            this.checkShowAxis.Text = "Показывать оси координат";
            this.checkShowAxis.UseVisualStyleBackColor = true;
            this.checkShowAxis.CheckedChanged += new System.EventHandler(this.checkShowAxis_CheckedChanged);
            // 
            // btnModelColor
            // 
            this.btnModelColor.Location = new System.Drawing.Point(8, 39);
            this.btnModelColor.Name = "btnModelColor";
            this.btnModelColor.Size = new System.Drawing.Size(152, 23);
            this.btnModelColor.TabIndex = 19;
            this.btnModelColor.Text = "Цвет модели (необраб.)...";
            this.btnModelColor.UseVisualStyleBackColor = true;
            this.btnModelColor.Click += new System.EventHandler(this.btnModelColor_Click);
            // 
            // picModelColor
            // 
            this.picModelColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picModelColor.Location = new System.Drawing.Point(166, 39);
            this.picModelColor.Name = "picModelColor";
            this.picModelColor.Size = new System.Drawing.Size(97, 23);
            this.picModelColor.TabIndex = 18;
            this.picModelColor.TabStop = false;
            // 
            // btnBkColor
            // 
            this.btnBkColor.Location = new System.Drawing.Point(8, 10);
            this.btnBkColor.Name = "btnBkColor";
            this.btnBkColor.Size = new System.Drawing.Size(152, 23);
            this.btnBkColor.TabIndex = 17;
            this.btnBkColor.Text = "Цвет фона...";
            this.btnBkColor.UseVisualStyleBackColor = true;
            this.btnBkColor.Click += new System.EventHandler(this.btnBkColor_Click);
            // 
            // picBkColor
            // 
            this.picBkColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBkColor.Location = new System.Drawing.Point(166, 10);
            this.picBkColor.Name = "picBkColor";
            this.picBkColor.Size = new System.Drawing.Size(97, 23);
            this.picBkColor.TabIndex = 16;
            this.picBkColor.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(59, 221);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(166, 13);
            this.label1.TabIndex = 31;
            this.label1.Text = "Период отрисовки (30-1000 мс)";
            // 
            // numPeriod
            // 
            this.numPeriod.Location = new System.Drawing.Point(9, 219);
            this.numPeriod.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numPeriod.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.numPeriod.Name = "numPeriod";
            this.numPeriod.Size = new System.Drawing.Size(45, 20);
            this.numPeriod.TabIndex = 30;
            this.numPeriod.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // checkGrid
            // 
            this.checkGrid.AutoSize = true;
            this.checkGrid.Location = new System.Drawing.Point(9, 292);
            this.checkGrid.Name = "checkGrid";
            this.checkGrid.Size = new System.Drawing.Size(119, 17);
            this.checkGrid.TabIndex = 32;
            this.checkGrid.Text = "Отображать сетку";
            this.checkGrid.UseVisualStyleBackColor = true;
            this.checkGrid.CheckedChanged += new System.EventHandler(this.checkGrid_CheckedChanged);
            // 
            // numIntervals
            // 
            this.numIntervals.Location = new System.Drawing.Point(9, 315);
            this.numIntervals.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numIntervals.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.numIntervals.Name = "numIntervals";
            this.numIntervals.Size = new System.Drawing.Size(45, 20);
            this.numIntervals.TabIndex = 33;
            this.numIntervals.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // labelIntervCount
            // 
            this.labelIntervCount.AutoSize = true;
            this.labelIntervCount.Location = new System.Drawing.Point(60, 317);
            this.labelIntervCount.Name = "labelIntervCount";
            this.labelIntervCount.Size = new System.Drawing.Size(128, 13);
            this.labelIntervCount.TabIndex = 34;
            this.labelIntervCount.Text = "Количество интервалов";
            // 
            // btnProcessedColor
            // 
            this.btnProcessedColor.Location = new System.Drawing.Point(9, 68);
            this.btnProcessedColor.Name = "btnProcessedColor";
            this.btnProcessedColor.Size = new System.Drawing.Size(151, 23);
            this.btnProcessedColor.TabIndex = 36;
            this.btnProcessedColor.Text = "Цвет модели (обраб.)...";
            this.btnProcessedColor.UseVisualStyleBackColor = true;
            this.btnProcessedColor.Click += new System.EventHandler(this.btnProcessedColor_Click);
            // 
            // picProcessedColor
            // 
            this.picProcessedColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picProcessedColor.Location = new System.Drawing.Point(166, 68);
            this.picProcessedColor.Name = "picProcessedColor";
            this.picProcessedColor.Size = new System.Drawing.Size(97, 23);
            this.picProcessedColor.TabIndex = 35;
            this.picProcessedColor.TabStop = false;
            // 
            // checkStatistics
            // 
            this.checkStatistics.AutoSize = true;
            this.checkStatistics.Location = new System.Drawing.Point(9, 341);
            this.checkStatistics.Name = "checkStatistics";
            this.checkStatistics.Size = new System.Drawing.Size(148, 17);
            this.checkStatistics.TabIndex = 25;
            this.checkStatistics.Text = "Показывать статистику";
            this.checkStatistics.UseVisualStyleBackColor = true;
            // 
            // VoxelViewParamsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnProcessedColor);
            this.Controls.Add(this.picProcessedColor);
            this.Controls.Add(this.labelIntervCount);
            this.Controls.Add(this.numIntervals);
            this.Controls.Add(this.checkGrid);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numPeriod);
            this.Controls.Add(this.labelRotation);
            this.Controls.Add(this.numRotation);
            this.Controls.Add(this.labelScaling);
            this.Controls.Add(this.numScaling);
            this.Controls.Add(this.checkStatistics);
            this.Controls.Add(this.checkLighting);
            this.Controls.Add(this.labelAmbient);
            this.Controls.Add(this.numAmbientLight);
            this.Controls.Add(this.btnAxisColor);
            this.Controls.Add(this.picAxisColor);
            this.Controls.Add(this.checkShowAxis);
            this.Controls.Add(this.btnModelColor);
            this.Controls.Add(this.picModelColor);
            this.Controls.Add(this.btnBkColor);
            this.Controls.Add(this.picBkColor);
            this.Name = "VoxelViewParamsDialog";
            this.Size = new System.Drawing.Size(297, 367);
            ((System.ComponentModel.ISupportInitialize)(this.numRotation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numScaling)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numAmbientLight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picAxisColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picModelColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBkColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numPeriod)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIntervals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picProcessedColor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelRotation;
        private System.Windows.Forms.NumericUpDown numRotation;
        private System.Windows.Forms.Label labelScaling;
        private System.Windows.Forms.NumericUpDown numScaling;
        private System.Windows.Forms.CheckBox checkLighting;
        private System.Windows.Forms.Label labelAmbient;
        private System.Windows.Forms.NumericUpDown numAmbientLight;
        private System.Windows.Forms.Button btnAxisColor;
        private System.Windows.Forms.PictureBox picAxisColor;
        private System.Windows.Forms.CheckBox checkShowAxis;
        private System.Windows.Forms.Button btnModelColor;
        private System.Windows.Forms.PictureBox picModelColor;
        private System.Windows.Forms.Button btnBkColor;
        private System.Windows.Forms.PictureBox picBkColor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numPeriod;
        private System.Windows.Forms.CheckBox checkGrid;
        private System.Windows.Forms.NumericUpDown numIntervals;
        private System.Windows.Forms.Label labelIntervCount;
        private System.Windows.Forms.Button btnProcessedColor;
        private System.Windows.Forms.PictureBox picProcessedColor;
        private System.Windows.Forms.CheckBox checkStatistics;
    }
}
