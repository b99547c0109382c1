using System;

using System.Runtime.InteropServices;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Channel stop data.
    /// </summary>
    [Serializable(), StructLayout(LayoutKind.Sequential, Pack = 1), TypeConverter(typeof(PropertySorter)), RefreshProperties(RefreshProperties.All)]
    public class CH_STOP_DATA
    {
        /// <summary>
        /// CH_STOP_DATA_T.
        /// </summary>
        protected CH_STOP_DATA_T _csd;
        /// <summary>
        /// Constructor. 
        /// </summary>
        public CH_STOP_DATA()
        {
            _csd = new CH_STOP_DATA_T();
        }
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="csd"> Channel stop data CH_STOP_DATA_T.</param>
        public CH_STOP_DATA(CH_STOP_DATA_T csd)
        {
            _csd = csd;
        }
        /// <summary>
        /// Get data. 
        /// </summary>
        /// <returns> Return CH_STOP_DATA_T.</returns>
        public CH_STOP_DATA_T GetData()
        {
            return _csd;
        }
        /// <summary>
        /// Channel number(from 1).
        /// </summary>
        public uint ChanNum
        {
            // The kernel index is 0-based and the displayed channel number is 1-based, so index 0
            // shows as channel 1.
            get { return _csd.uint32_chan_index + 1; }
        }
        /// <summary>
        /// Flag that mode was exist.
        /// </summary>
        public bool IsActive
        {
            // Any non-zero byte counts as active.
            get { if (0 == _csd.uint8_stop_data_active)return false; else return true; }
        }
        /// <summary>
        /// Flag that thread is it'll run.
        /// </summary>
        public bool IsRun
        {
            // Any non-zero byte counts as running.
            get { if (0 == _csd.uint8_stop_data_run)return false; else return true; }
        }
        /// <summary>
        /// Last running mode.
        /// </summary>
        public ChannelModes Mode
        {
            get
            {
                try
                {
                    return (ChannelModes)_csd.uint8_chan_mode;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return ChannelModes.Inactive;
                }
            }
        }
        /// <summary>
        /// Last channel state.
        /// </summary>
        public ChannelStates State
        {
            get
            {
                try
                {
                    return (ChannelStates)_csd.uint8_chan_state;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return ChannelStates.Inactive;
                }
            }
        }
        /// <summary>
        /// Axes coordinate system transformation mode.
        /// </summary>
        public ChannelKinematics Kinematic
        {
            get
            {
                try
                {
                    return (ChannelKinematics)_csd.kinematics;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return ChannelKinematics.NullTransform;
                }
            }
        }
        /// <summary>
        /// Instance: NC Engine versions.
        /// </summary>
        public string Versions
        {
            get
            {
                // Shows the five version numbers stored in the stop data, each labelled for
                // display.
                return String.Format( "NCMAJ:{0} NCMIN:{1} MPMAJ:{2} MPMIN:{3} FS:{4}", 
                    _csd.uint32_nc_major_version, _csd.uint32_nc_minor_version, _csd.uint32_nc_mp_major_version, _csd.uint32_nc_mp_minor_version, _csd.uint32_nc_fs_version);
            }
        }
        /// <summary>
        /// Instance: Channel last stop data time.
        /// </summary>
        public DateTime StopDataTime
        {
            get
            {
                DateTime dt;
                // The stored value is a Unix time that TimeUtilites converts. Its result is
                // returned whatever the conversion reports.
                TimeUtilites.UnixTimeToDateTime(_csd.uint32_dtStopDataTime, out dt);
                return dt;
            }
        }
        /// <summary>
        /// Get axis info string.
        /// </summary>
        /// <param name="index"> Axis index.</param>
        /// <returns> Return string data about:MachineAxis, ProgAxis and position.</returns>
        public string GetAxInfoString(int index)
        {
            // Only indexes 0 to 15 are accepted, and ax_nums must hold at least 16 entries.
            // Otherwise an empty string is returned instead of throwing.
            if (index < 0 || index >= 16 || _csd.ax_nums == null || _csd.ax_nums.Length < 16)
            { return ""; }
            // The displayed axis number is index + 1, so index 0 prints as "1:".
            return String.Format("{0}: ax. {1} idx:{2} pos:{3} ", index + 1, _csd.ax_nums[index], _csd.prog_coord_idx[index], _csd.stop_pos[index]);
        }
        /// <summary>
        /// Get string about current active code. Line, stack, index.
        /// </summary>
        /// <returns> Return string.</returns>
        public string GetFpString()
        {
            // The file name bytes are decoded by TextUtilites before formatting.
            string filename = TextUtilites.GetUnicodeString(_csd.filename);
            return String.Format("file: {0} fp:{1} lev:{2} ind:{3} ", filename, _csd.filepos.filepos, _csd.filepos.stack_level, _csd.filepos.file_index);
        }
    }
}
