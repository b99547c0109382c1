using System;
using System.Runtime.Serialization;

namespace EvvaVo
{
    // Допускает при чтении только типы машинных параметров и простые типы
    public sealed class MachParamBinder : SerializationBinder
    {
        /// <summary>
        /// With throwOnError false, Type.GetType returns null for an unknown name, and that is
        /// turned into SerializationException.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            if (type == null)
                throw new SerializationException("Недопустимый тип: " + typeName);

            Type element = type;
            // Arrays are unwrapped to their element type, so int[][] is judged as int.
            while (element.IsArray)
                element = element.GetElementType();

            // Accepted: any type from the assembly that defines NcMachParam_t, any primitive,
            // any enum, and string. Generic collections and other framework types are
            // rejected.
            if (element.Assembly == typeof(NcMachParam_t).Assembly ||
                element.IsPrimitive || element.IsEnum || element == typeof(string))
                return type;

            throw new SerializationException("Недопустимый тип: " + typeName);
        }
    }
}
