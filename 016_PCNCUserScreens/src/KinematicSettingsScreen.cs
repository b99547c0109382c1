/*
 * Hosts a kinematics parameter editor as a CNC user screen and maps the function-panel and
 * side-panel soft keys onto it. The embedded control does the loading, saving, copying and sending
 * of parameters. This screen picks the operation, shows result messages and tracks unsaved edits
 * in one flag. The control's ModifiedChanged event sets that flag, and a successful Apply clears
 * it. Leaving, by the last function button or through OnBeforeExit, first asks whether to send
 * pending edits to the machine.
 */
namespace PCNCUserScreens
{
    using EvvaVo;
    using DravoTra;
    using PcNcTerminalCommon;
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class KinematicSettingsScreen : BaseUserScreen
    {
        /// <summary>
        /// Set when the editor reports a modification and cleared only after Apply succeeds; it
        /// drives the asterisk captions and the apply prompt on exit.
        /// </summary>
        private bool m_bChanged;
        /// <summary>
        /// InitializeComponent does not assign this container; Dispose disposes it only when it is
        /// non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private KinematicsParamControl kinematicsParamControl;

        public KinematicSettingsScreen()
        {
            this.InitializeComponent();
            this.m_bChanged = false;
            base._CatchFocusControl = this.kinematicsParamControl;
            // Subscribed after InitializeComponent has created the control; from then on each edit
            // marks the screen as changed.
            this.kinematicsParamControl.ModifiedChanged += new EventHandler(this.KinematicsParamControl_ModifiedChanged);
            base.StandartLastButton = false;
        }

        /// <summary>
        /// Marks unsaved changes and requests a panel refresh so the captions can show the new
        /// state.
        /// </summary>
        private void KinematicsParamControl_ModifiedChanged(object sender, EventArgs e)
        {
            this.m_bChanged = true;
            base.UpdatePanels();
        }

        /// <summary>
        /// Initialisation is delegated to the editor with the screen's server and active state, and
        /// its error code is returned unchanged.
        /// </summary>
        protected override ErrorCodes OnInitControl()
        {
            return this.kinematicsParamControl.InitControl(base.Server, base.Active);
        }

        /// <summary>
        /// Indexes 0 to 6 map to editor operations; after the switch, the panel's last button,
        /// whatever its index, also acts as Return.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    // The flag is cleared only on success, so a failed send keeps the asterisk and
                    // the exit prompt.
                    if (!this.kinematicsParamControl.Apply())
                    {
                        PCNCMessageBox.Show("Не удалось отправить настройки на станок");
                    }
                    else
                    {
                        this.m_bChanged = false;
                    }
                    base.UpdatePanels();
                    break;

                case 1:
                    using (OpenFileDialog dialog = new OpenFileDialog())
                    {
                        // FilterIndex is one-based: choosing the second entry gives 2 and selects
                        // the binary format, while index 1 or any other value means XML.
                        dialog.Filter = "Файлы настроек кинематики (*.knm_xml)|*.knm_xml| Файлы настроек кинематики (*.knm_bin)|*.knm_bin";
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            // With FilterIndex 2 only LoadBinary runs, and with 1 only LoadXml
                            // runs; a false result from whichever ran shows the error, and success
                            // does not set the changed flag here.
                            if (((dialog.FilterIndex == 2) && !this.kinematicsParamControl.LoadBinary(dialog.FileName)) || ((dialog.FilterIndex != 2) && !this.kinematicsParamControl.LoadXml(dialog.FileName)))
                            {
                                PCNCMessageBox.Show("Ошибка при загрузке настроек кинематики");
                            }
                            else
                            {
                                PCNCMessageBox.Show("Параметры кинематики загружены успешно! Примените их и перезагрузите систему, после этого параметры вступят в силу.");
                            }
                        }
                        break;
                    }

                case 2:
                    using (SaveFileDialog dialog2 = new SaveFileDialog())
                    {
                        dialog2.Filter = "Файлы настроек кинематики (*.knm_xml)|*.knm_xml| Файлы настроек кинематики (*.knm_bin)|*.knm_bin";
                        // The save runs only after OK, and the same FilterIndex rule picks
                        // SaveBinary for 2 and SaveXml otherwise; a cancelled dialog shows
                        // nothing.
                        if ((dialog2.ShowDialog() == DialogResult.OK) && (!((dialog2.FilterIndex == 2) ? this.kinematicsParamControl.SaveBinary(dialog2.FileName) : this.kinematicsParamControl.SaveXml(dialog2.FileName))))
                        {
                            PCNCMessageBox.Show("Не удалось сохранить настройки кинематики в файл");
                        }
                        break;
                    }

                case 3:
                    // Reloads values from the machine; the changed flag is not touched here.
                    if (!this.kinematicsParamControl.LoadFromKernel())
                    {
                        PCNCMessageBox.Show("Не удалось загрузить настройки кинематики из станка");
                    }
                    break;

                case 4:
                    this.kinematicsParamControl.Copy();
                    break;

                case 5:
                    this.kinematicsParamControl.Paste();
                    break;

                case 6:
                    if (PCNCMessageBox.Show("Настройки кинематики будут обнулены. Продолжить?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        this.kinematicsParamControl.Reset();
                    }
                    break;
            }
            // Compared with the button count, so with 8 buttons index 7 is Return.
            if (button.Index == (button.ParentPanel.Buttons.Length - 1))
            {
                // The prompt appears only when there are unsaved changes, and Apply runs only on
                // Yes; Close follows in every case, including after a failed send.
                if (this.m_bChanged && ((PCNCMessageBox.Show("Применить внесенные изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes) && !this.kinematicsParamControl.Apply()))
                {
                    PCNCMessageBox.Show("Не удалось отправить настройки кинематики в станок");
                }
                base.Close();
            }
        }

        /// <summary>
        /// Does nothing when there is no server or a dialog is already shown; otherwise it
        /// refreshes interface settings and binds the editor to the server data.
        /// </summary>
        public override void OnShowUserScreen()
        {
            if ((base.Server != null) && !base._ScreenManager.DialogShowed)
            {
                this.UpdateInterfaceSettings(Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings);
                if (!this.kinematicsParamControl.LinkToData(base.Server))
                {
                    PCNCMessageBox.Show("Не удалось загрузить настройки кинематики из станка");
                }
            }
        }

        /// <summary>
        /// Side-panel keys are forwarded as SendKeys strings; indexes 2, 3 and any others are
        /// ignored.
        /// </summary>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    this.kinematicsParamControl.SendKeysToControl("{PGUP}");
                    return;

                case 1:
                    this.kinematicsParamControl.SendKeysToControl("{UP}");
                    return;

                case 4:
                    this.kinematicsParamControl.SendKeysToControl("{DOWN}");
                    return;

                case 5:
                    this.kinematicsParamControl.SendKeysToControl("{PGDN}");
                    return;

                case 6:
                    this.kinematicsParamControl.SendKeysToControl("{ENTER}");
                    return;
            }
        }

        /// <summary>
        /// Returns false, keeping the screen open, only when the user chose to apply and the send
        /// failed; declining, or having no changes, lets the exit proceed.
        /// </summary>
        public override bool OnBeforeExit()
        {
            if (this.m_bChanged && (PCNCMessageBox.Show("Применить внесенные изменения?", MessageBoxButtons.YesNo) == DialogResult.Yes))
            {
                if (!this.kinematicsParamControl.Apply())
                {
                    PCNCMessageBox.Show("Не удалось отправить настройки кинематики в станок");
                    return false;
                }
                this.m_bChanged = false;
            }
            return true;
        }

        /// <summary>
        /// Base settings are applied first, then the same settings are pushed into the editor.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            this.kinematicsParamControl.UpdateInterfaceSettings(interfaceSettings);
        }

        /// <summary>
        /// Captions are set by fixed index, so fPanel needs at least seven buttons; the last
        /// caption is written after them and replaces index 6's when the panel has exactly seven.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            if (fPanel != null)
            {
                fPanel.Buttons[0].ButtonText = this.m_bChanged ? "Применить*" : "Применить";
                fPanel.Buttons[1].ButtonText = "Загрузить...";
                fPanel.Buttons[2].ButtonText = "Сохранить...";
                fPanel.Buttons[3].ButtonText = "Загрузить из ЧПУ";
                fPanel.Buttons[4].ButtonText = "Копировать";
                fPanel.Buttons[5].ButtonText = "Вставить";
                fPanel.Buttons[6].ButtonText = "Сброс настроек";
                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = this.m_bChanged ? "Возврат*" : "Возврат";
            }
            // Enables the five navigation keys that OnSPanelButtonClicked handles.
            if (sPanel != null)
            {
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageDown, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The editor fills the screen inside a one-pixel padding and starts inactive with no
        /// server; OnInitControl later passes it the screen's server.
        /// </summary>
        private void InitializeComponent()
        {
            this.kinematicsParamControl = new KinematicsParamControl();
            base.SuspendLayout();
            this.kinematicsParamControl.Active = false;
            this.kinematicsParamControl.ControlBackColor = SystemColors.Control;
            this.kinematicsParamControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0xcc);
            this.kinematicsParamControl.ControlFontLargeSize = 1.25f;
            this.kinematicsParamControl.ControlFontSmallSize = 0.75f;
            this.kinematicsParamControl.ControlForeColor = SystemColors.ControlText;
            this.kinematicsParamControl.CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
            this.kinematicsParamControl.Dock = DockStyle.Fill;
            this.kinematicsParamControl.HeaderBackColor = System.Drawing.Color.Empty;
            this.kinematicsParamControl.HeaderFont = null;
            this.kinematicsParamControl.HeaderForeColor = System.Drawing.Color.Empty;
            this.kinematicsParamControl.IsControlVisible = true;
            this.kinematicsParamControl.Location = new System.Drawing.Point(1, 1);
            this.kinematicsParamControl.Name = "kinematicsParamControl";
            this.kinematicsParamControl.Server = null;
            this.kinematicsParamControl.Size = new System.Drawing.Size(0x1c6, 0x147);
            this.kinematicsParamControl.TabIndex = 0;
            this.kinematicsParamControl.TabStop = false;
            base.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.kinematicsParamControl);
            base.Name = "KinematicSettingsScreen";
            base.Padding = new Padding(1);
            base.Size = new System.Drawing.Size(0x1c8, 0x149);
            base.ResumeLayout(false);
        }
    }
}
