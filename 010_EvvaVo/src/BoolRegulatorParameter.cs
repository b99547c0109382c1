/*
 * Presents one slot of a regulator's integer parameter array as a boolean for property-grid style
 * editing. Reads come from _baseRegulator.parameters, while writes go through
 * _regulator.SetParamValue as 1 or 0. GetStringValue renders the current reading as "Вкл" or
 * "Выкл".
 */
namespace EvvaVo
{
    using System.ComponentModel;
    using System.Linq;


    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class BoolRegulatorParameter : AbstractRegulatorParameter
    {
        public BoolRegulatorParameter(Regulator regulator, int paramIndex) : base(regulator, paramIndex) { }

        [DisplayName("Значение")]
        [Description("Значение параметра.")]
        [PropertyOrder(1)]
        public bool Value
        {
            get
            {
                // A missing array, or an index at or past its end, reads as false instead of
                // throwing.
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                    return false;
                // Any nonzero raw value counts as true, so a stored 5 reads back as true.
                if (_baseRegulator.parameters[_paramIndex] == 0)
                    return false;
                return true;
            }
            set
            {
                // With no _regulator the assignment is silently dropped.
                if (_regulator == null)
                    return;
                if (value)
                {
                    _regulator.SetParamValue(_paramIndex, 1);
                }
                else
                {
                    _regulator.SetParamValue(_paramIndex, 0);
                }
            }
        }

        public override string GetStringValue()
        {
            if(Value) return "Вкл" ;
            return "Выкл";
        }
    }
}
