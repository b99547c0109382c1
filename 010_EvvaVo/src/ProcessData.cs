/*
 * Holds a snapshot of one process's identity, memory counters and handle and thread counts.
 * FillFromProcess copies the values from a System.Diagnostics.Process in one pass.
 * GetProcessDataString formats a single summary line from the copied fields, so it shows the
 * defaults until FillFromProcess has run.
 */
using System;
using System.Diagnostics;

namespace EvvaVo {
	public class ProcessData {

		/// <summary>
		/// Every field starts at zero, an empty string or Normal priority, and those are the values
		/// the summary shows for an unfilled snapshot.
		/// </summary>
		public int					PID = 0;
		public string				MainModuleName = "";
		public IntPtr				Handle = IntPtr.Zero;
		public int					BasePriority = 0;
		public int					HandleCount = 0;
		public IntPtr				MainWindowHandle = IntPtr.Zero;
		public string				MainWindowTitle = "";
		public IntPtr				MaxWorkingSet = IntPtr.Zero;
		public IntPtr				MinWorkingSet = IntPtr.Zero;
		public long					NonpagedSystemMemorySize = 0;
		public long					PagedMemorySize = 0;
		public long					PagedSystemMemorySize = 0;
		public long					PeakPagedMemorySize = 0;
		public long					PeakVirtualMemorySize = 0;
		public long					PeakWorkingSet = 0;
		public ProcessPriorityClass	PriorityClass = ProcessPriorityClass.Normal;
		public long					PrivateMemorySize = 0;
		public string				ProcessName = "";
		public IntPtr				ProcessorAffinity = IntPtr.Zero;
		public int					ThreadCount = 0;
		public long					VirtualMemorySize = 0;
		public long					WorkingSet = 0;


		public ProcessData() {
		}


		public void FillFromProcess( Process process ) {
			// A null process leaves every field unchanged. Properties such as MainModule, Handle
			// and PriorityClass are read directly, so any exception they raise reaches the caller.
			if ( process == null ) {
				return;
			}
			PID = process.Id;
			if ( process.MainModule != null ) {
				MainModuleName = process.MainModule.ModuleName;
			}
			Handle = process.Handle;
			BasePriority = process.BasePriority;
			HandleCount = process.HandleCount;
			MainWindowHandle = process.MainWindowHandle;
			MainWindowTitle = process.MainWindowTitle;
			MaxWorkingSet = process.MaxWorkingSet;
			MinWorkingSet = process.MinWorkingSet;
			NonpagedSystemMemorySize = process.NonpagedSystemMemorySize64;
			PagedMemorySize = process.PagedMemorySize64;
			PagedSystemMemorySize = process.PagedSystemMemorySize64;
			PeakPagedMemorySize = process.PeakPagedMemorySize64;
			PeakVirtualMemorySize = process.PeakVirtualMemorySize64;
			PeakWorkingSet = process.PeakWorkingSet64;
			PriorityClass = process.PriorityClass;
			PrivateMemorySize = process.PrivateMemorySize64;
			ProcessName = process.ProcessName;
			ProcessorAffinity = process.ProcessorAffinity;
			if ( process.Threads != null ) {
				ThreadCount = process.Threads.Count;
			}
			VirtualMemorySize = process.VirtualMemorySize64;
			WorkingSet = process.WorkingSet64;
		}


		/// <summary>
		/// Each byte counter is divided by 1024 and truncated, so a WorkingSet of 10,500,000 prints
		/// as 10253 KB. The order is: ID, working set, peak working set, paged, paged system,
		/// non-paged, handles, threads, module name.
		/// </summary>
		public string GetProcessDataString() {
			return  "" +
					"ID = " + PID.ToString() +
					", Память " + (int) ( WorkingSet            / 1024 ) + " KB" +
					", Пик "    + (int) ( PeakWorkingSet        / 1024 ) + " KB" +
					", Вирт "   + (int) ( PagedMemorySize       / 1024 ) + " KB" +
					", Выгр "   + (int) ( PagedSystemMemorySize / 1024 ) + " KB" +
					", Невыгр " + (int) ( NonpagedSystemMemorySize / 1024 ) + " KB" +
					", Дескр "  + HandleCount.ToString() +
					", Потоков "+ ThreadCount.ToString() +
					", " + MainModuleName;
		}

	}

}
