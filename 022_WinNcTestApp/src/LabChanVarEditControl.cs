/*
 * Edits one channel variable in a property grid and writes it to the server's channel. The
 * Variable setter and the grid's change handler both keep the object to two types, SINT_64 and
 * DOUBLE, and to the Channel kind. Both then refresh the grid through UpdateData, which moves to
 * the UI thread when needed. Server, Channel and Variable must be set and the server connected
 * before Apply, which adds the variable if the channel has none of that name and otherwise
 * overwrites it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using EvvaVo;

namespace WinNcTestApp
{
	public class LabChanVarEditControl : UserControl
	{
		#region Данные об элементах этого пользовательского компонента

		protected System.ComponentModel.IContainer components;
		protected PropertyGrid _propertyGrid;

		#endregion

		#region Свои переменные

		/// <summary>
		/// Set only when a grid edit passes the type and kind checks; reverted edits leave it as it
		/// was.
		/// </summary>
		protected bool _prop_was_changed = false;

		protected AbstractServer _server;
		protected AbstractChannel _channel;
		protected ChannelVariable _ch_var = new ChannelVariable();

		#endregion

		#region Методы

		public LabChanVarEditControl()
		{
			InitializeComponent();
			ReallocateControls();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			//
			// LabChanVarEditControl
			//
			this._propertyGrid.Name = "_propertyGrid";
			this._propertyGrid.PropertySort = PropertySort.NoSort;
			this._propertyGrid.TabIndex = 0;
			this._propertyGrid.ToolbarVisible = false;
			this._propertyGrid.PropertyValueChanged += _propertyGrid_PropertyValueChanged;
			this._propertyGrid.SelectedGridItemChanged += _propertyGrid_SelectedGridItemChanged;

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = false;
			this.Controls.Add(this._propertyGrid);
			this.Name = "LabChanVarEditControl";
			this.Size = new System.Drawing.Size(100, 100);
			this.SizeChanged += new System.EventHandler(_SizeChanged);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void _SizeChanged(object sender, System.EventArgs e)
		{
			ReallocateControls();
		}

		virtual protected void ReallocateControls()
		{
			int w = ClientSize.Width;
			int h = ClientSize.Height;

			try
			{
				this._propertyGrid.SetBounds(0, 0, w, h, System.Windows.Forms.BoundsSpecified.All);
			}
			catch
			{ // возможны ошибки при нестабильных значениях
			}
			this.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// показывать или нет помощь?
		public bool HelpVisible
		{
			set
			{
				this._propertyGrid.HelpVisible = value;
				this.Refresh();
			}
			get { return this._propertyGrid.HelpVisible; }
		}

		// сервер
		public AbstractServer Server
		{
			set
			{
				this._server = value;
			}
			get { return this._server; }
		}

		// канал
		public AbstractChannel Channel
		{
			set
			{
				this._channel = value;
			}
			get { return this._channel; }
		}

		// переменная
		public ChannelVariable Variable
		{
			set
			{
				this._ch_var = value;
				// The value must not be null, since its fields are read at once. An Unknown type
				// becomes SINT_64 with value 0, so the grid never shows an untyped variable.
				if (_ch_var.VarType == SysVarTypes.Unknown)
				{
					_ch_var.VarType = SysVarTypes.SINT_64;
					_ch_var.VarValueInt = 0;
				}
				if (_ch_var.VarKind != SysVarKinds.Channel)
				{
					_ch_var.VarKind = SysVarKinds.Channel;
				}
				UpdateData();
			}
			get { return this._ch_var; }
		}

		// допустимые типы переменных
		private void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (e.ChangedItem == null)
				return;

			if (e.ChangedItem.Value is SysVarTypes)
			{
				SysVarTypes svt = (SysVarTypes)e.ChangedItem.Value;
				// The grid has already written the new type into _ch_var, so any type other than
				// SINT_64 or DOUBLE is undone by restoring e.OldValue and redrawing.
				if (svt != SysVarTypes.SINT_64 && svt != SysVarTypes.DOUBLE)
				{
					_ch_var.VarType = (SysVarTypes)e.OldValue;
					UpdateData();
					return;
				}
			}
			else if (e.ChangedItem.Value is SysVarKinds)
			{
				// Any other kind is replaced with Channel, not with the old value.
				if ((SysVarKinds)e.ChangedItem.Value != SysVarKinds.Channel)
				{
					_ch_var.VarKind = SysVarKinds.Channel;
					UpdateData();
					return;
				}
			}

			_prop_was_changed = true;
			UpdateData();
		}

		private void _propertyGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
		}

		public void UpdateData()
		{
			// Off the UI thread the refresh is queued with BeginInvoke and this call returns
			// before it runs.
			if (this.InvokeRequired)
			{
				DlgVoid d = new DlgVoid(this.InternalUpdateData);
				BeginInvoke(d);
				return;
			}
			InternalUpdateData();
		}

		protected void InternalUpdateData()
		{
			try
			{
				// Reassigning SelectedObject rebuilds the grid from _ch_var; expanding the
				// selected item keeps a nested property open after the rebuild. Exceptions here
				// are ignored.
				this._propertyGrid.SelectedObject = this._ch_var;
				if (_propertyGrid.SelectedGridItem != null && _propertyGrid.SelectedGridItem.Expandable)
				{
					_propertyGrid.SelectedGridItem.Expanded = true;
				}
			}
			catch
			{ }
		}

		public void Apply()
		{
			if (_server == null || _server.ConnectState != ConnectStates.Connected || _server.NcFunctions == null || _channel == null || _ch_var == null)
			{
				MessageBox.Show("Сейчас нельзя что-либо сделать. Скорее всего, нет подключения к ядру.");
				return;
			}

			try
			{
				int channelVarIndex = -1;
				ChannelVariable old_chvar = null;
				// Lookup is by channel number and variable name; a non-NoError result, a null
				// variable or a negative index all mean "not found", so the variable is added
				// instead, and a successful add returns without a separate set call.
				if (_server.NcFunctions.FindChannelVarForProgName(_channel.Number, _ch_var.VarName, out old_chvar, out channelVarIndex) != ErrorCodes.NoError || old_chvar == null || channelVarIndex < 0)
				{ // нет такой переменной
					if (_server.NcFunctions.AddChannelVar(_channel.Number, this._ch_var, out channelVarIndex) != ErrorCodes.NoError || channelVarIndex < 0)
						MessageBox.Show("Ошибка при добавлении переменной. Скорее всего, какие-то свойства некорректно установлены.");
					return;
				}
				// редактируем 
				if (_server.NcFunctions.SetChannelVar(_channel.Number, _ch_var) != ErrorCodes.NoError)
				{
					MessageBox.Show("Ошибка при редактировании переменной. Скорее всего, какие-то свойства некорректно установлены, или эту переменную нельзя редактировать.");
				}
			}
			catch
			{
				MessageBox.Show("Ошибка при редактировании или добавлении переменной.");
			}
		}

		#endregion
	}
}
