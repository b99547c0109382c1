/*
 * Keeps the status bar showing the most relevant EWI message and rotates through messages of equal
 * rank. Server EWI events, connection changes and a timer all update three shared lists and a
 * rotation index under one mutex, then call ShowMessage. Pulse messages live in their own list
 * until their timeout passes and take precedence whenever any remain. Set messages persist until a
 * matching Clear event, and only the top type group among them is rotated. Init must run first: it
 * loads settings, reads the server's current messages, subscribes to events and starts the timer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;

using EvvaVo;

namespace PcNcTerminalCommon
{
    public class StatusBarMessageHandler
    {
    	#region Variables

        /// <summary>
        /// This is the server whose EwiHandler feeds the lists; each Init call replaces it.
        /// </summary>
        private AbstractServer _Server = null;
        private IStatusBarController _StatusBarController = null;

        private SettingsContainer _SettingsContainer = null;

        /// <summary>
        /// These defaults hold until Init copies the values from InterfaceSettings. The pulse
        /// timeout becomes each pulse message's lifetime, and the scroll timeout becomes the timer
        /// period.
        /// </summary>
        private int _PulseMessageTimeout = 5;   // seconds
        private int _MessageScrollTimeout = 2;  // seconds

        // ActiveMessages - pty serverom, persistent, valid untill has been resetted
        private List<StatusBarMessage> _ActiveMessages = new List<StatusBarMessage>();

        // _ActivePulseMessages - client-side, valid during _PulseMessageTimeout
        private List<StatusBarMessage> _ActivePulseMessages = new List<StatusBarMessage>();

        // _TopLevelSetMessages - set of active messages having higher priority than others
        // e.g. if active msg list contains some of EwiTypes.ERROR messages, only
        // these messages are to be counted as TopLevelSetMessages
        private List<StatusBarMessage> _TopLevelSetMessages = new List<StatusBarMessage>();

        // Cyclical indexer for active EWI messages (PulseMessages don't count because
        // they are always managed displayed upon arrival.
        //
        // Incremented with each OnTimer() call
        private int _ActiveMessageNo = 0;

        // Timer for flipping StatusBar messages
        private Timer _PulseTimer = null;

        // Synchronization
        private Mutex _SincMutex = null;    // mutex to controll access to comms from different threads


        #endregion Variables

        #region Construction

        public StatusBarMessageHandler()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so ticks and server
            // events can run at the same time. Every path that touches the lists or the index
            // waits on this mutex first.
            _SincMutex = new Mutex();
            _PulseTimer = new Timer();

            // This initial 2 s matches _MessageScrollTimeout. Init replaces it from settings, and
            // the timer starts only at the end of Init.
            _PulseTimer.Interval = 2000;  // ms
            _PulseTimer.Elapsed += _PulseTimer_Elapsed;
        }

        #endregion Construction


        #region Public methods

        /// <summary>
        /// Initialize Message handler. Performs the following steps:
        ///  1) subscribes to Server event - EWI message arrived
        ///  2) collects active EWI messages
        ///  3) initializes Status bar display
        ///  4) starts Update timer
        /// </summary>
        /// <param name="server">PCNC Server object </param>
        /// <param name="statusBarController">Status bar controller object</param>
        /// <returns></returns>
        public void Init(AbstractServer server, IStatusBarController statusBarController, SettingsContainer settingsContainer)
        {
            // --- if already initialized
            if (_Server != null)
            {
                // unsubscribe from Server events
                _Server.ChangeConnectState -= _Server_ChangeConnectState;

                if (_Server.EwiHandler != null)
                {
                    _Server.EwiHandler.EwiMessage -= _Server_EwiMessage;
                }

                _Server = null; // not really needed?

            }

            // Settings are applied before ReadActiveMessages so that pulse messages read at start
            // get the configured timeout. Events are subscribed only after that first read.
            _Server = server;
            _StatusBarController = statusBarController;
            _SettingsContainer = settingsContainer;
            _SettingsContainer.eventSettingsChanged += _SettingsContainer_eventSettingsChanged;
            _SettingsContainer_eventSettingsChanged();

            // --- (re)populate ActiveMessages ---
            ReadActiveMessages();

            // --- Subscribe to Server events
            if (_Server != null && _Server.EwiHandler != null)
            {
                // EWI is already instantiated
                _Server.EwiHandler.EwiMessage += _Server_EwiMessage;
                _Server.ChangeConnectState += _Server_ChangeConnectState;
            }

            _PulseTimer.Start();
        }

        /// <summary>
        /// Runs once from Init and again on every settings change. A scroll timeout below 1 s is
        /// raised to 1, so 0 gives a 1000 ms interval. Pulse messages already listed keep the
        /// ValidThru they were created with.
        /// </summary>
        private void _SettingsContainer_eventSettingsChanged()
        {
            _PulseMessageTimeout = _SettingsContainer.InterfaceSettings.PulseMessageTimeout;
            _MessageScrollTimeout = _SettingsContainer.InterfaceSettings.MessageScrollTimeout;
            if (_MessageScrollTimeout < 1)
                _MessageScrollTimeout = 1;
            _PulseTimer.Interval = _MessageScrollTimeout * 1000;
        }

        /// <summary>
        /// On disconnect, all three lists and the rotation index are reset, and ShowMessage blanks
        /// the bar. Other connect states are ignored.
        /// </summary>
        private void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            if (args.state == ConnectStates.Disconnected)
            {
                try
                {
                    _SincMutex.WaitOne();
                    _ActiveMessages.Clear();
                    _ActivePulseMessages.Clear();
                    _TopLevelSetMessages.Clear();
                    _ActiveMessageNo = 0;
                    ShowMessage();
                }
                finally
                {
                    _SincMutex.ReleaseMutex();
                }
            }
        }

        private void _Server_EwiMessage(object sender, EwiEventArgs args)
        {
            try
            {
                _SincMutex.WaitOne();

                // A pulse event gets ValidThru set to now plus _PulseMessageTimeout and goes only
                // into the pulse list.
                if (args.kind == EwiKinds.Pulse)
                {
                    StatusBarMessage msg = new StatusBarMessage(_Server, args, _PulseMessageTimeout);
                    _ActivePulseMessages.Add(msg);
                    _ActivePulseMessages.Sort();
                }
                else if (args.kind == EwiKinds.Set)
                {
                    // After a Set message is added, the top group is rebuilt from the whole active
                    // list.
                    StatusBarMessage msg = new StatusBarMessage(_Server, args);
                    _ActiveMessages.Add(msg);
                    _ActiveMessages.Sort();

                    _TopLevelSetMessages = GetTopLevelMessageList();
                    _TopLevelSetMessages.Sort();

                    // Add these SET_MESSAGES to PulseMessage list if they are
                    // of higher priority then painters of TopLevelSetmessages
                    if (_TopLevelSetMessages.Count > 0 && _TopLevelSetMessages[0].Type < args.type)
                    {
                        // The top group shares one type, so element 0 gives that type. A pulse
                        // copy is made only when args.type is numerically greater than it; a
                        // message that itself belongs to the top group gets no copy.
                        StatusBarMessage pulseMessage = new StatusBarMessage(_Server, args, _PulseMessageTimeout);
                        _ActivePulseMessages.Add(pulseMessage);
                        _ActivePulseMessages.Sort();
                    }
                }
                else if (args.kind == EwiKinds.Clear)
                {
                    // Matches by EWI number and timestamp. If nothing matches, Find returns null
                    // and Remove leaves the list unchanged. Pulse copies made for the cleared
                    // message stay until they expire.
                    StatusBarMessage foundMsg = _ActiveMessages.Find(
                        delegate (StatusBarMessage msg)
                        {
                            if (msg.Number == args.ewiNum && msg.DateTime == args.dateTime)
                                return true;
                            return false;
                        }
                    );

                    _ActiveMessages.Remove(foundMsg);
                    _ActiveMessages.Sort();

                    _TopLevelSetMessages = GetTopLevelMessageList();
                    _TopLevelSetMessages.Sort();
                }

                ShowMessage();
            }
            finally
            {
                _SincMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Each tick advances the rotation index, and ShowMessage wraps it back to 0 past the end
        /// of the top group.
        /// </summary>
        private void _PulseTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                _SincMutex.WaitOne();
                _ActiveMessageNo++;
                ShowMessage();
            }
            finally { _SincMutex.ReleaseMutex(); }
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Rebuilds everything from the server's current list. Pulse entries read here get
        /// ValidThru counted from now, whenever they were raised.
        /// </summary>
        private void ReadActiveMessages()
        {
            try
            {
                _SincMutex.WaitOne();

                _ActiveMessages.Clear();
                _ActivePulseMessages.Clear();
                _TopLevelSetMessages.Clear();
                _ActiveMessageNo = 0;


                if (_Server != null && _Server.EwiHandler != null)
                foreach (AbstractEWI ewi in _Server.EwiHandler.GetActiveMessagesList(false))
                {
                    if (ewi.Kind == EwiKinds.Pulse)
                    {
                        StatusBarMessage msg = new StatusBarMessage(_Server, ewi, _PulseMessageTimeout);
                        _ActivePulseMessages.Add(msg);
                    }
                    else
                    {
                        StatusBarMessage msg = new StatusBarMessage(_Server, ewi);
                        _ActiveMessages.Add(msg);
                    }
                }

                _ActivePulseMessages.Sort();

                _TopLevelSetMessages = GetTopLevelMessageList();
                _TopLevelSetMessages.Sort();

                ShowMessage();
            }
            finally
            {
                _SincMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Builds TopLevelSetMessages list, containing active error messages
        /// </summary>
        private List<StatusBarMessage> GetTopLevelMessageList()
        {
            // Returns the first non-empty group in the order Error, Warning, Info, DevInfo,
            // or an empty list when none of these is active.
            List<StatusBarMessage> msgList = new List<StatusBarMessage>();

            // ----- ERRORS ------
            msgList = GetMessagesOfType(EwiTypes.Error);
            if (msgList.Count != 0)
                return msgList;

            // ----- WARNINGS ------
            msgList = GetMessagesOfType(EwiTypes.Warning);
            if (msgList.Count != 0)
                return msgList;

            // ----- NOTIFICATIONS ------
            msgList = GetMessagesOfType(EwiTypes.Info);
            if (msgList.Count != 0)
                return msgList;

            // ----- STATUSES ------
            msgList = GetMessagesOfType(EwiTypes.DevInfo);
            return msgList;
        }

        /// <summary>
        /// Keeps the order that the messages have in _ActiveMessages.
        /// </summary>
        private List<StatusBarMessage> GetMessagesOfType(EwiTypes type)
        {
            List<StatusBarMessage> msgList = new List<StatusBarMessage>();

            foreach (StatusBarMessage msg in _ActiveMessages)
            {
                if (msg.Type == type)
                    msgList.Add(msg);
            }
            return msgList;
        }

        /// <summary>
        /// Removal is done in a second pass because a List cannot be changed while foreach is
        /// enumerating it.
        /// </summary>
        private void CleanupPulseMessages()
        {
            List<StatusBarMessage> delList = new List<StatusBarMessage>();

            DateTime now = DateTime.Now;
            foreach (StatusBarMessage msg in _ActivePulseMessages)
            {
                if (now > msg.ValidThru)
                {
                    delList.Add(msg);
                }
            }

            foreach (StatusBarMessage msg in delList)
            {
                _ActivePulseMessages.Remove(msg);
            }

            _ActivePulseMessages.Sort();
        }


        /// <summary>
        /// Callers must hold _SincMutex. Expired pulse entries are dropped first. A remaining pulse
        /// message wins; otherwise the top-group entry at the rotation index is shown; with
        /// neither, the bar is cleared.
        /// </summary>
        private void ShowMessage()
        {
            CleanupPulseMessages();

            if (_ActivePulseMessages.Count == 0 && _TopLevelSetMessages.Count == 0)
            {
                // No active error messages available
                DisplayStatusBarMessage(null);
                return;
            }

            // After Sort, the last pulse entry is the one CompareTo puts last: the smallest type
            // value, then the smallest kind value, then the newest DateTime.
            if (_ActivePulseMessages.Count > 0)
            {
                // Pulse messages has the highest priority in the list, so display
                // the last one
                DisplayStatusBarMessage(_ActivePulseMessages[_ActivePulseMessages.Count - 1]);
                return;
            }

            // reset if end of list is reached
            if (_ActiveMessageNo >= _TopLevelSetMessages.Count)
                _ActiveMessageNo = 0;

            // Example: with three top-level messages and the index at 3, the index has been reset
            // to 0, so the first message shows and the next tick shows the second.
            DisplayStatusBarMessage(_TopLevelSetMessages[_ActiveMessageNo]);
        }

        /// <summary>
        /// A filtered message is never sent, so the bar keeps its previous text. A null message
        /// clears the bar with an empty DevInfo entry.
        /// </summary>
        private void DisplayStatusBarMessage(StatusBarMessage msg)
        {
            if (msg != null)
            {
                if (FilterMessage(msg))
                {
                    return;
                }

                _StatusBarController.SetMessage(msg.Message, msg.Type, 0);
            }
            else
            {
                _StatusBarController.SetMessage(String.Empty, EwiTypes.DevInfo, 0);
            }
        }

        /// <summary>
        /// Reads the filter from ScreenManager's settings, not from the container given to Init.
        /// The string is a comma list of single numbers or low-high ranges with both bounds
        /// inclusive: "100,200-299" hides 100 and 250 but not 150. Pieces that do not parse are
        /// ignored. Returning true means hide.
        /// </summary>
        private bool FilterMessage(StatusBarMessage msg)
        {
            if (!Singleton<ScreenManager>.Instance.SettingsContainer
                    .LayoutSettings.ErrorFilter)
                return false;

            // Filter by number
            string filterString = Singleton<ScreenManager>.Instance.SettingsContainer
                .LayoutSettings.ErrorNumberFilterString;

            if (!string.IsNullOrEmpty(filterString))
            {
                string[] filterStrings = filterString.Split(',');
                foreach (string str in filterStrings)
                {
                    string[] strs = str.Split('-');
                    int low;
                    if (int.TryParse(strs[0], out low))
                    {
                        if (strs.Length > 1)
                        {
                            int hight;
                            if (int.TryParse(strs[1], out hight))
                            {
                                if (msg.Number >= low
                                    && msg.Number <= hight)
                                    return true;
                            }
                        }
                        else
                        {
                            if (msg.Number == low)
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        #endregion Private methods

    }   // class StatusBarMessageHandler
}
