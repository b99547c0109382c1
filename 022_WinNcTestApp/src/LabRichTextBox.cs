/*
 * Wraps a RichTextBox in a user control and paints a line-number gutter along its left side.
 * ReallocateControls sizes the gutter from the current line count and places the box to its right;
 * it runs on resize and whenever Text, Rtf or ShowNum is set. The Paint handler fills the gutter
 * and draws numbers for the lines visible in the box. Text changes invalidate directly, while
 * vertical scrolls go through the helper created in the constructor. A right-click menu offers
 * cut, copy, paste and select all.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class LabRichTextBox : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region protected
		protected System.Windows.Forms.RichTextBox richTextBox1;
		/// <summary>
		/// _width and _height hold the client size cached by ReallocateControls; Paint uses _height
		/// both as the gutter height and as the bottom limit for drawing numbers.
		/// </summary>
		protected int _width;
		/// <summary>
		/// X offset in pixels at which each line number is drawn.
		/// </summary>
		protected int _init_width;
		protected int _height;
		/// <summary>
		/// Gutter width in pixels; zero when numbers are hidden or the gutter would not fit.
		/// </summary>
		protected int _text_width;
		protected System.Drawing.Brush _num_back_brush;
		protected System.Drawing.Brush _num_fore_brush;
		protected bool _show_numbers;
		protected SimpleStormEventHelper _stormEventHelper;
		#endregion protected

		public LabRichTextBox()
		{
			// Setting colours through the new properties before InitializeComponent creates the
			// two brushes that Paint relies on.
			this.BackColor = Color.AliceBlue;
			this.ForeColor = Color.Black;
			_show_numbers = true;
			_width = 0;
			_height = 0;
			_text_width = 0;
			_init_width = 2;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			ReallocateControls();
			
			_stormEventHelper = new SimpleStormEventHelper();
			// Scroll events call Start on this helper, which was given Invalidate and 250.0,
			// instead of repainting the gutter directly.
			_stormEventHelper.Init(250.0, new DlgVoid(this.Invalidate));
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(_stormEventHelper != null)
				{
					_stormEventHelper.Destroy();
					_stormEventHelper = null;
				}
				if( components != null )
				{
					components.Dispose();
				}

				if(_num_back_brush != null)
				{
					_num_back_brush.Dispose();
					_num_back_brush = null;
				}
				if(_num_fore_brush != null)
				{
					_num_fore_brush.Dispose();
					_num_fore_brush = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			this.richTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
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
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.Name = "LabRichTextBox";
			this.Size = new System.Drawing.Size(109, 60);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.LabRichTextBox_Paint);
			this.Resize += new System.EventHandler(this.LabRichTextBox_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		#region public
		
		new public System.Drawing.Color BackColor
		{
			get
			{
				return base.BackColor;
			}
			set
			{
				base.BackColor = value;
				// The previous brush is disposed before it is replaced, so a colour change does
				// not leave a GDI brush behind.
				if(_num_back_brush != null) _num_back_brush.Dispose();
				_num_back_brush = new System.Drawing.SolidBrush(value);
				this.Invalidate();
			}
		}

		new public System.Drawing.Color ForeColor
		{
			get
			{
				return base.ForeColor;
			}
			set
			{
				base.ForeColor = value;
				if(_num_fore_brush != null) _num_fore_brush.Dispose();
				_num_fore_brush = new System.Drawing.SolidBrush(value);
				this.Invalidate();
			}
		}
		
		public bool ShowNum
		{
			get
			{
				return _show_numbers;
			}
			set
			{
				_show_numbers = value;
				ReallocateControls();
			}
		}
		
		public bool ReadOnly
		{
			get
			{
				return this.richTextBox1.ReadOnly;
			}
			set
			{
				this.richTextBox1.ReadOnly = value;
			}
		}

		new public string Text
		{
			get
			{
				return this.richTextBox1.Text;
			}
			set
			{
				this.richTextBox1.Text = value;
				// New text can change the line count, and with it the number of digits the gutter
				// needs.
				ReallocateControls();
			}
		}

		public string Rtf
		{
			get
			{
				return this.richTextBox1.Rtf;
			}
			set
			{
				this.richTextBox1.Rtf = value;
				ReallocateControls();
			}
		}
		
		[Browsable(false)]
		public System.Windows.Forms.RichTextBox RichTextBox
		{
			get
			{
				return this.richTextBox1;
			}
		}

		public int GetTextWidth(string text)
		{
			try
			{
				// Any failure while creating graphics or measuring returns 0, which
				// ReallocateControls treats as a zero-width gutter.
				System.Drawing.Graphics gr = CreateGraphics();
				System.Drawing.SizeF size = gr.MeasureString(
					text, this.Font);
				gr.Dispose();
				return (int) size.Width;
			}
			catch
			{
				return 0;
			}
		}

		#endregion public

		#region protected

		private void LabRichTextBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Rectangle pRect = new Rectangle(
				0, 0, _text_width, _height
			);
			e.Graphics.FillRectangle(_num_back_brush, pRect);

			if(this.richTextBox1.Lines.Length == 0) return;

			Point pSrt = new Point(0, 0);
			// The character at the box's top-left corner gives the first visible line; lSrt is its
			// zero-based index and l the one-based number drawn for it.
			int iSrt = this.richTextBox1.GetCharIndexFromPosition(pSrt);
			if(iSrt < 0) return;
			int lSrt = this.richTextBox1.GetLineFromCharIndex(iSrt);
			if(lSrt < 0) return;
			int l = lSrt + 1;
			// Vertical offset that centres this control's font, used for the numbers, within the
			// box's line height; e.g. a box font 15 pixels high and an own font 13 pixels high
			// give Margin.Top + 1.
			int h = this.richTextBox1.Margin.Top + (this.richTextBox1.Font.Height - this.Font.Height) / 2;
			pSrt = this.richTextBox1.GetPositionFromCharIndex(iSrt);
			
			e.Graphics.DrawString(l.ToString(), this.Font, _num_fore_brush,
				(float)_init_width, (float)(pSrt.Y+h));
			while(pSrt.Y <= _height)
			{
				// l is still the one-based number of the line just drawn, which is also the
				// zero-based index of the next line, so it is passed here before being
				// incremented; a negative index past the last line ends drawing.
				iSrt = this.richTextBox1.GetFirstCharIndexFromLine(l);
				if(iSrt < 0) return;
				l++;
				pSrt = this.richTextBox1.GetPositionFromCharIndex(iSrt);

				e.Graphics.DrawString(l.ToString(), this.Font, _num_fore_brush,
					(float)_init_width, (float)(pSrt.Y+h));
			}
		}

		private void LabRichTextBox_Resize(object sender, System.EventArgs e)
		{
			ReallocateControls();
		}

		protected virtual void ReallocateControls()
		{
			_width = this.ClientSize.Width;
			_height = this.ClientSize.Height;
			if(!_show_numbers)
			{
				_text_width = 0;
				this.richTextBox1.SetBounds(
					0, 0, _width, _height);
				this.Invalidate();
				
				return;
			}

			// The sample string has one more zero than the line count has digits; e.g. 15 lines
			// become 1 after one division, giving "000", and a single line gives "00".
			int nL = this.richTextBox1.Lines.Length;
			string pSrc = "00";
			while(nL > 1)
			{
				nL = nL / 10;
				pSrc += "0";
			}
			_text_width = GetTextWidth(pSrc);
			// If the gutter would take the whole width, it is dropped so the box still gets the
			// full client area.
			if(_text_width >= _width)
				_text_width = 0;

			this.richTextBox1.SetBounds(
				_text_width, 0,
				_width - _text_width, _height);
			this.Invalidate();
		}

		#endregion protected

		/// <summary>
		/// This only repaints; the gutter width is recomputed by ReallocateControls, not here.
		/// </summary>
		private void richTextBox1_TextChanged(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}

		private void richTextBox1_VScroll(object sender, System.EventArgs e)
		{
			_stormEventHelper.Start();
		}

		private void richTextBox1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A fresh menu is built on every right-click and attached to the box. It is shown at
			// the click point only when no menu was attached yet; otherwise the box shows its own.
			if(e.Button == MouseButtons.Right)
			{
				//Создаём контекстное меню
				System.Windows.Forms.ContextMenu menu = new System.Windows.Forms.ContextMenu();
				System.Windows.Forms.MenuItem menuItem;
				menuItem = new MenuItem("Вырезать");
				menuItem.Click += new EventHandler(CutAction);
				menu.MenuItems.Add(menuItem);
				menuItem = new MenuItem("Копировать");
				menuItem.Click += new EventHandler(CopyAction);
				menu.MenuItems.Add(menuItem);
				menuItem = new MenuItem("Вставить");
				menuItem.Click += new EventHandler(PasteAction);
				menu.MenuItems.Add(menuItem);
				menuItem = new MenuItem("Выделить всё");
				menuItem.Click += new EventHandler(SelectAllAction);
				menu.MenuItems.Add(menuItem);
				//"Цепляем" указанное меню к richTextBox
				bool menuAttached = this.richTextBox1.ContextMenu != null;
				this.richTextBox1.ContextMenu = menu;
				//Делаем указанное меню видимым
				if(!menuAttached)
					menu.Show(this.richTextBox1, e.Location);
			}
		}

		private void CutAction(object sender, System.EventArgs e)
		{
			this.richTextBox1.Cut();
		}
		private void CopyAction(object sender, System.EventArgs e)
		{
			this.richTextBox1.Copy();
		}
		private void PasteAction(object sender, System.EventArgs e)
		{
			this.richTextBox1.Paste();
		}
		private void SelectAllAction(object sender, System.EventArgs e)
		{
			this.richTextBox1.SelectAll();
		}
	}
}
