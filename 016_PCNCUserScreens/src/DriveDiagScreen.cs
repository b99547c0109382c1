/*
 * Shows a drive diagnostics control that fills the screen, and lets F-panel button 0 toggle the
 * control's ShowDiscr mode. _bShowDiscr holds that mode. It starts false, is pushed to the control
 * in InitControl and on every toggle, and then UpdatePanels relabels button 0 to match. Standard
 * S-panel keys are turned into key strings by ButtonHelpers and forwarded to the control.
 * Activation reaches the control before the base class.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using EvvaVo;
using System.Windows.Forms;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{    
    public class DriveDiagScreen : BaseMainScreen
    {
        private System.ComponentModel.IContainer components = null;
        private DravoTra.DriveDiagControl driveDiagControl1;
        /// <summary>
        /// Source of truth for driveDiagControl1.ShowDiscr; the control is kept in step with it
        /// after init and on each toggle.
        /// </summary>
        private bool _bShowDiscr;
        
        #region Control constructor and destructor
        public DriveDiagScreen()
        {
            _bShowDiscr = false;
            InitializeComponent();
        }

        #endregion
        
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region My functions

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            driveDiagControl1.InitControl(server, activate);

            // Applied after the child's own InitControl, so the screen's current mode overrides
            // whatever the control initialised itself with.
            driveDiagControl1.ShowDiscr = _bShowDiscr;

            _ChildControls.Add(driveDiagControl1);

            // Child setup and registration happen first; the base result becomes this method's
            // return code.
            return base.InitControl(server, activate);
        }
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // The label depends on _bShowDiscr, so it changes on every toggle.
            fPanel.Buttons[0].ButtonText = _bShowDiscr ? "В единицах оси" : "В дискретах";
            // Labels the last button; clicks on it fall to the default branch below and do nothing
            // here.
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            ButtonHelpers.FillStandartSButtons(sPanel, false, false);
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    // Flip the flag, push it to the control if present, then call the
                    // parameterless UpdatePanels so button 0 is relabelled for the new mode.
                    _bShowDiscr = !_bShowDiscr;
                    if (driveDiagControl1 != null)
                    {
                        driveDiagControl1.ShowDiscr = _bShowDiscr;
                    }
                    UpdatePanels();
                    break;
                // Index 2 and any other index are accepted and ignored.
                case 2:
                    break;
                default:
                    break;
            }
        }
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            string s;
            // Only keys that ButtonHelpers recognises as standard yield a string s; for any other
            // button nothing is sent.
            if (ButtonHelpers.OnStandartSButtonClicked(button, out s))
            {
                // Process standart keys in the user control
                if(driveDiagControl1!=null) driveDiagControl1.SendKeysToControl(s);
            }
        }

        public override void OnActivateUserScreen(bool bActivating)
        {
            // The drive control is switched on or off before the base class handles the screen
            // activation.
            driveDiagControl1.Activate(bActivating);
            base.OnActivateUserScreen(bActivating);
        }
        #endregion
        #region Component Designer generated code
        private void InitializeComponent()
        {
            driveDiagControl1 = new DravoTra.DriveDiagControl();
            SuspendLayout();
            // 
            // driveDiagControl1
            // 
            driveDiagControl1.Active = false;
            driveDiagControl1.ControlBackColor = SystemColors.Control;
            driveDiagControl1.ControlFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204);
            driveDiagControl1.ControlFontLargeSize = 1.25F;
            driveDiagControl1.ControlFontSmallSize = 0.75F;
            driveDiagControl1.ControlForeColor = SystemColors.ControlText;
            driveDiagControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            driveDiagControl1.Dock = DockStyle.Fill;
            driveDiagControl1.HeaderBackColor = Color.Empty;
            driveDiagControl1.HeaderFont = null;
            driveDiagControl1.HeaderForeColor = Color.Empty;
            driveDiagControl1.Location = new Point(0, 0);

            driveDiagControl1.Name = "driveDiagControl1";
            driveDiagControl1.Size = new Size(542, 387);
            driveDiagControl1.TabIndex = 0;
            driveDiagControl1.TabStop = false;
            // 
            // DriveDiagScreen
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(driveDiagControl1);
            Name = "DriveDiagScreen";
            Size = new Size(542, 387);
            ResumeLayout(false);
        }
        #endregion
    }
}
