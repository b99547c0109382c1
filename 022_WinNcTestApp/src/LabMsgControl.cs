/*
 * Shows channel messages in a virtual-mode grid backed by a bounded list of captured messages.
 * InternalInitControl clears the list and subscribes Msg_ChangeChannelMsg to the message event of
 * each channel that has one. Each event becomes a MsgData appended at the end, and the oldest
 * entries are dropped so the list never outgrows _rowCount. The grid asks for cell text through
 * CellValueNeeded. A 500 ms timer repaints it only when _data_changed is set and the view is not
 * stopped. The stop check box freezes repaints, and the buffer text box resizes both the list and
 * the grid.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// The grid always has _rowCount rows, however many messages exist; rows past the end of the
    /// list show only their number.
    /// </summary>
    public class LabMsgControl : AbstractBaseControlLab
    {
        protected System.ComponentModel.IContainer components;
        protected CheckBox checkBox_stop;
        protected Button button_clear;
        protected Label label_buffer;
        protected TextBox textBox_buffer;
        protected DataGridView dataGridView1;
        protected Timer timer1;
        protected DataGridViewTextBoxColumn col_num;
        protected DataGridViewTextBoxColumn col_time;
        protected DataGridViewTextBoxColumn col_chan;
        protected DataGridViewTextBoxColumn col_fpos;
        protected DataGridViewTextBoxColumn col_fInd;
        protected DataGridViewTextBoxColumn col_st_lev;
        protected DataGridViewTextBoxColumn col_text;
        protected DataGridViewTextBoxColumn col_filename;

        public LabMsgControl()
        {
            // The list is created before InitializeComponent, so it exists by the time the grid's
            // row count is set and cell values are requested.
            _msgDataList = new List<MsgData>();

            InitializeComponent();

            // Grid rows and the buffer text box both start from the field default of 1024.
            dataGridView1.RowCount = (int)_rowCount;
            textBox_buffer.Text = _rowCount.ToString( CultureInfo.InvariantCulture);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container also releases timer1, which was created inside it.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            checkBox_stop = new CheckBox();
            button_clear = new Button();
            label_buffer = new Label();
            textBox_buffer = new TextBox();
            dataGridView1 = new DataGridView();
            timer1 = new Timer(components);
            col_num = new DataGridViewTextBoxColumn();
            col_time = new DataGridViewTextBoxColumn();
            col_chan = new DataGridViewTextBoxColumn();
            col_fpos = new DataGridViewTextBoxColumn();
            col_fInd = new DataGridViewTextBoxColumn();
            col_st_lev = new DataGridViewTextBoxColumn();
            col_text = new DataGridViewTextBoxColumn();
            col_filename = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // checkBox_stop
            checkBox_stop.Location = new Point(3, 202);
            checkBox_stop.Name = "checkBox_stop";
            checkBox_stop.Size = new Size(91, 24);
            checkBox_stop.TabIndex = 1;
            checkBox_stop.Text = "Остановить";
            checkBox_stop.UseVisualStyleBackColor = true;
            checkBox_stop.CheckedChanged += new EventHandler(checkBox_stop_CheckedChanged);
            // button_clear
            button_clear.Location = new Point(87, 202);
            button_clear.Name = "button_clear";
            button_clear.Size = new Size(64, 23);
            button_clear.TabIndex = 2;
            button_clear.Text = "Очистить";
            button_clear.UseVisualStyleBackColor = true;
            button_clear.Click += new EventHandler(button_clear_Click);
            // label_buffer
            label_buffer.Location = new Point(157, 207);
            label_buffer.Name = "label_buffer";
            label_buffer.Size = new Size(59, 23);
            label_buffer.TabIndex = 3;
            label_buffer.Text = "Буфер, строк";
            label_buffer.TextAlign = ContentAlignment.MiddleRight;
            // textBox_buffer
            textBox_buffer.Location = new Point(222, 204);
            textBox_buffer.Name = "textBox_buffer";
            textBox_buffer.Size = new Size(53, 20);
            textBox_buffer.TabIndex = 4;
            textBox_buffer.Text = "1024";
            textBox_buffer.TextChanged += new EventHandler(textBox_buffer_TextChanged);
            // dataGridView1
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { col_num, col_time, col_chan, col_fpos, col_fInd, col_st_lev, col_text, col_filename });
            dataGridView1.Location = new Point(9, 3);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowHeadersWidth = 30;
            dataGridView1.RowTemplate.Height = 18;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(275, 134);
            dataGridView1.TabIndex = 5;
            dataGridView1.VirtualMode = true;
            dataGridView1.CellValueNeeded += new DataGridViewCellValueEventHandler(dataGridView1_CellValueNeeded);
            // timer1
            timer1.Enabled = true;
            timer1.Interval = 500;
            timer1.Tick += new EventHandler(timer1_Tick);
            // col_num
            col_num.Frozen = true;
            col_num.HeaderText = "№";
            col_num.Name = "col_num";
            col_num.ReadOnly = true;
            col_num.SortMode = DataGridViewColumnSortMode.NotSortable;
            col_num.Width = 30;
            // col_time
            col_time.Frozen = true;
            col_time.HeaderText = "Time";
            col_time.Name = "col_time";
            col_time.ReadOnly = true;
            col_time.SortMode = DataGridViewColumnSortMode.NotSortable;
            col_time.Width = 120;
            // col_chan
            col_chan.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            col_chan.Frozen = true;
            col_chan.HeaderText = "Ch";
            col_chan.Name = "col_chan";
            col_chan.ReadOnly = true;
            col_chan.SortMode = DataGridViewColumnSortMode.NotSortable;
            col_chan.Width = 25;
            // col_fpos
            col_fpos.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            col_fpos.HeaderText = "Fp";
            col_fpos.Name = "col_fpos";
            col_fpos.ReadOnly = true;
            col_fpos.SortMode = DataGridViewColumnSortMode.NotSortable;
            col_fpos.Width = 25;
            // col_fInd
            col_fInd.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            col_fInd.HeaderText = "Fi";
            col_fInd.Name = "col_fInd";
            col_fInd.ReadOnly = true;
            col_fInd.SortMode = DataGridViewColumnSortMode.NotSortable;
            col_fInd.Width = 25;
            // col_st_lev
            col_st_lev.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            col_st_lev.HeaderText = "St";
            col_st_lev.Name = "col_st_lev";
            col_st_lev.ReadOnly = true;
            col_st_lev.SortMode = DataGridViewColumnSortMode.NotSortable;
            col_st_lev.Width = 25;
            // col_text
            col_text.HeaderText = "Text";
            col_text.Name = "col_text";
            col_text.ReadOnly = true;
            col_text.SortMode = DataGridViewColumnSortMode.NotSortable;
            col_text.Width = 150;
            // col_filename
            col_filename.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col_filename.HeaderText = "Filename";
            col_filename.Name = "col_text";
            col_filename.ReadOnly = true;
            col_filename.SortMode = DataGridViewColumnSortMode.NotSortable;
            // LabMsgControl
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataGridView1);
            Controls.Add(textBox_buffer);
            Controls.Add(label_buffer);
            Controls.Add(button_clear);
            Controls.Add(checkBox_stop);
            Name = "LabMsgControl";
            Size = new Size(287, 229);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        // обертка для дочерних классов
        protected virtual DataGridViewRow GetSelectedRow()
        {
            // Returns null when nothing is selected; with MultiSelect off and FullRowSelect on,
            // index 0 is the whole selection.
            if (dataGridView1.SelectedRows == null || dataGridView1.SelectedRows.Count <= 0)
            {
                return null;
            }

            return dataGridView1.SelectedRows[0];
        }

        /// <summary>
        /// Таймер
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // While stopped, no repaint happens even if the flag is set.
            if (_stopped)
            {
                return;
            }

            if (!_data_changed)
            {
                return;
            }

            // The flag is cleared before Invalidate, so a message arriving afterwards sets it
            // again for the next tick.
            _data_changed = false;
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// Останов
        /// </summary>
        private void checkBox_stop_CheckedChanged(object sender, System.EventArgs e)
        {
            // New messages keep being stored while stopped, but they do not set _data_changed.
            if (checkBox_stop.Checked)
            {
                _stopped = true;
            }
            else
            {
                _stopped = false;
                // Forces one repaint on the next tick so messages collected while stopped become
                // visible.
                _data_changed = true;
            }
        }

        private void button_clear_Click(object sender, System.EventArgs e)
        {
            // Repaints at once even when stopped; row numbers stay, and every other cell turns
            // empty.
            _msgDataList.Clear();
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// Скорректировано количество строк в буфере
        /// </summary>
        private void textBox_buffer_TextChanged(object sender, EventArgs e)
        {
            uint rowCount = _rowCount;
            // Text that is not a number leaves the buffer size as it was.
            if (!BaseInvariantDataParser.TryParseUInt32(textBox_buffer.Text, out rowCount))
            {
                return;
            }

            // Zero is rejected as a size.
            if (rowCount <= 0)
            {
                return;
            }

            if (_msgDataList.Count > rowCount)
            {
                // Drops the oldest entries from the front, e.g. 1000 stored with a new size of 600
                // removes the first 400.
                int n = (int)(_msgDataList.Count - rowCount);
                _msgDataList.RemoveRange(0, n);
            }

            _rowCount = rowCount;
            // The grid row count follows the new size, so shrinking hides nothing that is still
            // kept.
            dataGridView1.RowCount = (int)_rowCount;

            if (!_stopped)
            {
                // While stopped, the repaint waits until the stop box is cleared.
                dataGridView1.Invalidate();
            }
        }

        protected override ErrorCodes InternalInitControl ()
        {
	        // Without a server, nothing is cleared or subscribed.
	        if(_Server == null)
	        {
		        return ErrorCodes.GenericError; 
	        }

            _msgDataList.Clear();
            if (_Server.ChanList != null && _Server.ChanList.GetCount() > 0)
            {
                foreach (AbstractChannel chan in _Server.ChanList)
                {
                    // Channels without a message object are skipped.
                    if(chan.Msg != null)
                    {
                        chan.Msg.ChangeChannelMsg += Msg_ChangeChannelMsg;
                    }
                }
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Сделать раскладку контролов
        /// </summary>
        protected override void ReallocateControls()
        {
            // The grid fills all but the bottom 20 px. The bottom strip gives a quarter of the
            // width each to the check box, button and label, and the rest to the text box. For a
            // width of 287, each quarter is 71, so the text box starts at 213 and is 74 wide.
            int cWidth = ClientSize.Width;
            int cHeigth = ClientSize.Height;

            int x = 0;
            int y = 0;

            int const_button_height = 20;

            int buttonWidth = cWidth / 4;

            // Таблица
            dataGridView1.SetBounds(x, y, cWidth, cHeigth - const_button_height);
            y = cHeigth - const_button_height;

            checkBox_stop.SetBounds(x, y, buttonWidth, const_button_height);
            x = x + buttonWidth;

            button_clear.SetBounds(x, y, buttonWidth, const_button_height);
            x = x + buttonWidth;

            label_buffer.SetBounds(x, y, buttonWidth, const_button_height);
            x = x + buttonWidth;

            textBox_buffer.SetBounds(x, y, cWidth - x, const_button_height);
        }

        private void Msg_ChangeChannelMsg(object sender, ChangeChannelMsgEventArgs args)
        {
            MsgData item = null;
            try
            {
                item = new MsgData();
                // The time is taken on arrival in this handler, not from the event data.
                item.dateTime = DateTime.Now;
                item.chanNum = args.chanNum;
                item.filepos = args.filepos;
                item.stack_level = args.stack_level;
                item.file_index = args.file_index;
                if (args.data != null && args.data_len > 0)
                {
                    // Exactly data_len bytes are decoded as UTF-8.
                    item.text = LabConst.utf8_encoding.GetString(args.data, 0, (int)args.data_len);
                }
                else
                {
                    // A null or empty payload is shown as this fixed marker text.
                    item.text = "[Удалено]";
                }

                // The file name is looked up only for a non-negative stack level; otherwise
                // filename stays null.
                if (item.stack_level >= 0)
                {
                    AbstractChannel chan = null;
                    AbstractChannelStackLevel stack = null;
                    // The channel list is indexed with chanNum minus one.
                    chan = _Server.ChanList.GetAt(args.chanNum - 1);
                    if(chan != null)
                    {
                        stack = chan.Stack.GetStackLevel(item.stack_level);
                    }

                    if(stack != null)
                    {
                        item.filename = stack.Filename;
                    }
                    
                }

                if (_msgDataList.Count >= _rowCount)
                {
                    // Makes room for one more entry, so the count ends at exactly _rowCount, e.g.
                    // 1024 stored with a limit of 1024 removes one before the add.
                    int n = (int)(_msgDataList.Count + 1 - _rowCount);
                    _msgDataList.RemoveRange(0, n);
                }

                _msgDataList.Add(item);
                // The flag is set only when not stopped; the stop box sets it again when cleared.
                if (!_stopped)
                {
                    _data_changed = true;
                }
            }
            catch
            {
            }
        }


        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The number column is filled from the row index alone, even for rows without a
            // message.
            if (e.ColumnIndex == col_num.Index)
            {
                e.Value = (e.RowIndex + 1).ToString(CultureInfo.InvariantCulture);
                return;
            }

            // Row i shows list entry i, so the oldest kept message is at the top.
            if (_msgDataList == null || e.RowIndex >= _msgDataList.Count)
            {
                e.Value = String.Empty;
                return;
            }

            MsgData data = _msgDataList[e.RowIndex];
            if (data == null)
            {
                e.Value = String.Empty;
                return;
            }

            if (e.ColumnIndex == col_time.Index)
            {
                e.Value = PcNcFormatUtilities.GetStringDataTime( data.dateTime);
            }
            else if (e.ColumnIndex == col_chan.Index)
            {
                e.Value = data.chanNum.ToString(CultureInfo.InvariantCulture);
            }
            else if (e.ColumnIndex == col_fpos.Index)
            {
                e.Value = data.filepos.ToString(CultureInfo.InvariantCulture);
            }
            else if (e.ColumnIndex == col_fInd.Index)
            {
                e.Value = data.file_index.ToString(CultureInfo.InvariantCulture);
            }
            else if (e.ColumnIndex == col_st_lev.Index)
            {
                e.Value = data.stack_level.ToString(CultureInfo.InvariantCulture);
            }
            else if (e.ColumnIndex == col_text.Index)
            {
                e.Value = data.text;
            }
            else if (e.ColumnIndex == col_filename.Index)
            {
                e.Value = data.filename;
            }
            else
            {
                e.Value = String.Empty;
            }
        }

        /// <summary>
        /// One captured message; text and filename may be null when not filled in by the handler.
        /// </summary>
        public class MsgData
        {
            public DateTime dateTime;
            public int chanNum;
            public uint filepos;
            public int file_index;
            public int stack_level;
            public string text;
            public string filename;
        }

        protected List<MsgData> _msgDataList;
        /// <summary>
        /// Limit on kept messages, which is also the grid row count.
        /// </summary>
        protected uint _rowCount = 1024;

        // данные об окне изменились - надо реперерисовать
        protected bool _data_changed = true;

        // Останов
        protected bool _stopped = false;
    }
}
