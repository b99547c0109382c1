/*
 * Ties the update loops to any WinForms control instead of a form. The control's HandleCreated
 * event starts the loops through InitMainNcControl, and HandleDestroyed stops them through
 * DestroyMainNcControl. Control lists are read from the bound control with ControlUtilities.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvvaVo
{
    public class NcControlHelper : MainNcControlHelper
    {
        protected Control? _control;

        public NcControlHelper(Control? control, IMainNcControlReceiver receiver) : base(receiver)
        {
            _control = control;
            if (_control != null)
            {
                _control.HandleCreated += new EventHandler(_control_HandleCreated);
                _control.HandleDestroyed += new EventHandler(_control_HandleDestroyed);
            }
        }

        private void _control_HandleDestroyed(object? sender, EventArgs e)
        {
            DestroyMainNcControl();
        }

        private void _control_HandleCreated(object? sender, EventArgs e)
        {
            InitMainNcControl();
        }

        public override List<Control> GetAllControlsList()
        {
            // Reads from whichever control is currently bound; Attach can change it.
            return ControlUtilities.GetControlsList<Control>(_control);
        }

        public override List<INcControl> GetNcControlsList()
        {
            return ControlUtilities.GetControlsList<INcControl>(_control);
        }

        public void Attach(Control? control)
        {
            // Delegates built from the same method and target compare equal, so these new
            // EventHandler instances do remove the handlers added earlier.
            if (_control != null)
            {
                try
                {
                    _control.HandleCreated -= new EventHandler(_control_HandleCreated);
                    _control.HandleDestroyed -= new EventHandler(_control_HandleDestroyed);
                }
                catch { }
            }
            _control = control; 
            if (_control != null)
            {
                // A non-null control is hooked and its children reloaded at once; a null control
                // just unbinds the helper.
                _control.HandleCreated += new EventHandler(_control_HandleCreated);
                _control.HandleDestroyed += new EventHandler(_control_HandleDestroyed);
                ReloadControls(control);
            }
        }
    }
}
