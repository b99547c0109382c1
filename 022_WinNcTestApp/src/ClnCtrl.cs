/*
 * Shows the server's connected clients in a grid, one row per client, and sends the user's edits
 * to a client's active state, type or description back to the server through NcFunctions.
 * InternalInitControl subscribes to the server's client-list and state events, and each of them
 * leads to UpdateData or ResetData, which run their work on the UI thread through BeginInvoke.
 * InternalLoadData rebuilds every row and stores each ConnectedClientInfo in its row header Tag,
 * where the cell handlers read it back. The shared _internal_lock_events flag is set while rows
 * are rebuilt or the server is not active, so the handlers ignore values written by loading. A
 * right-click builds a fresh context menu for the selected row.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Event data that carries an axis together with a drive number.
    /// </summary>
    public class RefDriveData : EventArgs
    {
        public AbstractAxis ax;
        public int driveNum;

        public RefDriveData(AbstractAxis ax, int driveNum) : base() { this.ax = ax; this.driveNum = driveNum; }
    }
    public class ClnCtrl : AbstractBaseControlLab
    {
        private ContextMenuStrip _contextMenuStrip1 = null;
        /// <summary>
        /// When true, CellContentClick and CellValueChanged return at once, so values that
        /// InternalLoadData writes into cells are not sent to the server. It starts true and is
        /// cleared only at the end of InternalLoadData.
        /// </summary>
        bool _internal_lock_events = true;

        public ClnCtrl()
        {
            // Set before InitializeComponent so that grid events raised while the designer code
            // builds the columns are ignored.
            _internal_lock_events = true;
            InitializeComponent();
        }


        /// <summary>
        /// Stretches the grid over the whole client area, so the grid's location and size from the
        /// designer code do not apply after this runs.
        /// </summary>
        protected override void ReallocateControls()
        {
            int wid = this.ClientSize.Width;
            int hei = this.ClientSize.Height;
            Rectangle view = new Rectangle(0, 0, wid, hei);
            dataGridView1.Bounds = view;

            this.Invalidate();
        }
        /// <summary>
        /// Returns BadArgs when no server is attached. Otherwise it subscribes to both server
        /// events and loads once, so the grid shows the current client list before any event
        /// arrives.
        /// </summary>
        protected override ErrorCodes InternalInitControl()
        {
            if (_Server == null) return ErrorCodes.BadArgs;
            _Server.CommClientsChanged += new EventHandler<EventArgs>(_Server_CommClientsChanged);
            _Server.ChangeServerState += new AbstractServer.OnChangeServerState(server_ChangeServerState);
            UpdateData();
            return ErrorCodes.NoError;
        }
        protected override void InternalDestroyControl()
        {
            if (_Server == null) return;
            // Unsubscribing with a new delegate instance works because delegates compare equal
            // when their target and method match.
            _Server.CommClientsChanged -= new EventHandler<EventArgs>(_Server_CommClientsChanged);
            _Server.ChangeServerState -= new AbstractServer.OnChangeServerState(server_ChangeServerState);
            if (_contextMenuStrip1 != null)
            {
                _contextMenuStrip1.ItemClicked -= new ToolStripItemClickedEventHandler(contextMenuStrip1_ItemClicked);
                _contextMenuStrip1.Hide();
                _contextMenuStrip1.Dispose();
                _contextMenuStrip1 = null;
            }
        }

        /// <summary>
        /// An Active state reloads the rows. Any other state locks the handlers and clears the
        /// grid, and the lock stays on until a later InternalLoadData ends.
        /// </summary>
        void server_ChangeServerState(object sender, AbstractServer.ChangeServerStateArgs args)
        {
            if (args.state == ServerStates.Active)
            {
                UpdateData();
                return;
            }
            _internal_lock_events = true;
            ResetData();
        }

        public void ResetData()
        {
            // Server events may arrive on another thread. BeginInvoke queues the clear on the UI
            // thread and returns without waiting for it.
            if (InvokeRequired)
            {
                DlgVoid dlg = new DlgVoid(InternalResetData);
                BeginInvoke(dlg, null);
                return;
            }
            InternalResetData();
        }
        protected void InternalResetData()
        {
            dataGridView1.Rows.Clear();
        }

        private void _Server_CommClientsChanged(object sender, EventArgs e)
        {
            UpdateData();
        }
        /// <summary>
        /// Same marshalling as ResetData. The empty catch drops any exception from the load or from
        /// BeginInvoke, so a failure leaves the grid as it was.
        /// </summary>
        protected void UpdateData()
        {
            try
            {
                if (InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(InternalLoadData);
                    BeginInvoke(dlg, null);
                    return;
                }
                InternalLoadData();
            }
            catch { };
        }

        /// <summary>
        /// Only a right-click with a selected row opens a menu. Each click disposes the previous
        /// menu and builds a new one. Its single item is added only when the selected row's
        /// ColumnSetNumber cell parses as an integer, and it carries that number in its Tag. Any
        /// exception ends the handler without showing a menu.
        /// </summary>
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Right)
                    return;

                Point mPos = e.Location;

                if (dataGridView1.SelectedRows == null || dataGridView1.SelectedRows.Count <= 0)
                    return;

                if (_contextMenuStrip1 != null)
                {
                    _contextMenuStrip1.Dispose();
                    _contextMenuStrip1 = null;
                }

                _contextMenuStrip1 = new ContextMenuStrip();

                if (_contextMenuStrip1 == null)
                    return;
                _contextMenuStrip1.Items.Clear();
                _contextMenuStrip1.Tag = dataGridView1;
                ToolStripItem tItem = null;
                string txt = "";
                int setNum = 0;
                if (Int32.TryParse(dataGridView1.SelectedRows[0].Cells["ColumnSetNumber"].Value.ToString(), out setNum))
                {
                    txt = "Описание ...";
                    tItem = _contextMenuStrip1.Items.Add(txt);//0
                    if (tItem != null)
                    {
                        tItem.Tag = setNum;
                        tItem.Enabled = true;
                    }
                }

                _contextMenuStrip1.ItemClicked += new ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);

                // The click point is in grid coordinates, so the menu opens where the mouse was
                // pressed.
                _contextMenuStrip1.Show(dataGridView1, mPos, ToolStripDropDownDirection.Default);
            }
            catch { }
        }
        /// <summary>
        /// Items without a Tag are ignored. A tagged item only closes the menu.
        /// </summary>
        void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag == null) return;
            _contextMenuStrip1.Hide();
        }


        protected void InternalLoadData()
        {
            if (_Server == null || _Server.ConnectedClients == null)
                return;
            // The lock goes on before the rows are cleared so that the clear and the rebuild raise
            // no server calls.
            _internal_lock_events = true;
            InternalResetData();

            try
            {
                // When the server is not connected the grid stays empty and the handlers are
                // unlocked.
                if (_Server.ConnectState != ConnectStates.Connected)
                {
                    _internal_lock_events = false;
                    return;
                }


                Column_Index.ReadOnly = true;
                Column_Type.ReadOnly = true;
                // The State column is editable as a column, and each cell's ReadOnly flag is set
                // below.
                Column_State.ReadOnly = false;
                Column_Descr.ReadOnly = true;

                int cnt = _Server.ConnectedClients.Count;
                int i = 0;
                bool bEditActive = false;

                // Creates all rows at once, and row i matches ConnectedClients[i].
                dataGridView1.RowCount = cnt;
                for (i = 0; i < cnt; i++)
                {
                    ConnectedClientInfo info = _Server.ConnectedClients[i];

                    // The handlers use this Tag to find the client behind an edited row.
                    dataGridView1.Rows[i].HeaderCell.Tag = info;

                    dataGridView1.Rows[i].Cells[Column_State.Index].Value = info.IsActive;
                    // An inactive client's checkbox can be ticked only if CanBeActivated is true.
                    // An active client's checkbox stays editable so that it can be cleared.
                    if (info.IsActive == false)
                        dataGridView1.Rows[i].Cells[Column_State.Index].ReadOnly = !info.CanBeActivated;
                    else
                        dataGridView1.Rows[i].Cells[Column_State.Index].ReadOnly = false;

                    dataGridView1.Rows[i].Cells[Column_Index.Index].Value = info.Index.ToString();
                    dataGridView1.Rows[i].Cells[Column_Descr.Index].Value = info.Description;


                    // An ItI row is marked with "*" and its description becomes editable. If that
                    // client is a Console, the Type and Descr columns become editable for all rows
                    // after the loop.
                    if (info.ItI)
                    {
                        dataGridView1.Rows[i].HeaderCell.Value = "*";
                        dataGridView1.Rows[i].Cells[Column_Descr.Index].ReadOnly = false;
                        if (info.Type == NcClientTypes.Console)
                            bEditActive = true;
                    }

                    // Picks the combo item by position, for example Console gives index 3. An
                    // exception here is caught for this row only, and the loop goes on.
                    try
                    {
                        DataGridViewComboBoxCell cell = dataGridView1.Rows[i].Cells[Column_Type.Index] as DataGridViewComboBoxCell;
                        cell.Value = cell.Items[GetComboType(info.Type)];
                    }
                    catch { }
                }

                if (bEditActive)
                {
                    Column_Type.ReadOnly = false;
                    Column_Descr.ReadOnly = false;
                }
            }
            catch { }
            // Reached after the normal path and after any caught exception, so the lock is always
            // released once a load has started.
            _internal_lock_events = false;
        }
        /// <summary>
        /// Maps a client type to its position in Column_Type.Items. Unknown and any unlisted type
        /// give 0.
        /// </summary>
        private int GetComboType(NcClientTypes type)
        {
            switch (type)
            {
                case NcClientTypes.Debug: return 4;
                case NcClientTypes.Console: return 3;
                case NcClientTypes.NcPanel: return 2;
                case NcClientTypes.Terminal: return 1;
                default: return 0;
            }
        }
        /// <summary>
        /// Inverse of the overload above. An index outside 1..4 gives Unknown, and the four listed
        /// types map to an index and back to themselves.
        /// </summary>
        private NcClientTypes GetComboType(int index)
        {
            switch (index)
            {
                case 1: return NcClientTypes.Terminal;
                case 2: return NcClientTypes.NcPanel;
                case 3: return NcClientTypes.Console;
                case 4: return NcClientTypes.Debug;
                default: return NcClientTypes.Unknown;
            }
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            if (_Server != null && _Server.NcFunctions != null && _Server.ConnectState == ConnectStates.Connected)
            {
                if (_internal_lock_events == true)
                    return;
            }
        }

        /// <summary>
        /// Handles clicks on the active checkbox. It reads EditedFormattedValue because the
        /// checkbox's new value is not yet committed when the click arrives. A request is sent only
        /// when the new value differs from info.IsActive.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected || _internal_lock_events == true)
                return;
            ConnectedClientInfo info = null;
            DataGridViewCell cell = null;
            try
            {
                cell = dataGridView1[e.ColumnIndex, e.RowIndex];
                info = dataGridView1.Rows[e.RowIndex].HeaderCell.Tag as ConnectedClientInfo;
                if (info == null)
                    return;
                if (cell.ReadOnly)
                    return;
                if (e.ColumnIndex == Column_State.Index)
                {
                    // For example, ticking an inactive client gives true with IsActive false, so
                    // SetClientState(Active) is called. Clearing an active client calls
                    // SetClientState(Connected).
                    bool bCurrState = (bool)cell.EditedFormattedValue;
                    if (bCurrState)
                    {
                        if (info.IsActive)
                            return;
                        _Server.NcFunctions.SetClientState(info.Index, NcClientStates.Active);

                    }
                    else
                    {
                        if (info.IsActive == false)
                            return;
                        _Server.NcFunctions.SetClientState(info.Index, NcClientStates.Connected);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sends description and type edits. A description is sent only when its text differs from
        /// the client's current one. A null cell value throws in ToString, and the catch ignores
        /// it.
        /// </summary>
        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected || _internal_lock_events == true)
                return;
            ConnectedClientInfo info = null;
            DataGridViewCell cell = null;
            NcClientTypes type = NcClientTypes.Unknown;
            try
            {
                cell = dataGridView1[e.ColumnIndex, e.RowIndex];
                info = dataGridView1.Rows[e.RowIndex].HeaderCell.Tag as ConnectedClientInfo;
                if (info == null)
                    return;
                if (e.ColumnIndex == Column_Descr.Index)
                {
                    if (String.Equals(info.Description, cell.Value.ToString()))
                        return;
                    _Server.NcFunctions.SetClientDescr(info.Index, cell.Value.ToString());
                }
                else if (e.ColumnIndex == Column_Type.Index)
                {
                    DataGridViewComboBoxCell combo = cell as DataGridViewComboBoxCell;
                    if (combo == null)
                        return;
                    if (!combo.Items.Contains(cell.FormattedValue))
                        return;
                    // The position of the chosen text in Items gives the type, for example
                    // position 2 gives NcPanel. Text that is not in the list was rejected above.
                    type = GetComboType(combo.Items.IndexOf(cell.FormattedValue));
                    _Server.NcFunctions.SetClientType(info.Index, type);
                }
            }
            catch { }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.DataGridView dataGridView1;
        private DataGridViewComboBoxColumn Column_Type;
        private DataGridViewCheckBoxColumn Column_State;
        private DataGridViewTextBoxColumn Column_Index;
        private DataGridViewTextBoxColumn Column_Descr;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with the columns in the order Type, State, Index, Descr and attaches the
        /// four grid handlers used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column_Type = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Column_State = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column_Index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Descr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Type,
            this.Column_State,
            this.Column_Index,
            this.Column_Descr});
            this.dataGridView1.Location = new System.Drawing.Point(3, 3);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 50;
            this.dataGridView1.RowTemplate.Height = 18;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size(302, 226);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellContentClick);
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
            // 
            // Column_Type
            // 
            this.Column_Type.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Type.HeaderText = "Тип";
            this.Column_Type.Items.AddRange(new object[] {
            "Хзк",
            "Терминал",
            "Пульт",
            "Отладка",
            "Панель"});
            this.Column_Type.Name = "Column_Type";
            this.Column_Type.Width = 32;
            // 
            // Column_State
            // 
            this.Column_State.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_State.HeaderText = "Акт";
            this.Column_State.Name = "Column_State";
            this.Column_State.Width = 31;
            // 
            // Column_Index
            // 
            this.Column_Index.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Index.HeaderText = "Индекс";
            this.Column_Index.Name = "Column_Index";
            this.Column_Index.ReadOnly = true;
            this.Column_Index.Width = 70;
            // 
            // Column_Descr
            // 
            this.Column_Descr.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Descr.HeaderText = "Описание";
            this.Column_Descr.Name = "Column_Descr";
            // 
            // ClnCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "ClnCtrl";
            this.Size = new System.Drawing.Size(308, 232);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }
}
