/*
 * Keeps a connection to the CNC core through an INcClient and an INcFunctions interface, holds
 * local copies of the core's data (machine parameters, tool tables, op panel bytes, drive
 * operating data, channels, drives and the client list), and passes core notices on as .NET
 * events. InitServer first builds the members through InitMembers and then connects through
 * overridable hooks. It then loads messages and tool data, and PostConnect creates two
 * SafeCycleThread objects whose callbacks NcDataUpdate and ConfirmClientThreadCycle poll the core.
 * DestroyServer undoes this, and DestroyMembers releases every member. Core notices either raise
 * events at once or only set flags that the next NcDataUpdate pass acts on, and version counters
 * in AsyncEventVersions tell readers when data changed. The Sercos region wraps driver requests:
 * each one first obtains a mapped address, then sends a command with its payload, and the HMI
 * helpers build EIDN values and control words and move container data in chunks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32;
using System.Text;

/*
 * Вспомогательный класс для общения с ядром.
*/ 

namespace EvvaVo
{
/// <summary>
/// Base class for the core connection. Its hooks InternalConnect, InternalDisconnect,
/// InternalInitMembers, InternalDestroyMembers, ActivateControlPanels, DeactivateControlPanels,
/// UpdateControlPanels and OnServerExit do nothing or return NoError here. A derived server
/// supplies the core-specific work, and this class fixes the order in which the hooks are called.
/// </summary>
public class AbstractServer
{
    
    #region protected
    
    /// <summary>
    /// Core client passed to the constructor. ConnectState is read from it, InitServer subscribes
    /// to its ServerExit event, and DestroyServer removes that subscription.
    /// </summary>
    protected INcClient _iNcClient = null;
    public int _serverTickCount = 0;
    
    protected MiscServerInfo         _MiscServerInfo = null;
    protected MachParamData          _MachParamData = null;
    protected DebugNcMachParam_t     _dnmp = new DebugNcMachParam_t();
    protected CompensationsData      _CompensationsData = null;
    
    //"account" of user function execution
    protected AbstractSession	     _session = null;
    
    /// <summary>
    /// Host name used by the instance form of IsNcExist; InitServer(string) and the TargetName
    /// setter overwrite it.
    /// </summary>
    protected string                 _targetName = "winpcnc";
    /// <summary>
    /// Changed only through InternalChangeServerState; InitServer tears the server down first
    /// whenever this is not Inactive.
    /// </summary>
    protected ServerStates           _serverState = ServerStates.Inactive;
    protected AbstractChanList       _chanList = null;
    protected AbstractAxesList       _axesList = null;
    protected AbstractDrivesList     _drivesList = null;
    protected AbstractFileManager    _fileManager = null;
    protected AbstractPanelHandler   _panelHandler = null;   
	  protected AbstractHandlerEWI     _ewiHandler = null; 
    /// <summary>
    /// Interface for direct core calls. NcDataUpdate, UpdateClientsInfo, ConfirmClientThreadCycle,
    /// the panel channel setter and the Sercos helpers return early or fail when it is null.
    /// </summary>
    protected INcFunctions           _iNcFunctions = null; 
    /// <summary>
    /// Last motion block reason reported by the core. It starts at PMBR_NoBlock, so a first report
    /// of PMBR_NoBlock raises no MotionBlockChanged event.
    /// </summary>
    protected PlcMotionBlockReason   _motion_block_state = PlcMotionBlockReason.PMBR_NoBlock;
    protected int                    _majorNcVersion = 0;
    protected int                    _minorNcVersion = 0;  
    /// <summary>
    /// Keeps DestroyMembers from running its body twice; InitMembers sets it back to false so that
    /// a later teardown runs again.
    /// </summary>
    protected bool                   _members_are_destroyed = false;
    /// <summary>
    /// Cached active channel of the NC panel, set only by OnChangeNcPanelActiveChannel when the
    /// core reports a change.
    /// </summary>
    protected AbstractChannel        _nc_panel_chan = null;
    protected DateTime               _dtNcStart = DateTime.Now;
    protected AbstractToolHandler    _toolHandler = null;
    protected ToolTableData          _ToolTableData = null;
    protected ToolContainersData     _ToolContainersData = null;
    /// <summary>
    /// Rebuilt in place by UpdateClientsInfo. ConnectedClients hands out this same list object, so
    /// a caller that keeps it sees it emptied and refilled.
    /// </summary>
    protected List<ConnectedClientInfo>  _connected_clients_list = new List<ConnectedClientInfo> ();
    /// <summary>
    /// Created in PostConnect with ConfirmClientThreadCycle as its callback; UpdateClientsInfo sets
    /// its CycleTimeMs to half the timeout of this server's own client.
    /// </summary>
    protected SafeCycleThread        _ConfirmClientThread = null;
    /// <summary>
    /// Set by AsyncChangeClientsInfo and by InitServer, and cleared by UpdateClientsInfo once the
    /// client count has been read.
    /// </summary>
    protected bool                   _b_clients_info_must_be_updated = false;   
    
    /// <summary>
    /// Starts at Init and changes only in OnChangeDrivesState, which raises DrivesStateChanged for
    /// each new value.
    /// </summary>
    protected NcDrivesStates         _drives_state = NcDrivesStates.Init;
    
    /// <summary>
    /// Created in PostConnect with NcDataUpdate as its callback and a CycleTimeMs of 300.
    /// </summary>
    protected SafeCycleThread        _nc_upd_thread = null;
    
    /// <summary>
    /// Op panel image that NcDataUpdate fills. It is null until InitMembers runs, which is why the
    /// key properties below check it.
    /// </summary>
    protected OpPanelData            _OpPanelData = null;
    protected ALL_DRIVES_OPER_T      _DriveOperData;
    
    /// <summary>
    /// Version counters that the change handlers advance after each notice, so a reader can compare
    /// a stored value to see whether the data changed.
    /// </summary>
    protected AsyncEventVersions     _asyncVersions = null;  
    
    /// <summary>
    /// Set by AsyncChangeMachParams, which EndOfSession also calls for a SendMpToNC session, and
    /// consumed by UpdateMachParams on the next NcDataUpdate pass.
    /// </summary>
    protected bool                   _b_mach_params_must_be_updated = false;
    /// <summary>
    /// Set by AsyncChangeToolTable and consumed by UpdateToolTable on the next NcDataUpdate pass.
    /// </summary>
    protected bool                   _b_tool_table_must_be_updated = false;
    protected IoConfigHandler        _IoConfigHandler = null;
    #endregion
    
    
#region public
    
#region public Delegates&Events
    /// <summary>
    /// Raised by DestroyMembers after the cycle objects are destroyed but before any subsystem is
    /// released, so handlers can still reach the lists and handlers.
    /// </summary>
    public event OnServerDestroyed        ServerDestroyed;
    
    public delegate void OnChangeServerState(object sender, ChangeServerStateArgs args );
    public class ChangeServerStateArgs : EventArgs
    {
        public ServerStates state;
        public ChangeServerStateArgs(ServerStates state)
        {
            this.state = state;
        }
    }
    
    /// <summary>
    /// Raised only when the server state value actually changes.
    /// </summary>
    public event    OnChangeServerState   ChangeServerState;
    /// <summary>
    /// Raised on every InternalChangeConnectState call, even when the reported state is the same as
    /// before.
    /// </summary>
    public event    OnChangeConnectState  ChangeConnectState;
    
    public event EventHandler<MKeyEventArgs>        MKeyChanged;
    public event EventHandler<FKeyEventArgs>        FKeyChanged;
    public event EventHandler<InfoStringEventArgs>  InfoStringChanged;
    public event EventHandler<MKeyEventArgs>        SKeyChanged; 
    public event EventHandler<NcKeyEventArgs>       NcKeyChanged; 
    public event EventHandler<NcSelectorEventArgs>  NcSelectorChanged; 
    public event EventHandler<NcHandWheelEventArgs> NcHandWheelChanged; 
    public event EventHandler<NcMeasEventArgs>      NcMeasChanged;    
    public event EventHandler<ChangeMotionBlockEventArgs> MotionBlockChanged;
    public event EventHandler<EventArgs>            ServerExit;
    public event OnChangeChannel                    NcPanelActiveChannelChanged;
    public event EventHandler<EventArgs>            CommClientsChanged; 
    public event EventHandler<ChangeDrivesStateEventArgs> DrivesStateChanged;
    
    /// <summary>
    /// Raised at the end of each NcDataUpdate pass that throws no exception, after the drive data,
    /// the op panel bytes and the flag-guarded updates were handled. Error codes from the core
    /// reads do not suppress it.
    /// </summary>
    public event EventHandler<EventArgs>            NcDataUpdated;    
#endregion
    
    /// <summary>
    /// iNcClient may be null; then DbgObject is not set and ConnectState reports Disconnected. The
    /// session created here is initialized now and again in InitMembers.
    /// </summary>
    public AbstractServer(INcClient iNcClient)
    {
        _iNcClient = iNcClient;
        if (_iNcClient != null)
        {
            _iNcClient.DbgObject = this;
        }
        _serverState = ServerStates.Inactive;    
        _session        = new AbstractSession();
        if(_session != null)
        {
            _session.Init();
        }
        _dtNcStart = DateTime.Now;   
        _dnmp = new DebugNcMachParam_t();
        _asyncVersions = new AsyncEventVersions();        
    }
    
        
    /// <summary>
    /// Служебная функция для получения указателя на интерфейс ядра.
    /// </summary>   
    public INcClient NcClient
    {
        get
        {
            return _iNcClient;
        }
    }
    
    public AsyncEventVersions AsyncVersions
    {
        get{return _asyncVersions;}
    }
    
    public ALL_DRIVES_OPER_T DriveOperData
    {
        get{return _DriveOperData;}
    }
    
    /// <summary>
    /// Reloads only when the flag is set. The flag is cleared only after OnChangeMachParams
    /// returns, so an exception leaves it set and the next NcDataUpdate pass tries again.
    /// </summary>
    protected virtual void UpdateMachParams()
    {
        if(_b_mach_params_must_be_updated == false)
        {
            return;
        }
        
        try
        {
            OnChangeMachParams();
            _b_mach_params_must_be_updated = false;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }        
    }
    
    /// <summary>
    /// Same deferred pattern as UpdateMachParams: a failing OnChangeToolTable is logged and the
    /// flag stays set, so the next pass retries.
    /// </summary>
    protected virtual void UpdateToolTable()
    {
        if(_b_tool_table_must_be_updated == false)
        {
            return;
        }

        try
        {
            OnChangeToolTable();
            _b_tool_table_must_be_updated = false;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }                
    }
    

    
    /// <summary>
    /// One polling pass, registered as the callback of _nc_upd_thread. It does nothing until the
    /// functions interface exists and the client reports Connected. An exception in any step is
    /// logged and skips the remaining steps and the NcDataUpdated event for this pass.
    /// </summary>
    protected virtual void NcDataUpdate()
    {
        if(_iNcFunctions == null || ConnectState != ConnectStates.Connected)
        {
            return;
        }
        
        ALL_DRIVES_OPER_T op_data_drives;
        byte[] arrPlcData = null;        
        
        try 
        {
            ErrorCodes ec;
            // Drive operating data is copied into the cached structure only on NoError; on an
            // error code the previous values stay in place.
            ec = (ErrorCodes)NcFunctions.GetAllDrvOperData (out op_data_drives);
            if(ec == ErrorCodes.NoError)
            {
                _DriveOperData.CopyFrom(op_data_drives);
            }
        
        
            // Reads OpPanelData.GetSize() bytes of op panel input from offset 0 and stores them
            // only on success, so a failed read keeps the last panel image.
            ec = (ErrorCodes)NcFunctions.GetPlcData(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, 0, (uint)_OpPanelData.GetSize(), out arrPlcData);
            if(ec == ErrorCodes.NoError)
            {
                _OpPanelData.SetBytes(arrPlcData);                
            }
        

            // Each of these steps checks its own condition first (a flag, or a non-empty channel
            // list), so on most passes they return at once.
            UpdateClientsInfo();
            UpdateMachParams();
            UpdateToolTable();
            UpdateChanAxesInfo();

            
            if(NcDataUpdated != null)
            {
                NcDataUpdated(this, new EventArgs());
            }
            
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    
    /// <summary>
    /// Passes the poll on to each channel's own NcDataUpdate; nothing is done when the list is
    /// empty.
    /// </summary>
    protected virtual void UpdateChanAxesInfo()
    {
        if (_chanList.GetCount() <= 0)
        {
            return;
        }

        foreach (AbstractChannel chan in _chanList)
        {
            chan.NcDataUpdate();   
        }   
    }
        
    /// <summary>
    /// When the user session ends, the server is destroyed only after any connection attempt has
    /// finished and left the client Connected.
    /// </summary>
    void SystemEvents_SessionEnding (object sender, SessionEndingEventArgs e)
    {
        if(WaitConnectedState() == false)
        {
            return;
        }
        
        DestroyServer();
    }
        
    /// <summary>
    /// On Windows only a Suspend tears the server down; other power mode changes return at once.
    /// InitMembers attaches this handler only on Windows.
    /// </summary>
    void SystemEvents_PowerModeChanged (object sender, PowerModeChangedEventArgs e)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && e.Mode != PowerModes.Suspend )
        {
            return;
        }

        if(WaitConnectedState() == false)
        {
            return;
        }
        DestroyServer();

    }
    
    /// <summary>
    /// Sleeps in 10 ms steps while the client reports ConnectInProgress and returns only after that
    /// state is left. The result is true only when the final state is Connected. It blocks the
    /// thread that raised the system event for as long as it waits.
    /// </summary>
    protected virtual bool WaitConnectedState()
    {
        while(ConnectState == ConnectStates.ConnectInProgress)
        {
            Thread.Sleep(10);
        }

        return (ConnectState == ConnectStates.Connected);
    }
    
    public MiscServerInfo ServerInfo
    {
        get{return _MiscServerInfo;}
    }
    
    public NcDrivesStates DrivesState
    {
        get{return _drives_state;}
    }
    
    public MachParamData MachParams
    {
        get{return _MachParamData;}
    }
    
    public CompensationsData Compensations
    {
        get{return _CompensationsData;}
    }
    
    public DateTime NcStartDateTime
    {
        get{return _dtNcStart;}
    }
    
    /// <summary>
    /// The getter returns the cached channel. The setter only asks the core to switch, sending 0
    /// for null or the channel Number otherwise, and does nothing when no functions interface
    /// exists. The cache changes later, when the core reports the switch through
    /// OnChangeNcPanelActiveChannel.
    /// </summary>
    public AbstractChannel NcPanelActChannel
    {
        get{return _nc_panel_chan;}
        set
        {
            if(_iNcFunctions == null)
            {
                return;
            }
            
            if(value == null)
            {
                _iNcFunctions.SetNcPanelActChannel(0);
            }
            else
            {
                _iNcFunctions.SetNcPanelActChannel(value.Number);
            }
        }
    }
    
    public ToolTableData ToolTable
    {
        get{return _ToolTableData;}
    }
    
    public ToolContainersData ToolContainersTable
    {
        get{return _ToolContainersData;}
    }
    
    public OpPanelData OpPanelData
    {
        get{return _OpPanelData;}
    }
    
    public MKeyValue_t[] MKeyData
    {
        // These key arrays, like FKeyData and SKeyData below, are null until InitMembers creates
        // the panel data.
        get{return (_OpPanelData == null)?null:_OpPanelData.MKeyData;}
    }
    
    public FKeyValue_t[] FKeyData
    {
        get{return (_OpPanelData == null)?null:_OpPanelData.FKeyData;}
    }
    
    public MKeyValue_t[] SKeyData
    {
        get{return (_OpPanelData == null)?null:_OpPanelData.SKeyData;}
    }

    /// <summary>
    /// Falls back to a value with image_index and text_index both 0 while no panel data exists.
    /// </summary>
    public InfoStringValue_t InfoString
    {
        get
        {
            InfoStringValue_t ret = new InfoStringValue_t();
            ret.image_index          = 0;
            ret.text_index           = 0;            
            return (_OpPanelData == null)?ret:(_OpPanelData.InfoStringData);
        }
    }

    /// <summary>
    /// Subscriber exceptions are logged and not rethrown, so one failing handler does not stop the
    /// version update below.
    /// </summary>
    protected virtual void OnMKeyChanged(MKeyEventArgs args)
    {
        try
        {
            if(MKeyChanged != null)
            {
                MKeyChanged(this, args);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }        
        // The version from the event arguments is stored after the handlers ran, so a reader
        // comparing MKeyVersion sees the new value only once the subscribers were notified.
        _asyncVersions.MKeyVersion = args.version;
    }
    
    /// <summary>
    /// Same pattern as OnMKeyChanged for the F keys: handler exceptions are logged, and FKeyVersion
    /// is taken from the arguments afterwards.
    /// </summary>
    protected virtual void OnFKeyChanged(FKeyEventArgs args)
    {
        try
        {
            if(FKeyChanged != null)
            {
                FKeyChanged(this, args);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }        
        _asyncVersions.FKeyVersion = args.version;
    }	
    
    /// <summary>
    /// Info string changes follow the same order: the handlers run first, then InfoStringVersion is
    /// stored even if a handler threw.
    /// </summary>
    protected virtual void OnInfoStringChanged(InfoStringEventArgs args)
    {
        try
        {
            if(InfoStringChanged != null)
            {
                InfoStringChanged(this, args);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }        
        _asyncVersions.InfoStringVersion = args.version;
    }    
    
    /// <summary>
    /// S-key changes use MKeyEventArgs like the M keys, but raise SKeyChanged and record
    /// SKeyVersion.
    /// </summary>
    protected virtual void OnSKeyChanged(MKeyEventArgs args)
    {
        try
        {
            if(SKeyChanged != null)
            {
                SKeyChanged(this, args);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }        
        _asyncVersions.SKeyVersion = args.version;
    }
    
    /// <summary>
    /// Unlike the key handlers above, there is no try block here: a subscriber exception leaves
    /// this method, and NcKeyVersion is then not updated.
    /// </summary>
    protected virtual void OnNcKeyChanged(NcKeyEventArgs args)
    {
        if(NcKeyChanged != null)
        {
            NcKeyChanged(this, args);
        }
        _asyncVersions.NcKeyVersion = args.version;
    }
    
    /// <summary>
    /// Selector changes, like the hand wheel changes below, only raise their event; no version
    /// counter is kept for them.
    /// </summary>
    protected virtual void OnNcSelectorChanged(NcSelectorEventArgs args)
    {
        if(NcSelectorChanged != null)
        {
            NcSelectorChanged(this, args);
        }
    }
    
    protected virtual void OnNcHandWheelChanged(NcHandWheelEventArgs args)
    {
        if(NcHandWheelChanged != null)
        {
            NcHandWheelChanged(this, args);
        }
    }
    
    /// <summary>
    /// Passes the message to the EWI handler, then advances EwiMessageVersion by one. At
    /// Int32.MaxValue the counter wraps to Int32.MinValue instead of overflowing, so 2147483647 is
    /// followed by -2147483648.
    /// </summary>
    protected virtual void OnEwiMessage(EwiTypes type, EwiKinds kind, int chanNum, int ewiNum, string text, DateTime DateTime, int ewiData, EwiExDataKind exDataKind, byte[] exData, UInt32 msgCounter)
    {
        if(_ewiHandler != null)
        {
            _ewiHandler.OnEwiMessage(type, kind, chanNum, ewiNum, text, DateTime, ewiData, exDataKind, exData, msgCounter);
        }
        
        //next version
        if(_asyncVersions.EwiMessageVersion == Int32.MaxValue)
        {
            _asyncVersions.EwiMessageVersion = Int32.MinValue;
        }
        else
        {
            _asyncVersions.EwiMessageVersion++;
        }
    }
    
    /// <summary>
    /// Wraps the three measurement values in new NcMeasEventArgs; nothing is stored locally.
    /// </summary>
    protected virtual void OnMeasMessage(DiagMeasureState measState, DiagDataType dataType, UInt32 diag_data_size)
    {
        if(NcMeasChanged != null)
        {
            NcMeasChanged(this, new NcMeasEventArgs(measState, dataType, diag_data_size));
        }
    }
    
    /// <summary>
    /// Ignores repeats: the event is raised only when the reason differs from the stored one. The
    /// stored value is updated before subscribers run, so GetMotionBlockState already returns the
    /// new reason inside a handler.
    /// </summary>
    protected virtual void OnChangeMotionBlock(PlcMotionBlockReason motionBlockState)
    {
        if(_motion_block_state.Equals(motionBlockState) == true)
        {
            return;
        }
        
        _motion_block_state = motionBlockState;
        if(MotionBlockChanged != null)
        {
            MotionBlockChanged(this, new ChangeMotionBlockEventArgs(motionBlockState));
        }
    }
    
    /// <summary>
    /// Compares by reference and ignores repeats. The new channel is stored and UpdateControlPanels
    /// runs before NcPanelActiveChannelChanged is raised, so a derived panel update happens before
    /// subscribers are told.
    /// </summary>
    protected virtual void OnChangeNcPanelActiveChannel(AbstractChannel channel)
    {
        if(_nc_panel_chan == channel)
        {
            return;
        }
        
        _nc_panel_chan = channel;
        
        this.UpdateControlPanels();        
        
        if(NcPanelActiveChannelChanged != null)
        {
            NcPanelActiveChannelChanged(this, new ChangeChannelEventArgs(channel));
        }             
    }
    
    /// <summary>
    /// Reloads the parameters, then rebuilds the drives list because its size follows
    /// DriveMachParam, then advances MpVersion with the same wrap as the EWI counter. Without a
    /// parameter object it returns without changing the version, but UpdateMachParams still clears
    /// its flag.
    /// </summary>
    protected virtual void OnChangeMachParams()
    {
        if(_MachParamData == null)
        {
            return;
        }
        
        _MachParamData.Update();
        ReloadDrivesList();
        
        if(_asyncVersions.MpVersion == Int32.MaxValue)
        {
            _asyncVersions.MpVersion = Int32.MinValue;
        }
        else
        {
            _asyncVersions.MpVersion++;
        }
    }
    
    /// <summary>
    /// Clears the list first, so a missing or empty DriveMachParam array leaves no drives. One
    /// AbstractDrive is created for each entry, with its array index: three entries give drives 0,
    /// 1 and 2. An exception partway through is logged and keeps the drives created so far.
    /// </summary>
    protected virtual void ReloadDrivesList()
    {
        DrivesList.Clear();
        if(_MachParamData._NcMachParam_t.DriveMachParam == null || _MachParamData._NcMachParam_t.DriveMachParam.Length == 0 )
        {
            return;
        }
        
        try
        {
            for(int idx = 0; idx < _MachParamData._NcMachParam_t.DriveMachParam.Length; idx++ )
            {
                AbstractDrive a_dr = new AbstractDrive(this, idx, _MachParamData.DataHolder);
                DrivesList.AddDrive(a_dr);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    
    /// <summary>
    /// Raises DrivesStateChanged only when the state differs from the stored one; the stored value
    /// changes before the event is raised.
    /// </summary>
    protected virtual void OnChangeDrivesState(NcDrivesStates drState)
    {
        try
        {
            if(_drives_state == drState)
            {
                return;
            }
            
            _drives_state = drState;
            if (DrivesStateChanged != null)
            {
                DrivesStateChanged(this, new ChangeDrivesStateEventArgs(drState));
            }

        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }

    }
    
    /// <summary>
    /// Updates the table when it exists. ToolTableVersion advances, with the Int32 wrap, even when
    /// there is no table object.
    /// </summary>
    protected virtual void OnChangeToolTable()
    {
        if(_ToolTableData != null)
        {
            _ToolTableData.Update();
        }
        
        //next version
        if(_asyncVersions.ToolTableVersion == Int32.MaxValue)
        {
            _asyncVersions.ToolTableVersion = Int32.MinValue;
        }
        else
        {
            _asyncVersions.ToolTableVersion++;
        }
    }
    
    public List<ConnectedClientInfo> ConnectedClients
    {
        get{return _connected_clients_list;}
    }
    
    /// <summary>
    /// Returns the first entry whose ItI is true, or null when no entry matches or the list is
    /// null.
    /// </summary>
    public ConnectedClientInfo ClientInfo
    {
        get
        { 
            if(_connected_clients_list == null)
            {
                return null;
            }
            return _connected_clients_list.Find(delegate(ConnectedClientInfo x){return x.ItI;});
        }
        
    }
    
    /// <summary>
    /// Rebuilds the client list from the core. The old list is cleared first, so any early return
    /// leaves it empty. The flag is cleared once the count is read, so a change notice that comes
    /// while the clients are read makes the next call read them again; CommClientsChanged is raised
    /// only when the whole loop completes.
    /// </summary>
    protected virtual void UpdateClientsInfo()
    {
        if(_b_clients_info_must_be_updated == false)
        {
            return;
        }
        
        uint clients_count = 0;
        uint i             = 0;
        uint cur_index     = 0;
        Client_Info_t info_local;
        NcClientErrors activation_can_be_do = NcClientErrors.OK;
        bool b_itis = false;
        
        
        
        try
        {
            _connected_clients_list.Clear ();
            
            if (_iNcFunctions == null)
            {
                return;
            }
            
            ErrorCodes error;

            error = (ErrorCodes) _iNcFunctions.GetClientsCount(out clients_count);
            if(error != ErrorCodes.NoError || clients_count == 0)
            {
                return;
            }
            _b_clients_info_must_be_updated = false;
            
            error = (ErrorCodes) _iNcFunctions.GetClientIndex(out cur_index);
            if(error != ErrorCodes.NoError)
            {
                // When the core cannot report this client's own index, UInt32.MaxValue is used for
                // the comparison, so a client is marked as its own only if its Index equals that
                // value.
                cur_index = UInt32.MaxValue;
            }
            

            
            for(i = 0; i < clients_count; i++)
            {
                error = (ErrorCodes) _iNcFunctions.GetClientInfo (i, out info_local);
                // Failed reads and Empty slots are skipped. The loop counter is the slot number
                // passed to the core, while info_local.Index is the value compared with cur_index.
                if( error != ErrorCodes.NoError || info_local.State == NcClientStates.Empty)
                {
                    continue;
                }
                

                
                b_itis = (info_local.Index == cur_index);
                
                // When the CanClientActivate query fails, the client stays in the list with
                // UnknownError as its activation result.
                error = (ErrorCodes) _iNcFunctions.CanClientActivate(i, out activation_can_be_do);
                if(error != ErrorCodes.NoError)
                {
                    activation_can_be_do = NcClientErrors.UnknownError;
                }
                
                ConnectedClientInfo cliInfo = new ConnectedClientInfo(
                    info_local.Index,
                    info_local.Type,
                    info_local.State,                  
                    info_local.Description,
                    activation_can_be_do,
                    b_itis,
                    info_local.ChannelNumber);
                
                _connected_clients_list.Add(cliInfo);
                // Only the entry for this server's own client goes on to the confirmation timing
                // below.
                if(b_itis == false)
                {
                    continue;
                }
                
                if(_MachParamData == null|| _MachParamData.AreDataValid == false)
                {
                    continue;
                }
                
                ushort timeout_ms = 0;
                
                // Consoles and terminals take their timeout from the hardware machine parameters;
                // every other client type gets 0.
                switch(info_local.Type)
                {
                    case NcClientTypes.Console:
                    {
                        timeout_ms= _MachParamData._NcMachParam_t.HardwareMachParam.uint16_cons_timeout_ms;
                        break;
                    }
                    case NcClientTypes.Terminal:
                    {
                        timeout_ms= _MachParamData._NcMachParam_t.HardwareMachParam.uint16_term_timeout_ms;
                        break;
                    }
                    default:
                    {
                        timeout_ms = 0;
                        break;
                    }
                }
                
                // Integer half of the timeout: a 1000 ms terminal timeout gives a 500 ms confirm
                // cycle, and 1001 ms also gives 500. The cycle time is written only when it
                // differs, and only once the confirm cycle object exists.
                int half_timeout_ms = timeout_ms/2;
                if(_ConfirmClientThread != null && _ConfirmClientThread.CycleTimeMs != half_timeout_ms)
                {
                    _ConfirmClientThread.CycleTimeMs = half_timeout_ms;
                }
            }
            
            if(CommClientsChanged != null)
            {
                CommClientsChanged(this, new EventArgs());
            }
                       
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    
    /// <summary>
    /// Callback of _ConfirmClientThread. While the client is connected it calls ClientConfirm; the
    /// returned time mark and the result code are not used.
    /// </summary>
    private void ConfirmClientThreadCycle()
    {
        if(_iNcFunctions == null || ConnectState != ConnectStates.Connected)
        {
            return;
        }
        
        UInt64 time_mark_ms = 0;
        _iNcFunctions.ClientConfirm(out time_mark_ms);        
    }
        
    
    public INcFunctions NcFunctions
    {
        get{return _iNcFunctions;}
    }
    
    public AbstractPanelHandler PanelHandler
    {
        get{return _panelHandler;}
    }
    
    
    /*
     * THis function creates and initializes all requared members for work with CNC core.
     */
    protected virtual ErrorCodes InitMembers()
    {
        // Creates all local objects in one try block, where any exception returns GenericError. It
        // then initializes the session and the subsystems in a fixed order, and the first failing
        // InitData or Init returns its code, leaving the later subsystems uninitialized.
        // InitServer cleans up after a failure through DestroyServer.
        _members_are_destroyed = false;
        ErrorCodes ec = ErrorCodes.NoError;

        try
        {
            
            _DriveOperData = new ALL_DRIVES_OPER_T();
            
            _MiscServerInfo = new MiscServerInfo(this);
            _MiscServerInfo.InitData();
            _OpPanelData = new OpPanelData();
            
            // The system power and session events are attached only on Windows; DestroyMembers
            // detaches them under the same check.
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
            SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.SessionEnding    += new SessionEndingEventHandler(SystemEvents_SessionEnding);
                       
            }
            
            _IoConfigHandler = new IoConfigHandler();
            
            
            _MachParamData = new MachParamData(this);
            _CompensationsData = new CompensationsData(this);
            
            // The session may have been set to null by DestroyMembers or replaced through the
            // Session setter; a new one is created only when none exists.
            if(_session == null)
            {
                _session = new AbstractSession();
            }
            _chanList       = new AbstractChanList(this);
            _axesList       = new AbstractAxesList(this);
            _drivesList     = new AbstractDrivesList(this);
            _ewiHandler     = new AbstractHandlerEWI(this);
            _toolHandler    = new AbstractToolHandler(this);
            _fileManager    = new AbstractFileManager(this);
            _panelHandler   = new AbstractPanelHandler(this);  
            _ToolTableData  = new ToolTableData(this);
            _ToolContainersData = new ToolContainersData(this);
            
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);            
            return ErrorCodes.GenericError; 
        }
        
        // Any session init error is reported as GenericError rather than as the session's own
        // code.
        ErrorCodes e = (ErrorCodes)_session.Init();
        if (e != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError; 
        }
        
        //final subsystem init
        ec = _ewiHandler.InitData();
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        ec = _toolHandler.InitData();
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }   
        
        ec = _fileManager.InitData();
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        ec = _panelHandler.Init();
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        
        try
        {
            // Derived classes add their members in this hook; an exception from it is logged and
            // turned into GenericError.
            ec = InternalInitMembers();        
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
            ec = ErrorCodes.GenericError;
        }    
        
        return ec;
    }
    
    /// <summary>
    /// Empty hook, called last in InitMembers after all base subsystems are initialized.
    /// </summary>
    protected virtual ErrorCodes InternalInitMembers()
    {
        return ErrorCodes.NoError;
    }
    
    /*
     * This is the counterpoint for the function InitMamebers(). 
     * The function releases all the resources acquired by the object.
     */
    protected virtual void DestroyMembers()
    {
        // Runs once per InitMembers. It detaches the system events, destroys both cycle objects,
        // raises ServerDestroyed and calls the InternalDestroyMembers hook. It then releases the
        // lists, handlers, parameter and tool tables, session and server info, setting each field
        // to null.
        if(_members_are_destroyed == true)
        {
            return;
        }
                
        _members_are_destroyed = true;
        
       
        if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // Removing a new delegate for the same method on this instance detaches the earlier
            // subscription, because delegate equality compares target and method.
            SystemEvents.PowerModeChanged -= new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
            SystemEvents.SessionEnding    -= new SessionEndingEventHandler(SystemEvents_SessionEnding);
            
        }
        
        // The cycle objects are destroyed first, before the data their callbacks read is released.
        if(_ConfirmClientThread != null)
        {
            _ConfirmClientThread.Destroy ();
            _ConfirmClientThread = null;
        }
        
        if(_nc_upd_thread != null)
        {
            _nc_upd_thread.Destroy();
            _nc_upd_thread = null;
        }
        
        try
        {
            if(ServerDestroyed != null)
            {
                ServerDestroyed(this, new EventArgs());
            }
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
        
        try
        {
            // Derived cleanup runs after ServerDestroyed and before the base subsystems are
            // released, so an override can still use them.
            InternalDestroyMembers();
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
        
        if(_drivesList != null)
        {
            _drivesList.DestroyData();
            _drivesList = null;
        }
        if(_chanList != null)
        {
            _chanList.DestroyData();
            _chanList = null;
        }
        if(_axesList != null)
        {
            _axesList.DestroyData();
            _axesList = null;
        }
        
        if(_ewiHandler != null)
        {
            _ewiHandler.DestroyData();
            _ewiHandler = null;
        }
        if(_toolHandler != null)
        {
            _toolHandler.DestroyData();
            _toolHandler = null;
        }

        if(_fileManager != null)
        {
            _fileManager.DestroyData();
            _fileManager = null;
        }

        if(_panelHandler != null)
        {
            _panelHandler.DestroyData();
            _panelHandler = null;
        }
        
        if(_MachParamData != null)
        {
            _MachParamData.DestroyData();
            _MachParamData = null;
        }
        
        if(_session != null)
        {
            _session.Destroy();
            _session = null;
        }        
        
        if(_ToolTableData != null)
        {
            _ToolTableData.DestroyToolTable();
            _ToolTableData = null;
        }  
        
        if(_ToolContainersData != null)
        {
            _ToolContainersData.DestroyTable();
            _ToolContainersData = null;
        }        
        // The IO configuration handler is only dropped here; its Disconnect is called in
        // DestroyServer while the client is connected.
        if(_IoConfigHandler != null)
        {
            _IoConfigHandler = null;
        }   
        
        if(_MiscServerInfo != null)
        {
            _MiscServerInfo.DestroyData();
            _MiscServerInfo = null;
        }        
    }
    
    protected virtual void InternalDestroyMembers()
    {
        
    }
    
    /// <summary>
    /// Empty connection hook. InitServer turns an exception from it into ExceptionError, and any
    /// result other than NoError into a teardown.
    /// </summary>
    protected virtual ErrorCodes InternalConnect()
    {
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Accepts major version 2 only: any other major version raises a critical pulse message number
    /// 1 on channel 0 and returns GenericError. A minor version other than 8 raises a warning pulse
    /// number 2 but still returns NoError.
    /// </summary>
    protected virtual ErrorCodes CheckNcVersions()
    {
        if(_majorNcVersion != 2)
        {
            if (EwiHandler != null)
            {
                EwiHandler.OnEwiMessage(EwiTypes.CriticalError, EwiKinds.Pulse, 
                                        0, 
                                        1, 
                                        "Не совпадает основная версия ядра", DateTime.Now, 0, 
                                        EwiExDataKind.Null, null, 0);
            }
            return ErrorCodes.GenericError;
        }
        
        if(_minorNcVersion != 8)
        {
            if (EwiHandler != null)
            {
                EwiHandler.OnEwiMessage(EwiTypes.Warning, EwiKinds.Pulse, 
                                        0, 
                                        2, 
                                        "Не совпадает дополнительная версия ядра", DateTime.Now, 0, 
                                        EwiExDataKind.Null, null, 0);
            }            
            return ErrorCodes.NoError;
        }
        
        return ErrorCodes.NoError;
    }
    
    protected virtual ErrorCodes InternalDisconnect()
    {
        
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Raises ServerExit for its subscribers, if there are any.
    /// </summary>
    protected virtual void FireServerExit()
    {
        if(ServerExit != null)
        {
            ServerExit(this, new EventArgs());
        }
    }

    /// <summary>
    /// Entry point for EWI notices from the core. The Unix time is converted first, and a message
    /// whose time cannot be converted is dropped without logging; other exceptions are logged.
    /// </summary>
    protected virtual void AsyncEwiMessage(EwiTypes type, EwiKinds kind, int chanNum, int ewiNum, string text, UInt32 unixTime, int ewiData, EwiExDataKind exDataKind, byte[] exData, UInt32 msgCounter)
    {
        try
        {
            DateTime dt;
            if(TimeUtilites.UnixTimeToDateTime(unixTime, out dt) == false)
            {
                return;
            }
            OnEwiMessage(type, kind, chanNum, ewiNum, text, dt, ewiData, exDataKind, exData, msgCounter);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    
    /// <summary>
    /// Forwards measurement notices and logs any exception thrown by subscribers.
    /// </summary>
    protected virtual void AsyncMeasMessage(DiagMeasureState state, DiagDataType dataType, UInt32 meas_data_size)
    {
        try
        {
            OnMeasMessage(state, dataType, meas_data_size);
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    
    /// <summary>
    /// The raw integer is cast to PlcMotionBlockReason without a range check, so an unknown value
    /// is stored and reported as it is.
    /// </summary>
    protected virtual void AsyncChangeMotionBlock(int mot_block_reason)
    {
        try
        {
            OnChangeMotionBlock((PlcMotionBlockReason)mot_block_reason);
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    /// <summary>
    /// While the active session reason is SendMpToNC, the notice is ignored; EndOfSession calls
    /// this method for a SendMpToNC session after ending it. Otherwise only the flag is set, and
    /// the reload happens in the next NcDataUpdate pass.
    /// </summary>
    protected virtual void AsyncChangeMachParams()
    {
        if(_session != null && _session.ActiveSessionReason == SessionReasons.SendMpToNC)
        {
            return;
        }
        
        _b_mach_params_must_be_updated = true;
    }
    
    /// <summary>
    /// The version argument is not used; only the flag for the next client list rebuild is set.
    /// </summary>
    protected virtual void AsyncChangeClientsInfo(int version)
    {
        _b_clients_info_must_be_updated = true;
    }
    
    /// <summary>
    /// Drive state changes are handled at once on the calling thread rather than deferred;
    /// exceptions are logged.
    /// </summary>
    protected virtual void AsyncChangeDrivesState(NcDrivesStates drState)
    {
        try
        {
            OnChangeDrivesState(drState);
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }        
    }
    
    /// <summary>
    /// Only marks the tool table; UpdateToolTable reloads it in the next NcDataUpdate pass.
    /// </summary>
    protected virtual void AsyncChangeToolTable()
    {
        _b_tool_table_must_be_updated = true;        
    }
    
    
    /*
     * Checks for existence Nc on networking
     */
    
    public virtual bool IsNcExist()
    {
        // Checks the stored target name, which InitServer(string) and the TargetName setter
        // change.
        return IsNcExist (_targetName);
    }
    
    public static bool IsNcExist(string host)
    {
        // The static form passes any host name to ProcessUtilites.
        return ProcessUtilites.IsNcExist(host);
    }
    
    
    /*
     * Initiate communication with Cnc core. Namely:
     * 1) local data(list of channels, drives, axes, ewi-messages etc.) are loaded from cnc core;
     * 2) local persistens data storage is initializd;
     * 3) asynchronious events from cnc server are subscribed;
     * 4) Functions for data exchange with CNC server component are linked.
     */
    
    public virtual ErrorCodes InitServer(string targetName)
    {
        // The name is stored before initialization starts, so it stays set even when InitServer
        // fails.
        _targetName = targetName;
        return InitServer();
    }
        
    public virtual ErrorCodes InitServer()
    {
        ErrorCodes ec = ErrorCodes.NoError;
        
        // Calling InitServer on a server that is not Inactive first tears down the previous
        // connection and members.
        if(_serverState != ServerStates.Inactive)
        {
            DestroyServer();
        }
        
        // A failing InitMembers sets the Error state and runs DestroyServer to release whatever
        // was already built, then returns the init code.
        ec = InitMembers();
        if(ec != ErrorCodes.NoError)
        {
            InternalChangeServerState(ServerStates.Error);
            try
            {   
                DestroyServer();
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
            return ec;
        }
        
        // Subscribed only after the members exist; DestroyServer removes this subscription.
        _iNcClient.ServerExit += new OnServerExit(_iNcClient_ServerExit);

        // A Connect session covers the whole connection. Every failure path below closes it
        // through DestroyServerCloseSessionAndRetError, and the success path closes it with
        // EndOfSession.
        Guid session_guid = AddSession(SessionReasons.Connect);
        InternalChangeServerState(ServerStates.Init);        
        try
        {
            // ConnectState itself is read from the client, so this call only notifies
            // ChangeConnectState subscribers.
            InternalChangeConnectState(ConnectStates.ConnectInProgress);
            
            if(_MiscServerInfo != null)
            {
                _MiscServerInfo.Connect();
            }
            
            try
            {
                ec = InternalConnect();
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                ec = ErrorCodes.ExceptionError;
            }
            
            if(ec != ErrorCodes.NoError)
            {
                InternalChangeConnectState(ConnectStates.Disconnected);
                return DestroyServerCloseSessionAndRetError(
                    ec, 
                    session_guid);                 
            }
            
            try
            {
                // The flag is forced so that the client list is read now, instead of waiting for
                // the first polling pass or a core notice.
                _b_clients_info_must_be_updated = true;
                UpdateClientsInfo ();
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                ec = ErrorCodes.ExceptionError;
            }
            
            if(ec != ErrorCodes.NoError)
            {
                InternalChangeConnectState(ConnectStates.Disconnected);
                return DestroyServerCloseSessionAndRetError(
                    ec, 
                    session_guid);                
            }

            if(_IoConfigHandler != null)
            {
		        // The IO configuration handler receives the functions interface for both of its
		        // parameters.
		        _IoConfigHandler.Connect(_iNcFunctions, _iNcFunctions);
            }
		       
            try
            {
            if(_ewiHandler != null)
            {
                ec = _ewiHandler.LoadNcMessages();
                    
            }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                ec = ErrorCodes.ExceptionError;
            }

            // A failure to load the core messages raises critical EWI 31 but does not stop the
            // connection. The tool handler and panel steps below follow the same pattern with 32
            // and 33.
            if(ec != ErrorCodes.NoError)
            {
                FireCriticalError(
                                  31,
                                  "");
                      
            }
                       
            try
            {
            if(_toolHandler != null)
            {
                ec = _toolHandler.Connect();
            }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                ec = ErrorCodes.ExceptionError;
            }
            
            if(ec != ErrorCodes.NoError)
            {
                FireCriticalError(
                                  32,
                                  "");
            }
            
            // Control panels are activated only when the whole parameter chain exists and
            // SoftPlcOnly is false; otherwise the step is skipped without an error.
            if(_MachParamData != null && _MachParamData.DataHolder != null && 
                _MachParamData.DataHolder.Global != null && _MachParamData.DataHolder.Global.SoftPlcOnly == false)
            {
                try
                {
                ec = ActivateControlPanels();
                }
                catch(Exception ex)
                {
                    Logger.LogException(ex);
                    ec = ErrorCodes.ExceptionError;
                }
                
                if(ec != ErrorCodes.NoError)
                {
                    FireCriticalError(
                                      33,
                                      "");
                }                
            }            
            
            // The drives are built from the parameters loaded during connection, because no
            // NcDataUpdate pass has run yet.
            ReloadDrivesList();
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            // Any exception the inner blocks did not catch leads to the Error state, a teardown
            // and GenericError.
            return DestroyServerCloseSessionAndRetError(
                ErrorCodes.GenericError, 
                session_guid);
        }
        
        // A PostConnect failure raises critical EWI 34 and leaves the server state at Init. The
        // session still closes, the client is reported Connected, and NoError is returned.
        ec = PostConnect();
        
        if(ec == ErrorCodes.NoError)
        {
            InternalChangeServerState(ServerStates.Active);
        }
        else
        {
            FireCriticalError(
                              34,
                              "");
        }
		
        EndOfSession(session_guid);
        InternalChangeConnectState(ConnectStates.Connected);
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Forwards the core's exit notice to the virtual OnServerExit.
    /// </summary>
    void _iNcClient_ServerExit()
    {
        this.OnServerExit();
    }
    
    /// <summary>
    /// Empty hook: the base class takes no action when the core exits.
    /// </summary>
    protected virtual void OnServerExit()
    {
        
    }
    
    protected virtual ErrorCodes PostConnect()
    {
        try
        {
            // The confirm cycle gets no cycle time here. The UpdateClientsInfo call in InitServer
            // ran before this object existed, so its cycle time changes only on a later rebuild of
            // the client list.
            _ConfirmClientThread = new SafeCycleThread(ConfirmClientThreadCycle, "AbstractServer::ConfirmClientThreadCycle");
            
            // The polling callback NcDataUpdate gets a 300 ms cycle time.
            _nc_upd_thread = new SafeCycleThread(NcDataUpdate, "AbstractServer::NcDataUpdate");
            _nc_upd_thread.CycleTimeMs = 300;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            return ErrorCodes.ExceptionError;
        }
        return ErrorCodes.NoError;
        
    }
    
    /*
     * This function activates panels for a given core and panel type.
     */
    protected virtual ErrorCodes ActivateControlPanels()
    {
        // Empty hook, called by InitServer when SoftPlcOnly is false; a result other than NoError
        // raises EWI 33.
        return ErrorCodes.NoError;
    }
    
    public virtual ErrorCodes UpdateControlPanels()
    {
        // Called by OnChangeNcPanelActiveChannel after the cached channel changes; the base does
        // nothing.
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Shared failure path of InitServer. It sets Error, closes the given session directly on the
    /// session object, so the SendMpToNC handling in EndOfSession is skipped, tears down, and
    /// returns the error it received. The session must be closed before DestroyServer, because
    /// DestroyMembers sets _session to null.
    /// </summary>
    private ErrorCodes DestroyServerCloseSessionAndRetError(ErrorCodes error, Guid guid)
    {
        InternalChangeServerState(ServerStates.Error);
        if (_session != null)
        {
            _session.EndOfSession (guid);
        }
        try
        {
            DestroyServer();
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
        return error;
    }
    /*
     * The function releases the resources obtained in the function InitMembers() 
     *  after the communication with the CNC is established.
     */
    
    public virtual ErrorCodes DestroyServer()
    {
        // Always detaches the exit handler and deactivates the panels. Only while the client
        // reports Connected does it destroy the cycle objects, disconnect the IO, parameter, tool
        // and server info parts, and call InternalDisconnect. In every case it reports
        // Disconnected, releases the members and returns NoError.
        ErrorCodes ec = ErrorCodes.NoError;

        try
        {   
            if(_iNcClient != null)
            {
                _iNcClient.ServerExit -= new OnServerExit(_iNcClient_ServerExit);
            }
            
            DeactivateControlPanels();
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
        
        if (ConnectState == ConnectStates.Connected)
        {

            InternalChangeConnectState(ConnectStates.DisconnectInProgress);
            
            try
            {
                if (_ConfirmClientThread != null)
                {
                    _ConfirmClientThread.Destroy ();
                    _ConfirmClientThread = null;
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
            
            try
            {
                if(_nc_upd_thread != null)
                {
                    // The polling cycle is stopped before it is destroyed.
                    _nc_upd_thread.Stop();
                    _nc_upd_thread.Destroy();
                    _nc_upd_thread = null;
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
            
            try
            {                
                if(_IoConfigHandler != null)
                {
                    _IoConfigHandler.Disconnect();
                }
                if(_MachParamData != null)
                {
                    _MachParamData.Disconnect();
                }
                if(_toolHandler != null)
                {
                    _toolHandler.Disconnect();
                }
                
                
                if(_MiscServerInfo != null)
                {
                    _MiscServerInfo.Disconnect();
                }
                
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }    
            
            
            // The derived disconnect runs after the base parts have disconnected.
            InternalDisconnect();
        }
        
        InternalChangeConnectState(ConnectStates.Disconnected);
        
        // DestroyMembers is guarded by its flag, so a second DestroyServer call only repeats the
        // notices.
        DestroyMembers();
        return ec;
    }
    
    /*
     * This function is a counterpart to ActivateControlPanels().
     */
    protected virtual ErrorCodes DeactivateControlPanels()
    {
        // Counterpart hook; DestroyServer calls it on every teardown, whether connected or not.
        return ErrorCodes.NoError;
    }
    
    
    
#region Session handling

public AbstractSession Session
{
    get{return _session;}
    // Assigning a new session does not destroy the previous one.
    set{_session = value;}
}

/*
 * Function marked in execution func list as "active".
 */
public virtual Guid StartOfSession (SessionReasons reason)
{
    //new uuid is allocated in any case
    //this function is general purpose and a natula guess is
    //to make sure that each call of this function creates a new entry in the list of functions.
    
    Guid guidOut = Guid.NewGuid();
    
    // Without a session object the fresh GUID is still returned, so a caller cannot tell that
    // nothing was registered.
    if(_session != null)
    {
        _session.StartOfSession(reason, guidOut);
    }
    return guidOut;
}

public virtual Guid AddSession (SessionReasons reason)
{
    //new uuid is allocated in any case
    //this function is general purpose and a natula guess is
    //to make sure that each call of this function creates a new entry in the list of functions.
    
    Guid guidOut = Guid.NewGuid();
    
    if(_session != null)
    {
        // As in StartOfSession, nothing is recorded without a session object, but the GUID is
        // returned anyway.
        _session.AddSession(reason, guidOut);
    }
    return guidOut;
}

/*
 * In case of canceling an active function, with taking no action execution of the function is reset.
 * Atherwise the function is removed from the list (set in the list as "Completed")
 */

public virtual void EndOfSession (Guid guid)
{
    // The reason is looked up after the session has ended; for a SendMpToNC session the machine
    // parameter reload is then requested through AsyncChangeMachParams.
    if(_session == null)
    {
        return;
    }
    
    _session.EndOfSession(guid);                
    if(_session.GetReason(guid) == SessionReasons.SendMpToNC)
    {
        this.AsyncChangeMachParams();
    }
}

public virtual void UpdateSessionState(Guid guid, uint endState, uint curState)
{
    // Passes the progress values to the session; nothing happens without a session object.
    if(_session != null)
    {
        _session.UpdateSessionState(guid, endState, curState);
    }
}

protected virtual void ResetSession()
{
    if(_session != null)
    {
        _session.Reset();
    }
}
#endregion    
#region server state handling member functions and so forth    

    public ServerStates ServerState
    {
        get
        {
            return _serverState;
        }
    }
    
    /// <summary>
    /// Stores the state and raises ChangeServerState only on a real change; subscriber exceptions
    /// are logged.
    /// </summary>
    protected virtual void InternalChangeServerState(ServerStates newState)
    {
        if(_serverState == newState)
        {
            return;
        }
        
        _serverState = newState;
        try

        {
            if(ChangeServerState != null)
            {
                ChangeServerState(this, new ChangeServerStateArgs(_serverState));
            }
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    
    /// <summary>
    /// Keeps no state of its own and does not filter repeats.
    /// </summary>
    protected virtual void InternalChangeConnectState(ConnectStates newState)
    {
        try
        {
            if(ChangeConnectState != null)
            {
                ChangeConnectState(this, new ChangeConnectStateArgs(newState));
            }
        }
        catch(Exception ex)
        {
            Logger.LogException(ex);
        }
    }
    
    /// <summary>
    /// Without a client the server counts as Disconnected.
    /// </summary>
    public ConnectStates ConnectState
    {
        get
        {
            if (NcClient != null)
            {
                return NcClient.ConnectState;
            }
            return ConnectStates.Disconnected;
        }
    }

    public int MajorNcVersion
    {
        get{return _majorNcVersion;}
    }
    
    public int MinorNcVersion
    {
        get{return _minorNcVersion;}
    }
#endregion
        


    
    
    /// <summary>
    /// Returns the reason last stored by OnChangeMotionBlock.
    /// </summary>
    public virtual PlcMotionBlockReason GetMotionBlockState()
{
        return _motion_block_state;
    }
    
    public string TargetName
    {
        get
        {
            return _targetName;
        }
        set
        {
            _targetName = value;
        }
    }
    
    
    public AbstractChanList ChanList
    {
        get
        {
            return _chanList;
        }
    }
    
    /// <summary>
    /// Returns null, not an empty list, when there are no channels or when an exception occurs.
    /// Channel numbers are 1-based, so channel 1 is looked up at Channels[0]. A channel is included
    /// only when its parameter entry exists and Enabled is true.
    /// </summary>
    public List<AbstractChannel> EnabledChannelsList
    {
        get
        {
            try
            {
                List<AbstractChannel> ret = new List<AbstractChannel>();
                
                if(ChanList == null || ChanList.GetCount() <= 0)
                {
                    return null;
                }
                
                foreach(AbstractChannel chan in ChanList)
                {
                    if(MachParams.DataHolder.Channels[chan.Number-1] != null &&
                    MachParams.DataHolder.Channels[chan.Number-1].Enabled == true)
                    {
                        ret.Add(chan);
                    }
                }
            
                
                return ret;
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                return null;
            }
        }
    }
    
    public AbstractDrivesList DrivesList
    {
        get
        {
            return _drivesList;
        }
    }

    public AbstractAxesList AxesList
    {
        get
        {
            return _axesList;
        }
    }
 
    public AbstractFileManager FileManager
    {
        get
        {
            return _fileManager;
        }
        // A null value is ignored. Otherwise DestroyData runs on the current manager before the
        // new one is stored, and the new one is not initialized here.
        set
        {
            if(value == null)
            {
                return;
            }		    
            if(_fileManager != null)
            {
                _fileManager.DestroyData();
                _fileManager = null;
            }
            _fileManager = value;
        }
    }
 
    public AbstractHandlerEWI EwiHandler
    {
        get
        {
            return _ewiHandler;
        }
    }
 
    /// <summary>
    /// Raises a critical message of kind Set, not Pulse, on channel 0 with no extra data; nothing
    /// happens until InitMembers has created the EWI handler.
    /// </summary>
    public virtual void FireCriticalError (int ewi_number, string add_text)
{
        if(_ewiHandler != null)
        {
            _ewiHandler.OnEwiMessage ( EwiTypes.CriticalError,
                EwiKinds.Set,
                0,
                (int)ewi_number,
                add_text,
                DateTime.Now,
                0,
                EwiExDataKind.Null,
                null,
                0);
        }
    }
 
    /// <summary>
    /// Same as the other overload, but with a channel and message data given by the caller.
    /// </summary>
    public void FireCriticalError (int ewi_number, int chan_num, int msg_data, string add_text)
    {
        if(_ewiHandler != null)
        {
            _ewiHandler.OnEwiMessage ( EwiTypes.CriticalError,
                                         EwiKinds.Set,
                                         chan_num,
                                         (int)ewi_number,
                                         add_text,
                                         DateTime.Now,
                                         msg_data,
                                         EwiExDataKind.Null,
                                         null,
                                         0);
        }
    }
    /// <summary>
    /// Raised through ReceiveXdata, InternalChangeXdata and FireChangeXdata, in that order.
    /// Overriding InternalChangeXdata lets a derived class act on the data before raising the
    /// event, or instead of raising it.
    /// </summary>
    public event OnChangeXdata ChangeXdata;								
    protected void ReceiveXdata(object sender, ChangeXdataEventArgs args)
    {
        InternalChangeXdata(args);
    }	
            
    protected virtual void InternalChangeXdata(ChangeXdataEventArgs args)
    {
        FireChangeXdata(args);
    }	
        
        
    protected virtual void FireChangeXdata(ChangeXdataEventArgs args)
    {
        if(ChangeXdata != null)
        {
            ChangeXdata(this, args);
        }	
    }							
        

    public IoConfigHandler IoConfigHandler
    {
        get{return _IoConfigHandler;}
    }
    
    #region sercos protocol support
    /*
     * Subroutines for accessing Sercos via driver
     * */
    private ErrorCodes SercansPrepareRequest(ref NcDriverSercansData sercansData, InterruptHandlerType type)
    {
        // Requires a connected client and an existing SERCOS driver wrapper. It asks the driver
        // for the mapped address of the given Sercos type and fails when that address is zero. It
        // then resets the request so that it holds only the address and the type, and callers set
        // the command and payload afterwards. Types other than Sercos2 and Sercos3 fail.
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if((ErrorCodes)NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }
        
        sercansData.Reset();
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                sercansData.Command = SercansCommands.Get_Sercans_2;
                sercansData.SercansType = InterruptHandlerType.Sercos2;                
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                sercansData.Command = SercansCommands.Get_Sercans_3;
                sercansData.SercansType = InterruptHandlerType.Sercos3;                
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        if((ErrorCodes)NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }
        
        if(sercansData.MappedAddress == 0ul)
        {
            return ErrorCodes.GenericError;
        }
        
        UInt64 mappedAddress = sercansData.MappedAddress;
        
        // Reset clears the Get_Sercans command and any reply fields; the address and type are then
        // put back.
        sercansData.Reset();
        sercansData.MappedAddress = mappedAddress;
        sercansData.SercansType = type;
        
        return ErrorCodes.NoError;                    
    }

    /// <summary>
    /// Sends a command without payload on a prepared request and returns the driver's code
    /// unchanged.
    /// </summary>
    public ErrorCodes SercansHandleCommand(InterruptHandlerType type, SercansCommands command)
    {
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        sercansData.Command = command;

        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        return ec;                    

    }
    
    /// <summary>
    /// A null or empty payload falls back to a plain command; a payload longer than MaxDataSize
    /// fails before any driver call.
    /// </summary>
    public ErrorCodes SercansHandleWriteDataCommand(InterruptHandlerType type, SercansCommands command, byte[] data)
    {
        if(data == null || data.Length == 0)
        {
            return SercansHandleCommand(type, command);
        }
        
        if(data.Length > (int)NcDriverSercansData.MaxDataSize)
        {
            return ErrorCodes.GenericError;
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        sercansData.Command = command;
        ec = sercansData.WriteData(data, 0, data.Length);

        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        return ErrorCodes.NoError;                        
    }
    
    /// <summary>
    /// Always hands back a new request object, even on failure; after a success it holds the
    /// driver's reply.
    /// </summary>
    public ErrorCodes SercansHandleReadDataCommand(InterruptHandlerType type, SercansCommands command, out NcDriverSercansData sercansData)
    {
        sercansData = new NcDriverSercansData();
        
        ErrorCodes ec = ErrorCodes.NoError;
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        sercansData.Command = command;        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        return ErrorCodes.NoError;                        
    }
    
    /// <summary>
    /// Succeeds only when the reply Size is exactly 2. The value is decoded with BitConverter, so
    /// in host byte order.
    /// </summary>
    public ErrorCodes SercansHandleReadDataCommand_2Byte(InterruptHandlerType type, SercansCommands command, out UInt16 data)
    {
        data = 0;
        
        NcDriverSercansData sercansData = null;
        
        if(SercansHandleReadDataCommand(type, command, out sercansData) != ErrorCodes.NoError
            || sercansData.Size != 2)
        {
            return ErrorCodes.GenericError;
        }
        
        data = BitConverter.ToUInt16(sercansData.Data, 0);
        
        return ErrorCodes.NoError;                        
    }
    
    /// <summary>
    /// Same as the 2-byte form, but needs a reply of exactly 4 bytes.
    /// </summary>
    public ErrorCodes SercansHandleReadDataCommand_4Byte(InterruptHandlerType type, SercansCommands command, out UInt32 data)
    {
        data = 0;
        
        NcDriverSercansData sercansData = null;
        
        if(SercansHandleReadDataCommand(type, command, out sercansData) != ErrorCodes.NoError
            || sercansData.Size != 4)
        {
            return ErrorCodes.GenericError;
        }
        
        data = BitConverter.ToUInt32(sercansData.Data, 0);
        
        return ErrorCodes.NoError;                        
    }
    
/*
  * Прочитать данные из области памяти общей для ПЛК NC и мастер-драйвера
  * На входе НЦ. В оос два буфера 4кб и в каждом буфере 18 стандартных телеграмм по 188 байт. 
*/ 
    private ErrorCodes SercansReadData(ref NcDriverSercansData sercansData, UInt32 offset, UInt32 count, out byte[] data)
    {
        // Reads count bytes at the mapped address plus offset through the driver's memory map; a
        // count above NcDriverMemMapData.MaxDataSize or a zero address fails. For example, offset
        // 188 reads from MappedAddress + 188.
        data = null;
        if(sercansData == null || sercansData.MappedAddress == 0ul || NcFunctions == null || 
        count > NcDriverMemMapData.MaxDataSize)
        {
            return ErrorCodes.GenericError;
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverMemMapData memMapData = new NcDriverMemMapData();
        memMapData.InitForRead(sercansData.MappedAddress + offset, count);
        
        ec = NcFunctions.DriverMemMapRead(NcDriverType.SERCOS, ref memMapData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        data = memMapData.Data;
        
        return ErrorCodes.NoError; 
    }
    
/*
  * Записать данные в область памяти общей для ПЛК NC и мастер-драйвера
  * На входе НЦ. В оос два буфера 4кб и в каждом буфере 18 стандартных телеграмм по 188 байт. 
*/ 
    private ErrorCodes SercansWriteData(ref NcDriverSercansData sercansData, UInt32 offset, UInt32 count, byte[] data)
    {
        // The data must hold at least count bytes, and count must not exceed MaxDataSize. The
        // whole array is handed to InitForWrite, at the mapped address plus offset.
        if(sercansData == null || data == null || data.Length == 0 || data.Length < (int)count ||
        sercansData.MappedAddress == 0ul || NcFunctions == null || 
        count > NcDriverMemMapData.MaxDataSize)
        {
            return ErrorCodes.GenericError;
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverMemMapData memMapData = new NcDriverMemMapData();
        memMapData.InitForWrite(sercansData.MappedAddress + offset, data);
        
        ec = NcFunctions.DriverMemMapWrite(NcDriverType.SERCOS, ref memMapData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        return ErrorCodes.NoError; 
    }
    
    public ErrorCodes Sercans_SysChan_ClearError(InterruptHandlerType type)
    {
        return SercansHandleCommand(type, SercansCommands.SysChan_ClearError);
    }

    /// <summary>
    /// Phases 0 to 4 give inProgress false; any value above 4, such as 5, sets it to true. On a
    /// read error the outputs stay 0 and false.
    /// </summary>
    public ErrorCodes Sercans_SysChan_GetPhase (InterruptHandlerType type, out UInt16 phase, out bool inProgress)
    {
        inProgress = false;
        phase = 0;
        ErrorCodes ec = SercansHandleReadDataCommand_2Byte(type, SercansCommands.SysChan_GetPhase, out phase);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        if(phase > 4)
        {
            inProgress = true;
        }
        
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// The phase is sent as two bytes from BitConverter, in host byte order; the same holds for the
    /// other UInt16 and UInt32 setters below.
    /// </summary>
    public ErrorCodes Sercans_SysChan_SetPhase(InterruptHandlerType type, UInt16 phase)
    {
        return SercansHandleWriteDataCommand(type, SercansCommands.SysChan_SetPhase, BitConverter.GetBytes(phase));
    }

    public ErrorCodes Sercans_SysChan_StoreParams(InterruptHandlerType type)
    {
        return SercansHandleCommand(type, SercansCommands.SysChan_StoreParams);
    }   

    public ErrorCodes Sercans_SysChan_ClearAllErrors(InterruptHandlerType type)
    {
        return SercansHandleCommand(type, SercansCommands.SysChan_ClearAllErrors);
    }
    
    public ErrorCodes Sercans_SysChan_SetNcLifecounter (InterruptHandlerType type, UInt16 counter)
    {
        return SercansHandleWriteDataCommand(type, SercansCommands.SysChan_SetNcLifecounter, BitConverter.GetBytes(counter));
    }

    public ErrorCodes Sercans_SysChan_SetPciIntAckReg(InterruptHandlerType type, UInt32 regval)
    {
        return SercansHandleWriteDataCommand(type, SercansCommands.SysChan_SetPciIntAckReg, BitConverter.GetBytes(regval));
    }
    
    public ErrorCodes Sercans_SysChan_SetLifecounterDiff (InterruptHandlerType type, UInt16 counter)
    {
        return SercansHandleWriteDataCommand(type, SercansCommands.SysChan_SetLifecounterDiff, BitConverter.GetBytes(counter));
    }

    public ErrorCodes Sercans_SysChan_GetSyncErrorCounter(InterruptHandlerType type, out UInt32 counter)
    {
        return SercansHandleReadDataCommand_4Byte(type, SercansCommands.SysChan_GetSyncErrorCounter, out counter);
    }

    public ErrorCodes Sercans_SysChan_GetSysTime (InterruptHandlerType type, out UInt32 time)
    {
        return SercansHandleReadDataCommand_4Byte(type, SercansCommands.SysChan_GetSysTime, out time);
    }
    
    public ErrorCodes Sercans_SysChan_GetMaxPciIntReactTime (InterruptHandlerType type, out UInt16 time)
    {
        return SercansHandleReadDataCommand_2Byte(type, SercansCommands.SysChan_GetMaxPciIntReactTime, out time);
    }
    
    public ErrorCodes Sercans_SysChan_GetPciErrCounter (InterruptHandlerType type, out UInt16 counter)
    {
        return SercansHandleReadDataCommand_2Byte(type, SercansCommands.SysChan_GetPciErrCounter, out counter);
    }
    
    public ErrorCodes Sercans_SysChan_GetSercansLifecounter(InterruptHandlerType type, out UInt16 counter)
    {
        return SercansHandleReadDataCommand_2Byte(type, SercansCommands.SysChan_GetSercansLifecounter, out counter);
    }
    
    public ErrorCodes Sercans_SysChan_GetPciIntCause (InterruptHandlerType type, out UInt16 cause)
    {
        return SercansHandleReadDataCommand_2Byte(type, SercansCommands.SysChan_GetPciIntCause, out cause);
    }
    
    public ErrorCodes Sercans_SysChan_GetOpHoursCounter (InterruptHandlerType type, out UInt32 hours)
    {
        return SercansHandleReadDataCommand_4Byte(type, SercansCommands.SysChan_GetOpHoursCounter, out hours);
    }
    
    public ErrorCodes Sercans_SysChan_GetRingNumber(InterruptHandlerType type, out UInt16 ringNumber)
    {
        return SercansHandleReadDataCommand_2Byte(type, SercansCommands.SysChan_GetRingNumber, out ringNumber);
    }
    public ErrorCodes Sercans_SysChan_GetSysErrNumber (InterruptHandlerType type, out UInt16 errNumber)
    {
        return SercansHandleReadDataCommand_2Byte(type, SercansCommands.SysChan_GetSysErrNumber, out errNumber);
    }      

    /// <summary>
    /// Takes the bytes up to the first zero as ASCII text. With a leading zero or no data, the
    /// message stays empty and NoError is returned.
    /// </summary>
    public ErrorCodes Sercans_SysChan_GetSercansDiagMsg(InterruptHandlerType type, out string msg)
    {
        msg = "";
        NcDriverSercansData sercansData = null;
        ErrorCodes ec = SercansHandleReadDataCommand(type, SercansCommands.SysChan_GetSercansDiagMsg, out sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        if(sercansData.Data != null)
        {
            int len = 0;
            for(int i = 0; i < sercansData.Data.Length; i++)
            {
                if(sercansData.Data[i] == 0)
                {
                    break;
                }
                len++;
            }
            if(len > 0)
            {
                msg = Encoding.ASCII.GetString(sercansData.Data, 0, len);
            }
        }
        
        return ErrorCodes.NoError;            
    }

    /// <summary>
    /// Unlike SercansPrepareRequest, this needs no connected state and no driver wrapper check, and
    /// for other types the request is sent as Reset left it. A zero address is returned with
    /// NoError.
    /// </summary>
    public ErrorCodes Sercans_GetSercansMappedAddress (InterruptHandlerType type, out UInt64 address)
    {
        address = 0;
        if(NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        NcDriverSercansData sercansData = new NcDriverSercansData();
        sercansData.Reset();
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                sercansData.Command = SercansCommands.Get_Sercans_2;
                sercansData.SercansType = InterruptHandlerType.Sercos2;                
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                sercansData.Command = SercansCommands.Get_Sercans_3;
                sercansData.SercansType = InterruptHandlerType.Sercos3;                
                break;
            }
        }
        ErrorCodes ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec !=  ErrorCodes.NoError)
        {
            return ec;
        }
        
        address = sercansData.MappedAddress;
        
        return ErrorCodes.NoError;            
    }
    
    /// <summary>
    /// Builds the number by addition: paramNum in the low bits, 0x8000 for P, 0x10000 for A,
    /// 0x40000 for Y and nothing for any other type, then paramSet shifted left by 12 and driveNum
    /// by 24. Example: P, set 1, number 100, drive 2 gives 100 + 0x8000 + 0x1000 + 0x2000000 =
    /// 0x02009064.
    /// </summary>
    public UInt32 Sercans_GetEIDN2(SERCOS_PARAM_TYPE type, byte paramSet, UInt16 paramNum, byte driveNum)
    {
        UInt32 eidn = 0;
        eidn += paramNum;
        
        switch(type)
        {
            case SERCOS_PARAM_TYPE.P:
            {
                eidn += (UInt32)0x8000;
                break;
            }
            case SERCOS_PARAM_TYPE.A:
            {
                eidn += (UInt32)0x10000;
                break;
            }
            case SERCOS_PARAM_TYPE.Y:
            {
                eidn += (UInt32)0x40000;
                break;
            }
        }

        eidn += ((UInt32)driveNum << 24);
        eidn += ((UInt32)paramSet << 12);
        
        return eidn;
    }
    
    /// <summary>
    /// Has the driver compute a Sercos2 EIDN instead. A 6-byte payload carries type, set, paramNum
    /// and driveNum, the last two as two bytes each in host order, and the EIDN from the reply is
    /// returned.
    /// </summary>
    public ErrorCodes Sercans_DriverGetEIDN2(SERCOS_PARAM_TYPE type, byte paramSet, UInt16 paramNum, UInt16 driveNum, out UInt32 eidn)
    {
        eidn = 0;
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if((ErrorCodes)NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        sercansData.Reset();
        sercansData.Command = SercansCommands.GetEIDN;
        sercansData.SercansType = InterruptHandlerType.Sercos2;
        
        byte[] bout = new byte[6];
        bout[0] = (byte)type;
        bout[1] = paramSet;
        Array.Copy(BitConverter.GetBytes(paramNum), 0, bout, 2, 2);
        Array.Copy(BitConverter.GetBytes(driveNum), 0, bout, 4, 2);
        
        ec = sercansData.WriteData(bout, 0, (UInt32)bout.Length);
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        eidn = sercansData.EIDN;
        
        return ErrorCodes.NoError;            
    }
    
    /// <summary>
    /// Only P adds 0x8000; paramSet goes to bit 12, structElement to bit 16 and structInstance to
    /// bit 24. Example: P, set 0, number 1620, instance 0, element 19 gives 1620 + 0x8000 +
    /// 0x130000 = 0x00138654.
    /// </summary>
    public UInt32 Sercans_GetEIDN3(SERCOS_PARAM_TYPE type, byte paramSet, UInt16 paramNum, byte structInstance, byte structElement)
    {
        UInt32 eidn = 0;
        eidn += paramNum;
        
        if(type == SERCOS_PARAM_TYPE.P)
        {
            eidn += (UInt32)0x8000;
        }

        eidn += ((UInt32)paramSet << 12);
        eidn += ((UInt32)structElement << 16);
        eidn += ((UInt32)structInstance << 24);
            
        
        return eidn;
    }
    
    /// <summary>
    /// Sercos3 counterpart of Sercans_DriverGetEIDN2: bytes 4 and 5 carry the struct instance and
    /// element instead of a drive number.
    /// </summary>
    public ErrorCodes Sercans_DriverGetEIDN3(SERCOS_PARAM_TYPE type, byte paramSet, UInt16 paramNum, byte structInstance, byte structElement, out UInt32 eidn)
    {
        eidn = 0;
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if((ErrorCodes)NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        sercansData.Reset();
        sercansData.Command = SercansCommands.GetEIDN;
        sercansData.SercansType = InterruptHandlerType.Sercos3;
        
        byte[] bout = new byte[6];
        bout[0] = (byte)type;
        bout[1] = paramSet;
        Array.Copy(BitConverter.GetBytes(paramNum), 0, bout, 2, 2);
        bout[4] = structInstance;
        bout[5] = structElement;
        
        ec = sercansData.WriteData(bout, 0, (UInt32)bout.Length);
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        eidn = sercansData.EIDN;
        
        return ErrorCodes.NoError;            
    }

    /// <summary>
    /// The limits depend on the type: Sercos2 allows index up to 255 and offset plus count up to
    /// 72, Sercos3 index up to 1023 and up to 128. Example: Sercos2 with offset 70 and count 4
    /// gives 74 and fails.
    /// </summary>
    public ErrorCodes Sercans_ReadCycleData(InterruptHandlerType type, UInt16 index, UInt32 offset, byte count, out byte[] data)
    {
        data = null;
        UInt16 maxOffset = 0;
        UInt16 maxIndex = 0;
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                maxOffset =72;
                maxIndex = 255;
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                maxOffset = 128;
                maxIndex = 1023;
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        if(index > maxIndex)
        {
            return ErrorCodes.GenericError;
        }

        
        if(offset + count > maxOffset)
        {
            return ErrorCodes.GenericError;
        }
        
        if(count > maxOffset)
        {
            count = (byte)maxOffset;
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        sercansData.Command = SercansCommands.GetCycleData;
        sercansData.Offset = offset;
        sercansData.EIDN = index;
        data = new byte[count];
        // A zero-filled buffer of count bytes is written as the request payload. After the driver
        // call, the reply is read back into the same array that is returned to the caller.
        ec = sercansData.WriteData(data, 0, count);

        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        ec = sercansData.ReadData(data, count);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        return ErrorCodes.NoError;        
        
    }

    /// <summary>
    /// Same limits as Sercans_ReadCycleData, with count taken from data.Length: a Sercos3 write of
    /// 10 bytes at offset 120 reaches 130 and fails.
    /// </summary>
    public ErrorCodes Sercans_WriteCycleData(InterruptHandlerType type, UInt16 index, UInt32 offset, byte[] data)
    {
        if(data == null || data.Length == 0)
        {
            return ErrorCodes.GenericError;
        }

        UInt16 maxOffset = 0;
        UInt16 maxIndex = 0;
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                maxOffset =72;
                maxIndex = 255;
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                maxOffset = 128;
                maxIndex = 1023;
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        if(index > maxIndex)
        {
            return ErrorCodes.GenericError;
        }

        UInt32 count = (UInt32)data.Length;
        
        if(offset + count > maxOffset)
        {
            return ErrorCodes.GenericError;
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        sercansData.Command = SercansCommands.SetCycleData;
        sercansData.Offset = offset;
        sercansData.EIDN = index;
        
        ec = sercansData.WriteData(data, 0, (UInt32)data.Length);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        return ErrorCodes.NoError;        
        
    }

//HMI
    public ErrorCodes Sercans_HmiGetContainer(InterruptHandlerType type, UInt32 offset, UInt16 count, out byte[] data)
    {
        // The whole range must fit in 16 bits, so offset plus count may be at most 65535. The read
        // is split into requests of at most MaxDataSize bytes, each with its Offset advanced: for
        // count = 2 * MaxDataSize + 10, three requests read MaxDataSize, MaxDataSize and 10 bytes.
        // A count of 0 returns an empty array after the prepare step.
        data = null;
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if((ErrorCodes)NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }

        if(offset + count > UInt16.MaxValue)
        {
            return ErrorCodes.GenericError;
        }
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            case InterruptHandlerType.Sercos3:
            {
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        data = new byte[count];

        int len = count;
        UInt32 dataOffs = 0;
        UInt32 offs = 0;
        UInt32 len_tmp = count;
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        sercansData.Command = SercansCommands.Hmi_GetContainer;
        
        // One scratch buffer is reused for every chunk, and only len_tmp bytes of it are copied
        // into data each time.
        byte[] dt = new byte[NcDriverSercansData.MaxDataSize];

        offs = offset;
        while(len > 0)
        {
            if(len_tmp > (UInt32)NcDriverSercansData.MaxDataSize)
            {
                len_tmp = (UInt32)NcDriverSercansData.MaxDataSize;
            }
            if(len_tmp == 0)
            {
                break;
            }
            
            sercansData.Offset = offs;
            ec = sercansData.WriteData(dt, 0, len_tmp);
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
            
            ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
            
            ec = sercansData.ReadData(dt, len_tmp);
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }

            Array.Copy(dt, 0, data, (int)dataOffs, (int)len_tmp);
            offs += len_tmp;
            dataOffs += len_tmp;
            len -= (int)len_tmp;
            if(len <= 0)
            {
                break;
            }
            len_tmp = (UInt32)len;
        }
        
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Same chunking as Sercans_HmiGetContainer, but writing slices of data that start at dataOffs;
    /// offset plus the data length must stay within 65535.
    /// </summary>
    public ErrorCodes Sercans_HmiSetContainer(InterruptHandlerType type, UInt32 offset, byte[] data)
    {
        if(data == null || data.Length == 0)
        {
            return ErrorCodes.GenericError;
        }
        
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if(NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }
        
        UInt32 count = (UInt32)data.Length;
        
        if(offset + count > UInt16.MaxValue)
        {
            return ErrorCodes.GenericError;
        }
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            case InterruptHandlerType.Sercos3:
            {
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        int len = (int)count;
        UInt32 dataOffs = 0;
        UInt32 offs = 0;
        UInt32 len_tmp = count;
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        sercansData.Command = SercansCommands.Hmi_SetContainer;
        
        offs = offset;
        while(len > 0)
        {
            if(len_tmp > (UInt32)NcDriverSercansData.MaxDataSize)
            {
                len_tmp = (UInt32)NcDriverSercansData.MaxDataSize;
            }
            if(len_tmp == 0)
            {
                break;
            }
            
            sercansData.Offset = offs;
            ec = sercansData.WriteData(data, dataOffs, len_tmp);
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
            
            ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
            
            offs += len_tmp;
            dataOffs += len_tmp;
            len -= (int)len_tmp;
            if(len <= 0)
            {
                break;
            }
            len_tmp = (UInt32)len;
        }
        
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Sercos2 command for the given EIDN and command type; no device address is sent.
    /// </summary>
    public ErrorCodes Sercans_Hmi_SendCommand2(UInt32 eidn, SERCANS_COMMAND_TYPE commandType)
    {
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, InterruptHandlerType.Sercos2);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        sercansData.EIDN = eidn;
        sercansData.SercansCommandType = commandType;
        sercansData.Command = SercansCommands.Hmi_SendCommand;
        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        return ErrorCodes.NoError;
    }    
    
    /// <summary>
    /// Sercos3 form: the device address travels in the request's Offset field.
    /// </summary>
    public ErrorCodes Sercans_Hmi_SendCommand3(UInt32 eidn, UInt16 devAddress, SERCANS_COMMAND_TYPE commandType)
    {
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, InterruptHandlerType.Sercos3);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        sercansData.EIDN = eidn;
        sercansData.SercansCommandType = commandType;
        sercansData.Command = SercansCommands.Hmi_SendCommand;
        sercansData.Offset = devAddress;
        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        return ErrorCodes.NoError;
    }    

    /// <summary>
    /// Serializes the service record with WriteToBuffer and sends it as Hmi_Read. It then reads the
    /// reply into the same buffer and deserializes it back into data, so the caller's record ends
    /// up holding the driver's answer.
    /// </summary>
    public ErrorCodes Sercans_HmiReadRequest(InterruptHandlerType type, ref HMI_SERVICE_CHN data)
    {
        if(data == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if(NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            case InterruptHandlerType.Sercos3:
            {
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        int offset = 0;
        byte[] dt = new byte[data.GetSizeInBytes()];
        
        ec = data.WriteToBuffer(dt, ref offset);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        sercansData.Command = SercansCommands.Hmi_Read;
        sercansData.WriteData(dt, 0, dt.Length);
        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        ec = sercansData.ReadData(dt, dt.Length);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        offset = 0;
        ec = data.ReadFromBuffer(dt, ref offset);
        
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        return ErrorCodes.NoError;
    }

    /// <summary>
    /// Same round trip as Sercans_HmiReadRequest but with Hmi_Write; the reply is also read back
    /// into data.
    /// </summary>
    public ErrorCodes Sercans_HmiWriteRequest(InterruptHandlerType type, ref HMI_SERVICE_CHN data)
    {
        if(data == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if(NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            case InterruptHandlerType.Sercos3:
            {
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }

        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        ec = SercansPrepareRequest(ref sercansData, type);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        int offset = 0;
        byte[] dt = new byte[data.GetSizeInBytes()];
        
        ec = data.WriteToBuffer(dt, ref offset);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        sercansData.Command = SercansCommands.Hmi_Write;
        sercansData.WriteData(dt, 0, dt.Length);        
        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        ec = sercansData.ReadData(dt, dt.Length);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        offset = 0;
        ec = data.ReadFromBuffer(dt, ref offset);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        return ErrorCodes.NoError;
    }
    
    /// <summary>
    /// Sercos2 needs deviceAddress to be at most 255, because it becomes the drive byte of the
    /// EIDN. Sercos3 does not use it for the EIDN and uses the struct instance and element instead.
    /// The control word has bit 0 set, bit 3 for a list and the DBE value in bits 8 to 15, so a
    /// list read with a DBE value of 2 gives 1 + 8 + 512 = 521.
    /// </summary>
    public ErrorCodes Sercans_Hmi_Read(InterruptHandlerType type, SERCOS_DBE_TYPE dbe, SERCOS_PARAM_TYPE paramType, byte paramSet, 
    UInt16 paramNum, byte structInstance, byte structElement, UInt16 deviceAddress, ref HMI_SERVICE_CHN data, bool isList)
    {
        if(data == null)
        {
            return ErrorCodes.GenericError;
        }

        //calculate EIDN
        UInt32 eidn = 0;
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                if(deviceAddress > 255)
                {
                    return ErrorCodes.GenericError;
                }
                eidn = Sercans_GetEIDN2(paramType, paramSet, paramNum, (byte)deviceAddress);
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                eidn = Sercans_GetEIDN3(paramType, paramSet, paramNum, structInstance, structElement);
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        //calculate controlWord param
        UInt16 controlWord = 0;
        controlWord += (UInt16)1;
        
        //list needed
        if(isList)
        {
            controlWord += ((UInt16)1 << 3);
        }
        
        //set DBE value
        controlWord += (UInt16)((byte)dbe << 8);
        
        // The address, EIDN, status and control word are overwritten, and Data is zeroed, before
        // the request; the reply then refills the record.
        data.DevAddr = deviceAddress;
        data.Data.u64 = 0;
        data.EIDN = eidn;
        data.StatusWord = 0;
        data.ControlWord = controlWord;
        
        return Sercans_HmiReadRequest(type, ref data);
    }
    
    /// <summary>
    /// Write counterpart of Sercans_Hmi_Read, with bit 1 instead of bit 0 in the control word. A
    /// non-empty listData is placed in the container first: ActLen at offsets 0 and 2, and the list
    /// bytes from offset 4. The limit of 65531 bytes keeps 4 + 65531 = 65535 within the container's
    /// 16-bit range. Without list data, ActLen stays as the caller set it.
    /// </summary>
    public ErrorCodes Sercans_Hmi_Write(InterruptHandlerType type, SERCOS_DBE_TYPE dbe, SERCOS_PARAM_TYPE paramType, byte paramSet, 
    UInt16 paramNum, byte structInstance, byte structElement, UInt16 deviceAddress, ref HMI_SERVICE_CHN data, byte[] listData)
    {
        if(data == null)
        {
            return ErrorCodes.GenericError;
        }

        ErrorCodes ec = ErrorCodes.NoError;
        
        //calculate EIDN
        UInt32 eidn = 0;
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                if(deviceAddress > 255)
                {
                    return ErrorCodes.GenericError;
                }
                eidn = Sercans_GetEIDN2(paramType, paramSet, paramNum, (byte)deviceAddress);
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                eidn = Sercans_GetEIDN3(paramType, paramSet, paramNum, structInstance, structElement);
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        //is list?
        bool isList = false;
        if(listData != null && listData.Length > 0)
        {
            isList = true;
        }
        
        if(isList == true)
        {
            if(listData.Length > 65531)
            {
                return ErrorCodes.GenericError;
            }
            data.ActLen = (UInt16)listData.Length;

        }
        
        //calculate controlWord param
        UInt16 controlWord = 0;
        controlWord += ((UInt16)1 << 1);
        
        //list needed
        if(isList)
        {
            controlWord += ((UInt16)1 << 3);
        }
        
        //set DBE value
        controlWord += (UInt16)((byte)dbe << 8);
        
        data.DevAddr = deviceAddress;
        data.EIDN = eidn;
        data.StatusWord = 0;
        data.ControlWord = controlWord;
        
        if(isList)
        {
            ec = Sercans_HmiSetContainer(type, 0, BitConverter.GetBytes((UInt16)data.ActLen));
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
            ec = Sercans_HmiSetContainer(type, 2, BitConverter.GetBytes((UInt16)data.ActLen));
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
            ec = Sercans_HmiSetContainer(type, 4, listData);
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
        }
        return Sercans_HmiWriteRequest(type, ref data);
    }

    /// <summary>
    /// Reads the attribute block (DBE_ATTR) into a fresh service record and copies only its
    /// Attribute into the caller's object.
    /// </summary>
    public ErrorCodes Sercans_Hmi_GetAttribute(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, 
    UInt16 paramNum, byte structInstance, byte structElement, UInt16 deviceAddress, ref SERCOS_ATTRIBUTE attribute)
    {
        if(attribute == null)
        {
            return ErrorCodes.GenericError;
        }

        HMI_SERVICE_CHN service = new HMI_SERVICE_CHN();
        
        ErrorCodes ec = Sercans_Hmi_Read(type, SERCOS_DBE_TYPE.DBE_ATTR, paramType, paramSet,
            paramNum, structInstance, structElement, deviceAddress, ref service, false);
            
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        attribute.Attribute = service.Attribute;        
        
        return ErrorCodes.NoError;        
    }
    
    /// <summary>
    /// Always returns a fresh, reset record, even when the read fails.
    /// </summary>
    public ErrorCodes Sercans_Hmi_ReadSimpleValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, 
    UInt16 paramNum, byte structInstance, byte structElement, UInt16 deviceAddress, out HMI_SERVICE_CHN data)
    {
        data = new HMI_SERVICE_CHN();
        data.Reset();
        return Sercans_Hmi_Read(type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet,
            paramNum, structInstance, structElement, deviceAddress, ref data, false);
    }
    
    /// <summary>
    /// Single-value write with no list, so the caller must set ActLen and Data in the record first.
    /// </summary>
    public ErrorCodes Sercans_Hmi_WriteSimpleValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, 
    UInt16 paramNum, byte structInstance, byte structElement, UInt16 deviceAddress, HMI_SERVICE_CHN data)
    {
        return Sercans_Hmi_Write(type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet,
            paramNum, structInstance, structElement, deviceAddress, ref data, null);
    }
    
    /// <summary>
    /// Makes two reads on the same record: the attribute first, then the data with the requested
    /// list flag. For a list, the bytes come from container offset 4 with ActLen as the length, the
    /// layout Sercans_Hmi_Write uses. Otherwise a variable-length attribute fails, and ItemSize
    /// bytes are copied out of data.Data. readedData stays null when ActLen or ItemSize is 0.
    /// </summary>
    public ErrorCodes Sercans_Hmi_ReadValue(InterruptHandlerType type, SERCOS_PARAM_TYPE paramType, byte paramSet, 
    UInt16 paramNum, byte structInstance, byte structElement, 
    UInt16 deviceAddress, bool isList, out HMI_SERVICE_CHN data, out byte[] readedData)
    {
        readedData = null;
        data = new HMI_SERVICE_CHN();
        data.Reset();
        
        ErrorCodes ec = ErrorCodes.NoError;
        // attr starts from the reset record's attribute and is replaced once the attribute read
        // succeeds.
        SERCOS_ATTRIBUTE attr = new SERCOS_ATTRIBUTE(data.Attribute);
        
        ec = Sercans_Hmi_Read(type, SERCOS_DBE_TYPE.DBE_ATTR, paramType, paramSet,
            paramNum, structInstance, structElement, deviceAddress, ref data, false);
            
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        attr.Attribute = data.Attribute;
        
        ec = Sercans_Hmi_Read(type, SERCOS_DBE_TYPE.DBE_DATA, paramType, paramSet,
            paramNum, structInstance, structElement, deviceAddress, ref data, isList);

        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }

        if(isList)
        {
            if(data.ActLen == 0)
            {
                return ErrorCodes.NoError;
            }
                     
            ec = Sercans_HmiGetContainer(type, 4, data.ActLen, out readedData);
            if(ec != ErrorCodes.NoError)
            {
                return ec;
            }
        }
        else
        {
            if(attr.IsVariableLength == true)
            {
                return ErrorCodes.GenericError;
            }
            
            if(attr.ItemSize > 0)
            {
                readedData = new byte[attr.ItemSize];
                int offset = 0;
                ec = data.Data.WriteToBuffer(readedData, (UInt16)attr.ItemSize, ref offset);
                if(ec != ErrorCodes.NoError)
                {
                    return ec;
                }
            }
        }
        
        return ErrorCodes.NoError;
    }
 
    /// <summary>
    /// Reads the first data word of the same parameter that Sercans_Hmi_SetInterruptMask writes;
    /// each type uses its own parameter address.
    /// </summary>
    public ErrorCodes Sercans_Hmi_GetInterruptSources(InterruptHandlerType type, out SERCOS_INTERRUPT_SOURCES sources)
    {
        ErrorCodes ec = ErrorCodes.NoError;
        HMI_SERVICE_CHN service = null;
        sources = new SERCOS_INTERRUPT_SOURCES();
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                ec = Sercans_Hmi_ReadSimpleValue(InterruptHandlerType.Sercos2, SERCOS_PARAM_TYPE.Y, 0, 56,
                    0, 0, 0, out service);
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                ec = Sercans_Hmi_ReadSimpleValue(InterruptHandlerType.Sercos3, SERCOS_PARAM_TYPE.P, 0, 1620,
                    0, 19, 0, out service);
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        
        sources.Sources = service.Data.uWord[0];
        return ErrorCodes.NoError;        
    }
    
    /// <summary>
    /// Preset for Sercans_Hmi_SetInterruptMask: 0 here, 256 in Sercans_Hmi_SetAtInterruptMask, and
    /// a constant for each type in Sercans_Hmi_SetMaxInterruptMask.
    /// </summary>
    public ErrorCodes Sercans_Hmi_SetMinInterruptMask(InterruptHandlerType type)
    {
        return Sercans_Hmi_SetInterruptMask(type, 0);
    }
    
    public ErrorCodes Sercans_Hmi_SetAtInterruptMask(InterruptHandlerType type)
    {
        return Sercans_Hmi_SetInterruptMask(type, 256);
    }
    
    /// <summary>
    /// Types other than Sercos2 and Sercos3 fail before any driver call.
    /// </summary>
    public ErrorCodes Sercans_Hmi_SetMaxInterruptMask(InterruptHandlerType type)
    {
        UInt16 mask = 0;
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                mask = 0x393F;
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                mask = 0x7FFF;
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        return Sercans_Hmi_SetInterruptMask(type, mask);
    }
    
    /// <summary>
    /// The mask goes into the first data word with ActLen 2 and is then written as a single value
    /// to the parameter for the given type; only Sercos2 and Sercos3 are accepted.
    /// </summary>
    public ErrorCodes Sercans_Hmi_SetInterruptMask(InterruptHandlerType type, UInt16 mask)
    {
        ErrorCodes ec = ErrorCodes.NoError;
        HMI_SERVICE_CHN service = new HMI_SERVICE_CHN();
        service.Data.uWord[0] = mask;
        service.ActLen = 2;
        
        switch(type)
        {
            case InterruptHandlerType.Sercos2:
            {
                ec = Sercans_Hmi_WriteSimpleValue(InterruptHandlerType.Sercos2, SERCOS_PARAM_TYPE.Y, 0, 56,
                    0, 0, 0, service);
                break;
            }
            case InterruptHandlerType.Sercos3:
            {
                ec = Sercans_Hmi_WriteSimpleValue(InterruptHandlerType.Sercos3, SERCOS_PARAM_TYPE.P, 0, 1620,
                    0, 19, 0, service);
                break;
            }
            default:
            {
                return ErrorCodes.GenericError;
            }
        }
        
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }
        return ErrorCodes.NoError;        
    }
    
    //HMI 
    
    public ErrorCodes DriverReinitDrives(InterruptHandlerType type)
    {
        // Sends ReInitDrives directly, without the mapped-address step of SercansPrepareRequest;
        // the type is passed through unchecked.
        if(ConnectState != ConnectStates.Connected || NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        if((ErrorCodes)NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
        {
            return ErrorCodes.GenericError;
        }

        ErrorCodes ec = ErrorCodes.NoError;
        NcDriverSercansData sercansData = new NcDriverSercansData();
        
        sercansData.Reset();
        sercansData.Command = SercansCommands.ReInitDrives;
        sercansData.SercansType = type;              
        
        ec = NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData);
        if(ec != ErrorCodes.NoError)
        {
            return ec;
        }   
        
        return ErrorCodes.NoError;        
    }
/*
 * Произвести обработку команд драйвера приводов
*/
    public virtual ErrorCodes DriverHandleDriveCommand(NcDriverType type, ref NcDriverDriveCommand driveCommand)
    {
        // Thin pass-throughs to the functions interface: they check only for null, not the
        // connection state or the driver wrapper.
        if(NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        return NcFunctions.DriverHandleDriveCommand(type, ref driveCommand);
    }

    public virtual ErrorCodes DriverHandleNcCommand(NcDriverType type, ref NcDriverNcCommand ncCommand)
    {
        if(NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        return NcFunctions.DriverHandleNcCommand(type, ref ncCommand);
    }
    
    public virtual ErrorCodes DriverHandleVarCommand(NcDriverType type, ref NcDriverVarCommand varCommand)
    {
        if(NcFunctions == null)
        {
            return ErrorCodes.GenericError;
        }
        
        return NcFunctions.DriverHandleVarCommand(type, ref varCommand);
    }
    
    #endregion

#endregion    

#region protected
    
#endregion
}



}
