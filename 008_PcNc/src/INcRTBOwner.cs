namespace PcNc.CodeEditor
{
    /// <summary>
    /// Owner of the editor's text area (RichTextBoxEx.Owner): the area is set up once an owner is attached.
    /// </summary>
    public interface INcRTBOwner
    {
    }
}
