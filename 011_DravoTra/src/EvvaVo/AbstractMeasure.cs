/*
 * Turns a flat list of diagnostic records into time series, grouped as global signals, per-sensor
 * signals, per-channel signals and per-axis signals. LoadData drives the import. It clears earlier
 * results, adds a Time sample for every record, and then hands the record to a handler chosen by
 * its data type. Each handler looks up or creates the series it needs through the Get...Signal
 * methods before it appends points. The four containers (sensList, nc_signMap, chanList, axesList)
 * are the shared state: Init must create them before any lookup, and Clear empties them in a fixed
 * order. After the import, user-data series get their final data type and kind, and axes are
 * sorted by number.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EvvaVo
{
    /// <summary>
    /// Owns every sensor, channel, axis and global signal built from one load, and calls
    /// DestroyData on each of them when it is cleared.
    /// </summary>
    public class AbstractMeasure
    {
        /// <summary>
        /// Sensors created on demand by GetSensorSignal, one per sensor number; FindSensor scans
        /// this list from its end.
        /// </summary>
        public AbstractTypedList<AbstractMeasureSensor> sensList;
        /// <summary>
        /// Global series keyed by SignalType, so it holds at most one signal per type;
        /// GetMeasureSignal fills it lazily and AddMeasureSignal refuses a second signal of a type
        /// already present.
        /// </summary>
        public Dictionary<SignalType, AbstractMeasureSignal> nc_signMap;
        /// <summary>
        /// Channels created on demand by GetChannelSignal, each with its chanNum and its own set of
        /// signals.
        /// </summary>
        public AbstractTypedList<AbstractMeasureChannel> chanList;
        /// <summary>
        /// Axes created on demand by GetAxisSignal and keyed by axIndex; SortSignals reorders this
        /// list by axis Number after a load.
        /// </summary>
        public AbstractTypedList<AbstractMeasureAxis> axesList;
        /// <summary>
        /// Set by Init once all four containers exist and never reset here, so DestroyData and
        /// Clear empty the containers but keep them for reuse.
        /// </summary>
        public bool isInit;

        /// <summary>
        /// Init is virtual and runs from this constructor, so an override in a derived class
        /// executes before the derived constructor body has set its own fields.
        /// </summary>
        public AbstractMeasure()
        {
            Init();
        }

        /// <summary>
        /// A second call returns NoError at once without recreating the containers; this is why
        /// LoadData can call Init on every load.
        /// </summary>
        public virtual ErrorCodes Init()
        {
            if (isInit)
                return ErrorCodes.NoError;

            // If any allocation throws, the exception is logged and NullPointer is reported.
            // isInit then stays false, and the containers created before the failure stay
            // assigned.
            try
            {
                sensList = new AbstractTypedList<AbstractMeasureSensor>();
                nc_signMap = new Dictionary<SignalType, AbstractMeasureSignal>();
                chanList = new AbstractTypedList<AbstractMeasureChannel>();
                axesList = new AbstractTypedList<AbstractMeasureAxis>();

                isInit = true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.NullPointer;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Behaves like Clear here. The lists stay allocated and isInit stays true, so the object
        /// can load data again afterwards.
        /// </summary>
        public virtual void DestroyData()
        {
            Clear();
        }


        /// <summary>
        /// Empties axes, then channels, then global signals, then sensors, and calls DestroyData on
        /// each object it removes. Any list that is null is skipped, so this also works on an
        /// object whose Init failed part way.
        /// </summary>
        public virtual void Clear()
        {
            int i = 0;
            AbstractMeasureAxis axis = null;
            AbstractMeasureChannel chan = null;
            AbstractMeasureSensor sensor = null;

            if (axesList != null)
            {
                // Walking from the last index down to zero keeps the remaining indexes valid while
                // items are removed. A forward walk would skip the item that slides into each
                // removed slot.
                i = axesList.GetCount() - 1;
                while (i >= 0)
                {
                    // GetAt reports through its return code and its ref argument. An entry it
                    // cannot read, or a null entry, is skipped rather than ending the walk, and
                    // the final Clear drops it.
                    if (axesList.GetAt(i, ref axis) == ErrorCodes.NoError)
                    {
                        if (axis != null)
                        {
                            // The axis leaves the list before DestroyData runs, so it can no
                            // longer be reached through axesList while it is torn down.
                            axesList.Remove(axis);
                            axis.DestroyData();
                        }
                    }
                    i--;
                }
                axesList.Clear();
            }

            if (chanList != null)
            {
                i = chanList.GetCount() - 1;
                while (i >= 0)
                {
                    if (chanList.GetAt(i, ref chan) == ErrorCodes.NoError)
                    {
                        if (chan != null)
                        {
                            // Channels are removed and destroyed in the same order as axes.
                            chanList.Remove(chan);
                            chan.DestroyData();
                        }
                    }
                    i--;
                }
                chanList.Clear();
            }

            if (nc_signMap != null)
            {
                // Signals are destroyed in place while the values are enumerated, and the map is
                // emptied only afterwards, because removing keys during the foreach would
                // invalidate the enumerator.
                foreach (AbstractMeasureSignal signal in nc_signMap.Values)
                {
                    if (signal != null)
                        signal.DestroyData();
                }
                nc_signMap.Clear();
            }

            if (sensList != null)
            {
                // Sensors are released last, after the global signals.
                i = sensList.GetCount() - 1;
                while (i >= 0)
                {
                    if (sensList.GetAt(i, ref sensor) == ErrorCodes.NoError)
                    {
                        if (sensor != null)
                        {
                            sensList.Remove(sensor);
                            sensor.DestroyData();
                        }
                    }
                    i--;
                }
                sensList.Clear();
            }
        }

        /// <summary>
        /// Linear search from the end of sensList, so if two sensors share a number, the one added
        /// last is returned. Returns null when the list is missing or empty, or when nothing
        /// matches.
        /// </summary>
        public virtual AbstractMeasureSensor FindSensor(int sensorNum)
        {
            AbstractMeasureSensor sensor = null;

            if (sensList != null)
            {
                int i = sensList.GetCount() - 1;
                while (i >= 0)
                {
                    // An unreadable or null entry is passed over, and the search goes on with the
                    // previous index.
                    if (sensList.GetAt(i, ref sensor) == ErrorCodes.NoError && sensor != null)
                    {
                        if (sensor.sensorNum == sensorNum)
                            return sensor;
                    }
                    i--;
                }
            }

            return null;
        }


        /// <summary>
        /// Same backward search as FindSensor, matching on chanNum.
        /// </summary>
        public virtual AbstractMeasureChannel FindChannel(int chanNum)
        {
            AbstractMeasureChannel chan = null;

            if (chanList != null)
            {
                int i = chanList.GetCount() - 1;
                while (i >= 0)
                {
                    if (chanList.GetAt(i, ref chan) == ErrorCodes.NoError && chan != null)
                    {
                        if (chan.chanNum == chanNum)
                            return chan;
                    }
                    i--;
                }
            }

            return null;
        }

        /// <summary>
        /// Same backward search, matching on axIndex and not on the Number that SortSignals uses.
        /// </summary>
        public virtual AbstractMeasureAxis FindAxis(int axIndex)
        {
            AbstractMeasureAxis axis = null;

            if (axesList != null)
            {
                int i = axesList.GetCount() - 1;
                while (i >= 0)
                {
                    if (axesList.GetAt(i, ref axis) == ErrorCodes.NoError && axis != null)
                    {
                        if (axis.axIndex == axIndex)
                            return axis;
                    }
                    i--;
                }
            }

            return null;
        }

        /// <summary>
        /// The back-reference to this measure is set before the insert, so it points here even if
        /// the insert then fails. Dictionary.Add throws on a duplicate key; that exception is
        /// logged and turned into GenericError, so a second signal of the same type is never
        /// stored.
        /// </summary>
        public virtual ErrorCodes AddMeasureSignal(AbstractMeasureSignal signal)
        {
            if (signal == null || nc_signMap == null)
                return ErrorCodes.NullPointer;

            signal.measure = this;

            try
            {
                nc_signMap.Add(signal.Type, signal);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Removal goes by signal.Type alone, so whatever signal is stored under that type is
        /// dropped, whether or not it is this instance. Removing a type that is absent is not an
        /// error, and NoError is returned.
        /// </summary>
        public virtual ErrorCodes RemoveMeasureSignal(AbstractMeasureSignal signal)
        {
            if (signal == null || nc_signMap == null)
                return ErrorCodes.NullPointer;

            try
            {
                nc_signMap.Remove(signal.Type);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Checks the key first so that a missing type yields null, because the indexer alone would
        /// throw KeyNotFoundException.
        /// </summary>
        public virtual AbstractMeasureSignal FindMeasureSignal(SignalType type)
        {
            if (nc_signMap == null || !nc_signMap.ContainsKey(type))
                return null;

            return nc_signMap[type];
        }

        /// <summary>
        /// Find-or-create for global signals. An existing entry is returned unchanged; otherwise a
        /// new signal gets its kind and data type from the switch and is stored. For example,
        /// NcTickTime yields an AXIS_SIGNAL of Int32, Time an AXIS_SIGNAL of UInt64, and NcUserData
        /// a USER_SIGNAL left at Double until PostProcessUserDataSignal retypes it.
        /// </summary>
        public virtual AbstractMeasureSignal GetMeasureSignal(SignalType type)
        {
            AbstractMeasureSignal signal = null;

            signal = FindMeasureSignal(type);

            if (signal == null)
            {
                signal = new AbstractMeasureSignal(this);
                // A failed Init returns null before the signal is registered, so nothing partial
                // is left in the map.
                if (signal.Init() != ErrorCodes.NoError)
                    return null;

                // The back-reference is set explicitly here, whatever the constructor did with its
                // argument.
                signal.measure = this;

                signal.type = type;
                // Double is the default. Only the types listed below override it.
                signal.dataType = DiagUserDataType.Double;

                // Each listed case sets the kind and, for all but NcUserData, the data type. Any
                // type not listed, such as a channel or axis type, reaches default and returns
                // null, so those types never enter nc_signMap through this method.
                switch (type)
                {
                    case SignalType.Time:
                        signal.kind = SignalKind.AXIS_SIGNAL;
                        signal.dataType = DiagUserDataType.UInt64;
                        break;
                    case SignalType.DbgDrvTickTime:
                    case SignalType.DbgDrvWorkTime:
                    case SignalType.SoftPlcTickTime:
                    case SignalType.SoftPlcWorkTime:
                    case SignalType.SoftPlcIoReadTime:
                    case SignalType.SoftPlcIoWriteTime:
                    case SignalType.EthercatTickTime:
                    case SignalType.EthercatWorkTime:
                    case SignalType.EthercatIoReadTime:
                    case SignalType.EthercatIoWriteTime:
                    case SignalType.NcTickTime:
                    case SignalType.NcWorkTime:
                        signal.kind = SignalKind.AXIS_SIGNAL;
                        signal.dataType = DiagUserDataType.Int32;
                        break;
                    case SignalType.DbgDrvSig1:
                    case SignalType.DbgDrvSig2:
                    case SignalType.DbgDrvSig3:
                    case SignalType.DbgDrvSig4:
                    case SignalType.DbgDrvSig5:
                    case SignalType.DbgDrvSig6:
                    case SignalType.DbgDrvSig7:
                    case SignalType.DbgDrvSig8:
                    case SignalType.DbgDrvSig9:
                    case SignalType.DbgDrvSig10:
                    case SignalType.SoftPlcSig1:
                    case SignalType.SoftPlcSig2:
                    case SignalType.SoftPlcSig3:
                    case SignalType.SoftPlcSig4:
                    case SignalType.SoftPlcSig5:
                    case SignalType.SoftPlcSig6:
                    case SignalType.SoftPlcSig7:
                    case SignalType.SoftPlcSig8:
                    case SignalType.EthercatSig1:
                    case SignalType.EthercatSig2:
                    case SignalType.EthercatSig3:
                    case SignalType.EthercatSig4:
                    case SignalType.EthercatSig5:
                    case SignalType.EthercatSig6:
                    case SignalType.EthercatSig7:
                    case SignalType.EthercatSig8:
                    case SignalType.NcSig1:
                    case SignalType.NcSig2:
                    case SignalType.NcSig3:
                    case SignalType.NcSig4:
                    case SignalType.NcSig5:
                    case SignalType.NcSig6:
                        signal.kind = SignalKind.AXIS_SIGNAL;
                        signal.dataType = DiagUserDataType.Int32;
                        break;
                    // NcUserData keeps the Double default; its real type is chosen after the
                    // import from the points it received.
                    case SignalType.NcUserData:
                        signal.kind = SignalKind.USER_SIGNAL;
                        break;
                    default:
                        return null;
                }

                // If the add fails, the caller gets null instead of a signal that is not in the
                // map.
                if (AddMeasureSignal(signal) != ErrorCodes.NoError)
                    return null;
            }

            return signal;
        }

        /// <summary>
        /// Only the three sensor signal types are accepted. Anything else returns null before a
        /// sensor is looked up or created.
        /// </summary>
        public virtual AbstractMeasureSignal GetSensorSignal(byte sensorNum, SignalType type)
        {
            AbstractMeasureSensor sensor = null;
            AbstractMeasureSignal signal = null;

            if (type != SignalType.Sensor32 &&
                type != SignalType.SensorBool &&
                type != SignalType.SensorTyped)
                return null;

            sensor = FindSensor(sensorNum);

            // A missing sensor is created with this number, initialised against this measure and
            // appended to sensList, so the next call with the same number finds it.
            if (sensor == null)
            {
                sensor = new AbstractMeasureSensor(sensorNum);
                if (sensor.Init(this) != ErrorCodes.NoError)
                    return null;

                // If the sensor cannot be stored, null is returned and the new sensor is not used.
                if (sensList.Add(sensor) != ErrorCodes.NoError)
                    return null;
            }

            // The sensor already holds one signal per sensor type, so no signal is created here.
            // After the gate at the top, the last else can only mean SensorBool.
            if (type == SignalType.SensorTyped)
                signal = sensor.signal_typed;
            else
            if (type == SignalType.Sensor32)
                signal = sensor.signal_32;
            else
                signal = sensor.signal_bool;

            return signal;
        }

        /// <summary>
        /// Find-or-create for a channel and then for one of its signals. A channel created here
        /// stays in chanList even when the switch below then rejects the requested type.
        /// </summary>
        public virtual AbstractMeasureSignal GetChannelSignal(byte chanNum, SignalType type)
        {
            AbstractMeasureChannel chan = null;
            AbstractMeasureSignal signal = null;

            chan = FindChannel(chanNum);

            if (chan == null)
            {
                chan = new AbstractMeasureChannel();
                if (chan.Init(this) != ErrorCodes.NoError)
                    return null;

                // The channel number is set after Init and before the channel is stored, so
                // FindChannel can match this channel on later calls.
                chan.chanNum = chanNum;

                if (chanList.Add(chan) != ErrorCodes.NoError)
                    return null;
            }

            signal = chan.FindSignal(type);

            if (signal == null)
            {
                // New channel signals start as UInt64, and only ChanUserData changes that, to
                // Double. For example, ChanIpoError gives a STATE_SIGNAL of UInt64 and ChanIpoCmd
                // a USER_SIGNAL of UInt64.
                signal = new AbstractChanMeasureSignal(this);
                if (signal.Init() != ErrorCodes.NoError)
                    return null;

                // The owning channel is recorded before the signal is handed to it.
                signal.channel = chan;
                signal.type = type;
                signal.dataType = DiagUserDataType.UInt64;

                switch (type)
                {
                    case SignalType.ChanState:
                    case SignalType.ChanMode:
                    case SignalType.ChanIpoState:
                    case SignalType.ChanIpoMode:
                    case SignalType.ChanIpoError:
                    case SignalType.ChanFilePos:
				    case SignalType.ChanIpdData:
                        signal.kind = SignalKind.STATE_SIGNAL;
                        break;
                    case SignalType.ChanIpoCmd:
                        signal.kind = SignalKind.USER_SIGNAL;
                        break;
				    // ChanIpoCmdCount is a state series, although it is filled from the same
				    // IpoCmd records that feed the USER_SIGNAL series ChanIpoCmd.
				    case SignalType.ChanIpoCmdCount:
				        signal.kind = SignalKind.STATE_SIGNAL;
                        break;
                    case SignalType.ChanUserData:
                        signal.dataType = DiagUserDataType.Double;
                        signal.kind = SignalKind.USER_SIGNAL;
                        break;
                    default:
                        // For a type not listed, the signal built above is dropped without being
                        // added, and null is returned.
                        return null;
                }

                // The new signal is handed to its channel; if that fails, the caller gets null.
                if (chan.AddSignal(signal) != ErrorCodes.NoError)
                    return null;
            }

            return signal;
        }

        /// <summary>
        /// Find-or-create for an axis and one of its signals, like GetChannelSignal. The axis is
        /// keyed by axIndex and stays in axesList even if the type is then rejected.
        /// </summary>
        public virtual AbstractMeasureSignal GetAxisSignal(byte axIndex, SignalType type)
        {
            AbstractMeasureAxis axis = null;
            AbstractMeasureSignal signal = null;

            axis = FindAxis(axIndex);
            if (axis == null)
            {
                axis = new AbstractMeasureAxis();

                if (axis.Init(this) != ErrorCodes.NoError)
                    return null;

                // axIndex is set before the axis is stored, so FindAxis can match it on the next
                // call.
                axis.axIndex = axIndex;

                if (axesList.Add(axis) != ErrorCodes.NoError)
                    return null;
            }

            signal = axis.FindSignal(type);

            if (signal == null)
            {
                // New axis signals default to Int32; only the flag types switch to Bool.
                signal = new AbstractAxMeasureSignal(this);
                if (signal.Init() != ErrorCodes.NoError)
                    return null;

                signal.axis = axis;
                signal.type = type;
                signal.dataType = DiagUserDataType.Int32;

                // There are three groups: continuous values become AXIS_SIGNAL, state words become
                // STATE_SIGNAL of Int32, and single flags become STATE_SIGNAL of Bool. For
                // example, DrEnable gives a Bool state signal, AxEndPos an Int32 state signal, and
                // AxActPos an Int32 axis signal.
                switch (type)
                {
                    case SignalType.AxActPos:
                    case SignalType.AxActVel:
                    case SignalType.AxDrVel:
                    case SignalType.AxProgVel:
                    case SignalType.AxAccel:
                    case SignalType.AxDrPos:
                    case SignalType.AxEncPos:
                    case SignalType.DrPosCompens:
                    case SignalType.DrDbgSign1:
                    case SignalType.DrDbgSign2:
                    case SignalType.DrCmdPos:
                    case SignalType.DrCmdVel:
                    case SignalType.DrCmdAcc:
                    case SignalType.DrRegVel:
                    case SignalType.DrRelTorq:
                    case SignalType.DrCalcVel:

				    case SignalType.CompAxPos_DrCur_DrCmd:
                    case SignalType.CompAxPos_DrEnc_DrCmd:
                    case SignalType.CompAxPos_DrCur_DrEnc:
                    case SignalType.CompAxVel_DrCur_DrCmd:
                    case SignalType.CompAxVel_DrCalc_DrCmd:
                    case SignalType.CompAxVel_DrReg_DrCmd:
                signal.kind = SignalKind.AXIS_SIGNAL;
                        break;
                    case SignalType.AxEndPos:
                    case SignalType.AxEndVel:
                    case SignalType.DrStatus:
                    case SignalType.AxState:
                    case SignalType.DrCmdMode:
                    case SignalType.DrSwitchFlags:
                        signal.kind = SignalKind.STATE_SIGNAL;
                        break;
                    case SignalType.DrEnable:
                    case SignalType.DrFreqReached:
                    case SignalType.DrReady:
                    case SignalType.DrProbeTriggered:
                    case SignalType.DrIsReferred:
                    case SignalType.DrStopReached:
                    case SignalType.DrEmStop:
                    case SignalType.DrActive:
                    case SignalType.AxStopped:
                    case SignalType.AxIsVel:
                    case SignalType.AxZeroShiftInProgress:
                    case SignalType.AxCanManMov:
                    case SignalType.AxActInProgress:
                    case SignalType.AxJogCmd:
                    case SignalType.AxDeactInProgress:
                    case SignalType.AxOutJogCmd:
                        signal.dataType = DiagUserDataType.Bool;
                        signal.kind = SignalKind.STATE_SIGNAL;
                        break;
                    default:
                        return null;
                }

                // If the axis does not accept the signal, the caller gets null.
                if (axis.AddSignal(signal) != ErrorCodes.NoError)
                    return null;
            }

            return signal;
        }

        /// <summary>
        /// Rebuilds all series from pointsList. Init runs first if needed; if it still fails,
        /// NullPointer is returned and nothing is changed. Series from an earlier load are
        /// destroyed before the list is checked, so a null list leaves the object empty and returns
        /// NullPointer. An empty list leaves only post-processing and sorting to run.
        /// </summary>
        public virtual ErrorCodes LoadData(List<DiagPointData_t> pointsList)
        {
            if (!isInit)
                Init();

            if (!isInit)
                return ErrorCodes.NullPointer;

            // Clear runs before the import so that points from a previous load never mix with the
            // new ones.
            Clear();

            if (pointsList == null)
                return ErrorCodes.NullPointer;

            DiagPointData_t point;

            ErrorCodes result = ErrorCodes.NoError;
            // The count is read once, so the loop covers exactly the records present when it
            // starts.
            int count = pointsList.Count;

            //Import data points
            for (int itIndex = 0; itIndex < count; itIndex++)
            {
                point = pointsList[itIndex];

                // Every record, whatever its kind, adds one sample to the shared Time
                // series. That series therefore has one point per imported record and serves as
                // the common time base.
                result = AddTimePoint(point);

                // ChanState, FilePos, IpoState, IpoCmd and IpdData records all go to AddChanPoint,
                // which switches again on the same data type. A data type not listed here adds
                // nothing beyond its Time sample.
                switch (point.header.data_type)
                {
                    case DiagDataType.DbgNc:
                        result = AddDbgNcPoint(point);
                        break;
                    case DiagDataType.DbgSoftPlc:
                        result = AddDbgSoftPlcPoint(point);
                        break;
                    case DiagDataType.DbgEthercat:
                        result = AddDbgEthercatPoint(point);
                        break;
                    case DiagDataType.DbgDrvData:
                        result = AddDbgDrvPoint(point);
                        break;
                    case DiagDataType.AxisPoint:
                        result = AddAxisPoint(point);
                        break;
                    case DiagDataType.ChanState:
                        result = AddChanPoint(point);
                        break;
                    case DiagDataType.FilePos:
                        result = AddChanPoint(point);
                        break;
                    case DiagDataType.IpoState:
                        result = AddChanPoint(point);
                        break;
                    case DiagDataType.IpoCmd:
                        result = AddChanPoint(point);
                        break;
                    case DiagDataType.User:
						// User measurements for channel 0 go to the global NcUserData
						// series. Any other channel number goes to the ChanUserData series of
						// that channel.
						if (point.user_data.chanNum == 0)
							result = AddUserMeasPoint(point);
						else
	                        result = AddChanPoint(point);
                        break;
                    case DiagDataType.IpdData:
                        result = AddChanPoint(point);
                        break;
                    case DiagDataType.Sensor:
                        result = AddSensorPoint(point);
                        break;
                }

            }

            // Post-processing and sorting run only when the status held in result after the loop
            // is NoError. Otherwise that status is returned, and the series keep their creation
            // types and their unsorted order.
            if (result != ErrorCodes.NoError)
                return result;

            // User-data retyping has to follow the full import, because it needs every point of a
            // series to decide the type.
            PostProcessUserData();

            SortSignals();

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Orders axes by Number with the nested comparer, then has each axis order its own
        /// signals. With no axes, there is nothing to do. Channels, sensors and global signals are
        /// not reordered here. An exception from either step is logged, and the method returns with
        /// the order reached so far.
        /// </summary>
        protected virtual void SortSignals()
        {
            if (axesList == null || axesList.Count <= 0)
                return;

            try
            {
                axesList.Sort(new AbstractMeasureAxisComparer());

                foreach (AbstractMeasureAxis axis in axesList)
                {
                    axis.SortSignals();
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return;
            }
        }

        /// <summary>
        /// Finalises the global NcUserData series and each channel's ChanUserData series through
        /// PostProcessUserDataSignal.
        /// </summary>
        protected virtual void PostProcessUserData()
        {
            AbstractMeasureChannel chan = null;
            AbstractMeasureSignal signal = null;

            // GetMeasureSignal creates NcUserData even when no channel-0 user record arrived, so
            // the series is removed again at once when it holds no points.
            signal = GetMeasureSignal(SignalType.NcUserData);
            if (signal != null)
            {
                PostProcessUserDataSignal(signal);

                if (signal.pointList == null || signal.pointList.Count <= 0)
                    RemoveMeasureSignal(signal);
            }

            if (chanList == null)
                return;

            int length = chanList.GetCount();
            for (int itIndex = 0; itIndex < length; itIndex++)
            {
                // Null channel entries, and channels without a ChanUserData series, are skipped.
                chan = chanList[itIndex];

                if (chan == null)
                    continue;

                signal = chan.FindSignal(SignalType.ChanUserData);
                if (signal != null)
                {
                    PostProcessUserDataSignal(signal);

                    if (signal.pointList == null || signal.pointList.Count <= 0)
                        RemoveMeasureSignal(signal);
                }
            }
        }

        /// <summary>
        /// Sets the data type and kind of a user-data series from the types its points carry. A
        /// single-point series takes that point's type and stays a USER_SIGNAL. With several
        /// points, the series becomes an AXIS_SIGNAL of the common type only if every point is a
        /// UserMeasPoint of the same type and that type passes the check below. Example: three
        /// UInt32 points give an AXIS_SIGNAL of UInt32, while UInt32, UInt32, Double leaves the
        /// series unchanged.
        /// </summary>
        protected virtual void PostProcessUserDataSignal(AbstractMeasureSignal signal)
        {
            if (signal == null || signal.pointList == null)
                return;

            int count = signal.pointList.GetCount();

            if (count <= 0)
                return;

            // Only UserMeasPoint carries a user type. If the first point is of another class, the
            // series is left as it is.
            UserMeasPoint p = signal.pointList[0] as UserMeasPoint;
            if (p == null)
                return;

            DiagUserDataType first_type = p.type;

            if (count == 1)
            {
                signal.dataType = first_type;
                signal.kind = SignalKind.USER_SIGNAL;
                return;
            }

            // When there are several points, a series that is already double is left as it is.
            // Types strictly between None and UInt32 also stay with the kind and type
            // set at creation, and are never promoted to a plotted axis series.
            if (first_type == DiagUserDataType.Double || (first_type > DiagUserDataType.None && first_type < DiagUserDataType.UInt32))
                return;

            // The loop starts at 1 because point 0 already supplied first_type. The first point
            // that is not a UserMeasPoint, or that has a different type, ends the method without a
            // change.
            for (int i = 1; i < count; i++)
            {
                p = signal.pointList[i] as UserMeasPoint;
                if (p == null)
                    return;

                if (p.type != first_type)
                    return;
            }

            // This is reached only when every point shares first_type.
            signal.dataType = first_type;
            signal.kind = SignalKind.AXIS_SIGNAL;
        }

        /// <summary>
        /// Makes a point stamped with the record's tick count and relative time, and the caller
        /// then sets its value. All four debug handlers use it, so their stamps match the Time
        /// sample of the same record.
        /// </summary>
        protected virtual AbstractMeasPoint CreateBasePoint(DiagPointData_t point_data)
        {
            AbstractMeasPoint result = new AbstractMeasPoint()
            {
                tick_count = point_data.header.tick_count,
                rel_time_mks = point_data.header.rel_time_mks
            };

            return result;
        }

        /// <summary>
        /// Each flag in an NC debug record enables one series: tick time, work time and six general
        /// signals. use_sig[k] is paired with signals[k] and stored in NcSig(k+1). Example: if only
        /// use_sig[2] is set, signals[2] goes to NcSig3, and no other NC debug series gets a point
        /// from this record. The first failing series ends the method, and later series get no
        /// point from this record.
        /// </summary>
        protected virtual ErrorCodes AddDbgNcPoint(DiagPointData_t point_data)
        {
            AbstractMeasureSignal signal = null;
            ErrorCodes result = ErrorCodes.NoError;
            AbstractMeasPoint point = null;
            DiagNcDbgDataPoint_t dbg_data = point_data.dbgNcData;

            // With a zero flag, no point is added and GetMeasureSignal is not called, so a series
            // that is never flagged is never created.
            if (dbg_data._data.flags.uint8_meas_tick != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.tick_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcTickTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_meas_worktime != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.worktime_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcWorkTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //NcSig1
            if (dbg_data._data.flags.uint8_use_sig[0] != 0)
            {
                // Each block builds a new point, so no point object is added to more than one
                // series.
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[0], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcSig1);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //NcSig2
            if (dbg_data._data.flags.uint8_use_sig[1] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[1], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcSig2);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //NcSig3
            if (dbg_data._data.flags.uint8_use_sig[2] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[2], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcSig3);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //NcSig4
            if (dbg_data._data.flags.uint8_use_sig[3] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[3], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcSig4);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //NcSig5
            if (dbg_data._data.flags.uint8_use_sig[4] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[4], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcSig5);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //NcSig6
            if (dbg_data._data.flags.uint8_use_sig[5] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[5], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.NcSig6);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Follows the same pattern as AddDbgNcPoint, with four timing values (tick, work, I/O
        /// read, I/O write) and eight general signals. use_sig[0] through use_sig[7] map to
        /// SoftPlcSig1 through SoftPlcSig8.
        /// </summary>
        protected virtual ErrorCodes AddDbgSoftPlcPoint(DiagPointData_t point_data)
        {
            AbstractMeasureSignal signal = null;
            ErrorCodes result = ErrorCodes.NoError;
            AbstractMeasPoint point = null;
            DiagSoftPlcDbgDataPoint_t dbg_data = point_data.dbgSoftPlcData;

            if (dbg_data._data.flags.uint8_meas_tick != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.tick_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcTickTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_meas_worktime != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.worktime_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcWorkTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            // I/O read and write durations have their own flags, so either can be present without
            // the other.
            if (dbg_data._data.flags.uint8_meas_io_read != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.io_read_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcIoReadTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_meas_io_write != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.io_write_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcIoWriteTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            // From here on, the flag index k selects signals[k] and the series SoftPlcSig(k+1).
            if (dbg_data._data.flags.uint8_use_sig[0] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[0], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig1);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[1] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[1], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig2);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[2] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[2], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig3);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[3] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[3], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig4);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[4] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[4], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig5);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[5] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[5], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig6);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[6] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[6], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig7);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[7] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[7], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.SoftPlcSig8);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same layout as AddDbgSoftPlcPoint, written to the Ethercat series: four timing values,
        /// then EthercatSig1 through EthercatSig8 from use_sig[0] through use_sig[7].
        /// </summary>
        protected virtual ErrorCodes AddDbgEthercatPoint(DiagPointData_t point_data)
        {
            AbstractMeasureSignal signal = null;
            ErrorCodes result = ErrorCodes.NoError;
            AbstractMeasPoint point = null;
            DiagEthercatDbgDataPoint_t dbg_data = point_data.dbgEthercatData;

            if (dbg_data._data.flags.uint8_meas_tick != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.tick_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatTickTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_meas_worktime != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.worktime_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatWorkTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_meas_io_read != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.io_read_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatIoReadTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_meas_io_write != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.io_write_mks, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatIoWriteTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[0] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[0], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig1);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[1] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[1], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig2);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[2] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[2], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig3);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[3] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[3], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig4);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[4] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[4], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig5);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[5] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[5], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig6);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[6] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[6], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig7);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[7] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[7], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.EthercatSig8);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Drive debug records carry two timing values and ten general signals. use_sig[k] is
        /// paired with signals[k] and goes to DbgDrvSig(k+1), so use_sig[9] fills DbgDrvSig10.
        /// </summary>
        protected virtual ErrorCodes AddDbgDrvPoint(DiagPointData_t point_data)
        {
            AbstractMeasureSignal signal = null;
            ErrorCodes result = ErrorCodes.NoError;
            AbstractMeasPoint point = null;
            DiagDataDbgDrvPoint_t dbg_data = point_data.dbgDrvData;

            // The timing flags here are named meas_nc_tick and meas_nc_worktime, but their values
            // go to DbgDrvTickTime and DbgDrvWorkTime, not to the NC series.
            if (dbg_data._data.flags.uint8_meas_nc_tick != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.meas_nc_tick, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvTickTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_meas_nc_worktime != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.meas_nc_worktime, DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvWorkTime);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //SignalType.DbgDrvSig1
            if (dbg_data._data.flags.uint8_use_sig[0] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[0], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig1);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //SignalType.DbgDrvSig2
            if (dbg_data._data.flags.uint8_use_sig[1] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[1], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig2);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[2] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[2], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig3);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[3] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[3], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig4);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[4] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[4], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig5);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[5] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[5], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig6);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[6] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[6], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig7);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            if (dbg_data._data.flags.uint8_use_sig[7] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[7], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig8);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //SignalType.DbgDrvSig9
            if (dbg_data._data.flags.uint8_use_sig[8] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[8], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig9);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            //DbgDrvSig10
            if (dbg_data._data.flags.uint8_use_sig[9] != 0)
            {
                point = CreateBasePoint(point_data);
                point.SetData(dbg_data._data.signals.signals[9], DiagUserDataType.Int32);

                signal = GetMeasureSignal(SignalType.DbgDrvSig10);
                result = AddDbgPointEnd(signal, point);
                if (result != ErrorCodes.NoError)
                    return result;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Shared tail for the debug handlers. GetMeasureSignal returns null when the type is not
        /// in its switch or the signal cannot be created; that null becomes NullPointer here.
        /// Otherwise the status of AddPoint is passed through.
        /// </summary>
        protected virtual ErrorCodes AddDbgPointEnd(AbstractMeasureSignal signal, AbstractMeasPoint point)
        {
            ErrorCodes result = ErrorCodes.NoError;

            if (signal == null)
                return ErrorCodes.NullPointer;

            result = signal.AddPoint(point);
            if (result != ErrorCodes.NoError)
                return result;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Adds one UInt64 sample holding the record's tick count to the global Time series, and
        /// creates that series on the first record. Example: a record with tick_count 1200 adds the
        /// value 1200, stamped with tick 1200 and the record's relative time.
        /// </summary>
        protected virtual ErrorCodes AddTimePoint(DiagPointData_t point_data)
        {
            AbstractMeasureSignal signal = null;
            ErrorCodes result = ErrorCodes.NoError;
            AbstractMeasPoint point = null;

            point = new AbstractMeasPoint();

            point.tick_count = point_data.header.tick_count;
            point.rel_time_mks = point_data.header.rel_time_mks;

            point.SetData(point.tick_count, DiagUserDataType.UInt64);
            signal = GetMeasureSignal(SignalType.Time);
            // A null here means the Time series could not be created or stored, and the status
            // returned is NullPointer.
            if (signal == null)
                return ErrorCodes.NullPointer;

            result = signal.AddPoint(point);
            if (result != ErrorCodes.NoError)
                return result;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Appends one Int32 value to an axis series. On the series' first point, it also sets the
        /// series' discret_value scale from the record. The axis comes from ax_data.axIndex, so
        /// records for different axes fill separate series of the same type.
        /// </summary>
        protected virtual ErrorCodes AddAxisPoint(DiagPointData_t point_data, int value, SignalType type)
        {
            AbstractMeasureSignal signal = null;
            ErrorCodes result = ErrorCodes.NoError;
            AbstractMeasPoint point = null;

            point = new AbstractMeasPoint();

            point.tick_count = point_data.header.tick_count;
            point.rel_time_mks = point_data.header.rel_time_mks;

            point.SetData(value, DiagUserDataType.Int32);
            signal = GetAxisSignal(point_data.ax_data.axIndex, type);

            if (signal == null)
                return ErrorCodes.NullPointer;

            result = signal.AddPoint(point);

            if (result != ErrorCodes.NoError)
                return result;

            // The scale is set only while the added point's index is zero or less. Later records
            // never change it, even if they carry a different discretisation.
            if (point.index > 0)
                return ErrorCodes.NoError;

            // Velocity series take vel_discr, position series take pos_discr, acceleration series
            // take acc_discr, torque takes a fixed 0.001, and all others, such as DrStatus or
            // DrDbgSign1, take 1. Comparison series are differences of positions or velocities, so
            // they share the scale of those quantities.
            switch (type)
            {
                case SignalType.AxActVel:
                case SignalType.AxDrVel:
                case SignalType.AxProgVel:
                case SignalType.AxEndVel:
                case SignalType.DrRegVel:
                case SignalType.DrCalcVel:
                case SignalType.DrCmdVel:

                case SignalType.CompAxVel_DrCur_DrCmd:
                case SignalType.CompAxVel_DrCalc_DrCmd:
                case SignalType.CompAxVel_DrReg_DrCmd:
                    signal.discret_value = point_data.ax_data.vel_discr;
                    break;
                case SignalType.AxActPos:
                case SignalType.AxDrPos:
                case SignalType.AxEndPos:
                case SignalType.AxEncPos:
                case SignalType.DrCmdPos:
                case SignalType.DrPosCompens:

                case SignalType.CompAxPos_DrCur_DrCmd:
                case SignalType.CompAxPos_DrEnc_DrCmd:
                case SignalType.CompAxPos_DrCur_DrEnc:
                    signal.discret_value = point_data.ax_data.pos_discr;
                    break;

                case SignalType.AxAccel:
                case SignalType.DrCmdAcc:
                    signal.discret_value = point_data.ax_data.acc_discr;
                    break;

                case SignalType.DrRelTorq:
                    signal.discret_value = 0.001;
                    break;
                default:
                    signal.discret_value = 1;
                    break;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Bool counterpart of the int AddAxisPoint overload: it adds one Bool point per call and
        /// sets a scale of 1 on the series' first point.
        /// </summary>
        protected virtual ErrorCodes AddAxisDrStatePoint(DiagPointData_t point_data, bool value, SignalType type)
        {
            AbstractMeasureSignal signal = null;
            ErrorCodes result = ErrorCodes.NoError;
            AbstractMeasPoint point = null;

            point = new AbstractMeasPoint();

            point.tick_count = point_data.header.tick_count;
            point.rel_time_mks = point_data.header.rel_time_mks;

            point.SetData(value, DiagUserDataType.Bool);

            signal = GetAxisSignal(point_data.ax_data.axIndex, type);
            if (signal == null)
                return ErrorCodes.NullPointer;

            result = signal.AddPoint(point);
            if (result != ErrorCodes.NoError)
                return result;

            if (point.index > 0)
                return ErrorCodes.NoError;

            signal.discret_value = 1;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Splits the drive state byte into eight Bool series. Each flag gets a point for every
        /// axis record, true when its bits are set and false otherwise, so all eight series stay
        /// the same length. Example: a byte with only the Enable and Ready bits set writes true to
        /// DrEnable and DrReady and false to the other six. Bits not covered by these eight flags
        /// are ignored.
        /// </summary>
        protected virtual ErrorCodes AddDrStatePoints(DiagPointData_t point_data, byte data)
        {
            ErrorCodes result = ErrorCodes.NoError;
            DriveStateFlags flags = (DriveStateFlags)data;

            // The test (flags & X) == X requires every bit of X to be set, which is the same as a
            // single-bit test when X has one bit.
            if ((flags & DriveStateFlags.Enable) == DriveStateFlags.Enable)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrEnable);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrEnable);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & DriveStateFlags.FreqReached) == DriveStateFlags.FreqReached)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrFreqReached);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrFreqReached);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & DriveStateFlags.Ready) == DriveStateFlags.Ready)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrReady);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrReady);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & DriveStateFlags.ProbeTriggered) == DriveStateFlags.ProbeTriggered)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrProbeTriggered);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrProbeTriggered);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & DriveStateFlags.IsReferred) == DriveStateFlags.IsReferred)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrIsReferred);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrIsReferred);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & DriveStateFlags.StopReached) == DriveStateFlags.StopReached)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrStopReached);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrStopReached);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & DriveStateFlags.EmStop) == DriveStateFlags.EmStop)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrEmStop);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrEmStop);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & DriveStateFlags.Active) == DriveStateFlags.Active)
                result = AddAxisDrStatePoint(point_data, true, SignalType.DrActive);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.DrActive);

            if (result != ErrorCodes.NoError)
                return result;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same scheme as AddDrStatePoints, applied to the axis state byte: eight Bool series from
        /// AxStopped to AxOutJogCmd, each written true or false on every axis record.
        /// </summary>
        protected virtual ErrorCodes AddAxStatePoints(DiagPointData_t point_data, byte data)
        {
            ErrorCodes result = ErrorCodes.NoError;
            AxStateFlags flags = (AxStateFlags)data;

            if ((flags & AxStateFlags.Stopped) == AxStateFlags.Stopped)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxStopped);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxStopped);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & AxStateFlags.IsVel) == AxStateFlags.IsVel)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxIsVel);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxIsVel);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & AxStateFlags.ZeroShiftInProgress) == AxStateFlags.ZeroShiftInProgress)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxZeroShiftInProgress);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxZeroShiftInProgress);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & AxStateFlags.CanManMov) == AxStateFlags.CanManMov)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxCanManMov);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxCanManMov);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & AxStateFlags.ActInProgress) == AxStateFlags.ActInProgress)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxActInProgress);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxActInProgress);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & AxStateFlags.JogCmd) == AxStateFlags.JogCmd)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxJogCmd);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxJogCmd);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & AxStateFlags.DeactInProgress) == AxStateFlags.DeactInProgress)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxDeactInProgress);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxDeactInProgress);

            if (result != ErrorCodes.NoError)
                return result;

            if ((flags & AxStateFlags.OutJogCmd) == AxStateFlags.OutJogCmd)
                result = AddAxisDrStatePoint(point_data, true, SignalType.AxOutJogCmd);
            else
                result = AddAxisDrStatePoint(point_data, false, SignalType.AxOutJogCmd);

            if (result != ErrorCodes.NoError)
                return result;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes every series of one axis record in a fixed order. The first failing series stops
        /// the record, and the series after it get no point from this record.
        /// </summary>
        protected virtual ErrorCodes AddAxisPoint(DiagPointData_t point_data)
        {
            ErrorCodes result = ErrorCodes.NoError;

            result = AddAxisPoint(point_data, point_data.ax_data.axActPos, SignalType.AxActPos);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axDrPos, SignalType.AxDrPos);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axEncPos, SignalType.AxEncPos);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axActVel, SignalType.AxActVel);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axDrVel, SignalType.AxDrVel);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axEndPos, SignalType.AxEndPos);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axEndVel, SignalType.AxEndVel);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axAccel, SignalType.AxAccel);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.cmd_dr_pos, SignalType.DrCmdPos);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.cmd_dr_vel, SignalType.DrCmdVel);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.cur_dr_reg_vel, SignalType.DrRegVel);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.cur_dr_calc_vel, SignalType.DrCalcVel);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.cmd_dr_acc, SignalType.DrCmdAcc);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.pos_compens, SignalType.DrPosCompens);
            if (result != ErrorCodes.NoError)
                return result;

            // State words go through the int overload as Int32 points. GetAxisSignal registers
            // them as STATE_SIGNAL, and they get the default scale of 1.
            result = AddAxisPoint(point_data, point_data.ax_data.drive_status, SignalType.DrStatus);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.dbg_sign1, SignalType.DrDbgSign1);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.dbg_sign2, SignalType.DrDbgSign2);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.curSwitchStateFlags, SignalType.DrSwitchFlags);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.drive_cmd_mode, SignalType.DrCmdMode);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.ax_mot_state, SignalType.AxState);
            if (result != ErrorCodes.NoError)
                return result;

            // Flag bytes are split into separate Bool series rather than stored as one number.
            result = AddDrStatePoints(point_data, point_data.ax_data.drvStateFlags);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxStatePoints(point_data, point_data.ax_data.axStateFlags);
            if (result != ErrorCodes.NoError)
                return result;

            result = AddAxisPoint(point_data, point_data.ax_data.axProgVel, SignalType.AxProgVel);
            if (result != ErrorCodes.NoError)
                return result;

            // The torque value is cast to int before it is stored; its series uses the fixed scale
            // 0.001 set in the int overload.
            result = AddAxisPoint(point_data, (int)point_data.ax_data.cur_dr_torq, SignalType.DrRelTorq);
            if (result != ErrorCodes.NoError)
                return result;

            //CompAxPos_DrCur_DrCmd
            result = AddAxisPoint(point_data, point_data.ax_data.axDrPos - point_data.ax_data.cmd_dr_pos, SignalType.CompAxPos_DrCur_DrCmd);
            // Comparison series are computed from this record's own fields. The value just added
            // is axDrPos minus cmd_dr_pos, so 1005 and 1000 give 5. The next two follow the pair
            // named in each series type, such as axEncPos minus cmd_dr_pos.
            if (result != ErrorCodes.NoError)
                return result;

            //CompAxPos_DrEnc_DrCmd
            result = AddAxisPoint(point_data, point_data.ax_data.axEncPos - point_data.ax_data.cmd_dr_pos, SignalType.CompAxPos_DrEnc_DrCmd);
            if (result != ErrorCodes.NoError)
                return result;

            //CompAxPos_DrCur_DrEnc
            result = AddAxisPoint(point_data, point_data.ax_data.axDrPos - point_data.ax_data.axEncPos, SignalType.CompAxPos_DrCur_DrEnc);
            if (result != ErrorCodes.NoError)
                return result;

            //CompAxVel_DrCur_DrCmd
            result = AddAxisPoint(point_data, point_data.ax_data.axDrVel - point_data.ax_data.cmd_dr_vel, SignalType.CompAxVel_DrCur_DrCmd);
            // Velocity comparisons subtract the commanded velocity cmd_dr_vel from a measured
            // velocity. For example, an axDrVel of 250 against a cmd_dr_vel of 240 stores 10, and
            // the series is scaled by vel_discr.
            if (result != ErrorCodes.NoError)
                return result;

            //CompAxVel_DrCalc_DrCmd
            result = AddAxisPoint(point_data, point_data.ax_data.cur_dr_calc_vel - point_data.ax_data.cmd_dr_vel, SignalType.CompAxVel_DrCalc_DrCmd);
            if (result != ErrorCodes.NoError)
                return result;

            //CompAxVel_DrReg_DrCmd
            result = AddAxisPoint(point_data, point_data.ax_data.cur_dr_reg_vel - point_data.ax_data.cmd_dr_vel, SignalType.CompAxVel_DrReg_DrCmd);
            if (result != ErrorCodes.NoError)
                return result;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Adds channel points for six record types and creates the channel and its series as
        /// needed. Each type reads its channel number from its own part of the record: ch_data,
        /// fp_data, ipo_data, cmd_data, user_data or ipd_data. A ChanState record fills two series
        /// and an IpoState record three, while an IpoCmd record fills ChanIpoCmd and
        /// ChanIpoCmdCount. Any other data type returns NullPointer.
        /// </summary>
        protected virtual ErrorCodes AddChanPoint(DiagPointData_t point_data)
        {
            ErrorCodes result = ErrorCodes.NoError;

            AbstractMeasureSignal signal = null;
            AbstractMeasPoint point = null;
            FilePosMeasPoint fpoint = null;
            IpoCmdMeasPoint cpoint = null;
            UserMeasPoint upoint = null;

            switch (point_data.header.data_type)
            {
                case DiagDataType.ChanState:
                    point = new AbstractMeasPoint();
                    point.tick_count = point_data.header.tick_count;
                    point.rel_time_mks = point_data.header.rel_time_mks;
                    // Both series of a ChanState record carry the same header stamps, so their
                    // points line up in time.
                    point.SetData(point_data.ch_data.chanState, DiagUserDataType.UInt32);
                    signal = GetChannelSignal(point_data.ch_data.chanNum, SignalType.ChanState);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(point);
                    if (result != ErrorCodes.NoError)
                        return result;

                    point = new AbstractMeasPoint();
                    point.tick_count = point_data.header.tick_count;
                    point.rel_time_mks = point_data.header.rel_time_mks;
                    point.SetData(point_data.ch_data.chanMode, DiagUserDataType.UInt32);
                    signal = GetChannelSignal(point_data.ch_data.chanNum, SignalType.ChanMode);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(point);
                    if (result != ErrorCodes.NoError)
                        return result;
                    break;
                case DiagDataType.FilePos:
                    // File position points keep level and version fields alongside the value; the
                    // plotted value is filepos as UInt64.
                    fpoint = new FilePosMeasPoint();
                    fpoint.tick_count = point_data.header.tick_count;
                    fpoint.rel_time_mks = point_data.header.rel_time_mks;
                    fpoint.filepos = point_data.fp_data.filepos;
                    fpoint.level = point_data.fp_data.level;
                    fpoint.subprog_version = point_data.fp_data.subprog_version;
                    fpoint.version = point_data.fp_data.version;
                    fpoint.SetData(point_data.fp_data.filepos, DiagUserDataType.UInt64);

                    signal = GetChannelSignal(point_data.fp_data.chanNum, SignalType.ChanFilePos);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(fpoint);
                    if (result != ErrorCodes.NoError)
                        return result;
                    break;
                case DiagDataType.IpoState:
                    point = new AbstractMeasPoint();
                    point.tick_count = point_data.header.tick_count;
                    point.rel_time_mks = point_data.header.rel_time_mks;
                    point.SetData(point_data.ipo_data.ipoState, DiagUserDataType.UInt32);
                    signal = GetChannelSignal(point_data.ipo_data.chanNum, SignalType.ChanIpoState);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(point);
                    if (result != ErrorCodes.NoError)
                        return result;

                    point = new AbstractMeasPoint();
                    point.tick_count = point_data.header.tick_count;
                    point.rel_time_mks = point_data.header.rel_time_mks;
                    point.SetData(point_data.ipo_data.ipoMode, DiagUserDataType.UInt32);
                    signal = GetChannelSignal(point_data.ipo_data.chanNum, SignalType.ChanIpoMode);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(point);
                    if (result != ErrorCodes.NoError)
                        return result;

                    point = new AbstractMeasPoint();
                    point.tick_count = point_data.header.tick_count;
                    point.rel_time_mks = point_data.header.rel_time_mks;
                    point.SetData(point_data.ipo_data.ipoError, DiagUserDataType.UInt32);
                    signal = GetChannelSignal(point_data.ipo_data.chanNum, SignalType.ChanIpoError);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(point);
                    if (result != ErrorCodes.NoError)
                        return result;
                    break;
                case DiagDataType.IpoCmd:
                    // The command point keeps the command's type, state and flags alongside its
                    // plotted value, which is the file position.
                    cpoint = new IpoCmdMeasPoint();
                    cpoint.tick_count = point_data.header.tick_count;
                    cpoint.rel_time_mks = point_data.header.rel_time_mks;
                    cpoint.filepos = point_data.cmd_data.filepos;
                    cpoint.level = point_data.cmd_data.stack_level;
                    cpoint.SetData(point_data.cmd_data.filepos, DiagUserDataType.UInt64);
                    cpoint.commandType = point_data.cmd_data.commandType;
                    cpoint.commandState = point_data.cmd_data.commandState;
                    cpoint.bLastCommand = point_data.cmd_data.bLastCommand;
                    cpoint.bPreStart = point_data.cmd_data.bPreStart;
                    //Reserved
                    cpoint.reserve = point_data.cmd_data.reserve;

                    signal = GetChannelSignal(point_data.cmd_data.chanNum, SignalType.ChanIpoCmd);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(cpoint);

                    if (result != ErrorCodes.NoError)
                        return result;

					// A second, plain point stores cmd_count in its own ChanIpoCmdCount series, so
					// the command count can be plotted apart from the command series.
					point = new AbstractMeasPoint();
                    point.tick_count = point_data.header.tick_count;
                    point.rel_time_mks = point_data.header.rel_time_mks;
					point.SetData(point_data.cmd_data.cmd_count, DiagUserDataType.UInt64);

					signal = GetChannelSignal(point_data.cmd_data.chanNum, SignalType.ChanIpoCmdCount);
					if (signal == null)
					return ErrorCodes.NullPointer;

					result = signal.AddPoint(point);

					if (result != ErrorCodes.NoError)
						return result;

					break;
				case DiagDataType.User:
                    // User points keep the raw data with its declared type and byte size. The type
                    // stored here is what PostProcessUserDataSignal compares across the series.
                    upoint = new UserMeasPoint();
                    upoint.tick_count = point_data.header.tick_count;
                    upoint.rel_time_mks = point_data.header.rel_time_mks;
                    upoint.SetData(point_data.user_data.data, point_data.user_data.type);
                    upoint.size_in_bytes = point_data.user_data.size_in_bytes;
                    upoint.type = point_data.user_data.type;
                    // LoadData sends only records with a nonzero channel number here; this method
                    // does not check the number itself.
                    signal = GetChannelSignal(point_data.user_data.chanNum, SignalType.ChanUserData);
                    if (signal == null)
                        return ErrorCodes.NullPointer;

                    result = signal.AddPoint(upoint);

                    if (result != ErrorCodes.NoError)
                        return result;
                    break;

                case DiagDataType.IpdData:
					// For IPD data, the size is the only value stored.
					point = new AbstractMeasPoint();
                    point.tick_count = point_data.header.tick_count;
                    point.rel_time_mks = point_data.header.rel_time_mks;
					point.SetData(point_data.ipd_data.size, DiagUserDataType.UInt64);

					signal = GetChannelSignal(point_data.ipd_data.chanNum, SignalType.ChanIpdData);
					if (signal == null)
						return ErrorCodes.NullPointer;

					result = signal.AddPoint(point);

					if (result != ErrorCodes.NoError)
						return result;

                    break;
                default:
                    return ErrorCodes.NullPointer;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Stores a channel-0 user record in the global NcUserData series. Only User records are
        /// accepted; any other data type returns NullPointer without adding a point.
        /// </summary>
        protected virtual ErrorCodes AddUserMeasPoint(DiagPointData_t point_data)
        {
            ErrorCodes result = ErrorCodes.NoError;

            AbstractMeasureSignal signal = null;
            UserMeasPoint upoint = null;

            if (point_data.header.data_type == DiagDataType.User)
            {
                upoint = new UserMeasPoint();
                upoint.tick_count = point_data.header.tick_count;
                upoint.rel_time_mks = point_data.header.rel_time_mks;
                upoint.SetData(point_data.user_data.data, point_data.user_data.type);
                upoint.size_in_bytes = point_data.user_data.size_in_bytes;
                upoint.type = point_data.user_data.type;
                signal = GetMeasureSignal(SignalType.NcUserData);
                if (signal == null)
                    return ErrorCodes.NullPointer;

                result = signal.AddPoint(upoint);

                if (result != ErrorCodes.NoError)
                    return result;
            }
            else
            {
                return ErrorCodes.NullPointer;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes one sensor record into three series of the same sensor: the typed value, the
        /// 32-bit value and the Bool value. Sensor numbers are one higher than the record's
        /// sensorIndex, so sensorIndex 0 is stored under sensor 1 and sensorIndex 4 under sensor 5.
        /// The first failing series ends the method.
        /// </summary>
        protected virtual ErrorCodes AddSensorPoint(DiagPointData_t point_data)
        {
            ErrorCodes result = ErrorCodes.NoError;

            AbstractMeasureSignal signal = null;
            SensorPoint point = null;
            byte sensorNum = (byte)(point_data.sensor_data.sensorIndex + 1);

            signal = GetSensorSignal(sensorNum, SignalType.SensorTyped);
            if (signal == null)
                return ErrorCodes.NullPointer;

            point = new SensorPoint();
            // The point's index is set to the record's sensor index, the same value for all three
            // points.
            point.index = point_data.sensor_data.sensorIndex;
            point.tick_count = point_data.header.tick_count;
            point.rel_time_mks = point_data.header.rel_time_mks;
            // The typed value is passed with DiagUserDataType.None, so no concrete user type is
            // set here.
            point.SetData(point_data.sensor_data.typed_value, DiagUserDataType.None);

            result = signal.AddPoint(point);
            if (result != ErrorCodes.NoError)
                return result;

            signal = GetSensorSignal(sensorNum, SignalType.Sensor32);
            if (signal == null)
                return ErrorCodes.NullPointer;

            point = new SensorPoint();
            point.index = point_data.sensor_data.sensorIndex;
            point.tick_count = point_data.header.tick_count;
            point.rel_time_mks = point_data.header.rel_time_mks;
            point.SetData(point_data.sensor_data.sint32_value, DiagUserDataType.Int32);

            result = signal.AddPoint(point);
            if (result != ErrorCodes.NoError)
                return result;

            signal = GetSensorSignal(sensorNum, SignalType.SensorBool);
            if (signal == null)
                return ErrorCodes.NullPointer;

            point = new SensorPoint();
            point.index = point_data.sensor_data.sensorIndex;
            point.tick_count = point_data.header.tick_count;
            point.rel_time_mks = point_data.header.rel_time_mks;
            point.SetData(point_data.sensor_data.bool_value, DiagUserDataType.Bool);

            result = signal.AddPoint(point);
            if (result != ErrorCodes.NoError)
                return result;

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Orders axes by Number in ascending order; for example, Numbers 3, 1, 2 sort to 1, 2, 3.
        /// </summary>
        public class AbstractMeasureAxisComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                AbstractMeasureAxis axis_left = x as AbstractMeasureAxis;
                AbstractMeasureAxis axis_right = y as AbstractMeasureAxis;

                // Arguments that are not axes compare as equal, so they do not cause an exception
                // during sorting.
                if (axis_left == null || axis_right == null)
                    return 0;

                if (axis_left.Number == axis_right.Number)
                    return 0;

                if (axis_left.Number < axis_right.Number)
                    return -1;

                return 1;
            }
        }

    }
}
