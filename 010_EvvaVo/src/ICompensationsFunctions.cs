using System;

namespace EvvaVo
{
    /// <summary>
    /// Manages the compensation tables held in the kernel's memory.
    /// </summary>
    public interface ICompensationsFunctions
    {
        // Сколько всего компенсационных таблиц загружено в память
        ErrorCodes Compensations_GetTableCount(out UInt32 count);
        // Получить загруженную таблицу по индексу
        ErrorCodes Compensations_GetTable(out CompensationTable table, int index);
        // Добавить новую компенсационную таблицу в память ядра. Если уже есть таблица с тем же номером, таблица перезапишется
        ErrorCodes Compensations_SetTable(CompensationTable table, int index);

        /// <summary>
        /// Clears every loaded compensation table.
        /// </summary>
        ErrorCodes Compensations_RemoveAllTables();
        /// <summary>
        /// Removes the table at the given index.
        /// </summary>
        ErrorCodes Compensations_RemoveTable(int index);

        // Активировать / запретить компенсационную таблицу
        ErrorCodes Compensations_ActivateTable(int index, bool bActivate);
    }
}
