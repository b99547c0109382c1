/*
 * Exchanges SoftPlc I/O configuration with the controller kernel over a byte-message channel, and
 * can also build a configuration by querying SERCOS 3 slaves through a SercosHelper. Connect
 * stores the xdata and SERCOS function objects and subscribes to asynchronous kernel messages, and
 * the request methods use that stored state. Each request follows one layout: a 32-bit service
 * code, a 32-bit SoftPlc op code, fixed 32-bit fields written with BitConverter in host byte
 * order, then optional extra-data and description bytes. Replies are parsed in the same field
 * order. SendConfigToKernel uploads a config, its devices and their slots in a fixed order, while
 * GetDeviceAt and GetSlotAt rebuild that tree one child per request; asynchronous messages with
 * data ID 25 are decoded and re-raised as SoftPlcMsg.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// Класс для определения настроек платы удаленного ввода вывода SoftPlc
    /// и загрузки ее в ядро контроллера
    /// </summary>
    public class IoConfigHandler:IIoConfigHandler 
    {
        /// <summary>
        /// Debug text sink set through DebugOutput; when it is null, AddStringToOutput writes to
        /// System.Diagnostics.Trace instead.
        /// </summary>
        protected DlgString _dlg_output;
        /// <summary>
        /// Channel through which every HandleXdata request in this class is sent; while it is set
        /// after Connect, it also raises the AsyncXMessage events handled below.
        /// </summary>
        protected IXdataFunctions _iXdataFunctions;
        /// <summary>
        /// Used only to build the SercosHelper in LoadConfigFromSercos3; kernel requests never go
        /// through it.
        /// </summary>
        protected ISimpleSercosFunctions _iSimpleSercosFunctions;
        /// <summary>
        /// Set only by Connect once a non-null xdata object is stored, and cleared by Disconnect;
        /// SendSimpleSoftPlcRequest, LoadConfigInfoFromKernel, SendConfigHeaderToKernel and
        /// LoadConfigFromSercos3 return an error while it is false.
        /// </summary>
        protected bool _isConnected;

        /// <summary>
        /// Raised from AsyncXDataMessage only for data ID 25 messages whose message type and op
        /// code are both defined enum values; exceptions from subscribers are caught and logged
        /// there.
        /// </summary>
        public event EventHandler<SoftPlcMsgEventArgs> SoftPlcMsg;

        #region Инициализация
        public IoConfigHandler()
        {
        }

        /// <summary>
        /// A null xdata object makes Connect return before subscribing, so the SERCOS object is not
        /// stored and IsConnected keeps its previous value. Otherwise the async handler is attached
        /// first, then the SERCOS object is stored, and only then is the connected flag raised.
        /// </summary>
        public void Connect(IXdataFunctions iXdataFunctions, ISimpleSercosFunctions iSimpleSercosFunctions )
        {
            _iXdataFunctions = iXdataFunctions;
            if( _iXdataFunctions == null )
                return;

            _iXdataFunctions.AsyncXMessage += _iSimpleNcFunctions_AsyncXMessage;
            _iSimpleSercosFunctions = iSimpleSercosFunctions;
            _isConnected = true;
        }

        public void Disconnect()
        {
            // The flag is cleared first so request methods start failing their connection check,
            // then the handler is detached before the reference is dropped, so no further async
            // messages reach UnpackXdata.
            _isConnected = false;
            if( _iXdataFunctions != null )
            {
                _iXdataFunctions.AsyncXMessage -= _iSimpleNcFunctions_AsyncXMessage;
                _iXdataFunctions = null;
            }

            _iXdataFunctions = null;
            _iSimpleSercosFunctions = null;
        }

        /// <summary>
        /// Returns the stored channel, which is null before a Connect with a non-null argument and
        /// after Disconnect.
        /// </summary>
        public IXdataFunctions XdataFunctions
        {
            get
            {
                return _iXdataFunctions; 
            }
        }

        /// <summary>
        /// Null after Disconnect, or if Connect was never called with a non-null xdata object.
        /// </summary>
        public ISimpleSercosFunctions SimpleSercosFunctions
        {
            get
            {
                return _iSimpleSercosFunctions; 
            }
        }


        public bool IsConnected
        {
            get 
            { 
                return _isConnected; 
            }
        }
      #endregion

        #region Сообщения и отладочный вывод
        /// <summary>
        /// Устанавливает делегат для вывода диагностических сообщений
        /// </summary>
        public DlgString DebugOutput
        {
            get
            {
                return _dlg_output;
            }
            set
            {
                _dlg_output = value;
            }
        }

        /// <summary>
        /// Добавляет строку текста в отладочный вывод
        /// </summary>
        /// <param name="text"></param>
        public void AddStringToOutput(string text)
        {
            // Every failure message in this class goes through here, so setting DebugOutput
            // redirects all of them; without a delegate they still reach Trace.
            if (_dlg_output != null)
                _dlg_output(text);
            else
                System.Diagnostics.Trace.WriteLine(text);
        }

        /// <summary>
        /// Bridges the kernel's AsyncXMessage event to UnpackXdata; the ErrorCodes result is
        /// discarded because this handler is void.
        /// </summary>
        private void _iSimpleNcFunctions_AsyncXMessage (object sender, AsyncEventArgs e)
        {
            UnpackXdata(e.data, e.offset);
        }

        /// <summary>
        /// Parses the 16-byte envelope of an asynchronous message: format version, relative time,
        /// data ID and payload length, each a 32-bit field starting at offset. It then copies len
        /// payload bytes into a new array and hands everything to AsyncXDataMessage. For example,
        /// with offset 0 and len 12, bytes 16 to 27 become xdata. Failures during the copy or
        /// dispatch are only logged and NoError is returned; the method is virtual so a subclass
        /// can decode other envelopes.
        /// </summary>
        protected virtual ErrorCodes UnpackXdata (byte[] data, int offset)
        {
            int format_version = BitConverter.ToInt32(data, offset); offset += 4;
            UInt32 rel_time = BitConverter.ToUInt32(data, offset); offset += 4;
            UInt32 id = BitConverter.ToUInt32(data, offset); offset += 4;
            UInt32 len = BitConverter.ToUInt32(data, offset); offset += 4;

            // Stays null when len is 0; AsyncXDataMessage then drops the message at its length
            // check before reading the array.
            byte[] xdata = null;

            try
            {
                if (len > 0)
                {
                    xdata = new byte[len];
                    Array.Copy(data, offset, xdata, 0, len);
                }

                AsyncXDataMessage(format_version, rel_time, id, len, xdata);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Handles only data ID 25 with at least 12 payload bytes, laid out as a service code at
        /// byte 0, a message type at byte 4 and an op code at byte 8, each 32 bits; everything else
        /// is ignored without a message.
        /// </summary>
        protected void AsyncXDataMessage(int version, UInt32 relTime_in_mks, UInt32 data_ID, UInt32 data_len, byte[] data)
        {
            if (data_ID != 25)
                return;

            if( data_len < 12)
                return;

            int offset = 0;
            UInt32 service_code = BitConverter.ToUInt32(data, offset); offset += 4;
            UInt32 msg_type = BitConverter.ToUInt32(data, offset); offset += 4;

            // An unknown message type is dropped rather than raised as an undefined enum value.
            if (!Enum.IsDefined(typeof(SoftPlcMsgTypes), (SoftPlcMsgTypes)msg_type))
                return;

            SoftPlcMsgTypes msg = (SoftPlcMsgTypes)msg_type;
            // Read at offset 8 without advancing the offset, since no later field is parsed.
            UInt32 op_code1 = BitConverter.ToUInt32(data, offset);

            if (!Enum.IsDefined(typeof(SoftPlcOpCodes), (SoftPlcOpCodes)op_code1))
                return;

            SoftPlcOpCodes op_code = (SoftPlcOpCodes)op_code1;

            try
            {
                // The null test skips the raise when nobody subscribed; an exception from a
                // subscriber is logged here, so it does not travel back into UnpackXdata and the
                // AsyncXMessage raiser.
                if (SoftPlcMsg != null)
                    SoftPlcMsg(this, new SoftPlcMsgEventArgs(msg, op_code));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        #endregion
        #region Простые запросы

        /// <summary>
        /// Sends an argument-less SoftPlc command: an 8-byte request of service code and op code.
        /// recData and ret_count are whatever HandleXdata returns, and callers check the reply
        /// length themselves. It returns GenericError without sending when not connected, and also
        /// when HandleXdata reports a nonzero status.
        /// </summary>
        protected ErrorCodes SendSimpleSoftPlcRequest(SoftPlcOpCodes code, out byte[] recData,
                                                        out UInt32 ret_count)
        {
            // The out values are cleared first so they are defined on every early return,
            // including the not-connected path.
            recData = null;
            ret_count = 0;
            if (!_isConnected || _iXdataFunctions == null)
                return ErrorCodes.GenericError;

            byte[] sentData = null;

            try
            {
                // Request buffer: 4 bytes of service code followed by 4 bytes of op code.
                sentData = new byte[8];
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка распределения памяти при запросе  SOFT_PLC_ID_C (" + code.ToString() + ")");
                return ErrorCodes.GenericError;
            }

            int offset = 0;
            // Service code goes into bytes 0 to 3; this Array.Copy overload copies from the start
            // of the source into the start of the destination.
            Array.Copy(BitConverter.GetBytes((UInt32)DevServiceCodes.DEV_SERVICE_OTHER_C), sentData, 4);
            offset += 4;
            // The op code in bytes 4 to 7 completes the request.
            Array.Copy(BitConverter.GetBytes((UInt32)code), 0, sentData, offset, 4);
            // HandleXdata sends the buffer and fills the reply; its return value is used as a
            // status where only 0 counts as success.
            UInt32 data_local_cs = (UInt32)_iXdataFunctions.HandleXdata((UInt32)sentData.Length, sentData, out recData, out ret_count);

            if (data_local_cs != 0)
            {
                // The op code name is included so the failed command can be told apart in the
                // output.
                this.AddStringToOutput("Ошибка запроса SOFT_PLC_ID_C (" + code.ToString() + ")");
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        public ErrorCodes GetSoftPlcState(out SoftPlcStates state)
        {
            // state is set to SOFT_PLC_UNK_C first, so it holds that value on every failure path.
            state = SoftPlcStates.SOFT_PLC_UNK_C;

            byte[] recData = null;
            UInt32 ret_count = 0;

            ErrorCodes code = SendSimpleSoftPlcRequest(SoftPlcOpCodes.GetSoftPlcState, out recData, out ret_count);

            if (code != ErrorCodes.NoError)
                return code;

            // A reply shorter than 4 bytes cannot hold the state word and is treated as an error.
            if (recData == null || recData.Length < 4)
                return ErrorCodes.GenericError;

            UInt32 new_state = BitConverter.ToUInt32(recData, 0);

            // A value outside SoftPlcStates is rejected instead of being cast into an undefined
            // state.
            if (!Enum.IsDefined(typeof(SoftPlcStates), (SoftPlcStates)new_state))
                return ErrorCodes.GenericError;

            state = (SoftPlcStates)new_state;

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Parses exactly like GetSoftPlcState but asks with the GetModelState op code;
        /// StopSoftPlcIfNecessary decides whether to stop based on this state.
        /// </summary>
        public ErrorCodes GetSoftPlcModelState(out SoftPlcStates state)
        {
            state = SoftPlcStates.SOFT_PLC_UNK_C;

            byte[] recData = null;
            UInt32 ret_count = 0;

            ErrorCodes code = SendSimpleSoftPlcRequest(SoftPlcOpCodes.GetModelState, out recData, out ret_count);

            if (code != ErrorCodes.NoError)
                return code;

            if (recData == null || recData.Length < 4)
                return ErrorCodes.GenericError;

            UInt32 new_state = BitConverter.ToUInt32(recData, 0);

            if (!Enum.IsDefined(typeof(SoftPlcStates), (SoftPlcStates)new_state))
                return ErrorCodes.GenericError;

            state = (SoftPlcStates)new_state;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Стартует объекты контроллера Soft PLC, работающие в рамках ядра
        /// </summary>
        /// <returns></returns>
        public ErrorCodes StartSoftPlc()
        {
            // Only the HandleXdata status matters; the reply data is not inspected.
            byte[] recData = null;
            UInt32 ret_count = 0;

            ErrorCodes code = SendSimpleSoftPlcRequest(SoftPlcOpCodes.RunPlcObjects, out recData, out ret_count);

            if (code != ErrorCodes.NoError)
                return code;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Останавливает объекты контроллера Soft PLC, работающие в рамках ядра
        /// </summary>
        /// <returns></returns>
        public ErrorCodes StopSoftPlc()
        {
            // Same pattern as StartSoftPlc with the StopPlcObjects op code; StopSoftPlcIfNecessary
            // calls it only when the model state is SOFT_PLC_RUN_C.
            byte[] recData = null;
            UInt32 ret_count = 0;

            ErrorCodes code = SendSimpleSoftPlcRequest(SoftPlcOpCodes.StopPlcObjects, out recData, out ret_count);

            if (code != ErrorCodes.NoError)
                return code;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// отрабатывает команду модели Soft PLC - SOFT_PLC_OP_RESET_ALL_C
        /// </summary>
        /// <returns></returns>
        public ErrorCodes ClearPlcConfig()
        {
            // SendConfigToKernel sends this reset once before uploading and again after any failed
            // upload step.
            byte[] recData = null;
            UInt32 ret_count = 0;

            ErrorCodes code = SendSimpleSoftPlcRequest(SoftPlcOpCodes.ResetAll, out recData, out ret_count);

            if (code != ErrorCodes.NoError)
                return code;

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Загружает информацию о файл CFG контроллера
        /// </summary>
        /// <returns></returns>
        public IIoConfig LoadConfigInfoFromKernel()
        {
            // Requests the configuration header with SendCfgHeader and builds a new IoConfig from
            // it, returning null on any error after writing a message. The reply starts with nine
            // 32-bit words: version, size, child count, four reserves, extra-data length and
            // description length, followed by the extra bytes and then the description bytes. No
            // devices or slots are added here; GetDeviceAt and GetSlotAt add them with their own
            // requests.
            byte[] recData = null;
            if (!_isConnected || _iXdataFunctions == null)
                return null;

            UInt32 ret_count = 0;

            ErrorCodes code = SendSimpleSoftPlcRequest(SoftPlcOpCodes.SendCfgHeader, out recData, out ret_count);

            if (code != ErrorCodes.NoError)
                return null;

            // размер заголовка 7 элементов по 4 байта, 
            //  дальше информация о дополнительных данных и описание в виде двух полей
            if (recData == null || recData.Length < 36)
            {
                // 36 bytes is nine 32-bit header words; a shorter reply cannot be parsed at all.
                this.AddStringToOutput("Ошибка данных запроса SOFT_PLC_ID_C (SendCfgHeader)");
                return null;
            }

            UInt32 add_data_len = 0;
            UInt32 description_len = 0;

            // Создаем описание железа IO контроллера Soft PLC
            IoConfig newCfg = null;

            try
            {
                // Created before parsing because its SoftPlcVersion is the version the reply has
                // to match.
                newCfg = new IoConfig();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка создания IoConfig");
                return null;
            }
            int offset = 0;

            // Проверка версии информации о конфигурации
            if (BitConverter.ToUInt32(recData, offset) != newCfg.SoftPlcVersion)
            {
                // A version mismatch aborts the load before any other field is read.
                this.AddStringToOutput("Несовпадение версии SoftPlc");
                return null;
            }
            offset += 4;

            // The size word and the child count below are read to keep the offset aligned; neither
            // is stored in newCfg.
            UInt32 len = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            // кол-во дочерних объектов
            UInt32 child_count = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            // зарезервированны поля заголовка
            newCfg.Reserve1 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            newCfg.Reserve2 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            newCfg.Reserve3 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            newCfg.Reserve4 = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            // дополнительная информация (число байт
            add_data_len = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            // AddDataSize is set on the config before the extra bytes are copied into
            // newCfg.AddData below.
            newCfg.AddDataSize = add_data_len;

            // описание конфигурации (число байт)
            description_len = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            // Here offset is 36, so the check covers both variable parts; for example, 6 extra
            // bytes and a 10-byte description need a reply of at least 36 + 6 + 10 = 52 bytes.
            if (recData.Length < offset + add_data_len + description_len)
            {
                this.AddStringToOutput("Мало данных возвращено при запросе SOFT_PLC_ID_C (SendCfgHeader)");
                return null;
            }

            if (add_data_len > 0)
            {
                // Extra data starts right after the fixed header, at offset 36.
                Array.Copy(recData, offset, newCfg.AddData, 0, (int)add_data_len);
                offset += (int)add_data_len;
            }

            // The description follows the extra data; SetDescription is called even when its
            // length is zero.
            newCfg.SetDescription(recData, offset, description_len);

            return newCfg;
        }

        public ErrorCodes StopSoftPlcIfNecessary()
        {
            // Stops the model only when its state reads SOFT_PLC_RUN_C. Any other valid state
            // returns NoError without sending a stop, and a failed state query is returned
            // unchanged.
            ErrorCodes ret = ErrorCodes.NoError;
            SoftPlcStates state = SoftPlcStates.SOFT_PLC_UNK_C;

            ret = GetSoftPlcModelState(out state);
            if (ret != ErrorCodes.NoError)
            {
                this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (GetSoftPlcState)");
                return ret;
            }

            if (state != SoftPlcStates.SOFT_PLC_RUN_C)
                return ErrorCodes.NoError;

            return StopSoftPlc();
        }

        /// <summary>
        /// Отправляет заголовочную информацию о конфигурации контроллеру
        /// </summary>
        /// <returns></returns>
        public ErrorCodes SendConfigHeaderToKernel(IIoConfig cfg)
        {
            // Builds and sends a ReceiveCfgHeader request: the 8-byte request head, the seven
            // header fields of cfg, the extra-data and description lengths, then the extra bytes
            // and the description bytes. The fields are in the order LoadConfigInfoFromKernel
            // reads them back. A null cfg or a missing connection returns GenericError before
            // anything is allocated.
            if (!_isConnected || _iXdataFunctions == null || cfg == null)
                return ErrorCodes.GenericError;

            byte[] recData = null;
            UInt32 ret_count = 0;
            byte[] sentData = null;

            // размер данных запроса = размер запроса (2 х 4 = 8) +
            // заголовок IO конфигурации (7 х 4 = 28) + 
            // длина дополнительных даных (1 х 4 = 4 ) + 
            // длина описания (1 х 4 = 4) + 
            // допы + описание
            int len = 52 + (int)cfg.AddDataSize + (int)cfg.DescriptionSize;
            try
            {
                // An allocation failure is logged and returned as GenericError instead of throwing
                // to the caller.
                sentData = new byte[len];
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка распределения памяти при запросе  SOFT_PLC_ID_C (ReceiveCfgHeader)");
                return ErrorCodes.GenericError;
            }

            // формируем заголовок запроса
            int offset = 0;
            // Request head: service code, then the ReceiveCfgHeader op code.
            Array.Copy(BitConverter.GetBytes((UInt32)DevServiceCodes.DEV_SERVICE_OTHER_C), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.ReceiveCfgHeader), 0, sentData, offset, 4);
            offset += 4;

            // добавляем заголовочную информацию SOFT PLC
            Array.Copy(BitConverter.GetBytes(cfg.SoftPlcVersion), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(cfg.ConfigSize), 0, sentData, offset, 4);
            offset += 4;
            // This count matches the number of device requests SendConfigToKernel sends next,
            // since it loops over the same GetChildCount value.
            Array.Copy(BitConverter.GetBytes(cfg.GetChildCount()), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(cfg.Reserve1), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(cfg.Reserve2), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(cfg.Reserve3), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(cfg.Reserve4), 0, sentData, offset, 4);
            offset += 4;

            // число байт дополнительных данных
            Array.Copy(BitConverter.GetBytes(cfg.AddDataSize), 0, sentData, offset, 4);
            offset += 4;
            // Размер описания
            Array.Copy(BitConverter.GetBytes(cfg.DescriptionSize), 0, sentData, offset, 4);
            offset += 4;

            // Variable parts are copied only when their sizes are nonzero, extra data first and
            // description second.
            if (cfg.AddDataSize > 0)
            {
                Array.Copy(cfg.AddData, 0, sentData, offset, cfg.AddDataSize);
                offset += (int)cfg.AddDataSize;
            }

            if (cfg.DescriptionSize > 0)
            {
                Array.Copy(cfg.GetDescriptionData(), 0, sentData, offset, cfg.DescriptionSize);
                offset += (int)cfg.DescriptionSize;
            }

            // Only the HandleXdata status is checked; the reply is not parsed.
            UInt32 data_local_cs = (UInt32)_iXdataFunctions.HandleXdata((UInt32)sentData.Length, sentData, out recData, out ret_count);

            if (data_local_cs != 0)
            {
                this.AddStringToOutput("Ошибка запроса SOFT_PLC_ID_C (ReceiveCfgHeader)");
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Засылает конфигурацию в модель кернела
        /// </summary>
        /// <param name="cfg"></param>
        /// <returns></returns>
        public ErrorCodes SendConfigToKernel(IIoConfig cfg)
        {
            // Uploads cfg in a fixed order: stop a running model, reset its configuration, send
            // the config header, then for each device its ReceiveDevice request followed by one
            // ReceiveSlot request per slot. Every failure after the first reset sends
            // ClearPlcConfig again before returning, and the result of that second reset is not
            // checked.
            ErrorCodes code = ErrorCodes.NoError;
            // Соннем модель контроллера
            code = StopSoftPlcIfNecessary();
            if (code != ErrorCodes.NoError)
            {
                this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (StopSoftPlc)");
                return code;
            }

            code = ClearPlcConfig();
            if (code != ErrorCodes.NoError)
            {
                this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (ClearPlcConfig)");
                return code;
            }

            // Отправляем заголовочную информацию конфигурации в модель
            code = SendConfigHeaderToKernel(cfg);
            if (code != ErrorCodes.NoError)
            {
                this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (SendConfigHeaderToKernel)");
                ClearPlcConfig();
                return code;
            }

            // Отправляем конфигурационную информацию о устройствах
            int num_devices = cfg.GetChildCount();
            // A config with no devices is complete once the header is sent; no device requests
            // follow.
            if (num_devices <= 0)
                return ErrorCodes.NoError;

            for (int dev_index = 0; dev_index < num_devices; dev_index++)
            {
                // The try covers both nested loops, so an exception from any device or slot
                // accessor also ends in a reset and GenericError.
                try
                {
                    IIoDevice dev = cfg.GetDeviceAt(dev_index);
                    if (dev == null)
                    {
                        this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (cfg.GetDeviceAt(index))");
                        ClearPlcConfig();
                        return ErrorCodes.GenericError;
                    }

                    // Отправляем заголовочную информацию о устройстве в модель
                    code = SendDeviceToKernel(dev);
                    if (code != ErrorCodes.NoError)
                    {
                        this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (SendDeviceToKernel)");
                        ClearPlcConfig();
                        return code;
                    }

                    // Посылаем все конфигурационные объекты устройств
                    int num_slots = dev.GetChildCount();
                    // Slots are sent in GetSlotAt order from 0 to GetChildCount minus one, and the
                    // first failing slot aborts the whole upload.
                    for (int slot_index = 0; slot_index < num_slots; slot_index++)
                    {
                        IIoSlot slot = dev.GetSlotAt(slot_index);
                        if (slot == null)
                        {
                            this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (device.GetSlotAt(slot_index))");
                            ClearPlcConfig();
                            return ErrorCodes.GenericError;
                        }

                        // Отправляем заголовочную информацию о слоте в модель
                        code = SendSlotToKernel(slot);
                        if (code != ErrorCodes.NoError)
                        {
                            this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (SendSlotToKernel)");
                            ClearPlcConfig();
                            return code;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    this.AddStringToOutput("Ошибка SOFT_PLC_ID_C (SendDeviceToKernel, исключение)");
                    ClearPlcConfig();
                    return ErrorCodes.GenericError;
                }
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Отправляет информацию о устройстве контроллеру
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        protected virtual ErrorCodes SendDeviceToKernel(IIoDevice device)
        {
            // Builds a ReceiveDevice request: 8-byte head, then five 32-bit fields, the 64-bit
            // base address, ten more 32-bit fields, the two lengths, and finally the extra and
            // description bytes. GetDeviceAt reads this same layout back. It does not test the
            // connection itself; SendConfigToKernel reaches it only after SendConfigHeaderToKernel
            // has succeeded with one.
            if (device == null)
                return ErrorCodes.GenericError;

            byte[] recData = null;
            UInt32 ret_count = 0;
            byte[] sentData = null;

            // размер данных запроса = размер запроса (2 х 4 = 8) +
            // заголовок устройства (5 х 4 + 8 + 10 х 4 = 68) + 
            // длина дополнительных даных (1 х 4 = 4 ) + 
            // длина описания (1 х 4 = 4) + 
            // допы + описание
            int len = 84 + (int)device.AddDataSize + (int)device.DescriptionSize;
            try
            {
                // As with the header, an allocation failure is logged and turned into
                // GenericError.
                sentData = new byte[len];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка распределения памяти при запросе  SOFT_PLC_ID_C (ReceiveDevice)");
                return ErrorCodes.GenericError;
            }

            // формируем заголовок запроса
            int offset = 0;
            Array.Copy(BitConverter.GetBytes((UInt32)DevServiceCodes.DEV_SERVICE_OTHER_C), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.ReceiveDevice), 0, sentData, offset, 4);
            offset += 4;

            // добавляем заголовочную информацию Device-a
            UInt32  u = 0;
            // Enabled is sent as a full 32-bit word, 1 for true and 0 for false.
            if (device.Enabled)
                u = 1;

            Array.Copy(BitConverter.GetBytes(u), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((UInt32)device.DeviceType), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.Index), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.HardwareAddress), 0, sentData, offset, 4);
            offset += 4;
            // This slot count equals the number of ReceiveSlot requests SendConfigToKernel sends
            // for this device.
            Array.Copy(BitConverter.GetBytes(device.GetChildCount()), 0, sentData, offset, 4);
            offset += 4;
            // The base physical address takes 8 bytes, so each later field starts 4 bytes further
            // than a 32-bit field would leave it.
            Array.Copy(BitConverter.GetBytes(device.BasePhysAddress), 0, sentData, offset, 8);
            offset += 8;
            Array.Copy(BitConverter.GetBytes(device.InpSizeBytes), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.InpPhysOffset), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.InpCplcmOffset), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.OutSizeBytes), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.OutPhysOffset), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.OutCplcmOffset), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.Reserve1), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.Reserve2), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.Reserve3), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(device.Reserve4), 0, sentData, offset, 4);
            offset += 4;

            // число байт дополнительных данных
            Array.Copy(BitConverter.GetBytes(device.AddDataSize), 0, sentData, offset, 4);
            offset += 4;
            // Размер описания
            Array.Copy(BitConverter.GetBytes(device.DescriptionSize), 0, sentData, offset, 4);
            offset += 4;

            // As in the header, the variable parts are written only when nonzero, extra data
            // before the description.
            if (device.AddDataSize > 0)
            {
                Array.Copy(device.AddData, 0, sentData, offset, device.AddDataSize);
                offset += (int)device.AddDataSize;
            }

            if (device.DescriptionSize > 0)
            {
                Array.Copy(device.GetDescriptionData(), 0, sentData, offset, device.DescriptionSize);
                offset += (int)device.DescriptionSize;
            }

            // Only the status is checked; any reply bytes are ignored.
            UInt32 data_local_cs = (UInt32)_iXdataFunctions.HandleXdata((UInt32)sentData.Length, sentData, out recData, out ret_count);

            if (data_local_cs != 0)
            {
                this.AddStringToOutput("Ошибка запроса SOFT_PLC_ID_C (ReceiveDevice)");
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Отправляет информацию о слоте contроллеру
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        protected virtual ErrorCodes SendSlotToKernel(IIoSlot slot)
        {
            // Builds a ReceiveSlot request: 8-byte head, eleven 32-bit slot fields, the two
            // lengths, then extra and description bytes, 60 bytes plus the variable parts. The
            // third field is the Index of slot.GetDevice(), which links the slot to its device;
            // GetSlotAt checks the same position against the device it asked about.
            if (slot == null)
                return ErrorCodes.GenericError;

            byte[] recData = null;
            UInt32 ret_count = 0;
            byte[] sentData = null;

            // размер данных запроса = размер запроса (2 х 4 = 8) +
            // заголовок слота (11 х 4 = 44) + 
            // длина дополнительных даных (1 х 4 = 4 ) + 
            // длина описания (1 х 4 = 4) + 
            // допы + описание
            int len = 60 + (int)slot.AddDataSize + (int)slot.DescriptionSize;
            try
            {
                sentData = new byte[len];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка распределения памяти при запросе  SOFT_PLC_ID_C (ReceiveSlot)");
                return ErrorCodes.GenericError;
            }

            // формируем заголовок запроса
            int offset = 0;
            Array.Copy(BitConverter.GetBytes((UInt32)DevServiceCodes.DEV_SERVICE_OTHER_C), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.ReceiveSlot), 0, sentData, offset, 4);
            offset += 4;

            // добавляем заголовочную информацию Device-a
            Array.Copy(BitConverter.GetBytes((UInt32)slot.SlotType), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.Index), 0, sentData, offset, 4);
            offset += 4;

            // If GetDevice() returns null, reading Index throws; when called from
            // SendConfigToKernel, that exception is caught there and leads to a reset.
            Array.Copy(BitConverter.GetBytes(slot.GetDevice().Index), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.InpLenBits), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.InpOffset), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.OutLenBits), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.OutOffset), 0, sentData, offset, 4);
            offset += 4;
            // DataChanNum is 0 for a slot covering all channels of a group and a 1-based channel
            // number for per-channel slots, as AddSercosBcSlots assigns it.
            Array.Copy(BitConverter.GetBytes(slot.DataChanNum), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.Reserve2), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.Reserve3), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(slot.Reserve4), 0, sentData, offset, 4);
            offset += 4;

            // число байт дополнительных данных
            Array.Copy(BitConverter.GetBytes(slot.AddDataSize), 0, sentData, offset, 4);
            offset += 4;
            // Размер описания
            Array.Copy(BitConverter.GetBytes(slot.DescriptionSize), 0, sentData, offset, 4);
            offset += 4;

            // Extra bytes and then description bytes follow the fixed part, each only when its
            // size is nonzero.
            if (slot.AddDataSize > 0)
            {
                Array.Copy(slot.AddData, 0, sentData, offset, slot.AddDataSize);
                offset += (int)slot.AddDataSize;
            }

            if (slot.DescriptionSize > 0)
            {
                Array.Copy(slot.GetDescriptionData(), 0, sentData, offset, slot.DescriptionSize);
                offset += (int)slot.DescriptionSize;
            }

            // Only the status is checked; any reply bytes are ignored.
            UInt32 data_local_cs = (UInt32)_iXdataFunctions.HandleXdata((UInt32)sentData.Length, sentData, out recData, out ret_count);

            if (data_local_cs != 0)
            {
                this.AddStringToOutput("Ошибка запроса SOFT_PLC_ID_C (ReceiveSlot)");
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Загружает информацию о кол-ве дочерних устройств
        /// </summary>
        /// <param name="dev_count"></param>
        /// <returns></returns>
        public ErrorCodes  GetDeviceCount(out UInt32 dev_count)
        {
            // Returns the first 32-bit word of the GetDeviceCount reply; dev_count stays 0 on any
            // failure, and the value is not range-checked.
            dev_count = 0;
            byte[] recData = null;
            UInt32 ret_count = 0;

            ErrorCodes code = SendSimpleSoftPlcRequest(SoftPlcOpCodes.GetDeviceCount, out recData, out ret_count);

            if (code != ErrorCodes.NoError)
                return code;

            // размер возвращаемых данных
            if (recData == null || recData.Length < 4)
                return ErrorCodes.GenericError;

            dev_count = BitConverter.ToUInt32(recData, 0);

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Обращается к ядру контроллера за информацией о дочернем устройстве
        /// </summary>
        /// <param name="config"></param>
        /// <param name="dev_index"></param>
        /// <returns></returns>
        public virtual ErrorCodes GetDeviceAt(IIoConfig config, UInt32 dev_index, out IIoDevice device )
        {
            // Fetches device dev_index with a 12-byte SendDevice request (request head plus the
            // index) and adds the parsed result to config as a new child. The reply uses
            // SendDeviceToKernel's field layout without the request head: a fixed part, then extra
            // data and the description. It is virtual, so a subclass can parse a different device
            // layout.
            device = null;
            byte[] recData = null;
            UInt32 ret_count = 0;

            if (config == null)
                return ErrorCodes.GenericError;

            byte[] sentData = null;

            int len = 12;
            try
            {
                sentData = new byte[len];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка распределения памяти при запросе  SOFT_PLC_ID_C (SendDevice)");
                return ErrorCodes.GenericError;
            }

            // формируем заголовок запроса
            int offset = 0;
            Array.Copy(BitConverter.GetBytes((UInt32)DevServiceCodes.DEV_SERVICE_OTHER_C), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.SendDevice), 0, sentData, offset, 4);
            offset += 4;

            // добавляем индекс устребтвр, информацию о котором надо узнать - номер
            Array.Copy(BitConverter.GetBytes(dev_index), 0, sentData, offset, 4);
            offset += 4;

            UInt32 data_local_cs = (UInt32)_iXdataFunctions.HandleXdata((UInt32)sentData.Length, sentData, out recData, out ret_count);

            if (data_local_cs != 0)
            {
                this.AddStringToOutput("Ошибка запроса SOFT_PLC_ID_C (SendDevice)");
                return ErrorCodes.GenericError;
            }

            // размер возвращаемых данных = 5 х 4 + 8 + 10 х 4 + 2 х 4 = 76
            int dev_info_len = 76;

            // The fixed part is checked first so that every BitConverter read below stays inside
            // recData.
            if (recData == null || recData.Length < dev_info_len)
            {
                this.AddStringToOutput("Ошибка данных запроса SOFT_PLC_ID_C (SendDevice)");
                return ErrorCodes.GenericError;
            }

            UInt32 u = 0;
            UInt32 t = 0;
            UInt64 physicalAddress = 0;
            UInt32 add_data_len = 0;
            UInt32 desc_length = 0;

            // Пытаемся определить объект устройства, информацию о котором запросили
            try
            {
                // The child is added to config before any field is parsed, and the early error
                // returns below do not remove it.
                device = (IoDevice)config.AddChild();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка создания IoDevice");
                return ErrorCodes.GenericError;
            }


            offset = 0;
            t = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            // Any nonzero word means enabled, which covers the 1 or 0 that SendDeviceToKernel
            // writes.
            if (t == 0)
                device.Enabled = false;
            else
                device.Enabled = true;
            
            u = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            // An undefined device type aborts the parse with GenericError.
            if (!Enum.IsDefined(typeof(SoftPlcDeviceTypes), (SoftPlcDeviceTypes)u))
            {
                this.AddStringToOutput("Невозможный тип IoDevice");
                return ErrorCodes.GenericError;
            }
            device.DeviceType = (SoftPlcDeviceTypes)u;

            u = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            // An index mismatch only writes a message; parsing continues and the reply's index is
            // not stored.
            if (u != device.Index)
            {
                this.AddStringToOutput("Не совпал индекс IoDevice");

            }

            t = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            device.HardwareAddress = t;

            // The slot count is read to keep the offset aligned and is not stored on the device;
            // GetSlotCount asks for it with its own request.
            UInt32 child_slot_count = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            physicalAddress = BitConverter.ToUInt64(recData, offset);
            offset += 8;
            // The 64-bit address occupies 8 bytes, matching the 8 bytes SendDeviceToKernel writes
            // for it.
            device.BasePhysAddress = physicalAddress;

            device.InpSizeBytes = BitConverter.ToUInt32(recData, offset); 
            offset += 4;

            device.InpPhysOffset = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            device.InpCplcmOffset = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            device.OutSizeBytes = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            device.OutPhysOffset = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            device.OutCplcmOffset = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            device.Reserve1 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            device.Reserve2 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            device.Reserve3 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            device.Reserve4 = BitConverter.ToUInt32(recData, offset);
            offset += 4;


            // дополнительные данные из заголовока
            add_data_len = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            device.AddDataSize = add_data_len;

            desc_length = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            // offset is 76 here, so, for example, 4 extra bytes and a 20-byte description need a
            // reply of at least 100 bytes.
            if (recData.Length < dev_info_len + add_data_len + desc_length)
            {
                this.AddStringToOutput("Мало данных возвращено при запросе SOFT_PLC_ID_C (SendDevice)");
                return ErrorCodes.GenericError;
            }

            if (add_data_len > 0)
            {
                // Extra data is copied into the device's AddData after AddDataSize has been set.
                Array.Copy(recData, offset, device.AddData, 0, (int)add_data_len);
                offset += (int)add_data_len;
            }

            device.SetDescription(recData, offset, desc_length);


            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Возвращает кол-во дочерних объектов устройства
        /// </summary>
        /// <param name="device"></param>
        /// <param name="slot_count"></param>
        /// <returns></returns>
        public virtual ErrorCodes GetSlotCount(IIoDevice device, out UInt32 slot_count)
        {
            // Sends GetSlotCount with the device's Index as the only argument and returns the
            // first reply word; slot_count stays 0 on failure, and a null device is rejected
            // before anything is sent.
            slot_count = 0;
            byte[] recData = null;
            UInt32 ret_count = 0;

            if (device == null)
                return ErrorCodes.GenericError;

            byte[] sentData = null;

            int len = 12;
            try
            {
                sentData = new byte[len];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка распределения памяти при запросе  SOFT_PLC_ID_C (GetSlotCount)");
                return ErrorCodes.GenericError;
            }

            // формируем заголовок запроса
            int offset = 0;
            Array.Copy(BitConverter.GetBytes((UInt32)DevServiceCodes.DEV_SERVICE_OTHER_C), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.GetSlotCount), 0, sentData, offset, 4);
            offset += 4;

            // добавляем индекс устребтвр, информацию о котором надо узнать - номер
            Array.Copy(BitConverter.GetBytes(device.Index), 0, sentData, offset, 4);
            offset += 4;

            UInt32 data_local_cs = (UInt32)_iXdataFunctions.HandleXdata((UInt32)sentData.Length, sentData, out recData, out ret_count);

            if (data_local_cs != 0)
            {
                this.AddStringToOutput("Ошибка запроса SOFT_PLC_ID_C (GetSlotCount)");
                return ErrorCodes.GenericError;
            }

            if (recData == null || recData.Length < 4)
            {
                this.AddStringToOutput("Ошибка данных запроса SOFT_PLC_ID_C (GetSlotCount)");
                return ErrorCodes.GenericError;
            }

            slot_count = BitConverter.ToUInt32(recData, 0);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Возвращает информацию о дочернем объекте устройства
        /// </summary>
        /// <param name="device"></param>
        /// <param name="slot_index"></param>
        /// <param name="slot"></param>
        /// <returns></returns>
        public virtual ErrorCodes GetSlotAt(IIoDevice device, UInt32 slot_index, out IIoSlot slot)
        {
            // Fetches one slot with a 16-byte SendSlot request carrying the device Index and
            // slot_index, and adds the parsed slot to device as a new child. The reply has
            // SendSlotToKernel's layout without the request head: eleven 32-bit fields, the two
            // lengths, then the extra and description bytes.
            slot = null;
            byte[] recData = null;
            UInt32 ret_count = 0;

            if (device == null)
                return ErrorCodes.GenericError;

            byte[] sentData = null;

            int     len = 16;

            try
            {
                sentData = new byte[len];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка распределения памяти при запросе  SOFT_PLC_ID_C (SendSlot)");
                return ErrorCodes.GenericError;
            }

            // формируем заголовок запроса
            int offset = 0;
            Array.Copy(BitConverter.GetBytes((UInt32)DevServiceCodes.DEV_SERVICE_OTHER_C), 0, sentData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.SendSlot), 0, sentData, offset, 4);
            offset += 4;

            // добавляем индекс устройства и индекс слота, информацию о котором надо узнать - 
            Array.Copy(BitConverter.GetBytes(device.Index), 0, sentData, offset, 4);
            offset += 4;
            // The slot index follows the device index, in bytes 12 to 15.
            Array.Copy(BitConverter.GetBytes(slot_index), 0, sentData, offset, 4);
            offset += 4;

            UInt32 data_local_cs = (UInt32)_iXdataFunctions.HandleXdata((UInt32)sentData.Length, sentData, out recData, out ret_count);

            if (data_local_cs != 0)
            {
                this.AddStringToOutput("Ошибка запроса SOFT_PLC_ID_C (SendSlot)");
                return ErrorCodes.GenericError;
            }

            // размер возвращаемых данных = 11 х 4  + 2 х 4 = 52
            int slot_info_len = 52;

            // All 52 fixed bytes must be present before any field is read.
            if (recData == null || recData.Length < slot_info_len)
            {
                this.AddStringToOutput("Ошибка данных запроса SOFT_PLC_ID_C (SendSlot)");
                return ErrorCodes.GenericError;
            }

            UInt32 u = 0;
            UInt32 t = 0;
            UInt32 dev_index = 0;
            UInt32 in_bits_len = 0;
            UInt32 in_offset = 0;
            UInt32 out_bits_len = 0;
            UInt32 out_offset = 0;
            UInt32 add_data_len = 0;
            UInt32 desc_length = 0;
            // Пытаемся определить объект устройства, информацию о котором запросили
            try
            {
                // Created through device.AddChild before parsing, and the early error returns
                // below leave it in place.
                slot = (IoSlot)device.AddChild();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка создания IoSlot");
                return ErrorCodes.GenericError;
            }

            offset = 0;
            u = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            if (!Enum.IsDefined(typeof(SoftPlcSlotType), (SoftPlcSlotType)u))
            {
                this.AddStringToOutput("Невозможный тип IoSlot");
                return ErrorCodes.GenericError;
            }
            slot.SlotType = (SoftPlcSlotType)u;

            u = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            // A slot index mismatch is only reported, but a wrong device index below fails the
            // call.
            if (u != slot.Index)
            {
                this.AddStringToOutput("Не совпал индекс IoSlot");
            }

            dev_index = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            // The third field must name the device that was asked for, the same position
            // SendSlotToKernel fills from GetDevice().Index.
            if (dev_index != device.Index)
            {
                this.AddStringToOutput("Не совпал индекс IoDevice");
                return ErrorCodes.GenericError;
            }

            // The next four words are stored as InpLenBits, InpOffset, OutLenBits and OutOffset,
            // the order in which SendSlotToKernel writes them.
            out_bits_len = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            slot.InpLenBits = out_bits_len;

            out_offset = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            slot.InpOffset = out_offset;

            in_bits_len = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            slot.OutLenBits = in_bits_len;

            in_offset = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            slot.OutOffset = in_offset;

            // The eighth field is DataChanNum, followed by three reserves, matching the send side.
            slot.DataChanNum = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            slot.Reserve2 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            slot.Reserve3 = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            slot.Reserve4 = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            // дополнительные данные из заголовока
            add_data_len = BitConverter.ToUInt32(recData, offset);
            offset += 4;
            slot.AddDataSize = add_data_len;

            desc_length = BitConverter.ToUInt32(recData, offset);
            offset += 4;

            // offset is 52 here; for example, no extra data and an 8-byte description need a reply
            // of at least 60 bytes.
            if (recData.Length < slot_info_len + add_data_len + desc_length)
            {
                this.AddStringToOutput("Мало данных возвращено при запросе SOFT_PLC_ID_C (SendSlot)");
                return ErrorCodes.GenericError;
            }

            if (add_data_len > 0)
            {
                Array.Copy(recData, offset, slot.AddData, 0, (int)add_data_len);
                offset += (int)add_data_len;
            }

            slot.SetDescription(recData, offset, desc_length);

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Загружает информацию о об устройствах ввода вывода, зарегистрированных в системе SERCOS 3
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public ErrorCodes LoadConfigFromSercos3(IIoConfig config)
        {
            // Rebuilds config from the SERCOS 3 bus: it clears config, reads the list of slave
            // addresses, then adds one device per address through AddSercos3Device. The first
            // failing slave stops the load and leaves the devices added so far in config.
            if (!_isConnected || _iXdataFunctions == null || _iSimpleSercosFunctions == null ||
                config == null)
                return ErrorCodes.GenericError;

            SercosHelper sh = null;
            try
            {
                sh = new SercosHelper(_iSimpleSercosFunctions);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка создания SercosHelper-а");
                return ErrorCodes.GenericError;
            }
            // Clearing happens only after the helper is created, so a helper failure leaves config
            // untouched.
            config.Clear();

            config.Description = "SERCOS 3";

            ErrorCodes ret = ErrorCodes.NoError;

            NC_SERVICE_CHN req = new NC_SERVICE_CHN();
            byte[]         recData  = null;
            SERCOS_ATTRIBUTE attr = null;

            // опспрашиваем основной список устройств 
            ret = sh.Sercans_Nc_ReadValue(InterruptHandlerType.Sercos3, 
                                          SERCOS_PARAM_TYPE.P, 0, 1610, 0,
                                          24, 0, true ,out req, out recData);
            if (ret != ErrorCodes.NoError)
                return ret;

            // The list must consist of 2-byte items, each a slave address; any other item size is
            // rejected.
            attr = new SERCOS_ATTRIBUTE(req.Attribute);
            if (attr.ItemSize != 2)
                return ErrorCodes.GenericError;

            //получаем список имен устройств - AT
            if (recData == null || recData.Length < attr.ItemSize )
                return ErrorCodes.GenericError;

            int offset = 0;
            UInt16 slave_address = 0;
            // Walks the list in ItemSize steps; for example, a 6-byte reply yields three addresses
            // at offsets 0, 2 and 4.
            while (offset < recData.Length)
            {
                slave_address = BitConverter.ToUInt16(recData, offset);

                ret = AddSercos3Device(sh, config, slave_address);

                if (ret != ErrorCodes.NoError)
                {
                    this.AddStringToOutput("Ошибка добавления Sercos устройства с адресом " + slave_address.ToString());
                    return ErrorCodes.GenericError;
                }

                offset += (int)attr.ItemSize;
            }

            return ErrorCodes.NoError;
        }

        public ErrorCodes AddSercos3Device(SercosHelper sh, IIoConfig config, UInt16 slave_address)
        {
            // Adds one device for slave_address and classifies it by asking the helper first
            // whether it is a bus coupler, then whether it is a drive. Drives get slots from their
            // MDT and AT parameter lists, bus couplers from their function groups. A slave that is
            // neither stays in config as UnknownDevice with no slots and no base address, and
            // NoError is returned.
            if (sh == null || config == null)
                return ErrorCodes.GenericError; 


            IIoDevice dev = null;
            InterruptHandlerType handler_type = InterruptHandlerType.Sercos3;

            try
            {
                dev = (IoDevice)config.AddChild();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                this.AddStringToOutput("Ошибка создания IoDevice");
                return ErrorCodes.GenericError;
            }
            // The hardware address is set before classification, and the slot builders read it
            // back as the 16-bit slave address.
            dev.HardwareAddress = slave_address;
            
            if (sh.IsDeviceBusCoupler(handler_type, slave_address))
            {
                dev.DeviceType = SoftPlcDeviceTypes.Sercos3BusCoupler;
                dev.Description = "BusCoupler";
            }
            else if (sh.IsDeviceDrive(handler_type, slave_address))
            {
                dev.DeviceType = SoftPlcDeviceTypes.Sercos3Drive;
                dev.Description = "Drive";
            }
            else
            {
                dev.DeviceType = SoftPlcDeviceTypes.UnknownDevice;
                return ErrorCodes.NoError;
            }


            // Each classified device gets the base address the helper reports for the handler
            // type.
            UInt64 base_addr = sh.GetSercansBaseAddress(handler_type);
            dev.BasePhysAddress = base_addr;

            ErrorCodes hr = ErrorCodes.NoError;

            if (dev.DeviceType == SoftPlcDeviceTypes.Sercos3Drive)
            {
                hr = AddSercosAtMdtSlots(handler_type, sh, dev);
            }
            else
            {
                hr = AddSercosBcSlots(handler_type, sh, dev);
            }
            if (hr != ErrorCodes.NoError)
                return hr;

            return ErrorCodes.NoError;
        }

        public ErrorCodes AddSercosAtMdtSlots(InterruptHandlerType type, SercosHelper sh, IIoDevice device)
        {
            // Turns a drive's cyclic data into slots: each MDT parameter becomes a DigitalOutput
            // slot and each AT parameter a DigitalInput slot. Each slot is sized from the
            // parameter's attribute ItemSize and described by its EIDN text. Slots are placed back
            // to back starting at the reported list length plus 2, and any helper failure returns
            // immediately, leaving the slots added so far.
            if (sh == null || device == null)
                return ErrorCodes.GenericError;

            UInt16 slave_address = (UInt16)device.HardwareAddress;

            List<UInt32>    mdt_eidns = null;
            List<UInt32>    at_eidns = null;
            UInt32          mdt_byte_len = 0;
            ErrorCodes      ret = ErrorCodes.NoError;
            int             cnt = 0;
            int             index = 0;
            UInt32          byte_offset = 0;
            UInt32          eidn = 0;
            SERCOS_ATTRIBUTE  attr = new SERCOS_ATTRIBUTE();

            // Сначала добавляем MDT данные, как выходные для контроллера
            ret = sh.GetMdtParamList(type, slave_address, out mdt_eidns, out mdt_byte_len);
            if (ret != ErrorCodes.NoError)
                return ret;

            cnt = mdt_eidns.Count;
            // Example: a reported length of 10 and MDT items of 2 and 4 bytes give an output slot
            // at offset 12 with 16 bits and one at offset 14 with 32 bits, ending at 18.
            byte_offset = mdt_byte_len + 2;
            for (index = 0; index < cnt; index++)
            {
                eidn = mdt_eidns[index];
                // attr is reused across iterations and filled by ref for each EIDN.
                ret = sh.Sercans_Nc_GetAttribute(type, eidn, slave_address, ref attr);

                if (ret != ErrorCodes.NoError)
                    return ret;

                IIoSlot slot = (IIoSlot)device.AddChild();
                slot.OutOffset = byte_offset;
                slot.SlotType = SoftPlcSlotType.DigitalOutput;
                // ItemSize counts bytes, so multiplying by 8 gives the slot length in bits.
                slot.OutLenBits = attr.ItemSize * 8u;
                slot.InpLenBits = 0;
                slot.InpOffset = 0;
                slot.Description = SercosUtilites.Sercans_EidnToString (type, eidn);

                
                byte_offset += attr.ItemSize;
            }
            // The AT pass stores the AT list's length in the same variable and restarts the offset
            // from it, so input offsets are counted independently of output offsets.
            ret = sh.GetAtParamList(type, slave_address, out at_eidns, out mdt_byte_len);
            if (ret != ErrorCodes.NoError)
                return ret;

            cnt = at_eidns.Count;
            byte_offset = mdt_byte_len + 2;

            for (index = 0; index < cnt; index++)
            {
                eidn = at_eidns[index];
                ret = sh.Sercans_Nc_GetAttribute(type, eidn, slave_address, ref attr);

                if (ret != ErrorCodes.NoError)
                    return ret;

                IIoSlot slot = (IIoSlot)device.AddChild();
                slot.InpOffset = byte_offset;
                slot.SlotType = SoftPlcSlotType.DigitalInput;
                slot.InpLenBits = attr.ItemSize * 8u;
                slot.OutLenBits = 0;
                slot.OutOffset = 0;


                slot.Description = SercosUtilites.Sercans_EidnToString(type, eidn); 

                byte_offset += attr.ItemSize;
            }



            return ErrorCodes.NoError;
        }


        public ErrorCodes AddSercosBcSlots(InterruptHandlerType type, SercosHelper sh, IIoDevice device)
        {
            // Builds a bus coupler's slots from the EIDNs in its MDT and AT lists. Each EIDN is
            // decoded into a function group address and an instance. Groups 1502 and 1504 in the
            // MDT list give digital and analog outputs, groups 1503 and 1505 in the AT list give
            // digital and analog inputs, and any other group becomes an UnknownSlot sized by its
            // attribute. Any helper or decode failure returns at once, leaving the slots already
            // added.
            if (sh == null || device == null)
                return ErrorCodes.GenericError;
            UInt16 slave_address = (UInt16)device.HardwareAddress;
            UInt32 mdt_len = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            int cnt = 0;
            int index = 0;
            UInt32 byte_offset = 0;
            List<UInt32> mdt_eidns = null;
            List<UInt32> at_eidns = null;
            UInt32 eidn = 0;
            SERCOS_ATTRIBUTE attr = new SERCOS_ATTRIBUTE();
            UInt16 fg_addr = 0;
            byte fg_idn = 0;
            UInt32 bit_len = 0;
            UInt32 chan_cnt = 0;
            UInt32 slot_len = 0;
            NC_SERVICE_CHN req = new NC_SERVICE_CHN(); 

            ret = sh.GetMdtParamList(type, slave_address, out mdt_eidns, out mdt_len);
            if (ret != ErrorCodes.NoError)
                return ret;

            cnt = mdt_eidns.Count;
            // Output offsets start at the reported MDT length plus 2, as in AddSercosAtMdtSlots.
            byte_offset = mdt_len + 2;
            for (index = 0; index < cnt; index++)
            {
                eidn = mdt_eidns[index];
                ret = SercosUtilites.Sercans_DecodeFuncGroupEIDN(type, eidn, out fg_addr, out fg_idn);
                if (ret != ErrorCodes.NoError)
                    return ret;

                // Only the group address decides the slot type; fg_idn selects the group instance
                // that is read and named.
                switch (fg_addr)
                {
                    case 1502:
                        {
                            // For output groups, the value read with argument 3 is used as the
                            // channel count and the one read with argument 4 as the bits per
                            // channel.
                            ret =sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                         fg_addr, fg_idn, 3, slave_address, out req); 

                            chan_cnt = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

                            ret = sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                fg_addr, fg_idn, 4, slave_address, out req);

                            bit_len = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

                            // Channels narrower than a byte are packed into one slot with
                            // DataChanNum 0 and bit_len * chan_cnt bits; for example, 8 channels
                            // of 1 bit form one 8-bit slot. The offset then advances by
                            // GetBytesLength(chan_cnt, bit_len).
                            if (bit_len < 8)
                            {
                                slot_len = SercosUtilites.GetBytesLength(chan_cnt, bit_len);

                                IIoSlot slot = (IoSlot)device.AddChild();
                                slot.DataChanNum = 0;
                                slot.OutOffset = byte_offset;
                                slot.SlotType = SoftPlcSlotType.DigitalOutput;
                                slot.OutLenBits = bit_len * chan_cnt;
                                slot.InpLenBits = 0;
                                slot.InpOffset = 0;
                                slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);

                                byte_offset += slot_len;
                            }
                            else
                            {
                                // Channels of a byte or wider get one slot each, numbered from 1
                                // in DataChanNum; for example, 4 channels of 16 bits give four
                                // 16-bit slots, each starting where GetBytesLength(bit_len) left
                                // the previous one.
                                for (UInt32 k1 = 0; k1 < chan_cnt; k1++)
                                {
                                    IIoSlot slot = (IIoSlot)device.AddChild();
                                    slot.DataChanNum = k1 + 1;
                                    slot.OutOffset = byte_offset;
                                    slot.SlotType = SoftPlcSlotType.DigitalOutput;
                                    slot.OutLenBits = bit_len;
                                    slot.InpLenBits = 0;
                                    slot.InpOffset = 0;

                                    // Every slot of one group instance gets the same description
                                    // from GetDeviceName.
                                    slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);

                                    byte_offset += SercosUtilites.GetBytesLength(bit_len);
                                }
                            }
                            break;
                        }
                    // Analog outputs follow the same packing rule as digital outputs, but the
                    // slots are typed AnalogOutput.
                    case 1504:
                        {
                            ret = sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                                fg_addr, fg_idn, 3, slave_address, out req);

                            chan_cnt = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

                            ret = sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                fg_addr, fg_idn, 4, slave_address, out req);

                            bit_len = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

                            if (bit_len < 8)
                            {
                                slot_len = SercosUtilites.GetBytesLength(chan_cnt, bit_len );

                                IIoSlot slot = (IIoSlot)device.AddChild();
                                slot.DataChanNum = 0;
                                slot.OutOffset = byte_offset;
                                slot.SlotType = SoftPlcSlotType.AnalogOutput;
                                slot.OutLenBits = bit_len * chan_cnt;
                                slot.InpLenBits = 0;
                                slot.InpOffset = 0;
                                slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);

                                byte_offset += slot_len;
                            }
                            else
                            {
                                for (UInt32 k1 = 0; k1 < chan_cnt; k1++)
                                {
                                    IIoSlot slot = (IIoSlot)device.AddChild();
                                    slot.DataChanNum = k1 + 1;
                                    slot.OutOffset = byte_offset;
                                    slot.SlotType = SoftPlcSlotType.AnalogOutput;
                                    slot.OutLenBits = bit_len;
                                    slot.InpLenBits = 0;
                                    slot.InpOffset = 0;

                                    slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);

                                    byte_offset += SercosUtilites.GetBytesLength(bit_len);
                                }
                            }

                            break;
                        }
                    default:
                        {
                             // An unrecognised group still gets a slot, so the byte offset
                             // advances past its attribute ItemSize before the next EIDN is
                             // placed.
                             ret = sh.Sercans_Nc_GetAttribute(type, eidn, slave_address, ref attr);

                            if (ret != ErrorCodes.NoError)
                                return ret;

                            IIoSlot slot = (IIoSlot)device.AddChild();
                            slot.DataChanNum = 0;
                            slot.OutOffset = byte_offset;
                            slot.SlotType = SoftPlcSlotType.UnknownSlot;
                            slot.OutLenBits = attr.ItemSize * 8u;
                            slot.InpLenBits = 0;
                            slot.InpOffset = 0;
                            slot.Description = SercosUtilites.Sercans_EidnToString(type, eidn);

                            byte_offset += attr.ItemSize;
                        }
                        break;
                }
            }

            // The AT pass restarts the offset from the AT list's reported length plus 2.
            ret = sh.GetAtParamList(type, slave_address, out at_eidns, out mdt_len);
            if (ret != ErrorCodes.NoError)
                return ret;

            cnt = at_eidns.Count;
            byte_offset = mdt_len + 2;

            for (index = 0; index < cnt; index++)
            {
                eidn = at_eidns[index];
                ret = SercosUtilites.Sercans_DecodeFuncGroupEIDN(type, eidn, out fg_addr, out fg_idn);
                if (ret != ErrorCodes.NoError)
                    return ret;

                switch (fg_addr)
                {
                    // Input groups read the channel count and bit length with arguments 7 and 8,
                    // instead of the 3 and 4 used for outputs.
                    case 1503:
                        {
                            ret = sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                         fg_addr, fg_idn, 7, slave_address, out req);

                            chan_cnt = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

                            ret = sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                fg_addr, fg_idn, 8, slave_address, out req);

                            bit_len = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

 
                            // Packed input slot: DataChanNum 0 and bit_len * chan_cnt input bits
                            // at the current offset, with the output fields zeroed.
                            if (bit_len < 8)
                            {
                                slot_len = SercosUtilites.GetBytesLength(chan_cnt, bit_len);

                                IIoSlot slot = (IoSlot)device.AddChild();
                                slot.DataChanNum = 0;
                                slot.InpOffset = byte_offset;
                                slot.SlotType = SoftPlcSlotType.DigitalInput;
                                slot.OutLenBits = 0;
                                slot.OutOffset = 0;
                                slot.InpLenBits = bit_len * chan_cnt;
                                slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);
                                byte_offset += slot_len;
                            }
                            else
                            {
                                // Per-channel input slots, numbered from 1, one for each of
                                // chan_cnt channels.
                                for (UInt32 k1 = 0; k1 < chan_cnt; k1++)
                                {
                                    IIoSlot slot = (IoSlot)device.AddChild();
                                    slot.DataChanNum = k1 + 1;
                                    slot.InpOffset = byte_offset;
                                    slot.SlotType = SoftPlcSlotType.DigitalInput;
                                    slot.OutLenBits = 0;
                                    slot.OutOffset = 0;
                                    slot.InpLenBits = bit_len;

                                    slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);

                                    byte_offset += SercosUtilites.GetBytesLength(bit_len);
                                }
                            }
                            break;
                        }
                    // Analog inputs follow the same packing rule with slot type AnalogInput.
                    case 1505:
                        {
                            ret = sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                         fg_addr, fg_idn, 7, slave_address, out req);

                            chan_cnt = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

                            ret = sh.Sercans_Nc_ReadSimpleValue(type, SERCOS_PARAM_TYPE.S, 0,
                                                fg_addr, fg_idn, 8, slave_address, out req);

                            bit_len = req.Data.uLong[0];
                            if (ret != ErrorCodes.NoError)
                                return ret;

 
                            if (bit_len < 8)
                            {
                                slot_len = SercosUtilites.GetBytesLength(chan_cnt, bit_len);

                                IIoSlot slot = (IIoSlot)device.AddChild();
                                slot.DataChanNum = 0;
                                slot.InpOffset = byte_offset;
                                slot.SlotType = SoftPlcSlotType.AnalogInput;
                                slot.OutLenBits = 0;
                                slot.OutOffset = 0;
                                slot.InpLenBits = bit_len * chan_cnt;
                                slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);
                                byte_offset += slot_len;
                            }
                            else
                            {
                                for (UInt32 k1 = 0; k1 < chan_cnt; k1++)
                                {
                                    IIoSlot slot = (IIoSlot)device.AddChild();
                                    slot.DataChanNum = k1 + 1;
                                    slot.InpOffset = byte_offset;
                                    slot.SlotType = SoftPlcSlotType.AnalogInput;
                                    slot.OutLenBits = 0;
                                    slot.OutOffset = 0;
                                    slot.InpLenBits = bit_len;

                                    slot.Description = sh.GetDeviceName(type, slave_address, fg_idn);

                                    byte_offset += SercosUtilites.GetBytesLength(bit_len);
                                }
                            }


                            break;
                        }
                    default:
                        {
                            // Unknown input groups become UnknownSlot inputs sized by their
                            // attribute, so the offset keeps moving past them.
                            ret = sh.Sercans_Nc_GetAttribute(type, eidn, slave_address, ref attr);

                            if (ret != ErrorCodes.NoError)
                                return ret;

                            IIoSlot slot = (IIoSlot)device.AddChild();
                            slot.InpOffset = byte_offset;
                            slot.SlotType = SoftPlcSlotType.UnknownSlot;
                            slot.OutLenBits = 0;
                            slot.OutOffset = 0;
                            slot.InpLenBits = attr.ItemSize * 8u;
                            slot.Description = SercosUtilites.Sercans_EidnToString(type, eidn);

                            byte_offset += attr.ItemSize;
                        }
                        break;
                }
            }
            return ErrorCodes.NoError;
        }
    #endregion
    }
}
