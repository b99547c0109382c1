using System.Drawing;

namespace GraphPlotter
{
    public partial class GraphPlotterControl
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
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.coordinateLabel = new System.Windows.Forms.Label();
            this.contextMenuPlotter = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.InitializationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RefreshAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.SettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuPlotter.SuspendLayout();
            this.SuspendLayout();
            // 
            // coordinateLabel
            // 
            this.coordinateLabel.AutoSize = true;
            this.coordinateLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.coordinateLabel.Location = new System.Drawing.Point(29, 25);
            this.coordinateLabel.Name = "coordinateLabel";
            this.coordinateLabel.Size = new System.Drawing.Size(2, 15);
            this.coordinateLabel.TabIndex = 0;
            this.coordinateLabel.Visible = false;
            // 
            // contextMenuPlotter
            // 
            this.contextMenuPlotter.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.InitializationToolStripMenuItem,
            this.RefreshAllToolStripMenuItem,
            this.toolStripMenuItem1,
            this.SettingsToolStripMenuItem});
            this.contextMenuPlotter.Name = "contextMenuPlotter";
            this.contextMenuPlotter.Size = new System.Drawing.Size(174, 98);
            // 
            // InitializationToolStripMenuItem
            // 
            this.InitializationToolStripMenuItem.Name = "InitializationToolStripMenuItem";
            this.InitializationToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.InitializationToolStripMenuItem.Text = "Инициализация";
            this.InitializationToolStripMenuItem.Click += new System.EventHandler(this.InitializationToolStripMenuItem_Click);
            // 
            // RefreshAllToolStripMenuItem
            // 
            this.RefreshAllToolStripMenuItem.Name = "RefreshAllToolStripMenuItem";
            this.RefreshAllToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.RefreshAllToolStripMenuItem.Text = "Перерисовать все";
            this.RefreshAllToolStripMenuItem.Click += new System.EventHandler(this.RefreshAllToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(170, 6);
            // 
            // SettingsToolStripMenuItem
            // 
            this.SettingsToolStripMenuItem.Name = "SettingsToolStripMenuItem";
            this.SettingsToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.SettingsToolStripMenuItem.Text = "Настройки";
            this.SettingsToolStripMenuItem.Click += new System.EventHandler(this.SettingsToolStripMenuItem_Click);
            // 
            // GraphPlotterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ContextMenuStrip = this.contextMenuPlotter;
            this.Controls.Add(this.coordinateLabel);
            this.Name = "GraphPlotterControl";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnGraphPlotterControlPaint);
            this.DoubleClick += new System.EventHandler(this.GraphPlotterControlDoubleClick);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.GraphPlotterControlMouseClick);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.GraphPlotterControlMouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GraphPlotterControlMouseDown);
            this.MouseEnter += new System.EventHandler(this.GraphPlotterControlMouseEnter);
            this.MouseLeave += new System.EventHandler(this.GraphPlotterControlMouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GraphPlotterControlMouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GraphPlotterControlMouseUp);
            this.contextMenuPlotter.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.ContextMenuStrip contextMenuPlotter;
        private System.Windows.Forms.ToolStripMenuItem SettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem InitializationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem RefreshAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        public System.Windows.Forms.Label coordinateLabel;
    }
}
