namespace EvvaVo
{
    using System.Net.Sockets;

    /// <summary>
    /// Сокет связи с ядром, который помнит, что он уже освобождён (IsDisposed).
    /// </summary>
    public class NcSocket : Socket
    {
        private bool _isDisposed = false;

        public NcSocket(AddressFamily addressFamily, SocketType socketType, ProtocolType protocolType)
            : base(addressFamily, socketType, protocolType)
        {
        }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        protected override void Dispose(bool disposing)
        {
            _isDisposed = true;
            base.Dispose(disposing);
        }
    }
}
