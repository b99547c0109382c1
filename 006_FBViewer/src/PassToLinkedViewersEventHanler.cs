using System;

namespace FBViewer
{
    /// <summary>
    /// Handler of FBViewerControl.PassToLinkedViewers.
    /// </summary>
    public delegate void PassToLinkedViewersEventHanler(object sender, EventArgs e);
}
