/*
 * Mirrors a packed binary record about one drive and its active regulator. The record holds header
 * limits and scaling fields, three embedded data blocks, the regulator type as a raw integer, the
 * regulator parameters with a diagnostics block between them, and a fixed reserve. Field order and
 * marshalled sizes define the byte layout, so adding, moving or retyping a field shifts every
 * later offset. `GetParamValue` and `SetParamValue` map RegParamIndexes values to the matching
 * named fields and report false for any index that has no field here.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Pack = 1 removes padding, so `uint32_cycleTimeMks` starts at offset 2, right after the
    /// 2-byte `uint16_drIndex`, rather than at 4.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_REG_INFO_DATA_T
    {
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_drIndex;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_cycleTimeMks;

        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_drive_type;

        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_drive_cmd_mode;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_min_position;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_max_position;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_max_vel;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_max_accel;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_max_torque;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_zero_shift;

        /// <summary>
        /// A flag held as a single byte rather than a marshalled bool, which keeps its size at one
        /// byte in the packed layout.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte bool_is_referred;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_discr_per_turn;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_spindle_shift_discr;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_discr_per_turn_in_second;

        /// <summary>
        /// These blocks are placed inline, and their marshalled sizes set where every following
        /// field begins.
        /// </summary>
        public DRIVE_CMD_DATA_T cmdData;

        public DRIVE_CUR_DATA_T curData;

        public DRIVE_REG_DATA_EX_T regData;

        //*****************************//
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_regulatorType;  // активный регулятор, см enum DriveRegulatorTypes

        /// <summary>
        /// Wraps the raw field. A value with no enum member is returned as that number; None is
        /// returned only if the conversion itself throws.
        /// </summary>
        public DriveRegulatorTypes RegulatorType
        {
            get
            {
                try
                {
                    return (DriveRegulatorTypes)uint32_regulatorType;
                }
                catch
                {
                    return DriveRegulatorTypes.None;
                }
            }
            set
            {
                // Stores the enum's numeric value, so setting and then reading gives back the same
                // member.
                uint32_regulatorType = (UInt32)value;
            }
        }

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_InputUnbalance; // рассогласование на входе регулятора дискреты 

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_RestrictDeltaForCycle; // максимальный прирост скорости за цикл
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_AddK; // Коэфф. усиления
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_AddCmdAccel; // Упреждающее ускорение
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_RestrictDeltaForTime; // nRestr - ограничивающая константа  по приросту скорости за проход
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_OutUnbalanceType; // 0= рассогласование по скорости и ускорению, 1 =  рассогласование по положению и скорости.
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_PID_delta_src_cmd; // источник данных для PID Области рассогласования (командны)
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_PID_delta_src_cur; // источник данных для PID области рассогасования (текущий) (Реальная дельта если - 0)

        /// <summary>
        /// Sits between two groups of regulator parameters, so those fields are not one contiguous
        /// run; the offsets of the later parameters depend on this block's size.
        /// </summary>
        public DRV_REG_DIAG_DATA_T reg_diag_data;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_calc_cur_drv_vel; // скорость рассчитанная на приводе (дискретах привода)
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_calc_cmd_drv_acc; // ускорение расчитанное на приводе (дискретах привода)
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_drv_res_signsl_1; // Адаптировання К
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_AddCmdVel; // Упреждающая скорость
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_NullCmdVelComplete; // "Доводка" 1 - доводка, 0 - режимработы.

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_DryFrictionCompensType; // 0 - нет, 1- влево, 2-вправо, 3 - по направлению
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_DryFrictionCompensTimeMks_L;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_DryFrictionCompensAddK_L;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_DryFrictionCompensAddPos_L;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_DryFrictionCompensTimeMks_R;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_DryFrictionCompensAddK_R;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_RPI_DryFrictionCompensAddPos_R;
        /// <summary>
        /// Takes exactly 128 bytes in the marshalled layout; a default-constructed struct leaves
        /// this array null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (128))]
        public Byte[] reserve;

        //*****************************//
        public bool GetParamValue(RegParamIndexes paramIndex, ref Int32 value)
        {
            // Handles 17 indices. Any other index, including the PID gain and limit indices, has
            // no field here, so the method returns false and leaves `value` as the caller passed
            // it.
            switch (paramIndex)
            {
                case RegParamIndexes.RPI_InputUnbalance: // 0
                    // Fields are copied raw; no scaling or enum check is applied on the way out.
                    value = sint32_RPI_InputUnbalance;
                    break;

                case RegParamIndexes.RPI_RestrictDeltaForCycle: // 1
                    value = sint32_RPI_RestrictDeltaForCycle;
                    break;

                case RegParamIndexes.RPI_AddK: // 2
                    value = sint32_RPI_AddK;
                    break;

                case RegParamIndexes.RPI_RestrictDeltaForTime:  // 3
                    value = sint32_RPI_RestrictDeltaForTime;
                    break;

                case RegParamIndexes.RPI_AddCmdAccel: // 4
                    value = sint32_RPI_AddCmdAccel;
                    break;

                case RegParamIndexes.RPI_AddCmdVel: // 5
                    value = sint32_RPI_AddCmdVel;
                    break;

                case RegParamIndexes.RPI_NullCmdVelComplete: // 6
                    value = sint32_RPI_NullCmdVelComplete;
                    break;

                case RegParamIndexes.RPI_OutUnbalanceType: // 10
                    value = sint32_RPI_OutUnbalanceType;
                    break;

                case RegParamIndexes.RPI_PID_delta_src_cmd: // 44
                    value = sint32_RPI_PID_delta_src_cmd;
                    break;

                case RegParamIndexes.RPI_PID_delta_src_cur: // 45
                    value = sint32_RPI_PID_delta_src_cur;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensType: // 47
                    value = sint32_RPI_DryFrictionCompensType;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensTimeMks_L: // 48
                    value = sint32_RPI_DryFrictionCompensTimeMks_L;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddK_L: // 49
                    value = sint32_RPI_DryFrictionCompensAddK_L;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddPos_L: // 50
                    value = sint32_RPI_DryFrictionCompensAddPos_L;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensTimeMks_R: // 55
                    value = sint32_RPI_DryFrictionCompensTimeMks_R;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddK_R: // 56
                    value = sint32_RPI_DryFrictionCompensAddK_R;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddPos_R: // 57
                    value = sint32_RPI_DryFrictionCompensAddPos_R;
                    break;

                default:
                    return false;

            }
            // Reached only for a matched index, after `value` has been written.
            return true;
        }

        /// <summary>
        /// Works on this struct's own fields, so calling it on a copy, such as a value read from a
        /// property or a list indexer, changes only that copy.
        /// </summary>
        public bool SetParamValue(RegParamIndexes paramIndex, Int32 value)
        {
            // Accepts any Int32 with no range or enum check, so an undefined
            // `RegOutUnbalanceTypes` number is stored as given. It handles the same 17 indices as
            // `GetParamValue`, and any other index returns false without changing a field.
            switch (paramIndex)
            {
                case RegParamIndexes.RPI_InputUnbalance: // 0
                    sint32_RPI_InputUnbalance = value;
                    break;

                case RegParamIndexes.RPI_RestrictDeltaForCycle: // 1
                    sint32_RPI_RestrictDeltaForCycle = value;
                    break;

                case RegParamIndexes.RPI_AddK: // 2
                    sint32_RPI_AddK = value;
                    break;

                case RegParamIndexes.RPI_RestrictDeltaForTime:  // 3
                    sint32_RPI_RestrictDeltaForTime = value;
                    break;

                case RegParamIndexes.RPI_AddCmdAccel: // 4
                    sint32_RPI_AddCmdAccel = value;
                    break;

                case RegParamIndexes.RPI_AddCmdVel: // 5
                    sint32_RPI_AddCmdVel = value;
                    break;

                case RegParamIndexes.RPI_NullCmdVelComplete: // 6
                    sint32_RPI_NullCmdVelComplete = value;
                    break;

                case RegParamIndexes.RPI_OutUnbalanceType: // 10
                    sint32_RPI_OutUnbalanceType = value;
                    break;

                case RegParamIndexes.RPI_PID_delta_src_cmd: // 44
                    sint32_RPI_PID_delta_src_cmd = value;
                    break;

                case RegParamIndexes.RPI_PID_delta_src_cur: // 45
                    sint32_RPI_PID_delta_src_cur = value;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensType: // 47
                    sint32_RPI_DryFrictionCompensType = value;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensTimeMks_L: // 48
                    sint32_RPI_DryFrictionCompensTimeMks_L = value;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddK_L: // 49
                    sint32_RPI_DryFrictionCompensAddK_L = value;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddPos_L: // 50
                    sint32_RPI_DryFrictionCompensAddPos_L = value;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensTimeMks_R: // 55
                    sint32_RPI_DryFrictionCompensTimeMks_R = value;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddK_R: // 56
                    sint32_RPI_DryFrictionCompensAddK_R = value;
                    break;

                case RegParamIndexes.RPI_DryFrictionCompensAddPos_R: // 57
                    sint32_RPI_DryFrictionCompensAddPos_R = value;
                    break;

                default:
                    return false;

            }
            // True only when the index matched a field and the value was stored.
            return true;
        }

    }
}
