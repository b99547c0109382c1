/*
 * Carries three values to handlers: the changed SoftPLCObject, the kind of change as a
 * SoftPlcObjectEvent, and a boolean new value. The constructor fills all three, and each stays
 * settable through its property afterwards.
 */
using System;

namespace FBComponents
{
    public class SoftPlcObjectChangedEventArgs : EventArgs
    {
        private SoftPLCObject plcObject;
        private SoftPlcObjectEvent eventBlock;
        private bool newValue;

        public SoftPLCObject PlcObject
        {
            get { return plcObject; }
            set { plcObject = value; }
        }

        public SoftPlcObjectEvent EventBlock
        {
            get { return eventBlock; }
            set { eventBlock = value; }
        }

        public bool NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }

        public SoftPlcObjectChangedEventArgs(SoftPLCObject plcObject, SoftPlcObjectEvent eventBlock, bool newValue)
        {
            this.plcObject = plcObject;
            this.eventBlock = eventBlock;
            this.newValue = newValue;
        }
    }
}
