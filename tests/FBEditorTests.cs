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
    public class FBEditorTests
    {
        /// <summary>
        /// The editor's main form as Program.Main builds it. Messages go only to its log (no message
        /// boxes), and documents are added as the new-document wizard's "Создать" adds them.
        /// </summary>
        class Editor : FBEditorMainForm
        {
            public Editor() : base("127.0.0.1", false, false)
            {
                plcLogger = new PlcLoggerHandler();
                plcKernelHandler.PlcLogger = plcLogger;
                // The shown form has its handles, and a tab change then makes its document active.
                Assert.NotEqual(IntPtr.Zero, tabControlDocuments.Handle);
            }

            public IPLC_Editor Active => activeDocument;
            public IPlcLoggerHandler Log => plcLogger;
            public FBComponentManager Components => componentsManager;
            public ToolStrip Palette => toolStripMenuBlocks;
            public TabControl Tabs => tabControlDocuments;

            public FBViewerControl New(TypeFBDocument type, string file)
            {
                var doc = new FBViewerControl(type, componentsManager);
                doc.SetFullFileName(file);
                NewDocumentInNewPage(ref doc);
                return doc;
            }

            public void Click(string item)
            {
                ((ToolStripItem)GetType().BaseType.GetField(item, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this)).PerformClick();
            }

            public void Call(string method, params object[] args)
            {
                typeof(FBEditorMainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, args);
            }
        }

        /// <summary>
        /// Opens the palette group if it is closed and clicks the block, as clicks on the palette do
        /// </summary>
        static BlockGraph Place(Editor editor, string group, string block)
        {
            foreach (string text in new[] { group, block })
            {
                if (text == group && editor.Palette.Items.Cast<ToolStripItem>().Any(i => i.Text == block))
                    continue;
                editor.Call("toolStripMenuBlocksClicked", editor.Palette,
                    new ToolStripItemClickedEventArgs(editor.Palette.Items.Cast<ToolStripItem>().First(i => i.Text == text)));
            }
            return editor.Active.ModelHandler.GetListFbBlocks().Last();
        }

        static void Connect(IPLC_Editor doc, BlockGraph from, BlockGraph to)
        {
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
                var doc = editor.New(TypeFBDocument.FBV_Project, "Новый документ");
                var input = Place(editor, "Входы/выходы", "IN");
                var and = Place(editor, "Логические", "AND");
                var output = Place(editor, "Входы/выходы", "OUT");
                Connect(doc, input, and);
                Connect(doc, and, output);
                doc.AddFbObject(doc.GraphModelHandler.CreateNewRegion("Area", new System.Drawing.Rectangle(0, 0, 300, 200)), true);
                Assert.Equal(3, doc.ModelHandler.GetCountBlocks());
                Assert.Equal(2, doc.ModelHandler.GetCountConnections());

                // properties, z-order, align
                doc.GraphModelHandler.ChangeSelectStateBlock(and, true, false, true);
                and.Model.Name = "Gate";
                editor.Call("OnPropertyGridPlcObjectValueChanged", null, null);
                Assert.True(doc.GetStatusDocumentChange());
                editor.Click("ToForwardToolStripMenuItem");
                Assert.Equal(doc.ModelHandler.GetMaxZOrder(), and.Model.ZOrder);
                editor.Click("toolStripMenuItem8");
                Assert.Equal(doc.ModelHandler.GetMinZOrder(), and.Model.ZOrder);
                editor.Click("SortModelToolStripMenuItem");

                editor.Click("SelectAllToolStripMenuItem");
                editor.Click("CopyToolStripMenuItem");
                editor.Click("PasteToolStripMenuItem");
                Assert.Equal(6, doc.ModelHandler.GetCountBlocks());
                editor.Click("DelToolStripMenuItem");
                Assert.Equal(3, doc.ModelHandler.GetCountBlocks());
            }
        }

        static string Temp(string ext)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ext);
        }

        [Fact]
        public void DocumentsAreSavedReopenedInTabsAndAutosaved()
        {
            string xml = Temp(".fbv"), old = Temp(".fbv"), jpg = Temp(".jpg");
            try
            {
                using (var editor = new Editor())
                {
                    var first = editor.New(TypeFBDocument.FBV_Project, xml);
                    Place(editor, "Логические", "AND");
                    editor.Click("SaveToolStripMenuItem");
                    Assert.False(first.GetStatusDocumentChange());
                    Assert.True(first.SaveAs(old, FileType.Project_FBV_FBL));
                    first.SetFullFileName(xml);
                    first.SaveToImage(jpg);
                    Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(jpg).Take(2));

                    // opened as OpenDocument does after its dialog
                    foreach (var type in new[] { FileType.XML, FileType.Project_FBV_FBL })
                    {
                        var opened = new FBViewerControl(TypeFBDocument.FBV_Project, editor.Components);
                        opened.LoadModel(type == FileType.XML ? xml : old, type);
                        editor.NewDocumentInNewPage(ref opened);
                        Assert.Same(opened, editor.Active);
                        Assert.Equal(SoftPLCObjectType.AND, opened.ModelHandler.GetListFbBlocks().Single().Model.TypeObjectPLC);
                    }
                    Assert.Equal(3, editor.Tabs.TabCount);
                    editor.Tabs.SelectedIndex = 1;
                    Assert.True(editor.CloseActiveTab());
                    Assert.True(editor.CloseActiveTab());
                    Assert.Same(first, editor.Active);
                    Place(editor, "Логические", "OR");
                    Assert.True(first.GetStatusDocumentChange());
                    editor.Call("OnTimerAutosaveTick", null, EventArgs.Empty);
                    Assert.False(first.GetStatusDocumentChange());
                    Assert.Contains("OR", File.ReadAllText(xml));

                    Assert.True(editor.CloseAllTabs());
                    Assert.Null(editor.Active);
                }
            }
            finally
            {
                foreach (var f in new[] { xml, old, jpg })
                    File.Delete(f);
            }
        }
    }
}
