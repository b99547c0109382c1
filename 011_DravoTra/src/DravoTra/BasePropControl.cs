/*
 * Property-grid editor with a header label that tracks whether the user has changed anything and
 * lets one grid item's value be copied onto another. Grid edits and pastes both set IsModified and
 * raise ModifiedChanged, and nothing here clears the flag. Ctrl+C remembers the selected grid
 * item, and Ctrl+V maps that item's object onto the selected one with AutoMapper, then descends
 * into matching child items. When a text box has focus, both keys pass through to it unchanged.
 * Subclasses hook OnPropertyValueChanged and OnSelectedItemChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AutoMapper;
using System.Diagnostics;

using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	public class BasePropControl : BaseAppNcControl
	{
		//==========================================================================================
		public bool IsModified
		{
			get;
			protected set;
		}

		//==========================================================================================
		// Constructors
		//==========================================================================================
		public BasePropControl()
		{
			InitializeComponent();

			TerminalUtilities.ReplacePropertyGridErrorMessageBox(propertyGrid1);
			propertyGrid1.PropertySort = PropertySort.NoSort;
			propertyGrid1.ToolbarVisible = false;
		}

		//==========================================================================================
		private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			try
			{
				// Exceptions from overrides are logged so they do not propagate out of the grid's
				// event.
				OnPropertyValueChanged(e.ChangedItem, e.OldValue);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		//==========================================================================================
		public event EventHandler ModifiedChanged;

		//==========================================================================================
		protected virtual void OnModifiedChanged()
		{
			if (ModifiedChanged != null)
				ModifiedChanged(this, new EventArgs());
		}


		//==========================================================================================
		protected virtual void OnPropertyValueChanged(GridItem changedItem, Object oldValue)
		{
			Trace.WriteLine("OnPropertyValueChanged " + changedItem.Label + " , old value = " + oldValue + " , value = " + changedItem.Value);
			// The flag is set, the grid is refreshed so dependent values redraw, and only then are
			// listeners notified, by which point IsModified is already true.
			IsModified = true;
			propertyGrid1.Refresh();
			OnModifiedChanged();
		}

		#region SendKeysBase

		//==========================================================================================
		public override void SendKeysToControl(String keys)
		{
			if (keys != "{TAB}") //при TAB предотвращается закрытие окошки с добавлением строки
			{
				// Focus moves to the grid first so that SendKeys delivers the keystrokes to it.
				propertyGrid1.Focus();
				SendKeys.Send(keys);
			}
		}

		#endregion

		//==========================================================================================
		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			propertyGrid1.BackColor = interfaceSettings.ControlBackColor;
			propertyGrid1.ViewBackColor = interfaceSettings.ControlBackColor;
			propertyGrid1.ViewForeColor = interfaceSettings.ControlForeColor;
			propertyGrid1.Font = interfaceSettings.PropertyGridFont;

			TerminalUtilities.SetPropertyGridDescriptionAreaProperties(propertyGrid1,
				interfaceSettings.PropertyGridDescriptionLines,
				interfaceSettings.ControlForeColor,
				interfaceSettings.ControlBackColor);

			propertyGrid1.Update();
			propertyGrid1.Refresh();

			labelHeader1.ForeColor = interfaceSettings.HeaderForeColor;
			labelHeader1.BackColor = interfaceSettings.HeaderBackColor;
			labelHeader1.Font = interfaceSettings.HeaderFont;
			labelHeader1.Height = interfaceSettings.StandartControlGridHeight;
		}

		//==========================================================================================
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			var keysCopy = Keys.C | Keys.Control;
			var keysPaste = Keys.V | Keys.Control;

			if (keyData == keysCopy || keyData == keysPaste)
			{
				// Inside an edit box Ctrl+C and Ctrl+V act on its text, so the keys go on to the
				// box.
				if (ActiveControl is TextBoxBase)
					return base.ProcessCmdKey(ref msg, keyData);

				if (keyData == keysCopy)
					Copy();
				else
					Paste();

				// Returning true marks the key as handled so it travels no further.
				return true;
			}
			else
			{
				return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		/// <summary>
		/// Holds the copied grid item itself, not a snapshot; its Value is read only when Paste
		/// runs.
		/// </summary>
		private GridItem _Buffer;

		public void Copy()
		{
			_Buffer = propertyGrid1.SelectedGridItem;
		}

		public void Paste()
		{
			// With nothing copied yet, _Buffer is null and PasteRecursive returns at once.
			PasteRecursive(propertyGrid1.SelectedGridItem, _Buffer);
			propertyGrid1.Refresh();
		}

		private void PasteRecursive(GridItem item, GridItem buffer)
		{
			if (buffer == null || item == null || buffer.Value == null || item.Value == null)
				return;

			var itemType = item.Value.GetType();
			var bufferType = buffer.Value.GetType();

			// Exact runtime types must match, so a derived type and its base type are refused with
			// a message.
			if (itemType != bufferType)
			{
				PCNCMessageBox.Show("Можно копировать только объекты одного типа!");
				return;
			}
			// A new mapper configuration is built on every call for this pair of types. Mapping
			// into the existing item.Value changes that object in place rather than replacing it.
			Mapper map = new Mapper(new MapperConfiguration(cfg =>
			{
				cfg.CreateMap(bufferType, itemType);
			}));

			map.Map(buffer.Value, item.Value, bufferType, itemType);
			// This runs at every mapped level, so one paste can raise ModifiedChanged several
			// times.
			IsModified = true;
			OnModifiedChanged();

			// Children are paired by index only up to the shorter list; a buffer with 3 children
			// and an item with 2 visits indices 0 and 1. Pairs where either side has no children
			// of its own are skipped.
			for (int i = 0; i < buffer.GridItems.Count; i++)
			{
				if (i >= item.GridItems.Count)
					break;

				var newBuffer = buffer.GridItems[i];
				var newItem = item.GridItems[i];

				if (newBuffer.GridItems.Count > 0 && newItem.GridItems.Count > 0)
					PasteRecursive(newItem, newBuffer);
			}
		}

		private void propertyGrid1_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			OnSelectedItemChanged();
		}

		/// <summary>
		/// Empty hook for subclasses, called on every selection change in the grid.
		/// </summary>
		protected virtual void OnSelectedItemChanged()
		{

		}

		#region IPropControl Members

		//==========================================================================================
		public string HeaderText
		{
			set { labelHeader1.Text = value; }
		}

		#endregion

		//=================================================================================
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//=================================================================================
		protected void InitializeComponent()
		{
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.labelHeader1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CommandsVisibleIfAvailable = false;
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 32);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(150, 118);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
			this.propertyGrid1.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGrid1_SelectedGridItemChanged);
			// 
			// labelHeader1
			// 
			this.labelHeader1.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelHeader1.Location = new System.Drawing.Point(0, 0);
			this.labelHeader1.Margin = new System.Windows.Forms.Padding(3);
			this.labelHeader1.Name = "labelHeader1";
			this.labelHeader1.Size = new System.Drawing.Size(150, 32);
			this.labelHeader1.TabIndex = 4;
			this.labelHeader1.Text = "Машинные параметры";
			this.labelHeader1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// BasePropControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.propertyGrid1);
			this.Controls.Add(this.labelHeader1);
			this.Name = "BasePropControl";
			this.ResumeLayout(false);
		}

		//==========================================================================================
		protected PropertyGrid propertyGrid1;
		protected Label labelHeader1;
		private System.ComponentModel.IContainer components = null;
	}
}
