/*
 * A WinForms control for starting, stopping and watching a step/direction drive test on the
 * connected server. The test parameters are kept in a nested holder object that the PropertyGrid
 * edits. The holder writes into one shared test record and asks the control to refresh. Start
 * sends that record through RunTest, and a 300 ms timer then polls GetTestData into the same
 * record until the test kind is None again. Stop sends the record with kind None. Button states
 * come from the connection state and the kind the server reports.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;

namespace WinNcTestApp
{
	/// <summary>
	/// Показывает и перегружает служебные данные диагностируемого привода.
	/// </summary>
	public class SimpleStepDirTestControl: AbstractBaseControlLab
	{
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.Timer timer1;
		protected System.Windows.Forms.PropertyGrid propertyGrid1;
		protected System.Windows.Forms.Button button_start;
		protected System.Windows.Forms.Button button_stop;
		protected System.Windows.Forms.Label label_header;

		/// <summary>
		/// The holder is created first so the grid can be bound to it, but only after
		/// InitializeComponent, which creates the grid. The final UpdateControls leaves both
		/// buttons disabled while no connected server is available.
		/// </summary>
		public SimpleStepDirTestControl()
		{
			_show_header = false;
			_holder = new SdTestDataHolder(this);
			InitializeComponent();
			propertyGrid1.SelectedObject = _holder;
			_with_reverse = false;
			UpdateControls();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.button_start = new System.Windows.Forms.Button();
			this.button_stop = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.label_header = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.CommandsVisibleIfAvailable = false;
			this.propertyGrid1.HelpVisible = false;
			this.propertyGrid1.Location = new System.Drawing.Point(51, 72);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.propertyGrid1.Size = new System.Drawing.Size(248, 182);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.ToolbarVisible = false;
			// 
			// button_start
			// 
			this.button_start.Location = new System.Drawing.Point(51, 43);
			this.button_start.Name = "button_start";
			this.button_start.Size = new System.Drawing.Size(75, 23);
			this.button_start.TabIndex = 1;
			this.button_start.Text = "Запустить";
			this.button_start.UseVisualStyleBackColor = true;
			this.button_start.Click += new System.EventHandler(this.button_start_Click);
			// 
			// button_stop
			// 
			this.button_stop.Location = new System.Drawing.Point(224, 43);
			this.button_stop.Name = "button_stop";
			this.button_stop.Size = new System.Drawing.Size(75, 23);
			this.button_stop.TabIndex = 2;
			this.button_stop.Text = "Остановить";
			this.button_stop.UseVisualStyleBackColor = true;
			this.button_stop.Click += new System.EventHandler(this.button_stop_Click);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 300;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// label_header
			// 
			this.label_header.BackColor = System.Drawing.SystemColors.InactiveCaption;
			this.label_header.Location = new System.Drawing.Point(51, 15);
			this.label_header.Name = "label_header";
			this.label_header.Size = new System.Drawing.Size(228, 23);
			this.label_header.TabIndex = 3;
			this.label_header.Text = "Тест шаговых приводов";
			this.label_header.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SimpleStepDirTestControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label_header);
			this.Controls.Add(this.button_stop);
			this.Controls.Add(this.button_start);
			this.Controls.Add(this.propertyGrid1);
			this.Name = "SimpleStepDirTestControl";
			this.Size = new System.Drawing.Size(355, 271);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The container owns timer1, so disposing it also releases the timer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Показывать или нет собственную строку заголовка в управлении.
		/// </summary>
		public bool ShowHeader
		{
			get { return _show_header; }
			set
			{
				_show_header = value;
				ReallocateControls();
			}
		}

		/// <summary>
		/// Делать ли периодический реверс во время теста или нет.
		/// </summary>
		public bool WithReverse
		{
			get { return _with_reverse; }
			set
			{
				_with_reverse = value;
			}
		}

		/// <summary>
		/// Выполнить инициализацию управления после того, как задан сервер.
		/// </summary>
		/// <returns>
		/// ErrorCodes.NoError - если нет ошибки;
		/// ErrorCodes.TransferError - если не было вызовано SetServer;
		/// другие - внутренние ошибки библиотеки управления.
		/// </returns>
		protected override ErrorCodes InternalInitControl()
		{
			// Without a server the controls cannot be queried, so initialization reports
			// TransferError and leaves the buttons as they are.
			if (_Server == null)
			{
				return ErrorCodes.TransferError;
			}
			UpdateControls();
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Выполнить деинициализацию управления в процессе его закрытия.
		/// </summary>
		public override void DestroyControl()
		{
			base.DestroyControl();
		}

		/// <summary>
		/// Перемещает и изменяет размер управляющих элементов.
		/// </summary>
		protected override void ReallocateControls()
		{
			// A header row and a button row stack above a grid that takes the remaining height.
			// For example, at 300x200 with the header shown, each button is 100 wide: start sits
			// at x 0 and stop at x 200, both at y 20. The grid then starts at y 40 and is 160
			// high.
			int width = ClientSize.Width;
			int height = ClientSize.Height;
			const int small_height = 20;

			int small_width = width / 3;
			int position_y = 0;

			if (_show_header)
			{
				label_header.SetBounds(0, 0, width, small_height, BoundsSpecified.All);
				position_y += small_height;
			}
			else
			{
				// The header is shrunk to zero size rather than hidden, so its space is given to
				// the rows below.
				label_header.SetBounds(0, 0, 0, 0, BoundsSpecified.All);
			}

			button_start.SetBounds(0, position_y, small_width, small_height, BoundsSpecified.All);
			button_stop.SetBounds(width - small_width, position_y, small_width, small_height, BoundsSpecified.All);
			position_y += small_height;

			propertyGrid1.SetBounds(0, position_y, width, height - position_y, BoundsSpecified.All);
		}

		/// <summary>
		/// Внутренний обработчик смены состояния соединения с сервером.
		/// Вызывается, когда метод ChangeConnectState проверяет, что состояние изменилось.
		/// </summary>
		/// <param name="state">Новое состояние соединения.</param>
		protected override void InternalChangeConnectState(ConnectStates state)
		{
			UpdateControls();
		}

		/// <summary>
		/// Вызывает перерисовку всех управляющих элементов.
		/// </summary>
		protected void UpdateControls()
		{
			// BeginInvoke only queues the update on the UI thread and returns at once, so callers
			// on other threads never wait for the redraw.
			if (InvokeRequired)
			{
				DlgVoid dg = new DlgVoid(InternalUpdateControls);
				BeginInvoke(dg);
				return;
			}
			InternalUpdateControls();
		}

		/// <summary>
		/// Непосредственно обновляет все управляющие элементы.
		/// Вызывается в соответствующем подключении потоке.
		/// </summary>
		protected void InternalUpdateControls()
		{
			bool connected = true;
			// A missing server, a missing function set or any state other than Connected all count
			// as disconnected.
			if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected)
			{
				connected = false;
			}

			if (connected)
			{
				// Существует ли соединение? продолжаем выполнение теста или нет?
				TestData_t tmp_test_data = new TestData_t();
				// Only the drive number is copied into the query. The server's answer therefore
				// overwrites the edited step count and period only when a test is actually
				// running.
				tmp_test_data.drive_num = _holder._test_data.drive_num;
				if (_Server.NcFunctions.GetTestData(ref tmp_test_data) != ErrorCodes.NoError)
				{
					button_start.Enabled = false;
					button_stop.Enabled = false;
					return;
				}
				_holder._test_data.test_kind = tmp_test_data.test_kind;
				if (_holder._test_data.test_kind != TestKinds.None)
				{ // Тест выполняется - возможно его еще можно остановить.
					// These go through the property setters, which call UpdateControls again. That
					// nested pass reads the same values, so the setters return early and the
					// recursion stops after one level.
					_holder.Steps = tmp_test_data.step_count;
					_holder.MksPerStep = tmp_test_data.step_mks;
					button_start.Enabled = false;
					button_stop.Enabled = true;
				}
				else
				{ // Тест не выполняется, его можно только запустить.
					button_start.Enabled = true;
					button_stop.Enabled = false;
				}

			}
			else
			{
				button_start.Enabled = false;
				button_stop.Enabled = false;
			}
			propertyGrid1.Refresh();
		}

		/// <summary>
		/// Для вывода текущих значений тестовых параметров в PropertyGrid 
		/// необходимо создание ещё одного объекта, связанного с PropertyGrid.
		/// При этом и PropertyGrid будет автоматически обновляться, 
		/// так как PropertyGrid придерживается событийной модели MVC.
		/// </summary>
		[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		[TypeConverter(typeof(PropertySorter))]
		public class SdTestDataHolder
		{
			/// <summary>
			/// This record is public so the control can pass it by reference to RunTest and
			/// GetTestData, which may rewrite any of its fields.
			/// </summary>
			public TestData_t _test_data;
			protected SimpleStepDirTestControl _control;
			protected uint _steps_per_second;

			public SdTestDataHolder(SimpleStepDirTestControl control)
			{
				_control = control;
				_test_data = new TestData_t();
				_test_data.test_kind = TestKinds.None;
				_test_data.drive_num = 1;
				_test_data.step_count = 200;
				_test_data.step_mks = 10000;
				// With the default period of 10000 microseconds this gives 100 steps per second.
				_steps_per_second = 1000000 / _test_data.step_mks;
			}

			[Category("Все параметры")]
			[DisplayName("Номер привода")]
			[Description("Номер привода.")]
			[PropertyOrder(1)]
			public uint DriveNum
			{
				get { return _test_data.drive_num; }
				set
				{
					if (_test_data.drive_num == value) return;
					_test_data.drive_num = value;
					_control.UpdateControls();
				}
			}

			[Category("Все параметры")]
			[DisplayName("Шагов")]
			[Description("Сколько надо пройти шагов.")]
			[PropertyOrder(2)]
			public int Steps
			{
				get { return _test_data.step_count; }
				set
				{
					if (_test_data.step_count == value) return;
					_test_data.step_count = value;
					_control.UpdateControls();
				}
			}

			[Category("Все параметры")]
			[DisplayName("Шагов в сек")]
			[Description("Количество шагов за секунду.")]
			[PropertyOrder(3)]
			public uint StepsPerSecond
			{
				get { return _steps_per_second; }
				set
				{
					if (_steps_per_second == value) return;
					_steps_per_second = value;
					// Integer division makes the two rates only roughly inverse: 3000 steps per
					// second gives 333 microseconds, and 333 would give back 3003. A zero rate is
					// stored, but it leaves the period unchanged and so avoids division by zero.
					if (_steps_per_second != 0 && _test_data.step_mks != 1000000 / _steps_per_second)
					{ // Похоже, что шагов в сек изменилось, тогда надо пересчитать мкс/шаг.
						_test_data.step_mks = 1000000 / _steps_per_second;
					}
					_control.UpdateControls();
				}
			}

			[Category("Все параметры")]
			[DisplayName("Мкс на шаг")]
			[Description("Период шагов, мкс.")]
			[PropertyOrder(4)]
			public uint MksPerStep
			{
				get { return _test_data.step_mks; }
				set
				{
					if (_test_data.step_mks == value) return;
					_test_data.step_mks = value;
					// For example, 4000 microseconds per step gives 250 steps per second. A zero
					// period is stored without touching the rate.
					if (_test_data.step_mks != 0 && _steps_per_second != 1000000 / _test_data.step_mks)
					{ // Похоже, что мкс/шаг изменилось, тогда надо пересчитать шагов в сек.
						_steps_per_second = 1000000 / _test_data.step_mks;
					}
					_control.UpdateControls();
				}
			}

			[Category("Все параметры")]
			[DisplayName("Периодический реверс")]
			[Description("Включить периодический реверс направления движения.")]
			[PropertyOrder(5)]
			public bool Reverse
			{
				// The reverse flag is not part of the test record. It is read only when the start
				// button chooses the test kind.
				get { return _control.WithReverse; }
				set
				{
					if (_control.WithReverse == value) return;
					_control.WithReverse = value;
				}
			}
		}

		protected SdTestDataHolder _holder;

		/// <summary>
		/// Показывать или нет собственную строку заголовка в управлении.
		/// </summary>
		protected bool _show_header;

		/// <summary>
		/// Делать ли периодический реверс во время теста или нет.
		/// </summary>
		protected bool _with_reverse;

		private void button_start_Click(object sender, EventArgs e)
		{
			if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected)
			{
				return;
			}

			// The requested kind is written into the shared record before sending, because RunTest
			// receives the whole record by reference.
			TestKinds test_kind = _with_reverse ? TestKinds.StepDirMotionWithReverse : TestKinds.StepDirMotion;
			_holder._test_data.test_kind = test_kind;
			// The server may rewrite test_kind. A successful call that returns a different kind is
			// still treated as a failed start.
			if (_Server.NcFunctions.RunTest(ref _holder._test_data) != ErrorCodes.NoError
				|| _holder._test_data.test_kind != test_kind)
			{ // Запуск не произошел.
				_holder._test_data.test_kind = TestKinds.None;
				InternalUpdateControls();
				return;
			}
			timer1.Start();
			InternalUpdateControls();
		}

		private void button_stop_Click(object sender, EventArgs e)
		{
			// Sending kind None is how a stop is requested. The timer is stopped and the buttons
			// refreshed even when no test was recorded as running.
			if (_holder._test_data.test_kind != TestKinds.None)
			{
				_holder._test_data.test_kind = TestKinds.None;
				_Server.NcFunctions.RunTest(ref _holder._test_data);
			}
			timer1.Stop();
			InternalUpdateControls();
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// The timer is already enabled at construction. On an idle control the first tick
			// simply stops it, and a disconnect during a test stops polling as well.
			if (_Server == null || _Server.NcFunctions == null || _Server.ConnectState != ConnectStates.Connected
				|| _holder._test_data.test_kind == TestKinds.None)
			{
				timer1.Stop();
				InternalUpdateControls();
				return;
			}

			// Each poll refreshes the whole shared record, including steps and period, from the
			// server. A failed read or a returned kind of None ends the test on this side.
			if (_Server.NcFunctions.GetTestData(ref _holder._test_data) != ErrorCodes.NoError
				|| _holder._test_data.test_kind == TestKinds.None)
			{ // Скончился тест - обновляем.
				timer1.Stop();
				_holder._test_data.test_kind = TestKinds.None;
				InternalUpdateControls();
			}
		}
	}
}
