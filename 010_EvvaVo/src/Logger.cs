/*
 * Writes a timestamped text log for the application to one file in a Log folder beside the
 * executable. Open must run before anything is written: Trace and LogException return silently
 * while the shared writer is null, and Close releases it again. All writes and the open/close swap
 * happen under one lock object, with an unlocked null check first so calls on a closed logger
 * return at once. Each entry is flushed right away, so the file is current even if the process
 * ends abruptly.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Security.Permissions;
using System.Windows.Forms;

namespace EvvaVo
{
    public static class Logger
    {
        #region ============ private member data ============

        /// <summary>
        /// Guards logStream. A C# lock is reentrant, so Open and InternalClose can call Trace while
        /// already holding it.
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// Null means closed. Writers test it before and again after taking the lock, because Close
        /// may null it between the two checks.
        /// </summary>
        private static StreamWriter logStream = null;
        #endregion

        #region ============ public functions ============

        public static void Open()
        {
            // Any failure is swallowed, so a logger that cannot open stays silent and Trace and
            // LogException do nothing.
            try
            {
                lock (syncObject)
                {
                    // Reopening closes the previous file first, so its closing line goes to the
                    // old file.
                    if (logStream != null)
                        InternalClose();

                    string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                    if (!Directory.Exists(logPath))
                        Directory.CreateDirectory(logPath);

                    // The name joins the app domain's friendly name with the local time down to
                    // milliseconds, so each Open normally starts a new file. Append mode only
                    // matters if that exact name already exists.
                    logStream = new StreamWriter(
                        Path.Combine(logPath, string.Format("{0}_{1:dd.MM.yyy HH-mm-ss-fff}.log", AppDomain.CurrentDomain.FriendlyName, DateTime.Now)),
                            true, Encoding.UTF8);

                    Trace("Logger:Open", "logger created successfully");
                }
            }
            catch (Exception) { }
        }

        public static void Close()
        {
            if (logStream == null)
                return;

            lock (syncObject)
            {
                if (logStream == null)
                    return;

                InternalClose();
            }
        }
        
        private static void InternalClose()
        {
            // Written before Close while the stream is still open. Callers must hold syncObject.
            Trace("Logger::Close", "logger closing");

            logStream.Close();
            logStream = null;
        }
        
        private static void WriteTimestamp()
        {
            WriteTimestamp(DateTime.Now);
        }

        /// <summary>
        /// Writes no newline, so the text written next lands on the same line.
        /// </summary>
        private static void WriteTimestamp(DateTime dt)
        {
            string strText = String.Format("[{0:dd.MM.yyy HH:mm:ss.fff}]", dt);
            logStream.Write(strText);
        }

        /// <summary>
        /// Must be called under the lock with an open stream. Inner exceptions recurse, each framed
        /// by dashed separator lines, so a chain of three exceptions nests two framed blocks.
        /// </summary>
        private static void LogExceptionInfo(Exception e)
        {
            logStream.WriteLine("Source: " + e.Source);
            logStream.WriteLine("Message: " + e.Message);

            if (e.TargetSite != null)
            {
                logStream.WriteLine("TargetSite: " + e.TargetSite?.ToString());
                logStream.WriteLine("... " + e.TargetSite.DeclaringType.FullName + "." + e.TargetSite.Name + "()");
            }

            logStream.WriteLine("StackTrace: " + e.StackTrace);

            if (e.InnerException != null)
            {
                logStream.WriteLine("---------------");
                logStream.WriteLine("Inner Exception");
                LogExceptionInfo(e.InnerException);
                logStream.WriteLine();
                logStream.WriteLine("---------------");
                logStream.WriteLine();
            }
        }
        #endregion


        #region ============ public functions ============

        /// <summary>
        /// The same exception information as a log entry holds, inner exceptions included, as text.
        /// </summary>
        public static string GetExceptionString(Exception e)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Source: " + e.Source);
            sb.AppendLine("Message: " + e.Message);
            if (e.TargetSite != null)
                sb.AppendLine("TargetSite: " + e.TargetSite.DeclaringType.FullName + "." + e.TargetSite.Name + "()");
            sb.AppendLine("StackTrace: " + e.StackTrace);
            if (e.InnerException != null)
                sb.AppendLine("Inner Exception").Append(GetExceptionString(e.InnerException));
            return sb.ToString();
        }

        public static void LogException(Exception e)
        {
            if (logStream == null)
                return;

            // The time is taken before waiting for the lock, so the stamp marks when the exception
            // was reported, not when it was written.
            DateTime current = DateTime.Now;

            lock (syncObject)
            {
                if (logStream == null)
                    return;

                WriteTimestamp(current);
                logStream.WriteLine("---------------");
                logStream.WriteLine("Exception Raised");
                logStream.WriteLine();

                LogExceptionInfo(e);

                logStream.WriteLine();
                logStream.WriteLine("---------------");
                logStream.WriteLine();
                logStream.Flush();
            }
        }

        /// <summary>
        /// Each entry is one line: the bracketed timestamp, then the function name, a colon and the
        /// message.
        /// </summary>
        public static void Trace(string strFuncName, string strMessage)
        {
            if (logStream == null)
                return;

            lock (syncObject)
            {
                if (logStream == null)
                    return;

                WriteTimestamp();
                logStream.WriteLine(strFuncName + ": " + strMessage);
                logStream.Flush();
            }
        }

        #endregion

    }
}
