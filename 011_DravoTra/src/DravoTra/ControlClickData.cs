/*
 * Event payload that pairs a WinForms control of type T with an integer index for it.
 */
using System;
namespace DravoTra
{
    public class ControlClickData<T> : EventArgs where T : System.Windows.Forms.Control, new()
    {
        public T control;
        public int controlNum;

        public ControlClickData(T control, int controlNum)
        {
            this.control = control;
            this.controlNum = controlNum;
        }
    }
}
