namespace PcNc.CodeEditor
{
    public interface INcRTBOwner
    {
    }
}
