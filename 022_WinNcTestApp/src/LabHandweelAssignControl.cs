/*
 * Lets the user assign each of the channel's handwheels to one of its axes. A row of numbered
 * buttons stands for the handwheels, and a combo box lists "None" followed by the axes of the
 * active channel. Clicking button N writes the combo's selected index as handwheel N's axis
 * number. Button captions are rebuilt from the channel's current assignments whenever its
 * ChanHwAssignChanged event fires. The active channel is swapped in InternalSetChannel, which
 * moves that event subscription to the new channel, and it is cleared whenever the server leaves
 * the Connected state. Channel refreshes are marshalled to the UI thread before any control is
 * touched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabHandweelAssignControl : AbstractChanControlLab
    {
        /// <summary>
        /// Sets default captions "1".."N" on the buttons before any channel is known, then fills
        /// the combo with "None" only. The click handler is attached last, so no assignment can be
        /// written during construction.
        /// </summary>
        public LabHandweelAssignControl()
        {
            InitializeComponent();
            ReallocateControls();

            var btns = button_control.ControlsArr;
            if (btns != null && btns.Length > 0)
            {
                // The loop counter is 1-based so it can be used directly as the caption, while the
                // array is indexed with i - 1.
                for (int i = 1; i <= btns.Length; i++)
                {
                    btns[i - 1].Text = i.ToString();
                }
            }
            // Called directly rather than through UpdateChannel because the constructor already
            // runs on the UI thread.
            InternalUpdateChannel(null);
            button_control.ControlClickNum += new EventHandler<ControlClickData<Button>>(button_control_ControlClickNum);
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
            this.label1 = new System.Windows.Forms.Label();
            this.button_control = new LabButtonsControl();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 85);
            this.label1.TabIndex = 0;
            this.label1.Text = "Назначение";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button_control
            // 
            this.button_control.Location = new System.Drawing.Point(227, 23);
            this.button_control.Name = "button_control";
            this.button_control.Size = new System.Drawing.Size(237, 39);
            this.button_control.TabIndex = 1;
            this.button_control.Count = 4;
            // 
            // comboBox1
            // 
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(100, 33);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(121, 21);
            this.comboBox1.TabIndex = 2;
            // 
            // LabHandweelAssignControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.button_control);
            this.Controls.Add(this.label1);
            this.Name = "LabHandweelAssignControl";
            this.Size = new System.Drawing.Size(467, 85);
            this.ResumeLayout(false);

        }

        protected System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label label1;
        /// <summary>
        /// One button per handwheel; the designer sets Count to 4, and UpdateButtons and the click
        /// handler both map button k to handwheel k - 1.
        /// </summary>
        protected LabButtonsControl button_control;
        protected System.Windows.Forms.ComboBox comboBox1;

        #endregion

        //=============================================================================
        /// <summary>
        /// виртуальный метод для переразмещения контроллов
        /// </summary>
        protected override void ReallocateControls()
        {
            // Splits the width into sixths: the label takes one, the buttons four, and the combo
            // the remainder. For example, width 467 gives stNumWidth 77, so the label spans 0–77,
            // the buttons 77–385 (308 px) and the combo 385–467 (82 px). Every control gets the
            // combo height.
            int lWidth = this.ClientSize.Width;
            int comboHeight = LabComboBoxUtilities.GetComboHeight();
            int stNumWidth = lWidth / 6;
            int curLeft = 0;
            // Any exception while positioning is swallowed; Invalidate still runs afterwards.
            try
            {
                label1.SetBounds(0, 0, stNumWidth, comboHeight);
                curLeft += stNumWidth;
                button_control.SetBounds(curLeft, 0, stNumWidth * 4, comboHeight);
                curLeft += stNumWidth * 4;
                comboBox1.SetBounds(curLeft, 0, lWidth - curLeft, comboHeight);
            }
            catch
            {

            }

            Invalidate();
        }
        //=============================================================================
        /// <summary>
        /// виртуальный метод для инициализации контрола
        /// </summary>
        /// <param name="server">сервер</param>
        /// <param name="activate">активировать ли после инициализации</param>
        /// <returns>в случае ошибки отличное от нуля</returns>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // The base initialisation must succeed first; on error the code returns before
            // subscribing, so DestroyControl's unsubscribe has nothing to undo.
            var err = base.InitControl(server, activate);
            if (err != ErrorCodes.NoError)
                return err;

            if (_Server != null)
            {
                // This is paired with the removal in DestroyControl. The same _Server instance
                // must still be set there for the handler to come off.
                _Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);
            }
            return ErrorCodes.NoError;
        }
        //=============================================================================
        private void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            // Any state other than Connected clears the channel. That unhooks its event and resets
            // the combo and buttons to their no-channel look.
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
                // A new delegate instance can be removed with -= because delegate equality
                // compares the target object and method, not the reference.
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
            // The old channel is unhooked before the field changes. Otherwise its assignment
            // events would keep refreshing buttons for a channel no longer shown.
            if (_activeChannel != null)
            {
                _activeChannel.ChanHwAssignChanged -= new OnChangeChanHwAssign(_activeChannel_ChanHwAssignChanged);
            }

            _activeChannel = channel;
            UpdateChannel(_activeChannel);

            if (_activeChannel != null)
            {
                _activeChannel.ChanHwAssignChanged += new OnChangeChanHwAssign(_activeChannel_ChanHwAssignChanged);
            }
        }
        //=============================================================================
        private void _activeChannel_ChanHwAssignChanged(object sender, ChangeChanHwAssignEventArgs args)
        {
            // Only the button captions are rebuilt here; the combo's axis list is left unchanged.
            UpdateButtons();
        }
        //=============================================================================
        /// <summary>
        /// Метод обновления канала (вызов из основного потока в случае
        /// отдельного потока обновления)
        /// </summary>
        /// <param name="channel"></param>
        protected virtual void UpdateChannel(AbstractChannel channel)
        {
            // Channel and server events may arrive on another thread. BeginInvoke posts the
            // refresh to the UI thread and returns without waiting for it.
            if (this.InvokeRequired)
            {
                DlgUpdateChannel callback = new DlgUpdateChannel(InternalUpdateChannel);
                this.BeginInvoke(
                    callback,
                    channel
                );
                return;
            }

            InternalUpdateChannel(channel);
        }
        //=============================================================================
        /// <summary>
        /// Внутренний метод обновления параметров контрола
        /// </summary>
        /// <param name="channel">канал</param>
        protected virtual void InternalUpdateChannel(AbstractChannel channel)
        {
            try
            {
                // Index 0 is always "None", which the click handler writes as axis number 0. Clear
                // also resets SelectedIndex to -1, and for a real channel no item is reselected.
                comboBox1.Items.Clear();
                comboBox1.Items.Add("None");
                if (channel == null)
                {
                    comboBox1.SelectedIndex = 0;
                    UpdateButtons();
                    return;
                }
                if ((channel != null) && (channel.AxesList.GetCount() > 0))
                {
                    String txt = "";
                    AbstractAxis axis = null;
                    for (int i = 0; i < channel.AxesList.GetCount(); i++)
                    {
                        axis = channel.AxesList.GetAt(i);
                        if (axis != null)
                        {
                            // Each axis is captioned with its 1-based list position, plus its name
                            // when it has one. For example, the axis at position 0 named X becomes
                            // "Ось 1 (X)".
                            txt = "Ось " + (i + 1).ToString();
                            if (!String.IsNullOrEmpty(axis.Name))
                            {
                                txt += " (";
                                txt += axis.Name;
                                txt += ")";
                            }
                            comboBox1.Items.Add(txt);
                        }
                    }
                }
                UpdateButtons();
            }
            catch
            {
            }
        }
        //=============================================================================
        /// <summary>
        /// обновление текста на кнопках
        /// </summary>
        protected void UpdateButtons()
        {
            // Rebuilds every button caption as "handwheel" or "handwheel-axis(name)". For example,
            // if handwheel 2 is assigned axis number 3 named Z, button 2 reads "2-3(Z)". Every
            // button is re-enabled on each pass.
            try
            {
                string txt = "";
                AbstractAxis axis = null;
                var bts = button_control.ControlsArr;
                if (bts == null || bts.Length == 0)
                    return;

                for (int i = 1; i <= bts.Length; i++)
                {
                    axis = null;
                    bts[i-1].Enabled = true;
                    txt = i.ToString();
                    // Falls back to the bare number when there is no channel or no axes, or when
                    // the channel has fewer handwheels than this button's number.
                    if ((_activeChannel == null) || (_activeChannel.ChannelHandwheels == null)
                        || (_activeChannel.ChannelHandwheels.Length < i)
                        || (_activeChannel.AxesList == null) || (_activeChannel.AxesList.GetCount() == 0))
                    {
                        bts[i - 1].Text = txt;
                        continue;
                    }
                    // ChanAxNumber is 1-based, with 0 meaning the handwheel is unassigned; hence
                    // the num - 1 lookup below.
                    int num = (int)_activeChannel.ChannelHandwheels[i-1].ChanAxNumber;
                    if (num == 0)
                    {
                        bts[i - 1].Text = txt;
                        continue;
                    }
                    axis = _activeChannel.AxesList.GetAt(num - 1);
                    if (axis == null)
                    {
                        bts[i - 1].Text = txt;
                        continue;
                    }

                    txt += "-";
                    txt += num.ToString();

                    if (!String.IsNullOrEmpty(axis.Name))
                    {
                        txt += "(";
                        txt += axis.Name;
                        txt += ")";
                    }
                    bts[i - 1].Text = txt;
                }
            }
            catch
            {
            }
        }
        //=============================================================================
        /// <summary>
        /// Делегат обновления контрола.
        /// </summary>
        protected delegate void DlgUpdateChannel(AbstractChannel channel);

        /// <summary>
        /// e.controlNum is the 1-based button number. Clicks for buttons past the channel's
        /// handwheel count are ignored. The handler does not refresh captions itself; they change
        /// when the channel raises ChanHwAssignChanged.
        /// </summary>
        private void button_control_ControlClickNum(object sender, ControlClickData<Button> e)
        {
            if ((_activeChannel == null) || (_activeChannel.ChannelHandwheels == null)
                || (_activeChannel.ChannelHandwheels.Length < e.controlNum))
            {
                return;
            }
            try
            {
                int num = comboBox1.SelectedIndex;
                // With nothing selected SelectedIndex is -1, which is written as 0, the same as
                // choosing "None".
                if (num < 0)
                    num = 0;
                _activeChannel.ChannelHandwheels[e.controlNum - 1].SetChanAxNumber((uint)num);
            }
            catch
            {
            }
        }
    }
}
