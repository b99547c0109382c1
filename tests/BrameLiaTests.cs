/*
 * Drives the operator panel control, first on its own and then against the running kernel. The
 * layout test only loads the Micro configuration. The other tests connect a client, make it the
 * active client on channel 1 in Jog mode, attach the panel and press its keys. A key press is a
 * call to the protected mouse-click handler made through reflection. The panel acts on a WinForms
 * timer, and the client's view of the kernel changes only as notices arrive, so every check polls
 * while it pumps the message loop. Each test disconnects its client at the end.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BrameLia;
using EvvaVo;
using PcNcCommClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xunit collection run one after another and share that collection's fixture,
    /// which xunit passes to the constructor, so two tests never use the kernel at the same time.
    /// </summary>
    [Collection("Kernel")]
    public class BrameLiaTests
    {
        readonly KernelFixture kernel;

        public BrameLiaTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        [Fact]
        public void PanelLaysItselfOutFromTheMicroConfig()
        {
            using (var panel = new GarriToOpPanelControl())
            {
                // With a scale of 1, the panel's width must equal the layout's own width.
                panel.ScaleModifier = 1;
                panel.LoadLocalConfig("PanelConfig_Micro");
                Assert.NotNull(panel.Config);
                Assert.Equal(panel.Config.Layout.Width, panel.Width);
                Assert.NotEmpty(panel.Buttons);
                Assert.Equal(panel.Config.Buttons.Count, panel.Buttons.Count);
                Assert.Contains(panel.Buttons, b => b.Config.Function == KeyFuncTypes.PanelActivation);
                Assert.NotEmpty(panel.MSW);
            }
        }

        /// <summary>
        /// Pumps the UI (the panel plays its key events on a WinForms timer) until done or 10 s.
        /// </summary>
        static bool PumpUntil(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Polls every 20 ms. DoEvents runs this thread's queued messages and timer ticks
            // between checks, and without it the panel's timer would never fire.
            while (!done() && sw.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            // Checks once more after the loop, so a condition that turned true during the last
            // sleep still counts. A false result means the 10 s ran out.
            return done();
        }

        /// <summary>
        /// The panel on a client that the terminal made active on channel 1 (ConnectionManager,
        /// ScreenManager.ActiveChannel), in Jog mode.
        /// </summary>
        void WithPanel(Action<AbstractCommClient, GarriToOpPanelControl> job)
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                uint index;
                // Makes this client the active one on channel 1 in Jog mode, which is the state
                // the panel's keys act on. Each step must succeed or the test stops here.
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.GetClientIndex(out index));
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.SetClientState(index, NcClientStates.Active));
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.SetClientChannel(index, 1));
                Assert.Equal(ErrorCodes.NoError, client.SetChannelMode(1, ChannelModes.Jog));
                // Read once a round: the client list is rebuilt (emptied first) on every change notice.
                Assert.True(PumpUntil(() => { ConnectedClientInfo info = client.ClientInfo; return info != null && info.IsActive && info.ChannelNumber == 1; }));

                using (GarriToOpPanelControl panel = new GarriToOpPanelControl())
                {
                    panel.ScaleModifier = 1;
                    panel.LoadLocalConfig("PanelConfig_Micro");
                    // The client is attached only after the configuration has loaded, and it is
                    // detached again before the panel is disposed.
                    panel.Client = client;
                    job(client, panel);
                    panel.Client = null;
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        static void Click(GarriToOpPanelControl panel, KeyFuncTypes function, string param = null)
        {
            // Takes the first button with that function and, when a parameter is given, with that
            // function parameter as well. Find returns null when no button matches.
            GarriToPanelButton key = panel.Buttons.Find(b => b.Config.Function == function && (param == null || b.Config.FunctionParam == param));
            // OnMouseClick is protected on Control, so it is reached through reflection and given
            // one left click at (2, 2), as if the operator had pressed the key.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(key, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
        }

        [Fact]
        public void PanelActivationKeyTogglesTheClientState()
        {
            WithPanel((client, panel) =>
            {
                // The client starts out active (WithPanel), so the first press must make it
                // inactive and the second must make it active again.
                Click(panel, KeyFuncTypes.PanelActivation);
                Assert.True(PumpUntil(() => { ConnectedClientInfo info = client.ClientInfo; return info != null && !info.IsActive; }));
                Click(panel, KeyFuncTypes.PanelActivation);
                Assert.True(PumpUntil(() => { ConnectedClientInfo info = client.ClientInfo; return info != null && info.IsActive; }));
            });
        }

        [Fact]
        public void ChannelModeKeySetsTheKernelsChannelMode()
        {
            WithPanel((client, panel) =>
            {
                Click(panel, KeyFuncTypes.ChanMode_Auto);
                ChannelModes mode = ChannelModes.Jog;
                Assert.True(PumpUntil(() => client.GetChannelMode(1, out mode) == ErrorCodes.NoError && mode == ChannelModes.Auto));
            });
        }

        [Fact]
        public void AxisKeyAndJogPlusStepTheSelectedAxis()
        {
            WithPanel((client, panel) =>
            {
                // The channel's axes are X, Y and Z. Axis number 2 selects Y, which is index 1 in
                // AxesList.
                AbstractChannel channel = client.ChanList.GetAt(0);
                Assert.Equal(new[] { "X", "Y", "Z" }, channel.AxesListWithoutSpindles.Select(a => a.Name));
                Click(panel, KeyFuncTypes.SelectAxisByNumber, "2");
                Assert.True(PumpUntil(() => channel.ChannelHandwheels[0].ChanAxNumber == 2));
                // One step of the axis' default jog value (machine parameters) times the ratio 1.
                AbstractAxis y = channel.AxesList.GetAt(1);
                double start = y.Position;
                Click(panel, KeyFuncTypes.JogPlus);
                Assert.True(PumpUntil(() => Math.Abs(y.Position - start - 1.0) < 1e-9));
            });
        }

        [Fact]
        public void PlcButtonsWithoutLedOrBeyondTheFlagsAreSkipped()
        {
            WithPanel((client, panel) =>
            {
                // The Micro configuration must hold at least two PLC buttons, or the indexing
                // throws. The first button gets LED -1 and the second gets flag 80. The test
                // passes if one pass of the handler completes without an exception.
                var plcButtons = panel.Buttons.FindAll(b => b.Config.Function == KeyFuncTypes.PLCButton);
                plcButtons[0].Config.LEDNumber = -1;
                plcButtons[1].Config.FunctionParam = "80";
                // one pass of the panel's timer
                typeof(GarriToOpPanelControl).GetMethod("HandlePlcButtonLEDs", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, null);
            });
        }

        [Fact]
        public void ReferenceModeAndStartKeysReferenceTheChannelAxes()
        {
            WithPanel((client, panel) =>
            {
                bool referenced = true;
                // Axis 0 must still be unreferenced at this point, so the test depends on the
                // shared kernel not having referenced it in an earlier test.
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.IsAxisReferenced(0, out referenced));
                Assert.False(referenced);
                // The channel is put in Reference mode and then started. It reports IsReferred
                // once its axes have been referenced.
                Click(panel, KeyFuncTypes.ChanMode_Ref);
                Assert.True(PumpUntil(() => client.ChanList.GetAt(0).Mode == ChannelModes.Reference));
                Click(panel, KeyFuncTypes.ChanControl_Start);
                Assert.True(PumpUntil(() => client.ChanList.GetAt(0).IsReferred));
                foreach (AbstractAxis axis in client.ChanList.GetAt(0).AxesListWithoutSpindles)
                {
                    Assert.Equal(ErrorCodes.NoError, client.NcFunctions.IsAxisReferenced(axis.Index, out referenced));
                    Assert.True(referenced);
                }
                // The second channel's axis is not.
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.IsAxisReferenced(3, out referenced));
                Assert.False(referenced);
            });
        }
    }
}
