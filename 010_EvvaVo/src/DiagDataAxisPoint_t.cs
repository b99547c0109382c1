/*
 * Holds one diagnostic sample of an axis's motion and drive state, and moves it between this
 * struct and a byte buffer or a BinaryWriter. Two wire layouts are supported. NcReadOld and NcRead
 * parse the NC fields, and ReadOld and Read call them and then take three trailing doubles. Write
 * always emits the newest layout: a 2-byte size prefix of 80, the NC fields, then the three
 * doubles, 104 bytes in all, which Read parses back. Each reader and Write logs any exception and
 * returns false, leaving offset wherever parsing stopped.
 */
using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.IO;

namespace EvvaVo
{
    /// <summary>
    /// Pack = 1 removes padding, so the marshaled layout follows declaration order byte for byte,
    /// 102 bytes. The wire formats below put the three doubles last instead, so they do not follow
    /// this layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct DiagDataAxisPoint_t
    {
        [MarshalAs(UnmanagedType.U1)]
        public byte      axIndex;                   // valid indexes are from 0 to MaximumAxisNumber
        [MarshalAs(UnmanagedType.U1)]
        public byte      curSwitchStateFlags;       // same as AxisSwitchStateFlags encoded with (int)
        [MarshalAs(UnmanagedType.U1)]
        public byte      drive_cmd_mode;            // data from drive and how interpreted by NC accordind to drive type
        [MarshalAs(UnmanagedType.U1)]
        public byte      ax_mot_state;              // NcMotState
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axActPos;                  // actual target position (all values in NC internal unit)
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axEndPos;
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axActVel;                  // actual target velocity
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axEndVel;                  // velocity at the end of current segment
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axAccel;                   // acceleration
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axDrPos;                   // desired drive position from drive
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axEncPos;                  // actual position from encoder
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axDrVel;                   // desired drive velocity from drive

        [MarshalAs(UnmanagedType.I4)]
        public Int32     cmd_dr_pos;                // registered desired drive position (axis values)
        [MarshalAs(UnmanagedType.I4)]
        public Int32     cmd_dr_vel;                // registered desired drive velocity (axis units)
        [MarshalAs(UnmanagedType.I4)]
        public Int32     cur_dr_reg_vel;            // desired drive veloctiy from register (axis units)
        [MarshalAs(UnmanagedType.I4)]
        public Int32     cur_dr_calc_vel;           // desired drive velocity from drive register monitor (axis units)

        [MarshalAs(UnmanagedType.U1)]
        public byte      drvStateFlags;             // data from drive and how interpreted by NC accordind to drive type
        [MarshalAs(UnmanagedType.U1)]
        public byte      axStateFlags;              // axis state flags
        [MarshalAs(UnmanagedType.I2)]
        public Int16     cur_dr_torq;               // motor torque (Nm * 1000)
        [MarshalAs(UnmanagedType.I4)]
        public Int32     axProgVel;                 // max programmed velocity along trajectory (in axis units)

        [MarshalAs(UnmanagedType.R8)]
        public double    pos_discr;                 // actual position's discret
        [MarshalAs(UnmanagedType.R8)]
        public double    vel_discr;                 // actual velocity's discret
        [MarshalAs(UnmanagedType.R8)]
        public double    acc_discr;                 // actual acceleration's discret

        [MarshalAs(UnmanagedType.I4)]
        public Int32     cmd_dr_acc;                // not used (cmd_dr_acc1 and cmd_dr_acc2 valid for new Drivers)
        [MarshalAs(UnmanagedType.I4)]
        public Int32     pos_compens;               // skin position compensation from drive (axis units)

        [MarshalAs(UnmanagedType.U2)]
        public UInt16    drive_status;              // status register according to drive type
        [MarshalAs(UnmanagedType.I4)]
        public Int32     dbg_sign1;                 // Pointer to the signed value for debug visualization (similar to ax_deb 1,2)
        [MarshalAs(UnmanagedType.I4)]
        public Int32     dbg_sign2;                 // Pointer to the signed value for debug visualization (similar to ax_deb 1,2)

        /// <summary>
        /// 80 is the 2-byte prefix plus the 78 bytes of NC fields from axIndex through dbg_sign2,
        /// not counting the three doubles. The same value is written as the prefix and tested by
        /// the readers to recognise the prefixed layout.
        /// </summary>
        public ushort StructSize { get { return 80; } }

        public void CopyTo(ref DiagDataAxisPoint_t dest)
        {
            // Copying is handed to MarshalHelper.CopyStruct. Unlike the other point types, this
            // struct does not copy field by field.
            MarshalHelper.CopyStruct(this, ref dest);
        }

        #region NcReadOld
        public bool NcReadOld(byte[] data, ref Int32 offset)
        {
            try
            {
                // This only peeks at the first two bytes without advancing offset, so the
                // old-layout branch below still starts at the record's first byte.
                UInt16 checkStructSize = BitConverter.ToUInt16(data, offset);
                if (checkStructSize == StructSize)
                {
                    // A prefixed record is passed to NcRead, which reads the same two bytes again
                    // and this time consumes them.
                    return NcRead(data, ref offset);
                }

                // old non-serializable version 
                axIndex = data[offset]; offset += sizeof(byte);
                // The old layout has no prefix and spans 56 bytes: four single bytes, eleven Int32
                // values, two flag bytes, an Int16 and axProgVel. It has no cur_dr_calc_vel,
                // cmd_dr_acc, pos_compens, drive_status or debug fields.
                curSwitchStateFlags = data[offset]; offset += sizeof(byte);
                drive_cmd_mode = data[offset]; offset += sizeof(byte);
                ax_mot_state = data[offset]; offset += sizeof(byte);

                axActPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axEndPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axActVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axEndVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axAccel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);

                axDrPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axEncPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axDrVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                cmd_dr_pos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                cmd_dr_vel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                cur_dr_reg_vel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);

                // The old layout lacks this value, so it is zeroed rather than left holding
                // whatever the struct contained before.
                cur_dr_calc_vel = 0;

                drvStateFlags = data[offset];
                offset += sizeof(byte);
                axStateFlags = data[offset];
                offset += sizeof(byte);

                cur_dr_torq = BitConverter.ToInt16(data, offset);
                offset += sizeof(Int16);
                axProgVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);

                // Fields missing from the old layout are cleared for the same reason.
                cmd_dr_acc = 0;
                pos_compens = 0;
                drive_status = 0;
                dbg_sign1 = 0;
                dbg_sign2 = 0;

                // These get a default of 1.0 here. ReadOld then overwrites them from the doubles
                // that follow in the buffer.
                pos_discr = 1.0d;
                vel_discr = 1.0d;
                acc_discr = 1.0d;
            }
            catch (Exception ex)
            {
                // Exceptions from a buffer that is too short are logged, and false is returned. By
                // then offset may already have moved past part of the record.
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        #endregion
        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                // This flag records whether the 2-byte prefix was found, and it decides whether
                // the three trailing fields are read.
                bool isStructSize = false;
                UInt16 checkStructSize = BitConverter.ToUInt16(data, offset);
                if (checkStructSize == StructSize)
                {
                    isStructSize = true;
                    // The prefix is consumed only when it matches. Without it, reading starts at
                    // axIndex.
                    offset += sizeof(UInt16);
                }

                axIndex = data[offset]; offset += sizeof(byte);
                curSwitchStateFlags = data[offset]; offset += sizeof(byte);
                drive_cmd_mode = data[offset]; offset += sizeof(byte);
                ax_mot_state = data[offset]; offset += sizeof(byte);

                axActPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axEndPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axActVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axEndVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axAccel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);

                axDrPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axEncPos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                axDrVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                cmd_dr_pos = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                cmd_dr_vel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                cur_dr_reg_vel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                // This is the field that NcReadOld zeroes instead of reading.
                cur_dr_calc_vel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);

                drvStateFlags = data[offset];
                offset += sizeof(byte);
                axStateFlags = data[offset];
                offset += sizeof(byte);

                cur_dr_torq = BitConverter.ToInt16(data, offset);
                offset += sizeof(Int16);
                axProgVel = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);

                cmd_dr_acc = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                pos_compens = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);

                // Without the prefix the record ends after pos_compens, at 68 bytes. In that case
                // drive_status, dbg_sign1 and dbg_sign2 are not assigned and keep their earlier
                // values.
                if (isStructSize) {
                    drive_status = BitConverter.ToUInt16(data, offset);
                    offset += sizeof(UInt16);
                    dbg_sign1 = BitConverter.ToInt32(data, offset);
                    offset += sizeof(Int32);
                    dbg_sign2 = BitConverter.ToInt32(data, offset);
                    offset += sizeof(Int32);
                }

                // These are defaults for callers that use NcRead alone. Read replaces them with
                // the values that follow in the buffer.
                pos_discr = 1.0d;
                vel_discr = 1.0d;
                acc_discr = 1.0d;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        #endregion
        #region Read
        public bool Read(byte[] data, ref Int32 offset)
        {
            try
            {
                // This reads the same order Write produces: 80 bytes through NcRead's prefixed
                // branch, then 24 bytes of doubles, so offset advances by 104 on success.
                if (!NcRead(data, ref offset))
                {
                    return false;
                }

                // Extended fields
                pos_discr = BitConverter.ToDouble(data, offset); offset += sizeof(Double);
                vel_discr = BitConverter.ToDouble(data, offset); offset += sizeof(Double);
                acc_discr = BitConverter.ToDouble(data, offset); offset += sizeof(Double);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        #endregion
        #region ReadOld
        public bool ReadOld(byte[] data, ref Int32 offset)
        {
            try
            {
                // Same as Read, except the NC part may be the 56-byte old layout. A prefixed
                // record is still routed to NcRead.
                if (!NcReadOld(data, ref offset))
                {
                    return false;
                }

                // Extended fields
                pos_discr = BitConverter.ToDouble(data, offset); offset += sizeof(Double);
                vel_discr = BitConverter.ToDouble(data, offset); offset += sizeof(Double);
                acc_discr = BitConverter.ToDouble(data, offset); offset += sizeof(Double);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        #endregion

        #region Write
        /// <summary>
        /// Output always carries the prefix, so it is the 104-byte form that Read accepts and that
        /// ReadOld also accepts through its delegation.
        /// </summary>
        public bool Write(BinaryWriter w)
        {
            try
            {
                // StructSize is a ushort, so this writes exactly the 2 bytes the readers test.
                w.Write(StructSize);
                w.Write(axIndex);
                w.Write(curSwitchStateFlags);
                w.Write(drive_cmd_mode);
                w.Write(ax_mot_state);
                w.Write(axActPos);
                w.Write(axEndPos);
                w.Write(axActVel);
                w.Write(axEndVel);
                w.Write(axAccel);
                w.Write(axDrPos);
                w.Write(axEncPos);
                w.Write(axDrVel);
                w.Write(cmd_dr_pos);
                w.Write(cmd_dr_vel);
                w.Write(cur_dr_reg_vel);
                w.Write(cur_dr_calc_vel);
                w.Write(drvStateFlags);
                w.Write(axStateFlags);
                w.Write(cur_dr_torq);
                w.Write(axProgVel);
                w.Write(cmd_dr_acc);
                w.Write(pos_compens);

                // These three fields follow pos_compens, matching the prefixed branch of NcRead.
                w.Write(drive_status);
                w.Write(dbg_sign1);
                w.Write(dbg_sign2);

                // The doubles come last. This is the part that Read and ReadOld read after the NC
                // fields.
                w.Write(pos_discr);
                w.Write(vel_discr);
                w.Write(acc_discr);
            }
            catch (Exception ex)
            {
                // Exceptions raised by the writer are logged and reported as false. Bytes written
                // before the failure stay in the stream.
                Logger.LogException(ex);
                return false;
            }

             return true;
        }
        #endregion


    }

}
