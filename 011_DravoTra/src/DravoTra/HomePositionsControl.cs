/*
 * Shows and edits per-drive home positions from the connected server's machine parameters in a
 * grid. The grid has one column per drive used by the active channel's axes, and six rows for each
 * of eight home positions. InitControl hooks server, parameter-update and grid events. Later
 * triggers (a connect-state change, a parameter update, a new active channel) all go through
 * UpdateData, which moves to the GUI thread, rebuilds the layout, then fills each cell through
 * UpdateCellValue. Operator edits travel back through CellValueChanged and CellContentClick into
 * the machine parameters and ApplyChanges; DestroyControl removes the handlers again.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	/// <summary>
	/// InitControl must follow construction: until then the grid has no event handlers and stays
	/// empty.
	/// </summary>
	public class HomePositionsControl : BaseControlPanel
	{
		/// <summary>
		/// True once MachParams_OnUpdate is attached to the server's MachParams.OnUpdate, so
		/// DestroyControl detaches it only in that case; reset there.
		/// </summary>
		protected bool _areMPwatched = false;

		/// <summary>
		/// Set while UpdateCellValue writes a cell, so the change handler does not take the refilled
		/// (rounded) text for an operator's edit and write it to the controller.
		/// </summary>
		protected bool _fillingCell = false;

		public event DlgVoid UpdatePanels;

		/// <summary>
		/// Channel whose axes choose the grid's columns; null leaves the grid empty with a "no
		/// active channel" header. Changed through ActiveChannel.
		/// </summary>
		protected AbstractChannel _activeChannel = null;

		public bool IsModified { get; set; }

		public event EventHandler ModifiedChanged;

		protected virtual void OnModifiedChanged()
		{
			if (ModifiedChanged != null)
			{
				ModifiedChanged(this, new EventArgs());
			}
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.DataGridView dataGridViewHomePositions;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridViewHomePositions = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewHomePositions)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridViewHomePositions
			// 
			this.dataGridViewHomePositions.AllowUserToAddRows = false;
			this.dataGridViewHomePositions.AllowUserToDeleteRows = false;
			this.dataGridViewHomePositions.AllowUserToResizeColumns = false;
			this.dataGridViewHomePositions.AllowUserToResizeRows = false;
			this.dataGridViewHomePositions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.dataGridViewHomePositions.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewHomePositions.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewHomePositions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.Format = "N3";
			dataGridViewCellStyle2.NullValue = "0.000";
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.dataGridViewHomePositions.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewHomePositions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridViewHomePositions.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
			this.dataGridViewHomePositions.EnableHeadersVisualStyles = false;
			this.dataGridViewHomePositions.Location = new System.Drawing.Point(0, 32);
			this.dataGridViewHomePositions.MultiSelect = false;
			this.dataGridViewHomePositions.Name = "dataGridViewHomePositions";
			this.dataGridViewHomePositions.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridViewHomePositions.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewHomePositions.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			this.dataGridViewHomePositions.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.dataGridViewHomePositions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dataGridViewHomePositions.Size = new System.Drawing.Size(757, 317);
			this.dataGridViewHomePositions.TabIndex = 0;
			// 
			// HomePositionsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.dataGridViewHomePositions);
			this.Name = "HomePositionsControl";
			this.Size = new System.Drawing.Size(757, 349);
			this.Controls.SetChildIndex(this.dataGridViewHomePositions, 0);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewHomePositions)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

        #region "constructors"
        /// <summary>
        /// Only builds the grid; server wiring and data arrive later in InitControl.
        /// </summary>
        public HomePositionsControl() : base()
		{
			InitializeComponent();
			IsModified = false;
		}

		// Вызывается при соединении с сервером
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			ErrorCodes iResult = ErrorCodes.NoError;

			// A base initialization error is returned as is, before any handler is attached.
			iResult = base.InitControl(server, activate);
			if (iResult != ErrorCodes.NoError)
			{
				return iResult;
			}

			if (_Server != null)
			{
				_Server.ChangeConnectState +=
					new OnChangeConnectState(_Server_ChangeConnectState);
				// MachParams can be null at this point; _Server_ChangeConnectState attaches
				// OnUpdate later, once a connection reports Connected.
				if (_Server.MachParams != null)
				{
					_Server.MachParams.OnUpdate +=
						new EventHandler(MachParams_OnUpdate);
					_areMPwatched = true;
				}
			}

			if (dataGridViewHomePositions != null)
			{
				dataGridViewHomePositions.CellContentClick +=
					new DataGridViewCellEventHandler(
					dataGridViewHomePositions_CellContentClick);
				dataGridViewHomePositions.CellValueChanged +=
					new DataGridViewCellEventHandler(
					dataGridViewHomePositions_CellValueChanged);
				dataGridViewHomePositions.DataError +=
					new DataGridViewDataErrorEventHandler(
					dataGridViewHomePositions_DataError);
			}

			// Fills the grid right away; when not connected this only clears it.
			UpdateData();

			return ErrorCodes.NoError;
		}
		#endregion

		#region "Обработчики"
		private void dataGridViewHomePositions_DataError(object sender,
			DataGridViewDataErrorEventArgs e)
		{
			// With a handler attached, the grid does not show its default error dialog for
			// formatting or parsing failures; the error is dropped without logging.
			e.Cancel = true;
			return;
		}

		private void dataGridViewHomePositions_CellValueChanged(object sender,
			DataGridViewCellEventArgs e)
		{
			AbstractServer server = _Server;
			// Returns while UpdateCellValue is writing a cell, and whenever the server is offline,
			// so edits reach the parameters only over a live connection.
			if (_fillingCell || server == null || server.MachParams == null || server.ConnectState != ConnectStates.Connected)
			{
				return;
			}
			DataGridViewCell oCell = null;
			HomePositionsCellProp cellProp = null;
			int newVal = 0;
			double newPhysVal = 0.0;
			DriveMachParamHolder driveMPholder;
			bool needApply = false;
			try
			{
				oCell = dataGridViewHomePositions[e.ColumnIndex, e.RowIndex];
				if (oCell == null)
				{
					return;
				}
				cellProp = oCell.Tag as HomePositionsCellProp;
				if (cellProp == null)
				{
					return;
				}
				// Stops when the cell's drive index lies beyond the parameter array.
				if (server.MachParams.Data.DriveMachParam == null ||
					server.MachParams.Data.DriveMachParam.Length <= cellProp.driveIndex)
				{
					return;
				}
				// The holder's GetPosDiscr(true) result is the divisor that turns a typed physical
				// value into the stored integer position.
				driveMPholder = server.MachParams.DataHolder.Drives[cellProp.driveIndex];
				switch (cellProp.typeOfCell)
				{
					case HomePositionsTypeOfCell.HpPhysVal:
						{
							// EditedFormattedValue is the text being committed; it is parsed with
							// the current culture, and text that does not parse is dropped without
							// any write.
							if (!double.TryParse((string)oCell.EditedFormattedValue, out newPhysVal))
							{
								return;
							}
							// Rounds the ratio to the nearest integer with exact halves going
							// down: a ratio of 123.6 gives ceil(123.1) = 124, while 122.5 gives
							// ceil(122.0) = 122.
							newVal = (int)(Math.Ceiling(
								newPhysVal / driveMPholder.GetPosDiscr(true) - (0.5)));
							// Writes into _NcMachParam_t only when the position differs, so
							// re-entering the same value does not trigger ApplyChanges.
							if (server.MachParams._NcMachParam_t.DriveMachParam[
								cellProp.driveIndex].HomePositions[
								cellProp.hpIndex]._pos != newVal)
							{
								needApply = true;
								server.MachParams._NcMachParam_t.DriveMachParam[
									cellProp.driveIndex].HomePositions[
									cellProp.hpIndex]._pos = newVal;
							}
						} break;
					case HomePositionsTypeOfCell.HpDrvVal:
						{
							// The drive-units row takes the typed integer as the position, with no
							// conversion.
							if (!int.TryParse((string)oCell.EditedFormattedValue, out newVal))
							{
								return;
							}
							if (server.MachParams._NcMachParam_t.DriveMachParam[
								cellProp.driveIndex].HomePositions[
								cellProp.hpIndex]._pos != newVal)
							{
								needApply = true;
								server.MachParams._NcMachParam_t.DriveMachParam[
									cellProp.driveIndex].HomePositions[
									cellProp.hpIndex]._pos = newVal;
							}
						} break;
					// Other row kinds hold no editable position, so nothing is written.
					default:
						{
							return;
						}
				}
			}
			catch (Exception ex)
			{
				// Any failure while reading the cell or the parameters is logged and the edit is
				// dropped.
				Logger.LogException(ex);
				return;
			}
			if (!needApply)
			{
				return;
			}
			
            // Outside the try block, so an exception from ApplyChanges passes on to the grid's
            // event caller.
            server.MachParams.ApplyChanges();
		}

		private void dataGridViewHomePositions_CellContentClick(object sender,
			DataGridViewCellEventArgs e)
		{
			// Toggles the used flag of a home position when its check box is clicked; other cell
			// kinds are ignored. It writes straight into MachParams.Data, then calls ApplyChanges.
			HomePositionsCellProp cellProp = null;
			AbstractServer server = _Server;
			try
			{
				cellProp = dataGridViewHomePositions[e.ColumnIndex,
					e.RowIndex].Tag as HomePositionsCellProp;
				if (cellProp == null)
				{
					return;
				}
				if (server == null || server.MachParams == null
					|| server.MachParams.Data.DriveMachParam == null ||
					server.MachParams.Data.DriveMachParam.Length <= cellProp.driveIndex)
				{
					return;
				}
				if (cellProp.typeOfCell == HomePositionsTypeOfCell.HpUsed)
				{
					if (server.MachParams.Data.DriveMachParam[cellProp.driveIndex
						].HomePositions == null
						|| server.MachParams.Data.DriveMachParam[cellProp.driveIndex
						].HomePositions.Length <= cellProp.hpIndex)
					{
						return;
					}
					// Any nonzero _used becomes 0, and 0 becomes 1.
					if (server.MachParams.Data.DriveMachParam[cellProp.driveIndex
						].HomePositions[cellProp.hpIndex]._used == 0)
					{
						server.MachParams.Data.DriveMachParam[cellProp.driveIndex
							].HomePositions[cellProp.hpIndex]._used = 1;
					}
					else
					{
						server.MachParams.Data.DriveMachParam[cellProp.driveIndex
							].HomePositions[cellProp.hpIndex]._used = 0;
					}
					server.MachParams.ApplyChanges();
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return;
			}
		}

		// Обработчик события о полном изменении параметров
		private void MachParams_OnUpdate(object sender, EventArgs e)
		{
			// If this arrives off the GUI thread, UpdateData handles the thread switch.
			UpdateData();
		}

		// Вызывается при изменении состояния соединения с сервером
		private void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
		{
			// On Connected, MachParams is hooked if present; for any other state, UpdateData just
			// clears the grid because its connection check fails.
			if (args.state == ConnectStates.Connected)
			{
				if (_Server.MachParams != null)
				{
					_Server.MachParams.OnUpdate +=
						new EventHandler(MachParams_OnUpdate);
					_areMPwatched = true;
				}
			}

			UpdateData();
			return;

		}
		#endregion

		#region "методы"

		// Обновление данных
		public void UpdateData()
		{
			try
			{
				// при обновлении данных не из GUI потока - вызываем корректно
				if (this.InvokeRequired)
				{
					// BeginInvoke queues the rebuild on the GUI thread and returns at once, so the
					// grid is not yet updated when this method returns.
					DlgVoid dlg = new DlgVoid(InternalUpdateData);
					this.BeginInvoke(dlg);
				}
				else
				{
					InternalUpdateData();
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		// Деактивация панели
		public override void DestroyControl()
		{
			// The delegates created here compare equal to those added in InitControl (same target
			// and method), so these removals detach them.
			if (dataGridViewHomePositions != null)
			{
				dataGridViewHomePositions.DataError -=
					new DataGridViewDataErrorEventHandler(
					dataGridViewHomePositions_DataError);
				dataGridViewHomePositions.CellContentClick -=
					new DataGridViewCellEventHandler(
					dataGridViewHomePositions_CellContentClick);
				dataGridViewHomePositions.CellValueChanged -=
					new DataGridViewCellEventHandler(
					dataGridViewHomePositions_CellValueChanged);
			}
			// OnUpdate is removed only if it was attached, as _areMPwatched records.
			if (_Server != null && _Server.MachParams != null && _areMPwatched)
			{
				_Server.MachParams.OnUpdate -=
					new EventHandler(MachParams_OnUpdate);
			}
			if (_Server != null)
			{
				_Server.ChangeConnectState -=
					new OnChangeConnectState(_Server_ChangeConnectState);
			}
			_areMPwatched = false;
			base.DestroyControl();
		}

		protected void InternalUpdateData()
		{
			try
			{
				InternalSafeUpdateData();
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		// Очистка данных в таблице
		public void ClearData()
		{
			if (dataGridViewHomePositions == null)
			{
				return;
			}
			// Removing all columns and rows also drops every cell Tag, so UpdateDataOnly has
			// nothing to refresh until UpdateData rebuilds the layout.
			dataGridViewHomePositions.RowCount = 0;
			dataGridViewHomePositions.ColumnCount = 0;
		}

		public AbstractChannel ActiveChannel
		{
			get { return _activeChannel; }
			set
			{
				// Ignored while no server is attached, so a channel set before InitControl is not
				// kept.
				if (_Server == null)
				{
					return;
				}
				// Assigning the same channel again skips the full rebuild.
				if (this._activeChannel == value)
				{
					return;
				}
				this._activeChannel = value;
				UpdateData();
			}
		}

		// Внутренняя безопасная (без исключений) подпрограмма
		// обновления данных
		protected void InternalSafeUpdateData()
		{
            // A false result (offline, no grid, or a failure while building) leaves an empty grid.
            // A true result with no drives also leaves it empty, but the header is still updated.
            if (!UpdateData(_activeChannel))
            {
                ClearData();
                return;
            }

            if (_activeChannel != null)
            {
                this.HeaderText = "Установка домашних позиций (Канал " +
                    _activeChannel.Number + ")";
            }
            else
            {
                this.HeaderText = "Установка домашних позиций (нет активного канала)";
            }
            this.Invalidate();
		}

		// Обновление данных
		protected bool UpdateData(AbstractChannel actChannel)
		{
			if (dataGridViewHomePositions == null ||
				_Server == null || _Server.MachParams == null ||
				_Server.ConnectState != ConnectStates.Connected)
			{
				ClearData();
				return false;
			}

			// Отображаем только оси, связанные с активным каналом
			List<int> alDriveIndexes = null;

			try
			{
				alDriveIndexes = new List<int>();
				// Axes without a drive (DriveIndex below 0) get no column. Nothing removes
				// duplicates, so two axes on one drive give two columns.
				if (actChannel != null && actChannel.AxesList != null &&
					actChannel.AxesList.GetCount() > 0)
				{
					foreach (AbstractAxis oAxis in actChannel.AxesList)
					{
						if (oAxis != null && oAxis.DriveIndex >= 0)
						{
							alDriveIndexes.Add(oAxis.DriveIndex);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				ClearData();
				return false;
			}
			// Having no drives is not an error: the grid is emptied and true is returned, so the
			// header still names the channel.
			if (alDriveIndexes.Count <= 0)
			{
				ClearData();
				return true;
			}

			int DataHeight = 3; // Высота блока данных - ДП Ось, ДП Привод и Используется
			// The layout is rebuilt from scratch on every call, discarding the current cells.
			ClearData();

			// Добавляем столбцы
			int i = 0;
			DataGridViewTextBoxColumn oColumn = null;
			foreach (int j in alDriveIndexes)
			{
				try
				{
					oColumn = new DataGridViewTextBoxColumn();
					// The column Tag keeps the drive index, which InternalUpdateDataOnly reads
					// back to find the drive's parameters. The header is one-based, so drive index
					// 0 shows as column 1.
					oColumn.Tag = j;
					oColumn.HeaderText = (j + 1).ToString();
					dataGridViewHomePositions.Columns.Add(oColumn);
				}
				catch (Exception ex)
				{
					Logger.LogException(ex);
					return false;
				}
			}

			// Добавляем поля
			DataGridViewRow oRow = null;
			DataGridViewCell[] newCells = null;
			int rowIndex = 0;
			int driveIndex = 0;
			int iJ = 0;
			int p = alDriveIndexes.Count;
			string str = "";
			// Eight home positions, each a block of six rows: axis name, drive, used flag,
			// physical value, drive-units value and a blank spacer. With 3 drives that makes 48
			// rows of 3 cells.
			for (int hpIndex = 0; hpIndex < 8; hpIndex++)
			{
				try
				{
					str = (hpIndex + 1).ToString() + " ДП";
					oRow = new DataGridViewRow();
					// Rows start read-only; UpdateCellValue later sets ReadOnly for each cell.
					oRow.ReadOnly = true;
					oRow.HeaderCell.Value = str + " Ось";
					newCells = new DataGridViewCell[alDriveIndexes.Count];
					for (iJ = 0; iJ < p; iJ++)
					{
						driveIndex = alDriveIndexes[iJ];
						HomePositionsCellProp cellProp =
							new HomePositionsCellProp(
							HomePositionsTypeOfCell.AxParam, hpIndex, driveIndex);
						newCells[iJ] = new DataGridViewTextBoxCell();
						newCells[iJ].Tag = cellProp;
					}
					oRow.Cells.AddRange(newCells);
					rowIndex = dataGridViewHomePositions.Rows.Add(oRow);
					dataGridViewHomePositions.Rows[rowIndex].Height =
						dataGridViewHomePositions.RowTemplate.Height;

					// 2	
					oRow = new DataGridViewRow();
					oRow.ReadOnly = true;
					oRow.HeaderCell.Value = str + " Привод";
					newCells = new DataGridViewCell[alDriveIndexes.Count];
					for (iJ = 0; iJ < p; iJ++)
					{
						driveIndex = alDriveIndexes[iJ];
						HomePositionsCellProp cellProp =
							new HomePositionsCellProp(
							HomePositionsTypeOfCell.DriveParam, hpIndex, driveIndex);
						newCells[iJ] = new DataGridViewTextBoxCell();
						newCells[iJ].Tag = cellProp;
					}
					oRow.Cells.AddRange(newCells);
					rowIndex = dataGridViewHomePositions.Rows.Add(oRow);
					dataGridViewHomePositions.Rows[rowIndex].Height =
						dataGridViewHomePositions.RowTemplate.Height;

					// 3	
					oRow = new DataGridViewRow();
					oRow.ReadOnly = true;
					oRow.HeaderCell.Value = str + " Исп.";
					newCells = new DataGridViewCell[alDriveIndexes.Count];
					for (iJ = 0; iJ < p; iJ++)
					{
						driveIndex = alDriveIndexes[iJ];
						HomePositionsCellProp cellProp =
							new HomePositionsCellProp(
							HomePositionsTypeOfCell.HpUsed, hpIndex, driveIndex);
						// The used-flag row uses check box cells, whose clicks reach
						// CellContentClick.
						newCells[iJ] = new DataGridViewCheckBoxCell();
						newCells[iJ].Tag = cellProp;
					}
					oRow.Cells.AddRange(newCells);
					rowIndex = dataGridViewHomePositions.Rows.Add(oRow);
					dataGridViewHomePositions.Rows[rowIndex].Height =
						dataGridViewHomePositions.RowTemplate.Height;

					// 4	
					oRow = new DataGridViewRow();
					oRow.ReadOnly = true;
					oRow.HeaderCell.Value = str + " Физ.знач.";
					newCells = new DataGridViewCell[alDriveIndexes.Count];
					for (iJ = 0; iJ < p; iJ++)
					{
						driveIndex = alDriveIndexes[iJ];
						HomePositionsCellProp cellProp =
							new HomePositionsCellProp(
							HomePositionsTypeOfCell.HpPhysVal, hpIndex, driveIndex);
						newCells[iJ] = new DataGridViewTextBoxCell();
						newCells[iJ].Tag = cellProp;
					}
					oRow.Cells.AddRange(newCells);
					rowIndex = dataGridViewHomePositions.Rows.Add(oRow);
					dataGridViewHomePositions.Rows[rowIndex].Height =
						dataGridViewHomePositions.RowTemplate.Height;

					// 5	
					oRow = new DataGridViewRow();
					oRow.ReadOnly = true;
					oRow.HeaderCell.Value = str + " Дискр.";
					newCells = new DataGridViewCell[alDriveIndexes.Count];
					for (iJ = 0; iJ < p; iJ++)
					{
						driveIndex = alDriveIndexes[iJ];
						HomePositionsCellProp cellProp =
							new HomePositionsCellProp(
							HomePositionsTypeOfCell.HpDrvVal, hpIndex, driveIndex);
						newCells[iJ] = new DataGridViewTextBoxCell();
						newCells[iJ].Tag = cellProp;
					}
					oRow.Cells.AddRange(newCells);
					rowIndex = dataGridViewHomePositions.Rows.Add(oRow);
					dataGridViewHomePositions.Rows[rowIndex].Height =
						dataGridViewHomePositions.RowTemplate.Height;

					// 6	
					oRow = new DataGridViewRow();
					oRow.ReadOnly = true;
					oRow.HeaderCell.Value = "";
					newCells = new DataGridViewCell[alDriveIndexes.Count];
					for (iJ = 0; iJ < p; iJ++)
					{
						driveIndex = alDriveIndexes[iJ];
						HomePositionsCellProp cellProp =
							new HomePositionsCellProp(
							HomePositionsTypeOfCell.HpEmpty, hpIndex, driveIndex);
						newCells[iJ] = new DataGridViewTextBoxCell();
						newCells[iJ].Tag = cellProp;
					}
					oRow.Cells.AddRange(newCells);
					rowIndex = dataGridViewHomePositions.Rows.Add(oRow);
					dataGridViewHomePositions.Rows[rowIndex].Height =
						dataGridViewHomePositions.RowTemplate.Height;
				}
				catch (Exception ex)
				{
					// A failure in any block abandons the build with a partly filled grid and
					// returns false; InternalSafeUpdateData then clears the grid.
					Logger.LogException(ex);
					return false;
				}
			}
			// Row 0 and column 0 exist here: at least one drive column was added, and 48 rows
			// follow.
			dataGridViewHomePositions.CurrentCell =
				dataGridViewHomePositions.Rows[0].Cells[0];
			UpdateDataOnly();
			return true;
		}

		// Обновление данных в ячейках
		public void UpdateDataOnly()
		{
			try
			{
				InternalUpdateDataOnly();
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}

		public void InternalUpdateDataOnly()
		{
			// Holds true while connected; UpdateCellValue receives its negation as the read-only
			// flag, so cells are editable only over a live connection.
			bool disable_data = true;

			AbstractServer server = _Server;
			if (dataGridViewHomePositions == null || server == null ||
				server.MachParams == null)
			{
				return;
			}

			if (server.ConnectState != EvvaVo.ConnectStates.Connected)
			{
				disable_data = false;
			}

			int rowCount = dataGridViewHomePositions.RowCount;
			int h = 0;
			int columnCount = dataGridViewHomePositions.Columns.Count;
			int j = 0;
			DriveMachParam_t driveMach;
			int driveIndex = 0;
			AbstractAxis oAxis = null;
			// Returns without refreshing when the parameter array is missing or has fewer entries
			// than there are columns.
			if (server.MachParams.Data.DriveMachParam == null ||
				server.MachParams.Data.DriveMachParam.Length < columnCount)
			{
				return;
			}
			for (j = 0; j < columnCount; j++)
			{
				// The column Tag is the drive index set in UpdateData. The drive's axis_index then
				// finds the axis whose name fills the first row of each block.
				driveIndex = (int)(dataGridViewHomePositions.Columns[j].Tag);
				driveMach = server.MachParams.Data.DriveMachParam[driveIndex];

				if (server.AxesList != null && driveMach.axis_index >= 0)
				{
					oAxis = server.AxesList.GetAt(driveMach.axis_index);
				}
				else
				{
					oAxis = null;
				}

				// Перезаписываем все ячейки
				for (h = 0; h < rowCount; h++)
				{
					try
					{
						// Each cell is refreshed in its own try block, so one failing cell does
						// not stop the rest.
						UpdateCellValue(dataGridViewHomePositions[j, h], oAxis, !disable_data);
					}
					catch (Exception ex)
					{
						Logger.LogException(ex);
					}
				}
			}
			dataGridViewHomePositions.Invalidate();
		}

		// Заполнение ячейки таблицы
		public void UpdateCellValue(DataGridViewCell cell, AbstractAxis axis, bool disable_data)
		{
			// Expects _Server and its MachParams to be set; InternalUpdateDataOnly checks both
			// before calling. A true disable_data makes the cell read-only.
			AbstractServer server = _Server;
			if (cell == null || server.MachParams.DataHolder == null)
			{
				return;
			}

			HomePositionsCellProp cellProp = cell.Tag as HomePositionsCellProp;
			if (cellProp == null)
			{
				return;
			}

			int driveIndex = cellProp.driveIndex;
			int hpIndex = cellProp.hpIndex;
			object newValue = null;
			string s = "";

			// Drives with a nonzero MasterDrvNum are shown read-only, whatever the caller asked.
			if (server.MachParams.DataHolder.Drives[driveIndex].MasterDrvNum != 0)
			{
				disable_data = true;
			}
			switch (cellProp.typeOfCell)
			{
				case HomePositionsTypeOfCell.AxParam:
					{
						disable_data = true;
						if (axis != null)
						{
							s += axis.Name;
						}
						newValue = s;
					}
					break;
				case HomePositionsTypeOfCell.DriveParam:
					{
						disable_data = true;
						s += EnumUtilities.GetDevHandlerString(
							server.MachParams.DataHolder.Drives[driveIndex].DrvType);
						// A zero MasterDrvNum appends ", M"; otherwise the number is wrapped, so
						// MasterDrvNum 2 yields ", SL(2SL)".
						if (server.MachParams.DataHolder.Drives[driveIndex].MasterDrvNum == 0)
						{
							s += ", M";
						}
						else
						{
							s += ", SL(";
							s += server.MachParams.DataHolder.Drives[driveIndex].
								MasterDrvNum.ToString();
							s += "SL)";
						}
						newValue = s;
					}
					break;
				case HomePositionsTypeOfCell.HpUsed:
					{
						if (server.MachParams.DataHolder.Drives[driveIndex
							].HomePositions[
							hpIndex].Used == false)
						{
							newValue = false;
						}
						else
						{
							newValue = true;
						}
					} break;
				case HomePositionsTypeOfCell.HpPhysVal:
					{
						// The physical value is stored as three-decimal text, so the check below
						// compares text with text.
						newValue = server.MachParams.DataHolder.Drives[driveIndex
							].HomePositions[
							hpIndex].PhysPosition.ToString("F3"); ;
					} break;
				case HomePositionsTypeOfCell.HpDrvVal:
					{
						newValue = server.MachParams.DataHolder.Drives[driveIndex
							].HomePositions[
							hpIndex].Position.ToString();
					} break;
				case HomePositionsTypeOfCell.HpEmpty:
					{
						newValue = "";
						disable_data = true;
					} break;
				default:
					{
						return;
					}
			}

			// The value is written only when the shown text differs, so repeated refreshes leave
			// unchanged cells alone. _fillingCell makes CellValueChanged ignore this write, and
			// finally clears the flag even if the assignment throws.
			if (cell.Value == null || cell.FormattedValue == null ||
				cell.FormattedValue.ToString() != newValue.ToString())
			{
				_fillingCell = true;
				try
				{
					cell.Value = newValue;
				}
				finally
				{
					_fillingCell = false;
				}
			}
			if (disable_data)
			{
				if (!cell.ReadOnly)
				{
					cell.ReadOnly = true;
				}
			}
			else
			{
				if (cell.ReadOnly)
				{
					cell.ReadOnly = false;
				}
			}
			Color EnableBackColor;
			// Read-only cells get the control color, and editable ones the window color.
			if (cell.ReadOnly)
			{
				EnableBackColor = System.Drawing.SystemColors.Control;
			}
			else
			{
				EnableBackColor = System.Drawing.SystemColors.Window;
			}

			// Серым цветом закрашиваем все, что не используется
			if (cellProp.typeOfCell == HomePositionsTypeOfCell.HpDrvVal
				|| cellProp.typeOfCell == HomePositionsTypeOfCell.HpPhysVal
				|| cellProp.typeOfCell == HomePositionsTypeOfCell.HpUsed)
			{
				// In the value and flag rows, an unused home position is greyed even when
				// editable. Read-only still wins, so only cells that are both editable and used
				// get the window color.
				if (server.MachParams.DataHolder.Drives[driveIndex].HomePositions[
					hpIndex].Used == false)
				{
					EnableBackColor = System.Drawing.SystemColors.Control;
				}
				else
				{
					EnableBackColor = System.Drawing.SystemColors.Window;
				}
				if (cell.ReadOnly)
				{
					EnableBackColor = System.Drawing.SystemColors.Control;
				}
			}
			if (cell.Style.BackColor != EnableBackColor)
			{
				cell.Style.BackColor = EnableBackColor;
			}
		}

		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			base.UpdateInterfaceSettings(interfaceSettings);
			dataGridViewHomePositions.Font = interfaceSettings.LogFont;
			dataGridViewHomePositions.ForeColor = interfaceSettings.ControlForeColor;
			// Cell back colors set by UpdateCellValue override this DefaultCellStyle color, so it
			// shows only where no cell color has been set.
			dataGridViewHomePositions.DefaultCellStyle.BackColor =
				interfaceSettings.ControlBackColor;
			dataGridViewHomePositions.BackgroundColor =
				interfaceSettings.ControlBackColor;
			dataGridViewHomePositions.DefaultCellStyle.SelectionBackColor =
				interfaceSettings.SelectionBackColor;
			dataGridViewHomePositions.DefaultCellStyle.SelectionForeColor =
				interfaceSettings.SelectionForeColor;
			dataGridViewHomePositions.ColumnHeadersDefaultCellStyle.BackColor =
				interfaceSettings.HeaderBackColor;
			dataGridViewHomePositions.ColumnHeadersDefaultCellStyle.ForeColor =
				interfaceSettings.HeaderForeColor;
			dataGridViewHomePositions.RowHeadersDefaultCellStyle.BackColor =
				interfaceSettings.HeaderBackColor;
			dataGridViewHomePositions.RowHeadersDefaultCellStyle.ForeColor =
				interfaceSettings.HeaderForeColor;
		}

		public override void SendKeysToControl(string keys)
		{
			// SendKeys.Send goes to the focused control, so the grid is focused first.
			dataGridViewHomePositions.Focus();
			SendKeys.Send(keys);
		}
		#endregion
	}

	#region "helper classes"
	/// <summary>
	/// Tag on every grid cell that names its row kind, home-position index and drive index; the
	/// handlers and UpdateCellValue read all three from it. The constructor takes hpIndex before
	/// driveIndex.
	/// </summary>
	public class HomePositionsCellProp
	{
		public HomePositionsTypeOfCell typeOfCell;
		public int driveIndex = -1;
		public int hpIndex = -1;

		public HomePositionsCellProp(HomePositionsTypeOfCell typeOfCell, int hpIndex, int driveIndex)
		{
			this.typeOfCell = typeOfCell;
			this.driveIndex = driveIndex;
			this.hpIndex = hpIndex;
		}
	}
	#endregion
}
