using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	// Основной контрол для управления приводом
	public class LabDriveControlBase : UserControl
	{
		private System.ComponentModel.IContainer components;

		// Делегаты установки инструментов управления
		protected delegate void DlgControlString(Control control, string value);

		// Элемент управления в виде круга
		protected LabCircleControl labCircleControl1;

		// Надпись-индикатор в верхней части окна компонента
		protected Label label_top;

		// Надпись-индикатор в нижней части окна компонента
		protected Label label_bottom;


		// Шрифт печати надписей
		protected Font _label_font;

		// Признак необходимости автоматического шрифта
		protected bool _auto_font;

		// Высота строки для печати компонентов (Top напечатан в строке 1, Bottom -- в последней)
		protected UInt32 _label_height = 21;

		// Множитель на который уменьшается размер шрифта
		protected float _auto_font_factor = 2;


		// Конструктор
		public LabDriveControlBase()
		{
			// Инициализация компонентов контрола с родительской формой
			InitializeComponent();


			// Немного повысим выразительности надписей-индикаторов
			label_top.BorderStyle = BorderStyle.FixedSingle;
			label_bottom.BorderStyle = BorderStyle.FixedSingle;


			// Зададим необходимые параметры для внутреннего контрола
			labCircleControl1.AutoFontSize = _auto_font;
			labCircleControl1.Font = Font;

			labCircleControl1.MarkPercent = 30;
			labCircleControl1.FillPercent = 90;
			labCircleControl1.MinSectorFillPercent = 40;
			labCircleControl1.SectorFillPercent = 60;
			labCircleControl1.SectorColor = Color.DarkGreen;


			// Распределим внутренние области контрола
			ReallocateControls();
		}

		// Размер этого контрола поменялся
		private void _Resize(object sender, EventArgs e)
		{
			ReallocateControls();
		}


		// Освобождение выделенных системных ресурсов
		protected override void	Dispose(bool disposing)
		{
			// Удалим контейнер элементов, если он существует
			if (disposing && (components != null)) components.Dispose();

			if(disposing == true)
			{
				// Уничтожим присоединённые графические объекты
				LabObjUtilites.Destroy<Font>(ref _label_font);
			}

			base.Dispose(disposing);
		}

		// Инициализация компонентов контрола с родительской формой
		private void InitializeComponent()
		{
			this.labCircleControl1 = new WinNcTestApp.LabCircleControl();
			this.label_top = new System.Windows.Forms.Label();
			this.label_bottom = new System.Windows.Forms.Label();
			this.SuspendLayout();

			this.labCircleControl1.AngleGrad = 200;
			this.labCircleControl1.AngleGradSector = 200;
			this.labCircleControl1.AutoFontSize = true;
			this.labCircleControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labCircleControl1.FillPercent = ((uint)(90u));
			this.labCircleControl1.ForeColor = System.Drawing.Color.LightSteelBlue;
			this.labCircleControl1.Location = new System.Drawing.Point(0, 39);
			this.labCircleControl1.MarkColor = System.Drawing.Color.Black;
			this.labCircleControl1.MarkPercent = ((uint)(100u));
			this.labCircleControl1.MinSectorFillPercent = ((uint)(40u));
			this.labCircleControl1.Name = "labCircleControl1";
			this.labCircleControl1.SectorColor = System.Drawing.Color.DarkRed;
			this.labCircleControl1.SectorFillPercent = ((uint)(60u));
			this.labCircleControl1.Size = new System.Drawing.Size(222, 185);
			this.labCircleControl1.TabIndex = 0;
			this.labCircleControl1.TextColor = System.Drawing.Color.Black;
			this.labCircleControl1.ZoneSize = ((uint)(20u));

			this.label_top.Location = new System.Drawing.Point(3, 0);
			this.label_top.Name = "label_top";
			this.label_top.Size = new System.Drawing.Size(216, 36);
			this.label_top.TabIndex = 1;
			this.label_top.Text = "Top";
			this.label_top.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			this.label_bottom.Location = new System.Drawing.Point(3, 227);
			this.label_bottom.Name = "label_bottom";
			this.label_bottom.Size = new System.Drawing.Size(216, 36);
			this.label_bottom.TabIndex = 2;
			this.label_bottom.Text = "Bottom";
			this.label_bottom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label_bottom);
			this.Controls.Add(this.label_top);
			this.Controls.Add(this.labCircleControl1);
			this.Name = "LabDriveControlBase";
			this.Size = new System.Drawing.Size(222, 274);
			this.Resize += new System.EventHandler(this._Resize);
			this.ResumeLayout(false);
		}


		#region Функции обеспечения перерисовки и расчётов контрола

		// Перемерить подчинённые контролы
		protected virtual void SafeReCreate()
		{
			// On the UI thread the layout is done at once; from other threads it is queued without
			// waiting.
			if(this.InvokeRequired == false)
			{
				ReCreate();
				return;
			}

			DlgVoid d = ReCreate;
			BeginInvoke(d);
		}

		// Перераспределить размеры для подчинённых контролов
		protected virtual void ReallocateControls()
		{
			// Every layout change goes through the thread-checking path, so ReCreate is never run
			// off the UI thread.
			SafeReCreate();
		}

		#endregion

		#region Дополнительные свойства контрола

		// Требовать ли от контрола, чтоб он автоматом подбирал шрифт
		// Обратите внимание, что этот параметр меняет значения
		// обеих получающихся дочерних надписей ('label_top' и 'label_bottom')
		// а внутренний контрол 'labCircleControl1' работает
		// или автоматом, или по внешнему заданию шрифта
		public bool AutoFontSize
		{
			get
			{
				return _auto_font;
			}
			set
			{
				_auto_font = value;

				labCircleControl1.AutoFontSize = value;

				SafeReCreate();
			}
		}

		// Заполнение центральной надписи
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				SetControlText(labCircleControl1, value);
			}
		}

		// Нижняя надпись
		public virtual string TextBottom
		{
			get
			{
				return label_bottom.Text;
			}
			set
			{
				SetControlText(label_bottom, value);
			}
		}

		// Верхняя надпись
		public virtual string TextTop
		{
			get
			{
				return label_top.Text;
			}
			set
			{
				SetControlText(label_top, value);
			}
		}

		// Множитель, на который уменьшается размер шрифта
		public float AutoFontFactor
		{
			get
			{
				return _auto_font_factor;
			}
			set
			{
				// Не позволим размеру шрифта сделаться удивительно большим
				if(value < 0.1f) value = 0.1f;

				_auto_font_factor = value;

				SafeReCreate();
			}
		}

		// Высота зоны свободной от графики внутри контрола круга
		public UInt32 ZoneSize
		{
			get
			{
				return labCircleControl1.ZoneSize;
			}
			set
			{
				labCircleControl1.ZoneSize = value;
				Invalidate();
			}
		}

		// Высота строки для печати компонентов (Top напечатан в строке 1, Bottom -- в последней)
		public UInt32 LabelHeight
		{
			get
			{
				return _label_height;
			}
			set
			{
				_label_height = value;

				ReallocateControls();
			}
		}

		#endregion


		#region Основные функции перерисовки элементов управления родительского контрола

		// Перемерить и перераспределить размеры для подчинённых контролов при их использовании
		protected virtual void ReCreate()
		{
			try
			{
				// Размер элемента (клиентской части окна)
				Rectangle rectSize = ClientRectangle;
				int i_width = rectSize.Width;
				int i_height = rectSize.Height;

				// Если окно слишком маленькое, не будем даже пытаться что-то распихивать
				if(i_height < 3 * _label_height)
				{
					label_top.SetBounds(0,0, 0,0);
					label_bottom.SetBounds(0,0, 0,0);

					labCircleControl1.SetBounds(0,0, i_width, i_height);
					return;
				}


				int d_y = 0;
				int d_height = (int)_label_height;


				// Позиция и размер верхней надписи-индикатора
				label_top.SetBounds(0,d_y, i_width,d_height);
				d_y += d_height;

				// Позиция и размер подчинённого круглого контрола
				labCircleControl1.SetBounds(0,d_y, i_width, i_height - 2 * d_height);
				// The circle gets everything between the two label rows; the bottom label takes
				// the remainder, so rounding never leaves a gap.
				d_y += i_height - 2 * d_height;

				// Позиция и размер нижней надписи-индикатора
				label_bottom.SetBounds(0,d_y, i_width,i_height - d_y);


				// Определим скорректированный размер шрифта
				LabObjUtilites.Destroy<Font>(ref _label_font);


				// Если предок имел определённый шрифт, зададим его тоже
				string font_name = "Arial";
				if(Font != null) font_name = Font.Name;

				// Создадим новый праймари шрифт
				_label_font = new Font(font_name, d_height / _auto_font_factor);


				// Требует ли контрол, чтоб дочерние надписи работали автоматически подобранным шрифтом
				if(_auto_font == true)
				{
					label_top.Font = _label_font;
					label_bottom.Font = _label_font;
				}
				else
				{
					// Нет. Поставим параметры шрифта для всех дочерних элементов управления
					label_top.Font = Font;
					label_bottom.Font = Font;

					// В автоматическом режиме не работает
					labCircleControl1.Font = Font;
				}
			}
			catch
			{}
		}

		// Печать на контроле данных
		public void SetControlText(Control ctrl, string text)
		{
			// Text updates from worker threads are queued with BeginInvoke, so the caller does not
			// wait for them.
			if(InvokeRequired == true)
			{
				DlgControlString d = InternalSetControlText;
				BeginInvoke(d, new object[] {ctrl, text});
				return;
			}

			InternalSetControlText(ctrl, text);
		}

		// Печать на контроле данных (внутренняя защищённая версия)
		protected void InternalSetControlText(Control ctrl, string text)
		{
			try
			{
				// Text is set even before the handle exists, so it is shown once the control appears.
				if(ctrl == null) return;

				ctrl.Text = text;
				ctrl.Invalidate();
			}
			catch
			{}
		}

		#endregion
	}
}
