using System.ComponentModel;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Read-only view of the sixteen diagnostic values of a drive regulator for a property grid.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class RegDiagData
    {
        protected DRIVE_REG_INFO_DATA_T _data;

        public RegDiagData(DRIVE_REG_INFO_DATA_T data)
        {
            ChangeData(data);
        }

        public void ChangeData(DRIVE_REG_INFO_DATA_T data)
        {
            _data = data;
        }

        [DisplayName("Значения")]
        [Description("Диагностические значения регулятора.")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<long>))]
        public NumberedObjectTitleCollection<long> Values
        {
            get
            {
                DRV_REG_DIAG_DATA_T d = _data.reg_diag_data;
                NumberedObjectTitleCollection<long> coll = new NumberedObjectTitleCollection<long>();
                coll.FormatString = "Значение {0}";
                coll.AddRange(new long[] { d.sint64_1, d.sint64_2, d.sint64_3, d.sint64_4, d.sint64_5, d.sint64_6,
                    d.sint64_7, d.sint64_8, d.sint64_9, d.sint64_10, d.sint64_11, d.sint64_12, d.sint64_13,
                    d.sint64_14, d.sint64_15, d.sint64_16 });
                return coll;
            }
        }
    }
}
