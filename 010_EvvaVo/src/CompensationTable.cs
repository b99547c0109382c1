/*
 * Holds a compensation table as a header plus a flat array of three-component values, and reports
 * the array's serialized size.
 */
namespace EvvaVo
{
    public class CompensationTable
    {
        // Заголовок
        public CompensationTableHeader header = new CompensationTableHeader();

        // Массив данных компенсации
        public CompensationValue[] measure_data;

        public int GetMeasureDataSizeInBytes()
        {
            if (measure_data == null)
                return 0;
            return measure_data.Length * CompensationValue.GetSizeInBytes();
        }
    }
}
