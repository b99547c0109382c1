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
        [Fact]
        public void StartStopsAtTheLicenceCheckShowingTheFingerprint()
        {
            // The refusal is a MessageBox in the form's Load: under mono a modal form of its own, whose loop
            // runs this timer; the tick reads the box and closes it, as the operator's OK would.
            string caption = null, text = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    caption = box.Text;
                    text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
                    box.Close();
                }
            };

            var form = new PCNCMainForm();
            Assert.Equal(8, form.FPanel.Buttons.Length);
            Assert.Same(form.SettingsContainer, Singleton<ScreenManager>.Instance.SettingsContainer);

            var open = Application.OpenForms.Cast<Form>().Where(f => !f.IsDisposed).ToList();
            timer.Start();
            form.Show();
            timer.Dispose();

            string fingerprint = LicenseUtilites.getSystemFingerPrint();
            Assert.Equal("Ошибка", caption);
            Assert.EndsWith("\n\n" + fingerprint, text);
            Assert.Equal(fingerprint, Clipboard.GetText());
            Assert.True(form.IsDisposed);
            // Nothing of the start past the check: no virtual panel, no window left open (mono keeps a form
            // closed in Load in OpenForms, disposed).
            Assert.Equal(open, Application.OpenForms.Cast<Form>().Where(f => !f.IsDisposed));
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
