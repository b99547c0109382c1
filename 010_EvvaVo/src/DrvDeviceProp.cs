using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Класс для визуализации структуры устройства в driver.dll (только чтение).
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DrvDeviceProp
    {
        protected AbstractServer _server = null;

        protected DrvDeviceData _data;

        /// <summary>
        /// Номер устройства в списке драйвера
        /// </summary>
        protected uint _index;

        /// <summary>
        /// There are no setters, so the grid shows every value read-only. The index is used only
        /// for ToString.
        /// </summary>
        public DrvDeviceProp(AbstractServer server, DrvDeviceData data, uint index)
        {
            this._server = server;
            this._data = data;
            this._index = index;
        }

        /// <summary>
        /// PropertyOrder together with PropertySorter fixes the grid order from 1 to 10 instead of
        /// alphabetical.
        /// </summary>
        [DisplayName("Тип обработчика")]
        [Description("Тип обработчика прерываний устройства.")]
        [PropertyOrder(1)]
        public InterruptHandlerType DeviceHandlerType
        {
            get { return this._data.DeviceHandlerType; }
        }

        [DisplayName("Тип устройства")]
        [Description("Тип устройства.")]
        [PropertyOrder(2)]
        public DeviceTypes DeviceType
        {
            get { return this._data.DeviceType; }
        }

        [DisplayName("Включено")]
        [Description("Устройство включено.")]
        [PropertyOrder(3)]
        public bool Enable
        {
            get { return this._data.Enable; }
        }

        [DisplayName("Номер")]
        [Description("Номер устройства.")]
        [PropertyOrder(4)]
        public UInt32 Number
        {
            get { return this._data.Number; }
        }

        [DisplayName("Адрес на шине")]
        [Description("Адрес устройства на шине.")]
        [PropertyOrder(5)]
        public UInt32 BusAddress
        {
            get { return this._data.BusAddress; }
        }

        [DisplayName("Смещение входов")]
        [Description("Смещение входных данных устройства, байт.")]
        [PropertyOrder(6)]
        public UInt32 InOffset
        {
            get { return this._data.InOffset; }
        }

        [DisplayName("Длина входов")]
        [Description("Длина входных данных устройства, байт.")]
        [PropertyOrder(7)]
        public UInt32 InBytesLength
        {
            get { return this._data.InBytesLength; }
        }

        [DisplayName("Смещение выходов")]
        [Description("Смещение выходных данных устройства, байт.")]
        [PropertyOrder(8)]
        public UInt32 OutOffset
        {
            get { return this._data.OutOffset; }
        }

        [DisplayName("Длина выходов")]
        [Description("Длина выходных данных устройства, байт.")]
        [PropertyOrder(9)]
        public UInt32 OutBytesLength
        {
            get { return this._data.OutBytesLength; }
        }

        [DisplayName("Физический адрес")]
        [Description("Физический адрес устройства.")]
        [PropertyOrder(10)]
        public string PhysAddress
        {
            // The address is shown as uppercase hex without padding, e.g. 4096 gives "0x1000".
            get { return "0x" + this._data.PhysAddress.ToString("X"); }
        }

        public override string ToString()
        {
            // This is the title of the item in a list, e.g. index 3 gives "3: " followed by the
            // device type.
            return string.Format("{0}: {1}", this._index, this._data.DeviceType);
        }
    }
}
