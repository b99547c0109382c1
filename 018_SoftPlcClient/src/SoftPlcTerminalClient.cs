/*
 * Splits each asynchronously received byte buffer into consecutive AsyncData records, skips object
 * types 0–4 and 255, and appends the rest to a shared input list under a semaphore. A helper
 * traces the seconds elapsed between successive timing points.
 */
using System;
using EvvaVo;
using System.Windows.Forms;
using PcNcCommClient;
using System.Diagnostics;

namespace SoftPlcClient
{
	public class SoftPlcTerminalClient : AbstractCommClientEx
	{
		public SoftPlcTerminalClient(INcClient iNcClient)
			: base(iNcClient)
		{
			_panelless = true;
		}

		public void PrintTickCount(ref int start_tick_count, String descr)
		{
			int ticks = Environment.TickCount;
			// TickCount is in milliseconds, so 2500 elapsed ticks print as "2.500".
			double seconds = (ticks - start_tick_count) / 1000.0d;
			System.Diagnostics.Trace.WriteLine(" ---- " + seconds.ToString("F3") + ", " + descr);
			// Resetting the caller's start value makes the next call measure from this point.
			start_tick_count = ticks;
		}

		protected override void AsyncDataRecFunction(Byte[] data)
		{
			int all_size = data.Length;
			int size = all_size;

			int start_index = 0;
			int result = 0;
			// sizeof(NcPacketHeader)
			int packet_hdr_size = NcRequest.GetFixedSize();

			while (size >= packet_hdr_size)
			{
				try
				{
					AsyncData asyncData = new AsyncData();
					result = asyncData.SetData(data, start_index);
					// SetData returns the number of bytes it consumed, and zero stops the loop
					// because nothing would advance.
					if (result == 0)
						break;
					size -= result;
					start_index += result;

					switch ((int)asyncData.ObjectType)
					{
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 255:
							continue;//do not handle async updates ,render,...
					}
					if(_buffersSemaphore==null)
						break;
					_buffersSemaphore.WaitOne();
					_async_input_data.Add(asyncData);
					_buffersSemaphore.Release();
				}
				catch (Exception e)
				{
					Logger.LogException(e);
					break;
				}
			}
		}

	}
}
