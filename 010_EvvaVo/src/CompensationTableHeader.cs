/*
 * Describes a compensation table's measurement grid and flags, and converts it to and from a fixed
 * 128-byte binary block. GetBytes and FromByteArray must keep the same field order and widths:
 * type byte, three start doubles, three increment doubles, three ushort counts, the bidirectional
 * byte, three ushort axis numbers, the active byte, the level-correction byte, four doubles and
 * four ulongs. Multi-byte values go through BitConverter, so their byte order is the machine's.
 * GetMeasureCount multiplies the per-axis counts to give the number of measurement points.
 */
using System;

namespace EvvaVo
{
    public class CompensationTableHeader
    {
        public CompensationTableType type;      // Тип таблицы компенсации
        public double[] start_point;            // Начальная точка
        public double[] increment;              // Шаг между точками замера
        public ushort[] measures_count;         // Количество замеров по каждой оси
        public byte bidirectional;              // Двунаправленность
        public ushort ax_num1;                  // Число замеров по 1-й оси
        public ushort ax_num2;                  // Число замеров по 2-й оси
        public ushort ax_num3;                  // Число замеров по 3-й оси
        public byte active;                     // Активность автокоррекции

        public byte ipd_level_correction;      // Признак коррекции по уровню НКУ

        public double[] params_d;               // Коприратор для числовых параметров
        public ulong[] params_i;                // Коприратор для строковых параметров

        // Конструктор
        public CompensationTableHeader()
        {
            // Arrays assigned later must keep at least these lengths, because GetBytes and
            // FromByteArray index exactly 3 per-axis entries and 4 parameter entries.
            type = CompensationTableType.COMPENS_TABLE_LSEC;
            ax_num1 = ax_num2 = ax_num3 = 0;
            active = 0;
            ipd_level_correction = 0;
            bidirectional = 0;
            params_d = new double[4];
            params_i = new ulong[4];
            start_point = new double[3];
            increment = new double[3];
            measures_count = new ushort[3];
        }

        // Возвращает общее число замеров
        public uint GetMeasureCount()
        {
            // An axis with a zero count is skipped instead of zeroing the product, so a 1-D or 2-D
            // grid still counts correctly: counts {10, 0, 5} give 10 * 5 = 50, and all zeros give
            // 0.
            uint measure_cnt = 0;
            if (measures_count[0] > 0)
            {
                measure_cnt = measures_count[0];
            }
            if (measures_count[1] > 0)
            {
                measure_cnt = measure_cnt != 0 ? (measure_cnt * measures_count[1]) : measures_count[1];
            }
            if (measures_count[2] > 0)
            {
                measure_cnt = measure_cnt != 0 ? (measure_cnt * measures_count[2]) : measures_count[2];
            }
            return measure_cnt;
        }

        // Возвращает размер структуры
        public static int GetSizeInBytes()
        {
            // Fixed size: 1 + 24 + 24 + 6 + 1 + 6 + 1 + 1 + 32 + 32 = 128 bytes, which is exactly
            // what GetBytes fills.
            return 128;
        }

        // Сериализует значения
        public byte[] GetBytes()
        {
            byte[] res = new byte[GetSizeInBytes()];
            // Only the low byte of the enum is stored, so the table type must fit in 0..255.
            res[0] = (byte)type;
            int res_size = 1;
            for (int i = 0; i < 3; ++i)
            {
                BitConverter.GetBytes(start_point[i]).CopyTo(res, res_size);
                res_size += 8;
            }
            for (int i = 0; i < 3; ++i)
            {
                BitConverter.GetBytes(increment[i]).CopyTo(res, res_size);
                res_size += 8;
            }
            for (int i = 0; i < 3; ++i)
            {
                BitConverter.GetBytes(measures_count[i]).CopyTo(res, res_size);
                res_size += 2;
            }
            // The offset is 55 here: 1 type byte, 48 bytes of doubles and 6 bytes of counts.
            res[res_size++] = bidirectional;
            {
                BitConverter.GetBytes(ax_num1).CopyTo(res, res_size);
                res_size += 2;
            }
            {
                BitConverter.GetBytes(ax_num2).CopyTo(res, res_size);
                res_size += 2;
            }
            {
                BitConverter.GetBytes(ax_num3).CopyTo(res, res_size);
                res_size += 2;
            }
            res[res_size++] = active;
            res[res_size++] = (byte)ipd_level_correction;
            // The offset is 64 here; the eight 8-byte parameters fill the rest, up to 128.
            for (int i = 0; i < 4; ++i)
            {
                BitConverter.GetBytes(params_d[i]).CopyTo(res, res_size);
                res_size += 8;
            }
            for (int i = 0; i < 4; ++i)
            {
                BitConverter.GetBytes(params_i[i]).CopyTo(res, res_size);
                res_size += 8;
            }
            return res;
        }

        // Десериализует значения из массива
        public static CompensationTableHeader FromByteArray(byte[] array, ref int start)
        {
            // Если массив имеет неверный формат, возвращаем ошибку
            if (array == null || (array.Length - start) < GetSizeInBytes())
            {
                // Returns null and leaves start unchanged when the array is null or fewer than 128
                // bytes remain after start, so callers must check for null.
                return null;
            }
            CompensationTableHeader cth = new CompensationTableHeader();
            // start is advanced past each field as it is read, so on success it ends 128 bytes
            // further on, at whatever follows the header.
            cth.type = (CompensationTableType)array[start++];
            for (int i = 0; i < 3; ++i)
            {
                cth.start_point[i] = BitConverter.ToDouble(array, start);
                start += 8;
            }
            for (int i = 0; i < 3; ++i)
            {
                cth.increment[i] = BitConverter.ToDouble(array, start);
                start += 8;
            }
            for (int i = 0; i < 3; ++i)
            {
                cth.measures_count[i] = BitConverter.ToUInt16(array, start);
                start += 2;
            }
            cth.bidirectional = array[start++];
            cth.ax_num1 = BitConverter.ToUInt16(array, start);
            start += 2;
            cth.ax_num2 = BitConverter.ToUInt16(array, start);
            start += 2;
            cth.ax_num3 = BitConverter.ToUInt16(array, start);
            start += 2;
            cth.active = array[start++];
            cth.ipd_level_correction = array[start++];
            for (int i = 0; i < 4; ++i)
            {
                cth.params_d[i] = BitConverter.ToDouble(array, start);
                start += 8;
            }
            for (int i = 0; i < 4; ++i)
            {
                cth.params_i[i] = BitConverter.ToUInt64(array, start);
                start += 8;
            }
            return cth;
        }
    }
}
