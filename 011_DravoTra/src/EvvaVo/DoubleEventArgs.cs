/*
 * Event arguments that carry a single double value to event handlers.
 */
using System;

namespace EvvaVo
{
    public class DoubleEventArgs : EventArgs
    {
        public double value;

        public DoubleEventArgs(double value) 
        {
            this.value = value;
        }
    }

}
