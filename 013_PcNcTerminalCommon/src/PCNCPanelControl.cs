/*
 * Builds a fixed row or column of PCNCButtonControl children when the panel is constructed and
 * lays them out again whenever the panel resizes or the button width or height settings change.
 * Each appearance property stores its value in a backing field, then pushes every style field to
 * every button through UpdateButtons; UpdateInterfaceSettings does the same from a settings object
 * and then re-lays out. Button clicks are re-posted through BeginInvoke and raised as
 * eventButtonClicked with the clicked button, while the panel itself gaining focus raises
 * eventDisabledButtonClicked. SetButtonText and SetButtonImage move onto the UI thread when needed
 * and turn any exception into a logged GenericError.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace PcNcTerminalCommon
{
    public class PCNCPanelControl : UserControl, IPCNCPanelEx
    {
        protected Font _ButtonsFont;
        [DisplayName("Font"),
        Category("Appearance"),
        Description("Selects/Changes the default font for the text in the buttons.")]
        public Font ButtonsFont
        {
            // Setting any of these appearance properties calls UpdateButtons, which rewrites all
            // style fields on every button, not only the one that changed.
            set { _ButtonsFont = value; UpdateButtons(); }
            get { return _ButtonsFont; }
        }

        protected Color _ButtonsForeColor;
        [DisplayName("Button ForeColor"),
        Category("Appearance"),
        Description("Selects/Changes the default foreground color for the buttons.")]
        public Color ButtonsForeColor
        {
            set { _ButtonsForeColor = value; UpdateButtons(); }
            get { return _ButtonsForeColor; }
        }

        protected Color _ButtonsBackColor;
        [DisplayName("Button BackColor"),
        Category("Appearance"),
        Description("Selects/Changes the default background color for the buttons.")]
        public Color ButtonsBackColor
        {
            set { _ButtonsBackColor = value; UpdateButtons(); }
            get { return _ButtonsBackColor; }
        }

        protected Font _HelpersFont;
        [DisplayName("Helpers Font"),
        Category("Appearance"),
        Description("Selects/Changes the default font for the text in the helper labels on the buttons.")]
        public Font HelpersFont
        {
            set { _HelpersFont = value; UpdateButtons(); }
            get { return _HelpersFont; }
        }

        protected Color _HelpersForeColor;
        [DisplayName("Helpers ForeColor"),
        Category("Appearance"),
        Description("Selects/Changes the default foreground color for the helper labels on the buttons.")]
        public Color HelpersForeColor
        {
            set { _HelpersForeColor = value; UpdateButtons(); }
            get { return _HelpersForeColor; }
        }

        protected Color _HelpersBackColor;
        [DisplayName("Helpers BackColor"),
        Category("Appearance"),
        Description("Selects/Changes the default background color for the helper labels on the buttons.")]
        public Color HelpersBackColor
        {
            set { _HelpersBackColor = value; UpdateButtons(); }
            get { return _HelpersBackColor; }
        }

        protected Size _HelpersSize;
        [DisplayName("Button Helper Size"),
        Category("Appearance"),
        Description("Selects/Changes the default size of the helper labels in the buttons.")]
        public Size HelpersSize
        {
            set { _HelpersSize = value; UpdateButtons(); }
            get { return _HelpersSize; }
        }

        protected Color _ButtonsCheckedColor;
        [DisplayName("Checked Buttons Color"),
        Category("Appearance"),
        Description("Selects/Changes default backcolor if button is checked/pressed.")]
        public Color ButtonsCheckedColor
        {
            set { _ButtonsCheckedColor = value; UpdateButtons(); }
            get { return _ButtonsCheckedColor; }
        }

        /// <summary>
        /// Zero means the client width is split evenly among the buttons; a nonzero value fixes
        /// each width and spreads the leftover space as equal gaps.
        /// </summary>
        private int _ButtonsWidth;

        [DisplayName("Buttons Width"),
        Category("Appearance"),
        Description("Selects/Changes default width of buttons for horizontal orientation.")]
        public int ButtonsWidth
        {
            set { _ButtonsWidth = value; ResizeButtons(); }
            get { return _ButtonsWidth; }
        }

        private int _ButtonsHeight;

        [DisplayName("Buttons Height"),
        Category("Appearance"),
        Description("Selects/Changes default height of buttons for vertical orientation.")]
        public int ButtonsHeight
        {
            set { _ButtonsHeight = value; ResizeButtons(); }
            get { return _ButtonsHeight; }
        }

        /// <summary>
        /// The border color is taken from the panel's own BackColor, so each 1-pixel border matches
        /// the panel background.
        /// </summary>
        protected void UpdateButtons()
        {
            foreach (PCNCButtonControl bt in _Buttons)
            {
                bt.ButtonBackColor = _ButtonsBackColor;
                bt.ButtonForeColor = _ButtonsForeColor;
                bt.ButtonFont = _ButtonsFont;
                bt.HelperForeColor = _HelpersForeColor;
                bt.HelperBackColor = _HelpersBackColor;
                bt.HelperSize = _HelpersSize;
                bt.HelperFont = _HelpersFont;
                bt.ButtonCheckedColor = _ButtonsCheckedColor;
                bt.ButtonBorderColor = BackColor;
                bt.FlatAppearance.BorderSize = 1;
            }
        }

        /// <summary>
        /// Created once in the constructor with NumberOfButtons entries; entry i is the button that
        /// was constructed with index i.
        /// </summary>
        protected PCNCButtonControl[] _Buttons;

        #region IPCNCPanel Members

        /// <summary>
        /// Both the explicit and the public Buttons views return this same array, relying on array
        /// covariance.
        /// </summary>
        IPCNCButton[] IPCNCPanel.Buttons
        {
            get { return _Buttons; }
        }

        public IPCNCButtonEx[] Buttons
        {
            get { return _Buttons; }
        }

        public event ButtonClicked eventButtonClicked;

        public event DisabledButtonClicked eventDisabledButtonClicked;

        #endregion

        /// <summary>
        /// Runs on the UI thread through SafeInvoke and blanks the text and check state of each
        /// button; images are left as they are.
        /// </summary>
        public void Clear()
        {
            DlgVoid dlg = (() =>
            {
                var buttons = _Buttons;
                foreach (PCNCButtonControl bt in buttons)
                {
                    bt.ButtonText = "";
                    bt.Checked = false;
                }
            });
            TerminalUtilities.SafeInvoke(this, dlg);
        }

        #region Constructor

        private readonly PanelOrientation _PanelOrientation;

        public PCNCPanelControl(int NumberOfButtons, PanelOrientation Orientation)
        {
            InitializeComponent();

            this.Margin = new Padding(0);
            this.Padding = new Padding(0);
            // This system color is used only for the buttons' initial BackColor; the field is
            // overwritten with the panel's BackColor after the loop.
            _ButtonsBackColor = System.Drawing.SystemColors.Control;

            int c = NumberOfButtons;
            _Buttons = new PCNCButtonControl[c];
            for (int i = 0; i < c; ++i)
            {
                PCNCButtonControl bt = new PCNCButtonControl(this, i);
                bt.BackColor = _ButtonsBackColor;
                // Horizontal strips stack from the left, and vertical strips stack from the top.
                bt.Dock = Orientation == PanelOrientation.Horizontal ? DockStyle.Left : DockStyle.Top;
                this.Controls.Add(bt);
                // Docking places the last-added control first, so each horizontal button is
                // brought to the front to keep button 0 leftmost.
                if (Orientation == PanelOrientation.Horizontal) bt.BringToFront();
                _Buttons[i] = bt;
                bt.Click += new EventHandler(bt_Click);
            }
            _PanelOrientation = Orientation;
            // These defaults come from the panel after InitializeComponent. They reach the buttons
            // only when UpdateButtons next runs, through a property setter or
            // UpdateInterfaceSettings.
            _ButtonsFont = this.Font;
            _ButtonsForeColor = this.ForeColor;
            _ButtonsBackColor = this.BackColor;
            _HelpersSize = new Size(30, 15);
            _HelpersForeColor = this.ForeColor;
            _HelpersBackColor = this.BackColor;
            _HelpersFont = this.Font;
            this.GotFocus += new EventHandler(PCNCPanelControl_GotFocus);
        }

        /// <summary>
        /// Raises the event with no arguments every time the panel control itself receives focus.
        /// </summary>
        private void PCNCPanelControl_GotFocus(object sender, EventArgs e)
        {
            if (eventDisabledButtonClicked != null)
            {
                eventDisabledButtonClicked();
            }
        }

        /// <summary>
        /// BeginInvoke posts the notification to the message queue, so subscribers run after this
        /// Click handler has returned rather than inside it.
        /// </summary>
        void bt_Click(object sender, EventArgs e)
        {
            PCNCButtonControl bt = (PCNCButtonControl)sender;
            ButtonClickDlg methodDlg = this.InternalButtonClick;
            this.BeginInvoke(methodDlg, bt);
        }

        delegate void ButtonClickDlg(PCNCButtonControl bt);

        /// <summary>
        /// Subscribers receive the button object itself and can read its index or text from it.
        /// </summary>
        void InternalButtonClick(PCNCButtonControl bt)
        {
            if (eventButtonClicked != null)
            {
                eventButtonClicked(bt);
            }
        }

        #endregion

        void ResizeButtons()
        {
            // Guards against a call before the constructor has created the button array.
            if (_Buttons == null) return;

            if (_PanelOrientation == PanelOrientation.Horizontal)
            {
                int width;
                // Zero means an even split. For example, a width of 148 with 5 buttons gives 29
                // each by integer division, and the 3 leftover pixels go one each to the first
                // three buttons.
                if (_ButtonsWidth == 0)
                {
                    width = ClientSize.Width / _Buttons.Length;
                }
                else
                {
                    width = _ButtonsWidth;
                }
                // Buttons fill the full client height in a row; their horizontal position still
                // comes from Left docking unless the fixed-width branch below undocks them.
                foreach (PCNCButtonControl bt in _Buttons)
                {
                    bt.Height = ClientSize.Height;
                    bt.Width = width;
                }
                if (_ButtonsWidth == 0)
                {
                    int extra = ClientSize.Width - width * _Buttons.Length;
                    foreach (PCNCButtonControl bt in _Buttons)
                    {
                        if (extra > 0)
                        {
                            ++bt.Width;
                            --extra;
                        }
                    }
                }
                else
                {
                    // Fixed width: the buttons are undocked and placed by hand with gaps of
                    // (client width minus n times the width) divided by (n minus 1). For example,
                    // a width of 148 with 3 buttons of 40 gives gaps of 14 and left edges of 0, 54
                    // and 108, so the last button ends exactly at 148.
                    double lft = 0, onepart;
                    onepart = (double)((ClientSize.Width - _Buttons.Length*_ButtonsWidth))/(double)(_Buttons.Length-1);
                    foreach (PCNCButtonControl bt in _Buttons)
                    {
                        bt.Dock = DockStyle.None;
                        // Floor is applied to the accumulated double, so any fractional part of
                        // the gap is dropped per button and never builds up into drift.
                        bt.Left = (int)Math.Floor(lft);
                        lft += _ButtonsWidth + onepart;
                    }
                    //now adjust the last button
                    PCNCButtonControl last = _Buttons[_Buttons.Length-1];
                    // If flooring or floating-point accumulation leaves the last button short of
                    // the right edge, it is shifted by the rounded difference so the row ends
                    // flush with the client edge.
                    double dif = ClientSize.Width - (last.Left + last.Width);
                    if (dif > 0)
                    {
                        last.Left += (int)Math.Round(dif, 0);
                    }
                }
            }
            else
            {
                // The vertical layout mirrors the horizontal one: heights split or fixed, widths
                // fill the client width, and Top replaces Left.
                int height;
                if (_ButtonsHeight == 0)
                {
                    height = ClientSize.Height / _Buttons.Length;
                }
                else
                {
                    height = _ButtonsHeight;
                }
                foreach (PCNCButtonControl bt in _Buttons)
                {
                    bt.Height = height;
                    bt.Width = ClientSize.Width;
                }
                if (_ButtonsHeight == 0)
                {
                    int extra = ClientSize.Height - height * _Buttons.Length;
                    foreach (PCNCButtonControl bt in _Buttons)
                    {
                        if (extra > 0)
                        {
                            ++bt.Height;
                            --extra;
                        }
                    }
                }
                else
                {
                    // The same gap formula is used along the height. For example, a height of 100
                    // with 3 buttons of 20 gives gaps of 20 and tops of 0, 40 and 80.
                    double top = 0, onepart;
                    onepart = (double)((ClientSize.Height - _Buttons.Length * _ButtonsHeight)) / (double)(_Buttons.Length - 1);
                    foreach (PCNCButtonControl bt in _Buttons)
                    {
                        bt.Dock = DockStyle.None;
                        bt.Top = (int)Math.Floor(top);
                        top += _ButtonsHeight + onepart;
                    }
                    //now adjust the last button
                    PCNCButtonControl last = _Buttons[_Buttons.Length - 1];
                    double dif = ClientSize.Height - (last.Top + last.Height);
                    if (dif > 0)
                    {
                        last.Top += (int)Math.Round(dif, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Wired to Resize in InitializeComponent, so any size change lays the buttons out again.
        /// </summary>
        void ButtonPanelControl_Resize(object sender, EventArgs e)
        {
            ResizeButtons();
        }

        #region IUserSettingsSavable Members

        /// <summary>
        /// Fields are set directly so UpdateButtons and ResizeButtons each run only once at the
        /// end. BackColor is set first so UpdateButtons picks it up as the border color. Fonts are
        /// kept when the settings hold null, and the helper size is kept unless both dimensions are
        /// positive. Button width and height are always copied, so a 0 in the settings selects the
        /// even split.
        /// </summary>
        public virtual void UpdateInterfaceSettings(InterfaceSettings ps)
        {
            _ButtonsCheckedColor = ps.ButtonsCheckedColor;
            this.BackColor = ps.ControlBackColor;
            this.ForeColor = ps.ForeColor;
            if (ps.ButtonsFont != null) _ButtonsFont = ps.ButtonsFont;
            _HelpersBackColor = ps.HelpersBackColor;
            _HelpersForeColor = ps.HelpersForeColor;
            if (ps.HelpersFont != null) _HelpersFont = ps.HelpersFont;
            if (ps.HelpersSize.Width > 0 && ps.HelpersSize.Height > 0)
            {
                _HelpersSize = ps.HelpersSize;
            }
            _ButtonsWidth = ps.ButtonsWidth;
            _ButtonsHeight = ps.ButtonsHeight;
            UpdateButtons();
            ResizeButtons();
        }

        #endregion

        #region IPCNCPanel Members

        private delegate void SetTextCallback(int index, String text);

        /// <summary>
        /// Invoke target for SetButtonText when the call comes from another thread; the index is
        /// 0-based into _Buttons.
        /// </summary>
        private void ButtonText(int buttonIndex, String text)
        {
            _Buttons[buttonIndex].ButtonText = text;
        }

        /// <summary>
        /// Invoke blocks until the UI thread has applied the text. An out-of-range index, or any
        /// other exception on either path, is logged and reported as GenericError instead of being
        /// thrown.
        /// </summary>
        public ErrorCodes SetButtonText(int buttonNumber, String text)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    SetTextCallback d = new SetTextCallback(ButtonText);
                    this.Invoke(d, new object[] { buttonNumber, text });
                }
                else
                {
                    Buttons[buttonNumber].ButtonText = text;
                }
            }
            catch (Exception Ex)
            {
                Logger.LogException(Ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        private delegate void SetImageCallback(int index, Image img);

        /// <summary>
        /// Invoke target for SetButtonImage, indexing the same array as the public Buttons
        /// property.
        /// </summary>
        private void ButtonImage(int buttonIndex, Image img)
        {
            _Buttons[buttonIndex].ButtonImage = img;
        }

        /// <summary>
        /// Follows the same pattern as SetButtonText: synchronous marshalling when off the UI
        /// thread, with any exception logged and returned as GenericError.
        /// </summary>
        public ErrorCodes SetButtonImage(int buttonNumber, Image img)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    SetImageCallback d = new SetImageCallback(ButtonImage);
                    this.Invoke(d, new object[] { buttonNumber, img });
                }
                else
                {
                    Buttons[buttonNumber].ButtonImage = img;
                }
            }
            catch (Exception Ex)
            {
                Logger.LogException(Ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        #endregion

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer container when disposing, then lets the base class dispose the
        /// child button controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// AutoScaleMode None keeps button sizes from being rescaled by font or DPI changes, and
        /// the Resize hookup here is what drives ResizeButtons.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ButtonPanelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.Name = "ButtonPanelControl";
            this.Size = new System.Drawing.Size(148, 72);
            this.Resize += new System.EventHandler(this.ButtonPanelControl_Resize);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
