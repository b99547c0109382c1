/*
 * Presents the NC system's machine parameters as a reduced view over one NcMachParamHolder for a
 * component-model property editor. Scalar properties read and write members of the holder's Global
 * and Hardware parts. Channels, Axes and Drives build new collections of the per-item wrapper
 * classes each time they are read, leaving out disabled channels, disabled drives and axes whose
 * channel number is zero. Each wrapper is built on an item taken from the holder's collection, so
 * edits to a wrapper's properties go through that item's setters. Adding or removing items in a
 * returned collection does not affect the holder. ToString returns fixed text regardless of the
 * holder's contents.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Машинные параметры системы ЧПУ в упрощённом виде
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class NcMachParamHolderSimple
    {
        #region Protected fields

        /// <summary>
        /// Машинные параметры системы ЧПУ
        /// </summary>
        protected NcMachParamHolder _NcMachParamHolder;

        #endregion Protected fields

        #region Public constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="ncMachParamHolder">Машинные параметры системы ЧПУ.</param>
        public NcMachParamHolderSimple(NcMachParamHolder ncMachParamHolder)
        {
            // Stores the holder with no null check. Global and Hardware are dereferenced on each
            // property access, so a missing part fails only when a property using it is read or
            // set.
            _NcMachParamHolder = ncMachParamHolder;
        }

        #endregion Public constructors

        #region Public Properties

        /// <summary>
        /// Описание машинных параметров.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Описание")]
        [Description("Описание машинных параметров.")]
        [PropertyOrder(1)]
        public string MpDescription
        {
            // Only this property and those ordered 24 and above carry the Category attribute; the
            // others fall into the property grid's default category.
            get { return _NcMachParamHolder.MpDescription; }
            set { _NcMachParamHolder.MpDescription = value; }
        }

        /// <summary>
        /// Период таймера ядра в мкс.
        /// </summary>
        [DisplayName("Таймер ядра, мкс")]
        [Description("Период таймера ядра в мкс.")]
        [PropertyOrder(2)]
        public ushort NcTimerPeriod
        {
            // Comes from the holder's Global part. As a ushort it accepts periods from 0 to 65535
            // microseconds, and zero is not rejected here.
            get { return _NcMachParamHolder.Global.NcTimerPeriod; }
            set { _NcMachParamHolder.Global.NcTimerPeriod = value; }
        }

        /// <summary>
        /// Период таймера драйвера ядра в мкс.
        /// </summary>
        [DisplayName("Таймер реального времени, мкс")]
        [Description("Период таймера драйвера ядра в мкс.")]
        [PropertyOrder(3)]
        public ushort DrvTimerPeriod
        {
            // Same unit and storage as NcTimerPeriod; the wrapper does not check how the two
            // periods relate.
            get { return _NcMachParamHolder.Global.DrvTimerPeriod; }
            set { _NcMachParamHolder.Global.DrvTimerPeriod = value; }
        }

        /// <summary>
        /// Период SoftPlc в мкс.
        /// </summary>
        [DisplayName("Период SoftPlc, мкс")]
        [Description("Период SoftPlc в мкс.")]
        [PropertyOrder(4)]
        public ushort SoftPlcPeriod
        {
            // The wrapper's name differs from the holder member: it reads and writes
            // Global.SoftPlcTimerPeriod.
            get { return _NcMachParamHolder.Global.SoftPlcTimerPeriod; }
            set { _NcMachParamHolder.Global.SoftPlcTimerPeriod = value; }
        }

        /// <summary>
        /// Если этот параметр установлен в True, то используется таймер ядра, в противном случае - Idle поток.
        /// </summary>
        [DisplayName("Измерения с системным периодом")]
        [Description("Если этот параметр установлен в True, то используется таймер ядра, в противном случае - Idle поток.")]
        [PropertyOrder(5)]
        public bool OscUseNcTimer
        {
            // Stored in Global like the timer periods; changing it through the wrapper only
            // changes the holder's value, and no other action is taken here.
            get { return _NcMachParamHolder.Global.OscUseNcTimer; }
            set { _NcMachParamHolder.Global.OscUseNcTimer = value; }
        }

        /// <summary>
        /// Если этот параметр установлен в True, то команда перемещения в режиме толчкового Jog будет выполнена только остановившейся осью.
        /// </summary>
        [DisplayName("Jog только после остановки")]
        [Description("Если этот параметр установлен в True, то команда перемещения в режиме толчкового Jog будет выполнена только остановившейся осью.")]
        [PropertyOrder(6)]
        public bool JogAfterStopOnly
        {
            get { return _NcMachParamHolder.Global.JogAfterStopOnly; }
            set { _NcMachParamHolder.Global.JogAfterStopOnly = value; }
        }

        /// <summary>
        /// Если этот параметр установлен в True, то УП сохраняются на физическом носителе.
        /// </summary>
        [DisplayName("Использовать физическую файловую систему")]
        [Description("Если этот параметр установлен в True, то УП сохраняются на физическом носителе.")]
        [PropertyOrder(8)]
        public bool UseNativeFS
        {
            get { return _NcMachParamHolder.Global.UseNativeFS; }
            set { _NcMachParamHolder.Global.UseNativeFS = value; }
        }

        /// <summary>
        /// Если этот параметр установлен в True, то ядро принудительно использует виртуальный драйвер. Изменение параметра требует перезагрузки ядра.
        /// </summary>
        [DisplayName("Принудительно использовать виртуальный драйвер")]
        [Description("Если этот параметр установлен в True, то ядро принудительно использует виртуальный драйвер. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(10)]
        public bool ForcedUseVirtDriver
        {
            // Although a kernel restart is needed for this to take effect, the wrapper only stores
            // the flag and triggers nothing.
            get { return _NcMachParamHolder.Global.ForcedUseVirtDriver; }
            set { _NcMachParamHolder.Global.ForcedUseVirtDriver = value; }
        }

        /// <summary>
        /// Если этот параметр установлен в True, то ядро создаёт максимальное количество каналов. Изменение параметра требует перезагрузки ядра.
        /// </summary>
        [DisplayName("Создавать неиспользуемые каналы")]
        [Description("Если этот параметр установлен в True, то ядро создаёт максимальное количество каналов. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(12)]
        public bool CreateDisabledChannels
        {
            get { return _NcMachParamHolder.Global.CreateDisabledChannels; }
            set { _NcMachParamHolder.Global.CreateDisabledChannels = value; }
        }

        /// <summary>
        /// Если этот параметр установлен в True, то используется ethernet связь с ПЛК.
        /// </summary>
        [DisplayName("Ethernet ПЛК подключен")]
        [Description("Если этот параметр установлен в True, то используется ethernet связь с ПЛК.")]
        [PropertyOrder(13)]
        public bool IpPlcEnabled
        {
            // From here on, the flags come from the Hardware part of the holder instead of Global.
            get { return _NcMachParamHolder.Hardware.IpPlcEnabled; }
            set { _NcMachParamHolder.Hardware.IpPlcEnabled = value; }
        }

        /// <summary>
        /// Если этот параметр установлен в True, то используются Ethernet диагностические сообщения.
        /// </summary>
        [DisplayName("Ethernet диагностика используется")]
        [Description("Если этот параметр установлен в True, то используются Ethernet диагностические сообщения.")]
        [PropertyOrder(17)]
        public bool IpDgnEnabled
        {
            get { return _NcMachParamHolder.Hardware.IpDgnEnabled; }
            set { _NcMachParamHolder.Hardware.IpDgnEnabled = value; }
        }

        /// <summary>
        /// Таймаут PM, сек.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Таймаут PM, сек")]
        [Description("Максимальное время ожидания перехода приводов в PM, сек. При нулевом значении используется значение по умолчанию.")]
        [PropertyOrder(24)]
        public byte SercosToPmTimeoutSec
        {
            // A byte, so at most 255 seconds. Zero is a valid value meaning the default timeout,
            // so it must not be read as no wait.
            get { return _NcMachParamHolder.Hardware.SercosToPmTimeoutSec; }
            set { _NcMachParamHolder.Hardware.SercosToPmTimeoutSec = value; }
        }

        /// <summary>
        /// Таймаут OM, сек.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Таймаут OM, сек")]
        [Description("Максимальное время ожидания перехода приводов в OM, сек. При нулевом значении используется значение по умолчанию.")]
        [PropertyOrder(25)]
        public byte SercosToOmTimeoutSec
        {
            get { return _NcMachParamHolder.Hardware.SercosToOmTimeoutSec; }
            set { _NcMachParamHolder.Hardware.SercosToOmTimeoutSec = value; }
        }

        /// <summary>
        /// Таймаут готовности приводов, сек.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Таймаут готовности приводов, сек")]
        [Description("Максимальное время ожидания выхода приводов в состояние готовности, сек, с момента запуска системы. Нулевое значение означает неограниченное время ожидания.")]
        [PropertyOrder(26)]
        public ushort DrivesReadyTimeoutSec
        {
            // A ushort, up to 65535 seconds; unlike the PM and OM timeouts, zero here means
            // waiting without limit.
            get { return _NcMachParamHolder.Hardware.DrivesReadyTimeoutSec; }
            set { _NcMachParamHolder.Hardware.DrivesReadyTimeoutSec = value; }
        }

        /// <summary>
        /// Номер сетевого адаптера, используемого для взаимодействия с EtherCAT устройствами.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("EtherCAT")]
        [Description("Номер сетевого адаптера, используемого для взаимодействия с EtherCAT устройствами.")]
        [PropertyOrder(35)]
        public byte EtherCATnicNum
        {
            // The adapter number lives in Hardware while the EtherCAT timeout object lives in
            // Global, so the two EtherCAT settings sit in different parts of the holder.
            get { return _NcMachParamHolder.Hardware.EtherCATnicNum; }
            set { _NcMachParamHolder.Hardware.EtherCATnicNum = value; }
        }

        /// <summary>
        /// Параметры EtherCAT (таймауты).
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("EtherCAT параметры")]
        [Description("Параметры EtherCAT (таймауты).")]
        [PropertyOrder(37)]
        public EtherCatMachParamHolder EtherCATparams
        {
            // Exposes the holder's EtherCAT parameter object and lets the editor assign a whole
            // new one to Global.EcatParams; no null check guards that assignment.
            get { return _NcMachParamHolder.Global.EcatParams; }
            set { _NcMachParamHolder.Global.EcatParams = value; }
        }

        /// <summary>
        /// Номер адаптера SERCANS, используемого для взаимодействия с SERCOS3 устройствами.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("SERCOS3")]
        [Description("Номер адаптера SERCANS, используемого для взаимодействия с SERCOS3 устройствами.")]
        [PropertyOrder(38)]
        public byte SERCOS3adaptNum
        {
            get { return _NcMachParamHolder.Hardware.SERCOS3adaptNum; }
            set { _NcMachParamHolder.Hardware.SERCOS3adaptNum = value; }
        }

        /// <summary>
        /// Машинные параметры внешних устройств, подключенных по универсальному протоколу.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Машинные параметры внешних устройств")]
        [Description("Машинные параметры внешних устройств, подключенных по универсальному протоколу.")]
        [PropertyOrder(40)]
        public OutDevMachParamHolder OutDevMachParam
        {
            // Like EtherCATparams, the whole external-device parameter object can be read or
            // replaced, here on the Hardware part.
            get { return _NcMachParamHolder.Hardware.OutDevMachParam; }
            set { _NcMachParamHolder.Hardware.OutDevMachParam = value; }
        }

        /// <summary>
        /// Параметры, относящиеся к каналам.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Каналы")]
        [Description("Параметры, относящиеся к каналам.")]
        [PropertyOrder(50)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelMachParamHolderSimple>))]
        public NumberedObjectTitleCollection<ChannelMachParamHolderSimple> Channels
        {
            get 
            {
                // Takes the holder's full channel list, disabled channels included, as the source
                // for filtering.
                NumberedObjectTitleCollection<ChannelMachParamHolder> tmpChannels = _NcMachParamHolder.Channels;
                // A new collection is made on every read: items added to or removed from it never
                // reach the holder's list, and two reads return different collection objects.
                NumberedObjectTitleCollection<ChannelMachParamHolderSimple> ttt =
                    new NumberedObjectTitleCollection<ChannelMachParamHolderSimple>();
                // A composite format with one placeholder; the collection class decides what fills
                // it, and ConstDisplayValue is the fixed text set alongside it.
                ttt.FormatString = "Параметры канала {0}";
                ttt.ConstDisplayValue = "Параметры, относящиеся к каналам.";
                for (int i = 0; i < tmpChannels.Count; i++)
                {
                    // Only enabled channels are wrapped. With channels 0 to 2 enabled, disabled
                    // and enabled, the result holds two wrappers at positions 0 and 1. A position
                    // in the result therefore need not equal i, while each wrapper's Index still
                    // comes from its holder.
                    if (tmpChannels[i].Enabled)
                    {
                        ChannelMachParamHolderSimple tmpCPHS = new ChannelMachParamHolderSimple(tmpChannels[i]);
                        ttt.Add(tmpCPHS);
                    } // if Enabled
                } // for i
                // Empty if no channel is enabled, but never null.
                return ttt; 
            }
        }

        /// <summary>
        /// Параметры, относящиеся к осям.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Оси")]
        [Description("Параметры, относящиеся к осям.")]
        [PropertyOrder(60)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<AxisMachParamHolderSimple>))]
        public NumberedObjectTitleCollection<AxisMachParamHolderSimple> Axes
        {
            get
            {
                // Takes every axis in the holder, before the channel filter is applied.
                NumberedObjectTitleCollection<AxisMachParamHolder> tmpAxes = _NcMachParamHolder.Axes;
                NumberedObjectTitleCollection<AxisMachParamHolderSimple> ttt =
                    new NumberedObjectTitleCollection<AxisMachParamHolderSimple>();
                ttt.FormatString = "Параметры оси {0}";
                ttt.ConstDisplayValue = "Параметры, относящиеся к осям.";
                for (int i = 0; i < tmpAxes.Count; i++)
                {
                    // Axes with ChanNum zero belong to no channel and are skipped. Setting an
                    // axis's ChanNum to 0 through its wrapper removes it from the next read, and
                    // giving it a nonzero value in the full holder list brings it back.
                    if (tmpAxes[i].ChanNum != 0)
                    {
                        AxisMachParamHolderSimple tmpMPH = new AxisMachParamHolderSimple(tmpAxes[i]);
                        ttt.Add(tmpMPH);
                    }
                } // for i
                // Empty when no axis has a channel; the underlying axis list is left as it was.
                return ttt;
            }
        }

        /// <summary>
        /// Параметры, относящиеся к приводам.
        /// </summary>
        [Category("Все параметры")]
        [DisplayName("Приводы")]
        [Description("Параметры, относящиеся к приводам.")]
        [PropertyOrder(70)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<DriveMachParamHolderSimple>))]
        public NumberedObjectTitleCollection<DriveMachParamHolderSimple> Drives
        {
            get
            {
                // Drives are taken from the holder and filtered by their own Enabled flag, not by
                // any channel or axis link.
                NumberedObjectTitleCollection<DriveMachParamHolder> tmpDrives = _NcMachParamHolder.Drives;
                NumberedObjectTitleCollection<DriveMachParamHolderSimple> ttt = 
                    new NumberedObjectTitleCollection<DriveMachParamHolderSimple>();
                ttt.FormatString = "Параметры привода {0}";
                ttt.ConstDisplayValue = "Параметры, относящиеся к приводам.";
                for (int i = 0; i < tmpDrives.Count; i++)
                {
                    // Same filter pattern as Channels: disabled drives are left out, and wrapper
                    // positions shift down past each skipped drive.
                    if (tmpDrives[i].Enabled)
                    {
                        DriveMachParamHolderSimple tmpDPHS = new DriveMachParamHolderSimple(tmpDrives[i]);
                        ttt.Add(tmpDPHS);
                    } // if Enabled
                } // for i
                return ttt;
            }
        }

        #endregion Public Properties

        #region Public methods and operators

        /// <summary>
        /// Вернуть строку.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // Fixed text that does not depend on the holder, so two different parameter sets print
            // the same.
            return "Машинные параметры системы ЧПУ в упрощённом виде";
        } // ToString

        #endregion Public methods and operators
    } // NcMachParamHolderSimple
} // WinNcTestApp
