/*
 * A titled text field: label1 fills the control above a 20-pixel textBox1 strip, and the box's
 * background colour shows its state (normal, editing, changed, read-only or inactive). Focus entry
 * starts an edit. Enter passes the typed value to ValueChanged subscribers, who can reject it
 * through the escape flag. Escape, focus loss and rejection all restore the last accepted value
 * kept in _old_text. Text set from outside is ignored during an edit; otherwise it becomes the new
 * accepted value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabLabelEditControl : UserControl
    {
        /// <summary>
        /// Handlers get a ValueChangedArgs holding the typed text, and setting its escape flag
        /// rejects that value.
        /// </summary>
        public ValueChangedEvent ValueChanged;

        /// <summary>
        /// True from focus entry to focus loss of an editable box; while it is set, outside Text
        /// assignments are dropped.
        /// </summary>
        protected bool _editState;
        protected bool _isActive;
        /// <summary>
        /// Set only while the Text setter writes the box, so textBox1_TextChanged skips recolouring
        /// for that change.
        /// </summary>
        protected bool _out_set_text;
        /// <summary>
        /// Last accepted value, restored on Escape, on focus loss and after a rejected commit.
        /// </summary>
        protected string _old_text;
        protected System.Drawing.Color _bk_normal;
        protected System.Drawing.Color _bk_edit;
        protected System.Drawing.Color _bk_changed;
        protected System.Drawing.Color _bk_readonly;
        protected System.Drawing.Color _bk_nonactive;

        /// <summary>
        /// Raised only from clicks on the label, through FireMouseClick.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler MouseClick;

        private System.ComponentModel.IContainer components;
        protected Label label1;
        protected TextBox textBox1;

        public LabLabelEditControl()
        {
            _editState = false;
            _isActive = false;
            _out_set_text = false;
            _bk_normal = System.Drawing.Color.LightSteelBlue;
            _bk_edit = System.Drawing.SystemColors.Window;
            _bk_changed = System.Drawing.Color.LightPink;
            _bk_readonly = System.Drawing.Color.LightGray;
            _bk_nonactive = System.Drawing.Color.DarkGray;

            InitializeComponent();
            ReallocateControls();
            // Starts inactive, so the box is disabled and shows the inactive colour until a caller
            // sets IsActive to true.
            IsActive = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region - - - - - - - INITIALIZATION

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.LightBlue;
            this.label1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.label1_MouseClick);
            this.label1.Location = new System.Drawing.Point(169, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(149, 50);
            this.label1.TabIndex = 0;
            this.label1.Text = "";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // textBox1
            // 
            this.textBox1.AllowDrop = true;
            this.textBox1.AutoSize = false;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(182, 103);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(100, 13);
            this.textBox1.TabIndex = 1;
            this.textBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.textBox1.Enter += new System.EventHandler(this.textBox1_Enter);
            this.textBox1.Leave += new System.EventHandler(this.textBox1_Leave);
            this.textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
            // 
            // LabLabelEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Name = "LabLabelEditControl";
            this.Size = new System.Drawing.Size(435, 148);
            this.SizeChanged += new System.EventHandler(this.LabLabelEditControl_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void label1_MouseClick(object sender, MouseEventArgs e)
        {
            label1.Focus();
            FireMouseClick(e);
        }

        protected virtual void FireMouseClick(MouseEventArgs e)
        {
            try
            {
                // Exceptions from subscribers are caught and dropped so that a failing handler
                // does not break the click.
                if (MouseClick != null) { MouseClick(this, e); }
            }
            catch { }
        }

        #endregion - - - - - - - INITIALIZATION


        public bool EditState { get { return _editState; } }
        public string Title { get { return label1.Text; } set { label1.Text = value; label1.Invalidate(); } }
        /// <summary>
        /// Read-only wins in colouring: IsActive and focus loss also pick the read-only colour
        /// while this is set.
        /// </summary>
        public bool ReadOnly { get { return textBox1.ReadOnly; } set { textBox1.ReadOnly = value; if (value) { SetBkReadOnly(); } else { SetBkNormal(); } } }
        public bool IsActive { get { return _isActive; } set { _isActive = value; if (value) { textBox1.Enabled = true; if (this.ReadOnly) { SetBkReadOnly(); } else { SetBkNormal(); } } else { SetBkInactive(); textBox1.Enabled = false; } } }
        public string Text
        {
            get { return textBox1.Text; }
            set
            {
                // Ignored during an edit so that an outside update cannot overwrite what the user
                // is typing.
                if (_editState) { return; }
                _out_set_text = true;
                textBox1.Text = value;
                // Also recorded as the accepted value, so a later focus loss keeps it instead of
                // reverting.
                _old_text = value;
                textBox1.Invalidate();
                _out_set_text = false;
            }
        }
        /// <summary>
        /// BackColor and ForeColor affect only the title label; the box colour comes from the Bk
        /// properties.
        /// </summary>
        public System.Drawing.Color BackColor { get { return label1.BackColor; } set { label1.BackColor = value; this.Invalidate(); } }
        public System.Drawing.Color ForeColor { get { return label1.ForeColor; } set { label1.ForeColor = value; this.Invalidate(); } }
        public System.Drawing.Color BkNormal { get { return _bk_normal; } set { _bk_normal = value; this.Invalidate(); } }
        public System.Drawing.Color BkEdit { get { return _bk_edit; } set { _bk_edit = value; this.Invalidate(); } }
        public System.Drawing.Color BkChanged { get { return _bk_changed; } set { _bk_changed = value; this.Invalidate(); } }
        public System.Drawing.Color BkReadOnly { get { return _bk_readonly; } set { _bk_readonly = value; this.Invalidate(); } }
        public System.Drawing.Color BkInactive { get { return _bk_nonactive; } set { _bk_nonactive = value; this.Invalidate(); } }

        protected void SetBkNormal() { textBox1.BackColor = BkNormal; this.Invalidate(); }
        protected void SetBkEdit() { textBox1.BackColor = BkEdit; this.Invalidate(); }
        protected void SetBkChanged() { textBox1.BackColor = BkChanged; this.Invalidate(); }
        protected void SetBkReadOnly() { textBox1.BackColor = BkReadOnly; this.Invalidate(); }
        protected void SetBkInactive() { textBox1.BackColor = BkInactive; this.Invalidate(); }

        protected virtual void ReallocateControls()
        {
            int w = this.ClientSize.Width;
            int h = this.ClientSize.Height;
            // The box keeps a fixed 20-pixel height at the bottom and the label takes the rest; a
            // 400x100 client area gives a 400x80 label and a box starting at y=80.
            int i = 20;
            this.label1.SetBounds(0, 0, w, h - i);
            textBox1.SetBounds(0, h - i, w, i);
        }

        protected void LabLabelEditControl_SizeChanged(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        protected void textBox1_Enter(object sender, EventArgs e)
        {
            if (ReadOnly) { return; }

            _editState = true;
            SetBkEdit();
        }

        protected void textBox1_Leave(object sender, EventArgs e)
        {
            _editState = false;
            // Unconfirmed typing is discarded on focus loss; only a value accepted with Enter
            // survives, because it is already in _old_text.
            if (_old_text != textBox1.Text) { textBox1.Text = _old_text; }
            if (ReadOnly) { SetBkReadOnly(); } else { SetBkNormal(); }
        }

        protected void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (ReadOnly) { return; }

            // Outside an edit every change counts as accepted, which keeps _old_text in step with
            // programmatic changes.
            if (!_editState) { _old_text = textBox1.Text; }
            if (_out_set_text) { return; }

            // The box shows the changed colour while its text differs from the accepted value, and
            // the edit colour again once they match.
            if (_old_text == textBox1.Text) { SetBkEdit(); } else { SetBkChanged(); }
        }

        protected virtual void FireTextChanged(string text)
        {
            try
            {
                // Read-only boxes never notify subscribers.
                if (ReadOnly) { return; }

                ValueChangedArgs args = new ValueChangedArgs(text);
                if (ValueChanged != null) { ValueChanged(this, args); }

                // A rejected value is replaced by the previous one and reported in an error box;
                // otherwise the sent text becomes the accepted value.
                if (args.escape)
                {
                    string message = string.Format("Значение [{0}] отклонено или не передано; будет возвращено предыдущее значение [{1}].", textBox1.Text, _old_text);
                    textBox1.Text = _old_text;
                    MessageBox.Show(this, message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    _old_text = text;
                }
                SetBkEdit();
            }
            catch { }
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            int keyCode = e.KeyValue;
            // Key code 13 is Enter, which commits through FireTextChanged; 27 is Escape, which
            // reverts to the accepted value without notifying anyone.
            if (keyCode == 13)
            {
                FireTextChanged(textBox1.Text);
                SetBkEdit();
            }
            else if (keyCode == 27)
            {
                textBox1.Text = _old_text;
                SetBkEdit();
            }
        }

    }
}
