using System;
using System.Collections.Generic;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Reads the editor's lines on the control's thread (NCEditorBase.TextForEdit).
    /// </summary>
    public delegate IList<String> DlgGetTextForEdit();
}
