using System;
using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Параметры события изменения состояния соединения терминала с ядром
	/// </summary>
	public class ConnectEventArgs : EventArgs
	{
		public readonly ConnectStates State;
		public readonly AbstractServer Server;
		/// <summary>
		/// Попытка соединения не удалась
		/// </summary>
		public readonly bool ConnectFailure;

		public ConnectEventArgs(ConnectStates state, AbstractServer server, bool connectFailure)
		{
			State = state;
			Server = server;
			ConnectFailure = connectFailure;
		}
	}
}
