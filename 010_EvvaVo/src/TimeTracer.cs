/*
 * Measures wall-clock time from Start, or from construction, to Stop and writes it through Trace.
 */
using System;
using System.Diagnostics;

namespace EvvaVo
{
	public class TimeTracer
	{
		DateTime dtStart;

		DateTime dtStop;

		/// <summary>
		/// Конструктор
		/// </summary>
		public TimeTracer()
		{
			Start();
		}

		/// Старт
		public void Start()
		{
			dtStart = DateTime.Now;

			dtStop = dtStart;
		}
	
		/// <summary>
		/// Стоп - возвращает строку со временем t в секундах
		/// </summary>
		public string Stop()
		{
			dtStop = DateTime.Now;
  
			// Ticks are 100-nanosecond units, so dividing by 1e7 gives seconds; for example
			// 15,000,000 ticks gives 1.500 s.
			double t = ((double)((double)dtStop.Ticks - 
				(double)dtStart.Ticks))/1e7;

			return " " + t.ToString("F3") + " s.";
		}

		public void DebugPrintTimeSpan(string strText)
		{
			Trace.WriteLine(strText);
		}

		public void StopAndDebugPrintTimeSpan(string strText)
		{
			// Appends the elapsed-time text to the caller's text before writing it.
			DebugPrintTimeSpan(strText + Stop());
		}
	}
}
