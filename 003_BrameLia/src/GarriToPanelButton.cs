/*
 * Draws a configurable panel button from three source images and reports mouse actions as numbered
 * events. InitControl stores the config and loads the background, lit background and icon images.
 * OnPaint compares the client size with the size the composed images were built for and, on a
 * mismatch, rebuilds them on a BackgroundWorker, drawing the previous images until the worker's
 * completion handler invalidates. LEDState picks the lit or unlit composite, and the pressed and
 * hover flags set by the mouse handlers add bevel lines. Mouse down, up and click are queued into
 * the shared EventReceiver list when both it and Config are set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using BrameLia;
using EvvaVo;

namespace BrameLia
{
  public class GarriToPanelButton : Button
  {
    private bool _ledState = false;
    private Image _icon = null;
    private Image _button = null;
    private Image _buttonLit = null;
    /// <summary>
    /// Size the two composite bitmaps were built for. It starts as 0x0, so the first paint with a
    /// client area larger than 1x1 starts a build.
    /// </summary>
    private Size _imageSize = new Size();
    private Image _inactiveButton = null;
    private Image _activeButton = null;

    private bool _isMouseOver = false;
    private bool _isButtonPressed = false;

    /// <summary>
    /// Set while a background build runs, so that OnPaint starts at most one worker at a time; the
    /// completion handler clears it.
    /// </summary>
    private bool _bgImagesInProgress = false;

    #region constructor
    public GarriToPanelButton()
    {
      // Double buffering lets OnPaint fill the background and draw the images, border and bevel
      // off screen before they appear.
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      FlatStyle = FlatStyle.Popup;
      BackColor = Color.LightGray;
    }
    #endregion

    #region public properties
    public GarriToPanelButtonConfig Config { get; set; }

    public bool LEDState
    {
      get { return _ledState; }
      set
      {
        // Repaints only when the value actually changes, so setting the same state again causes no
        // redraw.
        if (_ledState != value)
        {
          _ledState = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Shared queue that the mouse handlers post to; when it is null, or Config is null, mouse
    /// actions are not reported.
    /// </summary>
    public GarriToPanelButtonEventList EventReceiver { get; set; }
    #endregion

    #region public methods
    /// <summary>
    /// Config.Layout must be non-null here. Composites are built from the images loaded here, but
    /// only when OnPaint sees a new size, so images loaded after the first build show only after
    /// the next size change.
    /// </summary>
    public void InitControl(GarriToPanelButtonConfig config)
    {
      // save config
      Config = config;

      // load images
      _icon = Helper.LoadImage(Config.Layout.Image);
      _button = Helper.LoadImage(Config.Layout.Button);
      _buttonLit = Helper.LoadImage(Config.Layout.ButtonLit);
    }
    #endregion

    #region event handling
    protected override void OnMouseDown(MouseEventArgs mevent)
    {
      if (Config != null && EventReceiver != null)
        EventReceiver.AddEvent(GarriToPanelButtonEventType.Down, Config.Number);

      // OnPaint reads this flag to draw the sunken bevel; OnMouseUp clears it again.
      _isButtonPressed = true;

      base.OnMouseDown(mevent);
    }

    protected override void OnMouseUp(MouseEventArgs mevent)
    {
      if (Config != null && EventReceiver != null)
        EventReceiver.AddEvent(GarriToPanelButtonEventType.Up, Config.Number);

      _isButtonPressed = false;

      base.OnMouseUp(mevent);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
      // Queues a Pressed event in addition to the Down and Up events from the other handlers, so
      // one click yields three events for the same button number.
      if (Config != null && EventReceiver != null)
        EventReceiver.AddEvent(GarriToPanelButtonEventType.Pressed, Config.Number);

      base.OnMouseClick(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      // The hover flag only affects OnPaint while the button is not pressed.
      _isMouseOver = true;
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      _isMouseOver = false;
      base.OnMouseLeave(e);
    }
    #endregion

    #region private methods
    /// <summary>
    /// Composes the unlit and lit bitmaps at the given size; CreateImagesBg runs it on a worker
    /// thread. A missing background becomes a bitmap cleared to BackColor, which is LightGray
    /// unless changed. The icon, if any, is scaled to the full size and drawn over each background.
    /// </summary>
    private void CreateImages(Size size)
    {
      // initialize button
      Image button = null;
      if (_button != null)
        button = ImageUtilities.CreateScaledImage(_button, size, false);
      else
      {
        button = new Bitmap(size.Width, size.Height);
        Graphics.FromImage(button).Clear(BackColor);
      }

      // initialize button lit
      Image buttonLit = null;
      if (_buttonLit != null)
        buttonLit = ImageUtilities.CreateScaledImage(_buttonLit, size, false);
      else
      {
        // Without a lit image, the lit background is the plain one covered with white at alpha 200
        // of 255 (about 78 percent white), so the lit state still looks brighter.
        buttonLit = new Bitmap(size.Width, size.Height);
        Graphics g = Graphics.FromImage(buttonLit);
        g.DrawImageUnscaled(button, 0, 0);
        g.FillRectangle(new SolidBrush(Color.FromArgb(200, Color.White)), new Rectangle(new Point(0, 0), size));
      }

      // overlay button with icon
      Image scaledIcon = null;
      if (_icon != null)
      {
        scaledIcon = ImageUtilities.CreateScaledImage(_icon, size, false);
      }

      // create button in un-active state
      Bitmap bmpHalf = new Bitmap(size.Width, size.Height);
      // Both composites use the same high-quality settings and start transparent, so parts the
      // images leave uncovered show the LightGray that OnPaint fills first.
      Graphics g1 = Graphics.FromImage(bmpHalf);
      g1.PageUnit = GraphicsUnit.Pixel;
      g1.SmoothingMode = SmoothingMode.HighQuality;
      g1.InterpolationMode = InterpolationMode.HighQualityBicubic;
      g1.CompositingMode = CompositingMode.SourceOver;
      g1.CompositingQuality = CompositingQuality.HighQuality;

      g1.Clear(Color.Transparent);
      g1.DrawImageUnscaled(button, 0, 0);
      if (scaledIcon != null)
      {
        g1.DrawImageUnscaled(scaledIcon, 0, 0);
      }

      // Assigned only once drawing on the bitmap is complete.
      _inactiveButton = bmpHalf;

      // create button in active state
      Bitmap bmpHalf2 = new Bitmap(size.Width, size.Height);
      Graphics g2 = Graphics.FromImage(bmpHalf2);
      g2.PageUnit = GraphicsUnit.Pixel;
      g2.SmoothingMode = SmoothingMode.HighQuality;
      g2.InterpolationMode = InterpolationMode.HighQualityBicubic;
      g2.CompositingMode = CompositingMode.SourceOver;
      g2.CompositingQuality = CompositingQuality.HighQuality;

      g2.Clear(Color.Transparent);
      g2.DrawImageUnscaled(buttonLit, 0, 0);
      if (scaledIcon != null)
      {
        g2.DrawImageUnscaled(scaledIcon, 0, 0);
      }

      _activeButton = bmpHalf2;

      // safe image size for next rezise-event
      _imageSize = size;
    }

    /// <summary>
    /// Starts a worker to rebuild the composites unless one is already running. A size change
    /// during a run is caught afterwards, because the completion handler invalidates and the next
    /// OnPaint compares again. For example, if the client grows from 100x40 to 120x40 mid-build,
    /// the worker records 99x39, and the following paint sees 119x39 and starts another build.
    /// </summary>
    private void CreateImagesBg(Size drawingRectSize)
    {
      if (!_bgImagesInProgress)
      {
        _bgImagesInProgress = true;
        BackgroundWorker worker = new BackgroundWorker();
        worker.DoWork += delegate (object sender, DoWorkEventArgs e)
        {
          // This event is run on a worker thread.
          CreateImages(drawingRectSize);
        };
        worker.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs e)
        {
          // This event is run on the UI thread.
          _bgImagesInProgress = false;
          // If the build threw, the requested size is recorded anyway, so the Invalidate below
          // does not make OnPaint start the same failing build again and again.
          if (e.Error != null)
            _imageSize = drawingRectSize;
          Invalidate();
        };
        worker.RunWorkerAsync();
      }
    }
    #endregion

    #region overridden callbacks
    protected override void OnPaint(PaintEventArgs pevent)
    {
      pevent.Graphics.PageUnit = GraphicsUnit.Pixel;
      pevent.Graphics.SmoothingMode = SmoothingMode.HighQuality;
      pevent.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
      pevent.Graphics.CompositingMode = CompositingMode.SourceOver;
      pevent.Graphics.CompositingQuality = CompositingQuality.HighQuality;

      // space reduces for drawing border
      Size drawingRectSize = new Size(ClientSize.Width - 1, ClientSize.Height - 1);

      // The composites are one pixel smaller than the client area each way. For a 100x40 client
      // they are 99x39, leaving column 99 and row 39 for the right and bottom lines of the border
      // rectangle drawn below. The gray fill shows through transparent image parts and on a paint
      // with no images yet.
      pevent.Graphics.FillRectangle(Brushes.LightGray, ClientRectangle);

      #region update images
      // A mismatch only starts the background build; this paint continues with the previous
      // images, or none on the first paint, and the completion handler repaints later.
      if (_imageSize != drawingRectSize)
        CreateImagesBg(drawingRectSize);
      #endregion

      // draw image
      if (LEDState)
      {
        // In the lit state the unlit composite is used when the lit one has not been built.
        if (_activeButton != null)
        {
          pevent.Graphics.DrawImageUnscaled(_activeButton, 0, 0);
        }
        else if (_inactiveButton != null)
        {
          pevent.Graphics.DrawImageUnscaled(_inactiveButton, 0, 0);
        }
      }
      else if (_inactiveButton != null)
      {
        pevent.Graphics.DrawImageUnscaled(_inactiveButton, 0, 0);
      }

      // draw border
      pevent.Graphics.DrawRectangle(Pens.Black, 0, 0, drawingRectSize.Width, drawingRectSize.Height);

      // draw marking inside of button for pressed state indication
      if (_isButtonPressed)
      {
        // Pressed look: faint white lines on the right and bottom and dark lines on the top and
        // left, inside the border, give a sunken appearance.
        using (Pen borderPen = new Pen(Color.FromArgb(48, Color.White)))
        {
          pevent.Graphics.DrawLine(borderPen,
                                   drawingRectSize.Width - 1, 1,
                                   drawingRectSize.Width - 1, drawingRectSize.Height - 1);
          pevent.Graphics.DrawLine(borderPen,
                                   1, drawingRectSize.Height - 1,
                                   drawingRectSize.Width - 1, drawingRectSize.Height - 1);
        }
        using (Pen borderPen = new Pen(Color.FromArgb(192, Color.Black)))
        {
          pevent.Graphics.DrawLine(borderPen,
                                   1, 1,
                                   drawingRectSize.Width - 1, 1);
          pevent.Graphics.DrawLine(borderPen,
                                   1, 1,
                                   1, drawingRectSize.Height - 1);
        }
      }
      else if (_isMouseOver)
      {
        // Hover while not pressed: only a faint white line along the top and left edges.
        using (Pen borderPen = new Pen(Color.FromArgb(48, Color.White)))
        {
          pevent.Graphics.DrawLine(borderPen,
                                   1, 1,
                                   drawingRectSize.Width - 1, 1);
          pevent.Graphics.DrawLine(borderPen,
                                   1, 1,
                                   1, drawingRectSize.Height - 1);
        }
      }
    }
    #endregion
  }
}
