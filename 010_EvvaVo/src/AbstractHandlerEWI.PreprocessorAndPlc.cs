/*
 * Turns numeric kernel error records into Russian message text, a longer description and a set of
 * suggested-action flags for the operator. The preprocessor method looks up ewi.Data in a local
 * phrase table. The kernel–PLC method switches on ewi.Number and hands three groups to other
 * decoders: 816 to the M-command decoder, 820 to the tool-change decoder, and 831–833 to
 * _plclogHandler. The M-command, SoftPlc and tool-change decoders split ewi.StringData on commas
 * and read fields by position. Every method fills all three out values. Each returns NoError
 * except the unknown-number branch of the kernel–PLC switch.
 */
using System;

namespace EvvaVo
{
	/// <summary>
	/// Абстрактный обработчик кодов ошибок от ядра.
	/// </summary>
	public partial class AbstractHandlerEWI
	{
		/// <summary>
		/// Описание кода ошибки системы ЧПУ 508 (препроцессор).
		/// </summary>
		public virtual ErrorCodes GetEwiDescription_508_Preprocessor(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
		{
			// Phrase table for preprocessor codes, built on each call. ewi.Data is used directly
			// as a zero-based index, so Data 0 selects the first phrase and Data 5 the sixth. The
			// trailing numeric marks on some entries are annotations only and take no part in the
			// lookup.
			string[] PpErrorDescriptions = 
				{
					"Синтаксическая ошибка.",
					"Нарушен баланс скобок.",
					"Отсутствует допустимое выражение.",
					"Требуется знак равенства.",
					"Переменная не существует.",
					"Ошибочные параметры вызова функции.",
					"Требуется точка с запятой.",
					"Нарушен баланс фигурных скобок (лишний закрывающий блок).",
					"Неизвестная функция.",
					"Требуется наименование типа.",
					"Глубина вложенности вызовов превысила максимально допустимую.",
					"Оператор return вызван вне функции.",
					"Требуется открывающая скобка.",
					"Требуется оператор while.",
					"Требуются закрывающие кавычки.",
					"Требуется строка.",
					"Количество локальных переменных превысило максимально допустимое.",
					"Деление на ноль.",
					"Функция не возвращает значение подходящего типа.",
					"Оператор \"break\" запрещён вне цикла или оператора \"switch\".",	//20
					"Оператор \"continue\" запрещён вне цикла.",
					"Требуется фигурная скобка {.",
					"Не найдено завершение комментария - достигнут конец файла.",
					"Не найден включаемый/используемый файл.",
					"Директива препроцессора должна быть в начале файла.",
					"Переопределение.",
					"Длина лексемы больше допустимой.",
					"Некорректный идентификатор.",
					"Недопустимый индекс массива.",
					"Размер массива больше максимально допустимого (1024*1024 элементов).",
					"Требуется задание индекса массива.",	//32
					"Функция в данном выражении должна возвращать числовое значение.",
					"Не найден маркер для goto.",
					"Требуется корректный идентификатор.",
					"Количество макроопределений превысило максимально допустимое.",
					"Количество включаемых/используемых файлов превысило максимально допустимое.",
					"Программа не загружена (требуется ненулевой указатель на программу).",
					"Недопустимая лексема.",
					"Длина имени переменной больше допустимой.",
					"Обращение к системной переменной не удалось.",
					"Требуется строковое значение.",	// 42
					"Число параметров больше максимально допустимого (более 20).",
					"Недопустимый спецификатор формата (поддерживаются только %d, %f, %s).",
					"Результирующая строка слишком длинная (более 256 символов).",
					"Использование строкового значения или переменной в данном месте не допускается.",
					"Использование индекса ISO-7bit в данном месте не допускается.",
					"Ошибка в построении выражения.",
					"Не найден закрывающий блок - достигнут конец файла.",
					"Некорректная символьная константа.",
					"Требуется закрывающая квадратная скобка.",
					"Требуется закрывающая скобка.",	//52
					"Синтаксическая ошибка в списке параметров (не найден разделитель - запятая).",
					"Требуется числовое значение.",
					"Зарезервировано.",
					"Требуется имя файла.",
					"Метки \"case\" запрещены вне блока switch.",
					"Метка \"default\" запрещена вне блока switch.",
					"Программу не удалось загрузить.",
					"Требуется закрывающий блок.",
					"Требуется двоеточие.",
					"Синтаксическая ошибка в ISO-кадре.", // 62
					"Требуется строковая переменная.",
					"Запятую нельзя использовать как десятичный разделитель.",
					"Число объявленных функций превысило допустимое.",
					"Количество глобальных переменных превысило максимально допустимое.",
					"Оператор goto недопустим в циклах и блоках составных операторов.",
					"Выход из блоков операторов case и default должен производиться с помощью break или return.",
					"Требуется объявление функции.",
					"Пустой файл.",
					"Ошибка памяти или чтения файла.",
					"Количество заданных индексов больше допустимого или не соответствует количеству измерений массива.",	//72
					"Ошибка в формате списка аргументов функции.",
					"Внутренняя ошибка канала.",
					"Неправильный относительный путь.",
					};
			// The table length is the exclusive upper bound for a valid code, so adding a phrase
			// at the end widens the accepted range with no other change.
			int LastPpDescriptionCode = PpErrorDescriptions.Length;
			// Both branches share this hint. It is a bitwise combination of action flags: reset
			// the channel, correct the program and reset the NC program.
			hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
			// Data 999 marks the forced-exit case and bypasses the table. The reason then arrives
			// as free text in StringData rather than as a table index.
			if (ewi.Data != 999)
			{
				text = "Препроцессор: синтаксическая ошибка в управляющей программе.";
				// Out-of-range codes do not throw; they become a generic phrase carrying the raw
				// number. Data 5 gives the function-call-parameters phrase, while Data -1 or any
				// value at or past the table length gives "Неизвестная ошибка -1" and the like.
				description = ((ewi.Data >= 0) && (ewi.Data < LastPpDescriptionCode) ? PpErrorDescriptions[ewi.Data] : "Неизвестная ошибка " + ewi.Data);
			}
			else
			{
				text = "Препроцессор: принудительный выход из программы (вызов terminate).";
				description = ewi.StringData;
			}

			// Runs for both branches after description is set. Because description is passed by
			// ref, the helper can extend the text chosen above.
			AddFileposDescription(ewi, ref description);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Описание кодов ошибок системы ЧПУ 801-833 (ядро <-> ПЛК).
		/// </summary>
		public virtual ErrorCodes GetEwiDescription_800_999_KernelPlc(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
		{
			// Defaults apply to any case that does not overwrite them. The raw StringData serves
			// as the fallback text.
			description = "";
			text = ewi.StringData;
			hint = ErrorHint.NoActions;

			// Only the listed numbers are decoded. Gaps such as 807, 812–815, 817 and 818 fall
			// through to default and produce GenericError.
			switch (ewi.Number)
			{
				case 801:
					text = "Не удалось соединиться с контроллером по COM-порту.";
					description = "COM-порт,  предназначенный для связи с панелью оператора, недоступен.";
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
					break;
				case 802:
					text = "Не удалось создать поток для подсистемы ПЛК.";
					description = "Внутренняя ошибка ПО системы.";
					hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 803:
					text = "Невозможно соединиться с виртуальным устройством WatchDog PLC!";
					description = "Невозможно соединиться с виртуальным устройством WatchDog PLC!";
					hint = ErrorHint.SendMsg;
					break;
				case 804:
					text = "Проблема опроса станочных панелей!";
					string stationPanelErrorMsg = "Проблема опроса станочных панелей! ";
					// The Data value is concatenated between the two fixed phrases with no
					// separator added. For Data 3 this gives "...панелей! 3Станочные панели могут
					// не работать.".
					description = stationPanelErrorMsg + ewi.Data;
					description = description += "Станочные панели могут не работать.";
					hint = ErrorHint.CorrMp | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
					break;
				case 805:
					text = "Не удалось создать и инициализировать последовательный порт для связи с оборудованием ПЛК.";
					string smDescription = "Неверные настройки последовательного порта или модулей ввода-вывода ПЛК. ";
					// Here Data is read as the serial port number and shown in the description.
					// Data 2 yields "Номер порта 2.".
					string numberOfComPort = $"Номер порта {ewi.Data.ToString()}.";
					description = smDescription += numberOfComPort;
					hint = ErrorHint.CorrPlc | ErrorHint.CorrIoCfg | ErrorHint.CheckNetwork;
					break;
				case 806:
					text = "Не найден привод шпинделя для управления в подсистеме ПЛК.";
					description = "Невозможно остановить шпиндель.";
					hint = ErrorHint.CorrMp | ErrorHint.ChkKin | ErrorHint.KernRst;
					break;
				case 808:
					text = "Ошибка управления шпинделем в подсистеме ПЛК.";
					description = "Описание: Ошибка управления шпинделем в подсистеме ПЛК.";
					// Data 1 narrows the generic message to a failure in the kernel while stopping
					// the spindle. Any other value keeps the generic wording.
					if (ewi.Data == 1)
						description = "Ошибка в ядре при остановке шпинделя из подсистемы ПЛК.";
					hint = ErrorHint.CorrMp | ErrorHint.ChkKin | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 809:
					text = "Движение заблокировано ПЛК.";
					description = "Выход за пределы аппаратных или программных концевых выключателей, сигналы от которых обрабатываются в программе ПЛК. Вероятно, не соблюдены требования безопасности.";
					hint = ErrorHint.CorrMp | ErrorHint.ChkKin | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckPlcEwi;
					break;
				case 810:
					text = "Запуск канала заблокирован программными или аппаратными концевыми выключателями ПЛК.";
					description = "Ошибка конфигурации или инициализации ПЛК.";
					hint = ErrorHint.CorrMp | ErrorHint.ChkKin | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 811:
					text = "Запуск канала заблокирован программой ПЛК на основе интерфейса ЧПУ-ПЛК";
					description = "Программа ПЛК заблокировала работу канала и движение осей, на основе интерфейса взаимодействия ЧПУ-ПЛК.";
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckPlcEwi;
					break;
				case 816:
					{
						// Case 816 is decoded entirely by the M-command method, which fills all
						// three out values from Data and StringData. Its return code is not used
						// here, so case 816 still ends with NoError.
						GetEwiDescription_ForMCommands(ewi, out text, out description, out hint);
						break;
					}
				case 819:
					text = "Ошибка записи данных в ПЛК при выполнении M6.";
					description = "Ошибка ПЛК при автоматической смене инструмента.";
					hint = ErrorHint.CorrMp | ErrorHint.CorrPlc;
					break;
				case 820:
					text = "ПЛК: Ошибка при выполнении смены инструмента.";
					if (ewi.Data == 1)
					{
						description += " Инструмент не найден!";
					}
					else if (ewi.Data == 2)
					{
						description += " Проблема при установке параметров операции для ПЛК!";
					}
					// The tool-change decoder assigns text, description and hint through its own
					// out parameters, reading the state from Data and the details from the
					// comma-separated StringData.
					GetEwiDescription_ForToolChange(ewi, out text, out description, out hint);
					break;
				case 821:
					// Data is shown as the M-command number. Data 6 reads "...команды M6.".
					text = $"ПЛК вернул ошибку при выполнении команды M{ewi.Data}.";
					description = "ПЛК: Ошибка при выполнении М-команды смены инструмента.";
					hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrPlc | ErrorHint.RstNcPrg | ErrorHint.ChkTools;
					break;
				case 822:
					text = "При запуске не найден COM-порт для ПЛК!";
					description = text;
					hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
				case 823:
					description = text = "Ошибка соединения с ПЛК при запуске!";
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 824:
					text = "Ошибка при работе с внутренней памятью подсистемы ПЛК.";
					// Data selects which memory-handler request failed: 1–3 are the synchronous
					// path, 4–5 the notify path. Any other value repeats the headline as the
					// description.
					switch (ewi.Data)
					{
						case 1: description = "Размер данных слишком большой для записи (в CPlcMemoryHandler::ExecuteRequestSync)."; break;
						case 2: description = "Ошибка при выполнении команды ПЛК (в CPlcMemoryHandler::ExecuteRequestSync)."; break;
						case 3: description = "Ошибка при выполнении запроса синхронного чтения данных (в CPlcMemoryHandler::ExecuteRequestSync)."; break;
						case 4: description = "Размер данных слишком большой для записи (CPlcMemoryHandler::ExecuteRequestWithNotify)."; break;
						case 5: description = "Ошибка при выполнении запроса асинхронного чтения данных (CPlcMemoryHandler::ExecuteRequestWithNotify)."; break;
						default: description = text; break;
					}
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;
				case 825:
					text = $"Команда движения в домашнюю позицию {ewi.Data.ToString()} от ПЛК завершена с ошибкой!";
					description = "Движение в домашнюю позицию завершено с ошибкой. Возможна ошибка в программе ПЛК.";
					hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 826:
					text = "Проблема инициализации подсистемы ПЛК в ядре!";
					description = ewi.Data.ToString() + "Подсистема ПЛК не инициализирована.";
					hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 827:
					text = "Проблема обмена данными в интерфейсе ЧПУ-ПЛК!";
					string dataExchageError = "Проблема обмена данными в интерфейсе ЧПУ-ПЛК! ";
					// The description starts with the fixed prefix, then Data and a colon, and the
					// reason is appended below. For Data 7 the result ends with "! 7:Данные в
					// пакете от ПЛК неверные. Неверный начальный байт.".
					description = dataExchageError + ewi.Data.ToString() + ":";
					switch (ewi.Data)
					{
						case 1: description += "Недостаточный размер буфера для данных инициализации соединения из ПЛК."; break;
						case 2: description += "Ошибка инициализации пакета данных интерфейса ЧПУ-ПЛК."; break;
						case 3: description += "Ошибка при запросе соединения (connection request) для интерфейса ЧПУ-ПЛК."; break;
						case 4: description += "Ошибка при инициализации пакета данных от ЧПУ к ПЛК."; break;
						case 5: description += "Ошибка при инициализации пакета данных Soft-ПЛК."; break;
						case 6:
						// Sub-codes 6 and 9 share one reason. Values outside 1–9, including 0,
						// give the message that the exchange may not be running.
						case 9: description += "Недостаточный размер буфера для получения пакета данных из ПЛК."; break;
						case 7: description += "Данные в пакете от ПЛК неверные. Неверный начальный байт."; break;
						case 8: description += "Данные в пакете от ПЛК неверные. Неверный размер данных."; break;
						default: description += "Обмен данными с ПЛК может быть не запущен или остановлен."; break;
					}
					hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 828:
					text = $"Ошибка в сигналах ЧПУ-ПЛК для движения в домашнюю позицию в канале {ewi.Data.ToString()}. Движение не выполнено!";
					description = "Ошибка в сигналах взаимодействия ЧПУ-ПЛК для движения в домашнюю позицию. Возможна ошибка в программе ПЛК.";
					hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
				case 829:
					text = "Ошибка ориентации шпинделя. Движение не выполнено!";
					description = $"Ошибка {ewi.Data.ToString()} при ориентации шпинделя. Движение не выполнено!";
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;
				case 830:
					text = "Аварийный останов канала по запросу ПЛК!";
					string plcErrorMsg = "Аварийный останов по запросу ПЛК! ";
					// As in case 804, Data is placed between the prefix and the closing phrase.
					description = plcErrorMsg + ewi.Data.ToString();
					description = description += "Канал остановлен. Программа сброшена.";
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrPlc;
					break;

				case 831:
				case 832:
				case 833:
					{
						text = "ПЛК EWI ###";
						// Codes 831–833 take both strings from the PLC log handler. Because they
						// are out arguments, the handler's values replace the text assigned just
						// above.
						_plclogHandler.GetMessagesNamesAndDescriptions(ewi, out text, out description);
						hint = ErrorHint.CorrPlc;
						break;
					}

					
				// Fallback for every unlisted number. The text carries the number, for example
				// "Ошибка № 807", and this is the only path in this file that returns
				// GenericError.
				default:
					text = "Ошибка № " + ewi.Number;
					description = "Нет описания.";
					hint = ErrorHint.SendMsg;
					return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Обработка ошибки выполнения М-команд в ПЛК.
		/// </summary>
		public virtual ErrorCodes GetEwiDescription_ForMCommands(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
		{
			description = "";
			// The headline uses Data as the M-command number and stays set even when StringData
			// cannot be decoded further.
			text = $"ПЛК: Ошибка при выполнении М-команды (M{ewi.Data}).";
			hint = ErrorHint.NoActions;

			// StringData is expected as comma-separated fields: field 0 names the command or
			// channel, field 1 is the sub-code, and fields 2 and 3 are parameters used only by
			// sub-code 1.
			string[] data = ewi.StringData.Split(',');
			// With fewer than two fields there is no sub-code to read. The method returns with the
			// headline, an empty description and NoActions.
			if (data.Length < 2)
			{
				return ErrorCodes.NoError;
			}
			uint subnumber = 0;
			// uint.Parse throws on text that is non-numeric, negative or too large for uint. Such
			// input is logged and ends the decoding with configuration-check hints and no
			// description.
			try { subnumber = uint.Parse(data[1]); }
			catch (Exception ex)
			{
				//Попались данные невалидного формата.
				Logger.LogException(ex);
				// This early return skips the hint assignment at the end, so a malformed sub-code
				// lacks the CheckMConf flag.
				hint = ErrorHint.CorrMp | ErrorHint.CorrPlc;
				return ErrorCodes.NoError;
			}

			// Worked case: Data 3 with StringData "M3,1,10,20" takes sub-code 1 and yields
			// "Команда M3 выполнена с ошибкой. M3 параметры 10, 20.".
			switch (subnumber)
			{
				case 1:
					{
						// Sub-code 1 needs at least four fields. With only three, the description
						// stays empty, while the hint below is still set.
						if (data.Length > 3)
						{
							description = $"Команда {data[0]} выполнена с ошибкой. {data[0]} параметры {data[2]}, {data[3]}.";
						}
						break;
					}
				case 2:
					{
						description = $"Проверка флага ПЛК М-команды. Команда {data[0]} выполнена с ошибкой! (ТАЙМАУТ!)";
						break;
					}
				case 3:
					{
						description = $"Ошибка ПЛК. Команда {data[0]} выполнена с ошибкой!";
						break;
					}
				case 4:
					{
						description = $"Ошибка ПЛК. {data[0]} Останов охлаждения - команда завершилась с ошибкой!";
						break;
					}
				case 5:
					{
						description = $"Ошибка ПЛК. Команда {data[0]} завершилась с ошибкой!";
						break;
					}
				case 6:
					{
						description = $"Ошибка ПЛК. В канале {data[0]} нет конфигурации М-команды М{ewi.Data} ПЛК!";
						break;
					}
				case 7:
					{
						description = $"Проверка возможности выполнения М-команды в ПЛК. Проверка М{ewi.Data} выполнена с ошибкой! (ТАЙМАУТ!). Возможно, проверка не реализована в ПЛК.";
						break;
					}
				case 8:
					{
						description = $"Ошибка выполнения М-команды М{ewi.Data} в ядре. Нет конфигурации М-команд для канала {data[0]}.";
						break;
					}
				// Unknown sub-codes leave the description empty but still reach the hint
				// assignment below.
				default:
					{
						break;
					}
			}

            // Applied after every sub-code that parsed, including unknown ones, so these three
            // flags do not depend on which case matched.
            hint = ErrorHint.CorrMp | ErrorHint.CorrPlc | ErrorHint.CheckMConf;
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Обработка ошибки конфигурации SoftPlc.
		/// </summary>
		public virtual ErrorCodes GetEwiDescription_ForSoftPlcDeviceList(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
		{
			description = "";
			// The raw StringData is only a provisional text. Both exits replace it with the fixed
			// configuration-mismatch message.
			text = ewi.StringData;
			hint = ErrorHint.NoActions;

			// Fields are read by position as handler type, device type and device address. Index 2
			// is read below, so at least three fields are required.
			string[] data = ewi.StringData.Split(',');
			// Two or fewer fields produce only the generic mismatch message, without any
			// per-device details.
			if (data.Length <= 2)
			{
				text = $"Конфигурация SoftPlc не соответствует имеющейся аппаратуре.";
				description = $"Проверьте соответствие конфигурации SoftPlc устройств имеющейся аппаратуре.";
				hint = ErrorHint.SendMsg | ErrorHint.SyncKernFw;
				return ErrorCodes.NoError;
			}

			var descriptionSb = new System.Text.StringBuilder();
			descriptionSb.Append($"Конфигурация SoftPlc не соответствует имеющейся аппаратуре.");

			// Each field is parsed with TryParse, so a non-numeric field silently drops its
			// fragment instead of aborting the description. Handler codes 2 and 3 both map to
			// Sercos.
			if (long.TryParse(data[0], out long handlerType))
			{
				switch (handlerType)
				{
					case 2:
					case 3: descriptionSb.Append($" Тип обработчика Sercos."); break;
					case 5: descriptionSb.Append($" Тип обработчика EtherCAT."); break;
					case 8: descriptionSb.Append($" Тип обработчика SoftPlc."); break;
					case 7: descriptionSb.Append($" Тип обработчика Outer."); break;
					case 55: descriptionSb.Append(" Тип обработчика R_1455."); break;
					case 56: descriptionSb.Append(" Тип обработчика R_1456."); break;
					case 57: descriptionSb.Append(" Тип обработчика ModbusHR."); break;
					case 58: descriptionSb.Append(" Тип обработчика ModbusTCP."); break;
					default: descriptionSb.Append(" Тип обработчика не определён."); break;
				}
			}

			// Zero and negative device types are reported as undefined.
			if (long.TryParse(data[1], out long deviceType))
			{
				if (deviceType > 0)
				{
					// A positive value is cast to DeviceTypes and named via Enum.GetName. A value
					// with no named member returns null, which interpolates as an empty name.
					string type = System.Enum.GetName(typeof(DeviceTypes), (DeviceTypes)deviceType);
					descriptionSb.Append($"Тип устройства {type}.");
				}
				else
					descriptionSb.Append($" Тип устройства не определен.");
			}

			// The address is reported as parsed, so StringData "5,3,12" ends this part with "Адрес
			// устройства 12.".
			if (long.TryParse(data[2], out long deviceAddress))
			{
				descriptionSb.Append($"Адрес устройства {deviceAddress}.");
			}

			text = $"Конфигурация SoftPlc не соответствует имеющейся аппаратуре.";
			// AppendLine adds a line terminator after the closing advice, so the description ends
			// with a newline.
			descriptionSb.AppendLine($"Проверьте соответствие конфигурации SoftPlc устройств имеющейся аппаратуре.");
			description = descriptionSb.ToString();
			hint = ErrorHint.SendMsg | ErrorHint.SyncKernFw;
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Обработка ошибок смены инструмента.
		/// </summary>
		public virtual ErrorCodes GetEwiDescription_ForToolChange(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
		{
			description = "";
			text = ewi.StringData;
			hint = ErrorHint.NoActions;

			// Messages below read fields by position, up to index 7. By the wording of each
			// message: field 1 is the M number, 2 the requested tool, 3 the cutting edge, 4 the
			// spindle, 5 the tool in or leaving the spindle, 6 a position count and 7 the channel.
			// BadBackPlace is the exception, where field 7 is shown as a position count.
			string[] data = ewi.StringData.Split(',');
			// Fewer than eight fields means the sender uses a different record layout. The method
			// then reports a kernel/terminal version mismatch instead of risking an out-of-range
			// index.
			if (data.Length < 8)
			{
				text = $"Команда ПЛК M смены инструмента завершена с ошибкой! Версии ядра и терминала не совпадают!";
				description = text + " Проверьте соответствие версий ядра и терминала. Установите ПО терминала, соответствующее версии ядра системы ЧПУ.";
				hint = ErrorHint.SendMsg | ErrorHint.SyncKernFw;
				return ErrorCodes.NoError;
			}

			// Data is cast to PlcTCState. A value matching no case leaves the defaults: raw
			// StringData as text, an empty description and NoActions.
			switch ((PlcTCState)ewi.Data)
			{
				case PlcTCState.ToolNotFound:
					{
						// Worked case: StringData "x,6,12,1,1,0,0,1" gives "Команда ПЛК M6
						// завершена с ошибкой! Инструмент T12 не найден!", and the description
						// repeats it with the advice appended.
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Инструмент T{data[2]} не найден!";
						description = text + " Убедитесь, что инструмент установлен в магазин. Проверьте соответствие конфигурации магазина инструментов.";
						hint = ErrorHint.CorrPlc | ErrorHint.ChkTools;
						break;
					}
				case PlcTCState.ParamError:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Невозможно установить в ПЛК параметры для смены инструмента.";
						description = text + " Системная ошибка, обратитесь к разработчикам. Сообщите об условиях для воспроизведения ошибки. Возможно, проблема в УП ПЛК.";
						hint = ErrorHint.SendMsg;
						break;
					}
				case PlcTCState.MpParamError:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! В МП не установлен номер магазина инструментов для канала {data[7]}.";
						description = text + " Системная ошибка, обратитесь к разработчикам. Сообщите об условиях для воспроизведения ошибки. Возможно, проблема в УП ПЛК.";
						hint = ErrorHint.SendMsg;
						break;
					}
				case PlcTCState.EnduranceBad:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Инструмент T{data[2]}, у режущей кромки D{data[3]} недостаточный ресурс стойкости!";
						description = text + " Замените инструмент на имеющий достаточный ресурс.";
						hint = ErrorHint.ChngTool;
						break;
					}
				case PlcTCState.SpindleNotFound:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Шпиндель S{data[4]} с указанными параметрами не найден!";
						description = text + " Проверьте конфигурацию машинных параметров.";
						hint = ErrorHint.CorrMp;
						break;
					}
				case PlcTCState.EdgeNotFound:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Неправильные параметры инструмента. Режущая кромка D{data[3]} не найдена!";
						description = text + " Проверьте параметры инструмента в таблице инструментов.";
						hint = ErrorHint.ChkTools;
						break;
					}
				case PlcTCState.ToolIsSet:
					{
						text = $"Команда ПЛК M{data[1]} завершена. Инструмент T{data[5]} уже установлен!";
						description = text;
						hint = ErrorHint.NoActions;
						break;
					}
				case PlcTCState.NcParamsSetError:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Невозможно установить в ЧПУ результаты смены инструмента из ПЛК! Устанавливаемый инструмент T{data[2]} неподходящий!";
						description = text + " Проверьте параметры инструмента в таблице инструментов.";
						hint = ErrorHint.ChkTools;
						break;
					}
				case PlcTCState.SetToMagazSizeError:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Размер инструмента в шпинделе не соответствует размеру инструмента для установки! Инструмент T{data[5]} не может быть установлен в магазин!";
						description = text + " Проверьте в таблице инструментов количество позиций, занимаемых инструментом, и наличие свободных позиций в магазине инструментов.";
						hint = ErrorHint.ChkTools;
						break;
					}
				case PlcTCState.EdgeNotFoundInSpindle:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Реж. кромка D{data[3]} не найдена у инструмента T{data[5]}, который уже установлен в шпиндель!";
						description = text + " Проверьте параметры инструмента в таблице инструментов. При необходимости замените инструмент.";
						hint = ErrorHint.ChkTools;
						break;
					}
				case PlcTCState.PlaceForToolNotFound:
					{
						text = $"Команда ПЛК M{data[1]} T0 завершена с ошибкой! Не найдено место (из {data[6]} поз.) для инструмента T{data[5]} для его съёма из шпинделя!";
						description = text + " Проверьте наличие необходимого количества свободных позиций в магазине инструментов.";
						hint = ErrorHint.ChkTools;
						break;
					}
				// These two states share one message. It takes the M number from field 0, not from
				// field 1 like the other cases.
				case PlcTCState.PlcParamsSetError:
				case PlcTCState.PlcParamsSetError2:
					{
						text = $"Команда ПЛК M{data[0]} завершена с ошибкой! Некорректные данные для смены инструмента в ПЛК!";
						description = text + " Проверьте параметры инструмента в таблице инструментов.";
						hint = ErrorHint.ChkTools;
						break;
					}
				case PlcTCState.EndurForCurrToolBad:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Не найден инструмент с достаточным ресурсом режущей кромки D{data[3]}. Ресурс установленного инструмента закончился!";
						description = text + " Установите в магазин инструмент с достаточным ресурсом.";
						hint = ErrorHint.ChngTool;
						break;
					}
				case PlcTCState.T0NotNeed:
					{
						text = $"Команда ПЛК M{data[1]} завершена! Установка инструмента T0 не требуется, т.к. шпиндель пуст!";
						description = text + " Была выдана избыточная команда установки инструмента T0.";
						hint = ErrorHint.NoActions;
						break;
					}
				case PlcTCState.T0ShouldBeCall:
					{
						text = $"Команда ПЛК M{data[1]} завершена с ошибкой! Перед установкой инструмента T{data[5]} требуется установить инструмент T0, т.к. тип магазина дисковый!";
						description = text + " Не была произведена установка инструмента T0 перед установкой нового инструмента. Вызов T0 нужен для съёма инструмента из шпинделя для последующей установки нового.";
						hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
						break;
					}
				case PlcTCState.InitToolEnduranceBad:
					{
						text = $"Механизм смены инструмента. Инструмент T{data[5]} - ресурс кромки D{data[3]} закончился.";
						description = text + " Установите инструмент с достаточным ресурсом.";
						hint = ErrorHint.ChngTool;
						break;
					}
				case PlcTCState.InitToolSetInSpindle:
					{
						text = $"Механизм смены инструмента. Инструмент T{data[5]} установлен в шпиндель S{data[4]} канала {data[7]}.";
						description = text + " Продолжить работу.";
						hint = ErrorHint.NoActions;
						break;
					}
				case PlcTCState.BadBackPlace:
					{
						// Informational state that only flags the tool table for checking. The
						// description simply repeats the text.
						text = $"Механизм смены инструмента. Инструмент T{data[5]} (число позиций {data[7]}) установлен в магазин с изменённой позицией.";
						description = text;
						hint = ErrorHint.ChkTools;
						break;
					}
				case PlcTCState.MagazinNotSetForSp:
					{
						text = $"Связь с механизмом смены инструмента не установлена для шпинделя S{data[4]}. Для команды М{data[1]} выбран магазин по умолчанию в канале {data[7]}.";
						description = text;
						hint = ErrorHint.ChkTools;
						break;
					}
			}
			// Every path, including unmatched states, reports NoError. The outcome is carried only
			// by the text, description and hint.
			return ErrorCodes.NoError;
		}
	}
}
