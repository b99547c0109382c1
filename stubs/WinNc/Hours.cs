using System;
using System.IO;
using System.Linq;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The operating hours of one unit (the system, a channel or a drive) since the last hours
	/// reset: the time of its ended periods, the part of it since this start of the kernel, the
	/// period that runs, how often it was switched on, and the first and the last of those times.
	/// </summary>
	class UnitHours
	{
		public TimeSpan Sum;
		public TimeSpan Current;
		public DateTime? On;
		public ulong Starts;
		public DateTime First;
		public DateTime Last;

		public void Start(DateTime now)
		{
			if (On != null)
				return;
			On = now;
			Starts++;
			if (Starts == 1)
				First = now;
			Last = now;
		}

		public void Stop(DateTime now)
		{
			if (On == null)
				return;
			Sum += now - On.Value;
			Current += now - On.Value;
			On = null;
		}

		static uint Seconds(TimeSpan t)
		{
			return (uint)t.TotalSeconds;
		}

		static uint UnixTime(DateTime utc)
		{
			uint t = 0;
			if (utc != default(DateTime))
				TimeUtilites.DateTimeToUnixTime(utc, out t);
			return t;
		}

		/// <summary>
		/// Times in seconds (with the period that runs), activations as Unix times.
		/// </summary>
		public OutUnitHoursData Out(DateTime now)
		{
			TimeSpan running = On == null ? TimeSpan.Zero : now - On.Value;
			OutUnitHoursData o = new OutUnitHoursData();
			o.sum_work_time = Seconds(Sum + running);
			o.cur_work_time = Seconds(Current + running);
			o.start_counter = Starts;
			o.first_act_time = UnixTime(First);
			o.last_act_time = UnixTime(Last);
			o.op_data = new uint[2];
			return o;
		}
	}

	/// <summary>
	/// The hours are kept with the files and logs, so that they stay when the kernel restarts:
	/// the system's, then each channel's, then each drive's (in OutNcHoursData's order).
	/// </summary>
	partial class NcFiles
	{
		public readonly UnitHours[] Hours = Enumerable.Range(0, 1 + PcNcConstants.MaxChannelsCount_C + PcNcConstants.MaxDrivesCount_C)
			.Select(i => new UnitHours()).ToArray();
	}

	/// <summary>
	/// Operating hours (Hours): the system is on from each start of the kernel, the drives of the
	/// axes with it, a channel while it runs a program. The hours reset (Hours command) zeroes
	/// them all; what is on goes on counting from there.
	/// </summary>
	partial class Kernel
	{
		/// <summary>
		/// Index of drive 0's hours in NcFiles.Hours.
		/// </summary>
		const int DriveHours = 1 + PcNcConstants.MaxChannelsCount_C;

		/// <summary>
		/// At the kernel's start: the periods of the kernel before end, the times since this start
		/// begin at zero, and the system and the axes' drives are switched on.
		/// </summary>
		void StartHours()
		{
			DateTime now = DateTime.UtcNow;
			foreach (UnitHours u in Files.Hours)
			{
				u.Stop(now);
				u.Current = TimeSpan.Zero;
			}
			Files.Hours[0].Start(now);
			for (int i = 0; i < axes.Length; i++)
				Files.Hours[DriveHours + i].Start(now);
		}

		/// <summary>
		/// A channel's hours count while it is in Run.
		/// </summary>
		void ChannelHours(int chan, uint state)
		{
			if (state == (uint)ChannelStates.Run)
				Files.Hours[chan].Start(DateTime.UtcNow);
			else
				Files.Hours[chan].Stop(DateTime.UtcNow);
		}

		/// <summary>
		/// GetData: OutNcHoursData (count + bytes); Command: the reset.
		/// </summary>
		ErrorCodes Hours(NcRequestKind kind, BinaryWriter w)
		{
			DateTime now = DateTime.UtcNow;
			if (kind == NcRequestKind.Command)
			{
				foreach (UnitHours u in Files.Hours)
				{
					bool on = u.On != null;
					u.Sum = u.Current = TimeSpan.Zero;
					u.On = on ? now : (DateTime?)null;
					u.Starts = 0;
					u.First = u.Last = default(DateTime);
				}
				return ErrorCodes.NoError;
			}
			if (kind != NcRequestKind.GetData)
				return ErrorCodes.BadArgs;
			OutNcHoursData data = new OutNcHoursData();
			data.nc_hours = Files.Hours[0].Out(now);
			for (int i = 0; i < data.chan_hours.Length; i++)
				data.chan_hours[i] = Files.Hours[1 + i].Out(now);
			for (int i = 0; i < data.dr_hours.Length; i++)
				data.dr_hours[i] = Files.Hours[DriveHours + i].Out(now);
			WriteBlob(w, data);
			return ErrorCodes.NoError;
		}
	}
}
