/*
 * A WinForms panel that measures NC cycle times by polling a connected client on a 500 ms timer.
 * Start copies the form settings into the _start_* fields and enters WaitForEvent. Each timer tick
 * then runs CheckData, which dispatches by measurement kind to a channel-version check, an
 * axis-coordinate edge check or a plain per-tick check. Those checks step a first-cycle state
 * machine (Init, WaitForFirstRunState, WaitForFirstData, WaitForFirstCycle) to time one full
 * cycle, seed the minimum and maximum, and switch to Run. From then on each detected event goes
 * through Event, which applies the multiplicity counter and updates the statistics kept in the
 * shared fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using PcNcCommClient;
using EvvaVo;

namespace WinNcTestApp
  {
  /// <summary>
  /// Прибор измерения времени цикла ЧПУ по изменению состояния канала, координат оси или по циклическому опросу
  /// </summary>
  public class CycleTimeTestControl : UserControl
    {
    /// <summary>
    /// Sets the form defaults: the first trigger kind, the output pane shown instead of the options
    /// list, option positions 3 and 4 checked, and status refresh on. If any of this throws, the
    /// control is left in Error and the final switch to Ready is skipped.
    /// </summary>
    public CycleTimeTestControl()
      {
      InitializeComponent();
      try
        {
        comboBox_Trigger_Kind.SelectedIndex = 0;//деф. событие - изменение сост. канала
        textBox_Output.Visible = true;
        checkedListBox_Options.Visible = false;
        checkedListBox_Options.SetItemChecked(3, true);//деф. нажат выбор "Показывать все сообщения (иначе только ошибки)"
        checkedListBox_Options.SetItemChecked(4, true);//деф. нажат выбор "Использовать время ядра в мкс"
        checkBox_update_status.Checked = true;
        }
      catch
        {
        SetState(CycleTimeTestStates.Error);
        return;
        }
      SetState(CycleTimeTestStates.Ready);
      }

    /// <summary>
    /// Changed only through SetState, which ignores repeated values and stamps _start_dt on
    /// entering Run.
    /// </summary>
    protected CycleTimeTestStates _state;
    /// <summary>
    /// Current client; null means no source, and every check path returns early on it.
    /// </summary>
    protected AbstractCommClient _client;

    //Время запуска сеанса измерений
    protected DateTime _start_dt = DateTime.Now;
    //Минимальный цикл и когда достигнут
    protected DateTime _min_dt = DateTime.Now;
    //Максимальный цикл и когда достигнут
    protected DateTime _max_dt = DateTime.Now;

    //Источник состояний, применяется для получения списка каналов и осей
    //Внимание! предыдущий ресурс не надо Finalize! Это выполняет основная форма
    public void SetServer(AbstractCommClient client)
      {
      // Moving the handler from the old client to the new one keeps repeated calls from stacking
      // handlers on the same client; a null client just unsubscribes. Exceptions here are
      // swallowed, and the state still follows whether _client ended up null.
      try
        {
        if (_client != null)
          _client.ChangeConnectState -= _client_ChangeConnectState;
        _client = client;
        if (_client != null)
          _client.ChangeConnectState += _client_ChangeConnectState;
        }
      catch { }
      if (_client != null)
        {
        //Источник задан - прибор готов
        SetState(CycleTimeTestStates.Ready);
        }
      else
        {
        SetState(CycleTimeTestStates.Unknown);
        }
      }

    /// <summary>
    /// Only ConnectInProgress and Connected keep the client; any other state goes through
    /// SetServer(null), which drops the subscription and puts the control in Unknown.
    /// </summary>
    private void _client_ChangeConnectState(object sender, ChangeConnectStateArgs args)
      {
      ConnectStates state = args.state;
      switch (state)
        {
        case ConnectStates.ConnectInProgress:
        case ConnectStates.Connected:
          break;

        //Сброс соединения
        default:
          SetServer(null);
          break;
        }
      }

    ///////////////////////////////////////////////////////                      
    //Возвращает интересующий канал (или нуль) - свойство
    public AbstractChannel Channel
      {
      // The spinner is 1-based, so value 1 maps to list index 0. Returns null when not connected,
      // when a list is missing, or when GetAt throws.
      get
        {
        try
          {
          if (_client == null || (_client.ConnectState != ConnectStates.Connected) ||
            _client.NcFunctions == null || _client.ChanList == null)
            return null;
          return _client.ChanList.GetAt((int)numericUpDown_chanNum.Value - 1);
          }
        catch
          {
          return null;
          }
        }
      }

    //Возвращает интересующую ось (или нуль) - свойство
    public AbstractAxis Axis
      {
      // Same rules as Channel: the 1-based axis spinner maps to index value - 1, and null comes
      // back on any missing piece or exception.
      get
        {
        try
          {
          if (_client == null || (_client.ConnectState != ConnectStates.Connected) ||
            _client.NcFunctions == null ||
            _client.AxesList == null)
            return null;
          return _client.AxesList.GetAt((int)numericUpDown_AxNum.Value - 1);
          }
        catch
          {
          return null;
          }
        }
      }

    public CycleTimeTestStates State
      {
      get { return _state; }
      }
    //Свойства для получения настроек прибора
    public CycleTimeTestOptions Options
      {
      // Builds flags from the checked positions: position i adds bit 1<<i, so with positions 3 and
      // 4 checked the result is 8 | 16 = 24. Returns None before the window handle exists or when
      // nothing is checked.
      get
        {
        if (IsHandleCreated == false)
          return CycleTimeTestOptions.None;
        CycleTimeTestOptions res = CycleTimeTestOptions.None;
        if (checkedListBox_Options.CheckedIndices.Count <= 0)
          return CycleTimeTestOptions.None;
        try
          {
          foreach (int item in checkedListBox_Options.CheckedIndices)
            {
            res = (CycleTimeTestOptions)((uint)res | (uint)(1 << item));
            }
          }
        catch
          {
          return CycleTimeTestOptions.None;
          }
        return res;
        }
      }

    public CycleTimeTestKind TestKind
      {
      // A combo position maps to the kind value position + 1, so the first entry gives 1 and no
      // selection (-1) gives None.
      get
        {
        if (IsHandleCreated == false)
          return CycleTimeTestKind.None;
        try
          {
          if (comboBox_Trigger_Kind.SelectedIndex < 0)
            return CycleTimeTestKind.None;
          return (CycleTimeTestKind)(comboBox_Trigger_Kind.SelectedIndex + 1);
          }
        catch
          {
          return CycleTimeTestKind.None;
          }
        }
      }

    //Для получения значения равномерности
    public uint CycleTolerance
      {
      // Reads the tolerance spinner, which the designer limits to 1..10000; 0 comes back only
      // before the handle exists or on an exception.
      get
        {
        if (IsHandleCreated == false)
          return 0;
        try
          {
          return (uint)numericUpDown_delta.Value;
          }
        catch
          {
          return 0;
          }
        }
      }

    //Для получения количества сработавших событий перед регистрацией цикла
    public uint EvCounter
      {
      // Multiplicity: how many detected events make up one recorded cycle. The spinner minimum is
      // 1.
      get
        {
        if (IsHandleCreated == false)
          return 0;
        try
          {
          return (uint)numericUpDown_EventCounter.Value;
          }
        catch
          {
          return 0;
          }
        }
      }

    /// <summary>
    /// Counts recorded cycles, not raw events: with multiplicity 3 it grows once per three events.
    /// </summary>
    protected ulong _ev_counter = 0;
    public ulong RunCyclesCounter
      {
      get { return _ev_counter; }
      }

    public double Level
      {
      // Parsed with the current culture; text that does not parse gives 0 rather than an error.
      get
        {
        if (IsHandleCreated == false)
          return 0;
        try
          {
          double res = 0;
          if (!double.TryParse(textBox_AxLevel.Text, out res))
            return 0;
          return res;
          }
        catch
          {
          return 0;
          }
        }
      }

    //Для получения гистерезиса
    public double Hysteresis
      {
      // Same parsing rule as Level: unparsable text yields a hysteresis of 0.
      get
        {
        if (IsHandleCreated == false)
          return 0;
        try
          {
          double res = 0;
          if (!double.TryParse(textBox_hysteresis.Text, out res))
            return 0;
          return res;
          }
        catch
          {
          return 0;
          }
        }
      }


    //Если другое сост. то другие действия со статусами
    protected void SetState(CycleTimeTestStates state)
      {
      // Setting the same state again does nothing, so _start_dt is stamped only on a real
      // transition into Run. All check paths enter Run after the first full cycle, so elapsed time
      // counts from there.
      if (_state == state)
        return;
      if (state == CycleTimeTestStates.Run)
        {
        _start_dt = DateTime.Now;
        }
      _state = state;
      }

    //Методы вывода строк в выходное окно
    public void AddStringToOutput(string text)
      {
      // From another thread the append is queued with BeginInvoke and the caller does not wait; on
      // the UI thread it runs directly.
      if (this.InvokeRequired)
        {
        DlgString dlg = new DlgString(InternalAddStringToOutput);
        BeginInvoke(dlg, new object[] { text });
        }
      else
        InternalAddStringToOutput(text);
      }

    //Добавляет перед записью константу Now.ToString() и " "
    public void AddTimedStringToOutput(string text)
      {
      //Системное время, оно всегда правильное (в отличие от времени цикла)
      text = DateTime.Now.ToString() + " " + text;
      AddStringToOutput(text);
      }

    //Текст окна ограничивается, при переполнении начало сбрасывается
    public void InternalAddStringToOutput(string text)
      {
      if (IsHandleCreated == false)
        return;
      text += "\r\n";
      // Caps the output: once the text passes 65536 characters, the first 1024 are cut and a
      // marker line is put in front before the new line is appended. For a 65600-character buffer
      // that leaves 64576 old characters plus the marker and the new text.
      string res = textBox_Output.Text;
      //Если текст слишком длинный, то сбросить в начале
      if (!string.IsNullOrEmpty(res) && res.Length > 65536)
        res = "Начало сброшено\r\n" + res.Substring(1024);
      textBox_Output.Text = res + text;
      //Установка позиции в конец текста
      textBox_Output.Select(textBox_Output.Text.Length, textBox_Output.Text.Length);
      textBox_Output.ScrollToCaret();
      }

    public void SetStatusString(string text)
      {
      // Same marshalling as AddStringToOutput, but the status box is replaced, not appended.
      if (this.InvokeRequired)
        {
        DlgString dlg = new DlgString(InternalSetStatusString);
        BeginInvoke(dlg, new object[] { text });
        }
      else
        InternalSetStatusString(text);
      }

    //Метод установки строки статуса работы
    protected void InternalSetStatusString(string text)
      {
      if (IsHandleCreated == false)
        return;
      textBox_Status.Text = text;
      }

    //Метод очистки выходного окна
    private void button_ClearOutput_Click(object sender, EventArgs e)
      {
      textBox_Output.Text = "";
      }

    private void button_Start_Click(object sender, EventArgs e)
      {
      // Refuses to start without a live connection. The form values are copied into the _start_*
      // fields, so edits made on the form during a session do not change the running measurement.
      if ((_client == null) || (_client.ConnectState != ConnectStates.Connected) || _client.NcFunctions == null)
        {
        AddTimedStringToOutput("Нет соединения или сервер не готов");
        return;
        }
      _start_options = Options;
      _start_ev_counter = EvCounter;
      _start_kind = TestKind;
      switch (TestKind)
        {
        case CycleTimeTestKind.UseChanState:
          _start_channel = Channel;
          // A missing channel or axis is reported but does not block the start; the check methods
          // then return early on every tick while _start_channel or _start_ax is null.
          if (_start_channel == null)
            {
            AddTimedStringToOutput("Нет подходящего канала");
            }
          break;

        case CycleTimeTestKind.UseAnyAxCoordCh:
          _start_ax = Axis;
          if (_start_ax == null)
            {
            AddTimedStringToOutput("Нет подходящей оси");
            }
          _start_ax_level = Level;
          break;

        case CycleTimeTestKind.UseUpAxCoordCh:
          _start_ax = Axis;
          if (_start_ax == null)
            {
            AddTimedStringToOutput("Нет подходящей оси");
            }
          _start_ax_level = Level;
          _start_hysteresis = Hysteresis;
          // Rising edge: the threshold starts below the level (level 10, hysteresis 0.5 gives
          // 9.5), so the axis must first drop under 9.5 before the 10.5 edge is armed. With
          // hysteresis 0 the threshold equals the level and is armed at once.
          _hysteresis_level = _start_ax_level - _start_hysteresis;
          break;

        case CycleTimeTestKind.UseDownAxCoordCh:
          _start_ax = Axis;
          if (_start_ax == null)
            {
            AddTimedStringToOutput("Нет подходящей оси");
            }
          _start_ax_level = Level;
          _start_hysteresis = Hysteresis;
          // Falling edge mirrors this: level 10 and hysteresis 0.5 give 10.5, which must be
          // exceeded before the 9.5 edge is armed.
          _hysteresis_level = _start_ax_level + _start_hysteresis;
          break;

        case CycleTimeTestKind.UseTimeCycle:
          // The polling kind also forces percent tolerance into the copied options.
          _start_options |= CycleTimeTestOptions.UseTimePercent;
          break;
        }
      //Запуск только для поддерживаемых типов измерений
      switch (_start_kind)
        {
        // Only the channel kind and the three axis kinds reach Reset and WaitForEvent. Any other
        // kind, the polling one included, is reported and leaves the state unchanged.
        case CycleTimeTestKind.UseChanState:
        case CycleTimeTestKind.UseAnyAxCoordCh:
        case CycleTimeTestKind.UseUpAxCoordCh:
        case CycleTimeTestKind.UseDownAxCoordCh:
          Reset();
          SetState(CycleTimeTestStates.WaitForEvent);
          break;

        default:
          AddTimedStringToOutput("Неподходящий тип измерений");
          return;
        }
      return;
      }

    /// <summary>
    /// Returns the first-cycle machine to Init and zeroes the counters and min/max. The start
    /// stamps and the hysteresis threshold are left as they are; Start recomputes the threshold.
    /// </summary>
    private void Reset()
      {
      _prevChanState = (ChannelStates)0;
      _firstCycleState = CycleStates.Init;
      _ev_counter = 0;
      _temp_ev_counter = 0;
      _min_cycle_mks = 0;
      _max_cycle_mks = 0;
      }

    private void button_Stop_Click(object sender, EventArgs e)
      {
      // Stop discards the statistics before going to Ready, so the status lines show zero cycles
      // and zero min/max afterwards.
      Reset();
      SetState(CycleTimeTestStates.Ready);
      }

    //Отображение видимости
    private void button_Options_Click(object sender, EventArgs e)
      {
      // The output box and the options list share the same area; the button swaps which one is
      // visible and renames itself to name the other.
      if (textBox_Output.Visible)
        {
        textBox_Output.Visible = false;
        checkedListBox_Options.Visible = true;
        button_Options.Text = "Окно \"Выход\"";
        }
      else
        {
        textBox_Output.Visible = true;
        checkedListBox_Options.Visible = false;
        button_Options.Text = "Опции";
        }
      }

    //Опрос изменений на форме
    private void timer_polling_cycle_Tick(object sender, EventArgs e)
      {
      // Exceptions from either step are swallowed, so one bad poll does not stop the timer. The
      // status refresh runs only when CheckData returns true or throws, so outside a session this
      // tick does not rebuild the status line.
      try
        {
        if (CheckData() == false)
          return;
        }
      catch { }
      try
        {
        UpdateInfo();
        }
      catch { }
      return;
      }

    private void UpdateInfo()
      {
      //Здесь идёт обновление только основных данных регулярно
      if (InvokeRequired)
        {
        // Unlike the output methods, this path uses Invoke and waits for the UI thread. From the
        // timer tick it is already on that thread and calls directly.
        DlgVoid dlg = new DlgVoid(InternalUpdateInfo);
        Invoke(dlg, null);
        }
      else
        InternalUpdateInfo();
      }

    //Проверка данных по выбранному типу измерений
    private bool CheckData()
      {
      // Returns false when there is nothing to measure: no connection, a state other than
      // WaitForEvent or Run, or an unknown kind. True means a check method ran.
      if ((_client == null) || (_client.ConnectState != ConnectStates.Connected) || _client.NcFunctions == null)
        return false;
      if ((_state != CycleTimeTestStates.WaitForEvent) && (_state != CycleTimeTestStates.Run))
        return false;
      switch (_start_kind)
        {
        case CycleTimeTestKind.UseChanState:
          CheckChannelData();
          break;

        case CycleTimeTestKind.UseAnyAxCoordCh:
        case CycleTimeTestKind.UseUpAxCoordCh:
        case CycleTimeTestKind.UseDownAxCoordCh:
          CheckAxisData();
          break;

        case CycleTimeTestKind.UseTimeCycle:
          CheckTimeCycleData();
          break;

        default:
          return false;
        }
      if (_state == CycleTimeTestStates.Run)
        WatchDog();
      return true;
      }

    //Обобщенная функция считывания временной метки
    private ErrorCodes GetTimeMks(out ulong mks)
      {
      // mks starts at 0, so the early GenericError return yields 0.
      mks = 0;
      if ((_client == null) || (_client.NcFunctions == null))
        return ErrorCodes.GenericError;
      //Сначала выяснить, какое время использовать (драйвер, иначе Ядро)
      bool useDriverTime = false;//по умолчанию Ядро
      // The UseTimeMks bit in the copied options asks for the SERCOS driver clock; without it the
      // NC work time is used.
      if ((_start_options & CycleTimeTestOptions.UseTimeMks) == CycleTimeTestOptions.UseTimeMks)
        useDriverTime = true;//хочет драйвер
      //Проверить доступность драйвера
      int driverStatus = 0;
      bool isDriverOk = false;
      // The driver counts as usable only if the call succeeds and reports a status above zero.
      if (useDriverTime && _client.NcFunctions.IsDriverLoaded(NcDriverType.SERCOS, out driverStatus) == ErrorCodes.NoError && driverStatus > 0)
        isDriverOk = true;
      //Если хочет драйвер, а он не работает, то сбросить запрос на драйвер
      if (useDriverTime && !isDriverOk)
        {
        AddStringToOutput("Использование времени драйвера сброшено, поскольку драйвер недоступен");
        // Clearing the bit in _start_options makes the fallback last for the rest of the session.
        // The message is printed once, and later calls skip the driver query through the
        // short-circuit above.
        _start_options &= (~CycleTimeTestOptions.UseTimeMks);
        useDriverTime = false;
        }
      if (useDriverTime)
        return _client.NcFunctions.DriverGetKernelTime(NcDriverType.SERCOS, out mks);
      return _client.NcFunctions.GetNcWorkTimeMks(out mks);
      }

    private void CheckChannelData()
      {
      // Reads the channel state and its version number. A changed version is what marks a new
      // cycle here; the state itself only gates it.
      if ((_client == null) || (_client.ConnectState != ConnectStates.Connected) || _client.NcFunctions == null || _start_channel == null)
        return;
      if ((_state != CycleTimeTestStates.WaitForEvent) && (_state != CycleTimeTestStates.Run))
        return;
      ChannelStates chanstate = 0;
      int chanversion = 0;
      // A failed read is silently ignored and tried again on the next tick.
      if (_client.NcFunctions.GetChannelState(_start_channel.Number, out chanstate, out chanversion) != ErrorCodes.NoError)
        return;
      // An Error channel state ends the measurement in either WaitForEvent or Run.
      if (chanstate == ChannelStates.Error)
        {
        AddTimedStringToOutput("Обнаружено состояние канала Error");
        SetState(CycleTimeTestStates.Error);
        return;
        }
      if (_state == CycleTimeTestStates.WaitForEvent)
        {
        // _prevChanState is zero after Reset, so this branch drives the first-cycle machine, which
        // advances only on ticks where the channel is in Run.
        if (_prevChanState == 0)
          {
          if (chanstate != ChannelStates.Run)
            return;
          switch (_firstCycleState)
            {
            // Init remembers the current version as the baseline.
            case CycleStates.Init:
              _prevChanVersion = chanversion;
              _firstCycleState = CycleStates.WaitForFirstRunState;
              return;

            // One extra Run tick passes before the version is watched.
            case CycleStates.WaitForFirstRunState:
              _firstCycleState = CycleStates.WaitForFirstData;
              return;

            // The first version change after the baseline marks the start of the measured cycle.
            // The clocks are read before the version is stored, and a failed read moves to Error
            // through the Internal* helpers.
            case CycleStates.WaitForFirstData:
              if (_prevChanVersion == chanversion)
                return;
              //Сначала зафиксировать начальный момент
              if (InternalGetNcTime(out _start_cycle_dt) != ErrorCodes.NoError)
                return;
              if (InternalGetTimeMks(out _start_cycle_mks) != ErrorCodes.NoError)
                return;
              _prevChanVersion = chanversion;
              _firstCycleState = CycleStates.WaitForFirstCycle;
              return;

            case CycleStates.WaitForFirstCycle:
              if (_prevChanVersion == chanversion)
                return;
              _prevChanVersion = chanversion;//выполняется по-любому
              if (InternalGetNcTime(out _end_cycle_dt) != ErrorCodes.NoError)
                return;
              if (InternalGetTimeMks(out _end_cycle_mks) != ErrorCodes.NoError)
                return;
              // First full cycle: both differences become the initial min and max, and the end
              // stamps become the next start. For example, a start of 1000000 mks and an end of
              // 1500000 mks give 500000 mks as both min and max.
              _cycle_time = _end_cycle_dt - _start_cycle_dt;
              _cycle_mks = _end_cycle_mks - _start_cycle_mks;
              _start_cycle_dt = _end_cycle_dt;//Перенести на новое значение для более точного измерения следующего
              _start_cycle_mks = _end_cycle_mks;//Перенести на новое значение для более точного измерения следующего
              _min_cycle_mks = _cycle_mks;
              _min_dt = DateTime.Now;
              _max_cycle_mks = _cycle_mks;
              _max_dt = DateTime.Now;
              SetState(CycleTimeTestStates.Run);
              if ((_start_options & CycleTimeTestOptions.ShowAll) == CycleTimeTestOptions.ShowAll)
                {
                // The first cycle is logged only when ShowAll is set, with the microsecond span
                // and the absolute NC-time span.
                string msg = "1 цикл " + PcNcFormatUtilities.GetStringTimeFromMks(_cycle_mks, true);
                msg += ", абс. " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(_cycle_time);
                AddTimedStringToOutput(msg);
                }
              return;
            }
          }
        }
      //Дополнительная фиксация состояний
      if (_state == CycleTimeTestStates.Run)
        {
        if (chanstate == ChannelStates.Error)
          {
          AddTimedStringToOutput("Обнаружено состояние канала Error");
          SetState(CycleTimeTestStates.Error);
          return;
          }
        // In Run each version change is consumed, but only changes seen while the channel is in
        // Run call Event. Other changes still update the stored version.
        if (_prevChanVersion == chanversion)
          return;
        _prevChanVersion = chanversion;
        if (chanstate == ChannelStates.Run)
          Event();
        return;
        }
      }

    //Проверка испытаний по координатам оси
    //Срабатывает только если "после" по абсолютному значению отличается от "до"
    //Также тут нет версий, только состояние + верхний или нижний преход
    private void CheckAxisData()
      {
      if ((_client == null) || (_client.ConnectState != ConnectStates.Connected) || _client.NcFunctions == null || _start_ax == null)
        return;
      double axcoord = 0;
      // A failed coordinate read stops the measurement in Error, whereas a failed channel read is
      // just skipped until the next tick.
      if (_client.NcFunctions.GetAxisActPosValue(_start_ax.Index, out axcoord) != ErrorCodes.NoError)
        {
        AddTimedStringToOutput("Ошибка получения координат оси");
        SetState(CycleTimeTestStates.Error);
        return;
        }
      if (_state == CycleTimeTestStates.Run)
        {
        // An unchanged coordinate is not an event for any axis kind.
        if (_prevAxCoord == axcoord)
          return;
        switch (_start_kind)
          {
          case CycleTimeTestKind.UseAnyAxCoordCh:
            // Any-change kind: every tick with a changed coordinate is one event, so there is at
            // most one event per timer tick.
            Event();
            break;

          case CycleTimeTestKind.UseUpAxCoordCh:
            // The edge counts only when the axis rises past the upper threshold. The lower
            // threshold re-arms it, so the axis must fall back below the band before the next
            // edge counts. For example, with level 10 and hysteresis 0.5, the threshold goes 9.5,
            // then 10.5, then 9.5.
            if (_hysteresis_level >= _start_ax_level)
              {
              if (_prevAxCoord < _hysteresis_level && axcoord >= _hysteresis_level)
                {
                Event();
                _hysteresis_level = _start_ax_level - _start_hysteresis;
                }
              }
            else if (axcoord < _hysteresis_level)
              _hysteresis_level = _start_ax_level + _start_hysteresis;
            break;

          case CycleTimeTestKind.UseDownAxCoordCh:
            // Falling edge, mirrored: the edge counts only when the axis falls past the lower
            // threshold, and the upper threshold re-arms it.
            if (_hysteresis_level <= _start_ax_level)
              {
              if (_prevAxCoord > _hysteresis_level && axcoord <= _hysteresis_level)
                {
                Event();
                _hysteresis_level = _start_ax_level + _start_hysteresis;
                }
              }
            else if (axcoord > _hysteresis_level)
              _hysteresis_level = _start_ax_level - _start_hysteresis;
            break;
          }
        // The previous coordinate is updated on every changed tick, whether or not an edge
        // counted, so edges are judged between consecutive samples.
        _prevAxCoord = axcoord;
        return;
        }
      switch (_firstCycleState)
        {
        // Init stores the baseline coordinate, and the next tick is skipped, as in the channel
        // path.
        case CycleStates.Init:
          _prevAxCoord = axcoord;
          _firstCycleState = CycleStates.WaitForFirstRunState;
          return;

        case CycleStates.WaitForFirstRunState:
          _firstCycleState = CycleStates.WaitForFirstData;
          return;

        case CycleStates.WaitForFirstData:
          if (_prevAxCoord == axcoord)
            return;

          switch (_start_kind)
            {
            case CycleTimeTestKind.UseAnyAxCoordCh:
              break;

            case CycleTimeTestKind.UseUpAxCoordCh:
              // Before Run the edge is judged against the plain level, not the hysteresis
              // threshold. For the rising kind with level 10, a move from 9.8 to 10.1 starts the
              // cycle, while 10.1 to 10.4 only updates the previous value.
              if (_prevAxCoord < _start_ax_level && axcoord >= _start_ax_level)
                {
                break;
                }
              else
                {
                _prevAxCoord = axcoord;
                return;
                }

            case CycleTimeTestKind.UseDownAxCoordCh:
              if (_prevAxCoord > _start_ax_level && axcoord <= _start_ax_level)
                {
                break;
                }
              else
                {
                _prevAxCoord = axcoord;
                return;
                }

            default:
              _prevAxCoord = axcoord;
              return;
            }
          //Сюда доходит только сработавшее условие (остальные возвращают предыдущее значение)
          //Сначала зафиксировать начальный момент
          if (InternalGetNcTime(out _start_cycle_dt) != ErrorCodes.NoError)
            return;
          if (InternalGetTimeMks(out _start_cycle_mks) != ErrorCodes.NoError)
            return;
          _prevAxCoord = axcoord;
          _firstCycleState = CycleStates.WaitForFirstCycle;
          return;

        case CycleStates.WaitForFirstCycle:
          if (_prevAxCoord == axcoord)
            return;
          // A second crossing of the same kind ends the first cycle; non-crossing changes only
          // move the previous value.
          switch (_start_kind)
            {
            case CycleTimeTestKind.UseAnyAxCoordCh:
              break;

            case CycleTimeTestKind.UseUpAxCoordCh:
              if (_prevAxCoord < _start_ax_level && axcoord >= _start_ax_level)
                {
                break;
                }
              else
                {
                _prevAxCoord = axcoord;
                return;
                }

            case CycleTimeTestKind.UseDownAxCoordCh:
              if (_prevAxCoord > _start_ax_level && axcoord <= _start_ax_level)
                {
                break;
                }
              else
                {
                _prevAxCoord = axcoord;
                return;
                }

            default:
              _prevAxCoord = axcoord;
              return;
            }
          _prevAxCoord = axcoord;//выполняется в любом случае
          //Сюда доходит только сработавшее условие (остальные возвращают предыдущее значение)
          if (InternalGetNcTime(out _end_cycle_dt) != ErrorCodes.NoError)
            return;
          if (InternalGetTimeMks(out _end_cycle_mks) != ErrorCodes.NoError)
            return;
          // Same seeding as the channel path: the first cycle becomes both min and max, and its
          // end becomes the next start.
          _cycle_time = _end_cycle_dt - _start_cycle_dt;
          _cycle_mks = _end_cycle_mks - _start_cycle_mks;
          _start_cycle_dt = _end_cycle_dt;//Перенести на новое значение для более точного измерения следующего
          _start_cycle_mks = _end_cycle_mks;//Перенести на новое значение для более точного измерения следующего
          _min_cycle_mks = _cycle_mks;
          _max_cycle_mks = _cycle_mks;
          SetState(CycleTimeTestStates.Run);
          if ((_start_options & CycleTimeTestOptions.ShowAll) == CycleTimeTestOptions.ShowAll)
            {
            string msg = "";
            msg = "1 цикл, время " + PcNcFormatUtilities.GetStringTimeFromMks(_cycle_mks, true);
            msg += ", абс. " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(_cycle_time);
            AddTimedStringToOutput(msg);
            }
          break;
        }
      }

    //Проверка испытаний по циклическому опросу
    private void CheckTimeCycleData()
      {
      // In Run every tick is an event, so the measured span is the time between timer ticks as
      // seen by the NC clocks.
      if ((_client == null) || (_client.ConnectState != ConnectStates.Connected) || _client.NcFunctions == null)
        return;
      if (_state == CycleTimeTestStates.Run)
        {
        Event();
        return;
        }
      switch (_firstCycleState)
        {
        // Init and WaitForFirstRunState both go straight to WaitForFirstData. The start stamp is
        // therefore taken on the second tick and the first cycle ends on the third.
        case CycleStates.Init:
          _firstCycleState = CycleStates.WaitForFirstData;
          return;

        case CycleStates.WaitForFirstRunState:
          _firstCycleState = CycleStates.WaitForFirstData;
          return;

        case CycleStates.WaitForFirstData:
          //Сначала зафиксировать начальный момент
          if (InternalGetNcTime(out _start_cycle_dt) != ErrorCodes.NoError)
            return;
          if (InternalGetTimeMks(out _start_cycle_mks) != ErrorCodes.NoError)
            return;
          _firstCycleState = CycleStates.WaitForFirstCycle;
          return;

        case CycleStates.WaitForFirstCycle:
          if (InternalGetNcTime(out _end_cycle_dt) != ErrorCodes.NoError)
            return;
          if (InternalGetTimeMks(out _end_cycle_mks) != ErrorCodes.NoError)
            return;
          _cycle_time = _end_cycle_dt - _start_cycle_dt;
          _cycle_mks = _end_cycle_mks - _start_cycle_mks;
          _start_cycle_dt = _end_cycle_dt;
          _start_cycle_mks = _end_cycle_mks;
          _min_cycle_mks = _cycle_mks;
          _max_cycle_mks = _cycle_mks;
          SetState(CycleTimeTestStates.Run);
          if ((_start_options & CycleTimeTestOptions.ShowAll) == CycleTimeTestOptions.ShowAll)
            {
            string msg = "";
            msg = "1 цикл, время " + PcNcFormatUtilities.GetStringTimeFromMks(_cycle_mks, true);
            msg += ", абс. " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(_cycle_time);
            AddTimedStringToOutput(msg);
            }
          return;
        }
      }

    private void InternalUpdateInfo()
      {
      //Здесь идёт обновление только основных данных регулярно
      if (checkBox_update_status.Checked == false)
        return;
      string str = "";
      //Снимок параметров измерения; если измерение не идёт, берутся значения с формы
      CycleTimeTestKind kind = _start_kind;
      CycleTimeTestOptions options = _start_options;
      CycleTimeTestStates state = _state;
      AbstractChannel channel = _start_channel;
      AbstractAxis ax = _start_ax;
      uint evcounter = _start_ev_counter;
      if (state != CycleTimeTestStates.WaitForEvent && state != CycleTimeTestStates.Run)
        {
        kind = TestKind;
        options = Options;
        channel = Channel;
        ax = Axis;
        evcounter = EvCounter;
        }
      // The state text comes from the State property, followed by short tags for the kind and each
      // option flag.
      str += State.ToString();
      switch (kind)
        {
        case CycleTimeTestKind.UseChanState:
          str += ", StCh";
          break;

        case CycleTimeTestKind.UseAnyAxCoordCh:
          str += ", AxCh";
          break;

        case CycleTimeTestKind.UseUpAxCoordCh:
          str += ", AxUp";
          // For the edge kinds the current threshold is shown, so the switch between level -
          // hysteresis and level + hysteresis is visible as edges are armed and counted.
          str += ", порог = " + _hysteresis_level.ToString();
          break;

        case CycleTimeTestKind.UseDownAxCoordCh:
          str += ", AxDn";
          str += ", порог = " + _hysteresis_level.ToString();
          break;
        }
      str += ", допуск +-";
      str += CycleTolerance.ToString();
      // The tolerance unit follows the UseTimePercent flag, but the value itself is always read
      // live from the spinner, even during a session.
      if ((options & CycleTimeTestOptions.UseTimePercent) == CycleTimeTestOptions.UseTimePercent)
        {
        str += " %";
        }
      else
        {
        str += " sec";
        }
      if ((options & CycleTimeTestOptions.ErrorAutoStop) == CycleTimeTestOptions.ErrorAutoStop)
        str += ", StopErr";
      if ((options & CycleTimeTestOptions.ShowErrorMsg) == CycleTimeTestOptions.ShowErrorMsg)
        str += ", MbErr";
      if ((options & CycleTimeTestOptions.ShowAll) == CycleTimeTestOptions.ShowAll)
        str += ", ShAll";
      else
        str += ", ErrOnly";
      if ((options & CycleTimeTestOptions.UseTimeMks) == CycleTimeTestOptions.UseTimeMks)
        str += ", UseMks";
      str += ", Кратность ";
      str += evcounter.ToString();
      str += "\r\n";
      // Without a connection only the settings line is shown.
      if ((_client == null) || (_client.ConnectState != ConnectStates.Connected) || _client.NcFunctions == null)
        {
        str += "Нет соединения или сервер не готов";
        SetStatusString(str);
        return;
        }
      if (channel != null)
        {
        str += "Канал найден";
        }
      if (ax != null)
        {
        str += ", ось " + ax.Name;
        if (ax.Channel != null)
          {
          str += " (канал " + ax.Channel.Number.ToString() + ")";
          }
        }
      //Добавить состояние ожидания цикла
      if (state == CycleTimeTestStates.WaitForEvent)
        {
        switch (_firstCycleState)
          {
          case CycleStates.Init:
            str += ", начало работы с циклом";
            break;

          case CycleStates.WaitForFirstRunState:
            str += ", ждём RUN";
            break;

          case CycleStates.WaitForFirstData:
            str += ", ждём начала цикла";
            break;

          case CycleStates.WaitForFirstCycle:
            str += ", ждём конца цикла";
            break;
          }
        }
      // Start and elapsed time appear only in Ready, Run or Error. _start_dt is the moment Run was
      // last entered, so in Ready after a stop it still shows the previous session.
      if (_state == CycleTimeTestStates.Ready || _state == CycleTimeTestStates.Run || _state == CycleTimeTestStates.Error)
        {
        TimeSpan diffTime = DateTime.Now - _start_dt;
        str += " Начало " + _start_dt.ToString();
        str += ", прошло " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(diffTime) + ". ";
        }
      str += " Циклов " + _ev_counter.ToString();
      str += "\r\n";
      str += "Мин. цикл " + PcNcFormatUtilities.GetStringTimeFromMks(_min_cycle_mks, true);
      str += ", " + _min_dt.ToString();
      str += "\r\n";
      str += "Макс. цикл " + PcNcFormatUtilities.GetStringTimeFromMks(_max_cycle_mks, true);
      str += ", " + _max_dt.ToString();
      SetStatusString(str);
      return;
      }

    /// <summary>
    /// Any failure is logged and moves the control to Error, which stops further checks because
    /// CheckData accepts only WaitForEvent and Run.
    /// </summary>
    protected ErrorCodes InternalGetTimeMks(out ulong mks)
      {
      ErrorCodes rc = GetTimeMks(out mks);
      if (rc != ErrorCodes.NoError)
        {
        AddTimedStringToOutput("Ошибка GetTimeMks()");
        SetState(CycleTimeTestStates.Error);
        return rc;
        }
      return ErrorCodes.NoError;
      }

    //Здесь обработка ошибок
    protected ErrorCodes InternalGetNcTime(out DateTime dt)
      {
      // Expects _client and NcFunctions to be non-null; every caller is reached only after a check
      // method has tested both.
      ErrorCodes rc = _client.NcFunctions.GetNcTime(out dt);
      if (rc != ErrorCodes.NoError)
        {
        AddTimedStringToOutput("Ошибка GetNcTime()");
        SetState(CycleTimeTestStates.Error);
        return rc;
        }
      return ErrorCodes.NoError;
      }

    // !!! этот метод учитывает счётчик кратности, время записывается только после нужного
    //количества событий
    protected void Event()
      {
      // The mutex is held for the whole body, and the finally releases it on every early return.
      _mutex.WaitOne();
      try
        {
        _temp_ev_counter++;
        // With _start_ev_counter 3, events 1 and 2 only log an intermediate line, and event 3
        // records a cycle and resets the counter. With 1, every event records.
        if (_temp_ev_counter < _start_ev_counter)
          {
          if ((_start_options & CycleTimeTestOptions.ShowAll) == CycleTimeTestOptions.ShowAll)
            AddTimedStringToOutput("Промежуточный цикл");
          return;
          }
        _temp_ev_counter = 0;
        //Зафиксировать конечный момент
        if (InternalGetNcTime(out _end_cycle_dt) != ErrorCodes.NoError)
          return;
        if (InternalGetTimeMks(out _end_cycle_mks) != ErrorCodes.NoError)
          return;
        // The span covers all events since the last recorded one, because the start stamps move
        // only when a cycle is recorded.
        TimeSpan t_diff_cyc = _end_cycle_dt - _start_cycle_dt;
        ulong m_diff_cyc = _end_cycle_mks - _start_cycle_mks;
        // Min and max are kept in microseconds only, together with the local time each was
        // reached.
        if (_min_cycle_mks > m_diff_cyc)
          {
          _min_cycle_mks = m_diff_cyc;
          _min_dt = DateTime.Now;
          }
        if (_max_cycle_mks < m_diff_cyc)
          {
          _max_cycle_mks = m_diff_cyc;
          _max_dt = DateTime.Now;
          }
        // Incremented only here, so the shown count is of recorded cycles.
        _ev_counter++;
        string msg = "";
        if ((_start_options & CycleTimeTestOptions.ShowAll) == CycleTimeTestOptions.ShowAll)
          {
          msg = "Цикл " + _ev_counter.ToString("d5") + ", время " + PcNcFormatUtilities.GetStringTimeFromMks(m_diff_cyc, true);
          msg += ", абс. " + PcNcFormatUtilities.GetStringTimeFromTimeSpan(t_diff_cyc);
          AddTimedStringToOutput(msg);
          }
        // Moving the start stamps to this end makes consecutive cycles share their boundary, so no
        // time between them is dropped or counted twice.
        _start_cycle_dt = _end_cycle_dt;
        _start_cycle_mks = _end_cycle_mks;
        }
      finally
        {
        _mutex.ReleaseMutex();
        }
      }

    protected void WatchDog()
      {
      }

    /// <summary>
    /// Copies of the form settings taken by Start; they drive the checks until the next Start.
    /// </summary>
    protected CycleTimeTestKind _start_kind = CycleTimeTestKind.UseChanState;
    protected CycleTimeTestOptions _start_options = CycleTimeTestOptions.None;
    protected AbstractChannel _start_channel;
    protected AbstractAxis _start_ax;
    protected uint _start_ev_counter;//копия кратности
    protected uint _temp_ev_counter;//счётчик событий до срабатывания кратности
    /// <summary>
    /// Last sampled coordinate, compared with the new one on each tick.
    /// </summary>
    protected double _prevAxCoord;
    protected double _start_ax_level;
    protected double _start_hysteresis;
    /// <summary>
    /// Current edge threshold, switched between level - hysteresis and level + hysteresis as the
    /// edge is armed and counted.
    /// </summary>
    protected double _hysteresis_level;
    protected ChannelStates _prevChanState;
    /// <summary>
    /// Channel version seen last; a difference from the current one is what counts as a change.
    /// </summary>
    protected int _prevChanVersion;
    /// <summary>
    /// Progress toward the first full cycle while in WaitForEvent.
    /// </summary>
    protected CycleStates _firstCycleState;

    /// <summary>
    /// Start and end stamps of the current cycle on two clocks: the NC time for the absolute span,
    /// and the microsecond clock chosen by GetTimeMks.
    /// </summary>
    protected DateTime _start_cycle_dt;
    protected ulong _start_cycle_mks;
    protected DateTime _end_cycle_dt;
    protected ulong _end_cycle_mks;
    protected TimeSpan _cycle_time;
    protected ulong _cycle_mks;
    /// <summary>
    /// Zero after Reset, and set from the first full cycle before Event compares against them.
    /// </summary>
    protected ulong _min_cycle_mks;
    protected ulong _max_cycle_mks;

    /// <summary>
    /// Serialises Event; closed and set to null in Dispose.
    /// </summary>
    protected Mutex _mutex = new Mutex();

    protected override void Dispose(bool disposing)
      {
      // The mutex is closed only when disposing with a designer container present; base.Dispose
      // always runs.
      if (disposing && (components != null))
      {
      if (_mutex != null)
        {
        _mutex.Close();
        _mutex = null;
        }
      components.Dispose();
      }
      base.Dispose(disposing);
      }
    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
      {
      this.components = new System.ComponentModel.Container();
      this.groupBox_Trigger = new System.Windows.Forms.GroupBox();
      this.textBox_AxLevel = new System.Windows.Forms.TextBox();
      this.label_Level = new System.Windows.Forms.Label();
      this.numericUpDown_AxNum = new System.Windows.Forms.NumericUpDown();
      this.label_AxNum = new System.Windows.Forms.Label();
      this.label_ChanNum = new System.Windows.Forms.Label();
      this.numericUpDown_chanNum = new System.Windows.Forms.NumericUpDown();
      this.label_EventsCounter = new System.Windows.Forms.Label();
      this.numericUpDown_EventCounter = new System.Windows.Forms.NumericUpDown();
      this.comboBox_Trigger_Kind = new System.Windows.Forms.ComboBox();
      this.timer_polling_cycle = new System.Windows.Forms.Timer(this.components);
      this.textBox_Status = new System.Windows.Forms.TextBox();
      this.button_Start = new System.Windows.Forms.Button();
      this.button_Stop = new System.Windows.Forms.Button();
      this.checkedListBox_Options = new System.Windows.Forms.CheckedListBox();
      this.textBox_Output = new System.Windows.Forms.TextBox();
      this.numericUpDown_delta = new System.Windows.Forms.NumericUpDown();
      this.label1 = new System.Windows.Forms.Label();
      this.button_ClearOutput = new System.Windows.Forms.Button();
      this.button_Options = new System.Windows.Forms.Button();
      this.textBox_Unit = new System.Windows.Forms.TextBox();
      this.textBox_hysteresis = new System.Windows.Forms.TextBox();
      this.label_hysteresis = new System.Windows.Forms.Label();
      this.checkBox_update_status = new System.Windows.Forms.CheckBox();
      this.groupBox_Trigger.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_AxNum)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_chanNum)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_EventCounter)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_delta)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox_Trigger
      // 
      this.groupBox_Trigger.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox_Trigger.Controls.Add(this.checkBox_update_status);
      this.groupBox_Trigger.Controls.Add(this.textBox_hysteresis);
      this.groupBox_Trigger.Controls.Add(this.label_hysteresis);
      this.groupBox_Trigger.Controls.Add(this.textBox_AxLevel);
      this.groupBox_Trigger.Controls.Add(this.label_Level);
      this.groupBox_Trigger.Controls.Add(this.numericUpDown_AxNum);
      this.groupBox_Trigger.Controls.Add(this.label_AxNum);
      this.groupBox_Trigger.Controls.Add(this.label_ChanNum);
      this.groupBox_Trigger.Controls.Add(this.numericUpDown_chanNum);
      this.groupBox_Trigger.Controls.Add(this.label_EventsCounter);
      this.groupBox_Trigger.Controls.Add(this.numericUpDown_EventCounter);
      this.groupBox_Trigger.Controls.Add(this.comboBox_Trigger_Kind);
      this.groupBox_Trigger.Location = new System.Drawing.Point(3, 3);
      this.groupBox_Trigger.Name = "groupBox_Trigger";
      this.groupBox_Trigger.Size = new System.Drawing.Size(446, 72);
      this.groupBox_Trigger.TabIndex = 3;
      this.groupBox_Trigger.TabStop = false;
      this.groupBox_Trigger.Text = "Конфигурация события";
      // 
      // textBox_AxLevel
      // 
      this.textBox_AxLevel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_AxLevel.Location = new System.Drawing.Point(316, 45);
      this.textBox_AxLevel.Name = "textBox_AxLevel";
      this.textBox_AxLevel.Size = new System.Drawing.Size(41, 20);
      this.textBox_AxLevel.TabIndex = 10;
      this.textBox_AxLevel.Text = "0";
      // 
      // label_Level
      // 
      this.label_Level.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label_Level.AutoSize = true;
      this.label_Level.Location = new System.Drawing.Point(272, 49);
      this.label_Level.Name = "label_Level";
      this.label_Level.Size = new System.Drawing.Size(38, 13);
      this.label_Level.TabIndex = 9;
      this.label_Level.Text = "Порог";
      // 
      // numericUpDown_AxNum
      // 
      this.numericUpDown_AxNum.Location = new System.Drawing.Point(132, 46);
      this.numericUpDown_AxNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDown_AxNum.Name = "numericUpDown_AxNum";
      this.numericUpDown_AxNum.Size = new System.Drawing.Size(42, 20);
      this.numericUpDown_AxNum.TabIndex = 8;
      this.numericUpDown_AxNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // label_AxNum
      // 
      this.label_AxNum.AutoSize = true;
      this.label_AxNum.Location = new System.Drawing.Point(99, 49);
      this.label_AxNum.Name = "label_AxNum";
      this.label_AxNum.Size = new System.Drawing.Size(27, 13);
      this.label_AxNum.TabIndex = 7;
      this.label_AxNum.Text = "Ось";
      // 
      // label_ChanNum
      // 
      this.label_ChanNum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.label_ChanNum.AutoSize = true;
      this.label_ChanNum.Location = new System.Drawing.Point(6, 48);
      this.label_ChanNum.Name = "label_ChanNum";
      this.label_ChanNum.Size = new System.Drawing.Size(38, 13);
      this.label_ChanNum.TabIndex = 6;
      this.label_ChanNum.Text = "Канал";
      // 
      // numericUpDown_chanNum
      // 
      this.numericUpDown_chanNum.Location = new System.Drawing.Point(50, 46);
      this.numericUpDown_chanNum.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDown_chanNum.Name = "numericUpDown_chanNum";
      this.numericUpDown_chanNum.Size = new System.Drawing.Size(43, 20);
      this.numericUpDown_chanNum.TabIndex = 5;
      this.numericUpDown_chanNum.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // label_EventsCounter
      // 
      this.label_EventsCounter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label_EventsCounter.AutoSize = true;
      this.label_EventsCounter.Location = new System.Drawing.Point(313, 22);
      this.label_EventsCounter.Name = "label_EventsCounter";
      this.label_EventsCounter.Size = new System.Drawing.Size(60, 13);
      this.label_EventsCounter.TabIndex = 4;
      this.label_EventsCounter.Text = "Кратность";
      // 
      // numericUpDown_EventCounter
      // 
      this.numericUpDown_EventCounter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.numericUpDown_EventCounter.Location = new System.Drawing.Point(379, 19);
      this.numericUpDown_EventCounter.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDown_EventCounter.Name = "numericUpDown_EventCounter";
      this.numericUpDown_EventCounter.Size = new System.Drawing.Size(61, 20);
      this.numericUpDown_EventCounter.TabIndex = 3;
      this.numericUpDown_EventCounter.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // comboBox_Trigger_Kind
      // 
      this.comboBox_Trigger_Kind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBox_Trigger_Kind.FormattingEnabled = true;
      this.comboBox_Trigger_Kind.Items.AddRange(new object[] {
            "Изменение состояния канала на RUN",
            "Любое изменение координат оси",
            "Передний фронт координат оси",
            "Задний фронт координат оси",
            "Циклический опрос"});
      this.comboBox_Trigger_Kind.Location = new System.Drawing.Point(6, 19);
      this.comboBox_Trigger_Kind.Name = "comboBox_Trigger_Kind";
      this.comboBox_Trigger_Kind.Size = new System.Drawing.Size(301, 21);
      this.comboBox_Trigger_Kind.TabIndex = 0;
      // 
      // timer_polling_cycle
      // 
      this.timer_polling_cycle.Enabled = true;
      this.timer_polling_cycle.Interval = 500;
      this.timer_polling_cycle.Tick += new System.EventHandler(this.timer_polling_cycle_Tick);
      // 
      // textBox_Status
      // 
      this.textBox_Status.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
      this.textBox_Status.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.textBox_Status.Location = new System.Drawing.Point(3, 75);
      this.textBox_Status.Multiline = true;
      this.textBox_Status.Name = "textBox_Status";
      this.textBox_Status.ReadOnly = true;
      this.textBox_Status.Size = new System.Drawing.Size(446, 56);
      this.textBox_Status.TabIndex = 4;
      // 
      // button_Start
      // 
      this.button_Start.Location = new System.Drawing.Point(3, 134);
      this.button_Start.Name = "button_Start";
      this.button_Start.Size = new System.Drawing.Size(44, 23);
      this.button_Start.TabIndex = 5;
      this.button_Start.Text = "Пуск";
      this.button_Start.UseVisualStyleBackColor = true;
      this.button_Start.Click += new System.EventHandler(this.button_Start_Click);
      // 
      // button_Stop
      // 
      this.button_Stop.Location = new System.Drawing.Point(53, 134);
      this.button_Stop.Name = "button_Stop";
      this.button_Stop.Size = new System.Drawing.Size(43, 23);
      this.button_Stop.TabIndex = 6;
      this.button_Stop.Text = "Стоп";
      this.button_Stop.UseVisualStyleBackColor = true;
      this.button_Stop.Click += new System.EventHandler(this.button_Stop_Click);
      // 
      // checkedListBox_Options
      // 
      this.checkedListBox_Options.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.checkedListBox_Options.FormattingEnabled = true;
      this.checkedListBox_Options.Items.AddRange(new object[] {
            "Допуск времени в процентах от времени цикла (иначе в сек)",
            "Автостоп при ошибке",
            "Показать диалог при ошибке",
            "Показывать все сообщения (иначе только ошибки)",
            "Использовать время ядра в мкс"});
      this.checkedListBox_Options.Location = new System.Drawing.Point(3, 161);
      this.checkedListBox_Options.Name = "checkedListBox_Options";
      this.checkedListBox_Options.Size = new System.Drawing.Size(446, 124);
      this.checkedListBox_Options.TabIndex = 7;
      // 
      // textBox_Output
      // 
      this.textBox_Output.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_Output.Location = new System.Drawing.Point(3, 163);
      this.textBox_Output.Multiline = true;
      this.textBox_Output.Name = "textBox_Output";
      this.textBox_Output.ReadOnly = true;
      this.textBox_Output.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.textBox_Output.Size = new System.Drawing.Size(446, 121);
      this.textBox_Output.TabIndex = 8;
      // 
      // numericUpDown_delta
      // 
      this.numericUpDown_delta.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.numericUpDown_delta.Location = new System.Drawing.Point(357, 137);
      this.numericUpDown_delta.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
      this.numericUpDown_delta.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDown_delta.Name = "numericUpDown_delta";
      this.numericUpDown_delta.Size = new System.Drawing.Size(60, 20);
      this.numericUpDown_delta.TabIndex = 9;
      this.numericUpDown_delta.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(306, 139);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(45, 13);
      this.label1.TabIndex = 10;
      this.label1.Text = "Допуск";
      // 
      // button_ClearOutput
      // 
      this.button_ClearOutput.Location = new System.Drawing.Point(102, 134);
      this.button_ClearOutput.Name = "button_ClearOutput";
      this.button_ClearOutput.Size = new System.Drawing.Size(75, 23);
      this.button_ClearOutput.TabIndex = 11;
      this.button_ClearOutput.Text = "Очист. вых.";
      this.button_ClearOutput.UseVisualStyleBackColor = true;
      this.button_ClearOutput.Click += new System.EventHandler(this.button_ClearOutput_Click);
      // 
      // button_Options
      // 
      this.button_Options.Location = new System.Drawing.Point(183, 134);
      this.button_Options.Name = "button_Options";
      this.button_Options.Size = new System.Drawing.Size(117, 23);
      this.button_Options.TabIndex = 12;
      this.button_Options.Text = "Опции";
      this.button_Options.UseVisualStyleBackColor = true;
      this.button_Options.Click += new System.EventHandler(this.button_Options_Click);
      // 
      // textBox_Unit
      // 
      this.textBox_Unit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_Unit.Location = new System.Drawing.Point(423, 137);
      this.textBox_Unit.Name = "textBox_Unit";
      this.textBox_Unit.ReadOnly = true;
      this.textBox_Unit.Size = new System.Drawing.Size(26, 20);
      this.textBox_Unit.TabIndex = 13;
      this.textBox_Unit.Text = "сек";
      // 
      // textBox_hysteresis
      // 
      this.textBox_hysteresis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.textBox_hysteresis.Location = new System.Drawing.Point(399, 45);
      this.textBox_hysteresis.Name = "textBox_hysteresis";
      this.textBox_hysteresis.Size = new System.Drawing.Size(41, 20);
      this.textBox_hysteresis.TabIndex = 12;
      this.textBox_hysteresis.Text = "0.5";
      // 
      // label_hysteresis
      // 
      this.label_hysteresis.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label_hysteresis.AutoSize = true;
      this.label_hysteresis.Location = new System.Drawing.Point(363, 48);
      this.label_hysteresis.Name = "label_hysteresis";
      this.label_hysteresis.Size = new System.Drawing.Size(33, 13);
      this.label_hysteresis.TabIndex = 11;
      this.label_hysteresis.Text = "Гист.";
      // 
      // checkBox_update_status
      // 
      this.checkBox_update_status.AutoSize = true;
      this.checkBox_update_status.Location = new System.Drawing.Point(186, 48);
      this.checkBox_update_status.Name = "checkBox_update_status";
      this.checkBox_update_status.Size = new System.Drawing.Size(77, 17);
      this.checkBox_update_status.TabIndex = 13;
      this.checkBox_update_status.Text = "Обн. стат.";
      this.checkBox_update_status.UseVisualStyleBackColor = true;
      // 
      // CycleTimeTestControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.textBox_Unit);
      this.Controls.Add(this.button_Options);
      this.Controls.Add(this.button_ClearOutput);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.numericUpDown_delta);
      this.Controls.Add(this.textBox_Output);
      this.Controls.Add(this.checkedListBox_Options);
      this.Controls.Add(this.button_Stop);
      this.Controls.Add(this.button_Start);
      this.Controls.Add(this.textBox_Status);
      this.Controls.Add(this.groupBox_Trigger);
      this.Name = "CycleTimeTestControl";
      this.Size = new System.Drawing.Size(452, 287);
      this.groupBox_Trigger.ResumeLayout(false);
      this.groupBox_Trigger.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_AxNum)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_chanNum)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_EventCounter)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_delta)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
      }
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.GroupBox groupBox_Trigger;
    /// <summary>
    /// Item order defines TestKind, which is the selected position plus one.
    /// </summary>
    private System.Windows.Forms.ComboBox comboBox_Trigger_Kind;
    private System.Windows.Forms.NumericUpDown numericUpDown_EventCounter;
    private System.Windows.Forms.Label label_EventsCounter;
    private System.Windows.Forms.TextBox textBox_AxLevel;
    private System.Windows.Forms.Label label_Level;
    private System.Windows.Forms.NumericUpDown numericUpDown_AxNum;
    private System.Windows.Forms.Label label_AxNum;
    private System.Windows.Forms.Label label_ChanNum;
    private System.Windows.Forms.NumericUpDown numericUpDown_chanNum;
    /// <summary>
    /// Ticks every 500 ms and drives all polling, which sets the time resolution of change
    /// detection.
    /// </summary>
    private System.Windows.Forms.Timer timer_polling_cycle;
    private System.Windows.Forms.TextBox textBox_Status;
    private System.Windows.Forms.Button button_Start;
    private System.Windows.Forms.Button button_Stop;
    /// <summary>
    /// Item positions here are the bit positions read by Options.
    /// </summary>
    private System.Windows.Forms.CheckedListBox checkedListBox_Options;
    private System.Windows.Forms.TextBox textBox_Output;
    private System.Windows.Forms.NumericUpDown numericUpDown_delta;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Button button_ClearOutput;
    private System.Windows.Forms.Button button_Options;
    private System.Windows.Forms.TextBox textBox_Unit;
    /// <summary>
    /// When unchecked, InternalUpdateInfo leaves the status box unchanged.
    /// </summary>
    private System.Windows.Forms.CheckBox checkBox_update_status;
    private System.Windows.Forms.TextBox textBox_hysteresis;
    private System.Windows.Forms.Label label_hysteresis;
    #endregion
    }
  }
