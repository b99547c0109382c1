/*
 * Keeps a kernel's soft PLC configuration in step with a local config tree and reports the
 * kernel's asynchronous PLC messages, all over the XData call of an ISimpleNcFunctions client.
 * Connect subscribes to the client's AsyncXMessage. Each incoming message passes UnpackXData,
 * which strips a 16-byte header, and then AsyncXDataMessage, which filters the message by
 * subsystem and raises SoftPlcMsg. Each request is a byte array built field by field with
 * BitConverter and sent through HandleXdata, and each reply is parsed in the same fixed field
 * order. SendConfigToKernel stops a running PLC, resets it, then sends the header, every device
 * and every device's slots, and resets again on failure. LoadConfigInfoFromKernel, GetDeviceAt and
 * GetSlotAt rebuild such a tree from the kernel's replies.
 */
using System;
using System.Linq;
using System.Text;
using EvvaVo;
using System.Reflection;

namespace SoftPlcDeviceConfirurator
{
    /// <summary>
    /// Keeps the kernel's software PLC configuration in step with this application over the XData
    /// channel, and raises SoftPlcMsg for the kernel's asynchronous PLC messages. Every request
    /// starts with SubsystemID.SOFT_PLC_ID_C and then an operation code. All numbers are written and read
    /// with BitConverter in the machine's byte order.
    /// </summary>
    public class PlcConfigHandler
    {
        #region Класс-обработчик получения по ксорезу
        /// <summary>
        /// Raised only for asynchronous packets of type SubsystemID.SOFT_PLC_ID_C whose message type and
        /// operation code are both defined enum values. Exceptions thrown by subscribers are logged
        /// and not passed on.
        /// </summary>
        public event EventHandler<SoftPlcMsgEventArgs> SoftPlcMsg;
        #endregion

        #region Private и Protected переменные
        /// <summary>
        /// Every request goes through this client, and while subscribed it is also the source of
        /// AsyncXMessage.
        /// </summary>
        private ISimpleNcFunctions clientNc;
		/// <summary>
		/// Set only by Connect with a non-null client and cleared by Disconnect. Some request
		/// methods test it together with clientNc.
		/// </summary>
		protected bool isConnected = false;
		#endregion

		#region Properties
		/// <summary>
		/// Setting this swaps the client without changing the AsyncXMessage subscription or
		/// isConnected. Use Connect and Disconnect to change all three together.
		/// </summary>
		public ISimpleNcFunctions ClientNc
		{
			get
			{
				return clientNc;
			}

			set
			{
				clientNc = value;
			}
		}

		/// <summary>
		/// True only between a Connect that was given a non-null client and the next Disconnect.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return isConnected;
			}
		}
		#endregion

		#region Коннект
		/// <summary>
		/// Stores the client, subscribes to its asynchronous messages and marks the handler
		/// connected. Connect does not unsubscribe first, so calling it twice without Disconnect
		/// subscribes the handler twice, and each message is then unpacked and reported twice.
		/// </summary>
		public void Connect(ISimpleNcFunctions clientNc)
		{
			this.clientNc = clientNc;

			// A null client leaves isConnected at its previous value. The methods that guard on
			// the connection also test clientNc for null, so they still refuse.
			if (this.clientNc == null) return;

			this.clientNc.AsyncXMessage += new EventHandler<AsyncEventArgs>(clientNcAsyncXMessage);

			this.isConnected = true;
		}

		public void Disconnect()
		{
            // Cleared first, so the guarded request methods refuse from this point on.
            this.isConnected = false;

			// A fresh delegate over the same instance method compares equal to the subscribed one,
			// so this removes the earlier subscription.
			if (this.clientNc != null)
				this.clientNc.AsyncXMessage -= new EventHandler<AsyncEventArgs>(clientNcAsyncXMessage);

			this.clientNc = null;
		}
        #endregion

        #region Обработчик событий
		/// <summary>
		/// Runs on whatever thread the client raises AsyncXMessage on, and SoftPlcMsg subscribers
		/// are called synchronously on that same thread.
		/// </summary>
		private void clientNcAsyncXMessage(object sender, AsyncEventArgs e)
		{
			UnpackXData(e.data, e.offset);
		}

        /// <summary>
        /// The header is four 4-byte fields starting at offset: version, relative time, data ID and
        /// body length, with the body right after them. Example: offset 0 and data_len 12 copy
        /// data[16..27] into a 12-byte body. The method always returns NoError, and failures inside
        /// the try are only logged.
        /// </summary>
        protected virtual EvvaVo.ErrorCodes UnpackXData(byte[] data, int offset)
		{
			Int32 version = BitConverter.ToInt32(data, offset);
			offset += sizeof(Int32);

			UInt32 relTime_in_mks = BitConverter.ToUInt32(data, offset);
			offset += sizeof(UInt32);

			UInt32 data_ID = BitConverter.ToUInt32(data, offset);
			offset += sizeof(UInt32);

			UInt32 data_len = BitConverter.ToUInt32(data, offset);
			offset += sizeof(UInt32);

			byte[] data_body = null;
			try
			{
				// A zero length leaves the body null. AsyncXDataMessage rejects that case with its
				// length check before it touches the array.
				if (data_len > 0)
				{
					data_body = new byte[data_len];
					// The Int64 overload of Array.Copy takes the uint length directly. If data_len
					// runs past the end of data, it throws ArgumentException, which the catch
					// below logs.
					Array.Copy(data, (Int64)offset, data_body, 0, data_len);
				}
				
				AsyncXDataMessage(version, relTime_in_mks, data_ID, data_len, data_body);
			}
			catch(Exception exc)
			{
				Logger.LogException(exc);
			}

            return ErrorCodes.NoError;
		}

		/// <summary>
		/// The body is three UInt32 words: an operation counter, the message type and the operation
		/// code. The counter is stepped over, and nothing after the third word is read.
		/// </summary>
		protected void AsyncXDataMessage(Int32 version, UInt32 relTime_in_mks, UInt32 data_ID, UInt32 data_len, byte[] data)
		{
			if (data_ID != (UInt32)SubsystemID.SOFT_PLC_ID_C)
				return;

			// 12 bytes are needed for the three words. This test also covers a null body, whose
			// data_len is 0.
			if (data_len < 3 * sizeof(UInt32))
				return;

			int offset = 0;
			UInt32 op_counter = BitConverter.ToUInt32(data, offset);
			offset += sizeof(UInt32);

			UInt32 recTypeRaw = BitConverter.ToUInt32(data, offset);
			offset += sizeof(UInt32);

			// Enum.IsDefined on the cast value checks the raw number against the declared members.
			// An undefined type drops the message without logging.
			if (!Enum.IsDefined(typeof(SoftPlcMsgTypes), (SoftPlcMsgTypes)recTypeRaw))
				return;
			
			SoftPlcMsgTypes recType = (SoftPlcMsgTypes)recTypeRaw;


			// The offset is not advanced after this read, because the code is the last word used.
			UInt32 codeRaw = BitConverter.ToUInt32(data, offset);
			if (!Enum.IsDefined(typeof(SoftPlcOpCodes), (SoftPlcOpCodes)codeRaw))
				return;

			SoftPlcOpCodes code = (SoftPlcOpCodes)codeRaw;
			try
			{
				if (SoftPlcMsg != null) SoftPlcMsg(this, new SoftPlcMsgEventArgs(recType, code));
			}
			catch(Exception exc)
			{
				Logger.LogException(exc);
			}

		}
		#endregion

		#region Общая функция отправки запросов типа X_SOFT_PLC_API, с одним кодом операции
		/// <summary>
		/// Sends an 8-byte request, the subsystem ID followed by the operation code, and hands the
		/// kernel's reply back unparsed. Any result other than NoError from HandleXdata becomes
		/// GenericError, so callers cannot tell the kernel's error codes apart.
		/// </summary>
		protected ErrorCodes SendSimpleSoftPlcRequest(SoftPlcOpCodes code,
													  out byte[] recData, out UInt32 recCount)
		{
			recData = null;
            recCount = 0;

            // Both tests are needed: isConnected can stay true when Connect got null, and ClientNc
            // can be set without calling Connect.
            if (!this.isConnected || this.clientNc == null)
                return ErrorCodes.GenericError;

			byte[] sndData = null;
            try
            {
                sndData = new byte[sizeof(UInt32) + sizeof(UInt32)];
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            int sndOffset = 0;
            // This Array.Copy overload copies from index 0 of both arrays, so the ID lands in
            // bytes 0-3. The operation code goes into bytes 4-7 below.
            Array.Copy(BitConverter.GetBytes((UInt32)SubsystemID.SOFT_PLC_ID_C), sndData, sizeof(UInt32));
            sndOffset += sizeof(UInt32);
            Array.Copy(BitConverter.GetBytes((UInt32)code), 0, sndData, sndOffset, sizeof(UInt32));


            ErrorCodes err = this.clientNc.HandleXdata((uint)sndData.Length, sndData, out recData, out recCount);
            if (err != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }
		#endregion

		#region Функции-заготовки
		/// <summary>
		/// On any failure state is left as SOFT_PLC_UNK_C. At least 4 reply bytes are required,
		/// although only the low 16 bits are decoded as the state.
		/// </summary>
		public ErrorCodes GetSoftPlcState(out SoftPlcStates state)
		{
			// Set first so that the out value is defined on every early return.
			state = SoftPlcStates.SOFT_PLC_UNK_C;

			byte[] recData = null;
			UInt32 recCount = 0;

			ErrorCodes err = SendSimpleSoftPlcRequest(    SoftPlcOpCodes.GetSoftPlcState,
														  out recData,
														  out recCount);
			
			if (err != ErrorCodes.NoError)
				return err;

			if (recData == null || recData.Length < sizeof(UInt32))
				return ErrorCodes.GenericError;

			// Example: reply bytes 02 00 00 00 on a little-endian machine give 2, which is
			// accepted only if SoftPlcStates declares that value.
			UInt32 newStateVal = BitConverter.ToUInt16(recData, 0);

			if (!Enum.IsDefined(typeof(SoftPlcStates), (SoftPlcStates)newStateVal))
				return ErrorCodes.GenericError;

			state = (SoftPlcStates)newStateVal;

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Same reply format as GetSoftPlcState, but asks for the model state with
		/// GetModelState.
		/// </summary>
		public ErrorCodes GetSoftPlcModelState(out SoftPlcStates state)
		{
			state = SoftPlcStates.SOFT_PLC_UNK_C;

			byte[] recData = null;
			UInt32 recCount = 0;

			ErrorCodes err = SendSimpleSoftPlcRequest(SoftPlcOpCodes.GetModelState,
														  out recData,
														  out recCount);

			if (err != ErrorCodes.NoError)
				return err;

			if (recData == null || recData.Length < sizeof(UInt32))
				return ErrorCodes.GenericError;

			UInt32 newStateVal = BitConverter.ToUInt16(recData, 0);

			if (!Enum.IsDefined(typeof(SoftPlcStates), (SoftPlcStates)newStateVal))
				return ErrorCodes.GenericError;

			state = (SoftPlcStates)newStateVal;

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Sends RunPlcObjects. The reply content is ignored, and only the transport result counts.
		/// </summary>
		public ErrorCodes StartSoftPlc()
		{
			byte[] recData = null;
			UInt32 recCount = 0;

			ErrorCodes err = SendSimpleSoftPlcRequest(  SoftPlcOpCodes.RunPlcObjects,
														out recData,
														out recCount);

			if (err != ErrorCodes.NoError)
				return err;

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Sends StopPlcObjects, with the same handling as StartSoftPlc.
		/// </summary>
		public ErrorCodes StopSoftPlc()
		{
			byte[] recData = null;
			UInt32 recCount = 0;

			ErrorCodes err = SendSimpleSoftPlcRequest(  SoftPlcOpCodes.StopPlcObjects,
														out recData,
														out recCount);

			if (err != ErrorCodes.NoError)
				return err;

			return ErrorCodes.NoError;
		}
		
		/// <summary>
		/// Sends ResetAll. SendConfigToKernel uses this both before an upload and as the rollback
		/// after a failed step.
		/// </summary>
		public ErrorCodes ClearPlcConfig()
		{
			byte[] recData = null;
			UInt32 recCount = 0;

			ErrorCodes err = SendSimpleSoftPlcRequest(  SoftPlcOpCodes.ResetAll,
														out recData,
														out recCount);

			if (err != ErrorCodes.NoError)
				return err;

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Returns null on every failure instead of an error code. Only the header and the config's
		/// own AddData and description come from this reply. Devices and slots are added to the
		/// returned config afterwards through GetDeviceAt and GetSlotAt.
		/// </summary>
		public SoftPlcConfig LoadConfigInfoFromKernel()
		{
			byte[] recData = null;

			if (!this.isConnected || this.clientNc == null)
				return null;
			
			UInt32 recCount = 0;

			ErrorCodes err = SendSimpleSoftPlcRequest(SoftPlcOpCodes.SendCfgHeader,
														  out recData,
														  out recCount);

			if (err !=  ErrorCodes.NoError)
				return null;

			if (recData == null || recData.Length < 32)
				return null;

			UInt32 addDataSize = 0;
			UInt32 descrSize = 0;
			SoftPlcConfig plcConfig = null;
			
			try
			{
				plcConfig = new SoftPlcConfig();
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				return null;
			}

			// The reply header is nine UInt32 fields in this order: version, flags, child count,
			// four reserves, AddData size and description size.
			int offset = 0;
			UInt32 client_version = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			// The reply is accepted only when its version equals the one a new SoftPlcConfig
			// reports. A kernel that uses a different config version yields null.
			if (client_version != plcConfig.SoftPlcVersion)
				return null;
			
			UInt32 flags = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			UInt32 recChildCount = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			
			plcConfig.Reserve1 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			
			plcConfig.Reserve2 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			
			plcConfig.Reserve3 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			
			plcConfig.Reserve4 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			addDataSize = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			plcConfig.AddDataSize = addDataSize;

			descrSize = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			
			// The sum is computed as long, because int plus uint promotes, so very large sizes
			// cannot wrap. Example: offset 36, 8 bytes of AddData and 20 of description need a
			// reply of at least 64 bytes.
			if (recData.Length < offset + addDataSize + descrSize)
				return null;

			if(addDataSize > 0)
			{
				// Requires AddData to hold at least addDataSize bytes once AddDataSize has been
				// set above. Otherwise Array.Copy throws, and this method does not catch it.
				Array.Copy(recData, offset, plcConfig.AddData, 0, (int)addDataSize);
				offset += (int)addDataSize;
			}

			// Загрузка описания конфигурации
			// Описание находится где-то в recData[] - мы находим его
			plcConfig.SetDescription(recData, offset, descrSize);
			

			return plcConfig;
		}
		#endregion

		#region Подготовка Soft PLC к настройкам и передача настроек ситемы на ядро
		/// <summary>
		/// Only a model state of SOFT_PLC_RUN_C leads to a stop. Any other state is left as it is, and a
		/// failed state query stops the sequence.
		/// </summary>
		public ErrorCodes StopSoftPlcIfNecessary()
		{
			ErrorCodes err = ErrorCodes.NoError;

			SoftPlcStates state = SoftPlcStates.SOFT_PLC_UNK_C;

			// The decision uses the model state, not the state that GetSoftPlcState reports.
			err = GetSoftPlcModelState(out state);
			if (err != ErrorCodes.NoError)
				return err;

			if (state == SoftPlcStates.SOFT_PLC_RUN_C)
				return StopSoftPlc();

			return ErrorCodes.NoError;
		}
		
		/// <summary>
		/// Writes the header as fixed UInt32 fields, then the AddData bytes, then the description
		/// bytes. The reply is not inspected, and only the transport result counts.
		/// </summary>
		public ErrorCodes SendConfigHeaderToKernel(SoftPlcConfig plcConfig)
		{
			if (!this.isConnected || this.clientNc == null || plcConfig == null)
				return ErrorCodes.GenericError;

			byte[] recData = null;
			UInt32 recCount = 0;

			byte[] sndData = null;

			// The total is the fixed words plus AddDataSize and DescriptionSize, so both sizes
			// must match the arrays copied at the end.
			int sndDataSize = sizeof(UInt32)// XDataType
							+ sizeof(UInt32)// Тип пакета
							+ sizeof(UInt32)// Код выполнения фукнции link_plc. В запросе - мусор.
							+ sizeof(UInt32)// Версия конфигурации
							+ sizeof(UInt32)// Размер всей конфигурации
							+ sizeof(UInt32)// Число приемо-передающих устройств
							+ sizeof(UInt32)// Reserve1
							+ sizeof(UInt32)// Reserve2
							+ sizeof(UInt32)// Reserve3
							+ sizeof(UInt32)// Reserve4
							+ sizeof(UInt32)
							+ sizeof(UInt32)// Размер дополнительной информации для конфигурации в байтах
							+ sizeof(UInt32)// Длина описания
							+ (int)plcConfig.AddDataSize// Дополнительная информация для конфигурации
							+ (int)plcConfig.DescriptionSize;// Описание

			try
			{
				sndData = new byte[sndDataSize];
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}

			int sndOffset = 0;

			Array.Copy(BitConverter.GetBytes((UInt32)SubsystemID.SOFT_PLC_ID_C), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.ReceiveCfgHeader), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(plcConfig.SoftPlcVersion), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(plcConfig.ConfigSize), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			// The child count sent here equals the number of ReceiveDevice requests that
			// SendConfigToKernel sends after the header.
			Array.Copy(BitConverter.GetBytes(plcConfig.GetChildCount()), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(plcConfig.Reserve1), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(plcConfig.Reserve2), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(plcConfig.Reserve3), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(plcConfig.Reserve4), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(plcConfig.AddDataSize), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);


			Array.Copy(BitConverter.GetBytes(plcConfig.DescriptionSize), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);


			// The size is uint, so the Int64 overload of Array.Copy is used. AddData must hold at
			// least AddDataSize bytes.
			if (plcConfig.AddDataSize > 0)
			{
				Array.Copy(plcConfig.AddData, 0, sndData, sndOffset, plcConfig.AddDataSize);

				sndOffset += (int)plcConfig.AddDataSize;
			}

			if (plcConfig.DescriptionSize > 0)
			{
				// GetDescriptionData must return at least DescriptionSize bytes, or the copy
				// throws.
				Array.Copy(plcConfig.GetDescriptionData(), 0, sndData, sndOffset, plcConfig.DescriptionSize);

				sndOffset += (int)plcConfig.DescriptionSize;
            }

            ErrorCodes err = this.clientNc.HandleXdata((uint)sndData.Length, sndData, out recData, out recCount);
            if (err != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
		}

		/// <summary>
		/// Uploads a whole tree in a fixed order. It stops the PLC if it is running, resets it,
		/// then sends the header and, for each device, the device followed by its slots. Example:
		/// devices with 3 and 0 slots produce ReceiveCfgHeader, ReceiveDevice, three ReceiveSlot
		/// requests, then ReceiveDevice.
		/// </summary>
		public ErrorCodes SendConfigToKernel(SoftPlcConfig plcConfig)
		{
			ErrorCodes err = ErrorCodes.NoError;

			// Stopping comes first, so the reset below never meets a running model. A failed state
			// query returns before anything in the kernel has changed.
			err = StopSoftPlcIfNecessary();
			if (err != ErrorCodes.NoError)
				return err;

			// From this point on, the kernel's config has been reset. Every later failure path
			// calls ClearPlcConfig again before returning, ignores that call's result and returns
			// the first error.
			err = ClearPlcConfig();
			if (err != ErrorCodes.NoError)
				return err;



			// A null plcConfig fails here, after the stop and the reset have already run.
			err = SendConfigHeaderToKernel(plcConfig);
			if (err != ErrorCodes.NoError)
			{
				ClearPlcConfig();
				return err;
			}



			// With zero devices, the upload ends after the header.
			int deviceCount = plcConfig.GetChildCount();
			if (deviceCount <= 0)
				return ErrorCodes.NoError;

			for (int i = 0; i < deviceCount; i++)
			{
				try
				{
					// The cast throws InvalidCastException for a child of another type. The catch
					// below turns that into GenericError after a reset.
					SoftPlcDevice device = (SoftPlcDevice)plcConfig.GetDeviceAt(i);
					if (device == null)
					{
                        ClearPlcConfig();
						return ErrorCodes.GenericError;
					}

					err = SendDeviceToKernel(device);
					if (err != ErrorCodes.NoError)
					{
						ClearPlcConfig();
						return err;
					}

					int slotCount = device.GetChildCount();

					for (int j = 0; j < slotCount; j++)
					{
						// This is the tree's own accessor on the device, not this class's
						// GetSlotAt, which asks the kernel.
						SoftPlcSlot slot = (SoftPlcSlot)device.GetSlotAt(j);
						if (slot == null)
						{
							ClearPlcConfig();
							return ErrorCodes.GenericError;
						}

						err = SendSlotToKernel(slot );
						if (err != ErrorCodes.NoError)
						{
							ClearPlcConfig();
							return err;
						}
					}
				}
				catch(Exception exc)
				{
					Logger.LogException(exc);
					ClearPlcConfig();
					return ErrorCodes.GenericError;
				}
			}

			return ErrorCodes.NoError;
		}

        /// <summary>
        /// The fixed part is 19 UInt32 words and one UInt64, 84 bytes, followed by AddData and the
        /// description. This method requires clientNc to be set. SendConfigToKernel calls it only
        /// after SendConfigHeaderToKernel has checked the connection.
        /// </summary>
        public virtual ErrorCodes SendDeviceToKernel(SoftPlcDevice device)
        {
			if (device == null)
				return ErrorCodes.GenericError;

            byte[] recData = null;
            UInt32 recCount = 0;

            byte[] sndData = null;

			int sndDataSize = sizeof(UInt32)// XDataType
							+ sizeof(UInt32)// Тип пакета
							+ sizeof(UInt32)// Включен ли Soft PLC
							+ sizeof(UInt32)// Тип устройства
							+ sizeof(UInt32)// Index в Soft PLC конфигурации
							+ sizeof(UInt32)// Аппаратный адрес устройства
							+ sizeof(UInt32)// Число родительских слотов
							+ sizeof(UInt64)// Адрес пространства ввода-вывода в памяти (physAddress)
							+ sizeof(UInt32)// Размер области памяти (ввода) - в байтах
							+ sizeof(UInt32)// Смещение (ввода) от адреса стартового дефайса
							+ sizeof(UInt32)// Умещение (ввода) памяти в CPLCM
							+ sizeof(UInt32)// Размер области памяти (вывода) - в байтах
							+ sizeof(UInt32)// Смещение (вывода) от адреса стартового дефайса
							+ sizeof(UInt32)// Смещение (вывода) памяти в CPLCM
							+ sizeof(UInt32)// Reserve1
							+ sizeof(UInt32)// Reserve2
							+ sizeof(UInt32)// Reserve3
							+ sizeof(UInt32)// Reserve4
							+ sizeof(UInt32)// Размер дополнительной информации для устройства в байтах
							+ sizeof(UInt32)// Длина описания
							+ (int)device.AddDataSize// Дополнительная информация для устройства
							+ (int)device.DescriptionSize;// Описание

            try
            {
                sndData = new byte[sndDataSize];
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            int sndOffset = 0;

			Array.Copy(BitConverter.GetBytes((UInt32)SubsystemID.SOFT_PLC_ID_C), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.ReceiveDevice), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			// Enabled is sent as a whole word, either 1 or 0.
			UInt32 enabledVal = 0;
			if (device.Enabled == true)
				enabledVal = 1;
			Array.Copy(BitConverter.GetBytes(enabledVal), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)device.DeviceType), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.Index), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.HardwareAddress), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);


			// The device's slot count is sent before its slots. It equals the number of
			// ReceiveSlot requests that SendConfigToKernel sends next for this device.
			Array.Copy(BitConverter.GetBytes((UInt32)device.GetChildCount()), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			// This is the only 8-byte field, at bytes 28-35 after seven words. InpSizeBytes
			// therefore starts at byte 36, not 32.
			Array.Copy(BitConverter.GetBytes(device.BasePhysAddress), 0, sndData, sndOffset, sizeof(UInt64));
			sndOffset += sizeof(UInt64);
			
			Array.Copy(BitConverter.GetBytes(device.InpSizeBytes), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			Array.Copy(BitConverter.GetBytes(device.InpPhysOffset), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.InpCplcmOffset), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.OutSizeBytes), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.OutPhysOffset), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.OutCplcmOffset), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.Reserve1), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			Array.Copy(BitConverter.GetBytes(device.Reserve2), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			Array.Copy(BitConverter.GetBytes(device.Reserve3), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			Array.Copy(BitConverter.GetBytes(device.Reserve4), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(device.AddDataSize), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);


			Array.Copy(BitConverter.GetBytes(device.DescriptionSize), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);


			if (device.AddDataSize > 0)
			{
				Array.Copy(device.AddData, 0, sndData, sndOffset, device.AddDataSize);

				sndOffset += (int)device.AddDataSize;
			}

			if (device.DescriptionSize > 0)
			{
				Array.Copy(device.GetDescriptionData(), 0, sndData, sndOffset, device.DescriptionSize);

				sndOffset += (int)device.DescriptionSize;
            }

            ErrorCodes err = this.clientNc.HandleXdata((uint)sndData.Length, sndData, out recData, out recCount);
            if (err != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// The fixed part is 15 UInt32 words, 60 bytes, followed by AddData and the description.
        /// Like SendDeviceToKernel, this method requires clientNc to be set.
        /// </summary>
        public virtual ErrorCodes SendSlotToKernel(SoftPlcSlot slot)
        {
			if (slot == null)
				return ErrorCodes.GenericError;

			byte[] recData = null;
			UInt32 recCount = 0;

            byte[] sndData = null;

			int sndDataSize = sizeof(UInt32)// XDataType
							+ sizeof(UInt32)// Тип пакета

							+ sizeof(UInt32)// Тип слота.
							+ sizeof(UInt32)// Индекс слота.
							+ sizeof(UInt32)// Index родительского слота.
							+ sizeof(UInt32)// Длина данных ввода.
							+ sizeof(UInt32)// Смещение входных данных от начала областей ввода родительского устройства.
							+ sizeof(UInt32)// Длина данных вывода.
							+ sizeof(UInt32)// Смещение выходных данных от начала областей вывода родительского устройства.
							+ sizeof(UInt32)// Ссылка слота на номер канала обмена с резидентом.

							+ sizeof(UInt32)// Reserve2.
							+ sizeof(UInt32)// Reserve3.
							+ sizeof(UInt32)// Reserve4.
							+ sizeof(UInt32)// Размер дополнительной информации для слота в байтах.
							+ sizeof(UInt32)// Размер описания.
							+ (int)slot.AddDataSize// Дополнительная информация для устройства.
							+ (int)slot.DescriptionSize;// Описание

			try
            {
                sndData = new byte[sndDataSize];
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            int sndOffset = 0;

			Array.Copy(BitConverter.GetBytes((UInt32)SubsystemID.SOFT_PLC_ID_C), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.ReceiveSlot), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)slot.SlotType), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(slot.Index), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			// The parent index comes from the slot's device, so the slot must already be attached.
			// If GetDevice returns null, this line throws, and inside SendConfigToKernel that
			// throw ends in the catch and a reset.
			Array.Copy(BitConverter.GetBytes(slot.GetDevice().Index), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(slot.InpLengthBits), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(slot.InpOffset), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(slot.OutLengthBits), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(slot.OutOffset), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			// DataChanNum takes the word that GetSlotAt reads back as DataChanNum, the first of
			// the four words before the sizes.
			Array.Copy(BitConverter.GetBytes(slot.DataChanNum), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			Array.Copy(BitConverter.GetBytes(slot.Reserve2), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			Array.Copy(BitConverter.GetBytes(slot.Reserve3), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			Array.Copy(BitConverter.GetBytes(slot.Reserve4), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(slot.AddDataSize), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);


			Array.Copy(BitConverter.GetBytes(slot.DescriptionSize), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);


			if (slot.AddDataSize > 0)
			{
				Array.Copy(slot.AddData, 0, sndData, sndOffset, slot.AddDataSize);

				sndOffset += (int)slot.AddDataSize;
			}

			if (slot.DescriptionSize > 0)
			{
				Array.Copy(slot.GetDescriptionData(), 0, sndData, sndOffset, slot.DescriptionSize);

				sndOffset += (int)slot.DescriptionSize;
            }

            ErrorCodes err = this.clientNc.HandleXdata((uint)sndData.Length, sndData, out recData, out recCount);
            if (err != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }
		#endregion

		#region Загрузка конфигурации Soft PLC с ядра
		/// <summary>
		/// The first UInt32 of the reply is the count, and any further bytes are ignored.
		/// deviceCount stays 0 on failure.
		/// </summary>
		public ErrorCodes GetDeviceCount(out UInt32 deviceCount)
		{
			deviceCount = 0;

			byte[] recData = null;
			UInt32 recCount = 0;

			ErrorCodes err = SendSimpleSoftPlcRequest(SoftPlcOpCodes.GetDeviceCount,
														out recData,
														out recCount);

			if (err != ErrorCodes.NoError)
				return err;

			if (recData == null || recData.Length < sizeof(UInt32))
				return ErrorCodes.GenericError;

			deviceCount = BitConverter.ToUInt32(recData, 0);

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Request is 12 bytes: type, SendDevice and deviceIndex. The reply's fixed part is 76
		/// bytes, 17 UInt32 and one UInt64, followed by AddData and the description.
		/// </summary>
		public virtual ErrorCodes GetDeviceAt(SoftPlcConfig config, UInt32 deviceIndex, out SoftPlcDevice device)
		{
			// device is null on every failure before AddChild. After AddChild, an error return
			// leaves device pointing at the partly filled child.
			device = null;

			byte[] recData = null;
			UInt32 recCount = 0;

			if (config == null)
				return ErrorCodes.GenericError;

            byte[] sndData = null;
            int sndDataSize = sizeof(UInt32) 
							+ sizeof(UInt32)
							+ sizeof(UInt32);

			try
			{
				sndData = new byte[sndDataSize];
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}
			
			int sndOffset = 0;

			Array.Copy(BitConverter.GetBytes((UInt32)SubsystemID.SOFT_PLC_ID_C), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.SendDevice), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(deviceIndex), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			// Requires clientNc to be set, because the connection is not tested before this call.
			ErrorCodes err = this.clientNc.HandleXdata((uint)sndData.Length, sndData, out recData, out recCount);
            if (err != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

			// The reply has no subsystem or operation header. Where the ReceiveDevice request
			// carries the slot count, the reply has a word that is skipped.
			const int DEVICE_INFO_IN_BYTES = sizeof(UInt32) // state
							+ sizeof(UInt32)// deviceType
							+ sizeof(UInt32)// index
							+ sizeof(UInt32)// hardwareAddress
							+ sizeof(UInt32)// reserv
							+ sizeof(UInt64)// basePhysAddress
							+ sizeof(UInt32)// inpSizeBytes
							+ sizeof(UInt32)// inpPhysOffset
							+ sizeof(UInt32)// inpCplcmOffset
							+ sizeof(UInt32)// outSizeBytes
							+ sizeof(UInt32)// outPhysOffset
							+ sizeof(UInt32)// outCplcmOffset
							+ sizeof(UInt32)// reserve
							+ sizeof(UInt32)// reserve
							+ sizeof(UInt32)// reserve
							+ sizeof(UInt32)// reserve
							+ sizeof(UInt32)// addDataSize
							+ sizeof(UInt32);// descriptionSize

			if (recData == null || recData.Length < DEVICE_INFO_IN_BYTES)
				return ErrorCodes.GenericError;
			
			UInt32 enabled = 0;
			UInt32 newDeviceValue = 0;
			UInt64 basePhysAddress = 0;
			UInt32 addDataSize = 0;
			UInt32 descrSize = 0;
			try
			{
				// The child is created before the fields are checked, so a bad type or size found
				// later returns with the child already made.
				device = (SoftPlcDevice)config.AddChild();
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}

			int offset = 0;
			enabled = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			// Any nonzero word counts as enabled.
			if (enabled == 0)
				device.Enabled = false;
			else
				device.Enabled = true;

			newDeviceValue = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);	
			if (!Enum.IsDefined(typeof(SoftPlcDeviceTypes), (SoftPlcDeviceTypes)newDeviceValue))
				return ErrorCodes.GenericError;

			device.DeviceType = (SoftPlcDeviceTypes)newDeviceValue;

			UInt32 deviceIndx = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			UInt32 recDeviceHWAddr = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			device.HardwareAddress = recDeviceHWAddr;
			/*
			Не учитывается
			*/
			UInt32 clientReserve = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);


			// This field sits at byte 20, after five UInt32 words.
			basePhysAddress = BitConverter.ToUInt64(recData, offset);
			offset += sizeof(UInt64);
			device.BasePhysAddress = basePhysAddress;

			device.InpSizeBytes = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			device.InpPhysOffset = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			device.InpCplcmOffset = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);


			device.OutSizeBytes = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			device.OutPhysOffset = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			device.OutCplcmOffset = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);


			device.Reserve1 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			device.Reserve2 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			device.Reserve3 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			device.Reserve4 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);


			addDataSize = BitConverter.ToUInt32(recData, offset);
			device.AddDataSize = addDataSize;
			offset += sizeof(UInt32);


			descrSize = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);


			// Example: 76 fixed bytes, 4 bytes of AddData and 10 of description need a reply of at
			// least 90 bytes. The long arithmetic keeps large sizes from wrapping.
			if (recData.Length < DEVICE_INFO_IN_BYTES + addDataSize + descrSize)
				return ErrorCodes.GenericError;

			if (addDataSize > 0)
			{
				// Requires device.AddData to hold addDataSize bytes once AddDataSize has been set
				// above. The description that follows starts at the offset reached here.
				Array.Copy(recData, offset, device.AddData, 0, (int)addDataSize);
				offset += (int)addDataSize;
			}

			// Загрузка описания конфигурации
			// Описание находится где-то в recData[]
			device.SetDescription(recData, offset, descrSize);

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The request is the subsystem ID, GetSlotCount and the device's Index. The first UInt32
		/// of the reply is the count, and slotCount stays 0 on failure.
		/// </summary>
		public virtual ErrorCodes GetSlotCount(SoftPlcDevice device, out UInt32 slotCount)
		{
			slotCount = 0;

			byte[] recData = null;
			UInt32 recCount = 0;

			if (device == null)
				return ErrorCodes.GenericError;

			byte[] sndData = null;
			int sndDataSize = sizeof(UInt32)// x_data_types (4)
							+ sizeof(UInt32)// код GetSlotCount (4)
							+ sizeof(UInt32);// индекс устройства

			try
			{
				sndData = new byte[sndDataSize];
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}
			int sndOffset = 0;

			Array.Copy(BitConverter.GetBytes((UInt32)SubsystemID.SOFT_PLC_ID_C), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.GetSlotCount), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			// device.Index, not the device's position in the local tree, selects the kernel's
			// device.
			Array.Copy(BitConverter.GetBytes(device.Index), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);
			
			ErrorCodes err = this.clientNc.HandleXdata((uint)sndData.Length, sndData, out recData, out recCount);
            if (err != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

			if (recData == null || recData.Length < sizeof(UInt32))
				return ErrorCodes.GenericError;

			slotCount = BitConverter.ToUInt32(recData, 0);
			
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Request is 16 bytes: type, SendSlot, device index and slot index. The reply's fixed
		/// part is 13 UInt32, 52 bytes.
		/// </summary>
		public virtual ErrorCodes GetSlotAt(SoftPlcDevice device, UInt32 slotIndex, out SoftPlcSlot slot)
		{
			slot = null;

			byte[] recData = null;
			UInt32 recCount = 0;

			if (device == null)
				return ErrorCodes.GenericError;

			byte[] sndData = null;
			int sndDataSize = sizeof(UInt32) // x_data_types (4)
							+ sizeof(UInt32) // код SendSlot (4)
							+ sizeof(UInt32) // индекс устройства
							+ sizeof(UInt32);// индекс слота

			try
			{
				sndData = new byte[sndDataSize];
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}
			
			int sndOffset = 0;

			Array.Copy(BitConverter.GetBytes((UInt32)SubsystemID.SOFT_PLC_ID_C), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes((UInt32)SoftPlcOpCodes.SendSlot), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			// The kernel's device is selected by device.Index, and slotIndex is sent as given.
			Array.Copy(BitConverter.GetBytes(device.Index), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			Array.Copy(BitConverter.GetBytes(slotIndex), 0, sndData, sndOffset, sizeof(UInt32));
			sndOffset += sizeof(UInt32);

			ErrorCodes err = this.clientNc.HandleXdata((uint)sndData.Length, sndData, out recData, out recCount);
            if (err != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

			// The layout matches the ReceiveSlot request after its two header words, with the
			// parent device index as the third field.
			const int SLOT_INFO_IN_BYTES = sizeof(UInt32)// type
										+ sizeof(UInt32)// index
										+ sizeof(UInt32)// Parent Device Index
										
										+ sizeof(UInt32)// inpLengthBits
										+ sizeof(UInt32)// inpOffset
										+ sizeof(UInt32)// outLengthBits 
										+ sizeof(UInt32)// outOffset
										
										+ sizeof(UInt32)// dataChanNum
										+ sizeof(UInt32)// reserve
										+ sizeof(UInt32)// reserve
										+ sizeof(UInt32)// reserve
	
										+ sizeof(UInt32)// addDataSize
										+ sizeof(UInt32);// descriptionSize

			if (recData == null || recData.Length < SLOT_INFO_IN_BYTES)
				return ErrorCodes.GenericError;
			
			UInt32 newSlotType = 0;
			
			UInt32 recSlotIndex = 0;
			UInt32 recParentIndex = 0;
			
			UInt32 addDataSize = 0;
			UInt32 descrSize = 0;
			
			try
			{
				slot = (SoftPlcSlot)device.AddChild();
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}

			int offset = 0;
			newSlotType = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			// An undefined slot type fails after AddChild, so slot is left set to the new child.
			if (!Enum.IsDefined(typeof(SoftPlcSlotType), (SoftPlcSlotType)newSlotType))
				return ErrorCodes.GenericError;

			slot.SlotType = (SoftPlcSlotType)newSlotType;


			recSlotIndex = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			recParentIndex = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			// The reply must name the same parent device that the request asked about, and a
			// mismatch fails.
			if (!(recParentIndex == device.Index))
				return ErrorCodes.GenericError;


			UInt32 recInpLen = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			slot.InpLengthBits = recInpLen;
			
			UInt32 recInpOffs = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			slot.InpOffset = recInpOffs;

			UInt32 recOutLen = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			slot.OutLengthBits = recOutLen;

			UInt32 recOutOffs = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			slot.OutOffset = recOutOffs;

			slot.DataChanNum = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
	
			slot.Reserve2 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			slot.Reserve3 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);

			slot.Reserve4 = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);


			addDataSize = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);
			slot.AddDataSize = addDataSize;
			
			descrSize = BitConverter.ToUInt32(recData, offset);
			offset += sizeof(UInt32);


			// Example: 52 fixed bytes plus 6 bytes of AddData and 12 of description need a reply
			// of at least 70 bytes.
			if (recData.Length < SLOT_INFO_IN_BYTES + addDataSize + descrSize)
				return ErrorCodes.GenericError;

			if (addDataSize > 0)
			{
				// Requires slot.AddData to hold addDataSize bytes once AddDataSize has been set
				// above. The description is read from the offset reached here.
				Array.Copy(recData, offset, slot.AddData, 0, (int)addDataSize);
				offset += (int)addDataSize;
			}

			// Загрузка описания конфигурации
			// Описание находится где-то в recData[]
			slot.SetDescription(recData, offset, descrSize);

			

			return ErrorCodes.NoError;
        }
        #endregion
    }
}
