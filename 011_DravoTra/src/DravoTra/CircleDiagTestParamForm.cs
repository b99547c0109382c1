/*
 * Modal dialog that collects the parameters for generating a test circle diagram: a radius in
 * millimetres, a signed deviation and a random spread in micrometres, and a traversal direction.
 * The caller shows it, and once the OK button closes it with DialogResult.OK, reads the values
 * through the read-only properties, which convert the current control values on every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;


namespace DravoTra
{
    public class CircleDiagTestParamForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.NumericUpDown numericUpDown_radius_mm;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numericUpDown_deviation_mkm;
        private System.Windows.Forms.CheckBox checkBox_dev_dir;
        private System.Windows.Forms.ComboBox comboBox_dir;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown numericUpDown_random_mkm;

        public CircleDiagTestParamForm()
        {
            InitializeComponent();
            // Index 1 is the second combo item, so the dialog opens with CW preselected; without
            // this the combo has no selection and SelectedIndex stays -1.
            comboBox_dir.SelectedIndex = 1;             // CW
        }

        public double RadiusMm
        {
            get
            {
                // The designer limits this control to 1..10000 with a default of 10, so the radius
                // is never zero.
                return (double) numericUpDown_radius_mm.Value;
            }
        }

        public double DevMkm
        {
            get
            {
                // A checked box flips the sign, matching its caption about being below the radius:
                // an entry of 100 reads as -100.
                if (checkBox_dev_dir.Checked)
                {
                    return -(double)numericUpDown_deviation_mkm.Value;
                }

                return (double)numericUpDown_deviation_mkm.Value;
            }
        }

        public UInt32 RandomMkm
        {
            get
            {
                // The control's range is 0..500 with no decimal places, so the cast to an unsigned
                // integer cannot wrap.
                return (UInt32) numericUpDown_random_mkm.Value;
            }
        }

        public KgNcMeasure.CircleXyPoint.Direction Dir
        {
            get
            {
                // The cast maps the combo item position straight to the enum, so the items Unk, CW
                // and CCW must stay at indices 0, 1 and 2 in line with the numbering of Direction.
                return (KgNcMeasure.CircleXyPoint.Direction) comboBox_dir.SelectedIndex;
            }
        }


        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.numericUpDown_radius_mm = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numericUpDown_deviation_mkm = new System.Windows.Forms.NumericUpDown();
            this.checkBox_dev_dir = new System.Windows.Forms.CheckBox();
            this.comboBox_dir = new System.Windows.Forms.ComboBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDown_random_mkm = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_radius_mm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_deviation_mkm)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_random_mkm)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDown_radius_mm
            // 
            this.numericUpDown_radius_mm.Location = new System.Drawing.Point(105, 12);
            this.numericUpDown_radius_mm.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDown_radius_mm.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_radius_mm.Name = "numericUpDown_radius_mm";
            this.numericUpDown_radius_mm.Size = new System.Drawing.Size(64, 20);
            this.numericUpDown_radius_mm.TabIndex = 0;
            this.numericUpDown_radius_mm.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "Радиус, мм";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(175, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "Отклонение, мкм";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDown_deviation_mkm
            // 
            this.numericUpDown_deviation_mkm.Location = new System.Drawing.Point(285, 12);
            this.numericUpDown_deviation_mkm.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDown_deviation_mkm.Name = "numericUpDown_deviation_mkm";
            this.numericUpDown_deviation_mkm.Size = new System.Drawing.Size(74, 20);
            this.numericUpDown_deviation_mkm.TabIndex = 2;
            this.numericUpDown_deviation_mkm.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // checkBox_dev_dir
            // 
            this.checkBox_dev_dir.Location = new System.Drawing.Point(365, 12);
            this.checkBox_dev_dir.Name = "checkBox_dev_dir";
            this.checkBox_dev_dir.Size = new System.Drawing.Size(83, 20);
            this.checkBox_dev_dir.TabIndex = 4;
            this.checkBox_dev_dir.Text = "< радиуса";
            this.checkBox_dev_dir.UseVisualStyleBackColor = true;
            // 
            // comboBox_dir
            // 
            this.comboBox_dir.FormattingEnabled = true;
            this.comboBox_dir.Items.AddRange(new object[] {
            "Unk",
            "CW",
            "CCW"});
            this.comboBox_dir.Location = new System.Drawing.Point(285, 46);
            this.comboBox_dir.Name = "comboBox_dir";
            this.comboBox_dir.Size = new System.Drawing.Size(74, 21);
            this.comboBox_dir.TabIndex = 5;
            // 
            // button_ok
            // 
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Location = new System.Drawing.Point(373, 46);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 20);
            this.button_ok.TabIndex = 6;
            this.button_ok.Text = "Готово";
            this.button_ok.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(178, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 20);
            this.label3.TabIndex = 7;
            this.label3.Text = "Направление";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 46);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 20);
            this.label4.TabIndex = 9;
            this.label4.Text = "Разброс, мкм";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // numericUpDown_random_mkm
            // 
            this.numericUpDown_random_mkm.Location = new System.Drawing.Point(105, 46);
            this.numericUpDown_random_mkm.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDown_random_mkm.Name = "numericUpDown_random_mkm";
            this.numericUpDown_random_mkm.Size = new System.Drawing.Size(64, 20);
            this.numericUpDown_random_mkm.TabIndex = 8;
            this.numericUpDown_random_mkm.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // CircleDiagTestParamForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(457, 80);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numericUpDown_random_mkm);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.comboBox_dir);
            this.Controls.Add(this.checkBox_dev_dir);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericUpDown_deviation_mkm);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericUpDown_radius_mm);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CircleDiagTestParamForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Генерация круговой диаграммы";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_radius_mm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_deviation_mkm)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_random_mkm)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
