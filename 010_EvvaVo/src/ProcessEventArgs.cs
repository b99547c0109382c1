using System;

namespace EvvaVo
{
	///************************************************************************
	/// <summary>
	/// Klasa z dodatkowymi zmiennymi przekazywanymi poprzez przerwanie.
	/// </summary>
	///************************************************************************
	public class ProcessEventArgs : EventArgs
	{
		///text - text to show
		public string text;
		///updateKind - concerns progress bar (SUK_PrecentDone) or text in status bar (SUK_SetText)
		public SessionUpdateKind updateKind;
		///maxValue - Maximum value for the progress bar (SUK_PrecentDone)
		public uint maxValue;
		///curValue - Current value of progress bar (SUK_PrecentDone)
		public uint curValue;

		/// <summary>
		/// Odpowiedni konstruktor.
		/// </summary>
		public ProcessEventArgs(string text, SessionUpdateKind updateKind, uint maxValue, uint curValue)
		{
			// Per the field notes, text is meant for the status-bar text update, and maxValue and
			// curValue for the progress-bar update; all four values are stored whatever the kind.
			this.text = text;
			this.updateKind = updateKind;
			this.maxValue = maxValue;
			this.curValue = curValue;
		}
	}
}
