/*
 * Global switches and helpers for debug output through System.Diagnostics.Trace. Most helpers
 * write only when their flag is set; TraceThreadInfo and LastTrace always write. The flags and
 * timeouts are public static fields, so any code can change them at run time, and the helpers read
 * them with no locking. Thread output adds the managed thread id in decimal and in hex.
 */
using System;
namespace EvvaVo
{
	public class PcNcDebugConstants
	{
		public static int max_kernel_op_wait_ms = 300;
		/// <summary>
		/// Starts at zero here and is a static field, so any part of the program can change it.
		/// </summary>
		public static int max_cur_kernel_op_wait_ms = 0;
		public static bool ShowAllMachParams = false;
		public static bool TcpTraceInfoEnabled = false;
		public static bool ThreadInfoEnabled = true;
		public static bool ScoAsyncMessageThreadInfoEnabled = false;
		public static bool ConnectInfoEnabled = true;
		public static bool FileSystemEnabled = true;
		public static bool AsyncMessagesEnabled = true;
		public static bool ExceptionTraceEnabled = true;
		public static bool TraceStack = false;
		public static bool TracePanels = true;
		public static bool SessionTraceEnabled = false;
		public static bool CheckAsyncBufferEnabled = false;

		public static string WinNcProcessName = "WinNc";
		public static string GarriToProcessName = "GarriToCtrlApplication";

		public static bool GlobalTestVariable = false;

		public static void TraceThreadInfo(string text)
		{
			// For example, "Start" on thread 12 produces "------Start, ManagedThreadId = 12(0xC)".
			text = "------" + text;
			text += ", ManagedThreadId = ";
			text += System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
				text += "(0x";
				text += System.Threading.Thread.CurrentThread.ManagedThreadId.ToString("X");
				text += ")";
				System.Diagnostics.Trace.WriteLine(text);
		}
		public static void TraceScoAsyncMessageThreadInfo(string text)
		{
			// Goes through TraceThreadInfo, so when enabled the line also carries the thread id.
			if(ScoAsyncMessageThreadInfoEnabled)
				TraceThreadInfo(text);
		}

		public static void TraceStackInfo(string text)
		{
			if(TraceStack)
				System.Diagnostics.Trace.WriteLine(text);
		}

		public static void TraceSessionInfo(string text)
		{
			if(SessionTraceEnabled)
				System.Diagnostics.Trace.WriteLine(text);
		}

		public static void TracePanelsInfo(string text)
		{
			if(TracePanels)
				System.Diagnostics.Trace.WriteLine(text);
		}
		public static void LastTrace(string text)
		{
			// Writes in every case, with no flag check, unlike the gated helpers around it.
			System.Diagnostics.Trace.WriteLine(text);
		}

		public static void TraceExceptionInfo(Exception ex)
		{
			// Writes the whole exception text, including the stack trace, through ex.ToString().
			if (!ExceptionTraceEnabled)	return;
			System.Diagnostics.Trace.WriteLine(ex.ToString());
		}

		public static void TraceConnectInfo(string text)
		{
			if(ConnectInfoEnabled)
				System.Diagnostics.Trace.WriteLine(text);
		}

	}
}
