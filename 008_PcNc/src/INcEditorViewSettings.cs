namespace PcNc.CodeEditor
{
    public interface INcEditorViewSettings
    {
    }
}
