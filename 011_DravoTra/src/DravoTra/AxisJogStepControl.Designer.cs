namespace DravoTra
{
	partial class AxisJogStepControl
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

		#region Код, автоматически созданный конструктором компонентов

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel_Bottom_Right_Bottom = new System.Windows.Forms.Panel();
			this.nameAndUnitControlStep = new DravoTra.NameAndUnitControl();
			this.labelStep = new System.Windows.Forms.Label();
			this.panel_Bottom_Right_Bottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_Bottom_Right_Bottom
			// 
			this.panel_Bottom_Right_Bottom.Controls.Add(this.nameAndUnitControlStep);
			this.panel_Bottom_Right_Bottom.Controls.Add(this.labelStep);
			this.panel_Bottom_Right_Bottom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_Bottom_Right_Bottom.Location = new System.Drawing.Point(0, 0);
			this.panel_Bottom_Right_Bottom.Name = "panel_Bottom_Right_Bottom";
			this.panel_Bottom_Right_Bottom.Padding = new System.Windows.Forms.Padding(5);
			this.panel_Bottom_Right_Bottom.Size = new System.Drawing.Size(279, 33);
			this.panel_Bottom_Right_Bottom.TabIndex = 10;
			// 
			// nameAndUnitControlStep
			// 
			this.nameAndUnitControlStep.AxisSpindleText = "";
			this.nameAndUnitControlStep.Dock = System.Windows.Forms.DockStyle.Left;
			this.nameAndUnitControlStep.HeaderText = "St.";
			this.nameAndUnitControlStep.Location = new System.Drawing.Point(5, 5);
			this.nameAndUnitControlStep.Name = "nameAndUnitControlStep";
			this.nameAndUnitControlStep.NameWidth = 55;
			this.nameAndUnitControlStep.ShowUnit = true;
			this.nameAndUnitControlStep.Size = new System.Drawing.Size(106, 23);
			this.nameAndUnitControlStep.TabIndex = 17;
			this.nameAndUnitControlStep.UnitFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.nameAndUnitControlStep.UnitText = "мм";
			// 
			// labelStep
			// 
			this.labelStep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelStep.Dock = System.Windows.Forms.DockStyle.Right;
			this.labelStep.Location = new System.Drawing.Point(172, 5);
			this.labelStep.Name = "labelStep";
			this.labelStep.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
			this.labelStep.Size = new System.Drawing.Size(102, 23);
			this.labelStep.TabIndex = 18;
			this.labelStep.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// AxisJogStepControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.panel_Bottom_Right_Bottom);
			this.Name = "AxisJogStepControl";
			this.Size = new System.Drawing.Size(279, 33);
			this.panel_Bottom_Right_Bottom.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Panel panel_Bottom_Right_Bottom;
		private NameAndUnitControl nameAndUnitControlStep;
		private System.Windows.Forms.Label labelStep;
	}
}
