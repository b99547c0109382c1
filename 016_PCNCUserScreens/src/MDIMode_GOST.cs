/*
 * Screen for manual data input on the GOST layout. The top left shows the active channel's axis
 * positions, the top right shows spindle data under an active-functions header, and the bottom
 * shows a manual-input header over an NC code editor. InitControl must run first: it connects the
 * editor, axis and spindle controls to the server and the active channel, rebuilds the child list,
 * and seeds the editor with the channel's MDI string. The bottom panel swaps the editor for an
 * externally supplied program view while an Auto program runs. Calls from other threads are
 * marshalled to the UI thread with Invoke.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;
using System.ComponentModel;

namespace PCNCUserScreens
{
    public class MDIMode_GOST : GOSTLayoutScreen, IMDIModeView
    {
        /// <summary>
        /// Comes from SetProgramViewCtrl and is not created here. It stays null until then, and
        /// while it is null ChangeActiveChannelStateInv returns without swapping.
        /// </summary>
        private ProgramViewControl _programViewControl1;

        /// <summary>
        /// Backing field for Owner. InitControl copies it into the editor once, so it must be
        /// assigned before InitControl for the editor to see it.
        /// </summary>
        DravoTra.IEditorOwner _owner;
        private IContainer components;
        private ChannelAxisControl channelAxisControl1;
        private BaseControlPanel panelHeader1_Header1;
        private ChannelSpindleControl channelSpindleControl1;
        private BaseControlPanel baseControlPanel2;
        private BaseControlPanel baseControlPanel3;
        private NcCodeEditor _codeEditor;

        public MDIModeScreen ParentScreen { get; set; }

        public void SetUserZeroOffset()
        {
            channelAxisControl1.SetUserZeroOffset();
        }

        /// <summary>
        /// Локация редактора кода
        /// </summary>
        protected readonly Point _codeEditorLocation = new Point(0, 32);

        /// <summary>
        /// Starts as UCS and is kept equal to the value last given to the axis control through
        /// CurrentCoordinateSystem.
        /// </summary>
        CoordinateSystemType _currentCoordinateSystem = CoordinateSystemType.UCS;


        public MDIMode_GOST()
        {
            InitializeComponent();
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            _codeEditor.InitControl(server, activate);
            _codeEditor.Owner = Owner;

            channelAxisControl1.InitControl(server, activate);
            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            // Limits the axis table to four axes. The designer leaves this at 0, so the limit
            // applies only after InitControl.
            channelAxisControl1.MaxAxisNumber = 4;

           
            channelSpindleControl1.InitControl(server, activate);
            channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;

            // Clearing first means a repeated InitControl does not list any control twice.
            _ChildControls.Clear();
            _ChildControls.Add(panelHeader1_Header1);
            _ChildControls.Add(baseControlPanel2);
            _ChildControls.Add(baseControlPanel3);
            _ChildControls.Add(_codeEditor);
            _ChildControls.Add(channelSpindleControl1);

            _ChildControls.Add(channelAxisControl1);

            // Добавим строки в MDI
            if (_ScreenManager.ActiveChannel != null 
                && _ScreenManager.ActiveChannel.MdiString != null
                && _ScreenManager.ActiveChannel.MdiString.MdiString.Length > 0)
            {
                // The whole MDI string becomes a single editor line. A null or empty string leaves
                // the editor's lines as they were.
                IList<string> lst = new List<string>();
                lst.Add(_ScreenManager.ActiveChannel.MdiString.MdiString);
                _codeEditor.TextStringsForEdit = lst;
            }

            return ErrorCodes.NoError;
        }



        public override void OnShowUserScreen()
        {
            // The editor is reloaded and focused first. The axis and spindle controls are then
            // re-pointed at the channel active now, which may differ from the one seen in
            // InitControl.
            OnMDIShowView();

            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;
        }

        // Уберем лишний контрол со сцены
        public void FreeProgControlInv()
        {
            if (!panel_Top_Right.Controls.Contains(_codeEditor))
            {
                SuspendLayout();
                    panel_Bottom.SuspendLayout();
                        // Swaps the program view out and the editor back in. The editor is sized
                        // to the panel, moved below the 32-pixel header, and refilled from the
                        // controller's MDI string. Layout stays suspended for the whole swap and
                        // the panel is repainted afterwards.
                        panel_Bottom.Controls.Remove(_programViewControl1);
                        _codeEditor.Size = panel_Bottom.ClientSize;
                        UpdateCodeEditorLocation();
                        UpdateMdiStringInCodeEditor();
                        panel_Bottom.Controls.Add(_codeEditor);
                    panel_Bottom.ResumeLayout(false);
                ResumeLayout(false);
                panel_Bottom.Invalidate();

            }
        }

        public void SetProgramViewCtrl(ProgramViewControl progCtrl)
        {
            _programViewControl1 = progCtrl;
        }

        public void FreeProgControl()
        {
            // Controls may only be touched on the thread that created them, so another thread's
            // call goes through a synchronous Invoke and waits for the UI thread.
            if (InvokeRequired)
            {
                Action fan = FreeProgControlInv;
                Invoke(fan);
            }
            else
                FreeProgControlInv();
           
          
        }

        #region IMDIModeView Members

        public string MdiString
        {
            // Returns the editor's whole text, while MdiStrings returns its line list.
            get { return _codeEditor.EditText; }
        }

        public IList<string> MdiStrings
        {
            get { return _codeEditor.TextStringsForEdit; }
        }

        public void OnMDIShowView()
        {
            // ActiveScreen must be an MDIModeScreen. Its saved lines load first, then a non-empty
            // controller MDI string replaces them, so the controller's value wins when both exist.
            _codeEditor.TextStringsForEdit = (ActiveScreen as MDIModeScreen).MdiStrings;
            UpdateMdiStringInCodeEditor();
            _codeEditor.SetFocused();
        }

        public void OnMDIBlockCorrection()
        {
            _codeEditor.SetFocused();
        }

        public IEditorOwner Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }


        public void UpdateTextForView(NcCodeEditor editor)
        {
            // Reacts only to changes reported by another editor while the owner is an
            // MDIModeScreen. The editor's own reports are ignored, so reloading does not echo back
            // into it.
            if (Owner is MDIModeScreen && editor != _codeEditor)
            {
               
                    _codeEditor.TextStringsForEdit = (Owner as MDIModeScreen).MdiStrings;
                    int l = MdiStrings.Count;
            }
        }


        #endregion


        public CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                _currentCoordinateSystem = value;
                channelAxisControl1.CurrentCoordinateSystem = value;
            }
        }

        /// <summary>
        /// Обновить состояние активного канала
        /// </summary>
        /// <remarks>Для вызова из SetAutoMdiState</remarks>
       
            public void ChangeActiveChannelState()
            {
                // Same thread marshalling as FreeProgControl, so a non-UI caller can use this
                // directly.
                if (InvokeRequired)
                {
                    Action fan = ChangeActiveChannelStateInv;
                    Invoke(fan);
                }
                else
                    ChangeActiveChannelStateInv();
            }

            /// <summary>
            /// Иммитация обновления состояния
            /// </summary>
            public void ChangeActiveChannelStateInv()
        {
            // Without a program view there is nothing to swap with, so the editor stays in place.
            if (_programViewControl1 == null)
                return;

            // Example: Auto mode in state Run or Prepare shows the program view. Auto in any other
            // state, or any mode other than Auto, shows the editor.
            if (_ScreenManager.ActiveChannel.Mode == ChannelModes.Auto)
            {
                switch (_ScreenManager.ActiveChannel.State)
                {
                    case ChannelStates.Run:
                    case ChannelStates.ExtOp:
                    case ChannelStates.RunHistory:
                    case ChannelStates.Prepare:
                            SwithcToProgrammViewer();
                        break;
                    default:
                        SwitchToCodeEditor();
                        break;
                }

                return;
            }
            SwitchToCodeEditor();
        }
        
        protected void SwitchToCodeEditor()
        {
            // The containment check makes repeated calls in the same state harmless: the editor is
            // not re-added and its text is not reloaded.
            if (!panel_Bottom.Controls.Contains(_codeEditor))
            {
                SuspendLayout();
                    panel_Bottom.SuspendLayout();
                        panel_Bottom.Controls.Remove(_programViewControl1);
                        // Size must be set before UpdateCodeEditorLocation, because that call
                        // subtracts 32 from the current height. For example, a client area 213
                        // high gives an editor 181 high starting at Y 32.
                        _codeEditor.Size = panel_Bottom.ClientSize;
                        UpdateCodeEditorLocation();
                        UpdateMdiStringInCodeEditor();       
                        panel_Bottom.Controls.Add(_codeEditor);
                    panel_Bottom.ResumeLayout(false);
                ResumeLayout(false);
                panel_Bottom.Invalidate();
            }
        }

        protected void SwithcToProgrammViewer()
        {
            // Only the bottom panel is suspended here. The program view fills the whole client
            // area with no 32-pixel offset, and the header panel stays in the panel's control
            // list.
            if (panel_Bottom.Controls.Contains(_codeEditor))
            {
                      panel_Bottom.SuspendLayout();
                        _programViewControl1.Size = panel_Bottom.ClientSize;
                        panel_Bottom.Controls.Remove(_codeEditor);
                        panel_Bottom.Controls.Add(_programViewControl1);
                    panel_Bottom.ResumeLayout(false);
                panel_Bottom.Invalidate();
            }
        }


        /// <summary>
        /// Настраивает положение редактора кода
        /// </summary>
        public void UpdateCodeEditorLocation(bool lockLayout = false)
        {
            // With lockLayout true, the form and the bottom panel are suspended around the move.
            // The swap methods use the default false because they already hold that suspension.
            if (lockLayout)
            {
                SuspendLayout();
                    panel_Bottom.SuspendLayout();
            }
           
                _codeEditor.Location = _codeEditorLocation;
                // Each call shrinks the height again, so two calls without resetting Size leave
                // the editor 64 pixels shorter.
                _codeEditor.Height -= _codeEditorLocation.Y;
            if (lockLayout)
            {
                panel_Bottom.ResumeLayout(false);
                ResumeLayout(false);

            }


        }

        public void UpdateMdiStringInCodeEditor()
        {
            if (_ScreenManager.ActiveChannel != null)
            {
                String s;
                // Reads the MDI string for this channel's number from the controller. A null or
                // empty result keeps the text already in the editor.
                _ScreenManager.ActiveChannel.Server.NcFunctions
                    .GetChannelMdiString(_ScreenManager.ActiveChannel.Number,out s);
                if (!String.IsNullOrEmpty(s))
                {
                    _codeEditor.EditText = s;
                }
            }
        }

        public override void DestroyControl()
        {
            // The editor is torn down before the base screen.
            _codeEditor.DestroyControl();
            base.DestroyControl();
        }

        /// <summary>
        /// Установка свойств контролов на окне по настройкам
        /// пользовательского экрана (<see cref="MDIModeScreen"/>)
        /// </summary>
        public void UpdateView()
        {
            // ParentScreen and the program view must both be set before this runs. The feed header
            // text follows the spindle control's ShowActualValues, and the program view copies the
            // editor's line-number setting.
            _codeEditor.NumberEnable = ParentScreen.ShowNumbers;
            channelAxisControl1.ShowDistanceInsteadEndPosition = ParentScreen.ShowDistanceInsteadEndPosition;

            channelSpindleControl1.ShowActualValues =
            _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
            baseControlPanel2.HeaderText = TerminalUtilities.GetFeedrateHeader(
                channelSpindleControl1.ShowActualValues);
            _programViewControl1.ShowNumbers = _codeEditor.NumberEnable;
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MDIMode_GOST));
            this.channelAxisControl1 = new DravoTra.ChannelAxisControl();
            this.panelHeader1_Header1 = new DravoTra.BaseControlPanel();
            this.channelSpindleControl1 = new DravoTra.ChannelSpindleControl();
            this.baseControlPanel2 = new DravoTra.BaseControlPanel();
            this.baseControlPanel3 = new DravoTra.BaseControlPanel();
            this._codeEditor = new DravoTra.NcCodeEditor();
            this.panel_Top.SuspendLayout();
            this.panel_Bottom.SuspendLayout();
            this.panel_Top_Left.SuspendLayout();
            this.panel_Top_Right.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Top
            // 
            this.panel_Top.Size = new System.Drawing.Size(892, 357);
            // 
            // panel_Divider
            // 
            this.panel_Divider.Location = new System.Drawing.Point(2, 359);
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.Controls.Add(this._codeEditor);
            this.panel_Bottom.Controls.Add(this.baseControlPanel3);
            this.panel_Bottom.Location = new System.Drawing.Point(2, 361);
            this.panel_Bottom.Size = new System.Drawing.Size(892, 213);
            // 
            // panel_Top_Left
            // 
            this.panel_Top_Left.Controls.Add(this.channelAxisControl1);
            this.panel_Top_Left.Controls.Add(this.panelHeader1_Header1);
            this.panel_Top_Left.Size = new System.Drawing.Size(448, 357);
            // 
            // panel_Top_Divider
            // 
            this.panel_Top_Divider.Location = new System.Drawing.Point(448, 0);
            this.panel_Top_Divider.Size = new System.Drawing.Size(2, 357);
            // 
            // panel_Top_Right
            // 
            this.panel_Top_Right.Controls.Add(this.channelSpindleControl1);
            this.panel_Top_Right.Controls.Add(this.baseControlPanel2);
            this.panel_Top_Right.Location = new System.Drawing.Point(450, 0);
            this.panel_Top_Right.Size = new System.Drawing.Size(442, 357);
            // 
            // channelAxisControl1
            // 
            this.channelAxisControl1.Active = false;
            this.channelAxisControl1.ActiveChannel = null;
            this.channelAxisControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 10.3125F);
            this.channelAxisControl1.ControlFontLargeSize = 1.25F;
            this.channelAxisControl1.ControlFontSmallSize = 0.75F;
            this.channelAxisControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.channelAxisControl1.CurrentValueWidth = 314;
            this.channelAxisControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelAxisControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderFont = null;
            this.channelAxisControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderWidth = 110;
            this.channelAxisControl1.Location = new System.Drawing.Point(0, 32);
            this.channelAxisControl1.MaxAxisNumber = 0;
            this.channelAxisControl1.Name = "channelAxisControl1";
            this.channelAxisControl1.ShowChannelHeader = false;
            this.channelAxisControl1.ShowDistanceInsteadEndPosition = false;
            this.channelAxisControl1.ShowEndValue = false;
            this.channelAxisControl1.ShowHeader = true;
            this.channelAxisControl1.ShowImage = false;
            this.channelAxisControl1.ShowUnit = false;
            this.channelAxisControl1.Size = new System.Drawing.Size(446, 323);
            this.channelAxisControl1.TabIndex = 20;
            this.channelAxisControl1.TabStop = false;
            // 
            // panelHeader1_Header1
            // 
            this.panelHeader1_Header1.Active = false;
            this.panelHeader1_Header1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.panelHeader1_Header1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.panelHeader1_Header1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.panelHeader1_Header1.ControlFontLargeSize = 1.25F;
            this.panelHeader1_Header1.ControlFontSmallSize = 0.75F;
            this.panelHeader1_Header1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panelHeader1_Header1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.panelHeader1_Header1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader1_Header1.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.panelHeader1_Header1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panelHeader1_Header1.HeaderBackColor = System.Drawing.Color.Empty;
            this.panelHeader1_Header1.HeaderFont = null;
            this.panelHeader1_Header1.HeaderForeColor = System.Drawing.Color.Empty;
            this.panelHeader1_Header1.HeaderText = "Текущая позиция";
            this.panelHeader1_Header1.Location = new System.Drawing.Point(0, 0);
            this.panelHeader1_Header1.Margin = new System.Windows.Forms.Padding(6);
            this.panelHeader1_Header1.Name = "panelHeader1_Header1";
            this.panelHeader1_Header1.Size = new System.Drawing.Size(446, 32);
            this.panelHeader1_Header1.TabIndex = 19;
            this.panelHeader1_Header1.TabStop = false;
            // 
            // channelSpindleControl1
            // 
            this.channelSpindleControl1.Active = false;
            this.channelSpindleControl1.ActiveChannel = null;
            this.channelSpindleControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 10.3125F);
            this.channelSpindleControl1.ControlFontLargeSize = 1.25F;
            this.channelSpindleControl1.ControlFontSmallSize = 0.75F;
            this.channelSpindleControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.channelSpindleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelSpindleControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderFont = null;
            this.channelSpindleControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderWidth = 110;
            this.channelSpindleControl1.Location = new System.Drawing.Point(0, 32);
            this.channelSpindleControl1.Name = "channelSpindleControl1";
            this.channelSpindleControl1.ShowUnit = false;
            this.channelSpindleControl1.Size = new System.Drawing.Size(440, 323);
            this.channelSpindleControl1.TabIndex = 21;
            this.channelSpindleControl1.TabStop = false;
            // 
            // baseControlPanel2
            // 
            this.baseControlPanel2.Active = false;
            this.baseControlPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.baseControlPanel2.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.baseControlPanel2.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel2.ControlFontLargeSize = 1.25F;
            this.baseControlPanel2.ControlFontSmallSize = 0.75F;
            this.baseControlPanel2.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.baseControlPanel2.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.baseControlPanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseControlPanel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.baseControlPanel2.HeaderBackColor = System.Drawing.Color.Empty;
            this.baseControlPanel2.HeaderFont = null;
            this.baseControlPanel2.HeaderForeColor = System.Drawing.Color.Empty;
            this.baseControlPanel2.HeaderText = "Активные функции";
            this.baseControlPanel2.Location = new System.Drawing.Point(0, 0);
            this.baseControlPanel2.Name = "baseControlPanel2";
            this.baseControlPanel2.Size = new System.Drawing.Size(440, 32);
            this.baseControlPanel2.TabIndex = 20;
            this.baseControlPanel2.TabStop = false;
            // 
            // baseControlPanel3
            // 
            this.baseControlPanel3.Active = false;
            this.baseControlPanel3.BackColor = System.Drawing.SystemColors.Control;
            this.baseControlPanel3.ControlBackColor = System.Drawing.SystemColors.Control;
            this.baseControlPanel3.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel3.ControlFontLargeSize = 1.25F;
            this.baseControlPanel3.ControlFontSmallSize = 0.75F;
            this.baseControlPanel3.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.baseControlPanel3.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.baseControlPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseControlPanel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.baseControlPanel3.HeaderBackColor = System.Drawing.Color.Empty;
            this.baseControlPanel3.HeaderFont = null;
            this.baseControlPanel3.HeaderForeColor = System.Drawing.Color.Empty;
            this.baseControlPanel3.HeaderText = "Ручной ввод";
            this.baseControlPanel3.Location = new System.Drawing.Point(0, 0);
            this.baseControlPanel3.Name = "baseControlPanel3";
            this.baseControlPanel3.Size = new System.Drawing.Size(890, 32);
            this.baseControlPanel3.TabIndex = 5;
            this.baseControlPanel3.TabStop = false;
            // 
            // _codeEditor
            // 
            this._codeEditor.Active = false;
            this._codeEditor.BackColor = System.Drawing.SystemColors.Control;
            this._codeEditor.ControlBackColor = System.Drawing.SystemColors.Control;
            this._codeEditor.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._codeEditor.ControlFontLargeSize = 1.25F;
            this._codeEditor.ControlFontSmallSize = 0.75F;
            this._codeEditor.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this._codeEditor.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this._codeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._codeEditor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._codeEditor.ForeColor = System.Drawing.SystemColors.ControlText;
            this._codeEditor.HeaderBackColor = System.Drawing.Color.Empty;
            this._codeEditor.HeaderFont = null;
            this._codeEditor.HeaderForeColor = System.Drawing.Color.Empty;
            this._codeEditor.Location = new System.Drawing.Point(0, 32);
            this._codeEditor.Name = "codeEditor";
            this._codeEditor.NumberEnable = true;
            this._codeEditor.Owner = null;
            this._codeEditor.ProgramTitle = "";
            this._codeEditor.ShowTitle = false;
            this._codeEditor.Size = new System.Drawing.Size(890, 179);
            this._codeEditor.TabIndex = 13;
            this._codeEditor.TabStop = false;
            this._codeEditor.TitleHeight = 25;
            // 
            // MDIMode_GOST
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "MDIMode_GOST2";
            this.panel_Top.ResumeLayout(false);
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Top_Left.ResumeLayout(false);
            this.panel_Top_Right.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
