using System;
using System.Drawing;
using System.Windows.Forms;
using FBViewer;

namespace FBEditor
{
    /// <summary>
    /// Мастер нового документа: создать проект или библиотеку (OK), открыть проект (Yes),
    /// импортировать из XML (Retry), отмена (Cancel)
    /// </summary>
    public class MasterCreateProjectForm : Form
    {
        private RadioButton radioProject;
        private RadioButton radioLibrary;
        private TextBox textBoxFileName;

        public MasterCreateProjectForm()
        {
            Text = "Новый документ";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(440, 150);

            radioProject = new RadioButton { Text = "Проект управляющей программы", Location = new Point(12, 12), Width = 300, Checked = true };
            radioLibrary = new RadioButton { Text = "Пользовательская библиотека", Location = new Point(12, 36), Width = 300 };
            Label labelFile = new Label { Text = "Файл:", Location = new Point(12, 68), AutoSize = true };
            // The default text is a name, not a path. GetFullFileName returns it unchanged when no
            // file is chosen.
            textBoxFileName = new TextBox { Text = "Новый документ", Location = new Point(60, 65), Width = 330 };
            Button buttonBrowse = new Button { Text = "...", Location = new Point(396, 64), Width = 32 };
            buttonBrowse.Click += buttonBrowse_Click;

            Button buttonCreate = new Button { Text = "Создать", DialogResult = DialogResult.OK, Location = new Point(12, 110), Width = 80 };
            // Yes and Retry also close the form. The caller tells open and import apart from
            // create by DialogResult.
            Button buttonOpen = new Button { Text = "Открыть проект", DialogResult = DialogResult.Yes, Location = new Point(98, 110), Width = 110 };
            Button buttonImport = new Button { Text = "Импорт из XML", DialogResult = DialogResult.Retry, Location = new Point(214, 110), Width = 110 };
            Button buttonCancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(348, 110), Width = 80 };
            Controls.AddRange(new Control[] { radioProject, radioLibrary, labelFile, textBoxFileName, buttonBrowse, buttonCreate, buttonOpen, buttonImport, buttonCancel });
            AcceptButton = buttonCreate;
            CancelButton = buttonCancel;
        }

        public TypeFBDocument TypeFbDocument
        {
            // A new library is always the editable kind, never FBL_Library_View.
            get { return radioLibrary.Checked ? TypeFBDocument.FBL_Library_Edit : TypeFBDocument.FBV_Project; }
        }

        /// <summary>
        /// Путь нового документа; без выбранного файла - "Новый документ" (такой документ
        /// сохраняется через "Сохранить как")
        /// </summary>
        public string GetFullFileName()
        {
            // Returned exactly as typed, with no check on it.
            return textBoxFileName.Text;
        }

        void buttonBrowse_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            // The filter follows the radio choice at click time. Switching the type afterwards
            // keeps the chosen file name.
            sfd.Filter = radioLibrary.Checked ? EditorCommon.LibraryFilesFilter : EditorCommon.ProjectFilesFilter;
            if (sfd.ShowDialog() == DialogResult.OK)
                textBoxFileName.Text = sfd.FileName;
        }
    }
}
