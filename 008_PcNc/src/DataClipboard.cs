using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Copy of the clipboard contents (NCEditorBase.Get_Clipboard), put back by Set_Clipboard after
    /// the editor has used the clipboard for its own edits. A format that was absent stays null.
    /// </summary>
    public struct DataClipboard
    {
        public IDataObject temp_obj;
        public string temp_str;
        public Image temp_im;
        public Stream temp_aud;
        public StringCollection temp_fil;
    }
}
