/*
 * Shows the active motion channel's axes and spindles as one grid row each, stacked under a
 * header, an optional channel state strip, an optional number format strip, a motion-check control
 * and an optional limits text box. NcDataUpdate reads static info and dynamic axis data from the
 * active channel between LockGui and UnlockGui, caches a clone and raises _data_changed, plus
 * _b_recreate_data_needed when the static info differs. GuiUpdate later clears _data_changed,
 * writes the cached clone into the grid cells and, after a rebuild request, recomputes column
 * widths and the limits text. Column widths and visibility come from measuring sample text in the
 * grid font and depend on the show mode, the integer/double choice and the unit switch.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Текстовый контрол, отображающий информацию о кадре задания приводов.
    /// </summary>
    public class ChanAxesControlHor : AbstractNcChanControl, ILabChanAxesControl
    {
        /// <summary>
        /// Compared with freshly read info through IsStaticDataEqual; it is replaced only when they
        /// differ, and that difference is what triggers a full table rebuild.
        /// </summary>
        protected NcChannelAxesInfo _info;                      // статичная информация активного канала
        /// <summary>
        /// Null means no valid data: GuiUpdate then clears the grid. Otherwise it holds a clone
        /// made in NcDataUpdate, and GetCloneChanAxesData hands out a further clone.
        /// </summary>
        protected ChanAxesData _chan_axes_data;                 // Данные по осям и шпинделям активного канала движения

        protected bool _show_channel;                           // отображать ли строку состояния и шрифт канала
        protected bool _show_formats;                           // отображать ли строку форматов
        /// <summary>
        /// True selects the integer fields (prg_pos, cmd_pos, …) formatted by ConvertDecToString;
        /// false selects the double fields (d_prg_pos, …) formatted by ConvertDoubleToString. It
        /// also chooses which sample width sizes the value columns.
        /// </summary>
        protected bool _show_discr;                             // какой формат отображения использовать
        /// <summary>
        /// Unit columns appear only when this is true and _show_discr is false.
        /// </summary>
        protected bool _show_unit;                              // нужно ли отображать единицы измерения
        /// <summary>
        /// When true, ReallocateControls leaves a 20 px strip at the bottom for textBox_status;
        /// when false, the text box is collapsed to zero size.
        /// </summary>
        protected bool _show_status;                            // отображать ли строчку состояния осей
        /// <summary>
        /// ShortData and MediumData have their own branches in InternalAutosetColWidth; any other
        /// value takes the default branches, which show every column.
        /// </summary>
        protected ChannelAxesShowMode _show_mode;               // Режим отображения информации об осях
        /// <summary>
        /// Passed to GetChannelAxesData on each read; the value PCS also makes NcDataUpdate double
        /// the position fields of axes that have is_diam_coords set.
        /// </summary>
        protected CoordinateSystemType _cst;                    // Тип системы координат

        private LabFormatControlEx labFormatControlEx1;         // контекст форматов
        private ChanAxesStateControl _chanAxesStateControl1;    // шрифт канала движения
        private TextBox textBox_status;
        private DataGridView dataGridView_ax;
        private LabChanAxesControlHeader labChanAxesControlHeader1;
        private DataGridViewTextBoxColumn col_number;
        private DataGridViewTextBoxColumn col_ax_name;
        private DataGridViewTextBoxColumn col_ax_kind;
        private DataGridViewTextBoxColumn col_ax_type;
        private DataGridViewTextBoxColumn col_ax_state;
        private DataGridViewTextBoxColumn col_unit_pos;
        private DataGridViewTextBoxColumn col_prog_pos;
        private DataGridViewTextBoxColumn col_cmd_pos;
        private DataGridViewTextBoxColumn col_cur_pos;
        private DataGridViewTextBoxColumn col_end_pos;
        private DataGridViewTextBoxColumn col_unit_vel;
        private DataGridViewTextBoxColumn col_prog_vel;
        private DataGridViewTextBoxColumn col_cmd_vel;
        private DataGridViewTextBoxColumn col_cur_vel;
        private DataGridViewTextBoxColumn col_end_vel;
        private DataGridViewTextBoxColumn col_unit_acc;
        private DataGridViewTextBoxColumn col_cur_acc;
        private DataGridViewTextBoxColumn col_cur_torq;
        private CheckMotionControl _checkMotionControl1;        // контрол, управляющий циклом флагов проверки движения

        /// <summary>
        /// Set by OnChangeChannel and by a change of static channel info, and cleared only by
        /// GuiUpdate, which then recomputes column widths and the limits text.
        /// </summary>
        protected bool _b_recreate_data_needed;                 // динамика: нужно ли перерисовать все содержимое

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Конструктор формы
        /// </summary>
        public ChanAxesControlHor()
        {
            // The constructor sets defaults: channel strip and status box on, formats, integer
            // display and units off, short mode, WCS coordinates.
            _info = new NcChannelAxesInfo();
            _chan_axes_data = null;
            _show_channel = true;
            _show_formats = false;
            _show_discr = false;
            _show_unit = false;
            _show_status = true;
            _show_mode = ChannelAxesShowMode.ShortData;
            _cst = CoordinateSystemType.WCS;

            _b_recreate_data_needed = false;

            // Must run before the next calls, which use the grid, header and child controls it
            // creates.
            InitializeComponent();
            LabDataGridViewUtilities.InitLabGridViewCompact(dataGridView_ax);
            // Gives the header a reference back to this control.
            labChanAxesControlHeader1.SetControl(this);
            // Lays out the children once for the designer size; the property setters call it again
            // when the layout switches change.
            ReallocateControls();
        }

        /// <summary>
        /// Перерисовка внутренних контролов
        /// </summary>
        protected override void ReallocateControls()
        {
            int ctrl_width = this.ClientSize.Width;
            int ctrl_height = this.ClientSize.Height;

            // Every strip above the grid is 20 px high; the grid and the motion-check control
            // share what is left.
            int c_height = 20;
            int curr_shift = 0;
            int data_gv_height = 0;

            // Заголовок
            labChanAxesControlHeader1.SetBounds(0, curr_shift, ctrl_width, c_height);
            curr_shift += c_height;

            if (_show_channel) // шрифт канала
            {
                _chanAxesStateControl1.SetBounds(0, curr_shift, ctrl_width, c_height);
                curr_shift += c_height;
            }
            else
            {
                // Hidden strips are collapsed to a zero rectangle rather than set invisible, so
                // they take no room and the next strip starts at the same curr_shift.
                _chanAxesStateControl1.SetBounds(0, 0, 0, 0);
            }

            if (_show_formats) // Показ форматов
            {
                labFormatControlEx1.SetBounds(0, curr_shift, ctrl_width, c_height);
                curr_shift += c_height;
            }
            else
            {
                labFormatControlEx1.SetBounds(0, 0, 0, 0);
            }

            if (_show_status) // Показ состояний осей и контрольной строки
            {
                // One 20 px strip is kept for the status box and the rest is split in half. For
                // 446×316 with only the channel strip on: curr_shift = 40, (316 − 60) / 2 = 128,
                // grid at 40–168, motion-check at 168–296, status box at 296–316.
                data_gv_height = (ctrl_height - (curr_shift + c_height)) / 2;

                dataGridView_ax.SetBounds(0, curr_shift, ctrl_width, data_gv_height); ;
                curr_shift += data_gv_height;

                _checkMotionControl1.SetBounds(0, curr_shift, ctrl_width, data_gv_height);
                curr_shift += data_gv_height;

                // The status box takes whatever remains, so an odd pixel lost in the integer
                // division above ends up here.
                textBox_status.SetBounds(0, curr_shift, ctrl_width, ctrl_height - curr_shift);
            }
            else
            {
                // Without the status box the rest is halved. For 446×316 with curr_shift 40: (316
                // − 40) / 2 = 138, grid at 40–178, and the motion-check control takes the last 138
                // px.
                data_gv_height = (ctrl_height - curr_shift) / 2;

                dataGridView_ax.SetBounds(0, curr_shift, ctrl_width, data_gv_height); ;
                curr_shift += data_gv_height;

                _checkMotionControl1.SetBounds(0, curr_shift, ctrl_width, ctrl_height - curr_shift);

                textBox_status.SetBounds(0, 0, 0, 0);
            }

            // Если необходимо, то исправим ширину столбцов таблицы
            AutosetColWidth();
            // Requests a repaint after the bounds change.
            Invalidate();
        }

        /// <summary>
        /// Получение копии данных по осям и шпинделям активного канала движения. Только для чтения!
        /// </summary>
        /// <returns></returns>
        public ChanAxesData GetCloneChanAxesData()
        {
            // No data cached yet or last read failed: there is nothing to copy.
            if (_chan_axes_data == null)
            {
                return null;
            }

            // A clone is returned so the caller cannot change the cached data that GuiUpdate
            // renders.
            return _chan_axes_data.Clone();
        }

        /// <summary>
        /// Переключаемся на работу с другим активным каналом
        /// </summary>
        public override void OnChangeChannel()
        {
            // Both child controls follow the newly selected channel.
            _checkMotionControl1.ActiveChannel = _activeChannel;
            _chanAxesStateControl1.ActiveChannel = _activeChannel;
            // The data itself is not read here; the next NcDataUpdate fetches it, and the
            // following GuiUpdate rebuilds widths because of this flag.
            _b_recreate_data_needed = true;

            _data_changed = true;
        }

        /// <summary>
        /// Копирование для быстрого доступа "на сервере" информации по активному каналу
        /// Должно выполняться в том потоке, что и отображение
        /// </summary>
        public override void NcDataUpdate()
        {
            // Locals receive the channel's output; they are stored in the fields only after every
            // check below has passed.
            NcChannelAxesInfo new_info;
            ChanAxesData new_chan_axes_data = null;

            // Every return path below calls UnlockGui, so any new early exit must do the same.
            LockGui();

            // Short-circuit order: a missing channel skips both reads, and a failed info read
            // skips the data read. On any failure the cached data becomes null, but _info keeps
            // its old value.
            if (_activeChannel == null ||
                _activeChannel.GetChannelAxesInfo(out new_info) != ErrorCodes.NoError ||
                _activeChannel.GetChannelAxesData(_cst, out new_chan_axes_data) != ErrorCodes.NoError)
            {
                _chan_axes_data = null;
                _data_changed = true;
                UnlockGui();
                return;
            }

            // !Преобразование в зависимости от CoordinateSystemType

            if (_cst == CoordinateSystemType.PCS) // Нужно фактические диаметральные колодаты конвертировать в радиальные
            {
                // The doubling works on a clone instead of on new_chan_axes_data itself, and the
                // clone then replaces it.
                ChanAxesData conv_chan_axes_data = new_chan_axes_data.Clone();

                foreach (ChanAxisData ax in conv_chan_axes_data.prog_axes)
                {
                    // Both the integer and the double member of each position pair are doubled,
                    // limits included; velocities, accelerations and torque stay as read. Example:
                    // d_cur_pos 12.5 is shown as 25.0 and d_max_pos 100 as 200.
                    if (ax.is_diam_coords)   // Фактические колодаты диаметральные
                    {
                        ax.prg_pos *= 2; 
                        ax.d_prg_pos *= 2;

                        ax.cmd_pos *= 2;
                        ax.d_cmd_pos *= 2;

                        ax.cur_pos *= 2;
                        ax.d_cur_pos *= 2;

                        ax.end_pos *= 2;
                        ax.d_end_pos *= 2;

                        ax.min_pos *= 2;
                        ax.d_min_pos *= 2;

                        ax.max_pos *= 2;
                        ax.d_max_pos *= 2;
                    }
                }
                new_chan_axes_data = conv_chan_axes_data;
            }

            // Нужно ли перестроить таблицу с осями
            if (!_info.IsStaticDataEqual(new_info))
            {
                _chan_axes_data = new_chan_axes_data.Clone();
                _b_recreate_data_needed = true;
                _data_changed = true;

                // The new info becomes the reference for the next comparison.
                _info = new_info;

                UnlockGui();
                return;
            }

            // Uses |= so a pending change not yet consumed by GuiUpdate stays set even when this
            // read matches the cache.
            _data_changed |= !ChanAxesData.AreEquiv(_chan_axes_data, new_chan_axes_data);
            // Stores a clone, so later changes made by whoever holds new_chan_axes_data do not
            // reach the cache.
            _chan_axes_data = new_chan_axes_data.Clone();

            UnlockGui();
        }

        /// <summary>
        /// Обновление отображаемых данных.
        /// Должно выполняться в том потоке, что и отображение
        /// </summary>
        public override void GuiUpdate()
        {
            LockGui();
            // Cleared first, under the lock, so that a change NcDataUpdate records after this call
            // is kept for the next GuiUpdate.
            _data_changed = false;

            // No cached data, for example after a failed read: the grid is emptied and the rebuild
            // flag stays as it is.
            if (_chan_axes_data == null)
            {
                dataGridView_ax.Rows.Clear();
                UnlockGui();
                return;
            }

            // Cell contents are refreshed on every call; column widths only when a rebuild was
            // requested.
            UpdateData();

            if (_b_recreate_data_needed)
            {
                // Cleared before the work, so a failure below does not cause a retry on every
                // update.
                _b_recreate_data_needed = false;
                // Called directly rather than through AutosetColWidth because GuiUpdate already
                // runs on the display thread.
                InternalAutosetColWidth();

                // The limits line depends on the selected row's data, which may be for a different
                // axis set after a rebuild.
                ShowSelectedInfo();
            }

            UnlockGui();
        }

        /// <summary>
        /// Критерий перерасчета фактических координат
        /// </summary>
        public CoordinateSystemType CST
        {
            get
            {
                return _cst;
            }
            set
            {
                // Only stores the value; the next NcDataUpdate reads data in the new system, and
                // no change flag is raised here.
                _cst = value;
            }
        }

        /// <summary>
        /// Свойство, определяющее нужно ли отображать информацию о канале (верхняя строка)
        /// </summary>
        public bool ShowChannel
        {
            get
            {
                return _show_channel;
            }
            set
            {
                _show_channel = value;
                // Each layout switch recomputes the bounds immediately.
                ReallocateControls();
            }
        }

        /// <summary>
        /// Свойство, определяющее нужно ли отображать информацию о форматах
        /// </summary>
        public bool ShowFormats
        {
            get
            {
                return _show_formats;
            }
            set
            {
                _show_formats = value;
                ReallocateControls();
            }
        }

        /// <summary>
        /// Свойство, определяющее использовать ли целочисленный тип данных для отображения координат
        /// </summary>
        public bool ShowDiscr
        {
            get
            {
                return _show_discr;
            }
            set
            {
                _show_discr = value;
                // Only marks the data as changed; the next GuiUpdate writes values in the other
                // format.
                _data_changed = true;
            }
        }

        /// <summary>
        /// Свойство, определяющее нужно ли отображать информацию о размерности
        /// </summary>
        public bool ShowUnit
        {
            get
            {
                return _show_unit;
            }
            set
            {
                _show_unit = value;
                _data_changed = true;
                // Unit columns are shown or hidden by the width routine, so it runs right away.
                AutosetColWidth();
            }
        }

        /// <summary>
        /// Свойство, определяющее нужно ли отображать текстовое поле с состояниями осей
        /// </summary>
        public bool ShowStatus
        {
            get
            {
                return _show_status;
            }
            set
            {
                _show_status = value;
                // Raises the change flag and then rearranges the strips for or without the status
                // box.
                _data_changed = true;
                ReallocateControls();
            }
        }

        /// <summary>
        /// Свойство, определяющее варианты отображения информации об осях
        /// </summary>
        public ChannelAxesShowMode ShowMode
        {
            get
            {
                return _show_mode;
            }
            set
            {
                _show_mode = value;
                _data_changed = true;
                // Column visibility per mode is set by the width routine, so it runs right away.
                AutosetColWidth();
            }
        }

        /// <summary>
        /// Перерисовка стобцов
        /// </summary>
        protected virtual void AutosetColWidth()
        {
            try
            {
                // Column widths must be changed on the grid's thread: from another thread the call
                // is queued with BeginInvoke, and the method returns at once.
                if (InvokeRequired)
                {
                    // DlgVoid wraps InternalAutosetColWidth so BeginInvoke can call it with no
                    // arguments.
                    DlgVoid d = new DlgVoid(InternalAutosetColWidth);
                    BeginInvoke(d, null);
                }
                else
                {
                    InternalAutosetColWidth();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Получение требуемой ширины текста....
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        protected virtual int GetAxTextWidth(Graphics gr, string text)
        {
            // All measurements use the grid's own font, so the widths match what the cells draw.
            return LabGuiUtilities.GetTextWidth(gr, dataGridView_ax.Font, text);
        }

        /// <summary>
        /// Получение необходимой ширины столбца с данными
        /// </summary>
        /// <param name="col"></param>
        /// <param name="gr"></param>
        /// <param name="text_width"></param>
        /// <param name="one_symb_width"></param>
        /// <returns></returns>
        protected virtual int InternalGetValueColWidth(DataGridViewTextBoxColumn col, Graphics gr, int text_width, int one_symb_width)
        {

            // The column width is the larger of the measured value width and the header width,
            // plus one digit of padding. Example: values 30 px, header 25 px, digit 7 px → 37 px.
            int ws2 = 0;
            int values_width = 0;

            values_width = text_width;
            ws2 = GetAxTextWidth(gr, col.HeaderText);
            if (values_width < ws2)
            {
                values_width = ws2;
            }

            return values_width + one_symb_width;
        }

        /// <summary>
        /// Получение необходимой ширины столбца с данными позиции и скоростей
        /// </summary>
        /// <param name="col"></param>
        /// <param name="gr"></param>
        /// <param name="dec_width"></param>
        /// <param name="dbl_width"></param>
        /// <param name="one_symb_width"></param>
        /// <returns></returns>
        protected virtual int InternalGetValueColWidth(DataGridViewTextBoxColumn col, Graphics gr, int dec_width, int dbl_width, int one_symb_width)
        {
            // Value columns use the integer sample width when _show_discr is on and the double
            // sample width otherwise, plus two digits of padding. Example: double sample 50 px,
            // header 55 px, digit 7 px → 55 + 14 = 69 px.
            int ws2 = 0;
            int values_width = 0;
            if (_show_discr)
            {
                values_width = dec_width;
            }
            else
            {
                values_width = dbl_width;
            }
            ws2 = GetAxTextWidth(gr, col.HeaderText);

            if (values_width < ws2)
            {
                values_width = ws2;
            }

            return values_width + 2 * one_symb_width;
        }

        /// <summary>
        /// Измерение максимальной длины строчек состояния осей
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        private int GetMaxAxisMotStateMeasTextLen(Graphics gr, Font font)
        {
            // Every value of CommonAxisMotionState is turned into its display text and measured,
            // so the state column fits the longest possible text whatever the current states are.
            int max_width = 0;
            int w_val = 0;
            string s;
            try
            {
                foreach (CommonAxisMotionState i in Enum.GetValues(typeof(CommonAxisMotionState)))
                {
                    s = EnumUtilities.GetAxisMotionStateString(i);
                    w_val = LabGuiUtilities.GetTextWidth(gr, font, s);
                    if (max_width < w_val)
                    {
                        max_width = w_val;
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception the error is logged and 0 is returned; the column is then sized
                // by its header alone.
                Logger.LogException(ex);
                return 0;
            }

            return max_width;
        }

        /// <summary>
        /// Измерение максимальной длины строчек "Род оси" - "Тип координаты"
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        private int GetMaxAxisKindMeasTextLen(Graphics gr, Font font)
        {
            // Same approach as above over every NcChannelAxisKind value, for the kind column.
            int max_width = 0;
            int w_val = 0;
            string s;
            try
            {
                foreach (NcChannelAxisKind i in Enum.GetValues(typeof(NcChannelAxisKind)))
                {
                    s = EnumUtilities.GetChannelAxisKindString(i);
                    w_val = LabGuiUtilities.GetTextWidth(gr, font, s);
                    if (max_width < w_val)
                    {
                        max_width = w_val;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }

            return max_width;
        }

        /// <summary>
        /// Измерение максимальной длины строчек "Тип координаты"
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="font"></param>
        /// <returns></returns>
        private int GetMaxAxisMotTypeMeasTextLen(Graphics gr, Font font)
        {
            // Same approach over every CommonMotionType value, for the type column.
            int max_width = 0;
            int w_val = 0;
            string s;
            try
            {
                foreach (CommonMotionType i in Enum.GetValues(typeof(CommonMotionType)))
                {
                    s = EnumUtilities.GetChannelAxisMotionTypeString(i);
                    w_val = LabGuiUtilities.GetTextWidth(gr, font, s);
                    if (max_width < w_val)
                    {
                        max_width = w_val;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }

            return max_width;
        }


        /// <summary>
        /// Перерисовка столбцов
        /// </summary>
        protected virtual void InternalAutosetColWidth()
        {
            // Computes width and visibility of every grid column from the current mode, number
            // format and unit switch.
            Graphics gr = null;
            int double_symb_width = 0;

            // Formatted sample values. The width of Int32.MinValue and of -1.0 in the current
            // format is used as the width of every integer or double value in the value columns.
            string test_int_text = labFormatControlEx1.ConvertDecToString(Int32.MinValue);
            string test_dbl_text = labFormatControlEx1.ConvertDoubleToString(-1.0);
            int int_width = 0;
            int dbl_width = 0;

            try
            {
                // A Graphics of the grid is needed to measure text; it is disposed near the end of
                // the try block.
                gr = dataGridView_ax.CreateGraphics();
                // The width of one digit is the padding unit added by InternalGetValueColWidth.
                double_symb_width = GetAxTextWidth(gr, "9"); ;

                // Форматный текст
                int_width = GetAxTextWidth(gr, test_int_text);
                dbl_width = GetAxTextWidth(gr, test_dbl_text);

                // названия осей
                col_ax_name.Width = InternalGetValueColWidth(col_ax_name, gr,
                    LabAxUtilities.GetMaxAxNameMeasLen(_chan_axes_data, gr, dataGridView_ax.Font), double_symb_width);

                // Единицы измерения
                if (_show_unit && !_show_discr)
                {
                    col_unit_pos.Width = InternalGetValueColWidth(col_unit_pos, gr,
                        LabAxUtilities.GetMaxPosUnitMeasLen(_chan_axes_data, gr, dataGridView_ax.Font), double_symb_width);

                    col_unit_vel.Width = InternalGetValueColWidth(col_unit_vel, gr,
                        LabAxUtilities.GetMaxVelUnitMeasLen(_chan_axes_data, gr, dataGridView_ax.Font), double_symb_width);

                    col_unit_pos.Visible = true;
                    col_unit_vel.Visible = true;

                    if (_show_mode == ChannelAxesShowMode.ShortData)
                    {
                        col_unit_acc.Visible = false;
                    }
                    else
                    {
                        col_unit_acc.Width = InternalGetValueColWidth(col_unit_acc, gr,
                            LabAxUtilities.GetMaxAccUnitMeasLen(_chan_axes_data, gr, dataGridView_ax.Font), double_symb_width);
                        col_unit_acc.Visible = true;
                    }
                }
                else
                {
                    col_unit_pos.Visible = false;
                    col_unit_vel.Visible = false;
                    col_unit_acc.Visible = false;
                }


                // Заголовки столбцов....
                ///////////////
                // Род оси, тип оси, состояние оси
                switch (_show_mode)
                {
                    default:

                        col_number.Width = InternalGetValueColWidth(col_number, gr,
                            GetAxTextWidth(gr, "99"),
                            double_symb_width);

                        col_ax_kind.Width = InternalGetValueColWidth(col_ax_kind, gr,
                            GetMaxAxisKindMeasTextLen(gr, dataGridView_ax.Font), double_symb_width);

                        col_ax_type.Width = InternalGetValueColWidth(col_ax_type, gr,
                            GetMaxAxisMotTypeMeasTextLen(gr, dataGridView_ax.Font), double_symb_width);

                        col_ax_state.Width = InternalGetValueColWidth(col_ax_state, gr,
                            GetMaxAxisMotStateMeasTextLen(gr, dataGridView_ax.Font), double_symb_width);

                        col_number.Visible = true;
                        col_ax_kind.Visible = true;
                        col_ax_type.Visible = true;
                        col_ax_state.Visible = true;
                        break;

                    // Medium mode shows number, type and state and hides the kind column.
                    case ChannelAxesShowMode.MediumData:

                        col_number.Width = InternalGetValueColWidth(col_number, gr,
                            GetAxTextWidth(gr, "99"),
                            double_symb_width);

                        col_number.Visible = true;

                        col_ax_kind.Visible = false;

                        col_ax_type.Width = InternalGetValueColWidth(col_ax_type, gr,
                            GetMaxAxisMotTypeMeasTextLen(gr, dataGridView_ax.Font), double_symb_width);

                        col_ax_state.Width = InternalGetValueColWidth(col_ax_state, gr,
                            GetMaxAxisMotStateMeasTextLen(gr, dataGridView_ax.Font), double_symb_width);

                        col_ax_type.Visible = true;
                        col_ax_state.Visible = true;
                        break;

                    // Short mode keeps only the state column of this group.
                    case ChannelAxesShowMode.ShortData:

                        col_number.Visible = false;
                        col_ax_kind.Visible = false;
                        col_ax_type.Visible = false;
                        col_ax_state.Width = InternalGetValueColWidth(col_ax_state, gr,
                            GetMaxAxisMotStateMeasTextLen(gr, dataGridView_ax.Font), double_symb_width);

                        col_ax_state.Visible = true;
                        break;
                }

                // Позиции
                switch (_show_mode)
                {
                    // Positions: short mode shows commanded and current, medium adds end, and full
                    // mode also shows programmed.
                    case ChannelAxesShowMode.ShortData:

                        col_prog_pos.Visible = false;

                        col_cmd_pos.Width = InternalGetValueColWidth(col_cmd_pos, gr, int_width, dbl_width, double_symb_width);
                        col_cmd_pos.Visible = true;

                        col_cur_pos.Width = InternalGetValueColWidth(col_cur_pos, gr, int_width, dbl_width, double_symb_width);
                        col_cur_pos.Visible = true;

                        col_end_pos.Visible = false;
                        break;

                    case ChannelAxesShowMode.MediumData:

                        col_prog_pos.Visible = false;

                        col_cmd_pos.Width = InternalGetValueColWidth(col_cmd_pos, gr, int_width, dbl_width, double_symb_width);
                        col_cmd_pos.Visible = true;

                        col_cur_pos.Width = InternalGetValueColWidth(col_cur_pos, gr, int_width, dbl_width, double_symb_width);
                        col_cur_pos.Visible = true;

                        col_end_pos.Width = InternalGetValueColWidth(col_end_pos, gr, int_width, dbl_width, double_symb_width);
                        col_end_pos.Visible = true;

                        break;

                    default:
                        col_prog_pos.Width = InternalGetValueColWidth(col_prog_pos, gr, int_width, dbl_width, double_symb_width);
                        col_cmd_pos.Width = InternalGetValueColWidth(col_cmd_pos, gr, int_width, dbl_width, double_symb_width);
                        col_cur_pos.Width = InternalGetValueColWidth(col_cur_pos, gr, int_width, dbl_width, double_symb_width);
                        col_end_pos.Width = InternalGetValueColWidth(col_end_pos, gr, int_width, dbl_width, double_symb_width);

                        col_prog_pos.Visible = true;
                        col_cmd_pos.Visible = true;
                        col_cur_pos.Visible = true;
                        col_end_pos.Visible = true;
                        break;
                }

                // Скорости
                switch (_show_mode)
                {
                    // Velocities: short mode shows programmed, commanded and current; medium and
                    // full show all four.
                    case ChannelAxesShowMode.ShortData:

                        col_prog_vel.Width = InternalGetValueColWidth(col_prog_vel, gr, int_width, dbl_width, double_symb_width);
                        col_prog_vel.Visible = true;

                        col_cmd_vel.Width = InternalGetValueColWidth(col_cmd_vel, gr, int_width, dbl_width, double_symb_width);
                        col_cmd_vel.Visible = true;

                        col_cur_vel.Width = InternalGetValueColWidth(col_cur_vel, gr, int_width, dbl_width, double_symb_width);
                        col_cur_vel.Visible = true;

                        col_end_vel.Visible = false;
                        break;

                    case ChannelAxesShowMode.MediumData:

                        col_prog_vel.Width = InternalGetValueColWidth(col_prog_vel, gr, int_width, dbl_width, double_symb_width);
                        col_cmd_vel.Width = InternalGetValueColWidth(col_cmd_vel, gr, int_width, dbl_width, double_symb_width);
                        col_cur_vel.Width = InternalGetValueColWidth(col_cur_vel, gr, int_width, dbl_width, double_symb_width);
                        col_end_vel.Width = InternalGetValueColWidth(col_end_vel, gr, int_width, dbl_width, double_symb_width);

                        col_prog_vel.Visible = true;
                        col_cmd_vel.Visible = true;
                        col_cur_vel.Visible = true;
                        col_end_vel.Visible = true;
                        break;

                    default:
                        col_prog_vel.Width = InternalGetValueColWidth(col_prog_vel, gr, int_width, dbl_width, double_symb_width);
                        col_cmd_vel.Width = InternalGetValueColWidth(col_cmd_vel, gr, int_width, dbl_width, double_symb_width);
                        col_cur_vel.Width = InternalGetValueColWidth(col_cur_vel, gr, int_width, dbl_width, double_symb_width);
                        col_end_vel.Width = InternalGetValueColWidth(col_end_vel, gr, int_width, dbl_width, double_symb_width);

                        col_prog_vel.Visible = true;
                        col_cmd_vel.Visible = true;
                        col_cur_vel.Visible = true;
                        col_end_vel.Visible = true;
                        break;
                }

                // Ускорения и момента
                switch (_show_mode)
                {
                    // Acceleration and torque: short mode hides both, medium shows torque only,
                    // full shows both.
                    case ChannelAxesShowMode.ShortData:

                        col_cur_acc.Visible = false;
                        col_cur_torq.Visible = false;
                        break;

                    case ChannelAxesShowMode.MediumData:

                        col_cur_acc.Visible = false;
                        col_cur_torq.Width = InternalGetValueColWidth(col_cur_torq, gr, int_width, dbl_width, double_symb_width);
                        col_cur_torq.Visible = true;
                        break;

                    default:
                        col_cur_acc.Width = InternalGetValueColWidth(col_cur_acc, gr, int_width, dbl_width, double_symb_width);
                        col_cur_torq.Width = InternalGetValueColWidth(col_cur_torq, gr, int_width, dbl_width, double_symb_width);
                        col_cur_acc.Visible = true;
                        col_cur_torq.Visible = true;
                        break;
                }

                gr.Dispose();
                // Forces the grid to redraw at once with the new widths.
                dataGridView_ax.Refresh();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Получение ссылки на данные по оси или шпинделю
        /// </summary>
        /// <param name="row_index"></param>
        /// <param name="prog_ax_row_count"></param>
        /// <returns></returns>
        protected virtual ChanAxisData InternalGetChanAxisData(int row_index, int prog_ax_row_count)
        {
            // Rows list program axes first, then spindles. With 3 axes and 2 spindles, row 4 maps
            // to spindles[4 − 3] = spindles[1].
            if (row_index < prog_ax_row_count)
            {
                return _chan_axes_data.prog_axes[row_index];
            }
            return _chan_axes_data.spindles[row_index - prog_ax_row_count];
        }

        /// <summary>
        /// Переливка данных в окно
        /// </summary>
        protected virtual void UpdateData()
        {
            // Without a connected server, an active channel and both lists there is nothing to
            // show, so the grid is emptied.
            if (_server == null || _server.ConnectState != ConnectStates.Connected
                || _activeChannel == null || _chan_axes_data == null
                || _chan_axes_data.prog_axes == null || _chan_axes_data.spindles == null)
            {
                dataGridView_ax.Rows.Clear();
                return;
            }

            // The number of axis rows is the split point between axis rows and spindle rows.
            int prog_ax_row_count = _chan_axes_data.prog_axes.Count;
            int row_count = prog_ax_row_count + _chan_axes_data.spindles.Count;

            int num = 0;
            string val = "";

            ChanAxisData ax_data = null;

            // Замена состава строк
            if (dataGridView_ax.Rows.Count != row_count)
            {
                dataGridView_ax.Rows.Clear();

                // With zero rows the grid stays empty and no cells are written.
                if (row_count <= 0)
                {
                    return;
                }

                dataGridView_ax.Rows.Add(row_count);
            }

            // Заполнение строк информацией
            for (num = 0; num < row_count; num++)
            {
                ax_data = InternalGetChanAxisData(num, prog_ax_row_count);

                // Rows are numbered from 1; an axis whose used flag is false gets a minus sign, so
                // the first row reads "-1".
                val = (num + 1).ToString();

                if (!ax_data.used)
                {
                    val = "-" + val;
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_number, val);

                // Axis rows show the axis name, with " d" added for diametral coordinates; spindle
                // rows show "Sp" and the spindle number.
                if (num < prog_ax_row_count)
                {
                    val = ax_data.axname;

                    if (ax_data.is_diam_coords)
                    {
                        val += " d";
                    }
                }
                else
                {
                    val = "Sp " + ax_data.chan_ax_spindle_number.ToString();
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_ax_name, val);

                val = EnumUtilities.GetChannelAxisKindString(ax_data.chan_ax_kind);
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_ax_kind, val);

                val = EnumUtilities.GetChannelAxisMotionTypeString(ax_data.chan_ax_motionType);
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_ax_type, val);

                val = EnumUtilities.GetAxisMotionStateString(ax_data.chan_ax_motionState);
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_ax_state, val);

                // Cells are filled for every column, hidden or not; visibility is handled only by
                // InternalAutosetColWidth.
                val = ax_data.pos_unit;
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_unit_pos, val);

                // Each value uses its integer or double field according to _show_discr, the same
                // choice used for the column width.
                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.prg_pos);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_prg_pos);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_prog_pos, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.cmd_pos);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_cmd_pos);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_cmd_pos, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.cur_pos);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_cur_pos);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_cur_pos, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.end_pos);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_end_pos);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_end_pos, val);

                val = ax_data.vel_unit;
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_unit_vel, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.prg_vel);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_prg_vel);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_prog_vel, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.cmd_vel);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_cmd_vel);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_cmd_vel, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.cur_vel);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_cur_vel);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_cur_vel, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.end_vel);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_end_vel);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_end_vel, val);

                val = ax_data.acc_unit;
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_unit_acc, val);

                if (_show_discr)
                {
                    val = labFormatControlEx1.ConvertDecToString(ax_data.cur_acc);
                }
                else
                {
                    val = labFormatControlEx1.ConvertDoubleToString(ax_data.d_cur_acc);
                }
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_cur_acc, val);

                // The relative torque is scaled to a percentage with one decimal in the current
                // culture's format. For example, 0.375 becomes 37.5 followed by " %".
                val = (ax_data.rel_cur_torq * 100).ToString("F1") + " %";
                LabDataGridViewUtilities.ChangeCellText(dataGridView_ax, num, col_cur_torq, val);
            }
        }

        private void labFormatControlEx1_FormatChanged(object sender, EventArgs e)
        {
            // A new number format changes the sample widths, so the columns are resized.
            AutosetColWidth();
        }

        private void dataGridView_ax_SelectionChanged(object sender, EventArgs e)
        {
            // The limits text follows the selected row.
            ShowSelectedInfo();
        }

        /// <summary>
        /// Writes the selected row's position, velocity and acceleration limits into the status
        /// box, and does nothing when there is no data or no selection.
        /// </summary>
        protected virtual void ShowSelectedInfo()
        {
            try
            {
                if (_server == null || _server.ConnectState != ConnectStates.Connected
                    || _activeChannel == null || _chan_axes_data == null
                    || _chan_axes_data.prog_axes == null || _chan_axes_data.spindles == null)
                {
                    return;
                }

                ChanAxisData ax = null;
                int prog_ax_row_count = _chan_axes_data.prog_axes.Count;
                DataGridViewRow selected_row = null;

                if (dataGridView_ax.SelectedRows.Count <= 0)
                {
                    return;
                }

                // MultiSelect is off, so this is the single selected row.
                selected_row = dataGridView_ax.SelectedRows[0];
                // The row index is mapped to an axis or spindle with the same split as in
                // UpdateData.
                ax = InternalGetChanAxisData(selected_row.Index, prog_ax_row_count);
                if (ax == null)
                {
                    return;
                }

                string s = "";
                // Limits are shown as double values with one decimal, followed by their units.
                // Example: d_min_pos −10 and d_max_pos 250 give "Позиция от -10.0, до 250.0", with
                // the separator set by the current culture. In PCS these limits are already
                // doubled for diametral axes.
                s = s + "Позиция от " + ax.d_min_pos.ToString("F1");
                s = s + ", до " + ax.d_max_pos.ToString("F1");
                s = s + " [" + ax.pos_unit + "]";

                s = s + ", скорость до " + ax.d_max_vel.ToString("F1");
                s = s + " [" + ax.vel_unit + "]";

                s = s + ", ускорение до " + ax.d_max_acc.ToString("F1");
                s = s + " [" + ax.acc_unit + "]";
                textBox_status.Text = s;
            }
            catch
            {
            }
        }

        #region Автоматически сгенерированный код
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.textBox_status = new System.Windows.Forms.TextBox();
            this.dataGridView_ax = new System.Windows.Forms.DataGridView();
            this.col_number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ax_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ax_kind = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ax_type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_ax_state = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_unit_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_prog_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_cmd_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_cur_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_end_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_unit_vel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_prog_vel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_cmd_vel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_cur_vel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_end_vel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_unit_acc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_cur_acc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_cur_torq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labChanAxesControlHeader1 = new WinNcTestApp.LabChanAxesControlHeader();
            this._chanAxesStateControl1 = new WinNcTestApp.ChanAxesStateControl();
            this.labFormatControlEx1 = new WinNcTestApp.LabFormatControlEx();
            this._checkMotionControl1 = new WinNcTestApp.CheckMotionControl();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ax)).BeginInit();
            this.SuspendLayout();
            // 
            // textBox_status
            // 
            this.textBox_status.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.textBox_status.Location = new System.Drawing.Point(3, 291);
            this.textBox_status.Name = "textBox_status";
            this.textBox_status.ReadOnly = true;
            this.textBox_status.Size = new System.Drawing.Size(440, 18);
            this.textBox_status.TabIndex = 2;
            // 
            // dataGridView_ax
            // 
            this.dataGridView_ax.AllowUserToAddRows = false;
            this.dataGridView_ax.AllowUserToDeleteRows = false;
            this.dataGridView_ax.AllowUserToOrderColumns = true;
            this.dataGridView_ax.AllowUserToResizeColumns = false;
            this.dataGridView_ax.AllowUserToResizeRows = false;
            this.dataGridView_ax.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dataGridView_ax.ColumnHeadersHeight = 20;
            this.dataGridView_ax.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_number,
            this.col_ax_name,
            this.col_ax_kind,
            this.col_ax_type,
            this.col_ax_state,
            this.col_unit_pos,
            this.col_prog_pos,
            this.col_cmd_pos,
            this.col_cur_pos,
            this.col_end_pos,
            this.col_unit_vel,
            this.col_prog_vel,
            this.col_cmd_vel,
            this.col_cur_vel,
            this.col_end_vel,
            this.col_unit_acc,
            this.col_cur_acc,
            this.col_cur_torq});
            this.dataGridView_ax.Location = new System.Drawing.Point(4, 106);
            this.dataGridView_ax.MultiSelect = false;
            this.dataGridView_ax.Name = "dataGridView_ax";
            this.dataGridView_ax.ReadOnly = true;
            this.dataGridView_ax.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridView_ax.RowHeadersVisible = false;
            this.dataGridView_ax.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView_ax.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_ax.ShowCellErrors = false;
            this.dataGridView_ax.ShowEditingIcon = false;
            this.dataGridView_ax.ShowRowErrors = false;
            this.dataGridView_ax.Size = new System.Drawing.Size(439, 89);
            this.dataGridView_ax.TabIndex = 3;
            this.dataGridView_ax.SelectionChanged += new System.EventHandler(this.dataGridView_ax_SelectionChanged);
            // 
            // col_number
            // 
            this.col_number.Frozen = true;
            this.col_number.HeaderText = "#";
            this.col_number.MinimumWidth = 2;
            this.col_number.Name = "col_number";
            this.col_number.ReadOnly = true;
            this.col_number.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_number.Width = 19;
            // 
            // col_ax_name
            // 
            this.col_ax_name.Frozen = true;
            this.col_ax_name.HeaderText = "Ось";
            this.col_ax_name.MinimumWidth = 2;
            this.col_ax_name.Name = "col_ax_name";
            this.col_ax_name.ReadOnly = true;
            this.col_ax_name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_ax_name.Width = 31;
            // 
            // col_ax_kind
            // 
            this.col_ax_kind.HeaderText = "Род";
            this.col_ax_kind.MinimumWidth = 2;
            this.col_ax_kind.Name = "col_ax_kind";
            this.col_ax_kind.ReadOnly = true;
            this.col_ax_kind.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_ax_kind.Width = 32;
            // 
            // col_ax_type
            // 
            this.col_ax_type.HeaderText = "Тип";
            this.col_ax_type.MinimumWidth = 2;
            this.col_ax_type.Name = "col_ax_type";
            this.col_ax_type.ReadOnly = true;
            this.col_ax_type.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_ax_type.Width = 30;
            // 
            // col_ax_state
            // 
            this.col_ax_state.HeaderText = "Сост.";
            this.col_ax_state.MinimumWidth = 2;
            this.col_ax_state.Name = "col_ax_state";
            this.col_ax_state.ReadOnly = true;
            this.col_ax_state.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_ax_state.Width = 39;
            // 
            // col_unit_pos
            // 
            this.col_unit_pos.HeaderText = "Ед. поз.";
            this.col_unit_pos.MinimumWidth = 2;
            this.col_unit_pos.Name = "col_unit_pos";
            this.col_unit_pos.ReadOnly = true;
            this.col_unit_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_unit_pos.Width = 52;
            // 
            // col_prog_pos
            // 
            this.col_prog_pos.HeaderText = "Прг. поз.";
            this.col_prog_pos.MinimumWidth = 2;
            this.col_prog_pos.Name = "col_prog_pos";
            this.col_prog_pos.ReadOnly = true;
            this.col_prog_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_prog_pos.Width = 56;
            // 
            // col_cmd_pos
            // 
            this.col_cmd_pos.HeaderText = "Кмд. поз.";
            this.col_cmd_pos.MinimumWidth = 2;
            this.col_cmd_pos.Name = "col_cmd_pos";
            this.col_cmd_pos.ReadOnly = true;
            this.col_cmd_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_cmd_pos.Width = 59;
            // 
            // col_cur_pos
            // 
            this.col_cur_pos.HeaderText = "Тек. поз.";
            this.col_cur_pos.MinimumWidth = 2;
            this.col_cur_pos.Name = "col_cur_pos";
            this.col_cur_pos.ReadOnly = true;
            this.col_cur_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_cur_pos.Width = 55;
            // 
            // col_end_pos
            // 
            this.col_end_pos.HeaderText = "Кон. поз.";
            this.col_end_pos.MinimumWidth = 2;
            this.col_end_pos.Name = "col_end_pos";
            this.col_end_pos.ReadOnly = true;
            this.col_end_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_end_pos.Width = 58;
            // 
            // col_unit_vel
            // 
            this.col_unit_vel.HeaderText = "Ед. скор.";
            this.col_unit_vel.MinimumWidth = 2;
            this.col_unit_vel.Name = "col_unit_vel";
            this.col_unit_vel.ReadOnly = true;
            this.col_unit_vel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_unit_vel.Width = 57;
            // 
            // col_prog_vel
            // 
            this.col_prog_vel.HeaderText = "Прг. скор.";
            this.col_prog_vel.MinimumWidth = 2;
            this.col_prog_vel.Name = "col_prog_vel";
            this.col_prog_vel.ReadOnly = true;
            this.col_prog_vel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_prog_vel.Width = 61;
            // 
            // col_cmd_vel
            // 
            this.col_cmd_vel.HeaderText = "Кмд. скор.";
            this.col_cmd_vel.MinimumWidth = 2;
            this.col_cmd_vel.Name = "col_cmd_vel";
            this.col_cmd_vel.ReadOnly = true;
            this.col_cmd_vel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_cmd_vel.Width = 64;
            // 
            // col_cur_vel
            // 
            this.col_cur_vel.HeaderText = "Тек. скор.";
            this.col_cur_vel.MinimumWidth = 2;
            this.col_cur_vel.Name = "col_cur_vel";
            this.col_cur_vel.ReadOnly = true;
            this.col_cur_vel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_cur_vel.Width = 60;
            // 
            // col_end_vel
            // 
            this.col_end_vel.HeaderText = "Кон. скор.";
            this.col_end_vel.MinimumWidth = 2;
            this.col_end_vel.Name = "col_end_vel";
            this.col_end_vel.ReadOnly = true;
            this.col_end_vel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_end_vel.Width = 63;
            // 
            // col_unit_acc
            // 
            this.col_unit_acc.HeaderText = "Ед. уск.";
            this.col_unit_acc.MinimumWidth = 2;
            this.col_unit_acc.Name = "col_unit_acc";
            this.col_unit_acc.ReadOnly = true;
            this.col_unit_acc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_unit_acc.Width = 50;
            // 
            // col_cur_acc
            // 
            this.col_cur_acc.HeaderText = "Тек. уск.";
            this.col_cur_acc.MinimumWidth = 2;
            this.col_cur_acc.Name = "col_cur_acc";
            this.col_cur_acc.ReadOnly = true;
            this.col_cur_acc.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_cur_acc.Width = 53;
            // 
            // col_cur_torq
            // 
            this.col_cur_torq.HeaderText = "Момент";
            this.col_cur_torq.MinimumWidth = 2;
            this.col_cur_torq.Name = "col_cur_torq";
            this.col_cur_torq.ReadOnly = true;
            this.col_cur_torq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_cur_torq.Width = 52;
            // 
            // labChanAxesControlHeader1
            // 
            this.labChanAxesControlHeader1.Location = new System.Drawing.Point(4, 3);
            this.labChanAxesControlHeader1.Name = "labChanAxesControlHeader1";
            this.labChanAxesControlHeader1.Size = new System.Drawing.Size(424, 32);
            this.labChanAxesControlHeader1.TabIndex = 4;
            // 
            // _chanAxesStateControl1
            // 
            this._chanAxesStateControl1.Location = new System.Drawing.Point(4, 41);
            this._chanAxesStateControl1.Name = "_chanAxesStateControl1";
            this._chanAxesStateControl1.Size = new System.Drawing.Size(428, 29);
            this._chanAxesStateControl1.TabIndex = 1;
            // 
            // labFormatControlEx1
            // 
            this.labFormatControlEx1.DblDecSeparator = ",";
            this.labFormatControlEx1.DblFractDigits = 4;
            this.labFormatControlEx1.DblIntDigits = 4;
            this.labFormatControlEx1.HexDigits = 8;
            this.labFormatControlEx1.IntDigits = 6;
            this.labFormatControlEx1.Location = new System.Drawing.Point(3, 76);
            this.labFormatControlEx1.Name = "labFormatControlEx1";
            this.labFormatControlEx1.Size = new System.Drawing.Size(425, 24);
            this.labFormatControlEx1.TabIndex = 0;
            this.labFormatControlEx1.FormatChanged += new System.EventHandler<System.EventArgs>(this.labFormatControlEx1_FormatChanged);
            // 
            // _checkMotionControl1
            // 
            this._checkMotionControl1.ActiveChannel = null;
            this._checkMotionControl1.Location = new System.Drawing.Point(14, 220);
            this._checkMotionControl1.Name = "_checkMotionControl1";
            this._checkMotionControl1.Size = new System.Drawing.Size(398, 49);
            this._checkMotionControl1.TabIndex = 5;
            // 
            // ChanAxesControlHor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._checkMotionControl1);
            this.Controls.Add(this.labChanAxesControlHeader1);
            this.Controls.Add(this.dataGridView_ax);
            this.Controls.Add(this.textBox_status);
            this.Controls.Add(this._chanAxesStateControl1);
            this.Controls.Add(this.labFormatControlEx1);
            this.Name = "ChanAxesControlHor";
            this.Size = new System.Drawing.Size(446, 316);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ax)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion
    }
}
