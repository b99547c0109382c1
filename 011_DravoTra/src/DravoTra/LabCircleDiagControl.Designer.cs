namespace DravoTra
{
  partial class LabCircleDiagControl
  {
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.button_plus = new System.Windows.Forms.Button();
      this.button_minus = new System.Windows.Forms.Button();
      this.checkBox_ref_circle = new System.Windows.Forms.CheckBox();
      this.checkBox_cmd = new System.Windows.Forms.CheckBox();
      this.checkBox_lim = new System.Windows.Forms.CheckBox();
      this.label_limit = new System.Windows.Forms.Label();
      this.textBox_limit = new System.Windows.Forms.TextBox();
      this.button_save = new System.Windows.Forms.Button();
      this.button_read = new System.Windows.Forms.Button();
      this.button_filter = new System.Windows.Forms.Button();
      this.checkBox_legend = new System.Windows.Forms.CheckBox();
      this.label_filter = new System.Windows.Forms.Label();
      this.numericUpDown_filter = new System.Windows.Forms.NumericUpDown();
      this.button_undo = new System.Windows.Forms.Button();
      this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.button_clear_comp = new System.Windows.Forms.Button();
      this.button_load_comp = new System.Windows.Forms.Button();
      this.checkBox_show_comp = new System.Windows.Forms.CheckBox();
      this.button_test = new System.Windows.Forms.Button();
      this.button_set_as_comp = new System.Windows.Forms.Button();
      this.numericUpDown_alpha_percent = new System.Windows.Forms.NumericUpDown();
      this.label_alpha = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_filter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_alpha_percent)).BeginInit();
      this.SuspendLayout();
      // 
      // button_plus
      // 
      this.button_plus.Location = new System.Drawing.Point(11, 110);
      this.button_plus.Name = "button_plus";
      this.button_plus.Size = new System.Drawing.Size(86, 20);
      this.button_plus.TabIndex = 6;
      this.button_plus.Text = "+";
      this.button_plus.UseVisualStyleBackColor = true;
      this.button_plus.Click += new System.EventHandler(this.button_plus_Click);
      // 
      // button_minus
      // 
      this.button_minus.Location = new System.Drawing.Point(11, 130);
      this.button_minus.Name = "button_minus";
      this.button_minus.Size = new System.Drawing.Size(86, 20);
      this.button_minus.TabIndex = 7;
      this.button_minus.Text = "-";
      this.button_minus.UseVisualStyleBackColor = true;
      this.button_minus.Click += new System.EventHandler(this.button_minus_Click);
      // 
      // checkBox_ref_circle
      // 
      this.checkBox_ref_circle.Checked = true;
      this.checkBox_ref_circle.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBox_ref_circle.Location = new System.Drawing.Point(11, 150);
      this.checkBox_ref_circle.Name = "checkBox_ref_circle";
      this.checkBox_ref_circle.Size = new System.Drawing.Size(86, 20);
      this.checkBox_ref_circle.TabIndex = 8;
      this.checkBox_ref_circle.Text = "Ид.Окруж.";
      this.checkBox_ref_circle.UseVisualStyleBackColor = true;
      this.checkBox_ref_circle.CheckedChanged += new System.EventHandler(this.checkBox_circle_CheckedChanged);
      // 
      // checkBox_cmd
      // 
      this.checkBox_cmd.Location = new System.Drawing.Point(11, 170);
      this.checkBox_cmd.Name = "checkBox_cmd";
      this.checkBox_cmd.Size = new System.Drawing.Size(86, 20);
      this.checkBox_cmd.TabIndex = 9;
      this.checkBox_cmd.Text = "Команд.";
      this.checkBox_cmd.UseVisualStyleBackColor = true;
      this.checkBox_cmd.CheckedChanged += new System.EventHandler(this.checkBox_cmd_CheckedChanged);
      // 
      // checkBox_lim
      // 
      this.checkBox_lim.Checked = true;
      this.checkBox_lim.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBox_lim.Location = new System.Drawing.Point(11, 190);
      this.checkBox_lim.Name = "checkBox_lim";
      this.checkBox_lim.Size = new System.Drawing.Size(86, 20);
      this.checkBox_lim.TabIndex = 10;
      this.checkBox_lim.Text = "Предел";
      this.checkBox_lim.UseVisualStyleBackColor = true;
      this.checkBox_lim.CheckedChanged += new System.EventHandler(this.checkBox_lim_CheckedChanged);
      // 
      // label_limit
      // 
      this.label_limit.Location = new System.Drawing.Point(11, 70);
      this.label_limit.Name = "label_limit";
      this.label_limit.Size = new System.Drawing.Size(86, 20);
      this.label_limit.TabIndex = 4;
      this.label_limit.Text = "Предел, мкм";
      this.label_limit.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
      // 
      // textBox_limit
      // 
      this.textBox_limit.Location = new System.Drawing.Point(11, 90);
      this.textBox_limit.Name = "textBox_limit";
      this.textBox_limit.ReadOnly = true;
      this.textBox_limit.Size = new System.Drawing.Size(86, 20);
      this.textBox_limit.TabIndex = 5;
      this.textBox_limit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      // 
      // button_save
      // 
      this.button_save.Location = new System.Drawing.Point(11, 30);
      this.button_save.Name = "button_save";
      this.button_save.Size = new System.Drawing.Size(86, 20);
      this.button_save.TabIndex = 2;
      this.button_save.Text = "Сохранить ...";
      this.button_save.UseVisualStyleBackColor = true;
      this.button_save.Click += new System.EventHandler(this.button_save_Click);
      // 
      // button_read
      // 
      this.button_read.Location = new System.Drawing.Point(11, 10);
      this.button_read.Name = "button_read";
      this.button_read.Size = new System.Drawing.Size(86, 20);
      this.button_read.TabIndex = 1;
      this.button_read.Text = "Открыть ...";
      this.button_read.UseVisualStyleBackColor = true;
      this.button_read.Click += new System.EventHandler(this.button_read_Click);
      // 
      // button_filter
      // 
      this.button_filter.Location = new System.Drawing.Point(11, 230);
      this.button_filter.Name = "button_filter";
      this.button_filter.Size = new System.Drawing.Size(86, 20);
      this.button_filter.TabIndex = 10;
      this.button_filter.Text = "Фильтр";
      this.button_filter.UseVisualStyleBackColor = true;
      this.button_filter.Click += new System.EventHandler(this.button_filter_Click);
      // 
      // checkBox_legend
      // 
      this.checkBox_legend.Checked = true;
      this.checkBox_legend.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBox_legend.Location = new System.Drawing.Point(11, 210);
      this.checkBox_legend.Name = "checkBox_legend";
      this.checkBox_legend.Size = new System.Drawing.Size(86, 20);
      this.checkBox_legend.TabIndex = 11;
      this.checkBox_legend.Text = "Обознач.";
      this.checkBox_legend.UseVisualStyleBackColor = true;
      this.checkBox_legend.CheckedChanged += new System.EventHandler(this.checkBox_legend_CheckedChanged);
      // 
      // label_filter
      // 
      this.label_filter.Location = new System.Drawing.Point(11, 230);
      this.label_filter.Name = "label_filter";
      this.label_filter.Size = new System.Drawing.Size(86, 20);
      this.label_filter.TabIndex = 12;
      this.label_filter.Text = "Скор., мм/сек";
      this.label_filter.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
      // 
      // numericUpDown_filter
      // 
      this.numericUpDown_filter.DecimalPlaces = 1;
      this.numericUpDown_filter.Increment = new decimal(new int[] { 1, 0, 0, 131072 });
      this.numericUpDown_filter.Location = new System.Drawing.Point(11, 250);
      this.numericUpDown_filter.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
      this.numericUpDown_filter.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
      this.numericUpDown_filter.Name = "numericUpDown_filter";
      this.numericUpDown_filter.Size = new System.Drawing.Size(86, 20);
      this.numericUpDown_filter.TabIndex = 13;
      this.numericUpDown_filter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.numericUpDown_filter.Value = new decimal(new int[] { 1000, 0, 0, 0 });
      this.numericUpDown_filter.ValueChanged += new System.EventHandler(this.numericUpDown_filter_ValueChanged);
      // 
      // button_undo
      // 
      this.button_undo.Location = new System.Drawing.Point(11, 270);
      this.button_undo.Name = "button_undo";
      this.button_undo.Size = new System.Drawing.Size(86, 20);
      this.button_undo.TabIndex = 14;
      this.button_undo.Text = "Отменить";
      this.button_undo.UseVisualStyleBackColor = true;
      this.button_undo.Click += new System.EventHandler(this.button_undo_Click);
      // 
      // contextMenuStrip1
      // 
      this.contextMenuStrip1.Name = "contextMenuStrip1";
      this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
      // 
      // button_clear_comp
      // 
      this.button_clear_comp.Location = new System.Drawing.Point(11, 330);
      this.button_clear_comp.Name = "button_clear_comp";
      this.button_clear_comp.Size = new System.Drawing.Size(86, 20);
      this.button_clear_comp.TabIndex = 17;
      this.button_clear_comp.Text = "Очист. фон";
      this.button_clear_comp.UseVisualStyleBackColor = true;
      this.button_clear_comp.Click += new System.EventHandler(this.button_clear_comp_Click);
      // 
      // button_load_comp
      // 
      this.button_load_comp.Location = new System.Drawing.Point(11, 310);
      this.button_load_comp.Name = "button_load_comp";
      this.button_load_comp.Size = new System.Drawing.Size(86, 20);
      this.button_load_comp.TabIndex = 16;
      this.button_load_comp.Text = "Загр. фон ...";
      this.button_load_comp.UseVisualStyleBackColor = true;
      this.button_load_comp.Click += new System.EventHandler(this.button_load_comp_Click);
      // 
      // checkBox_show_comp
      // 
      this.checkBox_show_comp.Location = new System.Drawing.Point(14, 350);
      this.checkBox_show_comp.Name = "checkBox_show_comp";
      this.checkBox_show_comp.Size = new System.Drawing.Size(83, 20);
      this.checkBox_show_comp.TabIndex = 18;
      this.checkBox_show_comp.Text = "Только данные";
      this.checkBox_show_comp.ThreeState = true;
      this.checkBox_show_comp.UseVisualStyleBackColor = true;
      this.checkBox_show_comp.CheckStateChanged += new System.EventHandler(this.checkBox_show_comp_CheckStateChanged);
      // 
      // button_test
      // 
      this.button_test.Location = new System.Drawing.Point(11, 415);
      this.button_test.Name = "button_test";
      this.button_test.Size = new System.Drawing.Size(86, 20);
      this.button_test.TabIndex = 19;
      this.button_test.Text = "Проверка ...";
      this.button_test.UseVisualStyleBackColor = true;
      this.button_test.Click += new System.EventHandler(this.button_test_Click);
      // 
      // button_set_as_comp
      // 
      this.button_set_as_comp.Location = new System.Drawing.Point(11, 50);
      this.button_set_as_comp.Name = "button_set_as_comp";
      this.button_set_as_comp.Size = new System.Drawing.Size(86, 20);
      this.button_set_as_comp.TabIndex = 3;
      this.button_set_as_comp.Text = "Уст. фоном";
      this.button_set_as_comp.UseVisualStyleBackColor = true;
      this.button_set_as_comp.Click += new System.EventHandler(this.button_set_as_comp_Click);
      // 
      // numericUpDown_alpha_percent
      // 
      this.numericUpDown_alpha_percent.Location = new System.Drawing.Point(11, 390);
      this.numericUpDown_alpha_percent.Name = "numericUpDown_alpha_percent";
      this.numericUpDown_alpha_percent.Size = new System.Drawing.Size(86, 20);
      this.numericUpDown_alpha_percent.TabIndex = 20;
      this.numericUpDown_alpha_percent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
      this.numericUpDown_alpha_percent.Value = new decimal(new int[] { 75, 0, 0, 0 });
      this.numericUpDown_alpha_percent.ValueChanged += new System.EventHandler(this.numericUpDown_alpha_percent_ValueChanged);
      // 
      // label_alpha
      // 
      this.label_alpha.Location = new System.Drawing.Point(11, 370);
      this.label_alpha.Name = "label_alpha";
      this.label_alpha.Size = new System.Drawing.Size(86, 20);
      this.label_alpha.TabIndex = 19;
      this.label_alpha.Text = "Прозр. фона, %";
      this.label_alpha.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
      // 
      // LabCircleDiagControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.label_alpha);
      this.Controls.Add(this.numericUpDown_alpha_percent);
      this.Controls.Add(this.button_set_as_comp);
      this.Controls.Add(this.button_test);
      this.Controls.Add(this.checkBox_show_comp);
      this.Controls.Add(this.button_clear_comp);
      this.Controls.Add(this.button_load_comp);
      this.Controls.Add(this.button_undo);
      this.Controls.Add(this.numericUpDown_filter);
      this.Controls.Add(this.label_filter);
      this.Controls.Add(this.checkBox_legend);
      this.Controls.Add(this.button_filter);
      this.Controls.Add(this.button_save);
      this.Controls.Add(this.button_read);
      this.Controls.Add(this.textBox_limit);
      this.Controls.Add(this.label_limit);
      this.Controls.Add(this.checkBox_lim);
      this.Controls.Add(this.checkBox_cmd);
      this.Controls.Add(this.checkBox_ref_circle);
      this.Controls.Add(this.button_minus);
      this.Controls.Add(this.button_plus);
      this.Name = "LabCircleDiagControl";
      this.Size = new System.Drawing.Size(549, 454);
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.LabCircleDiagControl_Paint);
      this.Enter += new System.EventHandler(this.LabCircleDiagControl_Enter);
      this.Leave += new System.EventHandler(this.LabCircleDiagControl_Leave);
      this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LabCircleDiagControl_MouseClick);
      this.Resize += new System.EventHandler(this.LabCircleDiagControl_Resize);
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_filter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_alpha_percent)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Button button_plus;
    private System.Windows.Forms.Button button_minus;
    private System.Windows.Forms.CheckBox checkBox_ref_circle;
    private System.Windows.Forms.CheckBox checkBox_cmd;
    private System.Windows.Forms.CheckBox checkBox_lim;
    private System.Windows.Forms.Label label_limit;
    private System.Windows.Forms.TextBox textBox_limit;
    private System.Windows.Forms.Button button_save;
    private System.Windows.Forms.Button button_read;
    private System.Windows.Forms.Button button_filter;
    private System.Windows.Forms.CheckBox checkBox_legend;
    private System.Windows.Forms.Label label_filter;
    private System.Windows.Forms.NumericUpDown numericUpDown_filter;
    private System.Windows.Forms.Button button_undo;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
    private System.Windows.Forms.Button button_clear_comp;
    private System.Windows.Forms.Button button_load_comp;
    private System.Windows.Forms.CheckBox checkBox_show_comp;
    private System.Windows.Forms.Button button_test;
    private System.Windows.Forms.Button button_set_as_comp;
    private System.Windows.Forms.NumericUpDown numericUpDown_alpha_percent;
    private System.Windows.Forms.Label label_alpha;
  }
}
