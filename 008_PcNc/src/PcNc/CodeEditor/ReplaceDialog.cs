/*
 * Lets the user enter a search text, a replacement text, three options and a direction, and passes
 * each find or replace request to the parent editor through FindMatch, Replace or ReplaceAll. The
 * dialog buttons, the Return key and main-panel button 2 all go through FindNext, which first
 * records both texts in the combo box histories. GetSearchParameters and SetSearchParameters copy
 * the whole state, histories included, into and out of a SearchParameters object. ProcessDialogKey
 * takes over Tab, Shift+Tab, Return and Escape, and ChangeIndex walks its own focus chain instead
 * of TabIndex. HideShowButtonsCollumn disables the four buttons when it hides their column, and
 * the text handler and the focus chain then read the cancel button's Enabled state as a sign of
 * whether that column is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using PcNc;
using EvvaVo;
using PcNcTerminalCommon;
namespace PcNc.CodeEditor
{
    /// <summary>
    /// Find-and-replace panel hosted inside the editor. It does not close itself; it raises
    /// ClosingInfoEvent and leaves hiding to the host. UpdatePanelsEvent fires on every change of
    /// the search text, so the host can refresh its terminal buttons.
    /// </summary>
    public class ReplaceDialog : PcNcTerminalCommon.BaseUserControl, IPreprocessDialogKeys
    
    {
        /// <summary>
        /// The editor that receives every find and replace call. It is set once in the constructor,
        /// and ShowInfoMsg also uses it to reopen the editor's find dialog.
        /// </summary>
        private NCEditorBase _parentCodeEditor;
        /// <summary>
        /// Raised only by Close. A cancel click, Escape, and Return on the focused cancel button
        /// all end up there.
        /// </summary>
        public event EventHandler ClosingInfoEvent;
        public event EventHandler UpdatePanelsEvent;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _whatFindlabel;
        private System.Windows.Forms.ComboBox _whatFindComboBox;
        private System.Windows.Forms.CheckBox _wholeWordCheckBox;
        private System.Windows.Forms.CheckBox _registerCheckBox;
        /// <summary>
        /// Both radio buttons sit in this group box, so checking one of them clears the other.
        /// </summary>
        private System.Windows.Forms.GroupBox _DirectionGroupBox;
        private System.Windows.Forms.RadioButton _downRadioButton;
        /// <summary>
        /// Its Checked state is the reverse flag read by GetSearchParameters. Down is the one
        /// checked in the designer, so a new dialog searches down.
        /// </summary>
        private System.Windows.Forms.RadioButton _upRadioButton;
        /// <summary>
        /// Starts disabled in the designer. The find-text handler enables it only while the cancel
        /// button is enabled.
        /// </summary>
        private System.Windows.Forms.Button _nextButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.CheckBox _specialCharactersCheckBox;
        /// <summary>
        /// A combo box that holds the history of replacement texts, newest first.
        /// </summary>
        private System.Windows.Forms.ComboBox _replaceTextBox;
        private System.Windows.Forms.Label _replaceLable;
        private System.Windows.Forms.Button _replaceButton;
        private System.Windows.Forms.Button _replaceAllButton;
        /// <summary>
        /// Has three columns and three rows. The button panel sits in column 2 and spans all three
        /// rows, and column 1 holds the direction group in the last row.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Label label1;
        /// <summary>
        /// Throws with the constructor's parameter name so the failure points at the missing
        /// editor.
        /// </summary>
        protected void CheckReferences()
        {
            if (_parentCodeEditor == null)
            {
                throw new ArgumentNullException("parentCodeEditor");
            }

        }

  
      /// <summary>
      /// A null editor is accepted here and only fails in CheckReferences at the first find or
      /// replace.
      /// </summary>
      public ReplaceDialog(NCEditorBase parentCodeEditor)
      {
            InitializeComponent();
            _parentCodeEditor = parentCodeEditor;
        }

      
        #region dialog stuff



        /// <summary>
        /// With a dialog, the editor's find dialog is reopened after the message box closes. With
        /// null, only the message is shown.
        /// </summary>
        internal static void ShowInfoMsg(string message, ReplaceDialog fd)
        {

            if (fd != null)
            {
                // The editor is read from the dialog before the message is shown, and
                // OpenFindDialog runs after Show returns. A dialog built with a null editor still
                // shows the message and then fails on that call.
                NCEditorBase editor_form = fd._parentCodeEditor;

                PCNCMessageBox.Show(message);
                editor_form.OpenFindDialog();
            }
            else
                PCNCMessageBox.Show(message);

        }

        #endregion
        


        #region methods

        public void HideShowButtonsCollumn(bool hide)
        {
            // Returns quietly if the layout is not built or has fewer than three columns.
            if (tableLayoutPanel1 == null)
                return;

            if (tableLayoutPanel1.ColumnStyles.Count < 3)
                return;

            // Column 2 holds the button panel, and 125 matches its width in the designer. Hiding
            // also disables all four buttons, so Return and the custom Tab order skip them.
            tableLayoutPanel1.ColumnStyles[2].Width = hide ? 0 : 125;

            // Showing enables all four buttons whatever the search text is. With an empty find
            // box, next, replace and replace-all stay enabled until the next TextChanged.
            _replaceAllButton.IsAccessible = !hide;
            _replaceAllButton.Enabled = !hide;
            _replaceButton.IsAccessible = !hide;
            _replaceButton.Enabled = !hide;
            _nextButton.IsAccessible = !hide;
            _nextButton.Enabled = !hide;
            _cancelButton.IsAccessible = !hide;
            _cancelButton.Enabled = !hide;

        }

        public void OnMainPanelButtonClicked(IPCNCButton button)
        {
            try
            {
                // Button index 2 runs a plain find. Other indexes are
                // ignored here. Exceptions are logged and shown so they do not reach the panel
                // host.
                if (button.Index == 2)
                    FindNext(0);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                // The dialog is passed as owner, so the message box is modal to it.
                MessageBox.Show(this, "Problem! Exception: " + e.Message, "Problem!");

            }

        }

        public void UpdatePanels(IPCNCPanel mainPanel, IPCNCPanel sidePanel)
        {
            // Index 2 is the button handled in OnMainPanelButtonClicked. The main panel must have
            // at least three buttons, or this throws.
            mainPanel.Buttons[1].ButtonText = "Выход";
            // Only index 2 is acted on in OnMainPanelButtonClicked. Index 1 gets a label here, but
            // this class ignores clicks on it.
            mainPanel.Buttons[2].ButtonText = "Найти";
            
        }

        #endregion

        #region Events

        private void _cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only notifies subscribers. Nothing is hidden or disposed here, and with no subscriber
        /// the panel stays as it is.
        /// </summary>
        public void Close()
        {

            // The null check matters because invoking an event field with no subscribers would
            // throw NullReferenceException.
            if (ClosingInfoEvent != null)
                ClosingInfoEvent.Invoke(this, new EventArgs());

        }

        /// <summary>
        /// The three dialog buttons map to FindNext codes 0, 1 and 2. Return on a focused replace
        /// or replace-all button uses the same codes in ProcessDialogKey.
        /// </summary>
        private void _nextButton_Click(object sender, EventArgs e)
        {
            FindNext(0);
        }

        private void _replaceButton_Click(object sender, EventArgs e)
        {
            FindNext(1);
        }

        private void _replaceAllButton_Click(object sender, EventArgs e)
        {
            FindNext(2);
        }

        /// <summary>
        /// stat selects the action: 0 finds, 1 replaces one match, 2 replaces all. Any other value
        /// only updates the history. With empty search text it returns before touching the history
        /// or the editor. Replace-all always passes true and ignores the direction.
        /// </summary>
        public void FindNext(int stat)
        {
            if (String.IsNullOrEmpty(_whatFindComboBox.Text))
                return;

            string with = _replaceTextBox.Text;
            string what = _whatFindComboBox.Text;
            // New texts go to the top of each history list. A text already in the list is not
            // moved, and the list has no size limit.
            if (!_whatFindComboBox.Items.Contains(what))
                _whatFindComboBox.Items.Insert(0, what);
            // An empty replacement text is recorded too, so the replace history can hold an empty
            // entry. Example: replacing with nothing twice leaves one empty item at the top.
            if (!_replaceTextBox.Items.Contains(with))
                _replaceTextBox.Items.Insert(0, with);

    
            // This check comes after the history update, so a missing editor still leaves the new
            // entries in the lists before it throws.
            CheckReferences();

            // Each case that uses GetSearchParameters rebuilds it from the controls, so a
            // direction change made since the last call takes effect at once.
            switch (stat)
            {
                case 0:
                    // GetSearchParameters builds a full object with both histories copied, but
                    // only its Reverse value is passed on from here, together with a fixed false.
                    _parentCodeEditor.FindMatch(GetSearchParameters().Reverse, false);
                    break;

                case 1:
                    _parentCodeEditor.Replace(GetSearchParameters().Reverse);
                    break;

                case 2:
                    _parentCodeEditor.ReplaceAll(true);

                    break;

            }

        }
  
        private void _whatFindComboBox_TextChanged(object sender, EventArgs e)
        {
            // Any non-empty text counts, whitespace included. This matches the IsNullOrEmpty test
            // at the start of FindNext.
            bool use_text1 = !_whatFindComboBox.Text.Equals(string.Empty);

            // The cancel button is disabled only while the button column is hidden, so its state
            // decides whether the next button may come back. The replace and replace-all buttons
            // follow the search text either way.
            if (_cancelButton.Enabled)
                _nextButton.Enabled = use_text1;
            _replaceButton.Enabled = use_text1;
            _replaceAllButton.Enabled = use_text1;

            if (UpdatePanelsEvent != null)
                UpdatePanelsEvent.Invoke(this, new EventArgs());        
        }

        /// <summary>
        /// Changes to the replacement text trigger nothing. The button states depend only on the
        /// find text.
        /// </summary>
        private void _replaceTextBox_TextChanged(object sender, EventArgs e)
        {

        }


        #endregion

        #region accessors


        /// <summary>
        /// Setting a value that differs from the current text raises the find box's TextChanged.
        /// Button states and UpdatePanelsEvent then update as if the text had been typed.
        /// </summary>
        public string WhatFindStr
        {
            get { return _whatFindComboBox.Text; }
            set { _whatFindComboBox.Text = value; }
        }
        /// <summary>
        /// Write-only. True selects up, false selects down.
        /// </summary>
        public bool Reverse
        {
            set
            {

                if (value)
                    _upRadioButton.Checked = true;
                else
                    _downRadioButton.Checked = true;
            }
        }

        #endregion

        #region caching

        public SearchParameters GetSearchParameters()
        {
            SearchParameters sp = new SearchParameters();
            sp.ReplaceWith = _replaceTextBox.Text;
            sp.WhatFind = _whatFindComboBox.Text;
            // Reverse is read from the up button alone. Down is taken to be its opposite.
            sp.Reverse = _upRadioButton.Checked;
            sp.WholeWord = _wholeWordCheckBox.Checked;
            // The case-sensitivity flag comes from _registerCheckBox.
            sp.CaseSensative = _registerCheckBox.Checked;
            sp.SpecialCharachters = _specialCharactersCheckBox.Checked;
            // The history is copied into new arrays, so items added to the combo boxes later do
            // not change the returned arrays.
            object[] items=new object[_whatFindComboBox.Items.Count];
            // FindNext inserts new texts at index 0, so the copied array is newest first. Example:
            // searching G01 and then G02 gives find items G02, G01.
            _whatFindComboBox.Items.CopyTo(items, 0);
            sp.SetFindItems(items);
            items = new object[_replaceTextBox.Items.Count];
            _replaceTextBox.Items.CopyTo(items, 0);
            sp.SetReplaceItems(items);
            return sp;
        }
        /// <summary>
        /// Setting the find text raises TextChanged. That updates the button states and fires
        /// UpdatePanelsEvent before the history lists are replaced.
        /// </summary>
        public void SetSearchParameters(SearchParameters param)
        {
            // The replacement text is set before the find text. When the find text's TextChanged
            // fires, the replace box already holds the new value, but both history lists are still
            // the old ones.
            _replaceTextBox.Text = param.ReplaceWith;
            _whatFindComboBox.Text = param.WhatFind;
            // Only the up button is written. Setting it to false leaves down as it was, unlike the
            // Reverse setter, which always checks one button.
            _upRadioButton.Checked = param.Reverse;
            _wholeWordCheckBox.Checked = param.WholeWord;
            _registerCheckBox.Checked = param.CaseSensative;
            _specialCharactersCheckBox.Checked = param.SpecialCharachters;
            _whatFindComboBox.Items.Clear();
            // The stored order is taken as given, so a history saved by GetSearchParameters comes
            // back newest first.
            _whatFindComboBox.Items.AddRange(param.GetFindItems());
            _replaceTextBox.Items.Clear();
            _replaceTextBox.Items.AddRange(param.GetReplaceItems());
        }

        #endregion
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {

            // These four color properties are inherited from the base control. The children below
            // receive the whole settings object, not these copied values.
            ControlBackColor = interfaceSettings.ControlBackColor;
            ControlForeColor = interfaceSettings.ControlForeColor;
            HeaderBackColor = interfaceSettings.HeaderBackColor;
            HeaderForeColor = interfaceSettings.HeaderForeColor;
            // Every child control must implement ITerminalUIControl, or the cast throws.
            foreach (ICommonControl _commonControl in _ChildControls)
            {
                ((ITerminalUIControl)_commonControl).UpdateInterfaceSettings(interfaceSettings);
            }
            // Scales the dialog font to 70% of the host font, e.g. 20 pt becomes 14 pt. The family
            // and style stay the same.
            ControlFont = new Font(interfaceSettings.ControlFont.FontFamily, (float)(interfaceSettings.ControlFont.Size * 0.7), interfaceSettings.ControlFont.Style);


        }

        #region IPreprocessDialogKeys implementation
 
        /// <summary>
        /// Always reports success.
        /// </summary>
        public bool SetFocusToFirstControl()
        {
            _whatFindComboBox.Focus();
            return true;
        }

        /// <summary>
        /// The same control that SetFocusToFirstControl focuses and that forward Tab from cancel
        /// returns to.
        /// </summary>
        public Control GetFocusingFirstControl()
        {
            return _whatFindComboBox;
        }
        /// <summary>
        /// Toggles the option whose checkbox has focus and returns true. The change argument is
        /// read only in the direction branch.
        /// </summary>
        public bool Change_Flag(bool change)
        {
            if (ActiveControl == null)
                return false;

            if (ActiveControl.Equals(_wholeWordCheckBox))
            {
                _wholeWordCheckBox.Checked = !_wholeWordCheckBox.Checked;
                return true;
            }
            if (ActiveControl.Equals(_registerCheckBox))
            {
                _registerCheckBox.Checked = !_registerCheckBox.Checked;
                return true;
            }
            if (ActiveControl.Equals(_specialCharactersCheckBox))
            {
                _specialCharactersCheckBox.Checked = !_specialCharactersCheckBox.Checked;
                return true;
            }
            // This also flips the direction when change is true, whatever control has focus. It
            // still returns false, so only checkbox toggles report true. A null ActiveControl
            // returns false before any flip, even with change set.
            if ((ActiveControl.Equals(_downRadioButton) || ActiveControl.Equals(_upRadioButton)) || change)
            {
                // Setting down to the old up value first lets the radio group uncheck up. Example:
                // up checked, then down becomes true and up becomes false.
                bool up = _upRadioButton.Checked;
                _downRadioButton.Checked = up;
                _upRadioButton.Checked = !up;
            }
       

            return false;
        }
        /// <summary>
        /// Public entry to the protected ProcessDialogKey below, with the same handling and the
        /// same return value.
        /// </summary>
        public bool ProcessDialogKeyInternal(Keys keyData)
        {
            return ProcessDialogKey(keyData);
        }
        /// <summary>
        /// Tab order is set here rather than by TabIndex. Forward order: find text, replace text,
        /// whole word, case, special characters, up, down, then next. After down, focus goes to
        /// cancel if next is disabled, and to the find text if both are disabled. Then replace,
        /// replace all, cancel, and back to the find text. Shift+Tab walks the same chain
        /// backwards. If none of these controls has focus, nothing happens.
        /// </summary>
        private void ChangeIndex(bool reverse)
        {
            // Holds the direction saved before a radio button takes focus, so it can be written
            // back afterwards.
            bool up=false;

            if (_whatFindComboBox.Focused)
            {
                // Going backwards from the find text jumps to cancel while the button column is
                // shown. Otherwise it lands on the down radio button and keeps the direction
                // unchanged.
                if (reverse)
                {
                    if (_cancelButton.Enabled)
                    {
                       _cancelButton.Focus();
                       return;
                    }
                    up = _upRadioButton.Checked;
                    _downRadioButton.Focus();
                    _upRadioButton.Checked = up;
                    _downRadioButton.Checked = !up;
                    return;

                }
                else
                {
                    _replaceTextBox.Focus();
                    return;
                }
              
            }
            else
                if (_replaceTextBox.Focused)
                {
                    if (reverse)
                    {
                        _whatFindComboBox.Focus();
                        return;
                    }
                    else
                    {
                        _wholeWordCheckBox.Focus();
                        return;
                    }
                }
                else
                    if (_wholeWordCheckBox.Focused)
                    {
                        if (reverse)
                        {
                            _replaceTextBox.Focus();
                            return;
                        }
                        else
                        {
                            _registerCheckBox.Focus();
                            return;
                        }
                    }
                    else
                        if (_registerCheckBox.Focused)
                        {
                            if (reverse)
                            {
                                _wholeWordCheckBox.Focus();
                                return;
                            }
                            else
                            {
                                _specialCharactersCheckBox.Focus();
                                return;
                            }
                        }
                        else
                            if (_specialCharactersCheckBox.Focused)
                            {
                                if (reverse)
                                {
                                    _registerCheckBox.Focus();
                                    return;
                                }
                                else
                                {
                                    // Calling Focus() on a radio button can check it, so the
                                    // current direction is saved first and restored afterwards.
                                    // Moving focus across the direction group then never changes
                                    // the search direction.
                                    up = _upRadioButton.Checked;
                                    _upRadioButton.Focus();
                                    _upRadioButton.Checked = up;
                                    _downRadioButton.Checked = !up;
                                    return;
                                }
                            }
                            else
                                if (_upRadioButton.Focused)
                                {
                                    if (reverse)
                                    {
                                        _specialCharactersCheckBox.Focus();
                                        return;
                                    }
                                    else
                                    {
                                        up = _upRadioButton.Checked;
                                        _downRadioButton.Focus();
                                        _upRadioButton.Checked = up;
                                        _downRadioButton.Checked = !up;
                                        return;
                                    }
                                }
                                else
                                    if (_downRadioButton.Focused)
                                    {
                                        if (reverse)
                                        {
                                            // Here the saved value is down's state, so the restore
                                            // writes down first. Example: with down checked, up is
                                            // true, down is set true and the up button false, so
                                            // the direction stays down.
                                            up = _downRadioButton.Checked;
                                            _upRadioButton.Focus();
                                            _downRadioButton.Checked = up;
                                            _upRadioButton.Checked = !up;
                                            return;
                                        }
                                        else
                                        {
                                            // Next is disabled while the find text is empty or the
                                            // button column is hidden. Cancel is disabled only
                                            // while the column is hidden, so the find text is the
                                            // last stop.
                                            if (_nextButton.Enabled)
                                            {
                                                _nextButton.Focus();
                                                return;
                                            }
                                            else
                                                if (_cancelButton.Enabled)
                                                {
                                                    _cancelButton.Focus();
                                                    return;
                                                }
                                            _whatFindComboBox.Focus();
                                            return;
                                        }
                                    }
                                    else
                                        if (_nextButton.Focused)
                                        {
                                            if (reverse)
                                            {
                                                up= _upRadioButton.Checked;
                                                _downRadioButton.Focus();
                                                _upRadioButton.Checked = up;
                                                _downRadioButton.Checked = !up;
                                                return;
                                            }
                                            else
                                            {
                                                _replaceButton.Focus();
                                                return;
                                            }
                                        }
                                        else
                                            if (_replaceButton.Focused)
                                            {
                                                if (reverse)
                                                {
                                                    _nextButton.Focus();
                                                    return;
                                                }
                                                else
                                                {
                                                    _replaceAllButton.Focus();
                                                    return;
                                                }
                                            }
                                            else
                                                if (_replaceAllButton.Focused)
                                                {
                                                    if (reverse)
                                                    {
                                                        _replaceButton.Focus();
                                                        return;
                                                    }
                                                    else
                                                    {
                                                        _cancelButton.Focus();
                                                        return;
                                                    }
                                                }
                                                else
                                                    if (_cancelButton.Focused)
                                                    {
                                                        if (reverse)
                                                        {
                                                            // Replace-all is disabled when the find text is
                                                            // empty or the column is hidden. Backward Tab from
                                                            // cancel then skips next and replace and lands on
                                                            // down, with the direction kept.
                                                            if (_replaceAllButton.Enabled)
                                                            {
                                                                _replaceAllButton.Focus();
                                                                return;
                                                            }
                                                            else
                                                            {
                                                                up = _upRadioButton.Checked;
                                                                _downRadioButton.Focus();
                                                                _upRadioButton.Checked = up;
                                                                _downRadioButton.Checked = !up;
                                                                return;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            _whatFindComboBox.Focus();
                                                            return;
                                                        }
                                                    }

        }
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Keys handled here return true, and WinForms then counts them as consumed. This stops
            // Tab from also moving focus by TabIndex.
            bool success = false;

            // Only exact key values match, so Ctrl+Tab or Alt with these keys falls through to the
            // base handler.
            if (keyData == Keys.Tab)
            {
                ChangeIndex(false);
                success = true;
            }
            if (keyData == (Keys.Shift | Keys.Tab))
            {
                ChangeIndex(true);
                success = true;
            }
            // Return is always reported as handled. Unless one of the replace, replace-all or
            // cancel buttons has focus, it runs a find whenever the next button is enabled, even
            // while typing in a combo box.
            if (keyData == Keys.Return)
            {
                success = true;
                // Focused buttons are checked before next's Enabled state. Without that order,
                // Return on the cancel button would run a find instead of closing.
                if (_replaceButton.Focused)
                {
                    FindNext(1);
                }
                else
                    if (_replaceAllButton.Focused)
                    {
                        FindNext(2);
                    }
                    else
                        if (_cancelButton.Focused)
                        {
                            Close();
                        }
                        else
                            if (_nextButton.Enabled)
                            {
                                FindNext(0);
                            }

            }
            // Escape counts as handled even with no ClosingInfoEvent subscriber. Then it only
            // raises nothing and the panel stays shown.
            if (keyData == Keys.Escape)
            {
                success = true;
                Close();
            }
            // Other keys go to the base handler, but this method still returns false for them.
            if (!success)
                base.ProcessDialogKey(keyData);

            return success;
        }
        #endregion

        private void ReplaceDialog_Load(object sender, EventArgs e)
        {

         }

        /// <summary>
        /// Focused checkboxes and radio buttons turn light gray. The Leave handlers restore
        /// WhiteSmoke, the panel's designer background.
        /// </summary>
        private void _wholeWordCheckBox_Enter(object sender, EventArgs e)
        {
            _wholeWordCheckBox.BackColor = Color.LightGray;
        }

        private void _registerCheckBox_Enter(object sender, EventArgs e)
        {
            _registerCheckBox.BackColor = Color.LightGray;
        }

        private void _specialCharactersCheckBox_Enter(object sender, EventArgs e)
        {
            _specialCharactersCheckBox.BackColor = Color.LightGray;
        }

        private void _upRadioButton_Enter(object sender, EventArgs e)
        {
            _upRadioButton.BackColor =Color.LightGray;
        }

        private void _downRadioButton_Enter(object sender, EventArgs e)
        {
            _downRadioButton.BackColor = Color.LightGray;
        }

        private void _wholeWordCheckBox_Leave(object sender, EventArgs e)
        {
            _wholeWordCheckBox.BackColor =Color.WhiteSmoke;
        }

        private void _registerCheckBox_Leave(object sender, EventArgs e)
        {
            _registerCheckBox.BackColor =Color.WhiteSmoke;
        }

        private void _specialCharactersCheckBox_Leave(object sender, EventArgs e)
        {
            _specialCharactersCheckBox.BackColor =Color.WhiteSmoke;
        }

        private void _upRadioButton_Leave(object sender, EventArgs e)
        {
            _upRadioButton.BackColor =Color.WhiteSmoke;
        }

        private void _downRadioButton_Leave(object sender, EventArgs e)
        {
            _downRadioButton.BackColor =Color.WhiteSmoke;
        }

        /// <summary>
        /// InitializeComponent never assigns components, so it stays null and only the base
        /// disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

      
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._whatFindlabel = new System.Windows.Forms.Label();
            this._whatFindComboBox = new System.Windows.Forms.ComboBox();
            this._wholeWordCheckBox = new System.Windows.Forms.CheckBox();
            this._registerCheckBox = new System.Windows.Forms.CheckBox();
            this._DirectionGroupBox = new System.Windows.Forms.GroupBox();
            this._downRadioButton = new System.Windows.Forms.RadioButton();
            this._upRadioButton = new System.Windows.Forms.RadioButton();
            this._nextButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._specialCharactersCheckBox = new System.Windows.Forms.CheckBox();
            this._replaceTextBox = new System.Windows.Forms.ComboBox();
            this._replaceLable = new System.Windows.Forms.Label();
            this._replaceButton = new System.Windows.Forms.Button();
            this._replaceAllButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this._DirectionGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // _whatFindlabel
            // 
            this._whatFindlabel.AutoSize = true;
            this._whatFindlabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._whatFindlabel.Location = new System.Drawing.Point(3, 0);
            this._whatFindlabel.Name = "_whatFindlabel";
            this._whatFindlabel.Size = new System.Drawing.Size(41, 13);
            this._whatFindlabel.TabIndex = 20;
            this._whatFindlabel.Text = "Найти:";
            // 
            // _whatFindComboBox
            // 
            this._whatFindComboBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._whatFindComboBox.FormattingEnabled = true;
            this._whatFindComboBox.Location = new System.Drawing.Point(3, 13);
            this._whatFindComboBox.Name = "_whatFindComboBox";
            this._whatFindComboBox.Size = new System.Drawing.Size(311, 21);
            this._whatFindComboBox.TabIndex = 0;
            this._whatFindComboBox.TextChanged += new System.EventHandler(this._whatFindComboBox_TextChanged);
            // 
            // _wholeWordCheckBox
            // 
            this._wholeWordCheckBox.AutoSize = true;
            this._wholeWordCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._wholeWordCheckBox.Location = new System.Drawing.Point(3, 0);
            this._wholeWordCheckBox.Name = "_wholeWordCheckBox";
            this._wholeWordCheckBox.Size = new System.Drawing.Size(191, 17);
            this._wholeWordCheckBox.TabIndex = 2;
            this._wholeWordCheckBox.Text = "Искать слово целиком";
            this._wholeWordCheckBox.UseVisualStyleBackColor = true;
            this._wholeWordCheckBox.Enter += new System.EventHandler(this._wholeWordCheckBox_Enter);
            this._wholeWordCheckBox.Leave += new System.EventHandler(this._wholeWordCheckBox_Leave);
            // 
            // _registerCheckBox
            // 
            this._registerCheckBox.AutoSize = true;
            this._registerCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._registerCheckBox.Location = new System.Drawing.Point(3, 17);
            this._registerCheckBox.Name = "_registerCheckBox";
            this._registerCheckBox.Size = new System.Drawing.Size(191, 17);
            this._registerCheckBox.TabIndex = 3;
            this._registerCheckBox.Text = "Учитывать регистр";
            this._registerCheckBox.UseVisualStyleBackColor = true;
            this._registerCheckBox.Enter += new System.EventHandler(this._registerCheckBox_Enter);
            this._registerCheckBox.Leave += new System.EventHandler(this._registerCheckBox_Leave);
            // 
            // _DirectionGroupBox
            // 
            this._DirectionGroupBox.Controls.Add(this._downRadioButton);
            this._DirectionGroupBox.Controls.Add(this._upRadioButton);
            this._DirectionGroupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._DirectionGroupBox.Location = new System.Drawing.Point(197, 90);
            this._DirectionGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this._DirectionGroupBox.Name = "_DirectionGroupBox";
            this._DirectionGroupBox.Size = new System.Drawing.Size(120, 68);
            this._DirectionGroupBox.TabIndex = 5;
            this._DirectionGroupBox.TabStop = false;
            this._DirectionGroupBox.Text = "Направление";
            // 
            // _downRadioButton
            // 
            this._downRadioButton.AutoSize = true;
            this._downRadioButton.Checked = true;
            this._downRadioButton.Location = new System.Drawing.Point(6, 41);
            this._downRadioButton.Name = "_downRadioButton";
            this._downRadioButton.Size = new System.Drawing.Size(50, 17);
            this._downRadioButton.TabIndex = 7;
            this._downRadioButton.TabStop = true;
            this._downRadioButton.Text = "Вниз";
            this._downRadioButton.UseVisualStyleBackColor = true;
            this._downRadioButton.Enter += new System.EventHandler(this._downRadioButton_Enter);
            this._downRadioButton.Leave += new System.EventHandler(this._downRadioButton_Leave);
            // 
            // _upRadioButton
            // 
            this._upRadioButton.AutoSize = true;
            this._upRadioButton.Location = new System.Drawing.Point(6, 19);
            this._upRadioButton.Name = "_upRadioButton";
            this._upRadioButton.Size = new System.Drawing.Size(55, 17);
            this._upRadioButton.TabIndex = 6;
            this._upRadioButton.TabStop = true;
            this._upRadioButton.Text = "Вверх";
            this._upRadioButton.UseVisualStyleBackColor = true;
            this._upRadioButton.Enter += new System.EventHandler(this._upRadioButton_Enter);
            this._upRadioButton.Leave += new System.EventHandler(this._upRadioButton_Leave);
            // 
            // _nextButton
            // 
            this._nextButton.Dock = System.Windows.Forms.DockStyle.Top;
            this._nextButton.Enabled = false;
            this._nextButton.Location = new System.Drawing.Point(2, 13);
            this._nextButton.Name = "_nextButton";
            this._nextButton.Size = new System.Drawing.Size(120, 25);
            this._nextButton.TabIndex = 8;
            this._nextButton.Text = "Далее";
            this._nextButton.UseVisualStyleBackColor = true;
            this._nextButton.Click += new System.EventHandler(this._nextButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._cancelButton.Location = new System.Drawing.Point(2, 142);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(120, 25);
            this._cancelButton.TabIndex = 11;
            this._cancelButton.Text = "Отмена";
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _specialCharactersCheckBox
            // 
            this._specialCharactersCheckBox.AutoSize = true;
            this._specialCharactersCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._specialCharactersCheckBox.Location = new System.Drawing.Point(3, 34);
            this._specialCharactersCheckBox.Name = "_specialCharactersCheckBox";
            this._specialCharactersCheckBox.Size = new System.Drawing.Size(191, 17);
            this._specialCharactersCheckBox.TabIndex = 4;
            this._specialCharactersCheckBox.Text = "Специальные символы";
            this._specialCharactersCheckBox.UseVisualStyleBackColor = true;
            this._specialCharactersCheckBox.Enter += new System.EventHandler(this._specialCharactersCheckBox_Enter);
            this._specialCharactersCheckBox.Leave += new System.EventHandler(this._specialCharactersCheckBox_Leave);
            // 
            // _replaceTextBox
            // 
            this._replaceTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this._replaceTextBox.FormattingEnabled = true;
            this._replaceTextBox.Location = new System.Drawing.Point(3, 13);
            this._replaceTextBox.Name = "_replaceTextBox";
            this._replaceTextBox.Size = new System.Drawing.Size(311, 21);
            this._replaceTextBox.TabIndex = 1;
            this._replaceTextBox.TextChanged += new System.EventHandler(this._replaceTextBox_TextChanged);
            // 
            // _replaceLable
            // 
            this._replaceLable.AutoSize = true;
            this._replaceLable.Dock = System.Windows.Forms.DockStyle.Top;
            this._replaceLable.Location = new System.Drawing.Point(3, 0);
            this._replaceLable.Name = "_replaceLable";
            this._replaceLable.Size = new System.Drawing.Size(75, 13);
            this._replaceLable.TabIndex = 21;
            this._replaceLable.Text = "Заменить на:";
            // 
            // _replaceButton
            // 
            this._replaceButton.Dock = System.Windows.Forms.DockStyle.Top;
            this._replaceButton.Enabled = false;
            this._replaceButton.Location = new System.Drawing.Point(2, 38);
            this._replaceButton.Name = "_replaceButton";
            this._replaceButton.Size = new System.Drawing.Size(120, 25);
            this._replaceButton.TabIndex = 9;
            this._replaceButton.Text = "Заменить";
            this._replaceButton.UseVisualStyleBackColor = true;
            this._replaceButton.Click += new System.EventHandler(this._replaceButton_Click);
            // 
            // _replaceAllButton
            // 
            this._replaceAllButton.Dock = System.Windows.Forms.DockStyle.Top;
            this._replaceAllButton.Enabled = false;
            this._replaceAllButton.Location = new System.Drawing.Point(2, 63);
            this._replaceAllButton.Name = "_replaceAllButton";
            this._replaceAllButton.Size = new System.Drawing.Size(120, 25);
            this._replaceAllButton.TabIndex = 10;
            this._replaceAllButton.Text = "Заменить все";
            this._replaceAllButton.UseVisualStyleBackColor = true;
            this._replaceAllButton.Click += new System.EventHandler(this._replaceAllButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._DirectionGroupBox, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel4, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(442, 170);
            this.tableLayoutPanel1.TabIndex = 22;
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 2);
            this.panel1.Controls.Add(this._whatFindComboBox);
            this.panel1.Controls.Add(this._whatFindlabel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panel1.Size = new System.Drawing.Size(317, 45);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel2, 2);
            this.panel2.Controls.Add(this._replaceTextBox);
            this.panel2.Controls.Add(this._replaceLable);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 45);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panel2.Size = new System.Drawing.Size(317, 45);
            this.panel2.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this._specialCharactersCheckBox);
            this.panel3.Controls.Add(this._registerCheckBox);
            this.panel3.Controls.Add(this._wholeWordCheckBox);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 90);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.panel3.Size = new System.Drawing.Size(197, 80);
            this.panel3.TabIndex = 6;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this._replaceAllButton);
            this.panel4.Controls.Add(this._replaceButton);
            this.panel4.Controls.Add(this._nextButton);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Controls.Add(this._cancelButton);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(317, 0);
            this.panel4.Margin = new System.Windows.Forms.Padding(0);
            this.panel4.Name = "panel4";
            this.panel4.Padding = new System.Windows.Forms.Padding(2, 0, 3, 3);
            this.tableLayoutPanel1.SetRowSpan(this.panel4, 3);
            this.panel4.Size = new System.Drawing.Size(125, 170);
            this.panel4.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 12;
            // 
            // ReplaceDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ControlBackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ReplaceDialog";
            this.Size = new System.Drawing.Size(442, 170);
            this.Load += new System.EventHandler(this.ReplaceDialog_Load);
            this._DirectionGroupBox.ResumeLayout(false);
            this._DirectionGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
