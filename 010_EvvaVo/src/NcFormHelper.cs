/*
 * Form version of the helper: the form's Load event starts the loops, FormClosing stops them, and
 * control lists come from the form's own overridable methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvvaVo
{
    public class NcFormHelper : MainNcControlHelper
    {
        protected BaseNcForm _form;

        public NcFormHelper(BaseNcForm form, IMainNcControlReceiver receiver) : base(receiver)
        {
            _form = form;
            _form.Load += new EventHandler(_form_Load);
            _form.FormClosing += new FormClosingEventHandler(_form_FormClosing);
        }

        private void _form_Load(object? sender, EventArgs e)
        {
            InitMainNcControl();
        }

        private void _form_FormClosing(object? sender, FormClosingEventArgs e)
        {
            DestroyMainNcControl();
        }

        public override List<Control> GetAllControlsList()
        {
            return _form.GetAllControlsList();
        }

        public override List<INcControl> GetNcControlsList()
        {
            return _form.GetNcControlsList();
        }

        public override void ReloadControls()
        {
            // The form is an IMainNcControl, so the reload takes its list from the form's
            // GetNcControlsList.
            ReloadControls(_form);
        }
    }
}
