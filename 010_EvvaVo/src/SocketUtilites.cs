/*
 * Socket helpers built around blocking calls. Receive hands DirectReceive to a background Task and
 * keeps the calling thread responsive by sleeping in 50 ms slices and pumping messages. An
 * optional AbstractSession is told when a timed receive starts, how far it has progressed and when
 * it ends. WaitData polls a raw Socket for pending bytes, and the buffer-size helpers turn socket
 * exceptions into logged 0 or false results. DirectReceive is the single place that calls
 * NcSocket.Receive and maps its outcome to ErrorCodes.
 */
namespace EvvaVo
{
    using System;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Linq.Expressions;
    using System.Diagnostics;

    public class SocketUtilites
    {
        public static int Receive(NcSocket socket, byte[] data, AbstractSession session, out ErrorCodes error)
        {
            error = ErrorCodes.NullPointer;
            if (socket == null)
            {
                return 0;
            }

            // err is written inside the task and copied to error only after the task has
            // completed.
            ErrorCodes err = ErrorCodes.NullPointer;
            // Вызовем функцию в отдельной задаче полностью дабы не блокировать поток
            var task = new Task<int>(() => {
                return SocketUtilites.DirectReceive(socket, data, out err);
            });

            task.Start();

            int time_out = socket.ReceiveTimeout;

            int _time_out = time_out;
            // Этот параметр отвечает за то - использует ли функция асинк. вызов
            bool _async = false;
            // Относится к session, если 0 то сессия для текущего сокета не определена
            Guid sguid = new Guid();
            // Время, в течение которого выдается запрос. Каждые 'sleep_time' мы отображаем прогресс
            // выданных данных, что нужно для слежения со стороны юзера
            const int sleep_time = 50;
            while (!task.IsCompleted)
            {
                Thread.Sleep(sleep_time);
                NcApplication.DoEvents();
                // The session is opened on the first pass where the receive is still pending and
                // ReceiveTimeout is positive; with no timeout the loop waits for the task
                // indefinitely and reports nothing.
                if (!_async && !task.IsCompleted && (socket.ReceiveTimeout > 0))
                {
                    _async = true;
                    if (session != null)
                    {
                        session.StartOfSession(SessionReasons.Receive, sguid);
                    }
                }
                if (_async)
                {
                    // Each slice counts against ReceiveTimeout; with 1000 ms the countdown goes
                    // 950, 900 and so on, and turns negative on the 21st slice, roughly 1050 ms
                    // in.
                    _time_out -= sleep_time;
                    if (_time_out < 0)
                    {
                        // Выход по таймауту, т.е. это ошибка
                        if (session != null)
                        {
                            session.EndOfSession(sguid);
                        }
                        // On this path error keeps NullPointer, and the background receive keeps
                        // running and can still write into data afterwards.
                        return 0;
                    }
                    if (session != null)
                    {
                        // Reports total and elapsed milliseconds; after four slices of a 1000 ms
                        // timeout this is (1000, 200).
                        session.UpdateSessionState(sguid, (uint)time_out, (uint)(time_out - _time_out));
                    }
                }
            }

            if (_async)
            {
                if (session != null)
                {
                    session.EndOfSession(sguid);
                }
            }
            error = err;
            // Reading Result does not block here because the loop only ends once the task has
            // completed.
            return task.Result;
        }
        public static bool WaitData(System.Net.Sockets.Socket socket)
        {
            if (socket is null)
            {
                return false;
            }
            int all_timeout = socket.ReceiveTimeout;
            // A ReceiveTimeout of zero or less disables the deadline below.
            bool wait_forever = all_timeout <= 0;

            // насколько часто будем слать запрос
            int interval_ms = all_timeout / 10000;
            if (interval_ms < 1)
            {
                interval_ms = 1;
            }

            bool data_available = false;
            int current_time = 0;
            while (true)
            {
                try
                {
                    if (socket != null && socket.Connected == true)
                    {
                        // An exception from Available is logged and counted as no data, and the
                        // loop keeps polling.
                        data_available = socket.Available > 0;
                    }
                    else
                    {
                        // A disconnected socket ends the wait with false after a fixed half-second
                        // pause.
                        Thread.Sleep(500);
                        data_available = false;
                        break;
                    }
                }
                catch (Exception e1)
                {
                    Logger.LogException(e1);
                    data_available = false;
                }

                if (data_available)
                {
                    break;
                }
                Thread.Sleep(interval_ms);
                // A zero ReceiveTimeout means waiting until data arrives or the socket disconnects.
                all_timeout -= interval_ms;
                if (all_timeout < 0 && !wait_forever)
                {
                    break;
                }
                // From the 101st poll on, the interval settles at 25 ms, so the fast initial
                // polling only covers the start of the wait.
                ++current_time;
                if (current_time > 200)
                {
                    interval_ms = 50;
                }
                if (current_time > 100)
                {
                    interval_ms = 25;
                }
            }
            return data_available;
        }
        public static int DirectReceive(NcSocket socket, byte[] data, out ErrorCodes error)
        {
            error = ErrorCodes.NullPointer;
            // A missing or disposed socket or an empty buffer returns 0 with NullPointer, unlike a
            // received length of 0, which comes back with NoError.
            if (data == null || data.Length == 0 || socket == null || socket.IsDisposed)
            {
                return 0;
            }
            int result = 0;
            try
            {
                result = socket.Receive(data, data.Length, System.Net.Sockets.SocketFlags.None);
                if (result > data.Length)
                {
                    error = ErrorCodes.TooBigOutData;
                }
                else
                {
                    error = ErrorCodes.NoError;
                }
            }
            catch (Exception ex1)
            {
                // The exception is logged both to Logger and to Trace and reported as length 0
                // with ExceptionError instead of propagating into the task.
                Logger.LogException(ex1);
                Trace.TraceError(ex1.ToString());
                result = 0;
                error = ErrorCodes.ExceptionError;
            }
            return result;
        }
        public static int GetBufferSize(System.Net.Sockets.Socket socket, bool read)
        {
            if (socket == null)
            {
                return 0;
            }
            try
            {
                // 0 is returned both for a null socket and for an exception while reading the
                // option.
                return read ? socket.ReceiveBufferSize : socket.SendBufferSize;
            }
            catch (Exception e1)
            {
                Logger.LogException(e1);
                return 0;
            }
        }
        public static bool SetBufferSize(System.Net.Sockets.Socket socket, bool read, int size)
        {
            if (socket == null)
            {
                return false;
            }
            try
            {
                if (read)
                {
                    // A negative size throws ArgumentOutOfRangeException, which is logged and
                    // turned into false.
                    socket.ReceiveBufferSize = size;
                }
                else
                {
                    socket.SendBufferSize = size;
                }
            }
            catch (Exception e1)
            {
                Logger.LogException(e1);
                return false;
            }
            return true;

        }
        /// <summary>
        /// Its signature matches DirectReceive, so that method can be bound to it.
        /// </summary>
        public delegate int DlgAsyncReceive(NcSocket socket, byte[] data, out ErrorCodes error);
    }
}
