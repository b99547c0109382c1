/*
 * Small form where the user sets the start number, the step, and whether comment and blank lines
 * use up numbers, then asks the owning NCCodeEditorLite to renumber the selection or the whole
 * text. Requests come from soft panel buttons, from the Tab, Enter and Escape keys, or from two
 * click handlers. Each request reads the form through GetNumerateParameters and passes the result
 * to NumerateStrings. Close raises ClosingInfoEvent before closing, so the editor can keep the
 * parameters and forget the dialog. ChangeIndex moves focus around the four inputs in a fixed ring
 * and records the target in _CatchFocusControl, which ReturnFocus refreshes.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PcNc.CodeEditor
{
    public class NumerateLinesDialog: BaseUserDialogScreen, IPreprocessDialogKeys
    {
        /// <summary>
        /// Editor that receives every numbering request; it is set once in the constructor.
        /// </summary>
        private NCCodeEditorLite _parentCodeEditor;
        /// <summary>
        /// Decides in UpdatePanels whether the first F panel button is enabled.
        /// </summary>
        bool _validNumData = true;

        /// <summary>
        /// Builds the controls first and then sets the base flags; the parent editor is used
        /// without a null check for every run.
        /// </summary>
        public NumerateLinesDialog(NCCodeEditorLite parentCodeEditor)
        {
            this._CustomTabHandler = false;
            InitializeComponent();
            this.StandartLastButton = false;
            _parentCodeEditor = parentCodeEditor;
        }

        /// <summary>
        /// Hides the base Close rather than overriding it, so only calls made through a
        /// NumerateLinesDialog reference raise ClosingInfoEvent. The event fires before base.Close
        /// runs.
        /// </summary>
        public void Close() {
            if (ClosingInfoEvent != null) {
                ClosingInfoEvent(this, new EventArgs());
            }
            base.Close();
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// S panel: buttons 1 to 5 do nothing and 0 toggles the focused check box. Button 6, set up
        /// as Enter, numbers the selection. Button 7, set up as Tab, goes straight to the base
        /// dialog-key handling and so skips the Tab ring in ProcessDialogKey.
        /// </summary>
        public override void OnSPanelButtonClicked(IPCNCButton button) {
            if (button.Index > 0 && button.Index <= 5) {
                return;
            }
            switch (button.Index) {
                case 0:
                    Change_Flag(true);
                    break;
                case 6:
                    _parentCodeEditor.NumerateStrings(GetNumerateParameters());
                    break;
                case 7:
                    ProcessDialogKeyInternal(Keys.Tab);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// After the base restores focus, repaints the dialog and the control last chosen by
        /// ChangeIndex.
        /// </summary>
        public override void ReturnFocus() {
            base.ReturnFocus();
            Invalidate();
            if (_CatchFocusControl != null) {
                _CatchFocusControl.Refresh();
            }
        }

        /// <summary>
        /// Flips whichever of the two check boxes is active and keeps focus on it. Returns false
        /// only when no control is active; any other active control returns true with nothing
        /// changed.
        /// </summary>
        public bool Change_Flag(bool change) {
            if (this.ActiveControl == null) {
                return false;
            }
            if (this.ActiveControl.Equals(_commentIncludeChBox)) {
                _commentIncludeChBox.Checked = !_commentIncludeChBox.Checked;
                _commentIncludeChBox.Focus();
                return true;
            } else if (this.ActiveControl.Equals(this._includeEmptyChBox)) {
                _includeEmptyChBox.Checked = !_includeEmptyChBox.Checked;
                _includeEmptyChBox.Focus();
                return true;
            }
            return true;
        }

        /// <summary>
        /// F panel: 0 numbers the selection, 1 numbers the whole text and the last button closes.
        /// NumerateStrings closes the editor's open dialog itself, so 0 and 1 end the dialog too.
        /// Exceptions are logged and shown, not passed on.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button) {
            try {
                switch (button.Index) {
                    case 0:
                        _parentCodeEditor.NumerateStrings(GetNumerateParameters());
                        break;
                    case 1:
                        NumerateParameters numParamsAll = GetNumerateParameters();
                        numParamsAll.NumerateAll = true;
                        _parentCodeEditor.NumerateStrings(numParamsAll);
                        break;
                }
                if (button.Index == button.ParentPanel.Buttons.Length - 1) {
                    Close();
                }
            }
            catch (Exception ex) {
                Logger.LogException(ex);
                MessageBox.Show(this, "Problem in NumerateLineDialog! Exception: " + ex.Message, "Problem!");
            }
        }

        /// <summary>
        /// Copies the colours and passes the settings to each child control. Then sets the font to
        /// 70 percent of the configured size, e.g. 20 pt becomes 14 pt.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings) {
            this.ControlBackColor = interfaceSettings.ControlBackColor;
            this.ControlForeColor = interfaceSettings.ControlForeColor;
            this.HeaderBackColor = interfaceSettings.HeaderBackColor;
            this.HeaderForeColor = interfaceSettings.HeaderForeColor;
            foreach (ICommonControl control in this._ChildControls) {
                control.UpdateInterfaceSettings(interfaceSettings);
            }
            this.ControlFont = new Font(interfaceSettings.ControlFont.FontFamily, (float)(interfaceSettings.ControlFont.Size * 0.7), interfaceSettings.ControlFont.Style);
        }

        /// <summary>
        /// Reads the form into a new NumerateParameters; box text that does not parse as an int
        /// leaves the value given to the constructor. NumerateAll is not set here, so callers that
        /// number everything set it themselves.
        /// </summary>
        public NumerateParameters GetNumerateParameters() {
            NumerateParameters numP = new NumerateParameters(1,1,false, false, false);
            int startNum = 1;
            int interval = 1;
            if (int.TryParse(_startNumTxtBox.Text, out startNum)) {
                numP.StartNum = startNum;
            }
            if (int.TryParse(_intervalNumTxtBox.Text, out interval)) {
                numP.IntervalNum = interval;
            }
            numP.IncludeEmpty = _includeEmptyChBox.Checked;
            numP.IncludeComments = _commentIncludeChBox.Checked;
            return numP;
        }
        /// <summary>
        /// Loads parameters into the form; a start or interval of zero or less is shown as 1, e.g.
        /// StartNum 0 appears as "1".
        /// </summary>
        public void SetNumerateParameters(NumerateParameters parameters) {
            this._startNumTxtBox.Text = parameters.StartNum > 0 ? parameters.StartNum.ToString() : "1";
            this._intervalNumTxtBox.Text = parameters.IntervalNum > 0 ? parameters.IntervalNum.ToString() : "1";
            this._includeEmptyChBox.Checked = parameters.IncludeEmpty;
            this._commentIncludeChBox.Checked = parameters.IncludeComments;
        }

        /// <summary>
        /// Labels F0 as numbering the selection and the last F button as cancel. Makes S0 the
        /// toggle key with a checked image, and binds S6 and S7 to the standard Enter and Tab keys
        /// that OnSPanelButtonClicked handles.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel) {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            fPanel.Buttons[0].ButtonText = "Нумеровать выделенное";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Отмена";
            if (_validNumData) {
                fPanel.Buttons[0].ButtonEnabled = true;
            }
            sPanel.Buttons[0].ButtonText = "Выбор";
            sPanel.Buttons[0].ButtonImage = Singleton<CommonButtonsController>.Instance.GetMetaImage(StandartSKeys.Checked);
            sPanel.Buttons[0].ButtonEnabled = true;

            ButtonHelpers.SetStandartSKey(sPanel.Buttons[6], StandartSKeys.Enter, true);
            ButtonHelpers.SetStandartSKey(sPanel.Buttons[7], StandartSKeys.Tab, true);
        }

        /// <summary>
        /// Enter jumps to the interval box; only digits and backspace (char 8) reach the box, and
        /// any other character is swallowed.
        /// </summary>
        private void _startNumTxtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') {
                _intervalNumTxtBox.Focus();
            }
            else if ((Char.IsDigit(e.KeyChar)) || (e.KeyChar == 8)) {
                e.Handled = false;
            }
            else {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Focuses the start box before the base load runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _startNumTxtBox.Focus();
            base.OnLoad(e);
        }

        /// <summary>
        /// Same filter as the start box, except that Enter moves on to the comments check box.
        /// </summary>
        private void _intervalNumTxtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r') {
                _commentIncludeChBox.Focus();
            }
            else if ((Char.IsDigit(e.KeyChar)) || (e.KeyChar == 8)) {
                e.Handled = false;
            }
            else {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Cancelling keeps focus in the box until it holds an integer of 0 or more, and the error
        /// icon is cleared once it does. Example: a pasted "-3" is rejected (KeyPress blocks typing
        /// the minus sign), while "0" passes.
        /// </summary>
        private void _startNumTxtBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            int intNumber = 0;
            if (int.TryParse(_startNumTxtBox.Text, out intNumber))
            {
                if (intNumber < 0)
                {
                    e.Cancel = true;
                    _errorProvider.SetError(_startNumTxtBox, "Значени должно быть больше нуля!");
                }
                else
                {
                    _errorProvider.SetError(_startNumTxtBox, "");
                }
            }
            else
            {
                e.Cancel = true;
                _errorProvider.SetError(_startNumTxtBox, "Значени должно быть целым числом больше нуля!");
            }
        }

        private void _intervalNumTxtBox_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
            
        }

        /// <summary>
        /// Numbers the selection; the whole-text handler below does the same with NumerateAll set
        /// on a new parameter object.
        /// </summary>
        private void _numerateSelectionBtn_Click(object sender, EventArgs e)
        {
            _parentCodeEditor.NumerateStrings(GetNumerateParameters());
        }

        private void _numerateAllBtn_Click(object sender, EventArgs e)
        {
            NumerateParameters numParamsAll = GetNumerateParameters();
            numParamsAll.NumerateAll = true;
            _parentCodeEditor.NumerateStrings(numParamsAll);
        }

        /// <summary>
        /// Calls the base handling directly, skipping the override below.
        /// </summary>
        public bool ProcessDialogKeyInternal(Keys keyData) {
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Tab and Shift+Tab cycle focus with ChangeIndex, and Escape closes. Enter numbers the
        /// selection unless a text box has focus, in which case its KeyPress handler moves focus
        /// instead. Unhandled keys go to the base, but the method returns its own flag, not the
        /// base result.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            bool handled = false;
            switch (keyData) {
                case Keys.Tab:
                    this.Focus();
                    this.ChangeIndex(false);
                    handled = true;
                    break;
                case (Keys.Tab | Keys.Shift):
                    this.Focus();
                    this.ChangeIndex(true);
                    handled = true;
                    break;
                case Keys.Return:
                    if (_intervalNumTxtBox.Focused==true || _startNumTxtBox.Focused==true) {

                    } else {
                        handled = true;
                        this._parentCodeEditor.NumerateStrings(GetNumerateParameters());
                    }
                    break;
                case Keys.Escape:
                    handled = true;
                    Close();
                    break;
                default:
                    break;
            }
            if (!handled) {
                base.ProcessDialogKey(keyData);
            }
            return handled;
        }

        /// <summary>
        /// The ring runs start, interval, comments, blank lines, then back to start, and reverse
        /// walks it backwards. If none of the four inputs has focus, nothing moves.
        /// </summary>
        void ChangeIndex(bool reverse){
           if (this._startNumTxtBox.Focused) {
                if (reverse) {
                    _includeEmptyChBox.Focus();
                    _CatchFocusControl = _includeEmptyChBox;
                } else {
                    _intervalNumTxtBox.Focus();
                    _CatchFocusControl = _intervalNumTxtBox;
                }
            } else if (this._intervalNumTxtBox.Focused) {
                if (reverse) {
                    _startNumTxtBox.Focus();
                    _CatchFocusControl = _startNumTxtBox;
                } else {
                    _commentIncludeChBox.Focus();
                    _CatchFocusControl = _commentIncludeChBox;
                }
            } else if (this._commentIncludeChBox.Focused) {
                if (reverse) {
                    _intervalNumTxtBox.Focus();
                    _CatchFocusControl = _intervalNumTxtBox;
                } else {
                    _includeEmptyChBox.Focus();
                    _CatchFocusControl = _includeEmptyChBox;
                }
            } else if (this._includeEmptyChBox.Focused) {
                if (reverse) {
                    _commentIncludeChBox.Focus();
                    _CatchFocusControl = _commentIncludeChBox;
                } else {
                    _startNumTxtBox.Focus();
                    _CatchFocusControl = _startNumTxtBox;
                }
            }
        }

        /// <summary>
        /// Disposes the designer container, which also owns the error provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a two-column table with labels on the left and the number boxes in the
        /// 150-pixel right column. The two check boxes span both columns in rows 2 and 3.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._startNumLbl = new System.Windows.Forms.Label();
            this._startNumTxtBox = new System.Windows.Forms.TextBox();
            this._intervalNumTxtBox = new System.Windows.Forms.TextBox();
            this._intervalLbl = new System.Windows.Forms.Label();
            this._commentIncludeChBox = new System.Windows.Forms.CheckBox();
            this._includeEmptyChBox = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _startNumLbl
            // 
            this._startNumLbl.AutoSize = true;
            this._startNumLbl.Location = new System.Drawing.Point(3, 5);
            this._startNumLbl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this._startNumLbl.Name = "_startNumLbl";
            this._startNumLbl.Size = new System.Drawing.Size(102, 13);
            this._startNumLbl.TabIndex = 0;
            this._startNumLbl.Text = "Начальный номер:";
            // 
            // _startNumTxtBox
            // 
            this._startNumTxtBox.Location = new System.Drawing.Point(207, 3);
            this._startNumTxtBox.Name = "_startNumTxtBox";
            this._startNumTxtBox.Size = new System.Drawing.Size(100, 20);
            this._startNumTxtBox.TabIndex = 2;
            this._startNumTxtBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._startNumTxtBox_KeyPress);
            this._startNumTxtBox.Validating += new System.ComponentModel.CancelEventHandler(this._startNumTxtBox_Validating);
            // 
            // _intervalNumTxtBox
            // 
            this._intervalNumTxtBox.Location = new System.Drawing.Point(207, 35);
            this._intervalNumTxtBox.Name = "_intervalNumTxtBox";
            this._intervalNumTxtBox.Size = new System.Drawing.Size(100, 20);
            this._intervalNumTxtBox.TabIndex = 3;
            this._intervalNumTxtBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._intervalNumTxtBox_KeyPress);
            this._intervalNumTxtBox.Validating += new System.ComponentModel.CancelEventHandler(this._intervalNumTxtBox_Validating);
            // 
            // _intervalLbl
            // 
            this._intervalLbl.AutoSize = true;
            this._intervalLbl.Location = new System.Drawing.Point(3, 37);
            this._intervalLbl.Margin = new System.Windows.Forms.Padding(3, 5, 3, 0);
            this._intervalLbl.Name = "_intervalLbl";
            this._intervalLbl.Size = new System.Drawing.Size(117, 13);
            this._intervalLbl.TabIndex = 1;
            this._intervalLbl.Text = "Интервал нумерации:";
            // 
            // _commentIncludeChBox
            // 
            this._commentIncludeChBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._commentIncludeChBox.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._commentIncludeChBox, 2);
            this._commentIncludeChBox.Location = new System.Drawing.Point(3, 69);
            this._commentIncludeChBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this._commentIncludeChBox.Name = "_commentIncludeChBox";
            this._commentIncludeChBox.Size = new System.Drawing.Size(189, 24);
            this._commentIncludeChBox.TabIndex = 4;
            this._commentIncludeChBox.Text = "Учитывать строки коментариев";
            this._commentIncludeChBox.UseVisualStyleBackColor = true;
            // 
            // _includeEmptyChBox
            // 
            this._includeEmptyChBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._includeEmptyChBox.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._includeEmptyChBox, 2);
            this._includeEmptyChBox.Location = new System.Drawing.Point(3, 101);
            this._includeEmptyChBox.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this._includeEmptyChBox.Name = "_includeEmptyChBox";
            this._includeEmptyChBox.Size = new System.Drawing.Size(158, 25);
            this._includeEmptyChBox.TabIndex = 5;
            this._includeEmptyChBox.Text = "Учитывать пустые строки";
            this._includeEmptyChBox.UseVisualStyleBackColor = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.Controls.Add(this._includeEmptyChBox, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._startNumTxtBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._commentIncludeChBox, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._intervalLbl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._intervalNumTxtBox, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._startNumLbl, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(8, 8);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(354, 129);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // NumerateLinesDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "NumerateLinesDialog";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(370, 145);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Raised by Close before the dialog closes; the editor uses it to save the parameters and
        /// release the dialog.
        /// </summary>
        public event EventHandler ClosingInfoEvent;

        private IContainer components;

        private Label _startNumLbl;

        private TextBox _startNumTxtBox;

        private TextBox _intervalNumTxtBox;

        private Label _intervalLbl;

        private CheckBox _commentIncludeChBox;

        private CheckBox _includeEmptyChBox;

        private ErrorProvider _errorProvider;

        private TableLayoutPanel tableLayoutPanel1;
    }
}
