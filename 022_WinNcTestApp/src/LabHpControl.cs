/*
 * Shows server data in a DataGridView and hands both filling the grid and cell handling to
 * LabHpControlHelper. InitControl subscribes to connection-state changes, to MachParams.OnUpdate
 * when MachParams exists, and to three grid events. Each trigger goes through UpdateData, which
 * runs the refresh on the UI thread and swallows any exception. _areMPwatched records whether
 * OnUpdate is attached, so a later connection can attach it once. InternalDestroyControl removes
 * these handlers and clears the flag.
 */
using System;
using System.Windows.Forms;
using EvvaVo;
using WinNcTestApp;

namespace WinNcTestApp
{
    public class LabHpControl : AbstractBaseControlLab
    {
        protected System.ComponentModel.IContainer components;

        /// <summary>
        /// True while MachParams.OnUpdate is attached; it keeps the connect handler from attaching
        /// a second time.
        /// </summary>
        protected bool _areMPwatched = false;

        //--------------------
        protected System.Windows.Forms.DataGridView dataGridView1;

        public LabHpControl()
        {
            InitializeComponent();
            ReallocateControls();
        }

#region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        //**************************************************************
        protected void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(12, 33);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(533, 247);
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.TabIndex = 0;
            // 
            // LabHpControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = false;
            this.Controls.Add(this.dataGridView1);
            this.Name = "LabHpControl";
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// Changes the row template, so only rows created after the change take the new height.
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
            }
        }

        /// <summary>
        /// Stretches the grid over the whole client area; exceptions from SetBounds are swallowed.
        /// </summary>
        protected override void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;

            try
            {
                this.dataGridView1.SetBounds(0, 0, w, h,
                            System.Windows.Forms.BoundsSpecified.All);
            }
            catch
            { }
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //**************************************************** 
        public void UpdateData()
        {
            // Callable from any thread; from a worker thread the refresh is only queued, and
            // exceptions from BeginInvoke are swallowed.
            try
            {
                if (InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(InternalUpdateData);
                    BeginInvoke(dlg);
                }
                else
                {
                    InternalUpdateData();
                }
            }
            catch
            {
                return;
            }
        }//UpdateData()

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes rc = base.InitControl(server, activate);
            if (rc != ErrorCodes.NoError) return rc;

            if (_Server != null)
            {
                _Server.ChangeConnectState += _Server_ChangeConnectState;
                // MachParams may not exist yet; _Server_ChangeConnectState then attaches OnUpdate
                // once the server connects.
                if (_Server.MachParams != null)
                {
                    _Server.MachParams.OnUpdate += MachParams_OnUpdate;
                    _areMPwatched = true;
                }
            }

            try
            {
                // Grid handlers are attached here rather than in InitializeComponent, and
                // InternalDestroyControl removes them.
                dataGridView1.CellContentClick += new DataGridViewCellEventHandler(dataGridView1_CellContentClick);
                dataGridView1.CellValueChanged += new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);
                dataGridView1.DataError += new DataGridViewDataErrorEventHandler(dataGridView1_DataError);
            }
            catch
            { }

            // Fills the grid at once, whether or not the server is connected.
            UpdateData();

            return ErrorCodes.NoError;
        }

        void MachParams_OnUpdate(object sender, EventArgs e)
        {
            UpdateData();
        }

        void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args )
        {
            // Attach on a good connection if not yet attached, because MachParams may only now exist.
            if ((args.state == ConnectStates.Connected) && (_Server.MachParams != null) && !_areMPwatched)
            {
                _Server.MachParams.OnUpdate += MachParams_OnUpdate;
                _areMPwatched = true;
            }

            // Refreshes on every state change, disconnects included.
            UpdateData();
        }

        protected override void InternalDestroyControl()
        {
            try
            {
                // A new delegate with the same target and method removes the one added in
                // InitControl, since delegates compare by target and method.
                dataGridView1.DataError -= new DataGridViewDataErrorEventHandler(dataGridView1_DataError);
                dataGridView1.CellContentClick -= new DataGridViewCellEventHandler(dataGridView1_CellContentClick);
                dataGridView1.CellValueChanged -= new DataGridViewCellEventHandler(dataGridView1_CellValueChanged);

                // Unsubscribes from OnUpdate only if the flag shows it was attached.
                if ((_Server.MachParams != null) && (_areMPwatched))
                {
                    _Server.MachParams.OnUpdate -= MachParams_OnUpdate;
                }

                if (_Server != null)
                {
                    _Server.ChangeConnectState -= _Server_ChangeConnectState;
                }
            }
            catch
            { }

            // Cleared even if a removal above threw, so a later InitControl can subscribe again.
            _areMPwatched = false;
        }

        /// <summary>
        /// InternalUpdateData - обновляет отображаемые данные
        /// </summary>
        //**************************************************************
        protected void InternalUpdateData()
        {
            try
            {
                // A failed refresh leaves the grid as it was.
                InternalSafeUpdateData();
            }
            catch(Exception e)
            {
                return;
            }
        }//InternalUpdateData()

        private void dataGridView1_DataError(Object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling this event stops the grid from showing its default error dialog; Cancel
            // tells the grid to cancel the failing operation.
            e.Cancel = true;
        }

        protected void InternalSafeUpdateData()
        {
            // Reached only through InternalUpdateData, so callers of UpdateData get this on the UI
            // thread.
            LabHpControlHelper.UpdateData(dataGridView1, _Server);
        }//InternalSafeUpdateData()


        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // The helper receives the server and the grid, so a click can act on the server.
            LabHpControlHelper.CellContentClick(_Server, dataGridView1, e);
        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            LabHpControlHelper.CellValueChanged(_Server, dataGridView1, e);
        }
        #endregion
    }
}
