/*
 * Shows the recorded motion path of one CNC channel and lets the user drive the view from a bottom
 * function panel of eight buttons. A state field gives those buttons a different meaning in each
 * state. Each click on that panel goes to a handler chosen by the current state. The handler may
 * change plotter settings, ask the motion manager to clear or toggle tracing, or move to another
 * state. The panels are then rebuilt by the layout method for the new state. One plotter settings
 * object is shared with the screen settings and with both views added at init, and the shown
 * channel follows the terminal's active channel through its change event.
 */
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PCNCUserScreens
{
    public class GraphicScreen : BaseMainScreen
    {
        /// <summary>
        /// Wraps plotterSettings and holds the zero-based Channel_ID, the 3D flag, the contour flag
        /// and the auto-scaling flag that the panel layouts read.
        /// </summary>
        private GraphicScreenSettings graphicScreenSettings;
        /// <summary>
        /// One settings object shared by reference: the constructor hands it to
        /// graphicScreenSettings and InitControl hands it to both views, so the axis indices and
        /// names set here are what every view plots.
        /// </summary>
        private GraphPlotter.PlotterSettings plotterSettings;

        /// <summary>
        /// Picks both the button layout in UpdatePanels and the click handler in
        /// OnFPanelButtonClicked, so the two switches must cover the same states.
        /// </summary>
        private GraphicMainPanelState fPanelState;
        /// <summary>
        /// Holds the state to go back to when the channel panel is left with Back, because the side
        /// panel can open that panel from any state.
        /// </summary>
        private GraphicMainPanelState fPanelStateLast;

        /// <summary>
        /// Set when leaving the additional-view panel for the axis panel; it decides whether an
        /// axis click sets the horizontal or the vertical index.
        /// </summary>
        private SettingsAxisMode setAxisMode;

        /// <summary>
        /// The channel whose trace is shown; it is replaced on every active-channel event and on a
        /// choice made on the channel panel.
        /// </summary>
        private AbstractChannel graphicActiveChannel;

        private IContainer components;

        /// <summary>
        /// Flipped by button 3 of the default panel; it decides that button's caption.
        /// </summary>
        private bool showDistanceInsteadEndPosition = true;

        /// <summary>
        /// Gives the checked state of the numbering checkbox on the default panel.
        /// </summary>
        private bool showNumbers = true;

        /// <summary>
        /// Used by ReceiveFile to call LoadFile through a delegate.
        /// </summary>
        private delegate void LoadFileDlg(FileData file);

        /// <summary>
        /// Order matters here: plotterSettings must exist before graphicScreenSettings wraps it,
        /// and graphicActiveChannel must be set before updateAxesName reads its axis list.
        /// </summary>
        public GraphicScreen()
        {
            plotterSettings = new GraphPlotter.PlotterSettings();

            plotterSettings.PlotterType = GraphPlotter.PlotterType.Motion2D; //режим отображения графики от 3.0 (до трехмерной)
            plotterSettings.ScopeGraph = GraphPlotter.ScopeGraph.FullGraph; //множество графиков от 3.0 (для свойства Single использовать обработчик события AxisChanged)

            //Профили графиков
            for (var n = 0; n < Singleton<GraphMotionManager>.Instance.DataStorage.CountGraphics; n++)
            {
                // Every stored graph starts hidden, and graphs alternate colour by index: graph 0
                // black, graph 1 light slate gray, graph 2 black again.
                plotterSettings.GetGraphSettings(n).Active = false;      //от 3.0 (отображать только активный график)

                var cl = n % 2 == 0 ? Color.Black : Color.LightSlateGray; //от 3.0 предусмотрен цвет для каждого графика
                plotterSettings.GetGraphSettings(n).ColorGraphic = cl;
            }

            //область графического экрана

            graphicScreenSettings = new GraphicScreenSettings(plotterSettings);

            // The screen opens on the default layout.
            fPanelState = GraphicMainPanelState.DefaultPanel;

            InitializeComponent();

            // Keeps the shown channel in step with the terminal's active channel; DestroyControl
            // removes this handler again.
            _ScreenManager.ActiveChannelChanged += new ActiveChannelChangedEventHandler(_ScreenManager_ActiveChannelChanged);
            graphicActiveChannel = _ScreenManager.ActiveChannel;

            updateAxesName();

            // Besides setting Channel_ID, this resets the plane to axes 0 and 1 and refreshes the
            // views and panels.
            changeActiveChannelInGraphic(_ScreenManager.ActiveChannel);
        }

        //***********************************************************************************
        //
        //***********************************************************************************
        //Функция вызывается после загрузки экрана, в это время у него действительные размеры просмотра
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // The base runs first so that _ScreenManager and _Server are ready before the views
            // are set up.
            base.InitControl(server, activate);

            StandartLastButton = false;
            // Both views get the same plotterSettings instance, so a setting changed from any
            // panel shows in either view.
            _ScreenManager.ActiveScreenViews.Add(new GraphicAndInfo(this.plotterSettings));//Добавляем вид: только графика
            _ScreenManager.ActiveScreenViews.Add(new GraphicStandart(this.plotterSettings));//Добавляем вид: графика + инфор. место

            // Each view is initialised with the server only after both views were added.
            foreach (var view in this.ScreenViews)
                view.InitControl(_Server, true);

            return ErrorCodes.NoError;
        }

        // A destroyed screen no longer follows the active channel: its server is gone.
        public override void DestroyControl()
        {
            _ScreenManager.ActiveChannelChanged -= new ActiveChannelChangedEventHandler(_ScreenManager_ActiveChannelChanged);
            base.DestroyControl();
        }

        //Обновляет правую панель
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // Without a function panel, only the side panel and the status bar are refreshed.
            if (fPanel != null)
            {
                // Each layout method sets the types, texts, checks and enabled flags of buttons 0
                // to 6 and the text of button 7, which reads Back in every layout.
                switch (fPanelState)
                {
                    case GraphicMainPanelState.DefaultPanel:
                        setStandartFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.GraphParameters:
                        setGraphParametersFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.ChangeChannel:
                        setChannelFPanel(fPanel);
                        break;
                    case GraphicMainPanelState.Trajectory:
                        setTrajectoryFPanel(fPanel);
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
                    default:
                        break;
                }
            }

            // setSPanel uses sPanel without a null check, so a side panel must always be passed.
            setSPanel(sPanel);

            // The status bar is rebuilt on every update so it shows the current enable flag,
            // channel and plane.
            updateStatusBar();
        }

        //обновляет настройки виджетов при изменении настроек интерфейса
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            if (plotterSettings != null)
            {
                // All colour and font writes happen while the VisualSettings mutex is held, so any
                // other holder of it sees either the old set or the whole new one; the mutex is
                // released before RefreshGraphic, so the redraw does not run while this screen
                // holds it.
                plotterSettings.VisualSettings.DataMutex.WaitOne();

                plotterSettings.VisualSettings.PlotterBackColor = interfaceSettings.ControlBackColor;
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.HeaderBackColor;
                plotterSettings.VisualSettings.AxisVisualSettings.ColorAxis = interfaceSettings.HeaderBackColor;
                plotterSettings.VisualSettings.AxisVisualSettings.ColorNameAxis = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.GridVisualSettings.ColorValues = interfaceSettings.ControlForeColor;
                // ColorTextCoordinateHint is assigned twice; the later assignment wins, so the
                // hint text takes ControlForeColor.
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.FontCoordinateHint = interfaceSettings.ButtonsFont;

                plotterSettings.VisualSettings.DataMutex.ReleaseMutex();
                RefreshGraphic();

            }
        }

        //обработчик события щелчка кнопки нижней строки основной панели
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            // Handlers only change state or settings; the buttons are redrawn by the UpdatePanels
            // call after the switch.
            switch (fPanelState)
            {
                case GraphicMainPanelState.DefaultPanel:
                    defaultFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.GraphParameters:
                    graphParametersFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.Trajectory:
                    trajectoryFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.ChangeChannel:
                    changeChannelFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.ChangeViewStandart:
                    changeViewStandartFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.ChangeViewAdditional:
                    changeViewAdditionalFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.Scale:
                    scallingFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.Moving:
                    movingFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.Rotate:
                    rotateFPanelClicked(button.Index);
                    break;
                case GraphicMainPanelState.SetAxis:
                    changeAxisIndexClicked(button.Index);
                    break;
            }

            // Rebuilds the panels after every click, so a state change made by a handler shows its
            // new layout at once.
            UpdatePanels();
        }

        //обработчик события щелчка кнопки нижней строки второстепенной панели
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            base.OnSPanelButtonClicked(button);

            // Only buttons 6 and 7 of the side panel are handled, matching the two captions
            // setSPanel sets.
            switch (button.Index)
            {
                case 6:
                    // Saving the current state lets Back on the channel panel return here instead
                    // of to the default panel.
                    fPanelStateLast = fPanelState;
                    fPanelState = GraphicMainPanelState.ChangeChannel;
                    break;
                case 7:
                    // Tracing on or off is global to GraphMotionManager; the new value shows in
                    // the side button caption and the status bar through the UpdatePanels call
                    // below.
                    Singleton<GraphMotionManager>.Instance.Enable = !Singleton<GraphMotionManager>.Instance.Enable;

                    break;
            }
            UpdatePanels();
        }
        //***********************************************************************************
        //
        // Обработчики событий
        //
        //***********************************************************************************
        private void _ScreenManager_ActiveChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            // The event carries a one-based channel number, which the int overload converts.
            changeActiveChannelInGraphic(e.ActiveChannelNumber);
            // Redraws whenever the new active channel changes state; this subscription is made
            // again on each channel change.
            ScreenManager.Instance.ActiveChannel.ChanStateChanged += ActiveChannel_ChanStateChanged;

        }

        private void ActiveChannel_ChanStateChanged(object sender, ChangeChanStateEventArgs args)
        {
            RefreshGraphic();
        }

        //***********************************************************************************
        //
        // Вспомогательные функции
        //
        //***********************************************************************************
        private void changeActiveChannelInGraphic(int numberChannel)
        {
            // Switching channel drops the previous plane and returns to axes 0 and 1 of the new
            // channel.
            plotterSettings.HorizontalAxisIndex = 0;    //0
            plotterSettings.VerticalAxisIndex = 1;      //1

            // The number is one-based: channel number 2 picks EnabledChannelsList[1].
            graphicActiveChannel = _Server.EnabledChannelsList[numberChannel - 1];

            changeActiveChannelInGraphic(graphicActiveChannel);
        }

        //изменяет настройки графической части при выборе канала
        private void changeActiveChannelInGraphic(AbstractChannel channel)
        {
            // Channel_ID is zero-based, so channel number 1 gives 0. It indexes the channel
            // panel's buttons, the enabled-channel list in setAxisFPanel and the trace cleared by
            // the motion manager.
            graphicScreenSettings.Channel_ID = channel.Number - 1;

            // Names are taken from the new channel's axes before the redraw and panel update, so
            // both show the new channel.
            updateAxesName();
            RefreshGraphic();
            UpdatePanels();

            // Only views that implement IGraphicControl are told about the channel; other views
            // are skipped.
            foreach (var view in this.ScreenViews)
            {
                if (view is IGraphicControl)
                {
                    (view as IGraphicControl).SetGraphActiveChannel(channel);
                }
            }
        }

        /// <summary>
        /// Forces a redraw by calling ResizePlotter on each view's plotter; a view whose
        /// GraphicMotionControl is null is skipped.
        /// </summary>
        private void RefreshGraphic()
        {
            //принудительное обновление графики, для активного канала
            foreach (var view in this.ScreenViews)
            {
                var tmpGraphicCtrl = (view as IGraphicControl).GraphicMotionControl;
                if (tmpGraphicCtrl != null)
                    tmpGraphicCtrl.GraphPlotter.ResizePlotter();
            }
        }

        /// <summary>
        /// Returns null when the active view of the active screen is not an IGraphicControl; the
        /// scale and move handlers call it with ?. so their plotter calls are then skipped.
        /// </summary>
        public GraphicMotionControl MainGraphicMotionControl
        {
            get
            {
                if (this._ScreenManager.ActiveScreen.ActiveView is IGraphicControl)
                    return (this._ScreenManager.ActiveScreen.ActiveView as IGraphicControl).GraphicMotionControl;
                return null;
            }
        }

        //обновление названий осей
        private void updateAxesName()
        {
            // An index past the end of the channel's axis list, from which spindles are left out,
            // gives "-". Example: a channel with axes X and Y and vertical index 2 gives the names
            // "X" and "-".
            var horName = (graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.HorizontalAxisIndex) ?
                graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.HorizontalAxisIndex].Name : "-";

            var vertName = (graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.VerticalAxisIndex) ?
                graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.VerticalAxisIndex].Name : "-";

            plotterSettings.SetAxesNames(horName, vertName);
        }

        //обновление статус бара
        private void updateStatusBar()
        {
            // With tracing on, channel 1 and plane XY this reads "Состояние графики: активна.
            // Канал: 1. Плоскость: XY. "; the plane is the two axis names joined together.
            HelpText = "Состояние графики: " + (Singleton<GraphMotionManager>.Instance.Enable ? "активна" : "неактивна") +
                ". Канал: " + graphicActiveChannel.Number + ". " + "Плоскость: " + plotterSettings.HorizontalAxisName + plotterSettings.VerticalAxisName + ". ";
        }

        private void UpdateView(bool showDistance)
        {
        }

        //загрузка выбранной программы в активный канал
        private void LoadFile(FileData file)
        {
            // The file goes to the terminal's active channel, not to graphicActiveChannel;
            // setStandartFPanel offers program choice only while the two are the same channel.
            _ScreenManager.ActiveChannel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, file.FileName);
        }

        /// <summary>
        /// Callback handed to the file screen by defaultFPanelClicked; it loads the chosen file
        /// through LoadFile.
        /// </summary>
        public void ReceiveFile(FileData file)
        {
            var loadFile = new LoadFileDlg(LoadFile);
            loadFile(file);
        }


        //***********************************************************************************
        //
        //***********************************************************************************
        private void setStandartFPanel(IPCNCPanel fPanel)
        {
            // Only buttons 0 to 6 get a type here; button 7 is never given a type in this class
            // and always reads Back.
            for (var n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Button;

            fPanel.Buttons[0].ButtonText = "Выбор программы";
            fPanel.Buttons[1].ButtonText = "Нумерация";
            fPanel.Buttons[2].ButtonText = "Смещения нуля";
            fPanel.Buttons[3].ButtonText = "Показывать дистанцию";
            fPanel.Buttons[4].ButtonText = "Коррекция инструмента";
            fPanel.Buttons[5].ButtonText = "Смена экрана";
            fPanel.Buttons[6].ButtonText = "Параметры графики";
            fPanel.Buttons[7].ButtonText = "Возврат";

            // Numbering is the only checkbox in this layout, and it mirrors showNumbers.
            fPanel.Buttons[1].ButtonType = PCNCButtonType.Checkbox;
            fPanel.Buttons[1].Checked = showNumbers;

            // The caption names the mode a click switches to: while distance is shown, the button
            // offers the end position.
            fPanel.Buttons[3].ButtonText = showDistanceInsteadEndPosition ? "Показывать кон. позицию" : "Показывать дистанцию";

            // Numbering and distance apply only to view index 0, so both buttons are disabled in
            // any other view.
            if (ActiveViewIndex != 0)
            {
                fPanel.Buttons[1].ButtonEnabled = false;
                fPanel.Buttons[3].ButtonEnabled = false;
            }
            else
            {
                fPanel.Buttons[1].ButtonEnabled = true;
                fPanel.Buttons[3].ButtonEnabled = true;
            }

            // Program choice loads into the active channel, so it is offered only while the shown
            // channel is that channel.
            if (graphicActiveChannel.Number == _ScreenManager.ActiveChannel.Number)
            {
                fPanel.Buttons[0].ButtonEnabled = true;
            }
            else
            {
                fPanel.Buttons[0].ButtonEnabled = false;
            }
        }

        private void setGraphParametersFPanel(IPCNCPanel fPanel)
        {
            for (var n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Button;

            fPanel.Buttons[1].ButtonText = "Траектория";
            fPanel.Buttons[2].ButtonText = "Отображать координаты";
            fPanel.Buttons[3].ButtonText = "Настройки графики";
            fPanel.Buttons[6].ButtonText = "Очистить";
            fPanel.Buttons[7].ButtonText = "Возврат";

            // Graphics settings and button 0 are disabled; button 2 becomes a checkbox that
            // mirrors ShowCoordinatesNearMouse.
            fPanel.Buttons[3].ButtonEnabled = false;
            fPanel.Buttons[0].ButtonEnabled = false;

            fPanel.Buttons[2].ButtonType = PCNCButtonType.Checkbox;
            fPanel.Buttons[2].Checked = plotterSettings.ShowCoordinatesNearMouse;
        }

        private void setTrajectoryFPanel(IPCNCPanel fPanel)
        {
            for (var n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Button;

            fPanel.Buttons[4].ButtonType = PCNCButtonType.Checkbox;

            fPanel.Buttons[0].ButtonText = "Смена плоскости";
            fPanel.Buttons[1].ButtonText = "Масштаб";
            fPanel.Buttons[2].ButtonText = "Перемещение";
            fPanel.Buttons[3].ButtonText = "Вращение";
            fPanel.Buttons[4].ButtonText = "Точечный/ контурный режим";
            fPanel.Buttons[5].ButtonText = "Экспорт изображения";
            fPanel.Buttons[6].ButtonText = "Очистить";
            fPanel.Buttons[7].ButtonText = "Возврат";

            // Moving is offered only with auto-scaling off. Rotate is offered only for Motion3D,
            // so it stays disabled while the type is Motion2D, as the constructor sets it.
            fPanel.Buttons[2].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[3].ButtonEnabled = graphicScreenSettings.PlotterSettings.PlotterType == GraphPlotter.PlotterType.Motion3D;

            // Point/contour and image export are shown but disabled.
            fPanel.Buttons[4].ButtonEnabled = false;
            fPanel.Buttons[5].ButtonEnabled = false;
        }

        private void setChannelFPanel(IPCNCPanel fPanel)
        {
            for (var n = 0; n < 7; n++)
            {
                // Every channel button starts unchecked, so only the button at Channel_ID ends up
                // checked below.
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Checkbox;
                fPanel.Buttons[n].Checked = false;
            }

            var canalsCount = _Server.EnabledChannelsList.Count;
            // Capped at 7 so that no channel takes button 7, which stays Back; with nine enabled
            // channels only the first seven get buttons.
            if (canalsCount > 7)
                canalsCount = 7;

            for (var n = 0; n < canalsCount; n++)
            {
                fPanel.Buttons[n].ButtonText = "Канал " + _ScreenManager.Server.ChanList.GetAt(n).Number;
            }

            fPanel.Buttons[7].ButtonText = "Возврат";

            // Channel_ID is zero-based, so channel 1 checks button 0.
            fPanel.Buttons[graphicScreenSettings.Channel_ID].Checked = true;
        }

        private void setChangeViewStandartFPanel(IPCNCPanel fPanel)
        {
            for (var n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Checkbox;

            fPanel.Buttons[0].ButtonText = "XY";
            fPanel.Buttons[1].ButtonText = "XZ";
            fPanel.Buttons[2].ButtonText = "YZ";
            fPanel.Buttons[3].ButtonText = "ZY";
            fPanel.Buttons[4].ButtonText = "ZX";
            fPanel.Buttons[6].ButtonText = "Ручной выбор осей";
            fPanel.Buttons[7].ButtonText = "Возврат";

            // The checked preset follows the index pair: (0,1) XY, (0,2) XZ, (1,2) YZ, (2,1) ZY,
            // (2,0) ZX. Any other pair, such as one chosen by hand, checks none. The labels are
            // fixed text, whatever the channel's axes are called.
            if (plotterSettings.HorizontalAxisIndex == 0)
            {
                if (plotterSettings.VerticalAxisIndex == 1)
                    fPanel.Buttons[0].Checked = true;
                if (plotterSettings.VerticalAxisIndex == 2)
                    fPanel.Buttons[1].Checked = true;
            }
            else
            if (plotterSettings.HorizontalAxisIndex == 1)
            {
                if (plotterSettings.VerticalAxisIndex == 2)
                    fPanel.Buttons[2].Checked = true;
            }
            else
            if (plotterSettings.HorizontalAxisIndex == 2)
            {
                if (plotterSettings.VerticalAxisIndex == 1)
                    fPanel.Buttons[3].Checked = true;
                if (plotterSettings.VerticalAxisIndex == 0)
                    fPanel.Buttons[4].Checked = true;
            }

        }

        private void setChangeViewAdditionalFPanel(IPCNCPanel fPanel)
        {
            fPanel.Buttons[0].ButtonType = PCNCButtonType.Checkbox;
            for (int n = 1; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Button;

            fPanel.Buttons[0].ButtonText = "3D режим";
            fPanel.Buttons[0].Checked = graphicScreenSettings.View3D;
            // The 3D checkbox reflects View3D but is disabled, so this layout cannot change it.
            fPanel.Buttons[0].ButtonEnabled = false;
            // In 3D, three axis buttons are labelled; in 2D, only the horizontal and vertical
            // ones.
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
            fPanel.Buttons[7].ButtonText = "Возврат";

        }

        private void setAxisFPanel(IPCNCPanel fPanel)
        {
            for (int n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Checkbox;

            // Channel_ID picks the channel from the enabled list, the same list the int overload
            // of changeActiveChannelInGraphic indexes.
            var axisChannel = _Server.EnabledChannelsList[graphicScreenSettings.Channel_ID];
            var axisCount = axisChannel.AxesListWithoutSpindles.Count;
            // Capped at 7 to keep button 7 as Back; axes beyond the seventh cannot be picked here.
            if (axisCount > 7)
                axisCount = 7;

            for (var n = 0; n < axisCount; n++)
                fPanel.Buttons[n].ButtonText = axisChannel.AxesListWithoutSpindles[n].Name;

            // Only the two 2D modes check the current axis; the 3D modes leave every button
            // unchecked.
            switch (setAxisMode)
            {
                case SettingsAxisMode.Mode2D_HorizontalAxes:
                    fPanel.Buttons[plotterSettings.HorizontalAxisIndex].Checked = true;
                    break;
                case SettingsAxisMode.Mode2D_VerticalAxes:
                    fPanel.Buttons[plotterSettings.VerticalAxisIndex].Checked = true;
                    break;
            }

            fPanel.Buttons[7].ButtonText = "Возврат";
        }

        private void setScaleFPanel(IPCNCPanel fPanel)
        {
            for (var n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Button;

            // These four values must match the SetScale arguments in scallingFPanelClicked, or a
            // preset would not show as checked after it was chosen.
            var value_1 = 25f;
            var value_2 = 50f;
            var value_3 = 100f;
            var value_4 = 300f;
            fPanel.Buttons[0].ButtonText = "Автомасштаб";
            fPanel.Buttons[1].ButtonText = "Увеличить";
            fPanel.Buttons[2].ButtonText = "Уменьшить";
            fPanel.Buttons[3].ButtonText = value_1.ToString() + "%";
            fPanel.Buttons[4].ButtonText = value_2.ToString() + "%";
            fPanel.Buttons[5].ButtonText = value_3.ToString() + "%";
            fPanel.Buttons[6].ButtonText = value_4.ToString() + "%";
            fPanel.Buttons[7].ButtonText = "Возврат";

            fPanel.Buttons[0].Checked = graphicScreenSettings.AutoScalling;
            // Manual zoom and all presets are enabled only while auto-scaling is off.
            fPanel.Buttons[1].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[2].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[3].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[4].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[5].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[6].ButtonEnabled = !graphicScreenSettings.AutoScalling;

            // Presets are matched against the horizontal scale only, and a preset is checked only
            // when its value equals that scale exactly, so a scale between presets checks none.
            var scale = MainGraphicMotionControl.GraphPlotter.MainPlotter.PlotterScale.GetScaleAxis(GraphPlotter.DirectionAxis.Horizontal);

            if (scale.Equals(value_1))
                fPanel.Buttons[3].Checked = true;
            if (scale.Equals(value_2))
                fPanel.Buttons[4].Checked = true;
            if (scale.Equals(value_3))
                fPanel.Buttons[5].Checked = true;
            if (scale.Equals(value_4))
                fPanel.Buttons[6].Checked = true;

            // Under auto-scaling every manual button is unchecked, overriding the preset match
            // above.
            if (graphicScreenSettings.AutoScalling)
            {
                fPanel.Buttons[1].Checked = false;
                fPanel.Buttons[2].Checked = false;
                fPanel.Buttons[3].Checked = false;
                fPanel.Buttons[4].Checked = false;
                fPanel.Buttons[5].Checked = false;
                fPanel.Buttons[6].Checked = false;
            }
        }

        private void setMovingFPanel(IPCNCPanel fPanel)
        {
            for (var n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Button;

            fPanel.Buttons[0].ButtonText = "Вверх";
            fPanel.Buttons[1].ButtonText = "Вниз";
            fPanel.Buttons[2].ButtonText = "Влево";
            fPanel.Buttons[3].ButtonText = "Вправо";
            fPanel.Buttons[4].ButtonText = "Стандартный шаг";
            fPanel.Buttons[5].ButtonText = "Шаг больше";
            fPanel.Buttons[6].ButtonText = "Шаг меньше";

            // The step-size buttons are labelled but disabled.
            fPanel.Buttons[4].ButtonEnabled = false;
            fPanel.Buttons[5].ButtonEnabled = false;
            fPanel.Buttons[6].ButtonEnabled = false;

            fPanel.Buttons[7].ButtonText = "Возврат";


        }

        private void setRotateFPanel(IPCNCPanel fPanel)
        {
            for (var n = 0; n < 7; n++)
                fPanel.Buttons[n].ButtonType = PCNCButtonType.Button;

            fPanel.Buttons[0].ButtonText = "Вверх";
            fPanel.Buttons[1].ButtonText = "Вниз";
            fPanel.Buttons[2].ButtonText = "Влево";
            fPanel.Buttons[3].ButtonText = "Вправо";
            fPanel.Buttons[4].ButtonText = "Стандартный шаг";
            fPanel.Buttons[5].ButtonText = "Шаг больше";
            fPanel.Buttons[6].ButtonText = "Шаг меньше";
            fPanel.Buttons[7].ButtonText = "Возврат";

            // As on the moving panel, the step-size buttons are labelled but disabled.
            fPanel.Buttons[4].ButtonEnabled = false;
            fPanel.Buttons[5].ButtonEnabled = false;
            fPanel.Buttons[6].ButtonEnabled = false;
        }

        private void setSPanel(IPCNCPanel sPanel)
        {
            // Captions for the two buttons handled in OnSPanelButtonClicked; the tracing caption
            // offers the opposite of the current state.
            sPanel.Buttons[6].ButtonText = "Выбор канала";
            sPanel.Buttons[7].ButtonText = Singleton<GraphMotionManager>.Instance.Enable ? "Отключить графику" : "Включить графику";
        }

        //***********************************************************************************
        //
        //***********************************************************************************

        private void defaultFPanelClicked(int indexButton)
        {
            switch (indexButton)
            {
                case 0: //Выбор программы
                    // Opens the file screen with ReceiveFile as its callback, so the chosen file
                    // is loaded through LoadFile into the active channel.
                    var view = (FileScreen)_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.FileScreen"), true);
                    view._DlgFileData = new DlgFileDataCallback(ReceiveFile);
                    break;
                case 1: //Нумерация
                    // Only the flag changes here; the checkbox follows it on the next
                    // setStandartFPanel.
                    showNumbers = !showNumbers; //реализовано внутри уровня визуализации
                    UpdateView(showDistanceInsteadEndPosition);
                    break;
                case 2: //Смещения нуля
                    _ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.ZeroPointsOffsetScreen"), true);
                    break;
                case 3: //Показывать дистанцию
                    showDistanceInsteadEndPosition = !showDistanceInsteadEndPosition;
                    // The screen flag and the layout setting ShowActualValues are each flipped,
                    // rather than one being copied from the other.
                    _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues = !_ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
                    UpdateView(showDistanceInsteadEndPosition);
                    break;
                case 4: //Коррекция инструмента
                    ScreenHelper.ShowActiveToolEditScreen(_Server, _ScreenManager.ActiveChannel);
                    break;
                case 5: //Смена экрана
                    _ScreenManager.ChangeView(-1);
                    break;
                case 6: //Параметры графики
                    fPanelState = GraphicMainPanelState.GraphParameters;
                    break;
                case 7: //Возврат
                    // Leaves this screen; the panel state is kept for the next visit.
                    _ScreenManager.PrevScreen();
                    break;
            }
        }

        private void graphParametersFPanelClicked(int indexButton)
        {
            // Button 3 and any index without a case leave everything unchanged.
            switch (indexButton)
            {
                case 1: //Траектория
                    fPanelState = GraphicMainPanelState.Trajectory;
                    break;
                case 2: //Отображать координаты
                    plotterSettings.ShowCoordinatesNearMouse = !plotterSettings.ShowCoordinatesNearMouse;
                    break;
                case 3: //Настройки графики
                    break;
                case 6: //Очистить
                    // Clears the stored trace of the shown channel, chosen by the zero-based
                    // Channel_ID.
                    Singleton<GraphMotionManager>.Instance.Clear(graphicScreenSettings.Channel_ID);
                    break;
                case 7: //Возврат
                    fPanelState = GraphicMainPanelState.DefaultPanel;
                    break;
            }
        }

        private void changeChannelFPanelClicked(int indexButton)
        {
            // Back returns to the state saved when the side panel opened this panel.
            if (indexButton == 7)
            {
                fPanelState = fPanelStateLast;
                return;
            }

            // Clicking the channel that is already shown, or a button without a channel, does
            // nothing. Any other button index n switches to channel number n + 1.
            if (graphicScreenSettings.Channel_ID != indexButton && indexButton < _Server.EnabledChannelsList.Count)
            {
                changeActiveChannelInGraphic(indexButton + 1);
            }
        }

        private void changeAxisIndexClicked(int indexButton)
        {
            // Back returns to the additional-view panel without changing any axis.
            if (indexButton == 7)
            {
                fPanelState = GraphicMainPanelState.ChangeViewAdditional;
                return;
            }

            // In the 3D modes nothing is assigned and the panel stays on SetAxis. A button beyond
            // the channel's axes stores that index, and updateAxesName then shows "-" for it.
            switch (setAxisMode)
            {
                case SettingsAxisMode.Mode2D_HorizontalAxes:
                    plotterSettings.HorizontalAxisIndex = indexButton;
                    fPanelState = GraphicMainPanelState.ChangeViewAdditional;
                    break;
                case SettingsAxisMode.Mode2D_VerticalAxes:
                    plotterSettings.VerticalAxisIndex = indexButton;
                    fPanelState = GraphicMainPanelState.ChangeViewAdditional;
                    break;
            }

            // Names and panels are rebuilt here, and OnFPanelButtonClicked rebuilds the panels
            // again after this returns.
            updateAxesName();
            UpdatePanels();
        }

        private void trajectoryFPanelClicked(int indexButton)
        {
            // Buttons 0 to 3 open sub-panels whose Back button leads here again; Back on this
            // panel returns to the graphic parameters.
            switch (indexButton)
            {
                case 0: //Смена плоскости
                    fPanelState = GraphicMainPanelState.ChangeViewStandart;
                    break;
                case 1: //Масштаб
                    fPanelState = GraphicMainPanelState.Scale;
                    break;
                case 2: //Перемещение
                    fPanelState = GraphicMainPanelState.Moving;
                    break;
                case 3: //Вращение
                    fPanelState = GraphicMainPanelState.Rotate;
                    break;
                case 4: // точечный/контурный
                    // Toggles the contour flag in the screen settings.
                    var v = graphicScreenSettings.Contoured;
                    graphicScreenSettings.Contoured = !v;
                    break;
                case 5: //Экспорт изображения
                    PCNCMessageBox.Show("Экспорт изображения");
                    break;
                case 6: //Очистить
                    // The same clear of the shown channel's trace as on the graphic parameters
                    // panel.
                    Singleton<GraphMotionManager>.Instance.Clear(graphicScreenSettings.Channel_ID);
                    break;
                case 7: //Возврат
                    fPanelState = GraphicMainPanelState.GraphParameters;
                    break;
            }
        }

        private void changeViewStandartFPanelClicked(int indexButton)
        {
            // Each preset sets both indices at once, so the plane is always one of the five pairs
            // that setChangeViewStandartFPanel checks.
            switch (indexButton)
            {
                case 0: //XY
                    plotterSettings.HorizontalAxisIndex = 0;
                    plotterSettings.VerticalAxisIndex = 1;
                    break;
                case 1: //XZ
                    plotterSettings.HorizontalAxisIndex = 0;
                    plotterSettings.VerticalAxisIndex = 2;
                    break;
                case 2: //YZ
                    plotterSettings.HorizontalAxisIndex = 1;
                    plotterSettings.VerticalAxisIndex = 2;
                    break;
                case 3: //ZY
                    plotterSettings.HorizontalAxisIndex = 2;
                    plotterSettings.VerticalAxisIndex = 1;
                    break;
                case 4: //ZX
                    plotterSettings.HorizontalAxisIndex = 2;
                    plotterSettings.VerticalAxisIndex = 0;
                    break;
                case 6: //Ручной выбор осей
                    fPanelState = GraphicMainPanelState.ChangeViewAdditional;
                    break;
                case 7: //Возврат
                    fPanelState = GraphicMainPanelState.Trajectory;
                    break;
            }

            // Runs after every button, navigation included, so names and plot follow the indices
            // at once.
            updateAxesName();
            RefreshGraphic();
            UpdatePanels();
        }

        private void changeViewAdditionalFPanelClicked(int indexButton)
        {
            switch (indexButton)
            {
                case 0: //3D режим
                    var v = graphicScreenSettings.View3D;
                    graphicScreenSettings.View3D = !v;

                    break;
                case 1: // ось 1
                    fPanelState = GraphicMainPanelState.SetAxis;
                    // In 2D, axis 1 means the horizontal index.
                    if (graphicScreenSettings.View3D)
                        setAxisMode = SettingsAxisMode.Mode3D_1;
                    else
                        setAxisMode = SettingsAxisMode.Mode2D_HorizontalAxes;

                    break;
                case 2: // ось 2
                    fPanelState = GraphicMainPanelState.SetAxis;
                    // In 2D, axis 2 means the vertical index.
                    if (graphicScreenSettings.View3D)
                        setAxisMode = SettingsAxisMode.Mode3D_2;
                    else
                        setAxisMode = SettingsAxisMode.Mode2D_VerticalAxes;
                    break;
                case 3:
                    fPanelState = GraphicMainPanelState.SetAxis;
                    // In 2D, button 3 still enters SetAxis but leaves setAxisMode as it was, so
                    // the previous horizontal or vertical choice applies.
                    if (graphicScreenSettings.View3D)
                        setAxisMode = SettingsAxisMode.Mode3D_3;
                    break;
                case 7: //Возврат
                    fPanelState = GraphicMainPanelState.ChangeViewStandart;
                    break;
            }
        }

        private void scallingFPanelClicked(int indexButton)
        {
            // Read once per click; if no graphic control is active, the zoom calls are skipped,
            // but toggling auto-scaling and Back still work.
            var ctrl = this.MainGraphicMotionControl;

            switch (indexButton)
            {
                case 0: //Автомасштаб
                    // Only the flag flips; setScaleFPanel then enables or disables the manual
                    // buttons from it.
                    graphicScreenSettings.AutoScalling = !graphicScreenSettings.AutoScalling;
                    break;
                case 1: //Увеличить
                    ctrl?.GraphPlotter.Increase();
                    break;
                case 2: //Уменьшить
                    ctrl?.GraphPlotter.Decrease();
                    break;
                case 3: //25
                    ctrl?.GraphPlotter.SetScale(25);
                    break;
                case 4: //50
                    ctrl?.GraphPlotter.SetScale(50);
                    break;
                case 5: //100
                    ctrl?.GraphPlotter.SetScale(100);
                    break;
                case 6: //300
                    ctrl?.GraphPlotter.SetScale(300);
                    break;
                case 7: //Возврат
                    fPanelState = GraphicMainPanelState.Trajectory;
                    break;
            }
        }

        private void movingFPanelClicked(int indexButton)
        {
            var ctrl = this.MainGraphicMotionControl;

            // Each direction moves the plot one step through the plotter; the step-size buttons
            // only show a message box with their own caption.
            switch (indexButton)
            {
                case 0: //Вверх
                    ctrl?.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Up);
                    break;
                case 1: //Вниз
                    ctrl?.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Down);
                    break;
                case 2: //Влево
                    ctrl?.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Left);
                    break;
                case 3: //Вправо
                    ctrl?.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Right);
                    break;
                case 4: //Стандартный шаг
                    PCNCMessageBox.Show("Стандартный шаг");
                    break;
                case 5: //Шаг больше
                    PCNCMessageBox.Show("Шаг больше");
                    break;
                case 6: //Шаг меньше
                    PCNCMessageBox.Show("Шаг меньше");
                    break;
                case 7: //Возврат
                    fPanelState = GraphicMainPanelState.Trajectory;
                    break;
            }
        }

        private void rotateFPanelClicked(int indexButton)
        {
            // Every direction and step button only shows a message box with its own caption; only
            // Back changes state.
            switch (indexButton)
            {
                case 0: //Вверх
                    PCNCMessageBox.Show("Вверх");
                    break;
                case 1: //Вниз
                    PCNCMessageBox.Show("Вниз");
                    break;
                case 2: //Влево
                    PCNCMessageBox.Show("Влево");
                    break;
                case 3: //Вправо
                    PCNCMessageBox.Show("Вправо");
                    break;
                case 4: //Стандартный шаг
                    PCNCMessageBox.Show("Стандартный шаг");
                    break;
                case 5: //Шаг больше
                    PCNCMessageBox.Show("Шаг больше");
                    break;
                case 6: //Шаг меньше
                    PCNCMessageBox.Show("Шаг меньше");
                    break;
                case 7: //Возврат
                    fPanelState = GraphicMainPanelState.Trajectory;
                    break;
            }
        }

        /// <summary>
        /// Disposes the components container only when disposing is true, then lets the base class
        /// dispose itself.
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
        /// Creates the components container that Dispose frees and turns automatic form scaling
        /// off.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }
    }

}
