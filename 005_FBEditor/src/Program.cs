/*
 * Opens the logger, reads an optional kernel IP from the command line, runs the main editor form
 * until it closes, then closes the logger.
 */
using System;
using System.Windows.Forms;

namespace FBEditor
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            EvvaVo.Logger.Open();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Element 0 is the executable path. With a repeated "-kernelip", the last value wins.
            // A trailing flag with no value leaves kernelIP empty.
            string[] args = Environment.GetCommandLineArgs();
            string kernelIP = "";
            int k = 0;
            foreach (string arg in args)
            {
                if (arg == "-kernelip" && k + 1 < args.Length)
                {
                    kernelIP = args[k + 1];
                }
                k++;
            }

            Application.Run(new FBEditorMainForm(kernelIP, false, false));

            // Runs only after Application.Run returns, once the main form has closed.
            EvvaVo.Logger.Close();
        }
    }
}
