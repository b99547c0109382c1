/*
 * Four dialog screens built on FileDialogScreen, each configuring the inherited
 * fileManagerControl1 in its constructor. The open dialogs allow a single selection, or several in
 * the multi-file subclass. The folder save dialog hides files and turns function-panel button 2
 * into a create-folder command. The file save dialog adds a name box and joins the stored short
 * name to the selected or current directory to build FileName.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PcNcTerminalCommon;
using DravoTra;

namespace PCNCUserScreens
{
    public class PCNCOpenFileDialog : FileDialogScreen
    {
        public PCNCOpenFileDialog()
        {
            panelName.HeaderText = "Выберите файл или папку";
            fileManagerControl1.ShowCurrentDirectory = true;
            fileManagerControl1.ShowFileName = false;
            fileManagerControl1.MultiSelect = false;
        }

        public string Filter
        {
            set
            {
                fileManagerControl1.Filter = value;
            }
        }
    }

    public class PCNCOpenFilesDialog : PCNCOpenFileDialog
    {
        public PCNCOpenFilesDialog()
        {
            fileManagerControl1.MultiSelect = true;
            fileManagerControl1.ShowCurrentDirectory = true;
        }
    }

    public class PCNCSaveFilesDialog : FileDialogScreen
    {
        /// <summary>
        /// True while the control reports that a name is being edited; it disables the
        /// create-folder button.
        /// </summary>
        private bool _EditingMode = false;

        public PCNCSaveFilesDialog()
        {
            panelName.HeaderText = "Выберите папку для сохранения";
            fileManagerControl1.ShowCurrentDirectory = true;
            fileManagerControl1.ShowFiles = false;
            fileManagerControl1.ShowFileName = false;
            fileManagerControl1.EditingFileName += fileManagerControl1_EditingFileName;
            fileManagerControl1.MultiSelect = false;
        }

        private void fileManagerControl1_EditingFileName(object sender, EditingFileNameEventArgs args)
        {
            _EditingMode = args.BeginEditing;
            // Refreshes the panels so the override below applies the new editing state to button
            // 2.
            UpdatePanels();
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            // Runs after the base setup, so it replaces whatever the base put on button 2.
            fPanel.Buttons[2].ButtonText = "Создать папку";
            fPanel.Buttons[2].ButtonEnabled = !_EditingMode;
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            base.OnFPanelButtonClicked(button);
            if (button.Index == 2)
                fileManagerControl1.ShowCreateFolder();
        }
    }

    public class PCNCSaveFileDialog : PCNCSaveFilesDialog
    {
        /// <summary>
        /// Name without a directory, taken from the constructor argument and later from the
        /// control's name box.
        /// </summary>
        private string _ShortFileName;

        public override string FileName
        {
            get
            {
                // The selected directory wins over the current one: DirectoryInfo C:\Out with
                // "a.nc" gives C:\Out\a.nc, and with neither directory the result is "".
                if (DirectoryInfo != null)
                    return Path.Combine(DirectoryInfo.FullName, _ShortFileName);
                else if (CurrentDirectoryInfo!=null)
                    return Path.Combine(CurrentDirectoryInfo.FullName, _ShortFileName);
                else return "";

            }
        }

        public PCNCSaveFileDialog(string fileName = "")
        {
            panelName.HeaderText = "Выберите файл для сохранения";
            fileManagerControl1.ShowFiles = true;
            fileManagerControl1.ShowFileName = true;
            _ShortFileName = fileName;
            fileManagerControl1.FileName = fileName;
        }

        public override void SelectFile(DisplayedFileData dfd)
        {
            // Stores the typed name before the base selection runs.
            _ShortFileName = fileManagerControl1.FileName;
            base.SelectFile(dfd);
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            if (button.Index == 0)
            {
                // Button 0 copies the typed name before the base handles the click, so FileName
                // reflects the latest text.
                _ShortFileName = fileManagerControl1.FileName;
                UpdateFiles();
            }
            base.OnFPanelButtonClicked(button);
        }
    }
}
