using System.ComponentModel;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Read-only text view of the main regulator parameters of a drive for a property grid.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class MainRegData
    {
        protected DRIVE_REG_INFO_DATA_T _data;

        public MainRegData(DRIVE_REG_INFO_DATA_T data)
        {
            ChangeData(data);
        }

        public void ChangeData(DRIVE_REG_INFO_DATA_T data)
        {
            _data = data;
        }

        [DisplayName("Тип")]
        [Description("Активный регулятор.")]
        [PropertyOrder(1)]
        public string RegulatorType
        {
            get { return _data.RegulatorType.ToString(); }
            set { }
        }

        [DisplayName("Рассогласование")]
        [Description("Рассогласование на входе регулятора, дискреты.")]
        [PropertyOrder(2)]
        public string InputUnbalance
        {
            get { return _data.sint32_RPI_InputUnbalance.ToString(); }
            set { }
        }

        [DisplayName("K")]
        [Description("Коэффициент усиления.")]
        [PropertyOrder(3)]
        public string AddK
        {
            get { return _data.sint32_RPI_AddK.ToString(); }
            set { }
        }

        [DisplayName("Адаптированный K")]
        [Description("Адаптированный коэффициент усиления.")]
        [PropertyOrder(4)]
        public string AdaptK
        {
            get { return _data.sint32_drv_res_signsl_1.ToString(); }
            set { }
        }

        [DisplayName("Прирост за цикл")]
        [Description("Максимальный прирост скорости за цикл.")]
        [PropertyOrder(5)]
        public string RestrictDeltaForCycle
        {
            get { return _data.sint32_RPI_RestrictDeltaForCycle.ToString(); }
            set { }
        }

        [DisplayName("Прирост за проход")]
        [Description("Ограничивающая константа по приросту скорости за проход.")]
        [PropertyOrder(6)]
        public string RestrictDeltaForTime
        {
            get { return _data.sint32_RPI_RestrictDeltaForTime.ToString(); }
            set { }
        }

        [DisplayName("Упреждающая скорость")]
        [Description("Упреждающая скорость.")]
        [PropertyOrder(7)]
        public string AddCmdVel
        {
            get { return _data.sint32_RPI_AddCmdVel.ToString(); }
            set { }
        }

        [DisplayName("Упреждающее ускорение")]
        [Description("Упреждающее ускорение.")]
        [PropertyOrder(8)]
        public string AddCmdAccel
        {
            get { return _data.sint32_RPI_AddCmdAccel.ToString(); }
            set { }
        }

        [DisplayName("Доводка")]
        [Description("1 - доводка, 0 - режим работы.")]
        [PropertyOrder(9)]
        public string NullCmdVelComplete
        {
            get { return _data.sint32_RPI_NullCmdVelComplete.ToString(); }
            set { }
        }

        [DisplayName("Тип рассогласования")]
        [Description("0 - по скорости и ускорению, 1 - по положению и скорости.")]
        [PropertyOrder(10)]
        public string OutUnbalanceType
        {
            get { return _data.sint32_RPI_OutUnbalanceType.ToString(); }
            set { }
        }

        [DisplayName("Расч. скорость")]
        [Description("Скорость, рассчитанная на приводе, дискреты привода.")]
        [PropertyOrder(11)]
        public string CalcCurDrvVel
        {
            get { return _data.sint32_calc_cur_drv_vel.ToString(); }
            set { }
        }

        [DisplayName("Расч. ускорение")]
        [Description("Ускорение, рассчитанное на приводе, дискреты привода.")]
        [PropertyOrder(12)]
        public string CalcCmdDrvAcc
        {
            get { return _data.sint32_calc_cmd_drv_acc.ToString(); }
            set { }
        }
    }
}
