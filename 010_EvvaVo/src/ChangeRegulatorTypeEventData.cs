using System;

namespace EvvaVo
{
    /// <summary>
    /// Regulator whose type was changed or selected, with its type.
    /// </summary>
    public class ChangeRegulatorTypeEventData : EventArgs
    {
        public Regulator regulator;
        public DriveRegulatorTypes type;

        public ChangeRegulatorTypeEventData(Regulator regulator, DriveRegulatorTypes type)
        {
            this.regulator = regulator;
            this.type = type;
        }
    }
}
