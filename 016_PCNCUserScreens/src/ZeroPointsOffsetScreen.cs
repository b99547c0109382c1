/*
 * Runs the user screen for the program zero offset table: it hosts a ZeroPointsOffsetControl and
 * maps F-panel buttons to apply, load, save, "all axes", set-from-current-position and paging, and
 * S-panel buttons to a page jump and to keys forwarded into the control. Button labels and enabled
 * states are rebuilt in UpdatePanels, which runs when the control's modified flag changes and when
 * the bound channel's state changes. Every path that leaves the current page or the screen asks
 * first what to do with unsent edits. The flag bSuppressOnShowEvent is raised around every modal
 * dialog, so OnShowUserScreen does not rebind the channel while a dialog is up.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using PcNcTerminalCommon;
using DravoTra;
using EvvaVo;

namespace PCNCUserScreens
{
    /// <summary>
    /// Класс, описывающий пользовательский экран таблицы смещений нуля программы
    /// </summary>
    public partial class ZeroPointsOffsetScreen : BaseMainScreen
    {
        /// <summary>
        /// True while a modal dialog opened by this screen is showing; OnShowUserScreen returns at
        /// once while it is set. The message and number dialog helpers save and restore the old
        /// value, so a message box shown inside the load or save case leaves it true until that
        /// case clears it.
        /// </summary>
        private bool bSuppressOnShowEvent;
        /// <summary>
        /// Channel whose ChanStateChanged event this screen is subscribed to; kept so the handler
        /// can be detached before a different channel is bound.
        /// </summary>
        private AbstractChannel _activeChannel;

        public ZeroPointsOffsetScreen()
        {
            InitializeComponent();
            // This class sets the last F-panel button's text itself and handles a click on it as
            // exit in OnFPanelButtonClicked.
            StandartLastButton = false;
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // The value returned is the base class result only.
            ErrorCodes result = base.InitControl(server, activate);

            zeroPointsOffsetControl1.InitControl(server, activate);

            _ChildControls.Add(zeroPointsOffsetControl1);
            _ChildControls.Add(baseControlPanel1);

            // Each change of the control's modified flag redraws the panels, which adds or removes
            // the trailing asterisk on the affected labels.
            zeroPointsOffsetControl1.ModifiedChanged += new EventHandler(zeroPointsOffsetControl1_ModifiedChanged);

            return result;
        }

        void zeroPointsOffsetControl1_ModifiedChanged(object sender, EventArgs e)
        {
            UpdatePanels();
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // No active channel counts as Error, so the channel is not ready. Apply, load, save
            // and set-from-position are enabled only in Ready or ReadyForStart.
            ChannelStates state = (_ScreenManager.ActiveChannel != null) ? _ScreenManager.ActiveChannel.State : ChannelStates.Error;
            bool bChannelIsReady = ((state == ChannelStates.Ready) ||
                (state == ChannelStates.ReadyForStart));

            // The base runs first; the texts and states set below overwrite whatever it put on
            // these buttons.
            base.UpdatePanels(fPanel, mPanel, sPanel);

            fPanel.Buttons[0].ButtonText = zeroPointsOffsetControl1.IsModified ? "Применить*" : "Применить";
            fPanel.Buttons[0].ButtonEnabled = bChannelIsReady;
            fPanel.Buttons[1].ButtonText = "Загрузить...";
            fPanel.Buttons[1].ButtonEnabled = bChannelIsReady;
            fPanel.Buttons[2].ButtonText = "Сохранить...";
            fPanel.Buttons[2].ButtonEnabled = bChannelIsReady;
            fPanel.Buttons[3].ButtonText = "Все оси";
            // The "all axes" toggle is never disabled by channel state; its checked state mirrors
            // SelectAllAxes.
            fPanel.Buttons[3].Checked = zeroPointsOffsetControl1.SelectAllAxes;
            fPanel.Buttons[4].ButtonText = "Установить\nиз текущей позиции";
            fPanel.Buttons[4].ButtonEnabled = bChannelIsReady;
            fPanel.Buttons[5].ButtonText = zeroPointsOffsetControl1.IsModified ? "Предыдущая\nстраница*" : "Предыдущая\nстраница";
            // Pages are indexed 0 to 31, 32 in all, matching the 1 to 32 range of
            // ShowNumberDialog. Previous is disabled on page 0 and next on page 31, and the paging
            // cases rely on this to keep PageIndex in range.
            fPanel.Buttons[5].ButtonEnabled = (zeroPointsOffsetControl1.PageIndex > 0);
            fPanel.Buttons[6].ButtonText = zeroPointsOffsetControl1.IsModified ? "Следующая\nстраница*" : "Следующая\nстраница";
            fPanel.Buttons[6].ButtonEnabled = (zeroPointsOffsetControl1.PageIndex < 31);

            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = zeroPointsOffsetControl1.IsModified ? "Возврат*" : "Возврат";

            // These standard S-keys are the ones that ButtonHelpers.OnStandartSButtonClicked can
            // turn into key strings for the control in OnSPanelButtonClicked.
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageDown, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
            // S-panel button 7 is the page jump handled in OnSPanelButtonClicked.
            sPanel.Buttons[7].ButtonText = zeroPointsOffsetControl1.IsModified ? "Переход\nк странице...*" : "Переход\nк странице...";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            ChannelStates state = (_ScreenManager.ActiveChannel != null) ? _ScreenManager.ActiveChannel.State : ChannelStates.Error;
            // Readiness is computed again here because the paging and exit prompts depend on it.
            bool bChannelIsReady = ((state == ChannelStates.Ready) ||
                (state == ChannelStates.ReadyForStart));

            switch (button.Index)
            {
                case 0:
                    // ApplyTable is called before SendToKernel, as in every apply and save path in
                    // this class. A send result other than NoError only shows a message.
                    zeroPointsOffsetControl1.ApplyTable();
                    if (zeroPointsOffsetControl1.ZeroShiftData.SendToKernel() != ErrorCodes.NoError)
                    {
                        ShowMessageBox("Ошибка при отправке таблицы в станок");
                    }
                    break;
                case 1:
                    // Keeps OnShowUserScreen from rebinding the channel while the file dialog is
                    // open. It is cleared after the dialog whatever the outcome.
                    bSuppressOnShowEvent = true;
                    OpenFileDialog ofd = new OpenFileDialog();
                    ofd.Filter = "Файлы таблиц смещений (*.zshft_xml)|*.zshft_xml|Файлы таблиц смещений (*.zshft_bin)|*.zshft_bin";
                    if (ofd.ShowDialog() == DialogResult.OK)
                    {
                        // FilterIndex is 1-based: 1 selects *.zshft_xml and 2 selects *.zshft_bin.
                        // Binary files go through ZeroShiftData.Load. XML files go through
                        // PcNcSaveLoad.LoadXml followed by SetTable.
                        if (ofd.FilterIndex == 2)
                        {
                            if (zeroPointsOffsetControl1.ZeroShiftData.Load(ofd.FileName))
                            {
                                zeroPointsOffsetControl1.UpdateTable();
                            }
                            else
                            {
                                PCNCMessageBox.Show("Ошибка при загрузке таблицы");
                            }
                        }
                        else
                        {
                            // The XML loader fills this table object, which is then handed back
                            // through SetTable before the grid is refreshed. A failed load shows
                            // an error and skips both steps.
                            ZeroShiftTable_t table = zeroPointsOffsetControl1.ZeroShiftData.ZeroShiftTable;
                            if (PcNcSaveLoad.LoadXml(table, ofd.FileName))
                            {
                                zeroPointsOffsetControl1.ZeroShiftData.SetTable(table);
                                zeroPointsOffsetControl1.UpdateTable();
                            }
                            else
                            {
                                PCNCMessageBox.Show("Ошибка при загрузке таблицы инструментов");
                            }
                        }
                    }
                    bSuppressOnShowEvent = false;
                    break;
                case 2:
                    bSuppressOnShowEvent = true;
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "Файлы таблиц смещений (*.zshft_xml)|*.zshft_xml|Файлы таблиц смещений (*.zshft_bin)|*.zshft_bin";
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        if (sfd.FilterIndex == 2)
                        {
                            // ApplyTable runs before writing, so the file gets the table after the
                            // control's pending edits are applied.
                            zeroPointsOffsetControl1.ApplyTable();
                            if (!zeroPointsOffsetControl1.ZeroShiftData.SaveAs(sfd.FileName))
                            {
                                PCNCMessageBox.Show("Не удалось сохранить таблицу в файл");
                            }
                        }
                        else
                        {
                            zeroPointsOffsetControl1.ApplyTable();
                            if (!PcNcSaveLoad.SaveXml(zeroPointsOffsetControl1.ZeroShiftData.ZeroShiftTable, sfd.FileName, true))
                            {
                                PCNCMessageBox.Show("Не удалось сохранить таблицу в файл");
                            }
                        }
                    }
                    bSuppressOnShowEvent = false;
                    break;
                case 3:
                    // Flips the selection mode; UpdatePanels then refreshes the checked state of
                    // button 3.
                    zeroPointsOffsetControl1.SelectAllAxes = !zeroPointsOffsetControl1.SelectAllAxes;
                    UpdatePanels();
                    break;
                case 4:
                    // If the TWIST row of the G-vector holds function 601, the note says the
                    // position includes the kinematic transformation. A null row or any other
                    // function gives the "transformation off" note. Cancel in either prompt leaves
                    // the case without changing values.
                    AbstractChannelGMTDVectorData data = _ScreenManager.ActiveChannel.GVector.GetAt((int)GVectorRowIndexes.TWIST);
                    if (data != null && data.FuncNum == 601)
                    {
                        if (ShowMessageBox("Примечание: Кинематическая трансформация включена. " +
                        "\nБудет применена позиция в СКС с учетом трансформации",
                        MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        {
                            break;
                        }
                    }
                    // in other cases relative position will be taken without any transformation
                    else if (ShowMessageBox("Примечание: Кинематическая трансформация выключена. " +
                        "\nБудет применена позиция в СКС без учета трансформации\n",
                        MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        break;
                    }
                    // The tool-length prompt is considered only when tool_index is below 256. A
                    // missing TLC row or function 49 in it triggers the "length correction off"
                    // note, and Cancel aborts.
                    if (_ScreenManager.ActiveChannel.IpoParams.tool_index < 256u)
                    {
                        AbstractChannelGMTDVectorData tlcFunc = _ScreenManager.ActiveChannel.GVector.GetAt((int)GVectorRowIndexes.TLC);
                        if ((tlcFunc == null || tlcFunc.FuncNum == 49) && ShowMessageBox("Примечание: коррекция на длину выключена.\nБудет применена позиция без учета размеров инструмента", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        {
                            break;
                        }
                    }
                    // Reached only when no prompt above was cancelled.
                    zeroPointsOffsetControl1.SetValuesFromAxes();
                    break;
                case 5:
                    // With unsent edits: if the channel is not ready, No stays on the page and Yes
                    // moves on without sending. If it is ready, Yes applies and sends, while No
                    // moves on and discards. Example: page 3, edits pending, channel ready, answer
                    // No gives IsModified false, PageIndex 2, nothing sent.
                    if (zeroPointsOffsetControl1.IsModified)
                    {
                        if (!bChannelIsReady)
                        {
                            if (ShowMessageBox("Изменения можно применять только при канале в состоянии готовности.\nПерейти без сохранения изменений?",
                                MessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (ShowMessageBox("Применить внесённые изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                zeroPointsOffsetControl1.ApplyTable();
                                if (zeroPointsOffsetControl1.ZeroShiftData.SendToKernel() != ErrorCodes.NoError)
                                {
                                    ShowMessageBox("Ошибка при отправке таблицы в станок");
                                }
                            }
                        }
                        zeroPointsOffsetControl1.IsModified = false;
                    }
                    // Stays in range because button 5 is disabled when PageIndex is 0.
                    zeroPointsOffsetControl1.PageIndex--;
                    break;
                case 6:
                    // Same prompt flow as case 5, but moves one page forward; button 6 is disabled
                    // on page 31.
                    if (zeroPointsOffsetControl1.IsModified)
                    {
                        if (!bChannelIsReady)
                        {
                            if (ShowMessageBox("Изменения можно применять только при канале в состоянии готовности.\nПерейти без сохранения изменений?",
                                MessageBoxButtons.YesNo) == DialogResult.No)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (ShowMessageBox("Применить внесённые изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                zeroPointsOffsetControl1.ApplyTable();
                                if (zeroPointsOffsetControl1.ZeroShiftData.SendToKernel() != ErrorCodes.NoError)
                                {
                                    ShowMessageBox("Ошибка при отправке таблицы в станок");
                                }
                            }
                        }
                        zeroPointsOffsetControl1.IsModified = false;
                    }
                    zeroPointsOffsetControl1.PageIndex++;
                    break;
            }
            // Checked after the switch for whichever panel raised the click. Not ready plus No
            // keeps the screen open; every other answer closes it, after applying and sending if
            // the user chose Yes.
            if (button.Index == button.ParentPanel.Buttons.Length - 1)
            {
                if (zeroPointsOffsetControl1.IsModified)
                {
                    if (!bChannelIsReady)
                    {
                        if (ShowMessageBox("Изменения можно применять только при канале в состоянии готовности.\nВыйти без сохранения изменений?",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (ShowMessageBox("Применить внесённые изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            zeroPointsOffsetControl1.ApplyTable();
                            if (zeroPointsOffsetControl1.ZeroShiftData.SendToKernel() != ErrorCodes.NoError)
                            {
                                ShowMessageBox("Ошибка при отправке таблицы в станок");
                            }
                        }
                    }
                }
                Close();
            }
        }

        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            string key;
            // Pending edits are settled before the number dialog opens. If the number dialog is
            // then cancelled, the edits have already been sent or dropped and IsModified is false.
            if (button.Index == 7)
            {
                if (zeroPointsOffsetControl1.IsModified)
                {
                    ChannelStates state = (_ScreenManager.ActiveChannel != null) ? _ScreenManager.ActiveChannel.State : ChannelStates.Error;
                    bool bChannelIsReady = ((state == ChannelStates.Ready) ||
                        (state == ChannelStates.ReadyForStart));
                    if (!bChannelIsReady)
                    {
                        if (ShowMessageBox("Изменения можно применять только при канале в состоянии готовности.\nПерейти без сохранения изменений?",
                            MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (ShowMessageBox("Применить внесённые изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            zeroPointsOffsetControl1.ApplyTable();
                            if (zeroPointsOffsetControl1.ZeroShiftData.SendToKernel() != ErrorCodes.NoError)
                            {
                                ShowMessageBox("Ошибка при отправке таблицы в станок");
                            }
                        }
                    }
                    zeroPointsOffsetControl1.IsModified = false;
                }
                int pageNumber = 0;
                // The dialog returns a 1-based page, while PageIndex is 0-based. Entering 5 sets
                // PageIndex 4, and nothing is assigned if that page is already shown.
                if (ShowNumberDialog(ref pageNumber) == DialogResult.OK &&
                    (zeroPointsOffsetControl1.PageIndex != pageNumber - 1))
                {
                    zeroPointsOffsetControl1.PageIndex = pageNumber - 1;
                }
            }
            else if (ButtonHelpers.OnStandartSButtonClicked(button, out key))
            {
                // Any other standard S-key is forwarded to the control as its key string. The
                // panels are refreshed afterwards because the key may change the page or the
                // modified state.
                zeroPointsOffsetControl1.SendKeysToControl(key);
                UpdatePanels();
            }
        }

        public DialogResult ShowMessageBox(string message, MessageBoxButtons btns)
        {
            // Saving and restoring the old flag, instead of clearing it, keeps suppression on when
            // the message box opens inside a block that has already raised it.
            bool wasSuppressed = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            DialogResult result = PCNCMessageBox.Show(message, btns);
            bSuppressOnShowEvent = wasSuppressed;
            return result;
        }

        public DialogResult ShowMessageBox(string message)
        {
            bool wasSuppressed = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            DialogResult result = PCNCMessageBox.Show(message);
            bSuppressOnShowEvent = wasSuppressed;
            return result;
        }

        public DialogResult ShowNumberDialog(ref int value)
        {
            bool wasSuppressed = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            // Limits input to 1 to 32, the same page count that UpdatePanels assumes.
            NumericValueScreen screen = new NumericValueScreen("Введите номер (1-" + 32.ToString() + "):",
                true, 1, 32, true, true);
            DialogResult result = screen.ShowDialog();
            // The value is read whether or not the dialog was confirmed; callers act on it only
            // when the result is OK.
            value = (int)screen.Value;
            bSuppressOnShowEvent = wasSuppressed;
            return result;
        }

        public override void OnShowUserScreen()
        {
            // Skipped while a dialog opened here is showing, so the binding and subscription below
            // stay as they are.
            if (bSuppressOnShowEvent) return;
            zeroPointsOffsetControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            // Detaching from the old channel before attaching to the new one leaves this screen
            // subscribed to at most one channel, and only once. A null active channel leaves no
            // subscription.
            if (_activeChannel != null)
            {
                _activeChannel.ChanStateChanged -= this._activeChannel_ChanStateChanged;
            }
            _activeChannel = _ScreenManager.ActiveChannel;
            if (_activeChannel != null)
            {
                _activeChannel.ChanStateChanged += this._activeChannel_ChanStateChanged;
            }
        }

        void _activeChannel_ChanStateChanged(object sender, ChangeChanStateEventArgs args)
        {
            // Button enablement depends on channel readiness, so every state change redraws the
            // panels.
            UpdatePanels();
        }
    }
}
