/*
 * Hosts an NC code editor control in a user screen and maps the terminal's F-panel and S-panel
 * buttons to editor actions such as find, replace, go-to, save, line numbering and commenting.
 * InitControl, UpdateInterfaceSettings and DestroyControl are forwarded to the embedded editor.
 * InitControl also makes this screen the editor's owner, so the editor can call back through
 * SetTextChanged and SetCaretPos. UpdatePanels rebuilds button captions and enabled states from
 * the editor's state, and actions that change that state call it again. LockUIButtons and
 * UnlockUIButtons work only after UpdatePanels has stored the main panel.
 */
namespace PCNCUserScreens {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Threading;
	using EvvaVo;
	using PcNcTerminalCommon;
	using DravoTra;

	#region EditorScreen
	public class EditorScreen : BaseUserScreen, IEditorOwner {
		#region IEditorOwner Members

		/// <summary>
		/// Raised after every Save-as press; the save dialog's result is not checked first.
		/// </summary>
		public event EventHandler<EventArgs> FileSavedAsNewFile;
		/// <summary>
		/// Function-panel mode; only state 0 sets F-panel captions and handles F-panel clicks.
		/// </summary>
		int _f_state = 0;

		/// <summary>
		/// Reading returns the editor's edited data; assigning loads the given file into the
		/// editor.
		/// </summary>
		public FileData FileData {
			get { return _ncCodeEditor.EditedFileData; }
			set { _ncCodeEditor.SetFileForEdit(value); }
		}

		/// <summary>
		/// With no editor yet any file may be opened; otherwise the editor decides.
		/// </summary>
		public bool ShouldOpen(NcFileInfo fileInfo) {
			return _ncCodeEditor == null || _ncCodeEditor.ShouldWorkWithFile(fileInfo);
		}

		string _help_str_pattern_short = "Строка: {0}, Смещение {1}, Позиция {2}";
		string _help_str_pattern = "Строка: {0}, Смещение {1}, Позиция {2}, Поиск \"{3}\", Замена на \"{4}\"";
		/// <summary>
		/// Set in UpdatePanels: _mainPanel gets the F panel and _sidePanel gets the M panel.
		/// </summary>
		IPCNCPanel _mainPanel;
		IPCNCPanel _sidePanel;

		#endregion

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private NcCodeEditor _ncCodeEditor;
		/// <summary>
		/// Reentrancy guard, because SetTextChanged calls UpdatePanels, which may trigger further
		/// editor callbacks.
		/// </summary>
		private bool _updatingChanges = false;
		/// <summary>
		/// Enabled flags of the first eight main-panel buttons, written by LockUIButtons and read
		/// back by UnlockUIButtons.
		/// </summary>
		private bool[] _arrayOfButtonsActivity = new bool[8];

		public EditorScreen() {
			InitializeComponent();
			_CustomTabHandler = false;
		}

		/// <summary>
		/// The base is initialised before the editor and the Owner link. Only the base's error code
		/// is returned.
		/// </summary>
		public override ErrorCodes InitControl(AbstractServer server, bool activate) {
			var errCode = base.InitControl(server, activate);
			_ncCodeEditor.InitControl(server, activate);
			_ncCodeEditor.Owner = this;
			return errCode;
		}

		public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings) {
			base.UpdateInterfaceSettings(InterfaceSettings);
			_ncCodeEditor.UpdateInterfaceSettings(InterfaceSettings);
		}

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel) {
			base.UpdatePanels(fPanel, mPanel, sPanel);
			_mainPanel = fPanel;
			_sidePanel = mPanel;

			// Without an F panel the S panel is not updated either.
			if(fPanel == null) {
				return;
			}

			// While the editor works in the background, all eight F buttons are disabled and the S
			// panel is left unchanged.
			if(_ncCodeEditor.BkGrndWork) {
				fPanel.Buttons[0].ButtonEnabled = false;
				fPanel.Buttons[1].ButtonEnabled = false;
				fPanel.Buttons[2].ButtonEnabled = false;
				fPanel.Buttons[3].ButtonEnabled = false;
				fPanel.Buttons[4].ButtonEnabled = false;
				fPanel.Buttons[5].ButtonEnabled = false;
				fPanel.Buttons[6].ButtonEnabled = false;
				fPanel.Buttons[7].ButtonEnabled = false;
				return;
			}
			else {
				if(_f_state == 0) {
					fPanel.Buttons[0].ButtonText = "Переменные станка";
					fPanel.Buttons[1].ButtonText = "Нумеровать кадры...";
					fPanel.Buttons[2].ButtonEnabled = true;
					fPanel.Buttons[3].ButtonText = "Замена...";
					fPanel.Buttons[2].ButtonText = "Поиск...";
					fPanel.Buttons[4].ButtonText = "Переход...";
					fPanel.Buttons[6].ButtonText = "Сохранить как..";
					fPanel.Buttons[6].ButtonEnabled = true;
					fPanel.Buttons[5].ButtonText = "Сохранить";
					fPanel.Buttons[5].ButtonEnabled = _ncCodeEditor.Dirty; // делаем её активной только в случае если текст менялся
					_mainPanel.Buttons[5].ButtonEnabled = _ncCodeEditor.Dirty;
				}
				//стрелку назад закидываем на последнюю кнопку
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";
			}

			// The Up and Down standard keys are enabled and are then handled by ButtonHelpers in
			// OnSPanelButtonClicked.
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
			sPanel.Buttons[0].ButtonText = "Нумерация";
			sPanel.Buttons[0].ButtonEnabled = true;
			sPanel.Buttons[0].Checked = _ncCodeEditor.NumberEnable;
			sPanel.Buttons[2].ButtonText = "Найти далее";
			sPanel.Buttons[3].ButtonText = "Заменить";
			sPanel.Buttons[2].ButtonEnabled = true;
			sPanel.Buttons[3].ButtonEnabled = true;
			sPanel.Buttons[5].ButtonText = "Вставить парам.\nпрограмму";
			sPanel.Buttons[5].ButtonEnabled = true;
			// These captions draw comment and uncomment icons, matching CommentUncomment(true) and
			// CommentUncomment(false) in OnSPanelButtonClicked.
			sPanel.Buttons[6].ButtonText = "_____\n ->//__\n ->//__\n_____"; //Комментарий
			sPanel.Buttons[6].ButtonEnabled = true;
			sPanel.Buttons[7].ButtonText = "_____\n <-//__\n <-//__\n_____";
			sPanel.Buttons[7].ButtonEnabled = true;
			// Find-next is disabled when the editor cannot find next. Replace is disabled only
			// when, in addition, the editor cannot replace.
			if(_ncCodeEditor == null || !_ncCodeEditor.CanFindNext()) {
				sPanel.Buttons[2].ButtonEnabled = false;
				if(!_ncCodeEditor.CanReplace) {
					sPanel.Buttons[3].ButtonEnabled = false;
				}
			}
		}

		/// <summary>
		/// Returning false vetoes the exit; that happens only when unsaved text exists and the user
		/// cancels the save prompt.
		/// </summary>
		public override bool OnBeforeExit() {
			if(_ncCodeEditor.Dirty && _ncCodeEditor.SaveDialogRequest(true, false) == DialogResult.Cancel) {
				return false;
			}

			if(_ScreenManager.ActiveScreen is ProgressScreen) {
				// Waits up to 20 × 100 ms = 2 s for a progress screen to close, refreshing it each
				// tick so it keeps repainting.
				for(int i = 20; _ScreenManager.ActiveScreen is ProgressScreen && i > 0; i--) {
					Thread.Sleep(100);
					_ScreenManager.ActiveScreen.RefreshControl();
				}
			}
			// If the progress screen is still active after the wait, the screen manager steps back
			// from it.
			if(_ScreenManager.ActiveScreen is ProgressScreen) {
				_ScreenManager.PrevScreen();
			}

			_ncCodeEditor.Clear();
			_ncCodeEditor.Focus();

			return true;
		}

		/// <summary>
		/// Each press is handled by the switch and then also offered to ButtonHelpers. A standard
		/// digit or arrow key is sent to the editor as keystrokes.
		/// </summary>
		public override void OnSPanelButtonClicked(IPCNCButton button) {
			switch(button.Index) {
				case 0: { //Нумерация
					_ncCodeEditor.NumberEnable = !_ncCodeEditor.NumberEnable;
					UpdatePanels();
					break;
				}
				case 2: {
					_ncCodeEditor.Find(false);
					break;
				}
				case 3: { //Замена
					_ncCodeEditor.Replace(true);
					break;
				}
				case 5: {
					var pps = new ParamProgramScreen();
					// The parameter program screen receives the editor's InsertText as its
					// callback, so the generated block lands in the edited text.
					pps._DlgCycleBlock = _ncCodeEditor.InsertText;
					this._ScreenManager.NewScreen(pps);
					break;
				}
				case 6: 
					_ncCodeEditor.CommentUncomment(true);
					break;
				case 7:
					_ncCodeEditor.CommentUncomment(false);
					break;
			}

			//Страндартные кнопки с цифрами
			string resStr;
			if(ButtonHelpers.OnStandartSButtonClicked(button, out resStr)) {
				_ncCodeEditor.SendKeysToControl(resStr);
			}
		}

		public override void OnFPanelButtonClicked(IPCNCButton button) {
			if(_f_state == 0) {
				switch(button.Index) {
					case 0: { // Кнопка переменных станка
						_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.VariablesScreen"), true);
						break;
					}
					case 1: { //Настройка для нумерации
						_ncCodeEditor.OpenNumerateStringsDlg();
						break;
					}
					case 5: {
						_ncCodeEditor.SaveDialogRequest(false, false);
						break;
					}
					case 6: { // Save program as...
						_ncCodeEditor.SaveDialogRequest(false, true);
						if(FileSavedAsNewFile != null) {
							FileSavedAsNewFile(this, new EventArgs());
						}
						break;
					}
					case 2: { // Find
						// FindDialogCall takes 1 for find, 2 for replace and 3 for go-to, matching
						// the captions set in UpdatePanels.
						_ncCodeEditor.FindDialogCall(1);
						_ncCodeEditor.SetFocusedDialog();
						break;
					}
					case 3: { // Replace
						_ncCodeEditor.FindDialogCall(2);
						UpdatePanels();
						_ncCodeEditor.SetFocusedDialog();
						break;
					}
					case 4: { // Go to...
						_ncCodeEditor.FindDialogCall(3);
						UpdatePanels();
						_ncCodeEditor.SetFocusedDialog();
						break;
					}
				}
			}
		}

		/// <summary>
		/// The empty body means the base handler does not run and the GotFocus event is not raised.
		/// </summary>
		protected override void OnGotFocus(EventArgs e) {
		}

		public override void DestroyControl() {
			base.DestroyControl();
			_ncCodeEditor.DestroyControl();
		}

		#region IDests Members

		/// <summary>
		/// Editor callback for text changes; it syncs the Save button with the dirty flag and
		/// redraws the panels.
		/// </summary>
		public void SetTextChanged(object sender) {
			if(_updatingChanges)
				return;
			try {
				_updatingChanges = true;
				_mainPanel.Buttons[5].ButtonEnabled = _ncCodeEditor.Dirty;
				UpdatePanels();
			}
			finally {
				_updatingChanges = false;
			}
		}

		/// <summary>
		/// The help text is updated only once a screen manager is attached.
		/// </summary>
		public void SetCaretPos(Point pos, int offset) {
			if(_ScreenManager != null) {
				HelpText = string.Format(_help_str_pattern_short, pos.Y, pos.X, offset);
			}
		}

		public void SetCaretPos(Point pos, int offset, string find, string replace) {
			if(_ScreenManager != null) {
				HelpText = string.Format(_help_str_pattern, pos.Y, pos.X, offset, find, replace);
			}
		}

		#endregion

		/// <summary>
		/// Only records the current enabled flags; no button is disabled here.
		/// </summary>
		public void LockUIButtons() {
			if(_mainPanel == null) {
				return;
			}
			for(int i = 0; i < 8; i++) {
				_arrayOfButtonsActivity[i] = _mainPanel.Buttons[i].ButtonEnabled;
			}
		}

		/// <summary>
		/// Restores the flags saved by LockUIButtons. Without an earlier lock, all eight buttons
		/// become disabled because the array starts all false.
		/// </summary>
		public void UnlockUIButtons() {
			if(_mainPanel == null) {
				return;
			}
			for(int i = 0; i < 8; i++) {
				_mainPanel.Buttons[i].ButtonEnabled = _arrayOfButtonsActivity[i];
			}
		}

		#region <Component Designer generated code>
		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._ncCodeEditor = new DravoTra.NcCodeEditor();
			this.SuspendLayout();
			// 
			// _ncCodeEditor
			// 
			this._ncCodeEditor.Active = false;
			this._ncCodeEditor.ControlBackColor = System.Drawing.SystemColors.Control;
			this._ncCodeEditor.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._ncCodeEditor.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this._ncCodeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ncCodeEditor.HeaderBackColor = System.Drawing.Color.Empty;
			this._ncCodeEditor.HeaderFont = null;
			this._ncCodeEditor.HeaderForeColor = System.Drawing.Color.Empty;
			this._ncCodeEditor.Location = new System.Drawing.Point(0, 0);
			this._ncCodeEditor.Name = "_ncCodeEditor";
			this._ncCodeEditor.Size = new System.Drawing.Size(440, 388);
			this._ncCodeEditor.TabIndex = 0;
			// 
			// EditorScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this._ncCodeEditor);
			this.Name = "EditorScreen";
			this.Size = new System.Drawing.Size(440, 388);
			this.ResumeLayout(false);
		}
		#endregion
	}
	#endregion
}
