using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvvaVo;
using FBComponents;
using PcNcCommClient;
using SoftPlcClient;
using SoftPlcVisualization;
using SoftPlcVisualizationTurningMachine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in this collection share one KernelFixture, and xUnit runs the tests of one collection
    /// one after another, so they never use the kernel at the same time.
    /// </summary>
    [Collection("Kernel")]
    public class SoftPlcClientTests
    {
        readonly KernelFixture kernel;

        public SoftPlcClientTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// The connection dialog as the programs create it; the test clicks its connect button and
        /// reads what it shows. KernelVersion, when set, stands for another soft-PLC version in
        /// the kernel's answer to the form's own version request.
        /// </summary>
        class ClientForm : SoftPlcClientForm
        {
            public uint? KernelVersion;
            public bool ConnectedRaised;

            public readonly TextBox Log;
            public readonly Label State;
            public readonly Button ConnectButton;

            public ClientForm(string ip) : base(ip)
            {
                Connected += (s, e) => ConnectedRaised = true;
                Log = Get<TextBox>("textBoxInformation");
                State = Get<Label>("labelStateConnect");
                ConnectButton = Get<Button>("btnConnect");
            }

            public void ClickConnect() { btnConnectClick(this, EventArgs.Empty); }
            public void ClickSave() { SaveDefaultIpAdress(); }
            public uint KernelSoftPlcVersion { get { return versionSoftPlcKernel; } }
            public string SettingsFile { get { return pathDefaultIpAdress; } }
            public string Address { get { return GetIpAdress(); } }
            public T Get<T>(string name) where T : Control { return (T)Controls.Find(name, true)[0]; }

            /// <summary>
            /// The real exchange always runs first and its error code is passed on unchanged. Only
            /// the data of a GetVersion answer is replaced, and only when KernelVersion is set.
            /// </summary>
            protected override ErrorCodes SendCommandSoftPLC(int softPlcCommand, out byte[] data)
            {
                ErrorCodes err = base.SendCommandSoftPLC(softPlcCommand, out data);
                if (KernelVersion.HasValue && softPlcCommand == (int)SoftPlcOpCodes.GetVersion)
                    data = BitConverter.GetBytes(KernelVersion.Value);
                return err;
            }
        }

        /// <summary>
        /// Runs action with a timer that closes every modal dialog it opens (a message box at
        /// once, any other modal form after a minute) and gives the closed dialogs' captions.
        /// </summary>
        static List<string> ClosingDialogs(Action action)
        {
            List<string> closed = new List<string>();
            Stopwatch sw = Stopwatch.StartNew();
            // The Tick handler runs on this thread's message loop, so it only fires while action
            // pumps messages, for example inside a modal dialog's loop or DoEvents.
            using (Timer t = new Timer { Interval = 200 })
            {
                t.Tick += (s, e) =>
                {
                    // The list is copied first because closing a form removes it from OpenForms
                    // during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        if (f.Modal && (!(f is SoftPlcClientForm) || sw.ElapsedMilliseconds > 60000))
                        {
                            closed.Add(f.Text);
                            f.Close();
                        }
                };
                t.Start();
                action();
            }
            return closed;
        }

        static void Disconnect(SoftPlcClientForm form)
        {
            // Disconnect clears form.Client, which the first test checks after the finally block.
            form.Disconnect();
            form.Dispose();
        }

        [Fact]
        public void ConnectButtonConnectsToKernelWithSoftPlc18()
        {
            ClientForm form = new ClientForm("127.0.0.1");
            try
            {
                Assert.Empty(ClosingDialogs(form.ClickConnect));
                Assert.True(form.ConnectedRaised);
                // 0x00010008 holds 1 in the upper 16 bits and 8 in the lower ones, which the log
                // shows as "Версия: 1.8".
                Assert.Equal(0x00010008u, SoftPlcClientCommon.SOFT_PLC_EDITOR_VERSION);
                Assert.Equal(SoftPlcClientCommon.SOFT_PLC_EDITOR_VERSION, form.KernelSoftPlcVersion);
                Assert.Equal(ConnectStates.Connected, form.Client.ConnectState);
                Assert.Contains("Версия: 1.8", form.Log.Text);
                Assert.StartsWith("Клиент подключен", form.State.Text);
            }
            finally
            {
                Disconnect(form);
            }
            Assert.Null(form.Client);
        }

        [Fact]
        public void OtherSoftPlcVersionDisconnects()
        {
            // (1 << 16) | 7 = 0x00010007 reads as 1.7, so it differs from the editor's 1.8 only in
            // the lower half.
            ClientForm form = new ClientForm("127.0.0.1") { KernelVersion = (1u << 16) | 7 };
            try
            {
                // A version mismatch opens exactly one dialog, and the timer closes it.
                Assert.Equal(new[] { "Ошибка версионности" }, ClosingDialogs(form.ClickConnect));
                Assert.False(form.ConnectedRaised);
                Assert.Equal((1u << 16) | 7, form.KernelSoftPlcVersion);
                Assert.Null(form.Client);
                Assert.Contains("Версии SoftPLC редактора в ядре и терминале различные!", form.Log.Text);
                Assert.Equal("Соединиться с ядром", form.ConnectButton.Text);
            }
            finally
            {
                Disconnect(form);
            }
        }

        [Fact]
        public void WrongAddressFailsWithFormsMessageAndRightOneConnectsAfter()
        {
            // An octet out of range, as the address boxes let one type it.
            ClientForm form = new ClientForm("999.0.0.1");
            try
            {
                // A bad address opens no dialog; the failure only shows in the log and the state
                // label.
                Assert.Empty(ClosingDialogs(form.ClickConnect));
                Assert.False(form.ConnectedRaised);
                Assert.Contains("Ошибка при инициализации терминального клиента или ошибка соединения", form.Log.Text);
                Assert.True(form.ConnectButton.Enabled);
                Assert.Equal("Клиент создан, не подключен", form.State.Text);

                // Only the first box held 999. With 127 in it, a second click on the same form
                // connects.
                form.Get<TextBox>("textBoxAdress1").Text = "127";
                Assert.Empty(ClosingDialogs(form.ClickConnect));
                Assert.True(form.ConnectedRaised);
            }
            finally
            {
                Disconnect(form);
            }
        }

        /// <summary>
        /// Runs action on the form's settings file (under the program's folder), put back as it
        /// was afterwards.
        /// </summary>
        static void WithSettingsFile(Action<string> action)
        {
            // The form reads and writes this exact path, as the settings test asserts.
            string file = Application.StartupPath + @"\Settings\SoftPlcIpAdress.txt";
            // null means there was no file, so the file is deleted afterwards. An existing empty
            // file reads as "" and is written back.
            string kept = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                action(file);
            }
            finally
            {
                if (kept == null)
                    File.Delete(file);
                else
                    File.WriteAllText(file, kept);
            }
        }

        [Fact]
        public void SettingsFileKeepsDefaultAddressAndAutoConnect()
        {
            WithSettingsFile(file =>
            {
                File.Delete(file);
                // Without the file: the default address, written back; auto-connect off.
                ClientForm first = new ClientForm("");
                Assert.Equal(file, first.SettingsFile);
                // The address line ends in a line break and is followed by an empty flag line.
                Assert.Equal("127.0.0.1\r\n", File.ReadAllText(file));
                Assert.False(first.Get<CheckBox>("checkBoxAutoConnect").Checked);

                first.Get<CheckBox>("checkBoxAutoConnect").Checked = true;
                // Changing the check box rewrites the file at once and stores the flag as "True".
                Assert.Equal("127.0.0.1\r\nTrue", File.ReadAllText(file));
                // Saving the address keeps the flag.
                first.ClickSave();
                Assert.Equal("127.0.0.1\r\nTrue", File.ReadAllText(file));
                // The first form is disposed before a new one reads the file back.
                first.Dispose();

                ClientForm next = new ClientForm("");
                Assert.Equal("127.0.0.1", next.Address);
                Assert.True(next.Get<CheckBox>("checkBoxAutoConnect").Checked);
                next.Dispose();
            });
        }

        [Fact]
        public void ProgramWithSavedAutoConnectConnectsAndEnds()
        {
            WithSettingsFile(file =>
            {
                File.WriteAllText(file, "127.0.0.1\r\nTrue");
                // The dialog connects when shown and closes itself; Main then disconnects.
                MethodInfo main = typeof(SoftPlcClientForm).Assembly.EntryPoint;
                Assert.Empty(ClosingDialogs(() => main.Invoke(null, null)));
            });
        }

        [Fact]
        public void PlcObjectsReadAndWriteCommonPlcMemory()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                const uint address = 104401;
                // 0x81 sets bits 7 and 0, which the switcher below and the input's bit 3 rely on.
                Assert.Equal(ErrorCodes.NoError, client.SetCommonPlcMemData(address, 1, new byte[] { 0x81 }));

                // Clicking the input sets its bit in the kernel and keeps the byte's other bits.
                PlcDigitalInput input = new PlcDigitalInput { CommonPlcMemoryAdressByte = (int)address, CommonPlcMemoryBit = 3 };
                input.Initialize(client);
                CheckBox box = (CheckBox)input.Controls[0];
                box.Checked = true;
                byte[] data;
                Assert.Equal(ErrorCodes.NoError, client.GetCommonPlcMemData(address, 1, out data));
                // 0x81 | (1 << 3) = 0x89.
                Assert.Equal(0x89, data[0]);
                Assert.Equal("ON", box.Text);

                // Rewriting 0x81 clears bit 3 on the kernel side. UpdateData must read that back
                // and uncheck the box.
                client.SetCommonPlcMemData(address, 1, new byte[] { 0x81 });
                input.UpdateData();
                Assert.False(box.Checked);
                Assert.Equal("OFF", box.Text);

                // Bit 7 is set in 0x81, so the switcher starts on. 0x01 clears it.
                PlcSwitcher switcher = new PlcSwitcher { CommonPlcMemoryAdressByte = (int)address, CommonPlcMemoryBit = 7 };
                switcher.Initialize(client);
                switcher.UpdateData();
                Assert.Equal(switcher.BackColorSwitchOn, switcher.BackColor);
                client.SetCommonPlcMemData(address, 1, new byte[] { 0x01 });
                switcher.UpdateData();
                Assert.Equal(switcher.BackColorSwitchOff, switcher.BackColor);

                // These are the four bytes of the int 10000 in machine byte order, and Digital
                // reads them as an integer.
                client.SetCommonPlcMemData(address, 4, BitConverter.GetBytes(10000));
                PlcValue value = new PlcValue { CommonPlcMemoryAdressByte = (int)address, ValueType = TypeValue.Digital };
                value.Initialize(client);
                value.UpdateData();
                Assert.Equal("10000", value.TextValue);
                // These are eight bytes of a double at the same address. The value is compared
                // with the current culture's format, because ToString uses it.
                client.SetCommonPlcMemData(address, 8, BitConverter.GetBytes(2.5));
                value.ValueType = TypeValue.Analog;
                value.UpdateData();
                Assert.Equal(2.5.ToString(), value.TextValue);
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        /// <summary>
        /// Pumps messages so that form timers and dialogs run. It gives up after 30 s and reports
        /// the last state of the condition.
        /// </summary>
        static bool PumpUntil(Func<bool> condition)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition() && sw.ElapsedMilliseconds < 30000)
                Application.DoEvents();
            return condition();
        }

        [Fact]
        public void TurningMachineVisualizationConnectsAndShowsKernelMemory()
        {
            AbstractCommClient client = kernel.Connect();
            TurningMachineVisualization form = new TurningMachineVisualization();
            try
            {
                // plcSwitcher4 and plcSwitcher8 show bits 0 and 1 of byte 104401; both start in
                // their on colour.
                PlcSwitcher bit0 = (PlcSwitcher)form.Controls.Find("plcSwitcher4", true)[0];
                PlcSwitcher bit1 = (PlcSwitcher)form.Controls.Find("plcSwitcher8", true)[0];
                // The status label is a ToolStrip item, not a Control, so Controls.Find does not
                // reach it.
                ToolStripItem status = form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>())
                    .First(i => i.Name == "toolStripLabelConnectStatus");
                Assert.Equal("НЕ ПОДКЛЮЧЕН", status.Text);
                // 0x02 sets only bit 1, so after connecting bit0 shows off and bit1 shows on.
                client.SetCommonPlcMemData(104401, 1, new byte[] { 0x02 });
                // Shown opens the connection dialog, which connects by itself and closes; then
                // the window's timer refreshes the switchers.
                Assert.Empty(ClosingDialogs(() =>
                {
                    // The form is shown inside ClosingDialogs so that the dialog opened by Shown
                    // is watched.
                    form.Show();
                    Assert.True(PumpUntil(() => bit0.BackColor == bit0.BackColorSwitchOff));
                    Assert.Equal(bit1.BackColorSwitchOn, bit1.BackColor);
                    Assert.Equal("ПОДКЛЮЧЕН", status.Text);

                    // 0x01 swaps the two bits, and the window's timer has to pick up the change.
                    client.SetCommonPlcMemData(104401, 1, new byte[] { 0x01 });
                    Assert.True(PumpUntil(() => bit1.BackColor == bit1.BackColorSwitchOff));
                    Assert.Equal(bit0.BackColorSwitchOn, bit0.BackColor);
                }));
            }
            finally
            {
                // Closing the window ends its connection.
                form.Close();
                form.Dispose();
                KernelFixture.Disconnect(client);
            }
        }
    }
}
