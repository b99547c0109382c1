/*
 * Drives the function-block editor's main form through xUnit facts. Each fact builds an Editor and
 * creates documents as the new-document wizard does. It places blocks through the palette's click
 * handler and joins them by filling the graph handler's contact selection. It then triggers menu
 * items and non-public handlers by reflection and checks the model, the log, the tabs and the
 * files written. Place reads the active document, so it must follow New or a tab change that makes
 * the wanted document active. Temp files get unique names and are deleted in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FBComponents;
using FBEditor;
using FBViewer;
using SoftPlcLogger;
using Xunit;

namespace Tests
{
    public partial class FBEditorTests
    {
        /// <summary>
        /// The editor's main form as Program.Main builds it. Messages go only to its log (no message
        /// boxes), and documents are added as the new-document wizard's "Создать" adds them.
        /// </summary>
        internal class Editor : FBEditorMainForm
        {
            public Editor() : base("127.0.0.1", false, false)
            {
                // A new logger is set on the form, and the next line gives the same object to the
                // kernel handler. Messages from both then reach the one logger that the facts read
                // through Log.
                plcLogger = new PlcLoggerHandler();
                plcKernelHandler.PlcLogger = plcLogger;
                // The shown form has its handles, and a tab change then makes its document active.
                Assert.NotEqual(IntPtr.Zero, tabControlDocuments.Handle);
            }

            /// <summary>
            /// Each property reads the base form's member on every access, so Active follows tab
            /// changes and closes without any reflection.
            /// </summary>
            public IPLC_Editor Active => activeDocument;
            public FBEditorSettings Settings => fbSettings;
            public FBEditor.Plc_Load_Actions.IPlcModelToKernelHandler Kernel => plcKernelHandler;
            public bool Debugging => debugModelOn;
            public IPlcLoggerHandler Log => plcLogger;
            public FBComponentManager Components => componentsManager;
            public ToolStrip Palette => toolStripMenuBlocks;
            public TabControl Tabs => tabControlDocuments;

            /// <summary>
            /// The document gets its file path before it is added, and Save and the autosave later
            /// write to that path. NewDocumentInNewPage takes it by ref and opens a tab for it. The
            /// object left in doc after that call is the one returned.
            /// </summary>
            public FBViewerControl New(TypeFBDocument type, string file)
            {
                var doc = new FBViewerControl(type, componentsManager);
                doc.SetFullFileName(file);
                NewDocumentInNewPage(ref doc);
                return doc;
            }

            /// <summary>
            /// The field is looked up on the base type because the items are non-public fields of
            /// FBEditorMainForm, not of Editor. PerformClick raises the item's Click as a user
            /// click would. A wrong name makes GetField return null, and GetValue then throws
            /// NullReferenceException.
            /// </summary>
            public void Click(string item)
            {
                ((ToolStripItem)GetType().BaseType.GetField(item, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this)).PerformClick();
            }

            /// <summary>
            /// An exception thrown inside the invoked method reaches the caller wrapped in
            /// TargetInvocationException. A wrong name throws NullReferenceException instead.
            /// </summary>
            public void Call(string method, params object[] args)
            {
                typeof(FBEditorMainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, args);
            }
        }

        /// <summary>
        /// Opens the palette group if it is closed and clicks the block, as clicks on the palette do
        /// </summary>
        internal static BlockGraph Place(Editor editor, string group, string block)
        {
            // The group text is handled first, then the block text. Each handled text calls the
            // palette's ItemClicked handler with the palette item of that text.
            foreach (string text in new[] { group, block })
            {
                // The group click is skipped when an item with the block's text is already listed,
                // which means the group is open. First throws if either text is not on the palette
                // at that moment.
                if (text == group && editor.Palette.Items.Cast<ToolStripItem>().Any(i => i.Text == block))
                    continue;
                editor.Call("toolStripMenuBlocksClicked", editor.Palette,
                    new ToolStripItemClickedEventArgs(editor.Palette.Items.Cast<ToolStripItem>().First(i => i.Text == text)));
            }
            // The new block is taken as the last one in the active document's list, which relies
            // on placement appending it at the end.
            return editor.Active.ModelHandler.GetListFbBlocks().Last();
        }

        internal static void Connect(IPLC_Editor doc, BlockGraph from, BlockGraph to)
        {
            // Only contact 0 on each side is used, with the output side set first and then the
            // input side, each with its block ID. CheckForNewConnect must create the link and
            // return non-null. ResetSelectContacts clears the selection so the next Connect starts
            // from nothing.
            var g = doc.GraphModelHandler;
            g.contactOutputSelect = from.Outputs[0];
            g.idBlockOutput = from.Model.ID;
            g.idContactBlockOutput = 0;
            g.contactInputSelect = to.Inputs[0];
            g.idBlockInput = to.Model.ID;
            g.idContactBlockInput = 0;
            Assert.NotNull(g.CheckForNewConnect());
            g.ResetSelectContacts();
        }

        [Fact]
        public void DiagramIsBuiltFromThePaletteAndEdited()
        {
            using (var editor = new Editor())
            {
                // Palette clicks go to the active document, and New has just made this one active.
                var doc = editor.New(TypeFBDocument.FBV_Project, "Новый документ");
                var input = Place(editor, "Входы/выходы", "IN");
                var and = Place(editor, "Логические", "AND");
                var output = Place(editor, "Входы/выходы", "OUT");
                Connect(doc, input, and);
                Connect(doc, and, output);
                // The region is added through AddFbObject but is not counted as a block: the count
                // below stays 3 for IN, AND and OUT.
                doc.AddFbObject(doc.GraphModelHandler.CreateNewRegion("Area", new System.Drawing.Rectangle(0, 0, 300, 200)), true);
                Assert.Equal(3, doc.ModelHandler.GetCountBlocks());
                Assert.Equal(2, doc.ModelHandler.GetCountConnections());

                // properties, z-order, align
                doc.GraphModelHandler.ChangeSelectStateBlock(and, true, false, true);
                // The name is set on the model, and the property grid's change handler is called
                // with nulls as a grid edit would call it. The document must then report itself
                // changed.
                and.Model.Name = "Gate";
                editor.Call("OnPropertyGridPlcObjectValueChanged", null, null);
                Assert.True(doc.GetStatusDocumentChange());
                // Both z-order items act on the AND block selected above. The first raises it to
                // the model's highest z-order. After toolStripMenuItem8 it must equal the lowest.
                editor.Click("ToForwardToolStripMenuItem");
                Assert.Equal(doc.ModelHandler.GetMaxZOrder(), and.Model.ZOrder);
                editor.Click("toolStripMenuItem8");
                Assert.Equal(doc.ModelHandler.GetMinZOrder(), and.Model.ZOrder);
                // This sort item is clicked only to run without an exception; nothing is checked
                // after it.
                editor.Click("SortModelToolStripMenuItem");

                editor.Click("SelectAllToolStripMenuItem");
                editor.Click("CopyToolStripMenuItem");
                // Select all, copy and paste add copies of the three blocks, so 3 + 3 = 6.
                editor.Click("PasteToolStripMenuItem");
                Assert.Equal(6, doc.ModelHandler.GetCountBlocks());
                // Delete leaves 3, so after pasting only the pasted copies were selected.
                editor.Click("DelToolStripMenuItem");
                Assert.Equal(3, doc.ModelHandler.GetCountBlocks());
            }
        }

        static string Temp(string ext)
        {
            // The GUID in "N" format is 32 hex digits without dashes, so names do not clash. The
            // file itself is not created here.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
        }

        [Fact]
        public void DocumentsAreSavedReopenedInTabsAndAutosaved()
        {
            // These are the project file, a second project written by SaveAs, and the exported
            // image.
            string xml = Temp(".fbv"), old = Temp(".fbv"), jpg = Temp(".jpg");
            try
            {
                using (var editor = new Editor())
                {
                    var first = editor.New(TypeFBDocument.FBV_Project, xml);
                    Place(editor, "Логические", "AND");
                    // The save writes the active document to the path given by New and clears its
                    // changed flag.
                    editor.Click("SaveToolStripMenuItem");
                    Assert.False(first.GetStatusDocumentChange());
                    Assert.True(first.SaveAs(old, FileType.Project_FBV_FBL));
                    // The path is set back to xml after SaveAs, because the autosave check below
                    // reads that file.
                    first.SetFullFileName(xml);
                    first.SaveToImage(jpg);
                    // Only the first two bytes are checked: a JPEG file starts with the
                    // start-of-image marker FF D8.
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(jpg).Take(2));

                    // opened as OpenDocument does after its dialog
                    foreach (var type in new[] { FileType.XML, FileType.Project_FBV_FBL })
                    {
                        // The XML pass opens xml and the binary pass opens old, each in a fresh
                        // viewer and its own tab. Single proves that each file holds one block,
                        // the AND.
                        var opened = new FBViewerControl(TypeFBDocument.FBV_Project, editor.Components);
                        opened.LoadModel(type == FileType.XML ? xml : old, type);
                        editor.NewDocumentInNewPage(ref opened);
                        Assert.Same(opened, editor.Active);
                        Assert.Equal(SoftPLCObjectType.AND, opened.ModelHandler.GetListFbBlocks().Single().Model.TypeObjectPLC);
                    }
                    // The first document and two opened copies give 3 tabs.
                    Assert.Equal(3, editor.Tabs.TabCount);
                    // Index 1 is the first opened copy. After the two closes, the assertion
                    // expects first to be the document left active.
                    editor.Tabs.SelectedIndex = 1;
                    Assert.True(editor.CloseActiveTab());
                    Assert.True(editor.CloseActiveTab());
                    Assert.Same(first, editor.Active);
                    // Placing OR marks first as changed again, which gives the autosave something
                    // to write.
                    Place(editor, "Логические", "OR");
                    Assert.True(first.GetStatusDocumentChange());
                    // The autosave timer's Tick handler is called directly rather than by waiting
                    // for the timer. It must save first to xml and clear its flag.
                    editor.Call("OnTimerAutosaveTick", null, EventArgs.Empty);
                    Assert.False(first.GetStatusDocumentChange());
                    Assert.Contains("OR", File.ReadAllText(xml));

                    // No document has unsaved changes here, so CloseAllTabs returns true and no
                    // document stays active.
                    Assert.True(editor.CloseAllTabs());
                    Assert.Null(editor.Active);
                }
            }
            finally
            {
                // File.Delete does nothing for a missing file, so cleanup also works when a step
                // failed before a file was written.
                foreach (var f in new[] { xml, old, jpg })
                    File.Delete(f);
            }
        }

        [Fact]
        public void UserBlockLibraryIsMadeImportedPlacedOpenedAndRemoved()
        {
            string lib = Temp(".fbl");
            try
            {
                using (var editor = new Editor())
                {
                    // In a library edit document the diagram of IN, NOT and OUT becomes the user
                    // block's body.
                    var libDoc = editor.New(TypeFBDocument.FBL_Library_Edit, lib);
                    var input = Place(editor, "Входы/выходы", "IN");
                    var not = Place(editor, "Логические", "NOT");
                    var output = Place(editor, "Входы/выходы", "OUT");
                    Connect(libDoc, input, not);
                    Connect(libDoc, not, output);
                    libDoc.AddFbObject(libDoc.GraphModelHandler.CreateNewRegion("Area", new System.Drawing.Rectangle(0, 0, 300, 200)), true);
                    // as the library settings form's name field and "<" buttons do
                    var handler = libDoc.GetUserBlockHandler();
                    handler.NameBlock = "Inverter";
                    // IN and OUT are registered by model ID as the block's input and output
                    // contacts.
                    handler.AddInOutBlock(IOType.Input, input.Model.ID);
                    handler.AddInOutBlock(IOType.Output, output.Model.ID);
                    // "Вверх" and ">" with an ID that is no input/output: its message box is closed as OK would
                    WinNcTestAppTests.Modal(() =>
                    {
                        // NOT's ID is in neither list. The move therefore returns false, and the
                        // remove must leave the output list holding OUT's model alone.
                        Assert.False(handler.MoveInOutBlock(IOType.Input, not.Model.ID, true));
                        handler.RemoveInOutBlock(IOType.Output, not.Model.ID);
                    });
                    Assert.Equal(new[] { output.Model }, handler.GetListInOutBlocks(IOType.Output));
                    editor.Click("SaveToolStripMenuItem");

                    // imported as ImportLibrary does after its dialog
                    var temp = new FBViewerControl(TypeFBDocument.FBL_Library_Edit, editor.Components);
                    temp.LoadModel(lib, FileType.XML);
                    editor.Components.ImportUserBlock(temp.GetUserBlockHandler().GetUserBlockGraphFull(), false, true);
                    // taken again, it holds the region once
                    var again = temp.GetUserBlockHandler().GetUserBlockGraphFull();
                    Assert.Single(again.ListRegionGraphs);
                    // and its objects and contacts stay one level above the block
                    Assert.All(again.ListModelPlcObjects, o => Assert.Equal(1, o.Level));
                    Assert.Equal(1, ((ContactUserBlock)again.MainBlock.Model.Inputs.Single()).LevelBlock);
                    // The temporary viewer is disposed once its graph has been imported into the
                    // component manager.
                    temp.Dispose();

                    var project = editor.New(TypeFBDocument.FBV_Project, "Новый документ");
                    // The imported block is offered in the "Пользовательские" palette group under
                    // its NameBlock. It has one input, matching the one input registered above.
                    var block = Place(editor, "Пользовательские", "Inverter");
                    Assert.IsType<UserBlockGraphSimple>(block);
                    Assert.Equal(1, block.Inputs.Count);
                    // The document's object-click handler gets the project as sender and event
                    // args for the block with true. It opens the block's body in a new tab of type
                    // FBL_Library_View, holding the 3 blocks and 2 links built in the library.
                    editor.Call("activeFbDocument_PlcObjectClick", project, new PlcObjectClickEventArgs(block, true));
                    Assert.Equal(TypeFBDocument.FBL_Library_View, editor.Active.TypeDocument);
                    Assert.Equal(3, editor.Active.ModelHandler.GetCountBlocks());
                    Assert.Equal(2, editor.Active.ModelHandler.GetCountConnections());

                    // While the block is still placed in the project, removing all user blocks
                    // leaves one entry in the list.
                    editor.Click("ContextMenuRemoveAllUserBlocks");
                    Assert.Single(editor.Components.ListUserObjects);
                    Assert.True(editor.CloseActiveTab());
                    Assert.Same(project, editor.Active);
                    editor.Click("SelectAllToolStripMenuItem");
                    editor.Click("DelToolStripMenuItem");
                    // The placed block has been deleted from the project, so the same item now
                    // empties the list.
                    editor.Click("ContextMenuRemoveAllUserBlocks");
                    Assert.Empty(editor.Components.ListUserObjects);
                }
            }
            finally
            {
                File.Delete(lib);
            }
        }

        [Fact]
        public void DuplicateIdsAreReportedAndFixedAndTheModelIsSorted()
        {
            using (var editor = new Editor())
            {
                var doc = editor.New(TypeFBDocument.FBV_Project, "Новый документ");
                var input = Place(editor, "Входы/выходы", "IN");
                var and = Place(editor, "Логические", "AND");
                var output = Place(editor, "Входы/выходы", "OUT");
                // The links are made AND to OUT before IN to AND. The sort check below still
                // expects the order IN, AND, OUT.
                Connect(doc, and, output);
                Connect(doc, input, and);
                // OUT takes IN's ID, so two blocks share one ID.
                output.Model.ID = input.Model.ID;
                editor.Click("VerifyModelToolStripMenuItem");
                // Verify reports the shared ID as a Warning, its last log message.
                Assert.Equal(PlcMsgType.Warning, editor.Log.GetMessages().Last().MsgHeader.MsgType);
                // After FixIDsToolStripMenuItem the IDs differ, and a second verify logs Success.
                editor.Click("FixIDsToolStripMenuItem");
                editor.Click("VerifyModelToolStripMenuItem");
                Assert.Equal(PlcMsgType.Success, editor.Log.GetMessages().Last().MsgHeader.MsgType);

                // SortModel_ToolStripMenuItem is a different item from the
                // SortModelToolStripMenuItem of the first fact. Its last log header text and the
                // z-orders are checked.
                editor.Click("SortModel_ToolStripMenuItem");
                Assert.Equal("Сортировка успешно завершена", editor.Log.GetMessages().Last().MsgHeader.TextHeader);
                Assert.True(input.Model.ZOrder < and.Model.ZOrder && and.Model.ZOrder < output.Model.ZOrder);
            }
        }

        static object Field(object owner, string name)
        {
            // The field is found on owner's runtime type, so it must be declared there. A wrong
            // name throws NullReferenceException.
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static void Handler(object owner, string name)
        {
            // The method is called with (null, EventArgs.Empty), the usual arguments of a click
            // handler. A method with other parameter types throws ArgumentException.
            owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        [Fact]
        public void VariablesAreAddedSavedImportedSearchedAndBound()
        {
            string io = Temp(".io"), cfg = Temp(".xml");
            try
            {
                using (var editor = new Editor())
                {
                    var doc = editor.New(TypeFBDocument.FBV_Project, "Новый документ");
                    var input = Place(editor, "Входы/выходы", "IN");
                    var output = Place(editor, "Входы/выходы", "OUT");
                    input.Model.Name = "Start";
                    output.Model.Name = "Lamp";
                    ((InOutBlock)output.Model).Address = 1;
                    // This baseline is taken because the document may already hold variables
                    // before the form adds any.
                    int count = doc.VariableStore.ListVariables.Count;

                    // as openVariablesManager prepares the table, then its buttons
                    var form = new VarEditTableForm();
                    form.SetVariableStore(doc.VariableStore);
                    form.InitServer(null);
                    form.InitModel(doc.ModelHandler);
                    // The add button and the add-from-model button together must raise the store's
                    // count by 3 once OK is pressed.
                    Handler(form, "btnAddVar_Click");
                    Handler(form, "btnAddFromModel_Click");
                    Handler(form, "buttonOk_Click");
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    Assert.Equal(count + 3, doc.VariableStore.ListVariables.Count);
                    ((VarTableControl)Field(form, "varTableControl")).SavePlcVariablesToFile(io);

                    var other = new VarEditTableForm();
                    // The second form starts from an empty store, so the rows it shows come only
                    // from the file saved above.
                    other.SetVariableStore(new VariableStore());
                    var table = (VarTableControl)Field(other, "varTableControl");
                    table.OpenPlcVariablesFromFile(io, true);
                    Assert.Equal(count + 3, table.GetListIOVars().Count);
                    ((TextBox)Field(other, "textBoxSearch")).Text = "Lamp";
                    // Search selects rows by name, and exactly one row, Lamp, must be selected.
                    Handler(other, "btSearch_Click");
                    Assert.Equal("Lamp", table.GetSelectedIo().Single().Name);
                    // the name, then the type cell of a row emptied and its edit ended
                    foreach (int column in new[] { 2, 4 })
                    {
                        // A cell set to null and then passed to the CellEndEdit handler acts like
                        // a user clearing it. Column 2 is the name and column 4 the type, as the
                        // checks on row 0's IoVar show: the name becomes "" and the type
                        // TypeValue.None.
                        table.dataGridVarTable.Rows[0].Cells[column].Value = null;
                        table.GetType().GetMethod("dataGridVarTable_CellEndEdit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(table, new object[] { null, new DataGridViewCellEventArgs(column, 0) });
                    }
                    Assert.Equal("", ((IoVar)table.dataGridVarTable.Rows[0].Tag).Name);
                    Assert.Equal(TypeValue.None, ((IoVar)table.dataGridVarTable.Rows[0].Tag).TypeValue);

                    // "Добавить из конфигурации" with a slot of two 32-bit analog inputs, picked in the dialog
                    var config = new SoftPlcDeviceConfirurator.SoftPlcConfig();
                    // AddChild on the config yields a device, and on the device a slot.
                    var slot = (SoftPlcDeviceConfirurator.SoftPlcSlot)((SoftPlcDeviceConfirurator.SoftPlcDevice)config.AddChild()).AddChild();
                    slot.SlotType = EvvaVo.SoftPlcSlotType.AnalogInput;
                    // 64 input bits are two 32-bit analog inputs. The import below turns them into
                    // Analog variables at addresses 0 and 4, one step of 4 per input.
                    slot.InpLengthBits = 64;
                    Assert.True(config.SaveConfig(cfg));
                    // Modal runs the handler, and the second lambda acts on the dialog it shows.
                    // The plain editable ComboBox, of exactly that type and in DropDown style,
                    // gets the config path before AcceptButton is clicked.
                    WinNcTestAppTests.Modal(() => Handler(other, "btnAddFromConfig_Click"), f =>
                    {
                        f.Controls.OfType<ComboBox>().Single(b => b.GetType() == typeof(ComboBox) && b.DropDownStyle == ComboBoxStyle.DropDown).Text = cfg;
                        ((Button)f.AcceptButton).PerformClick();
                    });
                    Assert.Equal(new[] { 0, 4 }, table.GetListIOVars().Where(v => v.TypeValue == TypeValue.Analog).Select(v => v.Address));

                    // IN is selected, named Start, and passed to showFormForCreateVar. The block
                    // is then bound, renamed "@Start", and listed in the store's bindings under
                    // the Id of variable Start.
                    doc.GraphModelHandler.ChangeSelectStateBlock(input, true, false, true);
                    editor.Call("showFormForCreateVar", input);
                    var inOut = (InOutBlock)input.Model;
                    Assert.True(inOut.BindToVar);
                    Assert.Equal("@Start", inOut.Name);
                    Assert.Contains(inOut, doc.VariableStore.Bind_VarToBlocks[doc.VariableStore.GetIoVarByName("Start").Id]);
                }
            }
            finally
            {
                File.Delete(io);
                File.Delete(cfg);
            }
        }

        [Fact]
        public void SettingsAreAppliedAndTheLogAndServiceWindowsOpenFromTheMenu()
        {
            using (var editor = new Editor())
            {
                editor.Settings.PeriodUpdateTerminal = 500;
                editor.Settings.AutoSave = false;
                // OnChangeSettings applies the edited settings. The Windows Forms timer's Interval
                // is in milliseconds, so 500 is expected, and autosave off stops its timer.
                editor.Call("OnChangeSettings", null, EventArgs.Empty);
                Assert.Equal(500, ((Timer)Field(editor, "timer_upd_info")).Interval);
                Assert.False(((Timer)Field(editor, "timer_autosave")).Enabled);

                editor.Log.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Error, "Проверка", "Первое", "", false);
                // The log window lists every logged message, one row each, including the error
                // added just before it opened.
                editor.Click("LogToolStripMenuItem");
                var logForm = Application.OpenForms.OfType<SoftPlcLoggerForm>().Single();
                var rows = (ListView)Field(logForm, "listViewLog");
                Assert.Equal(editor.Log.GetMessages().Count, rows.Items.Count);
                // A message logged while the window is open becomes its last row. SubItems[4]
                // holds the fourth argument, "Второе".
                editor.Log.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Info, "Проверка", "Второе", "", false);
                Assert.Equal("Второе", rows.Items[rows.Items.Count - 1].SubItems[4].Text);
                logForm.Close();

                // The forms open before the clicks are kept so that only windows opened by the
                // three items are compared.
                var before = Application.OpenForms.Cast<Form>().ToList();
                foreach (string item in new[] { "DeviceConfigToolStripMenuItem", "visualizationToolStripMenuItem", "testVisToolStripMenuItem1" })
                    editor.Click(item);
                // The editor and any hidden forms are excluded, which leaves the three windows
                // whose type names are checked.
                var windows = Application.OpenForms.Cast<Form>().Where(f => f != editor && f.Visible && !before.Contains(f)).ToList();
                Assert.Equal(new[] { "SoftPlcDeviceConfigForm", "TurnMachineVisualization", "SoftPlcTestVisualization" }, windows.Select(f => f.GetType().Name));
                windows.ForEach(f => f.Close());
            }
        }
    }
}
