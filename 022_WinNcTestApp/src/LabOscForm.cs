/*
 * A window around a LabOscControl that is bound to an AbstractServer. The control is initialised
 * with the server on Load and torn down on FormClosing, and the form closes itself when the server
 * raises ServerDestroyed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabOscForm : Form
    {
        protected AbstractServer server;

        protected IContainer components;
        protected LabOscControl labOscControl1;

        public LabOscForm(AbstractServer server)
        {
            this.server = server;
            InitializeComponent();
            // Subscribes only when a server was given; a null server is still passed to
            // InitControl on Load.
            if (this.server != null) { this.server.ServerDestroyed += new OnServerDestroyed(server_ServerDestroyed); }
        }

        private void server_ServerDestroyed(object sender, EventArgs args)
        {
            try
            {
                // Closing here runs LabOscForm_FormClosing, so the control is destroyed together
                // with the server; errors during closing are dropped.
                this.Close();
            }
            catch { }
        }

        protected void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));
            this.labOscControl1 = new LabOscControl();
            this.SuspendLayout();
            // 
            // labOscControl1
            // 
            this.labOscControl1.Active = false;
            this.labOscControl1.Dock = DockStyle.Fill;
            this.labOscControl1.Location = new System.Drawing.Point(0, 0);
            this.labOscControl1.Name = "labOscControl1";
            this.labOscControl1.Size = new System.Drawing.Size(800, 480);
            this.labOscControl1.TabIndex = 0;
            // 
            // LabOscForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(800, 480);
            base.Controls.Add(this.labOscControl1);
            base.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LabOscForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Осциллограф";
            this.FormClosing += new FormClosingEventHandler(LabOscForm_FormClosing);
            this.Load += new EventHandler(LabOscForm_Load);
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

        private void LabOscForm_Load(object sender, EventArgs e)
        {
            this.labOscControl1.InitControl(server, true);
        }

        private void LabOscForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.labOscControl1.DestroyControl();
        }
    }
}
