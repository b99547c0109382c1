using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;
using FBComponents;
using FBEditor;
using FBViewer;
using SoftPlcLogger;
using SoftPlcVisualization;
using Xunit;
using static Tests.FBEditorTests;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so they take turns on the shared kernel
    /// fixture.
    /// </summary>
    [Collection("Kernel")]
    public class FBEditorKernelTests
    {
        readonly KernelFixture kernel;

        public FBEditorKernelTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// The test fails if the state query itself returns an error, so callers only ever see a
        /// state that was read.
        /// </summary>
        static SoftPlcStates State(Editor editor)
        {
            SoftPlcStates state;
            Assert.Equal(ErrorCodes.NoError, editor.Kernel.GetPlcModelState(out state));
            return state;
        }

        /// <summary>
        /// Values of one level-0 object in the kernel's GetSoftPlcValues layout
        /// </summary>
        static byte[] Values(int id, double[] inputs, double[] outputs)
        {
            var stream = new MemoryStream();
            var w = new BinaryWriter(stream);
            w.Write((uint)SubsystemID.SOFT_PLC_ID_C);
            w.Write((uint)SoftPlcOpCodes.SetSoftPlcValues);
            w.Write(1u);
            w.Write((uint)id);
            w.Write(0u);
            // For two inputs and one output this gives 20 header bytes, then 4 + 16 and 4 + 8
            // bytes: 52 bytes in all.
            foreach (var values in new[] { inputs, outputs })
            {
                w.Write((uint)values.Length);
                foreach (double v in values)
                    w.Write(v);
            }
            return stream.ToArray();
        }

        [Fact]
        public void ModelIsSentReadBackRunDebuggedPausedStoppedAndCleared()
        {
            var client = kernel.Connect();
            try
            {
                using (var editor = new Editor())
                {
                    editor.Connect(client);
                    // Turned off so that pause and stop run without waiting on a message box.
                    editor.Settings.ShowMessagePauseStopModel = false;
                    var doc = editor.New(TypeFBDocument.FBV_Project, "Новый документ");
                    var input = Place(editor, "Входы/выходы", "IN");
                    var and = Place(editor, "Логические", "AND");
                    Connect(doc, input, and);

                    editor.Click("SendToKernelToolStripMenuItem");
                    Assert.Equal(PlcMsgType.Success, editor.Log.GetMessages().Last().MsgHeader.MsgType);
                    Assert.Equal(SoftPlcStates.SOFT_PLC_READY_C, State(editor));
                    editor.Click("StartToolStripMenuItem");
                    Assert.Equal(SoftPlcStates.SOFT_PLC_RUN_C, State(editor));

                    // A second, empty document receives the model, so its counts and code can only
                    // come from the kernel.
                    var back = editor.New(TypeFBDocument.FBV_Project, "Новый документ");
                    editor.Click("GetFromKernelToolStripMenuItem");
                    Assert.Equal(2, back.ModelHandler.GetCountBlocks());
                    Assert.Equal(1, back.ModelHandler.GetCountConnections());
                    // Equal unique codes show that the kernel returned the model it was sent.
                    Assert.Equal(doc.ModelHandler.UniqueModelCode, back.ModelHandler.UniqueModelCode);

                    editor.Click("DebugToolStripButton");
                    Assert.True(editor.Debugging);
                    // While debugging, the document is locked. Pausing ends debugging and unlocks
                    // it again.
                    Assert.True(back.IsLocked());
                    byte[] reply;
                    uint count;
                    byte[] values = Values(and.Model.ID, new[] { 1.0, 0.0 }, new[] { 0.0 });
                    // Feeds values as though the kernel reported them: AND gets inputs 1 and 0 and
                    // output 0.
                    Assert.Equal(ErrorCodes.NoError, client.HandleXdata((uint)values.Length, values, out reply, out count));
                    // The timer handler is called directly, so the values show without waiting for
                    // the timer.
                    editor.Call("OnTimerUpdateInfoTick", null, EventArgs.Empty);
                    var shown = back.ModelHandler.GetBlockByIndex(and.Model.ID);
                    Assert.Equal("1", shown.Model.Inputs[0].Value);
                    Assert.Equal("0", shown.Model.Outputs[0].Value);

                    editor.Click("PauseToolStripMenuItem");
                    Assert.Equal(SoftPlcStates.SOFT_PLC_PAUSE_C, State(editor));
                    Assert.False(editor.Debugging);
                    Assert.False(back.IsLocked());
                    editor.Click("StopToolStripMenuItem");
                    Assert.Equal(SoftPlcStates.SOFT_PLC_READY_C, State(editor));
                    editor.Click("ClearModelInCoreToolStripMenuItem");
                    Assert.Equal(SoftPlcStates.SOFT_PLC_NO_CFG_C, State(editor));
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the next test in the collection finds the
                // kernel free.
                KernelFixture.Disconnect(client);
            }
        }

        [Fact]
        public void KernelPlcSettingsAreWrittenAndReadBack()
        {
            var client = kernel.Connect();
            try
            {
                using (var editor = new Editor())
                {
                    editor.Connect(client);
                    Assert.True(editor.Settings.KernelPlcSettings.ShowKernelSettings);
                    editor.Settings.KernelPlcSettings.K_fast = 5;
                    editor.Settings.KernelPlcSettings.UpdateVisualization = true;
                    editor.Call("OnChangeSettings", null, EventArgs.Empty);
                    // Fresh defaults replace the changed values, so the values checked next can
                    // only come from the kernel.
                    editor.Settings.KernelPlcSettings = new KernelPlcSettings();
                    editor.Call("UpdateKernelSettings");
                    Assert.Equal(5, editor.Settings.KernelPlcSettings.K_fast);
                    Assert.True(editor.Settings.KernelPlcSettings.UpdateVisualization);
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        [Fact]
        public void ArTestWindowShowsTheValueAtItsAddress()
        {
            var client = kernel.Connect();
            try
            {
                using (var editor = new Editor())
                {
                    editor.Connect(client);
                    editor.Click("testVisToolStripMenuItem1");
                    var window = Application.OpenForms.OfType<SoftPlcTestVisualization.SoftPlcTestVisualization>().Single();
                    try
                    {
                        // Puts the 4 bytes of 123456 at address 100, the address the window is
                        // then pointed at.
                        Assert.Equal(ErrorCodes.NoError, client.NcFunctions.SetCommonPlcMemData(100, 4, BitConverter.GetBytes(123456)));
                        window.Controls.OfType<NumericUpDown>().Single().Value = 100;
                        var value = window.Controls.OfType<PlcValue>().Single();
                        // The window updates on its own, so the test polls until the text matches.
                        // The current text becomes the failure message.
                        Assert.True(WinNcTestAppTests.Until(() => value.TextValue == "123456"), value.TextValue);
                    }
                    finally
                    {
                        // Closed in finally so that a failed check leaves no stray form to break
                        // Single() in later tests.
                        window.Close();
                    }
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }
    }
}
