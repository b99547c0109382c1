using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class FontToGcodeTests
    {
        static readonly Type FormType = Assembly.Load("FontToGcode").GetType("FontToGcode.FontToGcodeForm");

        static object Field(Form form, string name)
        {
            return FormType.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        static void Handler(Form form, string name, object sender)
        {
            FormType.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new[] { sender, EventArgs.Empty });
        }

        /// <summary>
        /// Types the text and gives each word in turn its font as a user does: the family from the
        /// font box, then the size from the size box, then bold through its label where asked. The
        /// text box repaints after every pick.
        /// </summary>
        static string Generate(Form form, string text, params (string family, string size, bool bold)[] wordFonts)
        {
            var box = (RichTextBox)Field(form, "textBox_StrLine");
            var families = (ComboBox)Field(form, "comboBoxFont");
            var sizes = (ComboBox)Field(form, "comboBoxFontSize");
            box.Text = text;
            int start = 0;
            foreach (var font in wordFonts)
            {
                int end = text.IndexOf(' ', start);
                if (end < 0) end = text.Length;
                box.Select(start, end - start);
                Handler(form, "textBox_StrLine_Click", box);
                families.SelectedIndex = families.Items.IndexOf(font.family);
                box.Refresh();
                sizes.SelectedIndex = sizes.Items.IndexOf(font.size);
                box.Refresh();
                if (font.bold)
                    Handler(form, "labelFont_Click", Field(form, "labelBold"));
                box.Refresh();
                start = end + 1;
            }
            FormType.GetMethod("toolStripButton_DrawGCode_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { null, EventArgs.Empty });
            return ((RichTextBox)Field(form, "richTextBox_Gcode")).Text;
        }

        [Fact]
        public void TwoWordsInTwoFontsFollowTheGlyphOutlines()
        {
            using (var form = (Form)Activator.CreateInstance(FormType, true))
            {
                form.Show();
                string gcode = Generate(form, "Ab cd", ("DejaVu Sans", "16", false), ("DejaVu Serif", "20", true));
                var box = (RichTextBox)Field(form, "textBox_StrLine");
                box.Select(3, 2);
                Assert.Equal(("DejaVu Serif", 20f, FontStyle.Bold), (box.SelectionFont.Name, box.SelectionFont.Size, box.SelectionFont.Style));
                // a click released over both words, which have no one font
                box.Select(0, 5);
                Handler(form, "textBox_StrLine_Click", box);
                // The form empties its outline after writing the program: rebuild it for the check.
                FormType.GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                var path = (GraphicsPath)Field(form, "Path");
                Assert.True(path.PointCount > 20);

                var lines = gcode.Split('\n');
                int figures = path.PathTypes.Count(t => (t & 0x7) == 0);
                Assert.Equal(figures, lines.Count(l => l.StartsWith("G01 Z")));
                Assert.Equal(figures + 1, lines.Count(l => l.StartsWith("G00 Z")));
                Assert.Equal("M30", lines.Last(l => l.Trim().Length > 0).Trim());

                foreach (var p in path.PathPoints)
                {
                    string xy = "X" + ((double)p.X).ToString(CultureInfo.InvariantCulture) + " Y" + (0.0 - p.Y).ToString(CultureInfo.InvariantCulture);
                    Assert.True(lines.Any(l => l.Trim().EndsWith(xy)), xy);
                }
                // a click into the first word, while the boxes show the bold second one's font
                box.Select(0, 2);
                Handler(form, "textBox_StrLine_Click", box);
                Assert.Equal(FontStyle.Regular, box.SelectionFont.Style);
                // the size box typed empty, or 0 (typing drops the picked item), and Enter pressed:
                // the word keeps its size
                var sizes = (ComboBox)Field(form, "comboBoxFontSize");
                foreach (string size in new[] { "", "0" })
                {
                    sizes.SelectedIndex = -1;
                    sizes.Text = size;
                    FormType.GetMethod("comboBoxFontSize_KeyUp", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(form, new object[] { sizes, new KeyEventArgs(Keys.Return) });
                    Assert.Equal(16f, box.SelectionFont.Size);
                }
                // a family typed in the font box, not picked, and Enter pressed in the size box
                var families = (ComboBox)Field(form, "comboBoxFont");
                families.SelectedIndex = -1;
                families.Text = "DejaVu Serif";
                FormType.GetMethod("comboBoxFontSize_KeyUp", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { sizes, new KeyEventArgs(Keys.Return) });
                Assert.Equal("DejaVu Serif", box.SelectionFont.Name);
            }
        }

        [Fact]
        public void EmptyTextGivesNoMoves()
        {
            using (var form = (Form)Activator.CreateInstance(FormType, true))
            {
                string gcode = Generate(form, "");
                Assert.DoesNotContain("G00", gcode);
                Assert.DoesNotContain("G01", gcode);
            }
        }
    }
}
