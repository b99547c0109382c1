namespace SoftPlcVisualizationTurningMachine
{
    partial class TurningMachineVisualization
    {
        /// <summary>
        /// Обязательная переменная конструктора.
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

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.plcDigitalInput1 = new SoftPlcVisualization.PlcDigitalInput();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.plcSwitcher4 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher8 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher9 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher10 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher11 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher12 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher13 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher14 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher15 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInput2 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput3 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput4 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput8 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput9 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI14 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI13 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI12 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI11 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI10 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher2 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInputI09 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher1 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher3 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInput10 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput11 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput12 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput13 = new SoftPlcVisualization.PlcDigitalInput();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.plcDigitalInput14 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher16 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInput15 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher17 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher18 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInput6 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput7 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput5 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput16 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput17 = new SoftPlcVisualization.PlcDigitalInput();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.settingsConnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelConnectStatus = new System.Windows.Forms.ToolStripLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label1.Location = new System.Drawing.Point(24, 87);
            this.label1.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(345, 37);
            this.label1.TabIndex = 3;
            this.label1.Text = "Управление питанием";
            // 
            // plcDigitalInput1
            // 
            this.plcDigitalInput1.AutoUpdate = true;
            this.plcDigitalInput1.CommonPlcMemoryAdressByte = 204800;
            this.plcDigitalInput1.CommonPlcMemoryBit = 3;
            this.plcDigitalInput1.Enabled = false;
            this.plcDigitalInput1.IntervalUpdate = 100;
            this.plcDigitalInput1.Location = new System.Drawing.Point(186, 138);
            this.plcDigitalInput1.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput1.Name = "plcDigitalInput1";
            this.plcDigitalInput1.Size = new System.Drawing.Size(236, 73);
            this.plcDigitalInput1.TabIndex = 1;
            this.plcDigitalInput1.TextOff = "Зеленая кнопка";
            this.plcDigitalInput1.TextOn = "Зеленая кнопка";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label3.Location = new System.Drawing.Point(686, 87);
            this.label3.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(559, 37);
            this.label3.TabIndex = 39;
            this.label3.Text = "Управление револьверной головкой";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label4.Location = new System.Drawing.Point(24, 340);
            this.label4.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 37);
            this.label4.TabIndex = 40;
            this.label4.Text = "ЧПУ";
            // 
            // plcSwitcher4
            // 
            this.plcSwitcher4.AutoUpdate = true;
            this.plcSwitcher4.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher4.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher4.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher4.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher4.CommonPlcMemoryBit = 0;
            this.plcSwitcher4.ImageSwitchOff = null;
            this.plcSwitcher4.ImageSwitchOn = null;
            this.plcSwitcher4.IntervalUpdate = 100;
            this.plcSwitcher4.Location = new System.Drawing.Point(34, 390);
            this.plcSwitcher4.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher4.Name = "plcSwitcher4";
            this.plcSwitcher4.ShowImage = false;
            this.plcSwitcher4.ShowText = true;
            this.plcSwitcher4.Size = new System.Drawing.Size(186, 35);
            this.plcSwitcher4.TabIndex = 41;
            this.plcSwitcher4.TextSwitchOff = "N/A";
            this.plcSwitcher4.TextSwitchOn = "N/A";
            // 
            // plcSwitcher8
            // 
            this.plcSwitcher8.AutoUpdate = true;
            this.plcSwitcher8.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher8.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher8.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher8.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher8.CommonPlcMemoryBit = 1;
            this.plcSwitcher8.ImageSwitchOff = null;
            this.plcSwitcher8.ImageSwitchOn = null;
            this.plcSwitcher8.IntervalUpdate = 100;
            this.plcSwitcher8.Location = new System.Drawing.Point(34, 437);
            this.plcSwitcher8.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher8.Name = "plcSwitcher8";
            this.plcSwitcher8.ShowImage = false;
            this.plcSwitcher8.ShowText = true;
            this.plcSwitcher8.Size = new System.Drawing.Size(186, 35);
            this.plcSwitcher8.TabIndex = 42;
            this.plcSwitcher8.TextSwitchOff = "NoAct";
            this.plcSwitcher8.TextSwitchOn = "NoAct";
            // 
            // plcSwitcher9
            // 
            this.plcSwitcher9.AutoUpdate = true;
            this.plcSwitcher9.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher9.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher9.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher9.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher9.CommonPlcMemoryBit = 2;
            this.plcSwitcher9.ImageSwitchOff = null;
            this.plcSwitcher9.ImageSwitchOn = null;
            this.plcSwitcher9.IntervalUpdate = 100;
            this.plcSwitcher9.Location = new System.Drawing.Point(34, 483);
            this.plcSwitcher9.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher9.Name = "plcSwitcher9";
            this.plcSwitcher9.ShowImage = false;
            this.plcSwitcher9.ShowText = true;
            this.plcSwitcher9.Size = new System.Drawing.Size(186, 35);
            this.plcSwitcher9.TabIndex = 43;
            this.plcSwitcher9.TextSwitchOff = "Auto";
            this.plcSwitcher9.TextSwitchOn = "Auto";
            // 
            // plcSwitcher10
            // 
            this.plcSwitcher10.AutoUpdate = true;
            this.plcSwitcher10.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher10.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher10.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher10.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher10.CommonPlcMemoryBit = 3;
            this.plcSwitcher10.ImageSwitchOff = null;
            this.plcSwitcher10.ImageSwitchOn = null;
            this.plcSwitcher10.IntervalUpdate = 100;
            this.plcSwitcher10.Location = new System.Drawing.Point(34, 529);
            this.plcSwitcher10.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher10.Name = "plcSwitcher10";
            this.plcSwitcher10.ShowImage = false;
            this.plcSwitcher10.ShowText = true;
            this.plcSwitcher10.Size = new System.Drawing.Size(186, 35);
            this.plcSwitcher10.TabIndex = 44;
            this.plcSwitcher10.TextSwitchOff = "MDI";
            this.plcSwitcher10.TextSwitchOn = "MDI";
            // 
            // plcSwitcher11
            // 
            this.plcSwitcher11.AutoUpdate = true;
            this.plcSwitcher11.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher11.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher11.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher11.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher11.CommonPlcMemoryBit = 4;
            this.plcSwitcher11.ImageSwitchOff = null;
            this.plcSwitcher11.ImageSwitchOn = null;
            this.plcSwitcher11.IntervalUpdate = 100;
            this.plcSwitcher11.Location = new System.Drawing.Point(34, 575);
            this.plcSwitcher11.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher11.Name = "plcSwitcher11";
            this.plcSwitcher11.ShowImage = false;
            this.plcSwitcher11.ShowText = true;
            this.plcSwitcher11.Size = new System.Drawing.Size(186, 35);
            this.plcSwitcher11.TabIndex = 45;
            this.plcSwitcher11.TextSwitchOff = "Jog";
            this.plcSwitcher11.TextSwitchOn = "Jog";
            // 
            // plcSwitcher12
            // 
            this.plcSwitcher12.AutoUpdate = true;
            this.plcSwitcher12.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher12.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher12.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher12.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher12.CommonPlcMemoryBit = 5;
            this.plcSwitcher12.ImageSwitchOff = null;
            this.plcSwitcher12.ImageSwitchOn = null;
            this.plcSwitcher12.IntervalUpdate = 100;
            this.plcSwitcher12.Location = new System.Drawing.Point(34, 621);
            this.plcSwitcher12.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher12.Name = "plcSwitcher12";
            this.plcSwitcher12.ShowImage = false;
            this.plcSwitcher12.ShowText = true;
            this.plcSwitcher12.Size = new System.Drawing.Size(186, 35);
            this.plcSwitcher12.TabIndex = 46;
            this.plcSwitcher12.TextSwitchOff = "Ref";
            this.plcSwitcher12.TextSwitchOn = "Ref";
            // 
            // plcSwitcher13
            // 
            this.plcSwitcher13.AutoUpdate = true;
            this.plcSwitcher13.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher13.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher13.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher13.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher13.CommonPlcMemoryBit = 6;
            this.plcSwitcher13.ImageSwitchOff = null;
            this.plcSwitcher13.ImageSwitchOn = null;
            this.plcSwitcher13.IntervalUpdate = 100;
            this.plcSwitcher13.Location = new System.Drawing.Point(34, 667);
            this.plcSwitcher13.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher13.Name = "plcSwitcher13";
            this.plcSwitcher13.ShowImage = false;
            this.plcSwitcher13.ShowText = true;
            this.plcSwitcher13.Size = new System.Drawing.Size(186, 35);
            this.plcSwitcher13.TabIndex = 47;
            this.plcSwitcher13.TextSwitchOff = "Step";
            this.plcSwitcher13.TextSwitchOn = "Step";
            // 
            // plcSwitcher14
            // 
            this.plcSwitcher14.AutoUpdate = true;
            this.plcSwitcher14.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher14.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher14.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher14.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher14.CommonPlcMemoryBit = 7;
            this.plcSwitcher14.ImageSwitchOff = null;
            this.plcSwitcher14.ImageSwitchOn = null;
            this.plcSwitcher14.IntervalUpdate = 100;
            this.plcSwitcher14.Location = new System.Drawing.Point(240, 483);
            this.plcSwitcher14.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher14.Name = "plcSwitcher14";
            this.plcSwitcher14.ShowImage = false;
            this.plcSwitcher14.ShowText = true;
            this.plcSwitcher14.Size = new System.Drawing.Size(182, 81);
            this.plcSwitcher14.TabIndex = 48;
            this.plcSwitcher14.TextSwitchOff = "УП";
            this.plcSwitcher14.TextSwitchOn = "УП";
            // 
            // plcSwitcher15
            // 
            this.plcSwitcher15.AutoUpdate = true;
            this.plcSwitcher15.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher15.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher15.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher15.CommonPlcMemoryAdressByte = 104401;
            this.plcSwitcher15.CommonPlcMemoryBit = 7;
            this.plcSwitcher15.ImageSwitchOff = null;
            this.plcSwitcher15.ImageSwitchOn = null;
            this.plcSwitcher15.IntervalUpdate = 100;
            this.plcSwitcher15.Location = new System.Drawing.Point(446, 483);
            this.plcSwitcher15.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher15.Name = "plcSwitcher15";
            this.plcSwitcher15.ShowImage = false;
            this.plcSwitcher15.ShowText = true;
            this.plcSwitcher15.Size = new System.Drawing.Size(182, 173);
            this.plcSwitcher15.TabIndex = 49;
            this.plcSwitcher15.TextSwitchOff = "Шпиндель";
            this.plcSwitcher15.TextSwitchOn = "Шпиндель";
            // 
            // plcDigitalInput2
            // 
            this.plcDigitalInput2.AutoUpdate = true;
            this.plcDigitalInput2.CommonPlcMemoryAdressByte = 204800;
            this.plcDigitalInput2.CommonPlcMemoryBit = 2;
            this.plcDigitalInput2.Enabled = false;
            this.plcDigitalInput2.IntervalUpdate = 100;
            this.plcDigitalInput2.Location = new System.Drawing.Point(32, 138);
            this.plcDigitalInput2.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput2.Name = "plcDigitalInput2";
            this.plcDigitalInput2.Size = new System.Drawing.Size(148, 154);
            this.plcDigitalInput2.TabIndex = 4;
            this.plcDigitalInput2.TextOff = "Emergency Stop";
            this.plcDigitalInput2.TextOn = "Emergency Stop";
            // 
            // plcDigitalInput3
            // 
            this.plcDigitalInput3.AutoUpdate = true;
            this.plcDigitalInput3.CommonPlcMemoryAdressByte = 204800;
            this.plcDigitalInput3.CommonPlcMemoryBit = 4;
            this.plcDigitalInput3.Enabled = false;
            this.plcDigitalInput3.IntervalUpdate = 100;
            this.plcDigitalInput3.Location = new System.Drawing.Point(186, 219);
            this.plcDigitalInput3.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput3.Name = "plcDigitalInput3";
            this.plcDigitalInput3.Size = new System.Drawing.Size(236, 73);
            this.plcDigitalInput3.TabIndex = 5;
            this.plcDigitalInput3.TextOff = "Красная кнопка";
            this.plcDigitalInput3.TextOn = "Красная кнопка";
            // 
            // plcDigitalInput4
            // 
            this.plcDigitalInput4.AutoUpdate = true;
            this.plcDigitalInput4.CommonPlcMemoryAdressByte = 107501;
            this.plcDigitalInput4.CommonPlcMemoryBit = 0;
            this.plcDigitalInput4.IntervalUpdate = 100;
            this.plcDigitalInput4.Location = new System.Drawing.Point(994, 340);
            this.plcDigitalInput4.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput4.Name = "plcDigitalInput4";
            this.plcDigitalInput4.Size = new System.Drawing.Size(752, 69);
            this.plcDigitalInput4.TabIndex = 37;
            this.plcDigitalInput4.TextOff = "Сменить инструмент (М6)";
            this.plcDigitalInput4.TextOn = "Сменить инструмент (М6)";
            // 
            // plcDigitalInput8
            // 
            this.plcDigitalInput8.AutoUpdate = true;
            this.plcDigitalInput8.CommonPlcMemoryAdressByte = 204801;
            this.plcDigitalInput8.CommonPlcMemoryBit = 1;
            this.plcDigitalInput8.IntervalUpdate = 100;
            this.plcDigitalInput8.Location = new System.Drawing.Point(1198, 438);
            this.plcDigitalInput8.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput8.Name = "plcDigitalInput8";
            this.plcDigitalInput8.Size = new System.Drawing.Size(548, 77);
            this.plcDigitalInput8.TabIndex = 36;
            this.plcDigitalInput8.TextOff = "Защита двигателя револьверной головки в норме";
            this.plcDigitalInput8.TextOn = "Защита двигателя револьверной головки в норме";
            // 
            // plcDigitalInput9
            // 
            this.plcDigitalInput9.AutoUpdate = true;
            this.plcDigitalInput9.CommonPlcMemoryAdressByte = 204804;
            this.plcDigitalInput9.CommonPlcMemoryBit = 0;
            this.plcDigitalInput9.IntervalUpdate = 100;
            this.plcDigitalInput9.Location = new System.Drawing.Point(696, 438);
            this.plcDigitalInput9.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput9.Name = "plcDigitalInput9";
            this.plcDigitalInput9.Size = new System.Drawing.Size(490, 77);
            this.plcDigitalInput9.TabIndex = 35;
            this.plcDigitalInput9.TextOff = "Револьверная головка зажата";
            this.plcDigitalInput9.TextOn = "Револьверная головка зажата";
            // 
            // plcDigitalInputI14
            // 
            this.plcDigitalInputI14.AutoUpdate = true;
            this.plcDigitalInputI14.CommonPlcMemoryAdressByte = 204804;
            this.plcDigitalInputI14.CommonPlcMemoryBit = 6;
            this.plcDigitalInputI14.IntervalUpdate = 100;
            this.plcDigitalInputI14.Location = new System.Drawing.Point(694, 190);
            this.plcDigitalInputI14.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInputI14.Name = "plcDigitalInputI14";
            this.plcDigitalInputI14.Size = new System.Drawing.Size(80, 77);
            this.plcDigitalInputI14.TabIndex = 34;
            this.plcDigitalInputI14.TextOff = "6";
            this.plcDigitalInputI14.TextOn = "6";
            // 
            // plcDigitalInputI13
            // 
            this.plcDigitalInputI13.AutoUpdate = true;
            this.plcDigitalInputI13.CommonPlcMemoryAdressByte = 204804;
            this.plcDigitalInputI13.CommonPlcMemoryBit = 5;
            this.plcDigitalInputI13.IntervalUpdate = 100;
            this.plcDigitalInputI13.Location = new System.Drawing.Point(694, 279);
            this.plcDigitalInputI13.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInputI13.Name = "plcDigitalInputI13";
            this.plcDigitalInputI13.Size = new System.Drawing.Size(80, 77);
            this.plcDigitalInputI13.TabIndex = 33;
            this.plcDigitalInputI13.TextOff = "5";
            this.plcDigitalInputI13.TextOn = "5";
            // 
            // plcDigitalInputI12
            // 
            this.plcDigitalInputI12.AutoUpdate = true;
            this.plcDigitalInputI12.CommonPlcMemoryAdressByte = 204804;
            this.plcDigitalInputI12.CommonPlcMemoryBit = 4;
            this.plcDigitalInputI12.IntervalUpdate = 100;
            this.plcDigitalInputI12.Location = new System.Drawing.Point(786, 333);
            this.plcDigitalInputI12.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInputI12.Name = "plcDigitalInputI12";
            this.plcDigitalInputI12.Size = new System.Drawing.Size(80, 77);
            this.plcDigitalInputI12.TabIndex = 32;
            this.plcDigitalInputI12.TextOff = "4";
            this.plcDigitalInputI12.TextOn = "4";
            // 
            // plcDigitalInputI11
            // 
            this.plcDigitalInputI11.AutoUpdate = true;
            this.plcDigitalInputI11.CommonPlcMemoryAdressByte = 204804;
            this.plcDigitalInputI11.CommonPlcMemoryBit = 3;
            this.plcDigitalInputI11.IntervalUpdate = 100;
            this.plcDigitalInputI11.Location = new System.Drawing.Point(878, 279);
            this.plcDigitalInputI11.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInputI11.Name = "plcDigitalInputI11";
            this.plcDigitalInputI11.Size = new System.Drawing.Size(80, 77);
            this.plcDigitalInputI11.TabIndex = 31;
            this.plcDigitalInputI11.TextOff = "3";
            this.plcDigitalInputI11.TextOn = "3";
            // 
            // plcDigitalInputI10
            // 
            this.plcDigitalInputI10.AutoUpdate = true;
            this.plcDigitalInputI10.CommonPlcMemoryAdressByte = 204804;
            this.plcDigitalInputI10.CommonPlcMemoryBit = 2;
            this.plcDigitalInputI10.IntervalUpdate = 100;
            this.plcDigitalInputI10.Location = new System.Drawing.Point(878, 190);
            this.plcDigitalInputI10.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInputI10.Name = "plcDigitalInputI10";
            this.plcDigitalInputI10.Size = new System.Drawing.Size(80, 77);
            this.plcDigitalInputI10.TabIndex = 30;
            this.plcDigitalInputI10.TextOff = "2";
            this.plcDigitalInputI10.TextOn = "2";
            // 
            // plcSwitcher2
            // 
            this.plcSwitcher2.AutoUpdate = true;
            this.plcSwitcher2.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher2.BackColorSwitchOff = System.Drawing.Color.Red;
            this.plcSwitcher2.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher2.CommonPlcMemoryAdressByte = 256000;
            this.plcSwitcher2.CommonPlcMemoryBit = 4;
            this.plcSwitcher2.ImageSwitchOff = null;
            this.plcSwitcher2.ImageSwitchOn = null;
            this.plcSwitcher2.IntervalUpdate = 100;
            this.plcSwitcher2.Location = new System.Drawing.Point(994, 154);
            this.plcSwitcher2.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher2.Name = "plcSwitcher2";
            this.plcSwitcher2.ShowImage = false;
            this.plcSwitcher2.ShowText = true;
            this.plcSwitcher2.Size = new System.Drawing.Size(240, 77);
            this.plcSwitcher2.TabIndex = 29;
            this.plcSwitcher2.TextSwitchOff = "Вращение РГ ПО ЧС";
            this.plcSwitcher2.TextSwitchOn = "Вращение РГ ПО ЧС";
            // 
            // plcDigitalInputI09
            // 
            this.plcDigitalInputI09.AutoUpdate = true;
            this.plcDigitalInputI09.CommonPlcMemoryAdressByte = 204804;
            this.plcDigitalInputI09.CommonPlcMemoryBit = 1;
            this.plcDigitalInputI09.IntervalUpdate = 100;
            this.plcDigitalInputI09.Location = new System.Drawing.Point(786, 154);
            this.plcDigitalInputI09.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInputI09.Name = "plcDigitalInputI09";
            this.plcDigitalInputI09.Size = new System.Drawing.Size(80, 77);
            this.plcDigitalInputI09.TabIndex = 28;
            this.plcDigitalInputI09.TextOff = "1";
            this.plcDigitalInputI09.TextOn = "1";
            // 
            // plcSwitcher1
            // 
            this.plcSwitcher1.AutoUpdate = true;
            this.plcSwitcher1.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher1.BackColorSwitchOff = System.Drawing.Color.Red;
            this.plcSwitcher1.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher1.CommonPlcMemoryAdressByte = 256000;
            this.plcSwitcher1.CommonPlcMemoryBit = 5;
            this.plcSwitcher1.ImageSwitchOff = null;
            this.plcSwitcher1.ImageSwitchOn = null;
            this.plcSwitcher1.IntervalUpdate = 100;
            this.plcSwitcher1.Location = new System.Drawing.Point(994, 242);
            this.plcSwitcher1.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher1.Name = "plcSwitcher1";
            this.plcSwitcher1.ShowImage = false;
            this.plcSwitcher1.ShowText = true;
            this.plcSwitcher1.Size = new System.Drawing.Size(240, 77);
            this.plcSwitcher1.TabIndex = 27;
            this.plcSwitcher1.TextSwitchOff = "Вращение РГ ПР ЧС";
            this.plcSwitcher1.TextSwitchOn = "Вращение РГ ПР ЧС";
            // 
            // plcSwitcher3
            // 
            this.plcSwitcher3.AutoUpdate = true;
            this.plcSwitcher3.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher3.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher3.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher3.CommonPlcMemoryAdressByte = 107501;
            this.plcSwitcher3.CommonPlcMemoryBit = 1;
            this.plcSwitcher3.ImageSwitchOff = null;
            this.plcSwitcher3.ImageSwitchOn = null;
            this.plcSwitcher3.IntervalUpdate = 100;
            this.plcSwitcher3.Location = new System.Drawing.Point(1246, 154);
            this.plcSwitcher3.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher3.Name = "plcSwitcher3";
            this.plcSwitcher3.ShowImage = false;
            this.plcSwitcher3.ShowText = true;
            this.plcSwitcher3.Size = new System.Drawing.Size(240, 165);
            this.plcSwitcher3.TabIndex = 38;
            this.plcSwitcher3.TextSwitchOff = "Смена инструмента завершена";
            this.plcSwitcher3.TextSwitchOn = "Выполняется смена инструмента";
            // 
            // plcDigitalInput10
            // 
            this.plcDigitalInput10.AutoUpdate = true;
            this.plcDigitalInput10.CommonPlcMemoryAdressByte = 204802;
            this.plcDigitalInput10.CommonPlcMemoryBit = 1;
            this.plcDigitalInput10.IntervalUpdate = 100;
            this.plcDigitalInput10.Location = new System.Drawing.Point(696, 612);
            this.plcDigitalInput10.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput10.Name = "plcDigitalInput10";
            this.plcDigitalInput10.Size = new System.Drawing.Size(490, 77);
            this.plcDigitalInput10.TabIndex = 50;
            this.plcDigitalInput10.TextOff = "Защита двигателя смазки напр-х ОШИБКА";
            this.plcDigitalInput10.TextOn = "Защита двигателя смазки напр-х В НОРМЕ";
            // 
            // plcDigitalInput11
            // 
            this.plcDigitalInput11.AutoUpdate = true;
            this.plcDigitalInput11.CommonPlcMemoryAdressByte = 204802;
            this.plcDigitalInput11.CommonPlcMemoryBit = 2;
            this.plcDigitalInput11.IntervalUpdate = 100;
            this.plcDigitalInput11.Location = new System.Drawing.Point(696, 694);
            this.plcDigitalInput11.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput11.Name = "plcDigitalInput11";
            this.plcDigitalInput11.Size = new System.Drawing.Size(490, 77);
            this.plcDigitalInput11.TabIndex = 51;
            this.plcDigitalInput11.TextOff = "Давление масляного насоса станции смазки напр-х";
            this.plcDigitalInput11.TextOn = "Давление масляного насоса станции смазки напр-х";
            // 
            // plcDigitalInput12
            // 
            this.plcDigitalInput12.AutoUpdate = true;
            this.plcDigitalInput12.CommonPlcMemoryAdressByte = 204802;
            this.plcDigitalInput12.CommonPlcMemoryBit = 3;
            this.plcDigitalInput12.IntervalUpdate = 100;
            this.plcDigitalInput12.Location = new System.Drawing.Point(696, 775);
            this.plcDigitalInput12.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput12.Name = "plcDigitalInput12";
            this.plcDigitalInput12.Size = new System.Drawing.Size(490, 77);
            this.plcDigitalInput12.TabIndex = 51;
            this.plcDigitalInput12.TextOff = "Уровень масла станции смазки напр-х НОРМА";
            this.plcDigitalInput12.TextOn = "Уровень масла станции смазки напр-х НИЗКИЙ";
            // 
            // plcDigitalInput13
            // 
            this.plcDigitalInput13.AutoUpdate = true;
            this.plcDigitalInput13.CommonPlcMemoryAdressByte = 204802;
            this.plcDigitalInput13.CommonPlcMemoryBit = 4;
            this.plcDigitalInput13.IntervalUpdate = 100;
            this.plcDigitalInput13.Location = new System.Drawing.Point(34, 802);
            this.plcDigitalInput13.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput13.Name = "plcDigitalInput13";
            this.plcDigitalInput13.Size = new System.Drawing.Size(594, 60);
            this.plcDigitalInput13.TabIndex = 52;
            this.plcDigitalInput13.TextOff = "Защита двигателя СОЖ - ОШИБКА";
            this.plcDigitalInput13.TextOn = "Защита двигателя СОЖ - В НОРМЕ";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label5.Location = new System.Drawing.Point(688, 556);
            this.label5.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(356, 37);
            this.label5.TabIndex = 53;
            this.label5.Text = "Смазка направляющих";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label6.Location = new System.Drawing.Point(1268, 562);
            this.label6.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(405, 37);
            this.label6.TabIndex = 54;
            this.label6.Text = "Управление ограждением";
            // 
            // plcDigitalInput14
            // 
            this.plcDigitalInput14.AutoUpdate = true;
            this.plcDigitalInput14.CommonPlcMemoryAdressByte = 204802;
            this.plcDigitalInput14.CommonPlcMemoryBit = 5;
            this.plcDigitalInput14.IntervalUpdate = 100;
            this.plcDigitalInput14.Location = new System.Drawing.Point(1274, 623);
            this.plcDigitalInput14.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput14.Name = "plcDigitalInput14";
            this.plcDigitalInput14.Size = new System.Drawing.Size(452, 88);
            this.plcDigitalInput14.TabIndex = 55;
            this.plcDigitalInput14.TextOff = "Активация замка двери кабинетной защиты (дверь ОТКРЫТА)";
            this.plcDigitalInput14.TextOn = "Активация замка двери кабинетной защиты (дверь ЗАКРЫТА)";
            // 
            // plcSwitcher16
            // 
            this.plcSwitcher16.AutoUpdate = true;
            this.plcSwitcher16.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher16.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher16.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher16.CommonPlcMemoryAdressByte = 256001;
            this.plcSwitcher16.CommonPlcMemoryBit = 0;
            this.plcSwitcher16.ImageSwitchOff = null;
            this.plcSwitcher16.ImageSwitchOn = null;
            this.plcSwitcher16.IntervalUpdate = 100;
            this.plcSwitcher16.Location = new System.Drawing.Point(1274, 721);
            this.plcSwitcher16.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher16.Name = "plcSwitcher16";
            this.plcSwitcher16.ShowImage = false;
            this.plcSwitcher16.ShowText = true;
            this.plcSwitcher16.Size = new System.Drawing.Size(452, 88);
            this.plcSwitcher16.TabIndex = 56;
            this.plcSwitcher16.TextSwitchOff = "Дверь заблокирована";
            this.plcSwitcher16.TextSwitchOn = "Дверь разблокирована";
            // 
            // plcDigitalInput15
            // 
            this.plcDigitalInput15.AutoUpdate = true;
            this.plcDigitalInput15.CommonPlcMemoryAdressByte = 270;
            this.plcDigitalInput15.CommonPlcMemoryBit = 0;
            this.plcDigitalInput15.IntervalUpdate = 100;
            this.plcDigitalInput15.Location = new System.Drawing.Point(1274, 819);
            this.plcDigitalInput15.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput15.Name = "plcDigitalInput15";
            this.plcDigitalInput15.Size = new System.Drawing.Size(452, 88);
            this.plcDigitalInput15.TabIndex = 57;
            this.plcDigitalInput15.TextOff = "М1 клавиша";
            this.plcDigitalInput15.TextOn = "М1 клавиша";
            // 
            // plcSwitcher17
            // 
            this.plcSwitcher17.AutoUpdate = true;
            this.plcSwitcher17.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher17.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher17.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher17.CommonPlcMemoryAdressByte = 256000;
            this.plcSwitcher17.CommonPlcMemoryBit = 0;
            this.plcSwitcher17.ImageSwitchOff = null;
            this.plcSwitcher17.ImageSwitchOn = null;
            this.plcSwitcher17.IntervalUpdate = 100;
            this.plcSwitcher17.Location = new System.Drawing.Point(444, 138);
            this.plcSwitcher17.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher17.Name = "plcSwitcher17";
            this.plcSwitcher17.ShowImage = false;
            this.plcSwitcher17.ShowText = true;
            this.plcSwitcher17.Size = new System.Drawing.Size(184, 154);
            this.plcSwitcher17.TabIndex = 58;
            this.plcSwitcher17.TextSwitchOff = "Силовое питание приводов";
            this.plcSwitcher17.TextSwitchOn = "Силовое питание приводов";
            // 
            // plcSwitcher18
            // 
            this.plcSwitcher18.AutoUpdate = true;
            this.plcSwitcher18.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher18.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher18.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher18.CommonPlcMemoryAdressByte = 107501;
            this.plcSwitcher18.CommonPlcMemoryBit = 2;
            this.plcSwitcher18.ImageSwitchOff = null;
            this.plcSwitcher18.ImageSwitchOn = null;
            this.plcSwitcher18.IntervalUpdate = 100;
            this.plcSwitcher18.Location = new System.Drawing.Point(1506, 154);
            this.plcSwitcher18.Margin = new System.Windows.Forms.Padding(12);
            this.plcSwitcher18.Name = "plcSwitcher18";
            this.plcSwitcher18.ShowImage = false;
            this.plcSwitcher18.ShowText = true;
            this.plcSwitcher18.Size = new System.Drawing.Size(240, 165);
            this.plcSwitcher18.TabIndex = 59;
            this.plcSwitcher18.TextSwitchOff = "Смена инструмента завершена";
            this.plcSwitcher18.TextSwitchOn = "Смена инструмента завершена";
            // 
            // plcDigitalInput6
            // 
            this.plcDigitalInput6.AutoUpdate = true;
            this.plcDigitalInput6.CommonPlcMemoryAdressByte = 104402;
            this.plcDigitalInput6.CommonPlcMemoryBit = 0;
            this.plcDigitalInput6.IntervalUpdate = 100;
            this.plcDigitalInput6.Location = new System.Drawing.Point(1374, 79);
            this.plcDigitalInput6.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput6.Name = "plcDigitalInput6";
            this.plcDigitalInput6.Size = new System.Drawing.Size(182, 62);
            this.plcDigitalInput6.TabIndex = 61;
            this.plcDigitalInput6.TextOff = "Тест ПО ЧС";
            this.plcDigitalInput6.TextOn = "Тест ПО ЧС";
            // 
            // plcDigitalInput7
            // 
            this.plcDigitalInput7.AutoUpdate = true;
            this.plcDigitalInput7.CommonPlcMemoryAdressByte = 104402;
            this.plcDigitalInput7.CommonPlcMemoryBit = 1;
            this.plcDigitalInput7.IntervalUpdate = 100;
            this.plcDigitalInput7.Location = new System.Drawing.Point(1564, 79);
            this.plcDigitalInput7.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput7.Name = "plcDigitalInput7";
            this.plcDigitalInput7.Size = new System.Drawing.Size(182, 62);
            this.plcDigitalInput7.TabIndex = 62;
            this.plcDigitalInput7.TextOff = "Тест ПР ЧС";
            this.plcDigitalInput7.TextOn = "Тест ПР ЧС";
            // 
            // plcDigitalInput5
            // 
            this.plcDigitalInput5.AutoUpdate = true;
            this.plcDigitalInput5.CommonPlcMemoryAdressByte = 256000;
            this.plcDigitalInput5.CommonPlcMemoryBit = 6;
            this.plcDigitalInput5.IntervalUpdate = 100;
            this.plcDigitalInput5.Location = new System.Drawing.Point(696, 856);
            this.plcDigitalInput5.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput5.Name = "plcDigitalInput5";
            this.plcDigitalInput5.Size = new System.Drawing.Size(490, 77);
            this.plcDigitalInput5.TabIndex = 63;
            this.plcDigitalInput5.TextOff = "Смазка направляющих ВЫКЛЮЧЕНА";
            this.plcDigitalInput5.TextOn = "Смазка направляющих ВКЛЮЧЕНА";
            // 
            // plcDigitalInput16
            // 
            this.plcDigitalInput16.AutoUpdate = true;
            this.plcDigitalInput16.CommonPlcMemoryAdressByte = 256000;
            this.plcDigitalInput16.CommonPlcMemoryBit = 7;
            this.plcDigitalInput16.IntervalUpdate = 100;
            this.plcDigitalInput16.Location = new System.Drawing.Point(34, 873);
            this.plcDigitalInput16.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput16.Name = "plcDigitalInput16";
            this.plcDigitalInput16.Size = new System.Drawing.Size(594, 60);
            this.plcDigitalInput16.TabIndex = 64;
            this.plcDigitalInput16.TextOff = "Подача СОЖ";
            this.plcDigitalInput16.TextOn = "Подача СОЖ";
            // 
            // plcDigitalInput17
            // 
            this.plcDigitalInput17.AutoUpdate = true;
            this.plcDigitalInput17.CommonPlcMemoryAdressByte = 104403;
            this.plcDigitalInput17.CommonPlcMemoryBit = 0;
            this.plcDigitalInput17.IntervalUpdate = 100;
            this.plcDigitalInput17.Location = new System.Drawing.Point(786, 242);
            this.plcDigitalInput17.Margin = new System.Windows.Forms.Padding(12);
            this.plcDigitalInput17.Name = "plcDigitalInput17";
            this.plcDigitalInput17.Size = new System.Drawing.Size(80, 77);
            this.plcDigitalInput17.TabIndex = 65;
            this.plcDigitalInput17.TextOff = "Test";
            this.plcDigitalInput17.TextOn = "Test";
            // 
            // menuStrip1
            // 
            this.menuStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsConnectToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1784, 40);
            this.menuStrip1.TabIndex = 66;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // settingsConnectToolStripMenuItem
            // 
            this.settingsConnectToolStripMenuItem.Name = "settingsConnectToolStripMenuItem";
            this.settingsConnectToolStripMenuItem.Size = new System.Drawing.Size(152, 36);
            this.settingsConnectToolStripMenuItem.Text = "Настройки";
            this.settingsConnectToolStripMenuItem.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(103, 36);
            this.exitToolStripMenuItem.Text = "Выход";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelConnectStatus});
            this.toolStrip1.Location = new System.Drawing.Point(0, 974);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.toolStrip1.Size = new System.Drawing.Size(1784, 38);
            this.toolStrip1.TabIndex = 67;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabelConnectStatus
            // 
            this.toolStripLabelConnectStatus.Name = "toolStripLabelConnectStatus";
            this.toolStripLabelConnectStatus.Size = new System.Drawing.Size(255, 32);
            this.toolStripLabelConnectStatus.Text = "Не подключен к ядру";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label2.Location = new System.Drawing.Point(26, 752);
            this.label2.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(221, 37);
            this.label2.TabIndex = 68;
            this.label2.Text = "Подача СОЖ";
            // 
            // TurningMachineVisualization
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1784, 1012);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.plcDigitalInput17);
            this.Controls.Add(this.plcDigitalInput16);
            this.Controls.Add(this.plcDigitalInput5);
            this.Controls.Add(this.plcDigitalInput7);
            this.Controls.Add(this.plcDigitalInput6);
            this.Controls.Add(this.plcSwitcher18);
            this.Controls.Add(this.plcSwitcher17);
            this.Controls.Add(this.plcDigitalInput15);
            this.Controls.Add(this.plcSwitcher16);
            this.Controls.Add(this.plcDigitalInput14);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.plcDigitalInput13);
            this.Controls.Add(this.plcDigitalInput12);
            this.Controls.Add(this.plcDigitalInput11);
            this.Controls.Add(this.plcDigitalInput10);
            this.Controls.Add(this.plcSwitcher15);
            this.Controls.Add(this.plcSwitcher14);
            this.Controls.Add(this.plcSwitcher13);
            this.Controls.Add(this.plcSwitcher12);
            this.Controls.Add(this.plcSwitcher11);
            this.Controls.Add(this.plcSwitcher10);
            this.Controls.Add(this.plcSwitcher9);
            this.Controls.Add(this.plcSwitcher8);
            this.Controls.Add(this.plcSwitcher4);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.plcSwitcher3);
            this.Controls.Add(this.plcDigitalInput4);
            this.Controls.Add(this.plcDigitalInput8);
            this.Controls.Add(this.plcDigitalInput9);
            this.Controls.Add(this.plcDigitalInputI14);
            this.Controls.Add(this.plcDigitalInputI13);
            this.Controls.Add(this.plcDigitalInputI12);
            this.Controls.Add(this.plcDigitalInputI11);
            this.Controls.Add(this.plcDigitalInputI10);
            this.Controls.Add(this.plcSwitcher2);
            this.Controls.Add(this.plcDigitalInputI09);
            this.Controls.Add(this.plcSwitcher1);
            this.Controls.Add(this.plcDigitalInput3);
            this.Controls.Add(this.plcDigitalInput2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.plcDigitalInput1);
            this.Controls.Add(this.menuStrip1);
            this.DoubleBuffered = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.Name = "TurningMachineVisualization";
            this.ShowIcon = false;
            this.Text = "Эмулятор электроавтоматики токарного станка";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TurningMachineVisualization_FormClosing);
            this.Shown += new System.EventHandler(this.TurningMachineVisualization_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput1;
        private System.Windows.Forms.Label label1;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput2;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput3;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher3;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput4;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput8;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput9;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInputI14;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInputI13;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInputI12;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInputI11;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInputI10;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher2;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInputI09;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher4;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher8;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher9;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher10;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher11;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher12;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher13;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher14;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher15;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput10;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput11;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput12;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput13;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput14;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher16;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput15;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher17;
        private SoftPlcVisualization.PlcSwitcher plcSwitcher18;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput6;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput7;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput5;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput16;
        private SoftPlcVisualization.PlcDigitalInput plcDigitalInput17;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem settingsConnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabelConnectStatus;
        private System.Windows.Forms.Label label2;
    }
}
