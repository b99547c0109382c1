using System.Collections.Generic;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Описывает переменную с возможностью сохранения нового значения
    /// </summary>
    public class NcVariable
    {
        /// <summary>
        /// Value holds the edited text and OldValue the text last loaded. WriteVariables sends only
        /// entries where they differ.
        /// </summary>
        public string Name;
        public string Value;
        public string OldValue;

        /// <summary>
        /// Устанавливает значение, служит для того что-бы обе строки были инициализированны
        /// </summary>
        /// <param name="value">Не может быть равен null</param>
        public void SetValue(string value)
        {
            Value = value;
            OldValue = value;
        }

    }
    /// <summary>
    /// Содержит переменные, заданные для определенного канала
    /// </summary>
    public class NcChannelVariables
    {
        /// <summary>
        /// Номер канала
        /// </summary>
        public int ChannelNumber;
        /// <summary>
        /// Переменные
        /// </summary>
        public List<NcVariable> ChannelVars=new List<NcVariable>();
    }
    /// <summary>
    /// Содержит все переменные, как системные так и заданные в каналах ЧПУ
    /// </summary>
    public class NcVariables
    {
        /// <summary>
        /// Elements start null and must all be filled before WriteVariables runs, or the loops
        /// throw.
        /// </summary>
        public NcVariable[] PermIntVars=new NcVariable[EvvaVo.PcNcConstants.PERM_INT_VARS_COUNT_C];
        public NcVariable[] PermDoubleVars=new NcVariable[EvvaVo.PcNcConstants.PERM_DBL_VARS_COUNT_C];
        public List<NcChannelVariables> ChannelsVars=new List<NcChannelVariables>();



        /// <summary>
        /// The array index is sent as the variable number. Text that does not parse is skipped
        /// without notice. double.TryParse uses the current culture's decimal separator. OldValue
        /// is not updated, so a second call writes the same values again.
        /// </summary>
        public void WriteVariables(EvvaVo.AbstractServer server)
        {
            //системные переменные
            for (int i = 0; i < EvvaVo.PcNcConstants.PERM_INT_VARS_COUNT_C; i++)
            {
                NcVariable vr = PermIntVars[i];
                if (vr.OldValue == vr.Value)
                    continue;//не изменялась
                long valLong = 0;
                if (long.TryParse(vr.Value, out valLong))
                {
                    EvvaVo.SysVarUtilites.WriteIntPermVar(server, (uint)i, ref valLong);
                }
            }
            for (int i = 0; i < EvvaVo.PcNcConstants.PERM_DBL_VARS_COUNT_C; i++)
            {
                NcVariable vr = PermDoubleVars[i];
                if (vr.OldValue == vr.Value)
                    continue;//не изменялась
                double valDbl = 0;
                if (double.TryParse(vr.Value, out valDbl))
                {
                    EvvaVo.SysVarUtilites.WriteDblPermVar(server, (uint)i, ref valDbl);
                }
            }

        }

    }
}
