/*
 * Declares event handler signatures for process state, session state and parameter conversion.
 */
using System;

namespace EvvaVo
{
    public delegate void ChangeProcessState(Object sender, ProcessEventArgs args);

    public delegate void ChangeSessionState(Object sender, ChangeSessionStateEventArgs args);

    public delegate void ConvertFinished(Object sender, DriveParamConvertEventArgs args);
}
