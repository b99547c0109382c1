/*
 * Reads, writes, removes and switches compensation tables on the controller, each through an
 * NcRequest of server type CompensationTableData. Every payload starts with four 32-bit fields in
 * host byte order: the table index, a CompensationType selector, and two words whose meaning
 * depends on the selector. Reading and writing work in two phases: the header travels first, then
 * the measure values follow in chunks that fit under PcNcConstants.TransmitBufferSize minus 100
 * bytes, each chunk addressed by offset and count. One NcRequest object is reused across the
 * phases, so its payload and size are overwritten before each Serialize. Every method returns an
 * ErrorCodes value and turns any exception into a logged GenericError.
 */
using EvvaVo;
using System;
using System.IO;

namespace PcNcCommClient
{
	public partial class AbstractCommClient
	{
		#region ICompensationsFunctions Members

		/// <summary>
		/// Lese die Kompensationstafel von der Werkzeugmaschinensteuerung.
		/// </summary>
		/// <param name="table">Zu lesende Kompensationstafel</param>
		/// <param name="index">Nummer der Kompensationstafel, die ausgelesen werden soll</param>
		/// <returns>Ein Fehlercode. 0 wird im Falle des Erfolges zurückgegeben, ansonsten ein Wert ungleich 0.</returns>
		public virtual ErrorCodes Compensations_GetTable(out CompensationTable table, int index)
		{
			// The out parameter stays null on every failure path and is assigned only after the
			// header and all value chunks have been read.
			table = null;

			// A negative index is rejected before any traffic, because it is later cast to uint
			// and would otherwise wrap to a huge table number.
			if (index < 0)
			{
				return ErrorCodes.GenericError;
			}

			CompensationTable t = new CompensationTable();

			try
			{
				byte[] request_data = null;
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.GetData;
				request.SetObjectType_Server(NcServerRequestType.CompensationTableData);
				// This byte count is passed to ReceiveNcData for the first reply, which carries
				// only the header.
				int compensation_header_length = CompensationTableHeader.GetSizeInBytes();

				using (MemoryStream ms = new MemoryStream())
				{
					// Header request layout: index, then TypeVar written three times, so the two
					// trailing slots (offset and count in the chunk requests) hold the selector
					// value too.
					uint int32 = (uint)index;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					int32 = (uint)CompensationType.TypeVar;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);

					// The size field has to match the four 4-byte writes above, 4 × 4 = 16.
					request.MainType.serverRequest.transferredToNcDataSize = 16;
					request.MainType.serverRequest.transferredToNcData = ms.ToArray();
				}

				if (!request.Serialize(out request_data))
				{
					return ErrorCodes.GenericError;
				}

				byte[] decodedData;
				// The first round trip fetches only the header, and its measure count sizes the
				// array and the loop below.
				ErrorCodes res = ReceiveNcData(request_data, (uint)compensation_header_length, out decodedData);
				if (res != ErrorCodes.NoError)
				{
					return res;
				}

				int dataIndex = 0;
				t.header = CompensationTableHeader.FromByteArray(decodedData, ref dataIndex);

				// Values per chunk are capped so that a chunk fits in the transmit buffer minus
				// 100 bytes. For example, if that room holds 100 values and the header reports
				// 250, the loop asks for 100 at offset 0, 100 at offset 100, and then 50 at offset
				// 200.
				int length = (int)t.header.GetMeasureCount() * CompensationValue.GetSizeInBytes();
				int transfer_buffer = PcNcConstants.TransmitBufferSize - 100;
				int actual_read = length / CompensationValue.GetSizeInBytes();
				if (length > transfer_buffer)
				{
					actual_read = transfer_buffer / CompensationValue.GetSizeInBytes();
					length = actual_read * CompensationValue.GetSizeInBytes();
				}

				// The array is allocated at full size once and each chunk fills the slice starting
				// at offset. With a measure count of zero the loop never runs and an empty array
				// is returned.
				t.measure_data = new CompensationValue[t.header.GetMeasureCount()];

				int to_fetch = (int)t.header.GetMeasureCount();
				int offset = 0;

				while (to_fetch > 0)
				{
					if (to_fetch < actual_read)
					{
						actual_read = to_fetch;
					}

					using (MemoryStream ms = new MemoryStream())
					{
						uint int32s = (uint)index;
						ms.Write(BitConverter.GetBytes(int32s), 0, 4);
						int32s = (uint)CompensationType.TypeMeas;
						ms.Write(BitConverter.GetBytes(int32s), 0, 4);
						int32s = (uint)offset;
						ms.Write(BitConverter.GetBytes(int32s), 0, 4);
						int32s = (uint)actual_read;
						ms.Write(BitConverter.GetBytes(int32s), 0, 4);

						// The shared request is given a new payload so that the header query is
						// not sent again.
						request.MainType.serverRequest.transferredToNcDataSize = 16;
						request.MainType.serverRequest.transferredToNcData = ms.ToArray();
					}

					if (!request.Serialize(out request_data))
					{
						return ErrorCodes.GenericError;
					}
					// The expected byte count covers only this chunk's values, not the whole
					// table.
					res = ReceiveNcData(request_data, (uint)(actual_read * CompensationValue.GetSizeInBytes()), out decodedData);
					if (res != ErrorCodes.NoError)
					{
						return res;
					}

					// dataIdx restarts at zero for each reply because each reply holds only this
					// chunk, while offset + i places the values in the full array.
					int dataIdx = 0;
					for (int i = 0; i < actual_read; i++)
					{
						t.measure_data[offset + i] = CompensationValue.FromByteArray(decodedData, ref dataIdx);
					}

					to_fetch -= actual_read;
					offset += actual_read;
				}

				table = t;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Laden einer Kompensationstafel in die Steuerung
		/// </summary>
		/// <param name="table">Zu setzende Kompensationstafel</param>
		/// <param name="index">Nummer der Kompensationstafel in da Werkzeugtafel</param>
		/// <returns>Ein Fehlercode. 0 wird im Falle des Erfolges zurückgegeben, ansonsten ein Wert ungleich 0.</returns>
		public virtual ErrorCodes Compensations_SetTable(CompensationTable table, int index)
		{
			// measure_data has to hold exactly the header's measure count, because the loop walks
			// that count and indexes measure_data with it.
			if (index < 0 || table == null || table.measure_data == null || table.measure_data.Length != table.header.GetMeasureCount())
			{
				return ErrorCodes.GenericError;
			}

			try
			{
				byte[] transmit = null;

				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.CompensationTableData);
				ErrorCodes res;
				int value_length = CompensationValue.GetSizeInBytes();
				using (MemoryStream ms = new MemoryStream())
				{
					uint int32 = (uint)index;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					int32 = (uint)CompensationType.TypeVar;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);

					request.MainType.serverRequest.transferredToNcDataSize = 16;
					// The serialized header is appended after the 16-byte selector, and the size
					// field grows by its length.
					byte[] header_buffer = table.header.GetBytes();

					ms.Write(header_buffer, 0, header_buffer.Length);
					request.MainType.serverRequest.transferredToNcDataSize += (uint)header_buffer.Length;

					request.MainType.serverRequest.transferredToNcData = ms.ToArray();
				}

				if (!request.Serialize(out transmit))
				{
					return ErrorCodes.GenericError;
				}

				// The header must be written and acknowledged before any values are sent. A
				// failure here returns before any value chunk leaves.
				res = ReceiveVoid(transmit);
				if (res != ErrorCodes.NoError)
				{
					return res;
				}

				// Same chunk sizing as in reading: the number of values per request is capped by
				// the transmit buffer minus 100 bytes.
				int length = table.measure_data.Length * value_length;
				int transfer_buffer = PcNcConstants.TransmitBufferSize - 100;
				int actual_transmit = length;
				int actual_write = actual_transmit / value_length;
				if (actual_transmit > transfer_buffer)
				{
					actual_write = transfer_buffer / value_length;
					actual_transmit = actual_write * value_length;
				}

				int to_transmit = (int)table.header.GetMeasureCount();
				int offset = 0;

				while (to_transmit > 0)
				{
					if (to_transmit < actual_write)
					{
						actual_write = to_transmit;
					}

					using (MemoryStream ms = new MemoryStream())
					{
						uint int32 = (uint)index;
						ms.Write(BitConverter.GetBytes(int32), 0, 4);
						int32 = (uint)CompensationType.TypeMeas;
						ms.Write(BitConverter.GetBytes(int32), 0, 4);
						int32 = (uint)offset;
						ms.Write(BitConverter.GetBytes(int32), 0, 4);
						int32 = (uint)actual_write;
						ms.Write(BitConverter.GetBytes(int32), 0, 4);

						request.MainType.serverRequest.transferredToNcDataSize = 16;
						// The byte count is recomputed for each chunk because actual_write shrinks
						// on the last, shorter chunk.
						actual_transmit = actual_write * value_length;
						byte[] value_buffer = new byte[actual_transmit];
						for (int i = 0; i < actual_write; i++)
						{
							// Each value's bytes land at i × value_length. If a value's bytes
							// overrun the buffer, CopyTo throws and the catch reports
							// GenericError.
							table.measure_data[offset + i].GetBytes().CopyTo(value_buffer, i * value_length);
						}

						ms.Write(value_buffer, 0, actual_transmit);
						request.MainType.serverRequest.transferredToNcDataSize += (uint)actual_transmit;
						request.MainType.serverRequest.transferredToNcData = ms.ToArray();
					}

					if (!request.Serialize(out transmit))
					{
						return ErrorCodes.GenericError;
					}

					// A failing chunk returns at once. Chunks already sent earlier stay on the
					// controller, since nothing is rolled back.
					res = ReceiveVoid(transmit);
					if (res != ErrorCodes.NoError)
					{
						return res;
					}

					to_transmit -= actual_write;
					offset += actual_write;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		///  Alle Kompensationstafeln löschen
		/// </summary>
		/// <returns>Ein Fehlercode. 0 wird im Falle des Erfolges zurückgegeben, ansonsten ein Wert ungleich 0.</returns>
		public virtual ErrorCodes Compensations_RemoveAllTables()
		{
			byte[] data = null;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.CompensationTableData);
				ErrorCodes res;

				using (MemoryStream ms = new MemoryStream())
				{
					// RemoveAll sends index 0 and fills the three remaining slots with the
					// selector.
					uint int32 = 0;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					int32 = (uint)CompensationType.TypeRemoveAll;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);

					request.MainType.serverRequest.transferredToNcDataSize = 16;
					request.MainType.serverRequest.transferredToNcData = ms.ToArray();
				}

				if (!request.Serialize(out data))
				{
					return ErrorCodes.GenericError;
				}

				res = ReceiveVoid(data);
				if (res != ErrorCodes.NoError)
				{
					return res;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Entfernen einer Kompensationstafel in der Steuerung
		/// </summary>
		/// <param name="index">Nummer der Kompensationstafel in da Werkzeugtafel</param>
		/// <returns>Ein Fehlercode. 0 wird im Falle des Erfolges zurückgegeben, ansonsten ein Wert ungleich 0.</returns>
		public virtual ErrorCodes Compensations_RemoveTable(int index)
		{
			if (index < 0)
			{
				return ErrorCodes.GenericError;
			}

			byte[] data = null;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.CompensationTableData);
				ErrorCodes res;

				using (MemoryStream ms = new MemoryStream())
				{
					// The selected table is removed. Its index comes first, and TypeRemove fills
					// the three trailing slots.
					uint int32 = (uint)index;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					int32 = (uint)CompensationType.TypeRemove;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);

					request.MainType.serverRequest.transferredToNcDataSize = 16;
					request.MainType.serverRequest.transferredToNcData = ms.ToArray();
				}

				if (!request.Serialize(out data))
				{
					return ErrorCodes.GenericError;
				}

				res = ReceiveVoid(data);
				if (res != ErrorCodes.NoError)
				{
					return res;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Kompensationstafel aktivieren/deaktivieren
		/// </summary>
		/// <param name="index">Nummer der Kompensationstafel in da Werkzeugtafel</param>
		/// <param name="bActivate">Flag, ob Kompensationstafel aktiviert oder deaktiviert werden soll</param>
		/// <returns>Ein Fehlercode. 0 wird im Falle des Erfolges zurückgegeben, ansonsten ein Wert ungleich 0.</returns>
		public virtual ErrorCodes Compensations_ActivateTable(int index, bool bActivate)
		{
			if (index < 0)
			{
				return ErrorCodes.GenericError;
			}

			byte[] data = null;

			try
			{
				NcRequest request = new NcRequest();
				request.Kind = NcRequestKind.SetData;
				request.SetObjectType_Server(NcServerRequestType.CompensationTableData);
				ErrorCodes res;

				using (MemoryStream ms = new MemoryStream())
				{
					uint int32 = (uint)index;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					int32 = (uint)CompensationType.TypeActivate;
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					// The flag, 1 for activate and 0 for deactivate, is written into both trailing
					// slots.
					int32 = (uint)(bActivate ? 1 : 0);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);
					ms.Write(BitConverter.GetBytes(int32), 0, 4);

					request.MainType.serverRequest.transferredToNcDataSize = 16;
					request.MainType.serverRequest.transferredToNcData = ms.ToArray();
				}

				if (!request.Serialize(out data))
				{
					return ErrorCodes.GenericError;
				}

				res = ReceiveVoid(data);
				if (res != ErrorCodes.NoError)
				{
					return res;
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
	}
}
