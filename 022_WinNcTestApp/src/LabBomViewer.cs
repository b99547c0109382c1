/*
 * Scans a folder tree, checks each file's byte-order mark, and lists the results in a virtual-mode
 * grid, with a right-click menu that strips the mark from one file. Reload gets the file list from
 * FileDataEx.GetFullPcFileDataList, filters it by the checkbox flags and by extension, reads each
 * file and classifies it with TextUtilites.FindTextEncoding, then stores the rows in _dataList.
 * The grid is only given a RowCount and pulls each cell through CellValueNeeded. Each checkbox
 * handler copies its Checked state into a _b_ field and reloads, so filtering reads those fields,
 * not the controls. A right-click puts the selected row's record in the menu item's Tag, and the
 * menu click rewrites that file and reloads.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class LabBomViewer : UserControl
    {
        /// <summary>
        /// One grid row: number is the 1-based position among kept rows, bom is empty when no mark
        /// was found, and visible_path is path with the _appDir text removed.
        /// </summary>
        public struct BomFileData
        {
            public string short_filename;
            public string visible_path;
            public string path;
            public string ext;
            public int number;
            public string bom;
        }

        /// <summary>
        /// Backing store for the virtual grid; its count and order must match
        /// dataGridView1.RowCount, since cells are read from it by row index.
        /// </summary>
        protected AbstractTypedList<BomFileData> _dataList = new AbstractTypedList<BomFileData>();
        /// <summary>
        /// Root folder for the scan; also stripped from paths for display and replaced by the
        /// folder dialog.
        /// </summary>
        protected string _appDir;

        /// <summary>
        /// Copies of the checkbox states; Reload and UpdateControls read these fields, not the
        /// controls.
        /// </summary>
        protected bool _b_kernel_only;
        protected bool _b_bom_only;
        protected bool _b_cpp_only;
        protected bool _b_csharp_only;
        protected bool _b_make_only;
        protected bool _b_text_only;
        protected bool _b_all;

        public LabBomViewer()
        {
            // Provisional value so _appDir is set even if resolving the parent below throws.
            _appDir = Application.StartupPath + "\\..";
            InitializeComponent();

            // The designer starts kernel-only, BOM-only and all four type boxes checked, and "all"
            // unchecked.
            _b_kernel_only = checkBox_kernel_only.Checked;
            _b_bom_only = checkBox_bom_only.Checked;
            _b_cpp_only = checkBox_cpp.Checked;
            _b_csharp_only = checkBox_csharp.Checked;
            _b_make_only = checkBox_make.Checked;
            _b_text_only = checkBox_txt.Checked;
            _b_all = checkBox_all.Checked;

            button_del_bom_utf8.Enabled = false;

            ReallocateControls();

            try {
                // GetParent gives the same folder as "\.." but as a normalized full path
                // (C:\App\bin becomes C:\App), which matters because Reload removes this exact
                // text from every file path.
                DirectoryInfo di = Directory.GetParent(Application.StartupPath);
                _appDir = di.FullName;
            }
            catch
            {
                _appDir = Application.StartupPath + "\\..";
            }

            // Shows the root with zero items; the grid stays empty until a reload is triggered.
            UpdateControls();
        }

        private void LabTreeBomViewer_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        /// <summary>
        /// Lays the controls out in three rows of height 20 over fifths of the width, with the grid
        /// filling the rest; c_y is passed as the x coordinate and c_x as the y. For a width of
        /// 465, cw is 93, the label is 279 wide and the progress bar 186.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int pw = this.ClientSize.Width;
            int ph = this.ClientSize.Height;

            int ch = 20;
            int cw = pw / 5;

            int c_x = 0;
            int c_y = 0;

            label_status.SetBounds(c_y, c_x, cw*3, ch);
            c_y += cw * 3;
            progressBar1.SetBounds(c_y, c_x, pw - c_y, ch);

            c_y = 0;
            c_x += ch;
            button_open_folder.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            button_reload.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            button_del_bom_utf8.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            checkBox_kernel_only.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            // The last control in each row takes pw - c_y, absorbing the remainder of the integer
            // division.
            checkBox_bom_only.SetBounds(c_y, c_x, pw - c_y, ch);

            c_y = 0;
            c_x += ch;
            checkBox_cpp.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            checkBox_csharp.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            checkBox_make.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            checkBox_txt.SetBounds(c_y, c_x, cw, ch);
            c_y += cw;
            checkBox_all.SetBounds(c_y, c_x, pw - c_y, ch);

            c_y = 0;
            c_x += ch;

            // The grid starts at y = 60, below the three rows.
            dataGridView1.SetBounds(c_y, c_x, pw - c_y, ph- c_x);
        }

        private void button_reload_Click(object sender, EventArgs e)
        {
            Reload();
        }

        private void button_del_bom_utf8_Click(object sender, EventArgs e)
        {
        }

        private void checkBox_kernel_only_CheckedChanged(object sender, EventArgs e)
        {
            _b_kernel_only = checkBox_kernel_only.Checked;
            Reload();
        }

        /// <summary>
        /// Rebuilds _dataList from scratch on every call.
        /// </summary>
        protected virtual void Reload()
        {
            FileData fd = new FileData();
            AbstractTypedList<FileDataEx> fdl = null;

            string searchPath = _appDir;
            try
            {
                // The Kernel restriction applies only when such a subfolder exists; otherwise the
                // whole root is searched even with the box checked.
                if (_b_kernel_only && HasKernel())
                {
                    searchPath = _appDir + "\\Kernel";
                }
                // On an error code or exception it returns before clearing, so the grid and list
                // keep their previous contents.
                if (FileDataEx.GetFullPcFileDataList(fd, searchPath, out fdl) != ErrorCodes.NoError)
                {
                    UpdateControls();
                    return;
                }
            }
            catch
            {
                UpdateControls();
                return;
            }

            dataGridView1.Enabled = false;
            // On a virtual grid this resets the row count while the list is emptied.
            dataGridView1.Rows.Clear();
            dataGridView1.Enabled = true;

            _dataList.Clear();

            if (fdl == null || fdl.Count <= 0)
            {
                UpdateControls();
                return;
            }

            for (int i = 0; i < fdl.Count; i++)
            {
                FileDataEx fdex = fdl[i];
                // Directories are never listed.
                if (fdex.IsDirectory)
                {
                    continue;
                }

                // ext stays empty when "all" is on, and that empty value is stored in the row.
                string ext = "";
                if (!_b_all)
                {
                    ext = Path.GetExtension(fdex.ShortFileName);
                    // break keeps the file and continue drops it. The match is case-sensitive, so
                    // "A.CPP" gives ".CPP", falls to default and is dropped. A file with no
                    // extension is kept only if it is named makefile (any case) and the make box
                    // is on.
                    switch(ext)
                    {
                        case "":
                            if (_b_make_only && fdex.ShortFileName.ToLower() == "makefile")
                            { 
                                break; 
                            }
                            continue;
                        case ".c":
                        case ".h":
                        case ".cpp":
                        case ".hpp":
                            if (_b_cpp_only)
                            {
                                break;
                            }
                            continue;
                        case ".cs":
                            if (_b_csharp_only)
                            {
                                break;
                            }
                            continue;
                        case ".cnc":
                        case ".txt":
                        case ".nc":
                            if (_b_text_only)
                            {
                                break;
                            }
                            continue;
                        default:
                            continue;
                    }
                }

                BomFileData bfd;
                bfd.short_filename = fdex.ShortFileName;
                // Replace removes every occurrence of the root text, e.g. C:\App\src\a.c becomes
                // \src\a.c.
                bfd.visible_path = fdex.PcPath.Replace(_appDir, "");
                bfd.path = fdex.PcPath;
                bfd.ext = ext;
                // Taken before Add, so numbers run 1, 2, 3 over kept rows only.
                bfd.number = _dataList.Count + 1;
                bfd.bom = "";

                byte[] data = null;
                try
                {
                    data = File.ReadAllBytes(bfd.path);
                }
                catch 
                {
                    // Unreadable files are silently left out.
                    continue;
                }

                Encoding enc = Encoding.ASCII;
                // false here only classifies the file; the delete handler passes true and writes
                // the resulting bytes back. Files whose encoding cannot be found are dropped.
                if (!TextUtilites.FindTextEncoding(ref data, false, out enc))
                {
                    continue;
                }

                // An ASCII result leaves bom empty, meaning no mark. Other encodings get a short
                // label, and unknown ones get their EncodingName.
                if (!enc.Equals(Encoding.ASCII))
                {
                    if (enc.Equals(Encoding.UTF32))
                    {
                        bfd.bom = "UTF32";
                    }
                    else if (enc.Equals(Encoding.Unicode))
                    {
                        bfd.bom = "UTF16";
                    }
                    else if (enc.Equals(Encoding.UTF8))
                    {
                        bfd.bom = "UTF8";
                    }
                    else
                    {
                        bfd.bom = enc.EncodingName;
                    }
                }

                // With BOM-only on, unmarked files are skipped after being read.
                if (_b_bom_only && string.IsNullOrEmpty(bfd.bom))
                {
                    continue;
                }

                _dataList.Add(bfd);
            }

            UpdateControls();

            dataGridView1.Enabled = false;
            // Setting RowCount makes the grid request every shown cell through CellValueNeeded.
            dataGridView1.RowCount = _dataList.Count;
            dataGridView1.Enabled = true;
        }

        /// <summary>
        /// Maps the column index to a field of the row; out-of-range rows, including requests made
        /// while the list is empty, get an empty string.
        /// </summary>
        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (_dataList == null || _dataList.Count <= 0 || e.RowIndex < 0 || e.RowIndex >= _dataList.Count)
            {
                e.Value = string.Empty;
                return;
            }

            BomFileData bfd = _dataList[e.RowIndex];

            if (e.ColumnIndex == Column_number.Index)
            {
                e.Value = bfd.number;
                return;
            }

            if (e.ColumnIndex == Column_bom.Index)
            {
                e.Value = bfd.bom;
                return;
            }

            if (e.ColumnIndex == Column_short_filename.Index)
            {
                e.Value = bfd.short_filename;
                return;
            }

            if (e.ColumnIndex == Column_path.Index)
            {
                e.Value = bfd.visible_path;
                return;
            }

            e.Value = string.Empty;
        }

        private void checkBox_bom_only_CheckedChanged(object sender, EventArgs e)
        {
            _b_bom_only = checkBox_bom_only.Checked;
            UpdateControls();
            Reload();
        }

        private void button_open_folder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                // The dialog opens at the current root, and cancelling leaves the root and list
                // unchanged.
                fbd.SelectedPath = _appDir;
                if (fbd.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // A new root also changes the HasKernel result and the path text stripped for
                // display.
                _appDir = fbd.SelectedPath;
                UpdateControls();
                Reload();
            }
        }

        private void checkBox_cpp_CheckedChanged(object sender, EventArgs e)
        {
            _b_cpp_only = checkBox_cpp.Checked;
            UpdateControls();
            Reload();
        }

        private void checkBox_csharp_CheckedChanged(object sender, EventArgs e)
        {
            _b_csharp_only = checkBox_csharp.Checked;
            UpdateControls();
            Reload();
        }

        private void checkBox_make_CheckedChanged(object sender, EventArgs e)
        {
            _b_make_only = checkBox_make.Checked;
            UpdateControls();
            Reload();
        }

        private void checkBox_txt_CheckedChanged(object sender, EventArgs e)
        {
            _b_text_only = checkBox_txt.Checked;
            UpdateControls();
            Reload();
        }

        /// <summary>
        /// While "all" is on, UpdateControls disables the four type boxes; their flags keep their
        /// values and apply again once it is unchecked.
        /// </summary>
        private void checkBox_all_CheckedChanged(object sender, EventArgs e)
        {
            _b_all = checkBox_all.Checked;
            UpdateControls();
            Reload();
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the menu only on a right-click over a selected row that has a mark, so unmarked
        /// files never offer deletion.
        /// </summary>
        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right )
            {
                return;
            }
            Point p = e.Location;

            if (dataGridView1.SelectedRows == null || dataGridView1.SelectedRows.Count <= 0)
            {
                return;
            }

            if (_dataList == null || _dataList.Count <= 0 
                || dataGridView1.SelectedRows[0].Index < 0 || dataGridView1.SelectedRows[0].Index >= _dataList.Count)
            {
                return;
            }

            BomFileData bfd = _dataList[dataGridView1.SelectedRows[0].Index];

            if (string.IsNullOrEmpty(bfd.bom))
            {
                return;
            }

            // Tag holds a boxed copy of the struct, so the menu click works on that file even if
            // the list is rebuilt first.
            toolStripMenuItem_del_bom.Tag = bfd;
            contextMenuStrip1.Show(dataGridView1, p, ToolStripDropDownDirection.Default);
        }

        /// <summary>
        /// Checks immediate subfolders of the root, case-insensitively, for one whose path ends in
        /// \kernel. Directory.GetDirectories throws if the root does not exist; Reload calls this
        /// inside its try.
        /// </summary>
        protected virtual bool HasKernel()
        {
            string[] subdirs = Directory.GetDirectories(_appDir);
            if (subdirs != null && subdirs.Length > 0 )
            {
                foreach (string dir in subdirs)
                {
                    if (dir.ToLower().EndsWith("\\kernel"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
       
        protected virtual void UpdateControls()
        {
            // Status text is the root folder followed by the item count.
            string ds = ", Элементов: ";
            if (_dataList == null)
            {
                ds += "0";
            }
            else
            {
                ds += _dataList.Count.ToString();
            }

            label_status.Text = _appDir + ds;

            // Rescans the root's subfolders on every call.
            checkBox_kernel_only.Enabled = HasKernel();
            checkBox_cpp.Enabled = (! _b_all);
            checkBox_csharp.Enabled = (!_b_all);
            checkBox_make.Enabled = (!_b_all);
            checkBox_txt.Enabled = (!_b_all);
        }

        private void toolStripMenuItem_del_bom_Click(object sender, EventArgs e)
        {
            contextMenuStrip1.Hide();

            // Returns early when Tag was never set, i.e. the menu was not opened through the mouse
            // handler.
            if (!(toolStripMenuItem_del_bom.Tag is BomFileData))
            {
                return;
            }

            BomFileData bfd = (BomFileData)toolStripMenuItem_del_bom.Tag;
            if (string.IsNullOrEmpty(bfd.bom))
            {
                return;
            }

            byte[] data = null;
            try 
            {
                data = File.ReadAllBytes(bfd.path);
                Encoding enc = Encoding.ASCII;
                // With true, data is the content written back over the file.
                if (!TextUtilites.FindTextEncoding(ref data, true, out enc)) 
                {
                    return;
                }

                FileAttributes attrs = File.GetAttributes(bfd.path);
                // The read-only flag is cleared so the write can succeed, and it stays cleared
                // afterwards.
                if (attrs.HasFlag(FileAttributes.ReadOnly))
                {
                    attrs &= ~FileAttributes.ReadOnly;
                    File.SetAttributes(bfd.path, attrs);
                }

                File.WriteAllBytes(bfd.path, data);
            }
            catch { }

            Reload();
        }
    }
}
