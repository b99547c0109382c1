/*
 * Holds three string codes, named Hex, Dec and Bin, with no further logic.
 */
namespace EvvaVo
{
    public abstract class PlcDiagFormat
    {
        public static readonly string Hex = "H";
        public static readonly string Dec = "D";
        public static readonly string Bin = "B";
        protected PlcDiagFormat() { }
    }
    
}
