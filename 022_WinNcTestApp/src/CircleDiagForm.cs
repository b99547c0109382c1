/*
 * Hosts a LabCircleDiagControl that fills the whole window and passes point display and file
 * reading and writing on to it. The window caption changes to show where the data on screen came
 * from.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using static EvvaVo.KgNcMeasure;
using DravoTra;

namespace WinNcTestApp
{
    public class CircleDiagForm : Form
    {
        private IContainer components;
        private LabCircleDiagControl labCircleDiagControl1;

        /// <summary>
        /// Base caption. ShowPoints and ReadCircleDiagData add a note on the data source to it, and
        /// ConstTitleText returns it without that note.
        /// </summary>
        protected string const_title_text = "Круговая диаграмма";

        public CircleDiagForm()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.labCircleDiagControl1 = new LabCircleDiagControl();
            this.SuspendLayout();
            this.labCircleDiagControl1.BorderStyle = BorderStyle.Fixed3D;
            this.labCircleDiagControl1.Dock = DockStyle.Fill;
            this.labCircleDiagControl1.Location = new Point(0, 0);
            this.labCircleDiagControl1.Name = "labCircleDiagControl1";
            this.labCircleDiagControl1.Size = new Size(649, 458);
            this.labCircleDiagControl1.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(649, 458);
            base.Controls.Add(this.labCircleDiagControl1);
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.Name = "CircleDiagForm";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = const_title_text;
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public string ConstTitleText { get { return const_title_text; } }

        public virtual void ShowPoints(List<CircleXyPoint> xyPointsList, double radius_mm)
        {
            Text = const_title_text + ", внешние данные";
            labCircleDiagControl1.ShowPoints("", xyPointsList, radius_mm);
        }

        public virtual ErrorCodes ReadCircleDiagData(string fullFileName)
        {
            // The caption is set before reading, so it names the file even when the returned error
            // code reports a failure.
            Text = const_title_text + ", " + fullFileName;
            return labCircleDiagControl1.ReadCircleDiagData(fullFileName);
        }

        public virtual ErrorCodes WriteCircleDiagData(string fullFileName)
        {
            // Unlike reading, writing leaves the caption unchanged.
            return labCircleDiagControl1.WriteCircleDiagData(fullFileName);
        }
    }
}
