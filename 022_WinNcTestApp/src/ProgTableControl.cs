/*
 * Shows the controller's 64-entry program table in a one-column grid beside a file tree. A 500 ms
 * timer refreshes the grid from the server, and entries are written back by dragging a file from
 * the tree or through a right-click menu. Grid row i always stands for table item i + 1. Writes go
 * only through SetProgTableItem; the grid shows the new value once the next poll reads it back.
 * Every server action first requires a server that is connected and has NcFunctions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using EvvaVo;

namespace WinNcTestApp
{
    public class ProgTableControl : AbstractBaseControlLab
    {
        protected System.ComponentModel.IContainer components;
        protected NcFileTreeControl NcFileTreeControl1;
        protected DataGridView dataGridView1;
        protected System.Windows.Forms.Timer timer1;
        protected DataGridViewTextBoxColumn Column1;
        protected ContextMenuStrip contextMenuStrip1;

        public ProgTableControl()
        {
            InitializeComponent();

            // One grid row per table entry, with header cells numbered 1 to 64 to match the item
            // numbers sent to the server.
            dataGridView1.RowCount = 64;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                row.HeaderCell.Value = (row.Index + 1).ToString();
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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            NcFileTreeControl1 = new NcFileTreeControl();
            dataGridView1 = new DataGridView();
            timer1 = new System.Windows.Forms.Timer(components);
            Column1 = new DataGridViewTextBoxColumn();
            contextMenuStrip1 = new ContextMenuStrip(components);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // NcFileTreeControl1
            NcFileTreeControl1.Location = new Point(3, 24);
            NcFileTreeControl1.Name = "NcFileTreeControl1";
            NcFileTreeControl1.Size = new Size(149, 266);
            NcFileTreeControl1.TabIndex = 0;
            // dataGridView1
            dataGridView1.AllowDrop = true;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.ColumnHeadersVisible = false;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Column1 });
            dataGridView1.Location = new Point(158, 24);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            dataGridView1.RowTemplate.Height = 18;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new Size(240, 266);
            dataGridView1.TabIndex = 1;
            dataGridView1.CellMouseClick += new DataGridViewCellMouseEventHandler(dataGridView1_CellMouseClick);
            dataGridView1.DragDrop += new DragEventHandler(dataGridView1_DragDrop);
            dataGridView1.DragOver += new DragEventHandler(dataGridView1_DragOver);
            // timer1
            timer1.Enabled = true;
            timer1.Interval = 500;
            timer1.Tick += new EventHandler(timer1_Tick);
            // Column1
            Column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Column1.HeaderText = "Column1";
            Column1.Name = "Column1";
            // contextMenuStrip1
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(153, 26);
            contextMenuStrip1.ItemClicked += new ToolStripItemClickedEventHandler(contextMenuStrip1_ItemClicked);
            // ProgTableControl
            AllowDrop = true;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(dataGridView1);
            Controls.Add(NcFileTreeControl1);
            Name = "ProgTableControl";
            Size = new Size(449, 312);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // Обязательно базовый класс первым
            ErrorCodes err = base.InitControl(server, activate);
            // The override adds nothing beyond the base call; it only passes on the base error.
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }

        protected override void ReallocateControls()
        {
            // tree_width = 1/3 от ширины
            // gridView - остальное

            int clientWidth = this.ClientSize.Width;
            int clientHeight = this.ClientSize.Height;

            // For a width of 449, the tree gets 149 px and the grid the remaining 300.
            int tree_width = clientWidth / 3;

            NcFileTreeControl1.SetBounds(0, 0, tree_width, clientHeight);
            dataGridView1.SetBounds(tree_width, 0, clientWidth - tree_width, clientHeight);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Polling is skipped while the control is hidden.
            if (!Visible)
            {
                return;
            }

            UpdateNcInfo();
        }

        public void UpdateNcInfo()
        {
            // Polling is skipped until the handle exists and the server is connected.
            if (_Server == null || _Server.NcFunctions == null || !this.IsHandleCreated ||
                _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }

            try
            {
                for (int i = 0; i < 64; i++)
                {
                    string filename;
                    // An entry that fails to read keeps its previous cell text.
                    if (_Server.NcFunctions.GetProgTableItem((uint)(i + 1), out filename) != ErrorCodes.NoError)
                    {
                        continue;
                    }

                    // A cell is written only when its text differs, so unchanged entries cause no
                    // repaint.
                    if ((string)dataGridView1[0, i].Value != filename)
                    {
                        dataGridView1[0, i].Value = filename;
                    }
                }
            }
            catch
            {
            }
        }

        private void dataGridView1_DragDrop(object sender, DragEventArgs e)
        {
            // Only FileData payloads are accepted, as in DragOver.
            FileData fileData = e.Data.GetData(typeof(FileData)) as FileData;
            if (fileData == null)
            {
                return;
            }

            // Drop coordinates arrive in screen space and must be converted before hit testing.
            Point clientPoint = dataGridView1.PointToClient(new Point(e.X, e.Y));
            DataGridView.HitTestInfo hitTestInfo = dataGridView1.HitTest(clientPoint.X, clientPoint.Y);
            // Drops on a cell or a row header set that row's entry; other hit types are ignored.
            switch (hitTestInfo.Type)
            {
                case DataGridViewHitTestType.Cell:
                case DataGridViewHitTestType.RowHeader:
                    int rowIndex = hitTestInfo.RowIndex;
                    if (rowIndex < 0 || rowIndex > 64)
                    {
                        return;
                    }

                    if (_Server == null || _Server.ConnectState != ConnectStates.Connected ||
                        _Server.NcFunctions == null)
                    {
                        return;
                    }

                    // The result is not checked; the grid changes only when the next poll sees the
                    // new value.
                    _Server.NcFunctions.SetProgTableItem((uint)(rowIndex + 1), fileData.FileName);
                    break;
            }
        }

        private void dataGridView1_DragOver(object sender, DragEventArgs e)
        {
            // Copy is allowed only while connected and only for a FileData that is not a
            // directory; every other case shows None.
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected ||
                _Server.NcFunctions == null)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            FileData fileData = e.Data.GetData(typeof(FileData)) as FileData;
            if (fileData == null || fileData.IsDirectory)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Actions the context menu can send for one row.
        /// </summary>
        public enum ContextMenuItemTypes
        {
            Clear,
            SetFromTree
        }

        /// <summary>
        /// Payload stored in a menu item's Tag; fileData is filled only for SetFromTree and is
        /// taken when the menu opens.
        /// </summary>
        public class ContextMenuItemData
        {
            public ContextMenuItemTypes type;
            public int row_index;
            public FileData fileData;
        }

        #region Меню
        /// <summary>
        /// Меню
        /// </summary>
        private void dataGridView1_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Only a right click opens the menu, and only while connected.
            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            if (_Server == null || _Server.ConnectState != ConnectStates.Connected ||
                _Server.NcFunctions == null)
            {
                return;
            }

            ToolStripMenuItem item = null;
            string title = "";
            try
            {
                // The menu is rebuilt on every click so its items reflect the clicked row and the
                // current tree selection.
                contextMenuStrip1.Items.Clear();
                contextMenuStrip1.Tag = dataGridView1;

                ContextMenuItemData data = new ContextMenuItemData();
                data.type = ContextMenuItemTypes.Clear;
                data.row_index = e.RowIndex;
                data.fileData = null;

                title = @"Очистить";
                item = (ToolStripMenuItem)contextMenuStrip1.Items.Add(title);
                // Clear is enabled only when the clicked cell holds non-empty text.
                if (dataGridView1[e.ColumnIndex, e.RowIndex].Value != null &&
                    !String.IsNullOrEmpty((String)dataGridView1[e.ColumnIndex, e.RowIndex].Value))
                {
                    item.Enabled = true;
                }
                else
                {
                    item.Enabled = false;
                }

                item.Tag = data;

                data = new ContextMenuItemData();
                data.type = ContextMenuItemTypes.SetFromTree;
                data.row_index = e.RowIndex;
                data.fileData = NcFileTreeControl1.SelectedFileData;

                title = @"Установить";
                // Set is enabled only for a selected non-directory file with a name, which is
                // appended to the item title.
                if (data.fileData == null || String.IsNullOrEmpty(data.fileData.FileName) || data.fileData.IsDirectory)
                {
                    item = (ToolStripMenuItem)contextMenuStrip1.Items.Add(title);
                    item.Enabled = false;
                }
                else
                {
                    title += @" ";
                    title += data.fileData.FileName;

                    item = (ToolStripMenuItem)contextMenuStrip1.Items.Add(title);
                    item.Enabled = true;
                }

                item.Tag = data;

                contextMenuStrip1.Show(this, e.Location, ToolStripDropDownDirection.Default);
            }
            catch
            {
            }
        }

        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Items without a ContextMenuItemData tag do nothing.
                ContextMenuItemData data = e.ClickedItem.Tag as ContextMenuItemData;
                if (data == null)
                {
                    return;
                }

                if (_Server == null || _Server.ConnectState != ConnectStates.Connected ||
                    _Server.NcFunctions == null)
                {
                    return;
                }

                // Rows outside 0 to 63 map to no table item and are ignored.
                if (data.row_index < 0 || data.row_index >= 64)
                {
                    return;
                }

                switch (data.type)
                {
                    case ContextMenuItemTypes.Clear:
                        // An empty file name clears the entry.
                        _Server.NcFunctions.SetProgTableItem((uint)(data.row_index + 1), "");
                        break;
                    case ContextMenuItemTypes.SetFromTree:
                        // Uses the file captured when the menu opened, not the tree's current
                        // selection.
                        _Server.NcFunctions.SetProgTableItem((uint)(data.row_index + 1), data.fileData.FileName);
                        break;
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
