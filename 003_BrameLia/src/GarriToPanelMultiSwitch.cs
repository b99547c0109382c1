/*
 * Draws a rotary selector as a background with a handle image rotated about its own center.
 * InitControl stores the config, loads both images and computes the angle step between positions.
 * OnPaint rescales the images and the handle geometry whenever the client size changes, then
 * rotates the handle to StartAngle plus step times Position. Setting Position from outside copies
 * it into UserPosition. Mouse wheel and drag change only UserPosition, clamped to 0 ..
 * Positions.Count - 1; a drag turns pointer points into angles with GetAngle and snaps them with
 * GetNearestPos.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using EvvaVo;

namespace BrameLia
{
  public class GarriToPanelMultiSwitch : UserControl
  {
    // colors and visual stuff
    private int _position = -1;
    /// <summary>
    /// Size that the scaled images and handle geometry were last computed for; OnPaint recomputes
    /// them when the client size differs.
    /// </summary>
    private Size _backgroundSize = new Size();
    private Image _backgroundImage = null;
    private Image _backgroundImageScaled = null;
    private Size _imageSize = new Size();
    private Point _imagePos = new Point();
    private Point _handleCenter = new Point();
    /// <summary>
    /// Degrees between neighbouring positions. For example, StartAngle -90, EndAngle 90 and 5
    /// positions give 180 / 4 = 45. With fewer than two positions it stays 0.
    /// </summary>
    private float _handleAngleStep = 0;
    private Image _image = null;
    private Image _imageScaled = null;

    // mouse handling
    private double _dragStartAngle = 0;
    /// <summary>
    /// Drag state: OnMouseDown sets it, and OnMouseUp and OnMouseLeave clear it. The first-move
    /// flag holds off snapping until the pointer has turned more than half a step.
    /// </summary>
    private bool _dragActive = false;
    private bool _dragFirstMove = false;

    #region constructor
    public GarriToPanelMultiSwitch()
    {
      // request double-buffered drawing
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      // we'll do all the painting
      SetStyle(ControlStyles.UserPaint, true);
      // all painting is done in WM_PAINT - saves the intermediate steps
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);

      BackColor = Color.Transparent;
    }
    #endregion

    #region public properties
    public GarriToPanelMultiswitchConfig Config { get; set; }

    public int Position 
    {
      get { return _position; }
      set
      {
        // Only a change copies the value into UserPosition and repaints; the handle is drawn at
        // this value.
        if (value != _position)
        {
          _position = value;
          UserPosition = value;

          Invalidate();
        }
      }
    }

    /// <summary>
    /// Position chosen by wheel or drag, clamped to 0 .. Positions.Count - 1; these inputs change
    /// only this value, not Position.
    /// </summary>
    public int UserPosition { get; set; }
    #endregion

    #region public methods
    /// <summary>
    /// Must run before the first paint, since OnPaint and CreateImages read Config.Layout without a
    /// null check.
    /// </summary>
    public void InitControl(GarriToPanelMultiswitchConfig config)
    {
      // save config
      Config = config;

      // pre-calculations
      if (Config.Positions.Count > 1)
        _handleAngleStep = ((float)Config.Layout.Handle.EndAngle - (float)Config.Layout.Handle.StartAngle) / (Config.Positions.Count - 1);

      // load images
      _backgroundImage = Helper.LoadImage(Config.Layout.BackgroundImage);
      _image = Helper.LoadImage(Config.Layout.Handle.Image);
    }
    #endregion

    #region private methods
    /// <summary>
    /// Scales the background and handle to the given size; OnPaint calls it synchronously. The
    /// handle rectangle scales by size over Config.Layout size, floored. For example, layout
    /// 200x200 with handle Left 80, Top 20, Width 40, Height 100 at size 100x100 gives position
    /// (40,10), size 20x50 and rotation center (50,35).
    /// </summary>
    private void CreateImages(Size size)
    {
      // initialize image
      Image image = null;
      if (_backgroundImage != null)
        image = ImageUtilities.CreateScaledImage(_backgroundImage, size, false);
      else
      {
        // Without a background image, a bitmap cleared to BackColor is used; BackColor is
        // Transparent from the constructor.
        image = new Bitmap(size.Width, size.Height);
        Graphics.FromImage(image).Clear(BackColor);
      }
      // remember scaled image
      _backgroundImageScaled = image;

      // remember parameters
      _backgroundSize = size;

      // calculate handle location
      _imagePos.X = (int)Math.Floor((double)Config.Layout.Handle.Left * size.Width / Config.Layout.Width);
      _imagePos.Y = (int)Math.Floor((double)Config.Layout.Handle.Top * size.Height / Config.Layout.Height);
      _imageSize.Width = (int)Math.Floor((double)Config.Layout.Handle.Width * size.Width / Config.Layout.Width);
      _imageSize.Height = (int)Math.Floor((double)Config.Layout.Handle.Height * size.Height / Config.Layout.Height);
      _handleCenter.X = (int)Math.Floor(_imagePos.X + _imageSize.Width / 2.0);
      _handleCenter.Y = (int)Math.Floor(_imagePos.Y + _imageSize.Height / 2.0);

      // initialize handle
      Image scaledImage = null;
      if (_image != null)
        scaledImage = ImageUtilities.CreateScaledImage(_image, _imageSize, false);
      else
      {
        scaledImage = new Bitmap(_imageSize.Width, _imageSize.Height);
        Graphics.FromImage(scaledImage).Clear(BackColor);
      }
      _imageScaled = scaledImage;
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

      #region update images
      // Recomputes synchronously when the client size minus one pixel each way differs from the
      // last computed size.
      if (_backgroundSize != drawingRectSize)
        CreateImages(drawingRectSize);
      #endregion

      if (_backgroundImageScaled != null)
        pevent.Graphics.DrawImageUnscaled(_backgroundImageScaled, 0, 0);

      if (_imageScaled != null)
      {
        // With start -90 and step 45, Position 2 gives -90 + 90 = 0 degrees.
        float rotationAngle = Config.Layout.Handle.StartAngle + _handleAngleStep * Position;

        // draw image
        pevent.Graphics.TranslateTransform(_handleCenter.X, _handleCenter.Y);
        pevent.Graphics.RotateTransform(rotationAngle);
        pevent.Graphics.TranslateTransform(-_handleCenter.X, -_handleCenter.Y);
        pevent.Graphics.DrawImageUnscaled(_imageScaled, _imagePos);
        // Reset so the rotation does not carry into later drawing on this Graphics.
        pevent.Graphics.ResetTransform();
      }
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);

      // One wheel notch, a Delta equal to MouseWheelScrollDelta, moves one position, and turning
      // up increases it. Integer division drops partial deltas, so 60 of 120 gives 0.
      int newPos = UserPosition + e.Delta / SystemInformation.MouseWheelScrollDelta;
      if (newPos < 0)
        newPos = 0;
      if (newPos > Config.Positions.Count - 1)
        newPos = Config.Positions.Count - 1;
      UserPosition = newPos;

      Invalidate();
    }

    /// <summary>
    /// Returns the pointer's direction from the handle center in degrees, from -180 to 180, with 0
    /// straight up and positive values clockwise, the same sense RotateTransform uses. The y
    /// difference is negated because screen y grows downward.
    /// </summary>
    private double GetAngle(double x, double y)
    {
      double angle = 0;

      // calculate relative coordinates
      double xR = x - _handleCenter.X;
      double yR = -(y - _handleCenter.Y);
      // hypotanuse
      double h = Math.Sqrt(xR * xR + yR * yR);
      // calculate angle
      angle = Math.Asin(xR / h) * 180 / Math.PI;

      // correct angle quadrants
      if (xR < 0 && yR < 0)
        angle = -180 - angle;
      else if (xR > 0 && yR < 0)
        angle = 180 - angle;

      // Asin alone covers -90 to 90, and the branches map the lower half: relative (1,-1) gives
      // 180 - 45 = 135, and (-1,-1) gives -180 + 45 = -135.
      return angle;
    }

    private int GetNearestPos(double angle)
    {
      // Maps an angle to the nearest position index without clamping. With start -90 and step 45,
      // angle 10 gives 100 / 45 = 2.22, rounded to 2; Math.Round sends exact halves to the even
      // index.
      return (int) Math.Round((angle - Config.Layout.Handle.StartAngle) / _handleAngleStep);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // The press angle is the reference for the first-move threshold in OnMouseMove.
      _dragStartAngle = GetAngle(e.X, e.Y);
      _dragActive = true;
      _dragFirstMove = true;

      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      _dragStartAngle = 0;
      _dragActive = false;
      _dragFirstMove = false;

      base.OnMouseUp(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      // Leaving the control ends a drag even if the mouse button is still held.
      _dragStartAngle = 0;
      _dragActive = false;
      _dragFirstMove = false;

      base.OnMouseLeave(e);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (_dragActive)
      {
        // The first move must turn more than half a step from the press angle before it snaps;
        // after that every move snaps. With step 45 and a press at 10, a move to 30 (20 apart) is
        // ignored, while a move to 35 snaps to round(125 / 45) = 3.
        double angle = GetAngle(e.X, e.Y);

        // don't run into double-snap-issue on first move
        if (!_dragFirstMove || Math.Abs(angle - _dragStartAngle) > (_handleAngleStep / 2))
        {
          _dragFirstMove = false;
          int newPos = GetNearestPos(angle);
          // Clamped because angles beyond StartAngle or EndAngle give indices outside 0 .. Count -
          // 1.
          if (newPos < 0)
            newPos = 0;
          if (newPos > Config.Positions.Count - 1)
            newPos = Config.Positions.Count - 1;
          UserPosition = newPos;

          Invalidate();
        }
      }

      base.OnMouseMove(e);
    }
    #endregion
  }
}
