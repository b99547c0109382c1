using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Дерево свойств всех машинных параметров ЧПУ (для PropertyGrid и xml-файлов МП).
    /// Все вложенные объекты работают с одним и тем же MachParamData.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class NcMachParamHolder
    {
        protected MachParamData _MachParamData;
        protected GlobalMachParamHolder _Global;
        protected HardwareMachParamHolder _Hardware;
        protected EnvironmentValuesMachParamHolder _Environment;
        protected NumberedObjectTitleCollection<ChannelMachParamHolder> _Channels = new NumberedObjectTitleCollection<ChannelMachParamHolder>();
        protected NumberedObjectTitleCollection<AxisMachParamHolder> _Axes = new NumberedObjectTitleCollection<AxisMachParamHolder>();
        protected NumberedObjectTitleCollection<DriveMachParamHolder> _Drives = new NumberedObjectTitleCollection<DriveMachParamHolder>();
        protected NumberedObjectTitleCollection<COMPortMachParamHolder> _COMPorts = new NumberedObjectTitleCollection<COMPortMachParamHolder>();

        /// <summary>
        /// Every nested holder works on this same MachParamData, so an edit made through any branch
        /// is visible in all of them.
        /// </summary>
        public NcMachParamHolder(MachParamData MachParamData)
        {
            int i;
            _MachParamData = MachParamData;
            _Global = new GlobalMachParamHolder(MachParamData);
            _Hardware = new HardwareMachParamHolder(MachParamData);
            _Environment = new EnvironmentValuesMachParamHolder(MachParamData);

            _Channels.ConstDisplayName = "Канал";
            // The collections always hold the maximum number of items, whatever is actually
            // configured. The position in each collection equals the index passed to the holder.
            for (i = 0; i < PcNcConstants.MaxChannelsCount_C; i++)
                _Channels.Add(new ChannelMachParamHolder(MachParamData, i));
            _Axes.ConstDisplayName = "Ось";
            for (i = 0; i < PcNcConstants.MaxAxesCount_C; i++)
                _Axes.Add(new AxisMachParamHolder(MachParamData, i));
            _Drives.ConstDisplayName = "Привод";
            for (i = 0; i < PcNcConstants.MaxDrivesCount_C; i++)
                _Drives.Add(new DriveMachParamHolder(MachParamData, i));
            _COMPorts.ConstDisplayName = "COM-порт";
            for (i = 0; i < PcNcConstants.MaxCOMPortsCount_C; i++)
                _COMPorts.Add(new COMPortMachParamHolder(MachParamData, i));
        }

        [DisplayName("Описание")]
        [Description("Описание машинных параметров.")]
        [PropertyOrder(1)]
        public string MpDescription
        {
            // The description is read from and written into the mp_descr buffer of the shared
            // data, not kept in this object.
            get { return TextUtilites.GetUnicodeString(_MachParamData._NcMachParam_t.mp_descr); }
            set { TextUtilites.SetUnicodeStringProperty(_MachParamData._NcMachParam_t.mp_descr, value); }
        }

        [DisplayName("Общие параметры")]
        [Description("Глобальные параметры системы ЧПУ.")]
        [PropertyOrder(2)]
        public GlobalMachParamHolder Global
        {
            get { return _Global; }
        }

        [DisplayName("Оборудование")]
        [Description("Параметры устройств, подключенных к системе.")]
        [PropertyOrder(3)]
        public HardwareMachParamHolder Hardware
        {
            get { return _Hardware; }
        }

        /// <summary>
        /// The converter lets the grid expand the collection into its numbered items.
        /// </summary>
        [DisplayName("Каналы")]
        [Description("Параметры каналов.")]
        [PropertyOrder(4)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelMachParamHolder>))]
        public NumberedObjectTitleCollection<ChannelMachParamHolder> Channels
        {
            get { return _Channels; }
        }

        [DisplayName("Оси")]
        [Description("Параметры осей.")]
        [PropertyOrder(5)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<AxisMachParamHolder>))]
        public NumberedObjectTitleCollection<AxisMachParamHolder> Axes
        {
            get { return _Axes; }
        }

        [DisplayName("Приводы")]
        [Description("Параметры приводов.")]
        [PropertyOrder(6)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<DriveMachParamHolder>))]
        public NumberedObjectTitleCollection<DriveMachParamHolder> Drives
        {
            get { return _Drives; }
        }

        [DisplayName("COM-порты")]
        [Description("Параметры COM-портов.")]
        [PropertyOrder(7)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<COMPortMachParamHolder>))]
        public NumberedObjectTitleCollection<COMPortMachParamHolder> COMPorts
        {
            get { return _COMPorts; }
        }

        [DisplayName("Системные переменные")]
        [Description("Системные переменные процесса ЧПУ.")]
        [PropertyOrder(8)]
        public EnvironmentValuesMachParamHolder Environment
        {
            get { return _Environment; }
        }
    }
}
