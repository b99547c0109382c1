using System;

namespace WinNcTestApp
{
    /// <summary>
    /// Data of one tick of HighResolutionTimer.
    /// </summary>
    public class HighResolutionTimerElapsedEventArgs : EventArgs
    {
    }
}
