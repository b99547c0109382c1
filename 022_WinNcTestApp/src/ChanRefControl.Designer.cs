namespace WinNcTestApp
{
    partial class ChanRefControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage_Direct;
        private System.Windows.Forms.DataGridView dataGridView2;
        private System.Windows.Forms.TabPage tabPage_Manual;
        private System.Windows.Forms.TabPage tabPage_MDI;
        private System.Windows.Forms.TabPage tabPage_Auto;
        private System.Windows.Forms.Timer timer_GUI;
        private System.Windows.Forms.TextBox textBox_MDI;
        private System.Windows.Forms.Button button_clear_MDI;
        private System.Windows.Forms.Button button_set_MDI;
        private System.Windows.Forms.Button button_Start_MDI;
        private System.Windows.Forms.Button button_RapidMulti;
        private System.Windows.Forms.Button button_NcStop;
        private System.Windows.Forms.CheckBox checkBox_JogCont;
        private System.Windows.Forms.Button button_plus;
        private System.Windows.Forms.Button button_minus;
        private System.Windows.Forms.PictureBox pictureBox_Manual;
        private System.Windows.Forms.Button button_mode_Manual;
        private System.Windows.Forms.Button button_MDI_reset;
        private System.Windows.Forms.Button button_MDI_stop;
        private System.Windows.Forms.TextBox textBox_manual_ax_2;
        private System.Windows.Forms.TextBox textBox_manual_ax_1;
        private System.Windows.Forms.NumericUpDown numericUpDown_manual_ax2;
        private System.Windows.Forms.NumericUpDown numericUpDown_manual_ax1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Param;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_CurValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_NewValue;
        private System.Windows.Forms.DataGridViewButtonColumn Column_Apply;
        private System.Windows.Forms.TextBox textBox_JogValue;
        private System.Windows.Forms.TabPage tabPage_Home;
        private LabButtonsControl labButtonsControl_hp;
        private LabHpControl labHpControl1;
        private System.Windows.Forms.Label label_go_to_home;
        private System.Windows.Forms.TabPage tabPage_Handwheels;
        private LabHandwheelsControl labHandwheelsControl1;
        private LabHandweelAssignControl labHandweelAssignControl1;
        private System.Windows.Forms.TabPage tabPage_SIIINcControlled;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton radioButton_RefDirectionNegative;
        private System.Windows.Forms.RadioButton radioButton_RefDirectionPositive;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton radioButton_OptionalEncoder;
        private System.Windows.Forms.RadioButton radioButton_MotorEncoder;
        private System.Windows.Forms.Button button_SIIIRefFinalize;
        private System.Windows.Forms.Button button_SIIIRefDisplacement;
        private System.Windows.Forms.Button button_SIIIRefMovement;
        private System.Windows.Forms.Button button_SIIIRefPrapare;
        private System.Windows.Forms.TextBox textBox_RefDistance;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox_MarkerB;
        private System.Windows.Forms.TextBox textBox_MarkerA;
        private System.Windows.Forms.TextBox textBox_DriveOffset;
        private System.Windows.Forms.TextBox textBox_Displacement;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_ActDeact;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TabControl tabControl_drives;
        private System.Windows.Forms.TabPage tabPage_ref;
        private System.Windows.Forms.TabPage tabPage_drives;
        private LabChannelDrivesControl labChannelDrivesControl1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Number;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_AxName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_AxPos;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column_Ref;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_DrZeroShift;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_AxZeroShift;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_RefStrat;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_RefState;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_AxDrive;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_AxProp;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_DrvPos;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_DrvVel;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_DrvAxPos;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_DrvAxVel;
        private System.Windows.Forms.TabPage tabPage_SIIIDriveControlled;
        private System.Windows.Forms.Button button_SIIIRef_DriveControlled;
        private System.Windows.Forms.TextBox textBox_SIIIRef_MovetoCoord;
        private System.Windows.Forms.CheckBox checkBox_SIIIRef_MovetoCoord;
        //..............................................................................................................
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
        //..............................................................................................................
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage_Auto = new System.Windows.Forms.TabPage();
            this.tabPage_Direct = new System.Windows.Forms.TabPage();
            this.dataGridView2 = new System.Windows.Forms.DataGridView();
            this.Column_Param = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_CurValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_NewValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Apply = new System.Windows.Forms.DataGridViewButtonColumn();
            this.tabPage_Manual = new System.Windows.Forms.TabPage();
            this.textBox_JogValue = new System.Windows.Forms.TextBox();
            this.textBox_manual_ax_2 = new System.Windows.Forms.TextBox();
            this.textBox_manual_ax_1 = new System.Windows.Forms.TextBox();
            this.numericUpDown_manual_ax2 = new System.Windows.Forms.NumericUpDown();
            this.numericUpDown_manual_ax1 = new System.Windows.Forms.NumericUpDown();
            this.button_mode_Manual = new System.Windows.Forms.Button();
            this.pictureBox_Manual = new System.Windows.Forms.PictureBox();
            this.button_RapidMulti = new System.Windows.Forms.Button();
            this.button_NcStop = new System.Windows.Forms.Button();
            this.checkBox_JogCont = new System.Windows.Forms.CheckBox();
            this.button_plus = new System.Windows.Forms.Button();
            this.button_minus = new System.Windows.Forms.Button();
            this.tabPage_MDI = new System.Windows.Forms.TabPage();
            this.button_MDI_stop = new System.Windows.Forms.Button();
            this.button_MDI_reset = new System.Windows.Forms.Button();
            this.textBox_MDI = new System.Windows.Forms.TextBox();
            this.button_clear_MDI = new System.Windows.Forms.Button();
            this.button_set_MDI = new System.Windows.Forms.Button();
            this.button_Start_MDI = new System.Windows.Forms.Button();
            this.tabPage_Home = new System.Windows.Forms.TabPage();
            this.label_go_to_home = new System.Windows.Forms.Label();
            this.labButtonsControl_hp = new LabButtonsControl();
            this.labHpControl1 = new LabHpControl();
            this.tabPage_SIIINcControlled = new System.Windows.Forms.TabPage();
            this.button_ActDeact = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_DriveOffset = new System.Windows.Forms.TextBox();
            this.textBox_Displacement = new System.Windows.Forms.TextBox();
            this.textBox_MarkerB = new System.Windows.Forms.TextBox();
            this.textBox_MarkerA = new System.Windows.Forms.TextBox();
            this.textBox_RefDistance = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.radioButton_OptionalEncoder = new System.Windows.Forms.RadioButton();
            this.radioButton_MotorEncoder = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton_RefDirectionNegative = new System.Windows.Forms.RadioButton();
            this.radioButton_RefDirectionPositive = new System.Windows.Forms.RadioButton();
            this.button_SIIIRefFinalize = new System.Windows.Forms.Button();
            this.button_SIIIRefDisplacement = new System.Windows.Forms.Button();
            this.button_SIIIRefMovement = new System.Windows.Forms.Button();
            this.button_SIIIRefPrapare = new System.Windows.Forms.Button();
            this.tabPage_SIIIDriveControlled = new System.Windows.Forms.TabPage();
            this.textBox_SIIIRef_MovetoCoord = new System.Windows.Forms.TextBox();
            this.checkBox_SIIIRef_MovetoCoord = new System.Windows.Forms.CheckBox();
            this.button_SIIIRef_DriveControlled = new System.Windows.Forms.Button();
            this.tabPage_Handwheels = new System.Windows.Forms.TabPage();
            this.labHandwheelsControl1 = new LabHandwheelsControl();
            this.labHandweelAssignControl1 = new LabHandweelAssignControl();
            this.timer_GUI = new System.Windows.Forms.Timer(this.components);
            this.tabControl_drives = new System.Windows.Forms.TabControl();
            this.tabPage_ref = new System.Windows.Forms.TabPage();
            this.tabPage_drives = new System.Windows.Forms.TabPage();
            this.labChannelDrivesControl1 = new LabChannelDrivesControl();
            this.Column_Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_AxName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_AxPos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Ref = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column_DrZeroShift = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_AxZeroShift = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_RefStrat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_RefState = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_AxDrive = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_AxProp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrvPos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrvVel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrvAxPos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrvAxVel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage_Direct.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).BeginInit();
            this.tabPage_Manual.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_manual_ax2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_manual_ax1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Manual)).BeginInit();
            this.tabPage_MDI.SuspendLayout();
            this.tabPage_Home.SuspendLayout();
            this.tabPage_SIIINcControlled.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabPage_SIIIDriveControlled.SuspendLayout();
            this.tabPage_Handwheels.SuspendLayout();
            this.tabControl_drives.SuspendLayout();
            this.tabPage_ref.SuspendLayout();
            this.tabPage_drives.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;            
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Number,
            this.Column_AxName,
            this.Column_AxPos,
            this.Column_Ref,
            this.Column_DrZeroShift,
            this.Column_AxZeroShift,
            this.Column_RefStrat,
            this.Column_RefState,
            this.Column_AxDrive,
            this.Column_AxProp,
            this.Column_DrvPos,
            this.Column_DrvVel,
            this.Column_DrvAxPos,
            this.Column_DrvAxVel});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(3, 3);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(436, 101);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage_Auto);
            this.tabControl1.Controls.Add(this.tabPage_Direct);
            this.tabControl1.Controls.Add(this.tabPage_Manual);
            this.tabControl1.Controls.Add(this.tabPage_MDI);
            this.tabControl1.Controls.Add(this.tabPage_Home);
            this.tabControl1.Controls.Add(this.tabPage_SIIINcControlled);
            this.tabControl1.Controls.Add(this.tabPage_SIIIDriveControlled);
            this.tabControl1.Controls.Add(this.tabPage_Handwheels);
            this.tabControl1.Location = new System.Drawing.Point(3, 142);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(450, 194);
            this.tabControl1.TabIndex = 3;
            // 
            // tabPage_Auto
            // 
            this.tabPage_Auto.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Auto.Name = "tabPage_Auto";
            this.tabPage_Auto.Size = new System.Drawing.Size(442, 168);
            this.tabPage_Auto.TabIndex = 3;
            this.tabPage_Auto.Text = "Auto";
            this.tabPage_Auto.UseVisualStyleBackColor = true;
            // 
            // tabPage_Direct
            // 
            this.tabPage_Direct.Controls.Add(this.dataGridView2);
            this.tabPage_Direct.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Direct.Name = "tabPage_Direct";
            this.tabPage_Direct.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Direct.Size = new System.Drawing.Size(442, 168);
            this.tabPage_Direct.TabIndex = 0;
            this.tabPage_Direct.Text = "Прямое";
            this.tabPage_Direct.UseVisualStyleBackColor = true;
            // 
            // dataGridView2
            // 
            this.dataGridView2.AllowUserToAddRows = false;
            this.dataGridView2.AllowUserToDeleteRows = false;
            this.dataGridView2.AllowUserToOrderColumns = true;
            this.dataGridView2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView2.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView2.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView2.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView2.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Param,
            this.Column_CurValue,
            this.Column_NewValue,
            this.Column_Apply});
            this.dataGridView2.Location = new System.Drawing.Point(0, 0);
            this.dataGridView2.MultiSelect = false;
            this.dataGridView2.Name = "dataGridView2";
            this.dataGridView2.RowHeadersVisible = false;
            this.dataGridView2.Size = new System.Drawing.Size(442, 168);
            this.dataGridView2.TabIndex = 1;
            this.dataGridView2.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView2_CellContentClick);
            // 
            // Column_Param
            // 
            this.Column_Param.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Param.HeaderText = "Параметр";
            this.Column_Param.Name = "Column_Param";
            this.Column_Param.ReadOnly = true;
            this.Column_Param.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_Param.Width = 64;
            // 
            // Column_CurValue
            // 
            this.Column_CurValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_CurValue.HeaderText = "Текущее значение";
            this.Column_CurValue.Name = "Column_CurValue";
            this.Column_CurValue.ReadOnly = true;
            this.Column_CurValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_CurValue.Width = 97;
            // 
            // Column_NewValue
            // 
            this.Column_NewValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_NewValue.HeaderText = "Новое значение";
            this.Column_NewValue.Name = "Column_NewValue";
            this.Column_NewValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_NewValue.Width = 86;
            // 
            // Column_Apply
            // 
            this.Column_Apply.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Apply.HeaderText = "Применить";
            this.Column_Apply.Name = "Column_Apply";
            this.Column_Apply.ReadOnly = true;
            // 
            // tabPage_Manual
            // 
            this.tabPage_Manual.Controls.Add(this.textBox_JogValue);
            this.tabPage_Manual.Controls.Add(this.textBox_manual_ax_2);
            this.tabPage_Manual.Controls.Add(this.textBox_manual_ax_1);
            this.tabPage_Manual.Controls.Add(this.numericUpDown_manual_ax2);
            this.tabPage_Manual.Controls.Add(this.numericUpDown_manual_ax1);
            this.tabPage_Manual.Controls.Add(this.button_mode_Manual);
            this.tabPage_Manual.Controls.Add(this.pictureBox_Manual);
            this.tabPage_Manual.Controls.Add(this.button_RapidMulti);
            this.tabPage_Manual.Controls.Add(this.button_NcStop);
            this.tabPage_Manual.Controls.Add(this.checkBox_JogCont);
            this.tabPage_Manual.Controls.Add(this.button_plus);
            this.tabPage_Manual.Controls.Add(this.button_minus);
            this.tabPage_Manual.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Manual.Name = "tabPage_Manual";
            this.tabPage_Manual.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_Manual.Size = new System.Drawing.Size(442, 168);
            this.tabPage_Manual.TabIndex = 1;
            this.tabPage_Manual.Text = "Ручное";
            this.tabPage_Manual.UseVisualStyleBackColor = true;
            // 
            // textBox_JogValue
            // 
            this.textBox_JogValue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_JogValue.Location = new System.Drawing.Point(364, 82);
            this.textBox_JogValue.Name = "textBox_JogValue";
            this.textBox_JogValue.Size = new System.Drawing.Size(74, 20);
            this.textBox_JogValue.TabIndex = 110;
            this.textBox_JogValue.TextChanged += new System.EventHandler(this.textBox_JogValue_TextChanged);
            this.textBox_JogValue.Enter += new System.EventHandler(this.textBox_JogValue_Enter);
            // 
            // textBox_manual_ax_2
            // 
            this.textBox_manual_ax_2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_manual_ax_2.Location = new System.Drawing.Point(401, 102);
            this.textBox_manual_ax_2.Name = "textBox_manual_ax_2";
            this.textBox_manual_ax_2.ReadOnly = true;
            this.textBox_manual_ax_2.Size = new System.Drawing.Size(38, 20);
            this.textBox_manual_ax_2.TabIndex = 109;
            this.textBox_manual_ax_2.Text = "Ax.2";
            // 
            // textBox_manual_ax_1
            // 
            this.textBox_manual_ax_1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_manual_ax_1.Location = new System.Drawing.Point(364, 102);
            this.textBox_manual_ax_1.Name = "textBox_manual_ax_1";
            this.textBox_manual_ax_1.ReadOnly = true;
            this.textBox_manual_ax_1.Size = new System.Drawing.Size(38, 20);
            this.textBox_manual_ax_1.TabIndex = 108;
            this.textBox_manual_ax_1.Text = "Ax.1";
            // 
            // numericUpDown_manual_ax2
            // 
            this.numericUpDown_manual_ax2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_manual_ax2.Location = new System.Drawing.Point(400, 124);
            this.numericUpDown_manual_ax2.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDown_manual_ax2.Name = "numericUpDown_manual_ax2";
            this.numericUpDown_manual_ax2.Size = new System.Drawing.Size(39, 20);
            this.numericUpDown_manual_ax2.TabIndex = 107;
            this.numericUpDown_manual_ax2.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown_manual_ax2.ValueChanged += new System.EventHandler(this.numericUpDown_manual_ax2_ValueChanged);
            // 
            // numericUpDown_manual_ax1
            // 
            this.numericUpDown_manual_ax1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.numericUpDown_manual_ax1.Location = new System.Drawing.Point(363, 124);
            this.numericUpDown_manual_ax1.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDown_manual_ax1.Name = "numericUpDown_manual_ax1";
            this.numericUpDown_manual_ax1.Size = new System.Drawing.Size(39, 20);
            this.numericUpDown_manual_ax1.TabIndex = 106;
            this.numericUpDown_manual_ax1.ValueChanged += new System.EventHandler(this.numericUpDown_manual_ax1_ValueChanged);
            // 
            // button_mode_Manual
            // 
            this.button_mode_Manual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_mode_Manual.Location = new System.Drawing.Point(363, 144);
            this.button_mode_Manual.Name = "button_mode_Manual";
            this.button_mode_Manual.Size = new System.Drawing.Size(75, 20);
            this.button_mode_Manual.TabIndex = 105;
            this.button_mode_Manual.Text = "Manual";
            this.button_mode_Manual.UseVisualStyleBackColor = true;
            this.button_mode_Manual.Click += new System.EventHandler(this.button_mode_Manual_Click);
            // 
            // pictureBox_Manual
            // 
            this.pictureBox_Manual.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox_Manual.BackColor = System.Drawing.Color.Gray;
            this.pictureBox_Manual.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox_Manual.Location = new System.Drawing.Point(0, 0);
            this.pictureBox_Manual.Name = "pictureBox_Manual";
            this.pictureBox_Manual.Size = new System.Drawing.Size(362, 164);
            this.pictureBox_Manual.TabIndex = 104;
            this.pictureBox_Manual.TabStop = false;
            this.pictureBox_Manual.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Manual_Paint);
            this.pictureBox_Manual.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Manual_MouseDown);
            this.pictureBox_Manual.MouseLeave += new System.EventHandler(this.pictureBox_Manual_MouseLeave);
            this.pictureBox_Manual.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Manual_MouseMove);
            this.pictureBox_Manual.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Manual_MouseUp);
            // 
            // button_RapidMulti
            // 
            this.button_RapidMulti.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_RapidMulti.Location = new System.Drawing.Point(364, 62);
            this.button_RapidMulti.Name = "button_RapidMulti";
            this.button_RapidMulti.Size = new System.Drawing.Size(74, 20);
            this.button_RapidMulti.TabIndex = 103;
            this.button_RapidMulti.Text = "1000";
            this.button_RapidMulti.UseVisualStyleBackColor = true;
            this.button_RapidMulti.Click += new System.EventHandler(this.button_RapidMulti_Click);
            // 
            // button_NcStop
            // 
            this.button_NcStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_NcStop.Location = new System.Drawing.Point(364, 22);
            this.button_NcStop.Name = "button_NcStop";
            this.button_NcStop.Size = new System.Drawing.Size(75, 20);
            this.button_NcStop.TabIndex = 101;
            this.button_NcStop.Text = "NC stop";
            this.button_NcStop.UseVisualStyleBackColor = true;
            this.button_NcStop.Click += new System.EventHandler(this.button_NcStop_Click);
            // 
            // checkBox_JogCont
            // 
            this.checkBox_JogCont.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBox_JogCont.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox_JogCont.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_JogCont.Location = new System.Drawing.Point(364, 42);
            this.checkBox_JogCont.Name = "checkBox_JogCont";
            this.checkBox_JogCont.Size = new System.Drawing.Size(75, 20);
            this.checkBox_JogCont.TabIndex = 100;
            this.checkBox_JogCont.Text = "Jog cont.";
            this.checkBox_JogCont.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_JogCont.UseVisualStyleBackColor = true;
            this.checkBox_JogCont.CheckedChanged += new System.EventHandler(this.checkBox_JogCont_CheckedChanged);
            // 
            // button_plus
            // 
            this.button_plus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_plus.Location = new System.Drawing.Point(401, 2);
            this.button_plus.Name = "button_plus";
            this.button_plus.Size = new System.Drawing.Size(38, 20);
            this.button_plus.TabIndex = 99;
            this.button_plus.Text = "+";
            this.button_plus.UseVisualStyleBackColor = true;
            this.button_plus.Click += new System.EventHandler(this.button_plus_Click);
            // 
            // button_minus
            // 
            this.button_minus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.button_minus.Location = new System.Drawing.Point(364, 2);
            this.button_minus.Name = "button_minus";
            this.button_minus.Size = new System.Drawing.Size(38, 20);
            this.button_minus.TabIndex = 98;
            this.button_minus.Text = "-";
            this.button_minus.UseVisualStyleBackColor = true;
            this.button_minus.Click += new System.EventHandler(this.button_minus_Click);
            // 
            // tabPage_MDI
            // 
            this.tabPage_MDI.Controls.Add(this.button_MDI_stop);
            this.tabPage_MDI.Controls.Add(this.button_MDI_reset);
            this.tabPage_MDI.Controls.Add(this.textBox_MDI);
            this.tabPage_MDI.Controls.Add(this.button_clear_MDI);
            this.tabPage_MDI.Controls.Add(this.button_set_MDI);
            this.tabPage_MDI.Controls.Add(this.button_Start_MDI);
            this.tabPage_MDI.Location = new System.Drawing.Point(4, 22);
            this.tabPage_MDI.Name = "tabPage_MDI";
            this.tabPage_MDI.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_MDI.Size = new System.Drawing.Size(442, 168);
            this.tabPage_MDI.TabIndex = 2;
            this.tabPage_MDI.Text = "MDI";
            this.tabPage_MDI.UseVisualStyleBackColor = true;
            // 
            // button_MDI_stop
            // 
            this.button_MDI_stop.Location = new System.Drawing.Point(65, 0);
            this.button_MDI_stop.Name = "button_MDI_stop";
            this.button_MDI_stop.Size = new System.Drawing.Size(50, 20);
            this.button_MDI_stop.TabIndex = 54;
            this.button_MDI_stop.Text = "Стоп !";
            this.button_MDI_stop.UseVisualStyleBackColor = true;
            this.button_MDI_stop.Click += new System.EventHandler(this.button_MDI_stop_Click);
            // 
            // button_MDI_reset
            // 
            this.button_MDI_reset.Location = new System.Drawing.Point(239, 0);
            this.button_MDI_reset.Name = "button_MDI_reset";
            this.button_MDI_reset.Size = new System.Drawing.Size(60, 20);
            this.button_MDI_reset.TabIndex = 53;
            this.button_MDI_reset.Text = "Ch. res.";
            this.button_MDI_reset.UseVisualStyleBackColor = true;
            this.button_MDI_reset.Click += new System.EventHandler(this.button_MDI_reset_Click);
            // 
            // textBox_MDI
            // 
            this.textBox_MDI.Location = new System.Drawing.Point(0, 26);
            this.textBox_MDI.MaxLength = 512;
            this.textBox_MDI.Multiline = true;
            this.textBox_MDI.Name = "textBox_MDI";
            this.textBox_MDI.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_MDI.Size = new System.Drawing.Size(304, 139);
            this.textBox_MDI.TabIndex = 49;
            this.textBox_MDI.Text = "G01 X20 Y20 Z20 F1000";
            // 
            // button_clear_MDI
            // 
            this.button_clear_MDI.Location = new System.Drawing.Point(118, 0);
            this.button_clear_MDI.Name = "button_clear_MDI";
            this.button_clear_MDI.Size = new System.Drawing.Size(60, 20);
            this.button_clear_MDI.TabIndex = 51;
            this.button_clear_MDI.Text = "Очист.";
            this.button_clear_MDI.UseVisualStyleBackColor = true;
            this.button_clear_MDI.Click += new System.EventHandler(this.button_clear_MDI_Click);
            // 
            // button_set_MDI
            // 
            this.button_set_MDI.Location = new System.Drawing.Point(178, 0);
            this.button_set_MDI.Name = "button_set_MDI";
            this.button_set_MDI.Size = new System.Drawing.Size(60, 20);
            this.button_set_MDI.TabIndex = 52;
            this.button_set_MDI.Text = "Тест MDI";
            this.button_set_MDI.UseVisualStyleBackColor = true;
            this.button_set_MDI.Click += new System.EventHandler(this.button_set_MDI_Click);
            // 
            // button_Start_MDI
            // 
            this.button_Start_MDI.Location = new System.Drawing.Point(0, 0);
            this.button_Start_MDI.Name = "button_Start_MDI";
            this.button_Start_MDI.Size = new System.Drawing.Size(65, 20);
            this.button_Start_MDI.TabIndex = 48;
            this.button_Start_MDI.Text = "██ Старт";
            this.button_Start_MDI.UseVisualStyleBackColor = true;
            this.button_Start_MDI.Click += new System.EventHandler(this.button_Start_MDI_Click);
            // 
            // tabPage_Home
            // 
            this.tabPage_Home.Controls.Add(this.label_go_to_home);
            this.tabPage_Home.Controls.Add(this.labButtonsControl_hp);
            this.tabPage_Home.Controls.Add(this.labHpControl1);
            this.tabPage_Home.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Home.Name = "tabPage_Home";
            this.tabPage_Home.Size = new System.Drawing.Size(442, 168);
            this.tabPage_Home.TabIndex = 4;
            this.tabPage_Home.Text = "Дом. поз.";
            this.tabPage_Home.UseVisualStyleBackColor = true;
            // 
            // label_go_to_home
            // 
            this.label_go_to_home.Location = new System.Drawing.Point(2, 2);
            this.label_go_to_home.Name = "label_go_to_home";
            this.label_go_to_home.Size = new System.Drawing.Size(66, 20);
            this.label_go_to_home.TabIndex = 2;
            this.label_go_to_home.Text = "Go to home";
            this.label_go_to_home.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labButtonsControl_hp
            // 
            this.labButtonsControl_hp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labButtonsControl_hp.Count = 0;
            this.labButtonsControl_hp.FillLastItem = true;
            this.labButtonsControl_hp.Location = new System.Drawing.Point(68, 0);
            this.labButtonsControl_hp.Name = "labButtonsControl_hp";
            this.labButtonsControl_hp.Size = new System.Drawing.Size(371, 23);
            this.labButtonsControl_hp.TabIndex = 1;
            this.labButtonsControl_hp.Vert = false;
            this.labButtonsControl_hp.ControlClickNum += new System.EventHandler<ControlClickData<System.Windows.Forms.Button>>(this.labButtonsControl_hp_ButtonClickNum);
            // 
            // labHpControl1
            // 
            this.labHpControl1.Active = false;
            this.labHpControl1.Location = new System.Drawing.Point(0, 25);
            this.labHpControl1.Name = "labHpControl1";
            this.labHpControl1.RowHeigth = 22;
            this.labHpControl1.Size = new System.Drawing.Size(439, 140);
            this.labHpControl1.TabIndex = 0;
            // 
            // tabPage_SIIINcControlled
            // 
            this.tabPage_SIIINcControlled.Controls.Add(this.button_ActDeact);
            this.tabPage_SIIINcControlled.Controls.Add(this.button_Refresh);
            this.tabPage_SIIINcControlled.Controls.Add(this.label5);
            this.tabPage_SIIINcControlled.Controls.Add(this.label4);
            this.tabPage_SIIINcControlled.Controls.Add(this.label3);
            this.tabPage_SIIINcControlled.Controls.Add(this.label2);
            this.tabPage_SIIINcControlled.Controls.Add(this.textBox_DriveOffset);
            this.tabPage_SIIINcControlled.Controls.Add(this.textBox_Displacement);
            this.tabPage_SIIINcControlled.Controls.Add(this.textBox_MarkerB);
            this.tabPage_SIIINcControlled.Controls.Add(this.textBox_MarkerA);
            this.tabPage_SIIINcControlled.Controls.Add(this.textBox_RefDistance);
            this.tabPage_SIIINcControlled.Controls.Add(this.label1);
            this.tabPage_SIIINcControlled.Controls.Add(this.groupBox2);
            this.tabPage_SIIINcControlled.Controls.Add(this.groupBox1);
            this.tabPage_SIIINcControlled.Controls.Add(this.button_SIIIRefFinalize);
            this.tabPage_SIIINcControlled.Controls.Add(this.button_SIIIRefDisplacement);
            this.tabPage_SIIINcControlled.Controls.Add(this.button_SIIIRefMovement);
            this.tabPage_SIIINcControlled.Controls.Add(this.button_SIIIRefPrapare);
            this.tabPage_SIIINcControlled.Location = new System.Drawing.Point(4, 22);
            this.tabPage_SIIINcControlled.Name = "tabPage_SIIINcControlled";
            this.tabPage_SIIINcControlled.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_SIIINcControlled.Size = new System.Drawing.Size(442, 168);
            this.tabPage_SIIINcControlled.TabIndex = 4;
            this.tabPage_SIIINcControlled.Text = "S3-Nc";
            this.tabPage_SIIINcControlled.UseVisualStyleBackColor = true;
            // 
            // button_ActDeact
            // 
            this.button_ActDeact.Location = new System.Drawing.Point(283, 111);
            this.button_ActDeact.Name = "button_ActDeact";
            this.button_ActDeact.Size = new System.Drawing.Size(75, 23);
            this.button_ActDeact.TabIndex = 13;
            this.button_ActDeact.Text = "Act/Deact";
            this.button_ActDeact.UseVisualStyleBackColor = true;
            this.button_ActDeact.Click += new System.EventHandler(this.button_ActDeact_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(364, 111);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 12;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(295, 86);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Offset";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(260, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Displacement";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(260, 35);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "Marker pos B";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(260, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(70, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Marker pos A";
            // 
            // textBox_DriveOffset
            // 
            this.textBox_DriveOffset.Enabled = false;
            this.textBox_DriveOffset.Location = new System.Drawing.Point(336, 83);
            this.textBox_DriveOffset.Name = "textBox_DriveOffset";
            this.textBox_DriveOffset.Size = new System.Drawing.Size(100, 20);
            this.textBox_DriveOffset.TabIndex = 9;
            // 
            // textBox_Displacement
            // 
            this.textBox_Displacement.Enabled = false;
            this.textBox_Displacement.Location = new System.Drawing.Point(336, 57);
            this.textBox_Displacement.Name = "textBox_Displacement";
            this.textBox_Displacement.Size = new System.Drawing.Size(100, 20);
            this.textBox_Displacement.TabIndex = 9;
            // 
            // textBox_MarkerB
            // 
            this.textBox_MarkerB.Enabled = false;
            this.textBox_MarkerB.Location = new System.Drawing.Point(336, 32);
            this.textBox_MarkerB.Name = "textBox_MarkerB";
            this.textBox_MarkerB.Size = new System.Drawing.Size(100, 20);
            this.textBox_MarkerB.TabIndex = 9;
            // 
            // textBox_MarkerA
            // 
            this.textBox_MarkerA.Enabled = false;
            this.textBox_MarkerA.Location = new System.Drawing.Point(336, 6);
            this.textBox_MarkerA.Name = "textBox_MarkerA";
            this.textBox_MarkerA.Size = new System.Drawing.Size(100, 20);
            this.textBox_MarkerA.TabIndex = 8;
            // 
            // textBox_RefDistance
            // 
            this.textBox_RefDistance.Location = new System.Drawing.Point(14, 113);
            this.textBox_RefDistance.Name = "textBox_RefDistance";
            this.textBox_RefDistance.Size = new System.Drawing.Size(117, 20);
            this.textBox_RefDistance.TabIndex = 7;
            this.textBox_RefDistance.Text = "20";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 97);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Расстояние";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radioButton_OptionalEncoder);
            this.groupBox2.Controls.Add(this.radioButton_MotorEncoder);
            this.groupBox2.Location = new System.Drawing.Point(7, 7);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(124, 70);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Изм. система";
            // 
            // radioButton_OptionalEncoder
            // 
            this.radioButton_OptionalEncoder.AutoSize = true;
            this.radioButton_OptionalEncoder.Location = new System.Drawing.Point(7, 44);
            this.radioButton_OptionalEncoder.Name = "radioButton_OptionalEncoder";
            this.radioButton_OptionalEncoder.Size = new System.Drawing.Size(113, 17);
            this.radioButton_OptionalEncoder.TabIndex = 1;
            this.radioButton_OptionalEncoder.TabStop = true;
            this.radioButton_OptionalEncoder.Text = "Вн. изм. система";
            this.radioButton_OptionalEncoder.UseVisualStyleBackColor = true;
            // 
            // radioButton_MotorEncoder
            // 
            this.radioButton_MotorEncoder.AutoSize = true;
            this.radioButton_MotorEncoder.Location = new System.Drawing.Point(7, 20);
            this.radioButton_MotorEncoder.Name = "radioButton_MotorEncoder";
            this.radioButton_MotorEncoder.Size = new System.Drawing.Size(114, 17);
            this.radioButton_MotorEncoder.TabIndex = 0;
            this.radioButton_MotorEncoder.TabStop = true;
            this.radioButton_MotorEncoder.Text = "Моторный датчик";
            this.radioButton_MotorEncoder.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButton_RefDirectionNegative);
            this.groupBox1.Controls.Add(this.radioButton_RefDirectionPositive);
            this.groupBox1.Location = new System.Drawing.Point(137, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(116, 70);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Направление";
            // 
            // radioButton_RefDirectionNegative
            // 
            this.radioButton_RefDirectionNegative.AutoSize = true;
            this.radioButton_RefDirectionNegative.Location = new System.Drawing.Point(7, 44);
            this.radioButton_RefDirectionNegative.Name = "radioButton_RefDirectionNegative";
            this.radioButton_RefDirectionNegative.Size = new System.Drawing.Size(103, 17);
            this.radioButton_RefDirectionNegative.TabIndex = 1;
            this.radioButton_RefDirectionNegative.TabStop = true;
            this.radioButton_RefDirectionNegative.Text = "Отрицательное";
            this.radioButton_RefDirectionNegative.UseVisualStyleBackColor = true;
            // 
            // radioButton_RefDirectionPositive
            // 
            this.radioButton_RefDirectionPositive.AutoSize = true;
            this.radioButton_RefDirectionPositive.Location = new System.Drawing.Point(7, 20);
            this.radioButton_RefDirectionPositive.Name = "radioButton_RefDirectionPositive";
            this.radioButton_RefDirectionPositive.Size = new System.Drawing.Size(106, 17);
            this.radioButton_RefDirectionPositive.TabIndex = 0;
            this.radioButton_RefDirectionPositive.TabStop = true;
            this.radioButton_RefDirectionPositive.Text = "Положительное";
            this.radioButton_RefDirectionPositive.UseVisualStyleBackColor = true;
            // 
            // button_SIIIRefFinalize
            // 
            this.button_SIIIRefFinalize.Location = new System.Drawing.Point(309, 139);
            this.button_SIIIRefFinalize.Name = "button_SIIIRefFinalize";
            this.button_SIIIRefFinalize.Size = new System.Drawing.Size(95, 23);
            this.button_SIIIRefFinalize.TabIndex = 3;
            this.button_SIIIRefFinalize.Text = "4. Завершение";
            this.button_SIIIRefFinalize.UseVisualStyleBackColor = true;
            this.button_SIIIRefFinalize.Click += new System.EventHandler(this.button_SIIIRefFinalize_Click);
            // 
            // button_SIIIRefDisplacement
            // 
            this.button_SIIIRefDisplacement.Location = new System.Drawing.Point(208, 139);
            this.button_SIIIRefDisplacement.Name = "button_SIIIRefDisplacement";
            this.button_SIIIRefDisplacement.Size = new System.Drawing.Size(95, 23);
            this.button_SIIIRefDisplacement.TabIndex = 2;
            this.button_SIIIRefDisplacement.Text = "3. Смещение";
            this.button_SIIIRefDisplacement.UseVisualStyleBackColor = true;
            this.button_SIIIRefDisplacement.Click += new System.EventHandler(this.button_SIIIRefDisplacement_Click);
            // 
            // button_SIIIRefMovement
            // 
            this.button_SIIIRefMovement.Location = new System.Drawing.Point(107, 139);
            this.button_SIIIRefMovement.Name = "button_SIIIRefMovement";
            this.button_SIIIRefMovement.Size = new System.Drawing.Size(95, 23);
            this.button_SIIIRefMovement.TabIndex = 1;
            this.button_SIIIRefMovement.Text = "2. Движение";
            this.button_SIIIRefMovement.UseVisualStyleBackColor = true;
            this.button_SIIIRefMovement.Click += new System.EventHandler(this.button_SIIIRefMovement_Click);
            // 
            // button_SIIIRefPrapare
            // 
            this.button_SIIIRefPrapare.Location = new System.Drawing.Point(6, 139);
            this.button_SIIIRefPrapare.Name = "button_SIIIRefPrapare";
            this.button_SIIIRefPrapare.Size = new System.Drawing.Size(95, 23);
            this.button_SIIIRefPrapare.TabIndex = 0;
            this.button_SIIIRefPrapare.Text = "1. Подготовка";
            this.button_SIIIRefPrapare.UseVisualStyleBackColor = true;
            this.button_SIIIRefPrapare.Click += new System.EventHandler(this.button_SIIIRefPrapare_Click);
            // 
            // tabPage_SIIIDriveControlled
            // 
            this.tabPage_SIIIDriveControlled.Controls.Add(this.textBox_SIIIRef_MovetoCoord);
            this.tabPage_SIIIDriveControlled.Controls.Add(this.checkBox_SIIIRef_MovetoCoord);
            this.tabPage_SIIIDriveControlled.Controls.Add(this.button_SIIIRef_DriveControlled);
            this.tabPage_SIIIDriveControlled.Location = new System.Drawing.Point(4, 22);
            this.tabPage_SIIIDriveControlled.Name = "tabPage_SIIIDriveControlled";
            this.tabPage_SIIIDriveControlled.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_SIIIDriveControlled.Size = new System.Drawing.Size(442, 168);
            this.tabPage_SIIIDriveControlled.TabIndex = 6;
            this.tabPage_SIIIDriveControlled.Text = "S3-Dr";
            this.tabPage_SIIIDriveControlled.UseVisualStyleBackColor = true;
            // 
            // textBox_SIIIRef_MovetoCoord
            // 
            this.textBox_SIIIRef_MovetoCoord.Enabled = false;
            this.textBox_SIIIRef_MovetoCoord.Location = new System.Drawing.Point(237, 6);
            this.textBox_SIIIRef_MovetoCoord.Name = "textBox_SIIIRef_MovetoCoord";
            this.textBox_SIIIRef_MovetoCoord.Size = new System.Drawing.Size(100, 20);
            this.textBox_SIIIRef_MovetoCoord.TabIndex = 2;
            this.textBox_SIIIRef_MovetoCoord.Text = "0";
            // 
            // checkBox_SIIIRef_MovetoCoord
            // 
            this.checkBox_SIIIRef_MovetoCoord.AutoSize = true;
            this.checkBox_SIIIRef_MovetoCoord.Location = new System.Drawing.Point(7, 7);
            this.checkBox_SIIIRef_MovetoCoord.Name = "checkBox_SIIIRef_MovetoCoord";
            this.checkBox_SIIIRef_MovetoCoord.Size = new System.Drawing.Size(224, 17);
            this.checkBox_SIIIRef_MovetoCoord.TabIndex = 1;
            this.checkBox_SIIIRef_MovetoCoord.Text = "После завершения ехать в координату";
            this.checkBox_SIIIRef_MovetoCoord.UseVisualStyleBackColor = true;
            this.checkBox_SIIIRef_MovetoCoord.CheckedChanged += new System.EventHandler(this.checkBox_SIIIRef_MovetoCoord_CheckedChanged);
            // 
            // button_SIIIRef_DriveControlled
            // 
            this.button_SIIIRef_DriveControlled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.button_SIIIRef_DriveControlled.Enabled = false;
            this.button_SIIIRef_DriveControlled.Location = new System.Drawing.Point(6, 32);
            this.button_SIIIRef_DriveControlled.Name = "button_SIIIRef_DriveControlled";
            this.button_SIIIRef_DriveControlled.Size = new System.Drawing.Size(430, 23);
            this.button_SIIIRef_DriveControlled.TabIndex = 0;
            this.button_SIIIRef_DriveControlled.Text = "Отреферировать (Должно быть настроено в приводе)";
            this.button_SIIIRef_DriveControlled.UseVisualStyleBackColor = true;
            this.button_SIIIRef_DriveControlled.Click += new System.EventHandler(this.button_SIIIRef_DriveControlled_Click);
            // 
            // tabPage_Handwheels
            // 
            this.tabPage_Handwheels.Controls.Add(this.labHandwheelsControl1);
            this.tabPage_Handwheels.Controls.Add(this.labHandweelAssignControl1);
            this.tabPage_Handwheels.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Handwheels.Name = "tabPage_Handwheels";
            this.tabPage_Handwheels.Size = new System.Drawing.Size(442, 168);
            this.tabPage_Handwheels.TabIndex = 5;
            this.tabPage_Handwheels.Text = "Маховики";
            this.tabPage_Handwheels.UseVisualStyleBackColor = true;
            // 
            // labHandwheelsControl1
            // 
            this.labHandwheelsControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labHandwheelsControl1.Count = 4;
            this.labHandwheelsControl1.FillLastItem = false;
            this.labHandwheelsControl1.Location = new System.Drawing.Point(0, 21);
            this.labHandwheelsControl1.Name = "labHandwheelsControl1";
            this.labHandwheelsControl1.Size = new System.Drawing.Size(442, 147);
            this.labHandwheelsControl1.TabIndex = 1;
            this.labHandwheelsControl1.Vert = false;
            // 
            // labHandweelAssignControl1
            // 
            this.labHandweelAssignControl1.Active = false;
            this.labHandweelAssignControl1.ActiveChannel = null;
            this.labHandweelAssignControl1.Location = new System.Drawing.Point(0, 0);
            this.labHandweelAssignControl1.Name = "labHandweelAssignControl1";
            this.labHandweelAssignControl1.Size = new System.Drawing.Size(442, 22);
            this.labHandweelAssignControl1.TabIndex = 0;
            // 
            // timer_GUI
            // 
            this.timer_GUI.Enabled = true;
            this.timer_GUI.Interval = 500;
            this.timer_GUI.Tick += new System.EventHandler(this.timer_GUI_Tick);
            // 
            // tabControl_drives
            // 
            this.tabControl_drives.Controls.Add(this.tabPage_ref);
            this.tabControl_drives.Controls.Add(this.tabPage_drives);
            this.tabControl_drives.Location = new System.Drawing.Point(3, 3);
            this.tabControl_drives.Name = "tabControl_drives";
            this.tabControl_drives.SelectedIndex = 0;
            this.tabControl_drives.Size = new System.Drawing.Size(450, 133);
            this.tabControl_drives.TabIndex = 4;
            this.tabControl_drives.SelectedIndexChanged += new System.EventHandler(this.tabControl_drives_SelectedIndexChanged);
            // 
            // tabPage_ref
            // 
            this.tabPage_ref.Controls.Add(this.dataGridView1);
            this.tabPage_ref.Location = new System.Drawing.Point(4, 22);
            this.tabPage_ref.Name = "tabPage_ref";
            this.tabPage_ref.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_ref.Size = new System.Drawing.Size(442, 107);
            this.tabPage_ref.TabIndex = 0;
            this.tabPage_ref.Text = "Реф";
            this.tabPage_ref.UseVisualStyleBackColor = true;
            // 
            // tabPage_drives
            // 
            this.tabPage_drives.Controls.Add(this.labChannelDrivesControl1);
            this.tabPage_drives.Location = new System.Drawing.Point(4, 22);
            this.tabPage_drives.Name = "tabPage_drives";
            this.tabPage_drives.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_drives.Size = new System.Drawing.Size(442, 107);
            this.tabPage_drives.TabIndex = 1;
            this.tabPage_drives.Text = "Привода";
            this.tabPage_drives.UseVisualStyleBackColor = true;
            // 
            // labChannelDrivesControl1
            // 
            this.labChannelDrivesControl1.Active = false;
            this.labChannelDrivesControl1.ActiveChannel = null;
            this.labChannelDrivesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labChannelDrivesControl1.Location = new System.Drawing.Point(3, 3);
            this.labChannelDrivesControl1.Name = "labChannelDrivesControl1";
            this.labChannelDrivesControl1.Size = new System.Drawing.Size(436, 101);
            this.labChannelDrivesControl1.TabIndex = 0;
            // 
            // Column_Number
            // 
            this.Column_Number.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Number.Frozen = true;
            this.Column_Number.HeaderText = "№";
            this.Column_Number.Name = "Column_Number";
            this.Column_Number.ReadOnly = true;
            this.Column_Number.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_Number.Width = 24;
            // 
            // Column_AxName
            // 
            this.Column_AxName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_AxName.Frozen = true;
            this.Column_AxName.HeaderText = "Ось";
            this.Column_AxName.Name = "Column_AxName";
            this.Column_AxName.ReadOnly = true;
            this.Column_AxName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxName.Width = 33;
            // 
            // Column_AxPos
            // 
            this.Column_AxPos.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_AxPos.HeaderText = "Поз.оси";
            this.Column_AxPos.Name = "Column_AxPos";
            this.Column_AxPos.ReadOnly = true;
            this.Column_AxPos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxPos.Width = 54;
            // 
            // Column_Ref
            // 
            this.Column_Ref.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Ref.HeaderText = "Реф.";
            this.Column_Ref.Name = "Column_Ref";
            this.Column_Ref.ReadOnly = true;
            this.Column_Ref.Width = 37;
            // 
            // Column_DrZeroShift
            // 
            this.Column_DrZeroShift.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_DrZeroShift.HeaderText = "Смещ. 0 прив.";
            this.Column_DrZeroShift.Name = "Column_DrZeroShift";
            this.Column_DrZeroShift.ReadOnly = true;
            this.Column_DrZeroShift.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrZeroShift.Width = 52;
            // 
            // Column_AxZeroShift
            // 
            this.Column_AxZeroShift.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_AxZeroShift.HeaderText = "Смещ. 0 оси";
            this.Column_AxZeroShift.Name = "Column_AxZeroShift";
            this.Column_AxZeroShift.ReadOnly = true;
            this.Column_AxZeroShift.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxZeroShift.Width = 52;
            // 
            // Column_RefStrat
            // 
            this.Column_RefStrat.HeaderText = "Тип реф.";
            this.Column_RefStrat.Name = "Column_RefStrat";
            this.Column_RefStrat.ReadOnly = true;
            this.Column_RefStrat.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_RefStrat.Width = 64;
            // 
            // Column_RefState
            // 
            this.Column_RefState.HeaderText = "Сост. реф.";
            this.Column_RefState.Name = "Column_RefState";
            this.Column_RefState.ReadOnly = true;
            this.Column_RefState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_RefState.Width = 59;
            // 
            // Column_AxDrive
            // 
            this.Column_AxDrive.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_AxDrive.HeaderText = "Привод";
            this.Column_AxDrive.Name = "Column_AxDrive";
            this.Column_AxDrive.ReadOnly = true;
            this.Column_AxDrive.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxDrive.Width = 51;
            // 
            // Column_AxProp
            // 
            this.Column_AxProp.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_AxProp.HeaderText = "Свойства";
            this.Column_AxProp.Name = "Column_AxProp";
            this.Column_AxProp.ReadOnly = true;
            this.Column_AxProp.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxProp.Width = 61;
            // 
            // Column_DrvPos
            // 
            this.Column_DrvPos.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_DrvPos.HeaderText = "Поз. прив.";
            this.Column_DrvPos.Name = "Column_DrvPos";
            this.Column_DrvPos.ReadOnly = true;
            this.Column_DrvPos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrvPos.Width = 59;
            // 
            // Column_DrvVel
            // 
            this.Column_DrvVel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_DrvVel.HeaderText = "Скор. прив.";
            this.Column_DrvVel.Name = "Column_DrvVel";
            this.Column_DrvVel.ReadOnly = true;
            this.Column_DrvVel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrvVel.Width = 64;
            // 
            // Column_DrvAxPos
            // 
            this.Column_DrvAxPos.HeaderText = "Поз. оси";
            this.Column_DrvAxPos.Name = "Column_DrvAxPos";
            this.Column_DrvAxPos.ReadOnly = true;
            this.Column_DrvAxPos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrvAxPos.Width = 51;
            // 
            // Column_DrvAxVel
            // 
            this.Column_DrvAxVel.HeaderText = "Скор. оси";
            this.Column_DrvAxVel.Name = "Column_DrvAxVel";
            this.Column_DrvAxVel.ReadOnly = true;
            this.Column_DrvAxVel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrvAxVel.Width = 56;
            // 
            // ChanRefControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl_drives);
            this.Controls.Add(this.tabControl1);
            this.Name = "ChanRefControl";
            this.Size = new System.Drawing.Size(456, 339);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage_Direct.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView2)).EndInit();
            this.tabPage_Manual.ResumeLayout(false);
            this.tabPage_Manual.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_manual_ax2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_manual_ax1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Manual)).EndInit();
            this.tabPage_MDI.ResumeLayout(false);
            this.tabPage_MDI.PerformLayout();
            this.tabPage_Home.ResumeLayout(false);
            this.tabPage_SIIINcControlled.ResumeLayout(false);
            this.tabPage_SIIINcControlled.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPage_SIIIDriveControlled.ResumeLayout(false);
            this.tabPage_SIIIDriveControlled.PerformLayout();
            this.tabPage_Handwheels.ResumeLayout(false);
            this.tabControl_drives.ResumeLayout(false);
            this.tabPage_ref.ResumeLayout(false);
            this.tabPage_drives.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        //..............................................................................................................
        #endregion
    }
}
