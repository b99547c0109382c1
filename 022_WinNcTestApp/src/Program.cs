/*
 * Lets the operator load and save an input/output device configuration through file dialogs, and
 * starts the Windows Forms application. LabIoConfig overrides LoadFromFile and SaveToFile: each
 * shows a dialog, passes the chosen path to the base-class LoadConfig or SaveConfig, and shows a
 * message box on failure. Main runs Form1 on an STA thread.
 */
using EvvaVo;
using System;
using System.Windows.Forms;

namespace WinNcTestApp
{
    public class LabIoConfig : IoConfig
    {
        public override CfgState LoadFromFile()
        {
            using (var dlg = new System.Windows.Forms.OpenFileDialog())
            {
                dlg.Filter = "Файлы конфигурации устройств ввода/вывода (*.io_xml)|*.io_xml|Файлы конфигурации устройств ввода/вывода (*.*)|*.*";

                if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    // Cancelling leaves the configuration state as it was instead of moving it to
                    // Edit.
                    return _cfg_state;
                }

                // A false result and a thrown exception both show the operator the same load error.
                // Past the dialog every path returns Edit: even a loaded configuration is not yet in
                // the kernel.
                try
                {
                    if (!this.LoadConfig(dlg.FileName))
                    {
                        System.Windows.Forms.MessageBox.Show("Ошибка при загрузке конфигурации");

                        return CfgState.Edit;
                    }
                }
                catch (Exception)
                {
                    System.Windows.Forms.MessageBox.Show("Ошибка при загрузке конфигурации");

                    return CfgState.Edit;
                }
            }

            return CfgState.Edit;
        }

        public override ErrorCodes SaveToFile()
        {
            using (var dlg = new System.Windows.Forms.SaveFileDialog())
            {
                dlg.Filter = "Файлы конфигурации устройств ввода/вывода (*.io_xml)|*.io_xml";
                // Asks the operator before replacing an existing file.
                dlg.OverwritePrompt = true;

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        if (!this.SaveConfig(dlg.FileName))
                        {
                            System.Windows.Forms.MessageBox.Show("Ошибка при сохранении конфигурации");

                            return ErrorCodes.GenericError;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the exception path logs; a false return from SaveConfig shows the
                        // message without a log entry.
                        Logger.LogException(ex);

                        System.Windows.Forms.MessageBox.Show("Ошибка при сохранении конфигурации");

                        return ErrorCodes.GenericError;
                    }
                }
            }

            // A cancelled dialog also ends here, so cancelling reports NoError, the same as a
            // successful save.
            return ErrorCodes.NoError;
        }
    }

    internal static class Program
    {
        /// <summary>
        /// Windows Forms and its common file dialogs need a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
