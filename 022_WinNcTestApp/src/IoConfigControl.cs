/*
 * A Windows Forms user control that shows an I/O configuration as a tree of config, devices and
 * slots beside a property grid, and drives a soft PLC through start and stop buttons. Connect
 * attaches an IoConfigHandler and listens for its SoftPlcMsg events, and Load subscribes to the
 * configuration's UpdateCfgState event; both paths end in label text and button states. Updates
 * that can arrive on another thread go through InvokeRequired and BeginInvoke. SyncTree rebuilds
 * the tree from _Config by index after every structural change. Button enabling depends on three
 * shared things: the handler connection, the Sync or Edit configuration state, and the last PLC
 * model state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class IoConfigControl : AbstractBaseControlLab
    {

        #region Fields

        private IContainer components = null;
        private TreeView treeView1;
        private ContextMenuStrip _contextMenuStrip;
        private Label label_model_state;
        private PropertyGrid propertyGrid1;
        private Label label_cfg_state;

        /// <summary>
        /// Кнопка "Пуск ПЛК"
        /// </summary>
        private Button button_start_plc;

        /// <summary>
        /// Кнопка "Стоп ПЛК"
        /// </summary>
        private Button button_stop_plc;
        private Button button_get_sercos_info;

        protected EvvaVo.DlgString _dlg_output = null;
        /// <summary>
        /// Set by Connect and cleared by Disconnect; while it is null or not connected,
        /// InternalUpdateButtons disables all three buttons.
        /// </summary>
        protected IoConfigHandler _ioConfigHandler = null;
        /// <summary>
        /// Root tree node, created on the first SyncTree call when the tree is empty and tagged
        /// with _Config; device nodes hang under it.
        /// </summary>
        protected TreeNode _config_node = null;

        /// <summary>
        /// The configuration model that the tree mirrors; it is created with the field, so SyncTree
        /// and the constructor can use it before any handler is connected.
        /// </summary>
        protected LabIoConfig _Config = new LabIoConfig();

        /// <summary>
        /// Состояние модели ПЛК ЧПУ.
        /// </summary>
        protected EvvaVo.SoftPlcStates _soft_plc_state;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// The order matters: InitializeComponent creates treeView1 and the other controls that
        /// SyncTree and ReallocateControls touch, so it must run first.
        /// </summary>
        public IoConfigControl()
        {
            this.InitializeComponent();

            // Creates the root node and any device or slot nodes the fresh configuration already
            // reports.
            SyncTree();

            _Config.SetCfgState(CfgState.Edit);

            // SafeSyncTree is handed over rather than SyncTree, so an exception during a
            // model-driven refresh is swallowed instead of reaching the model.
            _Config.SetGuiUpdateHandler(new DlgVoid(SafeSyncTree));

            // Replaces the designer's fixed positions with ones computed from the current client
            // size.
            this.ReallocateControls();
        }

        #endregion Constructor

        #region Public and protected functions

        /// <summary>
        /// Инициализируем всё, что связано с интерфейсом.  
        /// Этот метод вызывается изнутри метода 
        /// "init_as_child_control_internal",
        /// </summary>
        protected override EvvaVo.ErrorCodes InternalInitControl()
        {

            // _Server comes from the base class; without it or its handler the control cannot
            // connect, so it reports GenericError and stays disconnected.
            if (_Server == null || _Server.IoConfigHandler == null)
                return EvvaVo.ErrorCodes.GenericError;


            this.Connect(_Server.IoConfigHandler);

            return EvvaVo.ErrorCodes.NoError;
        }

        protected override void InternalDestroyControl()
        {
            // Puts the configuration back into Edit, so the label and buttons no longer treat it
            // as synchronized with the controller.
            this._Config.SetCfgState(EvvaVo.CfgState.Edit);

            //код должен идти последним

            this.SetModelState(SoftPlcStates.SOFT_PLC_NO_CFG_C);

            // Disconnect also sets the model state, to SOFT_PLC_UNK_C, so the state passes through
            // NO CFG and ends as unknown, with every button disabled.
            this.Disconnect();
        }

        /// <summary>
        /// Raised by _Config after Load subscribes; it refreshes the Sync/Edit label and then the
        /// buttons, because the start button depends on the configuration state.
        /// </summary>
        private void _Config_UpdateCfgState(object sender, EventArgs e)
        {

            if (_Config == null) return;

            SafeUpdateCfgState(_Config.ConfigState);

            UpdateButtons();
        }


        /// <summary>
        /// Lets SafeUpdateCfgState pass InternalUpdateCfgState to BeginInvoke, which needs a
        /// delegate type matching its single CfgState argument.
        /// </summary>
        protected delegate void DlgCfgState(EvvaVo.CfgState state);

        /// <summary>
        /// The layout is a top row 20 pixels high with a tree on the left third and a property grid
        /// on the rest. For the designer size 452x281: tv_width = 150 and btn_width = 75 after
        /// integer division. The labels sit at x 0 and 75, start at 150, stop at 225, and Sercos at
        /// 375, which leaves one button-width gap. The tree is 150x261 at (0,20), and the grid is
        /// 302x261 at (150,20).
        /// </summary>
        protected override void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            const int h_button = 20;
            int tv_width = w / 3;
            int btn_width = tv_width / 2;
            int x = 0;

            label_model_state.SetBounds(x, 0, btn_width, h_button,
                                        BoundsSpecified.All);
            x += btn_width;
            label_cfg_state.SetBounds(x, 0, btn_width, h_button,
                                        BoundsSpecified.All);
            x += btn_width;

            treeView1.SetBounds(0, h_button, tv_width, h - h_button,
                BoundsSpecified.All);

            button_start_plc.SetBounds(x, 0, btn_width, h_button,
                                        BoundsSpecified.All);
            x += btn_width;
            button_stop_plc.SetBounds(x, 0, btn_width, h_button,
                                        BoundsSpecified.All);
            // The step is two button widths, not one, so the Sercos button stands apart from the
            // start/stop pair.
            x += btn_width * 2;
            button_get_sercos_info.SetBounds(x, 0, btn_width, h_button,
                                        BoundsSpecified.All);

            propertyGrid1.SetBounds(tv_width, h_button,
                w - tv_width, h - h_button, BoundsSpecified.All);
        }

        /// <summary>
        /// Устанавливаем связь с ConfigHandler-ом
        /// </summary>
        /// <param name="ioConfigHandler"></param>
        public void Connect(IoConfigHandler ioConfigHandler)
        {
            // The field is assigned before the null test, so Connect(null) leaves the control with
            // no handler and returns without subscribing or reading any state.
            this._ioConfigHandler = ioConfigHandler;
            if (_ioConfigHandler == null)
                return;

            this._Config.IoConfigHandler = _ioConfigHandler;

            SoftPlcStates state = SoftPlcStates.SOFT_PLC_UNK_C;
            // Reads the current model state once, so the label is correct at once rather than
            // waiting for the next ChangeModelState message.
            _ioConfigHandler.GetSoftPlcModelState(out state);

            _ioConfigHandler.SoftPlcMsg +=
                new EventHandler<SoftPlcMsgEventArgs>(
                _ioConfigHandler_SoftPlcMsg);

            // Runs after subscribing, so a state change reported after this point still reaches
            // the label through the event.
            SetModelState(state);
        }

        /// <summary>
        /// Handles messages raised by the connected handler; the code here does not assume the UI
        /// thread, which is why SetModelState and UpdateButtons marshal their UI work.
        /// </summary>
        private void _ioConfigHandler_SoftPlcMsg(object sender,
                                                 SoftPlcMsgEventArgs e)
        {
            switch (e.msgType)
            {
                // Command start and end messages need no UI change here.
                case SoftPlcMsgTypes.CommandStart:
                case SoftPlcMsgTypes.CommandEnd:

                    break;

                case SoftPlcMsgTypes.Test:

                    UpdateButtons();

                    break;

                // The message carries no state value, so the handler is asked for the new model
                // state again.
                case SoftPlcMsgTypes.ChangeModelState:

                    SoftPlcStates state = SoftPlcStates.SOFT_PLC_UNK_C;
                    _ioConfigHandler.GetSoftPlcModelState(out state);
                    SetModelState(state);
                    break;

                default:
                    // An unlisted message type throws to whoever raised the event.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Ломаем связь с ConfigHandler-ом
        /// </summary>
        public void Disconnect()
        {
            // The state is reset before unsubscribing; SetModelState also refreshes the buttons,
            // and the final UpdateButtons runs once the handler is null, which disables them all.
            SetModelState(SoftPlcStates.SOFT_PLC_UNK_C);

            if (this._ioConfigHandler != null)
            {
                this._ioConfigHandler.SoftPlcMsg -=
                    _ioConfigHandler_SoftPlcMsg;

                // Detaches the configuration from the handler too, so kernel-related context menu
                // items see no handler and are disabled.
                this._Config.IoConfigHandler = null;

                _ioConfigHandler = null;
            }

            UpdateButtons();
        }

        /// <summary>
        /// Runs dlg_func with text on the UI thread: off that thread the call is queued with
        /// BeginInvoke and returns at once; on it the delegate runs directly.
        /// </summary>
        private void SafeSetItemText(string text, DlgString dlg_func)
        {
            if (InvokeRequired)
            {
                BeginInvoke(dlg_func, new object[] { text });
            }
            else
            {
                dlg_func(text);
            }
        }

        /// <summary>
        /// Shows the selected node's IoConfigItem in the property grid; a node tagged with anything
        /// else, or no node, empties the grid.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node == null)
            {
                this.propertyGrid1.SelectedObject = null;
                return;
            }

            IoConfigItem ioItem = e.Node.Tag as IoConfigItem;

            if (ioItem == null)
            {
                this.propertyGrid1.SelectedObject = null;
                return;
            }


            this.propertyGrid1.SelectedObject = ioItem;
        }

        /// <summary>
        /// Right-click opens a context menu built for the node under the cursor. The clicked item
        /// is stored in the menu's Tag so that _contextMenuStrip_ItemClicked knows which item to
        /// act on. Exceptions are swallowed, so a failure here only means no menu appears.
        /// </summary>
        private void treeView1_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Right)
                    return;


                if (_contextMenuStrip == null)
                    return;

                Point pos = e.Location;
                TreeNode node = this.treeView1.GetNodeAt(pos);
                if (node == null)
                {
                    return;
                }

                IoConfigItem io_item = node.Tag as IoConfigItem;
                if (io_item == null)
                {
                    return;
                }

                if (_contextMenuStrip == null)
                {
                    return;
                }

                // The menu is rebuilt on every right-click because which entries appear and which
                // are enabled depend on the clicked item's type and its configuration's
                // connection.
                _contextMenuStrip.Items.Clear();

                FillContextMenu(io_item, _contextMenuStrip);

                _contextMenuStrip.Tag = io_item;

                // Selecting the node raises AfterSelect, so the property grid shows the same item
                // the menu will act on.
                this.treeView1.SelectedNode = node;

                _contextMenuStrip.Show(treeView1, pos, ToolStripDropDownDirection.Default);

            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds one entry per operation, each tagged with its CfgOpCodes value, which the click
        /// handler casts back. Entries that talk to the controller are enabled only when the
        /// configuration's handler exists and is connected. File and clear-configuration entries
        /// are always enabled. If the item has no configuration, the menu stays empty.
        /// </summary>
        private void FillContextMenu(IoConfigItem io_item,
                                     ContextMenuStrip contextMenuStrip)
        {
            ToolStripItem item = null;

            string str = "";

            IIoConfig cfg = io_item.GetConfiguration();
            if (cfg == null)
                return;

            IIoConfigHandler cfg_handler = cfg.IoConfigHandler;

            str = "Загрузить из ЧПУ";
            item = contextMenuStrip.Items.Add(str);
            if (item != null)
            {
                item.Tag = CfgOpCodes.LoadFromKernel;

                if (cfg_handler == null ||
                    !cfg_handler.IsConnected)
                {
                    item.Enabled = false;
                }
                else
                {
                    item.Enabled = true;
                }
            }

            str = "Загрузить из файла ...";
            item = contextMenuStrip.Items.Add(str);
            if (item != null)
            {
                item.Tag = CfgOpCodes.LoadFromFile;
                item.Enabled = true;
            }

            str = "Передать в ЧПУ";
            item = contextMenuStrip.Items.Add(str);
            if (item != null)
            {
                item.Tag = CfgOpCodes.SaveToKernel;

                if (cfg_handler == null ||
                    !cfg_handler.IsConnected)
                {
                    item.Enabled = false;
                }
                else
                {
                    item.Enabled = true;
                }
            }

            str = "Сохранить в файле ...";
            item = contextMenuStrip.Items.Add(str);
            if (item != null)
            {
                item.Tag = CfgOpCodes.SaveToFile;
                item.Enabled = true;
            }

            str = "Очистить конфигурацию";
            item = contextMenuStrip.Items.Add(str);
            if (item != null)
            {
                item.Tag = CfgOpCodes.ClearConfig;
                item.Enabled = true;
            }

            str = "Очистить устройство";
            item = contextMenuStrip.Items.Add(str);
            if (item != null)
            {
                item.Tag = CfgOpCodes.ClearItem;
                // Clearing a single item is offered only for node types other than Device and
                // Unknown.
                if (io_item.CfgType == CfgNodeType.Device ||
                    io_item.CfgType == CfgNodeType.Unknown)
                {
                    item.Enabled = false;
                }
                else
                {
                    item.Enabled = true;
                }
            }

            // Reset before the switch, so a node type with no add entry does not retag the
            // previous entry as AddChild.
            item = null;

            // Only Device and Slot nodes get an add entry; other node types get no add or remove
            // entries at all.
            switch (io_item.CfgType)
            {
                case CfgNodeType.Device:

                    str = "Добавить устройство";
                    item = contextMenuStrip.Items.Add(str);
                    break;

                case CfgNodeType.Slot:

                    str = "Добавить слот";
                    item = contextMenuStrip.Items.Add(str);
                    break;
            }

            if (item != null)
            {
                item.Tag = CfgOpCodes.AddChild;
                item.Enabled = true;
            }

            item = null;

            switch (io_item.CfgType)
            {
                case CfgNodeType.Device:

                    str = "Удалить последнее устройство";
                    item = contextMenuStrip.Items.Add(str);
                    break;


                case CfgNodeType.Slot:

                    str = "Удалить последний слот";
                    item = contextMenuStrip.Items.Add(str);
                    break;
            }

            if (item != null)
            {
                item.Tag = CfgOpCodes.RemoveChild;

                // Removing the last child is enabled only when there is at least one child, for
                // example disabled for a node with zero slots.
                if (io_item.GetChildCount() > 0)
                {
                    item.Enabled = true;
                }
                else
                {
                    item.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Returns the configuration state to store after the command. The five whole-configuration
        /// operations are delegated to IIoConfig.ExecCommand and return its state. The three
        /// structural edits change the item locally, resync the tree and return Edit. A missing
        /// configuration yields Edit, and any other code keeps the state read beforehand.
        /// </summary>
        private CfgState ExecContextMenuCommand(IoConfigItem io_item,
                                                  CfgOpCodes op_code)
        {
            IIoConfig cfg = io_item.GetConfiguration();
            if (cfg == null)
            {
                return CfgState.Edit;
            }

            CfgState save_config_state = cfg.ConfigState;

            switch (op_code)
            {
                case CfgOpCodes.LoadFromKernel:

                    return cfg.ExecCommand(op_code);

                case CfgOpCodes.SaveToKernel:

                    return cfg.ExecCommand(op_code);

                case CfgOpCodes.LoadFromFile:

                    return cfg.ExecCommand(op_code);

                case CfgOpCodes.SaveToFile:

                    return cfg.ExecCommand(op_code);

                case CfgOpCodes.ClearConfig:

                    return cfg.ExecCommand(op_code);

                case CfgOpCodes.ClearItem:

                    // Structural edits are done on the item itself, not through the
                    // configuration's command method, so the tree is resynced here to show the new
                    // child count.
                    io_item.Clear();
                    SafeSyncTree();

                    return CfgState.Edit;

                case CfgOpCodes.AddChild:

                    io_item.AddChild();
                    SafeSyncTree();

                    return CfgState.Edit;

                case CfgOpCodes.RemoveChild:

                    io_item.RemoveLastChild();
                    SafeSyncTree();

                    return CfgState.Edit;

                default:
                    return save_config_state;
            }

        }

        /// <summary>
        /// Entries without a Tag are ignored; the menu is hidden before the work runs, so it is not
        /// left open during a long load or save.
        /// </summary>
        private void _contextMenuStrip_ItemClicked(object sender,
                                                   ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag == null)
                return;

            _contextMenuStrip.Hide();

            IoConfigItem io_item =
                _contextMenuStrip.Tag as IoConfigItem;

            if (io_item == null)
                return;

            CfgOpCodes operation = CfgOpCodes.Unknown;

            try
            {
                // Unboxing throws if the Tag is not a CfgOpCodes value; that case is logged and
                // nothing runs.
                operation = (CfgOpCodes)e.ClickedItem.Tag;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return;
            }

            // The returned state drives the Sync/Edit label and the start button through _Config's
            // state handling.
            this._Config.SetCfgState(ExecContextMenuCommand(io_item, operation));

            // Resyncs again even after structural edits, so loads from file or from the controller
            // also update the tree.
            SyncTree();
        }

        /// <summary>
        /// Wraps SyncTree so that an exception from the tree or model is swallowed; this is the
        /// version handed to the configuration as its GUI update callback.
        /// </summary>
        private void SafeSyncTree()
        {
            try
            {
                SyncTree();
            }
            catch
            {
            }

        }

        /// <summary>
        /// Reconciles the tree with _Config level by level. At each level, surplus nodes are
        /// removed from the end and missing ones are appended, until the node count equals the
        /// model's child count. Then every node is retagged, recoloured and relabelled by index.
        /// For example, with 3 device nodes and a model reporting 2, the last node is removed and
        /// nodes 0 and 1 are rebound to devices 0 and 1.
        /// </summary>
        private void SyncTree()
        {
            //---------------------------------
            int device_count = 0;
            if (this._Config != null)
            {
                device_count = this._Config.GetChildCount();
            }

            TreeNode device_node = null;
            int slot_count = 0;
            TreeNode slot_node = null;

            int i_device = 0;
            int i_slot = 0;

            IIoDevice io_device = null;
            IIoSlot io_slot = null;
            //---------------------------------

            this.treeView1.BeginUpdate();

            // Any exception inside the update is swallowed; the catch sits inside
            // BeginUpdate/EndUpdate, so EndUpdate still runs.
            try
            {
                // The root node is created only once; later calls reuse _config_node.
                if (this.treeView1.Nodes.Count == 0)
                {
                    _config_node = this.treeView1.Nodes.Add(
                        "key_config", "Config");

                    _config_node.Tag = this._Config;
                }

                //---------------------------------

                while (_config_node.Nodes != null &&
                    _config_node.Nodes.Count > device_count)
                {
                    _config_node.Nodes.RemoveAt(_config_node.Nodes.Count - 1);
                }

                while (_config_node.Nodes != null &&
                    _config_node.Nodes.Count < device_count)
                {
                    device_node = _config_node.Nodes.Add("key_device", "Device");
                    // Expanding on each append keeps newly added devices visible.
                    _config_node.Expand();
                }

                _config_node.BackColor =
                    GetNodeBackColorForCfgItemState(_Config);

                //---------------------------------
                for (i_device = 0; i_device < device_count; ++i_device)
                {
                    device_node = _config_node.Nodes[i_device];
                    if (device_node == null)
                        continue;

                    io_device = _Config.GetDeviceAt(i_device);

                    device_node.Tag = io_device;
                    device_node.BackColor =
                        GetNodeBackColorForCfgItemState(io_device);

                    // The text includes the device type, so nodes that were reused by index are
                    // relabelled when the device behind them changes.
                    device_node.Text =
                        "Device (" + io_device.DeviceType.ToString() + ")";

                    //---------------------------------
                    slot_count = io_device.GetChildCount();

                    while (device_node.Nodes != null &&
                        device_node.Nodes.Count > slot_count)
                    {
                        device_node.Nodes.RemoveAt(device_node.Nodes.Count - 1);
                    }

                    while (device_node.Nodes != null &&
                        device_node.Nodes.Count < slot_count)
                    {
                        slot_node = device_node.Nodes.Add("key_slot", "Slot");
                        device_node.Expand();
                    }

                    //---------------------------------
                    for (i_slot = 0; i_slot < slot_count; ++i_slot)
                    {
                        slot_node = device_node.Nodes[i_slot];
                        if (slot_node == null)
                            continue;

                        io_slot = io_device.GetSlotAt(i_slot);

                        slot_node.Tag = io_slot;
                        slot_node.BackColor =
                            GetNodeBackColorForCfgItemState(io_slot);

                        slot_node.Text = "Slot (" + io_slot.SlotType.ToString() + ")";
                    }
                }
            }
            catch
            {
            }

            this.treeView1.EndUpdate();

            // Afterwards the grid is rebound to whatever node is still selected; a selected node
            // that is not tagged with an IoConfigItem empties the grid.
            if (this.treeView1.SelectedNode == null)
            {
                this.propertyGrid1.SelectedObject = null;
                return;
            }

            this.propertyGrid1.SelectedObject =
                this.treeView1.SelectedNode.Tag as IoConfigItem;
        }

        /// <summary>
        /// Maps an item's state to a node colour: a null item is dark red, Empty and Warning are
        /// light yellow, Error is light pink, OK is light green, and any other state uses the
        /// system window colour.
        /// </summary>
        private Color GetNodeBackColorForCfgItemState(IIoConfigItem item)
        {
            if (item == null)
                return Color.DarkRed;

            switch (item.ItemState)
            {
                case CfgItemState.Empty:
                case CfgItemState.Warning:

                    return Color.LightYellow;

                case CfgItemState.Error:

                    return Color.LightPink;

                case CfgItemState.OK:

                    return Color.LightGreen;
            }

            return SystemColors.Window;
        }

        /// <summary>
        /// Needed because ReallocateControls computes sizes from the client area instead of relying
        /// only on the designer anchors.
        /// </summary>
        private void IoConfigControl_Resize(object sender, EventArgs e)
        {
            this.ReallocateControls();
        }

        /// <summary>
        /// Updates the Sync/Edit label from any thread. Before the window handle exists the call
        /// does nothing, which is why the Load handler calls it again.
        /// </summary>
        protected void SafeUpdateCfgState(CfgState state)
        {
            if (IsHandleCreated == false)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                DlgCfgState dlg = this.InternalUpdateCfgState;
                BeginInvoke(dlg, state);
            }
            else
            {
                this.InternalUpdateCfgState(state);
            }
        }

        protected void InternalUpdateCfgState(CfgState state)
        {
            try
            {
                // Only Sync shows green; every other state is shown as Edit in dark red.
                if (state == CfgState.Sync)
                {
                    label_cfg_state.Text = "Sync";
                    label_cfg_state.BackColor = Color.DarkGreen;
                }
                else
                {
                    label_cfg_state.Text = "Edit";
                    label_cfg_state.BackColor = Color.DarkRed;
                }
                // Forces an immediate repaint so the new colour shows even while the UI thread is
                // still busy.
                label_cfg_state.Refresh();
            }
            catch 
            {
                
            }
        }

        protected void SetModelStateText(string text)
        {
            this.label_model_state.Text = text;
        }

        /// <summary>
        /// Does nothing when the state is unchanged, which avoids redundant label and button
        /// updates for repeated ChangeModelState messages. Otherwise it stores the state first,
        /// because InternalUpdateButtons reads _soft_plc_state.
        /// </summary>
        protected void SetModelState(EvvaVo.SoftPlcStates state)
        {
            if (this._soft_plc_state == state)
            {
                return;
            }

            this._soft_plc_state = state;

            string text = this.GetModelStateText(state);

            SafeSetItemText(text, SetModelStateText);

            UpdateButtons();
        }

        /// <summary>
        /// Состояние модели ПЛК ЧПУ.
        /// </summary>
        protected string GetModelStateText(EvvaVo.SoftPlcStates state)
        {
            // SOFT_PLC_UNK_C and any unlisted value fall through to the default and show "XXX".
            string text = "";

            switch (state)
            {
                case EvvaVo.SoftPlcStates.SOFT_PLC_NO_CFG_C:
                    text = "NO CFG";
                    break;

                case EvvaVo.SoftPlcStates.SOFT_PLC_CREATE_CFG_C:
                    text = "CREATE";
                    break;

                case EvvaVo.SoftPlcStates.SOFT_PLC_READY_C:
                    text = "READY";
                    break;

                case EvvaVo.SoftPlcStates.SOFT_PLC_RUN_C:
                    text = "RUN";
                    break;

                case EvvaVo.SoftPlcStates.SOFT_PLC_ERROR_C:
                    text = "ERROR";
                    break;

                default:
                    text = "XXX";
                    break;
            }
            return text;
        }

        /// <summary>
        /// Load runs once the handle exists, so the state label and buttons updated here take
        /// effect, unlike the earlier calls made in the constructor. Subscribing to UpdateCfgState
        /// here ties later configuration changes to the label and buttons.
        /// </summary>
        private void IoConfigControl_Load(object sender, EventArgs e)
        {
            SetModelState(SoftPlcStates.SOFT_PLC_UNK_C);

            SafeUpdateCfgState(_Config.ConfigState);

            _Config.UpdateCfgState += _Config_UpdateCfgState;

            UpdateButtons();
        }

        /// <summary>
        /// Recomputes the three buttons on the UI thread; before the handle exists it returns at
        /// once, and Load calls it again.
        /// </summary>
        private void UpdateButtons()
        {
            if (IsHandleCreated == false)
            {
                return;
            }

            if (InvokeRequired)
            {
                DlgVoid dlg = this.InternalUpdateButtons;

                this.BeginInvoke(dlg, null);

            }
            else
            {
                this.InternalUpdateButtons();
            }
        }

        /// <summary>
        /// Without a connected handler every button is disabled. With one, the Sercos button is
        /// enabled, and start and stop follow the configuration and PLC states. In Sync, READY
        /// enables only start and RUN enables only stop. Outside Sync, start stays disabled and
        /// stop is enabled only in RUN, so a running PLC can still be stopped while the
        /// configuration is being edited.
        /// </summary>
        private void InternalUpdateButtons()
        {
            if (_ioConfigHandler == null ||
                !_ioConfigHandler.IsConnected ||
                _Config == null )
            {
                this.button_start_plc.Enabled = false;
                this.button_stop_plc.Enabled = false;
                this.button_get_sercos_info.Enabled = false;
                return;
            }

            this.button_get_sercos_info.Enabled = true;

            if (this._Config.ConfigState == CfgState.Sync)
            {

                switch (_soft_plc_state)
                {
                    case SoftPlcStates.SOFT_PLC_READY_C:
                        {
                            this.button_start_plc.Enabled = true;
                            this.button_stop_plc.Enabled = false;
                            break;
                        }

                    case SoftPlcStates.SOFT_PLC_RUN_C:
                        {
                            this.button_start_plc.Enabled = false;
                            this.button_stop_plc.Enabled = true;
                            break;
                        }

                    default:
                        {
                            this.button_start_plc.Enabled = false;
                            this.button_stop_plc.Enabled = false;
                            break;
                        }
                }
            }
            else
            {
                this.button_start_plc.Enabled = false;

                if (_soft_plc_state == SoftPlcStates.SOFT_PLC_RUN_C)
                {
                    this.button_stop_plc.Enabled = true;
                }
                else
                {
                    this.button_stop_plc.Enabled = false;
                }
            }
        }

        private void button_start_plc_Click(object sender, EventArgs e)
        {
            if (this._ioConfigHandler == null ||
                this._ioConfigHandler.IsConnected == false)
            {
                return;
            }

            // The result of the start request is not checked here; the button states change only
            // when a ChangeModelState message arrives.
            this._ioConfigHandler.StartSoftPlc();
        }

        private void button_stop_plc_Click(object sender, EventArgs e)
        {
            this._ioConfigHandler.StopSoftPlc();
        }

        private void button_get_sercos_info_Click(object sender, EventArgs e)
        {
            if (this._Config == null)
                return;

            // Uses the configuration's own command path with the Sercos load code; the returned
            // state is not stored here.
            this._Config.ExecCommand(EvvaVo.CfgOpCodes.LoadFromSercos);
        }

        #endregion Public and protected functions

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup; the positions and sizes here are overwritten by ReallocateControls in
        /// the constructor and on every resize.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.label_model_state = new System.Windows.Forms.Label();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.label_cfg_state = new System.Windows.Forms.Label();
            this.button_start_plc = new System.Windows.Forms.Button();
            this.button_stop_plc = new System.Windows.Forms.Button();
            this.button_get_sercos_info = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.Location = new System.Drawing.Point(0, 20);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(183, 258);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Name = "contextMenuStrip1";
            this._contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            this._contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this._contextMenuStrip_ItemClicked);
            // 
            // label_model_state
            // 
            this.label_model_state.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_model_state.Location = new System.Drawing.Point(3, 0);
            this.label_model_state.Name = "label_model_state";
            this.label_model_state.Size = new System.Drawing.Size(87, 20);
            this.label_model_state.TabIndex = 1;
            this.label_model_state.Text = "MState";
            this.label_model_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.Location = new System.Drawing.Point(189, 23);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(263, 255);
            this.propertyGrid1.TabIndex = 3;
            // 
            // label_cfg_state
            // 
            this.label_cfg_state.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_cfg_state.Location = new System.Drawing.Point(96, 0);
            this.label_cfg_state.Name = "label_cfg_state";
            this.label_cfg_state.Size = new System.Drawing.Size(87, 20);
            this.label_cfg_state.TabIndex = 4;
            this.label_cfg_state.Text = "CfgState";
            this.label_cfg_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button_start_plc
            // 
            this.button_start_plc.Location = new System.Drawing.Point(189, 0);
            this.button_start_plc.Name = "button_start_plc";
            this.button_start_plc.Size = new System.Drawing.Size(54, 20);
            this.button_start_plc.TabIndex = 5;
            this.button_start_plc.Text = "Start Plc";
            this.button_start_plc.UseVisualStyleBackColor = true;
            this.button_start_plc.Click += new System.EventHandler(this.button_start_plc_Click);
            // 
            // button_stop_plc
            // 
            this.button_stop_plc.Location = new System.Drawing.Point(249, 0);
            this.button_stop_plc.Name = "button_stop_plc";
            this.button_stop_plc.Size = new System.Drawing.Size(54, 20);
            this.button_stop_plc.TabIndex = 6;
            this.button_stop_plc.Text = "Stop Plc";
            this.button_stop_plc.UseVisualStyleBackColor = true;
            this.button_stop_plc.Click += new System.EventHandler(this.button_stop_plc_Click);
            // 
            // button_get_sercos_info
            // 
            this.button_get_sercos_info.Location = new System.Drawing.Point(398, 0);
            this.button_get_sercos_info.Name = "button_get_sercos_info";
            this.button_get_sercos_info.Size = new System.Drawing.Size(54, 20);
            this.button_get_sercos_info.TabIndex = 7;
            this.button_get_sercos_info.Text = "Sercos";
            this.button_get_sercos_info.UseVisualStyleBackColor = true;
            this.button_get_sercos_info.Click += new System.EventHandler(this.button_get_sercos_info_Click);
            // 
            // IoConfigControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_get_sercos_info);
            this.Controls.Add(this.button_stop_plc);
            this.Controls.Add(this.button_start_plc);
            this.Controls.Add(this.label_cfg_state);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.label_model_state);
            this.Controls.Add(this.treeView1);
            this.Name = "IoConfigControl";
            this.Size = new System.Drawing.Size(452, 281);
            this.Load += new System.EventHandler(this.IoConfigControl_Load);
            this.Resize += new System.EventHandler(this.IoConfigControl_Resize);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
