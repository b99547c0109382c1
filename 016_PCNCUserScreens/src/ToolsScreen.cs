/*
 * Hosts a tool-table editor control on an operator screen and maps the function and soft-key panel
 * buttons to its actions: applying edits, loading and saving table files, reloading from the
 * machine, resetting tools, clearing containers and moving or shifting tools. On first show it
 * reloads the tool and container tables from the kernel and builds a ToolTableHandler that the
 * control edits. The server's tool-table change event and the load buttons push fresh data into
 * that same handler through RefreshOnDataChanged. Every control event and every soft-key click
 * recomputes the panel captions and enabled states. While a message box or file dialog is open,
 * bSuppressOnShowEvent makes OnShowUserScreen do nothing, so a show event cannot reload the table
 * mid-edit.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;

namespace PCNCUserScreens
{
    public partial class ToolsScreen : PcNcTerminalCommon.BaseUserScreen
    {
        protected EvvaVo.AbstractChannel _channel;

        /// <summary>
        /// While true, OnShowUserScreen returns at once, so no kernel reload replaces the handler
        /// the control is editing.
        /// </summary>
        private bool bSuppressOnShowEvent = false;
        
        /// <summary>
        /// Null until the first OnShowUserScreen. Until then RefreshOnDataChanged does nothing. It
        /// is passed by ref to ToolEditScreen.
        /// </summary>
        protected PcNcTerminalCommon.ToolTableHandler m_ToolTableHandler; 


        public ToolsScreen()
        {
            InitializeComponent();
            // All three selection events share one handler, because each only needs the panel
            // buttons recomputed.
            toolsControl1.SelectedToolChanged += toolsControl1_SelectionChanged;
            toolsControl1.SelectedContChanged += toolsControl1_SelectionChanged;
            toolsControl1.SelectedContToolChanged += toolsControl1_SelectionChanged;
            toolsControl1.ModifiedChanged += toolsControl1_ModifiedChanged;
            toolsControl1.SelectedDataGridViewChanged += toolsControl1_SelectedDataGridViewChanged;
            toolsControl1.ShowErrorMessage += toolsControl1_ShowErrorMessage;
            StandartLastButton = false;
            // Marks the tool control as the one that takes focus for this screen.
            _CatchFocusControl = toolsControl1;

        }

        void toolsControl1_ShowErrorMessage(string msg)
        {
            ShowMessageBox(msg, MessageBoxButtons.OK);
        }

        void toolsControl1_SelectedDataGridViewChanged(object sender, EventArgs e)
        {
           
            UpdatePanels();
        }

        void toolsControl1_ModifiedChanged(object sender, EventArgs e)
        {
            UpdatePanels();
        }

        void toolsControl1_SelectionChanged(object sender, EventArgs e)
        {
            UpdatePanels();
        }


        public DialogResult ShowMessageBox(string message, MessageBoxButtons btns)
        {           
            // The old value is restored rather than reset to false. When this is called from the
            // file-load branch, which has already set the flag to true, the flag stays true until
            // that branch clears it.
            bool oldval = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            DialogResult res =  PCNCMessageBox.Show(message, btns);
            bSuppressOnShowEvent = oldval;
            return res;
        }

        /// <summary>
        /// Returns false only when there are unapplied edits and the user answers No. No edits, or
        /// Yes followed by ApplyToolTable, both give true. Declining does not discard the edits
        /// here.
        /// </summary>
        public bool AskForCommit()
        {
            bool bResult = true;
            if(toolsControl1.IsModified)
            {
                if(ShowMessageBox("Сохранить внесённые изменения?", MessageBoxButtons.YesNo)
                    == System.Windows.Forms.DialogResult.Yes)
                {
                    toolsControl1.ApplyToolTable();
                } else
                {
                    bResult = false;
                }
            }
            return bResult;
        }

        public override EvvaVo.ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
        {
             EvvaVo.ErrorCodes err = base.InitControl(server, activate);
             
             // Rebuilt on each call, so the tool control is the only child control.
             _ChildControls.Clear();
             _ChildControls.Add(toolsControl1);
                       

            // Subscribes after the base call, since the handler reads _Server and is raised when
            // the server's tool table changes.
            _Server.ToolTable.eventOnToolTableDataChanged += OnToolTableDataChanged;
            toolsControl1.InitControl(server, activate);


            return err;

        }

        private void OnToolTableDataChanged()
        {
            RefreshOnDataChanged(false);
        }

        /// <summary>
        /// With bImperativeRefresh false, the reload is skipped when the server table equals the
        /// handler's table. This avoids reloading on change events that bring no new data. The load
        /// buttons pass true to force the reload. Only the tool table is replaced; the container
        /// table stays as it was loaded at show time.
        /// </summary>
        private void RefreshOnDataChanged(bool bImperativeRefresh)
        {
            // Before the first show there is no handler; OnShowUserScreen loads the table then.
            if (m_ToolTableHandler == null)
                return;

            if (!bImperativeRefresh)
            {
                if (EvvaVo.ToolTableData.EqualTables(_Server.ToolTable.GetToolTable(), m_ToolTableHandler.GetToolTable()))
                    return;
            } 

            // Reuses the existing handler rather than creating one, so the same object that
            // ToolEditScreen received by ref sees the new table.
            DlgVoid del = new DlgVoid(() =>
            {
                m_ToolTableHandler.SetToolTable(_Server.ToolTable.GetToolTable());
                toolsControl1.ToolTableHandler = m_ToolTableHandler;
                toolsControl1.ReloadToolTable();
                return;
            });

            SafeInvoke(del);

        }

        /// <summary>
        /// Reloads both tables from the kernel and swaps in a new handler each time the screen is
        /// shown. The only exception is when the flag is set by a dialog or message box.
        /// </summary>
        public override void OnShowUserScreen()
        {

            if (bSuppressOnShowEvent)
                return;

            _Server.ToolTable.LoadFromKernel();
            _Server.ToolContainersTable.LoadFromKernel();

            m_ToolTableHandler = new ToolTableHandler(_Server.ToolTable.GetToolTable(), _Server.ToolContainersTable.GetTable());
            toolsControl1.ToolTableHandler = m_ToolTableHandler;
            toolsControl1.ReloadToolTable();
            toolsControl1.Select();

        }

       


        /// <summary>
        /// The edit-related captions get an asterisk while the control reports unapplied changes.
        /// Button 4 and soft key 0 change meaning with the selected view: Tools, ContToolTable or
        /// any other view.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            fPanel.Buttons[0].ButtonText = toolsControl1.IsModified ? "Применить*" : "Применить";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = toolsControl1.IsModified ? "Возврат*" : "Возврат";

            bool bTools = toolsControl1.SelectedViewType == ToolsControl.ToolsControlView.Tools;
            bool bContToolTable = toolsControl1.SelectedViewType == ToolsControl.ToolsControlView.ContToolTable;

            fPanel.Buttons[1].ButtonText = "Загрузить...";
            fPanel.Buttons[2].ButtonText = "Сохранить...";

            fPanel.Buttons[3].ButtonText = "Загрузить из ЧПУ";
            if(bTools)
            {
                fPanel.Buttons[4].ButtonText = "Сбросить инструмент";
                // Resetting needs a selected tool. In the container view, clearing needs
                // SelectedContainerIndex >= 0, so an index of -1 disables it.
                fPanel.Buttons[4].ButtonEnabled = toolsControl1.SelectedTool != null;

            } else
            {
                fPanel.Buttons[4].ButtonText = "Очистить контейнер";
                fPanel.Buttons[4].ButtonEnabled = toolsControl1.SelectedContainerIndex >= 0;
            }

            fPanel.Buttons[5].ButtonText = bTools ? (toolsControl1.IsModified ? "Редактировать инструмент*" : "Редактировать инструмент") : ""; ;
            fPanel.Buttons[5].ButtonEnabled = toolsControl1.SelectedTool != null & bTools;
            fPanel.Buttons[6].ButtonText =  toolsControl1.IsModified ? "Таблица контейнеров*" : "Таблица контейнеров";

            
            if(bTools)
            {
                // Toggles between moving the selected tool out of its container and moving it into
                // one. It is enabled when either direction is possible.
                sPanel.Buttons[0].ButtonText = toolsControl1.IsToolInContSelected ? "Перенести в свободные" : "Перенести в контейнер";
                sPanel.Buttons[0].ButtonEnabled = toolsControl1.IsToolInContSelected || toolsControl1.CanMoveToolToContainer;
            } else
            {
                if (bContToolTable)
                {
                    if (toolsControl1.CanGoToToolInTable)
                    {
                        sPanel.Buttons[0].ButtonText = "Найти в таблице";
                        sPanel.Buttons[0].ButtonEnabled = true;
                    } else
                    {
                        sPanel.Buttons[0].ButtonText = "Перенести в контейнер";
                        sPanel.Buttons[0].ButtonEnabled = !toolsControl1.IsToolInContSelected;
                    }

                } else
                {
                    // In views other than Tools and ContToolTable, soft key 0 is blanked and
                    // disabled.
                    sPanel.Buttons[0].ButtonText = "";
                    sPanel.Buttons[0].ButtonEnabled = false;
                }
            }

            // Copy and paste are labelled and enabled only in the Tools view.
            sPanel.Buttons[2].ButtonText = bTools ? "Копировать" : "";
            sPanel.Buttons[2].ButtonEnabled = toolsControl1.CanCopy && bTools;

            sPanel.Buttons[3].ButtonText = bTools ? "Вставить" : "";
            sPanel.Buttons[3].ButtonEnabled = toolsControl1.CanPaste && bTools;

            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Tab,true);

            // Soft keys 1 and 4 send the standard up/down keys, so they follow the grid's move
            // capability.
            sPanel.Buttons[1].ButtonEnabled = toolsControl1.CanMoveUp;
            sPanel.Buttons[4].ButtonEnabled = toolsControl1.CanMoveDown;

            // The labels show only in the container-tool view. The enabled state comes straight
            // from the control in every view.
            sPanel.Buttons[5].ButtonText = bContToolTable ? "Позиция вверх" : "";
            sPanel.Buttons[5].ButtonEnabled = toolsControl1.CanShiftUp;
            sPanel.Buttons[6].ButtonText = bContToolTable ? "Позиция вниз" : "";
            sPanel.Buttons[6].ButtonEnabled = toolsControl1.CanShiftDown;

        
        }

        /// <summary>
        /// F-panel buttons: 0 applies edits, 1 and 2 load and save files, 3 reloads from the
        /// machine, 4 resets or clears, 5 edits a tool, 6 opens the container table, and the last
        /// one returns.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            if (button.Index == 0)
            {
                toolsControl1.ApplyToolTable();
            }

            else if (button.Index == 1)
            {
                // Set for the whole dialog and load sequence, then cleared to false afterwards
                // rather than restored.
                bSuppressOnShowEvent = true;
                OpenFileDialog oDlg = new OpenFileDialog();
                oDlg.Filter = "Файлы таблиц инструментов (*.ttbl_xml)|*.ttbl_xml|Файлы таблиц инструментов (*.ttbl_bin)|*.ttbl_bin";
                if (oDlg.ShowDialog() == DialogResult.OK)
                {
                    // FilterIndex is 1-based and follows the filter order: 1 selects the XML files
                    // and 2 the binary files.
                    if (oDlg.FilterIndex == 2)
                    {
                        if (_Server.ToolTable.Load(oDlg.FileName))
                        {
                            ToolTable_t loaded_table = _Server.ToolTable.GetToolTable();
                            string badIndexes = "";
                            // CheckAndFixTable returns false when tools overlap or share container
                            // positions. It removes those tools from containers in loaded_table
                            // and reports their indexes in badIndexes.
                            if (!ToolTableHandler.CheckAndFixTable(ref loaded_table, ref badIndexes))
                            {
                                ShowMessageBox("Логическая ошибка в данных таблицы.\nИнструменты перекрываются или занимают одни и те же позиции в контейнере.\nСоответствующие инструменты автоматически удалены из контейнеров.\nИндексы инструментов в таблице:\n" + badIndexes, MessageBoxButtons.OK);
                                // Written back only when something was fixed, because the server
                                // already holds the table read by Load.
                                _Server.ToolTable.SetToolTable(loaded_table);
                            }
                            RefreshOnDataChanged(true);
                        }
                        else
                        {
                            ShowMessageBox("Ошибка при загрузке таблицы инструментов", MessageBoxButtons.OK);
                        }
                    } else
                    {
                        // загрузка из XML файла
                        ToolTable_t new_table = ToolTableData.CreateDefaultToolTable();
                        if (PcNcSaveLoad.LoadXml(new_table, oDlg.FileName))
                        {
                            string badIndexes = "";
                            if (!ToolTableHandler.CheckAndFixTable(ref new_table, ref badIndexes))
                            {
                                ShowMessageBox("Логическая ошибка в данных таблицы.\nИнструменты перекрываются или занимают одни и те же позиции в контейнере.\nСоответствующие инструменты автоматически удалены из контейнеров.\nИндексы инструментов в таблице:\n" + badIndexes, MessageBoxButtons.OK);
                            }
                            _Server.ToolTable.SetToolTable(new_table);
                            RefreshOnDataChanged(true);
                        }
                        else
                        {
                            ShowMessageBox("Ошибка при загрузке таблицы инструментов", MessageBoxButtons.OK);
                        }
                    }
                }

                bSuppressOnShowEvent = false;
            }
            else if (button.Index == 2)
            {
                bSuppressOnShowEvent = true;
                SaveFileDialog oDlg = new SaveFileDialog();
                oDlg.Filter = "Файлы таблиц инструментов (*.ttbl_xml)|*.ttbl_xml|Файлы таблиц инструментов (*.ttbl_bin)|*.ttbl_bin";
                if (oDlg.ShowDialog() == DialogResult.OK)
                {
                    if (oDlg.FilterIndex == 2)
                    {
                        // Applies pending edits first, so the saved file holds what the user sees.
                        toolsControl1.ApplyToolTable();
                        if (!_Server.ToolTable.SaveAs(oDlg.FileName))
                            ShowMessageBox("Не удалось сохранить таблицу в файл", MessageBoxButtons.OK);
                    }
                    else
                    {
                        toolsControl1.ApplyToolTable();
                        if (!PcNcSaveLoad.SaveXml(_Server.ToolTable.GetToolTable(), oDlg.FileName, true))
                            ShowMessageBox("Не удалось сохранить таблицу в файл", MessageBoxButtons.OK);
                    }
                }

                bSuppressOnShowEvent = false;
            }

            else if (button.Index == 3)
            {
                // A successful reload forces a refresh, since the user asked for the machine's
                // table even when it matches the current one.
                if (_Server.ToolTable.LoadFromKernel() == EvvaVo.ErrorCodes.NoError)
                {
                    RefreshOnDataChanged(true);
                }   else
                {
                    ShowMessageBox("Не удалось загрузить таблицу из станка", MessageBoxButtons.OK);
                }


            }

            else if (button.Index == 4)
            {
                if(toolsControl1.SelectedViewType == ToolsControl.ToolsControlView.Tools)
                {
                    if (ShowMessageBox("Все параметры инструмента будут обнулены", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
                    {
                        toolsControl1.EraseSelectedTool();
                    }
                } else
                {
                    if (ShowMessageBox("Все инструменты будут удалены из контейнера", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK)
                    {
                        toolsControl1.ClearContainer();
                    }
                }
 

            }
            else if (button.Index == 5)
            {
                if (toolsControl1.SelectedTool == null)
                    return ;

                // The answer is ignored: the editor opens whether or not the edits were applied.
                AskForCommit();

                ToolHandler editHandler = toolsControl1.SelectedTool;

                ToolEditScreen dlg = new ToolEditScreen(_Server, ref m_ToolTableHandler, editHandler.tool_index, 0, false);
                dlg.Show();
            }

            else if (button.Index == 6)
            {
                AskForCommit();
                ToolContainersScreen dlg = new ToolContainersScreen();
                dlg.Show();

            } else if (button.Index == button.ParentPanel.Buttons.Length-1)
            {
                // When the user declined to save, the kernel table is reloaded.
                // OnToolTableDataChanged then refreshes the handler only if that table differs
                // from it.
                if(!AskForCommit())
                {
                    if( _Server.ToolTable.LoadFromKernel() == ErrorCodes.NoError)
                        OnToolTableDataChanged();
                }

                Close();

            }


        }

        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            if (button.Index == 0)
            {
                if (toolsControl1.SelectedViewType == ToolsControl.ToolsControlView.Tools)
                {
                    if (toolsControl1.IsToolInContSelected)
                    {
                        toolsControl1.MoveSelectedToolToFree();
                    }
                    else
                    {
                        toolsControl1.MoveSelectedToolToContainer();
                    }


                } else if (toolsControl1.SelectedViewType == ToolsControl.ToolsControlView.ContToolTable)
                {

                    if (toolsControl1.CanGoToToolInTable)
                    {
                        toolsControl1.GoToToolInTable();
                    }  else
                    {
                        toolsControl1.MoveSelectedToolToContainer();
                    }
             
                }

            }
            else if (button.Index == 2)
            {
                toolsControl1.CopyTool();
                UpdatePanels();
            }
            else if (button.Index == 3)
            {
                toolsControl1.PasteTool();
                UpdatePanels();
            }
            else if (button.Index == 1 || button.Index == 4 || button.Index==7)
            {
                string sKeys;
                if (ButtonHelpers.OnStandartSButtonClicked(button, out sKeys))
                {
                    if (sKeys != "")
                    {
                        toolsControl1.SendKeysToControl(sKeys);
                    }
                }
            }
            else if (button.Index == 5)
            {
                toolsControl1.ShiftTool(true);
            }
            else if (button.Index == 6)
            {
                toolsControl1.ShiftTool(false);
            }

            // Runs after every soft key. For copy and paste this is the second refresh.
            UpdatePanels();

        }





        public override void TabButtonPress()
        {
            // The Tab button switches the control's active table. The argument passed is null.
            toolsControl1.ChangeActiveTable(null);
        }

        public override void ReturnFocus()
        {
            ;
        }


    }
}
