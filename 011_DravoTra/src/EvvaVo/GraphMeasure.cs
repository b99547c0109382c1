/*
 * Event argument types that carry the graphic signal or the cursor involved in a change of the
 * active object.
 */
using EvvaVo;
using GraphPlotter;
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace EvvaVo
{
    public class ChangeActiveObjectEventArgs : EventArgs
    {
        public AbstractGraphicSignal signal;
        public ChangeActiveObjectEventArgs(AbstractGraphicSignal signal)
            : base()
        {
            this.signal = signal;
        }
    }

    public class ChangeActiveCursorEventArgs : EventArgs
    {
        public AbstractGraphicCursor cursor;
        public ChangeActiveCursorEventArgs(AbstractGraphicCursor cursor)
            : base()
        {
            this.cursor = cursor;
        }
    }
}
