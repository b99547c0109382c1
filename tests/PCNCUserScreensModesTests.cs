using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;
using PCNCUserScreens;
using PcNcTerminalCommon;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terminal's mode screens, opened by name as the screen manager does, on the terminal
    /// connected to the kernel stand-in; each job runs through the screen's own button handlers.
    /// </summary>
    [Collection("Kernel")]
    public class PCNCUserScreensModesTests
    {
        readonly KernelFixture kernel;

        public PCNCUserScreensModesTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// The F-panel button with the given index, as the panel hands it to the screen.
        /// </summary>
        static readonly FPanelControl fPanel = new FPanelControl(8);
        static readonly SPanelControl sPanel = new SPanelControl(8);

        static IPCNCButton F(int index)
        {
            return fPanel.Buttons[index];
        }

        static void WaitFor(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < 10000, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        static T Find<T>(Control c) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Runs a job with the terminal connected (ConnectionManager, as PCNCMainForm does) and a
        /// fresh screen of the given name; the screen manager's active channel is channel 1.
        /// </summary>
        static void WithScreen<T>(string name, Action<ScreenManager, T> job) where T : BaseUserScreen
        {
            ScreenManager screens = PcNcTerminalCommonTests.InitScreens();
            // The terminal's main window is on screen.
            screens.MainForm.Show();
            ConnectionManager connection = Singleton<ConnectionManager>.Instance;
            connection.AutoReconnect = false;
            MachineSettings machine = Singleton<SettingsContainer>.Instance.MachineSettings;
            machine.RemoteKernel = true;
            machine.NcIpAddress = KernelFixture.Host;
            try
            {
                Assert.True(connection.ConnectSync());
                Type type = typeof(MDIModeScreen).Assembly.GetType(name);
                T screen = (T)screens.NewStandardScreen(type);
                Assert.Same(screen, screens.ActiveScreen);
                job(screens, screen);
            }
            finally
            {
                try
                {
                    screens.GoToStartScreen();
                    screens.ClearPersistentScreens();
                }
                finally
                {
                    connection.Disconnect();
                }
            }
        }

        static void SetMode(ScreenManager screens, ChannelModes mode)
        {
            if (screens.ActiveChannel.Mode == mode)
                return;
            // A program started by another test keeps the channel from changing mode.
            if (screens.ActiveChannel.State == ChannelStates.Run)
            {
                Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.Reset, null));
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.Ready);
            }
            Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.ChangeMode, mode));
            WaitFor(() => screens.ActiveChannel.Mode == mode);
        }

        /// <summary>
        /// An NC program written into the kernel, and its entry in the kernel's file tree.
        /// </summary>
        FileData NcFile(ScreenManager screens, string shortName, string text)
        {
            string name = PcNcConstants.RootDirName_C + "/" + shortName;
            Assert.Equal(ErrorCodes.NoError, screens.Server.FileManager.WriteNcFile(name, text));
            FileData fd = null;
            WaitFor(() => screens.Server.FileManager.FindNcFile(name, out fd) == ErrorCodes.NoError && fd != null);
            return fd;
        }

        [Fact]
        public void MdiBlockTypedOnTheScreenIsSentToTheChannel()
        {
            WithScreen<MDIModeScreen>("PCNCUserScreens.MDIModeScreen", (screens, mdi) =>
            {
                SetMode(screens, ChannelModes.MDI);
                mdi.MdiStrings = new System.Collections.Generic.List<string> { "G0 X12.5" };
                ((MDIMode_GOST)mdi.ActiveView).OnMDIShowView();
                mdi.OnFPanelButtonClicked(F(0));
                string back;
                Assert.Equal(ErrorCodes.NoError, ((PcNcCommClient.AbstractCommClient)screens.Server).GetChannelMdiString(1, out back));
                Assert.Equal("G0 X12.5", back.TrimEnd());

                // The block runs as a program does.
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.ReadyForStart);
                Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.Start, null));
                WaitFor(() => screens.ActiveChannel.AxesList.GetAt(0).Position == 12.5 && screens.ActiveChannel.State == ChannelStates.Ready);
            });
        }

        [Fact]
        public void MdiBlocksTypedAfterLeavingTheEditorKeepTheirOrder()
        {
            WithScreen<FileScreen>("PCNCUserScreens.FileScreen", (screens, files) =>
            {
                // A program opened in the editor, which is kept when the operator leaves it.
                Find<DravoTra.NcFileManagerControl>(files).SelectFileRowIfCan(NcFile(screens, "MdiAfterEditor.mpf", "G0 X0\r\nM30\r\n"));
                files.OnFPanelButtonClicked(F(1));
                WaitFor(() => Find<RichTextBox>(screens.ActiveScreen).Text.Contains("M30"));
                screens.PrevScreen();

                MDIModeScreen mdi = (MDIModeScreen)screens.NewStandardScreen(typeof(MDIModeScreen));
                SetMode(screens, ChannelModes.MDI);
                PcNc.CodeEditor.NCCodeEditorLite editor = Find<PcNc.CodeEditor.NCCodeEditorLite>((Control)mdi.ActiveView);
                RichTextBox area = Find<RichTextBox>(editor);
                Assert.True(area.Focus());
                // Over what the channel's MDI string left in the editor.
                area.SelectAll();
                area.SelectedText = "G0 X12.5";
                // The editor's line table follows the text while the message loop is idle.
                WaitFor(() => { Application.RaiseIdle(EventArgs.Empty); return editor.BuffLines[0] == "G0 X12.5"; });
                // Return, handed to the message filters as the message loop does.
                Message key = Message.Create(area.Handle, 0x100, (IntPtr)Keys.Return, IntPtr.Zero);
                Assert.True(Application.FilterMessage(ref key));
                Assert.True(area.Focused);
                area.SelectedText = "G1 Y5 F100";

                mdi.OnFPanelButtonClicked(F(0));
                string back;
                Assert.Equal(ErrorCodes.NoError, ((PcNcCommClient.AbstractCommClient)screens.Server).GetChannelMdiString(1, out back));
                Assert.Equal("G0 X12.5\nG1 Y5 F100", back.Replace("\r", "").TrimEnd());
            });
        }

        [Fact]
        public void AutoModeSelectsAProgramFromTheFileScreenAndStarts()
        {
            WithScreen<AutoModeScreen>("PCNCUserScreens.AutoModeScreen", (screens, auto) =>
            {
                FileData fd = NcFile(screens, "AutoTest.mpf", "G0 X1 Y2 Z3\r\nG1 X4 (X5)\r\nM30\r\nX6\r\n");
                // Программа is chosen in Auto with the channel ready.
                SetMode(screens, ChannelModes.Auto);
                auto.OnFPanelButtonClicked(F(0));
                FileScreen files = Assert.IsType<FileScreen>(screens.ActiveScreen);
                DravoTra.NcFileManagerControl manager = Find<DravoTra.NcFileManagerControl>(files);
                manager.SelectFileRowIfCan(fd);
                files.OnFPanelButtonClicked(F(0));
                // The file screen hands the file to the auto screen and goes back to it.
                Assert.Same(auto, screens.ActiveScreen);
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.ReadyForStart);
                Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.Start, null));
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.Run);

                // It walks the program block by block and ends at M30, the file position on that
                // block, the axes and the tool where the blocks put them.
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.Ready);
                Assert.Equal(fd.FileName, screens.ActiveChannel.FilePosition.Filename);
                Assert.Equal("G0 X1 Y2 Z3\r\nG1 X4 (X5)\r\n".Length, screens.ActiveChannel.FilePosition.Filepos);
                WaitFor(() => screens.ActiveChannel.AxesListWithoutSpindles.Select(a => a.Position).SequenceEqual(new[] { 4.0, 2, 3 }));
                NcChannelToolPosAndOriData tool;
                Assert.Equal(ErrorCodes.NoError, screens.Server.NcFunctions.GetChannelToolPosAndOriData(1, CoordinateSystemType.MCS, out tool));
                Assert.Equal(new[] { 4.0, 2, 3 }, new[] { tool.prg_pos.x, tool.prg_pos.y, tool.prg_pos.z });
            });
        }

        [Fact]
        public void JogStepShowsTheNewPositionInTheAxisRows()
        {
            WithScreen<JogScreen>("PCNCUserScreens.JogScreen", (screens, jog) =>
            {
                SetMode(screens, ChannelModes.Jog);
                DravoTra.AxisCoordControl2 row = Find<DravoTra.AxisCoordControl2>(Find<DravoTra.ChannelAxisControl>(jog));
                Control value = row.Controls.Find("labelCurrentValue", true)[0];
                AbstractAxis x = screens.ActiveChannel.AxesList.GetAt(0);
                Assert.Same(x, row.AttachedAxis);
                WaitFor(() => value.Text == x.Position.ToString(row.ValueFormat));
                // A step of 1.5 mm on X, as the operator panel sends it.
                double step = x.Position + 1.5;
                Assert.Equal(ErrorCodes.NoError, screens.Server.NcFunctions.NcJogRelPos(NcAxAssignment.ChanAx, 1, 0, 1500));
                WaitFor(() => value.Text == step.ToString(row.ValueFormat));
            });
        }

        [Fact]
        public void AutoModeStartsFromABlockChosenOnTheSearchScreen()
        {
            WithScreen<AutoModeScreen>("PCNCUserScreens.AutoModeScreen", (screens, auto) =>
            {
                FileData fd = NcFile(screens, "FromBlock.mpf", "G0 X11 Y12 Z13\r\nG1 X14\r\nM30\r\n");
                SetMode(screens, ChannelModes.Auto);
                Func<double[]> axes = () => screens.ActiveChannel.AxesListWithoutSpindles.Select(a => a.Position).ToArray();
                Action<int, double[]> searchAndStart = (button, atBlock) =>
                {
                    // With the program selected, Запуск с определённого кадра opens the search
                    // screen; the operator goes to the second block (as Переход... does) and
                    // searches there.
                    Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, ((NcFileInfo)fd).FileName));
                    WaitFor(() => screens.ActiveChannel.State == ChannelStates.ReadyForStart && PcNcTerminalCommonTests.FPanel.Buttons[6].ButtonEnabled);
                    auto.OnFPanelButtonClicked(F(6));
                    NCStartPosSelectScreen search = Assert.IsType<NCStartPosSelectScreen>(screens.ActiveScreen);
                    WaitFor(() => Find<RichTextBox>(search).Text.Contains("M30"));
                    Find<PcNc.CodeEditor.NCEditorBase>(search).Select(2);
                    search.OnFPanelButtonClicked(F(button));
                    WaitFor(() => screens.ActiveChannel.State == ChannelStates.ReadyForStart && screens.ActiveChannel.FilePosition.Filepos == "G0 X11 Y12 Z13\r\n".Length);
                    Assert.Same(auto, screens.ActiveScreen);
                    WaitFor(() => axes().SequenceEqual(atBlock));
                    // The run goes on from that block to M30.
                    Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.Start, null));
                    WaitFor(() => screens.ActiveChannel.State == ChannelStates.Ready && axes().SequenceEqual(new[] { 14, atBlock[1], atBlock[2] }));
                };
                searchAndStart(5, axes());                      // Поиск без предыстории: the axes stay
                searchAndStart(6, new[] { 11.0, 12, 13 });      // Поиск с предысторией: as the blocks before left them
            });
        }

        [Fact]
        public void ResetOnTheSearchScreenLeavesAutoWithItsOwnKeys()
        {
            WithScreen<AutoModeScreen>("PCNCUserScreens.AutoModeScreen", (screens, auto) =>
            {
                FileData fd = NcFile(screens, "ResetOnSearch.mpf", "G0 X1\r\nM30\r\n");
                SetMode(screens, ChannelModes.Auto);
                Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, ((NcFileInfo)fd).FileName));
                IPCNCButton[] keys = PcNcTerminalCommonTests.FPanel.Buttons;
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.ReadyForStart && keys[6].ButtonEnabled);
                string[] autoKeys = keys.Select(b => b.ButtonText).ToArray();
                auto.OnFPanelButtonClicked(F(6));
                NCStartPosSelectScreen search = Assert.IsType<NCStartPosSelectScreen>(screens.ActiveScreen);
                WaitFor(() => Find<RichTextBox>(search).Text.Contains("M30") && keys[4].ButtonText == "Переход...");

                // Reset: the channel leaves ReadyForStart, the search screen goes back to Auto,
                // and the keys are Auto's once the panels queued on the way have been copied.
                Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.Reset, null));
                WaitFor(() => screens.ActiveScreen == auto && screens.ActiveChannel.State == ChannelStates.Ready);
                Stopwatch sw = Stopwatch.StartNew();
                WaitFor(() => sw.ElapsedMilliseconds > 1000);
                Assert.Same(auto, screens.ActiveScreen);
                Assert.Equal(autoKeys, keys.Select(b => b.ButtonText).ToArray());
                // Коррекция инструмента, handed to the shown screen, opens the tool editor.
                screens.ActiveScreen.OnFPanelButtonClicked(keys[4]);
                Assert.IsType<ToolEditScreen>(screens.ActiveScreen);
            });
        }

        [Fact]
        public void TwoChannelViewShowsBothChannels()
        {
            WithScreen<AutoModeScreen>("PCNCUserScreens.AutoModeScreen", (screens, auto) =>
            {
                // Смена экрана offers the two-channel view.
                auto.OnFPanelButtonClicked(F(5));
                Assert.True(PcNcTerminalCommonTests.FPanel.Buttons[4].ButtonEnabled);
                auto.OnFPanelButtonClicked(F(4));
                Assert.IsType<PCNCUserScreens.AutoModeViews.AutoMode_Split>(auto.ActiveView);

                // Its channel choice pairs channel 1 with channel 2, which has an axis of its own.
                auto.OnFPanelButtonClicked(F(2));
                WaitFor(() => screens.ActiveScreen is ChannelsSelectDialogScreen);
                ChannelsSelectDialogScreen choice = (ChannelsSelectDialogScreen)screens.ActiveScreen;
                for (int i = 0; i < 2; i++)
                {
                    ListBox list = (ListBox)typeof(ChannelsSelectDialogScreen).GetField("listBox" + (i + 1),
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(choice);
                    WaitFor(() => list.Items.Count == 2);
                    list.SelectedIndex = i;
                }
                choice.OnFPanelButtonClicked(F(0));
                WaitFor(() => screens.ActiveScreen == auto);
                Assert.Equal(new[] { 1, 2 }, screens.SelectedChannels.Select(c => c.Number));
                Assert.Equal("X", Assert.Single(screens.SelectedChannels[1].AxesListWithoutSpindles).Name);
                Assert.Equal(1, screens.ActiveChannel.Number);
            });
        }

        [Fact]
        public void AutoModeGuiPassWithNoActiveChannelLeavesTheGuiLockFree()
        {
            WithScreen<AutoModeScreen>("PCNCUserScreens.AutoModeScreen", (screens, auto) =>
            {
                // The NC pass found no active channel: channel number 0 reaches the GUI pass.
                System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                typeof(AutoModeScreen).GetField("_active_channel", flags).SetValue(auto, null);
                typeof(AutoModeScreen).GetField("_active_channel_changed", flags).SetValue(auto, true);
                auto.OnGuiUpdate();
                // The NC thread can take the lock again.
                NcControlHelper helper = (NcControlHelper)typeof(BaseMainScreen).GetField("_helper", flags).GetValue(auto);
                Thread nc = new Thread(() => { helper.LockGui(); helper.UnlockGui(); }) { IsBackground = true };
                nc.Start();
                Assert.True(nc.Join(5000));
            });
        }

        [Fact]
        public void FileScreenListsTheKernelFilesAndOpensOneInTheEditor()
        {
            WithScreen<FileScreen>("PCNCUserScreens.FileScreen", (screens, files) =>
            {
                FileData fd = NcFile(screens, "FileScreenTest.mpf", "G0 X0\r\nM30\r\n");
                DravoTra.NcFileManagerControl manager = Find<DravoTra.NcFileManagerControl>(files);
                manager.SelectFileRowIfCan(fd);
                Assert.Equal("FileScreenTest.mpf", Assert.Single(manager.GetSelectedFiles()).ShortFileName);
                Assert.True(manager.CanDelete());

                // Редактор: the editor screen opens the file; the operator edits and saves it.
                files.OnFPanelButtonClicked(F(1));
                EditorScreen editor = Assert.IsType<EditorScreen>(screens.ActiveScreen);
                RichTextBox area = Find<RichTextBox>(editor);
                WaitFor(() => area.Text.Contains("M30"));
                area.Select(area.Text.IndexOf("X0") + 1, 1);
                area.SelectedText = "15";
                editor.OnFPanelButtonClicked(F(5));
                WaitFor(() => File.ReadAllText(Path.Combine(kernel.NcRoot, "FileScreenTest.mpf")) == "G0 X15\r\nM30");
            });
        }

        [Fact]
        public void FileScreenFromTheStartListsTheKernelFilesAfterAProgramWasChosenInAuto()
        {
            WithScreen<StartScreen>("PCNCUserScreens.StartScreen", (screens, start) =>
            {
                FileData fd = NcFile(screens, "StartFiles.mpf", "G0 X0\r\nM30\r\n");
                // Автомат, Выбор программы, Возврат, back to the start screen.
                start.OnFPanelButtonClicked(F(0));
                WaitFor(() => screens.ActiveScreen is AutoModeScreen);
                ((AutoModeScreen)screens.ActiveScreen).OnFPanelButtonClicked(F(0));
                FileScreen chosen = Assert.IsType<FileScreen>(screens.ActiveScreen);
                chosen.OnFPanelButtonClicked(F(7));
                screens.PrevScreen();
                Assert.Same(start, screens.ActiveScreen);

                // Файлы: a new file screen, not the one kept for Auto, lists the kernel's files.
                start.OnFPanelButtonClicked(F(4));
                WaitFor(() => screens.ActiveScreen is FileScreen && screens.ActiveScreen != chosen);
                DravoTra.NcFileManagerControl manager = Find<DravoTra.NcFileManagerControl>(screens.ActiveScreen);
                manager.SelectFileRowIfCan(fd);
                Assert.Equal("StartFiles.mpf", Assert.Single(manager.GetSelectedFiles()).ShortFileName);
            });
        }

        [Fact]
        public void CuttingSimulationRemovesMaterialAlongTheToolPath()
        {
            WithScreen<CuttingSimulationScreen>("PCNCUserScreens.CuttingSimulationScreen", (screens, sim) =>
            {
                // The channel's tool (tool 0, edge 0): a milling cutter of radius 5.
                ToolParam_t tool = new ToolParam_t();
                Assert.True(screens.Server.ToolTable.GetTool(0, ref tool));
                tool.tool_group = ToolGroupType.MillingCutters;
                tool.cutting_edge[0].radius = 5;
                screens.Server.ToolTable.SetTool(tool, 0);
                Assert.Equal(ErrorCodes.NoError, screens.Server.ToolTable.SendToKernel());
                FileData fd = NcFile(screens, "Cut.mpf", "G1 X10 Y50 Z95\r\nX90\r\nM30\r\n");

                // Параметры симуляции: milling, the tool positions taken as the kernel reports them.
                System.Windows.Forms.Timer operatorHand = new System.Windows.Forms.Timer { Interval = 50 };
                operatorHand.Tick += (s, e) =>
                {
                    CuttingParamsDialog dialog = screens.ActiveScreen as CuttingParamsDialog;
                    if (dialog != null)
                    {
                        operatorHand.Stop();
                        dialog.CuttingMode = VoxelModeling.CuttingSimulationMode.Milling;
                        dialog.DataFiltration = false;
                        dialog.OnFPanelButtonClicked(F(0));
                    }
                };
                operatorHand.Start();
                sim.OnFPanelButtonClicked(F(4));
                operatorHand.Dispose();

                // Запустить процесс, then the program runs in Auto.
                sim.OnFPanelButtonClicked(F(5));
                screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.Reset, null);
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.Ready);
                SetMode(screens, ChannelModes.Auto);
                Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, ((NcFileInfo)fd).FileName));
                WaitFor(() => screens.ActiveChannel.State == ChannelStates.ReadyForStart);
                Assert.Equal(ErrorCodes.NoError, screens.ActiveChannel.ExecuteCommand(ChannelCommandTypes.Start, null));
                // The program pane shows the running program.
                WaitFor(() => (string)Find<DravoTra.LabProgramControl>(sim).DataGridView[2, 0].Value == "G1 X10 Y50 Z95");

                // The cut along Y50 at Z95 takes the material above it; below and beside it stays.
                VoxelModeling.VoxelModelView view = Find<VoxelModeling.VoxelModelView>(sim);
                WaitFor(() => !VoxelModelingTests.Material(view, 50, 50, 97));
                Assert.True(VoxelModelingTests.Material(view, 50, 50, 90));
                Assert.True(VoxelModelingTests.Material(view, 50, 20, 97));
                sim.OnFPanelButtonClicked(F(5));
            });
        }

        [Fact]
        public void SurfaceCorrectionHoldsTheModelWithItsKeysGreyed()
        {
            WithScreen<CuttingSimulationScreen>("PCNCUserScreens.CuttingSimulationScreen", (screens, sim) =>
            {
                VoxelModeling.VoxelModelView view = Find<VoxelModeling.VoxelModelView>(sim);
                IPCNCButton clear = PcNcTerminalCommonTests.FPanel.Buttons[3];
                // Специальные функции, then Коррекция поверхностей with its dialog's OK and the
                // warning's OK, while another model job holds the model.
                sim.OnFPanelButtonClicked(F(6));
                System.Windows.Forms.Timer operatorHand = new System.Windows.Forms.Timer { Interval = 50 };
                operatorHand.Tick += (s, e) => (screens.ActiveScreen as SurfaceCorrectionDialog)?.OnFPanelButtonClicked(F(0));
                operatorHand.Start();
                view.LockModel();
                try
                {
                    WinNcTestAppTests.Modal(() => sim.OnFPanelButtonClicked(F(0)), f => ((Button)f.AcceptButton).PerformClick());
                    operatorHand.Dispose();
                    // Очистить модель is greyed, and stays so while the correction waits for the model.
                    WaitFor(() => !clear.ButtonEnabled);
                    Stopwatch waiting = Stopwatch.StartNew();
                    WaitFor(() => waiting.ElapsedMilliseconds > 500);
                    Assert.False(clear.ButtonEnabled);
                }
                finally
                {
                    view.UnlockModel();
                }
                WaitFor(() => clear.ButtonEnabled);
                sim.OnFPanelButtonClicked(F(7));
            });
        }

        [Fact]
        public void EditorKeysComeBackWhenTheFileHasLoaded()
        {
            WithScreen<FileScreen>("PCNCUserScreens.FileScreen", (screens, files) =>
            {
                DravoTra.NcFileManagerControl manager = Find<DravoTra.NcFileManagerControl>(files);
                // The second program opens in the editor kept from the first, once the
                // connection has settled: nothing but the end of the load refreshes its keys.
                foreach (string name in new[] { "EditorKeysA.mpf", "EditorKeysB.mpf" })
                {
                    manager.SelectFileRowIfCan(NcFile(screens, name, "G0 X0\r\n" + name + "\r\n"));
                    files.OnFPanelButtonClicked(F(1));
                    EditorScreen editor = Assert.IsType<EditorScreen>(screens.ActiveScreen);
                    WaitFor(() => Find<RichTextBox>(editor).Text.Contains(name));
                    // Выход, pressed on the terminal's own panel, once the load has ungreyed it.
                    PCNCButtonControl exit = (PCNCButtonControl)PcNcTerminalCommonTests.FPanel.Buttons[7];
                    Assert.NotEqual(IntPtr.Zero, PcNcTerminalCommonTests.FPanel.Handle);
                    WaitFor(() => exit.ButtonEnabled);
                    exit.ButtonClick();
                    WaitFor(() => screens.ActiveScreen == files);
                }
            });
        }

        [Fact]
        public void MeasuringCycleSelectsItsProgramAndStarts()
        {
            // The kernel's folder of measuring cycles, there from its start.
            string program = Path.Combine(kernel.NcRoot, "cycles", "For_G102.nc");
            WithScreen<ManualMeasureParametricScreen>("PCNCUserScreens.ManualMeasureParametricScreen", (screens, measure) =>
            {
                AbstractChannel channel = screens.ActiveChannel;
                channel.ExecuteCommand(ChannelCommandTypes.Reset, null);
                WaitFor(() => channel.State == ChannelStates.Ready);
                SetMode(screens, ChannelModes.Manual);
                // Начать измерение: the cycle writes its program, selects and starts it.
                measure.OnSPanelButtonClicked(sPanel.Buttons[0]);
                WaitFor(() => channel.State == ChannelStates.Run);
                Assert.Equal(ChannelModes.Auto, channel.Mode);
                Assert.Contains("G102", File.ReadAllText(program));
                // The run ends at M30; the cycle then removes its program and refreshes the panels.
                WaitFor(() => !File.Exists(program));
                Thread.Sleep(500);
            });
        }

        [Fact]
        public void ProbeCalibrationFromJogRunsItsCyclesToTheEnd()
        {
            WithScreen<JogScreen>("PCNCUserScreens.JogScreen", (screens, jog) =>
            {
                AbstractChannel channel = screens.ActiveChannel;
                SetMode(screens, ChannelModes.Jog);
                // Наладка: F2 Измерит. циклы, F2 Калибровка щупа для детали.
                jog.OnFPanelButtonClicked(F(2));
                jog.OnFPanelButtonClicked(F(2));
                DetailProbeCalibrationScreen probe = Assert.IsType<DetailProbeCalibrationScreen>(screens.ActiveScreen);
                DataGridView values = Find<DataGridView>(probe);
                // The screen area as big as the terminal's (the test panel shows no row of the grid).
                System.Drawing.Size size = probe.Parent.Size;
                probe.Parent.Size = new System.Drawing.Size(800, 600);
                // G102 with Dd typed, then G104 (Измерение длины щупа) with Zz typed, each from Jog.
                foreach (string[] cycle in new[] { new[] { "G102", "1", "12.5" }, new[] { "G104", "2", "-7.25" } })
                {
                    if (cycle[0] == "G104")
                        probe.OnFPanelButtonClicked(F(6));
                    DravoTraTests.Type(values, 1, int.Parse(cycle[1]), cycle[2]);
                    SetMode(screens, ChannelModes.Jog);
                    string program = Path.Combine(kernel.NcRoot, "cycles", "For_" + cycle[0] + ".nc");
                    probe.OnSPanelButtonClicked(sPanel.Buttons[0]);     // Начать измерение
                    WaitFor(() => channel.State == ChannelStates.Run);
                    string text = File.ReadAllText(program);
                    Assert.Contains("@Param1=" + cycle[2], text);
                    Assert.Equal("/NC/cycles/For_" + cycle[0] + ".nc", channel.FilePosition.Filename);
                    // The run ends at M30; the cycle then removes its program.
                    WaitFor(() => channel.State == ChannelStates.Ready && channel.FilePosition.Filepos == text.IndexOf("M30"));
                    WaitFor(() => !File.Exists(program));
                }
                probe.Parent.Size = size;
            });
        }

        [Fact]
        public void ToolProbeCalibrationShowsItsResultOnTheUiThread()
        {
            string program = Path.Combine(kernel.NcRoot, "cycles", "For_G124.nc");
            WithScreen<JogScreen>("PCNCUserScreens.JogScreen", (screens, jog) =>
            {
                // The result the cycle leaves in the channel.
                int index;
                Assert.Equal(ErrorCodes.NoError, screens.Server.NcFunctions.AddChannelVar(1, new ChannelVariable { VarName = "@Axis1Plus", VarValue = 1.5, CanBeWrite = true }, out index));
                try
                {
                    SetMode(screens, ChannelModes.Jog);
                    // Наладка: F2 Измерит. циклы, F4 Калибровка щупа для резцов.
                    jog.OnFPanelButtonClicked(F(2));
                    jog.OnFPanelButtonClicked(F(4));
                    MeasurementScreen measure = Assert.IsType<MeasurementScreen>(screens.ActiveScreen);
                    DataGridView values = Find<DataGridView>(measure);
                    Thread ui = Thread.CurrentThread, writer = null;
                    values.CellValueChanged += (s, e) => writer = Thread.CurrentThread;
                    measure.OnSPanelButtonClicked(sPanel.Buttons[0]);     // Начать измерение
                    WaitFor(() => File.Exists(program));
                    // The run ends at M30; the cycle then shows the result and removes its program.
                    WaitFor(() => !File.Exists(program));
                    WaitFor(() => "1.5".Equals(values.Rows[7].Cells[1].Value));
                    Assert.Same(ui, writer);
                    // Set up again, it keeps its 13 rows.
                    measure.InitControl(screens.Server, true);
                    Assert.Equal(13, values.RowCount);
                }
                finally
                {
                    screens.Server.NcFunctions.DeleteChannelVar(1, index);
                }
            });
        }

        [Fact]
        public void MeasuringScreensShowTheChannelsPositionsInTheirAxisPanes()
        {
            // Наладка: S6 Циклы измерений; F2 Измерит. циклы, then F2 Калибровка щупа для детали or
            // F4 Калибровка щупа для резцов.
            foreach (int[] keys in new[] { new[] { -6 }, new[] { 2, 2 }, new[] { 2, 4 } })
                WithScreen<JogScreen>("PCNCUserScreens.JogScreen", (screens, jog) =>
                {
                    SetMode(screens, ChannelModes.Jog);
                    foreach (int key in keys)
                    {
                        if (key < 0)
                            jog.OnSPanelButtonClicked(sPanel.Buttons[-key]);
                        else
                            jog.OnFPanelButtonClicked(F(key));
                    }
                    Assert.NotSame(jog, screens.ActiveScreen);
                    DravoTra.ChannelAxisControl pane = Find<DravoTra.ChannelAxisControl>(screens.ActiveScreen);
                    AbstractAxis x = screens.ActiveChannel.AxesList.GetAt(0);
                    WaitFor(() => Find<DravoTra.AxisCoordControl2>(pane) != null);
                    DravoTra.AxisCoordControl2 row = Find<DravoTra.AxisCoordControl2>(pane);
                    Control value = row.Controls.Find("labelCurrentValue", true)[0];
                    WaitFor(() => row.AttachedAxis == x && value.Text == x.Position.ToString(row.ValueFormat));
                });
        }

        [Fact]
        public void ParametricCycleFormInsertsTheShippedCycleAtTheEditorsCaret()
        {
            // The terminal runs in its own folder, where the build puts cycles_config.
            string folder = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Application.StartupPath);
            try
            {
                WithScreen<EditorScreen>("PCNCUserScreens.EditorScreen", (screens, editor) =>
                {
                    editor.FileData = NcFile(screens, "Cycle.mpf", "G0 X0\r\nM30\r\n");
                    RichTextBox area = Find<RichTextBox>(editor);
                    WaitFor(() => area.Text.Contains("M30"));
                    area.Select(area.Text.IndexOf("M30"), 0);
                    editor.OnSPanelButtonClicked(sPanel.Buttons[5]);        // Вставить парам. программу
                    ParamProgramScreen form = Assert.IsType<ParamProgramScreen>(screens.ActiveScreen);
                    Assert.Equal("Сверление одного отверстия", Find<DravoTra.BaseControlPanel>(form).HeaderText);
                    DataGridView cycle = Find<DataGridView>(form);
                    Assert.Equal(new object[] { "X", "Y", "R", "Z", "F" }, new object[] { cycle[0, 0].Value, cycle[0, 1].Value, cycle[0, 2].Value, cycle[0, 3].Value, cycle[0, 4].Value });
                    Assert.Equal("-10", cycle[1, 3].Value);
                    Assert.Equal("Вставить", PcNcTerminalCommonTests.FPanel.Buttons[0].ButtonText);

                    // The screen area as big as the terminal's (the test panel shows no row of the grid).
                    System.Drawing.Size size = form.Parent.Size;
                    form.Parent.Size = new System.Drawing.Size(800, 600);
                    // The operator types into the value cells; "abc" in F is refused with a message
                    // box, and the form stays.
                    DravoTraTests.Type(cycle, 1, 0, "25");
                    DravoTraTests.Type(cycle, 1, 1, "15");
                    DravoTraTests.Type(cycle, 1, 3, "-12.5");
                    cycle.CurrentCell = cycle[1, 4];
                    cycle.BeginEdit(true);
                    cycle.EditingControl.Text = "abc";
                    Form box = Assert.Single(WinNcTestAppTests.Modal(() => form.OnFPanelButtonClicked(F(0))));    // Вставить
                    Assert.Equal("Недопустимое значение параметра F: \"abc\"", WinNcTestAppTests.Field(box, "msgbox_text"));
                    Assert.Same(form, screens.ActiveScreen);

                    // With F back as it was, the cycle's block lands at the caret and the editor is back.
                    cycle.CancelEdit();
                    form.OnFPanelButtonClicked(F(0));
                    Assert.Same(editor, screens.ActiveScreen);
                    Assert.Equal("G0 X0\nG81 X25 Y15 R2 Z-12.5 F100\nM30", area.Text.Replace("\r", ""));
                    editor.Parent.Size = size;
                });
            }
            finally
            {
                Directory.SetCurrentDirectory(folder);
            }
        }

        [Fact]
        public void ServiceScreenLogsInWithAPasswordTheKernelKnows()
        {
            WithScreen<ServiceScreen>("PCNCUserScreens.ServiceScreen", (screens, service) =>
            {
                // The kernel knows a Programmer password, as MD5 over its UTF-16 bytes.
                byte[] hash = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(System.Text.Encoding.Unicode.GetBytes("Программист"));
                Assert.Equal(ErrorCodes.NoError, ((PcNcCommClient.AbstractCommClient)screens.Server).ChangePassword(hash, 3));

                // The password screen waits in its own loop: the operator types there and presses
                // OK; if it never shows, the connection is dropped, which ends the wait.
                Stopwatch sw = Stopwatch.StartNew();
                System.Windows.Forms.Timer operatorHand = new System.Windows.Forms.Timer { Interval = 50 };
                operatorHand.Tick += (s, e) =>
                {
                    UMPasswordValueScreen dialog = screens.ActiveScreen as UMPasswordValueScreen;
                    if (dialog != null)
                    {
                        operatorHand.Stop();
                        Find<TextBox>(dialog).Text = "Программист";
                        dialog.OnFPanelButtonClicked(F(0));
                    }
                    else if (sw.ElapsedMilliseconds > 10000)
                    {
                        operatorHand.Stop();
                        Singleton<ConnectionManager>.Instance.Disconnect();
                    }
                };
                operatorHand.Start();
                service.OnSPanelButtonClicked(sPanel.Buttons[0]);
                operatorHand.Dispose();
                Assert.Equal(NcUserLevel.Programmer, Singleton<ConnectionManager>.Instance.userManager.CurrentLevel);

                service.OnSPanelButtonClicked(sPanel.Buttons[1]);
                Assert.Equal(NcUserLevel.Spectator, Singleton<ConnectionManager>.Instance.userManager.CurrentLevel);
            });
        }
    }
}
