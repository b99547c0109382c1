/*
 * Builds and lays out a channel panel with one feed row and one row per spindle of the active
 * channel, and keeps its icons, header text and feed units current from NC data. UpdateSpindleList
 * destroys and recreates the child controls on each channel change, filling parallel lists that
 * UpdateControls later walks by index to place them in stacked rows. Property setters either
 * re-lay out through UpdateControls or restyle through UpdateProps. NcDataUpdate and UpdateSpIcons
 * compute the wanted texts and icons into fields and set _data_changed. GuiUpdate later copies
 * those fields onto the controls, with both sides working between LockGui and UnlockGui.
 */
using EvvaVo;
using DravoTra.Properties;
using PcNcTerminalCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

namespace DravoTra
{
    public partial class ChannelSpindleControl: BaseAppChanNcControl, ITwoChannelViewControl
    {
        private const int divW = 5;
        /// <summary>
        /// Length of _icons: slot 0 is the feed row and slots 1 to 3 are the spindle states that
        /// UpdateSpIcons computes.
        /// </summary>
        private const int sp_count = 4;
        /// <summary>
        /// Only the first this many entries of the channel's MTDVector are scanned in
        /// UpdateSpIcons.
        /// </summary>
        private const int _MLength = 16;

        /// <summary>
        /// Feed value control, created in UpdateSpindleList and always the single entry of
        /// _ValueControlList, so UpdateControls may use it only after at least one rebuild.
        /// </summary>
        private ChanFeedrateControl _FC;

        private bool _ShowActualValues;
        private bool _TwoChannelsMode;
        private bool _ShowHeader;

        /// <summary>
        /// The next four lists are filled in parallel by UpdateSpindleList, and row i of the layout
        /// uses entry i of _NCList and _NCAxisInfoList. Row 0 uses _ValueControlList[0], and row i
        /// &gt; 0 uses _ChanSpindleOverrideControlList[i - 1].
        /// </summary>
        private List<NameAndUnitControl> _NCList;
        private List<NCIconsControl> _NCAxisInfoList;
        private List<ChanSpindleOverrideAndVelocityControl> _ChanSpindleOverrideControlList;
        private List<UserControl> _ValueControlList;
        private List<AxisVelocityControl> _AxisVelocityControlList;

        /// <summary>
        /// Header control of the feed row; the per-spindle loop declares its own local of the same
        /// name, so this field keeps pointing at the feed header that GuiUpdate updates with the
        /// units text.
        /// </summary>
        private NameAndUnitControl nnc = null;

        #region такое ощущение что это дубликат ChannelSpindleAndLoadControl

        protected string _str_header_text = "";
        /// <summary>
        /// Icons computed in UpdateSpIcons and applied to _NCAxisInfoList by GuiUpdate, index for
        /// index.
        /// </summary>
        protected Icons[] _icons;
        protected string _str_units_text;
        private bool _ShowImage;
        private int _HeaderWidth;
        private System.ComponentModel.IContainer components;
        private BaseControlPanel panelHeader;

        #endregion

        public ChannelSpindleControl()
        {
            // Every icon slot starts as the stopped-spindle icon until the first UpdateSpIcons
            // pass replaces it.
            _icons = new Icons[sp_count];
            for ( int i = 0; i < sp_count; ++i)
            {
                _icons[i] = Icons.Axis_SpindleStop;
            }
            _ShowActualValues = false;
            _TwoChannelsMode = false;
            _ShowHeader = false;

            // The lists are created before InitializeComponent, so a layout pass raised during
            // designer setup finds empty lists and returns early.
            _NCList = new List<NameAndUnitControl>();
            _NCAxisInfoList = new List<NCIconsControl>();
            _ChanSpindleOverrideControlList = new List<ChanSpindleOverrideAndVelocityControl>();
            _ValueControlList = new List<UserControl>();
            _AxisVelocityControlList = new List<AxisVelocityControl>();

            InitializeComponent();
        }


        /// <summary>
        /// The layout pass at the end of UpdateControls pushes this flag to the feed control and to
        /// every spindle override control.
        /// </summary>
        public bool ShowActualValues { get => _ShowActualValues; set { _ShowActualValues = value; UpdateControls(); } }

        #region TwoChannelsMode

        public bool TwoChannelsMode
        {
            get => _TwoChannelsMode;
            set
            {
                // Child propagation and re-layout happen only on a real change, so setting the
                // same value again costs nothing.
                if (_TwoChannelsMode != value)
                {
                    _TwoChannelsMode = value;

                    // Only children that implement the two-channel interface are switched; the new
                    // mode then selects the smaller grid height and scaled fonts in
                    // UpdateControls.
                    foreach (ITwoChannelViewControl ctrl in _ChildControls.OfType<ITwoChannelViewControl>())
                        ctrl.TwoChannelsMode = _TwoChannelsMode;

                    UpdateControls();
                }
            }
        }
        #endregion

        #region Header

        public bool ShowHeader
        {
            get => _ShowHeader;
            set
            {
                _ShowHeader = value;
                // Visibility alone is not enough: UpdateControls offsets every row by the header
                // height only when _ShowHeader is set, and UpdateSpindleList adds the header back
                // to Controls only in that case.
                panelHeader.Visible = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// The whole row set is rebuilt because the new channel may have a different number of
        /// spindles.
        /// </summary>
        public override void OnChangeChannel()
        {
            LockGui();
            UpdateSpindleList();
            UnlockGui();
        }

        #endregion

        #region цветовые индикаторы, единицы измерения

        /// <summary>
        /// Вывод картинок индикаторов состояния осей
        /// </summary>
        public bool ShowImage
        {
            get => _ShowImage;
            set
            {
                // UpdateProps hides or shows every icon control, and the next UpdateControls pass
                // shifts the value columns right by one icon width when images are shown.
                _ShowImage = value;
                UpdateProps();
            }
        }
        private bool _ShowUnit = true;
        /// <summary>
        /// Вывод единиц измерения
        /// </summary>
        public bool ShowUnit
        {
            get => _ShowUnit;
            set
            {
                _ShowUnit = value;
                UpdateProps();
            }
        }
        /// <summary>
        /// Zero means automatic: UpdateControls then uses 30 percent of the control width for the
        /// name column.
        /// </summary>
        public int HeaderWidth
        {
            get => _HeaderWidth;
            set
            {
                _HeaderWidth = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Restyling follows, and UpdateControls doubles the row height when the large size is
        /// chosen.
        /// </summary>
        public override FontSizeKind CurrentCtrlFontSizeKind { get => base.CurrentCtrlFontSizeKind; set { base.CurrentCtrlFontSizeKind = value; UpdateProps(); } }

        /// <summary>
        /// Hides the base property so that each assignment also restyles the name controls through
        /// UpdateProps.
        /// </summary>
        public Font HeaderFont { get => base.HeaderFont; set { base.HeaderFont = value; UpdateProps(); } }

        #endregion

        /// <summary>
        /// The server is kept in _server because UpdateSpindleList passes it to InitControl of
        /// every feed and spindle child it creates.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            _server = server;
            return base.InitControl(server, activate);
        }


        /// <summary>
        /// Rebuilding is skipped when the channel or either of its axis lists is null, and the
        /// existing controls then stay as they are.
        /// </summary>
        private void UpdateSpindleList()
        {
            if (_activeChannel == null)
                return;
            if (_activeChannel.AxesList == null)
                return;
            if (_activeChannel.SpindleList == null)
                return;

            // Drawing stays suspended until the rows are built and laid out, and ResumeDrawing at
            // the end of the method balances this call.
            SuspendDrawing();

            //список шпинделей данного канала
            List<Tuple<AbstractAxis, int>> sa = _activeChannel.SpindleList;
            //кол-во шпинделей данного канала
            int sl = sa.Count;

            // Old child controls are destroyed before the lists are cleared, since after Clear
            // they could no longer be reached for destruction.
            foreach (ICommonControl ctrl in _ChildControls)
                ctrl.DestroyControl();
            _ChildControls.Clear();

            // This also removes panelHeader, which is added back just below when the header is
            // enabled.
            Controls.Clear();

            _NCList.Clear();
            _ValueControlList.Clear();
            _AxisVelocityControlList.Clear();
            _ChanSpindleOverrideControlList.Clear();
            _NCAxisInfoList.Clear();

            if (_ShowHeader)
                Controls.Add(panelHeader);

            #region подача

            //заголовок и единицы измерения - подача F
            nnc = new NameAndUnitControl();
            nnc.ShowUnit = true;
            nnc.HeaderText = "F";
            // Unit text is a length prefix chosen by the imperial setting plus a time, turn or
            // tooth suffix; for example, metric with per-turn feed gives "мм/об". GetUnits builds
            // the same text for later updates.
            if (_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues)
                nnc.UnitText = "дюйм/";
            else
                nnc.UnitText = "мм/";

            switch (_ScreenManager.feedUnitsType)
            {
                case FeedUnitsType.MM_Per_Minute:
                    nnc.UnitText += "мин";
                    break;
                case FeedUnitsType.MM_Per_Turn:
                    nnc.UnitText += "об";
                    break;
                case FeedUnitsType.MM_Per_Tooth:
                    nnc.UnitText += "зуб";
                    break;
                default:
                    nnc.UnitText += "мин";
                    break;
            }
            nnc.Font = ControlFont;
            Controls.Add(nnc);
            _NCList.Add(nnc);

            //изображение индикатора осей - [0]
            NCIconsControl nic = new NCIconsControl();
            nic.BorderWidth = 1;
            nic.Icon = Icons.Axis_Automatic;
            nic.penWidth = 2;
            nic.penWidthScale = 0.75F;
            Controls.Add(nic);
            _NCAxisInfoList.Add(nic);

            //подача
            _FC = new ChanFeedrateControl();
            _FC.ShowOverrideMode = ShowOverrideModes.ShowProgressBarAndValue;
            // The format string is "F" followed by the configured digit count, so a setting of 2
            // gives "F2", a fixed-point format with two decimals.
            _FC.ValueFormat = "F" + _ScreenManager.SettingsContainer.LayoutSettings.FSNumberOfDigitsAfterDecimalPoint.ToString();
            // The control is initialized with the server before it receives the channel and font
            // size.
            _FC.InitControl(_server, true);
            _FC.ActiveChannel = _activeChannel;
            _FC.CurrentCtrlFontSizeKind = CurrentCtrlFontSizeKind;
            Controls.Add(_FC);
            _ChildControls.Add(_FC);
            _ValueControlList.Add(_FC);

            #endregion

            #region шпиндель

            // шпиндель [1]
            for (int index = 0; index < sl; ++index)
            {
                // Spindle i of the channel becomes layout row i + 1, after the feed row.
                NameAndUnitControl nnc = new NameAndUnitControl();
                nnc.ShowUnit = true;
                //обороты
                Tuple<AbstractAxis, int> s = sa[index];
                // Item2 is the spindle number: 1 gives the header "S" and 2 gives "S2".
                nnc.HeaderText = "S" + (s.Item2 == 1 ? "" : s.Item2.ToString());
                // The axis name in parentheses is added only for spindles that are not the initial
                // one.
                if (!sa[index].Item1.IsInitialSpindle)//только не начальный шпиндель
                    nnc.AxisSpindleText = "(" + sa[index].Item1.Name + ")";
                nnc.UnitText = TextUtilites.GetUnitText(sa[index].Item1.UnitType);
                Controls.Add(nnc);
                _NCList.Add(nnc);

                //оборотов для изменения
                ChanSpindleOverrideAndVelocityControl scc = new ChanSpindleOverrideAndVelocityControl();
                scc.ShowOverrideMode = ShowOverrideModes.ShowProgressBarAndValue;

                scc.InitControl(_server, true);
                scc.CurrentCtrlFontSizeKind = CurrentCtrlFontSizeKind;
                scc.ActiveChannel = _activeChannel;
                // Binds this override control to its spindle axis, so each row shows the velocity
                // and override of one spindle.
                scc.Axis = sa[index].Item1;
                scc.ValueFormat = "F" + _ScreenManager.SettingsContainer.LayoutSettings.FSNumberOfDigitsAfterDecimalPoint.ToString();
                Controls.Add(scc);
                _ChildControls.Add(scc);
                _ChanSpindleOverrideControlList.Add(scc);    // [index]

                // шпиндель [index + 1]
                nic = new NCIconsControl() { BorderWidth = 1, Icon = Icons.Axis_SpindleOrientation, penWidth = 2, penWidthScale = 0.75F };
                // The guard stops the write for channels with more spindles than _icons can hold.
                if (index < _icons.Length)
                    _icons[index] = Icons.Axis_SpindleOrientation;
                Controls.Add(nic);
                _NCAxisInfoList.Add(nic);
            }

            // Fonts and header styling are set before layout, because UpdateInterfaceSettings ends
            // in UpdateProps over the freshly filled lists.
            UpdateInterfaceSettings(_ScreenManager.SettingsContainer.InterfaceSettings);
            UpdateControls();
            
            ResumeDrawing();
            #endregion
        }

        /// <summary>
        /// Applies colors, fonts, unit visibility and icon visibility to the current controls
        /// without moving them; positions are left to UpdateControls.
        /// </summary>
        private void UpdateProps()
        {
            SuspendDrawing();
            panelHeader.HeaderForeColor = HeaderForeColor;
            panelHeader.HeaderBackColor = HeaderBackColor;

            foreach (NameAndUnitControl nc in _NCList)
            {
                // A zero width or a null font leaves the control's current width or font in place.
                if (_HeaderWidth > 0) nc.Width = _HeaderWidth;
                if (_HeaderFont != null) nc.Font = _HeaderFont;
                nc.ShowUnit = _ShowUnit;
                nc.ForeColor = HeaderForeColor;
                nc.BackColor = HeaderBackColor;
                nc.UnitFont = _ScreenManager.SettingsContainer.InterfaceSettings.HeaderUnitFont;
            }

            foreach (NCIconsControl nc in _NCAxisInfoList)
            {
                nc.Visible = _ShowImage;
            }
            ResumeDrawing();
        }
        /// <summary>
        /// Places rows top to bottom, each with a name column, an icon square and a value column
        /// that stretches to the right edge, and picks fonts for the current channel mode.
        /// </summary>
        private void UpdateControls()
        {
            // Nothing is laid out before the first UpdateSpindleList; this also keeps _FC from
            // being used before it exists.
            int n_count = _NCList.Count;
            if (n_count == 0)
                return;
            // Row height comes from the grid height setting for the current mode.
            int height = _TwoChannelsMode ? ScreenManager.Instance.SettingsContainer.InterfaceSettings.TwoChannelsControlGridHeight : ScreenManager.Instance.SettingsContainer.InterfaceSettings.StandartControlGridHeight;
            InterfaceSettings interfaceSettings = ScreenManager.Instance.SettingsContainer.InterfaceSettings;

            #region Font

            if (_TwoChannelsMode)
            {
                // Fonts shrink by the ratio of the two grid heights; for example, 24 over 32 gives
                // 0.75 and turns a 12 pt font into 9 pt. UpdateInterfaceSettings computes the same
                // fonts.
                float scale = (float)(interfaceSettings.TwoChannelsControlGridHeight) / (float)(interfaceSettings.StandartControlGridHeight);
                panelHeader.HeaderFont = HeaderFont = new Font(interfaceSettings.HeaderFont.FontFamily, interfaceSettings.HeaderFont.Size * scale, interfaceSettings.HeaderFont.Style);
                panelHeader.ControlFont = ControlFont = new Font(interfaceSettings.ControlFont.FontFamily, interfaceSettings.ControlFont.Size * scale, interfaceSettings.ControlFont.Style);
            }
            else
            {
                panelHeader.HeaderFont = HeaderFont = interfaceSettings.HeaderFont;
                panelHeader.ControlFont = ControlFont = interfaceSettings.ControlFont;
            }
            #endregion

            // Large size doubles the row height; small and any other size keep the grid height.
            int h = CurrentCtrlFontSizeKind == FontSizeKind.SmallSize ? (height) :
                    CurrentCtrlFontSizeKind == FontSizeKind.LargeSize ? (height * 2) : (height);

            // One third of the width inside two 5-pixel margins; a 444-pixel client width gives
            // 434 / 3 = 144.
            int w = (ClientSize.Width - 5 - 5) / 3;

            int vertical_ofs = ScreenManager.Instance.SettingsContainer.LayoutSettings.AxesVerticalMargin;
            int horizontal_ofs = 5;
            // With automatic width, a 444-pixel control gets a name column of 133 pixels.
            int header_w = _HeaderWidth == 0 ? (int)(0.3 * Width) : _HeaderWidth;
            int head_h = _ShowHeader ? panelHeader.Height : 0;
            int iconsH = height;

            SuspendDrawing();

            // Each row starts at the previous name control's Bottom plus the vertical margin. With
            // a 32-pixel header, a margin of 4 and a height of 30, row 0 spans 36 to 66 and row 1
            // starts at 70.
            for (int i = 0; i < n_count; ++i)
            {
                NameAndUnitControl nnc = _NCList[i];
                nnc.Left = horizontal_ofs;
                nnc.Top = head_h + vertical_ofs;
                nnc.Width = header_w;
                nnc.Height = h;

                NCIconsControl nic = _NCAxisInfoList[i];
                nic.pageSize = iconsH;
                nic.Width = iconsH;
                nic.Left = (2 * horizontal_ofs) + header_w;
                nic.Top = head_h + vertical_ofs;
                nic.Visible = _ShowImage;

                // Row 0 is the feed value. Its left edge is w plus four margins, plus the icon
                // width when images are shown, and its width runs to the right edge minus one
                // margin.
                if (i == 0)
                {
                    UserControl ds = _ValueControlList[i];
                    ds.Left = w + (4 * horizontal_ofs) + (_ShowImage ? iconsH : 0);
                    ds.Top = head_h + vertical_ofs;
                    ds.Width = i == 0 ? Width - ds.Left - horizontal_ofs : w - (_ShowImage ? iconsH : 0);
                    ds.Height = h;
                }

                // Spindle rows are offset by one in the override list because row 0 belongs to the
                // feed.
                if (i > 0)
                {
                    UserControl sc = _ChanSpindleOverrideControlList[i - 1];
                    sc.Left = w + (4 * horizontal_ofs) + (_ShowImage ? iconsH : 0);
                    sc.Top = head_h + vertical_ofs;
                    sc.Width = Width - sc.Left - horizontal_ofs;
                    sc.Height = h;
                }

                head_h = nnc.Bottom;
            }

            // The feed control's value part gets one column width, minus the icon square when
            // images are shown.
            _FC.ValueWidth = w - (_ShowImage ? iconsH : 0);

            _FC.ShowActualFeedRate = _ShowActualValues;
            foreach (ChanSpindleOverrideAndVelocityControl vc in _ChanSpindleOverrideControlList)
            {
                vc.ShowActualVelocity = _ShowActualValues;
            }

            ResumeDrawing();
        }

        /// <summary>
        /// Fonts are picked for the current mode in the same way as in UpdateControls, then applied
        /// to the child controls through UpdateProps.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            if (_TwoChannelsMode)
            {
                float scale = (float)(interfaceSettings.TwoChannelsControlGridHeight) / (float)(interfaceSettings.StandartControlGridHeight);
                panelHeader.HeaderFont = HeaderFont = new Font(interfaceSettings.HeaderFont.FontFamily, interfaceSettings.HeaderFont.Size * scale, interfaceSettings.HeaderFont.Style);
                panelHeader.ControlFont = ControlFont = new Font(interfaceSettings.ControlFont.FontFamily, interfaceSettings.ControlFont.Size * scale, interfaceSettings.ControlFont.Style);
            }
            else
            {
                panelHeader.HeaderFont = HeaderFont = interfaceSettings.HeaderFont;
                panelHeader.ControlFont = ControlFont = interfaceSettings.ControlFont;
            }

            UpdateProps();
        }

        /// <summary>
        /// Returns an empty string while the settings chain is not yet available, otherwise the
        /// same unit text that UpdateSpindleList gives the feed header.
        /// </summary>
        protected virtual string GetUnits()
        {
            if (_ScreenManager == null ||
                _ScreenManager.SettingsContainer == null ||
                _ScreenManager.SettingsContainer.LayoutSettings == null)
                return ("");

            string res;
            if (_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues)
                res = "дюйм/";
            else
                res = "мм/";

            switch (_ScreenManager.feedUnitsType)
            {
                case FeedUnitsType.MM_Per_Minute:
                    res += "мин";
                    break;
                case FeedUnitsType.MM_Per_Turn:
                    res += "об";
                    break;
                case FeedUnitsType.MM_Per_Tooth:
                    res += "зуб";
                    break;
                default:
                    res += "мин";
                    break;
            }


            return (res);
        }

        /// <summary>
        /// Re-lays out the rows, then sizes the header panel to one third of the width inside the
        /// margins, the same w that UpdateControls uses.
        /// </summary>
        private void ChannelSpindleControl_Resize(object sender, EventArgs e)
        {
            UpdateControls();

            int w = (ClientSize.Width - 5 - 5) / 3;

            panelHeader.Width = w;
        }
        #region SpindleAndLoadControl
        protected virtual void UpdateSpIcons()
        {
            // G entries decide slot 0 and M entries decide slots 1 to 3; for each slot, the last
            // matching entry in scan order wins.
            Icons sp_state = Icons.Axis_SpindleStop;
            Icons sp2_state = Icons.Axis_SpindleStop;
            Icons sp3_state = Icons.Axis_SpindleStop;
            Icons spM_state = Icons.Axis_Automatic;
            // анализ G
            for (int i = 0; i < _activeChannel.GVector.Length; ++i)
            {
                // Function number 0 sets the not-homed zero icon for slot 0, and 1 sets the
                // automatic icon; all other numbers leave it unchanged.
                switch (_activeChannel.GVector.GetAt(i).FuncNum)
                {
                    case 0:
                        spM_state = Icons.Axis_SpindleZeroNotHomed;
                        break;
                    case 1:
                        spM_state = Icons.Axis_Automatic;
                        break;
                     default:// действия с кодами G не выполняются
                        break;
                }
            }

            // анализ M
            for (int i = 0; i < _MLength; ++i)
            {
                // Numbers from 3 to 30 set slot 1, the 200s set slot 2 and the 300s set slot 3,
                // each with the same pattern of last digits. For example, entries 3 then 5 leave
                // slot 1 as stop, and 213 sets slot 2 to clockwise with coolant.
                switch (_activeChannel.MTDVector.GetAt(i).FuncNum)
                {
                    case 3:

                        sp_state = Icons.Axis_SpindleCWRotation;
                        break;
                    case 13:
                        sp_state = Icons.Axis_SpindleCWRotation_coolant;
                        break;
                    case 4:
                        sp_state = Icons.Axis_SpindleCCWRotation;
                        break;
                    case 14:
                        sp_state = Icons.Axis_SpindleCCWRotation_coolant;
                        break;
                    case 5:
                        sp_state = Icons.Axis_SpindleStop;
                        break;
                    case 19:
                        sp_state = Icons.Axis_SpindleOrientation;
                        break;
                    case 30:
                        sp_state = Icons.Axis_SpindleStop;
                        break;

                    case 203:
                        sp2_state = Icons.Axis_SpindleCWRotation;
                        break;
                    case 213:
                        sp2_state = Icons.Axis_SpindleCWRotation_coolant;
                        break;
                    case 204:
                        sp2_state = Icons.Axis_SpindleCCWRotation;
                        break;
                    case 214:
                        sp2_state = Icons.Axis_SpindleCCWRotation_coolant;
                        break;
                    case 205:
                        sp2_state = Icons.Axis_SpindleStop;
                        break;
                    case 219:
                        sp2_state = Icons.Axis_SpindleOrientation;
                        break;
                    case 230:
                        sp2_state = Icons.Axis_SpindleStop;
                        break;

                    case 303:
                        sp3_state = Icons.Axis_SpindleCWRotation;
                        break;
                    case 313:
                        sp3_state = Icons.Axis_SpindleCWRotation_coolant;
                        break;
                    case 304:
                        sp3_state = Icons.Axis_SpindleCCWRotation;
                        break;
                    case 314:
                        sp3_state = Icons.Axis_SpindleCCWRotation_coolant;
                        break;
                    case 305:
                        sp3_state = Icons.Axis_SpindleStop;
                        break;
                    case 319:
                        sp3_state = Icons.Axis_SpindleOrientation;
                        break;
                    case 330:
                        sp3_state = Icons.Axis_SpindleStop;
                        break;

                    default:
                        break;
                }
            }
            // The flag is raised only for slots whose icon really changed, so unchanged states
            // cause no redraw work in GuiUpdate.
            LockGui();
            if (_icons[0] != spM_state)
            {
                _icons[0] = spM_state;
                _data_changed = true;
            }
            if (_icons[1] != sp_state)
            {
                _icons[1] = sp_state;
                _data_changed = true;
            }
            if (_icons[2] != sp2_state)
            {
                _icons[2] = sp2_state;
                _data_changed = true;
            }

            if (_icons[3] != sp3_state)
            {
                _icons[3] = sp3_state;
                _data_changed = true;
            }
            UnlockGui();
        }

        /// <summary>
        /// The header becomes "Подача | Обороты" as soon as any axis of the channel is a spindle;
        /// otherwise, or with no channel, it is just "Подача".
        /// </summary>
        protected virtual string GetHeaderString()
        {
            string res = "Подача";
            if(_activeChannel != null && _activeChannel.AxesList != null)
            {
                foreach(AbstractAxis a in _activeChannel.AxesList)
                {
                    if(a.IsSpindle)
                    {
                        res = "Подача | Обороты";
                        break;
                    }
                }
            }
            return (res);
        }
        #endregion
        public override void NcDataUpdate()
        {
            // Without a server, channel list or active channel, the pending texts and icons stay
            // as they are.
            if (_server == null ||
                _server.ChanList == null ||
                _activeChannel == null)
                return;
            
            string new_header_text = GetHeaderString();

            string new_units_text = GetUnits();

            // Texts are compared and stored only while locked, the same state GuiUpdate reads
            // while locked.
            LockGui();
            if (_str_header_text != new_header_text)
            {
                _str_header_text = new_header_text;
                _data_changed = true;
            }

            if (_str_units_text != new_units_text)
            {
                _str_units_text = new_units_text;
                _data_changed = true;
            }
            UnlockGui();

            // сам отслеживает необходимость обновления
            UpdateSpIcons();
        }

        /// <summary>
        /// Copies the texts and icons computed in NcDataUpdate onto the controls and clears the
        /// pending-change flag.
        /// </summary>
        public override void GuiUpdate()
        {
            LockGui();
            _data_changed = false;

            // The count is capped by both lengths, so icon controls past the fourth, or slots
            // without a control, are skipped.
            for (int i = 0; i < _NCAxisInfoList.Count && i < _icons.Length; ++i)
            {
                if (_NCAxisInfoList[i].Icon != _icons[i])
                    _NCAxisInfoList[i].Icon = _icons[i];
            }

            if (panelHeader.HeaderText != _str_header_text)
            {
                panelHeader.HeaderText = _str_header_text;
            }

            // Only the feed header gets the units text; the spindle headers keep the unit set at
            // build time.
            if (nnc != null && nnc.UnitText != _str_units_text)
            {
                nnc.UnitText = _str_units_text;
            }
            UnlockGui();
        }
        /// <summary>
        /// Releases the designer container, if one exists, before the base class disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
   
}
