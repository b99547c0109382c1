/*
 * Arranges T controls in a grid of HorCount columns by VertCount rows, held row by row in one
 * list, and sizes them to tile the client area. SetControlsCount rebuilds the whole grid on every
 * call. It disposes the old controls, creates hor * vert new ones with this control's font, and
 * then lays them out. A mouse press on this control calls Focus on label_focus. ClientMouseDown,
 * when attached as a child's MouseDown handler, re-raises the press as this control's MouseDown in
 * its own coordinates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class LabTailControl<T> : System.Windows.Forms.UserControl where T : System.Windows.Forms.Control, new()
	{
		// Required designer variable.
        protected System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Label label_focus;

		/// <summary>
		/// Row-major order: the control in 0-based column c and row r sits at r * _hor_count + c.
		/// </summary>
		protected List<T> _controls;
		/// <summary>
		/// Both counts are zero after RemoveControls; Count is their product.
		/// </summary>
		protected UInt32 _hor_count;
		protected UInt32 _vert_count;

		public LabTailControl()
		{
			_hor_count = 0;
			_vert_count = 0;

			_controls = new List<T>();

			InitializeComponent();
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		protected virtual void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label_focus = new System.Windows.Forms.Label();
			this.SuspendLayout();

			// 
			// label_focus
			// 
			this.label_focus.Location = new System.Drawing.Point(29, 53);
			this.label_focus.Name = "label_focus";
			this.label_focus.Size = new System.Drawing.Size(100, 23);
			this.label_focus.TabIndex = 1;
			this.label_focus.Text = "Ф";

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LabTailControl_MouseDown);
			this.Name = "LabTailControl";
			this.Size = new System.Drawing.Size(403, 254);
			this.SizeChanged += new EventHandler(LabTailControl_SizeChanged);
			this.ResumeLayout(false);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public override Font Font
		{
			get
			{
				return base.Font;
			}
			// Also pushes the font to every current child; children created later get it in
			// SetControlsCount.
			set
			{
				base.Font = value;
				if( _controls.Count <= 0 )
				{
					return;
				}

				foreach( T control in _controls )
				{
					control.Font = value;
				}
			}
		}

		private void LabTailControl_MouseDown(object sender, MouseEventArgs e)
		{
			label_focus.Focus();
		}

		public UInt32 HorCount
		{
			get
			{
				return _hor_count;
			}
		}

		public UInt32 VertCount
		{
			get
			{
				return _vert_count;
			}
		}

		public UInt32 Count
		{
			get
			{
				return ((HorCount) * (VertCount));
			}
		}

		/// <summary>
		/// Each control reaches OnRemoveControl before it is removed and disposed. Both counts are
		/// reset even if removal throws.
		/// </summary>
		protected virtual void RemoveControls()
		{
			if( _controls.Count > 0 )
			{
				try
				{
					foreach( T control in _controls )
					{
						OnRemoveControl(control);
						Controls.Remove(control);
						((Component)control).Dispose();
					}
				}
				catch
				{
				}
				try
				{
					_controls.Clear();
				}
				catch
				{
				}
			}
			_hor_count = 0;
			_vert_count = 0;
		}

		/// <summary>
		/// If creating any control throws, the grid is emptied and false is returned. The counts
		/// are stored only after every control exists. When either count is zero, no controls are
		/// made and the call returns true.
		/// </summary>
		public virtual bool SetControlsCount(UInt32 hor_count, UInt32 vert_count)
		{
			RemoveControls();

            uint count = (uint)(hor_count * vert_count);
			for( uint i = 0; i < count; i++ )
			{
				try
				{
					T new_control = new T();
					new_control.Name = (i + 1).ToString();
					new_control.TabIndex = (int)i;
					new_control.Font = Font;
					Controls.Add(new_control);
					_controls.Add(new_control);
					OnAddControl(new_control);
				}
				catch
				{
					RemoveControls();
					return false;
				}
			}

			_hor_count = hor_count;
			_vert_count = vert_count;

			ReallocateControls();
			this.Refresh();

			return true;
		}

		protected virtual void OnAddControl(T control)
		{
		}

		protected virtual void OnRemoveControl(T control)
		{
		}

		private void LabTailControl_SizeChanged(object sender, EventArgs e)
		{
			ReallocateControls();
		}

		protected virtual void ReallocateControls()
		{
            // Off the UI thread the layout runs synchronously through Invoke; exceptions are
            // ignored.
            try
            {
		        if( this.InvokeRequired )
		        {
			        DlgVoid func = new DlgVoid(InternalReallocateControls);
                    Invoke(func, null);
                }
                else
                {
                    InternalReallocateControls();
                }
            }
            catch
            {
            }
        }

		protected virtual void InternalReallocateControls()
		{
			if( _controls == null )
			{
				return;
			}

			int w = this.ClientSize.Width;
			int h = this.ClientSize.Height;

			uint controls_count = (uint)_controls.Count;
			if( controls_count <= 0 )
			{
				return;
			}

			int cur_x = 0;
			int cur_y = 0;
			
			// Example: width 403 with 3 columns gives 134, so columns start at 0, 134 and 268. The
			// last column is 403 - 268 = 135 wide, so the grid reaches the right and bottom edges.
			int def_cwidth = (int)w / (int)(_hor_count);
			int def_cheight = (int)h / (int)(_vert_count);

			int cwidth = def_cwidth;
			int cheight = def_cheight;

			int pos = 0;
			for( uint vert = 0; vert < _vert_count; vert++ )
			{
				cur_x = 0;

				for( uint hor = 0; hor < _hor_count; hor++ )
				{
					if( hor == (uint)(_hor_count - 1) )
					{
						cwidth = w - cur_x;
					}
					else
					{
						cwidth = def_cwidth;
					}						
					if( vert == (uint)(_vert_count - 1) )
					{
						cheight = h - cur_y;
					}
					else
					{
						cheight = def_cheight;
					}						
					_controls[pos].SetBounds(cur_x, cur_y, cwidth, cheight);
					_controls[pos].Refresh();
					pos++;

					// Advances by the default width, not cwidth; only the last column is widened,
					// and nothing after it moves.
					cur_x += def_cwidth;
				}

				cur_y += def_cheight;
			}

			this.Refresh();
		}

		public virtual T[] ControlsArr
		{
			get
			{
				try
				{
					T[] res_arr = new T[_controls.Count];
                    for (int i = 0; i < _controls.Count; i++)
                    {
						res_arr[i] = _controls[i];
					}
					return res_arr;
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Takes a 1-based column and row and returns null when either is out of range. Example:
		/// with 4 columns, column 2 and row 3 give index (3 - 1) * 4 + 1 = 9.
		/// </summary>
		public virtual T GetControlNum(int hor_number, int vert_number)
		{
			if( hor_number <= 0 || hor_number > _hor_count || vert_number <= 0 || vert_number > _vert_count )
			{
				return null;
			}

			int index = (int)(((vert_number - 1) * _hor_count) + (hor_number - 1));
			return _controls[index];
		}

		/// <summary>
		/// 0-based form of GetControlNum.
		/// </summary>
		public virtual T GetControl(int hor_index, int vert_index)
		{
			return GetControlNum(hor_index + 1, vert_index + 1);
		}
		
		public virtual int GetCount()
		{
			if( _controls == null )
			{
				return 0;
			}
			return _controls.Count;
		}

		/// <summary>
		/// No bounds check; an invalid index makes the list throw ArgumentOutOfRangeException.
		/// </summary>
		public virtual T GetControl(Int32 index)
		{
			return _controls[index];
		}

		/// <summary>
		/// Linear search with Equals; returns -1 when the list is empty or the control is absent.
		/// </summary>
		public virtual Int32 GetIndex(T control)
		{
            if (_controls == null || _controls.Count <= 0)
            {
                return -1;
            }

            try
            {
                for (int i = 0; i < _controls.Count; i++)
                {
                    if (_controls[i].Equals(control) == true)
                    {
                        return i;
                    }
                }
            }
            catch
            {
            }

			return -1;
		}

		protected void ClientMouseDown(object sender, MouseEventArgs e)
		{
			Control control = sender as Control;
			if( control == null )
			{
				return;
			}

            try
            {
                // Converts the sender's point to screen coordinates and then into this control's
                // client coordinates.
                Point screen_point = control.PointToScreen(new Point(e.X, e.Y));
                Point parent_point = PointToClient(screen_point);
                MouseEventArgs args = new MouseEventArgs(e.Button, e.Clicks, parent_point.X, parent_point.Y, e.Delta);
                OnMouseDown(args);
            }
            catch
            {
            }
		}
    }
}
