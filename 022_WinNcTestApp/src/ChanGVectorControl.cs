using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Отображение вектора активных G-функций канала
    /// </summary>
    public class ChanGVectorControl : ChanLabelControl
    {
        protected string _text; // текущий текст вектора

        public ChanGVectorControl()
        {
            Name = "ChanGVectorControlLab";
            _text = "";
        }

        // обновить информацию из NC
        public override void NcDataUpdate()
        {
            string text = "";
            if (_activeChannel != null && _activeChannel.GVector != null)
            {
                for (int i = 0; i < _activeChannel.GVector.Length; i++)
                {
                    AbstractChannelGMTDVectorData cell = _activeChannel.GVector.GetAt(i);
                    if (cell == null || cell.FuncNum < 0)
                        continue;
                    text += "G" + cell.FuncNum.ToString() + " ";
                }
            }

            if (_text == text) return;

            LockGui();
            _text = text;
            _data_changed = true;
            UnlockGui();
        }

        // обновить элементы GUI
        public override void GuiUpdate()
        {
            LockGui();
            _data_changed = false;

            TextControlUtilities.SetText(_label, _text);

            UnlockGui();
        }
    }
}
