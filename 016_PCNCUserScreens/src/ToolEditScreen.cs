/*
 * Edits one entry of the machine tool table and sends it to the machine. The constructor loads a
 * deep copy of the selected tool into the embedded edit control, so the table entry changes only
 * when ConfirmTool writes a new copy back through the server and calls SendToKernel. Each edit
 * event re-compares the control's tool with the stored entry and sets _DifferTools, which adds
 * asterisks to the F button labels. The F buttons apply changes, add or delete cutting edges, step
 * between edges and step between tools in the range 0 to 255. When there are unsaved changes,
 * switching tools or leaving the screen first asks whether to save.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Пользовательский экран редактирования параметров инструмента
    /// </summary>
    public class ToolEditScreen : BaseUserScreen
    {
        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public ToolEditScreen(AbstractServer server, ref ToolTableHandler toolTableHandler, int toolIndex, int edgeIndex = 0, bool onlyActiveTool = false)
        {
            // StandartLastButton is cleared so the last F button can act as the custom "Возврат"
            // button handled in OnFPanelButtonClicked.
            StandartLastButton = false;
            _server = server;
            InitializeComponent();
            _ToolTableHandler = toolTableHandler;
            _ToolIndex = toolIndex;
            // The caller passes a zero-based edge index, but the screen keeps a one-based edge
            // number, so edgeIndex 0 becomes edge 1.
            _CuttingEdgeNumber = edgeIndex + 1;
            _DifferTools = false;
            _onlyActiveTool = onlyActiveTool;
            toolEditControl1.OnlyActiveTool = onlyActiveTool;
            // The error handler is attached before ShowTool, but the change handler is attached
            // only after it, so any change event raised while ShowTool loads the tool does not
            // reach toolEditControl1_eventOnToolEditChanged.
            toolEditControl1.eventOnToolEditDataError += toolEditControl1_eventOnToolEditDataError;
            ShowTool();
            toolEditControl1.eventOnToolEditChanged += toolEditControl1_eventOnToolEditChanged;
            toolEditControl1.FocusedControlChanged += toolEditControl1_FocusedControlChanged;
            // Records the control that has focus at start; toolEditControl1_FocusedControlChanged
            // updates it afterwards.
            _CatchFocusControl = toolEditControl1.FocusedControl;
        }

        #region Обработчик FocusedControlChanged

        private void toolEditControl1_FocusedControlChanged(object sender, ToolEditControl.FocusedControlChangedEventArgs e)
        {
            _CatchFocusControl = e.Control;
        }
        #endregion
        #region Некорректные данные

        /// <summary>
        /// Runs when the edit control reports invalid input; the message stays until a later action
        /// sets HelpText back to a single space.
        /// </summary>
        private void toolEditControl1_eventOnToolEditDataError()
        {
            HelpText = "Введены неверные данные";
        }

        #endregion Некорректные данные

        #region Проверка на изменение настроек

		/// <summary>
        /// Создаёт точную копию объекта (не ссылку)
        /// </summary>
        /// <param name="obj"> - объект, который мы копируем</param>
        /// <returns>Возвращает копию объекта</returns>
        protected static object DeepClone(object obj)
        {
            // Copies the object by serializing it into a memory stream and reading it back, so the
            // object graph must be serializable by BinaryFormatter.
            object objResult = null;

            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                // The stream is rewound after Serialize, because otherwise Deserialize would start
                // reading at the end of the written data.
                ms.Position = 0;
                objResult = bf.Deserialize(ms);
            }
            return objResult;
        }
		
        /// <summary>
        /// Проверяет является ли внесённый инструмент различным.
        /// </summary>
        /// <returns> Флаг имеются ли отличия</returns>
        protected bool CheckDifTools()
        {
            // Compares the stored table entry with the tool currently shown in the control; equal
            // tools mean there are no unsaved changes.
            if (ToolTableData.EqualTools(_ToolTableHandler._ToolTable.Tools[_ToolIndex], toolEditControl1.GetTool()))
            {
                return false;
            }
            return true;
        }

        #endregion Проверка на изменение настроек

		
        #region Применить изменения (кнопка F1)

        /// <summary>
        /// Применяет внесённые в элементы управления параметры инструмента
        /// </summary>
        protected void ConfirmTool()
        {
            // The flag is cleared before the panels are refreshed, so the asterisks are removed
            // from the labels.
            _DifferTools = false;
            UpdatePanels();
            // The control's edge number is one-based, so 1 is subtracted to get the group index
            // (edge 2 gives index 1).
            toolEditControl1.GetToolParamByGroup(toolEditControl1.CuttingEdgeNumber - 1);

            // A fresh copy goes into the table, so further edits in the control do not change the
            // stored entry until the next confirm.
            var toolParam = (ToolParam_t)DeepClone(toolEditControl1.GetTool());

            _server.ToolTable.SetTool(toolParam, _ToolIndex);
            // If sending to the kernel fails, the user gets a message, but _DifferTools has
            // already been cleared above.
            if (_server.ToolTable.SendToKernel() != ErrorCodes.NoError)
            {
                PCNCMessageBox.Show("Не удалось сохранить изменения в станке");
            }
            // Resets the help line, which also clears any invalid-data message.
            HelpText = " ";
        }

        #endregion Применить изменения (кнопка F1)

		
        #region Обработчик изменения режущей кромки

        /// <summary>
        /// The difference is recomputed on every edit, so reverting a value to its stored state
        /// removes the asterisks again.
        /// </summary>
        private void toolEditControl1_eventOnToolEditChanged()
        {
            if (CheckDifTools())
            {
                _DifferTools = true;
                UpdatePanels();
            }
            else
            {
                _DifferTools = false;
                UpdatePanels();
            }
            HelpText = " ";
        }
        #endregion
		
        /// <summary>
        /// Инициализирует связанные с окном контроллеры из списка контроллеров _ChildControls
        /// Функция вызывается после Application.EnableVisualStyles() поэтому в ней возможна работа с
        /// визуальными контроллерами
        /// </summary>
        /// <param name="server">Интерфейс управления сервером</param>
        /// <param name="activate">если true, контроллер активен</param>
        /// <returns>ErrorCodes.ERROR - ошибка, нужно выходить в предыдущее меню,</returns>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // Registers the edit control as a child after the base initialization; the method
            // returns NoError whatever the base call returned.
            base.InitControl(server, activate);

            _ChildControls.Add(toolEditControl1);
            return (ErrorCodes.NoError);
        }


        /// <summary>
        /// Обновляет информацию о доступных кнопках, обнавляет текст во всплывающих подсказках
        /// </summary>
        /// <param name="fPanel">Панель с кнопками F</param>
        /// <param name="mPanel">Панель с кнопками M</param>
        /// <param name="sPanel">Панель с кнопками S</param>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            // While unsaved changes exist, the labels of the buttons that can lose them (Apply,
            // previous and next tool, return) carry an asterisk.
            if (_DifferTools)
            {
                fPanel.Buttons[0].ButtonText = "Применить*";
                fPanel.Buttons[5].ButtonText = "Предыдущий инструмент*";
                fPanel.Buttons[6].ButtonText = "Следующий инструмент*";
                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат*";
            }
            else
                if (!_DifferTools)
                {
                    fPanel.Buttons[0].ButtonText = "Применить";
                    fPanel.Buttons[5].ButtonText = "Предыдущий инструмент";
                    fPanel.Buttons[6].ButtonText = "Следующий инструмент";
                    fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
                }

            // Tool indexes range from 0 to 255, so previous is disabled at 0 and next at 255.
            fPanel.Buttons[5].ButtonEnabled = _ToolIndex > 0;
            fPanel.Buttons[6].ButtonEnabled = _ToolIndex < 255;

            fPanel.Buttons[3].ButtonText = "Предыдущая режущая кромка";
            // The edge number runs from 1 to CuttingEdgeCount; these enable states are the only
            // bound on NextCuttingEdge and PrevCuttingEdge.
            fPanel.Buttons[3].ButtonEnabled = _CuttingEdgeNumber > 1;
            fPanel.Buttons[4].ButtonText = "Следующая режущая кромка";
            fPanel.Buttons[4].ButtonEnabled = _CuttingEdgeNumber < toolEditControl1.CuttingEdgeCount;

            fPanel.Buttons[1].ButtonText = "Удалить режущую кромку";
            // Deleting is allowed only while more than one edge remains and adding only while
            // fewer than four exist, so a tool keeps between 1 and 4 edges.
            fPanel.Buttons[1].ButtonEnabled = toolEditControl1.CuttingEdgeCount > 1;

            fPanel.Buttons[2].ButtonText = "Добавить режущую кромку";
            fPanel.Buttons[2].ButtonEnabled = toolEditControl1.CuttingEdgeCount < 4;

            // The arrow and page keys on the S panel are forwarded to the edit control through
            // OnSPanelButtonClicked.
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageDown, true);

            sPanel.Buttons[0].ButtonText = "Сменить группу";
            sPanel.Buttons[0].ButtonEnabled = true;
            // In active-tool mode the labels are cleared and the buttons are disabled here.
            if (_onlyActiveTool)
            {
                // In this mode Apply, edge stepping and Return stay available, while edge
                // add/delete, tool switching and group change are blanked.
                fPanel.Buttons[1].ButtonText = "";
                fPanel.Buttons[1].ButtonEnabled = false;
                fPanel.Buttons[2].ButtonText = "";
                fPanel.Buttons[2].ButtonEnabled = false;
                fPanel.Buttons[5].ButtonText = "";
                fPanel.Buttons[5].ButtonEnabled = false;
                fPanel.Buttons[6].ButtonText = "";
                fPanel.Buttons[6].ButtonEnabled = false;
                sPanel.Buttons[0].ButtonText = "";
                sPanel.Buttons[0].ButtonEnabled = false;
            }
        }

        
        /// <summary>
        /// Обработка нажатия кнопок на панели F
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            // Dispatches by button index: 0 applies, 1 and 2 delete or add an edge, 3 and 4 step
            // edges, 5 and 6 step tools, and the last button returns.
            if (button.Index == 0) // F1
            {
                ConfirmTool();
            }
            else
                if (button.Index == 1) // F 2
                {
                    DeleteCuttingEdge();
                    UpdatePanels();
                }
                else
                    if (button.Index == 2) // F 3
                    {
                        AddCuttingEdge();
                        UpdatePanels();
                    }
                    else
                        if (button.Index == 3) // F4
                        {
                            PrevCuttingEdge();
                            UpdatePanels();
                            HelpText = " ";
                        }
                        else
                            if (button.Index == 4) // F 5
                            {
                                NextCuttingEdge();
                                UpdatePanels();
                                HelpText = " ";
                            }
                            else
                                if (button.Index == 5) // F 6
                                {
                                    // The prompt appears only when there are unsaved changes;
                                    // answering No discards them, because PrevTool reloads the
                                    // next tool from the table through ShowTool.
                                    if (_DifferTools && ((PCNCMessageBox.Show("Сохранить внесённые изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)))
                                    {
                                        ConfirmTool();
                                    }
                                    // At tool 0 PrevTool does nothing, so the screen keeps the
                                    // current tool.
                                    PrevTool();
                                    UpdatePanels();
                                    HelpText = " ";
                                }
                                else
                                    if (button.Index == 6) // F 7
                                    {
                                        if (_DifferTools && ((PCNCMessageBox.Show("Сохранить внесённые изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)))
                                        {
                                            ConfirmTool();
                                        }
                                        NextTool();
                                        UpdatePanels();
                                        HelpText = " ";
                                    }
                                    else
                                        if (button.Index == button.ParentPanel.Buttons.Length - 1) // F 9
                                        {
                                            if (_DifferTools && ((PCNCMessageBox.Show("Сохранить внесённые изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes)))
                                            {
                                                ConfirmTool();
                                            }
                                            // The screen closes after the optional save, whether
                                            // the user chose to save or not.
                                            Close();
                                        }
        }

        /// <summary>
        /// Обработка нажатия кнопок на панели S
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            // S1 switches the parameter group; every other S button is mapped by ButtonHelpers to
            // a key string, and an empty string means no key is sent.
            if (button.Index == 0) // S1
            {
                toolEditControl1.ChangeGroup();
            }
            else
                #region Стандартные кнопки

                if (ButtonHelpers.OnStandartSButtonClicked(button, out string key) && key != "")
                {
                    toolEditControl1.SendKeysToControl(key);
                }

            #endregion Стандартные кнопки

        }


        /// <summary>
        /// Функция обработки события при нажатии клавиши Tab в модальном окне
        /// </summary>
        public override void TabButtonPress()
        {
            // "{TAB}" uses SendKeys notation, so the edit control receives a Tab keystroke.
            toolEditControl1.SendKeysToControl("{TAB}");
        }

        #region Методы управления инструментом

        /// <summary>
        /// Отображает на экране выбранный инструмент
        /// </summary>
        private void ShowTool()
        {
            // Indexes outside 0 to 255 leave the control showing whatever it held before.
            if ((_ToolIndex >= 0) && (_ToolIndex < 256))
            {
                toolEditControl1.CuttingEdgeNumber = _CuttingEdgeNumber;
                // The control gets a deep copy, so edits stay out of the table until ConfirmTool
                // runs.
                toolEditControl1.SetTool((ToolParam_t)DeepClone(_ToolTableHandler._ToolTable.Tools[_ToolIndex]), _ToolIndex, _ToolTableHandler);
                _DifferTools = false;
            }
        }

        /// <summary>
        /// Переключает экран на следующий инструмент
        /// </summary>
        private void NextTool()
        {
            if (_ToolIndex < 255)
            {
                _ToolIndex++;
                // A newly shown tool always starts at its first cutting edge.
                _CuttingEdgeNumber = 1;
                ShowTool();
            }
        }

        /// <summary>
        /// Переключает экран на предыдущий инструмент
        /// </summary>
        private void PrevTool()
        {
            if (_ToolIndex > 0)
            {
                _ToolIndex--;
                _CuttingEdgeNumber = 1;
                ShowTool();
            }
        }

        /// <summary>
        /// Сделать режущей кромкой следующую.
        /// </summary>
        private void NextCuttingEdge()
        {
            // There is no bound check here; F5 is enabled only while the number is below
            // CuttingEdgeCount.
            _CuttingEdgeNumber++;
            toolEditControl1.SetCurrentCuttingEdge(_CuttingEdgeNumber, true);
            UpdatePanels();
        }

        /// <summary>
        /// Сделать режущей кромкой предыдущую. 
        /// </summary>
        private void PrevCuttingEdge()
        {
            // There is no bound check here either; F4 is enabled only while the number is above 1.
            _CuttingEdgeNumber--;
            toolEditControl1.SetCurrentCuttingEdge(_CuttingEdgeNumber, true);
            UpdatePanels();
        }

        /// <summary>
        /// Добавить одну новую режущую кромку с параметрами по умолчанию.
        /// </summary>
        private void AddCuttingEdge()
        {
            toolEditControl1.AddCuttingEdge();
            // The edge count after adding becomes the selected edge: with 2 edges, adding one
            // selects edge 3.
            _CuttingEdgeNumber = toolEditControl1.CuttingEdgeCount;
            toolEditControl1.SetCurrentCuttingEdge(_CuttingEdgeNumber, true);
            UpdatePanels();
        }

        /// <summary>
        /// Удаляет текущую режущую кромку из инструмента.
        /// </summary>
        private void DeleteCuttingEdge()
        {
            toolEditControl1.DeleteCuttingEdge(_CuttingEdgeNumber);
            // Deleting the last edge moves the selection back one (edge 3 of 3 becomes edge 2 of
            // 2); deleting an earlier edge keeps the same number, which now refers to the
            // following edge.
            if (_CuttingEdgeNumber > toolEditControl1.CuttingEdgeCount)
                _CuttingEdgeNumber--;
            // Guards against an edge number of 0, so at least edge 1 is always selected.
            if (_CuttingEdgeNumber == 0)
                _CuttingEdgeNumber = 1;
            toolEditControl1.SetCurrentCuttingEdge(_CuttingEdgeNumber, false);
            UpdatePanels();
        }

        #endregion Методы управления инструментом

        #region Код, автоматически сгенерированный конструктором компонентов

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Значение true, если управляемые ресурсы должны быть удалены; иначе — false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only when called from Dispose(), not from a finalizer,
            // and then lets the base class release its resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ToolEditScreen));
            toolEditControl1 = new ToolEditControl();
            SuspendLayout();
            // 
            // toolEditControl1
            // 
            toolEditControl1.Active = false;
            toolEditControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            toolEditControl1.BackColor = System.Drawing.SystemColors.Control;
            toolEditControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            toolEditControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            toolEditControl1.ControlFontLargeSize = 1.25F;
            toolEditControl1.ControlFontSmallSize = 0.75F;
            toolEditControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            toolEditControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            toolEditControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            toolEditControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            toolEditControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            toolEditControl1.HeaderBackColor = System.Drawing.Color.Empty;
            toolEditControl1.HeaderFont = null;
            toolEditControl1.HeaderForeColor = System.Drawing.Color.Empty;
            toolEditControl1.Location = new System.Drawing.Point(0, 0);
            toolEditControl1.Name = "toolEditControl1";
            toolEditControl1.Padding = new System.Windows.Forms.Padding(1);
            toolEditControl1.Size = new System.Drawing.Size(446, 285);
            toolEditControl1.TabIndex = 0;
            toolEditControl1.TabStop = false;
            // 
            // ToolEditScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            Controls.Add(toolEditControl1);
            Name = "ToolEditScreen";
            Size = new System.Drawing.Size(446, 285);
            ResumeLayout(false);

        }

        private IContainer components;
        /// <summary>
        /// The embedded editor that holds the working copy of the tool and raises the change, error
        /// and focus events used above.
        /// </summary>
        private ToolEditControl toolEditControl1;

        #endregion Код, автоматически сгенерированный конструктором компонентов

        #region Поля

        protected AbstractServer _server;
        protected AbstractChannel _channel;
        protected ToolTableHandler _ToolTableHandler;
        /// <summary>
        /// Zero-based index into the tool table, kept between 0 and 255 by NextTool, PrevTool and
        /// the button states.
        /// </summary>
        protected int _ToolIndex;
        /// <summary>
        /// One-based number of the selected cutting edge, kept between 1 and the control's
        /// CuttingEdgeCount.
        /// </summary>
        protected int _CuttingEdgeNumber;
        /// <summary>
        /// True while the tool in the control differs from the stored table entry; it drives the
        /// asterisks and the save prompts.
        /// </summary>
        protected bool _DifferTools;
        /// <summary>
        /// Set once in the constructor; it hides the buttons that would change the tool's structure
        /// or switch tools.
        /// </summary>
        private bool _onlyActiveTool;
        #endregion Поля
    }
}
