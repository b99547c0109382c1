/*
 * Carries a single value of any type to change-event handlers.
 */
using System;

namespace FBViewer
{
    public class OnChangeValueEventArgs : EventArgs
    {
        public readonly object value;

        public OnChangeValueEventArgs(object val)
        {
            this.value = val;
        }
    }
}
