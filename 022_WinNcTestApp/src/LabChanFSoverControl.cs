/*
 * A user control with two labeled horizontal scrollbars, F and S, that show and set the active
 * channel's feed-rate and spindle override as whole percents. When the user drags a bar, its
 * Scroll handler turns the bar value into a fraction, sends it through _Server.NcFunctions, and
 * then raises ScrollF or ScrollS. Changes reported by the channel's override objects arrive
 * through ChangeChannelDoubleData handlers and are moved to the UI thread before the bars are
 * updated. InternalSetChannel moves those subscriptions from the old channel to the new one and
 * reloads each bar's enabled state, range and value. The two bars are stacked and share the client
 * area.
 */
using EvvaVo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WinNcTestApp
{
    // --------------------------------------------------------------------
    public class LabChanFSoverControl : AbstractChanControlLab
    {
        /// <summary>
        /// Holds designer components; Dispose releases it only when it is not null.
        /// </summary>
        protected IContainer components;
        /// <summary>
        /// Feed-rate override bar, labelled "F"; its Value is the override in percent.
        /// </summary>
        protected LabeledHorScrollbar labeledHorScrollbarF;
        /// <summary>
        /// Spindle override bar, labelled "S", on the same percent scale as the F bar.
        /// </summary>
        protected LabeledHorScrollbar labeledHorScrollbarS;
        // ----------------------------------------------------------------
        public event ScrollEventHandler ScrollF = null;
        // ----------------------------------------------------------------
        public event ScrollEventHandler ScrollS = null;
        // ----------------------------------------------------------------
        public LabChanFSoverControl()
            : base()
        {
            // The bars are created here, so setting their text and handlers has to come after this
            // call.
            InitializeComponent();

            labeledHorScrollbarF.Text = "F";
            labeledHorScrollbarS.Text = "S";

            // The Scroll handlers are the only route by which user input reaches the controller.
            labeledHorScrollbarF.Scroll += new ScrollEventHandler(labeledHorScrollbarF_Scroll);
            labeledHorScrollbarS.Scroll += new ScrollEventHandler(labeledHorScrollbarS_Scroll);

            // Replaces the fixed designer positions with a layout computed from the current client
            // size.
            ReallocateControls();
        }
        // ----------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed whether or not components was set.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        // ----------------------------------------------------------------
        private void InitializeComponent()
        {
            labeledHorScrollbarF = new LabeledHorScrollbar();
            labeledHorScrollbarS = new LabeledHorScrollbar();
            SuspendLayout();
            // 
            // labeledHorScrollbarF
            // 
            labeledHorScrollbarF.BorderStyle = BorderStyle.None;
            labeledHorScrollbarF.Location = new Point(4, 4);
            labeledHorScrollbarF.Maximum = 100;
            labeledHorScrollbarF.Minimum = 0;
            labeledHorScrollbarF.Name = "labeledHorScrollbarF";
            labeledHorScrollbarF.Size = new Size(157, 19);
            labeledHorScrollbarF.TabIndex = 0;
            labeledHorScrollbarF.Value = 0;
            // 
            // labeledHorScrollbarS
            // 
            labeledHorScrollbarS.BorderStyle = BorderStyle.None;
            labeledHorScrollbarS.Location = new Point(4, 25);
            labeledHorScrollbarS.Maximum = 100;
            labeledHorScrollbarS.Minimum = 0;
            labeledHorScrollbarS.Name = "labeledHorScrollbarS";
            labeledHorScrollbarS.Size = new Size(157, 19);
            labeledHorScrollbarS.TabIndex = 1;
            labeledHorScrollbarS.Value = 0;
            // 
            // LabChanFSoverControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labeledHorScrollbarS);
            Controls.Add(labeledHorScrollbarF);
            Name = "LabChanFSoverControl";
            Size = new Size(173, 47);
            ResumeLayout(false);
        }
        // ----------------------------------------------------------------
        private void labeledHorScrollbarS_Scroll(object sender, ScrollEventArgs e)
        {
            // Skips events that did not move the thumb.
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            // Without a connected server, a channel and its spindle override object, there is
            // nothing to write to, so the move is ignored and ScrollS is not raised.
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions == null || _activeChannel == null || _activeChannel.SpindleOverride == null)
            {
                return;
            }
            // вычислим значение в % для проверки
            int _val = (int)(_activeChannel.SpindleOverride.DoubleData * 100);
            // The controller value is scaled the same way as the bar, for example 1.25 becomes
            // 125. If the bar already matches it, no write is sent. This also skips a write when
            // the bar was set from a controller update.
            if (e.NewValue == _val)
            {
                return;
            }
            // запишем новое значение коррекции шпинделя
            double new_val = (double)(e.NewValue) / 100;
            // The percent is turned back into a fraction before sending, for example 80 becomes
            // 0.8, and the channel is addressed by its Number.
            _Server.NcFunctions.SetChannelSpindleOverride(_activeChannel.Number, new_val);
            // вызовем обработчик события
            if (ScrollS != null)
            {
                // Subscribers are told only after a write was issued, and they get the original
                // scroll arguments.
                ScrollS(this, e);
            }
        }
        // ----------------------------------------------------------------
        private void labeledHorScrollbarF_Scroll(object sender, ScrollEventArgs e)
        {
            // Same flow as the spindle handler, but it uses FeedrateOverride,
            // SetChannelFeedOverride and ScrollF.
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions == null || _activeChannel == null || _activeChannel.FeedrateOverride == null)
            {
                return;
            }
            // вычислим значение в % для проверки
            int _val = (int)(_activeChannel.FeedrateOverride.DoubleData * 100);
            // The cast truncates and does not round, so 1.257 gives 125.
            if (e.NewValue == _val)
            {
                return;
            }
            // запишем новое значение скорости подачи
            double new_val = (double)(e.NewValue) / 100;
            _Server.NcFunctions.SetChannelFeedOverride(_activeChannel.Number, new_val);
            // вызовем обработчик события
            if (ScrollF != null)
            {
                ScrollF(this, e);
            }
        }
        // ----------------------------------------------------------------
        protected override void ReallocateControls()
        {
            // Called from the constructor, and through the override presumably from the base class
            // on resize.
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            // F takes the top half. With a height of 47, F gets rows 0 to 22 (height 23).
            labeledHorScrollbarF.SetBounds(0, 0, width, height/2);
            // S takes the remaining rows, so an odd height is not lost. With 47, S starts at 23
            // with height 24.
            labeledHorScrollbarS.SetBounds(0, height/2, width, height - height/2);
        }
        // ----------------------------------------------------------------
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            // отпишемся от событий предыдущиего канала
            if (_activeChannel != null)
            {
                // Unsubscribing first stops the old channel from moving this control's bars after
                // the switch. If the same channel is passed again, this pair of steps leaves
                // exactly one subscription.
                if (_activeChannel.FeedrateOverride != null)
                {
                    _activeChannel.FeedrateOverride.ChangeChannelDoubleData -= FeedrateOverride_ChangeChannelDoubleData;
                }
                if (_activeChannel.SpindleOverride != null)
                {
                    _activeChannel.SpindleOverride.ChangeChannelDoubleData -= SpindleOverride_ChangeChannelDoubleData;
                }
            }
            // запомним значение канала
            _activeChannel = channel;
            // а теперь подпишемся на события активного канала
            if (_activeChannel != null)
            {
                // Each override is hooked only if that channel has it. The missing one is also
                // disabled in InternalInitUpdateOverInfo.
                if (_activeChannel.FeedrateOverride != null)
                {
                    _activeChannel.FeedrateOverride.ChangeChannelDoubleData += FeedrateOverride_ChangeChannelDoubleData;
                }
                if (_activeChannel.SpindleOverride != null)
                {
                    _activeChannel.SpindleOverride.ChangeChannelDoubleData += SpindleOverride_ChangeChannelDoubleData;
                }
            }
            // Reloads range and value right away instead of waiting for the next change event.
            InitUpdateOverInfo();
        }
        // ----------------------------------------------------------------
        private void SpindleOverride_ChangeChannelDoubleData(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            // Can fire on a non-UI thread, so it goes through the marshalling method.
            UpdateSpindleOverInfo(args.double_data);
        }
        // ----------------------------------------------------------------
        private void FeedrateOverride_ChangeChannelDoubleData(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            UpdateFeedrateOverInfo(args.double_data);
        }
        // ----------------------------------------------------------------
        protected virtual void InitUpdateOverInfo()
        {
            // When called off the UI thread, the reload is queued with BeginInvoke and this call
            // returns without waiting for it.
            if (this.InvokeRequired)
            {
                DlgVoid handler = new DlgVoid(InternalInitUpdateOverInfo);
                BeginInvoke(handler, null);
                return;
            }
            InternalInitUpdateOverInfo();
        }
        // ----------------------------------------------------------------
        protected virtual void InternalInitUpdateOverInfo()
        {
            int value = 0;
            try
            {
                // Channel numbers are used 1-based. With Count 2, Number 2 passes and Number 3
                // disables both bars. Missing server data or no channel also disables both.
                if (_Server == null || _Server.MachParams == null || _Server.MachParams.DataHolder == null ||
                     _Server.MachParams.DataHolder.Channels == null || _activeChannel == null || _Server.MachParams.DataHolder.Channels.Count < _activeChannel.Number)
                {
                    labeledHorScrollbarF.Enabled = false;
                    labeledHorScrollbarS.Enabled = false;
                    return;
                }
                // Per-channel limits for both bars come from this machine parameter holder.
                ChannelMachParamHolder mph = _Server.MachParams.DataHolder.Channels[_activeChannel.Number - 1];
                if (_activeChannel.FeedrateOverride == null)
                {
                    labeledHorScrollbarF.Enabled = false;
                }
                else
                {
                    // Re-enables a bar that an earlier channel or a failed check had disabled.
                    if (labeledHorScrollbarF.Enabled == false)
                    {
                        labeledHorScrollbarF.Enabled = true;
                    }
                    // The limits are used as whole numbers with no scaling, while the current
                    // value is multiplied by 100. Minimum and Maximum are set before Value, so the
                    // value is applied against the new range.
                    value = (int)mph.MinFeedrateOverride;
                    if (labeledHorScrollbarF.Minimum != value)
                    {
                        labeledHorScrollbarF.Minimum = value;
                    }
                    value = (int)mph.MaxFeedrateOverride;
                    if (labeledHorScrollbarF.Maximum != value)
                    {
                        labeledHorScrollbarF.Maximum = value;
                    }
                    // Each property is written only when it differs, to avoid needless
                    // assignments.
                    value = (int)(_activeChannel.FeedrateOverride.DoubleData * 100);
                    if (labeledHorScrollbarF.Value != value)
                    {
                        labeledHorScrollbarF.Value = value;
                    }
                }
                // If any step throws, the catch swallows it and the remaining steps, including the
                // whole S section, are skipped.
                if (_activeChannel.SpindleOverride == null)
                {
                    labeledHorScrollbarS.Enabled = false;
                }
                else
                {
                    if (labeledHorScrollbarS.Enabled == false)
                    {
                        labeledHorScrollbarS.Enabled = true;
                    }
                    value = (int)mph.MinSpindleOverride;
                    if (labeledHorScrollbarS.Minimum != value)
                    {
                        labeledHorScrollbarS.Minimum = value;
                    }
                    value = (int)mph.MaxSpindleOverride;
                    if (labeledHorScrollbarS.Maximum != value)
                    {
                        labeledHorScrollbarS.Maximum = value;
                    }
                    value = (int)(_activeChannel.SpindleOverride.DoubleData * 100);
                    if (labeledHorScrollbarS.Value != value)
                    {
                        labeledHorScrollbarS.Value = value;
                    }
                }
            }
            catch
            {
            }
        }
        // ----------------------------------------------------------------
        protected virtual void UpdateSpindleOverInfo(double val)
        {
            // Same marshalling as InitUpdateOverInfo. The value is passed as the single delegate
            // argument.
            if (this.InvokeRequired)
            {
                DlgDouble handler = new DlgDouble(InternalUpdateSpindleOverInfo);
                BeginInvoke(handler, new object[] { val });
                return;
            }
            InternalUpdateSpindleOverInfo(val);
        }
        // ----------------------------------------------------------------
        protected virtual void InternalUpdateSpindleOverInfo(double val)
        {
            try
            {
                // Получим значение в %
                int _val = (int)(_activeChannel.SpindleOverride.DoubleData * 100);
                // DoubleData is read again when this runs on the UI thread. If the channel or its
                // spindle override is null, the exception is swallowed and the bar keeps its
                // value.
                if (labeledHorScrollbarS.Value != _val)
                {
                    labeledHorScrollbarS.Value = _val;
                }
            }
            catch
            {
            }
        }
        // ----------------------------------------------------------------
        protected virtual void UpdateFeedrateOverInfo(double val)
        {
            // Feed-rate counterpart of UpdateSpindleOverInfo, queued with BeginInvoke when off the
            // UI thread.
            if (this.InvokeRequired)
            {
                DlgDouble handler = new DlgDouble(InternalUpdateFeedrateOverInfo);
                BeginInvoke(handler, new object[] { val });
                return;
            }
            InternalUpdateFeedrateOverInfo(val);
        }
        // ----------------------------------------------------------------
        protected virtual void InternalUpdateFeedrateOverInfo(double val)
        {
            try
            {
                // Получим значение в %
                int _val = (int)(_activeChannel.FeedrateOverride.DoubleData * 100);
                // Writes only on change. Errors, including a null channel, are swallowed and the
                // bar is left as it was.
                if (labeledHorScrollbarF.Value != _val)
                {
                    labeledHorScrollbarF.Value = _val;
                }
            }
            catch
            {
            }
        }
    }
}
