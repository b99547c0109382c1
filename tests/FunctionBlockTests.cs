/*
 * Checks the function-block model without the editor form. Diagram builds IN to AND to OUT plus a
 * region on a viewer with a fresh component manager. The facts save and load it as XML and in
 * binary form, sort it by its links, select a link and clear it, and repair shared IDs. They also
 * toggle an I/O block's address setting and turn a block into bytes for the kernel and back. Each
 * viewer gets its own components, so the facts share no state apart from temp files, which are
 * deleted in finally blocks.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using FBComponents;
using FBViewer;
using Xunit;

namespace Tests
{
    public class FunctionBlockTests
    {
        // The components as the editor sets them up: the manager carries the drawing settings.
        static FBComponentManager Components()
        {
            return new FBComponentManager { ComponentsSettings = new FBComponentsSettings() };
        }

        static FBViewerControl Diagram(out BlockGraph input, out BlockGraph and, out BlockGraph output)
        {
            // Blocks are added OUT, AND, IN, the reverse of the signal flow. Each is found again
            // by type, so each type may appear only once.
            var viewer = new FBViewerControl(TypeFBDocument.FBV_Project, Components());
            viewer.AddFbObject(SoftPLCObjectType.OUT);
            viewer.AddFbObject(SoftPLCObjectType.AND);
            viewer.AddFbObject(SoftPLCObjectType.IN);
            var blocks = viewer.ModelHandler.GetListFbBlocks();
            output = blocks.Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.OUT);
            and = blocks.Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.AND);
            input = blocks.Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.IN);
            // As the editor joins two hovered contacts: the link, then its bend points.
            viewer.ModelHandler.AddConnection(and.Model.ID, 0, input.Model.ID, 0).InitFracturePoints(1);
            viewer.ModelHandler.AddConnection(output.Model.ID, 0, and.Model.ID, 0).InitFracturePoints(1);
            // As the editor places a region drawn with the mouse.
            viewer.AddFbObject(viewer.GraphModelHandler.CreateNewRegion("Area", new System.Drawing.Rectangle(0, 0, 300, 200)), true);
            return viewer;
        }

        [Fact]
        public void DiagramIsSavedAsXmlAndLoadedBackEqual()
        {
            // Guid's default format includes dashes, and the ".xml" extension is only a name.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                var viewer = Diagram(out var input, out var and, out var output);
                and.Model.Name = "Gate";
                Assert.True(viewer.SaveAs(file, FileType.XML));

                // A fresh viewer with new components proves that everything checked below comes
                // from the file.
                var loaded = new FBViewerControl(TypeFBDocument.FBV_Project, Components());
                loaded.LoadModel(file, FileType.XML);
                var h = loaded.ModelHandler;
                Assert.Equal(3, h.GetCountBlocks());
                Assert.Equal(2, h.GetCountConnections());
                Assert.Equal("Area", h.GetListRegionModels().Single().Name);
                var gate = h.GetListFbBlocks().Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.AND);
                Assert.Equal("Gate", gate.Model.Name);
                // The ID is written and read back unchanged, and the link below is matched by it.
                Assert.Equal(and.Model.ID, gate.Model.ID);
                // The link must still run from IN, the output side, to Gate, the input side.
                Assert.Contains(h.GetListConnections(), c => c.Model.InputBlockIndex == gate.Model.ID && c.Model.OutputBlockIndex == input.Model.ID);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void BinaryFilesAreLoadedBackAndOtherTypesInThemRefused()
        {
            // other is the same path with "2" appended, so both files are removed in finally.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".fbv"), other = file + "2";
            try
            {
                var viewer = Diagram(out var input, out var and, out var output);
                Assert.True(viewer.SaveAs(file, FileType.Project_FBV_FBL));
                var loaded = new FBViewerControl(TypeFBDocument.FBV_Project, Components());
                loaded.LoadModel(file, FileType.Project_FBV_FBL);
                Assert.Equal(2, loaded.ModelHandler.GetCountConnections());
                // The model handler's own SaveModel and LoadModel are a second save and load pair,
                // and each reports success with true.
                Assert.True(viewer.ModelHandler.SaveModel(file));
                Assert.True(loaded.ModelHandler.LoadModel(file));
                Assert.Equal(3, loaded.ModelHandler.GetCountBlocks());

                var library = new FBViewerControl(TypeFBDocument.FBL_Library_Edit, Components());
                library.AddFbObject(SoftPLCObjectType.NOT);
                library.AddFbObject(library.GraphModelHandler.CreateNewRegion("Area", new System.Drawing.Rectangle(0, 0, 300, 200)), true);
                library.GetUserBlockHandler().NameBlock = "Inverter";
                // The library save overwrites the same path, so the file now holds a user block
                // named Inverter.
                Assert.True(library.SaveAs(file, FileType.Project_FBV_FBL));
                var reopened = new FBViewerControl(TypeFBDocument.FBL_Library_Edit, Components());
                reopened.LoadModel(file, FileType.Project_FBV_FBL);
                Assert.Equal("Inverter", reopened.GetUserBlockHandler().NameBlock);

                // a type that the program never writes into these files
                using (var stream = File.Create(file))
                    new BinaryFormatter().Serialize(stream, new Hashtable { { "Version", 0.3 }, { "Note", new FileInfo(file) } });
                // Assert.Throws needs the exact type Exception, not a subclass. Loading must fail
                // on the FileInfo entry.
                Assert.Throws<Exception>(() => loaded.LoadModel(file, FileType.Project_FBV_FBL));
                using (var stream = File.Create(other))
                    new BinaryFormatter().Serialize(stream, new object[] { new FileInfo(other) });
                // A bare array holding a FileInfo must fail in the handler's LoadModel with a
                // message that names FileInfo.
                Assert.Contains("FileInfo", Assert.Throws<Exception>(() => loaded.ModelHandler.LoadModel(other)).Message);
            }
            finally
            {
                File.Delete(file);
                File.Delete(other);
            }
        }

        [Fact]
        public void SorterOrdersBlocksAlongTheConnections()
        {
            var viewer = Diagram(out var input, out var and, out var output);
            var sorter = new ModelSorterService();
            sorter.Init(viewer.ModelHandler);
            // SortModelObjects returns a tuple, and its result field reports success.
            Assert.True(sorter.SortModelObjects().result);
            Assert.True(input.Model.ZOrder < and.Model.ZOrder);
            Assert.True(and.Model.ZOrder < output.Model.ZOrder);
        }

        [Fact]
        public void SorterPutsABlockAfterEveryBlockThatFeedsIt()
        {
            // IN feeds AND through NOT and then directly, so AND must follow NOT.
            var viewer = new FBViewerControl(TypeFBDocument.FBV_Project, Components());
            foreach (var type in new[] { SoftPLCObjectType.OUT, SoftPLCObjectType.AND, SoftPLCObjectType.NOT, SoftPLCObjectType.IN })
                viewer.AddFbObject(type);
            var blocks = viewer.ModelHandler.GetListFbBlocks();
            var output = blocks.Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.OUT);
            var and = blocks.Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.AND);
            var not = blocks.Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.NOT);
            var input = blocks.Single(b => b.Model.TypeObjectPLC == SoftPLCObjectType.IN);
            viewer.ModelHandler.AddConnection(not.Model.ID, 0, input.Model.ID, 0).InitFracturePoints(1);
            // NOT feeds AND's contact 1 and IN feeds contact 0. IN thus reaches AND both directly
            // and through NOT.
            viewer.ModelHandler.AddConnection(and.Model.ID, 1, not.Model.ID, 0).InitFracturePoints(1);
            viewer.ModelHandler.AddConnection(and.Model.ID, 0, input.Model.ID, 0).InitFracturePoints(1);
            viewer.ModelHandler.AddConnection(output.Model.ID, 0, and.Model.ID, 0).InitFracturePoints(1);
            var sorter = new ModelSorterService();
            sorter.Init(viewer.ModelHandler);
            Assert.True(sorter.SortModelObjects().result);
            Assert.True(input.Model.ZOrder < not.Model.ZOrder);
            Assert.True(not.Model.ZOrder < and.Model.ZOrder);
            Assert.True(and.Model.ZOrder < output.Model.ZOrder);
        }

        [Fact]
        public void SelectedLinkIsListedOnceAndClearedWithTheDiagram()
        {
            var viewer = Diagram(out var input, out var and, out var output);
            var g = viewer.GraphModelHandler;
            // The first link made by Diagram is the one from IN to AND.
            var link = viewer.ModelHandler.GetListConnections()[0];
            // selected with its blocks, then clicked, which shows its bend handles
            g.ChangeSelectStateConnection(link, true, false, true);
            g.ChangeSelectStateConnection(link, true, true, true);
            Assert.Single(g.GetListIndexSelectedConnections());
            // ClearAll must also empty the graph handler's list of selected links.
            viewer.ClearAll();
            Assert.Empty(g.GetListIndexSelectedConnections());
            // DeselectAll runs on the emptied diagram without an exception.
            g.DeselectAll();
        }

        [Fact]
        public void DuplicateIdsAreFoundAndFixed()
        {
            var viewer = Diagram(out var input, out var and, out var output);
            Assert.True(viewer.VerifyModel());
            output.Model.ID = input.Model.ID;
            Assert.False(viewer.VerifyModel());
            // The repair returns true, and afterwards the three blocks have 3 distinct IDs.
            Assert.True(viewer.FixIDsObjects());
            Assert.True(viewer.VerifyModel());
            Assert.Equal(3, viewer.ModelHandler.GetListFbBlocks().Select(b => b.Model.ID).Distinct().Count());
        }

        [Fact]
        public void AddressInputOfAnIoBlockLeavesTheGraphAndTheModelTogether()
        {
            var block = new InOutBlockGraph { ModelPlcObject = new InOutBlock() };
            // The fixed-address flag is set false, true, false in turn. Graph and model must end
            // with one input each and CountInputs 1, so the lists stay in step.
            foreach (bool fixedAddress in new[] { false, true, false })
                block.SetStaticAdress(fixedAddress);
            Assert.Single(block.Inputs);
            Assert.Single(block.Model.Inputs);
            Assert.Equal(1, block.Model.CountInputs);
        }

        [Fact]
        public void BlockRecordForTheKernelReadsBack()
        {
            var viewer = Diagram(out var input, out var and, out var output);
            byte[] data = null;
            int size = 0;
            // GetByte fills data and size through ref, starting from null and 0, and reports
            // success with true.
            Assert.True(and.Model.GetByte(ref data, ref size));
            Assert.True(size > 0);
            // The bytes are read back from offset 0 and must give a block with the same type and
            // ID.
            var back = viewer.ModelHandler.GetPlcObjectFromByte(data, 0);
            Assert.Equal(SoftPLCObjectType.AND, back.ModelPlcObject.TypeObjectPLC);
            Assert.Equal(and.Model.ID, back.ModelPlcObject.ID);
        }
    }
}
