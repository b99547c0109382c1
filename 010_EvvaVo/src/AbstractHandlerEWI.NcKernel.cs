/*
 * Turns one kernel event record (AbstractEWI) into three outputs for the operator: a short
 * headline (text), a longer explanation (description) and a set of suggested actions (ErrorHint
 * flags combined with |). The single virtual method first fills all three outputs with defaults. A
 * switch on ewi.Number then overwrites them case by case, often splicing in the record's Data or
 * StringData. A few cases also call sibling helpers of the partial class or query the server
 * connection. After the switch, a positive channel number is prefixed to the description only,
 * while an unrecognised number returns early with a generic message and GenericError.
 */
using System;
using System.Text;

namespace EvvaVo
{
    public partial class AbstractHandlerEWI
    {
        /// <summary>
        /// Returns NoError for every number the switch lists, including the informational and test
        /// ones, and GenericError only from the default branch, so a caller can tell an unhandled
        /// number from a handled one. All three out parameters are assigned before the switch, so
        /// every exit leaves them defined. This includes the delegated SoftPlc branch. Being
        /// virtual, the whole mapping can be replaced in a subclass.
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_1700_2099_NC(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
        {
			// These defaults decide the output of every case that leaves a value alone: such a
			// case keeps an empty description, shows the record's own StringData as text, and
			// reports NoActions. For example, EWI_CHAN_MOTION_HANDLER_CREATE_ERROR sets no hint,
			// so it reports NoActions. EWI_NC_EXTERNAL_INTERPOLATION_DISABLED appends to
			// description with +=, so it relies on this empty start.
			description = "";
            text = ewi.StringData;
            hint = ErrorHint.NoActions;
			
			// Scratch locals used by only two cases: the extra text for the buffer-overflow report
			// and the spindle number for the missing-spindle report. strAddon is passed as an out
			// argument, so the callee overwrites its initial value before it is read.
			string strAddon = "";
			int i;
			
			
            // Each case matches one exact EWInumbers value; one case uses the literal 1837 instead
            // of a named constant. Every section ends in break except default, which returns, so
            // only recognised numbers reach the channel prefix after the switch.
            switch (ewi.Number)
            {
				// The pattern used throughout is a short headline in text, a longer explanation in
				// description, and the actions offered in hint. Here the description says a
				// companion record carries the real cause, so the only action offered is a channel
				// reset.
				case EWInumbers.EWI_NC_CHANNEL_FAULT:
					text = "Состояние канала - Ошибка!";
					description = "Данное сообщение является отладочным, рядом с ним должно быть другое сообщение с детализацией причин.";
					hint = ErrorHint.ChanRst;
					break;
                    
                case EWInumbers.EWI_NC_PLC_FAULT:
                    text = "Ошибка ПЛК";
                    // Data is shown as the number of the M command that the PLC finished with an
                    // error. For example, Data 6 puts "М6" into the description; the prefix letter
                    // is the Cyrillic М used in all M-function messages of this method.
                    description = "ПЛК выполнил команду М" + ewi.Data.ToString() + " с ошибкой.";
            		hint = ErrorHint.ChanRst | ErrorHint.CorrPlc;
                    break;
                    
                case EWInumbers.EWI_CHAN_NC_CONNECT_ERROR:
                    text = "Ошибка NC - PLC.";
                    // Data is appended as a raw error code. The hint offers both a kernel restart
                    // and a PLC correction, because the failing object sits between NC and PLC.
                    description = "Не удалось инициализировать объект работы с интерфейсом NC - PLC. Код ошибки " + ewi.Data.ToString() + ".";
            		hint = ErrorHint.KernRst | ErrorHint.CorrPlc;
                    break;
                    
                // Three actions are offered together here, because the description names low
                // memory or damaged kernel files as the likely causes: sending a report, freeing
                // memory and restarting the kernel.
                case EWInumbers.EWI_NC_FS_FAULT:
                    text = "Файловая система не создана, работать нельзя";
                    description = "Критическая ошибка. Наиболее вероятны: нехватка оперативной памяти," +
                    		" повреждение файлов ядра.";
					hint = ErrorHint.SendMsg | ErrorHint.FreeMem | ErrorHint.KernRst;
                    break;
                    
                // text is rebuilt from StringData followed by the code. If StringData is null,
                // string concatenation treats it as empty, so the text then starts with a space.
                // No hint is set, so this informational record keeps NoActions.
                case EWInumbers.EWI_NC_INIT_PRE_OK:
					text = ewi.StringData + " Код ошибки " + ewi.Data.ToString();
					description = "Информационное сообщение для штатной ситуации. " +
					                             "Данное сообщение является отладочным.";
                    break;
                    
                // This case and EWI_NC_TOOLS_FAULT share the same headline. Only the description
                // (initialisation failed versus magazine not ready) and the hint (ChkTools versus
                // CorrMp) tell them apart.
                case EWInumbers.EWI_NC_TOOLS_INIT_ERROR:
                    text = "Ошибка инициализации магазина инструментов.";
                    description = "Магазин инструментов есть, но попытка его инициализировать оказалась" +
                    		" неудачной. Код ошибки " + ewi.Data.ToString();
                    hint = ErrorHint.KernRst | ErrorHint.ChkTools;
                    break;
                    
                case EWInumbers.EWI_NC_TOOLS_FAULT:
                    text = "Ошибка инициализации магазина инструментов.";
                    description = "Магазин инструментов есть, но не готов к работе. Код ошибки " + ewi.Data.ToString();
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                // text carries only the code. The description puts StringData between the prefix
                // and a "#"-marked code. For example, StringData "x" and Data 5 give "Ошибка NC -
                // PLC. x Код ошибки #5.".
                case EWInumbers.EWI_CHAN_NC_CONNECT_STATE_ERROR:
                    text = "Ошибка NC - PLC. Код ошибки " + ewi.Data.ToString() + ".";
                    description = "Ошибка NC - PLC. " + ewi.StringData + " Код ошибки #" + ewi.Data.ToString() + ".";
					hint = ErrorHint.KernRst | ErrorHint.CorrPlc;
                    break;
                    
                case EWInumbers.EWI_CHAN_PLC_CMD_HANDLER_CONNECT_ERROR:
                    text = "Ошибка ПЛК";
                    description = "Не удалось создать или использовать объект работы с PLC командами." +
                    		" Код ошибки " + ewi.Data.ToString();
					hint = ErrorHint.KernRst | ErrorHint.CorrPlc;
                    break;
                    
                // Many failures in creating or starting an internal object follow this shape: the
                // description is the same string as the text, and the hint is SendMsg|KernRst. The
                // output pair is therefore identical, and only the event number tells these cases
                // apart.
                case EWInumbers.EWI_CHAN_PLC_CMD_HANDLER_CREATION_ERROR:
                    text = "Не удалось инициализировать объект класса CPlcCommandHandler.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_PLC_CMD_HANDLER_ON_START_ERROR:
                    text = "Ошибка CPlcCommandHandler::OnStart().";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_PLC_CMD_HANDLER_IsReady_ERROR:
                    text = "Ошибка CPlcCommandHandler::IsReady().";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_PLC_HANDLER_ON_INIT_ERROR:
                    text = "Ошибка CPlcHandler::Init(). Работа невозможна.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_COMPENSATION_PLC_HANDLER_CONNECT_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CCompensationHelper. Работа невозможна.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_PLC_HANDLER_IsReady_ERROR:
                    text = "Ошибка CPlcHandler::IsReady(). Работа невозможна.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_DRIVE_CONTROLLER_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса DriveController. Работа невозможна.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_DRIVE_CONTROLLER_ON_START_ERROR:
                    text = "Ошибка DriveController::OnStart(). Работа невозможна.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                // No hint is assigned in this case, so it keeps the NoActions default, unlike the
                // neighbouring object-creation failures.
                case EWInumbers.EWI_CHAN_MOTION_HANDLER_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CKinematics. Работа невозможна.";
                    description = text;
                    break;
                    
                // Here the text names the failing class, while the description gives a plainer
                // statement of what was lost, so the two outputs differ.
                case EWInumbers.EWI_CHAN_BLOCK_MOTION_HANDLER_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CNcServerBlockMotion.";
                    description = "Не удалось создать объект блокировки движения.";
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_DIAG_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CNcDiag.";
                    description = "Не удалось создать подсистему диагностики.";
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_XDATA_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CNcXdata.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_MACH_PARAM_WATCH_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CNcMachParamWatch.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_PORT_MANAGER_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса PortManagerExt.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                // This is the widest hint among the creation failures, because the
                // panel-to-channel binding can fail over the network or through machine
                // parameters. It offers SendMsg, CorrMp, KernRst and CheckNetwork.
                case EWInumbers.EWI_CHAN_PANEL_TO_CHAN_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CNcPanelActChanNum.";
                    description = "Не удалось создать объект привязки станочной панели к каналу.";
					hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;
                    
                case EWInumbers.EWI_CHAN_EX_DIAG_HANDLER_CREATE_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CNcExDiagHandler.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_EX_DIAG_HANDLER_IsReady_ERROR:
                    text = "Ошибка CNcExDiagHandler::IsReady().";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                // Only a kernel restart is offered here, since the description calls this an
                // internal error that the operator cannot correct in data.
                case EWInumbers.EWI_NC_GET_MP_FN_ERROR:
                    text = "Не удалось получить полное имя файла машинных параметров.";
                    description = "Внутренняя ошибка";
					hint = ErrorHint.KernRst;
                    break;
                    
                // The text warns that initial values will be used. The hint adds LoadParams to
                // CorrMp and KernRst so that the operator can reload a valid parameter file.
                case EWInumbers.EWI_CHAN_MP_LOAD_ERROR:
                    text = "Не удалось загрузить машинные параметры. " +
                    		"Будут использоваться начальные значения.";
                    description = "Файл машинных параметров повреждён либо несовместим" +
                    		" с текущей версией ядра системы.";
					hint = ErrorHint.CorrMp |ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                    
                case EWInumbers.EWI_CHAN_DEVICES_CONNECT_ERROR:
                    text = "Не удалось создать или инициализировать объект класса CDeviceHandler.";
                    description = text;
					hint = ErrorHint.KernRst;
                    break;
                    
                // The description is built in two steps: first the text plus a note on the
                // emergency stop, then a "\r\n" line break and instructions. Line breaks appear
                // only in description, so a single-line display of text stays on one line.
                case EWInumbers.EWI_CHAN_MOTION_BLOCKED:
                    text = "Во время работы получен сигнал блокировки движения.";
                    description = text + " Выполняется аварийный останов канала.";
                    description = description + "\r\n" +
                    		"Выясните причину блокировки движения. После её устранения" +
                    				" продолжите работу.";
					hint = ErrorHint.ChanRst | ErrorHint.RepAction;
                    break;
                    
                // ChkTools is the only action offered, since the message points at a failed tool
                // magazine rather than at the kernel.
                case EWInumbers.EWI_CHAN_TOOL_MAG_ERROR:
                    text = "Один из магазинов инструментов неработоспособен.";
                    description = "Устранить неисправность магазина инструментов.";
					hint = ErrorHint.ChkTools;
                    break;
                    
                // This case copies text into description and offers four actions, including
                // CheckNetwork, because the failed PLC command may mean the machine itself is
                // unreachable.
                case EWInumbers.EWI_CHAN_NC_PLC_CMD_TARGET_ERROR:
                    text = "Ошибка выполнения команды ПЛК. Возможно, станок неработоспособен.";
                    description = text;
					hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;
                    
                // The text joins two sentences with a single space. The description adds a "\r\n"
                // line and the reset instructions, and ChanRst is the only action offered.
                case EWInumbers.EWI_CHAN_TARGET_PLC_FAULT:
                    text = "Ошибка выполнения команды канала." + " " +
                    		"Выполняется аварийный останов канала.";
                    description = text + "\r\nВыполните сброс канала. Устраните причину" +
                    		" аварийного останова и продолжите работу.";
					hint = ErrorHint.ChanRst;
                    break;
                    
                // The braces add only a block; nothing is declared inside, so this case behaves
                // like the unbraced ones around it.
                case EWInumbers.EWI_CHAN_NC_STOP_BY_NC_CMD:
                    {
                        text = "Выполняется аварийный останов канала по просьбе " +
                        		"подсистемы диагностики.";
                        description = text;
                        description += "\r\n" +
                        		"Выполните сброс канала. Устраните причину" +
                        				" аварийного останова и продолжите работу.";
						hint = ErrorHint.ChanRst;
                    } break;
                    
                // Refusing to enter Jog mode sets no hint, so the operator is offered NoActions.
                case EWInumbers.EWI_CHAN_NC_STOP_FOR_JOG:
                    text = "Вход в Jog режим невозможен. Сейчас этого делать нельзя.";
                    description = "Вход в Jog режим невозможен.";
                    break;
                    
                
                // Two numbers report a failed program selection. This one, for a wrong channel
                // state, adds instructions and offers ChanRst|RstNcPrg.
                // EWI_CHAN_SELECT_NC_FILE_2_ERROR, for a wrong mode, sets no hint and keeps
                // NoActions.
                case EWInumbers.EWI_CHAN_SELECT_NC_FILE_ERROR:
					text = "Ошибка при выборе управляющей программы.";
					description = "Неподходящее состояние канала.";
					description += "\r\n" +
						"Установите режим \"Автоматический\" и выберите управляющую программу.";
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;
                    
                case EWInumbers.EWI_CHAN_SELECT_NC_FILE_2_ERROR:
					text = "Ошибка при выборе управляющей программы.";
					description = "Неподходящий режим канала.";
                    break;
                    
                // Both interpreter thread and file failures copy text into description and offer
                // SendMsg|KernRst.
                case EWInumbers.EWI_CHAN_INTERPRETATOR_FAULT:
                    text = "Не удалось создать поток интерпретатора.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_FILE_ERROR:
                    text = "Не удалось найти необходимый файл.";
                    description = text;
					hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                // The three manual-input cases offer CorrPrg|RstNcPrg, pointing at the input line
                // itself. Only the text distinguishes which step failed: track creation,
                // interpolator start or interpolator stop.
                case EWInumbers.EWI_CHAN_INTERPRETATOR_HAND_TRACK_CREATE_ERROR:
                    text = "Ошибка при подготовке к выполнению строки ручного ввода.";
                    description = text;
					hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_HAND_ERROR:
                    text = "Ошибка пуска интерполятора при подготовке к" +
					" выполнению строки ручного ввода.";
                    description = text;
					hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_HAND_STOP_ERROR:
                    text = "Ошибка останова интерполятора при подготовке к выполнению строки ручного ввода.";
                    description = text;
					hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                    
                    
                // The automatic-mode start and stop failures offer ChanRst|RstNcPrg instead of
                // CorrPrg, since no operator-typed line is involved.
                case EWInumbers.EWI_CHAN_INTERPRETATOR_ERROR:
                    text = "Ошибка пуска интерполятора в автоматическом режиме.";
                    description = text;
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;
                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_STOP_ERROR:
                    text = "Ошибка останова интерполятора в автоматическом режиме.";
                    description = text;
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;
                    
                    
                    
                // This case shares its generic interpreter headline with the five cases after it
                // but sets no hint. The unsupported G, unsupported M, MM validity, macro string
                // and device position cases produce identical outputs with ChanRst|RstNcPrg. Only
                // the event number distinguishes them.
                case EWInumbers.EWI_CHAN_INTERPRETATOR_START_ERROR:
                    text = "Ошибка при работе интерпретатора.";
                    description = text;
                    break;

                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_UNSUPPORTED_G_FN_ERROR:
                    text = "Ошибка при работе интерпретатора.";
                    description = text;
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;
                    
                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_UNSUPPORTED_M_FN_ERROR:
                    text = "Ошибка при работе интерпретатора.";
                    description = text;
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;
                    
                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_MM_VALIDITY_ERROR:
                    text = "Ошибка при работе интерпретатора.";
                    description = text;
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;

                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_MACRO_STRING_ERROR:
                    text = "Ошибка при работе интерпретатора.";
                    description = text;
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;
                    
                case EWInumbers.EWI_CHAN_INTERPRETATOR_DEVICE_POSITION_ERROR:
                    text = "Ошибка при работе интерпретатора.";
                    description = text;
					hint = ErrorHint.ChanRst | ErrorHint.RstNcPrg;
                    break;
                    
                    
                    
                // This case is an informational success message; it sets no hint and keeps
                // NoActions.
                case EWInumbers.EWI_CHAN_NC_STATION_FS_LOAD_OK:
                    text = "Файловая система станка в норме.";
                    description = "Сообщение о инициализации файловой системы станка " +
                    		"с физического носителя.";
                    break;

                    
                // In this case and the file-version case below, the description is the text
                // followed by a note that only built-in files will exist. The hint
                // KernRst|LoadNcPrgs lets the operator restart and reload programs.
                case EWInumbers.EWI_CHAN_NC_STATION_FS_LOAD_ERROR:
                    text = "Не удалось прочитать файл файловой системы станка" +
                    		" или он отсутствует.";
                    description = text + " " +
                    		"В файловой системе станка будут " +
                    				"присутствовать только встроенные файлы.";
                    hint = ErrorHint.KernRst | ErrorHint.LoadNcPrgs;
                    break;

                    
                case EWInumbers.EWI_CHAN_NC_STATION_FS_FILE_ERROR:
                    text = "Файл файловой системы станка не соответствует " +
                    		"текущей версии файловой системы.";
                    description = text + " " + 
                    		"В файловой системе станка будут " +
                    				"присутствовать только встроенные файлы.";
                    hint = ErrorHint.KernRst | ErrorHint.LoadNcPrgs;
                    break;

                    
                // This case and EWI_CHAN_NC_STATION_FS_ERROR copy text into description and offer
                // CorrMp|KernRst, in contrast to the LoadNcPrgs hint of the load errors above.
                case EWInumbers.EWI_CHAN_PC_LIMITED_VERSION:
                    text = "Текущая версия ядра системы использует только" +
                    		" встроенные файлы управляющих программ, без сохранения" +
                    		" или считывания их с физического носителя.";
                    description = text;
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;

                    
                case EWInumbers.EWI_CHAN_NC_STATION_FS_ERROR:
                    text = "Файл файловой системы станка соответствует " +
						"текущей версии файловой системы, но при его обработке произошла " +
						"ошибка. В файловой системе станка будут " +
						"присутствовать только встроенные файлы.";
                    description = text;
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                    
                // Data is the drive number whose state could not be changed. For example, Data 2
                // ends the text with "привода 2.". In the _2 variant below, Data is reported as an
                // error code instead.
                case EWInumbers.EWI_CHAN_ERROR_MOTION_LOCKED:
                    text = "Ошибка при изменении или загрузке машинных параметров." +
                    		" Движение заблокировано. Не удалось " +
                    		"изменить состояние привода " +
                    			ewi.Data.ToString() + ".";
                    description = text;
					hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                    
                case EWInumbers.EWI_CHAN_ERROR_MOTION_LOCKED_2:
                    text = "Ошибка при изменении или загрузке машинных параметров." +
                    		" Движение заблокировано. " +
                    		"Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
					hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                    
                // This warning about the host OS family sets no hint, so it reports NoActions.
                case EWInumbers.EWI_CHAN_OS_FAMILY_WARNING:
                    text = "OS ядра - семейства Windows, но не XP. Возможны проблемы" +
                    		" при взаимодействии со сторонними устройствами.";
                    description = text;
                    break;
                    
                    
                case EWInumbers.EWI_CHAN_NC_MP_ZERO_ERROR:
                    text = "Не инициализированы машинные параметры канала (нулевой указатель).";
                    description = text;
					hint = ErrorHint.KernRst;
                    break;
                    
                    
                // The text names the one channel setting that permits step mode. CorrMp|KernRst is
                // offered because the fix is a machine-parameter change followed by a restart.
                case EWInumbers.EWI_CHAN_NC_STEP_MODE_SETUP_ERROR:
                    text = "Пошаговый режим работы канала возможен только" +
                    		" при установке параметра канала 'Управление подачей' в значение " +
                    		"'Остановка в конце кадров и постоянная подача внутри кадров'." +
                    		" Сейчас установлено другое значение этого параметра.";
                    description = text;
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                // A rejected mode change keeps NoActions. The _2 variant, which leaves the channel
                // inactive, adds "\r\n" instructions and offers ChanRst.
                case EWInumbers.EWI_CHAN_NC_WORK_MODE_ERROR:
                    text = "Смена режима работы канала отклонена стейт-машиной канала.";
                    description = text;
                    break;
                    
                case EWInumbers.EWI_CHAN_NC_WORK_MODE_ERROR_2:
                    text = "Ошибка при попытке смены режима работы канала."
                    		+ " " + "Канал выведен в неактивное состояние.";
                    description = text;
                    description += "\r\n" +
                    		"Выполните сброс канала и установите требуемый режим " +
                    				"кнопками станочной панели.";
					hint = ErrorHint.ChanRst;
                    break;
                    
                // A step refused in single-step mode sets no hint and keeps NoActions.
                case EWInumbers.EWI_CHAN_SINGLE_STEP:
                    text = "Ошибка выполнения шага в пошаговом режиме." +
                    	" " + "Вероятно, ещё не был выполнен предыдущий шаг.";
                    description = text;
                    break;
                    
                // Both resource-device cases copy text into description and offer CorrMp|KernRst.
                // The set-data variant below also embeds Data as an error code and adds
                // CheckNetwork, because it blames hardware.
                case EWInumbers.EWI_RESOURCE_DEVICE_GET_DATA_ERROR:
                    text = "Ошибка конфигурирования осей и (или) каналов, исходя из " +
                    		"текущих машинных параметров. Нормальная работа невозможна. Скорее всего, " +
                    		"машинные параметры неправильно заполнены.";
                    description = text;
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_RESOURCE_DEVICE_SET_DATA_ERROR:
                    text = "Ошибка применения конфигурационных параметров осей и" +
                    		" (или) каналов и (или) приводов. Нормальная работа невозможна. " +
                    		"Скорее всего, не всё в порядке с аппаратурой. Код ошибки " +
                    			ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;
                    
                // Every password-file case offers CheckPassw together with KernRst.
                case EWInumbers.EWI_CHAN_KEYWORDS_FS_IS_UNLOADED:
                    text = "Пароли не загружены в файл.";
                    description = text;
                    hint = ErrorHint.KernRst | ErrorHint.CheckPassw;
                    break;
                    
                // The chained form description = text = "…" assigns right to left, so both outputs
                // hold the same string. Cases from here on use it when the headline and the
                // explanation match.
                case EWInumbers.EWI_CHAN_NOT_TOUCHPROBE_ON:
                    description = text = "Не удалось включить режим работы с датчиком касания." +
                    	" Возможно, это запрещено машинными параметрами.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_NOT_TOUCHPROBE_OFF:
                    description = text = "Не удалось выключить режим работы с датчиком касания.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                // Data is the touch-handling error code, embedded once into the shared string. For
                // example, Data 4 gives "...Код ошибки 4.".
                case EWInumbers.EWI_CHAN_ERROR_IN_TOUCHPROBE:
                    description = text = "Ошибка при обработке касания. Код ошибки " +
                    	ewi.Data.ToString() + ".";
                    hint = ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_PLC_CORE_INIT_ERROR:
                    description = text = "Не удалось создать объект SoftPLC либо инициализировать его.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_CHAN_COMMON_PLC_INIT_ERROR:
                    description = text = "Не удалось распределить CommonPlc память.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                    
                // This case offers three actions at once: a channel reset, a kernel restart and a
                // program reset.
                case EWInumbers.EWI_CHAN_NC_IPD_VERIFICATION_FAULT:
                    description = text = "Ошибка при верификации IPD-кода на выходе интерпретатора.";
                    hint = ErrorHint.ChanRst | ErrorHint.KernRst | ErrorHint.RstNcPrg;
                    break;
                    
                // After the chained assignment, += builds a new string for description only.
                // Strings are immutable, so text stays the first sentence, while description gains
                // a "\r\n" line with the Jog instructions.
                case EWInumbers.EWI_CHAN_HIT_LIMIT_SWITCH:
                    description = text = "Наезд на концевой выключатель в реальном времени.";
                    description += "\r\n" + "Включите режим \"Ручной (Jog)\"" +
                    	" и отведите оси в зону допустимых значений.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                    
                // Both SoftPlc configuration cases offer CheckNetwork alongside KernRst and
                // CorrPlc.
                case EWInumbers.EWI_CHAN_LOAD_PLC_FN_ERROR:
                    description = text = "Конфигурация SoftPlc не загружена.";
                    hint = ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;
                    
                case EWInumbers.EWI_CHAN_PLC_GET_FN_ERROR:
                    description = text = "Не удалось получить полное имя файла конфигурации SoftPlc.";
                    hint = ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;
                    
                
                
                // A damaged password file falls back to defaults; like the other password cases,
                // it offers KernRst|CheckPassw.
                case EWInumbers.EWI_CHAN_KEYWORDS_FS_LOAD_ERROR:
                    description = text = "Файл паролей повреждён. Будут загружены пароли по умолчанию.";
                    hint = ErrorHint.KernRst | ErrorHint.CheckPassw;
                    break;
                    
                case EWInumbers.EWI_CHAN_KEYWORDS_FS_GET_FN_ERROR:
                    description = text = "Не удалось получить полное имя файла паролей.";
                    hint = ErrorHint.KernRst | ErrorHint.CheckPassw;
                    break;
                    
                case EWInumbers.EWI_CHAN_KEYWORDS_FS_LOAD_FAULT:
                    description = text = "Не удалось загрузить файл паролей.";
                    hint = ErrorHint.KernRst | ErrorHint.CheckPassw;
                    break;
                    
                case EWInumbers.EWI_CHAN_GET_O_FN_ERROR:
                    description = text = "Не удалось получить полные имена файлов файловой системы в ОС.";
                    hint = ErrorHint.KernRst;
                    break;
                    
                // Here text and description are assigned different sentences. The headline speaks
                // of the file name lookup, while the description says the tables were not loaded
                // from a missing or damaged file.
                case EWInumbers.EWI_ZERO_OFFSET_DISABLED:
                    description = "Таблицы смещения нуля не загружены из файла." + " " +
                    		"Файл таблиц смещения нуля отсутствует либо повреждён.";
                    text = "Не удалось получить полное имя файла таблиц смещения нуля.";
                    hint = ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                    
                // The headline blames the file, and the description states the load failed.
                // KernRst|LoadParams lets the operator reload a good table file.
                case EWInumbers.EWI_ZERO_OFFSET_DATA_ERROR:
                    text = "Файл таблиц смещений нулевой точки повреждён" +
                    		" либо несовместим с текущей версией.";
                    description = "Не удалось загрузить файл таблиц" +
                    	" смещений нулевой точки.";
                    hint = ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                    
                // A failed save offers SyncKernFw instead of LoadParams, unlike the load-side
                // zero-offset cases around it.
                case EWInumbers.EWI_ZERO_OFFSET_DATA_SAVE_ERROR:
                    description = text = "Таблица смещения нулей не сохранена в файл.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;
                    
                case EWInumbers.EWI_ZERO_OFFSET_DATA_FAULT:
                    description = text = "Ошибка при работе с таблицей смещений" +
                    		" нулевой точки.";
                    hint = ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                    
                case EWInumbers.EWI_COMPENSATION_TABLE_SAVE_ERROR:
                    description = text = "Файл таблиц компенсаций не найден" +
                    		" или повреждён.";
                    hint = ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                    
                // Both kinematics cases append a note on a missing or damaged file to the text,
                // and offer ChkKin|KernRst|LoadParams.
                case EWInumbers.EWI_KINE_DATA_FN_GET_ERROR:
                    text = "Не удалось получить полное имя файла параметров" +
                    		" кинематики.";
                    description = text + " " + "Файл кинематических параметров не найден или повреждён.";
                    hint = ErrorHint.ChkKin | ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                    
                case EWInumbers.EWI_KINE_DATA_LOAD_ERROR:
                    text = "Не удалось загрузить файл параметров кинематики.";
                    description = text + " " + "Файл кинематических параметров не найден" +
                    		" или повреждён.";
                    hint = ErrorHint.ChkKin | ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                    
                // A SoftPlc that did not start offers CheckNetwork. The started and stopped cases
                // below are informational and keep NoActions.
                case EWInumbers.EWI_SOFT_PLC_NOT_STARTED:
                    text = "SoftPlc не запущен.";
                    description = text;
                    hint = ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;
                    
                case EWInumbers.EWI_SOFT_PLC_STARTED:
                    text = "SoftPlc успешно запущен.";
                    description = "Информационное сообщение.";
                    break;
                    
                case EWInumbers.EWI_SOFT_PLC_STOPPED:
                    text = "SoftPlc остановлен.";
                    description = "Информационное сообщение.";
                    break;
                    
                case EWInumbers.EWI_SOFT_PLC_GET_FN_ERROR:
                    text = "Не удалось получить полное имя файла модели SoftPlc.";
                    description = text;
                    hint = ErrorHint.KernRst;
                    break;
                    
                case EWInumbers.EWI_SOFT_PLC_MODEL_RELOAD_ERROR:
                    text = "Не удалось загрузить файл модели SoftPlc.";
                    description = text;
                    hint = ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;
                    
                // An incompatible SoftPlc model version offers only SendMsg.
                case EWInumbers.EWI_SOFT_PLC_MODEL_LOAD_BAD_VERSION:
                    text = "Несовместимая версия файла модели SoftPlc.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;
                    
                case EWInumbers.EWI_SOFT_PLC_DEVICES_LOAD_ERROR:
                    text = "Не удалось загрузить конфигурацию входов-выходов SoftPlc.";
                    description = text;
                    hint = ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;
                    
                    
                case EWInumbers.EWI_SPLC_IO_CORE_INIT_ERROR:
                    text = "Ошибка распределения памяти для конфигурации входов-выходов SoftPlc.";
                    description = text;
                    hint = ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;
                    
                // This case delegates: the helper assigns all three outputs directly through the
                // out arguments, and its return value is discarded. This path therefore still gets
                // the channel prefix and returns NoError. The case label matches only this one
                // exact number.
                case EWInumbers.EWI_SOFT_PLC_DEVICE_LIST_ERROR_RANGE_BEGIN: //1800
                    GetEwiDescription_ForSoftPlcDeviceList(ewi, out text, out description, out hint);
                    break;
                    
                // In the persistent-variable cases, LoadParams is added where the file is unusable
                // or missing and zero values are used instead. Driver transfer, export and memory
                // failures offer KernRst alone.
                case EWInumbers.EWI_RETAIN_GET_FN_ERROR:
						description = text = "Не удалось получить полное имя файла перманентных переменных.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_RETAIN_IMPORT_FS_ERROR:
						description = text = "Не удалось загрузить перманентные переменные." +
						                             " Будут использоваться нулевые значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_RETAIN_IMPORT_2DRV_ERROR:
						description = text = "Не удалось передать перманентные переменные в драйвер.";
						hint = ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_RETAIN_EXPORT_JUST_DATA_ERROR:
						description = text = "Не удалось получить перманентные переменные из драйвера." +
						                             " Файл не будет сохранён.";
						hint = ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_RETAIN_EXPORT_FS_ERROR:
						description = text = "Не удалось сохранить перманентные переменные в файле.";
						hint = ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_RETAIN_IMPORT_FS_ALL_ERROR:
						description = text = "Файл перманентных переменных непригоден для загрузки." +
						                             " Будут использоваться нулевые значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_RETAIN_GENERAL_ERROR:
						description = text = "Ошибка доступа к перманентным переменным.";
						hint = ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_RETAIN_VARIABLES_ERROR:
						description = text = "Ошибка распределения памяти при работе с перманентными" +
						                             " переменными.";
						hint = ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_RETAIN_INIT_MISSING:
						description = text = "Файл перманентных переменных отсутствует." +
						                             " Будут использоваться нулевые значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                // Sensor-data cases offer KernRst|LoadParams, except the allocation failure below,
                // which offers KernRst alone.
                case EWInumbers.EWI_SENSOR_GENERAL_DATA_ERROR:
						description = text = "Ошибка доступа к датчикам.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;

                case EWInumbers.EWI_SENSOR_GET_FN_ERROR:
						description = text = "Не удалось получить полное имя файла данных датчиков.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_SENSOR_LOAD_FN_ERROR:
						description = text = "Не удалось загрузить данные датчиков." +
						                             " Будут использоваться начальные значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_SENSOR_WRONG_VERSION:
						description = text = "Неподходящий номер версии файла с данными датчиков." +
						                             " Будут использоваться начальные значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_SENSOR_WRONG_COUNT:
						description = text = "Неподходящее количество датчиков в файле с данными" +
						                             " датчиков. Будут использоваться начальные значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_SENSOR_WRONG_SIZE:
						description = text = "Неподходящий размер структуры в файле с данными датчиков." +
						                             " Будут использоваться начальные значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_SENSOR_WRONG_TOTAL_SIZE:
						description = text = "Не удалось загрузить данные датчиков из файла." +
						                             " Будут использоваться начальные значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
					// A positive Data names the sensor; for example, Data 3 gives "Ошибка доступа
					// к данным датчика 3.". Zero or a negative value selects the plural wording,
					// followed directly by the raw value, so Data 0 gives "...датчиков.0". Both
					// branches offer the same hint.
					case EWInumbers.EWI_SENSOR_ACCESS_ERROR:
						if(ewi.Data > 0)
						{
							description = text = "Ошибка доступа к данным датчика " +
								ewi.Data.ToString() + ".";
						}
						else
						{
							description = text = "Ошибка доступа к данным датчиков." +
								ewi.Data.ToString();
						}
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                case EWInumbers.EWI_SENSOR_ALLOCATE_ERROR:
						description = text = "Ошибка распределения памяти при работе с данными датчиков.";
						hint = ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_SENSOR_INIT_MISSING:
						description = text = "Файл данных датчиков отсутствует." +
						                             " Будут использоваться начальные значения.";
						hint = ErrorHint.KernRst | ErrorHint.LoadParams;
					break;
					
                // The cycle-storage failures offer SendMsg only. The two success cases are
                // informational and keep NoActions.
                case EWInumbers.EWI_CYCLES_STORAGE_GET_FN_ERROR:
						description = text = "Не удалось получить полные имена файлов хранения циклов.";
						hint = ErrorHint.SendMsg;
					break;
					
                case EWInumbers.EWI_CYCLES_STORAGE_LOAD_FAULT:
						description = text = "Не удалось открыть или корректно загрузить файл хранения циклов.";
						hint = ErrorHint.SendMsg;
					break;
					
                case EWInumbers.EWI_CYCLES_STORAGE_LOAD_OK:
						description = "Информационное сообщение о нормальной работе";
						text = "Постоянные циклы загружены успешно.";
					break;
					
                // Here hint is assigned between the two strings. The order of assignment does not
                // matter, since nothing reads these outputs before the switch ends.
                case EWInumbers.EWI_CYCLES_STORAGE_REMOVE_DIR_ERROR:
						text = "Не удалось удалить папку циклов из файловой системы.";
						hint = ErrorHint.SendMsg;
						description = text;
					break;
					
					case EWInumbers.EWI_CYCLES_STORAGE_SAVE_FAULT:
						description = text = "Не удалось создать или корректно сохранить файл хранения циклов.";
						hint = ErrorHint.SendMsg;
					break;
					
                case EWInumbers.EWI_CYCLES_STORAGE_SAVE_OK:
						description = "Информационное сообщение о нормальной работе";
						text = "Постоянные циклы сохранены успешно.";
					break;
					
                // Data is the client identifier that will be forcibly disconnected. No hint is
                // set, so NoActions remains.
                case EWInumbers.NET_LATE_CLIENT_WARNING:
						description = text = "Клиент " + ewi.Data.ToString() +
							" слишком долго не отключается и будет отключен принудительно.";
					break;
					
                case EWInumbers.EWI_EXT_IDENT_ERROR_NULL_POINTER:
                    description = text = "Нулевой указатель. Внутренняя ошибка, требуется перезапуск ядра.";
                    hint = ErrorHint.KernRst;
                    break;
                    
                // In the spindle-to-axis cases, Data means a different thing per case: a parameter
                // count, a spindle number, an axis number or an error code. Cases about a wrong
                // command offer CorrPrg|RstNcPrg, and cases about a missing spindle or axis add
                // CorrMp|KernRst.
                case EWInumbers.EWI_SPINDLE_TO_AXIS_COMMAND_PARAM_COUNT_ERROR:
						description = text = "Неверное задание команды переключения шпиндель->ось; количество параметров " +
							ewi.Data.ToString() + ".";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
						break;
					
                case EWInumbers.EWI_SPINDLE_TO_AXIS_BAD_INTERP_AXIS_NUM:
						description = text = "Неверное задание команды переключения шпиндель->ось. Шпиндель с номером " +
							ewi.Data.ToString() + " не существует.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
						break;
					
                case EWInumbers.EWI_SPINDLE_TO_AXIS_BAD_AXIS_NUM:
						description = text = "Неверное задание команды переключения шпиндель->ось. Ось с номером " +
							ewi.Data.ToString() + " не существует.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
						break;
					
                case EWInumbers.EWI_SPINDLE_TO_AXIS_AXIS_NOT_SPINDLE:
						description = text = "Неверное использование команды переключения шпиндель->ось. " +
						                                   "Ось с номером " + ewi.Data.ToString() +
							" не является на текущий момент шпинделем.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
						break;
					
                // This case drops CorrPrg and offers CorrMp|KernRst|RstNcPrg, since the fix is
                // declaring the axis as rotary in the machine parameters, not editing the program.
                case EWInumbers.EWI_SPINDLE_TO_AXIS_AXIS_NONINTERP:
						description = text = "Неверное использование команды переключения шпиндель->ось. Ось с номером " +
							ewi.Data.ToString() + " (шпиндель) не может быть включена как интерполируемая," +
							                                     " поскольку не заявлена как вращающаяся.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
						break;
					
                case EWInumbers.EWI_SPINDLE_TO_AXIS_AXIS_MOVING:
						description = text = "Шпиндель с номером оси " + ewi.Data.ToString() +
							" не остановлен! Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
						break;
					
                // In both coordinate failures, Data is an error code placed mid-sentence. The hint
                // offers KernRst|RstNcPrg without any correction action.
                case EWInumbers.EWI_SPINDLE_TO_AXIS_AXIS_POSITION_ERROR:
						description = text = "Ошибка получения текущих координат. Код ошибки " +
							ewi.Data.ToString() + ". Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.KernRst | ErrorHint.RstNcPrg;
						break;
					
                case EWInumbers.EWI_SPINDLE_TO_AXIS_INTERP_POSITION_ERROR:
						description = text = "Ошибка установки интерпретатору текущих координат осей. Код ошибки " +
							ewi.Data.ToString() + ". Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.KernRst | ErrorHint.RstNcPrg;
						break;
					
                case EWInumbers.EWI_SPINDLE_TO_AXIS_AXIS_NOT_DEACTIVATED:
						description = text = "Шпиндель с номером оси " + ewi.Data.ToString() +
							" не деактивирован! Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
						break;
						
                // This case is matched by its numeric value rather than an EWInumbers name. Its
                // outputs are identical to the EWI_EXT_IDENT_ERROR_NULL_POINTER case above.
                case 1837:
                    description = text = "Нулевой указатель. Внутренняя ошибка, требуется перезапуск ядра.";
                    hint = ErrorHint.KernRst;
                    break;
						
                // Unlike its spindle-to-axis counterpart, this case builds the description as the
                // text plus an extra sentence, so the two outputs differ.
                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_PARAM_COUNT_ERROR:
                    text = "Неверное задание команды переключения ось->шпиндель; количество параметров " +
						ewi.Data.ToString() + ".";
                    description = text + " Неверное количество параметров в команде.";
					hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_BAD_SPINDEL_NUM:
						description = text = "Неверное задание команды переключения ось->шпиндель. Шпиндель с номером " +
							ewi.Data.ToString() + " не существует.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_BAD_AXIS_NUM:
						description = text = "Неверное задание команды переключения ось->шпиндель. Ось с номером " +
							ewi.Data.ToString() + " не существует.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_AXIS_NOT_SPINDLE:
						description = text = "Неверное использование команды переключения ось->шпиндель. " +
						                                    "Ось с номером " + ewi.Data.ToString() +
							" не является на текущий момент шпинделем.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_NOT_SPINDLE:
						description = text = "Неверное использование команды переключения ось->шпиндель. Ось с номером " +
							ewi.Data.ToString() + "не может быть включена как шпиндель, поскольку не заявлена" +
							                                     " как вращающаяся.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_AXIS_MOVING:
						description = text = "Ось с номером " + ewi.Data.ToString() +
							" не остановлена! Переключение ось->шпиндель невозможно.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

                // From here to the set-zero case, the chained assignment is followed by += on
                // description. The text therefore stops after the first sentence, and only the
                // description carries the closing remark.
                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_AXIS_NOT_DEACTIVATED:
						description = text = "Привод с номером " + ewi.Data.ToString() +
							" не активирован! Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_AXIS_DEACTIVATION_ERROR:
						description = text = "Ошибка при деактивации привода с номером " +
							ewi.Data.ToString() + "!";
						description += " Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_AXIS_ACTIVATION_ERROR:
						description = text = "Ошибка при активации привода с номером " +
							ewi.Data.ToString() + "!";
						description += " Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_AXIS_CHANGE_CMD_MODE_ERROR:
						description = text = "Ошибка при смене режима управления приводом " +
							ewi.Data.ToString() + "!";
						description += " Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
					break;

                // The set-zero failure offers KernRst alone, unlike the CorrPrg|RstNcPrg of the
                // activation cases before it.
                case EWInumbers.EWI_AXIS_TO_SPINDLE_COMMAND_AXIS_SET_ZERO_ERROR:
						description = text = "Ошибка вывода привода " +
							ewi.Data.ToString() + " в 0!";
						description += " Переключение шпиндель->ось невозможно.";
						hint = ErrorHint.KernRst;
					break;

                // The displayed axis number is Data + 1, so a zero-based Data 0 reads as axis 1
                // and Data 2 as axis 3. StringData is added in parentheses only when it is
                // non-null, and an empty string still produces "() ". The text never includes
                // StringData.
                case EWInumbers.EWI_AXIS_DIAMETRAL_WARNING:
						text = "Флаг возможности программирования в диаметре оси номер " +
							(ewi.Data + 1).ToString() + " противоречит свойствам оси. Движение заблокировано.";
						description = "Флаг возможности программирования в диаметре оси номер " + (ewi.Data + 1).ToString() + " ";
						if(ewi.StringData != null)
						{
							description += "(" + ewi.StringData + ") ";
						}
						description += "противоречит свойствам оси.";
						description += " Причина - ось либо неинтерполируемая, либо нелинейная. Движение заблокировано.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
                // description starts as the empty default, so += makes it equal to the text. Data
                // follows the final period directly: Data 7 ends the text with "...выполнения.7.".
                case EWInumbers.EWI_NC_EXTERNAL_INTERPOLATION_DISABLED:
						text = "В машинных параметрах канала не разрешено использование внешнего " +
						                      "интерполятора. Ошибка обнаружена в режиме выполнения." +
							ewi.Data.ToString() + ".";
						description += text;
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
					
                // A null StringData gives the plain headline; any other value, even an empty one,
                // is wrapped in parentheses. The description is fixed, and hint stays NoActions.
                case EWInumbers.EWI_DRIVER_INFORMATION:
					if(ewi.StringData == null)
					{
						text = "Информационное сообщение драйвера.";
					}
					else
					{
						text = "Информационное сообщение драйвера (" +
							ewi.StringData + ").";
					}
					description = "Информационное сообщение о нормальной работе.";
					break;
					
                case EWInumbers.EWI_ALLOC_CH_TT_ERROR:
						text = "Не удалось создать или инициализировать объект класса CNcToolTableWatch.";
						description = text;
						hint = ErrorHint.KernRst;
					break;
					
                // The text ends the code with a period. The description appends the code and then
                // a sentence saying the system is stopped, and offers KernRst|CorrPlc.
                case EWInumbers.EWI_CHAN_DEVICE_ERROR:
						text = "Ошибка работы с устройствами, код ошибки " +
							ewi.Data.ToString() + ".";
						description = "Ошибка при подготовке устройств, код ошибки " +
							ewi.Data.ToString();
						description += " Система остановлена, перемещения запрещены.";
						hint = ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;
					
					
                // The description is assembled in three appends from the drive number Data. It
                // states that readiness is missing in cyclic exchange and that motion is
                // forbidden.
                case EWInumbers.EWI_MOTOR_NOT_READY:
						text = "Привод № " +
							ewi.Data.ToString() + " не готов к работе.";
						description = "Привод № " +
							ewi.Data.ToString();
						description += " не имеет готовности в состоянии циклического обмена.";
						description += " Система остановлена, перемещения запрещены.";
						hint = ErrorHint.KernRst;
					break;
					
                // StringData supplies the home-position number and Data the drive number. For
                // example, StringData "2" and Data 4 give "Некорректная домашняя позиция № 2
                // привода № 4.". A null StringData renders as empty.
                case EWInumbers.EWI_BAD_HOME_POSITION:
						text = "Некорректная домашняя позиция № " +
							ewi.StringData;
						text += " привода № " +
							ewi.Data.ToString() + ".";
						description = "Домашняя позиция № " +
							ewi.StringData;
						description += " привода № " +
							ewi.Data.ToString();
						description += " выходит за пределы допустимых перемещений.";
						description += " Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
                // Each thread-creation failure writes the same wording into text and description
                // as two separate literals, and offers KernRst alone.
                case EWInumbers.EWI_INIT_NEW_ERROR:
						text = "Не удалось создать основной поток ядра." +
						                      " Нормальная работа невозможна, требуется перезагрузка ОС.";
						description = "Не удалось создать основной поток ядра." +
						                             " Нормальная работа невозможна, требуется перезагрузка ОС.";
						hint = ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_INIT_PLC_NEW_ERROR:
						text = "Не удалось создать поток SoftPlc." +
						                      " Нормальная работа невозможна, требуется перезагрузка ОС.";
						description = "Не удалось создать поток SoftPlc." +
						                             " Нормальная работа невозможна, требуется перезагрузка ОС.";
						hint = ErrorHint.KernRst;
					break;
					
					
					
                case EWInumbers.EWI_DEV_IO_INIT_THREAD_NEW_ERROR:
						text = "Не удалось создать поток инициализации устройств." +
						                      " Нормальная работа невозможна, требуется перезагрузка ОС.";
						description = "Не удалось создать поток инициализации устройств." +
						                             " Нормальная работа невозможна, требуется перезагрузка ОС.";
						hint = ErrorHint.KernRst;
					break;
					
					
					
                // Data is reported as the initialisation stage. It is appended at the end of both
                // strings without a trailing period.
                case EWInumbers.EWI_DEV_IO_INIT_THREAD_INIT_ERROR:
						text = "Ошибка в потоке инициализации устройств." +
						                      " Нормальная работа невозможна, требуется перезагрузка" +
						                      " ОС. Этап инициализации " +
							ewi.Data.ToString();
						description = "Ошибка в потоке инициализации устройств. " +
						                             "Нормальная работа невозможна, требуется " +
						                             "перезагрузка ОС. Этап инициализации " +
							         ewi.Data.ToString();
						hint = ErrorHint.KernRst;
					break;
					
					
					
                // Data is the total count of misconfigured programmable M-functions found in the
                // machine parameters.
                case EWInumbers.EWI_SPEC_FUNC_INCORRECT_CONFIG:
						text = "Некорректная конфигурация М-функций.";
						description = "В машинных параметрах некорректно сконфигурированы" +
						                             " одна или более программируемые М-функции." +
						                             " Общее число ошибок " + ewi.Data.ToString() + ".";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                // This case and EWI_CHAN_NOT_ALLOW_PLC_M_CMD below produce identical outputs for
                // the same Data. For example, Data 8 gives the headline "Некорректная конфигурация
                // М8.".
                case EWInumbers.EWI_SELFCYCLED_SPEC:
						text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала отсутствует либо не " +
									"разрешена М" + ewi.Data.ToString() + ".";
						description += " " + "Конфигурируемое действие автоматически сброшено.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_CHAN_NOT_ALLOW_PLC_M_CMD:
						text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала отсутствует либо не " +
								"разрешена М" + ewi.Data.ToString() + ".";
						description += " " + "Конфигурируемое действие автоматически сброшено.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
					
					
                // The two self-call cases differ only in the description's reason: the function
                // called itself, or it was looped. Both report that the function type was switched
                // to PLC.
                case EWInumbers.EWI_SPEC_SELF_SELF_CALL:
						text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала программируемая М" +
							ewi.Data.ToString();
						description += " вызывала саму себя (была самозациклена). " +
						                             "Тип функции автоматически изменён на ПЛК.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_SPEC_SELF_CALL:
						text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала программируемая М" +
							ewi.Data.ToString();
						description += " была зациклена. Тип функции автоматически" +
						                              " изменён на ПЛК.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                // Unlike the neighbouring configuration cases, a bad home position offers only
                // CorrMp|KernRst, without RstNcPrg.
                case EWInumbers.EWI_SPEC_CONFIG_WITH_BAD_HOME_POS:
						text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала программируемая М" +
							ewi.Data.ToString();
						description += " пыталась использовать несуществующую домашнюю позицию. " +
						                              "Конфигурируемое действие автоматически сброшено.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;

                case EWInumbers.EWI_SPEC_CONFIG_WITH_BAD_ADDRESS:
						text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала программируемая М" +
							ewi.Data.ToString();
						description += " пыталась использовать несуществующий адрес. " +
						                              "Конфигурируемое действие автоматически сброшено.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_SPEC_CONFIG_WITH_UNSUPPORTED_SPEC:
						text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала программируемая М" +
							ewi.Data.ToString();
						description += " пыталась использовать недоступное действие. " +
						                              "Конфигурируемое действие автоматически сброшено.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;

					
                // An unexpected extra PLC acknowledgement offers four actions, including SendMsg
                // and CorrPlc. The description ties the channel stop to the "Ошибки ПЛК"
                // parameter.
                case EWInumbers.EWI_PLC_BAD_BEHAVIOUR:
						text = "Некорректная работа ПЛК.";
						description = "Неожиданное (лишнее) подтверждение выполнения" +
						                             " М команды со стороны ПЛК. При установленном" +
						                             " параметре \"Ошибки ПЛК\" канал будет" +
						                             " остановлен.";
						hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.RstNcPrg;
					break;

                // Data is the slow M-function number. The description directs the operator to the
                // "Таймаут ПЛК" channel parameter, hence CorrMp.
                case EWInumbers.EWI_CHAN_TOO_LONG_M_EVENT:
						text = "Некорректная работа ПЛК.";
						description = "Слишком долгое выполнение М" + ewi.Data.ToString()
							+ " со стороны ПЛК. При установленном параметре \"Ошибки ПЛК\"" +
							                 " канал будет остановлен." +
							" Проверьте значение машинного параметра канала \"Таймаут ПЛК\".";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
					
					
					
                // Data is printed with format "X", uppercase hexadecimal without leading zeros.
                // For example, Data 300 gives "Текущее смещение 0x12C.".
                case EWInumbers.EWI_NC_ZERO_PLC_OFFSET_ERROR:
						text = "Некорректное смещение G110 G111.";
						description = "Машинным параметром канала \"Смещение выходов\" " +
						                             "задано смещение, выходящее за рамки допустимых" +
						                             " адресов.";
						description += " " + "Канал будет остановлен.";
						description += " " + "Текущее смещение 0x" + ewi.Data.ToString("X") + ".";

						// mem lives in the switch block's single declaration space, which is why
						// the similar lookup in EWI_NC_BAD_PLC_OFFSET uses another name.
						CommonPlcMemInfoData mem;
                        // The && chain stops at the first false test. The memory query runs only
                        // when a server exists, is Connected and has NcFunctions, and mem is read
                        // only after the query returns NoError. The size > 8 guard keeps the
                        // subtraction positive: a size of 0x1000 yields a maximum of 0xFF8, while
                        // a size of 8 or less adds nothing.
                        if ((server != null) && (server.ConnectState == ConnectStates.Connected) && (server.NcFunctions != null) && (ErrorCodes.NoError == server.NcFunctions.GetCommonPlcMemInfo(out mem)) && (mem.CommonPlcMemSize > 8))
						{
							description += " " + "Максимально допустимое смещение 0x" +
								(mem.CommonPlcMemSize - 8).ToString("X") + ".";
						}

						// The closing instruction is appended whether or not the maximum offset
						// could be read, so the message stays usable when the server is
						// unavailable.
						description += " " + "Cкорректируйте значение машинного параметра канала \"Смещение выходов\" и перезагрузите канал.";

						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
					
                // AddFileposDescription receives description by ref after the stop notice, so
                // anything it adds comes after that line. The channel prefix is applied later
                // still.
                case EWInumbers.EWI_NC_PLC_MEM_IS_NOT_ALLOCATED:
						text = "При попытке выполнения G110, G111 обнаружено, что память ПЛК не распределена.";
						description = "При попытке работы с памятью ПЛК обнаружено, что память ПЛК не распределена.";
						description += "\r\n" + "Канал будет остановлен.";
						AddFileposDescription(ewi, ref description);
						hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;
					
					
                // The braces give memInfo its own block. The switch body already declares mem, and
                // C# forbids reusing that name in a nested block, so a different name is needed.
                case EWInumbers.EWI_NC_BAD_PLC_OFFSET:
					{
						text = "Некорректное смещение G110, G111.";
						description = "Смещение выходов (), выходящее за рамки допустимых" +
					                             " адресов.";
						description += " " + "Канал будет остановлен.";
						description += " " + "Величина смещения 0x" + ewi.Data.ToString("X") + ".";

						CommonPlcMemInfoData memInfo;
						// This is the same left-to-right short-circuit lookup as in the
						// zero-offset case. The maximum is shown only for a connected server whose
						// query succeeded and whose memory is larger than 8.
						if((server != null) && (server.ConnectState == ConnectStates.Connected) && (server.NcFunctions.GetCommonPlcMemInfo(out memInfo) == ErrorCodes.NoError) && (memInfo.CommonPlcMemSize > 8))
						{
							description += " " + "Максимально допустимое смещение 0x" +
								(memInfo.CommonPlcMemSize - 8).ToString("X") + ".";
						}

						description += " " + "Откорректируйте управляющую программу и (или)" +
								" значение машинного параметра канала \"Смещение выходов\" и перезагрузите канал.";
						// The file-position helper runs after the final instruction sentence, so
						// anything it adds ends the description.
						AddFileposDescription(ewi, ref description);

						// Five actions are offered, since the bad offset may come from the program
						// or from the "Смещение выходов" parameter.
						hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					} break;
					
                // Data is the M-function the PLC refused. Text and description start with the same
                // sentence, and the description adds a "\r\n" stop notice.
                case EWInumbers.EWI_NC_PLC_STOP_MCMD:
						text = "ПЛК запретил выполнять М" +
							ewi.Data.ToString() + ".";
						description = "ПЛК запретил выполнять М" +
							ewi.Data.ToString() + ".";
						description += "\r\n" +
							"Канал будет остановлен.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.RstNcPrg;
					break;
					
                case EWInumbers.EWI_NC_CHAN_MCMD_ERROR:
						text = "Ошибка выполнения канальной М" +
							ewi.Data.ToString() + ".";
						description = "Ошибка выполнения канальной М" +
							ewi.Data.ToString();
						description += "\r\n" +
							"Канал будет остановлен.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.RstNcPrg;
					break;
					
					
                // No hint is set, so this PLC motion ban reports NoActions. Data is the drive
                // index in both strings.
                case EWInumbers.EWI_AXIS_MOTION_DONT_PERMIT:
						text = "Запрет движения привода " + ewi.Data.ToString() + ".";
						description = "ПЛК запретил выполнять движение привода с индексом" +
							ewi.Data.ToString() + ".";
						break;
						
                    
                // Data is embedded only in the description here; the headline carries no code.
                case EWInumbers.EWI_NC_SUB_CALLS_SAVE_ERROR:
                    text = "Не удалось сохранить таблицу подпрограмм в файле.";
                    description = "Не удалось сохранить таблицу программ в файле." +
                        " Код ошибки " + ewi.Data.ToString() + ".";
                    hint = ErrorHint.KernRst;
                    break;

                case EWInumbers.EWI_NC_SUB_CALLS_LOAD_ERROR:
					text = "Не удалось загрузить таблицу подпрограмм из файла.";
					description = text +
						" Код ошибки " + ewi.Data.ToString() + ".";
                    hint = ErrorHint.KernRst;
                    break;
					
                // The text is built in three steps, with Data as the program number. The error
                // code comes from StringData, not Data. For example, Data 12 and StringData "3"
                // give a description ending "из таблицы подпрограмм. Код ошибки 3. Канал будет
                // остановлен.".
                case EWInumbers.EWI_NC_SUB_CALLS_EXEC_ERROR:
					text = "Не удалось выполнить программу ";
					text = text + ewi.Data.ToString();
					text = text + " из таблицы подпрограмм.";
					description = text;
					description += " Код ошибки " + ewi.StringData;
					description += ". Канал будет остановлен.";
					hint = ErrorHint.KernRst;
                    break;

                    
                // The chained assignment sets both outputs, then the next line replaces
                // description. Only text keeps the configuration headline, while the description
                // explains the unavailable program and ends with StringData as the code.
                case EWInumbers.EWI_PRG_M_BAD_CONFIG:
						description = text = "Некорректная конфигурация М" +
							ewi.Data.ToString() + ".";
						description = "В машинных параметрах канала программируемая М" +
							ewi.Data.ToString();
						description += " сконфигурирована с недоступной программой. " +
						                              "Конфигурируемое действие автоматически сброшено.";
						description += " Код ошибки " + ewi.StringData;
						description += ".";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
                // Data is the subsystem error code. The description adds that the channel stops
                // with motion blocked, and offers KernRst alone.
                case EWInumbers.EWI_CHAN_TM_INIT_ERROR:
						text = "Ошибка инициализации подсистемы инструментов.";
						description = "Ошибка инициализации подсистемы инструментов." +
							" Код ошибки " + ewi.Data.ToString();
						description += ". Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.KernRst;
					break;
					
					
                // In the G and M group cases, StringData names the conflicting functions and Data
                // is the group index. For example, Data 2 adds " Индекс группы 2.". Both offer
                // CorrMp|KernRst.
                case EWInumbers.EWI_CHAN_G_STATES_CONFIG_ERROR:
						text = "Ошибка настройки разрешённых G-функций.";
						description = "Ошибка настройки разрешённых G-функций." +
							" В одной группе две функции \"по умолчанию\" " + ewi.StringData + ".";
						description += " Индекс группы " + ewi.Data.ToString() + ".";
						description += " Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_CHAN_M_FUNC_CONFIG_ERROR:
						text = "Ошибка настройки разрешённых M-функций.";
						description = "Ошибка настройки разрешённых M-функций." +
							" В одной группе две функции \"по умолчанию\" " + ewi.StringData + ".";
						description += " Индекс группы " + ewi.Data.ToString() + ".";
						description += " Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
                case EWInumbers.EWI_CHAN_M_GROUP_CONFIG_ERROR:
						text = "Ошибка настройки разрешённых M-функций.";
						description = "Ошибка настройки разрешённых M-функций." +
							" В группе несовместимые М-функции " + ewi.StringData + ".";
						description += " Индекс группы " + ewi.Data.ToString() + ".";
						description += " Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
                // StringData is the error identifier and Data the stage index. Five actions are
                // offered, because the fault may lie in the program, the parameters or the PLC.
                case EWInumbers.EWI_CHAN_NC_COMPENSATION_ERROR:
						text = "Ошибка выполнения программируемой M-функции.";
						description = "Ошибка выполнения программируемой M-функции." +
							" Идентификатор ошибки " + ewi.StringData + ".";
						description += " Индекс этапа " + ewi.Data.ToString() + ".";
						description += " Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.RstNcPrg;
					break;
					
					
                // The three homing failures share one headline. The second sentence of the
                // description distinguishes a stop timeout, too many failed drive requests, or a
                // rejected motion command. All offer the same six actions.
                case EWInumbers.EWI_CHAN_HOME_ERROR:
						text = "Ошибка выхода в домашнюю позицию.";
						description = "Ошибка выхода в домашнюю позицию.";
						description += " Истёк таймаут остановки приводов в " + "конечной точке домашней позиции.";
						description += " Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_CHAN_HOME_ERROR_2:
						text = "Ошибка выхода в домашнюю позицию.";
						description = "Ошибка выхода в домашнюю позицию.";
						description += " Превышено допустимое количество ошибок при запросах данных " +
								"приводов.";
						description += " Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.RstNcPrg;
					break;

                case EWInumbers.EWI_CHAN_HOME_ERROR_3:
						text = "Ошибка выхода в домашнюю позицию.";
						description = "Ошибка выхода в домашнюю позицию.";
						description += " Команда движения не принята.";
						description += " Канал будет остановлен, движение заблокировано.";
						hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.RstNcPrg;
					break;
					
                // Data is the error code. This case offers ChanRst|CorrPrg|CorrMp, without a
                // kernel restart.
                case EWInumbers.EWI_CHAN_COMPENSATION_BAD_CALL_ERROR:
						text = "Ошибка выполнения специальной M-функции.";
						description = "Ошибка выполнения специальной M-функции." +
							" Код ошибки " + ewi.Data.ToString() + ".";
						hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp;
					break;

                // This case is informational: Data is the running M-function that delays the stop,
                // and no hint is set.
                case EWInumbers.EWI_CHAN_DELAY_STOP_BY_COMPENSATION:
						text = "Останов при выполнении M-функции.";
						description = "Останов при выполнении M-функции." +
							" Останов будет задержан до полного выполнении M-функции " +
							ewi.Data.ToString() + ".";
					break;
					
					
                // The description ends with a "\r\n" recovery procedure, and ChanRst is the only
                // action offered.
                case EWInumbers.EWI_CHAN_RETURN_ON_KONTUR_ERROR:
						text = "Ошибка возврата на контур.";
						description = "Ошибка возврата на контур. Код ошибки " +
							ewi.Data.ToString() + ".";
						description += "\r\n" +
							"Выполните сброс канала. Потом в режиме поиска с предысторией"+
							                      " выполните последнюю запускаемую УП до кадра, предшествующего" +
							                      " выходу из контура. Продолжите" +
                                                  " выполнение УП.";
						hint = ErrorHint.ChanRst;
					break;
					
                // Both frame-search failures embed Data as the code, add "\r\n" instructions to
                // repeat the search, and offer ChanRst.
                case EWInumbers.EWI_FM_GCOMPARE_ERROR:
						text = "Ошибка поиска кадра.";
						description = "Ошибка поиска кадра. Код ошибки " +
							ewi.Data.ToString() + ".";
						description += "\r\n" + "Выполните сброс канала. Выберите нужную УП и повторите поиск кадра.";
						hint = ErrorHint.ChanRst;
					break;
					
                case EWInumbers.EWI_FM_END_ERROR:
						text = "Ошибка окончания поиска кадра.";
						description = "Ошибка при синхронизации канала по окончании поиска кадра. Код ошибки " +
							ewi.Data.ToString()+ ".";
						description += "\r\n" +
							"Выполните сброс канала. Выберите нужную УП и повторите поиск кадра.";
						hint = ErrorHint.ChanRst;
					break;
					
					
                    
                // Failures while loading the machine file system offer KernRst. The directory and
                // file creation cases below add SendMsg and RepAction and embed Data as the code.
                case EWInumbers.EWI_XDATA_ALLOCATE_ERROR:
                    text = "Не удалось распределить память.";
                    description = "При загрузке файловой системы не удалось распределить память для файла " +
                    		"или директории. В файловой системе станка будут отсутствовать " +
                    		"некоторые файлы и (или) директории.";
                    hint = ErrorHint.KernRst;
                    break;

                case EWInumbers.EWI_XDATA_MKDIR_ERROR:
                    text = "Не удалось создать директорию.";
                    description = "При загрузке файловой системы не удалось создать одну или несколько директорий." +
                    		" В файловой системе станка будут отсутствовать некоторые директории. " +
                    		"Код ошибки " + ewi.Data.ToString() + ".";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.RepAction;
                    break;

                case EWInumbers.EWI_XDATA_SAVE_FILE_ERROR:
                    text = "Не удалось создать файл.";
                    description = "При загрузке файловой системы не удалось создать один или несколько файлов." +
                    		" В файловой системе станка будут отсутствовать некоторые файлы. " +
                    		"Код ошибки " + ewi.Data.ToString() + ".";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst | ErrorHint.RepAction;
                    break;


				// Both cases about an unusable machine file system image fall back to built-in
				// files and offer KernRst|LoadNcPrgs.
				case EWInumbers.EWI_XDATA_ALL_IS_MISSING:
						description = text = "Целостность файла файловой системы станка нарушена." +
						                             " В файловой системе станка будут присутствовать" +
						                             " только встроенные файлы.";
						hint = ErrorHint.KernRst | ErrorHint.LoadNcPrgs;
					break;
					
                case EWInumbers.EWI_XDATA_SKIPPED_BY_INCOMP_SIZE:
						description = text = "Неподходящий размер файловой системы станка," +
						                             " прочитанной из файла." +
						                             " В файловой системе станка будут" +
						                             " присутствовать только встроенные файлы.";
						hint = ErrorHint.KernRst | ErrorHint.LoadNcPrgs;
					break;
					
                 // Data is the error code. The description points to the drive stop-confirmation
                 // parameters, hence CorrMp among four actions.
                 case EWInumbers.EWI_CHAN_BAD_STOP:
					text = "Приводы не останавливаются слишком долго.";
					description = "Канал остановлен, так как приводы не останавливаются " +
						"слишком долго. Код ошибки " + ewi.Data.ToString() +
					               ". Если приводы исправны, то надо " +
					                              "откорректировать критерии" +
					                              " подтверждения остановки приводов в машинных" +
					                              " параметрах приводов.";
					hint = ErrorHint.ChanRst | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
					break;
					
                // The reported drive number is Data + 1, so Data 0 reads as drive 1. The
                // description adds the minimum recovery steps.
                case EWInumbers.EWI_CHAN_NC_PROG_ERRORS:
						text = "Ошибка движения.";
						description = "Канал остановлен, так как обнаружена ошибка движения привода с номером " +
							               (ewi.Data+1).ToString() + ".";
						description += " Для продолжения работы следует, как минимум, деактивировать приводы с ошибками движения, затем сделать рестарт соотв. каналов и активировать приводы.";
						hint = ErrorHint.ChanRst | ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
                // Data 0 means system start; any other value gets an undocumented-message text.
                // Hint is set to NoActions explicitly, matching the default.
                case EWInumbers.EWI_SYSTEM_INFORMATIONAL:
					if(ewi.Data == 0)
					{
						text = "Производится запуск системы.";
						description = text;
					}
					else
					{
						text = "Недокументированное сообщение.";
						description = text;
					}
					hint = ErrorHint.NoActions;
					break;

                // Both cases join the stop notice to the description with a space rather than
                // "\r\n". Both offer four actions without RstNcPrg.
                case EWInumbers.EWI_CHAN_NC_PLC_STOP_CSPEC:
						text = "ПЛК запретил выполнять М" +
							ewi.Data.ToString() + ".";
						description = "ПЛК запретил выполнять М" +
							ewi.Data.ToString();
						description += " " +
							"Канал будет остановлен.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;

                case EWInumbers.EWI_CHAN_CSPEC_ERROR:
						text = "Ошибка выполнения канальной М" +
							ewi.Data.ToString() + ".";
						description = "Ошибка проверки возможности выполнения канальной М" +
							ewi.Data.ToString();
						description += " " +
							"Канал будет остановлен.";
						hint = ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc;
					break;


                // This case is informational: Data is the M-function that delays the reset, and no
                // hint is set.
                case EWInumbers.EWI_NC_DELAY_RESET_BY_COMPENSATION:
						text = "Сброс канала при выполнении M-функции.";
						description = "Сброс канала при выполнении M-функции." +
							" Сброс канала будет задержан до полного выполнении M-функции " +
							ewi.Data.ToString() + ".";
					break;

					
					
                case EWInumbers.EWI_CREATE_CHAN_NO_DRIVERS:
						text = "Ошибка при создании канала.";
						description = "Не загружен никакой драйвер. Канал переведён в состояние ошибки.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;


				// The extra text is added only when GetEwiRequestDataEx returns NoError and the
				// string is non-empty. For example, an addon "abc" ends the description with
				// "Дополнительная информация: abc.". Any other result leaves the single base
				// sentence.
				case EWInumbers.EWI_NC_STRING_REQUEST_BUFFER_OVERFLOW:
						text = "Переполнение буфера.";
						description = "При выполнении запроса терминала обнаружено переполнение буфера.";
						if((ErrorCodes.NoError == GetEwiRequestDataEx(ewi, out strAddon)) && !String.IsNullOrEmpty(strAddon))
						{
							description = description + " Дополнительная информация: ";
							description = description + strAddon;
							description = description + ".";
						}
						hint = ErrorHint.SendMsg;
					break;


                case EWInumbers.EWI_CHAN_NO_SPINDLE:
						text = "Отсутствует шпиндель.";

						// Data is split into two 16-bit halves through its byte array. For a
						// 32-bit Data on a little-endian machine, bytes 2–3 are the high half,
						// which becomes the spindle number, and bytes 0–1 are the low half, which
						// becomes the M number. For example, Data 0x00010003 gives S1 and M3.
						i = System.BitConverter.ToUInt16(System.BitConverter.GetBytes(ewi.Data), 2);
                        int nMspindle = System.BitConverter.ToUInt16(System.BitConverter.GetBytes(ewi.Data), 0);
						description = String.Format("В МП канала для шпинделя S{0}" +
							" разрешены М-функции (в частности, M{1}).", i, nMspindle);
						description = description + "В то же время этому шпинделю не сопоставлена" +
						                                           " ось. Канал переведён в состояние ошибки.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;


                // Neither PLC refusal, of a channel stop or of a reset, sets a hint, so both
                // report NoActions with Data as the code.
                case EWInumbers.EWI_NC_PLC_STOP_CHAN_REQ:
						text = "ПЛК запретил останов канала.";
						description = "ПЛК запретил выполнять останов канала. Код ошибки " + ewi.Data.ToString() + ".";
					break;

                case EWInumbers.EWI_NC_PLC_STOP_RESET_REQ:
						text = "ПЛК запретил сброс канала.";
						description = "ПЛК запретил выполнять сброс канала. Код ошибки " + ewi.Data.ToString() + ".";
					break;
                    
                    
                    // Both manual-motion conflicts offer SendMsg|SyncKernFw. In the
                    // reverse-rotation case, Data is the spindle number.
                    case EWInumbers.EWI_NC_STATION_REVERSIVE:
						text = "Неверная команда шпинделю.";
						description = "Зафиксирована попытка задать шпинделю номер "
							+ ewi.Data.ToString() + " направление вращения, не совпадающее с текущей М-функцией. Канал будет остановлен.";
						hint = ErrorHint.SendMsg | ErrorHint.SyncKernFw;
					break;
                    
                    case EWInumbers.EWI_NC_STATION_INTERPOLLED:
						text = "Ручное движение внутри интерполируемого.";
						description = "Зафиксирована попытка ручного движения при интерполируемом режиме перемещения осей. Канал будет остановлен.";
						hint = ErrorHint.SendMsg | ErrorHint.SyncKernFw;
					break;
                    
                    // Data is the spindle number; the speed is reduced to the maximum, so only
                    // CorrPrg is offered.
                    case EWInumbers.EWI_NC_MAX_RPM_EXCEEDED:
						text = "Заданная частота вращения шпинделя превышает максимальную";
						description = "Зафиксирована попытка задания шпинделю номер "
							+ ewi.Data.ToString() + " частоты вращения, превышающей максимальную рабочую. Частота вращения будет снижена до максимальной рабочей.";
						hint = ErrorHint.CorrPrg;
					break;
                    
                    case EWInumbers.EWI_NC_NOT_SPINDLE_FOR_RPM_CMD:
						text = "Ось не является шпинделем.";
						description = "На текущий момент ось номер " + ewi.Data.ToString() +
							" не является шпинделем.";
						hint = ErrorHint.CorrPrg;
					break;
                    
      			// From here through EWI_NC_BAD_INIT_1, each initialisation failure copies text
      			// into description and offers CorrMp|FreeMem|KernRst|SyncKernFw. The FeedOverride
      			// case is the exception and drops CorrMp.
      			case EWInumbers.EWI_CHAN_DRIVE_THREAD_ERROR:    
						text = "Не удалось инициализировать поток запросов к устройствам." +
							" Движение заблокировано.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
                    
      			case EWInumbers.EWI_CHAN_SERVICE_INIT_ERROR:    
						text = "Не удалось инициализировать объекты осей. Движение заблокировано.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
                    
      			case EWInumbers.EWI_NC_BAD_INIT:    
						text = "Не удалось инициализировать объекты каналов." +
							" Работа невозможна. Движение заблокировано.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;

                    case EWInumbers.EWI_NC_COMMAND_SERVICE_INIT_ERROR:
						text = "Не удалось инициализировать объект обслуживания источника бесперебойного питания." +
							" Работа невозможна. Движение заблокировано.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
                    
					case EWInumbers.EWI_NC_BAD_PORT_INIT:
						text = "Не удалось инициализировать порт ввода-вывода канала." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_G_VEC_INIT:
						text = "Не удалось инициализировать G-вектор канала." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_MTD_VEC_INIT:
						text = "Не удалось инициализировать MTD-вектор канала." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_STEP_INIT:
						text = "Не удалось инициализировать обработчик шаговых приводов канала." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_MSG_SYNC_INIT:
						text = "Не удалось инициализировать объект синхронизации сообщений от драйвера." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_VAR_LIST_INIT:
						text = "Не удалось инициализировать список переменных канала." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_HELPER_INIT:
						text = "Не удалось инициализировать объект помощника канала." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_GET_FEED_OVER_ERROR:
						text = "Не удалось передать текущий FeedOverride в драйвер." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_MSG_THREAD_INIT:
						text = "Не удалось создать поток приёма сообщений драйвера." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					case EWInumbers.EWI_NC_BAD_INIT_1:
						text = "Ошибка инициализации канала." +
							" Работа невозможна. Канал будет отключен.";
						description = text;
						hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					// Data is the micro-command type; the description says either the type or its
					// size was wrong.
					case EWInumbers.EWI_CHAN_NC_BAD_MICRO_CMD:
						text = "Ошибка микрокоманды.";
						description = "Канал остановлен, так как обнаружена ошибка микрокоманды типа " + ewi.Data.ToString() +
							". Либо неверный тип микрокоманды, либо неверен её размер.";
						hint = ErrorHint.ChanRst | ErrorHint.KernRst;
					break;
					
					
					// The four drive-limit reductions share one shape. Data is the drive number,
					// and the description has three "\r\n"-separated parts: the cause, the
					// automatic reduction and the motion lock. Each offers CorrMp|KernRst.
					case EWInumbers.EWI_AXIS_BAD_MAX_WORK_VELOCITY:
						text = "Снижена максимальная рабочая скорость привода " + ewi.Data.ToString() + ".";
						description = "Привод " + ewi.Data.ToString() + " имеет меньшую максимальную рабочую " +
							                                           "скорость, чем указано в его машинных параметрах.";
						description += "\r\n" + "Максимальная рабочая скорость, указанная в машинных параметрах привода, автоматически снижена.";
						description += "\r\n" + "Движение заблокировано. Требуется перезагрузка.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					case EWInumbers.EWI_AXIS_BAD_VELOCITY_LIMIT:
						text = "Снижена предельная скорость привода " + ewi.Data.ToString() + ".";
						description = "Привод " + ewi.Data.ToString() + " имеет меньшую предельно допустимую " +
							                                           "скорость, чем указано в его машинных параметрах.";
						description += "\r\n" + "Предельно допустимая скорость, указанная в машинных параметрах привода, автоматически снижена.";
						description += "\r\n" + "Движение заблокировано. Требуется перезагрузка.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					case EWInumbers.EWI_AXIS_BAD_MAX_WORK_ACC_DEC:
						text = "Снижено максимальное рабочее ускорение привода " + ewi.Data.ToString() + ".";
						description = "Привод " + ewi.Data.ToString() + " имеет меньшее максимальное рабочее " +
							                                           "ускорение, чем указано в его машинных параметрах.";
						description += "\r\n" + "Максимальное рабочее ускорение, указанное в машинных параметрах привода, автоматически снижено.";
						description += "\r\n" + "Движение заблокировано. Требуется перезагрузка.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					case EWInumbers.EWI_AXIS_BAD_ACC_DEC_LIMIT:
						text = "Снижено предельное ускорение привода " + ewi.Data.ToString() + ".";
						description = "Привод " + ewi.Data.ToString() + " имеет меньшее предельно допустимое " +
							                                           "ускорение, чем указано в его машинных параметрах.";
						description += "\r\n" + "Предельно допустимое ускорение, указанное в машинных параметрах привода, автоматически снижено.";
						description += "\r\n" + "Движение заблокировано. Требуется перезагрузка.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					// This case reports a disabled drive whose axis still needs referencing. No
					// hint is set, so it reports NoActions.
					case EWInumbers.EWI_NC_AXIS_MSG_NOT_INITED:
						text = "Реферирование: привод " + ewi.Data.ToString() + " отключен.";
						description = "Привод " + ewi.Data.ToString() + " отключен, но сопоставленная ему ось помечена как требующая реферирования.";
					break;
					
					// In the referencing cases from here on, Data is the drive number and each
					// description ends with "\r\n" and a channel-stop notice. The usual hint is
					// CorrMp|KernRst; the exceptions are noted at their cases.
					case EWInumbers.EWI_NC_PRED_VELOCITY_ERROR:
						text = "Не установлена скорость грубого подъезда привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не установлена скорость грубого подъезда" +
							                                     " привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_FINE_VELOCITY_ERROR:
						text = "Не установлена скорость точного подъезда привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не установлена скорость точного " +
							                                           "подъезда привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;					
					
					
					
					// The three disabled-sensor cases differ only in which sensor is named: left,
					// right or zero.
					case EWInumbers.EWI_NC_REFER_LEFT_SENSOR_DISABLE_ERROR:
						text = "Отключен левый датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "Приводу " + ewi.Data.ToString() + " сопоставлен левый датчик реферирования, но " +
						                                                                                   "он отключен, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_REFER_RIGHT_SENSOR_DISABLE_ERROR:
						text = "Отключен правый датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "Приводу " + ewi.Data.ToString() + " сопоставлен правый датчик реферирования, но " +
						                             "он отключен, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_REFER_ZERO_SENSOR_DISABLE_ERROR:
						text = "Отключен датчик нуля реферирования привода " + ewi.Data.ToString() + ".";
						description = "Приводу " + ewi.Data.ToString() + " сопоставлен датчик нуля реферирования, но " +
						                                                                                   "он отключен, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					// The "not set" and "not allowed" sensor cases below repeat the left, right
					// and zero pattern with the same hint.
					case EWInumbers.EWI_NC_LEFT_PHYSICAL_NOT_SET_ERROR:
						text = "Не установлен левый физический датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не установлен левый физический " +
							                                           "датчик реферирования привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_RIGHT_PHYSICAL_NOT_SET_ERROR:
						text = "Не установлен правый физический датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не установлен правый физический " +
							                                           "датчик реферирования привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_ZERO_PHYSICAL_NOT_SET_ERROR:
						text = "Не установлен физический датчик нуля реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не установлен физический датчик " +
							                                           "нуля реферирования привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					case EWInumbers.EWI_NC_LEFT_PHYSICAL_NOT_USE_ERROR:
						text = "Не разрешён левый физический датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не разрешён левый физический датчик " +
							                                              "реферирования привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_RIGHT_PHYSICAL_NOT_USE_ERROR:
						text = "Не разрешён правый физический датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не разрешён правый физический датчик " +
							                                              "реферирования привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_ZERO_PHYSICAL_NOT_USE_ERROR:
						text = "Не разрешён физический датчик нуля реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " не разрешён физический датчик нуля " +
						                                                                                       "реферирования привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					// An unsupported referencing type adds SyncKernFw to the usual hint.
					case EWInumbers.EWI_NC_REFER_TYPE_ERROR:
						text = "Некорректный тип реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " задан не поддерживаемый ядром тип " +
							                                           "реферирования привода, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.SyncKernFw;
					break;
					
					
					
					// Both search failures for the limit sensors report a repeated search. The
					// zero-sensor case below reports that the sensor was not found.
					case EWInumbers.EWI_NC_REFER_LEFT_SENSOR_SEARCH_ERROR:
						text = "Не найден левый датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "В процессе реферирования зафиксирован повторный поиск левого датчика реферирования для привода "
							+ ewi.Data.ToString() + ", реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_REFER_RIGHT_SENSOR_SEARCH_ERROR:
						text = "Не найден правый датчик реферирования привода " + ewi.Data.ToString() + ".";
						description = "В процессе реферирования зафиксирован повторный поиск правого датчика реферирования для привода "
							+ ewi.Data.ToString() + ", реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_REFER_ZERO_SENSOR_SEARCH_ERROR:
						text = "Не найден датчик нуля реферирования привода " + ewi.Data.ToString() + ".";
						description = "В процессе реферирования не найден датчик нуля для привода " + ewi.Data.ToString() +
							", реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					// The axes-moving and no-data cases do not embed Data, since they concern the
					// channel as a whole.
					case EWInumbers.EWI_NC_REFER_AXIS_MOVING_ERROR:
						text = "Оси не остановлены.";
						description = "Оси канала не были остановлены, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					// Missing drive data adds RepAction, so the operator may simply retry.
					case EWInumbers.EWI_NC_REFER_AXIS_POSITION_ERROR:
						text = "Не получены текущие данные приводов.";
						description = "Не получены текущие данные приводов, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RepAction;
					break;
					
					
					
					// The description names the two parameters whose zero value blocks
					// referencing.
					case EWInumbers.EWI_NC_REFER_BAD_DRIVE_MACHINE_DATA:
						text = "Некорректные машинные параметры привода " + ewi.Data.ToString() + ".";
						description = "Некорректные машинные параметры привода " + ewi.Data.ToString() +
							" (нулевое кол-во дискрет на оборот или дискрет на оборот в секунду), реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_REFER_NO_AXIS_TO_REFER:
						text = "Не найдены реферируемые оси.";
						description = "Не найдено ни одной оси, для которой возможно реферирование.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;


                    // The save and restore failures offer SendMsg|KernRst instead of a parameter
                    // correction.
                    case EWInumbers.EWI_NC_REFER_CANT_SAVE_ERROR:
						text = "Не удалось сохранить параметры привода " + ewi.Data.ToString() + ".";
						description = "Не удалось сохранить параметры привода " + ewi.Data.ToString() +
							" при подготовке к реферированию, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
                    	hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;


                    case EWInumbers.EWI_NC_REFER_CANT_RESTORE_ERROR:
						text = "Не удалось восстановить параметры привода " + ewi.Data.ToString() + ".";
						description = "Не удалось восстановить параметры привода " + ewi.Data.ToString() +
							" по окончании реферирования.";
						description = description + "\r\n" + "Канал будет остановлен.";
                    	hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;

					
					
					// The three sensor-number cases name left, right or zero and offer
					// CorrMp|KernRst.
					case EWInumbers.EWI_NC_REFER_LEFT_SENSOR_NUM_ERROR:
						text = "Некорректный номер левого датчика реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " указан некорректный номер левого " +
						                                           "датчика реферирования, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_REFER_RIGHT_SENSOR_NUM_ERROR:
						text = "Некорректный номер правого датчика реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " указан некорректный номер правого " +
						                                                                                       "датчика реферирования, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					case EWInumbers.EWI_NC_REFER_ZERO_SENSOR_NUM_ERROR:
						text = "Некорректный номер датчика нуля реферирования привода " + ewi.Data.ToString() + ".";
						description = "Для привода " + ewi.Data.ToString() + " указан некорректный номер датчика " +
						                                                                                       "нуля реферирования, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
						hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
					// The command, invalid-state and zero-init failures offer SendMsg|KernRst,
					// like the save and restore cases.
					case EWInumbers.EWI_NC_REFER_COMMAND_ERROR:
						text = "Ошибка команды реферирования привода " + ewi.Data.ToString() + ".";
						description = "Не удалось послать приводу " + ewi.Data.ToString() + 
							" команду движения, реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
                    	hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;

                    
                    case EWInumbers.EWI_NC_REFER_INVALID_STATE_ERROR:
						text = "Некорректное состояние реферирования привода " + ewi.Data.ToString() + ".";
						description = "Некорректное состояние реферирования привода " + ewi.Data.ToString() +
							" , реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
                    	hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;

					
					
					case EWInumbers.EWI_NC_REFER_ZERO_INIT_ERROR:
						text = "Ошибка обнуления смещения нуля привода " + ewi.Data.ToString() + ".";
						description = "Перед реферированием не удалось обнулить смещение нуля привода " + ewi.Data.ToString() +
							" , реферирование невозможно.";
						description = description + "\r\n" + "Канал будет остановлен.";
                    	hint = ErrorHint.SendMsg | ErrorHint.KernRst;
					break;


                    // The six slave-drive warnings pass Data's string as {0}; for example, Data 3
                    // gives "(номер 3)". Each description adds "\r\n" and the motion-lock notice
                    // and offers CorrMp|KernRst.
                    case EWInumbers.EWI_NC_SLAVE_AXIS_BAD_PARAM_LEFT_LIMIT_WARNING:
						text = String.Format("Параметры ведомого привода (номер {0})" +
							" уступают параметрам ведущего привода (левая граница).", 
							ewi.Data.ToString());
						description = "Левая граница привода " + ewi.Data.ToString() + " " +
						                                           "установлена правее левой границы ведущего привода.";
                        description += "\r\n" + "Движение будет заблокировано.";
                        hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
                    case EWInumbers.EWI_NC_SLAVE_AXIS_BAD_PARAM_RIGHT_LIMIT_WARNING:
						text = String.Format("Параметры ведомого привода (номер {0})" +
							" уступают параметрам ведущего привода (правая граница).",
							ewi.Data.ToString());
						description = "Правая граница привода " + ewi.Data.ToString() +
							" установлена левее правой границы ведущего привода.";
                        description += "\r\n" + "Движение будет заблокировано.";
                        hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
                    case EWInumbers.EWI_NC_SLAVE_AXIS_BAD_PARAM_MAX_WV_WARNING:
						text = String.Format("Параметры ведомого привода (номер {0})" +
							" уступают параметрам ведущего привода (максимальная" +
							" скорость).",
							ewi.Data.ToString());
						description = "Максимальная скорость привода " + ewi.Data.ToString() +
							" установлена меньше максимальной скорости ведущего привода.";
                        description += "\r\n" + "Движение будет заблокировано.";
                        hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
                    case EWInumbers.EWI_NC_SLAVE_AXIS_BAD_PARAM_MAX_LV_WARNING:
						text = String.Format("Параметры ведомого привода (номер {0})" +
							" уступают параметрам ведущего привода" +
							" (предельная скорость).", ewi.Data.ToString());
						description = "Предельная скорость привода " + ewi.Data.ToString() +
							" установлена меньше предельной скорости ведущего привода.";
                        description += "\r\n" + "Движение будет заблокировано.";
                        hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
		            case EWInumbers.EWI_NC_SLAVE_AXIS_BAD_PARAM_MAX_AD_WARNING:
						text = String.Format("Параметры ведомого привода (номер {0}) уступают параметрам ведущего привода (максимальное ускорение).", ewi.Data.ToString());
						description = "Максимальное ускорение привода " + ewi.Data.ToString() +
							" установлено меньше максимального ускорения ведущего привода.";
                        description += "\r\n" + "Движение будет заблокировано.";
                        hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
					
                    case EWInumbers.EWI_NC_SLAVE_AXIS_BAD_PARAM_LIMIT_AD_WARNING:
						text = String.Format("Параметры ведомого привода (номер {0}) уступают параметрам ведущего привода (предельное ускорение).", ewi.Data.ToString());
						description = "Предельное ускорение привода " + ewi.Data.ToString() +
							" установлено меньше предельного ускорения ведущего привода.";
                        description += "\r\n" + "Движение будет заблокировано.";
                        hint = ErrorHint.CorrMp | ErrorHint.KernRst;
					break;
					
					
                    // The previous version is decoded from Data: the major part is the value
                    // shifted right by 16, the minor part its lowest byte. For example, Data
                    // 0x00020005 gives "(2.5)". Bits 8 to 15 do not appear in the text.
                    case EWInumbers.EWI_NC_SLAVE_COMPATIBLE_MODE:
                    	text = "Файл модели SoftPlc загружен в режиме совместимости.";
						description = String.Format("При загрузке модели SoftPLC был " +
					                                     "обнаружен файл предыдущей версии ({0}.{1}), который был автоматически преобразован к формату " +
					                                     "текущей версии.",
							((uint)ewi.Data >> 16), (uint)(ewi.Data & 0x000000ff));
						description += " " + "Резервная копия исходного файла была сохранена.";
						description += "\r\n" + "Для корректной работы редактора SoftPLC необходимо " +
						                                       "перезапустить ядро.";
						hint = ErrorHint.KernRst;
					break;
					

		            // Test-only records get fixed wording and keep NoActions.
		            case EWInumbers.EWI_NC_TEST_SET_NEG_CLEAR_POS:
						text = "Тест Set/Clear или Pulse";
						description = "Это сообщение используется тестами работы" +
						                             " обработчиков EWI уведомлений.";
					break;
					
		            // The stacked case labels share one body, so all nine test numbers produce the
		            // same output.
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_0:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_1:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_2:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_3:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_4:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_5:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_6:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_7:
		            case EWInumbers.EWI_NC_TEST_SET_SHOT_8:
						text = "Тестовое сообщение";
						description = "Это сообщение предназначено для использования " +
						                             "при проведении тестов.";
					break;
					
                    // The return skips the channel prefix and reports GenericError. The text still
                    // carries the number, for example "Ошибка № 2100.", and SendMsg is offered.
                    default:
						text = "Ошибка № " + ewi.Number.ToString() + ".";
						description = "Нет описания.";
						hint = ErrorHint.SendMsg;
                        return ErrorCodes.GenericError;
            } // switch

			// Only the description gets the prefix; text is unchanged. For example, ChannelNumber
			// 2 and description "X" give "Канал 2. X". Zero or a negative channel adds nothing.
			// The prefix also applies to the output of the delegated SoftPlc helper.
			if(ewi.ChannelNumber > 0)
			{
				description = "Канал " + ewi.ChannelNumber.ToString() + ". " + description;
			}

            // Every break path ends here, so all listed numbers report NoError, including
            // informational and test records.
            return ErrorCodes.NoError;
        } // GetEwiDescription_1700_2099_NC
    }
}
