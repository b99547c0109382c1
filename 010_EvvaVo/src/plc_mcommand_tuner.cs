/*
 * Turns drive regulator settings, held as a 64-entry integer array, into a one-line text summary.
 * RegulatorUtilites maps a raw uint to a DriveRegulatorTypes value and then to a short tag. Its
 * description method scales the stored integers back into fractional coefficients.
 * BaseDrvRegulator pairs a type with such an array.
 */
using System;

namespace EvvaVo
{
  public sealed class RegulatorUtilites
  {
    public static DriveRegulatorTypes GetDriveRegulatorType(uint value)
    {
      // Values outside the enum fall back to None, so a bad raw type produces the not-used text
      // later.
      if (Enum.IsDefined(typeof(DriveRegulatorTypes), (DriveRegulatorTypes)value)==false)
        return DriveRegulatorTypes.None;
      return (DriveRegulatorTypes)value;
    }

    public static string GetDriveRegulatorTypeString(DriveRegulatorTypes type)
    {
      switch (type)
      {
        case DriveRegulatorTypes.PosVelSimple:
          return "PVS";
        case DriveRegulatorTypes.PosVelPid:
          return "PVPid";
        case DriveRegulatorTypes.PosSimple:
          return "PS";
        case DriveRegulatorTypes.PosPid:
          return "PPid";
        case DriveRegulatorTypes.RefZeroVel:
          return "RefZeroVel";
        case DriveRegulatorTypes.OuterPosVelSimple:
          return "OPVS";
        case DriveRegulatorTypes.PosVelAdv:
          return "PVS";
        // None and any type without a case get "Direct".
        default:
          return "Direct";
      }
    }

    public static string GetRegulatorDescription(uint reg_type, int[] regulator_k)
    {
      return GetRegulatorDescription(GetDriveRegulatorType(reg_type), regulator_k);
    }

    public static string GetRegulatorDescription(DriveRegulatorTypes type, int[] regulator_k)
    {
      string res = "";
      res+=GetDriveRegulatorTypeString(type);
      // None returns a fixed text before the array is checked, so a null array is accepted for it.
      if (type == DriveRegulatorTypes.None)
        return "Не используется";

      // Fewer than 64 entries returns an error text instead of reading any index.
      if (regulator_k == null || regulator_k.Length < 64)
        return "Неверные параметры регулятора";

      double coeff;

      if (type == DriveRegulatorTypes.PosVelAdv)
      {
        // These gains are stored multiplied by a million, so a raw 2500000 prints as 2.5 in the
        // current culture's format.
        coeff = regulator_k[(int)PosVelAdv_Pars.Kpos] / 1e+6;
        res += "Kpos " + coeff.ToString();
        coeff = regulator_k[(int)PosVelAdv_Pars.Kvel] / 1e+6;
        res += "; Kvel " + coeff.ToString();
        if (regulator_k[(int)PosVelAdv_Pars.DryF_actived] != 0)
        {
          // Time constants are divided by 1000 and labelled ms, while the lead values print
          // unscaled.
          double T = (double)regulator_k[(int)PosVelAdv_Pars.tauL] / 1000;
          double ARTau = regulator_k[(int)PosVelAdv_Pars.k_L] / 1E+6;
          double ARPHI = regulator_k[(int)PosVelAdv_Pars.Leadt_L];
          res += "; DryF_L " + T.ToString("G") + "ms";
          res += "(AddK_L " + ARTau.ToString("G");
          res += ", AddPos_L " + ARPHI.ToString("G") + ")";
          T = (double)regulator_k[(int)PosVelAdv_Pars.tauR] / 1000;
          ARTau = regulator_k[(int)PosVelAdv_Pars.k_R] / 1E+6;
          ARPHI = regulator_k[(int)PosVelAdv_Pars.Leadt_R];
          res += "; DryF_R " + T.ToString("G") + "ms";
          res += "(AddK_R " + ARTau.ToString("G");
          res += ", AddPos_R " + ARPHI.ToString("G") + ")";
        }
      }
      else
      {
        // Here gains are percentages. PosGain 150 and VelGain 200 give 1.5 × 2 = 3, and a zero
        // VelGain leaves just 1.5.
        coeff = regulator_k[(int)ArmRegulatorK.PosGain] / 100.0;
        if (regulator_k[(int)ArmRegulatorK.VelGain] != 0)
        {
          coeff *= regulator_k[(int)ArmRegulatorK.VelGain] / 100.0;
        }
        res +="Kpos "+ coeff.ToString();
      }
      // This tail is shared by all types and scales feed-forward and V0 by a million.
      coeff = regulator_k[(int)BaseRegulatorPar.VelFF] / 1e+6;
      res += "; FVel " + coeff.ToString();
      coeff = regulator_k[(int)BaseRegulatorPar.AccFF] / 1e+6;
      res += "; FAcc " + coeff.ToString();
      coeff = regulator_k[(int)BaseRegulatorPar.V0] / 1e+6;
      res += "; V0 " + coeff.ToString();
      if (regulator_k[(int)BaseRegulatorPar.DynamicMode] != 0)
        res += "; Accel lim.";
      if (regulator_k[(int)BaseRegulatorPar.AccDecelDelta] != 0)
        res += "; Delta lim. " + regulator_k[(int)BaseRegulatorPar.AccDecelDelta];
      return res;
    }
  }

  public class BaseDrvRegulator
  {
    public DriveRegulatorTypes type;
    public int[] parameters = new int[64];

    /// <summary>
    /// 4 bytes for the type plus 64 four-byte parameters gives 260.
    /// </summary>
    public UInt16 GetSize()
    {
      return 4 + sizeof(Int32) * 64;
    }
  }
}
