using EvvaVo;
using DravoTra;
namespace PCNCUserScreens
{
    partial class MeasurementScreen
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel_Top = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridViewVars = new System.Windows.Forms.DataGridView();
            this.cParametr1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cValue1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cParametr2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cValue2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelHelp = new System.Windows.Forms.Label();
            this.Header1 = new DravoTra.BaseControlPanel();
            this.panel_Bottom = new System.Windows.Forms.Panel();
            this.panel_Bottom_Right = new System.Windows.Forms.Panel();
            this.channelSpindleControl1 = new DravoTra.ChannelSpindleControl();
            this.Header4 = new DravoTra.BaseControlPanel();
            this.panel_Bottom_Divider = new System.Windows.Forms.Panel();
            this.panel_Bottom_Left = new System.Windows.Forms.Panel();
            this.channelAxisControl1 = new DravoTra.ChannelAxisControl();
            this.panel_Top.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewVars)).BeginInit();
            this.panel_Bottom.SuspendLayout();
            this.panel_Bottom_Right.SuspendLayout();
            this.panel_Bottom_Left.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Top
            // 
            this.panel_Top.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_Top.Controls.Add(this.panel1);
            this.panel_Top.Controls.Add(this.Header1);
            this.panel_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Top.Location = new System.Drawing.Point(2, 2);
            this.panel_Top.Name = "panel_Top";
            this.panel_Top.Size = new System.Drawing.Size(732, 329);
            this.panel_Top.TabIndex = 3;
            this.panel_Top.Layout += new System.Windows.Forms.LayoutEventHandler(this.panel_Top_Layout);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(730, 295);
            this.panel1.TabIndex = 11;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(550, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(180, 295);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Left;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridViewVars);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.labelHelp);
            this.splitContainer1.Size = new System.Drawing.Size(550, 295);
            this.splitContainer1.SplitterDistance = 243;
            this.splitContainer1.TabIndex = 0;
            // 
            // dataGridViewVars
            // 
            this.dataGridViewVars.AllowUserToAddRows = false;
            this.dataGridViewVars.AllowUserToDeleteRows = false;
            this.dataGridViewVars.AllowUserToResizeColumns = false;
            this.dataGridViewVars.AllowUserToResizeRows = false;
            this.dataGridViewVars.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewVars.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewVars.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cParametr1,
            this.cValue1,
            this.cParametr2,
            this.cValue2});
            this.dataGridViewVars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewVars.EnableHeadersVisualStyles = false;
            this.dataGridViewVars.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewVars.MultiSelect = false;
            this.dataGridViewVars.Name = "dataGridViewVars";
            this.dataGridViewVars.RowHeadersVisible = false;
            this.dataGridViewVars.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewVars.Size = new System.Drawing.Size(550, 243);
            this.dataGridViewVars.TabIndex = 6;
            this.dataGridViewVars.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEndEdit);
            this.dataGridViewVars.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellEnter);
            // 
            // cParametr1
            // 
            this.cParametr1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.cParametr1.HeaderText = "Параметр";
            this.cParametr1.Name = "cParametr1";
            this.cParametr1.ReadOnly = true;
            this.cParametr1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cValue1
            // 
            this.cValue1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.cValue1.DefaultCellStyle = dataGridViewCellStyle1;
            this.cValue1.HeaderText = "Значение";
            this.cValue1.Name = "cValue1";
            this.cValue1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cParametr2
            // 
            this.cParametr2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.cParametr2.HeaderText = "Параметр";
            this.cParametr2.Name = "cParametr2";
            this.cParametr2.ReadOnly = true;
            this.cParametr2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cValue2
            // 
            this.cValue2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.cValue2.HeaderText = "Значение";
            this.cValue2.Name = "cValue2";
            this.cValue2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // labelHelp
            // 
            this.labelHelp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelHelp.Location = new System.Drawing.Point(0, 0);
            this.labelHelp.Name = "labelHelp";
            this.labelHelp.Size = new System.Drawing.Size(550, 48);
            this.labelHelp.TabIndex = 0;
            this.labelHelp.Text = "Подсказка";
            // 
            // Header1
            // 
            this.Header1.Active = false;
            this.Header1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.Header1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.Header1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Header1.ControlFontLargeSize = 1.25F;
            this.Header1.ControlFontSmallSize = 0.75F;
            this.Header1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Header1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.Header1.Dock = System.Windows.Forms.DockStyle.Top;
            this.Header1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Header1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Header1.HeaderBackColor = System.Drawing.Color.Empty;
            this.Header1.HeaderFont = null;
            this.Header1.HeaderForeColor = System.Drawing.Color.Empty;
            this.Header1.HeaderText = "Калибровка щупа для инструмента";
            this.Header1.Location = new System.Drawing.Point(0, 0);
            this.Header1.Name = "Header1";
            this.Header1.Size = new System.Drawing.Size(730, 32);
            this.Header1.TabIndex = 10;
            this.Header1.TabStop = false;
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.Controls.Add(this.panel_Bottom_Right);
            this.panel_Bottom.Controls.Add(this.panel_Bottom_Divider);
            this.panel_Bottom.Controls.Add(this.panel_Bottom_Left);
            this.panel_Bottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Bottom.Location = new System.Drawing.Point(2, 331);
            this.panel_Bottom.Name = "panel_Bottom";
            this.panel_Bottom.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.panel_Bottom.Size = new System.Drawing.Size(732, 207);
            this.panel_Bottom.TabIndex = 5;
            // 
            // panel_Bottom_Right
            // 
            this.panel_Bottom_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.panel_Bottom_Right.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_Bottom_Right.Controls.Add(this.channelSpindleControl1);
            this.panel_Bottom_Right.Controls.Add(this.Header4);
            this.panel_Bottom_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Bottom_Right.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panel_Bottom_Right.Location = new System.Drawing.Point(552, 2);
            this.panel_Bottom_Right.Name = "panel_Bottom_Right";
            this.panel_Bottom_Right.Size = new System.Drawing.Size(180, 205);
            this.panel_Bottom_Right.TabIndex = 5;
            // 
            // channelSpindleControl1
            // 
            this.channelSpindleControl1.Active = false;
            this.channelSpindleControl1.ActiveChannel = null;
            this.channelSpindleControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ControlFontLargeSize = 1.25F;
            this.channelSpindleControl1.ControlFontSmallSize = 0.75F;
            this.channelSpindleControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.channelSpindleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelSpindleControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderFont = null;
            this.channelSpindleControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderWidth = 110;
            this.channelSpindleControl1.Location = new System.Drawing.Point(0, 32);
            this.channelSpindleControl1.Name = "channelSpindleControl1";
            this.channelSpindleControl1.ShowActualValues = false;
            this.channelSpindleControl1.ShowHeader = false;
            this.channelSpindleControl1.ShowImage = true;
            this.channelSpindleControl1.ShowUnit = true;
            this.channelSpindleControl1.Size = new System.Drawing.Size(178, 171);
            this.channelSpindleControl1.TabIndex = 10;
            this.channelSpindleControl1.TabStop = false;
            this.channelSpindleControl1.TwoChannelsMode = false;
            // 
            // Header4
            // 
            this.Header4.Active = false;
            this.Header4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.Header4.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.Header4.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Header4.ControlFontLargeSize = 1.25F;
            this.Header4.ControlFontSmallSize = 0.75F;
            this.Header4.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Header4.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.Header4.Dock = System.Windows.Forms.DockStyle.Top;
            this.Header4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Header4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Header4.HeaderBackColor = System.Drawing.Color.Empty;
            this.Header4.HeaderFont = null;
            this.Header4.HeaderForeColor = System.Drawing.Color.Empty;
            this.Header4.HeaderText = "Подача | Обороты";
            this.Header4.Location = new System.Drawing.Point(0, 0);
            this.Header4.Name = "Header4";
            this.Header4.Size = new System.Drawing.Size(178, 32);
            this.Header4.TabIndex = 9;
            this.Header4.TabStop = false;
            // 
            // panel_Bottom_Divider
            // 
            this.panel_Bottom_Divider.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Bottom_Divider.Location = new System.Drawing.Point(550, 2);
            this.panel_Bottom_Divider.Name = "panel_Bottom_Divider";
            this.panel_Bottom_Divider.Size = new System.Drawing.Size(2, 205);
            this.panel_Bottom_Divider.TabIndex = 4;
            // 
            // panel_Bottom_Left
            // 
            this.panel_Bottom_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.panel_Bottom_Left.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel_Bottom_Left.Controls.Add(this.channelAxisControl1);
            this.panel_Bottom_Left.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Bottom_Left.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panel_Bottom_Left.Location = new System.Drawing.Point(0, 2);
            this.panel_Bottom_Left.Name = "panel_Bottom_Left";
            this.panel_Bottom_Left.Size = new System.Drawing.Size(550, 205);
            this.panel_Bottom_Left.TabIndex = 3;
            // 
            // channelAxisControl1
            // 
            this.channelAxisControl1.Active = false;
            this.channelAxisControl1.ActiveAxisIndex = -1;
            this.channelAxisControl1.ActiveChannel = null;
            this.channelAxisControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ControlFontLargeSize = 1.25F;
            this.channelAxisControl1.ControlFontSmallSize = 0.75F;
            this.channelAxisControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.channelAxisControl1.CurrentValueWidth = 0;
            this.channelAxisControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelAxisControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderFont = null;
            this.channelAxisControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderWidth = 110;
            this.channelAxisControl1.Icon = new PcNcTerminalCommon.Icons[32];
            this.channelAxisControl1.IconType = DravoTra.AxisCoordControlIconTypes.Axis;
            this.channelAxisControl1.Location = new System.Drawing.Point(0, 0);
            this.channelAxisControl1.MaxAxisNumber = 0;
            this.channelAxisControl1.Name = "channelAxisControl1";
            this.channelAxisControl1.ShowAxisStateIcons = false;
            this.channelAxisControl1.ShowAxShift = false;
            this.channelAxisControl1.ShowChannelHeader = true;
            this.channelAxisControl1.ShowCurrentValue = true;
            this.channelAxisControl1.ShowDistanceInsteadEndPosition = false;
            this.channelAxisControl1.ShowEndValue = true;
            this.channelAxisControl1.ShowHeader = true;
            this.channelAxisControl1.ShowImage = true;
            this.channelAxisControl1.ShowPositionTrackBar = false;
            this.channelAxisControl1.ShowUnit = true;
            this.channelAxisControl1.Size = new System.Drawing.Size(548, 203);
            this.channelAxisControl1.TabIndex = 7;
            this.channelAxisControl1.TabStop = false;
            this.channelAxisControl1.TwoChannelsMode = false;
            // 
            // MeasurementScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.panel_Bottom);
            this.Controls.Add(this.panel_Top);
            this.Name = "MeasurementScreen";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(736, 540);
            this.panel_Top.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewVars)).EndInit();
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Bottom_Right.ResumeLayout(false);
            this.panel_Bottom_Left.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        protected System.Windows.Forms.Panel panel_Top;
        protected System.Windows.Forms.Panel panel_Bottom;
        protected System.Windows.Forms.Panel panel_Bottom_Right;
        protected System.Windows.Forms.Panel panel_Bottom_Divider;
        protected System.Windows.Forms.Panel panel_Bottom_Left;
        private DravoTra.ChannelSpindleControl channelSpindleControl1;
        private BaseControlPanel Header4;
        private BaseControlPanel Header1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private ChannelAxisControl channelAxisControl1;
        private System.Windows.Forms.Label labelHelp;
        private System.Windows.Forms.DataGridView dataGridViewVars;
        private System.Windows.Forms.DataGridViewTextBoxColumn cParametr1;
        private System.Windows.Forms.DataGridViewTextBoxColumn cValue1;
        private System.Windows.Forms.DataGridViewTextBoxColumn cParametr2;
        private System.Windows.Forms.DataGridViewTextBoxColumn cValue2;
        
    }
}
