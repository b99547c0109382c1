using System;

namespace EvvaVo
{
    /// <summary>
    /// Отмечает массив байт, хранящий строку из 8-битных символов.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class String8Attribute : Attribute
    {
    }
}
