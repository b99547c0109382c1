using System.Drawing;
using System.Windows.Forms;

namespace FBEditor
{
    /// <summary>
    /// Окно "О программе"
    /// </summary>
    public class AboutFBEditorForm : Form
    {
        public AboutFBEditorForm()
        {
            Text = "О программе";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 110);
            Label label = new Label
            {
                Text = EditorCommon.NameOfFbViewer + "\r\nРедактор программ ПЛК на функциональных блоках",
                Location = new Point(12, 12),
                Size = new Size(296, 50),
            };
            // DialogResult alone closes the dialog on click. The button's right edge, 233 + 75 =
            // 308, lines up with the label's right edge, 12 + 296.
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(233, 75), Width = 75 };
            Controls.AddRange(new Control[] { label, buttonOk });
            // Enter presses OK.
            AcceptButton = buttonOk;
        }
    }
}
