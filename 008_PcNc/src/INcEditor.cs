namespace PcNc.CodeEditor
{
    public interface INcEditor
    {
    }
}
