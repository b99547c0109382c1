/*
 * A WinForms user control that lists one grid row per cursor, with one cursor created for each
 * usable measurement signal. LoadData builds each cursor, registers it in the measure's cursor
 * list and fills its row. It then subscribes to cursor position updates, active-cursor changes and
 * grid clicks. Position updates find the row through its Tag and rewrite it with UpdateRowData.
 * Checkbox clicks write visibility or activity back to the cursor and ask the processor to redraw,
 * and DestroyData removes the measure-level subscriptions and empties the grid.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;

using EvvaVo;

namespace DravoTra
{
    public class ActivePointsControl : UserControl
    {
        #region Переменные класса
        /// <summary>
        /// Stored by LoadData and read later by the click handler and by UpdateRowData, which needs
        /// measureData to choose between tick-based and time-based values.
        /// </summary>
        protected AbstractMeasureProcessor measureProcessor = null;

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Each row's Tag holds the AbstractGraphicCursor it shows, and every lookup from a cursor
        /// back to its row scans these Tags rather than relying on row indices.
        /// </summary>
        private DataGridView dataGridView1;
        /// <summary>
        /// Cells are addressed in code by these columns' Name strings, such as "Active_Column", so
        /// changing a Name in InitializeComponent silently breaks those lookups.
        /// </summary>
        private DataGridViewCheckBoxColumn Visible_Column;
        private DataGridViewCheckBoxColumn Active_Column;
        private DataGridViewTextBoxColumn Number_Column;
        private DataGridViewTextBoxColumn Ax_Column;
        private DataGridViewTextBoxColumn Chan_Column;
        private DataGridViewTextBoxColumn Name_Column;
        private DataGridViewComboBoxColumn Kind_Column;
        private DataGridViewTextBoxColumn Point_Column;
        private DataGridViewTextBoxColumn Time_Column;
        private DataGridViewTextBoxColumn Tick_Column;
        private DataGridViewTextBoxColumn Value_Column;

        #endregion Переменные класса

        #region Конструктор

        /// <summary>
        /// ReallocateControls runs after InitializeComponent so the grid fills the client area
        /// instead of keeping the designer's 3,3 offset and 343x112 size.
        /// </summary>
        public ActivePointsControl()
        {
            InitializeComponent();

            this.ReallocateControls();
        }
        #endregion

        #region Методы класса

        /// <summary>
        /// Hooked to Resize in InitializeComponent, so the grid keeps covering the whole client
        /// area as the control changes size.
        /// </summary>
        private void ActivePointsControl_Resize(object sender, EventArgs e)
        {
            this.ReallocateControls();
        }

        /// <summary>
        /// RowTemplate is applied when rows are added, so existing rows keep their old height;
        /// calling this before LoadData gives every loaded row the new height.
        /// </summary>
        public void SetRowHeight(int height)
        {
            this.dataGridView1.RowTemplate.Height = height;

            this.ReallocateControls();
        }

        /// <summary>
        /// The base version stretches the grid over the full client rectangle from the origin;
        /// derived controls can override it to lay out additional controls.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int c_width = this.ClientSize.Width;
            int c_height = this.ClientSize.Height;
            this.dataGridView1.SetBounds(0, 0, c_width, c_height
                                    , BoundsSpecified.All);
        }

        /// <summary>
        /// инициализация элементов по данным измерения
        /// </summary>
        /// <param name="measureProcessor"></param>
        public void LoadData(AbstractMeasureProcessor measureProcessor)
        {
            // The processor is stored before the null checks, so DestroyData can still unsubscribe
            // from it even when loading returns early.
            this.measureProcessor = measureProcessor;

            // If any link in the chain is null, the method returns without adding rows or
            // subscribing to any event.
            if (this.measureProcessor == null || this.measureProcessor.measureData == null
                    || this.measureProcessor.measureData.signalList == null || this.measureProcessor.measureData.cursorList == null)
            {
                return;
            }

            // The handler attached here has an empty body, so signal additions or removals do not
            // change the grid.
            this.measureProcessor.measureData.signalList.ContentChanged += new EventHandler<ChangeContentEventArgs<AbstractGraphicSignal>>(signalList_ContentChanged);

            AbstractGraphicSignal gr_signal = null;
            AbstractGraphicCursor cursor = null;
            
            // The count is read once; signals added during the loop are not shown.
            Int32 c_lim = this.measureProcessor.measureData.signalList.Count;
            Int32 row_num = 0;
            double d_val = 0.0;

            for (int k = 0; k < c_lim; k++)
            {
                gr_signal = this.measureProcessor.measureData.signalList[k];
                // Signals without meas_signal get no cursor and no row, but numbering still
                // follows k. For example, if signals 0 and 2 are valid and 1 is null, the rows
                // show numbers 1 and 3 with header values "0" and "2".
                if (gr_signal == null || gr_signal.meas_signal == null)
                {
                    continue;
                }

                // A new cursor is made for every valid signal on each call, and a row is created
                // only if cursorList.Add reports NoError.
                cursor = new AbstractGraphicCursor(gr_signal);

                if (cursor != null && this.measureProcessor.measureData.cursorList.Add(cursor) == ErrorCodes.NoError)
                {
                    // Rows.Add returns the new row's index; a negative result stops loading,
                    // leaving earlier rows and their subscriptions in place.
                    row_num = this.dataGridView1.Rows.Add();
                    if (row_num < 0)
                    {
                        return;
                    }

                    DataGridViewRow row = this.dataGridView1.Rows[row_num];

                    // This Tag is the only link from a row back to its cursor, and it is used by
                    // FindRowForCursor, the active-cursor handler and the click handler.
                    row.Tag = cursor;
                    // The header holds the zero-based signal index, but row headers are hidden by
                    // InitializeComponent.
                    row.HeaderCell.Value = k.ToString();

                    //--- "Visible_Column"
                    ((DataGridViewCheckBoxCell)row.Cells["Visible_Column"]).Value = cursor.IsVisible;

                    //--- "Active_Column"
                    ((DataGridViewCheckBoxCell)row.Cells["Active_Column"]).Value = cursor.IsActive;

                    //--- "Number_Column"
                    ((DataGridViewTextBoxCell)row.Cells["Number_Column"]).Value = k + 1;

                    ((DataGridViewTextBoxCell)row.Cells["Number_Column"]).Style.BackColor = gr_signal.Pen.Color;

                    //--- "Ax_Column"
                    if (gr_signal.meas_signal.axis != null)
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Ax_Column"]).Value = gr_signal.meas_signal.axis.axIndex.ToString();
                    }
                    else
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Ax_Column"]).Value = @"-";
                    }

                    //--- "Chan_Column"
                    if (gr_signal.meas_signal.channel != null)
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Chan_Column"]).Value = gr_signal.meas_signal.channel.chanNum.ToString();
                    }
                    else
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Chan_Column"]).Value = @"-";
                    }

                    //--- "Name_Column"
                    ((DataGridViewTextBoxCell)row.Cells["Name_Column"]).Value = gr_signal.meas_signal.type.ToString();                

                    //--- "Kind_Column"                
                    ((DataGridViewComboBoxCell)(row.Cells["Kind_Column"])).Items.AddRange(
                        new object[]
                        {
                            CursorKind.SignalPoints.ToString(),
                            CursorKind.TimePoints.ToString(),
                            CursorKind.None.ToString(),
                        }
                    );

                    ((DataGridViewComboBoxCell)(row.Cells["Kind_Column"])).Value = cursor.Kind.ToString();

                    //------ "Point_Column"
                    if (cursor.Kind == CursorKind.SignalPoints && cursor.Point != null)
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Point_Column"]).Value = cursor.Point.index.ToString();
                    }
                    else
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Point_Column"]).Value = @"-";
                    }

                    //------ "Time_Column"
                    d_val = cursor.TimeInMks / 1000000.0;
                    ((DataGridViewTextBoxCell)row.Cells["Time_Column"]).Value = d_val.ToString();

                    //------ "Tick_Column"
                    ((DataGridViewTextBoxCell)row.Cells["Tick_Column"]).Value = cursor.Tick.ToString();

                    //-------- "Value_Column"
                    if (cursor.Kind == CursorKind.SignalPoints && cursor.Point != null)
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Value_Column"]).Value = cursor.Point.GetVisibleValue();
                    }
                    else if (this.measureProcessor.measureData.TimeTick)
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Value_Column"]).Value = cursor.Signal.meas_signal.GetVisibleValueForTick(cursor.Tick);
                    }
                    else
                    {
                        ((DataGridViewTextBoxCell)row.Cells["Value_Column"]).Value = cursor.Signal.meas_signal.GetVisibleValueForTime(cursor.TimeInMks);
                    }

                    // The position subscription is added only after the row is filled and tagged,
                    // so any callback can find a complete row.
                    cursor.UpdateCursorPos += new EventHandler<EventArgs>(cursor_UpdatePos);
                }
            }

            // Measure-level handlers are attached once, after all rows exist, because the handler
            // walks the whole grid.
            this.measureProcessor.measureData.ActiveCursorChanged += new EventHandler<ChangeActiveCursorEventArgs>(measureData_ActiveCursorChanged);

            // Clicks are handled only after rows are loaded; DestroyData detaches this same
            // handler.
            this.dataGridView1.CellContentClick += new DataGridViewCellEventHandler(CellContentClick);
        }

        ///<summary>
        /// событие, вызываемое при изменении активного курсора
        ///</summary>
        void measureData_ActiveCursorChanged(object sender, ChangeActiveCursorEventArgs e)
        {
            AbstractGraphicCursor cursor = null;
            DataGridViewRow row = null;

            // The sender must be the graphic measure, because its IsCommonCursor flag decides
            // whether the other cursors follow the new active cursor.
            AbstractGraphicMeasure gr_measure = (sender as AbstractGraphicMeasure);

            if (gr_measure == null)
            {
                return;
            }

            // AllowUserToAddRows is false, so Rows.Count holds only cursor rows with no empty
            // new-row placeholder.
            Int32 c_lim = this.dataGridView1.Rows.Count;

            for (int k = 0; k < c_lim; k++)
            {
                row = this.dataGridView1.Rows[k];
                if (row == null)
                {
                    continue;
                }

                cursor = row.Tag as AbstractGraphicCursor;

                if (cursor == null)
                {
                    continue;
                }

                // Every other row is unchecked. When the measure uses a common cursor and the new
                // active cursor reports a time, that cursor is moved to the same time. The row of
                // e.cursor is rewritten only if its checkbox differs from IsActive. When e.cursor
                // is null, every row takes this first branch and nothing is moved.
                if (cursor != e.cursor)
                {
                    // EditedFormattedValue includes an uncommitted checkbox edit, so the
                    // comparison uses what the user currently sees.
                    if (((Boolean)(row.Cells["Active_Column"].EditedFormattedValue)) == true)
                    {
                        ((DataGridViewCheckBoxCell)row.Cells["Active_Column"]).Value = false;
                    }

                    double time;

                    if (e.cursor != null && gr_measure.IsCommonCursor && e.cursor.GetMeasureTime(out time))
                    {
                        cursor.SetNewPosition(time);
                    }



                }
                else if (((Boolean)(row.Cells["Active_Column"].EditedFormattedValue)) != e.cursor.IsActive)
                {
                    ((DataGridViewCheckBoxCell)row.Cells["Active_Column"]).Value = e.cursor.IsActive;
                }

                
            }
        }

        /// <summary>
        /// Linear scan comparing each Tag by reference; returns null for a null cursor or when no
        /// row holds it.
        /// </summary>
        private DataGridViewRow FindRowForCursor(AbstractGraphicCursor cursor)
        {
            if (cursor == null)
            {
                return null;
            }

            AbstractGraphicCursor tag1 = null;
            DataGridViewRow row = null;

            Int32 c_lim = this.dataGridView1.Rows.Count;
            for (Int32 k = 0; k < c_lim; k++)
            {
                row = this.dataGridView1.Rows[k];
                if (row == null)
                {
                    continue;
                }

                tag1 = row.Tag as AbstractGraphicCursor;

                if (tag1 != null && tag1 == cursor)
                {
                    return row;
                }
            }

            return null;
        }
		
        /// <summary>
        /// Brings an existing row in line with its cursor. The checkboxes and Kind are written only
        /// when they differ, while point, time, tick and value are always rewritten. The value
        /// comes from the point when the kind is SignalPoints with a point. Otherwise it is read by
        /// tick when measureData.TimeTick is set, and by microsecond time when it is not.
        /// </summary>
        private void UpdateRowData(DataGridViewRow row, AbstractGraphicCursor cursor)
        {
            if (((Boolean)(row.Cells["Visible_Column"].EditedFormattedValue)) != cursor.IsVisible)
            {
                row.Cells["Visible_Column"].Value = cursor.IsVisible;
            }

            if (((Boolean)(row.Cells["Active_Column"].EditedFormattedValue)) != cursor.IsActive)
            {
                row.Cells["Active_Column"].Value = cursor.IsActive;
            }


            // Kind cells hold the enum's name as a string, the same form LoadData writes, so the
            // string comparison is valid.
            if ((string)row.Cells["Kind_Column"].Value != cursor.Kind.ToString())
            {
                row.Cells["Kind_Column"].Value = cursor.Kind.ToString();
            }

            //------ "Point_Column"
            if (cursor.Kind == CursorKind.SignalPoints && cursor.Point != null)
            {
                row.Cells["Point_Column"].Value = cursor.Point.index.ToString();
            }
            else
            {
                row.Cells["Point_Column"].Value = @"-";
            }



            //------ "Time_Column"
            double d_val = cursor.TimeInMks / 1000000.0;
            // TimeInMks divided by 1,000,000.0 gives seconds: 2500000 becomes 2.5, formatted by
            // ToString in the current culture.
            row.Cells["Time_Column"].Value = d_val.ToString();

            //------ "Tick_Column"
            row.Cells["Tick_Column"].Value = cursor.Tick.ToString();

            //-------- "Value_Column"
            if (cursor.Kind == CursorKind.SignalPoints && cursor.Point != null)
            {
                row.Cells["Value_Column"].Value = cursor.Point.GetVisibleValue();
            }
            else if (this.measureProcessor.measureData.TimeTick)
            {
                row.Cells["Value_Column"].Value = cursor.Signal.meas_signal.GetVisibleValueForTick(cursor.Tick);
            }
            else
            {
                row.Cells["Value_Column"].Value = cursor.Signal.meas_signal.GetVisibleValueForTime(cursor.TimeInMks);
            }
        }
		
        /// <summary>
        /// событие, вызываемое при изменении позиции курсора
        /// обновить данные строки курсора
        /// </summary>
        void cursor_UpdatePos(object sender, EventArgs e)
        {
            // The sender must be the cursor itself; any other sender is ignored.
            AbstractGraphicCursor cursor = (sender as AbstractGraphicCursor);
            if (cursor == null)
            {
                return;
            }

            DataGridViewRow row = FindRowForCursor(cursor);
            if (row == null)
            {
                return;
            }

            UpdateRowData(row, cursor);

            // A repaint is requested only once the window handle exists; before that, updates only
            // change cell values.
            if (this.IsHandleCreated)
            {
                this.Invalidate();
            }
        }

        /// <summary>                                                                                                                                             
        /// Событие срабатывает при добавлении или удалении сигнала в signalList.
        /// (напрмер, удаление сигнала без курсоров)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void signalList_ContentChanged(object sender, ChangeContentEventArgs<AbstractGraphicSignal> e)
        {
        }

        /// <summary>
        /// Clicks on the Visible and Active checkboxes are pushed back to the cursor. The new state
        /// is read from EditedFormattedValue because the cell's Value is not yet committed when the
        /// content click fires.
        /// </summary>
        private void CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            Boolean val = false;

            // With no cursors registered there is nothing to toggle, so the click is ignored.
            if (this.measureProcessor == null || this.measureProcessor.measureData == null 
                    || this.measureProcessor.measureData.cursorList == null || this.measureProcessor.measureData.cursorList.Count == 0)
            {
                return;
            }

            // Header clicks arrive with RowIndex -1 and are rejected here.
            if (e.RowIndex < 0 || e.RowIndex >= this.dataGridView1.Rows.Count)
            {
                return;
            }

            AbstractGraphicCursor cursor = null;

            // The column's Name selects the action. Clicks in the Kind, Point, Time, Tick and
            // other columns fall through the switch unhandled.
            DataGridViewColumn curr_column = this.dataGridView1.Columns[e.ColumnIndex];

            if (this.measureProcessor == null)
            {
                return;
            }

            try
            {
                DataGridViewRow row = this.dataGridView1.Rows[e.RowIndex];
                
                // A direct cast: a Tag that is not a cursor throws, and the exception is caught
                // and logged below.
                cursor = (AbstractGraphicCursor)(row.Tag);
                if (cursor == null)
                {
                    return;
                }
                                
                switch (curr_column.Name)
                {
                    case "Visible_Column":

                        val = (Boolean)this.dataGridView1[e.ColumnIndex, e.RowIndex].EditedFormattedValue;
                        // A redraw is requested only when the checkbox state actually differs from
                        // the cursor, so repeated clicks that change nothing trigger no redraw.
                        if (val.Equals(cursor.IsVisible) == false)
                        {
                            cursor.IsVisible = val;

                            this.measureProcessor.RedrawContent(RecalcKind.RECALC_SUBMEASURES);
                        }
                        break;

                    case "Active_Column":

                        val = (Boolean)this.dataGridView1[e.ColumnIndex, e.RowIndex].EditedFormattedValue;

                        if (val.Equals(cursor.IsActive) == false)
                        {
                            if (val == true)
                            {
                                // Before one cursor becomes active, every cursor in cursorList is
                                // cleared, so at most one cursor stays active.
                                foreach (object r in this.measureProcessor.measureData.cursorList)
                                {
                                    (((AbstractGraphicCursor)r)).IsActive = false;
                                }
                            }

                            cursor.IsActive = val;

                            if (val)
                            {
                                this.measureProcessor.measureData.ActiveCursor = cursor;
                            }
                            else
                            {
                                // Unchecking the active cursor leaves the measure with no active
                                // cursor at all.
                                this.measureProcessor.measureData.ActiveCursor = null;
                            }

                            this.measureProcessor.RedrawContent(RecalcKind.RECALC_SUBMEASURES);
                        }

                        break;
                }
            }
            catch (Exception exc)
            {
                // Any failure while handling the click, including a bad cast of a Tag or a list
                // element, is logged and the click is dropped.
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Undoes the measure-level and grid subscriptions made by LoadData and empties the grid;
        /// it returns early if no processor or measureData was stored.
        /// </summary>
        public void DestroyData()
        {
            if (this.measureProcessor == null || this.measureProcessor.measureData == null)
            {
                return;
            }

            // Removal works with a new delegate because delegates compare equal when they share
            // the same target and method.
            this.measureProcessor.measureData.ActiveCursorChanged -= new EventHandler<ChangeActiveCursorEventArgs>(measureData_ActiveCursorChanged);
            if (this.measureProcessor.measureData.signalList != null)
            {
                this.measureProcessor.measureData.signalList.ContentChanged -= new EventHandler<ChangeContentEventArgs<AbstractGraphicSignal>>(signalList_ContentChanged);
            }

            try
            {
                this.dataGridView1.CellContentClick -= new DataGridViewCellEventHandler(CellContentClick);
                // Setting RowCount to 0 removes all rows and with them their cursor Tags.
                this.dataGridView1.RowCount = 0;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }            
        }
        #endregion        

        #region Компоненты

        /// <summary>
        /// Disposes the designer container when present, then lets the base class release the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid and its eleven columns; the designer location and size here are replaced
        /// by ReallocateControls. Value_Column fills the remaining width, and the columns marked
        /// ReadOnly cannot be edited in the grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            this.Visible_Column = new DataGridViewCheckBoxColumn();
            this.Active_Column = new DataGridViewCheckBoxColumn();
            this.Number_Column = new DataGridViewTextBoxColumn();
            this.Ax_Column = new DataGridViewTextBoxColumn();
            this.Chan_Column = new DataGridViewTextBoxColumn();
            this.Name_Column = new DataGridViewTextBoxColumn();
            this.Kind_Column = new DataGridViewComboBoxColumn();
            this.Point_Column = new DataGridViewTextBoxColumn();
            this.Time_Column = new DataGridViewTextBoxColumn();
            this.Tick_Column = new DataGridViewTextBoxColumn();
            this.Value_Column = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new DataGridViewColumn[] {
                this.Visible_Column,
                this.Active_Column,
                this.Number_Column,
                this.Ax_Column,
                this.Chan_Column,
                this.Name_Column,
                this.Kind_Column,
                this.Point_Column,
                this.Time_Column,
                this.Tick_Column,
                this.Value_Column});
            this.dataGridView1.Location = new Point(3, 3);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new Size(343, 112);
            this.dataGridView1.TabIndex = 0;
            // 
            // Visible_Column
            // 
            this.Visible_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Visible_Column.HeaderText = "+";
            this.Visible_Column.Name = "Visible_Column";
            this.Visible_Column.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Visible_Column.Width = 38;
            // 
            // Active_Column
            // 
            this.Active_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Active_Column.HeaderText = "Акт";
            this.Active_Column.Name = "Active_Column";
            this.Active_Column.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Active_Column.Width = 50;
            // 
            // Number_Column
            // 
            this.Number_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Number_Column.HeaderText = "№";
            this.Number_Column.Name = "Number_Column";
            this.Number_Column.ReadOnly = true;
            this.Number_Column.Width = 43;
            // 
            // Ax_Column
            // 
            this.Ax_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Ax_Column.HeaderText = "Ось";
            this.Ax_Column.Name = "Ax_Column";
            this.Ax_Column.ReadOnly = true;
            this.Ax_Column.Width = 52;
            // 
            // Chan_Column
            // 
            this.Chan_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Chan_Column.HeaderText = "Кан";
            this.Chan_Column.Name = "Chan_Column";
            this.Chan_Column.ReadOnly = true;
            this.Chan_Column.Width = 51;
            // 
            // Name_Column
            // 
            this.Name_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Name_Column.HeaderText = "Сигнал";
            this.Name_Column.Name = "Name_Column";
            this.Name_Column.ReadOnly = true;
            this.Name_Column.Width = 68;
            // 
            // Kind_Column
            // 
            this.Kind_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Kind_Column.HeaderText = "Курсор";
            this.Kind_Column.Name = "Kind_Column";
            this.Kind_Column.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Kind_Column.Width = 68;
            // 
            // Point_Column
            // 
            this.Point_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Point_Column.HeaderText = "тчк";
            this.Point_Column.Name = "Point_Column";
            this.Point_Column.Width = 48;
            // 
            // Time_Column
            // 
            this.Time_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Time_Column.HeaderText = "сек";
            this.Time_Column.Name = "Time_Column";
            this.Time_Column.Width = 50;
            // 
            // Tick_Column
            // 
            this.Tick_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.Tick_Column.HeaderText = "тик";
            this.Tick_Column.Name = "Tick_Column";
            this.Tick_Column.Width = 49;
            // 
            // Value_Column
            // 
            this.Value_Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Value_Column.HeaderText = "Значение";
            this.Value_Column.Name = "Value_Column";
            this.Value_Column.ReadOnly = true;
            // 
            // ActivePointsControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.dataGridView1);
            this.Name = "ActivePointsControl";
            this.Size = new Size(399, 150);
            this.Resize += new EventHandler(this.ActivePointsControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Компоненты
    }    
}
