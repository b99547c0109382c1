/*
 * Event-argument types for the viewer: a changed contact value, a new block name, the
 * document-modified flag, and a clicked PLC object paired with its variable.
 */
using System;
using FBComponents;

namespace FBViewer
{
    public class OnChangeValueEventArgs: System.EventArgs
    {
        public string ContactValue { get; set; }
    }

    public class OnRenameBlockEventArgs : System.EventArgs
    {
        public string BlockName { get; set; }
    }

    public class ChangeFbDocumentEventArgs : System.EventArgs
    {
        public bool FlagChanged { get; set; }
    }

    public class PlcObjectClickEventArgs : System.EventArgs
    {
        public SoftPLCObjectGraph PlcObject { get; set; }
        public IoVar ioVar { get; set; }
        /// <summary>
        /// Assigns both arguments to the properties as given.
        /// </summary>
        public PlcObjectClickEventArgs(SoftPLCObjectGraph plcObject, IoVar ioVar) { PlcObject = plcObject; this.ioVar = ioVar; }
    }
}
