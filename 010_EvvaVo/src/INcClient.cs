/*
 * Client side of a connection to the NC server. Connect yields a client ID, and SendSync exchanges
 * request and response bytes. Asynchronous data, server exit and connection state changes arrive
 * as events.
 */
using System;

namespace EvvaVo
{
	public delegate void AsyncMessageReceived(INcClient sender, byte[] data);

	public interface INcClient
    {
		event AsyncMessageReceived AsyncDataReceived;
		event OnServerExit ServerExit;
		event OnChangeConnectState ChangeConnectState;

        ErrorCodes Connect(String targetName, out int clientID);
        ConnectStates ConnectState { get; }

        void AsyncDisconnect();
        ErrorCodes Disconnect();

        ErrorCodes SendSync(byte[] request, out byte[] response);

        void DestroyData();

        AbstractSession Session { get; set; }

        Object DbgObject { get; set; }
        UInt32 CommVersion { get; }

        Boolean IsSyncSocketAvailable { get; }
    }
}
