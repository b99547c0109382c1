/*
 * Draws a pan-and-zoom XY plot of timed points, each with commanded and current X/Y coordinates,
 * inside a WinForms user control with a row of buttons and checkboxes along the bottom. Points
 * arrive through ShowPoints or LoadList from XML and pass through PrepareData. AutoScale then sets
 * the scale _k and the pixel offsets _shift_posX/_shift_posY so the data fills the plot. Painting,
 * mouse drag, the parent's wheel and the axis helpers all convert between data values and pixels
 * with the same four Get*Ax* methods, so those three fields hold the whole view state. The
 * checkboxes choose commanded versus current coordinates and dots versus lines, and only trigger a
 * repaint. SaveList writes the same XML layout that LoadList reads.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;


using EvvaVo;
using static EvvaVo.PcNcFormatUtilities;

using static EvvaVo.KgNcMeasure;

namespace DravoTra
{
    public class LabMotionPathControl : System.Windows.Forms.UserControl
    {

#region Вспомогательные данные
        

#endregion


#region Переменные и свойства класса
        /// <summary>
        /// Shared by painting, the Info menu, saving and scaling. It stays null until ShowPoints or
        /// LoadList sets it, and ShowPoints stores the caller's list object itself rather than a
        /// copy.
        /// </summary>
        protected List<CircleXyPoint> _pointsList = null;
        System.Windows.Forms.CheckBox checkBox_points_only;
        System.Windows.Forms.CheckBox checkBox_cmd_drv_val;
        System.Windows.Forms.Button button_load;
        System.Windows.Forms.Button button_save;
        System.Windows.Forms.Button button_autoscale;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Height in pixels reserved at the bottom for the control row. Painting, wheel zoom and
        /// AutoScale all subtract it from the client height before finding the plot centre.
        /// </summary>
        protected int _btn_height = 20;


        // Контекстное меню
        protected System.Windows.Forms.ContextMenuStrip _contextmenuStrip = new System.Windows.Forms.ContextMenuStrip();
        // Типы элементов меню
        protected enum ContextMenuItemTypes : int
        {
            /// <summary>
            /// Stored in each menu item's Tag and cast back in _contextmenuStrip_ItemClicked to
            /// choose the action.
            /// </summary>
            Info = 0,
        };
        
        
        // Перемещение фокуса
        protected bool _isMouseMoveOperaion = false;
        /// <summary>
        /// Last mouse position seen during a left-button drag. MouseMove measures the next step
        /// from it and then replaces it, so each event adds only the distance since the previous
        /// one.
        /// </summary>
        protected System.Drawing.Point _pt_MouseMoveOperaion = new Point(0, 0);
        /// <summary>
        /// Client point of the right click, used as the place where the menu is shown.
        /// </summary>
        protected System.Drawing.Point _pt_contextMenu = new Point(0, 0);
        
        /// <summary>
        /// Pixel offset of the data origin from the centre of the plot area. Dragging adds to it,
        /// and AutoScale and wheel zoom recompute it.
        /// </summary>
        public float _shift_posX = 0f;
        public float _shift_posY = 0f;
        /// <summary>
        /// Pixels per data unit. Every value/pixel conversion multiplies or divides by it, and the
        /// two value-from-pixel helpers return 0 when it is zero.
        /// </summary>
        public float _k = 1f;

        /// <summary>
        /// Коэффициент для перевода физ. координаты в угол (лин. Град/сек)
        /// </summary>
        public float _vel_koeff = 1f;

        
        /// <summary>
        /// Pens
        /// </summary>
        Pen _line_pen = new Pen(Color.Black, 1.0f);
        
        /// <summary>
        /// True plots the cmd coordinates of each point, false the cur ones. It is set from the Cmd
        /// checkbox.
        /// </summary>
        protected bool _drv_cmd_val = true;
        /// <summary>
        /// True draws each point as a small circle instead of joining neighbours with lines. It is
        /// set from the Pt checkbox.
        /// </summary>
        protected bool _points_only = true;
        
        /// <summary>
        /// Grid lines in both axis helpers are drawn with this pen, and their labels with a dark
        /// green brush.
        /// </summary>
        Pen _coord_pen = new Pen(Color.LightGreen, 1.0f);
        Pen _axis_pen = new Pen(Color.Blue, 1.0f);
        /// <summary>
        /// Outline colour of the start marker drawn on the first step of the path.
        /// </summary>
        Pen _start_pen = new Pen(Color.Cyan, 1.0f);
        /// <summary>
        /// Outline colour of the end marker drawn on the last step of the path.
        /// </summary>
        Pen _end_pen = new Pen(Color.Red, 1.0f);

        /// <summary>
        /// Тестовая область
        /// </summary>
        Font _textFont = new Font("Arial", 8f, System.Drawing.FontStyle.Bold);
        SolidBrush _textBrush = new SolidBrush(Color.Black);
        
        /// <summary>
        /// Multipliers the axis helpers use to pick round grid steps. The constructor fills it with
        /// 1, 2, 4 and 5.
        /// </summary>
        protected EvvaVo.DoubleSeries _multiplier_series = new EvvaVo.DoubleSeries();
#endregion


        /// <summary>
        /// Конструктор
        /// </summary>
        public LabMotionPathControl()
        {
            // Must run first, because ReallocateControls and the checkbox reads below use the
            // controls it creates.
            InitializeComponent();

            // Создается серия
            _multiplier_series.AddItem(1.0);
            _multiplier_series.AddItem(2.0);
            _multiplier_series.AddItem(4.0);
            _multiplier_series.AddItem(5.0);

            // Контекстное меню
            _contextmenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(_contextmenuStrip_ItemClicked);

            // Элементы параметров графика на форме
            ReallocateControls();

            // Параметры
            _drv_cmd_val = checkBox_cmd_drv_val.Checked;
            // The field defaults are replaced by the checkbox states. The designer code never sets
            // Checked, so both flags start false: current coordinates, joined by lines.
            _points_only = checkBox_points_only.Checked;
        }

        /// <summary>
        /// Инициализация компонентов
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBox_points_only = new System.Windows.Forms.CheckBox();
            this.checkBox_cmd_drv_val = new System.Windows.Forms.CheckBox();
            this.button_load = new System.Windows.Forms.Button();
            this.button_save = new System.Windows.Forms.Button();
            this.button_autoscale = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBox_points_only
            // 
            this.checkBox_points_only.Location = new System.Drawing.Point(77, 398);
            this.checkBox_points_only.Name = "checkBox_points_only";
            this.checkBox_points_only.Size = new System.Drawing.Size(36, 17);
            this.checkBox_points_only.TabIndex = 2;
            this.checkBox_points_only.Text = "Pt";
            this.checkBox_points_only.UseVisualStyleBackColor = true;
            this.checkBox_points_only.CheckedChanged += new System.EventHandler(this.checkBox_points_only_CheckedChanged);
            // 
            // checkBox_cmd_drv_val
            // 
            this.checkBox_cmd_drv_val.Location = new System.Drawing.Point(24, 398);
            this.checkBox_cmd_drv_val.Name = "checkBox_cmd_drv_val";
            this.checkBox_cmd_drv_val.Size = new System.Drawing.Size(47, 17);
            this.checkBox_cmd_drv_val.TabIndex = 1;
            this.checkBox_cmd_drv_val.Text = "Cmd";
            this.checkBox_cmd_drv_val.UseVisualStyleBackColor = true;
            this.checkBox_cmd_drv_val.CheckedChanged += new System.EventHandler(this.checkBox_cmd_drv_val_CheckedChanged);
            // 
            // button_load
            // 
            this.button_load.Location = new System.Drawing.Point(299, 392);
            this.button_load.Name = "button_load";
            this.button_load.Size = new System.Drawing.Size(60, 23);
            this.button_load.TabIndex = 5;
            this.button_load.Text = "Load ...";
            this.button_load.UseVisualStyleBackColor = true;
            this.button_load.Click += new System.EventHandler(this.button_load_Click);
            // 
            // button_save
            // 
            this.button_save.Location = new System.Drawing.Point(233, 392);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(60, 23);
            this.button_save.TabIndex = 4;
            this.button_save.Text = "Save ...";
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // button_autoscale
            // 
            this.button_autoscale.Location = new System.Drawing.Point(152, 392);
            this.button_autoscale.Name = "button_autoscale";
            this.button_autoscale.Size = new System.Drawing.Size(60, 23);
            this.button_autoscale.TabIndex = 3;
            this.button_autoscale.Text = "Autoscale";
            this.button_autoscale.UseVisualStyleBackColor = true;
            this.button_autoscale.Click += new System.EventHandler(this.button_autoscale_Click);
            // 
            // LabMotionPathControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_autoscale);
            this.Controls.Add(this.checkBox_points_only);
            this.Controls.Add(this.checkBox_cmd_drv_val);
            this.Controls.Add(this.button_load);
            this.Controls.Add(this.button_save);
            this.Name = "LabMotionPathControl";
            this.Size = new System.Drawing.Size(540, 420);
            this.Load += new System.EventHandler(this.LabMotionPathControl_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.LabMotionPathControl_Paint);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LabMotionPathControl_MouseDown);
            this.MouseLeave += new System.EventHandler(this.LabMotionPathControl_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LabMotionPathControl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LabMotionPathControl_MouseUp);
            this.Resize += new System.EventHandler(this.LabMotionPathControl_Resize);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The drawing objects are released on every call, whatever the value of disposing,
            // before the designer container and the base class.
            GuiUtilites.DisposeGuiObject(ref _line_pen);
            GuiUtilites.DisposeGuiObject(ref _coord_pen);
            GuiUtilites.DisposeGuiObject(ref _axis_pen);
            GuiUtilites.DisposeGuiObject(ref _start_pen);
            GuiUtilites.DisposeGuiObject(ref _end_pen);
            GuiUtilites.DisposeGuiObject(ref _textFont);
            GuiUtilites.DisposeGuiObject(ref _textBrush);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#region Мышка

        /// <summary>
        /// Загрузка формы
        /// </summary>
        private void LabMotionPathControl_Load(object sender, EventArgs e)
        {
            // Колесико мыши родителя
            Control c = Parent;
            // Wheel zoom listens on the parent, so it is hooked only if a parent already exists
            // when Load fires. AutoScale then fits any points already set.
            if (c != null)
                c.MouseWheel += new MouseEventHandler(parentControl_MouseWheel);

            AutoScale();
        }
        
        /// <summary>
        /// MouseDown
        /// </summary>
        private void LabMotionPathControl_MouseDown(object sender, MouseEventArgs e)
        {
            // A right click stores the click point, rebuilds and shows the context menu, and never
            // starts a drag.
            if (e.Button == MouseButtons.Right)
            {
                // контекстное меню
                _pt_contextMenu = e.Location;
                ViewContextMenu();
                return;
            }
            
            // Only the left button starts panning. The drag ends on MouseUp or when the cursor
            // leaves the control.
            if (e.Button != MouseButtons.Left)
                return;
            
            _pt_MouseMoveOperaion = e.Location;
            _isMouseMoveOperaion = true;
        }

        /// <summary>
        /// MouseLeave
        /// </summary>
        private void LabMotionPathControl_MouseLeave(object sender, EventArgs e)
        {
            _isMouseMoveOperaion = false;
        }

        /// <summary>
        /// MouseMove
        /// </summary>
        private void LabMotionPathControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseMoveOperaion)
                return;
            
            // Drag distance since the last event, in pixels. Adding it to the shift moves the plot
            // one for one with the cursor, whatever _k is.
            int dx = e.Location.X - _pt_MouseMoveOperaion.X;
            int dy = e.Location.Y - _pt_MouseMoveOperaion.Y;
            
            _shift_posX += dx;
            _shift_posY += dy;
            
            _pt_MouseMoveOperaion = e.Location;
            
            Invalidate();
        }

        /// <summary>
        /// MouseUp
        /// </summary>
        private void LabMotionPathControl_MouseUp(object sender, MouseEventArgs e)
        {
            _isMouseMoveOperaion = false;
        }
        
        /// <summary>
        /// Обработка колесика
        /// </summary>
        private void parentControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Half sizes of the plot area. They match the centre InternalPaint uses before the
            // shift is added.
            float bmp_halfheight = (ClientSize.Height - _btn_height) / 2f;
            float bmp_halfwidth = ClientSize.Width / 2f;

            // До изменения
            float cp_y = e.Location.Y - _shift_posY;
            // Data value under the cursor at the old scale. The shift is subtracted from the mouse
            // position first because the helpers expect an unshifted centre.
            double yVal = GetYAxValueFromImage(cp_y, bmp_halfheight);

            float cp_x = e.Location.X - _shift_posX;
            double xVal = GetXAxValueFromImage(cp_x, bmp_halfwidth);
            
            // Изменение масштаба
            if (e.Delta > 0)
                _k *= 1.1f;
            else
                _k /= 1.1f;
            
            // После изменения
            float after_cp_y = GetYAxImageFromValue(yVal, bmp_halfheight);
            // Each wheel event multiplies or divides _k by 1.1 by direction only, whatever the
            // Delta size. The same value would then land on a different pixel, so the difference
            // is added to the shift to keep it under the cursor.
            float difY = cp_y - after_cp_y;
            _shift_posY += difY;
            
            // Example: half width 270, shift 0, cursor at 370 and _k 1 give value 100. At _k 1.1
            // that value maps to 380, so the shift becomes -10 and the value is drawn at 370
            // again.
            float after_cp_x = GetXAxImageFromValue(xVal, bmp_halfwidth);
            difY = cp_x - after_cp_x;
            _shift_posX += difY;
                
            Invalidate();
        }


#endregion



#region Контекстное меню

        /// <summary>
        /// Запись контекстного меню
        /// </summary>
        private void ViewContextMenu()
        {
            // The menu is rebuilt on every right click, so the Info item's enabled state matches
            // the current point list.
            _contextmenuStrip.Items.Clear();

            System.Windows.Forms.ToolStripItem tsi = null;

            tsi = _contextmenuStrip.Items.Add("Info");
            tsi.Tag = ContextMenuItemTypes.Info;
            // Info is disabled when the list is null or holds no points.
            if ((_pointsList == null) || (_pointsList.Count <= 0))
                tsi.Enabled = false;
            else
                tsi.Enabled = true;
            
            
            // Вывод контекстного меню
            _contextmenuStrip.Show(this, _pt_contextMenu, ToolStripDropDownDirection.Default);
        }

        /// <summary>
        /// Обработка контекстного меню
        /// </summary>
        private void _contextmenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            System.Windows.Forms.ToolStripItem tsi = e.ClickedItem;
            if (tsi == null)
                return;

            // Содержание информации
            string info_text = "";
            
            // Операции
            switch ((ContextMenuItemTypes) tsi.Tag)
            {
                // Информация о точках
                case ContextMenuItemTypes.Info:
                    {
                        // With zero or one point, only a short notice is shown. With exactly two,
                        // the count is given but no time or rate, because those need more than two
                        // points.
                        if (_pointsList.Count <= 1)
                        {
                            info_text += "Маловато данных";
                        }
                        else
                        {
                            try
                            {
                                info_text += "Точек: " + _pointsList.Count.ToString() + "; ";

                                if (_pointsList.Count > 2)
                                {
                                    try
                                    {
                                        CircleXyPoint first_point = _pointsList[0];
                                        CircleXyPoint last_point = _pointsList[_pointsList.Count - 1];

                                        // Elapsed time is the absolute difference of the first and
                                        // last time stamps in microseconds, so a list in reverse
                                        // time order still gives a positive span.
                                        double mus_total = last_point.time_mks - first_point.time_mks;
                                        mus_total = Math.Abs(mus_total);
                                        double sec_total = mus_total / 1000000.0;

                                        // The cast applies to sec_total before the division, so
                                        // this is whole-second integer division. Example:
                                        // 125,000,000 µs gives 125 s, which is 2 min and 5 s.
                                        int mins = (int) (sec_total) / 60;
                                        int secs = (int) (sec_total) - (mins * 60);

                                        info_text += "время " + mins.ToString() + " мин. " + secs.ToString() + " сек.";

                                        // Under one second the raw microsecond span is appended,
                                        // because minutes and seconds would both read zero.
                                        if ((mins == 0) && (secs == 0))
                                            info_text += " (" + mus_total.ToString() + " мкс)";

                                        // Поделим на сек
                                        if (sec_total > 0)
                                        {
                                            // The rate is the point count over the whole span.
                                            // Example: 500 points in 125 s gives 4.000 points per
                                            // second.
                                            double speed = _pointsList.Count / sec_total;
                                            info_text += ", " + speed.ToString("F3") + " точек в секунду";
                                        }
                                    }
                                    catch { }
                                }
                            }
                            catch { }
                        }

                        // BeginInvoke posts the message box to the UI message queue, so it opens
                        // after this click handler returns rather than inside the menu's event.
                        EvvaVo.DlgString info = new EvvaVo.DlgString(this.ShowInfoMessageBox);
                        this.BeginInvoke(info, info_text);
                    }   
                    break;
            }
        }

        /// <summary>
        /// Target of the deferred call in the Info handler. The box is owned by this control.
        /// </summary>
        protected void ShowInfoMessageBox(string text)
        {
            MessageBox.Show(this, text, "Info");
        }
#endregion Контекстное меню


#region Отрисовка

        /// <summary>
        /// Расставляет кнопки
        /// </summary>
        protected virtual void ReallocateControls()
        {
            // Lays the five controls side by side across the bottom strip, each one fifth of the
            // width, with the last one taking the pixels integer division leaves over.
            int w = this.ClientSize.Width;
            int h = this.ClientSize.Height;

            int btn_height = _btn_height;
            int top_height = h - btn_height;
            // If the client height is less than twice the strip height, the controls get zero
            // height and sit on the bottom edge.
            if (top_height < btn_height)
            {
                btn_height = 0;
                top_height = h;
            }

            int btn_top = top_height;
            int start_x = 0;
            int num_ctrl = 5;   // Количество элементов
            // Example: width 543 gives 108 per control, and the Load button gets 543 - 432 = 111.
            int dX = w / num_ctrl;

            for (int i = 0; i < num_ctrl; i++)
            {
                // Order from left to right is Cmd, Pt, Autoscale, Save, Load. The positions set in
                // InitializeComponent are replaced here.
                switch (i)
                {
                    case 0:
                        this.checkBox_cmd_drv_val.SetBounds(start_x, btn_top, dX, btn_height);
                        break;
                    case 1:
                        this.checkBox_points_only.SetBounds(start_x, btn_top, dX, btn_height);
                        break;
                    case 2:
                        this.button_autoscale.SetBounds(start_x, btn_top, dX, btn_height);
                        break;
                    case 3:
                        this.button_save.SetBounds(start_x, btn_top, dX, btn_height);
                        break;
                    case 4:
                        dX = w - start_x;
                        this.button_load.SetBounds(start_x, btn_top, dX, btn_height);
                        break;
                }

                start_x += dX;
            }
        }

        /// <summary>
        /// Resize
        /// </summary>
        private void LabMotionPathControl_Resize(object sender, EventArgs e)
        {
            // Runs on every resize so the bottom strip follows the client size. The constructor
            // also calls it once.
            ReallocateControls();
        }


        /// <summary>
        /// Paint
        /// </summary>
        private void LabMotionPathControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Any exception while drawing is swallowed so it does not leave the Paint event.
                // The frame is then left as far as it got.
                InternalPaint(e);
            }
            catch { }
        }



        /// <summary>
        /// Paint
        /// </summary>
        private void InternalPaint(PaintEventArgs e)
        {
            int w = this.ClientSize.Width;
            // The plot area is the client area above the control strip. Nothing is drawn when it
            // has no height.
            int h = this.ClientSize.Height - _btn_height;    // место на кнопки
            if (h <= 0)
                return;

            float xCenter = w / 2f;
            float yCenter = h / 2f;

            // Data origin in pixels: the centre of the plot area moved by the pan offset. Every
            // helper below takes this as its centre.
            xCenter += _shift_posX;
            yCenter += _shift_posY;

            // Оси рисуются на всех графиках
            float paint_rest = 15;
            // A 15-pixel margin. The plot is skipped when the area inside it would be no larger
            // than the margin.
            float wBmp = (float)w - paint_rest;
            float hBmp = (float)h - paint_rest;
            // The clip rectangle built next starts at (15,15) and is w-30 wide and h-30 high. For
            // example, 540×400 gives 510×370. Segments with both ends outside it are skipped.
            if ((wBmp <= paint_rest) || (hBmp <= paint_rest))
                return;
            
            // Размещение графика
            System.Drawing.Rectangle red_rect = new System.Drawing.Rectangle((int)paint_rest, (int)paint_rest,
                                                (int)(wBmp - paint_rest), (int)(hBmp - paint_rest));

            // Тестовая зона
            if ((_textFont != null) && (_textBrush != null))
            {
                string info = "";
                // The header line shows the velocity factor and the point count, drawn at y 0
                // above the plot.
                info += "Vk = " + _vel_koeff.ToString() +
                        ". Точек : " + _pointsList.Count.ToString();
                
                e.Graphics.DrawString(info, _textFont, _textBrush, paint_rest + 20, 0);
            }
            
            
            // Axes and data are drawn only for two or more points, since each step draws the
            // segment between two neighbours.
            if (_pointsList.Count < 2)
                return;


            // Сетка: линии
            // x
            Paint_X_axis(xCenter, yCenter, wBmp, hBmp, paint_rest,
                            e.Graphics, _axis_pen, _textFont, _textBrush, "X");

            // y
            Paint_Y_axis(xCenter, yCenter, wBmp, hBmp, paint_rest,
                            e.Graphics, _axis_pen, _textFont, _textBrush, "Y");


            // Построение фазы
            for (int i = 0; i < _pointsList.Count - 1; i++)
            {
                // Each step takes a pair of neighbours, so a list of n points gives n - 1 steps.
                CircleXyPoint first_row = _pointsList[i];
                CircleXyPoint last_row = _pointsList[i + 1];
                

                bool bFirstPoint = false;
                bool bLastPoint = false;
                // The flags mark the first and last steps so each marker is drawn once. A
                // two-point list sets both flags on its single step.
                if (i == _pointsList.Count - 2)
                {
                    bLastPoint = true;
                }
                if (i == 0)
                {
                    bFirstPoint = true;
                }

                float firstThickness = 4;
                float lastThickness = 4;

                // The Cmd checkbox flag chooses commanded or current coordinates for both ends of
                // the pair.
                double cur_x = _drv_cmd_val ?
                    first_row.x_cmd : first_row.x_cur;
                double cur_y = _drv_cmd_val ?
                    first_row.y_cmd : first_row.y_cur;
                    
                double next_x = _drv_cmd_val ?
                    last_row.x_cmd : last_row.x_cur;
                double next_y = _drv_cmd_val ?
                    last_row.y_cmd : last_row.y_cur;

                // Draws the segment, or a dot when points-only mode is on.
                Paint_Line((float)cur_x, (float)cur_y,
                    (float)next_x, (float)next_y, xCenter, yCenter, red_rect,                       
                    e.Graphics, _line_pen);

                if (bFirstPoint)
                {
                    // Start marker: a cyan circle of diameter 4, drawn over the plain segment.
                    Paint_Point((float)cur_x, (float)cur_y,
                        (float)next_x, (float)next_y, xCenter, yCenter, red_rect,
                        e.Graphics, _start_pen,
                        firstThickness);
                }

                if (bLastPoint)
                {
                    float val = lastThickness;

                    // End marker: a red circle of diameter 4 on the last step.
                    Paint_Point((float)cur_x, (float)cur_y,
                        (float)next_x, (float)next_y, xCenter, yCenter, red_rect,
                        e.Graphics, _end_pen,
                        val);
                }
            } 
        }

        /// <summary>
        /// Y
        /// </summary>
        private void Paint_Y_axis(float xCenter, float yCenter,
                float bmp_width, float bmp_height, float bmp_rest,
                System.Drawing.Graphics gr, Pen pen, Font textFont, SolidBrush textBrush,
                string axName)
        {
            // Returns early when the Graphics, pen or font is missing.
            if ((gr == null) || (pen == null) || (textFont == null))
                return;
            
            double minVal = 0;
            double maxVal = 0;
            float axi;
                
            try
            {
                // Value range visible between the bottom and top margins. The bottom pixel gives
                // the lower value because the Y axis points up on screen.
                minVal = GetYAxValueFromImage(bmp_height - bmp_rest, yCenter);
                maxVal = GetYAxValueFromImage(bmp_rest, yCenter);

                double dVal;
                // The step comes from the multiplier series for this span, with 5u as the second
                // argument. A step that is not positive draws no grid.
                dVal = _multiplier_series.GetRoundStep(maxVal - minVal, 5u);
                if (dVal > 0)
                {
                    string format = EvvaVo.PcNcFormatUtilities.GetFloatFormat(dVal);

                    double round_val;
                    // Grid values start from the series' round value for maxVal and fall by dVal
                    // until they drop below minVal. Each value is converted back to a pixel row.
                    round_val = _multiplier_series.GetLeftRoundValue(maxVal, dVal);


                    while (round_val >= minVal)
                    {
                        axi = GetYAxImageFromValue(round_val, yCenter);
                        // Only rows strictly inside the bounds tested here get a horizontal line
                        // and a label at the left margin. The walk continues past rows that are
                        // skipped.
                        if ((axi > 2 * bmp_rest) && (axi < bmp_width - 2 * bmp_rest))
                        {
                            gr.DrawLine(_coord_pen, bmp_rest, axi, bmp_width - bmp_rest, axi);
                            gr.DrawString(round_val.ToString(format), textFont, Brushes.DarkGreen, bmp_rest, axi);
                        }

                        round_val -= dVal;
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// X
        /// </summary>
        private void Paint_X_axis(float xCenter, float yCenter,
                float bmp_width, float bmp_height, float bmp_rest,
                System.Drawing.Graphics gr, Pen pen, Font textFont, SolidBrush textBrush,
                string axName)
        {
            if ((gr == null) || (pen == null) || (textFont == null))
                return;
            
            double minVal = 0;
            double maxVal = 0;
            float axi;
                
            try
            {
                // The left margin gives the smallest value and the right margin the largest, the
                // reverse of the pixel order in the Y helper.
                minVal = GetXAxValueFromImage(bmp_rest, xCenter);
                maxVal = GetXAxValueFromImage(bmp_width - bmp_rest, xCenter);
                
                double dVal;
                dVal = _multiplier_series.GetRoundStep(maxVal - minVal, 5u);
                string format = EvvaVo.PcNcFormatUtilities.GetFloatFormat(dVal);
                if (dVal > 0)
                {
                    double round_val;
                    round_val = _multiplier_series.GetLeftRoundValue(maxVal, dVal);


                    while (round_val >= minVal)
                    {
                        axi = GetXAxImageFromValue(round_val, xCenter);
                        // Only columns between twice the margin and the right margin get a
                        // vertical line with its label at the top.
                        if ((axi > 2 * bmp_rest) && (axi < bmp_width - bmp_rest))
                        {
                            gr.DrawLine(_coord_pen, axi, bmp_rest, axi, bmp_height - bmp_rest);
                            gr.DrawString(round_val.ToString(format), textFont, Brushes.DarkGreen, axi, bmp_rest);
                        }
                        
                        round_val -= dVal;
                    }
                }
            }
            catch
            {
            }
        }


        private void Paint_Line(float px1, float py1, float px2, float py2,
                                float xCenter, float yCenter,
                                System.Drawing.Rectangle drawRect,                            
                                System.Drawing.Graphics gr, Pen pen)
        {
            // In points-only mode each segment is drawn as a dot of diameter 1, which Paint_Point
            // raises to 2.
            if (_points_only)
            {
                Paint_Point(px1, py1, px2, py2, xCenter, yCenter, drawRect,
                    gr, pen, 1.0f);
                return;
            }

            // Проверка
            if ((gr == null) || (pen == null))
                return;

            // Endpoints are truncated to whole pixels before the clip test and DrawLine.
            int axi1 = (int)GetXAxImageFromValue(px1, xCenter);
            int ayi1 = (int)GetYAxImageFromValue(py1, yCenter);

            int axi2 = (int)GetXAxImageFromValue(px2, xCenter);
            // A segment is skipped only when both ends are outside drawRect, so one end inside
            // draws the whole line. Segments that collapse to a single pixel are not drawn.
            int ayi2 = (int)GetYAxImageFromValue(py2, yCenter);

            // Не выходит ли изображение за пределы графика
            if (!drawRect.Contains(axi1, ayi1) &&
                !drawRect.Contains(axi2, ayi2))
                return;

            // Чертим
            if ((axi1 != axi2) || (ayi1 != ayi2))
                gr.DrawLine(pen, axi1, ayi1, axi2, ayi2);
        }

        /// <summary>
        /// Отрисовка точки
        /// </summary>
        private void Paint_Point(float px1, float py1, float px2, float py2,
                                float xCenter, float yCenter,
                                System.Drawing.Rectangle drawRect,                            
                                System.Drawing.Graphics gr, Pen pen, float diam)
        {
            // Проверка
            if ((gr == null) || (pen == null))
                return;

            // Both ends are converted for the clip test, but the circle is centred on the second
            // pair (px2, py2).
            float axi1 = GetXAxImageFromValue(px1, xCenter);
            float ayi1 = GetYAxImageFromValue(py1, yCenter);

            float axi2 = GetXAxImageFromValue(px2, xCenter);
            float ayi2 = GetYAxImageFromValue(py2, yCenter);

            // Не выходит ли изображение за пределы графика
            if (!drawRect.Contains((int)axi1, (int)ayi1) &&
                !drawRect.Contains((int)axi2, (int)ayi2))
                return;
            
            // Negative diameters are made positive, and the result is raised to at least 2 pixels.
            diam = Math.Abs(diam);
            // Диаметр точки не менее 2 пикселей иначе её трудно увидеть
            if (diam < 2.0f)
                diam = 2.0f;
            
            // Чертим
            gr.DrawEllipse(pen, axi2 - (diam / 2.0f), ayi2 - (diam / 2.0f),
                                    diam, diam);
        }

        /// <summary>
        /// Y is inverted on screen, so larger values sit higher. Example: _k 2, centre 200 and
        /// value 10 give pixel 180.
        /// </summary>
        private float GetYAxImageFromValue(double val, float yCenter)
        {
            return yCenter - ((float) val * _k);
        }
        
        /// <summary>
        /// Inverse of GetYAxImageFromValue. Example: pixel 180 with centre 200 and _k 2 gives 10. A
        /// zero scale returns 0.
        /// </summary>
        private double GetYAxValueFromImage(float y, float yCenter)
        {
            // Защита
            if (_k == 0.0f)
                return 0;
            
            try
            {
                return (yCenter - y) / _k;
            }
            catch
            {
                return 0;
            }
        }
            
        /// <summary>
        /// Example: _k 2, centre 270 and value 10 give pixel 290.
        /// </summary>
        private float GetXAxImageFromValue(double val, float xCenter)
        {
            return ((float) val * _k) + xCenter;
        }
        
        /// <summary>
        /// Inverse of GetXAxImageFromValue: pixel 290 with centre 270 and _k 2 gives 10. A zero
        /// scale returns 0.
        /// </summary>
        private double GetXAxValueFromImage(float x, float xCenter)
        {
            // Защита
            if (_k == 0)
                return 0;
            
            try
            {
                return (x - xCenter) / _k;
            }
            catch
            {
                return 0;
            }
        }

#endregion Отрисовка

#region Кнопки

        /// <summary>
        /// Загрузка
        /// </summary>
        private void button_load_Click(object sender, EventArgs e)
        {
            // Only .xml files are offered. A false result and an exception both show the same
            // error box.
            using (System.Windows.Forms.OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "Файлы данных (*.xml)|*.xml";

                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                // Загрузка
                try
                {
                    if (!LoadList(ofd.FileName))
                        MessageBox.Show("Ошибка при загрузке данных");
                }
                catch
                {
                    MessageBox.Show("Ошибка при загрузке данных");
                }
            }
        }

        /// <summary>
        /// Сохранение
        /// </summary>
        private void button_save_Click(object sender, EventArgs e)
        {
            // OverwritePrompt asks before an existing file is replaced. A false result and an
            // exception both show the same error box.
            using (System.Windows.Forms.SaveFileDialog ofd = new SaveFileDialog())
            {
                ofd.Filter = "Файлы данных (*.xml)|*.xml";
                ofd.OverwritePrompt = true;

                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                // Сохранение
                try
                {
                    if (!SaveList(ofd.FileName))
                        MessageBox.Show("Ошибка при сохранении данных");
                }
                catch
                {
                    MessageBox.Show("Ошибка при сохранении данных");
                }
            }
        }


        /// <summary>
        /// Загрузка XML проги
        /// </summary>
        public virtual bool LoadList(string filename)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // File errors, missing attributes and parse failures all land in the catch below,
                // which repaints and returns false.
                xmlDoc.Load(filename);

                XmlElement root = xmlDoc.DocumentElement;
                
                // The list is cleared before parsing. A parse error part-way leaves only the
                // points read so far, and the method returns false.
                if (_pointsList == null)
                    _pointsList = new List<CircleXyPoint>();
                else
                    _pointsList.Clear();
                
                // Список точек
                XmlNodeList pointList = root.ChildNodes;
                // A root with no children loads as an empty list and returns true straight away,
                // skipping PrepareData and AutoScale.
                if ((pointList == null) || (pointList.Count <= 0))
                    return true;
                
                // Точки
                foreach (XmlNode point in pointList)
                {
                    if (point != null)
                    {
                        // Координаты текущие
                        CircleXyPoint p = new CircleXyPoint();

                        // cur X
                        string str = "";
                        str = XmlUtils.GetAttributeValue(point, "cur_posX");
                        // Double.Parse here and ToString in SaveList both use the current
                        // culture's number format.
                        p.x_cur = Double.Parse(str);
                        // cur Y
                        str = XmlUtils.GetAttributeValue(point, "cur_posY");
                        p.y_cur = Double.Parse(str);
                        
                        // cmd X
                        str = XmlUtils.GetAttributeValue(point, "cmd_posX");
                        p.x_cmd = Double.Parse(str);
                        // cmd Y
                        str = XmlUtils.GetAttributeValue(point, "cmd_posY");
                        p.y_cmd = Double.Parse(str);
                        
                        // время
                        str = XmlUtils.GetAttributeValue(point, "Mks");
                        // The time stamp is in microseconds and must fit an unsigned 32-bit
                        // integer.
                        p.time_mks = UInt32.Parse(str);

                        _pointsList.Add(p);
                    }
                }
            }
            catch
            {
                this.Invalidate();
                return false;
            }

            // Cleaning and rescaling happen only after a complete parse. AutoScale ends with a
            // repaint in most paths.
            PrepareData();
            AutoScale();
            
            return true;
        }

        /// <summary>
        /// Сохранение XML проги
        /// </summary>
        public virtual bool SaveList(string filename)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The document starts as an empty Points root with a UTF-8 declaration, and each
                // point becomes a Point child.
                xmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + "<"
                        + "Points" + ">"
                        + "</"
                        + "Points" + ">");

                XmlElement root = xmlDoc.DocumentElement;
                
                // Точки
                for (int i = 0; i < _pointsList.Count; i++)
                {
                    CircleXyPoint item = _pointsList[i];

                    XmlElement point = XmlUtils.AddChildElement(xmlDoc, root, "Point");
                    
                    // Attribute names match the ones LoadList reads, so a saved file loads back.
                    point.SetAttribute("cur_posX", item.x_cur.ToString());
                    point.SetAttribute("cur_posY", item.y_cur.ToString());
                    
                    point.SetAttribute("cmd_posX", item.x_cmd.ToString());
                    point.SetAttribute("cmd_posY", item.y_cmd.ToString());
                    
                    point.SetAttribute("Mks", item.time_mks.ToString());
                }
                
                xmlDoc.Save(filename);
            }
            catch
            {
                // Any failure, including a null list or a path that cannot be written, returns
                // false.
                return false;
            }

            return true;
        }
#endregion Кнопки

#region CheckBox

        private void checkBox_cmd_drv_val_CheckedChanged(object sender, EventArgs e)
        {
            // Each checkbox only updates its flag and repaints. No data is recomputed.
            _drv_cmd_val = checkBox_cmd_drv_val.Checked;
            this.Invalidate();
        }

        private void checkBox_points_only_CheckedChanged(object sender, EventArgs e)
        {
            _points_only = checkBox_points_only.Checked;
            this.Invalidate();
        }
#endregion CheckBox

        /// <summary>
        /// Визуализация точек
        /// </summary>
        public virtual void ShowPoints(List<CircleXyPoint> xyPointsList)
        {
            // Stores the list reference, cleans it with PrepareData and fits the view. A null list
            // only causes a repaint.
            _pointsList = xyPointsList;
            PrepareData();
            AutoScale();
        }

#region Вспомогательные функции
        /// <summary>
        /// AutoScale
        /// </summary>
        public virtual void AutoScale()
        {
            // Lists of two points or fewer are not fitted. The view keeps its current scale and
            // only repaints.
            if ((_pointsList == null) || (_pointsList.Count <= 2))
            {
                this.Invalidate();
                return;
            }

            try
            {
                // Точки
                RectangleD rd;
                // Bounding rectangle of the points from KgNcMeasure. An error code returns before
                // the repaint at the end.
                if (EvvaVo.KgNcMeasure.GetMaxXyData(_pointsList, true, out rd) != ErrorCodes.NoError)
                    return;
                
                // Пересчитываем коэфф
                float w = this.ClientSize.Width;
                float h = this.ClientSize.Height - _btn_height;
                float dX = 0;
                float dY = 0;

                // A zero size on either side leaves that factor at 0.
                if ((w != 0f) && (rd.Width != 0d))
                    dX = w / (float)rd.Width;
                if ((h != 0f) && (rd.Height != 0d))
                    dY = h / (float)rd.Height;
                
                // Окно
                float scale = Math.Min(dX, dY);
                // The smaller factor fits both axes, and 0.8 leaves a border. Example: a 540×400
                // plot and 100×50 data give 5.4 and 8, so _k becomes 4.32.
                scale *= 0.8f;
                
                // If either factor was 0 the minimum is 0, and the scale falls back to 1.
                if (scale == 0f)
                    scale = 1;

                _k = scale;
                
                
                // Размещаем изображение
                // x
                float halfBmpW = (float)w / 2.0f;
                float halfBmpH = (float)h / 2.0f;
                
                double dVal;
                // Centre of the data box in data units: left and bottom plus half the size.
                dVal = rd.left + rd.Width / 2.0;
                
                // x
                float xExt = GetXAxImageFromValue(dVal, halfBmpW);
                
                // y
                dVal = rd.bottom + rd.Height / 2.0;
                float yExt = GetYAxImageFromValue(dVal, halfBmpH);
                
                
                
                float xInit = GetXAxImageFromValue(0, halfBmpW);
                float yInit = GetYAxImageFromValue(0, halfBmpH);

                // The shift moves the data centre to the middle of the plot area: the origin's
                // pixel minus the centre's pixel. Example: _k 4.32 and centre x 50 give xExt 270 +
                // 216, so the shift is -216.
                _shift_posX = xInit - xExt;
                _shift_posY = yInit - yExt;
            }
            catch
            {
            }

            this.Invalidate();
        }

        /// <summary>
        /// Подготовка данных после загрузки
        /// </summary>
        protected EvvaVo.ErrorCodes PrepareData()
        {
            // Проверка
            if ((_pointsList == null) || (_pointsList.Count <= 2))
                return ErrorCodes.Error_no_data;

            EvvaVo.ErrorCodes rez = EvvaVo.ErrorCodes.NoError;
                       
            // RangeXyData runs before RemoveDoubleXyData, both on the list by reference. The first
            // error code stops the chain and is returned. Lists of two points or fewer return
            // Error_no_data untouched.
            rez = KgNcMeasure.RangeXyData(ref _pointsList);
            if (rez != ErrorCodes.NoError)
                return rez;
            
            rez = KgNcMeasure.RemoveDoubleXyData(ref _pointsList);
            if (rez != ErrorCodes.NoError)
                return rez;
            
            return ErrorCodes.NoError;
        }
        #endregion Вспомогательные функции

        private void button_autoscale_Click(object sender, EventArgs e)
        {
            AutoScale();
            // AutoScale already repaints in most paths. This extra call also covers its early
            // return when KgNcMeasure reports an error.
            this.Invalidate();
        }
    }
}
