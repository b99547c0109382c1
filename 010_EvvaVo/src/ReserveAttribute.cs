using System;

namespace EvvaVo
{
    /// <summary>
    /// Отмечает резервное поле структуры машинных параметров (сравнение МП его пропускает).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReserveAttribute : Attribute
    {
    }
}
