/*
 * Shows a window of lines from the program that runs at the top stack level of the active channel
 * and highlights the line at the current file position. NcDataUpdate reads the file name, line
 * list and position under the GUI lock and sets _file_changed and _data_changed. GuiUpdate then
 * calls ChangeFile when the file changed and ChangePosition on every update. The grid is in
 * virtual mode: CellValueNeeded maps each grid row to a file line starting a few lines above the
 * current one, and CellPainting draws only the current line's text cell in selection colours. The
 * row count comes from the control's height, and the number column's width comes from the digit
 * count of the line count.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using EvvaVo;
using PcNcTerminalCommon;


namespace DravoTra
{
	/// <summary>
	/// Класс контрола отображения текущего места выполняемой программы
	/// </summary>
	public class LabProgramControl : BaseAppChanNcControl
	{
		#region Constant

		/// <summary>
		/// Added to the measured width of the line count; for example text 14 px wide gives a 24 px
		/// column.
		/// </summary>
		protected const int NumbersPadding = 10; // Границы по обе стороны поля номеров

		#endregion

		#region Variables

		/// <summary>
		/// Number of rows shown above the current line. With 2, the current line sits on the third
		/// row once it is at least two lines into the file.
		/// </summary>
		protected int _indent_of_FirstVisibleRow;

		protected int _row_count;
		protected FileLinesList _linesList;
		/// <summary>
		/// File position of the executing line; -1 means none is known, and ChangePosition then
		/// tries the stack.
		/// </summary>
		protected int _filepos;
		protected string _filename;
		protected AbstractChannelStackLevel _stackLevel;
		/// <summary>
		/// Set by NcDataUpdate and consumed (cleared) by GuiUpdate before it calls ChangeFile.
		/// </summary>
		protected bool _file_changed;
		/// <summary>
		/// Index into _linesList of the line holding _filepos; a negative value disables the
		/// highlight.
		/// </summary>
		protected int _curLineIndex;

		#endregion


		#region "Event Interface"

		/// <summary>
		/// Raised with the shown file name when the file changes, and with an empty name when a
		/// shown file is cleared. Exceptions thrown by handlers are swallowed.
		/// </summary>
		public delegate void OnChangeSelectedFile(object sender, ChangeSelectedFileEventArgs args);
		public event OnChangeSelectedFile ChangeSelectedFile;
		public class ChangeSelectedFileEventArgs : EventArgs
		{
			public string Filename;
			public ChangeSelectedFileEventArgs(string filename)
			{
				Filename = filename;
			}
		}

		#endregion

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;

		protected DataGridViewNumbersColumn Column_number;
		protected System.Windows.Forms.DataGridViewTextBoxColumn Column_position;
		protected System.Windows.Forms.DataGridViewTextBoxColumn Column_line;
		protected System.Windows.Forms.DataGridView dataGridView1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle cellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle cellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle cellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.Column_number = new DravoTra.DataGridViewNumbersColumn();
			this.Column_position = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Column_line = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.AllowUserToResizeColumns = false;
			this.dataGridView1.AllowUserToResizeRows = false;
			cellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			cellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.dataGridView1.AlternatingRowsDefaultCellStyle = cellStyle1;
			this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
			this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_number,
            this.Column_position,
            this.Column_line});
			this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView1.Location = new System.Drawing.Point(0, 0);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.RowTemplate.ReadOnly = true;
			this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dataGridView1.ShowCellErrors = false;
			this.dataGridView1.ShowCellToolTips = false;
			this.dataGridView1.ShowEditingIcon = false;
			this.dataGridView1.ShowRowErrors = false;
			this.dataGridView1.Size = new System.Drawing.Size(240, 291);
			this.dataGridView1.TabIndex = 0;
			this.dataGridView1.VirtualMode = true;
			this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
			this.dataGridView1.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView1_CellValueNeeded);
			this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
			// 
			// Column_number
			// 
			this.Column_number.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.Column_number.Frozen = true;
			cellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.Column_number.DefaultCellStyle = cellStyle2;
			this.Column_number.HeaderText = "№";
			this.Column_number.MinimumWidth = 20;
			this.Column_number.Name = "Column_number";
			this.Column_number.ReadOnly = true;
			this.Column_number.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column_number.Width = 24;
			// 
			// Column_position
			// 
			this.Column_position.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.Column_position.HeaderText = "Поз.";
			this.Column_position.Name = "Column_position";
			this.Column_position.ReadOnly = true;
			this.Column_position.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.Column_position.Width = 36;
			// 
			// Column_line
			// 
			this.Column_line.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			cellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.Column_line.DefaultCellStyle = cellStyle3;
			this.Column_line.HeaderText = "";
			this.Column_line.Name = "Column_line";
			this.Column_line.ReadOnly = true;
			this.Column_line.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// LabProgramControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.Controls.Add(this.dataGridView1);
			this.Name = "LabProgramControl";
			this.Size = new System.Drawing.Size(240, 291);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		public LabProgramControl()
			: base()
		{
			_indent_of_FirstVisibleRow = 2;
			_row_count = 0;
			_file_changed = false;
			_curLineIndex = 0;
			_stackLevel = null;
			_linesList = null;
			_filepos = -1;
			_filename = "";

			// The grid exists only after InitializeComponent, so the row allocation must follow
			// it.
			InitializeComponent();
			ReallocateControls();

			DataGridView.ColumnHeadersVisible = false;
			Column_position.Visible = false;

			return;
		} // LabProgramControl Constructor

		protected override void OnLoadControl()
		{
			// Repeats the constructor's hiding when the control is loaded.
			DataGridView.ColumnHeadersVisible = false;
			Column_position.Visible = false;

			return;
		} // OnLoadControl

		#region "Properties"

		// Visibility of numbers
		public bool ShowNumbers
		{
			set
			{
				if (value)
				{
					// The width is computed before the column is made visible, so it first appears
					// at the size its digits need.
					int lines_count = 0;

					if (_linesList != null)
						lines_count = _linesList.GetCount();

					SetNumbersColumnWidth(lines_count);
				}

				Column_number.Visible = value;
			}
			get
			{
				return Column_number.Visible;
			}
		} // ShowNumbers

		// File name (info)
		public string Filename
		{
			get
			{
				return _filename;
			}
		} // Filename


		public DataGridView DataGridView
		{
			get
			{
				return dataGridView1;
			}
		} // DataGridView

		public int RowHeigth
		{
			set
			{
				dataGridView1.RowTemplate.Height = value;
			} // RowHeigth.set


			get
			{
				return dataGridView1.RowTemplate.Height;

			} // RowHeigth.get
		} // RowHeigth

		// Indent of first line (row) in view
		public int FirstVisibleRowIndent
		{
			set
			{
				// Invalidate repaints the control; the grid rows use the new indent when they next
				// request values.
				_indent_of_FirstVisibleRow = value;
				Invalidate();

			} // FirstVisibleRowIndent.set

			get
			{
				return _indent_of_FirstVisibleRow;
			} // FirstVisibleRowIndent.get
		} // FirstVisibleRowIndent

		#endregion

		#region "Helpers"

		protected override void ReallocateControls()
		{
			dataGridView1.Rows.Clear();

			// _row_count keeps the number of fully fitting rows, and the grid gets two more rows
			// than that; for example 291 px at 22 px per row gives 13 and 15.
			_row_count = GetVisibleRowsCount();
			dataGridView1.RowCount = GetVisibleRowsCount() + 2;

			Invalidate();

		} // ReallocateControls

		protected virtual int GetVisibleRowsCount()
		{
			int avaliable_height = dataGridView1.Height;
			int single_row_height = dataGridView1.RowTemplate.MinimumHeight;

			// MinimumHeight is preferred and Height is the fallback. Integer division drops a
			// partly visible row, and returning 0 when both are non-positive avoids dividing by
			// zero.
			if (single_row_height <= 0)
				single_row_height = dataGridView1.RowTemplate.Height;

			if (single_row_height <= 0)
				return 0;

			return (avaliable_height / single_row_height);
		} // GetVisibleRowsCount()

		// Actions for clearing view
		protected virtual void ClearData()
		{
			Column_line.HeaderCell.Value = "";

			// Every cell is blanked and all file references are dropped. _curLineIndex set to -1
			// makes CellPainting use plain colours.
			for (int row = 0; row < dataGridView1.Rows.Count; ++row)
			{
				dataGridView1[Column_number.Index, row].Value = "";
				dataGridView1[Column_position.Index, row].Value = "";
				dataGridView1[Column_line.Index, row].Value = "";
			}
			dataGridView1.CurrentCell = null;

			_stackLevel = null;
			_linesList = null;
			_filepos = -1;

			// The old name is kept only to decide whether to raise the event; listeners then
			// receive the new empty name, once per clear.
			string tmp_file_name = _filename;
			_filename = "";
			_curLineIndex = -1;

			// Measures "0", so the number column shrinks to one digit plus padding.
			SetNumbersColumnWidth(0);

			try
			{
				if (!string.IsNullOrEmpty(tmp_file_name) && ChangeSelectedFile != null)
					ChangeSelectedFile(this, new ChangeSelectedFileEventArgs(_filename));
			}
			catch { }

			dataGridView1.Invalidate();
		} // ClearData()

		// Actions for changing file
		protected virtual void ChangeFile()
		{
			// Without a connected server, file manager and channel stack nothing can be shown, so
			// the view is cleared.
			if (_server == null || _server.NcFunctions == null ||
				_server.ConnectState != ConnectStates.Connected ||
				_server.FileManager == null || _activeChannel == null || _activeChannel.Stack == null)
			{
				ClearData();
				return;
			}

			// Событие получения имени файла
			try
			{
				// The event is raised for every file change, including a change to an empty name,
				// before that name is checked below.
				if (ChangeSelectedFile != null)
					ChangeSelectedFile(this, new ChangeSelectedFileEventArgs(_filename));
			}
			catch { }

			Column_line.HeaderCell.Value = _filename;
			if (string.IsNullOrEmpty(_filename))
			{
				ClearData();
				return;
			}

			if (_linesList == null || _linesList.GetCount() < 0)
			{
				ClearData();
				return;
			}

			// Если включено отображение нумеров - пересчитать его ширину
			if (ShowNumbers)
				SetNumbersColumnWidth(_linesList.GetCount());

		} // ChangeFile

		// Установить ширину колонки с номерами в зависимости от количества строк
		protected virtual void SetNumbersColumnWidth(int lines_count)
		{
			// Without settings the width is left unchanged.
			if (_ScreenManager == null || _ScreenManager.SettingsContainer == null)
				return;

			Font settings_font = _ScreenManager.SettingsContainer.InterfaceSettings.ControlNumbersFont;

			// A copy of the settings font is measured and disposed after use, so the shared
			// settings font is not disposed here.
			using (Font font = new Font(settings_font, settings_font.Style))
			{
				Size size = TextRenderer.MeasureText(lines_count.ToString(), font);

				Column_number.Width = size.Width + NumbersPadding;	// Граница по краям поля номеров
			}
		} // SetNumbersColumnWidth()

		// Change data according to new position
		protected virtual void ChangePosition()
		{
			if (_linesList == null || _linesList.GetCount() < 0)
			{
				ClearData();
				return;
			}

			// If the position is unknown, it is taken from the stack's top level, but only when
			// that level runs the file already shown.
			if (_filepos < 0 && _activeChannel.Stack != null)
			{
				AbstractChannelStackLevel stackLevel = _activeChannel.Stack.GetHighLevel();
				if (stackLevel != null && stackLevel.Filename == _filename)
					_filepos = stackLevel.Filepos;
			}

			// A negative index turns off only the highlight; the file and list are kept.
			_curLineIndex = _linesList.GetLineIndexForPosition(_filepos);
			// Both branches repaint the grid; only the highlight depends on the index.
			if (_curLineIndex < 0)
			{
				dataGridView1.Invalidate();
				return;
			}

			dataGridView1.Invalidate();

		} // ChangePosition

		#endregion

		#region Event Handlers
		private void dataGridView1_CellValueNeeded(object sender, System.Windows.Forms.DataGridViewCellValueEventArgs e)
		{
			try
			{
				// The row index is compared with the line count before any offset is applied.
				if (_linesList == null || e.RowIndex < 0 || e.RowIndex >= _linesList.GetCount())
				{
					e.Value = String.Empty;
					return;
				}

				int first_visible_line_index = _curLineIndex - _indent_of_FirstVisibleRow;
				if (first_visible_line_index < 0)
					first_visible_line_index = 0;

				// Rows at or past count − first are blank; with 12 lines and first 8, rows 0–3 are
				// filled and row 4 on is empty.
				int last_valid_line_index = _linesList.GetCount() - first_visible_line_index;
				int linenum = first_visible_line_index + e.RowIndex;

				if (e.RowIndex >= last_valid_line_index)
				{
					e.Value = String.Empty;
					return;
				}

				FileLineData fileLine = _linesList.GetAt(first_visible_line_index + e.RowIndex);
				if (fileLine == null)
				{
					e.Value = String.Empty;
					return;
				}

				if (e.ColumnIndex == Column_number.Index)
				{
					// Line numbers shown are 1-based.
					e.Value = (linenum + 1).ToString();
				}
				else if (e.ColumnIndex == Column_position.Index)
				{
					e.Value = fileLine.StartPosition.ToString();
				}
				else if (e.ColumnIndex == Column_line.Index)
				{
					// Trailing CR and LF are removed so that wrapping does not add an empty line.
					e.Value = fileLine.Line.TrimEnd(new char[] { '\r', '\n' });
				}
				else
				{
					e.Value = String.Empty;
				}

			}
			catch (NullReferenceException)
			{
				// A null somewhere in the line data turns into a blank cell instead of an
				// exception during painting.
				e.Value = String.Empty;
			}
		}

		private void dataGridView1_CellPainting(object sender, System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
		{
			// Without a file, position or current line, every cell is painted in the control's own
			// colours, and Handled suppresses the grid's default painting.
			if (_linesList == null || _filepos < 0 || e.RowIndex < 0 || _curLineIndex < 0 || e.RowIndex >= _linesList.GetCount())
			{
				e.CellStyle.BackColor = this.BackColor;
				e.CellStyle.ForeColor = this.ForeColor;

				e.PaintBackground(e.ClipBounds, true);
				e.PaintContent(e.ClipBounds);

				e.Handled = true;

				return;
			}

			int first_visible_line_index = _curLineIndex - _indent_of_FirstVisibleRow;
			if (first_visible_line_index < 0)
				first_visible_line_index = 0;

			// The highlighted row is current − first. Current 10 with indent 2 gives row 2;
			// current 1 gives first 0 and row 1.
			int first_visible_lineview_index = _curLineIndex - first_visible_line_index;
			if (first_visible_lineview_index < 0)
				first_visible_lineview_index = 0;

			if (e.RowIndex != first_visible_lineview_index || e.ColumnIndex != Column_line.Index)
			{
				e.CellStyle.BackColor = this.BackColor;
				e.CellStyle.ForeColor = this.ForeColor;

				e.PaintBackground(e.ClipBounds, true);
				e.PaintContent(e.ClipBounds);

				e.Handled = true;

				return;
			}

			// These selection colours come from UpdateInterfaceSettings.
			e.CellStyle.BackColor = e.CellStyle.SelectionBackColor;
			e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor;

			e.PaintBackground(e.ClipBounds, true);
			e.PaintContent(e.ClipBounds);

			e.Handled = true;
		}

		private void dataGridView1_SelectionChanged(object sender, System.EventArgs e)
		{
			if (dataGridView1.SelectedCells.Count <= 0)
				return;

			// Any selection is cancelled so that only the painted highlight marks a row.
			dataGridView1.SelectedCells[0].Selected = false;
		}

		#endregion

		#region "Update control"

		/// <summary>
		/// Обновление данных контрола на основе данных сервера.
		/// </summary>
		public override void NcDataUpdate()
		{
			if (_server == null || _server.NcFunctions == null ||
				_activeChannel == null || _activeChannel.Stack == null ||
				_server.ConnectState != ConnectStates.Connected)
			{
				// The reset runs only if something is still shown, so while disconnected the flags
				// are not raised on every cycle.
				if (!string.IsNullOrEmpty(_filename) || _linesList != null || _stackLevel != null)
				{
					LockGui();

					_filename = "";
					_linesList = null;
					_stackLevel = null;
					_file_changed = true;
					_data_changed = true;

					UnlockGui();
				}
				return;
			}

			FileLinesList linesList = null;
			int filepos = -1;
			string strFilename = "";

			// With no level, or a level without a program, the name is empty and the list null,
			// which ChangeFile turns into a clear.
			AbstractChannelStackLevel stackLevel = _activeChannel.Stack.GetHighLevel();
			if (stackLevel != null && stackLevel.Program != null)
			{
				linesList = stackLevel.LinesList;
				filepos = stackLevel.Filepos;
				strFilename = stackLevel.Filename;
			}

			LockGui();

			// A new file name takes priority: the list and level are replaced, and the position is
			// compared only while the name stays the same.
			if (_filename != strFilename)
			{
				_filename = strFilename;
				_linesList = linesList;
				_stackLevel = stackLevel;
				_file_changed = true;
				_data_changed = true;
			}
			else if (_filepos != filepos)
			{
				_filepos = filepos;
				_data_changed = true;
			}

			UnlockGui();
		}

		/// <summary>
		/// UI-only processing, which needs no exclusive access to data
		/// </summary>
		public override void GuiUpdate()
		{
			LockGui();

			_data_changed = false;

			if (_file_changed)
			{
				_file_changed = false;
				// ChangeFile runs before ChangePosition so that the position is mapped against the
				// current file's list.
				ChangeFile();
			}

			ChangePosition();

			UnlockGui();
		}

		#endregion

		#region Setting interface

		public override void UpdateInterfaceSettings(PcNcTerminalCommon.InterfaceSettings interfaceSettings)
		{
			base.UpdateInterfaceSettings(interfaceSettings);

			// Number cells use the same colours whether selected or not.
			Column_number.DefaultCellStyle.Font = interfaceSettings.ControlNumbersFont;
			Column_number.DefaultCellStyle.ForeColor = interfaceSettings.ControlNumbersForeColor;
			Column_number.DefaultCellStyle.BackColor = interfaceSettings.ControlNumbersBackColor;
			Column_number.DefaultCellStyle.SelectionForeColor = interfaceSettings.ControlNumbersForeColor;
			Column_number.DefaultCellStyle.SelectionBackColor = interfaceSettings.ControlNumbersBackColor;

			dataGridView1.DefaultCellStyle.SelectionForeColor = interfaceSettings.SelectionForeColor;
			dataGridView1.DefaultCellStyle.SelectionBackColor = interfaceSettings.SelectionBackColor;

			// ControlFont is assumed to be set by the base call above.
			dataGridView1.Font = ControlFont;
		}

		#endregion
	}
}
