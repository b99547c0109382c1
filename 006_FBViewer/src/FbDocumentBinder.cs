using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using FBComponents;

namespace FBViewer
{
    // Допускает при чтении документа только типы блоков, их списки, рисунки и простые типы
    public sealed class FbDocumentBinder : SerializationBinder
    {
        /// <summary>
        /// An unknown name or a type outside the list below is turned into SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null || !isAllowed(type))
                throw new SerializationException("Недопустимый тип: " + typeName);
            return type;
        }

        // Accepted: types of FBComponents and FBViewer, List<T> of accepted types, Hashtable,
        // System.Drawing structures and Bitmap, primitives and string; arrays by their element type.
        static bool isAllowed(Type type)
        {
            while (type.IsArray)
                type = type.GetElementType();
            if (type.IsGenericType)
                return type.GetGenericTypeDefinition() == typeof(List<>) && isAllowed(type.GetGenericArguments()[0]);
            return type.Assembly == typeof(SoftPLCObjectGraph).Assembly || type.Assembly == typeof(FbDocumentBinder).Assembly ||
                   type.Assembly == typeof(Bitmap).Assembly && (type.IsValueType || type == typeof(Bitmap)) ||
                   type.IsPrimitive || type == typeof(string) || type == typeof(Hashtable);
        }
    }
}
