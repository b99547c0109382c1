using System.Windows.Forms;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Outcome of NCEditorBase.GetNewFileNameDialogue: how the dialog was closed and the name
    /// entered.
    /// </summary>
    public struct GetNameDialogueResult
    {
        public DialogResult Result;
        public string FileName;
    }
}
