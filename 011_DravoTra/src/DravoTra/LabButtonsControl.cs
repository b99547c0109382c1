/*
 * Specializes the generic control strip so that each added item is a Button.
 */
using EvvaVo;
using System.Windows.Forms;

namespace DravoTra
{
    public class LabButtonsControl : LabControlsControl<Button>
    {


        #region Constructor
        public LabButtonsControl()
        {
        }
        #endregion
    }
}
