using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PcNc.CodeEditor;
using EvvaVo;
using PcNcTerminalCommon;

// ReSharper disable ArgumentsStyleAnonymousFunction

namespace DravoTra
{
	/// <summary>
	/// Класс, реализующий элемент управления, отображающий текст 
	/// и предоставляющий возможность редактирования текста файла управляющей программы СЧПУ.
	/// </summary>
	public partial class NcCodeEditor : BaseUserControl
	{
		/// <summary>
		/// При вызове делегата у соответствующего визуального элемента вызывается диалоговое окно ввода строки и результат возвращается в параметре-результате
		/// </summary>
		/// <param name="baseName">строка содержащая путь к текущему файлу</param>
		public delegate GetNameDialogueResult GetNewFileNameDlg(string baseName);

		/// <summary>
		/// При вызове делегата у соответствующего визуального элемента вызывается функция сохранения файла вернеая код ошибки
		/// </summary>
		/// <param name="bConfirm">параметр, определяющий будет ли запрашиваться подтверждение перезаписи файла</param>
		/// <param name="newName">новое наименование файла управляющей программы</param>
		public delegate ErrorCodes SaveDlg(bool bConfirm, string newName);

		/// <summary>
		/// Владелец текстового редактора, хост отображения.
		/// </summary>
		private IEditorOwner _owner;

		/// <summary>
		/// Флаг, определяющий, было ли произведено редактирование документа.
		/// </summary>
		private bool _dirty;

		/// <summary>
		/// Информация о файле управляющей программы,
		/// текущем открытом для редактирования.
		/// </summary>
		private FileData _fileOfData = null;

		/// <summary>
		/// Полный пусть к файлу
		/// </summary>
		protected string _NcFileName;

		/// <summary>
		/// Список строк файла для выполнения операций редактирования
		/// </summary>
		protected List<string> _listForEdit;

		/// <summary>
		/// Признак самостоятельной манипуляции с содержимым 
		/// таким образом, что событие срабатывания обработчика события OnTextChanged 
		/// не должно отрабатывать.На время этих действий состояние функции нужно блокировать.
		/// </summary>
		protected bool _selfOperation = false;

		/// <summary>
		/// Конструктор.
		/// </summary>
		public NcCodeEditor()
		{
			_fileOfData = null;
			_NcFileName = string.Empty;

			_listForEdit = new List<string>();

			InitializeComponent();

			_ncCodeEditor.EditedTextChanged += _ncCodeEditor_EditedTextChanged;
			_ncCodeEditor.CaretPositionChanged += _ncCodeEditor_CaretPositionChanged;
			
			_ncCodeEditor.KeyDown += _ncCodeEditor_KeyDown;

			// The file is copied on the worker thread and handed to the editor on the control's
			// thread; when it ends, the owner refreshes its panels, which it greyed for the load.
			_backgroundWorker1.DoWork += backgroundWorker1_DoWork;
			_backgroundWorker1.RunWorkerCompleted += (s, e) => { if(_owner != null) _owner.SetTextChanged(this); };
		}

		/// <summary>
		/// обработка events нажатия горячих клавиш редактора
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _ncCodeEditor_KeyDown(object sender, EventArgs e)
		{
			try
			{
				// Each combination below is compared with the full key data, Control bit included.
				// Exceptions are logged, not shown.
				if(_ncCodeEditor.DKeys.Control)
				{
					// Plain save, without the exit prompt or save-as.
					if(_ncCodeEditor.DKeys.Data == (Keys.S | Keys.Control))		// save
						SaveDialogRequest(false, false);

					if(_ncCodeEditor.DKeys.Data == (Keys.F | Keys.Control))		// find dialog
						FindDialogCall(1);

					if(_ncCodeEditor.DKeys.Data == (Keys.H | Keys.Control))		// replace dialog
						FindDialogCall(2);

					if(_ncCodeEditor.DKeys.Data == (Keys.G | Keys.Control))		// go to dialog
						FindDialogCall(3);

					if(_ncCodeEditor.DKeys.Data == (Keys.Space | Keys.MButton | Keys.Control))	// select one symbol
						_ncCodeEditor.Select(1);

					if(_ncCodeEditor.DKeys.Data == (Keys.Space | Keys.RButton | Keys.LButton | Keys.Control))	// selext all
						_ncCodeEditor.Select(_ncCodeEditor.DKeys.TextLength);
				}
			}
			catch (Exception exception)
			{
				EvvaVo.Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Обработчик смены позиции курсора внутри редактора.
		/// </summary>
		/// <param name="sender">Источник события(сам распарсиваемый класс).</param>
		/// <param name="e">Параметры события, не используются.</param>
		private void _ncCodeEditor_CaretPositionChanged(object sender, EventArgs e)
		{
			if(_owner == null)
			{
				return;
			}

			// The find and replace strings are passed only when a search text is set.
			if(_ncCodeEditor.WhatFind.Length > 0)
			{
				_owner.SetCaretPos(_ncCodeEditor.CaretPosition, _ncCodeEditor.Offset, _ncCodeEditor.WhatFind, _ncCodeEditor.ReplaceWith);
			}
			else
			{
				_owner.SetCaretPos(_ncCodeEditor.CaretPosition, _ncCodeEditor.Offset);
			}
		}

		/// <summary>
		/// Обработчик изменения текста редактора.
		/// </summary>
		/// <param name="sender">Источник события(сам распарсиваемый класс).</param>
		/// <param name="e">Параметры события, не используются.</param>
		private void _ncCodeEditor_EditedTextChanged(object sender, EventArgs e)
		{
			try
			{
				// Changes made by this control itself, such as theme updates, must not mark the
				// document as edited.
				if(_selfOperation)
					return;

				if(_ncCodeEditor.ColoringState)
					return;

				// Set before notifying the owner, so an owner reading Dirty sees true.
				_dirty = true;
				
				if(_owner != null)
				{
					_owner.SetTextChanged(this);
				}
			}
			catch(Exception exception)
			{
				Logger.LogException(exception);
				PCNCMessageBox.Show("Ошибка в обработчике изменения текста редоктора: " + exception.Message);
			}
		}

		/// <summary>
		/// Установка/чтение названия программы.
		/// </summary>
		public string ProgramTitle
		{
			get
			{
				return _ncCodeEditor.ProgramTitle;
			}

			set
			{
				_ncCodeEditor.ProgramTitle = value;
			}
		}

		/// <summary>
		/// Установка/чтение обрабатываемого текста.
		/// </summary>
		public IList<string> TextStringsForEdit
		{
			get
			{
				return _ncCodeEditor.TextForEdit;
			}

			set
			{
				_ncCodeEditor.TextForEdit = value;
			}
		}

		/// <summary>
		/// Установка текущего текста.
		/// (параметр изменяется при наличии подсвечивания найденной текстовой строки)
		/// </summary>
		public string EditText
		{
			get
			{
				return _ncCodeEditor.EditText;
			}

			set
			{
				_ncCodeEditor.EditText = value;
			}
		}

		/// <summary>
		/// Владелец текстового редактора.
		/// </summary>
		public IEditorOwner Owner
		{
			get
			{
				return _owner;
			}

			set
			{
				_owner = value;
			}
		}

		/// <summary>
		/// Признак редактированных изменений.
		/// </summary>
		public bool Dirty
		{
			get
			{
				return _dirty;
			}
		}

		/// <summary>
		/// Доступ к внутренней информации о файле программы
		/// </summary>
		public FileData EditedFileData
		{
			get
			{
				return _fileOfData;
			}
		}

		/// <summary>
		/// Флаг - false- не было импорта файла, true- стартовал тред импорта.
		/// </summary>
		public bool BkGrndWork { get; protected set; }

		/// <summary>
		/// свойство, определяющее - выполняется ли в данный момент копирование данных из файла
		/// </summary>
		public bool IsBusyInternally { get; set; }

		/// <summary>
		/// Разрешение/запрет отображения номеров строк редактора
		/// </summary>
		public bool NumberEnable
		{
			get
			{
				return _ncCodeEditor.NumberEnable;
			}

			set
			{
				_ncCodeEditor.NumberEnable = value;
			}
		}

		/// <summary>
		/// Многострочный режим редактирования
		/// </summary>
		public bool MultiLineMode
		{
			get
			{
				return _ncCodeEditor.MultiLineMode;
			}

			set
			{
				_ncCodeEditor.MultiLineMode = value;
			}
		}

		/// <summary>
		/// свойство, показывающее отображать заголовок или нет
		/// </summary>
		public bool ShowTitle
		{
			get
			{
				return _ncCodeEditor.ShowTitle;
			}

			set
			{
				_ncCodeEditor.ShowTitle = value;
			}
		}

		/// <summary>
		/// устанавливает/удаляет заголовок редактора
		/// </summary>
		public int TitleHeight
		{
			get
			{
				return _ncCodeEditor.TitleHeight;
			}

			set
			{
				_ncCodeEditor.TitleHeight = value;
			}
		}

		/// <summary>
		/// Открывает диалог редактирования номеров строк управляющей программы.
		/// </summary>
		// ReSharper disable once UnusedMember.Global
		public void OpenNumerateStringsDlg()
		{
			_ncCodeEditor.OpenNumerateLinesDialog();
		}

		/// <summary>
		/// зарезервированный метод: вызов выполнения программы с указанного отступа от текущего.
		/// </summary>
		public void ExecuteGoTo(int step)
		{
			// step is relative to the caret line and may be negative. It is not range-checked
			// here.
			_ncCodeEditor.Select(_ncCodeEditor.CaretPosition.Y + step, 0, 0);			
		}

		/// <summary>
		/// Устанавливает информацию о файле управляющей программы,
		/// который открывается редактором. Обязательно должна быть вызвана перед началом работы.
		/// </summary>
		/// <param name="fileData">Информация о файле управляющей программы.
		/// Должна быть в корневой директории рабочего диска "NC"
		/// имеет смысл проверить по маске Param.BaseDir.</param>
		/// <returns>код завершения</returns>
		public ErrorCodes SetFileForEdit(FileData fileData)
		{
			try
			{
				_fileOfData = fileData;
				// A null fileData throws here, and the method returns GenericError.
				_NcFileName = _fileOfData.FileName;
				// This runs before the server check. So even when GenericError is returned for a missing server, the
				// editor already shows an empty text and _NcFileName names the new file.
				_listForEdit.Clear();
				_ncCodeEditor.TextForEdit = new List<string>();

				if((_Server == null) || (_Server.ConnectState != ConnectStates.Connected) || (_Server.FileManager == null))
				{
					return ErrorCodes.GenericError;
				}

				AbstractProgramFile programFile;
				ErrorCodes res = _Server.FileManager.AddProgramFile(_fileOfData.FileName, out programFile);
				if((res != ErrorCodes.NoError) || (programFile == null))
				{
					return res;
				}

				// The handler is subscribed before IsLoaded is read. A file that is already loaded
				// is read at once instead, and the handler is removed again.
				programFile.FileLoaded += _programFileForEdit_FileLoaded;

				if(programFile.IsLoaded)
				{
					programFile.FileLoaded -= _programFileForEdit_FileLoaded;
					// RunWorkerAsync throws InvalidOperationException while a previous read is
					// still running. Here that ends in the catch and returns GenericError.
					_backgroundWorker1.RunWorkerAsync(programFile);
				}
				else
				{
					// Set while waiting for the load, so callers see a pending import.
					BkGrndWork = true;
				}

				_ncCodeEditor.ProgramTitle = programFile.NcFileName;
			}
			catch(Exception exception)
			{
				Logger.LogException(exception);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Скрывает информацию из редактора.
		/// Не освобождает файл из-под чтения диспетчера.
		/// </summary>
		public void Clear()
		{
			_listForEdit.Clear();
			_ncCodeEditor.Clear();
			// Collected right away so the dropped lines of a large file are freed.
			GC.Collect();
		}
		
		/// <summary>
		/// переопределенный метод 
		/// </summary>
		/// <param name="server">AbstractServer</param>
		/// <param name="activate">параметр, определяющий необходимость активации визуального элемента</param>
		/// <returns>код ошибки</returns>
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			// The inner editor gets the server before the base initialisation runs.
			_ncCodeEditor.Server = server;
			return base.InitControl(server, activate);	
		}

		/// <summary>
		/// Выполняет копирование списка строк из файла в массив строк для облегчения дальнейших преобразований и форматирования.
		/// </summary>
		protected virtual void CopyLinesFromFile(AbstractProgramFile file)
		{
			try
			{
				// On null input the list is left as it was, not cleared.
				if(_listForEdit == null || file == null || file.LinesList == null)
				{
					return;
				}

				_listForEdit.Clear();

				for(int i = 0; i < file.LinesList.GetCount(); i++)
				{
					// A null line throws here. The catch logs it, and the list keeps only the
					// lines copied so far.
					var line = file.LinesList.GetAt(i).Line.Clone() as string;

					// Strips one trailing line break: "G01 X10\r\n" and "G01 X10\n" both become
					// "G01 X10". A lone "\r" at the end is kept.
					if(line.Length >= 2 && line.Substring(line.Length - 2, 2) == "\r\n")
					{
						line = line.Remove(line.Length - 2);
					}
					else if(line.Length >= 1 && line.Substring(line.Length - 1, 1) == '\n'.ToString())
					{
						line = line.Remove(line.Length - 1);
					}

					_listForEdit.Add(line);
				}
			}
			catch(Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// перехватчик события окончания операции чтения файла
		/// </summary>
		/// <param name="sender">Источник события</param>
		/// <param name="e">параметры события,не используются.</param>
		private void _programFileForEdit_FileLoaded(object sender, EventArgs e)
		{
			try
			{
				var programFile = sender as AbstractProgramFile;
				if(programFile == null)
				{
					return;
				}

				// Unsubscribed before starting the read, so each subscription starts one read. The
				// read is started on the control's thread, so its end is reported there too.
				programFile.FileLoaded -= _programFileForEdit_FileLoaded;
				if(InvokeRequired)
					Invoke(new Action(() => _backgroundWorker1.RunWorkerAsync(programFile)));
				else
					_backgroundWorker1.RunWorkerAsync(programFile);
			}
			catch(Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Обработчик операции в фоновом потоке (чтение файла)
		/// </summary>
		/// <param name="sender">источник вызова</param>
		/// <param name="e">переменная с аргументами</param>
		private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			var programFile = e.Argument as AbstractProgramFile;
			if(programFile == null)
			{
				return;
			}

			BkGrndWork = true;
			try
			{
				CopyLinesFromFile(programFile);
				// The lines are handed over on the control's thread, and the read waits until the
				// editor has taken them from the shared list.
				if(InvokeRequired)
					Invoke(new Action(() => _ncCodeEditor.TextForEdit = _listForEdit));
				else
					_ncCodeEditor.TextForEdit = _listForEdit;
			}
			catch(Exception innException)
			{
				Logger.LogException(innException);
				return;
			}
			finally
			{
				// Releases the program file that SetFileForEdit added to the file manager, whether
				// the copy succeeded or threw.
				_Server.FileManager.RemoveProgramFile(programFile);
				BkGrndWork = false;
			}

			// Only reached when the copy did not throw. The flag is reset after the text is handed
			// to the editor, so the load itself is not counted as an edit.
			_dirty = false;
			GC.Collect();

			if(InvokeRequired)
				Invoke(new Action(Application.DoEvents));
		}

		/// <summary>
		/// метод проверяет размер файла на который указывает дата. Длинные файлы будут тормозить редактор. Последний файл может стать недоступным для чтения.
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <returns></returns>
		public bool ShouldWorkWithFile(NcFileInfo fileInfo)
		{
			// Short-circuits: only files larger than FileSize32Mln cause a prompt, and a file
			// exactly at the limit opens without asking. For a larger file, only Yes lets it
			// proceed.
			return fileInfo.Size <= NCEditorBase.FileSize32Mln || PCNCMessageBox.Show
			(
				"Размер файла больше 32 Мб. Возможны проблемы в работе редактора, ошибки при недостатке памяти у терминального компьютера.\n Продолжить операцию?",
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning
			) == DialogResult.Yes;
		}

		/// <summary>
		/// Реализация сохранения файла управляющей программы с диалоговым предварительным запросом.
		/// </summary>
		/// <param name="bConfirm">Параметр, задающий необходимость запроса подтверждения
		/// на запись файла(при наличии файла с данным именем файла).</param>
		/// <param name="newName">параметр задающий новое имя файла. если пуст сохранение будет осуществлено в поточный</param>
		public ErrorCodes Save(bool bConfirm, string newName)
		{
			ErrorCodes errorCode = ErrorCodes.NoError;

			// Same test as !string.IsNullOrEmpty(newName).
			bool saveAs = (newName != null && newName != string.Empty);

			if(bConfirm)
			{
				if(!string.IsNullOrEmpty(_NcFileName))
				{
					bool fileExist = false;
					bool fileInUse = false;

					// _owner must be set for a confirmed save. It is used here outside the try,
					// unlike the null check further down.
					_owner.LockUIButtons();

					Guid sessionID = Guid.Empty;
					try
					{
						Application.DoEvents();

						// The text is taken once, before any dialog, and that snapshot is what
						// gets written.
						string testNCText = _ncCodeEditor.GetCurrentText();

						string fileName = _NcFileName;

						if(saveAs)
						{
							fileName = newName;
						}

						// Only Error_folder_absent (no NC file tree) aborts; any other code falls through with fileExist as
						// returned. The early returns still unlock the buttons in finally but skip
						// the Dirty reset.
						errorCode = _Server.FileManager.IsNcFileExist(fileName, out fileExist);
						if(errorCode == ErrorCodes.Error_folder_absent)
						{
							PCNCMessageBox.Show(
								"Ошибка файловой системы СЧПУ или ошибка соединения. " +
								"Операции с файлами на текущий момент невозможны.",
								MessageBoxButtons.OK, MessageBoxIcon.Error);
							return ErrorCodes.GenericError;
						}

						if(fileExist)
						{
							var overwriteFile = true;

							// Overwrite is only confirmed for save-as. A plain save replaces the
							// file being edited without asking.
							if(saveAs &&
								PCNCMessageBox.Show(
									"Указанный файл существует. Перезаписать?",
									MessageBoxButtons.YesNo,
									MessageBoxIcon.Error) == DialogResult.No)
							{
								overwriteFile = false;
							}

							errorCode = _Server.FileManager.IsNcFileOrDirInUse(fileName, false, out fileInUse);
							if(errorCode == ErrorCodes.GenericError)
							{
								PCNCMessageBox.Show(
									"Ошибка файловой системы СЧПУ или ошибка соединения. " +
									"Операции с файлами на текущий момент невозможны.", MessageBoxButtons.OK, MessageBoxIcon.Error);
								return ErrorCodes.GenericError;
							}

							// While this is true, an existing target file is removed before
							// writing. It turns false only when the user picks a name that does
							// not exist yet; an existing name accepted for overwrite keeps it
							// true.
							var restartEdit = true;

							if(fileInUse || !overwriteFile)
							{
								if(fileInUse)
								{
									PCNCMessageBox.Show(
										"Не удалось записать файл в СЧПУ. Файл занят.",
										MessageBoxButtons.OK, MessageBoxIcon.Error);
								}

								if(
									PCNCMessageBox.Show(
										"Сохранить изменения в файл с новым именем?",
										MessageBoxButtons.YesNo,
										MessageBoxIcon.Error) == DialogResult.Yes)
								{
									var save = false;
									// Keeps asking for names until one does not exist, or until
									// one exists, is not busy and the overwrite is confirmed.
									// Cancel, or No after a busy warning, returns GenericError; No
									// to the overwrite question just asks again.
									while(!save)
									{
										// ReSharper disable once SuggestVarOrType_BuiltInTypes
										GetNameDialogueResult getNameDialogueResult = _ncCodeEditor.GetNewFileNameDialogue(fileName);

										if(getNameDialogueResult.Result == DialogResult.Cancel)
										{
											return ErrorCodes.GenericError;
										}

										errorCode = _Server.FileManager.IsNcFileExist(getNameDialogueResult.FileName, out fileExist);
										if(errorCode == ErrorCodes.Error_folder_absent)
										{
											PCNCMessageBox.Show("Ошибка файловой системы СЧПУ или ошибка соединения. " +
												"Операции с файлами на текущий момент невозможны.", MessageBoxButtons.OK, MessageBoxIcon.Error);
											return ErrorCodes.GenericError;
										}
										if(fileExist)
										{
											// Reset so that a busy result from an earlier name
											// does not carry over to this one.
											fileInUse = false;
											errorCode = _Server.FileManager.IsNcFileOrDirInUse(getNameDialogueResult.FileName, false, out fileInUse);
											if(errorCode == ErrorCodes.GenericError)
											{
												PCNCMessageBox.Show("Ошибка файловой системы СЧПУ или ошибка соединения. " +
													"Операции с файлами на текущий момент невозможны.", MessageBoxButtons.OK, MessageBoxIcon.Error);
												return ErrorCodes.GenericError;
											}
										}
										else
										{
											save = true;
											restartEdit = false;
											fileName = getNameDialogueResult.FileName;
											// save is now true, so this leaves the loop and skips
											// the prompts below.
											continue;
										}

										if(fileInUse)
										{
											if(
												PCNCMessageBox.Show(
													"Не удалось записать файл в СЧПУ. Файл занят. \n Сохранить изменения в файл с новым именем?",
													MessageBoxButtons.YesNo,
													MessageBoxIcon.Error) == DialogResult.No)
											{
												return ErrorCodes.GenericError;
											}
										}
										else if(fileExist)
										{
											if(
												PCNCMessageBox.Show(
													"Указанный файл существует. Перезаписать?",
													MessageBoxButtons.YesNo,
													MessageBoxIcon.Error) == DialogResult.Yes)
											{
												save = true;
											}
										}

										if(save)
										{
											fileName = getNameDialogueResult.FileName;
										}
									}
								}
								else
								{
									return ErrorCodes.GenericError;
								}
							}

							if(restartEdit)
							{
								// стираем файл.
								errorCode = _Server.FileManager.RemoveNcFile(fileName);
								if(errorCode == ErrorCodes.GenericError)
								{
									PCNCMessageBox.Show("Ошибка файловой системы СЧПУ. " +
														"Не удалось очистить файл перед записью.", MessageBoxButtons.OK, MessageBoxIcon.Error);
									return ErrorCodes.GenericError;
								}
							}
						}

						sessionID = _Server.StartOfSession(SessionReasons.SaveFile);

						errorCode = _Server.FileManager.WriteNcFile(fileName, testNCText, sessionID);
						// A failed write is reported and returned; the editor then stays on its
						// file with the text still marked as edited.
						if(errorCode == ErrorCodes.GenericError)
						{
							PCNCMessageBox.Show("Не удалось записать файл в СЧПУ. Возможно файл занят.", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}

						_Server.EndOfSession(sessionID);
						// Cleared so that the catch does not end the session a second time.
						sessionID = Guid.Empty;

						// After writing under another name, the editor switches to that file: it
						// waits one second, looks the file up and reloads it. If the lookup finds
						// nothing, the editor stays on the old file.
						if(errorCode == ErrorCodes.NoError && fileName != _NcFileName)
						{
							// Пробуем прочитать информацию о новом файле - установить итем.

							// Добавляем задержку на случий если сеть работает медленно.
							System.Threading.Thread.Sleep(1 * 1000);

							FileData fileData = null;
							if(_Server.FileManager.FindNcFile(fileName, out fileData) != ErrorCodes.GenericError)
							{
								if(fileData != null)
								{
									SetFileForEdit(fileData);
								}
							}
						}
					}
					catch(Exception ex)
					{
						if(sessionID != Guid.Empty)
						{
							_Server.EndOfSession(sessionID);
						}
						Logger.LogException(ex);
						PCNCMessageBox.Show("Исключение при сохранении файла: " + ex.Message);
						errorCode = ErrorCodes.ExceptionError;
					}
					finally
					{
						_owner.UnlockUIButtons();
					}
				}
			}
			else
			{
				// With bConfirm false nothing is written. The file is reloaded from the controller
				// through SetFileForEdit, and that replaces the edited text.
				SetFileForEdit(_fileOfData);
			}

			// Reached after a successful write, after a failed write and after a caught exception
			// alike, and also when bConfirm is false or no file name is set. A failed write or a
			// caught exception, like the early returns inside the confirmed branch, leaves Dirty set.
			if(errorCode == ErrorCodes.NoError)
			{
				_dirty = false;
			}
			if(_owner != null)
			{
				_owner.SetTextChanged(this);
			}

			return errorCode;
		}

		/// <summary>
		/// Открывает диалог поиска.
		/// </summary>
		public void FindDialogCall()
		{
			_ncCodeEditor.OpenFindDialog();
		}

		/// <summary>
		/// Открывает диалог поиска на указанной вкладке.
		/// </summary>
		public void FindDialogCall(int tabPage)
		{
			// Tab numbers as used by the shortcuts: 1 find, 2 replace, 3 go to line.
			_ncCodeEditor.SetFindDialogActiveTabPage(tabPage);
			_ncCodeEditor.OpenFindDialog();
		}

		/// <summary>
		/// Проверка состояния окна ввода - искать ли текст.
		/// </summary>
		// ReSharper disable once UnusedMember.Global
		public bool CanFindNext()
		{
			if(_ncCodeEditor.SearchParams != null &&
			   _ncCodeEditor.SearchParams.WhatFind != null &&
			   _ncCodeEditor.SearchParams.WhatFind.Length > 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Свойство проверки состояния диалога ввода.
		/// </summary>
		// ReSharper disable once UnusedMember.Global
		public bool CanReplace
		{
			get
			{
				// An empty replacement string counts as nothing to replace.
				if(_ncCodeEditor.SearchParams != null &&
				   !string.IsNullOrEmpty(_ncCodeEditor.SearchParams.ReplaceWith))
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Свойство проверки активного режима редактора
		/// </summary>
		// ReSharper disable once UnusedMember.Global
		public bool ReplaceMode
		{
			get
			{
				return _ncCodeEditor.SearchParams != null && _ncCodeEditor.SearchParams.ActiveMode == (int)FindDialog.EditorMode.ReplaceDialog;
			}
		}

		/// <summary>
		/// Поиск следующего совпадения текста.
		/// </summary>		
		/// <param name="forvardFind">старт с выделенной позиции или с начала.</param>
		/// <returns>признак выполнения функции.</returns>
		public bool Find(bool forvardFind)
		{
			// The flag is inverted before being passed, and the result is always true.
			_ncCodeEditor.FindMatch(!forvardFind);
			return true;
		}

		/// <summary>
		/// Замена всех совпадений текста.
		/// </summary>
		/// <param name="forvardFind">параметр-заглушка</param>
		/// <returns>признак выполнения функции.</returns>
		public bool ReplaceAll(bool forvardFind)
		{
			var errorStr = string.Empty;
			// The argument is ignored; replace-all always passes true.
			var res = _ncCodeEditor.ReplaceAll(true);

			if(errorStr != string.Empty)
			{
				PCNCMessageBox.Show(errorStr);
			}

			return res;
		}

		/// <summary>
		/// Замена найденного совпадения текста.
		/// </summary>
		/// <param name="forvardFind">старт с выделенной позиции или с начала</param>
		/// <returns>признак выполнения функции</returns>
		public bool Replace(bool forvardFind)
		{
			_ncCodeEditor.Replace(!forvardFind);
			return true;
		}

		/// <summary>
		/// Метод позволяет обновлять параметры графического интерфейса на форме.
		/// Используется при изменении темы форм.
		/// </summary>
		/// <param name="interfaceSettings">конкретные настройки</param>
		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			// Both flags keep the property changes below from marking the document as edited. The
			// finally restores them even if a setter throws.
			_selfOperation = true;
			_ncCodeEditor.ColoringState = true;
			try
			{
				_ncCodeEditor.ControlBackColor = interfaceSettings.ControlBackColor;
				_ncCodeEditor.ControlFont = interfaceSettings.ControlFont;
				_ncCodeEditor.ControlForeColor = interfaceSettings.ControlForeColor;
				_ncCodeEditor.SelectionLineColor = interfaceSettings.SelectionBackColor;
				_ncCodeEditor.HeaderBackColor = interfaceSettings.HeaderBackColor;
				_ncCodeEditor.HeaderFont = interfaceSettings.HeaderFont;
				_ncCodeEditor.HeaderForeColor = interfaceSettings.HeaderForeColor;
				_ncCodeEditor.NumbersAreaBackColor = interfaceSettings.ControlNumbersBackColor;
				_ncCodeEditor.NumbersAreaFont = interfaceSettings.ControlNumbersFont;
				_ncCodeEditor.NumbersAreaForeColor = interfaceSettings.ControlNumbersForeColor;
			}
			finally
			{
				_ncCodeEditor.ColoringState = false;
				_selfOperation = false;
			}
		}

		/// <summary>
		/// Уничтожает визуальный элемент со всеми внутренними дочерними.
		/// </summary>
		public override void DestroyControl()
		{
			// Base teardown runs first, then the inner editor window.
			base.DestroyControl();
			if(_ncCodeEditor != null)
			{
				// Уничтожаем окно редактора
				_ncCodeEditor.DestroyDestroyControl();
			}
		}

		/// <summary>
		/// Предварительно проверяет показатели двух параметров
		/// и вызывает диалоговую форму сохранения файла
		/// </summary>
		/// <param name="forExit">параметр - определяет - предварительный вызов формы или нет</param>
		/// <param name="saveAs">параметр -определяет -сохранить текущий файл в новый/новый как текущий</param>
		/// <returns>признак выполнения функции</returns>
		public DialogResult SaveDialogRequest(bool forExit, bool saveAs)
		{
			// Every return below re-enables the editor.
			_ncCodeEditor.Enabled = false;
			var result = DialogResult.Cancel;

			if(!saveAs)
			{
				if(forExit)
				{
					result = PCNCMessageBox.Show("Сохранить изменения текста программы?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				}
				else
				{
					result = DialogResult.OK;
				}

				// On exit, No means leave without saving and is returned as is; Cancel is returned
				// in both modes. Outside exit the result is OK, so no prompt is shown.
				if(result == DialogResult.Cancel || (forExit && result == DialogResult.No))
				{
					_ncCodeEditor.Enabled = true;
					return result;
				}
			}

			// For save-as, result is still Cancel here, so force stays false until the name loop
			// sets it.
			bool force = false;
			if(forExit)
			{
				force = (result == DialogResult.Yes);
			}
			else
			{
				force = (result == DialogResult.OK);
			}

			// Сохраняем текущую позицию курсора
			Point oldPos = _ncCodeEditor.CaretPosition;

			// The finally refocuses the editor and puts back the caret position taken before the
			// save, since Save may reload the file.
			try
			{
				var newName = string.Empty;

				if(saveAs)
				{
					// Repeats until a name beginning with "/NC/" is given. "/NC/PART1" is
					// accepted; "NC/PART1" or an empty name is cleared and asked for again. An
					// empty name shows both error messages.
					while(newName == string.Empty)
					{
						GetNewFileNameDlg dlg = _ncCodeEditor.GetNewFileNameDialogue;

						// The dialog runs on the control's thread, and this call waits for its
						// result.
						var callback = BeginInvoke(dlg, new object[] { _NcFileName });
						var coordinates = (GetNameDialogueResult)EndInvoke(callback);

						if(coordinates.Result == DialogResult.Cancel)
						{
							_ncCodeEditor.Enabled = true;
							return coordinates.Result;
						}

						newName = coordinates.FileName;

						if(newName == string.Empty || newName.Length == 0)
						{
							PCNCMessageBox.Show("Ошибка введите имя файла!");
						}

						if(!newName.StartsWith("/NC/"))
						{
							newName = string.Empty;
							PCNCMessageBox.Show("Ошибка при вводе имени файла путь к файлу должен начинаться с корневой директории /NC/!");
						}

						if(newName.Length == 0)
						{
							newName = string.Empty;
						}
					}

					// Save-as always goes through the confirmed path of Save, with its existence
					// and busy checks.
					force = true;
				}

				// When called from another thread, Save is marshalled to the control's thread and
				// its result awaited.
				if(InvokeRequired)
				{
					SaveDlg dlg = Save;
					var callback = BeginInvoke(dlg, new object[] { force, newName });
					var errorCode = (ErrorCodes)EndInvoke(callback);

					if(errorCode != ErrorCodes.NoError)
					{
						PCNCMessageBox.Show("Ошибка сохранения файла. Изменения могут быть потеряны!");
					}
				}
				else
				{
					if(Save(force, newName) != ErrorCodes.NoError)
					{
						PCNCMessageBox.Show("Ошибка сохранения файла. Изменения могут быть потеряны!");
					}
				}
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
				PCNCMessageBox.Show("Исключение при сохранении файла: " + ex.Message);
			}
			finally
			{
				// Стало ли активным поле ввода?
				_ncCodeEditor.SetFocusOnEditor();

				// Восстанавливаем позицию курсора
				_ncCodeEditor.CaretPosition = oldPos;
			}

			_ncCodeEditor.Enabled = true;
			return result;
		}

		/// <summary>
		/// устанавливает фокус на редактор
		/// </summary>
		public void SetFocused()
		{
			_ncCodeEditor.SetFocused();
		}
		
		/// <summary>
		/// устанавливает фокус на диалог поиска
		/// </summary>
		public void SetFocusedDialog()
		{
			_ncCodeEditor.SetFocusOnFindDialog();
		}

		/// <summary>
		/// Вставка текста в позицию курсора редактора.
		/// </summary>
		public void InsertText(string text)
		{
			_ncCodeEditor.InsertText(text);
		}

		/// <summary>
		/// выполняет переключения выделенного диапазона из текущего состоянии в противоположное
		/// </summary>
		/// <param name="p"></param>
		public void CommentUncomment(bool p)
		{
			_ncCodeEditor.CommentUnCommentExecution(p);
			_ncCodeEditor.SetFocused();
		}

		/// <summary>
		/// Передаёт нажатия клавиш перемещения курсора редактору.
		/// </summary>
		/// <param name="keys">строка клавиш</param>
		public override void SendKeysToControl(string keys)
		{
			// Only up and down are forwarded, after focusing the editor so that SendKeys reaches
			// it. Every string, these included, also goes to base.
			switch(keys)
			{
				case "{UP}":
					_ncCodeEditor.SetFocused();
					SendKeys.Send(keys);
					break;
				case "{DOWN}":
					_ncCodeEditor.SetFocused();
					SendKeys.Send(keys);
					break;
			}

			base.SendKeysToControl(keys);
		}
	}
}
