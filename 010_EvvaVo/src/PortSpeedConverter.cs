using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Предлагает в PropertyGrid стандартные скорости COM-порта; можно ввести и другую.
    /// </summary>
    public class PortSpeedConverter : Int32Converter
    {
        /// <summary>
        /// Only these speeds appear in the drop-down list; ValueFromPropertyGrid is still parsed as
        /// a plain integer.
        /// </summary>
        private static readonly int[] _speeds = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returning false lets the PropertyGrid accept any typed integer speed, not just one from
        /// the list.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_speeds);
        }
    }
}
