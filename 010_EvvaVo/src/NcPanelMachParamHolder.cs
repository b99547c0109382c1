using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Класс для работы со свойствами станочной панели PC-NC системы.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class NcPanelMachParamHolder
    {
        /// <summary>
        /// Конструктор класса NcPanelMachParamHolder.  Создает объект класса для станочной панели.
        /// </summary>
        /// <param name="MachParamData">Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.</param>
        /// <param name="index">Номер порта станочной панели.</param>
        public NcPanelMachParamHolder(MachParamData MachParamData, int index)
        {
            // The panel index is also used as the index into NcPanelMachParam by the nested
            // address holder, so both views edit the same panel element.
            _index = index;
            _MachParamData = MachParamData;
            // The nested holder is created once and returned by ControllerAddress, so the grid
            // always edits this same instance.
            _controllerAddressParamHolder = new ControllerAddressParamHolder(MachParamData, index);
        } //NcPanelMachParamHolder


        /// <summary>
        /// Устанавливает значения свойств станочной панели в значения по умолчанию.
        /// </summary>
        public virtual void Reset()
        {
            Description = "";
            TerminalDescription = "";
            PortActivity = false;
            // The port number is written directly so that reset bypasses the string validation in
            // NcPanelPortNum. Port 0 then also selects COM entry 0 in OmronF7PortName.
            _MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelPort = 0;
            // Controller addresses are reset together with the panel.
            _controllerAddressParamHolder.Reset();
        } //Reset



        #region Windows-Свойства
        /// <summary>
        /// Возвращает или задает описание станочной панели.
        /// </summary>
        [DisplayName("Описание панели")]
        [Description("Описание панели.")]
        [PropertyOrder(1)]
        public string Description
        {
            get
            {
                try
                {
                    // A decoding failure is logged and shown as an empty string, so a damaged
                    // buffer does not break the grid.
                    return TextUtilites.GetUnicodeString(_MachParamData._NcMachParam_t.NcPanelMachParam[_index].panel_descr);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return "";
                }
            }
            set
            {
                // The setter has no catch. Any exception from the text helper reaches the grid.
                TextUtilites.SetUnicodeStringProperty(_MachParamData._NcMachParam_t.NcPanelMachParam[_index].panel_descr, value);
            }
        }

        /// <summary>
        /// Возвращает или задает описание терминала, которому сопоставлена станочная панель.
        /// </summary>
        [DisplayName("Описание терминала")]
        [Description("Описание терминала, которому сопоставлена панель.")]
        [PropertyOrder(2)]
        public string TerminalDescription
        {
            get
            {
                try
                {
                    return TextUtilites.GetUnicodeString(_MachParamData._NcMachParam_t.NcPanelMachParam[_index].terminal_descr);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return "";
                }
            }
            set
            {
                TextUtilites.SetUnicodeStringProperty(_MachParamData._NcMachParam_t.NcPanelMachParam[_index].terminal_descr, value);
            }
        }

        /// <summary>
        /// Возвращает или задает признак разрешения использования станочной панели.
        /// </summary>
        [DisplayName("Используется")]
        [Description("Если этот параметр установлен в False, то управление данной панелью отключено.")]
        [PropertyOrder(3)]
        public bool PortActivity
        {
            get
            {
                if (_MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelActivity == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelActivity = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelActivity = 0;
                }
            }
        }

        /// <summary>
        /// Возвращает или задает тип станочной панели.
        /// </summary>
        [DisplayName("Тип")]
        [Description("Тип станочной панели.")]
        [PropertyOrder(4)]
        public NCPanelsType PortType
        {
            get
            {
                return (NCPanelsType)_MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelType;
            }
            set
            {
                _MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelType = (byte)value;
            }
        }

        /// <summary>
        /// Возвращает или задает номер последовательного COM-порта, к которому подключена станочная панель.
        /// </summary>
        [DisplayName("Порт станочной панели")]
        [Description("Номер порта станочной панели.")]
        [PropertyOrder(5)]
        public string NcPanelPortNum
        {
            get
            {
                // Shown in decimal, unlike the hex COM addresses.
                return String.Format("{0}", Convert.ToUInt16(_MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelPort));
            }
            set
            {
                // Convert.ToUInt16 throws directly for non-numeric or negative text, bypassing the
                // warning below. The >= 0 test always holds for an unsigned value, so only the <
                // 16 bound filters. The 16 matches the limit checked in OmronF7PortName.
                if (Convert.ToUInt16(value) >= 0 && Convert.ToUInt16(value) < 16)
                {
                    _MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelPort = Convert.ToUInt16(value);
                }
                else
                {
                    try
                    {
                        // The deliberate parse of a non-number raises an exception so that
                        // out-of-range input goes through the same log-then-wrap path as parse
                        // errors.
                        UInt16.Parse("вызываем_исключение");
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                        throw new PcNcSettingsException(PcNcConstants.warning_serial_port_1);
                    }
                }
            }
        }

        /// <summary>
        /// Возвращает имя COM-порта, к которому подключена станочная панель.
        /// </summary>
        [DisplayName("Имя порта станочной панели")]
        [Description("Имя порта станочной панели.")]
        [PropertyOrder(6)]
        public string OmronF7PortName
        {
            get
            {
                // Port numbers of 16 or above give an empty name instead of indexing past the COM
                // entries.
                if (_MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelPort >= 16)
                {
                    return "";
                }
                else
                {
                    // The name is read through the panel's port number, so it follows edits to the
                    // COM port with that number.
                    return TextUtilites.GetAsciiString(
                      _MachParamData._NcMachParam_t.COMPortMachParam[_MachParamData._NcMachParam_t.NcPanelMachParam[_index].PanelPort].port_name
                      );
                }
            }
        }

        /// <summary>
        /// Возвращает объект класса ControllerAddressParamHolder для работы со свойствами станочной панели, сгруппированными 
        /// в группу "Адреса контроллеров". 
        /// </summary>
        [DisplayName("Адреса контроллеров")]
        [Description("Адреса контроллеров клавиш и подсветки.")]
        [PropertyOrder(7)]
        public ControllerAddressParamHolder ControllerAddress
        {
            get
            {
                return _controllerAddressParamHolder;
            }
        }
        #endregion

        #region Группы параметров
        /// <summary>
        /// Возвращает объект класса ControllerAddressParamHolder для работы со свойствами станочной панели, сгруппированными 
        /// в группу "Адреса контроллеров". 
        /// </summary>
        protected ControllerAddressParamHolder _controllerAddressParamHolder;
        #endregion

        #region Методы преобразования
        /// <summary>
        /// Метод преобразования.
        /// </summary>
        /// <returns>Строка - название класса.</returns>
        public override string ToString()
        {
            return "Параметры станочной панели.";
        }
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

    } //NcPanelMachParamHolder
}
