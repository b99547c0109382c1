/*
 * Holds the editor form's menu, toolbar and block-palette handlers. Library files are opened in a
 * hidden FBViewerControl, and the user-block graph taken from it goes to componentsManager. The
 * palette toolstrip is rebuilt from the GroupBlocks enum and the shared showGroupBlocks flags.
 * Header buttons carry the group name in Tag and block buttons carry a SystemID, and the click
 * handler tells them apart by that. Right-clicking a user block stores it in
 * contextMenuUserBlocks.Tag, which the save, remove and replace handlers read back. Replacing a
 * user block rewrites references in every open editor and in every other library block before the
 * old one is removed.
 */
using FBComponents;
using FBViewer;
using EvvaVo;
using SoftPlcClient;
using SoftPlcLogger;
using SoftPlcVisualization;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FBEditor
{
    public partial class FBEditorMainForm : Form
    {
        /// <summary>
        /// Loads a library file into a hidden library-edit control and hands the resulting
        /// user-block graph to componentsManager. Cancelling the dialog does nothing. Unlike
        /// ImportFromXML, this method has no try/catch around the load.
        /// </summary>
        public virtual void ImportLibrary()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = EditorCommon.LibraryFilesFilter;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The control serves only as a loader and is never placed on a page.
                FBViewerControl tempDocument = new FBViewerControl(TypeFBDocument.FBL_Library_Edit, componentsManager);
                tempDocument.LoadModel(ofd.FileName, FileType.XML);
                UserBlockGraphFull modelTemp = tempDocument.GetUserBlockHandler().GetUserBlockGraphFull();
                // replaceUserBlock makes the same call but passes false as the first flag.
                componentsManager.ImportUserBlock(modelTemp, true, true);
                // The graph has already been taken out and kept by componentsManager, so only the
                // loader control is released.
                tempDocument.Dispose();
            }
        }

        /// <summary>
        /// Proposes the active document's short name as the file name and saves it as XML.
        /// activeDocument is used without a null check.
        /// </summary>
        public virtual void ExportToXML()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = activeDocument.GetShortFileName();
            sfd.Filter = EditorCommon.XML_FilesFilter;
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                activeDocument.SaveAs(sfd.FileName, FileType.XML);
            }
        }

        /// <summary>
        /// Opens an XML project in a new page. It returns early when checkAlreadyOpenedFile reports
        /// that the file is already open, so one file never gets two tabs. A load failure is logged
        /// and shown instead of being thrown.
        /// </summary>
        public virtual void ImportFromXML()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = EditorCommon.DefaultExt;
            ofd.Filter = EditorCommon.XML_FilesFilter;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (checkAlreadyOpenedFile(ofd.FileName))
                {
                    return;
                }
                FBViewerControl newFbvc = new FBViewerControl(TypeFBDocument.FBV_Project, componentsManager);
                // Subscribing before loading and before the page is created means region-created
                // events from this document reach the form from the start.
                newFbvc.NewRegionCreatingEnd += OnNewRegionCreated;
                // The new document starts in the form's current selection mode.
                newFbvc.IsSelectionMode = IsSelectionMode;
                try
                {
                    newFbvc.LoadModel(ofd.FileName, FileType.XML);
                    // Passed by ref, so the callee can work with or replace the control reference.
                    NewDocumentInNewPage(ref newFbvc);
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    AddLogMessage(PlcMsgType.Error, "Ошибка загрузки файла",
                        "Ошибка загрузки файла: \r\n" + ofd.FileName + "\r\nОшибка: " + exc.Message,
                        exc.Message, true);
                    // When LoadModel throws, the control has not yet been handed to
                    // NewDocumentInNewPage, so it is released here.
                    newFbvc.Dispose();
                    newFbvc = null;
                }
            }
        }

        /// <summary>
        /// With true, every GroupBlocks value is reset to false, so the palette is rebuilt with all
        /// groups collapsed. With false, the current expanded and collapsed state is kept. Both
        /// paths end in the same rebuild.
        /// </summary>
        protected virtual void UpdateMenuPlcObjects(bool showAllGroups)
        {
            if (showAllGroups)
            {
                // Clearing first means each enum value is added exactly once, and every group,
                // including ones added to the enum later, gets an entry the rebuild can read.
                showGroupBlocks.Clear();
                foreach (GroupBlocks grB in Enum.GetValues(typeof(GroupBlocks)))
                {
                    showGroupBlocks.Add(grB, false);
                }
                UpdateMenuPlcObjects();
            }
            else
            {
                UpdateMenuPlcObjects();
            }
        }

        /// <summary>
        /// Rebuilds the whole palette from scratch. For each group other than UNKNOWN it adds a
        /// separator and a checkable bold header, and it lists the group's blocks only when that
        /// group is expanded. Standard blocks are sorted into groups by instantiating each object
        /// type and reading its BlockGroup, so membership comes from the block models rather than a
        /// table here. User blocks are listed straight from componentsManager.ListUserObjects.
        /// </summary>
        protected virtual void UpdateMenuPlcObjects()
        {
            // Clearing first keeps repeated calls from stacking duplicate items.
            toolStripMenuBlocks.Items.Clear();
            foreach (GroupBlocks grB in Enum.GetValues(typeof(GroupBlocks)))
            {
                // UNKNOWN gets no header. Each other group gets a separator followed by its header
                // button.
                if (grB.Equals(GroupBlocks.UNKNOWN))
                {
                    continue;
                }
                toolStripMenuBlocks.Items.Add(new ToolStripSeparator());
                // This label stays on any group that the switch below does not name.
                ToolStripButton btnGr = new ToolStripButton("Другие");
                btnGr.DisplayStyle = ToolStripItemDisplayStyle.Text;
                btnGr.CheckOnClick = true;
                // Reading the flag requires showGroupBlocks to hold every non-UNKNOWN group, which
                // the reset in the bool overload provides.
                btnGr.Checked = showGroupBlocks[grB];
                // The enum name, for example "LOGIC", is how toolStripMenuBlocksClicked recognises
                // a header click and knows which group to toggle.
                btnGr.Tag = grB.ToString();
                btnGr.Font = new System.Drawing.Font("Arial", 8, System.Drawing.FontStyle.Bold);
                switch (grB)
                {
                    case GroupBlocks.IN_OUT:
                        btnGr.Text = "Входы/выходы";
                        break;
                    case GroupBlocks.ARITHMETIC:
                        btnGr.Text = "Арифметические";
                        break;
                    case GroupBlocks.LOGIC:
                        btnGr.Text = "Логические";
                        break;
                    case GroupBlocks.COUNTING:
                        btnGr.Text = "Счетные";
                        break;
                    case GroupBlocks.TRIGGER:
                        btnGr.Text = "Триггеры";
                        break;
                    case GroupBlocks.FUNCTIONS:
                        btnGr.Text = "Функции";
                        break;
                    case GroupBlocks.MOTION:
                        btnGr.Text = "Движение";
                        break;
                    case GroupBlocks.USERBLOCKS:
                        btnGr.Text = "Пользовательские";
                        // With no user blocks loaded, the user-block header is hidden.
                        if (componentsManager.ListUserObjects.Count == 0)
                        {
                            btnGr.Visible = false;
                        }
                        break;
                    default:
                        break;
                }
                toolStripMenuBlocks.Items.Add(btnGr);
                // Only expanded groups list their blocks; collapsed groups show just the header.
                if (showGroupBlocks[grB])
                {
                    if (grB != GroupBlocks.USERBLOCKS)
                    {
                        // Every object type is instantiated once for each expanded group, so
                        // expanding three groups creates three blocks per type.
                        foreach (SoftPLCObjectType objTp in Enum.GetValues(typeof(SoftPLCObjectType)))
                        {
                            // These types are never offered in the menu.
                            if (objTp == SoftPLCObjectType.EMPTY || objTp == SoftPLCObjectType.CONNECT || objTp == SoftPLCObjectType.USER_BLOCK || objTp == SoftPLCObjectType.USER_BLOCK_LIBRARY || objTp == SoftPLCObjectType.REGION)
                                continue;
                            // The block is created only to read its group, name and ID for the
                            // button.
                            BlockGraph tempBlockGraph = componentsManager.GetNewStandartBlock(objTp);
                            GroupBlocks tempGroupBlocks = tempBlockGraph.Model.BlockGroup;
                            if (tempGroupBlocks.Equals(grB))
                            {
                                // btnGr is reused for each block button, since the header has
                                // already been added to the strip.
                                btnGr = new System.Windows.Forms.ToolStripButton(tempBlockGraph.Model.SystemName);
                                // The SystemID tag is what toolStripMenuBlocksClicked converts to
                                // ulong and passes to AddFbObject. Standard block buttons get no
                                // MouseUp handler, so only user blocks open the context menu.
                                btnGr.Tag = tempBlockGraph.Model.SystemID;
                                toolStripMenuBlocks.Items.Add(btnGr);
                            }
                        }
                    }
                    else
                    {
                        if (componentsManager.ListUserObjects.Count != 0)
                        {
                            // Buttons appear in the list's own order.
                            foreach (UserBlockGraphFull mbGraph in componentsManager.ListUserObjects)
                            {
                                UserBlock ub = mbGraph.MainBlock.Model;
                                btnGr = new System.Windows.Forms.ToolStripButton(ub.SystemName);
                                // Right-clicking opens the save, remove and replace context menu
                                // for this block.
                                btnGr.MouseUp += newItem_MouseUp;
                                // This SystemID is read back by getUserBlockGraphFullFromMenu and
                                // passed to GetBaseUserBlock.
                                btnGr.Tag = mbGraph.MainBlock.Model.SystemID;
                                // The version is shown so that entries with the same name can be
                                // told apart. replaceUserBlock refuses to create two entries with
                                // the same name and version.
                                btnGr.ToolTipText = ub.SystemName + " v." + ub.VersionBlock.ToString();
                                toolStripMenuBlocks.Items.Add(btnGr);
                            }
                        }
                        else
                        {
                            // No block button was created, so btnGr is still the header here.
                            btnGr.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to the right button. It stores the clicked item in the context menu's Tag so
        /// the context handlers know which user block they act on, then opens the menu at the
        /// cursor.
        /// </summary>
        private void newItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ToolStripItem menu = (ToolStripItem)sender;
                if (menu != null)
                {
                    contextMenuUserBlocks.Tag = menu;
                    contextMenuUserBlocks.Show(System.Windows.Forms.Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Dispatches a palette click by the item's Tag. A null Tag is ignored, and separators are
        /// never given a Tag. A group name toggles that group and rebuilds the palette. Any other
        /// value is treated as a block SystemID and added to the active document.
        /// </summary>
        private void toolStripMenuBlocksClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Tag == null)
            {
                return;
            }
            string tag = e.ClickedItem.Tag.ToString();
            // Enum.IsDefined with a string matches member names only. A numeric SystemID string
            // such as "42" is therefore not taken for a group, even if 42 is an enum value.
            if (Enum.IsDefined(typeof(GroupBlocks), tag))
            {
                GroupBlocks gr = (GroupBlocks)Enum.Parse(typeof(GroupBlocks), tag);
                // Flipping the shared flag and rebuilding is how expand and collapse work; the
                // button's own Checked state is discarded by the rebuild.
                showGroupBlocks[gr] = !showGroupBlocks[gr];
                UpdateMenuPlcObjects();
            }
            else
            {
                try
                {
                    // A Tag that is not a number, or a null activeDocument, ends up in the catch
                    // below, where it is logged.
                    ulong tt = Convert.ToUInt64(e.ClickedItem.Tag);
                    activeDocument.AddFbObject(tt);
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    AddLogMessage(PlcMsgType.Error, "Ошибка добавления объекта!",
                        "Ошибка при добавлении объекта: " + e.ClickedItem.Tag?.ToString() + "Полный текст ошибки: " + exc.Message, true);
                }
            }
        }

        /// <summary>
        /// Writes the right-clicked user block to a library file through the normal Save As flow.
        /// </summary>
        private void ContextMenuSaveUserBlock_Click(object sender, EventArgs e)
        {
            // null means no user block was found for the stored SystemID.
            UserBlockGraphFull gbmt = getUserBlockGraphFullFromMenu();
            if (gbmt != null)
            {
                saveUserBlockToFile(gbmt);
            }
        }

        private void ContextMenuOpenUserBlock_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes the right-clicked user block from the palette and warns when an open document
        /// still uses it.
        /// </summary>
        private void ContextMenuRemoveUserBlock_Click(object sender, EventArgs e)
        {
            UserBlockGraphFull gbmt = getUserBlockGraphFullFromMenu();
            if (gbmt != null)
            {
                removeUserBlockFromMenu(gbmt, true);
            }
        }

        /// <summary>
        /// Removes every user block that no open document uses. Blocks that are still used stay,
        /// with no warning, because false suppresses the message box.
        /// </summary>
        private void ContextMenuRemoveAllUserBlocks_Click(object sender, EventArgs e)
        {
            // This is the live list that removeUserBlockFromMenu removes items from.
            List<UserBlockGraphFull> lst = componentsManager.ListUserObjects;
            for (int ind = 0; ind < lst.Count; ind++)
            {
                UserBlockGraphFull ubGraph = lst[ind];
                if (removeUserBlockFromMenu(ubGraph, false))
                {
                    // A successful removal shifts the next item into the current slot, so the
                    // index steps back to visit it. For [A, B, C] with A removable: ind 0 removes
                    // A, becomes -1, then the loop's ++ brings it to 0, which now holds B.
                    ind -= 1;
                }
            }
        }

        /// <summary>
        /// Swaps the right-clicked user block for one loaded from a library file.
        /// </summary>
        private void ContextMenuReplaceUserBlock_Click(object sender, EventArgs e)
        {
            UserBlockGraphFull gbmt = getUserBlockGraphFullFromMenu();
            if (gbmt != null)
            {
                replaceUserBlock(gbmt);
            }
        }

        /// <summary>
        /// Requires newItem_MouseUp to have run, because the context menu's Tag must hold the
        /// clicked button and that button's Tag must hold a SystemID.
        /// </summary>
        protected virtual UserBlockGraphFull getUserBlockGraphFullFromMenu()
        {
            ulong mBlockID = Convert.ToUInt64((contextMenuUserBlocks.Tag as ToolStripItem).Tag);
            return componentsManager.GetBaseUserBlock(mBlockID);
        }

        /// <summary>
        /// Wraps the block in a new library-edit control so the usual SaveDocumentAs path can write
        /// it.
        /// </summary>
        protected virtual void saveUserBlockToFile(UserBlockGraphFull userBlockGraphFull)
        {
            IPLC_Editor tempDocument = new FBViewerControl(TypeFBDocument.FBL_Library_Edit, componentsManager);
            tempDocument.GetUserBlockHandler().SetFromUserBlockGraphFull(userBlockGraphFull);
            SaveDocumentAs(tempDocument);
            tempDocument = null;
        }

        /// <summary>
        /// Returns true only when the block was taken out of ListUserObjects. Removal is refused if
        /// any open editor references the block's SystemID, found by mapping each editor's
        /// ListUserBlocksIDs to system IDs. A successful removal rebuilds the palette.
        /// </summary>
        protected virtual bool removeUserBlockFromMenu(UserBlockGraphFull userBlockGraphFull, bool showInfoMessage)
        {
            bool isSuccessRemoving = false;
            bool isContainUserBlock = false;
            foreach (IPLC_Editor document in GetAllPlcEditors())
            {
                foreach (ulong ublockID in componentsManager.GetAllSytemIDsFromListUserBlocksID(document.ModelHandler.ListUserBlocksIDs))
                {
                    if (ublockID.Equals(userBlockGraphFull.SystemID))
                    {
                        isContainUserBlock = true;
                        // The inner break ends the ID scan, and the check below ends the editor
                        // scan, so the search stops at the first document that uses the block.
                        break;
                    }
                }
                if (isContainUserBlock)
                {
                    break;
                }
            }
            if (isContainUserBlock)
            {
                if (showInfoMessage)
                {
                    MessageBox.Show("На одной из схем имеется данный объект, удаление невозможно. Удалите данные объекты из всех схем, или закройте файлы с имеющимися такими объектами",
                        "Удаление невозможно", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                // The palette is rebuilt so the removed entry disappears at once.
                componentsManager.ListUserObjects.Remove(userBlockGraphFull);
                UpdateMenuPlcObjects();
                isSuccessRemoving = true;
            }
            return isSuccessRemoving;
        }

        /// <summary>
        /// Replaces a user block with one loaded from a file. The order is: load, reject an
        /// identical SystemID, check name and version clashes with other palette entries, rewrite
        /// references in open editors, rewrite references inside other library blocks, import the
        /// new block, then remove the old one. Cancelling the dialog leaves newUserBlockGraphFull
        /// null and nothing changes.
        /// </summary>
        protected virtual void replaceUserBlock(UserBlockGraphFull replacedUserBlock)
        {
            UserBlockGraphFull newUserBlockGraphFull = null;
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = EditorCommon.LibraryFilesFilter;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                FBViewerControl tempDocument = new FBViewerControl(TypeFBDocument.FBL_Library_Edit, componentsManager);
                tempDocument.LoadModel(ofd.FileName, FileType.XML);
                newUserBlockGraphFull = tempDocument.GetUserBlockHandler().GetUserBlockGraphFull();
                // The loader control is released once the graph has been taken out.
                tempDocument.Dispose();
            }
            if (newUserBlockGraphFull != null)
            {
                // The same SystemID means there is nothing to replace, so the method stops after
                // an information box.
                if (replacedUserBlock.SystemID.Equals(newUserBlockGraphFull.SystemID))
                {
                    MessageBox.Show("Новая пользовательская библиотека полностью идентична заменяемой!",
                        "Информация", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                DialogResult dlg;
                // Compares against every other palette entry to keep name and version pairs
                // unambiguous.
                foreach (UserBlockGraphFull libUserBlock in componentsManager.ListUserObjects)
                {
                    // The block being replaced is skipped, since it is about to leave the palette.
                    if (libUserBlock.SystemID.Equals(replacedUserBlock.MainBlock.Model.SystemID))
                    {
                        continue;
                    }
                    // The same name and version with a different SystemID would give two entries
                    // that look the same, so the replacement is aborted with an error.
                    if (libUserBlock.MainBlock.Model.SystemName.Equals(newUserBlockGraphFull.MainBlock.Model.SystemName))
                    {
                        if (libUserBlock.MainBlock.Model.VersionBlock.Equals(newUserBlockGraphFull.MainBlock.Model.VersionBlock))
                        {
                            if (!libUserBlock.MainBlock.Model.SystemID.Equals(newUserBlockGraphFull.MainBlock.Model.SystemID))
                            {
                                MessageBox.Show("В меню уже имеется блок с таким же именем: " + libUserBlock.MainBlock.Model.SystemName
                                    + " и версией: " + libUserBlock.MainBlock.Model.VersionBlock.ToString()
                                    + ", но другой внутренней реализацией.\r\nВо избежание блоков с одинаковым отображением в меню, измените версию или имя нового блока.",
                                    "Ошибка замены блока", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                    }
                    // The same name, version and SystemID means an identical block is already
                    // loaded; the user decides, and only No aborts.
                    if (libUserBlock.MainBlock.Model.SystemName.Equals(newUserBlockGraphFull.MainBlock.Model.SystemName))
                    {
                        if (libUserBlock.MainBlock.Model.VersionBlock.Equals(newUserBlockGraphFull.MainBlock.Model.VersionBlock))
                        {
                            if (libUserBlock.MainBlock.Model.SystemID.Equals(newUserBlockGraphFull.MainBlock.Model.SystemID))
                            {
                                dlg = MessageBox.Show("В меню уже имеется идентичный пользовательский блок. Продолжить замену?",
                                    "Предупреждение", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                                if (dlg == DialogResult.No)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                // Every open editor is visited. UpdateListsPlcObjects runs for each one, while the
                // change flag and tab name are updated only where ReplaceUserBlockInListBlocks
                // returned true.
                foreach (IPLC_Editor document in GetAllPlcEditors())
                {
                    bool ressSuccessRepl = document.ModelHandler.ReplaceUserBlockInListBlocks(replacedUserBlock.MainBlock.Model.SystemID, newUserBlockGraphFull);
                    document.ModelHandler.UpdateListsPlcObjects();
                    if (ressSuccessRepl)
                    {
                        document.SetStatusDocumentChange(true);
                        updateNameTab(document);
                    }
                }
                // Library blocks can contain the replaced block too, so their nested references
                // are rewritten as well. The replaced block itself is skipped.
                for (int indx = 0; indx < componentsManager.ListUserObjects.Count; indx++)
                {
                    UserBlockGraphFull ubGraphLibItem = componentsManager.ListUserObjects[indx];
                    if (!ubGraphLibItem.SystemID.Equals(replacedUserBlock.MainBlock.Model.SystemID))
                    {
                        getModelForUserBlock(ubGraphLibItem).ReplaceUserBlockInListBlocks(replacedUserBlock.MainBlock.Model.SystemID, newUserBlockGraphFull);
                        ubGraphLibItem.UpdateListsPlcObjects();
                    }
                }
                // The new block takes over the old block's position in the palette.
                newUserBlockGraphFull.IndexForShowInMenu = replacedUserBlock.IndexForShowInMenu;
                // The new block is imported before the old one is removed, so the palette is never
                // without it.
                componentsManager.ImportUserBlock(newUserBlockGraphFull, false, true);
                // The editors were pointed at the new block above. If the old one is still
                // referenced somewhere, removal is refused with a warning and both blocks stay
                // listed.
                removeUserBlockFromMenu(replacedUserBlock, true);
                refreshAll();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Runs only the editor-update part of replaceUserBlock and copies the menu position. It
        /// does no file loading, clash checks, library-block rewriting, import or removal; those
        /// are left to the caller.
        /// </summary>
        public void replaceUserBlockInAllEditors(UserBlockGraphFull replacedUserBlock, UserBlockGraphFull newUserBlock)
        {
            foreach (IPLC_Editor document in GetAllPlcEditors())
            {
                bool ressSuccessReplaceUBlock = document.ModelHandler.ReplaceUserBlockInListBlocks(replacedUserBlock.MainBlock.Model.SystemID, newUserBlock);
                document.ModelHandler.UpdateListsPlcObjects();
                if (ressSuccessReplaceUBlock)
                {
                    document.SetStatusDocumentChange(true);
                    updateNameTab(document);
                }
            }
            // Only the menu index is moved here; the new block is not imported into
            // componentsManager.
            newUserBlock.IndexForShowInMenu = replacedUserBlock.IndexForShowInMenu;
        }

        private void NewFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewDocumentInNewPage();
        }

        private void OpenFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenDocument(FileType.XML);
        }

        /// <summary>
        /// Opens the Project_FBV_FBL format instead of XML.
        /// </summary>
        private void OpenFileOldVersionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenDocument(FileType.Project_FBV_FBL);
        }

        private void SaveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SaveDocument();
        }

        private void SaveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SaveDocumentAs();
        }

        /// <summary>
        /// Saves the active document as a JPEG image at the chosen path.
        /// </summary>
        private void saveAsImageToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Файлы изображений (*.jpg) | *.jpg";
            sfd.DefaultExt = "jpg";
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                activeDocument.SaveToImage(sfd.FileName);
            }
        }

        private void ImportLibraryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportLibrary();
        }

        /// <summary>
        /// Only the document type is taken back from the settings form, and the main menu is
        /// refreshed after it changes. Cancelling changes nothing.
        /// </summary>
        private void InfoAboutDocumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileSettingsForm fsf1 = new FileSettingsForm();
            fsf1.Init(activeDocument);
            if (fsf1.ShowDialog() == DialogResult.OK)
            {
                activeDocument.TypeDocument = fsf1.TypeDocument;
                updateMainMenu();
            }

        }

        private void ToXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportToXML();
        }

        private void FromXMLToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportFromXML();
        }

        private void ImportUserLibraryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ImportLibrary();
        }

        /// <summary>
        /// The print dialog's result is not used.
        /// </summary>
        private void PrintingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            pd.ShowDialog();
        }

        private void FastPrintToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void PreviewPrintToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void UndoToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void RedoToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The null guard keeps Cut from running with no open document.
        /// </summary>
        private void CutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            Cut();
        }

        private void CopyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            activeDocument.Copy();
        }

        private void PasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            Paste();
        }

        /// <summary>
        /// Unlike the other edit commands, there is no activeDocument check before delegating.
        /// </summary>
        private void DelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            removeSelectedObjects();
        }

        private void ClearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            activeDocument.ClearAll();
        }

        private void SelectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            activeDocument.SelectAll();
        }

        private void ToFrontToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void ToBackToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Aligns the blocks, then rechecks every connection's coordinates so the links match the
        /// moved blocks.
        /// </summary>
        private void SortModelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.activeDocument.AlignBlocks();
            this.activeDocument.GraphModelHandler.CheckAllCoordinatesConnections();
        }

        private void Scale25ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            activeDocument.SetScalePercent(20);
        }

        private void Scale50ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            activeDocument.SetScalePercent(50);
        }

        private void Scale100ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            activeDocument.SetScalePercent(100);
        }

        private void Scale200ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            activeDocument.SetScalePercent(200);
        }

        private void Scale400ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            activeDocument.SetScalePercent(400);
        }

        /// <summary>
        /// verifyAllModelsAndLibs returning false is reported as duplicate identifiers. The library
        /// menu item and the compile button run the same check.
        /// </summary>
        private void VerifyModelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!verifyAllModelsAndLibs())
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Warning, "Ошибка программы!",
                    "В программах/библиотеках обнаружены ошибки: повторяющиеся идентификаторы", "", true);
            }
            else
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Верификация пройдена успешно",
                    "Ошибки в программах и библиотеках не обнаружены", "", true);
            }
        }

        /// <summary>
        /// Logs one of two messages depending on the bool returned by fixIDsInAllModelsAndLibs.
        /// </summary>
        private void FixIDsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (fixIDsInAllModelsAndLibs())
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Исправление программ успешно завершено",
                    "Исправление программ и библиотек успешно завершено!", "", true);
            }
            else
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Ошибка",
                    "В процессе исправление программ и библиотек произошла ошибка, обратитесь к разработчикам.", "", true);
            }
        }

        private void SendToKernelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            sendPlcModelToKernel(false);
        }

        /// <summary>
        /// The flag passed to sendPlcModelToKernel is the only difference from
        /// SendToKernelToolStripMenuItem_Click.
        /// </summary>
        private void SaveModelToKernelByFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            sendPlcModelToKernel(true);
        }

        private void reloadModelInKernelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            plcKernelHandler.ReloadModelInKernelFromBinFile();
        }

        private void GetCountObjToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int count = plcKernelHandler.GetFullCountPlcObjectsInKernel();
            // -1 marks a failed query, and nothing is logged in that case.
            if (count != -1)
            {
                AddLogMessage(PlcMsgType.Success, "Количество объектов в ядре", "Количество объектов в ядре равно " + count.ToString(), true);
            }
        }

        /// <summary>
        /// Loads the kernel's model into the active document, then refreshes the object list. The
        /// toolbar version also requests debug mode.
        /// </summary>
        private void GetModelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            plcKernelHandler.GetPlcModelFromKernel(activeDocument);
            updateListObjects();
        }

        private void ClearModelInCoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            plcKernelHandler.PlcModelInKernelClear(true);
        }

        private void OnShowScreenInfoSendDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmTransferData.Show();
        }

        private void StartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            startPlcModel();
        }

        private void PauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pausePlcModel();
        }

        private void StopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            stopPlcModel();
        }

        private void SendAndGetToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void OnResetModelToolStripMenuItemClick(object sender, EventArgs e)
        {

        }

        private void testToolStripMenuItem1_Click(object sender, EventArgs e)
        {

        }

        private void test2ToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The sort statistics are included in the log text whether or not the sort succeeded.
        /// </summary>
        private void SortModel_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ModelSorterStatistics ms = TopologicalModelSorting();
            // For example: "Блоков: 12; Связанных компонент: 3; Сильно связанных компонент: 1".
            string str = string.Format("Блоков: {0}; Связанных компонент: {1}; Сильно связанных компонент: {2}", ms.blocks, ms.components, ms.strongComponents);
            if (ms.result)
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Сортировка успешно завершена",
                    "Сортировка успешно завершена! " + str, "", true);
            }
            else
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Ошибка",
                    "В процессе сортировки произошла ошибка, обратитесь к разработчикам. " + str, "", true);
            }
        }

        private void VerifyLibraryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!verifyAllModelsAndLibs())
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Warning, "Ошибка программы!",
                    "В программах/библиотеках обнаружены ошибки: повторяющиеся идентификаторы", "", true);
            }
            else
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Верификация пройдена успешно",
                    "Ошибки в программах и библиотеках не обнаружены", "", true);
            }
        }

        private void FixIDsLibraryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (fixIDsInAllModelsAndLibs())
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Исправление программ успешно завершено",
                    "Исправление программ и библиотек успешно завершено!", "", true);
            }
            else
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Ошибка",
                    "В процессе исправление программ и библиотек произошла ошибка, обратитесь к разработчикам.", "", true);
            }
        }

        private void LibraryLinkSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            createFormSettingsUserLibrary();
        }

        /// <summary>
        /// Runs the same sort and logging as SortModel_ToolStripMenuItem_Click.
        /// </summary>
        private void SortLibrary_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ModelSorterStatistics ms = TopologicalModelSorting();
            string str = string.Format("Блоков: {0}; Связанных компонент: {1}; Сильно связанных компонент: {2}", ms.blocks, ms.components, ms.strongComponents);
            if (ms.result)
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Сортировка успешно завершена",
                    "Сортировка успешно завершена! " + str, "", true);
            }
            else
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Ошибка",
                    "В процессе сортировки произошла ошибка, обратитесь к разработчикам. " + str, "", true);
            }
        }

        /// <summary>
        /// The kernel client form is shown modally and reused each time, not recreated.
        /// </summary>
        private void KernelClientToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (spcf != null)
            {
                spcf?.ShowDialog();
            }
        }

        private void DeviceConfigToolStripMenuItemClick(object sender, EventArgs e)
        {
            showDeviceConfigurationForm();
        }

        private void variablesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            openVariablesManager();
        }

        private void LogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A new logger window is created on each click, and each one is bound to the same
            // plcLogger.
            SoftPlcLoggerForm loggerForm = new SoftPlcLoggerForm();
            loggerForm.SetPlcLoggerHandler(this.plcLogger);
            loggerForm.Show();
        }

        private void SettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            showSettingsForm();
        }

        private void VisualizationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The visualization form reads from the kernel handler's server connection.
            TurnMachineVisualization procVisForm = new TurnMachineVisualization(plcKernelHandler.Server);
            procVisForm.Show();
        }

        private void testVisToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            var visualizationForm = new SoftPlcTestVisualization.SoftPlcTestVisualization(plcKernelHandler.Server);
            visualizationForm.Show();
        }

        private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutFBEditorForm fbAbout = new AboutFBEditorForm();
            fbAbout.ShowDialog();
        }

        private void NewFileToolStripButton_Click(object sender, EventArgs e)
        {
            NewDocumentInNewPage();
        }

        /// <summary>
        /// Unlike the menu's Open command, the toolbar button also refreshes the property grid and
        /// collapses its items.
        /// </summary>
        private void OpenFileToolStripButton_Click(object sender, EventArgs e)
        {
            OpenDocument(FileType.XML);
            this.PropertyGridPlcModel.Refresh();
            this.PropertyGridPlcModel.CollapseAllGridItems();
        }

        private void SaveFileToolStripButton_Click(object sender, EventArgs e)
        {
            SaveDocument();
        }

        private void PrintToolStripButton_Click(object sender, EventArgs e)
        {

        }

        private void CutToolStripButton_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            Cut();
        }

        private void CopyToolStripButton_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            activeDocument.Copy();
        }

        private void PasteToolStripButton_Click(object sender, EventArgs e)
        {
            if (activeDocument == null)
            {
                return;
            }
            Paste();
        }

        private void HelpToolStripButton_Click(object sender, EventArgs e)
        {

        }

        private void SettingsToolStripButton_Click(object sender, EventArgs e)
        {
            showSettingsForm();
        }

        private void VarTableToolStripButton_Click(object sender, EventArgs e)
        {
            openVariablesManager();
        }

        /// <summary>
        /// The compile button runs only the local identifier check, the same one as
        /// VerifyModelToolStripMenuItem_Click.
        /// </summary>
        private void CompileToolStripButton_Click(object sender, EventArgs e)
        {
            if (!verifyAllModelsAndLibs())
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Warning, "Ошибка программы!",
                    "В программах/библиотеках обнаружены ошибки: повторяющиеся идентификаторы", "", true);
            }
            else
            {
                plcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, "Верификация пройдена успешно",
                    "Ошибки в программах и библиотеках не обнаружены", "", true);
            }
        }

        private void SendToKernelToolStripButton_Click(object sender, EventArgs e)
        {
            sendPlcModelToKernel(false);
        }

        private void GetFromKernelToolStripButton_Click(object sender, EventArgs e)
        {
            plcKernelHandler.GetPlcModelFromKernel(activeDocument);
            updateListObjects();
            // After the model is fetched, debug mode is requested, which the menu's Get Model
            // command does not do.
            requestTurnOnModelDebug();
        }

        /// <summary>
        /// The check is done through the kernel handler, not by the local verifyAllModelsAndLibs.
        /// </summary>
        private void VerifyToolStripButton_Click(object sender, EventArgs e)
        {
            plcKernelHandler.PlcModelVerify(activeDocument);
        }

        private void StartToolStripButton_Click(object sender, EventArgs e)
        {
            startPlcModel();
        }

        private void PauseToolStripButton_Click(object sender, EventArgs e)
        {
            pausePlcModel();
        }

        private void StopToolStripButton_Click(object sender, EventArgs e)
        {
            stopPlcModel();
        }

        private void TestToolStripButton_Click(object sender, EventArgs e)
        {

        }
    }
}
