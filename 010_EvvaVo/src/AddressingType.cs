/*
 * Holds the string codes that select a PLC memory area; CommonPlcMemoryWrapper.GetMemoryRange maps
 * each code to an offset and size.
 */
namespace EvvaVo
{
    public abstract class AddressingType
    {
        public static readonly string Inputs = "I";
        public static readonly string Outputs = "O";
        public static readonly string Marks = "M";
        public static readonly string MemorySoftPlc = "MS";
        public static readonly string AllMemoryCPM = "MZ";

        protected AddressingType() { }
    }
    
}
