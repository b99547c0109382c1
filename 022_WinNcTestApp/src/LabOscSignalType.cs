/*
 * Lists the selectable oscilloscope signal types, each paired with a short Description label. The
 * comment on the enum says its order and values match LabOscSignalType_t, so each integer value is
 * fixed. Reordering members or inserting one in the middle would shift every later number and
 * break that match. The TypeConverter attribute makes component-model consumers, such as property
 * grids, convert these values through EnumTypeConverter.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using EvvaVo;

namespace WinNcTestApp
{
    //======================================================================
    //          This enum HAS THE SAME ORDER (AND VALUES) 
    //          as LabOscSignalType_t
    //======================================================================
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum LabOscSignalType
    {
        /// <summary>
        /// Plain signals take the values 0 to 10. A field of this type defaults to CmdPos, because
        /// CmdPos is 0.
        /// </summary>
        [Description("Cmd Pos")]    CmdPos = 0,
        [Description("Cur Pos")]    CurPos = 1,
        [Description("Enc Pos")]    EncPos = 2,
        [Description("Cmd Vel")]    CmdVel = 3,
        [Description("Cur Vel")]    CurVel = 4,
        [Description("Calc Vel")]   CurCalcVel = 5,
        [Description("Cmd Acc")]    CmdAcc = 6,
        [Description("Reg Out")]    RegOut = 7,
        [Description("Cur Torq")]   CurTorq = 8,
        [Description("Cmd Torq")]   CmdTorq = 9,
        [Description("Reg Torq")]   RegTorq = 10,

        /// <summary>
        /// Values 11 to 16 are labelled as differences of two signals, first named minus second.
        /// For example, Comp_CurPos_CmdPos is shown as "Cur-Cmd Pos".
        /// </summary>
        [Description("Cur-Cmd Pos")]    Comp_CurPos_CmdPos = 11,
        [Description("Enc-Cmd Pos")]    Comp_EncPos_CmdPos = 12,
        [Description("Cur-Enc Pos")]    Comp_CurPos_EncPos = 13,
        [Description("Cur-Cmd Vel")]    Comp_CurVel_CmdVel = 14,
        [Description("Reg-Cmd Vel")]    Comp_RegVel_CmdVel = 15,
        [Description("Calc-Cmd Vel")]   Comp_CalcVel_CmdVel = 16,

        /// <summary>
        /// These three check signals have a percent sign in their labels.
        /// </summary>
        [Description("Chk Pos %")]  CheckPosDeviation = 17,
        [Description("Chk Vel %")]  CheckVelDeviation = 18,
        [Description("Chk Torq %")] CheckTorq = 19,

        [Description("ResS 1")] ResSign_1 = 20,
        [Description("ResS 2")] ResSign_2 = 21,

        [Description("DrAct")]      DrAct = 22,
        [Description("DrEn")]       DrEn = 23,
        [Description("DrPowOn")]    DrPowOn = 24,
        [Description("DrRdy")]      DrRdy = 25,
        [Description("DrErr")]      DrErr = 26,

        /// <summary>
        /// The sixteen debug registers take consecutive values from 27 to 42, so DbgReg_n equals 26
        /// + n; for example, DbgReg_5 is 31.
        /// </summary>
        [Description("DbgReg 1")]   DbgReg_1 = 27,
        [Description("DbgReg 2")]   DbgReg_2 = 28,
        [Description("DbgReg 3")]   DbgReg_3 = 29,
        [Description("DbgReg 4")]   DbgReg_4 = 30,
        [Description("DbgReg 5")]   DbgReg_5 = 31,
        [Description("DbgReg 6")]   DbgReg_6 = 32,
        [Description("DbgReg 7")]   DbgReg_7 = 33,
        [Description("DbgReg 8")]   DbgReg_8 = 34,
        [Description("DbgReg 9")]   DbgReg_9 = 35,
        [Description("DbgReg 10")]  DbgReg_10 = 36,
        [Description("DbgReg 11")]  DbgReg_11 = 37,
        [Description("DbgReg 12")]  DbgReg_12 = 38,
        [Description("DbgReg 13")]  DbgReg_13 = 39,
        [Description("DbgReg 14")]  DbgReg_14 = 40,
        [Description("DbgReg 15")]  DbgReg_15 = 41,
        [Description("DbgReg 16")]  DbgReg_16 = 42,
         
        /// <summary>
        /// Drive tick and work times are 43 and 44. The ten drive signals follow at 45 to 54, where
        /// DbgSigN equals 44 + N.
        /// </summary>
        [Description("Drv Tick")]   DbgTickTime = 43,
        [Description("Drv Work")]   DbgWorkTime = 44,
         
        [Description("Drv Sig1")]   DbgSig1 = 45,
        [Description("Drv Sig2")]   DbgSig2 = 46,
        [Description("Drv Sig3")]   DbgSig3 = 47,
        [Description("Drv Sig4")]   DbgSig4 = 48,
        [Description("Drv Sig5")]   DbgSig5 = 49,
        [Description("Drv Sig6")]   DbgSig6 = 50,
        [Description("Drv Sig7")]   DbgSig7 = 51,
        [Description("Drv Sig8")]   DbgSig8 = 52,
        [Description("Drv Sig9")]   DbgSig9 = 53,
        [Description("Drv Sig10")]  DbgSig10 = 54,
         
        /// <summary>
        /// SoftPlc times take 55 to 58. The eight SoftPlc signals follow at 59 to 66, so
        /// SoftPlcSigN equals 58 + N.
        /// </summary>
        [Description("SoftPlc Tick")]       SoftPlcTickTime = 55,
        [Description("SoftPlc Work")]       SoftPlcWorkTime = 56,
        [Description("SoftPlc IoRead")]     SoftPlcIoReadTime = 57,
        [Description("SoftPlc IoWrite")]    SoftPlcIoWriteTime = 58,
         
        [Description("SoftPlc Sig1")]   SoftPlcSig1 = 59,
        [Description("SoftPlc Sig2")]   SoftPlcSig2 = 60,
        [Description("SoftPlc Sig3")]   SoftPlcSig3 = 61,
        [Description("SoftPlc Sig4")]   SoftPlcSig4 = 62,
        [Description("SoftPlc Sig5")]   SoftPlcSig5 = 63,
        [Description("SoftPlc Sig6")]   SoftPlcSig6 = 64,
        [Description("SoftPlc Sig7")]   SoftPlcSig7 = 65,
        [Description("SoftPlc Sig8")]   SoftPlcSig8 = 66,

        /// <summary>
        /// Nc tick and work times are 67 and 68. The six Nc signals follow at 69 to 74, where
        /// NcSigN equals 68 + N, and 74 is the largest value in the enum.
        /// </summary>
        [Description("Nc Tick")]    NcTickTime = 67,
        [Description("Nc Work")]    NcWorkTime = 68,
         
        [Description("Nc Sig1")]    NcSig1 = 69,
        [Description("Nc Sig2")]    NcSig2 = 70,
        [Description("Nc Sig3")]    NcSig3 = 71,
        [Description("Nc Sig4")]    NcSig4 = 72,
        [Description("Nc Sig5")]    NcSig5 = 73,
        [Description("Nc Sig6")]    NcSig6 = 74,
    }
}
