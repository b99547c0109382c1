using System;
using System.IO.Ports;
using System.Threading;
using NativeOpPanel;
using EvvaVo;
using PcNcOpPortReader;

namespace NativeOpPanel
{
    /// <summary>
    /// Polls the panel like NativeOpPanel, but only raises OnKeyPressedAfterDisconnect on a new
    /// press and never talks to the server.
    /// </summary>
    public class DisconnectedOpPanel : IOpPanel2
    {
        public event EventHandler<EventArgs> OnKeyPressedAfterDisconnect;
        protected IOpReader _opPortReader;               // port reader object
        private OpPanelPortSettings _portSettings; // port settings
        private bool _bPortInit;

        protected AbstractServer _server;              // PC NC server
        protected static Mutex _mutex;                 // for thread-safe access
        protected Thread _pullingThread;               // object for pulling thread
        private bool _threadStarted;                   // is pulling thread started
        private bool _isShown;                         // is panel already started
        protected bool _exitedThread;                  // true to weg to exit pulling thread

        /// <summary>
        /// Only OpPanelType.OP_ROBOKON creates a reader; for any other type _opPortReader stays null, yet
        /// _bPortInit is still set and Init will fail on the null reader.
        /// </summary>
        public void SetOpPanelSettings(OpPanelType panelType, string stPortName, uint portSpeed, Parity portParity, byte portStop, byte dataBits, uint portTimeout, uint startPortTimeout)
        {
            // create op panel port reader object, depending on its type
            if (panelType == OpPanelType.OP_ROBOKON)
            {
                _opPortReader = new PcNcOpPortReader.PcNcOpPortReader();

                _portSettings.PanelType = panelType;
                _portSettings.PortName = stPortName;
                _portSettings.PortSpeed = (int)portSpeed;
                _portSettings.PortStop = (StopBits)portStop;
                _portSettings.PortDataBits = dataBits;
                _portSettings.PortTimeout = (int)portTimeout;
                _portSettings.StartPortTimeout = (int)startPortTimeout;
                _portSettings.PortParity = portParity;
            }
            // Settings are pushed to the reader later, in CheckConnection, and only when name,
            // speed and data bits are all non-empty.
            _bPortInit = true;
        }

        // Init user panel
        // - server - PC NC server object
        public ErrorCodes Init(AbstractServer server)
        {
            // remember server in local variable
            _server = server;

            // check if server isn't created
            if (_server == null)
            {
                return ErrorCodes.GenericError;
            }

            // check connection
            if (CheckConnection() != ReaderErrorCodes.NO_ERROR)
            {
                return ErrorCodes.GenericError;
            }

            // create pulling thread
            _mutex = new Mutex();

            // The thread is created here but started only by ShowPanel, so Init must run before
            // ShowPanel.
            _pullingThread = new Thread(DisconnectedPanelPullingThreadProc);
            if (_pullingThread == null)
            {
                return ErrorCodes.GenericError;
            }

            // connect to port
            if (!_opPortReader.Connect())
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // show panel
        public void ShowPanel()
        {
            // if this is the first call of this method
            // then start new thread and switch on the
            // pulling mode
            if (!_threadStarted)
            {
                // The panel itself is passed as the thread argument; the thread proc does nothing
                // if it is not a DisconnectedOpPanel.
                _pullingThread.Start(this);
                _threadStarted = true;
            }
            else if (!_isShown)
            {   // startus thread
                // This release pairs with a Lock taken when the panel was hidden; this class has
                // no HidePanel of its own, so a shown panel's later calls release nothing.
                Unlock();
            }
            _isShown = true;
        }

        protected void Lock()
        {
            _mutex.WaitOne();
        }

        protected void Unlock()
        {
            _mutex.ReleaseMutex();
        }

        // pulling thread method
        private void DisconnectedPanelPullingThreadProc(object data)
        {
            DisconnectedOpPanel my = data as DisconnectedOpPanel;
            if (my != null)
            {
                PcNcDebugConstants.TraceThreadInfo("OP Panel  - DisconnectedPanelPullingThreadProc() - begin");
                // Starts with eight zeroed keys, so any key already pressed on the first read
                // counts as a new press.
                OPKeys prev_opkeys = new OPKeys();
                prev_opkeys.FKeys = new Key[8];
                prev_opkeys.MKeys = new Key[8];
                try
                {
                    while (true)
                    {
                        // The mutex is held for one whole poll; a thread that holds it stops
                        // polling.
                        my.Lock();
                        // Exit is checked while holding the mutex, and the loop leaves without
                        // releasing it.
                        if (_exitedThread)
                        {
                            break;
                        }
                        OPKeys curr_opkeys = new OPKeys();
                        curr_opkeys.FKeys = new Key[8];
                        curr_opkeys.MKeys = new Key[8];
                        if (_opPortReader.ReadButtonData(ref curr_opkeys) == ReaderErrorCodes.NO_ERROR)
                        {
                            // Disconnected panel passes F keys as M keys also TO support custom sca bar                            
                            for (byte i = 0; i < 8; i++)
                            {
                                // if key is pressed
                                if (prev_opkeys.FKeys[i]._changed != curr_opkeys.FKeys[i]._changed && curr_opkeys.FKeys[i]._pressed)
                                {
                                    // Fires only when the change toggle flips and the key is down,
                                    // so releases are never reported; the event throws if no
                                    // handler is attached, and the outer catch then ends the
                                    // thread.
                                    OnKeyPressedAfterDisconnect.Invoke(this,
                                                       new FKeyEventArgs(i, 0, 0, KeyStateFlags.Empty, 0));
                                }

                                // if key is pressed
                                if (prev_opkeys.MKeys[i]._changed != curr_opkeys.MKeys[i]._changed && curr_opkeys.MKeys[i]._pressed)
                                {
                                    // M keys use the same index range 0..7 and the same press-only
                                    // rule as F keys.
                                    OnKeyPressedAfterDisconnect.Invoke(this,
                                                       new MKeyEventArgs(i, 0, 0, KeyStateFlags.Empty, 0));
                                }
                            }
                            // Only a successful read updates the previous state, so a press is
                            // raised once, when its change toggle flips.
                            prev_opkeys = curr_opkeys;
                        }

                        my.Unlock();
                        // sleep between two pollings
                        Thread.Sleep(100);
                    }
                }
                catch (Exception ex)
                {
                    // A poll that throws ends polling. Unless the panel is being destroyed, the
                    // failure is logged and the mutex the poll holds is released, so it is not
                    // left abandoned.
                    if (!_exitedThread)
                    {
                        Logger.LogException(ex);
                        my.Unlock();
                    }
                }
            }
        }

        // destroy op panel
        public void Destroy()
        {
            if (_threadStarted)
            {
                _exitedThread = true;
                // Gives the polling thread up to three polls to see the exit flag before the mutex
                // is closed.
                Thread.Sleep(300);
                if (!_isShown)
                {
                    // When the panel is hidden the mutex was locked by the caller, so it is
                    // released here before closing.
                    _mutex.ReleaseMutex();
                }
                _mutex.Close();
                if (_pullingThread.IsAlive)
                {
                    // Aborts the thread if it is still blocked in a read or a wait after the grace
                    // period.
                    _pullingThread.Abort();
                }
                _opPortReader.Disconnect();
            }
        }

        // Check connection to the port panel
        // Return:
        // NO_ERROR	- connected
        // other - disconnected
        public ReaderErrorCodes CheckConnection()
        {
            ReaderErrorCodes code;

            try
            {
                // set settings to port reader
                if ((_bPortInit) && (_portSettings.PortName!=string.Empty) && (_portSettings.PortSpeed!=0) && 
                    (_portSettings.PortDataBits != 0))
                {
                    _opPortReader.SetSettings(_portSettings);
                }

                // connect to port panel
                if (!_opPortReader.Connect())
                {
                    return ReaderErrorCodes.PORT_NOT_CONNECTED;
                }

                if (_opPortReader.CheckConnection())
                {
                    code = ReaderErrorCodes.NO_ERROR;
                }
                else
                {
                    code = ReaderErrorCodes.CONNECTION_WAS_LOST;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the reader is reported as a lost connection instead of being
                // thrown.
                System.Diagnostics.Trace.WriteLine("EXCEPTION: " + ex.Message);
                code = ReaderErrorCodes.CONNECTION_WAS_LOST;
            }

            return code;
        }
    }
}
