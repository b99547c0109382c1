/*
 * Names the two message logs and declares a selection-changed handler in the standard sender and
 * EventArgs shape.
 */
using System;
namespace DravoTra
{
    public enum MessageLogs { ActiveMessages, MessageHistory }
    public delegate void LogSelectionChangedEventHandler(object sender, EventArgs e);
}
