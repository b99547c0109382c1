/*
 * Prompts for a password in a masked text box and keeps the entered text in PassValue when the
 * user confirms. F-panel button 0 or Enter gives OK, while another button or Escape gives Cancel.
 * Each of these closes the dialog.
 */
using System;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    public partial class UMPasswordValueScreen : BaseUserDialogScreen
    {
        /// <summary>
        /// Set only on OK, so after Cancel it keeps its previous value.
        /// </summary>
        public string PassValue;

        public UMPasswordValueScreen()
        {
            InitializeComponent();
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            fPanel.Buttons[0].ButtonText = "OK";
            fPanel.Buttons[1].ButtonText = "Отмена";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            base.OnFPanelButtonClicked(button);

            // Any button other than 0 is treated as Cancel.
            if (button.Index == 0)
            {
                PassValue = textBoxValue.Text;
                _Result = DialogResult.OK;
            } else
            {
                _Result = DialogResult.Cancel;
            }
  
            Close();
        }

        private void textBoxValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                PassValue = textBoxValue.Text;
                _Result = DialogResult.OK;
                Close();
            }
            // 27 is the Escape character.
            if (e.KeyChar == 27)
            {
                _Result = DialogResult.Cancel;
                Close();
            }
        }
    }
}
