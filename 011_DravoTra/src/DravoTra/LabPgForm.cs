/*
 * Hosts one PropertyGrid that fills the form and passes its context menu's Opening and ItemClicked
 * events to empty virtual hooks, so derived forms can supply the menu's behaviour. The constructor
 * runs the virtual InitializeComponent, which builds the grid and menu and then calls the virtual
 * InternalInitialize to set the title, size and placement and to attach the menu. Overrides of
 * either method therefore run before a derived constructor body does.
 */
using System.Windows.Forms;
using System.Drawing;

using EvvaVo;

namespace DravoTra
{
	/// <summary>
	/// Summary description for LabPgForm.
	/// </summary>
	public class LabPgForm : Form
	{
		protected System.ComponentModel.IContainer components = null;
		protected PropertyGrid propertyGrid1;
		protected ContextMenuStrip contextMenuStrip;


		public LabPgForm()
		{
			InitializeComponent();
		}

		protected virtual void InitializeComponent()
		{
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();

			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.HelpVisible = false;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(292, 273);
			this.propertyGrid1.TabIndex = 1;
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			// 
			// contextMenuStrip
			// 
			this.contextMenuStrip.Name = "contextMenuStrip";
			this.contextMenuStrip.Size = new System.Drawing.Size(150, 70);
			this.contextMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_Opening);
			this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
			
			this.contextMenuStrip.ResumeLayout();

			// 
			// LabPgForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.propertyGrid1);
			this.Name = "LabPgForm";
			InternalInitialize();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// Internal initialization by Editor
		/// </summary>
		protected virtual void InternalInitialize()
		{
			this.Text = "Форма";

			this.ClientSize = new Size(480, 320);
			this.StartPosition = FormStartPosition.CenterScreen;

			// add context menu

			this.propertyGrid1.ContextMenuStrip = contextMenuStrip;
		}

		public PropertyGrid PG
		{
			get { return propertyGrid1; }
		}

		private void contextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Strip_Opening(e);
		}

		private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			Strip_ItemClicked(e);
		}

		/// <summary>
		/// Empty by default; an override can set e.Cancel to keep the menu from opening.
		/// </summary>
		protected virtual void Strip_Opening(System.ComponentModel.CancelEventArgs e)
		{
		}

		protected virtual void Strip_ItemClicked(ToolStripItemClickedEventArgs e)
		{
		}

	}
}
