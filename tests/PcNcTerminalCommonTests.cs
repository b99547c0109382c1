/*
 * Tests for the terminal's common library. They cover settings files that start from defaults and
 * are saved back, the screen manager's start buttons and screen stack, panel layout, an expression
 * error, connecting to the kernel, channel mode notices and the operator panel's polling.
 * InitScreens builds one main form and initialises the ScreenManager singleton on it on its first
 * call only, so every test that uses screens shares that form and manager. The "Kernel" collection
 * tests run against the shared KernelFixture, while the restart test starts and disposes fixtures
 * of its own. WaitFor pumps Windows messages between polls, so work posted to the UI thread can
 * run while a test waits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The programs keep their settings in Settings beside the program: here tests/bin, where the
    /// runner stands.
    /// </summary>
    [Collection("Kernel")]
    public class PcNcTerminalCommonTests
    {
        /// <summary>
        /// The collection's shared KernelFixture, passed in by xUnit; the tests here reach the
        /// kernel through KernelFixture.Host.
        /// </summary>
        readonly KernelFixture kernel;

        public PcNcTerminalCommonTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// Null until the first InitScreens call; once set it is the guard that keeps the screens
        /// from being initialised a second time in the run.
        /// </summary>
        static BaseNcForm mainForm;

        /// <summary>
        /// The terminal's start: one main form (kept for the whole run) with its screen panel, and
        /// the screen manager set up on it before any connection, as PCNCMainForm does.
        /// </summary>
        internal static FPanelControl FPanel;
        /// <summary>
        /// Set together with FPanel in the first InitScreens call; both stay null until then.
        /// </summary>
        internal static MPanelControl MPanel;

        internal static ScreenManager InitScreens()
        {
            ScreenManager screens = Singleton<ScreenManager>.Instance;
            if (mainForm == null)
            {
                // Removed before the screens start, so the start buttons asserted later are not
                // read from a file left in Settings by an earlier run.
                File.Delete(Path.Combine(Application.StartupPath, "Settings", "startbuttons.xml"));
                mainForm = new BaseNcForm();
                Panel panel = new Panel();
                mainForm.Controls.Add(panel);
                DravoTra.StatusBarControl bar = new DravoTra.StatusBarControl();
                mainForm.Controls.Add(bar);
                bar.SettingsContainer = Singleton<SettingsContainer>.Instance;
                MPanel = new MPanelControl(8);
                mainForm.Controls.Add(MPanel);
                // Reading Handle creates the form's window, so the window exists before Init
                // receives the form; the check stops the setup here if it could not be made.
                Assert.NotEqual(System.IntPtr.Zero, mainForm.Handle);
                FPanel = new FPanelControl(8);
                screens.Init(mainForm, panel, FPanel, MPanel, new SPanelControl(8),
                    Singleton<SettingsContainer>.Instance, null, new MessagesControl(), bar, bar);
            }
            return screens;
        }

        [Fact]
        public void SettingsStartFromTheShippedDefaultsAndAreReadBackAsSaved()
        {
            MachineSettings machine = new MachineSettings();
            InterfaceSettings face = new InterfaceSettings();
            try
            {
                // Both files are removed first, so the values asserted below can only be the
                // defaults; Load still succeeds without a file, and the machine file exists
                // afterwards.
                File.Delete(machine.FileName);
                File.Delete(face.FileName);
                Assert.True(machine.Load());
                Assert.True(face.Load());
                Assert.True(File.Exists(machine.FileName));
                Assert.Equal(3, machine.ConnectionInterval);
                Assert.Equal("127.0.0.1", machine.NcIpAddress);
                Assert.Equal(1024, face.Width);
                Assert.Equal(Color.FromArgb(239, 243, 249), face.BackColor);
                Assert.Equal(10f, face.StatusBarFont.Size);

                // Values other than the defaults, including a Cyrillic description and a
                // fractional bold font, so that text and font both have to survive the save.
                machine.ConnectionInterval = 7;
                machine.TerminalDescription = "Стойка 2";
                face.BackColor = Color.FromArgb(10, 20, 30);
                face.StatusBarFont = new Font("Arial", 12.5f, FontStyle.Bold);
                Assert.True(machine.Save());
                Assert.True(face.Save());

                // Fresh instances, so the values below can only come from the files just saved.
                MachineSettings machineBack = new MachineSettings();
                InterfaceSettings faceBack = new InterfaceSettings();
                Assert.True(machineBack.Load());
                Assert.True(faceBack.Load());
                Assert.Equal(7, machineBack.ConnectionInterval);
                Assert.Equal("Стойка 2", machineBack.TerminalDescription);
                Assert.Equal(face.BackColor, faceBack.BackColor);
                Assert.Equal(12.5f, faceBack.StatusBarFont.Size);
                Assert.Equal(FontStyle.Bold, faceBack.StatusBarFont.Style);
            }
            finally
            {
                // Removed again even if an assert failed, so later tests and runs start from the
                // defaults.
                File.Delete(machine.FileName);
                File.Delete(face.FileName);
            }
        }

        [Fact]
        public void ScreenStackAndStartButtons()
        {
            ScreenManager screens = InitScreens();
            Assert.Equal("Автомат", screens.StartFButtons[0].Text);
            Assert.Equal("PCNCUserScreens.ServiceScreen", screens.StartFButtons[6].StartName);
            Assert.Equal("Настройки", screens.StartSButtons[3].Text);
            Assert.Equal(typeof(SettingsScreen).FullName, screens.StartSButtons[3].Type.FullName);
            // Slot 4 of the S buttons holds no button, so the array has a null there.
            Assert.Null(screens.StartSButtons[4]);

            // The bottom screen is the start screen (none yet when this test runs first).
            screens.GoToStartScreen();
            // Null when no start screen exists yet, as the existing comment notes.
            BaseUserScreen start = screens.ActiveScreen;
            BaseUserScreen first = new BaseUserScreen();
            BaseUserScreen second = new BaseUserScreen();
            screens.NewScreen(first);
            screens.NewScreen(second);
            Assert.Same(second, screens.ActiveScreen);
            // PrevScreen drops second and leaves first on top.
            screens.PrevScreen();
            Assert.Same(first, screens.ActiveScreen);
            screens.NewScreen(second);
            screens.NewScreen(new BaseUserScreen());
            screens.GoToStartScreen();
            // Without an earlier start screen, first is the bottom of the stack after these
            // pushes, so it is where GoToStartScreen lands.
            Assert.Same(start ?? first, screens.ActiveScreen);
        }

        [Fact]
        public void PanelButtonsStandSideBySide()
        {
            FPanelControl panel = new FPanelControl(4);
            panel.Size = new Size(400, 64);
            // Forces the layout now: a width of 400 shared by 4 buttons puts their left edges at
            // 0, 100, 200 and 300.
            panel.PerformLayout();
            for (int i = 0; i < 4; i++)
                Assert.Equal(i * 100, ((Control)panel.Buttons[i]).Left);
        }

        [Fact]
        public void ModuloByAFractionIsADivisionByZero()
        {
            double value;
            // Evaluate returns the error code; the out value is not checked.
            Assert.Equal(ExpressionParser.ExprParserErrors.DIVBYZERO, new ExpressionParser().Evaluate("5 % 0.5", out value));
        }

        [Fact]
        public void ConnectionManagerConnectsToTheKernel()
        {
            InitScreens();
            ConnectionManager connection = Singleton<ConnectionManager>.Instance;
            // No automatic retry, so the failed attempt below stays failed and the final
            // Disconnect leaves the singleton disconnected.
            connection.AutoReconnect = false;
            MachineSettings machine = Singleton<SettingsContainer>.Instance.MachineSettings;
            machine.RemoteKernel = true;
            ConnectEventArgs last = null;
            // Keeps only the latest event, so each assert reads the state of the most recent
            // change.
            OnChangeConnectionState watch = (s, e) => last = e;
            connection.ConnectionStateChanged += watch;
            // The wait is a static shared with every other test, so its value is saved here and
            // restored in both places below.
            int wait = PcNcConstants.max_connect_wait_ms;
            try
            {
                // Nothing listens there: the attempt fails and says so; the worker then disconnects.
                PcNcConstants.max_connect_wait_ms = 500;
                machine.NcIpAddress = "127.0.0.2";
                Assert.False(connection.ConnectSync());
                Assert.True(last.ConnectFailure);
                Assert.False(connection.Connected);
                connection.Disconnect();
                // Restored before the real connect, so that attempt gets the full wait.
                PcNcConstants.max_connect_wait_ms = wait;

                machine.NcIpAddress = KernelFixture.Host;
                Assert.True(connection.ConnectSync());
                Assert.Equal(ConnectStates.Connected, last.State);
                Assert.False(last.ConnectFailure);
                Assert.True(connection.Connected);
                // A new connection starts at the Spectator level.
                Assert.Equal(NcUserLevel.Spectator, connection.userManager.CurrentLevel);
                // The terminal announced itself to the kernel: description, active state.
                uint index;
                Client_Info_t info;
                // Queries the kernel through the connection's own client to see the index and
                // information that the terminal registered.
                Assert.Equal(ErrorCodes.NoError, connection._Client.NcFunctions.GetClientIndex(out index));
                Assert.Equal(ErrorCodes.NoError, connection._Client.NcFunctions.GetClientInfo(index, out info));
                Assert.Equal(connection.TerminalDescription, info.Description);
                Assert.Equal(NcClientStates.Active, info.State);
            }
            finally
            {
                // Restored again in case an assert failed before the first restore.
                PcNcConstants.max_connect_wait_ms = wait;
                connection.Disconnect();
                connection.ConnectionStateChanged -= watch;
            }
            Assert.False(connection.Connected);
        }

        [Fact]
        public void ActiveChannelSwitchedAwayAndBackReportsItsOwnModeChangesOnce()
        {
            ScreenManager screens = InitScreens();
            ConnectionManager connection = Singleton<ConnectionManager>.Instance;
            connection.AutoReconnect = false;
            Singleton<SettingsContainer>.Instance.MachineSettings.RemoteKernel = true;
            Singleton<SettingsContainer>.Instance.MachineSettings.NcIpAddress = KernelFixture.Host;
            int modes = 0;
            // Interlocked because the handler may run on a thread other than the test's.
            OnChangeChanMode count = (s, e) => Interlocked.Increment(ref modes);
            try
            {
                Assert.True(connection.ConnectSync());
                AbstractChannel first = screens.ActiveChannel, second = screens.Server.ChanList.GetAt(1);
                // Switching away and back is the case under test: after it, channel 1 must still
                // report its mode changes, and only once each.
                screens.ActiveChannel = second;
                screens.ActiveChannel = first;
                // Subscribed after the switch, so only the mode changes made below are counted.
                screens.ChangeActiveChannelMode += count;
                // Each channel's mode changed and set back: only channel 1's two are reported.
                foreach (AbstractChannel chan in new[] { second, first })
                {
                    ChannelModes mode = chan.Mode;
                    // Moves to MDI or Auto, whichever differs from the current mode; the next
                    // command restores the mode. For the first channel this gives two reported
                    // changes, and none for the second.
                    Assert.Equal(ErrorCodes.NoError, chan.ExecuteCommand(ChannelCommandTypes.ChangeMode, mode == ChannelModes.Auto ? ChannelModes.MDI : ChannelModes.Auto));
                    PcNcTerminalCommonRestartTests.WaitFor(() => chan.Mode != mode, 10000);
                    Assert.Equal(ErrorCodes.NoError, chan.ExecuteCommand(ChannelCommandTypes.ChangeMode, mode));
                    PcNcTerminalCommonRestartTests.WaitFor(() => chan.Mode == mode, 10000);
                }
                // Waits until at least two changes arrive, then requires exactly two, so a doubled
                // or foreign notice makes the test fail.
                PcNcTerminalCommonRestartTests.WaitFor(() => modes >= 2, 10000);
                Assert.Equal(2, modes);
            }
            finally
            {
                // The ScreenManager singleton outlives the test, so the counter is removed from
                // it.
                screens.ChangeActiveChannelMode -= count;
                connection.Disconnect();
            }
        }

        /// <summary>
        /// A panel whose reader reports F key 2 held down since its change toggle flipped once.
        /// </summary>
        class HeldKeyPanel : NativeOpPanel.DisconnectedOpPanel, IOpReader
        {
            /// <summary>
            /// Makes this object its own port reader, so the panel's polling calls ReadButtonData
            /// here.
            /// </summary>
            public HeldKeyPanel() { _opPortReader = this; }
            public bool CheckConnection() { return true; }
            public bool Connect() { return true; }
            public void Disconnect() { }
            public ReaderErrorCodes SetSettings(object settingsObj) { return ReaderErrorCodes.NO_ERROR; }
            public ReaderErrorCodes InitParams() { return ReaderErrorCodes.NO_ERROR; }
            public ReaderErrorCodes ReadButtonData(ref OPKeys ret)
            {
                // Every read reports key 2 as changed and pressed, so each poll sees the same key
                // still held.
                ret.FKeys[2]._changed = true;
                ret.FKeys[2]._pressed = true;
                return ReaderErrorCodes.NO_ERROR;
            }
        }

        [Fact]
        public void DisconnectedPanelRaisesAHeldKeyOnce()
        {
            HeldKeyPanel panel = new HeldKeyPanel();
            int presses = 0;
            // Interlocked because the event is raised from the panel's polling.
            panel.OnKeyPressedAfterDisconnect += (s, e) => Interlocked.Increment(ref presses);
            // A server built with null is enough for the panel's Init here.
            Assert.Equal(ErrorCodes.NoError, panel.Init(new AbstractServer(null)));
            panel.ShowPanel();
            // shown again while shown: nothing to resume
            panel.ShowPanel();
            // Several 100 ms polls.
            Thread.Sleep(600);
            panel.Destroy();
            // Several polls all reported the key, yet the event was raised only once.
            Assert.Equal(1, presses);
        }
    }

    /// <summary>
    /// The terminal over kernel restarts: each stand-in of its own, started and stopped as
    /// KernelFixture does, so that the shared one of the "Kernel" collection is left alone.
    /// </summary>
    public class PcNcTerminalCommonRestartTests
    {
        /// <summary>
        /// Fails the test on timeout rather than returning a result. Application.DoEvents lets work
        /// posted to the UI thread (such as the screens taking a new server) run between polls.
        /// With 20 ms sleeps, a 10000 ms limit gives roughly 500 polls.
        /// </summary>
        internal static void WaitFor(Func<bool> done, int timeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < timeoutMs, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void TerminalComesBackToItsStartScreenAfterEachKernelRestart()
        {
            KernelFixture kernel = new KernelFixture();
            ScreenManager screens = PcNcTerminalCommonTests.InitScreens();
            // Shown as the program shows its form, so work posted to the UI thread runs while
            // WaitFor pumps messages.
            screens.MainForm.Show();
            screens.GoToStartScreen();
            // When no start screen exists yet (this test running first), a StartScreen is pushed,
            // so there is one to come back to.
            if (screens.ActiveScreen == null)
                screens.NewScreen(new PCNCUserScreens.StartScreen());
            BaseUserScreen start = screens.ActiveScreen;
            ConnectionManager connection = Singleton<ConnectionManager>.Instance;
            MachineSettings machine = Singleton<SettingsContainer>.Instance.MachineSettings;
            machine.RemoteKernel = true;
            machine.NcIpAddress = KernelFixture.Host;
            try
            {
                // As PCNCMainForm connects once shown; then the terminal reconnects by itself.
                connection.AutoReconnect = true;
                // The asynchronous Connect, unlike the other tests' ConnectSync, so the result is
                // awaited through WaitFor.
                connection.Connect();
                // The screens take the new server on the UI thread, after the connection reports
                // Connected; until then they hold the last test's, which is destroyed.
                WaitFor(() => connection.Connected && screens.ActiveScreen == start
                    && screens.Server != null && screens.Server.Session != null, 30000);
                // The screens that follow the active channel, opened and left as the operator
                // does: Start F5 «Графика», MDI with its graphics view, the home positions.
                FPanelControl fPanel = new FPanelControl(8);
                screens.ExecuteConfigurableButton(5, "F");
                WaitFor(() => screens.ActiveScreen is PCNCUserScreens.GraphicScreen, 10000);
                screens.GoToStartScreen();
                screens.ExecuteConfigurableButton(1, "F");
                WaitFor(() => screens.ActiveScreen is PCNCUserScreens.MDIModeScreen, 10000);
                screens.ActiveScreen.OnFPanelButtonClicked(fPanel.Buttons[5]);
                screens.ActiveScreen.OnFPanelButtonClicked(fPanel.Buttons[2]);
                Assert.IsType<PCNCUserScreens.MDIMode_graphics>(screens.ActiveView);
                screens.GoToStartScreen();
                // Opened through NewPersistentScreen, then left for the start screen like the
                // others.
                screens.NewPersistentScreen(typeof(PCNCUserScreens.HomePositionsScreen), true);
                screens.GoToStartScreen();
                for (int i = 0; i < 5; i++)
                {
                    // Stopping the kernel drops the connection; the terminal then shows its
                    // ConnectionScreen until a kernel is back.
                    kernel.Dispose();
                    WaitFor(() => screens.ActiveScreen is ConnectionScreen, 10000);
                    // A new kernel at the same host; with AutoReconnect on, the terminal
                    // reconnects and returns to the saved start screen.
                    kernel = new KernelFixture();
                    WaitFor(() => connection.Connected && screens.ActiveScreen == start, 30000);
                }
            }
            finally
            {
                // Turned off before Disconnect, so the singleton does not reconnect to kernels
                // that later tests start.
                connection.AutoReconnect = false;
                connection.Disconnect();
                // Disposes whichever fixture is current, the last one made in the loop.
                kernel.Dispose();
            }
        }
    }

    public class NativeOpPanelTests
    {
        /// <summary>
        /// A panel whose reader throws on every poll.
        /// </summary>
        class FailingPanel : NativeOpPanel.NativeOpPanel, IOpReader
        {
            public FailingPanel() { _opPortReader = this; }
            public bool CheckConnection() { return true; }
            public bool Connect() { return true; }
            public void Disconnect() { }
            public ReaderErrorCodes SetSettings(object settingsObj) { return ReaderErrorCodes.NO_ERROR; }
            public ReaderErrorCodes InitParams() { return ReaderErrorCodes.NO_ERROR; }
            /// <summary>
            /// Throws on every poll.
            /// </summary>
            public ReaderErrorCodes ReadButtonData(ref OPKeys ret) { throw new UnauthorizedAccessException(); }
        }

        [Fact]
        public void PanelWhosePollThrowsIsHiddenShownAndDestroyed()
        {
            FailingPanel panel = new FailingPanel();
            Assert.Equal(ErrorCodes.NoError, panel.Init(new AbstractServer(null)));
            panel.ShowPanel();
            // Leaves time for several polls that throw.
            Thread.Sleep(300);
            // as PreparePanels hides the native panel once it is added
            panel.HidePanel();
            panel.ShowPanel();
            // The test passes when hide, show and destroy all return after those failed polls
            // without an exception reaching the test.
            panel.Destroy();
        }
    }
}
