/*
 * Polls an operator panel through a port reader and forwards its F and M key changes to the PC NC
 * server, with an optional repeat for a held M key. SetOpPanelSettings must run before Init,
 * because it creates the reader that Init and CheckConnection use. Init checks and opens the
 * connection and creates, but does not start, the polling thread. ShowPanel starts that thread on
 * its first call. After that, HidePanel and ShowPanel pause and resume polling by holding and
 * releasing the shared mutex. Destroy raises the exit flag, frees the mutex and disconnects the
 * reader.
 */
using System;
using System.IO.Ports;
using System.Threading;
using EvvaVo;
using PcNcOpPortReader;

namespace NativeOpPanel
{
    public class NativeOpPanel : IOpPanel
    {
        #region Fields.

        protected AbstractServer _server;              // PC NC server
        /// <summary>
        /// Static, so it is shared by every NativeOpPanel instance, and each Init call replaces it
        /// with a new one.
        /// </summary>
        protected static Mutex _mutex;                 // for thread-safe access
        protected Thread _pullingThread;               // object for pulling thread
        private bool _threadStarted;                   // is pulling thread started
        private bool _isShown;                         // is panel already started
        /// <summary>
        /// Destroy sets this flag. The polling thread reads it only after it has taken the mutex,
        /// so a hidden panel sees it only once the mutex is released.
        /// </summary>
        protected bool _exitedThread;                  // true to weg to exit pulling thread

        protected IOpReader _opPortReader;             // port reader object
        private OpPanelPortSettings _portSettings;     // port settings
        private bool _bPortInit;

        /// <summary>
        /// When true, the polling thread keeps toggling a held M key to simulate repeated clicks.
        /// </summary>
        private bool _canMC=false;

        #endregion
        #region Own properties.

        public bool CanMultiClick
        {
            get { return _canMC; }
            set { _canMC = value; }
        }

        #endregion

        #region Constructor.
        
        public NativeOpPanel()
        {
            // _bPortInit stays false until SetOpPanelSettings runs, so CheckConnection does not
            // pass these settings to the reader before then.
            _portSettings = new OpPanelPortSettings();
        }

        #endregion

        #region Thread working with synchronization.

        protected void Lock()
        {
            // The polling thread holds the mutex for one poll, and HidePanel holds it for as long
            // as the panel is hidden.
            _mutex.WaitOne();
        }

        protected void Unlock()
        {
            // A Mutex can only be released by the thread that owns it, so a ShowPanel that follows
            // HidePanel must run on the same thread.
            _mutex.ReleaseMutex();
        }
        #endregion

        #region IOpPanel interface methods.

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
                if ((_bPortInit) && (_portSettings.PortName!=string.Empty) && (_portSettings.PortSpeed != 0) && 
                    (_portSettings.PortDataBits != 0))
                {
                    // The settings are passed on only when a port name, a nonzero speed and
                    // nonzero data bits are set. Otherwise the reader keeps the settings it
                    // already has.
                    _opPortReader.SetSettings(_portSettings);
                }

                // connect to port panel
                if (!_opPortReader.Connect())
                {
                    // A failed Connect is reported at once, and the link itself is not checked.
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
                System.Diagnostics.Trace.WriteLine("EXCEPTION: " + ex.Message);
                // Any exception thrown above maps to CONNECTION_WAS_LOST. That includes a reader
                // that SetOpPanelSettings never created.
                code = ReaderErrorCodes.CONNECTION_WAS_LOST;
            }

            return code;
        }

        /// <summary>
        /// Only OpPanelType.OP_ROBOKON creates a reader; for other types _opPortReader stays null while
        /// _bPortInit is still set.
        /// </summary>
        public void SetOpPanelSettings(OpPanelType panelType,  string stPortName, uint portSpeed, Parity portParity,
                                       byte portStop, byte dataBits, uint portTimeout, uint startPortTimeout)
        {
            // create op panel port reader object, depending on its type
            if (panelType == OpPanelType.OP_ROBOKON)
            {
                _opPortReader = new PcNcOpPortReader.PcNcOpPortReader();

                _portSettings.PanelType = panelType;
                _portSettings.PortName = stPortName;
                // The unsigned arguments are cast to int here, and portStop is cast straight to
                // StopBits.
                _portSettings.PortSpeed = (int)portSpeed;
                _portSettings.PortStop = (StopBits)portStop;
                _portSettings.PortDataBits = dataBits;
                _portSettings.PortTimeout = (int)portTimeout;
                _portSettings.StartPortTimeout = (int)startPortTimeout;
                _portSettings.PortParity = portParity;
            }
            // This flag is set for every panel type, even when no reader was created.
            _bPortInit = true;
        }

        public AbstractServer Server
        {
            get
            {
                return _server;
            }
        }

        public NcPanelKind Kind
        {
            get
            {
                return NcPanelKind.Native;
            }
        }

        // Init user panel
        // - server - PC NC server object
        public ErrorCodes Init(AbstractServer server)
        {
            _server = server;

            // check if server isn't created
            if (_server == null)
            {
                // _server has already been overwritten at this point, even when the call fails.
                return ErrorCodes.GenericError;
            }

            // check connection
            if (CheckConnection() != ReaderErrorCodes.NO_ERROR)
            {
                return ErrorCodes.GenericError;
            }

            // create thread to pull NPU info
            _mutex = new Mutex();

            // The thread is only created here. ShowPanel starts it and passes this object as the
            // thread's data.
            _pullingThread = new Thread(NativePanelPullingThreadProc);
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
                _pullingThread.Start(this);
                _threadStarted = true;
            }
            else if (!_isShown)
            {   // startus thread
                // Releases the mutex that HidePanel took, so the polling thread's blocked Lock can
                // go on.
                Unlock();
            }
            _isShown = true;
        }

        public void HidePanel()
        {
            // stop thread
            if (_threadStarted && _isShown)
            {
                // Taken on the caller's thread. The polling thread then blocks at its next Lock
                // until ShowPanel releases the mutex.
                Lock();
            }
            _isShown = false;
        }

        // destroy op panel
        public void Destroy()
        {
            if (_threadStarted)
            {
                _exitedThread = true;
                // The 300 ms wait gives the thread time to finish its current poll and its 100 ms
                // sleep, and then to see the flag.
                Thread.Sleep(300);
                if (!_isShown)
                {
                    // A hidden panel's mutex is still held from HidePanel. Releasing it lets the
                    // polling thread reach the exit check.
                    _mutex.ReleaseMutex();
                }
                _mutex.Close();
                if (_pullingThread.IsAlive)
                {
                    // If the thread still has not exited, for example because it is blocked inside
                    // ReadButtonData, it is aborted.
                    _pullingThread.Abort();
                }
                _opPortReader.Disconnect();
            }
            else if (_pullingThread != null)
            {
                // This branch covers an Init that created the thread when ShowPanel was never
                // called. Only the mutex and the port need cleaning up.
                _mutex.Close();
                _opPortReader.Disconnect();
            }
        }

        /// <summary>
        /// This panel does nothing with any of the IOpPanel update calls.
        /// </summary>
        public void UpdateMKey(byte mkey_index, byte text_index, byte image_index, KeyStateFlags key_state, int version)
        {
        }

        public void UpdateFKey(ushort fkey_index, ulong down_counter, ulong up_counter, KeyStateFlags key_state, int version)
        {
        }

        public void UpdateInfoString(byte text_index, byte image_index, int version)
        {
        }

        // TO support custom sca bar - we need a new method to update sca bar keys
        public void UpdateSKey(byte skey_index, byte text_index, byte image_index, KeyStateFlags key_state, int version)
        {

        }

        #endregion

        // pulling thread method
        private void NativePanelPullingThreadProc(object data)
        {
            NativeOpPanel my = data as NativeOpPanel;
            // The server is read once, when the thread starts, and every key is sent to it.
            AbstractServer server = my._server;

            PcNcDebugConstants.TraceThreadInfo("OP Panel  - NativePanelPullingThreadProc() - begin");
            // The previous state starts as default keys. Any key whose first reading differs from
            // the default is sent on the first poll.
            OPKeys prev_opkeys = new OPKeys();
            prev_opkeys.FKeys = new Key[8];
            prev_opkeys.MKeys = new Key[8];

            int count = 0;
            int mclickkey = -1;
            bool click = false;
            // This is the number of unchanged polls between two repeat toggles. It starts at 5 and
            // drops to 1 once a key has been held long enough.
            int multiclick_speed = 5;
            try
            {
                while (true)
                {
                    my.Lock();
                    if (_exitedThread)
                    {
                        break;
                    }
                    OPKeys curr_opkeys = new OPKeys();
                    curr_opkeys.FKeys = new Key[8];
                    curr_opkeys.MKeys = new Key[8];
                    // Stays true only if no F or M key changed during this poll. Repeating happens
                    // only on such polls.
                    bool same_as_prev=true;

                    if (_opPortReader.ReadButtonData(ref curr_opkeys) == ReaderErrorCodes.NO_ERROR)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            // An F key is sent whenever either of its flags differs from the last
                            // successful read.
                            if ((prev_opkeys.FKeys[i]._changed != curr_opkeys.FKeys[i]._changed ||
                                prev_opkeys.FKeys[i]._pressed != curr_opkeys.FKeys[i]._pressed))
                            {
                               ControlPanelUtilites.SendFKey(server, (uint)i, curr_opkeys.FKeys[i]._changed, curr_opkeys.FKeys[i]._pressed);
                               
                               same_as_prev = false;
                            }

                            if (prev_opkeys.MKeys[i]._changed != curr_opkeys.MKeys[i]._changed ||
                                prev_opkeys.MKeys[i]._pressed != curr_opkeys.MKeys[i]._pressed)
                            {
                                ControlPanelUtilites.SendMKey(server, (uint)i, curr_opkeys.MKeys[i]._changed, curr_opkeys.MKeys[i]._pressed);
                                // The last M key seen with both changed and pressed set becomes
                                // the candidate for repeat clicks.
                                if ( (curr_opkeys.MKeys[i]._changed == true) && (curr_opkeys.MKeys[i]._pressed == true))
                                {
                                    mclickkey = i;
                                }
                                same_as_prev = false;
                            }
                        }
                        prev_opkeys = curr_opkeys;

                        // Repeating needs a quiet poll with multi-click enabled. A poll that
                        // changes a key neither advances nor resets the counter.
                        if ((same_as_prev) && (_canMC))
                        {
                            if ((mclickkey >= 0) && (curr_opkeys.MKeys[mclickkey]._pressed))
                            {
                                // With the key held, toggles happen at count 5, 10, 15 and 20. At
                                // 20, count is above 15, so the speed drops to 1 and every later
                                // poll toggles. Each toggle alternates the pressed flag, so one
                                // full click takes two toggles.
                                if ((count>0)&&(count%multiclick_speed == 0))
                                {
                                    click = !click;
                                    ControlPanelUtilites.SendMKey(server, (uint)mclickkey, true, click);

                                    if ((multiclick_speed == 5) && (count > (3 * multiclick_speed)))
                                    {
                                        multiclick_speed = 1;
                                    }

                                    // The counter wraps to 0 here so it cannot grow without bound.
                                    // With a speed of 1, every count reaches this check.
                                    if (count == 100000)
                                    {
                                        count = 0;
                                    }
                                }
                                count++;
                            }
                            else
                            {
                                // Once the candidate key is released, or there is none, the repeat
                                // goes back to its slow start in an unpressed state.
                                count = 0;
                                multiclick_speed = 5;
                                click = false;
                            }
                        }
                    }

                    // The mutex is released between polls so HidePanel and Destroy can take it
                    // while the thread sleeps.
                    my.Unlock();
                    // sleep between two pollings
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                // A poll that throws ends polling. Unless the panel is being destroyed, the failure
                // is logged and the mutex the poll holds is released, so it is not left abandoned.
                if (!_exitedThread)
                {
                    Logger.LogException(ex);
                    my.Unlock();
                }
            }
        }
    }
}
