/*
 * Hosts a HomePositionsControl that can show a channel other than the screen manager's active one.
 * InitControl initialises the base and the child, registers the child, and subscribes to the
 * control's UpdatePanels callback and to ActiveChannelChanged. It then gives the control the
 * active channel, and both channel changes and showing the screen set it back. F buttons 0–2
 * return to the active channel or step down or up by channel number; UpdatePanels enables each
 * only where that move is valid. S button 0 sends a space, other standard keys are forwarded, and
 * all of them are enabled only when the shown channel has axes.
 */
using System.ComponentModel;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    public class HomePositionsScreen : BaseUserScreen
    {
        private System.ComponentModel.IContainer components = null;
        private HomePositionsControl _hpControl;

        #region Control constructor and destructor
        public HomePositionsScreen()
        {
            InitializeComponent();
        }
        #endregion

        #region My functions
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            _hpControl.InitControl(server, activate);
            _ChildControls.Add(_hpControl);

            // Lets the control ask the screen to redraw its button panels whenever its own state
            // changes.
            _hpControl.UpdatePanels += new DlgVoid(_hpControl_UpdatePanels);
            _hpControl.ActiveChannel = _ScreenManager.ActiveChannel;
            _ScreenManager.ActiveChannelChanged += new ActiveChannelChangedEventHandler(_ScreenManager_ActiveChannelChanged);
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Any active-channel change pulls the control back to the new active channel, discarding a
        /// channel chosen with the F buttons.
        /// </summary>
        void _ScreenManager_ActiveChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            _hpControl.ActiveChannel = _ScreenManager.ActiveChannel;
        }

        public override void DestroyControl()
        {
            // Removal works with a fresh delegate because delegate equality compares target and
            // method. The child is torn down before the base.
            _hpControl.UpdatePanels -= new DlgVoid(_hpControl_UpdatePanels);
            _hpControl.DestroyControl();
            base.DestroyControl();
        }

        void _hpControl_UpdatePanels()
        {
            UpdatePanels();
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            // Re-showing the screen resets the control to the active channel.
            _hpControl.ActiveChannel = _ScreenManager.ActiveChannel;
        }
        public override bool OnBeforeExit()
        {
            if (!base.OnBeforeExit()) return false;
            return true;
        }
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            fPanel.Buttons[0].ButtonText = "Активный\nканал";
            fPanel.Buttons[1].ButtonText = "Канал\n-";
            fPanel.Buttons[2].ButtonText = "Канал\n+";

            // Offered only when there is an active channel and the control is currently showing a
            // different one.
            fPanel.Buttons[0].ButtonEnabled = _ScreenManager.ActiveChannel != null && _hpControl.ActiveChannel != _ScreenManager.ActiveChannel;
            // Channel numbers start at 1 here, so stepping down needs Number > 1 and stepping up
            // needs Number < channel count.
            fPanel.Buttons[1].ButtonEnabled = _hpControl.ActiveChannel != null && _hpControl.ActiveChannel.Number > 1;
            fPanel.Buttons[2].ButtonEnabled = _hpControl.ActiveChannel != null && _hpControl.ActiveChannel.Number < _Server.ChanList.GetCount();
            
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";

            // All navigation keys and the space key depend on this: the channel must exist, have
            // an axes list and hold at least one axis.
            bool hasAxes = _hpControl.ActiveChannel != null && _hpControl.ActiveChannel.AxesList != null && _hpControl.ActiveChannel.AxesList.GetCount() > 0;
            
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, hasAxes);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, hasAxes);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, hasAxes);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, hasAxes);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, hasAxes);
            
            // Repurposes S button 0 as a space key; OnSPanelButtonClicked handles it before the
            // standard key mapping.
            sPanel.Buttons[0].ButtonText = "''_____'' Пробел";
            sPanel.Buttons[0].ButtonEnabled = hasAxes;
            
        }
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index) 
            {
                case 0:
                    _hpControl.ActiveChannel = _ScreenManager.ActiveChannel;
                    break;
                case 1:
                    // Relies on UpdatePanels having disabled this button unless ActiveChannel is
                    // set and Number > 1. With Number 3 the index is 1; the step-up case uses
                    // Number itself, e.g. 3. Under the UpdatePanels guards both indices stay
                    // within 0..count-1.
                    _hpControl.ActiveChannel = Server.ChanList.GetAt(_hpControl.ActiveChannel.Number - 2);
	                break;
                case 2:
                    _hpControl.ActiveChannel = Server.ChanList.GetAt(_hpControl.ActiveChannel.Number);
                    break;
            }
        }
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            // Checked first so button 0 always sends a space and never reaches ButtonHelpers.
            if (button.Index == 0)
            {
                _hpControl.SendKeysToControl(" ");
                return;
            }

            string s;
            if (ButtonHelpers.OnStandartSButtonClicked(button, out s))
            {
                // Process standart keys in the user control
                _hpControl.SendKeysToControl(s);
            }
        }
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            // The base is updated before the child control.
            _hpControl.UpdateInterfaceSettings(interfaceSettings);
        }
        #endregion
        #region Component Designer generated code
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The control sits at (1,1) with size 650x442 inside a 652x444 screen padded by 1, so
        /// 1+650+1 = 652 and 1+442+1 = 444 leave a one-pixel margin all round.
        /// </summary>
        private void InitializeComponent() {
            this._hpControl = new DravoTra.HomePositionsControl();
            this.SuspendLayout();
            // 
            // _hpControl
            // 
            this._hpControl.Active = false;
            this._hpControl.BackColor = System.Drawing.SystemColors.Control;
            this._hpControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._hpControl.ControlBackColor = System.Drawing.SystemColors.Control;
            this._hpControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._hpControl.ControlFontLargeSize = 1.25F;
            this._hpControl.ControlFontSmallSize = 0.75F;
            this._hpControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this._hpControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this._hpControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._hpControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._hpControl.ForeColor = System.Drawing.SystemColors.ControlText;
            this._hpControl.HeaderBackColor = System.Drawing.Color.Empty;
            this._hpControl.HeaderFont = null;
            this._hpControl.HeaderForeColor = System.Drawing.Color.Empty;
            this._hpControl.Location = new System.Drawing.Point(1, 1);
            this._hpControl.Name = "_hpControl";
            this._hpControl.Size = new System.Drawing.Size(650, 442);
            this._hpControl.TabIndex = 0;
            this._hpControl.TabStop = false;
            // 
            // HomePositionsScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._hpControl);
            this.Name = "HomePositionsScreen";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(652, 444);
            this.ResumeLayout(false);

        }

    #endregion
    }
}
