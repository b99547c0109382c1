/*
 * Runs the test form's regulator, SERCOS/SERCANS and auxiliary-window actions against the shared
 * NC client connection. The impulse and step tests share one flow. They read the drive's current
 * position, velocity and acceleration setpoints, offset the one chosen in the combo box, write
 * them back, wait, and then restore them. MeasUtilites.BeginMeasure opens each test and the form's
 * EndMeasure closes it. The SERCOS ON handler runs a strict chain in which each step feeds the
 * next: driver wrapper check, driver loaded check, PCI lookup, memory mapping, then interrupt
 * setup. OFF finds the same PCI device and disables its active interrupt. Most handlers first
 * check CanBeNcWork and use _activeChanIndex for the active channel. Waits sleep on the UI thread,
 * and the longer loops call Application.DoEvents so the form keeps repainting.
 */
using System;
using System.Windows.Forms;
using EvvaVo;
using DravoTra;
using PcNcCommClient;
using System.Threading;

namespace WinNcTestApp
{
    public partial class Form1 : EvvaVo.BaseNcForm, IMainNcControlReceiver
    {
        // здесь пока только старый урезанный интерфейс
        private void button_regulator_test_impulse_Click(object sender, EventArgs e)
        {
            // Without an NC connection, an axes list or at least one drive there is nothing to
            // excite. This check comes before BeginMeasure, so leaving here leaves no measurement
            // open.
            if (!CanBeNcWork() || client.AxesList == null || _drives_count == 0)
            {
                return;
            }

            // индекс активной оси активного канала
            UInt16 cur_drive_index;
            // GetCurDriveIndex gives the drive behind the active axis of the active channel. If it
            // fails, the handler ends without any message.
            if (!GetCurDriveIndex(out cur_drive_index)) return;

            int ampl = 0;
            try
            {
                // The amplitude is in the drive's own setpoint units and is added to whichever
                // setpoint the combo box selects. If the cast throws, the handler returns before
                // any measurement has started.
                ampl = (int)numericUpDown_regulator_ampl.Value;
            }
            catch
            {
                return;
            }

            // отключаем отображение ошибок в приложении при выставлении позиции
            MeasUtilites.BeginMeasure(client);


            // для устранения неповторяемости измерений лучше делать старт-стоп-таймера
            System.Threading.Thread.Sleep(100);

            // These start at zero only as placeholders. GetCurValues overwrites all three through
            // ref with the setpoints the drive currently holds.
            Int32 pos = 0;
            Int32 vel = 0;
            Int32 acc = 0;

            try
            {
                // считываем текущие значения уставок в приводе
                if (DrvCommandUtilites.GetCurValues(this.client.NcFunctions, cur_drive_index,
                    ref pos, ref vel, ref acc) != 0)
                {
                    // Every exit after BeginMeasure calls MeasUtilites.EndMeasure to balance it.
                    MeasUtilites.EndMeasure(client);
                    return;
                }

                // The impulse runs as +ampl, then -2*ampl, then +ampl, so the net change is zero.
                // Example: pos 1000 with ampl 50 is written as 1050, then 950, then 1000. Case 0
                // is a position impulse with velocity forced to 0. Case 1 changes velocity and
                // case 2 changes acceleration. A SelectedIndex outside 0..2, such as -1 with
                // nothing selected, matches no case, so all three writes resend the values that
                // were read.
                switch (comboBox_regulator_action_type.SelectedIndex)
                {
                    case 0:
                        {
                            vel = 0;
                            pos += ampl;
                            break;
                        }
                    case 1:
                        {
                            vel += ampl;
                            break;
                        }
                    case 2:
                        {
                            acc += ampl;
                            break;
                        }
                }

                // устанавливаем потенциально повышенные значения уставок
                if (DrvCommandUtilites.SetCmdValues(client.NcFunctions, cur_drive_index, ref pos, ref vel, ref acc) != 0)
                {
                    MeasUtilites.EndMeasure(client);
                    return;
                }

                // ждать некоторое время, чтобы контроллер отработал свои ошибки
                System.Threading.Thread.Sleep(200);

                // Subtracting twice the amplitude swings the setpoint from +ampl to the same
                // distance below the original value.
                switch (comboBox_regulator_action_type.SelectedIndex)
                {
                    case 0:
                        {
                            vel = 0;
                            pos -= 2 * ampl;
                            break;
                        }
                    case 1:
                        {
                            vel -= 2 * ampl;
                            break;
                        }
                    case 2:
                        {
                            acc -= 2 * ampl;
                            break;
                        }
                }

                // устанавливаем заниженные значения уставок
                if (DrvCommandUtilites.SetCmdValues(client.NcFunctions, cur_drive_index, ref pos, ref vel, ref acc) != 0)
                {
                    MeasUtilites.EndMeasure(client);
                    return;
                }

                // ждать некоторое время, чтобы контроллер отработал свои ошибки
                System.Threading.Thread.Sleep(200);

                // This brings the setpoint back to the value that was read. In case 0 the velocity
                // is written as 0 rather than the velocity read at the start.
                switch (comboBox_regulator_action_type.SelectedIndex)
                {
                    case 0:
                        {
                            vel = 0;
                            pos += ampl;
                            break;
                        }
                    case 1:
                        {
                            vel += ampl;
                            break;
                        }
                    case 2:
                        {
                            acc += ampl;
                            break;
                        }
                }

                // устанавливаем исходные значения уставок
                if (DrvCommandUtilites.SetCmdValues(client.NcFunctions, cur_drive_index, ref pos, ref vel, ref acc) != 0)
                {
                    MeasUtilites.EndMeasure(client);
                    return;
                }
            }
            catch
            {
                // After an exception the handler still goes on to the settle wait and the form's
                // EndMeasure below.
                MeasUtilites.EndMeasure(client);
            }

            System.Threading.Thread.Sleep(100);

            // Ждать окончания переходного процесса в приводе
            try
            {
                // The extra settling time is slept in 100 ms slices with DoEvents between them,
                // rounded up to whole slices. Example: 350 runs at 350, 250, 150 and 50, giving
                // four sleeps or 400 ms. A value of 0 or less means no wait, and a failed cast
                // skips the wait.
                int sl_tm = (int)numericUpDown_reg_add_time_ms.Value;
                while (sl_tm > 0)
                {
                    int sl = 100;
                    System.Threading.Thread.Sleep(sl);
                    Application.DoEvents();
                    sl_tm -= sl;
                }
            }
            catch
            {
            }

            // This is the form's own EndMeasure, not MeasUtilites, and takes the test title. Both
            // the normal path and the exception path reach it.
            EndMeasure("Ipulse Test");
        }

        // здесь пока только старый интерфейс
        private void button_regulator_test_step_Click(object sender, EventArgs e)
        {
            // The step test also needs DrivesList, and it needs the channel object because it
            // switches the channel to Jog before moving.
            if (!CanBeNcWork() || client.AxesList == null || client.DrivesList == null || _drives_count == 0)
            {
                return;
            }

            // _activeChanIndex is a 0-based index into ChanList. A null channel ends the handler.
            AbstractChannel ch = client.ChanList.GetAt(_activeChanIndex);
            if (ch == null) return;

            // индекс активной оси активного канала
            UInt16 cur_drive_index;
            if (!GetCurDriveIndex(out cur_drive_index)) return;

            // Same amplitude rule as the impulse test. The channel's switch to Jog comes only
            // after a valid amplitude, and if the switch fails the handler returns before
            // BeginMeasure.
            int ampl = 0;
            try
            {
                ampl = (int)numericUpDown_regulator_ampl.Value;
            }
            catch
            {
                return;
            }

            // предварительно переходим в режим инструментального перемещения и проверяем разрешение перемещения
            if (ch.ChangeChannelModeIfNecessary(ChannelModes.Jog, 2000) != 0) return;

            // начинаем измерения
            MeasUtilites.BeginMeasure(client);


            // для устранения неповторяемости измерений лучше делать старт-стоп-таймера
            System.Threading.Thread.Sleep(100);

            // The placeholders are filled by GetCurValues as in the impulse test.
            Int32 pos = 0;
            Int32 vel = 0;
            Int32 acc = 0;

            // A DEV_POS_TEST session is opened before any setpoint changes. g identifies it in
            // every UpdateSessionState and EndOfSession call, and each exit from here on ends it.
            // duration_ms is the total reported as progress. cur_time_ms is shared by both
            // progress loops, so the second loop resumes where the first stopped.
            System.Guid g = client.StartOfSession(SessionReasons.DEV_POS_TEST);
            uint duration_ms = 3000;
            uint cur_time_ms = 0;

            try
            {

                // считываем текущие значения уставок в приводе
                if (DrvCommandUtilites.GetCurValues(this.client.NcFunctions, cur_drive_index,
                    ref pos, ref vel, ref acc) != 0)
                {
                    MeasUtilites.EndMeasure(client);
                    client.EndOfSession(g);
                    return;
                }

                // если задаем ступеньку по скорости - движем в корректную сторону и запоминаем исходное положение
                switch (comboBox_regulator_action_type.SelectedIndex)
                {
                    // The step is +ampl, held, then -ampl to restore. Example: vel 200 with ampl
                    // 30 is written as 230, then back to 200. Case 0 again forces velocity to 0
                    // for a position step.
                    case 0:
                        {
                            vel = 0;
                            pos += ampl;
                            break;
                        }
                    case 1:
                        {
                            vel += ampl;
                            break;
                        }
                    case 2:
                        {
                            acc += ampl;
                            break;
                        }
                }

                // устанавливаем потенциально повышенные значения уставок
                if (DrvCommandUtilites.SetCmdValues(client.NcFunctions, cur_drive_index, ref pos, ref vel, ref acc) != 0)
                {
                    MeasUtilites.EndMeasure(client);
                    client.EndOfSession(g);
                    return;
                }


                // ждать некоторое время, чтобы контроллер отработал свои ошибки

                for (cur_time_ms = 0; cur_time_ms <= 500; cur_time_ms += 20)
                {
                    // The hold loop runs from 0 to 500 in 20 ms steps. That is 26 passes, about
                    // 520 ms, with progress reported each pass, and cur_time_ms is 520 on exit.
                    client.UpdateSessionState(g, duration_ms, cur_time_ms);
                    System.Threading.Thread.Sleep(20);
                    Application.DoEvents();
                }


                // восстанавливаем исходные значения уставок
                switch (comboBox_regulator_action_type.SelectedIndex)
                {
                    // Subtracting the same amplitude returns the chosen setpoint to its read
                    // value. With no matching case, nothing changes.
                    case 0:
                        {
                            vel = 0;
                            pos -= ampl;
                            break;
                        }
                    case 1:
                        {
                            vel -= ampl;
                            break;
                        }
                    case 2:
                        {
                            acc -= ampl;
                            break;
                        }
                }

                // устанавливаем исходные значения уставок
                if (DrvCommandUtilites.SetCmdValues(client.NcFunctions, cur_drive_index, ref pos, ref vel, ref acc) != 0)
                {
                    MeasUtilites.EndMeasure(client);
                    client.EndOfSession(g);
                    return;
                }
            }
            catch
            {
                // An exception closes both the measurement and the session here, and the code
                // below still runs.
                MeasUtilites.EndMeasure(client);
                client.EndOfSession(g);
            }

            // ждать некоторое время, чтобы контроллер ЧПУ отработал свои ошибки
            for (; cur_time_ms <= duration_ms; cur_time_ms += 100)
            {
                // After a normal run this loop continues from 520 in 100 ms steps while the value
                // is 3000 or less. That means 520, 620 and so on up to 2920, 25 passes of about
                // 2.5 s, so both loops together span roughly duration_ms. If an exception came
                // before the first loop, it starts from 0 and makes 31 passes.
                client.UpdateSessionState(g, duration_ms, cur_time_ms);
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }


            try
            {
                // Ждать окончания переходного процесса в приводе
                int sl_tm = (int)numericUpDown_reg_add_time_ms.Value;
                while (sl_tm > 0)
                {
                    int sl = 100;
                    System.Threading.Thread.Sleep(sl);
                    Application.DoEvents();
                    sl_tm -= sl;
                }
            }
            catch
            {
            }

            // The session ends before the measurement is closed.
            client.EndOfSession(g);

            EndMeasure("Step Test");
        }

        private void button_sercans_reinit_drives_Click(object sender, EventArgs e)
        {
            // Reset gives the data structure defaults, then only the command and card type are
            // set, and the structure is passed by ref to the SERCOS driver. Only failure is
            // reported; success prints nothing.
            NcDriverSercansData sds = new NcDriverSercansData();
            sds.Reset();
            sds.Command = SercansCommands.ReInitDrives;
            sds.SercansType = InterruptHandlerType.Sercos2;

            if (client.NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sds) != ErrorCodes.NoError)
            {
                AddStringToSercosOutput(@"error of ReInitDrives");
                return;
            }

        }

        private void button_sercos_test_0_Click(object sender, EventArgs e)
        {
            NcDriverDrvStdData drv_std_data = new NcDriverDrvStdData();

            int cmd_pos = 0, cmd_vel = 0, cmd_acc = 0;

            // Scans drive indices 0 to 31. Indices whose standard data cannot be read, or whose
            // type is not Sercos2, are skipped. Each remaining drive gets its current commanded
            // position written back with zero velocity and acceleration, so it holds where it is
            // commanded. The result of SetCmdValues is not checked.
            for (UInt16 i = 0; i < 32; i++)
            {
                drv_std_data.Reset();
                drv_std_data.DriveIndex = i;
                if (client.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref drv_std_data) != ErrorCodes.NoError)
                {
                    continue;
                }
                if (drv_std_data.DriveType != InterruptHandlerType.Sercos2)
                {
                    continue;
                }

                cmd_pos = drv_std_data.CmdData.CmdPos;
                cmd_vel = 0;
                cmd_acc = 0;
                DrvCommandUtilites.SetCmdValues(client.NcFunctions, i, ref cmd_pos, ref cmd_vel, ref cmd_acc);
            }


        }

        private void button_sercos_test_1_Click(object sender, EventArgs e)
        {
            NcDriverDrvStdData drv_std_data = new NcDriverDrvStdData();

            int cmd_pos = 0, cmd_vel = 0, cmd_acc = 0;

            // Same scan as the previous handler, but the velocity setpoint is 100000 while the
            // commanded position is kept.
            for (UInt16 i = 0; i < 32; i++)
            {
                drv_std_data.Reset();
                drv_std_data.DriveIndex = i;
                if (client.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref drv_std_data) != ErrorCodes.NoError)
                {
                    continue;
                }
                if (drv_std_data.DriveType != InterruptHandlerType.Sercos2)
                {
                    continue;
                }

                cmd_pos = drv_std_data.CmdData.CmdPos;
                cmd_vel = 100000;
                cmd_acc = 0;
                DrvCommandUtilites.SetCmdValues(client.NcFunctions, i, ref cmd_pos, ref cmd_vel, ref cmd_acc);
            }
        }

        private void button_axes_to_0_Click(object sender, EventArgs e)
        {
            if (!CanBeNcWork())
            {
                return;
            }

            // An empty channel or an empty axes list ends the handler. The channel must then
            // switch to Jog, or no axis command is sent.
            EvvaVo.AbstractChannel ch = client.ChanList.GetAt(_activeChanIndex);
            if (ch == null || ch.AxesList == null || ch.AxesList.GetCount() <= 0)
            {
                return;
            }

            if (ch.ChangeChannelModeIfNecessary(ChannelModes.Jog, 2000) != 0)
                return;

            int axis_count = ch.AxesList.GetCount();
            // Axes are addressed by their index in the channel's list together with PhisAx and the
            // channel number. A spindle gets jog velocity 0 and every other axis jogs to absolute
            // position 0. Null entries are skipped.
            for (int i = 0; i < axis_count; i++)
            {
                EvvaVo.AbstractAxis a = ch.AxesList.GetAt(i);
                if (a != null)
                {
                    if (a.IsSpindle)
                    {
                        client.NcFunctions.NcJogVel(EvvaVo.NcAxAssignment.PhisAx, ch.Number, i, 0);
                    }
                    else
                    {
                        client.NcFunctions.NcJogAbsPos(EvvaVo.NcAxAssignment.PhisAx, ch.Number, i, 0);
                    }
                }
            }
        }

        private void Form1_Activated(object sender, EventArgs e)
        {
            // Перезапись форм только для определения фокуса в круговой диагностике
            Refresh();
        }

        private void Form1_Leave(object sender, EventArgs e)
        {
            // Перезапись форм только для определения фокуса в круговой диагностике
            Refresh();
        }

        /// <summary>
        /// Enter, Deactivate and tab selection repaint the form the same way Activated and Leave
        /// do.
        /// </summary>
        private void Form1_Enter(object sender, EventArgs e)
        {
            Refresh();
        }

        private void Form1_Deactivate(object sender, EventArgs e)
        {
            Refresh();
        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            Refresh();
        }

        private void button_showMachParam_Click(object sender, EventArgs e)
        {
            try
            {
                // The modal checkbox decides the call. ShowDialog blocks until the new form
                // closes, while Show returns at once and leaves both forms usable. Any exception
                // from construction or showing is swallowed.
                MachParamForm f = new MachParamForm(client);
                if (f != null)
                {
                    if (checkBox_modal_forms.Checked)
                    {
                        f.ShowDialog();
                    }
                    else
                    {
                        f.Show();
                    }
                }
            }
            catch
            {
            }
        }

        private void button_show_kinematic_Click(object sender, EventArgs e)
        {
            try
            {
                // Same show pattern as the machine parameters form, for the kinematics form.
                KinParamForm f = new KinParamForm(client);
                if (f != null)
                {
                    if (checkBox_modal_forms.Checked)
                    {
                        f.ShowDialog();
                    }
                    else
                    {
                        f.Show();
                    }
                }
            }
            catch
            {
            }
        }


        private void button_show_sensors_form_Click(object sender, EventArgs e)
        {
            try
            {
                // Same show pattern, for the sensors form.
                SensorsForm f = new SensorsForm(client);
                if (f != null)
                {
                    if (checkBox_modal_forms.Checked)
                    {
                        f.ShowDialog();
                    }
                    else
                    {
                        f.Show();
                    }
                }
            }
            catch
            {
            }
        }

        private void button_show_IO_cfg_Click(object sender, EventArgs e)
        {
            try
            {
                // Same show pattern, for the I/O configuration form.
                LabIoConfigForm f = new LabIoConfigForm(client);
                if (f != null)
                {
                    if (checkBox_modal_forms.Checked)
                    {
                        f.ShowDialog();
                    }
                    else
                    {
                        f.Show();
                    }
                }
            }
            catch
            {
            }
        }

        private void button_show_regulators_form_Click(object sender, EventArgs e)
        {
            try
            {
                // Same show pattern, for the regulators form.
                LabReg2Form f = new LabReg2Form(client);
                if (checkBox_modal_forms.Checked)
                {
                    f.ShowDialog();
                }
                else
                {
                    f.Show();
                }
            }
            catch
            {
            }
        }

        private void button_show_cpm_form_Click(object sender, EventArgs e)
        {
            try
            {
                // Same show pattern, for the form built from the client and named LabCplcmForm.
                LabCplcmForm f = new LabCplcmForm(client);
                if (f != null)
                {
                    if (checkBox_modal_forms.Checked)
                    {
                        f.ShowDialog();
                    }
                    else
                    {
                        f.Show();
                    }
                }
            }
            catch
            {
            }
        }

        private void labRegControl1_RegulatorTypeChanged(object sender, EvvaVo.ChangeRegulatorTypeEventData e)
        {
            try
            {
                // The picture for the regulator changes to match the type carried in the event.
                // Failures are swallowed so the control's event never throws back into it.
                SetPictureForRegulator(e.regulator, e.type);
            }
            catch
            {
            }
        }

        private void textBox_overs_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (!CanBeNcWork())
            {
                return;
            }

            EvvaVo.AbstractChannel ch = client.ChanList.GetAt(_activeChanIndex);
            if (ch == null)
            {
                return;
            }

            // Double-clicking the override box sets both the spindle and the feed override of the
            // active channel to 1.0. It is addressed by the channel's Number, not by the list
            // index.
            double ovr_value = 1.0;

            client.SetChannelSpindleOverride(ch.Number, ovr_value);
            client.SetChannelFeedOverride(ch.Number, ovr_value);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Both cyclic workers are created with a 300 ms cycle and below-normal priority. This
            // code does not start them.
            _nc_update_thread = new SafeCycleThread(new System.Threading.ThreadStart(NcUpdateThreadCycle), "Form::NcUpdateThreadCycle");
            _nc_update_thread.CycleTimeMs = 300;
            _nc_update_thread.Priority = System.Threading.ThreadPriority.BelowNormal;

            _drv_update_thread = new SafeCycleThread(new System.Threading.ThreadStart(DrvUpdThreadCycle), "Form::DrvUpdThreadCycle");
            _drv_update_thread.CycleTimeMs = 300;
            _drv_update_thread.Priority = System.Threading.ThreadPriority.BelowNormal;

            // When _LabTestForm is set, it shows its test form with this form passed in, and this
            // form then closes.
            if (_LabTestForm != null)
            {
                _LabTestForm.ShowTestForm(this);
                Close();
            }

            if (check_uac)
            {
                // The admin rights check runs on its own thread so loading is not blocked.
                Thread rigths = new Thread(CheckAdminRigths);

                rigths.Start();
            }
        }

        protected ErrorCodes TestCircle()
        {
            // Reads circle diagnostics from a fixed path and shows them in a dialog owned by this
            // form. It returns NoError whatever the read did.
            CircleDiagForm form = new CircleDiagForm();
            form.ReadCircleDiagData(@"D:\test.circle");
            form.ShowDialog(this);

            return ErrorCodes.NoError;
        }

        private void button_norm_drv_reg_Click(object sender, EventArgs e)
        {
            NcUtilities.NormalizeVirtDriveRegulators(client);
        }

        private void button_nc_drv_info_Click(object sender, EventArgs e)
        {
            if (!CanBeNcWork())
            {
                return;
            }

            try
            {
                // The version struct is filled by ref, and a nonzero result shows a message and
                // stops. On success the struct is shown in a modal property grid with all items
                // expanded and help visible. An exception shows a separate message.
                NC_VERSION_T ver_data = new NC_VERSION_T();
                if (client.NcFunctions.GetNcVersionEx(ref ver_data) != 0)
                {
                    MessageBox.Show(@"Ошибка GetNcVersionEx()");
                    return;
                }
                LabPgForm pg_form = new LabPgForm();
                pg_form.Text = "Информация";
                pg_form.PG.SelectedObject = ver_data;
                pg_form.PG.HelpVisible = true;
                pg_form.PG.ExpandAllGridItems();
                pg_form.ShowDialog();
            }
            catch
            {
                MessageBox.Show(@"Исключение GetNcVersionEx()");
            }
        }

        protected void UpdateDevicesInfo()
        {
            if (!CanBeNcWork())
            {
                return;
            }

            // Device and output interface data are each read into a fresh struct, then merged into
            // the cached fields behind the two property grids.
            ALL_DEV_DATA_T dev_info = new ALL_DEV_DATA_T();

            ALL_OUT_IFACE_DATA_T iface_info = new ALL_OUT_IFACE_DATA_T();

            client.NcFunctions.GetNcInfoDevData(out dev_info);

            try
            {
                // On the first call the cached devices array is still null. The fetched struct
                // then becomes the cache and the grid's object, and the selected top item is
                // expanded. Later calls copy values into the existing cache with UpdateValues, so
                // the grid keeps its object and the user's expansion state.
                if (_dev_info.devices == null)
                {
                    _dev_info = dev_info;
                    propertyGrid_devices.SelectedObject = _dev_info;
                    if (propertyGrid_devices.SelectedGridItem != null &&
                        propertyGrid_devices.SelectedGridItem.Expandable)
                    {
                        propertyGrid_devices.SelectedGridItem.Expanded = true;
                    }
                }
                else
                {
                    _dev_info.UpdateValues(dev_info);
                }
            }
            catch
            {
            }



            client.NcFunctions.GetNcInfoOutIfaceData(out iface_info);

            try
            {
                // Same first-time or update rule for the output interface data and its grid.
                if (_iface_info.ifaces == null)
                {
                    _iface_info = iface_info;
                    propertyGrid_handlers.SelectedObject = _iface_info;
                    if (propertyGrid_handlers.SelectedGridItem != null &&
                        propertyGrid_handlers.SelectedGridItem.Expandable)
                    {
                        propertyGrid_handlers.SelectedGridItem.Expanded = true;
                    }
                }
                else
                {
                    _iface_info.UpdateValues(iface_info);
                }
            }
            catch
            {
            }

            // UpdateValues changes the objects in place, so both grids are redrawn here to show
            // the new values.
            propertyGrid_devices.Refresh();
            propertyGrid_handlers.Refresh();
        }

        /// <summary>
        /// Перейти в цикл запрета перемещения для другой задачи
        /// </summary>
        protected void GoToRtc()
        {
            if (!CanBeNcWork())
            {
                return;
            }

            // Channel calls take 1-based numbers while _activeChanIndex is 0-based. Index 0 means
            // channel 1.
            client.SetChannelMode(_activeChanIndex + 1, ChannelModes.Inactive);
        }

        /// <summary>
        /// Отображение зарезервированного буфера кадров
        /// </summary>
        protected void ShowRtcBuffer()
        {
            // Returns if the contour info call fails, gives null, or reports no data. Only then
            // does the view switch to the motion tab and clear old points.
            ChanContourInfo con_info = null;
            if (client.GetChannelContourInfo(_activeChanIndex + 1, out con_info) != 0 ||
                con_info == null || con_info.cur_data_size == 0)
            {
                return;
            }

            tabControl1.SelectedTab = tabPage_motion;
            motionViewControl1.ClearPointsList();

            double x = 0;
            double y = 0;
            double z = 0;

            bool x_avail = false;
            bool y_avail = false;
            bool z_avail = false;

            AbstractDrivesList drv_list = client.DrivesList;
            AbstractDrive drv = null;
            if (drv_list == null || drv_list.GetCount() <= 0)
            {
                return;
            }

            // Each buffered frame index below cur_data_size is read, and failed reads are skipped.
            // For each frame, the 32 position slots are checked. A used slot j is matched to drive
            // j of DrivesList, and if that drive's axis is named X, Y or Z its raw position is
            // scaled by PosDiscr. Example: _pos 2000 with PosDiscr 0.001 gives 2.0. x, y and z
            // keep their values from earlier frames, so an axis missing from a frame repeats its
            // last coordinate.
            for (uint i = 0; i < con_info.cur_data_size; i++)
            {
                DrivesReposCmdData_t one_data = new DrivesReposCmdData_t();
                if (client.GetChannelContourData(_activeChanIndex + 1, i, out one_data) == 0)
                {
                    // если различные приводы имеют разные дискреты по положению - это учитывает
                    x_avail = false;
                    y_avail = false;
                    z_avail = false;

                    for (int j = 0; j < 32; j++)
                    {
                        if (one_data.positions[j]._used != 0)
                        {
                            drv = drv_list.GetAt(j);
                            if (drv != null && drv.AxisMP != null && !String.IsNullOrEmpty(drv.AxisMP.AxName))
                            {

                                switch (drv.AxisMP.AxName)
                                {
                                    case "X":
                                        {
                                            x = one_data.positions[j]._pos * drv.PosDiscr;
                                            x_avail = true;
                                            break;
                                        }
                                    case "Y":
                                        {
                                            y = one_data.positions[j]._pos * drv.PosDiscr;
                                            y_avail = true;
                                            break;
                                        }
                                    case "Z":
                                        {
                                            z = one_data.positions[j]._pos * drv.PosDiscr;
                                            z_avail = true;
                                            break;
                                        }
                                }
                            }
                        }
                    }

                    // A point is added when at least one of X, Y or Z was found in this frame.
                    if (x_avail | y_avail | z_avail)
                    {
                        motionViewControl1.AddPoint(x, 0, y, 0, z, 0, 0);
                    }
                }
            }

            // The view is redrawn once, after all points are added.
            motionViewControl1.UpdateControl();
        }

        // обработка нажатия на кнопку "on"
        private void button_sercos_ON_Click(object sender, EventArgs e)
        {
            // было ли создано подключение TCP
            if (!CanBeNcWork())
            {
                // The SERCOS ON chain needs a live connection first. Each failed step writes a
                // message to the SERCOS output and stops before the next step.
                AddStringToSercosOutput("Нет клиента или соединения");
                return;
            }

            String str = "";

            // проверка того, создан ли враппер драйвера sercos
            if (client.NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
            {
                AddStringToSercosOutput("Враппер SERCOS драйвера не создан");
                return;
            }

            // проверка того, загружен ли драйвер
            int is_loaded = 0;
            // The driver counts as loaded only when the call succeeds and is_loaded is positive.
            if (client.NcFunctions.IsDriverLoaded(NcDriverType.SERCOS, out is_loaded) != ErrorCodes.NoError || is_loaded <= 0)
            {
                AddStringToSercosOutput("SERCOS драйвер не загружен");
                return;
            }

            // доступность на шине
            NcDriverPciData pci_data = new NcDriverPciData();
            // The PCI lookup is made by the vendor and device ID pair given here. On success
            // pci_data holds the bus, slot, function, interrupt and address data used by the later
            // steps.
            pci_data.InitForVendorDeviceID(0x104A, 0x4000, 0);
            if (client.NcFunctions.DriverFindPci(NcDriverType.SERCOS, ref pci_data) != ErrorCodes.NoError)
            {
                AddStringToSercosOutput("SERCANS не найден");
                return;
            }
            // The summary goes to the driver output, while the base address list below goes to the
            // SERCOS output.
            str = "pciData:\r\n";
            // эти два числа должны совпадать
            str += "vendorID = 0x" + pci_data.VendorID.ToString("X") + "\r\n";
            str += "deviceID = 0x" + pci_data.DeviceID.ToString("X") + "\r\n";
            // и это число нужно
            str += "interrupt num = " + pci_data.InterruptNumber.ToString() + "\r\n";
            // а это не нужно
            str += "busNum = 0x" + pci_data.BusNumber.ToString("X") + "\r\n";
            // и это число нужно (если может быть - плюс 8)
            str += "trans. base address = 0x" + pci_data.TranslatedBaseAddress.ToString("X") + "\r\n";
            // вывод
            AddStringToDriverOutput(str);

            // вывод адресов
            uint[] addr_arr = pci_data.BaseAddresses;
            // Prints one line per entry of BaseAddresses, in hex.
            for (int i = 0; i < addr_arr.Length; i++)
            {
                str = "base address[" + i.ToString() + "] = 0x" + addr_arr[i].ToString("X");
                AddStringToSercosOutput(str);
            }

            // проверка существующего маппинга
            NcDriverMemMap mem_map = new NcDriverMemMap();
            // The mapping uses the physical address 8 below the translated base. Example: a
            // translated base of 0xFE000008 maps 0xFE000000. An existing mapping is looked up
            // first, and only if that lookup fails is a new one created with
            // _sercans_max_mem_shift.
            mem_map.InitForPhysicalAddress(pci_data.TranslatedBaseAddress - 8);
            if (client.NcFunctions.DriverGetMemMap(NcDriverType.SERCOS, ref mem_map) != ErrorCodes.NoError)
            {
                // создание нового маппинга (если не ошибка)
                UInt64 phy_addr = pci_data.TranslatedBaseAddress - 8;
                mem_map.InitForPhysicalAddress(pci_data.TranslatedBaseAddress - 8, _sercans_max_mem_shift);
                if (client.NcFunctions.DriverSetMemMap(NcDriverType.SERCOS, ref mem_map) != ErrorCodes.NoError)
                {
                    str = "Не прошёл маппинг адреса 0x" + phy_addr.ToString("X");
                    AddStringToSercosOutput(str);
                    return;
                }
            }
            // A zero MappedAddress counts as failure even when the get or set call reported no
            // error.
            if (mem_map.MappedAddress == 0)
            {
                str = "Не прошёл маппинг (адрес 0x" + mem_map.PhysicalAddress.ToString("X") + ")";
                AddStringToSercosOutput(str);
                return;
            }

            // устанавливаем прерывание sercos
            NcDriverInterruptData intData = new NcDriverInterruptData();
            // The interrupt uses the bus, slot and function numbers each reduced by 1, the
            // interrupt number and pin, and the mapped address from the previous step. That is why
            // mapping must succeed first. Success writes nothing to the output.
            intData.InitForInterruptNumber(pci_data.BusNumber - 1,
                        pci_data.SlotNumber - 1, pci_data.FuncNumber - 1,
                        pci_data.InterruptNumber, mem_map.MappedAddress, pci_data.InterruptPin,
                        InterruptHandlerType.Sercos2);
            if (client.NcFunctions.DriverSetInterrupt(NcDriverType.SERCOS, ref intData) != ErrorCodes.NoError)
            {
                AddStringToSercosOutput("DriverSetInterrupt - error");
                return;
            }
        }
        // обработка нажатия на кнопку "off"
        private void button_sercos_OFF_Click(object sender, EventArgs e)
        {
            // было ли создано подключение TCP
            if (!CanBeNcWork())
            {
                return;
            }

            // поиск прерывания
            NcDriverPciData pci_data = new NcDriverPciData();
            // OFF repeats the PCI lookup only to learn the interrupt number the card uses.
            pci_data.InitForVendorDeviceID(0x104A, 0x4000, 0);
            if (client.NcFunctions.DriverFindPci(NcDriverType.SERCOS, ref pci_data) != ErrorCodes.NoError)
            {
                AddStringToSercosOutput("SERCANS не найден");
                return;
            }

            // для сброса прерывания прежнего номера должно поставляться 0 по полям шины, функции и слота
            NcDriverInterruptData intData = new NcDriverInterruptData();
            intData.InitForInterruptNumber(pci_data.InterruptNumber);
            if (client.NcFunctions.DriverGetInterrupt(NcDriverType.SERCOS, ref intData) != ErrorCodes.NoError)
            {
                AddStringToSercosOutput("Прерывание SERCANS-а не найдено");
                return;
            }
            // An inactive interrupt is reported, and nothing is disabled.
            if (!intData.IsActive)
            {
                AddStringToSercosOutput("Прерывание SERCANS-а не активно");
                return;
            }

            // выключаем
            intData.InitForInterruptDisableByStruct(intData.StructNumber);
            // Disabling is addressed by the StructNumber that GetInterrupt returned for the active
            // interrupt.
            if (client.NcFunctions.DriverSetInterrupt(NcDriverType.SERCOS, ref intData) != ErrorCodes.NoError)
            {
                AddStringToSercosOutput("Прерывание SERCANS-а не отключено");
                return;
            }
            AddStringToSercosOutput("Прерывание SERCANS-а отключено");
        }

        /* эта кнопка нужна только для обучения, для нормальной работы пользователи включаются
         * в интерфейс SercansHmi (в том или ином варианте) */
        private void numericUpDownSercos_ValueChanged(object sender, EventArgs e)
        {
            // Changing the up-down value and pressing the button both apply the same offset.
            SetSercansMemShiftFromUpDown();
        }

        /* эта кнопка нужна только для обучения, для нормальной работы пользователи включаются
         * в интерфейс SercansHmi (в том или ином варианте) */
        private void button_SercosSetMemAddress_Click(object sender, EventArgs e)
        {
            SetSercansMemShiftFromUpDown();
        }

        void SetSercansMemShiftFromUpDown()
        {
            UInt32 offset = 0;
            try
            {
                // Casting a negative decimal to uint throws, and this catch reports it. A
                // fractional part is truncated.
                offset = (uint)numericUpDownSercos.Value;
            }
            catch
            {
                AddStringToSercosOutput("Некорректное смещение");
                return;
            }

            SetSercansMemShift(offset);
        }

        private void button_clear_sercos_output_Click(object sender, EventArgs e)
        {
            textBoxSercosOutput.Text = "";
        }

        private void button_SercosTest_Click(object sender, EventArgs e)
        {
            if (!CanBeNcWork())
            {
                return;
            }

            int start = Environment.TickCount;
            int end = Environment.TickCount;
        }

        private void button_sercos_address_syschan_read_Click(object sender, EventArgs e)
        {
            // Applies this fixed offset through SetSercansMemShiftExt instead of the up-down
            // value.
            SetSercansMemShiftExt(0x20018u);
        }

        private void button_sercans_set_phase_0_Click(object sender, EventArgs e)
        {
            // The phase buttons 0 to 4 each pass their own number to SetPhase.
            SetPhase(0);
        }

        private void button_sercans_set_phase_1_Click(object sender, EventArgs e)
        {
            SetPhase(1);
        }

        private void button_sercans_set_phase_2_Click(object sender, EventArgs e)
        {
            SetPhase(2);
        }

        private void button_sercans_set_phase_3_Click(object sender, EventArgs e)
        {
            SetPhase(3);
        }

        private void button_sercans_set_phase_4_Click(object sender, EventArgs e)
        {
            SetPhase(4);
        }

        private void button_set_min_interrupt_Click(object sender, EventArgs e)
        {
            if (!CanBeNcWork()) return;
            // The minimum, maximum and AT mask buttons each set one interrupt mask on the Sercos2
            // card, once the connection check passes.
            client.Sercans_Hmi_SetMinInterruptMask(InterruptHandlerType.Sercos2);
        }

        private void button_set_max_interrupt_Click(object sender, EventArgs e)
        {
            if (!CanBeNcWork()) return;
            client.Sercans_Hmi_SetMaxInterruptMask(InterruptHandlerType.Sercos2);
        }

        private void button_sercans_clear_error_Click(object sender, EventArgs e)
        {
            // Clear error, clear all errors and store parameters each send one system channel
            // command through HandleSercansCommand.
            HandleSercansCommand(SercansCommands.SysChan_ClearError);
        }

        private void button_sercans_clear_all_errors_Click(object sender, EventArgs e)
        {
            HandleSercansCommand(SercansCommands.SysChan_ClearAllErrors);
        }

        private void button_store_sercans_params_Click(object sender, EventArgs e)
        {
            HandleSercansCommand(SercansCommands.SysChan_StoreParams);
        }

        private void button_set_at_interrupt_Click(object sender, EventArgs e)
        {
            if (!CanBeNcWork()) return;
            client.Sercans_Hmi_SetAtInterruptMask(InterruptHandlerType.Sercos2);
        }

        private void button_param_read_Click(object sender, EventArgs e)
        {
            if (!CanBeNcWork()) return;

            // так или иначе, данные будут выделяться на уровне загрузчика библиотек - например, userDataSerFuncs выделяет Byte[]
            HMI_SERVICE_CHN hmi_s_chn = null;
            // hmi_s_chn and data start as null and are filled through out by
            // Sercans_Hmi_ReadValue.
            Byte[] data = null;

            string str = "";
            SERCOS_ATTRIBUTE param_attr = new SERCOS_ATTRIBUTE();

            byte param_set = 0;
            UInt16 param_num = 0;
            Byte struct_i = 0;
            Byte struct_e = 0;
            UInt16 dev_addr = 0;

            try
            {
                // The five up-down values, together with _param_type, identify the parameter and
                // device. An out-of-range cast throws and reaches the catch at the end.
                param_set = (byte)numericUpDown_param_set.Value;
                param_num = (UInt16) numericUpDown_param_num.Value;
                struct_i = (byte) numericUpDown_structInstance.Value;
                struct_e = (byte) numericUpDown_structElement.Value;
                dev_addr = (UInt16) numericUpDown_devAddr.Value; 

                // The attribute is read first because its IsVariableLength flag decides
                // read_details for the value read.
                if (client.Sercans_Hmi_GetAttribute(InterruptHandlerType.Sercos2, _param_type,
                            param_set, param_num, struct_i, struct_e, dev_addr, ref param_attr) != ErrorCodes.NoError)
                {
                    str = "Ошибка Sercans_Hmi_GetAttribute()";
                    AddStringToSercosOutput(str);
                    return;
                }

                // The raw attribute is printed in hex before the value is read.
                AddStringToSercosOutput("Attribute 0x" + param_attr.Attribute.ToString("X"));

                // параметр может быть однобайтовым (как структурным, так и бинарным)
                // и многобайтовым - последний случай учитывем в ниже
                Boolean read_details = param_attr.IsVariableLength;

                if (client.Sercans_Hmi_ReadValue(InterruptHandlerType.Sercos2, _param_type,
                            param_set, param_num, struct_i, struct_e, dev_addr, read_details, out hmi_s_chn, out data)
                                                                                        != ErrorCodes.NoError)
                {
                    // чтобы узнать код ошибки от SERCANS надо будет склеить данные вручную ;)
                    str = "Ошибка Sercans_Hmi_ReadValue()";
                    AddStringToSercosOutput(str);
                    return;
                }

                // тест: выводим прочитанные данные в textBoxSercosOutput
                str = "Read parameter " + _param_type.ToString();
                // Builds the identifier from the enum name and the numbers. Example: type S, set
                // 0, number 47, instance 0, element 0 and address 1 give "Read parameter
                // S-0-47-0-0, dev. address = 1".
                str += "-" + param_set.ToString();
                str += "-" + param_num.ToString();
                str += "-" + struct_i.ToString();
                str += "-" + struct_e.ToString();
                str += ", dev. address = " + dev_addr.ToString();
                str += "\r\n ItemSize = " + param_attr.ItemSize.ToString() + ", value:";
                // Empty or null data prints a no-data note. Both other branches list every byte
                // with its index as two hex digits, for example "index = 0, data = 0x0A".
                if (data == null || data.Length == 0)
                {
                    str += "\r\n";
                    str += "Данных нет";
                }
                else if (param_attr.ItemSize == 0)     // это необходимо если структура состоит из разной выровненной размерности
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        str += "\r\n";
                        str += "index = " + i;
                        str += ", data = 0x" + data[i].ToString("X2");
                    }
                }
                else
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        str += "\r\n";
                        str += "index = " + i;
                        str += ", data = 0x" + data[i].ToString("X2");
                    }
                }
            }
            catch
            {
                // Any exception replaces the partly built text with one message and returns.
                str = "Вылетела птичка";
                AddStringToSercosOutput(str);
                return;
            }

            AddStringToSercosOutput(str);
        }

        private void button_param_type_Click(object sender, EventArgs e)
        {
            // The parameter type toggles between S and P. Any other value goes
            // back to S.
            if (_param_type == SERCOS_PARAM_TYPE.S)
            {
                _param_type = SERCOS_PARAM_TYPE.P;
            }
            else
            {
                _param_type = SERCOS_PARAM_TYPE.S;
            }

            // The button is updated to show the new _param_type, which button_param_read_Click
            // uses as the parameter type.
            UpdateParamTypeButton();
        }
    }
}
