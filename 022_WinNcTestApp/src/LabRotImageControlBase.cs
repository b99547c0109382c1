/*
 * Draws a round dial that rotates about the control's center and raises an event when one of five
 * click zones is hit. The base class keeps a cached image and brushes, and rebuilds them through
 * `SafeReCreateImages` whenever the size or a color or percentage property changes.
 * `SafeReCreateImages` runs the rebuild on the UI thread. Painting and clicks are routed into
 * virtual two-argument hooks. `LabCircleControl` overrides those hooks: it renders a filled disk
 * with a mark line into a bitmap, then each paint rotates that bitmap by the current angle and
 * overlays a sector ring and centered text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Base for rotating-image controls; holds the shared resources and the rebuild-on-change
    /// plumbing, while drawing itself is left to subclasses through the virtual hooks.
    /// </summary>
    public class LabRotImageControlBase : UserControl
    {

        #region Ctor, Dtor, Fields
        public LabRotImageControlBase()
        {
            InitializeComponent();
            // Going through the overridden setter already rebuilds the brushes during
            // construction; a subclass's `ReCreateImages` override runs here too, after that
            // subclass's field initializers have run.
            ForeColor = Color.LightSteelBlue;
        }


        protected IContainer components; 

        /// <summary>
        /// Besides the designer container, releases the cached image and the brushes that
        /// `ReCreateImages` allocates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                LabObjUtilites.Destroy(ref _driveImage);
                LabObjUtilites.Destroy(ref _outerImage);
                LabObjUtilites.Destroy(ref _fore_br);
                LabObjUtilites.Destroy(ref _text_br);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// `_outerImage` is only read and released in the shown code; when non-null, `OnPaint`
        /// draws it instead of the generated `_driveImage`.
        /// </summary>
        protected Image _driveImage;
        protected Image _outerImage;
        protected Brush _fore_br;
        protected Brush _text_br;


        #region InitializeComponent
        /// <summary>
        /// `PostInitializeComponent` is virtual and is called here from the base constructor, so a
        /// subclass override runs before the subclass constructor body.
        /// </summary>
        protected void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LabRotImageControlBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LabRotImageControlBase";
            this.Size = new System.Drawing.Size(100, 100);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this._MouseClick);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this._Paint);
            this.Resize += new System.EventHandler(this._Resize);
            this.PostInitializeComponent();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Exceptions thrown by subclass click handling are swallowed here and never reach
        /// WinForms.
        /// </summary>
        void _MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                this.OnMouseClick(sender, e);
            }
            catch
            {
            }
        }

        protected virtual void OnMouseClick(object sender, MouseEventArgs e)
        {
        }

        protected virtual void PostInitializeComponent()
        {
        }
        #endregion

        #endregion

        #region Properties & Functions

        /// <summary>
        /// Angle in degrees that the image is turned by when painted; subclasses keep it in the
        /// -180..180 range.
        /// </summary>
        protected double _rot_angle_grad = 90.0;
        protected Color _mark_color = Color.Black;
        protected uint _fill_percent = 90;
        protected Color _text_color = Color.DarkBlue;
        protected uint _mark_percent = 20;



        #region PaintHandler
        /// <summary>
        /// Forwards to a two-argument `OnPaint` overload; this is a separate method from
        /// `Control.OnPaint(PaintEventArgs)`, not an override of it.
        /// </summary>
        protected void _Paint(object sender, PaintEventArgs e)
        {
            OnPaint(sender, e);
        }

        protected virtual void OnPaint(object sender, PaintEventArgs e)
        {
        }
        #endregion

        #region ResizeHandler
        protected void _Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }
        #endregion

        protected virtual void ReallocateControls()
        {
            SafeReCreateImages();
        }

        /// <summary>
        /// `Resize` and property setters may be reached from another thread; `BeginInvoke` queues
        /// the rebuild asynchronously on the control's thread rather than waiting for it.
        /// </summary>
        protected virtual void SafeReCreateImages()
        {
            if (!InvokeRequired)
            {
                ReCreateImages();
            }
            else
            {
                DlgVoid dlg = ReCreateImages;
                this.BeginInvoke(dlg);
            }
        }

        /// <summary>
        /// Releases the drive image and rebuilds only the two brushes; with no override, the drive
        /// image therefore stays empty after a rebuild.
        /// </summary>
        protected virtual void ReCreateImages()
        {
            try
            {
                LabObjUtilites.Destroy(ref _driveImage);
                LabObjUtilites.Destroy(ref _fore_br);
                LabObjUtilites.Destroy(ref _text_br);

                _fore_br = new SolidBrush(ForeColor);
                _text_br = new SolidBrush(_text_color);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Values above 100 are clamped to 100; the new value takes effect only after the image is
        /// rebuilt.
        /// </summary>
        public uint FillPercent
        {
            get
            {
                return _fill_percent;
            }
            set
            {
                if (value > 100)
                    value = 100;
                _fill_percent = value;
                SafeReCreateImages();
            }
        }


        public uint MarkPercent
        {
            get
            {
                return _mark_percent;
            }
            set
            {
                if (value > 100)
                    value = 100;
                _mark_percent = value;
                SafeReCreateImages();
            }
        }
        /// <summary>
        /// Background changes need only a repaint, because `OnPaint` clears with `BackColor` each
        /// time.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                Invalidate();
            }
        }
        /// <summary>
        /// The fore brush also paints the dial disk, so a color change needs a full rebuild.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                SafeReCreateImages();
                Invalidate();
            }
        }

        public virtual Color MarkColor
        {
            get
            {
                return _mark_color;
            }
            set
            {
                _mark_color = value;
                SafeReCreateImages();
                Invalidate();
            }
        }

        public virtual Color TextColor
        {
            get
            {
                return _text_color;
            }
            set
            {
                _text_color = value;
                SafeReCreateImages();
                Invalidate();
            }
        }

        /// <summary>
        /// Returns the cached brush, which is replaced on every rebuild, so callers should not keep
        /// it.
        /// </summary>
        public virtual Brush ForeBrush
        {
            get
            {
                return _fore_br;
            }
        }

        public virtual Brush TextBrush
        {
            get
            {
                return _text_br;
            }
        }

        public virtual double AngleGradOneRev
        {
            get
            {
                return _rot_angle_grad;
            }
        }

        #endregion

    }


    /// <summary>
    /// Dial control: a disk with a radius mark that turns with `AngleGrad`, a sector ring starting
    /// at twelve o'clock, centered text, and five clickable zones.
    /// </summary>
    public class LabCircleControl : LabRotImageControlBase
    {

        #region Ctor
        public LabCircleControl()
        {
        }
        #endregion

        #region Dtor
        /// <summary>
        /// Releases the font and sector brush created by this class, then lets the base release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                LabObjUtilites.Destroy(ref _text_font);
                LabObjUtilites.Destroy(ref _sector_br);
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Fields
        protected Font _text_font;
        protected Brush _sector_br;

        /// <summary>
        /// When true, the text uses the font generated from the dial size; otherwise it uses the
        /// control's `Font`.
        /// </summary>
        protected bool _auto_font = true;

        protected Color _sector_color = Color.DarkRed;

        protected uint _sector_fill_percent = 60;
        protected uint _min_sector_fill_percent = 40;

        protected double _sector_angle_grad = 20.0;
        /// <summary>
        /// Raw value last assigned to `AngleGrad`; the normalized copy actually drawn lives in
        /// `_rot_angle_grad`.
        /// </summary>
        protected double _dbl_angle;
        protected uint _zone_size = 20;
        #endregion

        #region PostInitializeComponent
        /// <summary>
        /// Runs from inside the base constructor, before this class's constructor body.
        /// </summary>
        protected override void PostInitializeComponent()
        {
            Name = "LabCircleControl";
        }
        #endregion

        #region Event
        /// <summary>
        /// Raised at the end of each successful paint, after the dial, sector and text, so handlers
        /// can draw on top with the same `Graphics`.
        /// </summary>
        public event EventHandler<PaintEventArgs> ExtPaint;
        #endregion

        /// <summary>
        /// Rebuilds the sector brush, the auto-size font and the dial bitmap after the base has
        /// rebuilt the fore and text brushes.
        /// </summary>
        protected override void ReCreateImages()
        {
            try
            {
                base.ReCreateImages();
                LabObjUtilites.Destroy(ref _text_font);
                LabObjUtilites.Destroy(ref _sector_br);

                _sector_br = new SolidBrush(_sector_color);

                Rectangle rc = this.ClientRectangle;
                int w = rc.Width;
                int h = rc.Height;
                int size = w;
                if (size > h)
                    size = h;

                // The dial is square with side equal to the shorter client side times the fill
                // percentage, e.g. a 300x200 client at 90% gives 180; at zero size no bitmap or
                // font is made and nothing is painted.
                size = size * (int)_fill_percent / 100;
                if (size <= 0)
                    return;

                string fnt_name = "Arial";
                if (Font != null)
                    fnt_name = Font.Name;

                // Font height scales with the dial, e.g. a 180 px dial gives 15-point text.
                _text_font = new Font(fnt_name, size / 12f);

                Bitmap map = new Bitmap(size, size);
                Graphics gr = Graphics.FromImage(map);

                gr.FillEllipse(_fore_br, 0, 0, size, size);
                // The mark is drawn at mid-height, from the right edge inward by half of
                // `MarkPercent` of the side, e.g. 180 px at 20% runs from x=180 to x=162; before
                // rotation it points to three o'clock.
                using (Pen pn = new Pen(_mark_color, 3))
                    gr.DrawLine(pn, size, size / 2, size - (size * (int)_mark_percent / 200), size / 2);
                _driveImage = map;

                Invalidate();
            }
            catch
            {
            }

        }

        /// <summary>
        /// Draws the rotated dial first, then the sector ring, then the text, and finally lets
        /// `ExtPaint` handlers draw on top.
        /// </summary>
        protected override void OnPaint(object sender, PaintEventArgs e)
        {
            Image image = _driveImage;
            if (_outerImage != null)
                image = _outerImage;
            if (image == null)
                return;

            e.Graphics.Clear(BackColor);
            Rectangle rec = this.ClientRectangle;
            int w = rec.Width;
            int h = rec.Height;

            int simW = image.Width;
            int simH = image.Height;
            // The text box is half the image's width and a third of its height, centered in the
            // client area.
            float dx = simW/2f;
            float dy = simH/3f;
            RectangleF rcText = new RectangleF(w / 2f - dx / 2f, h / 2f - dy / 2f, dx, dy);
            int ssq = w;
            if (ssq > h)
                ssq = h;

            try
            {
                // The transforms are appended in order: shift the image's center to the origin,
                // rotate by the negated angle, then move it to the client center. The image
                // therefore turns about its own center; because GDI+ angles run clockwise on
                // screen, a positive angle turns it counterclockwise.
                e.Graphics.TranslateTransform(-simW / 2.0F, -simH / 2.0F, System.Drawing.Drawing2D.MatrixOrder.Append);
                e.Graphics.RotateTransform(-(float)_rot_angle_grad, System.Drawing.Drawing2D.MatrixOrder.Append);
                e.Graphics.TranslateTransform(w / 2.0F, h / 2.0F, System.Drawing.Drawing2D.MatrixOrder.Append);
                e.Graphics.DrawImageUnscaled(image, 0, 0, w, h);
                // Reset so that the sector and text are drawn upright and unrotated.
                e.Graphics.ResetTransform();

                if (_sector_br != null && _fore_br != null && _sector_fill_percent > 0)
                {
                    // Radius is half the percentage of the shorter client side, e.g. 200 px at 60%
                    // gives 60 px.
                    int sectRad = ssq * (int)_sector_fill_percent / 200;
                    Rectangle sectRect = new Rectangle(w / 2 - sectRad, h / 2 - sectRad, 2 * sectRad, 2 * sectRad);
                    e.Graphics.FillEllipse(_fore_br, sectRect);

                    // A disk is painted over the dial, then a 1 px line runs from the center up to
                    // twelve o'clock, then a pie starts at -90° (twelve o'clock) and sweeps by the
                    // sector angle, clockwise for positive values.
                    e.Graphics.FillRectangle(_sector_br, w / 2, h / 2 - sectRad, 1, sectRad);
                    e.Graphics.FillPie(_sector_br, sectRect, -90f, (float)_sector_angle_grad);

                    if (_min_sector_fill_percent > 0)
                    {
                        // Overpainting a smaller disk in the fore color leaves only a ring, e.g.
                        // 60 px outer and 40 px inner radius give a ring 20 px wide.
                        int sectRad1 = ssq * (int)_min_sector_fill_percent / 200;
                        Rectangle sectRect1 = new Rectangle(w / 2 - sectRad1, h / 2 - sectRad1, 2 * sectRad1, 2 * sectRad1);
                        e.Graphics.FillEllipse(_fore_br, sectRect1);
                    }
                }
                // `TextFont` may return the control's `Font` instead of the generated one,
                // depending on `AutoFontSize`.
                if (!string.IsNullOrEmpty(Text) && _text_font != null && _text_br != null)
                {
                    StringFormat strFmt = new StringFormat();
                    strFmt.Alignment = StringAlignment.Center;
                    strFmt.LineAlignment = StringAlignment.Center;

                    e.Graphics.DrawString(Text, TextFont, _text_br, rcText, strFmt);
                }

                if (ExtPaint != null)
                    ExtPaint(this, e);
            }
            catch
            {
            }
        }


        /// <summary>
        /// Changing the zone size only affects hit testing in `GetLocation`, so a repaint is all
        /// that is requested.
        /// </summary>
        public uint ZoneSize
        {
            get
            {
                return _zone_size;
            }
            set
            {
                _zone_size = value;
                Invalidate();
            }
        }


        public bool AutoFontSize
        {
            get
            {
                return _auto_font;
            }
            set
            {
                _auto_font = value;
                SafeReCreateImages();
            }
        }

        /// <summary>
        /// Capped at the current `SectorFillPercent`, so the inner disk never covers the whole
        /// sector.
        /// </summary>
        public uint MinSectorFillPercent
        {
            get
            {
                return _min_sector_fill_percent;
            }
            set
            {
                if (value > _sector_fill_percent)
                    value = _sector_fill_percent;
                _min_sector_fill_percent = value;
                SafeReCreateImages();
            }
        }

        /// <summary>
        /// Lowering the outer sector also lowers the inner minimum, so that the minimum stays less
        /// than or equal to the sector.
        /// </summary>
        public uint SectorFillPercent
        {
            get
            {
                return _sector_fill_percent;
            }
            set
            {
                if (value > 100)
                    value = 100;
                _sector_fill_percent = value;
                if (_min_sector_fill_percent > _sector_fill_percent)
                    _min_sector_fill_percent = _sector_fill_percent;
                SafeReCreateImages();
            }
        }

        /// <summary>
        /// The getter returns the raw value, which may be outside -180..180; the drawn angle is
        /// that value wrapped into that range.
        /// </summary>
        public double AngleGrad
        {
            get
            {
                return _dbl_angle;
            }
            set
            {
                _dbl_angle = value;
                if (value >= -180 && value <= 180)
                {
                    _rot_angle_grad = _dbl_angle;
                    Invalidate();
                    return;
                }

                // Wrapping works on the magnitude, and the sign is restored at the end: 370 gives
                // quotient 1 and remainder 10, so 10; 190 gives 190, which wraps to -170.
                double val = value;
                bool isPos = true;
                if (val < 0)
                {
                    val = -val;
                    isPos = false;
                }

                double quot = val / 360;
                if (isPos)
                {
                    quot = Math.Floor(quot);
                }
                else
                {
                    // For negative input, rounding up over-subtracts: -190 gives quotient 1 and
                    // remainder -170, and negation then yields 170, equivalent to -190.
                    quot = Math.Ceiling(quot);
                }

                double rem = val - 360 * quot;

                while (rem > 180)
                    rem -= 360;

                while (rem < -180)
                    rem += 360;

                if (!isPos)
                    rem = -rem;

                _rot_angle_grad = rem;
                Invalidate();

            }
        }

        /// <summary>
        /// The sweep is clamped to -180..180 and only repaints, because the sector is drawn
        /// directly in `OnPaint`.
        /// </summary>
        public double AngleGradSector
        {
            get
            {
                return _sector_angle_grad;
            }
            set
            {
                if (value < -180.0)
                    value = -180.0;
                else if (value > 180)
                    value = 180.0;
                _sector_angle_grad = value;
                Invalidate();
            }
        }

        public virtual Color SectorColor
        {
            get
            {
                return _sector_color;
            }
            set
            {
                _sector_color = value;
                // Here the rebuild runs on the calling thread directly rather than through
                // `SafeReCreateImages`.
                ReCreateImages();
                Invalidate();
            }
        }

        /// <summary>
        /// With auto sizing on, this can be null when the dial is too small to get a font;
        /// `OnPaint` then skips the text.
        /// </summary>
        public virtual Font TextFont
        {
            get
            {
                if (_auto_font)
                    return _text_font;
                else
                    return Font;
            }
        }

        public virtual Brush SectorBrush
        {
            get
            {
                return _sector_br;
            }
        }



        /// <summary>
        /// Corner zones are squares of side `_zone_size` at each client corner; the center zone is
        /// twice as large and centered. Any other enum value throws.
        /// </summary>
        public Rectangle GetLocation(ZoneEnum ze)
        {
            
            switch (ze)
            {
                case ZoneEnum.TopLeft:
                    return new Rectangle(0, 0, (int)_zone_size, (int)_zone_size);
                case ZoneEnum.TopRight:
                    return new Rectangle(ClientRectangle.Width - (int)_zone_size, 0, (int)_zone_size, (int)_zone_size);
                case ZoneEnum.BottomLeft:
                    return new Rectangle(0, ClientRectangle.Height - (int)_zone_size, (int)_zone_size, (int)_zone_size);
                case ZoneEnum.BottomRight:
                    return new Rectangle(ClientRectangle.Width - (int)_zone_size, ClientRectangle.Height - (int)_zone_size, (int)_zone_size, (int)_zone_size);
                case ZoneEnum.Center:
                    return new Rectangle(ClientRectangle.Width/2 - (int)_zone_size, ClientRectangle.Height/2 - (int)_zone_size, 2*(int)_zone_size, 2*(int)_zone_size);
                default:
                    throw new ArgumentOutOfRangeException("ce");
            }
        }

        /// <summary>
        /// A zone size of zero disables all zone events.
        /// </summary>
        protected override void OnMouseClick(object sender, MouseEventArgs e)
        {
            if (_zone_size == 0)
                return;
            try
            {
                // Each zone is tested on its own, with no else, so on a small control with
                // overlapping zones one click can raise `ZoneClicked` several times.
                ZoneEnum ze = ZoneEnum.TopLeft;
                if (GetLocation(ze).Contains(e.Location))
                    if (ZoneClicked != null)
                        ZoneClicked(this, new ZoneEventArgs(ze));

                ze = ZoneEnum.TopRight;
                if (GetLocation(ze).Contains(e.Location))
                    if (ZoneClicked != null)
                        ZoneClicked(this, new ZoneEventArgs(ze));


                ze = ZoneEnum.BottomLeft;
                if (GetLocation(ze).Contains(e.Location))
                    if (ZoneClicked != null)
                        ZoneClicked(this, new ZoneEventArgs(ze));

                ze = ZoneEnum.BottomRight;
                if (GetLocation(ze).Contains(e.Location))
                    if (ZoneClicked != null)
                        ZoneClicked(this, new ZoneEventArgs(ze));

                ze = ZoneEnum.Center;
                if (GetLocation(ze).Contains(e.Location))
                    if (ZoneClicked != null)
                        ZoneClicked(this, new ZoneEventArgs(ze));

            }
            catch
            {
            }

        }

        public enum ZoneEnum
        {
            TopLeft = 0,
            TopRight = 1,
            BottomLeft = 2,
            BottomRight = 3,
            Center = 4,
        }
        
        /// <summary>
        /// Carries the zone that was hit, in the public `value` field.
        /// </summary>
        public class ZoneEventArgs : EventArgs
        {
            public ZoneEnum value;

            public ZoneEventArgs(ZoneEnum value)
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Raised from click handling; exceptions thrown by handlers are caught and discarded.
        /// </summary>
        public event EventHandler<ZoneEventArgs> ZoneClicked;
    }
}
