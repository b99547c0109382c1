/*
 * Stores one three-component compensation value and converts it to and from 24 bytes: v1, v2 and
 * v3 as doubles at offsets 0, 8 and 16, in the machine's byte order.
 */
using System;

namespace EvvaVo
{
    public class CompensationValue
    {
        // Структура представляет собой трёхмерный вектор
        public double v1;
        public double v2;
        public double v3;

        // Возвращает размер структуры
        public static int GetSizeInBytes()
        {
            return 24;
        }

        // Сериализует значение
        public byte[] GetBytes()
        {
            byte[] res = new byte[24];
            BitConverter.GetBytes(v1).CopyTo(res, 0);
            BitConverter.GetBytes(v2).CopyTo(res, 8);
            BitConverter.GetBytes(v3).CopyTo(res, 16);
            return res;
        }

        // Десериализует значение из массива
        public static CompensationValue FromByteArray(byte[] array, ref int start)
        {
            // Если массив имеет неверный формат, возвращаем ошибку
            if (array == null || (array.Length - start) < GetSizeInBytes())
            {
                // Returns null without moving start when the array is null or fewer than 24 bytes
                // remain; on success start advances by 24, so repeated calls walk a packed array
                // of values.
                return null;
            }
            CompensationValue cv = new CompensationValue();
            cv.v1 = BitConverter.ToDouble(array, start);
            start += 8;
            cv.v2 = BitConverter.ToDouble(array, start);
            start += 8;
            cv.v3 = BitConverter.ToDouble(array, start);
            start += 8;
            return cv;
        }
    }
}
