using System;
using System.Drawing;
using System.Windows.Forms;

namespace FBEditor
{
    /// <summary>
    /// Настройки редактора, вида схемы, блоков и (при подключённом ядре) ПЛК ядра. Значения
    /// меняются сразу в объекте настроек; OK извещает ChangeSettings, чтобы редактор их применил.
    /// </summary>
    public class FBEditorSettingsForm : Form
    {
        /// <summary>
        /// Raised only by OK or Enter. Cancel raises nothing, but the grid edits already sit in the
        /// settings objects.
        /// </summary>
        public event EventHandler ChangeSettings;

        public FBEditorSettingsForm(FBEditorSettings settings)
        {
            Text = "Настройки";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 480);

            TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
            addPage(tabControl, "Редактор", settings);
            addPage(tabControl, "Вид схемы", settings.ViewerSettings);
            addPage(tabControl, "Блоки", settings.ComponentsSettings);
            // The kernel tab is decided once, at construction. Changing ShowKernelSettings later
            // neither adds nor removes it.
            if (settings.KernelPlcSettings.ShowKernelSettings)
                addPage(tabControl, "ПЛК ядра", settings.KernelPlcSettings);

            Panel panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(290, 6), Width = 75 };
            Button buttonCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(375, 6), Width = 75 };
            // Runs before the OK DialogResult closes the form, so handlers see the form still
            // open.
            buttonOk.Click += (s, e) =>
            {
                if (ChangeSettings != null)
                    ChangeSettings(this, EventArgs.Empty);
            };
            panelButtons.Controls.AddRange(new Control[] { buttonOk, buttonCancel });
            // The fill control is added first so it docks last and takes only the space left above
            // the button panel.
            Controls.Add(tabControl);
            Controls.Add(panelButtons);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        static void addPage(TabControl tabControl, string text, object settings)
        {
            TabPage page = new TabPage(text);
            // The grid edits the object's public properties in place.
            page.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = settings });
            tabControl.TabPages.Add(page);
        }
    }
}
