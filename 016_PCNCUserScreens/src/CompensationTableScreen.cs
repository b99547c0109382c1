/*
 * Shows the compensation tables held by _server.Compensations: the upper grid lists one row per
 * table and the lower grid lists the measure points of the selected one. OnShowUserScreen pulls
 * all tables from the kernel and rebuilds both grids through UpdateView, which ends in
 * UpdateDataGrid. Selecting a row sets m_nActiveTableIndex, which picks the table shown below and
 * enables the buttons that act on one table. Side-panel buttons and value-cell edits change the
 * table objects in memory and set m_bChanged. OnBeforeExit then offers to send those changes to
 * the kernel, while the F-panel buttons apply, load, save, reload or delete tables.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PcNcTerminalCommon;
using EvvaVo;

namespace PCNCUserScreens
{
	public partial class CompensationTableScreen : BaseUserScreen
	{
		/// <summary>
		/// Row of the selected table in dataGridTables, also passed as the table index to GetTable,
		/// SaveTableToText and DeleteTable; -1 means no selection.
		/// </summary>
		private int m_nActiveTableIndex = -1;
		/// <summary>
		/// Set by any in-memory edit, load or delete, and cleared after a successful send to or
		/// load from the kernel; OnBeforeExit asks about sending only while it is true.
		/// </summary>
		private bool m_bChanged;
		private AbstractServer _server;
		/// <summary>
		/// While true, OnShowUserScreen returns at once, so tables edited in memory are not
		/// overwritten by a kernel reload during F-panel handling or cell editing.
		/// </summary>
		private bool m_bLockUpload;

		public CompensationTableScreen() : base()
		{
			InitializeComponent();
			m_bChanged = false;
		}

		/// <summary>
		/// Keeps the server for every later Compensations and AxesList call, after emptying
		/// _ChildControls and before the base initialisation runs.
		/// </summary>
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			_ChildControls.Clear();

			_server = server;

			return base.InitControl(server, activate);
		}

		public override void DestroyControl()
		{

		}

		/// <summary>
		/// Buttons that act on one table (text export, delete, activation, axis +/-) are enabled
		/// only while a row is selected; the last F-panel button is found through Buttons.Length -
		/// 1.
		/// </summary>
		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);

			if (fPanel != null)
			{
				fPanel.Buttons[0].ButtonText = "Применить";
				fPanel.Buttons[1].ButtonText = "Загрузить...";
				fPanel.Buttons[2].ButtonText = "Сохранить...";
				fPanel.Buttons[3].ButtonText = "Сохранить в текст. файл...";
				fPanel.Buttons[3].ButtonEnabled = m_nActiveTableIndex >= 0;
				fPanel.Buttons[5].ButtonText = "Загрузить из станка";
				fPanel.Buttons[6].ButtonText = "Удалить таблицу";
				fPanel.Buttons[6].ButtonEnabled = m_nActiveTableIndex >= 0;
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
			}

			if (sPanel != null)
			{
				sPanel.Buttons[0].ButtonText = "Активация таблицы";
				sPanel.Buttons[0].ButtonEnabled = m_nActiveTableIndex >= 0;
				sPanel.Buttons[1].ButtonText = "Ось +";
				sPanel.Buttons[1].ButtonEnabled = m_nActiveTableIndex >= 0;
				sPanel.Buttons[2].ButtonText = "Ось -";
				sPanel.Buttons[2].ButtonEnabled = m_nActiveTableIndex >= 0;
			}
		}

		/// <summary>
		/// Button 0 toggles the selected table's activity; buttons 1 and 2 step its first axis
		/// number up or down, and only the affected cell is rewritten instead of the whole grid
		/// being rebuilt.
		/// </summary>
		public override void OnSPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
				case 0:
					if (m_nActiveTableIndex >= 0)
					{
						CompensationTable curTable = _server.Compensations.GetTable(m_nActiveTableIndex);
						if (curTable == null)
						{
							PCNCMessageBox.Show("Не удалось изменить активацию таблицы. Таблица не найдена");
							break;
						}
						// Any nonzero value counts as active, so it becomes 0, and 0 becomes 1.
						curTable.header.active = (byte)(curTable.header.active == 0 ? 1 : 0);
						dataGridTables.Rows[m_nActiveTableIndex].Cells["tableActive"].Value = curTable.header.active != 0 ? "Активна" : "Неактивна";
						m_bChanged = true;
					}
					break;
				case 1:
					if (m_nActiveTableIndex >= 0)
					{
						CompensationTable curTable = _server.Compensations.GetTable(m_nActiveTableIndex);
						if (curTable == null)
						{
							PCNCMessageBox.Show("Не удалось изменить целевую ось таблицы. Таблица не найдена");
							break;
						}
						// The axis number stays within 1..32; at 32 a press of "+" changes nothing
						// and does not set m_bChanged.
						if (curTable.header.ax_num1 < 32)
						{
							curTable.header.ax_num1++;
							DataGridViewRow row = dataGridTables.Rows[m_nActiveTableIndex];
							// ax_num1 is 1-based and AxesList is indexed from 0, so axis 3 is
							// looked up as GetAt(2); an unknown axis is shown with placeholder
							// text.
							AbstractAxis ax = _server.AxesList.GetAt(curTable.header.ax_num1 - 1);
							string strAxis = ax != null ? ax.Name : "неизв. ось";
							row.Cells["tableAxis"].Value = curTable.header.ax_num1 + " (" + strAxis + ")";
							m_bChanged = true;
						}
					}
					break;
				case 2:
					if (m_nActiveTableIndex >= 0)
					{
						CompensationTable curTable = _server.Compensations.GetTable(m_nActiveTableIndex);
						if (curTable == null)
						{
							PCNCMessageBox.Show("Не удалось изменить целевую ось таблицы. Таблица не найдена");
							break;
						}
						// The lower bound of 1 keeps the GetAt index from going below 0.
						if (curTable.header.ax_num1 > 1)
						{
							curTable.header.ax_num1--;
							DataGridViewRow row = dataGridTables.Rows[m_nActiveTableIndex];
							AbstractAxis ax = _server.AxesList.GetAt(curTable.header.ax_num1 - 1);
							string strAxis = ax != null ? ax.Name : "неизв. ось";
							row.Cells["tableAxis"].Value = curTable.header.ax_num1 + " (" + strAxis + ")";
							m_bChanged = true;
						}
					}
					break;
			}
		}

		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			m_bLockUpload = true;
			switch (button.Index)
			{
				case 0:
					// After a failed send m_bChanged stays set, so OnBeforeExit will ask again.
					if (PCNCMessageBox.Show("Текущий набор таблиц в станке будет заменен. Продолжить?", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						if (_server.Compensations.SendAllToKernel() != ErrorCodes.NoError)
						{
							PCNCMessageBox.Show("Не удалось отправить таблицы на станок. В связи с возможностью потери информации рекомендуется сохранить таблицы в файл");
						}
						else
						{
							m_bChanged = false;
						}
					}
					break;
				case 1:
					using (OpenFileDialog dlg = new OpenFileDialog())
					{
						dlg.Filter = "Текстовые файлы таблиц компенсаций (*.cmpn_txt)|*.cmpn_txt|" +
							"Файлы измерений Renishaw (*.rtl)|*.rtl|" +
							"Бинарные файлы таблиц компенсаций (*.cmpn_bin)|*.cmpn_bin";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							// FilterIndex is 1-based and follows the order of the filter strings:
							// 1 is text, 2 is the .rtl file, anything else is binary.
							if (dlg.FilterIndex == 1)
							{
								if (_server.Compensations.LoadTableFromText(dlg.FileName) != ErrorCodes.NoError)
								{
									PCNCMessageBox.Show("Ошибка при загрузке таблицы. Файл имеет неправильный формат или содежит неполные данные о таблице");
									break;
								}
							}
							else if (dlg.FilterIndex == 2)
							{
								if (_server.Compensations.LoadTableFromRtl(dlg.FileName) != ErrorCodes.NoError)
								{
									PCNCMessageBox.Show("Ошибка при загрузке таблицы. Файл имеет неправильный формат или содежит неполные данные для таблицы");
									break;
								}
							}
							else
							{
								if (_server.Compensations.LoadFromBinary(dlg.FileName) != ErrorCodes.NoError)
								{
									PCNCMessageBox.Show("Ошибка при загрузке таблиц: неверный формат файла");
									break;
								}
							}
						}
					}
					// Reached after a successful load and also when the dialog is cancelled; a
					// failed load leaves through the break above without refreshing.
					m_bChanged = true;
					UpdateView();
					break;
				case 2:
					var dlg2 = new SaveFileDialog();
					dlg2.Filter = "Бинарные файлы таблиц компенсаций (*.cmpn_bin)|*.cmpn_bin";
					if (dlg2.ShowDialog() == DialogResult.OK)
					{
						if (_server.Compensations.SaveToBinary(dlg2.FileName) != ErrorCodes.NoError)
						{
							PCNCMessageBox.Show("Не удалось сохранить таблицы в файл");
						}
					}
					break;
				case 3:
					using (SaveFileDialog dlg = new SaveFileDialog())
					{
						dlg.Filter = "Текстовые файлы (*.cmpn_txt)|*.cmpn_txt";
						if (dlg.ShowDialog() == DialogResult.OK)
						{
							// Only the selected table is written; this button is enabled only
							// while m_nActiveTableIndex is 0 or more.
							if (_server.Compensations.SaveTableToText(m_nActiveTableIndex, dlg.FileName) != ErrorCodes.NoError)
							{
								PCNCMessageBox.Show("Ошибка при сохранении таблицы");
							}
						}
					}
					break;
				case 5:
					// The view is rebuilt whether or not the reload succeeded, and m_bChanged is
					// cleared only on success.
					if (_server.Compensations.GetAllFromKernel() == ErrorCodes.NoError)
					{
						m_bChanged = false;
					}
					else
					{
						PCNCMessageBox.Show("Не удалось загрузить таблицы из станка");
					}
					UpdateView();
					break;
				case 6:
					if (PCNCMessageBox.Show("Выбранная таблица будет удалена. Продолжить?", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						// Removes the selected table by index; on success the grids are rebuilt
						// from the remaining tables.
						if (_server.Compensations.DeleteTable(m_nActiveTableIndex) != ErrorCodes.NoError)
						{
							PCNCMessageBox.Show("Не удалось удалить таблицу");
						}
						else
						{
							m_bChanged = true;
							UpdateView();
						}
					}
					break;

			}
			m_bLockUpload = false;
		}

		/// <summary>
		/// Reloads all tables from the kernel each time the screen is shown, unless a handler holds
		/// m_bLockUpload; m_bChanged is cleared even if that load failed.
		/// </summary>
		public override void OnShowUserScreen()
		{
			if (m_bLockUpload)
				return;
			if (_server.Compensations.GetAllFromKernel() != ErrorCodes.NoError)
			{
				PCNCMessageBox.Show("Не удалось загрузить таблицы из станка");
			}
			UpdateView();
			m_bChanged = false;
		}

		/// <summary>
		/// Returns false only when the user agrees to send and the send fails, so the screen stays
		/// open; answering No, or having no changes, returns true without sending.
		/// </summary>
		public override bool OnBeforeExit()
		{
			if (m_bChanged)
			{
				if (PCNCMessageBox.Show("Применить внесенные изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					if (_server.Compensations.SendAllToKernel() != ErrorCodes.NoError)
					{
						PCNCMessageBox.Show("Не удалось отправить таблицы на станок. В связи с возможностью потери информации рекомендуется сохранить таблицы в файл");
						return false;
					}
					
				}
			}
			return true;
		}

		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			base.UpdateInterfaceSettings(interfaceSettings);

			TerminalUtilities.SetDataGridViewInterfaceSettings(dataGridTables, interfaceSettings);
			TerminalUtilities.SetDataGridViewInterfaceSettings(dataGridValues, interfaceSettings);

			label1.ForeColor = interfaceSettings.HeaderForeColor;
			label1.BackColor = interfaceSettings.HeaderBackColor;
			label1.Font = interfaceSettings.HeaderFont;
			label2.ForeColor = interfaceSettings.HeaderForeColor;
			label2.BackColor = interfaceSettings.HeaderBackColor;
			label2.Font = interfaceSettings.HeaderFont;
		}

		/// <summary>
		/// Rebuilds the table list from scratch, skipping tables that GetTable returns as null,
		/// then refreshes the value grid for the current m_nActiveTableIndex.
		/// </summary>
		public void UpdateView()
		{
			int count = _server.Compensations.GetTableCount();
			dataGridTables.Rows.Clear();

			for (int i = 0; i < count; ++i)
			{
				CompensationTable curTable = _server.Compensations.GetTable(i);
				if (curTable == null)
					continue;
				int row = dataGridTables.Rows.Add();

				DataGridViewRow dataRow = dataGridTables.Rows[row];

				string strType = "";

				// A type not listed here leaves the type cell empty.
				switch (curTable.header.type)
				{
					case CompensationTableType.COMPENS_TABLE_LSEC:
						strType = "Осевая компенсация";
						break;
					case CompensationTableType.COMPENS_TABLE_CCOMP:
						strType = "Перекрестная компенсация";
						break;
					case CompensationTableType.COMPENS_TABLE_TEMP:
						strType = "Температурная компенсация";
						break;
					case CompensationTableType.COMPENS_TABLE_TOOLLEN:
						strType = "Компенсация вылета инструмента";
						break;
				}

				dataRow.Cells["tableType"].Value = strType;
				// A cross compensation table shows both axes as "from --> to"; every other type
				// shows only ax_num1.
				if (curTable.header.type == CompensationTableType.COMPENS_TABLE_CCOMP)
				{
					AbstractAxis ax1 = _server.AxesList.GetAt(curTable.header.ax_num1 - 1);
					string strAxis1 = ax1 != null ? ax1.Name : "неизв. ось";
					AbstractAxis ax2 = _server.AxesList.GetAt(curTable.header.ax_num2 - 1);
					string strAxis2 = ax2 != null ? ax2.Name : "неизв. ось";
					dataRow.Cells["tableAxis"].Value = curTable.header.ax_num1+ " (" + strAxis1 + ") --> " + curTable.header.ax_num2 + " (" + strAxis2 + ")";
				}
				else
				{
					AbstractAxis ax1 = _server.AxesList.GetAt(curTable.header.ax_num1 - 1);
					string strAxis1 = ax1 != null ? ax1.Name : "неизв. ось";
					dataRow.Cells["tableAxis"].Value = curTable.header.ax_num1 +" (" + strAxis1 + ")";
				}
				
				// Only the first element of start_point and increment is shown, and UpdateDataGrid
				// uses the same elements to derive point positions.
				dataRow.Cells["tableStart"].Value = curTable.header.start_point[0].ToString();
				dataRow.Cells["tableIncrement"].Value = curTable.header.increment[0].ToString();
				dataRow.Cells["tableActive"].Value = curTable.header.active != 0 ? "Активна" : "Неактивна";
			}

			UpdateDataGrid();
		}

		/// <summary>
		/// Adds one row per measure_data element in order, so a row index equals the element index
		/// that dataGridValues_CellEndEdit writes back to.
		/// </summary>
		public void UpdateDataGrid()
		{
			
			dataGridValues.Rows.Clear();

			if (m_nActiveTableIndex < 0)
			{
				return;
			}

			CompensationTable curTable = _server.Compensations.GetTable(m_nActiveTableIndex);

			if (curTable != null)
			{
				for (int i = 0; i < curTable.measure_data.Length; ++i)
				{
					int row = dataGridValues.Rows.Add();
					DataGridViewRow dataRow = dataGridValues.Rows[row];

					// The position is derived, not stored: with start 0 and increment 10, rows 0,
					// 1 and 2 show 0, 10 and 20.
					dataRow.Cells["valuePosition"].Value = curTable.header.start_point[0] + i * curTable.header.increment[0];
					dataRow.Cells["valueValue1"].Value = curTable.measure_data[i].v1;
					dataRow.Cells["valueValue2"].Value = curTable.measure_data[i].v2;
				}
			} 
		}

		private void dataGridTables_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			e.CellStyle.BackColor = Color.LightGray;
		}

		/// <summary>
		/// Column 0 is the read-only position column and gets the gray background that the table
		/// grid gives to every cell.
		/// </summary>
		private void dataGridValues_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			if (e.ColumnIndex == 0)
			{
				e.CellStyle.BackColor = Color.LightGray;
			}
		}

		private void dataGridTables_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			
		}

		/// <summary>
		/// With FullRowSelect, the first selected cell's RowIndex is the selected row; the value
		/// grid is rebuilt only when that row differs from the previous one, and an empty selection
		/// resets the index to -1.
		/// </summary>
		private void dataGridTables_SelectionChanged(object sender, EventArgs e)
		{
			DataGridViewSelectedCellCollection sel = dataGridTables.SelectedCells;
			if (sel.Count > 0)
			{
				int oldIndex = m_nActiveTableIndex;
				m_nActiveTableIndex = sel[0].RowIndex;
				if (oldIndex != m_nActiveTableIndex)
				{
					UpdateDataGrid();
				}
			}
			else
			{
				m_nActiveTableIndex = -1;
				UpdateDataGrid();
			}
			// Refreshes the panels so that single-table buttons follow the new selection.
			base.UpdatePanels();
		}

		private void dataGridValues_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			
		}

		private void dataGridValues_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			
		}

		private void dataGridValues_CellValidated(object sender, DataGridViewCellEventArgs e)
		{
			
		}

		/// <summary>
		/// Parses the edited text with double.TryParse, which uses the current culture's number
		/// format; on failure the cell is restored from measure_data, and on success the number is
		/// stored in the table.
		/// </summary>
		private void dataGridValues_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			m_bLockUpload = true;
			double val;
			bool success = double.TryParse(dataGridValues.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString(), out val);
			CompensationTable curTable = _server.Compensations.GetTable(m_nActiveTableIndex);
			if (!success)
			{
				PCNCMessageBox.Show("Указано неверное значение");
				if (curTable != null)
				{
					// Column 1 maps to v1; any other editable column, which here can only be
					// column 2, maps to v2.
					if (e.ColumnIndex == 1)
					{
						dataGridValues.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = curTable.measure_data[e.RowIndex].v1;
					} else
					{
						dataGridValues.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = curTable.measure_data[e.RowIndex].v2;
					}
				}
			}
			else
			{
				if (curTable != null)
				{
					if (e.ColumnIndex == 1)
					{
						curTable.measure_data[e.RowIndex].v1 = val;
					} else
					{
						curTable.measure_data[e.RowIndex].v2 = val;
					}
					m_bChanged = true;
				}
			}
			// Cleared only after the edit has been written into the table in memory.
			m_bLockUpload = false;
		}
	}
}
