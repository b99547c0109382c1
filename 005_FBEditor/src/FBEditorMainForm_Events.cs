/*
 * Handles the main editor form's UI events and routes them to the active document, the open
 * editors and the PLC kernel connection. Toolbar and keyboard handlers switch between pointer and
 * region modes and run clipboard, delete and z-order commands on activeDocument. Tab handlers
 * reorder tabs by dragging, with the TabControl's Tag holding the dragged page, and also open a
 * right-click menu and close tabs. The viewer context menu is rebuilt on each opening from the
 * active block's type, and double-clicking a user block opens it in a linked viewer tab. Two
 * timers show memory use and kernel state, redraw live contact values while debugging runs, and
 * autosave editable documents.
 */
using System;
using System.ComponentModel;
using FBComponents;
using EvvaVo;
using System.Diagnostics;
using System.Windows.Forms;
using SoftPlcClient;
using SoftPlcLogger;
using System.Drawing;
using FBEditor.Library;
using FBViewer;
using FBEditor.Plc_Load_Actions;



namespace FBEditor
{
	public partial class FBEditorMainForm : Form
	{
		#region ==================================== Методы обработки событий компонентов формы ====================================

		#region ==================================== Кнопки панели инструментов ====================================

		/// <summary>
		///    Обработка кнопки панели иструментов "Отладка"
		/// </summary>
		void DebugToolStripButton_Click(object sender, EventArgs e)
		{
			// Toggles debugging: a running debug session is stopped, otherwise a start is
			// requested. The menu is refreshed afterwards in both cases so it shows the new state.
			if (debugModelOn)
				stopDebugModel();
			else
			{
                requestTurnOnModelDebug();
			}
            updateMainMenu();
		}
		/// <summary>
		///    Обработка кнопки панели иструментов "Указатель"
		/// </summary>
		void PointerToolStripButton_Click(object sender, EventArgs e)
		{
			// The pointer and region buttons act as a pair of exclusive radio buttons; clicking
			// the one already checked changes nothing. The chosen mode is pushed to every editor
			// in listPlcEditors, with IsSelectionMode true for pointer mode.
			if (!(PointerToolStripButton.Checked))
			{
				PointerToolStripButton.Checked = true;
				RegionToolStripButton.Checked = false;
				listPlcEditors.ForEach((editor) => { editor.IsSelectionMode = true; });
			}
		}
		/// <summary>
		///    Обработка кнопки панели иструментов "Выделение области"
		/// </summary>
		void RegionToolStripButton_Click(object sender, EventArgs e)
		{
			// Mirror of the pointer handler: checks region mode, unchecks the pointer and sets
			// IsSelectionMode false on every open editor.
			if (!(RegionToolStripButton.Checked))
			{
				RegionToolStripButton.Checked = true;
				PointerToolStripButton.Checked = false;
				listPlcEditors.ForEach((editor) => { editor.IsSelectionMode = false; });
			}
		}
		/// <summary>
		///    Поле хранит состояние активного режима (выбран объект указатель/создание области)
		/// </summary>
		protected bool IsSelectionMode { get { return PointerToolStripButton.Checked; } }

		#endregion

		#region ==================================== Вкладки ====================================

		/// <summary>
		///    Обработчик перемещения вкладок
		/// </summary>
		private void tabControlDocuments_MouseDown(object sender, MouseEventArgs e)
		{
			// The tab under the cursor at mouse-down is remembered in the TabControl's Tag.
			// tabControlDocuments_MouseMove starts a drag from it, and a left-button release
			// clears it through storeTabControl. A press outside every tab header leaves Tag as it
			// was.
			TabControl tc = (TabControl)sender;
			int hoverTabIndex = getHoverTabIndex(tc);
			if (hoverTabIndex >= 0)
			{
				tc.Tag = tc.TabPages[hoverTabIndex];
			}
		}
		private void storeTabControl(object sender, MouseEventArgs e)
		{
			TabControl tc = (TabControl)sender;
			// Clearing Tag drops the pending drag candidate, so later mouse moves with the left
			// button no longer start DoDragDrop.
			tc.Tag = null;
		}
		private void tabControlDocuments_MouseMove(object sender, MouseEventArgs e)
		{
			TabControl tc = (TabControl)sender;
			// A drag starts only while the left button is held and a tab was captured at
			// mouse-down. The TabPage itself is the drag data that DragOver reads back.
			if (e.Button == MouseButtons.Left && tc.Tag != null)
			{
				TabPage src = (TabPage)tc.Tag;
				tc.DoDragDrop(src, DragDropEffects.Move);
			}
		}
		private void tabControlDocuments_DragOver(object sender, DragEventArgs e)
		{
			TabControl tc = (TabControl)sender;
			// Check whether the type of data you are dragging is of type TabPage.
			if (e.Data.GetData(typeof(TabPage)) == null)
				return;

			// Get the tab page being dragged.
			TabPage src = (TabPage)e.Data.GetData(typeof(TabPage));
			// Get the index of the dragged tab.
			int srcTabIndex = tc.TabPages.IndexOf(src);
			// Get the index of the tab that is currently being hovered over: 
			int dstTabIndex = getHoverTabIndex(tc);
			// When the cursor is over no tab header, the drop is refused and nothing moves.
			if (dstTabIndex < 0)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			// Get the tab being hovered over:
			TabPage dst = tc.TabPages[dstTabIndex];
			// Hovering over the dragged tab itself keeps the Move effect but needs no swap.
			e.Effect = DragDropEffects.Move;
			if (src == dst)
				return;
			// Get the rectangle representing the dragged tab.
			Rectangle srcTabRectangle = tc.GetTabRect(srcTabIndex);
			// Get the rectangle representing the destination tab.
			Rectangle dstTabRectangle = tc.GetTabRect(dstTabIndex);
			// When the dragged tab is narrower than the target, swapping at once would leave the
			// target under the cursor, and the next DragOver would swap the pair back. So the swap
			// waits until the cursor is inside the strip the dragged tab will occupy afterwards.
			// Tabs as wide as or wider than the target swap immediately.
			if (srcTabRectangle.Width < dstTabRectangle.Width)
			{
				Point p = tc.PointToScreen(tc.Location);
				if (srcTabIndex < dstTabIndex)
				{
					// Moving right: with the target at X 100, target width 120 and dragged width
					// 60, the threshold is 160. Past it the cursor lies over the dragged tab's new
					// slot at 160..220.
					if (e.X - p.X > dstTabRectangle.X + dstTabRectangle.Width - srcTabRectangle.Width)
					{
						// swap src & dst
						swapTabPages(tc, src, dst);
					}
				}
				else if (srcTabIndex > dstTabIndex)
				{
					// Moving left: with the target at X 20 and dragged width 60, the swap happens
					// once the cursor offset drops below 80. That is where the dragged tab will
					// sit after the swap.
					if (e.X - p.X < dstTabRectangle.X + srcTabRectangle.Width)
					{
						// swap src & dst
						swapTabPages(tc, src, dst);
					}
				}
			}
			else
			{
				// swap src & dst
				swapTabPages(tc, src, dst);
			}
			// Select the tab the user dragged:
			tc.SelectedIndex = tc.TabPages.IndexOf(src);
		}
		/// <summary>
		/// Returns the index of the first tab header that contains the current cursor position,
		/// converted from screen to client coordinates, or -1 when no header does. It reads
		/// Cursor.Position rather than event arguments, so it serves both mouse and drag events.
		/// </summary>
		protected virtual int getHoverTabIndex(TabControl tc)
		{
			Point cp = tc.PointToClient(Cursor.Position);
			for (int i = 0; i < tc.TabPages.Count; i++)
			{
				if (tc.GetTabRect(i).Contains(cp))
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Both indexes are read before either assignment, because writing src into the destination
		/// slot changes where the pages are found. Refresh repaints the headers in their new order.
		/// </summary>
		protected virtual void swapTabPages(TabControl tc, TabPage src, TabPage dst)
		{
			int srcTabIndex = tc.TabPages.IndexOf(src);
			int dstTabIndex = tc.TabPages.IndexOf(dst);
			tc.TabPages[dstTabIndex] = src;
			tc.TabPages[srcTabIndex] = dst;
			tc.Refresh();
		}

		private void tabControlDocumentsMouseUp(object sender, MouseEventArgs e)
		{
			// Right-click selects the tab under the cursor and opens contextMenuTabs there. It
			// stores the tab index in the menu's Tag for CloseAllButThisTabMenuItem_Click. Clicks
			// outside every header show no menu.
			if (e.Button == MouseButtons.Right)
			{
				for (int i = 0; i < tabControlDocuments.TabCount; i++)
				{
					if (tabControlDocuments.GetTabRect(i).Contains(e.Location))
					{
						tabControlDocuments.SelectedIndex = i;
						contextMenuTabs.Tag = i;
						contextMenuTabs.Show((Control)sender, e.Location);
					}
				}
			}
			else if (e.Button == MouseButtons.Middle)
			{
				// Middle-click closes the active tab, which is the selected one and not
				// necessarily the tab under the cursor.
				CloseActiveTab();
			}
			else if (e.Button == MouseButtons.Left)
			{
				// A left release ends any pending drag by clearing the captured tab.
				this.storeTabControl(sender, e);
			}
		}

		
		private void CloseTabMenuItem_Click(object sender, EventArgs e)
		{
			// Failures while closing are logged and also shown to the user instead of propagating
			// out of the menu handler.
			try
			{
				CloseActiveTab();
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				MessageBox.Show("Ошибка закрытия вкладки! " + exc.Message);
			}
		}
		private void CloseAllButThisTabMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Reads the index stored at right-click; Convert.ToInt32 turns a null Tag into 0.
				int index = Convert.ToInt32(contextMenuTabs.Tag);
				CloseAllTabsBut(index);
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				MessageBox.Show("Ошибка закрытия вкладки! " + exc.Message);
			}
		}
		private void CloseAllTabsMenuItem_Click(object sender, EventArgs e)
		{
			CloseAllTabs();
		}
		private void SaveTabMenuItem_Click(object sender, EventArgs e)
		{
			SaveDocument();
		}
		private void SaveAsTabMenuItem_Click(object sender, EventArgs e)
		{
			SaveDocumentAs();
		}
		private void CopyFullFilePathTabMenuItem_Click(object sender, EventArgs e)
		{
			Clipboard.SetText(activeDocument.GetFullFileName(), TextDataFormat.Text);
		}
		private void OpenFolderTabMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start(activeDocument.GetPathFolder());
		}
		private void ReloadTabMenuItem_Click(object sender, EventArgs e)
		{
		}
		private void PrintTabMenuItem_Click(object sender, EventArgs e)
		{
		}

		#endregion
		
		#region ==================================== Контекстное Меню ====================================


        /// <summary>
        ///   Обработка отображения контекстного меню плана кадра
        /// </summary>
        /// 
        private void contextMenuViewer_Opening(object sender, CancelEventArgs e)
        {
            // Every opening rebuilds the item states from the active block of activeDocument,
            // which must already exist here. Properties, cut, copy and change-inputs depend on
            // whether a block is active; the library, contact and variable items depend on its
            // type.
            BlockGraph activeBlock = activeDocument.GraphModelHandler.ActiveBlock;

            if (activeBlock != null)
            {
                PropertiesBlockContextMenuItem.Enabled = true;
                // Change-inputs is offered only for models that allow changing inputs; the
                // user-block branch below overrides this.
                if (activeDocument.GraphModelHandler.ActiveBlock.Model.CanChangeInputs)
                {
                    ChangeInputsContextMenuItem.Enabled = true;
                    ChangeInputsContextMenuItem.Visible = true;
                }
                else
                {
                    ChangeInputsContextMenuItem.Enabled = false;
                    ChangeInputsContextMenuItem.Visible = false;
                }

                CutContextMenuItem.Enabled = true;
                CopyContextMenuItem.Enabled = true;

                // For a user block, change-inputs is always enabled and relabelled to change
                // contact visibility, and the save, replace and show/hide contact items appear.
                // Edit-library stays hidden in both branches.
                if (activeBlock is UserBlockGraphSimple)
                {
                    EditLibraryContextMenuItem.Visible = false;
                    SaveLibraryContextMenuitem.Visible = true;
                    ReplaceLibraryContextMenuItem.Visible = true;
                    EditLibraryContextMenuItem.Enabled = false;
                    SaveLibraryContextMenuitem.Enabled = true;
                    ReplaceLibraryContextMenuItem.Enabled = true;
                    ChangeInputsContextMenuItem.Enabled = true;
                    ChangeInputsContextMenuItem.Visible = true;
                    ChangeInputsContextMenuItem.Text = "Изменить видимость контактов";
                    ShowAllContactsContextMenuItem.Enabled = true;
                    ShowAllContactsContextMenuItem.Visible = true;
                    HideAllContactsContextMenuItem.Enabled = true;
                    HideAllContactsContextMenuItem.Visible = true;
                    toolStripSeparator6.Visible = true;
                }
                else
                {
                    // Other blocks hide the library and contact items and restore the
                    // change-inputs label that the user-block branch replaces.
                    toolStripSeparator6.Visible = false;
                    ShowAllContactsContextMenuItem.Visible = false;
                    HideAllContactsContextMenuItem.Visible = false;
                    EditLibraryContextMenuItem.Visible = false;
                    SaveLibraryContextMenuitem.Visible = false;
                    ReplaceLibraryContextMenuItem.Visible = false;
                    ChangeInputsContextMenuItem.Text = "Изменить входы";
                }

                // Input/output blocks get the variable items; creating a variable is disabled once
                // the block is already bound to one.
                if (activeBlock.Model is InOutBlock)
                {
                    InOutBlock activeInOutBlock = activeBlock.Model as InOutBlock;

                    CreateVarToolStripMenuItem.Visible = true;
                    CreateVarToolStripMenuItem.Enabled = !activeInOutBlock.BindToVar;

                    SetVarToolStripMenuItem.Visible = true;
                    SetVarToolStripMenuItem.Enabled = true;
                }
                else
                {
                    CreateVarToolStripMenuItem.Visible = false;

                    SetVarToolStripMenuItem.Visible = false;
                    SetVarToolStripMenuItem.Enabled = false;
                }
        }
            else
            {
                // With no active block, only the enable flags change. Item visibility and the
                // change-inputs label stay as the last opening with a block left them.
                PropertiesBlockContextMenuItem.Enabled = false;

                ChangeInputsContextMenuItem.Enabled = false;
                CutContextMenuItem.Enabled = false;
                CopyContextMenuItem.Enabled = false;
            }
            // Select-all is available only when the document holds at least one object.
            if (activeDocument.ModelHandler.GetCountObjects() > 0)
            {
                SelectAllContextMenuItem.Enabled = true;
            }
            else
            {
                SelectAllContextMenuItem.Enabled = false;
            }

            /*
             * пока не используется
             */
            ChangeInOutContextMenuItem.Visible = false;
            /*
             * пока не используется
            */
            ChangeInOutContextMenuItem.Enabled = false;
        }

        private void CreateVarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BlockGraph selectedBlock = activeDocument.GraphModelHandler.ActiveBlock;

            showFormForCreateVar(selectedBlock);
        }

        private void SetVarToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BlockGraph selectedBlock = activeDocument.GraphModelHandler.ActiveBlock;

            showFormForBindVar(selectedBlock);
        }
        /// <summary>
        /// Both the properties and change-inputs handlers do nothing when no block is active.
        /// </summary>
        private void PropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument.GraphModelHandler.ActiveBlock != null)
                showInfoPlcObject(activeDocument.GraphModelHandler.ActiveBlock);
        }
        private void ChangeInputsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument.GraphModelHandler.ActiveBlock != null)
                showFormChangeBlocksContacts(activeDocument.GraphModelHandler.ActiveBlock, IOType.Input);
        }
		/// <summary>
		/// Cut and Paste go through form methods, while copy and select-all call the document
		/// directly. tabControlDocuments_KeyDown uses the same calls for its shortcuts.
		/// </summary>
		private void CutContextMenuItem_Click(object sender, EventArgs e)
		{
			Cut();
		}
		private void CopyContextMenuItem_Click(object sender, EventArgs e)
		{
			activeDocument.Copy();
		}
		private void PasteContextMenuItem_Click(object sender, EventArgs e)
		{
			Paste();
		}
		private void SelectAllContextMenuItem_Click(object sender, EventArgs e)
		{
			activeDocument.SelectAll();
		}
		private void RemoveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			removeSelectedObjects();
		}

		/// <summary>
		/// The library definition is looked up by the model's SystemID. If the components manager
		/// has no base block for it, nothing is saved and nothing is reported.
		/// </summary>
		private void SaveLibraryContextMenuitem_Click(object sender, EventArgs e)
		{
			if (activeDocument.GraphModelHandler.ActiveBlock is UserBlockGraphSimple)
			{
				UserBlockGraphFull basicLibComponent = componentsManager.GetBaseUserBlock(activeDocument.GraphModelHandler.ActiveBlock.Model.SystemID);
				if (basicLibComponent != null)
					saveUserBlockToFile(basicLibComponent);
			}
		}

		private void EditLibraryContextMenuItem_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The four z-order items differ only in the ZOrderDirection applied to the selected blocks
		/// of the active document.
		/// </summary>
		private void StepToForwardToolStripMenuItemClick(object sender, EventArgs e)
		{
			activeDocument.ChangeZOrderOfSelectedBlocks(ZOrderDirection.StepToForward);
		}

		private void StepToBackToolStripMenuItemClick(object sender, EventArgs e)
		{
			activeDocument.ChangeZOrderOfSelectedBlocks(ZOrderDirection.StepToBack);
		}

		private void ToForwardToolStripMenuItemClick(object sender, EventArgs e)
		{
			activeDocument.ChangeZOrderOfSelectedBlocks(ZOrderDirection.ToForward);
		}

		private void toolStripMenuItem8Click(object sender, EventArgs e)
		{
			activeDocument.ChangeZOrderOfSelectedBlocks(ZOrderDirection.ToBack);
		}

		/// <summary>
		///   Обработка действий по замене объекта текущим активным
		/// </summary>
		private void ReplaceLibraryContextMenuItem_Click(object sender, EventArgs e)
		{
			// Replacement works only for user blocks; any other selection, including none, gets an
			// error message. The base block is found by SystemID as in
			// SaveLibraryContextMenuitem_Click, and a missing one is skipped without a message.
			BlockGraph selectedBlock = activeDocument.GraphModelHandler.ActiveBlock;

			UserBlockGraphSimple selectedUserBlock = null;
			if (selectedBlock is UserBlockGraphSimple)
			{
				selectedUserBlock = selectedBlock as UserBlockGraphSimple;
			}
			else
			{
				MessageBox.Show("Ошибка! Выделенный объект не является пользовательской библиотекой!");
				return;
			}

			UserBlockGraphFull basicLibComponent = componentsManager.GetBaseUserBlock(((Block)selectedUserBlock.Model).SystemID);
			if (basicLibComponent != null)
				replaceUserBlock(basicLibComponent);
			return;
		}
        /// <summary>
        ///   Изменение входов/выходов
        /// </summary>
        private void ChangeInOutContextMenuItem_Click(object sender, EventArgs e)
		{
			if (!(activeDocument.GraphModelHandler.ActiveBlock.Model is InOutBlock))
			{
				MessageBox.Show("Ошибка! Выделенный объект не является входом/выходом!");
				return;
			}
		}
		private void ShowAllContactsContextMenuItem_Click(object sender, EventArgs e)
		{
			// A null or non-user selection fails the type test and gets the error message.
			// Otherwise every free contact of the user block is made visible, and the whole
			// document is redrawn so the change appears.
			BlockGraph selectedBlock = activeDocument.GraphModelHandler.ActiveBlock;

			UserBlockGraphSimple selectedUserBlock = null;
			if (selectedBlock is UserBlockGraphSimple)
			{
				selectedUserBlock = selectedBlock as UserBlockGraphSimple;
			}
			else
			{
				MessageBox.Show("Ошибка! Выделенный объект не является пользовательской библиотекой!");
				return;
			}

			if (selectedBlock != null)
			{
				activeDocument.ModelHandler.SetVisibleAllFreeContactsUserBlock(selectedUserBlock.Model, true);
				activeDocument.DrawAll();
			}
		}
		private void HideAllContactsContextMenuItem_Click(object sender, EventArgs e)
		{
			// Same flow as ShowAllContactsContextMenuItem_Click, with visibility set to false.
			BlockGraph selectedBlock = activeDocument.GraphModelHandler.ActiveBlock;

			UserBlockGraphSimple selectedUserBlock = null;
			if (selectedBlock is UserBlockGraphSimple)
			{
				selectedUserBlock = selectedBlock as UserBlockGraphSimple;
			}
			else
			{
				MessageBox.Show("Ошибка! Выделенный объект не является пользовательской библиотекой!");
				return;
			}

			if (selectedBlock != null)
			{
				activeDocument.ModelHandler.SetVisibleAllFreeContactsUserBlock(selectedUserBlock.Model, false);
				activeDocument.DrawAll();
			}
		}
		#endregion

		/// <summary>
		/// Detaching the handler and clearing confFrm releases the main form's reference to the
		/// closed form.
		/// </summary>
		void confFrm_FormClosed(object sender, FormClosedEventArgs e)
		{
			((Form)confFrm).FormClosed -= confFrm_FormClosed;
			confFrm = null;
		}
		

		#region ==================================== События компонентов формы ====================================

		/// <summary>
		///   Обработка события "MainFormShown"
		/// </summary>
		void FBEditorMainFormShown(object sender, EventArgs e)
		{
			OnMainFormShown();
		}
		/// <summary>
		/// Order matters here. The Connected handler is attached before ShowDialog, which blocks
		/// until the client dialog closes, so a connection made inside the dialog reaches
		/// OnPlcClientConnected. The first document and the info timer start only after that.
		/// OnScalling is attached only to the document that is active at this moment.
		/// </summary>
		protected virtual void OnMainFormShown()
		{
			updateMainMenu();
			spcf = new SoftPlcClientForm(kernelIP, autoConnect);
			spcf.Connected += OnPlcClientConnected;
			((Form)spcf).ShowDialog();
			NewDocumentInNewPage();
			timer_upd_info.Enabled = true;
			if (activeDocument != null)
			{
				activeDocument.Scalling += new EventHandler(OnScalling);
			}
		}
		
		void FBEditorMainFormClosing(object sender, FormClosingEventArgs e)
		{
			OnMainFormClosing(sender, e);
		}
		protected virtual void OnMainFormClosing(object sender, FormClosingEventArgs e)
		{
            // Closing is cancelled when CloseAllTabs returns false, which keeps the PLC connection
            // open; only a successful close of all tabs disconnects the client.
            if (!CloseAllTabs())
                e.Cancel = true;
            else
                spcf.Disconnect();
		}
		

		void OnPlcClientConnected(object sender, EventArgs e)
		{
			// Passes the dialog's client to Connect once it reports a connection.
			Connect(spcf.Client);
		}

		void OnChangeSettings(object sender, EventArgs e)
		{
			// Copies the settings into both timers; the autosave period is in minutes, so 5
			// becomes 300000 ms. Kernel settings are sent only when a kernel client exists, and
			// the view and model state are refreshed afterwards.
			timer_upd_info.Interval = fbSettings.PeriodUpdateTerminal;
			timer_upd_info.Enabled = fbSettings.TimerRun;
			timer_upd_info.Interval = fbSettings.PeriodUpdateTerminal;
			timer_autosave.Enabled = fbSettings.AutoSave;
			timer_autosave.Interval = fbSettings.AutoSavePeriod * 60000;
			if (plcKernelHandler != null && plcKernelHandler.ClientNc != null)
			{
				plcKernelHandler.SetKernelPlcSettings(fbSettings.KernelPlcSettings);
			}

			refreshAll();
			UpdateModelState();
		}

        #region ==================================== События компонентов формы ====================================

        #region ==================================== События компонентов Вкладок ====================================

        private void tabControlDocumentsSelectedIndexChanged(object sender, EventArgs e)
        {
            // Switches the active document and the window title to the newly selected tab, then
            // forces a full garbage collection.
            changeActiveFbDocument();
            updateMainText();
            GC.Collect();
        }

        #endregion ==================================== События компонентов Вкладок ====================================

        #endregion 

        void plcLoggerOnAddLogMessage(object sender, LogMessageEventArgs e)
        {
            PlcLogMessage msg = e.LogMessage;
            // Only messages flagged for display open a dialog. Message and Info share the
            // information icon, and any other type shows nothing.
            if (msg.ShowMessage)
            {
                switch (msg.MsgHeader.MsgType)
                {
                    case PlcMsgType.Warning:
                        SoftPlcMessagesDialog.Show(msg.Message.ShortMessage, msg.MsgHeader.TextHeader, MessageBoxIcon.Warning, true, this);
                        break;
                    case PlcMsgType.Error:
                        SoftPlcMessagesDialog.Show(msg.Message.ShortMessage, msg.MsgHeader.TextHeader, MessageBoxIcon.Error, true, this);
                        break;
                    case PlcMsgType.Message:
                    case PlcMsgType.Info:
                        SoftPlcMessagesDialog.Show(msg.Message.ShortMessage, msg.MsgHeader.TextHeader, MessageBoxIcon.Information, true, this);
                        break;
                }
            }
        }
		
		#region ==================================== Редактор ====================================

		void PlcEditorOnChangeFbDocument(object sender, ChangeFbDocumentEventArgs e)
		{
			// Keeps the tab caption of the active document in step with changes to that document.
			updateNameTabActiveDocument();
		}

		#endregion
		
		#region ==================================== События компонентов меню ====================================

		#region ==================================== События компонентов таблицы (вкладки) ====================================

		#region ==================================== События компонентов вкладок ====================================		

		#region Горячиие клавиатурные клавиши копирования, вырезания и вставки

		void tabControlDocuments_KeyDown(object sender, KeyEventArgs e)
		{
            // Without an active document, every shortcut is ignored. Ctrl with C, X, V or A runs
            // copy, cut, paste or select-all; Delete without Ctrl removes the selection, while
            // Ctrl+Delete does nothing.
            if (activeDocument == null)
                return;

            if (e.Control)
            {
                if (e.KeyCode == Keys.C)
                {
                    activeDocument.Copy();
                }
                else if (e.KeyCode == Keys.X)
                {
                    Cut();
                }
                else if (e.KeyCode == Keys.V)
                {
                    Paste();
                }
                else if (e.KeyCode == Keys.A)
                {
                    activeDocument.SelectAll();
                }
            }
            else
            {
                if (e.KeyCode == Keys.Delete)
                {
                    removeSelectedObjects();
                }
            }
        }
		#endregion ==================================== Горячиие клавиатурные клавиши копирования, вырезания и вставки ====================================

		#endregion ==================================== События компонентов вкладок ====================================
		
		#endregion ==================================== События компонентов меню ====================================


		#region ==================================== Прочие события ====================================

		/// <summary>
		///   Начать обновление списка объектов плк (связь с ядром)
		/// </summary>
		void plcModel_ChangedListObjects(object sender, EventArgs e)
		{
			// Rebuilds the object list whenever the PLC model reports that its list of objects
			// changed.
			updateListObjects();
		}

		void graphHandler_ChangeSelectedBlocks(object sender, EventArgs e)
		{
			// UserClickToList is true while listPlcObjectsControl_OnSelectPlcObjects applies a
			// selection made in the list. In that case the list is not reselected from the graph,
			// so the two handlers do not trigger each other. The property grid is updated either
			// way.
			if (!listPlcObjectsControl.UserClickToList)
			{
				listPlcObjectsControl.SelectRowByPlcObjectID(activeDocument.GraphModelHandler.GetListIndexSelectedPlcObjects());
			}
			updatePropertyGrid();
		}
		void activeFbDocument_PlcObjectClick(object sender, PlcObjectClickEventArgs e)
		{
            // если дабл клик на составном блоке, открыть его в отдельной вкладке
            if (e.DoubleClick)
            {
                // Only double-clicks act. A user block opens in its own linked viewer tab, an IN,
                // OUT, IN_SYNCH or OUT_SYNCH object opens the variable binding form, and every
                // other object opens its information form.
                SoftPLCObjectGraph plcObject = e.PlcObjectClicked;
                if (plcObject == null)
                {
                    MessageBox.Show("Ошибка! Объект, на котором был двойной клик = null!");
                    return;
                }
                if (plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.USER_BLOCK)
                {
                    UserBlockGraphSimple userBlock = plcObject as UserBlockGraphSimple;
                    UserBlockGraphFull userBlockFull = componentsManager.GetBaseUserBlock(((Block)userBlock.Model).SystemID);
                    FBViewerControl fbEditor;

                    // проверка, не имеем ли уже открытой по данному контексту вкладки
                    foreach (IPLC_Editor ed in activeDocument.ListLinkedViewers)
                        if (ed.ParentObject.Equals(userBlock))
                        {
                            // An open viewer for this block is found through its ParentObject, and
                            // the tab whose Tag equals that viewer's UniqueModelCode is selected
                            // instead of opening a second one. If no tab matches, a new viewer is
                            // still built below.
                            foreach (TabPage page in tabControlDocuments.TabPages)
                                if (page.Tag.Equals(ed.UniqueModelCode))
                                {
                                    tabControlDocuments.SelectedTab = page;
                                    return;
                                }
                        }
                    // если не имеем, надо формировать новый вьювер

                    if (userBlockFull == null)
                        AddLogMessage(PlcMsgType.Error, "Ошибка раскрытия пользовательского объекта", "Ошибка раскрытия пользовательского объекта: библиотека компонентов не содержит сведений о данном объекте.", true);
                    else
                    {
                        // The new viewer shares the components manager and takes over the current
                        // pointer/region mode. It returns to pointer mode after a region is drawn
                        // and is registered in the parent document's ListLinkedViewers.
                        fbEditor = new FBViewerControl(TypeFBDocument.FBL_Library_View, componentsManager);
                        fbEditor.NewRegionCreatingEnd += OnNewRegionCreated;
                        fbEditor.IsSelectionMode = IsSelectionMode;
                        activeDocument.ListLinkedViewers.Add(fbEditor);

                        // устанавливаем связанные объекты у фб-редакторов
                        fbEditor.ParentObject = userBlock;
                        // The parent object, parent viewer and file name tie the viewer to the
                        // block and document it was opened from.
                        fbEditor.ParentViewer = activeDocument;
                        fbEditor.SetFullFileName(activeDocument.GetFullFileName());

                        // The model is loaded from the library definition with this instance's ID,
                        // Level and ParentIDs, then drawn. Its unique code is then updated; the
                        // open-tab check above compares tab tags against this code.
                        fbEditor.ModelHandler.GetDataFromUserBlockGraphFull(
                            userBlockFull,
                            ((SoftPLCObject)userBlock.Model).ID,
                            ((SoftPLCObject)userBlock.Model).Level,
                            ((SoftPLCObject)userBlock.Model).ParentIDs);
                        fbEditor.DrawAll();
                        fbEditor.ModelHandler.UpdateUniqueCode();

                        // A locked parent document locks the nested view as well, before the view
                        // is placed in its own tab.
                        if (activeDocument.IsLocked())
                            fbEditor.Lock();

                        NewDocumentInNewPage(ref fbEditor);
                    }

                }
                else if (plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.IN ||
                         plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.OUT ||
                         plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.IN_SYNCH ||
                         plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.OUT_SYNCH       // переменная
                    )
                    showFormForBindVar(plcObject as BlockGraph);
                else showInfoPlcObject(plcObject);
            }
        }

        private void OnPropertyGridPlcObjectValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // The selected grid object is taken as a SoftPLCObject. Its drawing and region are
            // redrawn by ID, the document is marked as changed, and the grid is refreshed to show
            // the new values.
            SoftPLCObject t = PropertyGridPlcModel.SelectedObject as SoftPLCObject;
            activeDocument.GraphModelHandler.DrawPlcObject(t.ID, true);
            activeDocument.GraphModelHandler.DrawRegion(t.ID, true);
            activeDocument.SetStatusDocumentChange(true);
            PropertyGridPlcModel.Refresh();
        }

        /// <summary>
        ///   Обработчик события "ChangeConnectState"
        ///   Вызывается при смене статуса подключения
        /// </summary>
        /// <param name="sender"> Отправитель имеет тип IClientCommunication </param>
        /// <param name="args"> Аргумент имеет тип ConnectState </param>
        void client_ChangeConnectState(object sender, ChangeConnectStateArgs args)
		{
			// Refreshes the shown kernel state on every change of connection state.
			UpdateKernelState();
        }
		/// <summary>
		///   Обработка event: "изменен выбор объекта в списке объектов ПЛК"; меняем выделения объектов
		/// </summary>
		void listPlcObjectsControl_OnSelectPlcObjects(object sender, EventArgs e)
		{
			//  если нет активного документа, выходим
			if (activeDocument == null)
				return;
			// The flag stays raised for the whole update so graphHandler_ChangeSelectedBlocks does
			// not push the selection back into the list. Each selected row index selects the
			// matching object, and the view jumps to it only when exactly one row is selected.
			listPlcObjectsControl.UserClickToList = true;
			activeDocument.GraphModelHandler.DeselectAll();
			int count = listPlcObjectsControl.ListIndexesSelectedRows.Count;
			for (int i = 0; i < count; i++)
			{
				int currentIndex = listPlcObjectsControl.ListIndexesSelectedRows[i];
				activeDocument.GraphModelHandler.ChangeSelectStatePlcObject(currentIndex, true, false, false);

				//  если выбрано 1 объект в списке - переходим к нему
				if (count == 1)
					activeDocument.FocusAtBlock(currentIndex);
			}
			// The document is redrawn once, after all selection states have been changed.
			activeDocument.DrawAll();
			listPlcObjectsControl.UserClickToList = false;
		}

        private void fbComponentsChangeUserObjects(object sender, EventArgs e)
        {
            UpdateMenuPlcObjects();
        }
        private void OnScalling(object sender, EventArgs e)
        {
            // All five scale items are cleared first. A sender that is not an FBViewerControl, or
            // a percent other than 20, 50, 100, 200 or 400, leaves none checked. A percent of 20
            // checks Scale25ToolStripMenuItem.
            FBViewer.FBViewerControl scaledEditor = sender as FBViewer.FBViewerControl;

            Scale25ToolStripMenuItem.Checked = false;
            Scale50ToolStripMenuItem.Checked = false;
            Scale100ToolStripMenuItem.Checked = false;
            Scale200ToolStripMenuItem.Checked = false;
            Scale400ToolStripMenuItem.Checked = false;

            if (scaledEditor == null)
                return;

            switch (scaledEditor.GetScalePercent())
            {
                case 20:
                    {
                        Scale25ToolStripMenuItem.Checked = true;
                        break;
                    }
                case 50:
                    {
                        Scale50ToolStripMenuItem.Checked = true;
                        break;
                    }
                case 100:
                    {
                        Scale100ToolStripMenuItem.Checked = true;
                        break;
                    }
                case 200:
                    {
                        Scale200ToolStripMenuItem.Checked = true;
                        break;
                    }
                case 400:
                    {
                        Scale400ToolStripMenuItem.Checked = true;
                        break;
                    }
            }   
        }

        /// <summary>
        ///   Обработка события создания новой области
        /// </summary>
        private void OnNewRegionCreated(object sender, EventArgs e)
        {
            // After a new region is drawn, the editor returns to pointer mode through the pointer
            // button handler, which acts only when pointer mode is not already on.
            PointerToolStripButton_Click(sender, e);
        }
		void OnTimerUpdateInfoTick(object sender, EventArgs e)
		{
			//   выводим занимаемую память:
			if (updateWorkingSetMemory)
			{
				try
				{
					// Working-set memory is shown in units of 1.024e6 bytes, so 52,428,800 bytes
					// reads as 51.2 MB. On the first failure a warning is logged, a dash is shown
					// and this reading is switched off for the rest of the run.
					PerformanceCounter pc = new PerformanceCounter(@"Process", @"Working Set - Private", processName);
					double d = pc.RawValue / 1.024e6;
					toolStripStatusLabelMemory.Text = d.ToString(@"#.#") + @" MB";
				}
				catch (Exception ex)
				{
					plcLogger.AddLogMessage(PlcMsgSender.App, PlcMsgType.Warning, "Обновление памяти PerformanceCounter", ex.Message, ex.Message, false);
					toolStripStatusLabelMemory.Text = @"-";
					updateWorkingSetMemory = false;
				}
			}
			if (updatePagedMemory)
			{
				try
				{
					// Paged memory is appended after a separator. The division works on long
					// values, so 5,000,000 bytes gives 4 before formatting. This reading is
					// switched off after its first failure in the same way.
					toolStripStatusLabelMemory.Text += @" | " + ((double)(Process.GetCurrentProcess().PagedMemorySize64 / (long)(1.024e6))).ToString(@"#.#") + @" MB";
				}
				catch (Exception ex)
				{
					plcLogger.AddLogMessage(PlcMsgSender.App, PlcMsgType.Warning, "Обновление памяти PagedMemorySize64", ex.Message, ex.Message, false);
					toolStripStatusLabelMemory.Text += @" | -";
					updatePagedMemory = false;
				}
			}
			//   проверяем подключение к ядру, если подключены, обновляем данные в таблице
			if (plcKernelHandler.ClientNc == null || ((ISimpleNcFunctions)plcKernelHandler.ClientNc).ConnectState != ConnectStates.Connected)
				return;

			// The state is read only when AllowUpdateStateModel is set. Otherwise the initial
			// SOFT_PLC_UNK_C is what is compared with RUN below.
			SoftPlcStates SoftPlcStates = SoftPlcStates.SOFT_PLC_UNK_C;
			// The status text and model state indicators are refreshed on each connected tick only
			// while the handler allows model state updates.
			if (plcKernelHandler.AllowUpdateStateModel)
			{
				toolStripStatusLabelInfo.Text = plcKernelHandler.GetInfoText(out SoftPlcStates);
				UpdateInfoModelState(SoftPlcStates);
			}
			// With UpdateDataFromCore off, no object data is fetched and nothing is redrawn.
			if (!fbSettings.UpdateDataFromCore)
				return;
			//  если програма работает, и запущен механизм отладки ФБ...
			if (SoftPlcStates == SoftPlcStates.SOFT_PLC_RUN_C && debugModelOn)
			{
                // Live values are redrawn only when all of these hold: the kernel runs, debugging
                // is on, the data update returns NoError, and the active document is the debug
                // model or linked to it. Active connections are redrawn only if the settings ask
                // for them, and a full garbage collection follows each redraw.
                if (plcKernelHandler.UpdatePlcObjectsData(plcKernelHandler.PlcModel) == ErrorCodes.NoError)
                    if (activeDocument.Equals(debugModel) ||
					   findLinkedViewers(debugModel, activeDocument)
					)
				{
					//	перерисовка состояний контактов
					activeDocument.GraphModelHandler.DrawValuesOnContactsForAllBlocks(true);

                    if (fbSettings.ComponentsSettings.ShowActiveConnections)
                        //  перерисовка активных связей
                        activeDocument.GraphModelHandler.DrawAllConnectionsWithMarks(true);	

					System.GC.Collect();
				}
			}
		}
		void OnTimerAutosaveTick(object sender, EventArgs e)
		{
			// Only library-edit and project documents are autosaved. The first failed save logs an
			// error, turns autosave off in the settings and in the timer, and ends the loop, so
			// later documents are not saved on that tick.
			foreach (IPLC_Editor doc in listPlcEditors)
			{
				if (doc.TypeDocument == TypeFBDocument.FBL_Library_Edit || doc.TypeDocument == TypeFBDocument.FBV_Project)
				{
					if (!doc.Save())
					{
						plcLogger.AddLogMessage(PlcMsgSender.App, PlcMsgType.Error,"Ошибка автосохранения модели",   "Ошибка при попытке автосохранения модели, проверьте корректность пути файла: " + doc.GetFullFileName() + "\r\nАвтосохранение будет отключено.", "Ошибка при попытке автосохранения модели, проверьте корректность пути файла: " + doc.GetFullFileName() + "\r\nАвтосохранение будет отключено.", true);
						fbSettings.AutoSave = false;
						timer_autosave.Enabled = false;
						break;
					}
				}
			}
		}
		protected virtual void UpdateModelState()
		{
			// The run indicators are visible only while the update timer is enabled in the
			// settings.
			ModelStatusLabel.Visible = fbSettings.TimerRun;
			StatusRun1.Visible = fbSettings.TimerRun;
			StatusRun2.Visible = fbSettings.TimerRun;

			// Without a connected kernel client, the state is shown as unknown and any debug
			// session is left as it is.
			if (plcKernelHandler.ClientNc == null || ((ISimpleNcFunctions)plcKernelHandler.ClientNc).ConnectState != ConnectStates.Connected)
			{
				UpdateInfoModelState(EvvaVo.SoftPlcStates.SOFT_PLC_UNK_C);
				return;
			}
			EvvaVo.SoftPlcStates SoftPlcStates = SoftPlcStates.SOFT_PLC_UNK_C;
			plcKernelHandler.GetPlcModelState(out SoftPlcStates);
			UpdateInfoModelState(SoftPlcStates);

			// A debug session is stopped whenever the kernel is connected but not running and a
			// debug model exists.
			if (SoftPlcStates != EvvaVo.SoftPlcStates.SOFT_PLC_RUN_C && debugModel != null)
			{
				stopDebugModel();
			}
		}

		#endregion ==================================== Прочие события ====================================
		

		#endregion

		#endregion

		#endregion
	}
}
