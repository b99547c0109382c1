/*
 * String codes for variable size used by the attached-variable requests; the empty string denotes
 * Bit.
 */
using System;

namespace EvvaVo
{
    public sealed class DataFormat
    {
        public static readonly string Bit = "";
        public static readonly string Byte = "B";
        public static readonly string Word = "W";
        public static readonly string DoubleWord = "D";
        public DataFormat() { } 
    }
}
