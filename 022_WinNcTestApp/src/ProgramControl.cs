/*
 * Shows the lines of the program file at the channel stack level returned by GetHighLevel, in a
 * read-only virtual-mode grid, and marks the number cell of the line that holds the current file
 * position. NcDataUpdate reads the active channel's stack under LockGui and only sets the
 * _file_changed and _data_changed flags. GuiUpdate then applies them: ChangeFile reloads the
 * header and raises ChangeSelectedFile, and ChangePosition adds rows and scrolls. The grid stores
 * no text; CellValueNeeded reads each cell from _linesList when it is drawn. A right click builds
 * a context menu whose items carry a position snapshot, and StripItemClicked turns the chosen item
 * into a clipboard copy or a search request to the server.
 */
using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class ProgramControl : AbstractNcChanControl
    {
        /// <summary>
        /// Signature for ChangeSelectedFile handlers; the file name comes in the event args.
        /// </summary>
        public delegate void OnChangeSelectedFile(object sender, ChangeSelectedFileEventArgs args);

        /// <summary>
        /// Raised by ChangeFile after a file is shown, and by ClearData when a non-empty name is
        /// dropped; in the ClearData case the args carry the already cleared empty name. Handler
        /// exceptions are caught and only trigger a debug assert.
        /// </summary>
        public event OnChangeSelectedFile ChangeSelectedFile;

        public class ChangeSelectedFileEventArgs : EventArgs
        {
            /// <summary>
            /// Name of the file now shown, or an empty string after ClearData.
            /// </summary>
            public string Filename;

            public ChangeSelectedFileEventArgs(string filename)

            {
                Filename = filename;
            }
        }

        /// <summary>
        /// Kinds stored in each context menu item's tag; StripItemClicked switches on them to pick
        /// the action.
        /// </summary>
        public enum ContMenuItemTypes
        {
            Info = 0,
            TextToClipboard,
            FileToClipboard,
            LinesToClipboard,
            SearchWithoutPrehistory,
            SearchWithPrehistory,
            WorkTimeMeas,
            WorkTimeMeasAll
        }

        /// <summary>
        /// Tag of one context menu item. It holds the position snapshot taken when the menu opened,
        /// so a click acts on the row that was under the cursor, not on the current line.
        /// </summary>
        public class ContMenuItemProp
        {
            public ContMenuItemTypes type;
            public DataGridView dgv;
            public ChannelFileposInfo fpi;

            public ContMenuItemProp(ContMenuItemTypes type, DataGridView dataGrid, ChannelFileposInfo fpi)
            {
                this.type = type;
                this.dgv = dataGrid;
                this.fpi = fpi;
            }
        }

        /// <summary>
        /// Snapshot of channel, file, stack level and clicked line. The constructor's defaults make
        /// both validity checks return false until GetChannelFileposInfo fills the fields in.
        /// </summary>
        public class ChannelFileposInfo
        {
            #region --------------- Fields ---------------

            public int chanNum;
            public AbstractProgramFile file;

            // <summary>
            // Позиция в файле (позиция первого байта строки), начиная с 0.
            // </summary>
            public int filepos;
            /// <summary>
            /// One-based line number; GetChannelFileposInfo sets it to the grid row index plus one.
            /// </summary>
            public int line_num;
            /// <summary>
            /// Stack level of the file, narrowed to sbyte; -1 means not set.
            /// </summary>
            public sbyte stack_level;

            #endregion

            #region --------------- Constructor(s) ---------------

            /// <summary>
            /// Defaults: no channel, no file, position -1 and level -1, so IsFileValid and
            /// IsLineValid are false.
            /// </summary>
            public ChannelFileposInfo()
            {
                chanNum = 0;
                file = null;
                filepos = -1;
                line_num = 0;
                stack_level = -1;
            }

            #endregion

            #region ---------------- Properties ---------------

            /// <summary>
            /// True only for a positive channel number, a non-null file and a non-negative stack
            /// level; the line fields are not checked here.
            /// </summary>
            public virtual bool IsFileValid
            {
                get
                {
                    if (chanNum <= 0)
                    {
                        return false;
                    }

                    if (file == null)
                    {
                        return false;
                    }

                    if (stack_level < 0)
                    {
                        return false;
                    }

                    return true;
                }
            }

            /// <summary>
            /// Adds the line checks to IsFileValid: position at least 0 and line number at least 1.
            /// It gates the search menu items and RunSearch.
            /// </summary>
            public virtual bool IsLineValid
            {
                get
                {
                    if (!IsFileValid)
                    {
                        return false;
                    }

                    if (filepos < 0 || line_num <= 0)
                    {
                        return false;
                    }

                    return true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Position record from the base type plus a channel number; _filepos, _stack_level and
        /// _file_index are inherited fields.
        /// </summary>
        public class ChannelFilepos : NC_Channel_Filepos_t
        {
            #region ---------------- Fields ---------------

            protected int _chanNum;

            #endregion

            #region ---------------- Constructor(s) ---------------

            public ChannelFilepos()
            {
                _chanNum = 0;
            }

            #endregion

            #region ---------------- Properties -------------------------

            public int ChannelNumber
            {
                get { return _chanNum; }
            }

            #endregion

            #region ---------------- Methods ---------------

            /// <summary>
            /// Copies fp and the channel number only when the channel differs or the inherited
            /// IsEquiv reports a difference. It returns true when something changed, so a caller
            /// can skip work when it gets false.
            /// </summary>
            public virtual bool SetData(int chanNumber, NC_Channel_Filepos_t fp)
            {
                if (_chanNum != chanNumber || !IsEquiv(fp))
                {
                    _chanNum = chanNumber;

                    SetData(fp);

                    return true;
                }

                return false;
            }


            /// <summary>
            /// A null fp resets to position 0, level -1 and file index 0, which makes IsValid
            /// false.
            /// </summary>
            protected virtual void SetData(NC_Channel_Filepos_t fp)
            {
                if (fp == null)
                {
                    _filepos = 0;
                    _stack_level = -1;
                    _file_index = 0;
                    return;
                }

                _filepos = fp.Filepos;
                _stack_level = fp.StackLevel;
                _file_index = fp.FileIndex;
            }

            #endregion

            #region ---------------- Properties -------------------------

            /// <summary>
            /// Needs a positive channel and a non-negative stack level; the position itself is not
            /// checked.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    if (_chanNum <= 0)
                    {
                        return false;
                    }

                    if (_stack_level < 0)
                    {
                        return false;
                    }

                    return true;
                }
            }

            #endregion
        }

        #region ---------------- Fields ---------------

        /// <summary>
        /// Rows kept above the current line when ChangePosition scrolls; 2 by default.
        /// </summary>
        protected int _indent_of_FirstVisibleRow;
        /// <summary>
        /// Lines of the shown file, or null when nothing is shown. CellValueNeeded reads from it on
        /// every cell draw.
        /// </summary>
        protected FileLinesList _linesList;
        /// <summary>
        /// Byte position reported by the stack level; -1 when there is none.
        /// </summary>
        protected int _filepos;
        protected string _filename;
        protected AbstractChannelStackLevel _stackLevel;

        /// <summary>
        /// Set by NcDataUpdate when the file name changes and cleared by GuiUpdate before it calls
        /// ChangeFile.
        /// </summary>
        protected bool _file_changed;
        /// <summary>
        /// Zero-based grid row of the line that contains _filepos, or -1. CellPainting uses it to
        /// find the marked cell.
        /// </summary>
        protected int _curLineIndex;

        #endregion

        public ProgramControl()
        {
            _indent_of_FirstVisibleRow = 2;

            InitializeComponent();

            ReallocateControls();

            // Replaces the designer's 8.25 pt grid font with a smaller 6.75 pt one; the last
            // argument keeps the same character set value as the designer.
            dataGridView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F,
                System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);

            _stackLevel = null;
            _linesList = null;
            _filepos = -1;
            _filename = "";
        }

        #region ---------------- Properties ---------------

        /// <summary>
        /// Sets the row template height, so it only affects rows that ChangePosition adds
        /// afterwards.
        /// </summary>
        public int RowHeigth
        {
            get { return dataGridView1.RowTemplate.Height; }

            set { dataGridView1.RowTemplate.Height = value; }
        }

        /// <summary>
        /// Takes effect at the next ChangePosition scroll; the setter only repaints.
        /// </summary>
        public int FirstVisibleRowIndent
        {
            get { return _indent_of_FirstVisibleRow; }

            set
            {
                _indent_of_FirstVisibleRow = value;

                Invalidate();
            }
        }

        #endregion

        #region ---------------- Methods ---------------

        /// <summary>
        /// Repaints only; it is called once from the constructor.
        /// </summary>
        protected override void ReallocateControls()
        {
            Invalidate();
        }


        /// <summary>
        /// Sizes the number and position columns to their widest expected text: the line count and
        /// the start of the last line, each followed by a space for padding. For example, 1234
        /// lines with the last line starting at 56789 measure "1234 " and "56789 ". A null or empty
        /// list falls back to "0 ".
        /// </summary>
        protected virtual void ResizeColumns()
        {
            string colNumberStr = "0 ";

            string colPosStr = "0 ";

            if (_linesList != null)
            {
                int linesCount = _linesList.GetCount();

                if (linesCount > 0)
                {
                    FileLineData item = _linesList.GetAt(linesCount - 1);

                    if (item != null)
                    {
                        colNumberStr = linesCount + " ";

                        colPosStr = item.StartPosition + " ";
                    }
                }
            }

            Column_number.Width = LabDataGridViewUtilities.GetTextWidth(dataGridView1, colNumberStr);

            Column_position.Width = LabDataGridViewUtilities.GetTextWidth(dataGridView1, colPosStr);
        }


        /// <summary>
        /// Tries MinimumHeight first, then Height, and returns 0 rather than divide by a
        /// non-positive height. For example, 291 px with 22 px rows gives 13 rows.
        /// </summary>
        protected virtual int GetVisibleRowsCount()
        {
            int height = dataGridView1.Height;

            int rowHeigth = dataGridView1.RowTemplate.MinimumHeight;

            if (rowHeigth <= 0)
            {
                rowHeigth = dataGridView1.RowTemplate.Height;
            }

            if (rowHeigth <= 0)
            {
                return 0;
            }

            return height / rowHeigth;
        }


        /// <summary>
        /// True only when the file, its line list and at least one line all exist.
        /// </summary>
        protected virtual bool FileHasLines(AbstractProgramFile file)
        {
            if (file == null)
            {
                return false;
            }

            if (file.LinesList == null)
            {
                return false;
            }

            if (file.LinesList.GetCount() <= 0)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Empties the grid and resets all display state. The old name is saved first so the event
        /// fires only if a file was actually shown. Because _filename becomes "", the next
        /// NcDataUpdate sees a different name and sets _file_changed again.
        /// </summary>
        protected virtual void ClearData()
        {
            dataGridView1.Rows.Clear();

            Column_line.HeaderCell.Value = "";

            dataGridView1.CurrentCell = null;

            _stackLevel = null;
            _linesList = null;
            _filepos = -1;

            string strFileName = _filename;

            _filename = "";

            _curLineIndex = -1;

            try
            {
                if (!String.IsNullOrEmpty(strFileName))
                {
                    if (ChangeSelectedFile != null)
                    {
                        ChangeSelectedFile.Invoke(this,
                            new ChangeSelectedFileEventArgs(_filename));
                    }
                }
            }

            catch
            {
                System.Diagnostics.Debug.Assert(false);
            }
        }


        /// <summary>
        /// Only a right click with a loaded program opens the menu, and it is built for that stack
        /// level's program file.
        /// </summary>
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            if (_stackLevel == null || _stackLevel.Program == null)
            {
                return;
            }

            ViewContextMenu(e.Location, _stackLevel.Program.ProgramFile);
        }


        /// <summary>
        /// Any missing link (server, functions, connection, file manager, channel, stack, position,
        /// name or list) clears the view. Otherwise it sets the header, scrolls to the position,
        /// and then raises ChangeSelectedFile.
        /// </summary>
        protected virtual void ChangeFile()
        {
            if (_server == null ||
                _server.NcFunctions == null ||
                _server.ConnectState != ConnectStates.Connected ||
                _server.FileManager == null ||
                _activeChannel == null ||
                _activeChannel.Stack == null ||
                _filepos < 0)
            {
                ClearData();
                return;
            }

            if (String.IsNullOrEmpty(_filename))
            {
                ClearData();
                return;
            }

            // Only a null list fails here, because an empty list has a count of 0. An empty list
            // is shown as zero rows.
            if (_linesList == null || _linesList.GetCount() < 0)
            {
                ClearData();

                return;
            }

            Column_line.HeaderCell.Value = _filename;

            ChangePosition();



            try
            {
                if (ChangeSelectedFile != null)
                {
                    ChangeSelectedFile.Invoke(this,
                        new ChangeSelectedFileEventArgs(_filename));
                }
            }

            catch
            {
                System.Diagnostics.Debug.Assert(false);
            }


        }


        /// <summary>
        /// In virtual mode rows hold no data, so this only makes the row count match the line count
        /// and scrolls. When the grid has more rows than the list, everything is cleared. Each call
        /// adds at most 100000 rows: with 150000 lines and 0 rows, the first call adds 100000 and a
        /// later call adds 50000.
        /// </summary>
        protected virtual void ChangePosition()
        {
            if (_linesList == null || _linesList.GetCount() < 0)
            {
                ClearData();

                return;
            }

            int count = _linesList.GetCount() - dataGridView1.RowCount;

            if (count < 0)
            {
                ClearData();

                return;
            }

            if (count > 0)
            {
                if (count > 100000)
                {
                    count = 100000;
                }

                dataGridView1.SuspendLayout();

                dataGridView1.Rows.Add(count);

                dataGridView1.ResumeLayout();
            }

            // A line not found (-1), or one beyond the rows added so far, leaves the scroll as it
            // is.
            _curLineIndex =
                 _linesList.GetLineIndexForPosition(_filepos);

            if (_curLineIndex < 0 || _curLineIndex >= dataGridView1.Rows.Count)
            {

                return;
            }

            int firstRowIndx = _curLineIndex - _indent_of_FirstVisibleRow;

            if (firstRowIndx < 0)
            {
                firstRowIndx = 0;
            }

            dataGridView1.FirstDisplayedScrollingRowIndex = firstRowIndx;

            // Repaints so CellPainting moves the marker to the new current line.
            dataGridView1.Invalidate();
        }


        /// <summary>
        /// Fills the channel and file before checking the row, so a hit outside any row still
        /// returns them with stack level -1. IsFileValid is then false for it. A null _stackLevel
        /// or file throws inside the try; the exception is caught and the partly filled object is
        /// returned.
        /// </summary>
        protected virtual ChannelFileposInfo GetChannelFileposInfo(int colIndex, int rowIndex)
        {
            ChannelFileposInfo fpi = new ChannelFileposInfo();

            if (_activeChannel != null)
            {
                fpi.chanNum = _activeChannel.Number;
            }

            if (_stackLevel != null && _stackLevel.Program != null)
            {
                fpi.file = _stackLevel.Program.ProgramFile;
            }

            if (rowIndex < 0)
            {
                return fpi;
            }

            try
            {
                fpi.stack_level = (sbyte)_stackLevel.Level;

                if (fpi.file.LinesList == null)
                {
                    return fpi;
                }

                fpi.line_num = rowIndex + 1;

                // For example, row 4 gives line_num 5 and that line's starting byte from the
                // file's own line list.
                fpi.filepos = fpi.file.LinesList.GetLinePositionForIndex(rowIndex);

                return fpi;
            }
            catch
            {
                System.Diagnostics.Debug.Assert(false);

                return fpi;
            }
        }


        /// <summary>
        /// Opens the menu only for a cell or row-header hit whose snapshot passes IsFileValid. The
        /// item list is rebuilt on each opening, and every item shares the same snapshot instance.
        /// </summary>
        protected virtual void ViewContextMenuBase(System.Drawing.Point pt, AbstractProgramFile file)
        {
            try
            {
                if (!FileHasLines(file))
                {
                    return;
                }

                ChannelFileposInfo fpi = null;

                DataGridView.HitTestInfo hitTestInfo = dataGridView1.HitTest(pt.X, pt.Y);

                switch (hitTestInfo.Type)
                {
                    case DataGridViewHitTestType.Cell:
                    case DataGridViewHitTestType.RowHeader:
                        fpi = GetChannelFileposInfo(hitTestInfo.ColumnIndex, hitTestInfo.RowIndex);

                        if (fpi != null && fpi.IsFileValid)
                        {
                            break;
                        }

                        return;

                    default:
                        return;
                }

                contextMenuStrip1.Items.Clear();

                contextMenuStrip1.Tag = dataGridView1;

                string str;
                bool is_search_avail;

                is_search_avail = true;

                // Search items need the server's functions, a connection and a running active
                // channel; an invalid line below also turns them off.
                if (_server == null ||
                    _server.NcFunctions == null ||
                    _activeChannel == null ||
                    _server.ConnectState != ConnectStates.Connected ||
                    _activeChannel.State != ChannelStates.Run)
                {
                    is_search_avail = false;
                }

                // The first item is a disabled label with channel, line and position. It carries a
                // TextToClipboard tag but cannot be clicked.
                if (fpi.IsLineValid)
                {
                    str = "";
                    str += "Канал " + fpi.chanNum;

                    str += ", строка " + fpi.line_num;

                    str += ", позиция " + fpi.filepos;

                    ToolStripItem toolStripItem = contextMenuStrip1.Items.Add(str);

                    toolStripItem.Tag = new ContMenuItemProp(ContMenuItemTypes.TextToClipboard,
                        dataGridView1, fpi);

                    toolStripItem.Enabled = false;
                }
                else
                {
                    is_search_avail = false;
                }

                // The three copy items are always enabled; StripItemClicked checks again that the
                // file has lines.
                str = "Текст в БО";

                ToolStripItem menuItem = contextMenuStrip1.Items.Add(str);

                menuItem.Tag = new ContMenuItemProp(ContMenuItemTypes.TextToClipboard,
                    dataGridView1, fpi);

                menuItem.Enabled = true;

                str = "Строки в БО";

                ToolStripItem menuItem2 = contextMenuStrip1.Items.Add(str);

                menuItem2.Tag = new ContMenuItemProp(ContMenuItemTypes.LinesToClipboard,
                    dataGridView1, fpi);

                menuItem2.Enabled = true;

                str = "Файл в БО";

                ToolStripItem menuItemFileToClip = contextMenuStrip1.Items.Add(str);

                menuItemFileToClip.Tag = new ContMenuItemProp(ContMenuItemTypes.FileToClipboard,
                    dataGridView1, fpi);

                menuItemFileToClip.Enabled = true;

                str = "Поиск без предыстории";

                ToolStripItem menuItemFileSearch1 = contextMenuStrip1.Items.Add(str);

                menuItemFileSearch1.Tag = new ContMenuItemProp(ContMenuItemTypes.SearchWithoutPrehistory,
                    dataGridView1, fpi);

                menuItemFileSearch1.Enabled = is_search_avail;

                str = "Поиск с предысторией";

                ToolStripItem menuItemFileSearch2 = contextMenuStrip1.Items.Add(str);

                menuItemFileSearch2.Tag = new ContMenuItemProp(ContMenuItemTypes.SearchWithPrehistory,
                    dataGridView1, fpi);

                menuItemFileSearch2.Enabled = is_search_avail;

                // This item and the next use the same strategy; the whole-program variant differs
                // only in the position that StripItemClicked passes on.
                str = "Определение времени работы (до кадра)";

                ToolStripItem menuItemFileSearch3 = contextMenuStrip1.Items.Add(str);

                menuItemFileSearch3.Tag = new ContMenuItemProp(ContMenuItemTypes.WorkTimeMeas,
                    dataGridView1, fpi);

                menuItemFileSearch3.Enabled = is_search_avail;

                str = "Определение времени работы (вся УП)";

                ToolStripItem menuItemFileSearch4 = contextMenuStrip1.Items.Add(str);

                menuItemFileSearch4.Tag = new ContMenuItemProp(ContMenuItemTypes.WorkTimeMeasAll,
                    dataGridView1, fpi);

                menuItemFileSearch4.Enabled = is_search_avail;

                // Shown at the click point, in grid coordinates.
                contextMenuStrip1.Show(dataGridView1, pt, ToolStripDropDownDirection.Default);
            }

            catch
            {
                System.Diagnostics.Debug.Assert(false);
            }
        }


        /// <summary>
        /// Override point for other menus; the default builds the base menu.
        /// </summary>
        protected virtual void ViewContextMenu(System.Drawing.Point pt, AbstractProgramFile file)
        {
            ViewContextMenuBase(pt, file);
        }


        /// <summary>
        /// Items whose tag is not a ContMenuItemProp are ignored. The menu is hidden before the
        /// action runs, and each case requires the snapshot's file to have lines.
        /// </summary>
        protected virtual void StripItemClicked(ToolStripItemClickedEventArgs e)
        {
            try
            {
                ContMenuItemProp menuItem = e.ClickedItem.Tag as ContMenuItemProp;

                if (menuItem == null)
                {
                    return;
                }

                contextMenuStrip1.Hide();

                bool isFileAvail = FileHasLines(menuItem.fpi.file);

                string str = "";
                int i = 0;

                FileLineData lineData = null;

                switch (menuItem.type)
                {
                    case ContMenuItemTypes.TextToClipboard:
                        if (isFileAvail)
                        {
                            // Turns every line ending into CRLF: first CRLF becomes LF, then every
                            // LF becomes CRLF. For example, "a\r\nb\nc" becomes "a\r\nb\r\nc".
                            // FileToClipboard below copies the content unchanged.
                            str = menuItem.fpi.file.Content.Replace("\r\n", "\n");

                            str = str.Replace("\n", "\r\n");

                            Clipboard.SetText(str);
                        }

                        break;

                    case ContMenuItemTypes.FileToClipboard:
                        if (isFileAvail)
                        {
                            Clipboard.SetText(menuItem.fpi.file.Content);
                        }

                        break;

                    case ContMenuItemTypes.LinesToClipboard:
                        if (isFileAvail)
                        {
                            // Writes one "index, start, text" row per file line, with a zero-based
                            // index unlike the grid's numbers and trailing whitespace trimmed, for
                            // example "0, 0, N10 G0\r\n".
                            for (i = 0; i < menuItem.fpi.file.LinesList.GetCount(); i++)
                            {
                                lineData = menuItem.fpi.file.LinesList.GetAt(i);

                                str += i + ", " + lineData.StartPosition + ", " +
                                    lineData.Line.TrimEnd() + "\r\n";
                            }

                            Clipboard.SetText(str);
                        }

                        break;

                    case ContMenuItemTypes.SearchWithoutPrehistory:
                        if (isFileAvail)
                        {
                            RunSearch(menuItem.fpi, SearchStrategy.WithoutHistory);
                        }

                        break;

                    case ContMenuItemTypes.SearchWithPrehistory:
                        if (isFileAvail)
                        {
                            RunSearch(menuItem.fpi, SearchStrategy.WithHistory);
                        }

                        break;

                    case ContMenuItemTypes.WorkTimeMeas:
                        if (isFileAvail)
                        {
                            RunSearch(menuItem.fpi, SearchStrategy.FromBeginingWithCalculations);
                        }

                        break;

                    case ContMenuItemTypes.WorkTimeMeasAll:
                        if (isFileAvail)
                        {
                            // Replaces the clicked position with int.MaxValue, which RunSearch
                            // casts to uint 2147483647. This changes the snapshot shared by this
                            // menu's items until the next right click rebuilds them.
                            menuItem.fpi.filepos = int.MaxValue;

                            RunSearch(menuItem.fpi, SearchStrategy.FromBeginingWithCalculations);
                        }
                        break;
                }
            }

            catch
            {
                System.Diagnostics.Debug.Assert(false);
            }
        }


        /// <summary>
        /// Failures come back as codes: Error_unsuitable_state when the server, functions, channel
        /// or snapshot is missing; BadArgs when the active channel changed since the menu opened,
        /// the line is invalid or the strategy is Unknown; TransferError when disconnected.
        /// Otherwise the server's own result is returned.
        /// </summary>
        protected virtual ErrorCodes RunSearch(ChannelFileposInfo fpi, SearchStrategy strategy)
        {
            ErrorCodes err = ErrorCodes.NoError;

            if (_server == null ||
                _server.NcFunctions == null ||
                _activeChannel == null ||
                fpi == null)
            {
                return ErrorCodes.Error_unsuitable_state;
            }

            if (_activeChannel.Number != fpi.chanNum ||
                !fpi.IsLineValid ||
                strategy == SearchStrategy.Unknown)
            {
                return ErrorCodes.BadArgs;
            }

            if (_server.ConnectState != ConnectStates.Connected)
            {
                return ErrorCodes.TransferError;
            }

            // The file index is always 0 here; the position and stack level come from the
            // snapshot.
            DRV_DATA_FPOS_T reperc_fpos = new DRV_DATA_FPOS_T();

            reperc_fpos.file_index = 0;

            reperc_fpos.filepos = (uint)fpi.filepos;

            reperc_fpos.stack_level = fpi.stack_level;

            err = _server.NcFunctions.RunSearch(fpi.chanNum, reperc_fpos, strategy);

            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Runs the data side of an update: it touches no grid state and only compares and sets
        /// fields under LockGui for GuiUpdate. When disconnected, it clears the state only if
        /// something is still set, so repeated calls do not raise the flags again.
        /// </summary>
        public override void NcDataUpdate()
        {
            if (_server == null ||
                _server.NcFunctions == null ||
                _activeChannel == null ||
                _activeChannel.Stack == null ||
                _server.ConnectState != ConnectStates.Connected)
            {
                if (!String.IsNullOrEmpty(_filename) || _linesList != null || _stackLevel != null)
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
            string filename = "";

            // Without a program at that level, the name stays "" and the list null, which a shown
            // file's name will differ from.
            AbstractChannelStackLevel stackLevel = _activeChannel.Stack.GetHighLevel();

            if (stackLevel != null && stackLevel.Program != null)
            {
                linesList = stackLevel.LinesList;
                filepos = stackLevel.Filepos;
                filename = stackLevel.Filename;
            }

            LockGui();

            // A new file name replaces the list, stack level and position together.
            if (_filename != filename)
            {
                _filename = filename;
                _filepos = filepos;
                _linesList = linesList;
                _stackLevel = stackLevel;
                _file_changed = true;
                _data_changed = true;
            }
            else if (_filepos != filepos)
            {
                // Same file at a new position: the list is kept, and only scrolling and the marker
                // need updating.
                _filepos = filepos;
                _data_changed = true;
            }
            else
            {
                // Same file and position: a line count that differs from the row count (for
                // example rows still capped at 100000) flags a change so ChangePosition adds the
                // missing rows.
                int linesCount = 0;

                if (_linesList != null)
                {
                    linesCount = _linesList.GetCount();
                }

                if (linesCount != dataGridView1.RowCount)
                {
                    _data_changed = true;
                }
            }

            UnlockGui();
        }


        /// <summary>
        /// Clears _data_changed first and then applies the flags. After a file change, ChangeFile
        /// has already called ChangePosition; the second call has no rows to add and scrolls to the
        /// same row.
        /// </summary>
        public override void GuiUpdate()
        {
            LockGui();

            _data_changed = false;

            if (_file_changed)
            {
                _file_changed = false;

                ChangeFile();
            }

            ChangePosition();

            UnlockGui();
        }

        #endregion

        #region --------------- Event handlers ---------------

        /// <summary>
        /// Virtual-mode source for every cell: rows outside the list are blank, the number column
        /// shows the row index plus one, the position column shows the line's start byte, and the
        /// text column shows the line without trailing CR or LF.
        /// </summary>
        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (_linesList == null || e.RowIndex < 0 || e.RowIndex >= _linesList.GetCount())
            {
                e.Value = string.Empty;

                return;
            }

            if (e.ColumnIndex == Column_number.Index)
            {
                e.Value = (e.RowIndex + 1).ToString();

                return;
            }

            FileLineData lineData = _linesList.GetAt(e.RowIndex);

            if (lineData == null)
            {
                e.Value = string.Empty;

                return;
            }

            if (e.ColumnIndex == Column_position.Index)
            {
                e.Value = lineData.StartPosition.ToString();

                return;
            }

            if (e.ColumnIndex == Column_line.Index)
            {
                e.Value = lineData.Line.TrimEnd(new char[] { '\r', '\n' });

                return;
            }

            e.Value = string.Empty;
        }

        /// <summary>
        /// Custom painting applies only to the number cell of _curLineIndex, which gets the
        /// selection background; every other cell is drawn by the grid. For example, _curLineIndex
        /// 9 marks the cell showing "10".
        /// </summary>
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (_linesList == null || _filepos < 0 ||
                e.ColumnIndex != Column_number.Index ||
                e.RowIndex < 0 || _curLineIndex < 0 ||
                e.RowIndex != _curLineIndex ||
                e.RowIndex >= _linesList.GetCount())
            {
                e.Handled = false;

                return;
            }

            e.CellStyle.BackColor = e.CellStyle.SelectionBackColor;

            e.PaintBackground(e.ClipBounds, true);

            e.PaintContent(e.ClipBounds);

            e.Handled = true;
        }

        /// <summary>
        /// With MultiSelect off, at most one cell is selected, and it is deselected right away. The
        /// CellPainting marker is then the only highlight.
        /// </summary>
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView1.SelectedCells.Count <= 0)
            {
                return;
            }

            dataGridView1.SelectedCells[0].Selected = false;
        }

        /// <summary>
        /// Forwards to StripItemClicked, which an override can replace.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            StripItemClicked(e);
        }

        #endregion
    }
}
