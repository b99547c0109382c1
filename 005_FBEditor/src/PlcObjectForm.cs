using System.Drawing;
using System.Windows.Forms;
using FBComponents;
using FBViewer;

namespace FBEditor
{
    /// <summary>
    /// Свойства объекта схемы: сведения об объекте и его параметры для правки. BlockChange - были
    /// изменены параметры (объект при этом перерисован).
    /// </summary>
    public class PlcObjectForm : Form
    {
        private PropertyGrid propertyGrid;
        private TextBox textBoxInfo;

        /// <summary>
        /// Set by any committed grid edit. The dialog result is OK either way, so check this flag
        /// instead.
        /// </summary>
        public bool BlockChange { get; private set; }

        public PlcObjectForm()
        {
            Text = "Свойства объекта";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 520);
            textBoxInfo = new TextBox { Dock = DockStyle.Top, Height = 140, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            propertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
            Button buttonClose = new Button { Text = "Закрыть", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(propertyGrid);
            Controls.Add(textBoxInfo);
            Controls.Add(buttonClose);
            // Esc performs the Close button, so closing by keyboard also returns OK.
            CancelButton = buttonClose;
        }

        public void Init(IPLC_Editor plcEditor, SoftPLCObjectGraph plcObjectGraph, FBComponentManager componentsManager)
        {
            Text = "Свойства объекта " + plcObjectGraph.ModelPlcObject.ID.ToString();
            textBoxInfo.Text = plcObjectGraph.ModelPlcObject.GetFullInfo();
            propertyGrid.SelectedObject = plcObjectGraph.ModelPlcObject;
            // Read only while the editor is locked or the document is a library opened for
            // viewing.
            propertyGrid.Enabled = !plcEditor.IsLocked() && plcEditor.TypeDocument != TypeFBDocument.FBL_Library_View;
            // Each call adds a further handler bound to the object passed in that call.
            propertyGrid.PropertyValueChanged += (s, e) =>
            {
                BlockChange = true;
                textBoxInfo.Text = plcObjectGraph.ModelPlcObject.GetFullInfo();
                // Redraws at once, so the schema shows each change before the form closes.
                plcEditor.GraphModelHandler.DrawPlcObject(plcObjectGraph, true);
            };
        }
    }
}
