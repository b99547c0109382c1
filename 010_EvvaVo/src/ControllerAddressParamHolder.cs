using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Класс для работы со свойствами станочной панели, сгруппированными в группу 
    /// "Адреса контроллеров". Доступ к объекту можно получить в объекте класса NcPanelMachParamHolder.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ControllerAddressParamHolder
    {
        /// <summary>
        /// Конструктор класса ControllerAddressParamHolder. Создает объект класса для работы со свойствами станочной панели, сгруппированными 
        /// в группу "Адреса контроллеров". 
        /// </summary>
        /// <param name="MachParamData">Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.</param>
        /// <param name="index">Номер порта станочной панели.</param>
        public ControllerAddressParamHolder(MachParamData MachParamData, int index)
        {
            // This holder shares its index with the owning NcPanelMachParamHolder and touches only
            // that panel's controller bytes.
            _index = index;
            _MachParamData = MachParamData;
        }

        /// <summary>
        /// Устанавливает значения свойств станочной панели в значения по умолчанию.
        /// </summary>
        public virtual void Reset()
        {
            // Reset writes address 0 to both controllers. Any byte value 0–255 can be set from the
            // grid without further checks.
            KeysControllerAddress = 0;
            HighlightControllerAddress = 0;
        } //Reset


        #region Windows-Свойства

        /// <summary>
        /// Возвращает или задает базовый адрес контроллера клавиш.
        /// </summary>
        [DisplayName("Контроллер клавиш")]
        [Description("Адрес контроллера клавиш.")]
        [PropertyOrder(1)]
        public byte KeysControllerAddress
        {
            get
            {
                // The field name is used exactly as it appears in the parameter structure.
                return _MachParamData._NcMachParam_t.NcPanelMachParam[_index].KeysController;
            }
            set
            {
                _MachParamData._NcMachParam_t.NcPanelMachParam[_index].KeysController = value;
            }
        } //KeysControllerAddress

        /// <summary>
        /// Возвращает или задает базовый адрес контроллера подсветки.
        /// </summary>
        [DisplayName("Контроллер подсветки")]
        [Description("Адрес контроллера подсветки.")]
        [PropertyOrder(2)]
        public byte HighlightControllerAddress
        {
            get
            {
                // HighlighyController is the field name as spelled in the parameter structure.
                // Renaming it here alone would not compile.
                return _MachParamData._NcMachParam_t.NcPanelMachParam[_index].HighlighyController;
            }

            set
            {
                _MachParamData._NcMachParam_t.NcPanelMachParam[_index].HighlighyController = value;
            }
        } //HighlightControllerAddress

        #endregion


        #region Методы преобразования

        /// <summary>
        /// Метод преобразования.
        /// </summary>
        /// <returns>Строка - название класса.</returns>
        public override string ToString()
        {
            return "Адреса контроллеров клавиш и подсветки";
        } //ToString

        #endregion


        #region Защищенные свойства
        /// <summary>
        /// Номер порта станочной панели, доступ к свойствам которого предоставляет данный класс.
        /// </summary>
        protected int _index;

        #endregion

        #region Объекты других классов
        /// <summary>
        /// Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.
        /// </summary>
        protected MachParamData _MachParamData;
        #endregion


    } //ControllerAddressParamHolder
}
