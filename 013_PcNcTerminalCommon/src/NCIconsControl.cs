/*
 * Paints one selectable status or mode icon as a Windows Forms control. The icon is built from
 * vector shapes on a 64 by 64 design grid, which is stretched to the client area and rendered into
 * offscreen bitmaps. OnPaint clears to the back color and takes the bitmap for the current Icons
 * value from a per-type cache, or builds it with CreateIconImage. It then overlays a separately
 * cached OK mark when SetOk is true, and strokes an inset border when BorderWidth is positive. The
 * cache is emptied whenever the client size changes between paints, and by the color and pen width
 * setters, because those values are baked into the bitmaps; the icon, OK flag and border setters
 * only repaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Zusammenfassung für NCIconsControl.
	/// </summary>
	public class NCIconsControl : System.Windows.Forms.Control
	{
		//Member-Variablen
		#region Varianblendefinition

		Icons	_iType;
		/// <summary>
		/// Nominal stroke width. CreateIconImage scales the pen so that a stroke comes out at about
		/// this many pixels times _iWidthScale, whatever the control size.
		/// </summary>
		int		_iWidth;
		/// <summary>
		/// Multiplier on the stroke width for both the icon and the OK mark. The setter ignores
		/// changes smaller than 0.01.
		/// </summary>
		float	_iWidthScale;
		/// <summary>
		/// Width in pixels of the frame drawn in OnPaint. Zero or less draws no frame.
		/// </summary>
		int		_iBorderWidth;

		/// <summary>
		/// Edge length of the square Size applied through pageSize. The default of 64 matches the
		/// design grid, which gives a drawing scale of 1.
		/// </summary>
		int		_iSize;

		/// <summary>
		/// When true, OnPaint draws the cached OK mark on top of the icon.
		/// </summary>
		bool	_SetOk;

		/// <summary>
		/// The color setters replace each of these fields together with its brush below, so a color
		/// and its brush stay in step.
		/// </summary>
		Color	_iFore;
		Color	_iBack;
		Color	_iFill;

		/// <summary>
		/// Brushes that the drawing code passes to pens and shapes. They are created in
		/// InitializeComponent and disposed in Dispose.
		/// </summary>
		Brush	_bForegroundBrush;
		Brush	_bBackgroundBrush;
		Brush	_bFillBrush;

		/// <summary>
		/// imageSize is the output size of the current in-memory
		/// cached images, which are cleared/refreshed
		/// after a resize.
		/// </summary>
		private Size _imageSize;

		/// <summary>
		/// Stores a cache of images to prevent the necessity of
		/// redrawing them one by one after each onPaint(e).
		/// </summary>
		Dictionary<Icons,Image> _iconImages = new Dictionary<Icons,Image>();

		/// <summary>
		/// OkMark cached infomation
		/// </summary>
		private Image _okMarkImage = null;

		#endregion Varianblendefinition

		//Konstruktion und Dekonstruktion
		#region Konstruktion und Destruktion

		public NCIconsControl()
		{
			// Sets the defaults first, including the initial 64 by 64 Size, before the paint
			// styles are applied.
			InitializeComponent();

			// Deactivate the standard painting mode to do our own
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			// OnPaint clears the whole area with the back color itself, so the separate background
			// erase is not needed. Double buffering keeps the repaint from flickering.
			SetStyle(ControlStyles.OptimizedDoubleBuffer,true);

		}

		/// <summary>
		/// Resets every field to its default and creates fresh brushes from the default colors. The
		/// control starts as a 64 pixel square.
		/// </summary>
		public void InitializeComponent()
		{
			_SetOk			= false;
			_iWidth			= 3;
			_iWidthScale	= 1.0f;
			_iBorderWidth	= 0;
			_iType			= Icons.None;

			_iSize			= 64;
			
			_iFore			= Color.Black;
			_iBack			= Color.White;
			_iFill			= Color.Green;

			_bForegroundBrush = new SolidBrush(_iFore);
			_bBackgroundBrush = new SolidBrush(_iBack);
			_bFillBrush       = new SolidBrush(_iFill);

			Location		= new Point(0,0);
			Size			= new Size(_iSize, _iSize);
			Name			= "State Image";			
		}

		/// <summary>
		/// On an explicit dispose, drops the cached bitmaps through ClearImageCache and disposes
		/// the three brushes. Each brush is set to null after disposal, so a repeated call skips
		/// it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Bilder und Bitmaps löschen
				ClearImageCache();

				if (_bForegroundBrush != null)
				{
					_bForegroundBrush.Dispose();
					_bForegroundBrush = null;
				}
				if (_bBackgroundBrush != null)
				{
					_bBackgroundBrush.Dispose();
					_bBackgroundBrush = null;
				}
				if (_bFillBrush != null)
				{
					_bFillBrush.Dispose();
					_bFillBrush = null;
				}
			}

			base.Dispose (disposing);
		}

		#endregion Konstruktion und Destruktion

		#region Public Properties
		/// <summary>
		/// Gibt the size in Pixel of the bitmap (default 64x64).
		/// </summary>
		public int pageSize
		{
			get
			{			
				return _iSize;
			}
			set
			{
				// Returns early when the value is unchanged. Otherwise the new square Size alters
				// the client area, so the next OnPaint sees a different size and rebuilds the
				// cache at the new scale.
				if(_iSize == value)
					return;
				_iSize = value;
				
				Size = new Size(_iSize, _iSize);

				Refresh();
			}
		}

		public bool SetOk
		{
			get
			{			
				return _SetOk;
			}
			set
			{
				// The OK mark bitmap is cached apart from the icons, so toggling the flag only
				// needs a repaint.
				if(_SetOk != value)
				{
					_SetOk = value;					
					Refresh();
				}
			}
		}

		public int penWidth
		{
			get
			{			
				return _iWidth;
			}
			set
			{
				// Pen width is baked into every cached bitmap, so the cache is dropped before the
				// repaint.
				if(_iWidth != value)
				{
					_iWidth = value;
					ClearImageCache();
					Refresh();
				}
			}
		}

		public float penWidthScale
		{
			get
			{		
				return _iWidthScale;
			}
			set
			{
				// Float comparison with a tolerance. Going from 1.0 to 1.005 is ignored and leaves
				// the cached bitmaps in place, while going from 1.0 to 1.02 rebuilds them.
				if(Math.Abs(_iWidthScale - value) >= 0.01f)
				{
					_iWidthScale = value;
					ClearImageCache();
					Refresh();
				}
			}
		}
	
		public int BorderWidth
		{
			get
			{			
				return _iBorderWidth;
			}
			set
			{
				// The frame is stroked directly in OnPaint and never cached, so the cache does not
				// need clearing.
				if(_iBorderWidth != value)
				{
					_iBorderWidth = value;
					Refresh();
				}
			}
		}

		public override Color ForeColor
		{
			get
			{
				return _iFore;
			}
			set
			{
				if(!_iFore.Equals(value))
				{
					// The pen in CreateIconImage is built from this brush, so every cached bitmap
					// still carries the old color and the cache has to be cleared.
					_bForegroundBrush = new SolidBrush(value);
					_iFore			  = value;	
					ClearImageCache();
					Refresh();
				}
			}
		}

		public override Color BackColor
		{
			get
			{
				return _iBack;
			}
			set
			{
				if(!_iBack.Equals(value))
				{
					// The back color is baked into some cached images and the OK mark, so the
					// cache is cleared.
					_bBackgroundBrush = new SolidBrush(value);
					ClearImageCache();
					_iBack			  = value;		
					Refresh();
				}
			}
		}

		public Color FillColor
		{
			get
			{
				return _iFill; 
			}
			set
			{
				if(!_iFill.Equals(value))
				{
					// The fill color reaches the bitmaps through _bFillBrush and _iFill, in the
					// Ok_mark and coordinate-system cases, hence the cache reset.
					_bFillBrush = new SolidBrush(value);
					_iFill		= value;		
					ClearImageCache();
					Refresh();
				}
			}
		}

		public Icons Icon
		{
			get { return _iType; }
			set 
			{
				// The cache is keyed by icon type, so switching only selects another entry, or
				// builds a missing one on the next paint.
				if(_iType == value)
					return;

				_iType = value;
				Refresh();
			}
		}
		#endregion Public Properties


		#region Public Methods
		public Bitmap GetBitmap(Icons iType)
		{
			// Sizes the bitmap to the current client area, the same size OnPaint uses.
			Size size = new Size(ClientRectangle.Width, ClientRectangle.Height);

			// A cached bitmap is returned as is, the same instance OnPaint draws. The cache is
			// only reset inside OnPaint, so the bitmap has the size of the last paint, not
			// necessarily the current size.
			if(_iconImages.ContainsKey(iType))
				return (Bitmap)_iconImages[iType];

			// A missing entry is rendered but not stored, so each call for an uncached type builds
			// a new bitmap. The cast holds because CreateIconImage always creates a Bitmap.
			Image img = CreateIconImage(iType, size);
			return (Bitmap)img;
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
		{
			//Unit auf Pixel einstellen
			pevent.Graphics.PageUnit = GraphicsUnit.Pixel;

			//Kanten ausbessern
			pevent.Graphics.SmoothingMode = SmoothingMode.HighQuality;

			//Interpolation High
			pevent.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

			//Compositing
			pevent.Graphics.CompositingMode = CompositingMode.SourceOver;
			pevent.Graphics.CompositingQuality = CompositingQuality.HighQuality;

			pevent.Graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

			// Cached bitmaps are made at exactly the client size, so they can be drawn unscaled at
			// the origin.
			Size size = new Size(ClientRectangle.Width, ClientRectangle.Height);

			//Egal was kommt, dit Rechteck wird gefüllt
			pevent.Graphics.Clear(_iBack);

			// _imageSize starts as 0 by 0, so the first paint of a visible control records its
			// size. A later resize also drops the OK mark, which is sized the same way.
			if(_imageSize != size)
			{
				// clear cache.  Set _imageSize to new size.
				this.ClearImageCache();
				this._imageSize = size;
			}
		
			// load cached image or render new image
			if(this._iconImages.ContainsKey(this._iType))
				pevent.Graphics.DrawImageUnscaled((Image)this._iconImages[this._iType], 0, 0);
			else
			{
				// Create Icon Image
				Image iImage = CreateIconImage(this._iType, size);
				// The key is known to be absent here, so Add cannot fail on a duplicate.
				// Icons.None is cached like any other type.
				this._iconImages.Add(this._iType, iImage);

				// Draw Icon Image to Screen
				pevent.Graphics.DrawImageUnscaled((Image)this._iconImages[this._iType],0,0);
			}

			// Drawn after the icon so the mark lies on top. It is built lazily at the current size
			// and reused until ClearImageCache drops it.
			if (_SetOk == true)
			{
				//OK-Markierung
				if (_okMarkImage != null)
				{
					//OK-Markierung aus dem Cache
					pevent.Graphics.DrawImageUnscaled ((Image)_okMarkImage, 0, 0);
				}
				else
				{
					//Markierung neu zeichnen und in den Cache speichern
					_okMarkImage = CreateOkImage (size);
					pevent.Graphics.DrawImageUnscaled ((Image)_okMarkImage, 0, 0);
				}
			}

			// Drawn last, so the frame covers both the icon and the mark.
			if (_iBorderWidth > 0)
			{
				// The pen is disposed after use. Its color comes from the foreground brush.
				using (Pen pen = new Pen(_bForegroundBrush, (float)_iBorderWidth))
				{
					// Inset keeps the whole stroke inside the rectangle, so a width of 4 covers
					// the outer 4 pixels instead of being half clipped at the control edge.
					pen.Alignment = PenAlignment.Inset;

					// Antialiasing is turned off for a crisp frame and switched back on
					// afterwards, so the Graphics keeps the mode set at the start of OnPaint.
					pevent.Graphics.SmoothingMode = SmoothingMode.None;

					// Width and height are reduced by half a pixel to keep the right and bottom
					// edges inside the client area. For a 64 by 64 control, the rectangle spans
					// 63.5 units.
					pevent.Graphics.DrawRectangle(pen, 0, 0,
						size.Width  - 0.5f,
						size.Height - 0.5f);
					pevent.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				}
			}
		}
		#endregion
		

		//Private Methoden
		#region Private Methode

		private void ClearImageCache()
		{
			// Refreshes color of images
			_iconImages.Clear();
			// Both the per-type bitmaps and the OK mark are dropped together, and both are rebuilt
			// lazily on the next paint.
			_okMarkImage = null;
		}

		/// <summary>
		/// Renders the OK overlay on a transparent bitmap of the given size, using the same 64 unit
		/// grid scaling as CreateIconImage. OnPaint calls it once per cache lifetime while SetOk is
		/// true.
		/// </summary>
		private Image CreateOkImage (Size size)
		{
			// Needs at least one pixel each way, because a Bitmap cannot be created with zero
			// width or height.
			Image img        = new Bitmap(size.Width, size.Height);
			Graphics g       = Graphics.FromImage(img);
			g.PageUnit       = GraphicsUnit.Pixel;
			g.SmoothingMode  = SmoothingMode.HighQuality;

			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.CompositingMode   = CompositingMode.SourceOver;
			g.CompositingQuality = CompositingQuality.HighQuality;

			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
			g.PixelOffsetMode = PixelOffsetMode.HighQuality;

			//Bild-Hintergrund soltte durchsichtig sein
			g.Clear(Color.Transparent);

			// Maps the 64 unit design grid onto the bitmap. A 128 by 96 bitmap gives an xscale of
			// 2 and a yscale of 1.5, so shapes stretch unevenly on a non-square control.
			float xscale = Convert.ToSingle(size.Width)/64.0f;
			float yscale = Convert.ToSingle(size.Height)/64.0f;
			g.ScaleTransform(xscale, yscale);

			ShapeBase shapeCollection = new ShapeBase();
			using(Pen pen = new Pen(_iBack,50))//Hintergrund
			{
				// Cancels the world scale on the stroke. At xscale 2, 50 units times 1/(2*10)
				// gives 2.5 grid units, which are drawn at twice the size, so 5 pixels. The stroke
				// stays at 5 times _iWidthScale pixels for any control size.
				pen.ScaleTransform(_iWidthScale/(xscale*10),_iWidthScale/(yscale*10));
				// Two marks at offset 16 and scale 0.8 share the wide back-colored pen. The first
				// passes the back color at alpha 150 and the second Color.Transparent, both with a
				// green brush.
				shapeCollection.Childs.Add(new ShapeOkMark2(16,16,0.8f,0.8f,pen, Color.FromArgb(150,_iBack), Brushes.Green));
				shapeCollection.Childs.Add(new ShapeOkMark2(16,16,0.8f,0.8f,pen, Color.Transparent, Brushes.Green));
				shapeCollection.Draw(g);
			}

			return img;
		}

		/// <summary>
		/// Draws one icon type on a transparent bitmap of the given size. All coordinates in the
		/// switch are on the 64 by 64 grid.
		/// </summary>
		private Image CreateIconImage(Icons imageType, Size size)
		{
			Image img        = new Bitmap(size.Width, size.Height);
			Graphics g       = Graphics.FromImage(img);
			g.PageUnit       = GraphicsUnit.Pixel;
			g.SmoothingMode  = SmoothingMode.HighQuality;

			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.CompositingMode = CompositingMode.SourceOver;
			g.CompositingQuality = CompositingQuality.HighQuality;

			g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

			//Bild-Hintergrund soltte durchsichtig sein
			g.Clear(Color.Transparent);

			// The width is multiplied by 10 here and divided back out by the pen transform below.
			// The pen color is taken from the foreground brush at the time of the call.
			using(Pen forePen = new Pen(_bForegroundBrush, (float)(_iWidth * 10)))
			{
				// Round caps at both ends, so every stroke ends in a rounded tip.
				forePen.EndCap = forePen.StartCap = LineCap.Round;

				float xscale = Convert.ToSingle(size.Width)/64.0f;
				float yscale = Convert.ToSingle(size.Height)/64.0f;
				g.ScaleTransform(xscale, yscale);
				// The net stroke width is _iWidth*10 times _iWidthScale/(xscale*10) grid units,
				// scaled back up by xscale. With the default 3 and a scale of 1 on a 128 pixel
				// control, 30 times 1/20 is 1.5 units, drawn as 3 pixels, the same as on a 64
				// pixel control.
				forePen.ScaleTransform(_iWidthScale/(xscale*10),_iWidthScale/(yscale*10));

				switch(imageType)
				{
					case Icons.Mode_ZeroShift:
						// A start of 360 with a sweep of 360 draws a full circle inside the 12
						// unit square at 16,36.
						g.DrawArc(forePen,16,36,12,12,360,360);						
						g.DrawLine(forePen, 22, 27, 22, 48);
						g.DrawLine(forePen, 16, 42, 36, 42);
						new ShapeBase(){Childs =
						{
							new ShapeTriangleFill(17,17,1.0f,1.0f,0,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeTriangleFill(47,37,1.0f,1.0f,90.0f,forePen,Color.Transparent,_bForegroundBrush) 
						}}.Draw(g);
						break;
					case Icons.Mode_ZeroDatum:
						g.DrawArc(forePen,20,20,20,20,360,360);
						g.DrawLine(forePen, 30, 05, 30, 20);
						g.DrawLine(forePen, 40, 30, 55, 30);
						// The two quarter pies, 90 to 180 and 270 to 360 degrees, fill opposite
						// quadrants of the circle drawn above.
						g.FillPie(_bForegroundBrush, 20, 20, 20, 20, 90,  90);
						g.FillPie(_bForegroundBrush, 20, 20, 20, 20, 270, 90);

						new ShapeBase(){Childs =
						{
							new ShapeTriangleFill(35,18,1.0f,1.0f,180,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeTriangleFill(42,35,1.0f,1.0f,270,forePen,Color.Transparent,_bForegroundBrush) 
						}}.Draw(g);
						break;
					case Icons.Mode_Reading:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeArrowFill(-5,0,1.0f,1.0f,forePen,Color.Transparent,_bForegroundBrush)
						}}.Draw(g);
						break;
					// Like Mode_Reading, with an extra triangle at 57,12 that is stretched 4 times
					// vertically. Mode_SingleBlockMode and Mode_Stop reuse the same triangle.
					case Icons.Mode_Auto:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeTriangleFill(57,12,1.0f,4.0f,90,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeArrowFill(-5,0,1.0f,1.0f,forePen,Color.Transparent,_bForegroundBrush)
						}}.Draw(g);
						break;
					case Icons.Mode_SingleBlockInput:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeArrowFill(-15,0,1.0f,1.0f,forePen,Color.Transparent,_bForegroundBrush)
						}}.Draw(g);

						// The square outline is stroked after the composed shapes, so it lies over
						// them.
						g.DrawRectangle(forePen, 8, 17, 30, 30);
						break;
					case Icons.Mode_SingleBlockMode:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeTriangleFill(57,12,1.0f,4.0f,90,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeArrowFill(-15,0,1.0f,1.0f,forePen,Color.Transparent,_bForegroundBrush)
						}}.Draw(g);

						g.DrawRectangle(forePen, 8, 17, 30, 30);
						break;
					case Icons.Mode_Stop:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeTriangleFill(57,12,1.0f,4.0f,90,forePen,Color.Transparent,_bForegroundBrush)
						}}.Draw(g);

						// The circle is stroked after the shapes and lies over them.
						g.DrawArc(forePen, 14, 22, 20, 20, 360, 360);
						break;
					case Icons.Mode_Edit:
						new ShapeBase(){Childs =
						{
							new ShapeEdit(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Mode_MDI:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeJogHand(4,17,0.6f,0.5f,forePen)
						}}.Draw(g);
						g.DrawRectangle(forePen, 8, 17, 30, 30);
						break;
					case Icons.Mode_Jog:
						new ShapeBase(){Childs =
						{
							new ShapeJogHand(2,2,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Mode_ReturnToContour:
						new ShapeBase(){Childs =
						{
							new ShapeReturnToContour(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Mode_EditProgram:
						new ShapeBase(){Childs =
						{
							new ShapeEdit(-5,0,1.0f,1.0f,forePen), 
							new ShapeInProgram(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Mode_EditBlock:
						new ShapeBase(){Childs =
						{
							new ShapeEdit(0,0,1.0f,1.0f,forePen) ,
						}}.Draw(g);
						
						// A larger square than in the other framed cases: 40 units, starting at
						// 11,11.
						g.DrawRectangle(forePen, 11,11,40,40);
						break;
					case Icons.Mode_EditData:
						new ShapeBase(){Childs =
						{							
							new ShapeInMemory(2,2,1.0f,1.0f,forePen),
							new ShapeEdit(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Mode_ReadError:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeQuestionMark(-10,0,1.0f,1.0f,forePen)
						}}.Draw(g);
					
						g.DrawRectangle(forePen, 8, 17, 30, 30);
						
						break;
					case Icons.Mode_ProgramError:
						new ShapeBase(){Childs =
						{
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeQuestionMark(-5,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Mode_MachineFailure:
						new ShapeBase(){Childs =
						{
							new ShapeMachine(2,2,1.0f,1.0f,forePen),
							new ShapeQuestionMark(-15,-10,1.0f,1.0f,forePen),
						}}.Draw(g);
						break;
					case Icons.Mode_MemmoryError:
						new ShapeBase(){Childs =
						{
							new ShapeInMemory(10,10,0.66f,0.66f,forePen),
							new ShapeQuestionMark(0,0,1.0f,1.0f,forePen)
							
						}}.Draw(g);
						break;
					case Icons.Mode_MemmoryOverflow:
						new ShapeBase(){Childs =
						{							
							new ShapeArrowFill(19,0,1.0f,1.0f,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeQuestionMark(0,0,1.0f,1.0f,forePen),
							new ShapeInMemory(10,10,0.66f,0.66f,forePen)							
						}}.Draw(g);
						break;
					case Icons.Mode_MemmoryOverflowWarning:
						new ShapeBase(){Childs =
						{							
							new ShapeArrowFill(19,0,1.0f,1.0f,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeExclamationMark(0,0,1.0f,1.0f,forePen),
							new ShapeInMemory(10,10,0.66f,0.66f,forePen)							
						}}.Draw(g);
						break;
					case Icons.Channel_Ready:
						new ShapeBase(){Childs =
						{							
							new ShapeChannelSolidArc(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						// A vertical stroke from 9 to 25 near the top centre of the grid.
						// Cahnnel_Preparation repeats it over the dashed arc.
						g.DrawLine(forePen, 32, 09, 32, 25);
						break;
					case Icons.Channel_Running:
						new ShapeBase(){Childs =
						{
							new ShapeTriangleFill(27,57,1.0f,1.0f,270,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeChannelSolidArc(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Channel_Paused:
						new ShapeBase(){Childs =
						{
							new ShapeChannelDashesArc(0,0,1.0f,1.0f,forePen),
							new ShapeTriangleFill(27,57,1.0f,1.0f,270,forePen,Color.Transparent,_bForegroundBrush)
						}}.Draw(g);	

						// Extra strokes drawn over the dashed arc: a vertical line beside the
						// triangle, and a solid arc starting at 300 degrees with a sweep of 160.
						g.DrawLine(forePen, 27, 47, 27, 57);
						g.DrawArc(forePen, 12,  12, 40, 40,300, 160);
						break;
					case Icons.Channel_Fault:						
						new ShapeBase(){Childs =
						{							
							new ShapeChannelSolidArc(0,0,1.0f,1.0f,forePen),
							new ShapeChannelFault(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Cahnnel_Preparation:
						new ShapeBase(){Childs =
						{							
							new ShapeChannelDashesArc(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						g.DrawLine(forePen, 32, 09, 32, 25);
						break;
					case Icons.Channel_Inactive:
						new ShapeBase(){Childs =
						{							
							new ShapeChannelSolidArc(0,0,1.0f,1.0f,forePen),
							new ShapeChannelParallel(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Channel_Reset:
						new ShapeBase(){Childs =
						{							
							new ShapeChannelDashesArc(0,0,1.0f,1.0f,forePen),
							new ShapeChannelParallel(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						break;
					case Icons.Channel_NCSearch:
						new ShapeBase(){Childs =
						{							
							new ShapeInProgram(0,0,1.0f,1.0f,forePen)
						}}.Draw(g);
						
						g.DrawRectangle(forePen, 8, 17, 30, 30);
						g.DrawLine(forePen, 14, 22, 14, 42);
						g.DrawLine(forePen, 14, 22, 32, 42);
						g.DrawLine(forePen, 32, 22, 32, 42);
						break;
					case Icons.Mode_JogJoystick:
						new ShapeBase(){Childs =
						{							
							new ShapeInProgram(0,0,1.0f,1.0f,forePen),
							new ShapeJoystick(6,3,1.0f,1.0f,forePen,_bForegroundBrush),
							new ShapeJogHand(-2,17,0.6f,0.5f,forePen)
						}}.Draw(g);						
						break;
					// The clockwise cases place the arrows at x 62 with a horizontal scale of -1,
					// the counter-clockwise cases at x 2 with +1. The coolant variants add
					// ShapeSpindleCoolant between the arc and the arrows.
					case Icons.Axis_SpindleCWRotation:
						new ShapeBase(){Childs =
						{
							new ShapeSpindleSolidArc(0,0,1.0f,1.0f,forePen),							
							new ShapeSpindleSetupArrows(62,1,-1,1,forePen,Color.Transparent,Brushes.Red)
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleCCWRotation:
						new ShapeBase(){Childs =
						{
							new ShapeSpindleSolidArc(0,0,1.0f,1.0f,forePen),							
							new ShapeSpindleSetupArrows(2,1,1,1,forePen,Color.Transparent,Brushes.Red)							
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleCWRotation_coolant:
						new ShapeBase(){Childs =
						{
							new ShapeSpindleSolidArc(0,0,1.0f,1.0f,forePen),
							new ShapeSpindleCoolant(0,0,1,1,forePen),
							new ShapeSpindleSetupArrows(62,1,-1,1,forePen,Color.Transparent,Brushes.Red)
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleCCWRotation_coolant:
						new ShapeBase(){Childs =
						{
							new ShapeSpindleSolidArc(0,0,1.0f,1.0f,forePen),
							new ShapeSpindleCoolant(0,0,1,1,forePen),
							new ShapeSpindleSetupArrows(2,1,1,1,forePen,Color.Transparent,Brushes.Red)
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleStop:
						new ShapeBase(){Childs =
						{							
							new ShapeSpindleStopArc(0,0,1.0f,1.0f,forePen),														
							new ShapeSpindleSetupArrows(2,2,1,1,forePen,Color.Transparent,Brushes.Black),
							new ShapeSpindleSetupArrows(62,2,-1,1,forePen,Color.Transparent,Brushes.Black),
							new ShapeSpindleStopTriangle(0,0,1.0f,1.0f,60,forePen,Color.Red,Brushes.Transparent)
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleSetup:
						new ShapeBase(){Childs =
						{							
							new ShapeSpindleStopArc(0,0,1.0f,1.0f,forePen),														
							new ShapeSpindleSetupArrows(2,2,1,1,forePen,Color.Transparent,Brushes.Red),
							new ShapeSpindleSetupArrows(62,2,-1,1,forePen,Color.Transparent,Brushes.Red)
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleSpring:
						// Three copies of the same shape, 20 units apart along x.
						new ShapeBase(){Childs =
						{
							new ShapeSpindleSpringBase(2,2,1,1,0,forePen),
							new ShapeSpindleSpringBase(22,2,1,1,0,forePen),														
							new ShapeSpindleSpringBase(42,2,1,1,0,forePen)
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleScrew:
						// Four copies 14 units apart. Every second copy starts at y 62 with a
						// vertical scale of -1, so the orientation alternates.
						new ShapeBase(){Childs =
						{
							new ShapeSpindleScrewBase(3,2,1,1,forePen),
							new ShapeSpindleScrewBase(17,62,1,-1,forePen),
							new ShapeSpindleScrewBase(31,2,1,1,forePen),														
							new ShapeSpindleScrewBase(45,62,1,-1,forePen)
						}}.Draw(g);
						break;
					case Icons.Axis_Automatic:
						new ShapeBase(){Childs =
						{							
							new ShapeInProgram(0,0,1.0f,1.0f,forePen)							
						}}.Draw(g);						
						break;	
					case Icons.Axis_SpindleZeroNotHomed:
						new ShapeBase(){Childs =
						{
							new ShapeSpindleNotHomed(0,0,1.0f,1.0f,forePen,Color.Red,_bForegroundBrush)
						}}.Draw(g);
						break;
					case Icons.Axis_SpindleZeroHomed:
						new ShapeBase(){Childs =
						{
							new ShapeTriangleFill(7,37,1.6f,-1.0f,0,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeTriangleFill(23,53,1.0f,1.6f,-90,forePen,Color.Transparent,_bForegroundBrush),
							new ShapeSpindleHomed(0,0,1.0f,1.0f,forePen,Brushes.Red)
						}}.Draw(g);
						break;

					case Icons.Status_Error:
						// Clear fills the whole bitmap, so this case and the next two are opaque
						// squares that hide the back color. Status_Question draws a filled circle
						// instead.
						g.Clear(Color.Red);
						new ShapeBase(){Childs = 
						{
							new ShapeError(0,2,1,1,forePen,Color.White)
						}}.Draw(g);
						break;
					case Icons.Status_Warning:
						// This '!' takes the current foreground color, unlike the white symbols in
						// the neighbouring cases, so it follows ForeColor.
						g.Clear(Color.FromArgb(255, 150, 0));
						new ShapeBase(){Childs = 
						{
							new ShapeSymbol(3,0,0.9f,0.9f,"Arial",FontStyle.Bold, this._iFore, "!")
						}}.Draw(g);
						break;
					case Icons.Status_Waiting:
						g.Clear(Color.FromArgb(0, 200, 0));
						new ShapeBase(){Childs = 
						{
							new ShapeSymbol(3,0,0.9f,0.9f,"Arial",FontStyle.Bold, Color.White,"!")
						}}.Draw(g);
						break;
					case Icons.Status_Inform:
						g.Clear(Color.FromArgb(100, 149, 237));
						new ShapeBase(){Childs = 
						{
							new ShapeSymbol(3,0,0.9f,0.9f,"Times New Roman",FontStyle.Bold|FontStyle.Italic, Color.White, "i")
						}}.Draw(g);
						break;
					case Icons.Status_Question:
						new ShapeBase(){Childs = 
						{
							new Circle(0,0,1,1, forePen, Color.FromArgb(100, 149, 237)),
							new ShapeSymbol(3,3,0.9f, 0.9f, "Arial", FontStyle.Bold, Color.White, "?")
						}}.Draw(g);
						break;
					// The four hand wheel cases differ only in the origin and scale signs passed
					// to ShapeJogHandWheel, and in the digit. The digit is drawn in the back color
					// at 16,14 in each case.
					case Icons.Jog_HWL1:
						new ShapeBase(){Childs = 
						{
							new ShapeJogHandWheel(0,0,1,1, forePen,_iBack,Brushes.Gray),
							new ShapeSymbol(16,14,0.5f, 0.5f, "Arial", FontStyle.Bold, _iBack, "1")
						}}.Draw(g);
						break;
					case Icons.Jog_HWL2:
						new ShapeBase(){Childs = 
						{
							new ShapeJogHandWheel(64,0,-1,1, forePen,_iBack,Brushes.Gray),
							new ShapeSymbol(16,14,0.5f, 0.5f, "Arial", FontStyle.Bold, _iBack, "2")
						}}.Draw(g);
						break;
					case Icons.Jog_HWL3:
						new ShapeBase(){Childs = 
						{
							new ShapeJogHandWheel(64,64,-1,-1, forePen,_iBack,Brushes.Gray),
							new ShapeSymbol(16,14,0.5f, 0.5f, "Arial", FontStyle.Bold, _iBack, "3")
						}}.Draw(g);
						break;
					case Icons.Jog_HWL4:
						new ShapeBase(){Childs = 
						{
							new ShapeJogHandWheel(0,64,1,-1, forePen, _iBack,Brushes.Gray),
							new ShapeSymbol(16,14,0.5f, 0.5f, "Arial", FontStyle.Bold, _iBack, "4")
						}}.Draw(g);
						break;
					case Icons.Jog_Active:
						new ShapeBase(){Childs = 
						{
							new ShapeJogHand(0,0,1.0f,1.0f,forePen)

						}}.Draw(g);
						break;
					// Uses the fill color through _bFillBrush and the foreground color through
					// _iFore. Ok_mark2 below uses fixed green instead.
					case Icons.Ok_mark:
						new ShapeBase(){Childs = 
						{
							new ShapeOkMark(3,1,1.0f,1.0f,forePen,_iFore,_bFillBrush)
						}}.Draw(g);
						break;
					case Icons.Ok_mark2:
						new ShapeBase(){Childs = 
						{
							new ShapeOkMark2(0,0,1.0f,1.0f,forePen, Color.Green, Brushes.Green)
						}}.Draw(g);
						break;
					// A green disc with a white mark scaled to 0.65 and offset by 11 units.
					case Icons.Axis_normal_behavior:
						new ShapeBase(){Childs = 
						{
							new Circle(0,0,1.0f,1.0f,forePen, Color.Green),
							new ShapeOkMark2(11,11,0.65f,0.65f,forePen, Color.White, Brushes.White),
						}}.Draw(g);
						break;
					case Icons.Axis_not_ready:
						new ShapeBase(){Childs = 
						{
							new Circle(0, 0, 1.0f, 1.0f, forePen, Color.Yellow),				
						}}.Draw(g);
						break;
					case Icons.Axis_not_used:
						new ShapeBase(){Childs = 
						{
							new ShapeSpindleSolidArc(0, 0, 1.0f, 1.0f,forePen),				
						}}.Draw(g);
						break;
					// The cross is drawn over the red disc with a clone of the foreground pen, so
					// the shared pen keeps its own transform and color.
					case Icons.Axis_error:
						new ShapeBase(){Childs = 
						{
							new Circle(0, 0, 1.0f, 1.0f, forePen, Color.Red),
						}}.Draw(g);
						using(Pen weiss = (Pen)forePen.Clone())
						{ 
							// Scaling the clone's transform by 1.5 makes its stroke half again as
							// wide as forePen. The cross takes the back color, which is one reason
							// BackColor clears the cache.
							weiss.ScaleTransform(1.5f, 1.5f);
							weiss.Color = _iBack;
							g.DrawLine(weiss, new Point(16,16), new Point(48,48));
							g.DrawLine(weiss, new Point(48,16), new Point(16,48));
						}
						break;
					case Icons.Axis_SpindleOrientation:
						new ShapeBase(){Childs =
						{							
							new ShapeSpindleStopArc(0, 0, 1.0f, 1.0f,forePen),														
							new ShapeSpindleStopSquare(0,0,1.0f,1.0f,forePen,Color.Red, Brushes.Transparent),
							new ShapeSpindleSetupArrows(2,2,1,1,forePen,Color.Transparent,Brushes.Black),
							new ShapeSpindleSetupArrows(62,2,-1,1,forePen,Color.Transparent,Brushes.Black)
						}}.Draw(g);
						break;
					case Icons.Axis_InterpolationRight:
						ShapeBase ShapeRechts = new ShapeBase();
						ShapeRechts.Childs.Add(new ShapeSpindleSolidArc(0,0,1.0f,1.0f,forePen));
						
						PointF[] spitzenR = new PointF[]{new PointF(13,30),new PointF(17,40),new PointF(25,20),new PointF(33,40),new PointF(41,20),new PointF(49,40),new PointF(53,30)};
						// The zigzag is stroked right away, before ShapeRechts.Draw, so the arc
						// and arrows added to the shape are painted over it. The left case below
						// uses the same points and differs only in the arrows.
						g.DrawLines(forePen, spitzenR);

						ShapeRechts.Childs.Add(new ShapeSpindleSetupArrows(62,1,-1,1,forePen,Color.Transparent,Brushes.Red));
						ShapeRechts.Draw(g);
						break;
					case Icons.Axis_InterpolationLeft:
						ShapeBase ShapeLinks = new ShapeBase();
						ShapeLinks.Childs.Add(new ShapeSpindleSolidArc(0,0,1.0f,1.0f,forePen));						
						
						PointF[] spitzenL = new PointF[] {new PointF(13,30),new PointF(17,40),new PointF(25,20),new PointF(33,40),new PointF(41,20),new PointF(49,40),new PointF(53,30)};
						g.DrawLines(forePen, spitzenL);

						ShapeLinks.Childs.Add(new ShapeSpindleSetupArrows(2,1,1,1,forePen,Color.Transparent,Brushes.Red));
						ShapeLinks.Draw(g);
						break;
					// Each acceleration, deceleration and constant-speed case strokes a line
					// first. It then draws a red ShapeTriangleFill turned by the given angle and a
					// ShapeADD or ShapeSUB badge, both after the line.
					case Icons.Jog_AccelerationNegative:
						ShapeBase ShapeBeschASUB = new ShapeBase();
						g.DrawLine(forePen, 55, 55, 11, 11);
						ShapeBeschASUB.Childs.Add(new ShapeTriangleFill(07,14,1,1,315,forePen,Color.Red,Brushes.Red));
						ShapeBeschASUB.Childs.Add(new ShapeSUB(10,38,1,1,forePen,_iBack,Brushes.Gray));
						ShapeBeschASUB.Draw(g);
						break;
					case Icons.Jog_AccelerationPositive:
						ShapeBase ShapeBeschAADD = new ShapeBase();
						g.DrawLine(forePen, 08, 55, 52, 11);
						ShapeBeschAADD.Childs.Add(new ShapeTriangleFill(49,07,1,1,045,forePen,Color.Red,Brushes.Red));
						ShapeBeschAADD.Childs.Add(new ShapeADD(38,38,1,1,forePen,_iBack,Brushes.Gray));
						ShapeBeschAADD.Draw(g);
						break;
					case Icons.Jog_DecelerationPositive:
						ShapeBase ShapeBeschDADD = new ShapeBase();
						g.DrawLine(forePen, 52, 52, 08, 08);
						ShapeBeschDADD.Childs.Add(new ShapeTriangleFill(56,49,1,1,135,forePen,Color.Red,Brushes.Red));
						ShapeBeschDADD.Childs.Add(new ShapeADD(38,10,1,1,forePen,_iBack,Brushes.Gray));
						ShapeBeschDADD.Draw(g);
						break;
					case Icons.Jog_DecelerationNegative:
						ShapeBase ShapeBeschDSUB = new ShapeBase();
						g.DrawLine(forePen, 11, 52, 55, 08);
						ShapeBeschDSUB.Childs.Add(new ShapeTriangleFill(14,56,1,1,-135,forePen,Color.Red,Brushes.Red));
						ShapeBeschDSUB.Childs.Add(new ShapeSUB(10,10,1,1,forePen,_iBack,Brushes.Gray));
						ShapeBeschDSUB.Draw(g);
						break;
					case Icons.Jog_ConstantSpeedPositive:
						ShapeBase ShapeBeschVADD = new ShapeBase();
						g.DrawLine(forePen, 08, 20, 52, 20);
						ShapeBeschVADD.Childs.Add(new ShapeTriangleFill(52,15,1,1,090,forePen,Color.Red,Brushes.Red));
						ShapeBeschVADD.Childs.Add(new ShapeADD(38,38,1,1,forePen,_iBack,Brushes.Gray));
						ShapeBeschVADD.Draw(g);
						break;
					case Icons.Jog_ConstantSpeedNegative:
						ShapeBase ShapeBeschVSUB = new ShapeBase();
						g.DrawLine(forePen, 11, 20, 55, 20);
						ShapeBeschVSUB.Childs.Add(new ShapeTriangleFill(11,25,1,1,-090,forePen,Color.Red,Brushes.Red));
						ShapeBeschVSUB.Childs.Add(new ShapeSUB(10,38,1,1,forePen,_iBack,Brushes.Gray));
						ShapeBeschVSUB.Draw(g);
						break;
					// Built only from straight strokes: two horizontal rails joined on the right,
					// a bracket on the left, three slanted hatch lines and a small upward point at
					// the bottom.
					case Icons.Axis_Chasing:
						g.DrawLine(forePen, 15, 20, 50, 20);
						g.DrawLine(forePen, 15, 40, 50, 40);

						g.DrawLine(forePen, 10, 10, 15, 10);
						g.DrawLine(forePen, 10, 50, 15, 50);
						g.DrawLine(forePen, 15, 50, 15, 10);
						g.DrawLine(forePen, 50, 20, 50, 40);

						g.DrawLine(forePen, 20, 16, 32, 44);
						g.DrawLine(forePen, 27, 16, 39, 44);
						g.DrawLine(forePen, 34, 16, 46, 44);

						g.DrawLine(forePen, 25, 57, 35, 47);
						g.DrawLine(forePen, 45, 57, 35, 47);
						break;
					// The three spline cases share the curve and differ only in the letter drawn
					// over it in the foreground color.
					case Icons.Axis_ASPLINE:
						new ShapeBase(){Childs =
						{							
							new ShapeSpline(0,0,1.0f,1.0f,forePen),
							new ShapeSymbol(25,5,0.45f,0.45f,"Arial",FontStyle.Bold, _iFore, "A")
						}}.Draw(g);
						break;
					case Icons.Axis_BSPLINE:
						new ShapeBase(){Childs =
						{							
							new ShapeSpline(0,0,1.0f,1.0f,forePen),
							new ShapeSymbol(25,5,0.45f,0.45f,"Arial",FontStyle.Bold, _iFore, "B")
						}}.Draw(g);
						break;
					case Icons.Axis_CSPLINE:
						new ShapeBase(){Childs =
						{							
							new ShapeSpline(0,0,1.0f,1.0f,forePen),
							new ShapeSymbol(25,5,0.45f,0.45f,"Arial",FontStyle.Bold, _iFore, "C")
						}}.Draw(g);
						break;
					case Icons.Status_DevInfo:
						new ShapeBase(){Childs = 
						{
							new Circle(0,0,1,1, forePen, Color.FromArgb(100, 149, 237)),
							new ShapeSymbol(3,3,0.9f, 0.9f, "Times New Roman", FontStyle.Bold, Color.White, "D")
						}}.Draw(g);
						break;
					// The LED circles are drawn at scale 0.35 with a fixed color that does not
					// follow FillColor.
					case Icons.LED_Green:
						new ShapeBase(){Childs = 
						{
							new Circle(0,0,0.35f,0.35f, forePen, Color.Green),
						}}.Draw(g);
						break;
					case Icons.LED_Red:
						new ShapeBase(){Childs = 
						{
							new Circle(0,0,0.35f,0.35f, forePen, Color.Red),
						}}.Draw(g);
						break;
					// The three coordinate-system cases share two contour circles and differ in
					// which CirclePie arguments get the fill color: 180 and 270 for MCS, 0 and 90
					// for WCS, and both pairs for UCS.
					case Icons.CS_MCS:
						new ShapeBase(){Childs = 
						{
							new CirclePie(16,16,0.5f,0.5f, forePen, _iFill, 180, 270, new RectangleF(0,0,64,64)),	
							new ContourCircle(8,8,0.75f,0.75f, forePen, new RectangleF(0,0,64,64)),	
							new ContourCircle(16,16,0.5f,0.5f, forePen, new RectangleF(0,0,64,64)),	
						}}.Draw(g);
						// The cross hairs are stroked after the shapes, so they run over the pies
						// and circles.
						g.DrawLine(forePen, 1, 32, 62, 32);
						g.DrawLine(forePen, 32, 1, 32, 62);
						break;
					case Icons.CS_WCS:
						new ShapeBase(){Childs = 
						{
							new CirclePie(16,16,0.5f,0.5f, forePen, _iFill, 0, 90, new RectangleF(0,0,64,64)),	
							new ContourCircle(8,8,0.75f,0.75f, forePen, new RectangleF(0,0,64,64)),	
							new ContourCircle(16,16,0.5f,0.5f, forePen, new RectangleF(0,0,64,64)),	
						}}.Draw(g);
						g.DrawLine(forePen, 1, 32, 62, 32);
						g.DrawLine(forePen, 32, 1, 32, 62);
						break;
					case Icons.CS_UCS:
						new ShapeBase(){Childs = 
						{
							new CirclePie(16,16,0.5f,0.5f, forePen, _iFill, 180, 270, new RectangleF(0,0,64,64)),	
							new CirclePie(16,16,0.5f,0.5f, forePen, _iFill, 0, 90, new RectangleF(0,0,64,64)),	
							new ContourCircle(8,8,0.75f,0.75f, forePen, new RectangleF(0,0,64,64)),	
							new ContourCircle(16,16,0.5f,0.5f, forePen, new RectangleF(0,0,64,64)),								
						}}.Draw(g);
						g.DrawLine(forePen, 1, 32, 62, 32);
						g.DrawLine(forePen, 32, 1, 32, 62);
						break;
					// Icons.None and any value without a case leave the bitmap fully transparent,
					// so OnPaint shows only the back color.
					default:
						break;
				}
			}

			// OnPaint stores the returned bitmap in the cache, while GetBitmap hands it to its
			// caller without storing it.
			return img;
		}
		#endregion
	}
}
