/*
 * Declares a delegate for screen panel change notices, shaped like a standard event handler with
 * sender and EventArgs.
 */
using System;
namespace DravoTra
{
    public delegate void OnChangeScreenPanel(Object sender, EventArgs args);
}
