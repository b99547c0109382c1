using System;

namespace EvvaVo
{
    /// <summary>
    /// Инструментальная подсистема сервера: при подключении раздаёт каналам их магазины,
    /// при отключении забирает.
    /// </summary>
    public class AbstractToolHandler
    {
        protected AbstractServer _server;

        public AbstractToolHandler(AbstractServer server)
        {
            _server = server;
        }

        public ErrorCodes InitData()
        {
            return _server != null ? ErrorCodes.NoError : ErrorCodes.GenericError;
        }

        public void DestroyData()
        {
            // Disconnect runs before _server is cleared because it needs _server to reach the
            // channels.
            Disconnect();
            _server = null;
        }

        public ErrorCodes Connect()
        {
            if (_server == null || _server.ChanList == null)
                return ErrorCodes.GenericError;
            foreach (AbstractChannel chan in _server.ChanList)
            {
                // Every Connect gives each channel a new magazine and replaces any previous one.
                chan.SetToolMagazin(new AbstractToolMagazin(chan));
            }
            return ErrorCodes.NoError;
        }

        public void Disconnect()
        {
            if (_server == null || _server.ChanList == null)
                return;
            foreach (AbstractChannel chan in _server.ChanList)
            {
                chan.SetToolMagazin(null);
            }
        }
    }
}
