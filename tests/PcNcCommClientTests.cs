/*
 * Tests for the NC communication client, run against a shared kernel and against stub subclasses.
 * The kernel tests connect through the fixture, set values (channel mode, a tool, a PLC byte,
 * sensor enable, an NC file), read them back, and disconnect in finally so the next test finds the
 * kernel free. The stub tests replace single client calls with canned results to drive channel
 * reset and soft PLC reload into their failure exits. Timeouts held in static PcNcConstants fields
 * are shortened for a test and restored afterwards, since every test in the process shares them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using EvvaVo;
using PcNcCommClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Puts the class in the "Kernel" test collection, whose tests xUnit runs one after another
    /// rather than in parallel.
    /// </summary>
    [Collection("Kernel")]
    public class PcNcCommClientTests
    {
        /// <summary>
        /// Fixture that supplies Connect, Host and NcRoot for all tests here.
        /// </summary>
        readonly KernelFixture kernel;

        public PcNcCommClientTests(KernelFixture kernel)
        {
            this.kernel = kernel;
        }

        [Fact]
        public void ClientReadsBackWhatItSetInTheKernel()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                Assert.True(client.IsNcExist());
                Assert.Equal(ConnectStates.Connected, client.ConnectState);

                ChannelModes mode;
                Assert.Equal(ErrorCodes.NoError, client.SetChannelMode(1, ChannelModes.MDI));
                Assert.Equal(ErrorCodes.NoError, client.GetChannelMode(1, out mode));
                Assert.Equal(ChannelModes.MDI, mode);

                ToolParam_t tool = new ToolParam_t();
                // GetTool first fills the struct with the current entry for tool 200, so only
                // tool_number and cutting_edge_count change. SetTool edits the client's table and
                // SendToKernel pushes it. A second ToolTableData then loads from the kernel, and
                // the whole table must match.
                Assert.True(client.ToolTable.GetTool(200, ref tool));
                tool.tool_number = 200;
                tool.cutting_edge_count = 2;
                client.ToolTable.SetTool(tool, 200);
                Assert.Equal(ErrorCodes.NoError, client.ToolTable.SendToKernel());
                ToolTableData read = new ToolTableData(client);
                Assert.Equal(ErrorCodes.NoError, read.LoadFromKernel());
                Assert.True(ToolTableData.EqualTables(client.ToolTable.GetToolTable(), read.GetToolTable()));

                byte b;
                // Writes byte 3 of the PLC inputs and expects the same value on read.
                Assert.Equal(ErrorCodes.NoError, client.SetPlcByte(PlcDeviceTypes.PLC, PlcDataKinds.Input, 3, 0xA5));
                Assert.Equal(ErrorCodes.NoError, client.GetPlcByte(PlcDeviceTypes.PLC, PlcDataKinds.Input, 3, out b));
                Assert.Equal(0xA5, b);

                bool enable;
                // Toggled false then true so each direction is seen whatever the starting state;
                // the sensor is left enabled.
                Assert.Equal(ErrorCodes.NoError, client.SetSensorEnable(1, false));
                Assert.Equal(ErrorCodes.NoError, client.GetSensorEnable(1, out enable));
                Assert.False(enable);
                Assert.Equal(ErrorCodes.NoError, client.SetSensorEnable(1, true));
                Assert.Equal(ErrorCodes.NoError, client.GetSensorEnable(1, out enable));
                Assert.True(enable);

                string text = "G0 X10 Y20\r\nM30\r\n";
                string back;
                // The file is read back through the client and also straight from disk under
                // NcRoot. This shows that RootDirName_C maps to that directory and that the CRLF
                // line ends come back unchanged.
                Assert.Equal(ErrorCodes.NoError, client.FileManager.WriteNcFile(PcNcConstants.RootDirName_C + "/ClientTest.mpf", text));
                Assert.Equal(ErrorCodes.NoError, client.FileManager.ReadNcFile(PcNcConstants.RootDirName_C + "/ClientTest.mpf", out back, CancellationToken.None));
                Assert.Equal(text, back);
                Assert.Equal(text, File.ReadAllText(Path.Combine(kernel.NcRoot, "ClientTest.mpf")));
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        /// <summary>
        /// On a busy machine Disconnect aborts the receive thread in its receive, and the thread
        /// then asks for a disconnect as on a broken link: that is no server exit, and no second
        /// teardown runs beside the closing one (it broke DestroyServer's file manager teardown).
        /// </summary>
        [Fact]
        public void ReceiveBrokenByTheOwnDisconnectIsNoServerExit()
        {
            AbstractCommClient client = kernel.Connect();
            int exits = 0;
            // The handler may run on another thread, so the count uses Interlocked.
            client.ServerExit += (s, e) => Interlocked.Increment(ref exits);
            AbstractCommTcpClient link = (AbstractCommTcpClient)client.NcClient;
            // Disconnect followed by AsyncDisconnect is the request the receive thread makes after
            // its receive is broken.
            link.Disconnect();
            link.AsyncDisconnect();
            // Gives the asynchronous disconnect time to run before the teardown below.
            Thread.Sleep(500);
            link.DestroyData();
            client.DestroyServer();
            Assert.Equal(0, exits);
        }

        [Fact]
        public void RefusedRequestIsAnErrorAndTheLinkGoesOn()
        {
            AbstractCommClient client = kernel.Connect();
            try
            {
                ChannelModes mode;
                // The timing check shows the refusal arrives as an answer before syncTimeout_ms,
                // not as a timeout.
                Stopwatch sw = Stopwatch.StartNew();
                ErrorCodes ec = client.GetChannelMode(9, out mode);
                Assert.Equal(ErrorCodes.BadArgs, ec);
                Assert.True(sw.ElapsedMilliseconds < PcNcConstants.syncTimeout_ms);
                // A valid request on the same link still succeeds after the refusal.
                Assert.Equal(ErrorCodes.NoError, client.GetChannelMode(1, out mode));
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        /// <summary>
        /// A client whose channel reset is accepted and whose channel state can not be read.
        /// </summary>
        class CannedClient : AbstractCommClient
        {
            /// <summary>
            /// The TCP client is never connected; only the two overrides below are reached.
            /// </summary>
            public CannedClient() : base(new AbstractCommTcpClient()) { }

            public override ErrorCodes ChannelReset(int channelNum)
            {
                return ErrorCodes.NoError;
            }

            public override ErrorCodes GetChannelState(int channelNum, out ChannelStates state, out int version)
            {
                state = ChannelStates.Unknown;
                version = 0;
                return ErrorCodes.GenericError;
            }
        }

        class ErrorChannel : AbstractCommChannel
        {
            public ErrorChannel(AbstractCommClient client) : base(client, 1)
            {
                // Channel 1 starts in Jog mode and Error state, so the reset finds the error still
                // set.
                ChangeMode(ChannelModes.Jog, 1);
                ChangeState(ChannelStates.Error, 1);
            }

            public ErrorCodes Reset()
            {
                return InternalExecuteCommand_Reset(null);
            }
        }

        [Fact]
        public void ResetOfAChannelLeftInErrorFails()
        {
            // The reset waits up to max_ch_reset_wait_ms for the state; 200 ms keeps the test
            // short.
            int wait = PcNcConstants.max_ch_reset_wait_ms;
            PcNcConstants.max_ch_reset_wait_ms = 200;
            try
            {
                // The reset is accepted, but the state can never be read, so the result is
                // GenericError.
                Assert.Equal(ErrorCodes.GenericError, new ErrorChannel(new CannedClient()).Reset());
            }
            finally
            {
                PcNcConstants.max_ch_reset_wait_ms = wait;
            }
        }

        /// <summary>
        /// A client whose soft PLC stays in loading: commands are taken, the state reads succeed.
        /// </summary>
        class LoadingClient : AbstractCommClient
        {
            public LoadingClient() : base(new AbstractCommTcpClient()) { }

            protected override ErrorCodes SendCommandSoftPLC(SoftPlcOpCodes softPlcCommand)
            {
                return ErrorCodes.NoError;
            }

            public override ErrorCodes GetPlcModelState(out SoftPlcStates state)
            {
                state = SoftPlcStates.SOFT_PLC_PREPARE_C;
                // The state read is tied to IsConnected, so after the link drops the read fails
                // with TransferError.
                return IsConnected ? ErrorCodes.NoError : ErrorCodes.TransferError;
            }
        }

        [Fact]
        public void ReloadOfAModelThatStaysLoadingEnds()
        {
            LoadingClient client = new LoadingClient();
            client.AsyncConnect = true;
            client.TargetName = KernelFixture.Host;
            Assert.Equal(ErrorCodes.NoError, client.InitServer());
            try
            {
                // Run on a task with a 10 s wait, so a reload that never ends fails the test
                // instead of hanging it.
                Task<ErrorCodes> reload = Task.Run(() => client.ReloadModelInKernelFromBinFile());
                Assert.True(reload.Wait(10000));
                Assert.Equal(ErrorCodes.TransferError, reload.Result);
            }
            finally
            {
                KernelFixture.Disconnect(client);
            }
        }

        [Fact]
        public void ConnectWhereNothingListensFailsWithTransferError()
        {
            int wait = PcNcConstants.max_connect_wait_ms;
            // Shortens the connect wait to 500 ms; the old value is restored in finally.
            PcNcConstants.max_connect_wait_ms = 500;
            AbstractCommClient client = new AbstractCommClient(new AbstractCommTcpClient());
            try
            {
                client.TargetName = "127.0.0.2";
                Assert.Equal(ErrorCodes.TransferError, client.InitServer());
                // After the failed connect the client must report Disconnected.
                Assert.Equal(ConnectStates.Disconnected, client.ConnectState);
            }
            finally
            {
                PcNcConstants.max_connect_wait_ms = wait;
            }
        }
    }
}
