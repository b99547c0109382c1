/*
 * Shows NC runtime statistics plus client, channel and drive information in a tree view, with an
 * Update check box, a reset button and a read-only text box above it. NcDataUpdate tracks the
 * connection and fetches the four data sets. It marks each set that differs from the stored copy
 * with its own flag and with the shared _data_changed, then stores the changed copies under the
 * GUI lock. GuiUpdate, under the same lock, redraws only the flagged tree branches and clears each
 * flag once its branch is written. The root nodes for clients, channels and drives are created
 * when first needed, which costs one extra GuiUpdate pass.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class NcInfoControl : EvvaVo.AbstractNcBaseControl
    {
        /// <summary>
        /// Stored copies of the four data sets; each one is replaced only when its fetch succeeds
        /// and its comparison reports a difference.
        /// </summary>
        protected EvvaVo.NcInfoData _infoData;
        protected EvvaVo.NcInfoClientsData _infoClientsData;
        protected EvvaVo.NcInfoChanData _infoChanData;
        protected EvvaVo.NcDrivesInfoData _infoDrivesData;
        protected bool _connected;
        protected bool _update;

        protected String _text;

        /// <summary>
        /// Per-set flags are set by NcDataUpdate and cleared by GuiUpdate only after that set's
        /// branch is drawn. A set whose root node still had to be created therefore stays pending.
        /// </summary>
        protected bool _infoData_changed;
        protected bool _infoClientsData_changed;
        protected bool _infoChanData_changed;
        protected bool _infoDrivesData_changed;

        public NcInfoControl()
        {
            _infoData = new NcInfoData();
            _infoClientsData = new NcInfoClientsData();
            _infoChanData = new NcInfoChanData();
            _infoDrivesData = new NcDrivesInfoData();

            _connected = false;

            _infoData_changed = false;
            _infoClientsData_changed = false;
            _infoChanData_changed = false;
            _infoDrivesData_changed = false;

            InitializeComponent();

            checkBox_UpdateNcInfo.Checked = true;
            _update = checkBox_UpdateNcInfo.Checked;
        }

        protected override void ReallocateControls()
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;

            int hbase = 20;

            int ituner = 0;
            int jtuner = 0;
            // Example with width 400: the check box spans x 0 to 100, the button 100 to 200 and
            // the text box 200 to 400, and the tree fills everything below y=20.
            checkBox_UpdateNcInfo.SetBounds(jtuner, ituner, width/4, hbase);
            jtuner += width / 4;
            button_nc_info_reset.SetBounds(jtuner, ituner, width/4, hbase);
            jtuner += width / 4;
            textBox_NcInfo.SetBounds(jtuner, ituner, width-jtuner, hbase);
            ituner += hbase;
            jtuner = 0;
            treeView_NcInfo.SetBounds(jtuner, ituner, width, height - ituner);

            this.Invalidate();
        }
        public override void NcDataUpdate()
        {
            if (_server == null)
            {
                if (_connected)
                {
                    _connected = false;
                    _data_changed = true;
                }
            }
            else
            {
                if (_server.NcFunctions == null)
                {
                    if (_connected)
                    {
                        _connected = false;
                        _data_changed = true;
                    }
                }
                else if (_server.ConnectState != ConnectStates.Connected)
                {
                    if (_connected)
                    {
                        _connected = false;
                        _data_changed = true;
                    }
                }
                else
                {
                    // Stored data are kept across a reconnect, so only values that differ from the
                    // last session get flagged.
                    if (!_connected)
                    {
                        _connected = true;
                        _data_changed = true;
                    }
                }
            }

            if (!_connected)
            {
                return;
            }

            if (!_update)
            {
                return;
            }


            NcInfoData loc_infoData;
            NcInfoClientsData loc_infoClientsData;
            NcInfoChanData loc_infoChanData;
            NcDrivesInfoData loc_infoDrivesData;

            // A local copy of each set is created before any fetch; if creating any of them
            // throws, the poll ends before the server is asked.
            try
            {
                loc_infoData = new NcInfoData();
            }
            catch
            {
                return;
            }
            try
            {
                loc_infoClientsData = new NcInfoClientsData();
            }
            catch
            {
                return;
            }
            try
            {
                loc_infoChanData = new NcInfoChanData();
            }
            catch
            {
                return;
            }
            try
            {
                loc_infoDrivesData = new NcDrivesInfoData();
            }
            catch
            {
                return;
            }

            try
            {
                // For the first three sets, a false result from the two-argument CompareStruct
                // counts as a change. For drives, the three-argument compare must succeed and set
                // b to true. A fetch that returns an error leaves its set unflagged.
                if (_server.NcFunctions.GetNcInfoData(out loc_infoData) == ErrorCodes.NoError && !MarshalHelper.CompareStruct<NcInfoData>(_infoData, loc_infoData))
                {
                    _infoData_changed = true;
                    _data_changed = true;
                }
                if (_server.NcFunctions.GetNcInfoClientsData(out loc_infoClientsData) == ErrorCodes.NoError && !MarshalHelper.CompareStruct<NcInfoClientsData>(_infoClientsData, loc_infoClientsData))
                {
                    _infoClientsData_changed = true;
                    _data_changed = true;
                }
                if (_server.NcFunctions.GetNcInfoChanData(out loc_infoChanData) == ErrorCodes.NoError && !MarshalHelper.CompareStruct<NcInfoChanData>(_infoChanData, loc_infoChanData))
                {
                    _infoChanData_changed = true;
                    _data_changed = true;
                }
                bool b;
                if (_server.NcFunctions.GetNcDrivesInfoData(out loc_infoDrivesData) == ErrorCodes.NoError && MarshalHelper.CompareStruct<NcDrivesInfoData>(_infoDrivesData, loc_infoDrivesData, out b) == ErrorCodes.NoError && b)
                {
                    _infoDrivesData_changed = true;
                    _data_changed = true;
                }
            }
            catch
            {
            }

            // An exception in any fetch is swallowed, and sets flagged before it are still stored
            // below. _data_changed may already be true from a connection change or an unfinished
            // GuiUpdate pass, and the store step then runs as well.
            if (!_data_changed)
            {
                return;
            }

            LockGui();

            // Only flagged sets are copied, so an unchanged or failed fetch never overwrites the
            // stored data.
            if (_infoData_changed)
            {
                _infoData = loc_infoData;
            }
            if (_infoClientsData_changed)
            {
                _infoClientsData = loc_infoClientsData;
            }
            if (_infoChanData_changed)
            {
                _infoChanData = loc_infoChanData;
            }
            if (_infoDrivesData_changed)
            {
                _infoDrivesData = loc_infoDrivesData;
            }

            UnlockGui();
        }

        public override void GuiUpdate()
        {
            LockGui();
            _data_changed = false;

            // The reset button is enabled exactly while connected, whatever Update says; the
            // property is written only when it differs.
            if (button_nc_info_reset.Enabled != _connected)
            {
                button_nc_info_reset.Enabled = _connected;
            }

            // With Update off or while disconnected, the tree is left as is and any pending flags
            // stay set.
            if ((!_connected) || (!_update))
            {
                UnlockGui();
                return;
            }

            int index;

            // BeginUpdate and EndUpdate hold off tree repaints while several nodes change.
            treeView_NcInfo.BeginUpdate();

            // The plain statistics go straight to root nodes, so they need no extra pass.
            if (_infoData_changed)
            {
                _infoData_changed = false;
                SetNcInfoToTree(_infoData);
            }
            if (_infoClientsData_changed)
            {
                // Trace of the first clients change: the "NcInfoData_Clients_key" root is missing,
                // so it is added, _infoClientsData_changed stays true and _data_changed is raised
                // again. The next GuiUpdate finds the root, fills it and clears the flag. Channels
                // and drives follow the same two-pass pattern.
                index = treeView_NcInfo.Nodes.IndexOfKey("NcInfoData_Clients_key");
                if (index >= 0)
                {
                    _infoClientsData_changed = false;
                    SetClientsInfoToTree(treeView_NcInfo.Nodes[index], _infoClientsData);
                }
                else
                {
                    treeView_NcInfo.Nodes.Add("NcInfoData_Clients_key", "Clients");
                    _data_changed = true;
                }
            }
            if (_infoChanData_changed)
            {
                index = treeView_NcInfo.Nodes.IndexOfKey("NcInfoData_Channels_key");
                if (index >= 0)
                {
                    _infoChanData_changed = false;
                    LabTreeViewUtilities.SetChannelsInfoToTree(treeView_NcInfo.Nodes[index], _infoChanData);
                }
                else
                {
                    treeView_NcInfo.Nodes.Add("NcInfoData_Channels_key", "Channels");
                    _data_changed = true;
                }
            }
            if (_infoDrivesData_changed)
            {
                index = treeView_NcInfo.Nodes.IndexOfKey("NcInfoData_Drives_key");
                if (index >= 0)
                {
                    _infoDrivesData_changed = false;
                    LabTreeViewUtilities.SetDrivesInfoToTree(treeView_NcInfo.Nodes[index], _infoDrivesData);
                }
                else
                {
                    treeView_NcInfo.Nodes.Add("NcInfoData_Drives_key", "Drives");
                    _data_changed = true;
                }
            }

            treeView_NcInfo.EndUpdate();

            UnlockGui();
        }

        /// <summary>
        /// Writes nine "Name = value" lines as root nodes, each under its own fixed key, through
        /// LabTreeViewUtilities.SetTreeNodeTextRoot.
        /// </summary>
        protected virtual void SetNcInfoToTree(NcInfoData infoData)
        {
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_IdleCounter_key", "IdleCounter = " + infoData.OnIdleCounter);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_TickCounter_key", "TickCounter = " + infoData.OnTickCounter);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_TickSoftPlcCounter_key", "TickSoftPlcCounter = " + infoData.OnSoftPlcTickCounter);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_FreeAsyncFsMsgCounter_key", "FreeAsyncFsMsgCounter = " + infoData.FreeAsyncFsMsgCount);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_TickPlcCounter_key", "TickPlcCounter = " + infoData.OnTickPlcCounter);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_PlcError_key", "TickPlcErrors = " + infoData.OnErrorsPlcCounter);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_TimePlcRequest_key", "TimePlcRequest = " + infoData.OnTimePlcRequest);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_PlcPortReads_key", "PlcPortReads = " + infoData.OnPlcPortReads);
            LabTreeViewUtilities.SetTreeNodeTextRoot(treeView_NcInfo, "NcInfoData_PlcTimeWrite_key", "PlcTimeWrite = " + infoData.OnPlcTimeWrite);
        }
        private void SetClientsInfoToTree(TreeNode clients_node, NcInfoClientsData infoClientsData)
        {
            int index;
            String loc_text;
            // Child nodes are rebuilt only when the count differs. Example: Count 3 against two
            // existing children clears them and adds client_key_0 to client_key_2, labelled
            // "Клиент 0" to "Клиент 2". Otherwise the existing nodes are kept and updated in
            // place.
            if (clients_node.Nodes.Count != infoClientsData.Count)
            {
                clients_node.Nodes.Clear();
                for (var i = 0; i < infoClientsData.Count; i++)
                {
                    loc_text = "client_key_" + i;
                    clients_node.Nodes.Add(loc_text, "Клиент " + i);
                }
            }
            for (var i = 0; i < infoClientsData.Count; i++)
            {
                loc_text = "client_key_" + i;
                // Each child is found by its key, and a key that is not found is skipped.
                index = clients_node.Nodes.IndexOfKey(loc_text);
                if (index >= 0)
                {
                    LabTreeViewUtilities.SetClientInfoToTree(clients_node.Nodes[index], infoClientsData.GetAt(i));
                }
            }
        }
        private void button_nc_info_reset_Click(object sender, EventArgs e)
        {
            // Sends reset requests for the info, channel and client data; the reset values reach
            // the tree through later polls, like any other change.
            if (_server != null)
            {
                _server.NcFunctions.ResetNcInfoData();
                _server.NcFunctions.ResetNcInfoChanData();
                _server.NcFunctions.ResetNcInfoClientsData();
            }
        }
        private void checkBox_UpdateNcInfo_CheckedChanged(object sender, EventArgs e)
        {
            _update = checkBox_UpdateNcInfo.Checked;
        }
    }
}
