/*
 * Hosts a LabChanVarEditControl in a server form to edit one channel variable of a channel. The
 * constructor stores the server, channel and variable, building a default variable when none is
 * passed. InitControl passes those three objects to the control. Apply, load and save all act on
 * the control's current variable, with load and save using PcNcSaveLoad on an XML file the user
 * picks.
 */
namespace WinNcTestApp
{
    using EvvaVo;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class LabChanVarEditForm : LabServerForm<LabChanVarEditControl>
    {

        protected AbstractChannel _channel;
        protected ChannelVariable _ch_var;

        public LabChanVarEditForm(AbstractServer server, AbstractChannel channel, ChannelVariable ch_var) : base(server, "LabChanVarEditControl")
        {
            _server = server;
            _channel = channel;
            _ch_var = ch_var;

            // A null variable means a new one is being created. Reset runs before the assignments
            // so that its values cannot overwrite them. The result is a readable and writable
            // signed 64-bit channel variable with value 0.
            if (_ch_var == null)
            {
                _ch_var = new ChannelVariable();
                _ch_var.Reset();
                _ch_var.CanBeRead = true;
                _ch_var.CanBeWrite = true;
                _ch_var.VarName = "@NewChanVar";
                _ch_var.VarAlias = "@Новая канальная переменная";
                _ch_var.VarKind = SysVarKinds.Channel;
                _ch_var.VarType = SysVarTypes.SINT_64;
                _ch_var.VarValueInt = 0;
            }
        }

        //Устанавливает параметры отображения элемента управления
        protected override void InternalInitializeControl(LabChanVarEditControl control)
        {
            _control.BackColor = SystemColors.Control;
            _control.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            _control.ForeColor = SystemColors.ControlText;
            _control.HelpVisible = true;
            Name = "LabChanVarEditForm";
            Text = "Редактор канальных переменных";
            StartPosition = FormStartPosition.CenterScreen;
            this.ClientSize = new Size(640, 480);
        }


        protected override void InitControl()
        {
            // Only OK starts enabled; the Load and Save buttons start disabled.
            button_OK.Enabled = true;
            button_Load.Enabled = false;
            button_Save.Enabled = false;

            // The control gets the constructor's variable object, including the default one built
            // when the argument was null.
            _control.Server = _server;
            _control.Channel = _channel;
            _control.Variable = _ch_var;
        }

        protected override void Apply()
        {
            // Applying is left entirely to the control.
            _control.Apply();
        }

        protected override void LoadFromXml()
        {
            using (OpenFileDialog OpenDialog = new OpenFileDialog())
            {
                OpenDialog.Filter = "Файлы переменных (*.var_xml)|*.var_xml|Файлы переменных (*.*)|*.*";
                if (OpenDialog.ShowDialog() != DialogResult.OK) return;
                // LoadXml fills the control's current variable. The control is refreshed only on
                // success; on failure it is left as it was and a message is shown.
                if (PcNcSaveLoad.LoadXml(_control.Variable, OpenDialog.FileName))
                {
                    _control.Refresh();
                }
                else
                {
                    MessageBox.Show("Ошибка при загрузке переменных");
                }

            }
        }

        protected override void SaveToXml()
        {
            using (SaveFileDialog SaveDialog = new SaveFileDialog())
            {
                // Unlike loading, saving offers only the .var_xml filter.
                SaveDialog.Filter = "Файлы переменных (*.var_xml)|*.var_xml" ;
                if (SaveDialog.ShowDialog() != DialogResult.OK) return;
                // A failed save is reported only by this message box.
                if (!PcNcSaveLoad.SaveXml(_control.Variable, SaveDialog.FileName, false))
                {
                    MessageBox.Show("Не удалось сохранить переменные в файл");
                }
            }
        }
    }
}
