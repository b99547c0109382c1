namespace PcNc.CodeEditor
{
    /// <summary>
    /// NC program editor as its hosts see it (NCEditorBase); hosts use the class itself, so the contract has no members of its own.
    /// </summary>
    public interface INcEditor
    {
    }
}
