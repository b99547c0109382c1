using System.Drawing;
using System.Windows.Forms;
using FBComponents;

namespace FBEditor
{
    /// <summary>
    /// Диалог изменения контактов блока: для пользовательского блока - их видимость, для
    /// стандартного - набор и порядок контактов
    /// </summary>
    public class ChangeBlockContactsForm : Form
    {
        /// <summary>
        /// Only the control created by the chosen constructor is set; the other stays null.
        /// </summary>
        public ChangeBlockContactsControl ChangeBlockContactsControl { get; private set; }
        public ChangeUserBlockContactsControl ChangeUserBlockContactsControl { get; private set; }

        public ChangeBlockContactsForm(BlockGraph blockGraph)
        {
            // The cast throws for any graph that is not a UserBlockGraphSimple.
            ChangeUserBlockContactsControl = new ChangeUserBlockContactsControl((UserBlockGraphSimple)blockGraph);
            init(ChangeUserBlockContactsControl, "Видимость контактов " + blockGraph.Model.SystemName);
        }

        public ChangeBlockContactsForm(BlockGraph blockGraph, IOType contactType)
        {
            ChangeBlockContactsControl = new ChangeBlockContactsControl(blockGraph, contactType);
            init(ChangeBlockContactsControl, "Контакты " + blockGraph.Model.SystemName);
        }

        void init(Control control, string text)
        {
            Text = text;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 300);
            control.Dock = DockStyle.Fill;
            Panel panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(6, 6), Width = 75 };
            Button buttonCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(87, 6), Width = 75 };
            panelButtons.Controls.AddRange(new Control[] { buttonOk, buttonCancel });
            // The control is added before the bottom panel. Docking starts from the last added
            // control, so the panel takes its strip first and the fill control gets the rest.
            Controls.Add(control);
            Controls.Add(panelButtons);
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }
    }
}
