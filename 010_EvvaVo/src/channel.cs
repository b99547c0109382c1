#define TRACE

using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace EvvaVo
{
	/// <summary>
	/// The channel number is fixed at construction. It is the channel id in every NcFunctions call,
	/// and Number - 1 is the index into ChannelMachParam in GetAxPosDiscr.
	/// </summary>
	public class AbstractChannel
	{
		// Nc server
		protected AbstractServer _server;
		// Nc channel number
		protected int _chanNumber;
		// Channel state
		protected ChannelStates _state;
		// Channel axes list
		protected AbstractAxesListNoDelObj _axesList;
		/// <summary>
		/// Spindles are kept apart from _axesList and numbered from 1 by GetSpindleAxis,
		/// SpindleList and UpdateChannelAxesData.
		/// </summary>
		protected AbstractAxesListNoDelObj _spindlesList;
		// Channel mode
		protected ChannelModes _mode;
		// channel MHS
		protected drv_channel_MHS _cmhc;
		// Files position notification
		protected AbstractFilePosition _FilePosition;
		// Spindle override notification
		protected AbstractChannelDoubleData _SpindleOverride;
		// Feedrate override notification
		protected AbstractChannelDoubleData _FeedrateOverride;
		// Feedrate external override notification
		protected AbstractChannelDoubleData _FeedrateExternOverride;
		// Feedrate notification
		protected AbstractChannelDoubleData _Feedrate;
		// Ipd buffer state
		protected AbstractChannelIpdBufferState _IpdBufferState;
		// IPO mode and state
		protected AbstractChannelIpoData _IpoData;
		// Channel stack
		protected AbstractChannelStack _Stack;
		// Mtd vector
		protected AbstractChannelMTDVector _MtdVector;
		// G-vector
		protected AbstractChannelGVector _GVector;
		// Channel messages
		protected AbstractChannelMsg _Msg;
		// Mdi string
		protected AbstractChannelMdiString _MdiString;
		// Interpolation parameters
		protected InterpolationParams_t ipo_params;

		// Рабочее пространство для отметки детали
		protected WorkpieceParams_t workpiece_params;

		/// <summary>
		/// InternalChangeState writes this just before _state, but only while a server is attached;
		/// ChangeIpdBufferState reads it to decide whether to forward buffer sizes.
		/// </summary>
		protected ChannelStates _lastState;
		/// <summary>
		/// Session id passed to UpdateSessionState; while it is Guid.Empty, as set in the
		/// constructor, ChangeIpdBufferState forwards nothing.
		/// </summary>
		protected Guid _prepareSessionGuid;
		// Ref to corr. Tool Magazin
		protected AbstractToolMagazin _ToolMagazin;
		/// <summary>
		/// These change only through OnChangeAutoProgReselectFlag and OnChangeAutoProgStartFlag,
		/// which raise their events only on a real change.
		/// </summary>
		protected bool _autoProgReselectFlag;
		protected bool _autoProgStartFlag;

		/// <summary>
		/// The Interpolator setter and DestroyData call Destroy on this object before dropping it.
		/// </summary>
		protected AbstractChannelInterpolator _Interpolator;

		/// <summary>
		/// Four handwheel objects are created in the constructor, indexed 0..3; ChangeChanHwAssign
		/// skips indices outside this range.
		/// </summary>
		protected AbstractChannelHandwheel[] _ChannelHandwheels;

		/// <summary>
		/// Axes description refreshed by OnChanAxesInfoChanged; UpdateChannelAxesData hands it to a
		/// ChanAxesData through SetInfo before loading new values.
		/// </summary>
		protected NcChannelAxesInfo _nc_chan_axes_info;
		/// <summary>
		/// One cache per coordinate system, created once and never reassigned, so references
		/// returned by GetChannelAxesData stay live and see later refreshes.
		/// </summary>
		protected ChanAxesData _chan_axes_data_mcs;
		protected ChanAxesData _chan_axes_data_wcs;
		protected ChanAxesData _chan_axes_data_ucs;
		protected ChanAxesData _chan_axes_data_pcs;
		protected bool _feed_stop;
		/// <summary>
		/// Starts at -1, so the first OnChangeHandledMFuncNum call with any other number raises
		/// ChanHandledMFuncNumChanged.
		/// </summary>
		protected int _m_func_num;

		protected bool _optStopFlag;

		/// <summary>
		/// Local cache of 32 sync variables of each type; only the OnChange methods write these
		/// arrays, the Set methods send to the NC instead.
		/// </summary>
		protected double[] _chanDblSyncVars;
		protected long[] _chanIntSyncVars;

		/// <summary>
		/// Only defaults are set here; everything Init creates stays null until Init runs, so most
		/// properties return null on a fresh channel.
		/// </summary>
		public AbstractChannel(AbstractServer server, int chanNumber)
		{
			_server = server;
			_chanNumber = chanNumber;
			_state = ChannelStates.Unknown;
			_axesList = null;
			_spindlesList = null;
			_mode = ChannelModes.Inactive;
			_cmhc = drv_channel_MHS.DRV_CMHS_INIT;
			_FilePosition = null;
			_SpindleOverride = null;
			_FeedrateOverride = null;
			_FeedrateExternOverride = null;
			_Feedrate = null;
			_IpdBufferState = null;
			_IpoData = null;
			_Stack = null;
			_MtdVector = null;
			_GVector = null;
			_Msg = null;
			_MdiString = null;
			ipo_params = new InterpolationParams_t();
			workpiece_params = new WorkpieceParams_t();
			_lastState = ChannelStates.Unknown;
			_prepareSessionGuid = Guid.Empty;
			_ToolMagazin = null;
			_autoProgReselectFlag = false;
			_autoProgStartFlag = false;
			_Interpolator = null;
			_ChannelHandwheels = null;
			_nc_chan_axes_info = new NcChannelAxesInfo();
			_chan_axes_data_mcs = new ChanAxesData(this);
			_chan_axes_data_wcs = new ChanAxesData(this);
			_chan_axes_data_ucs = new ChanAxesData(this);
			_chan_axes_data_pcs = new ChanAxesData(this);
			_feed_stop = false;
			_m_func_num = -1;
			_optStopFlag = false;

			uint ui = 0;
			// Each handwheel receives its own array slot as its index, which ChangeChanHwAssign
			// relies on when it looks up ChannelHandwheels[handwheel_index].
			_ChannelHandwheels = new AbstractChannelHandwheel[4];
			for (ui = 0; ui < 4; ui++)
				_ChannelHandwheels[ui] = new AbstractChannelHandwheel(this, ui);

			_chanDblSyncVars = new double[32];
			for (ui = 0; ui < 32; ui++)
				_chanDblSyncVars[ui] = 0.0;
			_chanIntSyncVars = new long[32];
			for (ui = 0; ui < 32; ui++)
				_chanIntSyncVars[ui] = 0;
		}

		public AbstractServer Server { get { return _server; } }
		public int Number { get { return _chanNumber; } }
		public ChannelStates State { get { return _state; } }
		public ChannelModes Mode { get { return _mode; } }
		public drv_channel_MHS MHS { get { return _cmhc; } }
		public AbstractAxesListNoDelObj AxesList { get { return _axesList; } }
		public AbstractAxesListNoDelObj SpindlesList { get { return _spindlesList; } }
		public AbstractFilePosition FilePosition { get { return _FilePosition; } }
		public AbstractChannelDoubleData SpindleOverride { get { return _SpindleOverride; } }

		/// <summary>
		/// Sends the request to the NC only; the cached SpindleOverride value is not touched here
		/// and changes only through ChangeSpindleOverride. Without a server or NcFunctions it
		/// returns GenericError.
		/// </summary>
		public ErrorCodes SetSpindleOverride(double over)
		{
			if (_server == null || _server.NcFunctions == null)
				return ErrorCodes.GenericError;
			return _server.NcFunctions.SetChannelSpindleOverride(this.Number, over);
		}

		public AbstractChannelDoubleData FeedrateOverride { get { return _FeedrateOverride; } }

		/// <summary>
		/// Same pattern as SetSpindleOverride: the cached FeedrateOverride changes only through
		/// ChangeFeedrateOverride.
		/// </summary>
		public ErrorCodes SetFeedrateOverride(double over)
		{
			if (_server == null || _server.NcFunctions == null)
				return ErrorCodes.GenericError;
			return _server.NcFunctions.SetChannelFeedOverride(this.Number, over);
		}

		public AbstractChannelDoubleData FeedrateExternalOverride { get { return _FeedrateExternOverride; } }
		public AbstractChannelDoubleData Feedrate { get { return _Feedrate; } }
		public AbstractChannelIpdBufferState IpdBufferState { get { return _IpdBufferState; } }
		public AbstractChannelIpoData IpoData { get { return _IpoData; } }
		public AbstractChannelStack Stack { get { return _Stack; } }
		/// <summary>
		/// Assigning a new interpolator calls Destroy on the current one first, then stores the new
		/// value.
		/// </summary>
		public AbstractChannelInterpolator Interpolator { get { return _Interpolator; } set {
				if (_Interpolator != null) {
					_Interpolator.Destroy();
					_Interpolator = null;
				}
				_Interpolator = value;
			} }

		public AbstractChannelMTDVector MTDVector { get { return _MtdVector; } }
		public AbstractChannelGVector GVector { get { return _GVector; } }
		public AbstractChannelMsg Msg { get { return _Msg; } }
		public AbstractChannelMdiString MdiString { get { return _MdiString; } }
		public AbstractToolMagazin ToolMagazin { get { return _ToolMagazin; } }

		public bool AutoProgReselectFlag { get { return _autoProgReselectFlag; } }
		public bool AutoProgStartFlag { get { return _autoProgStartFlag; } }

		public bool OptStopFlag { get { return _optStopFlag; } }

		public List<Tuple<AbstractAxis, int>> SpindleList
		{
			get
			{
				try
				{
					List<Tuple<AbstractAxis, int>> spindleList = new List<Tuple<AbstractAxis, int>>();

					// Numbers are position + 1, and null entries are skipped without renumbering:
					// a list [A, null, B] yields (A,1) and (B,3), matching GetSpindleAxis
					// numbering.
					for (int i = 0; i < SpindlesList.GetCount(); i++)
					{
						AbstractAxis ax = SpindlesList.GetAt(i);
						if (ax != null)
						{
							spindleList.Add(new Tuple<AbstractAxis, int>(ax, i + 1));
						}
					}

					return spindleList;
				}
				catch (NullReferenceException e)
				{
					// SpindlesList is null before Init and after DestroyData; the resulting
					// NullReferenceException is logged and null is returned rather than an empty
					// list.
					Logger.LogException(e);
					return null;
				}
			}
		}
		public AbstractChannelHandwheel[] ChannelHandwheels { get { return _ChannelHandwheels; } }
		
		public NcChannelAxesInfo AxesInfo { get { return _nc_chan_axes_info; } }
		
		public InterpolationParams_t IpoParams { get { return ipo_params; } }
		public WorkpieceParams_t WorkpieceParams { get { return workpiece_params; } }
		
		public bool IsFeedStopped { get { return _feed_stop; } }
		public int HandledMfuncNum { get { return _m_func_num; } }

		/// <summary>
		/// Raised at the very start of DestroyData, while the channel's parts still exist.
		/// </summary>
		public event OnChannelDestroyed ChannelDestroyed;

		public event OnChangeChanMode ChanModeChanged;
		public event OnChangeChanMHS ChanMHSChanged;
		public event OnChangeChanState ChanStateChanged;
		public event OnChangeChanBool ChanAutoProgReselectChanged;
		public event OnChangeChanBool ChanAutoProgStartChanged;
		public event OnChangeChanBool ChanOptStopChanged;
		public event OnChangeChanHwAssign ChanHwAssignChanged;
		public event OnChangeChanContourInfo ChanContourInfoChanged;
		public event OnChangeChannel ChanAxesInfoChanged;
		public event OnChangeIpoParams ChanIpoParamsChanged;
		public event OnChangeWorkpieceParams ChanWorkpieceParamsChanged;
		public event OnChangeChanBool ChanFeedStopChanged;
		public event OnChangeChanInt ChanHandledMFuncNumChanged;
		public event OnChannelProbeMsg ChanProbeMsg;

		public event OnChangeChanDblSyncVar ChanDblSyncVarChanged;
		public event OnChangeChanIntSyncVar ChanIntSyncVarChanged;

		internal void SetToolMagazin(AbstractToolMagazin ToolMagazin)
		{
			_ToolMagazin = ToolMagazin;
		}

		/// <summary>
		/// Single initialization on construction
		/// </summary>
		/// <returns> EvvaVo error code </returns>
		/// 
		public virtual ErrorCodes Init()
		{
			// Notification objects are created first; the later ChangeState to Init uses version
			// -1 and raises ChanStateChanged, because the constructor left the state Unknown.
			_FilePosition = new AbstractFilePosition(this);
			if (_FilePosition == null)
				return ErrorCodes.GenericError;

			_FeedrateOverride = new AbstractChannelDoubleData(this);
			if (_FeedrateOverride == null)
				return ErrorCodes.GenericError;

			_FeedrateExternOverride = new AbstractChannelDoubleData(this);
			if (_FeedrateExternOverride == null)
				return ErrorCodes.GenericError;

			_Feedrate = new AbstractChannelDoubleData(this);
			if (_Feedrate == null)
				return ErrorCodes.GenericError;

			_SpindleOverride = new AbstractChannelDoubleData(this);
			if (_SpindleOverride == null)
				return ErrorCodes.GenericError;

			_IpdBufferState = new AbstractChannelIpdBufferState(this);
			if (_IpdBufferState == null)
				return ErrorCodes.GenericError;

			_IpoData = new AbstractChannelIpoData(this);
			if (_IpoData == null)
				return ErrorCodes.GenericError;

			_MtdVector = new AbstractChannelMTDVector(this);
			// The MTD and G vectors must also report a positive Length, otherwise Init stops with
			// GenericError and none of the later parts are created.
			if (_MtdVector == null || _MtdVector.Length <= 0)
				return ErrorCodes.GenericError;

			_GVector = new AbstractChannelGVector(this);
			if (_GVector == null || _GVector.Length <= 0)
				return ErrorCodes.GenericError;

			_Msg = new AbstractChannelMsg(this);
			if (_Msg == null)
				return ErrorCodes.GenericError;

			_MdiString = new AbstractChannelMdiString(this);
			if (_MdiString == null)
				return ErrorCodes.GenericError;

			// This runs before the axes lists exist, so ChanStateChanged handlers now see null
			// AxesList and SpindlesList unless these were assigned earlier.
			this.ChangeState(ChannelStates.Init, -1);

			// Lists and stack are created only when still null, so ones assigned before Init are
			// kept.
			if (_axesList == null)
			{
				_axesList = new AbstractAxesListNoDelObj(_server, this);
			}
			if (_spindlesList == null)
			{
				_spindlesList = new AbstractAxesListNoDelObj(_server, this);
			}
			if (_Stack == null)
			{
				_Stack = new AbstractChannelStack(_server, this);
			}
			// A stack whose Init fails aborts the whole Init with GenericError.
			if (_Stack == null || _Stack.Init() != ErrorCodes.NoError)
			{
				return ErrorCodes.GenericError;
			}
			
			// The interpolator is always created anew and must initialise against this channel;
			// InternalInit runs only after every part above succeeded.
			_Interpolator = new AbstractChannelInterpolator();
			if (_Interpolator == null || _Interpolator.Init(this) != ErrorCodes.NoError)
			{
				return ErrorCodes.GenericError;
			}
			
			return InternalInit();
		}

		/// <summary>
		/// Additional channel initialization
		/// </summary>
		/// <returns> EvvaVo error code </returns>
		/// 
		protected virtual ErrorCodes InternalInit()
		{
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Initialize this channel axes list with AbstractAxis objects
		/// It is called on the remote NC connect and for every command to NC
		/// </summary>
		/// <returns> EvvaVo error code </returns>
		/// 
		public virtual ErrorCodes InitAxesAndSpindlesLists()
		{
			return ErrorCodes.NoError;
		}
		
		/// <summary>
		/// Tears down in a fixed order: event, stack Destroy, axes detached, spindle list
		/// destroyed, notification objects dropped, interpolator destroyed, server cleared.
		/// Afterwards the server-dependent methods take their _server == null branches, e.g.
		/// Set*SyncVar returns NoError and WaitForState returns Error_nc_exit.
		/// </summary>
		public virtual void DestroyData()
		{
			if (this.ChannelDestroyed != null)
			{
				this.ChannelDestroyed(this, new EventArgs());
			}
			if (_Stack != null)
			{
				_Stack.Destroy();
				_Stack = null;
			}
			// DetachAllAxes also calls DestroyData on the axes list, but _axesList itself stays
			// assigned.
			DetachAllAxes();
			if (_spindlesList != null)
			{
				_spindlesList.DestroyData();
				_spindlesList  = null;
			}
			if (_MdiString != null)
			{
				_MdiString = null;
			}
			if (_Msg != null)
			{
				_Msg = null;
			}
			if (_GVector != null)
			{
				_GVector = null;
			}
			if (_MtdVector != null)
			{
				_MtdVector = null;
			}
			if (_IpoData != null)
			{
				_IpoData = null;
			}
			if (_IpdBufferState != null)
			{
				_IpdBufferState = null;
			}
			if (_SpindleOverride != null)
			{
				_SpindleOverride = null;
			}
			if (_FeedrateOverride != null)
			{
				_FeedrateOverride = null;
			}
			if (_FeedrateExternOverride != null)
			{
				_FeedrateExternOverride = null;
			}
			if (_Feedrate != null)
			{
				_Feedrate = null;
			}
			if (_FilePosition != null)
			{
				_FilePosition = null;
			}
			if (_Interpolator != null)
			{
				_Interpolator.Destroy();
				_Interpolator = null;
			}
			if (_server != null)
			{
				_server = null;
			}
		}
		
		/// <param name="type">Отдаваемая команда</param>
		/// <returns>Информация об ошибке</returns>
		public virtual ErrorCodes ExecuteCommand(ChannelCommandTypes type)
		{
			return this.ExecuteCommand(type, null);
		}
		
		/// <summary>
		/// A command runs only if CanExecuteCommand returns NoError, and otherwise that error code
		/// is returned unchanged. Example: Stop while the state is not Run returns GenericError,
		/// and InternalExecuteCommand_Stop is never called.
		/// </summary>
		public virtual ErrorCodes ExecuteCommand(ChannelCommandTypes type, object args)
		{
			if (args != null)
				Trace.WriteLine("Abstr.ch., ExecuteCommand type = " + type.ToString() + ", args = " + args.ToString());
			else
				Trace.WriteLine("Abstr.ch., ExecuteCommand type = " + type.ToString());

			ErrorCodes result = CanExecuteCommand(type, args);
			if (result != ErrorCodes.NoError)
			{
				return result;
			}
			result = InternalExecuteCommand(type, args);
			return result;
		}
		
		/// <summary>
		/// ExecuteCommand calls this virtual gate, so an override replaces the per-command
		/// InternalCanExecuteCommand_* checks for every command.
		/// </summary>
		public virtual ErrorCodes CanExecuteCommand(ChannelCommandTypes type, object args)
		{
			return this.InternalCanExecuteCommand(type, args);
		}
		
		/// <summary>
		/// The axis learns its channel only after the list has accepted it; a failed AddAxis leaves
		/// the axis untouched. Before Init, _axesList is null and the result is GenericError.
		/// </summary>
		public virtual ErrorCodes AttachAxis(AbstractAxis axis)
		{
			if (_axesList == null)
			{
				return ErrorCodes.GenericError;
			}
			ErrorCodes result = _axesList.AddAxis(axis);
			if (result == ErrorCodes.NoError)
			{
				axis.AttachToChannel(this);
			}
			return result;
		}
		
		/// <summary>
		/// The channel link is cleared only if RemoveAxis succeeded.
		/// </summary>
		public virtual ErrorCodes DetachAxis(AbstractAxis axis)
		{
			if (_axesList == null)
			{
				return ErrorCodes.GenericError;
			}
			ErrorCodes result = _axesList.RemoveAxis(axis);
			if (result == ErrorCodes.NoError)
			{
				axis.AttachToChannel(null);
			}
			return result;
		}
		
		/// <summary>
		/// Each axis's channel link is cleared before the list's data is destroyed, so no listed
		/// axis still points at this channel; null entries are skipped.
		/// </summary>
		public virtual void DetachAllAxes()
		{
			if (_axesList == null)
			{
				return;
			}
			AbstractAxis axis = null;
			int count = _axesList.GetCount();
			for (int i = 0; i < count; i++)
			{
				axis = _axesList.GetAt(i);
				if (axis != null)
				{
					axis.AttachToChannel(null);
				}
			}
			_axesList.DestroyData();
		}
		
		/// <summary>
		/// A call with the current state returns at once and raises no event. InternalChangeState
		/// can reject the change and leave _state as it was. Otherwise _state is set before
		/// ChanStateChanged fires, and a throwing handler is logged without undoing the change.
		/// </summary>
		protected ErrorCodes ChangeState(ChannelStates chanState, int version)
		{
			if (this._state == chanState)
			{
				return ErrorCodes.NoError;
			}
			ErrorCodes result = this.InternalChangeState(chanState, version);

			if (result != ErrorCodes.NoError)
			{
				return result;
			}
			this._state = chanState;

			try
			{
				if (this.ChanStateChanged != null)
				{
					this.ChanStateChanged(this, new ChangeChanStateEventArgs(this, _state, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}


		/// <summary>
		/// This and the override, feed and IPO Change* methods below store the value with its
		/// version in the notification object. They return GenericError only while that object is
		/// null, i.e. before Init or after DestroyData.
		/// </summary>
		protected ErrorCodes ChangeFilePosition(string filename, int filepos, int level, int subprog_version, int version)
		{
			if (_FilePosition == null) return ErrorCodes.GenericError;
			_FilePosition.SetFilePosition(filename, filepos, level, subprog_version, version);
			return ErrorCodes.NoError;
		}
		
		protected ErrorCodes ChangeSpindleOverride(double over, int version)
		{
			if (_SpindleOverride == null) return ErrorCodes.GenericError;
			_SpindleOverride.SetData(over, version);
			return ErrorCodes.NoError;
		}
		
		protected ErrorCodes ChangeFeedrateOverride(double over, int version)
		{
			if (_FeedrateOverride == null) return ErrorCodes.GenericError;
			_FeedrateOverride.SetData(over, version);
			return ErrorCodes.NoError;
		}

		protected ErrorCodes ChangeFeedrateExternalOverride(double over, int version)
		{
			if (_FeedrateExternOverride == null) return ErrorCodes.GenericError;
			_FeedrateExternOverride.SetData(over, version);
			return ErrorCodes.NoError;
		}
		
		protected ErrorCodes ChangeFeedrate(double feed, int version)
		{
			if (_Feedrate == null) return ErrorCodes.GenericError;
			_Feedrate.SetData(feed, version);
			return ErrorCodes.NoError;
		}
		
		/// <summary>
		/// The local buffer state is always updated. The sizes go on to the server session only
		/// with a server attached, a last state of Prepare and a non-empty session id. Example:
		/// last state Run with a session id set updates only the local object.
		/// </summary>
		protected ErrorCodes ChangeIpdBufferState(UInt32 sizeInBytes, UInt32 dataSizeInBytes, int version)
		{
			if (_IpdBufferState == null) return ErrorCodes.GenericError;
			_IpdBufferState.SetIpdBufferState(sizeInBytes, dataSizeInBytes, version);
			if (_server == null) return ErrorCodes.NoError;
			if (_lastState != ChannelStates.Prepare) return ErrorCodes.NoError;
			if (_prepareSessionGuid == Guid.Empty) return ErrorCodes.NoError;
			_server.UpdateSessionState(_prepareSessionGuid, sizeInBytes, dataSizeInBytes);
			return ErrorCodes.NoError;
		}
		
		protected ErrorCodes ChangeIpoData(IpoModes ipoMode, IpoStates ipoState, int version)
		{
			if (_IpoData == null) return ErrorCodes.GenericError;
			_IpoData.SetIpoData(ipoMode, ipoState, version);
			return ErrorCodes.NoError;
		}
		
		/// <summary>
		/// The base version never rejects a change; it records the new state in _lastState while a
		/// server is attached.
		/// </summary>
		protected ErrorCodes InternalChangeState(ChannelStates chanState, int version)
		{
			if (_server == null) return ErrorCodes.NoError;
			_lastState = chanState;
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Same pattern as ChangeState: an unchanged mode raises no event, InternalChangeMode can
		/// reject the change (the base one never does), and handler exceptions are only logged.
		/// </summary>
		protected ErrorCodes ChangeMode(ChannelModes chanMode, int version)
		{
			if (this._mode == chanMode)
			{
				return ErrorCodes.NoError;
			}
			ErrorCodes result = this.InternalChangeMode(chanMode, version);
			
			if (result != ErrorCodes.NoError)
			{
				return result;
			}
			this._mode = chanMode;

			try
			{
				if (this.ChanModeChanged != null)
				{
					this.ChanModeChanged(this, new ChangeChanModeEventArgs(this, chanMode, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		protected ErrorCodes InternalChangeMode(ChannelModes chanMode, int version)
		{
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Public entry that discards ChangeChanHwAssign's result, which is always NoError.
		/// </summary>
		public void InternalChangeChanHwAssign(uint handwheel_index, uint chan_ax_num)
		{
			ChangeChanHwAssign(handwheel_index, chan_ax_num);
		}

		/// <summary>
		/// The handwheel is updated first and ChanHwAssignChanged is raised afterwards, each in its
		/// own try block, so the event fires even if the index is out of range or the handwheel
		/// update threw. Example: index 5 skips the handwheel but still raises the event.
		/// </summary>
		protected ErrorCodes ChangeChanHwAssign(uint handwheel_index, uint chan_ax_num)
		{
			// Call ChannelHandwheels[handwheel_index] directly
			try
			{
				if (this.ChannelHandwheels != null)
				{
					if (this.ChannelHandwheels.Length > handwheel_index)
					{
						this.ChannelHandwheels[handwheel_index].InternalSetChanHwAssign(this, handwheel_index, chan_ax_num);
					}
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			try
			{
				if (this.ChanHwAssignChanged != null)
				{
					this.ChanHwAssignChanged(this, new ChangeChanHwAssignEventArgs(this, handwheel_index, chan_ax_num));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		protected ErrorCodes ChangeMHS(drv_channel_MHS chanMHS, int version)
		{
			if (this._cmhc == chanMHS)
			{
				return ErrorCodes.NoError;
			}
			ErrorCodes result = this.InternalChangeMHS(chanMHS, version);

			if (result != ErrorCodes.NoError)
			{
				return result;
			}
			this._cmhc = chanMHS;

			try
			{
				if (this.ChanMHSChanged != null)
				{
					this.ChanMHSChanged(this, new ChangeChanMHSEventArgs(this, chanMHS, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		protected ErrorCodes InternalChangeMHS(drv_channel_MHS chanMHS, int version)
		{
			return ErrorCodes.NoError;
		}

		public void InternalChangeChanContourInfo(NcContourInfo_t nci)
		{
			if (this.ChanContourInfoChanged != null)
			{
				this.ChanContourInfoChanged(this, new ChanContourInfo(this, nci));
			}
		}

		public void InternalChangeIpoParams(InterpolationParams_t ipo_params)
		{
			// The parameters are stored before the event is raised, so handlers reading IpoParams
			// already see them; the same holds for WorkpieceParams below.
			this.ipo_params = ipo_params;

			if (this.ChanIpoParamsChanged != null)
			{
				this.ChanIpoParamsChanged(this, new ChangeIpoParamsEventArgs(this, ipo_params));
			}
		}

		public void InternalChangeWorkpieceParams(WorkpieceParams_t w_params)
		{
			this.workpiece_params = w_params;

			if (this.ChanWorkpieceParamsChanged != null)
			{
				this.ChanWorkpieceParamsChanged(this, new ChangeWorkpieceParamsEventArgs(this, w_params));
			}
		}

		public void InternalFireProbeMsg(ChProbeMsg msg)
		{
			if (this.ChanProbeMsg != null)
			{
				this.ChanProbeMsg(this, new ChannelProbeMsgEventArgs(this, msg));
			}
		}

		public void InternalChangeFeedStop(bool feed_stop, int version)
		{
			// This shares ChanFeedStopChanged with OnChangeFeedStop, but raises it even when
			// feed_stop is unchanged.
			_feed_stop = feed_stop;
			if (this.ChanFeedStopChanged != null)
			{
				this.ChanFeedStopChanged(this, new ChangeChanBoolEventArgs(this, feed_stop, version));
			}
		}

		public void InternalChangeHandledMFuncNum(int handled_m_func_num, int version)
		{
			_m_func_num = handled_m_func_num;
			if (this.ChanHandledMFuncNumChanged != null)
			{
				this.ChanHandledMFuncNumChanged(this, new ChangeChanIntEventArgs(this, handled_m_func_num, version));
			}
		}

		public virtual ErrorCodes GetChanContourInfo(out ChanContourInfo data)
		{
			// Asks the NC on every call. Data stays null and GenericError is returned when there
			// is no server, no NcFunctions or no connection.
			data = null;
			if (_server == null) return ErrorCodes.GenericError;
			if (_server.NcFunctions == null) return ErrorCodes.GenericError;
			if (_server.ConnectState != ConnectStates.Connected) return ErrorCodes.GenericError;
			return _server.NcFunctions.GetChannelContourInfo(_chanNumber, out data);
		}

		protected ErrorCodes OnChangeAutoProgReselectFlag(bool flag, int version)
		{
			// The flag is stored before the event is raised. An equal value returns NoError
			// without an event, and a throwing handler is only logged; the OptStop, FeedStop and
			// handled-number methods below follow the same pattern.
			if (_autoProgReselectFlag.Equals(flag))
			{
				return ErrorCodes.NoError;
			}
			_autoProgReselectFlag = flag;

			try
			{
				if (this.ChanAutoProgReselectChanged != null)
				{
					this.ChanAutoProgReselectChanged(this, new ChangeChanBoolEventArgs(this, flag, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		protected ErrorCodes OnChangeAutoProgStartFlag(bool flag, int version)
		{
			if (_autoProgStartFlag.Equals(flag))
			{
				return ErrorCodes.NoError;
			}
			_autoProgStartFlag = flag;

			try
			{
				if (this.ChanAutoProgStartChanged != null)
				{
					this.ChanAutoProgStartChanged(this, new ChangeChanBoolEventArgs(this, flag, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		protected ErrorCodes OnChangeOptStopFlag(bool flag, int version)
		{
			if (_optStopFlag.Equals(flag))
			{
				return ErrorCodes.NoError;
			}
			_optStopFlag = flag;

			try
			{
				if (this.ChanOptStopChanged != null)
				{
					this.ChanOptStopChanged(this, new ChangeChanBoolEventArgs(this, flag, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		protected ErrorCodes OnChangeFeedStop(bool stop, int version)
		{
			if (_feed_stop.Equals(stop))
			{
				return ErrorCodes.NoError;
			}
			_feed_stop = stop;

			try
			{
				if (this.ChanFeedStopChanged != null)
				{
					this.ChanFeedStopChanged(this, new ChangeChanBoolEventArgs(this, stop, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		protected ErrorCodes OnChangeHandledMFuncNum(int func_num, int version)
		{
			if (_m_func_num == func_num)
			{
				return ErrorCodes.NoError;
			}
			_m_func_num = func_num;

			try
			{
				if (this.ChanHandledMFuncNumChanged != null)
				{
					this.ChanHandledMFuncNumChanged(this, new ChangeChanIntEventArgs(this, _m_func_num, version));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

			return ErrorCodes.NoError;
		}

		// Get axes-depending data from native structure 
		public virtual ErrorCodes GetChannelAxesInfo(out NcChannelAxesInfo info)
		{
			// Fills a new struct from the cache kept by OnChanAxesInfoChanged through
			// MarshalHelper.CopyStruct instead of returning the field, and never contacts the NC.
			// An exception during the copy is logged and reported as ExceptionError.
			ErrorCodes result = ErrorCodes.NoError;
			info = new NcChannelAxesInfo();
			try
			{
				result = MarshalHelper.CopyStruct<NcChannelAxesInfo>(ref _nc_chan_axes_info, ref info);
				if (result != ErrorCodes.NoError) return result;
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return ErrorCodes.ExceptionError;
			}
			return result;
		}

		// Spindle number: 1...
		public virtual AbstractAxis GetSpindleAxis(UInt32 spNum)
		{
			// spNum is 1-based: 0, a number above the spindle count, or a missing list all yield
			// null. Example: with two spindles, spNum 2 gives GetAt(1) and spNum 3 gives null.
			if (_spindlesList == null || _spindlesList.GetCount() < spNum || spNum == 0) return null;
			return _spindlesList.GetAt((int)spNum - 1);
		}

		// Get axes-depending data from derivative structure
		public virtual ErrorCodes GetChannelAxesData(CoordinateSystemType cst,  out ChanAxesData data)
		{
			// Returns the cached object itself for the chosen system, not a fresh read;
			// UpdateChannelAxesData refreshes it. An unknown system gives BadArgs with null data.
			data = null;
			switch (cst)
			{
				case CoordinateSystemType.MCS:
					data = _chan_axes_data_mcs;
					break;
				case CoordinateSystemType.WCS:
					data = _chan_axes_data_wcs;
					break;
				case CoordinateSystemType.UCS:
					data = _chan_axes_data_ucs;
					break;
				case CoordinateSystemType.PCS:
					data = _chan_axes_data_pcs;
					break;
				default:
					return ErrorCodes.BadArgs;
			}
			return ErrorCodes.NoError;
		}
		
		//Client only
		protected virtual void OnChanAxesInfoChanged()
		{
			// The axes info cache is refreshed from the NC, and ChanAxesInfoChanged is raised only
			// when both the fetch and the copy succeed. Any failure keeps the old cache and raises
			// nothing.
			if (_server == null) return;
			if (_server.NcFunctions == null) return;
			if (_server.ConnectState != ConnectStates.Connected) return;
			try
			{
				NcChannelAxesInfo arri = new NcChannelAxesInfo();
				ErrorCodes result = _server.NcFunctions.GetChannelAxesInfo(_chanNumber, out arri);
				if (result != ErrorCodes.NoError) return;
				result = MarshalHelper.CopyStruct<NcChannelAxesInfo>(ref arri, ref _nc_chan_axes_info);
				if (result != ErrorCodes.NoError) return;

				if (this.ChanAxesInfoChanged != null)
				{
					this.ChanAxesInfoChanged(this, new ChangeChannelEventArgs(this));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		/// <summary>
		/// Получить список всех включённых осей канала без шпинделей
		/// </summary>
		public List<AbstractAxis> AxesListWithoutSpindles
		{
			get
			{
				// Keeps only non-null, enabled axes that are not initial spindles; AxesList must
				// already be set, which Init ensures.
				List<AbstractAxis> res = new List<AbstractAxis>();
				for (int i = 0; i < this.AxesList.GetCount(); i++)
				{
					AbstractAxis ax = this.AxesList.GetAt(i);
					if (ax != null && !ax.IsInitialSpindle && ax.Enabled)
					{
						res.Add(ax);
					}
				}
				return res;
			}
		}

		/// <summary>
		/// Referred axis manual mode
		/// Today SemAxis.GetAckReferAxis can be false since reference error occured.
		/// We need use only DriveOperData.drives[Ax.DriveIndex].Referred
		/// </summary>
		public bool IsReferred
		{
			get
			{
				// DriveOperData must hold at least 32 drive entries. Every axis from
				// AxesListWithoutSpindles needs a DriveIndex in 0..31 whose drive is Referred, and
				// any failure gives false. A channel with no such axes counts as referred.
				ALL_DRIVES_OPER_T DriveOperData = this.Server.DriveOperData;

				if (DriveOperData.drives == null) return false;
				if (DriveOperData.drives.Length < 32) return false;

				foreach (AbstractAxis Ax in AxesListWithoutSpindles)
				{
					if (Ax.DriveIndex < 0 || Ax.DriveIndex >= 32)
						return false;
					if (!DriveOperData.drives[Ax.DriveIndex].Referred)
						return false;
				}

				return true;
			}
		}


		public virtual int GetAxPosDiscr(double ax_value)
		{
			if (this._server == null)
				return 0;

			MachParamData mpd = this._server.MachParams;
			if (mpd == null)
				return 0;

			double pos_discr = 0;

			try
			{
				// The stored pos_discr is divided by 1e6, and the value is rounded to the nearest
				// step with exact halves going down. Example: a raw 500000 gives a step of 0.5, so
				// 1.25 yields ceil(2.5 - 0.5) = 2 and 1.3 yields ceil(2.1) = 3. No server, no
				// MachParams, a step of 0 or less, or an exception all give 0.
				pos_discr = (double)mpd.Data.ChannelMachParam[this.Number - 1].pos_discr / 1.0e+6;
				if (pos_discr <= 0.0)
					return 0;

				return (int)Math.Ceiling(ax_value / pos_discr - 0.5);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return 0;
			}
		}


		/// <summary>
		/// Reads only the local cache, which holds the last value given to OnChangeChanDblSyncVar,
		/// not what SetChanDblSyncVar last sent.
		/// </summary>
		public virtual ErrorCodes GetChanDblSyncVar(int index, ref double value)
		{
			if (index >= 32 || index < 0)
				return ErrorCodes.BadArgs;
			value = _chanDblSyncVars[index];
			return ErrorCodes.NoError;
		}
		public virtual ErrorCodes SetChanDblSyncVar(int index, ref double value)
		{
			// Without a server, NcFunctions or a connection, this returns NoError and sends
			// nothing, so the result cannot tell a skipped write from a sent one. The local array
			// is never written here.
			if (this._server == null)
				return ErrorCodes.NoError;

			if (this._server.NcFunctions == null)
				return ErrorCodes.NoError;

			if (this._server.ConnectState != ConnectStates.Connected)
				return ErrorCodes.NoError;

			return this._server.NcFunctions.SetChanDblSyncVar(this._chanNumber, index, ref value);
		}

		public virtual void OnChangeChanDblSyncVar(int index, double value)
		{
			// Out-of-range indices are dropped silently. The comparison below is exact, so a NaN
			// value never equals the stored one and raises the event on every call.
			if (index >= 32 || index < 0)
				return;

			// Only a changed value raises the event. The value is stored before the event is
			// raised, so handlers that read it through GetChanDblSyncVar see the new value.
			if (_chanDblSyncVars[index] == value)
			{
				return;
			}

			_chanDblSyncVars[index] = value;

			if (this.ChanDblSyncVarChanged != null)
			{
				this.ChanDblSyncVarChanged(this, new ChangeChanDblSyncVarEventArgs(this, index, value));
			}
		}



		public virtual ErrorCodes GetChanIntSyncVar(int index, ref Int64 value)
		{
			if (index >= 32 || index < 0)
				return ErrorCodes.BadArgs;
			value = _chanIntSyncVars[index];
			return ErrorCodes.NoError;
		}
		public virtual ErrorCodes SetChanIntSyncVar(int index, ref Int64 value)
		{
			// Same connection rules as SetChanDblSyncVar: a disconnected channel returns NoError
			// without sending.
			if (this._server == null)
				return ErrorCodes.NoError;

			if (this._server.NcFunctions == null)
				return ErrorCodes.NoError;

			if (this._server.ConnectState != ConnectStates.Connected)
				return ErrorCodes.NoError;
			
			return this._server.NcFunctions.SetChanIntSyncVar(this._chanNumber, index, ref value);
		}
		
		/// <summary>
		/// Mirrors OnChangeChanDblSyncVar for the long array: the value is stored first, and the
		/// event is raised only on a change.
		/// </summary>
		public virtual void OnChangeChanIntSyncVar(int index, Int64 value)
		{
			if (index >= 32 || index < 0)
				return;

			if (_chanIntSyncVars[index] == value)
			{
				return;
			}

			_chanIntSyncVars[index] = value;

			if (this.ChanIntSyncVarChanged != null)
			{
				this.ChanIntSyncVarChanged(this, new ChangeChanIntSyncVarEventArgs(this, index, value));
			}
		}

		/// <summary>
		/// Polls _state, which this method only reads, so it can only succeed if ChangeState runs
		/// on another thread while this one sleeps. Each pass sleeps before checking, so even a
		/// state already reached costs one quantum. There are timeout/quantum + 1 passes, e.g. 11
		/// for 1000 ms with a 100 ms quantum, and a timeout of 0 still gives one pass. Losing the
		/// server, connection or NcFunctions returns Error_nc_exit.
		/// </summary>
		public virtual ErrorCodes WaitForState(ChannelStates state, uint timeout_ms)
		{
			int count = (int)timeout_ms / PcNcConstants.wait_quantum_ms + 1;

			while (count > 0)
			{
				count--;
				Thread.Sleep(PcNcConstants.wait_quantum_ms);
				if (this._server == null ||
					this._server.ConnectState != ConnectStates.Connected ||
					this._server.NcFunctions == null)
				{
					return ErrorCodes.Error_nc_exit;
				}

				if (this._state == state)
				{
					break;
				}
			}

			if (this._state != state)
			{
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		public ErrorCodes ChangeChannelModeIfNecessary(ChannelModes mode, uint timeout_ms)
		{
			ErrorCodes result = ErrorCodes.NoError;
			if (this._server == null ||
				this._server.ConnectState != ConnectStates.Connected ||
				this._server.NcFunctions == null)
			{
				return ErrorCodes.Error_nc_exit;
			}

			// The mode is compared first because InternalCanExecuteCommand_ChangeMode refuses an
			// unchanged mode with GenericError.
			if (this._mode == mode)
			{
				return ErrorCodes.NoError;
			}

			// Mode changes pass the check only from Ready, ReadyForStart or Paused, so any other
			// state is reset first and waited into Ready, a wait that can use the full timeout on
			// its own.
			if (this._state != ChannelStates.Ready &&
				this._state != ChannelStates.ReadyForStart &&
				this._state != ChannelStates.Paused)
			{
				result = this.ExecuteCommand(ChannelCommandTypes.Reset);
				if (result != ErrorCodes.NoError)
				{
					return result;
				}
				result = this.WaitForState(ChannelStates.Ready, timeout_ms);
				if (result != ErrorCodes.NoError)
				{
					return result;
				}
			}

			// InternalExecuteCommand_ChangeMode does not set _mode in this class, so the loop
			// below only succeeds if ChangeMode sets the requested mode on another thread during
			// the wait.
			result = this.ExecuteCommand(ChannelCommandTypes.ChangeMode, mode);
			if (result != ErrorCodes.NoError)
			{
				return result;
			}

			int count = (int)timeout_ms / PcNcConstants.wait_quantum_ms + 1;
			while (count > 0)
			{
				count--;

				Thread.Sleep(PcNcConstants.wait_quantum_ms);
				// Here the mode is checked before the connection, so a mode reached just as the
				// connection drops still ends in NoError.
				if (this._mode == mode)
				{
					break;
				}

				if (this._server == null ||
					this._server.ConnectState != ConnectStates.Connected ||
					this._server.NcFunctions == null)
				{
					return ErrorCodes.Error_nc_exit;
				}
			}

			if (this._mode != mode)
			{
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		public virtual ErrorCodes GetNcChannelAxesData(CoordinateSystemType cst, out NcChannelAxesData data)
		{
			// Returns a fresh read from the NC and touches no cache. When disconnected it returns
			// NoError with an empty struct, unlike GetChanContourInfo, which returns GenericError.
			data = new NcChannelAxesData();

			if (_server == null) return ErrorCodes.NoError;
			if (_server.NcFunctions == null) return ErrorCodes.NoError;
			if (_server.ConnectState != ConnectStates.Connected) return ErrorCodes.NoError;

			return this._server.NcFunctions.GetChannelAxesData(this._chanNumber, cst, out data);
		}

		//Client only
		// Client can request an actual data
		public virtual ErrorCodes UpdateChannelAxesData(CoordinateSystemType cst)
		{
			ErrorCodes result = ErrorCodes.NoError;
			ChanAxesData chanAxesData;
			// The cached object for cst is refreshed in place: SetInfo with the current axes info,
			// then SetData with the values read from the NC. A disconnected channel returns
			// NoError and keeps the old cache, and an unknown cst gives BadArgs.
			switch (cst)
			{
				case CoordinateSystemType.MCS:
					chanAxesData = _chan_axes_data_mcs;
					break;
				case CoordinateSystemType.WCS:
					chanAxesData = _chan_axes_data_wcs;
					break;
				case CoordinateSystemType.UCS:
					chanAxesData = _chan_axes_data_ucs;
					break;
				case CoordinateSystemType.PCS:
					chanAxesData = _chan_axes_data_pcs;
					break;
				default:
					return ErrorCodes.BadArgs;
			}
			NcChannelAxesData natchad = new NcChannelAxesData();

			if (_server == null) return ErrorCodes.NoError;
			if (_server.NcFunctions == null) return ErrorCodes.NoError;
			if (_server.ConnectState != ConnectStates.Connected) return ErrorCodes.NoError;

			result = chanAxesData.SetInfo(_nc_chan_axes_info);
			if (result != ErrorCodes.NoError) return result; 
			result = _server.NcFunctions.GetChannelAxesData(_chanNumber, cst, out natchad);
			if (result != ErrorCodes.NoError) return result;
			chanAxesData.SetData(natchad, cst);

			//for save
			chanAxesData = chanAxesData.Clone();

			// The dispatch below works on the object Clone returned, not on the cached instance,
			// and only MCS data is pushed to the axes.
			if (cst != CoordinateSystemType.MCS) return ErrorCodes.NoError;
			AbstractAxis AxRef = null;
			if (chanAxesData.prog_axes != null && chanAxesData.prog_axes.Count > 0)
			{
				foreach (ChanAxisData cad in chanAxesData.prog_axes)
				{
					// Channel axis numbers are 1-based indices into _axesList, so chan_ax_number 3
					// updates GetAt(2); entries that are unused or numbered 0 are skipped.
					if (cad.used && cad.chan_ax_number > 0)
					{
						AxRef = _axesList.GetAt((int)(cad.chan_ax_number - 1));
						if (AxRef != null)
						{	//pass same channel axes data for saving in abstract axes list and abstract axes
							AxRef.OnNewChanAxData(cad, false);
						}
					}
				}
			}
			if (chanAxesData.spindles != null && chanAxesData.spindles.Count > 0)
			{
				foreach (ChanAxisData cad in chanAxesData.spindles)
				{
					// Spindles are matched to _spindlesList by chan_ax_spindle_number in the same
					// 1-based way.
					if (cad.used && cad.chan_ax_spindle_number > 0)
					{
						AxRef = _spindlesList.GetAt((int)(cad.chan_ax_spindle_number - 1));
						if (AxRef != null)
						{
							AxRef.OnNewChanAxData(cad, false);
						}
					}
				}
			}

			return ErrorCodes.NoError;
		}
		
		//Client only
		// Update all channel's caches at once
		public virtual void NcDataUpdate()
		{
			// Every value of the enum is refreshed and the results are ignored, so one failure
			// does not stop the rest; an enum value outside the four cached systems just returns
			// BadArgs.
			foreach (CoordinateSystemType cst in Enum.GetValues(typeof(CoordinateSystemType)))
			{
				UpdateChannelAxesData(cst);
			}
		}
		// Защищённые методы
		// для команд сервера
		protected virtual ErrorCodes InternalCanExecuteCommand(ChannelCommandTypes type, object args)
		{
			// An exception thrown by a check, such as the cast in
			// InternalCanExecuteCommand_ChangeMode, is logged and reported as GenericError;
			// command types not listed are refused.
			try
			{
				switch (type)
				{
					case ChannelCommandTypes.Reset:
						return this.InternalCanExecuteCommand_Reset(args);
					case ChannelCommandTypes.Start:
						return this.InternalCanExecuteCommand_Start(args);
					case ChannelCommandTypes.Stop:
						return this.InternalCanExecuteCommand_Stop(args);
					case ChannelCommandTypes.EmergencyStop:
						return this.InternalCanExecuteCommand_EmergencyStop(args);
					case ChannelCommandTypes.LoadPcFile:
						return this.InternalCanExecuteCommand_LoadPcFile(args);
					case ChannelCommandTypes.LoadNcFile:
						return this.InternalCanExecuteCommand_LoadNcFile(args);
					case ChannelCommandTypes.LoadMDI:
						return this.InternalCanExecuteCommand_LoadMDI(args);
					case ChannelCommandTypes.ChangeMode:
						return this.InternalCanExecuteCommand_ChangeMode(args);
					default:
						return ErrorCodes.GenericError;
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}
		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_Reset(object args)
		{
			return ErrorCodes.NoError;
		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_Start(object args)
		{
			// The five modes split into two groups. HbkProgramming and HbkSimulation may start
			// only from Ready, while Auto, MDI and HbkSetting may start only from ReadyForStart or
			// Paused. Example: Auto in Ready and HbkSimulation in Paused both give GenericError.
			switch (this._mode)
			{
				case ChannelModes.Auto:
				case ChannelModes.MDI:
				case ChannelModes.HbkSetting:
				case ChannelModes.HbkProgramming:
				case ChannelModes.HbkSimulation:
					switch (this._state)
					{
						case ChannelStates.Ready:
							if (this._mode == ChannelModes.HbkProgramming || this._mode == ChannelModes.HbkSimulation)
							{
								return ErrorCodes.NoError;
							}
							return ErrorCodes.GenericError;
						case ChannelStates.ReadyForStart:
						case ChannelStates.Paused:
							if (this._mode == ChannelModes.Auto ||
								 this._mode == ChannelModes.MDI ||
								 this._mode == ChannelModes.HbkSetting)
							{
								return ErrorCodes.NoError;
							}
							return ErrorCodes.GenericError;
						default:
							return ErrorCodes.GenericError;
					}
				case ChannelModes.Manual:
					return ErrorCodes.GenericError;
				default:
					return ErrorCodes.GenericError;
			}
		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_Stop(object args)
		{
			// Stop is accepted only in Run, and only in the same five modes that Start allows;
			// Manual and all other modes are refused.
			switch (this._mode)
			{
				case ChannelModes.Auto:
				case ChannelModes.MDI:
				case ChannelModes.HbkSetting:
				case ChannelModes.HbkProgramming:
				case ChannelModes.HbkSimulation:
					if (this._state == ChannelStates.Run)
					{
						return ErrorCodes.NoError;
					}
					return ErrorCodes.GenericError;
				case ChannelModes.Manual:
					return ErrorCodes.GenericError;
				default:
					return ErrorCodes.GenericError;
			}
		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_EmergencyStop(object args)
		{
			return ErrorCodes.NoError;
		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_LoadPcFile(object args)
		{
			// Loading a PC file needs Auto mode and a Ready or ReadyForStart state; the args are
			// not inspected.
			if (this._mode != ChannelModes.Auto)
			{
				return ErrorCodes.GenericError;
			}
			ChannelStates state = this.State;
			if (state != ChannelStates.Ready && state != ChannelStates.ReadyForStart)
			{
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_LoadNcFile(object args)
		{
			if (this._mode != ChannelModes.Auto)
			{
				return ErrorCodes.GenericError;
			}
			ChannelStates state = this.State;
			String fileName;
			switch (state)
			{
				case ChannelStates.Ready:
				case ChannelStates.ReadyForStart:
					// A FileManager is required even when no file name is given. Null args pass
					// without an existence check; any other args become a file name through
					// ToString and must name an existing NC file.
					if (_server == null || _server.FileManager == null)
						return ErrorCodes.GenericError;
					if (args == null)
						return ErrorCodes.NoError;
					try
					{
						fileName = args.ToString();
					}
					catch (Exception e)
					{
						Logger.LogException(e);
						return ErrorCodes.GenericError;
					}
					if (!(_server.FileManager.IsNcFileExist(fileName)))
						return ErrorCodes.GenericError;
					return ErrorCodes.NoError;
				default:
					return ErrorCodes.GenericError;
			}
		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_LoadMDI(object args)
		{
			// Checks run in the order mode, args, text, state: the text is args.ToString() and
			// must not be empty, and the channel must be Ready or ReadyForStart.
			if (this._mode != ChannelModes.MDI)
			{
				return ErrorCodes.GenericError;
			}
			if (args == null)
			{
				return ErrorCodes.GenericError;
			}
			String progString = args.ToString();
			try
			{
				if (String.IsNullOrEmpty(progString))
					return ErrorCodes.GenericError;
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}
			ChannelStates state = this.State;

			if (state != ChannelStates.Ready && state != ChannelStates.ReadyForStart)
			{
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;

		}
		
		protected virtual ErrorCodes InternalCanExecuteCommand_ChangeMode(object args)
		{
			// The unboxing cast throws for null or a non-ChannelModes argument, and
			// InternalCanExecuteCommand turns that into GenericError. Requesting the current mode
			// is also refused.
			ChannelModes chanMode = (ChannelModes)args;
			if (this._mode == chanMode)
			{
				return ErrorCodes.GenericError;
			}
			ChannelStates state = this.State;
			switch (state)
			{
				case ChannelStates.Ready:
				case ChannelStates.ReadyForStart:
				case ChannelStates.Paused:
					return ErrorCodes.NoError;
				default:
					return ErrorCodes.GenericError;
			}
		}
		
		protected virtual ErrorCodes InternalExecuteCommand(ChannelCommandTypes type, object args)
		{
			try
			{
				switch (type)
				{
					case ChannelCommandTypes.Reset:
						return this.InternalExecuteCommand_Reset(args);
					case ChannelCommandTypes.Start:
						return this.InternalExecuteCommand_Start(args);
					case ChannelCommandTypes.Stop:
						return this.InternalExecuteCommand_Stop(args);
					case ChannelCommandTypes.EmergencyStop:
						return this.InternalExecuteCommand_EmergencyStop(args);
					case ChannelCommandTypes.LoadPcFile:
						return this.InternalExecuteCommand_LoadPcFile(args);
					case ChannelCommandTypes.LoadNcFile:
						return this.InternalExecuteCommand_LoadNcFile(args);
					case ChannelCommandTypes.LoadMDI:
						return this.InternalExecuteCommand_LoadMDI(args);
					case ChannelCommandTypes.ChangeMode:
						return this.InternalExecuteCommand_ChangeMode(args);
					default:
						return ErrorCodes.GenericError;

				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_Reset(object args)
		{
			// Passing through Init and Inactive first makes the later calls real changes, so
			// ChanModeChanged for Auto and ChanStateChanged for Ready always fire. Example: a
			// channel already in Auto gets an Inactive event and then an Auto event.
			this.ChangeState(ChannelStates.Init, 0);
			this.ChangeMode(ChannelModes.Inactive, 0);
			this.ChangeMode(ChannelModes.Auto, 0);
			this.ChangeState(ChannelStates.Ready, 2);
			return ErrorCodes.NoError;
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_Start(object args)
		{
			// In this class Start, Stop, EmergencyStop and the load commands have no action and
			// report GenericError, even when their check passed.
			return ErrorCodes.GenericError;
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_Stop(object args)
		{
			return ErrorCodes.GenericError;
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_EmergencyStop(object args)
		{
			return ErrorCodes.GenericError;
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_LoadPcFile(object args)
		{
			return ErrorCodes.GenericError;
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_LoadNcFile(object args)
		{
			return ErrorCodes.GenericError;
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_LoadMDI(object args)
		{
			return ErrorCodes.GenericError;
		}
		
		protected virtual ErrorCodes InternalExecuteCommand_ChangeMode(object args)
		{
			// Only checks that a mode was given; _mode is not changed here.
			if (args == null)
			{
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;
		}
	}
}
