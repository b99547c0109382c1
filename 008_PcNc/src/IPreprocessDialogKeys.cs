using System.Windows.Forms;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Dialog page that lets its host forward keys: Space toggles the focused option, and the
    /// host passes Tab and Return on to the page's own ProcessDialogKey.
    /// </summary>
    public interface IPreprocessDialogKeys
    {
        bool Change_Flag(bool change);
        bool ProcessDialogKeyInternal(Keys keyData);
    }
}
