/*
 * Shows the active channel's program in a LabProgramControl, with a header strip above it that
 * shows the program's filename. NcDataUpdate reads the filename from the program control and,
 * under the GUI lock, raises _data_changed when it differs from the cached one. GuiUpdate then
 * copies the cached name into the header and clears the flag. The two inner controls enter
 * _ChildControls only in InitControl, and changing TwoChannelsMode walks that list to pass the
 * mode on. In two-channel mode UpdateControls shrinks the header and scales both fonts by the
 * ratio of the two grid heights.
 */
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Linq;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Контрол, предназначенный для отображения
    /// выполняемых программ. Этот контрол, в отличие
    /// от LabProgramControl, выполняет также отображение
    /// некоторых элементов управления (каковыми, например,
    /// являются label).
    /// </summary>
    public class ProgramViewControl : BaseAppChanNcControl, ITwoChannelViewControl
    {
        /// <summary>
        /// This is the last filename cached by NcDataUpdate; GuiUpdate reads it, and both methods
        /// touch it only under LockGui.
        /// </summary>
        string _Filename = "";
        bool _TwoChannelsMode = false;
        private System.ComponentModel.IContainer components = null;
        private LabProgramControl chanProgramControl1;
        private DravoTra.BaseControlPanel labelHeader;
        bool _ShowNumbers = true;

        public bool ShowNumbers
        {
            get { return _ShowNumbers; }
            set
            {
                _ShowNumbers = value;
                chanProgramControl1.ShowNumbers = _ShowNumbers;
            }
        }

        public ProgramViewControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        public bool TwoChannelsMode
        {
            get { return _TwoChannelsMode; }
            set
            {
                // Returning on an unchanged value skips the child propagation and the new Font
                // objects that UpdateControls would build.
                if (_TwoChannelsMode == value)
                    return;
                _TwoChannelsMode = value;
                // Only children that implement ITwoChannelViewControl are told of the mode change.
                foreach (ITwoChannelViewControl viewControl in _ChildControls.OfType<ITwoChannelViewControl>())
                    viewControl.TwoChannelsMode = _TwoChannelsMode;
                UpdateControls();
            } // set
        } //TwoChannelsMode

        public AbstractChannel ActiveChannel
        {
            get { return _activeChannel; }
            set
            {
                _activeChannel = value;
                // The channel is kept in the base field that NcDataUpdate checks, and it is also
                // passed to the program control that supplies the filename.
                this.chanProgramControl1.ActiveChannel = value;
            } // set
        } // ActiveChannel

        private void UpdateControls()
        {
            labelHeader.Height = _TwoChannelsMode ? ScreenManager.Instance.SettingsContainer.InterfaceSettings.TwoChannelsControlGridHeight : ScreenManager.Instance.SettingsContainer.InterfaceSettings.StandartControlGridHeight;
            InterfaceSettings interfaceSettings = ScreenManager.Instance.SettingsContainer.InterfaceSettings;
            if (_TwoChannelsMode)
            {
                // Example: a two-channel grid height of 24 against a standard height of 32 gives
                // 0.75, so a 16-point header font becomes 12-point.
                float sizeMul = (float)interfaceSettings.TwoChannelsControlGridHeight / (float)interfaceSettings.StandartControlGridHeight;
                HeaderFont = new Font(interfaceSettings.HeaderFont.FontFamily, interfaceSettings.HeaderFont.Size * sizeMul, interfaceSettings.HeaderFont.Style);
                ControlFont = new Font(interfaceSettings.ControlFont.FontFamily, interfaceSettings.ControlFont.Size * sizeMul, interfaceSettings.ControlFont.Style);
            }
            else
            {
                // Outside two-channel mode the settings' own Font objects are assigned directly,
                // not copies of them.
                HeaderFont = interfaceSettings.HeaderFont;
                ControlFont = interfaceSettings.ControlFont;
            }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            labelHeader.ShowOnlyTail = true;
            // Both inner controls are added to _ChildControls here, so mode propagation over that
            // list reaches them only after InitControl.
            _ChildControls.Add(chanProgramControl1);
            _ChildControls.Add(labelHeader);
            return ErrorCodes.NoError;
        } //InitControl

        public override PcNcTerminalCommon.FontSizeKind CurrentCtrlFontSizeKind
        {
            get { return base.CurrentCtrlFontSizeKind; }
            set
            {
                // An unchanged kind returns early, so nothing is forwarded to the program control.
                if (CurrentCtrlFontSizeKind == value)
                    return;
                base.CurrentCtrlFontSizeKind = value;
                this.chanProgramControl1.CurrentCtrlFontSizeKind = value;
            }
        } // CurrentCtrlFontSizeKind

        override public void NcDataUpdate()
        {
            // Obtain the filename of the executable program, regardless it comung from the interpretatot or from the memory
            string tempstring = "";
            // The filename is read only while the server is connected and there is an active
            // channel with a stack. Otherwise the empty string is cached, which clears the header
            // at the next GuiUpdate.
            if (_server != null && _server.NcFunctions != null && _activeChannel != null && _activeChannel.Stack != null && _server.ConnectState == EvvaVo.ConnectStates.Connected)
            {
                tempstring = chanProgramControl1.Filename;
            }
            LockGui();
            // Only a changed name sets _data_changed, so repeated reads of the same name leave the
            // flag as GuiUpdate last left it.
            if (_Filename != tempstring)
            {
                _Filename = tempstring;
                _data_changed = true;
            } // if
            UnlockGui();
        } // NcDataUpdate

        override public void GuiUpdate()
        {
            LockGui();
            // The flag is cleared first, and the header text is written only when it differs from
            // the cached name.
            _data_changed = false;
            if (labelHeader.HeaderText != _Filename)
                labelHeader.HeaderText = _Filename;
            UnlockGui();
        } // GuiUpdate

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chanProgramControl1 = new DravoTra.LabProgramControl();
            this.labelHeader = new DravoTra.BaseControlPanel();
            this.SuspendLayout();
            // 
            // chanProgramControl1
            // 
            this.chanProgramControl1.Active = false;
            this.chanProgramControl1.ActiveChannel = null;
            this.chanProgramControl1.BackColor = System.Drawing.SystemColors.Control;
            this.chanProgramControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.chanProgramControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.chanProgramControl1.ControlFontLargeSize = 1.25F;
            this.chanProgramControl1.ControlFontSmallSize = 0.75F;
            this.chanProgramControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.chanProgramControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.chanProgramControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chanProgramControl1.Enabled = false;
            this.chanProgramControl1.FirstVisibleRowIndent = 2;
            this.chanProgramControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.chanProgramControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.chanProgramControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.chanProgramControl1.HeaderFont = null;
            this.chanProgramControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.chanProgramControl1.Location = new System.Drawing.Point(0, 32);
            this.chanProgramControl1.Name = "chanProgramControl1";
            this.chanProgramControl1.Size = new System.Drawing.Size(242, 301);
            this.chanProgramControl1.TabIndex = 0;
            this.chanProgramControl1.TabStop = false;
            // 
            // labelHeader
            // 
            this.labelHeader.Active = false;
            this.labelHeader.BackColor = System.Drawing.SystemColors.Control;
            this.labelHeader.ControlBackColor = System.Drawing.SystemColors.Control;
            this.labelHeader.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelHeader.ControlFontLargeSize = 1.25F;
            this.labelHeader.ControlFontSmallSize = 0.75F;
            this.labelHeader.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.labelHeader.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.labelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelHeader.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelHeader.HeaderBackColor = System.Drawing.Color.Empty;
            this.labelHeader.HeaderFont = null;
            this.labelHeader.HeaderForeColor = System.Drawing.Color.Empty;
            this.labelHeader.HeaderText = "";
            this.labelHeader.Location = new System.Drawing.Point(0, 0);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(242, 32);
            this.labelHeader.TabIndex = 1;
            this.labelHeader.TabStop = false;
            // 
            // ProgramViewControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.chanProgramControl1);
            this.Controls.Add(this.labelHeader);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ProgramViewControl";
            this.Size = new System.Drawing.Size(242, 333);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

    } // ProgramViewControl
} // DravoTra
