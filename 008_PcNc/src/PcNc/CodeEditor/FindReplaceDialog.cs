/*
 * Hosts the find, replace and go-to child controls for the code editor on three tab pages of one
 * dialog, and routes the terminal's F-panel and S-panel buttons to whichever page is active. The
 * constructor places each child on its page, subscribes to the children's closing and update
 * events, and arms a one-shot timer that moves focus to the active page once the dialog has
 * loaded. _activePanel follows the selected tab index and decides button routing, panel labels and
 * which child supplies search parameters. Moving between the find and replace tabs copies the
 * search text across. HideReplace can remove the replace page, after which index 1 holds go-to, so
 * several methods check IsReplacePresent to pick the right child.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PcNcTerminalCommon;
using EvvaVo;

namespace PcNc.CodeEditor
{
    public class FindReplaceDialog : BaseUserDialogScreen
    {
        /// <summary>
        /// Editor that all three children act on; it is also told which tab is active, and it
        /// reopens the find dialog after a message.
        /// </summary>
        private NCEditorBase _parentCodeEditor;

        private FindDialog _findPageControl;
        private ReplaceDialog _replacePageControl;
        private GoToDialogBox _gotoPageControl;

        /// <summary>
        /// Mirrors the tab control's SelectedIndex, set in the SelectedIndexChanged handler: 0 is
        /// find, 1 is replace (or go-to once the replace tab is removed), 2 is go-to.
        /// </summary>
        private int _activePanel = 0;

        private System.ComponentModel.IContainer components;
        private TabControl _tabControl;
        private TabPage _tabPageFind;
        private TabPage _tabPageReplace;
        private TabPage _tabPageGoto;

        /// <summary>
        /// Raised by Close before the base close runs, so subscribers are notified while the dialog
        /// still exists.
        /// </summary>
        public event EventHandler ClosingInfoEvent;

        /// <summary>
        /// One-shot timer: OnLoad starts it, and its tick sets focus and stops it, so focus moves
        /// about 100 ms after loading instead of during it.
        /// </summary>
        private Timer _activationTimer = new Timer();

        public FindReplaceDialog(NCEditorBase parentCodeEditor)
        {
            _CustomTabHandler = false;
            InitializeComponent();

            this.StandartLastButton = false;

            // Each child fills its tab page and hides its own button column, because its commands
            // come through this dialog's panels instead. Layout is suspended while the child is
            // added.
            _findPageControl = new FindDialog(parentCodeEditor);
            _findPageControl.Dock = DockStyle.Fill;
            _findPageControl.HideShowButtonsCollumn(true);
            _tabPageFind.SuspendLayout();
            _tabPageFind.Controls.Add(_findPageControl);
            _tabPageFind.ResumeLayout(false);
            // A child that closes closes the whole dialog, and a child's update request relabels
            // the panel buttons.
            _findPageControl.ClosingInfoEvent += new EventHandler(childClosingInfoEvent);
            _findPageControl.UpdatePanelsEvent += new EventHandler(childUpdatePanelsEvent);

            _replacePageControl = new ReplaceDialog(parentCodeEditor);
            _replacePageControl.Dock = DockStyle.Fill;
            _replacePageControl.HideShowButtonsCollumn(true);
            _tabPageReplace.SuspendLayout();
            _tabPageReplace.Controls.Add(_replacePageControl);
            _tabPageReplace.ResumeLayout(false);
            _replacePageControl.ClosingInfoEvent += new EventHandler(childClosingInfoEvent);
            _replacePageControl.UpdatePanelsEvent += new EventHandler(childUpdatePanelsEvent);

            _gotoPageControl = new GoToDialogBox(parentCodeEditor);
            _gotoPageControl.Dock = DockStyle.Fill;
            _gotoPageControl.HideShowButtonsCollumn(true);
            _tabPageGoto.SuspendLayout();
            _tabPageGoto.Controls.Add(_gotoPageControl);
            _tabPageGoto.ResumeLayout(false);
            // Go-to subscribes only to closing, so only find and replace trigger a panel refresh.
            _gotoPageControl.ClosingInfoEvent += new EventHandler(childClosingInfoEvent);

            // Registering the children here lets UpdateInterfaceSettings pass the settings on to
            // each of them.
            _ChildControls.Add(_findPageControl);
            _ChildControls.Add(_replacePageControl);
            _ChildControls.Add(_gotoPageControl);

            this._parentCodeEditor = parentCodeEditor;

            _activationTimer.Interval = 100;
            _activationTimer.Tick += new EventHandler(_activationTimer_Tick);
        }

        /// <summary>
        /// Focus is set first and then the timer is stopped, so each Start produces exactly one
        /// focus change.
        /// </summary>
        private void _activationTimer_Tick(object sender, EventArgs e)
        {
            SetFocuseOnActiveTab();
            _activationTimer.Stop();
        }

        private void childUpdatePanelsEvent(object sender, EventArgs e)
        {
            UpdatePanels();
        }

        private void childClosingInfoEvent(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Guards against a dialog built without an editor.
        /// </summary>
        protected void CheckReferences()
        {
            if (this._parentCodeEditor == null) throw new ArgumentNullException("parentCodeEditor");
        }

        /// <summary>
        /// With a dialog, the editor is made read-only while the message box is up. The dialog is
        /// closed first if it is the active screen, so the box does not sit behind it. Afterwards
        /// the editor becomes writable again and the find dialog is reopened. Without a dialog the
        /// message is only shown.
        /// </summary>
        internal static void ShowInfoMsg(string message, FindReplaceDialog fd)
        {
            if (fd != default(FindReplaceDialog))
            {
                bool isFindDialogActive = fd._ScreenManager.ActiveScreen == fd as ITerminalUIControl;
                var codeEditor = fd._parentCodeEditor;
                codeEditor.SetReadOnly(true);
                if (isFindDialogActive) fd.Close();
                PCNCMessageBox.Show(message);
                codeEditor.SetReadOnly(false);
                codeEditor.OpenFindDialog();
            }
            else
            {
                PCNCMessageBox.Show(message);
            }
        }
        

        /// <summary>
        /// True while the replace child's page is still in the tab control, false after
        /// HideReplace. If the check throws, the exception is logged and false is returned.
        /// </summary>
        private bool IsReplacePresent
        {
            get
            {
                try
                {
                    return _tabControl.TabPages.Contains(_replacePageControl.Parent as TabPage);
                    
                }
                catch(Exception ex)
                {
                    Logger.LogException(ex);
                }
                return false;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _activationTimer.Start();
        }

        /// <summary>
        /// Sends an S-panel button to the active page's child. Button 0 calls Change_Flag and
        /// focuses the child, and 6 and 7 feed Enter or Tab into the child as if typed. Buttons 2
        /// to 4 search or replace, and 5 runs go-to.
        /// </summary>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            if (_activePanel == 0)
            {
                switch (button.Index)
                {
                    case 2:
                        _findPageControl.FindNext();
                        break;
                    case 0:
                        _findPageControl.Change_Flag(true);
                        _findPageControl.Focus();
                        break;
                    case 6:
                        _findPageControl.Focus();
                        _findPageControl.ProcessDialogKeyInternal(Keys.Return);
                        return;
                    case 7:
                        _findPageControl.Focus();
                        _findPageControl.ProcessDialogKeyInternal(Keys.Tab);
                        break;
                }
            }

            // On the replace page, buttons 2, 3 and 4 call FindNext with modes 0, 1 and 2,
            // matching the find-next, replace and replace-all labels set in UpdatePanels.
            if (_activePanel == 1 && IsReplacePresent)
            {
                switch (button.Index)
                {
                    case 2:
                        _replacePageControl.FindNext(0);
                        break;
                    case 3:
                        _replacePageControl.FindNext(1);
                        break;
                    case 4:
                        _replacePageControl.FindNext(2);
                        break;
                    case 0:
                        _replacePageControl.Change_Flag(true);
                        _replacePageControl.Focus();
                        break;
                    case 6:
                        _replacePageControl.Focus();
                        _replacePageControl.ProcessDialogKeyInternal(Keys.Return);
                        return;
                    case 7:
                        _replacePageControl.Focus();
                        _replacePageControl.ProcessDialogKeyInternal(Keys.Tab);
                        break;
                }
            }

            // Also covers index 1 when the replace tab has been removed, since tab 1 then holds
            // the go-to page.
            if (_activePanel == 2 || (_activePanel == 1 && !IsReplacePresent))
            {
                switch (button.Index)
                {
                    case 5:
                        _gotoPageControl.ExecuteGoTo();
                        break;
                    case 0:
                        _gotoPageControl.Change_Flag(true);
                        _gotoPageControl.Focus();
                        break;
                    case 6:
                        _gotoPageControl.Focus();
                        _gotoPageControl.ProcessDialogKeyInternal(Keys.Return);
                        break;
                    case 7:
                        _gotoPageControl.Focus();
                        _gotoPageControl.ProcessDialogKeyInternal(Keys.Tab);
                        break;
                }
            }
        }

        /// <summary>
        /// F-panel buttons 2, 3 and 4 pick find, replace and go-to through SetActivePanel's 1-based
        /// numbering. The panel's last button closes the dialog. Any exception is logged and shown
        /// in a message box.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            try
            {
                switch (button.Index)
                {
                    case 2: SetActivePanel(1); break;
                    case 3: SetActivePanel(2); break;
                    case 4: SetActivePanel(3); break;
                    default: break;
                }

                // The close button is found by position, so on an eight-button panel, index 7
                // closes.
                if (button.Index == button.ParentPanel.Buttons.Length - 1)
                {
                    Close();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                MessageBox.Show(this, "Problem! Exception: " + ex.Message, "Problem!");
            }
        }

        /// <summary>
        /// Notifies ClosingInfoEvent subscribers first, then performs the base close.
        /// </summary>
        public void Close()
        {
            ClosingInfoEvent?.Invoke(this, new EventArgs());
            base.Close();
        }

        /// <summary>
        /// Acts only while the find tab is selected.
        /// </summary>
        private void _nextButton_Click(object sender, EventArgs e)
        {
            if (_tabControl.SelectedTab == _tabPageFind)
                _findPageControl.FindNext();
        }

        private void _whatFindComboBox_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the colours, passes the settings to every registered child, then builds a control
        /// font at 0.7 of the configured size, so a 20 pt font becomes 14 pt while keeping its
        /// family and style.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            this.ControlBackColor = interfaceSettings.ControlBackColor;
            this.ControlForeColor = interfaceSettings.ControlForeColor;
            this.HeaderBackColor = interfaceSettings.HeaderBackColor;
            this.HeaderForeColor = interfaceSettings.HeaderForeColor;
            foreach (var control in this._ChildControls)
            {
                ((ITerminalUIControl)control).UpdateInterfaceSettings(interfaceSettings);
            }
            
            this.ControlFont = new System.Drawing.Font(
                interfaceSettings.ControlFont.FontFamily,
                (float)(interfaceSettings.ControlFont.Size*0.7),
                interfaceSettings.ControlFont.Style);
        }

        /// <summary>
        /// Reads parameters from the child that matches _activePanel and stamps ActiveMode with
        /// that index so the caller can restore the tab later. It depends on _activePanel being 0
        /// to 2, because otherwise sp stays null.
        /// </summary>
        public SearchParameters GetSearchParameters()
        {
            SearchParameters sp = null;
            if (_activePanel == 0)
            {
                sp = _findPageControl.GetSearchParameters();
            }
            if (_activePanel == 2)
            {
                sp = _gotoPageControl.GetSearchParameters();
            }
            if (_activePanel == 1)
            {
                sp = _replacePageControl.GetSearchParameters();
            }

            sp.ActiveMode = _activePanel;

            return sp;
        }

        /// <summary>
        /// All three children get the same parameters, then the selected tab is set to match the
        /// current _activePanel. Changing the selected tab can raise SelectedIndexChanged, which
        /// re-reads parameters and relabels the panels.
        /// </summary>
        public void SetSearchParameters(SearchParameters param)
        {
            _findPageControl.SetSearchParameters(param);
            _replacePageControl.SetSearchParameters(param);
            _gotoPageControl.SetSearchParameters(param);
            switch (_activePanel)
            {
                case 0:
                    _tabControl.SelectedTab = _tabPageFind;
                    break;
                case 1:
                    _tabControl.SelectedTab = _tabPageReplace;
                    break;
                case 2:
                    _tabControl.SelectedTab = _tabPageGoto;
                    break;
            }
        }

        /// <summary>
        /// The replace label is set only while that tab exists. S-panel actions are enabled only
        /// when there is search text. On the replace page, buttons 2 to 4 depend on the replace
        /// child's text, overriding the find-text check made just before.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            fPanel.Buttons[2].ButtonText = "Поиск..."; 
            if (IsReplacePresent)
            {
                fPanel.Buttons[3].ButtonText = "Замена...";
            }
            fPanel.Buttons[4].ButtonText = "Переход...";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Отмена";

            if (_activePanel == 0 || (_activePanel == 1 && IsReplacePresent))
            {
                sPanel.Buttons[2].ButtonText = "Найти далее";
                sPanel.Buttons[2].ButtonEnabled = !String.IsNullOrEmpty(_findPageControl.WhatFindStr);
            }
            if (_activePanel == 1 && IsReplacePresent)
            {
                sPanel.Buttons[3].ButtonText = "Заменить";
                sPanel.Buttons[4].ButtonText = "Заменить все";
                sPanel.Buttons[3].ButtonEnabled = !String.IsNullOrEmpty(_replacePageControl.WhatFindStr);
                sPanel.Buttons[4].ButtonEnabled = !String.IsNullOrEmpty(_replacePageControl.WhatFindStr);
                sPanel.Buttons[2].ButtonEnabled = !String.IsNullOrEmpty(_replacePageControl.WhatFindStr);
            }
            
            if (_activePanel == 2 || (_activePanel == 1 && !IsReplacePresent))
            {
                sPanel.Buttons[5].ButtonText = "Перейти";
                sPanel.Buttons[5].ButtonEnabled = true;
            }

            sPanel.Buttons[0].ButtonText = "Выбор";
            sPanel.Buttons[0].ButtonImage = Singleton<CommonButtonsController>.Instance.GetMetaImage(StandartSKeys.Checked);
            sPanel.Buttons[0].ButtonEnabled = true;
            
            ButtonHelpers.SetStandartSKey(sPanel.Buttons[7], StandartSKeys.Tab, true);
            ButtonHelpers.SetStandartSKey(sPanel.Buttons[6], StandartSKeys.Enter, true);
        }

        /// <summary>
        /// Uses 1-based numbers: 1 is find, 2 is replace, 3 is go-to, and anything else is ignored.
        /// A replace request does nothing once the tab is removed, and go-to moves from index 2 to
        /// index 1. The new SelectedIndex reaches _activePanel through the SelectedIndexChanged
        /// handler.
        /// </summary>
        public void SetActivePanel(int panel)
        {
            if ((panel > 0) && (panel < 4))
            {
                switch (panel)
                {
                    case 1: // Find
                    {
                        this._tabControl.SelectedIndex = 0;
                        break;	
                    }
                    case 2: // Replace
                    {
                        if (IsReplacePresent) this._tabControl.SelectedIndex = 1;
                        break;
                    }
                    case 3: // Goto
                    {
                        if (IsReplacePresent) this._tabControl.SelectedIndex = 2;
                        else this._tabControl.SelectedIndex = 1;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the selected page has a child. It picks the child by index, allowing for
        /// a removed replace page, focuses the child's first field and records it as
        /// _CatchFocusControl.
        /// </summary>
        public void SetFocuseOnActiveTab()
        {
            if (_tabControl.SelectedTab != null && _tabControl.SelectedTab.Controls.Count>0)
            {
                switch ((this._tabControl.SelectedIndex))
                {
                    case 0:
                        _findPageControl.SetFocusToFirstControl();
                        _CatchFocusControl = _findPageControl;
                        break;
                    case 1:
                        if (IsReplacePresent)
                        {
                            _replacePageControl.SetFocusToFirstControl();
                            _CatchFocusControl = _replacePageControl;
                        }
                        else
                        {
                            _gotoPageControl.SetFocusToFirstControl();
                            _CatchFocusControl = _gotoPageControl;
                        }
                        break;
                    case 2:
                        _gotoPageControl.SetFocusToFirstControl();
                        _CatchFocusControl = _gotoPageControl;
                        break;
                }
            }
        }

        /// <summary>
        /// Removes the replace child's tab page, so the go-to page shifts from index 2 to index 1.
        /// </summary>
        public void HideReplace()
        {
            if (this._replacePageControl.Parent is TabPage)
            {
                this._tabControl.TabPages.Remove(this._replacePageControl.Parent as TabPage);
            }
        }

        /// <summary>
        /// The order matters here. _activePanel is updated first, then the editor is told the
        /// 1-based page, then parameters are read from the newly active child before the panels are
        /// relabelled.
        /// </summary>
        private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tc = sender as TabControl;
            if (tc == null) return;

            int oldPanel = this._activePanel;
            this._activePanel = tc.SelectedIndex;
            
            _parentCodeEditor.SetFindDialogActiveTabPage(this._activePanel + 1);

            SearchParameters activeParam = GetSearchParameters();

            this.UpdatePanels();

            // Moving from find to replace carries the find text over, and moving back does the
            // reverse. The other settings come from the newly active child and only WhatFind comes
            // from the page being left.
            if (_activePanel == 1 && oldPanel == 0)
            {
                activeParam.WhatFind = this._findPageControl.WhatFindStr;
                this._replacePageControl.SetSearchParameters(activeParam);
            }

            if (this._activePanel == 0 && oldPanel == 1)
            {
                activeParam.WhatFind = _replacePageControl.WhatFindStr;
                this._findPageControl.SetSearchParameters(activeParam);
            }
            // Focus goes to the new page's first field after its parameters are in place.
            SetFocuseOnActiveTab();
        }

        /// <summary>
        /// While the tab control has focus, Tab or Shift+Tab moves focus to the control with
        /// TabIndex 0 on the selected page and reports the key as handled. Other keys are passed to
        /// the base handler, and false is returned.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool retVal = false;
            
            if ((keyData & Keys.Control) > 0)
            {
                if (keyData == Keys.Tab || keyData == (Keys.Shift | Keys.Tab))
                {
                    _tabControl.Focus();
                }
            }

            if (_tabControl.Focused)
            {
                if (keyData == Keys.Tab || keyData == (Keys.Shift | Keys.Tab))
                {
                    foreach (Control c in _tabControl.SelectedTab.Controls)
                        if (c.TabIndex == 0) { c.Focus(); break; }
                    retVal = true;
                }
            }

            if (!retVal) base.ProcessDialogKey(keyData);
            return retVal;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._tabControl = new System.Windows.Forms.TabControl();
            this._tabPageFind = new System.Windows.Forms.TabPage();
            this._tabPageReplace = new System.Windows.Forms.TabPage();
            this._tabPageGoto = new System.Windows.Forms.TabPage();
            this._tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._tabPageFind);
            this._tabControl.Controls.Add(this._tabPageReplace);
            this._tabControl.Controls.Add(this._tabPageGoto);
            this._tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tabControl.Location = new System.Drawing.Point(0, 0);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(500, 200);
            this._tabControl.TabIndex = 2;
            this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
            // 
            // _tabPageFind
            // 
            this._tabPageFind.BackColor = System.Drawing.Color.Transparent;
            this._tabPageFind.Location = new System.Drawing.Point(4, 22);
            this._tabPageFind.Name = "_tabPageFind";
            this._tabPageFind.Size = new System.Drawing.Size(442, 174);
            this._tabPageFind.TabIndex = 0;
            this._tabPageFind.Text = "Поиск";
            // 
            // _tabPageReplace
            // 
            this._tabPageReplace.BackColor = System.Drawing.Color.Transparent;
            this._tabPageReplace.ForeColor = System.Drawing.SystemColors.ControlText;
            this._tabPageReplace.Location = new System.Drawing.Point(4, 22);
            this._tabPageReplace.Name = "_tabPageReplace";
            this._tabPageReplace.Size = new System.Drawing.Size(442, 174);
            this._tabPageReplace.TabIndex = 1;
            this._tabPageReplace.Text = "Замена";
            // 
            // _tabPageGoto
            // 
            this._tabPageGoto.BackColor = System.Drawing.Color.Transparent;
            this._tabPageGoto.Location = new System.Drawing.Point(4, 22);
            this._tabPageGoto.Name = "_tabPageGoto";
            this._tabPageGoto.Size = new System.Drawing.Size(492, 174);
            this._tabPageGoto.TabIndex = 2;
            this._tabPageGoto.Text = "Переход";

            // FindReplaceDialog
            // 
            this.Controls.Add(this._tabControl);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "FindReplaceDialog";
            this.Size = new System.Drawing.Size(500, 200);
            this._tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
