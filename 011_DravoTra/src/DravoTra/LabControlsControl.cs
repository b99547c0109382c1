/*
 * Lays out a row or column of child controls of one type, each created with new T(), that can be
 * added, removed, relabelled and counted from any thread. Public members check InvokeRequired and
 * pass the work to a matching Internal method on the UI thread. The Internal methods change the
 * _controls list and the Controls collection together, then call ReallocateControls, which splits
 * the client area evenly among the items. Each item's Click goes through control_click to the
 * ControlClickNum event with the item's 1-based position, and subclasses hook in through
 * OnAddControl, OnRemoveControl and OnLoad.
 */
using EvvaVo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DravoTra
{
    /// <summary>
    /// T needs a public parameterless constructor because InternalAddControl creates each item with
    /// new T().
    /// </summary>
    public class LabControlsControl<T>: UserControl where T:Control, new()
    {
        protected IContainer components;
        #region Fields

        /// <summary>
        /// True stacks items top to bottom, false places them left to right;
        /// InternalReallocateControls reads it on every layout.
        /// </summary>
        protected Boolean _vert;
        /// <summary>
        /// When true, the last item also takes the pixels left over by the integer division of the
        /// client size.
        /// </summary>
        protected Boolean _fill_last_item;

        /// <summary>
        /// Raised with the clicked item as sender and its 1-based position; only clicks on items
        /// still in _controls reach it.
        /// </summary>
        public event EventHandler<ControlClickData<T>> ControlClickNum;
        /// <summary>
        /// Items in display order: an item's index here is its layout slot, and the last entry is
        /// the one RemoveControl takes away.
        /// </summary>
        protected List<T> _controls = new List<T>();
        #endregion

        #region Constructor

        public LabControlsControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Virtual so subclasses can change the designer setup; it also hooks Load and SizeChanged,
        /// so an override that skips it loses automatic re-layout on resize.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // 
            // LabControlsControl
            // 
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Name = "LabControlsControl";
            this.Size = new System.Drawing.Size(403, 254);
            this.Load += new System.EventHandler(this.LabControlsControl_Load);
            this.SizeChanged += new System.EventHandler(this.LabControlsControl_SizeChanged);
            this.ResumeLayout(false);
           
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void LabControlsControl_Load(Object sender, EventArgs e)
        {
            OnLoad();
        }
        protected virtual void OnLoad()
        {

        }
        #endregion

        #region Events
        /// <summary>
        /// Every size change re-lays out the items so they keep filling the client area.
        /// </summary>
        private void LabControlsControl_SizeChanged(Object sender, EventArgs e)
        {
            ReallocateControls();
        }
        /// <summary>
        /// Runs the layout on the UI thread, invoking synchronously when called from another
        /// thread; any exception is swallowed.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            try
            {
                if (InvokeRequired)
                {
                    DlgVoid _react = new DlgVoid(InternalReallocateControls);
                    Invoke(_react);
                    return;
                }
                InternalReallocateControls();
            }
            catch { }

        }
        /// <summary>
        /// Splits the client size by the item count along the chosen axis, and the other axis
        /// always gets the full client size. Example: width 403, three items, horizontal: each item
        /// is 134 wide, at lefts 0, 134 and 268. With FillLastItem the last one becomes 403 - 268 =
        /// 135 wide; otherwise a 1-pixel strip stays empty. With no items nothing is moved.
        /// </summary>
        protected virtual void InternalReallocateControls()
        {
            if (_controls == null) return;
            Int32 width = ClientSize.Width;
            Int32 height = ClientSize.Height;
            Int32 cnt = _controls.Count;
            if (cnt <= 0) return;
            Int32 _top = 0;
            Int32 _left = 0;
            Int32 Double_Width = width;
            Int32 Double_Height = height;

            if (_vert)
                Double_Height = height / cnt;
            else
                Double_Width = width / cnt;

            for (int i = 0; i < cnt; i++)
            {
                // Only the last item is stretched, to whatever space remains after the earlier
                // slots.
                if (i == cnt - 1 && _fill_last_item)
                {
                    if (_vert)
                        Double_Height = height - _top;
                    else
                        Double_Width = width - _left;
                }
                _controls[i].SetBounds(_left, _top, Double_Width, Double_Height);
                _controls[i].Refresh();
                // Advances the running offset by the slot just used, so the items sit edge to
                // edge.
                if (_vert)
                    _top += Double_Height;
                else
                    _left += Double_Width;
            }
            Refresh();
        }

        /// <summary>
        /// The call is synchronous, so Count already includes the new item and Count - 1 is its
        /// 0-based index; -1 is returned only when the marshalling call itself throws.
        /// </summary>
        public virtual Int32 AddControl(String text)
        {
            try
            {
                if (InvokeRequired)
                {
                    DlgSetText _add = new DlgSetText(InternalAddControl);
                    Invoke(_add, new Object[] { text });
                }
                else
                {
                    InternalAddControl(text);
                }
                return Count - 1;
            }
            catch
            {
                return -1;
            }
        }
        /// <summary>
        /// Names the item by its 1-based position and sets TabIndex to its 0-based index; for
        /// example, the third item gets Name "3" and TabIndex 2.
        /// </summary>
        protected virtual void InternalAddControl(string text)
        {
            T control = null;
            Int32 index = Count;
            try
            {

                control = new T();
                control.Name = (index + 1).ToString();
                control.TabIndex = index;
                control.Text = text;
                control.Click += new EventHandler(control_click);

                // The subclass hook runs after Text and Click are set but before the item is
                // parented or listed, so Count inside the hook still excludes the new item.
                OnAddControl(control, index);

                Controls.Add(control);
                _controls.Add(control);
            }
            catch
            { }
            // Layout runs even if building the item threw, so the existing items keep their sizes.
            try
            {
                ReallocateControls();
            }
            catch { }
        }
        private void control_click(Object sender, EventArgs e)
        {
            // Click handlers receive an object, and anything that is not a T is ignored.
            T control = sender as T;
            if (control == null) return;
            InternalControlClickNum(control);
        }
        protected virtual void InternalControlClickNum(T control)
        {
            try
            {
                // The position is looked up at click time, so it reflects any removals made since
                // the item was created.
                Int32 index = _controls.IndexOf(control);
                if (index < 0) return;
                FireControlClickNum(control, index);
                Refresh();
            }
            catch { }
        }
        protected virtual void FireControlClickNum(T control, Int32 index)
        {
            try
            {
                if (ControlClickNum != null)
                {
                    // Passes index + 1, so the first item reports 1.
                    ControlClickNum(control, new ControlClickData<T>(control, index + 1));
                }
            }
            catch { }
        }
        /// <summary>
        /// Sets the text of the item at a 0-based index, on the UI thread; InternalSetControlText
        /// ignores indexes that are out of range.
        /// </summary>
        public virtual void SetControlText(Int32 index, String text)
        {
            try
            {
                if (InvokeRequired)
                {
                    DlgSetControlText _set_text = new DlgSetControlText(InternalSetControlText);
                    Invoke(_set_text, new Object[] { index, text });
                }
                else
                {
                    InternalSetControlText(index, text);
                }
            }
            catch { }
        }
        protected virtual void InternalSetControlText(Int32 index, String text)
        {
            if (index < 0 || index >= _controls.Count) return;
            InternalSetControlText(_controls[index], text);
        }
        protected virtual void InternalSetControlText(T control, String text)
        {
            try
            {
                control.Text = text;
            }
            catch { }
        }

        /// <summary>
        /// Removes items from, or adds them to, the end until the list holds count items. Going
        /// from 5 to 2 removes items 5, 4 and 3 in that order; going from 2 to 4 appends items
        /// named "3" and "4". Each add and each remove already re-lays out, and one more layout
        /// follows at the end.
        /// </summary>
        protected void SetCount(Int32 count)
        {
            Int32 ib = count - _controls.Count;
            if (ib == 0) return;
            while (ib < 0)
            {
                ib++;
                RemoveControl();
            }
            while (ib > 0)
            {
                ib--;
                AddControl();
            }
            ReallocateControls();
            Refresh();
        }
        /// <summary>
        /// Does nothing when the orientation is unchanged; otherwise it stores the new value and
        /// re-lays out.
        /// </summary>
        protected virtual void SetVert(Boolean vert)
        {
            if (Object.Equals(_vert, vert)) return;
            _vert = vert;
            ReallocateControls();
            Refresh();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Setting always re-lays out and refreshes, even when the value does not change.
        /// </summary>
        public Boolean FillLastItem
        {
            get { return _fill_last_item; }
            set
            {
                _fill_last_item = value;
                ReallocateControls();
                Refresh();
            }
        }
        /// <summary>
        /// A new non-negative value grows or shrinks the list through SetCount on the UI thread;
        /// negative and unchanged values are ignored.
        /// </summary>
        public Int32 Count
        {
            get { return _controls.Count; }
            set
            {
                if (value < 0) return;
                if (_controls.Count == value) return;
                try
                {
                    if (InvokeRequired)
                    {
                        DlgSetCount _set = new DlgSetCount(SetCount);
                        Invoke(_set, new Object[] { value });
                    }
                    else
                    {
                        SetCount(value);
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Returns a new array holding the same item instances, so callers can iterate without
        /// touching the internal list; returns null if copying throws.
        /// </summary>
        public T[] ControlsArr
        {
            get
            {
                try
                {
                    T[] _arr = new T[_controls.Count];
                    for (int i = 0; i < _controls.Count; i++)
                        _arr[i] = _controls[i];
                    return _arr;
                }
                catch
                {
                    return null;
                }
            }
        }
        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// Adds an item whose text is its 1-based position, which matches the Name that
        /// InternalAddControl gives it.
        /// </summary>
        public virtual Int32 AddControl()
        {
            return AddControl((Count + 1).ToString());
        }
        public virtual void RemoveControl()
        {
            try
            {
                if (InvokeRequired)
                {
                    DlgVoid _remove_last = new DlgVoid(InternalRemoveControl);
                    Invoke(_remove_last);
                    return;
                }
                InternalRemoveControl();
            }
            catch { }
        }
        /// <summary>
        /// Does nothing when there are no items. Otherwise the hook sees the last item while it is
        /// still parented and listed; then its Click handler is detached, it leaves both
        /// collections and it is disposed.
        /// </summary>
        protected virtual void InternalRemoveControl()
        {
            if (Count < 1) return;
            T control = null;
            try
            {
                Int32 index = _controls.Count - 1;
                control = _controls[index];

                OnRemoveControl(control, index);

                // A new delegate instance still detaches the handler, because delegates compare
                // equal by target and method.
                control.Click -= new EventHandler(control_click);
                Controls.Remove(control);
                _controls.Remove(control);
                control.Dispose();

            }
            catch { }
            try
            {
                ReallocateControls();
                Refresh();
            }
            catch { }
        }
        #endregion
        #region Delegates
        public delegate void DlgSetText(String text);

        public delegate void DlgSetControlText(Int32 index, String text);

        public delegate void DlgSetCount(Int32 count);

        public delegate void DlgSetVert(Boolean vert);
        #endregion

        #region Public Properties
        /// <summary>
        /// Unlike Count, a set from another thread posts SetVert with BeginInvoke and returns
        /// before the orientation changes, so reading Vert straight afterwards may still give the
        /// old value.
        /// </summary>
        public Boolean Vert
        {
            get
            {
                return _vert;
            }
            set
            {
                if (Object.Equals(_vert, value)) return;
                try
                {
                    if (InvokeRequired)
                    {
                        DlgSetVert _set = new DlgSetVert(SetVert);
                        BeginInvoke(_set, new Object[] { value });

                    }
                    else
                    {
                        SetVert(value);
                    }
                }
                catch { }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Hook called before a new item is parented; index is the item's 0-based position.
        /// </summary>
        protected virtual void OnAddControl(T control, Int32 index)
        {

        }
        /// <summary>
        /// Hook called before the last item is detached and disposed; index is its 0-based
        /// position.
        /// </summary>
        protected virtual void OnRemoveControl(T control, Int32 index)
        {

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Linear search using Equals; returns -1 when the list is empty or the item is not in it.
        /// </summary>
        public Int32 GetIndex(T control)
        {
            if (_controls == null || _controls.Count <= 0) return -1;
            try
            {
                for (int i = 0; i < _controls.Count; i++)
                {
                    if (_controls[i].Equals(control)) return i;
                }
            }
            catch { }
            return -1;
        }
        #endregion
        #endregion
    }
}
