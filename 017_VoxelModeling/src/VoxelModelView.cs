/*
 * Renders a voxel workpiece into an off-screen bitmap by casting one ray per pixel from the
 * viewport's ray data, shading each hit, and then smoothing the pixels that were hit but face
 * away. Axes, grid, scale bar, tool marker and status text are drawn around that image before it
 * is copied to the control. Mouse, wheel, resize and the public settings change the viewport's
 * scale, offset (X0, Y0) and rotation, and then either invalidate at once or set _data_changed so
 * the redraw timer repaints on its next tick. Other threads share the model through a mutex, and
 * rendering reads it only while TryLockModel holds that mutex. InitView must run after every size
 * change, because the bitmap, the filtering array and the viewport size all follow Width and
 * Height.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PcNcTerminalCommon;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace VoxelModeling
{
	public partial class VoxelModelView : BaseAppNcControl
	{
		/// <summary>
		/// Holds scale, screen offset, rotation and the derived per-pixel ray data; every change to
		/// these is followed by UpdateRayCastingData before the next render.
		/// </summary>
		private Viewport m_Viewport = new Viewport();
		
		/// <summary>
		/// Replaced only through the Model setter, which disposes the previous model under the
		/// mutex.
		/// </summary>
		private VoxelModel m_Model = new VoxelModel(new Point3DF(100, 100, 100), WorkpieceShape.Parallelepiped, 8, null);
		
		/// <summary>
		/// The public properties map 0..100 onto these fields: rotation is value/50 (0..2), scaling
		/// is value/500 (0..0.2), so both defaults read back as 50.
		/// </summary>
		private float m_fRotationSensitivity = 1.0f;
		private float m_fScalingSensitivity = 0.1f;
		
		private bool m_bDrawAxis = true;
		private bool m_bDrawGrid = false;
		/// <summary>
		/// Number of grid steps per axis; the scale bar in OnPaint is one such step long.
		/// </summary>
		private int m_nGridIntervals = 4;
		
		private bool m_bDrawToolPos = true;
		
		bool m_bShowDrawTime = true;

		private bool m_bComplexLighting = false;
		
		/// <summary>
		/// Recreated by InitView at the control's current size; OnPaint draws everything into it
		/// and then copies it to the screen.
		/// </summary>
		private FastBitmap m_FastBmp;
		
		private Color m_colorBackground = Color.Black;
		private Color m_colorAxis = Color.Green;
		private Color m_colorToolPos = Color.Red;
		private Color m_colorModel = Color.Azure;
		
		/// <summary>
		/// Used for hits where CastRay returns 2; all other hits use m_colorModel.
		/// </summary>
		private Color m_colorModelProcessed = Color.Azure;
		
		private Font m_AxisFont;
		/// <summary>
		/// Measured size of the letter "X" in the axis font, used to offset axis labels and the
		/// scale-bar text.
		/// </summary>
		private Size m_AxisFontSize;
		private SolidBrush m_AxisBrush;
		private Pen m_AxisPen;
		
		/// <summary>
		/// Dashed pen for grid lines that lie behind the model, redrawn over it in the second grid
		/// pass.
		/// </summary>
		private Pen m_HiddenAxisPen;
		private Pen m_ToolPosPen;
		private Pen m_ToolVectorPen;
		
		/// <summary>
		/// The constructor places the position at 1000000 in X, and OnPaint draws the marker only
		/// for X below that, so the marker stays hidden until a real point is set.
		/// </summary>
		private CuttingPoint m_ToolPoint = new CuttingPoint();
		
		private Control infoTextControl;
		
		/// <summary>
		/// Fraction of colour kept on unlit faces; AmbientLightLevel limits it to 0..0.20.
		/// </summary>
		private float m_fAmbientLight = 0.1f;
		
		/// <summary>
		/// Guards m_Model between the rendering thread and any thread that edits or replaces the
		/// model.
		/// </summary>
		private System.Threading.Mutex m_Mutex = new System.Threading.Mutex();
		
		/// <summary>
		/// The start coordinates are moved to the cursor after every MouseMove, so each move
		/// applies only the delta since the previous event.
		/// </summary>
		private bool m_bMouseDown = false;
		private int m_nMouseStartX;
		private int m_nMouseStartY;
		
		/// <summary>
		/// When true, OnPaint only clears to the background and copies the bitmap, but still draws
		/// the status text.
		/// </summary>
		private bool m_bSuspendDraw = false;
		
		/// <summary>
		/// When true, view changes set _data_changed instead of invalidating, so repaint waits for
		/// the redraw timer.
		/// </summary>
		private bool m_bSuspendControlEventsDraw = false;
		
		/// <summary>
		/// Set per pixel by RenderModel: true for lit hits and for rays that miss, false for hits
		/// whose face points away. Only false pixels are rewritten by the smoothing pass; pixels
		/// outside the ray area keep values from earlier frames.
		/// </summary>
		private bool[,] m_FilteringArray;
		private bool m_bKeepRelativeScale = false;
		/// <summary>
		/// One-shot flag: OnPaint draws the red banner once and clears it.
		/// </summary>
		private bool m_bIndicateCollision = false;
		
		/// <summary>
		/// Base timer interval in ms; each repaint restarts the timer at interval times
		/// m_redrawScaling, e.g. 100 × 1.5 = 150 ms.
		/// </summary>
		int m_redrawInterval = 100;
		double m_redrawScaling = 1;
		System.Windows.Forms.Timer m_redrawTimer = new System.Windows.Forms.Timer();
		Stopwatch m_redrawWatch = new Stopwatch();
		VoxelModelStatistics m_statistics = new VoxelModelStatistics();

		string m_sExternalInfoString = "";

		/// <summary>
		/// Viewport scale divided by the smaller control side, e.g. scale 200 on a 400×600 control
		/// gives 0.5; used by the resize handler when KeepRelativeScale is set.
		/// </summary>
		float m_relativeScale = 0.5f;

		/// <summary>
		/// In demo mode the rotation is rebuilt from these two angles on every tick instead of
		/// being composed with the previous rotation.
		/// </summary>
		private bool _demoMode = false;
		private float _demoAngle = -2.3561945f;
		private float _demoTilt = 2.3561945f;
		
		public VoxelModelView()
		{
			// Must come first so Width and Height hold the designer size before InitView allocates
			// buffers of that size.
			InitializeComponent();
			
			InitView();
			
			// Field initializers, including _defaultCameraOri declared near the end of the class,
			// have already run here, so the default orientation is available.
			ResetModelPosition();
			
			MouseWheel += VoxelModelView_MouseWheel;
			
			DoubleBuffered = true;
			
			m_AxisFont = new Font(FontFamily.GenericMonospace, 14);
			Size tmp_size = new Size(Int32.MaxValue, Int32.MaxValue);
			// Measured once with an unbounded size and no padding; GetAxisTextPosition and the
			// scale-bar label rely on this cached size.
			m_AxisFontSize = TextRenderer.MeasureText("X", m_AxisFont, tmp_size, TextFormatFlags.NoPadding);
			
			m_AxisBrush = new SolidBrush(m_colorAxis);
			m_AxisPen = new Pen(m_AxisBrush, 1);
			
			m_HiddenAxisPen = new Pen(m_AxisBrush, 1);
			m_HiddenAxisPen.DashPattern = new float[]{3.0f, 3.0f};
			
			m_ToolPosPen = new Pen(m_colorToolPos, 1);
			m_ToolVectorPen = new Pen(m_colorToolPos, 1);
			m_ToolVectorPen.DashPattern = new float[]{3.0f, 3.0f};
			
			// Sentinel coordinates that hide the tool marker (see OnPaint).
			m_ToolPoint.pos = new Point3DF(1000000.0f, 1000000.0f, 1000000.0f);
			m_ToolPoint.ori = new OriVectorF(0.0f, 0.0f, 1.0f);
			
			m_redrawTimer.Interval = m_redrawInterval;
			m_redrawTimer.Tick += OnRedrawTimerTick;
			// This leaves the timer off even though InitView above enabled it; the next InitView,
			// run from the Resize handler, turns it on again.
			m_redrawTimer.Enabled = false;
			
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}
		
		public void InitView()
		{
			if (m_FastBmp != null)
				m_FastBmp.Dispose();
			
			// Indexed [x, y] over the whole control, matching the pixel coordinates that
			// RenderModel writes.
			m_FilteringArray = new bool[Width, Height];
			
			m_FastBmp = new FastBitmap(Width, Height);
			
			m_Viewport.Width = Width;
			m_Viewport.Height = Height;
			m_Viewport.UpdateRayCastingData();
			// Marks the view dirty and enables the timer, so the new buffers are painted on the
			// next tick.
			_data_changed = true;
			
			m_redrawTimer.Enabled = true;
		}

		public void LockModel()
		{
			// Blocks until the mutex is free; as a Mutex it must be released by the same thread
			// with UnlockModel.
			m_Mutex.WaitOne();
		}
		
		public bool TryLockModel(int timeout) {
			// Returns false if the mutex is not acquired within timeout ms; RenderModel then skips
			// the model for that frame.
			return m_Mutex.WaitOne(timeout);
		}
		
		public void UnlockModel()
		{
			m_Mutex.ReleaseMutex();
		}
		
		public void SetDefaultModel() {
			// Goes through the Model setter, which disposes the old model under the lock and
			// recenters the view.
			Model = new VoxelModel(new Point3DF(100, 100, 100), WorkpieceShape.Parallelepiped, 8, null);
			
			_data_changed = true;
		}
		
		public void SetInfoTextControl(Control c)
		{
			infoTextControl = c;
		}
		
		public void SetExternalInfoString(string str)
		{
			m_sExternalInfoString = str;
			_data_changed = true;
		}
		
		public void ResetModelPosition()
		{
			// The scale is half the smaller side, using integer division: the designer size
			// 473×407 gives 203. It is then capped so that Scale / 2^Model.Scale stays at most 5
			// and floored at 20; if Model.Scale were 3, the cap is 40, so 203 is replaced by 4.9 ×
			// 8 = 39.2.
			int minDim = Width < Height ? Width : Height;
			m_Viewport.Scale = minDim / 2;
			if (m_Viewport.Scale / (float)Math.Pow(2.0, Model.Scale) > 5f)
				m_Viewport.Scale = (float)(4.9 * Math.Pow(2.0, Model.Scale));
			else if (m_Viewport.Scale < 20f)
				m_Viewport.Scale = 20f;

			m_relativeScale = minDim != 0 ? m_Viewport.Scale / minDim : 0.5f;
			
			// Offsets are zeroed and the default orientation applied before the bounds are taken,
			// so the centering below works from the bounds for exactly this orientation.
			m_Viewport.X0 = 0;
			m_Viewport.Y0 = 0;
			m_Viewport.RotationQuaternion = _defaultCameraOri;
			
			int px_min, py_min, px_max, py_max;
			m_Viewport.GetModelVisualBounds(Model.Size, out px_min, out py_min, out px_max, out py_max);
			
			// Centers the projected bounds, e.g. width 473 with px_min −100 and px_max 150 gives
			// (473 − 250) / 2 + 100 = 211.
			m_Viewport.X0 = (Width - (px_max - px_min)) / 2 - px_min;
			m_Viewport.Y0 = (Height - (py_max - py_min)) / 2 - py_min;
			m_Viewport.UpdateRayCastingData();

			_data_changed = true;
		}
		
		public void ScaleView(int steps)
		{
			// Multiplicative zoom, e.g. scale 200, two steps at sensitivity 0.1 gives 240. Unlike
			// ResetModelPosition, a result outside the (20, 5·2^Model.Scale) window is dropped,
			// not clamped.
			float newScale = m_Viewport.Scale * (1 + steps * m_fScalingSensitivity);
			
			if (newScale > 20f && newScale / (float)Math.Pow(2.0, Model.Scale) < 5f)
			{
				m_Viewport.Scale = newScale;

				int minDim = Width < Height ? Width : Height;
				m_relativeScale = minDim != 0 ? m_Viewport.Scale / minDim : 0.5f;

				m_Viewport.UpdateRayCastingData();
				if (!m_bSuspendControlEventsDraw) {
					Invalidate();
				} else {
					_data_changed = true;
				}
			}
		}
		
		public void ShiftView(int dx, int dy)
		{
			m_Viewport.X0 += dx;
			m_Viewport.Y0 += dy;
			m_Viewport.UpdateRayCastingData();
			if (!m_bSuspendControlEventsDraw) {
				Invalidate();
			} else {
				_data_changed = true;
			}
		}

		public void RotateView(OriVectorF rot_axis, float angle)
		{
			// Converts the given angle using the sensitivity and π/360, e.g. 90 at sensitivity 1
			// becomes about 0.785, and composes it with the current orientation rather than
			// replacing it.
			angle *= (float)(m_fRotationSensitivity * Math.PI / 360.0);
			
			m_Viewport.RotationQuaternion = new Quaternion(rot_axis, angle).Multiply(m_Viewport.RotationQuaternion);
			m_Viewport.UpdateRayCastingData();
			if (!m_bSuspendControlEventsDraw) {
				Invalidate();
			} else {
				_data_changed = true;
			}
		}

		private void DemoModeTick(float _deltaAngle)
		{
			_demoAngle += _deltaAngle;
			// Tilt about X and angle about Z are rebuilt from scratch each call, so dragging in
			// demo mode edits these two angles instead of the quaternion.
			Quaternion q1 = new Quaternion(new OriVectorF(1, 0, 0), _demoTilt);
			Quaternion q2 = new Quaternion(new OriVectorF(0, 0, 1), _demoAngle);
			m_Viewport.RotationQuaternion = q1.Multiply(q2);
			m_Viewport.UpdateRayCastingData();
			if (!m_bSuspendControlEventsDraw) {
				Invalidate();
			} else {
				_data_changed = true;
			}
		}
		
		void VoxelModelView_MouseDown(object sender, MouseEventArgs e)
		{
			// Left starts a drag, right recenters and resets the rotation, middle toggles the
			// axes.
			if (e.Button == MouseButtons.Left) {
				m_bMouseDown = true;
				m_nMouseStartX = e.X;
				m_nMouseStartY = e.Y;
			} else if (e.Button == MouseButtons.Right) {
				ResetModelPosition();
				if (!m_bSuspendControlEventsDraw) {
					Invalidate();
				} else {
					_data_changed = true;
				}
			} else if (e.Button == MouseButtons.Middle) {
				m_bDrawAxis = !m_bDrawAxis;
				if (!m_bSuspendControlEventsDraw) {
					Invalidate();
				} else {
					_data_changed = true;
				}
			}
		}
		
		void VoxelModelView_MouseWheel(object sender, MouseEventArgs e)
		{
			if (e.Delta != 0)
			{
				// The wheel delta is divided by the system notch size, so one notch at sensitivity
				// 0.1 gives a factor of 1.1 (200 becomes 220) and one notch back gives 0.9.
				float newScale = m_Viewport.Scale * (
					1 + e.Delta * m_fScalingSensitivity / SystemInformation.MouseWheelScrollDelta
				);
				
				if (newScale > 20f && newScale / (float)Math.Pow(2.0, Model.Scale) < 5f)
				{
					m_Viewport.Scale = newScale;

					int minDim = Width < Height ? Width : Height;
					m_relativeScale = minDim != 0 ? m_Viewport.Scale / minDim : 0.5f;

					m_Viewport.UpdateRayCastingData();
					if (!m_bSuspendControlEventsDraw) {
						Invalidate();
					} else {
						_data_changed = true;
					}
				}
			}
		}
		
		void VoxelModelView_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_bMouseDown)
			{
				// Exact equality, so only Ctrl alone rotates; Ctrl with another modifier, or no
				// modifier, pans instead.
				if (ModifierKeys == Keys.Control) {
					if (!DemoMode) {
						OriVectorF floatDiff = new OriVectorF(e.X - m_nMouseStartX, e.Y - m_nMouseStartY, 0);
						// Crossing the drag vector with the view axis (0,0,1) gives a rotation
						// axis perpendicular to the drag in the screen plane. The angle is drag
						// length × sensitivity / scale, e.g. 50 px at scale 200 gives 0.25, so
						// zoomed-in views rotate more slowly per pixel.
						OriVectorF axis = floatDiff.VectorMultiplication(new OriVectorF(0, 0, 1));
						axis.Normalize();
						float angle = floatDiff.Module() * m_fRotationSensitivity / m_Viewport.Scale;
						m_Viewport.RotationQuaternion = new Quaternion(axis, angle).Multiply(m_Viewport.RotationQuaternion);
						m_Viewport.UpdateRayCastingData();
					} else {
						_demoTilt += (e.Y - m_nMouseStartY) * m_fRotationSensitivity / m_Viewport.Scale;
						_demoAngle += (e.X - m_nMouseStartX) * m_fRotationSensitivity / m_Viewport.Scale;
						DemoModeTick(0);
					}
				} else {
					m_Viewport.X0 += e.X - m_nMouseStartX;
					m_Viewport.Y0 += e.Y - m_nMouseStartY;
					m_Viewport.UpdateRayCastingData();
				}
				
				
				
				// Moving the start point here makes the next event use only the new movement.
				m_nMouseStartX = e.X;
				m_nMouseStartY = e.Y;
				
				if (!m_bSuspendControlEventsDraw) {
					Invalidate();
				} else {
					_data_changed = true;
				}
			}
		}
		
		void VoxelModelView_MouseUp(object sender, MouseEventArgs e)
		{
			// Any button release ends the drag, not only the left one.
			m_bMouseDown = false;
		}
		
		public override void GuiUpdate()
		{
		}

		public override void NcDataUpdate()
		{
		}
		
		public void SetDataChanged()
		{
			_data_changed = true;
		}

		void OnRedrawTimerTick(object sender, EventArgs e)
		{
			// The demo orbit advances 0.01 per tick only while the control is active and visible.
			if (Active && Visible) {
				if (DemoMode) {
					DemoModeTick(0.01f);
				}
			}
			
			if (Active && Visible) {
				// With TimerRedrawEnabled the control repaints on every tick even when nothing
				// changed.
				if (_data_changed || TimerRedrawEnabled) {
					// The timer is stopped and started again so the scaled interval computed below
					// takes effect from this tick.
					m_redrawTimer.Enabled = false;
					_data_changed = false;
					Invalidate();
					m_redrawTimer.Interval = (int)(m_redrawInterval * m_redrawScaling);
					m_redrawTimer.Enabled = true;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Times the whole paint, including the copy to the screen, but not the status text
			// drawn after it.
			m_redrawWatch.Restart();

			m_FastBmp.Graphics.Clear(m_colorBackground);
			
			if (!m_bSuspendDraw)
			{

				// Axes extend 30 px beyond the scale length; grid vectors use the plain scale.
				OriVectorF xAxis = new OriVectorF(m_Viewport.Scale + 30, 0, 0);
				OriVectorF yAxis = new OriVectorF(0, m_Viewport.Scale + 30, 0);
				OriVectorF zAxis = new OriVectorF(0, 0, m_Viewport.Scale + 30);
				OriVectorF ygrid = new OriVectorF(0, m_Viewport.Scale, 0);
				OriVectorF xgrid = new OriVectorF(m_Viewport.Scale, 0, 0);
				OriVectorF zgrid = new OriVectorF(0, 0, m_Viewport.Scale);
				float x, y;
				
				// Ratio that keeps grid points within the scale length along the longer axis
				// vectors, e.g. scale 200 gives 200/230.
				float grid_shortening = (float)m_Viewport.Scale / (m_Viewport.Scale + 30);
				
				// First axis pass, before the model: each axis line and label is drawn here or in
				// the second pass by the signs of the rotated Z components, so the model covers
				// the parts drawn first. The two sets of conditions complement each other, so each
				// line and label is drawn once.
				if (m_bDrawAxis) {
					xAxis = m_Viewport.RotationMatrix.Transform(xAxis);
					yAxis = m_Viewport.RotationMatrix.Transform(yAxis);
					zAxis = m_Viewport.RotationMatrix.Transform(zAxis);
					if (yAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, m_Viewport.X0, m_Viewport.Y0, m_Viewport.X0 + xAxis.X, m_Viewport.Y0 + xAxis.Y);
					if (xAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, m_Viewport.X0, m_Viewport.Y0, m_Viewport.X0 + yAxis.X, m_Viewport.Y0 + yAxis.Y);
					if (yAxis.Z < 0 || xAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, m_Viewport.X0, m_Viewport.Y0, m_Viewport.X0 + zAxis.X, m_Viewport.Y0 + zAxis.Y);

					if (xAxis.Z > 0) m_FastBmp.Graphics.DrawString("X", m_AxisFont, m_AxisBrush, GetAxisTextPosition(xAxis));
					if (yAxis.Z > 0) m_FastBmp.Graphics.DrawString("Y", m_AxisFont, m_AxisBrush, GetAxisTextPosition(yAxis));
					if (zAxis.Z > 0) m_FastBmp.Graphics.DrawString("Z", m_AxisFont, m_AxisBrush, GetAxisTextPosition(zAxis));
					
					if (m_bDrawGrid)
					{
						e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
						
						ygrid = m_Viewport.RotationMatrix.Transform(ygrid);
						xgrid = m_Viewport.RotationMatrix.Transform(xgrid);
						zgrid = m_Viewport.RotationMatrix.Transform(zgrid);
						// For i = 0..N, takes points at i/N along each axis and draws lines
						// parallel to the other two axes; this pass draws only the planes whose
						// normal axis has negative Z.
						for (int i = 0; i <= m_nGridIntervals; ++i) {
							x = m_Viewport.X0 + xAxis.X * grid_shortening * i / m_nGridIntervals;
							y = m_Viewport.Y0 + xAxis.Y * grid_shortening * i / m_nGridIntervals;
							if (zAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + ygrid.X, y + ygrid.Y);
							if (yAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + zgrid.X, y + zgrid.Y);
							
							x = m_Viewport.X0 + zAxis.X * grid_shortening * i / m_nGridIntervals;
							y = m_Viewport.Y0 + zAxis.Y * grid_shortening * i / m_nGridIntervals;
							if (xAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + ygrid.X, y + ygrid.Y);
							if (yAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + xgrid.X, y + xgrid.Y);
							
							x = m_Viewport.X0 + yAxis.X * grid_shortening * i / m_nGridIntervals;
							y = m_Viewport.Y0 + yAxis.Y * grid_shortening * i / m_nGridIntervals;
							if (zAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + xgrid.X, y + xgrid.Y);
							if (xAxis.Z < 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + zgrid.X, y + zgrid.Y);
						}
						
						e.Graphics.SmoothingMode = SmoothingMode.None;
					}
				}
				
				// Draws the model over the background, the axes and the grid lines drawn so far.
				RenderModel();
				
				if (m_bDrawAxis) {
					if (yAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, m_Viewport.X0, m_Viewport.Y0, m_Viewport.X0 + xAxis.X, m_Viewport.Y0 + xAxis.Y);
					if (xAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, m_Viewport.X0, m_Viewport.Y0, m_Viewport.X0 + yAxis.X, m_Viewport.Y0 + yAxis.Y);
					if (yAxis.Z >= 0 && xAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, m_Viewport.X0, m_Viewport.Y0, m_Viewport.X0 + zAxis.X, m_Viewport.Y0 + zAxis.Y);

					if (xAxis.Z <= 0) m_FastBmp.Graphics.DrawString("X", m_AxisFont, m_AxisBrush, GetAxisTextPosition(xAxis));
					if (yAxis.Z <= 0) m_FastBmp.Graphics.DrawString("Y", m_AxisFont, m_AxisBrush, GetAxisTextPosition(yAxis));
					if (zAxis.Z <= 0) m_FastBmp.Graphics.DrawString("Z", m_AxisFont, m_AxisBrush, GetAxisTextPosition(zAxis));
					
					// Second grid pass over the model: lines on planes whose normal axis has Z ≥ 0
					// are solid, the rest are redrawn dashed so hidden grid lines show through.
					if (m_bDrawGrid)
					{
						e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
						
						for (int i = 0; i <= m_nGridIntervals; ++i) {
							x = m_Viewport.X0 + xAxis.X * grid_shortening * i / m_nGridIntervals;
							y = m_Viewport.Y0 + xAxis.Y * grid_shortening * i / m_nGridIntervals;
							if (zAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + ygrid.X, y + ygrid.Y);
							else m_FastBmp.Graphics.DrawLine(m_HiddenAxisPen, x, y, x + ygrid.X, y + ygrid.Y);
							if (yAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + zgrid.X, y + zgrid.Y);
							else m_FastBmp.Graphics.DrawLine(m_HiddenAxisPen, x, y, x + zgrid.X, y + zgrid.Y);
							
							x = m_Viewport.X0 + zAxis.X * grid_shortening * i / m_nGridIntervals;
							y = m_Viewport.Y0 + zAxis.Y * grid_shortening * i / m_nGridIntervals;
							if (xAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + ygrid.X, y + ygrid.Y);
							else m_FastBmp.Graphics.DrawLine(m_HiddenAxisPen, x, y, x + ygrid.X, y + ygrid.Y);
							if (yAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + xgrid.X, y + xgrid.Y);
							else m_FastBmp.Graphics.DrawLine(m_HiddenAxisPen, x, y, x + xgrid.X, y + xgrid.Y);
							
							x = m_Viewport.X0 + yAxis.X * grid_shortening * i / m_nGridIntervals;
							y = m_Viewport.Y0 + yAxis.Y * grid_shortening * i / m_nGridIntervals;
							if (zAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + xgrid.X, y + xgrid.Y);
							else m_FastBmp.Graphics.DrawLine(m_HiddenAxisPen, x, y, x + xgrid.X, y + xgrid.Y);
							if (xAxis.Z >= 0) m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x + zgrid.X, y + zgrid.Y);
							else m_FastBmp.Graphics.DrawLine(m_HiddenAxisPen, x, y, x + zgrid.X, y + zgrid.Y);
						}
						
						if (m_Model != null)
						{
							// Scale bar in the bottom-left corner, one grid step long, e.g. scale
							// 200 with 4 intervals gives 50 px, labeled MaxSize / intervals in mm.
							x = 20;
							y = Height - 20;
							m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x, y-10);
							m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y-5, x + m_Viewport.Scale / m_nGridIntervals, y - 5);
							x += m_Viewport.Scale / m_nGridIntervals;
							m_FastBmp.Graphics.DrawLine(m_AxisPen, x, y, x, y-10);
							m_FastBmp.Graphics.DrawString((m_Model.MaxSize / m_nGridIntervals).ToString()+" mm", m_AxisFont, m_AxisBrush, x + 10, (int)(y - m_AxisFontSize.Height * 0.625));
						}
						
						e.Graphics.SmoothingMode = SmoothingMode.None;
					}
				}
			
				if (m_bDrawToolPos && m_Model.MaxSize > 0 && m_ToolPoint.pos.X < 1000000.0f)
				{
					// Uses the same pixels-per-unit as the model, e.g. MaxSize 100 at scale 200
					// gives 2, so a tool at X = 10 sits 20 px from the origin before rotation.
					float sc = m_Viewport.Scale / m_Model.MaxSize;
					OriVectorF floatToolPoint = new OriVectorF(sc * m_ToolPoint.pos.X, sc * m_ToolPoint.pos.Y, sc * m_ToolPoint.pos.Z);
					floatToolPoint = m_Viewport.RotationMatrix.Transform(floatToolPoint);
					int posX = (int)Math.Round(floatToolPoint.X);
					int posY = (int)Math.Round(floatToolPoint.Y);
					
					// A 9-pixel cross at the projected tool point.
					m_FastBmp.Graphics.DrawLine(m_ToolPosPen, m_Viewport.X0 + posX - 4, m_Viewport.Y0 + posY, m_Viewport.X0 + posX + 4, m_Viewport.Y0 + posY);
					m_FastBmp.Graphics.DrawLine(m_ToolPosPen, m_Viewport.X0 + posX, m_Viewport.Y0 + posY - 4, m_Viewport.X0 + posX, m_Viewport.Y0 + posY + 4);
					
					// Tool orientation drawn as a dashed line half the scale long.
					OriVectorF vec = m_Viewport.RotationMatrix.Transform(m_ToolPoint.ori).Multiply(m_Viewport.Scale * 0.5f);
					
					m_FastBmp.Graphics.DrawLine
					(m_ToolVectorPen, m_Viewport.X0 + posX, m_Viewport.Y0 + posY, m_Viewport.X0 + posX + (int)Math.Round(vec.X), m_Viewport.Y0 + posY + (int)Math.Round(vec.Y));
				}
				
				if (m_bIndicateCollision) {
					Size tmp_size = new Size(Int32.MaxValue, Int32.MaxValue);
					// The red box is the measured text plus 10 px, and the text is placed 5 px in,
					// leaving equal margins.
					Size textSize = TextRenderer.MeasureText("Пересечение", m_AxisFont, tmp_size, TextFormatFlags.NoPadding);
					m_FastBmp.Graphics.FillRectangle(Brushes.Red, 0, 0, textSize.Width+10, textSize.Height+10);
					m_FastBmp.Graphics.DrawString("Пересечение", m_AxisFont, Brushes.Black, 5, 5);
					m_bIndicateCollision = false;
				}
			}
			
			e.Graphics.PageUnit = GraphicsUnit.Pixel;
			
			e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.None;
			e.Graphics.CompositingMode = CompositingMode.SourceOver;
			e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
			// Copies the bitmap 1:1 with nearest-neighbour sampling and no offset, so pixels land
			// unchanged on the control.
			e.Graphics.DrawImageUnscaled(m_FastBmp.Bitmap, 0, 0, Width, Height);

			m_redrawWatch.Stop();
			m_statistics.DrawCycleTime = m_redrawWatch.Elapsed.TotalMilliseconds;
			// Status text is drawn straight onto the screen graphics after the copy, so it is not
			// part of the bitmap or of the measured draw time.
			if (ShowStatistics)
			{
				string text = String.Format(
					"{0}\nN   = {1,6}\nTe  = {2,6}\nGPe = {3,6}\nDCe = {4,6}\nDCt = {5,6:F2} ms\nSCt = {6,6:F2} ms\nFt  = {7,6:F2} ms\nFs  = {8,6:F2}",
					m_sExternalInfoString,
					m_statistics.BufferLen,
					m_statistics.TrajectoryErrors, m_statistics.GetCuttingPointErrors, m_statistics.DataCycleErrors,
					m_statistics.DataCycleTime, m_statistics.SimCycleTime, m_statistics.DrawCycleTime, m_redrawScaling
				);
				e.Graphics.DrawString(text, m_AxisFont, m_AxisBrush, 10, 10);

			}
			else
			{
				if (m_sExternalInfoString.Length > 0)
					e.Graphics.DrawString(m_sExternalInfoString, m_AxisFont, m_AxisBrush, 10, 10);
			}


			// Shows only the integer milliseconds of this paint.
			if (m_bShowDrawTime && infoTextControl != null)
				infoTextControl.Text = "Время отрисовки: " + m_redrawWatch.ElapsedMilliseconds.ToString() + " мс";
		}
		
		private PointF GetAxisTextPosition(OriVectorF axis)
		{
			// Starts at the axis tip, a quarter character to the right and vertically centered,
			// then shifts by the screen angle: pointing right gives no shift, pointing left shifts
			// it 1.25 character widths left, so the label sits to the left of the tip, and
			// pointing down moves it 0.625 heights lower.
			PointF textPos = new PointF(m_Viewport.X0 + axis.X + 0.25f * m_AxisFontSize.Width,
			                            m_Viewport.Y0 + axis.Y - m_AxisFontSize.Height / 2.0f);
			double angle = Math.Atan2(axis.Y, axis.X);
			textPos.X -= (float)(0.625 * m_AxisFontSize.Width * (1.0 - Math.Cos(angle)));
			textPos.Y += (float)(0.625 * m_AxisFontSize.Height * Math.Sin(angle));
			
			return textPos;
		}
		
		unsafe void RenderModel()
		{
			if (m_Model == null)
				return;
			
			// The bitmap stays locked for direct pixel writes until UnlockImage on every exit path
			// below.
			m_FastBmp.LockImage();
			
			RayCastingData DATA = m_Viewport.RaysData;
			
			byte* pixel_data = m_FastBmp.GetPixelData();
			int widthBytes = m_FastBmp.GetWidthInBytes();
			
			float model_red = m_colorModel.R;
			float model_green = m_colorModel.G;
			float model_blue = m_colorModel.B;
			
			float proc_red = m_colorModelProcessed.R;
			float proc_green = m_colorModelProcessed.G;
			float proc_blue = m_colorModelProcessed.B;
			
			int x_count = m_Viewport.RaysData.XCount;
			int y_count = m_Viewport.RaysData.YCount;
			
			// Waits at most twice the redraw interval; if the model stays locked, the frame keeps
			// only the background and overlays.
			if (TryLockModel(m_redrawInterval * 2))
			{
				int end_x;
				int _end_x;
				int start_x;
				int end_y;
				int start_y;

				try
				{
					// One parallel task per pixel column, each with its own ray and normal buffer;
					// a column writes only its own pixels and flags.
					System.Threading.Tasks.Parallel.For(0, x_count, x_idx => {
						Ray ray = new Ray();
						Point3DF center = new Point3DF(0, 0, 0);
						
						ray.kx = DATA.KX;
						ray.ky = DATA.KY;
						ray.kz = DATA.KZ;
						
						float cos;
						float cos_tmp;
						float reflect;
						
						int castResult;
						
						for (int y = 0; y < y_count; ++y)
						{
							// The ray origin for pixel (x_idx, y) is the base point plus x_idx
							// column steps and y row steps in each component, multiplied by the K
							// factors.
							ray.px = DATA.KX * (DATA.X0 + x_idx * DATA.DXx + y * DATA.DXy);
							ray.py = DATA.KY * (DATA.Y0 + x_idx * DATA.DYx + y * DATA.DYy);
							ray.pz = DATA.KZ * (DATA.Z0 + x_idx * DATA.DZx + y * DATA.DZy);
							
							if (DATA.InvertX)
								ray.px = 3 * ray.kx - ray.px;
							
							if (DATA.InvertY)
								ray.py = 3 * ray.ky - ray.py;
							
							if (DATA.InvertZ)
								ray.pz = 3 * ray.kz - ray.pz;
							
							// A negative result means a miss, and the pixel keeps the background
							// colour. Any hit shades the pixel, and 2 selects the processed
							// colour.
							castResult = RayCaster.CastRay(m_Model, ref ray, ref DATA, ref center);
							
							if (castResult >= 0)
							{
								// Negative dot product of the surface vector returned in center
								// with the view direction: values below zero mark faces pointing
								// away, which are left for the smoothing pass.
								cos = -(center.X * DATA.KXn + center.Y * DATA.KYn + center.Z * DATA.KZn);
								
								if (cos >= 0)
								{
									if (m_bComplexLighting) {
										cos_tmp = cos;
										
										// Complex lighting is ambient + 0.05·c + 0.77·c^16 for the
										// view light (the three squarings turn c² into c^16), plus
										// 0.05·c + 0.82·c^16 for each of four further lights that
										// face the surface, capped at 1. A face seen head-on with
										// ambient 0.1 gets 0.92 before the extra lights.
										cos = m_fAmbientLight + 0.05f * cos_tmp;
										reflect = cos_tmp * cos_tmp;
										reflect *= reflect;
										reflect *= reflect;
										reflect *= reflect;
										cos += 0.77f * reflect;
										
										cos_tmp = -(center.X * DATA.LX1 + center.Y * DATA.LY1 + center.Z * DATA.LZ1);
										if (cos_tmp > 0)
										{
											cos += 0.05f * cos_tmp;
											reflect = cos_tmp * cos_tmp;
											reflect *= reflect;
											reflect *= reflect;
											reflect *= reflect;
											cos += 0.82f * reflect;
										}

										cos_tmp = -(center.X * DATA.LX2 + center.Y * DATA.LY2 + center.Z * DATA.LZ2);
										if (cos_tmp > 0)
										{
											cos += 0.05f * cos_tmp;
											reflect = cos_tmp * cos_tmp;
											reflect *= reflect;
											reflect *= reflect;
											reflect *= reflect;
											cos += 0.82f * reflect;
										}

										cos_tmp = -(center.X * DATA.LX3 + center.Y * DATA.LY3 + center.Z * DATA.LZ3);
										if (cos_tmp > 0)
										{
											cos += 0.05f * cos_tmp;
											reflect = cos_tmp * cos_tmp;
											reflect *= reflect;
											reflect *= reflect;
											reflect *= reflect;
											cos += 0.82f * reflect;
										}

										cos_tmp = -(center.X * DATA.LX4 + center.Y * DATA.LY4 + center.Z * DATA.LZ4);
										if (cos_tmp > 0)
										{
											cos += 0.05f * cos_tmp;
											reflect = cos_tmp * cos_tmp;
											reflect *= reflect;
											reflect *= reflect;
											reflect *= reflect;
											cos += 0.82f * reflect;
										}
										
										if (cos > 1) cos = 1;
									} else {										
										// Simple lighting blends ambient with the view angle, e.g.
										// ambient 0.1 and c = 0.5 give 0.1 + 0.9 × 0.5 = 0.55.
										cos = m_fAmbientLight + (1 - m_fAmbientLight) * cos;
									}
									
									// Writes a 32-bit pixel as blue in the low byte, then green,
									// then red, and opaque alpha, at the row and column offset by
									// the ray area's start.
									if (castResult == 2) {
										*((int*)(pixel_data + (DATA.YStart + y) * widthBytes + (DATA.XStart + x_idx + 0) * 4)) = (
											(int)(proc_blue * cos) | ((int)(proc_green * cos) << 8) | ((int)(proc_red * cos) << 16) | unchecked((int)0xFF000000)
										);
									} else {
										*((int*)(pixel_data + (DATA.YStart + y) * widthBytes + (DATA.XStart + x_idx + 0) * 4)) = (
											(int)(model_blue * cos) | ((int)(model_green * cos) << 8) | ((int)(model_red * cos) << 16) | unchecked((int)0xFF000000)
										);
									}
									// Lit hit: final colour, never rewritten by smoothing.
									m_FilteringArray[DATA.XStart + x_idx, DATA.YStart + y] = true;
								}
								else {
									// Back-facing hit: nothing written, so the smoothing pass
									// fills it from its neighbours.
									m_FilteringArray[DATA.XStart + x_idx, DATA.YStart + y] = false;
								}
							}
							else
							{
								// Miss: counts as settled, so the background colour is also
								// averaged into neighbouring back-facing pixels.
								m_FilteringArray[DATA.XStart + x_idx, DATA.YStart + y] = true;
							}
						}
					});
				}
				catch (AggregateException aggrEx)
				{
					// Both the mutex and the bitmap are released before logging each inner
					// exception and rethrowing the first.
					UnlockModel();
					m_FastBmp.UnlockImage();

					foreach (var ex in aggrEx.InnerExceptions)
					{
						EvvaVo.Logger.LogException(ex);
					}

					throw aggrEx.InnerException;
				}

				// Released before smoothing, which touches only the bitmap and the flags.
				UnlockModel();

				// render antialiasing
				end_x = Width - 2;
				// Clamps the smoothing range to 1..Width−2 and 1..Height−2 so the 3×3
				// neighbourhood stays inside the arrays; e.g. XStart 0 and 473 columns at width
				// 473 run ix from 1 to 470.
				_end_x = DATA.XStart + x_count;
				start_y = DATA.YStart;
				end_y = DATA.YStart + y_count;

				if (DATA.XStart < 1) start_x = 1;
				else if (DATA.XStart > end_x) start_x = end_x;
				else start_x = DATA.XStart;

				if (start_y < 1) start_y = 1;
				else if (start_y > Height - 2) start_y = Height - 2;

				if (_end_x < 1) _end_x = 1;
				else if (_end_x > end_x) _end_x = end_x;

				if (end_y < 1) end_y = 1;
				else if (end_y > Height - 2) end_y = Height - 2;

				try
				{
					System.Threading.Tasks.Parallel.For(start_x, _end_x, ix =>
					{
						for (int iy = start_y; iy < end_y; ++iy)
						{
							// Only false pixels are written and only true pixels are read, so
							// parallel columns never read a pixel another column is writing.
							if (!m_FilteringArray[ix, iy])
							{
								uint red = 0, green = 0, blue = 0, counter = 0;
								for (int jx = ix - 1; jx <= ix + 1; ++jx)
								{
									for (int jy = iy - 1; jy <= iy + 1; ++jy)
									{
										if (jx != ix || jy != iy)
										{
											if (m_FilteringArray[jx, jy])
											{
												uint px_color = *((uint*)(pixel_data + jy * widthBytes + jx * 4));
												red += ((px_color & 0x00FF0000) >> 16);
												green += ((px_color & 0x0000FF00) >> 8);
												blue += ((px_color & 0x000000FF) >> 0);
												++counter;
											}
										}
									}
								}

								// Averages the channels of up to eight settled neighbours, e.g.
								// reds 90, 120 and 150 give 120. With no settled neighbour the
								// pixel keeps the background.
								if (counter > 0)
								{
									red /= counter;
									green /= counter;
									blue /= counter;

									uint mix_color = ((uint)blue) | (((uint)green) << 8) | (((uint)red) << 16) | 0xFF000000;

									*((uint*)(pixel_data + iy * widthBytes + ix * 4)) = mix_color;
								}
							}
						}
					});
				}
				catch (AggregateException aggrEx)
				{
					// Only the image is unlocked here because the mutex was already released after
					// the ray pass.
					m_FastBmp.UnlockImage();

					foreach (var ex in aggrEx.InnerExceptions)
					{
						EvvaVo.Logger.LogException(ex);
					}

					throw aggrEx.InnerException;
				}
			}
			
			// Also reached when TryLockModel timed out, so the bitmap is always unlocked.
			m_FastBmp.UnlockImage();
		}

		void VoxelModelView_Resize(object sender, EventArgs e)
		{
			// Zero sizes are skipped so InitView never allocates empty buffers.
			if (Width > 0 && Height > 0) {
				InitView();
				// Saved because ResetModelPosition replaces the rotation with the default, and it
				// is restored below in both branches.
				var oldQ = m_Viewport.RotationQuaternion;
				if (!m_bKeepRelativeScale) {
					ResetModelPosition();
				} else {
					// Keeps the offset proportional to the scale, e.g. X0 100 at scale 200 gives
					// 0.5, and a new scale of 300 moves X0 to 150. The same cap and floor as
					// ResetModelPosition apply.
					var rX = m_Viewport.X0 / m_Viewport.Scale;
					var rY = m_Viewport.Y0 / m_Viewport.Scale;
					int minDim = Width < Height ? Width : Height;
					m_Viewport.Scale = m_relativeScale * minDim;
					if (m_Viewport.Scale / (float)Math.Pow(2.0, Model.Scale) > 5f)
						m_Viewport.Scale = (float)(4.9 * Math.Pow(2.0, Model.Scale));
					else if (m_Viewport.Scale < 20f)
						m_Viewport.Scale = 20f;

					m_Viewport.X0 = (int)Math.Round(m_Viewport.Scale * rX);
					m_Viewport.Y0 = (int)Math.Round(m_Viewport.Scale * rY);
				}
				m_Viewport.RotationQuaternion = oldQ;
				m_Viewport.UpdateRayCastingData();
				if (!m_bSuspendControlEventsDraw) {
					Invalidate();
				} else {
					_data_changed = true;
				}
			}
		}
		
		// ================ SETTINGS =================
		
		public bool DrawAxis
		{
			get { return m_bDrawAxis; }
			set
			{
				m_bDrawAxis = value;
				_data_changed = true;
			}
		}
		
		public bool DrawGrid
		{
			get { return m_bDrawGrid; }
			set
			{
				m_bDrawGrid = value;
				_data_changed = true;
			}
		}
		
		public int GridIntervals
		{
			get { return m_nGridIntervals; }
			set
			{
				m_nGridIntervals = value;
				_data_changed = true;
			}
		}
		
		public bool DrawToolPosition
		{
			get { return m_bDrawToolPos; }
			set
			{
				m_bDrawToolPos = value;
				_data_changed = true;
			}
		}

		public bool ShowDrawTime
		{
			get { return m_bShowDrawTime; }
			set
			{
				m_bShowDrawTime = value;
				_data_changed = true;
			}
		}
		
		public bool ComplexLighting
		{
			get { return m_bComplexLighting; }
			set
			{
				m_bComplexLighting = value;
				_data_changed = true;
			}
		}
		
		public int ScalingSensitivity
		{
			// Inverse of the setter with rounding: 0.1 reads back as 50.
			get { return (int)(m_fScalingSensitivity * 500.0f + 0.5f); }
			set
			{
				if (value < 0)
					value = 0;
				else if (value > 100)
					value = 100;
				// Values are clamped to 0..100, so the stored factor is 0..0.2.
				m_fScalingSensitivity = value / 500.0f;
			}
		}
		
		public int RotationSensitivity
		{
			get { return (int)(m_fRotationSensitivity * 50.0f + 0.5f); }
			set
			{
				if (value < 0)
					value = 0;
				else if (value > 100)
					value = 100;
				// Clamped to 0..100, giving a factor of 0..2.
				m_fRotationSensitivity = value / 50.0f;
			}
		}
		
		public Color BackgroundColor
		{
			get { return m_colorBackground; }
			set
			{
				m_colorBackground = value;
				_data_changed = true;
			}
		}
		
		public Color AxisColor
		{
			get { return m_colorAxis; }
			set
			{
				m_colorAxis = value;
				// The brush and both axis pens are disposed and rebuilt together because the pens
				// are created from the brush.
				if (m_AxisBrush != null)
					m_AxisBrush.Dispose();
				if (m_AxisPen != null)
					m_AxisPen.Dispose();
				if (m_HiddenAxisPen != null)
					m_HiddenAxisPen.Dispose();
				m_AxisBrush = new SolidBrush(m_colorAxis);
				m_AxisPen = new Pen(m_AxisBrush, 1);
				m_HiddenAxisPen = new Pen(m_AxisBrush, 1);
				m_HiddenAxisPen.DashPattern = new float[]{3.0f, 3.0f};
				_data_changed = true;
			}
		}
		
		public Color ToolPosColor
		{
			get { return m_colorToolPos; }
			set
			{
				m_colorToolPos = value;
				if (m_ToolPosPen != null)
					m_ToolPosPen.Dispose();
				if (m_ToolVectorPen != null)
					m_ToolVectorPen.Dispose();
				m_ToolPosPen = new Pen(m_colorToolPos, 1);
				m_ToolVectorPen = new Pen(m_colorToolPos, 1);
				m_ToolVectorPen.DashPattern = new float[]{3.0f, 3.0f};
				// A hidden marker needs no repaint for a colour change.
				if (m_bDrawToolPos)
					_data_changed = true;
			}
		}
		
		public Color ModelColor
		{
			get { return m_colorModel; }
			set
			{
				m_colorModel = value;
				_data_changed = true;
			}
		}
		
		public Color ModelProcessedColor
		{
			get { return m_colorModelProcessed; }
			set
			{
				m_colorModelProcessed = value;
				_data_changed = true;
			}
		}
		
		public VoxelModel Model
		{
			get { return m_Model; }
			set
			{
				// Null is ignored, so a model is always present after construction.
				if (value == null)
					return;
				// The old model is disposed and replaced under the same mutex RenderModel holds
				// while casting, so a frame never reads a disposed model. Recentering runs after
				// the unlock.
				LockModel();
				if (m_Model != null)
					m_Model.Dispose();
				m_Model = value;
				UnlockModel();
				ResetModelPosition();
				_data_changed = true;
			}
		}
		
		public int AmbientLightLevel
		{
			get { return (int)(m_fAmbientLight * 100.0f + 0.5f); }
			set
			{
				// Clamped to 0..90 and then capped at 0.20, so any level above 20 stores 0.20 and
				// reads back as 20.
				if (value < 0)
					value = 0;
				else if (value > 90)
					value = 90;
				m_fAmbientLight = value / 100.0f;
				if (m_fAmbientLight > 0.20f)
					m_fAmbientLight = 0.20f;
				_data_changed = true;
			}
		}

		public CuttingPoint ToolPoint
		{
			get { return m_ToolPoint; }
			set
			{
				m_ToolPoint = value;
				_data_changed = true;
			}
		}
		
		public bool SuspendDraw
		{
			get { return m_bSuspendDraw; }
			// Does not mark the view dirty; the change shows at the next repaint from any other
			// cause.
			set { m_bSuspendDraw = value; }
		}

		public bool SuspendControlEventsDraw
		{
			get { return m_bSuspendControlEventsDraw; }
			set
			{
				m_bSuspendControlEventsDraw = value;
			}
		}

		public bool KeepRelativeScale
		{
			get { return m_bKeepRelativeScale; }
			set { m_bKeepRelativeScale = value; }
		}

		public bool IndicateCollision
		{
			get { return m_bIndicateCollision; }
			set { m_bIndicateCollision = value; }
		}

		public int RedrawInterval
		{
			get { return m_redrawInterval; }
			set {
				m_redrawInterval = value;
				if (m_redrawTimer != null) {
					// Takes effect at once; RedrawScaling is applied only when the timer tick
					// restarts the timer.
					m_redrawTimer.Interval = value;
				}
			}
		}

		public double RedrawScaling
		{
			get { return m_redrawScaling; }
			set {
				m_redrawScaling = value;
			}
		}

		public bool ShowStatistics { set; get; }

		public VoxelModelStatistics Statistics {
			set {
				m_statistics = value;
				_data_changed = true;
			}
			get { return m_statistics; }
		}

		/// <summary>
		/// When true, every tick repaints regardless of _data_changed.
		/// </summary>
		public bool TimerRedrawEnabled { set; get; }

		public bool DemoMode
		{
			get { return _demoMode; }
			set { _demoMode = value; }
		}

		/// <summary>
		/// Used by ResetModelPosition; a field initializer, so it is set before the constructor
		/// body runs.
		/// </summary>
		Quaternion _defaultCameraOri = new Quaternion(new OriVectorF(1, 0, 0), 3.1415927f);

		public Quaternion DefaultCameraOri
		{
			get { return _defaultCameraOri; }
			set {
				// Null is ignored; a new value applies at the next ResetModelPosition, not
				// immediately.
				if (value != null) {
					_defaultCameraOri = value;
				}
			}
		}
	}
}
