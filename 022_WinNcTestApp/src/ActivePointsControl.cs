/*
 * Lists one grid row per measured signal, each row linked through its Tag to a cursor that
 * LoadData creates for that signal, and keeps rows and cursors in step both ways. Cursor events
 * for visibility, activity and position, and the measure data's active-cursor change, locate the
 * matching row by scanning Tags and rewrite its cells. Clicks on the two check-box columns write
 * back into the cursor and ask the measure processor to redraw. LoadData stores the processor and
 * subscribes the handlers, so the others do nothing before it runs. DestroyData unsubscribes the
 * measure-data, signal-list and click handlers and empties the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class ActivePointsControl : UserControl
    {
        /// <summary>
        /// Stored by LoadData even when it returns early; UpdateRowData and CellContentClick read
        /// measureData through it.
        /// </summary>
        protected AbstractMeasureProcessor measureProcessor;
        public ActivePointsControl()
        {
            InitializeComponent();
            ReallocateControls();
        }

        private void ActivePointsControl_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        /// <summary>
        /// Only the row template changes, so the new height applies to rows added afterwards, not
        /// to rows already in the grid.
        /// </summary>
        public void SetRowHeight( int height )
        {
            dataGridView1.RowTemplate.Height = height;
            ReallocateControls();
        }

        /// <summary>
        /// Stretches the grid over the whole client area; virtual so derived controls can lay out
        /// further parts.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int width = ClientSize.Width;
            int height = ClientSize.Height;

            dataGridView1.SetBounds( 0, 0, width, height, BoundsSpecified.All );
        }

        /// <summary>
        /// Nothing here clears earlier rows or subscriptions, so a second call adds another set of
        /// cursors and rows beside the first.
        /// </summary>
        public void LoadData( AbstractMeasureProcessor measureProcessor )
        {
            AbstractGraphicSignal signal = null;
            AbstractGraphicCursor cursor = null;
            int count = 0;
            int row_index = 0;
            double point_time = 0.0;

            this.measureProcessor = measureProcessor;

            if ( this.measureProcessor == null ||
                 this.measureProcessor.measureData == null ||
                 this.measureProcessor.measureData.signalList == null ||
                 this.measureProcessor.measureData.cursorList == null ) {
                return;
            }

            measureProcessor.measureData.signalList.ContentChanged += signalList_ContentChanged;

            count = measureProcessor.measureData.signalList.Count;
            for ( int i = 0; i < count; i++ ) {
                signal = measureProcessor.measureData.signalList[ i ];
                // Signals lacking a meas_signal get no cursor and no row, so row positions can
                // fall behind list indexes; the Number column keeps the list position i + 1.
                if ( signal == null || signal.meas_signal == null ) {
                    continue;
                }
                cursor = new AbstractGraphicCursor( signal );
                // A cursor that the cursor list refuses gets no row and no event subscriptions.
                if ( cursor == null ||
                     measureProcessor.measureData.cursorList.Add( cursor ) != ErrorCodes.NoError ) {
                    continue;
                }

                cursor.CursorActiveChanged += cursor_CursorActiveChanged;
                cursor.CursorVisibleChanged += cursor_CursorVisibleChanged;

                row_index = dataGridView1.Rows.Add();
                // A negative index ends the whole load: the remaining signals are skipped, as are
                // the ActiveCursorChanged and click subscriptions below.
                if ( row_index < 0 ) {
                    return;
                }

                DataGridViewRow row = dataGridView1.Rows[ row_index ];

                // The Tag is the only link from a row back to its cursor; FindRowForCursor, the
                // active-cursor handler and the click handler all depend on it.
                row.Tag = cursor;

                // Row headers are hidden, so this zero-based index is stored but not displayed.
                row.HeaderCell.Value = i.ToString();
                row.Cells[ "Visible_Column" ].Value = cursor.IsVisible;
                row.Cells[ "Active_Column" ].Value = cursor.IsActive;
                row.Cells[ "Number_Column" ].Value = i + 1;
                row.Cells[ "Number_Column" ].Style.BackColor = signal.Pen.Color;
                if ( signal.meas_signal.axis != null ) {
                    row.Cells[ "Ax_Column" ].Value = signal.meas_signal.axis.Number.ToString();
                }
                else {
                    row.Cells[ "Ax_Column" ].Value = "-";
                }
                if ( signal.meas_signal.channel != null ) {
                    row.Cells[ "Chan_Column" ].Value = signal.meas_signal.channel.chanNum.ToString();
                }
                else {
                    row.Cells[ "Chan_Column" ].Value = "-";
                }
                row.Cells[ "Name_Column" ].Value = signal.meas_signal.SignalTypeString;

                // The Kind column has no shared item list, so each cell receives the three kind
                // names; the cell value must be one of these strings.
                DataGridViewComboBoxCell.ObjectCollection combo_collection = ( ( DataGridViewComboBoxCell )row.Cells[ "Kind_Column" ] ).Items;
                combo_collection.AddRange( new object[] { CursorKind.Low.ToString(), 
                                                          CursorKind.Point.ToString(), 
                                                          CursorKind.High.ToString() } );
                row.Cells[ "Kind_Column" ].Value = cursor.Kind.ToString();
                if ( cursor.Kind == CursorKind.Point &&
                     cursor.Point != null ) {
                    row.Cells[ "Point_Column" ].Value = cursor.Point.index.ToString();
                }
                else {
                    row.Cells[ "Point_Column" ].Value = "-";
                }
                // TimeInMks divided by 1,000,000 gives seconds: 2,500,000 shows as 2.5.
                point_time = cursor.TimeInMks / ( double )1000000;
                row.Cells[ "Time_Column" ].Value = point_time.ToString();
                row.Cells[ "Tick_Column" ].Value = cursor.Tick.ToString();
                // The value comes from the point when the cursor sits on one. Otherwise it is
                // looked up by tick when TimeTick is set, and by time if not.
                if ( cursor.Kind == CursorKind.Point &&
                     cursor.Point != null ) {
                    row.Cells[ "Value_Column" ].Value = cursor.Point.GetVisibleValue();
                }
                else if ( measureProcessor.measureData.TimeTick == true ) {
                    row.Cells[ "Value_Column" ].Value = cursor.Signal.meas_signal.GetVisibleValueForTick( cursor.Tick );
                }
                else {
                    row.Cells[ "Value_Column" ].Value = cursor.Signal.meas_signal.GetVisibleValueForTime( cursor.TimeInMks );
                }

                // Rewrites most cells just filled, and for point cursors replaces the Value cell
                // with the combined native-and-visible form.
                UpdateRowData( row, cursor );

                cursor.UpdateCursorPos += cursor_UpdatePos;
            }

            measureProcessor.measureData.ActiveCursorChanged += new EventHandler<ChangeActiveCursorEventArgs>( measureData_ActiveCursorChanged );

            dataGridView1.CellContentClick += CellContentClick;
        }

        private void cursor_CursorVisibleChanged( object sender, EventArgs e )
        {
            AbstractGraphicCursor cursor = sender as AbstractGraphicCursor;
            if ( cursor == null ) {
                return;
            }

            DataGridViewRow row = FindRowForCursor( cursor );
            if ( row == null ) {
                return;
            }

            // EditedFormattedValue includes an uncommitted check-box edit, so the cell is written
            // only when what the grid shows differs from the cursor.
            if ( ( bool )row.Cells[ "Visible_Column" ].EditedFormattedValue != cursor.IsVisible ) {
                row.Cells[ "Visible_Column" ].Value = cursor.IsVisible;
            }
        }

        private void cursor_CursorActiveChanged( object sender, EventArgs e )
        {
            AbstractGraphicCursor cursor = sender as AbstractGraphicCursor;
            if ( cursor == null ) {
                return;
            }

            DataGridViewRow row = FindRowForCursor( cursor );
            if ( row == null ) {
                return;
            }

            if ( ( bool )row.Cells[ "Active_Column" ].EditedFormattedValue != cursor.IsActive ) {
                row.Cells[ "Active_Column" ].Value = cursor.IsActive;
            }
        }

        /// <summary>
        /// Every row whose cursor is not the new active one loses its Active tick. When the measure
        /// uses a common cursor and the new cursor yields a time, those cursors are also moved to
        /// that time. If e.cursor is null, all rows are unticked and none move.
        /// </summary>
        private void measureData_ActiveCursorChanged( object sender, ChangeActiveCursorEventArgs e )
        {
            AbstractGraphicCursor crs = null;
            DataGridViewRow row = null;
            AbstractGraphicMeasure meas = sender as AbstractGraphicMeasure;

            if ( meas == null ) {
                return;
            }

            for ( int i = 0, cnt = dataGridView1.Rows.Count; i < cnt; i++ ) {
                row = dataGridView1.Rows[ i ];
                if ( row == null ) {
                    continue;
                }
                crs = row.Tag as AbstractGraphicCursor;
                if ( crs == null ) {
                    continue;
                }
                if ( crs != e.cursor ) {
                    if ( ( bool )row.Cells[ "Active_Column" ].EditedFormattedValue == true ) {
                        row.Cells[ "Active_Column" ].Value = false;
                    }
                    double time = 0.0;
                    if ( e.cursor != null &&
                         meas.IsCommonCursor == true &&
                         e.cursor.GetMeasureTime( out time ) == true ) {
                        crs.SetNewPosition( time );
                    }
                }
                else {
                    // Reached only for the row whose Tag equals e.cursor, which is then non-null.
                    if ( ( bool )row.Cells[ "Active_Column" ].EditedFormattedValue != e.cursor.IsActive ) {
                        row.Cells[ "Active_Column" ].Value = e.cursor.IsActive;
                    }
                }
            }
        }

        /// <summary>
        /// Linear scan over all rows; returns null when no row's Tag is this cursor, for instance
        /// after DestroyData emptied the grid.
        /// </summary>
        private DataGridViewRow FindRowForCursor( AbstractGraphicCursor cursor )
        {
            if ( cursor == null ) {
                return null;
            }

            AbstractGraphicCursor crs = null;

            DataGridViewRow row = null;

            for ( int i = 0, cnt = dataGridView1.Rows.Count; i < cnt; i++ ) {

                row = dataGridView1.Rows[ i ];
                if ( row == null ) {
                    continue;
                }

                crs = row.Tag as AbstractGraphicCursor;
                if ( crs == null ) {
                    continue;
                }

                if ( crs == cursor ) {
                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// Check-box and kind cells are written only on a difference; point, time, tick and value
        /// cells are rewritten on every call.
        /// </summary>
        private void UpdateRowData( DataGridViewRow row, AbstractGraphicCursor cursor )
        {
            if ( ( bool )row.Cells[ "Visible_Column" ].EditedFormattedValue != cursor.IsVisible ) {
                row.Cells[ "Visible_Column" ].Value = cursor.IsVisible;
            }
            if ( ( bool )row.Cells[ "Active_Column" ].EditedFormattedValue != cursor.IsActive ) {
                row.Cells[ "Active_Column" ].Value = cursor.IsActive;
            }
            if ( ( string )row.Cells[ "Kind_Column" ].Value != cursor.Kind.ToString() ) {
                row.Cells[ "Kind_Column" ].Value = cursor.Kind.ToString();
            }
            if ( cursor.Kind == CursorKind.Point &&
                 cursor.Point != null ) {
                row.Cells[ "Point_Column" ].Value = cursor.Point.index.ToString();
            }
            else {
                row.Cells[ "Point_Column" ].Value = "-";
            }

            double point_time = cursor.TimeInMks / ( double )1000000;
            row.Cells[ "Time_Column" ].Value = point_time.ToString();

            row.Cells[ "Tick_Column" ].Value = cursor.Tick.ToString();
            if ( cursor.Kind == CursorKind.Point &&
                 cursor.Point != null ) {
                // A point cursor shows the signal's formatting of the point's native value,
                // followed by the point's own visible value in parentheses, giving the form "A ( B
                // )".
                double native_value = cursor.Point.GetNativeValue();
                string str_value = cursor.Signal.meas_signal.GetVisibleValueForDblValue( native_value );
                str_value += " ( ";
                string visible_value = cursor.Point.GetVisibleValue();
                str_value += visible_value;
                str_value += " )";
                row.Cells[ "Value_Column" ].Value = str_value;
            }
            else if ( measureProcessor.measureData.TimeTick == true ) {
                row.Cells[ "Value_Column" ].Value = cursor.Signal.meas_signal.GetVisibleValueForTick( cursor.Tick );
            }
            else {
                row.Cells[ "Value_Column" ].Value = cursor.Signal.meas_signal.GetVisibleValueForTime( cursor.TimeInMks );
            }
        }

        private void cursor_UpdatePos( object sender, EventArgs e )
        {
            AbstractGraphicCursor cursor = sender as AbstractGraphicCursor;
            if ( cursor == null ) {
                return;
            }

            DataGridViewRow row = FindRowForCursor( cursor );
            if ( row == null ) {
                return;
            }

            UpdateRowData( row, cursor );

            // Repainting is requested only once the control has a window handle.
            if ( IsHandleCreated == true ) {
                Invalidate();
            }
        }

        private void signalList_ContentChanged( object sender, ChangeContentEventArgs<AbstractGraphicSignal> e )
        {

        }

        /// <summary>
        /// Check-box clicks raise this event before the new value is committed, so the handler
        /// reads EditedFormattedValue rather than Value. Only the Visible and Active columns are
        /// handled, and any exception, such as a Tag that is not a cursor, ends the handler
        /// quietly.
        /// </summary>
        private void CellContentClick( object sender, DataGridViewCellEventArgs e )
        {
            bool new_val = false;
            if ( measureProcessor == null ||
                 measureProcessor.measureData == null ||
                 measureProcessor.measureData.cursorList == null ||
                 measureProcessor.measureData.cursorList.Count == 0 ) {
                return;
            }
            if ( e.RowIndex < 0 ||
                 e.RowIndex >= dataGridView1.Rows.Count ) {
                return;
            }
            AbstractGraphicCursor cursor = null;
            DataGridViewColumn col = dataGridView1.Columns[ e.ColumnIndex ];
            if ( measureProcessor == null ) {
                return;
            }
            try {
                DataGridViewRow row = dataGridView1.Rows[ e.RowIndex ];
                cursor = ( AbstractGraphicCursor )dataGridView1.Rows[ e.RowIndex ].Tag;
                if ( cursor == null ) {
                    return;
                }

                switch ( col.Name ) {
                    case "Visible_Column":                        
                        new_val = ( bool )dataGridView1[ e.ColumnIndex, e.RowIndex ].EditedFormattedValue;
                        if ( new_val.Equals( cursor.IsVisible ) == false ) {
                            cursor.IsVisible = new_val;

                            measureProcessor.RedrawContent( RecalcKind.Content );
                        }
                        break;
                    case "Active_Column":
                        new_val = ( bool )dataGridView1[ e.ColumnIndex, e.RowIndex ].EditedFormattedValue;
                        if ( new_val.Equals( cursor.IsActive ) == false ) {
                            // Every cursor in the list is deactivated first, so at most one is
                            // active; unticking leaves all inactive and clears ActiveCursor.
                            if ( new_val == true ) {
                                foreach ( AbstractGraphicCursor curs in measureProcessor.measureData.cursorList ) {
                                    curs.IsActive = false;
                                }
                            }
                            cursor.IsActive = new_val;
                            if ( new_val == true )
                                measureProcessor.measureData.ActiveCursor = cursor;
                            else
                                measureProcessor.measureData.ActiveCursor = null;

                            measureProcessor.RedrawContent( RecalcKind.Content );
                        }
                        break;
                }
            }
            catch {
                return;
            }

        }

        /// <summary>
        /// Removing via a new delegate works because delegates compare by target and method.
        /// Clearing RowCount drops the rows and their Tag links, but the cursors stay in
        /// cursorList.
        /// </summary>
        public void DestroyData()
        {
            if ( measureProcessor == null ||
                 measureProcessor.measureData == null ) {
                return;
            }

            measureProcessor.measureData.ActiveCursorChanged -= new EventHandler<ChangeActiveCursorEventArgs>( measureData_ActiveCursorChanged );

            if ( measureProcessor.measureData.signalList != null ) {
                measureProcessor.measureData.signalList.ContentChanged -= signalList_ContentChanged;
            }

            try {
                dataGridView1.CellContentClick -= CellContentClick;
                dataGridView1.RowCount = 0;
            }
            catch {
                return;
            }
        }

    }
}
