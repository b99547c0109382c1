/*
 * Holds one drive's identity, status and motion readings as plain settable properties with no
 * logic, so callers must fill and read every value themselves.
 */
using EvvaVo;
namespace DravoTra
{
    public class DriveDiagDataHolder
    {
        public string Name { get; set; }
        public int DriveNumber { get; set; }
        public string DriveType { get; set; }
        public int ChanNumber { get; set; }
        public string MotionType { get; set; }
        public string Unit { get; set; }
        public int MasterNumber { get; set; }
        /// <summary>
        /// Nothing here keeps DriveStatus in step with the separate boolean flags below; each is
        /// set on its own.
        /// </summary>
        public DriveStatusFlags DriveStatus { get; set; }
        public bool Enabled { get; set; }
        public bool Active { get; set; }
        public bool Ready { get; set; }
        public bool Referenced { get; set; }
        public bool IsEmergencyStopped { get; set; }
        public bool IsDriveInverted { get; set; }

        /// <summary>
        /// These multipliers are only stored; no property here applies them to the Discr values.
        /// </summary>
        public double PositionDiscrMult { get; set; }
        public double VelocityDiscrMult { get; set; }

        public bool ShowDiscr { get; set; }
        public int CmdPosDiscr { get; set; }
        public int CurPosDiscr { get; set; }
        public int PosErrorDiscr { get; set; }
        public int CmdVelDiscr { get; set; }
        public int CurVelDiscr { get; set; }
        public int VelErrorDiscr { get; set; }
        public double PosError { get; set; }
        public double CmdPos { get; set; }
        public double CurPos { get; set; }
        public double CmdVel { get; set; }
        public double CurVel { get; set; }
        public double VelError { get; set; }
        public int CurTorqueDiscr { get; set; }
        /// <summary>
        /// CurTorquePercent is not computed from CurTorqueDiscr in this class; both are assigned
        /// independently.
        /// </summary>
        public double CurTorquePercent { get; set; }
    }
}
