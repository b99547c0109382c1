/*
 * Shows an NC program file in a virtual-mode grid and highlights the line a controller channel has
 * reached. A SafeCycleThread set to a 300 ms cycle runs NcDataUpdate, which reads channel data
 * from the server, picks the file position for the chosen input source and sets _file_changed and
 * _update_counter; when the file changes, it also looks up the program file. The timer-driven Tick
 * consumes those flags on the GUI side, rebuilding rows through ChangeFile and then scrolling
 * through ChangePosition. The semaphore serializes every access to the fields the two sides share.
 */
using EvvaVo;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace WinNcTestApp
{
	public class LabProgramControlDebugEx : LabProgramControlDebug
	{
		/// <summary>
		/// True while ChangeFile rebuilds the rows; Tick returns at once while it is set.
		/// </summary>
		protected bool _grid_updated;
		/// <summary>
		/// Set by NcDataUpdate when the channel, file index or stack level changes or a file lookup
		/// finishes; Tick clears it after ChangeFile.
		/// </summary>
		protected bool _file_changed;
		/// <summary>
		/// Grid row of the current line, or -1 for none; only this row's number cell gets the
		/// highlight.
		/// </summary>
		protected int _curLineIndex;
		protected System.Threading.Semaphore _guiSemaphore;
		protected SafeCycleThread _nc_upd_thread;

		public LabProgramControlDebugEx()
		{
			_curLineIndex = -1;
			_file = null;
			_file_changed = false;
			_grid_updated = false;

			// In virtual mode the grid stores no values: CellValueNeeded reads each cell from
			// _file.LinesList, so UpdateGrid only has to set RowCount.
			dataGridView1.VirtualMode = true;
			dataGridView1.SelectionMode = DataGridViewSelectionMode.CellSelect;
			dataGridView1.CellValueNeeded += new DataGridViewCellValueEventHandler(dataGridView1_CellValueNeeded);
			dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(dataGridView1_CellPainting);
			// User selection is undone at once, so the only visible highlight is the one
			// CellPainting draws.
			dataGridView1.SelectionChanged += new EventHandler(dataGridView1_SelectionChanged);
			dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
			dataGridView1.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;

			// Initial and maximum count of 1 make it a mutual-exclusion lock between the update
			// thread and Tick.
			_guiSemaphore = new System.Threading.Semaphore(1, 1);
			_nc_upd_thread = new SafeCycleThread(new ThreadStart(NcDataUpdate), Name);
			_nc_upd_thread.CycleTimeMs = 300;
		}

		protected override void Dispose(bool disposing)
		{
			// Nulling the field after stopping the thread makes a repeated Dispose skip this
			// block.
			if (disposing && _nc_upd_thread != null)
			{
				_nc_upd_thread.Stop();
				_nc_upd_thread.Destroy();
				_nc_upd_thread = null;
			}
			base.Dispose(disposing);
		}

		private void dataGridView1_SelectionChanged(object sender, EventArgs e)
		{
			if (dataGridView1.SelectedCells.Count <= 0)
				return;

			dataGridView1.SelectedCells[0].Selected = false;
		}

		/// <summary>
		/// Because _filepos becomes null, the next NcDataUpdate creates a new position and flags a
		/// file change, so a cleared view reloads itself.
		/// </summary>
		protected override void ClearData()
		{
			// Очищаем данные грида программы
			dataGridView1.Rows.Clear();
			Column_line.HeaderCell.Value = "";
			dataGridView1.CurrentCell = null;

			dataGridView1.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));

			_filepos = null;
			_filename = "";
			_file = null;
			_curLineIndex = -1;
		}

		protected override void ViewContextMenu(Point pt, AbstractProgramFile file)
		{
 			ViewContextMenuBase(pt, file);
		}

		// Отрисовка ячейки
		private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// Only the number cell of the current line, inside the file's line count, is painted
			// here; all other cells keep default painting.
			if ( ! FileHasLines(_file) ||
				_filepos == null ||
				e.ColumnIndex != Column_number.Index ||
				e.RowIndex < 0 || _curLineIndex < 0 ||
				e.RowIndex != _curLineIndex || e.RowIndex >= _file.LinesList.GetCount() )
			{
				e.Handled = false;
				return;
			}
			// The selection background marks the current line while real selection stays
			// suppressed.
			e.CellStyle.BackColor = e.CellStyle.SelectionBackColor;
			e.PaintBackground(e.ClipBounds, true);
			e.PaintContent(e.ClipBounds);
			e.Handled = true;
		}

		private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			if ( ! FileHasLines(_file) ||
				e.RowIndex < 0 || e.RowIndex >= _file.LinesList.GetCount() )
			{
				e.Value = string.Empty;
				return;
			}
			if(e.ColumnIndex == Column_number.Index)
			{
				// Row numbers are 1-based: row 0 shows "1". This column needs no line data.
				e.Value = (e.RowIndex + 1).ToString();
				return;
			}

			FileLineData fl = _file.LinesList.GetAt(e.RowIndex);
			if(fl == null)
			{
				e.Value = string.Empty;
				return;
			}

			if(e.ColumnIndex == Column_position.Index)
			{
				e.Value = fl.StartPosition.ToString();
				return;
			}
			if(e.ColumnIndex == Column_line.Index)
			{
				// Trailing CR/LF is dropped so the text does not carry line breaks into the
				// wrapping cell.
				e.Value = fl.Line.TrimEnd(new char[] { '\r', '\n' });
				return;
			}
			e.Value = string.Empty;
		}

		// Обновление данных по таймеру
		protected override void Tick()
		{
			if (_grid_updated || !Active)
				return;

			// Останавливаем таймер
			timer1.Stop();
			// The timer is stopped before waiting so no further tick fires while this one blocks
			// on the semaphore or rebuilds the grid.
			if (_guiSemaphore != null)
				_guiSemaphore.WaitOne();
			try
			{

				// The file is handled before the position so ChangePosition searches the new file
				// and its row count.
				if (_file_changed)
				{
					ChangeFile();
					_file_changed = false;
				}
				if (_update_counter > 0)
				{
					ChangePosition();
					_update_counter = 0;
				}
			}
			catch
			{
			}
			// The empty catch means this release is reached even when ChangeFile or ChangePosition
			// throws.
			if (_guiSemaphore != null)
				_guiSemaphore.Release();
			//Запускаем таймер
			timer1.Start();
		}

		protected virtual void NcDataUpdate()
		{
			if (!IsControlVisible)
				return;

			if (_Server == null || _Server.NcFunctions == null || _activeChannel == null ||
				_Server.ConnectState != ConnectStates.Connected)
				return;

			NC_Channel_Info_Data_t chan_data = null;
			NcInfoChanData ncchan_data = null;
			// Channel numbers are 1-based here: channel 1 reads entry 0.
			if (_Server.NcFunctions.GetNcInfoChanData(out ncchan_data) != ErrorCodes.NoError)
				ncchan_data = null;
			else
				chan_data = ncchan_data.GetAt(_activeChannel.Number - 1);

			if (chan_data == null)
				return;

			if (_guiSemaphore != null)
				_guiSemaphore.WaitOne();
			_infoChanData = ncchan_data;
			_сhannel_Info_Data = chan_data;
			// First data after construction or ClearData: a fresh position forces a file reload.
			if (_filepos == null)
			{
				_filepos = new ChannelFilepos();
				_file_changed = true;
				_update_counter++;
			}

			NC_Channel_Filepos_t cur_filepos;
			switch (_inputSource)
			{
			case InputSource.Preprocessor:
				cur_filepos = _сhannel_Info_Data.PreprocFilepos;
				break;
			case InputSource.Translator:
				cur_filepos = _сhannel_Info_Data.TransFilepos;
				break;
			case InputSource.DriverInput:
				cur_filepos = _сhannel_Info_Data.DrvInFilepos;
				break;
			case InputSource.DriverOutput:
				cur_filepos = _сhannel_Info_Data.DrvOutFilepos;
				break;
			default:
				cur_filepos = new NC_Channel_Filepos_t();
				break;
			}

			// A different channel, file index or stack level counts as a new file, not just a new
			// position.
			if (_filepos.ChannelNumber != _activeChannel.Number ||
				_filepos.FileIndex != cur_filepos.FileIndex ||
				_filepos.StackLevel != cur_filepos.StackLevel)
			{
				_file_changed = true;
				_update_counter++;
			}

			// Tick only tests _update_counter above zero and resets it to 0, so several increments
			// between ticks cause one scroll.
			if (_filepos.SetData(_activeChannel.Number, cur_filepos))
			{
				_update_counter++;
			}
			// Released before the file lookup below, so the server calls do not hold up Tick. The
			// lookup uses the position taken here, as Tick may clear the field meanwhile.
			bool file_changed = _file_changed;
			ChannelFilepos filepos = _filepos;
			if (_guiSemaphore != null)
				_guiSemaphore.Release();

			if (file_changed)
			{
				string filename = "";
				AbstractProgramFile file = null;
				// On an error the filename stays empty and the file null, so the next ChangeFile
				// clears the view.
				if(_Server.NcFunctions.GetProgramFilename(filepos.ChannelNumber, (int)filepos.FileIndex, out filename) == ErrorCodes.NoError)
				{
					file = _Server.FileManager.FindProgramFile(filename);
				}
				if (_guiSemaphore != null)
					_guiSemaphore.WaitOne();
				_file = file;
				_filename = filename;
				// A Tick run since the release showed the previous file, so the next one shows this one.
				_file_changed = true;
				_update_counter++;
				if (_guiSemaphore != null)
					_guiSemaphore.Release();
			}
		}

		// Изменение файла
		protected virtual void ChangeFile()
		{
			// Any missing connection piece, input source, channel or position, or a negative stack
			// level, clears the view.
			if (_Server == null || _Server.Session == null || _Server.NcFunctions == null ||
				_Server.ConnectState != ConnectStates.Connected || _Server.FileManager == null ||
				_inputSource == InputSource.None || _activeChannel == null ||
				_filepos == null || _filepos.StackLevel < 0)
			{
				ClearData();
				return;
			}

			if (String.IsNullOrEmpty(_filename))
			{
				ClearData();
				return;
			}

			if (!FileHasLines(_file))
			{
				ClearData();
				return;
			}

			string str = "";
			str += _filename;
			Column_line.HeaderCell.Value = str;
			_grid_updated = true;
			try
			{
				UpdateGrid(_file.LinesList.GetCount());
			}
			catch
			{
			}
			_grid_updated = false;
		}

		protected virtual void UpdateGrid(int rows_count)
		{
			try
			{
				// Resetting RowCount makes the grid request each row's values again through
				// CellValueNeeded.
				dataGridView1.Enabled = false;
				dataGridView1.Rows.Clear();
				dataGridView1.RowCount = rows_count;
				dataGridView1.Enabled = true;
			}
			catch
			{
			}
		}

		// Обновить отображаемую позицию в программе
		protected virtual void ChangePosition()
		{
			if (!FileHasLines(_file))
			{
				ClearData();
				return;
			}

			// A position that maps to no valid row, including an index beyond the grid's rows,
			// clears the whole view.
			_curLineIndex = _file.LinesList.GetLineIndexForPosition((int)_filepos.Filepos);
			if (_curLineIndex < 0 || _curLineIndex >= dataGridView1.Rows.Count)
			{
				ClearData();
				return;
			}
			// Keeps _indent_of_FirstVisibleRow rows above the current line: line index 50 with
			// indent 5 scrolls to row 45; index 3 clamps to 0.
			int firstrow = _curLineIndex - _indent_of_FirstVisibleRow;
			if (firstrow < 0)
				firstrow = 0;
			dataGridView1.FirstDisplayedScrollingRowIndex = firstrow;
			dataGridView1.Invalidate();
		}

		/// <summary>
		/// Fills the info as far as the data allows and returns it partly filled for a negative
		/// row, a missing position or file lines, or an exception; line_num is 1-based and filepos
		/// is the row's start from LinesList.
		/// </summary>
		protected override ChannelFileposInfo GetChannelFileposInfo(int colIndex, int rowIndex)
		{
			ChannelFileposInfo cfi = new ChannelFileposInfo();
			if (_activeChannel != null)
				cfi.chanNum = _activeChannel.Number; 
			cfi.file = _file;
			if (rowIndex < 0)
				return cfi;
			try
			{
				if (_filepos == null)
					return cfi;
				cfi.stack_level = _filepos.StackLevel;
				cfi.file_index = _filepos.FileIndex;
				if (cfi.file.LinesList == null)
					return cfi;
				cfi.line_num = rowIndex + 1;
				cfi.filepos = cfi.file.LinesList.GetLinePositionForIndex(rowIndex);
				return cfi;
			}
			catch
			{
				return cfi;
			}
		}
	}
}
