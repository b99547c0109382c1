using System;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;

namespace WinNcTestApp
{
	// Основной контрол для управления приводом
	public class LabDriveControl : LabDriveControlBase
	{
		// Режим ожидания данных для отображения
		public enum DataMode
		{
			// Командные значения позиции
			Cmd = 0,
			// Текущие значения позиции
			Cur = 1,
		}

		// Тип сектора вокруг центрального диска (бочки)
		public enum SectorMode
		{
			// Ничего не печатается
			None = 0,
			// Разбаланс привода по положению
			UnbalancePos = 1,
			// Разбаланс привода по скорости
			UnbalanceVel = 2,
			// Скорость оси в процентах от максимальной
			Velocity = 3,
		}

		// Текущая позиция в дискретах
		protected int _i_cur_pos_discr;
		// Командная позиция в дискретах
		protected int _i_cmd_pos_discr;

		// Текущая скорость в дискретах
		protected int _i_cur_vel_discr;
		// Командная скорость в дискретах
		protected int _i_cmd_vel_discr;

		// Базовая дискрета позиции для привода
		protected double _d_pos_discr = 1;
		// Количество единиц в сектори контрола рассогласования
		protected double _d_discr_per_sector_unbalance = 1;
		// Количество единиц в сектори контрола рассогласования (дополнительный множитель)
		protected double _d_discr_per_sector_unbalance_multiplier = 1;
		// Сколько базовых дискрет на поворот вала
		protected UInt32 _ui_discr_per_rev = 1;

		// Базовая дискрета скорости для привода
		protected double _d_vel_discr = 1;

		// Количество единиц в сектори контрола скорости
		protected double _d_discr_per_sector_vel = 1;
		// Количество единиц в сектори контрола скорости (дополнительный множитель)
		protected double _d_discr_per_sector_vel_multiplier = 1;
		// Максимальная скорость привода в дискретах
		protected UInt32 _ui_max_vel_discr;

		// Режим отображения данных
		protected DataMode _data_mode;

		// Тип сектора контрола
		protected SectorMode _sector_mode = SectorMode.UnbalancePos;

		// Текущие параметры привода, идентификаторы команд, которые можно подать приводу
		private DriveMachParamHolder _dmphDriveMachParamHolder;

		// Контролируемый приводом
		private AbstractAxis _axis;

		// Коэффициент увеличения / уменьшения шкалы контрола рассогласования
		private DoubleSeries _multiplier_series;



		// Конструктор
		public LabDriveControl()
		{
			// The circle control draws the corner labels through this callback and reports corner
			// clicks back here.
			labCircleControl1.ExtPaint += new EventHandler<PaintEventArgs>(labCircleControl1_ExtPaint);
			labCircleControl1.ZoneClicked += new EventHandler<LabCircleControl.ZoneEventArgs>(labCircleControl1_ZoneClicked);


			// Увеличим высоту строки печати
			LabelHeight = 42;

			// Укажем приемлемый размер зоны в середине контрола
			// без печати показаний (чтобы не перекрывать информацию о состоянии)
			labCircleControl1.ZoneSize = 20;


			// Scale multipliers step through 1, 2 and 5; which end wraps or stops depends on
			// DoubleSeries.
			_multiplier_series = new DoubleSeries();
			_multiplier_series.AddItem(1.0);
			_multiplier_series.AddItem(2.0); 
			_multiplier_series.AddItem(5.0);
		}


		#region Основные функции перерисовки элементов управления родительского контрола

		// Событие перерисовки внутреннего круга
		private void labCircleControl1_ExtPaint(object sender, PaintEventArgs e)
		{
			try
			{
				// Узнаем координаты углов клеток печати
				Rectangle rect_sh = labCircleControl1.GetLocation(LabCircleControl.ZoneEnum.TopLeft);
				Rectangle rect_sv = labCircleControl1.GetLocation(LabCircleControl.ZoneEnum.TopRight);
				Rectangle rect_tm = labCircleControl1.GetLocation(LabCircleControl.ZoneEnum.BottomLeft);
				Rectangle rect_md = labCircleControl1.GetLocation(LabCircleControl.ZoneEnum.BottomRight);


				// Создадим формат печати в зонах кнопок
				StringFormat string_format = new StringFormat();

				// Напечатаем в центре клетки
				string_format.Alignment = StringAlignment.Center;
				string_format.LineAlignment = StringAlignment.Center;


				// Напечатаем кнопки для изменения шкалы контрола рассогласования для режимов 1 и 2
				switch(_sector_mode)
				{
					case SectorMode.UnbalancePos:
					case SectorMode.UnbalanceVel:
						e.Graphics.DrawString("<", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_sh, string_format);
						e.Graphics.DrawString(">", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_sv, string_format);
					break;

					default:
					break;
				}

				// Напечатаем определитель режима контрола в левой нижней кнопке управления
				switch(_sector_mode)
				{
					case SectorMode.UnbalancePos:
						e.Graphics.DrawString("dP", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_tm, string_format);
					break;

					case SectorMode.UnbalanceVel:
						e.Graphics.DrawString("dV", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_tm, string_format);
					break;

					case SectorMode.Velocity:
						e.Graphics.DrawString("V", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_tm, string_format);
					break;

					default:
						e.Graphics.DrawString("-", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_tm, string_format);
					break;
				}


				// Напечатаем определитель выбираемого контрола в правой нижней кнопке управления
				switch(_data_mode)
				{
					case DataMode.Cmd:
						e.Graphics.DrawString("cm", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_md, string_format);
					break;

					case DataMode.Cur:
						e.Graphics.DrawString("cr", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_md, string_format);
					break;

					default:
						e.Graphics.DrawString("-", labCircleControl1.TextFont, labCircleControl1.TextBrush, rect_md, string_format);
					break;
				}
			}
			catch
			{}
		}

		// Обработчик события нажатия на кнопку управления режимами отображения и @ контрола
		// Способ обработки определяется значением пришедшего аргумента
		private void labCircleControl1_ZoneClicked(object sender, LabCircleControl.ZoneEventArgs e)
		{
			switch(e.value)
			{
				// Corner clicks change a scale only in the two unbalance modes; other modes ignore
				// them.
				default: break;

				// Уменьшить размер сектора контрола отображения рассогласования
				case LabCircleControl.ZoneEnum.TopLeft:
					switch(_sector_mode)
					{
						case SectorMode.UnbalancePos:
							// Следующее значение коэффициента из последовательности
							_d_discr_per_sector_unbalance_multiplier = _multiplier_series.GetNextValue(_d_discr_per_sector_unbalance_multiplier);
							RefreshValues();
						break;

						case SectorMode.UnbalanceVel:
							// Следующее значение коэффициента из последовательности
							_d_discr_per_sector_vel_multiplier = _multiplier_series.GetNextValue(_d_discr_per_sector_vel_multiplier);
							RefreshValues();
						break;
					}
				break;

				// Увеличить размер сектора контрола отображения рассогласования
				case LabCircleControl.ZoneEnum.TopRight:
					switch(_sector_mode)
					{
						case SectorMode.UnbalancePos:
							// Предыдущее значение коэффициента из последовательности
							_d_discr_per_sector_unbalance_multiplier = _multiplier_series.GetPrevValue(_d_discr_per_sector_unbalance_multiplier);
							RefreshValues();
						break;

						case SectorMode.UnbalanceVel:
							// Предыдущее значение коэффициента из последовательности
							_d_discr_per_sector_vel_multiplier = _multiplier_series.GetPrevValue(_d_discr_per_sector_vel_multiplier);
							RefreshValues();
						break;
					}
				break;

				// Перелистывание режимов отображения контрола
				case LabCircleControl.ZoneEnum.BottomLeft:
					switch(_sector_mode)
					{
						// Sector modes cycle None, UnbalancePos, UnbalanceVel, Velocity, then back
						// to None.
						case SectorMode.None: SectMode = SectorMode.UnbalancePos; break;
						case SectorMode.UnbalancePos: SectMode = SectorMode.UnbalanceVel; break;
						case SectorMode.UnbalanceVel: SectMode = SectorMode.Velocity; break;
						default: SectMode = SectorMode.None; break;
					}

					RefreshValues();
				break;

				// Контролы режимов отображения данных в центре
				case LabCircleControl.ZoneEnum.BottomRight:
					// Switching between command and current values only changes display; both sets
					// keep updating.
					switch(_data_mode)
					{
						case DataMode.Cmd: _data_mode = DataMode.Cur; break;
						case DataMode.Cur: _data_mode = DataMode.Cmd; break;
						default: _data_mode = DataMode.Cmd; break;
					}

					RefreshValues();
				break;

				// Центр (не выжимается)
				case LabCircleControl.ZoneEnum.Center: break;
			}
		}
		
		// Доступ к виду печати контрола в нижней части
		// (только через него запускаем метод обновления информации по контролу)
		public SectorMode SectMode
		{
			get
			{
				return _sector_mode;
			}
			set
			{
				_sector_mode = value;
				// Every change of mode immediately recomputes the dial and texts.
				RefreshValues();
			}
		}

		// Текущие параметры привода, идентификаторы команд, которые можно подать приводу
		public DriveMachParamHolder DriveMP
		{
			get
			{
				return _dmphDriveMachParamHolder;
			}
			set
			{
				_dmphDriveMachParamHolder = value;

				// The setter stores the value first, so a queued InternalSetDriveMP sees it when
				// run on the UI thread.
				if(InvokeRequired == true)
				{
					DlgVoid d = InternalSetDriveMP;
					BeginInvoke(d);
					return;
				}

				InternalSetDriveMP();
			}
		}

		// Доступ к задаваемой привязанной оси
		public AbstractAxis Axis
		{
			get
			{
				return _axis;
			}
			set
			{
				_axis = value;

				// Axis and parameters share one routine, so setting either recomputes everything
				// from both.
				if(InvokeRequired == true)
				{
					DlgVoid d = InternalSetDriveMP;
					BeginInvoke(d);
					return;
				}

				InternalSetDriveMP();
			}
		}

		// Внутренняя установка параметров привода привязанной оси
		protected virtual void InternalSetDriveMP()
		{
			// Проверим, зачем вызывались значения при нулевой оси
			if(_axis == null)
			{
				// Сбросим контрол в исходное состояние
				_sector_mode = SectorMode.None;

				// Unit divisors are reset to 1 and counts to 0 so later division and display stay
				// defined.
				_d_pos_discr = 1;
				_ui_discr_per_rev = 1;
				_i_cur_pos_discr = 0;
				_i_cmd_pos_discr = 0;

				_d_discr_per_sector_unbalance = 1;
				_d_discr_per_sector_unbalance_multiplier = 1;

				_d_vel_discr = 1;
				_i_cur_vel_discr = 0;
				_i_cmd_vel_discr = 0;
				_ui_max_vel_discr = 0;

				_d_discr_per_sector_vel = 1;
				_d_discr_per_sector_vel_multiplier = 1;

				RefreshValues();
				return;
			}


			// Установим тип сектора, исходя из типа работы привода (мы знаем, что ось есть)
			switch(_axis.MotionType)
			{
				// Позиционный разбаланс оси
				case CommonMotionType.Linear:
				case CommonMotionType.Rotation:
					_sector_mode = SectorMode.UnbalancePos;
				break;

				// Ось на скорости  с управлением от внешней команды движения
				case CommonMotionType.VelNotSpindle:
					_sector_mode = SectorMode.UnbalanceVel;
				break;

				// Ось, работающая как шпиндель, с отдельно подаваемыми командами на прямой и обратный ход
				case CommonMotionType.VelSpindle:
					_sector_mode = SectorMode.Velocity;
				break;

				// Прочий тип оси (ничего печатать не будем)
				default:
					_sector_mode = SectorMode.None;
				break;
			}

			// Если есть параметры привода, получим оттуда управляющие параметры
			// В противном случае приведём значения контрола в состояние готовности
			// работы с машинным представлением позиции и скорости
			if(_dmphDriveMachParamHolder == null)
			{
				// Множители размера сектора сбросим в единицу
				_d_discr_per_sector_unbalance_multiplier = 1;
				_d_discr_per_sector_vel_multiplier = 1;

				// Этот элемент управления будет находиться в состоянии
				// отображения информации и с позиционированием 1 к дискрете (как и у обычной оси)
				_d_pos_discr = _axis.PosDiscr;

				// Определим состояние отображения информации по командной и текущей позиции в дискретах
				_ui_discr_per_rev = 1;
				// Without drive parameters, command and current start equal, so the first
				// unbalance reads zero.
				_i_cmd_pos_discr = LabConvertor.GetIntValue(_axis.Position, _axis.PosDiscr);
				_i_cur_pos_discr = _i_cmd_pos_discr;
				// A zero sector size turns the unbalance sweep off; RefreshValues checks for a
				// positive size.
				_d_discr_per_sector_unbalance = 0;


				// Базовая дискрета скорости для привода
				_d_vel_discr = _axis.VelDiscr;

				// Начальные значения скоростей
				_i_cmd_vel_discr = LabConvertor.GetIntValue(_axis.Velocity, _axis.VelDiscr);
				_i_cur_vel_discr = _i_cmd_vel_discr;
				_ui_max_vel_discr = 0;
				_d_discr_per_sector_vel = 0;


				// Обеспечим отображение на контроле необходимых значений
				RefreshValues();

				return;
			}


			// Зададим количество дискрет на оборот вала мотора
			_ui_discr_per_rev = _dmphDriveMachParamHolder.HedgPT;

			// Определим максимальную скорость в дискретах
			_ui_max_vel_discr = _dmphDriveMachParamHolder.MaxVel;

			// Количество дискрет скорости в минуту (1 дискрета на вал в секунду равна 60 об/м)
			_d_vel_discr = 1;
			// HPTS of zero or less keeps the unit of 1, avoiding division by zero.
			if(_dmphDriveMachParamHolder.HPTS > 0) _d_vel_discr = 60.0 / _dmphDriveMachParamHolder.HPTS;


			// Определим начальный размер сектора для режимов контроля скорости
			_d_discr_per_sector_vel = _ui_max_vel_discr / 1000.0;


			// Множители размера сектора сбросим в единицу
			_d_discr_per_sector_unbalance_multiplier = 1;
			_d_discr_per_sector_vel_multiplier = 1;


			// Определим дискрету позиционирования в зависимости от типа привода
			_d_pos_discr = 1;
			switch(_axis.MotionType)
			{
				case CommonMotionType.Linear:
				// Вычисление дискреты позиционирования:
				// 1 виток в линейных единицах (mpt) / дискрету витка (hedg_pt)
				if(_ui_discr_per_rev != 0) _d_pos_discr = (double)_dmphDriveMachParamHolder.MPT / (double)_ui_discr_per_rev;


				// Зададим размер сектора -- десятая часть оборота
				_d_discr_per_sector_unbalance = _ui_discr_per_rev / 10.0;
				break;

				case CommonMotionType.Rotation:
				// Вычисление дискреты привода, 1 виток на 360 градусов
				_d_pos_discr = 360.0 / _ui_discr_per_rev;


				// Зададим размер сектора -- десятая часть оборота
				_d_discr_per_sector_unbalance = _ui_discr_per_rev / 10.0;
				break;

				case CommonMotionType.VelNotSpindle:
				case CommonMotionType.VelSpindle:

				// Вычисление дискреты привода, 1 виток на 360 градусов
				_d_pos_discr = 360.0 / _ui_discr_per_rev;


				// Размер сектора равен максимальной скорости
				_d_discr_per_sector_unbalance = _ui_max_vel_discr;
				break;

				default:
				// Печатать таки ничего не надо
				_d_pos_discr = 0;
				break;
			}


			// Определим начальные значения считанных позиций в дискретах
			_i_cmd_pos_discr = LabConvertor.GetIntValue(_axis.Position, _d_pos_discr);
			_i_cur_pos_discr = _i_cmd_pos_discr;

			// Определим старутовые значения скорости в дискретах
			_i_cmd_vel_discr = LabConvertor.GetIntValue(_axis.Velocity, _d_vel_discr);
			_i_cur_vel_discr = _i_cmd_vel_discr;


			// Обеспечим отображение на контроле необходимых значений
			RefreshValues();
		}


		// Функция должна подать данные об оси и привязанному контролу
		// ВАЖНО: родительский класс должен вызывать обязательно исполнение в потоке данного окошка
		public void UpdateData(int cur_pos, int cur_vel, int cmd_pos, int cmd_vel)
		{
			// Сохраним параметры машинного представления оси в контроле
			_i_cur_pos_discr = cur_pos;
			_i_cur_vel_discr = cur_vel;

			_i_cmd_pos_discr = cmd_pos;
			_i_cmd_vel_discr = cmd_vel;


			// UpdateData touches controls without marshalling, so it must be called on the UI
			// thread.
			RefreshValues();
		}


		// Обеспечить печать состояния рассогласования элемента привода
		// Перед вызовом переменные *cur_discr и *cmd_discr должны иметь верные значения дискрет
		protected void RefreshValues()
		{
			// Without an axis the dial and both texts are cleared and no mode is evaluated.
			if(Axis == null)
			{
				labCircleControl1.AngleGrad = 0;
				labCircleControl1.AngleGradSector = 0;

				labCircleControl1.Text = "";
				TextBottom = "";
				return;
			}


			// Еденица измерения машинного параметра, приходящего от оси
			string measure_str = "";

			// Определим единицу измерения по типу оси
			switch(Axis.MotionType)
			{
				case CommonMotionType.Linear:
					measure_str = "мм";
				break;

				case CommonMotionType.Rotation:
					measure_str = "град";
				break;

				case CommonMotionType.VelNotSpindle:
					measure_str = "об/мин";
				break;

				case CommonMotionType.VelSpindle:
					measure_str = "об/мин";
				break;
			}


			// Текущая позиция в условных единицах от оси
			double top_posion_val = 0;

			// Угол поворота визуального диска привода
			double dangle_x = 0;

			// Угол поворота визуального сектора привода
			double dangle_y = 0;

			// Рассогласование в дискретах
			double deviation_x = 0;

			// Размер сектора в единицах измерения (или процент от максимальной скорости)
			double deviation_y = 0;


			// Текущая выбираемая для отображения позиция
			// По умолчанию используем командную
			int d_pos_scr = _i_cmd_pos_discr;

			// Текущая выбираемая для отображения скорость
			// По умолчанию используем командную
			int d_vel_scr = _i_cmd_vel_discr;

			// Если контролу указано отобразить текущие данные, укажем их
			if(_data_mode == DataMode.Cur)
			{
				d_pos_scr = _i_cur_pos_discr;
				d_vel_scr = _i_cur_vel_discr;
			}


			// Определим остальные характеристики
			if(_ui_discr_per_rev != 0) dangle_x = d_pos_scr * 360.0 / _ui_discr_per_rev;


			// Задаём в градусах положение для 0 значения дискреты
			labCircleControl1.AngleGrad = -dangle_x + 90;


			switch(_sector_mode)
			{
				// Разбаланс по позиции
				case SectorMode.UnbalancePos:
					// Обновим значения положения в понятных пользователю единицах
					top_posion_val = d_pos_scr * _d_pos_discr;
					TextBottom = top_posion_val.ToString("F4") + "\r\n" + measure_str;

					// Разница между положением осей в дискретах
					deviation_x = _i_cmd_pos_discr - _i_cur_pos_discr;

					// Только если сектор инициализирован (результат значения ненулевой длины)
					if(_d_discr_per_sector_unbalance > 0)
					{
						// Угол сектора: одному размеру сектора соответствуют 180 градусов
						dangle_y = deviation_x * 180 / (_d_discr_per_sector_unbalance * _d_discr_per_sector_unbalance_multiplier);
					}


					// Определим длину выбранного сектора
					deviation_y = _d_discr_per_sector_unbalance * _d_discr_per_sector_unbalance_multiplier * _d_pos_discr;

					// The centre text shows the sector range in units: size times multiplier times
					// unit.
					Text = deviation_y.ToString("G4");
				break;

				// Разбаланс по скорости
				case SectorMode.UnbalanceVel:
					// Обновим значения положения в понятных пользователю единицах
					top_posion_val = d_vel_scr * _d_vel_discr;
					TextBottom = top_posion_val.ToString("F4") + "\r\n" + measure_str;

					// Разница между командной и текущей скоростью в дискретах
					deviation_x = _i_cmd_vel_discr - _i_cur_vel_discr;

					// Только если сектор инициализирован (результат значения ненулевой длины)
					if(_d_discr_per_sector_vel > 0)
					{
						// Угол сектора: одному размеру сектора соответствуют 180 градусов
						dangle_y = deviation_x * 180 / (_d_discr_per_sector_vel * _d_discr_per_sector_vel_multiplier);
					}

					// Определим длину выбранного сектора
					deviation_y = _d_discr_per_sector_vel * _d_discr_per_sector_vel_multiplier * _d_vel_discr;

					Text = deviation_y.ToString("G4");
				break;

				// Скорость в процентах от максимальной
				case SectorMode.Velocity:
					top_posion_val = d_vel_scr * _d_vel_discr;
					TextBottom = top_posion_val.ToString("F3") + "\r\n" + measure_str;

					// Только если максимальная скорость известна
					if(_ui_max_vel_discr > 0)
					{
						// Процент от максимальной скорости
						deviation_y = d_vel_scr * 100.0 / _ui_max_vel_discr;
						// The full maximum speed (100 percent) corresponds to 180 degrees.
						dangle_y = deviation_y * 180 / 100.0;
					}

					Text = deviation_y.ToString("F1") + "%";
				break;

				default:
					// With no sector the raw axis position is shown, not the discrete value.
					top_posion_val = Axis.Position;
					TextBottom = top_posion_val.ToString("F4") + "\r\n" + measure_str;

					dangle_y = 0;
				break;
			}


			// Угол сектора рассогласования
			labCircleControl1.AngleGradSector = dangle_y;


			// Обновим информацию на контроле
			Invalidate();
			// Both this control and the circle are invalidated because texts live here and the
			// dial lives in the child.
			labCircleControl1.Invalidate();
		}

		#endregion
	}
}
