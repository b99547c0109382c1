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
            while (!done() && sw.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        [Fact]
        public void ChannelModeKeySetsTheKernelsChannelMode()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                // The terminal makes its client active (ConnectionManager) and names its channel
                // (ScreenManager.ActiveChannel).
                uint index;
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.GetClientIndex(out index));
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.SetClientState(index, NcClientStates.Active));
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.SetClientChannel(index, 1));
                Assert.Equal(ErrorCodes.NoError, client.SetChannelMode(1, ChannelModes.Jog));
                Assert.True(PumpUntil(() => client.ClientInfo != null && client.ClientInfo.IsActive && client.ClientInfo.ChannelNumber == 1));

                using (GarriToOpPanelControl panel = new GarriToOpPanelControl())
                {
                    panel.ScaleModifier = 1;
                    panel.LoadLocalConfig("PanelConfig_Micro");
                    panel.Client = client;
                    GarriToPanelButton auto = panel.Buttons.Find(b => b.Config.Function == KeyFuncTypes.ChanMode_Auto);
                    typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(auto, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });

                    ChannelModes mode = ChannelModes.Jog;
                    Assert.True(PumpUntil(() => client.GetChannelMode(1, out mode) == ErrorCodes.NoError && mode == ChannelModes.Auto));
                    panel.Client = null;
                }
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }
    }
}
