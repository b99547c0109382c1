/*
 * Shows two sets of machine parameters, left and right, in a checkbox tree and highlights each
 * item whose values differ. Either set can be loaded from a file in one of several formats or read
 * from a connected NC. Each change to either set rebuilds the ObjDiffItem tree with FillSelf and
 * redraws treeView1, keeping the expanded, top and selected nodes by their RowIndex. Commit, the
 * GM flag button and the 'To other' button rewrite only _MP_L, and only _MP_L can be saved or sent
 * to the NC. Button availability is recomputed in InternalUpdateItems after selection changes,
 * redraws and connection changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using EvvaVo;
using PcNcCommClient;

namespace WinNcTestApp
{
    /// <summary>
    /// Overrides the base hooks ReallocateControls, InternalInitControl and
    /// InternalChangeConnectState, and uses the _Server connection it inherits to read and write
    /// parameters on the NC.
    /// </summary>
    public class MpDiffControl : AbstractBaseControlLab
    {
        /// <summary>
        /// Holds the last connection state passed in; the button logic does not read it and asks
        /// _Server directly instead.
        /// </summary>
        protected ConnectStates _state;

        /// <summary>
        /// The ObjDiffItem behind the selected tree node, set in treeView1_AfterSelect. Its Left
        /// object decides whether the GM button and the 'To other' button are enabled.
        /// </summary>
        [NonSerialized]
        protected ObjDiffItem _sel_item;

        // Машинные параметры, которые нужно сравнить
        [NonSerialized]
        protected NcMachParam_t _MP_L;  // Левые машинные параметры
        [NonSerialized]
        protected NcMachParam_t _MP_R;  // Правые машинные параметры
        /// <summary>
        /// Rebuilt by ObjDiffItem.FillSelf whenever either side changes. The root gets no node of
        /// its own; only its children become top-level tree nodes.
        /// </summary>
        protected ObjDiffItem _root;    // Корень представления машинных параметров.
        protected Color _bk_color_eq;   // Цвет фона, если узлы рендарятся одинаково
        protected Color _bk_color_diff; // Цвет фона, если узлы рендарятся по разному

        /// <summary>
        /// Path of the last file loaded for each side. LoadMp writes it only when a load succeeds,
        /// and Load_l or Load_r then copies it into the label.
        /// </summary>
        protected string _last_filename_l;
        protected string _last_filename_r;

        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Button button_load_l;
        protected System.Windows.Forms.Button button_load_r;
        protected System.Windows.Forms.Button button_commit;
        protected System.Windows.Forms.Button button_send_to_nc;
        protected System.Windows.Forms.Button button_save;
        private System.Windows.Forms.TreeView treeView1;
        protected System.Windows.Forms.Button button_nc_to_l;
        protected System.Windows.Forms.Button button_nc_to_r;
        private System.Windows.Forms.Label label_filename_l;
        private System.Windows.Forms.Label label_filename_r;
        protected System.Windows.Forms.Button button_diff_to_cb;
        protected System.Windows.Forms.Button button_enable_gm;
        protected System.Windows.Forms.Button button_copy_to_other;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;

        /// <summary>
        /// InitializeComponent must create the controls before FirstStart writes the labels and the
        /// tree. UpdateItems then sets the button states from the new root.
        /// </summary>
        public MpDiffControl()
        {
            InitializeComponent();

            _bk_color_eq = SystemColors.Window;
            _bk_color_diff = Color.LightPink;

            _last_filename_l = "";
            _last_filename_r = "";

            _state = ConnectStates.Disconnected;

            // When _Server is already non-null, its current state is used; otherwise the state
            // stays Disconnected until InternalChangeConnectState runs.
            if (null != _Server)
                _state = _Server.ConnectState;

            FirstStart();
            UpdateItems();
        }

        //
        // ФУНКЦИИ ОБРАБОТКИ ОСНОВНЫХ ВИРТУАЛЬНЫХ МЕТОДОВ
        //
        protected override void ReallocateControls()
        {
            // Lays out three rows of 20-pixel-high controls, each one sixth of the width. The last
            // control in each row takes whatever width is left, and the tree fills the rest of the
            // area. Example with ClientSize 605x400: item_width is 100 by integer division, the
            // file labels span 200 to 605, the copy button in the third row spans 500 to 605, and
            // the tree starts at y = 60 with a height of 340.
            int x_max = ClientSize.Width;
            int y_max = ClientSize.Height;
            int item_height = 20;
            int item_width = x_max / 6;

            int y = 0;
            int x = 0;

            button_nc_to_l.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            button_load_l.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            label_filename_l.SetBounds(x, y, x_max - x, item_height, BoundsSpecified.All);
            y += item_height;

            x = 0;
            button_nc_to_r.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            button_load_r.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            label_filename_r.SetBounds(x, y, x_max - x, item_height, BoundsSpecified.All);
            y += item_height;

            x = 0;
            button_commit.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            button_save.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            button_send_to_nc.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            button_diff_to_cb.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            button_enable_gm.SetBounds(x, y, item_width, item_height, BoundsSpecified.All);
            x += item_width;
            button_copy_to_other.SetBounds(x, y, x_max - x, item_height, BoundsSpecified.All);
            y += item_height;

            x = 0;
            treeView1.SetBounds(x, y, x_max, y_max - y, BoundsSpecified.All);
        }

        /// <summary>
        /// Returns NullPointer while no server is attached; otherwise it only refreshes the button
        /// states.
        /// </summary>
        protected override ErrorCodes InternalInitControl()
        {
            if (null == _Server)
                return ErrorCodes.NullPointer;
            UpdateItems();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// A connection change only toggles the NC buttons; the loaded parameters and the tree are
        /// left as they are.
        /// </summary>
        protected override void InternalChangeConnectState(ConnectStates state)
        {
            _state = state;
            UpdateItems();
        }

        //
        // ФУНКЦИИ ОБРАБОТКИ СПИСКА
        //
        public void UpdateItems()
        {
            // Button properties are set only on the UI thread. A call from another thread is
            // queued with BeginInvoke and returns at once, before the update has run.
            if (InvokeRequired)
            {
                DlgVoid d = new DlgVoid(InternalUpdateItems);
                BeginInvoke(d);
                return;
            }
            InternalUpdateItems();
        }

        protected void InternalUpdateItems()
        {
            // The three NC buttons are enabled only while the server is connected. Load, commit
            // and save are always enabled. 'Copy diff.' needs the root to report a difference.
            bool nc_connected = false;
            if (_Server != null && _Server.ConnectState == ConnectStates.Connected)
            {
                nc_connected = true;
            }

            bool diff_exists = false;
            if (_root != null)
                diff_exists = _root.IsDiff;

            // Заполним состояние кнопок.
            button_load_l.Enabled = true;
            button_load_r.Enabled = true;
            button_commit.Enabled = true;
            button_save.Enabled = true;
            button_diff_to_cb.Enabled = diff_exists;

            if (nc_connected)
            {
                button_send_to_nc.Enabled = true;
                button_nc_to_l.Enabled = true;
                button_nc_to_r.Enabled = true;
            }
            else
            {
                button_send_to_nc.Enabled = false;
                button_nc_to_l.Enabled = false;
                button_nc_to_r.Enabled = false;
            }

            // Both helpers read _sel_item, so treeView1_AfterSelect reaches them through
            // UpdateItems whenever the selection changes.
            HandleEnDisButton();
            HandleToOtherButton();
        }

        /// <summary>
        /// Tag holds the flag value that the next click will write, so repeated clicks cycle the
        /// flags Init to Used to Hidden and back to Init. For Init the button offers 'Enable GM'
        /// and stores Used; for Used it offers 'Hide GM' and stores Hidden; any other value offers
        /// 'Disable GM' and stores Init. Selections that are not GM functions store 0 and disable
        /// the button.
        /// </summary>
        protected void HandleEnDisButton()
        {
            try
            {
                if (_sel_item == null || _sel_item.Left == null)
                {
                    button_enable_gm.Enabled = false;
                    button_enable_gm.Tag = (GMFuncFlags)0;
                    return;
                }
                if (!(_sel_item.Left is ChannelGMTFunc_t))
                {
                    button_enable_gm.Enabled = false;
                    button_enable_gm.Tag = (GMFuncFlags)0;
                    return;
                }

                // If the cast or any check throws, the catch disables the button and clears its
                // text.
                switch ((GMFuncFlags)((ChannelGMTFunc_t)_sel_item.Left).flags)
                {
                    case GMFuncFlags.Init:
                        button_enable_gm.Enabled = true;
                        button_enable_gm.Text = "Enable GM";
                        button_enable_gm.Tag = GMFuncFlags.Used;
                        break;

                    case GMFuncFlags.Used:
                        button_enable_gm.Enabled = true;
                        button_enable_gm.Text = "Hide GM";
                        button_enable_gm.Tag = GMFuncFlags.Hidden;
                        break;

                    default:
                        button_enable_gm.Enabled = true;
                        button_enable_gm.Text = "Disable GM";
                        button_enable_gm.Tag = GMFuncFlags.Init;
                        break;
                }
            }
            catch
            {
                button_enable_gm.Enabled = false;
                button_enable_gm.Text = "";
            }
        }

        /// <summary>
        /// Only channel, axis and drive parameter blocks can be spread to their siblings. The
        /// selected left-side block is stored in Tag, and button_copy_to_other_Click reads it from
        /// there rather than from _sel_item.
        /// </summary>
        protected void HandleToOtherButton()
        {
            if (_sel_item == null )
            {
                button_copy_to_other.Enabled = false;
                button_copy_to_other.Tag = null;
                return;
            }

            if (_sel_item.Left == null )
            {
                button_copy_to_other.Enabled = false;
                button_copy_to_other.Tag = null;
                return;
            }

            // Any other kind of Left object, such as a single value or a GM function, disables the
            // button.
            if (!(_sel_item.Left is ChannelMachParam_t) &&
               !(_sel_item.Left is AxisMachParam_t) &&
               !(_sel_item.Left is DriveMachParam_t))
            {
                button_copy_to_other.Enabled = false;
                button_copy_to_other.Tag = null;
                return;
            }

            button_copy_to_other.Enabled = true;
            button_copy_to_other.Tag = _sel_item.Left;
        }

        // Загрузка левых машинных параметров
        protected void button_load_l_Click(object sender, EventArgs e)
        {
            Load_l();
        }

        // Загрузка правых машинных параметров
        protected void button_load_r_Click(object sender, EventArgs e)
        {
            Load_r();
        }

        // Объединение m+ в m-
        protected void button_commit_Click(object sender, EventArgs e)
        {
            Commit();
        }

        // Заслать левые машинные параметры в ядро
        protected void button_send_to_nc_Click(object sender, EventArgs e)
        {
            Send_to_nc();
        }

        // Сохранить левые машинные параметры в файле
        protected void button_save_Click(object sender, EventArgs e)
        {
            Save();
        }

        // Создать машинные параметры.
        protected NcMachParam_t CreateMP()
        {
            // Each call takes the Data of a new MachParamData built with a null argument.
            // FirstStart uses it for both sides.
            MachParamData m = new MachParamData(null);

            return m.Data;
        }

        //Получить корень представления машинных параметров
        protected virtual bool FirstStart()
        {
            // Any exception skips the label text and returns false; the constructor ignores the
            // result.
            try
            {
                _MP_L = CreateMP();
                _MP_R = CreateMP();
                _root = ObjDiffItem.FillSelf(_MP_L, _MP_R);

                ShowData();

                label_filename_l.Text = "Пустые МП";
                label_filename_r.Text = "Пустые МП";
            }
            catch
            {
                return false;
            }
            return true;
        }

        //Отобразить линейный список объектов
        protected virtual bool ShowData()
        {
            // When called from a worker thread, the redraw is queued and true is returned before
            // it runs, so true then only means the redraw was scheduled. This parameterless
            // overload is the entry point; the two-argument ShowData below is the recursive node
            // builder.
            try
            {
                if (InvokeRequired)
                {
                    DlgVoid d = new DlgVoid(InternalShowDataVoid);
                    BeginInvoke(d);
                    return true;
                }

                return InternalShowData();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Has the DlgVoid shape so that BeginInvoke can call InternalShowData; the bool result is
        /// dropped.
        /// </summary>
        protected virtual void InternalShowDataVoid()
        {
            InternalShowData();
        }

        // Отобразить корень представления данных в treeView1
        protected virtual bool InternalShowData()
        { 
            // Redraws the current _root without rebuilding it from the parameters.
            return InternalShowData(false);
        }

        /// <summary>
        /// Clears and rebuilds all tree nodes while keeping the view. The top node, the expanded
        /// nodes and the selected node are recorded by ObjDiffItem.RowIndex before clearing and
        /// looked up again afterwards. Restoring depends on the old and new items having matching
        /// RowIndex values. With reload true, _root is also rebuilt from _MP_L and _MP_R before the
        /// nodes are created.
        /// </summary>
        protected virtual bool InternalShowData(bool reload)
        {
            try
            {
                // -1 means there is nothing to restore; the Restore methods ignore negative
                // indices.
                int row_index_of_top_node = -1;
                int row_index_of_sel_node = -1;

                // BeginUpdate holds off repainting while the nodes are cleared, rebuilt and
                // expanded. The top node is restored only after EndUpdate.
                treeView1.BeginUpdate();

                if (treeView1.TopNode != null)
                {
                    ObjDiffItem obj = GetItemForNode(treeView1.TopNode);
                    if (null != obj)
                    {
                        row_index_of_top_node = obj.RowIndex;
                    }
                }

                List<int> list_of_expanded_nodes = GetListExpandedIndexes();

                treeView1.Nodes.Clear();

                //
                // Восстанавливаем информацию о корне и выделенном элементе
                // 
                if (reload)
                {
                    // When reloading, the selected row is read from _sel_item, which still points
                    // to an item of the tree being replaced. Without reload, the fallback branch
                    // below reads the same value.
                    row_index_of_sel_node = -1;
                    if (null != _sel_item)
                    {
                        row_index_of_sel_node = _sel_item.RowIndex;
                    }

                    // Заново создадим список элементов
                    _root = ObjDiffItem.FillSelf(_MP_L, _MP_R);

                }

                // Заново создадим дерево элементов
                ShowRootData(_root);

                RestoreExpandedItems(list_of_expanded_nodes);

                treeView1.EndUpdate();

                RestoreTopItem(row_index_of_top_node);

                // Setting SelectedNode inside RestoreSelItem raises AfterSelect, which points
                // _sel_item at the item in the new tree.
                if (row_index_of_sel_node >= 0)
                {
                    RestoreSelItem(row_index_of_sel_node);
                }
                else if (null != _sel_item)
                {
                    RestoreSelItem(_sel_item.RowIndex);
                }
                // Runs again here so that 'Copy diff.' follows the IsDiff value of the new root.
                UpdateItems();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /*******************************************************************/
        /***  Что делать со свойствами и их состоянием в дереве  ***********/
        /*******************************************************************/
        //Получить список всех раскрытых в данный момент узлов дерева
        protected virtual List<int> GetListExpandedIndexes()
        {
            // Collects the RowIndex of every expanded node at any depth, depth first. An exception
            // yields null, which RestoreExpandedItems treats as nothing to restore.
            try
            {
                List<int> list = new List<int>();
                if(treeView1.Nodes.Count<=0)
                    return list;
                foreach (TreeNode node in treeView1.Nodes)
                {
                    AddItemIfExpanded(list, node);
                }
                return list;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Descends into children whether or not this node is expanded, so expanded nodes beneath
        /// collapsed parents are recorded too.
        /// </summary>
        protected virtual void AddItemIfExpanded(List<int> list, TreeNode node)
        {
            if (null == list)
                return;
            if (null == node)
                return;
            ObjDiffItem item = null;
            if (node.IsExpanded)
            {
                item = GetItemForNode(node);
                if (null != item)
                {
                    list.Add(item.RowIndex);
                }
            }
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    AddItemIfExpanded(list, child);
                }
            }

        }

        // Получить объект данных узла
        protected virtual ObjDiffItem GetItemForNode(TreeNode node)
        {
            // Nodes built by ShowData carry their ObjDiffItem in Tag; any other node, or a null
            // node, yields null.
            if (null == node)
                return null;
            return node.Tag as ObjDiffItem;
        }

        //Восстановить список раскрытых узлов по списку row_index
        protected virtual void RestoreExpandedItems(List<int> list)
        {
            // Row indices that have no matching node in the new tree are skipped.
            if (null == list)
                return;
            if (list.Count < 0)
                return;

            // Each index is looked up with a fresh depth-first search from the top-level nodes.
            foreach (int row_index in list)
            {
                TreeNode node = FindNodeForRowIndex(row_index);
                if (node == null)
                    continue;
                node.Expand();
            }
        }

        /// <summary>
        /// Returns the first node, in depth-first order across all top-level trees, whose item has
        /// this RowIndex. Returns null for a negative index, an empty tree or no match.
        /// </summary>
        protected virtual TreeNode FindNodeForRowIndex(int row_index)
        {
            if (row_index < 0)
                return null;
            
            if (treeView1.Nodes.Count <= 0)
                return null;
            
            TreeNode node_res = null;
            
            foreach (TreeNode node in treeView1.Nodes)
            {
                node_res = IsNodeWithRowIndex(node, row_index);
                if (null != node_res)
                    break;
            }
            return node_res;
        }

        /// <summary>
        /// Checks the node itself before its children, so a parent wins over any descendant with
        /// the same RowIndex.
        /// </summary>
        protected virtual TreeNode IsNodeWithRowIndex(TreeNode node, int row_index)
        {
            ObjDiffItem obj = GetItemForNode(node);
            if(null!=obj)
            {
                if (obj.RowIndex == row_index)
                {
                    return node;
                }
            }
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    node = IsNodeWithRowIndex(child, row_index);
                    if (null != node)
                        return node;
                }
            }
            return null;
        }

        //Восстановить позицию first visible node в treeView по номеру row_index первого видимого ObjDiffItem
        protected virtual void RestoreTopItem(int row_index)
        {
            // EnsureVisible expands the ancestors and scrolls to the node; setting TopNode then
            // puts it back at the top of the view.
            if (row_index < 0)
                return;
            TreeNode node = FindNodeForRowIndex(row_index);
            if (null == node)
                return;
            node.EnsureVisible();
            treeView1.TopNode = node;
        }

        //Восстановить выделенный узел в treeView по номеру row_index выделенного ObjDiffItem
        protected virtual void RestoreSelItem(int row_index)
        {
            // Select gives the tree focus so that the restored selection is shown.
            if (row_index < 0)
                return;
            TreeNode node = FindNodeForRowIndex(row_index);
            if (null == node)
                return;
            treeView1.SelectedNode = node;
            treeView1.Select();
        }

        // Отобразить корень
        protected virtual bool ShowRootData(ObjDiffItem item)
        {
            // The root item itself gets no node; each of its children becomes a top-level node.
            // Returns false for a null root or a root with no children, and the tree then stays
            // empty.
            if (null == item)
                return false;

            List<ObjDiffItem> children = item.Children;
            if (children == null)
                return false;
            if (children.Count <= 0)
                return false;
            foreach (ObjDiffItem child in children)
            {
                ShowData(child, null);
            }

            return true;
        }

        // Рекурсивно добавить узел item и его потомков в дерево под узлом parent
        // и вернуть TRUE, если получилось.
        protected virtual bool ShowData(ObjDiffItem item, TreeNode parent)
        {
            // Array items return true without creating a node, so neither they nor anything below
            // them appears. Because Commit, the check handlers and 'Copy diff.' walk tree nodes,
            // these items are also left out of all three.
            if (null == item)
                return false;

            string description;
            Color item_color = _bk_color_eq;

            // Leaf kinds show both values. An item named MaxFeed with ValueL 100 and ValueR 200
            // reads 'MaxFeed 100 != 200'; with equal values it reads 'MaxFeed == 100'. Other kinds
            // show only the name.
            switch (item.Kind)
            {
                case ObjDiffItem.ItemKind.Array:
                    return true;

                case ObjDiffItem.ItemKind.Value:
                case ObjDiffItem.ItemKind.String8:
                case ObjDiffItem.ItemKind.String16:
                case ObjDiffItem.ItemKind.Enum:
                    description = item.Name;
                    if (item.IsDiff)
                        description += " " + item.ValueL + " != " + item.ValueR;
                    else
                        description += " == " + item.ValueL;
                    break;

                default:
                    description = item.Name;
                    break;
            }

            // The background colour follows IsDiff for every kind of item, containers included.
            if (item.IsDiff)
                item_color = _bk_color_diff;

            TreeNode current = null;

            if (null == parent)
            {
                current = treeView1.Nodes.Add(description);
            }
            else
            {
                current = parent.Nodes.Add(description);
            }

            // Tag links the node back to its item; GetItemForNode, CommitNode, BeforeCheck and
            // AfterSelect all rely on this link.
            current.Tag = item;
            current.BackColor = item_color;

            List<ObjDiffItem> children = item.Children;
            if (children == null)
                return true;
            if (children.Count <= 0)
                return true;
            foreach (ObjDiffItem child in children)
            {
                ShowData(child, current);
            }

            return true;
        }


        // Не разрешаем менять чек-бокс у одинаковых объектов
        protected void treeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Only nodes whose item differs can be checked, which limits Commit to items that
            // differ. The rule also applies when Check sets Checked in code, so equal children of
            // a checked parent stay unchecked.
            ObjDiffItem item = e.Node.Tag as ObjDiffItem;
            
            if (null == item)
            {
                e.Cancel=true;
                return;
            }
            if (!item.IsDiff)
            {
                e.Cancel = true;
                return;
            }
        }

        //
        // ФУНКЦИИ ОБРАБОТКИ МАШИННЫХ ПАРАМЕТРОВ
        //

        // Загрузить машинные параметры из NC.
        protected void button_nc_to_l_Click(object sender, EventArgs e)
        {
            // On success the label shows NC instead of a file name, and _last_filename_l is left
            // unchanged.
            if (!LoadMpFromNc(ref _MP_L))
                return;
            label_filename_l.Text = "NC";
        }

        protected void button_nc_to_r_Click(object sender, EventArgs e)
        {
            if (!LoadMpFromNc(ref _MP_R))
                return;
            label_filename_r.Text = "NC";
        }

        /// <summary>
        /// ncmp is passed by ref to _MP_L or _MP_R, so assigning it replaces that field before
        /// FillSelf reads both fields. Returns false without a message when not connected, and
        /// after a message box when the read fails; in both cases the parameters are untouched.
        /// </summary>
        protected virtual bool LoadMpFromNc(ref NcMachParam_t ncmp)
        {
            // Проверим, что можно работать с машинными параметрами.
            if (null == _Server)
                return false;
            if (_Server.ConnectState != ConnectStates.Connected)
                return false;
            NcMachParam_t m;
            if (SpecFilesHandler.ReadMpFromNc(_Server, out m) != ErrorCodes.NoError)
            {
                MessageBox.Show(this, "Ошибка чтения маш. параметров из ядра. Скорее всего, не хватило timeout-а соединения.", "Чтение машинных параметров из ядра", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            ncmp = m;

            // Заново создадим список элементов
            _root = ObjDiffItem.FillSelf(_MP_L, _MP_R);
            ShowData();
            return true;
        }

        // Загрузка машинных параметров
        protected virtual void LoadMp(ref NcMachParam_t ncmp, ref string filename)
        {
            // The 1-based FilterIndex of the dialog picks the reader. 1 extracts the
            // machine-parameter entry from a settings container, 2 and 5 read the raw structure
            // bytes, 3 deserializes with BinaryFormatter, and 4 reads XML. Any exception or failed
            // step leaves ncmp unchanged and shows one generic error. Cancelling the dialog
            // returns without a message.
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Бин. файлы настроек (*.allsetbin)|*.allsetbin|" +
                    "Бин. файлы МП (*.mpbin)|*.mpbin|" +
                    "Файлы сериализации МП (*.mch_bin)|*.mch_bin|" +
                    "Xml файлы МП (*.mch_xml)|*.mch_xml|" +
                    "Бин. файлы МП (*.*)|*.*";
                ofd.FilterIndex = 1;
                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                NcMachParam_t m;
                m = new NcMachParam_t();
                bool ok = false;
                AllSetBinHelper asb = null;
                NativeFileData nfd = null;

                try
                {
                    switch (ofd.FilterIndex)
                    {
                        case 1:
                            // Фильтр для загрузки файла настроек
                            asb = new AllSetBinHelper();
                            // Only Item1 of the returned tuple, the error code, is checked.
                            if (asb.LoadAllSetBin(ofd.FileName, true).Item1 != ErrorCodes.NoError)
                            {
                                ok = false;
                                break;
                            }

                            // The container must hold a non-empty NcMachParamFile entry; its bytes
                            // are unmarshalled from offset 0 into m.
                            nfd = asb.FindFile(NativeFileNames.NcMachParamFile);
                            if (null == nfd)
                            {
                                ok = false;
                                break;
                            }

                            if (nfd.data == null)
                            {
                                ok = false;
                                break;
                            }

                            if (nfd.data.Length == 0)
                            {
                                ok = false;
                                break;
                            }

                            if (MarshalHelper.ByteArrayToStruct<NcMachParam_t>(ref nfd.data, 0, ref m) != ErrorCodes.NoError)
                            {
                                ok = false;
                                break;
                            }
                            ncmp = m;
                            ok = true;
                            break;

                        case 2:
                        case 5:
                            // The 'all files' entry, index 5, is read the same way as .mpbin.
                            ok = LabFileUtilities.ReadStructFromBinFile<NcMachParam_t>(ofd.FileName, ref m);
                            if (ok)
                                ncmp = m;
                            break;

                        case 3:
                            BinaryFormatter b = new BinaryFormatter();
                            // The binder controls how type names stored in the stream are mapped
                            // to types during deserialization.
                            b.Binder = new MachParamBinder();
                            using (Stream stream = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read))
                            {
                                // Загружаем данные c диска
                                m = (NcMachParam_t)b.Deserialize(stream);
                                // Распаковываем машинные параметры
                            }
                            ncmp = m;
                            ok = true;
                            break;

                        case 4:
                            MachParamData mpd = new MachParamData(null);
                            // LoadXml fills mpd.DataHolder, and the result is read back through
                            // mpd.Data.
                            ok = PcNcSaveLoad.LoadXml(mpd.DataHolder, ofd.FileName);
                            if (ok)
                                ncmp = mpd.Data;
                            break;

                        default:
                            ok = false;
                            break;
                    }
                }
                catch
                {
                    ok = false;
                }

                if (ok)
                {
                    // CorrectOldVersion runs on the field itself through the ref, before the tree
                    // is rebuilt, so the comparison sees the corrected values. Only this rebuild
                    // passes DebugPrintContent to FillSelf.
                    ncmp.CorrectOldVersion();
                    filename = ofd.FileName;
                    // Заново создадим список элементов
                    _root = ObjDiffItem.FillSelf(_MP_L, _MP_R, DebugPrintContent);
                    ShowData();
                    return;
                }

                MessageBox.Show("Ошибка при загрузке машинных параметров");
            }
        }

        /// <summary>
        /// The label is refreshed even when the load was cancelled or failed. It then shows the
        /// previous file name, which is empty until a load has succeeded.
        /// </summary>
        protected virtual void Load_l()
        {
            LoadMp(ref _MP_L, ref _last_filename_l);
            label_filename_l.Text = _last_filename_l;
        }

        protected virtual void Load_r()
        {
            LoadMp(ref _MP_R, ref _last_filename_r);
            label_filename_r.Text = _last_filename_r;
        }

        /// <summary>
        /// Merges the checked items as raw bytes. Both sides are marshalled into arrays,
        /// item.Commit receives both arrays for each checked node, and only the left array is
        /// marshalled back into _MP_L, so changes made to r are discarded. A marshalling error
        /// returns silently; an exception shows one error box. Both cases skip the rebuild.
        /// </summary>
        protected virtual void Commit()
        {
            //Проверка на всякий случай, ибо приколов в русском .Net хватает.
            if (treeView1.Nodes.Count <= 0)
                return;

            try
            {
                // Marshal.SizeOf gives the unmanaged size. Both sides have the same type, so one
                // size fits both arrays.
                int size = System.Runtime.InteropServices.Marshal.SizeOf(_MP_L);
                byte[] l = new byte[size];
                byte[] r = new byte[size];

                //Формируем объединенный массив.
                if (MarshalHelper.StructToByteArray(_MP_L, ref l, 0) != ErrorCodes.NoError)
                {
                    return;
                }
                if (MarshalHelper.StructToByteArray(_MP_R, ref r, 0) != ErrorCodes.NoError)
                {
                    return;
                }

                // The walk starts at the top-level nodes; CommitNode recurses into the subtrees.
                foreach (TreeNode node in treeView1.Nodes)
                {
                    CommitNode(node, ref l, ref r);
                }
                if (MarshalHelper.ByteArrayToStruct<NcMachParam_t>(l, 0, ref _MP_L) != ErrorCodes.NoError)
                {
                    return;
                }
            }
            catch
            {
                MessageBox.Show(this, "Ошибка объединения маш. параметров.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Заново создадим список элементов
            _root = ObjDiffItem.FillSelf(_MP_L, _MP_R);
            ShowData();
        }

        // Объединить определенный узел, если необходимо
        protected virtual void CommitNode(TreeNode node, ref byte[] data_l, ref byte[] data_r)
        {
            // Commits the item when its node is checked, then recurses into all children
            // regardless. Checked descendants of an unchecked node are therefore still merged. An
            // exception ends only this node's subtree, because each call has its own catch.
            if (null == node)
                return;

            ObjDiffItem item = node.Tag as ObjDiffItem;
            try
            {

                if (null != item && node.Checked)
                {
                    item.Commit(ref data_l, ref data_r);
                }
                if (node.Nodes.Count <= 0)
                    return;
                foreach (TreeNode child in node.Nodes)
                {
                    CommitNode(child, ref data_l, ref data_r);
                }

            }
            catch
            {
                return;
            }
        }

        // Заслать левые машинные параметры в NC.
        protected virtual void Send_to_nc()
        {
            // Проверим, что можно работать с машинными параметрами.
            if (null == _Server)
                return;
            // Only _MP_L is written. Returns silently when disconnected; otherwise a message box
            // reports the outcome.
            if (_Server.ConnectState != ConnectStates.Connected)
                return;
            if (SpecFilesHandler.WriteMpToNc(_Server, _MP_L) != ErrorCodes.NoError)
            {
                MessageBox.Show(this, "Ошибка записи маш. параметров в ядро. Скорее всего, не хватило timeout-а соединения. Возможно, не совпадает версия.", "Запись машинных параметров в ядро", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show(this, "Машинные параметры успешно загружены в станок", "Запись машинных параметров в ядро", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        // Сохранить левые машинные параметры в файле
        protected virtual void Save()
        {
            // Writes _MP_L in the format picked by FilterIndex, with the same numbering as LoadMp.
            // Index 1 does not create a container: the chosen .allsetbin must already exist and
            // hold a machine-parameter entry, which is overwritten in place and rebuilt into the
            // whole container. skip_message marks failures that have already shown their own
            // message, so the generic message is not shown a second time.
            bool ok = false;
            AllSetBinHelper asb = null;
            NativeFileData nfd = null;
            string caption = "Сохранение МП";
            bool skip_message = false;

            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "Бин. файлы настроек (*.allsetbin)|*.allsetbin|" +
                    "Бин. файлы МП (*.mpbin)|*.mpbin|" +
                    "Файлы сериализации МП (*.mch_bin)|*.mch_bin|" +
                    "Xml файлы МП (*.mch_xml)|*.mch_xml|" +
                    "Бин. файлы МП (*.*)|*.*";
                sfd.FilterIndex = 1;
                if (sfd.ShowDialog() != DialogResult.OK)
                    return;

                try
                {
                    switch (sfd.FilterIndex)
                    {
                        case 1:
                            // Фильтр для запихивания в файл настроек
                            asb = new AllSetBinHelper();
                            if (asb.LoadAllSetBin(sfd.FileName, true).Item1 != ErrorCodes.NoError)
                            {
                                MessageBox.Show("Не удалось открыть файл " + sfd.FileName +
                                   " . Операция прекращена.", caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                skip_message = true;
                                ok = false;
                                break;
                            }

                            nfd = asb.FindFile(NativeFileNames.NcMachParamFile);
                            if (null == nfd)
                            {
                                MessageBox.Show("В файле настроек " + sfd.FileName +
                                   " отсутствуют МП. Операция прекращена.", caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                skip_message = true;
                                ok = false;
                                break;
                            }

                            // Writes the current left parameters into nfd.data from offset 0,
                            // replacing the entry's bytes.
                            if (MarshalHelper.StructToByteArray(_MP_L, ref nfd.data, 0) != ErrorCodes.NoError)
                            {
                                MessageBox.Show(this, "Ошибка объединения маш. параметров.", caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                skip_message = true;
                                ok = false;
                                break;
                            }

                            // sync is set on the entry before RecreateAllData rebuilds asb.Data,
                            // which is the buffer then written to disk.
                            nfd.sync = true;
                            if (asb.RecreateAllData() != ErrorCodes.NoError)
                            {
                                MessageBox.Show(this, "Ошибка создания нового набора настроек.", caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                skip_message = true;
                                ok = false;
                                break;
                            }

                            // Overwrites the chosen file with the rebuilt container.
                            System.IO.File.WriteAllBytes(sfd.FileName, asb.Data);
                            ok = true;
                            break;

                        case 2:
                        case 5:
                            ok = LabFileUtilities.WriteStructToBinFile(sfd.FileName, _MP_L);
                            break;

                        case 3:
                            BinaryFormatter b = new BinaryFormatter();
                            // This inner catch turns a write failure into ok = false; the outer
                            // catch covers the other formats.
                            try
                            {
                                using (Stream stream = new FileStream(sfd.FileName,
                                           FileMode.Create, FileAccess.Write, FileShare.None))
                                {
                                    b.Serialize(stream, _MP_L);
                                }
                                ok = true;
                            }
                            catch
                            {
                                ok = false;
                            }
                            break;

                        case 4:
                            // The XML path goes through a MachParamData holder: _MP_L becomes its
                            // Data, and DataHolder is saved with false as the third argument.
                            MachParamData mpd = new MachParamData(null);
                            mpd.Data = _MP_L;
                            ok = PcNcSaveLoad.SaveXml(mpd.DataHolder, sfd.FileName, false);
                            break;

                        default:
                            ok = false;
                            break;
                    }
                }
                catch
                {
                    ok = false;
                }

                if (!ok)
                {
                    if (!skip_message)
                        MessageBox.Show(this, "Ошибка при сохранении машинных параметров в файл " + sfd.FileName + ".", caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                MessageBox.Show(this, "Файл " + sfd.FileName + " успешно сохранён.", caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
        }

        /// <summary>
        /// Setting either side from outside rebuilds the root and redraws, as the loaders do. The
        /// attributes hide the property from the property grid and keep it out of
        /// designer-generated code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NcMachParam_t LeftMP
        {
            get { return _MP_L; }
            set
            {
                _MP_L = value;
                // Заново создадим список элементов
                _root = ObjDiffItem.FillSelf(_MP_L, _MP_R);
                ShowData();
            }
        }

        /// <summary>
        /// Same rebuild as LeftMP, applied to the right side.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public NcMachParam_t RightMP
        {
            get { return _MP_R; }
            set
            {
                _MP_R = value;

                // Заново создадим список элементов
                _root = ObjDiffItem.FillSelf(_MP_L, _MP_R);
                ShowData();
            }
        }

        //
        // ФУНКЦИИ ОБРАБОТКИ ЧЕКОВ
        //
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // A check spreads to all descendants. An uncheck clears the descendants and then walks
            // up through the parents.
            TreeNode node = e.Node;

            if (node.Checked)
                Check(node);
            else
                UnCheck(node);
        }

        /// <summary>
        /// Setting Checked on a child raises AfterCheck, which calls Check on that child again; the
        /// repeat stops because nodes that are already checked are not set again. If BeforeCheck
        /// cancels a child, that child stays unchecked, but its own children are still visited.
        /// </summary>
        protected virtual void Check(TreeNode node)
        {
            if (null == node)
                return;
            if (!node.Checked)
                node.Checked = true;
            if (node.Nodes.Count <= 0)
                return;
            foreach (TreeNode child in node.Nodes)
            {
                Check(child);
            }
        }

        protected virtual bool AreAllChildUnchecked(TreeNode node)
        {
            if (node.Nodes.Count <= 0)
                return true;

            foreach (TreeNode child in node.Nodes)
            {
                if (!AreAllChildUnchecked(child))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Setting Checked to false on a child raises AfterCheck, which runs UnCheck on that child
        /// as well.
        /// </summary>
        protected virtual void UnCheck(TreeNode node)
        {
            //убираем чек у узлов
            if (null == node)
                return;
            if (node.Checked)
                node.Checked = false;
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    UnCheck(child);
                }
            }
            //убираем чек у родительских
            TreeNode tnParentNode = node.Parent;

            // The handler is detached while the parents are unchecked. Otherwise the AfterCheck of
            // each parent would call UnCheck on it and clear all of its other children too.
            treeView1.AfterCheck -= treeView1_AfterCheck;

            while (tnParentNode != null)
            {
                if (AreAllChildUnchecked(tnParentNode))
                    tnParentNode.Checked = false;

                tnParentNode = tnParentNode.Parent;
            }

            treeView1.AfterCheck += treeView1_AfterCheck;
        }

        //
        // ФУНКЦИИ ОБРАБОТКИ КОПИРОВАНИЯ В БУФЕР ОБМЕНА
        //

        private void button_diff_to_cb_Click(object sender, EventArgs e)
        {
            // Queued with BeginInvoke so the clipboard is filled on the UI thread after the click
            // handler has returned.
            DlgVoid d = new DlgVoid(CopyDiffToClipboard);
            BeginInvoke(d);
        }

        /// <summary>
        /// Builds a header line with the current time in invariant culture and both file labels. It
        /// then adds one line per differing leaf node, in the form XPath [left], [right]; for
        /// example, values 100 and 200 give '... [100], [200]'. Clipboard.SetText replaces the
        /// previous clipboard contents.
        /// </summary>
        protected virtual void CopyDiffToClipboard() 
        {
            string d = "";
            d += DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture);

            d += ", LeftMP: " + label_filename_l.Text;
            d += ", RightMP: " + label_filename_r.Text;
            d += "\r\n";
            if (treeView1.Nodes.Count > 0)
            {
                foreach (TreeNode node in treeView1.Nodes)
                {
                    AddDiffInfo(node, ref d);
                }
            }
            Clipboard.SetText(d);
        }

        /// <summary>
        /// Only leaf kinds add a line, so a differing container adds nothing itself. Its children
        /// are still visited.
        /// </summary>
        protected virtual void AddDiffInfo(TreeNode node, ref string content)
        {
            ObjDiffItem item = GetItemForNode(node);
            if (null != item)
            {
                bool is_diff = false;
                switch (item.Kind)
                {
                    case ObjDiffItem.ItemKind.Value:
                    case ObjDiffItem.ItemKind.String8:
                    case ObjDiffItem.ItemKind.String16:
                    case ObjDiffItem.ItemKind.Enum:
                        is_diff = item.IsDiff;
                        break;
                }

                if (is_diff)
                {
                    string st = item.XPath;
                    st += " [" + item.ValueL + "], [" + item.ValueR + "]\r\n";
                    content += st;
                }
            }
            if (node.Nodes.Count > 0)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    AddDiffInfo(child, ref content);
                }
            }
        }

        /// <summary>
        /// _sel_item becomes null when no node is given or when the node carries no ObjDiffItem.
        /// </summary>
        protected void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null)
            {
                _sel_item = null;
            }
            else
            {
                _sel_item = e.Node.Tag as ObjDiffItem;
            }
            UpdateItems();
        }

        /// <summary>
        /// Writes the flag value that HandleEnDisButton stored in the button's Tag into the
        /// selected GM function. The function is then patched into _MP_L as bytes: _MP_L and the
        /// function are marshalled separately, and the function's bytes are copied over the region
        /// starting at _sel_item.Offset. Example: a 12-byte function at Offset 4000 replaces bytes
        /// 4000 to 4011. The array is unmarshalled back into _MP_L and the tree is rebuilt; any
        /// failure returns without a message.
        /// </summary>
        protected void button_enable_gm_Click(object sender, EventArgs e)
        {
            try
            {
                if (_sel_item == null)
                {
                    return;
                }
                if (!(_sel_item.Left is ChannelGMTFunc_t))
                {
                    return;
                }
                ChannelGMTFunc_t func_t = (ChannelGMTFunc_t)_sel_item.Left;
                // HandleEnDisButton stores the next flag value in Tag whenever it enables this
                // button.
                GMFuncFlags enable = (GMFuncFlags)button_enable_gm.Tag;
                func_t.flags = (byte)enable;

                // Формируем массив, частью которого является функция func_t
                // .Net не позволяет вычислить смещение этой функции в структуре на уровне компиляции
                // Поэтому преобразуем в байты обе структуры: func_t и *MP_L, с последумющей записью
                // функции func_t в интересующую позицию в MP_L
                byte[] MP_L = new byte[System.Runtime.InteropServices.Marshal.SizeOf(_MP_L)];
                if (MarshalHelper.StructToByteArray(_MP_L, ref MP_L, 0) != ErrorCodes.NoError)
                {
                    return;
                }
                //Преобразуем функцию в массив
                int size = System.Runtime.InteropServices.Marshal.SizeOf(func_t);
                byte[] ar = new byte[size];
                if (MarshalHelper.StructToByteArray(func_t, ref ar, 0) != ErrorCodes.NoError)
                {
                    return;
                }
                // Offset must be the byte position of this function inside the marshalled
                // NcMachParam_t. Array.Copy throws if Offset plus size runs past the end of the
                // array, and the empty catch absorbs that.
                Array.Copy(ar, 0, MP_L, _sel_item.Offset, size);

                //Преобразуем MP_L (с интересующей функции) в левую структуру
                if (MarshalHelper.ByteArrayToStruct<NcMachParam_t>(MP_L, 0, ref _MP_L) != ErrorCodes.NoError)
                {
                    return;
                }

                _root = ObjDiffItem.FillSelf(_MP_L, _MP_R);
                ShowData();
            }
            catch
            {

            }
        }

        /// <summary>
        /// After a Yes from the user, copies the main fields of the selected block to every
        /// left-side block of the same kind: 8 channels, 32 axes or 32 drives. Blocks that are
        /// already Equal to the source are skipped. The source is the block that Tag held at the
        /// last button update. Afterwards InternalShowData(true) rebuilds the root and restores
        /// expansion, the top row and the selection by RowIndex.
        /// </summary>
        protected void button_copy_to_other_Click(object sender, EventArgs e)
        {
            object o = button_copy_to_other.Tag;
            if (null == o)
                return;

            int i = 0;

            // ChannelMachParam_t
            if (o is ChannelMachParam_t)
            {
                if (MessageBox.Show("Действительно распространить основные параметры выделенного канала на все остальные ?",
                    "Операции с машинными параметрами", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                ChannelMachParam_t ch_t = (ChannelMachParam_t)o;
                // Passing the array element by ref makes the copy land in _MP_L itself rather than
                // in a temporary.
                for (i = 0; i < 8; i++)
                {
                    if (ch_t.Equals(_MP_L.ChannelMachParam[i]))
                        continue;
                    CopyChannel(ch_t, ref _MP_L.ChannelMachParam[i]);
                }
            }
            // AxisMachParam_t
            else if (o is AxisMachParam_t)
            {
                if (MessageBox.Show("Действительно распространить основные параметры выделенной оси на все остальные ?",
                    "Операции с машинными параметрами", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                AxisMachParam_t ax_t = (AxisMachParam_t)o;
                for (i = 0; i < 32; i++)
                {
                    if (ax_t.Equals(_MP_L.AxesMachParam[i]))
                        continue;
                     CopyAxis(ax_t, ref _MP_L.AxesMachParam[i]);
                }
            }
            // DriveMachParam_t
            else if (o is DriveMachParam_t)
            {
                if (MessageBox.Show("Действительно распространить основные параметры выделенного привода на все остальные ?",
                    "Операции с машинными параметрами", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }
                DriveMachParam_t dr_t = (DriveMachParam_t)o;
                for (i = 0; i < 32; i++)
                {
                    if (dr_t.Equals(_MP_L.DriveMachParam[i]))
                        continue;
                    CopyDrive(dr_t, ref _MP_L.DriveMachParam[i]);
                }
            }
            // Что-то пошло не так
            else
            {
                return;
            }
            InternalShowData(true);
        }

        /// <summary>
        /// Copies field by field: scalar fields directly, the three fixed-length arrays element by
        /// element using 128, 128 and 16 elements, and nested blocks through
        /// MarshalHelper.CopyStruct. Fields of ch_to that are not assigned here keep their own
        /// values.
        /// </summary>
        protected virtual void CopyChannel(ChannelMachParam_t ch_from, ref ChannelMachParam_t ch_to)
        {
            int k = 0;
            ch_to.FeedControl = ch_from.FeedControl;
            ch_to.FeedCurve = ch_from.FeedCurve;
            ch_to.uint8_virt_mode = ch_from.uint8_virt_mode;
            ch_to.MaxFeed = ch_from.MaxFeed;
            ch_to.ContourPrecision = ch_from.ContourPrecision;
            ch_to.uint32_rtc_buffer_size = ch_from.uint32_rtc_buffer_size;
            ch_to.pos_discr = ch_from.pos_discr;
            for (k = 0; k < 128; k++)
            {
                ch_to.FeedrateTable[k] = ch_from.FeedrateTable[k];
            }
            for (k = 0; k < 128; k++)
            {
                ch_to.SpeedrateTable[k] = ch_from.SpeedrateTable[k];
            }
            for (k = 0; k < 128; k++)
            {
                ch_to.reservedArray1[k] = ch_from.reservedArray1[k];
            }
            MarshalHelper.CopyStruct(ch_from.reset_cfg, ref ch_to.reset_cfg);
            ch_to.jog_rel_mode = ch_from.jog_rel_mode;
            ch_to.accelerating_time_factor = ch_from.accelerating_time_factor;
            ch_to.uint16_m_func_time_ms = ch_from.uint16_m_func_time_ms;
            ch_to.dContourSamplingFactor = ch_from.dContourSamplingFactor;
            ch_to.dAngularAccuracy = ch_from.dAngularAccuracy;
            ch_to.uint16_AxOvlFactor = ch_from.uint16_AxOvlFactor;
            ch_to.uint16_JerkOvlFactor = ch_from.uint16_JerkOvlFactor;
            ch_to.uint16_LAFrequency = ch_from.uint16_LAFrequency;
            ch_to.uint16_LASmoothFactor = ch_from.uint16_LASmoothFactor;
            ch_to.uint32_MaxAccelSoftMode = ch_from.uint32_MaxAccelSoftMode;
            ch_to.uint8_AccelCurveFactor = ch_from.uint8_AccelCurveFactor;
            ch_to.uint8_JerkCurveFactor = ch_from.uint8_JerkCurveFactor;
            ch_to.uint8_LAImperativeDirChangeStop = ch_from.uint8_LAImperativeDirChangeStop;
            MarshalHelper.CopyStruct(ch_from.MTFunctions, ref ch_to.MTFunctions);
            for (k = 0; k < 16; k++)
            {
                ch_to.reservedArray3[k] = ch_from.reservedArray3[k];
            }
            ch_to.m_CubicSplineBlocksCount = ch_from.m_CubicSplineBlocksCount;
            ch_to.macro_period_in_timer_periods = ch_from.macro_period_in_timer_periods;
            ch_to.translate_period_in_timer_periods = ch_from.translate_period_in_timer_periods;
            ch_to.uint32_eq_max_depth = ch_from.uint32_eq_max_depth;
            MarshalHelper.CopyStruct(ch_from.GFunctions, ref ch_to.GFunctions);
            MarshalHelper.CopyStruct(ch_from.MTFunctions_old, ref ch_to.MTFunctions_old);
            ch_to._ext_interpolator_enabled = ch_from._ext_interpolator_enabled;
            ch_to._ToolMagNum = ch_from._ToolMagNum;
            ch_to._plc_control_enabled = ch_from._plc_control_enabled;
            ch_to._plc_errors_enabled = ch_from._plc_errors_enabled;
            ch_to._plc_control_program_enabled = ch_from._plc_control_program_enabled;
            ch_to._uint8_max_stop_wait_time_sec = ch_from._uint8_max_stop_wait_time_sec;
            ch_to._uint8_fire_info_state_msg = ch_from._uint8_fire_info_state_msg;
            ch_to._uint8_fire_error_state_msg = ch_from._uint8_fire_error_state_msg;
            ch_to._min_feed_over = ch_from._min_feed_over;
            ch_to._max_feed_over = ch_from._max_feed_over;
            ch_to._min_spindle_over = ch_from._min_spindle_over;
            ch_to._max_spindle_over = ch_from._max_spindle_over;
            MarshalHelper.CopyStruct(ch_from.ChannelM, ref ch_to.ChannelM);
            ch_to._max_plc_timeout_ms = ch_from._max_plc_timeout_ms;
            ch_to._uint32_cplcm_G110_G111_offset = ch_from._uint32_cplcm_G110_G111_offset;
            ch_to._drv_lookahead_depth = ch_from._drv_lookahead_depth;
        }

        /// <summary>
        /// Copies only the jog, reference, default-value and spindle-speed fields; every other
        /// field of the target axis keeps its value.
        /// </summary>
        protected virtual void CopyAxis(AxisMachParam_t ax_from, ref AxisMachParam_t ax_to)
        {
            ax_to.m_dMaxJogVel_mm_sec = ax_from.m_dMaxJogVel_mm_sec;
            ax_to.m_dMaxJogVelAccelerated_mm_sec = ax_from.m_dMaxJogVelAccelerated_mm_sec;
            ax_to.m_dMaxJogAccel_mm_sec2 = ax_from.m_dMaxJogAccel_mm_sec2;
            ax_to.bool_pos_adjust_enable = ax_from.bool_pos_adjust_enable;
            ax_to.bool_dont_needs_reference = ax_from.bool_dont_needs_reference;
            ax_to.uint32_default_imp_jog_value = ax_from.uint32_default_imp_jog_value;
            ax_to.uint32_default_cont_jog_value = ax_from.uint32_default_cont_jog_value;
            ax_to.uint32_default_pos_discr = ax_from.uint32_default_pos_discr;
            ax_to.uint32_default_acc_imp_jog_value = ax_from.uint32_default_acc_imp_jog_value;
            ax_to.uint32_default_acc_cont_jog_value = ax_from.uint32_default_acc_cont_jog_value;
            ax_to.fl_default_spindle_speed = ax_from.fl_default_spindle_speed;
        }

        /// <summary>
        /// Copies the drive settings field by field, the 64 regulator coefficients element by
        /// element, and nested blocks through MarshalHelper.CopyStruct. Fields not named here keep
        /// the target's values.
        /// </summary>
        protected virtual void CopyDrive(DriveMachParam_t dr_from, ref DriveMachParam_t dr_to)
        {
            int k = 0;
            dr_to.enabled = dr_from.enabled;
            dr_to.hedgehogs_per_turn = dr_from.hedgehogs_per_turn;
            dr_to.mm_per_turn = dr_from.mm_per_turn;
            dr_to.hedgehogs_per_turn_in_second = dr_from.hedgehogs_per_turn_in_second;
            dr_to.cycle_time_mks = dr_from.cycle_time_mks;
            dr_to.uint32_regulatorType = dr_from.uint32_regulatorType;
            for (k = 0; k < 64; k++)
            {
                dr_to.regulator_k[k] = dr_from.regulator_k[k];
            }
            dr_to.uint32_reach_pos_time_limit_mks = dr_from.uint32_reach_pos_time_limit_mks;
            dr_to.uint32_reach_pos_counter_limit = dr_from.uint32_reach_pos_counter_limit;
            dr_to.uint32_pos_const_tolerance = dr_from.uint32_pos_const_tolerance;
            dr_to.uint32_reach_vel_time_limit_mks = dr_from.uint32_reach_vel_time_limit_mks;
            dr_to.uint32_reach_vel_counter_limit = dr_from.uint32_reach_vel_counter_limit;
            dr_to.uint32_vel_null_const_tolerance = dr_from.uint32_vel_null_const_tolerance;
            dr_to.uint32_vel_const_tolerance = dr_from.uint32_vel_const_tolerance;
            dr_to.uint8_vel_tolerance_percent = dr_from.uint8_vel_tolerance_percent;
            dr_to.uint8_vel_compare_kind = dr_from.uint8_vel_compare_kind;
            dr_to.uint8_reserve1 = dr_from.uint8_reserve1;
            dr_to.uint8_reserve2 = dr_from.uint8_reserve2;
            MarshalHelper.CopyStruct(dr_from.max_data, ref dr_to.max_data);
            dr_to.uint8_delay_time_mks = dr_from.uint8_delay_time_mks;
            dr_to.uint8_imp_time_mks = dr_from.uint8_imp_time_mks;
            dr_to.uint32_drv_time_const_1_mks = dr_from.uint32_drv_time_const_1_mks;
            dr_to.uint32_drv_time_const_2_mks = dr_from.uint32_drv_time_const_2_mks;
            dr_to.uint8_plc_confirm_activate = dr_from.uint8_plc_confirm_activate;
            dr_to.uint8_plc_confirm_deactivate = dr_from.uint8_plc_confirm_deactivate;
            dr_to.uint8_no_autoset_resolution = dr_from.uint8_no_autoset_resolution;
            dr_to.uint8_v_probe_dist_percent = dr_from.uint8_v_probe_dist_percent;
            dr_to.uint8_v_auto_handle_limits = dr_from.uint8_v_auto_handle_limits;
            dr_to.uint16_v_ready_time_sec = dr_from.uint16_v_ready_time_sec;
            dr_to.sint32_v_init_pos = dr_from.sint32_v_init_pos;
            dr_to.sint32_v_ext_enc_shift = dr_from.sint32_v_ext_enc_shift;
            dr_to.uint32_v_pos_noise = dr_from.uint32_v_pos_noise;
            dr_to.uint32_v_vel_noise = dr_from.uint32_v_vel_noise;
            dr_to.uint32_v_zero_switch_width = dr_from.uint32_v_zero_switch_width;
            MarshalHelper.CopyStruct(dr_from.Reducers, ref dr_to.Reducers);
            dr_to.uint8_active_reducer_number = dr_from.uint8_active_reducer_number;
            dr_to.uint8_plc_confirm_run = dr_from.uint8_plc_confirm_run;
            dr_to.uint64_pos_mask = dr_from.uint64_pos_mask;
            dr_to.uint64_vel_mask = dr_from.uint64_vel_mask;
            dr_to.uint64_torq_mask = dr_from.uint64_torq_mask;
            MarshalHelper.CopyStruct(dr_from.check_motion_params, ref dr_to.check_motion_params);
            dr_to.uint8_startup_param_write_repeat = dr_from.uint8_startup_param_write_repeat;
            dr_to.uint8_startup_param_write_delay_ms = dr_from.uint8_startup_param_write_delay_ms;
            MarshalHelper.CopyStruct(dr_from.input_ranger, ref dr_to.input_ranger);
            dr_to.uint8_inversion = dr_from.uint8_inversion;
            MarshalHelper.CopyStruct(dr_from.limit_data, ref dr_to.limit_data);
            dr_to.uint32_jerk_feed = dr_from.uint32_jerk_feed;
            dr_to.uint32_jerk_rapid = dr_from.uint32_jerk_rapid;
            dr_to.uint8_compens_using_kind = dr_from.uint8_compens_using_kind;
        }

        protected void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            
        }

        protected void contextMenuStrip1_ItemClicked(object sender,
            ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Passed as a callback to ObjDiffItem.FillSelf only in LoadMp. The body here does nothing,
        /// so any per-item output comes from an override.
        /// </summary>
        protected virtual void DebugPrintContent(ObjDiffItem item)
        {
        }

        /// <summary>
        /// components owns the context menu. The child controls are disposed by the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, wires their events and adds them to the control.
        /// ReallocateControls later sets new bounds for each of them. CheckBoxes on the tree is
        /// what allows items to be marked for Commit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.button_load_l = new System.Windows.Forms.Button();
            this.button_load_r = new System.Windows.Forms.Button();
            this.button_commit = new System.Windows.Forms.Button();
            this.button_send_to_nc = new System.Windows.Forms.Button();
            this.button_save = new System.Windows.Forms.Button();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.button_nc_to_l = new System.Windows.Forms.Button();
            this.button_nc_to_r = new System.Windows.Forms.Button();
            this.label_filename_l = new System.Windows.Forms.Label();
            this.label_filename_r = new System.Windows.Forms.Label();
            this.button_diff_to_cb = new System.Windows.Forms.Button();
            this.button_enable_gm = new System.Windows.Forms.Button();
            this.button_copy_to_other = new System.Windows.Forms.Button();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // button_load_l
            // 
            this.button_load_l.Location = new System.Drawing.Point(71, -1);
            this.button_load_l.Name = "button_load_l";
            this.button_load_l.Size = new System.Drawing.Size(61, 23);
            this.button_load_l.TabIndex = 1;
            this.button_load_l.Text = "Load L ...";
            this.button_load_l.UseVisualStyleBackColor = true;
            this.button_load_l.Click += new System.EventHandler(this.button_load_l_Click);
            // 
            // button_load_r
            // 
            this.button_load_r.Location = new System.Drawing.Point(71, 23);
            this.button_load_r.Name = "button_load_r";
            this.button_load_r.Size = new System.Drawing.Size(61, 23);
            this.button_load_r.TabIndex = 4;
            this.button_load_r.Text = "Load R ...";
            this.button_load_r.UseVisualStyleBackColor = true;
            this.button_load_r.Click += new System.EventHandler(this.button_load_r_Click);
            // 
            // button_commit
            // 
            this.button_commit.Location = new System.Drawing.Point(0, 53);
            this.button_commit.Name = "button_commit";
            this.button_commit.Size = new System.Drawing.Size(65, 23);
            this.button_commit.TabIndex = 6;
            this.button_commit.Text = "Commit";
            this.button_commit.UseVisualStyleBackColor = true;
            this.button_commit.Click += new System.EventHandler(this.button_commit_Click);
            // 
            // button_send_to_nc
            // 
            this.button_send_to_nc.Location = new System.Drawing.Point(142, 53);
            this.button_send_to_nc.Name = "button_send_to_nc";
            this.button_send_to_nc.Size = new System.Drawing.Size(67, 23);
            this.button_send_to_nc.TabIndex = 8;
            this.button_send_to_nc.Text = "Send to NC";
            this.button_send_to_nc.UseVisualStyleBackColor = true;
            this.button_send_to_nc.Click += new System.EventHandler(this.button_send_to_nc_Click);
            // 
            // button_save
            // 
            this.button_save.Location = new System.Drawing.Point(71, 53);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(61, 23);
            this.button_save.TabIndex = 7;
            this.button_save.Text = "Save L ...";
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // treeView1
            // 
            this.treeView1.CheckBoxes = true;
            this.treeView1.Location = new System.Drawing.Point(12, 82);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(399, 238);
            this.treeView1.TabIndex = 9;
            this.treeView1.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeCheck);
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // button_nc_to_l
            // 
            this.button_nc_to_l.Location = new System.Drawing.Point(0, 0);
            this.button_nc_to_l.Name = "button_nc_to_l";
            this.button_nc_to_l.Size = new System.Drawing.Size(65, 23);
            this.button_nc_to_l.TabIndex = 0;
            this.button_nc_to_l.Text = "NC to L";
            this.button_nc_to_l.UseVisualStyleBackColor = true;
            this.button_nc_to_l.Click += new System.EventHandler(this.button_nc_to_l_Click);
            // 
            // button_nc_to_r
            // 
            this.button_nc_to_r.Location = new System.Drawing.Point(0, 24);
            this.button_nc_to_r.Name = "button_nc_to_r";
            this.button_nc_to_r.Size = new System.Drawing.Size(65, 23);
            this.button_nc_to_r.TabIndex = 3;
            this.button_nc_to_r.Text = "NC to R";
            this.button_nc_to_r.UseVisualStyleBackColor = true;
            this.button_nc_to_r.Click += new System.EventHandler(this.button_nc_to_r_Click);
            // 
            // label_filename_l
            // 
            this.label_filename_l.AutoEllipsis = true;
            this.label_filename_l.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_filename_l.Location = new System.Drawing.Point(140, 0);
            this.label_filename_l.Name = "label_filename_l";
            this.label_filename_l.Size = new System.Drawing.Size(271, 23);
            this.label_filename_l.TabIndex = 2;
            this.label_filename_l.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_filename_r
            // 
            this.label_filename_r.AutoEllipsis = true;
            this.label_filename_r.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.label_filename_r.Location = new System.Drawing.Point(138, 23);
            this.label_filename_r.Name = "label_filename_r";
            this.label_filename_r.Size = new System.Drawing.Size(283, 23);
            this.label_filename_r.TabIndex = 5;
            this.label_filename_r.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_diff_to_cb
            // 
            this.button_diff_to_cb.Location = new System.Drawing.Point(215, 53);
            this.button_diff_to_cb.Name = "button_diff_to_cb";
            this.button_diff_to_cb.Size = new System.Drawing.Size(64, 23);
            this.button_diff_to_cb.TabIndex = 10;
            this.button_diff_to_cb.Text = "Copy diff.";
            this.button_diff_to_cb.UseVisualStyleBackColor = true;
            this.button_diff_to_cb.Click += new System.EventHandler(this.button_diff_to_cb_Click);
            // 
            // button_enable_gm
            // 
            this.button_enable_gm.Location = new System.Drawing.Point(285, 53);
            this.button_enable_gm.Name = "button_enable_gm";
            this.button_enable_gm.Size = new System.Drawing.Size(59, 23);
            this.button_enable_gm.TabIndex = 11;
            this.button_enable_gm.Text = "En/dis GM";
            this.button_enable_gm.UseVisualStyleBackColor = true;
            this.button_enable_gm.Click += new System.EventHandler(this.button_enable_gm_Click);
            // 
            // button_copy_to_other
            // 
            this.button_copy_to_other.Location = new System.Drawing.Point(350, 53);
            this.button_copy_to_other.Name = "button_copy_to_other";
            this.button_copy_to_other.Size = new System.Drawing.Size(59, 23);
            this.button_copy_to_other.TabIndex = 12;
            this.button_copy_to_other.Text = "To other";
            this.button_copy_to_other.UseVisualStyleBackColor = true;
            this.button_copy_to_other.Click += new System.EventHandler(this.button_copy_to_other_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(153, 26);
            this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
            // 
            // MpDiffControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_copy_to_other);
            this.Controls.Add(this.button_enable_gm);
            this.Controls.Add(this.button_diff_to_cb);
            this.Controls.Add(this.label_filename_r);
            this.Controls.Add(this.label_filename_l);
            this.Controls.Add(this.button_nc_to_r);
            this.Controls.Add(this.button_nc_to_l);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.button_save);
            this.Controls.Add(this.button_send_to_nc);
            this.Controls.Add(this.button_commit);
            this.Controls.Add(this.button_load_r);
            this.Controls.Add(this.button_load_l);
            this.Name = "MpDiffControl";
            this.Size = new System.Drawing.Size(424, 338);
            this.ResumeLayout(false);
        }
    }
}
