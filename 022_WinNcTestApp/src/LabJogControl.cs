/*
 * Provides a manual jog panel for a single axis of the active channel, chosen by position with the
 * numeric spinner. "To point" moves the axis to the absolute position typed in the position box.
 * "To 0" moves it to zero, or stops a spindle with velocity 0. The +/- buttons either jog by a
 * relative step or start continuous motion at a velocity, depending on the "Jog cont." toggle.
 * Every motion command first requires a connected server and switches the channel to Manual mode.
 * User values are converted to integer units by dividing by discretes fetched with GetAxDiscr and
 * rounding. The jog step is kept in _jog_value and the target position in _pos_value; the text
 * boxes keep both in sync on every edit, and the step button cycles through preset steps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabJogControl : AbstractChanControlLab
    {
        /// <summary>
        /// Initialisation order matters. SetJogValueText first writes "1.0000" into the step button
        /// and the jog box. Setting the jog box to "1" then fires TextChanged, which parses 1 and
        /// rewrites the box to "1.0000". That fires TextChanged once more, and the loop stops
        /// because the text now matches.
        /// </summary>
        public LabJogControl()
        {
            InitializeComponent();
            ReallocateControls();

            SetJogValueText();
            _jog_cont = checkBox_JogCont.Checked;
            textBox_JogValue.Text = "1";

            // Setting "0" fires TextChanged when the text actually changes, which stores 0 in
            // _pos_value. The explicit SetPosValueText call makes the button caption "To 0.0000"
            // regardless of whether that happened.
            textBox_PosValue.Text = "0";
            SetPosValueText();
        }
        //=============================================================================
        /// <summary>
        /// виртуальный метод для переразмещения контроллов
        /// </summary>
        protected override void ReallocateControls()
        {
            // Stacks nine rows of height/10 from the top, with minus and plus sharing one row. The
            // spinner takes whatever height is left. For example, height 128 gives rows of 12 px,
            // nine rows use 108 px, and the spinner gets 20. An odd width such as 65 splits into
            // minus 32 and plus 33.
            int lWidth = this.ClientSize.Width;
            int lHeight = this.ClientSize.Height;
            int btnHeight = lHeight / 10;
            int curTop = 0;

            try
            {
                button_to_Point.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                textBox_PosValue.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                button_to_0.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                button_minus.SetBounds(0, curTop, lWidth / 2, btnHeight, BoundsSpecified.All);
                button_plus.SetBounds(lWidth / 2, curTop, lWidth - lWidth / 2, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                button_NcStop.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                checkBox_JogCont.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                button_RapidMulti.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                textBox_JogValue.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                textBox_manual_ax_1.SetBounds(0, curTop, lWidth, btnHeight, BoundsSpecified.All);
                curTop += btnHeight;

                numericUpDown_manual_ax1.SetBounds(0, curTop, lWidth, lHeight - curTop, BoundsSpecified.All);
                
            }
            catch
            {

            }

            Invalidate();
        }
        //=============================================================================
        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.button_to_Point = new System.Windows.Forms.Button();
            this.textBox_PosValue = new System.Windows.Forms.TextBox();
            this.button_to_0 = new System.Windows.Forms.Button();
            this.textBox_JogValue = new System.Windows.Forms.TextBox();
            this.textBox_manual_ax_1 = new System.Windows.Forms.TextBox();
            this.numericUpDown_manual_ax1 = new System.Windows.Forms.NumericUpDown();
            this.button_RapidMulti = new System.Windows.Forms.Button();
            this.button_NcStop = new System.Windows.Forms.Button();
            this.checkBox_JogCont = new System.Windows.Forms.CheckBox();
            this.button_plus = new System.Windows.Forms.Button();
            this.button_minus = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_manual_ax1)).BeginInit();
            this.SuspendLayout();
            // 
            // button_to_Point
            // 
            this.button_to_Point.Name = "button_to_0";
            this.button_to_Point.TabIndex = 0;
            this.button_to_Point.Text = "To point";
            this.button_to_Point.UseVisualStyleBackColor = true;
            this.button_to_Point.Click += new System.EventHandler(this.button_to_Point_Click);
            // 
            // textBox_PosValue
            // 
            this.textBox_PosValue.Name = "textBox_PosValue";
            this.textBox_PosValue.TabIndex = 1;
            this.textBox_PosValue.TextChanged += new System.EventHandler(this.textBox_PosValue_TextChanged);
            this.textBox_PosValue.Enter += new System.EventHandler(this.textBox_PosValue_Enter);
            // 
            // button_to_0
            // 
            this.button_to_0.Name = "button_to_0";
            this.button_to_0.TabIndex = 2;
            this.button_to_0.Text = "To 0";
            this.button_to_0.UseVisualStyleBackColor = true;
            this.button_to_0.Click += new System.EventHandler(this.button_to_0_Click);
            // 
            // button_minus
            // 
            this.button_minus.Name = "button_minus";
            this.button_minus.TabIndex = 3;
            this.button_minus.Text = "-";
            this.button_minus.UseVisualStyleBackColor = true;
            this.button_minus.Click += new System.EventHandler(this.button_minus_Click);
            // 
            // button_plus
            // 
            this.button_plus.Name = "button_plus";
            this.button_plus.TabIndex = 4;
            this.button_plus.Text = "+";
            this.button_plus.UseVisualStyleBackColor = true;
            this.button_plus.Click += new System.EventHandler(this.button_plus_Click);
            // 
            // button_NcStop
            // 
            this.button_NcStop.Name = "button_NcStop";
            this.button_NcStop.TabIndex = 5;
            this.button_NcStop.Text = "NC stop";
            this.button_NcStop.UseVisualStyleBackColor = true;
            this.button_NcStop.Click += new System.EventHandler(this.button_NcStop_Click);
            // 
            // checkBox_JogCont
            // 
            this.checkBox_JogCont.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBox_JogCont.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_JogCont.Name = "checkBox_JogCont";
            this.checkBox_JogCont.TabIndex = 6;
            this.checkBox_JogCont.Text = "Jog cont.";
            this.checkBox_JogCont.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkBox_JogCont.UseVisualStyleBackColor = true;
            this.checkBox_JogCont.CheckedChanged += new System.EventHandler(this.checkBox_JogCont_CheckedChanged);
            // 
            // button_RapidMulti
            // 
            this.button_RapidMulti.Name = "button_RapidMulti";
            this.button_RapidMulti.TabIndex = 7;
            this.button_RapidMulti.Text = "1000";
            this.button_RapidMulti.UseVisualStyleBackColor = true;
            this.button_RapidMulti.Click += new System.EventHandler(this.button_RapidMulti_Click);
            // 
            // textBox_JogValue
            // 
            this.textBox_JogValue.Name = "textBox_JogValue";
            this.textBox_JogValue.TabIndex = 8;
            this.textBox_JogValue.TextChanged += new System.EventHandler(this.textBox_JogValue_TextChanged);
            this.textBox_JogValue.Enter += new System.EventHandler(this.textBox_JogValue_Enter);
            // 
            // textBox_manual_ax_1
            // 
            this.textBox_manual_ax_1.Name = "textBox_manual_ax_1";
            this.textBox_manual_ax_1.ReadOnly = true;
            this.textBox_manual_ax_1.TabIndex = 9;
            this.textBox_manual_ax_1.Text = "Ax.1";
            // 
            // numericUpDown_manual_ax1
            // 
            this.numericUpDown_manual_ax1.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numericUpDown_manual_ax1.Name = "numericUpDown_manual_ax1";
            this.numericUpDown_manual_ax1.TabIndex = 10;
            this.numericUpDown_manual_ax1.ValueChanged += new System.EventHandler(this.numericUpDown_manual_ax1_ValueChanged);
            // 
            // LabJogControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_to_Point);
            this.Controls.Add(this.textBox_PosValue);
            this.Controls.Add(this.button_to_0);
            this.Controls.Add(this.textBox_JogValue);
            this.Controls.Add(this.textBox_manual_ax_1);
            this.Controls.Add(this.numericUpDown_manual_ax1);
            this.Controls.Add(this.button_RapidMulti);
            this.Controls.Add(this.button_NcStop);
            this.Controls.Add(this.checkBox_JogCont);
            this.Controls.Add(this.button_plus);
            this.Controls.Add(this.button_minus);
            this.Name = "LabJogControl";
            this.Size = new System.Drawing.Size(64, 128);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_manual_ax1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Button button_to_Point;
        protected System.Windows.Forms.TextBox textBox_PosValue;
        protected System.Windows.Forms.Button button_to_0;
        protected System.Windows.Forms.TextBox textBox_JogValue;
        protected System.Windows.Forms.TextBox textBox_manual_ax_1;
        /// <summary>
        /// The spinner's Maximum is 15, so _ax_1_index ranges from 0 to 15.
        /// </summary>
        protected System.Windows.Forms.NumericUpDown numericUpDown_manual_ax1;
        protected System.Windows.Forms.Button button_RapidMulti;
        protected System.Windows.Forms.Button button_NcStop;
        protected System.Windows.Forms.CheckBox checkBox_JogCont;
        protected System.Windows.Forms.Button button_plus;
        protected System.Windows.Forms.Button button_minus;

        #endregion

        //=============================================================================
        /// <summary>
        /// виртуальный метод для инициализации контрола
        /// </summary>
        /// <param name="server">сервер</param>
        /// <param name="activate">активировать ли после инициализации</param>
        /// <returns>в случае ошибки отличное от нуля</returns>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // Base initialisation must succeed before the connect-state handler is attached.
            // DestroyControl removes that handler from the same _Server.
            var err = base.InitControl(server, activate);
            if (err != ErrorCodes.NoError)
                return err;

            if (_Server != null)
            {
                _Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);
            }
            return ErrorCodes.NoError;
        }

        //=============================================================================
        private void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            // Leaving the Connected state clears the channel, which unhooks its mode event and
            // blanks the axis name box.
            if (args.state != ConnectStates.Connected)
                InternalSetChannel(null);
        }

        //=============================================================================
        /// <summary>
        /// виртуальный метод для освобождения контрола и ресурсов
        /// </summary>
        public override void DestroyControl()
        {
            if (_Server != null)
            {
                _Server.ChangeConnectState -= new OnChangeConnectState(_Server_ChangeConnectState);
            }

            base.DestroyControl();
        }

        //=============================================================================
        /// <summary>
        /// Установить канал в классе-потомке.
        /// </summary>
        /// <param name="channel">канал</param>
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            // The mode handler is moved from the old channel to the new one. Mode defaults to
            // Inactive when no channel is set.
            if (_activeChannel != null)
            {
                _activeChannel.ChanModeChanged -= new OnChangeChanMode(activeChannel_ChanModeChanged);
            }

            _activeChannel = channel;
            ChannelModes mode = ChannelModes.Inactive;
            
            if (_activeChannel != null)
            {
                mode = _activeChannel.Mode;
                _activeChannel.ChanModeChanged += new OnChangeChanMode(activeChannel_ChanModeChanged);
            }
            UpdateChannel(_activeChannel, mode);
        }
        //=============================================================================
        /// <summary>
        /// Обработчик события - Изменение режима канала
        /// </summary>
        /// <param name="sender">отправитель</param>
        /// <param name="args">параметры</param>
        private void activeChannel_ChanModeChanged(object sender, ChangeChanModeEventArgs args)
        {
            // Refreshes with the channel and mode carried by the event rather than re-reading the
            // fields.
            UpdateChannel(args.channel, args.mode);
        }
        //=============================================================================
        /// <summary>
        /// Метод обновления канала (вызов из основного потока в случае
        /// отдельного потока обновления)
        /// </summary>
        /// <param name="channel"></param>
        protected virtual void UpdateChannel(AbstractChannel channel, ChannelModes mode)
        {
            // Mode-change events may arrive on another thread. BeginInvoke posts the refresh to
            // the UI thread and returns immediately.
            if (this.InvokeRequired)
            {
                DlgUpdateChannel callback = new DlgUpdateChannel(InternalUpdateChannel);
                this.BeginInvoke(
                    callback,
                    channel, mode
                );
                return;
            }
            InternalUpdateChannel(channel, mode);
        }
        //=============================================================================
        /// <summary>
        /// Внутренний метод обновления параметров контрола
        /// </summary>
        /// <param name="channel">канал</param>
        protected virtual void InternalUpdateChannel(AbstractChannel channel, ChannelModes mode)
        {
            try
            {
                // The mode argument is carried through, but the refresh only updates the axis name
                // shown for the selected index.
                InternalUpdateInfo();
            }
            catch
            {
            }
        }
        //=============================================================================
        /// <summary>
        /// Делегат обновления контрола.
        /// </summary>
        protected delegate void DlgUpdateChannel(AbstractChannel channel, ChannelModes mode);
        //=============================================================================
        private int _ax_1_index = 0;
        //=============================================================================
        protected virtual void InternalUpdateInfo()
        {
            // Without a channel, server, machine parameters, drive parameters or NcFunctions, the
            // name box and its Tag are cleared. If the index only finds no axis, the previous text
            // is left in place.
            if (_activeChannel == null || _Server == null || _Server.MachParams == null
                || _Server.MachParams._NcMachParam_t.DriveMachParam == null || _Server.NcFunctions == null)
            {
                textBox_manual_ax_1.Text = "";
                textBox_manual_ax_1.Tag = null;
                return;
            }
            var axis1X = _activeChannel.AxesList.GetAt(_ax_1_index);
            if(axis1X != null)
            {
                textBox_manual_ax_1.Text = axis1X.Name;
                textBox_manual_ax_1.Tag = axis1X;
            }
        }
        //=============================================================================
        private void button_to_Point_Click(object sender, EventArgs e)
        {
            // Each motion handler follows the same gate: connected server, NcFunctions present,
            // and a successful switch to Manual mode. Any failing check silently ends the click.
            if (_activeChannel == null || _activeChannel.Server == null 
                || _activeChannel.Server.ConnectState != ConnectStates.Connected
                || _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            if (_activeChannel.ChangeChannelModeIfNecessary(ChannelModes.Manual, 2000u) != ErrorCodes.NoError)
            {
                return;
            }
            AbstractAxis axis = _activeChannel.AxesList.GetAt(_ax_1_index);
            if(axis == null)
            {
                return;
            }
            int val = 0;
            double first_discr = 0.0;
            double second_discr = 0.0;
            double third_discr = 0.0;

            if (_activeChannel.Server.NcFunctions.GetAxDiscr(axis.Index,
                                                  out first_discr,
                                                  out second_discr,
                                                  out third_discr) != ErrorCodes.NoError)
            {
                return;
            }
            // A non-positive first discrete would make the division below meaningless or infinite,
            // so no command is sent.
            if (first_discr <= 0.0)
                return;


            // Ceiling(x - 0.5) rounds to the nearest integer with halves going down. With discrete
            // 0.5, position 1.3 gives 2.6 - 0.5 = 2.1, so 3; position 1.25 gives exactly 2.5 - 0.5
            // = 2.0, so 2; position -1.25 gives -3.
            val = (int)Math.Ceiling(_pos_value / first_discr - 0.5);
            _activeChannel.Server.NcFunctions.NcJogAbsPos(NcAxAssignment.ChanAx,
                                                _activeChannel.Number,
                                                _ax_1_index,
                                                val);
            
        }
        //=============================================================================
        private void button_to_0_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null
                || _activeChannel.Server.ConnectState != ConnectStates.Connected
                || _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            if (_activeChannel.ChangeChannelModeIfNecessary(ChannelModes.Manual, 2000u) != ErrorCodes.NoError)
            {
                return;
            }

            AbstractAxis axis = _activeChannel.AxesList.GetAt(_ax_1_index);
            if (axis == null)
            {
                return;
            }
            // A spindle is stopped with velocity 0 rather than being positioned, and no discretes
            // are needed for that.
            if (axis.IsSpindle)
            {
                _activeChannel.Server.NcFunctions.NcJogVel(NcAxAssignment.ChanAx,
                                                    _activeChannel.Number,
                                                    _ax_1_index,
                                                    0);
            }
            else
            {
                _activeChannel.Server.NcFunctions.NcJogAbsPos(NcAxAssignment.ChanAx,
                                                        _activeChannel.Number,
                                                        _ax_1_index,
                                                        0);
            }
        }
        //=============================================================================
        private void button_minus_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null
                || _activeChannel.Server.ConnectState != ConnectStates.Connected
                || _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            if (_activeChannel.ChangeChannelModeIfNecessary(ChannelModes.Manual, 2000u) != ErrorCodes.NoError)
            {
                return;
            }
            AbstractAxis axis = _activeChannel.AxesList.GetAt(_ax_1_index);
            if (axis == null)
            {
                return;
            }
            int val = 0;

            double first_discr = 0.0;
            double second_discr = 0.0;
            double third_discr = 0.0;

            if (_activeChannel.Server.NcFunctions.GetAxDiscr(axis.Index,
                                                  out first_discr,
                                                  out second_discr,
                                                  out third_discr) != ErrorCodes.NoError)
            {
                return;
            }

            // Step mode converts the step with the first discrete and sends a relative move.
            // Continuous mode converts the same value with the second discrete and sends it as a
            // velocity. The minus button negates the result in both cases.
            if(!_jog_cont)
            {
                if(first_discr <= 0.0)
                    return;
                val = (int)Math.Ceiling(_jog_value / first_discr - 0.5);
                _activeChannel.Server.NcFunctions.NcJogRelPos(NcAxAssignment.ChanAx,
                                                    _activeChannel.Number,
                                                    _ax_1_index,
                                                    -val);
            }
            else
            {
                if (second_discr <= 0.0)
                    return;
                // For example, a step value of 5 with second discrete 0.01 gives Ceiling(500 -
                // 0.5) = 500, sent here as velocity -500.
                val = (int)Math.Ceiling(_jog_value / second_discr - 0.5);
                _activeChannel.Server.NcFunctions.NcJogVel(NcAxAssignment.ChanAx,
                                                    _activeChannel.Number,
                                                    _ax_1_index,
                                                    -val);
            }
        }
        //=============================================================================
        private void button_plus_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null
                || _activeChannel.Server.ConnectState != ConnectStates.Connected
                || _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            if (_activeChannel.ChangeChannelModeIfNecessary(ChannelModes.Manual, 2000u) != ErrorCodes.NoError)
            {
                return;
            }
            AbstractAxis axis = _activeChannel.AxesList.GetAt(_ax_1_index);
            if (axis == null)
            {
                return;
            }
            int val = 0;

            double first_discr = 0.0;
            double second_discr = 0.0;
            double third_discr = 0.0;

            if (_activeChannel.Server.NcFunctions.GetAxDiscr(axis.Index,
                                                  out first_discr,
                                                  out second_discr,
                                                  out third_discr) != ErrorCodes.NoError)
            {
                return;
            }

            // Same conversion as the minus handler, but the rounded value is sent with a positive
            // sign.
            if (!_jog_cont)
            {
                if (first_discr <= 0.0)
                    return;
                val = (int)Math.Ceiling(_jog_value / first_discr - 0.5);
                _activeChannel.Server.NcFunctions.NcJogRelPos(NcAxAssignment.ChanAx,
                                                    _activeChannel.Number,
                                                    _ax_1_index,
                                                    val);
            }
            else
            {
                if (second_discr <= 0.0)
                    return;
                val = (int)Math.Ceiling(_jog_value / second_discr - 0.5);
                _activeChannel.Server.NcFunctions.NcJogVel(NcAxAssignment.ChanAx,
                                                    _activeChannel.Number,
                                                    _ax_1_index,
                                                    val);
            }
        }
        //=============================================================================
        private void button_NcStop_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null
                || _activeChannel.Server.ConnectState != ConnectStates.Connected
                || _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            // Stop is sent for the channel number without switching mode, so it works in whatever
            // mode the channel is in.
            _activeChannel.Server.NcFunctions.ProcessStop(_activeChannel.Number);
        }
        //=============================================================================
        /// <summary>
        /// Использовать ли непрерывный jog.
        /// </summary>
        private bool _jog_cont = false;
        /// <summary>
        /// Only the flag changes; the next +/- click reads it to choose between a relative move and
        /// a velocity.
        /// </summary>
        private void checkBox_JogCont_CheckedChanged(object sender, EventArgs e)
        {
            _jog_cont = checkBox_JogCont.Checked;
        }
        //=============================================================================
        private void numericUpDown_manual_ax1_ValueChanged(object sender, EventArgs e)
        {
            // Changing the index refreshes the shown axis name immediately. Jog commands pick up
            // the new index on their next click.
            _ax_1_index = (int)numericUpDown_manual_ax1.Value;
            InternalUpdateInfo();
        }
        //=============================================================================
        /// <summary>
        /// Величина шага jog
        /// </summary>
        private double _jog_value = 1.0;
        /// <summary>
        /// Cycles the step through 1 → 2 → 5 → 10 → 20 → 50 → 100 → 1. Any value not in the list,
        /// such as a typed 3, restarts the cycle at 1.
        /// </summary>
        private void button_RapidMulti_Click(object sender, EventArgs e)
        {
            if (_jog_value == 1.0)
            {
                _jog_value = 2.0;
            }
            else if (_jog_value == 2.0)
            {
                _jog_value = 5.0;
            }
            else if (_jog_value == 5.0)
            {
                _jog_value = 10.0;
            }
            else if (_jog_value == 10.0)
            {
                _jog_value = 20.0;
            }
            else if (_jog_value == 20.0)
            {
                _jog_value = 50.0;
            }
            else if (_jog_value == 50.0)
            {
                _jog_value = 100.0;
            }
            else
            {
                _jog_value = 1.0;
            }
            SetJogValueText();
        }
        //=============================================================================
        private void SetJogValueFromEdit()
        {
            // TryParse uses the current culture. Unparsable or negative text leaves the previous
            // step unchanged and does not reformat the box.
            double newVal = _jog_value;
            try
            {
                if (double.TryParse(textBox_JogValue.Text, out newVal))
                {
                    if (newVal >= 0.0)
                    {
                        _jog_value = newVal;
                        SetJogValueText();
                    }
                }
            }
            catch
            {
            }
        }
        //=============================================================================
        private void SetPosValueFromEdit()
        {
            // Unlike the step, negative positions are accepted. Unparsable text keeps the previous
            // target and leaves the button caption as it was.
            double newVal = _pos_value;
            try
            {
                if (double.TryParse(textBox_PosValue.Text, out newVal))
                {
                    _pos_value = newVal;
                    SetPosValueText();
                }
            }
            catch
            {
            }
        }
        private void textBox_PosValue_TextChanged(object sender, EventArgs e)
        {
            SetPosValueFromEdit();
        }

        /// <summary>
        /// Focusing the box re-parses its current text, so the stored value matches the box before
        /// editing starts.
        /// </summary>
        private void textBox_PosValue_Enter(object sender, EventArgs e)
        {
            SetPosValueFromEdit();
        }

        private void textBox_JogValue_TextChanged(object sender, EventArgs e)
        {
            SetJogValueFromEdit();
        }

        private void textBox_JogValue_Enter(object sender, EventArgs e)
        {
            SetJogValueFromEdit();
        }
        //=============================================================================
        private void SetJogValueText()
        {
            // The step is shown with four decimals. The jog box is rewritten only when it differs,
            // which ends the TextChanged → parse → rewrite cycle after one extra round; for
            // example, typing "2" becomes "2.0000".
            button_RapidMulti.Text = _jog_value.ToString("F4");
            if (textBox_JogValue.Text != button_RapidMulti.Text)
            {
                textBox_JogValue.Text = button_RapidMulti.Text;
            }
        }
        /// <summary>
        /// The absolute target for "To point", in the same units that GetAxDiscr's first discrete
        /// converts from. It is updated only from the position box.
        /// </summary>
        private double _pos_value = 0.0;
        private void SetPosValueText()
        {
            // Only the button caption is reformatted; the position box keeps the text exactly as
            // typed.
            button_to_Point.Text = "To " + _pos_value.ToString("F4");
        }

    }
}
