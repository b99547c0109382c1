/*
 * Implements part of a CNC test form: a PC-to-NC file round-trip check, showing and hiding the
 * operator panel, display of the M and T-D vectors, channel mode buttons, the motion-block and
 * drive-state indicators, the auto-reselect and auto-start flags, choice of the NC panel channel,
 * a mouse-driven manual jog pad, and user login and password dialogs. Client and channel events
 * can arrive off the UI thread, so each display update checks InvokeRequired and queues an
 * Internal* method with BeginInvoke. The manual pad works as a small state machine: MouseDown sets
 * _manual_mode_started and records the point, MouseMove refreshes it, UpdateManualMove turns the
 * offset from the pad centre into jog velocities, and MouseUp or MouseLeave calls StopManualMove.
 * _activeChanIndex is zero-based for ChanList lookups, while client calls take a channel number,
 * hence the recurring "+ 1".
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using PcNcCommClient;

using EvvaVo;

namespace WinNcTestApp
{
    public partial class Form1 : BaseNcForm, IMainNcControlReceiver
    {
        #region Переменные, относящиеся к проверке файлов

        /// <summary>
        /// Round-trip check: copies a file the user picks into the NC root directory under the same
        /// simple name, reads it back from the NC, and compares it byte by byte with the PC copy.
        /// The message reports whether the length changed and, if a byte differs within the shorter
        /// length, its index with up to three bytes on each side in hex.
        /// </summary>
        private void button_TestFileSyst_Click(System.Object sender, System.EventArgs e)
        {
            if (this.client == null)
                return;

            byte[] pcFileContent = null;
            byte[] ncFileContent = null;

            string ncRootDir;

            // The NC root directory is combined with the picked file's simple name to build the
            // full NC path used for remove, copy and read-back.
            if (this.client.GetNcRootDirectoryName(out ncRootDir) != ErrorCodes.NoError)
            {
                MessageBox.Show("Ошибка GetNcRootDirectoryName");
                return;
            }

            string fn;
            string fileDir;
            string ncSimpleFileName;

            OpenFileDialog openFileDialog = new OpenFileDialog();

            if (openFileDialog == null)
                return;

            openFileDialog.Filter = "Все файлы (*.*)|*.*";
            openFileDialog.FilterIndex = 1;

            if (openFileDialog.ShowDialog(this) != System.Windows.Forms.DialogResult.OK)
                return;

            // Only the simple file name is used afterwards; the PC directory part is discarded.
            if (!TextUtilites.GetPcDirAndFileName(openFileDialog.FileName, out fileDir, out ncSimpleFileName))
            {
                MessageBox.Show("Ошибка GetPcDirAndFileName");
                return;
            }

            if (!TextUtilites.GetFullNcFileName(ncRootDir, ncSimpleFileName, out fn))
            {
                MessageBox.Show("Ошибка GetFullNcFileName");
                return;
            }

            FileData pcFile = null;
            // An existing NC file with the same full name is removed before the copy. The found
            // FileData is not used.
            if (this.client.FileManager.FindNcFile(fn, out pcFile) == ErrorCodes.NoError)
                this.client.FileManager.RemoveNcFile(fn);

            //Блокировка NC
            Guid sessid = this.client.StartOfSession(SessionReasons.LoadNcProgram);

            // Pending window messages are pumped after the session starts and before the copy
            // runs. EndOfSession is called before res is checked, so the session ends even when
            // the copy fails.
            Application.DoEvents();

            ErrorCodes res = this.client.FileManager.CopyPcFileToNc(openFileDialog.FileName, fn, sessid);

            //Разблокировка NC
            this.client.EndOfSession(sessid);

            if (res != ErrorCodes.NoError)
            {
                MessageBox.Show("Не удалось скопировать файл в СЧПУ");
                return;
            }

            try
            {
                // The PC bytes are read after the copy succeeds, so the comparison uses the file
                // as it is on disk at this moment.
                pcFileContent = System.IO.File.ReadAllBytes(openFileDialog.FileName);
            }
            catch
            {
                MessageBox.Show("Не удалось прочитать файл в PC");
                return;
            }


            //Блокировка NC
            sessid = this.client.StartOfSession(SessionReasons.CopyFileToPC);

            // The read-back runs in its own session with the CopyFileToPC reason. The first out
            // value is discarded.
            ErrorCodes res2 = this.client.FileManager.ReadNcFile(fn, out _, out ncFileContent, sessid, CancellationToken.None);

            this.client.EndOfSession(sessid);

            if (res2 != ErrorCodes.NoError)
            {
                MessageBox.Show("Не удалось скопировать файл в PC");
                return;
            }

            {
                // An empty PC file is reported as a read failure, so zero-length files are never
                // compared.
                if (pcFileContent == null || pcFileContent.Length == 0)
                {
                    MessageBox.Show("Не удалось прочитать файл в PC");
                    return;
                }
                else
                {
                    if (ncFileContent == null || ncFileContent.Length == 0)
                    {
                        MessageBox.Show("Нулевая длина файла, прочитанного из NC");
                        return;
                    }
                    else
                    {
                        // Bytes are compared only over the common prefix; a length difference is
                        // reported through fileSizeChanged instead. If the files differ only in
                        // length, firstErrorInd stays -1 and no byte dump is shown.
                        int smallerBufferLength = ncFileContent.Length;
                        if (pcFileContent.Length < smallerBufferLength)
                            smallerBufferLength = pcFileContent.Length;
                        bool fileSizeChanged = false;
                        if (ncFileContent.Length != pcFileContent.Length)
                            fileSizeChanged = true;
                        int firstErrorInd = -1;
                        for (int i = 0; i < smallerBufferLength; i++)
                        {
                            if (ncFileContent[i] != pcFileContent[i])
                            {
                                firstErrorInd = i;
                                break;
                            }
                        }
                        string str = "";
                        if (fileSizeChanged)
                            str = "Длина файла изменилась\r\n";
                        else
                            str = "Длина файла совпадает\r\n";
                        if (firstErrorInd >= 0)
                        {
                            str = str + "Индекс первого несовпадающего байта " + firstErrorInd.ToString() + "\r\n";
                            // Builds a window of up to seven bytes around the mismatch, clamped to
                            // the common prefix. Example: a mismatch at 1 with a common length of
                            // 100 gives p = 0 and n = 4; a mismatch at 98 gives p = 95 and n = 99.
                            int p = firstErrorInd - 3;
                            int n = firstErrorInd + 3;
                            if (p < 0)
                                p = 0;
                            if (n >= smallerBufferLength)
                                n = smallerBufferLength - 1;
                            string nc_str = "";
                            string pc_str = "";
                            // With a common length of 1, n is clamped to 0, so no bytes are
                            // listed, only the mismatch index.
                            if (p >= 0 && n > 0)
                            {
                                for (int i = p; i <= n; i++)
                                {
                                    // Each entry is written as "index: XX", with the byte as two
                                    // hex digits, so the PC and NC lines line up entry by entry.
                                    nc_str = nc_str + i.ToString() + ": " + ncFileContent[i].ToString("X2") + " ";
                                    pc_str = pc_str + i.ToString() + ": " + pcFileContent[i].ToString("X2") + " ";
                                }
                                str = str + "pc: " + pc_str + "\r\n";
                                str = str + "nc: " + nc_str + "\r\n";
                            }
                        }
                        MessageBox.Show(str);
                    }
                }
            }


        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Form1_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// When checked, the active operator panel is hidden, unregistered from the panel handler
        /// and destroyed, in that order. When unchecked, a new embedded panel is created and
        /// activated only if none is active, and then the active panel is shown.
        /// </summary>
        private void checkBox_hideOP_CheckedChanged(object sender, EventArgs e)
        {
            if (!CanBeNcWork())
                return;

            if (this.client.PanelHandler == null)
                return;

            IOpPanel opPanel = null;

            if (this.checkBox_hideOP.Checked)
            {
                opPanel = this.client.PanelHandler.ActiveOpPanel;
                if (opPanel != null)
                {
                    opPanel.HidePanel();
                    this.client.PanelHandler.RemoveOpPanel(opPanel);
                    opPanel.Destroy();
                }
                // The active panel is cleared even when none was active before.
                this.client.PanelHandler.ActivateOpPanel(null);
                return;
            }

            if (this.client.PanelHandler.ActiveOpPanel == null)
            {
                opPanel = new EmbeddedOpPanel();
                // If Init fails, the new panel is never registered, a critical error is raised
                // through the client, and nothing is shown.
                if (opPanel.Init(this.client) == ErrorCodes.NoError)
                {
                    this.client.PanelHandler.AddOpPanel(opPanel);
                    this.client.PanelHandler.ActivateOpPanel(opPanel);
                }
                else
                {
                    this.client.FireCriticalError(30, "");
                    return;
                }
            }

            if (this.client.PanelHandler.ActiveOpPanel != null)
                this.client.PanelHandler.ActiveOpPanel.ShowPanel();
        }

        #endregion

        #region Вспомогательные функции для отображения, вызываемые из разных потоков

        /// <summary>
        /// Builds two text lines from the channel's MTD vector. Entries 0 to 15 show as
        /// "[i]M&lt;num&gt; ", or "[i]- " when FuncNum is negative. Entries 16 to 19 are the T-D
        /// preselection, and each is paired with the entry four places further on.
        /// </summary>
        public void UpdateMTDVector(AbstractChannel channel)
        {
            string str = "";

            // A missing channel or vector shows dashes in both boxes rather than leaving stale
            // text.
            if (channel == null || channel.MTDVector == null)
            {
                this.ShowMVector("-----------");
                this.ShowTDVector("-----------");
                return;
            }

            AbstractChannelGMTDVectorData mtd_cell = null;

            //Общий вектор
            for (int i = 0; i < 16; i++)
            {
                mtd_cell = channel.MTDVector.GetAt(i);
                // Null cells are skipped entirely, so their index does not appear in the line at
                // all.
                if (mtd_cell == null)
                    continue;
                if (i >= 16)
                    continue;

                str += '[';
                str += i.ToString();
                str += ']';
                if (mtd_cell.FuncNum < 0)
                    str += "- ";
                else
                {
                    str += 'M';
                    str += mtd_cell.FuncNum.ToString();
                    str += ' ';
                }
            }

            this.ShowMVector(str);

            str = "";
            //T-D Предвыбор
            for (int i = 0; i < 20; i++)
            {
                mtd_cell = channel.MTDVector.GetAt(i);
                if (mtd_cell == null)
                    continue;
                if (i < 16)
                    continue;

                // The shown index restarts at 0 for the preselection. The D value comes from entry
                // i + 4, so entries 20 to 23 are read here.
                int index = i - 16;
                int index2 = i + 4;

                AbstractChannelGMTDVectorData mtd_cell_d = channel.MTDVector.GetAt(index2);

                //Сначала индекс в векторе
                str += '[';
                str += index.ToString();
                str += ']';
                //Потом инструмент(если выбрался)
                if (mtd_cell_d != null && mtd_cell_d.FuncNum >= 0)
                {
                    str += " T";
                    str += mtd_cell.FuncNum.ToString();

                    str += '.';
                    str += mtd_cell_d.FuncNum.ToString();

                }

                str += "  ";
            }
            this.ShowTDVector(str);
        }

        /// <summary>
        /// Safe to call from any thread: off the UI thread the update is queued with BeginInvoke
        /// and the method returns without waiting. ShowTDVector follows the same pattern.
        /// </summary>
        public void ShowMVector(string text)
        {
            if (InvokeRequired)
            {
                DlgString svrd = new DlgString(this.InternalShowMVector);
                BeginInvoke(svrd, new object[] { text });
                return;
            }
            else
                InternalShowMVector(text);
        }
        public void InternalShowMVector(string text)
        {
            // The update is skipped while the form's window handle does not yet exist.
            if (!this.IsHandleCreated)
                return;
            textBox_MVect.Text = text;
        }
        public void ShowTDVector(string text)
        {
            if (InvokeRequired)
            {
                DlgString svrd = new DlgString(this.InternalShowTDVector);
                BeginInvoke(svrd, new object[] { text });
                return;
            }
            else
                InternalShowTDVector(text);
        }
        public void InternalShowTDVector(string text)
        {
            if (!this.IsHandleCreated)
                return;
            textBox_TDVect.Text = text;
        }

        #endregion

        #region Реакция на кнопки

        private void button_mode_Jog_Click(object sender, EventArgs e)
        {
            // Channel mode changes go to the active channel, converted to a channel number with +
            // 1.
            if (this.client != null)
                this.client.SetChannelMode(_activeChanIndex + 1, ChannelModes.Jog);
        }

        private void button_mode_MDI_Click(object sender, EventArgs e)
        {
            if (this.client != null)
                this.client.SetChannelMode(_activeChanIndex + 1, ChannelModes.MDI);
        }

        private void button_mode_RetToCont_Click(object sender, EventArgs e)
        {
            GoToRtc();
        }

        private void button_MotionBlock_Click(object sender, EventArgs e)
        {
            if (this.client == null)
                return;

            // Toggles the state: when motion is not blocked it calls BlockMotion(true), otherwise
            // BlockMotion(false).
            if (this.client.GetMotionBlockState() == PlcMotionBlockReason.PMBR_NoBlock)
                this.client.BlockMotion(true);
            else
                this.client.BlockMotion(false);
        }

        private void button_mode_Manual_Click(object sender, EventArgs e)
        {
            if (this.client != null)
                this.client.SetChannelMode(_activeChanIndex + 1, ChannelModes.Manual);
        }

        #endregion

        #region События от клиента

        private void client_MotionBlockChanged(object sender, ChangeMotionBlockEventArgs e)
        {
            UpdateMotionBlock(e.mbReason);
        }
        /// <summary>
        /// Marshals motion-block changes onto the UI thread. The client event handler and any
        /// direct caller go through this same path.
        /// </summary>
        private void UpdateMotionBlock(PlcMotionBlockReason state)
        {
            if (InvokeRequired)
            {
                DlgMotionBlockState svrd = new DlgMotionBlockState(this.InternalUpdateMotionBlock);
                if (svrd != null)
                {
                    BeginInvoke(svrd, new object[] { state });
                    return;
                }
            }
            else
                InternalUpdateMotionBlock(state);
        }

        /// <summary>
        /// Any reason other than NoBlock or Blocked is shown as red "Ав. ост". Refresh repaints the
        /// label immediately instead of waiting for the next paint cycle.
        /// </summary>
        private void InternalUpdateMotionBlock(PlcMotionBlockReason state)
        {
            switch (state)
            {
                case PlcMotionBlockReason.PMBR_NoBlock:
                    this.label_Mot_block.BackColor = Color.DarkGreen;
                    this.label_Mot_block.Text = "Норма";
                    break;
                case PlcMotionBlockReason.Blocked:
                    this.label_Mot_block.BackColor = Color.Gold;
                    this.label_Mot_block.Text = "Запрет";
                    break;
                default:
                    this.label_Mot_block.BackColor = Color.Red;
                    this.label_Mot_block.Text = "Ав. ост";
                    break;
            }
            this.label_Mot_block.Refresh();
        }

        /// <summary>
        /// Wraps a state in event args and reuses the client event handler, so direct updates get
        /// the same thread marshaling as client events.
        /// </summary>
        private void UpdateDrivesState(NcDrivesStates dr_state)
        {
            client_DrivesStateChanged(this.client, new ChangeDrivesStateEventArgs(dr_state));
        }

        private void client_DrivesStateChanged(object sender, ChangeDrivesStateEventArgs e)
        {
            if (InvokeRequired)
            {
                OnChangeDrivesState svrd = new OnChangeDrivesState(this.InternalDrivesStateChanged);
                if (svrd != null)
                {
                    BeginInvoke(svrd, new object[] { sender, e });
                    return;
                }
            }
            else
                InternalDrivesStateChanged(sender, e);
        }

        /// <summary>
        /// Init resets the label to the default control colour with no text. Any state not listed
        /// falls to red "Пр. ХХХ".
        /// </summary>
        private void InternalDrivesStateChanged(object sender, ChangeDrivesStateEventArgs args)
        {
            string str = "";
            Color b_col = SystemColors.Control;
            switch (args.drState)
            {
                case NcDrivesStates.Init:
                    b_col = SystemColors.Control;
                    str = "";
                    break;
                case NcDrivesStates.WaitForReady:
                    b_col = Color.Yellow;
                    str = "Пр. ожид.";
                    break;
                case NcDrivesStates.Ready:
                    b_col = Color.MistyRose;
                    str = "Пр. готовы";
                    break;
                case NcDrivesStates.Active:
                    b_col = Color.DarkGreen;
                    str = "Пр. активны";
                    break;
                case NcDrivesStates.Shutdown:
                    b_col = Color.Violet;
                    str = "Пр. выкл";
                    break;
                case NcDrivesStates.Error:
                    b_col = Color.DarkRed;
                    str = "Пр. ошибка";
                    break;
                default:
                    b_col = Color.Red;
                    str = "Пр. ХХХ";
                    break;
            }

            this.label_drives_state.Text = str;
            this.label_drives_state.BackColor = b_col;
            this.label_drives_state.Refresh();
        }

        /// <summary>
        /// Tears down the connection after the server exits. Disconnect and DestroyData each sit in
        /// their own try block, so a failure in one does not skip the other. Both client references
        /// are then cleared and the buttons updated.
        /// </summary>
        private void client_ServerExit(object sender, EventArgs e)
        {
            //Просто отсоединяемся от NC, чтобы не было зависания Клиента
            try
            {
                if (this.client != null)
                {
                    // Disconnect is called only if the client is not already disconnected.
                    if (this.client.ConnectState != ConnectStates.Disconnected)
                        Disconnect();
                }
            }
            catch
            {
            }

            try
            {
                if (this.iNcClient != null)
                {
                    iNcClient.DestroyData();
                }
            }
            catch
            {
            }

            this.iNcClient = null;

            if (this.client != null)
                this.client.DestroyServer();
            this.client = null;
            this.isClientConnected = false;
            //Выравнивание состояния формы
            UpdateButtons();
        }

        private void button_ncExit_Click(object sender, EventArgs e)
        {
            // Shutdown and soft reset both go through NcExit, differing only in the exit code.
            if (this.client != null)
                this.client.NcExit(NcExitCodes.NcExit_Shutdown);
        }

        private void button_resetNC_Click(object sender, EventArgs e)
        {
            if (this.client != null)
                this.client.NcExit(NcExitCodes.NcExit_SoftReset);
        }

        /// <summary>
        /// Reads the channel's current flag and calls Set only when it differs from the checkbox.
        /// When the checkbox was just updated from an NC event, the values already match and
        /// nothing is sent back. The Set result is not checked.
        /// </summary>
        private void checkBox_auto_reselect_CheckedChanged(object sender, EventArgs e)
        {
            if (!CanBeNcWork())
                return;
            bool flag = false;
            this.client.GetChannelAutoProgReselectFlag(_activeChanIndex + 1, out flag);
            if (flag.Equals(this.checkBox_auto_reselect.Checked))
                return;
            ErrorCodes res = this.client.SetChannelAutoProgReselectFlag(_activeChanIndex + 1, this.checkBox_auto_reselect.Checked);
        }

        /// <summary>
        /// Channel event handler: carries the new flag to the UI thread before touching the
        /// checkbox.
        /// </summary>
        private void channel_ChanAutoProgReselectChanged(object sender, ChangeChanBoolEventArgs args)
        {
            if (InvokeRequired)
            {
                DlgBool svrd = new DlgBool(this.InternalAutoReselectFlag);
                this.BeginInvoke(svrd, new object[] { args.flag });
            }
            else
                this.InternalAutoReselectFlag(args.flag);
        }
        private void InternalAutoReselectFlag(bool flag)
        {
            // Returns early when the checkbox already matches, so no assignment is made. The
            // auto-start handlers below follow the same pattern.
            if (flag.Equals(this.checkBox_auto_reselect.Checked))
                return;
            this.checkBox_auto_reselect.Checked = flag;
        }

        private void checkBox_auto_start_CheckedChanged(object sender, EventArgs e)
        {
            if (!CanBeNcWork())
                return;
            bool flag = false;
            this.client.GetChannelAutoProgStartFlag(_activeChanIndex + 1, out flag);
            if (flag.Equals(this.checkBox_auto_start.Checked))
                return;
            ErrorCodes res = this.client.SetChannelAutoProgStartFlag(_activeChanIndex + 1, this.checkBox_auto_start.Checked);
        }

        private void channel_ChanAutoProgStartChanged(object sender, ChangeChanBoolEventArgs args)
        {
            if (InvokeRequired)
            {
                DlgBool svrd = new DlgBool(this.InternalAutoStartFlag);
                this.BeginInvoke(svrd, new object[] { args.flag });
            }
            else
                this.InternalAutoStartFlag(args.flag);
        }
        private void InternalAutoStartFlag(bool flag)
        {
            if (flag.Equals(this.checkBox_auto_start.Checked))
                return;
            this.checkBox_auto_start.Checked = flag;
        }

        /// <summary>
        /// Stores the channel in _nc_panel_channel on the calling thread before marshaling, and
        /// passes only its number to the UI thread. A null channel becomes 0, which selects the
        /// "null" item.
        /// </summary>
        private void UpdateNcPanelActChannel(AbstractChannel channel)
        {
            _nc_panel_channel = channel;

            int chan_num = 0;

            if (channel != null)
                chan_num = channel.Number;

            if (InvokeRequired)
            {
                DlgVoidInt svrd = new DlgVoidInt(this.InternalUpdateNcPanelActChannel);
                if (svrd != null)
                {
                    BeginInvoke(svrd, new object[] { chan_num });
                    return;
                }
            }
            else
                InternalUpdateNcPanelActChannel(chan_num);
        }

        private void InternalUpdateNcPanelActChannel(int chanNum)
        {
            // Setting SelectedItem can raise SelectedIndexChanged. Any exception from the combobox
            // is swallowed.
            try
            {
                if (chanNum <= 0)
                    comboBox_NcPanelChan.SelectedItem = "null";
                else
                    comboBox_NcPanelChan.SelectedItem = chanNum.ToString();
            }
            catch { }
        }

        /// <summary>
        /// Maps the selected item to a channel number ("null" gives 0), tells the NC which channel
        /// this client uses, and switches the client's panel channel only if it differs from
        /// _nc_panel_channel.
        /// </summary>
        private void comboBox_NcPanelChan_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            int actChanInd = 0;

            if (comboBox_NcPanelChan.SelectedItem.ToString() != "null")
            {
                // Items that do not parse as a number are ignored without any change.
                if (!Int32.TryParse(comboBox_NcPanelChan.SelectedItem.ToString(), out actChanInd))
                {
                    return;
                }
            }

            if (client == null || client.ChanList == null)
                return;

            try
            {
                // The client channel is sent before the equality check below, so it is sent even
                // when the panel channel stays the same. Exceptions here are swallowed.
                this.client.NcFunctions.SetClientChannel(client.ClientInfo.Index, (uint)actChanInd);
            }
            catch
            {
            }

            int curChanNum = 0;
            if (_nc_panel_channel != null)
                curChanNum = _nc_panel_channel.Number;

            // When the selection came from UpdateNcPanelActChannel, _nc_panel_channel already
            // holds that channel, so the numbers match and NcPanelActChannel is not set again.
            if (actChanInd == curChanNum)
                return;

            // Channel numbers are one-based while ChanList is indexed from zero.
            AbstractChannel curChannel = client.ChanList.GetAt(actChanInd - 1);

            client.NcPanelActChannel = curChannel;
        }

        private void pictureBox_Manual_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves count only while the left button is held. UpdateManualMove does nothing unless
            // MouseDown has started manual mode.
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            _manual_mouse_pt = e.Location;

            UpdateManualMove();
        }

        /// <summary>
        /// Leaving the pad stops motion even while the button is still held.
        /// </summary>
        private void pictureBox_Manual_MouseLeave(object sender, System.EventArgs e)
        {
            StopManualMove();
        }

        private void pictureBox_Manual_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            // Manual mode starts only when CanBeNcWork allows it; otherwise the pad stays inactive
            // and moves are ignored.
            if (!CanBeNcWork())
                return;

            pictureBox_Manual.BackColor = Color.Green;

            _manual_mouse_pt = e.Location;

            _manual_mode_started = true;

            UpdateManualMove();
        }

        private void pictureBox_Manual_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            StopManualMove();
        }

        /// <summary>
        /// Draws the pad's two diagonals, then, while manual mode is on, the shaped X and Y values
        /// before the ×1000 scaling, and finally the marker for the axes' current position.
        /// </summary>
        private void pictureBox_Manual_Paint(object sender, PaintEventArgs e)
        {
            using (System.Drawing.Pen pen1 = new System.Drawing.Pen(Color.Black, 1))
            {
                e.Graphics.DrawLine(pen1, 0, 0, pictureBox_Manual.ClientRectangle.Width, pictureBox_Manual.ClientRectangle.Height);
                e.Graphics.DrawLine(pen1, pictureBox_Manual.ClientRectangle.Width, 0, 0, pictureBox_Manual.ClientRectangle.Height);
            }

            if (!_manual_mode_started)
            {
                PictureBoxPaintAxes(e.Graphics);
                return;
            }

            int ui_x = GetNonLinearValue(_manual_pt_value.X);
            int ui_y = GetNonLinearValue(_manual_pt_value.Y);

            string str28 = "X = " + ui_x.ToString() + "\r\n" + "Y = " + ui_y.ToString();

            using (System.Drawing.Font font1 = new System.Drawing.Font("Arial", 10))
            {
                using (System.Drawing.Brush brush1 = new System.Drawing.SolidBrush(Color.White))
                {
                    e.Graphics.DrawString(str28, font1, brush1, e.ClipRectangle);
                }
            }
            PictureBoxPaintAxes(e.Graphics);
        }

        /// <summary>
        /// Marks where the active channel's first two axes currently are inside the pad. Each axis
        /// range comes from its left and right end positions in the machine parameters, multiplied
        /// by pos_discr / 1000000.
        /// </summary>
        private void PictureBoxPaintAxes(System.Drawing.Graphics gr)
        {
            if (!CanBeNcWork())
                return;

            MachParamData mach_parm = client.MachParams;

            if(mach_parm == null)
                return;


            AbstractChannel chan = client.ChanList.GetAt(_activeChanIndex);

            if (chan == null || chan.AxesList == null)
                return;


            AbstractAxis x_axis = chan.AxesList.GetAt(0);
            AbstractAxis y_axis = chan.AxesList.GetAt(1);

            if (x_axis == null || y_axis == null)
                return;


            double piwi = 0;
            double left_end_x = 0;
            double right_end_x = 0;
            double left_end_y = 0;
            double right_end_y = 0;


            double domain_x;
            double domain_y;

            float begin_x;
            float begin_y;

            // A missing channel or axis entry in the parameter arrays ends drawing silently.
            try
            {

                int min_x = 0;
                int max_x = 0;
                int min_y = 0;
                int max_y = 0;

                piwi = (float)mach_parm.Data.ChannelMachParam[chan.Number - 1].pos_discr / 1000000.0f;

                min_x = mach_parm.Data.AxesMachParam[x_axis.Index].m_LeftEndPos;
                max_x = mach_parm.Data.AxesMachParam[x_axis.Index].m_RightEndPos;
                min_y = mach_parm.Data.AxesMachParam[y_axis.Index].m_LeftEndPos;
                max_y = mach_parm.Data.AxesMachParam[y_axis.Index].m_RightEndPos;

                left_end_x = piwi * min_x;
                right_end_x = piwi * max_x;
                left_end_y = piwi * min_y;
                right_end_y = piwi * max_y;
            }
            catch { return; }

            // An empty or reversed range is skipped, which also keeps domain_x and domain_y from
            // being zero or negative.
            if (right_end_x <= left_end_x || right_end_y <= left_end_y)
                return;

            // domain_x and domain_y are position units per pixel.
            domain_x = (right_end_x - left_end_x) / pictureBox_Manual.ClientRectangle.Width;
            domain_y = (right_end_y - left_end_y) / pictureBox_Manual.ClientRectangle.Height;

            double value_x = x_axis.Position;
            double value_y = y_axis.Position;


            // Y is flipped so larger positions appear higher. Example: a 200×200 pad with range
            // -100 to 100 on both axes gives 1 unit per pixel, so position (50, 50) is drawn at
            // pixel (150, 50).
            begin_x = (float)((value_x - left_end_x) / domain_x);
            begin_y = pictureBox_Manual.ClientRectangle.Height - (float)((value_y - left_end_y) / domain_y);

            using (System.Drawing.Pen pen2 = new System.Drawing.Pen(Color.Red, 1))
            {
                DrawPoint(gr, pen2, begin_x, begin_y);
            }

        }

        /// <summary>
        /// Draws an X mark 6 pixels across, centred on the given pixel.
        /// </summary>
        private void DrawPoint(System.Drawing.Graphics gr, System.Drawing.Pen pen, float pix_x, float pix_y)
        {
            float half_size = 3.0f;
            gr.DrawLine(pen, pix_x - half_size, pix_y - half_size, pix_x + half_size, pix_y + half_size);
            gr.DrawLine(pen, pix_x - half_size, pix_y + half_size, pix_x + half_size, pix_y - half_size);
        }

        /// <summary>
        /// Stops manual mode at most once. The offset is cleared, so the pad shows no values, and
        /// zero velocities are sent only when there is no valid joystick.
        /// </summary>
        private void StopManualMove()
        {
            if (!_manual_mode_started)//Если уже остановлен, то просто выходим
                return;

            _manual_mode_started = false;
            _manual_pt_value.X = 0;
            _manual_pt_value.Y = 0;
            pictureBox_Manual.BackColor = Color.Gray;

            if (_joystickHandler == null || !_joystickHandler.IsJoystickValid)//Мышка или клава - если юстик не валиден
                SetChannelManualMove(0, 0, 0);
        }


        /// <summary>
        /// Turns the mouse position into signed offsets from the pad centre, with Y positive
        /// upward, shapes them, and scales them by 1000. Example: a 200×200 pad with the mouse at
        /// (150, 60) gives offsets (50, 40), shaped values (3, 2), and velocities 3000 and 2000.
        /// </summary>
        private void UpdateManualMove()
        {
            if (!_manual_mode_started)
                return;

            _manual_pt_value.X = _manual_mouse_pt.X - pictureBox_Manual.ClientRectangle.Width / 2;
            _manual_pt_value.Y = (pictureBox_Manual.ClientRectangle.Height / 2) - _manual_mouse_pt.Y;

            int x_value = GetNonLinearValue(_manual_pt_value.X);
            int y_value = GetNonLinearValue(_manual_pt_value.Y);

            //Нижние 3 декады - дробная часть
            x_value *= 1000;
            y_value *= 1000;

            // With a valid joystick connected, mouse moves send no jog commands.
            if (_joystickHandler == null || !_joystickHandler.IsJoystickValid)//Мышка или клава - если юстик не валиден
                SetChannelManualMove(x_value, y_value, 0);
        }

        /// <summary>
        /// Quadratic response with a dead zone. value / 10 is integer division, so any offset under
        /// 10 pixels in magnitude gives 0. The quotient is squared, divided by 10 and rounded up,
        /// and the sign is restored. Examples: 50 gives 3, -25 gives -1, 100 gives 10.
        /// </summary>
        private int GetNonLinearValue(int value)
        {
            if (value == 0)
                return value;
            bool is_minus = false;
            if (value < 0)
                is_minus = true;

            double corr_value = value / 10;
            corr_value = (corr_value * corr_value) / 10;
            corr_value = Math.Ceiling(corr_value);

            if (is_minus)
                corr_value = -corr_value;
            return (int)corr_value;
        }

        /// <summary>
        /// Sends jog velocities for channel axes 0, 1 and 2 of the active channel, but only while
        /// that channel is in Manual mode. Exceptions from the calls are swallowed.
        /// </summary>
        private void SetChannelManualMove(int x, int y, int z)
        {
            if (!CanBeNcWork())
                return;

            AbstractChannel chan = client.ChanList.GetAt(_activeChanIndex);
            if (chan == null || chan.Mode != ChannelModes.Manual)
                return;

            try
            {
                //х
                this.client.NcJogVel(NcAxAssignment.ChanAx, _activeChanIndex + 1, 0, x);
                //у
                this.client.NcJogVel(NcAxAssignment.ChanAx, _activeChanIndex + 1, 1, y);
                //з
                this.client.NcJogVel(NcAxAssignment.ChanAx, _activeChanIndex + 1, 2, z);
            }
            catch { }
        }


        #endregion

        #region Не понятные функции

        /// <summary>
        /// Logs in with the password entered in the dialog. The result goes to the output log, and
        /// the dialog is disposed whether or not OK was pressed.
        /// </summary>
        private void button1_Click(System.Object sender, System.EventArgs e)
        {
            //Login with password
            PasswordForm passDlg = new PasswordForm();
            if (passDlg.ShowDialog() == DialogResult.OK)
            {
                if (this.userManager.Login(passDlg.textBox1.Text))
                {
                    this.AddStringToOutput("Пароль принят");
                }
                else
                {
                    this.AddStringToOutput("Пароль не принят");
                }
            }

            passDlg.Dispose();
            passDlg = null;
        }

        private void button2_Click(System.Object sender, System.EventArgs e)
        {
            // Buttons are refreshed after logout so they match the new access level.
            this.userManager.Logout();
            this.UpdateButtons();
        }

        /// <summary>
        /// The current level and every level below it are enabled for password change, and the
        /// current level is preselected. For any other current level this code enables nothing.
        /// </summary>
        private void button3_Click(System.Object sender, System.EventArgs e)
        {
            //Change passwords
            ChangePasswordForm passDlg = new ChangePasswordForm();

            NcUserLevel curLevel = this.userManager.CurrentLevel;

            switch (curLevel)
            {
                case NcUserLevel.NcDeveloper:
                    passDlg.NcDeveloperRadioButton.Enabled = true;
                    passDlg.NcDeveloperRadioButton.Checked = true;
                    passDlg.MachineDeveloperRadioButton.Enabled = true;
                    passDlg.TechnicalSpecialistRadioButton.Enabled = true;
                    passDlg.ProgrammerRadioButton.Enabled = true;
                    passDlg.OperatorRadioButton.Enabled = true;
                    passDlg.button1.Enabled = true;
                    break;
                case NcUserLevel.MachineDeveloper:
                    passDlg.MachineDeveloperRadioButton.Enabled = true;
                    passDlg.MachineDeveloperRadioButton.Checked = true;
                    passDlg.TechnicalSpecialistRadioButton.Enabled = true;
                    passDlg.ProgrammerRadioButton.Enabled = true;
                    passDlg.OperatorRadioButton.Enabled = true;
                    passDlg.button1.Enabled = true;
                    break;
                case NcUserLevel.TechnicalSpecialist:
                    passDlg.TechnicalSpecialistRadioButton.Enabled = true;
                    passDlg.TechnicalSpecialistRadioButton.Checked = true;
                    passDlg.ProgrammerRadioButton.Enabled = true;
                    passDlg.OperatorRadioButton.Enabled = true;
                    passDlg.button1.Enabled = true;
                    break;
            }

            if (passDlg.ShowDialog() == DialogResult.OK)
            {
                NcUserLevel levelToChange;

                if (passDlg.NcDeveloperRadioButton.Checked)
                    levelToChange = NcUserLevel.NcDeveloper;
                else if (passDlg.MachineDeveloperRadioButton.Checked)
                    levelToChange = NcUserLevel.MachineDeveloper;
                else if (passDlg.TechnicalSpecialistRadioButton.Checked)
                    levelToChange = NcUserLevel.TechnicalSpecialist;
                else if (passDlg.ProgrammerRadioButton.Checked)
                    levelToChange = NcUserLevel.Programmer;
                else if (passDlg.OperatorRadioButton.Checked)
                    levelToChange = NcUserLevel.Operator;
                else
                    levelToChange = NcUserLevel.Spectator;

                // Unmatched password confirmations are dropped without any message.
                if (passDlg.DialogResult == DialogResult.OK
                && passDlg.PassTextBox.Text == passDlg.PassTextBox2.Text
                && levelToChange != NcUserLevel.Spectator)
                {
                    if (this.userManager.SetPasswordForUserLevel(levelToChange, passDlg.PassTextBox.Text))
                        this.AddStringToOutput("Изменен пароль для уровня доступа: " + levelToChange.ToString());
                    else
                        this.AddStringToOutput("Пароль не может быть установлен. Недостаточно прав или пароль уже существует");

                }
            }

            passDlg.Dispose();
            passDlg = null;

        }

        /// <summary>
        /// Opens hosts.txt from the application directory in Notepad.
        /// </summary>
        private void button_EditHosts_Click(object sender, EventArgs e)
        {
            string appdir = "";
            LabFileUtilities.GetAppDir(out appdir);
            string hostname = appdir + "\\hosts.txt";

            System.Diagnostics.Process pc_prog = ProcessUtilites.StartProcess("notepad", hostname,
                System.Diagnostics.ProcessWindowStyle.Normal);
            if (pc_prog != null)
            {
                bool not_null = (pc_prog.MainWindowHandle != IntPtr.Zero);
            }
        }

        private void button_UserDiag_Click(object sender, EventArgs e)
        {
            // Works only when the client is fully connected; the measurement data type is switched
            // to User.
            if (client == null || client.ConnectState != ConnectStates.Connected)
                return;

            DiagDataType ddt = DiagDataType.User;

            if (this.client.NcFunctions != null)
                this.client.NcFunctions.SetMeasDataType(ddt);
        }

        private void button_auto_test_fs_1_Click(object sender, EventArgs e)
        {
            if (client == null || client.FileManager == null)
                return;

            // The size is entered in megabytes and converted to bytes. Example: 2.5 gives 2621440.
            int file_size = (int)((double)numericUpDown_TestFileSize.Value * 1024.0 * 1024.0);

            string status_string = "";

            client.FileManager.AutoTestNcFileTransferring(this.textBox_NcAutoTestFileName.Text, file_size, out status_string);

            MessageBox.Show(this, status_string, "Проверка передачи файлов");

        }

        /// <summary>
        /// Reads the currently selected NC file inside a ReadFile session. A message is shown only
        /// on failure or when no bytes come back; on success nothing is shown.
        /// </summary>
        private void button_ReadCurFile_Click(object sender, EventArgs e)
        {
            byte[] ncFileContent = null;

            Guid sessid = this.client.StartOfSession(SessionReasons.ReadFile);
            ErrorCodes res = this.client.FileManager.ReadNcFile(this._selectedFile.FileName, out _, out ncFileContent, sessid, CancellationToken.None);
            this.client.EndOfSession(sessid);

            if (res != ErrorCodes.NoError)
            {
                MessageBox.Show("Не удалось прочитать файл");
                return;
            }

            if (ncFileContent == null || ncFileContent.Length == 0)
            {
                MessageBox.Show("Нулевая длина файла, прочитанного из NC");
                return;
            }
        }


        #endregion
    }
}
