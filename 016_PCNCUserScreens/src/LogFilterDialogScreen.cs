/*
 * Dialog that edits the message-number filter of a LogScreen as semicolon-separated text. The
 * constructor fills the box from the parent's FilterValues. The f-panel then either parses the
 * text back and writes it to the parent, clears the parent's filter, or closes without change.
 * Text that fails to parse turns red and the dialog stays open; the next edit restores the normal
 * colour.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    public partial class LogFilterDialogScreen : BaseUserDialogScreen
    {
        private LogScreen _parentLogScreen;

        /// <summary>
        /// parentLogScreen must not be null: the constructor reads its FilterValues, and the
        /// f-panel handlers write back to it.
        /// </summary>
        public LogFilterDialogScreen(LogScreen parentLogScreen)
        {
            _parentLogScreen = parentLogScreen;
            InitializeComponent();
            // Setting non-empty text here also fires textBox1_TextChanged, which
            // InitializeComponent has already wired.
            textBox1.Text = GetTextFromFilterValues(_parentLogScreen.FilterValues);
        }

        private string GetTextFromFilterValues(List<int> filterValues)
        {
            string result = string.Empty;
            // The early return avoids calling Remove with -1 on an empty string.
            if (filterValues.Count == 0) return result;
            foreach (int item in filterValues)
            {
                result += item.ToString() + ";";
            }
            // Drops the trailing separator: [3, 15, 7] builds "3;15;7;" and returns "3;15;7".
            result = result.Remove(result.Length - 1);
            return result;
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            return base.InitControl(server, activate);
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            baseControlPanel1.UpdateInterfaceSettings(interfaceSettings);

            label1.Height = (int)interfaceSettings.ControlFont.GetHeight();
            textBox1.Location = new Point(2, label1.Bottom + 4);
            // Fills the space below the label, leaving small margins; for a Width of 478 the box
            // is 472 wide.
            textBox1.Size = new Size(Width - 6, Bottom - label1.Bottom - 8);
            textBox1.Font = interfaceSettings.ControlFont;
            textBox1.ForeColor = interfaceSettings.ForeColor;
            textBox1.BackColor = interfaceSettings.ControlBackColor;
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            fPanel.Buttons[0].ButtonText = "Задать значения фильтра";
            fPanel.Buttons[1].ButtonText = "Сбросить значения фильтра";
            fPanel.Buttons[2].ButtonText = "Отмена";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    List<int> newValues = GetFilterValues();
                    // On failure GetFilterValues has already coloured the text red and returned
                    // null, so the dialog stays open.
                    if (newValues != null)
                    {
                        _parentLogScreen.FilterValues = newValues;
                        Close();
                    }
                    else
                        textBox1.ForeColor = Color.Red;
                    break;
                case 1:
                    // An empty list is the cleared filter, which GetTextFromFilterValues shows as
                    // empty text.
                    _parentLogScreen.FilterValues = new List<int>();
                    Close();
                    break;
                case 2:
                    Close();
                    break;
            }
        }

        private List<int> GetFilterValues()
        {
            List<int> result = new List<int>();
            // Every piece must be a non-negative integer, or the whole text is rejected: "3;15"
            // gives [3, 15], while "3;-1", a trailing ";" or an empty box give null. Duplicates
            // are kept.
            string[] splitedText = textBox1.Text.Split(';');
            foreach (string value in splitedText)
            {
                int intValue = 0;
                if (Int32.TryParse(value, out intValue) && intValue >= 0)
                    result.Add(intValue);
                else
                {
                    textBox1.ForeColor = Color.Red;
                    return null;
                }
            }

            return result;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            // Any edit restores the normal colour from the current interface settings, clearing
            // the red error mark.
            textBox1.ForeColor = Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings.ForeColor;
        }
    }
}
