/*
 * Carries the pair of screens involved in a screen switch to event handlers, the one being left
 * and the one being shown, both fixed at construction through readonly fields.
 */
using System;


namespace PcNcTerminalCommon
{
	//***************************************************************************
	public class ActiveScreenChangedEventArgs : EventArgs
	{
		//***************************************************************************
		public readonly BaseUserScreen DeactivatedScreen;
		public readonly BaseUserScreen ActivatedScreen;
		//***************************************************************************

		//***************************************************************************
		public ActiveScreenChangedEventArgs(BaseUserScreen _DeactivatedScreen, BaseUserScreen _ActivatedScreen)
		{
			// Neither reference is checked, so a null screen is passed on as given.
			DeactivatedScreen = _DeactivatedScreen;
			ActivatedScreen = _ActivatedScreen;
		}
		//***************************************************************************
	}
	//***************************************************************************
}
