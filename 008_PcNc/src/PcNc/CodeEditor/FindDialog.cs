using System;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace PcNc.CodeEditor
{
	/// <summary>
	/// Диалог поиска строки в файле.
	/// </summary>
	public partial class FindDialog : BaseUserControl, IPreprocessDialogKeys
	{
		/// <summary>
		/// Ширина колонки с кнопками.
		/// </summary>
		private const float FIND_COLUMN_WIDTH = 125f;

		/// <summary>
		/// Ссылка на редактор кода.
		/// </summary>
		private NCEditorBase _parentCodeEditor;

		#region Описание событий
		/// <summary>
		/// Используется для обработки события необходимости закрыть форму
		/// </summary>
		public event EventHandler ClosingInfoEvent;

		/// <summary>
		/// Используется для обработки события необходимости обновить кнопки у родителя
		/// </summary>
		public event EventHandler UpdatePanelsEvent;
		#endregion
		
		#region Проверка объектов
		/// <summary>
		/// Проверка объектов.
		/// </summary>
		protected void CheckReferences()
		{
			//Если не определен объект для выделения текста, то у нас определенно что-то не так
			if (_parentCodeEditor == null)
			{
				throw new ArgumentNullException("parentCodeEditor");
			}
		}
		#endregion

		#region Визуальное изменение
		/// <summary> Скрыть кнопки в случае маленького окна поиска. </summary>
		/// <param name="hide">true - скрыть, false - отобразить.</param>
		public void HideShowButtonsCollumn(bool hide)
		{
			if ( tableLayoutPanel1 == null )
				return;	// трапанулись с инициализацией

			//Фиксируется форма на три колонки. Если вдруг мы попали не туда
			//то дальше уже не лезем
			if ( tableLayoutPanel1.ColumnStyles.Count < 3 )
				return;

			//Удалить третью колонку с кнопками
			tableLayoutPanel1.ColumnStyles[2].Width = hide ? 0 : FIND_COLUMN_WIDTH;

			//Если прячем, то надо выключить видимость кнопок, но оставить их кол-во. Иначе
			//порушится индексация, которая также исп-ся PCNC-ом.
			_nextButton.IsAccessible = !hide;
			// Hidden buttons stay in the layout but are disabled, so other code can read
			// _cancelButton.Enabled as "the button column is visible".
			_nextButton.Enabled      = !hide;
			_cancelButton.IsAccessible = !hide;
			_cancelButton.Enabled      = !hide;
		}
		#endregion

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		/// <param name="parentCodeEditor">GCodeTextBox.</param>
		public FindDialog(NCEditorBase parentCodeEditor)
		{
			InitializeComponent();

			// Not checked here. A missing editor is reported only when a search starts.
			_parentCodeEditor = parentCodeEditor;
		}

		/// <summary>
		/// Вывод сообщения
		/// </summary>
		/// <param name="message"></param>
		/// <param name="fd"></param>
		internal static void ShowInfoMsg(string message, FindDialog fd)
		{
			if (fd != null)
			{
				var parentEditor = fd._parentCodeEditor;
				// The message box comes first, and the editor reopens the find dialog afterwards.
				PCNCMessageBox.Show(message);
				parentEditor.OpenFindDialog();
			}
			else
			{
				PCNCMessageBox.Show(message);
			}
		}

		#region IPANEL
		/// <summary>
		/// Обработчик нажатия кнопок
		/// </summary>
		/// <param name="button"></param>
		public void OnMainPanelButtonClicked(IPCNCButton button)
		{
			try
			{
				// Index 2 is the button labelled "Найти" in UpdatePanels. Index 1 ("Выход") is not
				// handled here.
				if (button.Index == 2)
				{
					FindNext();
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				// Failures from a panel press are logged and shown instead of propagating. The
				// on-dialog button path has no such handler.
				MessageBox.Show(this, @"Problem! Exception: " + ex.Message, "Problem!");
			}
		}

		/// <summary>
		/// Обновить кнопки в главной панели
		/// </summary>
		/// <param name="mainPanel"></param>
		/// <param name="sidePanel"></param>
		public void UpdatePanels(IPCNCPanel mainPanel, IPCNCPanel sidePanel)
		{
			// Indices must match OnMainPanelButtonClicked. The panel must have at least three
			// buttons.
			mainPanel.Buttons[1].ButtonText = @"Выход";
			mainPanel.Buttons[2].ButtonText = @"Найти";
		}

		/// <summary>
		/// Закрыть диалог поиска
		/// </summary>
		private void _cancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Send closing request
		/// </summary>
		public void Close()
		{
			// Only raises the event. If nothing is subscribed, nothing closes.
			if (ClosingInfoEvent != null)
				ClosingInfoEvent(this, new EventArgs());
		}

		/// <summary>
		/// Обработчик кнопки ФАЙЛ ДАЛЕЕ.
		/// </summary>
		private void _nextButton_Click(object sender, EventArgs e)
		{
			FindNext();
		}
		#endregion

		/// <summary>
		/// Обработчик кнопки в панели ПУСК.
		/// </summary>
		public void FindNext()
		{
			if (string.IsNullOrEmpty(_whatFindComboBox.Text))
				return;

			// A new term goes to the top of the history. A term already there keeps its place. The
			// match is exact, so case variants are stored separately.
			if (!_whatFindComboBox.Items.Contains(_whatFindComboBox.Text))
				_whatFindComboBox.Items.Insert(0, _whatFindComboBox.Text);

			// Runs after the history update, so the term is recorded even if this throws.
			CheckReferences();

			// Only the direction is passed. The other options are not read here.
			_parentCodeEditor.FindMatch(_upRadioButton.Checked);
		}
		
		/// <summary>
		/// Обработчик события изменения текста в поле «найти».
		/// </summary>
		/// <param name="sender">Объект, инициирующий событие.</param>
		/// <param name="e">Аргументы события.</param>
		private void _whatFindComboBox_TextChanged(object sender, EventArgs e)
		{
			bool textEnabled = !_whatFindComboBox.Text.Equals(string.Empty);
			// While the column is hidden, typing must not re-enable _nextButton.
			// _cancelButton.Enabled serves as the visibility flag.
			if (_cancelButton.Enabled)
			{
				_nextButton.Enabled = textEnabled;
			}

			// Raised on every text change, including changes made through SetSearchParameters or
			// WhatFindStr.
			if (UpdatePanelsEvent != null)
				UpdatePanelsEvent(this, new EventArgs());
		}

		/// <summary>
		/// Вернуть/установить flag поиска вверх.
		/// </summary>
		public bool Reverse
		{
			get { return (_upRadioButton.Checked); }
			set
			{
				// The two radio buttons share a group box, so checking one unchecks the other.
				if (value)
					_upRadioButton.Checked = true;
				else
					_downRadioButton.Checked = true;
			}
		}

		#region Методы чтения/записи параметров

		/// <summary>
		/// Запись параметров поиска в структуру.
		/// </summary>
		public SearchParameters GetSearchParameters()
		{
			var param = new SearchParameters
			            {
			                ReplaceWith = string.Empty,
			                WhatFind = _whatFindComboBox.Text,
			                Reverse = _upRadioButton.Checked,
			                WholeWord = _wholeWordCheckBox.Checked,
			                CaseSensative = _registerCheckBox.Checked,
			                SpecialCharachters = _specialCharactersCheckBox.Checked
			            };

			// The history is copied into an array, so the parameters do not hold the combo box's
			// live item collection.
			var items = new object[_whatFindComboBox.Items.Count];
			_whatFindComboBox.Items.CopyTo(items, 0);
			param.SetFindItems(items);

			return param;
		}

		/// <summary>
		/// Настройка параметров поиска.
		/// </summary>
		/// <param name="param">Класс с параметрами поиска и замены.</param>
		public void SetSearchParameters(SearchParameters param)
		{
			// Setting Text raises TextChanged, which updates the next button and the panel.
			_whatFindComboBox.Text = param.WhatFind;
			_upRadioButton.Checked = param.Reverse;
			_wholeWordCheckBox.Checked = param.WholeWord;
			_registerCheckBox.Checked = param.CaseSensative;
			_specialCharactersCheckBox.Checked = param.SpecialCharachters;

			// The history is replaced completely, not merged.
			_whatFindComboBox.Items.Clear();
			_whatFindComboBox.Items.AddRange(param.GetFindItems());
		}

		/// <summary>
		/// Получить исходную строку поиска
		/// </summary>
		public string WhatFindStr
		{
			get { return _whatFindComboBox.Text; }
			set { _whatFindComboBox.Text = value; }
		}

		#endregion Методы чтения/записи параметров

		/// <summary>
		/// Обновление настроек интерфейса
		/// </summary>
		/// <param name="interfaceSettings">Настройки интерфейса</param>
		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			// Сохраняем настройки
			base.ControlBackColor = interfaceSettings.ControlBackColor;
			base.ControlForeColor = interfaceSettings.ControlForeColor;
			base.HeaderBackColor = interfaceSettings.HeaderBackColor;
			base.HeaderForeColor = interfaceSettings.HeaderForeColor;

			//Передаем информацию дочерним элементам
			foreach (ICommonControl control in _ChildControls)
				((ITerminalUIControl)control).UpdateInterfaceSettings(interfaceSettings);

			// Children receive the full-size settings. This control's own font is 0.7 of the size,
			// e.g. 20 pt becomes 14 pt. A new Font is created on each call.
			base.ControlFont = new System.Drawing.Font(
				interfaceSettings.ControlFont.FontFamily, (float)((float)interfaceSettings.ControlFont.Size * 0.7), interfaceSettings.ControlFont.Style);
		}

		/// <summary>
		/// Установить фокус на первый во вкладке элемент.
		/// </summary>
		/// <returns>Результат.</returns>
		public bool SetFocusToFirstControl()
		{
			_whatFindComboBox.Focus();
			return true;
		}

		/// <summary>
		/// Возвращает ссылку на первый контрол на активной вкладке.
		/// </summary>
		/// <returns>ССылка на контрол.</returns>
		public Control GetFocusingFirstControl()
		{
			return _whatFindComboBox;
		}

		/// <summary>
		/// Изменить состояние флага при нажатии Enter.
		/// </summary>
		/// <param name="change">Менять состояние?.</param>
		/// <returns>Результат.</returns>
		public bool Change_Flag(bool change)
		{
			// Enter toggles whichever check box has focus. The change flag is ignored in that
			// case. The method returns true whenever some control is active, even if nothing
			// changed.
			if (ActiveControl == null)
				return false;

			if (ActiveControl.Equals(_wholeWordCheckBox))
			{
				_wholeWordCheckBox.Checked = (!_wholeWordCheckBox.Checked);
				return true;
			}

			if (ActiveControl.Equals(_registerCheckBox))
			{
				_registerCheckBox.Checked = (!_registerCheckBox.Checked);
				return true;
			}

			if (ActiveControl.Equals(_specialCharactersCheckBox))
			{
				_specialCharactersCheckBox.Checked = (!_specialCharactersCheckBox.Checked);
				return true;
			}

			if (ActiveControl.Equals(_upRadioButton) || ActiveControl.Equals(_downRadioButton) || change)
			{
				// Swaps the direction. Down is set from the saved value first, then up gets the
				// opposite, so exactly one stays checked.
				bool tmp = _upRadioButton.Checked;
				_downRadioButton.Checked = tmp;
				_upRadioButton.Checked = (!tmp);
			}
			return true;
		}

		/// <summary>
		/// Преобразование кнопок, для корректной навигации по диалогу.
		/// </summary>
		/// <param name="keyData">Полученная нажатая кнопка.</param>
		/// <returns>Признак того, что кнопка обработана.</returns>
		public bool ProcessDialogKeyInternal(Keys keyData)
		{
			return ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Переместить индекс табуляции.
		/// </summary>
		/// <param name="reverse">True, если идем в обратную сторону.</param>
		private void ChangeIndex(bool reverse)
		{
			// Tab cycles: text box, whole word, case, special characters, up, down, next, cancel,
			// then back to the text box. Disabled buttons are skipped. Shift+Tab goes the other
			// way.
			bool temp = false;
			//Если поиск в файле
			if (_whatFindComboBox.Focused)
			{
				if (reverse)
				{
					if (_cancelButton.Enabled)
						_cancelButton.Focus();
					else
					{
						// Tabbing onto a radio button checks it. The direction is saved before
						// Focus and restored after, so moving through the dialog never changes the
						// search direction.
						temp = _upRadioButton.Checked;
						_downRadioButton.Focus();
						_upRadioButton.Checked = temp;
						_downRadioButton.Checked = (!temp);
					}
				}
				else
					_wholeWordCheckBox.Focus();
			}
			else if (_wholeWordCheckBox.Focused)
			{
				if (reverse)
					_whatFindComboBox.Focus();
				else
					_registerCheckBox.Focus();

			}
			else if (_registerCheckBox.Focused)
			{
				if (reverse)
					_wholeWordCheckBox.Focus();
				else
					_specialCharactersCheckBox.Focus();
			}
			else if (_specialCharactersCheckBox.Focused)
			{
				if (reverse)
					_registerCheckBox.Focus();
				else
				{
					temp = _upRadioButton.Checked;
					_upRadioButton.Focus();
					_upRadioButton.Checked = temp;
					_downRadioButton.Checked = (!temp);
				}
			}
			else if (_upRadioButton.Focused)
			{
				if (reverse)
					_specialCharactersCheckBox.Focus();
				else
				{
					temp = _upRadioButton.Checked;
					_downRadioButton.Focus();
					_upRadioButton.Checked = temp;
					_downRadioButton.Checked = (!temp);
				}
			}
			else if (_downRadioButton.Focused)
			{
				if (reverse)
				{
					temp = _downRadioButton.Checked;
					_upRadioButton.Focus();
					_downRadioButton.Checked = temp;
					_upRadioButton.Checked = (!temp);
				}
				else
				{
					// With both buttons hidden, focus wraps straight back to the text box.
					if (_nextButton.Enabled)
						_nextButton.Focus();
					else if (_cancelButton.Enabled)
						_cancelButton.Focus();
					else
						_whatFindComboBox.Focus();
				}
			}
			else if (_nextButton.Focused)
			{
				if (reverse)
				{
					temp = _upRadioButton.Checked;
					_downRadioButton.Focus();
					_upRadioButton.Checked = temp;
					_downRadioButton.Checked = (!temp);
				}
				else
				{
					_cancelButton.Focus();
				}
			}
			else if (_cancelButton.Focused)
			{
				if (reverse)
				{
					if (_nextButton.Enabled)
						_nextButton.Focus();
					else
					{
						temp = _upRadioButton.Checked;
						_downRadioButton.Focus();
						_upRadioButton.Checked = temp;
						_downRadioButton.Checked = (!temp);
					}
				}
				else
					_whatFindComboBox.Focus();
			}
		}

		/// <summary>
		/// Обработка нажатий клавиш.
		/// </summary>
		/// <param name="keyData">Нажатая кнопка.</param>
		/// <returns>Результат обработки нажатия кнопки.</returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool res = false;
			if (keyData == Keys.Tab)
			{
				ChangeIndex(false);
				res = true;
			}
			if (keyData == (Keys.Tab | Keys.Shift))
			{
				ChangeIndex(true);
				res = true;
			}
			if (keyData == Keys.Enter)
			{
				res = true;
				if (_cancelButton.Focused)
					Close(); // Сообщение о закрытии
				else
				{
					// _nextButton is disabled for empty text and while the column is hidden. In
					// either case Enter is consumed without searching.
					if (_nextButton.Enabled)
						FindNext();
				}
			}
			if (keyData == Keys.Escape)
			{
				res = true;
				Close(); // Сообщение о закрытии
			}
			if (!res)
				base.ProcessDialogKey(keyData);

			return res;
		}

		#region Обработчики событий

		private void _upRadioButton_Enter(object sender, EventArgs e)
		{
			// Focus highlight: LightGray on enter, WhiteSmoke on leave.
			_upRadioButton.BackColor = System.Drawing.Color.LightGray;
		}

		private void _downRadioButton_Enter(object sender, EventArgs e)
		{
			_downRadioButton.BackColor = System.Drawing.Color.LightGray;
		}

		private void _wholeWordCheckBox_Enter(object sender, EventArgs e)
		{
			_wholeWordCheckBox.BackColor =System.Drawing.Color.LightGray;
		}

		private void _wholeWordCheckBox_Leave(object sender, EventArgs e)
		{
			_wholeWordCheckBox.BackColor = System.Drawing.Color.WhiteSmoke;
		}

		private void _registerCheckBox_Leave(object sender, EventArgs e)
		{
			_registerCheckBox.BackColor = System.Drawing.Color.WhiteSmoke;
		}

		private void _specialCharactersCheckBox_Leave(object sender, EventArgs e)
		{
			_specialCharactersCheckBox.BackColor = System.Drawing.Color.WhiteSmoke;
		}

		private void _upRadioButton_Leave(object sender, EventArgs e)
		{
			_upRadioButton.BackColor = System.Drawing.Color.WhiteSmoke;
		}

		private void _downRadioButton_Leave(object sender, EventArgs e)
		{
			_downRadioButton.BackColor = System.Drawing.Color.WhiteSmoke;
		}

		private void _specialCharactersCheckBox_Enter(object sender, EventArgs e)
		{
			_specialCharactersCheckBox.BackColor = System.Drawing.Color.LightGray;
		}

		private void _registerCheckBox_Enter(object sender, EventArgs e)
		{
			_registerCheckBox.BackColor = System.Drawing.Color.LightGray;
		}

		#endregion
	}
}
