/*
 * Shows a window of lines from the program file that the active NC channel is working through,
 * following one of four processing stages picked by radio buttons, and lets the user copy text or
 * start a search from a right-clicked line. A 500 ms timer calls Tick, which polls the server
 * through UpdateFilePosition and raises _update_counter whenever the channel record, the chosen
 * stage or the stored position changes. A non-zero counter makes Tick call UpdateData, which turns
 * the stored cache index into a filename, finds that file, maps the position to a line index and
 * fills the grid around that line. A right click builds a context menu whose items each carry a
 * snapshot of the clicked line, and StripItemClicked either copies to the clipboard or sends a
 * search request through RunSearch. Polling starts only when InternalInitControl runs, and
 * InternalDestroyControl stops it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Reads _Server, _activeChannel and Active from AbstractChanControlLab, implements its init,
    /// destroy and activation hooks, and overrides ReallocateControls to lay out its own controls.
    /// </summary>
    public class LabProgramControlDebug : AbstractChanControlLab
    {
        #region All Variables

        /// <summary>
        /// Number of rows placed above the current line. With 2, the current line is drawn in the
        /// third row unless the file starts closer to it than that. For line index 1, the first
        /// line is clamped to 0 and the current line lands in row 1.
        /// </summary>
        protected int _indent_of_FirstVisibleRow = 2;
        /// <summary>
        /// Last position read for the chosen stage, tagged with its channel number. ClearData and
        /// the None source set it to null, and UpdateFilePosition creates it again when needed.
        /// </summary>
        protected ChannelFilepos _filepos = new ChannelFilepos();
        /// <summary>
        /// File currently shown in the grid, also passed to the context menu. It is set only after
        /// the lookup finds lines and is reset by ClearData.
        /// </summary>
        protected AbstractProgramFile _file;

        /// <summary>
        /// Filename written into the header of the text column.
        /// </summary>
        protected string _filename = "";

        /// <summary>
        /// Visible rows counted at the last layout. The grid itself holds two more rows than this.
        /// </summary>
        protected int _row_count;
        /// <summary>
        /// Dirty counter. Activation, a change of stage and changed channel data all raise it, and
        /// any non-zero value makes the next Tick redraw the grid and then reset it to zero.
        /// </summary>
        protected int _update_counter;
        /// <summary>
        /// Rebuilt on every right click that shows a menu; the previous menu is disposed first.
        /// </summary>
        protected ContextMenuStrip _contextMenuStrip;

        /// <summary>
        /// Last channel record for the active channel, or null when it could not be read. Going
        /// from null to a record, or back to null, raises _update_counter.
        /// </summary>
        protected NC_Channel_Info_Data_t _сhannel_Info_Data;
        /// <summary>
        /// Table filled by GetNcInfoChanData and indexed by channel number minus one.
        /// </summary>
        protected NcInfoChanData _infoChanData;
        /// <summary>
        /// Stage the grid currently follows. It is compared with the radio buttons to detect a
        /// change.
        /// </summary>
        protected InputSource _inputSource;

        #endregion //All Variables

        #region Nested classes

        /// <summary>
        /// Action kinds stored in each context-menu item's tag and dispatched by StripItemClicked.
        /// </summary>
        public enum ContMenuItemTypes
        {
            Info = 0,
            TextToClipboard = 1,
            FileToClipboard = 2,
            LinesToClipboard = 3,
            SearchWithoutPrehistory = 4,
            SearchWithPrehistory = 5,
            WorkTimeMeas = 6,
            WorkTimeMeasAll = 7
        }

        /// <summary>
        /// Stage whose position the grid follows. None means no radio button is checked, and
        /// InternalUpdateData then clears the grid.
        /// </summary>
        public enum InputSource
        {
            None,
            Preprocessor,
            Translator,
            DriverInput,
            DriverOutput
        }

        /// <summary>
        /// Tag payload that binds a menu action to the grid and to the position snapshot taken at
        /// the right click.
        /// </summary>
        public class ContMenuItemProp
        {
            public ContMenuItemTypes type;
            public DataGridView dgv;
            public ChannelFileposInfo fpi;

            public ContMenuItemProp(ContMenuItemTypes type, DataGridView dataGrid, ChannelFileposInfo fpi)
            {
                this.type = type;
                dgv = dataGrid;
                this.fpi = fpi;
            }
        }

        /// <summary>
        /// Структура для получения информации о выделенной строке УП.
        /// </summary>
        public class ChannelFileposInfo
        {
            public int chanNum; ///< Номер выделенного канала.
            public AbstractProgramFile file; ///< Выделенная УП.
            public int filepos; ///< Выделенная позиция в УП.
            public int line_num; ///< Выделенная строка в УП.
            public sbyte stack_level; ///< Выделенный уровень стека УП.
            public byte file_index; ///< Выделенный индекс выделенный индекс УП в таблице кэша.

            /// <summary>
            /// These defaults mean "nothing selected". A stack level of -1 fails IsFileValid, and a
            /// position of -1 fails IsLineValid.
            /// </summary>
            public ChannelFileposInfo()
            {
                chanNum = 0;
                file = null;
                filepos = -1;
                line_num = 0;
                stack_level = -1;
                file_index = 0;
            }

            /// <summary>
            /// True only with a positive channel number, a file and a non-negative stack level.
            /// This is enough for the context menu to be shown.
            /// </summary>
            public virtual bool IsFileValid
            {
                get
                {
                    if (chanNum <= 0 || file == null || stack_level < 0)
                        return false;
                    return true;
                }
            }

            /// <summary>
            /// Adds a non-negative position and a positive line number to IsFileValid. RunSearch
            /// requires it, and so do the info item and the search items being enabled.
            /// </summary>
            public virtual bool IsLineValid
            {
                get
                {
                    if (!IsFileValid)
                        return false;
                    if (filepos < 0 || line_num <= 0)
                        return false;
                    return true;
                }
            }
        }

        /// <summary>
        /// Position record that also holds the channel it came from. It writes the inherited fields
        /// directly so that the next poll can compare against them.
        /// </summary>
        public class ChannelFilepos : NC_Channel_Filepos_t
        {
            protected int _chanNum;

            public ChannelFilepos()
            {
                _chanNum = 0;
            }

            public int ChannelNumber
            {
                get { return _chanNum; }
            }

            /// <summary>
            /// Copies the data only when the channel differs or IsEquiv reports a different
            /// position, and returns true in that case. For example, with the same channel and an
            /// equivalent record it returns false, so no redraw is requested. A fresh instance has
            /// channel 0, so its first call with a real channel always returns true.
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
            /// A null record resets to position 0, stack level -1 and index 0. The stack level of
            /// -1 makes IsValid false.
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

            /// <summary>
            /// Requires a positive channel number and a non-negative stack level; the position is
            /// not checked.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    if (_chanNum <= 0 || _stack_level < 0)
                        return false;
                    return true;
                }
            }
        }

        #endregion //Nested classes

        #region Constructor

        /// <summary>
        /// The layout is set before the radio buttons are read. The designer checks the output
        /// button, so the first stage is DriverOutput. The timer is started later by
        /// InternalInitControl.
        /// </summary>
        public LabProgramControlDebug()
        {
            InitializeComponent();
            ReallocateControls();
            _inputSource = GetInputSource();
            _file = null;
        }

        /// <summary>
        /// Returns the first checked button in this fixed order, or None if none is checked.
        /// </summary>
        protected InputSource GetInputSource()
        {
            if (radioButton_prepro.Checked)
                return InputSource.Preprocessor;
            if (radioButton_trans.Checked)
                return InputSource.Translator;
            if (radioButton_buffer.Checked)
                return InputSource.DriverInput;
            if (radioButton_output.Checked)
                return InputSource.DriverOutput;
            return InputSource.None;
        }

        #endregion //Constructor

        #region Abstract Implementation

        /// <inheritdoc />
        protected override ErrorCodes InternalInitControl()
        {
            // Starts the polling. Until this runs, the grid stays empty.
            timer1.Start();
            return ErrorCodes.NoError;
        }

        /// <inheritdoc />
        protected override void InternalDestroyControl()
        {
            // Clears the grid and state first, then detaches the click handler before disposing
            // the menu, and finally stops polling.
            ClearData();
            if (_contextMenuStrip != null)
            {
                _contextMenuStrip.ItemClicked -= contextMenuStrip_ItemClicked;
                _contextMenuStrip.Hide();
                _contextMenuStrip.Dispose();
                _contextMenuStrip = null;
            }

            timer1.Stop();
            timer1.Enabled = false;
        }

        /// <inheritdoc />
        protected override void InternalSetActive(bool bActive)
        {
            // Becoming active forces a redraw on the next tick. Going inactive leaves the counter
            // as it is, because Tick does nothing while inactive.
            if (bActive)
                _update_counter++;
        }

        #endregion //Abstract Implementation

        #region Methods

        /// <summary>
        /// Sets the height of the row template, which affects rows created afterwards, such as
        /// those ReallocateControls creates.
        /// </summary>
        public int RowHeigth
        {
            get { return dataGridView1.RowTemplate.Height; }
            set { dataGridView1.RowTemplate.Height = value; }
        }

        /// <summary>
        /// Setting this only invalidates the control. The rows move to the new indent at the next
        /// UpdateData.
        /// </summary>
        public int FirstVisibleRowIndent
        {
            get { return _indent_of_FirstVisibleRow; }
            set
            {
                _indent_of_FirstVisibleRow = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Places the four buttons in an 18-pixel strip, each a quarter of the width, with the last
        /// one taking the remainder. For example, a width of 241 gives three buttons of 60 and a
        /// last one of 61 starting at 180. The grid fills the space below the strip.
        /// </summary>
        protected override void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;

            int ws = w / 4, hs = 18;

            int x = 0;
            radioButton_prepro.Bounds = new Rectangle(x, 0, ws, hs);
            x += ws;
            radioButton_trans.Bounds = new Rectangle(x, 0, ws, hs);
            x += ws;
            radioButton_buffer.Bounds = new Rectangle(x, 0, ws, hs);
            x += ws;
            radioButton_output.Bounds = new Rectangle(x, 0, w - x, hs);
            dataGridView1.Bounds = new Rectangle(0, hs, w, h - hs);

            // на строки не остается вертикальной полосы скроллирования + добавляется строка 
            //  по краям под кадр. строку и давку "лишней" строки
            dataGridView1.Rows.Clear();
            // For example, a 220-pixel grid with a 22-pixel minimum row height gives 10 visible
            // rows and a grid of 12 rows. The rows are recreated empty and stay blank until the
            // next UpdateData.
            _row_count = GetVisibleRowsCount();
            dataGridView1.RowCount = GetVisibleRowsCount() + 2;
            this.Invalidate();
        }

        /// <summary>
        /// Divides the grid height by the minimum row height, falling back to the template height.
        /// It returns 0 when neither is positive, which avoids a division by zero.
        /// </summary>
        protected virtual int GetVisibleRowsCount()
        {
            int h = dataGridView1.Height;
            int mh = dataGridView1.RowTemplate.MinimumHeight;
            if (mh <= 0)
                mh = dataGridView1.RowTemplate.Height;
            if (mh <= 0)
                return 0;
            return h / mh;
        }

        /// <summary>
        /// True only for a file with a non-null line list that holds at least one line.
        /// </summary>
        protected virtual bool FileHasLines(AbstractProgramFile file)
        {
            if (file == null || file.LinesList == null || file.LinesList.GetCount() <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// Polls the server and only raises _update_counter; the redraw happens in Tick. The
        /// conditions are checked left to right with short-circuiting, so GetNcInfoChanData is
        /// called only when the server is connected. A channel number above the table's count also
        /// fails. Losing the data raises the counter only once, because the stored record is then
        /// null.
        /// </summary>
        protected virtual void UpdateFilePosition()
        {
            if (!Active)
                return;

            if (_Server == null || _Server.NcFunctions == null || _activeChannel == null || _Server.ConnectState != ConnectStates.Connected ||
                _Server.NcFunctions.GetNcInfoChanData(out _infoChanData) != ErrorCodes.NoError ||
                _activeChannel.Number > _infoChanData.Count || _infoChanData == null)
            {
                if (_сhannel_Info_Data != null)
                {
                    _update_counter++;
                    _сhannel_Info_Data = null;
                }

                return;
            }

            // Channels are numbered from 1.
            NC_Channel_Info_Data_t cid = _infoChanData.GetAt(_activeChannel.Number - 1);
            if (cid == null)
            {
                if (_сhannel_Info_Data != null)
                {
                    _update_counter++;
                    _сhannel_Info_Data = null;
                }

                return;
            }

            // On the first record after a loss, this stores the record and requests a redraw but
            // returns before reading a position. The position itself is read on the following
            // tick.
            if (_сhannel_Info_Data == null)
            {
                _сhannel_Info_Data = cid;
                _update_counter++;
                return;
            }

            _сhannel_Info_Data = cid;
            // Radio-button changes are also detected here, alongside OnInputSourceChanged.
            InputSource is2 = GetInputSource();
            if (_inputSource != is2)
            {
                _inputSource = is2;
                _update_counter++;
            }

            // Each stage maps to one position field of the channel record. _filepos is recreated
            // if ClearData set it to null, and SetData returns true when the position or channel
            // changed. With None, _filepos is set to null, and a change is reported only the first
            // time.
            bool is_set = false;
            switch (_inputSource)
            {
                case InputSource.Preprocessor:
                    if (_filepos == null)
                        _filepos = new ChannelFilepos();
                    is_set = _filepos.SetData(_activeChannel.Number, _сhannel_Info_Data.PreprocFilepos);
                    break;
                case InputSource.Translator:
                    if (_filepos == null)
                        _filepos = new ChannelFilepos();
                    is_set = _filepos.SetData(_activeChannel.Number, _сhannel_Info_Data.TransFilepos);
                    break;
                case InputSource.DriverInput:
                    if (_filepos == null)
                        _filepos = new ChannelFilepos();
                    is_set = _filepos.SetData(_activeChannel.Number, _сhannel_Info_Data.DrvInFilepos);
                    break;
                case InputSource.DriverOutput:
                    if (_filepos == null)
                        _filepos = new ChannelFilepos();
                    is_set = _filepos.SetData(_activeChannel.Number, _сhannel_Info_Data.DrvOutFilepos);
                    break;
                default:
                    if (_filepos != null)
                    {
                        is_set = true;
                        _filepos = null;
                    }

                    break;
            }

            if (is_set)
                _update_counter++;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            Tick();
        }

        /// <summary>
        /// Stops the timer while working so that ticks cannot pile up. Any exception from the
        /// update is caught, so the timer is always restarted. The counter is reset only after
        /// UpdateData returns.
        /// </summary>
        protected virtual void Tick()
        {
            if (!Active)
                return;

            timer1.Stop();
            try
            {
                UpdateFilePosition();
                if (_update_counter != 0)
                {
                    UpdateData();
                    _update_counter = 0;
                }
            }
            catch (Exception ex)
            {
            }

            timer1.Start();
        }

        /// <summary>
        /// Blanks every row and the header and drops the selection and file state. Because _filepos
        /// becomes null, the next poll recreates it with channel 0, SetData reports a change, and
        /// another redraw follows.
        /// </summary>
        protected virtual void ClearData()
        {
            Column_line.HeaderCell.Value = "";
            for (int i = dataGridView1.Rows.Count, n = 0; n < i; n++)
            {
                dataGridView1[Column_number.Index, n].Value = "";
                dataGridView1[Column_position.Index, n].Value = "";
                dataGridView1[Column_line.Index, n].Value = "";
            }

            dataGridView1.CurrentCell = null;
            _filepos = null;
            _filename = "";
            _file = null;
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// Any exception while filling the grid leaves it cleared instead of half filled.
        /// </summary>
        protected virtual void UpdateData()
        {
            try
            {
                InternalUpdateData();
            }
            catch (Exception ex)
            {
                ClearData();
            }
        }

        /// <summary>
        /// Each failed step clears the grid: no connection, no stage, no position, a stack level
        /// below 0, no filename for the cache index, a file without lines, or a position that maps
        /// to no line.
        /// </summary>
        protected virtual void InternalUpdateData()
        {
            if (dataGridView1.Rows == null || dataGridView1.Rows.Count <= 0)
                return;

            int rows = dataGridView1.Rows.Count;

            if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected ||
                _Server.FileManager == null || _inputSource == InputSource.None || _filepos == null || _filepos.StackLevel < 0)
            {
                ClearData();
                return;
            }

            // ищем имя файла по индексу в таблице кеша файлов
            string filename = "";
            // The filename is looked up from the channel and cache index stored in _filepos.
            if (_Server.NcFunctions.GetProgramFilename(_filepos.ChannelNumber, _filepos.FileIndex,
                    out filename) != ErrorCodes.NoError ||
                String.IsNullOrEmpty(filename))
            {
                ClearData();
                return;
            }

            AbstractProgramFile file = _Server.FileManager.FindProgramFile(filename);
            if (!FileHasLines(file))
            {
                ClearData();
                return;
            }

            _file = file;
            // определяем индекс строки в коллекции по позиции кадра
            int line_index = _file.LinesList.GetLineIndexForPosition((int) _filepos.Filepos);
            if (line_index < 0)
            {
                ClearData();
                return;
            }

            _filename = filename;
            string ss = "";
            ss += _filename;
            Column_line.HeaderCell.Value = ss;

            int iFirstLine = line_index - _indent_of_FirstVisibleRow;
            if (iFirstLine < 0)
                iFirstLine = 0;
            int iHeadLine = line_index - iFirstLine;

            int iLastLine = _file.LinesList.GetCount() - iFirstLine;

            FileLineData fld = null;
            // Each filled row keeps its line data in Tag. GetChannelFileposInfo reads the Tag back
            // when the row is right-clicked.
            for (int n = 0; n < rows; n++)
            {
                fld = null;
                if (n >= iLastLine)
                {
                    dataGridView1[Column_number.Index, n].Value = "";
                    dataGridView1[Column_position.Index, n].Value = "";
                    dataGridView1[Column_line.Index, n].Value = "";
                    dataGridView1.Rows[n].Tag = null;
                    continue;
                }

                if (_file.LinesList != null)
                    fld = _file.LinesList.GetAt(iFirstLine + n);
                if (fld != null)
                {
                    dataGridView1[Column_number.Index, n].Value = (iFirstLine + n + 1).ToString();
                    dataGridView1[Column_position.Index, n].Value = fld.StartPosition.ToString();
                    dataGridView1[Column_line.Index, n].Value = fld.Line.TrimEnd();
                    dataGridView1.Rows[n].Tag = fld;
                }
                else
                {
                    dataGridView1[Column_number.Index, n].Value = "";
                    dataGridView1[Column_position.Index, n].Value = "";
                    dataGridView1[Column_line.Index, n].Value = "";
                    dataGridView1.Rows[n].Tag = null;
                }
            }

            // Selects the current line. If its row index lies beyond the grid, the indexer throws
            // and UpdateData clears the grid.
            dataGridView1.CurrentCell = dataGridView1[Column_line.Index, iHeadLine];
        }

        #endregion //Methods

        #region Events

        /// <summary>
        /// Only the right button opens the menu, and it is built for the file currently shown.
        /// </summary>
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            ViewContextMenu(e.Location, _file);
        }

        #endregion //Events

        #region ContextMenu

        /// <summary>
        /// Always returns a snapshot holding the active channel and the shown file. The stack
        /// level, cache index, position and line are filled in only when the row has line data and
        /// _filepos exists. Otherwise the stack level stays -1, so IsFileValid is false and no menu
        /// appears. The line number is recomputed from the row's start position plus one, so it is
        /// 1-based.
        /// </summary>
        protected virtual ChannelFileposInfo GetChannelFileposInfo(int colIndex, int rowIndex)
        {
            ChannelFileposInfo fpi = new ChannelFileposInfo();
            if (_activeChannel != null)
                fpi.chanNum = _activeChannel.Number;
            fpi.file = _file;
            if (rowIndex < 0)
                return fpi;

            try
            {
                FileLineData fld = dataGridView1.Rows[rowIndex].Tag as FileLineData;
                if (_filepos == null || fld == null)
                    return fpi;
                // Устанавливаем информацию о текущем файле.
                fpi.stack_level = _filepos.StackLevel;
                fpi.file_index = _filepos.FileIndex;
                fpi.filepos = fld.StartPosition;

                // Устанавливаем информацию о текущей позиции в файле.
                if (fpi.file.LinesList != null)
                    fpi.line_num = fpi.file.LinesList.GetLineIndexForPosition(fld.StartPosition) + 1;

                return fpi;
            }
            catch
            {
                return fpi;
            }
        }

        /// <summary>
        /// Shows a menu only over a cell or row header whose snapshot has a valid file. The first
        /// item is a disabled summary of channel, line and position, followed by three copy items
        /// and four search items.
        /// </summary>
        protected virtual void ViewContextMenuBase(System.Drawing.Point pt, AbstractProgramFile file)
        {
            try
            {
                if (!FileHasLines(file))
                    return;

                ChannelFileposInfo fpi = null;
                DataGridView.HitTestInfo hti = dataGridView1.HitTest(pt.X, pt.Y);
                if (hti.Type == DataGridViewHitTestType.Cell || hti.Type == DataGridViewHitTestType.RowHeader)
                {
                    fpi = GetChannelFileposInfo(hti.ColumnIndex, hti.RowIndex);
                    if (fpi == null || !fpi.IsFileValid)
                        return;
                }
                else
                    return;

                if (_contextMenuStrip != null)
                {
                    _contextMenuStrip.Dispose();
                    _contextMenuStrip = null;
                }

                _contextMenuStrip = new ContextMenuStrip();
                if (_contextMenuStrip == null)
                    return;

                _contextMenuStrip.Items.Clear();
                // The grid is kept in the menu's tag.
                _contextMenuStrip.Tag = dataGridView1;

                string text = "";
                bool bCursorActive = true;
                // The search and timing items are enabled only when the server is connected, the
                // channel state is Run, the stage is DriverOutput and the clicked line is valid.
                if (_Server == null || _Server.NcFunctions == null || _activeChannel == null || 
                    _Server.ConnectState != ConnectStates.Connected || _activeChannel.State != ChannelStates.Run ||
                    _inputSource != InputSource.DriverOutput)
                    bCursorActive = false;

                if (fpi.IsLineValid)
                {
                    text = "";
                    text += "Канал " + fpi.chanNum.ToString();
                    text += ", строка " + fpi.line_num.ToString();
                    text += ", позиция " + fpi.filepos.ToString();
                    ToolStripItem ssss = _contextMenuStrip.Items.Add(text);
                    ssss.Tag = new ContMenuItemProp(ContMenuItemTypes.TextToClipboard, dataGridView1, fpi);
                    ssss.Enabled = false;
                }
                else
                    bCursorActive = false;

                // The three copy items are always enabled, and all items share the same snapshot
                // object.
                text = "Текст в БО";
                ToolStripItem ssss2 = _contextMenuStrip.Items.Add(text);
                ssss2.Tag = new ContMenuItemProp(ContMenuItemTypes.TextToClipboard, dataGridView1, fpi);
                ssss2.Enabled = true;

                text = "Строки в БО";
                ToolStripItem ssss3 = _contextMenuStrip.Items.Add(text);
                ssss3.Tag = new ContMenuItemProp(ContMenuItemTypes.LinesToClipboard, dataGridView1, fpi);
                ssss3.Enabled = true;

                text = "Файл в БО";
                ToolStripItem ssss31 = _contextMenuStrip.Items.Add(text);
                ssss31.Tag = new ContMenuItemProp(ContMenuItemTypes.FileToClipboard, dataGridView1, fpi);
                ssss31.Enabled = true;

                // These four items share bCursorActive and differ only in the action kind stored
                // in their tags.
                text = "Поиск без предыстории";
                ToolStripItem ssss6 = _contextMenuStrip.Items.Add(text);
                ssss6.Tag = new ContMenuItemProp(ContMenuItemTypes.SearchWithoutPrehistory, dataGridView1, fpi);
                ssss6.Enabled = bCursorActive;

                text = "Поиск с предысторией";
                ToolStripItem ssss7 = _contextMenuStrip.Items.Add(text);
                ssss7.Tag = new ContMenuItemProp(ContMenuItemTypes.SearchWithPrehistory, dataGridView1, fpi);
                ssss7.Enabled = bCursorActive;

                text = "Определение времени работы (до кадра)";
                ToolStripItem ssss8 = _contextMenuStrip.Items.Add(text);
                ssss8.Tag = new ContMenuItemProp(ContMenuItemTypes.WorkTimeMeas, dataGridView1, fpi);
                ssss8.Enabled = bCursorActive;

                text = "Определение времени работы (вся УП)";
                ToolStripItem ssss9 = _contextMenuStrip.Items.Add(text);
                ssss9.Tag = new ContMenuItemProp(ContMenuItemTypes.WorkTimeMeasAll, dataGridView1, fpi);
                ssss9.Enabled = bCursorActive;

                // The handler is attached to each newly built menu; InternalDestroyControl
                // detaches it from the last one.
                _contextMenuStrip.ItemClicked += contextMenuStrip_ItemClicked;
                _contextMenuStrip.Show(dataGridView1, pt, ToolStripDropDownDirection.Default);


            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing when the grid has no selected row.
        /// </summary>
        protected virtual void ViewContextMenu(Point pt, AbstractProgramFile file)
        {
            try
            {
                if (dataGridView1 == null || dataGridView1.SelectedRows.Count <= 0)
                    return;

                ViewContextMenuBase(pt, file);
            }
            catch
            {
            }
        }

        protected void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            StripItemClicked(e);
        }

        /// <summary>
        /// Hides the menu, then runs the action only if the snapshot's file has lines. Any
        /// exception from the clipboard or the server is caught here.
        /// </summary>
        protected virtual void StripItemClicked(ToolStripItemClickedEventArgs e)
        {
            try
            {
                ContMenuItemProp prop = e.ClickedItem.Tag as ContMenuItemProp;
                if (prop == null)
                    return;

                _contextMenuStrip.Hide();
                bool bFile = FileHasLines(prop.fpi.file);
                string sss = "";
                int n = 0;
                FileLineData fld = null;
                switch (prop.type)
                {
                    case ContMenuItemTypes.TextToClipboard:
                        if (bFile)
                        {
                            // Normalizes line endings by turning CRLF into LF and then every LF
                            // into CRLF. For example, "a\nb\r\n" becomes "a\r\nb\r\n".
                            // FileToClipboard copies the content unchanged.
                            sss = prop.fpi.file.Content.Replace("\r\n", "\n");
                            sss = sss.Replace("\n", "\r\n");
                            Clipboard.SetText(sss);
                        }

                        break;

                    case ContMenuItemTypes.FileToClipboard:
                        if (bFile)
                        {
                            Clipboard.SetText(prop.fpi.file.Content);
                        }

                        break;

                    case ContMenuItemTypes.LinesToClipboard:
                        if (bFile)
                        {
                            // Writes one line per program line as "index, start position, text".
                            // The index is zero-based, unlike the 1-based numbers in the grid; a
                            // first line at position 0 reading "G1" gives "0, 0, G1".
                            for (n = 0; n < prop.fpi.file.LinesList.GetCount(); n++)
                            {
                                fld = prop.fpi.file.LinesList.GetAt(n);
                                sss += n.ToString() + ", " + fld.StartPosition.ToString() + ", " + fld.Line.TrimEnd() +
                                       "\r\n";
                            }

                            Clipboard.SetText(sss);
                        }

                        break;

                    // Both search items use the clicked line's position and differ only in the
                    // strategy.
                    case ContMenuItemTypes.SearchWithoutPrehistory:
                        if (bFile)
                        {
                            this.RunSearch(prop.fpi, SearchStrategy.WithoutHistory);
                        }

                        break;

                    case ContMenuItemTypes.SearchWithPrehistory:
                        if (bFile)
                        {
                            this.RunSearch(prop.fpi, SearchStrategy.WithHistory);
                        }

                        break;

                    case ContMenuItemTypes.WorkTimeMeas:
                        if (bFile)
                        {
                            this.RunSearch(prop.fpi, SearchStrategy.FromBeginingWithCalculations);
                        }

                        break;

                    case ContMenuItemTypes.WorkTimeMeasAll:
                        if (bFile)
                        {
                            // Uses int.MaxValue instead of the clicked line's position, with the
                            // same strategy as WorkTimeMeas. The snapshot is changed in place, so
                            // the value stays in that item's tag.
                            prop.fpi.filepos = int.MaxValue;
                            this.RunSearch(prop.fpi, SearchStrategy.FromBeginingWithCalculations);
                        }

                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Checks run in this order and return distinct codes. NullPointer means the server,
        /// channel or snapshot is missing. GenericError means the snapshot's channel is no longer
        /// the active one, the line is invalid or the strategy is Unknown. TransferError means the
        /// server is not connected. After that, the server's own code is returned.
        /// </summary>
        protected virtual ErrorCodes RunSearch(ChannelFileposInfo fpi, SearchStrategy strategy)
        {
            ErrorCodes res_err = ErrorCodes.NoError;
            if (_Server == null || _Server.NcFunctions == null || _activeChannel == null || fpi == null)
                return ErrorCodes.NullPointer;
            if (_activeChannel.Number != fpi.chanNum || !fpi.IsLineValid || strategy == SearchStrategy.Unknown)
                return ErrorCodes.GenericError;
            if (_Server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.TransferError;

            DRV_DATA_FPOS_T fpos = new DRV_DATA_FPOS_T();
            fpos.file_index = fpi.file_index;
            // IsLineValid has already ensured a non-negative position, so this cast keeps the
            // value; int.MaxValue stays 2147483647.
            fpos.filepos = (uint) fpi.filepos;
            fpos.stack_level = fpi.stack_level;
            res_err = _Server.NcFunctions.RunSearch(fpi.chanNum, fpos, strategy);
            if (res_err != ErrorCodes.NoError)
                return res_err;

            return ErrorCodes.NoError;
        }

        #endregion //ContextMenu

        #region Radio buttons

        private void radioButton_prepro_CheckedChanged(object sender, EventArgs e)
        {
            OnInputSourceChanged();
        }

        private void radioButton_trans_CheckedChanged(object sender, EventArgs e)
        {
            OnInputSourceChanged();
        }

        private void radioButton_buffer_CheckedChanged(object sender, EventArgs e)
        {
            OnInputSourceChanged();
        }

        private void radioButton_output_CheckedChanged(object sender, EventArgs e)
        {
            OnInputSourceChanged();
        }

        /// <summary>
        /// All four radio handlers come here. Whichever call first sees the new selection raises
        /// the counter, and the later calls see no change.
        /// </summary>
        protected virtual void OnInputSourceChanged()
        {
            var is2 = GetInputSource();
            if (_inputSource != is2)
            {
                _inputSource = is2;
                _update_counter++;
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which owns timer1, before the base cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected System.Windows.Forms.Timer timer1;
        protected System.Windows.Forms.DataGridViewTextBoxColumn Column_number;
        protected System.Windows.Forms.DataGridViewTextBoxColumn Column_position;
        protected System.Windows.Forms.DataGridViewTextBoxColumn Column_line;
        protected System.Windows.Forms.DataGridView dataGridView1;
        protected System.Windows.Forms.RadioButton radioButton_prepro;
        protected System.Windows.Forms.RadioButton radioButton_trans;
        protected System.Windows.Forms.RadioButton radioButton_buffer;
        protected System.Windows.Forms.RadioButton radioButton_output;

        /// <summary>
        /// Sets up the designer layout, a 500 ms timer interval and the output button checked by
        /// default. ReallocateControls later overwrites the positions and sizes set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column_number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_position = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_line = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.radioButton_prepro = new System.Windows.Forms.RadioButton();
            this.radioButton_trans = new System.Windows.Forms.RadioButton();
            this.radioButton_buffer = new System.Windows.Forms.RadioButton();
            this.radioButton_output = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_number,
            this.Column_position,
            this.Column_line});
            this.dataGridView1.Location = new System.Drawing.Point(0, 31);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.RowTemplate.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(240, 260);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
            // 
            // Column_number
            // 
            this.Column_number.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_number.HeaderText = "№";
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
            this.Column_line.HeaderText = "";
            this.Column_line.Name = "Column_line";
            this.Column_line.ReadOnly = true;
            this.Column_line.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // radioButton_prepro
            // 
            this.radioButton_prepro.Location = new System.Drawing.Point(3, 3);
            this.radioButton_prepro.Name = "radioButton_prepro";
            this.radioButton_prepro.Size = new System.Drawing.Size(61, 22);
            this.radioButton_prepro.TabIndex = 1;
            this.radioButton_prepro.Text = "Прп.";
            this.radioButton_prepro.UseVisualStyleBackColor = true;
            // 
            // radioButton_trans
            // 
            this.radioButton_trans.Location = new System.Drawing.Point(70, 3);
            this.radioButton_trans.Name = "radioButton_trans";
            this.radioButton_trans.Size = new System.Drawing.Size(61, 22);
            this.radioButton_trans.TabIndex = 2;
            this.radioButton_trans.Text = "Трн.";
            this.radioButton_trans.UseVisualStyleBackColor = true;
            // 
            // radioButton_buffer
            // 
            this.radioButton_buffer.Location = new System.Drawing.Point(126, 3);
            this.radioButton_buffer.Name = "radioButton_buffer";
            this.radioButton_buffer.Size = new System.Drawing.Size(61, 22);
            this.radioButton_buffer.TabIndex = 3;
            this.radioButton_buffer.Text = "Буф.";
            this.radioButton_buffer.UseVisualStyleBackColor = true;
            // 
            // radioButton_output
            // 
            this.radioButton_output.Checked = true;
            this.radioButton_output.Location = new System.Drawing.Point(179, 3);
            this.radioButton_output.Name = "radioButton_output";
            this.radioButton_output.Size = new System.Drawing.Size(61, 22);
            this.radioButton_output.TabIndex = 4;
            this.radioButton_output.TabStop = true;
            this.radioButton_output.Text = "Вых.";
            this.radioButton_output.UseVisualStyleBackColor = true;
            // 
            // LabProgramControlDebug
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.radioButton_output);
            this.Controls.Add(this.radioButton_buffer);
            this.Controls.Add(this.radioButton_trans);
            this.Controls.Add(this.radioButton_prepro);
            this.Controls.Add(this.dataGridView1);
            this.Name = "LabProgramControlDebug";
            this.Size = new System.Drawing.Size(240, 291);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion //Component Designer generated code
    }
}
