/*
 * Displays the active G, M, T and D function codes of the active channel as a grid of labels. Each
 * display slot is a GmtdItem that caches the last function number, its formatted text and a
 * changed flag. NcDataUpdate reads the channel's GVector and MTDVector into these items, setting
 * text and flags only for slots whose number differs. GuiUpdate then copies the text of changed
 * items into their labels. Both methods run between LockGui and UnlockGui and share the items and
 * the _data_changed flag. UpdateInterfaceSettings applies the font and colour, and the Resize
 * handler sizes the two T/D stacks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    public class GVectorControl : BaseAppChanNcControl
    {
        /// <summary>
        /// One display slot. It caches the last function number seen, the text built from it and
        /// whether its label still needs that text. label may stay null for slots that have no
        /// control on screen.
        /// </summary>
        public class GmtdItem
        {
            public Label label;
            public string text;
            public bool changed;
            /// <summary>
            /// -1 means no function is active. NcDataUpdate compares incoming numbers against this
            /// value, so the text is rebuilt only when the number actually changes.
            /// </summary>
            public short func_num;

            /// <summary>
            /// The label starts null and is wired later by the owning control. Reset marks the slot
            /// changed, so its first GuiUpdate writes the empty text.
            /// </summary>
            public GmtdItem()
            {
                this.label = null;
                this.Reset();
            }

            public void Reset()
            {
                this.text = "";
                this.changed = true;
                this.func_num = -1;
            }
        }

        /// <summary>
        /// Slot arrays indexed like the channel vectors. _GArray has 64 slots but only the first 30
        /// get labels. _MArray has 16 slots and 15 labels, and _TArray and _DArray have two labels
        /// in four slots. Slots without a label still track numbers but are never drawn.
        /// </summary>
        protected GmtdItem[] _GArray;
        protected GmtdItem[] _MArray;
        protected GmtdItem[] _TArray;
        protected GmtdItem[] _DArray;

        public GVectorControl() : base()
        {
            // The arrays are filled before InitializeComponent, and labels are attached only after
            // it, because the Label controls exist only once InitializeComponent has run.
            _GArray = new GmtdItem[64];
            for (int i = 0; i < _GArray.Length; i++)
            {
                _GArray[i] = new GmtdItem();
            }

            _MArray = new GmtdItem[16];
            for (int i = 0; i < _MArray.Length; i++)
            {
                _MArray[i] = new GmtdItem();
            }

            _TArray = new GmtdItem[4];
            for (int i = 0; i < _TArray.Length; i++)
            {
                _TArray[i] = new GmtdItem();
            }

            _DArray = new GmtdItem[4];
            for (int i = 0; i < _DArray.Length; i++)
            {
                _DArray[i] = new GmtdItem();
            }

            InitializeComponent();

            // Double-buffering the table panels reduces flicker when many label texts change in
            // one GuiUpdate.
            WinFormsUtilities.SetDoubleBuffered(tableLayoutPanel1);
            WinFormsUtilities.SetDoubleBuffered(tableLayoutPanelT1);
            WinFormsUtilities.SetDoubleBuffered(tableLayoutPanelT2);
            WinFormsUtilities.SetDoubleBuffered(tableLayoutPanelM);
            WinFormsUtilities.SetDoubleBuffered(tableLayoutPanelG);

            // The wiring order is the mapping from vector index to screen cell: GLabel1 shows
            // group index 0, GLabel30 shows index 29. Their layout positions are set in
            // InitializeComponent.
            _GArray[0].label = GLabel1;
            _GArray[1].label = GLabel2;
            _GArray[2].label = GLabel3;
            _GArray[3].label = GLabel4;
            _GArray[4].label = GLabel5;
            _GArray[5].label = GLabel6;
            _GArray[6].label = GLabel7;
            _GArray[7].label = GLabel8;
            _GArray[8].label = GLabel9;
            _GArray[9].label = GLabel10;
            _GArray[10].label = GLabel11;
            _GArray[11].label = GLabel12;
            _GArray[12].label = GLabel13;
            _GArray[13].label = GLabel14;
            _GArray[14].label = GLabel15;
            _GArray[15].label = GLabel16;
            _GArray[16].label = GLabel17;
            _GArray[17].label = GLabel18;
            _GArray[18].label = GLabel19;
            _GArray[19].label = GLabel20;
            _GArray[20].label = GLabel21;
            _GArray[21].label = GLabel22;
            _GArray[22].label = GLabel23;
            _GArray[23].label = GLabel24;
            _GArray[24].label = GLabel25;
            _GArray[25].label = GLabel26;
            _GArray[26].label = GLabel27;
            _GArray[27].label = GLabel28;
            _GArray[28].label = GLabel29;
            _GArray[29].label = GLabel30;

            _MArray[0].label = MLabel1;
            _MArray[1].label = MLabel2;
            _MArray[2].label = MLabel3;
            _MArray[3].label = MLabel4;
            _MArray[4].label = MLabel5;
            _MArray[5].label = MLabel6;
            _MArray[6].label = MLabel7;
            _MArray[7].label = MLabel8;
            _MArray[8].label = MLabel9;
            _MArray[9].label = MLabel10;
            _MArray[10].label = MLabel11;
            _MArray[11].label = MLabel12;
            _MArray[12].label = MLabel13;
            _MArray[13].label = MLabel14;
            _MArray[14].label = MLabel15;

            _TArray[0].label = TLabel1;
            _TArray[1].label = TLabel2;
            // Only two T and two D labels exist, so T/D slots 2 and 3 stay unlabelled. ClearLabels
            // and GuiUpdate skip them when touching controls.
            _TArray[2].label = null;
            _TArray[3].label = null;

            _DArray[0].label = DLabel1;
            _DArray[1].label = DLabel2;
            _DArray[2].label = null;
            _DArray[3].label = null;

            // Marks every slot changed with empty text, so the first GuiUpdate replaces the
            // designer placeholder texts such as "G01" or "M3" with blanks.
            ClearLabels();
        }

        private bool _GVectorVisible = true;
        /// <summary>
        /// Toggles only the G labels; the M, T and D labels keep their visibility. The value is
        /// applied at once through UpdateVectorsVisibility.
        /// </summary>
        public bool GVectorVisible
        {
            get
            {
                return _GVectorVisible;
            }
            set
            {
                _GVectorVisible = value;
                UpdateVectorsVisibility();
            }
        }

        private void UpdateVectorsVisibility()
        {
            foreach (GmtdItem item in _GArray)
            {
                if (item != null && item.label != null)
                {
                    item.label.Visible = _GVectorVisible;
                }
            }
        }

        /// <summary>
        /// Builds the display name for one G group. groupIndex is the slot index in GVector, and
        /// func_num is that group's active number. A negative number yields "", and certain groups
        /// map certain numbers to fixed names. Everything else becomes a letter plus the number
        /// padded to two digits: group 0 with 1 gives "G01", group 10 with 32 gives "CSPL", group
        /// 10 with 5 gives "G05", and group 21 with 600 gives "TOFF".
        /// </summary>
        private string PrepareGVectorActiveNameForGroup(int groupIndex, short func_num)
        {
            string funcname = "";
            if (func_num < 0)
            {
                return funcname;
            }

            // Groups 19 and 25 use the prefix 'P' instead of 'G'. They have no named cases below
            // and fall to the default branch, so group 19 with 5 gives "P05".
            char gchar = 'G';
            if (groupIndex == 19)
            {
                gchar = 'P';
            }
            else if (groupIndex == 25)
            {
                gchar = 'P';
            }

            switch (groupIndex)
            {
                case 10:
                    switch (func_num)
                    {
                        case 31:
                            funcname = "ASPL";
                            break;
                        case 32:
                            funcname = "CSPL";
                            break;
                        case 33:
                            funcname = "BSPL";
                            break;
                        default:
                            // The "00" format only pads, so numbers of three or more digits appear
                            // in full, e.g. "G600" for an unnamed number in another group.
                            funcname = gchar + func_num.ToString("00");
                            break;
                    }
                    break;

                case 21:
                    switch (func_num)
                    {
                        case 600:
                            funcname = "TOFF";
                            break;
                        case 601:
                            funcname = "TORI";
                            break;
                        default:
                            funcname = gchar + func_num.ToString("00");
                            break;
                    }
                    break;

                case 22:
                    switch (func_num)
                    {
                        case 605:
                            funcname = "OELR";
                            break;
                        case 606:
                            funcname = "ORPY";
                            break;
                        default:
                            funcname = gchar + func_num.ToString("00");
                            break;
                    }
                    break;


                case 23:
                    switch (func_num)
                    {
                        case 608:
                            funcname = "OAXS";
                            break;
                        case 609:
                            funcname = "OVCT";
                            break;
                        case 610:
                            funcname = "OPTH";
                            break;
                        default:
                            funcname = gchar + func_num.ToString("00");
                            break;
                    }
                    break;


                case 28:
                    switch (func_num)
                    {
                        case 614:
                            funcname = "OWKS";
                            break;
                        case 615:
                            funcname = "OMKS";
                            break;
                        default:
                            funcname = gchar + func_num.ToString("00");
                            break;
                    }
                    break;


                case 30:
                    switch (func_num)
                    {
                        case 660:
                            funcname = "BRSK";
                            break;
                        case 661:
                            funcname = "SOFT";
                            break;
                        default:
                            funcname = gchar + func_num.ToString("00");
                            break;
                    }
                    break;

                case 31:
                    switch (func_num)
                    {
                        case 665:
                            funcname = "2DF";
                            break;
                        case 666:
                            funcname = "3DF";
                            break;
                        case 667:
                            funcname = "3DFF";
                            break;
                        case 668:
                            funcname = "3DFS";
                            break;
                        case 669:
                            funcname = "3DC";
                            break;
                        case 670:
                            funcname = "3DCC";
                            break;
                        case 671:
                            funcname = "3DCD";
                            break;
                        default:
                            funcname = gchar + func_num.ToString("00");
                            break;
                    }
                    break;

                // Group 27 has a single named number, so it uses an if instead of a nested switch.
                case 27:
                    if (func_num == 34)
                    {
                        funcname = "SPLBR";
                    }
                    else
                    {
                        funcname = gchar + func_num.ToString("00");
                    }
                    break;

                default:
                    funcname = gchar + func_num.ToString("00");
                    break;
            }

            return funcname;
        }

        /// <summary>
        /// Blanks every slot and resets its number to -1. Any later nonnegative number from the
        /// channel then counts as a change and is redrawn. G and M slots are always flagged, while
        /// T and D slots are flagged only when they have a label.
        /// </summary>
        private void ClearLabels()
        {
            foreach (GmtdItem item in _GArray)
            {
                item.text = "";
                item.func_num = -1;
                item.changed = true;
            }

            foreach (GmtdItem item in _MArray)
            {
                item.text = "";
                item.func_num = -1;
                item.changed = true;
            }

            foreach (GmtdItem item in _TArray)
            {
                item.text = "";
                item.func_num = -1;
                if (item.label != null)
                {
                    item.changed = true;
                }
            }

            foreach (GmtdItem item in _DArray)
            {
                item.text = "";
                item.func_num = -1;
                if (item.label != null)
                {
                    item.changed = true;
                }
            }
        }

        /// <summary>
        /// Read only in UpdateInterfaceSettings, so changing it takes effect at the next settings
        /// update.
        /// </summary>
        public bool SmallGVectorFont { get; set; }

        /// <summary>
        /// Picks the small or normal G-vector font, then applies that font and the control
        /// foreground colour to every wired label in all four groups. Unwired slots are skipped.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
        {
            base.UpdateInterfaceSettings(InterfaceSettings);

            this.ControlFont = SmallGVectorFont ? InterfaceSettings.GVectorFontSmall : InterfaceSettings.GVectorFont;

            foreach (var item in _GArray)
            {
                if (item.label != null)
                {
                    item.label.Font = this.ControlFont;
                    item.label.ForeColor = InterfaceSettings.ControlForeColor;
                }
            }

            foreach (var item in _MArray)
            {
                if (item.label != null)
                {
                    item.label.Font = this.ControlFont;
                    item.label.ForeColor = InterfaceSettings.ControlForeColor;
                }
            }

            foreach (var item in _TArray)
            {
                if (item.label != null)
                {
                    item.label.Font = this.ControlFont;
                    item.label.ForeColor = InterfaceSettings.ControlForeColor;
                }
            }

            foreach (var item in _DArray)
            {
                if (item.label != null)
                {
                    item.label.Font = this.ControlFont;
                    item.label.ForeColor = InterfaceSettings.ControlForeColor;
                }
            }

            // Hides both T/D stacks when the layout setting asks for it. When the setting is off,
            // their visibility is left as it is.
            if (Singleton<SettingsContainer>.Instance.LayoutSettings.HideTString)
            {
                tableLayoutPanelT1.Visible = false;
                tableLayoutPanelT2.Visible = false;
            }
        }

        /// <summary>
        /// Polls the active channel and updates the slot cache without touching any label text.
        /// GuiUpdate then draws the flagged slots.
        /// </summary>
        public override void NcDataUpdate()
        {
            // If there is no server, channel list, active channel or G vector, or the G vector
            // length differs from the 64 slots, every slot is blanked and the method returns
            // without taking the GUI lock.
            if (_server == null || _server.ChanList == null || _activeChannel == null || _activeChannel.GVector == null ||
                _activeChannel.GVector.Length != _GArray.Length)
            {
                ClearLabels();
                return;
            }

            LockGui();

            AbstractChannelGMTDVectorData item;

            // Each G group index maps directly to _GArray. Null entries are skipped and leave the
            // previous display in place.
            for (int i = 0; i < _activeChannel.GVector.Length; i++)
            {
                item = (AbstractChannelGMTDVectorData)_activeChannel.GVector.GetAt(i);
                if (item == null)
                {
                    continue;
                }

                if (i >= 64)
                {
                    continue;
                }

                GmtdItem ui = _GArray[i];
                // The text is rebuilt only when the number changes, so unchanged groups cost
                // nothing and keep their changed flag as it was.
                if (ui.func_num != item.FuncNum)
                {
                    ui.func_num = item.FuncNum;
                    ui.changed = true;
                    _data_changed = true;
                    ui.text = PrepareGVectorActiveNameForGroup(i, ui.func_num);
                }
            }

            // MTDVector is split by index: 0–15 are M slots, 16–19 are T slots (index 16 goes to
            // _TArray[0]), 20–23 are D slots, and 24 or higher is ignored.
            for (int i = 0; i < _activeChannel.MTDVector.Length; i++)
            {
                item = (AbstractChannelGMTDVectorData)_activeChannel.MTDVector.GetAt(i);
                if (item == null)
                {
                    continue;
                }

                if (i >= 24)
                {
                    continue;
                }

                GmtdItem ui = null;
                string text = "";
                if (i < 16)
                {
                    ui = _MArray[i];

                    if (ui == null)
                    {
                        continue;
                    }

                    // For M, zero is a valid code and shows as "M00"; only negative numbers give
                    // an empty text.
                    if (item.FuncNum < 0)
                    {
                        text = "";
                    }
                    else
                    {
                        text = "M" + item.FuncNum.ToString("00");
                    }
                }
                else if (i < 20)
                {
                    ui = _TArray[i - 16];

                    if (ui == null)
                    {
                        continue;
                    }

                    // For T and D, zero is shown as empty as well as negatives. T5 gives "T05",
                    // and D17 gives "D17".
                    if (item.FuncNum <= 0)
                    {
                        text = "";
                    }
                    else
                    {
                        text = "T" + item.FuncNum.ToString("00");
                    }
                }
                else if (i < 24)
                {
                    ui = _DArray[i - 20];

                    if (ui == null)
                    {
                        continue;
                    }

                    if (item.FuncNum <= 0)
                    {
                        text = "";
                    }
                    else
                    {
                        text = "D" + item.FuncNum.ToString("00");
                    }
                }

                // Change detection uses the number, not the text. A T number moving from -1 to 0
                // still flags the slot, but its text stays "".
                if (ui != null && ui.func_num != item.FuncNum)
                {
                    ui.func_num = item.FuncNum;
                    ui.changed = true;
                    _data_changed = true;
                    ui.text = text;
                }
            }

            UnlockGui();
        }

        /// <summary>
        /// Clears _data_changed and pushes the cached text of each flagged slot to its label. The
        /// flag is reset even when a slot has no label, so unlabelled slots do not stay pending.
        /// Comparing against label.Text avoids setting an identical text and the repaint that would
        /// follow.
        /// </summary>
        public override void GuiUpdate()
        {
            LockGui();

            _data_changed = false;

            foreach (var item in _GArray)
            {
                if (item.changed)
                {
                    item.changed = false;
                    if (item.label != null && item.label.Text != item.text)
                    {
                        item.label.Text = item.text;
                    }
                }
            }

            foreach (var item in _MArray)
            {
                if (item.changed)
                {
                    item.changed = false;
                    if (item.label != null && item.label.Text != item.text)
                    {
                        item.label.Text = item.text;
                    }
                }
            }

            foreach (var item in _TArray)
            {
                if (item.changed)
                {
                    item.changed = false;
                    if (item.label != null && item.label.Text != item.text)
                    {
                        item.label.Text = item.text;
                    }
                }
            }

            foreach (var item in _DArray)
            {
                if (item.changed)
                {
                    item.changed = false;
                    if (item.label != null && item.label.Text != item.text)
                    {
                        item.label.Text = item.text;
                    }
                }
            }

            UnlockGui();
        }

        public override void DestroyControl()
        {
            base.DestroyControl();
        }

        /// <summary>
        /// Each T/D stack gets just under half of 80% of the G grid's height. Because of integer
        /// division, a height of 257 gives (int)205.6 = 205, then 205 / 2 = 102, then 102 - 1 =
        /// 101. T1 is docked to the top of its panel and T2 to the bottom, so the gap between them
        /// grows with the control.
        /// </summary>
        private void GVectorControl_Resize(object sender, EventArgs e)
        {
            tableLayoutPanelT1.Height = (int)(tableLayoutPanelG.Height * 0.8) / 2 - 1;
            tableLayoutPanelT2.Height = (int)(tableLayoutPanelG.Height * 0.8) / 2 - 1;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the components container when it exists, then lets the base class release the
        /// child controls.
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
        /// Builds the layout. An outer table holds three columns at 60/29/11 percent: a 6×5 G grid,
        /// a 3×5 M grid, and a panel with two stacks, each holding a T label over a D label. Label
        /// positions in the grids follow the Controls.Add order and cell arguments, not the label
        /// numbers. Placeholder texts set here are cleared by ClearLabels before the first real
        /// update.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanelG = new System.Windows.Forms.TableLayoutPanel();
            this.GLabel9 = new System.Windows.Forms.Label();
            this.GLabel13 = new System.Windows.Forms.Label();
            this.GLabel14 = new System.Windows.Forms.Label();
            this.GLabel11 = new System.Windows.Forms.Label();
            this.GLabel12 = new System.Windows.Forms.Label();
            this.GLabel17 = new System.Windows.Forms.Label();
            this.GLabel18 = new System.Windows.Forms.Label();
            this.GLabel15 = new System.Windows.Forms.Label();
            this.GLabel16 = new System.Windows.Forms.Label();
            this.GLabel10 = new System.Windows.Forms.Label();
            this.GLabel7 = new System.Windows.Forms.Label();
            this.GLabel6 = new System.Windows.Forms.Label();
            this.GLabel1 = new System.Windows.Forms.Label();
            this.GLabel2 = new System.Windows.Forms.Label();
            this.GLabel3 = new System.Windows.Forms.Label();
            this.GLabel4 = new System.Windows.Forms.Label();
            this.GLabel5 = new System.Windows.Forms.Label();
            this.GLabel8 = new System.Windows.Forms.Label();
            this.GLabel19 = new System.Windows.Forms.Label();
            this.GLabel20 = new System.Windows.Forms.Label();
            this.GLabel21 = new System.Windows.Forms.Label();
            this.GLabel22 = new System.Windows.Forms.Label();
            this.GLabel23 = new System.Windows.Forms.Label();
            this.GLabel24 = new System.Windows.Forms.Label();
            this.GLabel25 = new System.Windows.Forms.Label();
            this.GLabel26 = new System.Windows.Forms.Label();
            this.GLabel27 = new System.Windows.Forms.Label();
            this.GLabel28 = new System.Windows.Forms.Label();
            this.GLabel29 = new System.Windows.Forms.Label();
            this.GLabel30 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanelT1 = new System.Windows.Forms.TableLayoutPanel();
            this.TLabel1 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.DLabel1 = new System.Windows.Forms.Label();
            this.tableLayoutPanelT2 = new System.Windows.Forms.TableLayoutPanel();
            this.TLabel2 = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.DLabel2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tableLayoutPanelM = new System.Windows.Forms.TableLayoutPanel();
            this.MLabel13 = new System.Windows.Forms.Label();
            this.MLabel14 = new System.Windows.Forms.Label();
            this.MLabel15 = new System.Windows.Forms.Label();
            this.MLabel11 = new System.Windows.Forms.Label();
            this.MLabel12 = new System.Windows.Forms.Label();
            this.MLabel9 = new System.Windows.Forms.Label();
            this.MLabel10 = new System.Windows.Forms.Label();
            this.MLabel8 = new System.Windows.Forms.Label();
            this.MLabel5 = new System.Windows.Forms.Label();
            this.MLabel4 = new System.Windows.Forms.Label();
            this.MLabel7 = new System.Windows.Forms.Label();
            this.MLabel6 = new System.Windows.Forms.Label();
            this.MLabel2 = new System.Windows.Forms.Label();
            this.MLabel1 = new System.Windows.Forms.Label();
            this.MLabel3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanelG.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanelT1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanelT2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tableLayoutPanelM.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 29F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanelG, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(601, 263);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // tableLayoutPanelG
            // 
            this.tableLayoutPanelG.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanelG.ColumnCount = 6;
            this.tableLayoutPanelG.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanelG.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanelG.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanelG.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanelG.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanelG.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.66667F));
            this.tableLayoutPanelG.Controls.Add(this.GLabel9, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel13, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel14, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel11, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel12, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel17, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel18, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel15, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel16, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel10, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel7, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel6, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel1, 0, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel2, 1, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel3, 2, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel4, 3, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel5, 4, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel8, 5, 0);
            this.tableLayoutPanelG.Controls.Add(this.GLabel19, 0, 1);
            this.tableLayoutPanelG.Controls.Add(this.GLabel20, 1, 1);
            this.tableLayoutPanelG.Controls.Add(this.GLabel21, 2, 1);
            this.tableLayoutPanelG.Controls.Add(this.GLabel22, 3, 1);
            this.tableLayoutPanelG.Controls.Add(this.GLabel23, 4, 1);
            this.tableLayoutPanelG.Controls.Add(this.GLabel24, 5, 1);
            this.tableLayoutPanelG.Controls.Add(this.GLabel25, 0, 2);
            this.tableLayoutPanelG.Controls.Add(this.GLabel26, 1, 2);
            this.tableLayoutPanelG.Controls.Add(this.GLabel27, 2, 2);
            this.tableLayoutPanelG.Controls.Add(this.GLabel28, 3, 2);
            this.tableLayoutPanelG.Controls.Add(this.GLabel29, 4, 2);
            this.tableLayoutPanelG.Controls.Add(this.GLabel30, 5, 2);
            this.tableLayoutPanelG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelG.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;
            this.tableLayoutPanelG.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanelG.Name = "tableLayoutPanelG";
            this.tableLayoutPanelG.RowCount = 5;
            this.tableLayoutPanelG.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelG.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelG.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelG.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelG.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelG.Size = new System.Drawing.Size(354, 257);
            this.tableLayoutPanelG.TabIndex = 5;
            // 
            // GLabel9
            // 
            this.GLabel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel9.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel9.Location = new System.Drawing.Point(117, 52);
            this.GLabel9.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel9.Name = "GLabel9";
            this.GLabel9.Size = new System.Drawing.Size(57, 50);
            this.GLabel9.TabIndex = 32;
            this.GLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel13
            // 
            this.GLabel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel13.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel13.Location = new System.Drawing.Point(1, 103);
            this.GLabel13.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel13.Name = "GLabel13";
            this.GLabel13.Size = new System.Drawing.Size(57, 50);
            this.GLabel13.TabIndex = 31;
            this.GLabel13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel14
            // 
            this.GLabel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel14.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel14.Location = new System.Drawing.Point(59, 103);
            this.GLabel14.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel14.Name = "GLabel14";
            this.GLabel14.Size = new System.Drawing.Size(57, 50);
            this.GLabel14.TabIndex = 30;
            this.GLabel14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel11
            // 
            this.GLabel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel11.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel11.Location = new System.Drawing.Point(233, 52);
            this.GLabel11.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel11.Name = "GLabel11";
            this.GLabel11.Size = new System.Drawing.Size(57, 50);
            this.GLabel11.TabIndex = 29;
            this.GLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel12
            // 
            this.GLabel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel12.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel12.Location = new System.Drawing.Point(291, 52);
            this.GLabel12.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel12.Name = "GLabel12";
            this.GLabel12.Size = new System.Drawing.Size(62, 50);
            this.GLabel12.TabIndex = 28;
            this.GLabel12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel17
            // 
            this.GLabel17.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel17.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel17.Location = new System.Drawing.Point(233, 103);
            this.GLabel17.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel17.Name = "GLabel17";
            this.GLabel17.Size = new System.Drawing.Size(57, 50);
            this.GLabel17.TabIndex = 27;
            this.GLabel17.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel18
            // 
            this.GLabel18.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel18.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel18.Location = new System.Drawing.Point(291, 103);
            this.GLabel18.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel18.Name = "GLabel18";
            this.GLabel18.Size = new System.Drawing.Size(62, 50);
            this.GLabel18.TabIndex = 26;
            this.GLabel18.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel15
            // 
            this.GLabel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel15.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel15.Location = new System.Drawing.Point(117, 103);
            this.GLabel15.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel15.Name = "GLabel15";
            this.GLabel15.Size = new System.Drawing.Size(57, 50);
            this.GLabel15.TabIndex = 25;
            this.GLabel15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel16
            // 
            this.GLabel16.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel16.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel16.Location = new System.Drawing.Point(175, 103);
            this.GLabel16.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel16.Name = "GLabel16";
            this.GLabel16.Size = new System.Drawing.Size(57, 50);
            this.GLabel16.TabIndex = 24;
            this.GLabel16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel10
            // 
            this.GLabel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel10.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel10.Location = new System.Drawing.Point(175, 52);
            this.GLabel10.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel10.Name = "GLabel10";
            this.GLabel10.Size = new System.Drawing.Size(57, 50);
            this.GLabel10.TabIndex = 23;
            this.GLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel7
            // 
            this.GLabel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel7.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel7.Location = new System.Drawing.Point(1, 52);
            this.GLabel7.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel7.Name = "GLabel7";
            this.GLabel7.Size = new System.Drawing.Size(57, 50);
            this.GLabel7.TabIndex = 22;
            this.GLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel6
            // 
            this.GLabel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel6.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel6.Location = new System.Drawing.Point(291, 1);
            this.GLabel6.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel6.Name = "GLabel6";
            this.GLabel6.Size = new System.Drawing.Size(62, 50);
            this.GLabel6.TabIndex = 21;
            this.GLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel1
            // 
            this.GLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel1.ForeColor = System.Drawing.Color.Black;
            this.GLabel1.Location = new System.Drawing.Point(1, 1);
            this.GLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel1.Name = "GLabel1";
            this.GLabel1.Size = new System.Drawing.Size(57, 50);
            this.GLabel1.TabIndex = 1;
            this.GLabel1.Text = "G01";
            this.GLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel2
            // 
            this.GLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel2.Location = new System.Drawing.Point(59, 1);
            this.GLabel2.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel2.Name = "GLabel2";
            this.GLabel2.Size = new System.Drawing.Size(57, 50);
            this.GLabel2.TabIndex = 2;
            this.GLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel3
            // 
            this.GLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel3.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel3.Location = new System.Drawing.Point(117, 1);
            this.GLabel3.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel3.Name = "GLabel3";
            this.GLabel3.Size = new System.Drawing.Size(57, 50);
            this.GLabel3.TabIndex = 3;
            this.GLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel4
            // 
            this.GLabel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel4.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel4.Location = new System.Drawing.Point(175, 1);
            this.GLabel4.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel4.Name = "GLabel4";
            this.GLabel4.Size = new System.Drawing.Size(57, 50);
            this.GLabel4.TabIndex = 4;
            this.GLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel5
            // 
            this.GLabel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel5.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel5.Location = new System.Drawing.Point(233, 1);
            this.GLabel5.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel5.Name = "GLabel5";
            this.GLabel5.Size = new System.Drawing.Size(57, 50);
            this.GLabel5.TabIndex = 5;
            this.GLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel8
            // 
            this.GLabel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel8.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel8.Location = new System.Drawing.Point(59, 52);
            this.GLabel8.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel8.Name = "GLabel8";
            this.GLabel8.Size = new System.Drawing.Size(57, 50);
            this.GLabel8.TabIndex = 6;
            this.GLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel19
            // 
            this.GLabel19.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel19.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel19.Location = new System.Drawing.Point(1, 154);
            this.GLabel19.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel19.Name = "GLabel19";
            this.GLabel19.Size = new System.Drawing.Size(57, 50);
            this.GLabel19.TabIndex = 8;
            this.GLabel19.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel20
            // 
            this.GLabel20.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel20.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel20.Location = new System.Drawing.Point(59, 154);
            this.GLabel20.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel20.Name = "GLabel20";
            this.GLabel20.Size = new System.Drawing.Size(57, 50);
            this.GLabel20.TabIndex = 9;
            this.GLabel20.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel21
            // 
            this.GLabel21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel21.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel21.Location = new System.Drawing.Point(117, 154);
            this.GLabel21.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel21.Name = "GLabel21";
            this.GLabel21.Size = new System.Drawing.Size(57, 50);
            this.GLabel21.TabIndex = 10;
            this.GLabel21.Text = "G94";
            this.GLabel21.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel22
            // 
            this.GLabel22.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel22.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel22.Location = new System.Drawing.Point(175, 154);
            this.GLabel22.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel22.Name = "GLabel22";
            this.GLabel22.Size = new System.Drawing.Size(57, 50);
            this.GLabel22.TabIndex = 11;
            this.GLabel22.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel23
            // 
            this.GLabel23.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel23.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel23.Location = new System.Drawing.Point(233, 154);
            this.GLabel23.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel23.Name = "GLabel23";
            this.GLabel23.Size = new System.Drawing.Size(57, 50);
            this.GLabel23.TabIndex = 12;
            this.GLabel23.Text = "BSPLINE";
            this.GLabel23.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel24
            // 
            this.GLabel24.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel24.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel24.Location = new System.Drawing.Point(291, 154);
            this.GLabel24.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel24.Name = "GLabel24";
            this.GLabel24.Size = new System.Drawing.Size(62, 50);
            this.GLabel24.TabIndex = 13;
            this.GLabel24.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel25
            // 
            this.GLabel25.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel25.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel25.Location = new System.Drawing.Point(1, 205);
            this.GLabel25.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel25.Name = "GLabel25";
            this.GLabel25.Size = new System.Drawing.Size(57, 51);
            this.GLabel25.TabIndex = 15;
            this.GLabel25.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel26
            // 
            this.GLabel26.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel26.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel26.Location = new System.Drawing.Point(59, 205);
            this.GLabel26.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel26.Name = "GLabel26";
            this.GLabel26.Size = new System.Drawing.Size(57, 51);
            this.GLabel26.TabIndex = 16;
            this.GLabel26.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel27
            // 
            this.GLabel27.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel27.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel27.Location = new System.Drawing.Point(117, 205);
            this.GLabel27.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel27.Name = "GLabel27";
            this.GLabel27.Size = new System.Drawing.Size(57, 51);
            this.GLabel27.TabIndex = 17;
            this.GLabel27.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel28
            // 
            this.GLabel28.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel28.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel28.Location = new System.Drawing.Point(175, 205);
            this.GLabel28.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel28.Name = "GLabel28";
            this.GLabel28.Size = new System.Drawing.Size(57, 51);
            this.GLabel28.TabIndex = 18;
            this.GLabel28.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel29
            // 
            this.GLabel29.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel29.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel29.Location = new System.Drawing.Point(233, 205);
            this.GLabel29.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel29.Name = "GLabel29";
            this.GLabel29.Size = new System.Drawing.Size(57, 51);
            this.GLabel29.TabIndex = 19;
            this.GLabel29.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GLabel30
            // 
            this.GLabel30.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GLabel30.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.GLabel30.Location = new System.Drawing.Point(291, 205);
            this.GLabel30.Margin = new System.Windows.Forms.Padding(0);
            this.GLabel30.Name = "GLabel30";
            this.GLabel30.Size = new System.Drawing.Size(62, 51);
            this.GLabel30.TabIndex = 20;
            this.GLabel30.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tableLayoutPanelT1);
            this.panel1.Controls.Add(this.tableLayoutPanelT2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(537, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(61, 257);
            this.panel1.TabIndex = 8;
            // 
            // tableLayoutPanelT1
            // 
            this.tableLayoutPanelT1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanelT1.ColumnCount = 1;
            this.tableLayoutPanelT1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelT1.Controls.Add(this.TLabel1, 0, 0);
            this.tableLayoutPanelT1.Controls.Add(this.panel3, 0, 1);
            this.tableLayoutPanelT1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanelT1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelT1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelT1.Name = "tableLayoutPanelT1";
            this.tableLayoutPanelT1.RowCount = 2;
            this.tableLayoutPanelT1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelT1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelT1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelT1.Size = new System.Drawing.Size(61, 102);
            this.tableLayoutPanelT1.TabIndex = 12;
            // 
            // TLabel1
            // 
            this.TLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLabel1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.TLabel1.Location = new System.Drawing.Point(1, 1);
            this.TLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.TLabel1.Name = "TLabel1";
            this.TLabel1.Size = new System.Drawing.Size(59, 49);
            this.TLabel1.TabIndex = 1;
            this.TLabel1.Text = "T7";
            this.TLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.DLabel1);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(4, 54);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(53, 44);
            this.panel3.TabIndex = 5;
            // 
            // DLabel1
            // 
            this.DLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DLabel1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.DLabel1.Location = new System.Drawing.Point(0, 0);
            this.DLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.DLabel1.Name = "DLabel1";
            this.DLabel1.Size = new System.Drawing.Size(53, 44);
            this.DLabel1.TabIndex = 3;
            this.DLabel1.Text = "D17";
            this.DLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanelT2
            // 
            this.tableLayoutPanelT2.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanelT2.ColumnCount = 1;
            this.tableLayoutPanelT2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelT2.Controls.Add(this.TLabel2, 0, 0);
            this.tableLayoutPanelT2.Controls.Add(this.panel4, 0, 1);
            this.tableLayoutPanelT2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanelT2.Location = new System.Drawing.Point(0, 154);
            this.tableLayoutPanelT2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanelT2.Name = "tableLayoutPanelT2";
            this.tableLayoutPanelT2.RowCount = 2;
            this.tableLayoutPanelT2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelT2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.tableLayoutPanelT2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelT2.Size = new System.Drawing.Size(61, 103);
            this.tableLayoutPanelT2.TabIndex = 12;
            // 
            // TLabel2
            // 
            this.TLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLabel2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.TLabel2.Location = new System.Drawing.Point(1, 1);
            this.TLabel2.Margin = new System.Windows.Forms.Padding(0);
            this.TLabel2.Name = "TLabel2";
            this.TLabel2.Size = new System.Drawing.Size(59, 50);
            this.TLabel2.TabIndex = 4;
            this.TLabel2.Text = "T7";
            this.TLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.DLabel2);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(4, 55);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(53, 44);
            this.panel4.TabIndex = 6;
            // 
            // DLabel2
            // 
            this.DLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DLabel2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.DLabel2.Location = new System.Drawing.Point(0, 0);
            this.DLabel2.Margin = new System.Windows.Forms.Padding(0);
            this.DLabel2.Name = "DLabel2";
            this.DLabel2.Size = new System.Drawing.Size(53, 44);
            this.DLabel2.TabIndex = 5;
            this.DLabel2.Text = "D17";
            this.DLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.tableLayoutPanelM);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(363, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(168, 257);
            this.panel2.TabIndex = 9;
            // 
            // tableLayoutPanelM
            // 
            this.tableLayoutPanelM.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanelM.ColumnCount = 3;
            this.tableLayoutPanelM.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33332F));
            this.tableLayoutPanelM.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanelM.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanelM.Controls.Add(this.MLabel13, 0, 4);
            this.tableLayoutPanelM.Controls.Add(this.MLabel14, 0, 4);
            this.tableLayoutPanelM.Controls.Add(this.MLabel15, 0, 4);
            this.tableLayoutPanelM.Controls.Add(this.MLabel11, 0, 3);
            this.tableLayoutPanelM.Controls.Add(this.MLabel12, 0, 3);
            this.tableLayoutPanelM.Controls.Add(this.MLabel9, 0, 2);
            this.tableLayoutPanelM.Controls.Add(this.MLabel10, 0, 2);
            this.tableLayoutPanelM.Controls.Add(this.MLabel8, 0, 2);
            this.tableLayoutPanelM.Controls.Add(this.MLabel5, 0, 1);
            this.tableLayoutPanelM.Controls.Add(this.MLabel4, 0, 1);
            this.tableLayoutPanelM.Controls.Add(this.MLabel7, 0, 1);
            this.tableLayoutPanelM.Controls.Add(this.MLabel6, 0, 1);
            this.tableLayoutPanelM.Controls.Add(this.MLabel2, 0, 0);
            this.tableLayoutPanelM.Controls.Add(this.MLabel1, 0, 0);
            this.tableLayoutPanelM.Controls.Add(this.MLabel3, 2, 0);
            this.tableLayoutPanelM.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelM.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelM.Margin = new System.Windows.Forms.Padding(5);
            this.tableLayoutPanelM.Name = "tableLayoutPanelM";
            this.tableLayoutPanelM.RowCount = 5;
            this.tableLayoutPanelM.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelM.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelM.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelM.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelM.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.tableLayoutPanelM.Size = new System.Drawing.Size(168, 257);
            this.tableLayoutPanelM.TabIndex = 7;
            // 
            // MLabel13
            // 
            this.MLabel13.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel13.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel13.Location = new System.Drawing.Point(1, 205);
            this.MLabel13.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel13.Name = "MLabel13";
            this.MLabel13.Size = new System.Drawing.Size(54, 51);
            this.MLabel13.TabIndex = 16;
            this.MLabel13.Text = "M3";
            this.MLabel13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel14
            // 
            this.MLabel14.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel14.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel14.Location = new System.Drawing.Point(56, 205);
            this.MLabel14.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel14.Name = "MLabel14";
            this.MLabel14.Size = new System.Drawing.Size(54, 51);
            this.MLabel14.TabIndex = 15;
            this.MLabel14.Text = "M3";
            this.MLabel14.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel15
            // 
            this.MLabel15.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel15.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel15.Location = new System.Drawing.Point(111, 205);
            this.MLabel15.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel15.Name = "MLabel15";
            this.MLabel15.Size = new System.Drawing.Size(56, 51);
            this.MLabel15.TabIndex = 14;
            this.MLabel15.Text = "M3";
            this.MLabel15.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel11
            // 
            this.MLabel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel11.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel11.Location = new System.Drawing.Point(56, 154);
            this.MLabel11.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel11.Name = "MLabel11";
            this.MLabel11.Size = new System.Drawing.Size(54, 50);
            this.MLabel11.TabIndex = 13;
            this.MLabel11.Text = "M3";
            this.MLabel11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel12
            // 
            this.MLabel12.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel12.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel12.Location = new System.Drawing.Point(111, 154);
            this.MLabel12.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel12.Name = "MLabel12";
            this.MLabel12.Size = new System.Drawing.Size(56, 50);
            this.MLabel12.TabIndex = 12;
            this.MLabel12.Text = "M3";
            this.MLabel12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel9
            // 
            this.MLabel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel9.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel9.Location = new System.Drawing.Point(111, 103);
            this.MLabel9.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel9.Name = "MLabel9";
            this.MLabel9.Size = new System.Drawing.Size(56, 50);
            this.MLabel9.TabIndex = 10;
            this.MLabel9.Text = "M3";
            this.MLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel10
            // 
            this.MLabel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel10.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel10.Location = new System.Drawing.Point(1, 154);
            this.MLabel10.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel10.Name = "MLabel10";
            this.MLabel10.Size = new System.Drawing.Size(54, 50);
            this.MLabel10.TabIndex = 9;
            this.MLabel10.Text = "M3";
            this.MLabel10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel8
            // 
            this.MLabel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel8.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel8.Location = new System.Drawing.Point(56, 103);
            this.MLabel8.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel8.Name = "MLabel8";
            this.MLabel8.Size = new System.Drawing.Size(54, 50);
            this.MLabel8.TabIndex = 8;
            this.MLabel8.Text = "M3";
            this.MLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel5
            // 
            this.MLabel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel5.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel5.Location = new System.Drawing.Point(56, 52);
            this.MLabel5.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel5.Name = "MLabel5";
            this.MLabel5.Size = new System.Drawing.Size(54, 50);
            this.MLabel5.TabIndex = 7;
            this.MLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel4
            // 
            this.MLabel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel4.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel4.Location = new System.Drawing.Point(1, 52);
            this.MLabel4.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel4.Name = "MLabel4";
            this.MLabel4.Size = new System.Drawing.Size(54, 50);
            this.MLabel4.TabIndex = 6;
            this.MLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel7
            // 
            this.MLabel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel7.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel7.Location = new System.Drawing.Point(1, 103);
            this.MLabel7.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel7.Name = "MLabel7";
            this.MLabel7.Size = new System.Drawing.Size(54, 50);
            this.MLabel7.TabIndex = 5;
            this.MLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel6
            // 
            this.MLabel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel6.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel6.Location = new System.Drawing.Point(111, 52);
            this.MLabel6.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel6.Name = "MLabel6";
            this.MLabel6.Size = new System.Drawing.Size(56, 50);
            this.MLabel6.TabIndex = 4;
            this.MLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel2
            // 
            this.MLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel2.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel2.Location = new System.Drawing.Point(56, 1);
            this.MLabel2.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel2.Name = "MLabel2";
            this.MLabel2.Size = new System.Drawing.Size(54, 50);
            this.MLabel2.TabIndex = 2;
            this.MLabel2.Text = "M33";
            this.MLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel1
            // 
            this.MLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel1.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel1.Location = new System.Drawing.Point(1, 1);
            this.MLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel1.Name = "MLabel1";
            this.MLabel1.Size = new System.Drawing.Size(54, 50);
            this.MLabel1.TabIndex = 1;
            this.MLabel1.Text = "M3";
            this.MLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MLabel3
            // 
            this.MLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MLabel3.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.MLabel3.Location = new System.Drawing.Point(111, 1);
            this.MLabel3.Margin = new System.Windows.Forms.Padding(0);
            this.MLabel3.Name = "MLabel3";
            this.MLabel3.Size = new System.Drawing.Size(56, 50);
            this.MLabel3.TabIndex = 3;
            this.MLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // GVectorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.tableLayoutPanel1);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "GVectorControl";
            this.Size = new System.Drawing.Size(601, 263);
            this.Resize += new System.EventHandler(this.GVectorControl_Resize);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanelG.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tableLayoutPanelT1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tableLayoutPanelT2.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.tableLayoutPanelM.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Controls created by InitializeComponent. Declaration order has no effect; the
        /// constructor's assignments decide which label shows which vector index.
        /// </summary>
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelG;
        private System.Windows.Forms.Label GLabel1;
        private System.Windows.Forms.Label GLabel2;
        private System.Windows.Forms.Label GLabel3;
        private System.Windows.Forms.Label GLabel4;
        private System.Windows.Forms.Label GLabel5;
        private System.Windows.Forms.Label GLabel8;
        private System.Windows.Forms.Label GLabel19;
        private System.Windows.Forms.Label GLabel20;
        private System.Windows.Forms.Label GLabel21;
        private System.Windows.Forms.Label GLabel22;
        private System.Windows.Forms.Label GLabel23;
        private System.Windows.Forms.Label GLabel24;
        private System.Windows.Forms.Label GLabel25;
        private System.Windows.Forms.Label GLabel26;
        private System.Windows.Forms.Label GLabel27;
        private System.Windows.Forms.Label GLabel28;
        private System.Windows.Forms.Label GLabel29;
        private System.Windows.Forms.Label GLabel30;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelT1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelT2;
        private System.Windows.Forms.Label TLabel1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label DLabel1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label TLabel2;
        private System.Windows.Forms.Label DLabel2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label GLabel18;
        private System.Windows.Forms.Label GLabel15;
        private System.Windows.Forms.Label GLabel16;
        private System.Windows.Forms.Label GLabel10;
        private System.Windows.Forms.Label GLabel7;
        private System.Windows.Forms.Label GLabel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelM;
        private System.Windows.Forms.Label MLabel11;
        private System.Windows.Forms.Label MLabel12;
        private System.Windows.Forms.Label MLabel9;
        private System.Windows.Forms.Label MLabel10;
        private System.Windows.Forms.Label MLabel8;
        private System.Windows.Forms.Label MLabel5;
        private System.Windows.Forms.Label MLabel4;
        private System.Windows.Forms.Label MLabel7;
        private System.Windows.Forms.Label MLabel6;
        private System.Windows.Forms.Label MLabel2;
        private System.Windows.Forms.Label MLabel1;
        private System.Windows.Forms.Label MLabel3;
        private System.Windows.Forms.Label GLabel9;
        private System.Windows.Forms.Label GLabel13;
        private System.Windows.Forms.Label GLabel14;
        private System.Windows.Forms.Label GLabel11;
        private System.Windows.Forms.Label GLabel12;
        private System.Windows.Forms.Label GLabel17;
        private System.Windows.Forms.Label MLabel13;
        private System.Windows.Forms.Label MLabel14;
        private System.Windows.Forms.Label MLabel15;
    }
}
