/*
 * Draws a horizontal gauge: a filled strip with a cursor arrow at the current value, optional
 * program-limit markers, and the lower and upper bounds as text labels. Property setters store
 * their value and call Refresh, and OnPaint passes the Graphics to DoPaint, which rebuilds the
 * whole picture from the fields on every paint. Bound setters reject values that would cross the
 * other bound and set a flag that replaces the labels with dashes. Infinite mode fixes the bounds
 * at 0..100 and shows infinity labels. Imperial mode scales only the label numbers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PcNcTerminalCommon
{
	public class NCTracksBar : Control
	{
		int _iBorderWidth = 1;
        double _iCurPos = 90;

		double _iTop;
		double _iBottom;

		double _iProgramTop;
		double _iProgramBottom;

		Pen _pen;
		Font _font;
		StringFormat _strFormat;
	
        Color _iTextColor = Color.Black;
        Color _iBackgroundColor = Color.White;
        Color _iCursorColor = Color.Blue;
        Color _iLineColor = Color.White;
        Color _iOverLimitColor = Color.Red;
        Color _iBorderColor = Color.Black;
		Color _iProgramLimitColor = Color.Red;

        SolidBrush _bTextBrush ;
        SolidBrush _bBorderBrush ;
        SolidBrush _bCursorBrush ;
        SolidBrush _bBackgroundBrush ;
        SolidBrush _bBlickBrush ;
        SolidBrush _bOverLimitBrush ;
		SolidBrush _bProgramLimitBrush ;

        bool _boolProgramMaxLimitActive;
        bool _boolProgramMinLimitActive;

        bool _boolInfinite;

		/// <summary>
		/// Set when a bound setter gets a value that would not keep the bottom below the top;
		/// DoPaint then shows "---" instead of both bound labels.
		/// </summary>
		bool _boolBoundsInvalid;

		public NCTracksBar()
		{
			InitializeComponent();

			// Double buffering
			SetStyle(ControlStyles.DoubleBuffer, true);
		}
		~NCTracksBar()
		{
			if(_bCursorBrush != null) _bCursorBrush.Dispose();
			if(_bBackgroundBrush != null) _bBackgroundBrush.Dispose();
			if(_bBorderBrush != null) _bBorderBrush.Dispose();
			if(_bTextBrush != null) _bTextBrush.Dispose();
			if(_bBlickBrush != null) _bBlickBrush.Dispose();
			if(_bOverLimitBrush != null) _bOverLimitBrush.Dispose();
			if(_bProgramLimitBrush != null) _bProgramLimitBrush.Dispose();
		}

		/// <summary>
		/// The constructor calls this to reset every field and create the brushes, pen, font and
		/// string format, all of which DoPaint uses on the first paint.
		/// </summary>
		public void InitializeComponent()
		{
            _iBorderWidth = 1;
            _iTop = 100;
            _iBottom = 50;
            _iCurPos = 90;

			_iProgramTop = 100;
			_iProgramBottom = 50;

            _iTextColor = Color.Black;
            _iBorderColor = Color.Black;
            _iCursorColor = Color.Blue;
            _iLineColor = Color.White;
            _iOverLimitColor = Color.Red;
            _iBackgroundColor = Color.White;
            _iProgramLimitColor = Color.Red;

            _bTextBrush = new SolidBrush(_iTextColor);
            _bBorderBrush = new SolidBrush(_iBorderColor);
            _bCursorBrush = new SolidBrush(_iCursorColor);
            _bBackgroundBrush = new SolidBrush(_iBackgroundColor);
            _bOverLimitBrush = new SolidBrush(_iOverLimitColor);
			_bBlickBrush = new SolidBrush(Color.FromArgb(64,255,255,255));
			_bProgramLimitBrush = new SolidBrush(_iProgramLimitColor);

            //
            // TrackBar
            //
            Location = new Point(0, 0);
            Size = new Size(128, 32);
            Name = "Progress Bar";

            _pen = new Pen(_bBorderBrush, _iBorderWidth);

			_font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular,GraphicsUnit.Point, ((Byte)(204)));

			_strFormat = new StringFormat( StringFormatFlags.FitBlackBox | 
				   StringFormatFlags.NoWrap|
				   StringFormatFlags.NoClip);
			_strFormat.Trimming = StringTrimming.None;
			_strFormat.LineAlignment = StringAlignment.Center;
			_strFormat.Alignment = StringAlignment.Center;
			_iTextAlign = StringAlignment.Center;
			_boolProgramMaxLimitActive = false;
			_boolProgramMinLimitActive = false;
		}

		public bool Infinite
		{
			set
			{
				if(value)
				{
					// The bounds and cursor are assigned before _boolInfinite becomes true,
					// because CurrentValue ignores assignments while infinite mode is on.
					MinimumValue = 0;
					MaximumValue = 100;
					CurrentValue = 50;
					MaximumProgramValueActive = false;
					MinimumProgramValueActive = false;
					_boolBoundsInvalid = false;
				}
				_boolInfinite = value;
				Refresh();
			}
		}
		bool _imperialValues;
		double coordCoeff = 1.0;
		public bool ImperialValues
		{
			set
			{
				if (_imperialValues == value)
					return;
				// Only the label text in DoPaint is multiplied by coordCoeff, so a top of 100
				// reads 3.93701; cursor and marker positions still use the raw values.
				_imperialValues = value;
				if (_imperialValues)
					coordCoeff =0.0393701;
				else
					coordCoeff = 1;
				Refresh();
			}
		}

		// Properties
		public double MaximumValue
		{
			get { return _iTop;}
			set 
			{
				// A maximum that is not above the current minimum is discarded and the bounds are
				// flagged invalid. With bounds 50..100, setting 40 keeps the top at 100 and the
				// labels turn to "---". Because _iTop never gets a value at or below _iBottom, the
				// divisor in DoPaint is never zero.
				if(value > _iBottom)
				{
					_iTop = value;
					_boolBoundsInvalid = false;
				}
				else
					_boolBoundsInvalid = true;

				Refresh();
			}
		}
		public double MinimumValue
		{
			get { return _iBottom;}
			set 
			{ 
				if(value<_iTop)
				{
					_iBottom = value;
					_boolBoundsInvalid = false;
				}
				else
					_boolBoundsInvalid = true;

				Refresh();
			}
		}

		public double MaximumProgramValue
		{
			get { return _iProgramTop;}
			set
			{
				// Unlike the main bounds, an out-of-order program limit is dropped without setting
				// the invalid flag.
				if(value > _iProgramBottom)
				{
					_iProgramTop = value;
				}
				Refresh();
			}
		}
		public double MinimumProgramValue
		{
			get { return _iProgramBottom;}
			set
			{
				if(value < _iProgramTop)
				{
					_iProgramBottom = value;
				}

				Refresh();
			}
		}

		public bool MaximumProgramValueActive
		{
			get { return _boolProgramMaxLimitActive;}
			set
			{
				_boolProgramMaxLimitActive = value;
				Refresh();
			}
		}
		//---------------------------------
		public bool MinimumProgramValueActive
		{
			get { return _boolProgramMinLimitActive;}
			set
			{
				_boolProgramMinLimitActive = value;
				Refresh();
			}
		}

		public int BorderWidth
		{
			get { return _iBorderWidth; }
			set
			{ 
				_iBorderWidth = value;
				// Changes the width of the existing pen, whereas BorderColor replaces the pen and
				// carries the current width over.
				_pen.Width = _iBorderWidth;
				Refresh();
			}
		}


		public Color TextColor
		{
			get{ return _iTextColor; }
			set{ _iTextColor = value;_bTextBrush = new SolidBrush(_iTextColor);Refresh();}
		}
		public Color BorderColor
		{
			get{ return _iBorderColor; }
			set
			{ 
				_iBorderColor = value;
				_bBorderBrush = new SolidBrush(_iBorderColor);
				_pen = new Pen(_bBorderBrush, _iBorderWidth);
				Refresh();
			}
		}
		public Color CursorColor
		{
			get{ return _iCursorColor; }
			set{ _iCursorColor = value;_bCursorBrush = new SolidBrush(_iCursorColor);Refresh();}
		}
		public Color BackgroundColor
		{
			get { return _iBackgroundColor; }
			set
			{
				_bBackgroundBrush = new SolidBrush(value);
				_iBackgroundColor = value;
				Refresh();
			}
		}
		public double CurrentValue
		{
			get { return _iCurPos;	}
			set
			{
				// In infinite mode the value is ignored, but the control still repaints.
				if (!_boolInfinite)
				{
					_iCurPos = value;
				}
				Refresh();
			}
		}
		StringAlignment _iTextAlign;
		public StringAlignment TextAlign
		{
			get { return _iTextAlign; }
			set { _iTextAlign = value;}
		}

        public override Font Font
        {
            get
            {
                // DoPaint replaces _font with a pixel-sized font of the same family and style
                // whenever the size differs, so only the family and style set here are kept.
                return _font;
            }
            set
            {
                base.Font = value;
                _font = base.Font;
                Refresh();
            }
        }

		// Control's painting
		protected override void OnPaint(PaintEventArgs a)
		{
			try
			{
				// An exception thrown while drawing is logged and not rethrown.
				DoPaint(a.Graphics);
			}
			catch(Exception exception)
			{
				EvvaVo.Logger.LogException(exception);
			}
		}

		public void DoPaint(Graphics g)
		{
            string sTop, sBottom;


			// The font height is 75% of the control height, capped at 24px, and heights of 32 and
			// 64 are fixed at 18 and 24. For example, a height of 20 gives 15px.
			float fontSize = Size.Height * 0.75f;

			if (fontSize>24)
				fontSize = 24;
			if (Size.Height == 32)
				fontSize = 18;
			if (Size.Height == 64)
				fontSize = 24;

			// The font is rebuilt in pixel units only when its unit or size differs. The old font
			// is disposed unless it is the instance held by base.Font, which the Font setter
			// shares.
			if (_font.Unit != GraphicsUnit.Pixel || _font.Size != fontSize)
			{
				Font oldFont = _font;
				_font = new Font(_font.FontFamily,fontSize,_font.Style,GraphicsUnit.Pixel);
				if (!ReferenceEquals(oldFont, base.Font))
					oldFont.Dispose();
			}
            if(!_boolInfinite)
            {
				sBottom =  " " + (_iBottom*coordCoeff);
				sTop = "" + (_iTop*coordCoeff);
            }
            else
            {
                sBottom = " +∞";
                sTop = "-∞";
            }
			if (_boolBoundsInvalid)
			{
				sBottom = " ---";
				sTop = "---";
			}
			int iEdgeWidth = (int)(Size.Width*0.4f);

			// The strip spans 10%–90% of the width and starts at 65% of the height. Its thickness
			// is 20% of the height, capped at 10px.
			float fOffset = 0.2f * Size.Height;
			if (fOffset >10)
				fOffset = 10;
			float oStart = 0.1f * Size.Width;
			float oPrY = 0.65f * Size.Height;
			float oPrRx = 0.9f * Size.Width;
			float oRy = 0.65f * Size.Height;
			float oRx = 0.9f * Size.Width;
			float oBy = oRy + fOffset;
			float oLy = 0.1f * Size.Width;
			float oLx = oRy + fOffset;

            // The strip takes the over-limit colour whenever the current value lies outside
            // [bottom, top].
            if (_iBottom<=_iCurPos && _iTop >= _iCurPos)
				g.FillRectangle(_bBackgroundBrush, oStart, oPrY, oRx - oStart, oBy - oPrY);
            else
                g.FillRectangle(_bOverLimitBrush, oStart, oPrY, oRx - oStart, oBy - oPrY); 

            System.Drawing.StringFormat strf = new StringFormat(StringFormatFlags.NoClip);
            strf.Alignment = StringAlignment.Near;
            strf.LineAlignment = StringAlignment.Center;
            strf.Trimming = StringTrimming.Character;
            strf.FormatFlags = StringFormatFlags.NoWrap;

			// The four border lines sit one pixel outside the filled strip and are drawn before
			// antialiasing is switched on.
			g.DrawLine(_pen, new PointF(oStart,oPrY-1), new PointF(oPrRx,oRy-1));
			g.DrawLine(_pen, new PointF(oPrRx+1,oRy), new PointF(oRx+1,oBy));
			g.DrawLine(_pen, new PointF(oRx,oBy+1), new PointF(oLy,oLx+1));
			g.DrawLine(_pen, new PointF(oLy-1,oLx), new PointF(oStart-1,oPrY));

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Values map onto the 80% of the width between the margins: x = coef*(value-bottom) +
            // 10% of width. With width 128, bounds 50..100 and value 90, coef = 102.4/50 = 2.048.
            // Then 2.048*40 = 81.92 rounds to 82, and adding 12.8 rounded to 13 gives x = 95.
            // Convert.ToInt16 throws OverflowException for results outside the Int16 range, and
            // OnPaint logs it.
            double coef = Convert.ToDouble(Size.Width - 0.2f * Size.Width) / (_iTop - _iBottom);

			int programBottom = Convert.ToInt16(coef * (_iProgramBottom - _iBottom)) + Convert.ToInt16(0.1f * Size.Width);
			int programTop = Convert.ToInt16(coef * (_iProgramTop - _iBottom)) + Convert.ToInt16(0.1f * Size.Width);

			PointF[] pTopArrowStrelka = new PointF[] 
				{
					new PointF(programBottom-1,  0.35f * Size.Height),
					new PointF(programBottom+1,  0.35f * Size.Height),
					new PointF(programBottom+1,  0.85f * Size.Height),
					new PointF(programBottom-1,  0.85f * Size.Height)
				};

			PointF[] pBottomArrowStrelka = new PointF[] 
				{
					new PointF(programTop-1,  0.35f * Size.Height),
					new PointF(programTop+1,  0.35f * Size.Height),
					new PointF(programTop+1,  0.85f * Size.Height),
					new PointF(programTop-1,  0.85f * Size.Height)
				};

			// Each active program limit is drawn as a 2px-wide vertical bar at its mapped x,
			// running from 35% to 85% of the height.
			if (_boolProgramMinLimitActive == true)
			{
            g.DrawLines(_pen, pTopArrowStrelka);
            g.FillPolygon(_bProgramLimitBrush, pTopArrowStrelka);
			}
			if (_boolProgramMaxLimitActive == true)
			{
				g.DrawLines(_pen, pBottomArrowStrelka);
				g.FillPolygon(_bProgramLimitBrush, pBottomArrowStrelka);
			}

            int curPos = Convert.ToInt16(coef * (_iCurPos - _iBottom)) + Convert.ToInt16(0.1f * Size.Width);

            // The cursor is a pentagon that points down to 95% of the height, with a half-width of
            // 0.5% of the width plus 10% of the height.
            PointF[] pArrowStrelka = new PointF[] 
				{
					new PointF(curPos - (0.005f*Size.Width+0.1f*Size.Height),  0.55f * Size.Height),
					new PointF(curPos + (0.005f*Size.Width+0.1f*Size.Height),  0.55f * Size.Height),
					new PointF(curPos + (0.005f*Size.Width+0.1f*Size.Height),  0.85f * Size.Height),
					new PointF(curPos, 0.95f * Size.Height),
					new PointF(curPos - (0.005f*Size.Width+0.1f*Size.Height),  0.85f * Size.Height),
					new PointF(curPos - (0.005f*Size.Width+0.1f*Size.Height),  0.55f * Size.Height)
				};
            g.DrawLines(_pen, pArrowStrelka);
            g.FillPolygon(_bCursorBrush, pArrowStrelka);

            PointF[] pArrowStrelkaBlick = new PointF[] 
				{
					new PointF(curPos + (0.005f*Size.Width+0.1f*Size.Height),  0.75f * Size.Height),
					new PointF(curPos + (0.005f*Size.Width+0.1f*Size.Height),  0.85f * Size.Height),
					new PointF(curPos, 0.95f * Size.Height),
					new PointF(curPos - (0.005f*Size.Width+0.05f*Size.Height),  0.9f * Size.Height),
					new PointF(curPos + (0.005f*Size.Width+0.1f*Size.Height),  0.75f * Size.Height)
				};
			// A translucent white overlay (alpha 64) over part of the cursor adds a highlight.
			g.FillPolygon(_bBlickBrush, pArrowStrelkaBlick);

			// The bottom label is left-aligned in the left 40% of the width and the top label
			// right-aligned in the right 40%, both in the upper half. The right box is narrowed by
			// the font size in points.
			RectangleF rLeftText = new RectangleF(0,0.05f * Size.Height,iEdgeWidth,0.5f*Size.Height);
            g.DrawString(sBottom, _font, _bTextBrush, rLeftText, strf);

            RectangleF rRightText = new RectangleF(Size.Width-iEdgeWidth,0.05f * Size.Height,iEdgeWidth- _font.SizeInPoints,0.5f*Size.Height);
			strf.Alignment = StringAlignment.Far;
			g.DrawString(sTop, _font, _bTextBrush, rRightText,strf);
		}
	}
}
