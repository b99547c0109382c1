using System.Drawing;

namespace VoxelModeling
{
	partial class VoxelModelView
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// VoxelModelView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "VoxelModelView";
			this.Size = new System.Drawing.Size(473,407);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(VoxelModelView_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(VoxelModelView_MouseMove);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(VoxelModelView_MouseUp);
			this.Resize += VoxelModelView_Resize;
			this.ResumeLayout(false);

		}
	}
}
