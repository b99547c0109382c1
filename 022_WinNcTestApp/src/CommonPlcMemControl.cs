using System;
using System.Text;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Общая память ПЛК: разметка памяти слева и её содержимое в шестнадцатеричном виде
    /// (16 байт в строке) справа. UpdateNcInfo перечитывает память из ядра.
    /// </summary>
    public class CommonPlcMemControl : AbstractBaseControlLab
    {
        protected const uint ReadBlockSize = 256;

        protected PropertyGrid _propertyGrid;
        protected TextBox _textBox;

        public CommonPlcMemControl()
        {
            _propertyGrid = new PropertyGrid();
            _propertyGrid.ToolbarVisible = false;
            _propertyGrid.HelpVisible = false;
            _propertyGrid.Dock = DockStyle.Left;
            _propertyGrid.Width = 250;

            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ReadOnly = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.WordWrap = false;
            _textBox.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8.25F);
            _textBox.Dock = DockStyle.Fill;

            Controls.Add(_textBox);
            Controls.Add(_propertyGrid);
        }

        public void UpdateNcInfo()
        {
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions == null)
                return;

            CommonPlcMemInfoData info;
            if (_Server.NcFunctions.GetCommonPlcMemInfo(out info) != ErrorCodes.NoError || info == null)
                return;
            _propertyGrid.SelectedObject = info;

            StringBuilder sb = new StringBuilder();
            for (uint address = 0; address < info.CommonPlcMemSize; address += ReadBlockSize)
            {
                uint count = Math.Min(ReadBlockSize, info.CommonPlcMemSize - address);
                byte[] data;
                if (_Server.NcFunctions.GetCommonPlcMemData(address, count, out data) != ErrorCodes.NoError || data == null)
                    break;
                for (int i = 0; i < data.Length; i += 16)
                {
                    sb.Append((address + i).ToString("X8")).Append(": ");
                    for (int j = i; j < i + 16 && j < data.Length; j++)
                        sb.Append(data[j].ToString("X2")).Append(' ');
                    sb.Append("\r\n");
                }
            }

            string text = sb.ToString();
            if (_textBox.Text != text)
                _textBox.Text = text;
        }
    }
}
