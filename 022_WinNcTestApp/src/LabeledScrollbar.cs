using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WinNcTestApp
{
    /// <summary>
    /// Scroll bar with a caption that shows Text and the current value. With MinMaxSwap the bar
    /// runs from Maximum to Minimum (a vertical bar then has its maximum at the top).
    /// </summary>
    public abstract class LabeledScrollbar : UserControl
    {
        protected Label _label;
        protected ScrollBar _bar;
        protected bool _minMaxSwap = false;

        public new event ScrollEventHandler Scroll;

        protected LabeledScrollbar(ScrollBar bar)
        {
            _label = new Label();
            _label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _bar = bar;
            _bar.LargeChange = 1;
            _bar.SmallChange = 1;
            _bar.Scroll += new ScrollEventHandler(_bar_Scroll);
            Controls.Add(_label);
            Controls.Add(_bar);
            UpdateLabel();
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; UpdateLabel(); }
        }

        public int Minimum
        {
            get { return _bar.Minimum; }
            set { int v = Value; _bar.Minimum = value; Value = v; }
        }

        public int Maximum
        {
            get { return _bar.Maximum; }
            set { int v = Value; _bar.Maximum = value; Value = v; }
        }

        public int Value
        {
            get { return ToValue(_bar.Value); }
            set
            {
                int v = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum, value));
                _bar.Value = ToValue(v);
                UpdateLabel();
            }
        }

        public bool MinMaxSwap
        {
            get { return _minMaxSwap; }
            set { int v = Value; _minMaxSwap = value; Value = v; }
        }

        /// <summary>
        /// Bar position to value and back (the mapping is its own inverse).
        /// </summary>
        protected int ToValue(int pos)
        {
            return _minMaxSwap ? _bar.Minimum + _bar.Maximum - pos : pos;
        }

        protected void UpdateLabel()
        {
            _label.Text = base.Text + " " + Value.ToString();
        }

        private void _bar_Scroll(object sender, ScrollEventArgs e)
        {
            UpdateLabel();
            if (Scroll != null)
            {
                Scroll(this, new ScrollEventArgs(e.Type, ToValue(e.OldValue), ToValue(e.NewValue), e.ScrollOrientation));
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ReallocateControls();
        }

        protected abstract void ReallocateControls();
    }
}
