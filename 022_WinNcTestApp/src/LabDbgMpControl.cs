/*
 * Shows an NC server's debug machine parameters in a PropertyGrid and writes edited values back to
 * the server. The grid is bound to a DebugNcMachParamHolder whose _dbgMP field holds the parameter
 * struct. InitControl subscribes to connection-state changes and loads data through SetData, which
 * moves the work onto the UI thread. InternalSetData reads the struct only while the server is
 * connected, stores it in the holder and rebinds the grid. Apply sends the holder's current
 * struct, including grid edits, back through SetDebugMp. ParamChanged from the holder refreshes
 * the grid, and DestroyControl detaches the holder and the server handler.
 */
using System;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabDbgMpControl : AbstractBaseControlLab
    {
        protected System.ComponentModel.IContainer components;
        protected System.Windows.Forms.PropertyGrid _propertyGrid;
        /// <summary>
        /// Set to true by the grid's PropertyValueChanged handler whenever an edit names a changed
        /// item; nothing in this file resets it.
        /// </summary>
        protected bool _prop_was_changed;
        /// <summary>
        /// Shared by DbgMP, InternalSetData and Apply, which all read or replace its _dbgMP field;
        /// DebugParamHolder can swap it for another holder or for null.
        /// </summary>
        protected DebugNcMachParamHolder _dbgMPH;

        public LabDbgMpControl()
        {
            // Starts from a default parameter struct, so the holder and grid exist before any
            // server data has been read.
            _dbgMPH = new DebugNcMachParamHolder(default(DebugNcMachParam_t));

            _dbgMPH.ParamChanged += OscHolder_ParamChanged;

            InitializeComponent();
            // Must follow InitializeComponent, because it sizes _propertyGrid, which is null until
            // then.
            ReallocateControls();
        }


        //**************************************************** 
        #region Designer code


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        //**************************************************************
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // _propertyGrid
            // 
            this._propertyGrid.Name = "_propertyGrid";
            this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this._propertyGrid.TabIndex = 0;
            this._propertyGrid.ToolbarVisible = false;
            this._propertyGrid.PropertyValueChanged += _propertyGrid_PropertyValueChanged;
            this._propertyGrid.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this._propertyGrid_SelectedGridItemChanged);
            // 
            // LabDbgMpControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = false;
            this.Controls.Add(this._propertyGrid);
            this.Name = "LabDbgMpControl";
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Stretches the grid over the whole client area; any exception from SetBounds is swallowed
        /// and the control is still invalidated.
        /// </summary>
        protected override void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;

            try
            {
                this._propertyGrid.SetBounds(0, 0, w, h,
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

        //PropertyGrid
        //**************************************************** 
        public bool HelpVisible
        {
            get { return _propertyGrid.HelpVisible; }
            set
            {
                _propertyGrid.HelpVisible = value;
                // Repaints so the shown or hidden help pane takes effect at once.
                Refresh();
            }
        }

        //****************************************************
        /// <summary>
        /// Запросить отладочные параметры станка и вывести их в таблицу
        /// </summary>
        //****************************************************
        public void SetData()
        {
            // Safe to call from any thread, but BeginInvoke only queues the load, so the grid may
            // not yet be updated when this returns; exceptions, such as BeginInvoke before the
            // window handle exists, are swallowed.
            try
            {
                if (InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(InternalSetData);
                    BeginInvoke(dlg);
                }
                else
                {
                    InternalSetData();
                }
            }
            catch
            {
                return;
            }
        }//SetData()


        //**************************************************** 
        /// <summary>
        /// Свойство - сслыка на объект параметров настройки и УП. При замене 
        /// - выполняется перерисовка таблицы.
        /// </summary>
        //****************************************************
        public DebugNcMachParamHolder DebugParamHolder
        {
            get
            {
                return _dbgMPH;
            }
            set
            {
                // Detaches the handler from the outgoing holder first, so it can no longer refresh
                // this grid.
                if (_dbgMPH != null)
                {
                    _dbgMPH.ParamChanged -= OscHolder_ParamChanged;
                }

                _dbgMPH = value;

                if (_dbgMPH != null)
                { 
                    // A new holder is given the current server and the change handler; a null
                    // holder gets neither and clears the grid.
                    _dbgMPH.SetServer(_Server);
                    _dbgMPH.ParamChanged += OscHolder_ParamChanged;
                }

                try
                {
                    // Rebinding rebuilds the grid; an expandable selected item is expanded so its
                    // nested fields show without a click.
                    _propertyGrid.SelectedObject = _dbgMPH;
                    if ((_propertyGrid.SelectedGridItem != null) &&
                       (_propertyGrid.SelectedGridItem.Expandable))
                    {
                        _propertyGrid.SelectedGridItem.Expanded = true;
                    }
                }
                catch
                { }
            }
        }

        protected void OscHolder_ParamChanged(object sender, EventArgs e)
        {
            try
            {
                // ParamChanged may be raised off the UI thread, so the refresh is posted to it.
                if (this.InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(OnParamChanged);
                    BeginInvoke(dlg);
                }
                else
                {
                    OnParamChanged();
                }
            }
            catch
            { }
        }

        protected virtual void OnParamChanged()
        {
            _propertyGrid.Refresh();
        }
        //====================================================

        public DebugNcMachParam_t DbgMP
        {
            get
            {
                // Needs a non-null holder; after DebugParamHolder is set to null this throws.
                return _dbgMPH._dbgMP;
            }
            set
            {
                // Replaces only the struct, without calling SetServer, then rebinds the grid so
                // the new values are shown.
                _dbgMPH._dbgMP = value;
                try
                {
                    _propertyGrid.SelectedObject = _dbgMPH;
                    if ((_propertyGrid.SelectedGridItem != null) &&
                       (_propertyGrid.SelectedGridItem.Expandable))
                    {
                        _propertyGrid.SelectedGridItem.Expanded = true;
                    }
                }
                catch
                { }
            }
        }

        private void _propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
        {
            // Edits that report no changed item do not mark the control as changed.
            if (e.ChangedItem == null) return;

            _prop_was_changed = true;
        }

        private void _propertyGrid_SelectedGridItemChanged(object sender, System.Windows.Forms.SelectedGridItemChangedEventArgs e)
        {
        }


        //InternalSetData
        //**************************************************** 
        /// <summary>
        /// InternalSetData - обновляет отображаемые данные
        /// </summary>
        //**************************************************************
        protected void InternalSetData()
        {
            try
            {
                // Without a connected server, nothing is read and the grid keeps showing its
                // previous values.
                if ((_Server == null) || (_Server.NcFunctions == null) ||
                    (_Server.ConnectState != ConnectStates.Connected))
                {
                    return;
                }

                DebugNcMachParam_t dbgMp = new DebugNcMachParam_t();
                // Reads into a local struct first, so a failed read leaves the holder's values
                // untouched.
                if (_Server.NcFunctions.GetDebugMp(ref dbgMp) != ErrorCodes.NoError)
                {
                    return;
                }

                _dbgMPH._dbgMP = dbgMp;
                _dbgMPH.SetServer(_Server);
            }
            catch
            {
                // After any exception while reading, the grid is not rebound.
                return;
            }
            try
            {
                _propertyGrid.SelectedObject = _dbgMPH;
                if ((_propertyGrid.SelectedGridItem != null) &&
                   (_propertyGrid.SelectedGridItem.Expandable))
                {
                    _propertyGrid.SelectedGridItem.Expanded = true;
                }
            }
            catch
            { }
        }//InternalSetData()
        //====================================================

        //====================================================
        //Apply

        public ErrorCodes Apply()
        {
            // Returns TransferError when not connected, the server's own code when SetDebugMp
            // fails, and GenericError on an exception; the server is not read back afterwards.
            ErrorCodes rc = ErrorCodes.NoError;
            try
            {
                if ((_Server == null) || (_Server.NcFunctions == null) ||
                    (_Server.ConnectState != ConnectStates.Connected))
                {
                    return ErrorCodes.TransferError;
                }
                #region Изменить настройки функции

                rc = _Server.NcFunctions.SetDebugMp(_dbgMPH._dbgMP);
                
                if (rc != ErrorCodes.NoError)
                {
                    return rc;
                }
                #endregion
            }
            catch
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }//Apply

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // A failure in the base setup is returned before any handler is attached.
            ErrorCodes rc = base.InitControl(server, activate);
            if (rc != ErrorCodes.NoError) return rc;

            if (_Server != null)
            {
                // Every connection-state change reloads the data; InternalSetData itself skips
                // states other than Connected.
                _Server.ChangeConnectState += _Server_ChangeConnectState;
            }

            // Initial load; it does nothing unless the server is already connected.
            SetData();

            return ErrorCodes.NoError;
        } 

        void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            SetData();
        }

        public override void DestroyControl()
        {
            if (_dbgMPH != null)
            {
                // Detaches the server from the holder before the base teardown.
                _dbgMPH.SetServer(null);
            }

            if (_Server != null)
            {
                // Removes the handler added in InitControl, so later state changes stop reaching
                // this control.
                _Server.ChangeConnectState -= _Server_ChangeConnectState;
            }

            base.DestroyControl();
        }

        #endregion
    }//class 
}//namespace
