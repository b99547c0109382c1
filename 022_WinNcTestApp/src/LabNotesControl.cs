/*
 * Shows a notes editor under a strip of eight buttons. The constructor creates the buttons and
 * stores a NoteTabButtons value in each Tag, and one click handler switches on that tag. The
 * buttons clear the box, load help text from resources, list the layout of a driver data
 * structure, open or save a text file, or show a debug log. The log is read from dbg.log beside
 * the application unless a connected server with NcFunctions is available, in which case it is
 * fetched through SpecFilesHandler. A right click in the text box builds a cut, copy, paste and
 * select-all menu.
 */
namespace WinNcTestApp
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using EvvaVo;

    #endregion
    /// <summary>
    /// Закладка формы с областью редактирования текста заметок.
    /// </summary>
    public partial class LabNotesControl : AbstractBaseControlLab
    {
        #region const, enum

        /// <summary>
        /// Used by AddString both as the indent for each nesting level past the first and as the
        /// separator between the type, name, offset and size columns; the header in
        /// GetDrvDataString uses the same four spaces.
        /// </summary>
        protected const string _str_space = "    ";

        /// <summary>
        /// One value sits in the Tag of each button, and the click handler dispatches on it, not on
        /// button text or position.
        /// </summary>
        protected enum NoteTabButtons
        {
            Clear,
            M_help,
            G_help,
            DrvData_help,
            S3_help,

            Open,
            Save,

            ViewLog,
        }

        #endregion


        /// <summary>
        /// конструктор
        /// </summary>
        public LabNotesControl()
        {
            // Must run first, since the subscription and InitNotes below both dereference
            // labButtonsControl1, which the designer creates.
            this.InitializeComponent();

            // All eight buttons report through this single event, and the handler tells them apart
            // only by Tag.
            this.labButtonsControl1.ControlClickNum += new EventHandler<ControlClickData<Button>>(
                this.labButtonsControl1_ControlClickNum);

            this.InitNotes();
            this.ReallocateControls();
        }

        private void InitNotes()
        {
            try
            {
                // Replaces the designer's Count of 0; the eight children are then addressed by
                // index 0 to 7, and if indexing throws, the empty catch leaves the remaining
                // buttons unlabeled.
                this.labButtonsControl1.Count = 8;
                this.labButtonsControl1.Controls[0].Text = "Clear";
                this.labButtonsControl1.Controls[0].Tag = NoteTabButtons.Clear;

                this.labButtonsControl1.Controls[1].Text = "M";
                this.labButtonsControl1.Controls[1].Tag = NoteTabButtons.M_help;

                this.labButtonsControl1.Controls[2].Text = "G";
                this.labButtonsControl1.Controls[2].Tag = NoteTabButtons.G_help;

                this.labButtonsControl1.Controls[3].Text = "DrvData";
                this.labButtonsControl1.Controls[3].Tag = NoteTabButtons.DrvData_help;

                this.labButtonsControl1.Controls[4].Text = "S3";
                this.labButtonsControl1.Controls[4].Tag = NoteTabButtons.S3_help;

                this.labButtonsControl1.Controls[5].Text = "Open ...";
                this.labButtonsControl1.Controls[5].Tag = NoteTabButtons.Open;

                this.labButtonsControl1.Controls[6].Text = "Save ...";
                this.labButtonsControl1.Controls[6].Tag = NoteTabButtons.Save;

                this.labButtonsControl1.Controls[7].Text = "ViewLog";
                this.labButtonsControl1.Controls[7].Tag = NoteTabButtons.ViewLog;
            }
            catch
            {
            }
        }

        /// <summary>
        /// расположение всех контролов
        /// </summary>
        protected override void ReallocateControls()
        {
            // For a 215 by 140 client area, the strip gets 0,0,215,20 and the text box gets
            // 0,20,215,120, so the box fills everything under the fixed 20-pixel strip.
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            int yButton = 20;

            this.labButtonsControl1.SetBounds(0, 0, width, yButton);
            this.richTextBox1.SetBounds(0, yButton, width, height - yButton);
        }


        private void labButtonsControl1_ControlClickNum(
            object sender,
            ControlClickData<Button> e)
        {
            try
            {
                // Buttons without a Tag are ignored; a Tag of another type makes the cast below
                // throw, and the outer empty catch discards that click.
                if (e.control == null || e.control.Tag == null)
                {
                    return;
                }

                var tag = (NoteTabButtons)e.control.Tag;
                switch (tag)
                {
                    case NoteTabButtons.Clear:
                        {
                            // Discards the notes with no confirmation; the help buttons below also
                            // replace the whole text.
                            this.richTextBox1.Clear();
                        }
                        break;

                    case NoteTabButtons.M_help:
                        {
                            this.richTextBox1.Text = Properties.Resources.helpM;
                        }
                        break;

                    case NoteTabButtons.G_help:
                        {
                            this.richTextBox1.Text = Properties.Resources.helpG;
                        }
                        break;

                    case NoteTabButtons.DrvData_help:
                        {
                            // The listing is rebuilt on every click from a freshly reset
                            // structure, so it shows field layout rather than any live values.
                            this.richTextBox1.Text = this.GetDrvDataString();
                        }
                        break;

                    case NoteTabButtons.S3_help:
                        {
                            this.richTextBox1.Text = Properties.Resources.helpS3;
                        }
                        break;

                    #region файлы

                    case NoteTabButtons.Open:
                        {
                            try
                            {
                                // A cancelled dialog returns from the whole handler; the using
                                // block still disposes the dialog.
                                using (var dlg = new OpenFileDialog())
                                {
                                    dlg.Filter = "Текстовые файлы (*.txt)|*.txt|Текстовые файлы (*.*)|*.*";
                                    if (dlg.ShowDialog() != DialogResult.OK)
                                    {
                                        return;
                                    }

                                    // StreamReader with only a path reads UTF-8 and switches
                                    // encoding if a byte order mark is found.
                                    var sr = new System.IO.StreamReader(dlg.FileName);
                                    this.richTextBox1.Text = sr.ReadToEnd();
                                    sr.Close();
                                }
                            }
                            catch
                            {
                                MessageBox.Show("Ошибка при чтении файла");
                            }
                        }
                        break;

                    case NoteTabButtons.Save:
                        {
                            try
                            {
                                using (var dlg = new SaveFileDialog())
                                {
                                    dlg.Filter = "Текстовые файлы (*.txt)|*.txt|Текстовые файлы (*.*)|*.*";
                                    // Asks the user before an existing file is replaced.
                                    dlg.OverwritePrompt = true;
                                    if (dlg.ShowDialog() != DialogResult.OK)
                                    {
                                        return;
                                    }

                                    // Creates the file or truncates an existing one, writing UTF-8
                                    // without a byte order mark.
                                    var sw = new System.IO.StreamWriter(dlg.FileName);
                                    sw.Write(this.richTextBox1.Text);
                                    sw.Close();
                                }
                            }
                            catch
                            {
                                MessageBox.Show("Ошибка при записи файла");
                            }
                        }
                        break;

                    case NoteTabButtons.ViewLog:
                        {
                            string str2;
                            string notes = "";

                            // Falls back to the local log whenever the server cannot serve files:
                            // no server object, not connected, or no NcFunctions.
                            if (this._Server == null
                                ||
                                this._Server.ConnectState != ConnectStates.Connected
                                ||
                                this._Server.NcFunctions == null)
                            {
                                // get from PC
                                LabFileUtilities.GetAppDir(out str2);
                                // The local log is expected as dbg.log in the directory returned
                                // by GetAppDir.
                                str2 += "\\dbg.log";
                                if (!System.IO.File.Exists(str2))
                                {
                                    notes = "Нет лог-файла на PC";
                                }
                                else
                                {
                                    var tmpName = "";
                                    try
                                    {
                                        System.IO.FileInfo fi = new System.IO.FileInfo(str2);
                                        // GetTempFileName creates an empty file, so it is deleted
                                        // first because FileInfo.CopyTo without overwrite fails
                                        // when the target exists; the log is then read from this
                                        // copy, not in place.
                                        tmpName = System.IO.Path.GetTempFileName();
                                        System.IO.File.Delete(tmpName);
                                        fi.CopyTo(tmpName);

                                        using (System.IO.Stream resFile = System.IO.File.Open(
                                                tmpName,
                                                System.IO.FileMode.Open,
                                                System.IO.FileAccess.Read))
                                        using (System.IO.StreamReader sr = new System.IO.StreamReader(resFile))
                                        {
                                            notes = sr.ReadToEnd();
                                            notes = str2 + ": " + "\r\n" + notes;
                                        }
                                        // Clearing tmpName after the delete stops the catch block
                                        // from deleting the same path again if anything later
                                        // throws.
                                        System.IO.File.Delete(tmpName);
                                        tmpName = "";
                                    }
                                    catch
                                    {
                                        // An empty tmpName means the temporary file was never
                                        // named or was already removed, so there is nothing to
                                        // delete.
                                        if (!string.IsNullOrEmpty(tmpName))
                                        {
                                            System.IO.File.Delete(tmpName);
                                        }
                                        notes = "Не удалось прочитать лог-файл из PC";
                                    }
                                }
                            }
                            else
                            {
                                // from kernel
                                var error = SpecFilesHandler.GetNativeFileName(this._Server, NativeFileNames.DebugLogFile_C, out str2);
                                // The || chain short-circuits: the file is read only if its name
                                // was resolved, and an empty log is reported the same way as a
                                // failed read.
                                if (error != ErrorCodes.NoError
                                    ||
                                    SpecFilesHandler.ReadNativeFile(
                                        this._Server,
                                        str2,
                                        out notes) != ErrorCodes.NoError
                                    ||
                                    string.IsNullOrEmpty(notes))
                                {
                                    notes = "Не удалось прочитать лог-файл из ядра или он пуст";
                                }
                            }

                            // A single left-to-right pass, so "a\r\r\nb" becomes "a\r\nb", while
                            // three carriage returns in a row collapse only to two.
                            notes = notes.Replace("\r\r", "\r");
                            this.richTextBox1.Text = notes;
                        }
                        break;

                    #endregion
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A new menu is built on every right click and replaces the previous ContextMenu of the
        /// box; it is shown at the click point in text-box coordinates.
        /// </summary>
        private void richTextBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ContextMenu rtb_cm = new ContextMenu();

                MenuItem mi = new MenuItem("Вырезать");
                mi.Click += new System.EventHandler(this.CutAction);
                rtb_cm.MenuItems.Add(mi);
                mi = new MenuItem("Копировать");
                mi.Click += new System.EventHandler(this.CopyAction);
                rtb_cm.MenuItems.Add(mi);
                mi = new MenuItem("Вставить");
                mi.Click += new System.EventHandler(this.PasteAction);
                rtb_cm.MenuItems.Add(mi);
                mi = new MenuItem("Выделить всё");
                mi.Click += new System.EventHandler(this.SelectAllAction);
                rtb_cm.MenuItems.Add(mi);

                this.richTextBox1.ContextMenu = rtb_cm;
                rtb_cm.Show(this.richTextBox1, e.Location);
            }
        }
        private void CutAction(object sender, EventArgs e)
        { this.richTextBox1.Cut(); }
        private void CopyAction(object sender, EventArgs e)
        { this.richTextBox1.Copy(); }
        private void PasteAction(object sender, EventArgs e)
        { this.richTextBox1.Paste(); }
        private void SelectAllAction(object sender, EventArgs e)
        { this.richTextBox1.SelectAll(); }


        public string GetDrvDataString()
        {
            // Builds an ObjDiffItem tree over a freshly reset NcDriverDrvStdData and prints its
            // children; an empty string comes back if FillSelf fails or the root has no children.
            var drvData = new NcDriverDrvStdData();
            drvData.Reset();

            var id = 0;
            var level = 0;
            // id and level are threaded by reference through construction and FillSelf, so the
            // numbering continues across the whole tree.
            var item = new ObjDiffItem(null, ref id);
            if (!item.FillSelf(null, ref id, ref level, drvData, drvData, -1))
            {
                return "";
            }
            var children = item.Children;
            if (children == null || children.Count <= 0)
            {
                return "";
            }

            string text = "";
            // The header uses the same four-space separator as the rows and is followed by a blank
            // line.
            text += "Type" + "    " + "Name" + "    " + "Offset" + "    " + "Size" + "\r\n" + "\r\n";
            // The root item is not printed itself; only its children and their descendants appear.
            foreach (ObjDiffItem itemChild in children)
            {
                AddString(itemChild, ref text);
            }

            return text;
        }
        /// <summary>
        /// возвращаем отрезок текста для указанного объекта и его внут.объекты
        /// </summary>
        /// <param name="item"></param>
        /// <param name="text"></param>
        protected virtual void AddString(ObjDiffItem item, ref string text)
        {
            // Walks the tree depth-first and writes each item before its children, so every child
            // appears directly under its parent.
            if (item == null)
            {
                return;
            }

            string prefix = "";
            // Level 1 gets no indent and each deeper level adds four spaces; a level-3 item starts
            // with eight spaces.
            for (int level = item.Level; level > 1; level--)
            {
                prefix += LabNotesControl._str_space;
            }
           
            // A level-2 item of type Int32 named X at offset 8 with size 4 yields "    Int32    X
            // 8    4" followed by CRLF.
            string str = prefix + 
                item.ObjType.Name + 
                LabNotesControl._str_space + 
                item.Name + 
                LabNotesControl._str_space + 
                item.Offset.ToString() + 
                LabNotesControl._str_space + 
                item.Size.ToString() + 
                "\r\n";

            text += str;

            var children = item.Children;
            if (children == null || children.Count <= 0)
            {
                return;
            }
            // Each recursive call appends to the same text through ref, keeping the output in
            // pre-order.
            foreach (ObjDiffItem itemChild in children)
            {
                AddString(itemChild, ref text);
            }
        }
    }
}
