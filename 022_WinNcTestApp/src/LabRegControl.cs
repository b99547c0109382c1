/*
 * A WinForms control that shows a regulator collection in a property grid filling its client area.
 * InitControl binds the collection to the server's NC functions, sets it as the grid's selected
 * object and expands the root item. While AutoUpdate is true, a 500 ms timer calls UpdateData,
 * which moves the work onto the UI thread and refreshes the list and the grid. Selecting a
 * different regulator, or editing a DriveRegulatorTypes value, raises RegulatorTypeChanged with
 * the enclosing regulator. DestroyControl stops the timer, destroys the collection and
 * unsubscribes from the server.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class LabRegControl : AbstractBaseControlLab
	{
		protected IContainer components;
		
		protected PropertyGrid _propertyGrid;
		protected System.Windows.Forms.Timer _timer_GUI;
		
		protected bool _auto_update;
		/// <summary>
		/// Set by a grid edit and cleared by the next InternalUpdateData, which then does a full
		/// Refresh instead of a repaint.
		/// </summary>
		protected bool _prop_was_changed;
		
		protected EvvaVo.Regulator _old_reg;
		
		protected RegulatorCollection _regulators = new RegulatorCollection();
		
		public bool AutoUpdate
		{
			get { return _auto_update; }
			set { _auto_update = value; }
		}
		
		public RegulatorCollection Regulators
		{
			get { return _regulators; }
		}
		
		public bool HelpVisible
		{
			get { return _propertyGrid.HelpVisible; }
			set
			{
				_propertyGrid.HelpVisible = value;
				this.Refresh();
			}
		}
		
		public event EventHandler<EvvaVo.ChangeRegulatorTypeEventData> RegulatorTypeChanged;
		
		public LabRegControl()
		{
			InitializeComponent();
			ReallocateControls();
		}
		
		/// <summary>
		/// Walks from the item up through its parents to the first one whose value is a Regulator.
		/// It returns null for a null item or value, when no ancestor holds a regulator, or when
		/// the walk throws. For example, a field row under a regulator node resolves to that node's
		/// regulator.
		/// </summary>
		protected EvvaVo.Regulator GetCurRegulator(GridItem gi)
		{
			if (gi == null || gi.Value == null) return null;
			EvvaVo.Regulator reg = gi.Value as EvvaVo.Regulator;
			if (reg != null) return reg;
			try
			{
				GridItem pgi = gi;
				while (reg == null)
				{
					pgi = pgi.Parent;
					if (pgi == null) break;
					
					reg = pgi.Value as EvvaVo.Regulator;
					if (reg != null) break;
				}
				if (reg == null) return null;
			}
			catch { return null; }
			return reg;
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// _propertyGrid
			// 
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this._propertyGrid.TabIndex = 0;
			this._propertyGrid.ToolbarVisible = false;
			this._propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this._propertyGrid_PropertyValueChanged);
			this._propertyGrid.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this._propertyGrid_SelectedGridItemChanged);
			// 
			// LabRegControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = false;
			// 
			// _timer_GUI
			// 
			this._timer_GUI = new System.Windows.Forms.Timer(this.components);
			this._timer_GUI.Enabled = true;
			this._timer_GUI.Interval = 500;
			this._timer_GUI.Tick += new System.EventHandler(this.timer_GUI_Tick);
			this.Controls.Add(this._propertyGrid);
			this.Name = "LabRegControl";
			this.Size = new System.Drawing.Size(100, 100);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		/// <summary>
		/// Stretches the grid over the whole client area; any error from SetBounds is swallowed.
		/// </summary>
		protected override void ReallocateControls()
		{
			int cw = this.ClientSize.Width;
			int ch = this.ClientSize.Height;
			try
			{
				_propertyGrid.SetBounds(0, 0, cw, ch, BoundsSpecified.All);
			}
			catch { }
			
			this.Invalidate();
		}
		
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void timer_GUI_Tick(object sender, EventArgs e)
		{
			if (!_auto_update) return;
			
			UpdateData();
		}
		
		/// <summary>
		/// Can be called from any thread: off the UI thread it queues InternalUpdateData with
		/// BeginInvoke and returns without waiting.
		/// </summary>
		public void UpdateData()
		{
			try
			{
				if (this.InvokeRequired)
				{
					DlgVoid dlg = new DlgVoid(InternalUpdateData);
					this.BeginInvoke(dlg, null);
				}
				else
				{
					InternalUpdateData();
				}
			}
			catch { }
		}
		
		private void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (e.ChangedItem == null) return;
			
			_prop_was_changed = true;
			
			// Any edit sets the flag above, but only an edit of a DriveRegulatorTypes value raises
			// the event.
			if (!(e.ChangedItem.Value is DriveRegulatorTypes)) return;
			
			EvvaVo.Regulator reg = GetCurRegulator(e.ChangedItem);
			
			// Stays 0 when no enclosing regulator is found.
			DriveRegulatorTypes old_ch_reg = 0;
			if (reg != null) old_ch_reg = reg.Type;
			
			try
			{
				if (RegulatorTypeChanged != null)
					RegulatorTypeChanged(this, new ChangeRegulatorTypeEventData(reg, old_ch_reg));
			}
			catch { }
		}
		
		private void _propertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			try
			{
				EvvaVo.Regulator cr = GetCurRegulator(e.NewSelection);
				// Reselecting the same regulator, or moving between two items with no regulator,
				// raises nothing and keeps _old_reg.
				if (object.Equals(cr, _old_reg)) return;
				
				DriveRegulatorTypes old_reg = 0;
				if (cr != null) old_reg = cr.Type;
				_old_reg = cr;
				
				if (RegulatorTypeChanged != null)
					RegulatorTypeChanged(this, new ChangeRegulatorTypeEventData(cr, old_reg));
			}
			catch { }
		}
		
		protected void InternalUpdateData()
		{
			try
			{
				// The list itself is updated only while the control is active; the grid is still
				// refreshed or repainted.
				if (_IsActive) _regulators.UpdateRegList();
				// A full Refresh runs when nothing is selected or after an edit; otherwise the
				// grid only repaints.
				if (_propertyGrid.SelectedGridItem == null || _prop_was_changed)
				{
					_propertyGrid.Refresh();
					_prop_was_changed = false;
				}
				else
				{
					_propertyGrid.Invalidate();
				}
			}
			catch { }
		}
		
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			ErrorCodes err = base.InitControl(server, activate);
			// A nonzero code from the base stops setup before the server subscription and the grid
			// binding.
			if (err != 0) return err;
			
			if (_Server != null) _Server.ChangeConnectState += _Server_ChangeConnectState;
			
			_regulators.Init(_Server.NcFunctions);
			
			_propertyGrid.SelectedObject = _regulators;
			// Объект разворачивается принудительно !!!
			// Не безопастно
			try
			{
				if (_propertyGrid.SelectedGridItem != null &&
				    _propertyGrid.SelectedGridItem.Expandable)
					_propertyGrid.SelectedGridItem.Expanded = true;
			}
			catch { }
			return 0;
		}
		
		void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
		{
		}
		/// <summary>
		/// The timer is stopped before the collection is destroyed, so no later tick calls
		/// UpdateRegList on it.
		/// </summary>
		public override void DestroyControl()
		{
			if (_timer_GUI != null) _timer_GUI.Enabled = false;
			
			_regulators.Destroy();
			
			if (_Server != null) _Server.ChangeConnectState -= _Server_ChangeConnectState;
			
			base.DestroyControl();
		}
		
		protected override void InternalDestroyControl()
		{
			if (_timer_GUI != null) _timer_GUI.Enabled = false;
		}
		
	}
}
