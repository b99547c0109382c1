/*
 * Turns PLC message words into readable change reports by comparing each incoming set of message
 * numbers with the set last seen for the same kind. A raw word is a comma-separated string: a
 * leading count, then eight byte values whose set bits map to message numbers 0 to 63.
 * UpdataEwiDataIfNeed decodes the bits and asks SetGetNewMessages which numbers appeared and which
 * vanished. It stores the result back in the "new:cleared" form, and
 * GetMessagesNamesAndDescriptions later turns that form into a short line and a multi-line
 * description using texts from PlcMessageLoader. The three lists hold the previous set per kind (1
 * errors, 2 warnings, 3 info), so every decoding call changes state and records must be fed in
 * arrival order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvvaVo
{
    // Класс проверяет и обрабатывает сообщения ПЛК
    // Проверяет одинаковые сообщения ПЛК, для компактности список ошибок/сообщений выводит без повторений
    // Так же переводит номера ошибок/сообщений ПЛК в текст
    public class PlcMessagesLogHandler
    {
        /// <summary>
        /// Last set of numbers reported for kind 1. SetGetNewErrors reads and replaces the same
        /// list, so both methods share one history.
        /// </summary>
        protected List<int> _errors = new List<int>();
        /// <summary>
        /// Last reported sets for kinds 2 and 3. Each list is replaced wholesale on every call for
        /// its kind.
        /// </summary>
        protected List<int> _warnings = new List<int>();
        protected List<int> _info = new List<int>();

        public PlcMessagesLogHandler()
        {
        }

        /// <summary>
        /// Проверяет дубликаты в словах с сообщениями ПЛК
        /// </summary>
        public ErrorCodes UpdataEwiDataIfNeed(AbstractEWI ewi, out string text)
        {
            text = ewi.StringData;
            // The inner call overwrites the out text. On failure it hands back the original
            // string, and in that case the record is not touched.
            ErrorCodes res = UpdataEwiDataIfNeed(ewi.Number, ewi.StringData, ewi.Data, out text);
            // Only success writes back. For numbers outside the handled range this writes the
            // unchanged text again.
            if (res == ErrorCodes.NoError)
            {
                ewi.UpdateStringData(text);
            }
            else
                return res;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Проверяет дубликаты в словах с сообщениями ПЛК
        /// </summary>
        public ErrorCodes UpdataEwiDataIfNeed(int number, string text, int data, out string textOut)
        {
            textOut = text;
            // Only message numbers 831 through 833 carry a bitfield. Any other number passes
            // through with its text unchanged and NoError, without touching any history.
            if (number < 831 || number > 833)
                return ErrorCodes.NoError;

            StringBuilder res = new StringBuilder();
            string[] arr_0 = text.Split(',');
            // At least a count field and one byte field are required, so a text with no comma is
            // rejected.
            if (arr_0.Length < 2)
                return ErrorCodes.GenericError;

            int count = 0;
            // The leading field must parse as an integer, or the record is rejected with
            // GenericError.
            if (!Int32.TryParse(arr_0[0], out count))
                return ErrorCodes.GenericError;

            List<int> errsIn = new List<int>();
            // Fields 1 to 8 are bytes, and bit b of byte i becomes number i*8+b. For example, byte
            // index 1 with value 5 (bits 0 and 2) yields 8 and 10.
            for (int i = 0; i < 8; i++)
            {
                byte flags = byte.Parse(arr_0[1 + i]);
                // A zero byte has no set bits, so its inner loop is skipped.
                if (flags == 0)
                    continue;

                byte mask = 0x01;
                byte bitIndex = 0;
                // The loop ends when the mask shifts past bit 7 and wraps to 0 in a byte; bitIndex
                // counts the bit position alongside it.
                for (; mask > 0; mask = (byte)(mask << 1))
                {
                    if ((flags & mask) > 0)
                    {
                        errsIn.Add(i * 8 + bitIndex);
                    }

                    bitIndex++;
                }
            }

            int[] newErrors;
            int[] disableErrors;

            // data selects the history list (1, 2 or 3). Any other value returns null arrays, and
            // the text then becomes just ":".
            newErrors = SetGetNewMessages(errsIn.ToArray(), out disableErrors, data);
            if (newErrors != null && newErrors.Length > 0)
            {
                for (int iii = 0; iii < newErrors.Length; iii++)
                {
                    if (iii < newErrors.Length - 1)
                        res.AppendFormat("{0},", newErrors[iii]);
                    else
                        res.AppendFormat("{0}", newErrors[iii]);
                }
            }

            // The colon is always written, so the result keeps the "new:cleared" shape even when a
            // side is empty. New [7] and cleared [3] give "7:3".
            res.Append(":");
            if (disableErrors != null && disableErrors.Length > 0)
            {
                for (int iii = 0; iii < disableErrors.Length; iii++)
                {
                    if (iii < disableErrors.Length - 1)
                        res.AppendFormat("{0},", disableErrors[iii]);
                    else
                        res.AppendFormat("{0}", disableErrors[iii]);
                }
            }

            textOut = res.ToString();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Возвращает один тект - имя сообщения, и текст обработанного сообщения
        /// </summary>
        public ErrorCodes GetMessagesNamesAndDescriptions(AbstractEWI ewi, out string text, out string description)
        {
            description = "";
            // Clear records carry no numbers, so only a heading chosen by Data is returned. Value
            // 3 or any other value keeps the generic heading.
            if (ewi.Kind == EwiKinds.Clear)
            {
                text = "Изменение Сообщений ПЛК";
                switch (ewi.Data)
                {
                    case 1:
                         text = "Изменение Ошибок ПЛК";
                        break;
                    case 2:
                        text = "Изменение Предупреждений ПЛК";
                        break;
                    case 3:
                        break;
                }
                return ErrorCodes.NoError;
            }

            // Expects the "new:cleared" form written by UpdataEwiDataIfNeed. A string without a
            // colon is rejected with an error text.
            string[] arr = ewi.StringData.Split(':');
            if (arr.Length < 2)
            {
                text = "ПЛК неправильные данные.";
                return ErrorCodes.GenericError;
            }

            StringBuilder res = new StringBuilder();
            StringBuilder desc = new StringBuilder();

            string[] newErrSt = arr[0].Split(',');
            string[] disErrSt = arr[1].Split(',');

            string kindName = "сообщение";
            string kindNameId = "Сообщение";
            // Error texts are the default table, so kind 1 and any unknown kind look numbers up in
            // it. Kinds 2 and 3 switch to the warning and info tables.
            string[] texts = Singleton<PlcMessageLoader>.Instance.Errors;
            switch (ewi.Data)
            {
                case 1:
                    kindName = "ошибку";
                    kindNameId = "Ошибка";
                    break;
                case 2:
                    kindName = "предупреждение";
                    kindNameId = "Предупреждение";
                    texts = Singleton<PlcMessageLoader>.Instance.Warnings;
                    break;
                case 3:
                    texts = Singleton<PlcMessageLoader>.Instance.Info;
                    break;
            }

            // An empty side of the colon splits into a single empty string, and this test skips
            // it.
            if (newErrSt.Length > 0 && !String.IsNullOrEmpty(newErrSt[0]))
            {
                res.AppendFormat("ПЛК установил {0}: ", kindName);
                // The short text repeats the stored number list verbatim. Only the description
                // resolves each number to its text.
                res.AppendFormat("{0}. ", arr[0]);
                desc.AppendFormat("ПЛК установил {0}: \n", kindName);

                string[] newErrs = arr[0].Split(',');
                foreach (string s in newErrs)
                {
                    int num = 0;
                    if (Int32.TryParse(s, out num))
                    {
                        // Numbers beyond the loaded text table of this kind are left out of the
                        // description but still appear in the short text.
                        if (texts.Length > num)
                            desc.AppendFormat("{0}#{1}:{2}.\n", kindNameId, num, texts[num]);
                    }
                }
            }

            // The same handling applies to cleared numbers, using the same kind word and text
            // table.
            if (disErrSt.Length > 0 && !String.IsNullOrEmpty(disErrSt[0]))
            {
                res.AppendFormat("ПЛК снял {0}: ", kindName);
                res.Append(arr[1]);

                desc.AppendFormat("ПЛК снял {0}: \n", kindName);

                string[] newErrs = arr[1].Split(',');
                foreach (string s in newErrs)
                {
                    int num = 0;
                    if (Int32.TryParse(s, out num))
                        if (texts.Length > num)
                            desc.AppendFormat("{0}#{1}:{2}.\n", kindNameId, num, texts[num]);
                }
            }
            text = res.ToString();
            description = desc.ToString();

            // When both sides are empty no heading is written, and a fixed placeholder is returned
            // instead.
            if (String.IsNullOrEmpty(text))
                text = "ПЛК EWI ###";

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Decodes the raw bitfield directly, as UpdataEwiDataIfNeed does, and builds only the
        /// short text; description stays empty. It advances the same per-kind history, so running
        /// both methods on one record makes the second run compare the set with itself and report
        /// nothing new or cleared.
        /// </summary>
        public ErrorCodes GetNewErrorsNameAndDescription(AbstractEWI ewi, out string text, out string description)
        {
            description = "";

            StringBuilder res = new StringBuilder();
            string[] arr = ewi.StringData.Split(',');
            if (arr.Length < 2)
            {
                text = "ПЛК неправильные данные.";
                return ErrorCodes.GenericError;
            }
            int count = 0;
            if (!Int32.TryParse(arr[0], out count))
            {
                text = "ПЛК неправильные данные 2.";
                return ErrorCodes.GenericError;
            }

            List<int> errsIn = new List<int>();
            for (int i = 0; i < 8; i++)
            {
                byte flags = byte.Parse(arr[1 + i]);
                if (flags == 0)
                    continue;

                byte mask = 0x01;
                byte bitIndex = 0;
                for (; mask > 0; mask = (byte)(mask << 1))
                {
                    if ((flags & mask) > 0)
                    {
                        errsIn.Add(i * 8 + bitIndex);
                    }

                    bitIndex++;
                }
            }

            int[] newErrors;
            int[] disableErrors;
            string text_message = "сообщение";
            switch (ewi.Data)
            {
                case 1:
                    text_message = "ошибку";
                    break;
                case 2:
                    text_message = "предупреждение";
                    break;
                case 3:
                    break;
            }

            // Unlike UpdataEwiDataIfNeed, the kind comes from the record's own Data.
            newErrors = SetGetNewMessages(errsIn.ToArray(), out disableErrors, ewi.Data);
            // The "set" heading is written whenever the kind is known, even with no new numbers.
            // The "cleared" heading needs at least one number. Each list ends with a period.
            if (newErrors != null)
            {
                res.AppendFormat("ПЛК установил {0}: ", text_message);
                for (int iii = 0; iii < newErrors.Length; iii++)
                {
                    if (iii < newErrors.Length - 1)
                        res.AppendFormat("{0},", newErrors[iii]);
                    else
                        res.AppendFormat("{0}.", newErrors[iii]);
                }
            }

            if (disableErrors != null && disableErrors.Length > 0)
            {
                res.AppendFormat("ПЛК снял {0}: ", text_message);
                for (int iii = 0; iii < disableErrors.Length; iii++)
                {
                    if (iii < disableErrors.Length - 1)
                        res.AppendFormat("{0},", disableErrors[iii]);
                    else
                        res.AppendFormat("{0}.", disableErrors[iii]);
                }
            }

            text = res.ToString();

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Выдает новые ошибки из слова ошибок ПЛК и отключенные ошибки ПЛК 
        /// </summary>
        public int[] SetGetNewErrors(int[] newErrors, out int[] disabledErrors)
        {
            // With no history every input number counts as new and nothing as cleared. The input
            // array itself is returned.
            if (_errors.Count == 0)
            {
                _errors.AddRange(newErrors);
                disabledErrors = new int[0];
                return newErrors;
            }
            List<int> newErrs = new List<int>();
            for (int i = 0; i < newErrors.Length; i++)
            {
                // Matches are removed from the history, so what remains afterwards is exactly the
                // numbers that disappeared.
                if (_errors.Contains(newErrors[i]))
                {
                    _errors.Remove(newErrors[i]);
                }
                else
                {
                    newErrs.Add(newErrors[i]);
                }
            }

            // History [3,5] and input [5,7]: 5 is removed and 7 is new, so the result is [7] and
            // cleared is [3]. The history then becomes [5,7].
            disabledErrors = _errors.ToArray();

            _errors.Clear();
            _errors.AddRange(newErrors);

            return newErrs.ToArray();
        }

        public int[] SetGetNewMessages(int[] newMessages, out int[] disabledErrors, int messKind)
        {
            List<int> errors = null;
            // messKind picks which history list is read and replaced.
            switch (messKind)
            {
                case 1:
                    errors = _errors;
                    break;
                case 2:
                    errors = _warnings;
                    break;
                case 3:
                    errors = _info;
                    break;
            }

            // Unknown kinds return null for both arrays, and no history changes.
            if (errors == null)
            {
                disabledErrors = null;
                return null;
            }

            // An empty input after a non-empty history reports all old numbers as cleared and
            // leaves the history empty, so the next call treats everything as new.
            if (errors.Count == 0)
            {
                errors.AddRange(newMessages);
                disabledErrors = new int[0];
                return newMessages;
            }
            List<int> newErrs = new List<int>();
            for (int i = 0; i < newMessages.Length; i++)
            {
                // List.Remove drops only the first match. With history [4] and input [4,4], the
                // first 4 is matched and the second is reported as new.
                if (errors.Contains(newMessages[i]))
                {
                    errors.Remove(newMessages[i]);
                }
                else
                {
                    newErrs.Add(newMessages[i]);
                }
            }

            disabledErrors = errors.ToArray();

            errors.Clear();
            errors.AddRange(newMessages);

            return newErrs.ToArray();
        }

    }
}
