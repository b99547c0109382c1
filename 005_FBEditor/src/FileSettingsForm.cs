using System;
using System.Drawing;
using System.Windows.Forms;
using FBViewer;

namespace FBEditor
{
    /// <summary>
    /// Настройки документа: путь к файлу и тип документа (выбранный тип возвращает TypeDocument)
    /// </summary>
    public class FileSettingsForm : Form
    {
        private TextBox textBoxPath;
        private ComboBox comboBoxType;

        public FileSettingsForm()
        {
            Text = "Настройки документа";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(440, 110);
            Label labelPath = new Label { Text = "Файл:", Location = new Point(12, 15), AutoSize = true };
            textBoxPath = new TextBox { Location = new Point(110, 12), Width = 318, ReadOnly = true };
            Label labelType = new Label { Text = "Тип документа:", Location = new Point(12, 45), AutoSize = true };
            // DropDownList allows only the four listed types, with no free text.
            comboBoxType = new ComboBox { Location = new Point(110, 42), Width = 318, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBoxType.Items.AddRange(new object[] { TypeFBDocument.FBV_Project, TypeFBDocument.FBL_Library_Edit, TypeFBDocument.FBL_Library_View, TypeFBDocument.UnknownProject });
            Button buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(272, 76), Width = 75 };
            Button buttonCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(353, 76), Width = 75 };
            Controls.AddRange(new Control[] { labelPath, textBoxPath, labelType, comboBoxType, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        public TypeFBDocument TypeDocument
        {
            // Needs a selected item. With nothing selected, or after Init with a type not in the
            // list, unboxing null throws.
            get { return (TypeFBDocument)comboBoxType.SelectedItem; }
        }

        /// <summary>
        /// Call before showing the form. The path is shown only and is never returned.
        /// </summary>
        public void Init(IPLC_Editor plcEditor)
        {
            textBoxPath.Text = plcEditor.GetFullFileName();
            // The boxed enum items match by value, so the editor's current type is preselected.
            comboBoxType.SelectedItem = plcEditor.TypeDocument;
        }
    }
}
