using System.Threading;
using System.Windows.Forms;
using System.Security;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Runs controller operations on a worker thread so the UI thread is not blocked.
    /// </summary>
    public class LTOHelper
    {
        /// <summary>
        /// operations run in a separate thread
        /// </summary>
        public enum LTH_OP
        {
            nop = 0, chan_reset
        }

        /// <summary>
        /// helper class for lab threading
        /// </summary>
        public class LabThreadOpHelperData
        {
            public LTH_OP op;
            public AbstractServer server;
            public int chan_num;
            //attachment for different auxiliary data
            public object arg;
        }

        /// <summary>
        /// creates and run thread for lab threading operation
        /// </summary>
        /// <param name="op">operation, e.g. LTH_OP.chan_reset</param>
        /// <param name="server">corresponding server</param>
        /// <param name="chan_num">channel number (maybe don't care)</param>
        /// <param name="arg">maybe null, depends on the operation</param>
        /// <returns>standard error code</returns>
        public static ErrorCodes RunCommand(LTH_OP op, AbstractServer server, int chan_num, object arg)
        {
            try
            {
                // Checked here so the caller gets an error code at once; the thread checks again
                // because the connection can drop before it runs.
                if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                {
                    return ErrorCodes.GenericError;
                }
                LabThreadOpHelperData data = new LabThreadOpHelperData();
                data.op = op;
                data.server = server;
                data.chan_num = chan_num;
                data.arg = arg;
                // The thread is not kept or joined, and it is a foreground thread, so an open
                // ChannelReset call can delay application exit.
                Thread thread = new Thread(new ParameterizedThreadStart(ThreadFunc));
                thread.Start(data);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }
            // NO_ERROR only means the thread started, not that the operation succeeded.
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// we run all the threaded operations in thread function
        /// so we don't block main application thread
        /// </summary>
        /// <param name="data">incoming thread data</param>
        public static void ThreadFunc(object data)
        {
            try
            {
                //incoming data after Thread.Start -> first step is to cast it
                LabThreadOpHelperData res = (LabThreadOpHelperData)data;
                // Re-checked because the connection state may have changed since RunCommand.
                if (res.server == null || res.server.NcFunctions == null || 
                    res.server.ConnectState != ConnectStates.Connected)
                {
                    return;
                }
                // nop and any other value do nothing.
                if (res.op == LTH_OP.chan_reset)
                {
                    res.server.NcFunctions.ChannelReset(res.chan_num);
                }
            }
            catch
            {
            }
        }
    }
}
