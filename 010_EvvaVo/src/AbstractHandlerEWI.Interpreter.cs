using System;
using System.Net.Sockets;
using System.Windows.Forms;

namespace EvvaVo
{
	/// <summary>
	/// Объект, обрабатывающий предупреждения и ошибки (формирование текста ошибки и описания для пользователя)
	/// </summary>
	public partial class AbstractHandlerEWI
	{
		/// <summary>
		/// Maps an interpreter code (ewi.Number, 500–799) to a short text, a longer description and
		/// the operator actions to take. It returns NoError for every code it knows, including 508,
		/// whose result comes from its own handler. It returns GenericError only for codes that
		/// fall to the default branch. All three out values are assigned on every path.
		/// </summary>
		public virtual ErrorCodes GetEwiDescription_500_799_KernelInterpretator(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
		{
			//Основная функция, которая распределяет входные значения
			description = "";
			// Text starts as the raw string that came with the message. Most cases build the final
			// text as a Russian prefix followed by this raw string, so the original detail stays
			// visible. Cases that assign text without appending it drop that detail.
			text = ewi.StringData;  //Временно для совместимости
			// Hint starts as NoActions, so a case that never assigns hint (for example 630)
			// reports that no operator action is needed.
			hint = ErrorHint.NoActions;

			// Channel stays empty unless a case puts a spindle number into it. With an empty
			// value, messages read as plain "S" or "M" with no number.
			string channel = "";
			// Codes are grouped by meaning: 500–512 are general interpreter and preprocessor
			// errors, 520–532 cover the equidistant (tool radius) contour, and 541–545 cover tool
			// T/D and M905. Codes 550–555 are axis naming and radius/diameter programming, 603–624
			// are cycle, spindle, feed and circle parameters, 630–635 are disabled G-function
			// groups, 640–651 are per-spindle limits, and 652–672 cover orientation, splines, 3D
			// compensation and coordinate transforms.
			switch (ewi.Number)
			{
				case 500:
					text = "ОК.";
					description = "Нормальная работа интерпретатора.";
					hint = ErrorHint.NoActions;
					break;

				case 501:   //line number=%1 command=%2 Внутренняя ошибка в интерпретаторе UI
					text = "Ошибка в интерпретаторе (IsoErrorCodes_Err).";
					description = "Ошибка на этапе интерпретации УП.";
					// Hints are combined with bitwise OR, so several recovery actions are offered
					// together. Here both a channel reset and a kernel reset are offered, and no
					// program correction is suggested because the fault is internal.
					hint = ErrorHint.ChanRst | ErrorHint.KernRst;
					break;
				case 503:   //line number=%1 command=%2 block number=%3 Неправильный параметр в управляющей программе
					text = "Ошибка в интерпретаторе (IsoErrorCodes_BadParam).";
					description = "Интерпретатор: неверные параметры в управляющей программе.";
					AddFileposDescription(ewi, ref description);
					// This is the common set for errors caused by the part program: reset the
					// channel, correct the program, and restart the NC program. Most later cases
					// reuse this exact combination.
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 506:   //line number=%1 command=%2 Внутренняя ошибка ядра ЧПУ
					text = "Внутренняя ошибка ядра ЧПУ (IsoErrorCodes_SYSVAR_FAILED).";
					description = "Ошибка доступа к системной переменной.";
					// A system variable access failure is treated as a kernel problem, so only a
					// kernel reset is suggested.
					hint = ErrorHint.KernRst;
					break;
				case 508:   //line data=%1 S-код=%2 Командный файл=%3 Файл=%4 Внутренняя ошибка препроцессора
					// Code 508 is handed off entirely, and that handler's return value is passed
					// through unchanged. This case therefore returns directly instead of using
					// break, and it never reaches the final NoError return.
					return GetEwiDescription_508_Preprocessor(ewi, out text, out description, out hint);
				case 510:   //line number=%1 command=%2 Ожидание опустошения буфера кадров интерпретатора прервано
					text = "Прервано ожидание опустошения буфера подготовленных кадров (IsoErrorCodes_WaitInterrupted).";									
					description = "Ошибка в интерпретаторе, операция ожидания опустошения буфера подготовленных кадров прервана, т.к. произведён сброс канала.";	
					// The wait was interrupted by a channel reset, so the program has to be
					// restarted, but no program correction is suggested.
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
					break;
				case 512:   //Fehler bei Einlesen des Satzes %1 Unzulässiger Eingabesatz %2 Синтаксическая ошибка в кадре УП либо в строке ручного ввода
					text = "Интерпретатор: синтаксическая ошибка в кадре УП. " + text;	
					description = "Синтаксическая ошибка в кадре УП либо в строке ручного ввода.";
					// For code 512, only the Error type gets the file position added to the
					// description. For any other type, the raw string data is appended to the
					// description directly, with no separator. The text already contains that same
					// raw string from its initial value.
					if (ewi.Type== EwiTypes.Error)
					{
						AddFileposDescription(ewi, ref description);
					}
					else
					{
						description += ewi.StringData;
					}
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

				case 520:   //line number=%1 command=%2 block number=%3 Вход в зону ICC не линейного перемещения
					text = "Интерпретатор: вход в эквидистанту не является линейным перемещением. " + text;										
					description = "Вход в эквидистантный контур должен быть линейным перемещением.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 521:   //line number=%1 command=%2 block number=%3 Выход из зоны ICC не линейного перемещения
					text = "Интерпретатор: выход из эквидистанты не является линейным перемещением. " + text;
					description = "Выход из эквидистантного контура должен быть линейным перемещением.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 522:   //line number=%1 command=%2 block number=%3 G143/G144: Не линейное перемещение
					text = "Интерпретатор: движение при G143/G144 не является линейным перемещением. " + text;
					description = "Кадр компенсации радиуса инструмента при подводе до касания снаружи/изнутри должен быть линейным перемещением.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 524:   //line number=%1 command=%2 block number=%3 Перемещ. в входном/выходном направлении ICC < Радиуса инструмента
					text = "Интерпретатор: перемещение в кадре входа в эквидистанту (выхода из неё) при G41/G42 меньше радиуса инструмента. " + text;
					description = "Перемещение в кадре входа в эквидистантный контур (выхода из него) при G41/G42 не должно быть меньше величины коррекции на радиус инструмента.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 525:   //line number=%1 command=%2 block number=%3 Радиус инструмента ICC = 0.0 (ncIndexTool: %4)
					text = "Интерпретатор: нулевой радиус инструмента при эквидистантной коррекции. " + text;					
					// Data holds the tool's index in the tool table and is shown to the operator
					// as is, for example "…в таблице: 12.".
					description = "Радиус инструмента при эквидистантной коррекции = 0.0. Индекс (номер) инструмента в таблице: " + (ewi.Data).ToString() + ".";
					AddFileposDescription(ewi, ref description);
					// ChkTools is added because a zero radius usually comes from the tool table
					// rather than from the program text. A channel reset is not suggested here.
					hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg | ErrorHint.ChkTools;
					break;
				case 526:   //line number=%1 command=%2 block number=%3 ICC block suppression
					text = "Интерпретатор: подавление кадра при эквидистантной коррекции. " + text;
					description = "Подавление кадра при эквидистантной коррекции. Кадр не будет выполнен.";
					AddFileposDescription(ewi, ref description);
					// Block suppression is reported only for information: the block is skipped and
					// no action is requested.
					hint = ErrorHint.NoActions;
					break;
				case 527:   //line number=%1 command=%2 block number=%3 Radius tool (with TOOLR) < 0.0
					text = "Интерпретатор: отрицательный радиус инструмента при эквидистантной коррекции. " + text;					
					description = "Радиус инструмента (в том числе и с учётом величины коррекции на радиус) при эквидистантной коррекции должен быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg | ErrorHint.ChkTools;
					break;
				case 529:   //line number=%1 command=%2 block number=%3 Invalid ICC end sequence | AfterIdentical ICC after outgoing
					text = "Интерпретатор: неверный контур эквидистанты. " + text;
					// Data value 4 is the only sub-case of 529 that gets its own explanation. For
					// any other Data value, the description repeats the full text (prefix plus raw
					// string), and the file position is then added to it.
					if (ewi.Data==4)
					{
						description = "Запрограммирован выход из эквидистантного контура без входа в него.";
					}
					else
					{
						description = text;
					}
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 530:   //line number=%1 command=%2 block number=%3 internal error: zero length of ICC contour
					text = "Интерпретатор: нулевая длина кадра эквидистантного контура. " + text;
					description = "Внутренняя ошибка интерпретатора. Нулевая длина расчетного кадра эквидистантного контура.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
					break;
				case 531:   //line number=%1 command=%2 block number=%3 Конец программы без выхода из ICC
					text = "Интерпретатор: обнаружен конец управляющей программы без выхода из эквидистантного контура. " + text;
					description = "Выход из эквидистантного контура должен быть запрограммирован до окончания программы.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 532:   //line number=%1 command=%2 block number=%3 Invalid ICC direction change (G41-G42)
					text = "Интерпретатор: неправильное переключение направления эквидистантной коррекции G41/G42. " + text;
					description = "Переключение направления эквидистантной коррекции с G41 на G42 или с G42 на G41 возможно только через выход и вход в эквидистантный контур либо через промежуточное использование G143 или G144 между переключением направления эквидистантной коррекции по G41/G42.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 541:   //line number=%1 command=%2 block number=%3 Адрес T отсутствует
					text = "Интерпретатор: адрес T отсутствует. " + text;					
					description = "В кадре не запрограммирован номер инструмента Т.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 542:   //line number=%1 command=%2 block number=%3 Value T is out of range
					text = "Интерпретатор: номер T за пределами допустимого диапазона. " + text;
					description = "Неверно запрограммирован (отрицательный либо превышает максимально допустимое значение) номер инструмента Т в кадре.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 543:   //line number=%1 command=%2 block number=%3 Tool isn't initialized in channel
					text = "Интерпретатор: инструмент не инициализирован в канале. " + text;
					description = "Инструмент не инициализирован в канале (внутренняя ошибка ПЛК).";
					AddFileposDescription(ewi, ref description);
					// This fault is attributed to the PLC, so the hint points to reporting the
					// message and correcting the PLC rather than the part program.
					hint = ErrorHint.SendMsg | ErrorHint.CorrPlc;
					break;
				case 544:   //line number=%1 command=%2 block number=%3 Value D is out of range
					text = "Интерпретатор: номер кромки (D) за пределами допустимого диапазона. " + text;
					// The allowed cutting edge range [0; 4] stated here is text only. This method
					// does not check the value itself.
					description = "Номер режущей кромки инструмента должен быть в пределах [0; 4].";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 545:   //line number=%1 command=%2 block number=%3 Value M905 H1 is out of range
					text = "Интерпретатор: недопустимое значение параметра H1 при вызове команды M905. " + text;
					// The requirement of an integer of at least 2 is text for the operator. The
					// check happens in the interpreter, not here.
					description = "Значение параметра H1 (глубины просмотра при эквидистантной коррекции) должно быть целым числом, большим или равным 2.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 549:   //Error in processing of touch sensor signal | CollisionDetected Ошибка обработки сигнала датчика касания | Возможно, приводы прибили датчик касания
					text = "Интерпретатор: ошибка при обработке сигнала срабатывания датчика касания. " + text;
					description = "Возможно, приводы после срабатывания щупа не остановились за расчётное время.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

				case 550:   //line number=%1 command=%2 block number=%3 неверное имя оси Invalid axis/is not used
					text = "Интерпретатор: неверное имя оси или ось не используется. " + text;									
					description = "В управляющей программе задано имя несуществующей или неиспользуемой оси.";
					// An unknown or unused axis name is treated as a machine parameter issue:
					// correct the parameters, reset the kernel, and restart. No file position is
					// added for this code.
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
				case 551:   //line number=%1 command=%2 block number=%3 некорректная ось полярных координат Invalid polar coord. axis
					text = "Интерпретатор: некорректная ось полярных координат. " + text;
					description = "Запрограммировано движение по некорректной для полярных координат оси.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 552:   //line number=%1 command=%2 block number=%3 некорректный символ Invalid character
					text = "Интерпретатор: использован некорректный символ в управляющей программе. " + text;
					description = "В управляющей программе задан некорректный символ.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 553:   //line number=%1 command=%2 block number=%3 Некорректный номер (индекс) параметра H    Invalid parameter number
					text = "Интерпретатор: использован некорректный номер параметра в управляющей программе. " + text;									
					// The parameter index limits 1..32 are shown to the operator. Changing the
					// interpreter limit means this text must change too.
					description = "В управляющей программе задан некорректный номер (индекс) параметра, он должен быть целым числом в пределах от 1 до 32 (H[1..32] или Q[1..32]).";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 554:   //ось не может быть запрограммирована в диаметре Programming axis in diameter impossible
					text = "Интерпретатор: ось не может быть запрограммирована в диаметре. " + text;
					description = "В УП запрограммирована в диаметре ось, сконфигурированная в машинных параметрах как нелинейная или непрограммируемая в диаметре.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 555:	//ошибка задания способа программирования оси в радиусе/диаметре   Error while programming axis in radius / diameter
					text = "Интерпретатор: ошибка задания способа программирования оси в радиусе/диаметре. " + text;
					description = "В УП задан неверный способ программирования оси в радиусе/диаметре (допустимы только значения 0 и 1).";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 603:   //line number=%1 command: G%2 param: Q%3 block number=%4 неверный параметр постоянного цикла
					// Data packs two values for code 603: the G code number sits in the upper 16
					// bits and the Q parameter number in the lower 16 bits. Example: Data =
					// 5308419 (0x00510003) gives data1 = 0x51 = 81 and data2 = 3, so the message
					// reads "G81 … Q3". Bits above 32 cannot be present in the values shown,
					// because both halves are cut to ushort.
					ushort data1 = (ushort)(ewi.Data >> 16);	//Старшие 16 бит - код G 			
					ushort data2 = (ushort)(ewi.Data & 0xffff);	//Младшие 16 бит - код параметра Q		
					text = "Интерпретатор: неверный параметр постоянного цикла (IsoErrorCodes_BadCannedCycleParam). " + text;
					description = "В предшествующем объявлении постоянного цикла G" + data1.ToString() + " задано неверное значение параметра Q" + data2.ToString() + ".";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 610:
					text = "Интерпретатор: неизвестный тип команды. " + text;					
					description = "Используемая в управляющей программе команда не поддерживается системой.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 611:
					text = "Интерпретатор: внутренняя ошибка, неправильный индекс команды или параметров в кадре УП.";									
					description = "Интерпретатор: IsoErrorCodes_BadCmdParamIndex. Возможная причина: неправильно сконфигурирован набор команд входного языка УП в машинных параметрах.";
					// Internal index errors give no operator fix beyond sending the message.
					// Neither the text nor the description includes the raw string data.
					hint = ErrorHint.SendMsg;
					break;
				case 612:
					text = "Интерпретатор: внутренняя ошибка, неправильный индекс для параметров исключения в кадре УП.";
					description = "Интерпретатор: IsoErrorCodes_BadIndex. Возможная причина: неправильно сконфигурирован набор команд входного языка УП в машинных параметрах.";
					hint = ErrorHint.SendMsg;
					break;
				case 613:   //line number=%1 command: S%2 work offset: %3 block number=%4 неверный индекс шпинделя
					text = "Интерпретатор: некорректный индекс шпинделя. " + text;
					// The spindle index range [1, 4] in this text matches the four spindles
					// covered by codes 640–651.
					description = "Запрограммирован некорректный индекс шпинделя. Индекс должен быть в интервале [1, 4]";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 614:   //line number=%1 command: F%2 block number=%3 отрицательное значение подачи Negative feedrate not allowed
					text = "Интерпретатор: отрицательное значение величины подачи в файле " + text;									
					description = "Запрограммировано отрицательное значение величины подачи.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 615:   //line number=%1 command: S%2 value: %3 block number=%4 отрицательное значение оборотов "минус допустим" Negative spindle speed not allowed
					// The spindle number is shown only when Data is greater than 1, so the first
					// spindle (Data 0 or 1) appears as plain "S". Example: Data = 3 gives "S3".
					if (ewi.Data > 1)
					{
						channel = ewi.Data.ToString();
					}
					text = "Интерпретатор: отрицательное значение числа оборотов шпинделя S" + channel + " в файле " + text;
					description = "Запрограммировано отрицательное значение числа оборотов шпинделя S" + channel + ".";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
					
				case 616:   //line number=%1 command: M%2 S%3 value: %4 block number=%5 неверное значение при ориентированном останове шпинделя Wrong angle value during spindle stop actionrelated to markerwrong angle value Wrong angle value in during spindle stop at marker spindlewrong angle value Wrong angle value in during spindle stop at marker 
					// Same spindle rule as 615. Example: Data = 2 produces "M219" and "S2" in the
					// description, while spindle 1 produces "M19" and "S".
					if (ewi.Data > 1)
					{
						channel = ewi.Data.ToString();
					}
					text = "Интерпретатор: некорректное значение при ориентированном останове шпинделя S" + channel + " в файле " + text;
					// The angle range [0, 360] degrees is stated only in the message.
					description = "Запрограммировано в M" + channel + "19 некорректное значение угла позиционирования шпинделя S" + channel + ". Значение должно быть в интервале [0, 360] градусов.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

				case 617:   //line number=%1 command=%2 block number=%3 запрещенное использование функции G93 in G93 operation is forbidden
					text = "Интерпретатор: запрещенное использование функции G93 в файле " + text;									
					description = "Использование обратной по времени подачи запрещено для встроенных циклов и функции G75.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 618:   //line number=%1 command=%2 block number=%3 в функции G93 запрограммировано нулевое либо отрицательное значение обратной по времени подачи Zero or negative value for inverted time feedrate is not allowed
					text = "Интерпретатор: в функции G93 запрограммировано нулевое либо отрицательное значение обратной по времени подачи " + text;									
					description = "Значение обратной по времени подачи должно быть положительным (> 0).";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 619:   //line number=%1 command=%2 block number=%3, для команды задано нулевое значение числа оборотов шпинделя zero speed/value | M functions at speed zero
					// Same spindle rule. Data = 4 produces "M4" in the text, and the first spindle
					// gives a bare "M".
					if (ewi.Data > 1)
					{
						channel = ewi.Data.ToString();
					}
					text = "Интерпретатор: для команды M" + channel + " задано нулевое значение числа оборотов шпинделя. " + text;
					description = "Частота вращения шпинделя должна быть ненулевой.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 621:   //line number=%1 command=%2 block number=%3 Некорректные координаты центра дуги окружности Illegal/incomplete circle definition
					text = "Интерпретатор: невалидные координаты центра окружности. " + text;					
					description = "Запрограммированы неправильные координаты центра окружности, невозможно провести окружность.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 622:   //line number=%1 command=%2 block number=%3 Некорректные координаты конечной точки дуги окружности Illegal/incomplete circle definition
					text = "Интерпретатор: невалидные координаты конечной точки окружности. " + text;
					description = "Запрограммированы неправильные координаты конечной точки окружности, невозможно провести окружность.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 623:   //line number=%1 command=%2 block number=%3 Некорректное значение радиуса окружности Illegal/incomplete circle definition
					text = "Интерпретатор: невалидное значение радиуса окружности. " + text;
					description = "Запрограммировано неправильное значение радиуса окружности, невозможно провести окружность.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 624:   //line number=%1 command=%2 block number=%3 Неправильно запрограммирована дуга окружности Illegal/incomplete circle definition
					text = "Интерпретатор: неправильно запрограммирована дуга окружности. " + text;					
					description = "При вызове G02 или G03 не запрограммировано значение радиуса (R) либо центра (I, J, K) дуги, невозможно провести дугу.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 630:   //line number=%1 command=%2 block number=%3 нулевой G0 вектор Zero G0 vector
					text = "Интерпретатор: нулевой G-вектор.";					
					description = "Интерпретатор: нулевой G-вектор.";
					break;
				case 631:   //line number=%1 command=%2 block number=%3 нулевой G0 вектор в направлении перемещения тоже запрещен! Zero G0 vector
					text = "Ошибка в интерпретаторе (IsoErrorCodes_NullGVector_Interpolate). " + text;
					description = "Ошибка в интерпретаторе. Неправильно сконфигурированы G-функции интерполяции (группа выключена).";
					// Codes 631–635 mean a G-function group is switched off in the machine
					// parameters, so the hint points to the parameters and a kernel reset rather
					// than to the program.
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
				case 632:	//line number=%1 command=%2 block number=%3 Функции выбора плоскости G17, G18, G19 не задействованы
					text = "Функции выбора плоскости G17, G18, G19 не задействованы. " + text;
					AddFileposDescription(ewi, ref description);
					description = "Функции выбора плоскости G17, G18, G19 не задействованы в машинных параметрах.";
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
				case 633:   //line number=%1 command=%2 block number=%3 Функции системы координат G90, G91 не задействованы
					text = "Функции системы координат G90, G91 не задействованы. " + text;
					description = "Функции системы координат G90, G91 не задействованы в машинных параметрах (группа выключена).";
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
				case 634:   //line number=%1 command=%2 block number=%3 Функции полярной системы координат G15, G16 не задействованы
					text = "Функции полярной системы координат G15, G16 не задействованы. " + text;
					description = "Функции полярной системы координат G15, G16 не задействованы в машинных параметрах (группа выключена).";
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
				case 635:   //line number=%1 command=%2 block number=%3 Функции системы отсчёта координат центра окружности G190, G191 не задействованы
					text = "Функции системы отсчёта координат центра окружности G190, G191 не задействованы. " + text;
					description = "Функции системы отсчёта координат центра окружности G190, G191 не задействованы в машинных параметрах (группа выключена).";
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
				case 640:   //line number=%1 command=%2 value=%3 block number=%4 Max. spindle speed is not valid value
					text = "Отрицательное значение максимальной частоты вращения шпинделя. " + text;
					description = "Значение максимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 641:   //line number=%1 command=%2 value=%3 block number=%4 Min. spindle speed is not valid value
					text = "Отрицательное значение минимальной частоты вращения шпинделя. " + text;
					description = "Значение минимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 642:   //line number=%1 command=%2 value=%3 block number=%4 Spindle associated axis index is not valid value
					text = "Невалидный индекс оси для шпинделя. " + text;
					description = "В NC-блоке задан невалидный индекс оси для шпинделя.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 643:   //line number=%1 command=%2 value=%3 block number=%4 Max. spindle speed is not valid value
					// Codes 640–642 refer to the first spindle and have no number in the text.
					// Codes 643–645, 646–648 and 649–651 repeat the same three checks for S2, S3
					// and S4.
					text = "Отрицательное значение максимальной частоты вращения шпинделя S2. " + text;
					description = "Значение максимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 644:   //line number=%1 command=%2 value=%3 block number=%4 Min. spindle speed is not valid value
					text = "Отрицательное значение минимальной частоты вращения шпинделя S2. " + text;
					description = "Значение минимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 645:   //line number=%1 command=%2 value=%3 block number=%4 Spindle associated axis index is not valid value
					text = "Невалидный индекс оси для шпинделя S2. " + text;
					description = "В NC-блоке задан невалидный индекс оси для шпинделя S2.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 646:   //line number=%1 command=%2 value=%3 block number=%4 Max. spindle speed is not valid value
					text = "Отрицательное значение максимальной частоты вращения шпинделя S3. " + text;
					description = "Значение максимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 647:   //line number=%1 command=%2 value=%3 block number=%4 Min. spindle speed is not valid value
					text = "Отрицательное значение минимальной частоты вращения шпинделя S3. " + text;
					description = "Значение минимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 648:   //line number=%1 command=%2 value=%3 block number=%4 Spindle associated axis index is not valid value
					text = "Невалидный индекс оси для шпинделя S3. " + text;
					description = "В NC-блоке задан невалидный индекс оси для шпинделя S3.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 649:   //line number=%1 command=%2 value=%3 block number=%4 Max. spindle speed is not valid value
					text = "Отрицательное значение максимальной частоты вращения шпинделя S4. " + text;
					description = "Значение максимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 650:   //line number=%1 command=%2 value=%3 block number=%4 Min. spindle speed is not valid value
					text = "Отрицательное значение минимальной частоты вращения шпинделя S4. " + text;
					description = "Значение минимальной частоты вращения шпинделя должно быть неотрицательным.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 651:   //line number=%1 command=%2 value=%3 block number=%4 Spindle associated axis index is not valid value
					text = "Невалидный индекс оси для шпинделя S4. " + text;
					description = "В NC-блоке задан невалидный индекс оси для шпинделя S4.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 652:   //line number=%1 command=%2 value=%3 block number=%4 G96: spindle provides speed setpoint value command
					// For G96 the text and description are the same sentence, and the text
					// additionally carries the raw string.
					text = "Если активна G96, то S-слово интерпретируется как постоянная скорость резания. " + text;
					description = "Если активна G96, то S-слово интерпретируется как постоянная скорость резания.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 653:   //line number=%1 command=%2 block number=%3 Различные способы задания ориентации инструмента
					text = "Разные способы задания ориентации инструмента присутствуют в одном кадре. " + text;
					description = "Разные способы задания ориентации инструмента присутствуют в одном кадре.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 654:   //Ориентация недопустима для кинематической конфигурации
					text = "Текущая кинематическая схема не поддерживает трансформацию ориентации. " + text;
					description = "Текущая кинематическая схема не поддерживает задание ориентации инструмента или использование режима трансформации ориентации.";
					AddFileposDescription(ewi, ref description);
					// ChkKin is added to the usual program hints because the cause may lie in the
					// active kinematic configuration.
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.ChkKin | ErrorHint.RstNcPrg;
					break;
				case 655:   //Вызов команд T, M, G17-G19, G48-G49, G53-G59, смена кинематики или смена ориентации недопустимы при активной эквидистанте
					text = "Вызов команды G" + channel + " запрещён при включенной эквидистантной коррекции. " + text;
					description = "M-команды, команды задания режимов ориентации и кинематики, команды G17-G19, G48-G49, G53-G59, G153-G159 нельзя вызывать при активной эквидистантной коррекции.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 656:   //Изменение ориентации недопустимо при активной эквидистанте
					text = "Изменение ориентации запрещено при включенной эквидистантной коррекции. " + text;
					description = "При активной эквидистантной коррекции нельзя изменять ориентацию инструмента.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 657:   //В режиме ORIPATH программирование ориентации в обобщённых координатах недопустимо
					text = "В режиме ORIPATH запрограммирована ориентация инструмента в обобщенных координатах. " + text;
					description = "В режиме ORIPATH нельзя программировать углы или компоненты вектора ориентации (за исключением угла C2).";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 658:   //Неверный индекс параметра домашней позиции
					text = "Неверный индекс домашней позиции. " + text;
					description = "Запрограммирован неверный индекс домашней позиции.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 659:   //Неверн параметр SD, PW или PL при программировании B-сплайна
					text = "Недопустимое значение параметра B-сплайна. " + text;
					// The allowed B-spline values (SD 2 or 3, PW 0..3, PL ≥ 0) are stated only in
					// the message text.
					description = "Недопустимое значение парметра B-сплайна. Допустимые значения: SD={2, 3}, PW={0...3}, PL >= 0.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 660:   //Программирование движения по любому сплайну при вкл. эквидистантной коррекции недопустимо
					text = "Программирование сплайна при включенной эквидистантной коррекции. " + text;
					description = "Запрещено задавать движение по любому виду сплайна при активной эквидистантной коррекции.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 661:   //Вызов G143 или G144 недопустим при активной G655 (3D коррекции радиуса инструмента)
					text = "Недопустимый вызов функции G143/G144. " + text;
					description = "В режиме 3D компенсации радиуса запрещен вызов функций G143 и G144.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 662:   //Переключение между различными видами 3D коррекции радиуса не разрешено!
					text = "Переключение режима компенсации радиуса запрещено. " + text;
					description = "Новый режим компенсации радиуса можно активировать только после выхода из предыдущего.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 663:   //Вызов синхр. actf команд при активной коррекции радиуса недопустим
					text = "Вызов запрещенной команды при активной 3D коррекции радиуса. " + text;
					description = "Команды, требующие синхронизации координат, нельзя вызывать при активной коррекции радиуса.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 664:   //Программирование ориентации недопустимо без включения трансформации
					text = "Программирование ориентации разрешено только при включенной кинематической трансформации. " + text;
					description = "Ориентация инструмента может быть задана только после включения трансформации командой TRAORI.";
					AddFileposDescription(ewi, ref description);
					// Orientation needs TRAORI active first, so both the program and the
					// kinematics are worth checking.
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.ChkKin | ErrorHint.RstNcPrg;
					break;
				case 670:   //Невалидное значение параметра зеркального отображения декартовых осей
					// Unlike its neighbours, this text does not append the raw string data.
					text = "Невалидный параметр зеркального отображения относительно декартовой оси.";
					description = "В кадре задан невалидный параметр зеркального отображения относительно декартовой оси. Значение параметра должно быть равно 1 или - 1.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 671:   //Невалидное значение параметра расширения/сжатия по декартовым осям
					text = "Невалидный параметр масштабирования по декартовой оси. " + text;
					description = "В кадре задан невалидный параметр масштабирования по декартовой оси. Значение параметра должно быть неотрицательным (>= 0).";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;
				case 672:   //Недопустимое имя оси для операции преобразования программной системы координат
					text = "Недопустимое имя оси для операции преобразования программной системы координат. " + text;
					description = "В кадре содержится недопустимое имя оси для операции преобразования программной системы координат. Должны использоваться только декартовы оси X, Y или Z.";
					AddFileposDescription(ewi, ref description);
					hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

				default:
					// Unknown codes still produce a readable line with the number, for example
					// "Ошибка № 777", and ask the operator to send the message.
					text = "Ошибка № " + (ewi.Number).ToString();
					description = "Нет описания.";
					hint = ErrorHint.SendMsg;
					// Only this branch reports GenericError, which tells the caller that the code
					// was not recognised.
					return ErrorCodes.GenericError;
			}

			// Reached by every known code except 508, which returns earlier.
			return ErrorCodes.NoError;	//Ошибок не было
		}
	}
}
