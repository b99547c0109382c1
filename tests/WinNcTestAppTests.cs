using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvvaVo;
using PcNcCommClient;
using WinNcTestApp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// WinNcTestApp's main window against the kernel stand-in, driven through its own handlers (they
    /// are private, hence the reflection). Only paths that show no modal dialog.
    /// </summary>
    [Collection("Kernel")]
    public class WinNcTestAppTests
    {
        readonly KernelFixture kernel;

        public WinNcTestAppTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null)
                    return f.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        static void Handler(object o, string name, EventArgs e = null)
        {
            o.GetType().GetMethod(name, Any).Invoke(o, new object[] { o, e ?? EventArgs.Empty });
        }

        /// <summary>
        /// Pumps the form's messages (posted connects, async updates) until the condition holds.
        /// </summary>
        internal static bool Until(Func<bool> condition, int timeoutMs = 10000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > timeoutMs)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Runs a handler that shows modal windows (message boxes, dialogs): under mono each runs
        /// a loop of its own, where this timer closes it as the user's OK would, after each (if
        /// given) on it. Gives the windows.
        /// </summary>
        internal static List<Form> Modal(Action handler, Action<Form> each = null)
        {
            List<Form> shown = new List<Form>();
            // Mono's file dialogs open on the Desktop folder and answer every file with a message
            // box (which nothing here closes) while that folder is missing, as in a clean home.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            using (Timer t = new Timer { Interval = 200 })
            {
                t.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !shown.Contains(f)).ToList())
                    {
                        shown.Add(f);
                        if (each != null)
                            each(f);
                        f.Close();
                    }
                };
                t.Start();
                handler();
            }
            return shown;
        }

        static AbstractServer Client(Form1 form)
        {
            return (AbstractServer)Field(form, "client");
        }

        /// <summary>
        /// The program's start and its connect button: a connected main window, closed by the caller.
        /// </summary>
        static Form1 Connected()
        {
            Form1 form = new Form1();
            form.Show();
            Handler(form, "button_Connect_Click");
            Assert.True(Until(() => Client(form) != null && Client(form).ConnectState == ConnectStates.Connected));
            return form;
        }

        [Fact]
        public void ConnectsShowsTheKernelAndDisconnects()
        {
            Form1 form = Connected();
            try
            {
                Assert.StartsWith("Тест NC сервера, подключен с идентификатором", form.Text);
                TextBox output = (TextBox)Field(form, "textBox_Output");
                Assert.True(Until(() => output.Text.Contains("Терминальный клиент готов")));
                Assert.Contains("Соединение с 127.0.0.1 установлено", output.Text);
                Assert.Equal(2, Client(form).ChanList.GetCount());
                Assert.Equal("Норма", ((Label)Field(form, "label_Mot_block")).Text);
                // The channel tab lists the channel's axes X, Y, Z.
                DataGridView axes = (DataGridView)Field(Field(form, "ChanAxesControlHor1"), "dataGridView_ax");
                Assert.True(Until(() => axes.Rows.Count == 3));
                // The homing grids follow the machine parameters' updates once, also after a
                // further good connection state.
                foreach (object homing in new[] { Field(form, "labHpControl1"), Field(form, "labChanHpControlEx1") })
                {
                    homing.GetType().GetMethod("_Server_ChangeConnectState", Any).Invoke(homing, new object[] { null, new ChangeConnectStateArgs(ConnectStates.Connected) });
                    Assert.Single(((EventHandler)Field(Client(form).MachParams, "OnUpdate")).GetInvocationList(), h => h.Target == homing);
                }

                Handler(form, "button_Connect_Click");
                Assert.True(Until(() => Client(form) == null));
                Assert.Equal("Тест NC сервера, не подключен", form.Text);
                Assert.True(Until(() => output.Text.Contains("Терминальный клиент уничтожен")));
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// The load panels poll the kernel while activated and stop when initialised with false.
        /// </summary>
        [Fact]
        public void LoadPanelsPollOnlyWhileActivated()
        {
            foreach (AbstractBaseControlLab usage in new AbstractBaseControlLab[] { new LabNcUsageControlHor(), new LabNcUsageControlVert() })
            {
                usage.InitControl(null, true);
                Assert.True(((Timer)Field(usage, "timer1")).Enabled);
                usage.InitControl(null, false);
                Assert.False(((Timer)Field(usage, "timer1")).Enabled);
                usage.Dispose();
            }
        }

        /// <summary>
        /// A drive's regulator data shows the data it is given while no server is there.
        /// </summary>
        [Fact]
        public void RegulatorDataTakesNewDataWithoutAServer()
        {
            OneRegDriveData drive = new OneRegDriveData(null, new DRIVE_REG_INFO_DATA_T());
            DRIVE_REG_INFO_DATA_T data = new DRIVE_REG_INFO_DATA_T();
            data.regData.pid_in.prd.sint64_In = 7;
            data.curData.curValue.sint32_pos = 5;
            drive.ChangeData(data);
            Assert.Equal("7", drive.pid_in.In);
            // Without machine parameters the position is shown in raw counts.
            Assert.StartsWith("000000000005 (5", drive.CurPos);
        }

        /// <summary>
        /// The program tree's «Сменить тип» → «Только чтение» on a file with neither access makes it
        /// read-only.
        /// </summary>
        [Fact]
        public void ReadOnlyTypeMakesAFileWithoutAccessReadOnly()
        {
            File.WriteAllText(Path.Combine(kernel.NcRoot, "NoAccess.mpf"), "M30");
            string ncName = PcNcConstants.RootDirName_C + "/NoAccess.mpf";
            Form1 form = Connected();
            try
            {
                AbstractServer client = Client(form);
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.ChangeNcFileType(ncName, FileTypes.Empty));
                object tree = Field(Field(form, "ncProgControl1"), "ncFileTreeControl1");
                // The tree's cycles leave it alone here, so its NC and GUI passes are run by hand.
                FileData entry = null;
                Assert.True(Until(() => { ((INcControl)tree).NcDataUpdate(); entry = ((FileData)Field(tree, "_root_file_data")).FindNcFile(ncName, false); return entry.Type == FileTypes.Empty; }));
                ((INcControl)tree).GuiUpdate();
                ((ContextMenuStrip)Field(tree, "contextMenuStrip")).Tag = entry;
                TreeView nodes = (TreeView)Field(tree, "treeView1");
                nodes.SelectedNode = nodes.Nodes[0];
                object readOnly = Enum.Parse(tree.GetType().GetNestedType("MenuItemTypes", Any), "ChangeType_RO");
                tree.GetType().GetMethod("mn_item_DropDownItemClicked", Any).Invoke(tree,
                    new object[] { null, new ToolStripItemClickedEventArgs(new ToolStripMenuItem { Tag = readOnly }) });
                NcFileInfo info = null;
                Assert.True(Until(() => client.NcFunctions.GetFileInfo(ncName, out info) == ErrorCodes.NoError && info.Type != FileTypes.Empty));
                Assert.Equal(FileTypes.ReadAccess, info.Type);
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// The program tree's «Удалить» on a folder whose type carries access flags removes it with
        /// its files.
        /// </summary>
        [Fact]
        public void RemovingAFolderWithAccessFlagsRemovesItsFiles()
        {
            string dir = Path.Combine(kernel.NcRoot, "Flagged");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a.mpf"), "M30");
            Form1 form = Connected();
            try
            {
                object tree = Field(Field(form, "ncProgControl1"), "ncFileTreeControl1");
                FileData entry = new FileData(PcNcConstants.RootDirName_C + "/Flagged", FileTypes.Directory | FileTypes.ReadWrite, 0, DateTime.Now, DateTime.Now, DateTime.Now, 0);
                Modal(() => tree.GetType().GetMethod("RemoveNcDirOrFile", Any).Invoke(tree, new object[] { entry }));
                Assert.False(Directory.Exists(dir));
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// The program tree's «Копировать папку в PC»: a file that cannot be written on the PC fails
        /// the copy, though a later file is copied.
        /// </summary>
        [Fact]
        public void CopyingAFolderToPcReportsAFailedFile()
        {
            string ncDir = Path.Combine(kernel.NcRoot, "ToPc");
            Directory.CreateDirectory(ncDir);
            File.WriteAllText(Path.Combine(ncDir, "a.mpf"), "M30");
            File.WriteAllText(Path.Combine(ncDir, "b.mpf"), "M30");
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A folder in the place of a.mpf, so a.mpf cannot be written.
            Directory.CreateDirectory(Path.Combine(dir, "ToPc", "a.mpf"));
            Form1 form = Connected();
            try
            {
                object tree = Field(Field(form, "ncProgControl1"), "ncFileTreeControl1");
                FileData entry = null;
                Assert.True(Until(() => { ((INcControl)tree).NcDataUpdate(); entry = ((FileData)Field(tree, "_root_file_data")).FindNcFile(PcNcConstants.RootDirName_C + "/ToPc", true); return entry != null && entry.ChildFileDataList.Count == 2; }));
                List<string> texts = new List<string>();
                Modal(() => tree.GetType().GetMethod("CopyDirToPc", Any).Invoke(tree, new object[] { entry }), f =>
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        texts.Add((string)Field(f, "msgbox_text"));
                        return;
                    }
                    FolderBrowserDialog d = (FolderBrowserDialog)Field(f, "owner");
                    d.SelectedPath = dir;
                    ((Button)Field(d, "okButton")).PerformClick();
                });
                Assert.Equal("M30", File.ReadAllText(Path.Combine(dir, "ToPc", "b.mpf")));
                Assert.Equal(new[] { "Не удалось скопировать папку " + entry.FileName + " в PC" }, texts);
            }
            finally
            {
                form.Close();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ChannelModesFeedStopAndOverrideReset()
        {
            Form1 form = Connected();
            Button feedStop = (Button)Field(form, "button_feed_stop");
            try
            {
                AbstractServer client = Client(form);
                AbstractChannel channel = client.ChanList.GetAt(0);
                Handler(form, "button_mode_Jog_Click");
                Assert.True(Until(() => channel.Mode == ChannelModes.Jog));
                Handler(form, "button_mode_Auto_Click");
                Assert.True(Until(() => channel.Mode == ChannelModes.Auto));

                // The button shows the kernel's feed stop once the kernel reports it.
                Handler(form, "button_feed_stop_Click");
                Assert.True(Until(() => feedStop.BackColor == System.Drawing.Color.DarkRed));

                // So does the overrides box; a double click puts both back to 100%.
                TextBox overs = (TextBox)Field(form, "textBox_overs");
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.SetChannelFeedOverride(1, 0.5));
                Assert.True(Until(() => overs.Text.Contains("FO=50%") && overs.Text.Contains("Fst")));
                Handler(form, "textBox_overs_MouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                Assert.True(Until(() => overs.Text.StartsWith("SO=100%, FO=100%")));
            }
            finally
            {
                Handler(form, "button_feed_stop_Click");
                Assert.True(Until(() => feedStop.BackColor != System.Drawing.Color.DarkRed));
                form.Close();
            }
        }

        [Fact]
        public void JogPlusMovesTheAxisByTheStep()
        {
            Form1 form = Connected();
            try
            {
                AbstractAxis x = Client(form).ChanList.GetAt(0).AxesList.GetAt(0);
                Assert.Equal("X", x.Name);
                double start = x.Position;
                // The reference tab's jog step is 1 mm on its first axis.
                Handler(Field(form, "chanRefControl1"), "button_plus_Click");
                Assert.True(Until(() => Math.Abs(x.Position - start - 1.0) < 1e-9));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void JogKeepsAStoppedProgramPaused()
        {
            Form1 form = Connected();
            try
            {
                AbstractChannel channel = Client(form).ChanList.GetAt(0);
                Handler(form, "button_mode_Auto_Click");
                Assert.True(Until(() => channel.Mode == ChannelModes.Auto));
                Handler(form, "button_Stop_Click");
                Assert.True(Until(() => channel.State == ChannelStates.Paused));
                // The jog switches to JOG without resetting the stopped program.
                Handler(Field(form, "chanRefControl1"), "button_plus_Click");
                Assert.True(Until(() => channel.Mode == ChannelModes.Jog));
                Assert.Equal(ChannelStates.Paused, channel.State);
            }
            finally
            {
                Handler(form, "button_chan_reset_Click");
                form.Close();
            }
        }

        [Fact]
        public void MotionBlockButtonSetsAndClearsTheBlock()
        {
            Form1 form = Connected();
            try
            {
                // The label follows the kernel's notice of each change.
                Label label = (Label)Field(form, "label_Mot_block");
                Handler(form, "button_MotionBlock_Click");
                Assert.Equal(PlcMotionBlockReason.Blocked, Client(form).GetMotionBlockState());
                Assert.True(Until(() => label.Text == "Запрет"));
                Handler(form, "button_MotionBlock_Click");
                Assert.Equal(PlcMotionBlockReason.PMBR_NoBlock, Client(form).GetMotionBlockState());
                Assert.True(Until(() => label.Text == "Норма"));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void FileTransferTestPassesWithItsOfferedName()
        {
            Form1 form = Connected();
            string answer = null;
            // The result comes in a message box: under mono a modal form whose loop runs this timer.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    answer = (string)Field(box, "msgbox_text");
                    box.Close();
                }
            };
            try
            {
                ((NumericUpDown)Field(form, "numericUpDown_TestFileSize")).Value = 0.1M;
                timer.Start();
                Handler(form, "button_auto_test_fs_1_Click");
                Assert.EndsWith("данные совпадают", answer);
            }
            finally
            {
                timer.Dispose();
                form.Close();
            }
        }

        /// <summary>
        /// The CPLCM tab: the test control writes its drive command into the common PLC memory at the
        /// reserved offset that the tab's refresh read, and the variables tree shows the channel.
        /// </summary>
        [Fact]
        public void CplcmTabWritesTheDriveCommandAndShowsTheChannelVariables()
        {
            Form1 form = Connected();
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_var_cplcm");
                object test = Field(form, "labCplmTestControl1");
                ((ComboBox)Field(test, "comboBox_cmd")).SelectedIndex = 3;
                ((TextBox)Field(test, "textBox_param_1")).Text = "7";
                ((TextBox)Field(test, "textBox_param_2")).Text = "-8";
                ((TextBox)Field(test, "textBox_param_3")).Text = "9";
                Label line = (Label)Field(test, "label_text");
                Assert.True(Until(() => line.Text != ""));
                Handler(test, "button_set_Click");
                uint at = ((CommonPlcMemInfoData)Field(test, "_common_plc_mem_info")).ReservedMemOffset;
                byte[] data;
                Assert.Equal(ErrorCodes.NoError, Client(form).NcFunctions.GetCommonPlcMemData(at, 13, out data));
                Assert.Equal(new byte[] { 3, 7, 0, 0, 0, 0xF8, 0xFF, 0xFF, 0xFF, 9, 0, 0, 0 }, data);

                TreeView vars = (TreeView)Field(Field(form, "varViewControl1"), "treeView_vars");
                Assert.True(Until(() => vars.Nodes.Count == 2 && vars.Nodes[0].Text == "Канал 1"));
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// The variables tree's menu on the CPLCM tab: "Add variable" and "Edit" open the editor,
        /// whose "Применить" adds the new variable to the channel and writes the edited one;
        /// "Delete" removes it.
        /// </summary>
        [Fact]
        public void ChannelVariablesAreAddedEditedAndDeletedFromTheTree()
        {
            Form1 form = Connected();
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_var_cplcm");
                object view = Field(form, "varViewControl1");
                TreeView vars = (TreeView)Field(view, "treeView_vars");
                Assert.True(Until(() => vars.Nodes.Count == 2));
                TreeNode chan = vars.Nodes.Cast<TreeNode>().Single(n => n.Text == "Канал 1");
                // The editor's "Применить" runs under a timer of its own, for its error boxes; any
                // other box is an error too.
                List<Form> errors = new List<Form>();
                Action<Form> apply = f => errors.AddRange(f is LabChanVarEditForm ? Modal(((Button)Field(f, "button_OK")).PerformClick) : new List<Form> { f });
                Action<string> menu = item => Modal(() => Handler(view, "contextMenuStrip_variables_ItemClicked",
                    new ToolStripItemClickedEventArgs((ToolStripItem)Field(view, item))), apply);

                vars.SelectedNode = chan;
                menu("toolStripMenuItem_VarAdd");
                Assert.True(Until(() => chan.Nodes.Count == 1));
                Assert.Equal("@NewChanVar (в УП @Новая канальная переменная), INT, RW, = 0", chan.Nodes[0].Text);

                vars.SelectedNode = chan.Nodes[0];
                ((ChannelVariable)chan.Nodes[0].Tag).VarValueInt = 5;
                menu("toolStripMenuItem_VarEdit");
                Assert.True(Until(() => chan.Nodes.Count == 1 && chan.Nodes[0].Text.EndsWith("= 5")));

                vars.SelectedNode = chan.Nodes[0];
                menu("toolStripMenuItem_VarDel");
                Assert.True(Until(() => chan.Nodes.Count == 0));
                Assert.Empty(errors);
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// "Delete" removes the variable of its own node: of two without alias the second, the
        /// first staying; one with an alias by its node too.
        /// </summary>
        [Fact]
        public void DeleteRemovesTheVariableOfItsNode()
        {
            Form1 form = Connected();
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_var_cplcm");
                object view = Field(form, "varViewControl1");
                TreeView vars = (TreeView)Field(view, "treeView_vars");
                Assert.True(Until(() => vars.Nodes.Count == 2));
                TreeNode chan = vars.Nodes.Cast<TreeNode>().Single(n => n.Text == "Канал 1");
                Func<string> names = () => string.Join(" ", chan.Nodes.Cast<TreeNode>().Select(n => ((ChannelVariable)n.Tag).VarName));
                Action<string, string> add = (name, alias) =>
                {
                    vars.SelectedNode = chan;
                    Modal(() => Handler(view, "contextMenuStrip_variables_ItemClicked",
                        new ToolStripItemClickedEventArgs((ToolStripItem)Field(view, "toolStripMenuItem_VarAdd"))), f =>
                        {
                            // The editor of a new variable takes the name and alias, then "Применить".
                            ((ChannelVariable)Field(f, "_ch_var")).VarName = name;
                            ((ChannelVariable)Field(f, "_ch_var")).VarAlias = alias;
                            Modal(((Button)Field(f, "button_OK")).PerformClick);
                        });
                };
                Action<string> delete = name =>
                {
                    vars.SelectedNode = chan.Nodes.Cast<TreeNode>().Single(n => ((ChannelVariable)n.Tag).VarName == name);
                    Assert.Empty(Modal(() => Handler(view, "contextMenuStrip_variables_ItemClicked",
                        new ToolStripItemClickedEventArgs((ToolStripItem)Field(view, "toolStripMenuItem_VarDel")))));
                };
                add("@PARTS_N", "@ДЕТАЛИ");
                add("@TMP_C", "");
                add("@TMP_D", "");
                Assert.True(Until(() => names() == "@PARTS_N @TMP_C @TMP_D"), names());

                delete("@TMP_D");
                Assert.True(Until(() => names() == "@PARTS_N @TMP_C"), names());
                delete("@PARTS_N");
                Assert.True(Until(() => names() == "@TMP_C"), names());
                delete("@TMP_C");
                Assert.True(Until(() => chan.Nodes.Count == 0), names());
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void OverrideSlidersTakeTheChannelsOverrideLimits()
        {
            Form1 form = Connected();
            try
            {
                object overs = Field(form, "labChanFSoverVertControl1");
                LabeledScrollbar f = (LabeledScrollbar)Field(overs, "labeledVertScrollbarF");
                LabeledScrollbar s = (LabeledScrollbar)Field(overs, "labeledVertScrollbarS");
                Assert.True(Until(() => f.Maximum == 120 && s.Maximum == 120));
                Assert.Equal(new[] { 0, 100, 50, 100 }, new[] { f.Minimum, f.Value, s.Minimum, s.Value });
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// The regulator of one drive on the drives' regulators tab follows its drive index (its
        /// values wait for the drive driver, which the stand-in refuses).
        /// </summary>
        [Fact]
        public void RegulatorsTabShowsTheChosenDrive()
        {
            Form1 form = Connected();
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_drives");
                ((TabControl)Field(form, "tabControl_drives")).SelectedTab = (TabPage)Field(form, "tabPage_drives_reg");
                object reg = Field(form, "oneRegSimpleControl1");
                ((NumericUpDown)Field(reg, "numericUpDown_one_reg_drive_index")).Value = 1;
                DataGridViewColumn column = (DataGridViewColumn)Field(reg, "_column_value");
                Assert.True(Until(() => column.HeaderText.StartsWith("Привод 2")), column.HeaderText);

                // An amplitude past the spinner's range leaves the spinner, which still sets the text.
                Client(form).MachParams.DataHolder.Drives[0].HedgPT = 4096;
                ((ComboBox)Field(form, "comboBox_regulator_select_drive")).SelectedIndex = 0;
                ((ComboBox)Field(form, "comboBox_regulator_action_type")).SelectedIndex = 0;
                NumericUpDown ampl = (NumericUpDown)Field(form, "numericUpDown_regulator_ampl");
                TextBox text = (TextBox)Field(form, "textBox_reg_text_value");
                text.Text = "300000";
                Assert.Equal(0, ampl.Value);
                ampl.Value = 1024;
                Assert.Equal(0.25.ToString("F5"), text.Text);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void VirtualPanelOpensAndCloses()
        {
            Form1 form = Connected();
            try
            {
                CheckBox hide = (CheckBox)Field(form, "checkBox_hideNcP");
                hide.Checked = false;
                Form panel = (Form)Field(form, "_operationPanelForm");
                Assert.Equal("Виртуальная станочная панель", panel.Text);
                Assert.True(panel.Visible);
                hide.Checked = true;
                Assert.Null(Field(form, "_operationPanelForm"));
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void KernelVersionShowsTheKernelsVersions()
        {
            Form1 form = Connected();
            try
            {
                Form info = Modal(() => Handler(form, "button_nc_drv_info_Click")).Single();
                NC_VERSION_T version = (NC_VERSION_T)((PropertyGrid)Field(info, "propertyGrid1")).SelectedObject;
                Assert.Equal((uint)PcNcConstants.NC_MAJOR_VERSION, version.kernel_version.nc_major_version);
                Assert.Equal((uint)PcNcConstants.NC_MP_MINOR_VERSION_C, version.kernel_version.mp_minor_version);
                Assert.Equal((IntPtr.Size * 8).ToString(), version.kernel_version.RuntimePlatformBitness);
            }
            finally
            {
                form.Close();
            }
        }

        [Fact]
        public void MachParamsApplyWritesThemToTheKernel()
        {
            Form1 form = Connected();
            AbstractCommClient reader = kernel.Connect();
            try
            {
                AbstractServer client = Client(form);
                Assert.True(Until(() => client.MachParams != null && client.MachParams.AreDataValid));
                bool value = !client.MachParams.DataHolder.Global.JogAfterStopOnly;
                client.MachParams.DataHolder.Global.JogAfterStopOnly = value;
                // As "Машинные параметры" opens it; its "Применить" reports in a message box.
                Form f = new MachParamForm(client);
                f.Show();
                Form box = Modal(() => ((Button)Field(f, "button_OK")).PerformClick()).Single();
                f.Close();
                Assert.Equal("Машинные параметры успешно загружены в станок", Field(box, "msgbox_text"));

                var read = new MachParamData(reader);
                Assert.Equal(ErrorCodes.NoError, read.Update());
                Assert.Equal(value, read.DataHolder.Global.JogAfterStopOnly);
            }
            finally
            {
                KernelFixture.Disconnect(reader);
                form.Close();
            }
        }

        [Fact]
        public void KernelLogListsTheRecordsTheKernelKeeps()
        {
            Form1 form = Connected();
            try
            {
                Assert.Equal(ErrorCodes.NoError, Client(form).NcFunctions.AddLogRecord(1, "Tool T3 changed"));
                LabLogControl logs = (LabLogControl)Field(form, "labLogControl1");
                logs.UpdateLogs();
                ComboBox names = (ComboBox)Field(logs, "_comboLogs");
                names.SelectedIndex = names.Items.Count - 1;
                string text = ((TextBox)Field(logs, "_textBox")).Text;
                Assert.Contains("chan 1, Tool T3 changed", text);
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// «Датчики…» lists the kernel's two sensors and sends what is entered there; Настройки →
        /// Датчики shows them as the kernel keeps them.
        /// </summary>
        [Fact]
        public void SensorsWindowSetsWhatTheSensorsTabShows()
        {
            Form1 form = Connected();
            try
            {
                Handler(form, "button_show_sensors_form_Click");
                Form window = Application.OpenForms.Cast<Form>().Single(f => f.Name == "SensorsForm");
                var sensors = (NumberedObjectTitleCollection<DrvSensorProp>)((PropertyGrid)Field(window, "_propertyGrid")).SelectedObject;
                Assert.Equal(2, sensors.Count);
                sensors[1].Enabled = true;
                sensors[1].SensorShift = -12;
                sensors[1].Description = "Щуп";
                window.Close();

                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_settings");
                ((TabControl)Field(form, "tabControl_settings")).SelectedTab = (TabPage)Field(form, "tabPage_settings_sensors");
                DataGridView grid = (DataGridView)Field(Field(form, "labSensorControl1"), "dataGridView1");
                Assert.True(Until(() => grid.Rows.Count == 2 && (string)grid["column_Descr", 1].Value == "Щуп"));
                Assert.Equal("-12", grid["column_SensShift", 1].Value);
                Assert.Equal("", grid["column_Descr", 0].Value);
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Настройки → «Все настройки»: «Из ЧПУ» takes the kernel's settings packet and
        /// «Распаковать ...» writes its files into the folder chosen. Both run on a thread of
        /// their own, whose message boxes are closed there as the user's OK would.
        /// </summary>
        [Fact]
        public void UnpackWritesThePacketsFilesIntoTheChosenFolder()
        {
            Form1 form = Connected();
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            List<Form> shown = new List<Form>();
            Func<string> box = () =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal && !shown.Contains(x));
                if (f == null)
                    return null;
                shown.Add(f);
                f.BeginInvoke((Action)f.Close);
                return (string)Field(f, "msgbox_text");
            };
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_settings");
                ((TabControl)Field(form, "tabControl_settings")).SelectedTab = (TabPage)Field(form, "tabPage_settings_exp_imp");
                object exp = Field(form, "labExpImpControl1");
                Handler(exp, "button_from_nc_Click");
                string text = null;
                Assert.True(Until(() => (text = box() ?? text) != null && !(bool)Field(exp, "_progress")));
                Assert.Equal("Операция закончена успешно", text);
                List<NativeFileData> files = ((AllSetBinHelper)Field(exp, "_helper")).Files;
                Assert.NotEmpty(files);

                // The folder dialog takes the folder and its OK.
                Modal(() => Handler(exp, "button_unpack_Click"), f =>
                {
                    FolderBrowserDialog d = (FolderBrowserDialog)Field(f, "owner");
                    d.SelectedPath = dir;
                    ((Button)Field(d, "okButton")).PerformClick();
                });
                text = null;
                Assert.True(Until(() => (text = box() ?? text) == "Операция закончена успешно" && !(bool)Field(exp, "_progress")), text);
                Assert.Equal(files.Select(f => f.filename).OrderBy(n => n), Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n));
                Assert.All(files, f => Assert.Equal(f.data ?? new byte[0], File.ReadAllBytes(Path.Combine(dir, f.filename))));
            }
            finally
            {
                form.Close();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Информация → Наработка: "Обнулить счётчики" zeroes the kernel's hours; a channel's run
        /// counts, and the hours stay over the kernel's restart, which counts as a start.
        /// </summary>
        [Fact]
        public void HoursTabCountsTheRunAndKeepsTheHoursOverARestart()
        {
            Form1 form = Connected();
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_info");
                ((TabControl)Field(form, "tabControl_info")).SelectedTab = (TabPage)Field(form, "tabPage_info_hours");
                object hours = Field(form, "labNcHours1");
                TreeView tree = (TreeView)Field(hours, "treeView1");
                Func<string, string, string> line = (unit, key) =>
                    tree.Nodes.Count == 0 || tree.Nodes[0].Nodes[unit] == null || tree.Nodes[0].Nodes[unit].Nodes[key] == null
                        ? null : tree.Nodes[0].Nodes[unit].Nodes[key].Text;
                Assert.True(Until(() => line("Ch 1", "cnt") != null));
                ContextMenuStrip menu = (ContextMenuStrip)Field(hours, "contextMenuStrip1");
                Handler(hours, "contextMenuStrip1_ItemClicked", new ToolStripItemClickedEventArgs(menu.Items[0]));
                Assert.True(Until(() => line("NC", "cnt") == "cnt 0" && line("Ch 1", "sum") == "sum 00:00:00"));
                Assert.Equal("1on ---, act ---", line("NC", "act"));

                // The channel runs (held by the feed stop) for a second and more.
                Handler(form, "button_feed_stop_Click");
                Assert.True(Until(() => ((Button)Field(form, "button_feed_stop")).BackColor == System.Drawing.Color.DarkRed));
                Handler(form, "button_Start_Click");
                Assert.True(Until(() => line("Ch 1", "sum") != "sum 00:00:00"));
                Assert.Equal("cnt 1", line("Ch 1", "cnt"));
                // The drives of the four axes are on with the kernel (the tree lists no virtual drive).
                OutNcHoursData data;
                Assert.Equal(ErrorCodes.NoError, Client(form).NcFunctions.GetNcHours(out data));
                Assert.True(data.dr_hours[3].sum_work_time >= 1 && data.dr_hours[4].sum_work_time == 0);

                Handler(form, "button_resetNC_Click");
                Assert.True(Until(() => Client(form) == null && !(bool)Field(form, "isClientConnected")));
                Handler(form, "button_Connect_Click");
                Assert.True(Until(() => Client(form) != null && line("NC", "cnt") == "cnt 1" && line("Ch 1", "cur") == "cur 00:00:00"));
                Assert.NotEqual("sum 00:00:00", line("Ch 1", "sum"));
                Assert.DoesNotContain("---", line("NC", "act"));
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Тесты → the message test: five set-and-clear warnings of number 1234 come to the
        /// messages grid (Информация → Клиенты), and the test ends at 100 %.
        /// </summary>
        [Fact]
        public void MessageTestSendsItsWarningsToTheMessagesGrid()
        {
            Form1 form = Connected();
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_test");
                object test = Field(form, "messageTestControl1");
                ((ComboBox)Field(test, "comboBox_msg_type")).SelectedItem = EwiTypes.Warning.ToString();
                ((TextBox)Field(test, "textBox_number")).Text = "1234";
                ((TextBox)Field(test, "textBox_count")).Text = "5";
                ((TextBox)Field(test, "textBox_timeout_ms")).Text = "20";
                Handler(test, "button_test_start_Click");
                TextBox output = (TextBox)Field(test, "textBox_output");
                Assert.True(Until(() => output.Text.Contains("End, 100")), output.Text);
                DataGridView grid = (DataGridView)Field(Field(form, "actEwiControl1"), "dataGridView2");
                Assert.True(Until(() => grid.Rows.Count == 5));
                Assert.All(grid.Rows.Cast<DataGridViewRow>(), r => Assert.Equal("W 1234", r.Cells["ColumnPulseType"].Value + " " + r.Cells["ColumnPulseNumber"].Value));
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Тесты → the cycle-time test on the rising edge of X at 10: a program that takes X over
        /// 10 twice, 2 s apart; the first cycle is found with a microsecond time (the kernel's work
        /// time) that agrees with its NC-clock time. A third rise that stops inside the hysteresis
        /// band (9.8) on its way up is one more cycle, not two.
        /// </summary>
        [Fact]
        public void CycleTimeTestTimesTheCycleInMicroseconds()
        {
            // A block every quarter second: X at 0 for 2 s, at 20 for 1 s, at 0 for 1 s, at 20 for
            // 1 s, at 0 for 1 s, at 9.8 for 1 s, at 20.
            string[] lines = Enumerable.Repeat("G0 X0", 8).Concat(Enumerable.Repeat("G0 X20", 4)).Concat(Enumerable.Repeat("G0 X0", 4))
                .Concat(Enumerable.Repeat("G0 X20", 4)).Concat(Enumerable.Repeat("G0 X0", 4)).Concat(Enumerable.Repeat("G0 X9.8", 4))
                .Concat(Enumerable.Repeat("G0 X20", 4)).Concat(new[] { "M30" }).ToArray();
            File.WriteAllText(Path.Combine(kernel.NcRoot, "CycleTime.mpf"), string.Join("\r\n", lines));
            Form1 form = Connected();
            try
            {
                AbstractServer client = Client(form);
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_test");
                object test = Field(form, "cycleTimeTestControl1");
                ((ComboBox)Field(test, "comboBox_Trigger_Kind")).SelectedIndex = 2;
                ((TextBox)Field(test, "textBox_AxLevel")).Text = "10";
                Handler(form, "button_mode_Auto_Click");
                Assert.True(Until(() => client.ChanList.GetAt(0).Mode == ChannelModes.Auto));
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.ProgramSelect(1, PcNcConstants.RootDirName_C + "/CycleTime.mpf"));
                Handler(test, "button_Start_Click");
                Handler(form, "button_Start_Click");
                TextBox output = (TextBox)Field(test, "textBox_Output");
                Assert.True(Until(() => output.Text.Contains("1 цикл"), 15000), output.Text);
                ulong mks = (ulong)Field(test, "_cycle_mks");
                Assert.True(mks > 0, output.Text);
                Assert.InRange(mks / 1e6 - ((TimeSpan)Field(test, "_cycle_time")).TotalSeconds, -1.1, 1.1);
                Assert.True(Until(() => client.ChanList.GetAt(0).State != ChannelStates.Run, 15000));
                Until(() => false, 1500);
                Assert.Equal(1UL, (ulong)Field(test, "_ev_counter"));
            }
            finally
            {
                Handler(form, "button_chan_reset_Click");
                form.Close();
            }
        }

        /// <summary>
        /// Ручное → the min/max cycle moves the channel's first axis on from where the axis is
        /// (X set to 5 mm, a range 5..6 of step 1), and «Тек.» shows where it left the axis.
        /// </summary>
        [Fact]
        public void MinMaxCycleMovesTheAxisFromWhereItIs()
        {
            Form1 form = Connected();
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_add_motion");
                AbstractAxis x = Client(form).ChanList.GetAt(0).AxesList.GetAt(0);
                Assert.Equal(ErrorCodes.NoError, Client(form).NcFunctions.NcJogAbsPos(NcAxAssignment.PhisAx, 1, 0, 5000));
                object cycle = Field(form, "labMinMaxCycleControl1");
                ((TextBox)Field(cycle, "textBox_min")).Text = "5";
                ((TextBox)Field(cycle, "textBox_max")).Text = "6";
                object start = Field(cycle, "lbcc");
                TextBox cur = (TextBox)Field(cycle, "textBox_cur");
                Handler(start, "button_start_stop_Click");
                // The cycle keeps the axis in its range, and «Тек.» shows it there.
                Assert.True(Until(() => cur.Text != "" && double.Parse(cur.Text) >= 5), cur.Text);
                Assert.InRange(x.Position, 5, 6);
                Handler(start, "button_start_stop_Click");
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Ручное → a handwheel step jogs the channel axis that the handwheel is set to, the last
        /// one (Z, number 3) too.
        /// </summary>
        [Fact]
        public void HandwheelStepJogsItsAxis()
        {
            Form1 form = Connected();
            AbstractChannel chan = Client(form).ChanList.GetAt(0);
            uint was = chan.ChannelHandwheels[0].ChanAxNumber;
            try
            {
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_add_motion");
                chan.ChannelHandwheels[0].SetChanAxNumber(3);
                Assert.True(Until(() => chan.ChannelHandwheels[0].ChanAxNumber == 3));
                AbstractAxis z = chan.AxesList.GetAt(2);
                double before = z.Position;
                object refc = Field(form, "chanRefControl1");
                object lhc = ((LabHandwheelsControl)Field(refc, "labHandwheelsControl1")).ControlsArr[0];
                refc.GetType().GetMethod("lhc_HandwheelMove", Any).Invoke(refc, new object[] { lhc, new LabHandwheelControl.MoveEventArgs(1) });
                Assert.True(Until(() => z.Position != before), z.Position.ToString());
            }
            finally
            {
                chan.ChannelHandwheels[0].SetChanAxNumber(was);
                form.Close();
            }
        }

        /// <summary>
        /// Ручное → the debug program view shows the running program at its current block (the
        /// run held there by the feed stop) for each of «Прп/Трн/Буф/Вых»; so does the channel tab's
        /// view.
        /// </summary>
        [Fact]
        public void DebugProgramViewShowsTheRunsCurrentBlock()
        {
            string[] lines = Enumerable.Range(1, 40).Select(i => "N" + i + " G1 X" + i).Concat(new[] { "M30" }).ToArray();
            File.WriteAllText(Path.Combine(kernel.NcRoot, "DebugView.mpf"), string.Join("\r\n", lines));
            Form1 form = Connected();
            try
            {
                AbstractServer client = Client(form);
                ((TabControl)Field(form, "tabControl1")).SelectedTab = (TabPage)Field(form, "tabPage_add_motion");
                Handler(form, "button_mode_Auto_Click");
                Assert.True(Until(() => client.ChanList.GetAt(0).Mode == ChannelModes.Auto));
                Assert.Equal(ErrorCodes.NoError, client.NcFunctions.ProgramSelect(1, PcNcConstants.RootDirName_C + "/DebugView.mpf"));
                Handler(form, "button_Start_Click");
                string name;
                int pos = 0, level, subprog;
                Assert.True(Until(() => client.NcFunctions.GetFilePosition(1, out name, out pos, out level, out subprog) == ErrorCodes.NoError && pos > 30));
                Handler(form, "button_feed_stop_Click");
                Assert.True(Until(() => ((Button)Field(form, "button_feed_stop")).BackColor == System.Drawing.Color.DarkRed));
                client.NcFunctions.GetFilePosition(1, out name, out pos, out level, out subprog);
                int line = File.ReadAllText(Path.Combine(kernel.NcRoot, "DebugView.mpf")).Substring(0, pos).Count(c => c == '\n');

                object view = Field(form, "labProgramControlDebugEx1");
                DataGridView grid = (DataGridView)Field(view, "dataGridView1");
                foreach (string choice in new[] { "radioButton_prepro", "radioButton_trans", "radioButton_buffer", "radioButton_output" })
                {
                    ((RadioButton)Field(view, choice)).Checked = true;
                    Assert.True(Until(() => (int)Field(view, "_curLineIndex") == line && grid.Rows.Count == lines.Length), choice);
                    Assert.Equal(lines[line], grid[((DataGridViewColumn)Field(view, "Column_line")).Index, line].Value);
                }

                // The channel tab's program view, hidden and so left alone by the cycles, shows the
                // file that it has not shown yet at the same block after one NC pass and one GUI pass.
                INcControl chanView = (INcControl)Field(form, "chanProgramControl1");
                chanView.NcDataUpdate();
                chanView.GuiUpdate();
                Assert.Equal(line, (int)Field(chanView, "_curLineIndex"));
            }
            finally
            {
                Handler(form, "button_chan_reset_Click");
                if (((Button)Field(form, "button_feed_stop")).BackColor == System.Drawing.Color.DarkRed)
                    Handler(form, "button_feed_stop_Click");
                form.Close();
            }
        }

        [Fact]
        public void KernelResetRestartsTheKernelInItsStartState()
        {
            Form1 form = Connected();
            try
            {
                Handler(form, "button_mode_Auto_Click");
                Assert.True(Until(() => Client(form).ChanList.GetAt(0).Mode == ChannelModes.Auto));
                Handler(form, "button_resetNC_Click");
                // The dropped connection ends the form's client.
                Assert.True(Until(() => Client(form) == null && !(bool)Field(form, "isClientConnected")));

                Handler(form, "button_Connect_Click");
                Assert.True(Until(() => Client(form) != null && Client(form).ConnectState == ConnectStates.Connected));
                Assert.Equal(ChannelModes.Jog, Client(form).ChanList.GetAt(0).Mode);
            }
            finally
            {
                form.Close();
            }
        }

        /// <summary>
        /// Параметры приводов → «Edit»: the text confirmed with OK becomes the loaded lines.
        /// </summary>
        [Fact]
        public void DriveParamEditTakesTheEditedText()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "a\r\nb");
            Form1 form = Connected();
            try
            {
                DriveParamEditor editor = (DriveParamEditor)Field(form, "driveParamEditor1");
                editor.LoadFile(file);
                Assert.True(Until(() => editor.FileData.Lines.Count == 2));
                Modal(() => editor.ExecuteAction(DriveParamEditor.ButtonsAssignment.Edit), f =>
                {
                    ((EditFileForm)f).EditText = "a\r\nc";
                    ((Button)Field(f, "_buttonOk")).PerformClick();
                });
                Assert.Equal("a" + Environment.NewLine + "c", editor.FileData.Content);

                // «To Model» on a VELRETOR file tells the editor's subscribers of its success.
                File.WriteAllText(file, "<DriveParams>\r\n</DriveParams>");
                editor.LoadFile(file);
                Assert.True(Until(() => editor.FileData.Content.StartsWith("<Drive")));
                ErrorCodes? converted = null;
                editor.ConvertFinished += (s, a) => converted = a.error;
                editor.ExecuteAction(DriveParamEditor.ButtonsAssignment.ConvertToModel);
                Assert.True(Until(() => converted == ErrorCodes.NoError));
            }
            finally
            {
                form.Close();
                File.Delete(file);
            }
        }
    }
}
