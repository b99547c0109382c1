/*
 * Keeps one NC channel's local model in step with a controller that is reached through a comm
 * client. Connect reads each channel property once and applies the value through the base class,
 * together with the cycle version that the read returned. It then registers the matching Async
 * handler, so later pushes from the client pass through the same base-class calls; Disconnect
 * removes those registrations. Every handler compares the event's channel number with this
 * channel's number and ignores all other events. The command overrides pass reset, start, stop,
 * program select, MDI and mode change to the client, and reset and mode change then poll under a
 * server session until the channel settles or a time limit passes.
 */
using System;

using EvvaVo;

namespace PcNcCommClient
{
    /// <summary>
    /// Besides the client reference this class adds no fields of its own; the channel number,
    /// cached state and mode, vectors, handwheels and sync-variable arrays are base-class members
    /// that are filled from here.
    /// </summary>
    public class AbstractCommChannel : AbstractChannel
    {
        /// <summary>
        /// The same object that goes to the base constructor, held here with its concrete type so
        /// that the client's Get, Watch, BreakWatch and command calls can be reached.
        /// </summary>
        private AbstractCommClient commClient;

        /// <summary>
        /// The client and the channel number go to the base, and the client is also kept locally.
        /// This constructor contacts nothing itself; values arrive later through Connect and the
        /// handlers.
        /// </summary>
        public AbstractCommChannel(AbstractCommClient commClient, int chanNumber)
            : base(commClient, chanNumber)
        {
            this.commClient = commClient;
        }

        /// <summary>
        /// Applied only when the event's channel number matches this channel; any other event is
        /// dropped silently. The event's version goes along with the state, so the base receives
        /// the same kind of pair that Connect supplies from its snapshot read.
        /// </summary>
        internal void AsyncChangeChannelState(object sender, ChangeChannelStateEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeState(args.state, args.version);
            }
        }

        /// <summary>
        /// MHS changes use the same channel filter, and the value and version go to ChangeMHS
        /// unaltered.
        /// </summary>
        internal void AsyncChangeChannelMHS(object sender, ChangeChannelMHSEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeMHS(args.cmhs, args.version);
            }
        }

        /// <summary>
        /// Mode pushes reach ChangeMode with their version, the same call that Connect makes with
        /// the snapshot mode.
        /// </summary>
        internal void AsyncChangeChannelMode(object sender, ChangeChannelModeEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeMode(args.mode, args.version);
            }
        }

        /// <summary>
        /// The three flag handlers share one event-args type. Each one is registered for its own
        /// flag only, so the handler, not the args, decides which flag the value updates.
        /// </summary>
        internal void AsyncChangeAutoProgReselectFlag(object sender, ChangeChannelBoolEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.OnChangeAutoProgReselectFlag(args.flag, args.version);
            }
        }

        internal void AsyncChangeAutoProgStartFlag(object sender, ChangeChannelBoolEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.OnChangeAutoProgStartFlag(args.flag, args.version);
            }
        }

        internal void AsyncChangeOptStopFlag(object sender, ChangeChannelBoolEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.OnChangeOptStopFlag(args.flag, args.version);
            }
        }

        /// <summary>
        /// File position carries the file name, position, nesting level and a separate subprogram
        /// version besides the event version; all five are passed in the order ChangeFilePosition
        /// takes them.
        /// </summary>
        internal void AsyncChangeChannelFilePos(object sender, ChangeChannelFilePosEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeFilePosition(args.filename, args.filepos, args.level, args.subprog_version, args.version);
            }
        }

        /// <summary>
        /// The feedrate handler and the three override handlers share
        /// ChangeChannelDoubleDataEventArgs. Which quantity double_data holds is fixed by which
        /// Watch call registered the handler.
        /// </summary>
        internal void AsyncChangeChannelSpindleOverride(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeSpindleOverride(args.double_data, args.version);
            }
        }

        internal void AsyncChangeChannelFeedrateOverride(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeFeedrateOverride(args.double_data, args.version);
            }
        }

        internal void AsyncChangeChannelFeedrateExternalOverride(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeFeedrateExternalOverride(args.double_data, args.version);
            }
        }

        internal void AsyncChangeChannelFeedrate(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeFeedrate(args.double_data, args.version);
            }
        }

        /// <summary>
        /// The two byte counts are passed in the order sizeInBytes, dataSizeInBytes, together with
        /// the event version.
        /// </summary>
        internal void AsyncChangeChannelIpdBufferState(object sender, ChangeChannelIpdBufferEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeIpdBufferState(args.sizeInBytes, args.dataSizeInBytes, args.version);
            }
        }

        /// <summary>
        /// IPO mode and IPO state are updated together under one version.
        /// </summary>
        internal void AsyncChangeChannelIpoData(object sender, ChangeChannelIpoDataEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.ChangeIpoData(args.ipoMode, args.ipoState, args.version);
            }
        }

        /// <summary>
        /// A pushed entry updates one slot: funcIndex, cast to int, is the slot index, funcNum is
        /// its value, and the event version is the third argument. Events that arrive while
        /// _MtdVector is null are dropped instead of throwing.
        /// </summary>
        internal void AsyncChangeChannelMTDVector(object sender, ChangeChannelGMTDVectorEventArgs args)
        {
            if (args.chanNum == this._chanNumber && this._MtdVector != null)
            {
                this._MtdVector.SetAt((int)args.funcIndex, args.funcNum, args.version);
            }
        }

        /// <summary>
        /// The same single-slot update for the G-function vector, with the same null guard on
        /// _GVector.
        /// </summary>
        internal void AsyncChangeChannelGVector(object sender, ChangeChannelGMTDVectorEventArgs args)
        {
            if (args.chanNum == this._chanNumber && this._GVector != null)
            {
                this._GVector.SetAt((int)args.funcIndex, args.funcNum, args.version);
            }
        }

        /// <summary>
        /// Pushed messages go to _Msg with all their fields and the version first; when _Msg is
        /// null the event is dropped.
        /// </summary>
        internal void AsyncChangeChannelMsg(object sender, ChangeChannelMsgEventArgs args)
        {
            if (args.chanNum == this._chanNumber && this._Msg != null)
            {
                this._Msg.ChangeChannelMessage(args.version, args.filepos, args.stack_level, args.file_index, args.data_len, args.data);
            }
        }

        /// <summary>
        /// The pushed string and its version go to _MdiString; if _MdiString is null the event is
        /// dropped.
        /// </summary>
        internal void AsyncChangeChannelMdiString(object sender, ChangeChannelMdiEventArgs args)
        {
            if (args.chanNum == this._chanNumber && this._MdiString != null)
            {
                this._MdiString.ChangeChannelMdiString(args.version, args.mdiString);
            }
        }

        /// <summary>
        /// Unlike the handlers above, this one matches on args.channel.Number, and it takes no data
        /// from the event: it only calls OnChanAxesInfoChanged.
        /// </summary>
        internal void AsyncChangeChannelAxesInfo(object sender, ChangeChannelEventArgs args)
        {
            if (args.channel.Number == this._chanNumber)
            {
                this.OnChanAxesInfoChanged();
            }
        }

        /// <summary>
        /// The whole parameter block from the event replaces ipo_params. Connect also calls this
        /// handler directly, with args built around this channel, so the first value and later
        /// pushes are stored the same way.
        /// </summary>
        internal void AsyncChangeChannelIpoParams(object sender, ChangeIpoParamsEventArgs args)
        {
            if (args.channel.Number == this._chanNumber && args != null)
            {
                this.ipo_params = args.ipo_params;
            }
        }

        /// <summary>
        /// Stores the event's w_params in workpiece_params. Connect passes its snapshot through
        /// here in the same way as for IPO params.
        /// </summary>
        internal void AsyncChangeChannelWorkpieceParams(object sender, ChangeWorkpieceParamsEventArgs args)
        {
            if (args.channel.Number == this._chanNumber && args != null)
            {
                this.workpiece_params = args.w_params;
            }
        }

        /// <summary>
        /// Feed stop changes reach OnChangeFeedStop with their version.
        /// </summary>
        internal void AsyncChangeChannelFeedStop(object sender, ChangeChannelBoolEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.OnChangeFeedStop(args.flag, args.version);
            }
        }

        /// <summary>
        /// The handled M-function number arrives as int_data and is passed on unchanged.
        /// </summary>
        internal void AsyncChangeChannelHandledMFuncNum(object sender, ChangeChannelIntDataEventArgs args)
        {
            if (args.chanNum == this._chanNumber)
            {
                this.OnChangeHandledMFuncNum(args.int_data, args.version);
            }
        }

        /// <summary>
        /// Reads a snapshot of each channel property and applies it with its cycle version. It
        /// subscribes to changes for a property only after that property was read successfully. A
        /// failed read or subscribe does not stop the remaining steps; it only raises ec_count. All
        /// failures are reported together as one notification at the end, and Connect returns
        /// NoError whatever ec_count is.
        /// </summary>
        internal ErrorCodes Connect()
        {
            // These locals only receive out values. A property is applied only when its read
            // returns NoError, so the defaults here never reach the base.
            ChannelStates chanState = ChannelStates.Unknown;
            ChannelModes mode = ChannelModes.Inactive;
            bool auto_prog_reselect = false;
            bool auto_prog_start = false;
            bool optional_stop = false;
            drv_channel_MHS mhs = drv_channel_MHS.DRV_CMHS_INIT;

            // error count
            int ec_count = 0;

            // 1) Получаем текущие состояния канала
            int cycle_version = 0;

            // 1.1) состояние канала
            if (commClient.GetChannelState(this._chanNumber, out chanState, out cycle_version) == ErrorCodes.NoError)
            {
                // Each step applies its snapshot before it registers its handler. cycle_version is
                // overwritten by every read, so each apply call gets the version of its own read.
                this.ChangeState(chanState, cycle_version);

                if (commClient.WatchChanState(this._chanNumber, AsyncChangeChannelState) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // 1.2) режим работы канала
            if (commClient.GetChannelMode(this._chanNumber, out mode, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeMode(mode, cycle_version);

                if (commClient.WatchChanMode(this._chanNumber, AsyncChangeChannelMode) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // 1.3) режим работы автомата смены паллет канала
            if (commClient.GetChannelMHS(this._chanNumber, out mhs, out cycle_version) == ErrorCodes.NoError)
            {
                // This block has no else branch: a failed MHS read skips the watch but adds
                // nothing to ec_count. Only a failed MHS watch is counted.
                this.ChangeMHS(mhs, cycle_version);

                if (commClient.WatchChanMHS(this._chanNumber, AsyncChangeChannelMHS) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }

            if (commClient.GetChannelAutoProgReselectFlag(this._chanNumber, out auto_prog_reselect, out cycle_version) == ErrorCodes.NoError)
            {
                this.OnChangeAutoProgReselectFlag(auto_prog_reselect, cycle_version);

                // A watch is tried only after its read succeeded, so a failed read leaves that
                // property without live updates until the next Connect.
                if (commClient.WatchChanAutoProgReselectFlag(this._chanNumber, AsyncChangeAutoProgReselectFlag) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelAutoProgStartFlag(this._chanNumber, out auto_prog_start, out cycle_version) == ErrorCodes.NoError)
            {
                this.OnChangeAutoProgStartFlag(auto_prog_start, cycle_version);

                if (commClient.WatchChanAutoProgStartFlag(this._chanNumber, AsyncChangeAutoProgStartFlag) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelOptStopFlag(this._chanNumber, out optional_stop, out cycle_version) == ErrorCodes.NoError)
            {
                this.OnChangeOptStopFlag(optional_stop, cycle_version);

                if (commClient.WatchChanOptStopFlag(this._chanNumber, AsyncChangeOptStopFlag) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // 1.5) положение канала
            string filename = "";
            // Locals for the file position, buffer, vector, message and MDI reads. Like those
            // above, they are used only after the matching read succeeds.
            int filepos = 0;
            int level = 0;
            int subprog_version = 0;
            uint FreeInternalBufferInfinity = 0;
            uint FreeDataBufferInfinity = 0;

            // 1.6) состояния стола, буферов интерполяции и скоростей
            IpoModes imode = default(IpoModes);
            IpoStates istate = default(IpoStates);
            short[] g54_g59MtdVector = null;
            short[] gVector = null;
            // Receives the second array of both the MTD read and the G-vector read. The G read
            // overwrites it, so it holds the values of whichever vector read came just before.
            int[] g5455MtdVectorAdd = null;
            double chanSpindleOverride = 0;
            double chanFeedrateOverride = 0;
            double chanFeedrate = 0;

            // 1.7) Сообщение
            byte[] msgBuf = null;
            UInt32 msgFileindex = 0;
            UInt32 msgDatalen = 0;
            byte msgFilepos = 0;
            byte msgStacklevel = 0;

            // 1.8)Строка mdi
            String mdiString = "";

            // One loop index shared by the vector, handwheel and sync-variable loops; each loop
            // resets it to 0.
            int idx = 0;

            // axis handwheels assignations
            uint hw_num = 0;

            bool feedStop = false;
            if (commClient.GetChannelFeedStop(this._chanNumber, out feedStop, out cycle_version) == ErrorCodes.NoError)
            {
                this.OnChangeFeedStop(feedStop, cycle_version);

                if (commClient.WatchChanFeedStop(this._chanNumber, AsyncChangeChannelFeedStop) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            int hand_m_func = 0;
            if (commClient.GetChannelHandledMFuncNum(this._chanNumber, out hand_m_func, out cycle_version) == ErrorCodes.NoError)
            {
                this.OnChangeHandledMFuncNum(hand_m_func, cycle_version);

                if (commClient.WatchChanHandledMFuncNum(this._chanNumber, AsyncChangeChannelHandledMFuncNum) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetFilePosition(this._chanNumber, out filename, out filepos, out level, out subprog_version, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeFilePosition(filename, filepos, level, subprog_version, cycle_version);

                if (commClient.WatchChannelFilePosition(this._chanNumber, AsyncChangeChannelFilePos) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelSpindleOverride(this._chanNumber, out chanSpindleOverride, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeSpindleOverride(chanSpindleOverride, cycle_version);

                if (commClient.WatchChanSpindleOverride(this._chanNumber, AsyncChangeChannelSpindleOverride) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelFeedOverride(this._chanNumber, out chanFeedrateOverride, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeFeedrateOverride(chanFeedrateOverride, cycle_version);

                if (commClient.WatchChanFeedOverride(this._chanNumber, AsyncChangeChannelFeedrateOverride) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // chanFeedrateOverride is reused for the external override. The internal value was
            // already applied above, so overwriting it here loses nothing.
            if (commClient.GetChannelExternFeedOverride(this._chanNumber, out chanFeedrateOverride, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeFeedrateExternalOverride(chanFeedrateOverride, cycle_version);

                if (commClient.WatchChanExternFeedOverride(this._chanNumber, AsyncChangeChannelFeedrateExternalOverride) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelFeedrate(this._chanNumber, out chanFeedrate, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeFeedrate(chanFeedrate, cycle_version);

                if (commClient.WatchChanFeedrate(this._chanNumber, AsyncChangeChannelFeedrate) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // The two out values go by position to ChangeIpdBufferState, with the version read
            // alongside them.
            if (commClient.GetChannelIpdBufferState(this._chanNumber, out FreeInternalBufferInfinity, out FreeDataBufferInfinity, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeIpdBufferState(FreeInternalBufferInfinity, FreeDataBufferInfinity, cycle_version);

                if (commClient.WatchChanIpdBufferState(this._chanNumber, AsyncChangeChannelIpdBufferState) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelIpoData(this._chanNumber, out imode, out istate, out cycle_version) == ErrorCodes.NoError)
            {
                this.ChangeIpoData(imode, istate, cycle_version);

                if (commClient.WatchChanIpoData(this._chanNumber, AsyncChangeChannelIpoData) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelMsg(this._chanNumber, out msgFileindex, out msgBuf, out msgDatalen, out msgFilepos, out msgStacklevel, out cycle_version) == ErrorCodes.NoError)
            {
                // The message snapshot is applied straight to _Msg, with its version as the first
                // argument.
                this._Msg.ChangeChannelMessage(cycle_version, msgDatalen, msgFilepos, msgStacklevel, msgFileindex, msgBuf);

                if (commClient.WatchChanMsg(this._chanNumber, AsyncChangeChannelMsg) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            if (commClient.GetChannelMdiString(this._chanNumber, out mdiString, out cycle_version) == ErrorCodes.NoError)
            {
                this._MdiString.ChangeChannelMdiString(cycle_version, mdiString);

                if (commClient.WatchChanMdiString(this._chanNumber, AsyncChangeChannelMdiString) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            InterpolationParams_t ip = new InterpolationParams_t();
            if (commClient.GetChannelIpoParams(this._chanNumber, out ip) == ErrorCodes.NoError)
            {
                // The snapshot is routed through the handler with args built around this channel,
                // so the handler's channel check passes and the value is stored exactly as a later
                // push would be.
                this.AsyncChangeChannelIpoParams(this, new ChangeIpoParamsEventArgs(this, ip));

                if (commClient.WatchChannelIpoParams(this._chanNumber, AsyncChangeChannelIpoParams) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            WorkpieceParams_t wp = new WorkpieceParams_t();
            if (commClient.GetChannelWorkpieceParams(this._chanNumber, out wp) == ErrorCodes.NoError)
            {
                // Same pattern as the IPO params: the handler receives args built around this
                // channel and stores w_params.
                this.AsyncChangeChannelWorkpieceParams(this, new ChangeWorkpieceParamsEventArgs(this, wp));

                if (commClient.WatchChannelWorkpieceParams(this._chanNumber, AsyncChangeChannelWorkpieceParams) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // 1.9) вектора смещения нуля и коррекции на длину инструмента
            if (commClient.GetChannelMTDVector(this._chanNumber, out g54_g59MtdVector, out g5455MtdVectorAdd) == ErrorCodes.NoError &&
                g54_g59MtdVector != null && g54_g59MtdVector.Length == 24 &&
                g5455MtdVectorAdd != null && g5455MtdVectorAdd.Length == 24)
            {
                // Reached only when the read succeeded and both arrays hold exactly 24 entries.
                // Slot idx gets g54_g59MtdVector[idx] and g5455MtdVectorAdd[idx]. Any null array
                // or other length falls to the else branch, which counts one error and registers
                // no watch.
                for (idx = 0; idx < g54_g59MtdVector.Length; idx++)
                {
                    this._MtdVector.SetAt(idx, g54_g59MtdVector[idx], g5455MtdVectorAdd[idx]);
                }

                // The watch is registered only once the full 24-entry snapshot is in place; after
                // that, each push updates one slot through AsyncChangeChannelMTDVector.
                if (commClient.WatchChanMTDVector(this._chanNumber, AsyncChangeChannelMTDVector) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // 1.10) G -функции
            if (commClient.GetChannelGVector(this._chanNumber, out gVector, out g5455MtdVectorAdd) == ErrorCodes.NoError &&
                gVector != null && gVector.Length == 64 &&
                g5455MtdVectorAdd != null && g5455MtdVectorAdd.Length == 64)
            {
                // Same as the MTD step but with 64 entries. For example, a 63-entry reply fails
                // the length check, counts one error and leaves the G vector without a watch.
                for (idx = 0; idx < gVector.Length; idx++)
                {
                    this._GVector.SetAt(idx, gVector[idx], g5455MtdVectorAdd[idx]);
                }

                if (commClient.WatchChanGVector(this._chanNumber, AsyncChangeChannelGVector) != ErrorCodes.NoError)
                {
                    ec_count++;
                }
            }
            else
            {
                ec_count++;
            }

            // 1.11 axis handwheel assignation
            for (idx = 0; idx < 4; idx++)
            {
                // Four handwheel slots are read. A successful read sets the assignment of slot
                // idx; a failed one counts an error and leaves that slot as it was.
                if (commClient.GetChannelHandwheelAxNum(this.Number, (uint)idx, out hw_num) == ErrorCodes.NoError)
                    this._ChannelHandwheels[idx].InternalSetChanHwAssign(this, (uint)idx, hw_num);
                else
                {
                    hw_num = 0;
                    ec_count++;
                }
            }

            // 1.12 axis handwheel state
            for (idx = 0; idx < 4; idx++)
            {
                ChannelHandwheel_t chw = new ChannelHandwheel_t();
                // A new struct is made for each slot, and data is written only for slots whose
                // read succeeded.
                if (commClient.GetChannelHandwheelData(this._chanNumber, (uint)idx, out chw) == ErrorCodes.NoError)
                    this.ChannelHandwheels[idx].InternalSetChanHwData(chw);
                else
                {
                    ec_count++;
                }
            }

            // Registered once for all slots, with no handler delegate, whatever the reads above
            // returned. Disconnect removes it the same way.
            if (commClient.WatchChanHandwheelData(this._chanNumber, null) != ErrorCodes.NoError)
            {
                ec_count++;
            }

            // 0) аксесы канала
            if (commClient.GetChannelAxesInfo(this._chanNumber, out _nc_chan_axes_info) != ErrorCodes.NoError)
            {
                // The axes info goes straight into _nc_chan_axes_info through the out argument. A
                // failure is only counted, and this step sets up no watch.
                ec_count++;
            }

            // NC/PC channel double sync variables   
            for (idx = 0; idx < 32; idx++)
            {
                // The value is stored whether or not the read succeeded, so each of the 32 slots
                // is overwritten on every Connect. On failure the slot holds whatever the call put
                // in its out value.
                double tmp = 0;

                if (commClient.GetChanDblSyncVar(this._chanNumber, idx, out tmp) != ErrorCodes.NoError)
                {
                    ec_count++;
                }

                _chanDblSyncVars[idx] = tmp;
            }

            // NC/PC channel long sync variables   
            for (idx = 0; idx < 32; idx++)
            {
                long tmp = 0;

                // The same rule applies to the 32 integer sync slots.
                if (commClient.GetChanIntSyncVar(this._chanNumber, idx, out tmp) != ErrorCodes.NoError)
                {
                    ec_count++;
                }

                _chanIntSyncVars[idx] = tmp;
            }

            if (ec_count > 0 && this.Server != null && this.Server.EwiHandler != null)
            {
                // One notice stands for all failures: for example, three failed reads give a
                // single Info/Pulse message for this channel, and the count itself is not passed
                // on. Nothing is sent when Server or its EwiHandler is null.
                this.Server.EwiHandler.OnEwiMessage(EwiTypes.Info, EwiKinds.Pulse,
                    this._chanNumber,
                    9, "Ошибки при инициализации канала",
                    DateTime.Now, 0, EwiExDataKind.Null, null, 0);
            }

            // The caller cannot tell from this result whether any step failed; the notice above is
            // the only sign.
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Axes are detached and spindle data is cleared before the watches are broken. Each
        /// BreakWatch call passes the same handler that Connect registered, so the two methods must
        /// be kept in step when a property is added or removed. Disconnect always returns
        /// NoError.
        /// </summary>
        internal ErrorCodes Disconnect()
        {
            this.DetachAllAxes();

            // Only spindle data is destroyed directly here; program axes are left to DetachAllAxes
            // above.
            this._spindlesList.DestroyData();

            // Each registration is removed by channel number and the same handler delegate. The
            // results are not checked, so a failed removal goes unnoticed.
            commClient.BreakWatchChanFeedStop(this._chanNumber, AsyncChangeChannelFeedStop);
            commClient.BreakWatchChanHandledMFuncNum(this._chanNumber, AsyncChangeChannelHandledMFuncNum);
            commClient.BreakWatchChanGVector(this._chanNumber, AsyncChangeChannelGVector);
            commClient.BreakWatchChanMTDVector(this._chanNumber, AsyncChangeChannelMTDVector);

            commClient.BreakWatchChanFeedOverride(this._chanNumber, AsyncChangeChannelFeedrateOverride);
            commClient.BreakWatchChanFeedrate(this._chanNumber, AsyncChangeChannelFeedrate);
            commClient.BreakWatchChanExternFeedOverride(this._chanNumber, AsyncChangeChannelFeedrateExternalOverride);
            commClient.BreakWatchChanSpindleOverride(this._chanNumber, AsyncChangeChannelSpindleOverride);
            commClient.BreakWatchChannelFilePosition(this._chanNumber, AsyncChangeChannelFilePos);
            commClient.BreakWatchChanMode(this._chanNumber, AsyncChangeChannelMode);
            commClient.BreakWatchChanMHS(this._chanNumber, AsyncChangeChannelMHS);
            commClient.BreakWatchChanState(this._chanNumber, AsyncChangeChannelState);
            commClient.BreakWatchChanIpdBufferState(this._chanNumber, AsyncChangeChannelIpdBufferState);
            commClient.BreakWatchChanIpoData(this._chanNumber, AsyncChangeChannelIpoData);
            commClient.BreakWatchChanAutoProgReselectFlag(this._chanNumber, AsyncChangeAutoProgReselectFlag);
            commClient.BreakWatchChanAutoProgStartFlag(this._chanNumber, AsyncChangeAutoProgStartFlag);
            commClient.BreakWatchChanOptStopFlag(this._chanNumber, AsyncChangeOptStopFlag);
            commClient.BreakWatchChanMsg(this._chanNumber, AsyncChangeChannelMsg);
            commClient.BreakWatchChanMdiString(this._chanNumber, AsyncChangeChannelMdiString);

            commClient.BreakWatchChannelIpoParams(this._chanNumber, AsyncChangeChannelIpoParams);
            // The handwheel watch was registered with null, so null is passed here as well.
            commClient.BreakWatchChanHandwheelData(this._chanNumber, null);

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Rebuilds the axis and spindle lists for this channel from the controller. Existing list
        /// objects are reused and cleared instead of replaced. Any missing server part returns
        /// GenericError before anything is cleared. After clearing, a failed info or data
        /// read returns that error code and leaves the lists empty.
        /// </summary>
        public override ErrorCodes InitAxesAndSpindlesLists()
        {
            ErrorCodes ec = ErrorCodes.NoError;
            ChanAxesData nc_chaxes_data = null;
            NcChannelAxesData nc_axes_data = new NcChannelAxesData();

            try
            {
                // Checked before anything is created or cleared, so a server with missing parts
                // leaves the existing lists untouched.
                if (this._server == null ||
                    this._server.NcFunctions == null ||
                    this._server.AxesList == null)
                {
                    return ErrorCodes.GenericError;
                }

                // A helper built around this channel. It is filled from the info and data reads
                // below and then walked to fill both lists.
                nc_chaxes_data = new ChanAxesData(this);

                // Lists are created only once and are otherwise cleared in place, so code holding
                // a reference to them sees the rebuilt content.
                if (this._axesList == null)
                {
                    this._axesList = new AbstractAxesListNoDelObj(this._server, this);
                }

                // to clear
                this._axesList.DestroyData();

                // spindle list
                if (this._spindlesList == null)
                {
                    this._spindlesList = new AbstractAxesListNoDelObj(this._server, this);
                }

                // to clear
                this._spindlesList.DestroyData();

                // The info is read into the field itself, the same field that Connect fills, and
                // then handed to SetInfo.
                ec = this._server.NcFunctions.GetChannelAxesInfo(this._chanNumber, out this._nc_chan_axes_info);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                ec = nc_chaxes_data.SetInfo(this._nc_chan_axes_info);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                // Axis data is requested in UCS coordinates and applied under the same
                // coordinate type.
                ec = this._server.NcFunctions.GetChannelAxesData(this._chanNumber, CoordinateSystemType.UCS, out nc_axes_data);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                // The result of SetData is not checked; the axes are taken from whatever prog_axes
                // and spindles hold afterwards.
                nc_chaxes_data.SetData(nc_axes_data, CoordinateSystemType.UCS);

                // axis
                AbstractAxis ax = null;
                if (nc_chaxes_data.prog_axes != null && nc_chaxes_data.prog_axes.Count > 0)
                {
                    foreach (ChanAxisData cad in nc_chaxes_data.prog_axes)
                    {
                        // Only used entries with a positive axis number and a positive channel
                        // axis number are taken. ax_number counts from 1 while the server list
                        // counts from 0, so an ax_number of 3 reads GetAt(2); a null result is
                        // skipped.
                        if (cad.used && cad.ax_number > 0 && cad.chan_ax_number > 0)
                        {
                            ax = this._server.AxesList.GetAt(cad.ax_number - 1);
                            if (ax != null)
                            {
                                this._axesList.AddAxis(ax);
                                // true marks a program axis; the spindle loop below passes false
                                // to the same call.
                                ax.OnNewChanAxData(cad, true);
                            }
                        }
                    }
                }

                // spindles
                if (nc_chaxes_data.spindles != null && nc_chaxes_data.spindles.Count > 0)
                {
                    foreach (ChanAxisData cad in nc_chaxes_data.spindles)
                    {
                        // Spindles are filtered on chan_ax_spindle_number instead of
                        // chan_ax_number, with the same 1-based mapping into the server axis list.
                        if (cad.used && cad.ax_number > 0 && cad.chan_ax_spindle_number > 0)
                        {
                            ax = this._server.AxesList.GetAt(cad.ax_number - 1);
                            if (ax != null)
                            {
                                this._spindlesList.AddAxis(ax);
                                ax.OnNewChanAxData(cad, false);
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception is logged and reported as GenericError. If it happens mid-loop,
                // the lists may be left partly filled.
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        protected override ErrorCodes InternalExecuteCommand_Reset(object args)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            try
            {
                // A thrown exception and a non-NoError code both end as GenericError before any
                // session is opened, so the client's own error code is not returned.
                ec = commClient.ChannelReset(this._chanNumber);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            if (ec != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            // The session reports reset progress through UpdateSessionState and is ended on every
            // later path.
            Guid SessioGuid = this._server.StartOfSession(SessionReasons.ChanReset);

            int wait_total_ms = 0;
            // The wait is split into twenty quanta, but no quantum is shorter than
            // wait_quantum_ms. With a limit of 10000 ms a quantum is 500 ms and the loop polls at
            // most 20 times; a short limit with a larger minimum quantum gives fewer polls.
            int dwWaitQuantum = PcNcConstants.max_ch_reset_wait_ms / 20;

            if (dwWaitQuantum < PcNcConstants.wait_quantum_ms)
            {
                dwWaitQuantum = PcNcConstants.wait_quantum_ms;
            }

            int cv = 0;
            ChannelStates cstate = ChannelStates.Unknown;

            try
            {
                while (wait_total_ms < PcNcConstants.max_ch_reset_wait_ms)
                {
                    // The state is read before the sleep, and the return code of the read is
                    // ignored.
                    commClient.GetChannelState(this._chanNumber, out cstate, out cv);
                    wait_total_ms += dwWaitQuantum;

                    TimeUtilites.SleepDoEvents(dwWaitQuantum);
                    // Progress is reported as elapsed time against the limit, both in
                    // milliseconds.
                    this._server.UpdateSessionState(SessioGuid, (UInt32)PcNcConstants.max_ch_reset_wait_ms, (UInt32)wait_total_ms);

                    // An Error state seen while polling ends the session and fails at once,
                    // without waiting out the limit.
                    if (cstate == ChannelStates.Error)
                    {
                        this._server.EndOfSession(SessioGuid);
                        return ErrorCodes.GenericError;
                    }

                    bool reset_done = false;

                    // What counts as done depends on the cached mode: Jog and Manual are done at
                    // Ready or ReadyForStart, while Auto, MDI and Step are done at Ready or
                    // Paused. Any other mode never sets reset_done, so the loop runs until the
                    // limit.
                    switch (this._mode)
                    {
                        case ChannelModes.Jog:
                        case ChannelModes.Manual:
                            if (cstate == ChannelStates.Ready ||
                                cstate == ChannelStates.ReadyForStart)
                            {
                                reset_done = true;
                            }
                            break;
                        case ChannelModes.Auto:
                        case ChannelModes.MDI:
                        case ChannelModes.Step:
                            if (cstate == ChannelStates.Ready ||
                                cstate == ChannelStates.Paused)
                            {
                                reset_done = true;
                            }
                            break;
                    }

                    if (reset_done)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions while polling are only logged; the result is still decided from the
                // cached state below.
                Logger.LogException(e);
            }

            this._server.EndOfSession(SessioGuid);

            // The result uses the cached _state, not the polled cstate. A timeout is not a failure
            // in itself: if _state is Run when the limit passes, NoError is returned.
            if (this._state == ChannelStates.Error)
            {
                return ErrorCodes.GenericError;
            }

            // Both mode groups accept the same four states. Any mode outside them returns
            // GenericError even when the state is one of those four.
            switch (this._mode)
            {
                case ChannelModes.Jog:
                case ChannelModes.Manual:
                    switch (this._state)
                    {
                        case ChannelStates.Ready:
                        case ChannelStates.Run:
                        case ChannelStates.Paused:
                        case ChannelStates.ReadyForStart:
                            return ErrorCodes.NoError;
                        default:
                            return ErrorCodes.GenericError;
                    }
                case ChannelModes.Auto:
                case ChannelModes.MDI:
                case ChannelModes.Step:
                    switch (this._state)
                    {
                        case ChannelStates.Ready:
                        case ChannelStates.Run:
                        case ChannelStates.Paused:
                        case ChannelStates.ReadyForStart:
                            return ErrorCodes.NoError;
                        default:
                            return ErrorCodes.GenericError;
                    }
                default:
                    return ErrorCodes.GenericError;
            }
        }

        protected override ErrorCodes InternalExecuteCommand_Start(object args)
        {
            try
            {
                // Start returns the client's own code; only an exception is turned into
                // GenericError.
                return commClient.ProcessStart(this._chanNumber);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        protected override ErrorCodes InternalExecuteCommand_Stop(object args)
        {
            try
            {
                return commClient.ProcessStop(this._chanNumber);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        protected override ErrorCodes InternalExecuteCommand_EmergencyStop(object args)
        {
            try
            {
                // Emergency stop sends the same ProcessStop call as a normal stop.
                return commClient.ProcessStop(this._chanNumber);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        protected override ErrorCodes InternalExecuteCommand_LoadPcFile(object args)
        {
            // Returns GenericError for any argument without contacting the client.
            return ErrorCodes.GenericError;
        }

        protected override ErrorCodes InternalExecuteCommand_LoadNcFile(object args)
        {
            // args must be a program name string; a null args returns at once with no session
            // opened.
            if (args == null)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes ec = ErrorCodes.NoError;
            // The session is added before the call and ended on each of the three exits below.
            Guid loadSessionId = this._server.AddSession(SessionReasons.LoadNcProgram);
            try
            {
                // A non-string args throws InvalidCastException here, which the catch turns into
                // GenericError.
                ec = commClient.ProgramSelect(this._chanNumber, (string)args);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                this._server.EndOfSession(loadSessionId);
                return ErrorCodes.GenericError;
            }

            // Any client error is reported as GenericError, not as the client's own code.
            if (ec != ErrorCodes.NoError)
            {
                this._server.EndOfSession(loadSessionId);
                return ErrorCodes.GenericError;
            }

            this._server.EndOfSession(loadSessionId);

            return ErrorCodes.NoError;
        }

        protected override ErrorCodes InternalExecuteCommand_LoadMDI(object args)
        {
            if (args == null)
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                // The cast happens inside the try, so a non-string args is logged and returns
                // GenericError; otherwise the client's code is returned unchanged.
                return commClient.SetChannelMdiString(this._chanNumber, (string)args);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        protected override ErrorCodes InternalExecuteCommand_ChangeMode(object args)
        {
            if (args == null)
            {
                return ErrorCodes.GenericError;
            }

            ChannelModes chanModes = ChannelModes.Inactive;
            ErrorCodes ec = ErrorCodes.NoError;

            try
            {
                // A rejected request returns the client's code directly, with no session opened.
                // An args that cannot be unboxed to ChannelModes throws, and the catch turns that
                // into GenericError.
                ec = commClient.SetChannelMode(this._chanNumber, (ChannelModes)args);

                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                // If the controller already reports the requested mode, success returns here and
                // no session or polling takes place.
                commClient.GetChannelMode(this._chanNumber, out chanModes);

                if (chanModes == (ChannelModes)args)
                {
                    return ErrorCodes.NoError;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            Guid SessioGuid = this._server.StartOfSession(SessionReasons.ChangeChanMode);

            int wait_total_ms = 0;
            // The same quantum rule as for reset, based on the mode-change limit.
            int dwWaitQuantum = PcNcConstants.max_ch_change_mode_wait_ms / 20;

            if (dwWaitQuantum < PcNcConstants.wait_quantum_ms)
            {
                dwWaitQuantum = PcNcConstants.wait_quantum_ms;
            }

            try
            {
                while (wait_total_ms < PcNcConstants.max_ch_change_mode_wait_ms)
                {
                    // Progress is reported before the sleep, so the first update shows 0 ms
                    // elapsed; the mode is read after each sleep.
                    this._server.UpdateSessionState(SessioGuid, (UInt32)PcNcConstants.max_ch_change_mode_wait_ms, (UInt32)wait_total_ms);
                    wait_total_ms += dwWaitQuantum;
                    TimeUtilites.SleepDoEvents(dwWaitQuantum);
                    commClient.GetChannelMode(this._chanNumber, out chanModes);

                    if (chanModes == (ChannelModes)args)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception ends polling early. chanModes keeps the last mode read, and the
                // check below decides the result.
                Logger.LogException(e);
            }

            this._server.EndOfSession(SessioGuid);

            // Success requires that the mode read last equals the requested one. A timeout returns
            // GenericError.
            if (chanModes == (ChannelModes)args)
            {
                return ErrorCodes.NoError;
            }

            return ErrorCodes.GenericError;
        }
    }
}
