/*
 * Shows the contour state of the active channel in one label that fills the control. When a
 * channel is set, the control subscribes to its ChanContourInfoChanged event and also reads the
 * current info once. Each update is passed to the UI thread with BeginInvoke, and
 * InternalChangeContourInfo then builds the text and colours. A right-click opens a menu, but only
 * while the server is connected. Its Info item reads every buffered contour record from the server
 * and shows the X, Y and Z positions in a message box. A double-click on the label is passed on as
 * DClick.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class ChanContourControlLab : AbstractChanControlLab
    {
        /// <summary>
        /// The handler is wired once in the constructor. The menu items are rebuilt each time the
        /// menu is shown.
        /// </summary>
        protected ContextMenuStrip _contextmenuStrip;
        /// <summary>
        /// Each menu item stores its type in ToolStripItem.Tag, so ItemClicked can tell which entry
        /// was chosen.
        /// </summary>
        protected enum ContextMenuItemTypes
        {
            Info
        }

        #region Window Controls
        private Label labelState;
        private System.ComponentModel.IContainer components;
        #endregion Window Controls

        /// <summary>
        /// Raised when the label is double-clicked; the sender is this control, not the label.
        /// </summary>
        public event EventHandler<EventArgs> DClick;

        /// <summary>
        /// The last info applied by InternalChangeContourInfo. It is written only on the UI thread.
        /// </summary>
        protected ChanContourInfo _cci;

        /// <summary>
        /// The location of the last right-click, used as the menu's position.
        /// </summary>
        protected System.Drawing.Point _pt_contextMenu;

        public ChanContourControlLab()
        {
            InitializeComponent();

            _pt_contextMenu = new System.Drawing.Point();
            _contextmenuStrip = new ContextMenuStrip();
            // Subscribed only here. ViewContextMenu replaces the items but never adds another
            // handler, so clicks are not handled twice.
            _contextmenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(_contextmenuStrip_ItemClicked);
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelState = new Label();
            this.SuspendLayout();
            // 
            // labelState
            // 
            this.labelState.Dock = DockStyle.Fill;
            this.labelState.Location = new System.Drawing.Point(59, 0);
            this.labelState.Name = "labelState";
            this.labelState.Padding = new Padding(5, 0, 0, 0);
            this.labelState.Size = new System.Drawing.Size(101, 58);
            this.labelState.TabIndex = 0;
            this.labelState.Text = "";
            this.labelState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelState.DoubleClick += new System.EventHandler(this.labelState_DoubleClick);
            this.labelState.MouseDown += new MouseEventHandler(labelState_MouseDown);
            // 
            // ChannelContourControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.labelState);
            this.DoubleBuffered = true;
            this.Margin = new Padding(0);
            this.Name = "ChanContourControl";
            this.Size = new System.Drawing.Size(160, 58);
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code

        private void labelState_DoubleClick(object sender, EventArgs e)
        {
            // Exceptions from subscribers are swallowed, so a failing handler does not reach the
            // WinForms event dispatch.
            try
            {
                if (DClick != null)
                    DClick(this, new EventArgs());
            }
            catch { }
        }

        /// <summary> 
        /// Clean up any resources being used.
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
        /// Returns early for the same channel, so the handler is never attached twice. The old
        /// channel is detached before it is replaced, so it stops pushing updates into this
        /// control.
        /// </summary>
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            if (_activeChannel == channel)
                return;
            if (_activeChannel != null)
                _activeChannel.ChanContourInfoChanged -= new OnChangeChanContourInfo(_activeChannel_ChanContourInfoChanged);

            _activeChannel = channel;
            if (_activeChannel != null)
                _activeChannel.ChanContourInfoChanged += new OnChangeChanContourInfo(_activeChannel_ChanContourInfoChanged);

            if (_activeChannel != null)
            {
                ChanContourInfo cci = null;
                // Reads the current state once. If the read fails, the label keeps its previous
                // text until the next change event.
                if (_activeChannel.GetChanContourInfo(out cci) == ErrorCodes.NoError)
                    SafeChangeContourInfo(cci);
            }
        }  // SetChannel

        #region Handlers

        /// <summary>
        /// Runs on whatever thread the channel raises the event on; SafeChangeContourInfo moves the
        /// work to the UI thread.
        /// </summary>
        void _activeChannel_ChanContourInfoChanged(object sender, ChanContourInfo args)
        {
            try
            {
                SafeChangeContourInfo(args);
            }
            catch { }
        }
        #endregion Handlers

        #region Change... functions
        protected void SafeChangeContourInfo(ChanContourInfo cci)
        {
            // A null info is ignored, so the label keeps showing the last state.
            if (cci == null)
                return;

            // Off the UI thread the update is queued and this method returns before the label
            // changes.
            if (this.InvokeRequired)
            {
                DlgUpdateChanContourInfo invokefunc = new DlgUpdateChanContourInfo(InternalChangeContourInfo);
                this.BeginInvoke(invokefunc, new Object[] { cci });
            }
            else
                InternalChangeContourInfo(cci);
        }

        protected delegate void DlgUpdateChanContourInfo(ChanContourInfo args);
        protected void InternalChangeContourInfo(ChanContourInfo cci)
        {
            string _text = "";
            string _shortTxt = "";
            System.Drawing.Color textCol = System.Drawing.Color.Black;
            System.Drawing.Color backCol = System.Drawing.Color.White;
            // The channel's previous mode as short text, appended to most states below.
            string _chState = EnumUtilities.GetChannelModeShortString(cci.prev_chan_mode);

            _cci = cci;
            // EnumUtilities supplies the short text for the state and a pair of colours.
            EnumUtilities.GetChanContourInfo(cci.ccs, out _shortTxt, out backCol, out textCol);
            labelState.ForeColor = backCol;
            labelState.BackColor = textCol;
            switch (_cci.ccs)
            {
                case ChannelContourStates.CanBeContourInterrupted:
                    _text = _shortTxt + ", " + _chState;
                    labelState.Text = _text;
                    break;
                // Adds how full the buffer is. For example, cur 150 and max 600 give 150*100/600 =
                // 25.0, so the text is ", 150/600 (25.0 %), mode". A max of 0 leaves the
                // percentage at 0.0, which avoids a division by zero.
                case ChannelContourStates.ContourInterrupted:
                    double fccperc = 0;
                    if (cci.max_data_size != 0)
                        fccperc = (double)((double)cci.cur_data_size * 100.0 / (double)cci.max_data_size);
                    _text = _shortTxt + String.Format(
                        ", {0}/{1} ({2} %), {3}",
                        cci.cur_data_size.ToString(),
                        cci.max_data_size.ToString(),
                        fccperc.ToString("F1"),
                        _chState);
                    labelState.Text = _text;
                    break;
                case ChannelContourStates.ContourInterrupted_full_buffer:
                    _text = _shortTxt + ", " + _chState;
                    labelState.Text = _text;
                    break;
                case ChannelContourStates.ReturnToContour:
                    _text = _shortTxt + ", " + _chState;
                    labelState.Text = _text;
                    break;
                case ChannelContourStates.ReturnToContour_run:
                    _text = _shortTxt + ", " + _chState;
                    labelState.Text = _text;
                    break;

                // States not listed above show only the short text, without the channel mode.
                default:
                    labelState.Text = _shortTxt;
                    break;
            }
        }

        #endregion Change... functions

        #region Control Functions

        /// <summary>
        /// The label is given the whole client area, then a repaint is requested.
        /// </summary>
        protected override void ReallocateControls()
        {
            int _clientWidth = this.ClientSize.Width;
            int _clientHeight = this.ClientSize.Height;
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, _clientWidth, _clientHeight);
            labelState.Bounds = rect;
            this.Invalidate();
        }

        #endregion Control Functions


        #region Low-Level Functions

        /// <summary>
        /// Detaches the contour event so this control no longer receives updates. _activeChannel
        /// itself is left as it is.
        /// </summary>
        protected override void InternalDestroyControl()
        {
            if (_activeChannel != null)
                _activeChannel.ChanContourInfoChanged -= new OnChangeChanContourInfo(_activeChannel_ChanContourInfoChanged);
        }
        #endregion Low-Level Functions


        /// <summary>
        /// Only the right button opens the menu; other buttons are ignored.
        /// </summary>
        private void labelState_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                _pt_contextMenu = e.Location;
                ViewContextMenu();
                return;
            }
        }
        private void ViewContextMenu()
        {
            // No menu appears without a connected server, so ShowRtcBuffer is never offered while
            // offline.
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected)
                return;
            _contextmenuStrip.Items.Clear();
            _contextmenuStrip.Items.Add("Info").Tag = ContextMenuItemTypes.Info;
            _contextmenuStrip.Show(this, _pt_contextMenu, ToolStripDropDownDirection.Default);
        }

        /// <summary>
        /// The cast expects each item to carry a ContextMenuItemTypes tag, as ViewContextMenu sets.
        /// </summary>
        private void _contextmenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            _contextmenuStrip.Hide();

            ToolStripItem item = e.ClickedItem;
            if (item == null)
                return;
            ContextMenuItemTypes mitem = (ContextMenuItemTypes)item.Tag;

            if (mitem == ContextMenuItemTypes.Info)
            {
                ShowRtcBuffer();
            }
        }

        /// <summary>
        /// Reads the contour info fresh from the server rather than using _cci. It then reads
        /// records 0 to cur_data_size-1 one at a time and skips any record whose read fails.
        /// Nothing is shown if a check fails or the buffer is empty.
        /// </summary>
        protected void ShowRtcBuffer()
        {
            ChanContourInfo cci = null;
            if (_Server == null || _Server.NcFunctions == null ||
                _activeChannel == null || _Server.ConnectState != ConnectStates.Connected)
                return;
            if (_Server.NcFunctions.GetChannelContourInfo(_activeChannel.Number, out cci) != ErrorCodes.NoError)
                return;
            if (cci == null || cci.cur_data_size == 0)
                return;
            double dXPos = 0;
            double dYPos = 0;
            double dZPos = 0;
            bool isXPosAdded = false;
            bool isYPosAdded = false;
            bool isZPosAdded = false;

            AbstractDrivesList ardl = _Server.DrivesList; 
            AbstractDrive ardr = null;
            string str = "";

            if (ardl == null || ardl.GetCount() <= 0)
                return;
            for (UInt32 cnt = 0; cnt < cci.cur_data_size; cnt++)
            {
                DrivesReposCmdData_t ddd= new DrivesReposCmdData_t();
                if (_Server.NcFunctions.GetChannelContourData(_activeChannel.Number, cnt, out ddd) != ErrorCodes.NoError)
                    continue;

                isXPosAdded = false;
                isYPosAdded = false;
                isZPosAdded = false;
                // Scans 32 position slots. Slot i is matched to drive i in the server's
                // DrivesList. Unused slots, and drives with no axis name, are skipped.
                for (int i = 0; i < 32; i++)
                {
                    if (ddd.positions[i]._used == 0)
                        continue;
                    ardr = ardl.GetAt(i);
                    if (ardr == null || ardr.AxisMP == null || String.IsNullOrEmpty(ardr.AxisMP.AxName))
                        continue;
                    // Only axes named exactly X, Y or Z are printed. The value is the raw _pos
                    // times the drive's PosDiscr; for example, 12500 * 0.001 prints "X 12.500 ".
                    switch (ardr.AxisMP.AxName)
                    {
                        case "X":
                            dXPos = ddd.positions[i]._pos * ardr.PosDiscr;
                            isXPosAdded = true;
                            str += "X " + dXPos.ToString("F3") + " ";
                            break;
                        case "Y":
                            dYPos = ddd.positions[i]._pos * ardr.PosDiscr;
                            isYPosAdded = true;
                            str += "Y " + dYPos.ToString("F3") + " ";
                            break;
                        case "Z":
                            dZPos = ddd.positions[i]._pos * ardr.PosDiscr;
                            isZPosAdded = true;
                            str += "Z " + dZPos.ToString("F3") + " ";
                            break;
                    }
                }

                // A line break is added only after a record that gave at least one coordinate, so
                // empty records add no blank lines.
                if (isXPosAdded || isYPosAdded || isZPosAdded)
                    str += "\r\n";
            }

            // If no record gave X, Y or Z, the text is empty and the box shows only its title.
            MessageBox.Show(this, str, "RTC");
        }


    } // class
}
