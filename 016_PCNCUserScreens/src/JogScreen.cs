/*
 * Runs the manual jog screen of the NC terminal. InitControl builds three views in a fixed order:
 * standard, graphics and full-screen graphics. It also subscribes to active-channel and
 * handwheel-assignment events so the handwheel icons stay current. F-panel soft keys go through
 * two layers of state. While graphicFPanelState is not DefaultPanel, both labelling (UpdatePanels)
 * and clicks (OnFPanelButtonClicked) go to the graphic-parameter submenus; otherwise
 * _SelectViewState and then _State choose among the view, axis, handwheel, jog-step and
 * measurement menus. plotterSettings and graphicScreenSettings are shared by those submenus and
 * the graphic views, and every change is pushed out through updateAxesName, RefreshGraphics and
 * SetGraphActiveChannel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using EvvaVo;
using PcNcTerminalCommon;

using PCNCUserScreens.Reference;

namespace PCNCUserScreens
{
    /// <summary>
    /// Inherits ActiveView, ScreenViews, _ScreenManager, _Server and the panel plumbing from
    /// BaseMainScreen, and overrides its panel and activation hooks.
    /// </summary>
    public class JogScreen : BaseMainScreen
    {
        /// <summary>
        /// Submenus of the non-graphic F-panel. Normal is the top-level menu. HandWeelSelect is
        /// always followed by HandWeelAxisSelect, and every other state returns to Normal after one
        /// choice.
        /// </summary>
        private enum JogScreenStates
        {
            Normal,
            AxisSelect,
            HandWeelSelect,
            HandWeelAxisSelect,
            AxisSelectForStep,
            Measurement
        };

        /// <summary>
        /// Current non-graphic submenu. It is consulted only when graphicFPanelState is
        /// DefaultPanel and _SelectViewState is false.
        /// </summary>
        private JogScreenStates _State;
        /// <summary>
        /// Button index picked in the HandWeelSelect menu. It is later used both as an index into
        /// the handwheel-axis list and as the handwheel number sent to the NC.
        /// </summary>
        private int _SelectedHandWeel;
        /// <summary>
        /// True while the view-selection menu is shown. It outranks _State in both UpdatePanels and
        /// OnFPanelButtonClicked, and is cleared by the first click in that menu.
        /// </summary>
        private bool _SelectViewState;
        /// <summary>
        /// Channel whose ChanHwAssignChanged event is hooked. It is replaced in
        /// _activeChannelChanged, which detaches the old handler first so only one channel drives
        /// icon updates.
        /// </summary>
        AbstractChannel _activeChannel;

        #region Graphics

        /// <summary>
        /// Wraps plotterSettings and holds the graphic state the submenus read and toggle.
        /// Channel_ID is zero-based.
        /// </summary>
        private GraphicScreenSettings graphicScreenSettings;
        /// <summary>
        /// Plotter configuration shared with the graphic views. Axis indices, scale-related flags
        /// and colours are all written here.
        /// </summary>
        private GraphPlotter.PlotterSettings plotterSettings;

        /// <summary>
        /// Exposes the same plotter settings object that the graphic submenus edit. Assigning a new
        /// one replaces what every later submenu and colour update works on.
        /// </summary>
        public GraphPlotter.PlotterSettings GraphPlotterSettings
        {
            get { return plotterSettings; }
            set { plotterSettings = value; }
        }
        /// <summary>
        /// Coordinate system shown by all views. S-panel button 3 toggles it, and OnShowUserScreen
        /// forces it back to MCS.
        /// </summary>
        CoordinateSystemType currentCoordSystem = CoordinateSystemType.MCS;

        /// <summary>
        /// DefaultPanel means the normal jog menus are active. Any other value diverts both
        /// labelling and clicks to the matching graphic submenu handler.
        /// </summary>
        private GraphicMainPanelState graphicFPanelState;
        /// <summary>
        /// State restored when the exit button is pressed in the channel-selection submenu.
        /// </summary>
        private GraphicMainPanelState graphicFPanelStateLast;
        /// <summary>
        /// Selects which plot axis the SetAxis submenu edits. The two 2D modes write
        /// HorizontalAxisIndex or VerticalAxisIndex; the 3D modes write nothing.
        /// </summary>
        private SettingsAxisMode setAxisMode;

        /// <summary>
        /// Channel whose axis names label the plot. It is followed through
        /// changeActiveChannelInGraphic and can differ from _activeChannel.
        /// </summary>
        private AbstractChannel graphicActiveChannel;

        #endregion
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public JogScreen()
            : base()
        {
            // Designer setup comes first so the form exists before the graphic settings touch the
            // panels.
            InitializeComponent();
            // Sets the help text for the jog mode.
            base.HelpText = "Толчковый режим";

            // Runs before InitControl, so no views are registered yet. It relies on _ScreenManager
            // and the active channel already being set by the base constructor.
            InitGraphicSettings();
            // Ordinary screen start-up does not use the standard last button. UpdatePanels
            // re-enables it only in the Normal state.
            StandartLastButton = false;
        }
        /// <summary>
        /// Registers the three jog views and hooks the channel events. The index order of the views
        /// matters: the view-selection menu calls ChangeView(0), (1) and (2) expecting standard,
        /// graphics and full-screen graphics.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // The base initialisation runs first, so _ScreenManager and Server are ready before
            // the views are added.
            base.InitControl(server, activate);

            // View index 0. Both the "Standard" and the "Enlarged" buttons of the view menu map
            // here.
            JogMode_Standart jogStandart = new JogMode_Standart();
            jogStandart.InitControl(server, activate);
            _ScreenManager.ActiveScreenViews.Add(jogStandart);

            // View index 1. It gets ParentScreen before its own InitControl, so it can reach this
            // screen's settings during initialisation.
            JogMode_Graphics jogGraph = new JogMode_Graphics();
            jogGraph.ParentScreen = this;
            jogGraph.InitControl(server, activate);
            _ScreenManager.ActiveScreenViews.Add(jogGraph);

            // View index 2, the full-screen graphic view, set up the same way as the graphics
            // view.
            JogMode_GraphicsFull jogGraphfull = new JogMode_GraphicsFull();
            jogGraphfull.ParentScreen = this;
            jogGraphfull.InitControl(server, activate);
            _ScreenManager.ActiveScreenViews.Add(jogGraphfull);

            // The handwheel hook is attached only when a channel already exists. Otherwise
            // _activeChannel stays null until the first ActiveChannelChanged event.
            if (Singleton<ScreenManager>.Instance.ActiveChannel != null)
            {
                _activeChannel = Singleton<ScreenManager>.Instance.ActiveChannel;
                _activeChannel.ChanHwAssignChanged +=
                    new OnChangeChanHwAssign(_activeChannel_ChanHwAssignChanged);
            }
            // Always subscribed, so a channel that appears later is still picked up.
            Singleton<ScreenManager>.Instance.ActiveChannelChanged +=
                new ActiveChannelChangedEventHandler(_activeChannelChanged);

            // Fills the icons for whichever view is active now. If no channel is known, nothing
            // happens.
            UpdateHandWheels();

            // Returns NoError whatever the base call returned.
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Handwheel icons are refreshed only on activation. Deactivation does nothing, and the
        /// base method is not called.
        /// </summary>
        public override void OnActivateUserScreen(bool bActivating)
        {
            if (bActivating)
            {
                UpdateHandWheels();
            }
        }

        /// <summary>
        /// Moves the handwheel hook to the newly selected channel and refreshes the icons.
        /// </summary>
        void _activeChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            // Detach from the previous channel first. Otherwise its assignment changes would keep
            // updating the icons.
            if (_activeChannel != null)
            {
                _activeChannel.ChanHwAssignChanged -=
                    new OnChangeChanHwAssign(_activeChannel_ChanHwAssignChanged);
            }

            // вообще, надо брать активный канал графики, а вдруг группа каналов? Но тут приходит номер по порядку из общего, а не из группы...
            _activeChannel = base.Server.EnabledChannelsList[e.ActiveChannelNumber - 1];
            // ActiveChannelNumber is one-based, so number 2 selects EnabledChannelsList[1]. The
            // hook is attached to that new channel.
            _activeChannel.ChanHwAssignChanged +=
                new OnChangeChanHwAssign(_activeChannel_ChanHwAssignChanged);

            UpdateHandWheels();
        }

        /// <summary>
        /// Any change of handwheel-to-axis binding on the hooked channel redraws the icons.
        /// </summary>
        void _activeChannel_ChanHwAssignChanged(object sender,
            ChangeChanHwAssignEventArgs args)
        {
            UpdateHandWheels();
        }

        /// <summary>
        /// Sends the channel's handwheel list to the active view, but only when that view shows
        /// handwheel icons. Nothing happens when no channel is hooked.
        /// </summary>
        private void UpdateHandWheels()
        {
            if (_activeChannel != null)
            {
                // Only the standard view and the windowed graphics view are updated. The
                // full-screen graphic view is skipped.
                if (ActiveView is JogMode_Standart)
                {
                    (ActiveView as JogMode_Standart).UpdateHandweelIcons(_activeChannel.ChannelHandwheels);
                }
                // A separate type check, since JogMode_Graphics and JogMode_Standart are tested
                // independently of each other.
                if (ActiveView is JogMode_Graphics)
                {
                    (ActiveView as JogMode_Graphics).UpdateHandweelIcons(_activeChannel.ChannelHandwheels);
                }

            }
        }

        // обработка клавиш на кнопках меню
        public override void UpdatePanels(IPCNCPanel fPanel,
                        IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // The base call runs first, so the code below only overrides the labels and states it
            // sets itself.
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // An open graphic submenu outranks every other menu. Only the F-panel is relabelled
            // here, and the S-panel is left as the base call set it.
            if (graphicFPanelState != GraphicMainPanelState.DefaultPanel)
            {
                switch (graphicFPanelState)
                {
                    case GraphicMainPanelState.GraphParameters:
                        setGraphParametersFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.ChangeChannel:
                        setChannelFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.ChangeViewStandart:
                        setChangeViewStandartFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.ChangeViewAdditional:
                        setChangeViewAdditionalFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.Scale:
                        setScaleFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.Moving:
                        setMovingFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.Rotate:
                        setRotateFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.SetAxis:
                        setAxisFPanel(fPanel);
                        break;
                }
                // Graphic submenus label their own last button ("Return"), so the standard last
                // button is turned off before leaving.
                StandartLastButton = false;
                return;
            }

            // The view menu has four fixed choices. The currently shown view is marked with a
            // check.
            if (_SelectViewState)
            {
                // настройки
                int index = ActiveViewIndex;
                // Buttons 0 and 1 both select view 0; buttons 2 and 3 select views 1 and 2.
                fPanel.Buttons[0].ButtonText = "Стандарт";
                fPanel.Buttons[1].ButtonText = "Укрупнённый";
                fPanel.Buttons[2].ButtonText = "Графика";
                fPanel.Buttons[3].ButtonText = "Полноэкранная графика";
                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
                StandartLastButton = false;
                // Maps the view index to its button: view 0 marks button 0, view 1 marks button 2,
                // view 2 marks button 3. Button 1 is never checked here.
                if (index != 0) index++;
                fPanel.Buttons[index].Checked = true;
                return;
            }
            else
                if (_State == JogScreenStates.AxisSelect ||
                    _State == JogScreenStates.HandWeelAxisSelect ||
                    _State == JogScreenStates.AxisSelectForStep)
            {
                // Fills the axis buttons. The click handlers treat each button's Tag as an axis
                // index, and buttons without a Tag are ignored when binding handwheels.
                ButtonHelpers.FillAxesButtons(fPanel);
                // When binding a handwheel, the axis it already drives is disabled. For example,
                // if handwheel 0 maps to axis 2, the button tagged 2 is greyed out.
                if (_State == JogScreenStates.HandWeelAxisSelect)
                {
                    // The list is indexed by handwheel number and holds that handwheel's current
                    // axis.
                    List<int> hwas = ButtonHelpers.GetHandwellsAxes(Server);

                    foreach (IPCNCButton b in fPanel.Buttons)
                    {
                        if (b.Tag != null)
                        {
                            if (hwas[_SelectedHandWeel] == (int)b.Tag)
                            {
                                b.ButtonEnabled = false;
                            }
                        }
                    }
                }
            }
            else
                if (_State == JogScreenStates.HandWeelSelect)
            {
                // Handwheel choice: the index of the pressed button becomes _SelectedHandWeel.
                fPanel.Buttons[0].ButtonText = "Первый";
                fPanel.Buttons[1].ButtonText = "Второй";

                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            }
            else
                if (_State == JogScreenStates.Measurement)
            {
                // Measurement menu. Buttons 0, 1 and 3 are shown disabled; only buttons 2 and 4
                // open screens in the click handler.
                fPanel.Buttons[0].ButtonText = "Токарная модель";
                fPanel.Buttons[0].ButtonEnabled = false;
                fPanel.Buttons[1].ButtonText = "Фрезерная модель";
                fPanel.Buttons[1].ButtonEnabled = false;
                fPanel.Buttons[2].ButtonText = "Калибровка щупа для детали";
                fPanel.Buttons[3].ButtonText = "Калибровка щупа для фрез";
                fPanel.Buttons[3].ButtonEnabled = false;
                fPanel.Buttons[4].ButtonText = "Калибровка щупа для резцов";

                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            }
            else
            {
                // Top-level jog menu. Buttons 0, 1 and 6 start disabled, and button 6 may be
                // relabelled below for graphic views.
                fPanel.Buttons[0].ButtonText = "Выбор оси";
                fPanel.Buttons[0].ButtonEnabled = false;
                fPanel.Buttons[1].ButtonText = "Привязка штурвалов";
                fPanel.Buttons[1].ButtonEnabled = false;
                fPanel.Buttons[2].ButtonText = "Измерит. циклы";
                fPanel.Buttons[3].ButtonText = "Смещения нуля";
                fPanel.Buttons[4].ButtonText = "Коррекция инструмента";
                fPanel.Buttons[5].ButtonText = "Смена экрана";
                fPanel.Buttons[6].ButtonText = "Выбор шага перемещ.";
                fPanel.Buttons[6].ButtonEnabled = false;

                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";
            }

            // The standard last button ("Exit") applies only in the Normal state. Every submenu
            // labels its last button as a return.
            StandartLastButton = _State == JogScreenStates.Normal;

            // S-panel labels are set for every non-graphic menu state. Their clicks are handled in
            // OnSPanelButtonClicked by the same indices.
            sPanel.Buttons[1].ButtonText = "Измерения..";
            sPanel.Buttons[2].ButtonText = "мм / дюйм";
            sPanel.Buttons[3].ButtonText = "Сменить систему координат";
            sPanel.Buttons[4].ButtonText = "Установить\n\"0\"в текущей\nпозиции";
            sPanel.Buttons[6].ButtonText = "Циклы измерений";

            // The click handler tests the same condition, so in a graphic view button 6 opens the
            // graphic parameters instead of jog-step selection.
            if (_ScreenManager.ActiveView is IGraphicControl)
                fPanel.Buttons[6].ButtonText = "Параметры графики";
        }

        // обработка нажатия клавиш на кнопках меню
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            // Graphic submenus take each click first. The submenu handler only changes state or
            // settings, and the panel refresh follows afterwards.
            if (graphicFPanelState != GraphicMainPanelState.DefaultPanel)
            {
                // The last button is the exit or return key in every submenu. With 8 buttons,
                // index 7 sets exitButton.
                bool exitButton = (button.Index == (button.ParentPanel.Buttons.Length - 1));
                switch (graphicFPanelState)
                {
                    case GraphicMainPanelState.GraphParameters:
                        graphParametersFPanelClicked(button.Index, exitButton);
                        break;
                    case GraphicMainPanelState.ChangeChannel:
                        changeChannelFPanelClicked(button.Index, exitButton);
                        break;
                    case GraphicMainPanelState.ChangeViewStandart:
                        changeViewStandartFPanelClicked(button.Index, exitButton);
                        break;
                    case GraphicMainPanelState.ChangeViewAdditional:
                        changeViewAdditionalFPanelClicked(button.Index, exitButton);
                        break;
                    case GraphicMainPanelState.Scale:
                        scallingFPanelClicked(button.Index, exitButton);
                        break;
                    case GraphicMainPanelState.Moving:
                        movingFPanelClicked(button.Index, exitButton);
                        break;
                    case GraphicMainPanelState.Rotate:
                        rotateFPanelClicked(button.Index, exitButton);
                        break;
                    case GraphicMainPanelState.SetAxis:
                        changeAxisIndexClicked(button.Index, exitButton);
                        break;
                }
                // One refresh after any submenu click, so a state change made by the handler is
                // shown straight away.
                UpdatePanels();
                return;
            }

            // View menu. The flag is cleared before acting, so any click, including "Return",
            // leaves this menu.
            if (_SelectViewState)
            {
                _SelectViewState = false;
                if (button.Index == button.ParentPanel.Buttons.Length - 1)
                {
                    UpdatePanels();
                }
                else
                    if (button.Index == 2)
                {
                    // Button 2 shows the graphics view, which was registered second in
                    // InitControl.
                    _ScreenManager.ChangeView(1);
                }
                else
                    if (button.Index == 3)
                {
                    // Button 3 shows the full-screen graphic view, which was registered third.
                    _ScreenManager.ChangeView(2);
                }
                else
                {
                    // Buttons 0 and 1, and any other index, select the standard view. Its own
                    // ChangeView then receives the raw button index to choose its layout.
                    _ScreenManager.ChangeView(0);
                    ((JogMode_Standart)ActiveView).ChangeView(button.Index);
                }
                // The newly shown view may be one that displays handwheel icons, so they are
                // refreshed after the switch.
                UpdateHandWheels();
            }
            else
                if (_State == JogScreenStates.AxisSelect)
            {
                // The state is reset and the panel refreshed before the key is sent, so the
                // top-level menu returns even when no key is sent.
                _State = JogScreenStates.Normal;
                UpdatePanels();
                if (button.Index < (button.ParentPanel.Buttons.Length - 1))
                {
                    // The NC key code is the axis tag plus 12. Axis 0 sends key 12 and axis 3
                    // sends key 15.
                    uint fId = Convert.ToUInt32(button.Tag) + 12u;

                    ControlPanelUtilites.PressNcKey(Singleton<ScreenManager>.Instance.Server, fId);
                }
            }
            else
                if (_State == JogScreenStates.AxisSelectForStep)
            {
                // The last button skips the dialog. Any other button opens an editor preloaded
                // with that axis's current default jog value and unit.
                if (button.Index < (button.ParentPanel.Buttons.Length - 1))
                {
                    ReferenceValueScreen screen = new ReferenceValueScreen();
                    screen.ShiftValue = _Server.MachParams.DataHolder.Axes[
                        (int)button.Tag].DefaultJogImpValueDbl;
                    screen.Unit = TextUtilites.GetUnitText(_Server.MachParams.DataHolder.Axes[
                        (int)button.Tag].AxUnitType);

                    // The new value is written only when the dialog closes with OK. Cancel leaves
                    // the machine parameters untouched.
                    if (screen.ShowDialog() == DialogResult.OK)
                    {
                        SetJogStep((int)button.Tag, screen.ShiftValue);
                    }
                }
                // After the dialog closes, or after "Return", the menu always goes back to Normal.
                _State = JogScreenStates.Normal;
                UpdatePanels();
            }
            else
                if (_State == JogScreenStates.HandWeelSelect)
            {

                // "Return" goes back to the top level. Any other button remembers the handwheel
                // and moves on to choosing its axis.
                if (button.Index == button.ParentPanel.Buttons.Length - 1)
                {
                    _State = JogScreenStates.Normal;
                }
                else
                {
                    _SelectedHandWeel = button.Index;
                    _State = JogScreenStates.HandWeelAxisSelect;
                }
                UpdatePanels();
            }
            else
                if (_State == JogScreenStates.HandWeelAxisSelect)
            {
                // Axis binding is a single step: the state returns to Normal first. A button
                // without a Tag, such as the last one, binds nothing.
                _State = JogScreenStates.Normal;
                if (button.Tag != null)
                {
                    int index = (int)button.Tag;

                    // Tag holds the axis's global Index. This loop turns it into a position within
                    // the active channel. For example, with channel axes indexed 3, 4 and 5, Tag 4
                    // becomes position 1. If no axis matches, the global index is used unchanged.
                    for (int I = 0; I < Singleton<ScreenManager>.Instance.ActiveChannel.AxesList.GetCount(); I++)
                    {
                        if (Singleton<ScreenManager>.Instance.ActiveChannel.AxesList.GetAt(I).Index == index)
                        {
                            index = I;
                            break;
                        }
                    }
                    // The NC expects a one-based axis number, so position 1 becomes value 2.
                    UInt32 newValue = (uint) (index + 1);

                    // If the server does not implement INcFunctions, the binding is silently not
                    // sent.
                    INcFunctions func = Server as INcFunctions;
                    if (func != null)
                    {
                        // The binding is sent for the NC panel's active channel, using the
                        // remembered handwheel number.
                        func.SetChannelHandwheelAxNum(Server.NcPanelActChannel.Number,
                            (uint)_SelectedHandWeel, newValue);
                    }
                }
                UpdatePanels();
            }
            else
                    if (_State == JogScreenStates.Measurement)
            {
                // "Return" leaves the measurement menu. Buttons 4 and 2 open their screens without
                // waiting, and the menu stays open.
                if (button.Index == button.ParentPanel.Buttons.Length - 1)
                {
                    _State = JogScreenStates.Normal;
                    UpdatePanels();
                }
                else if (button.Index == 4)
                {
                    (new MeasurementScreen()).Show();
                }
                else if (button.Index == 2)
                {
                    (new DetailProbeCalibrationScreen()).Show();
                }
            }
            else
            {
                // Top-level menu. Buttons 0, 1, 2, 5 and 6 only switch menus; buttons 3 and 4 open
                // other screens.
                if (button.Index == 0)
                {
                    _State = JogScreenStates.AxisSelect;
                    UpdatePanels();
                }
                else if (button.Index == 1)
                {
                    _State = JogScreenStates.HandWeelSelect;
                    UpdatePanels();
                }
                else
                        if (button.Index == 2)
                {
                    _State = JogScreenStates.Measurement;
                    UpdatePanels();
                }
                else if (button.Index == 3)
                {
                    // The screen type is looked up by its full type name. Renaming or moving that
                    // class breaks this lookup without a compile error.
                    _ScreenManager.NewPersistentScreen(
                        Type.GetType("PCNCUserScreens.ZeroPointsOffsetScreen"), true);
                }
                else if (button.Index == 4)
                {
                    // Opens the tool editor for the screen manager's active channel.
                    ScreenHelper.ShowActiveToolEditScreen(_Server, _ScreenManager.ActiveChannel);
                }
                else
                {
                    if (button.Index == 5)
                    {
                        // Enters the view menu, which outranks _State until the next click.
                        _SelectViewState = true;
                        UpdatePanels();
                    }
                    else if (button.Index == 6)
                    {
                        // The same test as in UpdatePanels: in a graphic view button 6 opens
                        // graphic parameters, otherwise jog-step selection.
                        if (_ScreenManager.ActiveView is IGraphicControl)
                        {
                            graphicFPanelState = GraphicMainPanelState.GraphParameters;
                            UpdatePanels();
                        }
                        else
                        {
                            _State = JogScreenStates.AxisSelectForStep;
                            UpdatePanels();
                        }
                    }
                    else if (button.Index == button.ParentPanel.Buttons.Length - 1)
                    {
                        // The last button closes the jog screen.
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Writes a new default jog increment for one axis and commits the machine parameters. A
        /// rejected commit and a thrown exception show the same message.
        /// </summary>
        private void SetJogStep(int axis, double val)
        {
            try
            {
                // The value is stored in the parameter holder first and only takes effect through
                // ApplyChanges.
                _Server.MachParams.DataHolder.Axes[axis].DefaultJogImpValueDbl = val;
                if (_Server.MachParams.ApplyChanges() != ErrorCodes.NoError)
                {
                    // ApplyChanges returned an error code. The value written to the holder is not
                    // rolled back here.
                    PCNCMessageBox.Show("Ошибка установки значения шага!");
                }
            }
            catch
            {
                PCNCMessageBox.Show("Ошибка установки значения шага!");
            }

            // Refreshes the active screen even after a failure. When that screen is this one,
            // OnShowUserScreen also resets the coordinate system to MCS.
            _ScreenManager.ActiveScreen.OnShowUserScreen(); // для обновы
        }

        /// <summary>
        /// S-panel actions, using the same button indices as the labels set in UpdatePanels.
        /// </summary>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            if (button.Index == 1)
            {
                // Opens the measurement control screen, found by type name like the other
                // persistent screens.
                _ScreenManager.NewPersistentScreen(
                    Type.GetType("PCNCUserScreens.MeasControlScreen"), true);
            }
            else if (button.Index == 2)
            {
                // Flips between metric and imperial display. FirePropertiesChanged then notifies
                // the subscribers of the shared layout settings.
                _ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues =
                    !_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues;
                // Without this notification, other screens would keep showing the old units.
                _ScreenManager.SettingsContainer.FirePropertiesChanged();
            }
            else if (button.Index == 3)
            {
                // Toggles between MCS and WCS. Any value other than MCS goes back to MCS.
                if (currentCoordSystem == CoordinateSystemType.MCS)
                {
                    currentCoordSystem = CoordinateSystemType.WCS;
                }
                else
                {
                    currentCoordSystem = CoordinateSystemType.MCS;
                }

                // Every registered view must implement IJogModeView, since the cast result is used
                // without a null check.
                foreach (BaseUserScreen screen in ScreenViews)
                {
                    (screen as IJogModeView).CurrentCoordinateSystem = currentCoordSystem;
                }
                // Refreshes the panels after the switch.
                UpdatePanels();
            }
            else if (button.Index == 4)
            {
                // установить 0 в текущей позиции - пользовательский
                foreach (BaseUserScreen screen in ScreenViews)
                {
                    (screen as IJogModeView).SetUserZeroOffset();
                }
            }
            else if (button.Index == 6)
            {
                // Opens the parametric manual measurement screen, found by type name.
                _ScreenManager.NewPersistentScreen(
                    Type.GetType("PCNCUserScreens.ManualMeasureParametricScreen"), true);
            }
        }

        public override void OnShowUserScreen()
        {
            // устанавливаем ц.к. MCS фиксировано на открытии экрана
            currentCoordSystem = CoordinateSystemType.MCS;
            // Pushes MCS to every view before the base show logic runs, so the views start in
            // machine coordinates.
            foreach (BaseUserScreen screen in ScreenViews)
            {
                (screen as IJogModeView).CurrentCoordinateSystem = currentCoordSystem;
            }

            // The base show logic runs last.
            base.OnShowUserScreen();
        }

        /// <summary>
        /// Copies theme colours and the button font into the plotter, then redraws. If
        /// plotterSettings is null, only the base update is done.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            if (plotterSettings != null)
            {
                // Every write to the visual settings happens under the plotter's DataMutex. It is
                // released before RefreshGraphics.
                plotterSettings.VisualSettings.DataMutex.WaitOne();
                plotterSettings.VisualSettings.PlotterBackColor = interfaceSettings.ControlBackColor;
                // ColorTextCoordinateHint is assigned again below, so its final value is
                // ControlForeColor.
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.HeaderBackColor;

                plotterSettings.VisualSettings.AxisVisualSettings.ColorAxis = interfaceSettings.HeaderBackColor;
                plotterSettings.VisualSettings.AxisVisualSettings.ColorNameAxis = interfaceSettings.ControlForeColor;

                plotterSettings.VisualSettings.GridVisualSettings.ColorValues = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.FontCoordinateHint = interfaceSettings.ButtonsFont;

                // Released before redrawing, so the plotter resize below does not run while this
                // thread holds the lock.
                plotterSettings.VisualSettings.DataMutex.ReleaseMutex();

                // Resizes the plotter of each graphic view so the new colours appear.
                RefreshGraphics();
            }
        }

        /// <summary>
        /// Graph-parameter menu. Buttons 4 and 5 are checkboxes, the rest are plain buttons. Button
        /// 3 has no action in graphParametersFPanelClicked.
        /// </summary>
        private void setGraphParametersFPanel(IPCNCPanel fPanel)
        {
            // Types are reset on every draw because the same buttons may have been checkboxes in
            // another submenu.
            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            fPanel.Buttons[4].ButtonType = PCNCButtonType.Checkbox;
            fPanel.Buttons[0].ButtonText = "Выбор плоскости";
            fPanel.Buttons[1].ButtonText = "Масштаб";
            fPanel.Buttons[2].ButtonText = "Перемещение";
            fPanel.Buttons[5].ButtonText = "Отображать координаты";
            fPanel.Buttons[6].ButtonText = "Очистить";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

            // Manual panning is offered only while automatic scaling is off.
            fPanel.Buttons[2].ButtonEnabled = !graphicScreenSettings.AutoScalling;

            fPanel.Buttons[5].ButtonType = PCNCButtonType.Checkbox;
            // The checkbox mirrors the current ShowCoordinatesNearMouse flag that button 5
            // toggles.
            fPanel.Buttons[5].Checked = plotterSettings.ShowCoordinatesNearMouse;

        }
        /// <summary>
        /// Channel-selection menu: one checkbox per enabled channel, with the current graphic
        /// channel checked.
        /// </summary>
        private void setChannelFPanel(IPCNCPanel fPanel)
        {
            int countChannel;

            // All checks are cleared first, so only the current channel ends up marked.
            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Checkbox;
                fPanel.Buttons[i].Checked = false;
            }

            // At most 7 channel buttons are shown, which keeps the last button free for "Return".
            countChannel = _Server.EnabledChannelsList.Count;
            if (countChannel > 7)
            {
                countChannel = 7;
            }

            for (int i = 0; i < countChannel; i++)
            {
                // The labels show each channel's own Number rather than the button position.
                fPanel.Buttons[i].ButtonText = "Канал " + (_ScreenManager.Server.ChanList.GetAt(i)).Number;
            }

            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

            // Channel_ID is zero-based, so channel number 1 marks button 0.
            fPanel.Buttons[graphicScreenSettings.Channel_ID].Checked = true;
        }
        /// <summary>
        /// Standard plane menu. The button whose axis pair matches the plotter is checked: (0,1)
        /// checks XY, (0,2) XZ, (1,2) YZ, (2,1) ZY and (2,0) ZX. Any other pair checks nothing.
        /// </summary>
        private void setChangeViewStandartFPanel(IPCNCPanel fPanel)
        {
            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Checkbox;
            }
            fPanel.Buttons[0].ButtonText = "XY";
            fPanel.Buttons[1].ButtonText = "XZ";
            fPanel.Buttons[2].ButtonText = "YZ";
            fPanel.Buttons[3].ButtonText = "ZY";
            fPanel.Buttons[4].ButtonText = "ZX";

            fPanel.Buttons[6].ButtonText = "Ручной выбор осей";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

            // These pairs mirror the assignments in changeViewStandartFPanelClicked, so the two
            // must be changed together.
            if (plotterSettings.HorizontalAxisIndex == 0)
            {
                if (plotterSettings.VerticalAxisIndex == 1)
                {
                    fPanel.Buttons[0].Checked = true;
                }
                else
                    if (plotterSettings.VerticalAxisIndex == 2)
                {
                    fPanel.Buttons[1].Checked = true;
                }
            }
            else
                if (plotterSettings.HorizontalAxisIndex == 1)
            {
                if (plotterSettings.VerticalAxisIndex == 2)
                {
                    fPanel.Buttons[2].Checked = true;
                }
            }
            else
                    if (plotterSettings.HorizontalAxisIndex == 2)
            {
                if (plotterSettings.VerticalAxisIndex == 1)
                {
                    fPanel.Buttons[3].Checked = true;
                }
                else
                    if (plotterSettings.VerticalAxisIndex == 0)
                {
                    fPanel.Buttons[4].Checked = true;
                }
            }

        }
        /// <summary>
        /// Additional view menu. The "3D mode" checkbox shows View3D but is disabled. 3D offers
        /// three axis buttons and 2D offers two.
        /// </summary>
        private void setChangeViewAdditionalFPanel(IPCNCPanel fPanel)
        {
            fPanel.Buttons[0].ButtonType = PCNCButtonType.Checkbox;
            for (int i = 1; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            fPanel.Buttons[0].ButtonText = "3D режим";
            fPanel.Buttons[0].Checked = graphicScreenSettings.View3D;
            fPanel.Buttons[0].ButtonEnabled = false;
            // The labels match the setAxisMode values chosen for buttons 1 to 3 in
            // changeViewAdditionalFPanelClicked.
            if (graphicScreenSettings.View3D)
            {
                fPanel.Buttons[1].ButtonText = "Ось 1";
                fPanel.Buttons[2].ButtonText = "Ось 2";
                fPanel.Buttons[3].ButtonText = "Ось 3";
            }
            else
            {
                fPanel.Buttons[1].ButtonText = "Горизонт-ная ось";
                fPanel.Buttons[2].ButtonText = "Вертикальная ось";
            }
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

        }
        /// <summary>
        /// Axis picker for the SetAxis submenu. It lists the non-spindle axes of the graphic
        /// channel and checks the one currently assigned in 2D modes.
        /// </summary>
        private void setAxisFPanel(IPCNCPanel fPanel)
        {
            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Checkbox;
            }

            // Channel_ID is zero-based and indexes EnabledChannelsList directly.
            AbstractChannel channelOnMonitor = _Server.EnabledChannelsList[graphicScreenSettings.Channel_ID];
            int countAxes = channelOnMonitor.AxesListWithoutSpindles.Count;
            // Capped at 7 axis buttons so the last button remains "Return".
            if (countAxes > 7)
            {
                countAxes = 7;
            }

            for (int i = 0; i < countAxes; i++)
            {
                fPanel.Buttons[i].ButtonText = channelOnMonitor.AxesListWithoutSpindles[i].Name;
            }

            // In the 3D modes nothing is checked, because those modes do not map to a plotter axis
            // index.
            switch (setAxisMode)
            {
                case SettingsAxisMode.Mode2D_HorizontalAxes:
                    fPanel.Buttons[plotterSettings.HorizontalAxisIndex].Checked = true;
                    break;
                case SettingsAxisMode.Mode2D_VerticalAxes:
                    fPanel.Buttons[plotterSettings.VerticalAxisIndex].Checked = true;
                    break;
            }

            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }
        /// <summary>
        /// Scale menu with four preset percentages. The same constants (25, 50, 100, 300) are
        /// passed to SetScale in scallingFPanelClicked.
        /// </summary>
        private void setScaleFPanel(IPCNCPanel fPanel)
        {
            float vv1, vv2, vv3, vv4, currScale;

            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }

            vv1 = 25f;
            vv2 = 50f;
            vv3 = 100f;
            vv4 = 300f;

            fPanel.Buttons[0].ButtonText = "Автомасштаб";
            fPanel.Buttons[1].ButtonText = "Увеличить";
            fPanel.Buttons[2].ButtonText = "Уменьшить";
            fPanel.Buttons[3].ButtonText = vv1.ToString() + "%";
            fPanel.Buttons[4].ButtonText = vv2.ToString() + "%";
            fPanel.Buttons[5].ButtonText = vv3.ToString() + "%";
            fPanel.Buttons[6].ButtonText = vv4.ToString() + "%";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

            // While automatic scaling is on, every manual scale button is disabled.
            fPanel.Buttons[0].Checked = graphicScreenSettings.AutoScalling;
            fPanel.Buttons[1].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[2].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[3].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[4].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[5].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[6].ButtonEnabled = !graphicScreenSettings.AutoScalling;

            // Reads the current horizontal scale of the graphic view on the active screen. This
            // needs an active graphic view, since MainGraphicMotionControl is dereferenced here.
            currScale = MainGraphicMotionControl.GraphPlotter.MainPlotter.PlotterScale.GetScaleAxis(GraphPlotter.DirectionAxis.Horizontal);

            // Only exact equality marks a preset. A scale of exactly 100 checks button 5, while
            // 99.9 checks nothing.
            if (currScale.Equals(vv1))
            {
                fPanel.Buttons[3].Checked = true;
            }
            if (currScale.Equals(vv2))
            {
                fPanel.Buttons[4].Checked = true;
            }
            if (currScale.Equals(vv3))
            {
                fPanel.Buttons[5].Checked = true;
            }
            if (currScale.Equals(vv4))
            {
                fPanel.Buttons[6].Checked = true;
            }


            // In automatic mode every manual option is shown unchecked, even when the current
            // scale equals a preset.
            if (graphicScreenSettings.AutoScalling)
            {
                fPanel.Buttons[1].Checked = fPanel.Buttons[2].Checked =
                fPanel.Buttons[3].Checked =
                fPanel.Buttons[4].Checked = fPanel.Buttons[5].Checked =
                fPanel.Buttons[6].Checked = false;
            }
        }
        /// <summary>
        /// Panning menu. Only the four direction buttons act on the plot; the step buttons are
        /// disabled.
        /// </summary>
        private void setMovingFPanel(IPCNCPanel fPanel)
        {
            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            fPanel.Buttons[0].ButtonText = "Вверх";
            fPanel.Buttons[1].ButtonText = "Вниз";
            fPanel.Buttons[2].ButtonText = "Влево";
            fPanel.Buttons[3].ButtonText = "Вправо";
            fPanel.Buttons[4].ButtonText = "Стандартный шаг";
            fPanel.Buttons[5].ButtonText = "Шаг больше";
            fPanel.Buttons[6].ButtonText = "Шаг меньше";

            fPanel.Buttons[4].ButtonEnabled =
            fPanel.Buttons[5].ButtonEnabled =
            fPanel.Buttons[6].ButtonEnabled = false;

            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }
        /// <summary>
        /// Rotation menu, laid out like the panning menu with the three step buttons disabled.
        /// </summary>
        private void setRotateFPanel(IPCNCPanel fPanel)
        {
            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            fPanel.Buttons[0].ButtonText = "Вверх";
            fPanel.Buttons[1].ButtonText = "Вниз";
            fPanel.Buttons[2].ButtonText = "Влево";
            fPanel.Buttons[3].ButtonText = "Вправо";
            fPanel.Buttons[4].ButtonText = "Стандартный шаг";
            fPanel.Buttons[5].ButtonText = "Шаг больше";
            fPanel.Buttons[6].ButtonText = "Шаг меньше";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

            fPanel.Buttons[4].ButtonEnabled =
            fPanel.Buttons[5].ButtonEnabled =
            fPanel.Buttons[6].ButtonEnabled = false;



        }

        /// <summary>
        /// Labels S-panel buttons 6 and 7. Button 7's text follows whether GraphMotionManager is
        /// currently enabled.
        /// </summary>
        private void setSPanel(IPCNCPanel sPanel)
        {
            sPanel.Buttons[6].ButtonText = "Выбор канала";
            sPanel.Buttons[7].ButtonText = (Singleton<GraphMotionManager>.Instance.Enable) ? "Отключить графику" : "Включить графику";
        }

        /// <summary>
        /// Handles clicks in the graph-parameter menu. Buttons 0 to 2 open submenus, buttons 4 and
        /// 5 toggle flags, button 6 clears the trace of the current graphic channel, and exit
        /// returns to the default jog menu.
        /// </summary>
        private void graphParametersFPanelClicked(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    this.graphicFPanelState = GraphicMainPanelState.ChangeViewStandart;
                    break;

                case 1:
                    this.graphicFPanelState = GraphicMainPanelState.Scale;
                    break;
                case 2:
                    this.graphicFPanelState = GraphicMainPanelState.Moving;
                    break;
                case 4:
                    // Flips Contoured in the graphic settings. The checkbox state comes from this
                    // flag.
                    bool state = this.graphicScreenSettings.Contoured;
                    this.graphicScreenSettings.Contoured = !state;
                    break;
                case 5:
                    this.plotterSettings.ShowCoordinatesNearMouse = !this.plotterSettings.ShowCoordinatesNearMouse;
                    break;
                case 6:
                    // Only the graph of the channel in Channel_ID is cleared.
                    Singleton<GraphMotionManager>.Instance.Clear(this.graphicScreenSettings.Channel_ID);
                    break;
                default:
                    // Button 3 and any other non-exit index fall through here without any effect.
                    if (bExitButton) this.graphicFPanelState = GraphicMainPanelState.DefaultPanel;
                    break;
            }
        }
        /// <summary>
        /// Handles clicks in the channel menu. Exit restores the remembered state; any other button
        /// switches the graphic channel unless it is already shown.
        /// </summary>
        private void changeChannelFPanelClicked(int indexButton, bool bExitButton)
        {
            if (bExitButton)
            {
                this.graphicFPanelState = this.graphicFPanelStateLast;
                return;
            }
            // Button indices are zero-based and the channel number is one-based, so button 1
            // selects channel number 2, which is EnabledChannelsList[1].
            if (graphicScreenSettings.Channel_ID != indexButton)
                changeActiveChannelInGraphic(indexButton + 1);

            return;
        }
        /// <summary>
        /// Handles clicks in the axis picker. In the 2D modes the picked button index becomes the
        /// horizontal or vertical axis, and the menu returns to the additional view menu. In the 3D
        /// modes the menu stays on SetAxis.
        /// </summary>
        private void changeAxisIndexClicked(int indexButton, bool bExitButton)
        {
            if (bExitButton)
            {
                this.graphicFPanelState = GraphicMainPanelState.ChangeViewAdditional;
            }
            else
            {
                switch (setAxisMode)
                {
                    case SettingsAxisMode.Mode2D_HorizontalAxes:
                        this.plotterSettings.HorizontalAxisIndex = indexButton;
                        this.graphicFPanelState = GraphicMainPanelState.ChangeViewAdditional;
                        break;
                    case SettingsAxisMode.Mode2D_VerticalAxes:
                        this.plotterSettings.VerticalAxisIndex = indexButton;
                        this.graphicFPanelState = GraphicMainPanelState.ChangeViewAdditional;
                        break;
                }
                // Relabels the plot axes at once. The caller refreshes the panels again
                // afterwards.
                this.updateAxesName();
                this.UpdatePanels();
            }
        }
        /// <summary>
        /// Sets a standard plane by writing a fixed (horizontal, vertical) axis pair. The plot is
        /// always relabelled, redrawn and the panels refreshed, even for buttons that change
        /// nothing.
        /// </summary>
        private void changeViewStandartFPanelClicked(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    this.plotterSettings.HorizontalAxisIndex = 0;
                    this.plotterSettings.VerticalAxisIndex = 1;
                    break;
                case 1:
                    this.plotterSettings.HorizontalAxisIndex = 0;
                    this.plotterSettings.VerticalAxisIndex = 2;
                    break;
                case 2:
                    this.plotterSettings.HorizontalAxisIndex = 1;
                    this.plotterSettings.VerticalAxisIndex = 2;
                    break;
                case 3:
                    this.plotterSettings.HorizontalAxisIndex = 2;
                    this.plotterSettings.VerticalAxisIndex = 1;
                    break;
                case 4:
                    this.plotterSettings.HorizontalAxisIndex = 2;
                    this.plotterSettings.VerticalAxisIndex = 0;
                    break;
                // Button 6 opens the additional menu, where each plot axis can be picked by hand.
                case 6:
                    graphicFPanelState = GraphicMainPanelState.ChangeViewAdditional;
                    break;
                default:
                    if (bExitButton)
                        this.graphicFPanelState = GraphicMainPanelState.GraphParameters;
                    break;
            }
            this.updateAxesName();
            this.RefreshGraphics();
            this.UpdatePanels();
        }
        /// <summary>
        /// Handles clicks in the additional view menu. Button 0 toggles 3D, buttons 1 to 3 open the
        /// axis picker in the matching mode, and exit goes back to the standard plane menu.
        /// </summary>
        private void changeViewAdditionalFPanelClicked(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    bool state = this.graphicScreenSettings.View3D;
                    this.graphicScreenSettings.View3D = !state;
                    break;
                case 1:
                    this.graphicFPanelState = GraphicMainPanelState.SetAxis;
                    if (graphicScreenSettings.View3D)
                        this.setAxisMode = SettingsAxisMode.Mode3D_1;
                    else
                        this.setAxisMode = SettingsAxisMode.Mode2D_HorizontalAxes;
                    break;
                case 2:
                    this.graphicFPanelState = GraphicMainPanelState.SetAxis;
                    if (graphicScreenSettings.View3D)
                        this.setAxisMode = SettingsAxisMode.Mode3D_2;
                    else
                        this.setAxisMode = SettingsAxisMode.Mode2D_VerticalAxes;
                    break;
                // In 2D, button 3 still opens SetAxis but keeps whatever setAxisMode was set
                // before.
                case 3:
                    this.graphicFPanelState = GraphicMainPanelState.SetAxis;
                    if (graphicScreenSettings.View3D)
                        this.setAxisMode = SettingsAxisMode.Mode3D_3;
                    break;
                default:
                    if (bExitButton)
                        graphicFPanelState = GraphicMainPanelState.ChangeViewStandart;
                    break;
            }
        }
        /// <summary>
        /// Handles clicks in the scale menu. Every action except the autoscale toggle needs the
        /// active view to be graphic; otherwise graph is null and the click does nothing.
        /// </summary>
        private void scallingFPanelClicked(int indexButton, bool bExitButton)
        {
            DravoTra.GraphicMotionControl graph = MainGraphicMotionControl;

            switch (indexButton)
            {
                case 0:
                    // Toggling automatic scaling also enables or disables the manual scale and
                    // panning buttons on the next redraw.
                    graphicScreenSettings.AutoScalling = !graphicScreenSettings.AutoScalling;
                    break;

                case 1:
                    if (graph != null) graph.GraphPlotter.Increase();
                    break;
                case 2:
                    if (graph != null) graph.GraphPlotter.Decrease();
                    break;
                case 3:
                    if (graph != null) graph.GraphPlotter.SetScale(25);
                    break;
                case 4:
                    if (graph != null) graph.GraphPlotter.SetScale(50);
                    break;
                case 5:
                    if (graph != null) graph.GraphPlotter.SetScale(100);
                    break;
                case 6:
                    if (graph != null) graph.GraphPlotter.SetScale(300);
                    break;
                default:
                    if (bExitButton)
                        graphicFPanelState = GraphicMainPanelState.GraphParameters;
                    break;
            }
            return;
        }
        /// <summary>
        /// Handles clicks in the panning menu. Directions move the plot one step when a graphic
        /// view is active; the step buttons only show a message.
        /// </summary>
        private void movingFPanelClicked(int indexButton, bool bExitButton)
        {
            DravoTra.GraphicMotionControl graph = MainGraphicMotionControl;

            switch (indexButton)
            {
                case 0:
                    if (graph != null) graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Up);
                    break;
                case 1:
                    if (graph != null) graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Down);
                    break;
                case 2:
                    if (graph != null) graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Left);
                    break;
                case 3:
                    if (graph != null) graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Right);
                    break;
                case 4:
                    PCNCMessageBox.Show("Стандартный шаг");
                    break;
                case 5:
                    PCNCMessageBox.Show("Шаг больше");
                    break;
                case 6:
                    PCNCMessageBox.Show("Шаг меньше");
                    break;
                default:
                    if (bExitButton)
                        graphicFPanelState = GraphicMainPanelState.GraphParameters;
                    break;
            }
        }
        /// <summary>
        /// Handles clicks in the rotation menu. Every button shows its label in a message box and
        /// changes nothing; exit sets graphicFPanelState to Trajectory.
        /// </summary>
        private void rotateFPanelClicked(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    PCNCMessageBox.Show("Вверх");
                    break;
                case 1:
                    PCNCMessageBox.Show("Вниз");
                    break;
                case 2:
                    PCNCMessageBox.Show("Влево");
                    break;
                case 3:
                    PCNCMessageBox.Show("Вправо");
                    break;
                case 4:
                    PCNCMessageBox.Show("Стандартный шаг");
                    break;
                case 5:
                    PCNCMessageBox.Show("Шаг больше");
                    break;
                case 6:
                    PCNCMessageBox.Show("Шаг меньше");
                    break;
                default:
                    if (bExitButton)
                        graphicFPanelState = GraphicMainPanelState.Trajectory;
                    break;
            }
        }

        #region объявление графики

        /// <summary>
        /// Builds the plotter settings, hides every stored graph and binds the plot to the screen
        /// manager's active channel. The steps depend on each other, so their order matters.
        /// </summary>
        private void InitGraphicSettings()
        {
            this.plotterSettings = new GraphPlotter.PlotterSettings();
            // A 2D motion plotter whose view range is changed by the user rather than chosen
            // automatically.
            this.plotterSettings.PlotterType = GraphPlotter.PlotterType.Motion2D;
            this.plotterSettings.ScopeGraph = GraphPlotter.ScopeGraph.ManualChange;

            // Graphic channel tracking listens to the screen manager. This is separate from the
            // handwheel hook set up in InitControl.
            this._ScreenManager.ActiveChannelChanged +=
                new ActiveChannelChangedEventHandler(_ScreenManager_ActiveChannelChanged);

            // Must be set before updateAxesName, which reads this channel's axes without a null
            // check.
            graphicActiveChannel = _ScreenManager.ActiveChannel;

            // Делаем невидимые все графики
            for (int i = 0; i < Singleton<GraphMotionManager>.Instance.DataStorage.CountGraphics; i++)
            {
                // Every graph slot known to GraphMotionManager starts hidden and drawn in black.
                this.plotterSettings.GetGraphSettings(i).Active = false;
                // Определяем цвет графика
                this.plotterSettings.GetGraphSettings(i).ColorGraphic = Color.Black;
            }

            // The wrapper is created only after plotterSettings exists, since its constructor
            // receives it.
            this.graphicScreenSettings =
                new GraphicScreenSettings(this.plotterSettings);

            // Start in the normal jog menus, not in a graphic submenu.
            this.graphicFPanelState = GraphicMainPanelState.DefaultPanel;

            updateAxesName();
            // Uses the overload that takes a channel object, which sets Channel_ID from its
            // Number.
            changeActiveChannelInGraphic(_ScreenManager.ActiveChannel);
        }
        /// <summary>
        /// Moves the plot to the newly active channel and redraws it whenever that channel's state
        /// changes.
        /// </summary>
        private void _ScreenManager_ActiveChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            changeActiveChannelInGraphic(e.ActiveChannelNumber);
            // A handler is added to each newly active channel as it is selected.
            Singleton<ScreenManager>.Instance.ActiveChannel.ChanStateChanged +=
                new OnChangeChanState(ActiveChannelChanStateChanged);
        }

        /// <summary>
        /// Any state change of the hooked channel resizes every graphic view's plotter.
        /// </summary>
        private void ActiveChannelChanStateChanged(object sender, ChangeChanStateEventArgs args)
        {
            RefreshGraphics();
        }

        /// <summary>
        /// Switches the plot to a one-based channel number and resets it to the first two axes.
        /// Number 3 picks EnabledChannelsList[2].
        /// </summary>
        private void changeActiveChannelInGraphic(int numberChannel)
        {
            // The axis pair is reset because the new channel may not have the previously chosen
            // axes.
            this.plotterSettings.HorizontalAxisIndex = 0;
            this.plotterSettings.VerticalAxisIndex = 1;

            // When there is no enabled-channel list, the previous graphic channel is kept and only
            // the axis reset applies.
            if (_Server.EnabledChannelsList != null)
            {
                graphicActiveChannel = _Server.EnabledChannelsList[numberChannel - 1];
            }

            changeActiveChannelInGraphic(graphicActiveChannel);
        }

        /// <summary>
        /// Points the shared settings and every graphic view at the channel. Channel number 1 gives
        /// Channel_ID 0.
        /// </summary>
        private void changeActiveChannelInGraphic(AbstractChannel channel)
        {
            this.graphicScreenSettings.Channel_ID = channel.Number - 1;

            // Relabelled before the redraw so the new axis names appear.
            this.updateAxesName();

            this.RefreshGraphics();
            this.UpdatePanels();

            // Only views that implement IGraphicControl are told about the channel; the standard
            // view is skipped.
            foreach (BaseUserScreen screen in ScreenViews)
            {
                if (screen is IGraphicControl)
                {
                    (screen as IGraphicControl).SetGraphActiveChannel(channel);
                }
            }
        }
        /// <summary>
        /// Resizes the plotter of every graphic view, which makes it redraw with the current
        /// settings. Views without a motion control are skipped.
        /// </summary>
        private void RefreshGraphics()
        {
            foreach (BaseUserScreen screen in ScreenViews)
            {
                if (screen is IGraphicControl)
                {
                    DravoTra.GraphicMotionControl graph =
                        (screen as IGraphicControl).GraphicMotionControl;

                    if (graph != null)
                        graph.GraphPlotter.ResizePlotter();
                }
            }
        }

        /// <summary>
        /// Labels the plot axes with the graphic channel's non-spindle axis names. An index past
        /// the end of the list gives "-". For example, a channel with 2 axes and vertical index 2
        /// gets the vertical label "-".
        /// </summary>
        private void updateAxesName()
        {
            // когда нет осей, то в первом канале их количество = 0, дальнейшии каналы не загружаются, просчет на первые оси)
            // ну и плюс в графике меняется XY, XZ и т.д., и они рассчитаны на три оси)
            string H_name =
                graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.HorizontalAxisIndex ?
                graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.HorizontalAxisIndex].Name : "-";

            string V_name =
                graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.VerticalAxisIndex ?
                graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.VerticalAxisIndex].Name : "-";

            // Both names are pushed together. Callers change the indices first, then call this.
            plotterSettings.SetAxesNames(H_name, V_name);
        }
        /// <summary>
        /// The motion control of the active screen's active view, which is not necessarily this
        /// screen's view. It is null when that view is not graphic.
        /// </summary>
        public DravoTra.GraphicMotionControl MainGraphicMotionControl
        {
            get
            {
                if (_ScreenManager.ActiveScreen.ActiveView is IGraphicControl)
                {
                    return
                    (_ScreenManager.ActiveScreen.ActiveView as IGraphicControl).GraphicMotionControl;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion

        #region Code generated by the designer

        /// <summary>
        /// Detaches the event handlers before releasing the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Detaches the handwheel hook from whichever channel is active at dispose time.
            if (Singleton<ScreenManager>.Instance.ActiveChannel != null)
            {
                Singleton<ScreenManager>.Instance.ActiveChannel.ChanHwAssignChanged -=
                    new OnChangeChanHwAssign(_activeChannel_ChanHwAssignChanged);
            }
            // Detaches the channel-change handler added in InitControl.
            Singleton<ScreenManager>.Instance.ActiveChannelChanged -=
                new ActiveChannelChangedEventHandler(_activeChannelChanged);

            // The designer container is disposed only on an explicit Dispose, not from the
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base dispose runs last, after this screen's own cleanup.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // JogScreen
            // 
            AutoScaleMode = AutoScaleMode.None;
            Name = "JogScreen";

            ResumeLayout(false);
        }

        #endregion		
    }
}
