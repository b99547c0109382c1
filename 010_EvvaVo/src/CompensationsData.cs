using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace EvvaVo
{
    /// <summary>
    /// Компенсационные таблицы сервера: копия таблиц ядра, обмен с ядром и с файлами.
    /// Бинарный файл: число таблиц (4 байта), затем для каждой таблицы заголовок (128 байт) и
    /// замеры (по 24 байта, число замеров - из заголовка). Текстовый файл: одна таблица,
    /// первая строка - поля заголовка в порядке CompensationTableHeader.GetBytes, далее по строке
    /// v1 v2 v3 на замер.
    /// </summary>
    public class CompensationsData
    {
        protected AbstractServer _server;
        protected List<CompensationTable> _tables = new List<CompensationTable>();

        public CompensationsData(AbstractServer server)
        {
            _server = server;
        }

        public int GetTableCount()
        {
            return _tables.Count;
        }

        public CompensationTable GetTable(int index)
        {
            // An out-of-range index yields null rather than an exception.
            if (index < 0 || index >= _tables.Count)
                return null;
            return _tables[index];
        }

        public ErrorCodes DeleteTable(int index)
        {
            if (index < 0 || index >= _tables.Count)
                return ErrorCodes.BadArgs;
            _tables.RemoveAt(index);
            return ErrorCodes.NoError;
        }

        public ErrorCodes GetAllFromKernel()
        {
            if (_server == null || _server.NcFunctions == null)
                return ErrorCodes.NullPointer;
            uint count;
            ErrorCodes ec = _server.NcFunctions.Compensations_GetTableCount(out count);
            if (ec != ErrorCodes.NoError)
                return ec;
            // Tables are collected separately and swapped in only after all are read, so a failure
            // leaves the current tables untouched.
            List<CompensationTable> tables = new List<CompensationTable>();
            for (int i = 0; i < count; i++)
            {
                CompensationTable table;
                ec = _server.NcFunctions.Compensations_GetTable(out table, i);
                if (ec != ErrorCodes.NoError)
                    return ec;
                tables.Add(table);
            }
            _tables = tables;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Заменяет все таблицы ядра таблицами сервера.
        /// </summary>
        public ErrorCodes SendAllToKernel()
        {
            if (_server == null || _server.NcFunctions == null)
                return ErrorCodes.NullPointer;
            // Kernel tables are removed first. If SetTable fails at index i, the kernel keeps only
            // tables 0..i-1.
            ErrorCodes ec = _server.NcFunctions.Compensations_RemoveAllTables();
            for (int i = 0; ec == ErrorCodes.NoError && i < _tables.Count; i++)
                ec = _server.NcFunctions.Compensations_SetTable(_tables[i], i);
            return ec;
        }

        public ErrorCodes SaveToBinary(string filename)
        {
            try
            {
                // FileMode.Create truncates an existing file.
                using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    // The count is a 4-byte Int32 in BitConverter byte order, matching the read in
                    // LoadFromBinary.
                    fs.Write(BitConverter.GetBytes(_tables.Count), 0, 4);
                    foreach (CompensationTable table in _tables)
                    {
                        byte[] header = table.header.GetBytes();
                        fs.Write(header, 0, header.Length);
                        // The header's measure count decides how many values are written, so
                        // measure_data must have at least that many.
                        for (int i = 0; i < table.header.GetMeasureCount(); i++)
                            fs.Write(table.measure_data[i].GetBytes(), 0, CompensationValue.GetSizeInBytes());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_file_write;
            }
            return ErrorCodes.NoError;
        }

        public ErrorCodes LoadFromBinary(string filename)
        {
            List<CompensationTable> tables = new List<CompensationTable>();
            try
            {
                byte[] data = File.ReadAllBytes(filename);
                if (data.Length < 4)
                    return ErrorCodes.Error_file_size;
                // The count comes from the file. A negative value gives zero tables. Short data
                // makes FromByteArray return null, and pos advances by reference.
                int count = BitConverter.ToInt32(data, 0);
                int pos = 4;
                for (int i = 0; i < count; i++)
                {
                    CompensationTable table = new CompensationTable();
                    table.header = CompensationTableHeader.FromByteArray(data, ref pos);
                    if (table.header == null)
                        return ErrorCodes.Error_file_size;
                    table.measure_data = new CompensationValue[table.header.GetMeasureCount()];
                    for (int j = 0; j < table.measure_data.Length; j++)
                    {
                        table.measure_data[j] = CompensationValue.FromByteArray(data, ref pos);
                        if (table.measure_data[j] == null)
                            return ErrorCodes.Error_file_size;
                    }
                    tables.Add(table);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_file_read;
            }
            // The tables are replaced only when the whole file parsed.
            _tables = tables;
            return ErrorCodes.NoError;
        }

        public ErrorCodes SaveTableToText(int index, string filename)
        {
            CompensationTable table = GetTable(index);
            if (table == null)
                return ErrorCodes.BadArgs;
            CompensationTableHeader h = table.header;
            List<object> fields = new List<object>();
            fields.Add((int)h.type);
            foreach (double d in h.start_point) fields.Add(d);
            foreach (double d in h.increment) fields.Add(d);
            foreach (ushort u in h.measures_count) fields.Add(u);
            fields.Add(h.bidirectional);
            fields.Add(h.ax_num1);
            fields.Add(h.ax_num2);
            fields.Add(h.ax_num3);
            fields.Add(h.active);
            fields.Add(h.ipd_level_correction);
            foreach (double d in h.params_d) fields.Add(d);
            foreach (ulong u in h.params_i) fields.Add(u);
            try
            {
                using (StreamWriter sw = new StreamWriter(filename))
                {
                    // Invariant culture keeps '.' as the decimal separator on any locale. The
                    // field order must match LoadTableFromText: 1+3+3+3+1+3+1+1+4+4 = 24 fields.
                    sw.WriteLine(string.Join(" ", fields.ConvertAll(f => Convert.ToString(f, CultureInfo.InvariantCulture))));
                    for (int i = 0; i < h.GetMeasureCount(); i++)
                    {
                        CompensationValue v = table.measure_data[i];
                        // The "R" format lets the measured values reload exactly.
                        sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", v.v1, v.v2, v.v3));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_file_write;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Добавляет таблицу из текстового файла (формат SaveTableToText).
        /// </summary>
        public ErrorCodes LoadTableFromText(string filename)
        {
            CompensationTable table = new CompensationTable();
            CompensationTableHeader h = table.header;
            try
            {
                string[] lines = File.ReadAllLines(filename);
                if (lines.Length < 1)
                    return ErrorCodes.Error_no_data;
                // A null separator array splits on any whitespace. RemoveEmptyEntries collapses
                // runs of whitespace.
                string[] f = lines[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length != 24)
                    return ErrorCodes.Error_no_data;
                CultureInfo ci = CultureInfo.InvariantCulture;
                int k = 0;
                h.type = (CompensationTableType)int.Parse(f[k++], ci);
                for (int i = 0; i < 3; i++) h.start_point[i] = double.Parse(f[k++], ci);
                for (int i = 0; i < 3; i++) h.increment[i] = double.Parse(f[k++], ci);
                for (int i = 0; i < 3; i++) h.measures_count[i] = ushort.Parse(f[k++], ci);
                h.bidirectional = byte.Parse(f[k++], ci);
                h.ax_num1 = ushort.Parse(f[k++], ci);
                h.ax_num2 = ushort.Parse(f[k++], ci);
                h.ax_num3 = ushort.Parse(f[k++], ci);
                h.active = byte.Parse(f[k++], ci);
                h.ipd_level_correction = byte.Parse(f[k++], ci);
                for (int i = 0; i < 4; i++) h.params_d[i] = double.Parse(f[k++], ci);
                for (int i = 0; i < 4; i++) h.params_i[i] = ulong.Parse(f[k++], ci);
                table.measure_data = new CompensationValue[h.GetMeasureCount()];
                // Lines beyond the measure count are ignored.
                if (lines.Length < table.measure_data.Length + 1)
                    return ErrorCodes.Error_no_data;
                for (int i = 0; i < table.measure_data.Length; i++)
                {
                    string[] v = lines[i + 1].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    // Columns beyond the third are ignored.
                    if (v.Length < 3)
                        return ErrorCodes.Error_no_data;
                    table.measure_data[i] = new CompensationValue();
                    table.measure_data[i].v1 = double.Parse(v[0], ci);
                    table.measure_data[i].v2 = double.Parse(v[1], ci);
                    table.measure_data[i].v3 = double.Parse(v[2], ci);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_file_read;
            }
            // The table is appended; existing tables are kept.
            _tables.Add(table);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Добавляет таблицу осевой компенсации из файла измерений лазерного интерферометра (.rtl).
        /// Берутся строки из двух чисел "позиция отклонение" (через пробел, табуляцию или ';'),
        /// прочие строки пропускаются. Позиции должны идти с постоянным шагом; значение
        /// компенсации - отклонение с обратным знаком. Номер оси задаётся потом в таблице.
        /// </summary>
        public ErrorCodes LoadTableFromRtl(string filename)
        {
            List<double[]> points = new List<double[]>();
            try
            {
                foreach (string line in File.ReadAllLines(filename))
                {
                    string[] f = line.Split(new char[] { ' ', '\t', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    double pos, dev;
                    // Commas are turned into dots so both decimal separators parse. A value with a
                    // thousands separator fails, and its line is skipped.
                    if (f.Length == 2 && double.TryParse(f[0].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out pos)
                        && double.TryParse(f[1].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dev))
                        points.Add(new double[] { pos, dev });
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_file_read;
            }
            // Two points are needed to define a step. measures_count is a ushort, so the limit is
            // 65535.
            if (points.Count < 2 || points.Count > ushort.MaxValue)
                return ErrorCodes.Error_no_data;
            double step = points[1][0] - points[0][0];
            for (int i = 1; i < points.Count; i++)
                if (step == 0 || Math.Abs(points[i][0] - points[i - 1][0] - step) > Math.Abs(step) * 1e-6)
                    return ErrorCodes.Error_no_data;
            CompensationTable table = new CompensationTable();
            CompensationTableHeader h = table.header;
            // Only the first dimension of the header is set; the other dimensions keep their
            // defaults.
            h.type = CompensationTableType.COMPENS_TABLE_LSEC;
            h.start_point[0] = points[0][0];
            h.increment[0] = step;
            h.measures_count[0] = (ushort)points.Count;
            table.measure_data = new CompensationValue[points.Count];
            for (int i = 0; i < points.Count; i++)
            {
                table.measure_data[i] = new CompensationValue();
                // Only v1 is filled. A deviation of +0.003 becomes a compensation of -0.003.
                table.measure_data[i].v1 = -points[i][1];
            }
            _tables.Add(table);
            return ErrorCodes.NoError;
        }
    }
}
