/*
 * Exposes one integer slot of a regulator's parameter array as RegSrcTypes for editing. Reads come
 * from _baseRegulator.parameters, checked against the enum, and writes go through
 * _regulator.SetParamValue. GetStringValue returns the member name.
 */
namespace EvvaVo
{
    using System;
    using System.ComponentModel;
    using System.Linq;


    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class SrcDeltaRegulatorParameter : AbstractRegulatorParameter
    {
        public SrcDeltaRegulatorParameter(Regulator regulator, int paramIndex) : base(regulator, paramIndex) { }

        [DisplayName("Значение")]
        [Description("Значение параметра.")]
        [PropertyOrder(1)]
        public RegSrcTypes Value
        {
            get
            {
                // An unreadable slot reads as Null, just like an undefined raw number below.
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                    return RegSrcTypes.Null;

                // The cast alone would accept any integer, so IsDefined is what keeps unknown
                // numbers from reaching callers.
                if (Enum.IsDefined(typeof(RegSrcTypes), (RegSrcTypes)_baseRegulator.parameters[_paramIndex]))
                    return (RegSrcTypes)_baseRegulator.parameters[_paramIndex];
                else
                    return RegSrcTypes.Null;
            }
            set
            {
                // A null _regulator silently discards the assignment.
                if (_regulator == null)
                    return;
                _regulator.SetParamValue(_paramIndex, (int)value);
            }
        }
        public override string GetStringValue()
        {
            return Value.ToString();
        }
    }
}
