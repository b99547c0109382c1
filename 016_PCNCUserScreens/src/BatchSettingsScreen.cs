/*
 * Hosts a batch settings control and turns panel button presses into calls on it, and also imports
 * and exports terminal settings archives. InitControl initializes the control, registers it as a
 * child and subscribes to its StateChanged event. Each reported state is stored in _state, and
 * UpdatePanels uses it to enable or disable the first four F actions. DestroyControl unsubscribes
 * before the control is destroyed. Terminal settings travel as a gzip-compressed tar of three XML
 * files, which are staged in a fresh temporary folder on both import and export.
 */
using System;
using System.IO;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using System.IO.Compression;

namespace PCNCUserScreens
{
        #region Class BatchSettingsScreen
	/// <summary>
	/// User screen for batch operations with settings.
	/// </summary>
	public class BatchSettingsScreen : BaseUserScreen
	{
		/// <summary>
		/// Last state reported through StateChanged and the only input UpdatePanels uses to switch
		/// F buttons 1 to 4. Until the first event arrives it holds default(ExpImpState).
		/// </summary>
		private ExpImpState _state;
		private System.ComponentModel.IContainer components;
		private DravoTra.BatchSettingsControl _batchSettingsControl;

		/// <summary>
		/// Конструктор экрана пакетных операций с настройками
		/// </summary>
		public BatchSettingsScreen()
                {
                        this.InitializeComponent();
                }

                #region ClientScreen methods
                /// <summary>
                /// Initialize user screen.
                /// </summary>
                /// <param name="server">Reference to Server object.</param>
                /// <param name="activate">True if user screen need be activate.</param>		
                public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			// The base class is initialized before the child control is initialized and
			// registered.
			base.InitControl(server, activate);

			// Инициализируем контрол
			_batchSettingsControl.InitControl(server, activate);

			// Добавляем его в список дочерних
			_ChildControls.Add(_batchSettingsControl);

			// DestroyControl removes this same handler. Calling InitControl twice without
			// DestroyControl in between would subscribe it twice, and each state change would then
			// refresh the panels twice.
			_batchSettingsControl.StateChanged += this._batchSettingsControl_StateChanged;
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Stores the reported state and requests a panel refresh, so the enabled buttons follow
		/// the control's current operation.
		/// </summary>
		void _batchSettingsControl_StateChanged(object sender, ExpImpStateChangedArgs args)
		{
			_state = args.state;
			this.UpdatePanels();
		}

		public override void DestroyControl()
		{
			// The handler is detached before the control is torn down, so nothing the control
			// raises during DestroyControl reaches this screen. The base class is destroyed last.
			_batchSettingsControl.StateChanged -= this._batchSettingsControl_StateChanged;
                        _batchSettingsControl.DestroyControl();
                        base.DestroyControl();
                }
                #endregion ClientScreen methods

                public override void OnShowUserScreen()
                {
                        base.OnShowUserScreen();
                       // Gives keyboard focus to the hosted control each time the screen is shown.
                       _batchSettingsControl.Focus();
                 }

                public override bool OnBeforeExit()
                {
                        // Adds no condition of its own, so exit is allowed exactly when the base
                        // class allows it.
                        if (!base.OnBeforeExit())
                                return false;
                        return true;

                }

		#region UserScreen methods
		/// <summary>
		/// Update panels
		/// </summary>
		/// <param name="fPanel">F buttons panel</param>
		/// <param name="mPanel">M buttons panel</param>
		/// <param name="sPanel">S buttons panel</param>
		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			// Handled in OnSPanelButtonClicked, case 7.
			sPanel.Buttons[7].ButtonText = "Перезапуск\nядра ЧПУ";

			// The exit label goes on whichever button is last, whatever the panel length. With
			// eight buttons that is index 7.
			fPanel.Buttons[fPanel.Buttons.Length-1].ButtonText = "Выход";
			// Labels 1 to 6 match cases 1 to 6 in OnFPanelButtonClicked.
			fPanel.Buttons[1].ButtonText = "Загрузить файл...";
			fPanel.Buttons[2].ButtonText = "Сохранить в файл...";
			fPanel.Buttons[3].ButtonText = "Загрузить из ЧПУ";
			fPanel.Buttons[4].ButtonText = "Отправить в ЧПУ";
			fPanel.Buttons[5].ButtonText = "Загрузить настройки терминала...";
			fPanel.Buttons[6].ButtonText = "Сохранить настройки терминала...";

			// Only buttons 1 to 4 depend on the state. Buttons 5 and 6 keep whatever enabled flag
			// they already have. For example, Empty while connected enables 1 and 3 and disables 2
			// and 4: data can be loaded from a file or from the NC, but nothing can be saved or
			// sent.
			switch (_state)
			{
				case ExpImpState.Empty:
					fPanel.Buttons[3].ButtonEnabled = Server.ConnectState == ConnectStates.Connected;
					fPanel.Buttons[4].ButtonEnabled = false;
					fPanel.Buttons[1].ButtonEnabled = true;
					fPanel.Buttons[2].ButtonEnabled = false;
					break;											
				// While an operation runs, all four data buttons are disabled, so a second load or
				// send cannot start.
				case ExpImpState.Progress:
					fPanel.Buttons[3].ButtonEnabled = false;
					fPanel.Buttons[4].ButtonEnabled = false;
					fPanel.Buttons[1].ButtonEnabled = false;
					fPanel.Buttons[2].ButtonEnabled = false;
					break;
				// Sync and Edit enable the same set. The NC exchange buttons additionally need
				// Server.ConnectState to be Connected.
				case ExpImpState.Sync:
					fPanel.Buttons[3].ButtonEnabled = Server.ConnectState == ConnectStates.Connected;
					fPanel.Buttons[4].ButtonEnabled = Server.ConnectState == ConnectStates.Connected;
					fPanel.Buttons[1].ButtonEnabled = true;
					fPanel.Buttons[2].ButtonEnabled = true;
					break;
				case ExpImpState.Edit:
					fPanel.Buttons[3].ButtonEnabled = Server.ConnectState == ConnectStates.Connected;
					fPanel.Buttons[4].ButtonEnabled = Server.ConnectState == ConnectStates.Connected;
					fPanel.Buttons[1].ButtonEnabled = true;
					fPanel.Buttons[2].ButtonEnabled = true;
					break;
			}
		}

		/// <summary>
		/// Обработка нажатия на F-кнопку.
		/// </summary>
		/// <param name="button">Ссылка на интерфейс нажатой кнопки</param>
		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			// Each case index equals the button whose label UpdatePanels sets.
			switch (button.Index)
                        {
                                case 1:
                                {
                                    using (PCNCOpenFileDialog openFileDlg = new PCNCOpenFileDialog())
                                    {
                                        openFileDlg.Filter = ".allsetbin";

                                        if (openFileDlg.ShowDialog() == DialogResult.OK)
                                        {
                                            // On a null name a warning is shown and break leaves
                                            // the switch case, and the using block still disposes
                                            // the dialog.
                                            if (openFileDlg.FileName == null)
                                            {
                                                PCNCMessageBox.Show(
                                                    "Не выбран файл с настройками!",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                break;
                                            }
                                            // Loading the chosen file is delegated entirely to the
                                            // hosted control.
                                            _batchSettingsControl.LoadFile(openFileDlg.FileName);
                                        }

                                    }
                                }
                                break;
                                case 2:
                               {
                                    using (PCNCSaveFileDialog saveDlg = new PCNCSaveFileDialog(".allsetbin"))
                                    {
                                        if (
                                            saveDlg.ShowDialog() == DialogResult.OK)
                                        {
                                            _batchSettingsControl.SaveFile(saveDlg.FileName);
                                        }
                                    }
                                }
                                break;
                                case 3:
                                    // These NC exchange calls are only reachable when UpdatePanels
                                    // enabled buttons 3 and 4, which requires a connection.
                                    _batchSettingsControl.LoadFromNC();
                                break;
                                case 4:
                                    _batchSettingsControl.SendToNC();
                                break;
                                case 5:
                                {
                                    LoadAllTerminalParams();
                                    // The panels are refreshed after the terminal settings action
                                    // even if its file dialog was cancelled.
                                    UpdatePanels();
                                }
                                break;
                                case 6:
                                {
                                    SaveAllTerminalParams();
                                    UpdatePanels();
                                }
                                break;
                        }
		}

		/// <summary>
		/// Обработка нажатия на S-кнопку.
		/// </summary>
		/// <param name="button">Ссылка на интерфейс нажатой кнопки</param>
		public override void OnSPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
				case 7:
					// Requests an NC exit with the soft reset code through the server's NC
					// functions.
					_Server.NcFunctions.NcExit(NcExitCodes.NcExit_SoftReset);
					break;
			}
		}
		#endregion UserScreen methods

                public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
                {
                        base.UpdateInterfaceSettings(interfaceSettings);

                        _batchSettingsControl.UpdateInterfaceSettings(interfaceSettings);
                }

        #region Save/Load Terminal Params

        /// <summary>
        /// Extracts the chosen archive into a new temp folder. Each of the three known XML files
        /// that is present is loaded into its SettingsContainer section and saved. Missing files
        /// are skipped, so an archive holding only LayoutSettings.xml changes only layout settings.
        /// </summary>
        private void LoadAllTerminalParams()
        {
            string fileName;
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = "Файл настроек GarriTo Ctrl (*.axiomasettings)|*.axiomasettings";

                // If the dialog is cancelled, the method returns before any temp folder is
                // created.
                if (dialog.ShowDialog() != DialogResult.OK) return;
                fileName = dialog.FileName;
            }

            // A random name gives each import its own subfolder under the user's temp path.
            var tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempPath);

            FileStream fs;
            using (fs = File.OpenRead(fileName))
            {
                
                // The file is decompressed with gzip and the tar stream read from that is
                // extracted into tempPath.
                var gzip = new GZipStream(fs, CompressionMode.Decompress);
                var tar = new TarReader(gzip);
                tar.ReadToEnd(tempPath);

            }

            if (File.Exists(Path.Combine(tempPath, "InterfaceSettings.xml")))
            {
                Singleton<SettingsContainer>.Instance.InterfaceSettings.LoadFrom(Path.Combine(tempPath, "InterfaceSettings.xml"));
                Singleton<SettingsContainer>.Instance.InterfaceSettings.Save();
            }
            if (File.Exists(Path.Combine(tempPath, "LayoutSettings.xml")))
            {
                Singleton<SettingsContainer>.Instance.LayoutSettings.LoadFrom(Path.Combine(tempPath, "LayoutSettings.xml"));
                Singleton<SettingsContainer>.Instance.LayoutSettings.Save();
            }
            if (File.Exists(Path.Combine(tempPath, "MachineSettings.xml")))
            {
                Singleton<SettingsContainer>.Instance.MachineSettings.LoadFrom(Path.Combine(tempPath, "MachineSettings.xml"));
                Singleton<SettingsContainer>.Instance.MachineSettings.Save();
            }

            // Change listeners are notified once, after all sections present in the archive have
            // been loaded and saved.
            Singleton<SettingsContainer>.Instance.FireSettingsChanged();

            // Only these three names are removed. The non-recursive Directory.Delete below
            // requires the folder to be empty by then.
            File.Delete(Path.Combine(tempPath, "InterfaceSettings.xml"));
            File.Delete(Path.Combine(tempPath, "LayoutSettings.xml"));
            File.Delete(Path.Combine(tempPath, "MachineSettings.xml"));

            Directory.Delete(tempPath);
        }

        /// <summary>
        /// Counterpart of LoadAllTerminalParams that uses the same three file names. Each settings
        /// section is written to a temp folder with SaveAs, packed into a tar compressed with gzip
        /// at the chosen path, and the temp files are then removed.
        /// </summary>
        private void SaveAllTerminalParams()
        {
            string fileName;
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "Файл настроек GarriTo Ctrl (*.axiomasettings)|*.axiomasettings";

                if (dialog.ShowDialog() != DialogResult.OK) return;
                fileName = dialog.FileName;
            }

            var tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(tempPath);

            Singleton<SettingsContainer>.Instance.InterfaceSettings.SaveAs(Path.Combine(tempPath, "InterfaceSettings.xml"));
            Singleton<SettingsContainer>.Instance.LayoutSettings.SaveAs(Path.Combine(tempPath, "LayoutSettings.xml"));
            Singleton<SettingsContainer>.Instance.MachineSettings.SaveAs(Path.Combine(tempPath, "MachineSettings.xml"));
            // The nested using blocks dispose innermost first, so the tar writer and then the gzip
            // stream finish writing before the file stream closes.
            using (var fs = File.Create(fileName))
            using (var gzip = new GZipStream(fs, CompressionMode.Compress))
            using (var tar = new TarWriter(gzip))
            {
                tar.Write(Path.Combine(tempPath, "InterfaceSettings.xml"), true);
                tar.Write(Path.Combine(tempPath, "LayoutSettings.xml"), true);
                tar.Write(Path.Combine(tempPath, "MachineSettings.xml"), true);
            }

            File.Delete(Path.Combine(tempPath, "InterfaceSettings.xml"));
            File.Delete(Path.Combine(tempPath, "LayoutSettings.xml"));
            File.Delete(Path.Combine(tempPath, "MachineSettings.xml"));

            Directory.Delete(tempPath);
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when disposing is true and it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
                this._batchSettingsControl = new DravoTra.BatchSettingsControl();
                this.SuspendLayout();
                // 
                // _batchSettingsControl
                // 
                this._batchSettingsControl.Active = false;
                this._batchSettingsControl.BackColor = System.Drawing.SystemColors.Control;
                this._batchSettingsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                this._batchSettingsControl.ControlBackColor = System.Drawing.SystemColors.Control;
                this._batchSettingsControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
                this._batchSettingsControl.ControlFontLargeSize = 1.25F;
                this._batchSettingsControl.ControlFontSmallSize = 0.75F;
                this._batchSettingsControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
                this._batchSettingsControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
                this._batchSettingsControl.Dock = System.Windows.Forms.DockStyle.Fill;
                this._batchSettingsControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._batchSettingsControl.ForeColor = System.Drawing.SystemColors.ControlText;
            this._batchSettingsControl.HeaderBackColor = System.Drawing.Color.Empty;
                this._batchSettingsControl.HeaderFont = null;
                this._batchSettingsControl.HeaderForeColor = System.Drawing.Color.Empty;
                this._batchSettingsControl.Location = new System.Drawing.Point(1, 1);
                this._batchSettingsControl.Name = "_batchSettingsControl";
                this._batchSettingsControl.Size = new System.Drawing.Size(650, 442);
                this._batchSettingsControl.TabIndex = 0;
                // 
                // BatchSettingsScreen
                // 
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
                this.Controls.Add(this._batchSettingsControl);
                this.Name = "BatchSettingsScreen";
                this.Padding = new Padding(1);
                this.Size = new System.Drawing.Size(652, 444);
                this.ResumeLayout(false);
        }
        #endregion Windows Form Designer generated code

#endregion Component Designer generated code
}
	#endregion Class BatchSettingsScreen
}
