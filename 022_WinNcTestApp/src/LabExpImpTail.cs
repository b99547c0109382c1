/*
 * Shows a row of bordered, centered labels, one per non-Null NativeFileNames value in enum order,
 * up to the label count, each tagged with its value. A mouse-down on any label is converted to
 * this control's client coordinates and re-raised as ExpImpTailMouseDown, carrying the file kind
 * and whether that label currently shows the active background. Activate and Clear queue their
 * work with BeginInvoke when called off the UI thread, then set text and background on the labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class ExpImpTailMouseEventArgs : EventArgs
	{
		protected NativeFileNames _nfn;
		protected MouseButtons _button;
		protected int _clicks;
		protected int _delta;
		protected Point _location;
		protected int _x;
		protected int _y;
		protected bool _active;

		public ExpImpTailMouseEventArgs(NativeFileNames nfn, MouseButtons button, int clicks, int x, int y, int delta, Point location, bool active)
		{
			_nfn = nfn;
			_button = button;
			_clicks = clicks;
			_x = x;
			_y = y;
			_delta = delta;
			_location = location;
			_active = active;
		}

		public NativeFileNames FileNameKind
		{
			get { return _nfn; }
		}

		public MouseButtons Button
		{
			get { return _button; }
		}

		public int Clicks
		{
			get { return _clicks; }
		}

		public int Delta
		{
			get { return _delta; }
		}

		public Point Location
		{
			get { return _location; }
		}

		public int X
		{
			get { return _x; }
		}

		public int Y
		{
			get { return _y; }
		}

		public bool Active
		{
			get { return _active; }
		}
	}

	public class LabExpImpTail : LabTailControl<Label>
	{
		public event ExpImpTailMouseDownEvent ExpImpTailMouseDown;

		public delegate void DlgActivate(NativeFileNames nfn, bool activate, string text);
		public delegate void ExpImpTailMouseDownEvent(object sender, ExpImpTailMouseEventArgs args);

		protected Color _cr_bk_inact = Color.LightGray;
		protected Color _cr_bk_act = Color.LightGreen;

		public LabExpImpTail()
		{
			int index = 0;
			// Labels left over once the enum values run out get no text, Tag or MouseDown handler
			// from the loop below.
			this.SetControlsCount(5, 5);
			for (index = 0; index < _controls.Count; ++index)
			{
				_controls[index].BorderStyle = BorderStyle.FixedSingle;
				_controls[index].TextAlign = ContentAlignment.MiddleCenter;
			}
			try
			{
				index = 0;
				foreach (NativeFileNames tfn in Enum.GetValues(typeof(NativeFileNames)))
				{
					// Null takes no label, and index advances only on assignment, so the labels
					// are filled contiguously from the first.
					if (tfn != NativeFileNames.Null && index < _controls.Count)
					{
						_controls[index].Text = EnumUtilities.GetDescription(tfn);
						_controls[index].Tag = tfn;
						_controls[index].MouseDown += new MouseEventHandler(LabExpImpTail_MouseDown);
						++index;
					}
				}
			}
			catch { }
		}

		protected virtual void FireExpImpTailMouseDown(ExpImpTailMouseEventArgs args)
		{
			try
			{
				if (ExpImpTailMouseDown != null)
					ExpImpTailMouseDown(this, args);
			}
			catch { }
		}

		private void LabExpImpTail_MouseDown(object sender, MouseEventArgs e)
		{
			Label lab = sender as Label;
			if (lab == null)
				return;

			try
			{
				// e.Location is relative to the clicked label, so it is routed through screen
				// coordinates into this control's client space; X, Y and Location in the args all
				// carry that converted point.
				Point plab = lab.PointToScreen(e.Location);
				Point pthis = this.PointToClient(plab);
				// Active is found by comparing the label's background with the current active
				// color, so changing BkActive later makes already active labels report inactive.
				ExpImpTailMouseEventArgs args = new ExpImpTailMouseEventArgs((NativeFileNames)lab.Tag, e.Button, e.Clicks, pthis.X, pthis.Y, e.Delta, pthis, lab.BackColor == _cr_bk_act);
				FireExpImpTailMouseDown(args);
			}
			catch { }
		}

		public Color BkActive
		{
			set { _cr_bk_act = value; }
			get { return _cr_bk_act; }
		}

		public Color BkInactive
		{
			set { _cr_bk_inact = value; }
			get { return _cr_bk_inact; }
		}

		public void Clear()
		{
			if (this.InvokeRequired)
			{
				DlgVoid d = new DlgVoid(IntermalClear);
				this.BeginInvoke(d);
			}
			else
			{
				IntermalClear();
			}
		}
		protected virtual void IntermalClear()
		{
			for (int i = 0; i < _controls.Count; ++i)
			{
				_controls[i].Text = "";
				_controls[i].BackColor = _cr_bk_inact;
				_controls[i].Invalidate();
			}
		}

		public void Activate(NativeFileNames nfn, bool activate, string text)
		{
			if (this.InvokeRequired)
			{
				DlgActivate d = new DlgActivate(InternalActivate);
				this.BeginInvoke(d, nfn, activate, text);
			}
			else
			{
				InternalActivate(nfn, activate, text);
			}
		}
		protected virtual void InternalActivate(NativeFileNames nfn, bool activate, string text)
		{
			for (int i = 0; i < _controls.Count; ++i)
			{
				try
				{
					// Labels without a Tag, or whose Tag cast throws, are skipped; every label
					// tagged with nfn is updated, not only the first.
					if (_controls[i].Tag == null || (NativeFileNames)_controls[i].Tag != nfn)
						continue;
				}
				catch
				{
					continue;
				}

				_controls[i].Text = text;
				_controls[i].BackColor = activate ? _cr_bk_act : _cr_bk_inact;
				_controls[i].Invalidate();
			}
		}
	}
}
