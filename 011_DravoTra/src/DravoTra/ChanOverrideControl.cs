using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Коррекция канала: полоса коррекции в процентах слева и значение справа (ShowOverrideMode
    /// выбирает, что видно). Наследники в NcDataUpdate готовят _str_value и _int_progress_value,
    /// GuiUpdate выводит их.
    /// </summary>
    public class ChanOverrideControl : BaseAppChanNcControl
    {
        protected NCProgressBar _progressBar;
        protected Label _valueLabel;
        protected string _str_value = "";
        /// <summary>
        /// Both fields are written by NcDataUpdate and read by GuiUpdate, each inside LockGui.
        /// </summary>
        protected int _int_progress_value = 0;
        private ShowOverrideModes _showOverrideMode = ShowOverrideModes.ShowProgressBarAndValue;
        private string _valueFormat = "F3";
        private int _valueWidth = 0;

        public ChanOverrideControl()
        {
            _progressBar = new NCProgressBar();
            _progressBar.ProgressBarMode = false;
            _progressBar.MinValue = 0;
            _progressBar.BarHeigth = 8;
            _progressBar.CurrentPosition = 0;
            _valueLabel = new Label();
            _valueLabel.AutoSize = false;
            _valueLabel.TextAlign = ContentAlignment.MiddleRight;
            _valueLabel.Text = "";
            Controls.Add(_progressBar);
            Controls.Add(_valueLabel);
            // The controls exist by now, so this first layout places them.
            ReallocateControls();
        }

        public ShowOverrideModes ShowOverrideMode
        {
            get { return _showOverrideMode; }
            set
            {
                _showOverrideMode = value;
                ReallocateControls();
            }
        }

        /// <summary>
        /// Формат значения, например "F3".
        /// </summary>
        public string ValueFormat
        {
            get { return _valueFormat; }
            set { _valueFormat = value; }
        }

        /// <summary>
        /// Ширина поля значения; 0 - половина ширины.
        /// </summary>
        public int ValueWidth
        {
            get { return _valueWidth; }
            set
            {
                _valueWidth = value;
                ReallocateControls();
            }
        }

        public override FontSizeKind CurrentCtrlFontSizeKind
        {
            get { return base.CurrentCtrlFontSizeKind; }
            set
            {
                base.CurrentCtrlFontSizeKind = value;
                _valueLabel.Font = ControlFont;
            }
        }

        protected string GetDoubleValue(double value)
        {
            // The format is applied with the current culture, so the decimal separator follows the
            // system settings.
            return value.ToString(_valueFormat);
        }

        protected void SetDoubleValue(double value)
        {
            _str_value = GetDoubleValue(value);
            _data_changed = true;
        }

        protected void SetProgressValue(double value)
        {
            // A fractional percent is truncated; for example, 99.9 shows as 99.
            _int_progress_value = (int)value;
            _data_changed = true;
        }

        protected override void ReallocateControls()
        {
            // Base code can call this override before the constructor body has created the
            // controls. In that case there is nothing to lay out yet.
            if (_progressBar == null || _valueLabel == null)
                return;
            bool showBar = _showOverrideMode != ShowOverrideModes.ShowValue;
            bool showValue = _showOverrideMode != ShowOverrideModes.ShowProgressBar;
            int width = ClientSize.Width;
            // With only the value shown, the label takes the full width; with only the bar, the
            // label gets 0. With both, ValueWidth is capped at the client width, or the space is
            // split in half when ValueWidth is 0 or negative. For example, a width of 200 with
            // ValueWidth 0 gives 100 each.
            int valueWidth = !showBar ? width : !showValue ? 0 : (_valueWidth > 0 ? Math.Min(_valueWidth, width) : width / 2);
            _progressBar.Visible = showBar;
            _valueLabel.Visible = showValue;
            // The bar takes whatever the label leaves, so the two together always fill the width
            // exactly.
            _progressBar.SetBounds(0, 0, width - valueWidth, ClientSize.Height);
            _valueLabel.SetBounds(width - valueWidth, 0, valueWidth, ClientSize.Height);
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            // The label does not follow the control's settings by itself, so they are copied to it
            // after the base applies them.
            _valueLabel.Font = ControlFont;
            _valueLabel.ForeColor = ControlForeColor;
            _valueLabel.BackColor = ControlBackColor;
        }

        public override void GuiUpdate()
        {
            LockGui();
            // The flag is cleared and the values are copied under the same lock NcDataUpdate uses,
            // so the text and the bar come from one update.
            if (_data_changed)
            {
                _data_changed = false;
                // The controls are touched only when the shown value actually differs.
                if (_valueLabel.Text != _str_value)
                    _valueLabel.Text = _str_value;
                if (_progressBar.CurrentPosition != _int_progress_value)
                    _progressBar.CurrentPosition = _int_progress_value;
            }
            UnlockGui();
        }
    }
}
