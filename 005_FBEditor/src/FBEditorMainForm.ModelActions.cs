using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EvvaVo;
using FBComponents;
using FBViewer;
using SoftPlcLogger;
using SoftPlcVisualizationTurningMachine;

namespace FBEditor
{
    public partial class FBEditorMainForm : Form
    {
        /// <summary>
        /// Идёт отладка модели debugModel: значения объектов из ядра показываются на её контактах
        /// </summary>
        protected bool debugModelOn;

        #region Правка активного документа

        /// <summary>
        /// Активный документ можно менять: он есть, не заблокирован отладкой и не является
        /// просмотром пользовательского блока
        /// </summary>
        protected virtual bool canEditActiveDocument()
        {
            return activeDocument != null && !activeDocument.IsLocked() && activeDocument.TypeDocument != TypeFBDocument.FBL_Library_View;
        }

        protected virtual void Cut()
        {
            if (!canEditActiveDocument())
                return;
            activeDocument.Cut();
            updatePropertyGrid();
        }

        protected virtual void Paste()
        {
            if (!canEditActiveDocument())
                return;
            activeDocument.Paste();
            updatePropertyGrid();
        }

        protected virtual void removeSelectedObjects()
        {
            if (!canEditActiveDocument())
                return;
            activeDocument.DeleteSelectedObjects();
            updateListObjects();
            updatePropertyGrid();
        }

        /// <summary>
        /// Отписка формы от событий активного документа (подписка - в changeActiveFbDocument)
        /// </summary>
        protected virtual void UnsubscribeFromEventsActiveDocument()
        {
            if (activeDocument == null)
                return;
            // Call this before activeDocument is replaced. Otherwise the old document keeps
            // raising its events into this form, and it can no longer be reached to unsubscribe.
            activeDocument.ChangeDocument -= PlcEditorOnChangeFbDocument;
            activeDocument.PlcObjectClick -= activeFbDocument_PlcObjectClick;
            // Either handler may be absent, so each is checked before unsubscribing.
            if (activeDocument.ModelHandler != null)
                activeDocument.ModelHandler.ChangedListObjects -= plcModel_ChangedListObjects;
            if (activeDocument.GraphModelHandler != null)
                activeDocument.GraphModelHandler.ChangeSelectedPlcObjects -= graphHandler_ChangeSelectedBlocks;
        }

        #endregion

        #region Проверка моделей и библиотек

        /// <summary>
        /// Модель объектов пользовательского блока библиотеки: работает с его собственным списком
        /// объектов, так что правки модели меняют блок
        /// </summary>
        protected virtual ModelStorageHandler getModelForUserBlock(UserBlockGraphFull userBlockGraphFull)
        {
            ModelStorageHandler model = new ModelStorageHandler(componentsManager);
            model.SetListPlcObjects(userBlockGraphFull.ListGraphPlcObjects);
            return model;
        }

        /// <summary>
        /// Нет ли повторяющихся идентификаторов во всех открытых документах и блоках библиотеки
        /// </summary>
        protected virtual bool verifyAllModelsAndLibs()
        {
            bool result = true;
            foreach (IPLC_Editor editor in GetAllPlcEditors())
                result &= editor.VerifyModel();
            foreach (UserBlockGraphFull userBlock in componentsManager.ListUserObjects)
                result &= getModelForUserBlock(userBlock).VerifyModelByDublicateIDs();
            return result;
        }

        protected virtual bool fixIDsInAllModelsAndLibs()
        {
            bool result = true;
            foreach (IPLC_Editor editor in GetAllPlcEditors())
                result &= editor.FixIDsObjects();
            foreach (UserBlockGraphFull userBlock in componentsManager.ListUserObjects)
            {
                ModelStorageHandler model = getModelForUserBlock(userBlock);
                // Only blocks that actually contain duplicates are fixed and updated; the other
                // blocks keep their IDs.
                if (!model.VerifyModelByDublicateIDs())
                {
                    result &= model.FixIDsObjects();
                    userBlock.UpdateListsPlcObjects();
                }
            }
            // IDs may have changed in any open document, so all views are refreshed.
            refreshAll();
            return result;
        }

        /// <summary>
        /// Топологическая сортировка активного документа: порядок выполнения блоков по связям
        /// </summary>
        protected virtual ModelSorterStatistics TopologicalModelSorting()
        {
            // A document that cannot be edited is not sorted; empty statistics are returned
            // instead.
            if (!canEditActiveDocument())
                return new ModelSorterStatistics();
            ModelSorterStatistics statistics = activeDocument.ModelHandler.SortModelObjects();
            // The document is marked changed only when sorting succeeded, but it is redrawn in
            // either case.
            if (statistics.result)
                activeDocument.SetStatusDocumentChange(true);
            activeDocument.DrawAll();
            return statistics;
        }

        #endregion

        #region Модель в ядре

        /// <summary>
        /// Передать модель активного проекта в ядро: через временный файл, или (byFile) через файл,
        /// выбранный пользователем и остающийся у него
        /// </summary>
        protected virtual void sendPlcModelToKernel(bool byFile)
        {
            if (activeDocument == null || activeDocument.TypeDocument != TypeFBDocument.FBV_Project)
                return;
            // A model with repeated IDs is never sent to the kernel; the message points to the
            // menu command that fixes them.
            if (!activeDocument.VerifyModel())
            {
                AddLogMessage(PlcMsgType.Warning, "Передача модели в ядро",
                    "В модели повторяются идентификаторы объектов. Исправьте их: Модель -> Исправить повторяемость идентификаторов", true);
                return;
            }
            // Without byFile, every transfer writes to the same path in the temp folder.
            string fileName = Path.Combine(Path.GetTempPath(), PcNcConstants.ModelFileKernelName);
            if (byFile)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Модель ПЛК для ядра (*.bin)|*.bin";
                sfd.FileName = activeDocument.GetShortFileName();
                // Cancelling the save dialog aborts the whole transfer, including any stop of
                // debugging.
                if (sfd.ShowDialog() != DialogResult.OK)
                    return;
                fileName = sfd.FileName;
            }
            // Debugging is tied to the model currently in the kernel, so it ends before a new
            // model is sent.
            if (debugModelOn)
                stopDebugModel();
            // The handler's model is set to the active document before the send call.
            plcKernelHandler.PlcModel = activeDocument.ModelHandler;
            ErrorCodes err = plcKernelHandler.SendPlcModelToKernel(fileName);
            if (fbSettings.ShowTransferInformation)
            {
                frmTransferData.AddText("Передача модели " + activeDocument.GetFullFileName() + " в ядро (" + fileName + "): " + err.ToString());
                frmTransferData.Show();
            }
            UpdateModelState();
        }

        protected virtual void startPlcModel()
        {
            // Unlike pause and stop, starting the model asks for no confirmation.
            plcKernelHandler.PlcModelRun();
            UpdateModelState();
        }

        protected virtual void pausePlcModel()
        {
            if (!confirmPauseStopModel("Приостановить выполнение модели в ядре?"))
                return;
            plcKernelHandler.PlcModelPause();
            UpdateModelState();
        }

        protected virtual void stopPlcModel()
        {
            if (!confirmPauseStopModel("Остановить выполнение модели в ядре?"))
                return;
            plcKernelHandler.PlcModelStop();
            UpdateModelState();
        }

        /// <summary>
        /// Подтверждение паузы/останова, если оно включено в настройках
        /// </summary>
        protected virtual bool confirmPauseStopModel(string question)
        {
            // With confirmation turned off this returns true and the message box is never shown,
            // because || short-circuits.
            return !fbSettings.ShowMessagePauseStopModel
                || MessageBox.Show(question, "Модель ПЛК", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// Включить отладку активного проекта: модель в ядре должна выполняться и совпадать с
        /// документом (по коду модели). Документ на время отладки блокируется.
        /// </summary>
        protected virtual void requestTurnOnModelDebug()
        {
            if (activeDocument == null || activeDocument.TypeDocument != TypeFBDocument.FBV_Project)
                return;
            SoftPlcStates state;
            ulong modelId;
            plcKernelHandler.GetPlcModelState(out state);
            // Debugging needs a running model; a paused or stopped one is rejected.
            if (state != SoftPlcStates.SOFT_PLC_RUN_C)
            {
                AddLogMessage(PlcMsgType.Warning, "Отладка модели", "Модель в ядре не выполняется: отладка невозможна", true);
                return;
            }
            // If reading the kernel model ID fails, the IDs are not compared and the request is
            // rejected.
            if (plcKernelHandler.GetModelIdInKernel(out modelId) != ErrorCodes.NoError || modelId != activeDocument.ModelHandler.UniqueModelCode)
            {
                AddLogMessage(PlcMsgType.Warning, "Отладка модели", "Модель в ядре отличается от документа: передайте модель в ядро или получите её из ядра", true);
                return;
            }
            // The document is stored first, then locked, so it cannot be edited while kernel
            // values are written into its model.
            debugModel = activeDocument;
            debugModelOn = true;
            debugModel.Lock();
            updateKernelUpdatingModel(debugModel);
            UpdateModelState();
        }

        protected virtual void stopDebugModel()
        {
            debugModelOn = false;
            debugModel = null;
            // Kernel writes are switched off before the editors are unlocked. Every editor is
            // unlocked, not only the one that was debugged.
            plcKernelHandler.AllowUpdateModel = false;
            UnlockAllEditors();
            DebugToolStripButton.Checked = false;
        }

        /// <summary>
        /// Значения из ядра пишутся в модель данного редактора
        /// </summary>
        protected virtual void updateKernelUpdatingModel(IPLC_Editor plcEditor)
        {
            // Only one model receives kernel values at a time; this replaces whatever model was
            // set before.
            plcKernelHandler.PlcModel = plcEditor.ModelHandler;
            plcKernelHandler.AllowUpdateModel = true;
        }

        #endregion

        #region Переменные блоков входов/выходов

        /// <summary>
        /// Привязка блока входа/выхода к переменной документа: выбор из таблицы переменных
        /// </summary>
        protected virtual void showFormForBindVar(BlockGraph blockGraph)
        {
            // Only input/output blocks can be bound. Any other block, or a document that cannot be
            // edited, is ignored.
            InOutBlock inOutBlock = blockGraph == null ? null : blockGraph.Model as InOutBlock;
            if (inOutBlock == null || !canEditActiveDocument())
                return;
            VarTableControl varTable = new VarTableControl { Dock = DockStyle.Fill };
            varTable.InititalizeStoreForView(activeDocument.VariableStore);
            varTable.ReadOnly = true;
            Form form = new Form { Text = "Привязка к переменной: " + inOutBlock.Name, ClientSize = new Size(740, 420), StartPosition = FormStartPosition.CenterParent };
            FlowLayoutPanel panelButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
            panelButtons.Controls.Add(new Button { Text = "Отмена", DialogResult = DialogResult.Cancel });
            // Unbind is offered only when the block is already bound.
            panelButtons.Controls.Add(new Button { Text = "Отвязать", DialogResult = DialogResult.No, Enabled = inOutBlock.BindToVar });
            panelButtons.Controls.Add(new Button { Text = "Привязать", DialogResult = DialogResult.OK });
            form.Controls.Add(varTable);
            form.Controls.Add(panelButtons);
            DialogResult result = form.ShowDialog(this);
            // The selection is read after the dialog closes, while the hidden form and its table
            // still exist.
            List<IoVar> selected = varTable.GetSelectedIo();
            // Binding needs exactly one selected variable. OK with none or several selected,
            // Cancel, or closing the window all reach the final return and leave the document
            // unmarked.
            if (result == DialogResult.OK && selected.Count == 1)
                activeDocument.VariableStore.BindBlockToVar(inOutBlock, selected[0]);
            else if (result == DialogResult.No)
                activeDocument.VariableStore.UnbindBlockFromVar(inOutBlock);
            else
                return;
            activeDocument.SetStatusDocumentChange(true);
            activeDocument.DrawAll();
            PropertyGridPlcModel.Refresh();
        }

        /// <summary>
        /// Создать переменную документа по блоку входа/выхода и привязать блок к ней
        /// </summary>
        protected virtual void showFormForCreateVar(BlockGraph blockGraph)
        {
            InOutBlock inOutBlock = blockGraph == null ? null : blockGraph.Model as InOutBlock;
            if (inOutBlock == null || !canEditActiveDocument())
                return;
            VariableStore variableStore = activeDocument.VariableStore;
            variableStore.AddVarFromIoBlock(inOutBlock);
            // The new variable is looked up by the block's name. If no variable has that name,
            // nothing is bound and the document is not marked changed.
            IoVar ioVar = variableStore.GetIoVarByName(inOutBlock.Name);
            if (ioVar == null)
                return;
            variableStore.BindBlockToVar(inOutBlock, ioVar);
            activeDocument.SetStatusDocumentChange(true);
            activeDocument.DrawAll();
            PropertyGridPlcModel.Refresh();
        }

        #endregion

        #region Прочие события формы

        private void tabControlDocuments_DrawItem(object sender, DrawItemEventArgs e)
        {
            TabPage tabPage = tabControlDocuments.TabPages[e.Index];
            // In the owner-drawn tabs, the selected tab is shown in bold.
            Font font = e.Index == tabControlDocuments.SelectedIndex ? new Font(e.Font, FontStyle.Bold) : e.Font;
            e.DrawBackground();
            TextRenderer.DrawText(e.Graphics, tabPage.Text, font, e.Bounds, SystemColors.ControlText);
        }

        private void tabControlDocuments_MouseClick(object sender, MouseEventArgs e)
        {
            if (activeDocument != null)
                activeDocument.SetFocus();
        }

        private void toolStripBtnIn_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
                return;
            activeDocument.GetFbViewer().Increase();
            toolStripTextBoxScale.Text = activeDocument.GetFbViewer().GetScalePercent().ToString();
        }

        private void toolStripBtnOut_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
                return;
            activeDocument.GetFbViewer().Decrease();
            toolStripTextBoxScale.Text = activeDocument.GetFbViewer().GetScalePercent().ToString();
        }

        /// <summary>
        /// Масштаб в процентах из поля ввода
        /// </summary>
        private void toolStripTextBoxScale_Leave(object sender, EventArgs e)
        {
            int percent;
            // Accepts "150" or "150%". Zero, negative numbers and text that is not a number are
            // ignored, and the box keeps what was typed.
            if (activeDocument != null && int.TryParse(toolStripTextBoxScale.Text.TrimEnd('%'), out percent) && percent > 0)
                activeDocument.SetScalePercent(percent);
        }

        private void toolStripTextBoxScale_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the scale without leaving the box.
            if (e.KeyCode == Keys.Enter)
                toolStripTextBoxScale_Leave(sender, e);
        }

        private void toolStripTextBoxScale_MouseDown(object sender, MouseEventArgs e)
        {
            // Everything is selected so that typing replaces the old value.
            toolStripTextBoxScale.SelectAll();
        }

        private void toolStripStatusLabelGCCollect_Click(object sender, EventArgs e)
        {
            GC.Collect();
        }

        private void toolStripStatusLabelGCCollect_MouseEnter(object sender, EventArgs e)
        {
            toolStripStatusLabelGCCollect.BackColor = Color.SteelBlue;
        }

        private void toolStripStatusLabelGCCollect_MouseLeave(object sender, EventArgs e)
        {
            toolStripStatusLabelGCCollect.BackColor = Color.LightSteelBlue;
        }

        private void turningVisualizationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new window is created once the previous one has been closed and disposed.
            if (turnVisForm == null || turnVisForm.IsDisposed)
                turnVisForm = new TurningMachineVisualization();
            turnVisForm.Show();
            turnVisForm.Activate();
        }

        /// <summary>
        /// Скрытое меню "Тест": значения контактов объекта 0 без ядра и его перерисовка
        /// </summary>
        private void задатьЗначениеВыхода1ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument != null)
                activeDocument.ModelHandler.SetContactValue(0, 0, new int[0], IOType.Output, 0, 1);
        }

        private void задатьЗначениеВхода0ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument != null)
                activeDocument.ModelHandler.SetContactValue(0, 0, new int[0], IOType.Input, 0, true);
        }

        private void перерисовать0ОбъектToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument != null)
                activeDocument.GraphModelHandler.DrawPlcObject(0, true);
        }

        #endregion
    }
}
