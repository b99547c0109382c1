/*
 * Edits plain text in a LabRichTextBox and reads or writes it as a text file. Loading picks a
 * file, detects its encoding with TextUtilites.FindTextEncoding and remembers the file name.
 * Saving through the dialog also remembers the name, and the Apply button then writes the current
 * text straight back to it. After loading, the title shows the remembered name.
 */
using EvvaVo;
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;


namespace DravoTra
{
    public class LabSimpleTextForm : LabServerForm<LabRichTextBox>
    {
        #region Fields

        private String _filename = "";
        #endregion

        #region Constructor

        /// <summary>
        /// No server is passed, so no session progress is shown; Apply stays disabled until a load
        /// or a save gives it a file name.
        /// </summary>
        public LabSimpleTextForm(String text) : base(null, "LabSimpleTextForm")
        {
            _server = null;
            // The trailing space separates the file name that LoadFromFile appends.
            _init_title = "Редактирование ";
            button_OK.Text = "Применить";
            button_OK.Enabled = false;
            button_Load.Text = "Загрузить ...";
            button_Save.Text = "Сохранить ...";
            button_Load_xml.Text = "Загр. из БО";
            button_Load_xml.Enabled = true;
            button_Save_xml.Text = "Сохр. в БО";
            button_Save_xml.Enabled = true;
            button_Close.Text = "Закрыть";
            this.Text = _init_title;
            _control.Text = text;
            
        }


        #endregion

        #region Methods

        #region Protected Methods
        /// <summary>
        /// Writes with LabConst.utf8_encoding, whatever encoding the file was loaded in; does
        /// nothing before a file has been chosen.
        /// </summary>
        protected override void Apply()
        {
            if (String.IsNullOrEmpty(_filename)) return;
            try
            {
                File.WriteAllText(_filename, _control.Text, LabConst.utf8_encoding);
            }
            catch
            {
                MessageBox.Show("Не удалось сохранить файл " + _filename, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        protected override void LoadFromFile()
        {
            try
            {
                using (OpenFileDialog Dialog = new OpenFileDialog())
                {
                    Dialog.Filter = "Текстовые файлы (*.txt)|*.txt";
                    Dialog.FilterIndex = 1;
                    // Cancelling leaves the previous file name, text and title unchanged.
                    if (Dialog.ShowDialog() != DialogResult.OK) return;
                    _filename = Dialog.FileName;
                }
                Byte[] bytes = File.ReadAllBytes(_filename);
                Encoding enc = Encoding.ASCII;
                // bytes is passed by ref, so the array decoded below is whatever the call leaves
                // in it.
                if (!TextUtilites.FindTextEncoding(ref bytes, true, out enc))
                {
                    MessageBox.Show("Не удалось распознать кодировку файла " + _filename, 
                        "Кодировка",MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // When the encoding is not recognised, the name is cleared and the text box
                    // keeps its previous contents.
                    _filename = "";
                    this.Text = _init_title + _filename;
                    return;
                }
                _control.Text = enc.GetString(bytes);
                button_OK.Enabled = true;
            }
            catch
            {
                // Any failure, including reading the file, clears the remembered name, so Apply
                // then does nothing.
                MessageBox.Show("Не удалось загрузить файл " + _filename, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _filename = "";
            }
            this.Text = _init_title + _filename;
        }
        protected override void SaveToFile()
        {
            try
            {
                using(SaveFileDialog Dialog = new SaveFileDialog())
                {
                    Dialog.Filter = "Текстовые файлы (*.txt)|*.txt";
                    Dialog.FilterIndex = 1;
                    // The dialog opens on the remembered name, and the name is updated only after
                    // the write succeeds.
                    Dialog.FileName = _filename;
                    if (Dialog.ShowDialog(this) != DialogResult.OK) return;
                    File.WriteAllText(Dialog.FileName, _control.Text, LabConst.utf8_encoding);
                    _filename = Dialog.FileName;
                    button_OK.Enabled = true;
                }

            }
            catch
            {
                MessageBox.Show("Не удалось сохранить файл " + _filename, "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion
        #endregion
    }
}
