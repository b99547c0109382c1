/*
 * Shows the controller's machine parameters in one MachParamControl and drives it from the
 * function and standard button panels. The screen has two states. In Base, the function buttons
 * apply, load, save, re-read from the NC, copy and paste the parameters. In Advanced, they open
 * related parameter screens. _State picks both the labels drawn in UpdatePanels and the handler
 * used by OnFPanelButtonClicked. InitControl stores the server and returns Error_no_data unless
 * its machine parameters hold valid data; OnShowUserScreen later refreshes those parameters and
 * links the control to the server.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
	/// <summary>
	/// Пользовательский экран машинных параметров.
	/// </summary>
	public class MachParamScreen : BaseUserScreen
	{
		#region Перечисления

		/// <summary>
		/// Состояния экрана параметров.
		/// </summary>
		private enum MachParamScreenStates
		{
			/// <summary>
			/// Базовый.
			/// </summary>
			Base,
            /// <summary>
            /// Расширенный.
            /// </summary>
            Advanced
		}

		#endregion Перечисления
        /// <summary>
		/// Состояние.
		/// </summary>
		MachParamScreenStates _State;
        /// <summary>
		/// Необходимая переменная конструктора.
		/// </summary>
		private IContainer components = null;
		/// <summary>
		/// Parameter editor: it is the focus target, the child control registered in InitControl
		/// and the receiver of keys from the standard panel.
		/// </summary>
		private DravoTra.MachParamControl machParamControl1;
        /// <summary>
		/// Конструктор пользовательского экрана.
		/// </summary>
		public MachParamScreen()
		{
			//
			// Обязательный вызов для поддержки конструктора форм Windows
			//
			InitializeComponent();

			// Clears two base-class flags; the last function button is labelled and handled by
			// this screen as its return button.
			StandartLastButton = false;
			ShowLogButton = false;
			// The same control that OnShowUserScreen selects when the screen is shown.
			_CatchFocusControl = machParamControl1;
			// Every change of the control's modified flag repaints the panels, so the asterisks on
			// Apply and Return follow it.
			machParamControl1.ModifiedChanged += new EventHandler(machParamControl1_ModifiedChanged);
			// Global settings changes are pushed into this screen and its control through the
			// handler below.
			Singleton<ScreenManager>.Instance.SettingsContainer.eventSettingsChanged += new SettingsChanged(SettingsContainer_eventSettingsChanged);
		}

		private void SettingsContainer_eventSettingsChanged()
		{
			// Takes the current settings from the shared ScreenManager, the same source
			// OnShowUserScreen uses.
			UpdateInterfaceSettings(Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings);
			this.Refresh();
		}
        /// <summary>
		/// Обновить настройки.
		/// </summary>
		/// <param name="interfaceSettings">Настройки.</param>
		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			// Base settings go first, then the same settings go to the hosted control.
			base.UpdateInterfaceSettings(interfaceSettings);
			this.machParamControl1.UpdateInterfaceSettings(interfaceSettings);
		}

		private void machParamControl1_ModifiedChanged(object sender, EventArgs e)
		{
			UpdatePanels();
		}

		/// <summary>
		/// Установить управление.
		/// </summary>
		/// <param name="server">Входное управление.</param>
		/// <param name="activate">Причина программной активации.</param>
		/// <returns>Признак успешной установки.</returns>
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			base.InitControl(server, activate);
			this._Server = server;
			// Fails when there is no server, no parameter object, or its data is not valid;
			// _Server is still assigned in that case, but the control is not registered.
			if (null == _Server || null == _Server.MachParams || !_Server.MachParams.AreDataValid)
				return ErrorCodes.Error_no_data;
			_ChildControls.Add(machParamControl1);
			return ErrorCodes.NoError;
		}
        /// <summary>
		/// Обновление панелей и экранных элементов.
		/// </summary>
		/// <param name="fPanel">Функциональная панель</param>
		/// <param name="mPanel">Модальная панель</param>
		/// <param name="sPanel">Стандартная панель</param>
		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			// Base puts the editing commands on buttons 0 to 5 and '>>' on the second-to-last
			// button; Advanced puts links to the related screens on buttons 0, 1, 2, 4 and 5.
			if (_State == MachParamScreenStates.Base)//если основной
			{
				// An asterisk marks unapplied edits, e.g. "Применить*" while IsModified is true.
				fPanel.Buttons[0].ButtonText = machParamControl1.IsModified ? "Применить*" : "Применить";
				fPanel.Buttons[1].ButtonText = "Загрузить...";
				fPanel.Buttons[2].ButtonText = "Сохранить...";
				fPanel.Buttons[3].ButtonText = "Загрузить из ЧПУ";
				fPanel.Buttons[4].ButtonText = "Копировать";
				fPanel.Buttons[5].ButtonText = "Вставить";
				// The index is counted from the end, so with eight buttons '>>' goes on index 6
				// and Return on index 7.
				fPanel.Buttons[fPanel.Buttons.Length - 2].ButtonText = ">>";
			}
			else
			{
                fPanel.Buttons[0].ButtonText = "Параметры кинематики";
                fPanel.Buttons[1].ButtonText = "Таблицы компенсаций";
                fPanel.Buttons[2].ButtonText = "Датчики";
				// Button 3 gets no label in this state and has no case in
				// AdvancedOnFPanelButtonClicked.
				fPanel.Buttons[4].ButtonText = "Конфигурация М-команд";
				fPanel.Buttons[5].ButtonText = "Домашние позиции";
			}
			// The last button is Return in both states: in Base it leaves the screen, in Advanced
			// it goes back to Base.
			fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = machParamControl1.IsModified ? "Возврат*" : "Возврат";

			//с-панель
			ButtonHelpers.FillStandartSButtons(sPanel, true, false);
            // Relabels button 7 after the helper fills the panel; OnSPanelButtonClicked handles
            // index 7 itself.
            sPanel.Buttons[7].ButtonText = "Перезапуск\nядра ЧПУ";
		}
		/// <summary>
		/// Событие при нажатии функциональной кнопки
		/// </summary>
		/// <param name="button">Кнопка</param>
		private void BaseOnFPanelButtonClicked(IPCNCButton button)
		{
            // Case numbers match the Base labels set in UpdatePanels.
            switch (button.Index)
            {
                //применить
                case 0:
                    machParamControl1.Write();
                    break;
                //загрузить
                case 1:
                    using (OpenFileDialog dlg = new OpenFileDialog())
                    {
                        // The filter lists XML first and binary second, so FilterIndex 1 means
                        // *.mch_xml and 2 means *.mch_bin.
                        dlg.Filter = "Файлы машинных параметров (*.mch_xml)|*.mch_xml| Файлы машинных параметров (*.mch_bin)|*.mch_bin";
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            if (dlg.FilterIndex == 2)
                            {
                                // Binary files are read by MachParams.Load, which reports success
                                // as a bool.
                                if (_Server.MachParams.Load(dlg.FileName))
                                {
                                    machParamControl1.UpdateValues();
                                    // When ConfirmToApplyLoadedMachParams is set, the loaded
                                    // values are only marked through InvalidateParams for the user
                                    // to apply; otherwise they are written at once.
                                    if (_ScreenManager.SettingsContainer.LayoutSettings.ConfirmToApplyLoadedMachParams)
                                    {
                                        machParamControl1.InvalidateParams();
                                    }
                                    else
                                    {
                                        machParamControl1.Write();
                                    }
                                    PCNCMessageBox.Show("Машинные параметры загружены успешно! Примените их и перезагрузите систему, после этого параметры вступят в силу.");
                                }
                                else
                                {
                                    PCNCMessageBox.Show("Ошибка при загрузке машинных параметров");
                                }
                            }
                            else
                            {
                                // XML files are checked first: the file must contain the text
                                // Property Name="Version" Value="…" with the loaded parameters'
                                // version, e.g. version 5 gives Property Name="Version" Value="5".
                                var version = _Server.MachParams.DataHolder.Global.Version;
                                var strVersion = "Property Name=\"Version\" Value=\"" + version + "\"";
                                if (!PcNcSaveLoad.CheckFile(dlg.FileName, strVersion))
                                {
                                    PCNCMessageBox.Show("Версии машинных параметров не совпадают!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    // A version mismatch leaves the handler at once, so nothing is
                                    // loaded.
                                    return;
                                }
                                // LoadXml reads into the server's DataHolder; the success path
                                // then mirrors the binary branch.
                                if (PcNcSaveLoad.LoadXml(_Server.MachParams.DataHolder, dlg.FileName))
                                {
                                    machParamControl1.UpdateValues();
                                    if (_ScreenManager.SettingsContainer.LayoutSettings.ConfirmToApplyLoadedMachParams)
                                    {
                                        machParamControl1.InvalidateParams();
                                    }
                                    else
                                    {
                                        machParamControl1.Write();
                                    }
                                    PCNCMessageBox.Show("Машинные параметры загружены успешно! Примените их и перезагрузите систему, после этого параметры вступят в силу.");
                                }
                                else
                                {
                                    PCNCMessageBox.Show("Ошибка при загрузке машинных параметров");
                                }
                            }    
                        }
                    }
                    break;
                //сохранить
                case 2:
                    // Write runs before the dialog opens, so it happens even when saving is
                    // cancelled.
                    machParamControl1.Write();
                    using (SaveFileDialog dlg = new SaveFileDialog())
                    {
                        dlg.Filter = "Файлы машинных параметров (*.mch_xml)|*.mch_xml| Файлы машинных параметров (*.mch_bin)|*.mch_bin";
                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            // Index 2 saves binary through SaveAs; any other index saves XML from
                            // DataHolder.
                            if (dlg.FilterIndex == 2)
                            {
                                _Server.MachParams.SaveAs(dlg.FileName);
                            }
                            else
                            {
                                PcNcSaveLoad.SaveXml(_Server.MachParams.DataHolder, dlg.FileName, false);
                            }
                        }
                    }
                    break;
                //из чпу
                case 3:
                    // Re-reading from the NC drops unapplied edits, so ResetParams runs without
                    // asking only when nothing is modified; answering No keeps the edits.
                    if (machParamControl1.IsModified)
                    {
                        if (PCNCMessageBox.Show("Машинные параметры были изменены, но не применены. Загрузка параметров из станка приведет к потере изменений! Продолжить?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            machParamControl1.ResetParams();
                        }
                    }
                    else
                    {
                        machParamControl1.ResetParams();
                    }
                    break;
                //копировать
                case 4:
                    machParamControl1.Copy();
                    break;
                //вставить
                case 5:
                    machParamControl1.Paste();
                    break;
            }
			// These buttons are found by their position from the end after the switch, so they
			// follow the panel length rather than fixed cases.
			if (button.Index == button.ParentPanel.Buttons.Length - 2)
			{
				// Switching to Advanced changes only the state and the labels; nothing is written.
				_State = MachParamScreenStates.Advanced;
				UpdatePanels();
			}
			if (button.Index == button.ParentPanel.Buttons.Length - 1)
			{
				// Close runs whichever answer is given to the apply prompt.
				ConfirmScreenExit();
				Close();
			}
		}
		/// <summary>
		/// Процедура проверки на изменение параметров при выходе с экрана.
		/// </summary>
		private void ConfirmScreenExit()
		{
			// Does nothing when there are no edits; answering No leaves them unwritten, and
			// callers go on to leave the screen anyway.
			if (machParamControl1.IsModified)
			{
				if (DialogResult.Yes == PCNCMessageBox.Show("Применить внесённые изменения?", MessageBoxButtons.YesNo))
				{
					machParamControl1.Write();
				}
			}
		}
		/// <summary>
		/// Событие при нажатии функциональной кнопки
		/// </summary>
		/// <param name="button">Кнопка</param>
		private void AdvancedOnFPanelButtonClicked(IPCNCButton button)
		{
            switch (button.Index)
            {
                //Параметры кинематики
                case 0:
                    // Each link first offers to apply pending edits, then opens the target through
                    // NewPersistentScreen with true as its second argument.
                    ConfirmScreenExit();
                    _ScreenManager.NewPersistentScreen(typeof(PCNCUserScreens.KinematicSettingsScreen), true);
                    break;
                //Таблицы компенсации
                case 1:
                    ConfirmScreenExit();
                    _ScreenManager.NewPersistentScreen(typeof(PCNCUserScreens.CompensationTableScreen), true);
                    break;
                //Датчики
                case 2:
                    ConfirmScreenExit();
                    _ScreenManager.NewPersistentScreen(typeof(PCNCUserScreens.SensorsScreen), true);
                    break;
                //Конфигурация М-команд
                case 4:
                    ConfirmScreenExit();
                    _ScreenManager.NewPersistentScreen(typeof(PCNCUserScreens.PlcConfigScreen), true);
                    break;
                //Домашние позиции
                case 5:
                    ConfirmScreenExit();
                    _ScreenManager.NewPersistentScreen(typeof(PCNCUserScreens.HomePositionsScreen), true);
                    break;
            }
			// In Advanced, the last button returns to Base instead of closing the screen.
			if (button.Index == button.ParentPanel.Buttons.Length - 1)
			{
				_State = MachParamScreenStates.Base;
				UpdatePanels();
			}
		}
		/// <summary>
		/// Событие при нажатии функциональной кнопки
		/// </summary>
		/// <param name="button">Кнопка</param>
		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			// Routes the click by the current state, so the same index means a different command
			// in each state.
			if (_State == MachParamScreenStates.Base)
			{
				BaseOnFPanelButtonClicked(button);
			}
			else
			{
				AdvancedOnFPanelButtonClicked(button);
			}
		}
        /// <summary>
        /// Событие при нажатии стандартной кнопки
        /// </summary>
        /// <param name="button">Кнопка</param>
        public override void OnSPanelButtonClicked(IPCNCButton button)
		{
            // Button 7 bypasses the standard helper and requests a soft reset through NcExit; the
            // return keeps the helper from also handling it.
            if (button.Index == 7)
            {
                _Server.NcFunctions.NcExit(NcExitCodes.NcExit_SoftReset);
                return;
            }
            string keys;
			// The other standard buttons are turned into a key string by the helper, which is
			// forwarded to the parameter control only when the helper returns true.
			if (ButtonHelpers.OnStandartSButtonClicked(button, out keys))
			{
				machParamControl1.SendKeysToControl(keys);
			}
		}
        /// <summary>
        /// Событие об отображении пользовательского экрана
        /// </summary>
        public override void OnShowUserScreen()
		{
			// While ScreenManager reports an open dialog, the parameters are neither refreshed nor
			// relinked.
			if (_ScreenManager.DialogShowed) return;
			UpdateInterfaceSettings(Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings);
            // Relies on InitControl having set a server with parameters, since _Server is used
            // without a check. Update runs before Link, so the control is linked to freshly
            // updated parameters.
            _Server.MachParams.Update();
			machParamControl1.Link(_Server);
            machParamControl1.Select();
		}
        /// <summary>
		/// Очистка используемых ресурсов.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; the rest is left to the base class.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Windows Form Designer generated code
		/// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
            this.machParamControl1 = new DravoTra.MachParamControl();
            this.SuspendLayout();
            // 
            // machParamControl1
            // 
            this.machParamControl1.Active = false;
            this.machParamControl1.BackColor = System.Drawing.SystemColors.Control;
            this.machParamControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.machParamControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.machParamControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.machParamControl1.ControlFontLargeSize = 1.25F;
            this.machParamControl1.ControlFontSmallSize = 0.75F;
            this.machParamControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.machParamControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.machParamControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.machParamControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.machParamControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.machParamControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.machParamControl1.HeaderFont = null;
            this.machParamControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.machParamControl1.Location = new System.Drawing.Point(1, 1);
            this.machParamControl1.Name = "machParamControl1";
            this.machParamControl1.Size = new System.Drawing.Size(513, 359);
            this.machParamControl1.TabIndex = 0;
            this.machParamControl1.TabStop = false;
            // 
            // MachParamScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.machParamControl1);
            this.Name = "MachParamScreen";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(515, 361);
            this.ResumeLayout(false);

		}
		#endregion
    }
}
