/*
 * Mirrors one numbered axis of a controller reached through a comm client. Connect reads the axis
 * description once and copies its name, type, motion state and position, velocity and acceleration
 * discretization into the base axis. It then loads current values through ReceiveInitData and
 * moves the axis to the channel number the controller reports. Failures only raise warnings
 * through the server's EWI handler, and every return here is NoError.
 */
using System;
using EvvaVo;
namespace PcNcCommClient
{
    public class AbstractCommAxis : AbstractAxis
    {
        private AbstractCommClient commClient;
        /// <summary>
        /// Keeps the client typed as AbstractCommClient so that Connect can query axis info and the
        /// channel list.
        /// </summary>
        public AbstractCommAxis(AbstractCommClient commClient, int axIndex) : base(commClient, axIndex)
        {
            this.commClient = commClient;
        }
        internal ErrorCodes Connect ()
        {
            ErrorCodes result;
            AxInfo_t axinfo;
            // Counts failed steps. Any count above zero raises a warning instead of a failing
            // result.
            int iErrCnt = 0;
            result = commClient.GetAxInfo (axIndex, out axinfo);
            if (result != ErrorCodes.NoError) iErrCnt++;
            ChangeName (axinfo.Name);
            ChangeType (axinfo.Type);
            ChangeUnitType (axinfo.UnitType);
            ChangeMotionState (axinfo.MotionState);
            ChangeMotionType (axinfo.MotionType);
            // Parameters
            _posDiscr = axinfo.nc_ax_info.axisPosDiscr;
            _velDiscr = axinfo.nc_ax_info.axisVelDiscr;
            _accDiscr = axinfo.nc_ax_info.axisAccDiscr;
            result = ReceiveInitData (axinfo);
            if (result != ErrorCodes.NoError) iErrCnt++;

            // When a handler is present, an init error ends Connect here and channel reassignment
            // is skipped. Without a handler, Connect carries on.
            if (iErrCnt>0)
                if (Server != null && Server.EwiHandler != null)
                {
                    Server.EwiHandler.OnEwiMessage (EwiTypes.Warning, EwiKinds.Pulse, 0, 10,
                        "Ошибки при инициализации оси", DateTime.Now, axIndex, EwiExDataKind.Null, null, 0);
                    return ErrorCodes.NoError;
                }
            // Подчинение каналу
            AbstractChannel chOld = channel;
            // chan_num is 1-based, so channel 3 is read from ChanList index 2.
            int chNewNum = (int)axinfo.chan_num;
            AbstractChannel chNew = null;
            chNew = commClient.ChanList.GetAt(chNewNum - 1);
            // Nothing changes when the axis stays without a channel or keeps the same channel
            // number.
            if (chOld == null && chNew == null) return ErrorCodes.NoError;
            if (chOld != null && chNew != null)
                if (chOld.Number == chNew.Number) return ErrorCodes.NoError;
            // The old channel releases the axis before the new channel takes it.
            if (chOld != null)
                if (chOld.DetachAxis(this) != ErrorCodes.NoError) iErrCnt++;
            if (chNew != null)
                if (chNew.AttachAxis(this) != ErrorCodes.NoError) iErrCnt++;
            if (iErrCnt > 0)
            {
                if (Server != null && Server.EwiHandler != null)
                    Server.EwiHandler.OnEwiMessage(EwiTypes.Warning, EwiKinds.Pulse, 0, 11,
                        "Ошибки при переподчинении оси", DateTime.Now, axIndex, EwiExDataKind.Null, null, 0);
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Overwrites the live position, drive position, end position, velocity and acceleration
        /// from a single AxInfo_t snapshot, along with the motion state and type that Connect also
        /// sets.
        /// </summary>
        internal ErrorCodes ReceiveInitData (AxInfo_t axinfo)
        {
            ChangePosition (axinfo.ax_pos_value);
            ChangeDrPosition (axinfo.dr_pos_value);
            ChangeEndPosition (axinfo.ax_end_pos_value);
            ChangeVelocity (axinfo.ax_vel_value);
            ChangeDrVelocity (axinfo.dr_vel_value);
            ChangeEndVelocity (axinfo.ax_end_vel_value);
            ChangeAccel (axinfo.ax_acc_value);
            ChangeMotionState (axinfo.MotionState);
            ChangeMotionType (axinfo.MotionType);
            return ErrorCodes.NoError;
        }
        internal ErrorCodes Disconnect ()
        {
            return ErrorCodes.NoError;
        }
        public override string ToString()
        {
            // A disabled axis shows only "Disabled". An axis without a channel falls back to the
            // base text.
            if (Enabled == false) return "Disabled";
            if (channel != null)
            {
                // Position prints with three decimals and velocity with one. For example, 12.34567
                // and 250.04 give "pos 12.346, vel 250.0".
                return String.Format("Ch {0}, Ax {1}, {2}, pos {3:F3}, vel {4:F1}", 
                    channel.Number, Name, EnumUtilities.GetDescription(this.MotionType), Position, Velocity);
            }
            return base.ToString();
        }
    }
}
