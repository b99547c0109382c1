/*
 * Turns an EWI number into operator text, a longer description and an ErrorHint set of recommended
 * actions, with one virtual method per number range, and renders a hint set as text. Each range
 * method first fills its out values with defaults, then overrides them in a switch for the numbers
 * it knows. Unknown numbers fall to a default branch that builds generic "number N" text and
 * returns GenericError, so NoError tells the caller the number had its own entry.
 * GetErrorHintDescription turns the hint flags from any of these methods into readable text
 * through the shared resource manager.
 */
using System;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// Abstract handler EWI messages.
    /// </summary>
    public partial class AbstractHandlerEWI
    {
        /// <summary>
        /// Numbers 2100–2299 reuse the preprocessor descriptions: the text, description, hint and
        /// return code all come straight from GetEwiDescription_508_Preprocessor.
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_2100_2299_Preprocessor(  AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
        {
           return GetEwiDescription_508_Preprocessor(ewi, out text, out description, out hint);
        }

        /// <summary>
        /// Error code detailed description for code range:
        /// 2300 - 2399 (drive2dev and wrappers)
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_2300_2399_DrvWrappers( AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
        {
            // Out parameters must be assigned on every path; in this method both cases and the
            // default branch overwrite all three, so these values act only as a baseline.
            description = "";
            text = ewi.StringData;
            hint = ErrorHint.NoActions;

            #region switch
            switch (ewi.Number)
            {
                #region drive2dev
                // The drive2dev codes recommend sending a message plus a reset: a kernel reset for
                // the virtual driver, a channel reset for a channel the driver put into error.
                case (int)CommonDriveErrorCodes.Driver: // 2300, "Virtual driver."
                    text = "Виртуальный драйвер.";
                    description = "Работает виртуальный драйвер. Им поддерживаются не все типы приводов.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case (int)CommonDriveErrorCodes.DriverChannelFailed: // 2301
                    text = "Низкоуровневая ошибка канала.";
                    description = "Драйвер перевёл канал в состояние ошибки.";
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst;
                    break;
                #endregion
                default:
                    // Fallback text carries the raw number, e.g. 2350 gives "Ошибка № 2350." with
                    // a trailing period, unlike the other range methods.
                    text = "Ошибка № " + ewi.Number.ToString() + ".";
                    description = "Нет описания.";
                    hint = ErrorHint.SendMsg;
                    // The returned GenericError marks the number as undescribed, while the out
                    // values still hold usable fallback text and a SendMsg hint.
                    return ErrorCodes.GenericError;
            }
            #endregion
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Error code detailed description for code range:
        /// 2400 - 2499 (nckr tools)
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_2400_2499_KernelTools(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
        {
            // Unlike the drive method, the cases below set only text and description, so matched
            // tool-table errors keep the NoActions hint set here.
            description = "";
            text = ewi.StringData;
            hint = ErrorHint.NoActions;

            #region switch
            switch (ewi.Number)
            {

                case (int)CommonEwiNumbers.KernelToolsError:        // 2470
                    text = "Ошибка при работе с таблицей инструментов.";
                    // The short text doubles as the description, so both out values match for
                    // every matched code in this range.
                    description = text;
                    break;

                case (int)  CommonEwiNumbers.KernelGetToolTableFileFullPathError:      // 2487
                    text = "Не удалось получить полное имя файла таблиц инструментов.";
                    description = text;
                    break;

                case (int)  CommonEwiNumbers.KernelToolTableFileLoadError:             // 2488
                    text = "Не удалось загрузить файл таблиц инструментов.";
                    description = text;
                    break;

                default:
                    text = "Ошибка № " + ewi.Number.ToString();
                    description = "Нет описания.";
                    hint = ErrorHint.SendMsg;
                    return ErrorCodes.GenericError;
            }
            #endregion
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Error code detailed description for code range:
        /// 2500 - 2599 (nckr utilites)
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_2500_2599_KernelUtilites(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
        {
            // Both feedrate cases below overwrite all three values, so these defaults survive only
            // until the switch.
            description = "";
            text = ewi.StringData;
            hint = ErrorHint.NoActions;

            #region switch
            switch (ewi.Number)
            {
                // A zero and a negative feedrate get the same hint set: channel reset, program
                // correction and restart of the NC program.
                case (int)CommonEwiNumbers.FeedrateMustBeNonzero:       // 2500
                    text = "В микрокоманде задано нулевое значение подачи. Канал переведён в состояние ошибки.";
                   description = text;
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;

                case (int)CommonEwiNumbers.FeedrateMustBePositive:      // 2501
                    text = "В микрокоманде задано отрицательное значение подачи. Канал переведён в состояние ошибки.";
                   description = text;
                   hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                   break;

                default:
                    text = "Ошибка № " + ewi.Number.ToString();
                    description = "Нет описания.";
                    hint = ErrorHint.SendMsg;
                    return ErrorCodes.GenericError;
            }
            #endregion
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Error code detailed description for code range:
        /// 100 000 - 100 999 (internal NCKr errors)
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_100000_InternalErrors(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
        {
            description = "";
            text = ewi.StringData;
            // Internal errors default to SendMsg plus KernRst; every case except the PLC M-command
            // one keeps it, and the default branch keeps it too because it never reassigns hint.
            hint = ErrorHint.SendMsg | ErrorHint.KernRst;

            #region switch
            switch (ewi.Number)
            {
                #region Old iso errors
                // The legacy interpreter cases show the symbolic code name in the text so the
                // operator can report the exact internal fault.
                case (int)CommonEwiNumbers.IsoErrorCodes_WriteToOutBuffer:              // 100502
                    text = "Ошибка в интерпретаторе (IsoErrorCodes_WriteToOutBuffer).";
                   description = "Интерпретатор: ошибка записи в выходной буфер.";
                    break;

                case (int)CommonEwiNumbers.IsoErrorCodes_NullPrc:                           // 100504
                    text = "Ошибка в интерпретаторе (IsoErrorCodes_NullPrc).";
                    description = "Внутренняя ошибка интерпретатора.";
                    break;

                case (int)CommonEwiNumbers.IsoErrorCodes_NullPreprocessor:                  // 100505
                    text = "Ошибка в интерпретаторе (IsoErrorCodes_NullPreprocessor).";
                    description = "Внутренняя ошибка интерпретатора.";
                    break;

                case (int)CommonEwiNumbers.IsoErrorCodes_SYSVAR_FAILED:                     // 100507
                    text = "Необработанное исключение (IsoErrorCodes_SYSVAR_FAILED).";
                   description = "Необработанное исключение при отработке кадра управляющей программы.";
                    break;

                case (int)CommonEwiNumbers.IsoErrorCodes_NullPreprocessorPipe:          // 100509
                    text = "Не инициализирована очередь кадров препроцессора (IsoErrorCodes_NullPreprocessorPipe).";
                    description = "Внутренняя ошибка ядра ЧПУ.";
                    break;

                case (int)CommonEwiNumbers.IsoErrorCodes_WrongMode:                     // 100513
                    text = "Интерпретатор запущен с неправильным параметром в функции Run().";
                   description = "Внутренняя ошибка при разработке кода, функция Run() интерпретатора запущена с неправильным параметром.";
                    break;

                case (int)CommonEwiNumbers.IsoErrorCodes_WrongLathOrientNum:            // 100514
                    text = "Интерпретатор: неправильная ориентация токарного инструмента.";
                   description = "Внутренняя ошибка интерпретатора. Неправильная ориентация токарного инструмента.";
                    break;
                #endregion
                // The PLC M-command fault replaces the kernel-reset hint with SendMsg plus CorrMp,
                // because the command was issued without a channel.
                case (int)CommonEwiNumbers.PlcErr_M_RuntimeSystemError:                     //100815
                    text = "ПЛК: Системная ошибка при выполнении М-команды.";
                    description = "Внутренняя ошибка при выполнении М-команды. Канал не задан для команды.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp;
                    break;
                default:
                    text = "Ошибка № " + ewi.Number.ToString();
                    description = "Нет описания.";
                    return ErrorCodes.GenericError;
            }
            #endregion
            return ErrorCodes.NoError;
        }



        /// <summary>
        /// Builds one sentence per hint flag from resources keyed "ErrorHint_" plus the flag name.
        /// For example, SendMsg | KernRst yields the two resource texts, each followed by ". ", so
        /// the result ends with a space.
        /// </summary>
        public string GetErrorHintDescription(ErrorHint hint)
        {
            // NoActions is resolved before the loop and gets a single period without a trailing
            // space.
            if (hint == ErrorHint.NoActions)
                return CommonResources.ResourceManager.GetString("ErrorHint_" + hint.ToString()) + ".";
            string hintDescription = "";
            // t_ is the enum type used by Enum.GetName below to turn each matching value back into
            // its flag name.
            Type t_ = typeof(ErrorHint);

            // Unboxing each value to uint requires ErrorHint's underlying type to be uint. The
            // zero value is skipped because it would match every hint, and a value is taken only
            // when all its bits are set in hint. If no value matches, the result is an empty
            // string.
            foreach (uint t in Enum.GetValues(typeof(ErrorHint)))
                if ((t != 0) && ((((uint)hint) & t) == t))
                    hintDescription += CommonResources.ResourceManager.GetString("ErrorHint_" + Enum.GetName(t_, t)) + ". ";
            return hintDescription;
        }

    }

}
