using System;
using System.Windows.Forms;

namespace SoftPlcClient
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
			string[] cmdLine = Environment.GetCommandLineArgs();
			string ip = "";
			int count = 0;
			foreach(string str in cmdLine)
            {
				// Takes the argument after "-kernelip". If it appears more than once, the last
				// value wins.
				if (str == "-kernelip" && count + 1 < cmdLine.Length)
                {
					ip = cmdLine[count + 1];
				}
				count++;
            }
			// A non-empty address still turns auto-connect on through UpdateSettings.
			// The form is a dialog: "Закрыть" and a successful connect end it, and the connection
			// it made ends with the program.
			SoftPlcClientForm form = new SoftPlcClientForm(ip, false);
			form.ShowDialog();
			form.Disconnect();
		}
    }
}
