/*
 * Blocks the caller until a channel reaches a wanted mode or state. It polls the server's
 * NcFunctions about every 100 ms and pumps application messages between polls so the UI keeps
 * responding. Both methods return GenericError if the server is missing or not Connected, before
 * and during the wait. They pass through any error from the query itself, and return GenericError
 * once timeout_sec has elapsed or after logging an exception.
 */
using System;
using System.Threading;

namespace EvvaVo
{
    public sealed class ChannelUtilites
    {
        public static ErrorCodes WaitForChanMode(AbstractServer server, int chan_num, ChannelModes mode, int timeout_sec)
        {
            if (server == null || server.ConnectState != ConnectStates.Connected)
            {
                return ErrorCodes.GenericError;
            }
            ErrorCodes result = ErrorCodes.NoError;
            // Deadline in TickCount milliseconds; timeout_sec 3, for example, allows about 30
            // polls of 100 ms each before giving up.
            int stop_time = Environment.TickCount + timeout_sec * 1000;
            ChannelModes chan_mode = ChannelModes.Inactive;
            try
            {
                while (Environment.TickCount < stop_time)
                {
                    // Connection is rechecked on every pass because the message pump below runs
                    // other handlers on this thread between polls.
                    if (server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                    {
                        return ErrorCodes.GenericError;
                    }
                    result = server.NcFunctions.GetChannelMode(chan_num, out chan_mode);
                    if (result != ErrorCodes.NoError)
                    {
                        return result;
                    }
                    if (chan_mode == mode)
                    {
                        return ErrorCodes.NoError;
                    }
                    Thread.Sleep(100);
                    // DoEvents runs pending UI messages, so event handlers can execute
                    // re-entrantly while this method is still waiting.
                    NcApplication.DoEvents();
                }
                return ErrorCodes.GenericError;
            }
            catch (Exception e1)
            {
                Logger.LogException(e1);
            }
            return ErrorCodes.GenericError;
        }
        public static ErrorCodes WaitForChanState(AbstractServer server, int chan_num, ChannelStates state, int timeout_sec)
        {
            if (server == null || server.ConnectState != ConnectStates.Connected)
            {
                return ErrorCodes.GenericError;
            }
            ErrorCodes result = ErrorCodes.NoError;
            int stop_time = Environment.TickCount + timeout_sec * 1000;
            ChannelStates chanstate = ChannelStates.Inactive;
            int code = 0;
            try
            {
                while (Environment.TickCount < stop_time)
                {
                    if (server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                    {
                        return ErrorCodes.GenericError;
                    }
                    result = server.NcFunctions.GetChannelState(chan_num, out chanstate, out code);
                    if (result != ErrorCodes.NoError)
                    {
                        return result;
                    }
                    if (chanstate == state)
                    {
                        return ErrorCodes.NoError;
                    }
                    // An Error state ends the wait at once instead of running out the timeout; if
                    // Error itself was the wanted state, the check above has already returned
                    // NoError.
                    if (chanstate == ChannelStates.Error)
                    {
                        return ErrorCodes.GenericError;
                    }
                    Thread.Sleep(100);
                    NcApplication.DoEvents();
                }
                return ErrorCodes.GenericError;
            }
            catch (Exception e1)
            {
                Logger.LogException(e1);
            }
            return ErrorCodes.GenericError;
        }
    }
}
