using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using EvvaVo;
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

        static object Field(object o, string name)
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
        static bool Until(Func<bool> condition, int timeoutMs = 10000)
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
    }
}
