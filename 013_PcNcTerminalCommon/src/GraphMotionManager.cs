using System;
using System.Threading;
using EvvaVo;
using GraphPlotter;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Запись траекторий каналов для графики. В общем хранилище DataStorage по графику на канал
	/// и систему координат (MCS, WCS, UCS, PCS): график канала с индексом i в системе cst имеет
	/// номер i * 4 + (cst - MCS). Пока запись включена (Enable), раз в RecordPeriod мс берутся
	/// текущие позиции программных осей каждого канала сервера ScreenManager, и точка
	/// добавляется, если позиция изменилась.
	/// </summary>
	public class GraphMotionManager
	{
		const int SystemsCount = 4;
		const int RecordPeriod = 100;

		readonly PlotterDataStorage _DataStorage = new PlotterDataStorage();
		readonly float[][] _LastPoints = new float[GraphPlotterCommon.MAX_COUNT_GRAPHICS][];
		readonly float[] _AxisUserOffset = new float[GraphPlotterCommon.MAX_COUNT_AXES];
		readonly Timer _Timer;
		bool _Enable = true;

		public GraphMotionManager()
		{
			_Timer = new Timer(Record, null, RecordPeriod, RecordPeriod);
		}

		public PlotterDataStorage DataStorage
		{
			get { return _DataStorage; }
		}

		/// <summary>
		/// Смещения осей активного канала для отображения в пользовательской системе (UCS):
		/// позиции, запомненные последним UpdateOffset.
		/// </summary>
		public float[] AxisUserOffset
		{
			get { return _AxisUserOffset; }
		}

		/// <summary>
		/// Включение записи траекторий.
		/// </summary>
		public bool Enable
		{
			get { return _Enable; }
			set { _Enable = value; }
		}

		public int GetGraphicId(int channelIndex, CoordinateSystemType cst)
		{
			return channelIndex * SystemsCount + (cst - CoordinateSystemType.MCS);
		}

		/// <summary>
		/// Очистка графиков канала (номер канала с 1) во всех системах координат.
		/// </summary>
		public void Clear(int channelId)
		{
			for (int i = 0; i < SystemsCount; i++)
			{
				int id = (channelId - 1) * SystemsCount + i;
				lock (_DataStorage)
				{
					_DataStorage.ClearGraphic(id);
					if (id >= 0 && id < _LastPoints.Length)
						_LastPoints[id] = null;
				}
			}
		}

		/// <summary>
		/// Запоминает текущие позиции программных осей активного канала в системе cst как
		/// смещения пользовательского нуля.
		/// </summary>
		public void UpdateOffset(CoordinateSystemType cst)
		{
			AbstractChannel channel = Singleton<ScreenManager>.Instance.ActiveChannel;
			float[] pos = channel == null ? null : GetPositions(channel, cst);
			if (pos == null)
				return;
			Array.Clear(_AxisUserOffset, 0, _AxisUserOffset.Length);
			Array.Copy(pos, _AxisUserOffset, Math.Min(pos.Length, _AxisUserOffset.Length));
		}

		static float[] GetPositions(AbstractChannel channel, CoordinateSystemType cst)
		{
			ChanAxesData data;
			if (channel.GetChannelAxesData(cst, out data) != ErrorCodes.NoError || data == null || data.prog_axes == null)
				return null;
			float[] pos = new float[data.prog_axes.Count];
			for (int i = 0; i < pos.Length; i++)
				pos[i] = (float)data.prog_axes[i].d_cur_pos;
			return pos;
		}

		static bool SamePoint(float[] a, float[] b)
		{
			if (a == null || a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
				if (a[i] != b[i])
					return false;
			return true;
		}

		void Record(object state)
		{
			AbstractServer server = Singleton<ScreenManager>.Instance.Server;
			if (!_Enable || server == null || server.ChanList == null)
				return;
			try
			{
				for (int ch = 0; ch < server.ChanList.GetCount(); ch++)
				{
					AbstractChannel channel = server.ChanList.GetAt(ch);
					for (CoordinateSystemType cst = CoordinateSystemType.MCS; cst <= CoordinateSystemType.PCS; cst++)
					{
						int id = GetGraphicId(ch, cst);
						float[] pos = channel == null ? null : GetPositions(channel, cst);
						if (id >= _LastPoints.Length || pos == null || pos.Length == 0)
							continue;
						lock (_DataStorage)
						{
							if (SamePoint(_LastPoints[id], pos))
								continue;
							_LastPoints[id] = pos;
							_DataStorage.AddPoint(id, new PointData(pos));
						}
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
			}
		}
	}
}
