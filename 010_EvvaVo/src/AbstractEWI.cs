/*
 * Holds one message raised for a channel: its type and kind, channel, number, raw text, timestamp,
 * numeric data, an optional block of extra bytes and a counter. Display strings are kept apart
 * from the raw text. CacheDescription stores text, description and hint and marks the object
 * cached, and UpdateStringData clears that mark when the raw text changes. Callers therefore check
 * Cached before relying on Text, Description or Hint.
 */
using System;
using EvvaVo;

namespace EvvaVo
{
	/// <summary>
	/// Summary description for AbstractEWI.
	/// </summary>
	public class AbstractEWI : ICloneable
	{
		#region Members
		protected EwiKinds kind = EwiKinds.Clear;
		protected EwiTypes type = EwiTypes.Info;
		
		protected int chanNum;
		protected string text = "";
		
		protected int ewiNum;
		protected DateTime dtEWI;
		protected int msgData;
        EwiExDataKind exDataKind;
        byte[] exData;
        uint msgCounter;

        bool bCached = false;
        public bool Cached { get { return bCached; } }
        string cachedText = "";
        string cachedDescription = "";
        ErrorHint cachedErrorHint;
        public void CacheDescription(string text, string description, ErrorHint errorHint)
        {
            cachedText = text;
            cachedDescription = description;
            cachedErrorHint = errorHint;
            bCached = true;
        }
        /// <summary>
        /// Text returns the cached display text, not the raw message; the raw text is StringData.
        /// </summary>
        public string Text { get { return cachedText; } }
        public string Description { get { return cachedDescription; } }
        public ErrorHint Hint { get { return cachedErrorHint; } }

		#endregion
		
		#region Creation and Init
		/// <summary>
		/// The two short constructors stamp the current local time, leave data at 0 and the
		/// extra-data fields at their defaults; this one also leaves the number at 0.
		/// </summary>
		public AbstractEWI(EwiTypes type, EwiKinds kind, int chanNum, string text)
		{
			this.type = type;
			this.kind = kind;
			this.chanNum = chanNum;
			this.text = text;
			this.dtEWI = System.DateTime.Now;
			ewiNum = 0;
			msgData = 0;
		}
		public AbstractEWI(EwiTypes type, EwiKinds kind, int chanNum, int ewiNum, string text)
		{
			this.type = type;
			this.kind = kind;
			this.chanNum = chanNum;
			this.text = text;
			this.dtEWI = System.DateTime.Now;
			this.ewiNum = ewiNum;
			msgData = 0;
		}

		public AbstractEWI(EwiTypes type, EwiKinds kind, int chanNum, string text, System.DateTime dtEWI, int ewiNum, int msgData,
            EwiExDataKind exDataKind, byte[] exData, uint msgCounter)
		{
			this.type = type;
			this.kind = kind;
			this.chanNum = chanNum;
			this.text = text;
			this.dtEWI = dtEWI;
			this.ewiNum = ewiNum;
			this.msgData = msgData;
            this.exDataKind = exDataKind;
            this.exData = exData;
            this.msgCounter = msgCounter;
		}

		/// <summary>
		/// Copies the message fields but not the cache, so the copy starts uncached; the extra
		/// bytes array is shared, not duplicated.
		/// </summary>
		public AbstractEWI(AbstractEWI src)
		{
			type = src.type;
			kind = src.kind;
			chanNum = src.chanNum;
			text = src.text;
			dtEWI = src.dtEWI;
			ewiNum = src.ewiNum;
			msgData = src.msgData;
            exDataKind = src.exDataKind;
            exData = src.exData;
            msgCounter = src.msgCounter;
        }
		#endregion

		#region Properties

		public EwiKinds Kind
		{
			get 
			{
				return kind;
			}
		}
		public EwiTypes Type
		{
			get 
			{
				return type;
			}
		}
		public int ChannelNumber
		{
			get 
			{
				return chanNum;
			}
		}
		public int Number
		{
			get 
			{
				return ewiNum;
			}
		}
		public string StringData
		{
			get 
			{
				return text;
			}
		}
        /// <summary>
        /// Clears only the cached flag; the old cached strings stay readable until CacheDescription
        /// runs again.
        /// </summary>
        internal void UpdateStringData(string newData)
        {
            text = newData;
            bCached = false;
        }

        public DateTime DateTime
		{
			get 
			{
				return dtEWI;
			}
		}
		public int Data
		{
			get 
			{
				return msgData;
			}
		}
        public EwiExDataKind ExDataKind { get { return exDataKind; } }
        public byte[] EwiExData { get { return exData; } }
        public uint MsgCounter { get { return msgCounter; } }

        #endregion

        /// <summary>
        /// MemberwiseClone is shallow: the clone keeps the cache state and shares the extra bytes
        /// array.
        /// </summary>
        public object Clone() { return MemberwiseClone(); }
	}
}
