/*
 * Shows the entries of a MessageLog in a grid, in either active-messages or history mode, with a
 * description pane under the grid that follows the selected row. Setting LogMode, UseFilter,
 * EwiTypeFilter or MessageLog rebuilds the grid directly through UpdateDataGrids. The log's
 * ListChanged event only raises a flag, and a 500 ms timer rebuilds the grid later if receiving is
 * enabled. Selection changes, key commands sent through SendKeysToControl and the right-click
 * "Фильтровать" menu all end in UpdateDescription or AddNumberToFilter. In history mode those menu
 * clicks collect message numbers that the grid then hides.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    public class LogControl : BaseUserControl
    {
        /// <summary>
        /// Message numbers that UpdateData hides, but only in history mode and only while filterSet
        /// is true.
        /// </summary>
        private List<int> filterValues = new List<int>();
        private bool filterSet = false;
        private MessageLogs _LogMode;
        private EwiFilter _EwiTypeFilter = EwiFilter.All;
        private MessageLog _MessageLog = null;
        /// <summary>
        /// Raised by the log's ListChanged event and cleared by timer_GUI_Tick, which then rebuilds
        /// the grid. Repeated changes between two ticks cause only one rebuild.
        /// </summary>
        private bool _bMessageLogListChanged = false;
        /// <summary>
        /// Must be true before timer ticks apply pending list changes. SuspendReceiveData sets it
        /// to true and FreezeReceiveData sets it to false.
        /// </summary>
        private bool _bCanReceiveData;
        private int clickMouseOverRow;           // строка на которой сделан клик

        private NCIconsControl _NCIconsControl = new NCIconsControl();      // Графики иконок

        private System.ComponentModel.IContainer components;
        private Label labelHeader;
        private SplitContainer splitContainer1;
        private DataGridViewEx dataGridViewLog;
        private Label labelDescription;
        private Label labelHint;
        private Timer timer_GUI;
        /// <summary>
        /// The columns are added to the grid in this order, and UpdateData fills cells by index 0
        /// to 5 in the same order. Reordering them here or in InitializeComponent would put the
        /// values in the wrong columns.
        /// </summary>
        private DataGridViewImageColumn ColumnIcon;
        private DataGridViewTextBoxColumn ColumnKind;
        private DataGridViewTextBoxColumn ColumnDateTime;
        private DataGridViewTextBoxColumn ColumnChannelNumber;
        private DataGridViewTextBoxColumn ColumnNumber;
        private DataGridViewTextBoxColumn ColumnText;

        public LogControl()
        {
            InitializeComponent();
        }

        public MessageLogs LogMode
        {
            get { return _LogMode; }
            // Any assignment, even of the same mode, rebuilds the grid and resets the header text.
            set
            {
                _LogMode = value;
                UpdateView();
            }
        }

        public List<int> FilterValues
        {
            get { return filterValues; }
            // The list held before the assignment is emptied before it is replaced, so any caller
            // still holding it sees it cleared. This setter does not refresh the grid, so the new
            // values take effect on the next rebuild.
            set
            {
                if (filterValues != null)
                {
                    filterValues.Clear();
                }

                filterValues = value;
            }
        }

        public bool UseFilter
        {
            get { return filterSet; }
            set
            {
                // Only a real change triggers a rebuild, which avoids clearing and refilling the
                // grid for a redundant assignment.
                if (filterSet != value)
                {
                    filterSet = value;
                    UpdateView();
                }
            }
        }

        public void AddNumberToFilter(int num)
        {
            // Duplicates are ignored, so clicking filter twice on the same number leaves the list
            // unchanged and does no rebuild.
            if (filterValues.Contains(num))
            {
                return;
            }
            else
            {
                filterValues.Add(num);
                UpdateView();
            }
        }

        /// <summary>
        /// Sets the header from the mode, then rebuilds the rows, with drawing suspended so the
        /// intermediate empty grid is not painted.
        /// </summary>
        private void UpdateView()
        {
            SuspendDrawing();

            if (LogMode == MessageLogs.ActiveMessages)
            {
                labelHeader.Text = @"Активные сообщения";
            }
            else
            {
                labelHeader.Text = @"Журнал сообщений";
            }

            UpdateDataGrids();
            ResumeDrawing();
        }

        public void ClearLogMessagesIfLogActive()
        {
            // Only the history can be cleared; in active-messages mode the call does nothing.
            if (LogMode == MessageLogs.MessageHistory)
            {
                Singleton<EvvaVo.MessageLog>.Instance.ClearMessagesHistory();
                UpdateView();
            }
        }

        public event LogSelectionChangedEventHandler LogSelectionChanged;

        public int SelectionCount
        {
            get { return dataGridViewLog.SelectedRows.Count; }
        }

        public EwiFilter EwiTypeFilter
        {
            get { return _EwiTypeFilter; }
            set
            {
                _EwiTypeFilter = value;
                UpdateDataGrids();
            }
        }

        public MessageLog MessageLog
        {
            get { return _MessageLog; }

            // Assigning null stores it without refreshing or subscribing. A non-null log is shown
            // at once and subscribed to ListChanged, so later changes reach the timer.
            set
            {
                _MessageLog = value;

                if (value != null)
                {
                    UpdateDataGrids();
                    UpdateView();
                    _MessageLog.ListChanged += _MessageLog_ListChanged;
                }
            }
        }

        /// <summary>
        /// Only raises a flag. The grid work happens later in timer_GUI_Tick rather than inside the
        /// event.
        /// </summary>
        private void _MessageLog_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            _bMessageLogListChanged = true;
        }

        /// <summary>
        /// Chooses one of ten lists from the two settings, type filter and mode, and reads them
        /// from _MessageLog, so MessageLog must be assigned first. The work runs through
        /// SafeInvoke, and LogSelectionChanged plus a description refresh follow every rebuild.
        /// </summary>
        private void UpdateDataGrids()
        {
            EvvaVo.DlgVoid updateAction = delegate ()
            {
                SuspendDrawing();

                if (_EwiTypeFilter == EwiFilter.Error)
                {
                    // Error shows AllErrorList in history mode and ActiveAllErrorList in active
                    // mode. The other branches pair their lists the same way.
                    UpdateData(_LogMode == MessageLogs.ActiveMessages ? _MessageLog.ActiveAllErrorList : _MessageLog.AllErrorList);
                }
                else if (_EwiTypeFilter == EwiFilter.Info)
                {
                    UpdateData(_LogMode == MessageLogs.ActiveMessages ? _MessageLog.ActiveInfoList : _MessageLog.InfoList);
                }
                else if (_EwiTypeFilter == EwiFilter.Warning)
                {
                    UpdateData(_LogMode == MessageLogs.ActiveMessages ? _MessageLog.ActiveWarningList : _MessageLog.WarningList);
                }
                else if (_EwiTypeFilter == EwiFilter.DevInfo)
                {
                    UpdateData(_LogMode == MessageLogs.ActiveMessages ? _MessageLog.ActiveDevInfoList : _MessageLog.DevInfoList);
                }
                else
                {
                    // EwiFilter.All, or any value not matched above, shows the full message list.
                    UpdateData(_LogMode == MessageLogs.ActiveMessages ? _MessageLog.ActiveMessagesList : _MessageLog.MessageList);
                }

                if (LogSelectionChanged != null) { LogSelectionChanged(this, new EventArgs()); }

                UpdateDescription();
                ResumeDrawing();
            };

            SafeInvoke(updateAction);
        }

        private void UpdateData(List<AbstractEWI> list)
        {
            // A setting of zero or less means no limit; a positive value caps how many rows are
            // added.
            int maxItems = Singleton<PcNcTerminalCommon.SettingsContainer>.Instance.LayoutSettings.LogMessagesVisible;
            bool useMaxItems = maxItems > 0;

            // Rows are always rebuilt from scratch, so selection and scroll position are not
            // preserved across a rebuild.
            dataGridViewLog.Rows.Clear();

            try
            {
                foreach (AbstractEWI evt in list)
                {
                    // DevInfo messages are shown only while the current user level is NcUserLevel.NcDeveloper.
                    // All other types are always shown.
                    if (evt.Type != EwiTypes.DevInfo || Singleton<ConnectionManager>.Instance.userManager.CurrentLevel == NcUserLevel.NcDeveloper)
                    {
                        // A row is hidden only when all three hold: history mode, filtering on,
                        // and a number in filterValues. For example, with filterValues {42} and
                        // UseFilter true, message 42 is dropped from the history but still shows
                        // in active mode.
                        if (LogMode != MessageLogs.MessageHistory || !filterValues.Contains(evt.Number) || !filterSet)
                        {
                            int rowNumber = dataGridViewLog.Rows.Add();
                            DataGridViewRow row = dataGridViewLog.Rows[rowNumber];

                            // Maps the message type to its status icon; any unlisted type gets the
                            // question icon.
                            PcNcTerminalCommon.Icons ic = PcNcTerminalCommon.Icons.None;
                            switch (evt.Type)
                            {
                                case EwiTypes.Error: ic = PcNcTerminalCommon.Icons.Status_Error; break;
                                case EwiTypes.Warning: ic = PcNcTerminalCommon.Icons.Status_Warning; break;
                                case EwiTypes.Info: ic = PcNcTerminalCommon.Icons.Status_Inform; break;
                                case EwiTypes.DevInfo: ic = PcNcTerminalCommon.Icons.Status_DevInfo; break;
                                default: ic = PcNcTerminalCommon.Icons.Status_Question; break;
                            }

                            // The shared icon control is sized one pixel smaller than the cell and
                            // given the cell's background before each bitmap is rendered.
                            Size s = row.Cells[0].Size; s.Width -= 1; s.Height -= 1;
                            _NCIconsControl.Size = s;
                            _NCIconsControl.BackColor = row.Cells[0].Style.BackColor;

                            row.Cells[0].Value = _NCIconsControl.GetBitmap(ic);

                            row.Cells[1].Value = evt.Kind;
                            // Stored as local time; the column's "T" format then displays only the
                            // long time part.
                            row.Cells[2].Value = evt.DateTime.ToLocalTime();
                            row.Cells[3].Value = evt.ChannelNumber;
                            row.Cells[4].Value = evt.Number;

                            string shortDescription;
                            string fullDescription;
                            ErrorHint errorHint;
                            // The grid text is the short description from the EWI handler, or the
                            // message's own StringData when that lookup does not return NoError.
                            ErrorCodes ret = _Server.EwiHandler.GetEwiDescription(evt, out shortDescription, out fullDescription, out errorHint);
                            row.Cells[5].Value = ret == ErrorCodes.NoError ? shortDescription : evt.StringData;

                            // The message object is kept in Tag so UpdateDescription and
                            // GetCurrentMessageText can look it up again from the current row.
                            row.Tag = evt;

                            if (useMaxItems)
                            {
                                maxItems--;

                                // With a limit of 3, the third added row brings maxItems to 0, and
                                // the throw leaves the loop; the catch below only logs it, so the
                                // grid keeps exactly 3 rows.
                                if (maxItems <= 0)
                                {
                                    throw new ArgumentOutOfRangeException();
                                }
                            }

                        }
                    }
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Reads the message from CurrentRow, not from SelectedRows. It returns an empty string
        /// when nothing is selected or the row has no message, and a fixed Russian text when the
        /// description lookup fails.
        /// </summary>
        public string GetCurrentMessageText()
        {
            if (dataGridViewLog.SelectedRows.Count == 0)
            {
                return "";
            }

            AbstractEWI evt = (AbstractEWI)dataGridViewLog.CurrentRow.Tag;

            if (evt == null)
            {
                return "";
            }

            string shortDescription = "";
            string fullDescription = "";
            ErrorHint errorHint;
            ErrorCodes ret = _Server.EwiHandler.GetEwiDescription(evt, out shortDescription, out fullDescription, out errorHint);

            return ret != ErrorCodes.NoError ? @"Не удалось получить описание ошибки" : fullDescription;
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            BackColor = interfaceSettings.ControlBackColor;

            labelHeader.ForeColor = interfaceSettings.HeaderForeColor;
            labelHeader.BackColor = interfaceSettings.HeaderBackColor;
            labelHeader.Font = interfaceSettings.HeaderFont;

            labelDescription.ForeColor = interfaceSettings.ControlForeColor;
            labelDescription.BackColor = interfaceSettings.ControlBackColor;
            labelDescription.Font = interfaceSettings.PropertyGridFont;

            labelHint.ForeColor = interfaceSettings.ControlForeColor;
            labelHint.BackColor = interfaceSettings.ControlBackColor;
            // The hint uses a bold copy of the property grid font so it stands out from the
            // description below it.
            labelHint.Font = new Font(interfaceSettings.PropertyGridFont, FontStyle.Bold);

            // Makes the lower panel exactly tall enough for the configured number of description
            // lines. For example, with a container height of 358, a text height of 60 and a
            // splitter width of 4, the splitter lands at 294. The hint gets one line and the
            // description the remaining height.
            int infoLabelHeight = TerminalUtilities.GetTextHeightForNumberLines(interfaceSettings.PropertyGridFont, interfaceSettings.PropertyGridDescriptionLines);
            int titleLabelHeight = TerminalUtilities.GetTextHeightForNumberLines(interfaceSettings.PropertyGridFont, 1);
            splitContainer1.SplitterDistance = splitContainer1.Height - infoLabelHeight - splitContainer1.SplitterWidth;
            labelHint.Height = titleLabelHeight;
            labelDescription.Height = infoLabelHeight - titleLabelHeight;

            dataGridViewLog.Font = interfaceSettings.LogFont;
            dataGridViewLog.ForeColor = interfaceSettings.ControlForeColor;
            dataGridViewLog.DefaultCellStyle.BackColor = interfaceSettings.ControlBackColor;
            dataGridViewLog.BackgroundColor = interfaceSettings.ControlBackColor;
            dataGridViewLog.DefaultCellStyle.SelectionBackColor = interfaceSettings.SelectionBackColor;
            dataGridViewLog.DefaultCellStyle.SelectionForeColor = interfaceSettings.SelectionForeColor;
            dataGridViewLog.ColumnHeadersDefaultCellStyle.BackColor = interfaceSettings.HeaderBackColor;
            dataGridViewLog.ColumnHeadersDefaultCellStyle.ForeColor = interfaceSettings.HeaderForeColor;
        }

        /// <summary>
        /// With no selection both labels are blanked. A row without a message returns early and
        /// leaves the previous text in place. Otherwise the full description, or a failure text, is
        /// shown together with the hint text for the returned ErrorHint.
        /// </summary>
        private void UpdateDescription()
        {
            if (dataGridViewLog.SelectedRows.Count == 0)
            {
                labelDescription.Text = "";
                labelHint.Text = "";
                labelHint.Visible = true;

                return;
            }

            AbstractEWI evt = (AbstractEWI)dataGridViewLog.CurrentRow.Tag;
            if (evt == null)
            {
                return;
            }

            string shortDescription = "";
            string fullDescription = "";
            ErrorHint errorHint = 0;
            ErrorCodes ret = _Server.EwiHandler.GetEwiDescription(evt, out shortDescription, out fullDescription, out errorHint);
            if (ret != ErrorCodes.NoError)
            {
                labelDescription.Text = "Не удалось получить описание ошибки";
            }
            else
            {
                labelDescription.Text = fullDescription;
            }

            labelHint.Text = _Server.EwiHandler.GetErrorHintDescription(errorHint);
            labelHint.Visible = true;
        }

        public override void SendKeysToControl(string keys)
        {
            // Focus goes to the grid first, so keys passed on through SendKeys.Send land in the
            // grid. The four navigation keys are handled here, and each of them also refreshes the
            // description.
            dataGridViewLog.Focus();

            switch (keys)
            {
                case @"{UP}": SelectionUp(); break;
                case @"{DOWN}": SelectionDown(); break;
                case @"{PGUP}": PageUp(); break;
                case @"{PGDN}": PageDown(); break;
                default:
                    SendKeys.Send(keys);
                    break;
            }
        }

        /// <summary>
        /// Jumps forward by the number of visible rows, counted from the selected row. For example,
        /// with 10 visible rows, row 5 selected and 50 rows in all, row 14 is selected; if the jump
        /// would reach or pass the end, the last row is selected instead.
        /// </summary>
        private void PageDown()
        {
            if (dataGridViewLog.SelectedRows.Count == 0)
            {
                return;
            }

            int displayRows = dataGridViewLog.DisplayedRowCount(true);
            int firstDisplayedRow = dataGridViewLog.SelectedRows[0].Index;
            if (displayRows + firstDisplayedRow < dataGridViewLog.Rows.Count)
            {
                dataGridViewLog.ClearSelection();
                dataGridViewLog.CurrentCell = dataGridViewLog.Rows[displayRows + firstDisplayedRow - 1].Cells[0];
                dataGridViewLog.Rows[displayRows + firstDisplayedRow - 1].Selected = true;

                UpdateDescription();
            }
            else
            {
                dataGridViewLog.ClearSelection();
                dataGridViewLog.CurrentCell = dataGridViewLog.Rows[dataGridViewLog.Rows.Count - 1].Cells[0];
                dataGridViewLog.Rows[dataGridViewLog.Rows.Count - 1].Selected = true;

                UpdateDescription();
            }
        }

        /// <summary>
        /// Jumps back by the number of visible rows. For example, with 10 visible rows, row 25
        /// selected moves to row 15, while row 8 or row 10 selected moves to row 0.
        /// </summary>
        private void PageUp()
        {
            if (dataGridViewLog.SelectedRows.Count == 0)
            {
                return;
            }

            int displayRows = dataGridViewLog.DisplayedRowCount(true);
            int firstDisplayedRow = dataGridViewLog.SelectedRows[0].Index;
            if (firstDisplayedRow - displayRows > 0)
            {
                dataGridViewLog.ClearSelection();
                dataGridViewLog.CurrentCell = dataGridViewLog.Rows[firstDisplayedRow - displayRows].Cells[0];
                dataGridViewLog.Rows[firstDisplayedRow - displayRows].Selected = true;

                UpdateDescription();
            }
            else
            {
                dataGridViewLog.ClearSelection();
                dataGridViewLog.CurrentCell = dataGridViewLog.Rows[0].Cells[0];
                dataGridViewLog.Rows[0].Selected = true;

                UpdateDescription();
            }
        }

        /// <summary>
        /// Does nothing with no selection or when the last row is already selected. Otherwise it
        /// moves both the current cell and the selection one row down.
        /// </summary>
        private void SelectionDown()
        {
            if (dataGridViewLog.SelectedRows.Count > 0)
            {
                int row = dataGridViewLog.SelectedRows[0].Index;
                if (row == dataGridViewLog.RowCount - 1)
                {
                    return;
                }

                dataGridViewLog.ClearSelection();
                dataGridViewLog.CurrentCell = dataGridViewLog.Rows[row + 1].Cells[0];
                dataGridViewLog.Rows[row + 1].Selected = true;

                UpdateDescription();
            }
        }

        /// <summary>
        /// Does nothing with no selection or at row 0. Otherwise it moves both the current cell and
        /// the selection one row up.
        /// </summary>
        private void SelectionUp()
        {
            if (dataGridViewLog.SelectedRows.Count > 0)
            {
                int row = dataGridViewLog.SelectedRows[0].Index;
                if (row < 1)
                {
                    return;
                }

                dataGridViewLog.ClearSelection();
                dataGridViewLog.CurrentCell = dataGridViewLog.Rows[row - 1].Cells[0];
                dataGridViewLog.Rows[row - 1].Selected = true;

                UpdateDescription();
            }
        }

        private void dataGridViewLog_SelectionChanged(object sender, EventArgs e)
        {
            UpdateDescription();
        }

        /// <summary>
        /// The first row of the grid is always painted light yellow, whatever message it holds.
        /// </summary>
        private void dataGridViewLog_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex == 0)
            {
                e.CellStyle.BackColor = System.Drawing.Color.LightYellow;
            }
        }

        private void labelDescription_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on the timer's 500 ms interval. It checks both flags, so list changes made while
        /// receiving is frozen are kept pending and applied on the first tick after it is enabled
        /// again.
        /// </summary>
        private void timer_GUI_Tick(object sender, EventArgs e)
        {
            if (_bMessageLogListChanged && _bCanReceiveData)
            {
                _bMessageLogListChanged = false;
                UpdateDataGrids();
            }
        }

        public void SuspendReceiveData()
        {
            // Setting the flag to true lets timer ticks apply pending list changes again.
            _bCanReceiveData = true;
        }

        public void FreezeReceiveData()
        {
            // While false, ListChanged still raises the pending flag but the grid is not rebuilt.
            _bCanReceiveData = false;
        }

        /// <summary>
        /// The context menu exists only in history mode and only for the right button. The clicked
        /// row index is stored for the menu handler; HitTest gives -1 outside any row, so then no
        /// row is selected and the menu item does nothing.
        /// </summary>
        private void dataGridViewLog_MouseClick(object sender, MouseEventArgs e)
        {
            if (LogMode != MessageLogs.MessageHistory)
            {
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                var m = new ContextMenu();
                m.MenuItems.Add(new MenuItem("Фильтровать"));
                m.MenuItems[0].Click += AddToFilterMenu_Click;
                DataGridView.HitTestInfo h = dataGridViewLog.HitTest(e.X, e.Y);
                clickMouseOverRow = h.RowIndex;
                if (clickMouseOverRow >= 0)
                {
                    dataGridViewLog.Rows[clickMouseOverRow].Selected = true;
                }
                m.Show(dataGridViewLog, new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Reads the number from the cell of the row stored at right-click time, found by column
        /// name, and adds it to the filter, which rebuilds the grid.
        /// </summary>
        private void AddToFilterMenu_Click(object sender, EventArgs e)
        {
            if (clickMouseOverRow >= 0)
            {
                AddNumberToFilter((int)dataGridViewLog.Rows[clickMouseOverRow].Cells["ColumnNumber"].Value);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the header label, a horizontal split container with the log grid above the hint
        /// and description labels, and the GUI timer. The timer is enabled here with a 500 ms
        /// interval, so polling starts as soon as the control is created.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle dateTimeCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle channelNumberCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle numberCellStyle = new DataGridViewCellStyle();
            labelHeader = new Label();
            splitContainer1 = new SplitContainer();
            dataGridViewLog = new DataGridViewEx();
            ColumnIcon = new DataGridViewImageColumn();
            ColumnKind = new DataGridViewTextBoxColumn();
            ColumnDateTime = new DataGridViewTextBoxColumn();
            ColumnChannelNumber = new DataGridViewTextBoxColumn();
            ColumnNumber = new DataGridViewTextBoxColumn();
            ColumnText = new DataGridViewTextBoxColumn();
            labelDescription = new Label();
            labelHint = new Label();
            timer_GUI = new Timer(components);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridViewLog).BeginInit();
            SuspendLayout();
            // 
            // labelHeader
            // 
            labelHeader.Dock = DockStyle.Top;
            labelHeader.Location = new Point(0, 0);
            labelHeader.Name = "labelHeader";
            labelHeader.Size = new Size(586, 32);
            labelHeader.TabIndex = 2;
            labelHeader.Text = "Активные сообщения";
            labelHeader.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // splitContainer1
            // 
            splitContainer1.BorderStyle = BorderStyle.FixedSingle;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 32);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Orientation = Orientation.Horizontal;
            splitContainer1.Panel1.Controls.Add(dataGridViewLog);
            splitContainer1.Panel2.Controls.Add(labelDescription);
            splitContainer1.Panel2.Controls.Add(labelHint);
            splitContainer1.Size = new Size(586, 358);
            splitContainer1.SplitterDistance = 289;
            splitContainer1.TabIndex = 5;
            // 
            // dataGridViewLog
            // 
            dataGridViewLog.AllowUserToAddRows = false;
            dataGridViewLog.AllowUserToDeleteRows = false;
            dataGridViewLog.AllowUserToResizeColumns = false;
            dataGridViewLog.AllowUserToResizeRows = false;
            dataGridViewLog.BorderStyle = BorderStyle.None;
            dataGridViewLog.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerCellStyle.BackColor = SystemColors.Control;
            headerCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            headerCellStyle.ForeColor = SystemColors.WindowText;
            headerCellStyle.SelectionBackColor = SystemColors.Highlight;
            headerCellStyle.SelectionForeColor = SystemColors.HighlightText;
            headerCellStyle.WrapMode = DataGridViewTriState.True;
            dataGridViewLog.ColumnHeadersDefaultCellStyle = headerCellStyle;
            dataGridViewLog.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewLog.Columns.AddRange(new DataGridViewColumn[] {
                ColumnIcon,
                ColumnKind,
                ColumnDateTime,
                ColumnChannelNumber,
                ColumnNumber,
                ColumnText});
            dataGridViewLog.Dock = DockStyle.Fill;
            dataGridViewLog.EnableHeadersVisualStyles = false;
            dataGridViewLog.Location = new Point(0, 0);
            dataGridViewLog.MultiSelect = false;
            dataGridViewLog.Name = "dataGridViewLog";
            dataGridViewLog.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewLog.RowHeadersVisible = false;
            dataGridViewLog.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridViewLog.Size = new Size(584, 287);
            dataGridViewLog.TabIndex = 1;
            dataGridViewLog.CellFormatting += dataGridViewLog_CellFormatting;
            dataGridViewLog.SelectionChanged += dataGridViewLog_SelectionChanged;
            dataGridViewLog.MouseClick += dataGridViewLog_MouseClick;
            // 
            // ColumnIcon
            // 
            ColumnIcon.HeaderText = "";
            ColumnIcon.Name = "ColumnIcon";
            ColumnIcon.Width = 22;
            // 
            // ColumnKind
            // 
            ColumnKind.DataPropertyName = "Kind";
            ColumnKind.HeaderText = "Вид";
            ColumnKind.Name = "ColumnKind";
            ColumnKind.ReadOnly = true;
            ColumnKind.Resizable = DataGridViewTriState.False;
            ColumnKind.SortMode = DataGridViewColumnSortMode.NotSortable;
            ColumnKind.Width = 48;
            // 
            // ColumnDateTime
            // 
            ColumnDateTime.DataPropertyName = "DateTime";
            dateTimeCellStyle.Format = "T";
            dateTimeCellStyle.NullValue = null;
            ColumnDateTime.DefaultCellStyle = dateTimeCellStyle;
            ColumnDateTime.HeaderText = "Время";
            ColumnDateTime.Name = "ColumnDateTime";
            ColumnDateTime.ReadOnly = true;
            ColumnDateTime.Resizable = DataGridViewTriState.False;
            ColumnDateTime.SortMode = DataGridViewColumnSortMode.NotSortable;
            ColumnDateTime.Width = 64;
            // 
            // ColumnChannelNumber
            // 
            ColumnChannelNumber.DataPropertyName = "ChannelNumber";
            channelNumberCellStyle.Alignment = DataGridViewContentAlignment.TopRight;
            ColumnChannelNumber.DefaultCellStyle = channelNumberCellStyle;
            ColumnChannelNumber.HeaderText = "Канал";
            ColumnChannelNumber.Name = "ColumnChannelNumber";
            ColumnChannelNumber.ReadOnly = true;
            ColumnChannelNumber.Resizable = DataGridViewTriState.False;
            ColumnChannelNumber.SortMode = DataGridViewColumnSortMode.NotSortable;
            ColumnChannelNumber.Width = 64;
            // 
            // ColumnNumber
            // 
            ColumnNumber.DataPropertyName = "Number";
            numberCellStyle.Alignment = DataGridViewContentAlignment.TopRight;
            ColumnNumber.DefaultCellStyle = numberCellStyle;
            ColumnNumber.HeaderText = "Номер";
            ColumnNumber.Name = "ColumnNumber";
            ColumnNumber.ReadOnly = true;
            ColumnNumber.Resizable = DataGridViewTriState.False;
            ColumnNumber.SortMode = DataGridViewColumnSortMode.NotSortable;
            ColumnNumber.Width = 64;
            // 
            // ColumnText
            // 
            ColumnText.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnText.DataPropertyName = "Text";
            ColumnText.HeaderText = "Текст";
            ColumnText.Name = "ColumnText";
            ColumnText.ReadOnly = true;
            ColumnText.Resizable = DataGridViewTriState.False;
            ColumnText.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // labelDescription
            // 
            labelDescription.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            labelDescription.Location = new Point(0, 17);
            labelDescription.Name = "labelDescription";
            labelDescription.Size = new Size(584, 46);
            labelDescription.TabIndex = 5;
            labelDescription.Text = "text";
            labelDescription.Click += labelDescription_Click;
            // 
            // labelHint
            // 
            labelHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            labelHint.Location = new Point(0, 0);
            labelHint.Name = "labelHint";
            labelHint.Size = new Size(584, 17);
            labelHint.TabIndex = 6;
            labelHint.Text = "text";
            labelHint.TextAlign = ContentAlignment.MiddleLeft;
            labelHint.Visible = false;
            // 
            // timer_GUI
            // 
            timer_GUI.Enabled = true;
            timer_GUI.Interval = 500;
            timer_GUI.Tick += timer_GUI_Tick;
            // 
            // LogControl
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(splitContainer1);
            Controls.Add(labelHeader);
            Name = "LogControl";
            Size = new Size(586, 390);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridViewLog).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Chooses which message type UpdateDataGrids shows; each named value selects its own pair
        /// of active and history lists.
        /// </summary>
        public enum EwiFilter
        {
            All = 0,      // Фильтр отображения "Все сообщения"
            Error,        // Фильтр отображения "Только ошибки"   
            Warning,      // Фильтр отображения "Только предупреждения"
            Info,         // Фильтр отображения "Только информационные сообщения"
            DevInfo,      // Фильтр отображения "Только информация для разработчиков"
        } 
    }
}
