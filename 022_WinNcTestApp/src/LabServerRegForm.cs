/*
 * Hosts a LabRegControl for viewing regulators from a server and adds loading and saving of their
 * settings as XML files. The control is bound to the server in InitControl, which also disables
 * the OK, Load and Save buttons. LoadFromXml and SaveToXml work on the control's Regulators
 * collection and do nothing while it is null.
 */
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabServerRegForm : LabServerForm<LabRegControl>
    {
        public LabServerRegForm(AbstractServer server) : base(server, "LabRegControl")
        {
            _server = server;
        }

        protected override void InternalInitializeControl(LabRegControl control)
        {
            _control.Active = false;
            _control.BackColor = System.Drawing.SystemColors.Control;
            _control.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)(204));
            _control.ForeColor = System.Drawing.SystemColors.ControlText;
            // AutoUpdate and HelpVisible are turned on here, before the control is bound to the
            // server.
            _control.AutoUpdate = true;
            _control.HelpVisible = true;

            Name = "LabRegForm";
            Text = "Регуляторы";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(640, 480);
        }

        protected override void InitControl()
        {
            // These buttons are disabled just before the control is bound to the server.
            button_OK.Enabled = false;
            button_Load.Enabled = false;
            button_Save.Enabled = false;
            _control.InitControl(_server, true);
        }

        protected override void DestroyControl()
        {
            _control.DestroyControl();
        }

        protected override void LoadFromXml()
        {
            // Without a Regulators collection there is nothing to load into, so no dialog is
            // shown.
            if (_control.Regulators == null) return;
            using (OpenFileDialog fdlg = new OpenFileDialog())
            {
                // The open dialog offers reg_xml files and also any file, while the save dialog
                // offers only reg_xml.
                fdlg.Filter = "Файлы настройки регуляторов (*.reg_xml)|*.reg_xml" +
                              "|Файлы настройки регуляторов (*.*)|*.*";
                if (fdlg.ShowDialog() != DialogResult.OK) return;
                // A failed load shows a message and returns before Refresh, so the control does
                // not redraw after the failed load.
                if (!PcNcSaveLoad.LoadXml(_control.Regulators, fdlg.FileName))
                {
                    MessageBox.Show("Ошибка при загрузке настроек регуляторов");
                    return;
                }
                // Refresh redraws the control so the values read from the file appear.
                _control.Refresh();
            }
        }

        protected override void SaveToXml()
        {
            if (_control.Regulators == null) return;
            using (SaveFileDialog fdlg = new SaveFileDialog())
            {
                fdlg.Filter = "Файлы настройки регуляторов (*.reg_xml)|*.reg_xml";
                if (fdlg.ShowDialog() != DialogResult.OK) return;
                // A failed save only shows a message; the dialog closes either way.
                if (!PcNcSaveLoad.SaveXml(_control.Regulators, fdlg.FileName, false))
                {
                    MessageBox.Show("Не удалось сохранить настройки регуляторов в файл");
                }
            }
        }
    }
}
