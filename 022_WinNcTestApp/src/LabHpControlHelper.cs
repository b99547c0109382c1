/*
 * Builds and refreshes a DataGridView that shows home-position settings for a set of drives and
 * writes user edits back to the server's machine parameters. UpdateData first picks the drives to
 * show and rebuilds the grid when its shape changes. Each column carries its drive index in its
 * Tag, and each cell carries a CellProp that says what the cell shows. UpdateDataOnly then fills
 * every cell through UpdateCellValue. CellContentClick and CellValueChanged read the same CellProp
 * tags to change values, then call ApplyChanges.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
  public class LabHpControlHelper
  {
    /// <summary>
    /// Per-cell descriptor stored in DataGridViewCell.Tag; every cell-level method reads it to know
    /// which drive, which home position and which kind of value the cell holds.
    /// </summary>
    public class CellProp
    {
      public TypeOfCell typeOfCell;
      public Int32 driveIndex = -1;
      public Int32 hpIndex = -1;
      /// <summary>
      /// Argument order is type, home-position index, then drive index, which differs from the
      /// field order above; callers pass the row loop counter as hpIndex.
      /// </summary>
      public CellProp(TypeOfCell typeOfCell, Int32 hpIndex, Int32 driveIndex)
      {
        this.typeOfCell = typeOfCell;
        this.driveIndex = driveIndex;
        this.hpIndex = hpIndex;
      }
    }
    /// <summary>
    /// Unknown is the default value and has no case in UpdateCellValue, so a cell tagged with it is
    /// left untouched.
    /// </summary>
    public enum TypeOfCell
    {
      Unknown = 0,
      AxParam,
      DriveParam,
      HpUsed,
      HpPhysVal,
      HpDrvVal,
      HpEmpty
    }

    /*---------------------------------------------------------------------------------------*\
    Description:
    Обновление таблицы dataGridView по переданному каналу. Если канал не инициализирован, то 
    выводим данные для всех осей по всем драйвам. При изменении конфигурации осей коррелировать
    наполнение таблицы. Сравнение грубое - по количеству колонок и строк таблицы.
    \*---------------------------------------------------------------------------------------*/
    public static bool UpdateData(
      DataGridView dgv, AbstractServer server)
    {
      return UpdateData(dgv, server, null);
    }
    public static bool UpdateData(
      DataGridView dgv, AbstractServer server, AbstractChannel actChannel)
    {
      // Stays true only while the existing grid already matches the drive list, so the rebuild
      // below can be skipped.
      Boolean equal = true;
      if (dgv == null ||
          server == null ||
          server.MachParams == null ||
          server.ConnectState != ConnectStates.Connected)
      {
        ClearData(dgv);
        return false;
      }

      // Собираем список приводов в порядке вывода параметров в dgv  
      List<Int32> driveIndsList = null;
      try
      {
        // Without a channel that has axes, all 32 drive indices 0..31 become columns; otherwise
        // only drives bound to the channel's axes are shown, in axis order.
        driveIndsList = new List<int>();
        if (actChannel == null || actChannel.AxesList == null || actChannel.AxesList.GetCount() <= 0)
        {
          // выводим все
          for (Int32 i = 0; i < 32; i++)
          {
            driveIndsList.Add(i);
          }
        }
        else
        {
          // выводим по каналу
          foreach (AbstractAxis axis in actChannel.AxesList)
          {
            // Axes with a negative DriveIndex have no drive and get no column.
            if (axis != null && axis.DriveIndex >= 0)
              driveIndsList.Add(axis.DriveIndex);
          }
        }
      }
      catch
      {
        ClearData(dgv);
        return false;
      }

      // A channel whose axes all lack drives yields an empty list, and the grid is cleared rather
      // than left with stale columns.
      if (driveIndsList.Count <= 0)
      {
        ClearData(dgv);
        return false;
      }

      Int32 parCnt = 3; // 3 - параметры , которые выводятся по оси.
      // Eight home positions times six rows each (axis, drive, used, physical, discrete, blank)
      // gives 8 * (3 + 3) = 48 rows.
      Int32 rowsCnt = 8 * (3 + parCnt);
      // The grid is rebuilt when the column or row count differs, or when any column's Tag
      // holds a drive index other than the one now expected at that position.
      if (dgv.Columns.Count != driveIndsList.Count ||
          dgv.RowCount != rowsCnt)
      {
        equal = false;
      }
      // Checked only while the counts match; a column whose Tag is missing or holds another drive
      // index forces a rebuild.
      for (Int32 i = 0; equal && i < driveIndsList.Count; i++)
      {
        if (!(dgv.Columns[i].Tag is Int32) || (Int32)dgv.Columns[i].Tag != driveIndsList[i])
        { equal = false; }
      }

      // информация изменилась
      if (!equal)
      {
        // The grid is emptied first so that the new columns and rows are built from scratch rather
        // than appended.
        ClearData(dgv);

        DataGridViewTextBoxColumn column = null;
        // формируем колонки - по количеству выводимых драйвов.
        foreach (Int32 iDriveInd in driveIndsList)
        {
          try
          {
            column = new DataGridViewTextBoxColumn();
            // InternalUpdateDataOnly casts this Tag back to Int32 to find the drive, so every
            // column must be created here.
            column.Tag = iDriveInd;

            // Cписки через ГУИ начинается с 1
            // делаем аналогичное в таблице

            column.HeaderText = (iDriveInd + 1).ToString();
            dgv.Columns.Add(column);
          }
          catch
          {
            return false;
          }
        }

        // формируем строки - по количеству выводимых параметров.
        DataGridViewRow row = null;
        DataGridViewCell[] cells = null;
        Int32 iRowInd = 0;
        Int32 iInd = 0;
        Int32 driveInd = 0;
        Int32 driveIndCnt = driveIndsList.Count;
        String hpTxt = "";

        // One block of six rows per home position; iRow doubles as the home-position index stored
        // in each CellProp.
        for (Int32 iRow = 0; iRow < 8; iRow++)
        {
          try
          {
            // Row labels count from 1, so home position 0 is labelled with 1.
            hpTxt = (iRow + 1).ToString() + " ДП";


            row = new DataGridViewRow();
            row.ReadOnly = true; // на строку заголовков не действует.
            row.HeaderCell.Value = hpTxt + " Ось";

            // A fresh array is needed for each row because AddRange puts these cell objects into
            // that row.
            cells = new DataGridViewCell[driveIndsList.Count];

            for (iInd = 0; iInd < driveIndCnt; iInd++)
            {
              driveInd = driveIndsList[iInd];
              CellProp cp = new CellProp(TypeOfCell.AxParam, iRow, driveInd);

              // не обязательно создавать для каждой ячейки свой объект, сделано в целях миграции кода. Можно просчитывать значения в хелпере
              cells[iInd] = new DataGridViewTextBoxCell();
              cells[iInd].Tag = cp;
            }
            row.Cells.AddRange(cells);
            iRowInd = dgv.Rows.Add(row);
            // Each added row is set to the template height.
            dgv.Rows[iRowInd].Height = dgv.RowTemplate.Height;

            // данные по приводу
            row = new DataGridViewRow();
            row.ReadOnly = true; // на строку заголовков не действует.
            row.HeaderCell.Value = hpTxt + " Привод";

            cells = new DataGridViewCell[driveIndsList.Count];

            for (iInd = 0; iInd < driveIndCnt; iInd++)
            {
              driveInd = driveIndsList[iInd];
              CellProp cp = new CellProp(TypeOfCell.DriveParam, iRow, driveInd);
              cells[iInd] = new DataGridViewTextBoxCell();
              cells[iInd].Tag = cp;
            }
            row.Cells.AddRange(cells);
            iRowInd = dgv.Rows.Add(row);
            dgv.Rows[iRowInd].Height = dgv.RowTemplate.Height;

            // данные по оси на одной опорной точке (на один привод)

            // Используется / не испоьзуется ОТ
            row = new DataGridViewRow();
            row.ReadOnly = true; // на строку заголовков не действует.
            row.HeaderCell.Value = hpTxt + " Исп.";

            cells = new DataGridViewCell[driveIndsList.Count];
            for (iInd = 0; iInd < driveIndCnt; iInd++)
            {
              driveInd = driveIndsList[iInd];
              CellProp cp = new CellProp(TypeOfCell.HpUsed, iRow, driveInd);

              // не обязательно создавать для каждой ячейки свой объект, сделано в целях миграции кода. Можно просчитывать значения в хелпере
              cells[iInd] = new DataGridViewCheckBoxCell();
              cells[iInd].Tag = cp;
            }
            row.Cells.AddRange(cells);
            iRowInd = dgv.Rows.Add(row);
            dgv.Rows[iRowInd].Height = dgv.RowTemplate.Height;

            // Физическое значение в точке
            row = new DataGridViewRow();
            row.ReadOnly = true; // на строку заголовков не действует.
            row.HeaderCell.Value = hpTxt + " Физ.знач.";

            cells = new DataGridViewCell[driveIndsList.Count];
            for (iInd = 0; iInd < driveIndCnt; iInd++)
            {
              driveInd = driveIndsList[iInd];
              CellProp cp = new CellProp(TypeOfCell.HpPhysVal, iRow, driveInd);

              cells[iInd] = new DataGridViewTextBoxCell();
              cells[iInd].Tag = cp;
            }
            row.Cells.AddRange(cells);
            iRowInd = dgv.Rows.Add(row);
            dgv.Rows[iRowInd].Height = dgv.RowTemplate.Height;

            // Значение в дискретах на привод
            row = new DataGridViewRow();
            row.ReadOnly = true; // на строку заголовков не действует.
            row.HeaderCell.Value = hpTxt + " Дискр.";

            cells = new DataGridViewCell[driveIndsList.Count];
            for (iInd = 0; iInd < driveIndCnt; iInd++)
            {
              driveInd = driveIndsList[iInd];
              CellProp cp = new CellProp(TypeOfCell.HpDrvVal, iRow, driveInd);

              cells[iInd] = new DataGridViewTextBoxCell();
              cells[iInd].Tag = cp;
            }
            row.Cells.AddRange(cells);
            iRowInd = dgv.Rows.Add(row);
            dgv.Rows[iRowInd].Height = dgv.RowTemplate.Height;

            // пустая строка
            row = new DataGridViewRow();
            row.ReadOnly = true; // на строку заголовков не действует.
            row.HeaderCell.Value = "";

            cells = new DataGridViewCell[driveIndsList.Count];
            for (iInd = 0; iInd < driveIndCnt; iInd++)
            {
              driveInd = driveIndsList[iInd];
              // The blank separator row still gets tagged cells so that UpdateCellValue can blank
              // them and make them read-only.
              CellProp cp = new CellProp(TypeOfCell.HpEmpty, iRow, driveInd);

              cells[iInd] = new DataGridViewTextBoxCell();
              cells[iInd].Tag = cp;
            }
            row.Cells.AddRange(cells);
            iRowInd = dgv.Rows.Add(row);
            dgv.Rows[iRowInd].Height = dgv.RowTemplate.Height;
          }
          catch
          {
            return false;
          }
        }

        // Puts the current cell at the top-left after a rebuild; this needs at least one row and
        // one column, which the checks above ensure.
        dgv.CurrentCell = dgv.Rows[0].Cells[0];
      }

      // Обновляем наполнение таблици - повторяем вызов из иного метода, чтобы не дублировать код.
      UpdateDataOnly(dgv, server);
      // True means the grid matched or was rebuilt and then refilled; false means it was cleared
      // or a build step threw.
      return true;
    }

    /// <summary>
    /// Wraps the refill so that any exception from the server data or the grid is swallowed;
    /// callers get no error signal.
    /// </summary>
    public static void UpdateDataOnly(
      DataGridView dgv, AbstractServer server)
    {
      try
      {
        InternalUpdateDataOnly(dgv, server);
      }
      catch
      { }
    }
    /// <summary>
    /// Refills every tagged cell column by column; this relies on UpdateData having set an Int32
    /// Tag on each column.
    /// </summary>
    public static void InternalUpdateDataOnly(
      DataGridView dgv, AbstractServer server)
    {
      Boolean enable = true;
      if (dgv == null ||
          server == null ||
          server.MachParams == null)
      { return; }
      // When disconnected, the values are still shown, but every cell is passed disable_data so
      // that none can be edited.
      if (server.ConnectState != ConnectStates.Connected)
      { enable = false; }

      Int32 rowsCnt = dgv.RowCount;
      Int32 iRow = 0;
      Int32 colCnt = dgv.Columns.Count;
      Int32 iCol = 0;
      DriveMachParam_t driveMachPar;
      Int32 driveInd = 0;
      AbstractAxis axis = null;

      // Stops without touching the grid when there are fewer drive parameter entries than columns.
      if (server.MachParams.Data.DriveMachParam == null ||
          server.MachParams.Data.DriveMachParam.Length < colCnt)
      {
        return;
      }

      for (iCol = 0; iCol < colCnt; iCol++)
      {
        driveInd = (Int32)dgv.Columns[iCol].Tag;
        driveMachPar = server.MachParams.Data.DriveMachParam[driveInd];

        // A negative axis_index means the drive has no axis, and AxParam cells then show empty
        // text.
        if (server.AxesList != null && driveMachPar.axis_index >= 0)
        {
          axis = server.AxesList.GetAt(driveMachPar.axis_index);
        }
        else
        { axis = null; }

        for (iRow = 0; iRow < rowsCnt; iRow++)
        {
          try
          {
            // Exceptions are caught per cell, so one bad cell does not stop the rest of the column
            // from refreshing.
            UpdateCellValue(server, dgv[iCol, iRow], axis, !enable);
          }
          catch
          { }
        }
      }
      // Forces a repaint so that colour and read-only changes show at once.
      dgv.Invalidate();
      return;
    }
    /// <summary>
    /// Computes one cell's value, whether it can be edited, and its background colour from the
    /// CellProp in its Tag; disable_data starts as the caller's flag and can only be turned on
    /// here.
    /// </summary>
    public static void UpdateCellValue(
      AbstractServer server, DataGridViewCell cell, AbstractAxis axis, Boolean disable_data)
    {
      if (cell == null || server.MachParams.DataHolder == null)
      { return; }

      CellProp cp = cell.Tag as CellProp;
      if (cp == null)
      { return; }

      Int32 driveInd = cp.driveIndex;
      Int32 hpInd = cp.hpIndex;
      Object cellVal = null;
      String text = "";

      // Slave drives (non-zero master number) never get editable cells, even when connected.
      if (server.MachParams.DataHolder.Drives[driveInd].MasterDrvNum != 0)
      { disable_data = true; } // не мастер

      switch (cp.typeOfCell)
      {
        // Axis row text example: an axis on channel 2 gives its name followed by ", ch.2", and an
        // axis with no channel gives ", no ch.".
        case TypeOfCell.AxParam:
        {
          disable_data = true;
          if (axis != null)
          {
            text += axis.Name;
            if (axis.Channel == null)
            { text += ", no ch."; }
            else
            { text += ", ch." + axis.Channel.Number.ToString(); }
          }
          cellVal = text;
          break;
        }
        case TypeOfCell.DriveParam:
        {
          disable_data = true;
          // Example: drive index 2 that is a master shows "dr 3, <type>, M"; the same drive under
          // master 1 shows "dr 3, <type>, SL(1SL)".
          text += "dr " + (driveInd + 1).ToString() + ", ";
          text += EnumUtilities.GetDevHandlerString(server.MachParams.DataHolder.Drives[driveInd].DrvType);
          if (server.MachParams.DataHolder.Drives[driveInd].MasterDrvNum == 0)
          { text += ", M"; }
          else
          {
            text += ", SL(";
            text += server.MachParams.DataHolder.Drives[driveInd].MasterDrvNum.ToString();
            text += "SL)";
          }
          cellVal = text; 
          break;
        }
        case TypeOfCell.HpUsed:
        {
          if (server.MachParams.DataHolder.Drives[driveInd].HomePositions[hpInd].Used)
          {
            cellVal = true;
          }
          else
          {
            cellVal = false;
          }
          break;
        }
        // Shown with three decimals, so the text comparison below sees a change only when those
        // digits change.
        case TypeOfCell.HpPhysVal:
        {
          cellVal = server.MachParams.DataHolder.Drives[driveInd].HomePositions[hpInd].PhysPosition.ToString("F3");
          break;
        }
        case TypeOfCell.HpDrvVal:
        {
          cellVal = server.MachParams.DataHolder.Drives[driveInd].HomePositions[hpInd].Position.ToString();
          break;
        }
        case TypeOfCell.HpEmpty:
        {
          cellVal = "";
          disable_data = true;
          break;
        }
        default:
        {
          return;
        }
      }

      // присвоение значения
      if (cell.Value == null || cell.FormattedValue==null || cell.FormattedValue.ToString() != cellVal.ToString())
      {
        // The value is set only when its text differs, which keeps each refresh from raising the
        // grid's CellValueChanged event and rewriting unchanged cells.
        cell.Value = cellVal;
      }

      // блокировка редактирования / установка возможности редактирования
      if (disable_data)
      {
        // Пустые ячейки/ячейки заголовка
        if (!cell.ReadOnly)
        { cell.ReadOnly = true; }
      }
      else
      {
        // Активные поля для конкретного привода
        if (cell.ReadOnly)
        { cell.ReadOnly = false; }
      }

      // Read-only cells get the control colour and editable cells get the window colour;
      // home-position rows then override this below.
      System.Drawing.Color backCol;

      // выставление цвета фона ячейки: выбор между цветом ячейки данных и цветом контрола
      if (cell.ReadOnly)
      { backCol = System.Drawing.SystemColors.Control; }
      else
      { backCol = System.Drawing.SystemColors.Window; }

      switch (cp.typeOfCell)
      {
        case TypeOfCell.HpUsed:
        case TypeOfCell.HpPhysVal:
        case TypeOfCell.HpDrvVal:
        {
          // неиспользуемая опорная точка выводится цветом контрола
          if (!server.MachParams.DataHolder.Drives[driveInd].HomePositions[hpInd].Used)
          { backCol = System.Drawing.SystemColors.Control; }
          else
          { backCol = System.Drawing.SystemColors.Window; }
          
          // An unused home position is shaded even when it can be edited, and read-only always
          // wins, so only used, editable points get the window colour.
          if (cell.ReadOnly)
          { backCol = System.Drawing.SystemColors.Control; }

          break;
        }
      }
      // Style is written only on a real change, to avoid needless style updates on every refresh.
      if (cell.Style.BackColor != backCol)
      { cell.Style.BackColor = backCol; }
    }


    /*---------------------------------------------------------------------------------------*\
    Description:
    Очистка таблицы датаГрида ---требуется для смены набора каналов / кол-ва осей или кол-ва 
    определенных в системе приводов.
    \*---------------------------------------------------------------------------------------*/
    public static void ClearData(DataGridView dgv)
    {
      if (dgv == null)
      { return; }

      // Rows are dropped before columns; UpdateData relies on both counts being zero before it
      // rebuilds.
      dgv.RowCount = 0;
      dgv.ColumnCount = 0;
    }



    /*---------------------------------------------------------------------------------------*\
    Description:
    Обработчик нажатия на ячейку параметра для кнопки Use. Если имеет место нажатие, то признак
    использования опорной точки переключается, сохраняем параметр в server.
    \*---------------------------------------------------------------------------------------*/
    public static void CellContentClick(AbstractServer server, DataGridView dgv, DataGridViewCellEventArgs e)
    {
      // Handles clicks on check-box content; it returns quietly for any cell that is not an
      // editable HpUsed cell, and any exception is swallowed.
      CellProp cp = null;
      try
      {
        cp = dgv[e.ColumnIndex, e.RowIndex].Tag as CellProp; // проверяем, что это нужная ячейка - тег, проверяем ячейка - переменна

        if (cp == null)
        { return; }
        // The drive index must lie inside the drive parameter array before it is used to index
        // into it.
        if (server == null || server.MachParams == null || 
          server.MachParams.Data.DriveMachParam == null || server.MachParams.Data.DriveMachParam.Length <= cp.driveIndex)
        { return; }

        if (cp.typeOfCell == TypeOfCell.HpUsed)
        {
          if (server.MachParams.Data.DriveMachParam[cp.driveIndex].HomePositions == null ||
              server.MachParams.Data.DriveMachParam[cp.driveIndex].HomePositions.Length <= cp.hpIndex)
          { return; }
          // Read-only check boxes (disconnected, slave drive, or header rows) are ignored, so
          // those flags cannot be toggled.
          if (dgv[e.ColumnIndex, e.RowIndex].ReadOnly)
          { return; }

          // The raw flag is flipped between 0 and 1 in Data.DriveMachParam; the grid shows the new
          // state only after the next refresh reads HomePositions[].Used.
          if (server.MachParams.Data.DriveMachParam[cp.driveIndex].HomePositions[cp.hpIndex]._used == 0)
          {
            server.MachParams.Data.DriveMachParam[cp.driveIndex].HomePositions[cp.hpIndex]._used = 1;
          }
          else
          {
            server.MachParams.Data.DriveMachParam[cp.driveIndex].HomePositions[cp.hpIndex]._used = 0;
          }
          // ApplyChanges is called after every toggle of an editable cell.
          server.MachParams.ApplyChanges();
        }
      }
      catch
      { 
      }
    }


    /*---------------------------------------------------------------------------------------*\
    Description:
    Обработка события измения значения ячейки и последующего принятия этого значения. 
    \*---------------------------------------------------------------------------------------*/
    public static void CellValueChanged(AbstractServer server, DataGridView dgv, DataGridViewCellEventArgs e)
    {
      // Accepts an edited physical or discrete home-position value, converts it to an integer
      // position, and applies it only when it differs from the stored one.
      if (server == null || server.MachParams == null || server.ConnectState != ConnectStates.Connected)
      { return; }
      DataGridViewCell cell = null;
      CellProp cp = null;
      Int32 gettedIntValue = 0;
      Double gettedDoubleValue = 0;
      DriveMachParamHolder driveHolder;
      Boolean valueIsNew = false;
      try
      {
        cell = dgv[e.ColumnIndex, e.RowIndex];
        if (cell == null)
        { return; }
        cp = cell.Tag as CellProp; // получаем свойства ячейки - по нужному свойству определяем ячейку
        if (cp == null)
        { return; }

        if (server.MachParams.Data.DriveMachParam == null ||
            server.MachParams.Data.DriveMachParam.Length <= cp.driveIndex)
        { return; }

        // Needed only for the physical-value case, which divides by its GetPosDiscr(true) result.
        driveHolder = server.MachParams.DataHolder.Drives[cp.driveIndex];
        switch (cp.typeOfCell)
        {
          case TypeOfCell.HpPhysVal:
          {
            // Text that does not parse as a number is ignored; the stored position stays unchanged
            // and nothing is applied.
            if (!Double.TryParse((String)cell.EditedFormattedValue, out gettedDoubleValue))
            { return; } // значение не запарсилось.
            // Посчитать во внутренней ед. измерения.
            gettedIntValue = (Int32)Math.Ceiling((gettedDoubleValue / driveHolder.GetPosDiscr(true) - 0.5));

            // Writes go to _NcMachParam_t, while the guard above checks Data.DriveMachParam for
            // the length.
            if (server.MachParams._NcMachParam_t.DriveMachParam[cp.driveIndex].HomePositions[cp.hpIndex]._pos != gettedIntValue)
            {
              valueIsNew = true;
              server.MachParams._NcMachParam_t.DriveMachParam[cp.driveIndex].HomePositions[cp.hpIndex]._pos = gettedIntValue;
            }
            break;
          }
          case TypeOfCell.HpDrvVal:
          {
            // The discrete value is stored exactly as typed; a non-integer entry is ignored.
            if (!Int32.TryParse((String)cell.EditedFormattedValue, out gettedIntValue))
            { return; } // значение не запарсилось.

            if (server.MachParams._NcMachParam_t.DriveMachParam[cp.driveIndex].HomePositions[cp.hpIndex]._pos != gettedIntValue)
            {
              valueIsNew = true;
              server.MachParams._NcMachParam_t.DriveMachParam[cp.driveIndex].HomePositions[cp.hpIndex]._pos = gettedIntValue;
            }
            break;
          }
          default:
          {
            return;
          }
        }
      }
      catch
      {
        return;
      }
      // ApplyChanges runs only after a real change, so re-entering the same value sends nothing.
      if (!valueIsNew)
      { return; }

      server.MachParams.ApplyChanges();
    }
  }
}
