/*
 * Reads and writes sensor settings, driver device records, connected-client settings and a
 * compensation table count on the NC server, with one request/reply exchange per call. Each method
 * builds an NcRequest from a kind (GetData, SetData or Command) and a server request type. It
 * packs its arguments into transferredToNcData, keeps transferredToNcDataSize equal to the bytes
 * packed, and serializes the request. It then passes the message to a Receive helper, which sends
 * it and decodes the reply into an error code and, for reads, a value. Out parameters get a
 * default before any work, and most exceptions are logged and turned into GenericError. Numbers
 * are packed with BitConverter, so they go in the host's byte order.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using EvvaVo;
using System.IO;

namespace PcNcCommClient
{
	public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
	{
		#region работа с датчиками

		///<summary>
		///Записать данные датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="sensordata">Данные датчика</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetSensorData(uint sensor_index, NcSensorData sensordata)
		{
			// A null argument is reported as GenericError and nothing is sent.
			if (sensordata == null) return ErrorCodes.GenericError;
			// The serialized request lands here; it stays null if serialization fails, and in that
			// case the method returns before anything is sent.
			byte[] message = null;
			try
			{		
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.SensorData);

				// The payload is the 4-byte index followed by the sensor data's own encoding. For
				// example, if GetSizeInBytes returns 20, buf holds 24 bytes: the index in bytes 0
				// to 3 and the data from byte 4.
				int bufsize = 4 + sensordata.GetSizeInBytes();
				byte[] buf = new byte[bufsize];

				int curpos = 0;
				ErrorCodes err = ErrorCodes.NoError;

				//индекс
				Array.Copy(BitConverter.GetBytes(sensor_index), 0, buf, curpos, 4);
				// curpos is now 4, so WriteToBuffer starts right after the index and moves curpos
				// past whatever it writes.
				curpos += 4;

				//данные датчика
				err = sensordata.WriteToBuffer(buf, ref curpos);
				// A failure from WriteToBuffer is returned as is, before any request is serialized
				// or sent.
				if (err != ErrorCodes.NoError) return err;


				// The declared size and the array come from the same bufsize, so the server is
				// told exactly how many bytes follow.
				request.MainType.serverRequest.transferredToNcDataSize = (uint)bufsize;
				request.MainType.serverRequest.transferredToNcData = buf;

				// If serialization fails nothing is sent, and the caller only sees GenericError.
				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				// ReceiveVoid sends the message and returns only a status; a server-side error
				// code is passed back to the caller unchanged.
				err = ReceiveVoid(message);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				// Exceptions from building the payload, serializing or the exchange all end here
				// and are logged, then reported as GenericError.
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Получить флаг включения датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="enable">Флаг включения</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetSensorEnable(uint sensor_index, out bool enable)
		{
			// Starting from false means that every early return, including the catch path, leaves
			// a defined flag.
			enable = false;
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.SensorEnable);

				// The stream only assembles the payload bytes; ToArray copies them into a new
				// array, which stays usable after the stream is disposed.
				using (MemoryStream buf = new MemoryStream())
				{
					// The size is reset to zero and grown by each write, so it matches the array:
					// 4 bytes for the uint index in this read request.
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				byte flag;
				// The reply is a single byte decoded by ReceiveByteData; its error is returned
				// before the flag is looked at.
				ErrorCodes err = ReceiveByteData(message, out flag);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}

				// The reply carries the flag as one byte, as SetSensorEnable sends it; any nonzero
				// byte means enabled. Every failure path leaves it false.
				enable = flag != 0;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Задать флаг включения датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="enable">Флаг включения</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetSensorEnable(uint sensor_index, bool enable)
		{
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.SensorEnable);

				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					// True is sent as byte 1 and false as byte 0, which makes the payload 5 bytes:
					// the 4-byte index and then the 1-byte flag.
					if (enable)
						buf.WriteByte(1);
					else
						buf.WriteByte(0);

					// This step grows the size by the one flag byte, so the declared size becomes
					// 5.
					request.MainType.serverRequest.transferredToNcDataSize += 1;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				ErrorCodes err = ReceiveVoid(message);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Получить показания датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="value">Значение</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetSensorValue(uint sensor_index, out int value)
		{
			// value stays 0 on every failure that happens before the receive step.
			value = 0;
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.SensorValue);

				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				// ReceiveIntData writes the 32-bit reply straight into value. When it reports an
				// error, value holds whatever that helper left in it.
				ErrorCodes err = ReceiveIntData(message, out value);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Получить показания датчика по указанному индексу (синхронизированные с выделенной польз. осью)
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="value">Значение</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetSensorValueSync(uint sensor_index, out int value)
		{
			value = 0;
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				// The payload and the reply decoding are the same as in GetSensorValue. Only the
				// request kind differs: Command here, GetData there, both with the SensorValue
				// type.
				request.Kind = NcRequestKind.Command;
				request.SetObjectType_Server(NcServerRequestType.SensorValue);

				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				ErrorCodes err = ReceiveIntData(message, out value);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Задать показания датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="value">Значение</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetSensorValue(uint sensor_index, int value)
		{
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.SensorValue);

				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					//значение
					buf.Write(BitConverter.GetBytes(value), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				ErrorCodes err = ReceiveVoid(message);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Получить коррекцию датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="shift">Коррекция</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetSensorShift(uint sensor_index, out int shift)
		{
			shift = 0;
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.SensorShift);

				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				// The reply is written straight into shift. After an error from the helper, shift
				// holds whatever that call left in it.
				ErrorCodes err = ReceiveIntData(message, out shift);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Задать коррекцию датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="shift">Коррекция</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetSensorShift(uint sensor_index, int shift)
		{
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.SensorShift);

				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					//значение
					buf.Write(BitConverter.GetBytes(shift), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				ErrorCodes err = ReceiveVoid(message);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Получить описание датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="description">Описание</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetSensorDescription(uint sensor_index, out string description)
		{
			description = "";
			byte[] message = null;
			// bufsize receives the length reported by ReceiveNcData, but the text below is decoded
			// from the whole buffer.
			int bufsize = 0;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.SensorInfo);

				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				//тут данные - строка 
				int size = 512; /*MAX_STRING_LENGTH*/
				byte[] buf2 = new byte[size];
				int pos = 0;
				ErrorCodes err = ReceiveNcData(message, size, pos, ref buf2,
					out bufsize);

				if (err != ErrorCodes.NoError)
				{
					return err;
				}

				// The description is decoded from the full 512-byte buffer, not from the reported
				// length.
				description = TextUtilites.GetUnicodeString(buf2);

			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		///<summary>
		///Задать описание датчика по указанному индексу
		///</summary>
		///<param name="sensor_index">Индекс датчика</param>
		///<param name="description">Описание</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetSensorDescription(uint sensor_index, string description)
		{
			// The description always travels as exactly 512 bytes, whatever its length, so the
			// receiving side can use a fixed-size field.
			int BUF_SIZE = 512; /*MAX_STRING_LENGTH*/
			int strlen = 0;
			byte[] desc_text = null;
			byte[] message = null;

			try
			{
				//формирование буфера данных сообщения
				byte[] buf = new byte[BUF_SIZE];
				// A null or empty description leaves strlen at 0, so 512 zero bytes are sent and
				// the stored text is cleared.
				if (!string.IsNullOrEmpty(description))
				{
					desc_text = System.Text.Encoding.Unicode.GetBytes(description);
					strlen = desc_text.Length;
				}

				//длина взависимости от ограничения
				if (strlen >= BUF_SIZE)
					strlen = BUF_SIZE - 2; //2 - это размер символа Unicode 

				// This zeroes every byte past strlen, so shorter text is padded with zeros up to
				// the full 512 bytes.
				Array.Clear(buf, 0, BUF_SIZE);
				if (strlen > 0)
					Array.Copy(desc_text, buf, strlen);


				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.SensorInfo);

				using (MemoryStream buf2 = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf2.Write(BitConverter.GetBytes(sensor_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					//значение
					buf2.Write(buf, 0, BUF_SIZE);
					request.MainType.serverRequest.transferredToNcDataSize += (uint)BUF_SIZE;

					request.MainType.serverRequest.transferredToNcData = buf2.ToArray();
				}


				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			// Unlike the sensor methods above, the exchange runs after the try block, so an
			// exception thrown inside ReceiveVoid is not logged or converted here.
			ErrorCodes err2 = ReceiveVoid(message);
			if (err2 != ErrorCodes.NoError)
			{
				return err2;
			}
			return ErrorCodes.NoError;
		}

		#endregion

		#region информация об устройствах

		///<summary>
		///Cчитать количество устройств в структуре драйвера управления
		///</summary>
		///<returns>Количество устройств</returns>
		public virtual UInt32 GetDrvDevCount()
		{
			// This method returns the count itself rather than an error code. Every failure path
			// yields 0, which the caller cannot tell apart from a real count of zero.
			UInt32 result = 0;
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.DrvDeviceCount);

				// No payload is attached; the request type alone asks for the device count.
				if (!request.Serialize(out message))
				{
					return 0;
				}
				// The inner try covers only the exchange: a failure there is logged and the count
				// reset to 0. The outer catch covers building and serializing the request.
				try
				{
					ErrorCodes err = this.ReceiveUIntData(message, out result);
					if (err != ErrorCodes.NoError)
					{
						result = 0; //на случай, если функция ошибется, а значение запишет
					}
				}
				catch (Exception ex)
				{
					Logger.LogException(ex);
					result = 0;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return 0;
			}

			return result;
		}

		///<summary>
		///Получить информацию об устройстве драйвера по его индексу
		///</summary>
		///<param name="dev_index">Индекс устройства</param>
		///<param name="devdata">Данные об устройстве</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetDrvDevData(UInt32 dev_index, out DrvDeviceData devdata)
		{
			// devdata is replaced by a new, empty object before the request is sent. After a later
			// failure the caller therefore gets a non-null object that may be unfilled, not null.
			devdata = null;
			byte[] message = null;

			try
			{
				devdata = new DrvDeviceData();
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.DrvDeviceData);

				// записываем индекс устройства
				using (MemoryStream buf = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					buf.Write(BitConverter.GetBytes(dev_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				byte[] bufdata = null;
				// The expected reply length comes from an empty DrvDeviceData's GetSizeInBytes, so
				// that size must match the record the server sends.
				int bufsize = devdata.GetSizeInBytes();
				ErrorCodes err = ReceiveNcData(message, (uint)bufsize, out bufdata);

				if (err != ErrorCodes.NoError)
				{
					return err;
				}

				int curpos = 0;
				// ReadFromBuffer parses from offset 0 and moves curpos forward; a parse error is
				// returned as is, with devdata partly filled.
				err = devdata.ReadFromBuffer(bufdata, ref curpos);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}

		#endregion

		#region Информация о клиентах

		//запрос общего количества клиентов
		public virtual ErrorCodes GetClientsCount(out UInt32 count)
		{
			// Only building and serializing the request are inside the try. The exchange runs
			// afterwards, so its error code and count go straight to the caller, and an exception
			// it throws is not caught here.
			count = 0;
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.ClientsCount);

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return this.ReceiveUIntData(message, out count);
		}

		//запрос информации о клиентах
		public virtual ErrorCodes GetClientInfo(uint client_index, out Client_Info_t data)
		{
			data = null;

			byte[] message = null;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.ClientInfo);

				//индекс
				request.MainType.serverRequest.transferredToNcDataSize = sizeof(UInt32);
				using (MemoryStream buf = new MemoryStream())
				{
					buf.Write(BitConverter.GetBytes(client_index), 0, 4);

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				//данные

				byte[] buf2 = null;
				// data is created with the client index before the reply is read. If receiving or
				// parsing fails, the caller gets this unfilled or partly filled object rather than
				// null.
				data = new Client_Info_t(client_index);

				// The reply length comes from Client_Info_t's own GetSizeInBytes, so the record
				// layout must match what the server returns.
				int bufsize = data.GetSizeInBytes();
				ErrorCodes err = ReceiveNcData(message, (UInt32)bufsize,
					out buf2);

				if (err != ErrorCodes.NoError)
				{
					return err;
				}

				int pos = 0;
				// Parsing starts at offset 0; any error from ReadFromBuffer is returned unchanged.
				err = data.ReadFromBuffer(buf2, ref pos);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}

				return ErrorCodes.NoError;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
		}

		///<summary>
		///Прочитать описание соединения с клиентом
		///</summary>
		///<param name="client_index">Индекс канала</param>
		///<param name="descr">Описание</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetClientDescr(uint client_index, out string descr)
		{
			// descr stays null, not empty, on every failure path.
			descr = null;

			byte[] message = null;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.ClientDescr);

				//индекс
				request.MainType.serverRequest.transferredToNcDataSize = sizeof(UInt32);
				using (MemoryStream buf = new MemoryStream())
				{
					buf.Write(BitConverter.GetBytes(client_index), 0, 4);

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				//данные

				byte[] buf2 = null;

				// The reply is read as a fixed 64-byte block, the same width that SetClientDescr
				// sends.
				uint bufsize = 64; //вроде хватает
				ErrorCodes err = ReceiveNcData(message, bufsize,
					out buf2);

				if (err != ErrorCodes.NoError)
				{
					return err;
				}

				// The text is decoded from the whole 64-byte block.
				descr = TextUtilites.GetUnicodeString(buf2);

				return ErrorCodes.NoError;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
		}

		///<summary>
		///Задать описание соединения с клиентом
		///</summary>
		///<param name="client_index">Индекс канала</param>
		///<param name="descr">Описание</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetClientDescr(uint client_index, string descr)
		{
			byte[] message = null;
			try
			{
				// The description field is a fixed 64 bytes; SetUnicodeStringProperty writes descr
				// into it, and how long or null text is handled is left to that helper.
				byte[] buf = new byte[64];

				TextUtilites.SetUnicodeStringProperty(buf, descr);
				string dbgtxt = TextUtilites.GetUnicodeString(buf);


				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.ClientDescr);

				using (MemoryStream buf2 = new MemoryStream())
				{
					request.MainType.serverRequest.transferredToNcDataSize = 0;

					//индекс
					buf2.Write(BitConverter.GetBytes(client_index), 0, 4);
					request.MainType.serverRequest.transferredToNcDataSize += 4;

					// All 64 bytes are appended whatever the text length, so the payload is 4 + 64
					// = 68 bytes.
					buf2.Write(buf, 0, buf.Length);
					request.MainType.serverRequest.transferredToNcDataSize += (UInt32)buf.Length;

					request.MainType.serverRequest.transferredToNcData = buf2.ToArray();
				}


				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}


				// The exchange happens inside the try here, so exceptions from ReceiveVoid are
				// logged and turned into GenericError.
				return ReceiveVoid(message);

			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
		}

		///<summary>
		///Задать тип соединения с клиентом
		///Если удачно - значит, что он теперь режим оператора
		///</summary>
		///<param name="client_index">Индекс канала</param>
		///<param name="type">Тип задания</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetClientType(uint client_index, NcClientTypes type)
		{
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.ClientType);

				// The size is set to 5 up front: the 4-byte index plus one byte for the type.
				request.MainType.serverRequest.transferredToNcDataSize = sizeof(UInt32) + sizeof(byte);
				using (MemoryStream buf = new MemoryStream())
				{
					buf.Write(BitConverter.GetBytes(client_index), 0, 4);

					// Only the low 8 bits of the enum value are sent; GetClientType reads it back
					// as one byte.
					buf.WriteByte((byte)type);

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}
				return ReceiveVoid(message);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
		}

		///<summary>
		///Получить тип соединения с клиентом
		///</summary>
		public virtual ErrorCodes GetClientType(uint client_index, out NcClientTypes type)
		{
			byte value;
			// ReceiveServerByte builds and sends the GetData request itself from the request type
			// and the index bytes.
			ErrorCodes error = ReceiveServerByte(NcServerRequestType.ClientType, BitConverter.GetBytes(client_index), out value);
			// The cast runs whether or not an error came back, so on failure type holds whatever
			// byte the helper left, converted.
			type = (NcClientTypes)value;
			return error;
		}

		///<summary>
		///Получить состояние соединения с клиентом
		///</summary>
		public virtual ErrorCodes GetClientState(uint client_index, out NcClientStates state)
		{
			byte value;
			// This works like GetClientType: one byte is read and cast to NcClientStates even when
			// an error is returned.
			ErrorCodes error = ReceiveServerByte(NcServerRequestType.ClientState, BitConverter.GetBytes(client_index), out value);
			state = (NcClientStates)value;
			return error;
		}

		///<summary>
		///Задать состояние соединения с клиентом
		///ЕСЛИ возвращается OK, то это значит, что при данном состоянии он получил бы оператора
		///</summary>
		///<param name="client_index">Индекс канала</param>
		///<param name="state">Состояние</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetClientState(uint client_index, NcClientStates state)
		{
			byte[] message = null;
			try
			{
				NcRequest request = new NcRequest();
				// Setting a state uses the Command kind with ClientState and sends a 5-byte
				// payload (index plus state byte). SetData with ClientState is used separately by
				// CanClientActivate, with only the index.
				request.Kind = NcRequestKind.Command;
				request.SetObjectType_Server(NcServerRequestType.ClientState);

				request.MainType.serverRequest.transferredToNcDataSize = sizeof(UInt32) + sizeof(byte);
				using (MemoryStream buf = new MemoryStream())
				{
					buf.Write(BitConverter.GetBytes(client_index), 0, 4);

					buf.WriteByte((byte)state);

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				return ReceiveVoid(message);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
		}

		///<summary>
		///Получить номер канала протокола клиента
		///</summary>
		///<param name="client_index">Индекс клиента</param>
		///<param name="channelNumber">Номер канала протокола</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetClientChannel(UInt32 client_index, out UInt32 channelNumber)
		{
			channelNumber = 0;
			byte[] message = null;
			UInt32 result = 0;

			ErrorCodes error = ErrorCodes.NoError;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.ClientChannel);

				// The size is 4: only the client index is sent, and the reply is a 32-bit channel
				// number.
				request.MainType.serverRequest.transferredToNcDataSize = sizeof(UInt32);
				using (MemoryStream buf = new MemoryStream())
				{
					buf.Write(BitConverter.GetBytes(client_index), 0, 4);

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				// channelNumber is copied only on success; on an error from the exchange it stays
				// 0 and that error is returned.
				error = this.ReceiveUIntData(message, out result);
				if (error == ErrorCodes.NoError)
					channelNumber = result;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return error;
		}

		///<summary>
		///Задать номер канала протокола клиента
		///</summary>
		///<param name="client_index">Индекс клиента</param>
		///<param name="channelNumber">Номер канала протокола</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes SetClientChannel(UInt32 client_index, UInt32 channelNumber)
		{
			byte[] message = null;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.ClientChannel);

				// The payload is 8 bytes: the client index and then the channel number.
				request.MainType.serverRequest.transferredToNcDataSize = sizeof(UInt32) * 2;
				using (MemoryStream buf = new MemoryStream())
				{
					buf.Write(BitConverter.GetBytes(client_index), 0, 4);
					buf.Write(BitConverter.GetBytes(channelNumber), 0, 4);

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				return ReceiveVoid(message);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
		}


		///<summary>
		///Получить информацию о соединении текущего клиента
		///</summary>
		///<param name="client_index">Индекс клиента</param>
		///<returns>Код ошибки</returns>
		public virtual ErrorCodes GetClientIndex(out UInt32 client_index)
		{
			client_index = 0;
			byte[] message = null;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.ClientID);

				// The request carries no payload; the reply is a 32-bit value read into
				// client_index.
				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			// The exchange runs outside the try, so its error code is returned unchanged and its
			// exceptions are not caught here.
			return this.ReceiveUIntData(message, out client_index);
		}

		//попробовать активировать клиента с данным индексом
		//выдаёт информацию о текущей попытке, почему не получается и пр..
		public virtual ErrorCodes CanClientActivate(uint client_index, out NcClientErrors cln_error)
		{
			cln_error = NcClientErrors.OK;
			byte[] message = null;
			uint ready = 0;
			ErrorCodes error = ErrorCodes.NoError;

			try
			{
				NcRequest request = new NcRequest();
				// This is SetData with ClientState and only the 4-byte index. The server tells it
				// apart from SetClientState (Command, 5 bytes) by kind and size, and it answers
				// with a 32-bit code instead of a bare status.
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.ClientState);

				request.MainType.serverRequest.transferredToNcDataSize = 4;
				using (MemoryStream buf = new MemoryStream())
				{
					buf.Write(BitConverter.GetBytes(client_index), 0, 4);

					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				// ready holds the raw reply. Its errors are returned before the value is checked
				// against the enum.
				error = ReceiveUIntData(message, out ready);
				if (error != ErrorCodes.NoError)
				{
					return error;
				}

				// The server replies with a raw 32-bit value. Any value that is not a defined
				// NcClientErrors member is reported as GenericError, and cln_error then stays
				// OK.
				if (!Enum.IsDefined(typeof(NcClientErrors), (NcClientErrors)(int)ready))
				{
					return ErrorCodes.GenericError;
				}

				// The cast goes through int to match the enum's underlying values. For example, a
				// reply of 0 becomes the member with value 0 if that member is defined.
				cln_error = (NcClientErrors)(int)ready;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return error;
		}

		//подтвердить актвивацию клиента, получить в ответ время его активации
		public virtual ErrorCodes ClientConfirm(out ulong time_mks)
		{
			time_mks = 0;
			byte[] message = null;

			try
			{
				// This is a Command with no payload; the reply is a 64-bit value read by
				// ReceiveUInt64.
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.Command;
				request.SetObjectType_Server(NcServerRequestType.ClientConfirm);

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			// Errors from the receive step are returned as they are, not turned into GenericError.
			// time_mks keeps whatever that call wrote.
			return ReceiveUInt64(message, out time_mks);
		}

		#endregion

		#region методы работы с компенсациями и таблицами

		//Количество таблиц
		public virtual ErrorCodes Compensations_GetTableCount(out uint count)
		{
			count = 0;

			try
			{
				byte[] message = null;

				// The table count is asked for through the CompensationTableData request type with
				// a 16-byte payload, not through a request type of its own.
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.CompensationTableData);

				using (MemoryStream buf = new MemoryStream())
				{
					// All four 32-bit fields are set to the same value, 2, which gives 16 bytes
					// that match the size declared below.
					uint U32val = 2; //на сервере записывается, как знаковое
					buf.Write(BitConverter.GetBytes(U32val), 0, 4);
					buf.Write(BitConverter.GetBytes(U32val), 0, 4);
					buf.Write(BitConverter.GetBytes(U32val), 0, 4);
					buf.Write(BitConverter.GetBytes(U32val), 0, 4);


					request.MainType.serverRequest.transferredToNcDataSize = 4 * 4;
					request.MainType.serverRequest.transferredToNcData = buf.ToArray();
				}

				if (!request.Serialize(out message))
				{
					return ErrorCodes.GenericError;
				}

				uint bufCount = 0;
				// The reply goes into a local first, so count changes only after a successful
				// exchange and otherwise stays 0.
				ErrorCodes err = ReceiveUIntData(message, out bufCount);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}

				count = bufCount;

			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		#endregion
	}
}
