using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Файловый менеджер ЧПУ: слева дерево папок, справа содержимое текущей папки ("..", папки,
    /// файлы). Дерево перечитывается из файлового менеджера сервера, когда меняется счётчик
    /// изменений его корня. Новые папки и файлы называются правкой имени строки списка
    /// (EditingFileName сообщает о начале и конце правки).
    /// </summary>
    public class NcFileManagerControl : BaseUserControl
    {
        /// <summary>
        /// Milliseconds between checks of the root's change counter.
        /// </summary>
        private const int WatchPeriod = 1000;

        public event EventHandler<SelectedFileEventArgs> FileSelected;
        public event EventHandler<EditingFileNameEventArgs> EditingFileName;
        public event EventHandler<ChangeSelectedFileEventArgs> ChangeSelectedFile;

        private TreeView _tree = new TreeView();
        private ListView _list = new ListView();
        private ImageList _images = new ImageList();
        private Timer _watch = new Timer();
        private FileData _root;
        private FileData _folder;
        /// <summary>
        /// Root change counter at the last reload.
        /// </summary>
        private int _changes;
        private bool _isEdited;
        private bool _newIsFolder;
        /// <summary>
        /// Set while the tree or list is rebuilt; it stops selection handlers from calling
        /// ShowFolder again and from raising ChangeSelectedFile for rows in between.
        /// </summary>
        private bool _filling;

        public NcFileManagerControl()
        {
            _tree.Dock = DockStyle.Left;
            _tree.Width = 220;
            _tree.HideSelection = false;
            _tree.ImageList = _images;
            _tree.AfterSelect += (s, e) => { if (!_filling) ShowFolder((FileData)e.Node.Tag); };
            _list.Dock = DockStyle.Fill;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.HideSelection = false;
            _list.SmallImageList = _images;
            _list.Columns.Add("Имя", 250);
            _list.Columns.Add("Размер", 90, HorizontalAlignment.Right);
            _list.Columns.Add("Изменён", 150);
            _list.SelectedIndexChanged += (s, e) => { if (!_filling && ChangeSelectedFile != null) ChangeSelectedFile(this, new ChangeSelectedFileEventArgs(SelectedFileData)); };
            _list.ItemActivate += (s, e) => SelectFile();
            _list.AfterLabelEdit += List_AfterLabelEdit;
            Controls.Add(_list);
            Controls.Add(_tree);
            _watch.Interval = WatchPeriod;
            // Reload does nothing during a name edit and leaves _changes as it was, so a later
            // tick retries.
            _watch.Tick += (s, e) => { if (_root != null && _root.ChangesCount != _changes) Reload(); };
        }

        /// <summary>
        /// Показ вида копирования в ЧПУ; в этом менеджере не используется.
        /// </summary>
        public bool CopyToNcView { get; set; }

        /// <summary>
        /// Идёт правка имени новой папки или файла.
        /// </summary>
        public bool IsEdited
        {
            get { return _isEdited; }
            set
            {
                // Only ending an edit triggers a reload, deferred until the current handler
                // returns.
                bool cancel = _isEdited && !value;
                _isEdited = value;
                if (cancel)
                    BeginInvoke(new Action(Reload));
            }
        }

        /// <summary>
        /// Выбранный в списке файл или папка (не "..").
        /// </summary>
        public FileData SelectedFileData
        {
            get
            {
                DisplayedFileData d = _list.SelectedItems.Count == 0 ? null : _list.SelectedItems[0].Tag as DisplayedFileData;
                // The ".." row has no FileData, so it gives null.
                return d == null ? null : d.FileData;
            }
        }

        public FileData SelectedTreeFolder
        {
            get { return _folder; }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes res = base.InitControl(server, activate);
            // Filled once before polling starts.
            Reload();
            _watch.Start();
            return res;
        }

        protected override void OnDestroyControl()
        {
            _watch.Stop();
        }

        public bool CanSelectFile()
        {
            FileData fd = SelectedFileData;
            return fd != null && !fd.IsDirectory;
        }

        public bool CanEnterDirectory()
        {
            if (_list.SelectedItems.Count == 0)
                return false;
            DisplayedFileData d = _list.SelectedItems[0].Tag as DisplayedFileData;
            // ".." counts as a directory to enter.
            return d != null && (d.Type == DisplayedFileDataType.LevelUp || (d.FileData != null && d.FileData.IsDirectory));
        }

        public bool CanModifyCurrentDirectory()
        {
            // Nothing is created while an edit is open or before a folder is shown.
            return _folder != null && !_isEdited;
        }

        public bool CanCopyToPC()
        {
            return GetSelectedFiles().Count > 0;
        }

        public bool CanDelete()
        {
            List<DisplayedFileData> files = GetSelectedFiles();
            // Folders are blocked by any file in use inside them, files by their own use.
            return files.Count > 0 && files.TrueForAll(d => !(d.FileData.IsDirectory ? d.FileData.ContainsInUseFiles : d.FileData.IsInUse));
        }

        public List<DisplayedFileData> GetSelectedFiles()
        {
            List<DisplayedFileData> res = new List<DisplayedFileData>();
            foreach (ListViewItem item in _list.SelectedItems)
            {
                DisplayedFileData d = item.Tag as DisplayedFileData;
                if (d != null && d.FileData != null)
                    res.Add(d);
            }
            return res;
        }

        /// <summary>
        /// Папка - вход в неё, ".." - выход на уровень вверх, файл - выбор (FileSelected).
        /// </summary>
        public void SelectFile()
        {
            if (_list.SelectedItems.Count == 0)
                return;
            DisplayedFileData d = _list.SelectedItems[0].Tag as DisplayedFileData;
            if (d == null)
                return;
            if (d.Type == DisplayedFileDataType.LevelUp)
                ShowFolder(_folder.ParentFileData);
            else if (d.FileData.IsDirectory)
                ShowFolder(d.FileData);
            else if (FileSelected != null)
                FileSelected(this, new SelectedFileEventArgs() { fileData = d.FileData });
        }

        public void ShowCreateFolder()
        {
            BeginCreate(true);
        }

        public void ShowCreateFile()
        {
            BeginCreate(false);
        }

        public void CopyToPc(List<DisplayedFileData> files, string directory)
        {
            // One session covers the whole batch; finally ends it even if a copy throws.
            Guid session = _Server.StartOfSession(SessionReasons.CopyFileToPC);
            try
            {
                foreach (DisplayedFileData d in files)
                    CopyToPc(d.FileData, directory, session);
            }
            finally
            {
                _Server.EndOfSession(session);
            }
        }

        private void CopyToPc(FileData fd, string directory, Guid session)
        {
            string target = Path.Combine(directory, fd.ShortFileName);
            if (!fd.IsDirectory)
            {
                // A failed file is reported and the rest are still copied.
                if (NcFileOperations.CopyFileToPc(_Server, fd.FileName, target, session) != ErrorCodes.NoError)
                    PCNCMessageBox.Show("Не удалось скопировать файл " + fd.FileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // An existing PC folder is reused.
            Directory.CreateDirectory(target);
            foreach (FileData child in fd.ChildFileDataList)
                CopyToPc(child, target, session);
        }

        public void CopyFilesAndFoldersFromPC(List<FileInfo> files, List<DirectoryInfo> directories)
        {
            if (_folder == null)
                return;
            Guid session = _Server.StartOfSession(SessionReasons.CopyFileToNC);
            try
            {
                foreach (FileInfo f in files)
                    CopyFromPc(f, _folder.FileName, session);
                foreach (DirectoryInfo d in directories)
                    CopyFromPc(d, _folder.FileName, session);
            }
            finally
            {
                _Server.EndOfSession(session);
            }
            // Reloaded after the session has ended, to show the copied entries.
            Reload();
        }

        private void CopyFromPc(FileInfo file, string ncDirectory, Guid session)
        {
            // NC paths are joined with "/".
            if (_Server.FileManager.CopyPcFileToNc(file.FullName, ncDirectory + "/" + file.Name, session) != ErrorCodes.NoError)
                PCNCMessageBox.Show("Не удалось скопировать файл " + file.FullName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void CopyFromPc(DirectoryInfo directory, string ncDirectory, Guid session)
        {
            string ncName = ncDirectory + "/" + directory.Name;
            // An existing NC folder is reused; if creating it fails, its whole subtree is skipped.
            if (!_Server.FileManager.ContainsDirectory(ncName) && _Server.FileManager.CreateNcDirectory(ncDirectory, directory.Name) != ErrorCodes.NoError)
            {
                PCNCMessageBox.Show("Не удалось создать папку " + ncName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            foreach (FileInfo f in directory.GetFiles())
                CopyFromPc(f, ncName, session);
            foreach (DirectoryInfo d in directory.GetDirectories())
                CopyFromPc(d, ncName, session);
        }

        public void DeleteSelectedFilesOrFolders()
        {
            List<DisplayedFileData> files = GetSelectedFiles();
            // The question shows how many entries will be deleted.
            if (files.Count == 0 || PCNCMessageBox.Show("Удалить выбранные файлы и папки (" + files.Count + ")?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            foreach (DisplayedFileData d in files)
                if (Delete(d.FileData) != ErrorCodes.NoError)
                    PCNCMessageBox.Show("Не удалось удалить " + d.FileData.FileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            Reload();
        }

        private ErrorCodes Delete(FileData fd)
        {
            if (!fd.IsDirectory)
                return _Server.FileManager.RemoveNcFile(fd.FileName);
            // Iterates over a copy so that removing children cannot disturb the enumeration. Stops
            // at the first failure, which leaves the folder itself in place.
            foreach (FileData child in fd.ChildFileDataList.Cast<FileData>().ToList())
            {
                ErrorCodes ec = Delete(child);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            return _Server.FileManager.RemoveNcDirectory(fd.FileName);
        }

        /// <summary>
        /// Открывает папку файла и выделяет его строку, если файл есть в дереве.
        /// </summary>
        public void SelectFileRowIfCan(FileData fileData)
        {
            // Reloaded first so the lookup returns an object from the tree being shown.
            Reload();
            FileData fd;
            if (fileData == null || _Server.FileManager.FindNcFile(fileData.FileName, out fd) != ErrorCodes.NoError || fd == null)
                return;
            ShowFolder(fd.ParentFileData);
            foreach (ListViewItem item in _list.Items)
            {
                DisplayedFileData d = item.Tag as DisplayedFileData;
                // Compared by reference: only that file's row is selected, and all others are
                // cleared.
                item.Selected = d != null && d.FileData == fd;
            }
        }

        public void SwitchPanelFocus()
        {
            if (_list.Focused)
                _tree.Focus();
            else
                _list.Focus();
        }

        public override void SendKeysToControl(string keys)
        {
            // Keys go to the list unless the tree has focus.
            if (!_tree.Focused)
                _list.Focus();
            if (keys == "{ENTER}" && _list.Focused)
                SelectFile();
            else
                SendKeys.Send(keys);
        }

        private void BeginCreate(bool folder)
        {
            if (!CanModifyCurrentDirectory())
                return;
            _newIsFolder = folder;
            // Placeholder row with no Tag; List_AfterLabelEdit uses that to recognise it.
            ListViewItem item = _list.Items.Add(folder ? "Новая папка" : "Новый файл");
            _list.SelectedItems.Clear();
            item.Selected = true;
            _list.LabelEdit = true;
            _list.Focus();
            // Set before the edit opens so that the timer's Reload cannot clear the placeholder.
            SetEdited(true);
            item.BeginEdit();
        }

        private void List_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            _list.LabelEdit = false;
            // Ignores edits that end outside a create, or an index that is no longer in the list.
            if (!_isEdited || e.Item >= _list.Items.Count)
                return;
            ListViewItem item = _list.Items[e.Item];
            if (item.Tag == null && !string.IsNullOrEmpty(e.Label) && _folder != null)
            {
                ErrorCodes ec = _newIsFolder ? _Server.FileManager.CreateNcDirectory(_folder.FileName, e.Label)
                    : _Server.FileManager.CreateNcFile(_folder.FileName, e.Label);
                if (ec != ErrorCodes.NoError)
                    PCNCMessageBox.Show("Не удалось создать " + e.Label, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // The placeholder text is never kept; ending the edit triggers the reload that shows
            // the created entry.
            e.CancelEdit = true;
            SetEdited(false);
        }

        private void SetEdited(bool value)
        {
            IsEdited = value;
            if (EditingFileName != null)
                EditingFileName(this, new EditingFileNameEventArgs() { BeginEditing = value });
        }

        /// <summary>
        /// Перечитывает дерево папок и текущую папку (по полному имени) из файлового менеджера.
        /// </summary>
        private void Reload()
        {
            // Skipped during a name edit so the placeholder row survives.
            if (_Server == null || _Server.FileManager == null || _isEdited)
                return;
            FileData root;
            if (_Server.FileManager.GetNcRootDirectory(out root) != ErrorCodes.NoError)
                return;
            _root = root;
            // Stored so the timer does not reload again for the same change.
            _changes = root.ChangesCount;
            // Kept by name because a reload builds new FileData objects that old references would
            // not match.
            string current = _folder == null ? null : _folder.FileName;
            _filling = true;
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            // Only folders go into the tree; files are shown in the list only.
            _tree.Nodes.Add(FolderNode(root));
            _tree.Nodes[0].Expand();
            _tree.EndUpdate();
            _filling = false;
            FileData folder = null;
            // If the folder is gone, or it was the root, the root is shown.
            if (current != null && current != root.FileName)
                _Server.FileManager.FindNcDirectory(current, out folder);
            ShowFolder(folder ?? root);
        }

        private TreeNode FolderNode(FileData folder)
        {
            string key = ImageKey(new NCDirectoryFileSystemEntry(folder));
            // A root with an empty short name is shown as "/".
            TreeNode node = new TreeNode(string.IsNullOrEmpty(folder.ShortFileName) ? "/" : folder.ShortFileName) { Tag = folder, ImageKey = key, SelectedImageKey = key };
            if (folder.ChildFileDataList != null)
                foreach (FileData child in folder.ChildFileDataList)
                    if (child.IsDirectory)
                        node.Nodes.Add(FolderNode(child));
            return node;
        }

        private void ShowFolder(FileData folder)
        {
            if (folder == null)
                return;
            _folder = folder;
            // ChangeSelectedFile is raised once, after the list and the tree selection are both
            // settled.
            _filling = true;
            _list.BeginUpdate();
            _list.Items.Clear();
            if (folder.ParentFileData != null)
                AddItem(new LevelUpFileSystemEntry(), new DisplayedFileData() { Type = DisplayedFileDataType.LevelUp });
            // Folders first, then files, in two passes.
            foreach (FileData child in folder.ChildFileDataList)
                if (child.IsDirectory)
                    AddItem(new NCDirectoryFileSystemEntry(child), new DisplayedFileData() { Type = DisplayedFileDataType.Folder, FileData = child });
            foreach (FileData child in folder.ChildFileDataList)
                if (!child.IsDirectory)
                    AddItem(new NCFileFileSystemEntry(child), new DisplayedFileData() { Type = DisplayedFileDataType.Normal, FileData = child });
            if (_list.Items.Count > 0)
                _list.Items[0].Selected = true;
            _list.EndUpdate();
            TreeNode node = FindNode(_tree.Nodes, folder);
            if (node != null)
                _tree.SelectedNode = node;
            _filling = false;
            if (ChangeSelectedFile != null)
                ChangeSelectedFile(this, new ChangeSelectedFileEventArgs(SelectedFileData));
        }

        private void AddItem(IFileSystemEntry entry, DisplayedFileData data)
        {
            ListViewItem item = new ListViewItem(new string[] { entry.ShortFileName, entry.SizeString, entry.LastDateTimeString });
            item.ImageKey = ImageKey(entry);
            item.Tag = data;
            _list.Items.Add(item);
        }

        private string ImageKey(IFileSystemEntry entry)
        {
            // Entries in use get their own key, such as "…Used", so they can show a different
            // image.
            string key = entry.EntryType + (entry.InUse ? "Used" : "");
            if (!_images.Images.ContainsKey(key) && entry.Image != null)
                _images.Images.Add(key, entry.Image);
            return key;
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, FileData folder)
        {
            foreach (TreeNode n in nodes)
            {
                // Matched by reference, so only FileData from the current tree is found.
                if (n.Tag == folder)
                    return n;
                TreeNode found = FindNode(n.Nodes, folder);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
