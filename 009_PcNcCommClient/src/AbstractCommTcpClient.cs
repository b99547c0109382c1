/*
 * Keeps a two-socket TCP link to an NC target process: a sync socket for request/response
 * exchanges, and an async socket that a background thread reads for messages pushed by the server
 * and passes on through AsyncDataReceived. Connect runs a fixed handshake on the sync socket,
 * learns the async port and the framing version from it, and then starts the thread. SendSync
 * allows one exchange at a time under _send_sync_locker. When either channel breaks,
 * AsyncDisconnect runs OnClientExit on a task, which raises ServerExit and then Disconnect.
 * connectState moves Disconnected, ConnectInProgress, Connected, DisconnectInProgress,
 * Disconnected, and each step raises ChangeConnectState.
 */
using System;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Threading;
using System.Diagnostics;
using System.Runtime.Remoting.Contexts;
using EvvaVo;
using System.Runtime.InteropServices;
using System.Security.Policy;


namespace PcNcCommClient
{
	public class AbstractCommTcpClient : INcClient, IDisposable
	{
		#region TCP Interface data

		/// <summary>
		/// Carries the connect handshake and every request/response exchange; InternalConnect
		/// creates it, and InternalDisconnect closes it while holding _send_sync_locker.
		/// </summary>
		private NcSocket SyncSocket;
		/// <summary>
		/// Read only by the background thread; its port comes from the second 4-byte value of the
		/// handshake.
		/// </summary>
		private NcSocket AsyncSocket;
		/// <summary>
		/// Set to a fixed value by each InternalConnect call before the sync socket connects.
		/// </summary>
		private int SyncPort;
		private int AsyncPort;
		/// <summary>
		/// Third 4-byte value received during the handshake, read after the async socket has
		/// connected.
		/// </summary>
		private int UDPPortNum;

		/// <summary>
		/// Lets only one request/response exchange use the sync socket at a time;
		/// InternalDisconnect also takes it so the socket is not closed in the middle of an
		/// exchange.
		/// </summary>
		protected Object _send_sync_locker;

		/// <summary>
		/// A new source is made on each successful handshake and disposed in InternalDisconnect;
		/// its token is the thread's only stop signal apart from the thread's own exit conditions.
		/// </summary>
		private System.Threading.CancellationTokenSource AsyncSocketThreadCancel;
		private System.Threading.Thread AsyncSocketThread;

		/// <summary>
		/// 0 before any connect, the value assigned by the server after a handshake, and -1 when
		/// the server refuses or when starting the thread fails.
		/// </summary>
		protected int _clientID;

		/// <summary>
		/// Change it only through InternalChangeConnectState, so that subscribers hear every
		/// transition.
		/// </summary>
		protected ConnectStates connectState;

		protected AbstractSession session;

		/// <summary>
		/// Filled in by ProcessUtilites.IsNcExist during connect and reset to false after a
		/// successful Disconnect.
		/// </summary>
		protected bool onLocalHost;
		protected object _debug_obj;

		/// <summary>
		/// Stays 0 when the ready message is shorter than NcCommClientData_t; InternalReceiveSync
		/// uses it to pick raw reads (below 2) or length-prefixed frames (2 and up).
		/// </summary>
		protected uint _commVersion;

		#endregion //TCP Interface data

		public AbstractCommTcpClient()
		{
			_socket_mutex = new Mutex();

			_send_sync_locker = new Object();

			_clientID = 0;
			connectState = ConnectStates.Disconnected;
			session = null;
			onLocalHost = false;
			_debug_obj = null;
			_commVersion = 0;
		}

		public object DbgObject
		{
			get
			{
				return _debug_obj;
			}

			set
			{
				_debug_obj = value;
			}
		}

		public bool LocalHost
		{
			get
			{
				return onLocalHost;
			}
		}

		public uint CommVersion
		{
			get { return _commVersion;}
		}
		
		/// <summary>
		/// Checks only the socket itself, not connectState, so it can be true while a disconnect is
		/// in progress.
		/// </summary>
		public bool IsSyncSocketAvailable	
		{
			get
			{
				if (SyncSocket != null && SyncSocket.Connected != false)
				{
					return true;
				}

				return false;
			}
		}

		public AbstractSession Session
		{
			get
			{
				return session;
			}
			set
			{
				session = value;
			}
		}

		#region Connection management
		/// <summary>
		/// A repeated state is ignored, so handlers see each change once. Any exception a handler
		/// throws is logged and swallowed, and the new state stays in place.
		/// </summary>
		protected virtual void InternalChangeConnectState(ConnectStates newState)
		{
			if (connectState == newState)
			{
				return;
			}

			connectState = newState;

			try
			{
				if (ChangeConnectState != null)
				{
					ChangeConnectState(this, new ChangeConnectStateArgs(connectState));
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		public ConnectStates ConnectState
		{
			get
			{
				return connectState;
			}
		}

		/// <summary>
		/// A client that is already Connected is disconnected first, so calling Connect again
		/// reconnects. If the state is still not Disconnected after that, for example because
		/// Disconnect fell back to Connected, the call is refused. When InternalConnect fails, the
		/// state returns to Disconnected and its error code is passed on.
		/// </summary>
		public virtual ErrorCodes Connect(string targetName, out int clientID)
		{
			Logger.Trace("AbstractCommTcpClientLink::Connect", "connecting target at '" + targetName + "'...");
			// Clears this shared debug value at each connect attempt.
			PcNcDebugConstants.max_cur_kernel_op_wait_ms = 0;
			clientID = -1;

			if (ConnectState == ConnectStates.Connected)
			{
				Disconnect();
			}

			if (ConnectState != ConnectStates.Disconnected)
			{
				Logger.Trace("AbstractCommTcpClientLink::Connect", "... can't connect - not in disconnected state");
				return ErrorCodes.TransferError;
			}

			InternalChangeConnectState(ConnectStates.ConnectInProgress);

			ErrorCodes error = InternalConnect(targetName, out clientID);
			if (error != ErrorCodes.NoError)
			{
				Logger.Trace("AbstractCommTcpClientLink::Connect", "... can't connect - seting state to Disconnected");
				InternalChangeConnectState(ConnectStates.Disconnected);
				return error;
			}

			InternalChangeConnectState(ConnectStates.Connected);
			Logger.Trace("AbstractCommTcpClientLink::Connect", "... connected successfully!");

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The steps must match the server's order: connect the sync socket, read the 4-byte client
		/// ID (-1 means refused), read the 4-byte async port, connect the async socket, read the
		/// 4-byte UDP port, read the ready message and its optional version, then start the receive
		/// thread. Every failure returns early. The out clientID is set only when all steps
		/// succeed.
		/// </summary>
		public virtual ErrorCodes InternalConnect(string targetName, out int clientID)
		{
			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "starting...");
			clientID = -1;
			SyncPort = 55555;

			int recvResult = 0;
			ErrorCodes error = ErrorCodes.NoError;

			// Fails fast when no target process is found; onLocalHost is set as a side effect.
			if (ProcessUtilites.IsNcExist(targetName, out onLocalHost) == false)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed. Target process not exists.");
				return ErrorCodes.TransferError;
			}

			//строим синхронный метод для SyncSocket
			try
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... creating sync socket ...");
				SyncSocket = new NcSocket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				Trace.TraceError("Не получилось создать синхронный сокет");
				Trace.TraceError(e.ToString());
				return ErrorCodes.TransferError;
			}

			DateTime dt = DateTime.Now;
			long elapsed_ms = 0;

			// Each attempt reapplies the socket options and connects. A failed attempt sleeps
			// syncTimeout_ms, and elapsed is then measured from dt. With max_connect_wait_ms 3000
			// and syncTimeout_ms 1000, the attempts start at about 0, 1000, 2000 and 3000 ms, plus
			// the time each blocking Connect takes.
			while (elapsed_ms <= PcNcConstants.max_connect_wait_ms)
			{
				NcApplication.DoEvents();
				try
				{
					Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... connecting sync socket ...");
					SyncSocket.ReceiveBufferSize = 65536;
					SyncSocket.ReceiveTimeout = PcNcConstants.syncTimeout_ms;
					SyncSocket.SendBufferSize = 65536;
					SyncSocket.SendTimeout = PcNcConstants.syncTimeout_ms;
					SyncSocket.NoDelay = true;
					SyncSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
					SyncSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.TypeOfService, 0xd0);
					// A refused or unreachable target throws here; the catch logs it and the loop
					// tries again.
					SyncSocket.Connect(targetName, SyncPort);
					if (SyncSocket.Connected)
					{
						break;
					}
				}
				catch (Exception e)
				{
					Logger.LogException(e);
					Trace.TraceError("Не удалось выполнить Connect() для SincSocket");
					Trace.TraceError(e.ToString());
				}

				Thread.Sleep(PcNcConstants.syncTimeout_ms);
				elapsed_ms = (DateTime.Now.Ticks - dt.Ticks) / TimeSpan.TicksPerMillisecond;
			}

			// Reached when the wait ran out without a connected socket.
			if (SyncSocket.Connected == false)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... connecting failed, timeout elapsed");
				Trace.TraceError("Не удалось выполнить Connect() для SincSocket");
				return ErrorCodes.TransferError;
			}

			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... connected ...");

			// получаем clientGUID - подтверждение успешного подключения
			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... retrieving clientGUID ...");
			byte[] bufferClientGUID = new byte[4];
			// A read shorter than 4 bytes fails the handshake, because the byte count must equal
			// the buffer length.
			recvResult = SocketUtilites.Receive(SyncSocket, bufferClientGUID, session, out error);
			if (error != ErrorCodes.NoError)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Can't receive data");
				return error;
			}

			if (recvResult != bufferClientGUID.Length)
			{
				Trace.TraceError("Не удалось получить ClientGUID");
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Data size mismatch");
				return ErrorCodes.TransferError;
			}

			// BitConverter reads in the local machine's byte order; -1 is the server's refusal
			// marker.
			_clientID = BitConverter.ToInt32(bufferClientGUID, 0);
			if (_clientID == (-1))
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Server refuses a connection");
				Trace.TraceInformation("Подключение отвергнуто сервером");
				return ErrorCodes.TransferError;
			}

			// получаем номер асинхронного порта
			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... retrieving async port number ...");
			byte[] bufferAsyncPort = new byte[4];
			recvResult = SocketUtilites.Receive(SyncSocket, bufferAsyncPort, session, out error);
			if (error != ErrorCodes.NoError)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Can't receive data");
				return error;
			}

			if (recvResult != bufferAsyncPort.Length)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Data size mismatch");
				Trace.TraceError("Не удалось получить номер асинхронного порта");
				return ErrorCodes.TransferError;
			}
			AsyncPort = BitConverter.ToInt32(bufferAsyncPort, 0);

			//строим синхронный метод для AsyncSocket
			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... creating async socket ...");

			try
			{
				AsyncSocket = new NcSocket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				Trace.TraceError("Не удалось создать AsincSoket");
				Trace.TraceError(e.ToString());
				return ErrorCodes.TransferError;
			}

			//коннектимся
			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... connecting async socket ...");
			// The async socket gets only one attempt, with no retry loop. An exception returns
			// GenericError, while a socket that is simply not connected returns TransferError.
			try
			{
				AsyncSocket.ReceiveBufferSize = 65536;
				AsyncSocket.ReceiveTimeout = PcNcConstants.asyncTimeout_ms;
				AsyncSocket.SendBufferSize = 65536;
				AsyncSocket.SendTimeout = PcNcConstants.asyncTimeout_ms;
				AsyncSocket.NoDelay = true;
				SyncSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
				AsyncSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.TypeOfService, 0xd0);
				AsyncSocket.Connect(targetName, AsyncPort);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				Trace.TraceError("Не удалось выполнить Connect() для AsincSoket");
				Trace.TraceError(e.ToString());
				return ErrorCodes.GenericError;
			}

			if (AsyncSocket.Connected == false)
			{
				Trace.TraceError("Не удалось выполнить Connect() для AsincSoket");
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Can't connect");
				return ErrorCodes.TransferError;
			}

			// получаем номер UDP порта
			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... retrieving UDP port number ...");
			byte[] bufferUDPPort = new byte[4];
			// This value is read on the sync socket only after the async socket has connected, so
			// the order of reads here has to stay as it is.
			recvResult = SocketUtilites.Receive(SyncSocket, bufferUDPPort, session, out error);
			if (error != ErrorCodes.NoError)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Can' receive data");
				return error;
			}

			if (recvResult != bufferUDPPort.Length)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Data size mismatch");
				Trace.TraceError("Не удалось получить номер UDP порта");
				return ErrorCodes.TransferError;
			}
			UDPPortNum = BitConverter.ToInt32(bufferUDPPort, 0);

			// ожидаем сообщение о том, что всё нормально
			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... waiting for server ready ...");
			// Any non-empty reply counts as the server-ready answer; only its length decides
			// whether a version structure can be parsed from it.
			byte[] tmpbuf = new byte[PcNcConstants.TransmitBufferSize];
			recvResult = SocketUtilites.Receive(SyncSocket, tmpbuf, session, out error);
			if (error != ErrorCodes.NoError)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Can't receive data");
				return error;
			}

			if (recvResult == 0)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Server not answered");
				Trace.TraceError("Не удалось получить подтверждение готовности сервера");
				return ErrorCodes.TransferError;
			}

			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... retrieving communication version ...");
			try
			{
				NcCommClientData_t cdata = new NcCommClientData_t();
				// Example: a 1-byte ready reply is shorter than the structure, so the version is 0
				// and InternalReceiveSync uses single raw reads.
				if (recvResult < System.Runtime.InteropServices.Marshal.SizeOf(cdata))
				{
					_commVersion = 0;
				}
				else
				{
					error = MarshalHelper.ByteArrayToStruct<NcCommClientData_t>(tmpbuf, 0, ref cdata);
					if (error != ErrorCodes.NoError)
					{
						Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Can't marshal NcCommClientData_t structure");
						return error;
					}
					_commVersion = cdata.Version;
				}

				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... communication version: " + _commVersion.ToString() + " ...");

				// строим метод, который вызывается Делегатом в потоке AsyncSocket
				Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... creating async socket thread ...");
				// The thread receives the token as its start argument and runs below normal
				// priority.
				AsyncSocketThreadCancel = new CancellationTokenSource();
				AsyncSocketThread = new System.Threading.Thread(AsincSocketThreadProc);
				if (AsyncSocketThread == null)
				{
					Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... failed! Can't create thread");
					return ErrorCodes.TransferError;
				}
				AsyncSocketThread.Priority = ThreadPriority.BelowNormal;
				AsyncSocketThread.Start(AsyncSocketThreadCancel.Token);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				// An exception while parsing or starting the thread marks the client ID -1, and
				// the out clientID keeps its -1.
				_clientID = -1;
				return ErrorCodes.GenericError;
			}

			clientID = _clientID;

			Logger.Trace("AbstractCommTcpClientLink::InternalConnect", "... success! ClientID = " + clientID.ToString());
			return ErrorCodes.NoError;
		}

		//отсоединяемся
		public virtual ErrorCodes Disconnect()
		{
			// Works only from Connected. The state is set to DisconnectInProgress first, so
			// OnClientExit and the receive thread's timeout branch see it and stop instead of
			// starting a second teardown. _socket_mutex is held around InternalDisconnect so that
			// DestroyData can wait for it. On an error the state goes back to Connected; the base
			// InternalDisconnect only ever returns NoError, so that branch matters only for
			// overrides.
			Logger.Trace("AbstractCommTcpClientLink::Disconnect", "starting ...");

			if (ConnectState != ConnectStates.Connected)
			{
				Logger.Trace("AbstractCommTcpClientLink::Disconnect", "... failed! Not connected. CurrentState = " + ConnectState.ToString());
				return ErrorCodes.TransferError;
			}

			InternalChangeConnectState(ConnectStates.DisconnectInProgress);

			if(_socket_mutex != null)
			{
				_socket_mutex.WaitOne();
			}
			ErrorCodes error = InternalDisconnect();
			if (_socket_mutex != null)
			{
				_socket_mutex.ReleaseMutex();
			}

			if (error != ErrorCodes.NoError)
			{
				Logger.Trace("AbstractCommTcpClientLink::Disconnect", "... failed! Can't disconnect. Setting Connected state");
				InternalChangeConnectState(ConnectStates.Connected);
				return ErrorCodes.TransferError;
			}

			InternalChangeConnectState(ConnectStates.Disconnected);
			// Cleared only on success, together with the Disconnected state.
			onLocalHost = false;

			Logger.Trace("AbstractCommTcpClientLink::Disconnect", "... success!");

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The receive thread is stopped first, then the async socket is closed, then the sync
		/// socket. The join allows twice asyncTimeout_ms because a cycle already inside Receive can
		/// block that long before it checks the token; for example, asyncTimeout_ms 1000 allows up
		/// to 2000 ms before Abort.
		/// </summary>
		public virtual ErrorCodes InternalDisconnect()
		{
			Logger.Trace("AbstractCommTcpClientLink::InternalDisconnect", "starting ...");

			//ожидаем закрытия потока для AsincSocket
			Logger.Trace("AbstractCommTcpClientLink::InternalDisconnect", "... waiting for Async Thread ...");
			if (AsyncSocketThreadCancel != null)
			{
				AsyncSocketThreadCancel.Cancel();
				if (AsyncSocketThread != null)
				{
					//	All threads MUST stop, take a breather, become sane again.
					if (!AsyncSocketThread.Join(PcNcConstants.asyncTimeout_ms * 2))
					{
						Logger.Trace("AbstractCommTcpClientLink::InternalDisconnect", "... aborting Async Thread ...");
						AsyncSocketThread.Abort();
					}
					AsyncSocketThread = null;
				}
				AsyncSocketThreadCancel.Dispose();
				AsyncSocketThreadCancel = null;
			}

			// Covers a thread that exists without a cancellation source, where the branch above
			// did not run.
			if (AsyncSocketThread != null && AsyncSocketThread.IsAlive == true)
			{
				//	All threads MUST stop, take a breather, become sane again.
				Logger.Trace("AbstractCommTcpClientLink::InternalDisconnect", "... aborting Async Thread ...");
				AsyncSocketThread.Abort();
			}
			AsyncSocketThread = null;

			// закрытие асинхронного сокета
			if (AsyncSocket != null
				&& !AsyncSocket.IsDisposed
				&& AsyncSocket.Connected == true)
			{
				Logger.Trace("AbstractCommTcpClientLink::InternalDisconnect", "... async socket disconnecting ...");
				try
				{
					AsyncSocket.Shutdown(SocketShutdown.Both);
					AsyncSocket.Close();
					AsyncSocket.Dispose();
				}
				catch (Exception exc)
				{
					Logger.LogException(exc);
				}
			}
			// Cleared whether or not the socket was connected and whether or not closing it threw.
			AsyncSocket = null;
			
			// закрытие синхронного сокета
			if (SyncSocket != null)
			{
				// Tracks ownership, so that the finally releases only a lock this call actually
				// took.
				bool lockTaken = false;
				try
				{
					// блокировка синхронизации передачи - чтобы никто синхронный запрос не отправлял
					if(Monitor.TryEnter(_send_sync_locker, PcNcConstants.max_send_sync_wait_ms * 2))
					{
						lockTaken = true;
						// A socket that is already disposed is skipped; a socket that is open but
						// not connected is still disposed.
						if (SyncSocket.IsDisposed == false)
						{
							if (SyncSocket.Connected == true)
							{
								Logger.Trace("AbstractCommTcpClientLink::InternalDisconnect", "... sync socket disconnecting ...");
								SyncSocket.Shutdown(SocketShutdown.Both);
								SyncSocket.Close();
							}
							SyncSocket.Dispose();
						}
					}
					else
					{
						// On this timeout the socket is not shut down here, but the finally still
						// drops the reference.
						Trace.TraceError("Ожидание объекта синхронизации вышло по таймауту");
					}
				}
				catch (Exception exc)
				{
					Logger.LogException(exc);
				}
				finally
				{
					SyncSocket = null;
					if (lockTaken)
					{
						Monitor.Exit(_send_sync_locker);
					}
				}
			}

			Logger.Trace("AbstractCommTcpClientLink::InternalDisconnect", "... success!");
			return ErrorCodes.NoError;
		}

		//передача данных 
		public virtual ErrorCodes SendSync(byte[] request, out byte[] response)
		{
			// Checks come before the lock: the request must be non-null and at most
			// TransmitBufferSize bytes, the state must be Connected, and the socket must be live.
			// Waiting for the lock is limited to max_send_sync_wait_ms and returns TimeoutError
			// when it runs out. Both the exception path and the normal path release the lock.
			response = null;
			ErrorCodes error = ErrorCodes.NoError;

			if (request == null || request.Length > PcNcConstants.TransmitBufferSize)
			{
				Trace.TraceError("Слишком много хочется послать");
				return ErrorCodes.TransferError;
			}

			if (ConnectState != ConnectStates.Connected)
			{
				Trace.TraceError("Соединение не установлено");
				return ErrorCodes.TransferError;
			}

			// проверка на существование и состояние сокета
			if (SyncSocket == null || SyncSocket.IsDisposed == true || SyncSocket.Connected != true)
			{
				Trace.TraceError("Сокет не существует");
				return ErrorCodes.TransferError;
			}

			if (Monitor.TryEnter(_send_sync_locker, PcNcConstants.max_send_sync_wait_ms) == false)
			{
				Trace.TraceError("Ожидание объекта синхронизации вышло по таймауту");
				return ErrorCodes.TimeoutError;
			}

			try
			{
				error = InternalSendSync(request, out response);
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				// The lock is released here because the normal release below is skipped on this
				// path.
				Monitor.Exit(_send_sync_locker);
				return ErrorCodes.GenericError;
			}

			Monitor.Exit(_send_sync_locker);

			return error;
		}

		/// <summary>
		/// Runs on a task so that the calling thread, often the receive thread itself, does not
		/// wait inside Disconnect. Disconnect joins the receive thread, so calling it on that
		/// thread would wait on itself until the join timed out and then abort. TryEnter does not
		/// wait, so a request that arrives while another one is running is dropped.
		/// </summary>
		public virtual void AsyncDisconnect()
		{
			Logger.Trace("AbstractCommTcpClientLink::AsyncDisconnect", "... starting");
			System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				bool lockTaken = false;
				try
				{
					Monitor.TryEnter(asyncDisconnectLock, ref lockTaken);
					if (lockTaken)
					{
						OnClientExit();
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(asyncDisconnectLock);
					}
				}
			});
		}

		private object asyncDisconnectLock = new object();

		/// <summary>
		/// A full TransmitBufferSize buffer is allocated for each call. The whole request goes out
		/// in one Send, and a partial send counts as failure. The reply is received into the buffer
		/// and then copied into an array of exactly the received length; a 10-byte reply gives a
		/// 10-byte response.
		/// </summary>
		public virtual ErrorCodes InternalSendSync(byte[] request, out byte[] response)
		{
			response = null;

			byte[] answer = null;
			try
			{
				answer = new byte[PcNcConstants.TransmitBufferSize];
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				Trace.TraceError("Некуда принимать");
				return ErrorCodes.TransferError;
			}

			int sendResult = 0;
			SocketError error = SocketError.Success;
			try
			{
				//проверка на состояние сокета
				if (SyncSocket == null || SyncSocket.Connected == false)
				{
					Trace.TraceError("Сокет не существует");
					// A missing sync socket ends the whole link in the background, not only this
					// request.
					AsyncDisconnect();
					return ErrorCodes.TransferError;
				}

				SyncSocket.SendTimeout = PcNcConstants.syncTimeout_ms;
				//отправка синхронного запроса
				sendResult = SyncSocket.Send(request, 0, request.Length, SocketFlags.None, out error);
				if (error != SocketError.Success)
				{
					Trace.TraceError("Ошибка передачи");
					return ErrorCodes.TransferError;
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				Trace.TraceError("Не получилось отправить синхронный запрос");
				Trace.TraceError(exc.ToString());
				return ErrorCodes.TransferError;
			}

			//проверка на размер переданного запроса
			if (sendResult != request.Length)
			{
				Trace.TraceError("Количество отправленных байт не совпадает с длиной буфера");
				return ErrorCodes.TransferError;
			}

			// принимаем ответ
			int rec_count = 0;
			ErrorCodes act_error = ErrorCodes.NoError;
			act_error = InternalReceiveSync(SyncSocket, ref answer, out rec_count);
			if (act_error != ErrorCodes.NoError)
			{
				return act_error;
			}

			// выделяем буфер, в который принимаем ответ
			response = new byte[rec_count];

			// копируем
			Array.Copy(answer, response, rec_count);

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Version below 2 uses one DirectReceive call, plus one retry after WaitData when it got
		/// nothing, so a reply split across TCP segments may come back partial. Version 2 and up
		/// reads a 4-byte length that counts itself, then reads until that total is reached.
		/// Example: a prefix of 14 gives a 10-byte payload copied from buf[4] into data, and
		/// rec_count becomes 10.
		/// </summary>
		protected virtual ErrorCodes InternalReceiveSync(Socket socket, ref byte[] data, out int rec_count)
		{
			rec_count = 0;
			ErrorCodes act_error = ErrorCodes.NoError;

			//проверка на состояние сокета
			if (SyncSocket.Connected == false)
			{
				return ErrorCodes.TransferError;
			}

			if (_commVersion < 2)
			{
				//приём синхронного ответа
				try
				{
					SyncSocket.ReceiveTimeout = PcNcConstants.syncTimeout_ms;
					rec_count = SocketUtilites.DirectReceive(SyncSocket, data, out act_error);
					if (act_error != ErrorCodes.NoError)
					{
						return act_error;
					}
				}
				catch (Exception exc)
				{
					Logger.LogException(exc);
					Trace.TraceError("Не получилось получить синхронный ответ");
					Trace.TraceError(exc.ToString());
					return ErrorCodes.GenericError;
				}

				if (rec_count <= 0)
				{
					if (SocketUtilites.WaitData((Socket)SyncSocket) == false)
					{
						return ErrorCodes.TransferError;
					}

					//приём синхронного ответа
					SyncSocket.ReceiveTimeout = PcNcConstants.syncTimeout_ms;
					rec_count = SocketUtilites.DirectReceive(SyncSocket, data, out act_error);
					if (act_error != ErrorCodes.NoError)
					{
						return act_error;
					}

					if (rec_count <= 0)
					{
						return ErrorCodes.TransferError;
					}
				}

				return ErrorCodes.NoError; // !!! только для старой версии !!!
			}

			// в последней версии 2 пакеты нельзя считать сразу
			// тип нового пакета - обязательно длина в первом слове
			uint wait_data_length = (uint)(sizeof(uint));
			uint rec_data_length = 0;
			uint left_data_length = wait_data_length - rec_data_length;
			byte[] buf = null;
			try
			{
				// Room for the largest allowed payload plus its prefix.
				buf = new byte[PcNcConstants.TransmitBufferSize + sizeof(uint)];
			}
			catch(Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}
			while (left_data_length > 0)
			{
				//приём синхронного ответа
				try
				{
					SyncSocket.ReceiveTimeout = PcNcConstants.syncTimeout_ms;
					SocketError err = SocketError.Success;
					// Reads at the current offset and asks for at most the missing byte count, so
					// bytes of a following frame are never taken in.
					rec_count = SyncSocket.Receive(buf, (int)(rec_data_length), (int)(left_data_length), SocketFlags.None, out err);
					if (err != SocketError.Success)
					{
						Trace.TraceError("Не получилось получить синхронный ответ");
						return ErrorCodes.TransferError;
					}

					// A zero-byte receive with no error means the peer closed the connection.
					if (rec_count <= 0)
					{
						Logger.Trace("AbstractCommTcpClientLink::InternalReceiveSync", "... sync channel socket disconnect");
						Trace.TraceError("Разрыв соединения (ошибка получения данных по синхронному каналу)");
						AsyncDisconnect();
						return ErrorCodes.TransferError;
					}

					rec_data_length += (uint)(rec_count);
					if (rec_data_length >= sizeof(uint))
					{
						// Recomputed after every read once the prefix is complete. The payload is
						// checked against both TransmitBufferSize and the caller's buffer before
						// anything is copied.
						wait_data_length = BitConverter.ToUInt32(buf, 0);
						int local_data_length = (int)wait_data_length - sizeof(uint);
						if(local_data_length > PcNcConstants.TransmitBufferSize || local_data_length > data.Length)
						{
							Logger.Trace("AbstractCommTcpClientLink::InternalReceiveSync", "... too many data to receive");
							Trace.TraceError("Слишком много данных хотим получить");
							return ErrorCodes.TransferError;
						}
					}

					left_data_length = wait_data_length - rec_data_length;
				}
				catch (Exception exc)
				{
					Logger.LogException(exc);
					Trace.TraceError("Не получилось получить синхронный ответ");
					Trace.TraceError(exc.ToString());
					return ErrorCodes.TransferError;
				}
			}

			// скопировать только ту часть, которая не относится к длине данных
			rec_count = (int)wait_data_length - sizeof(uint);
			// Skips the prefix; only the payload reaches the caller's buffer.
			Array.Copy(buf, sizeof(uint), data, 0, rec_count);

			return ErrorCodes.NoError;
		}

		//метод для Делегата на чтение асинхронных сокетов
		private void AsincSocketThreadProc(object data)
		{
			PcNcDebugConstants.TraceThreadInfo("Tcp client - AsincSocketThreadProc() - begin");
			Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc", "starting ...");

			// Start passes the token as the boxed argument. The loop ends on cancel, or when a
			// cycle reports that the link is gone.
			CancellationToken cancelToken = (CancellationToken)data;

			//буфер получения асинхронных сообщений
			byte[] ReceiveBuffer = new byte[PcNcConstants.TransmitBufferSize];

			// Counts consecutive zero-length reads across cycles and is reset by any read that
			// returns data.
			int async_error_counter = 0;

			Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc", "... entering loop ...");
			// пока сервер работает, слушаем по асинхронному подключению
			while (!cancelToken.IsCancellationRequested)
			{
				if (AsincSocketCycle(ReceiveBuffer, ref async_error_counter) == false)
				{
					break;
				}
			}
			Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc", "... exiting thread");
		}

		protected virtual bool AsincSocketCycle(byte[] ReceiveBuffer, ref int async_error_counter)
		{
			int read_size = 0;
			// Starts as a non-success value, so that a Receive call that was skipped lands in the
			// default branch rather than counting as success.
			SocketError error = SocketError.AccessDenied;
			try
			{
				// A socket that is gone ends the thread and starts the disconnect.
				if (AsyncSocket == null || AsyncSocket.IsDisposed == true)
				{
					Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc", "... socket not exists or disposed! Leaving loop ...");
					// если сокет не существует - выходим
					AsyncDisconnect();
					return false;
				}

				try
				{
					if (AsyncSocket != null && AsyncSocket.IsDisposed == false)
					{
						AsyncSocket.ReceiveTimeout = PcNcConstants.asyncTimeout_ms;
						read_size = AsyncSocket.Receive(ReceiveBuffer, 0,
							PcNcConstants.TransmitBufferSize, SocketFlags.None, out error);
					}
				}
				catch (Exception exc)
				{
					Logger.LogException(exc);
					Trace.TraceError("Разрыв соединения (исключение при приёме асинхронного сообщения)");
					AsyncDisconnect();
					return false;
				}
				// по какой-то причине иногда бывает, что errorCode = OK, но колличество считанных байт 0
				// обрабатываем это положением "если колличество считанных байт меньше или равно 0" 
				// (если колличество байт < 0 - так же не нормально, но хрен его знает почему так бывает)
				switch (error)
				{
					case SocketError.Success:
						// все ок
						break;
					// A receive timeout is normal while the link is idle. It only ends the thread
					// once the state has left Connected, which is how a disconnect in progress
					// stops the loop. On Linux (Mono) the timeout of a blocking receive is reported as WouldBlock.
					case SocketError.WouldBlock:
					case SocketError.TimedOut:
						// истёк таймаут, можно продолжать
						if (ConnectState != ConnectStates.Connected)
						{
							Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc",
								"... timeout elapsed, state: " + ConnectState.ToString() + " exiting thread");
							return false;
						}
						return true;
					// When the socket is still connected the switch falls through to the read_size
					// checks, so a failed read usually ends up as a zero-length count below.
					default:
						// в остальных случаях - труба
						if (AsyncSocket == null || AsyncSocket.IsDisposed == true)
						{
							Trace.TraceError("Разрыв соединения (нет сокета)");
							Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc", "... socket null, exiting thread");
							AsyncDisconnect();
							return false;
						}

						if (AsyncSocket.Connected == false)
						{
							Trace.TraceError("Разрыв соединения (сокет не подключен)");
							Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc", "... socket not connected, exiting thread");
							AsyncDisconnect();
							return false;
						}
						break;
				}

				if (read_size > PcNcConstants.TransmitBufferSize)
				{
					Trace.Assert(false);
				}
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
				Trace.TraceError("Не получилось получить асинхронное сообщение");
				Trace.TraceError(exc.ToString());
				Trace.TraceError("Разрыв соединения (исключение)");
				AsyncDisconnect();
				return false;
			}

			//при несоблюдении этих условий - что-то пошло не так и нам нельзя копировать в буфер передачи

			// в этом случае - удалённый клиент закрыл соединение, надо отключиться
			if (read_size <= 0)
			{
				// Example: with maxAsyncErrorCount 3, the first three consecutive empty reads are
				// only logged, and the fourth ends the link.
				async_error_counter++;
				if (async_error_counter <= PcNcConstants.maxAsyncErrorCount)
				{
					Trace.TraceError("Ошибка приёма асинхронного сообщения (нулевая длина), счётчик ошибок равен " + async_error_counter.ToString());
					return true;
				}

				Logger.Trace("AbstractCommTcpClientLink::AsincSocketThreadProc", "... many zero-length packets, exiting thread");
				Trace.TraceError("Разрыв соединения (многократная нулевая длина асинхронного сообщения)");
				AsyncDisconnect();
				return false;
			}

			async_error_counter = 0;

			byte[] Data = null;
			if (read_size <= 0)
			{
				return true;
			}

			// выделяем буфер, в который принимаем ответ
			try
			{
				// Copies exactly the received bytes, because ReceiveBuffer is reused by the next
				// cycle.
				Data = new byte[read_size];

				// копируем
				Array.Copy(ReceiveBuffer, Data, read_size);

				//дёргаем делегата - обработчика события на приём асинхронного сообщения
				FireAsyncData(Data, Data.Length);
			}
			catch (Exception exc)
			{
				// An exception from a subscriber is logged and the link stays up.
				Logger.LogException(exc);
				// если что-то в моих действиях пошло не так - не закрываем соединение
				return true;
			}
			return true;
		}
		#endregion //Connection management


		public int ClientID
		{
			get
			{
				return _clientID;
			}
		}

		#region Raise Events
		public event AsyncMessageReceived AsyncDataReceived;
		public event OnServerExit ServerExit;

		public virtual void FireServerExit()
		{
			if (ServerExit != null)
			{
				ServerExit();
			}
		}
		public virtual void FireAsyncData(byte[] newData, int bytesCount)
		{
			if (AsyncDataReceived != null)
			{
				AsyncDataReceived(this, newData);
			}
		}

		/// <summary>
		/// Subscribers hear ServerExit before the socket teardown runs. A link that this client is
		/// closing itself is no server exit: Disconnect stops the receive thread (on a busy machine
		/// by aborting it) and then closes the sockets, and the receive or send that this breaks
		/// must not start a second teardown of the client beside the one under way.
		/// </summary>
		private void OnClientExit()
		{
			if (ConnectState == ConnectStates.DisconnectInProgress || ConnectState == ConnectStates.Disconnected)
			{
				return;
			}
			FireServerExit();
			Trace.TraceInformation("Дисконнект");
			Disconnect();
		}

		public event OnChangeConnectState ChangeConnectState;

		#endregion Raise Events

		/// <summary>
		/// Held around InternalDisconnect. Once DestroyData disposes it and sets it to null,
		/// Disconnect runs without it.
		/// </summary>
		protected Mutex _socket_mutex;
		public virtual void DestroyData()
		{
			if (_socket_mutex != null)
			{
				_socket_mutex.WaitOne(1000);
				_socket_mutex.Close();
				_socket_mutex.Dispose();
				_socket_mutex = null;
			}

			Dispose();
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
