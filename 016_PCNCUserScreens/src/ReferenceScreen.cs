/*
 * Shows the active channel's axes and runs referencing actions from the soft-key panels.
 * InitControl subscribes to screen-manager events, and UpdateActiveChannel moves the channel and
 * axis subscriptions to whichever channel is active. Each state, mode or axis-motion change ends
 * in UpdatePanels, which enables buttons only in Jog mode. F-panel buttons set a shift for one
 * axis, and S-panel buttons either zero the non-spindle axes at their current position, open a
 * reference screen, or start spindle referencing on a background task. Spindle referencing is
 * guarded by a static flag shared by all instances and temporarily switches the Sercos3 drive
 * regulator. DestroyControl must remove the same subscriptions that InitControl and
 * UpdateActiveChannel add.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace PCNCUserScreens
{
    /// <summary>
    /// Класс "Экран реферирования"
    /// </summary>
    public partial class ReferenceScreen : BaseMainScreen
    {
        #region Поля и свойства
        /// <summary>
        /// Результат выполнения операции реферирования шпинделя
        /// </summary>
        internal class RefS3SpindelResult
        {
            /// <summary>
            /// Starts as GenericError and is set to NoError only after the reference command
            /// succeeds and the regulator has been restored.
            /// </summary>
            public ErrorCodes result { get; set; }
            public string errorText { get; set; }
            /// <summary>
            /// Set when the Sercos3 spindle's regulator was already RefZeroVel before the
            /// operation; the continuation then offers to call CorrectDriveRegType.
            /// </summary>
            public bool regWrong { get; set; }
            /// <summary>
            /// Stays -1 unless a Sercos3 spindle is reached; CorrectDriveRegType rejects negative
            /// values.
            /// </summary>
            public int driveIndex { get; set; }
        }

        /// <summary>Флаг того, что в данный момент операция реферирования шпинделя уже выполняется</summary>
        private static volatile bool RefSpindelExecuted;

        /// <summary>Объект синхронизации для проверки и установки флага RefSpindelExecuted</summary>
        private static readonly object RefSpindelLock = new object();
        #endregion Поля


        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public ReferenceScreen()
        {
            // Creates channelAxisControl1 before HelpText is set and before any InitControl call
            // uses the control.
            InitializeComponent();
            HelpText = "Режим привязки осей";
        }

        /// <summary>
        /// Инициализация экрана
        /// </summary>
        /// <param name="server">Ссылка на сервер</param>
        /// <param name="activate">Флаг активации экрана</param>
        /// <returns>0 - в случае успешной инициализации, != 0 - код ошибки</returns>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);

            // The child list is cleared before the control is added, so repeated InitControl calls
            // keep a single entry.
            channelAxisControl1.InitControl(server, activate);
            _ChildControls.Clear();
            _ChildControls.Add(channelAxisControl1);

            // These three subscriptions are removed in DestroyControl; without that, a hidden
            // screen would keep refreshing panels.
            _ScreenManager.ActiveChannelChanged += _ScreenManager_ActiveChannelChanged;
            _ScreenManager.ChangeActiveChannelMode += _ScreenManager_ChangeActiveChannelMode;
            _ScreenManager.ChangeActiveChannelState += _ScreenManager_ChangeActiveChannelState;

            // Binds the axis control to the current channel, which also refreshes the panels.
            UpdateActiveChannel();

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Изменено состояние активного канала
        /// </summary>
        private void _ScreenManager_ChangeActiveChannelState(object sender, ChangeChanStateEventArgs args)
        {
            // Unlike the per-channel handlers, this refresh does not check Active.
            UpdatePanels();
        }

        /// <summary>
        /// Изменен режим активного канала
        /// </summary>
        private void _ScreenManager_ChangeActiveChannelMode(object sender, ChangeChanModeEventArgs args)
        {
            UpdatePanels();
        }

        /// <summary>
        /// Активный канал изменился
        /// </summary>
        private void _ScreenManager_ActiveChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            UpdateActiveChannel();
        }

        /// <summary>
        /// Закрытие станицу панели NC.
        /// Вызывается перед реальным закрытием экрана или его скрытием
        /// </summary>
        public override void DestroyControl()
        {
            // The channel and axis handlers are detached from channelAxisControl1.ActiveChannel,
            // which is the channel UpdateActiveChannel subscribed to last.
            base.DestroyControl();

            _ScreenManager.ActiveChannelChanged -= _ScreenManager_ActiveChannelChanged;
            _ScreenManager.ChangeActiveChannelMode -= _ScreenManager_ChangeActiveChannelMode;
            _ScreenManager.ChangeActiveChannelState -= _ScreenManager_ChangeActiveChannelState;
            if (channelAxisControl1.ActiveChannel != null)
            {
                channelAxisControl1.ActiveChannel.ChanStateChanged -= ActiveChannel_ChanStateChanged;
            }

            if (channelAxisControl1.ActiveChannel != null)
            {
                channelAxisControl1.ActiveChannel.AxesListWithoutSpindles.ForEach(axis =>
                    axis.ChangeAxisMotionState -= OnChangeAxisMotionState);
            }
        }

        /// <summary>
        /// Состояние оси изменилось
        /// </summary>
        private void OnChangeAxisMotionState(object sender, ChangeAxisMotionStateEventArgs args)
        {
            // Axis motion events arrive even while the screen is inactive, so panels are redrawn
            // only when it is shown.
            if (Active)
            {
                UpdatePanels();
            }
        }

        /// <summary>
        /// Обновление информации об активном канале
        /// </summary>
        private void UpdateActiveChannel()
        {
            // An unchanged channel returns early, so the same handlers are never attached twice to
            // one channel.
            if (channelAxisControl1.ActiveChannel == _ScreenManager.ActiveChannel)
            {
                return;
            }

            // The old channel's state and axis handlers are detached before switching, so events
            // from the previous channel stop reaching this screen.
            if (channelAxisControl1.ActiveChannel != null)
            {
                channelAxisControl1.ActiveChannel.ChanStateChanged -= ActiveChannel_ChanStateChanged;
            }

            if (channelAxisControl1.ActiveChannel != null)
            {
                channelAxisControl1.ActiveChannel.AxesListWithoutSpindles.ForEach(axis =>
                    axis.ChangeAxisMotionState -= OnChangeAxisMotionState);
            }

            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            channelAxisControl1.ActiveChannel.ChanStateChanged += ActiveChannel_ChanStateChanged;

            // Only non-spindle axes are watched, matching the axes that DestroyControl
            // unsubscribes.
            _ScreenManager.ActiveChannel.AxesListWithoutSpindles.ForEach(axis =>
                axis.ChangeAxisMotionState += OnChangeAxisMotionState);

            UpdatePanels();
        }

        /// <summary>
        /// Состояние канала изменилось
        /// </summary>
        private void ActiveChannel_ChanStateChanged(object sender, ChangeChanStateEventArgs args)
        {
            if (Active)
            {
                UpdatePanels();
            }
        }

        /// <summary>
        /// Установка флага активности экрана
        /// </summary>
        /// <param name="value">Флаг активности экрана</param>
        protected override void SetActive(bool value)
        {
            base.SetActive(value);

            // Only an already bound control is re-pointed here; the first binding and all event
            // subscriptions come from UpdateActiveChannel.
            if (channelAxisControl1.ActiveChannel != null)
            {
                channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            }
        }

        /// <summary>
        /// Обновление панелей F, M, S
        /// </summary>
        /// <param name="fPanel">Панель F. Если null, обновлять панель не требуется</param>
        /// <param name="mPanel">Панель M. Если null, обновлять панель не требуется</param>
        /// <param name="sPanel">Панель S. Если null, обновлять панель не требуется</param>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // Обновление панели S
            sPanel.Buttons[0].ButtonText = "Ref Screen";
            // S buttons 0, 6 and 7 get fixed captions; in Jog mode 0 and 6 are enabled, and 7
            // stays disabled in both branches.
            sPanel.Buttons[6].ButtonText = "Ref Spindle";
            sPanel.Buttons[7].ButtonText = "0 в тек. позиции";
            if (_ScreenManager.ActiveChannel.Mode != ChannelModes.Jog)
            {
                sPanel.Buttons[0].ButtonEnabled = false;
                sPanel.Buttons[6].ButtonEnabled = false;
                sPanel.Buttons[7].ButtonEnabled = false;
            }
            else
            {
                sPanel.Buttons[0].ButtonEnabled = true;
                sPanel.Buttons[6].ButtonEnabled = true;
                sPanel.Buttons[7].ButtonEnabled = false;
            }

            // Обновление панели F
            ButtonHelpers.FillAxesButtons(fPanel);
            // Outside Jog mode, the axis buttons filled by FillAxesButtons are disabled one per
            // non-spindle axis.
            if (_ScreenManager.ActiveChannel.Mode != ChannelModes.Jog)
            {
                var axes = Singleton<ScreenManager>.Instance.ActiveChannel.AxesListWithoutSpindles;
                var index = 0;
                foreach (var axis in axes)
                {
                    // The last F button is never touched; with 8 buttons and 10 axes, only indices
                    // 0–6 are disabled.
                    if (index == fPanel.Buttons.Length - 1)
                    {
                        break;
                    }
                    fPanel.Buttons[index].ButtonEnabled = false;
                    ++index;
                }
            }
        }

        /// <summary>
        /// Нажатие кнопки на панели F
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            // The last F button opens no dialog; only the panels are refreshed.
            if (button.Index < button.ParentPanel.Buttons.Length - 1)
            {
                var ref_screen = new PCNCUserScreens.Reference.ReferenceValueScreen();
                // The button's Tag is cast to int and used both as the index into the
                // machine-parameter axes and as the axis index passed to SetShift.
                ref_screen.Unit = TextUtilites.GetUnitText(_Server.MachParams.DataHolder.Axes[(int)button.Tag].AxUnitType);
                if (ref_screen.ShowDialog() == DialogResult.OK)
                {
                    SetShift(ref_screen.ShiftValue, (int)button.Tag);
                }
            }

            UpdatePanels();
        }

        /// <summary>
        /// Нажатие кнопки на панели S
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            // Rebinds the axis control to the manager's active channel before acting, without
            // changing subscriptions.
            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;

            if (button.Index == 7) // 0 в тек. позиции
            {
                // Each non-spindle axis gets its current position as its reference position,
                // making that position read as zero.
                var axes = _ScreenManager.ActiveChannel.AxesListWithoutSpindles;
                axes.ForEach(axis =>
                    _Server.NcFunctions.SetRefAxPos(axis.Index, axis.Position));
            }
            else if (button.Index == 6) // Referencing spindel 
            {
                // The request is ignored silently unless the channel is Ready.
                if (_ScreenManager.ActiveChannel.State == ChannelStates.Ready)
                {
                    // The task is created cold so that the continuation is attached before Start
                    // runs it.
                    Task<RefS3SpindelResult> task = new Task<RefS3SpindelResult>(() =>
                    {
                        return AutoRefChannelS3Spindel();
                    });

                    task.ContinueWith(result =>
                    {
                        // Result is the record built by AutoRefChannelS3Spindel; its errorText is
                        // shown on failure, and a fixed text is shown on success.
                        var res = result.Result;
                        if (res.result != ErrorCodes.NoError)
                        {
                            PCNCMessageBox.Show(res.errorText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            PCNCMessageBox.Show("Операция реферирования выполнена успешно", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }

                        // The regulator warning is checked after the success or failure message,
                        // so it can follow either one.
                        if (res.regWrong)
                        {
                            if (PCNCMessageBox.Show(
                                    "Установлен неправильный тип регулятора привода шпинделя.\nДвижение невозоможно.\nСкорректировать машинные параметры?",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                            {
                                if (CorrectDriveRegType(res.driveIndex))
                                {
                                    PCNCMessageBox.Show("Параметры регулятора успешно скорректированы", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                                else
                                {
                                    PCNCMessageBox.Show("Не удалось скорректировать параметры регулятора", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    });
                    // Starts AutoRefChannelS3Spindel on a pool thread, so its three-second wait
                    // does not block the screen.
                    task.Start();
                }
            }
            else if (button.Index == 0) // Ref Screen
            {
                BaseUserScreen refScreen = new PCNCUserScreens.Reference.RefScreen();
                refScreen.Show();
            }
        }

        /// <summary>
        /// Корректировка типа регулятора
        /// </summary>
        /// <param name="driveIndex">Индекс привода</param>
        /// <returns>True - в случае успешной корректировки, false - в случае ошибки</returns>
        private bool CorrectDriveRegType(int driveIndex)
        {
            // A negative index means referencing never reached a Sercos3 spindle, so nothing is
            // written.
            if (driveIndex < 0)
            {
                return false;
            }

            // Reads the drive's current regulator, changes only its type to OuterPosVelSimple, and
            // writes the record back; any failed read or write returns false.
            var reg = new BaseDrvRegulator();
            if (DrvCommandUtilites.GetRegulator(_Server.NcFunctions, (ushort)driveIndex, ref reg) != ErrorCodes.NoError)
            {
                return false;
            }

            reg.type = DriveRegulatorTypes.OuterPosVelSimple;
            if (DrvCommandUtilites.SetRegulator(_Server.NcFunctions, (ushort)driveIndex, ref reg) != ErrorCodes.NoError)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Алгоритм всех действий перед отправкой команды реферирования боевого шпинделя
        /// </summary>
        /// <returns>Результат выполнения операции реферирования</returns>
        private RefS3SpindelResult AutoRefChannelS3Spindel()
        {
            // These defaults are what the caller gets when no axis is a spindle with a Sercos3
            // drive: GenericError with a spindle-not-found text.
            var result = new RefS3SpindelResult() { result = ErrorCodes.GenericError, errorText = "Шпиндель не найден", 
                regWrong = false, driveIndex = -1 };

            // Checking and setting the flag under one lock lets only one task proceed; a second
            // press while the first runs gets the already-running error.
            lock (RefSpindelLock)
            {
                if (RefSpindelExecuted)
                {
                    result.errorText = "Операция реферирования уже запущена";
                    return result;
                }

                RefSpindelExecuted = true;
            }

            // Spindles whose drive is not Sercos3 are skipped, and the loop keeps searching; only
            // the first Sercos3 spindle is referenced.
            foreach (AbstractAxis axis in _ScreenManager.ActiveChannel.AxesList)
            {
                if (axis.IsSpindle)
                {
                    // A spindle that is not stopped ends the operation; the flag must be cleared
                    // on this path and on each early return before the try block.
                    if (axis.MotionState != CommonAxisMotionState.Stopped)
                    {
                        result.errorText = "Шпиндель не остановлен. Остановите шпиндель";
                        RefSpindelExecuted = false;
                        return result;
                    }

                    // Drive data is reset and given the spindle's drive index before it is read
                    // over the SERCOS driver, which supplies the drive type and address.
                    var drvData = new NcDriverDrvStdData();
                    drvData.Reset();
                    drvData.DriveIndex = (ushort)axis.DriveIndex;
                    if (_Server.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref drvData) != ErrorCodes.NoError)
                    {
                        result.errorText = "Не удалось получить данные привода";
                        RefSpindelExecuted = false;
                        return result;
                    }

                    if (drvData.DriveType == InterruptHandlerType.Sercos3)
                    {
                        result.driveIndex = axis.DriveIndex;
                        var reg = new BaseDrvRegulator();
                        if (DrvCommandUtilites.GetRegulator(_Server.NcFunctions, drvData.DriveIndex, ref reg) != ErrorCodes.NoError)
                        {
                            result.errorText = "Не удалось получить данные регулятора";
                            RefSpindelExecuted = false;
                            return result;
                        }

                        // The original regulator type is kept so the finally block can restore it
                        // on every path out of the try.
                        var old_driveType = reg.type;
                        if (old_driveType == DriveRegulatorTypes.RefZeroVel)
                        {
                            result.regWrong = true;
                        }

                        // The regulator is switched to RefZeroVel only for the duration of the
                        // command; early returns inside the try still run the restore and clear
                        // the flag.
                        try
                        {
                            reg.type = DriveRegulatorTypes.RefZeroVel;
                            if (DrvCommandUtilites.SetRegulator(_Server.NcFunctions, drvData.DriveIndex, ref reg) != ErrorCodes.NoError)
                            {
                                result.errorText = "Не удалось записать данные регулятора";
                                return result;
                            }

                            // Builds the identifier of an S-type parameter and sends it to the
                            // drive's address as an AUTO command.
                            uint eidn = _Server.Sercans_GetEIDN3(SERCOS_PARAM_TYPE.S, 0, 148, 0, 0);
                            if (_Server.Sercans_Hmi_SendCommand3(eidn, drvData.DriveAddress, SERCANS_COMMAND_TYPE.AUTO) != ErrorCodes.NoError)
                            {
                                result.errorText = "Ошибка выполнения команды реферирования";
                                return result;
                            }

                            // Waits a fixed three seconds on the task thread before reporting
                            // success and restoring the regulator.
                            System.Threading.Thread.Sleep(3000);
                            result.errorText = "Команда реферирования выполнена успешно";
                            result.result = ErrorCodes.NoError;
                        }
                        finally
                        {
                            // A failed restore overrides an earlier success: the result becomes
                            // GenericError with the write-failure text.
                            reg.type = old_driveType;
                            if (DrvCommandUtilites.SetRegulator(_Server.NcFunctions, drvData.DriveIndex, ref reg) != ErrorCodes.NoError)
                            {
                                result.errorText = "Не удалось записать данные регулятора";
                                result.result = ErrorCodes.GenericError;
                            }
                            RefSpindelExecuted = false;
                        }
                        
                        return result;
                    }
                }
            }

            // Reached when no Sercos3 spindle was found, so the flag is cleared and the
            // spindle-not-found defaults are returned.
            RefSpindelExecuted = false;
            return result;
        }

        /// <summary>
        /// Задание машинного сдвига в канале через функцию ПЧПУ
        /// </summary>
        /// <param name="new_value">Новое значение сдвига</param>
        /// <param name="axisIndex">Индекс оси</param>
        private void SetShift (double new_value, int axisIndex)
        {
            // The value is written as the axis reference position through the NC functions.
            _Server.NcFunctions.SetRefAxPos(axisIndex, new_value);
        }
        #endregion Методы
    }
}
