using EvvaVo;

namespace WinNcTestApp
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_top;
		private System.Windows.Forms.ComboBox comboBox_ip;
		private System.Windows.Forms.Button button_Connect;
		private System.Windows.Forms.CheckBox checkBox_autoconnect;
		private System.Windows.Forms.Button button_EditHosts;
		private System.Windows.Forms.NumericUpDown numericUpDown_channel;
		private System.Windows.Forms.Label label_Mot_block;
		private System.Windows.Forms.Label label_drives_state;
		private System.Windows.Forms.TextBox textBox_nc_time;
		private System.Windows.Forms.CheckBox checkBox_en_emerg_stop;
		private System.Windows.Forms.Button button_em_stop;
		private System.Windows.Forms.Button button_reset_em_stop;
		private System.Windows.Forms.Button button_MotionBlock;
		private System.Windows.Forms.Button button_ncExit;
		private System.Windows.Forms.Button button_resetNC;
		private System.Windows.Forms.Button button_restart_nc;
		private System.Windows.Forms.Button button_start_ax_app;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button_clear_pass;
		private System.Windows.Forms.CheckBox checkBox_modal_forms;
		private System.Windows.Forms.CheckBox checkBox_hideNcP;
		private System.Windows.Forms.CheckBox checkBox_hideOP;
		private System.Windows.Forms.ComboBox comboBox_NcPanelChan;
		private LabSessionControl _sessionControl;
		private System.Windows.Forms.Panel panel_output;
		private System.Windows.Forms.TextBox textBox_Output;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel_output;
		private System.Windows.Forms.CheckBox checkBox_lockOutput;
		private System.Windows.Forms.Button button_Clear;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage_motion;
		private ChanStateControl chanStateControl1;
		private ChanModeControl chanModeControl1;
		private ChanMhsControl chanMHSControlLab1;
		private ChanGVectorControl chanGVectorControl1;
		private ChanIpdBufferControl chanIpdBufferControlLab1;
		private ChanIpoDataControl ipoDataControl1;
		private System.Windows.Forms.Button button_mode_Auto;
		private System.Windows.Forms.Button button_mode_Jog;
		private System.Windows.Forms.Button button_mode_MDI;
		private System.Windows.Forms.Button button_mode_Manual;
		private System.Windows.Forms.Button button_mode_Reference;
		private System.Windows.Forms.Button button_mode_RetToCont;
		private System.Windows.Forms.Button button_Step;
		private System.Windows.Forms.Button button_Start;
		private System.Windows.Forms.Button button_Stop;
		private System.Windows.Forms.Button button_NcStop;
		private System.Windows.Forms.Button button_chan_reset;
		private System.Windows.Forms.Button button_feed_stop;
		private System.Windows.Forms.Button button_state_Ext;
		private System.Windows.Forms.Button button_state_ExtOff;
		private System.Windows.Forms.Button button_axes_to_0;
		private System.Windows.Forms.Button button_view_cur_mdi;
		private System.Windows.Forms.Button button_read_cur_file;
		private System.Windows.Forms.CheckBox checkBox_auto_reselect;
		private System.Windows.Forms.CheckBox checkBox_auto_start;
		private System.Windows.Forms.TextBox textBox_overs;
		private System.Windows.Forms.TextBox textBox_MVect;
		private System.Windows.Forms.TextBox textBox_TDVect;
		private LabChanFSoverVertControl labChanFSoverVertControl1;
		private ChanAxesControlHor ChanAxesControlHor1;
		private ChanAxesStateControl _chanAxesControl1;
		private NcProgControl ncProgControl1;
		private ProgramControl chanProgramControl1;
		private MotionViewControl motionViewControl1;
		private System.Windows.Forms.TabPage tabPage_add_motion;
		private System.Windows.Forms.PictureBox pictureBox_Manual;
		private System.Windows.Forms.PictureBox pictureBox_Joystick;
		private System.Windows.Forms.Button button_Test;
		private LabJogControl labJogControl1;
		private LabChanSpControl labChanSpControl1;
		private LabChanHpControlEx labChanHpControlEx1;
		private LabHpControl labHpControl1;
		private ChanRefControl chanRefControl1;
		private LabDebugChanMdiControl labDebugChanMdiControl1;
		private LabMinMaxCycleControl labMinMaxCycleControl1;
		private ChanStackControlLab chanStackControl1;
		private ChanStackControlLab chanStackControlLab1_add;
		private ChanContourControlLab chanContourControlLab1;
		private LabProgramControlDebugEx labProgramControlDebugEx1;
		private LabChanStopDataControl labChanStopDataControl1;
		private ActToolControl actToolControl1;
		private LabChannelDrivesControl testMotionControl1;
		private System.Windows.Forms.TabPage tabPage_drives;
		private System.Windows.Forms.TabControl tabControl_drives;
		private System.Windows.Forms.TabPage tabPage_drives_switch;
		private LabChanDrivesSwitchControl labChanDrivesSwitchControl1;
		private System.Windows.Forms.TabPage tabPage_drives_reg;
		private System.Windows.Forms.ComboBox comboBox_regulator_select_drive;
		private System.Windows.Forms.ComboBox comboBox_regulator_action_type;
		private System.Windows.Forms.DataGridView dataGridView_Regulators;
		private System.Windows.Forms.PictureBox pictureBox1;
		private LabRegControl labRegControl1;
		private OneRegSimpleControl oneRegSimpleControl1;
		private System.Windows.Forms.NumericUpDown numericUpDown_regulator_ampl;
		private System.Windows.Forms.TextBox textBox_reg_text_value;
		private System.Windows.Forms.Label label_unit;
		private System.Windows.Forms.CheckBox checkBox_reg_autoset_ampl;
		private System.Windows.Forms.NumericUpDown numericUpDown_reg_add_time_ms;
		private System.Windows.Forms.Button button_regulator_test_impulse;
		private System.Windows.Forms.Button button_regulator_test_step;
		private System.Windows.Forms.Button button_regulator_test_hz;
		private System.Windows.Forms.Button button_regulator_0_vel;
		private System.Windows.Forms.Button button_regulator_0_vel_all_drives;
		private System.Windows.Forms.Button button_norm_drv_reg;
		private System.Windows.Forms.Button button_show_regulators_form;
		private System.Windows.Forms.Button button_show_x;
		private System.Windows.Forms.TabPage tabPage_drives_param;
		private DriveParamEditor driveParamEditor1;
		private System.Windows.Forms.TabPage tabPage_drives_step_dir;
		private SimpleStepDirTestControl simpleStepDirTestControl1;
		private IoDbgStepDirControl ioDbgStepDirControl1;
		private System.Windows.Forms.TabPage tabPage_driver;
		private System.Windows.Forms.TabControl tabControl_driver;
		private System.Windows.Forms.TabPage tabPage_driver_all;
		private System.Windows.Forms.TreeView treeViewPci;
		private System.Windows.Forms.CheckBox checkBox_UpdateDriverInfo;
		private System.Windows.Forms.Button button_DriverStart;
		private System.Windows.Forms.Button button_DriverStop;
		private System.Windows.Forms.Button button_DriverTest;
		private System.Windows.Forms.Button button_DriverTest2;
		private System.Windows.Forms.Button button_Driver0;
		private System.Windows.Forms.Button button_update_pci_tree;
		private System.Windows.Forms.Button button_update_interrupts_tree;
		private System.Windows.Forms.Button button_update_memmap_tree;
		private System.Windows.Forms.Button button_update_drv_tree;
		private System.Windows.Forms.Button button_nc_drv_info;
		private System.Windows.Forms.Button button_check_file;
		private System.Windows.Forms.Button button_Extern_int_test;
		private System.Windows.Forms.TextBox textBox_Address;
		private System.Windows.Forms.Button button_readDWORD;
		private System.Windows.Forms.Button button_driverOutputClear;
		private System.Windows.Forms.TextBox textBox_DriverInfo;
		private System.Windows.Forms.TextBox textBox_DriverOutput;
		private System.Windows.Forms.TabPage tabPage_driver_sercos;
		private System.Windows.Forms.Label label_sercos_state;
		private System.Windows.Forms.TextBox textBox_Phase;
		private System.Windows.Forms.Button button_sercos_on;
		private System.Windows.Forms.Button button_sercos_off;
		private System.Windows.Forms.Button button_SercosTest;
		private System.Windows.Forms.Button button_set_min_interrupt;
		private System.Windows.Forms.Button button_set_at_interrupt;
		private System.Windows.Forms.Button button_set_max_interrupt;
		private System.Windows.Forms.Button button_sercans_set_phase_0;
		private System.Windows.Forms.Button button_sercans_set_phase_1;
		private System.Windows.Forms.Button button_sercans_set_phase_2;
		private System.Windows.Forms.Button button_sercans_set_phase_3;
		private System.Windows.Forms.Button button_sercans_set_phase_4;
		private System.Windows.Forms.Button button_sercans_clear_error;
		private System.Windows.Forms.Button button_sercans_clear_all_errors;
		private System.Windows.Forms.Button button_store_sercans_params;
		private System.Windows.Forms.Button button_sercans_reinit_drives;
		private System.Windows.Forms.Button button_sercans_dr_to_PM;
		private System.Windows.Forms.Button button_sercans_dr_to_OM;
		private System.Windows.Forms.Button button_sercos_dr_act;
		private System.Windows.Forms.Button button_sercos_dr_deact;
		private System.Windows.Forms.Button button_sercos_dr_en;
		private System.Windows.Forms.Button button_sercos_dr_dis;
		private System.Windows.Forms.Button button_sercos_test_0;
		private System.Windows.Forms.Button button_sercos_test_1;
		private System.Windows.Forms.NumericUpDown numericUpDownSercos;
		private System.Windows.Forms.Button button_SercosSetMemAddress;
		private System.Windows.Forms.Button button_sercos_address_syschan_read;
		private System.Windows.Forms.Button button_sercos_address_hmi_reqv;
		private System.Windows.Forms.Button button_sercos_address_hmi_resp;
		private System.Windows.Forms.Button button_sercos_address_diagn;
		private System.Windows.Forms.NumericUpDown numericUpDown_conn_index;
		private System.Windows.Forms.Button button_sercos_address_connection;
		private System.Windows.Forms.Button button_param_type;
		private System.Windows.Forms.NumericUpDown numericUpDown_param_set;
		private System.Windows.Forms.NumericUpDown numericUpDown_param_num;
		private System.Windows.Forms.NumericUpDown numericUpDown_structInstance;
		private System.Windows.Forms.NumericUpDown numericUpDown_structElement;
		private System.Windows.Forms.NumericUpDown numericUpDown_devAddr;
		private System.Windows.Forms.Button button_param_read;
		private System.Windows.Forms.Button button_clear_sercos_output;
		private System.Windows.Forms.TextBox textBox_SercosInfo;
		private System.Windows.Forms.TextBox textBox_SercosMemInfo;
		private System.Windows.Forms.TextBox textBoxSercosOutput;
		private System.Windows.Forms.TabPage tabPage_info;
		private System.Windows.Forms.TabControl tabControl_info;
		private System.Windows.Forms.TabPage tabPage_info_clients;
		private System.Windows.Forms.TreeView treeView_Info;
		private ClnCtrl clnCtrl1;
		private MiscServerInfoControlLab miscServerInfoControlLab1;
		private LabNcUsageControlHor labNcUsageControl1;
		private LabNcUsageControlVert labNcUsageControlVert1;
		private ActEwiControl actEwiControl1;
		private LabMsgControl labMsgControl1;
		private System.Windows.Forms.TabPage tabPage_info_devices;
		private System.Windows.Forms.PropertyGrid propertyGrid_devices;
		private System.Windows.Forms.PropertyGrid propertyGrid_handlers;
		private OuterInfoControl outerInfoControl1;
		private System.Windows.Forms.TabPage tabPage_info_hours;
		private LabNcHours labNcHours1;
		private System.Windows.Forms.TabPage tabPage_settings;
		private System.Windows.Forms.TabControl tabControl_settings;
		private System.Windows.Forms.TabPage tabPage_settings_main;
		private System.Windows.Forms.Button button_showMachParam;
		private System.Windows.Forms.Button button_show_kinematic;
		private System.Windows.Forms.Button button_show_sensors_form;
		private System.Windows.Forms.Button button_show_IO_cfg;
		private System.Windows.Forms.Button button_show_cpm_form;
		private System.Windows.Forms.Button button_show_dbg_MP;
		private System.Windows.Forms.Button button_show_tooltable;
		private System.Windows.Forms.Button button_show_compenstable;
		private NcSettingsControl ncSettingsControl1;
		private System.Windows.Forms.TabPage tabPage_settings_sensors;
		private LabSensorControl labSensorControl1;
		private System.Windows.Forms.TabPage tabPage_settings_timeouts;
		private System.Windows.Forms.PropertyGrid propertyGrid_timeouts;
		private System.Windows.Forms.TabPage tabPage_settings_ecat;
		private LabEcatControl labEcatControl1;
		private System.Windows.Forms.TabPage tabPage_settings_io;
		private IoConfigControl ioConfigControl1;
		private System.Windows.Forms.TabPage tabPage_settings_mp_diff;
		private MpDiffControl mpDiffControl1;
		private System.Windows.Forms.TabPage tabPage_settings_exp_imp;
		private LabExpImpControl labExpImpControl1;
		private System.Windows.Forms.TabPage tabPage_test;
		private System.Windows.Forms.Button button_TestFileSyst;
		private System.Windows.Forms.NumericUpDown numericUpDown_TestFileSize;
		private System.Windows.Forms.TextBox textBox_NcAutoTestFileName;
		private System.Windows.Forms.Button button_auto_test_fs_1;
		private System.Windows.Forms.Button button_testXdata;
		private System.Windows.Forms.Button button_ExDiagStart;
		private System.Windows.Forms.Button button_testExtDiag;
		private System.Windows.Forms.Button button_ShowExDiagForm;
		private System.Windows.Forms.Button button_UserDiag;
		private System.Windows.Forms.Button button_circle_diag;
		private System.Windows.Forms.Button button_test_io;
		private CycleTimeTestControl cycleTimeTestControl1;
		private MessageTestControl messageTestControl1;
		private DravoTra.MeasControl measControl1;
		private System.Windows.Forms.TabPage tabPage_other;
		private LabNotesControl labNotesControl1;
		private LabLogControl labLogControl1;
		private LabPanelsControl labPanelsControl1;
		private ProgTableControl progTableControl1;
		private System.Windows.Forms.TabPage tabPage_var_cplcm;
		private System.Windows.Forms.TreeView treeView_vars;
		private CommonPlcMemControl commonPlcMemControl1;
		private VarViewControl varViewControl1;
		private LabCplmTestControl labCplmTestControl1;
		private System.Windows.Forms.Timer timer_GUI_refresh;

		/// <summary>
		/// Разметка окна: строка соединения и общих команд сверху, вывод снизу, закладки между ними.
		/// На каждой закладке элементы идут потоком с прокруткой.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.SuspendLayout();

			// Соединение, состояние и общие команды
			this.flowLayoutPanel_top = NewFlow("flowLayoutPanel_top");
			this.flowLayoutPanel_top.Dock = System.Windows.Forms.DockStyle.Top;
			this.comboBox_ip = NewComboBox("comboBox_ip", 160, System.Windows.Forms.ComboBoxStyle.DropDown);
			this.button_Connect = NewButton("button_Connect", "Подключить", new System.EventHandler(this.button_Connect_Click));
			this.checkBox_autoconnect = NewCheckBox("checkBox_autoconnect", "Автоподключение");
			this.checkBox_autoconnect.CheckedChanged += new System.EventHandler(this.checkBox_autoconnect_CheckedChanged);
			this.button_EditHosts = NewButton("button_EditHosts", "Адреса...", new System.EventHandler(this.button_EditHosts_Click));
			this.numericUpDown_channel = NewNumeric("numericUpDown_channel", 1, PcNcConstants.MaxChannelsCount_C, 1, 45);
			this.numericUpDown_channel.ValueChanged += new System.EventHandler(this.numericUpDown_channel_ValueChanged);
			this.label_Mot_block = NewLabel("label_Mot_block", "", 80);
			this.label_drives_state = NewLabel("label_drives_state", "", 80);
			this.textBox_nc_time = NewTextBox("textBox_nc_time", 230, 0, true);
			this.checkBox_en_emerg_stop = NewCheckBox("checkBox_en_emerg_stop", "Разрешить");
			this.checkBox_en_emerg_stop.CheckedChanged += new System.EventHandler(this.checkBox_en_emerg_stop_CheckedChanged);
			this.button_em_stop = NewButton("button_em_stop", "Ав. останов", new System.EventHandler(this.button_em_stop_Click));
			this.button_reset_em_stop = NewButton("button_reset_em_stop", "Сброс ав. ост.", new System.EventHandler(this.button_reset_em_stop_Click));
			this.button_MotionBlock = NewButton("button_MotionBlock", "Запрет движения", new System.EventHandler(this.button_MotionBlock_Click));
			this.button_ncExit = NewButton("button_ncExit", "Выход ядра", new System.EventHandler(this.button_ncExit_Click));
			this.button_resetNC = NewButton("button_resetNC", "Сброс ядра", new System.EventHandler(this.button_resetNC_Click));
			this.button_restart_nc = NewButton("button_restart_nc", "Перезапуск ядра", new System.EventHandler(this.button_restart_nc_Click));
			this.button_start_ax_app = NewButton("button_start_ax_app", "Штатное прилож.", new System.EventHandler(this.button_start_ax_app_Click));
			this.button1 = NewButton("button1", "Вход", new System.EventHandler(this.button1_Click));
			this.button2 = NewButton("button2", "Выход", new System.EventHandler(this.button2_Click));
			this.button3 = NewButton("button3", "Смена пароля", new System.EventHandler(this.button3_Click));
			this.button_clear_pass = NewButton("button_clear_pass", "Сброс паролей", new System.EventHandler(this.button_clear_pass_Click));
			this.checkBox_modal_forms = NewCheckBox("checkBox_modal_forms", "Модальные окна");
			this.checkBox_hideNcP = NewCheckBox("checkBox_hideNcP", "Скрыть панель");
			this.checkBox_hideNcP.CheckedChanged += new System.EventHandler(this.checkBox_hideCP_CheckedChanged);
			this.checkBox_hideOP = NewCheckBox("checkBox_hideOP", "Скрыть встр. панель");
			this.checkBox_hideOP.CheckedChanged += new System.EventHandler(this.checkBox_hideOP_CheckedChanged);
			this.comboBox_NcPanelChan = NewComboBox("comboBox_NcPanelChan", 60, System.Windows.Forms.ComboBoxStyle.DropDownList);
			this.comboBox_NcPanelChan.Items.Add("null");
			for (int i = 1; i <= PcNcConstants.MaxChannelsCount_C; i++) this.comboBox_NcPanelChan.Items.Add(i.ToString());
			this.comboBox_NcPanelChan.SelectedIndexChanged += new System.EventHandler(this.comboBox_NcPanelChan_SelectedIndexChanged);
			this._sessionControl = new LabSessionControl();
			this._sessionControl.Name = "_sessionControl";
			this._sessionControl.Size = new System.Drawing.Size(195, 24);
			this.checkBox_hideNcP.Checked = true;
			this.checkBox_hideOP.Checked = true;
			AddFlow(this.flowLayoutPanel_top, new System.Windows.Forms.Control[] {
				this.comboBox_ip, this.button_Connect, this.checkBox_autoconnect, this.button_EditHosts, NewLabel("", "Канал", 45), this.numericUpDown_channel, this.label_Mot_block, this.label_drives_state, this.textBox_nc_time, this.checkBox_en_emerg_stop, this.button_em_stop, this.button_reset_em_stop, this.button_MotionBlock, this.button_ncExit, this.button_resetNC, this.button_restart_nc, this.button_start_ax_app, this.button1, this.button2, this.button3, this.button_clear_pass, this.checkBox_modal_forms, this.checkBox_hideNcP, this.checkBox_hideOP, NewLabel("", "Канал панели", 80), this.comboBox_NcPanelChan, this._sessionControl });

			// Вывод
			this.panel_output = new System.Windows.Forms.Panel();
			this.panel_output.Name = "panel_output";
			this.panel_output.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel_output.Height = 160;
			this.textBox_Output = NewTextBox("textBox_Output", 100, 100, true);
			this.textBox_Output.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel_output.Controls.Add(this.textBox_Output);
			this.flowLayoutPanel_output = NewFlow("flowLayoutPanel_output");
			this.flowLayoutPanel_output.Dock = System.Windows.Forms.DockStyle.Top;
			this.checkBox_lockOutput = NewCheckBox("checkBox_lockOutput", "Остановить вывод");
			this.button_Clear = NewButton("button_Clear", "Очистить", new System.EventHandler(this.button_Clear_Click));
			AddFlow(this.flowLayoutPanel_output, new System.Windows.Forms.Control[] {
				this.checkBox_lockOutput, this.button_Clear });
			this.panel_output.Controls.Add(this.flowLayoutPanel_output);

			// Закладки
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);

			// Канал: режимы, пуск/стоп, коррекции, программы
			this.tabPage_motion = NewTabPage("tabPage_motion", "Канал");
			this.tabControl1.TabPages.Add(this.tabPage_motion);
			this.chanStateControl1 = new ChanStateControl();
			this.chanStateControl1.Name = "chanStateControl1";
			this.chanStateControl1.Size = new System.Drawing.Size(150, 24);
			this.chanModeControl1 = new ChanModeControl();
			this.chanModeControl1.Name = "chanModeControl1";
			this.chanModeControl1.Size = new System.Drawing.Size(150, 24);
			this.chanMHSControlLab1 = new ChanMhsControl();
			this.chanMHSControlLab1.Name = "chanMHSControlLab1";
			this.chanMHSControlLab1.Size = new System.Drawing.Size(200, 24);
			this.chanGVectorControl1 = new ChanGVectorControl();
			this.chanGVectorControl1.Name = "chanGVectorControl1";
			this.chanGVectorControl1.Size = new System.Drawing.Size(300, 24);
			this.chanIpdBufferControlLab1 = new ChanIpdBufferControl();
			this.chanIpdBufferControlLab1.Name = "chanIpdBufferControlLab1";
			this.chanIpdBufferControlLab1.Size = new System.Drawing.Size(200, 24);
			this.ipoDataControl1 = new ChanIpoDataControl();
			this.ipoDataControl1.Name = "ipoDataControl1";
			this.ipoDataControl1.Size = new System.Drawing.Size(300, 24);
			this.button_mode_Auto = NewButton("button_mode_Auto", "Автомат", new System.EventHandler(this.button_mode_Auto_Click));
			this.button_mode_Jog = NewButton("button_mode_Jog", "Наладка", new System.EventHandler(this.button_mode_Jog_Click));
			this.button_mode_MDI = NewButton("button_mode_MDI", "MDI", new System.EventHandler(this.button_mode_MDI_Click));
			this.button_mode_Manual = NewButton("button_mode_Manual", "Ручной", new System.EventHandler(this.button_mode_Manual_Click));
			this.button_mode_Reference = NewButton("button_mode_Reference", "Базирование", new System.EventHandler(this.button_mode_Reference_Click));
			this.button_mode_RetToCont = NewButton("button_mode_RetToCont", "Возврат на контур", new System.EventHandler(this.button_mode_RetToCont_Click));
			this.button_Step = NewButton("button_Step", "Покадровый", new System.EventHandler(this.button_Step_Click));
			this.button_Start = NewButton("button_Start", "Пуск", new System.EventHandler(this.button_Start_Click));
			this.button_Stop = NewButton("button_Stop", "Стоп", new System.EventHandler(this.button_Stop_Click));
			this.button_NcStop = NewButton("button_NcStop", "Стоп ПУ", new System.EventHandler(this.button_NcStop_Click));
			this.button_chan_reset = NewButton("button_chan_reset", "Сброс канала", new System.EventHandler(this.button_chan_reset_Click));
			this.button_feed_stop = NewButton("button_feed_stop", "Стоп подачи", new System.EventHandler(this.button_feed_stop_Click));
			this.button_state_Ext = NewButton("button_state_Ext", "Внешн. исп.", new System.EventHandler(this.button_state_Ext_Click));
			this.button_state_ExtOff = NewButton("button_state_ExtOff", "Выкл. внешн. исп.", new System.EventHandler(this.button_state_ExtOff_Click));
			this.button_axes_to_0 = NewButton("button_axes_to_0", "Оси в 0", new System.EventHandler(this.button_axes_to_0_Click));
			this.button_view_cur_mdi = NewButton("button_view_cur_mdi", "MDI канала", new System.EventHandler(this.button_view_cur_mdi_Click));
			this.button_read_cur_file = NewButton("button_read_cur_file", "Читать файл", new System.EventHandler(this.button_ReadCurFile_Click));
			this.checkBox_auto_reselect = NewCheckBox("checkBox_auto_reselect", "Автовыбор УП");
			this.checkBox_auto_reselect.CheckedChanged += new System.EventHandler(this.checkBox_auto_reselect_CheckedChanged);
			this.checkBox_auto_start = NewCheckBox("checkBox_auto_start", "Автостарт УП");
			this.checkBox_auto_start.CheckedChanged += new System.EventHandler(this.checkBox_auto_start_CheckedChanged);
			this.textBox_overs = NewTextBox("textBox_overs", 320, 0, true);
			this.textBox_MVect = NewTextBox("textBox_MVect", 500, 0, true);
			this.textBox_TDVect = NewTextBox("textBox_TDVect", 500, 0, true);
			this.labChanFSoverVertControl1 = new LabChanFSoverVertControl();
			this.labChanFSoverVertControl1.Name = "labChanFSoverVertControl1";
			this.labChanFSoverVertControl1.Size = new System.Drawing.Size(173, 250);
			this.ChanAxesControlHor1 = new ChanAxesControlHor();
			this.ChanAxesControlHor1.Name = "ChanAxesControlHor1";
			this.ChanAxesControlHor1.Size = new System.Drawing.Size(750, 250);
			this._chanAxesControl1 = new ChanAxesStateControl();
			this._chanAxesControl1.Name = "_chanAxesControl1";
			this._chanAxesControl1.Size = new System.Drawing.Size(750, 60);
			this.ncProgControl1 = new NcProgControl();
			this.ncProgControl1.Name = "ncProgControl1";
			this.ncProgControl1.Size = new System.Drawing.Size(450, 400);
			this.chanProgramControl1 = new ProgramControl();
			this.chanProgramControl1.Name = "chanProgramControl1";
			this.chanProgramControl1.Size = new System.Drawing.Size(450, 400);
			this.motionViewControl1 = new MotionViewControl();
			this.motionViewControl1.Name = "motionViewControl1";
			this.motionViewControl1.Size = new System.Drawing.Size(600, 400);
			AddFlow(this.tabPage_motion, new System.Windows.Forms.Control[] {
				this.chanStateControl1, this.chanModeControl1, this.chanMHSControlLab1, this.chanGVectorControl1, this.chanIpdBufferControlLab1, this.ipoDataControl1, this.button_mode_Auto, this.button_mode_Jog, this.button_mode_MDI, this.button_mode_Manual, this.button_mode_Reference, this.button_mode_RetToCont, this.button_Step, this.button_Start, this.button_Stop, this.button_NcStop, this.button_chan_reset, this.button_feed_stop, this.button_state_Ext, this.button_state_ExtOff, this.button_axes_to_0, this.button_view_cur_mdi, this.button_read_cur_file, this.checkBox_auto_reselect, this.checkBox_auto_start, this.textBox_overs, this.textBox_MVect, this.textBox_TDVect, this.labChanFSoverVertControl1, this.ChanAxesControlHor1, this._chanAxesControl1, this.ncProgControl1, this.chanProgramControl1, this.motionViewControl1 });
			this.textBox_overs.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.textBox_overs_MouseDoubleClick);

			// Ручное движение, базирование, шпиндель, MDI
			this.tabPage_add_motion = NewTabPage("tabPage_add_motion", "Ручное");
			this.tabControl1.TabPages.Add(this.tabPage_add_motion);
			this.pictureBox_Manual = NewPictureBox("pictureBox_Manual", 300, 300);
			this.pictureBox_Manual.BackColor = System.Drawing.Color.Gray;
			this.pictureBox_Manual.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Manual_MouseDown);
			this.pictureBox_Manual.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Manual_MouseMove);
			this.pictureBox_Manual.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox_Manual_MouseUp);
			this.pictureBox_Manual.MouseLeave += new System.EventHandler(this.pictureBox_Manual_MouseLeave);
			this.pictureBox_Manual.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Manual_Paint);
			this.pictureBox_Joystick = NewPictureBox("pictureBox_Joystick", 300, 20);
			this.pictureBox_Joystick.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Joystick_Paint);
			this.button_Test = NewButton("button_Test", "Тест движения", new System.EventHandler(this.button_Test_Click));
			this.labJogControl1 = new LabJogControl();
			this.labJogControl1.Name = "labJogControl1";
			this.labJogControl1.Size = new System.Drawing.Size(450, 260);
			this.labChanSpControl1 = new LabChanSpControl();
			this.labChanSpControl1.Name = "labChanSpControl1";
			this.labChanSpControl1.Size = new System.Drawing.Size(300, 80);
			this.labChanHpControlEx1 = new LabChanHpControlEx();
			this.labChanHpControlEx1.Name = "labChanHpControlEx1";
			this.labChanHpControlEx1.Size = new System.Drawing.Size(450, 160);
			this.labHpControl1 = new LabHpControl();
			this.labHpControl1.Name = "labHpControl1";
			this.labHpControl1.Size = new System.Drawing.Size(450, 220);
			this.chanRefControl1 = new ChanRefControl();
			this.chanRefControl1.Name = "chanRefControl1";
			this.chanRefControl1.Size = new System.Drawing.Size(650, 420);
			this.labDebugChanMdiControl1 = new LabDebugChanMdiControl();
			this.labDebugChanMdiControl1.Name = "labDebugChanMdiControl1";
			this.labDebugChanMdiControl1.Size = new System.Drawing.Size(454, 513);
			this.labMinMaxCycleControl1 = new LabMinMaxCycleControl();
			this.labMinMaxCycleControl1.Name = "labMinMaxCycleControl1";
			this.labMinMaxCycleControl1.Size = new System.Drawing.Size(450, 260);
			this.chanStackControl1 = new ChanStackControlLab();
			this.chanStackControl1.Name = "chanStackControl1";
			this.chanStackControl1.Size = new System.Drawing.Size(450, 220);
			this.chanStackControlLab1_add = new ChanStackControlLab();
			this.chanStackControlLab1_add.Name = "chanStackControlLab1_add";
			this.chanStackControlLab1_add.Size = new System.Drawing.Size(450, 220);
			this.chanContourControlLab1 = new ChanContourControlLab();
			this.chanContourControlLab1.Name = "chanContourControlLab1";
			this.chanContourControlLab1.Size = new System.Drawing.Size(450, 24);
			this.labProgramControlDebugEx1 = new LabProgramControlDebugEx();
			this.labProgramControlDebugEx1.Name = "labProgramControlDebugEx1";
			this.labProgramControlDebugEx1.Size = new System.Drawing.Size(650, 380);
			this.labChanStopDataControl1 = new LabChanStopDataControl();
			this.labChanStopDataControl1.Name = "labChanStopDataControl1";
			this.labChanStopDataControl1.Size = new System.Drawing.Size(650, 260);
			this.actToolControl1 = new ActToolControl();
			this.actToolControl1.Name = "actToolControl1";
			this.actToolControl1.Size = new System.Drawing.Size(450, 160);
			this.testMotionControl1 = new LabChannelDrivesControl();
			this.testMotionControl1.Name = "testMotionControl1";
			this.testMotionControl1.Size = new System.Drawing.Size(650, 320);
			AddFlow(this.tabPage_add_motion, new System.Windows.Forms.Control[] {
				this.pictureBox_Manual, this.pictureBox_Joystick, this.button_Test, this.labJogControl1, this.labChanSpControl1, this.labChanHpControlEx1, this.labHpControl1, this.chanRefControl1, this.labDebugChanMdiControl1, this.labMinMaxCycleControl1, this.chanStackControl1, this.chanStackControlLab1_add, this.chanContourControlLab1, this.labProgramControlDebugEx1, this.labChanStopDataControl1, this.actToolControl1, this.testMotionControl1 });

			// Приводы: концевики, регуляторы, параметры, шаг/направление
			this.tabPage_drives = NewTabPage("tabPage_drives", "Приводы");
			this.tabControl1.TabPages.Add(this.tabPage_drives);
			this.tabControl_drives = new System.Windows.Forms.TabControl();
			this.tabControl_drives.Name = "tabControl_drives";
			this.tabControl_drives.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_drives.Controls.Add(this.tabControl_drives);
			this.tabPage_drives_switch = NewTabPage("tabPage_drives_switch", "Концевики");
			this.tabControl_drives.TabPages.Add(this.tabPage_drives_switch);
			this.labChanDrivesSwitchControl1 = new LabChanDrivesSwitchControl();
			this.labChanDrivesSwitchControl1.Name = "labChanDrivesSwitchControl1";
			this.labChanDrivesSwitchControl1.Size = new System.Drawing.Size(400, 300);
			this.labChanDrivesSwitchControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_drives_switch.Controls.Add(this.labChanDrivesSwitchControl1);
			this.tabPage_drives_reg = NewTabPage("tabPage_drives_reg", "Регуляторы");
			this.tabControl_drives.TabPages.Add(this.tabPage_drives_reg);
			this.comboBox_regulator_select_drive = NewComboBox("comboBox_regulator_select_drive", 100, System.Windows.Forms.ComboBoxStyle.DropDownList);
			this.comboBox_regulator_select_drive.SelectionChangeCommitted += new System.EventHandler(this.comboBox_regulator_select_drive_SelectionChangeCommitted);
			this.comboBox_regulator_action_type = NewComboBox("comboBox_regulator_action_type", 100, System.Windows.Forms.ComboBoxStyle.DropDownList);
			this.comboBox_regulator_action_type.SelectionChangeCommitted += new System.EventHandler(this.comboBox_regulator_action_type_SelectionChangeCommitted);
			this.dataGridView_Regulators = new System.Windows.Forms.DataGridView();
			this.dataGridView_Regulators.Name = "dataGridView_Regulators";
			this.dataGridView_Regulators.Size = new System.Drawing.Size(1000, 380);
			this.dataGridView_Regulators.AllowUserToAddRows = false;
			this.dataGridView_Regulators.AllowUserToDeleteRows = false;
			this.dataGridView_Regulators.ReadOnly = true;
			this.pictureBox1 = NewPictureBox("pictureBox1", 300, 200);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.DoubleClick += new System.EventHandler(this.pictureBox1_DoubleClick);
			this.labRegControl1 = new LabRegControl();
			this.labRegControl1.Name = "labRegControl1";
			this.labRegControl1.Size = new System.Drawing.Size(450, 380);
			this.labRegControl1.RegulatorTypeChanged += new System.EventHandler<EvvaVo.ChangeRegulatorTypeEventData>(this.labRegControl1_RegulatorTypeChanged);
			this.oneRegSimpleControl1 = new OneRegSimpleControl();
			this.oneRegSimpleControl1.Name = "oneRegSimpleControl1";
			this.oneRegSimpleControl1.Size = new System.Drawing.Size(416, 380);
			this.numericUpDown_regulator_ampl = NewNumeric("numericUpDown_regulator_ampl", -1000000000, 1000000000, 0, 100);
			this.numericUpDown_regulator_ampl.ValueChanged += new System.EventHandler(this.numericUpDown_regulator_ampl_ValueChanged);
			this.textBox_reg_text_value = NewTextBox("textBox_reg_text_value", 100, 0, false);
			this.label_unit = NewLabel("label_unit", "", 60);
			this.checkBox_reg_autoset_ampl = NewCheckBox("checkBox_reg_autoset_ampl", "Ампл. из значения");
			this.checkBox_reg_autoset_ampl.CheckedChanged += new System.EventHandler(this.checkBox_reg_autoset_ampl_CheckedChanged);
			this.numericUpDown_reg_add_time_ms = NewNumeric("numericUpDown_reg_add_time_ms", 0, 60000, 0, 80);
			this.button_regulator_test_impulse = NewButton("button_regulator_test_impulse", "Импульс", new System.EventHandler(this.button_regulator_test_impulse_Click));
			this.button_regulator_test_step = NewButton("button_regulator_test_step", "Ступенька", new System.EventHandler(this.button_regulator_test_step_Click));
			this.button_regulator_test_hz = NewButton("button_regulator_test_hz", "Частота", new System.EventHandler(this.button_regulator_test_hz_Click));
			this.button_regulator_0_vel = NewButton("button_regulator_0_vel", "Стоп привода", new System.EventHandler(this.button_regulator_0_vel_Click));
			this.button_regulator_0_vel_all_drives = NewButton("button_regulator_0_vel_all_drives", "Стоп всех приводов", new System.EventHandler(this.button_regulator_0_vel_all_drives_Click));
			this.button_norm_drv_reg = NewButton("button_norm_drv_reg", "Норм. вирт. регуляторы", new System.EventHandler(this.button_norm_drv_reg_Click));
			this.button_show_regulators_form = NewButton("button_show_regulators_form", "Регуляторы...", new System.EventHandler(this.button_show_regulators_form_Click));
			this.button_show_x = NewButton("button_show_x", "Осциллограф...", new System.EventHandler(this.button_show_x_Click));
			AddFlow(this.tabPage_drives_reg, new System.Windows.Forms.Control[] {
				this.comboBox_regulator_select_drive, this.comboBox_regulator_action_type, this.numericUpDown_regulator_ampl, this.textBox_reg_text_value, this.label_unit, this.checkBox_reg_autoset_ampl, NewLabel("", "Доп. время, мс", 90), this.numericUpDown_reg_add_time_ms, this.button_regulator_test_impulse, this.button_regulator_test_step, this.button_regulator_test_hz, this.button_regulator_0_vel, this.button_regulator_0_vel_all_drives, this.button_norm_drv_reg, this.button_show_regulators_form, this.button_show_x, this.dataGridView_Regulators, this.labRegControl1, this.oneRegSimpleControl1, this.pictureBox1 });
			this.textBox_reg_text_value.TextChanged += new System.EventHandler(this.textBox_reg_text_value_TextChanged);
			this.tabPage_drives_param = NewTabPage("tabPage_drives_param", "Параметры приводов");
			this.tabControl_drives.TabPages.Add(this.tabPage_drives_param);
			this.driveParamEditor1 = new DriveParamEditor();
			this.driveParamEditor1.Name = "driveParamEditor1";
			this.driveParamEditor1.Size = new System.Drawing.Size(600, 400);
			this.driveParamEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_drives_param.Controls.Add(this.driveParamEditor1);
			this.tabPage_drives_step_dir = NewTabPage("tabPage_drives_step_dir", "Шаг/направление");
			this.tabControl_drives.TabPages.Add(this.tabPage_drives_step_dir);
			this.simpleStepDirTestControl1 = new SimpleStepDirTestControl();
			this.simpleStepDirTestControl1.Name = "simpleStepDirTestControl1";
			this.simpleStepDirTestControl1.Size = new System.Drawing.Size(550, 450);
			this.ioDbgStepDirControl1 = new IoDbgStepDirControl();
			this.ioDbgStepDirControl1.Name = "ioDbgStepDirControl1";
			this.ioDbgStepDirControl1.Size = new System.Drawing.Size(650, 450);
			AddFlow(this.tabPage_drives_step_dir, new System.Windows.Forms.Control[] {
				this.simpleStepDirTestControl1, this.ioDbgStepDirControl1 });

			// Драйвер и SERCOS
			this.tabPage_driver = NewTabPage("tabPage_driver", "Драйвер");
			this.tabControl1.TabPages.Add(this.tabPage_driver);
			this.tabControl_driver = new System.Windows.Forms.TabControl();
			this.tabControl_driver.Name = "tabControl_driver";
			this.tabControl_driver.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_driver.Controls.Add(this.tabControl_driver);
			this.tabPage_driver_all = NewTabPage("tabPage_driver_all", "Драйвер");
			this.tabControl_driver.TabPages.Add(this.tabPage_driver_all);
			this.treeViewPci = new System.Windows.Forms.TreeView();
			this.treeViewPci.Name = "treeViewPci";
			this.treeViewPci.Size = new System.Drawing.Size(400, 350);
			this.checkBox_UpdateDriverInfo = NewCheckBox("checkBox_UpdateDriverInfo", "Обновлять");
			this.button_DriverStart = NewButton("button_DriverStart", "Загрузить", new System.EventHandler(this.button_DriverStart_Click));
			this.button_DriverStop = NewButton("button_DriverStop", "Выгрузить", new System.EventHandler(this.button_DriverStop_Click));
			this.button_DriverTest = NewButton("button_DriverTest", "Тест", new System.EventHandler(this.button_DriverTest_Click));
			this.button_DriverTest2 = NewButton("button_DriverTest2", "Тест 2", new System.EventHandler(this.button_DriverTest2_Click));
			this.button_Driver0 = NewButton("button_Driver0", "Фаза 4", new System.EventHandler(this.button_Driver0_Click));
			this.button_update_pci_tree = NewButton("button_update_pci_tree", "PCI", new System.EventHandler(this.button_update_pci_tree_Click));
			this.button_update_interrupts_tree = NewButton("button_update_interrupts_tree", "Прерывания", new System.EventHandler(this.button_update_interrupts_tree_Click));
			this.button_update_memmap_tree = NewButton("button_update_memmap_tree", "Память", new System.EventHandler(this.button_update_memmap_tree_Click));
			this.button_update_drv_tree = NewButton("button_update_drv_tree", "Приводы", new System.EventHandler(this.button_update_drv_tree_Click));
			this.button_nc_drv_info = NewButton("button_nc_drv_info", "Версия ядра", new System.EventHandler(this.button_nc_drv_info_Click));
			this.button_check_file = NewButton("button_check_file", "Разрядность файла...", new System.EventHandler(this.button_check_file_Click));
			this.button_Extern_int_test = NewButton("button_Extern_int_test", "Внешн. прерывание", new System.EventHandler(this.button_Extern_int_test_Click));
			this.textBox_Address = NewTextBox("textBox_Address", 120, 0, false);
			this.button_readDWORD = NewButton("button_readDWORD", "Читать DWORD", new System.EventHandler(this.button_readDWORD_Click));
			this.button_driverOutputClear = NewButton("button_driverOutputClear", "Очистить", new System.EventHandler(this.button_driverOutputClear_Click));
			this.textBox_DriverInfo = NewTextBox("textBox_DriverInfo", 400, 350, true);
			this.textBox_DriverOutput = NewTextBox("textBox_DriverOutput", 400, 350, true);
			AddFlow(this.tabPage_driver_all, new System.Windows.Forms.Control[] {
				this.checkBox_UpdateDriverInfo, this.button_DriverStart, this.button_DriverStop, this.button_DriverTest, this.button_DriverTest2, this.button_Driver0, this.button_update_pci_tree, this.button_update_interrupts_tree, this.button_update_memmap_tree, this.button_update_drv_tree, this.button_nc_drv_info, this.button_check_file, this.button_Extern_int_test, NewLabel("", "Адрес (hex)", 70), this.textBox_Address, this.button_readDWORD, this.button_driverOutputClear, this.textBox_DriverInfo, this.textBox_DriverOutput, this.treeViewPci });
			this.tabPage_driver_sercos = NewTabPage("tabPage_driver_sercos", "SERCOS");
			this.tabControl_driver.TabPages.Add(this.tabPage_driver_sercos);
			this.label_sercos_state = NewLabel("label_sercos_state", "----", 80);
			this.textBox_Phase = NewTextBox("textBox_Phase", 90, 0, true);
			this.button_sercos_on = NewButton("button_sercos_on", "Вкл. SERCANS", new System.EventHandler(this.button_sercos_ON_Click));
			this.button_sercos_off = NewButton("button_sercos_off", "Выкл. SERCANS", new System.EventHandler(this.button_sercos_OFF_Click));
			this.button_SercosTest = NewButton("button_SercosTest", "Тест", new System.EventHandler(this.button_SercosTest_Click));
			this.button_set_min_interrupt = NewButton("button_set_min_interrupt", "Мин. маска", new System.EventHandler(this.button_set_min_interrupt_Click));
			this.button_set_at_interrupt = NewButton("button_set_at_interrupt", "Маска AT", new System.EventHandler(this.button_set_at_interrupt_Click));
			this.button_set_max_interrupt = NewButton("button_set_max_interrupt", "Макс. маска", new System.EventHandler(this.button_set_max_interrupt_Click));
			this.button_sercans_set_phase_0 = NewButton("button_sercans_set_phase_0", "Фаза 0", new System.EventHandler(this.button_sercans_set_phase_0_Click));
			this.button_sercans_set_phase_1 = NewButton("button_sercans_set_phase_1", "Фаза 1", new System.EventHandler(this.button_sercans_set_phase_1_Click));
			this.button_sercans_set_phase_2 = NewButton("button_sercans_set_phase_2", "Фаза 2", new System.EventHandler(this.button_sercans_set_phase_2_Click));
			this.button_sercans_set_phase_3 = NewButton("button_sercans_set_phase_3", "Фаза 3", new System.EventHandler(this.button_sercans_set_phase_3_Click));
			this.button_sercans_set_phase_4 = NewButton("button_sercans_set_phase_4", "Фаза 4", new System.EventHandler(this.button_sercans_set_phase_4_Click));
			this.button_sercans_clear_error = NewButton("button_sercans_clear_error", "Сброс ошибки", new System.EventHandler(this.button_sercans_clear_error_Click));
			this.button_sercans_clear_all_errors = NewButton("button_sercans_clear_all_errors", "Сброс всех ошибок", new System.EventHandler(this.button_sercans_clear_all_errors_Click));
			this.button_store_sercans_params = NewButton("button_store_sercans_params", "Сохранить параметры", new System.EventHandler(this.button_store_sercans_params_Click));
			this.button_sercans_reinit_drives = NewButton("button_sercans_reinit_drives", "Переинит. приводов", new System.EventHandler(this.button_sercans_reinit_drives_Click));
			this.button_sercans_dr_to_PM = NewButton("button_sercans_dr_to_PM", "Приводы в PM", new System.EventHandler(this.button_sercans_dr_to_PM_Click));
			this.button_sercans_dr_to_OM = NewButton("button_sercans_dr_to_OM", "Приводы в OM", new System.EventHandler(this.button_sercans_dr_to_OM_Click));
			this.button_sercos_dr_act = NewButton("button_sercos_dr_act", "Активировать", new System.EventHandler(this.button_sercos_dr_act_Click));
			this.button_sercos_dr_deact = NewButton("button_sercos_dr_deact", "Деактивировать", new System.EventHandler(this.button_sercos_dr_deact_Click));
			this.button_sercos_dr_en = NewButton("button_sercos_dr_en", "Разрешить", new System.EventHandler(this.button_sercos_dr_en_Click));
			this.button_sercos_dr_dis = NewButton("button_sercos_dr_dis", "Запретить", new System.EventHandler(this.button_sercos_dr_dis_Click));
			this.button_sercos_test_0 = NewButton("button_sercos_test_0", "Стоп приводов", new System.EventHandler(this.button_sercos_test_0_Click));
			this.button_sercos_test_1 = NewButton("button_sercos_test_1", "Скорость приводов", new System.EventHandler(this.button_sercos_test_1_Click));
			this.numericUpDownSercos = NewNumeric("numericUpDownSercos", 0, 0x3FFFFF, 0, 90);
			this.numericUpDownSercos.Hexadecimal = true;
			this.numericUpDownSercos.ValueChanged += new System.EventHandler(this.numericUpDownSercos_ValueChanged);
			this.button_SercosSetMemAddress = NewButton("button_SercosSetMemAddress", "Показать", new System.EventHandler(this.button_SercosSetMemAddress_Click));
			this.button_sercos_address_syschan_read = NewButton("button_sercos_address_syschan_read", "Сист. канал", new System.EventHandler(this.button_sercos_address_syschan_read_Click));
			this.button_sercos_address_hmi_reqv = NewButton("button_sercos_address_hmi_reqv", "HMI запрос", new System.EventHandler(this.button_sercos_address_hmi_reqv_Click));
			this.button_sercos_address_hmi_resp = NewButton("button_sercos_address_hmi_resp", "HMI ответ", new System.EventHandler(this.button_sercos_address_hmi_resp_Click));
			this.button_sercos_address_diagn = NewButton("button_sercos_address_diagn", "Диагностика", new System.EventHandler(this.button_sercos_address_diagn_Click));
			this.numericUpDown_conn_index = NewNumeric("numericUpDown_conn_index", 0, 254, 0, 60);
			this.numericUpDown_conn_index.ValueChanged += new System.EventHandler(this.numericUpDown_conn_index_ValueChanged);
			this.button_sercos_address_connection = NewButton("button_sercos_address_connection", "Соединение", new System.EventHandler(this.button_sercos_address_connection_Click));
			this.button_param_type = NewButton("button_param_type", "S", new System.EventHandler(this.button_param_type_Click));
			this.numericUpDown_param_set = NewNumeric("numericUpDown_param_set", 0, 7, 0, 45);
			this.numericUpDown_param_num = NewNumeric("numericUpDown_param_num", 0, 4095, 0, 60);
			this.numericUpDown_structInstance = NewNumeric("numericUpDown_structInstance", 0, 255, 0, 50);
			this.numericUpDown_structElement = NewNumeric("numericUpDown_structElement", 0, 255, 0, 50);
			this.numericUpDown_devAddr = NewNumeric("numericUpDown_devAddr", 0, 254, 1, 50);
			this.button_param_read = NewButton("button_param_read", "Читать параметр", new System.EventHandler(this.button_param_read_Click));
			this.button_clear_sercos_output = NewButton("button_clear_sercos_output", "Очистить", new System.EventHandler(this.button_clear_sercos_output_Click));
			this.textBox_SercosInfo = NewTextBox("textBox_SercosInfo", 400, 250, true);
			this.textBox_SercosMemInfo = NewTextBox("textBox_SercosMemInfo", 400, 250, true);
			this.textBoxSercosOutput = NewTextBox("textBoxSercosOutput", 400, 250, true);
			AddFlow(this.tabPage_driver_sercos, new System.Windows.Forms.Control[] {
				this.label_sercos_state, this.textBox_Phase, this.button_sercos_on, this.button_sercos_off, this.button_SercosTest, this.button_set_min_interrupt, this.button_set_at_interrupt, this.button_set_max_interrupt, this.button_sercans_set_phase_0, this.button_sercans_set_phase_1, this.button_sercans_set_phase_2, this.button_sercans_set_phase_3, this.button_sercans_set_phase_4, this.button_sercans_clear_error, this.button_sercans_clear_all_errors, this.button_store_sercans_params, this.button_sercans_reinit_drives, this.button_sercans_dr_to_PM, this.button_sercans_dr_to_OM, this.button_sercos_dr_act, this.button_sercos_dr_deact, this.button_sercos_dr_en, this.button_sercos_dr_dis, this.button_sercos_test_0, this.button_sercos_test_1, NewLabel("", "Смещение", 60), this.numericUpDownSercos, this.button_SercosSetMemAddress, this.button_sercos_address_syschan_read, this.button_sercos_address_hmi_reqv, this.button_sercos_address_hmi_resp, this.button_sercos_address_diagn, NewLabel("", "Соединение", 70), this.numericUpDown_conn_index, this.button_sercos_address_connection, this.button_param_type, NewLabel("", "Сет", 30), this.numericUpDown_param_set, NewLabel("", "Номер", 45), this.numericUpDown_param_num, NewLabel("", "Структ.", 45), this.numericUpDown_structInstance, NewLabel("", "Эл.", 30), this.numericUpDown_structElement, NewLabel("", "Адрес", 40), this.numericUpDown_devAddr, this.button_param_read, this.button_clear_sercos_output, this.textBox_SercosInfo, this.textBox_SercosMemInfo, this.textBoxSercosOutput });

			// Информация о ЧПУ
			this.tabPage_info = NewTabPage("tabPage_info", "Информация");
			this.tabControl1.TabPages.Add(this.tabPage_info);
			this.tabControl_info = new System.Windows.Forms.TabControl();
			this.tabControl_info.Name = "tabControl_info";
			this.tabControl_info.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_info.Controls.Add(this.tabControl_info);
			this.tabPage_info_clients = NewTabPage("tabPage_info_clients", "Клиенты");
			this.tabControl_info.TabPages.Add(this.tabPage_info_clients);
			this.treeView_Info = new System.Windows.Forms.TreeView();
			this.treeView_Info.Name = "treeView_Info";
			this.treeView_Info.Size = new System.Drawing.Size(400, 400);
			this.clnCtrl1 = new ClnCtrl();
			this.clnCtrl1.Name = "clnCtrl1";
			this.clnCtrl1.Size = new System.Drawing.Size(650, 220);
			this.miscServerInfoControlLab1 = new MiscServerInfoControlLab();
			this.miscServerInfoControlLab1.Name = "miscServerInfoControlLab1";
			this.miscServerInfoControlLab1.Size = new System.Drawing.Size(400, 220);
			this.labNcUsageControl1 = new LabNcUsageControlHor();
			this.labNcUsageControl1.Name = "labNcUsageControl1";
			this.labNcUsageControl1.Size = new System.Drawing.Size(400, 60);
			this.labNcUsageControlVert1 = new LabNcUsageControlVert();
			this.labNcUsageControlVert1.Name = "labNcUsageControlVert1";
			this.labNcUsageControlVert1.Size = new System.Drawing.Size(100, 220);
			this.actEwiControl1 = new ActEwiControl();
			this.actEwiControl1.Name = "actEwiControl1";
			this.actEwiControl1.Size = new System.Drawing.Size(750, 220);
			this.labMsgControl1 = new LabMsgControl();
			this.labMsgControl1.Name = "labMsgControl1";
			this.labMsgControl1.Size = new System.Drawing.Size(650, 220);
			AddFlow(this.tabPage_info_clients, new System.Windows.Forms.Control[] {
				this.clnCtrl1, this.treeView_Info, this.miscServerInfoControlLab1, this.labNcUsageControl1, this.labNcUsageControlVert1, this.actEwiControl1, this.labMsgControl1 });
			this.tabPage_info_devices = NewTabPage("tabPage_info_devices", "Устройства");
			this.tabControl_info.TabPages.Add(this.tabPage_info_devices);
			this.propertyGrid_devices = NewPropertyGrid("propertyGrid_devices", 400, 450);
			this.propertyGrid_handlers = NewPropertyGrid("propertyGrid_handlers", 400, 450);
			this.outerInfoControl1 = new OuterInfoControl();
			this.outerInfoControl1.Name = "outerInfoControl1";
			this.outerInfoControl1.Size = new System.Drawing.Size(400, 220);
			AddFlow(this.tabPage_info_devices, new System.Windows.Forms.Control[] {
				this.propertyGrid_devices, this.propertyGrid_handlers, this.outerInfoControl1 });
			this.tabPage_info_hours = NewTabPage("tabPage_info_hours", "Наработка");
			this.tabControl_info.TabPages.Add(this.tabPage_info_hours);
			this.labNcHours1 = new LabNcHours();
			this.labNcHours1.Name = "labNcHours1";
			this.labNcHours1.Size = new System.Drawing.Size(400, 300);
			this.labNcHours1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_info_hours.Controls.Add(this.labNcHours1);

			// Настройки: машинные параметры, кинематика, датчики, таймауты, EtherCAT, ввод/вывод
			this.tabPage_settings = NewTabPage("tabPage_settings", "Настройки");
			this.tabControl1.TabPages.Add(this.tabPage_settings);
			this.tabControl_settings = new System.Windows.Forms.TabControl();
			this.tabControl_settings.Name = "tabControl_settings";
			this.tabControl_settings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_settings.Controls.Add(this.tabControl_settings);
			this.tabPage_settings_main = NewTabPage("tabPage_settings_main", "Параметры");
			this.tabControl_settings.TabPages.Add(this.tabPage_settings_main);
			this.button_showMachParam = NewButton("button_showMachParam", "Маш. параметры...", new System.EventHandler(this.button_showMachParam_Click));
			this.button_show_kinematic = NewButton("button_show_kinematic", "Кинематика...", new System.EventHandler(this.button_show_kinematic_Click));
			this.button_show_sensors_form = NewButton("button_show_sensors_form", "Датчики...", new System.EventHandler(this.button_show_sensors_form_Click));
			this.button_show_IO_cfg = NewButton("button_show_IO_cfg", "Ввод/вывод...", new System.EventHandler(this.button_show_IO_cfg_Click));
			this.button_show_cpm_form = NewButton("button_show_cpm_form", "Общая память ПЛК...", new System.EventHandler(this.button_show_cpm_form_Click));
			this.button_show_dbg_MP = NewButton("button_show_dbg_MP", "Отладочные МП...", new System.EventHandler(this.button_show_dbg_MP_Click));
			this.button_show_tooltable = NewButton("button_show_tooltable", "Инструменты", new System.EventHandler(this.button_show_tooltable_Click));
			this.button_show_compenstable = NewButton("button_show_compenstable", "Компенсации", new System.EventHandler(this.button_show_compenstable_Click));
			this.ncSettingsControl1 = new NcSettingsControl();
			this.ncSettingsControl1.Name = "ncSettingsControl1";
			this.ncSettingsControl1.Size = new System.Drawing.Size(600, 500);
			AddFlow(this.tabPage_settings_main, new System.Windows.Forms.Control[] {
				this.button_showMachParam, this.button_show_kinematic, this.button_show_sensors_form, this.button_show_IO_cfg, this.button_show_cpm_form, this.button_show_dbg_MP, this.button_show_tooltable, this.button_show_compenstable, this.ncSettingsControl1 });
			this.tabPage_settings_sensors = NewTabPage("tabPage_settings_sensors", "Датчики");
			this.tabControl_settings.TabPages.Add(this.tabPage_settings_sensors);
			this.labSensorControl1 = new LabSensorControl();
			this.labSensorControl1.Name = "labSensorControl1";
			this.labSensorControl1.Size = new System.Drawing.Size(400, 300);
			this.labSensorControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_settings_sensors.Controls.Add(this.labSensorControl1);
			this.tabPage_settings_timeouts = NewTabPage("tabPage_settings_timeouts", "Таймауты");
			this.tabControl_settings.TabPages.Add(this.tabPage_settings_timeouts);
			this.propertyGrid_timeouts = NewPropertyGrid("propertyGrid_timeouts", 400, 300);
			this.propertyGrid_timeouts.SelectedObject = new TimeoutsHolder();
			this.propertyGrid_timeouts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_settings_timeouts.Controls.Add(this.propertyGrid_timeouts);
			this.tabPage_settings_ecat = NewTabPage("tabPage_settings_ecat", "EtherCAT");
			this.tabControl_settings.TabPages.Add(this.tabPage_settings_ecat);
			this.labEcatControl1 = new LabEcatControl();
			this.labEcatControl1.Name = "labEcatControl1";
			this.labEcatControl1.Size = new System.Drawing.Size(400, 300);
			this.labEcatControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_settings_ecat.Controls.Add(this.labEcatControl1);
			this.tabPage_settings_io = NewTabPage("tabPage_settings_io", "Ввод/вывод");
			this.tabControl_settings.TabPages.Add(this.tabPage_settings_io);
			this.ioConfigControl1 = new IoConfigControl();
			this.ioConfigControl1.Name = "ioConfigControl1";
			this.ioConfigControl1.Size = new System.Drawing.Size(400, 300);
			this.ioConfigControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_settings_io.Controls.Add(this.ioConfigControl1);
			this.tabPage_settings_mp_diff = NewTabPage("tabPage_settings_mp_diff", "Сравнение МП");
			this.tabControl_settings.TabPages.Add(this.tabPage_settings_mp_diff);
			this.mpDiffControl1 = new MpDiffControl();
			this.mpDiffControl1.Name = "mpDiffControl1";
			this.mpDiffControl1.Size = new System.Drawing.Size(400, 300);
			this.mpDiffControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_settings_mp_diff.Controls.Add(this.mpDiffControl1);
			this.tabPage_settings_exp_imp = NewTabPage("tabPage_settings_exp_imp", "Все настройки");
			this.tabControl_settings.TabPages.Add(this.tabPage_settings_exp_imp);
			this.labExpImpControl1 = new LabExpImpControl();
			this.labExpImpControl1.Name = "labExpImpControl1";
			this.labExpImpControl1.Size = new System.Drawing.Size(400, 300);
			this.labExpImpControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage_settings_exp_imp.Controls.Add(this.labExpImpControl1);

			// Тесты: время цикла, сообщения, измерения, файлы, X data, диагностика
			this.tabPage_test = NewTabPage("tabPage_test", "Тесты");
			this.tabControl1.TabPages.Add(this.tabPage_test);
			this.button_TestFileSyst = NewButton("button_TestFileSyst", "Файл в ЧПУ и обратно...", new System.EventHandler(this.button_TestFileSyst_Click));
			this.numericUpDown_TestFileSize = NewNumeric("numericUpDown_TestFileSize", 0.1M, 100, 1, 60);
			this.numericUpDown_TestFileSize.DecimalPlaces = 1;
			this.textBox_NcAutoTestFileName = NewTextBox("textBox_NcAutoTestFileName", 150, 0, false);
			this.textBox_NcAutoTestFileName.Text = PcNcConstants.RootDirName_C + "/autotest.bin";
			this.button_auto_test_fs_1 = NewButton("button_auto_test_fs_1", "Тест передачи файлов", new System.EventHandler(this.button_auto_test_fs_1_Click));
			this.button_testXdata = NewButton("button_testXdata", "X data", new System.EventHandler(this.button_testXdata_Click));
			this.button_ExDiagStart = NewButton("button_ExDiagStart", "Старт расш. диагн.", new System.EventHandler(this.button_ExDiagStart_Click));
			this.button_testExtDiag = NewButton("button_testExtDiag", "X data расш. диагн.", new System.EventHandler(this.button_testExtDiag_Click));
			this.button_ShowExDiagForm = NewButton("button_ShowExDiagForm", "Расш. диагностика...", new System.EventHandler(this.button_ShowExDiagForm_Click));
			this.button_UserDiag = NewButton("button_UserDiag", "Польз. измерение", new System.EventHandler(this.button_UserDiag_Click));
			this.button_circle_diag = NewButton("button_circle_diag", "Круговая диаграмма...", new System.EventHandler(this.button_circle_diag_Click));
			this.button_test_io = NewButton("button_test_io", "Тест выходов", new System.EventHandler(this.button_test_io_Click));
			this.cycleTimeTestControl1 = new CycleTimeTestControl();
			this.cycleTimeTestControl1.Name = "cycleTimeTestControl1";
			this.cycleTimeTestControl1.Size = new System.Drawing.Size(650, 420);
			this.messageTestControl1 = new MessageTestControl();
			this.messageTestControl1.Name = "messageTestControl1";
			this.messageTestControl1.Size = new System.Drawing.Size(550, 320);
			this.measControl1 = new DravoTra.MeasControl();
			this.measControl1.Name = "measControl1";
			this.measControl1.Size = new System.Drawing.Size(650, 420);
			AddFlow(this.tabPage_test, new System.Windows.Forms.Control[] {
				this.button_TestFileSyst, NewLabel("", "Размер, МБ", 70), this.numericUpDown_TestFileSize, this.textBox_NcAutoTestFileName, this.button_auto_test_fs_1, this.button_testXdata, this.button_ExDiagStart, this.button_testExtDiag, this.button_ShowExDiagForm, this.button_UserDiag, this.button_circle_diag, this.button_test_io, this.cycleTimeTestControl1, this.messageTestControl1, this.measControl1 });

			// Разное: заметки, журналы, панели, таблица программ
			this.tabPage_other = NewTabPage("tabPage_other", "Разное");
			this.tabControl1.TabPages.Add(this.tabPage_other);
			this.labNotesControl1 = new LabNotesControl();
			this.labNotesControl1.Name = "labNotesControl1";
			this.labNotesControl1.Size = new System.Drawing.Size(550, 420);
			this.labLogControl1 = new LabLogControl();
			this.labLogControl1.Name = "labLogControl1";
			this.labLogControl1.Size = new System.Drawing.Size(650, 420);
			this.labPanelsControl1 = new LabPanelsControl();
			this.labPanelsControl1.Name = "labPanelsControl1";
			this.labPanelsControl1.Size = new System.Drawing.Size(450, 200);
			this.progTableControl1 = new ProgTableControl();
			this.progTableControl1.Name = "progTableControl1";
			this.progTableControl1.Size = new System.Drawing.Size(550, 320);
			AddFlow(this.tabPage_other, new System.Windows.Forms.Control[] {
				this.labNotesControl1, this.labLogControl1, this.labPanelsControl1, this.progTableControl1 });

			// Переменные и общая память ПЛК
			this.tabPage_var_cplcm = NewTabPage("tabPage_var_cplcm", "CPLCM");
			this.tabControl1.TabPages.Add(this.tabPage_var_cplcm);
			this.treeView_vars = new System.Windows.Forms.TreeView();
			this.treeView_vars.Name = "treeView_vars";
			this.treeView_vars.Size = new System.Drawing.Size(300, 450);
			this.treeView_vars.MouseClick += new System.Windows.Forms.MouseEventHandler(this.treeView_vars_MouseClick);
			this.commonPlcMemControl1 = new CommonPlcMemControl();
			this.commonPlcMemControl1.Name = "commonPlcMemControl1";
			this.commonPlcMemControl1.Size = new System.Drawing.Size(750, 450);
			this.varViewControl1 = new VarViewControl();
			this.varViewControl1.Name = "varViewControl1";
			this.varViewControl1.Size = new System.Drawing.Size(500, 450);
			this.labCplmTestControl1 = new LabCplmTestControl();
			this.labCplmTestControl1.Name = "labCplmTestControl1";
			this.labCplmTestControl1.Size = new System.Drawing.Size(750, 55);
			AddFlow(this.tabPage_var_cplcm, new System.Windows.Forms.Control[] {
				this.treeView_vars, this.commonPlcMemControl1, this.varViewControl1, this.labCplmTestControl1 });

			// Таймер вывода и окно
			this.timer_GUI_refresh = new System.Windows.Forms.Timer(this.components);
			this.timer_GUI_refresh.Interval = 200;
			this.timer_GUI_refresh.Tick += new System.EventHandler(this.timer_GUI_refresh_Tick);
			this.timer_GUI_refresh.Enabled = true;

			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.panel_output);
			this.Controls.Add(this.flowLayoutPanel_top);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(1240, 900);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Form1";
			this.Text = "Тест NC сервера";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Activated += new System.EventHandler(this.Form1_Activated);
			this.Deactivate += new System.EventHandler(this.Form1_Deactivate);
			this.Enter += new System.EventHandler(this.Form1_Enter);
			this.Leave += new System.EventHandler(this.Form1_Leave);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyUp);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button NewButton(string name, string text, System.EventHandler click)
		{
			System.Windows.Forms.Button b = new System.Windows.Forms.Button();
			b.Name = name;
			b.Text = text;
			b.AutoSize = true;
			b.Click += click;
			return b;
		}

		private System.Windows.Forms.CheckBox NewCheckBox(string name, string text)
		{
			System.Windows.Forms.CheckBox c = new System.Windows.Forms.CheckBox();
			c.Name = name;
			c.Text = text;
			c.AutoSize = true;
			return c;
		}

		private System.Windows.Forms.NumericUpDown NewNumeric(string name, decimal min, decimal max, decimal value, int width)
		{
			System.Windows.Forms.NumericUpDown n = new System.Windows.Forms.NumericUpDown();
			n.Name = name;
			n.Minimum = min;
			n.Maximum = max;
			n.Value = value;
			n.Width = width;
			return n;
		}

		private System.Windows.Forms.TextBox NewTextBox(string name, int width, int height, bool readOnly)
		{
			System.Windows.Forms.TextBox t = new System.Windows.Forms.TextBox();
			t.Name = name;
			t.ReadOnly = readOnly;
			if (height > 0)
			{
				t.Multiline = true;
				t.ScrollBars = System.Windows.Forms.ScrollBars.Both;
				t.WordWrap = false;
				t.Height = height;
			}
			t.Width = width;
			return t;
		}

		private System.Windows.Forms.Label NewLabel(string name, string text, int width)
		{
			System.Windows.Forms.Label l = new System.Windows.Forms.Label();
			l.Name = name;
			l.Text = text;
			l.Width = width;
			l.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			return l;
		}

		private System.Windows.Forms.ComboBox NewComboBox(string name, int width, System.Windows.Forms.ComboBoxStyle style)
		{
			System.Windows.Forms.ComboBox c = new System.Windows.Forms.ComboBox();
			c.Name = name;
			c.Width = width;
			c.DropDownStyle = style;
			return c;
		}

		private System.Windows.Forms.PictureBox NewPictureBox(string name, int width, int height)
		{
			System.Windows.Forms.PictureBox p = new System.Windows.Forms.PictureBox();
			p.Name = name;
			p.Size = new System.Drawing.Size(width, height);
			p.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			return p;
		}

		private System.Windows.Forms.PropertyGrid NewPropertyGrid(string name, int width, int height)
		{
			System.Windows.Forms.PropertyGrid g = new System.Windows.Forms.PropertyGrid();
			g.Name = name;
			g.Size = new System.Drawing.Size(width, height);
			return g;
		}

		private System.Windows.Forms.TabPage NewTabPage(string name, string text)
		{
			System.Windows.Forms.TabPage p = new System.Windows.Forms.TabPage();
			p.Name = name;
			p.Text = text;
			return p;
		}

		private System.Windows.Forms.FlowLayoutPanel NewFlow(string name)
		{
			System.Windows.Forms.FlowLayoutPanel f = new System.Windows.Forms.FlowLayoutPanel();
			f.Name = name;
			f.AutoSize = true;
			f.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			return f;
		}

		/// <summary>
		/// Places the controls one after another, wrapping at the edge, in a scrolling panel that
		/// fills the parent (or, for an autosized panel, in the panel itself).
		/// </summary>
		private void AddFlow(System.Windows.Forms.Control parent, System.Windows.Forms.Control[] controls)
		{
			System.Windows.Forms.FlowLayoutPanel flow = parent as System.Windows.Forms.FlowLayoutPanel;
			if (flow == null)
			{
				flow = new System.Windows.Forms.FlowLayoutPanel();
				flow.Dock = System.Windows.Forms.DockStyle.Fill;
				flow.AutoScroll = true;
				parent.Controls.Add(flow);
			}
			flow.Controls.AddRange(controls);
		}
	}
}
