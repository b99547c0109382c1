using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Файловый менеджер компьютера для диалогов открытия и сохранения: текущая папка (сверху,
    /// ShowCurrentDirectory), её содержимое ("..", папки, файлы по фильтру) и поле имени файла
    /// (ShowFileName). Выше корня диска показывается список дисков. Выбор файла - FileSelected.
    /// </summary>
    public class FileManagerControl : BaseUserControl
    {
        public event EventHandler<SelectedFileEventArgs> FileSelected;
        public event EventHandler<EditingFileNameEventArgs> EditingFileName;

        /// <summary>
        /// Static, so every new manager opens where the last one was left; null after visiting the
        /// drive list.
        /// </summary>
        private static DirectoryInfo _lastDirectory;

        private Label _directoryLabel = new Label();
        private ListView _list = new ListView();
        private TextBox _fileName = new TextBox();
        private ImageList _images = new ImageList();
        private DirectoryInfo _directory;
        private string _filter = "";
        private bool _showFiles = true;
        private bool _showHidden;

        public FileManagerControl()
        {
            _directoryLabel.Dock = DockStyle.Top;
            _directoryLabel.Height = 24;
            _directoryLabel.Visible = false;
            _fileName.Dock = DockStyle.Bottom;
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.SmallImageList = _images;
            _list.Columns.Add("Имя", 300);
            _list.Columns.Add("Размер", 90, HorizontalAlignment.Right);
            _list.Columns.Add("Изменён", 150);
            // Double-click or Enter on a row opens it.
            _list.ItemActivate += (s, e) => OpenSelected();
            _list.SelectedIndexChanged += (s, e) =>
            {
                // Only a single selected file fills the name box; folders and multiple selection
                // leave it as typed.
                DisplayedFileData d = _list.SelectedItems.Count == 1 ? _list.SelectedItems[0].Tag as DisplayedFileData : null;
                if (d != null && d.FileInfo != null)
                    _fileName.Text = d.FileInfo.Name;
            };
            _list.AfterLabelEdit += List_AfterLabelEdit;
            // Docked controls are laid out from the last added to the first, so the Fill list is
            // added first and takes the space left by the label and the name box.
            Controls.Add(_list);
            Controls.Add(_fileName);
            Controls.Add(_directoryLabel);
            // With no remembered folder, the process's current directory is used.
            _directory = _lastDirectory ?? new DirectoryInfo(Directory.GetCurrentDirectory());
            Fill();
        }

        public bool ShowHidden
        {
            get { return _showHidden; }
            set { _showHidden = value; Fill(); }
        }

        public bool ShowFiles
        {
            get { return _showFiles; }
            set { _showFiles = value; Fill(); }
        }

        public bool ShowFileName
        {
            get { return _fileName.Visible; }
            set { _fileName.Visible = value; }
        }

        public bool ShowCurrentDirectory
        {
            get { return _directoryLabel.Visible; }
            set { _directoryLabel.Visible = value; }
        }

        public bool MultiSelect
        {
            get { return _list.MultiSelect; }
            set { _list.MultiSelect = value; }
        }

        /// <summary>
        /// Показываемые файлы: расширение (".nc") или маска ("*.nc"); пусто - все файлы.
        /// </summary>
        public string Filter
        {
            get { return _filter; }
            // Null becomes empty so that Fill can read its length.
            set { _filter = value ?? ""; Fill(); }
        }

        /// <summary>
        /// Имя файла из поля ввода.
        /// </summary>
        public string FileName
        {
            get { return _fileName.Text; }
            set { _fileName.Text = value; }
        }

        /// <summary>
        /// Текущая папка; null - список дисков.
        /// </summary>
        public DirectoryInfo CurrentDirectory
        {
            get { return _directory; }
        }

        protected override ErrorCodes OnInitControl()
        {
            Fill();
            return ErrorCodes.NoError;
        }

        public List<DisplayedFileData> GetSelectedFileDatas()
        {
            List<DisplayedFileData> res = new List<DisplayedFileData>();
            foreach (ListViewItem item in _list.SelectedItems)
            {
                DisplayedFileData d = item.Tag as DisplayedFileData;
                // The ".." row is never part of the selection.
                if (d != null && d.Type != DisplayedFileDataType.LevelUp)
                    res.Add(d);
            }
            return res;
        }

        public void ShowCreateFolder()
        {
            // Folders cannot be created in the drive list.
            if (_directory == null)
                return;
            // Temporary row without a Tag; the next Fill removes it.
            ListViewItem item = _list.Items.Add("Новая папка");
            _list.SelectedItems.Clear();
            item.Selected = true;
            _list.LabelEdit = true;
            _list.Focus();
            // Listeners are told before the edit box opens.
            RaiseEditing(true);
            item.BeginEdit();
        }

        public override void SendKeysToControl(string keys)
        {
            // Keys go to the list unless the name box has focus.
            if (!_fileName.Focused)
                _list.Focus();
            // Enter on the list opens the selected row instead of being passed on.
            if (keys == "{ENTER}" && _list.Focused)
                OpenSelected();
            else
                SendKeys.Send(keys);
        }

        /// <summary>
        /// Папка или диск - вход, ".." - выход на уровень вверх, файл - FileSelected.
        /// </summary>
        private void OpenSelected()
        {
            if (_list.SelectedItems.Count == 0)
                return;
            DisplayedFileData d = _list.SelectedItems[0].Tag as DisplayedFileData;
            if (d == null)
                return;
            if (d.Type == DisplayedFileDataType.LevelUp)
                Open(_directory.Parent);
            else if (d.DirectoryInfo != null)
                Open(d.DirectoryInfo);
            else if (FileSelected != null)
                FileSelected(this, new SelectedFileEventArgs());
        }

        private void Open(DirectoryInfo directory)
        {
            _directory = directory;
            // Remembered for managers created later.
            _lastDirectory = directory;
            Fill();
        }

        private void List_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // Switched off so ordinary rows cannot be renamed.
            _list.LabelEdit = false;
            // An empty or cancelled name creates nothing.
            if (!string.IsNullOrEmpty(e.Label) && _directory != null)
            {
                try
                {
                    _directory.CreateSubdirectory(e.Label);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    PCNCMessageBox.Show("Не удалось создать папку " + e.Label, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // The typed text is never kept on the row; the refill shows the real folder contents.
            e.CancelEdit = true;
            RaiseEditing(false);
            // Deferred so the list finishes the label edit before its rows are cleared.
            BeginInvoke(new Action(Fill));
        }

        private void RaiseEditing(bool begin)
        {
            if (EditingFileName != null)
                EditingFileName(this, new EditingFileNameEventArgs() { BeginEditing = begin });
        }

        private void Fill()
        {
            // The label is empty in the drive list.
            _directoryLabel.Text = _directory == null ? "" : _directory.FullName;
            _list.BeginUpdate();
            _list.Items.Clear();
            try
            {
                if (_directory == null)
                {
                    foreach (DriveInfo drive in DriveInfo.GetDrives())
                        AddItem(new LocalDirectoryFileSystemEntry(drive.RootDirectory), drive.Name, new DisplayedFileData() { Type = DisplayedFileDataType.Folder, DirectoryInfo = drive.RootDirectory });
                }
                else
                {
                    // ".." is always first in a folder, even at a drive root.
                    AddItem(new LevelUpFileSystemEntry(), null, new DisplayedFileData() { Type = DisplayedFileDataType.LevelUp });
                    foreach (DirectoryInfo d in _directory.GetDirectories())
                        if (_showHidden || (d.Attributes & FileAttributes.Hidden) == 0)
                            AddItem(new LocalDirectoryFileSystemEntry(d), null, new DisplayedFileData() { Type = DisplayedFileDataType.Folder, DirectoryInfo = d });
                    if (_showFiles)
                        foreach (FileInfo f in _directory.GetFiles(_filter.Length == 0 ? "*" : _filter.StartsWith(".") ? "*" + _filter : _filter))
                            if (_showHidden || (f.Attributes & FileAttributes.Hidden) == 0)
                                AddItem(new LocalFileFileSystemEntry(f), null, new DisplayedFileData() { Type = DisplayedFileDataType.Normal, FileInfo = f });
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            // The first row is selected so that Enter has something to open.
            if (_list.Items.Count > 0)
                _list.Items[0].Selected = true;
            _list.EndUpdate();
        }

        private void AddItem(IFileSystemEntry entry, string name, DisplayedFileData data)
        {
            // One image per entry type, added the first time that type appears.
            string key = entry.EntryType.ToString();
            if (!_images.Images.ContainsKey(key) && entry.Image != null)
                _images.Images.Add(key, entry.Image);
            // A passed name, such as a drive name, replaces the entry's short name.
            ListViewItem item = new ListViewItem(new string[] { name ?? entry.ShortFileName, entry.SizeString, entry.LastDateTimeString });
            item.ImageKey = key;
            item.Tag = data;
            _list.Items.Add(item);
        }
    }
}
