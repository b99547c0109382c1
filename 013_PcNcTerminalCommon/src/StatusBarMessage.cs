using System;
using EvvaVo;


namespace PcNcTerminalCommon
{
    /// <summary>
    /// An EWI message with its display text and an expiry time. The sort order below decides which
    /// pulse message the handler shows.
    /// </summary>
    public class StatusBarMessage : AbstractEWI, IComparable<StatusBarMessage>
    {
        #region Variables

        protected string _strMessage;

        #endregion Variables

        #region Construction

        public StatusBarMessage(AbstractServer server, EwiEventArgs args) : this(server, args, 0)
        {
        }

        /// <summary>
        /// ValidThru is set whatever the kind, so the handler can build a timed pulse copy of a Set
        /// message with this constructor.
        /// </summary>
        public StatusBarMessage(AbstractServer server, EwiEventArgs args, int pulseMessageTimeout) :
            base(args.type, args.kind, args.chanNum, args.text, args.dateTime,
                 args.ewiNum, args.msgData, args.exDataKind, args.exData, args.msgCounter)
        {
            ParseMessage(server);
            ValidThru = System.DateTime.Now + System.TimeSpan.FromSeconds(pulseMessageTimeout);
        }

        public StatusBarMessage(AbstractServer server, AbstractEWI ewi) : this(server, ewi, 0)
        {
        }

        /// <summary>
        /// Here only Pulse messages get a future ValidThru; all others expire at creation.
        /// </summary>
        public StatusBarMessage(AbstractServer server, AbstractEWI ewi, int pulseMessageTimeout) :
            base(ewi)
        {
            ParseMessage(server);
            if (this.kind == EwiKinds.Pulse)
                ValidThru = System.DateTime.Now + System.TimeSpan.FromSeconds(pulseMessageTimeout);
            else
                ValidThru = System.DateTime.Now;
        }
        #endregion Construction

        #region Private Methods

        protected void ParseMessage(AbstractServer server)
        {
            string captionStr;
            string msgStr;
            ErrorHint errorHint;

            if (server != null && server.EwiHandler != null)
            {
                server.EwiHandler.GetEwiDescription(this, out captionStr, out msgStr, out errorHint);
                // For example, number 1234 on channel 2 gives "Канал 2: #1234: " followed by the
                // caption; channel 0 gets no prefix. Without a server or EWI handler the text is
                // empty.
                _strMessage = "#" + this.Number.ToString() + ": " + captionStr;
                if (this.ChannelNumber != 0)
                {
                    _strMessage = "Канал " + this.ChannelNumber.ToString() + ": " + _strMessage;
                }
            }
            else
                _strMessage = string.Empty;
        }

        #endregion Private methods

        #region Public methods

        public string Message { get { return _strMessage; } }

        public DateTime ValidThru { get; set; } // used for TaskbarMessages

        /// <summary>
        /// Sorting puts larger type values first, then larger kind values, then older times before
        /// newer ones. A null other sorts first.
        /// </summary>
        public int CompareTo(StatusBarMessage other)
        {
            if (other == null)
                return 1;

            if (this.type < other.type)	// tricky! EWI types are stored in ascendency order, from ERRORS to RESETS 
                return 1;
            else if (this.type > other.type)
                return -1;


            // here means both this and ohter have the same type

            if (this.kind < other.kind)    // tricky! EWI kinds are stored in ascendency order, from ERRORS to RESETS 
                return 1;
            else if (this.kind > other.kind)
                return -1;

            // here means both this and ohter have the same type, AND the same kind
            // LATEST goes first in terms of date
            if (this.DateTime < other.DateTime)
                return -1;
            if (this.DateTime > other.DateTime)
                return 1;

            // this and other are absolutely equal
            return 0;
        }

        #endregion Public methods
    }
}
