using System;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Loads a text into the editor on the control's thread (NCEditorBase.EditText).
    /// </summary>
    public delegate void DlgSetTextForEditstr(String text);
}
