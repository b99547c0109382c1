/*
 * A window that fills itself with a LabMotionPathControl and hands it either a ready list of
 * points or a file name to load. It adds no logic of its own.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using static EvvaVo.KgNcMeasure;
using DravoTra;

namespace WinNcTestApp
{
    public class LabMotionPathForm : Form
    {
        private LabMotionPathControl labMotionPathControl1;
        private IContainer components;

        public LabMotionPathForm()
        {
            InitializeComponent();
        }

        #region - - - - - - - INITIALIZATION

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.labMotionPathControl1 = new LabMotionPathControl();
            this.SuspendLayout();
            // 
            // labMotionPathControl1
            // 
            this.labMotionPathControl1.Dock = DockStyle.Fill;
            this.labMotionPathControl1.Location = new Point(0, 0);
            this.labMotionPathControl1.Name = "labMotionPathControl1";
            this.labMotionPathControl1.Size = new Size(632, 453);
            this.labMotionPathControl1.TabIndex = 0;
            // 
            // LabMotionPathForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(632, 453);
            this.Controls.Add(this.labMotionPathControl1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LabMotionPathForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Траектория движения";
            this.ResumeLayout(false);
        }

        #endregion - - - - - - - INITIALIZATION

        public virtual void ShowPoints(List<CircleXyPoint> xyPointsList)
        {
            labMotionPathControl1.ShowPoints(xyPointsList);
        }

        /// <summary>
        /// The file name goes to the control's LoadList, which does the reading, not the form.
        /// </summary>
        public virtual void ShowPoints(string filename)
        {
            labMotionPathControl1.LoadList(filename);
        }
    }
}
