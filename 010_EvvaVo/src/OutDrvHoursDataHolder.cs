/*
 * Gives a property grid read-only text views of a drive's operating-hours record. Each getter
 * reads the held OutUnitHoursData on every call and formats it through PcNcFormatUtilities, so the
 * grid shows the record's current state whenever it refreshes.
 */
using System.Linq;
using System.ComponentModel;

namespace EvvaVo
{
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class OutDrvHoursDataHolder
    {
        /// <summary>
        /// Protected so that derived holders share it. The constructor stores it unchecked, so a
        /// null record fails only when a property is read.
        /// </summary>
        protected OutUnitHoursData _UnitHoursData;

        public OutDrvHoursDataHolder(OutUnitHoursData UnitHoursData)
        {
            _UnitHoursData = UnitHoursData;
        }

        #region Device Properties
        [DisplayName("Суммарное время работы")]
        [Description("Суммарное время работы привода с момента установки системы ЧПУ или последнего сброса параметров времени.")]
        [PropertyOrder(1)]
        public string SumWorkTime
        { get { return PcNcFormatUtilities.GetStringTimeFromTimeSpan(_UnitHoursData.SumWorkTime); } }

        //------------------------------------------------------------------------
        [DisplayName("Текущее время работы")]
        [Description("Суммарное время работы привода с момента запуска текущего сеанса системы ЧПУ.")]
        [PropertyOrder(2)]
        public string CurWorkTime
        { get { return PcNcFormatUtilities.GetStringTimeFromTimeSpan(_UnitHoursData.CurWorkTime); } }

        //------------------------------------------------------------------------
        [DisplayName("Время первого запуска")]
        [Description("Время первого запуска привода системы ЧПУ.")]
        [PropertyOrder(3)]
        public string FirstActDateTime
        {
            get
            {
                // A raw first_act_time of zero is shown as the placeholder "---" instead of being
                // formatted as a date.
                if (_UnitHoursData.first_act_time == 0)
                    return "---";
                return PcNcFormatUtilities.GetStringDataTime(_UnitHoursData.FirstActDateTime);
            }
        }

        //------------------------------------------------------------------------
        [DisplayName("Время предыдущего запуска")]
        [Description("Время предыдущего запуска привода системы ЧПУ.")]
        [PropertyOrder(4)]
        public string LastActDateTime
        {
            get
            {
                // The same zero check on last_act_time decides whether LastActDateTime is
                // formatted.
                if (_UnitHoursData.last_act_time == 0)
                    return "---";
                return PcNcFormatUtilities.GetStringDataTime(_UnitHoursData.LastActDateTime);
            }
        }

        #endregion

        /// <summary>
        /// An empty caption keeps a grid from showing any text beside the nested holder.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
