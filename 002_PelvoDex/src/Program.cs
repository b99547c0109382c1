/*
 * Starts the Windows Forms application. It first installs handlers that log and show exceptions
 * left unhandled on the UI thread or elsewhere, then opens the logger and applies an optional
 * start delay. Outside Mono, it requests a 1 ms timer period around the main form's message loop.
 * It closes the logger once the form exits.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;
using System.Diagnostics.Eventing;

using PcNcTerminalControllers;
using System.Security.Permissions;



namespace PelvoDex
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.ThreadException += UIThreadException;
            // CatchException sends UI-thread exceptions to the ThreadException handler above. It
            // has to be set before any form is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += UnhandledException;

            Logger.Open();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            string[] args = Environment.GetCommandLineArgs();
            int pos = 0;
            foreach (string arg in args)
            {
                if (arg == "-startdelay")
                {
                    try
                    {
                        // The value after the flag is in seconds, so "-startdelay 5" sleeps 5000
                        // ms. Zero or a negative value skips the sleep.
                        if (Int32.Parse(args[pos + 1]) > 0)
                        {
                            Thread.Sleep(Int32.Parse(args[pos + 1]) * 1000);
                        }
                    }

                    catch (IndexOutOfRangeException exc)
                    {
                        // A flag given as the last argument has no value, so indexing past it is
                        // caught and logged.
                        Logger.LogException(exc);
                    }
                }
                
                pos++;
            }

            

            if (!OSUtilites.IsRunningMono())
            {
                TimeUtilites.WinApi.TimeBeginPeriod(1);
            }
            Application.Run(new PCNCMainForm());

            if (!OSUtilites.IsRunningMono())
            {
                // Matches the earlier begin call with the same period of 1.
                TimeUtilites.WinApi.TimeEndPeriod(1);
            }

            Logger.Close();
        }

        private static void UIThreadException(object sender, ThreadExceptionEventArgs t)
        {
            Logger.LogException(t.Exception);
            ShowException(t.Exception);
        }

        static void UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception) e.ExceptionObject;
            Logger.LogException(ex);
            ShowException(ex);
        }

        private static void ShowException(Exception ex)
        {
            new ExceptionScreen
                {
                    Exception = ex
                }.Show();
        }

    }
}
