namespace DravoTra
{
	partial class NcCodeEditor
	{
		/// <summary>
		/// Контейнер компонентов.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Освобождает используемые ресурсы.
		/// </summary>
		/// <param name="disposing">true, если управляемые ресурсы должны быть освобождены.</param>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Инициализация компонентов элемента управления.
		/// </summary>
		private void InitializeComponent()
		{
			this._ncCodeEditor = new PcNc.CodeEditor.NCCodeEditorLite();
			this._backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// _ncCodeEditor
			// 
			this._ncCodeEditor.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(247)))), ((int)(((byte)(254)))));
			this._ncCodeEditor.ControlFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._ncCodeEditor.ControlForeColor = System.Drawing.SystemColors.WindowText;
			this._ncCodeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ncCodeEditor.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(109)))), ((int)(((byte)(146)))));
			this._ncCodeEditor.HeaderFont = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._ncCodeEditor.HeaderForeColor = System.Drawing.Color.White;
			this._ncCodeEditor.Location = new System.Drawing.Point(0, 0);
			this._ncCodeEditor.Name = "_ncCodeEditor";
			this._ncCodeEditor.NumberEnable = true;
			this._ncCodeEditor.Size = new System.Drawing.Size(445, 348);
			this._ncCodeEditor.TabIndex = 0;
			this._ncCodeEditor.TabStop = false;
			this._ncCodeEditor.TextForEdit = null;
			// 
			// NcCodeEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._ncCodeEditor);
			this.Name = "NcCodeEditor";
			this.Size = new System.Drawing.Size(445, 348);
			this.ResumeLayout(false);
		}

		private PcNc.CodeEditor.NCCodeEditorLite _ncCodeEditor;
		private System.ComponentModel.BackgroundWorker _backgroundWorker1;
	}
}
