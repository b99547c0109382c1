using System.Windows.Forms;

namespace PcNc.CodeEditor
{
	/// <summary>
	/// Диалог поиска строки в файле.
	/// </summary>
	public partial class FindDialog : PcNcTerminalCommon.BaseUserControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_whatFindlabel = new System.Windows.Forms.Label();
			_whatFindComboBox = new System.Windows.Forms.ComboBox();
			_registerCheckBox = new System.Windows.Forms.CheckBox();
			_DirectionGroupBox = new System.Windows.Forms.GroupBox();
			_downRadioButton = new System.Windows.Forms.RadioButton();
			_upRadioButton = new System.Windows.Forms.RadioButton();
			_nextButton = new System.Windows.Forms.Button();
			_cancelButton = new System.Windows.Forms.Button();
			_specialCharactersCheckBox = new System.Windows.Forms.CheckBox();
			_wholeWordCheckBox = new System.Windows.Forms.CheckBox();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			panel1 = new System.Windows.Forms.Panel();
			panel2 = new System.Windows.Forms.Panel();
			panel3 = new System.Windows.Forms.Panel();
			label1 = new System.Windows.Forms.Label();
			_DirectionGroupBox.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			panel3.SuspendLayout();
			SuspendLayout();
			// 
			// _whatFindlabel
			// 
			_whatFindlabel.AutoSize = true;
			_whatFindlabel.Dock = System.Windows.Forms.DockStyle.Top;
			_whatFindlabel.Location = new System.Drawing.Point(3, 0);
			_whatFindlabel.Name = "_whatFindlabel";
			_whatFindlabel.Size = new System.Drawing.Size(41, 13);
			_whatFindlabel.TabIndex = 20;
			_whatFindlabel.Text = "Найти:";
			// 
			// _whatFindComboBox
			// 
			_whatFindComboBox.Dock = System.Windows.Forms.DockStyle.Top;
			_whatFindComboBox.FormattingEnabled = true;
			_whatFindComboBox.Location = new System.Drawing.Point(3, 13);
			_whatFindComboBox.Name = "_whatFindComboBox";
			_whatFindComboBox.Size = new System.Drawing.Size(311, 21);
			_whatFindComboBox.TabIndex = 1;
			_whatFindComboBox.TextChanged += new System.EventHandler(_whatFindComboBox_TextChanged);
			// 
			// _registerCheckBox
			// 
			_registerCheckBox.AutoSize = true;
			_registerCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
			_registerCheckBox.FlatAppearance.BorderColor = System.Drawing.Color.White;
			_registerCheckBox.FlatAppearance.BorderSize = 10;
			_registerCheckBox.Location = new System.Drawing.Point(3, 17);
			_registerCheckBox.Name = "_registerCheckBox";
			_registerCheckBox.Size = new System.Drawing.Size(194, 17);
			_registerCheckBox.TabIndex = 3;
			_registerCheckBox.Text = "Учитывать регистр";
			_registerCheckBox.UseVisualStyleBackColor = false;
			_registerCheckBox.Enter += new System.EventHandler(_registerCheckBox_Enter);
			_registerCheckBox.Leave += new System.EventHandler(_registerCheckBox_Leave);
			// 
			// _DirectionGroupBox
			// 
			_DirectionGroupBox.Controls.Add(_downRadioButton);
			_DirectionGroupBox.Controls.Add(_upRadioButton);
			_DirectionGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
			_DirectionGroupBox.Location = new System.Drawing.Point(200, 48);
			_DirectionGroupBox.Name = "_DirectionGroupBox";
			_DirectionGroupBox.Size = new System.Drawing.Size(114, 64);
			_DirectionGroupBox.TabIndex = 4;
			_DirectionGroupBox.TabStop = false;
			_DirectionGroupBox.Text = "Направление";
			// 
			// _downRadioButton
			// 
			_downRadioButton.AutoSize = true;
			_downRadioButton.Checked = true;
			_downRadioButton.Location = new System.Drawing.Point(6, 41);
			_downRadioButton.Name = "_downRadioButton";
			_downRadioButton.Size = new System.Drawing.Size(50, 17);
			_downRadioButton.TabIndex = 6;
			_downRadioButton.TabStop = true;
			_downRadioButton.Text = "Вниз";
			_downRadioButton.UseVisualStyleBackColor = true;
			_downRadioButton.Enter += new System.EventHandler(_downRadioButton_Enter);
			_downRadioButton.Leave += new System.EventHandler(_downRadioButton_Leave);
			// 
			// _upRadioButton
			// 
			_upRadioButton.AutoSize = true;
			_upRadioButton.Location = new System.Drawing.Point(6, 19);
			_upRadioButton.Name = "_upRadioButton";
			_upRadioButton.Size = new System.Drawing.Size(55, 17);
			_upRadioButton.TabIndex = 5;
			_upRadioButton.TabStop = true;
			_upRadioButton.Text = "Вверх";
			_upRadioButton.UseVisualStyleBackColor = true;
			_upRadioButton.Enter += new System.EventHandler(_upRadioButton_Enter);
			_upRadioButton.Leave += new System.EventHandler(_upRadioButton_Leave);
			// 
			// _nextButton
			// 
			_nextButton.Dock = System.Windows.Forms.DockStyle.Top;
			_nextButton.Enabled = false;
			_nextButton.Location = new System.Drawing.Point(2, 13);
			_nextButton.Name = "_nextButton";
			_nextButton.Size = new System.Drawing.Size(120, 25);
			_nextButton.TabIndex = 7;
			_nextButton.Text = "Далее";
			_nextButton.UseVisualStyleBackColor = true;
			_nextButton.Click += new System.EventHandler(_nextButton_Click);
			// 
			// _cancelButton
			// 
			_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			_cancelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
			_cancelButton.Location = new System.Drawing.Point(2, 142);
			_cancelButton.Name = "_cancelButton";
			_cancelButton.Size = new System.Drawing.Size(120, 25);
			_cancelButton.TabIndex = 8;
			_cancelButton.Text = "Отмена";
			_cancelButton.UseVisualStyleBackColor = true;
			_cancelButton.Click += new System.EventHandler(_cancelButton_Click);
			// 
			// _specialCharactersCheckBox
			// 
			_specialCharactersCheckBox.AutoSize = true;
			_specialCharactersCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
			_specialCharactersCheckBox.Location = new System.Drawing.Point(3, 34);
			_specialCharactersCheckBox.Name = "_specialCharactersCheckBox";
			_specialCharactersCheckBox.Size = new System.Drawing.Size(194, 17);
			_specialCharactersCheckBox.TabIndex = 4;
			_specialCharactersCheckBox.Text = "Специальные символы";
			_specialCharactersCheckBox.UseVisualStyleBackColor = true;
			_specialCharactersCheckBox.Enter += new System.EventHandler(_specialCharactersCheckBox_Enter);
			_specialCharactersCheckBox.Leave += new System.EventHandler(_specialCharactersCheckBox_Leave);
			// 
			// _wholeWordCheckBox
			// 
			_wholeWordCheckBox.AutoSize = true;
			_wholeWordCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
			_wholeWordCheckBox.Location = new System.Drawing.Point(3, 0);
			_wholeWordCheckBox.Name = "_wholeWordCheckBox";
			_wholeWordCheckBox.Size = new System.Drawing.Size(194, 17);
			_wholeWordCheckBox.TabIndex = 2;
			_wholeWordCheckBox.Text = "Искать слово целиком";
			_wholeWordCheckBox.UseVisualStyleBackColor = true;
			_wholeWordCheckBox.Enter += new System.EventHandler(_wholeWordCheckBox_Enter);
			_wholeWordCheckBox.Leave += new System.EventHandler(_wholeWordCheckBox_Leave);
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
			tableLayoutPanel1.Controls.Add(panel1, 0, 0);
			tableLayoutPanel1.Controls.Add(_DirectionGroupBox, 1, 1);
			tableLayoutPanel1.Controls.Add(panel2, 0, 1);
			tableLayoutPanel1.Controls.Add(panel3, 2, 0);
			tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Size = new System.Drawing.Size(442, 170);
			tableLayoutPanel1.TabIndex = 21;
			// 
			// panel1
			// 
			tableLayoutPanel1.SetColumnSpan(panel1, 2);
			panel1.Controls.Add(_whatFindComboBox);
			panel1.Controls.Add(_whatFindlabel);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(0, 0);
			panel1.Margin = new System.Windows.Forms.Padding(0);
			panel1.Name = "panel1";
			panel1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
			panel1.Size = new System.Drawing.Size(317, 45);
			panel1.TabIndex = 0;
			// 
			// panel2
			// 
			panel2.Controls.Add(_specialCharactersCheckBox);
			panel2.Controls.Add(_registerCheckBox);
			panel2.Controls.Add(_wholeWordCheckBox);
			panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new System.Drawing.Point(0, 45);
			panel2.Margin = new System.Windows.Forms.Padding(0);
			panel2.Name = "panel2";
			panel2.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			panel2.Size = new System.Drawing.Size(197, 125);
			panel2.TabIndex = 5;
			// 
			// panel3
			// 
			panel3.Controls.Add(_nextButton);
			panel3.Controls.Add(label1);
			panel3.Controls.Add(_cancelButton);
			panel3.Dock = System.Windows.Forms.DockStyle.Fill;
			panel3.Location = new System.Drawing.Point(317, 0);
			panel3.Margin = new System.Windows.Forms.Padding(0);
			panel3.Name = "panel3";
			panel3.Padding = new System.Windows.Forms.Padding(2, 0, 3, 3);
			tableLayoutPanel1.SetRowSpan(panel3, 2);
			panel3.Size = new System.Drawing.Size(125, 170);
			panel3.TabIndex = 6;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Dock = System.Windows.Forms.DockStyle.Top;
			label1.Location = new System.Drawing.Point(2, 0);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(0, 13);
			label1.TabIndex = 0;
			// 
			// FindDialog
			// 
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			Controls.Add(tableLayoutPanel1);
			Name = "FindDialog";
			Size = new System.Drawing.Size(442, 170);
			_DirectionGroupBox.ResumeLayout(false);
			_DirectionGroupBox.PerformLayout();
			tableLayoutPanel1.ResumeLayout(false);
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			panel3.ResumeLayout(false);
			panel3.PerformLayout();
			ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.Label _whatFindlabel;
		private System.Windows.Forms.ComboBox _whatFindComboBox;
		private System.Windows.Forms.CheckBox _registerCheckBox;
		private System.Windows.Forms.GroupBox _DirectionGroupBox;
		private System.Windows.Forms.RadioButton _downRadioButton;
		private System.Windows.Forms.RadioButton _upRadioButton;
		private System.Windows.Forms.Button _nextButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.CheckBox _specialCharactersCheckBox;
		private System.Windows.Forms.CheckBox _wholeWordCheckBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private Panel panel2;
		private Panel panel3;
		private Label label1;
	}
}
