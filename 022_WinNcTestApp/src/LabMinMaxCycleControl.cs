/*
 * Runs a back-and-forth jog of the first axis of the active channel between a minimum and a
 * maximum typed into text boxes. A Start-Stop event from lbcc calls UpdateControls, which on the
 * UI thread either resets all cycle fields or checks the connection, channel and axis, switches
 * the channel to Manual mode, parses the boxes into discrete axis steps, reads the current
 * position and picks the first direction. Only after that does it set _set_values. CycleFunction,
 * registered as lbcc's function, reads these shared fields on each call, moves the position one
 * step toward the current end and sends a relative jog. A 500 ms timer copies _cur_value into the
 * read-only textBox_cur.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using EvvaVo;

namespace WinNcTestApp
{
	/// <summary>
	/// The cycle state is kept in protected fields, so subclasses that override the virtual methods
	/// work on the same values that CycleFunction reads.
	/// </summary>
	public class LabMinMaxCycleControl : AbstractChanControlLab
	{
		public LabMinMaxCycleControl()
		{
			// Must run before UpdateControls and ReallocateControls, because both use lbcc and the
			// text boxes that it creates.
			InitializeComponent();
			// Takes the same prepare-or-reset path as a Start-Stop event. If lbcc is not started,
			// this ends in ResetValues.
			UpdateControls();
			ReallocateControls();
			// регистрируем функцию для мин-макс цикла
			lbcc.Function = new DlgBoolVoid(
				CycleFunction);
			// обработка старта-стопа		
			lbcc.StartStop += lbcc_StartStop;
            // начальные значения
            _set_values = false;
            _cur_value = 0;
            _icur_value = 0;
            _min_value = 0;
            _imin_value = 0;
            _max_value = 0;
            _imax_value = 0;
            _idelta_value = 0;
            _last_dir = LastMotionDirection.Unknown;
            _ax = null;
            lbcc.PeriodMs = 10;
			_random = new System.Random();
		}

		#region Component Designer generated code
		/// <summary>
		/// кнопка для Start-Stop 
        /// логические начало-конец
        /// </summary>
		protected LabBaseCycleControl lbcc;
        protected System.Windows.Forms.Label label_min;
		protected System.Windows.Forms.TextBox textBox_min;
        protected System.Windows.Forms.Label label_max;
        protected System.Windows.Forms.TextBox textBox_max;
        protected System.Windows.Forms.Label label_delta;
        protected System.Windows.Forms.TextBox textBox_delta;
        protected System.Windows.Forms.Label label_cur;
        protected System.Windows.Forms.TextBox textBox_cur;
        /// <summary>
        /// нужен для Конструктора Формы (dispose)
        /// </summary>
        protected System.ComponentModel.IContainer components;
        /// <summary>
        /// Created enabled, so it ticks whether or not the cycle is running. It is owned by
        /// components and stops when components is disposed.
        /// </summary>
        protected System.Windows.Forms.Timer timer_GUI;
		/// <summary>
		/// Требуется для поддержки конструктора - не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lbcc = new WinNcTestApp.LabBaseCycleControl();
			this.label_min = new System.Windows.Forms.Label();
			this.textBox_min = new System.Windows.Forms.TextBox();
			this.label_max = new System.Windows.Forms.Label();
			this.textBox_max = new System.Windows.Forms.TextBox();
			this.label_delta = new System.Windows.Forms.Label();
			this.textBox_delta = new System.Windows.Forms.TextBox();
			this.label_cur = new System.Windows.Forms.Label();
			this.textBox_cur = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // timer_GUI
            // 
            this.timer_GUI = new System.Windows.Forms.Timer(this.components);
            this.timer_GUI.Enabled = true;
            this.timer_GUI.Interval = 500;
            this.timer_GUI.Tick += new System.EventHandler(this.timer_GUI_Tick);
            // 
            // lbcc
            // 
			this.lbcc.TabIndex = 0;
            // 
            // label_cur
            // 
            this.label_cur.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_cur.TabIndex = 1;
            this.label_cur.Text = "Тек., ед. оси";
            this.label_cur.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_cur
            // 
            this.textBox_cur.TabIndex = 2;
            this.textBox_cur.Text = "";
            this.textBox_cur.ReadOnly = true;
            // 
            // label_min
            // 
            this.label_min.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_min.TabIndex = 3;
            this.label_min.Text = "Мин., ед. оси";
            this.label_min.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_min
            // 
            this.textBox_min.TabIndex = 4;
            this.textBox_min.Text = "-100.0";
            this.label_min.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_max
            // 
            this.label_max.TabIndex = 5;
            this.label_max.Text = "Макс., ед. оси";
            this.label_max.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.textBox_max.TabIndex = 6;
            this.textBox_max.Text = "+100.0";
            // 
            // label_delta
            // 
            this.label_delta.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_delta.TabIndex = 7;
            this.label_delta.Text = "Шаг, ед. оси";
            this.label_delta.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBox_delta
            // 
            this.textBox_delta.TabIndex = 8;
            this.textBox_delta.Text = "1";
            // 
            // LabMinMaxCycleControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbcc);
            this.Controls.Add(this.label_cur);
            this.Controls.Add(this.textBox_cur);
            this.Controls.Add(this.label_min);
            this.Controls.Add(this.textBox_min);
            this.Controls.Add(this.label_max);
            this.Controls.Add(this.textBox_max);
            this.Controls.Add(this.label_delta);
            this.Controls.Add(this.textBox_delta);
            this.Name = "LabMinMaxCycleControl";
            this.Size = new System.Drawing.Size(177, 104);
            this.ResumeLayout(false);
			this.PerformLayout();
		}
		/// <summary>
		/// для Конструктора (Освободить все занятые ресурсы); в любом случае - вызываем внутренний Dispose
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing components also disposes timer_GUI, so no Tick arrives after this.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion	// для Конструктора Формы
        #region Данные цикла
        /// <summary>
        /// разрешение вычислений (значения диапазона получены)
        /// </summary>
        protected bool _set_values;
        // текущее положение оси
        protected double _cur_value;
        /// <summary>
        /// Position in discrete axis steps: the double value divided by _ax.PosDiscr and cast to
        /// int, which truncates toward zero. CycleFunction steps these ints and derives _cur_value
        /// from them.
        /// </summary>
        protected int _icur_value;
        // минимальное положение оси
        protected double _min_value;
        protected int _imin_value;
        // максимальное положение оси
        protected double _max_value;
        protected int _imax_value;
        // шаг изменения положения оси
        protected double _delta_value;
        protected int _idelta_value;
        // последний выбранный диапазон
        protected LastMotionDirection _last_dir;
        // осевое управление
        protected AbstractAxis _ax;
        protected System.Random _random;
        #endregion
        #region Реализация функций
        /// <summary>
        /// lbcc takes the top 40 px. Below it are four 20 px rows, each with the label in the left
        /// half and the box in the rest. With a width of 177 the label gets 88 and the box gets 89.
        /// </summary>
        protected override void ReallocateControls()
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            int h1 = 20;
			lbcc.SetBounds(0, 0, width, 2 * h1);
            int ttop = 2 * h1;
            label_cur.SetBounds(0, ttop, width / 2, h1);
            textBox_cur.SetBounds(width / 2, ttop, width - width / 2, h1);
            ttop += h1;
            label_min.SetBounds(0, ttop, width / 2, h1);
            textBox_min.SetBounds(width / 2, ttop, width - width / 2, h1);
            ttop += h1;
            label_max.SetBounds(0, ttop, width / 2, h1);
            textBox_max.SetBounds(width / 2, ttop, width - width / 2, h1);
            ttop += h1;
            label_delta.SetBounds(0, ttop, width / 2, h1);
            textBox_delta.SetBounds(width / 2, ttop, width - width / 2, h1);
        }
        protected virtual void UpdateControls()
        {
            if (InvokeRequired)
            { // обработка события не в том потоке, вызываем функцию синхронизации
                // создаем метод синхронизации
                DlgVoid dlg = this.InternalUpdateControls;
                // вызов асинхронный, будет выполняться в потоке контейнера
                BeginInvoke(dlg);
            }
            else
                InternalUpdateControls();
        }
        /// <summary>
        /// Clearing _set_values makes the next CycleFunction call return true without moving the
        /// axis. The min and max boxes are unlocked so that a new range can be typed.
        /// </summary>
        protected virtual void ResetValues()
        {
            // запрещаем вычисления
            _set_values = false;
            // осевое управление
            _ax = null;
            // последний выбранный диапазон
            _last_dir = LastMotionDirection.Unknown;
            // минимальное положение оси
            _imin_value = 0;
            _min_value = 0;
            // максимальное положение оси
            _imax_value = 0;
            _max_value = 0;
            // шаг изменения положения оси
            _delta_value = 0;
            _idelta_value = 0;
            // текущее положение оси
            _cur_value = 0;
            _icur_value = 0;
            // разрешаем вводить диапазоны
            textBox_min.Enabled = true;
            textBox_max.Enabled = true;
        }
        protected virtual void InternalUpdateControls()
        {
			// если цикл с диапазоном запущен
            if (lbcc.IsStarted)
            {
                // If the connection, NcFunctions, the channel or a non-empty axes list is missing,
                // the fields are reset, so the cycle can run without ever jogging.
                if (_Server == null || _Server.ConnectState != ConnectStates.Connected ||
                    _Server.NcFunctions == null ||
                    _activeChannel == null ||
                    _activeChannel.AxesList == null || 
					_activeChannel.AxesList.GetCount() <= 0)
                // подключение не установлено или не задан канал
                {
                    ResetValues();
                    return;
                }
                // получаем первую ось
                _ax = _activeChannel.AxesList.GetAt(0);
                // PosDiscr must be positive because every conversion divides by it. DriveIndex
                // must lie in 0..31.
                if (_ax == null || 
					_ax.PosDiscr <= 0 || 
					_ax.DriveIndex < 0 || _ax.DriveIndex >= 32)
                // no axis
                {
                    ResetValues();
                    return;
                }
				// переводим интегратор в ручной режим - оси будут смещаться
                if (_activeChannel.ChangeChannelModeIfNecessary(ChannelModes.Manual, 2000) != ErrorCodes.NoError)
                {
                    ResetValues();
                    return;
                }
                // Any exception from parsing or from the position read is turned into a reset
                // instead of escaping the UI handler.
                try
                {
					if (!EvvaVo.BaseInvariantDataParser.TryParseDouble(textBox_min.Text, out _min_value)) {
                        ResetValues();
                        return;
                    }
                    // Example: -100.0 with PosDiscr 0.001 gives -100000 steps. A fraction is
                    // truncated toward zero, so 1.5 steps becomes 1.
                    _imin_value = (int)(_min_value / _ax.PosDiscr);
					if (!EvvaVo.BaseInvariantDataParser.TryParseDouble(textBox_max.Text, out _max_value)) {
                        ResetValues();
                        return;
                    }
                    _imax_value = (int)(_max_value / _ax.PosDiscr);
					if (!EvvaVo.BaseInvariantDataParser.TryParseDouble(textBox_delta.Text, out _delta_value)) {
                        ResetValues();
                        return;
                    }
                    // With delta 1 and PosDiscr 0.001, each call moves 1000 steps. A delta smaller
                    // than PosDiscr truncates to 0, and CycleFunction then returns false.
                    _idelta_value = (int)(_delta_value / _ax.PosDiscr);
                    // получаем текущее положение оси
                    if (_Server.NcFunctions.GetAxisDrPosValue(_ax.Index, out _cur_value) != ErrorCodes.NoError)
                    {
                        ResetValues();
                        return;
                    }
                }
                catch
                {
                    ResetValues();
                    return;
                }
                // определяем последний диапазон
                _last_dir = LastMotionDirection.Unknown;
                // _icur_value is derived from the position read here.
                if (_Server.NcFunctions.GetAxisDrPosValue(_ax.Index, out _cur_value) != ErrorCodes.NoError)
                {
                    ResetValues();
                    return;
                }
                // The cycle starts from the real axis position, so the first step begins wherever
                // the axis stands.
                _icur_value = (int)(_cur_value / _ax.PosDiscr);
                // проверяем, ближе к _min или к _max
                if (_cur_value >= _max_value)
                { // отталкиваемся от _max
                    _last_dir = LastMotionDirection.Right;
                }
                else
                { // отталкиваемся от _min
                    _last_dir = LastMotionDirection.Left;
                }
                // запрещаем вводить диапазоны
                textBox_min.Enabled = false;
                textBox_max.Enabled = false;
                // цикл отработан, разрешаем вычисления
                _set_values = true;
            }
            else
            {	// сброс значений
                ResetValues();
            }
        }
        /// <summary>
        /// Nothing is updated while the control is hidden. The text is assigned only when the
        /// four-decimal string differs, so unchanged values cause no redraw.
        /// </summary>
        private void timer_GUI_Tick(object sender, EventArgs e)
        {
            if (!this.Visible)
                return;

            String ss = _cur_value.ToString("F4");

            if (textBox_cur.Text != ss)
                textBox_cur.Text = ss;
        }
        /// <summary>
        /// обработка Start-Stop
        /// </summary>
        private void lbcc_StartStop(object sender, ChangeBoolEventArgs e)
        {
            // Start and stop both come here. InternalUpdateControls checks lbcc.IsStarted to
            // decide between preparing and resetting.
            UpdateControls();
        }
        /// <summary>
        /// Returns false when the connection, channel, axis or range is unusable, including min
        /// not below max in discrete units, and true otherwise.
        /// </summary>
        protected virtual bool CycleFunction()
        {
            // если не установлены значения
            if (!_set_values)
                return true;	// меняем состояние
            // выход, если нет сервера или значения равны или есть ошибки
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected ||
                _Server.NcFunctions == null ||
                _activeChannel == null ||
                _imin_value >= _imax_value || _idelta_value <= 0 ||
                // или не определена ось
                _ax == null || _ax.PosDiscr <= 0 ||
                _last_dir == LastMotionDirection.Unknown)
            {
                return false;
            }
            // текущие положения
            int iold_value = _icur_value;
            // The move actually sent is computed after clamping, so it may be shorter than the
            // configured step.
            int idelta = 0;
            // _delta_val >= 0 гарантируется из _idelta_value >= 0
            int delta = _idelta_value;
            // определяем, последний диапазон использовался
            if (_last_dir == LastMotionDirection.Left)
            // последний диапазон был первый
            {
                // Left means moving up: add the step, then clamp to the maximum and reverse.
                // Example: min -100000, max 100000, step 1000, current 99500 gives 100500, which
                // is clamped to 100000 with the direction set to Right.
                iold_value += delta;
                // проверяем, если выход на максисмум
                if (iold_value >= _imax_value)
                {
                    iold_value = _imax_value;
                    _last_dir = LastMotionDirection.Right;
                }
            }
            else
            // последний диапазон был второй
            {
                // Moving down is the mirror case: subtract the step, clamp to the minimum, then
                // switch to Left.
                iold_value -= delta;
                // проверяем, если выход на минимум
                if (iold_value <= _imin_value)
                {
                    iold_value = _imin_value;
                    _last_dir = LastMotionDirection.Left;
                }
            }
            // In the example above, the jog is 100000 - 99500 = 500 steps rather than 1000.
            idelta = iold_value - _icur_value;
            _icur_value = iold_value;
            // _cur_value is recomputed from the commanded step count rather than read back, so the
            // timer shows the target position.
            _cur_value = _icur_value * _ax.PosDiscr;
            // осуществляем смещение - на эту ось и этим смещением
				_Server.NcFunctions.NcJogRelPos(NcAxAssignment.PhisAx,
                    _activeChannel.Number, _ax.Index, idelta);
            // все хорошо
            return true;
        }
        #endregion
	}
}
