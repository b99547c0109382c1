/*
 * Drive parameter collection for the BR dump format. It carries the startup-number counter shared
 * while parsing and reads the header's date/time line.
 */
using System;

namespace EvvaVo
{
    /// <summary>
    /// 
    /// </summary>
    public class BrDriveParameters : DriveParameters
    {
        /// <summary>
        /// Reset to 0 by BrConvertor at its Init line and incremented by each startup-enabled
        /// BrDriveParameter.
        /// </summary>
        protected UInt16 _last_startup_number;

        #region properties

        /// <summary>
        /// 
        /// </summary>
        public BrDriveParameters()
        {
            _format = DriveParametersFormat.BR;
        }

        /// <summary>
        /// 
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public UInt16 LastStartupNumber
        {
            get { return _last_startup_number; }
            set { _last_startup_number = value; }
        }

        #endregion properties

        /// <summary>
        /// 
        /// </summary>
        public sealed class Tags
        {
        }

        #region methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes AddDriveInfo_DateTime(String line)
        {
            ErrorCodes res = AddDriveInfoLine(line);
            if (res != ErrorCodes.NoError)
            {
                return res;
            }

            // An empty date line is stored as info and accepted without setting _dt; otherwise the
            // line must parse as a UTC date/time.
            if (String.IsNullOrEmpty(line) == true)
            {
                return ErrorCodes.NoError;
            }
            if (BaseInvariantDataParser.TryParseDateTimeUTC(line, out _dt) == false)
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        #endregion methods
    } // class BrDriveParameters
} // namespace EvvaVo
