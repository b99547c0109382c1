using System;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Reads the editor's text on the control's thread (NCEditorBase.EditText).
    /// </summary>
    public delegate String DlgGetEditText();
}
