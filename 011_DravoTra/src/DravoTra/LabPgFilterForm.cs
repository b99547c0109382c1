/*
 * Shows a signal filter's settings in a property grid and adds a context-menu command that turns
 * off every axis. Setting Filter binds the object to the grid and expands it, and the menu command
 * edits the same object and rebinds it.
 */
using System;
using System.Windows.Forms;

using EvvaVo;

namespace DravoTra
{
	public class LabPgFilterForm : LabPgForm
	{
		protected FilterSettings _Filter;
		protected ToolStripMenuItem tsmi_AllAxesOff;

		/// <summary>
		/// Построение формы
		/// </summary>
		protected override void InternalInitialize()
		{
			base.InternalInitialize();

			tsmi_AllAxesOff = new ToolStripMenuItem();
			tsmi_AllAxesOff.Name = "this.tsmi_AllAxesOff";
			tsmi_AllAxesOff.Text = "Off all axes";
			// The item joins the inherited context menu, and its click is recognised in
			// Strip_ItemClicked by comparing the reference.
			this.contextMenuStrip.Items.Add(tsmi_AllAxesOff);


			this.Text = "Настройка фильтра сигналов";
		}

		/// <summary>
		/// Фильтр
		/// </summary>
		public FilterSettings Filter
		{
			get { return _Filter; }
			set
			{
				_Filter = value;
				this.PG.SelectedObject = _Filter;
				this.PG.ExpandAllGridItems();
			}
		}


		/// <summary>
		/// Перед выводом контекстного меню
		/// </summary>
		/// <param name="e"></param>
		protected override void Strip_Opening(System.ComponentModel.CancelEventArgs e)
		{
		}


		/// <summary>
		/// Был щелчок на контекстном меню
		/// </summary>
		/// <param name="e"></param>
		protected override void Strip_ItemClicked(ToolStripItemClickedEventArgs e)
		{
			// With no filter or no axes there is nothing to switch off, so any click is ignored.
			if (_Filter == null || _Filter.Axes == null || _Filter.Axes.Count <= 0)
				return;

			int i = 0;

			if (e.ClickedItem == tsmi_AllAxesOff)
			{
				for (i = 0; i < _Filter.Axes.Count; i++)
					_Filter.Axes[i].Enabled = false;
				// Assigning the same object again rebinds the grid so the changed Enabled values
				// appear, and expanding restores the fully opened view.
				PG.SelectedObject = _Filter;
				PG.ExpandAllGridItems();
			}
		}


	}
}
