/*
 * Keeps the process-wide list of error, warning and info messages behind one lock and hands out
 * filtered, sorted copies of it. Init subscribes to the server's EwiHandler: each message it
 * raises is inserted at the front of the list, and ListChanged is then raised. AddMessage and
 * AddError append without raising ListChanged. Readers never touch the live list. MessageList
 * copies it under the lock, sorted by MsgCounter with the newest first, while the Active lists ask
 * the server for its current active messages instead. Every type filter runs on such a copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace EvvaVo
{
    public class MessageLog : Singleton<MessageLog>, IEnumerable
    {
        /// <summary>
        /// Also serves as the lock object for every read and write of the history.
        /// </summary>
        private readonly List<AbstractEWI> _MessageList = new List<AbstractEWI>();
        /// <summary>
        /// Null until Init, so until then the Active lists return empty lists.
        /// </summary>
        private AbstractServer _Server;

        public List<AbstractEWI> MessageList
        {
            get
            {
                lock (_MessageList)
                {
                    // Sorting builds a new list inside the lock, so callers may change or iterate
                    // the result freely; counters 7, 3, 9 come out as 9, 7, 3.
                    return _MessageList.OrderByDescending(o => o.MsgCounter).ToList();
                }
            }
        }

        public void ClearMessagesHistory()
        {
            lock (_MessageList)
            {
                _MessageList.Clear();
            }
        }

        public event ListChangedEventHandler ListChanged;

        public void AddMessage(EwiTypes type, EwiKinds kind, Int32 chanNum, string text)
        {
            lock (_MessageList)
            {
                _MessageList.Add(new AbstractEWI(type, kind, chanNum, text));
            }
        }

        /// <summary>
        /// Writes the text to trace output and stores it as a pulse error on channel 0.
        /// </summary>
        public void AddError(string text)
        {
            Trace.WriteLine("ОШИБКА: " + text);
            AddMessage(EwiTypes.Error, EwiKinds.Pulse, 0, text);
        }

        /// <summary>
        /// server.EwiHandler must be non-null here, and messages only start flowing into the
        /// history after this call.
        /// </summary>
        public void Init(AbstractServer server)
        {
            _Server = server;
            _Server.EwiHandler.EwiMessage += EwiHandler_EwiMessage;
        }

        private void EwiHandler_EwiMessage(object sender, EwiEventArgs args)
        {
            Trace.WriteLine("!!!!>>" + args.text);
            // This insert runs under the same lock used elsewhere.
            int count;
            lock (_MessageList)
            {
                _MessageList.Insert(0, new AbstractEWI(args.type, args.kind, args.chanNum, args.text, args.dateTime,
                    args.ewiNum, args.msgData, args.exDataKind, args.exData, args.msgCounter));
                count = _MessageList.Count;
            }
            // The event is raised after the lock is released, so other threads adding or reading
            // messages are not blocked while handlers run.
            if (ListChanged != null)
                ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemAdded, count - 1));
        }

        #region ReadOnly collection

        public IEnumerator GetEnumerator()
        {
            // Enumerates a copy taken under the lock, without sorting, so a concurrent add does not
            // break the enumeration.
            lock (_MessageList)
            {
                return new List<AbstractEWI>(_MessageList).GetEnumerator();
            }
        }

        #endregion ReadOnly collection

        #region Active Messages

        public List<AbstractEWI> ActiveMessagesList
        {
            get
            {
                // Without Init, or with no handler or no list from the server, an empty list is
                // returned rather than null.
                if (_Server == null || _Server.EwiHandler == null)
                    return new List<AbstractEWI>();
                List<AbstractEWI> list = _Server.EwiHandler.GetActiveMessagesList(true);
                if (list == null)
                    return new List<AbstractEWI>();
                return list.OrderByDescending(o => o.MsgCounter).ToList();
            }
        }

        #endregion Active Messages

        /// <summary>
        /// Copies the list and removes each message whose Type matches none of the given types, so
        /// an empty types array yields an empty list.
        /// </summary>
        private List<AbstractEWI> getMessageListByType(List<AbstractEWI> list, params EwiTypes[] types)
        {
            var messages = new List<AbstractEWI>(list);
            messages.RemoveAll(m =>
            {
                foreach (var type in types)
                    if (m.Type == type)
                        return false;
                return true;
            });
            return messages;
        }

        #region History Message Logs

        public List<AbstractEWI> AllErrorList => getMessageListByType(MessageList, EwiTypes.Error, EwiTypes.CriticalError);
        public List<AbstractEWI> ActiveAllErrorList => getMessageListByType(ActiveMessagesList, EwiTypes.Error, EwiTypes.CriticalError);

        public List<AbstractEWI> CriticalErrorList => getMessageListByType(MessageList, EwiTypes.CriticalError);
        public List<AbstractEWI> ActiveCriticalErrorList => getMessageListByType(ActiveMessagesList, EwiTypes.CriticalError);

        public List<AbstractEWI> ErrorList => getMessageListByType(MessageList, EwiTypes.Error);
        public List<AbstractEWI> ActiveErrorList => getMessageListByType(ActiveMessagesList, EwiTypes.Error);

        public List<AbstractEWI> InfoList => getMessageListByType(MessageList, EwiTypes.Info);

        /// <summary>
        /// Unlike InfoList, this keeps errors and critical errors along with info messages;
        /// ActiveWarningList does the same for warnings.
        /// </summary>
        public List<AbstractEWI> ActiveInfoList => getMessageListByType(ActiveMessagesList, EwiTypes.Error, EwiTypes.CriticalError, EwiTypes.Info);

        public List<AbstractEWI> WarningList => getMessageListByType(MessageList, EwiTypes.Warning);

        public List<AbstractEWI> ActiveWarningList => getMessageListByType(ActiveMessagesList, EwiTypes.Error, EwiTypes.CriticalError, EwiTypes.Warning);

        public List<AbstractEWI> DevInfoList => getMessageListByType(MessageList, EwiTypes.DevInfo);
        public List<AbstractEWI> ActiveDevInfoList => getMessageListByType(ActiveMessagesList, EwiTypes.DevInfo);

        #endregion History Message Logs
    }
}
