/*
 * Declares callbacks an editor calls on its owner: text changed, caret moved (optionally with find
 * and replace strings), and locking or unlocking UI buttons.
 */
using System;
using System.Windows.Forms;
namespace DravoTra
{
    public interface IEditorOwner
    {
        void SetTextChanged(Object sender);
        void SetCaretPos(System.Drawing.Point pos, int offset);
        void SetCaretPos(System.Drawing.Point pos, int offset, string find, string replace);
        void LockUIButtons();
        void UnlockUIButtons();
    }
}
