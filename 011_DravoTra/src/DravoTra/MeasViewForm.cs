/*
 * Shows a list of diagnostic measurement points in a viewer, prints statistics about them to a log
 * box, and offers actions that use the same points. The points arrive through PointsList or by
 * reading a file. Once the form has been shown and isInit is set, UpdateInfo moves to the UI
 * thread and runs InternalUpdateInfo, which logs tick timing and message counts and then hands the
 * points and the filter to the viewer. The path and circle diagram buttons pick two axes and build
 * XY points from the list. The Jog button turns user records into C# call text on a worker thread.
 * Session progress events change the window title.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using EvvaVo;

namespace DravoTra
{
  public class MeasViewForm : Form
  {
    /// <summary>
    /// Server passed to the viewer's InitControl when the form is first shown.
    /// </summary>
    protected EvvaVo.AbstractServer server;
    /// <summary>
    /// Points currently shown; the statistics, diagrams, saving and Jog text generation all read
    /// this list.
    /// </summary>
    protected System.Collections.Generic.List<DiagPointData_t> rawPointsList;


    /// <summary>
    /// False until the Shown handler has initialised the viewer, and false again after closing;
    /// PointsList only refreshes the display while this is true.
    /// </summary>
    protected bool isInit;

    /// <summary>
    /// Filter created in the constructor and passed to every ViewMeasure call that shows data.
    /// </summary>
    protected MeasureFilter _labMeasureFilter;


    /// <summary>
    /// Base window title; SetAddTitleText appends progress text to it.
    /// </summary>
    protected string _const_title;
    /// <summary>
    /// Circle diagram data from a Heidenhain file, or null; assigning PointsList resets it.
    /// </summary>
    protected KgMeasData _kg_data = null;
    /// <summary>
    /// Name of the file the points were read from; it is added to the circle diagram title and is
    /// cleared whenever PointsList is assigned.
    /// </summary>
    protected string _filename = "";

    // при изменении контейнера нужно изменить правила anchor кнопок и других контролов
    private System.ComponentModel.IContainer components;
    private MeasViewer measViewer1;
    private Button button_save;
    private Button button_read;
    private TextBox textBox_info;
    private Button button_clear;
    private CheckBox checkBox_lockOutput;
    private CheckBox checkBox_tree;
    private CheckBox checkBox_info;
    private Button button_show_motion_path;
    private Button button_show_circ_graph;
    private Button button_test;


    /// <summary>
    /// The checkboxes are set from the viewer's current state before any points exist. Setting them
    /// raises CheckedChanged, but the handlers return early because the values already match.
    /// </summary>
    public MeasViewForm(EvvaVo.AbstractServer server)
    {
      this.server = server;

      InitializeComponent();

      this.checkBox_info.Checked = this.measViewer1.InfoShow;
      this.checkBox_tree.Checked = this.measViewer1.TreeSignalsShow;

      this._labMeasureFilter = new MeasureFilter();
      this.ReallocateControls();

      this.SetConstTitle("Измерения");

      // The form subscribes only if the viewer already has a session at construction time; a
      // session created later is not subscribed.
      if (this.measViewer1.Session != null)
        this.measViewer1.Session.NewSessionState += this.Session_NewSessionState;
    }


    /// <summary>
    /// Builds a progress suffix for the title from the session's reason text. Start shows 0 %, End
    /// clears the suffix, and every other kind computes a percentage. The cast assumes the session
    /// is an AbstractTypedSession&lt;SessionReasons&gt;.
    /// </summary>
    void Session_NewSessionState(object sender, ChangeSessionStateEventArgs args)
    {
      if (!(sender is AbstractSession session))
        return;

      // обновляем заголовок окна
      string s = "";
      switch (args.updateKind)
      {
        case SessionUpdateKind.Start:
          s = ((AbstractTypedSession<SessionReasons>)session).GetStringReasonValue((args).reason) + " (0 %)";
          break;
        case SessionUpdateKind.End:
          s = "";
          break;
        default:
          uint perc = 0;
          // Integer percentage in uint arithmetic, for example curValue 30 and maxValue 120 give
          // 3000 / 120 = 25 %. A zero maxValue leaves 0 % and avoids dividing by zero.
          if (args.maxValue != 0)
            perc = (args.curValue * 100) / args.maxValue;
          s = ((AbstractTypedSession<SessionReasons>)session).GetStringReasonValue((args).reason) + " (" + perc.ToString() + " %)";
          break;
      }

      this.SetAddTitleText(s);
    }


    /// <summary>
    /// Replaces the base title. Any progress suffix is dropped until the next SetAddTitleText call.
    /// </summary>
    public void SetConstTitle(string title)
    {
      _const_title = title;
      this.Text = _const_title;
      this.Invalidate();
    }

    /// <summary>
    /// The title is always the base title, a space and the text, so an empty suffix leaves a
    /// trailing space.
    /// </summary>
    public void SetAddTitleText(string text)
    {
      this.Text = _const_title + " " + text;
      this.Invalidate();
    }


    public MeasViewer Viewer { get { return measViewer1; } }

    public MeasureFilter MeasureFilter
    {
      get { return _labMeasureFilter; }
    }


    private void MeasViewForm_Load(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Clearing isInit first means a later PointsList assignment no longer calls UpdateInfo on a
    /// viewer that has been destroyed.
    /// </summary>
    private void MeasViewForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      this.isInit = false;
      this.measViewer1.DestroyControl();
    }




    /// <summary>
    /// The setter clears the file name and KG data, because new points no longer belong to a file.
    /// Callers that have file data must set it after this property.
    /// </summary>
    public System.Collections.Generic.List<DiagPointData_t> PointsList
    {
      get { return this.rawPointsList; }
      set
      {
        _filename = "";
        _kg_data = null;
        this.rawPointsList = value;
        if (this.isInit)
          UpdateInfo();
      }
    }

    public KgMeasData KgData
    {
      get { return _kg_data; }
      set { _kg_data = value; }
    }


    /// <summary>
    /// Filter index 1 reads raw NC measurements. Indexes 2 and 3 read Heidenhain files, which also
    /// supply KG data. If a read fails, the current points are kept.
    /// </summary>
    private void button_read_Click(object sender, EventArgs e)
    {
      var kg_nc_meas = new KgNcMeasure();
      using (OpenFileDialog open_file = new OpenFileDialog())
      {
        open_file.Filter = "Файлы NC измерений (*.ncmeas)|*.ncmeas|Файлы круг. диагр. Heidenhain(*.kgk)|*.kgk|Файлы измерений Heidenhain(*.kgf)|*.kgf";
        open_file.FilterIndex = 1;
        if (open_file.ShowDialog() != DialogResult.OK)
          return;

        this.SetConstTitle("Результаты измерений из файла " + open_file.FileName);
        if (open_file.FilterIndex == 1)
        {
          if (kg_nc_meas.ReadRawData(open_file.FileName, null) != ErrorCodes.NoError)
            return;
          this.PointsList = kg_nc_meas.PointsList;
        }
        else
        {
          if (kg_nc_meas.ReadKgFile(open_file.FileName) != ErrorCodes.NoError)
            return;
          // _kg_data must be assigned after PointsList, because the setter resets it to null.
          this.PointsList = kg_nc_meas.PointsList;
          _kg_data = kg_nc_meas.KgData;
        }
        // Set last for the same reason, so the circle diagram title can include the file name.
        _filename = open_file.FileName;
      }
    }

    /// <summary>
    /// Filter index 2 writes XYZ data and any other index writes raw data. An error code and an
    /// exception both end in a message box, so nothing propagates to the caller.
    /// </summary>
    private void button_save_Click(object sender, EventArgs e)
    {
      try
      {
        var kg_nc_meas = new KgNcMeasure();
        using (SaveFileDialog save_file = new SaveFileDialog())
        {
          save_file.Filter = "Файлы NC измерений (*.ncmeas)|*.ncmeas|XYZ файлы (*.xyz)|*.xyz";
          save_file.FilterIndex = 1;
          if (save_file.ShowDialog() != DialogResult.OK)
            return;

          ErrorCodes err;
          if (save_file.FilterIndex == 2)
            err = kg_nc_meas.SaveXyzData(PointsList, save_file.FileName);
          else
            err = kg_nc_meas.SaveRawData(PointsList, save_file.FileName);
          if (err != ErrorCodes.NoError)
            MessageBox.Show(this, "Ошибка записи файла " + save_file.FileName, "Сохранение");
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, "Сохранение");
      }
    }



    /// <summary>
    /// The update may be requested from a non-UI thread. In that case it is queued with BeginInvoke
    /// and runs later and asynchronously, so the method returns before the display changes.
    /// </summary>
    private void UpdateInfo()
    {
      if (this.InvokeRequired)
      {
        EvvaVo.DlgVoid dummyDele = new EvvaVo.DlgVoid(this.InternalUpdateInfo);
        this.BeginInvoke(dummyDele);
        return;
      }

      InternalUpdateInfo();
    }


    /// <summary>
    /// Logs three blocks: the overall span, the spread of per-interval rates, and counts by message
    /// type. It then shows the points. An empty or null list clears the viewer instead.
    /// </summary>
    private void InternalUpdateInfo()
    {
      if (rawPointsList == null || (rawPointsList.Count <= 0))
      {
        // The null is cast so that the list overload of ViewMeasure is chosen.
        this.measViewer1.ViewMeasure((System.Collections.Generic.List<DiagPointData_t>)null);
        this.AddStringToOutput("Нечего показывать");
        return;
      }

      string s = "";
      int points_count = rawPointsList.Count;
      s = "Точек измерения - " + points_count.ToString();

      DiagPointData_t pt0 = this.rawPointsList[0];
      DiagPointData_t pt2 = this.rawPointsList[points_count - 1];

      // The span runs from the first point to the last. For example, 1000 ticks over 1,000,000 µs
      // is logged as 1.000 s and 1000.00 µs per tick. A zero tick span gives a floating-point
      // Infinity or NaN, not an exception.
      int ticks = (int)(pt2.header.tick_count - pt0.header.tick_count);
      int time = (int)(pt2.header.rel_time_mks - pt0.header.rel_time_mks);
      double time_per_tick = (double)time / (double)ticks;


      s = s + ", тиков - " + ticks.ToString();
      s = s + " (" + (time / 1000000.0).ToString("F3") + " с), по ";
      s = s + time_per_tick.ToString("F2") + " мкс/тик";
      this.AddStringToOutput(s);


      // Each counter matches one DiagDataType. Types not listed in the switch are counted nowhere.
      int cnt = 0, cntDrv = 0, cntDrvPlc = 0, cntDrvEc = 0;
      int cntAx = 0, cntCh = 0, cntFile = 0;
      int cntChSignal = 0, cntUser = 0, cntSns = 0;
      int cntNullsNs = 0;


      DiagPointData_t dt1;
      DiagPointData_t cur_pt;
      dt1 = new DiagPointData_t();
      cur_pt = new DiagPointData_t();

      double min_time_per_tick = 0;
      double max_time_per_tick = 0;

      bool first_flag = true;
      DiagDataType dt0;
      for (int i = 0; i < points_count; i++)
      {
        cur_pt = this.rawPointsList[i];
        dt0 = cur_pt.header.data_type;
        switch (dt0)
        {
          case DiagDataType.DbgNc: cnt++; break;
          case DiagDataType.DbgDrvData: cntDrv++; break;
          case DiagDataType.DbgSoftPlc: cntDrvPlc++; break;
          case DiagDataType.DbgEthercat: cntDrvEc++; break;

          case DiagDataType.AxisPoint: cntAx++; break;
          case DiagDataType.ChanState: cntCh++; break;
          case DiagDataType.FilePos: cntFile++; break;
          case DiagDataType.IpoState: cntChSignal++; break;
          case DiagDataType.User: cntUser++; break;
          case DiagDataType.Sensor: cntSns++; break;

          default: break;
        }

        // Rates are computed between neighbouring points, and intervals with no tick change are
        // skipped. The first usable interval seeds both min and max. After that, a zero rate is
        // only counted and does not lower the minimum.
        if (i != 0)
        {
          ticks = (int)(cur_pt.header.tick_count - dt1.header.tick_count);
          time = (int)(cur_pt.header.rel_time_mks - dt1.header.rel_time_mks);
          if (ticks != 0)
          {
            time_per_tick = (double)time / (double)ticks;

            if (first_flag)
            {
              min_time_per_tick = time_per_tick;
              max_time_per_tick = time_per_tick;
              first_flag = false;
            }
            else
            {
              if (time_per_tick == 0)
                cntNullsNs++;
              else if (time_per_tick < min_time_per_tick)
                min_time_per_tick = time_per_tick;
              else if (time_per_tick > max_time_per_tick)
                max_time_per_tick = time_per_tick;
            }
          }
        }

        // dt1 keeps the previous point for the next interval.
        dt1 = cur_pt;
      }

      s = "";
      s = s + "Промежутков с нулевым расстоянием в мкс - " + cntNullsNs.ToString();
      s = s + ", Минимум - " + min_time_per_tick.ToString("F2") + " мкс/тик";
      s = s + ", Максимум - " + max_time_per_tick.ToString("F2") + " мкс/тик";
      this.AddStringToOutput(s);

      s = "";
      s = s + "Сообщений: ";
      s = s + "о перемещении оси - " + cntAx.ToString();
      s = s + ", об изменении позиции файла - " + cntFile.ToString();
      s = s + "\r\n";
      s = s + "об изменении состояния канала - " + cntCh.ToString();
      s = s + ", пользовательских - " + cntUser.ToString();
      s = s + ", от датчиков - " + cntSns.ToString();
      s = s + "\r\n";
      s = s + "отладочных драйвера - " + cntDrv.ToString();
      s = s + ", отладочных SoftPlc - " + cntDrvPlc.ToString();
      s = s + ", отладочных Ethercat - " + cntDrvEc.ToString();
      s = s + ", отладочных ядра - " + cnt.ToString();
      this.AddStringToOutput(s);

      // The viewer is given the same list and filter after the statistics have been logged.
      this.measViewer1.ViewMeasure(this.rawPointsList, MeasureFilter);

    }


    /// <summary>
    /// Thread entry point. It expects the form itself as the argument, and the cast throws if
    /// anything else is passed.
    /// </summary>
    public static void ViewMeasureThreadFunc(object data)
    {
      MeasViewForm me = (MeasViewForm)data;
      me.measViewer1.ViewMeasure(me.rawPointsList, me.MeasureFilter);
      return;
    }


    /// <summary>
    /// Can be called from any thread. Off the UI thread the text is queued with BeginInvoke.
    /// </summary>
    public void AddStringToOutput(string text)
    {
      if (this.InvokeRequired)
      {
        EvvaVo.DlgString dummyDele = new EvvaVo.DlgString(this.InternalAddStringToOutput);
        this.BeginInvoke(dummyDele, new Object[] { text });
        return;
      }

      InternalAddStringToOutput(text);
    }




    /// <summary>
    /// Does nothing before the window handle exists or while "lock output" is checked, so text
    /// logged in either state is lost rather than held back.
    /// </summary>
    public void InternalAddStringToOutput(string text)
    {
      if (!this.IsHandleCreated || this.checkBox_lockOutput.Checked)
        return;

      text = text + "\r\n";

      string curText = this.textBox_info.Text;

      if (!string.IsNullOrEmpty(curText))
      {
        // Once the log is longer than 65536 characters, the first 1024 are dropped on each append.
        // For example, 70000 characters become 68976 plus the new line. Only one chunk is removed
        // per call.
        if (curText.Length > 65536)
          curText = curText.Substring(1024);
      }

      this.textBox_info.Text = curText + text;

      // The caret moves to the end so the newest line scrolls into view.
      this.textBox_info.Select(this.textBox_info.Text.Length, this.textBox_info.Text.Length);
      this.textBox_info.ScrollToCaret();

    }

    private void button_clear_Click(object sender, EventArgs e)
    {
      this.textBox_info.Text = "";
    }

    private void MeasViewForm_Resize(object sender, EventArgs e)
    {
      this.ReallocateControls();
    }



    // переназначаем размеры контролов на форме
    protected virtual void ReallocateControls()
    {
      int ww = this.ClientSize.Width;
      int wh = this.ClientSize.Height;

      int hh = 20; // высота кнопок сбоку
      // On very small windows the sizes shrink to a quarter of the client size. For example, a
      // height of 40 gives hh = 10 and a viewer height of 10.
      if (wh < (3 * hh))
        hh = wh / 4;

      int hw = 80; // ширина кнопок внизу
      if (ww < (3 * hw))
        hw = ww / 4;

      // With the designer's 1010x543 client area: hh 20 and hw 80 give a viewer height of 483 and
      // a log box width of 770. The columns then start at x 770, 850 and 930.
      int five_h = wh - (3 * hh); // высота окна просмотра
      int five_w = ww - (3 * hw); // ширина окна вывода


      this.measViewer1.SetBounds(0, 0, ww, five_h);

      this.textBox_info.SetBounds(0, five_h, five_w, 3 * hh);

      int tt;

      tt = five_h;
      this.checkBox_lockOutput.SetBounds(five_w, tt, hw, hh);

      tt = tt + hh;
      this.checkBox_tree.SetBounds(five_w, tt, hw, hh);

      tt = tt + hh;
      // The last control in each column stretches to the bottom edge, which absorbs rounding. At
      // 543 high it is 543 - 523 = 20.
      this.checkBox_info.SetBounds(five_w, tt, hw, wh - tt);


      tt = five_h;
      five_w = five_w + hw;

      this.button_show_motion_path.SetBounds(five_w, tt, hw, hh);

      tt = tt + hh;
      this.button_show_circ_graph.SetBounds(five_w, tt, hw, hh);

      tt = tt + hh;
      this.button_test.SetBounds(five_w, tt, hw, wh - tt);



      tt = five_h;
      five_w = five_w + hw;

      // The rightmost column takes the remaining width, so it also absorbs any leftover width.
      this.button_clear.SetBounds(five_w, tt, ww - five_w, hh);

      tt = tt + hh;
      this.button_read.SetBounds(five_w, tt, ww - five_w, hh);

      tt = tt + hh;
      this.button_save.SetBounds(five_w, tt, ww - five_w, wh - tt);



    }

    private void checkBox_lockOutput_CheckedChanged(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// This handler and the three below keep the checkboxes and the viewer in sync in both
    /// directions. The equality check stops each change from echoing back through the other side's
    /// event.
    /// </summary>
    private void checkBox_tree_CheckedChanged(object sender, EventArgs e)
    {
      if (this.measViewer1 == null || this.checkBox_info == null)
        return;

      if (object.Equals(this.measViewer1.TreeSignalsShow, this.checkBox_tree.Checked))
        return;

      this.measViewer1.TreeSignalsShow = this.checkBox_tree.Checked;
    }

    private void checkBox_info_CheckedChanged(object sender, EventArgs e)
    {
      if (this.measViewer1 == null || this.checkBox_info == null)
        return;

      if (object.Equals(this.measViewer1.InfoShow, this.checkBox_info.Checked))
        return;

      this.measViewer1.InfoShow = this.checkBox_info.Checked;
    }

    private void measViewer1_InfoVisibleChanged(object sender, EventArgs e)
    {
      if (this.measViewer1 == null || this.checkBox_info == null)
        return;

      if (object.Equals(this.measViewer1.InfoShow, this.checkBox_info.Checked))
        return;

      this.checkBox_info.Checked = this.measViewer1.InfoShow;
    }

    private void measViewer1_TreeSignalsVisibleChanged(object sender, EventArgs e)
    {
      if (this.measViewer1 == null || this.checkBox_tree == null)
        return;

      if (object.Equals(this.measViewer1.TreeSignalsShow, this.checkBox_tree.Checked))
        return;

      this.checkBox_tree.Checked = this.measViewer1.TreeSignalsShow;
    }

    /// <summary>
    /// Needs at least two axes in the points. The dialog chooses the X and Y axes and whether to
    /// use encoder values, and the path form is then shown modally.
    /// </summary>
    private void button_show_motion_path_Click(object sender, EventArgs e)
    {
      System.Collections.Generic.List<KgNcMeasure.CircleXyPoint> list = null;
      System.Collections.Generic.List<int> axes_indexes_list = null;
      if (KgNcMeasure.GetAxesIndexesList(this.PointsList, out axes_indexes_list) != ErrorCodes.NoError ||
          axes_indexes_list == null || axes_indexes_list.Count < 2)
      {
        MessageBox.Show(this, "Нет подходящих осей", "Траектория");
        return;
      }

      int x_index = 0;
      int y_index = 0;
      bool use_encoder = false;
      using (AxesSelectForm2d diag_form = new AxesSelectForm2d(axes_indexes_list))
      {
        if (diag_form.ShowDialog() != DialogResult.OK)
          return;

        x_index = diag_form.ax1_index;
        y_index = diag_form.ax2_index;
        use_encoder = diag_form.use_encoder;
      }

      // A negative index means the dialog did not choose an axis.
      if (x_index < 0 || y_index < 0)
      {
        MessageBox.Show(this, "Не определены оси для показа", "Круговая диаграмма");
        return;
      }

      if (this.Prepare2dDiagData((uint)x_index, (uint)y_index, use_encoder, out list) != ErrorCodes.NoError)
      {
        MessageBox.Show(this, "Нет данных для показа", "Траектория");
        return;
      }

      LabMotionPathForm diag_form2 = new LabMotionPathForm();
      diag_form2.ShowPoints(list);
      diag_form2.ShowDialog(this);
    }

    /// <summary>
    /// Like the path button, but the circle preparation also uses the KG data from a Heidenhain
    /// file. The dialog's radius percent is used only when removal of distant points is ticked;
    /// otherwise 0 is passed. Errors show the text that the preparation returns.
    /// </summary>
    private void button_show_circ_graph_Click(object sender, EventArgs e)
    {
      System.Collections.Generic.List<KgNcMeasure.CircleXyPoint> list = null;
      System.Collections.Generic.List<int> axes_indexes_list = null;
      if (KgNcMeasure.GetAxesIndexesList(this.PointsList, out axes_indexes_list) != ErrorCodes.NoError ||
          axes_indexes_list == null || axes_indexes_list.Count < 2)
      {
        MessageBox.Show(this, "Нет подходящих осей", "Круговая диаграмма");
        return;
      }

      int x_index = 0;
      int y_index = 0;
      bool use_encoder = false;
      uint del_radius_percent = 0;
      double circ_center_x_value = 0;


      using (AxesSelectFormCircle diag_form = new AxesSelectFormCircle(axes_indexes_list))
      {
        if (diag_form.ShowDialog() != DialogResult.OK)
          return;

        x_index = diag_form.ax1_index;
        y_index = diag_form.ax2_index;
        use_encoder = diag_form.use_encoder;
        if (diag_form.del_remote_points == true)
          del_radius_percent = diag_form.del_radius_percent;
      }

      Tuple<ErrorCodes, string> res = KgNcMeasure.PreparePointsForCircDiag(this.PointsList, 
        this._kg_data, x_index, y_index,
        use_encoder, del_radius_percent, 
        out list, out circ_center_x_value);

      if (res.Item1 != ErrorCodes.NoError)
      {
        MessageBox.Show(res.Item2, "Круговая диаграмма");
        return;
      }

      CircleDiagForm diag_form2 = new CircleDiagForm();
      diag_form2.ShowPoints(list, circ_center_x_value); // Показ точек круговой диаграммы
      // The source file name is shown only for data that was read from a file, because assigning
      // PointsList clears it.
      if (!string.IsNullOrEmpty(_filename))
        diag_form2.Text = diag_form2.ConstTitleText + " " + _filename;
      // Shown modelessly and owned by this form, unlike the path form.
      diag_form2.Show(this);
    }




    /// <summary>
    /// Performs the same checks and returns the same result codes as Prepare2dDiagData.
    /// </summary>
    protected ErrorCodes PrepareCircleDiagData(uint ax_x_index, uint ax_y_index, bool use_enc, out System.Collections.Generic.List<KgNcMeasure.CircleXyPoint> xyPointsList)
    {
      xyPointsList = null;
      // неоходимо соблюдение неравенства ax1_index < ax2_index
      if (this.PointsList == null || this.PointsList.Count <= 0)
        return ErrorCodes.Error_no_data;

      ErrorCodes res = ErrorCodes.NoError;

      try
      {
        res = KgNcMeasure.GetXyData(this.PointsList, ax_x_index, ax_y_index, use_enc, out xyPointsList);
        if (res != ErrorCodes.NoError)
          return res;

        if ((xyPointsList.Count <= 3))
          return ErrorCodes.GenericError;

      }
      catch
      {
        return ErrorCodes.GenericError;
      }

      return ErrorCodes.NoError;
    }

    /// <summary>
    /// Returns Error_no_data for an empty list. It returns GenericError for three or fewer XY points or any
    /// exception.
    /// </summary>
    protected ErrorCodes Prepare2dDiagData(uint ax_x_index, uint ax_y_index, bool use_enc, out System.Collections.Generic.List<KgNcMeasure.CircleXyPoint> xyPointsList)
    {
      xyPointsList = null;
      // неоходимо соблюдение неравенства ax1_index < ax2_index
      if (this.PointsList == null || this.PointsList.Count <= 0)
        return ErrorCodes.Error_no_data;

      ErrorCodes res = ErrorCodes.NoError;

      try
      {
        // An error from GetXyData is returned unchanged. Only the count check and exceptions turn
        // into GenericError.
        res = KgNcMeasure.GetXyData(this.PointsList, ax_x_index, ax_y_index, use_enc, out xyPointsList);
        if (res != ErrorCodes.NoError)
          return res;

        if (xyPointsList.Count <= 3)
          return ErrorCodes.GenericError;
      }
      catch
      {
        return ErrorCodes.GenericError;
      }

      return ErrorCodes.NoError;
    }



    /// <summary>
    /// The parsing runs on a separate thread. The method returns at once, and the thread later
    /// shows the generated text in its own modal dialog.
    /// </summary>
    private void button_test_Click(object sender, EventArgs e)
    {
      System.Threading.Thread thr = new System.Threading.Thread(TestThreadFunc);
      thr.Start();

      return;
    }


    /// <summary>
    /// Reads User records whose ASCII text has at least three comma-separated parts: a command
    /// name, "index = N" and "value = M". Each record becomes a JogMotionData entry. The list is
    /// then written out as C# calls with Sleep pauses between them, which replays the recorded jog
    /// commands.
    /// </summary>
    protected virtual void TestThreadFunc()
    {
      if (this.rawPointsList == null || this.rawPointsList.Count <= 0)
        return;

      List<JogMotionData> jogList = new List<JogMotionData>();
      int count = this.rawPointsList.Count;

      for (int i = 0; i < count; i++)
      {
        var pt = this.rawPointsList[i];
        if (pt.header.data_type != DiagDataType.User)
          continue;

        var udt = pt.user_data;
        if (udt.size_in_bytes == 0)
          continue;

        string userText = System.Text.Encoding.ASCII.GetString(udt.data);
        if (string.IsNullOrEmpty(userText))
          continue;

        string[] subs = userText.Split(',');
        if (subs.Length < 3)
          continue;



        // Unknown command names skip the record through continue inside the switch.
        JogMotionKind kind = JogMotionKind.Stop;
        uint uiVal = 0;
        int iVal = 0;

        string subss = subs[0].Trim();
        switch (subss)
        {
          case "JogAxisStop":
            kind = JogMotionKind.Stop;
            break;
          case "JogAxisAbsPos":
            kind = JogMotionKind.AbsPos;
            break;
          case "JogAxisRelPos":
            kind = JogMotionKind.RelPos;
            break;
          case "JogAxisVel":
            kind = JogMotionKind.Vel;
            break;
          case "JogAxisVelSpindle":
            kind = JogMotionKind.VelSpindle;
            break;
          default:
            continue;
        }


        subss = subs[1].Replace("index = ", "");
        if (!BaseInvariantDataParser.TryParseUInt32(subss, out uiVal))
          continue;

        // Stop ignores the value part, so iVal stays 0. The part must still exist, because records
        // with fewer than three parts were skipped earlier.
        if (kind != JogMotionKind.Stop)
        {
          subss = subs[2].Replace("value = ", "");
          if (!BaseInvariantDataParser.TryParseInt32(subss, out iVal))
            continue;
        }


        var jd = new JogMotionData();

        jd.ChanNumber = (int)udt.chanNum;
        jd.AxIndex = (int)uiVal;
        jd.Kind = kind;
        jd.RelTimeMks = pt.header.rel_time_mks;
        jd.Value = iVal;
        jogList.Add(jd);

      }

      if (jogList.Count <= 0)
        return;

      // Times are rebased on the first entry, so it has time 0 and no Sleep is written before it.
      uint tt = jogList[0].RelTimeMks;
      for (int i = 0; i < jogList.Count; i++)
      {
        jogList[i].RelTimeMks -= tt;
      }



      string s = "";
      uint ui = 0;
      string add;
      for (int i = 0; i < jogList.Count; i++)
      {
        var jogMot = jogList[i];
        if (jogMot.RelTimeMks > 0)
        {
          // Pauses are the gap since the previous pause in microseconds divided by 1000. For
          // example, times of 500000 and then 2500000 µs give Sleep(500) and then Sleep(2000).
          // Entries at time 0 add no pause.
          int dd = (int)(jogMot.RelTimeMks - ui) / 1000;
          ui = jogMot.RelTimeMks;

          add = "\r\nSystem.Threading.Thread.Sleep(" + dd.ToString() + ");\r\n";
          s = s + add;
        }

        add = "this.client.";
        switch (jogMot.Kind)
        {
          case JogMotionKind.Stop:
            add = add + "ProcessStop(" + jogMot.ChanNumber.ToString() + ");\r\n";
            break;
          case JogMotionKind.AbsPos:
            add = add + "NcJogAbsPos(NcAxAssignment.PhisAx, " + jogMot.ChanNumber.ToString() + ", " + jogMot.AxIndex.ToString() + ", " + jogMot.Value.ToString() + ");\r\n";
            break;
          case JogMotionKind.RelPos:
            add = add + "NcJogRelPos(NcAxAssignment.PhisAx, " + jogMot.ChanNumber.ToString() + ", " + jogMot.AxIndex.ToString() + ", " + jogMot.Value.ToString() + ");\r\n";
            break;
          case JogMotionKind.Vel:
          // VelSpindle entries produce the same NcJogVel call as Vel.
          case JogMotionKind.VelSpindle:
            add = add + "NcJogVel(NcAxAssignment.PhisAx, " + jogMot.ChanNumber.ToString() + ", " + jogMot.AxIndex.ToString() + ", " + jogMot.Value.ToString() + ");\r\n";
            break;
          default:
            continue;
        }
        s = s + add;
      }

      using (LabSimpleTextForm eff = new LabSimpleTextForm(s))
      {
        eff.ShowDialog();
      }

    }


    /// <summary>
    /// The viewer is initialised here rather than in the constructor. Points assigned before the
    /// form was shown are displayed now, because the PointsList setter skipped UpdateInfo while
    /// isInit was false.
    /// </summary>
    private void MeasViewForm_Shown(object sender, EventArgs e)
    {
      this.measViewer1.InitControl(this.server, true);

      this.isInit = true;
      if (rawPointsList != null)
        this.UpdateInfo();
    }


    /// <summary>
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
      // Only the designer's components container is disposed here. Child controls are handled by
      // the base Form.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором форм Windows

    /// <summary>
    /// Требуемый метод для поддержки конструктора — не изменяйте 
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      this.button_save = new System.Windows.Forms.Button();
      this.button_read = new System.Windows.Forms.Button();
      this.textBox_info = new System.Windows.Forms.TextBox();
      this.button_clear = new System.Windows.Forms.Button();
      this.checkBox_lockOutput = new System.Windows.Forms.CheckBox();
      this.checkBox_tree = new System.Windows.Forms.CheckBox();
      this.checkBox_info = new System.Windows.Forms.CheckBox();
      this.button_show_motion_path = new System.Windows.Forms.Button();
      this.button_show_circ_graph = new System.Windows.Forms.Button();
      this.button_test = new System.Windows.Forms.Button();
      this.measViewer1 = new DravoTra.MeasViewer();
      this.SuspendLayout();
      // 
      // button_save
      // 
      this.button_save.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.button_save.Location = new System.Drawing.Point(802, 517);
      this.button_save.Name = "button_save";
      this.button_save.Size = new System.Drawing.Size(103, 23);
      this.button_save.TabIndex = 1;
      this.button_save.Text = "Сохранить ...";
      this.button_save.UseVisualStyleBackColor = true;
      this.button_save.Click += new System.EventHandler(this.button_save_Click);
      // 
      // button_read
      // 
      this.button_read.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.button_read.Location = new System.Drawing.Point(802, 492);
      this.button_read.Name = "button_read";
      this.button_read.Size = new System.Drawing.Size(103, 23);
      this.button_read.TabIndex = 2;
      this.button_read.Text = "Прочитать ...";
      this.button_read.UseVisualStyleBackColor = true;
      this.button_read.Click += new System.EventHandler(this.button_read_Click);
      // 
      // textBox_info
      // 
      this.textBox_info.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.textBox_info.Location = new System.Drawing.Point(2, 492);
      this.textBox_info.Multiline = true;
      this.textBox_info.Name = "textBox_info";
      this.textBox_info.ReadOnly = true;
      this.textBox_info.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      this.textBox_info.Size = new System.Drawing.Size(685, 48);
      this.textBox_info.TabIndex = 3;
      // 
      // button_clear
      // 
      this.button_clear.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.button_clear.Location = new System.Drawing.Point(802, 463);
      this.button_clear.Name = "button_clear";
      this.button_clear.Size = new System.Drawing.Size(103, 23);
      this.button_clear.TabIndex = 4;
      this.button_clear.Text = "Очистить";
      this.button_clear.UseVisualStyleBackColor = true;
      this.button_clear.Click += new System.EventHandler(this.button_clear_Click);
      // 
      // checkBox_lockOutput
      // 
      this.checkBox_lockOutput.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.checkBox_lockOutput.Location = new System.Drawing.Point(699, 463);
      this.checkBox_lockOutput.Name = "checkBox_lockOutput";
      this.checkBox_lockOutput.Size = new System.Drawing.Size(97, 23);
      this.checkBox_lockOutput.TabIndex = 8;
      this.checkBox_lockOutput.Text = "Стоп журн.";
      this.checkBox_lockOutput.UseVisualStyleBackColor = true;
      this.checkBox_lockOutput.CheckedChanged += new System.EventHandler(this.checkBox_lockOutput_CheckedChanged);
      // 
      // checkBox_tree
      // 
      this.checkBox_tree.Location = new System.Drawing.Point(699, 492);
      this.checkBox_tree.Name = "checkBox_tree";
      this.checkBox_tree.Size = new System.Drawing.Size(65, 17);
      this.checkBox_tree.TabIndex = 9;
      this.checkBox_tree.Text = "Дерево";
      this.checkBox_tree.UseVisualStyleBackColor = true;
      this.checkBox_tree.CheckedChanged += new System.EventHandler(this.checkBox_tree_CheckedChanged);
      // 
      // checkBox_info
      // 
      this.checkBox_info.Location = new System.Drawing.Point(699, 521);
      this.checkBox_info.Name = "checkBox_info";
      this.checkBox_info.Size = new System.Drawing.Size(81, 19);
      this.checkBox_info.TabIndex = 10;
      this.checkBox_info.Text = "Свойства";
      this.checkBox_info.UseVisualStyleBackColor = true;
      this.checkBox_info.CheckedChanged += new System.EventHandler(this.checkBox_info_CheckedChanged);
      // 
      // button_show_motion_path
      // 
      this.button_show_motion_path.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.button_show_motion_path.Location = new System.Drawing.Point(802, 492);
      this.button_show_motion_path.Name = "button_show_motion_path";
      this.button_show_motion_path.Size = new System.Drawing.Size(103, 23);
      this.button_show_motion_path.TabIndex = 5;
      this.button_show_motion_path.Text = "Траект ...";
      this.button_show_motion_path.UseVisualStyleBackColor = true;
      this.button_show_motion_path.Click += new System.EventHandler(this.button_show_motion_path_Click);
      // 
      // button_show_circ_graph
      // 
      this.button_show_circ_graph.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.button_show_circ_graph.Location = new System.Drawing.Point(802, 492);
      this.button_show_circ_graph.Name = "button_show_circ_graph";
      this.button_show_circ_graph.Size = new System.Drawing.Size(103, 23);
      this.button_show_circ_graph.TabIndex = 6;
      this.button_show_circ_graph.Text = "Круг. диаг ...";
      this.button_show_circ_graph.UseVisualStyleBackColor = true;
      this.button_show_circ_graph.Click += new System.EventHandler(this.button_show_circ_graph_Click);
      // 
      // button_test
      // 
      this.button_test.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
      this.button_test.Location = new System.Drawing.Point(802, 463);
      this.button_test.Name = "button_test";
      this.button_test.Size = new System.Drawing.Size(103, 23);
      this.button_test.TabIndex = 7;
      this.button_test.Text = "Генер. Jog ...";
      this.button_test.UseVisualStyleBackColor = true;
      this.button_test.Click += new System.EventHandler(this.button_test_Click);
      // 
      // measViewer1
      // 
      this.measViewer1.Active = false;
      this.measViewer1.BackColor = System.Drawing.SystemColors.Control;
      this.measViewer1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.measViewer1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.measViewer1.ForeColor = System.Drawing.SystemColors.ControlText;
      this.measViewer1.InfoShow = true;
      this.measViewer1.InfoShowHeight = 100;
      this.measViewer1.Location = new System.Drawing.Point(12, 12);
      this.measViewer1.Name = "measViewer1";
      this.measViewer1.RowHeight = 18;
      this.measViewer1.Size = new System.Drawing.Size(949, 423);
      this.measViewer1.TabIndex = 0;
      this.measViewer1.TabStop = false;
      this.measViewer1.TreeSignalsShow = true;
      this.measViewer1.TreeSignalsWidth = 200;
      this.measViewer1.TreeSignalsVisibleChanged += new System.EventHandler<System.EventArgs>(this.measViewer1_TreeSignalsVisibleChanged);
      this.measViewer1.InfoVisibleChanged += new System.EventHandler<System.EventArgs>(this.measViewer1_InfoVisibleChanged);
      // 
      // MeasViewForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(1010, 543);
      this.Controls.Add(this.checkBox_info);
      this.Controls.Add(this.checkBox_tree);
      this.Controls.Add(this.measViewer1);
      this.Controls.Add(this.checkBox_lockOutput);
      this.Controls.Add(this.button_clear);
      this.Controls.Add(this.textBox_info);
      this.Controls.Add(this.button_read);
      this.Controls.Add(this.button_save);
      this.Controls.Add(this.button_show_motion_path);
      this.Controls.Add(this.button_show_circ_graph);
      this.Controls.Add(this.button_test);
      this.Name = "MeasViewForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Измерения";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MeasViewForm_FormClosing);
      this.Load += new System.EventHandler(this.MeasViewForm_Load);
      this.Shown += new System.EventHandler(this.MeasViewForm_Shown);
      this.Resize += new System.EventHandler(this.MeasViewForm_Resize);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

#endregion

  }
}
