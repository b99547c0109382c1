/*
 * Shows a small fixed dialog where the caller picks two axes from a supplied list of axis numbers,
 * one for X and one for Y, and ticks whether to use the encoder. The constructor fills both
 * drop-downs with the same list and preselects its first two entries. The change handlers then
 * copy each selection back into public fields, which the caller reads after the OK button closes
 * the dialog.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DravoTra
{
    public class AxesSelectForm2d : Form
    {
        protected System.ComponentModel.IContainer components = null;
        public bool use_encoder;
        public int ax1_index;
        public int ax2_index;
        public List<int> ax_indexes_list;

        protected System.Windows.Forms.Label label_X;
        protected System.Windows.Forms.Label label_Y;
        protected System.Windows.Forms.ComboBox comboBox_ax1;
        protected System.Windows.Forms.ComboBox comboBox_ax2;
        protected System.Windows.Forms.CheckBox checkBox_enc;
        protected System.Windows.Forms.Button button_OK;

        public AxesSelectForm2d(List<int> ax_indexes_list)
        {
            InitializeComponent();
            use_encoder = checkBox_enc.Checked;
            // Stored before the selections below, because setting SelectedIndex raises the change
            // handlers, which look up this list.
            this.ax_indexes_list = ax_indexes_list;
            if ((ax_indexes_list != null) && (ax_indexes_list.Count > 1))
            {
                foreach (int ax_index in ax_indexes_list)
                {
                    comboBox_ax1.Items.Add(ax_index);
                    comboBox_ax2.Items.Add(ax_index);
                }
                ax1_index = this.ax_indexes_list[0];
                comboBox_ax1.SelectedIndex = 0;
                ax2_index = this.ax_indexes_list[1];
                comboBox_ax2.SelectedIndex = 1;
            }
            else
            {
                // With a null list or fewer than two axes, no items are added and both fields are
                // left at -1.
                ax1_index = -1;
                ax2_index = -1;
            }
        }

        private void InitializeComponent()
        {
            this.label_X = new System.Windows.Forms.Label();
            this.comboBox_ax1 = new System.Windows.Forms.ComboBox();
            this.comboBox_ax2 = new System.Windows.Forms.ComboBox();
            this.label_Y = new System.Windows.Forms.Label();
            this.checkBox_enc = new System.Windows.Forms.CheckBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_X
            // 
            this.label_X.Location = new System.Drawing.Point(12, 10);
            this.label_X.Name = "label_X";
            this.label_X.Size = new System.Drawing.Size(45, 20);
            this.label_X.TabIndex = 0;
            this.label_X.Text = "Ось X";
            this.label_X.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBox_ax1
            // 
            this.comboBox_ax1.FormattingEnabled = true;
            this.comboBox_ax1.Location = new System.Drawing.Point(63, 10);
            this.comboBox_ax1.Name = "comboBox_ax1";
            this.comboBox_ax1.Size = new System.Drawing.Size(60, 21);
            this.comboBox_ax1.TabIndex = 1;
            this.comboBox_ax1.SelectedIndexChanged += new System.EventHandler(this.comboBox_ax1_SelectedIndexChanged);
            // 
            // comboBox_ax2
            // 
            this.comboBox_ax2.FormattingEnabled = true;
            this.comboBox_ax2.Location = new System.Drawing.Point(185, 10);
            this.comboBox_ax2.Name = "comboBox_ax2";
            this.comboBox_ax2.Size = new System.Drawing.Size(60, 21);
            this.comboBox_ax2.TabIndex = 3;
            this.comboBox_ax2.SelectedIndexChanged += new System.EventHandler(this.comboBox_ax2_SelectedIndexChanged);
            // 
            // label_Y
            // 
            this.label_Y.Location = new System.Drawing.Point(132, 10);
            this.label_Y.Name = "label_Y";
            this.label_Y.Size = new System.Drawing.Size(47, 20);
            this.label_Y.TabIndex = 2;
            this.label_Y.Text = "Ось Y";
            this.label_Y.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // checkBox_enc
            // 
            this.checkBox_enc.Location = new System.Drawing.Point(267, 10);
            this.checkBox_enc.Name = "checkBox_enc";
            this.checkBox_enc.Size = new System.Drawing.Size(76, 20);
            this.checkBox_enc.TabIndex = 4;
            this.checkBox_enc.Text = "Энкодер";
            this.checkBox_enc.UseVisualStyleBackColor = true;
            this.checkBox_enc.CheckedChanged += new System.EventHandler(this.checkBox_enc_CheckedChanged);
            // 
            // button_OK
            // 
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(357, 10);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(73, 20);
            this.button_OK.TabIndex = 7;
            this.button_OK.Text = "Готово";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // AxesSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 40);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.checkBox_enc);
            this.Controls.Add(this.comboBox_ax2);
            this.Controls.Add(this.label_Y);
            this.Controls.Add(this.comboBox_ax1);
            this.Controls.Add(this.label_X);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AxesSelectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Выбор осей для показа траектории";
            this.ResumeLayout(false);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void comboBox_ax1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items were added in list order, so a combo position maps straight into the list:
            // picking the second item of [3, 5, 7] gives 5.
            ax1_index = ax_indexes_list[comboBox_ax1.SelectedIndex];
        }
        private void comboBox_ax2_SelectedIndexChanged(object sender, EventArgs e)
        {
            ax2_index = ax_indexes_list[comboBox_ax2.SelectedIndex];
        }
        private void checkBox_enc_CheckedChanged(object sender, EventArgs e)
        {
            use_encoder = checkBox_enc.Checked;
        }
    }
}
