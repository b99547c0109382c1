/*
 * Wraps a RichTextBox with a gutter on its left that shows the numbers of the visible lines.
 * ReallocateControls sizes the gutter from the line count, measured with this control's font, and
 * places the text box to its right. The Paint handler fills the gutter with the BackColor brush
 * and draws each number with the ForeColor brush at the height of its line. Text edits only
 * invalidate the control, while scrolling goes through a SimpleStormEventHelper that was given
 * Invalidate as its callback. A right click builds a small Cut, Copy, Paste and Select all menu
 * bound to the text box.
 */
using EvvaVo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTra
{
    public class LabRichTextBox : UserControl
    {
        private IContainer components;
        #region Fields

        /// <summary>
        /// _width and _height hold the last client size seen by ReallocateControls; the Paint
        /// handler uses _height as the lower limit for drawing numbers.
        /// </summary>
        protected Int32 _width;
        /// <summary>
        /// Left x, in pixels, at which line numbers are drawn inside the gutter.
        /// </summary>
        protected Int32 _init_width;
        protected Int32 _height;
        /// <summary>
        /// Gutter width in pixels; it is 0 when numbers are hidden or when the gutter would not
        /// fit.
        /// </summary>
        protected Int32 _text_width;

        /// <summary>
        /// Both brushes are recreated by the BackColor and ForeColor setters and released in
        /// Dispose.
        /// </summary>
        protected Brush _num_back_brush;
        protected Brush _num_fore_brush;

        protected Boolean _show_numbers;

        protected SimpleStormEventHelper _stormEventHelper;
        #region Controls

        protected RichTextBox richTextBox1;
        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// The colours are set before InitializeComponent so that both gutter brushes exist before
        /// any paint; ReallocateControls uses richTextBox1, so it must follow InitializeComponent.
        /// </summary>
        public LabRichTextBox()
        {
            BackColor = Color.AliceBlue;
            ForeColor = Color.Black;
            _show_numbers = true;
            _width = 0;
            _height = 0;
            _text_width = 0;
            _init_width = 2;
            InitializeComponent();
            ReallocateControls();
            _stormEventHelper = new SimpleStormEventHelper();
            // Scroll events go to the helper, which is given 750 and Invalidate as its callback.
            _stormEventHelper.Init(750, new DlgVoid(Invalidate));
        }
        /// <summary>
        /// The helper, whose callback is Invalidate, is destroyed and cleared first; then the
        /// components and both brushes are disposed and their fields set to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_stormEventHelper != null) { _stormEventHelper.Destroy(); _stormEventHelper = null; }
                if (components != null) components.Dispose();
                if (_num_back_brush != null) { _num_back_brush.Dispose(); _num_back_brush = null; }
                if (_num_fore_brush != null) { _num_fore_brush.Dispose(); _num_fore_brush = null; }
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTextBox1.Location = new System.Drawing.Point(23, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(85, 57);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            this.richTextBox1.VScroll += new System.EventHandler(this.richTextBox1_VScroll);
            this.richTextBox1.TextChanged += new System.EventHandler(this.richTextBox1_TextChanged);
            this.richTextBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.richTextBox1_MouseUp);
            // 
            // LabRichTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.richTextBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Name = "LabRichTextBox";
            this.Size = new System.Drawing.Size(109, 60);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.LabRichTextBox_Paint);
            this.Resize += new System.EventHandler(this.LabRichTextBox_Resize);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties

        /// <summary>
        /// Hides the base property so that a change also replaces the gutter background brush,
        /// disposing the old one, and repaints.
        /// </summary>
        public new Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                if (_num_back_brush != null) _num_back_brush.Dispose();
                _num_back_brush = new SolidBrush(value);
                Invalidate();
            }
        }
        /// <summary>
        /// Follows the same pattern for the brush that draws the numbers.
        /// </summary>
        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;
                if (_num_fore_brush != null) _num_fore_brush.Dispose();
                _num_fore_brush = new SolidBrush(value);
                Invalidate();
            }
        }

        /// <summary>
        /// Toggling re-lays out the control; with numbers hidden, the text box gets the whole
        /// client area.
        /// </summary>
        public Boolean ShowNum
        {
            get { return _show_numbers; }
            set
            {
                _show_numbers = value;
                ReallocateControls();
            }
        }
        public Boolean ReadOnly
        {
            get { return richTextBox1.ReadOnly; }
            set { richTextBox1.ReadOnly = value; }
        }
        /// <summary>
        /// Setting the text re-lays out the control because the gutter width depends on the line
        /// count; text typed by the user only triggers a repaint.
        /// </summary>
        public new String Text
        {
            get { return richTextBox1.Text; }
            set
            {
                richTextBox1.Text = value;
                ReallocateControls();
            }
        }
        /// <summary>
        /// Uses the same re-layout as Text, since loading RTF can change the line count.
        /// </summary>
        public String Rtf
        {
            get { return richTextBox1.Rtf; }
            set
            {
                richTextBox1.Rtf = value;
                ReallocateControls();
            }
        }
        public RichTextBox RichTextBox
        {
            get { return richTextBox1; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Measures with this control's bold Font and truncates to whole pixels; returns 0 if a
        /// Graphics cannot be created or measuring throws.
        /// </summary>
        public int GetTextWidth(string text)
        {
            try
            {
                Graphics g = CreateGraphics();
                SizeF size = g.MeasureString(text, Font);
                g.Dispose();
                return (int)size.Width;
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Starts from the line whose character lies at the box's top-left corner, so the numbers
        /// follow scrolling. Numbers are 1-based: if the first visible line index is 4, "5" is
        /// drawn first, then GetFirstCharIndexFromLine(5) gives the start of the next line, which
        /// is numbered 6.
        /// </summary>
        private void LabRichTextBox_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rec = new Rectangle(0, 0, _text_width, _height);
            // The gutter is cleared even when the box is empty, so old numbers disappear.
            e.Graphics.FillRectangle(_num_back_brush, rec);
            if (richTextBox1.Lines.Length == 0) return;
            Point point = new Point(0, 0);
            int firstIndex = richTextBox1.GetCharIndexFromPosition(point);
            if (firstIndex < 0) return;
            int firstLine = richTextBox1.GetLineFromCharIndex(firstIndex);
            if (firstLine < 0) return;
            int currentLine = firstLine + 1;
            // Shifts the numbers down by the box's top margin plus half the height difference
            // between the box font and this control's font, which centres them on each text line.
            int offset_y = richTextBox1.Margin.Top + ((richTextBox1.Font.Height - this.Font.Height) / 2);

            point = richTextBox1.GetPositionFromCharIndex(firstIndex);
            e.Graphics.DrawString(currentLine.ToString(), this.Font, _num_fore_brush, _init_width, point.Y + offset_y);
            // Stops once a line starts below the client height, or when GetFirstCharIndexFromLine
            // returns -1 past the last line.
            while (point.Y <= _height)
            {
                firstIndex = richTextBox1.GetFirstCharIndexFromLine(currentLine);
                if (firstIndex < 0) return;
                currentLine++;
                point = richTextBox1.GetPositionFromCharIndex(firstIndex);
                e.Graphics.DrawString(currentLine.ToString(), this.Font, _num_fore_brush, _init_width, point.Y + offset_y);
            }

        }
        private void LabRichTextBox_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }
        /// <summary>
        /// Reads the client size on every call, so it must run after a resize for the gutter and
        /// the box to fit.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            _width = ClientSize.Width;
            _height = ClientSize.Height;
            if (!_show_numbers)
            {
                _text_width = 0;
                richTextBox1.SetBounds(0, 0, _width, _height);
                Invalidate();
                return;
            }
            // Builds a string of zeros to measure: 0 or 1 line gives "00", 5 lines give "000", and
            // 150 lines give "0000" (150 becomes 15, then 1).
            Int32 lines_count = richTextBox1.Lines.Length;
            String wt = "00";
            while (lines_count > 1)
            {
                lines_count /= 10;
                wt += "0";

            }
            _text_width = GetTextWidth(wt);
            // If the gutter would take the whole width, it is dropped and the box gets the full
            // width.
            if (_text_width >= _width) { 
                _text_width = 0;
            }
            richTextBox1.SetBounds(_text_width, 0, _width - _text_width, _height);
            Invalidate();
        }
        #endregion

        private void richTextBox1_TextChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Scrolling does not repaint directly; it calls Start on the helper.
        /// </summary>
        private void richTextBox1_VScroll(object sender, EventArgs e)
        {
            _stormEventHelper.Start();
        }

        /// <summary>
        /// A new menu is built on each right-button release, assigned to the text box and shown at
        /// the pointer position; its items call the box's Cut, Copy, Paste and SelectAll.
        /// </summary>
        private void richTextBox1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ContextMenu menu = new ContextMenu();
                MenuItem item = new MenuItem("Вырезать");
                item.Click += new EventHandler(CutAction);
                menu.MenuItems.Add(item);
                item = new MenuItem("Копировать");
                item.Click += new EventHandler(CopyAction);
                menu.MenuItems.Add(item);
                item = new MenuItem("Вставить");
                item.Click += new EventHandler(PasteAction);
                menu.MenuItems.Add(item);
                item = new MenuItem("Выделить всё");
                item.Click += new EventHandler(SelectAllAction);
                menu.MenuItems.Add(item);

                richTextBox1.ContextMenu = menu;
                menu.Show(richTextBox1, e.Location);
            }
        }
        private void CutAction(Object sender, EventArgs e)
        {
            richTextBox1.Cut();
        }
        private void CopyAction(Object sender, EventArgs e)
        {
            richTextBox1.Copy();
        }
        private void PasteAction(Object sender, EventArgs e)
        {
            richTextBox1.Paste();
        }
        private void SelectAllAction(Object sender, EventArgs e)
        {
            richTextBox1.SelectAll();
        }
    }
}
