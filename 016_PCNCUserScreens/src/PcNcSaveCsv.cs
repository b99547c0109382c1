using System.Collections.Generic;
using System.IO;
using System.Text;
using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Запись сообщений и переменных ЧПУ в CSV: разделитель ';', кодировка UTF-8 с BOM (для Excel),
    /// первая строка - заголовки столбцов.
    /// </summary>
    public static class PcNcSaveCsv
    {
        public static void SaveCsv(List<AbstractEWI> list, string fileName)
        {
            // Encoding.UTF8 writes a BOM, and false makes an existing file be overwritten.
            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                sw.WriteLine("Дата;Тип;Канал;Номер;Сообщение");
                foreach (AbstractEWI ewi in list)
                    sw.WriteLine(Line(ewi.DateTime.ToString(), ewi.Type.ToString(), ewi.ChannelNumber.ToString(), ewi.Number.ToString(),
                        ewi.Cached ? ewi.Text : ewi.StringData));
            }
        }

        public static void SaveCsv(NcVariables variables, string fileName)
        {
            using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.UTF8))
            {
                sw.WriteLine("Канал;Переменная;Значение");
                foreach (NcVariable v in variables.PermIntVars)
                    if (v != null) sw.WriteLine(Line("", v.Name, v.Value));
                foreach (NcVariable v in variables.PermDoubleVars)
                    if (v != null) sw.WriteLine(Line("", v.Name, v.Value));
                foreach (NcChannelVariables chan in variables.ChannelsVars)
                    foreach (NcVariable v in chan.ChannelVars)
                        sw.WriteLine(Line(chan.ChannelNumber.ToString(), v.Name, v.Value));
            }
        }

        /// <summary>
        /// Поля с ';', кавычками или переводом строки берутся в кавычки, кавычки удваиваются.
        /// </summary>
        private static string Line(params string[] fields)
        {
            // The passed array is rewritten in place.
            for (int i = 0; i < fields.Length; i++)
            {
                // Null fields are written as empty ones.
                string f = fields[i] ?? "";
                if (f.IndexOfAny(new char[] { ';', '"', '\n', '\r' }) >= 0)
                    f = "\"" + f.Replace("\"", "\"\"") + "\"";
                fields[i] = f;
            }
            return string.Join(";", fields);
        }
    }
}
