using System.Windows.Forms;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Last key seen by the editor's text area (NCEditorBase.DKeys): whether Ctrl was held, the
    /// key with its modifiers, and the number of lines at that moment.
    /// </summary>
    public struct DKeyaData
    {
        public bool Control;
        public Keys Data;
        public int TextLength;
    }
}
