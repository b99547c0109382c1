using System;
using System.Windows.Forms;

namespace WinNcTestApp
{
    public partial class LabExpImpControl
    {
        protected System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label label_all;
        protected System.Windows.Forms.ProgressBar progressBar_all;
        protected System.Windows.Forms.Button button_from_nc;
        protected System.Windows.Forms.Button button_to_nc;
        protected LabExpImpTail labExpImpTail1;
        protected System.Windows.Forms.Button button_save;
        protected System.Windows.Forms.Button button_load;
        protected System.Windows.Forms.Button button_unpack;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStrip1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected void InitializeComponent()
		{
        components = new System.ComponentModel.Container();
        label_all = new System.Windows.Forms.Label();
        progressBar_all = new System.Windows.Forms.ProgressBar();
        button_from_nc = new System.Windows.Forms.Button();
        button_to_nc = new System.Windows.Forms.Button();
        button_save = new System.Windows.Forms.Button();
        button_load = new System.Windows.Forms.Button();
        button_unpack = new System.Windows.Forms.Button();
        labExpImpTail1 = new LabExpImpTail();
        contextMenuStrip1 = new ContextMenuStrip(components);
        SuspendLayout();
        // 
        // label_all
        // 
        label_all.Location = new System.Drawing.Point(3, 0);
        label_all.Name = "label_all";
        label_all.Size = new System.Drawing.Size(349, 17);
        label_all.TabIndex = 0;
        label_all.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // progressBar_all
        // 
        progressBar_all.Location = new System.Drawing.Point(6, 20);
        progressBar_all.Name = "progressBar_all";
        progressBar_all.Size = new System.Drawing.Size(343, 23);
        progressBar_all.TabIndex = 1;
        // 
        // button_from_nc
        // 
        button_from_nc.Location = new System.Drawing.Point(6, 49);
        button_from_nc.Name = "button_from_nc";
        button_from_nc.Size = new System.Drawing.Size(61, 23);
        button_from_nc.TabIndex = 2;
        button_from_nc.Text = "Из ЧПУ";
        button_from_nc.UseVisualStyleBackColor = true;
        button_from_nc.Click += new System.EventHandler(button_from_nc_Click);
        // 
        // button_to_nc
        // 
        button_to_nc.Location = new System.Drawing.Point(73, 49);
        button_to_nc.Name = "button_to_nc";
        button_to_nc.Size = new System.Drawing.Size(44, 23);
        button_to_nc.TabIndex = 3;
        button_to_nc.Text = "В ЧПУ";
        button_to_nc.UseVisualStyleBackColor = true;
        button_to_nc.Click += new System.EventHandler(button_to_nc_Click);
        // 
        // button_save
        // 
        button_save.Location = new System.Drawing.Point(135, 50);
        button_save.Name = "button_save";
        button_save.Size = new System.Drawing.Size(56, 23);
        button_save.TabIndex = 4;
        button_save.Text = "Сохр ...";
        button_save.UseVisualStyleBackColor = true;
        button_save.Click += new System.EventHandler(button_save_Click);
        // 
        // button_load
        // 
        button_load.Location = new System.Drawing.Point(211, 50);
        button_load.Name = "button_load";
        button_load.Size = new System.Drawing.Size(50, 23);
        button_load.TabIndex = 5;
        button_load.Text = "Загр ...";
        button_load.UseVisualStyleBackColor = true;
        button_load.Click += new System.EventHandler(button_load_Click);
        // 
        // button_unpack
        // 
        button_unpack.Location = new System.Drawing.Point(278, 50);
        button_unpack.Name = "button_unpack";
        button_unpack.Size = new System.Drawing.Size(62, 23);
        button_unpack.TabIndex = 7;
        button_unpack.Text = "Распаковать ...";
        button_unpack.UseVisualStyleBackColor = true;
        button_unpack.Click += new System.EventHandler(button_unpack_Click);
        // 
        // labExpImpTail1
        // 
        labExpImpTail1.BkActive = System.Drawing.Color.LightGreen;
        labExpImpTail1.BkInactive = System.Drawing.Color.LightGray;
        labExpImpTail1.Location = new System.Drawing.Point(3, 78);
        labExpImpTail1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
        labExpImpTail1.Name = "labExpImpTail1";
        labExpImpTail1.Size = new System.Drawing.Size(346, 137);
        labExpImpTail1.TabIndex = 6;
        labExpImpTail1.ExpImpTailMouseDown += new LabExpImpTail.ExpImpTailMouseDownEvent(labExpImpTail1_ExpImpTailMouseDown);
        // 
        // contextMenuStrip1
        // 
        contextMenuStrip1.Name = "contextMenuStrip1";
        contextMenuStrip1.Size = new System.Drawing.Size(153, 26);
        contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(contextMenuStrip1_ItemClicked);
        // 
        // LabExpImpControl
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        Controls.Add(button_unpack);
        Controls.Add(button_load);
        Controls.Add(button_save);
        Controls.Add(labExpImpTail1);
        Controls.Add(button_to_nc);
        Controls.Add(button_from_nc);
        Controls.Add(progressBar_all);
        Controls.Add(label_all);  
        Name = "LabExpImpControl";
        Size = new System.Drawing.Size(352, 218);
        ResumeLayout(false);
		}
    }
}
