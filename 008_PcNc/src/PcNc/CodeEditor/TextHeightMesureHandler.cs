/*
 * Measures the pixel height of each text line on a thread-pool timer, so heights are recomputed in
 * the background. Callers set the lines, font and proposed size, then call Start. While the timer
 * runs, MeasureLines rebuilds the height list under _sync every 200 ms, and LinesHeights returns a
 * copy of that list. _locked marks a measurement in progress so that the getter waits for it to
 * end. Stop pauses the timer without clearing any state.
 */
using System;
using System.Threading;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace PcNc.CodeEditor
{
	#region set string and font event handler class
	class TextHeightMesureHandler
	{
		private System.Threading.Timer _timer;
		/// <summary>
		/// Lines to measure, replaced as a whole by MesuringLines under _sync; entries that are not
		/// strings are measured like empty lines.
		/// </summary>
		private ArrayList _lines_list = new ArrayList();
		/// <summary>
		/// One height per entry of _lines_list, in the same order, rebuilt by each measurement.
		/// </summary>
		private ArrayList _lines_heights = new ArrayList();
        private Graphics _graphics;
        private Size _proposedSize = Size.Empty;
		private bool _locked;
        private Font _font;
		private readonly object _sync = new object();

		#region properties
		public string[] MesuringLines
		{
			set
			{
				lock(_sync)
				{
					_lines_list.Clear();
					_lines_list.AddRange(value);
				}
			}
		}

		public System.Drawing.Font TextFont
		{
			set
			{
				_font = value;
			}
		}

		public System.Drawing.Size ProposedSize
		{
			set
			{
				_proposedSize = value;
			}
		}

		public float[] LinesHeights
		{
			get
			{
				// Polls every 50 ms while a measurement runs, then takes the lock to copy the
				// heights.
				while(_locked)
				{
					Thread.Sleep(50);
				}
				lock(_sync)
				{
					float[] arr = new float[_lines_heights.Count];
					_lines_heights.CopyTo(arr);
					return arr;
				}
			}
		}
		#endregion properties

		#region constructor
		public TextHeightMesureHandler(Graphics g)
		{
            // Created disabled, with infinite due time and period, until Start arms it; the
            // handler itself is the state that timer_tick receives.
            _timer = new System.Threading.Timer(new TimerCallback(timer_tick), this, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
			_graphics = g;
		}
		#endregion constructor

		#region public functions
		/////////////////////////////////////////////////////////////////////////////
		// function:	Start
		// description: start measure
		// input:		-
		// output:		-
		// remark:		-
		public void Start()
		{
            // Fires at once, then every 200 ms, on a thread-pool thread.
            _timer.Change(0, 200);
		}

		/////////////////////////////////////////////////////////////////////////////
		// function:	Stop
		// description: stop measure
		// input:		-
		// output:		-
		// remark:		-
		public void Stop()
		{
            _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
		}

		/////////////////////////////////////////////////////////////////////////////
		// function:	timer_tick
		// description: measure lines heights
		// input:		-
		// output:		-
		// remark:		-
		public static void timer_tick(Object sender)
		{
			TextHeightMesureHandler _this = sender as TextHeightMesureHandler;
			if(_this!=null)
			{
				_this.MeasureLines();
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// function:	MeasureLines
		// description: measure lines heights
		// input:		-
		// output:		-
		// remark:		-
		public void MeasureLines()
		{
			lock(_sync)
			{
			// Until graphics, font, at least one line and a non-empty proposed size are all set,
			// nothing is measured and the previous heights stay.
			if(CheckRefs()==false)
				return;
			try
			{
				_locked = true;
				_lines_heights.Clear();
				for(int i=0; i<_lines_list.Count; i++)
				{
					string line = _lines_list[i] as string;
					SizeF line_size = new SizeF();
					if(line!=null && line.Length>0)
					{
						line_size = TextRenderer.MeasureText(_graphics, line, _font, _proposedSize, TextFormatFlags.ExternalLeading | TextFormatFlags.NoClipping | TextFormatFlags.PreserveGraphicsClipping);
					}
					else
					{
						// Empty or non-string entries take the font's line height, so every entry
						// still gets a height.
						line_size.Height = _font.GetHeight(_graphics);
					}
					// Adds 15% spacing, so a line measured 20 px tall is stored as 23.
					_lines_heights.Add((float)((float)line_size.Height * 1.15));
				}
			}
			finally
			{
				// Clearing the flag in finally releases waiting getters even if measuring throws.
				_locked = false;
			}
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// function:	CheckRefs
		// description: check necessary references
		// input:		-
		// output:		bool
		// remark:		-
		public bool CheckRefs()
		{
			if(_graphics==null || _font==null)
				return false;
			if(_lines_list==null || _lines_list.Count<=0)
				return false;
			// A proposed size of 0 by 0 counts as unset.
			if(_proposedSize==Size.Empty)
				return false;
			return true;
		}
		#endregion public functions
	};
	#endregion set string and font event handler class
}
