/*
 * Opens the data screens on a terminal connected to the Kernel collection's kernel and drives them
 * the way an operator would: panel-button handlers, grid typing, property edits and answers in
 * modal windows. A second client from KernelFixture.Connect then reads back what reached the
 * kernel. Each test starts with Connect and ends with Done in a finally block, so the terminal is
 * disconnected before the next test connects afresh. The static fPanel is filled by Connect and
 * used by Press and by the button-state waits. Private members such as m_Settings, CreateModel and
 * the firmware methods are reached through reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DravoTra;
using EvvaVo;
using PcNcCommClient;
using PcNcTerminalCommon;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The terminal's data screens (tools, zero offsets, machine parameters, ...), each opened by
    /// ScreenManager by its type name on the terminal connected to the kernel stand-in, and
    /// driven through its own panel-button handlers. What a screen sends is read back from the
    /// stand-in through a second client.
    /// </summary>
    [Collection("Kernel")]
    public class PCNCUserScreensDataTests
    {
        /// <summary>
        /// The collection's shared fixture. Its Connect gives each test its own client for reading
        /// the kernel's data, apart from the terminal's connection.
        /// </summary>
        readonly KernelFixture kernel;

        public PCNCUserScreensDataTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// Static, and filled by every Connect from PcNcTerminalCommonTests after InitScreens.
        /// Press and the button-state checks read it, so they need Connect to have run first.
        /// </summary>
        static FPanelControl fPanel;

        /// <summary>
        /// The screen manager set up on a main form as PCNCMainForm does (once for the run), and
        /// the terminal connected to the stand-in through ConnectionManager.
        /// </summary>
        static ScreenManager Connect()
        {
            ScreenManager screens = PcNcTerminalCommonTests.InitScreens();
            fPanel = PcNcTerminalCommonTests.FPanel;
            ConnectionManager connection = Singleton<ConnectionManager>.Instance;
            // Turned off before connecting. The firmware tests wait for _Client to become null
            // after the kernel restarts.
            connection.AutoReconnect = false;
            // Both machine settings are set before ConnectSync, so that the connection goes to
            // KernelFixture.Host as a remote kernel.
            Singleton<SettingsContainer>.Instance.MachineSettings.RemoteKernel = true;
            Singleton<SettingsContainer>.Instance.MachineSettings.NcIpAddress = KernelFixture.Host;
            Assert.True(connection.ConnectSync());
            // Server is checked as well, because the screens and many of the asserts below go
            // through screens.Server.
            Assert.NotNull(screens.Server);
            return screens;
        }

        static T Open<T>(ScreenManager screens, string name) where T : BaseUserScreen
        {
            // The type is looked up by name in the assembly that holds ToolsScreen. Type.GetType
            // returns null for a name that assembly does not have.
            Type type = typeof(PCNCUserScreens.ToolsScreen).Assembly.GetType("PCNCUserScreens." + name);
            return (T)screens.NewStandardScreen(type);
        }

        static void Press(BaseUserScreen screen, int index)
        {
            // Calls the screen's handler directly with the F-panel button at that index, the way a
            // click would deliver it. Each call site notes the button's label next to the index.
            screen.OnFPanelButtonClicked(fPanel.Buttons[index]);
        }

        /// <summary>
        /// Back to the start screen and the terminal disconnected, the latter also when the former
        /// fails, so that the next test connects afresh.
        /// </summary>
        static void Done(ScreenManager screens)
        {
            try
            {
                screens.GoToStartScreen();
            }
            finally
            {
                // Disconnect runs even when GoToStartScreen throws, so the next test's Connect
                // does not meet a connection that is still open.
                Singleton<ConnectionManager>.Instance.Disconnect();
            }
        }

        /// <summary>
        /// Gives back the test's own client, then (also when that fails) does Done.
        /// </summary>
        static void Done(ScreenManager screens, AbstractCommClient client)
        {
            try
            {
                KernelFixture.Disconnect(client);
            }
            finally
            {
                Done(screens);
            }
        }

        static void WaitFor(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Polls for up to 10 seconds. Application.DoEvents pumps the message loop between
            // tries, so that UI-thread work such as screen updates gets to run. The closing assert
            // checks the condition once more, so a timeout fails the test.
            while (!done() && sw.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done());
        }

        static T Find<T>(Control c) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                // Depth-first search. A child of type T wins over anything below it, and the first
                // child in each Controls collection that leads to a match is returned. The result
                // is null when no control of type T exists.
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The operator's answer in a modal window (for WinNcTestAppTests.Modal): in a file dialog
        /// (its two combo boxes) the file's name and type, then in it or a message box the first
        /// button (Open, Save, Yes, OK).
        /// </summary>
        static Action<Form> Accept(string file = null, int type = 0)
        {
            return f =>
            {
                // Only exact ComboBox instances count, not subclasses. A file dialog is recognised
                // by having exactly two of them.
                ComboBox[] boxes = f.Controls.OfType<ComboBox>().Where(b => b.GetType() == typeof(ComboBox)).ToArray();
                if (file != null && boxes.Length == 2)
                {
                    // The drop-down list is the file-type box and is set by index (1 is Renishaw
                    // and 0 is text in the tests below). The editable box takes the file name.
                    boxes.Single(b => b.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = type;
                    boxes.Single(b => b.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                }
                ((Button)f.AcceptButton).PerformClick();
            };
        }

        [Fact]
        public void ToolsScreenSendsTheEditedToolTable()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                var screen = Open<PCNCUserScreens.ToolsScreen>(screens, "ToolsScreen");
                ToolsControl tools = Find<ToolsControl>(screen);
                ToolTableHandler handler = tools.ToolTableHandler;
                Assert.NotNull(handler);
                // Adding 17 gives a number that differs from the one the kernel holds, so the
                // read-back can only match if the screen sent the edit.
                short number = (short)(handler._ToolTable.Tools[5].tool_number + 17);
                handler._ToolTable.Tools[5].tool_number = number;
                handler._ToolTable.Tools[5].cutting_edge_count = 3;
                Press(screen, 0);       // Применить

                // A new ToolTableData on the second client loads the table afresh from the kernel,
                // apart from the screen's handler.
                ToolTableData read = new ToolTableData(reader);
                Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                ToolParam_t tool = new ToolParam_t();
                Assert.True(read.GetTool(5, ref tool));
                Assert.Equal(number, tool.tool_number);
                Assert.Equal(3, tool.cutting_edge_count);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void ToolEditScreenSendsTheToolWithTheAddedEdge()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                var list = Open<PCNCUserScreens.ToolsScreen>(screens, "ToolsScreen");
                ToolTableHandler handler = Find<ToolsControl>(list).ToolTableHandler;
                int edges = handler._ToolTable.Tools[7].cutting_edge_count;
                // The test needs room for one more edge, taken here as a count under 4, and it
                // expects exactly edges + 1 back.
                Assert.True(edges < 4);
                // As the tools screen's F6 opens it for the selected tool.
                var screen = new PCNCUserScreens.ToolEditScreen(screens.Server, ref handler, 7, 0, false);
                // NewScreen shows this hand-built screen, while Open goes through
                // NewStandardScreen with a type.
                screens.NewScreen(screen);
                Press(screen, 2);       // Добавить кромку
                Press(screen, 0);       // Применить

                ToolTableData read = new ToolTableData(reader);
                Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                ToolParam_t tool = new ToolParam_t();
                Assert.True(read.GetTool(7, ref tool));
                Assert.Equal(edges + 1, tool.cutting_edge_count);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void ToolEditScreenTakesTypedEdgeValuesAndFlagsBadOnes()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                ToolTableHandler handler = Find<ToolsControl>(Open<PCNCUserScreens.ToolsScreen>(screens, "ToolsScreen")).ToolTableHandler;
                var screen = new PCNCUserScreens.ToolEditScreen(screens.Server, ref handler, 9, 0, false);
                screens.NewScreen(screen);
                DataGridView values = Find<DataGridView>(screen);
                int value = 2;      // Значение
                // L1: a bad value shows the screen's message, a number is taken.
                values.CurrentCell = values[value, 0];
                Assert.True(values.BeginEdit(true));
                values.EditingControl.Text = "abc";
                // EndEdit raises the grid's cell validation, which puts the screen's error text
                // into HelpText. CancelEdit then drops the bad text so the next typing starts
                // clean.
                values.EndEdit();
                Assert.Equal("Введены неверные данные", screen.HelpText);
                values.CancelEdit();
                // The value typed into the same cell, row 0, comes back from the kernel as lenght1
                // of the first cutting edge.
                DravoTraTests.Type(values, value, 0, "2.5");
                // A name longer than the field keeps its first 14 whole characters.
                ((ToolHandlerEdit)Find<PropertyGrid>(screen).SelectedObject).ToolName = "Сверло спиральное";
                Press(screen, 0);       // Применить

                ToolTableData read = new ToolTableData(reader);
                Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                ToolParam_t tool = new ToolParam_t();
                Assert.True(read.GetTool(9, ref tool));
                Assert.Equal(2.5f, tool.cutting_edge[0].lenght1);
                Assert.Equal("Сверло спираль", tool.ToolName);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void ToolContainersScreenSendsTheTypedCapacity()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                var screen = Open<PCNCUserScreens.ToolContainersScreen>(screens, "ToolContainersScreen");
                DataGridView grid = Find<DataGridView>(screen);
                // The Capacity column is found by its name. Grid row 1 is checked against
                // Containers[1] in the kernel's table.
                DravoTraTests.Type(grid, grid.Columns["Capacity"].Index, 1, "12");
                Press(screen, 0);       // Применить

                var read = new ToolContainersData(reader);
                Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                Assert.Equal(12, read.GetTable().Containers[1].capacity);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void ZeroPointsOffsetScreenSendsTheEditedOffset()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                var screen = Open<PCNCUserScreens.ZeroPointsOffsetScreen>(screens, "ZeroPointsOffsetScreen");
                ZeroPointsOffsetControl zero = Find<ZeroPointsOffsetControl>(screen);
                DataGridView offsets = DravoTraTests.Grid(zero, "dataGridViewOffset");
                DravoTraTests.Type(offsets, 2, 1, "12.5");      // G55, Z
                Press(screen, 0);       // Применить

                var read = new ZeroShiftData(reader);
                Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                // Grid row 1 is read back at index 1 * 32 of wcs_zs_tables, and the Z value is
                // picked by its hardware axis label.
                Assert.Equal(12.5, read.ZeroShiftTable.wcs_zs_tables[1 * 32].axe_values[(int)HardwareAxisLabels.Z_AXIS].value);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void MachParamScreenAppliesTheEditedParameter()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                // The machine parameters have to be present and valid in the terminal before one
                // of them can be flipped.
                WaitFor(() => screens.Server.MachParams != null && screens.Server.MachParams.AreDataValid);
                var screen = Open<PCNCUserScreens.MachParamScreen>(screens, "MachParamScreen");
                MachParamControl control = Find<MachParamControl>(screen);
                bool value = !screens.Server.MachParams.DataHolder.Global.JogAfterStopOnly;
                // The value is flipped in the terminal's own data holder. After InvalidateParams
                // the control reports IsModified, and applying clears that flag, as the asserts
                // around Press check.
                screens.Server.MachParams.DataHolder.Global.JogAfterStopOnly = value;
                control.InvalidateParams();
                Assert.True(control.IsModified);
                Press(screen, 0);       // Применить
                Assert.False(control.IsModified);

                // MachParamData is read with Update here, where the other data classes in this
                // file use LoadFromKernel.
                var read = new MachParamData(reader);
                Assert.Equal(ErrorCodes.NoError, read.Update());
                Assert.Equal(value, read.DataHolder.Global.JogAfterStopOnly);
            }
            finally
            {
                Done(screens, reader);
            }
        }
            [Fact]
        public void BatchSettingsScreenExportsTheSettingsAndSendsThemBack()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".allsetbin");
            // The native file name is the name of the enum member.
            string name = NativeFileNames.CompensationsFile.ToString();
            try
            {
                // Five known bytes go into the kernel's file. The screen loads them, saves them to
                // the export file, and the kernel copy is overwritten with one byte. Loading the
                // export file and sending it back must then restore the five bytes, which proves
                // the round trip through the export file.
                byte[] saved = { 1, 2, 3, 4, 5 };
                Assert.Equal(ErrorCodes.NoError, SpecFilesHandler.WriteNativeFile(reader, name, saved, false));
                var screen = Open<PCNCUserScreens.BatchSettingsScreen>(screens, "BatchSettingsScreen");
                BatchSettingsControl batch = Find<BatchSettingsControl>(screen);
                Press(screen, 3);       // Загрузить из ЧПУ
                // Buttons 1 and 2 ask for the file in a dialog, then call these.
                batch.SaveFile(file);
                Assert.Equal(ErrorCodes.NoError, SpecFilesHandler.WriteNativeFile(reader, name, new byte[] { 9 }, false));
                batch.LoadFile(file);
                Press(screen, 4);       // Отправить в ЧПУ

                byte[] back;
                Assert.Equal(ErrorCodes.NoError, SpecFilesHandler.ReadNativeFile(reader, name, out back));
                Assert.Equal(saved, back);
            }
            finally
            {
                // File.Delete does nothing for a file that was never created, so a test that fails
                // early still reaches Done.
                File.Delete(file);
                Done(screens, reader);
            }
        }

        [Fact]
        public void PlcDiagnosticsScreenShowsTheInputsTheKernelHolds()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                CommonPlcMemInfoData info;
                Assert.Equal(ErrorCodes.NoError, reader.GetCommonPlcMemInfo(out info));
                // The inputs area's offset comes from the kernel. Byte 3 of that area is set to
                // 0xA5, whose bits, most significant first, are the 10100101 shown in grid row 3.
                Assert.Equal(ErrorCodes.NoError, reader.SetCommonPlcMemData(info.InputsMemOffset + 3, 1, new byte[] { 0xA5 }));
                var screen = Open<BaseUserScreen>(screens, "PlcDiagnosticsScreen");
                Press(screen, 0);       // Входы
                DataGridView grid = Find<DataGridView>(screen);
                // Row 3 holds the byte at input offset 3, so the rows follow the input bytes in
                // order.
                Assert.Equal(64, grid.Rows.Count);
                Assert.Equal("10100101", grid.Rows[3].Cells[2].Value);
                Assert.Equal("", screen.HelpText);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void VariablesScreenShowsTheNcVariables()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                long count = 42;
                double depth = 2.5;
                // The values are written through the reader client, so the screen has known values
                // to show once it opens.
                Assert.Equal(ErrorCodes.NoError, SysVarUtilites.WriteIntPermVar(reader, 5, ref count));
                Assert.Equal(ErrorCodes.NoError, SysVarUtilites.WriteDblPermVar(reader, 7, ref depth));
                // A value the grid shows rounded (0.3) stays in the kernel as it was.
                double sum = 0.1 + 0.2;
                Assert.Equal(ErrorCodes.NoError, SysVarUtilites.WriteDblPermVar(reader, 9, ref sum));
                var screen = Open<BaseUserScreen>(screens, "VariablesScreen");
                DataGridView grid = Find<DataGridView>(screen);
                // Two header rows, the integers, a header row, the doubles.
                int doubles = 3 + PcNcConstants.PERM_INT_VARS_COUNT_C;
                // Integer variable 5 sits after the two header rows, at row 2 + 5 = 7.
                Assert.Equal("42", grid.Rows[2 + 5].Cells["cValue"].Value);
                Assert.Equal(2.5.ToString(), grid.Rows[doubles + 7].Cells["cValue"].Value);
                Assert.Equal("0", grid.Rows[doubles + 8].Cells["cValue"].Value);
                double kept = 0;
                Assert.Equal(ErrorCodes.NoError, SysVarUtilites.ReadDblPermVar(reader, 9, ref kept));
                Assert.Equal(0.1 + 0.2, kept);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void CuttingSimulationBlankDialogOpensWithTheKernelsWorkpiece()
        {
            ScreenManager screens = Connect();
            try
            {
                var screen = Open<BaseUserScreen>(screens, "CuttingSimulationScreen");
                // The private m_Settings field supplies the settings object that the dialog's
                // constructor takes. Find then returns the dialog's first TextBox in control
                // order.
                object settings = screen.GetType().GetField("m_Settings", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
                // What the screen's "Заготовка" opens.
                var dialog = (BaseUserScreen)Activator.CreateInstance(typeof(PCNCUserScreens.ToolsScreen).Assembly.GetType("PCNCUserScreens.WorkpieceSettingsDialog"), settings);
                Assert.Equal("100", Find<TextBox>(dialog).Text);
            }
            finally
            {
                Done(screens);
            }
        }

        [Fact]
        public void CuttingSimulationScreenOpenedAgainShowsAWholeBlank()
        {
            ScreenManager screens = Connect();
            try
            {
                // Closed (as on leaving it or on a lost connection), then opened anew.
                Open<BaseUserScreen>(screens, "CuttingSimulationScreen");
                screens.GoToStartScreen();
                var screen = Open<BaseUserScreen>(screens, "CuttingSimulationScreen");
                // The point 50, 50, 50 is probed for material in the reopened screen's voxel view.
                Assert.True(VoxelModelingTests.Material(Find<VoxelModeling.VoxelModelView>(screen), 50, 50, 50));
                // Its blank built anew (as a new workpiece does), then another one opened over it.
                ((System.Threading.Tasks.Task)screen.GetType().GetMethod("CreateModel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen,
                    new object[] { new VoxelModeling.Point3DF(100, 100, 100), VoxelModeling.WorkpieceShape.Parallelepiped, 8, null })).Wait();
                screen = Open<BaseUserScreen>(screens, "CuttingSimulationScreen");
                Assert.True(VoxelModelingTests.Material(Find<VoxelModeling.VoxelModelView>(screen), 50, 50, 50));
            }
            finally
            {
                Done(screens);
            }
        }

        [Fact]
        public void KinematicSettingsScreenSendsTheEditedKinematics()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                var screen = Open<BaseUserScreen>(screens, "KinematicSettingsScreen");
                var all = (AllChannelsKinematicSettingsHolder)Find<PropertyGrid>(screen).SelectedObject;
                // Channel 0 has to start at NullTransform, so that reading back LLLRR proves the
                // screen sent the change.
                Assert.Equal(ChannelKinematics.NullTransform, all.KinematicParams[0].Type);
                all.KinematicParams[0].Type = ChannelKinematics.LLLRR;
                Press(screen, 0);       // Применить

                var read = new KinematicSettingsContainer(reader);
                // This container's LoadFromKernel returns a bool, not an error code.
                Assert.True(read.LoadFromKernel());
                Assert.Equal(ChannelKinematics.LLLRR, read.SettingsHolder.KinematicParams[0].Type);
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void PlcConfigScreenSendsTheAddedChannelAndMCommand()
        {
            ScreenManager screens = Connect();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                var screen = Open<BaseUserScreen>(screens, "PlcConfigScreen");
                Assert.Equal("", screen.HelpText);
                TreeView tree = Find<TreeView>(screen);
                // Button 4 adds a channel while the top node is selected. With that new channel,
                // its first child, selected, the same button adds an M-command, so the kernel ends
                // up with one channel holding one M-command.
                tree.SelectedNode = tree.Nodes[0];
                Press(screen, 4);       // Добавить канал
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                Press(screen, 4);       // Добавить М-команду
                Press(screen, 0);       // Отправить в ЧПУ

                var read = new MCommandsConfig();
                // The config reads from the kernel through a PlcConfigHandler that carries the
                // reading client.
                read.SetConfigHandler(new PlcConfigHandler { ClientNc = reader });
                Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                Assert.Equal(1, read.GetChildCount());
                Assert.Equal(1, read.GetChannelAt(0).GetChildCount());
            }
            finally
            {
                Done(screens, reader);
            }
        }

        [Fact]
        public void MCommandPastedIntoAnotherChannelLeavesTheCopiedOneAtItsIndex()
        {
            var config = new MCommandsConfig();
            // There are two channels, and channel 0 has two M-commands. The second one, index 1
            // and named M8, is copied from channel 0 and pasted into channel 1, which is empty.
            config.AddChild();
            config.AddChild();
            config.GetChannelAt(0).AddChild();
            config.GetChannelAt(0).AddChild();
            config.GetChannelAt(0).GetMCommandAt(1).CommandName = "M8";
            config.CopyMcommand(0, 1);
            config.PasteMcommand(1);
            // The source keeps index 1, while the pasted command takes index 0 in its new channel
            // and keeps its name.
            Assert.Equal(1u, config.GetChannelAt(0).GetMCommandAt(1).Index);
            Assert.Equal(0u, config.GetChannelAt(1).GetMCommandAt(0).Index);
            Assert.Equal("M8", config.GetChannelAt(1).GetMCommandAt(0).CommandName);
        }

        [Fact]
        public void MeasControlScreenStartsAndStopsTheMeasurement()
        {
            ScreenManager screens = Connect();
            try
            {
                var screen = Open<BaseUserScreen>(screens, "MeasControlScreen");
                // Start is enabled at first. After it, the state the kernel reports enables Stop
                // (2) and disables Start, and after Stop, button 1 becomes enabled. The waits pump
                // messages while these states arrive.
                Assert.True(fPanel.Buttons[0].ButtonEnabled);
                Press(screen, 0);       // Старт
                WaitFor(() => fPanel.Buttons[2].ButtonEnabled && !fPanel.Buttons[0].ButtonEnabled);
                Press(screen, 2);       // Стоп
                WaitFor(() => !fPanel.Buttons[2].ButtonEnabled && fPanel.Buttons[1].ButtonEnabled);
                DiagMeasInfo_t info;
                // The measurement state is read through the terminal's own server, not the reader
                // client.
                Assert.Equal(ErrorCodes.NoError, screens.Server.NcFunctions.GetMeasInfo(out info));
                Assert.Equal(DiagMeasureState.End, info.meas_state);
            }
            finally
            {
                Done(screens);
            }
        }

        [Fact]
        public void MKeyDataSetInTheKernelReachesTheTerminal()
        {
            ScreenManager screens = Connect();
            AbstractCommClient plc = kernel.Connect();
            try
            {
                // As a PLC sets the text and image of M key 3.
                byte[] key = { 5, 2, 0, 0 };
                // GetMKeyAddress(2) is the address of M key 3, so that index counts from 0. The
                // four bytes come back as text index 5 and image index 2 in MKeyData[2].
                Assert.Equal(ErrorCodes.NoError, plc.SetPlcData(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, ControlPanelUtilites.GetMKeyAddress(2), 4, key));
                WaitFor(() => screens.Server.MKeyData[2].text_index == 5);
                Assert.Equal(2, screens.Server.MKeyData[2].image_index);
            }
            finally
            {
                Done(screens, plc);
            }
        }

        [Fact]
        public void UpdateFirmwareScreenSendsTheFirmwareThatTheKernelKeeps()
        {
            ScreenManager screens = Connect();
            // The bytes must come back unchanged from the native file GarriToFirmware after the
            // restart.
            byte[] firmware = { 7, 1, 2, 3, 4, 5, 6, 7, 8 };
            try
            {
                var screen = Open<BaseUserScreen>(screens, "UpdateFirmwareScreen");
                // What its send button does with the chosen file; then the kernel restarts.
                screen.GetType().GetMethod("InternalSendFirmwareToNcDirect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, new object[] { firmware });
                // The terminal drops its client when the kernel goes.
                WaitFor(() => Singleton<ConnectionManager>.Instance._Client == null);
            }
            finally
            {
                Done(screens);
            }
            // The reader connects after Done, outside the first try, so the terminal is torn down
            // even when the send fails.
            AbstractCommClient reader = kernel.Connect();
            try
            {
                byte[] kept;
                Assert.Equal(ErrorCodes.NoError, SpecFilesHandler.ReadNativeFile(reader, "GarriToFirmware", out kept));
                Assert.Equal(firmware, kept);
            }
            finally
            {
                KernelFixture.Disconnect(reader);
            }
        }

        [Fact]
        public void UpdateFirmwareScreenCopiesEveryChosenFileBeforeTheRestart()
        {
            ScreenManager screens = Connect();
            string[] names = { "CopyA.bin", "CopyB.bin" };
            // Each temp file holds its own name as text, which File.WriteAllText writes as UTF-8,
            // so the read-back decodes the kernel copy and compares it with the name.
            List<FileInfo> files = names.Select(n => new FileInfo(Path.Combine(Path.GetTempPath(), n))).ToList();
            files.ForEach(f => File.WriteAllText(f.FullName, f.Name));
            try
            {
                var screen = Open<BaseUserScreen>(screens, "UpdateFirmwareScreen");
                // Reading Handle creates the screen's window before its private copy method runs.
                Assert.NotEqual(IntPtr.Zero, screen.Handle);
                // What Обновить простой does with two chosen files; no copy fails.
                Assert.Empty(WinNcTestAppTests.Modal(() =>
                {
                    // The files go in as a FileInfo list and the folders as an empty DirectoryInfo
                    // list, the two arguments the private method takes.
                    screen.GetType().GetMethod("CopyFilesAndFoldersFromPCDirect", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, new object[] { files, new List<DirectoryInfo>() });
                    WaitFor(() => Singleton<ConnectionManager>.Instance._Client == null);
                }));
            }
            finally
            {
                // The temp files are deleted before Done, and whether the copy succeeded is
                // checked afterwards, from the kernel.
                files.ForEach(f => f.Delete());
                Done(screens);
            }
            AbstractCommClient reader = kernel.Connect();
            try
            {
                foreach (string name in names)
                {
                    byte[] kept;
                    Assert.Equal(ErrorCodes.NoError, SpecFilesHandler.ReadNativeFile(reader, name, out kept));
                    Assert.Equal(name, System.Text.Encoding.UTF8.GetString(kept));
                }
            }
            finally
            {
                KernelFixture.Disconnect(reader);
            }
        }

        [Fact]
        public void MKeysShowTheShippedTextsAndWriteTheirCommandsToThePlc()
        {
            ScreenManager screens = Connect();
            AbstractCommClient plc = kernel.Connect();
            // Reads one output byte of the NC panel through the PLC client. The waits below poll
            // it because the kernel updates the output asynchronously.
            Func<uint, byte> output = address =>
            {
                byte b;
                Assert.Equal(ErrorCodes.NoError, plc.GetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Output, address, out b));
                return b;
            };
            try
            {
                // The PLC gives M keys 1 and 3 the texts 1 and 3 of plc_config\PlcConfig.xml.
                Assert.Equal(ErrorCodes.NoError, plc.SetPlcData(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, ControlPanelUtilites.GetMKeyAddress(1), 4, new byte[] { 1, 0, 0, 0 }));
                Assert.Equal(ErrorCodes.NoError, plc.SetPlcData(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, ControlPanelUtilites.GetMKeyAddress(3), 4, new byte[] { 3, 0, 0, 0 }));
                // The M panel follows the M-key data as the kernel changes it.
                MPanelControl keys = PcNcTerminalCommonTests.MPanel;
                WaitFor(() => keys.Buttons[1].ButtonText == "Охлаждение" && keys.Buttons[3].ButtonText == "Освещение");
                Assert.Equal(ErrorCodes.NoError, plc.SetPlcData(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, ControlPanelUtilites.GetMKeyAddress(2), 4, new byte[] { 2, 0, 0, 0 }));
                WaitFor(() => keys.Buttons[2].ButtonText == "Смазка");
                // Each update leaves one status text per status-bar cell.
                Assert.Equal(screens.MainForm.Controls.OfType<StatusBarControl>().Single().GetButtonsCount(),
                    ((System.Collections.IList)typeof(ScreenManager).GetField("_statusBarText", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screens)).Count);

                // Key 1 writes its command to its address; key 3 is a switch: on, then off.
                keys.Buttons[1].ButtonClick();
                // Key 1 is expected to write 1 at output address 10, and key 3 at address 12. A
                // second click of key 3 brings address 12 back to 0.
                WaitFor(() => output(10) == 1);
                keys.Buttons[3].ButtonClick();
                WaitFor(() => output(12) == 1);
                keys.Buttons[3].ButtonClick();
                WaitFor(() => output(12) == 0);
            }
            finally
            {
                Done(screens, plc);
            }
        }

        [Fact]
        public void CompensationTableScreenLoadsTheAppliedTablesBackFromTheMachine()
        {
            ScreenManager screens = Connect();
            string first = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rtl");
            string second = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rtl");
            // A separate panel with eight buttons only supplies button objects for
            // OnSPanelButtonClicked.
            SPanelControl sPanel = new SPanelControl(8);
            try
            {
                // Two Renishaw files: position and deviation, the value is the deviation negated.
                File.WriteAllText(first, "0 0.01\n10 0.02\n20 -0.03\n30 0.04\n40 0.05\n");
                File.WriteAllText(second, "100 0.5\n105 0.25\n110 -0.125\n115 -0.25\n");
                var screen = Open<BaseUserScreen>(screens, "CompensationTableScreen");
                DataGridView tables = (DataGridView)WinNcTestAppTests.Field(screen, "dataGridTables");
                DataGridView values = (DataGridView)WinNcTestAppTests.Field(screen, "dataGridValues");
                // n is the row count before loading, so the two new tables land in rows n and n +
                // 1.
                int n = tables.Rows.Count;
                WinNcTestAppTests.Modal(() => Press(screen, 1), Accept(first, 1));      // Загрузить..., Renishaw
                WinNcTestAppTests.Modal(() => Press(screen, 1), Accept(second, 1));
                Assert.Equal(n + 2, tables.Rows.Count);
                // The first for axis 1 (X), the second for axis 2 (Y).
                tables.CurrentCell = tables[0, n];
                // Ось + is clicked once for the first table and twice for the second, which gives
                // axes 1 (X) and 2 (Y).
                screen.OnSPanelButtonClicked(sPanel.Buttons[1]);        // Ось +
                tables.CurrentCell = tables[0, n + 1];
                screen.OnSPanelButtonClicked(sPanel.Buttons[1]);
                screen.OnSPanelButtonClicked(sPanel.Buttons[1]);
                // Applying asks for one confirmation, which Accept answers with the first button.
                // Single checks that exactly one modal window came up.
                Assert.Single(WinNcTestAppTests.Modal(() => Press(screen, 0), Accept()));        // Применить, Да
                // The screen drops the first, then takes them back from the machine.
                tables.CurrentCell = tables[0, n];
                Assert.Single(WinNcTestAppTests.Modal(() => Press(screen, 6), Accept()));        // Удалить таблицу, Да
                Assert.Equal(n + 1, tables.Rows.Count);
                // Loading from the machine opens no window and brings back both tables, including
                // the one just deleted here.
                Assert.Empty(WinNcTestAppTests.Modal(() => Press(screen, 5)));        // Загрузить из станка

                Assert.Equal(n + 2, tables.Rows.Count);
                Assert.Equal("1 (X)", tables.Rows[n].Cells["tableAxis"].Value);
                Assert.Equal("2 (Y)", tables.Rows[n + 1].Cells["tableAxis"].Value);
                // The increment is the step between positions: 10 for the first file, and 5 for
                // the second (100, 105, 110, 115).
                Assert.Equal(10.0.ToString(), tables.Rows[n].Cells["tableIncrement"].Value);
                Assert.Equal(5.0.ToString(), tables.Rows[n + 1].Cells["tableIncrement"].Value);
                tables.CurrentCell = tables[0, n + 1];
                Assert.Equal(4, values.Rows.Count);
                // The values are the deviations negated: 0.5, 0.25, -0.125 and -0.25 become -0.5,
                // -0.25, 0.125 and 0.25.
                Assert.Equal(new[] { -0.5, -0.25, 0.125, 0.25 }, values.Rows.Cast<DataGridViewRow>().Select(r => (double)r.Cells["valueValue1"].Value));
                tables.CurrentCell = tables[0, n];
                // In the first table, row 2 is the deviation -0.03 at position 20, shown as 0.03.
                Assert.Equal(0.03, (double)values.Rows[2].Cells["valueValue1"].Value);
            }
            finally
            {
                File.Delete(first);
                File.Delete(second);
                Done(screens);
            }
        }

        [Fact]
        public void CompensationTableSavedAsTextLoadsBackAsANewTable()
        {
            ScreenManager screens = Connect();
            string rtl = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".rtl");
            string text = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cmpn_txt");
            SPanelControl sPanel = new SPanelControl(8);
            try
            {
                File.WriteAllText(rtl, "-20 0.015\n-17.5 0.0125\n-15 -0.02\n");
                var screen = Open<BaseUserScreen>(screens, "CompensationTableScreen");
                DataGridView tables = (DataGridView)WinNcTestAppTests.Field(screen, "dataGridTables");
                WinNcTestAppTests.Modal(() => Press(screen, 1), Accept(rtl, 1));        // Загрузить..., Renishaw
                // The table just loaded is the last row.
                int n = tables.Rows.Count - 1;
                tables.CurrentCell = tables[0, n];
                // The table is activated and set to axis 1 before saving, so those header settings
                // are part of what the text file has to carry.
                screen.OnSPanelButtonClicked(sPanel.Buttons[0]);        // Активация таблицы
                screen.OnSPanelButtonClicked(sPanel.Buttons[1]);        // Ось +
                WinNcTestAppTests.Modal(() => Press(screen, 3), Accept(text));      // Сохранить в текст. файл...
                // Loading the text file back as type 0 shows exactly one modal window, the file
                // dialog.
                Assert.Single(WinNcTestAppTests.Modal(() => Press(screen, 1), Accept(text, 0)));        // Загрузить..., текстовый

                Assert.Equal(n + 2, tables.Rows.Count);
                CompensationTable saved = screens.Server.Compensations.GetTable(n);
                CompensationTable loaded = screens.Server.Compensations.GetTable(n + 1);
                // The saved table and the reloaded one must match byte for byte: the header, then
                // every measure_data entry joined in order.
                Assert.Equal(saved.header.GetBytes(), loaded.header.GetBytes());
                Assert.Equal(saved.measure_data.SelectMany(v => v.GetBytes()), loaded.measure_data.SelectMany(v => v.GetBytes()));
            }
            finally
            {
                File.Delete(rtl);
                File.Delete(text);
                Done(screens);
            }
        }

        /// <summary>
        /// Сервис → «Лог»: a client's message test (5 set-and-clear warnings 1234) reaches the
        /// message journal (the log bound to the server on Connected, as PCNCMainForm does), and
        /// the number filter (set in its dialog) hides them only while it is on.
        /// </summary>
        [Fact]
        public void LogScreenJournalListsTheMessageTestsWarnings()
        {
            ScreenManager screens = Connect();
            AbstractCommClient client = kernel.Connect();
            SPanelControl sPanel = new SPanelControl(8);
            try
            {
                Singleton<MessageLog>.Instance.Init(screens.Server);
                var screen = Open<PCNCUserScreens.LogScreen>(screens, "LogScreen");
                Press(screen, 0);       // Журнал сообщений
                DataGridView log = Find<DataGridView>(screen);
                // Counts the journal rows numbered 1234. The boxed 1234.Equals is true only when
                // the cell holds an int of that value.
                Func<int> warnings = () => log.Rows.Cast<DataGridViewRow>().Count(r => 1234.Equals(r.Cells["ColumnNumber"].Value));
                TestData_t test = new TestData_t { test_kind = TestKinds.SetClearMessages, msg_number = 1234, msg_count = 5, msg_type = (uint)EwiTypes.Warning, msg_timeout_ms = 20 };
                // The test runs in the kernel through the second client, and its messages reach
                // the terminal asynchronously, hence the wait for ten rows.
                Assert.Equal(ErrorCodes.NoError, client.RunTest(ref test));
                WaitFor(() => warnings() == 10);       // 5 установок и 5 снятий
                screen.OnSPanelButtonClicked(sPanel.Buttons[6]);       // Фильтр по номерам...
                // The filter dialog becomes the active screen, so the test waits for that switch
                // and then takes the active screen as the dialog.
                WaitFor(() => screens.ActiveScreen is PCNCUserScreens.LogFilterDialogScreen);
                BaseUserScreen dialog = screens.ActiveScreen;
                ((TextBox)WinNcTestAppTests.Field(dialog, "textBox1")).Text = "1234";
                Press(dialog, 0);       // Задать значения фильтра
                WaitFor(() => screens.ActiveScreen == screen);
                screen.OnSPanelButtonClicked(sPanel.Buttons[7]);       // Включить фильтр
                // The same S-panel button 7 toggles the filter: on, it hides all ten rows, and
                // off, it shows them again.
                Assert.Equal(0, warnings());
                screen.OnSPanelButtonClicked(sPanel.Buttons[7]);       // Выключить фильтр
                Assert.Equal(10, warnings());
            }
            finally
            {
                Done(screens, client);
            }
        }
    }
}
