/*
 * Keeps the main editor window in step with the PLC kernel connection and with the open document
 * tabs. Kernel events reach InternalUpdateKernelState, on the UI thread through UpdateKernelState;
 * it sets the connection labels and enables or disables the kernel menu items. It then calls
 * UpdateModelState and UpdateKernelSettings. UpdateInfoModelState turns a SoftPlcStates value into
 * status text and button states, and it behaves differently when fbSettings.TimerRun is set. Each
 * tab's Tag holds an editor's UniqueModelCode, which getPlcEditorByCode resolves through
 * listPlcEditors. changeActiveFbDocument moves the shared activeDocument, its event subscriptions
 * and the kernel handler's model to the selected tab, then refreshes the object list, the property
 * grid and the menus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SoftPlcDeviceConfirurator;
using FBComponents;
using EvvaVo;
using System.Net.NetworkInformation;
using FBViewer;
using SoftPlcLogger;
using FBEditor.Library;

namespace FBEditor
{
    public partial class FBEditorMainForm : Form
    {
        #region Обновление интерфейса

        /// <summary>
        /// Обновить интерфейс в в зависимости от состояния ядра
        /// </summary>
        /// <param name="state"></param>
        protected virtual void UpdateInfoModelState(SoftPlcStates state)
        {
            // This switch only sets colours and the StatusRun2 text. StatusRun1 gets a colour but
            // its text is left alone. A state not listed here leaves both labels as they were.
            switch (state)
            {
                case SoftPlcStates.SOFT_PLC_CREATE_CFG_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.Text = "КОНФИГУРИРОВАНИЕ";
                        break;
                    }
                case SoftPlcStates.SOFT_PLC_ERROR_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Red;
                        StatusRun2.ForeColor = System.Drawing.Color.Red;
                        StatusRun2.Text = "ОШИБКА";
                        break;
                    }
                case SoftPlcStates.SOFT_PLC_NO_CFG_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.Text = "ГОТОВ К КОНФИГУРАЦИИ";
                        break;
                    }
                case SoftPlcStates.SOFT_PLC_READY_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.Text = "ГОТОВ К ЗАПУСКУ";
                        break;
                    }
                case SoftPlcStates.SOFT_PLC_RUN_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Green;
                        StatusRun2.ForeColor = System.Drawing.Color.Green;
                        StatusRun2.Text = "ЗАПУЩЕНО";
                        break;
                    }
                case SoftPlcStates.SOFT_PLC_PAUSE_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.ForeColor = System.Drawing.Color.Orange;
                        StatusRun2.Text = "ПАУЗА В РАБОТЕ ПРОГРАММЫ";
                        break;
                    }
                case SoftPlcStates.SOFT_PLC_PREPARE_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Cyan;
                        StatusRun2.ForeColor = System.Drawing.Color.Cyan;
                        StatusRun2.Text = "ИДЁТ ПОДГОТОВКА ЯДРА";
                        break;
                    }
                case SoftPlcStates.SOFT_PLC_UNK_C:
                    {
                        StatusRun1.ForeColor = System.Drawing.Color.Red;
                        StatusRun2.ForeColor = System.Drawing.Color.Red;
                        StatusRun2.Text = "НЕ ОПРЕДЕЛЕНО";
                        break;
                    }
            }

            // When TimerRun is false, every kernel command button and the debug button are enabled
            // whatever the state. The state-dependent rules in the else branch apply only when
            // TimerRun is true.
            if (!fbSettings.TimerRun)
            {
                SendToKernelToolStripButton.Enabled = true;
                SendToKernelToolStripMenuItem.Enabled = true;
                StartToolStripButton.Enabled = true;
                StartToolStripMenuItem.Enabled = true;
                PauseToolStripButton.Enabled = true;
                PauseToolStripMenuItem.Enabled = true;
                StopToolStripButton.Enabled = true;
                StopToolStripMenuItem.Enabled = true;
                GetFromKernelToolStripButton.Enabled = true;
                GetFromKernelToolStripMenuItem.Enabled = true;

                DebugToolStripButton.Enabled = true;
            }
            else
            {
                // The debug button is settled first by its own rules, and the kernel command
                // buttons are then set by the state groups below.
                updateDebugModelButtonState(state);

                // RUN and ERROR are handled alike here: Stop and Pause are available, while Start,
                // sending the model, Test and Verify are disabled.
                if ((state == SoftPlcStates.SOFT_PLC_RUN_C) || (state == SoftPlcStates.SOFT_PLC_ERROR_C))
                {
                    StartToolStripButton.Enabled = false;
                    StartToolStripMenuItem.Enabled = false;
                    StopToolStripButton.Enabled = true;
                    StopToolStripMenuItem.Enabled = true;
                    PauseToolStripButton.Enabled = true;
                    PauseToolStripMenuItem.Enabled = true;

                    SendToKernelToolStripButton.Enabled = false;
                    SendToKernelToolStripMenuItem.Enabled = false;

                    // Reading the model back from the kernel is offered only when no document has
                    // been chosen as the debug model.
                    if (debugModel == null)
                    {
                        GetFromKernelToolStripButton.Enabled = true;
                        GetFromKernelToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        GetFromKernelToolStripButton.Enabled = false;
                        GetFromKernelToolStripMenuItem.Enabled = false;
                    }

                    GetCountObjToolStripMenuItem.Enabled = false;
                    ClearModelInCoreToolStripMenuItem.Enabled = false;

                    TestToolStripButton.Enabled = false;
                    VerifyToolStripButton.Enabled = false;
                }
                else if (state == SoftPlcStates.SOFT_PLC_PAUSE_C)
                {
                    // In PAUSE, Start and Stop are enabled and Pause is disabled, and all model
                    // transfer commands stay locked.
                    StartToolStripButton.Enabled = true;
                    StartToolStripMenuItem.Enabled = true;
                    StopToolStripButton.Enabled = true;
                    StopToolStripMenuItem.Enabled = true;
                    PauseToolStripButton.Enabled = false;
                    PauseToolStripMenuItem.Enabled = false;

                    SendToKernelToolStripButton.Enabled = false;
                    SendToKernelToolStripMenuItem.Enabled = false;

                    GetFromKernelToolStripButton.Enabled = false;
                    GetFromKernelToolStripMenuItem.Enabled = false;
                    GetCountObjToolStripMenuItem.Enabled = false;
                    ClearModelInCoreToolStripMenuItem.Enabled = false;

                    TestToolStripButton.Enabled = false;
                    VerifyToolStripButton.Enabled = false;
                }
                else if (state == SoftPlcStates.SOFT_PLC_UNK_C || state == SoftPlcStates.SOFT_PLC_PREPARE_C)
                {
                    // UNK and PREPARE disable every kernel command. Test and Verify are not
                    // touched in this branch, so they keep whatever values they had before.
                    StartToolStripButton.Enabled = false;
                    StartToolStripMenuItem.Enabled = false;
                    StopToolStripButton.Enabled = false;
                    StopToolStripMenuItem.Enabled = false;
                    PauseToolStripButton.Enabled = false;
                    PauseToolStripMenuItem.Enabled = false;

                    SendToKernelToolStripButton.Enabled = false;
                    SendToKernelToolStripMenuItem.Enabled = false;

                    GetFromKernelToolStripButton.Enabled = false;
                    GetFromKernelToolStripMenuItem.Enabled = false;
                    GetCountObjToolStripMenuItem.Enabled = false;
                    ClearModelInCoreToolStripMenuItem.Enabled = false;
                }
                else
                {
                    // This branch covers CREATE_CFG, NO_CFG, READY and any other value. The model
                    // can be sent, read, counted and cleared, and Start is offered while Stop and
                    // Pause are not.
                    StartToolStripButton.Enabled = true;
                    StartToolStripMenuItem.Enabled = true;
                    StopToolStripButton.Enabled = false;
                    StopToolStripMenuItem.Enabled = false;
                    PauseToolStripButton.Enabled = false;
                    PauseToolStripMenuItem.Enabled = false;

                    SendToKernelToolStripButton.Enabled = true;
                    SendToKernelToolStripMenuItem.Enabled = true;
                    GetFromKernelToolStripButton.Enabled = true;
                    GetFromKernelToolStripMenuItem.Enabled = true;
                    GetCountObjToolStripMenuItem.Enabled = true;
                    ClearModelInCoreToolStripMenuItem.Enabled = true;

                    // Compile is enabled only in this branch; the other branches leave it
                    // unchanged.
                    CompileToolStripButton.Enabled = true;
                    TestToolStripButton.Enabled = false;
                    VerifyToolStripButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Обновить состояние кнопки debug
        /// </summary>
        /// <param name="plcState">Состояние ПЛК</param>
        protected virtual void updateDebugModelButtonState(SoftPlcStates plcState)
        {
            // In READY, ERROR and UNK the debug button is unchecked and disabled. In any other
            // state with no active document, the button is left exactly as it was.
            if ((plcState == SoftPlcStates.SOFT_PLC_READY_C) ||
                (plcState == SoftPlcStates.SOFT_PLC_ERROR_C) ||
                (plcState == SoftPlcStates.SOFT_PLC_UNK_C))
            {
                DebugToolStripButton.Checked = false;
                DebugToolStripButton.Enabled = false;
            }
            else if (activeDocument != null)
            {
                // While debugging is on, the button stays usable only on the debug model's own
                // tab. On every other tab it is unchecked and disabled, so debugging can be
                // switched off only from the document being debugged.
                if (debugModelOn)
                {
                    if (activeDocument.Equals(debugModel))
                    {
                        DebugToolStripButton.Enabled = true;
                        DebugToolStripButton.Checked = debugModelOn;
                    }
                    else
                    {
                        DebugToolStripButton.Checked = false;
                        DebugToolStripButton.Enabled = false;
                    }
                }
                else
                {
                    DebugToolStripButton.Enabled = true;
                    DebugToolStripButton.Checked = debugModelOn;
                }
            }
        }

        /// <summary>
        /// Обновляет состояние ядра на интерфейсе (кнопки)
        /// </summary>
        protected virtual void UpdateKernelState()
        {
            // When called from a non-UI thread, BeginInvoke queues InternalUpdateKernelState on
            // the form's thread and returns without waiting. On the UI thread the update runs at
            // once.
            if (this.InvokeRequired)
            {
                DlgVoid dlg = new DlgVoid(InternalUpdateKernelState);
                if (dlg != null)
                    this.BeginInvoke(dlg);
            }
            else
                InternalUpdateKernelState();
        }

        /// <summary>
        /// Обновить настройки удаленного ядра
        /// </summary>
        protected virtual void UpdateKernelSettings()
        {
            // If there is no handler, no client, or the client is disconnected, the kernel
            // settings are marked hidden and nothing is queried from the kernel.
            if ((plcKernelHandler == null) || (plcKernelHandler.ClientNc == null)
                || (plcKernelHandler.ClientNc.ConnectState == ConnectStates.Disconnected))
            {
                fbSettings.KernelPlcSettings.ShowKernelSettings = false;
                return;
            }

            // The remote settings are read by ref straight into fbSettings.KernelPlcSettings, and
            // only then marked as shown.
            plcKernelHandler.GetKernelPlcSettings(ref fbSettings.KernelPlcSettings);
            fbSettings.KernelPlcSettings.ShowKernelSettings = true;
        }

        /// <summary>
        /// Обновление информации о состоянии ядра
        /// </summary>
        protected virtual void InternalUpdateKernelState()
        {
            // A missing handler or client is shown as disconnected. The kernel menu items are
            // disabled and every locked editor is unlocked. UpdateModelState and
            // UpdateKernelSettings are not called on this path.
            if (plcKernelHandler == null || plcKernelHandler.ClientNc == null)
            {
                toolStripStatusLabel1.Text = "ОТКЛЮЧЕНО";
                toolStripStatusLabel1.ForeColor = System.Drawing.Color.Red;

                //для StatusForm
                toolStripStatusLabel4.ForeColor = System.Drawing.Color.Red;

                setEnabledModelToKernelToolStrips(false);
                UnlockAllEditors();
            }
            else
            {
                // The connection state sets the text and colour of toolStripStatusLabel1, and only
                // the colour of toolStripStatusLabel4.
                switch (plcKernelHandler.ClientNc.ConnectState)
                {
                    case ConnectStates.Connected:
                        {
                            toolStripStatusLabel1.Text = "ПОДКЛЮЧЕНО";
                            toolStripStatusLabel1.ForeColor = System.Drawing.Color.Green;

                            //для StatusForm
                            toolStripStatusLabel4.ForeColor = System.Drawing.Color.Green;
                            break;
                        }
                    case ConnectStates.ConnectInProgress:
                        {
                            toolStripStatusLabel1.Text = "ПОДКЛЮЧЕНИЕ...";
                            toolStripStatusLabel1.ForeColor = System.Drawing.Color.Orange;

                            //для StatusForm
                            toolStripStatusLabel4.ForeColor = System.Drawing.Color.Orange;
                            break;
                        }
                    case ConnectStates.Disconnected:
                        {
                            toolStripStatusLabel1.Text = "ОТКЛЮЧЕНО";
                            toolStripStatusLabel1.ForeColor = System.Drawing.Color.Red;

                            //для StatusForm
                            toolStripStatusLabel4.ForeColor = System.Drawing.Color.Red;
                            break;
                        }
                    case ConnectStates.DisconnectInProgress:
                        {
                            toolStripStatusLabel1.Text = "ОТКЛЮЧЕНИЕ...";
                            toolStripStatusLabel1.ForeColor = System.Drawing.Color.Orange;

                            //для StatusForm
                            toolStripStatusLabel4.ForeColor = System.Drawing.Color.Orange;
                            break;
                        }
                }
                // Only Connected enables the kernel menu items. Connecting, disconnecting and
                // disconnected all disable them and unlock all editors.
                if (plcKernelHandler.ClientNc.ConnectState == ConnectStates.Connected)
                {
                    setEnabledModelToKernelToolStrips(true);
                }
                else
                {
                    setEnabledModelToKernelToolStrips(false);
                    UnlockAllEditors();
                }

                // These run for every connection state. UpdateKernelSettings then hides the kernel
                // settings itself when the client is not connected.
                UpdateModelState();
                UpdateKernelSettings();
            }
        }

        /// <summary>
        /// Отображает масштабирование страницы
        /// </summary>
        protected virtual void UpdateShowScale()
        {
        }

        /// <summary>
        /// Включить состояние SendToKernelToolStripMenuItem, GetFromKernelToolStripMenuItem, GetCountObjToolStripMenuItem,
        /// GetResultMpToolStripMenuItem
        /// </summary>
        /// <param name="enable"></param>
        protected virtual void setEnabledModelToKernelToolStrips(bool enable)
        {
            // Only menu items are switched here; the matching toolbar buttons are left alone.
            SendToKernelToolStripMenuItem.Enabled = enable;
            GetFromKernelToolStripMenuItem.Enabled = enable;
            GetCountObjToolStripMenuItem.Enabled = enable;
            GetFromKernelToolStripMenuItem.Enabled = enable;
            StartToolStripMenuItem.Enabled = enable;
            StopToolStripMenuItem.Enabled = enable;
            PauseToolStripMenuItem.Enabled = enable;
        }

        #endregion

        #region listPlcEditors

        /// <summary>
        /// Добавить сообщение в лог
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="textHeader"></param>
        /// <param name="shortMessage"></param>
        /// <param name="fullMessage"></param>
        /// <param name="showMessage"></param>
        protected virtual void AddLogMessage(PlcMsgType msgType, string textHeader, string shortMessage, string fullMessage, bool showMessage)
        {
            // Without a logger the message is silently dropped. Messages from this form are always
            // sent with PlcEditor as the sender.
            if (plcLogger == null)
            {
                return;
            }
            plcLogger.AddLogMessage(PlcMsgSender.PlcEditor, msgType, textHeader, shortMessage, fullMessage, showMessage);
        }

        /// <summary>
        /// Добавить сообщение в лог
        /// </summary>
        /// <param name="msgType"></param>
        /// <param name="textHeader"></param>
        /// <param name="shortMessage"></param>
        /// <param name="showMessage"></param>
        protected virtual void AddLogMessage(PlcMsgType msgType, string textHeader, string shortMessage, bool showMessage)
        {
            if (plcLogger == null)
            {
                return;
            }
            // The overload without a full message passes an empty string in its place.
            plcLogger.AddLogMessage(PlcMsgSender.PlcEditor, msgType, textHeader, shortMessage, "", showMessage);
        }

        #endregion

        #region Редакторы и вкладки

        /// <summary>
        /// Получить вкладку по редактору
        /// </summary>
        /// <param name="plcEditor"></param>
        /// <returns></returns>
        protected virtual TabPage getTabPageByPlcDocument(IPLC_Editor plcEditor)
        {
            // Returns the first tab whose Tag equals the editor's UniqueModelCode, or null if none
            // does. Every tab is expected to carry a Tag.
            foreach (TabPage tab in tabControlDocuments.TabPages)
            {
                if (tab.Tag.Equals(plcEditor.UniqueModelCode))
                {
                    return tab;
                }
            }

            return null;
        }

        /// <summary>
        /// Перерисовать все вложенные редакторы
        /// </summary>
        /// <param name="workModel"></param>
        protected virtual void redrawAllIncludePlcEditors(IPLC_Editor workModel)
        {
            // Walks the whole tree of linked viewers depth first. Only an editor whose code
            // matches the active document's is redrawn, but the recursion goes into every branch.
            foreach (IPLC_Editor editor in workModel.ListLinkedViewers)
            {
                if (activeDocument.UniqueModelCode.Equals(editor.UniqueModelCode))
                {
                    editor.GraphModelHandler.DrawAllBlocks(true);
                }

                redrawAllIncludePlcEditors(editor);
            }
        }

        /// <summary>
        /// Получить все редакторы
        /// </summary>
        /// <returns></returns>
        protected virtual List<IPLC_Editor> GetAllPlcEditors()
        {
            // Returns the form's own listPlcEditors object, so callers work on the live list.
            return listPlcEditors;
        }

        /// <summary>
        /// Разблокировать все редакторы
        /// </summary>
        protected virtual void UnlockAllEditors()
        {
            // Every locked editor in the list is unlocked; unlocked ones are skipped.
            foreach (IPLC_Editor editor in GetAllPlcEditors())
            {
                if (editor.IsLocked())
                {
                    editor.Unlock();
                }
            }
        }

        /// <summary>
        /// Закрыть все привязанные вкладки
        /// </summary>
        /// <param name="plcEditor"></param>
        protected virtual void closeAllLinkedTabs(IPLC_Editor plcEditor)
        {
            IPLC_Editor linkedEditor = null;
            // For each linked viewer that has an open tab, its own linked tabs are closed first,
            // then the editor and its tab are removed. The recursive call ends by removing that
            // viewer from its parent's ListLinkedViewers, which shrinks this list, and i--
            // compensates. For example, with viewers A and B at i = 0, A is closed, i goes to -1
            // and then back to 0, where B now sits.
            for (int i = 0; i < plcEditor.ListLinkedViewers.Count; i++)
            {
                linkedEditor = plcEditor.ListLinkedViewers[i];
                if (linkedEditor == null)
                {
                    MessageBox.Show("Ошибка закрытия привязанной вкладки!");
                }

                foreach (TabPage tab in tabControlDocuments.TabPages)
                {
                    // Linked viewers without an open tab are skipped and remain in
                    // ListLinkedViewers.
                    if (tab.Tag.Equals(linkedEditor.UniqueModelCode))
                    {
                        closeAllLinkedTabs(linkedEditor);
                        listPlcEditors.Remove(linkedEditor);
                        linkedEditor = null;
                        tabControlDocuments.TabPages.Remove(tab);
                        i--;
                        break;
                    }
                }
            }

            // Last, this editor detaches itself from its parent's list of linked viewers.
            if (plcEditor.ParentViewer != null)
            {
                plcEditor.ParentViewer.ListLinkedViewers.Remove(plcEditor);
            }
        }

        /// <summary>
        /// Проверить, открыт ли файл
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns> true - открыт, false - не открыт</returns>
        protected virtual bool checkAlreadyOpenedFile(string filePath)
        {
            // Each tab's Tag is converted to ulong to find its editor. On the first editor whose
            // full file name equals filePath, that tab is selected and true is returned, so
            // opening an already open file just focuses its tab.
            foreach (TabPage tab in tabControlDocuments.TabPages)
            {
                IPLC_Editor plcEdit = getPlcEditorByCode(Convert.ToUInt64(tab.Tag));

                if (plcEdit.GetFullFileName().Equals(filePath))
                {
                    tabControlDocuments.SelectedTab = tab;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Поменять текущий активный документ
        /// </summary>
        protected virtual void changeActiveFbDocument()
        {
            // A SelectedIndex of -1 means no tab is selected, and nothing is changed.
            if (tabControlDocuments.SelectedIndex < 0)
            { return; }

            // Kernel model updates are switched off before the handler's model is replaced below;
            // this method does not turn them back on itself.
            plcKernelHandler.AllowUpdateModel = false;

            // This runs while activeDocument still refers to the previous tab's editor, before it
            // is reassigned on the next lines.
            UnsubscribeFromEventsActiveDocument();

            ModelStorageHandler plcModel = null;
            GraphModelHandler graphHandler = null;

            activeDocument = getPlcEditorByCode(Convert.ToUInt64(tabControlDocuments.TabPages[tabControlDocuments.SelectedIndex].Tag));

            // The new active document gets four subscriptions: document change, object list
            // change, selection change and object click. The model and graph subscriptions are
            // skipped when those handlers are null.
            activeDocument.ChangeDocument += new ChangeFbDocumentEventHandler(PlcEditorOnChangeFbDocument);

            plcModel = activeDocument.ModelHandler;
            if (plcModel != null)
            {
                plcModel.ChangedListObjects += new EventHandler(plcModel_ChangedListObjects);
            }

            graphHandler = activeDocument.GraphModelHandler;
            if (graphHandler != null)
            {
                graphHandler.ChangeSelectedPlcObjects += new EventHandler(graphHandler_ChangeSelectedBlocks);
            }

            activeDocument.PlcObjectClick += new PlcObjectClickEventHandler(activeFbDocument_PlcObjectClick);

            // From here the kernel handler works with the newly active document's model.
            plcKernelHandler.PlcModel = activeDocument.ModelHandler;

            // The state stays UNK unless a connected client reports the real state.
            EvvaVo.SoftPlcStates plcState = EvvaVo.SoftPlcStates.SOFT_PLC_UNK_C;
            if (plcKernelHandler.ClientNc != null
                    && plcKernelHandler.ClientNc.ConnectState == EvvaVo.ConnectStates.Connected)
            {
                plcKernelHandler.GetPlcModelState(out plcState);

                // When the kernel is running and a debug model exists, kernel updating is pointed
                // at the debug model if it is active. Otherwise it is pointed at the active
                // document if that document is nested anywhere among the debug model's linked
                // viewers. In every other case updateKernelUpdatingModel is not called.
                if (plcState == SoftPlcStates.SOFT_PLC_RUN_C && debugModel != null)
                {
                    if (debugModel.Equals(activeDocument))
                    {
                        updateKernelUpdatingModel(debugModel);
                    }
                    else if (findLinkedViewers(debugModel, activeDocument))
                    {
                        updateKernelUpdatingModel(activeDocument);
                    }
                }
            }

            // The side panels and menus are rebuilt for the new document, then a full garbage
            // collection is forced.
            updateListObjects();
            updatePropertyGrid();
            updateMainMenu();
            GC.Collect();
        }

        /// <summary>
        /// Depth-first search for foundEditor among mainEditor's linked viewers at every depth,
        /// using Equals. It returns true on the first hit. mainEditor itself is never compared.
        /// </summary>
        private bool findLinkedViewers(IPLC_Editor mainEditor, IPLC_Editor foundEditor)
        {
            bool retVal = false;
            foreach (IPLC_Editor ed in mainEditor.ListLinkedViewers)
            {
                if (ed.Equals(foundEditor))
                {
                    retVal = true;
                    break;
                }
                else if (ed.ListLinkedViewers.Count > 0)
                {
                    retVal = findLinkedViewers(ed, foundEditor);
                    if (retVal)
                        break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Обновить текст главного окна
        /// </summary>
        protected virtual void updateMainText()
        {
            // With no active document the title is only the viewer name. Otherwise it reads "full
            // path - SystemName - ID - viewer name", where the middle part appears only for
            // documents that have a parent object.
            if (activeDocument == null)
            {
                Text = EditorCommon.NameOfFbViewer;
                return;
            }

            Text = activeDocument.GetFullFileName();

            if (activeDocument.ParentObject != null)
            {
                // The parent object's model is expected to be a Block, since the cast result is
                // used directly for SystemName.
                Text += " - " + (activeDocument.ParentObject.ModelPlcObject as Block).SystemName + " - " + activeDocument.ParentObject.ModelPlcObject.ID.ToString();
            }

            Text += " - " + EditorCommon.NameOfFbViewer;
        }

        /// <summary>
        /// Обновить название текущей вкладки
        /// </summary>
        protected virtual void updateNameTabActiveDocument()
        {
            // The tab text uses the short file name, the same optional parent part as the title,
            // and a trailing " *" while the document has unsaved changes.
            if (activeDocument == null)
            { return; }

            // A selected tab is expected to exist whenever activeDocument is set.
            tabControlDocuments.SelectedTab.Text = activeDocument.GetShortFileName();

            if (activeDocument.ParentObject != null)
            {
                tabControlDocuments.SelectedTab.Text += " - " +
                    ((activeDocument.ParentObject.ModelPlcObject as Block).SystemName) +
                    " - " + activeDocument.ParentObject.ModelPlcObject.ID.ToString();
            }

            if (activeDocument.GetStatusDocumentChange())
            {
                tabControlDocuments.SelectedTab.Text += " *";
            }
        }

        /// <summary>
        /// Обновить имя вкладки
        /// </summary>
        /// <param name="plcEditor"></param>
        protected virtual void updateNameTab(IPLC_Editor plcEditor)
        {
            // Builds the same text as updateNameTabActiveDocument but for any editor's tab. It
            // returns quietly if the editor is null or has no tab.
            if (plcEditor == null)
            { return; }

            TabPage tabPage = getTabPageByPlcDocument(plcEditor);

            if (tabPage == null)
            { return; }

            tabPage.Text = plcEditor.GetShortFileName();

            if (plcEditor.ParentObject != null)
            {
                tabPage.Text += " - " + (plcEditor.ParentObject.ModelPlcObject as Block).SystemName + " - " + plcEditor.ParentObject.ModelPlcObject.ID.ToString();
            }

            if (plcEditor.GetStatusDocumentChange())
            {
                tabPage.Text += " *";
            }
        }

        /// <summary>
        /// Обновить имя вкладки и главного окна
        /// </summary>
        protected virtual void updateNameTabAndMain()
        {
            // Refreshes the tab text before the window title.
            updateNameTabActiveDocument();
            updateMainText();
        }

        /// <summary>
        /// Открыть редактор пользовательских библиотек
        /// </summary>
        protected virtual void createFormSettingsUserLibrary()
        {
            // The library form works on the active document's user block handler. The dialog is
            // shown only if Init succeeds, and only OK marks the document as changed.
            CreateUserLibraryForm settingsLibraryForm = new CreateUserLibraryForm(activeDocument.GetUserBlockHandler());

            if (settingsLibraryForm.Init())
            {
                if (settingsLibraryForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    activeDocument.SetStatusDocumentChange(true);
                }
            }
        }
        #endregion

        #region Интерфейс

        /// <summary>
        /// Обновить главное меню
        /// </summary>
        protected virtual void updateMainMenu()
        {
            // Menus are set by document type: no document, library being edited, project, or
            // library being viewed. Any other type only shows a warning and leaves every control
            // as it was.
            if (activeDocument == null)
            {
                LibraryToolStripMenuItem.Visible = false;
                ModelToolStripMenuItem.Visible = false;
                ModelToolStrip.Visible = false;

                toolStripMenuBlocks.Enabled = false;
                PropertyGridPlcModel.Enabled = false;
                SaveAsTabMenuItem.Enabled = false;
                SaveAsToolStripMenuItem.Enabled = false;
                SaveFileToolStripButton.Enabled = false;
                SaveTabMenuItem.Enabled = false;
                SaveToolStripMenuItem.Enabled = false;
                ExportToolStripMenuItem.Enabled = false;
                // Import stays available even with no document open.
                ImportToolStripMenuItem.Enabled = true;
                PrintTabMenuItem.Enabled = false;
                PrintingToolStripMenuItem.Enabled = false;

                // With no document, the object list and property grid are emptied too.
                listPlcObjectsControl.Clear();
                PropertyGridPlcModel.SelectedObject = null;

                VarTableToolStripButton.Visible = false;
                CopyToolStripMenuItem.Enabled = false;
                CutToolStripMenuItem.Enabled = false;
                PasteToolStripMenuItem.Enabled = false;
                ClearToolStripMenuItem.Enabled = false;
                SelectAllToolStripMenuItem.Enabled = false;
                ToFrontToolStripMenuItem.Enabled = false;
                ToBackToolStripMenuItem.Enabled = false;
                EditToolStripMenuItem.Enabled = false;
                ViewToolStripMenuItem.Enabled = false;

                CopyToolStripButton.Enabled = false;
                CutToolStripButton.Enabled = false;
                PasteToolStripButton.Enabled = false;
            }
            else if (activeDocument.TypeDocument == TypeFBDocument.FBL_Library_Edit)
            {
                LibraryToolStripMenuItem.Visible = true;
                ModelToolStripMenuItem.Visible = false;
                ModelToolStrip.Visible = false;

                // When a library is being edited, editing, saving, export and printing are on. The
                // variable table button is shown but disabled, and the model menu and toolbar are
                // hidden.
                toolStripMenuBlocks.Enabled = true;
                PropertyGridPlcModel.Enabled = true;
                VarTableToolStripButton.Visible = true;
                VarTableToolStripButton.Enabled = false;
                SaveAsTabMenuItem.Enabled = true;
                SaveAsToolStripMenuItem.Enabled = true;
                SaveFileToolStripButton.Enabled = true;
                SaveTabMenuItem.Enabled = true;
                SaveToolStripMenuItem.Enabled = true;
                ExportToolStripMenuItem.Enabled = true;
                ImportToolStripMenuItem.Enabled = true;
                PrintTabMenuItem.Enabled = true;
                PrintingToolStripMenuItem.Enabled = true;

                CopyToolStripMenuItem.Enabled = true;
                CutToolStripMenuItem.Enabled = true;
                PasteToolStripMenuItem.Enabled = true;
                ClearToolStripMenuItem.Enabled = true;
                SelectAllToolStripMenuItem.Enabled = true;
                ToFrontToolStripMenuItem.Enabled = true;
                ToBackToolStripMenuItem.Enabled = true;
                EditToolStripMenuItem.Enabled = true;
                ViewToolStripMenuItem.Enabled = true;

                CopyToolStripButton.Enabled = true;
                CutToolStripButton.Enabled = true;
                PasteToolStripButton.Enabled = true;
            }
            else if (activeDocument.TypeDocument == TypeFBDocument.FBV_Project)
            {
                LibraryToolStripMenuItem.Visible = false;
                ModelToolStripMenuItem.Visible = true;
                ModelToolStrip.Visible = true;

                // In a project, the block toolbox and the property grid are locked only when this
                // document is the debug model and debugging is on. Other projects stay editable
                // during a debug session.
                bool debugPlcOn = debugModelOn && activeDocument.Equals(debugModel);
                toolStripMenuBlocks.Enabled = !debugPlcOn;
                PropertyGridPlcModel.Enabled = !debugPlcOn;

                SaveAsTabMenuItem.Enabled = true;
                SaveAsToolStripMenuItem.Enabled = true;
                SaveFileToolStripButton.Enabled = true;
                SaveTabMenuItem.Enabled = true;
                SaveToolStripMenuItem.Enabled = true;
                VarTableToolStripButton.Visible = true;
                VarTableToolStripButton.Enabled = true;
                ExportToolStripMenuItem.Enabled = true;
                ImportToolStripMenuItem.Enabled = true;
                PrintTabMenuItem.Enabled = true;
                PrintingToolStripMenuItem.Enabled = true;

                CopyToolStripMenuItem.Enabled = true;
                CutToolStripMenuItem.Enabled = true;
                PasteToolStripMenuItem.Enabled = true;
                ClearToolStripMenuItem.Enabled = true;
                SelectAllToolStripMenuItem.Enabled = true;
                ToFrontToolStripMenuItem.Enabled = true;
                ToBackToolStripMenuItem.Enabled = true;
                EditToolStripMenuItem.Enabled = true;
                ViewToolStripMenuItem.Enabled = true;

                CopyToolStripButton.Enabled = true;
                CutToolStripButton.Enabled = true;
                PasteToolStripButton.Enabled = true;
            }
            else if (activeDocument.TypeDocument == TypeFBDocument.FBL_Library_View)
            {
                // A library opened for viewing is read-only: apart from the Edit and View menus,
                // only Copy is enabled.
                LibraryToolStripMenuItem.Visible = false;
                ModelToolStripMenuItem.Visible = false;
                ModelToolStrip.Visible = false;

                toolStripMenuBlocks.Enabled = false;
                PropertyGridPlcModel.Enabled = false;
                SaveAsTabMenuItem.Enabled = false;
                SaveAsToolStripMenuItem.Enabled = false;
                SaveFileToolStripButton.Enabled = false;
                SaveTabMenuItem.Enabled = false;
                SaveToolStripMenuItem.Enabled = false;
                VarTableToolStripButton.Visible = true;
                VarTableToolStripButton.Enabled = false;
                ExportToolStripMenuItem.Enabled = false;
                ImportToolStripMenuItem.Enabled = false;
                PrintTabMenuItem.Enabled = false;
                PrintingToolStripMenuItem.Enabled = false;

                CopyToolStripMenuItem.Enabled = true;
                CutToolStripMenuItem.Enabled = false;
                PasteToolStripMenuItem.Enabled = false;
                ClearToolStripMenuItem.Enabled = false;
                SelectAllToolStripMenuItem.Enabled = false;
                ToFrontToolStripMenuItem.Enabled = false;
                ToBackToolStripMenuItem.Enabled = false;
                EditToolStripMenuItem.Enabled = true;
                ViewToolStripMenuItem.Enabled = true;

                CopyToolStripButton.Enabled = true;
                CutToolStripButton.Enabled = false;
                PasteToolStripButton.Enabled = false;
            }
            else
            {
                MessageBox.Show("Внимание! Неопределенный тип документа. Укажите тип документа в настройках файла (Файл -> Настройки документа).",
                    "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Обновить список объектов
        /// </summary>
        protected virtual void updateListObjects()
        {
            // The object list is refilled only when a model handler exists. The graph handler is
            // used without a null check to select the rows of the currently selected objects, and
            // activeDocument must be set.
            ModelStorageHandler plcModel = activeDocument.ModelHandler;
            if (plcModel != null)
            {
                listPlcObjectsControl.UpdateInfo(plcModel.GetListPlcObjectsGraph());
            }

            GraphModelHandler model = activeDocument.GraphModelHandler;

            listPlcObjectsControl.SelectRowByPlcObjectID(model.GetListIndexSelectedPlcObjects());
        }

        /// <summary>
        /// Обновить окно свойств
        /// </summary>
        protected virtual void updatePropertyGrid()
        {
            GraphModelHandler graphModel = activeDocument.GraphModelHandler;

            if (graphModel != null)
            {
                // The grid shows an object only when exactly one is selected; zero or several
                // selections clear it.
                if (graphModel.GetListSelectedObjects().Count == 1)
                {
                    PropertyGridPlcModel.SelectedObject = graphModel.GetListSelectedObjects()[0].ModelPlcObject;

                    // For a viewed library, or a project in debug mode, the grid is expanded on
                    // every update. Otherwise it is collapsed once, and after collapsePropertyGrid
                    // is set this method no longer collapses it.
                    if (activeDocument.TypeDocument == TypeFBDocument.FBL_Library_View
                        || (activeDocument.TypeDocument == TypeFBDocument.FBV_Project && debugModelOn))
                    {
                        PropertyGridPlcModel.ExpandAllGridItems();
                    }
                    else if (!this.collapsePropertyGrid)
                    {
                        PropertyGridPlcModel.CollapseAllGridItems();
                        this.collapsePropertyGrid = true;
                    }
                }
                else
                {
                    PropertyGridPlcModel.SelectedObject = null;
                }
            }
        }

        /// <summary>
        /// Вывести информацию о объекте
        /// </summary>
        /// <param name="plcObjectGraph"></param>
        protected virtual void showInfoPlcObject(SoftPLCObjectGraph plcObjectGraph)
        {
            // Only blocks open the info dialog; other object types are ignored. The document is
            // marked changed only if the dialog reports BlockChange.
            if (plcObjectGraph is BlockGraph)
            {
                PlcObjectForm blockInfoForm = new PlcObjectForm();
                blockInfoForm.Init(activeDocument, plcObjectGraph, componentsManager);
                blockInfoForm.ShowDialog();
                if (blockInfoForm.BlockChange)
                {
                    activeDocument.SetStatusDocumentChange(true);
                }
            }
        }

        /// <summary>
        /// Открыть окно конфигурации ядра
        /// </summary>
        protected virtual void showDeviceConfigurationForm()
        {
            // One configuration form is kept in confFrm. A new one is created and connected to the
            // kernel client only when there is none or the old one was disposed; otherwise the
            // existing form is shown again, modeless.
            if (confFrm == null || confFrm.IsDisposed)
            {
                confFrm = new SoftPlcDeviceConfigForm();
                confFrm.Connect(plcKernelHandler.ClientNc);
            }

            confFrm.Show();
        }

        /// <summary>
        /// Вывести форму настроек FBEditor
        /// </summary>
        protected virtual void showSettingsForm()
        {
            // Kernel settings are refreshed first, so the form sees the current remote values, or
            // ShowKernelSettings set to false when disconnected.
            UpdateKernelSettings();
            FBEditorSettingsForm settingsForm = new FBEditorSettingsForm(fbSettings);

            settingsForm.ChangeSettings += new EventHandler(OnChangeSettings);
            var dlgResult = settingsForm.ShowDialog();
            // The handler is detached after OK or Cancel. Removing it with a new delegate works
            // because delegates compare equal by target and method. Any other dialog result leaves
            // the subscription in place.
            if (dlgResult == DialogResult.Cancel || dlgResult == DialogResult.OK)
            {
                settingsForm.ChangeSettings -= new EventHandler(OnChangeSettings);
            }
        }

        /// <summary>
        /// Отобразить менеджер переменных
        /// </summary>
        private void openVariablesManager()
        {
            // Nothing happens without an active document. The manager gets the document's variable
            // store, the kernel server and the model. Only OK triggers a redraw and a grid
            // refresh.
            if (activeDocument != null)
            {
                VarEditTableForm varManager = new VarEditTableForm();
                varManager.SetVariableStore(activeDocument.VariableStore);
                varManager.InitServer(plcKernelHandler.Server);
                varManager.InitModel(activeDocument.ModelHandler);
                if (varManager.ShowDialog() == DialogResult.OK)
                {
                    activeDocument.DrawAll();
                    PropertyGridPlcModel.Refresh(); //На случай, если изменились переменные, которые встречаются в УГО
                }
            }
        }

        /// <summary>
        /// Перерисовать все вкладки
        /// </summary>
        protected virtual void refreshAll()
        {
            // Every open tab's editor is found through its Tag code and fully redrawn.
            foreach (TabPage tabPage in tabControlDocuments.TabPages)
            {
                getPlcEditorByCode(Convert.ToUInt64(tabPage.Tag)).DrawAll();
            }
        }

        /// <summary>
        /// Добавление или удаление входа/выхода блока
        /// </summary>
        /// <param name="blockGraph"></param>
        protected virtual void showFormChangeBlocksContacts(BlockGraph blockGraph, IOType contactType)
        {
            // A null block only shows a warning.
            if (blockGraph == null)
            {
                FbViewerCommon.ShowWarningMessage("Невозможно изменить входы", "Блок не выбран!");
                return;
            }

            // Simple user blocks get the wide form built from the block alone. On OK their
            // contacts are re-shown and redrawn, but the document is not marked as changed here.
            if (blockGraph is UserBlockGraphSimple)
            {
                ChangeBlockContactsForm changeContactsForm = new ChangeBlockContactsForm(blockGraph);
                changeContactsForm.Width = 550;
                if (changeContactsForm.ShowDialog() == DialogResult.OK)
                {
                    changeContactsForm.ChangeUserBlockContactsControl.SetShowContacts();
                    activeDocument.DrawAll();
                }
            }
            else
            {
                // Other blocks can be edited only if their model allows changing inputs; otherwise
                // a warning is shown.
                if (blockGraph.Model.CanChangeInputs)
                {
                    ChangeBlockContactsForm changeContactsForm = new ChangeBlockContactsForm(blockGraph, contactType);
                    changeContactsForm.Width = 350;
                    if (changeContactsForm.ShowDialog() == DialogResult.OK)
                    {
                        // Edits are applied on the input side in a fixed order: removals first,
                        // then additions, then reordering, then renumbering, then connection
                        // points.
                        foreach (int delID in changeContactsForm.ChangeBlockContactsControl.GetRemoveContactsID())
                        {
                            activeDocument.ModelHandler.RemoveContactBlock(blockGraph, IOType.Input, delID);
                        }

                        foreach (Contact newAdd in changeContactsForm.ChangeBlockContactsControl.GetNewContacts())
                        {
                            blockGraph.AddContactGraphAndModel(IOType.Input, true, "", newAdd);
                        }

                        // k is the target position, so the first contact in the returned sequence
                        // moves to 0, the second to 1, and so on. The block's connections are read
                        // once before the moves, and that same list is passed to every move and to
                        // UpdateContactsID.
                        int k = 0;
                        List<Connection> AdverseConnections = activeDocument.ModelHandler.GetBlockConnections(blockGraph.Model.ID);
                        foreach (Contact c in changeContactsForm.ChangeBlockContactsControl.GetSequenceContacts())
                        {
                            blockGraph.MoveContact(IOType.Input, c, k, AdverseConnections);
                            k++;
                        }

                        blockGraph.UpdateContactsID(IOType.Input, AdverseConnections);

                        // Connection end points are recalculated only after the contacts have
                        // their final places, then the document is redrawn.
                        activeDocument.GraphModelHandler.UpdateConnectionsPointsToBlock(blockGraph);

                        activeDocument.DrawAll();

                        // The document is marked changed only when the control reports an actual
                        // change.
                        if (changeContactsForm.ChangeBlockContactsControl.BlockChange)
                        {
                            activeDocument.SetStatusDocumentChange(true);
                        }
                    }
                }
                else
                {
                    FbViewerCommon.ShowWarningMessage("Невозможно изменить входы",
                        "Для данного блока невозможно изменить набор его входов!");
                    return;
                }
            }
        }

        /// <summary>
        /// Получить редактор
        /// </summary>
        /// <param name="redactorCode"></param>
        /// <returns></returns>
        protected virtual IPLC_Editor getPlcEditorByCode(ulong redactorCode)
        {
            // Linear search by UniqueModelCode that returns null when no editor matches.
            // checkAlreadyOpenedFile, refreshAll and changeActiveFbDocument use the result without
            // a null check, so every tab's code must be present in listPlcEditors.
            foreach (IPLC_Editor editor in listPlcEditors)
            {
                if (editor.UniqueModelCode == redactorCode)
                    return editor;
            }

            return null;
        }
        #endregion
    }
}
