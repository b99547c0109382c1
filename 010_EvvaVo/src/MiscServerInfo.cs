namespace EvvaVo
{
    /// <summary>
    /// Служебная информация о связи с сервером (статистика асинхронных пакетов).
    /// </summary>
    public class MiscServerInfo
    {
        protected AbstractServer _server;
        protected AsyncConnectInfo _asyncInfo;

        public MiscServerInfo(AbstractServer server)
        {
            _server = server;
        }

        public void InitData()
        {
            // AsyncInfo is null before InitData and after DestroyData. Callers must check for
            // that.
            _asyncInfo = new AsyncConnectInfo();
        }

        public void DestroyData()
        {
            _asyncInfo = null;
        }

        public void Connect()
        {
            // The statistics restart on every connection. Before InitData this does nothing.
            if (_asyncInfo != null)
                _asyncInfo.Reset();
        }

        public void Disconnect()
        {
        }

        public AsyncConnectInfo AsyncInfo
        {
            get { return _asyncInfo; }
        }
    }
}
