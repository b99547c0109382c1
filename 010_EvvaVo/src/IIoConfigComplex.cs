namespace EvvaVo
{
    /// <summary>
    /// Container of child configuration items.
    /// </summary>
    public interface IIoConfigComplex
    {
        // Получить количество дочерних элементов
        int GetChildCount();
        // Удалить последний дочерний элемент
        void RemoveLastChild();
        // Добавить дочерний элемент с данными по умолчанию
        IIoConfigItem AddChild();
    }
}
