/*
 * Keeps an ordered list of T child controls and sizes them to share the client area, either left
 * to right or top to bottom. When AddControl, RemoveControl, Count, Vert or SetControlText is
 * called off the UI thread, it marshals to that thread and then calls an Internal method that does
 * the work. Almost every path swallows its exceptions. Each add or remove re-runs the layout. A
 * click on a child is mapped to the child's list position and raised again as ControlClickNum.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabControlsControl<T> : UserControl where T : Control, new()
    {
        // Required designer variable.
        protected System.ComponentModel.IContainer components;

        /// <summary>
        /// List position is the index used by SetControlText, GetIndex and the click event; removal
        /// always takes the last entry.
        /// </summary>
        protected List<T> _controls = new List<T>();
        
        /// <summary>
        /// True stacks controls top to bottom; false places them left to right.
        /// </summary>
        protected bool	_vert;
        /// <summary>
        /// When true, the last control takes the pixels lost to integer division instead of an even
        /// share.
        /// </summary>
        protected bool _fill_last_item;

        public LabControlsControl()
        {
            // This call is required by the Windows.Forms Designer.

            InitializeComponent();
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.SuspendLayout();

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Name = "LabControlsControl";
            this.Size = new System.Drawing.Size(403, 254);
            this.Load += new System.EventHandler(this.LabControlsControl_Load);
            this.SizeChanged += new EventHandler(LabControlsControl_SizeChanged);
            this.ResumeLayout(false);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		private void LabControlsControl_Load(object sender, EventArgs e)
		{
			OnLoad();
		}

		protected virtual void OnLoad()
		{
		}

        private void LabControlsControl_SizeChanged(object sender, System.EventArgs e)
        {
            ReallocateControls();
        }


        protected virtual void ReallocateControls()
        {
            try
            {
                // Off the UI thread the layout runs synchronously through Invoke; any exception is
                // ignored.
                if (this.InvokeRequired)
                {
                    DlgVoid func = new DlgVoid(InternalReallocateControls);
                    Invoke(func, null);
                }
                else
                {
                    InternalReallocateControls();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Splits one axis evenly. Example: width 403 with three horizontal controls gives each a
        /// width of 134, at x 0, 134 and 268. With _fill_last_item the last one is 403 - 268 = 135
        /// wide; without it, one pixel column stays empty.
        /// </summary>
        protected virtual void InternalReallocateControls()
        {
            if (_controls == null)
            {
                return;
            }

            int w = this.ClientSize.Width;
            int h = this.ClientSize.Height;

            int controls_count = _controls.Count;
            if (controls_count <= 0)
            {
                return;
            }

            int cur_x = 0;
            int cur_y = 0;

            int cwidth = w;
            int cheight = h;

            if (_vert == true)
            {
                cheight = h / controls_count;
            }
            else
            {
                cwidth = w / controls_count;
            }

            for (int i = 0; i < controls_count; i++)
            {
                // Only the last item, and only when _fill_last_item is set, absorbs the remainder
                // along the current axis.
                if (i == controls_count - 1 && _fill_last_item == true)
                {
                    if (_vert == true)
                    {
                        cheight = h - cur_y;
                    }
                    else
                    {
                        cwidth = w - cur_x;
                    }
                }
                _controls[i].SetBounds(cur_x, cur_y, cwidth, cheight);
                _controls[i].Refresh();
                if (_vert == true)
                {
                    cur_y += cheight;
                }
                else
                {
                    cur_x += cwidth;
                }
            }

            this.Refresh();
        }

        /// <summary>
        /// Returns Count - 1 after the call, which is the new control's zero-based index when the
        /// add succeeds, or -1 if the call throws.
        /// </summary>
        public virtual int AddControl(string text)
        {
            try
            {
                if (InvokeRequired == true)
                {
                    DlgSetText func = new DlgSetText(InternalAddControl);
                    Invoke(func, new object[] { text });
                }
                else
                {
                    InternalAddControl(text);
                }
                return (Count - 1);
            }
            catch 
            {
                return -1;
            }
        }

        public delegate void DlgSetText(string text);

        /// <summary>
        /// Names the new control with its 1-based number and uses its 0-based position as the tab
        /// index. OnAddControl runs before the control is parented and listed, and receives num as
        /// the position it will take. Exceptions are swallowed, and the layout still runs
        /// afterwards.
        /// </summary>
        protected virtual void InternalAddControl(string text)
        {
            T control = null;
            int num = Count;
            try
            {
                control = new T();
                control.Name = (num + 1).ToString();
                control.TabIndex = num;
                control.Text = text;
                control.Click += new System.EventHandler(this.control_click);
                OnAddControl(control, num);
                Controls.Add(control);
                _controls.Add(control);
            }
            catch 
            {
            }

            try
            {
                ReallocateControls();
            }
            catch 
            {
            }
        }

        private void control_click(object sender, EventArgs e)
        {
            // Senders that are not T are ignored.
            T control = sender as T;
            if (control == null)
            {
                return;
            }

            InternalControlClickNum(control);
        }

        protected virtual void InternalControlClickNum(T control)
        {
            try
            {
                // Controls no longer in the list are ignored.
                int index = _controls.IndexOf(control);
                if (index < 0)
                {
                    return;
                }
                FireControlClickNum(control, index);
                Refresh();
            }
            catch
            {
            }
        }

        public event EventHandler<ControlClickData<T>> ControlClickNum;

        /// <summary>
        /// Raises the event with the clicked control as sender and index + 1, so the first control
        /// reports 1. Exceptions from handlers are swallowed.
        /// </summary>
        protected virtual void FireControlClickNum(T control, int index)
        {
            try
            {
                if (ControlClickNum != null)
                {
                    ControlClickNum(control, new ControlClickData<T>(control, index + 1));
                }
            }
            catch
            {
            }
        }

        public virtual void SetControlText(int index, string text)
        {
            try
            {
                if (this.InvokeRequired == true)
                {
                    DlgSetControlText func = new DlgSetControlText(InternalSetControlText);
                    this.Invoke(func, new object[] { index, text });
                }
                else
                {
                    InternalSetControlText(index, text);
                }
            }
            catch
            {
            }
        }
        public delegate void DlgSetControlText(int index, string text);

        protected virtual void InternalSetControlText(int index, string text)
        {
            // Out-of-range indexes are ignored silently.
            if (index < 0 || index >= _controls.Count)
            {
                return;
            }
            InternalSetControlText(_controls[index], text);
        }

        protected virtual void InternalSetControlText(T control, string text)
        {
            try
            {
                control.Text = text;
            }
            catch
            {
            }
        }

        public delegate void DlgSetCount(int count);
        /// <summary>
        /// Brings the list to count one control at a time, removing from the end or appending.
        /// Example: with 5 controls and count 2, del_count is -3, giving three removals. Each
        /// single add or remove already re-lays out, and the final call lays out once more.
        /// </summary>
        protected void SetCount(int count)
        {
            int del_count = count - _controls.Count;
            if (del_count == 0)
            {
                return;
            }

            while (del_count < 0)
            {
                del_count++;
                RemoveControl();
            }

            while (del_count > 0)
            {
                del_count--;
                AddControl();
            }

            ReallocateControls();
            Refresh();
        }

        public delegate void DlgSetVert(bool vert);
        protected virtual void SetVert(bool vert)
        {
            // Does nothing when the orientation is unchanged.
            if (object.Equals(_vert, vert) == true)
            {
                return;
            }
            _vert = vert;
            ReallocateControls();
            Refresh();
        }

        public bool FillLastItem
        {
            get
            {
                return _fill_last_item;
            }
            set
            {
                // Re-lays out even when the value is unchanged, and does so without thread
                // marshalling.
                _fill_last_item = value;
                ReallocateControls();
                Refresh();
            }
        }

        public int Count
        {
            get
            {
                return _controls.Count;
            }

            set
            {
                // Negative counts and the current count are ignored, so SetCount is never reached
                // with them.
                if (value < 0)
                {
                    return;
                }
                if (_controls.Count == value)
                {
                    return;
                }
                try
                {
                    if (this.InvokeRequired == true)
                    {
                        // Off the UI thread the change runs synchronously through Invoke before
                        // the setter returns.
                        DlgSetCount func = new DlgSetCount(SetCount);
                        this.Invoke(func, new object[] { value });
                    }
                    else
                    {
                        SetCount(value);
                    }
                }
                catch
                {
                }
            }
        }

        public T[] ControlsArr
        {
            get
            {
                // Copies the references into a new array, so changing the array leaves the list
                // untouched; returns null on failure.
                try
                {
                    T[] res_arr = new T[_controls.Count];
                    for (int i = 0; i < _controls.Count; i++)
                    {
                        res_arr[i] = _controls[i];
                    }
                    return res_arr;
                }
                catch
                {
                    return null;
                }
            }
        }

        public virtual int AddControl()
        {
            // The new control's text is its 1-based number, for example "3" when two controls
            // exist.
            return AddControl((Count + 1).ToString());
        }

        public virtual void RemoveControl()
        {
            try
            {
                if (this.InvokeRequired == true)
                {
                    DlgVoid func = new DlgVoid(InternalRemoveControl);
                    this.Invoke(func, null);
                }
                else
                {
                    InternalRemoveControl();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the last control and does nothing on an empty list. OnRemoveControl runs first.
        /// Then the click handler is detached, the control leaves Controls and the list, and it is
        /// disposed.
        /// </summary>
        protected virtual void InternalRemoveControl()
        {
            if (Count < 1)
            {
                return;
            }

            T control = null;
            try
            {
                int index = _controls.Count - 1;
                control = _controls[index];
                OnRemoveControl(control, index);
                control.Click -= new System.EventHandler(this.control_click);
                Controls.Remove((Control)control);
                _controls.Remove(control);
                control.Dispose();
            }
            catch 
            {
            }
            try
            {
                ReallocateControls();
                this.Refresh();
            }
            catch 
            {
            }
        }

        public bool Vert
        {
            get
            {
                return _vert;
            }
            set
            {
                if (object.Equals(_vert, value) == true)
                {
                    return;
                }

                try
                {
                    if (this.InvokeRequired == true)
                    {
                        DlgSetVert func = new DlgSetVert(SetVert);
                        // Unlike Count, this posts the change with BeginInvoke and returns before
                        // it is applied, so from another thread Vert can still read the old value
                        // right afterwards.
                        BeginInvoke(func, new object[] { value });
                    }
                    else
                    {
                        SetVert(value);
                    }
                }
                catch
                {
                }
            }
        }

        protected virtual void OnAddControl(T control, int index)
        {
        }

        protected virtual void OnRemoveControl(T control, int index)
        {
        }

        /// <summary>
        /// Linear search with Equals; returns -1 when the list is empty or the control is absent.
        /// </summary>
        public int GetIndex(T control)
        {
            if (_controls == null || _controls.Count <= 0)
            {
                return -1;
            }

            try
            {
                for (int i = 0; i < _controls.Count; i++)
                {
                    if (_controls[i].Equals(control) == true)
                    {
                        return i;
                    }
                }
            }
            catch
            {
            }

            return -1;
        }
    }
}
