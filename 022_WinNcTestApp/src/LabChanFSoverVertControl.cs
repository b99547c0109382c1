/*
 * A user control with two labeled vertical scrollbars, F and S, side by side, that show and set
 * the active channel's feed-rate and spindle override as whole percents. A user scroll is turned
 * into a fraction and written through _Server.NcFunctions, after which ScrollF or ScrollS is
 * raised. Override changes reported by the channel come in through ChangeChannelDoubleData
 * handlers and are posted to the UI thread before the bars are updated. Changing the channel moves
 * the event subscriptions and reloads each bar's enabled state, limits and value from the
 * channel's machine parameters.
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
    public class LabChanFSoverVertControl : AbstractChanControlLab
    {
        /// <summary>
        /// Designer component container, released in Dispose only when it is not null.
        /// </summary>
        protected IContainer components;
        /// <summary>
        /// Feed-rate override bar, labelled "F", with its Value in percent.
        /// </summary>
        protected LabeledVertScrollbar labeledVertScrollbarF;
        /// <summary>
        /// Spindle override bar, labelled "S", on the same percent scale.
        /// </summary>
        protected LabeledVertScrollbar labeledVertScrollbarS;

        // ----------------------------------------------------------------
        public event ScrollEventHandler ScrollF = null;
        // ----------------------------------------------------------------
        public event ScrollEventHandler ScrollS = null;
        // ----------------------------------------------------------------
        public LabChanFSoverVertControl()
            : base()
        {
            // The bars exist only after this call, so the property settings and handlers below
            // depend on it.
            InitializeComponent();

            // MinMaxSwap is set on both bars before any range or value is loaded from a channel.
            labeledVertScrollbarF.MinMaxSwap = true;
            labeledVertScrollbarS.MinMaxSwap = true;
            labeledVertScrollbarF.Text = "F";
            labeledVertScrollbarS.Text = "S";

            // User scrolling reaches the controller only through these two handlers.
            labeledVertScrollbarF.Scroll += new ScrollEventHandler(labeledVertScrollbarF_Scroll);
            labeledVertScrollbarS.Scroll += new ScrollEventHandler(labeledVertScrollbarS_Scroll);

            // Sizes the bars to the client area instead of the designer positions.
            ReallocateControls();
        }
        // ----------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // The base Dispose always runs after the optional container release.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        // ----------------------------------------------------------------
        private void InitializeComponent()
        {
            labeledVertScrollbarF = new LabeledVertScrollbar();
            labeledVertScrollbarS = new LabeledVertScrollbar();
            SuspendLayout();
            // 
            // labeledVertScrollbarF
            // 
            labeledVertScrollbarF.BorderStyle = BorderStyle.None;
            labeledVertScrollbarF.Location = new Point(4, 4);
            labeledVertScrollbarF.Maximum = 100;
            labeledVertScrollbarF.Minimum = 0;
            labeledVertScrollbarF.Name = "labeledVertScrollbarF";
            labeledVertScrollbarF.Size = new Size(157, 19);
            labeledVertScrollbarF.TabIndex = 0;
            labeledVertScrollbarF.Value = 0;
            // 
            // labeledVertScrollbarS
            // 
            labeledVertScrollbarS.BorderStyle = BorderStyle.None;
            labeledVertScrollbarS.Location = new Point(4, 25);
            labeledVertScrollbarS.Maximum = 100;
            labeledVertScrollbarS.Minimum = 0;
            labeledVertScrollbarS.Name = "labeledVertScrollbarS";
            labeledVertScrollbarS.Size = new Size(157, 19);
            labeledVertScrollbarS.TabIndex = 1;
            labeledVertScrollbarS.Value = 0;
            // 
            // LabChanFSoverVertControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(labeledVertScrollbarS);
            Controls.Add(labeledVertScrollbarF);
            Name = "LabChanFSoverControl";
            Size = new Size(173, 47);
            ResumeLayout(false);

        }
        // ----------------------------------------------------------------
        private void labeledVertScrollbarS_Scroll(object sender, ScrollEventArgs e)
        {
            // A scroll that leaves the value unchanged is ignored.
            if (e.NewValue == e.OldValue)
            {
                return;
            }
            // The move is dropped, and ScrollS is not raised, unless the server is connected, has
            // NcFunctions, and the active channel has a spindle override.
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions == null || _activeChannel == null || _activeChannel.SpindleOverride == null)
            {
                return;
            }
            // вычислим значение в % для проверки
            int _val = (int)(_activeChannel.SpindleOverride.DoubleData * 100);
            // Converts the controller fraction to percent, for example 0.9 becomes 90. No write is
            // sent when the bar already shows it.
            if (e.NewValue == _val)
            {
                return;
            }
            // запишем новое значение коррекции шпинделя
            double new_val = (double)(e.NewValue) / 100;
            // Sends the percent as a fraction, for example 110 becomes 1.1, to the channel with
            // this Number.
            _Server.NcFunctions.SetChannelSpindleOverride(_activeChannel.Number, new_val);
            // вызовем обработчик события
            if (ScrollS != null)
            {
                // Raised only after the write call returns, with the unchanged scroll arguments.
                ScrollS(this, e);
            }
        }
        // ----------------------------------------------------------------
        private void labeledVertScrollbarF_Scroll(object sender, ScrollEventArgs e)
        {
            // Feed-rate version of the spindle handler. It uses FeedrateOverride,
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
            // The integer cast drops the fraction, so 0.999 gives 99, not 100.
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
            // The bars split the width and each takes the full height.
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            // F takes the left half. With a width of 173, F is 86 pixels wide at x 0.
            labeledVertScrollbarF.SetBounds(0, 0, width/2, height);
            // S takes the rest so an odd width is fully used. With 173, S starts at 86 and is 87
            // wide.
            labeledVertScrollbarS.SetBounds(width/2, 0, width - width/2, height);
        }
        // ----------------------------------------------------------------
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            // отпишемся от событий предыдущиего канала
            if (_activeChannel != null)
            {
                // Detaching the old channel's handlers first keeps its changes from reaching this
                // control after the switch.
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
                // Subscribes only to overrides the new channel actually has. A null override
                // leaves its bar disabled by the reload below.
                if (_activeChannel.FeedrateOverride != null)
                {
                    _activeChannel.FeedrateOverride.ChangeChannelDoubleData += FeedrateOverride_ChangeChannelDoubleData;
                }
                if (_activeChannel.SpindleOverride != null)
                {
                    _activeChannel.SpindleOverride.ChangeChannelDoubleData += SpindleOverride_ChangeChannelDoubleData;
                }
            }
            // Brings the bars in line with the new channel immediately.
            InitUpdateOverInfo();
        }
        // ----------------------------------------------------------------
        private void SpindleOverride_ChangeChannelDoubleData(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            // Channel events may arrive off the UI thread, so they go through
            // UpdateSpindleOverInfo.
            UpdateSpindleOverInfo(args.double_data);
        }
        // ----------------------------------------------------------------
        private void FeedrateOverride_ChangeChannelDoubleData(object sender, ChangeChannelDoubleDataEventArgs args)
        {
            // Routed through UpdateFeedrateOverInfo for the same thread handling.
            UpdateFeedrateOverInfo(args.double_data);
        }
        // ----------------------------------------------------------------
        protected virtual void InitUpdateOverInfo()
        {
            // Off the UI thread, the reload is posted asynchronously and this method returns
            // before it runs.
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
                // The channel list is indexed by Number minus 1. A Count lower than Number,
                // missing machine data or no channel disables both bars and stops.
                if (_Server == null || _Server.MachParams == null || _Server.MachParams.DataHolder == null ||
                     _Server.MachParams.DataHolder.Channels == null || _activeChannel == null || _Server.MachParams.DataHolder.Channels.Count < _activeChannel.Number)
                {
                    labeledVertScrollbarF.Enabled = false;
                    labeledVertScrollbarS.Enabled = false;
                    return;
                }
                // Holder of this channel's minimum and maximum override limits.
                ChannelMachParamHolder mph = _Server.MachParams.DataHolder.Channels[_activeChannel.Number - 1];
                if (_activeChannel.FeedrateOverride == null)
                {
                    labeledVertScrollbarF.Enabled = false;
                }
                else
                {
                    // Turns the bar back on if a previous channel left it disabled.
                    if (labeledVertScrollbarF.Enabled == false)
                    {
                        labeledVertScrollbarF.Enabled = true;
                    }
                    // The limits are taken unscaled, but the current value is multiplied by 100.
                    // The range is written before Value so the value is applied within the new
                    // limits.
                    value = (int)mph.MinFeedrateOverride;
                    if (labeledVertScrollbarF.Minimum != value)
                    {
                        labeledVertScrollbarF.Minimum = value;
                    }
                    value = (int)mph.MaxFeedrateOverride;
                    if (labeledVertScrollbarF.Maximum != value)
                    {
                        labeledVertScrollbarF.Maximum = value;
                    }
                    // Every property is assigned only when it actually differs.
                    value = (int)(_activeChannel.FeedrateOverride.DoubleData * 100);
                    if (labeledVertScrollbarF.Value != value)
                    {
                        labeledVertScrollbarF.Value = value;
                    }
                }
                // An exception anywhere in this block lands in the empty catch, which skips
                // whatever steps remain.
                if (_activeChannel.SpindleOverride == null)
                {
                    labeledVertScrollbarS.Enabled = false;
                }
                else
                {
                    if (labeledVertScrollbarS.Enabled == false)
                    {
                        labeledVertScrollbarS.Enabled = true;
                    }
                    value = (int)mph.MinSpindleOverride;
                    if (labeledVertScrollbarS.Minimum != value)
                    {
                        labeledVertScrollbarS.Minimum = value;
                    }
                    value = (int)mph.MaxSpindleOverride;
                    if (labeledVertScrollbarS.Maximum != value)
                    {
                        labeledVertScrollbarS.Maximum = value;
                    }
                    value = (int)(_activeChannel.SpindleOverride.DoubleData * 100);
                    if (labeledVertScrollbarS.Value != value)
                    {
                        labeledVertScrollbarS.Value = value;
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
            // Posts the update to the UI thread with the value as its only argument when called
            // from another thread.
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
                // Reads the current DoubleData when it runs. A null channel or override throws
                // into the empty catch and leaves the bar unchanged.
                if (labeledVertScrollbarS.Value != _val)
                {
                    labeledVertScrollbarS.Value = _val;
                }
            }
            catch
            {
            }
        }
        // ----------------------------------------------------------------
        protected virtual void UpdateFeedrateOverInfo(double val)
        {
            // Feed-rate counterpart. Off the UI thread it is queued with BeginInvoke.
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
                // The bar is assigned only when the percent differs. Any failure is swallowed.
                if (labeledVertScrollbarF.Value != _val)
                {
                    labeledVertScrollbarF.Value = _val;
                }
            }
            catch
            {
            }
        }
    }
}
