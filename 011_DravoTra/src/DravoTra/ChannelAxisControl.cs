using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Координаты осей активного канала: заголовок с именем канала и по строке AxisCoordControl2
    /// на каждую ось канала (без шпинделей), не больше MaxAxisNumber строк (0 - все оси).
    /// Свойства отображения передаются всем строкам.
    /// </summary>
    public class ChannelAxisControl : BaseAppChanNcControl, ITwoChannelViewControl
    {
        /// <summary>
        /// Rows in the order of the channel's axes, so a position in this list is the row number
        /// used by ActiveAxisIndex and Icon.
        /// </summary>
        private List<AxisCoordControl2> _AxisControls = new List<AxisCoordControl2>();
        private BaseControlPanel panelHeader;

        private AxisCoordControlIconTypes _IconType = AxisCoordControlIconTypes.Axis;
        /// <summary>
        /// Indexed by row number; rows past the end of the array keep the icon they chose
        /// themselves.
        /// </summary>
        private Icons[] _Icon = new Icons[32];
        /// <summary>
        /// 0 means no limit; a positive value caps the number of rows built.
        /// </summary>
        private int _MaxAxisNumber = 0;
        private int _ActiveAxisIndex = -1;
        private bool _ShowChannelHeader = true;
        private bool _TwoChannelsMode = false;
        private CoordinateSystemType _CurrentCoordinateSystem = CoordinateSystemType.MCS;

        private bool _ShowDistanceInsteadEndPosition = false;
        private bool _ShowUnit = true;
        private bool _ShowImage = true;
        private bool _ShowHeader = true;
        private bool _ShowEndValue = true;
        private bool _ShowCurrentValue = true;
        private bool _ShowPositionTrackBar = false;
        private bool _ShowAxShift = false;
        private bool _ShowAxisStateIcons = false;
        private int _HeaderWidth = 0;
        private int _CurrentValueWidth = 0;

        public ChannelAxisControl()
        {
            panelHeader = new BaseControlPanel();
            panelHeader.Dock = DockStyle.Top;
            // While the header is shown, its height is the top offset of the first row in
            // ReallocateControls.
            panelHeader.Height = 32;
            Controls.Add(panelHeader);
        }

        #region Properties

        public AxisCoordControlIconTypes IconType
        {
            get { return _IconType; }
            set { _IconType = value; }
        }

        /// <summary>
        /// Значки осей по номеру строки (для IconType Jog); Icons.None - значок, выбранный строкой.
        /// </summary>
        public Icons[] Icon
        {
            get { return _Icon; }
            set { _Icon = value; }
        }

        public int MaxAxisNumber
        {
            get { return _MaxAxisNumber; }
            set
            {
                _MaxAxisNumber = value;
                // Rebuilds all rows even when the value is unchanged.
                UpdateAxesList();
            }
        }

        /// <summary>
        /// Номер выделенной строки; -1 - нет выделенной оси.
        /// </summary>
        public int ActiveAxisIndex
        {
            get { return _ActiveAxisIndex; }
            set
            {
                _ActiveAxisIndex = value;
                // Only existing rows are updated; rows built later take the value in
                // UpdateAxesList. An index outside the rows highlights none.
                for (int i = 0; i < _AxisControls.Count; i++)
                    _AxisControls[i].IsActiveAxis = (i == _ActiveAxisIndex);
            }
        }

        public bool ShowChannelHeader
        {
            get { return _ShowChannelHeader; }
            set
            {
                _ShowChannelHeader = value;
                panelHeader.Visible = value;
                // Rows move up or down by the header height.
                ReallocateControls();
            }
        }

        public bool TwoChannelsMode
        {
            get { return _TwoChannelsMode; }
            set
            {
                // An unchanged value skips a needless relayout.
                if (_TwoChannelsMode == value)
                    return;
                _TwoChannelsMode = value;
                ReallocateControls();
            }
        }

        public CoordinateSystemType CurrentCoordinateSystem
        {
            get { return _CurrentCoordinateSystem; }
            set
            {
                _CurrentCoordinateSystem = value;
                // Rows switch systems at once, but NcDataUpdate fetches data in the new system
                // only on its next call.
                _AxisControls.ForEach(c => c.CurrentCoordinateSystem = value);
            }
        }

        public bool ShowDistanceInsteadEndPosition
        {
            get { return _ShowDistanceInsteadEndPosition; }
            set { _ShowDistanceInsteadEndPosition = value; _AxisControls.ForEach(c => c.ShowDistanceInsteadEndPosition = value); }
        }

        public bool ShowUnit
        {
            get { return _ShowUnit; }
            set { _ShowUnit = value; _AxisControls.ForEach(c => c.ShowUnit = value); }
        }

        public bool ShowImage
        {
            get { return _ShowImage; }
            set { _ShowImage = value; _AxisControls.ForEach(c => c.ShowImage = value); }
        }

        public bool ShowHeader
        {
            get { return _ShowHeader; }
            set { _ShowHeader = value; _AxisControls.ForEach(c => c.ShowHeader = value); }
        }

        public bool ShowEndValue
        {
            get { return _ShowEndValue; }
            set { _ShowEndValue = value; _AxisControls.ForEach(c => c.ShowEndValue = value); }
        }

        public bool ShowCurrentValue
        {
            get { return _ShowCurrentValue; }
            set { _ShowCurrentValue = value; _AxisControls.ForEach(c => c.ShowCurrentValue = value); }
        }

        public bool ShowPositionTrackBar
        {
            get { return _ShowPositionTrackBar; }
            set { _ShowPositionTrackBar = value; _AxisControls.ForEach(c => c.ShowPositionTrackBar = value); }
        }

        public bool ShowAxShift
        {
            get { return _ShowAxShift; }
            set { _ShowAxShift = value; _AxisControls.ForEach(c => c.ShowAxShift = value); }
        }

        public bool ShowAxisStateIcons
        {
            get { return _ShowAxisStateIcons; }
            set { _ShowAxisStateIcons = value; _AxisControls.ForEach(c => c.ShowAxisStateIcons = value); }
        }

        public int HeaderWidth
        {
            get { return _HeaderWidth; }
            set { _HeaderWidth = value; _AxisControls.ForEach(c => c.HeaderWidth = value); }
        }

        public int CurrentValueWidth
        {
            get { return _CurrentValueWidth; }
            set { _CurrentValueWidth = value; _AxisControls.ForEach(c => c.CurrentValueWidth = value); }
        }

        #endregion

        /// <summary>
        /// Смещение нуля пользователя: каждая строка вычитает из позиции смещение нуля своей оси.
        /// </summary>
        public void SetUserZeroOffset()
        {
            foreach (AxisCoordControl2 ctrl in _AxisControls)
            {
                if (ctrl.AttachedAxis == null)
                    continue;
                double offset;
                // Only the out offset is used; the formatted string is discarded.
                TextUtilites.AxZeroShiftString(_server, ctrl.AttachedAxis, out offset, ctrl.ValueFormat);
                ctrl.OffsetValue = offset;
            }
        }

        /// <summary>
        /// Значок строки для IconType Jog: значок из Icon по номеру строки (если задан) и отметка
        /// "ок" у выделенной оси.
        /// </summary>
        public Icons GetIconAndUpdateOkForAxe(AxisCoordControl2 axe, Icons icon)
        {
            // A row that is not ours gets its icon back unchanged, and its SetOk is left
            // untouched.
            int index = _AxisControls.IndexOf(axe);
            if (index < 0)
                return icon;
            // Side effect: the row's "ok" mark follows the highlighted axis on every call.
            axe.SetOk = (index == _ActiveAxisIndex);
            // A null or too short array, or Icons.None, falls back to the row's own icon.
            if (_Icon != null && index < _Icon.Length && _Icon[index] != Icons.None)
                return _Icon[index];
            return icon;
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // Stored before initialising anything else, so rows built afterwards get the server.
            _server = server;
            panelHeader.InitControl(server, activate);
            return base.InitControl(server, activate);
        }

        public override void OnChangeChannel()
        {
            UpdateAxesList();
        }

        /// <summary>
        /// Каждая строка получает данные своей оси из данных осей канала в системе координат контрола.
        /// </summary>
        public override void NcDataUpdate()
        {
            ChanAxesData data;
            // With no channel, a failed read or no axes list, rows keep their previous values.
            if (_activeChannel == null || _activeChannel.GetChannelAxesData(_CurrentCoordinateSystem, out data) != ErrorCodes.NoError || data.prog_axes == null)
                return;
            foreach (AxisCoordControl2 ctrl in _AxisControls)
            {
                // ax_number counts from 1 and Index from 0: the axis with Index 2 matches
                // ax_number 3.
                ChanAxisData axisData = data.prog_axes.Find(a => ctrl.AttachedAxis != null && a.ax_number == ctrl.AttachedAxis.Index + 1);
                // An axis missing from the data leaves its row unchanged.
                if (axisData != null)
                    ctrl.UpdateProgAxisData(axisData);
            }
        }

        protected override void OnDestroyControl()
        {
            foreach (AxisCoordControl2 ctrl in _AxisControls)
                ctrl.DestroyControl();
            panelHeader.DestroyControl();
        }

        private void UpdateAxesList()
        {
            // Each row is unhooked from _ChildControls and Controls before it is destroyed and
            // disposed.
            foreach (AxisCoordControl2 ctrl in _AxisControls)
            {
                _ChildControls.Remove(ctrl);
                Controls.Remove(ctrl);
                ctrl.DestroyControl();
                ctrl.Dispose();
            }
            _AxisControls.Clear();

            // With no channel the header is empty and no rows are built.
            panelHeader.HeaderText = (_activeChannel != null) ? "Канал " + _activeChannel.Number : "";
            if (_activeChannel != null && _activeChannel.AxesListWithoutSpindles != null)
            {
                foreach (AbstractAxis axis in _activeChannel.AxesListWithoutSpindles)
                {
                    // Checked before a row is created: MaxAxisNumber 3 on a channel of 5 axes
                    // gives 3 rows.
                    if (_MaxAxisNumber > 0 && _AxisControls.Count >= _MaxAxisNumber)
                        break;
                    AxisCoordControl2 ctrl = new AxisCoordControl2();
                    // Active is passed so a new row matches this control's activation state.
                    ctrl.InitControl(_server, Active);
                    ctrl.AttachToAxis(axis);
                    // The property setters reach only existing rows, so each new row copies the
                    // stored settings.
                    ctrl.CurrentCoordinateSystem = _CurrentCoordinateSystem;
                    ctrl.ShowDistanceInsteadEndPosition = _ShowDistanceInsteadEndPosition;
                    ctrl.ShowUnit = _ShowUnit;
                    ctrl.ShowImage = _ShowImage;
                    ctrl.ShowHeader = _ShowHeader;
                    ctrl.ShowEndValue = _ShowEndValue;
                    ctrl.ShowCurrentValue = _ShowCurrentValue;
                    ctrl.ShowPositionTrackBar = _ShowPositionTrackBar;
                    ctrl.ShowAxShift = _ShowAxShift;
                    ctrl.ShowAxisStateIcons = _ShowAxisStateIcons;
                    ctrl.HeaderWidth = _HeaderWidth;
                    ctrl.CurrentValueWidth = _CurrentValueWidth;
                    // Count before Add is this row's number, so the stored highlight carries over
                    // to the rebuilt rows.
                    ctrl.IsActiveAxis = (_AxisControls.Count == _ActiveAxisIndex);
                    if (_ScreenManager.SettingsContainer != null)
                        ctrl.UpdateInterfaceSettings(_ScreenManager.SettingsContainer.InterfaceSettings);
                    _AxisControls.Add(ctrl);
                    _ChildControls.Add(ctrl);
                    Controls.Add(ctrl);
                }
            }
            // New rows have no bounds until this layout pass.
            ReallocateControls();
            // Новые строки получают обновления данных от главного контрола.
            if (_iMainNcControl != null)
                _iMainNcControl.ReloadControls();
        }

        protected override void ReallocateControls()
        {
            // panelHeader is null until the constructor body runs; this keeps an earlier call from
            // failing.
            if (_AxisControls == null || panelHeader == null)
                return;
            // Row height when no interface settings are available.
            int height = 32;
            if (_ScreenManager != null && _ScreenManager.SettingsContainer != null && _ScreenManager.SettingsContainer.InterfaceSettings != null)
            {
                InterfaceSettings settings = _ScreenManager.SettingsContainer.InterfaceSettings;
                height = _TwoChannelsMode ? settings.TwoChannelsControlGridHeight : settings.StandartControlGridHeight;
            }
            // Rows are stacked without gaps under the header: header 32, row height 40 puts rows
            // at 32, 72, 112.
            int top = _ShowChannelHeader ? panelHeader.Height : 0;
            foreach (AxisCoordControl2 ctrl in _AxisControls)
            {
                ctrl.SetBounds(0, top, ClientSize.Width, height);
                top += height;
            }
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            panelHeader.UpdateInterfaceSettings(interfaceSettings);
            // Row heights come from the settings, so rows are laid out again.
            ReallocateControls();
        }
    }
}
