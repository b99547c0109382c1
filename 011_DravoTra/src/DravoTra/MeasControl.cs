/*
 * Drives a diagnostic measurement on an NC server. A header text box shows buffer usage and state,
 * a vertical button column sends Start/Clear/Stop and opens results, and a property grid switches
 * which data types are recorded. State lives in the value-type field measInfo: OnInitControl loads
 * it from the server, NcMeasChanged events refresh it, and successful SetMeasDataType calls change
 * its flags. Server events may arrive off the UI thread, so OnChangeMeasData and UpdateControl
 * marshal through BeginInvoke before touching controls. Buttons are found by their ButtonKind Tag
 * and enabled from the connection state and meas_state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using EvvaVo;

using PcNcTerminalCommon;

namespace DravoTra
{
	/// <summary>
	/// Summary description for MeasControl.
	/// </summary>
	public class MeasControl : BaseUserControl
	{
		/// <summary>
		/// These values are stored in button Tags, and both EnableButton and the click handler
		/// match on them; InternalUpdateControl never changes ReadFile or Filter, so those two stay
		/// usable.
		/// </summary>
		protected enum ButtonKind
		{
			Clear,
			Start,
			Stop,
			ReadNc,
			ReadFile, 
			Filter,
		};

		/// <summary>
		/// Struct with measure settings
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(PropertySorter))]
		[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
		public class MeasureSettings
		{
			/// <summary>
			/// Back-reference to the owning control; when it is null the flag getters report Minus
			/// and the setters do nothing.
			/// </summary>
			protected MeasControl _measControl;
			protected FilterSettings _Filter;

			public MeasureSettings(MeasControl measControl)
			{
				_measControl = measControl;
				_Filter = new FilterSettings();
			}

			/// <summary>
			/// Only the filter is refreshed here; the Meas_* flags need no refresh because every
			/// getter reads the control's measInfo live.
			/// </summary>
			public virtual void UpdateData(AbstractServer server)
			{
				_Filter.UpdateData(server);
			}

			/// <summary>
			/// A flag counts as set only when all of its bits are present: with meas_data_type =
			/// AxisPoint|Sensor, AxisPoint gives Plus and FilePos gives Minus.
			/// </summary>
			public PlusMinus GetConfigItemState(DiagDataType type)
			{
				if(_measControl == null) return PlusMinus.Minus;
				if((_measControl.NcMeasInfo.meas_data_type & type) == type)
				{
					return PlusMinus.Plus;
				}
				return PlusMinus.Minus;
			}

			/// <summary>
			/// Converts Plus/Minus to bool for the control; the stored flag changes only if the
			/// server accepts it, so a rejected change reads back as the old value.
			/// </summary>
			public void HandleConfigItem(DiagDataType type, PlusMinus bMustBeSet)
			{
				if(_measControl == null) return;
				if(bMustBeSet == PlusMinus.Plus)
					_measControl.HandleConfigItem(type, true);
				else
					_measControl.HandleConfigItem(type, false);
			}

			[System.ComponentModel.DisplayName("Фильтр")]
			[System.ComponentModel.Description("Параметры фильтра результатов измерений")]
			public FilterSettings Filter
			{
				get { return _Filter; }
			}

			/// <summary>
			/// Each Meas_* property below follows the same pattern for one DiagDataType bit: get
			/// reports the bit from measInfo, set asks the control to add or remove it.
			/// </summary>
			[System.ComponentModel.DisplayName("Оси")]
			[System.ComponentModel.Description("Фиксировать параметры осей")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_Axis
			{
				get 
				{
					return GetConfigItemState(DiagDataType.AxisPoint);
				}
				set 
				{
					HandleConfigItem(DiagDataType.AxisPoint, value);
				}
			}

			[System.ComponentModel.DisplayName("Поз. файла")]
			[System.ComponentModel.Description("Фиксировать позицию файла")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_Fpos
			{
				get 
				{
					return GetConfigItemState(DiagDataType.FilePos);
				}
				set
				{
					HandleConfigItem(DiagDataType.FilePos, value);
				} 
			}

			[System.ComponentModel.DisplayName("Польз.")]
			[System.ComponentModel.Description("Фиксировать пользовательские данные")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_User
			{
				get 
				{
					return GetConfigItemState(DiagDataType.User);
				}
				set
				{
					HandleConfigItem(DiagDataType.User, value);
				} 
			}

			[System.ComponentModel.DisplayName("Каналы")]
			[System.ComponentModel.Description("Фиксировать параметры каналов")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_Chan
			{
				get 
				{
					return GetConfigItemState(DiagDataType.ChanState);
				}
				set
				{
					HandleConfigItem(DiagDataType.ChanState, value);
				} 
			}

			[System.ComponentModel.DisplayName("Сост. ип.")]
			[System.ComponentModel.Description("Фиксировать состояние интерполятора")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_IpoState
			{
				get 
				{
					return GetConfigItemState(DiagDataType.IpoState);
				}
				set
				{
					HandleConfigItem(DiagDataType.IpoState, value);
				} 
			}

			[System.ComponentModel.DisplayName("Команды ип.")]
			[System.ComponentModel.Description("Фиксировать команды интерполятора")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_IpoCmd
			{
				get 
				{
					return GetConfigItemState(DiagDataType.IpoCmd);
				}
				set
				{
					HandleConfigItem(DiagDataType.IpoCmd, value);
				} 
			}

			[System.ComponentModel.DisplayName("IPD")]
			[System.ComponentModel.Description("Фиксировать IPD данные")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_IpdData
			{
				get 
				{
					return GetConfigItemState(DiagDataType.IpdData);
				}
				set
				{
					HandleConfigItem(DiagDataType.IpdData, value);
				} 
			}

			[System.ComponentModel.DisplayName("Датчики")]
			[System.ComponentModel.Description("Фиксировать данные датчиков")]
			[System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
			public PlusMinus Meas_SensorData
			{
				get 
				{
					return GetConfigItemState(DiagDataType.Sensor);
				}
				set
				{
					HandleConfigItem(DiagDataType.Sensor, value);
				} 
			}
			
			public override string ToString()
			{
				return "Свойства измерений";
			}
		}


		#region Fields

		/// <summary>
		/// Struct copy of the server's measurement state, and the control's only source for button
		/// states and grid flags; NcMeasInfo returns copies, so callers cannot change this field
		/// through it.
		/// </summary>
		protected DiagMeasInfo_t measInfo;
		protected MeasureSettings _measureSettings;
		private System.Windows.Forms.TextBox textBox_space;
		private LabButtonsControl labButtonsControl1;
		private System.Windows.Forms.PropertyGrid propertyGrid_meas_config;
		protected bool _enable = true;

		#endregion
		/// <summary>				    
		/// Constructor
		/// </summary>
		public MeasControl()
		{
			// Create property grid data item
			_measureSettings = new MeasureSettings(this);

			// initialize control data obj
			measInfo.cur_meas_size = 0;
			measInfo.max_meas_size = 0;
			measInfo.meas_control = DiagMeasureControl.Stop;
			measInfo.meas_kind = DiagMeasureKind.Time;
			// Starting in End with zero sizes gives a defined state before any server data
			// arrives.
			measInfo.meas_state = DiagMeasureState.End;
			measInfo.tick_value = 0;
			measInfo.meas_data_type = 0;
			_enable = true;

			// Must run before InitButtons, ReallocateControls and UpdateMeasSettings, which all
			// use the child controls it creates.
			InitializeComponent();

			// Update buttons
			InitButtons();

			ReallocateControls();

			// Update property grid 
			UpdateMeasSettings();
		}


		/// <summary>
		/// Current measure data
		/// </summary>
		public DiagMeasInfo_t NcMeasInfo
		{
			get { return measInfo; }
		}

		#region Custom Code

		/// <summary>
		/// Инициализация контрола
		/// </summary>
		/// <returns></returns>
		protected override ErrorCodes OnInitControl()
		{
			base.OnInitControl(); // Проверка интерфейса 

			if(_Server == null) return ErrorCodes.GenericError; // Нет сервера

			// Subscrive to server changes
			_Server.ChangeServerState += new AbstractServer.OnChangeServerState(server_ChangeServerState);
			// Subscriptions are made before the initial read, so a change reported during setup
			// still reaches the UI; they stay in place on the error returns below until
			// OnDestroyControl removes them.
			_Server.NcMeasChanged += new EventHandler<NcMeasEventArgs>(_Server_NcMeasChanged); // Event for meas changed

			// initialize control data
			UpdateControl();

			// get diagnostic info about buffers
			if(_Server.NcFunctions != null)
			{
				// Overwrites the whole of measInfo, including max_meas_size, which nothing else in
				// this class sets; until this succeeds the header shows no percentage.
				if (_Server.NcFunctions.GetMeasInfo(out measInfo) != ErrorCodes.NoError) 
					return ErrorCodes.GenericError; // error 

				// Update UI
				OnChangeMeasData(new NcMeasEventArgs(measInfo.meas_state, measInfo.meas_data_type, measInfo.cur_meas_size));
			}
			else return ErrorCodes.GenericError;

			// Everything is Ok
			return ErrorCodes.NoError; 
		}

		void _Server_NcMeasChanged(object sender, NcMeasEventArgs e)
		{
			if(e == null) return; // no data
			// InvokeRequired and BeginInvoke depend on a window handle, so events that arrive
			// before it exists are dropped; OnInitControl loads the current state separately.
			if(!IsHandleCreated) return; // unable to update on not created handle
			
			OnChangeMeasData(e);
		}

		// Событие изменения статуса измерения - асинхронный вызов
		private void OnChangeMeasData(NcMeasEventArgs args)
		{
			// Asynchronous update
			if(InvokeRequired)
			{
				// BeginInvoke queues the update on the UI thread without blocking the caller; the
				// args object is passed unchanged.
				DlgMeasData dlg = new DlgMeasData(InternalChangeMeasData);
				if(dlg != null) BeginInvoke(dlg, args);
			}
			else
			{
				InternalChangeMeasData(args);
			}
		}

		private void server_ChangeServerState(object sender, AbstractServer.ChangeServerStateArgs args)
		{
			// Raised by the server, possibly off the UI thread; UpdateControl handles the
			// marshalling.
			UpdateControl(); // update buttons when server connection state has been changed
		}


		protected override void OnDestroyControl()
		{
			if(_Server == null) return;

			// Unsubscrive
			_Server.NcMeasChanged -= new EventHandler<NcMeasEventArgs>(_Server_NcMeasChanged); // Event for meas changed
			// Removing with a new delegate instance works because delegates compare equal by
			// target and method.
			_Server.ChangeServerState -= new AbstractServer.OnChangeServerState(server_ChangeServerState);
			base.OnDestroyControl();
		}


		#region UIUpdate
		// Синхронный метод для обработки изменения статуса измерения
		private void InternalChangeMeasData(NcMeasEventArgs args)
		{
			// Both values are shown in kilobytes: with max_meas_size 1048576 and diag_data_size
			// 262144 the text is "256.000/1024.000 (25.00 %)" (decimal separator per the current
			// culture), followed by the state word.
			measInfo.cur_meas_size = args.diag_data_size;
			measInfo.meas_state = args.measState;

			string txt = "";
			double fMax = measInfo.max_meas_size/1024.0;
			double fCur = args.diag_data_size/1024.0;
			txt += fCur.ToString("F3");
			txt += "/";
			txt += fMax.ToString("F3");
			// A zero maximum means there is no capacity to compare against, so the percentage part
			// is left out.
			if(fMax != 0)
			{
				double fPers = fCur * 100 / fMax;
				txt += " (";
				txt += fPers.ToString("F2");
				txt += " %)";
			}

			// Add description
			switch(measInfo.meas_state)
			{
				// States not listed here add no suffix.
				case DiagMeasureState.End:
					txt += ", Конец";
					break;
				case DiagMeasureState.Ready:
					txt += ", Готов";
					break;
				case DiagMeasureState.Run:
					txt += ", Работа";
					break;
			}

			textBox_space.Text = txt;
			// Stored before UpdateControl, which rebuilds the grid from measInfo, so the grid
			// shows the flags the server just reported.
			measInfo.meas_data_type = args.dataType;

			// update control
			UpdateControl();
		}

		/// <summary>
		/// Обновление состояния контрола
		/// </summary>
		private void UpdateControl()
		{
			// Asynchronous update
			if(InvokeRequired)
			{
				// Same marshalling pattern as OnChangeMeasData; it is called from the constructor,
				// from OnInitControl and on server state changes.
				DlgVoid dlg = new DlgVoid(InternalUpdateControl);
				if(dlg != null) BeginInvoke(dlg);
			}
			else
			{
				InternalUpdateControl();
			}
		}

		/// <summary>
		/// Синхронное обновление состояния контрола
		/// </summary>
		protected void InternalUpdateControl()
		{
			// Without a connection the four stateful buttons are disabled and the method returns
			// before refreshing the grid.
			if(_Server == null || _Server.ConnectState != ConnectStates.Connected) // not connected
			{
				EnableButton(ButtonKind.Start, false); // disable start button
				EnableButton(ButtonKind.Clear, false); // disable clear button
				EnableButton(ButtonKind.Stop, false);  // disable stop button
				EnableButton(ButtonKind.ReadNc, false);  // disable read from nc button
				Invalidate();
				return;
			}

			// Update UI from meas status
			switch(measInfo.meas_state)
			{
				// After a measurement ends, Clear is allowed and data can be read only if the
				// buffer holds something (cur_meas_size > 0).
				case DiagMeasureState.End:
					EnableButton(ButtonKind.Start, false); // disable start button
					EnableButton(ButtonKind.Clear, true);  // enable clear button
					EnableButton(ButtonKind.Stop, false);  // disable stop button
					if(measInfo.cur_meas_size > 0)
						EnableButton(ButtonKind.ReadNc, true);  // enable read from nc button
					else
						EnableButton(ButtonKind.ReadNc, false);  // disable read from nc button
					break;
				case DiagMeasureState.Ready:
					EnableButton(ButtonKind.Start, true); // enable start button
					EnableButton(ButtonKind.Clear, true);  // enable clear button
					EnableButton(ButtonKind.Stop, false);  // disable stop button
					if(measInfo.cur_meas_size > 0)
						EnableButton(ButtonKind.ReadNc, true);  // enable read from nc button
					else
						EnableButton(ButtonKind.ReadNc, false);  // disable read from nc button
					break;
				// While running, Stop is the only stateful action offered.
				case DiagMeasureState.Run:
					EnableButton(ButtonKind.Start, false); // disable start button
					EnableButton(ButtonKind.Clear, false);  // disable clear button
					EnableButton(ButtonKind.Stop, true);  // enable stop button
					EnableButton(ButtonKind.ReadNc, false);  // disable read from nc button
					break;
				default: // unknown state
					EnableButton(ButtonKind.Start, false); // disable start button
					EnableButton(ButtonKind.Clear, false);  // disable clear button
					EnableButton(ButtonKind.Stop, false);  // disable stop button
					EnableButton(ButtonKind.ReadNc, false);  // disable read from nc button
					break;
			}

			// Re-selecting the settings object makes the grid read every Meas_* property again
			// from the updated measInfo.
			UpdateMeasSettings();
			Invalidate();
		}

		/// <summary>
		/// Update property grid
		/// </summary>
		protected virtual void UpdateMeasSettings()
		{
			// update data
			_measureSettings.UpdateData(_Server);
			// Assigning SelectedObject again, even the same object, makes the grid rebuild its
			// rows.
			propertyGrid_meas_config.SelectedObject = _measureSettings;
		}

		/// <summary>
		/// Enable or disable button by tag
		/// </summary>
		/// <param name="bk"></param>
		/// <param name="enable"></param>
		private void EnableButton(ButtonKind bk, bool enable)
		{
			// Linear search by Tag that stops at the first match; buttons without a Tag are
			// skipped, and any exception is swallowed, so a failed lookup changes nothing.
			try
			{
				foreach(Button b in labButtonsControl1.ControlsArr)
				{
					if(b.Tag != null && (ButtonKind)b.Tag == bk)
					{
						b.Enabled = enable; 
						return; // short
					}
				}

			}
			catch {}
		}

		private void InitButtons()
		{
			try
			{
				// disable ability to change button number
				labButtonsControl1.Count = 6;

				//Button Start
				labButtonsControl1.Controls[0].Text = "Старт";
				labButtonsControl1.Controls[0].Tag = ButtonKind.Start;

				//Button Clear
				labButtonsControl1.Controls[1].Text = "Очистка";
				labButtonsControl1.Controls[1].Tag = ButtonKind.Clear;

				//Button Stop
				labButtonsControl1.Controls[2].Text = "Стоп";
				labButtonsControl1.Controls[2].Tag = ButtonKind.Stop;

				//Button ReadNc
				labButtonsControl1.Controls[3].Text = "Из ЧПУ";
				labButtonsControl1.Controls[3].Tag = ButtonKind.ReadNc;

				//Button ReadMeasuresFile
				labButtonsControl1.Controls[4].Text = "Файл ...";
				labButtonsControl1.Controls[4].Tag = ButtonKind.ReadFile;

				//Button ApplyFilter
				labButtonsControl1.Controls[5].Text = "Фильтр ...";
				labButtonsControl1.Controls[5].Tag = ButtonKind.Filter;

			}
			catch {}

			// Update 
			UpdateControl();
		}

		/// <summary>
		/// The Start/Clear/Stop commands leave measInfo untouched; button states change only when
		/// the server reports a new state through NcMeasChanged.
		/// </summary>
		private void labButtonsControl1_ControlClickNum(object sender, ControlClickData<Button> e)
		{ 
			try
			{
				if(e.control == null || e.control.Tag == null) return;
				switch((ButtonKind)e.control.Tag)
				{
					case ButtonKind.Clear: // clear measuring
						if(_Server == null || _Server.NcFunctions == null) return;
						_Server.NcFunctions.SetMeasControl(DiagMeasureControl.Clear);
						break;
					case ButtonKind.Start: // start measuring
						if(_Server == null || _Server.NcFunctions == null) return;
						_Server.NcFunctions.SetMeasControl(DiagMeasureControl.Start);
						break;
					case ButtonKind.Stop: // stop measuring
						if(_Server == null || _Server.NcFunctions == null) return;
						_Server.NcFunctions.SetMeasControl(DiagMeasureControl.Stop);
						break;
					case ButtonKind.ReadNc:
						ReadMeasDataFromNc();
						break;	
					case ButtonKind.ReadFile:
						ReadMeasuresFile();
						break;
					case ButtonKind.Filter:
						ApplyFilter();
						break;
				}
			}
			catch {}
			return;
		}

		#endregion

		public void ReadMeasuresFile()
		{
			try
			{
				// Open file dialog
				using(System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog())
				{
					// The viewer form is created before the file is parsed; if reading fails, the
					// method returns and the form is never shown.
					KgNcMeasure kgData = new KgNcMeasure();

					dlg.Filter = "Файлы NC измерений (*.ncmeas)|*.ncmeas" + 
									"|Файлы круг. диагр. Heidenhain(*.kgk)|*.kgk" +
									"|Файлы измерений Heidenhain(*.kgf)|*.kgf";
					dlg.FilterIndex = 1;
	
					if(dlg.ShowDialog() != DialogResult.OK) return;

					// Show 
					MeasViewForm form = new MeasViewForm(_Server);
					form.SetConstTitle("Результаты измерений из файла " + dlg.FileName);

					// Index 1 is the native measurement format, read raw through the current
					// filter; the other two entries go through ReadKgFile, which also supplies
					// KgData.
					if(dlg.FilterIndex == 1)
					{
						if(_measureSettings != null && _measureSettings.Filter != null)
						{
							if(kgData.ReadRawData(dlg.FileName, _measureSettings.Filter) != ErrorCodes.NoError)
								return;
						}
						else
						{
							// Without settings or a filter the raw read runs with null, leaving
							// the handling to ReadRawData.
							if(kgData.ReadRawData(dlg.FileName, null) != ErrorCodes.NoError)
								return;
						}
						form.PointsList = kgData.PointsList;
					}
					else
					{
						if(kgData.ReadKgFile(dlg.FileName) != ErrorCodes.NoError)
							return;
						form.PointsList = kgData.PointsList;
						form.KgData = kgData.KgData;
					}
					form.Show();
				}
			}
			catch {}
		}


		public void ApplyFilter()
		{
			try
			{
				// Modal dialog; the grid is refreshed after it closes so that the Filter row shows
				// any edited values.
				LabPgFilterForm frm = new LabPgFilterForm();
				frm.Filter = _measureSettings.Filter; 
				frm.ShowDialog(this);
				propertyGrid_meas_config.Refresh();
			}
			catch {}
		}

		/// <summary>
		/// Read measuring from NC
		/// </summary>
		public void ReadMeasDataFromNc()
		{
			try
			{
				KgNcMeasure kgData = new KgNcMeasure();
				// Init must succeed against the current server before ReadMeasure is called.
				if(kgData.Init(_Server) != ErrorCodes.NoError) return;

				ErrorCodes err = kgData.ReadMeasure(_measureSettings.Filter);
				
				// Check error code	
				if(err != ErrorCodes.NoError)
				{
					// An incomplete read only warns and still shows the partial points; any other
					// error stops before a form is created.
					if(err == ErrorCodes.OperationResultIncomplete)
					{
						MessageBox.Show("Не удалось прочитать часть данных измерения; результаты могут быть недостоверны", "Чтение данных из ядра", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else
					{
						MessageBox.Show("Не удалось прочитать данные измерения", "Чтение данных из ядра", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}

				// Show result
				MeasViewForm form = new MeasViewForm(_Server);
				form.SetConstTitle("Результаты измерений из ядра");
				form.PointsList = kgData.PointsList;
				form.Show();
			}
			catch {}
		}
		#endregion

		#region Config selector

		// Add flag to measure data
		DiagDataType AddFlag(DiagDataType type)
		{
			// Returns the combined value without storing it: meas_data_type AxisPoint with type
			// Sensor gives AxisPoint|Sensor.
			return (measInfo.meas_data_type | type);
		}

		// Remove flag to measure data
		DiagDataType RemoveFlag(DiagDataType type)
		{
			// Clears the bits of type and keeps the others, working on byte-sized values; like
			// AddFlag, the result is stored only by the caller.
			return (DiagDataType)((byte)measInfo.meas_data_type & ~((byte)type));
		}

		/// <summary>
		/// Sends a request only when the flag actually has to change; for a multi-bit type, adding
		/// happens when any bit is missing and removing only when all are present. measInfo is
		/// updated only after the server returns NoError, so the grid shows confirmed state.
		/// </summary>
		public void HandleConfigItem(DiagDataType type, bool bMustBeSet)
		{
			// Check server
			if(_Server == null || _Server.NcFunctions == null) return;

			DiagDataType newType;
			// Check if positive and we have to add
			if(bMustBeSet == true && (measInfo.meas_data_type & type) != type)
			{
				newType = AddFlag(type);
				// update UI on success
				if(_Server.NcFunctions.SetMeasDataType(newType) == ErrorCodes.NoError)
				{
					measInfo.meas_data_type = newType;
				}
			}
			// Check if negative and we have to remove 
			else if(bMustBeSet == false && (measInfo.meas_data_type & type) == type)
			{
				newType = RemoveFlag(type);
				// update UI on success
				if(_Server.NcFunctions.SetMeasDataType(newType) == ErrorCodes.NoError)
				{
					measInfo.meas_data_type = newType;
				}
			}
			return;
		}
		#endregion

		#region Window Callbacks
		
		/// <summary>
		/// Delegate for asynchronious calls to update controls
		/// </summary>
		/// <param name="args"></param>
		private delegate void DlgMeasData(NcMeasEventArgs args);

		protected override void ReallocateControls()
		{
			// Layout: a 20-pixel header across the full width, an 80-pixel button column below it,
			// and the grid filling the rest, with both sizes clamped for tiny areas. For a 309 by
			// 153 client area the grid gets 229 by 133 at (80, 20) and a first column 152 wide
			// (229 * 2 / 3).
			int width = ClientSize.Width;
			int height = ClientSize.Height;

			int headHeight = 20;
			if (height < headHeight)
			{
				headHeight = height;
			}
			int buttonWidth = 80;
			if (width < buttonWidth)
			{
				buttonWidth = width;
			}

			try 
			{
				// Header
				textBox_space.SetBounds(0, 0, width, headHeight);
				// buttons
				labButtonsControl1.SetBounds(0, headHeight,
					buttonWidth, height - headHeight);
				int mvSplitterPos = width - buttonWidth;
				propertyGrid_meas_config.SetBounds(buttonWidth, headHeight,
										mvSplitterPos, height - headHeight);
				// set col width
				PcNcPropertyGridUtilities.SetFirstColWidth(propertyGrid_meas_config, mvSplitterPos * 2 / 3);
					
			}
			catch {}

			// Update UI
			Invalidate();
		}


		#endregion

		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container, if one exists, before the base class releases the
			// control.
			if(disposing && components != null)
				{
					components.Dispose();
				}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.textBox_space = new System.Windows.Forms.TextBox();
			this.labButtonsControl1 = new LabButtonsControl();
			this.propertyGrid_meas_config = new System.Windows.Forms.PropertyGrid();
			this.SuspendLayout();
			// 
			// textBox_space
			// 
			this.textBox_space.Location = new System.Drawing.Point(-1, -1);
			this.textBox_space.Name = "textBox_space";
			this.textBox_space.ReadOnly = true;
			this.textBox_space.Size = new System.Drawing.Size(307, 20);
			this.textBox_space.TabIndex = 5;
			// 
			// labButtonsControl1
			// 
			this.labButtonsControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labButtonsControl1.Count = 5;
			this.labButtonsControl1.FillLastItem = false;
			this.labButtonsControl1.Location = new System.Drawing.Point(0, 19);
			this.labButtonsControl1.Name = "labButtonsControl1";
			this.labButtonsControl1.Size = new System.Drawing.Size(76, 100);
			this.labButtonsControl1.TabIndex = 12;
			this.labButtonsControl1.Vert = true;
			this.labButtonsControl1.ControlClickNum += new System.EventHandler<ControlClickData<Button>>(this.labButtonsControl1_ControlClickNum);
			// 
			// propertyGrid_meas_config
			// 
			this.propertyGrid_meas_config.CommandsVisibleIfAvailable = false;
			this.propertyGrid_meas_config.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.propertyGrid_meas_config.HelpVisible = false;
			this.propertyGrid_meas_config.Location = new System.Drawing.Point(82, 19);
			this.propertyGrid_meas_config.Name = "propertyGrid_meas_config";
			this.propertyGrid_meas_config.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.propertyGrid_meas_config.Size = new System.Drawing.Size(224, 100);
			this.propertyGrid_meas_config.TabIndex = 13;
			this.propertyGrid_meas_config.ToolbarVisible = false;
			this.propertyGrid_meas_config.ViewBackColor = System.Drawing.SystemColors.Control;
			// 
			// MeasControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.propertyGrid_meas_config);
			this.Controls.Add(this.labButtonsControl1);
			this.Controls.Add(this.textBox_space);
			this.Name = "MeasControl";
			this.Size = new System.Drawing.Size(309, 153);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
