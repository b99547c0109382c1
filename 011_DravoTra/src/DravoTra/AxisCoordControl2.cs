/*
 * Shows one NC axis as a row: a name and unit header, the current position, the end position or
 * remaining distance, a position track bar, a zero-shift text and two status icons. Work is split
 * into two phases. AttachToAxis, UpdateProgAxisData and NcDataUpdate read the axis, the channel
 * data and the machine parameters into cached strings, colours and icons while holding LockGui,
 * and set _data_changed when something differs. GuiUpdate then copies that cache into the child
 * controls under the same lock and clears the flag. AttachToAxis must run first with a server and
 * screen manager present, and positions are only formatted once UpdateProgAxisData has supplied
 * channel data.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;

namespace DravoTra
{
    /// <summary>
    /// Relies on the base control for _server, _ScreenManager, _data_changed, _ChildControls,
    /// LockGui/UnlockGui and the header and control colours and fonts.
    /// </summary>
    public class AxisCoordControl2 : BaseAppNcControl
    {
        /// <summary>
        /// The parameter list matches that of UpdateAxPosition.
        /// </summary>
        public delegate void DlgViewAxPosition(double value, Label label);

        #region Variables

        /// <summary>
        /// Channel data for the axis. Programmed positions and the diameter-mode flag are read from
        /// here. While it is null, UpdateAxPosition returns before formatting anything.
        /// </summary>
        private ChanAxisData _axisData;
        /// <summary>
        /// axis offset value, subtracted from the position in the offset coordinate system
        /// </summary>
        private double _dOffsetValue;
        /// <summary>
        /// Chooses the source of the values. MCS and UCS use the axis machine positions, and UCS
        /// also subtracts _dOffsetValue. Any other system uses the programmed positions in
        /// _axisData and may show them as diameters.
        /// </summary>
        private EvvaVo.CoordinateSystemType _currentCoordinateSystem;
        /// <summary>
        /// An X coordinate inside this control. When it is positive, UpdateLayout stretches the
        /// current-value label so that its right edge lands here.
        /// </summary>
        private int _CurrentValueRight;

        private bool _ShowAxisStateIcons;
        private bool _ShowAxShift;
        private PcNcTerminalCommon.Icons _JogIcon;
        private PcNcTerminalCommon.Icons _AxIcon;
                    
        private bool _IsActiveAxis;
        private bool _ShowPositionTrackBar;
        private bool _ShowHeader;
        private bool _ShowImage;
        private bool _ShowCurrentValue;
        private bool _ShowEndValue;
        private String _CustomName;
        private String _CustomUnit;
        private String _CustomValue;
        private String _CustomEndValue;
        private bool _ShowUnit;
        private bool _ShowDistanceInsteadEndPosition;

        /// <summary>
        /// The attached axis. It is null until AttachToAxis stores one, and NcDataUpdate stops
        /// after the header refresh while it is null.
        /// </summary>
        protected AbstractAxis _Axis;
        protected bool viewName;
        protected bool viewUnit;
        /// <summary>
        /// A .NET numeric format string used for every number shown. "F3" turns 12.3456 into
        /// "12.346". It is rebuilt as "F" plus the configured digit count whenever settings are
        /// applied.
        /// </summary>
        protected string coord_format;
        /// <summary>
        /// True when the axis has no end limits, meaning both machine end positions are zero. In
        /// that case the track bar runs unbounded and out-of-range red colouring is skipped.
        /// </summary>
        private bool _boolAxisInfinite; 
        /// <summary>
        /// Snapshots of the axis position, end position and motion state. NcDataUpdate compares
        /// them with the live axis to detect changes.
        /// </summary>
        private double _CurrentValue;
        private double _EndValue;

        /// <summary>
        /// The formatted zero-shift text. It is only refreshed while _ShowAxShift is true.
        /// </summary>
        private string _AxShift;

        EvvaVo.CommonAxisMotionState _CurrentMotionState;

        /// <summary>
        /// Cached display state. It is written while LockGui is held in the update phase and pushed
        /// to the child controls by GuiUpdate. Each value is only replaced when it differs, which
        /// is what sets _data_changed.
        /// </summary>
        protected string _str_header_text;
        protected string _str_unit_text;
        protected string _str_ax_spindle_text;
        protected EvvaVo.CommonMotionType _motionType;

        /// <summary>
        /// Current and end value texts and colours as computed by UpdateAxPosition and
        /// UpdateAxMotionState. _track_pos keeps the untransformed machine position for the track
        /// bar.
        /// </summary>
        protected string _str_cur_value;
        protected string _str_end_value;
        protected System.Drawing.Color _cr_cur_value;
        protected System.Drawing.Color _cr_end_value;
        protected double _track_pos;
        protected bool _is_ok;
        protected bool _is_ax_shift_label_visible;
        #endregion

        #region Constructors and destructors

        public AxisCoordControl2()
        {
            _axisData = null;
            _dOffsetValue = 0;
            _currentCoordinateSystem = CoordinateSystemType.MCS;
            _CurrentValueRight = 0;


            _ShowAxisStateIcons = true;
            _ShowAxShift = false;
            _AxIcon = Icons.None;
            _JogIcon = Icons.None;


            _IsActiveAxis = false;
            _ShowPositionTrackBar = false;
            _ShowHeader = true;
            _ShowImage = true;
            _ShowCurrentValue = true;
            _ShowEndValue = true;
            _CustomName = "";
            _CustomUnit = "";
            _CustomValue = "";
            _CustomEndValue = "";
            _ShowUnit = true;
            _ShowDistanceInsteadEndPosition = false;

            _Axis = null;
            viewName = false;
            viewUnit = false;
            coord_format = "F3";
            _boolAxisInfinite = false;
            _CurrentValue = 0.0;
            _EndValue = 0.0;
            _AxShift = "";

            _CurrentMotionState = CommonAxisMotionState.Stopped;

            _str_header_text = string.Empty;
            _str_unit_text = string.Empty;
            _str_ax_spindle_text = string.Empty;
            _motionType = EvvaVo.CommonMotionType.NoMotion;

            // create the graphical interface
            InitializeComponent();

            // restore the default graphic states
            _str_cur_value = string.Empty;
            // Both value texts start empty. The labels keep the designer placeholder until the
            // first formatted value differs from an empty string.
            _str_end_value = string.Empty;
            // The starting colours are taken from the labels as built by InitializeComponent, so
            // GuiUpdate does not change them until a computed colour differs.
            _cr_cur_value = labelCurrentValue.ForeColor;
            _cr_end_value = labelEndValue.ForeColor;
            // This gives a track position that differs from the program maximum. With the designer
            // values it starts at 1 while the track bar shows 0, so the first GuiUpdate writes it.
            _track_pos = trackBarPosition.MaximumProgramValue + 1;
            _is_ok = ncJogIconControl1.SetOk;
            // This replaces the false set above with the visibility the shift label has after
            // InitializeComponent.
            _ShowAxShift = labelAxShift.Visible;

            // initialize the Child controls list
            _ChildControls.Add(trackBarPosition);



            // this control always gets refreshed even if there are no changes of currently shown values
            _AlwaysRefresh = true;
        }

        #endregion



#region public properties

/// <summary>
/// value to substract from current axis position value
/// </summary>
        public double OffsetValue
        {
            // Write-only. The value is used only in UCS, where UpdateAxPosition subtracts it from
            // the current and end positions. It is not applied to the distance display or to
            // programmed coordinates, and it takes effect on the next position update.
            set
            {
                _dOffsetValue = value;
            }
        }
        public EvvaVo.CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                // Nothing is recomputed here. The next NcDataUpdate picks the new system up for
                // both the header unit and the values.
                _currentCoordinateSystem = value;
            }
        }


        public int CurrentValueRight
        {
            get
            {
                return _CurrentValueRight;
            }
            set
            {
                // The layout is redone at once, because this value changes the widths of the
                // current, end and shift labels.
                _CurrentValueRight = value;
                UpdateLayout();
            }
        }

/// <summary>
        /// Gets or sets a value indicating whether the Axis Icon is visible.
        /// </summary>
        /// <value><c>true</c> if [show axis state icons]; otherwise, <c>false</c>.</value>
        public bool ShowAxisStateIcons
        {
            get
            {
                return _ShowAxisStateIcons;
            }
            set
            {
                _ShowAxisStateIcons = value;
                // The icon and its divider panel3 are hidden or shown together. UpdateLayout reads
                // the flag and subtracts the icon width only when it is shown.
                ncAxisStateIconsControl.Visible = value;
                panel3.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the
        /// Axis Zero Shift Values.
        /// </summary>
        /// <value> Shows/Hides the field displaying axis shift
        /// <c>true</c> if shown; otherwise, <c>false</c>.</value>
        public bool ShowAxShift
        {
            get
            {
                
                return _ShowAxShift;
            }
            set
            {
                //...value is compared to field values to avoid calling
                //the Gui thread when nothing has changed.
                if (this._ShowAxShift == value)
                {
                    return;
                }

                _ShowAxShift = value;
                // The shift text is fetched at once, so the label has content when GuiUpdate makes
                // it visible. Turning the flag off only hides the label and leaves the old text
                // cached.
                if(_ShowAxShift)//we are in set mode and set it to true
                //;we have to check the axishift also in Update/poll mode
                        UpdateAxShift();
                // The label visibility itself is only applied in GuiUpdate.
                _data_changed = true;

            }
        }

/// <summary>
        /// Gets or sets the axis icon displayed before the
        /// coordinate value ("Jogging icon").
        /// </summary>
        public Icons JogIcon
        {
            get
            {
                return _JogIcon;
            }
            set
            {
                //see ShowAxShift
                if (this._JogIcon == value) 
                { 
                    return; 
                }
                
                // Only cached. GuiUpdate sets it on ncJogIconControl1. UpdateAxShift replaces it
                // during each NcDataUpdate whenever the icon it obtains differs.
                _JogIcon = value;
                _data_changed = true;


            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the "Jogging icon"
        /// is marked as ok.
        /// </summary>
        /// <value> sets "Jogging icon" to green border and check mark left
        /// <c>true</c> if marked; otherwise, <c>false</c>.</value>

        public bool SetOk
        {
            get
            {
                return _is_ok;
            }
            set
            {
                //see ShowAxShift
                if (this._is_ok != value)
                {
                    // GuiUpdate copies this to the jog icon's SetOk.
                    this._is_ok = value;
                    _data_changed = true;
                }
            }
        }


        public bool IsActiveAxis
        {
            get { return _IsActiveAxis; }
            set 
            { 
                _IsActiveAxis = value;

                // Interface settings are reapplied only when the screen manager and its settings
                // container exist. Before the control is hosted, only the flag changes.
                if (this._ScreenManager != null && this._ScreenManager.SettingsContainer != null)
                    UpdateInterfaceSettings(this._ScreenManager.SettingsContainer.InterfaceSettings);
            }
        }

        public bool ShowPositionTrackBar
        {
            get { return _ShowPositionTrackBar; }
            set 
            { 
                _ShowPositionTrackBar = value;
                trackBarPosition.Visible = value;
                // With the track bar shown, the end label is left-docked at its own width and the
                // track bar fills the rest. With it hidden, the end label fills the row instead.
                if (value)
                {
                    labelEndValue.Dock = DockStyle.Left;
                    trackBarPosition.Dock = DockStyle.Fill;
                }
                else
                {
                    labelEndValue.Dock = DockStyle.Fill;
                    trackBarPosition.Dock = DockStyle.Left;
                }
            }
        }

        public bool ShowHeader
        {
            get { return this._ShowHeader; }
            set 
            { 
                this._ShowHeader = value;
                this.NameAndUnit.Visible = value;
            }
        }

        /// <summary>
        /// true, if axis/spindle shift icon shall be displayed
        /// </summary>
        public bool ShowImage
        {
            get { return _ShowImage; }
            set 
            { 
                _ShowImage = value;
                ncJogIconControl1.Visible = value;
            }
        }



        public bool ShowCurrentValue
        {
            get 
            { 
                return _ShowCurrentValue; 
            }
            set 
            { 
                _ShowCurrentValue = value;
                labelCurrentValue.Visible = value;
            }
        }


        public bool ShowEndValue
        {
            get { return this._ShowEndValue; }
            set 
            { 
                this._ShowEndValue = value;
                this.labelEndValue.Visible = value;
            }
        }

        public string CustomName
        {
            get { return _CustomName; }
            set 
            { 
                // The header is written directly. While the value is non-empty, UpdateCurAxParam
                // leaves the header text empty instead of using the axis name.
                _CustomName = value;
                this.NameAndUnit.HeaderText = value;
            }
        }

        public string CustomUnit
        {
            get { return _CustomUnit; }
            set 
            { 
                // While the value is non-empty, UpdateCurAxParam computes neither unit nor spindle
                // text.
                _CustomUnit = value;
                NameAndUnit.UnitText = value;
            }
        }

        public string CustomValue
        {
            get { return _CustomValue; }
            set 
            { 
                _CustomValue = value;
            }
        }
        public string CustomEndValue
        {
            get { return _CustomEndValue; }
            set 
            { 
                _CustomEndValue = value;
                // The label is written directly, outside the cached path that GuiUpdate uses.
                labelEndValue.Text = value;
            }
        }

        public bool ShowUnit
        {
            get 
            { 
                return _ShowUnit; 
            }
            set 
            { 
                _ShowUnit = value;
                NameAndUnit.ShowUnit = value;
            }
        }
        public int HeaderWidth
        {
            get 
            { 
                return this.NameAndUnit.Width; 
            }
            set 
            {
                // Zero or negative widths are ignored and the current width is kept.
                if (value > 0)
                    NameAndUnit.Width = value;
            }
        }
        public int CurrentValueWidth
        {
            get
            {
                return this.labelCurrentValue.Width;
            }
            set
            {
                if (value > 0)
                    labelCurrentValue.Width = value;
            }
        }
        public int HeaderNameWidth
        {
            get 
            { 
                return this.NameAndUnit.NameWidth; 
            }
            set 
            {
                this.NameAndUnit.NameWidth = value;
            }
        }

        public bool ShowDistanceInsteadEndPosition
        {
            get
            {
                return this._ShowDistanceInsteadEndPosition;
            }
            set
            {
                this._ShowDistanceInsteadEndPosition = value;
                // The end label text is recomputed right away. Without an axis, 0 is passed and
                // UpdateAxPosition returns at its guards.
                UpdateAxPosition(this._Axis != null ? this._Axis.EndPosition : 0, this.labelEndValue);

            }
        }
        


        public string ValueFormat
        {
            get 
            { 
                return this.coord_format; 
            }
            set 
            { 
                this.coord_format = value;
                // Invalidate only repaints the control. The texts are reformatted with the new
                // format on the next NcDataUpdate, and UpdateInterfaceSettings or a
                // settings-properties event replaces the format with "F" plus the configured
                // digits.
                this.Invalidate();
            }
        }


        public AbstractAxis AttachedAxis
        {
            get
            {
                return this._Axis;
            }
        }

#endregion

#region events


        #endregion

#region public functions
        /// <summary>
        /// Fails with EvvaVoNotInitialized only when there is no server. A null axis, or one
        /// without a channel, detaches the control: motion state goes back to still and the call
        /// still reports no error.
        /// </summary>
        public ErrorCodes AttachToAxis(AbstractAxis axis)
        {
            // Without a server the result is NullPointer, and nothing is stored.
            ErrorCodes tError = ErrorCodes.NullPointer;
            if (_server == null)
            {
                return tError;
            }

            // The axis is stored before the channel check. A null axis or one without a channel
            // still replaces the previous axis and counts as a successful detach.
            this._Axis = axis;
            if ((this._Axis == null) || (this._Axis.Channel == null))
            {
                LockGui();
                this._CurrentMotionState = CommonAxisMotionState.Stopped;
                _data_changed = true;
                UnlockGui();
                return ErrorCodes.NoError;
            }
            // Both labels are seeded from the axis position. They are only formatted if
            // UpdateProgAxisData has already supplied channel data, because UpdateAxPosition
            // returns without it.
            this.UpdateAxPosition(this._Axis.Position, this.labelCurrentValue);
            this.UpdateAxPosition(this._Axis.Position, this.labelEndValue);

            LockGui();

            // Channel numbers are 1-based, hence the -1. pos_discr divided by one million scales
            // raw machine units to display units. For example, pos_discr 1000 gives 0.001, so a
            // raw left end of -500000 becomes a track bar minimum of -500.0.
            double axis_coord_mul = (double)_server.MachParams.Data.ChannelMachParam[axis.Channel.Number - 1].pos_discr / 1000000;
            this.trackBarPosition.MinimumValue = Math.Round((double)_server.MachParams.Data.AxesMachParam[axis.Index].m_LeftEndPos * axis_coord_mul, 4);
            this.trackBarPosition.MaximumValue = Math.Round((double)_server.MachParams.Data.AxesMachParam[axis.Index].m_RightEndPos * axis_coord_mul, 4);

            // A raw limit pair of 0 and 0 marks an axis without end limits.
            if ((_server.MachParams.Data.AxesMachParam[axis.Index].m_LeftEndPos == 0) &&
                 (_server.MachParams.Data.AxesMachParam[axis.Index].m_RightEndPos == 0))
            {
                this.trackBarPosition.Infinite = this._boolAxisInfinite = true;
            }
            else
            {
                this.trackBarPosition.Infinite = this._boolAxisInfinite = false;
            }

            // Every drive mapped to this axis sets the programmed soft limits. If several drives
            // match, the last one wins. Bit 0x10 of onSwitchFlags enables the minimum and bit 0x20
            // enables the maximum.
            for (int i = 0; i < _server.MachParams.Data.DriveMachParam.Length; i++)
            {
                if (_server.MachParams.Data.DriveMachParam[i].axis_index == axis.Index)
                {
                    this.trackBarPosition.MinimumProgramValue = _server.MachParams.DataHolder.Drives[i].DblAxLeftPos;
                    this.trackBarPosition.MaximumProgramValue = _server.MachParams.DataHolder.Drives[i].DblAxRightPos;
                                     
                    this.trackBarPosition.MinimumProgramValueActive = ((_server.MachParams.Data.DriveMachParam[i].onSwitchFlags & 0x10) != 0);
                    this.trackBarPosition.MaximumProgramValueActive = ((_server.MachParams.Data.DriveMachParam[i].onSwitchFlags & 0x20) != 0);
                    }
            }
                        
            UnlockGui();

            // These snapshots let the first NcDataUpdate detect only real changes from this point
            // on.
            this._CurrentValue = axis.Position;
            this._EndValue = axis.EndPosition;
            this._CurrentMotionState = axis.MotionState;
            // _ScreenManager must be set at this point. The handlers keep the number format and
            // the fonts in line with later settings changes.
            _ScreenManager.SettingsContainer.eventSettingsChanged += SettingsContainer_eventSettingsChanged;
            _ScreenManager.SettingsContainer.eventPropertiesChanged += SettingsContainer_eventPropertiesChanged;
            return EvvaVo.ErrorCodes.NoError;
        }

        void SettingsContainer_eventPropertiesChanged()
        {
            // The format is rebuilt from the configured digit count. With 4 digits, for example,
            // it becomes "F4".
            coord_format = "F" + _ScreenManager.SettingsContainer.LayoutSettings.NumberOfDigitsAfterDecimalPoint.ToString();
        }

        void SettingsContainer_eventSettingsChanged()
        {
            // The fonts and number format are reapplied whenever the settings change.
            this.UpdateInterfaceSettings(_ScreenManager.SettingsContainer.InterfaceSettings);
        }




        /// <summary>
        /// Updates the cur ax param.
        /// </summary>
        /// <returns> update was succesful.</returns>
        private bool UpdateCurAxParam()
        {
            // Computes header, unit and spindle texts into locals and then compares them with the
            // cached fields. It returns true only if at least one cached text changed.
            // NcDataUpdate calls it while holding LockGui.
            string new_header_text = string.Empty;
            string new_unit_text = string.Empty;
            string new_axis_spindle_text = string.Empty;
            bool res = false;

            try
            {
                
                if (_Axis != null)
                {
                    if (_CustomName == string.Empty)
                        new_header_text = _Axis.Name;
                    if (_CustomUnit == string.Empty)
                    {
                        // Metric and degree axes both show the inch unit text when imperial values
                        // are on. Every other unit type keeps its own text.
                        if ((_Axis.UnitType == EvvaVo.CommonUnitType.Metric) || (_Axis.UnitType == EvvaVo.CommonUnitType.Degree))
                        {
                            if (_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues)
                            {
                                new_unit_text = TextUtilites.GetUnitText(EvvaVo.CommonUnitType.Inch);
                            }
                            else
                            {
                                new_unit_text = TextUtilites.GetUnitText(_Axis.UnitType);
                            }
                        }
                        else
                        {
                            new_unit_text = TextUtilites.GetUnitText(_Axis.UnitType);
                        }
                        // In programmed coordinates, the unit gets a "Ø " prefix when
                        // UpdateAxPosition will double the values. With RadiusAlwaysOff this
                        // depends on the axis parameter, and with RadiusDependsOnGMode it depends
                        // on the channel's diameter flag.
                        if (_currentCoordinateSystem == CoordinateSystemType.PCS)
                        {
                            switch (_ScreenManager.SettingsContainer.LayoutSettings.ShowDiameterCoords)
                            {
                                case GarriToShowDiameterCoordsType.RadiusAlwaysOn:
                                    break;
                                case GarriToShowDiameterCoordsType.RadiusAlwaysOff:
                                    if (_server.MachParams.Data.AxesMachParam[AttachedAxis.Index].m_can_be_diam_prog != 0)//not setting per axis contrary to GarriTo
                                        new_unit_text = "Ø " + new_unit_text;
                                    break;
                                case GarriToShowDiameterCoordsType.RadiusDependsOnGMode:
                                    // If _axisData is still null, this throws. The catch below
                                    // then shows "-" as the header.
                                    if (_axisData.is_diam_coords)
                                        new_unit_text = "Ø " + new_unit_text;
                                    break;
                                default:
                                    // An unknown setting value falls into the catch below, which
                                    // logs it and shows "-".
                                    throw new InvalidEnumArgumentException("Invalid \"LayoutSettings.ShowDiameterCoords\" settings parameter");
                            }
                        }
                        
                        // This returns from inside the try before the comparison below, so header
                        // and unit texts computed in this call are not cached.
                        if (_Axis.Channel == null || _Axis.Channel.SpindleList == null)
                            return false;

                        // SpindleList pairs each axis with its spindle number. Spindle 1 is shown
                        // as "(S)" and spindle 2 as "(S2)".
                        Tuple<AbstractAxis, int> spindleInstances = _Axis.Channel.SpindleList.Find(t => t.Item1 == _Axis);
                        if (spindleInstances != null)
                            new_axis_spindle_text = "(S" + (spindleInstances.Item2 == 1 ? "" : spindleInstances.Item2.ToString() ) + ")";
                    }
                }
                else
                {
                    if (_CustomName == string.Empty)
                        new_header_text = "-";
                    if (_CustomUnit == string.Empty)
                        new_unit_text = String.Empty;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and the display falls back to "-" with no unit. Custom
                // texts are still left alone.
                Logger.LogException(e);
                if (_CustomName == string.Empty)
                    new_header_text = "-";
                if (_CustomUnit == string.Empty)
                    new_unit_text = String.Empty;
            }

            if (_str_header_text != new_header_text)
            {
                _str_header_text = new_header_text;
                res = true;
            }
            if (_str_unit_text != new_unit_text)
            {
                _str_unit_text = new_unit_text;
                res = true;
            }
            if (_str_ax_spindle_text != new_axis_spindle_text)
            {
                _str_ax_spindle_text = new_axis_spindle_text;
                res = true;
            }

            return res;
        }




        /// <summary>
        /// Formats either the current-value label or the end-value label, depending on which label
        /// is passed, and caches the text. Only the current-value call also updates the track
        /// position and the out-of-limit colour. The value shown comes from the axis or the channel
        /// data itself; newPos only feeds the imperial conversion and the limit check.
        /// </summary>
        private void UpdateAxPosition(double newPos, Label label)
        {
            // No formatting happens without a server, an axis with a channel and channel data from
            // UpdateProgAxisData.
            if ((this._server == null) || (this.AttachedAxis == null) || (this.AttachedAxis.Channel == null))
                return;
            if ((label == null) || (this._Axis == null))
                return;
            if (_axisData == null)
                return;



            string new_cur_pos = "";
            string new_str_value = "";
            
            if (_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues)
            {
                if ((AttachedAxis.UnitType == EvvaVo.CommonUnitType.Metric) || (AttachedAxis.UnitType == EvvaVo.CommonUnitType.Degree))
                {
                    // 0.0393701 converts millimetres to inches, so 25.4 becomes about 1.0000.
                    // Degree axes are scaled the same way.
                    newPos = newPos * 0.0393701;
                }
            }


            // A velocity spindle has no meaningful position, so all four values are zeroed and
            // shown as 0.
            bool isSpindle = (_Axis.MotionType == EvvaVo.CommonMotionType.VelSpindle);
            
            double curAxPos = isSpindle ? 0 : _Axis.Position;
            double curAxEndPos = isSpindle ? 0 : _Axis.EndPosition;
            double progPos = isSpindle ? 0 : _axisData.d_prg_pos;
            double progEndPos = isSpindle ? 0 : _axisData.d_end_pos;
            
            if(_currentCoordinateSystem == CoordinateSystemType.PCS)
            {
            switch (_ScreenManager.SettingsContainer.LayoutSettings.ShowDiameterCoords)
            {
                case GarriToShowDiameterCoordsType.RadiusAlwaysOn:
                   break;
                case GarriToShowDiameterCoordsType.RadiusAlwaysOff:
                    if (_server.MachParams.Data.AxesMachParam[AttachedAxis.Index].m_can_be_diam_prog != 0)//not setting per axis contrary to GarriTo
                    {
                        // Programmed radius values are doubled to show diameters. A radius of 12.5
                        // is shown as 25.000 with the "F3" format.
                        progPos *= 2.0;
                        progEndPos *= 2.0;
                    }
                    break;
                case GarriToShowDiameterCoordsType.RadiusDependsOnGMode:
                    if (_axisData.is_diam_coords)
                    {
                        progPos *= 2.0;
                        progEndPos *= 2.0;
                    }
                    break;
                default:
                    throw new InvalidEnumArgumentException("Invalid \"LayoutSettings.ShowDiameterCoords\" settings parameter");
            }
            }

            // The value is captured before the inch conversion below, so the track bar always
            // receives the machine position in machine units.
            double dNewValue = curAxPos;
            if (this._ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues)
            {
                if ((AttachedAxis.UnitType == EvvaVo.CommonUnitType.Metric) || (AttachedAxis.UnitType == EvvaVo.CommonUnitType.Degree))
                {
                    curAxPos = curAxPos * 0.0393701;
                    curAxEndPos = curAxEndPos * 0.0393701;
                    progPos = progPos * 0.0393701;
                    progEndPos = progEndPos * 0.0393701;
                }
            }

            double tempOffsetValue = 0;
            // The offset is only applied in UCS. In MCS and programmed coordinates it stays 0.
            if (_currentCoordinateSystem == EvvaVo.CoordinateSystemType.UCS)
            {
                tempOffsetValue = _dOffsetValue;
            }


            if(label == this.labelEndValue)
            {
                if ((_currentCoordinateSystem == EvvaVo.CoordinateSystemType.MCS) || (_currentCoordinateSystem == EvvaVo.CoordinateSystemType.UCS))
                {
                    if (_ShowDistanceInsteadEndPosition)
                    {
                        // The distance is always positive. With the position at 10 and the end at
                        // 25 this shows "15.000", and the offset cancels out.
                        new_str_value = Math.Abs(curAxEndPos - curAxPos).ToString(this.coord_format);
                    }
                    else
                    {
                        // In UCS with offset 5, an end of 25 is shown as "20.000". In MCS the
                        // offset is 0.
                        new_str_value = (curAxEndPos - tempOffsetValue).ToString(this.coord_format);
                    }
                }
                else // work and diameter coords
                {
                    if (_ShowDistanceInsteadEndPosition)
                    {
                        new_str_value = Math.Abs(progEndPos - progPos).ToString(this.coord_format);
                    }
                    else
                    {
                        new_str_value = progEndPos.ToString(this.coord_format);
                    }
                }
                
                LockGui();
                if (_str_end_value != new_str_value)
                {
                    _str_end_value = new_str_value;
                    _data_changed = true;
                }
                UnlockGui();
                
                // The end-label call ends here, so track position and limit colouring are left to
                // the current-label call.
                return;
            }
            
            //not label == this.labelEndValue
            if (_currentCoordinateSystem == EvvaVo.CoordinateSystemType.MCS || _currentCoordinateSystem == CoordinateSystemType.UCS)
            {
                new_cur_pos = (curAxPos - tempOffsetValue).ToString(this.coord_format);
            }
            else // work and diameter coords
            {
                new_cur_pos = progPos.ToString(this.coord_format);
            }

            LockGui();

            if (_str_cur_value != new_cur_pos)
            {
                _str_cur_value = new_cur_pos;
                _data_changed = true;
            }


            if (_track_pos != dNewValue)
            {
                _track_pos = dNewValue;
                _data_changed = true;
            }

            UnlockGui();


            // Spindles skip the limit colouring, so the colours that UpdateAxMotionState set for
            // them remain.
            if (isSpindle)
                return;

            this.LockGui();

            // This checks the machine parameters before indexing. The lock is released on this
            // path too, so LockGui and UnlockGui stay paired.
            if(_server == null || _server.MachParams == null || _server.MachParams.Data.AxesMachParam == null)
            {
                UnlockGui();
                return;
            }
            try
            {
                AxisMachParam_t axMachParams = _server.MachParams.Data.AxesMachParam[AttachedAxis.Index];
                System.Drawing.Color new_cr_cur_value = this.ControlForeColor;
                double axis_coord_mul = (double)_server.MachParams.Data.ChannelMachParam[AttachedAxis.Channel.Number - 1].pos_discr / 1000000;
                // newPos is in inches when imperial display is on, so the limits are scaled to match.
                if (_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues
                    && ((AttachedAxis.UnitType == EvvaVo.CommonUnitType.Metric) || (AttachedAxis.UnitType == EvvaVo.CommonUnitType.Degree)))
                {
                    axis_coord_mul = axis_coord_mul * 0.0393701;
                }
                // The colour is red when the position lies outside the machine end limits. For
                // example, with a scale of 0.001 and a raw right end of 500000, a position of
                // 500.1 turns red. Otherwise the configured foreground colour is used.
                if (this._boolAxisInfinite == false)
                {
                    if ((newPos < (double)axMachParams.m_LeftEndPos * axis_coord_mul)
                        || (newPos > (double)axMachParams.m_RightEndPos * axis_coord_mul))
                    {
                        new_cr_cur_value = System.Drawing.Color.Red;
                    }
                }
                if (_cr_cur_value != new_cr_cur_value)
                {
                    _cr_cur_value = new_cr_cur_value;
                    _data_changed = true;
                }
                // The end label always takes the same colour as the current value.
                if (_cr_end_value != new_cr_cur_value)
                {
                    _cr_end_value = new_cr_cur_value;
                    _data_changed = true;
                }
            }
            catch { }
            this.UnlockGui();
        }




        /// <summary>
        /// Refreshes the jog icon and, while it is shown, the zero-shift text. NcDataUpdate calls
        /// it on every cycle and ShowAxShift calls it when the shift is switched on. The
        /// TerminalUtilities lookup runs outside the lock, and only the cache updates are locked.
        /// </summary>
        public void UpdateAxShift()
        {
            if (_Axis == null)
                return;

            Tuple<ErrorCodes, PcNcTerminalCommon.Icons> tuple = TerminalUtilities.GetAxisIconAndData(_server, _Axis);

            ErrorCodes ax_shift_error = tuple.Item1;
            PcNcTerminalCommon.Icons new_jog_icon = PcNcTerminalCommon.Icons.None;

            LockGui();
            new_jog_icon = tuple.Item2;
            // After this check _JogIcon always equals the icon from the lookup. This replaces
            // anything set earlier, including the spindle icon that NcDataUpdate just chose. The
            // second comparison also catches a displayed icon that has drifted from the cache.
            if (_JogIcon != new_jog_icon || ncJogIconControl1.Icon != new_jog_icon)
            {
                _JogIcon = new_jog_icon;
                _data_changed = true;
            }
            UnlockGui();

            // The shift text is only fetched when it is visible and the icon lookup reported no
            // error. On an error the old text remains.
            if (_ShowAxShift && ax_shift_error == ErrorCodes.NoError)
            {
                double vAxShift;
                string new_AxShift = TextUtilites.AxZeroShiftString(_server, _Axis, out vAxShift, coord_format);
                LockGui();
                if (this._AxShift != new_AxShift)
                {
                    this._AxShift = new_AxShift;
                    this._data_changed = true;
                }
                UnlockGui();
            }

            // When the parent is a ChannelAxisControl in jog icon mode, the parent gets the final
            // say on the icon and is passed the one just computed.
            if (this.Parent is ChannelAxisControl
                  && (this.Parent as ChannelAxisControl).IconType == AxisCoordControlIconTypes.Jog)
            {    
                this.LockGui();
                new_jog_icon = ((ChannelAxisControl)this.Parent).GetIconAndUpdateOkForAxe(this, this._JogIcon);

                if (_JogIcon != new_jog_icon || ncJogIconControl1.Icon != new_jog_icon)
                {
                    _JogIcon = new_jog_icon;
                    _data_changed = true;
                }
                UnlockGui();
            }

        }//UpdateAxShift

        #endregion

#region public virtual functions

        /// <summary>
        /// The base class's header colours and font are applied to the name and unit header.
        /// </summary>
        protected override void UpdateHeader()
        {
            this.NameAndUnit.ForeColor = this.HeaderForeColor;
            this.NameAndUnit.BackColor = this.HeaderBackColor;
            this.NameAndUnit.Font = this.HeaderFont;
        }

        public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
        {
            // The base class runs first, so ControlFont already holds the new font when it is
            // copied to the labels and the track bar.
            base.UpdateInterfaceSettings(InterfaceSettings);

            this.trackBarPosition.Font = this.ControlFont;
            this.labelCurrentValue.Font = this.ControlFont;
            this.labelEndValue.Font = this.ControlFont;
            this.labelAxShift.Font = this.ControlFont;
            this.NameAndUnit.UnitFont = InterfaceSettings.HeaderUnitFont;
            // _ScreenManager is used without a null check, so callers such as IsActiveAxis check
            // it first.
            this.coord_format = "F" + _ScreenManager.SettingsContainer.LayoutSettings.NumberOfDigitsAfterDecimalPoint.ToString();
        }

        /// <summary>
        /// Maps the motion state to a text colour and a status icon. Braking and automatic motion
        /// turn both values red. Drive, parking and brake states choose an icon, and all other
        /// states give no icon with the normal colour. Only the cache is changed; NcDataUpdate sets
        /// _data_changed.
        /// </summary>
        private void UpdateAxMotionState()
        {
            System.Drawing.Color control_fore_color = this.ControlForeColor;
            PcNcTerminalCommon.Icons new_axis_icon = PcNcTerminalCommon.Icons.None;
            switch (_CurrentMotionState)
            {
                case CommonAxisMotionState.Off:
                    break;
                case CommonAxisMotionState.Stopped:
                    break;
                case CommonAxisMotionState.Accel_R:
                    break;
                case CommonAxisMotionState.Brake_R:
                case CommonAxisMotionState.Brake_L:
                    control_fore_color = System.Drawing.Color.Red;
                    break;
                case CommonAxisMotionState.Auto:
                    control_fore_color = System.Drawing.Color.Red;
                    break;
                case CommonAxisMotionState.DriveRtoReset:
                    new_axis_icon = Icons.Axis_not_ready;
                    break;
                case CommonAxisMotionState.DriveWaitSync:
                    new_axis_icon = Icons.Status_Waiting;
                    break;
                case CommonAxisMotionState.ParkingOn:
                    new_axis_icon = Icons.Axis_not_used;
                    break;
                case CommonAxisMotionState.ParkingOff:
                    new_axis_icon = Icons.Axis_normal_behavior;
                    break;
                case CommonAxisMotionState.BrakingOn:
                    new_axis_icon = Icons.LED_Red;
                    break;
                case CommonAxisMotionState.BrakingOff:
                    new_axis_icon = Icons.LED_Green;
                    break;
                default:
                    break;
            }

            // Both colours are always set together. For non-spindle axes, the UpdateAxPosition
            // call that follows in NcDataUpdate sets them again from the limit check.
            if ((_cr_cur_value != control_fore_color) || (_cr_end_value != control_fore_color))
            {
                _cr_cur_value = control_fore_color;
                _cr_end_value = control_fore_color;
            }

            if (_AxIcon != new_axis_icon)
            {
                _AxIcon = new_axis_icon;
            }
        }//UpdateAxMotionState






        private void AxisCoordControl2_Resize(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        /// <summary>
        /// Makes both icons square at the control's height. The remaining width is then split
        /// evenly across the visible current, end, track bar and shift fields.
        /// </summary>
        private void UpdateLayout()
        {
            this.ncJogIconControl1.Width = this.Height;
            ncJogIconControl1.pageSize = this.Height;
            this.ncAxisStateIconsControl.Width = this.Height;
            ncAxisStateIconsControl.pageSize = this.Height;

            // Four divider widths are subtracted, one for each divider panel. For example, a width
            // of 723 minus a 100 header, 36 for dividers and two 32-pixel icons leaves 523. With
            // two visible fields, each gets 261, because integer division drops the remainder.
            int totalControlWidth = this.ClientSize.Width - this.NameAndUnit.Width - 
                                    this.panel_Divider.Width * 4 -
                                    (_ShowImage == true ? this.ncJogIconControl1.Width : 0) -
                                    (_ShowAxisStateIcons == true ? this.ncAxisStateIconsControl.Width : 0);
            
            
            int numberOfDataLabels = 0;
            if (_ShowCurrentValue == true)
                numberOfDataLabels++;
            if (_ShowEndValue == true)
                numberOfDataLabels++;
            if (_ShowPositionTrackBar == true)
                numberOfDataLabels++;
            if (_ShowAxShift == true)
                numberOfDataLabels++;
            // With every field hidden the divisor stays 1, which avoids a division by zero.
            if (numberOfDataLabels == 0)
                numberOfDataLabels = 1;
            // Hidden fields get the same width as visible ones. Docking gives that width no space
            // while they are hidden.
            labelCurrentValue.Width = totalControlWidth / numberOfDataLabels;
            labelEndValue.Width = totalControlWidth / numberOfDataLabels;
            trackBarPosition.Width = totalControlWidth / numberOfDataLabels;
            labelAxShift.Width = totalControlWidth / numberOfDataLabels;
            if (_CurrentValueRight > 0)
            {
                int old_sumWidth = labelCurrentValue.Width;
                // The current label is stretched to the requested right edge, and the same amount
                // is taken from the end and shift labels. With Left at 150, width 261 and right
                // edge 500, the label grows by 89 and the end label shrinks to 172.
                labelCurrentValue.Width = _CurrentValueRight - labelCurrentValue.Left;
                old_sumWidth = labelCurrentValue.Width - old_sumWidth;
                if (_ShowEndValue == true)
                {
                    labelEndValue.Width -= old_sumWidth;
                }
                if (_ShowAxShift == true)
                {
                    labelAxShift.Width -= old_sumWidth;
                }
            }
        }

        /// <summary>
        /// Stores new channel data only when AreEquiv reports a difference. UpdateAxPosition and
        /// UpdateCurAxParam read programmed positions and the diameter flag from it.
        /// </summary>
        public void UpdateProgAxisData(ChanAxisData ncChannelAxisData)
        {
            bool new_data = !ChanAxisData.AreEquiv(this._axisData, ncChannelAxisData);
            LockGui();
            if (new_data)
            {
                _axisData = ncChannelAxisData;
                _data_changed = true;
            }
            UnlockGui();
        }

        /// <summary>
        /// One polling cycle. It refreshes the header texts, compares axis position, end position,
        /// motion state and motion type with the snapshots while locked, and then unlocks.
        /// UpdateAxShift and UpdateAxPosition take the lock themselves, so they run after
        /// UnlockGui.
        /// </summary>
        public override void NcDataUpdate()
        {
            LockGui();
            if (this.UpdateCurAxParam() == true)
            {
                this._data_changed = true;
            }

            if (this._Axis == null)
            {
                UnlockGui();
                return;
            }

            // The snapshots are only replaced when the axis values differ, so _data_changed
            // reflects real changes.
            if (this._CurrentValue != this._Axis.Position)
            {
                this._CurrentValue = this._Axis.Position;
                this._data_changed = true;
            }

            if (this._EndValue != this._Axis.EndPosition)
            {
                this._EndValue = this._Axis.EndPosition;
                this._data_changed = true;
            }
            if (this._CurrentMotionState != this._Axis.MotionState)
            {
                this._CurrentMotionState = this._Axis.MotionState;
                // Icon and colours are recomputed only when the motion state changes, not on every
                // cycle.
                this.UpdateAxMotionState();
                this._data_changed = true;
            }

            if (_motionType != _Axis.MotionType)
            {
                _motionType = _Axis.MotionType;

                switch (_motionType)
                {
                    case EvvaVo.CommonMotionType.VelSpindle:
                    case EvvaVo.CommonMotionType.VelNotSpindle:
                        // Velocity axes get the spindle-stop icon when their motion type changes.
                        // UpdateAxShift runs right after this and may replace that icon.
                        this.JogIcon = Icons.Axis_SpindleStop;
                        break;
                    default:
                        break;
                }
            }
            UnlockGui();

            this.UpdateAxShift();
            this.UpdateAxPosition(this._CurrentValue, this.labelCurrentValue);
            if (this._ShowDistanceInsteadEndPosition)
            {
                // In distance mode the end label's value comes from the axis positions, not from
                // the argument. The current value is passed only for the limit check and the
                // imperial conversion.
                this.UpdateAxPosition(this._CurrentValue, this.labelEndValue);
            }
            else
            {
                this.UpdateAxPosition(this._EndValue, this.labelEndValue);
            }
        }//NcDataUpdate()

        /// <summary>
        /// Copies the cache filled by the update phase into the child controls. Each property is
        /// only set when it differs, which avoids needless repaints, and the track bar gets its own
        /// GuiUpdate at the end.
        /// </summary>
        public override void GuiUpdate()
        {
            
            LockGui();
            
            // The flag is cleared while the lock is held. A change cached after this call unlocks
            // sets it again for the next pass.
            _data_changed = false;
            
            if (ncJogIconControl1.Icon != _JogIcon)
                ncJogIconControl1.Icon = _JogIcon;
            
            if (ncAxisStateIconsControl.Icon != _AxIcon)
                ncAxisStateIconsControl.Icon = _AxIcon;

            if (NameAndUnit.HeaderText != _str_header_text)
                NameAndUnit.HeaderText = _str_header_text;

            if (NameAndUnit.UnitText != _str_unit_text)
                NameAndUnit.UnitText = _str_unit_text;

            if (NameAndUnit.AxisSpindleText != _str_ax_spindle_text)
                NameAndUnit.AxisSpindleText = _str_ax_spindle_text;

            if (labelCurrentValue.Text != _str_cur_value)
                labelCurrentValue.Text = _str_cur_value;

            if (labelEndValue.Text != _str_end_value)
                labelEndValue.Text = _str_end_value;

            if (trackBarPosition.CurrentValue != _track_pos)
                trackBarPosition.CurrentValue = _track_pos;

            if (labelCurrentValue.ForeColor != _cr_cur_value)
                labelCurrentValue.ForeColor = _cr_cur_value;

            if (labelEndValue.ForeColor != _cr_end_value)
                labelEndValue.ForeColor = _cr_end_value;

            if (ncJogIconControl1.SetOk != _is_ok)
                ncJogIconControl1.SetOk = _is_ok;

            // ShowAxShift only sets the flag, and the shift label's visibility is applied here.
            if (labelAxShift.Visible != this._ShowAxShift)
                labelAxShift.Visible = this._ShowAxShift;

            if (labelAxShift.Text != this._AxShift)
                labelAxShift.Text = this._AxShift;



            trackBarPosition.GuiUpdate();
            UnlockGui();
        }//GuiUpdate()
#endregion

#region public static functions
#endregion

#region private structures and enums
        #endregion

#region private properties
#endregion

#region private child classes
#endregion

#region private functions
#endregion

#region private child functions
#endregion

#region API: Windows specific overrides
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The base class handles everything
            // else.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

#region Windows Form Designer generated code

        /// <summary>
        /// The designer's component container, which Dispose releases when it is set.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Header showing the axis name, unit and spindle marker. Its width is subtracted in
        /// UpdateLayout before the fields are sized.
        /// </summary>
        private DravoTra.NameAndUnitControl NameAndUnit;
        private System.Windows.Forms.Label labelCurrentValue;
        private System.Windows.Forms.Label labelEndValue;
        /// <summary>
        /// A fixed 9-pixel divider. UpdateLayout counts this width four times, once for each of the
        /// divider panels in the row.
        /// </summary>
        private System.Windows.Forms.Panel panel_Divider;
        /// <summary>
        /// A position bar holding machine limits, programmed limits and the current position. It is
        /// registered in _ChildControls and refreshed by GuiUpdate.
        /// </summary>
        private DravoTra.PositionControl trackBarPosition;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// The jog icon on the left of the values. GuiUpdate sets its icon and its SetOk mark.
        /// </summary>
        private PcNcTerminalCommon.NCIconsControl ncJogIconControl1;
        private System.Windows.Forms.Label labelAxShift;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// The motion-state icon at the right end of the row, set from _AxIcon. It starts hidden in
        /// the designer.
        /// </summary>
        private PcNcTerminalCommon.NCIconsControl ncAxisStateIconsControl;
        private System.Windows.Forms.Panel panel3;

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>

        private void InitializeComponent()
        {
            this.labelCurrentValue = new System.Windows.Forms.Label();
            this.labelEndValue = new System.Windows.Forms.Label();
            this.panel_Divider = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ncJogIconControl1 = new PcNcTerminalCommon.NCIconsControl();
            this.labelAxShift = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.ncAxisStateIconsControl = new PcNcTerminalCommon.NCIconsControl();
            this.panel3 = new System.Windows.Forms.Panel();
            this.trackBarPosition = new DravoTra.PositionControl();
            this.NameAndUnit = new DravoTra.NameAndUnitControl();
            this.SuspendLayout();
            // 
            // labelCurrentValue
            // 
            this.labelCurrentValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelCurrentValue.Location = new System.Drawing.Point(150, 0);
            this.labelCurrentValue.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.labelCurrentValue.Name = "labelCurrentValue";
            this.labelCurrentValue.Size = new System.Drawing.Size(203, 32);
            this.labelCurrentValue.TabIndex = 2;
            this.labelCurrentValue.Text = "---";
            this.labelCurrentValue.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // labelEndValue
            // 
            this.labelEndValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelEndValue.Location = new System.Drawing.Point(353, 0);
            this.labelEndValue.Margin = new System.Windows.Forms.Padding(10, 0, 3, 0);
            this.labelEndValue.Name = "labelEndValue";
            this.labelEndValue.Size = new System.Drawing.Size(194, 32);
            this.labelEndValue.TabIndex = 3;
            this.labelEndValue.Text = "---";
            this.labelEndValue.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // panel_Divider
            // 
            this.panel_Divider.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Divider.Location = new System.Drawing.Point(100, 0);
            this.panel_Divider.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Divider.Name = "panel_Divider";
            this.panel_Divider.Size = new System.Drawing.Size(9, 32);
            this.panel_Divider.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(141, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(9, 32);
            this.panel1.TabIndex = 5;
            // 
            // ncJogIconControl1
            // 
            this.ncJogIconControl1.BorderWidth = 1;
            this.ncJogIconControl1.Dock = System.Windows.Forms.DockStyle.Left;
            this.ncJogIconControl1.FillColor = System.Drawing.Color.Green;
            this.ncJogIconControl1.Icon = PcNcTerminalCommon.Icons.None;
            this.ncJogIconControl1.Location = new System.Drawing.Point(109, 0);
            this.ncJogIconControl1.Name = "ncJogIconControl1";
            this.ncJogIconControl1.pageSize = 32;
            this.ncJogIconControl1.penWidth = 2;
            this.ncJogIconControl1.penWidthScale = 0.75F;
            this.ncJogIconControl1.SetOk = false;
            this.ncJogIconControl1.Size = new System.Drawing.Size(32, 32);
            this.ncJogIconControl1.TabIndex = 6;
            this.ncJogIconControl1.Text = "ncJogIconControl1";
            // 
            // labelAxShift
            // 
            this.labelAxShift.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelAxShift.Location = new System.Drawing.Point(635, 0);
            this.labelAxShift.Margin = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.labelAxShift.Name = "labelAxShift";
            this.labelAxShift.Size = new System.Drawing.Size(47, 32);
            this.labelAxShift.TabIndex = 7;
            this.labelAxShift.Text = "";
            this.labelAxShift.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(626, 0);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(9, 32);
            this.panel2.TabIndex = 8;
            // 
            // ncAxisStateIconsControl
            // 
            this.ncAxisStateIconsControl.BorderWidth = 1;
            this.ncAxisStateIconsControl.Dock = System.Windows.Forms.DockStyle.Left;
            this.ncAxisStateIconsControl.FillColor = System.Drawing.Color.Green;
            this.ncAxisStateIconsControl.Icon = PcNcTerminalCommon.Icons.None;
            this.ncAxisStateIconsControl.Location = new System.Drawing.Point(691, 0);
            this.ncAxisStateIconsControl.Margin = new System.Windows.Forms.Padding(10, 3, 3, 3);
            this.ncAxisStateIconsControl.Name = "ncAxisStateIconsControl";
            this.ncAxisStateIconsControl.pageSize = 32;
            this.ncAxisStateIconsControl.penWidth = 2;
            this.ncAxisStateIconsControl.penWidthScale = 0.75F;
            this.ncAxisStateIconsControl.SetOk = false;
            this.ncAxisStateIconsControl.Size = new System.Drawing.Size(32, 32);
            this.ncAxisStateIconsControl.TabIndex = 9;
            this.ncAxisStateIconsControl.Visible = false;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel3.Location = new System.Drawing.Point(682, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(9, 32);
            this.panel3.TabIndex = 10;
            this.panel3.Visible = false;
            // 
            // trackBarPosition
            // 
            this.trackBarPosition.Active = false;
            this.trackBarPosition.BackColor = System.Drawing.SystemColors.Control;
            this.trackBarPosition.ControlBackColor = System.Drawing.SystemColors.Control;
            this.trackBarPosition.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.trackBarPosition.ControlFontLargeSize = 1.25F;
            this.trackBarPosition.ControlFontSmallSize = 0.75F;
            this.trackBarPosition.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.trackBarPosition.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.SmallSize;
            this.trackBarPosition.CurrentValue = 0;
            this.trackBarPosition.Dock = System.Windows.Forms.DockStyle.Left;
            this.trackBarPosition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.trackBarPosition.ForeColor = System.Drawing.SystemColors.ControlText;
            this.trackBarPosition.HeaderBackColor = System.Drawing.Color.Empty;
            this.trackBarPosition.HeaderFont = null;
            this.trackBarPosition.HeaderForeColor = System.Drawing.Color.Empty;
            this.trackBarPosition.Location = new System.Drawing.Point(547, 0);
            this.trackBarPosition.MaximumProgramValue = 0D;
            this.trackBarPosition.MaximumProgramValueActive = false;
            this.trackBarPosition.MaximumValue = 100D;
            this.trackBarPosition.MinimumProgramValue = 0D;
            this.trackBarPosition.MinimumProgramValueActive = false;
            this.trackBarPosition.MinimumValue = -100D;
            this.trackBarPosition.Name = "trackBarPosition";
            this.trackBarPosition.Size = new System.Drawing.Size(79, 32);
            this.trackBarPosition.TabIndex = 5;
            this.trackBarPosition.TabStop = false;
            // 
            // NameAndUnit
            // 
            this.NameAndUnit.AxisSpindleText = "";
            this.NameAndUnit.BackColor = System.Drawing.SystemColors.Control;
            this.NameAndUnit.Dock = System.Windows.Forms.DockStyle.Left;
            this.NameAndUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.NameAndUnit.ForeColor = System.Drawing.SystemColors.ControlText;
            this.NameAndUnit.HeaderText = "";
            this.NameAndUnit.Location = new System.Drawing.Point(0, 0);
            this.NameAndUnit.Margin = new System.Windows.Forms.Padding(0);
            this.NameAndUnit.Name = "NameAndUnit";
            this.NameAndUnit.NameWidth = 0;
            this.NameAndUnit.ShowUnit = true;
            this.NameAndUnit.Size = new System.Drawing.Size(100, 32);
            this.NameAndUnit.TabIndex = 0;
            this.NameAndUnit.UnitFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.NameAndUnit.UnitText = "";
            // 
            // AxisCoordControl2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ncAxisStateIconsControl);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.labelAxShift);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.trackBarPosition);
            this.Controls.Add(this.labelEndValue);
            this.Controls.Add(this.labelCurrentValue);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.ncJogIconControl1);
            this.Controls.Add(this.panel_Divider);
            this.Controls.Add(this.NameAndUnit);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "AxisCoordControl2";
            this.Size = new System.Drawing.Size(723, 32);
            this.Resize += new System.EventHandler(this.AxisCoordControl2_Resize);
            this.ResumeLayout(false);

        }
        #endregion

    }
}//namespace DravoTra
