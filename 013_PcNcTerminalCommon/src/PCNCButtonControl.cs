using System;
using System.Drawing;
using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Кнопка панели PCNCPanelControl. Не забирает фокус у экрана. Отмеченная кнопка
    /// (Checked) рисуется цветом ButtonCheckedColor. Подсказка (HelperText) показывается
    /// в левом верхнем углу.
    /// </summary>
    public class PCNCButtonControl : Button, IPCNCButtonEx
    {
        private readonly IPCNCPanel _ParentPanel;
        private readonly int _Index;
        private readonly Label _Helper = new Label();
        private PCNCButtonType _ButtonType = PCNCButtonType.Button;
        private bool _Checked;
        private Color _ButtonBackColor;
        private Color _ButtonCheckedColor;
        private bool _ClickPending;

        public PCNCButtonControl(IPCNCPanel parentPanel, int index)
        {
            _ParentPanel = parentPanel;
            _Index = index;
            // Not selectable and out of the tab order, so pressing the button leaves focus on the
            // screen.
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
            FlatStyle = FlatStyle.Flat;
            TextImageRelation = TextImageRelation.ImageAboveText;
            // The default back color is kept as the unchecked color, so unchecking restores it
            // until ButtonBackColor is set.
            _ButtonBackColor = BackColor;
            _Helper.Visible = false;
            _Helper.AutoSize = false;
            _Helper.Location = new Point(1, 1);
            _Helper.TextAlign = ContentAlignment.MiddleCenter;
            // The helper label covers the top-left corner. Its clicks are routed through OnClick
            // so they count as button presses and fall under the MultiClick guard.
            _Helper.Click += (s, e) => OnClick(e);
            Controls.Add(_Helper);
        }

        public IPCNCPanel ParentPanel { get { return _ParentPanel; } }

        public int Index { get { return _Index; } }

        public PCNCButtonType ButtonType
        {
            get { return _ButtonType; }
            set { _ButtonType = value; UpdateBackColor(); }
        }

        public Image ButtonImage
        {
            get { return Image; }
            set { Image = value; }
        }

        public string ButtonText
        {
            get { return Text; }
            set { Text = value; }
        }

        public bool Checked
        {
            get { return _Checked; }
            set { _Checked = value; UpdateBackColor(); }
        }

        public bool ButtonEnabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public bool MultiClick { get; set; }

        public string HelperText
        {
            get { return _Helper.Text; }
            // The label is hidden for null or empty text, so it does not cover part of the button.
            set { _Helper.Text = value; _Helper.Visible = !string.IsNullOrEmpty(value); }
        }

        public Font ButtonFont
        {
            get { return Font; }
            // A null font is ignored and the current font stays.
            set { if (value != null) Font = value; }
        }

        public Color ButtonForeColor
        {
            get { return ForeColor; }
            set { ForeColor = value; }
        }

        public Color ButtonBackColor
        {
            get { return _ButtonBackColor; }
            set { _ButtonBackColor = value; UpdateBackColor(); }
        }

        public Color ButtonBorderColor
        {
            get { return FlatAppearance.BorderColor; }
            set { FlatAppearance.BorderColor = value; }
        }

        public Font HelperFont
        {
            get { return _Helper.Font; }
            set { if (value != null) _Helper.Font = value; }
        }

        public Color HelperForeColor
        {
            get { return _Helper.ForeColor; }
            set { _Helper.ForeColor = value; }
        }

        public Color HelperBackColor
        {
            get { return _Helper.BackColor; }
            set { _Helper.BackColor = value; }
        }

        public Size HelperSize
        {
            get { return _Helper.Size; }
            set { _Helper.Size = value; }
        }

        public Size ButtonSize { get { return Size; } }

        public Color ButtonCheckedColor
        {
            get { return _ButtonCheckedColor; }
            set { _ButtonCheckedColor = value; UpdateBackColor(); }
        }

        /// <summary>
        /// Нажатие кнопки из кода (клавиатура, пульт)
        /// </summary>
        public void ButtonClick()
        {
            // This goes through OnClick, so presses from code are throttled the same way as mouse
            // clicks.
            OnClick(EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            // Without MultiClick, clicks that come while the previous one is still queued for its
            // handlers are dropped. The flag is cleared by a message queued after the handlers.
            if (!MultiClick && _ClickPending)
                return;
            _ClickPending = true;
            base.OnClick(e);
            // Before the handle exists BeginInvoke throws, so the flag is cleared at once.
            // Otherwise every later click would be dropped.
            if (IsHandleCreated)
                BeginInvoke(new Action(() => _ClickPending = false));
            else
                _ClickPending = false;
        }

        private void UpdateBackColor()
        {
            // A Color.Empty checked color falls back to the normal color. Every setter recomputes
            // this, so the order of setting Checked and the colors does not matter.
            BackColor = (_Checked && !_ButtonCheckedColor.IsEmpty) ? _ButtonCheckedColor : _ButtonBackColor;
        }
    }
}
