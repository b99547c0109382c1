using System;
using System.IO;
using System.IO.Ports;
using EvvaVo;

namespace PcNcOpPortReader
{
    /// <summary>
    /// Reads the keys of the PC NC operator panel on a serial port. Each poll writes the request
    /// byte and reads a reply of five bytes: the request byte echoed, then the pressed bits and the
    /// change-toggle bits of F keys 0..7, then the same two bytes for M keys 0..7 (bit i is key i).
    /// Timeouts in OpPanelPortSettings are in microseconds; StartPortTimeout covers the first reply
    /// after the port opens, PortTimeout every later one.
    /// </summary>
    public class PcNcOpPortReader : IOpReader
    {
        private const byte RequestKeys = 0x4B;
        private const int ReplySize = 5;
        private const int KeyCount = 8;

        private SerialPort _port;
        private OpPanelPortSettings _settings;

        public bool CheckConnection()
        {
            byte[] reply;
            return Request(out reply) == ReaderErrorCodes.NO_ERROR;
        }

        public bool Connect()
        {
            if (_port != null && _port.IsOpen)
            {
                return true;
            }

            try
            {
                _port = new SerialPort(_settings.PortName, _settings.PortSpeed, _settings.PortParity,
                                       _settings.PortDataBits, _settings.PortStop);
                _port.ReadTimeout = ToMilliseconds(_settings.StartPortTimeout);
                _port.WriteTimeout = ToMilliseconds(_settings.PortTimeout);
                _port.Open();
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("EXCEPTION: " + ex.Message);
                Disconnect();
                return false;
            }
        }

        public void Disconnect()
        {
            if (_port != null)
            {
                _port.Dispose();
                _port = null;
            }
        }

        /// <summary>
        /// Takes an OpPanelPortSettings. An open port is closed, so the next Connect opens it with
        /// the new settings.
        /// </summary>
        public ReaderErrorCodes SetSettings(object settingsObj)
        {
            _settings = (OpPanelPortSettings)settingsObj;
            Disconnect();
            return ReaderErrorCodes.NO_ERROR;
        }

        /// <summary>
        /// Drops unread input and goes back to the start timeout for the next reply.
        /// </summary>
        public ReaderErrorCodes InitParams()
        {
            if (_port == null || !_port.IsOpen)
            {
                return ReaderErrorCodes.PORT_NOT_CONNECTED;
            }

            _port.DiscardInBuffer();
            _port.ReadTimeout = ToMilliseconds(_settings.StartPortTimeout);
            return ReaderErrorCodes.NO_ERROR;
        }

        /// <summary>
        /// Fills the eight F and M keys of ret; the caller allocates both arrays.
        /// </summary>
        public ReaderErrorCodes ReadButtonData(ref OPKeys ret)
        {
            byte[] reply;
            ReaderErrorCodes code = Request(out reply);

            if (code == ReaderErrorCodes.NO_ERROR)
            {
                for (int i = 0; i < KeyCount; i++)
                {
                    ret.FKeys[i]._pressed = (reply[1] & (1 << i)) != 0;
                    ret.FKeys[i]._changed = (reply[2] & (1 << i)) != 0;
                    ret.MKeys[i]._pressed = (reply[3] & (1 << i)) != 0;
                    ret.MKeys[i]._changed = (reply[4] & (1 << i)) != 0;
                }
            }

            return code;
        }

        private ReaderErrorCodes Request(out byte[] reply)
        {
            reply = new byte[ReplySize];

            if (_port == null || !_port.IsOpen)
            {
                return ReaderErrorCodes.PORT_NOT_CONNECTED;
            }

            try
            {
                _port.DiscardInBuffer();
                _port.Write(new byte[] { RequestKeys }, 0, 1);

                int count = 0;
                while (count < ReplySize)
                {
                    count += _port.Read(reply, count, ReplySize - count);
                }
            }
            catch (Exception ex)
            {
                if (ex is TimeoutException || ex is IOException || ex is InvalidOperationException)
                {
                    return ReaderErrorCodes.CONNECTION_WAS_LOST;
                }
                throw;
            }

            if (reply[0] != RequestKeys)
            {
                return ReaderErrorCodes.CONNECTION_WAS_LOST;
            }

            _port.ReadTimeout = ToMilliseconds(_settings.PortTimeout);
            return ReaderErrorCodes.NO_ERROR;
        }

        private static int ToMilliseconds(int microseconds)
        {
            return Math.Max(1, microseconds / 1000);
        }
    }
}
