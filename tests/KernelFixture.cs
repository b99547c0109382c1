using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using EvvaVo;
using PcNcCommClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests that need the NC kernel put [Collection("Kernel")] on their class and take a
    /// KernelFixture in their constructor: the stand-in then runs once for all of them.
    /// </summary>
    [CollectionDefinition("Kernel")]
    public class KernelCollection : ICollectionFixture<KernelFixture>
    {
    }

    /// <summary>
    /// Starts the NC kernel stand-in (mono stubs/WinNc/bin/Debug/WinNc.exe) with its NC files in a
    /// fresh temp folder, waits until it listens on 127.0.0.1:55555, and kills it by its process id
    /// at the end. Connect gives a client joined to it the way the terminal's ConnectionManager does.
    /// </summary>
    public class KernelFixture : IDisposable
    {
        public const string Host = "127.0.0.1";

        /// <summary>
        /// Host folder of the NC file system (the top /NC).
        /// </summary>
        public readonly string NcRoot;

        readonly Process shell;
        readonly int pid;
        readonly StringBuilder output = new StringBuilder();

        public KernelFixture()
        {
            // A kernel left from another run would answer in place of this one.
            if (!WaitFor(PortFree, 60000))
                throw new InvalidOperationException("127.0.0.1:" + PcNcConstants.SyncPortNum + " is taken by another process");
            string exe = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(KernelFixture).Assembly.Location),
                "..", "..", "stubs", "WinNc", "bin", "Debug", "WinNc.exe"));
            NcRoot = Path.Combine(Path.GetTempPath(), "WinNc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(NcRoot);
            // Started through a shell that waits for it: mono names its own child processes by
            // their full path, so only a process that is not our child is found as WinNc
            // (ProcessUtilites.IsNcExist). The shell gives the kernel's process id on stderr.
            shell = new Process();
            shell.StartInfo = new ProcessStartInfo("/bin/sh", "-c 'mono \"" + exe + "\" \"" + NcRoot + "\" 2>&1 & echo $! >&2; wait'")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            shell.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            shell.Start();
            shell.BeginOutputReadLine();
            pid = int.Parse(shell.StandardError.ReadLine());
            // It says where it listens once both of its ports accept.
            if (!WaitFor(() => shell.HasExited || Output.Contains("WinNc stand-in: " + Host), 30000) || shell.HasExited)
            {
                Dispose();
                throw new InvalidOperationException("The kernel stand-in did not start: " + Output);
            }
        }

        /// <summary>
        /// What the stand-in wrote so far (it logs every request that it refuses).
        /// </summary>
        public string Output
        {
            get { lock (output) return output.ToString(); }
        }

        static bool WaitFor(Func<bool> condition, int timeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Whether nothing listens on the kernel's port (tried by binding it, so that no other
        /// kernel sees a connection).
        /// </summary>
        static bool PortFree()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, PcNcConstants.SyncPortNum);
            try
            {
                probe.Start();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
            finally
            {
                probe.Stop();
            }
        }

        /// <summary>
        /// A client connected to the stand-in as ConnectionManager.InternalConnect makes it; fails
        /// the test when InitServer does not succeed. Give it back with Disconnect.
        /// </summary>
        public AbstractCommClient Connect()
        {
            AbstractCommClient client = new AbstractCommClient(new AbstractCommTcpClient());
            client.AsyncConnect = true;
            client.TargetName = Host;
            Assert.Equal(ErrorCodes.NoError, client.InitServer());
            return client;
        }

        /// <summary>
        /// Closes the client as ConnectionManager.InternalDisconnect does.
        /// </summary>
        public static void Disconnect(AbstractCommClient client)
        {
            if (client.NcClient != null)
            {
                client.NcClient.Disconnect();
                client.NcClient.DestroyData();
            }
            client.DestroyServer();
        }

        public void Dispose()
        {
            try
            {
                Process.GetProcessById(pid).Kill();
            }
            catch (ArgumentException)
            {
                // already gone
            }
            shell.WaitForExit(10000);
            shell.Dispose();
            try
            {
                Directory.Delete(NcRoot, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
