/*
 * Presents one drive's regulator information record as read-only text and sub-objects for a
 * property grid, ordered by PropertyOrder through the PropertySorter converter. ChangeData stores
 * the record and, while the server is connected, looks up the drive's machine parameters, the
 * enabled axis bound to the same drive index and a Regulator. It then pushes the matching parts of
 * the record into the main, PID and diagnostic wrappers. Position and velocity properties show the
 * raw count next to a value in the axis' unit, converted with the drive's machine-parameter
 * factors.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using EvvaVo;

namespace WinNcTestApp
{
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class OneRegDriveData
    {
        /// <summary>
        /// Latest record given to ChangeData; every display property reads from it on each get.
        /// </summary>
        protected DRIVE_REG_INFO_DATA_T _data;
        protected AbstractServer _server;
        /// <summary>
        /// Axis and drive machine parameters from the last successful lookup; they keep their
        /// values when a later lookup is skipped or fails.
        /// </summary>
        protected AbstractAxis _ax;
        protected DriveMachParamHolder _drv_mph;
        protected MainRegData _main_reg;
        protected PidRegData _pid_in;
        protected PidRegData _pid_feedback_pos;
        protected PidRegData _pid_feedback_vel;
        protected PidRegData _pid_delta;
        protected PidRegData _pid_feedback_torq;
        protected PidRegData _pid_out;
        protected RegDiagData _reg_diag_data;
        /// <summary>
        /// Created once, on the first ChangeData that finds the server connected, and never
        /// replaced afterwards.
        /// </summary>
        protected Regulator _Regulator;

        public OneRegDriveData(AbstractServer server, DRIVE_REG_INFO_DATA_T data)
        {
            // The wrappers below are built before _data is assigned; the ChangeData call at the
            // end loads each of them with the record passed in.
            _server = server;
            _main_reg = new MainRegData(_data);
            _pid_in = new PidRegData(_data.regData.pid_in);
            _pid_feedback_pos = new PidRegData(_data.regData.pid_feedback_pos);
            _pid_feedback_vel = new PidRegData(_data.regData.pid_feedback_vel);
            _pid_delta = new PidRegData(_data.regData.pid_delta);
            _pid_feedback_torq = new PidRegData(_data.regData.pid_feedback_torq);
            _pid_out = new PidRegData(_data.regData.pid_out);
            _reg_diag_data = new RegDiagData(_data);
            ChangeData(data);
        }

        /// <summary>
        /// Can be called repeatedly with fresh records; the wrapper objects are updated in place,
        /// so references handed out by the properties stay valid.
        /// </summary>
        public void ChangeData(DRIVE_REG_INFO_DATA_T data)
        {
            _data = data;

            // Server lookups sit in their own try block, so a failure here, such as a drive index
            // outside Drives, is logged and the wrappers below are still refreshed.
            try
            {
                AbstractAxis ax = null;
                if (_server != null && _server.ConnectState == ConnectStates.Connected && _server.NcFunctions != null)
                {
                    // The drive index is taken only when the Regulator is first created; later
                    // records with another index do not rebuild it.
                    if (_Regulator == null) _Regulator = new Regulator(_server.NcFunctions, data.uint16_drIndex);

                    if (_server.MachParams != null)
                    {
                        _drv_mph = _server.MachParams.DataHolder.Drives[_data.uint16_drIndex];
                    }

                    if (_server.AxesList != null)
                    {
                        int count = _server.AxesList.GetCount();
                        // Scans every axis without breaking, so when several enabled axes share
                        // this drive index the last one in the list wins. If none matches, _ax
                        // keeps the axis from the previous call.
                        for (int i = 0; i < count; i++)
                        {
                            ax = _server.AxesList.GetAt(i);
                            if (ax == null || !ax.Enabled) continue;

                            if (ax.DriveIndex == _data.uint16_drIndex)
                            {
                                _ax = ax;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            try
            {
                // Each wrapper receives its own slice of the record; a throw part way stops the
                // remaining updates until the next call.
                _main_reg.ChangeData(_data);
                _pid_in.ChangeData(_data.regData.pid_in);
                _pid_feedback_pos.ChangeData(_data.regData.pid_feedback_pos);
                _pid_feedback_vel.ChangeData(_data.regData.pid_feedback_vel);
                _pid_delta.ChangeData(_data.regData.pid_delta);
                _pid_feedback_torq.ChangeData(_data.regData.pid_feedback_torq);
                _pid_out.ChangeData(_data.regData.pid_out);
                _reg_diag_data.ChangeData(_data);

                if (_Regulator != null) _Regulator.ChangeData();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        [Category("Параметры привода")]
        [DisplayName("Привод")]
        [Description("Привод.")]
        [PropertyOrder(1)]
        public string Drive
        {
            // Builds text like "3 (X), <handler>, <mode>": the index, then the axis name in
            // brackets only when an axis with a non-empty name was found, then the device handler
            // and command mode texts from EnumUtilities.
            get
            {
                string str = "";
                str = _data.uint16_drIndex.ToString();
                if (_ax != null && !String.IsNullOrEmpty(_ax.Name)) str += " (" + _ax.Name + ")";
                str += ", " + EnumUtilities.GetDevHandlerString(_data.uint8_drive_type);
                str += ", " + EnumUtilities.GetDriveCmdModeString(_data.uint8_drive_cmd_mode);
                return str;
            }
            // Empty setters let the grid show the values while any edit is discarded.
            set { }
        }

        public double GetPosFromDiscr(long discr, ref string unit)
        {
            unit = "";
            // Without an axis, positions are treated as linear for both the unit and the factor.
            CommonMotionType mt = CommonMotionType.Linear;
            if (_ax != null)
            {
                mt = _ax.MotionType;
            }
            unit = EnumUtilities.GetPosUnit(mt);
            // The conversion factor comes from the drive machine parameters held since the last
            // successful ChangeData. Before any, it is 1, as the holder gives without machine
            // parameters, so the value equals the raw counts.
            return discr * (_drv_mph != null ? _drv_mph.GetPosDiscr(mt, true) : 1);
        }

        /// <summary>
        /// Widens to long and uses the long overload, so int and long counts convert the same way.
        /// </summary>
        public double GetVelFromDiscr(int discr, ref string unit)
        {
            return GetVelFromDiscr((long)discr, ref unit);
        }

        /// <summary>
        /// Same scheme as GetPosFromDiscr with the velocity factor and unit: for example, 2000
        /// counts with a factor of 0.01 give 20.
        /// </summary>
        public double GetVelFromDiscr(long discr, ref string unit)
        {
            unit = "";
            CommonMotionType mt = CommonMotionType.Linear;
            if (_ax != null)
            {
                mt = _ax.MotionType;
            }
            unit = EnumUtilities.GetVelUnit(mt);
            return discr * (_drv_mph != null ? _drv_mph.GetVelDiscr(mt, true) : 1);
        }

        public string GetStringFromDouble(double val)
        {
            // Four fixed decimals in the current culture, e.g. 1.5 becomes "1.5000".
            return val.ToString("F4");
        }

        public string GetStringFromInt(Int32 val)
        {
            // Pads to twelve digits, e.g. 42 becomes "000000000042"; negatives keep the sign in
            // front, as "-000000000042".
            return val.ToString("D12");
        }

        /// <summary>
        /// Gives the raw count and the converted value together: with a factor of 0.001 and a
        /// millimetre unit, 1500 becomes "000000001500 (1.5000 mm)".
        /// </summary>
        public string GetStringPos(int pos)
        {
            string unit = "";

            double pos_calc = GetPosFromDiscr(pos, ref unit);

            return GetStringFromInt(pos) + " (" 
                + GetStringFromDouble(pos_calc) + " " + unit +")";
        }

        public string GetStringVel(int vel)
        {
            string unit = "";

            double vel_calc = GetVelFromDiscr(vel, ref unit);

            return GetStringFromInt(vel) + " (" 
                + GetStringFromDouble(vel_calc) + " " + unit +")";
        }

        [Category("Параметры привода")]
        [DisplayName("CmdPos")]
        [Description("CmdPos")]
        [PropertyOrder(10)]
        public string CmdPos
        {
            get
            {
                return GetStringPos(
                    _data.cmdData.cmdValue.sint32_pos
                    );
            }
            set { }
        }


        [Category("Параметры привода")]
        [DisplayName("CurPos")]
        [Description("CurPos")]
        [PropertyOrder(11)]
        public string CurPos
        {
            get
            {
                return GetStringPos(
                    _data.curData.curValue.sint32_pos
                    );
            }
            set { }
        }


        [Category("Параметры привода")]
        [DisplayName("CmdPos-CurPos")]
        [Description("CmdPos-CurPos")]
        [PropertyOrder(12)]
        public string DeltaPos
        {
            get
            {
                // The following error is subtracted in 32-bit counts before conversion, so it
                // shares the unit and factor of the positions themselves.
                return GetStringPos(
                    _data.cmdData.cmdValue.sint32_pos - _data.curData.curValue.sint32_pos
                    );
            }
            set { }
        }

        [Category("Параметры привода")]
        [DisplayName("ProgPos")]
        [Description("ProgPos")]
        [PropertyOrder(13)]
        public string ProgPos
        {
            get
            {
                return GetStringPos(
                    _data.cmdData.progValue.sint32_pos
                    );
            }
            set { }
        }


        [Category("Параметры привода")]
        [DisplayName("CmdVel")]
        [Description("CmdVel")]
        [PropertyOrder(21)]
        public string CmdVel
        {
            get
            {
                return GetStringVel(
                    _data.cmdData.cmdValue.sint32_vel
                    );                    
            }
            set { }
        }

        /// <summary>
        /// Uses the same order value as CmdVel, so their relative position is left to
        /// PropertySorter.
        /// </summary>
        [Category("Параметры привода")]
        [DisplayName("CurVel")]
        [Description("CurVel")]
        [PropertyOrder(21)]
        public string CurVel
        {
            get
            {
                return GetStringVel(
                    _data.curData.curValue.sint32_vel
                    );
            }
            set { }
        }

        [Category("Параметры привода")]
        [DisplayName("CalcCurVel")]
        [Description("CalcCurVel")]
        [PropertyOrder(22)]
        public string CalcCurVel
        {
            get
            {
                // Velocity the record holds as calculated from the drive, as opposed to the
                // reported current value.
                return GetStringVel(
                    _data.sint32_calc_cur_drv_vel
                    );
            }
            set { }
        }

        [Category("Параметры привода")]
        [DisplayName("CmdVel-CurVel")]
        [Description("CmdVel-CurVel")]
        [PropertyOrder(23)]
        public string DeltaVel
        {
            get
            {
                // Velocity error between command and current values, taken in raw counts before
                // conversion.
                return GetStringVel(
                    _data.cmdData.cmdValue.sint32_vel - _data.curData.curValue.sint32_vel
                    );
            }
            set { }
        }

        [Category("Параметры привода")]
        [DisplayName("CmdDrvVel")]
        [Description("CmdDrvVel")]
        [PropertyOrder(24)]
        public string CmdDrvVel
        {
            get
            {
                // Velocity command sent to the drive, read from the current-data part of the
                // record rather than the command part.
                return GetStringVel(
                    _data.curData.sint32_driveCmdVel
                    );
            }
            set { }
        }

        [Category("Параметры привода")]
        [DisplayName("ProgVel")]
        [Description("ProgVel")]
        [PropertyOrder(25)]
        public string ProgVel
        {
            get
            {
                return GetStringVel(
                    _data.cmdData.progValue.sint32_vel
                    );
            }
            set { }
        }

        [Category("Параметры привода")]
        [DisplayName("CalcCmdAcc")]
        [Description("CalcCmdAcc")]
        [PropertyOrder(30)]
        public string CalcCmdAcc
        {
            get
            {
                // Formatted through the velocity path, so it is shown with the velocity factor and
                // unit.
                return GetStringVel(
                    _data.sint32_calc_cmd_drv_acc
                    );                    
            }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("Main")]
        [Description("Main.")]
        [PropertyOrder(40)]
        public MainRegData main_reg
        {
            // Returns the same instance for the object's whole lifetime; ChangeData refreshes its
            // contents, so an expanded grid node keeps pointing at live data.
            get { return _main_reg; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("PID In")]
        [Description("PID In.")]
        [PropertyOrder(41)]
        public PidRegData pid_in
        {
            // Like the other PID getters, returns a wrapper built in the constructor and refreshed
            // by each ChangeData.
            get { return _pid_in; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("PID fPos")]
        [Description("PID feedback pos.")]
        [PropertyOrder(42)]
        public PidRegData pid_feedback_pos
        {
            get { return _pid_feedback_pos; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("PID fVel")]
        [Description("PID feedback vel.")]
        [PropertyOrder(43)]
        public PidRegData pid_feedback_vel
        {
            get { return _pid_feedback_vel; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("PID delta")]
        [Description("PID delta (дополнительного рассогласования).")]
        [PropertyOrder(44)]
        public PidRegData pid_delta
        {
            get { return _pid_delta; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("PID Out")]
        [Description("PID Out.")]
        [PropertyOrder(45)]
        public PidRegData pid_out
        {
            // Shown in the grid before the torque feedback PID, whose order value is higher.
            get { return _pid_out; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("PID fTorq")]
        [Description("PID feedback torq.")]
        [PropertyOrder(46)]
        public PidRegData pid_feedback_torq
        {
            get { return _pid_feedback_torq; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("Diag. data")]
        [Description("Diag. data.")]
        [PropertyOrder(60)]
        public RegDiagData reg_diag_data
        {
            // Fed the whole record rather than one PID slice, as MainRegData is.
            get { return _reg_diag_data; }
            set { }
        }

        [Category("Параметры регулятора")]
        [DisplayName("Регулятор")]
        [Description("Регулятор.")]
        [PropertyOrder(70)]
        public Regulator Regulator
        {
            // Null until ChangeData has run with the server connected and NcFunctions available,
            // so the grid shows no regulator details before that.
            get { return _Regulator; }
            set { }
        }
    }
}
