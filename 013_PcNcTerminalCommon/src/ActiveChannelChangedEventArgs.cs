/*
 * Carries the number of the channel that just became active to event handlers; the readonly field
 * is set once in the constructor.
 */
using System;


namespace PcNcTerminalCommon
{
	//***************************************************************************
	public class ActiveChannelChangedEventArgs : EventArgs
	{
		//***************************************************************************
		public readonly int ActiveChannelNumber;
		//***************************************************************************

		//***************************************************************************
		public ActiveChannelChangedEventArgs(int number)
		{
			// The number is stored as given, with no range check, so zero or negative values pass
			// through unchanged.
			ActiveChannelNumber = number;
		}
		//***************************************************************************
	}
	//****************************************************************************
}
