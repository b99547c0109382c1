using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;

namespace WinNcTestApp
{
	// Элемент управления в виде маховичка
	public class LabHandwheelControl : LabRotImageControlBase
	{
		// Цвет кисти активного фона (если активен)
		protected Color _active_fore_color = Color.DarkRed;
		// Разрешающая способность маховичка -- количество дискретных значений на оборот маховичка
		protected UInt32 _discr_per_rev = 100;

		// Карандаш для рисования активной зоны (обводится, когда контрол в фокусе)
		protected Pen _act_fore_pen;
		// Карандаш для рисования рамки управляющих кнопок, когда контрол в фокусе
		protected Pen _focus_fore_pen;

		// Индикатор того, активен ли в данный момент контрол
		protected bool _is_active;
		// Сдвиг в градусах между положением курсора мыши и координатой угла маховичка
		// Используется при позиционировании маховичка методом перемещения курсора мыши
		protected double _mouse_shift_grad;

		// Индикатор того, что этот контрол получил фокус ввода
		protected bool _is_focused;

		// Событие, происходящее при повороте маховичка
		public event EventHandler<MoveEventArgs> HandwheelMove;

		// Управляющие события -- изменение значения угла вращения маховичка
		public class MoveEventArgs : EventArgs
		{
			// Изменение угла в дискретах (значение может быть положительным или отрицательным)
			public int delta;

			// Конструктор класса параметров события
			public MoveEventArgs(int value)
			{
				// Positive delta is handed over as the negated discrete change, so a listener sees
				// clockwise screen rotation as positive.
				delta = value;
			}
		}

		// Конструктор по умолчанию
		public LabHandwheelControl()
		{
			// События мыши, обеспечивающие вращение маховичка
			MouseWheel += new MouseEventHandler(LabHandwheelControl_MouseWheel);

			// Обработка получения и потери контролом фокуса ввода с клавиатуры
			Enter += new EventHandler(LabHandwheelControl_Enter);
			// Leave deactivates the wheel; without it a later mouse move after refocus would jump
			// the angle by the stale shift.
			Leave += new EventHandler(LabHandwheelControl_Leave);
		}

		// Переход фокуса ввода на контрол
		private void LabHandwheelControl_Enter(object sender, System.EventArgs e)
		{
			// Only the focus frame depends on this flag; activity is tracked separately in
			// _is_active.
			_is_focused = true;

			// Обеспечим перерисовку контрола (выделение цветом соответствует наличию фокуса)
			Invalidate();
		}

		// Потеря контролом фокуса ввода
		private void LabHandwheelControl_Leave(object sender, System.EventArgs e)
		{
			// Dropping activity here means the next click recomputes _mouse_shift_grad instead of
			// reusing an old offset.
			_is_focused = false;

			// Выключим маховичок, чтоб не прыгал со своим углом
			if(_is_active == true) _is_active = false;

			// Обеспечим перерисовку контрола (выделение цветом соответствует наличию фокуса)
			Invalidate();
		}

		// Освобождение выделенных системных ресурсов
		protected override void Dispose(bool disposing)
		{
			// Удалим контейнер элементов, если он существует
			if (disposing && (components != null)) components.Dispose();

			// Pens are owned by this control and recreated on every ReCreateImages, so they are
			// released only on explicit disposal.
			if(disposing == true)
			{
				// Уничтожим присоединённые графические объекты
				LabObjUtilites.Destroy<Pen>(ref _act_fore_pen);
				LabObjUtilites.Destroy<Pen>(ref _focus_fore_pen);
			}

			// Base disposal runs last so the base image fields stay valid while the pens are
			// released.
			base.Dispose(disposing);
		}

		// Специальная (дополнительная) инициализация компонент контрола
		protected override void PostInitializeComponent()
		{
			// Присвоим имя создаваемому контролу
			Name = "LabHandwheelControl";

			// Событие мыши -- при перемещении управляем положением хэндла
			MouseMove += new MouseEventHandler(LabHandwheelControl_MouseMove);
		}

		// Перерисовка графических образов контрола
		// Надо для изменения внешнего вида контрола через свойства
		// Можно вывести в public, если захотим менять свойства образов независимо от свойств контрола
		protected override void ReCreateImages()
		{
			try
			{
				// Попросим предка тоже перерисовать образы
				base.ReCreateImages();


				// Создадим карандаши для отображения информации в контроле
				LabObjUtilites.Destroy<Pen>(ref _act_fore_pen);
				// Old pens are destroyed before replacement so each colour change does not leak
				// GDI handles.
				_act_fore_pen = new Pen(_active_fore_color, 3f);

				LabObjUtilites.Destroy<Pen>(ref _focus_fore_pen);
				_focus_fore_pen = new Pen(_active_fore_color, 1f);


				// Узнаем размер элемента (клиентской части окна)
				Rectangle rectSize = ClientRectangle;
				int i_width = rectSize.Width;
				int i_height = rectSize.Height;

				// Определим сторону квадрата, который будет рисоваться в контроле
				int i_side = i_width;
				// The wheel image is a square fitted to the smaller client side, then scaled by
				// _fill_percent; e.g. 200x150 at 90 gives 135.
				if(i_side > i_height) i_side = i_height;
				i_side = (i_side * (int)_fill_percent) / 100;
				// A zero or negative side would make the Bitmap constructor throw, so the old
				// image is kept instead.
				if(i_side <= 0) return;
				

				// Создадим новый образ внутренней части контрола
				Bitmap newDriveImage = new Bitmap(i_side, i_side);

				// Создадим объект для рисования внутренней части контрола
				Graphics g = Graphics.FromImage(newDriveImage);


				// Графический образ внутреннего контура контрола
				g.FillEllipse(_fore_br, 0,0, i_side,i_side);

				// Нарисуем маркер контрола
				using(Pen penMark = new Pen(_mark_color, 3f))
				{
					// Маркер рисуется по горизонтальной оси от правого края внутрь круга
					int x_mark = i_side - (int)(i_side * _mark_percent / 200);
					// The marker starts at the right edge and runs inward by half of _mark_percent
					// of the side; at 100 percent it reaches the centre.
					g.DrawLine(penMark, i_side,i_side/2,  x_mark,i_side/2);
				}
				

				// Вновь созданные образы нужно присвоить постоянным переменным
				_driveImage = newDriveImage;

				// Попросим контрол перерисоваться
				Invalidate();
			}
			catch
            {
			}
		}

		// Перерисовка контрола
		protected override void OnPaint(object sender, PaintEventArgs e)
		{
			// An outer image, when present, only sets the size used for the title box; the drawn
			// image is always _driveImage.
			Image displayImage = _driveImage;
			if (_outerImage != null)
				displayImage = _outerImage;
			if (displayImage == null)
				return;

			// Очистим изображение, заполнив его цветом фона
			e.Graphics.Clear(BackColor);


			// Графический образ контрола

			// Размер компонента
			Rectangle rectTarget = ClientRectangle;
			var d_width = rectTarget.Width;
			var d_height = rectTarget.Height;

			// Размер внутреннего маховичка контрола
			var d_image_width = displayImage.Width;
			var d_image_height = displayImage.Height;

			// Размер прямоугольного поля, на котором будет печататься машинный индикатор
			// - по высоте оно в 3 раза меньше высоты маховичка
			// - по ширине оно в 2 раза меньше длины
			float width_str = d_image_width / 2.0f;
			// The title box is half the image width and a third of its height, centred on the
			// control.
			float height_str = d_image_height / 3.0f;

			// Расположение надписи индикатора (машинного имени оси)
			RectangleF rectf_machname_title = new RectangleF(d_width / 2.0f - width_str / 2.0f, d_height / 2.0f - height_str / 2.0f,
				width_str, height_str);


			// Размер определяющего состояние фокусировки прямоугольника,
			// расположенного как раз в клетке размещения машинного имени оси
			int i_side = d_width;
			if(i_side > d_height) i_side = d_height;
			// Divided by 2*100 this gives the radius of the activity circle, half of the filled
			// square side.
			i_side = (i_side * (int)_fill_percent) / (2 * 100);

			try
			{
				// Повернём секторный индикатор
				e.Graphics.TranslateTransform(-d_image_width / 2.0f, -d_image_height / 2.0f, System.Drawing.Drawing2D.MatrixOrder.Append);
				// The angle is negated because screen Y grows downward while _rot_angle_grad is
				// measured counter-clockwise.
				e.Graphics.RotateTransform((float)(-_rot_angle_grad), System.Drawing.Drawing2D.MatrixOrder.Append);
				e.Graphics.TranslateTransform(d_width / 2.0f, d_height / 2.0f, System.Drawing.Drawing2D.MatrixOrder.Append);

				// Нарисуем заранее подготовленное изображение
				// В центре, поэтому сдвиг на диаметр / 2
				e.Graphics.DrawImageUnscaled(_driveImage, 0, 0, d_width, d_height);


				// Сбросим трансформацию
				e.Graphics.ResetTransform();


				// Правила отображения:
				// Неактивный и не в фокусе --> ничего
				// Активный --> обводка активного фона (маховичок активен)
				// В фокусе --> обводка прямоугольником всего контрола

				// Нарисуем выделенный кистью круг внутри маховичка, показывающий,
				// что он является активным (или не является таковым)
				if(_is_active == true && _act_fore_pen != null)
				{
					e.Graphics.DrawEllipse(_act_fore_pen, d_width / 2 - i_side, d_height / 2 - i_side, 2 * i_side, 2 * i_side);
				}

				// Покажем, что контрол попал в фокус клавиатуры
				if(_is_focused == true && _focus_fore_pen != null)
				{
					// Inset by one pixel so the one-pixel frame stays inside the client area.
					e.Graphics.DrawRectangle(_focus_fore_pen, 1, 1, d_width - 2, d_height - 2);
				}


				// Напечатаем "машинное имя" оси привода, назначенного контролу
				if(string.IsNullOrEmpty(Text) == false && _text_br != null)
				{
					// Прямоугольное поле будет напечатано так, чтоб отцентрировать текст по нему
					StringFormat sformat = new StringFormat();
					sformat.Alignment = StringAlignment.Center;
					sformat.LineAlignment = StringAlignment.Center;

					// Text is drawn after ResetTransform so the axis name stays upright while the
					// wheel turns.
					e.Graphics.DrawString(Text, Font, _text_br, rectf_machname_title, sformat);
				}
			}
			catch
			{}
		}


		#region Дополнительные свойства элемента (цвета и @)

		// Получить, установить активный цвет маховичка
		// Тег: клиентский / дизайнер
		public virtual Color ForeColorActive
		{
			get
			{
				return _active_fore_color;
			}
			set
			{
				_active_fore_color = value;
				ReCreateImages();
				// ReCreateImages already invalidates on success; this call still repaints when
				// image creation bailed out early.
				Invalidate();
			}
		}

		// Разрешающая способность маховичка -- количество дискретных значений на оборот маховичка
		public virtual UInt32 DiscrPerRev
		{
			get
			{
				return _discr_per_rev;
			}
			set
			{
				// Values below 10 are ignored silently, keeping at least 10 steps per turn and
				// avoiding division by zero in angle maths.
				if(value < 10) return;

				_discr_per_rev = value;
			}
		}

		#endregion


		#region Обработка событий мыши


		// Обработка события мыши -- нажата одна из кнопок
		// Проверим, не нажат ли элемент управлением и не ведём ли мы обычную работу им
		protected override void OnMouseClick(object sender, MouseEventArgs e)
		{
			// The offset is taken only when switching on, so the wheel does not jump to the
			// cursor: dragging keeps the grab point fixed.
			if(_is_active == false)
			{
				// Запомним расстояние между точкой нажатия и углом маховичка
				// Чтоб при перемещении учитывать его
				_mouse_shift_grad = _rot_angle_grad - GetAngleGrad(e.X, e.Y);
			}

			// Переключим активность маховичка на противоположную
			_is_active = !_is_active;

			// Обеспечим перерисовку контрола (выделение цветом активности)
			Invalidate();
		}

		// Изменение угла маховичка на заданное смещение дискретных угловых единиц
		protected void OnChangeAngle(int discr)
		{
			// Zero steps raise no event and cause no repaint.
			if(discr == 0) return;

			// Угол маховичка в градусах
			double d_angle = discr * 360.0 / _discr_per_rev;

			// Новое значение угла маховичка
			double d_angle_new = _rot_angle_grad + d_angle;


			// Приведём новое значение к диапазону [-180 .. 180] градусов
			while(d_angle_new > 180) d_angle_new -= 360;
			while(d_angle_new < -180) d_angle_new += 360;


			// Новое значение угла поворота маховичка
			_rot_angle_grad = d_angle_new;

			// Поднимем событие 'Повёрнут маховичок'
			try
			{
				if(HandwheelMove != null)
				{
					// A failing subscriber is swallowed so the angle and repaint still take
					// effect.
					HandwheelMove(this, new MoveEventArgs(-discr));
				}
			}
			catch
			{
			}


			// Обеспечим перерисовку изображения
			Invalidate();
		}

		// Вычислить угол между пикселом, заданным аргументами и центром контрола
		protected virtual double GetAngleGrad(int x, int y)
		{
			// Зададим геометрический центр контрола
			int i_center_x = ClientRectangle.Width / 2;
			int i_center_y = ClientRectangle.Height / 2;

			// At the exact centre the angle is undefined, so a value that keeps the wheel where
			// it is gets returned.
			if(i_center_x == x && i_center_y == y) return _rot_angle_grad - _mouse_shift_grad;

			// Screen Y is inverted to get a mathematical angle: right is 0, up is 90, in degrees
			// from -180 to 180.
			return Math.Atan2(i_center_y - y, x - i_center_x) * (180.0 / Math.PI);
		}

		// Обработка события мыши -- поворот колеса мыши
		private void LabHandwheelControl_MouseWheel(object sender, MouseEventArgs e)
		{
			// Wheel scrolling works only while the wheel is inactive, so it cannot fight with
			// mouse dragging.
			if(_is_active == true) return;


			// Each wheel notch moves exactly one discrete step regardless of the size of e.Delta.
			if(e.Delta > 0) OnChangeAngle(1);
			else if(e.Delta < 0) OnChangeAngle(-1);
		}

		// Обработка события мыши -- перемещение мыши
		// Проверим, не нажат ли контрол и не ведём ли мы обычную работу с ним
		private void LabHandwheelControl_MouseMove(object sender, MouseEventArgs e)
		{
			// Ставим фокус на контрол, если мышь начали перемещать над ним
			if(Focused == false) Focus();


			// Покажем перемещение пальца по контролу только когда он активен
			if(_is_active == false) return;

			// Отследим координаты положения курсора мыши
			int mouse_x = e.X;
			int mouse_y = e.Y;

			// Текущий угол между центром контрола и позицией курсора мыши
			double d_curr_angle = GetAngleGrad(mouse_x, mouse_y) + _mouse_shift_grad;


			// Значение дискреты в градусах
			double d_angle = 360.0 / _discr_per_rev;

			// Разница между протокольным и текущим положением углов дискреты
			double newAngle = d_curr_angle - _rot_angle_grad;
			while(newAngle > 180) newAngle -= 360;
			while(newAngle < -180) newAngle += 360;


			// Предельное отклонение в дискретах от центрального положения
			int deviationThreshold = 5;

			// Отклонение в дискретах (дробная часть отбрасывается)
			int deviationDiscr = (int)(newAngle / d_angle);

			// Задачей ограничения является предотвращение срыва скорости
			// Если получаем большое отклонение - сбросим его до максимального значения deviationThreshold

			if(deviationDiscr > deviationThreshold) deviationDiscr = deviationThreshold;
			else if(deviationDiscr < -deviationThreshold) deviationDiscr = -deviationThreshold;

			// Изменение угла маховичка на заданное количество градусов
			OnChangeAngle(deviationDiscr);
		}


		#endregion
	}
}
