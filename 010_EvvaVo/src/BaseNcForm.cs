/*
 * WinForms form that hosts the update loops for its INcControl children by passing the work to an
 * NcFormHelper. The helper starts the loops on the form's Load event and stops them on
 * FormClosing. By default the form itself receives the init, destroy and per-cycle callbacks,
 * whose empty virtual bodies subclasses override; another receiver can be given instead.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvvaVo
{
    public class BaseNcForm : System.Windows.Forms.Form, IMainNcControl, IMainNcControlReceiver
    {
        protected NcFormHelper _helper;

        public BaseNcForm() : base()
        {
            // Passing this twice makes the form both the helper's owner and its callback receiver.
            _helper = new NcFormHelper(this, this);
        }

        public BaseNcForm(IMainNcControlReceiver receiver) : base()
        {
            _helper = new NcFormHelper(this, receiver);
        }

        public virtual void InitMainNcControl()
        {
            _helper.InitMainNcControl();
        }

        public virtual void DestroyMainNcControl()
        {
            _helper.DestroyMainNcControl();
        }

        public AbstractServer? Server
        {
            get { return _helper.Server; }
            set { _helper.Server = value; }
        }

        public virtual void ReloadControls()
        {
            _helper.ReloadControls();
        }

        public virtual void AddControl(INcControl control)
        {
            _helper.AddControl(control);
        }

        public virtual void RemoveControl(INcControl control)
        {
            _helper.RemoveControl(control);
        }

        /// <summary>
        /// ControlUtilities collects the controls of the given type from this form.
        /// </summary>
        public virtual List<Control> GetAllControlsList()
        {
            return ControlUtilities.GetControlsList<Control>(this);
        }

        public virtual List<INcControl> GetNcControlsList()
        {
            // The helper reads this list when it starts and when it reloads, so an override here
            // changes which controls are updated.
            return ControlUtilities.GetControlsList<INcControl>(this);
        }

        public virtual void OnInitMainNcControl()
        {
        }

        public virtual void OnDestroyMainNcControl()
        {
        }

        public virtual void OnGuiUpdate()
        {
        }

        public virtual void OnNcDataUpdate()
        {
        }
    }
}
