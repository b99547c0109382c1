/*
 * Wraps a file manager control as a modal dialog that reports what the user picked. Picking an
 * entry in the control, or pressing the first F-panel button, copies the control's selection into
 * the Files and Directories lists. It also sets FileInfo, DirectoryInfo and CurrentDirectoryInfo,
 * then closes with an OK result. Callers read those fields after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using System.IO;
using DravoTra;
using System.Drawing.Printing;

namespace PCNCUserScreens
{
	public partial class FileDialogScreen : BaseUserDialogScreen
	{
		public FileInfo FileInfo;
		public DirectoryInfo DirectoryInfo;
		public DirectoryInfo CurrentDirectoryInfo;
		public virtual string FileName
		{
			get
			{
				if (FileInfo == null)
					return null;
				return FileInfo.FullName;
			}
		}
		/// <summary>
		/// Both lists are only appended to, so FileInfo and DirectoryInfo are the first entries
		/// ever added to them.
		/// </summary>
		public List<DirectoryInfo> Directories = new List<DirectoryInfo>();
		public List<FileInfo> Files = new List<FileInfo>();

		public FileDialogScreen()
		{
			InitializeComponent();
			_ChildControls.Add(fileManagerControl1);
			_ChildControls.Add(panelName);
			fileManagerControl1.FileSelected += new EventHandler<SelectedFileEventArgs>(FileManagerControl1_FileSelected);
			fileManagerControl1.ShowHidden = _ScreenManager.SettingsContainer.InterfaceSettings.ShowHiddenFiles;
		}

		void FileManagerControl1_FileSelected(object sender, SelectedFileEventArgs e)
		{
			SelectFiles();
		}

		public virtual void SelectFile(DisplayedFileData dfd)
		{
			SelectFiles();
		}

		/// <summary>
		/// Files are tested before directories, so an entry carrying both counts as a file, and one
		/// carrying neither is skipped. With the selection [a.txt, dir1, b.txt], Files becomes
		/// [a.txt, b.txt], Directories becomes [dir1], FileInfo is a.txt and DirectoryInfo is dir1.
		/// </summary>
		protected void UpdateFiles()
		{
			List<DisplayedFileData> list = fileManagerControl1.GetSelectedFileDatas();
			if (list != null)
			{
				foreach (DisplayedFileData dfd in list)
				{
					if (dfd.FileInfo != null)
						Files.Add(dfd.FileInfo);
					else if (dfd.DirectoryInfo != null)
						Directories.Add(dfd.DirectoryInfo);
				}
			}
			if (Files.Count > 0)
				this.FileInfo = Files[0];
			if (Directories.Count > 0)
				this.DirectoryInfo = Directories[0];
			// The folder being browsed is recorded even when nothing is selected.
			this.CurrentDirectoryInfo = fileManagerControl1.CurrentDirectory;
		}

		public void SelectFiles()
		{
			UpdateFiles();
			this._Result = DialogResult.OK;
			Close();
		}

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);
			fPanel.Buttons[0].ButtonText = "OK";
			fPanel.Buttons[1].ButtonText = "Отмена";
            ButtonHelpers.FillStandartSButtons(sPanel, true, true);
		}
		
		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
			case 0: 
				SelectFiles();
				this._Result = DialogResult.OK;
				Close();
				break;
			case 1:
				this._Result = DialogResult.Cancel;
				Close();
				break;
			}
		}

		/// <summary>
		/// Text from a standard S-panel button is sent to the file control as key input; an empty
		/// result is ignored.
		/// </summary>
		public override void OnSPanelButtonClicked(IPCNCButton button)
		{
			string text;
			if (ButtonHelpers.OnStandartSButtonClicked(button, out text))
				if (text != "")
					fileManagerControl1.SendKeysToControl(text);
		}

		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			base.UpdateInterfaceSettings(interfaceSettings);
			this.panelName.Visible = interfaceSettings.ShowDialogHeader;
			this.Padding = new Padding(interfaceSettings.DialogPadding);
		}
	}
}
