using System;

namespace EvvaVo
{
    /// <summary>
    /// Thrown when a settings value is wrong (IpConverter's address format, a serial port in use).
    /// The message is written for the user to read.
    /// </summary>
    public class PcNcSettingsException : Exception
    {
        public PcNcSettingsException()
            :
            base()
        {
        }

        public PcNcSettingsException(string message)
            :
            base(message)
        {
        }
    }
}
