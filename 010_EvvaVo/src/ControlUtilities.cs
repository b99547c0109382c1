/*
 * Walks a Windows Forms control tree depth-first to test for, or collect, controls of a given
 * type, and writes such lists to the trace output. GetControlsList and GetVisibleControlsList
 * create the result list and pass it to their ref overloads, which recurse through each Controls
 * collection. The visible variant skips hidden controls and does not descend into them. The trace
 * methods count or filter those lists by whether each entry implements INcControl, and then print
 * one line per control through TraceControl.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace EvvaVo {

	public sealed class ControlUtilities {

		public static List<Control> GetControlsList( Control control ) {
			return GetControlsList<Control>( control );
		}


		/// <summary>
		/// A control with no children returns false before its own type is checked. Otherwise the
		/// result is true if the control itself or any descendant is a T.
		/// </summary>
		public static bool ControlContains<T>( Control control ) {
			if ( control == null ) {
				return false;
			}
			if ( control.Controls.Count <= 0 ) {
				return false;
			}
			if ( control is T ) {
				return true;
			}
			foreach ( Control ch in control.Controls ) {
				if ( ch is T) {
					return true;
				}
				if ( ControlContains<T>( ch ) ) {
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// The starting control is never added, only its descendants. A null control gives an empty
		/// list, and an exception during the walk gives null rather than a partial list.
		/// </summary>
		public static List<T> GetControlsList<T>( Control control ) where T : class {
			try {
				List<T> list = new List<T>();
				if ( control == null ) {
					return list;
				}
				GetControlsList<T>( ref list, control.Controls );
				return list;
			} catch {
				return null;
			}
		}


		public static List<T> GetVisibleControlsList<T>( Control control ) where T : class {
			try {
				List<T> list = new List<T>();
				if ( control == null ) {
					return list;
				}
				GetVisibleControlsList<T>( ref list, control.Controls );
				return list;
			} catch {
				return null;
			}
		}


		public static void GetControlsList<T> ( ref List<T> list, Control.ControlCollection controls ) where T : class {
			if ( controls == null || controls.Count <= 0 || list == null ) {
				return;
			}
			// Pre-order: a control is added before its children, so the list follows the tree
			// depth-first.
			foreach ( Control ctl in controls ) {
				if ( ctl is T ) {
					list.Add( ctl as T );
				}
				GetControlsList<T>( ref list, ctl.Controls );
			}
		}


		public static void GetVisibleControlsList<T>( ref List<T> list, Control.ControlCollection controls ) where T : class {
			if ( controls == null || controls.Count <= 0 || list == null ) {
				return;
			}
			foreach ( Control ctl in controls ) {
				if ( ctl is T && ctl.Visible ) {
					list.Add( ctl as T );
				}
				// Children of a hidden control are never visited, whatever their own type.
				if ( ctl.Visible ) {
					GetVisibleControlsList<T>( ref list, ctl.Controls );
				}
			}
		}


		public static void TraceAllControlsList( List<Control> controls_list ) {
			if ( controls_list == null ) {
				return;
			}
			int count = controls_list.Count;
			int i;
			int inc_cnt = 0;
			// The first pass only counts the INcControl entries for the summary line. The second
			// pass traces every entry with highlighting on.
			for ( i = 0;  i < count;  i++ ) {
				if ( controls_list[i] is INcControl ) {
					inc_cnt++;
				}
			}
			Trace.WriteLine( "Все: " + count.ToString() + " штук(и), их них INc " + inc_cnt.ToString() );
			for ( i = 0;  i < count;  i++ ) {
				Control ctl = controls_list[i];
				TraceControl( i, ctl, true );
			}
		}


		public static void TraceNcControlsList( List<INcControl> controls_list ) {
			if ( controls_list == null ) {
				return;
			}
			int count = controls_list.Count;
			Trace.WriteLine( "Только INc: " + count.ToString() + " штук(и)" );
			for ( int i = 0;  i < count;  i++ ) {
				// The cast expects every INcControl in the list to be a Control.
				Control ctl =  (Control) controls_list[i];
				TraceControl( i, ctl, false );
			}
		}


		public static void TraceNonNcControlsList( List<Control> controls_list_all ) {
			if ( controls_list_all == null ) {
				return;
			}
			List<Control> non_inc_list = new List<Control>();
			if ( controls_list_all.Count > 0 ) {
				foreach ( Control ctl in controls_list_all ) {
					if ( !( ctl is INcControl ) ) {
						non_inc_list.Add( ctl );
					}
				}
			}
			int count = non_inc_list.Count;
			Trace.WriteLine( "Только NonINc: " + count.ToString() + " штук(и)" );
			for ( int i = 0;  i < count;  i++ ) {
				Control ctl =  non_inc_list[i];
				TraceControl( i, ctl, false );
			}
		}


		public static void TraceControl( int index, Control control, bool highlightNc ) {
			string ctlstr = "";
			if ( control != null ) {
				ctlstr = control.ToString();
			}
			// "D3" pads the index to three digits, so 7 prints as 007. With highlighting on, an
			// INcControl whose Server is null gets a different line.
			string str = "Контрол " + index.ToString( "D3" ) + " " + ctlstr;
			if ( highlightNc && control is INcControl ) {
				if ( ( (INcControl) control ).Server == null ) {
					str = "INc Контрол " + index.ToString( "D3" ) + " " + ctlstr + ", NULL server";
				}
			}
			Trace.WriteLine( str );
		}

	}

}
