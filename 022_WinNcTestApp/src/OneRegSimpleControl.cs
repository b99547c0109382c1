/*
 * A WinForms control that shows and edits the regulator settings of one drive, chosen by index in
 * a spinner. The grid holds one combo row for the regulator type, then one text row per entry of
 * _param_indexes_list; each row's kind is kept in the value cell's Tag and a parameter row's index
 * in the row Tag. NcDataUpdate reads the drive's data from the server into _new_dri_data and
 * copies it into _cur_dri_data when the comparison reports true. GuiUpdate writes _cur_dri_data
 * into the cells. User edits change _cur_dri_data and, when connected, are written back to the
 * drive.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WinNcTestApp {
	//================================================================
	public class OneRegSimpleControl : AbstractNcBaseControl {
		//-------------------------------------------------
		public enum RegControlTag {
			/// <summary>
			/// Stored in a value cell's Tag so handlers can tell the type combo row from parameter
			/// rows.
			/// </summary>
			RegulatorType,
			Parameter
		}
		//-------------------------------------------------
		protected ushort								_one_reg_drive_index;

		/// <summary>
		/// _cur_dri_data is what the grid shows and edits; _new_dri_data receives each fresh server
		/// read before it is compared with it.
		/// </summary>
		protected DRIVE_REG_INFO_DATA_T					_cur_dri_data;
		protected DRIVE_REG_INFO_DATA_T					_new_dri_data;

		/// <summary>
		/// Copy of the row template style with the row-header background, built in the constructor.
		/// </summary>
		protected DataGridViewCellStyle					_read_only_cs;
		/// <summary>
		/// Its order sets the order of parameter rows under the type row, and its entries are the
		/// parameters copied into the regulator when an edit is sent.
		/// </summary>
		protected List<RegParamIndexes>					_param_indexes_list;
		//-------------------------------------------------
		private IContainer								components;
		private Label									label_dr_index;
		private NumericUpDown							numericUpDown_one_reg_drive_index;
		private DataGridView							dataGridView_reg;
		private DataGridViewTextBoxColumn				_column_value;
		//-------------------------------------------------
		public OneRegSimpleControl() {
			// Fields are set before InitializeComponent, and FillControl runs last because it
			// needs the grid to exist.
			_one_reg_drive_index = 0;
			_cur_dri_data = new DRIVE_REG_INFO_DATA_T();
			_new_dri_data = new DRIVE_REG_INFO_DATA_T();
			_param_indexes_list = new List<RegParamIndexes>();

			InitializeComponent();

			// The 0–31 range set here replaces the designer's maximum of 32.
			numericUpDown_one_reg_drive_index.Minimum = 0;
			numericUpDown_one_reg_drive_index.Maximum = 31;
			numericUpDown_one_reg_drive_index.Value   = 0;

			// The copy constructor copies the template style, so changing the back colour leaves
			// the template as it was.
			_read_only_cs = new DataGridViewCellStyle(dataGridView_reg.RowTemplate.DefaultCellStyle);
			_read_only_cs.BackColor = dataGridView_reg.RowHeadersDefaultCellStyle.BackColor;

			FillControl();
		}
		//-------------------------------------------------
		protected virtual void AddParamIndexes() {
			_param_indexes_list.Add(RegParamIndexes.RPI_InputUnbalance);
			_param_indexes_list.Add(RegParamIndexes.RPI_RestrictDeltaForCycle);
			_param_indexes_list.Add(RegParamIndexes.RPI_AddK);
			_param_indexes_list.Add(RegParamIndexes.RPI_RestrictDeltaForTime);
			_param_indexes_list.Add(RegParamIndexes.RPI_AddCmdAccel);
			_param_indexes_list.Add(RegParamIndexes.RPI_AddCmdVel);
			_param_indexes_list.Add(RegParamIndexes.RPI_NullCmdVelComplete);
			_param_indexes_list.Add(RegParamIndexes.RPI_OutUnbalanceType);
			_param_indexes_list.Add(RegParamIndexes.RPI_PID_delta_src_cmd);
			_param_indexes_list.Add(RegParamIndexes.RPI_PID_delta_src_cur);
			_param_indexes_list.Add(RegParamIndexes.RPI_DryFrictionCompensType);
			_param_indexes_list.Add(RegParamIndexes.RPI_DryFrictionCompensTimeMks_L);
			_param_indexes_list.Add(RegParamIndexes.RPI_DryFrictionCompensAddK_L);
			_param_indexes_list.Add(RegParamIndexes.RPI_DryFrictionCompensAddPos_L);
		}
		//-------------------------------------------------
		protected virtual void FillControl() {
			DataGridViewRow           row  = null;
			DataGridViewComboBoxCell  cell = null;
			string                    descr = "";
			//------------
			try {
				AddParamIndexes();
				// The grid is hidden while it is rebuilt; the catch swallows any error, so the
				// grid is shown again afterwards in every case.
				dataGridView_reg.Visible = false;
				dataGridView_reg.Rows.Clear();
				//------------
				row = new DataGridViewRow();
				cell = new DataGridViewComboBoxCell();
				row.Cells.Add(cell);
				// The combo holds descriptions, not enum values; FindValueForDescription maps the
				// chosen text back, taking the first value whose description matches.
				foreach(DriveRegulatorTypes item in Enum.GetValues(typeof(DriveRegulatorTypes))) {
					descr = EnumUtilities.GetDescription(item);
					cell.Items.Add(descr);
				}
				DriveRegulatorTypes     drt;
				// At construction _cur_dri_data is still freshly created, so this shows its
				// default type until GuiUpdate runs.
				drt = _cur_dri_data.RegulatorType;
				descr = EnumUtilities.GetDescription(drt);
				cell.Value = descr;
				cell.Tag = RegControlTag.RegulatorType;
				row.Tag = _one_reg_drive_index;
				row.HeaderCell.Value = "Тип регулятора";
				dataGridView_reg.Rows.Add(row);
				//------------
				for(int i = 0; i < _param_indexes_list.Count; i++) {
					AddRow(_param_indexes_list[i]);
				}
			} catch { }
			dataGridView_reg.Visible = true;
		}
		//-------------------------------------------------
		protected void AddRow(RegParamIndexes rpi) {
			DataGridViewRow             row  = new DataGridViewRow();
			DataGridViewTextBoxCell     cell = new DataGridViewTextBoxCell();
			string                      descr;
			int                         value = 0;
			//-----------
			cell.Tag = RegControlTag.Parameter;
			// When the value cannot be read, the cell is left empty.
			if(_cur_dri_data.GetParamValue(rpi, ref value)) {
				cell.Value = value.ToString();
			}
			row.Cells.Add(cell);
			//-----------
			row.Tag = rpi;
			// Without a description the header is the one-based index, e.g. enum value 5 shows as
			// "6".
			descr   = EnumUtilities.GetDescription(rpi);
			if(string.IsNullOrEmpty(descr)) {
				descr = ((int)rpi + 1).ToString();
			}
			row.HeaderCell.Value = descr;
			dataGridView_reg.Rows.Add(row);
		}
		//-------------------------------------------------
		protected override void ReallocateControls() {
			// Here y is the horizontal offset, passed as SetBounds' x argument, and x is the
			// vertical one.
			int w = ClientSize.Width;
			int h = ClientSize.Height;

			int dh = 20;

			int x = 0;
			int y = 0;

			// Label and spinner each take a quarter of the width and are 20 px tall; with width
			// 416 they span 0–104 and 104–208, and the grid starts at 20 and fills the rest.
			int dx = w / 4;

			//--------------------
			label_dr_index.SetBounds(y, x, dx, dh);
			y += dx;

			numericUpDown_one_reg_drive_index.SetBounds(y, x, dx, dh);
			y += dx;

			x += dh;
			//--------------
			y = 0;
			//--------------
			dataGridView_reg.SetBounds(y, x, w, h - x);
		}
		//-------------------------------------------------
		private void numericUpDown_one_reg_drive_index_ValueChanged(
			object	sender,
			EventArgs e
		) {
			// Only the index changes here; the next NcDataUpdate reads the newly chosen drive.
			LockGui(); // Запретить отображение
			//-----------
			try {
				_one_reg_drive_index = (ushort)numericUpDown_one_reg_drive_index.Value;
			} catch { }

			// Keeps the index inside 0–31 even if the spinner allows 32.
			if(_one_reg_drive_index >= 32) {
				_one_reg_drive_index = 31;
			}
			_data_changed = true;
			//-----------
			UnlockGui(); // Разрешить отображение
		}
		//-------------------------------------------------
		public bool FindValueForDescription(
			string					descr,
			ref DriveRegulatorTypes drt
		) {
			// Scans every value of drt's type; on an empty or unmatched description it returns
			// false and drt keeps its value.
			try {
				if(string.IsNullOrEmpty(descr)) {
					return false;
				}
				foreach(Enum item in Enum.GetValues(drt.GetType())) {
					string _descr = EnumUtilities.GetDescription(item);
					if(descr == _descr) {
						drt = (DriveRegulatorTypes)item;
						return true;
					}
				}
			} catch { }
			return false;
		}
		//-------------------------------------------------
		private void dataGridView_reg_CellValueChanged(
			object						sender,
			DataGridViewCellEventArgs	e
		) {
			// The catch keeps failures in CellValueChanged, such as a bad Tag cast, from leaving
			// the event handler.
			LockGui(); // Запретить отображение
			//--------------
			try {
				CellValueChanged(e);
			} catch { }
			//-----------
			UnlockGui(); // Разрешить отображение
		}
		//-------------------------------------------------
		protected virtual void CellValueChanged(DataGridViewCellEventArgs e) {
			// Header cells report index -1 and are ignored.
			if(e.ColumnIndex < 0 || e.RowIndex < 0) {
				return;
			}
			//--------------
			DataGridViewCell	cell  = dataGridView_reg[e.ColumnIndex, e.RowIndex];
			RegControlTag		index = (RegControlTag)cell.Tag;
			// EditedFormattedValue gives the text currently shown, including a combo choice just
			// made.
			string				value = (string)cell.EditedFormattedValue;
			//--------------
			DriveRegulatorTypes drt = default(DriveRegulatorTypes);
			BaseDrvRegulator	drv_reg = new BaseDrvRegulator();
			int					i_value = 0;
			//--------------
			switch(index) {
				case RegControlTag.RegulatorType:
					if(FindValueForDescription(value, ref drt) == false) {
						return;
					}
					// Choosing the type already set sends nothing.
					if(drt == _cur_dri_data.RegulatorType) {
						return;
					}
					_cur_dri_data.RegulatorType = drt;
					break;

				case RegControlTag.Parameter:
					// Для скалярных параметров, например "Масса" тэг не присвоен в Cell-ке,
					// он присвоен в Row.
					if(int.TryParse(value, out i_value) == false) {
						return;
					}
					// Parameter rows carry their RegParamIndexes in the row Tag, set in AddRow.
					RegParamIndexes rpi = (RegParamIndexes)dataGridView_reg.Rows[cell.RowIndex].Tag;
					// A value the data object rejects is neither stored nor sent.
					if(_cur_dri_data.SetParamValue(rpi, i_value) == false) {
						return;
					}
					break;

				default:
					return;
			}
			// Offline, only the local copy changes.
			if(_server != null && _server.ConnectState == ConnectStates.Connected && _server.NcFunctions != null)
			{
				// Read-modify-write: the current regulator is fetched so parameters outside the
				// list keep their drive values; the listed ones are written at the index equal to
				// their enum value.
				if(DrvCommandUtilites.GetRegulator(_server.NcFunctions, _one_reg_drive_index, ref drv_reg) == ErrorCodes.NoError) {
					drv_reg.type = _cur_dri_data.RegulatorType;
					for(int i = 0; i < _param_indexes_list.Count; i++) {
						RegParamIndexes rpi = _param_indexes_list[i];
						if(_cur_dri_data.GetParamValue(rpi, ref i_value)) {
							drv_reg.parameters[(int)rpi] = i_value;
						}
					}

					DrvCommandUtilites.SetRegulator(_server.NcFunctions,  _one_reg_drive_index, ref drv_reg);
				}
			}
			// Set even when nothing was sent, so the view refreshes from _cur_dri_data.
			_data_changed = true;
		}
		//-------------------------------------------------
		public override void NcDataUpdate() {
			if(_server == null ||
				_server.ConnectState != ConnectStates.Connected ||
				_server.NcFunctions == null
			) {
				return;
			}

			try {
				//-------------
				ErrorCodes err = DrvCommandUtilites.GetDrvRegInfo(_server.NcFunctions, _one_reg_drive_index, ref _new_dri_data);
				if(err != ErrorCodes.NoError) {
					return;
				}
				//-------------
				bool flag = false;
				// Continues only when the comparison succeeds and reports true.
				err = MarshalHelper.CompareStruct(_cur_dri_data, _new_dri_data, out flag);
				if(err != ErrorCodes.NoError || flag == false) {
					return;
				}
				_data_changed = true;

				LockGui(); // Запретить отображение

				// The grid itself is rewritten by GuiUpdate from _cur_dri_data.
				_cur_dri_data = _new_dri_data;

				UnlockGui(); // Разрешить отображение
			} catch { }
		}
		//-------------------------------------------------
		protected string GetDescrLabelText() {
			// One-based label, e.g. index 3 gives "Привод 4", followed by the name and channel of
			// the first axis on this drive.
			string str = "Привод " + (_one_reg_drive_index + 1).ToString();
			try {
				if(_server != null && _server.AxesList != null && _server.AxesList.GetCount() > 0) {
					foreach(AbstractAxis item in _server.AxesList) {
						if(item.DriveIndex == _one_reg_drive_index) {
							// An unnamed axis ends the search, leaving only the drive number.
							if(string.IsNullOrEmpty(item.Name)) {
								break;
							}
							str += " (";
							str += item.Name;
							if(item.Channel != null) {
								str += ", Кан.";
								str += item.Channel.Number.ToString();
							}
							str += ")";
							break;
						}
					}
				}
			} catch { }
			return str;
		}
		//-------------------------------------------------
		public override void GuiUpdate() {
			LockGui(); // Запретить отображение
			//-----------
			_data_changed = false;
			string descr = GetDescrLabelText();
			// The header is set only when its text differs.
			if(_column_value.HeaderText != descr) {
				_column_value.HeaderText = descr;
			}
			//-------------
			int value = 0;
			for(int i = 0; i < dataGridView_reg.Rows.Count; i++) {
				// The Tag of the value cell tells which kind of row this is.
				RegControlTag ind = (RegControlTag)dataGridView_reg[_column_value.Index, i].Tag;
				switch(ind) {
					case RegControlTag.RegulatorType:
						descr = EnumUtilities.GetDescription(_cur_dri_data.RegulatorType);
						break;
					case RegControlTag.Parameter:
						RegParamIndexes rpi = (RegParamIndexes)dataGridView_reg.Rows[i].Tag;
						// A row whose value cannot be read keeps its old text.
						if(_cur_dri_data.GetParamValue(rpi, ref value) == false) {
							continue;
						}
						descr = value.ToString();
						break;
					default:
						continue;
				}
				LabDataGridViewUtilities.ChangeCellText(dataGridView_reg, i, _column_value, descr);
			}
			//-----------
			UnlockGui(); // Разрешить отображение
		}
		//-------------------------------------------------
		protected override void Dispose(bool disposing) {
			// Standard designer disposal of the component container before the base control.
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		//-------------------------------------------------
		private void InitializeComponent() {
			DataGridViewCellStyle default_cell_style     = new DataGridViewCellStyle();
			DataGridViewCellStyle row_headers_cell_style = new DataGridViewCellStyle();
			DataGridViewCellStyle rows_cell_style        = new DataGridViewCellStyle();
			label_dr_index = new Label();
			numericUpDown_one_reg_drive_index = new NumericUpDown();
			dataGridView_reg = new DataGridView();
			_column_value = new DataGridViewTextBoxColumn();
			((ISupportInitialize)numericUpDown_one_reg_drive_index).BeginInit();
			((ISupportInitialize)dataGridView_reg).BeginInit();
			SuspendLayout();
			//--------------
			// label_dr_index
			//--------------
			label_dr_index.Location = new Point(3, 0);
			label_dr_index.Name = "label_dr_index";
			label_dr_index.Size = new Size(79, 20);
			label_dr_index.TabIndex = 2;
			label_dr_index.Text = "Инд. привода";
			label_dr_index.TextAlign = ContentAlignment.MiddleCenter;
			//--------------
			// numericUpDown_one_reg_drive_index
			//--------------
			numericUpDown_one_reg_drive_index.Location = new Point(98, 0);
			numericUpDown_one_reg_drive_index.Maximum = 32;
			numericUpDown_one_reg_drive_index.Name = "numericUpDown_one_reg_drive_index";
			numericUpDown_one_reg_drive_index.Size = new Size(69, 20);
			numericUpDown_one_reg_drive_index.TabIndex = 3;
			numericUpDown_one_reg_drive_index.ValueChanged += new EventHandler(numericUpDown_one_reg_drive_index_ValueChanged);
			//--------------
			// dataGridView_reg
			//--------------
			dataGridView_reg.AllowUserToAddRows = false;
			dataGridView_reg.AllowUserToDeleteRows = false;
			dataGridView_reg.AllowUserToResizeColumns = false;
			dataGridView_reg.AllowUserToResizeRows = false;
			dataGridView_reg.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
			dataGridView_reg.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
			dataGridView_reg.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridView_reg.Columns.AddRange(new DataGridViewColumn[] { _column_value });
			default_cell_style.Alignment = DataGridViewContentAlignment.MiddleLeft;
			default_cell_style.BackColor = SystemColors.Window;
			default_cell_style.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
			default_cell_style.ForeColor = SystemColors.ControlText;
			default_cell_style.SelectionBackColor = SystemColors.Highlight;
			default_cell_style.SelectionForeColor = SystemColors.HighlightText;
			default_cell_style.WrapMode = DataGridViewTriState.False;
			dataGridView_reg.DefaultCellStyle = default_cell_style;
			dataGridView_reg.Location = new Point(19, 87);
			dataGridView_reg.MultiSelect = false;
			dataGridView_reg.Name = "dataGridView_reg";
			row_headers_cell_style.Alignment = DataGridViewContentAlignment.MiddleLeft;
			row_headers_cell_style.BackColor = SystemColors.Control;
			row_headers_cell_style.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
			row_headers_cell_style.ForeColor = SystemColors.WindowText;
			row_headers_cell_style.SelectionBackColor = SystemColors.Highlight;
			row_headers_cell_style.SelectionForeColor = SystemColors.HighlightText;
			row_headers_cell_style.WrapMode = DataGridViewTriState.False;
			dataGridView_reg.RowHeadersDefaultCellStyle = row_headers_cell_style;
			dataGridView_reg.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			rows_cell_style.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
			dataGridView_reg.RowsDefaultCellStyle = rows_cell_style;
			dataGridView_reg.RowTemplate.Height = 16;
			dataGridView_reg.SelectionMode = DataGridViewSelectionMode.CellSelect;
			dataGridView_reg.ShowCellErrors = false;
			dataGridView_reg.ShowCellToolTips = false;
			dataGridView_reg.ShowEditingIcon = false;
			dataGridView_reg.ShowRowErrors = false;
			dataGridView_reg.Size = new Size(291, 150);
			dataGridView_reg.StandardTab = true;
			dataGridView_reg.TabIndex = 5;
			dataGridView_reg.CellValueChanged += new DataGridViewCellEventHandler(dataGridView_reg_CellValueChanged);
			//--------------
			// _column_value
			//--------------
			_column_value.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			_column_value.HeaderText = "Значение";
			_column_value.Name = "_column_value";
			_column_value.SortMode = DataGridViewColumnSortMode.NotSortable;
			//--------------
			// OneRegSimpleControl
			//--------------
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(dataGridView_reg);
			Controls.Add(numericUpDown_one_reg_drive_index);
			Controls.Add(label_dr_index);
			Name = "OneRegSimpleControl";
			Size = new Size(416, 354);
			((ISupportInitialize)numericUpDown_one_reg_drive_index).EndInit();
			((ISupportInitialize)dataGridView_reg).EndInit();
			ResumeLayout(false);
		}
		//-------------------------------------------------
	}
}
