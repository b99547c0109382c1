/*
 * A Windows Forms control that paints a bar in one of two modes. With ProgressBarMode true it
 * fills the whole control with the override color from the left edge up to the current position
 * and draws PBarText over it. With it false it draws a strip of height BarHeigth at the bottom,
 * colored left of the position and right of the 100 mark, with the override color between them
 * past 100, and labels the position as a percentage. Property setters store the value, rebuild any
 * brush or pen it feeds, and most call SafeRefresh, which repaints directly on the UI thread or
 * queues the repaint from other threads. DoPaint does all layout on each paint and may replace the
 * font when AutoTextScale is on.
 */
namespace PcNcTerminalCommon
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using EvvaVo;

	/// <summary>
	/// Summary description for ProgressBar.
	/// NC專PROGRESSBAR
	/// </summary>
	public class NCProgressBar : System.Windows.Forms.Control
	{
		#region Constructor And Destructor
		/// <summary>
		/// 建構子
		/// </summary>
		public NCProgressBar()
		{
			//setup and init component
			InitializeComponent();
			//better looking control, no need for onpaint background event
			SetStyle(ControlStyles.DoubleBuffer, true);

		}
  
		/// <summary>
		/// Destructor 解構子
		/// </summary>
		~NCProgressBar()
		{
			//be good and get rid of your handles
	
			if(_bLeftSideBrush!= null )
				_bLeftSideBrush.Dispose();
			if(_bRigthSideBrush !=null)
				_bRigthSideBrush.Dispose();
			if(_bBackgroundBrush !=null)
				_bBackgroundBrush.Dispose();
			if(_bOverrideBrush != null)
				_bOverrideBrush.Dispose();
			if(_bBorderBrush != null)
				_bBorderBrush.Dispose();
			if(_bTextBrush != null)
				_bTextBrush.Dispose();
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		///  設定NCProgressBar預設初始值
		/// </summary>
		public void InitializeComponent()
		{
			//set defaults
			_ProgressBarMode=true;
			_iBorderWidth	 = 1;
			_iTop			 =125;
			_iBottom		 = 50;
			_iBarHeigth		 =0;
			_iPBarText		 ="";
			_iCurPos		 =  90;
			_AutoTextScale	 = true;
			_bTextColor		 =Color.Black;
			_bBorderColor	 =Color.Black;
			_iLeftSideColor  =Color.Green;
			_iRigthSideColor =Color.White; 
			_bOverrideColor	 =Color.Red;	
			_iBackgroundColor=Color.White;

			//set brushes
			_bTextBrush			 =new SolidBrush(_bTextColor);
			_bBorderBrush		 =new SolidBrush(_bBorderColor);
			_bLeftSideBrush	     =new SolidBrush(_iLeftSideColor);
			_bRigthSideBrush	 =new SolidBrush(_iRigthSideColor);
			_bOverrideBrush		 =new SolidBrush(_bOverrideColor);
			_bBackgroundBrush    =new SolidBrush(_iBackgroundColor);

			this.Location = new System.Drawing.Point( 0, 0 );
            this.Size = new System.Drawing.Size(128, 32);
			this.Name = "Progress Bar";

			_pen=new Pen(_bBorderBrush,_iBorderWidth);
			_font=new Font("GungsuhChe",(Size.Height-_iBarHeigth) * .8f,FontStyle.Bold, GraphicsUnit.Pixel);
			_strFormat=new StringFormat(StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.NoClip);
			_strFormat.Trimming=StringTrimming.None;
			_strFormat.LineAlignment=StringAlignment.Center;
			_strFormat.Alignment=StringAlignment.Center;
			_iTextAlign=StringAlignment.Center;
			
		}

		/// <summary>
		/// 重畫時，呼叫Refresh()
		/// </summary>
		private void SafeRefresh()
		{
			// Callable from any thread: off the UI thread the repaint is queued with BeginInvoke
			// and the call returns at once; on the UI thread Refresh runs synchronously.
			if(InvokeRequired)
			{
				DlgVoid dlg = new DlgVoid(InternalRefresh);
				BeginInvoke(dlg);
			}
			else
				InternalRefresh();
		}																

		/// <summary>
		/// 重畫控制項
		/// </summary>
		private void InternalRefresh()
		{
			Refresh();
		}
		#endregion
		
		#region Properties
		/// <value>ProgressBarMode</value>
		public bool ProgressBarMode
		{
			// Setting the mode does not repaint; the change shows on the next paint.
			set	{_ProgressBarMode=value;}
			get {return _ProgressBarMode;}
		}

		/// <value>MaxValue</value>
		public int MaxValue
		{
			set
			{
				// A new maximum is kept only if it is above MinValue and is otherwise ignored,
				// though a repaint is still requested; with MinValue 50, setting 40 leaves the
				// maximum unchanged.
				if(value>_iBottom)
					_iTop=value;
				SafeRefresh();
			}
			get {return _iTop;}
		}

		/// <value>MinValue</value>
		public int MinValue
		{
			set
			{
				// Mirror of MaxValue: the minimum changes only when it is below MaxValue.
				if(value<_iTop)
					_iBottom=value;
				SafeRefresh();
			}
			get {return _iBottom;}
		}

		/// <value>BarHeigth</value>
		public int BarHeigth
		{
			set
			{
				// In strip mode a height above the control's height is clamped to it during
				// painting.
				_iBarHeigth=value;     
				SafeRefresh();
			}
			get {return _iBarHeigth;}
		}

		/// <value>BorderWidth</value>
		public int BorderWidth
		{
			set
			{
				_iBorderWidth=value;
				// Width 0 suppresses the border in DoPaint, and width 2 adds an inner second
				// rectangle.
				_pen.Width=_iBorderWidth;
				SafeRefresh();
			}
			get {return _iBorderWidth;}
		}

		/// <value>PBarText</value>
		public string PBarText
		{
			set	{_iPBarText=value;SafeRefresh();}
			get {return _iPBarText;}

		}

		/// <value>TextColor</value>
		public Color TextColor 
		{
			set	
			{
				_bTextColor=value;
				_bTextBrush=new SolidBrush(_bTextColor);
				SafeRefresh();
			}
			get{return _bTextColor;}

		}

		/// <value>BorderColor</value>
		public Color BorderColor
		{
			set	
			{
				_bBorderColor=value;
				_bBorderBrush=new SolidBrush(_bBorderColor);
				// The pen is rebuilt from the new border brush with the current width, since the
				// old pen was made from the old brush.
				_pen=new Pen(_bBorderBrush,_iBorderWidth);
				SafeRefresh();
			}
			get {return _bBorderColor;}
		}

		/// <value>LeftSideColor</value>
		public Color LeftSideColor
		{ 
			set 
			{
				_iLeftSideColor=value;
				_bLeftSideBrush=new SolidBrush(_iLeftSideColor);
				SafeRefresh();
			}
			get {return _iLeftSideColor;}
		}

		/// <value>RigthSideColor</value>
		public Color RigthSideColor
		{
			set 
			{
				_iRigthSideColor=value;
				_bRigthSideBrush=new SolidBrush(_iRigthSideColor);
				SafeRefresh();
			}
			get {return _iRigthSideColor;}
		}

		/// <value>OverrideColor</value>
		public Color OverrideColor 
		{
			set	
			{
				_bOverrideBrush=new SolidBrush(value);
				_bOverrideColor=value;
				SafeRefresh();
			}
			get {return _bOverrideColor;}
		}

		/// <value>BackgroundColor</value>    
		public Color BackgroundColor
		{
			set 
			{
				_bBackgroundBrush=new SolidBrush(value);
				_iBackgroundColor=value;
				SafeRefresh();
			}
			get {return	_iBackgroundColor;}

		}

		/// <value>CurrentPosition</value>     
		public int CurrentPosition
		{
			set
			{
				_iCurPos=value;
				SafeRefresh();
			}
			get {return _iCurPos;}
		}

		/// <value>AutoTextScale</value>
		public bool AutoTextScale
		{
			// AutoTextScale and TextAlign take effect only on the next paint; their setters do not
			// request one.
			set	{_AutoTextScale=value;}
			get {return _AutoTextScale;}
		}

		/// <value>TextAlign</value>
		public StringAlignment TextAlign
		{
			set{_iTextAlign=value;}
			get {return _iTextAlign;}
		}

		/// <value>Font</value>
		public override Font Font
		{
			set
			{
				base.Font = value;
				// DoPaint replaces _font when AutoTextScale is on, so the getter returns the
				// scaled font, not necessarily the one set here.
				_font=base.Font;
				SafeRefresh();
			}
			get {return _font;}

		}
		#endregion
	
		#region Events
		/// <summary>
		/// 畫NCProgresBar
		/// </summary>
		/// <param name="a">event source</param>
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs a)
		{
			// Exceptions from painting are logged and not rethrown, so they do not propagate out
			// of OnPaint.
			try
			{
				DoPaint(a.Graphics);
			}
			catch(Exception e)
			{
				Logger.LogException(e);
			}
		}
		
		/// <summary>
		/// 畫NCProgressBar內容
		/// </summary>
		/// <param name="g">event source</param>
		public void DoPaint(Graphics g)
		{
			//calculat Start and End positions
			double fl_SizeFitemp= Convert.ToDouble(Size.Width) / ((_iTop - _iBottom)); 
			// Pixels per unit is Width over (MaxValue minus MinValue); with the defaults 128 /
			// (125 - 50) ≈ 1.707, so position 90 starts at 1.707 × 40 ≈ 68 pixels, and positions
			// above MaxValue are held at the full width.
			int iStartTempX=0;
			if(_iCurPos<0)
				iStartTempX=0;
			else if(_iCurPos>_iTop)
				iStartTempX=Convert.ToInt16(fl_SizeFitemp*(_iTop-_iBottom));
			else
				iStartTempX= Convert.ToInt16(fl_SizeFitemp*(_iCurPos-_iBottom));
			
			// Marks the 100 percent point: with the defaults 1.707 × (100 - 50) ≈ 85 pixels;
			// Convert.ToInt16 rounds to the nearest whole pixel.
			int iEndTempX=Convert.ToInt16(fl_SizeFitemp*((100)-_iBottom));
			
			if(_ProgressBarMode==false)//secondary override Bar
			{
				//進度條高度比控制項還高則設定等於控制項的高度 ~V. 1.0.22~
				if(_iBarHeigth>Size.Height)
					_iBarHeigth = Size.Height; 
				
				//position the Progress Bar on the control 
				int iFloorTemp=Size.Height-_iBarHeigth;
				// Layers inside the strip: background, left color up to the position, right color
				// from the 100 mark to the edge; past 100 the override color spans from the 100
				// mark to the position, and two vertical lines mark both points.
				if(BarHeigth>0)
				{
					//fill the primary progress bar.
					g.FillRectangle(_bBackgroundBrush,0,iFloorTemp,Size.Width-1,_iBarHeigth-1);
					g.FillRectangle(_bLeftSideBrush,0,iFloorTemp,iStartTempX,_iBarHeigth-1);
					g.FillRectangle(_bRigthSideBrush,iEndTempX,iFloorTemp,Size.Width-1-iEndTempX,_iBarHeigth-1);
					
					
					//fill the overide progress bar
					//_iCurPos 進度條目前位置
					if(_iCurPos>100)
						g.FillRectangle(_bOverrideBrush,iEndTempX,iFloorTemp,iStartTempX-iEndTempX,_iBarHeigth-1);
	
					//Draw the lines on the control
					g.DrawLine(_pen,iEndTempX,iFloorTemp,iEndTempX,Size.Height-2);
					g.DrawLine(_pen,iStartTempX,iFloorTemp,iStartTempX,Size.Height-2);
				}
				//check to see if the control has the height to draw the percentage ascii text
				if(Size.Height-_iBarHeigth>= 12)
				{
					// The font becomes 0.8 of the free height above the strip when the control is
					// at least 2.5 times that wide, otherwise a third of the width, and is
					// recreated only when its size differs: 128 by 32 with no strip gives 25.6
					// pixels, while a 60 wide control gets 20.
					if(_AutoTextScale)
					{
						if(Size.Width >=(Size.Height-_iBarHeigth)*2.5F && _font.Size!=(Size.Height-_iBarHeigth)*.8f)
						{
							_font=new Font(_font.FontFamily,(Size.Height-_iBarHeigth)*.8f,_font.Style, GraphicsUnit.Pixel);
						}
					}
					if(_AutoTextScale)
					{
						if(Size.Width <(Size.Height-_iBarHeigth)*2.5F && _font.Size!=Size.Width/3f)
							_font=new Font(_font.FontFamily,Size.Width/3f,_font.Style, GraphicsUnit.Pixel);
					}
					// Strip mode always labels the current position as a percentage; PBarText is
					// not shown here.
					String strBarText=_iCurPos.ToString()+"%";

					RectangleF r=new RectangleF(1,1,Size.Width,Size.Height-_iBarHeigth);
					_strFormat.Alignment=_iTextAlign;
					g.DrawString(strBarText,_font,_bTextBrush,r,_strFormat);
				}

				// When under 12 pixels remain above the strip but the strip itself is at least 12
				// high, the label goes inside the strip instead, with its size taken from the
				// strip height or a third of the width.
				if (Size.Height-_iBarHeigth<12 && _iBarHeigth>=12)
				{
					if (_AutoTextScale)
					{
						if(Size.Width >= (Size.Height-_iBarHeigth)*2.5F && _font.Size!=_iBarHeigth*.8f)
							_font=new Font(_font.FontFamily,_iBarHeigth*.8f,_font.Style, GraphicsUnit.Pixel);
					}
					if (_AutoTextScale)
					{
						if (Size.Width < (Size.Height-_iBarHeigth)*2.5F && _font.Size!=Size.Width/3f)
							_font=new Font(_font.FontFamily,Size.Width/3f,_font.Style, GraphicsUnit.Pixel);
					}
					String strBarText1=_iCurPos.ToString()+"%";
					RectangleF r2=new RectangleF(1,Size.Height-_iBarHeigth,Size.Width,_iBarHeigth);
					_strFormat.Alignment=_iTextAlign;
					g.DrawString(strBarText1,_font,_bTextBrush,r2,_strFormat);
				}

				// The border surrounds only the strip from iFloorTemp down; a 2 pixel pen adds an
				// inner rectangle when space remains above the strip, or a left-edge line when the
				// strip fills the control.
				if(_iBorderWidth!=0)
				{
					g.DrawRectangle(_pen,0,iFloorTemp,Size.Width-1,_iBarHeigth-1);
					if(_pen.Width==2)
					{
						if(Size.Height>_iBarHeigth)
							g.DrawRectangle(_pen,1,iFloorTemp+1,Size.Width-1,_iBarHeigth-2);
					}
					if(_pen.Width==2)
					{
						if(Size.Height==_iBarHeigth)
							g.DrawLine(_pen,1,iFloorTemp,1,Size.Height-2);
					}
				}
			}
			else//primary override Bar
			{
				// Full-height mode ignores BarHeigth and the left and right colors; only the
				// override color fills from the left edge to the position.
				g.FillRectangle(_bBackgroundBrush,0,0,Size.Width-1,Size.Height-1);
				g.FillRectangle(_bOverrideBrush,0,0,iStartTempX,Size.Height-1);
				
				// Same sizing rule as strip mode, but from the full control height.
				if(_AutoTextScale)
				{
					if(Size.Width >= Size.Height * 2.5F && _font.Size!=Size.Height * .8f)
					{
						_font=new Font(_font.FontFamily,Size.Height * .8f,_font.Style, GraphicsUnit.Pixel);
					}
				}

				if(_AutoTextScale)
				{
					if(Size.Width < Size.Height * 2.5F && _font.Size!=Size.Width/3f)
						_font=new Font(_font.FontFamily,Size.Width/3f,_font.Style, GraphicsUnit.Pixel);
				}

				RectangleF r=new RectangleF(1,1,Size.Width,Size.Height);
				_strFormat.Alignment=_iTextAlign;
				// The caller's PBarText is drawn here instead of the percentage.
				g.DrawString(_iPBarText,_font,_bTextBrush,r,_strFormat);

				if(_iBorderWidth!=0)
				{
					g.DrawRectangle(_pen,0,0,Size.Width-1,Size.Height-1);
					if(_pen.Width==2)
						g.DrawRectangle(_pen,1,1,Size.Width-2,Size.Height-2);
				}
			}
		}
		#endregion

		#region Member Variables
		/// <summary>Progress Bar 是否Percentage</summary>
		private bool _ProgressBarMode;
		/// <summary>目前進度</summary>
		private int _iCurPos;
		/// <summary>Progress Bar 外圍邊框寬度</summary>
		private int _iBorderWidth;
		/// <summary>最大百分比</summary>
		private int _iTop;
		/// <summary>最小百分比</summary>
		private int _iBottom;
		/// <summary>Progress Bar上之方格高度</summary>
		private int _iBarHeigth;
		/// <summary>PROGRESSBAR顯示文字</summary>
		private string _iPBarText;
		/// <summary>繪圖工具</summary>
		private Pen _pen;
		/// <summary>文字型態</summary>
		private Font _font;
		/// <summary>
		///		If _AutoTextScale=true，Progress Bar Text 自動調整大小以適合控制項之大小
		/// </summary>
		private bool _AutoTextScale;
		///<summary>set display format of User Info</summary>
		private StringFormat _strFormat;
		///<summary>set User Info align</summary>
		private StringAlignment _iTextAlign;
		///<summary>字體顏色</summary>
		private Color _bTextColor;
		///<summary>Override Bar顏色</summary>
		private Color _bOverrideColor;
		///<summary>Background顏色</summary>
		private Color _iBackgroundColor;
		///<summary>左邊進度條顏色</summary>
		private Color _iLeftSideColor;
		///<summary>右邊進度條顏色</summary>
		private Color _iRigthSideColor;
		///<summary>外圍邊框顏色</summary>
		private Color _bBorderColor;
		///<summary>字體顏色畫刷</summary>
		private SolidBrush _bTextBrush;
		///<summary>邊框顏色畫刷</summary>
		private SolidBrush _bBorderBrush;
		///<summary>左邊進度條顏色畫刷</summary>
		private SolidBrush _bLeftSideBrush;
		///<summary>OverBar顏色畫刷</summary>
		private SolidBrush _bOverrideBrush;
		///<summary>Background顏色畫刷</summary>
		private SolidBrush _bBackgroundBrush;
		///<summary>右邊進度條顏色畫刷</summary>
		private SolidBrush _bRigthSideBrush;

		#endregion
	}
}
