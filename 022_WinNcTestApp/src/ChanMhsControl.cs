/*
 * Shows the active channel's MHS value as "mhs:" text in the inherited label. NcDataUpdate reads
 * the value and marks a change only when it differs from the stored one, and GuiUpdate clears that
 * mark and redraws from the stored value.
 */
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Отображение состояния MHS
    /// </summary>
    public class ChanMhsControl : ChanLabelControl
    {
        protected drv_channel_MHS _cmhs; // текущее состояние

        public ChanMhsControl()
        {
            Name = "ChanModeControlLab";
            // Starts with the same DRV_CMHS_ERROR that NcDataUpdate uses when no channel is
            // active, so the label has text before any NC data is read.
            _cmhs = drv_channel_MHS.DRV_CMHS_ERROR;
            SetMHS();
        }

        // обновить информацию из NC
        public override void NcDataUpdate()
        {
            drv_channel_MHS cmhs = drv_channel_MHS.DRV_CMHS_ERROR;
            if (_activeChannel != null)
            {
                cmhs = _activeChannel.MHS;
            }

            // An unchanged value returns here, so _data_changed is raised only on a real change.
            if (_cmhs == cmhs) return;

            // The new value and the flag are written inside the same LockGui/UnlockGui pair that
            // GuiUpdate takes.
            LockGui();
            _cmhs = cmhs;
            _data_changed = true;
            UnlockGui();
        }

        // обновить элементы GUI
        public override void GuiUpdate()
        {
            LockGui();
            _data_changed = false;

            SetMHS();

            UnlockGui();
        }

        /// <summary>
        /// Отобразить состояние MHS
        /// </summary>
        protected void SetMHS()
        {
            TextControlUtilities.SetText(_label, "mhs:" + EnumUtilities.GetCmhsString(_cmhs));
        }
    }
}
