/*
 * Panel for sending a channel to a home position. It holds a caption label, a row of eight
 * numbered buttons and a grid that LabHpControlHelper fills and edits. Pressing button n calls
 * ChannelGoToHomePosition with index n-1. The grid is refreshed through UpdateData, which moves
 * the work to the UI thread. Refreshes happen on init, on a channel change or destruction, on
 * connect-state changes and on MachParams updates. InitControl sets up these subscriptions and
 * InternalDestroyControl removes them.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabChanHpControlEx : AbstractChanControlLab
    {

        #region Window Controls
        /// <summary>
        /// Required designer variable.
        /// </summary>
        protected System.ComponentModel.IContainer components;
        protected DataGridView dataGridView1;
        #endregion Window Controls

        /// <summary>
        /// Records whether MachParams.OnUpdate is subscribed, so the connect handler does not
        /// subscribe a second time. It is cleared in InternalDestroyControl.
        /// </summary>
        protected bool _areMPwatched;
        protected LabButtonsControl labButtonsControl_hp;
        protected Label label_go_to_home; 
        

        public LabChanHpControlEx()
        {
            InitializeComponent();

            ReallocateControls();

        }

        #region Component Designer generated code
        
        private void InitializeComponent()
        {
            this.labButtonsControl_hp = new LabButtonsControl();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.label_go_to_home = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // label_go_to_home
            // 
            this.label_go_to_home.Location = new System.Drawing.Point(2, 2);
            this.label_go_to_home.Name = "label_go_to_home";
            this.label_go_to_home.Size = new System.Drawing.Size(66, 20);
            this.label_go_to_home.TabIndex = 2;
            this.label_go_to_home.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labButtonsControl_hp
            // 
            this.labButtonsControl_hp.BorderStyle = BorderStyle.None;
            this.labButtonsControl_hp.Count = 0;
            this.labButtonsControl_hp.FillLastItem = true;
            this.labButtonsControl_hp.Location = new System.Drawing.Point(68, 0);
            this.labButtonsControl_hp.Name = "labButtonsControl_hp";
            this.labButtonsControl_hp.Size = new System.Drawing.Size(371, 23);
            this.labButtonsControl_hp.TabIndex = 1;
            this.labButtonsControl_hp.Vert = false;
            this.labButtonsControl_hp.ControlClickNum += new EventHandler<ControlClickData<Button>>(labButtonsControl_hp_ButtonClickNum);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(12, 33);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(533, 247);
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.TabIndex = 0;
            // 
            // LabHpControlEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = false;
            this.Controls.Add(label_go_to_home);
            this.Controls.Add(this.labButtonsControl_hp);
            this.Controls.Add(this.dataGridView1);
            this.Name = "LabHpControlEx";
            this.Size = new System.Drawing.Size(100, 100);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Private Handlers
        /// <summary>
        /// The buttons are numbered 1 to 8, since InitControl sets Count to 8; any other number is
        /// ignored. For example, button 3 requests home position index 2. The call's result is not
        /// checked.
        /// </summary>
        private void labButtonsControl_hp_ButtonClickNum(object sender, ControlClickData<Button> e)
        {
            if (e.controlNum <= 0 || e.controlNum > 8)
                return;
            if (_activeChannel == null ||
                _activeChannel.Server == null || _activeChannel.Server.ConnectState != ConnectStates.Connected ||
                _activeChannel.Server.NcFunctions == null)
            return;

            _activeChannel.Server.NcFunctions.ChannelGoToHomePosition(_activeChannel.Number, (uint)(e.controlNum - 1));
        }
        #endregion Private Handlers

        #region Properties
        /// <summary>
        /// Changing the row template height also re-runs the layout; layout exceptions are
        /// swallowed.
        /// </summary>
        public int RowHeigth 
        {
            get
            {
                return this.dataGridView1.RowTemplate.Height;
            }
            set
            {
                this.dataGridView1.RowTemplate.Height = value;
                try
                {
                    ReallocateControls();
                }
                catch { }
            }
        }
        #endregion Properties


        #region Control Functions

        /// <summary>
        /// The label takes a fifth of the width. For example, a width of 500 gives a 100 px label
        /// and 400 px of buttons starting at x=100, both 20 px high. The grid fills everything
        /// below them.
        /// </summary>
        protected override void ReallocateControls()
        {
            int _clientWidth = this.ClientSize.Width;
            int _clientHeight = this.ClientSize.Height;

            int label_width = _clientWidth / 5;
            int label_height = 20;
            try
            {
                label_go_to_home.SetBounds(0, 0,
                                    label_width, label_height,
                                    BoundsSpecified.All);
                labButtonsControl_hp.SetBounds(label_width, 0,
                                              _clientWidth - label_width, label_height, 
                                              BoundsSpecified.All);
                dataGridView1.SetBounds(0, label_height,
                                        _clientWidth, _clientHeight - label_height,
                                        BoundsSpecified.All);
            }
            catch 
            {
            }

            this.Invalidate();
        }
        #endregion Control Functions

        #region Other public functions

        /// <summary>
        /// Can be called from any thread. Off the UI thread the update is queued with BeginInvoke;
        /// exceptions are swallowed.
        /// </summary>
        public void UpdateData()
        {
            try
            {
                if (this.InvokeRequired == true)
                {
                    DlgVoid inv_func = new DlgVoid(InternalUpdateData);
                    this.BeginInvoke(inv_func);
                }
                else
                    InternalUpdateData();

            }
            catch 
            {
            }
        }
        #endregion Other public functions

        #region AbstractMediatorControl overridden functions

        /// <summary>
        /// If base.InitControl fails, its code is returned and nothing is subscribed. If MachParams
        /// is null at this point, the subscription is left to the connect handler.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes ret = base.InitControl(server, activate);
            if (ret != ErrorCodes.NoError)
                return ret;

            labButtonsControl_hp.Count = (int)8;

            if (_Server != null)
            {
                _Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);

                if (_Server.MachParams != null)
                {
                    _Server.MachParams.OnUpdate += new EventHandler(MachParams_OnUpdate);
                    _areMPwatched = true;
                }
            }

            try
            {
                dataGridView1.CellContentClick += new DataGridViewCellEventHandler(dataGridView1_CellContentClick);
                dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
                dataGridView1.DataError +=new DataGridViewDataErrorEventHandler(dataGridView1_DataError);
            }
            catch { }
            UpdateData();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Moves the ChannelDestroyed subscription to the new channel and refreshes; setting the
        /// same channel again does nothing.
        /// </summary>
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            if (_activeChannel == channel)
                return;

            if (_activeChannel != null)
                _activeChannel.ChannelDestroyed -= new OnChannelDestroyed(activeChannel_ChannelDestroyed);

            _activeChannel = channel;
            if (_activeChannel != null)
                _activeChannel.ChannelDestroyed += new OnChannelDestroyed(activeChannel_ChannelDestroyed);

            UpdateData();
        }

        /// <summary>
        /// The destroyed channel is dropped, so the next refresh shows the no-channel state.
        /// </summary>
        private void activeChannel_ChannelDestroyed(object sender, EventArgs args)
        {
            _activeChannel = null;
            UpdateData();
        }

        void MachParams_OnUpdate(object sender, EventArgs e)
        {
            UpdateData();
        }

        /// <summary>
        /// On connect, machine-parameter updates are subscribed unless they already are. The panel
        /// is refreshed on every state change.
        /// </summary>
        void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            if (args.state == ConnectStates.Connected)
                if (_Server.MachParams != null && !_areMPwatched)
                {
                    _Server.MachParams.OnUpdate += new EventHandler(MachParams_OnUpdate);
                    _areMPwatched = true;
                }
            UpdateData();
        }


        /// <summary>
        /// _areMPwatched is cleared after the try block even if a removal throws.
        /// </summary>
        protected override void InternalDestroyControl()
        {
            try
            {
                dataGridView1.DataError -= new DataGridViewDataErrorEventHandler(dataGridView1_DataError);
                dataGridView1.CellContentClick -= new DataGridViewCellEventHandler(dataGridView1_CellContentClick);
                dataGridView1.CellValueChanged -= new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
                if (_Server.MachParams != null && _areMPwatched)
                    _Server.MachParams.OnUpdate -= new EventHandler(MachParams_OnUpdate);

                if (_Server != null)
                    _Server.ChangeConnectState -= new OnChangeConnectState(_Server_ChangeConnectState);
            }
            catch
            { }
            _areMPwatched = false;
        }

        #endregion AbstractMediatorControl overridden functions

        #region Low-Level Functions

        /// <summary>
        /// Wraps the refresh so that no exception escapes onto the UI thread.
        /// </summary>
        protected void InternalUpdateData()
        {
            try 
            {
                InternalSafeUpdateData();
            }
            catch
            {
            }
        }
        protected void ClearData()
        {
            try
            {
                label_go_to_home.Text = "-----";
            }
            catch
            {
            }
        }



        /// <summary>
        /// Grid data errors are absorbed by cancelling the failing operation.
        /// </summary>
        void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.Cancel = true;
        }
        /// <summary>
        /// If the helper reports failure, the caption is reset to dashes and the buttons are
        /// disabled. Otherwise the caption shows the channel number, or a fixed text when there is
        /// no channel, and the buttons are enabled. With no channel, the click handler still
        /// ignores presses.
        /// </summary>
        protected void InternalSafeUpdateData()
        {

            if (LabHpControlHelper.UpdateData(dataGridView1, _Server, _activeChannel) == false)
            {
                ClearData();
                labButtonsControl_hp.Enabled = false;
                return;
            }

            if (_activeChannel != null)
            {
                label_go_to_home.Text = "Канал " + _activeChannel.Number.ToString();
            }
            else
                label_go_to_home.Text = "Нет активного канала";
            label_go_to_home.Invalidate();
            labButtonsControl_hp.Enabled = true;
        }

        /// <summary>
        /// Grid clicks are forwarded to the helper together with the server.
        /// </summary>
        void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            LabHpControlHelper.CellContentClick(_Server, dataGridView1, e);
        }

        /// <summary>
        /// Edited cell values are forwarded to the helper, which handles them with the server.
        /// </summary>
        void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            LabHpControlHelper.CellValueChanged(_Server, dataGridView1, e);
        }

        #endregion Low-Level Functions

    }
}
