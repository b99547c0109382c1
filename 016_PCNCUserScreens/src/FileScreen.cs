/*
 * Hosts a file manager control as a full screen and maps the F-panel buttons to its operations:
 * select, edit, create folder or file, copy to disk, copy into the machine, and delete.
 * UpdatePanels relabels the buttons and enables each one from the control's Can... checks and the
 * active channel's state. It reruns whenever the control reports a selection change or the start
 * or end of a file-name edit. The edit flag is mirrored into the control; while it is set, the
 * Return button ends the edit instead of closing the screen.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Экран файлового менеджера
    /// </summary>
    public partial class FileScreen : BaseMainScreen
    {
        /// <summary>
        /// Callback set from outside the screen; it receives the FileData of a chosen file, and it
        /// is skipped if null.
        /// </summary>
        public DlgFileDataCallback _DlgFileData;
        /// <summary>
        /// Only written through IsEdited, so the control always gets the same value.
        /// </summary>
        protected bool _is_edited = false;  //флаг.показывающий, что в управляющем элементе запущено редактирование имени файла

        /// <summary>
        /// Конструктор
        /// </summary>
        public FileScreen()
        {
            InitializeComponent();
            StandartLastButton = false;
        }

        /// <summary>
        /// Set from the control's EditingFileName event and cleared by the Return button; while
        /// true, UpdatePanels disables every F button.
        /// </summary>
        public bool IsEdited
        {
            get { return _is_edited; }
            set
            {
                _is_edited = value;
                // The null check covers a set made before InitializeComponent has created the
                // control.
                if (ncFileManagerControl1 != null) ncFileManagerControl1.IsEdited = _is_edited; 
            }
        }

        /// <summary>
        /// Подготовка управляющих элементов на экране.
        /// Непосредственно перед вызовом экрана на основе данных из конфигурационного файла происходит
        /// инициализация всех управляющих элементов на экране.
        /// </summary>
        /// <param name="server">Обработчик соединения к ядру</param>
        /// <param name="activate">Флаг, указывающий делать ли управляющий элемент активным сразу после его инициализации</param>
        /// <returns>Код ошибки</returns>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            ncFileManagerControl1.InitControl(server, activate);
            // Adding the control to _ChildControls lets the base screen handle it together with
            // its other child controls.
            _ChildControls.Add(ncFileManagerControl1);

            // FileSelected is wired here rather than in the designer, so the handler only runs
            // after InitControl.
            ncFileManagerControl1.FileSelected += NcFileManagerControl1_FileSelected;

            return ErrorCodes.NoError;
        }

        private void NcFileManagerControl1_FileSelected(object sender, SelectedFileEventArgs e)
        {
            // These are the same three conditions that enable F button 0 in UpdatePanels, checked
            // again when the event arrives: the channel must be Ready and in Auto mode, and the
            // control must allow selection. Otherwise the selection is dropped and the screen
            // stays open.
            if (_ScreenManager.ActiveChannel.State != ChannelStates.Ready || _ScreenManager.ActiveChannel.Mode != ChannelModes.Auto
                || !ncFileManagerControl1.CanSelectFile())
            {
                return;
            }
            if ((_DlgFileData != null) && (e.fileData != null))
            {
                _DlgFileData(e.fileData);

            }
            // After a valid selection the screen always returns to the previous one, even when
            // there is no callback or no file data.
            _ScreenManager.PrevScreen();
        }

        /// <summary>
        /// Подготовка управляющих элементов экрана, которые не связаны непосредственно с каналом. 
        /// Вызывается непосредственно перед вызовом экрана, при необходимости фиксации первоначальных изменений.
        /// Этот метод необходимо переопределить
        /// </summary>
        /// <param name="InterfaceSettings">Настройки интерфейса пользователя</param>
        public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
        {
            base.UpdateInterfaceSettings(InterfaceSettings);
            ncFileManagerControl1.UpdateInterfaceSettings(InterfaceSettings);
        }

        /// <summary>
        /// Обновление всех управляющих элементов на вызванном экране.
        /// Каждый раз, когда независимо от канала меняются управляющие элементы F, M и S-панелей,
        /// вызывается соотвествующая функция UpdatePanels каждого вызываемого экрана
        /// </summary>
        /// <param name="fPanel">F-панель</param>
        /// <param name="mPanel">M-панель</param>
        /// <param name="sPanel">S-панель</param>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            fPanel.Buttons[0].ButtonText = "Выбрать";
            fPanel.Buttons[1].ButtonText = "Редактор";
            fPanel.Buttons[2].ButtonText = "Создать папку";
            fPanel.Buttons[3].ButtonText = "Создать файл";
            fPanel.Buttons[4].ButtonText = "Копировать на диск...";
            fPanel.Buttons[5].ButtonText = "Копировать в станок...";
            fPanel.Buttons[6].ButtonText = "Удалить";
            // The last button is Return, whatever the panel's length; with eight buttons that is
            // index 7, the index OnFPanelButtonClicked tests after its switch.
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

            FileData fd = ncFileManagerControl1.SelectedFileData;

            FileData directory = ncFileManagerControl1.SelectedTreeFolder;

            if (IsEdited)
            {
                foreach (IPCNCButton b in fPanel.Buttons)
                {
                    b.ButtonEnabled = false;
                }
            }
            else
            {
                // The check is made on the tree folder when it is the cycles directory or when no
                // file is selected; otherwise it is made on the selected file.
                FileSystemHelpers.IsFileAccessAllowedForUser((directory != null && directory.IsCyclesDirectory) || fd == null ? directory : fd);

                // Selecting for a run needs the active channel Ready and in Auto mode. Editing
                // (button 1) only needs CanSelectFile.
                fPanel.Buttons[0].ButtonEnabled = _ScreenManager.ActiveChannel.State == ChannelStates.Ready && _ScreenManager.ActiveChannel.Mode == ChannelModes.Auto
                        && ncFileManagerControl1.CanSelectFile();
                fPanel.Buttons[1].ButtonEnabled =ncFileManagerControl1.CanSelectFile();
                fPanel.Buttons[2].ButtonEnabled = ncFileManagerControl1.CanModifyCurrentDirectory();
                fPanel.Buttons[3].ButtonEnabled = ncFileManagerControl1.CanModifyCurrentDirectory();
                fPanel.Buttons[4].ButtonEnabled = ncFileManagerControl1.CanCopyToPC();
                // Copying into the machine writes into the current directory, so it uses the same
                // check as creating a folder or file.
                fPanel.Buttons[5].ButtonEnabled = ncFileManagerControl1.CanModifyCurrentDirectory();
                fPanel.Buttons[6].ButtonEnabled = ncFileManagerControl1.CanDelete();
            }

            ButtonHelpers.FillStandartSButtons(sPanel, true, true);
            // S button 6 is enabled when the current row can be entered as a directory or selected
            // as a file.
            sPanel.Buttons[6].ButtonEnabled = ncFileManagerControl1.CanEnterDirectory() || ncFileManagerControl1.CanSelectFile();

        }

        /// <summary>
        /// Copies the selected rows to the PC; with nothing selected it returns at once.
        /// </summary>
        private void SaveFileOrFiles()
        {
            List<DisplayedFileData> files = ncFileManagerControl1.GetSelectedFiles();
            if (files.Count == 0) return;

            // A single plain file gets a save-file dialog preset with its short name. Several
            // rows, or a single directory, get a folder dialog instead.
            if (files.Count == 1    // Сохранение NcFile/NckFile
                && files[0].FileData != null
                && !files[0].FileData.IsDirectory)
            {
                var dlg = new PCNCSaveFileDialog(files[0].ShortFileName);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The FileData is cast to NcFileInfo to get the machine-side file name used as
                    // the copy source.
                    NcFileOperations.CopyFileToPc(_Server, ((NcFileInfo)(files[0].FileData)).FileName, dlg.FileName);
                }
            }
            else   // Сохранение нескольких объектов, с выбором директории
            {
                var saveFilesDialog = new PCNCSaveFilesDialog();
                if (saveFilesDialog.ShowDialog() == DialogResult.OK)
                {
                    string directory = "";
                    // The folder picked in the dialog wins over the dialog's current folder; if it
                    // has neither, nothing is copied.
                    if (saveFilesDialog.DirectoryInfo != null)
                    {
                        directory = saveFilesDialog.DirectoryInfo.FullName;
                    }
                    else if (saveFilesDialog.CurrentDirectoryInfo != null)
                    {
                        directory = saveFilesDialog.CurrentDirectoryInfo.FullName;
                    }
                    else
                    {
                        return;
                    }
                    ncFileManagerControl1.CopyToPc(files, directory);
                }
            }
        }

        /// <summary>
        /// Определение действия при нажатии на кнопку.
        /// Каждый вызываемый экран должен переопределить этот метод
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    ncFileManagerControl1.SelectFile();
                    break;
                case 1: // Редактирование
                    FileData fd = ncFileManagerControl1.SelectedFileData;
                    if (fd != null && !fd.IsDirectory)
                    {
                        // The editor is fetched as a persistent screen by type name. It is shown
                        // only when ShouldOpen accepts the file, and the FileData is assigned
                        // before Show.
                        EditorScreen screen = (EditorScreen)_ScreenManager.NewPersistentScreen(
                            Type.GetType("PCNCUserScreens.EditorScreen"), false);
                        if (screen.ShouldOpen(fd))
                        {
                            screen.FileData = fd;
                            // When the editor saves under a new name, screen_FileSavedAsNewFile
                            // moves the list selection to that file.
                            screen.FileSavedAsNewFile += screen_FileSavedAsNewFile;
                            screen.Show();
                        }
                    }
                    break;
                case 2:
                    ncFileManagerControl1.ShowCreateFolder();
                    break;
                case 3:
                    ncFileManagerControl1.ShowCreateFile();
                    break;
                case 4:
                    SaveFileOrFiles();
                    break;
                case 5:
                    using (PCNCOpenFilesDialog openFilesDialog = new PCNCOpenFilesDialog())
                    {
                        if (openFilesDialog.ShowDialog() == DialogResult.OK)
                        {
                            ncFileManagerControl1.CopyFilesAndFoldersFromPC(openFilesDialog.Files, openFilesDialog.Directories);
                        }
                    }
                    break;
                case 6:
                    ncFileManagerControl1.DeleteSelectedFilesOrFolders();
                    break;
            }
            // Return is checked after the switch. During a file-name edit the first press only
            // cancels the edit and refreshes the panels; a later press closes the screen.
            if (button.Index == button.ParentPanel.Buttons.Length - 1) //Для кнопки "Возврат"
            {
                if (IsEdited)
                {
                    IsEdited = false;
                    UpdatePanels();
                }
                else Close();
            }
        }
        private void screen_FileSavedAsNewFile(object sender, EventArgs e)
        {
            // The sender is the editor that raised the event, and its FileData now names the new
            // file.
            ncFileManagerControl1.SelectFileRowIfCan((sender as EditorScreen).FileData);
        }

        /// <summary>
        /// Определение действия при нажатии на кнопку.
        /// Каждый вызываемый экран должен переопределить этот метод
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            String s;
            // The standard S button is turned into a key string for the control, and focus goes
            // back to the control so the keys act on it.
            if (ButtonHelpers.OnStandartSButtonClicked(button, out s))
            {
                ncFileManagerControl1.SendKeysToControl(s);
                ncFileManagerControl1.Focus();
            }
        }

        /// <summary>
        /// Обработчик нажатия на кнопку TAB клавиатуры.
        /// </summary>
        public override void TabButtonPress()
        {
            ncFileManagerControl1.SwitchPanelFocus();
        }

        private void ncFileManagerControl1_EditingFileName(object sender, EditingFileNameEventArgs args)
        {
            IsEdited = args.BeginEditing;
            UpdatePanels();
        }

        private void ncFileManagerControl1_ChangeSelectedFile(object sender, EvvaVo.ChangeSelectedFileEventArgs args)
        {
            // A null selection is ignored, and the panels keep their last state.
            if (args.fd == null)
                return;

            UpdatePanels(); // В UpdatePanels проверяем, можно ли каким-то правам разрешить доступ. Иначе - запрещаем.
        }

        public override void DestroyControl()
        {
            // The base teardown runs only when the server and its file manager exist; otherwise
            // the method does nothing.
            if (Server == null || Server.FileManager == null) return;
            base.DestroyControl();
        }
    }
}
