using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using PelvoDex;
using Xunit;

namespace Tests
{
    public class PelvoDexTests
    {
        /// <summary>
        /// The terminal's start in an application domain of its own: PCNCMainForm sets up the process's
        /// screen manager and connection once, as the program does, and the other tests keep theirs.
        /// </summary>
        class Start : MarshalByRefObject
        {
            public string Caption, Text, Clipboard, FingerPrint;
            public int FButtons;
            public bool SameSettings, Disposed;
            public string[] OpenBefore, OpenAfter;

            static string[] Open()
            {
                // mono keeps a form closed in Load in OpenForms, disposed.
                return Application.OpenForms.Cast<Form>().Where(f => !f.IsDisposed).Select(f => f.GetType().Name).ToArray();
            }

            public void Run()
            {
                // The refusal is a MessageBox in the form's Load: under mono a modal form of its own, whose
                // loop runs this timer; the tick reads the box and closes it, as the operator's OK would.
                var timer = new Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        Caption = box.Text;
                        Text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                        box.Close();
                    }
                };

                var form = new PCNCMainForm();
                FButtons = form.FPanel.Buttons.Length;
                SameSettings = form.SettingsContainer == Singleton<ScreenManager>.Instance.SettingsContainer;

                OpenBefore = Open();
                timer.Start();
                form.Show();
                timer.Dispose();
                OpenAfter = Open();

                Disposed = form.IsDisposed;
                Clipboard = System.Windows.Forms.Clipboard.GetText();
                FingerPrint = LicenseUtilites.getSystemFingerPrint();
            }
        }

        [Fact]
        public void StartStopsAtTheLicenceCheckShowingTheFingerprint()
        {
            AppDomain domain = AppDomain.CreateDomain("PelvoDex", null, AppDomain.CurrentDomain.SetupInformation);
            var start = (Start)domain.CreateInstanceAndUnwrap(typeof(Start).Assembly.FullName, typeof(Start).FullName);
            start.Run();
            // The other domain no longer runs a message loop to answer for the clipboard that it
            // owns (each query would then wait seconds a format): this one takes it back.
            System.Windows.Forms.Clipboard.SetText(start.Clipboard);

            Assert.Equal(8, start.FButtons);
            Assert.True(start.SameSettings);
            Assert.Equal("Ошибка", start.Caption);
            Assert.EndsWith("\n\n" + start.FingerPrint, start.Text);
            Assert.Equal(start.FingerPrint, start.Clipboard);
            Assert.True(start.Disposed);
            // Nothing of the start past the check: no virtual panel, no window left open.
            Assert.Equal(start.OpenBefore, start.OpenAfter);
        }

        [Fact]
        public void LicenceIdsNotSignedForThisSystemAreRefused()
        {
            var bytes = new byte[256];
            new Random(1).NextBytes(bytes);
            Assert.False(LicenseUtilites.isLicenseOk(null));
            Assert.False(LicenseUtilites.isLicenseOk("not a licence"));
            Assert.False(LicenseUtilites.isLicenseOk(Convert.ToBase64String(bytes)));
            Assert.False(LicenseUtilites.isLicenseOk(LicenseUtilites.getSystemFingerPrint()));
        }
    }
}
