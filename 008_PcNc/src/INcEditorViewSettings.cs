namespace PcNc.CodeEditor
{
    /// <summary>
    /// View settings of the editor (fonts and colours of text, title and line numbers), set on NCEditorBase itself.
    /// </summary>
    public interface INcEditorViewSettings
    {
    }
}
