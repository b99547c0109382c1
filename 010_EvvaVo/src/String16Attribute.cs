using System;

namespace EvvaVo
{
    /// <summary>
    /// Отмечает массив байт, хранящий строку из 16-битных (Unicode) символов.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class String16Attribute : Attribute
    {
    }
}
