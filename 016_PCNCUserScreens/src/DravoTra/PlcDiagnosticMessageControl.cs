using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Справочник сообщений ПЛК: ошибки, предупреждения и информационные сообщения с номерами и
    /// текстами из plc_config\PlcMessages.xml (PlcMessageLoader).
    /// </summary>
    public class PlcDiagnosticMessageControl : BaseUserControl
    {
        private DataGridView _grid = new DataGridView();

        public PlcDiagnosticMessageControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.Columns.Add("Type", "Тип");
            _grid.Columns.Add("Number", "Номер");
            _grid.Columns.Add("Text", "Текст");
            _grid.Columns[2].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Controls.Add(_grid);
        }

        protected override ErrorCodes OnInitControl()
        {
            PlcMessageLoader loader = Singleton<PlcMessageLoader>.Instance;
            List<PlcDiagnosticMessage> messages = new List<PlcDiagnosticMessage>();
            // The order of these calls sets the grid order: errors first, then warnings, then
            // info.
            Add(messages, PlcDiagnosticMessageType.Error, loader.Errors);
            Add(messages, PlcDiagnosticMessageType.Warning, loader.Warnings);
            Add(messages, PlcDiagnosticMessageType.Info, loader.Info);
            _grid.Rows.Clear();
            foreach (PlcDiagnosticMessage m in messages)
                _grid.Rows.Add(new EnumTypeConverter(typeof(PlcDiagnosticMessageType)).ConvertToString(m.Type), m.Number, m.Text);
            return ErrorCodes.NoError;
        }

        private static void Add(List<PlcDiagnosticMessage> messages, PlcDiagnosticMessageType type, string[] texts)
        {
            // A message's number is its index in the text array, and null or empty entries are
            // skipped. For example {"a", "", "c"} gives numbers 0 and 2. The arrays themselves
            // must not be null.
            for (int i = 0; i < texts.Length; i++)
                if (!string.IsNullOrEmpty(texts[i]))
                    messages.Add(new PlcDiagnosticMessage(type, i, texts[i]));
        }

        public void FocusOnTable()
        {
            _grid.Focus();
        }

        public override void SendKeysToControl(string keys)
        {
            // The grid takes focus first because SendKeys.Send delivers keys to the focused
            // control.
            _grid.Focus();
            SendKeys.Send(keys);
        }
    }
}
