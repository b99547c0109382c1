// WinNc: a plain stand-in for the NC kernel, the controller process that commands the machine
// tool's drives and that these machines lack. It is no controller: it commands no drive; a run
// only walks the program's blocks and takes their X/Y/Z words as the axes' positions. It lets the project's programs connect and work: it listens on 127.0.0.1 only (TCP
// PcNcConstants.SyncPortNum = 55555 and the async port PcNcConstants.AsyncPortNum), makes the
// handshake that 009's AbstractCommTcpClient expects, reads the requests built by EvvaVo's
// NcRequest classes and answers each from the state it keeps, so that what a client sets it reads
// back. On the async socket it sends a packet when a channel's state, mode, file position, feed
// stop, overrides or handwheels, an NC file, the clients list, the measurement state or the
// machine parameters change. Its process name under mono is WinNc, which ProcessUtilites.IsNcExist
// looks for when the target is the loopback.
// Start:  mono WinNc.exe [folder of the NC file system, default: NcFs beside WinNc.exe]
// Under mono, another process sees a mono process under the name of the runtime's file
// (mono-sgen), so on Linux WinNc.exe starts itself again in the same process (execv) through a
// copy of the runtime named WinNc beside WinNc.exe. (A mono program sees a child that it started
// itself under the full path of that copy: tests/KernelFixture.cs starts it through a shell.)
// It ends on the client's exit request (NcServerRequestType.NcExit, shut down) or on Ctrl+C; a
// reset request (NcExit, hard or soft reset) restarts it: the clients are dropped and reconnect
// to a kernel in its start state (with the files and logs that it keeps).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using EvvaVo;

namespace WinNc
{
	class Program
	{
		/// <summary>
		/// The kernel that serves new clients.
		/// </summary>
		static Kernel kernel;

		static void Main(string[] args)
		{
			RunAsWinNc(args);
			string root = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NcFs");
			kernel = new Kernel(root);
			TcpListener syncListener = new TcpListener(IPAddress.Loopback, PcNcConstants.SyncPortNum);
			TcpListener asyncListener = new TcpListener(IPAddress.Loopback, PcNcConstants.AsyncPortNum);
			syncListener.Start();
			asyncListener.Start();
			Console.CancelKeyPress += (s, e) => Environment.Exit(0);
			Console.WriteLine("WinNc stand-in: 127.0.0.1:{0} (async {1}), NC files in {2}",
				PcNcConstants.SyncPortNum, PcNcConstants.AsyncPortNum, kernel.Files.Root);
			while (true)
			{
				TcpClient client = syncListener.AcceptTcpClient();
				Kernel k = kernel;
				new Thread(() => Serve(k, client, asyncListener)) { IsBackground = true }.Start();
			}
		}

		[DllImport("libc", SetLastError = true)]
		static extern int readlink(string path, byte[] buf, int size);
		[DllImport("libc", SetLastError = true)]
		static extern int chmod(string path, int mode);
		[DllImport("libc", SetLastError = true)]
		static extern int execv(string path, string[] argv);

		static void RunAsWinNc(string[] args)
		{
			if (Type.GetType("Mono.Runtime") == null || Environment.OSVersion.Platform != PlatformID.Unix)
				return;
			byte[] buf = new byte[4096];
			int n = readlink("/proc/self/exe", buf, buf.Length);
			string runtime = n > 0 ? Encoding.UTF8.GetString(buf, 0, n) : null;
			if (runtime == null || Path.GetFileName(runtime) == "WinNc")
				return;
			string exe = Assembly.GetEntryAssembly().Location;
			string copy = Path.Combine(Path.GetDirectoryName(exe), "WinNc");
			if (!File.Exists(copy) || new FileInfo(copy).Length != new FileInfo(runtime).Length)
			{
				File.Copy(runtime, copy, true);
				chmod(copy, Convert.ToInt32("755", 8));
			}
			string[] argv = new string[args.Length + 3];
			argv[0] = copy;
			argv[1] = exe;
			args.CopyTo(argv, 2);
			execv(copy, argv);
			Console.WriteLine("WinNc stand-in: cannot start as WinNc ({0}), going on as {1}", Marshal.GetLastWin32Error(), Path.GetFileName(runtime));
		}

		static readonly object handshakeLock = new object();

		/// <summary>
		/// Handshake, in the order the client reads it: client id, async port (already listening;
		/// the client connects there next), UDP port (unused), then NcCommClientData_t with version
		/// 2, so that every reply goes length-prefixed. Then one reply per request, in order.
		/// </summary>
		static void Serve(Kernel kernel, TcpClient client, TcpListener asyncListener)
		{
			Connection c = null;
			try
			{
				client.NoDelay = true;
				NetworkStream sync = client.GetStream();
				BinaryWriter w = new BinaryWriter(sync);
				lock (handshakeLock)
				{
					int id = kernel.AddClient();
					w.Write(id);
					w.Flush();
					if (id < 0)
						return;
					c = new Connection(id);
					c.Sync = client;
					w.Write(PcNcConstants.AsyncPortNum);
					w.Flush();
					var accept = asyncListener.AcceptTcpClientAsync();
					if (!accept.Wait(PcNcConstants.syncTimeout_ms))
						return;
					c.Async = accept.Result;
					c.Async.NoDelay = true;
					kernel.AddConnection(c);
					w.Write(PcNcConstants.UDPPortNum);
					byte[] ready = new byte[Marshal.SizeOf(typeof(NcCommClientData_t))];
					Array.Copy(BitConverter.GetBytes(ready.Length), 0, ready, 0, 4);
					Array.Copy(BitConverter.GetBytes(PcNcConstants.NC_COMMUNICATION_VERSION_EX_C), 0, ready, 4, 4);
					Array.Copy(BitConverter.GetBytes(id), 0, ready, 8, 4);
					w.Write(ready);
					w.Flush();
				}
				BinaryReader r = new BinaryReader(sync);
				while (true)
				{
					byte[] head = r.ReadBytes(NcRequest.GetFixedSize());
					if (head.Length < NcRequest.GetFixedSize())
						return;
					int size = BitConverter.ToInt32(head, 0);
					byte[] body = r.ReadBytes(Math.Max(0, size - head.Length));
					byte[] packet = new byte[head.Length + body.Length];
					head.CopyTo(packet, 0);
					body.CopyTo(packet, head.Length);
					bool exit;
					byte[] reply = kernel.Handle(c, packet, out exit);
					w.Write(4 + reply.Length);
					w.Write(reply);
					w.Flush();
					if (exit)
					{
						Console.WriteLine("WinNc stand-in: exit requested by client {0}", c.Id);
						Environment.Exit(0);
					}
					if (kernel.Restarting)
					{
						kernel.Log(0, "restart requested by client " + c.Id);
						lock (handshakeLock)
							Program.kernel = new Kernel(kernel);
						kernel.CloseAll();
						return;
					}
				}
			}
			catch (IOException)
			{
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
			finally
			{
				if (c != null)
					kernel.RemoveClient(c);
				client.Close();
			}
		}
	}
}
