/*
 * Shows three on/off settings of a measure processor's data as checkbox rows in a grid and keeps
 * both sides in step. LoadData stores the processor, subscribes to its three change events, builds
 * one tagged row per setting and only then hooks the grid's click handler. A checkbox click writes
 * the new state into the data object, and a change notification writes it back into the grid; each
 * side first compares the two values and does nothing if they already match. DestroyData undoes
 * the subscriptions and empties the grid, so it is expected before LoadData is called again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;

namespace DravoTra
{
  public partial class MeasViewPropControl : UserControl
  {
    /// <summary>
    /// Each row's Tag holds one of these values, so a click can be traced to its property. The
    /// data-change handlers also locate their row by this Tag, so sorting does not affect them.
    /// </summary>
    protected enum MeasPropTypes { None = 0, UseTimeCounter = 1, UseCommonCursor = 2, SignalsToFront = 3 };
    /// <summary>
    /// Null until LoadData runs; the click handler checks for that before touching it.
    /// </summary>
    protected AbstractMeasureProcessor measureProcessor;

    /// <summary>
    /// Linear search by Tag rather than by position, so the result stays correct after the user
    /// reorders or sorts rows; returns -1 when no row carries the tag.
    /// </summary>
    private int FindRowIndex(MeasPropTypes pt)
    {
      foreach(DataGridViewRow _r in dataGridView1.Rows)
        if(_r.Tag is MeasPropTypes && (MeasPropTypes)_r.Tag == pt)
          return _r.Index;
      return -1;
    }

    public MeasViewPropControl()
    {
      InitializeComponent();
      // Called once here so the grid fills the control before the first Resize event arrives.
      ReallocateControls();
    }
    private void MeasViewPropControl_Resize(object sender, EventArgs e)
    {
      ReallocateControls();
    }

    public void SetRowHeight(int height)
    {
      // Changing the template alone affects only rows added later, which AddCheckRow reads;
      // existing rows keep their height.
      dataGridView1.RowTemplate.Height = height;
      ReallocateControls();
    }

    ///<summary>
    /// Перемещение элементов при изменении размеров области
    ///</summary>
    protected virtual void ReallocateControls()
    {
      // The grid always takes the whole client area; derived controls can override this to lay out
      // more children.
      int clientWidth = this.ClientSize.Width;
      int clientHeight = this.ClientSize.Height;

      dataGridView1.SetBounds(0, 0, clientWidth, clientHeight, BoundsSpecified.All);
    }
    
    ///<summary>
    /// Добавить строку
    ///</summary>
    protected DataGridViewRow AddCheckRow()
    {
      DataGridViewCell cell1 = null;
      DataGridViewCell cell2 = null;
      DataGridViewCell cell3 = null;
      int _ind = 0, _rc = 0;
      DataGridViewRow _dgvr = null;

      try
      {
        cell1 = new DataGridViewTextBoxCell();
        cell2 = new DataGridViewTextBoxCell();
        // The third cell is built by hand as a checkbox, even though the designer column is a text
        // column, so the value column shows a tick box in these rows.
        cell3 = new DataGridViewCheckBoxCell();
        _dgvr = new DataGridViewRow();
        _dgvr.Cells.AddRange(new DataGridViewCell[] { cell1,
                                                       cell2,
                                                       cell3});
        _rc = dataGridView1.Rows.Count;
        _ind = dataGridView1.Rows.Add(_dgvr);
        // The new row is expected at the end, so an index below the count taken before adding is
        // treated as failure and gives null, as does any exception.
        if(_ind < _rc)
          return null;
        // Copies the current template height so rows follow SetRowHeight.
        dataGridView1.Rows[_ind].Height = dataGridView1.RowTemplate.Height;
      }
      catch
      {
        return null;
      }
      return dataGridView1.Rows[_ind];
    }
    
    ///<summary>
    /// Наполнение контрола данными
    ///</summary>
    public void LoadData(AbstractMeasureProcessor measureProcessor)
    {
      this.measureProcessor = measureProcessor;
      // подпишемся на оповещения об изменениях
      if(this.measureProcessor.measureData == null)
        return;
      
      // Subscriptions happen before any row exists, and only when measureData is present; with
      // null data the processor is still stored but the grid stays empty.
      this.measureProcessor.measureData.TimeTickChanged += new EventHandler<ChangeBoolEventArgs>(measureData_TimeTickChanged);
      this.measureProcessor.measureData.IsCommonCursorChanged += new EventHandler<ChangeBoolEventArgs>(measureData_IsCommonCursorChanged);
      this.measureProcessor.measureData.SignalsToFrontChanged += new EventHandler<ChangeBoolEventArgs>(measureData_SignalsToFrontChanged);

      DataGridViewRow _r = null;
      int _ind = 0;
      
      try
      {
        _r = AddCheckRow();
        if(_r == null)
          return;
        _ind = _r.Index;
        dataGridView1.Rows[_ind].Tag = MeasPropTypes.UseTimeCounter;
        // Numbers are 1-based from the row index: on an empty grid the three rows show 1, 2 and 3.
        dataGridView1.Rows[_ind].Cells["Number_Column"].Value = (_ind + 1);
        dataGridView1.Rows[_ind].Cells["Prop_NameColumn"].Value = "Время в тиках";
        if(this.measureProcessor.measureData.TimeTick)
          dataGridView1.Rows[_ind].Cells["Value_Column"].Value = true;
        else
          dataGridView1.Rows[_ind].Cells["Value_Column"].Value = false;
      
        _r = AddCheckRow();
        if(_r == null)
          return;
        _ind = _r.Index;
        dataGridView1.Rows[_ind].Tag = MeasPropTypes.UseCommonCursor;
        dataGridView1.Rows[_ind].Cells["Number_Column"].Value = (_ind + 1);
        dataGridView1.Rows[_ind].Cells["Prop_NameColumn"].Value = "Общий курсор";
        if(this.measureProcessor.measureData.IsCommonCursor)
          dataGridView1.Rows[_ind].Cells["Value_Column"].Value = true;
        else
          dataGridView1.Rows[_ind].Cells["Value_Column"].Value = false;

        _r = AddCheckRow();
        if(_r == null)
          return;
        _ind = _r.Index;
        dataGridView1.Rows[_ind].Tag = MeasPropTypes.SignalsToFront;
        dataGridView1.Rows[_ind].Cells["Number_Column"].Value = (_ind + 1);
        dataGridView1.Rows[_ind].Cells["Prop_NameColumn"].Value = "Сигналы сверху";
        if(this.measureProcessor.measureData.SignalsToFront)
          dataGridView1.Rows[_ind].Cells["Value_Column"].Value = true;
        else
          dataGridView1.Rows[_ind].Cells["Value_Column"].Value = false;
        // Attached last, after all rows are filled, so filling the values does not run the click
        // handler against the data.
        dataGridView1.CellContentClick += new DataGridViewCellEventHandler(CellContentClick);
      }
      catch
      { }
    }

    ///<summary>
    /// Обработчик оповещения об изменении состояния CommonCursor
    ///</summary>
    void measureData_IsCommonCursorChanged(object sender, ChangeBoolEventArgs e)
    {
      int _i = FindRowIndex(MeasPropTypes.UseCommonCursor);
      // EditedFormattedValue is read so a pending, uncommitted tick is counted; a notification
      // that matches what the cell shows leaves it untouched.
      bool _v = (bool)dataGridView1["Value_Column", _i].EditedFormattedValue;
      if(e.value.Equals(_v))
        return;
      try
      {
        dataGridView1.Rows[_i].Cells["Value_Column"].Value = e.value;
      }
      catch
      { }
    }

    ///<summary>
    /// Обработчик оповещения об изменении состояния TimeTick
    ///</summary>
    void measureData_TimeTickChanged(object sender, ChangeBoolEventArgs e)
    {
      int _i = FindRowIndex(MeasPropTypes.UseTimeCounter);
      bool _v = (bool)dataGridView1["Value_Column", _i].EditedFormattedValue;
      if(e.value.Equals(_v))
        return;
      try
      {
        dataGridView1.Rows[_i].Cells["Value_Column"].Value = e.value;
      }
      catch
      { }
    }

    ///<summary>
    /// Обработчик оповещения об изменении состояния SignalsToFront
    ///</summary>
    void measureData_SignalsToFrontChanged(object sender, ChangeBoolEventArgs e)
    {
      int _i = FindRowIndex(MeasPropTypes.SignalsToFront);
      bool _v = (bool)dataGridView1["Value_Column", _i].EditedFormattedValue;
      if(e.value.Equals(_v))
        return;
      try
      {
        dataGridView1.Rows[_i].Cells["Value_Column"].Value = e.value;
      }
      catch
      { }
    }

    ///<summary>
    /// Обработчик изменения состояния CheckBox
    ///</summary>
    private void CellContentClick(object sender, DataGridViewCellEventArgs e)
    {
      MeasPropTypes _pt = MeasPropTypes.None;
      bool _v = false;

      if(measureProcessor == null)
        return;
      if(e.RowIndex < 0 || e.RowIndex >= dataGridView1.Rows.Count)
        return;
      try
      {
        DataGridViewRow _r = dataGridView1.Rows[e.RowIndex];
        // A row without a MeasPropTypes tag makes this cast throw, which the empty catch absorbs.
        _pt = (MeasPropTypes)dataGridView1.Rows[e.RowIndex].Tag;
        switch (_pt)
        {
          case MeasPropTypes.UseTimeCounter:
            // During a content click the checkbox change is not yet committed to Value, so the
            // edited value holds the state the user just chose.
            _v = (bool)dataGridView1["Value_Column", e.RowIndex].EditedFormattedValue;
            if(measureProcessor.measureData.TimeTick.Equals(_v))
              return;
            measureProcessor.measureData.TimeTick = _v;
            // Only the time setting triggers a redraw, with axis recalculation; the other two just
            // store the flag.
            measureProcessor.RedrawContent(RecalcKind.RECALC_AXIS);
            break;
          case MeasPropTypes.UseCommonCursor:
            _v = (bool)dataGridView1["Value_Column", e.RowIndex].EditedFormattedValue;
            if(measureProcessor.measureData.IsCommonCursor.Equals(_v))
              return;
            measureProcessor.measureData.IsCommonCursor = _v;
            break;
          case MeasPropTypes.SignalsToFront:
            _v = (bool)dataGridView1["Value_Column", e.RowIndex].EditedFormattedValue;
            if(measureProcessor.measureData.SignalsToFront.Equals(_v))
              return;
            measureProcessor.measureData.SignalsToFront = _v;
            break;
        }
      }
      catch
      { }
    }

    /// <summary>
    /// Освободить занятые ресурсы
    /// </summary>
    public void DestroyData()
    {
      try
      {
        if(measureProcessor != null && measureProcessor.measureData != null)
        {
          // Removing a freshly created delegate works because delegates compare equal by target
          // and method.
          measureProcessor.measureData.TimeTickChanged -= new EventHandler<ChangeBoolEventArgs>(measureData_TimeTickChanged);
          measureProcessor.measureData.IsCommonCursorChanged -= new EventHandler<ChangeBoolEventArgs>(measureData_IsCommonCursorChanged);
          measureProcessor.measureData.SignalsToFrontChanged -= new EventHandler<ChangeBoolEventArgs>(measureData_SignalsToFrontChanged);
        }
        dataGridView1.CellContentClick -= new DataGridViewCellEventHandler(CellContentClick);
        // Clearing the rows lets the next LoadData start again at index 0, which the row
        // numbering depends on.
        dataGridView1.RowCount = 0;
      }
      catch
      { }
    }
  }
}
