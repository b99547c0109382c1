using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using EvvaVo;
using static EvvaVo.KgNcMeasure;

using PcNcTerminalCommon;
using PcNc.CodeEditor;

namespace DravoTra
{
  public partial class LabCircleDiagControl : UserControl
  {
    // радиус, мм, окружности, представляющей задание
    protected double _radius_mm = 100.0;
    // предельная ошибка, мкМ, и связанные с ней значения
    protected uint _lim_mkm = 100;
    /// <summary>
    /// These two fields are not read by the code shown here.
    /// </summary>
    protected double _max_rel_delta = 1.0;
    protected double _min_rel_delta = 1.0;

    // информация о коэффициентах
    protected double _ref_mm_for_pix = 1.0;
    /// <summary>
    /// All pixel fields below are derived by RecalcKoeff from the paint area and the percents. They
    /// are not meant to be set directly.
    /// </summary>
    protected int _ref_radius_pix = 100;
    protected double _lim_mm_for_pix = 1.0;
    protected int _lim_radius_pix_min = 1;
    protected int _lim_radius_pix_max = 1;

    // значения приближения/удаления: позволяет управлять отображением
    protected DoubleSeries _zoom_series = new DoubleSeries();

    // максимальная скорость подачи на радиальном участке, мм/сек
    protected double _max_vel_mm_sec = 100.0;

    // цвета и графические объекты для отображения
    // цвет фона
    protected Color _oscBackColor = Color.White;
    // цвет опорной окружности
    protected Color _oscRefCircleColor = Color.Black;
    protected Pen _oscRefCirclePen;
    // цвет окружностей пределов
    protected Color _oscLimCircleColor = Color.Violet;
    protected Pen _oscLimCirclePen;
    // цвет данных, изначальный
    protected Color _oscDataColor = Color.DarkGreen;
    protected Pen _oscDataPen;
    // цвет данных при движении по часовой стрелке
    protected Color _oscDataCwColor = Color.Blue;
    protected Pen _oscDataCwPen;
    // цвет данных при движении против часовой стрелки
    protected Color _oscDataCcwColor = Color.Red;
    protected Pen _oscDataCcwPen;

    // цвет полупрозрачной подложки
    protected Pen _oscDataPen_s;
    // цвет полупрозрачной подложки
    protected Pen _oscDataCwPen_s;
    // цвет полупрозрачной подложки
    protected Pen _oscDataCcwPen_s;
    // альфа-канал для полупрозрачной подложки
    protected int _alpha = 40;

    // цвет данных при команде, изначальный
    protected Color _oscDataCmdColor = Color.Cyan;
    protected Pen _oscDataCmdPen;

    // относительные размеры опорной окружности и полей для отклонений 
    protected uint _oscRefCirclePercent = 70;
    protected uint _oscLimCirclePercent = 20;
    // шрифт для подписей
    protected Font _oscLegendFont;

    // директивы на отображение
    protected bool _show_circle = true;
    protected bool _show_cmd = true;
    protected bool _show_lim = true;
    protected bool _show_legend = true;

    // текст к диаграмме
    protected string _status_text = "";

    // признак - окно имеет фокус ввода
    protected bool _is_focused = false;

    // список координат
    // опорный
    protected List<CircleXyPoint> _xyPointsList;
    // для сравнения
    protected List<CircleXyPoint> _xyPointsList_s;
    // координаты центра рисования
    protected Point _centerPoint;
    // имя файла последней загрузки
    protected string _filename = "";

    // дистанцию ошибки установки указателя для вывода текста, квад.
    protected uint _point_catch_delta = 10;

    // лист возвратов
    // структура для листа возвратов
    public class UndoRedoData
    {
      public List<CircleXyPoint> xyPointsList = new List<CircleXyPoint>();
      public bool show_cmd;
      // конструктор с копированием
      public UndoRedoData(List<CircleXyPoint> xyPointsList,
        bool show_cmd)
      {
        this.xyPointsList.Clear();
        for (int ii = 0; ii < xyPointsList.Count; ii++)
        {
          this.xyPointsList.Add(new CircleXyPoint(xyPointsList[ii]));
        }
        this.show_cmd = show_cmd;
      }
    }// public class UndoRedoData

    // лист возвратов
    protected List<UndoRedoData> _undo_list;

    // ширина панели кнопок
    protected int _btn_width = 120;

    // конструктор
    public LabCircleDiagControl()
      : base()
    {
      this.InitializeComponent();

      this.MouseWheel += new MouseEventHandler(LabCircleDiagControl_MouseWheel);

      this._zoom_series.AddItem(1.0);
      this._zoom_series.AddItem(1.5);
      this._zoom_series.AddItem(2.0);
      this._zoom_series.AddItem(3.0);
      this._zoom_series.AddItem(4.0);
      this._zoom_series.AddItem(5.0);

      // создадим графические объекты
      this.InitGraphics();

      // Alpha must be set after InitGraphics. The setter destroys and recreates the
      // semi-transparent pens, and it replaces the field default of 40 with the value derived from
      // the spin box.
      this.Alpha = (int)this.numericUpDown_alpha_percent.Value;

      this.textBox_limit.Text = this._lim_mkm.ToString();

      this._centerPoint = new Point();

      this._show_circle = this.checkBox_ref_circle.Checked;
      this._show_cmd = this.checkBox_cmd.Checked;
      this._show_lim = this.checkBox_lim.Checked;
      this._show_legend = this.checkBox_legend.Checked;

      this._undo_list = new List<UndoRedoData>();

      this.RecalcKoeff();
      this.UpdateButtons();

      this.set_checkBox_show_comp_text();

    }// public LabCircleDiagControl()
    // макс. скорость
    public double FilterMaxVelMmSec
    {
      get { return this._max_vel_mm_sec; }
      set
      {
        // The speed is kept at 0.1 mm/s or more.
        if (value < 0.1) value = 0.1;
        this._max_vel_mm_sec = value;
        // The spin box is written only when it differs, so its ValueChanged handler does not redo
        // the same assignment.
        if ((Decimal)this._max_vel_mm_sec != this.numericUpDown_filter.Value)
          this.numericUpDown_filter.Value = (Decimal)this._max_vel_mm_sec;
      }
    }// public double FilterMaxVelMmSec
    // цвет фона
    public Color OscBackColor
    {
      get { return this._oscBackColor; }
      set
      {
        this._oscBackColor = value;
        this.Invalidate();
      }
    }// public Color OscBackColor
    // цвет идеальной окружности
    public Color RefCircleColor
    {
      get { return this._oscRefCircleColor; }
      set
      {
        this._oscRefCircleColor = value;
        // удалим старый цвет, если он был
        LabObjUtilites.Destroy<Pen>(ref this._oscRefCirclePen);
        // изменим цвет
        this._oscRefCirclePen = new Pen(this._oscRefCircleColor);
        // обновим
        this.Invalidate();
      }
    }// public Color RefCircleColor
    // цвет окружностей пределов
    public Color LimCircleColor
    {
      get { return this._oscLimCircleColor; }
      set
      {
        this._oscLimCircleColor = value;
        // удалим старый цвет, если он был
        LabObjUtilites.Destroy<Pen>(ref this._oscLimCirclePen);
        // изменим цвет
        this._oscLimCirclePen = new Pen(this._oscLimCircleColor);
        // обновим
        this.Invalidate();
      }
    }// public Color LimCircleColor
    // цвет данных нет движения
    public Color DataColor
    {
      get { return this._oscDataColor; }
      set
      {
        this._oscDataColor = value;
        // удалим старый цвет, если он был
        LabObjUtilites.Destroy<Pen>(ref this._oscDataPen);
        this._oscDataPen = new Pen(this._oscDataColor);
        LabObjUtilites.Destroy<Pen>(ref this._oscDataPen_s);
        this._oscDataPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataColor));
        // обновим
        this.Invalidate();
      }
    }// public Color DataColor
    // цвет данных движения по часовой стрелке
    public Color DataCwColor
    {
      get { return this._oscDataCwColor; }
      set
      {
        this._oscDataCwColor = value;
        // удалим старый цвет, если он был
        LabObjUtilites.Destroy<Pen>(ref this._oscDataCwPen);
        this._oscDataCwPen = new Pen(this._oscDataCwColor);
        LabObjUtilites.Destroy<Pen>(ref this._oscDataCwPen_s);
        this._oscDataCwPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataCwColor));
        // обновим
        this.Invalidate();
      }
    }// public Color DataCwColor
    // цвет данных движения против часовой стрелки
    public Color DataCcwColor
    {
      get { return this._oscDataCcwColor; }
      set
      {
        this._oscDataCcwColor = value;
        // удалим старый цвет, если он был
        LabObjUtilites.Destroy<Pen>(ref this._oscDataCcwPen);
        this._oscDataCcwPen = new Pen(this._oscDataCcwColor);
        LabObjUtilites.Destroy<Pen>(ref this._oscDataCcwPen_s);
        this._oscDataCcwPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataCcwColor));
        // обновим
        this.Invalidate();
      }
    }// public Color DataCcwColor
    // цвет данных команды
    public Color DataCmdColor
    {
      get { return this._oscDataCmdColor; }
      set
      {
        this._oscDataCmdColor = value;
        // удалим старый цвет, если он был
        LabObjUtilites.Destroy<Pen>(ref this._oscDataCmdPen);
        // изменим цвет
        this._oscDataCmdPen = new Pen(this._oscDataCmdColor);
        // обновим
        this.Invalidate();
      }
    }// public Color DataCmdColor
    // альфа-канал для полупрозрачной подложки
    public int Alpha
    {
      get { return this._alpha; }
      set
      {
        if (value < 0) value = 0;
        if (value > 100) value = 100;
        // The spin box holds transparency in percent and is inverted into a GDI+ alpha. Example:
        // 75 % gives 255 - 19125 / 100 = 255 - 191 = 64. 0 % gives 255 (opaque) and 100 % gives 0
        // (invisible). Input is clamped to 0..100 first.
        this._alpha = 255 - ((255 * value) / 100);
        // удалим старые перья полупрозрачной подложки
        LabObjUtilites.Destroy<Pen>(ref this._oscDataPen_s);
        LabObjUtilites.Destroy<Pen>(ref this._oscDataCwPen_s);
        LabObjUtilites.Destroy<Pen>(ref this._oscDataCcwPen_s);
        // создадим новые полупрозрачные подложки
        this._oscDataPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataColor));
        this._oscDataCwPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataCwColor));
        this._oscDataCcwPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataCcwColor));
        // обновим
        this.Invalidate();
      }
    }// public int Alpha
    // шрифт для отображения текста
    public Font LegendFont
    {
      get { return this._oscLegendFont; }
      set
      {
        this._oscLegendFont = value;
        this.Invalidate();
      }
    }// public Font LegendFont
    // размер опорной окружности, % - экран отображения
    public uint RefCirclePercent
    {
      get { return this._oscRefCirclePercent; }
      set
      {
        // Values outside 10..200 are ignored silently, with no change and no recalculation.
        if (value < 10 || value > 200) return;
        this._oscRefCirclePercent = value;
        this.RecalcKoeff();
      }
    }// public uint RefCirclePercent
    // размер пределов, % - опорная окружность
    public uint LimCirclePercent
    {
      get { return this._oscLimCirclePercent; }
      set
      {
        // Values outside 10..100 are ignored silently.
        if (value < 10 || value > 100) return;
        this._oscLimCirclePercent = value;
        this.RecalcKoeff();
      }
    }// public uint LimCirclePercent
    // создадим графические объекты
    protected void InitGraphics()
    {
      // цвет идеальной окружности
      this._oscRefCirclePen = new Pen(this._oscRefCircleColor);
      // цвет окружностей пределов
      this._oscLimCirclePen = new Pen(this._oscLimCircleColor);
      // цвет данных
      this._oscDataPen = new Pen(this._oscDataColor);
      // цвет данных для CW
      this._oscDataCwPen = new Pen(this._oscDataCwColor);
      // цвет данных для CCW
      this._oscDataCcwPen = new Pen(this._oscDataCcwColor);
      // цвет данных для команды
      this._oscDataCmdPen = new Pen(this._oscDataCmdColor);
      // шрифт для подписей
      this._oscLegendFont = new Font("Arial", 7.0f);
      // цвет полупрозрачной подложки
      this._oscDataPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataColor));
      this._oscDataCwPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataCwColor));
      this._oscDataCcwPen_s = new Pen(Color.FromArgb(this._alpha, this._oscDataCcwColor));
    }// protected void InitGraphics()
    // уничтожим графические объекты
    protected void DestroyGraphics()
    {
      // цвет идеальной окружности
      LabObjUtilites.Destroy<Pen>(ref this._oscRefCirclePen);
      // цвет окружностей пределов
      LabObjUtilites.Destroy<Pen>(ref this._oscLimCirclePen);
      // цвет данных
      LabObjUtilites.Destroy<Pen>(ref this._oscDataPen);
      // цвет данных для CW
      LabObjUtilites.Destroy<Pen>(ref this._oscDataCwPen);
      // цвет данных для CCW
      LabObjUtilites.Destroy<Pen>(ref this._oscDataCcwPen);
      // цвет данных для команды
      LabObjUtilites.Destroy<Pen>(ref this._oscDataCmdPen);
      // шрифт для подписей
      LabObjUtilites.Destroy<Font>(ref this._oscLegendFont);
      // цвет полупрозрачной подложки
      LabObjUtilites.Destroy<Pen>(ref this._oscDataPen_s);
      LabObjUtilites.Destroy<Pen>(ref this._oscDataCwPen_s);
      LabObjUtilites.Destroy<Pen>(ref this._oscDataCcwPen_s);
    }// protected void DestroyGraphics()
    // обработчик события "колеса мыши"
    private void LabCircleDiagControl_MouseWheel(object sender, MouseEventArgs e)
    {
      if (e.Delta > 0) this.Zoom(true);
      else if (e.Delta < 0) this.Zoom(false);
    }// private void LabCircleDiagControl_MouseWheel(object sender, MouseEventArgs e)
    // обработчик изменения размера элемента управления
    private void LabCircleDiagControl_Resize(object sender, EventArgs e)
    {
      // получим координаты области, где расположены кнопки - левый верхний угол
      int width = this.ClientSize.Width;
      int height = this.ClientSize.Height;
      int btn_width = this._btn_width;
      int btn_height = 20;
      // задать координаты кнопки чтения
      int top = 0;
      int left = 0;
      // Controls are stacked 20 px apart from the top in a fixed order. This overrides the
      // designer locations, so reordering here changes the layout.
      this.button_read.SetBounds(left, top, btn_width, btn_height);
      // задать координаты кнопки записи
      top += btn_height;
      this.button_save.SetBounds(left, top, btn_width, btn_height);
      // задать координаты кнопки сохр. как фон
      top += btn_height;
      this.button_set_as_comp.SetBounds(left, top, btn_width, btn_height);
      // задать координаты кнопки "ПРЕДЕЛ"
      top += btn_height;
      this.label_limit.SetBounds(left, top, btn_width, btn_height);
      top += btn_height;
      this.textBox_limit.SetBounds(left, top, btn_width, btn_height);
      // задать координаты кнопки "+"
      top += btn_height;
      this.button_plus.SetBounds(left, top, btn_width, btn_height);
      // задать координаты кнопки "-"
      top += btn_height;
      this.button_minus.SetBounds(left, top, btn_width, btn_height);
      // вывод опорной окружности
      top += btn_height;
      this.checkBox_ref_circle.SetBounds(left, top, btn_width, btn_height);
      // вывод позиции по команде ПЧ
      top += btn_height;
      this.checkBox_cmd.SetBounds(left, top, btn_width, btn_height);
      // вывод пределов
      top += btn_height;
      this.checkBox_lim.SetBounds(left, top, btn_width, btn_height);
      // вывод обозначений
      top += btn_height;
      this.checkBox_legend.SetBounds(left, top, btn_width, btn_height);
      // заголовок Скор., мм/сек
      top += btn_height;
      this.label_filter.SetBounds(left, top, btn_width, btn_height);
      // ввод макс. скорости
      top += btn_height;
      this.numericUpDown_filter.SetBounds(left, top, btn_width, btn_height);
      // фильтровать
      top += btn_height;
      this.button_filter.SetBounds(left, top, btn_width, btn_height);
      // отменить
      top += btn_height;
      this.button_undo.SetBounds(left, top, btn_width, btn_height);
      // в фон
      top += btn_height;
      this.button_load_comp.SetBounds(left, top, btn_width, btn_height);
      // очистить фон
      top += btn_height;
      this.button_clear_comp.SetBounds(left, top, btn_width, btn_height);
      // вывести фон
      top += btn_height;
      this.checkBox_show_comp.SetBounds(left, top, btn_width, btn_height);
      // заголовок прозрачности фона
      top += btn_height;
      this.label_alpha.SetBounds(left, top, btn_width, btn_height);
      // прозрачность фона
      top += btn_height;
      this.numericUpDown_alpha_percent.SetBounds(left, top, btn_width, btn_height);
      // тест
      top += btn_height;
      this.button_test.SetBounds(left, top, btn_width, btn_height);

      // позицию (0,0) в системе координат кнопок
      left = 0;
      top = 0;
      // перенесем координаты начала рисования - в центр области отображения
      this._centerPoint.X = left + btn_width + (width - btn_width) / 2;
      this._centerPoint.Y = top + height / 2;
      // пересчитаем коэффициенты
      this.RecalcKoeff();
    }// private void LabCircleDiagControl_Resize(object sender, EventArgs e)
    // обработчик установки фокуса ввода
    private void LabCircleDiagControl_Enter(object sender, EventArgs e)
    {
      // фокус ввода установлен
      this._is_focused = true;
      this.Invalidate();
    }
    // обработчик потере фокуса ввода
    private void LabCircleDiagControl_Leave(object sender, EventArgs e)
    {
      // фокус ввода не установлен
      this._is_focused = false;
      this.Invalidate();
    }

    // приближение/удаление
    public virtual void Zoom(bool plus)
    {
      double new_lim_mkm = 0.0;
      if (plus)
      {
        // приблизим изображение
        new_lim_mkm = this._zoom_series.GetPrevValue((double)_lim_mkm);
        // The truncating cast means 1.5 is stored as 1 when zooming in.
        this._lim_mkm = (uint)new_lim_mkm;
      }
      else
      {
        // отдалим изображение
        new_lim_mkm = this._zoom_series.GetNextValue((double)_lim_mkm);
        this._lim_mkm = (uint)new_lim_mkm;
        // Zoom values are fractional (1.5) but _lim_mkm is a uint. Truncating 1.5 gives 1 again,
        // so zooming out from 1 would never move. Forcing 2 makes the step take effect.
        if ((this._lim_mkm == 1) && (new_lim_mkm > 1.1)) 
          this._lim_mkm = 2;
      }
      this.UpdateButtons();
      // Clamping happens after UpdateButtons, so the button enabled state reflects the value
      // before this final 1..10000 clamp.
      if (this._lim_mkm <= 1)
        this._lim_mkm = 1;
      else if (this._lim_mkm > 10000)
        this._lim_mkm = 10000;
      // обновим текстое поле с пределом
      this.textBox_limit.Text = this._lim_mkm.ToString();
      // пересчитаем коэффициенты
      this.RecalcKoeff();
    }// public virtual void Zoom(bool plus)

    // чтение диаграммы
    public virtual ErrorCodes ReadCircleDiagData(string filename)
    {
      // A missing file is rejected before any marshalling, so it is checked on the calling thread.
      if (!File.Exists(filename)) return ErrorCodes.GenericError;
      if (this.InvokeRequired)
      {
        DlgFileOp dlg = this.InternalReadCircleDiagData;
        // Invoke is synchronous here, unlike ShowPoints, because the error code has to be returned
        // to the calling thread.
        return (ErrorCodes)this.Invoke(dlg, new object[] { filename });
      }
      return this.InternalReadCircleDiagData(filename);
    }// public virtual ErrorCodes ReadCircleDiagData(string filename)
    // делегат для файловых операций
    public delegate ErrorCodes DlgFileOp(string filename);
    // чтение диаграммы
    protected virtual ErrorCodes InternalReadCircleDiagData(string filename)
    {
      try
      {
        // Undo history is cleared before parsing. A file that then fails to parse still leaves the
        // history empty while the old points stay displayed.
        this.ClearUndoRedo();

        List<CircleXyPoint> xyPointsList = new List<CircleXyPoint>();
        double radius_mm = 100;
        uint lim_mkm = 100u;

        string data_str = "";
        XmlDocument doc = new XmlDocument();
        doc.Load(filename);
        XmlElement root_element = doc.DocumentElement;
        // Get some specific nodes
        XmlElement el = XmlUtils.FindChildElement(root_element, "Settings");
        if (el != null)
        {
          // Settings are optional. Each attribute that is absent keeps the default (radius 100 mm)
          // or the current check box state. The check boxes are changed immediately, even if
          // parsing points fails later.
          data_str = XmlUtils.GetAttributeValue(el, "radius_mm");
          if (!string.IsNullOrEmpty(data_str))
          {
            radius_mm = double.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "lim_mkm");
          if (!string.IsNullOrEmpty(data_str))
          {
            lim_mkm = uint.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_circle");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_ref_circle.Checked = Boolean.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_cmd");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_cmd.Checked = Boolean.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_lim");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_lim.Checked = Boolean.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_legend");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_legend.Checked = Boolean.Parse(data_str);
          }
        }
        el = XmlUtils.FindChildElement(root_element, "Points");
        if (el != null)
        {
          if (el.HasChildNodes)
          {
            // Every child of Points must carry all six attributes. One missing or malformed value
            // throws, and the whole read returns ERROR with no points replaced. Numbers are parsed
            // with the current culture, matching how WriteCircleDiagData writes them.
            foreach (XmlNode item in el.ChildNodes)
            {
              CircleXyPoint pt = new CircleXyPoint();
              data_str = XmlUtils.GetAttributeValue(item, "x_cmd");
              pt.x_cmd = double.Parse(data_str);
              data_str = XmlUtils.GetAttributeValue(item, "x_cur");
              pt.x_cur = double.Parse(data_str);

              data_str = XmlUtils.GetAttributeValue(item, "y_cmd");
              pt.y_cmd = double.Parse(data_str);
              data_str = XmlUtils.GetAttributeValue(item, "y_cur");
              pt.y_cur = double.Parse(data_str);

              data_str = XmlUtils.GetAttributeValue(item, "time_mks");
              pt.time_mks = uint.Parse(data_str);

              data_str = XmlUtils.GetAttributeValue(item, "dir");
              // dir is stored as the enum member name, as written by pt.dir.ToString(), so
              // renaming enum members breaks reading older files.
              pt.dir = (CircleXyPoint.Direction)(Enum.Parse(typeof(CircleXyPoint.Direction), data_str));

              xyPointsList.Add(pt);
            }
          }
        }

        // покажем данные
        this.ShowPoints(filename, xyPointsList, radius_mm);
      }
      catch
      {
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }// protected virtual ErrorCodes InternalReadCircleDiagData(string filename)
    // запись диаграммы
    public virtual ErrorCodes WriteCircleDiagData(string filename)
    {
      try
      {
        string data_str = "";
        XmlDocument doc = new XmlDocument();
        doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><CircleDiagram></CircleDiagram>");
        XmlElement root_element = doc.DocumentElement;
        XmlElement el = XmlUtils.AddChildElement(doc, root_element, "Settings");
        // Values are formatted with the current culture, so a file round-trips only between
        // machines with the same decimal separator.
        el.SetAttribute("radius_mm", this._radius_mm.ToString());
        el.SetAttribute("lim_mkm", this._lim_mkm.ToString());
        el.SetAttribute("show_circle", this._show_circle.ToString());
        el.SetAttribute("show_cmd", this._show_cmd.ToString());
        el.SetAttribute("show_lim", this._show_lim.ToString());
        el.SetAttribute("show_legend", this._show_legend.ToString());

        // запишем данные
        el = XmlUtils.AddChildElement(doc, root_element, "Points");
        // запишем данные
        if (this._xyPointsList != null && this._xyPointsList.Count > 0)
        {
          for (int ii = 0; ii < this._xyPointsList.Count; ii++)
          {
            CircleXyPoint pt = this._xyPointsList[ii];
            XmlElement el_pt = XmlUtils.AddChildElement(doc, el, "Point");
            // index is written for readability only. The reader ignores it and relies on element
            // order.
            el_pt.SetAttribute("index", ii.ToString());
            el_pt.SetAttribute("x_cmd", pt.x_cmd.ToString());
            el_pt.SetAttribute("x_cur", pt.x_cur.ToString());
            el_pt.SetAttribute("y_cmd", pt.y_cmd.ToString());
            el_pt.SetAttribute("y_cur", pt.y_cur.ToString());
            el_pt.SetAttribute("time_mks", pt.time_mks.ToString());
            el_pt.SetAttribute("dir", pt.dir.ToString());
          }
        }

        doc.Save(filename);
      }
      catch
      {
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }// public virtual ErrorCodes WriteCircleDiagData(string filename)
    // показать
    public delegate void DlgShowPoints(string filename, List<CircleXyPoint> xyPointsList, double radius_mm);
    // вывод точек на элемент управления, если обновление должно быть асинхронным,
    // например при использовании потока
    public virtual void ShowPoints(string filename, List<CircleXyPoint> xyPointsList, double radius_mm)
    {
      if (this.InvokeRequired)
      {
        DlgShowPoints dlg = this.InternalShowPoints;
        // BeginInvoke returns before the points are shown, so callers on another thread cannot
        // rely on the state being updated when this returns. The list must not be reused by the
        // caller afterwards.
        this.BeginInvoke(dlg, new object[] { filename, xyPointsList, radius_mm });
        return;
      }
      this.InternalShowPoints(filename, xyPointsList, radius_mm);
    }// public virtual void ShowPoints(string filename, List<CircleXyPoint> xyPointsList, double radius_mm)
    // вывод точек на элемент управления
    public virtual void InternalShowPoints(string filename, List<CircleXyPoint> xyPointsList, double radius_mm)
    {
      string info = "";

      // запомним имя файла
      this._filename = filename;

      // Any new data set discards all undo history, because snapshots from another file must not
      // be restored onto it.
      this.ClearUndoRedo();

      // сохраним пришедшие данные
      this._xyPointsList = xyPointsList;
      this._radius_mm = radius_mm;

      // пересчитаем коэффициенты
      this.RecalcKoeff();
      this.UpdateButtons();

      // On empty or null data, the status text is set but no Invalidate is called here. The
      // repaint comes from RecalcKoeff and UpdateButtons above.
      if (xyPointsList == null || xyPointsList.Count <= 0)
      {
        info = "Некорректные данные";
        if (!string.IsNullOrEmpty(filename)) info = info + ", файл " + filename;
        // сообщение в строку состояния
        this._status_text = info;
        return;
      }
      this._filename = filename;

      info = info + "Радиус " + this._radius_mm.ToString("F3") + " мм";
      info = info + "; точек " + xyPointsList.Count.ToString();
      // The duration is last minus first time_mks in unsigned arithmetic, so it assumes the list
      // is in time order. A later first stamp would wrap around to a huge value.
      uint tm2 = xyPointsList[xyPointsList.Count - 1].time_mks;
      uint tm1 = xyPointsList[0].time_mks;
      uint tm_mks = tm2 - tm1;
      double tm_sec = (double)tm_mks / 1.0e+6;
      info = info + "; время " + tm_mks.ToString() + " мкс";
      info = info + " (" + tm_sec.ToString("F3") + " сек)";
      // обозначим файл
      if (!string.IsNullOrEmpty(this._filename)) info = info + ", файл " + this._filename;
      // сообщение в строку состояния
      this._status_text = info;

      this.Invalidate();
    }// public virtual void InternalShowPoints()
    // приближение
    private void button_plus_Click(object sender, EventArgs e)
    {
      this.Zoom(true);
    }// private void button_plus_Click(object sender, EventArgs e)
    // удаление
    private void button_minus_Click(object sender, EventArgs e)
    {
      this.Zoom(false);
    }// private void button_minus_Click(object sender, EventArgs e)
    // вывод окружности
    private void checkBox_circle_CheckedChanged(object sender, EventArgs e)
    {
      this.Invalidate();
    }// private void checkBox_circle_CheckedChanged(object sender, EventArgs e)
    // вывод команды ПЧ
    private void checkBox_cmd_CheckedChanged(object sender, EventArgs e)
    {
      // The snapshot is taken before _show_cmd is updated, so undo restores the previous display
      // mode together with the points.
      this.AddUndoInfo();
      this._show_cmd = this.checkBox_cmd.Checked;
      this.Invalidate();
    }// private void checkBox_cmd_CheckedChanged(object sender, EventArgs e)
    // вывод пределов
    private void checkBox_lim_CheckedChanged(object sender, EventArgs e)
    {
      this.Invalidate();
    }// private void checkBox_lim_CheckedChanged(object sender, EventArgs e)
    // вывод обозначений
    private void checkBox_legend_CheckedChanged(object sender, EventArgs e)
    {
      this.Invalidate();
    }// private void checkBox_legend_CheckedChanged(object sender, EventArgs e)
    // чтение данных
    private void button_read_Click(object sender, EventArgs e)
    {
      try
      {
        bool use_kg_file = false;
        string ext_full_name = "";
        string ext_filename = "";
        using (OpenFileDialog dlg = new OpenFileDialog())
        {
          dlg.Filter = "Файлы круговых диаграмм (*.circle)|*.circle|" +
            "Файлы NC измерений (*.ncmeas)|*.ncmeas|" +
            "Файлы круг. диагр. Heidenhain(*.kgk)|*.kgk|" +
            "Файлы измерений Heidenhain(*.kgf)|*.kgf";
          dlg.FilterIndex = 1;
          if (dlg.ShowDialog() != DialogResult.OK) return;
          ext_full_name = dlg.FileName;
          ext_filename = dlg.SafeFileName;
          // FilterIndex after the dialog closes tells which filter the user chose. Index 1
          // (.circle) goes straight to the diagram reader. Indexes 3 and 4 are measurement files,
          // and 2 is raw data, which needs the axis dialog.
          switch (dlg.FilterIndex) 
          {
            case 2: // всегда сырая информация C/V-движения и мат.модель станка
              break;
            case 3: // несжатый измерительный файл Heidenhain, содержит и диаграмму, и сырую информацию, но не факт
            case 4: 
              {
                use_kg_file = true;
              }
              break;
            default:
              {
                this.ReadCircleDiagData(ext_full_name);
                return;
              }
          }
        }
        KgNcMeasure kgNcMeasure = new KgNcMeasure();
        ErrorCodes ret = ErrorCodes.NoError;
        if (use_kg_file)
        {
          ret = kgNcMeasure.ReadKgFile(ext_full_name);
        }
        else
        {
          ret = kgNcMeasure.ReadRawData(ext_full_name, null);
        }
        if (ret != ErrorCodes.NoError)
        {
          MessageBox.Show(this, "Ошибка загрузки файла измерений " + ext_full_name, "Круговая диаграмма");
          return;
        }
        // проанализируем, как получить координаты
        int ax1_index = 0;
        int ax2_index = 0;
        bool use_encoder = false;
        uint renew_radius_percent = 0;
        List<CircleXyPoint> xyPointsList = null;
        // For these measurement files, the first two axes are used from the command data, and
        // remote points are removed at a fixed 20 %, with no dialog.
        if (use_kg_file)
        {
          ax1_index = 0;
          ax2_index = 1;
          use_encoder = false;
          renew_radius_percent = 20;
        }
        else
        {
          List<int> axes_indexes_list = null;
          ret = KgNcMeasure.GetAxesIndexesList(kgNcMeasure.PointsList, out axes_indexes_list);
          // At least two axes are needed to form an XY diagram.
          if (ret != ErrorCodes.NoError || axes_indexes_list == null || axes_indexes_list.Count < 2)
          {
            MessageBox.Show(this, "Нет подходящих осей", "Круговая диаграмма");
            return;
          }
          using (AxesSelectFormCircle dlg = new AxesSelectFormCircle(axes_indexes_list))
          {
            if (dlg.ShowDialog() != DialogResult.OK) return;
            ax1_index = dlg.ax1_index;
            ax2_index = dlg.ax2_index;
            use_encoder = dlg.use_encoder;
            // renew_radius_percent stays 0 unless the user asked to delete remote points.
            if (dlg.del_remote_points) renew_radius_percent = dlg.del_radius_percent;
          }
        }
        double radius_mm = 0.0;
        // подготовим данные для диаграммы
        var outp = KgNcMeasure.PreparePointsForCircDiag(kgNcMeasure.PointsList, kgNcMeasure.KgData,
          ax1_index, ax2_index,
          use_encoder,
          renew_radius_percent,
          out xyPointsList, out radius_mm);
        if (outp.Item1 != ErrorCodes.NoError)
        {
          MessageBox.Show(outp.Item2, "Круговая диаграмма");
          return;
        }

        // покажем данные
        this.ShowPoints(ext_filename, xyPointsList, radius_mm);
      }
      catch
      {
        MessageBox.Show("При открытии файла произошла ошибка",  "Круговая диаграмма");
      }

    }// private void button_read_Click(object sender, EventArgs e)
    // запись данных
    private void button_save_Click(object sender, EventArgs e)
    {
      try
      {
        using (SaveFileDialog dlg = new SaveFileDialog())
        {
          dlg.Filter = "Файлы круговых диаграмм (*.circle)|*.circle";
          dlg.FilterIndex = 1;
          if (dlg.ShowDialog() != DialogResult.OK) return;
          if (this.WriteCircleDiagData(dlg.FileName) != ErrorCodes.NoError)
            MessageBox.Show(this, "Ошибка записи файла " + dlg.FileName, "Круговая диаграмма");
        }
      }
      catch
      {
        MessageBox.Show("При записи файла произошла ошибка", "Круговая диаграмма");
      }
    }// private void button_save_Click(object sender, EventArgs e)
    // фильтрация
    private void button_filter_Click(object sender, EventArgs e)
    {
      this.Filter();
      this.Invalidate();
    }// private void button_filter_Click(object sender, EventArgs e)
    // отменить
    private void button_undo_Click(object sender, EventArgs e)
    {
      this.Undo();
    }// private void button_undo_Click(object sender, EventArgs e)
    // изменение параметра фильтрации

    private void numericUpDown_filter_ValueChanged(object sender, EventArgs e)
    {
      // This mirrors the setter without going through it, so the 0.1 floor here relies on the spin
      // box minimum.
      if (this._max_vel_mm_sec != (double)this.numericUpDown_filter.Value)
        this._max_vel_mm_sec = (double)this.numericUpDown_filter.Value;

      Invalidate();
    }// private void numericUpDown_filter_ValueChanged(object sender, EventArgs e)
    // фильтрация
    protected virtual void Filter()
    {
      // Filtering needs at least three points. Shorter lists are left untouched and no undo entry
      // is recorded.
      if (this._xyPointsList == null ||
        this._xyPointsList.Count <= 2)
        return;
      // запишем данные об условиях до фильтрации
      this.AddUndoInfo();
      // фильтруем 
      double max_pnt_vel_mm_mks = this._max_vel_mm_sec / 1.0E+6;
      // Filtering uses the command or the actual coordinates according to _show_cmd, so the same
      // data can filter differently depending on that mode.
      KgNcMeasure.FilterXyData(ref this._xyPointsList, max_pnt_vel_mm_mks, this._show_cmd);
      this.UpdateButtons();
      this.Invalidate();
    }// protected virtual void Filter()
    // вывод диаграммы
    private void LabCircleDiagControl_Paint(object sender, PaintEventArgs e)
    {
      try
      {
        this.InternalPaint(e.Graphics);
      }
      catch
      {
      }
    }// private void LabCircleDiagControl_Paint(object sender, PaintEventArgs e)
    // прямоугольник для рисования
    protected virtual Rectangle GetPaintRectangle()
    {
      // The paint area is everything right of the button column, so its left edge equals
      // _btn_width.
      return new Rectangle(this._btn_width, 0, this.ClientSize.Width - this._btn_width, this.ClientSize.Height);
    }// protected virtual Rectangle GetPaintRectangle()
    // пересчет коэффициентов для вывода на экран
    protected virtual void RecalcKoeff()
    {
      // габариты области для рисования
      Rectangle rc = this.GetPaintRectangle();
      int width = rc.Width;
      int height = rc.Height;
      // меньшее значение - ширина или высота области дисплея 
      int max_len = width;
      // The smaller side of the paint area is used so the circles fit both horizontally and
      // vertically.
      if (max_len > height) max_len = height;

      // размер опорной окружности определяется размером дисплея и величиной 
      // коэффициента _oscRefCirclePercent
      this._ref_radius_pix = (int)(((long)max_len * this._oscRefCirclePercent) / 200);
      // сверим полученный размер с допустимым
      if (this._ref_radius_pix < 1) this._ref_radius_pix = 1;

      // посчитаем соотношение радиус_мм/размер в пикселах
      this._ref_mm_for_pix = this._radius_mm / this._ref_radius_pix;


      // определим размер полей для отклонения
      int lim_max_len = (int)(((long)max_len * this._oscLimCirclePercent) / 200);
      this._lim_radius_pix_max = this._ref_radius_pix + lim_max_len;
      this._lim_radius_pix_min = this._ref_radius_pix - lim_max_len;
      // сверим полученные размеры с допустимыми
      if (this._lim_radius_pix_max < 1) this._lim_radius_pix_max = 1;
      // Both limit radii are kept at least 1 px so DrawEllipse never gets a zero or negative size.
      if (this._lim_radius_pix_min < 1) this._lim_radius_pix_min = 1;

      // посчитаем коэффициент для полей
      this._lim_mm_for_pix = (double)_lim_mkm / (1000.0 * ((double)_lim_radius_pix_max - (double)_ref_radius_pix));

      // обновим
      this.Invalidate();
    }// protected virtual void RecalcKoeff()
    // вывод на графический контекст
    protected virtual void InternalPaint(Graphics gr)
    {
      // габариты области для рисования
      Rectangle rc = this.GetPaintRectangle();
      int left = rc.Left;

      // The whole control is cleared to BackColor, including the button strip. Only the paint
      // rectangle gets _oscBackColor.
      gr.Clear(this.BackColor);
      // задать фон
      using (Brush brush = new SolidBrush(this._oscBackColor))
      {
        gr.FillRectangle(brush, rc);
      }
      //  вывести координатные оси
      this.PaintCoordAxes(gr, rc);
      // нарисуем идеальную окружность
      if (this.checkBox_ref_circle.Checked)
      {
        gr.DrawEllipse(this._oscRefCirclePen, 
          this._centerPoint.X - this._ref_radius_pix, 
          this._centerPoint.Y - this._ref_radius_pix, 
          2 * this._ref_radius_pix, 2 * this._ref_radius_pix);
      }
      // нарисуем окружности для задания допустимых отклонений
      if (this.checkBox_lim.Checked)
      {
        gr.DrawEllipse(this._oscLimCirclePen, 
          this._centerPoint.X - this._lim_radius_pix_max,
          this._centerPoint.Y - this._lim_radius_pix_max,
          2 * this._lim_radius_pix_max, 2 * this._lim_radius_pix_max);
        gr.DrawEllipse(this._oscLimCirclePen, 
          this._centerPoint.X - this._lim_radius_pix_min, 
          this._centerPoint.Y - this._lim_radius_pix_min,
          2 * this._lim_radius_pix_min, 2 * this._lim_radius_pix_min);
      }
      // координаты
      switch (this.checkBox_show_comp.CheckState)
      {
        // только данные
        case CheckState.Unchecked: this.PaintList(gr, this._xyPointsList, false);
          break;
        // только фон
        case CheckState.Checked: this.PaintList(gr, this._xyPointsList_s, true);
          break;
        // принудительное отображение фона и данных
        default: this.PaintList(gr, this._xyPointsList_s, true);
          this.PaintList(gr, this._xyPointsList, false);
          break;
      }
      // легенда
      if (this.checkBox_legend.Checked)
      {
        this.PaintLegend(gr, rc);
      }
    }// protected virtual void InternalPaint(Graphics gr)
    // вывести нужный список
    protected virtual void PaintList(Graphics gr, List<CircleXyPoint> list, bool semi)
    {
      Pen pen = null;

      Point pt1; pt1 = new Point();
      Point pt2; pt2 = new Point();
      int ii = 0;
      if (list != null && list.Count > 0)
      {
        CircleXyPoint item;
        CircleXyPoint.Direction prev_dir = CircleXyPoint.Direction.Unknown;
        bool show_cmd = this.checkBox_cmd.Checked;
        // The background is always drawn from actual coordinates, whatever the command check box
        // says.
        if (semi) show_cmd = false;
        for (ii = 0; ii < list.Count; ii++)
        {
          item = list[ii];
          // расчитаем координаты точки на экране
          pt2 = this.GetPointCoords(item, show_cmd);
          // The first point only seeds pt1. A list of one point draws nothing.
          if (ii == 0)
          {
            pt1 = pt2;
            prev_dir = item.dir;
          }
          else
          {
            // перо нужного цвета
            switch (prev_dir)
            {
              case CircleXyPoint.Direction.CW: // CW	—	движение по часовой стрелке.
                if (semi) pen = this._oscDataCwPen_s;
                else pen = this._oscDataCwPen;
                break;
              case CircleXyPoint.Direction.CCW: // CCW — движение против часовой стрелки.
                if (semi) pen = this._oscDataCcwPen_s;
                else pen = this._oscDataCcwPen;
                break;
              default: // Unknown — направление движения неизвестно.
                if (semi) pen = this._oscDataPen_s;
                else pen = this._oscDataPen;
                break;
            }
            gr.DrawLine(pen, pt1, pt2);
            pt1 = pt2;
            prev_dir = item.dir;
          }
        }
      }
    }// protected virtual void PaintList(Graphics gr, List<CircleXyPoint> list)
    // вывод легенды
    protected virtual void PaintLegend(Graphics gr, Rectangle rc)
    {
      int offs = 3;
      // вывести направления - cw
      Rectangle marker_rc = new Rectangle(
        rc.Left + offs, 
        rc.Top + offs, 
        20, 20);
      gr.DrawEllipse(this._oscDataCwPen, marker_rc);
      gr.DrawString("CW", this._oscLegendFont, Brushes.Black, marker_rc.Right + offs, marker_rc.Top);
      // вывести направления - ccw
      marker_rc.Y += 20 + offs;
      gr.DrawEllipse(this._oscDataCcwPen, marker_rc);
      gr.DrawString("CCW", this._oscLegendFont, Brushes.Black, marker_rc.Right + offs, marker_rc.Top);
      // вывести направления - unknown
      marker_rc.Y += 20 + offs;
      gr.DrawEllipse(this._oscDataPen, marker_rc);
      gr.DrawString("UNK", this._oscLegendFont, Brushes.Black, marker_rc.Right + offs, marker_rc.Top);
      // вывести пределы
      marker_rc.Y += 20 + offs;
      gr.DrawEllipse(this._oscLimCirclePen, marker_rc);
      gr.DrawString("LIM", this._oscLegendFont, Brushes.Black, marker_rc.Right + offs, marker_rc.Top);
      // величина 
      Rectangle lim_txt_rc = new Rectangle(
        rc.Right - offs - 80,
        rc.Top + offs, 
        80, 20);
      // The legend shows the current band limit, so it changes with every zoom step.
      gr.DrawString("+- " + this._lim_mkm.ToString() + " мкм", this._oscLegendFont, Brushes.Black, lim_txt_rc.Left, lim_txt_rc.Top);
      // вывести текст - имя файла, статистика...
      gr.DrawString(this._status_text, this._oscLegendFont, Brushes.Black, rc.Left + offs, rc.Bottom - (offs + this._oscLegendFont.Height));
    }// protected virtual void PaintLegend()
    // отрисовка координатных осей
    protected virtual void PaintCoordAxes(Graphics gr, Rectangle rc)
    {
      // сторона треугольника для обозначения направления оси стрелкой
      int triangle_side = 10;
      // половина основания треугольника
      int triangle_half_bottom = 6;
      // обозначим X
      int offs = 2;
      // выведем координтную ось
      gr.DrawLine(this._oscRefCirclePen, rc.Left, this._centerPoint.Y, rc.Right - offs, this._centerPoint.Y);
      // стрелка
      gr.DrawLine(this._oscRefCirclePen, 
        rc.Right - (offs + triangle_side), this._centerPoint.Y + triangle_half_bottom / 2,
        rc.Right - offs, this._centerPoint.Y);
      gr.DrawLine(this._oscRefCirclePen, 
        rc.Right - (offs + triangle_side), this._centerPoint.Y - triangle_half_bottom / 2, 
        rc.Right - offs, this._centerPoint.Y);
      // обозначим ось
      gr.DrawString("X", this._oscLegendFont, Brushes.Black, 
        rc.Right - (offs + triangle_side), 
        this._centerPoint.Y - (offs + triangle_half_bottom / 2 + this._oscLegendFont.Height));

      // аналогично Y
      gr.DrawLine(this._oscRefCirclePen, this._centerPoint.X, rc.Bottom, this._centerPoint.X, rc.Top + offs);
      // стрелка
      gr.DrawLine(this._oscRefCirclePen, this._centerPoint.X + triangle_half_bottom / 2, rc.Top + offs + triangle_side,
        this._centerPoint.X, rc.Top + offs);
      gr.DrawLine(this._oscRefCirclePen, this._centerPoint.X - triangle_half_bottom / 2, rc.Top + offs + triangle_side,
        this._centerPoint.X, rc.Top + offs);
      // обозначим ось
      gr.DrawString("Y", this._oscLegendFont, Brushes.Black, this._centerPoint.X + triangle_half_bottom, rc.Top + offs);
    }// protected virtual void PaintCoordAxes(Graphics gr, Rectangle rc)
    // для точки координаты
    protected Point GetPointCoords(CircleXyPoint pt, bool cmd)
    {
      // Maps a measured point so that its distance from the reference circle is magnified into the
      // deviation band, while its direction from the center is kept. Example: radius 100 mm,
      // reference circle 140 px, band 40 px for 100 mkm gives _ref_mm_for_pix ≈ 0.714 and
      // _lim_mm_for_pix = 0.0025. A point at r = 100.05 mm is 50 mkm out, which is half the limit,
      // so it lands 20 px outside the reference circle, at 160 px.
      Point dpt; dpt = new Point();

      // вычисляем циркулярные координаты точки и растягиваем на опорный радиус
      double x = cmd ? pt.x_cmd : pt.x_cur;
      double y = cmd ? pt.y_cmd : pt.y_cur;
      double r = Math.Sqrt(x * x + y * y);
      // k projects the point onto the ideal circle of radius _radius_mm along the same ray, so
      // radial_x and radial_y always lie on the reference circle.
      double k = this._radius_mm / r;
      double radial_x = x * k;
      double radial_y = y * k;

      // This is the radial error vector in mm: ideal minus actual. Its sign is negative when the
      // point lies outside the circle.
      double delta_radial_x = radial_x - x;
      double delta_radial_y = radial_y - y;
      // Rescales the error from millimetres to band units. Multiplying by _ref_mm_for_pix and then
      // dividing by _ref_mm_for_pix below leaves exactly error_mm / _lim_mm_for_pix pixels. In the
      // example, 0.05 / 0.0025 = 20 px.
      double delta_radial_x_pix = (delta_radial_x * this._ref_mm_for_pix) / this._lim_mm_for_pix;
      double delta_radial_y_pix = (delta_radial_y * this._ref_mm_for_pix) / this._lim_mm_for_pix;
      // Subtracting the scaled error pushes outward points further out and inward points further
      // in. The tangential position comes only from the ideal point.
      double circle_x = radial_x - delta_radial_x_pix;
      double circle_y = radial_y - delta_radial_y_pix;

      // перевод из мм в пиксели
      dpt.X = (int)(circle_x / this._ref_mm_for_pix);
      dpt.Y = (int)(circle_y / this._ref_mm_for_pix);
      // сместим пикселы к координатам области рисавания
      dpt = this.GetLocalPointCoords(dpt);
      return dpt;
    }// protected Point GetPointCoords(CircleXyPoint pt)
    // для точки локальные координаты
    protected virtual Point GetLocalPointCoords(Point pt)
    {
      // Only a translation and a Y flip, with no scaling. The input must already be pixels
      // relative to the center.
      pt.X += this._centerPoint.X;
      // у графиков пИксельного пространства начало координат - верхний левый  угол 
      // отображения, простирается вдоль оси X вправо, что совпадает с направлением в мм,
      // но в вот ось Y инвертирована
      pt.Y = this._centerPoint.Y - pt.Y;
      return pt;
    }// protected virtual Point GetLocalPointCoords(Point pt)
    // обновим кнопки
    protected virtual void UpdateButtons()
    {
      // кнопки приближения/удаления
      if (this._lim_mkm <= 1)
      {
        this._lim_mkm = 1;
        this.button_plus.Enabled = false;
      }
      else if (this._lim_mkm > 100000)
      {
        this._lim_mkm = 100000;
        this.button_minus.Enabled = false;
      }
      else
      {
        this.button_plus.Enabled = true;
        this.button_minus.Enabled = true;
      }
      // обновим кнопку Undo
      this.button_undo.Enabled = this._undo_list.Count > 0;
      this.Invalidate();
    }// protected virtual void UpdateButtons()
    // очистим лист возвратов
    protected virtual void ClearUndoRedo()
    {
      this._undo_list.Clear();

      this.UpdateButtons();
    }// protected virtual void ClearUndoRedo()
    // запишем информацию в лист возвратов
    protected virtual void AddUndoInfo()
    {
      try
      {
        UndoRedoData urde = new UndoRedoData(
          this._xyPointsList,
          this._show_cmd);
        this._undo_list.Add(urde);
      }
      catch
      {
      }
      this.UpdateButtons();
    }// protected virtual void AddUndoInfo()
    // возврат информации - изменения
    protected virtual void Undo()
    {
      if (this._undo_list.Count <= 0) return;
      // возьмем информацию из листа возвратов
      UndoRedoData urde = this._undo_list[this._undo_list.Count - 1];
      this._undo_list.RemoveAt(this._undo_list.Count - 1);
      // вставим информацию о точках из листа
      this.ActivateUndoRedo(urde);
    }// protected virtual void Undo()
    // применим информацию из листа возвратов
    protected virtual void ActivateUndoRedo(UndoRedoData urde)
    {
      // The snapshot list itself becomes the live list, which is safe only because the entry was
      // already removed from _undo_list.
      this._xyPointsList = urde.xyPointsList;
      this._show_cmd = urde.show_cmd;
      // Setting the check box raises checkBox_cmd_CheckedChanged when the state actually changes.
      this.checkBox_cmd.Checked = this._show_cmd;
      // обновим
      this.UpdateButtons();
      this.Invalidate();
    }// protected virtual void ActivateUndoRedo()
    // поиск точки в списке точек с дистанцией смысла попадания
    // если -1, то попадания нет
    protected virtual int FindXyPoint(Point pt)
    {
      if (this._xyPointsList == null || this._xyPointsList.Count <= 0) return -1;
      Point cur_pt;
      CircleXyPoint item;
      for (int ii = 0; ii < this._xyPointsList.Count; ii++)
      {
        item = this._xyPointsList[ii];
        // расчитаем координаты точки на экране
        cur_pt = this.GetPointCoords(item, this._show_cmd);
        uint dlt_x = (uint)Math.Abs(pt.X - cur_pt.X);
        uint dlt_y = (uint)Math.Abs(pt.Y - cur_pt.Y);
        // Hit test is a square of ±_point_catch_delta px on each axis, not a circle. The first
        // matching point in list order wins, so among overlapping points the earliest one is
        // reported.
        if (dlt_x <= this._point_catch_delta && dlt_y <= this._point_catch_delta)
          // попадание
          return ii;
      }
      return -1;
    }// protected virtual int FindXyPoint(Point pt)
    // обработка события "мышиного щелчка"
    private void LabCircleDiagControl_MouseClick(object sender, MouseEventArgs e)
    {
      try
      {
        // Only the right button opens the info menu, and only inside the paint area.
        if (e.Button != MouseButtons.Right) return;
        Point pt = e.Location;
        // габариты области для рисования
        Rectangle rc = this.GetPaintRectangle();
        if (!rc.Contains(pt)) return;
        Point paint_pt = pt;
        // в координаты области рисования
        paint_pt.X -= this._centerPoint.X;
        paint_pt.Y -= this._centerPoint.Y;
        // A click exactly on the reference radius leaves ref_radius at _radius_mm, and no error
        // text is added.
        double ref_radius = this._radius_mm;
        // расчитаем радиус в точке экрана
        double cur_pix2 = Math.Sqrt(paint_pt.X * paint_pt.X + paint_pt.Y * paint_pt.Y);
        // пересчитаем к мм
        if (cur_pix2 > this._ref_radius_pix)
        {
          ref_radius = this._radius_mm + ((double)(cur_pix2 - this._ref_radius_pix)) * 
            this._lim_mm_for_pix;
        }
        else if (cur_pix2 < this._ref_radius_pix)
        {
          ref_radius = this._radius_mm - ((double)(this._ref_radius_pix - cur_pix2)) 
            * this._lim_mm_for_pix;
        }

        // поиск точки в монитор
        int xy_point_index = this.FindXyPoint(pt);
        CircleXyPoint xy_point = null;
        if (xy_point_index >= 0) xy_point = this._xyPointsList[xy_point_index];

        string txt = "";
        double delta = 0.0;
        // очистим строки контекстного списка
        this.contextMenuStrip1.Items.Clear();
        txt = "Радиус " + ref_radius.ToString("F4") + " мм";
        // ошибка
        if (ref_radius != this._radius_mm)
        {
          delta = Math.Abs(ref_radius - this._radius_mm);
          // Errors of half a millimetre or more are shown in mm with 4 decimals. Smaller ones are
          // shown as whole micrometres, for example 0.05 mm as "50 мкм".
          if (delta >= 0.5)
            txt = txt + ", Ошибка " + delta.ToString("F4") + " мм";
          else
            txt = txt + ", Ошибка " + (delta * 1000.0).ToString("F0") + " мкм";
        }
        // The menu items are informational and disabled, so they cannot be clicked.
        this.contextMenuStrip1.Items.Add(txt).Enabled = false;

        if (xy_point != null)
        {
          txt = "Точка № " + (xy_point_index + 1).ToString();
          txt = txt + ", " + xy_point.time_mks.ToString() + " мкс";
          // time_mks is shown as absolute microseconds from the file, not relative to the first
          // point.
          delta = (double)xy_point.time_mks / 1.0E+6;
          txt = txt + " ( " + delta.ToString("F3") + " с)";
          switch (xy_point.dir)
          {
            case CircleXyPoint.Direction.CW: // CW	—	движение по часовой стрелке.
              txt = txt + ", cw";
              break;
            case CircleXyPoint.Direction.CCW: // CCW — движение против часовой стрелки.
              txt = txt + ", ccw";
              break;
          }
          this.contextMenuStrip1.Items.Add(txt).Enabled = false;

          // команда
          txt = "Kмд ";
          txt = txt + xy_point.x_cmd.ToString("F4");
          txt = txt + " : ";
          txt = txt + xy_point.y_cmd.ToString("F4");

          // тек.
          txt = txt + ", тек ";
          txt = txt + xy_point.x_cur.ToString("F4");
          txt = txt + " : ";
          txt = txt + xy_point.y_cur.ToString("F4");
          this.contextMenuStrip1.Items.Add(txt).Enabled = false;
        }
        // покажем контекстное меню
        this.contextMenuStrip1.Show(this, e.Location, ToolStripDropDownDirection.Default);
      }
      catch
      {
      }
    }// private void LabCircleDiagControl_MouseClick(object sender, MouseEventArgs e)
    // чтение данных
    private void button_load_comp_Click(object sender, EventArgs e)
    {
      try
      {
        using (OpenFileDialog dlg = new OpenFileDialog())
        {
          dlg.Filter = "Файлы круговых диаграмм (*.circle)|*.circle";
          dlg.FilterIndex = 1;
          if (dlg.ShowDialog() != DialogResult.OK) return;
          this.ReadCompCircleDiagData(dlg.FileName);
        }
      }
      catch
      {
      }
    }// private void button_load_comp_Click(object sender, EventArgs e)
    // чтение диаграммы
    public virtual ErrorCodes ReadCompCircleDiagData(string filename)
    {
      if (!File.Exists(filename)) return ErrorCodes.GenericError;
      if (this.InvokeRequired)
      {
        DlgFileOp dlg = this.InternalReadCompCircleDiagData;
        return (ErrorCodes)this.Invoke(dlg, new object[] { filename });
      }
      return this.InternalReadCompCircleDiagData(filename);
    }// public virtual ErrorCodes ReadCompCircleDiagData(string filename)
    // чтение диаграммы
    protected virtual ErrorCodes InternalReadCompCircleDiagData(string filename)
    {
      try
      {
        List<CircleXyPoint> xyPointsList = new List<CircleXyPoint>();
        double radius_mm = 100;

        string data_str = "";
        XmlDocument doc = new XmlDocument();
        doc.Load(filename);
        XmlElement root_element = doc.DocumentElement;
        // Get some specific nodes
        XmlElement el = XmlUtils.FindChildElement(root_element, "Settings");
        if (el != null)
        {
          data_str = XmlUtils.GetAttributeValue(el, "radius_mm");
          if (!string.IsNullOrEmpty(data_str))
          {
            radius_mm = double.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "lim_mkm");
          if (!string.IsNullOrEmpty(data_str))
          {
            // The parsed value is discarded, so the background never changes the zoom limit. A
            // malformed value still throws and fails the read.
            uint.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_circle");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_ref_circle.Checked = Boolean.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_cmd");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_cmd.Checked = Boolean.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_lim");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_lim.Checked = Boolean.Parse(data_str);
          }
          data_str = XmlUtils.GetAttributeValue(el, "show_legend");
          if (!string.IsNullOrEmpty(data_str))
          {
            this.checkBox_legend.Checked = Boolean.Parse(data_str);
          }
        }
        el = XmlUtils.FindChildElement(root_element, "Points");
        if (el != null)
        {
          if (el.HasChildNodes)
          {
            foreach (XmlNode item in el.ChildNodes)
            {
              CircleXyPoint pt = new CircleXyPoint();
              data_str = XmlUtils.GetAttributeValue(item, "x_cmd");
              pt.x_cmd = double.Parse(data_str);
              data_str = XmlUtils.GetAttributeValue(item, "x_cur");
              pt.x_cur = double.Parse(data_str);

              data_str = XmlUtils.GetAttributeValue(item, "y_cmd");
              pt.y_cmd = double.Parse(data_str);
              data_str = XmlUtils.GetAttributeValue(item, "y_cur");
              pt.y_cur = double.Parse(data_str);

              data_str = XmlUtils.GetAttributeValue(item, "time_mks");
              pt.time_mks = uint.Parse(data_str);

              data_str = XmlUtils.GetAttributeValue(item, "dir");
              pt.dir = (CircleXyPoint.Direction)(Enum.Parse(typeof(CircleXyPoint.Direction), data_str));

              xyPointsList.Add(pt);
            }
          }
        }
        
        // запишем данные для сравнения
        this._xyPointsList_s = xyPointsList;

        // покажем данные
        if (this._xyPointsList == null || this._xyPointsList.Count <= 0)
        {
          this.ClearUndoRedo();

          // сохраним пришедшие данные
          this._radius_mm = radius_mm;

          // пересчитаем коэффициенты
          this.RecalcKoeff();
          this.UpdateButtons();
          // выведем фон
          this.checkBox_show_comp.CheckState = CheckState.Checked;
        }


        this.Invalidate();
      }
      catch
      {
        return ErrorCodes.GenericError;
      }
      return ErrorCodes.NoError;
    }// protected virtual ErrorCodes InternalReadCompCircleDiagData(string filename)
    // кнопка "очистить фон"
    private void button_clear_comp_Click(object sender, EventArgs e)
    {
      // The list is emptied in place rather than set to null. Painting an empty list draws
      // nothing.
      if (this._xyPointsList_s != null)
        this._xyPointsList_s.Clear();
      this.Invalidate();
    }// private void button_clear_comp_Click(object sender, EventArgs e)
    // установка текста элемента управления для вывода фона
    private void set_checkBox_show_comp_text()
    {
      switch (this.checkBox_show_comp.CheckState)
      {
        // только данные
        case CheckState.Unchecked:
          this.checkBox_show_comp.Text = "Только данные";
          break;
        // только фон
        case CheckState.Checked:
          this.checkBox_show_comp.Text = "Только фон";
          break;
        // принудительное отображение фона и данных
        default:
          this.checkBox_show_comp.Text = "Фон и данные";
          break;
      }
    }// private void set_checkBox_show_comp_text()
    // кнопка "тест"
    private void button_test_Click(object sender, EventArgs e)
    {
      List<CircleXyPoint> xyPointsList = null;
      double radius_mm = 0.0;
      using (CircleDiagTestParamForm dlg = new CircleDiagTestParamForm())
      {
        if (dlg.ShowDialog(this) != DialogResult.OK) return;
        radius_mm = dlg.RadiusMm;
        this.GenerateCircleTest(radius_mm, dlg.DevMkm, dlg.RandomMkm, dlg.Dir, ref xyPointsList);
      }
      // покажем данные
      this.ShowPoints("", xyPointsList, radius_mm);
    }// private void button_test_Click(object sender, EventArgs e)
    // создадим данные - тест
    protected virtual ErrorCodes GenerateCircleTest(double radius_mm, double dev_mkm, uint random_mkm, CircleXyPoint.Direction dir,
      ref List<CircleXyPoint> xyPointsList)
    {
      // The test circle has 1000 points, 2π/1000 rad apart, 1 ms apart, so it lasts 999 ms in
      // total.
      int points_num = 1000;
      double ugol_rad = 0.0;
      double ugol_rad_step = Math.PI * 2 / (double)points_num;
      uint time_mks = 0;
      uint time_mks_step = 1000;
      double sin = 0.0;
      double cos = 0.0;
      // This is the actual radius with a constant offset. Example: 100 mm with 50 mkm gives 100.05
      // mm, so the curve sits at half the default 100 mkm band.
      double dev_mm = radius_mm + dev_mkm / 1000.0;
      double rand_scalled = dev_mm;
      try
      {
        // A list passed in is reused and cleared. A null list gets a new one, which is why it is
        // passed by ref.
        if (xyPointsList == null)
          xyPointsList = new List<CircleXyPoint>();
        else
          xyPointsList.Clear();

        Random rand = new Random();

        for (int ii = 0; ii < points_num; ii++)
        {
          CircleXyPoint item = new CircleXyPoint();
          sin = Math.Sin(ugol_rad);
          cos = Math.Cos(ugol_rad);
          if (random_mkm != 0)
          {
            rand_scalled = dev_mm;
            // The noise is uniform within ±random_mkm around dev_mm. Example: 10 gives
            // 100.04..100.06 mm. With zero, every point keeps the constant offset.
            rand_scalled += (rand.NextDouble() - 0.5) * 2.0 * random_mkm / 1000.0;
          }
          // Command points lie exactly on the ideal circle. Only the actual points carry the
          // offset and noise.
          item.x_cmd = radius_mm * cos;
          item.x_cur = rand_scalled * cos;

          item.y_cmd = radius_mm * sin;
          item.y_cur = rand_scalled * sin;

          item.time_mks = time_mks;

          item.dir = dir;
          xyPointsList.Add(item);

          time_mks += time_mks_step;
          // угол ищменим в зависимости от направления
          switch (dir)
          {
            // Clockwise decreases the angle and counter-clockwise increases it. For any other
            // direction each step goes either way at random, so the walk may not close the circle.
            case CircleXyPoint.Direction.CW: 
              ugol_rad -= ugol_rad_step;
              break;
            case CircleXyPoint.Direction.CCW:
              ugol_rad += ugol_rad_step;
              break;
            default:
              // произвольное направление
              if (rand.NextDouble() > 0.5)
                ugol_rad -= ugol_rad_step;
              else
                ugol_rad += ugol_rad_step;
              break;
          }
        }
        return ErrorCodes.NoError;
      }
      catch
      {
        return ErrorCodes.ExceptionError;
      }
    }// protected virtual ErrorCodes GenerateCircleTest()
    // кнопка "Уст. фоном" - установить фоном
    private void button_set_as_comp_Click(object sender, EventArgs e)
    {
      // скопируем данные точек
      KgNcMeasure.CloneXyData(this._xyPointsList, ref this._xyPointsList_s);
      // обновим
      this.Invalidate();
    }// private void button_set_as_comp_Click(object sender, EventArgs e)
    // изменение цвета фона
    private void numericUpDown_alpha_percent_ValueChanged(object sender, EventArgs e)
    {
      this.Alpha = (int)this.numericUpDown_alpha_percent.Value;
      // обновим
      this.Invalidate();
    }// private void numericUpDown_alpha_percent_ValueChanged(object sender, EventArgs e)
    // вывод фона -  3 разных варианта
    private void checkBox_show_comp_CheckStateChanged(object sender, EventArgs e)
    {
      this.set_checkBox_show_comp_text();
      this.Invalidate();
    }
    // обработчик закрытия элемента управления
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
      // Pens and the font are released after the base class disposes. Painting must not run after
      // this, since the fields are destroyed.
      this.DestroyGraphics();
    }// protected override void Dispose(bool disposing)
  }// public partial class LabCircleDiagControl : UserControl
}// namespace DravoTra
