using System;
using System.Runtime.CompilerServices;
using EvvaVo;

namespace PcNcCommClient
{
    /// <summary>
    /// Клиент (фасад) для csharp клиентского программного интерфейса: реализация всех запросов к серверу.
    /// </summary>
    public partial class AbstractCommClient : AbstractServer,
        INcFunctions,
        ISimpleNcFunctions,
        ISimpleSercosFunctions,
        IXdataFunctions,
        IMachParamFunctions,
        ICompensationsFunctions,
        IToolTableFunctions,
        IZeroShiftTableFunctions,
        ISimpleSoftPlcHandler
    {
        #region Interface INcFunctions

        /// <summary>
        /// Получить флаги пустых и занятых конвейеров канала ЧПУ.
        /// </summary>
        public virtual ErrorCodes GetChannelPipesState(int channelNum, out ChannelPipesFlags empty, out ChannelPipesFlags busy)
        {
            empty = 0;
            busy = 0;
            byte[] sendBuf = null;
            int emptyValue, busyValue;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanPipesState);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                ErrorCodes ret = ReceiveTwoIntData(sendBuf, out emptyValue, out busyValue);
                empty = (ChannelPipesFlags)emptyValue;
                busy = (ChannelPipesFlags)busyValue;
                return ret;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Прервать процедуру слежения value во внутренней переменной смещения ручной коррекции перемещений оси.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelDoubleData, которая зарегистрирована.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanFeedOverride(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedrateOverride);
                if (!ncRequest.Serialize(out sendBuf)) 
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The local delegate is removed only after the controller confirms the watch was
                // stopped. If the request fails, dlg stays subscribed and the method returns
                // GenericError.
                ChangeChannelFeedOver -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Установить внешнее смещение ручной коррекции перемещений оси во внутреннюю переменную.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="over">value (0 .. 2.55).</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes SetChannelExternFeedOverride(int channelNum, double over)
        {
            // A negative override cannot be represented by the unsigned value sent to the
            // controller, so it is rejected before any request is built.
            if (over < 0) return ErrorCodes.GenericError;
            byte[] sendBuf = null;
            UInt32 ucOver = 0;
            try
            {
                // Scales the fractional override into an integer with round-half-up: Ceiling(x -
                // 0.5) rounds to the nearest integer, with exact halves going down (2.5 becomes 2,
                // 2.6 becomes 3). The result is cast to UInt32, which is why negative input is
                // rejected above.
                ucOver = (UInt32)Math.Ceiling(over * PcNcConstants.ExternalFeedOver_1_C - 0.5);
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                if (!ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanExternFeedOver))
                    return ErrorCodes.GenericError;
                // The scaled override goes to the controller as the 4 bytes of a UInt32 in host
                // byte order, and the declared size below must match that length.
                ncRequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(ucOver);
                ncRequest.MainType.channelRequest.transferredToNcDataSize = 4;
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(sendBuf);
        }

        /// <summary>
        /// Получить внешнее смещение ручной коррекции перемещений оси во внутреннюю переменную.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="over">value (0 .. 2.55).</param>
        /// <param name="version">version данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelExternFeedOverride(int channelNum, out double over, out int version)
        {
            over = 0;
            version = 0;
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanExternFeedOver);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            int over_int;
            // The controller returns the override as a scaled integer together with a data version
            // counter.
            ErrorCodes res = ReceiveIntDataVers(sendBuf, out over_int, out version);
            // Reverses the scaling done by SetChannelExternFeedOverride: the raw integer from the
            // controller is divided by PcNcConstants.ExternalFeedOver_1_C to get back the
            // fractional override.
            over = over_int / PcNcConstants.ExternalFeedOver_1_C;
            return res;
        }

        /// <summary>
        /// Получить внешнее смещение ручной коррекции перемещений оси во внутреннюю переменную.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="over">value (0 .. 2.55).</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelExternFeedOverride(int channelNum, out double over)
        {
            int version;
            // Convenience overload that drops the data version.
            return GetChannelExternFeedOverride(channelNum, out over, out version);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения value во внутренней переменной смещения ручной коррекции перемещений оси.
        /// Процедура будет вызвана в случае изменения переменной в структуре данных канала ЧПУ. 
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelDoubleData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanExternFeedOverride(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanExternFeedOver);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The callback is subscribed only after the controller accepts the watch request,
                // so a rejected request leaves no handler attached. Calling this twice with the
                // same dlg subscribes it twice.
                ChangeChannelExternFeedOver += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения value во внутренней переменной смещения ручной коррекции перемещений оси.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelDoubleData, которая зарегистрирована.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanExternFeedOverride(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanExternFeedOver);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The handler is unsubscribed only on a confirmed break. Removing a delegate that
                // was never added leaves the event unchanged.
                ChangeChannelExternFeedOver -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить текущую feedrate обработки.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="d_value">Текущая feedrate обработки.</param>
        /// <param name="version">version данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelFeedrate(int channelNum, out double d_value, out int version)
        {
            d_value = 0;
            version = 0;
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedrate);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // Feedrate comes back directly as a double with an int version, so no scaling is
            // applied on this side.
            return ReceiveDoubleDataInt(sendBuf, out d_value, out version);
        }

        /// <summary>
        /// Получить текущую feedrate обработки.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="d_value">Текущая feedrate обработки.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelFeedrate(int channelNum, out double d_value)
        {
            int version;
            // Convenience overload that drops the data version.
            return GetChannelFeedrate(channelNum, out d_value, out version);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения за текущей feedrate обработки.
        /// Процедура будет вызвана в случае изменения переменной feedrate в структуре данных канала ЧПУ. 
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelDoubleData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanFeedrate(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedrate);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // Watch handlers are stored in client-side events; the controller only starts or
                // stops sending changes.
                ChangeChannelFeedrate += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения за текущей feedrate обработки.
        /// Процедура отслеживания будет вызвана в случае изменения переменной feedrate в структуре данных канала ЧПУ.  
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelDoubleData, которая зарегистрирована.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanFeedrate(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedrate);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                ChangeChannelFeedrate -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить состояние блока предварительной подготовки.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="sizeInBytes">Размер блока предварительной подготовки, байт.</param>
        /// <param name="dataSizeInBytes">Количество байт записанных в блок предварительной подготовки.</param>
        /// <param name="version">version данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelIpdBufferState(int channelNum, out uint sizeInBytes, out uint dataSizeInBytes, out int version)
        {
            sizeInBytes = 0;
            dataSizeInBytes = 0;
            version = 0;
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpdBufferState);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // The first value is the buffer capacity and the second is how many bytes it holds,
            // both in bytes, followed by the version.
            return ReceiveTwoUIntDataVers(sendBuf, out sizeInBytes, out dataSizeInBytes, out version);
        }

        /// <summary>
        /// Получить состояние блока предварительной подготовки.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="sizeInBytes">Размер блока предварительной подготовки, байт.</param>
        /// <param name="dataSizeInBytes">Количество байт записанных в блок предварительной подготовки.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelIpdBufferState(int channelNum, out uint sizeInBytes, out uint dataSizeInBytes)
        {
            int version;
            // Convenience overload that drops the data version.
            return GetChannelIpdBufferState(channelNum, out sizeInBytes, out dataSizeInBytes, out version);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения за состоянием блока предварительной подготовки.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelIpdBuffer.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanIpdBufferState(int channelNum, OnChangeChannelIpdBuffer dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpdBufferState);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The handler is subscribed only once the controller accepts the watch.
                ChangeChannelIpdBuffer += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения за состоянием блока предварительной подготовки.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelIpdBuffer, которая зарегистрирована.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanIpdBufferState(int channelNum, OnChangeChannelIpdBuffer dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpdBufferState);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                ChangeChannelIpdBuffer -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить состояние канала обработки данных.
        /// </summary>
        /// <param name="channelNum">Номер канала обработки данных.</param>
        /// <param name="ipoMode">Режим канала обработки данных.</param>
        /// <param name="ipoState">Состояние канала обработки данных.</param>
        /// <param name="version">version данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelIpoData(int channelNum, out IpoModes ipoMode, out IpoStates ipoState, out int version)
        {
            ipoMode = 0;
            ipoState = 0;
            version = 0;
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpoData);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // Mode and state are decoded together from a single reply, so a watcher fires on a
            // change to either one.
            return ReceiveChannelIpoData(sendBuf, out ipoMode, out ipoState, out version);
        }

        /// <summary>
        /// Получить состояние канала обработки данных.
        /// </summary>
        /// <param name="channelNum">Номер канала обработки данных.</param>
        /// <param name="ipoMode">Режим канала обработки данных.</param>
        /// <param name="ipoState">Состояние канала обработки данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelIpoData(int channelNum, out IpoModes ipoMode, out IpoStates ipoState)
        {
            int version;
            // Convenience overload that drops the data version.
            return GetChannelIpoData(channelNum, out ipoMode, out ipoState, out version);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения за состоянием канала обработки данных.
        /// Процедура будет вызвана в случае изменения режима или состояния канала обработки данных. 
        /// </summary>
        /// <param name="channelNum">Номер канала обработки данных.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelIpoData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanIpoData(int channelNum, OnChangeChannelIpoData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpoData);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The handler is subscribed only once the controller accepts the watch.
                ChangeChannelIpoData += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения за состоянием канала обработки данных.
        /// </summary>
        /// <param name="channelNum">Номер канала обработки данных.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelIpoData, которая зарегистрирована.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanIpoData(int channelNum, OnChangeChannelIpoData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIpoData);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                ChangeChannelIpoData -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить флаг пересброса.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value флага отработки пересброса.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelAutoProgReselectFlag(int channelNum, out bool flag)
        {
            int version;
            // Convenience overload that drops the data version.
            return GetChannelAutoProgReselectFlag(channelNum, out flag, out version);
        }

        /// <summary>
        /// Получить флаг пересброса.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value флага отработки пересброса.</param>
        /// <param name="version">version данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelAutoProgReselectFlag(int channelNum, out bool flag, out int version)
        {
            flag = false;
            int flagInt = 0;
            version = 0;
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoReselect);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;

                // The flag travels as a 4-byte integer; any nonzero value counts as true.
                ErrorCodes ret = ReceiveIntDataVers(sendBuf, out flagInt, out version);
                if (ret == ErrorCodes.NoError)
                {
                    if (flagInt == 0) flag = false;
                    else flag = true;
                }
                else return ret;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Установить флаг пересброса.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value флага отработки пересброса.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes SetChannelAutoProgReselectFlag(int channelNum, bool flag)
        {
            byte[] sendBuf = null;
            UInt32 flagInt = 0;
            // true is sent as 1 and false as 0, packed into a 4-byte UInt32 to match the integer
            // form used by the getter.
            if (flag) flagInt = 1;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                if (!ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoReselect))
                    return ErrorCodes.GenericError;
                ncRequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(flagInt);
                ncRequest.MainType.channelRequest.transferredToNcDataSize = 4;
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(sendBuf);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения за флагом пересброса.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelBoolData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanAutoProgReselectFlag(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoReselect);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The handler is subscribed only once the controller accepts the watch.
                ChangeChannelAutoProgReselect += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения за флагом пересброса.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelBoolData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanAutoProgReselectFlag(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoReselect);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                ChangeChannelAutoProgReselect -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить флаг пуска.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value флага отработки пуска.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelAutoProgStartFlag(int channelNum, out bool flag)
        {
            int version;
            // Convenience overload that drops the data version.
            return GetChannelAutoProgStartFlag(channelNum, out flag, out version);
        }

        /// <summary>
        /// Получить флаг пуска.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value флага отработки пуска.</param>
        /// <param name="version">version данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelAutoProgStartFlag(int channelNum, out bool flag, out int version)
        {
            flag = false;
            int flagInt = 0;
            version = 0;
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoStart);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;

                ErrorCodes ret = ReceiveIntDataVers(sendBuf, out flagInt, out version);
                if (ret == ErrorCodes.NoError)
                {
                    if (flagInt == 0) flag = false;
                    else flag = true;
                }
                // The receive result is returned as it is; flag is left false on any error.
                return ret;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Установить флаг пуска.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value флага отработки пуска.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes SetChannelAutoProgStartFlag(int channelNum, bool flag)
        {
            byte[] sendBuf = null;
            UInt32 flagInt = 0;
            // Same encoding as the reselect flag: a 4-byte UInt32 holding 1 or 0.
            if (flag) flagInt = 1;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                if (!ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoStart))
                    return ErrorCodes.GenericError;
                ncRequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(flagInt);
                ncRequest.MainType.channelRequest.transferredToNcDataSize = 4;
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(sendBuf);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения за флагом пуска.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelBoolData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanAutoProgStartFlag(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoStart);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The handler is subscribed only once the controller accepts the watch.
                ChangeChannelAutoProgStart += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения за флагом пуска.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelBoolData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanAutoProgStartFlag(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanAutoStart);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                ChangeChannelAutoProgStart -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить состояние флага останова.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value состояния флага.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelOptStopFlag(int channelNum, out bool flag)
        {
            int version;
            // Convenience overload that drops the data version.
            return GetChannelOptStopFlag(channelNum, out flag, out version);
        }

        /// <summary>
        /// Получить состояние флага останова.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value состояния флага.</param>
        /// <param name="version">version данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelOptStopFlag(int channelNum, out bool flag, out int version)
        {
            flag = false;
            byte flagByte = 0;
            version = 0;
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanM1Active);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;

                // Unlike the start and reselect flags, the optional-stop flag travels as a single
                // byte; any nonzero byte counts as true.
                ErrorCodes ret = ReceiveByteData(sendBuf, out flagByte);
                if (ret == ErrorCodes.NoError)
                {
                    if (flagByte == 0) flag = false;
                    else flag = true;
                }
                return ret;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Установить состояние флага останова.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="flag">value состояния флага.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes SetChannelOptStopFlag(int channelNum, bool flag)
        {
            byte[] sendBuf = null;
            byte flagByte = 0;
            if (flag) flagByte = 1;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                if (!ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanM1Active))
                    return ErrorCodes.GenericError;
                // A one-byte payload with size 1 matches the byte-wide read in
                // GetChannelOptStopFlag; sending 4 bytes here would not match that layout.
                ncRequest.MainType.channelRequest.transferredToNcData = new[] { flagByte };
                ncRequest.MainType.channelRequest.transferredToNcDataSize = 1;
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(sendBuf);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения за состоянием флага останова.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelBoolData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanOptStopFlag(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanM1Active);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The handler is subscribed only once the controller accepts the watch.
                ChangeChannelOptStop += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения за состоянием флага останова.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelBoolData.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanOptStopFlag(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanM1Active);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                ChangeChannelOptStop -= dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить статусный вектор G-коды.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="GVector">Статусный вектор, значения кодов.</param>
        /// <param name="version">versia данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelGVector(int channelNum, out short[] GVector, out int[] version)
        {
            // The outputs start as null and are replaced by zero-filled arrays of GVectSize only
            // once the try block is entered.
            GVector = null;
            version = null;
            byte[] sendBuf = null;
            ErrorCodes ret = ErrorCodes.NoError;
            byte[] ncDataBuf = null;
            int ofs = 0;
            try
            {
                GVector = new short[PcNcConstants.GVectSize];
                version = new int[PcNcConstants.GVectSize];
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanGVector);

                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;

                // Each of the GVectSize entries takes 2 bytes for the Int16 code plus 4 bytes
                // for its Int32 version, so 6 bytes per entry; the parse loop below reads exactly
                // this layout.
                uint recvSize = (PcNcConstants.GVectSize * 2) + (PcNcConstants.GVectSize * 4);
                // The parse below runs whatever ret holds; if ncDataBuf is not filled,
                // BitConverter throws, and the catch turns that into GenericError.
                ret = ReceiveNcData(sendBuf, recvSize, out ncDataBuf);

                // Entries are interleaved: code, then version, for each index in turn. The offset
                // grows by 6 each pass, and the last read ends exactly at recvSize.
                for (int i = 0; i < PcNcConstants.GVectSize; i++)
                {
                    GVector[i] = BitConverter.ToInt16(ncDataBuf, ofs);
                    ofs += sizeof(Int16);
                    version[i] = BitConverter.ToInt32(ncDataBuf, ofs);
                    ofs += sizeof(Int32);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                ret = ErrorCodes.GenericError;
            }
            return ret;
        }

        /// <summary>
        /// Получить статусный вектор G-коды.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="GVector">Статусный вектор, значения кодов.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelGVector(int channelNum, out short[] GVector)
        {
            int[] version = null;
            // Convenience overload that drops the per-entry version array.
            return GetChannelGVector(channelNum, out GVector, out version);
        }

        /// <summary>
        /// Зарегистрировать в клиенте процедуру слежения за статусным вектором G-коды.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelGVector.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes WatchChanGVector(int channelNum, OnChangeChannelGVector dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanGVector);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
                if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // The handler is subscribed only once the controller accepts the watch.
                ChangeChannelGVector += dlg;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Прервать процедуру слежения за статусным вектором G-коды.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="dlg">Адрес процедуры типа OnChangeChannelGVector.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes BreakWatchChanGVector(int channelNum, OnChangeChannelGVector dlg)
        {
            byte[] sendBuf = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanGVector);
                if (!ncRequest.Serialize(out sendBuf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // Here the break request is sent outside the try block, so an exception thrown by
            // ReceiveVoid propagates to the caller instead of being logged and mapped to
            // GenericError.
            if (ReceiveVoid(sendBuf) != ErrorCodes.NoError)
                return ErrorCodes.GenericError;
            // The handler is removed only when the controller confirms the break.
            ChangeChannelGVector -= dlg;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить статусный вектор кодов T.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="MTDVector">Статусный вектор, значения кодов.</param>
        /// <param name="version">versia данных.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelMTDVector(int channelNum, out short[] MTDVector, out int[] version)
        {
            MTDVector = null;
            version = null;
            // The output arrays are allocated before the request is sent, so callers get
            // zero-filled arrays of full length on a later failure, or null if this allocation
            // itself fails.
            try
            {
                MTDVector = new short[PcNcConstants.MTDVectSize];
                version = new int[PcNcConstants.MTDVectSize];
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            byte[] sendBuf = null;
            byte[] ncDataBuf = null;
            int ofs = 0;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMTDVector);

                // послать запрос
                if (!ncRequest.Serialize(out sendBuf))
                {
                    return ErrorCodes.GenericError;
                }

                // проверить код ответа сервера
                uint recvSize = (PcNcConstants.MTDVectSize * 2) + (PcNcConstants.MTDVectSize * 4);
                ErrorCodes res = ReceiveNcData(sendBuf, recvSize, out ncDataBuf);
                // Unlike GetChannelGVector, a failed receive returns its own code here before the
                // buffer is parsed.
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }

                // разобать запрошенные данные
                for (int i = 0; i < PcNcConstants.MTDVectSize; i++)
                {
                    // The offset steps of 2 and 4 must stay in step with the sizes in recvSize;
                    // changing one without the other shifts every later entry.
                    MTDVector[i] = BitConverter.ToInt16(ncDataBuf, ofs);
                    ofs += 2;
                    version[i] = BitConverter.ToInt32(ncDataBuf, ofs);
                    ofs += 4;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получить статусный вектор кодов T.
        /// </summary>
        /// <param name="channelNum">Номер канала ЧПУ.</param>
        /// <param name="MTDVector">Статусный вектор, значения кодов.</param>
        /// <returns>ErrorCodes.NoError, если операции выполнена. Иначе ErrorCodes.GenericError.</returns>
        public virtual ErrorCodes GetChannelMTDVector(int channelNum, out short[] MTDVector)
        {
            int[] version = null;
            // Convenience overload that drops the per-entry version array.
            return GetChannelMTDVector(channelNum, out MTDVector, out version);
        }
        #endregion Interface INcFunctions
    }
}
