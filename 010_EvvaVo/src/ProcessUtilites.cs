/*
 * Static helpers that start processes, find a process by name, capture its resource figures and
 * ping a network host. IsNcExist pings the target. When the reply comes from the loopback address,
 * it reports the host as present only if a process named PcNcDebugConstants.WinNcProcessName is
 * running locally. GetFileName and its two wrappers build a path to a named executable inside the
 * application's directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;

namespace EvvaVo {
	public sealed class ProcessUtilites {

		public static Process StartProcess( string fileName, string args, ProcessWindowStyle windowStyle ) {
			// If the exact path is missing, ".exe" is appended and tried once, so "tool" becomes
			// "tool.exe". Null is returned when neither path exists.
			if ( !File.Exists( fileName ) ) {
				fileName += ".exe";
				if ( !File.Exists( fileName ) ) {
					return null;
				}
			}
			ProcessStartInfo psi = new ProcessStartInfo( fileName, args );
			if ( psi == null ) {
				return null;
			}
			// With shell execute on, the shell opens the file, and the window starts minimized.
			psi.UseShellExecute = true;
			psi.WindowStyle = ProcessWindowStyle.Minimized;
			Process proc = null;
			try {
				// Null means no process was started, either because Start returned none or because
				// it threw, in which case the exception is logged.
				proc = Process.Start( psi );
				if ( proc == null ) {
					return null;
				}
			} catch ( System.Exception err ) {
				Logger.LogException( err );
				return null;
			}
			return proc;
		}


		public static Process StartProcessWithVerb( string fileName, string verb, string args, ProcessWindowStyle windowStyle ) {
			// An empty verb returns null before anything is started. Unlike StartProcess, the file
			// path is not checked or extended.
			if ( String.IsNullOrEmpty( verb ) ) {
				return null;
			}
			ProcessStartInfo psi = new ProcessStartInfo( fileName, args );
			if ( psi == null ) {
				return null;
			}
			psi.Verb = verb;
			psi.WindowStyle = ProcessWindowStyle.Minimized;
			Process proc = null;
			try {
				proc = Process.Start( psi );
				if ( proc == null ) {
					return null;
				}
			} catch ( System.Exception err ) {
				Logger.LogException( err );
				return null;
			}
			return proc;
		}


		public static Process FindProcess( string name ) {
			Process[] procs = Process.GetProcesses();
			if ( procs == null || procs.Length == 0 ) {
				return null;
			}
			foreach ( Process proc in procs ) {
				// Compares against ProcessName, which has no extension, and returns the first
				// process that matches exactly.
				if ( proc.ProcessName.CompareTo( name ) == 0 ) {
					return proc;
				}
			}
			return null;
		}


		public static ProcessData GetProcessData( Process process ) {
			// A null process gives null, so GetProcessDataString falls back to an empty string.
			if ( process == null ) {
				return null;
			}
			ProcessData procData = new ProcessData();
			if ( procData == null ) {
				return null;
			}
			procData.FillFromProcess( process );
			return procData;
		}


		public static string GetProcessDataString( Process process ) {
			ProcessData procData = GetProcessData( process );
			if ( procData == null ) {
				return "";
			}
			return procData.GetProcessDataString();
		}


		public static bool IsNcExist( string targetName ) {
			Ping ping = new Ping();
			PingOptions opt = new PingOptions();
			if ( ping == null || opt == null ) {
				return false;
			}
			// The 32-byte ping payload is filled with 0, 1, …, 31.
			int bufSize = 32;
			byte[] buf = new byte[bufSize];
			if ( buf == null ) {
				return false;
			}
			for ( int i = 0;  i < bufSize;  i++ ) {
				buf[i] = (byte) i;
			}
			PingReply reply = null;
			try {
				// The timeout is PcNcConstants.syncTimeout_ms. A send that throws is logged and
				// reported as false.
				reply = ping.Send( targetName, PcNcConstants.syncTimeout_ms, buf, opt );
			} catch ( System.Exception e ) {
				Logger.LogException( e );
				return false;
			}
			if ( reply == null || reply.Status != IPStatus.Success ) {
				return false;
			}
			// A loopback reply means the target resolved to this machine, so the answer then
			// depends on the local process being present.
			if ( reply.Address.Equals( System.Net.IPAddress.Loopback ) ) {
				if ( FindProcess( PcNcDebugConstants.WinNcProcessName ) != null ) {
					return true;
				}
				return false;
			}
			return true;
		}


		/// <summary>
		/// Same check as the other overload. onLocalhost is set to true only when the reply came
		/// from loopback, and stays false on every earlier failure.
		/// </summary>
		public static bool IsNcExist( string targetName, out bool onLocalhost ) {
			onLocalhost = false;
			Ping ping = new Ping();
			PingOptions opt = new PingOptions();
			if ( ping == null || opt == null ) {
				return false;
			}
			int bufSize = 32;
			byte[] buf = new byte[bufSize];
			if ( buf == null ) {
				return false;
			}
			for ( int i = 0;  i < bufSize;  i++ ) {
				buf[i] = (byte) i;
			}
			PingReply reply = null;
			try {
				reply = ping.Send( targetName, PcNcConstants.syncTimeout_ms, buf, opt );
				if ( reply == null || reply.Status != IPStatus.Success ) {
					return false;
				}
			} catch ( System.Exception err ) {
				Logger.LogException( err );
				return false;
			}
			if ( reply.Address.Equals( System.Net.IPAddress.Loopback ) ) {
				onLocalhost = true;
				if ( FindProcess( PcNcDebugConstants.WinNcProcessName ) != null ) {
					return true;
				}
				return false;
			}
			return true;
		}


		public static bool GetFileName( string procName, out string strFullFileName, out string strDir, out string strShortFileName ) {
			strFullFileName = "";
			strShortFileName = "";
			// Only the directory from GetAppFileName is used. procName is combined as given, with
			// no extension added, and strShortFileName stays empty.
			if ( !TextUtilites.GetAppFileName( out strDir, out string appShortFileName ) ) {
				return false;
			}
			strFullFileName = Path.Combine( strDir, procName );
			return true;
		}


		public static bool GetNcFileName( out string strFullFileName, out string strDir, out string strShortFileName ) {
			return GetFileName( PcNcDebugConstants.WinNcProcessName, out strFullFileName, out strDir, out strShortFileName );
		}


		public static bool GetGarritoFileName( out string strFullFileName, out string strDir, out string strShortFileName ) {
			return GetFileName( PcNcDebugConstants.GarriToProcessName, out strFullFileName, out strDir, out strShortFileName );
		}

	}

}
