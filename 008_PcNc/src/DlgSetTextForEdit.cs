using System;
using System.Collections.Generic;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Loads lines into the editor on the control's thread (NCEditorBase.TextForEdit).
    /// </summary>
    public delegate void DlgSetTextForEdit(ref IList<String> list);
}
