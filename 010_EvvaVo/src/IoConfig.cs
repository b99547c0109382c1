/*
 * Models the root of an input/output configuration tree for SoftPLC and keeps its devices, each of
 * which holds its own slots. Sizes, input/output byte counts and a combined item state are worked
 * out on each read from the device list, not stored. The tree moves to and from the kernel through
 * an IIoConfigHandler, and to and from an XML file through SaveConfig and LoadConfig, which walk
 * config, then device, then slot. State changes go through SetCfgState, which refreshes the GUI
 * through a delegate set by SetGuiUpdateHandler and then raises UpdateCfgState. The handler must
 * be set before any kernel or Sercos operation, or those calls return GenericError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace EvvaVo
{
    /// <summary>
    /// The PropertyOrder numbers on the properties below restart at 1 in each Category ("Параметры
    /// конфигурации" and "Резерв"), so they order properties within their own category only.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]             // дополнительное обновление грида при выполнении любого действия
    public class IoConfig : IoConfigItem, IIoConfig
    {
        /// <summary>
        /// Stays null until the IoConfigHandler property is set; LoadFromKernel, SaveToKernel and
        /// LoadFromSercos each return GenericError while it is null or reports IsConnected as
        /// false.
        /// </summary>
        protected IIoConfigHandler _ioConfigHandler = null;
        /// <summary>
        /// Set only through SetGuiUpdateHandler; while it is null, UpdateGui does nothing.
        /// </summary>
        protected DlgVoid _ctrlUpdateHandler = null;

        // эти парамтры конфигурации ни на что не влияют
        // их просто можно менять для более наглядного представления
        // конфигурации в Этюде
        // джойстики, шаговвки и тд
        protected UInt32 _res1 = 0;
        /// <summary>
        /// Like _res1, these go to the root element's Reserve1–Reserve4 attributes in SaveConfig,
        /// come back in LoadConfig and are zeroed by Clear.
        /// </summary>
        protected UInt32 _res2 = 0;
        protected UInt32 _res3 = 0;
        protected UInt32 _res4 = 0;

        /// <summary>
        /// Raised only by SetCfgState, and only when the state really changes; an exception from a
        /// subscriber is logged, and subscribers after it in the invocation list are not called.
        /// </summary>
        public event EventHandler<EventArgs> UpdateCfgState;

        /// <summary>
        /// Written as the root Version attribute by SaveConfig; LoadConfig rejects any file whose
        /// Version differs from this value.
        /// </summary>
        protected UInt32 _soft_plc_version = 26;

        /// <summary>
        /// Created here and never replaced, only emptied by Clear; a device's position in this list
        /// is the index AddChild passes to its constructor.
        /// </summary>
        protected List<IoDevice> _devList = new List<IoDevice>();

        /// <summary>
        /// Starts as Edit and is changed only through SetCfgState, so every change goes through its
        /// GUI refresh and event.
        /// </summary>
        protected CfgState _cfg_state = CfgState.Edit;


        /// <summary>
        /// 
        /// </summary>
        public IoConfig() : base(CfgNodeType.Config)
        {
        }



        /// <summary>
        /// состояние узла конфигурации
        /// более привычное представление для пользователя
        /// производное от состояий устройств
        /// ничего дополнительного не хранит
        /// сами дочерние устройства хранят состояния и синхронизации и ошибки
        /// </summary>
        /// <returns></returns>
        public override CfgItemState ItemState
        {
            // Works out the state afresh from the children on each read; nothing is cached on this
            // node.
            get
            {
                // A configuration with no devices reports Empty, not OK.
                if (_devList == null || _devList.Count <= 0)
                {
                    return CfgItemState.Empty;
                }

                // Starts from OK and folds each device's state into the running value through
                // CalcNewState, so the result depends on how CalcNewState ranks two states.
                CfgItemState cfi_state = CfgItemState.OK;

                int chCount = _devList.Count;
                for (int i = 0; i < chCount; i++)
                {
                    // A null entry cannot report a state of its own, so it is folded in as Error.
                    if (_devList[i] == null)
                    {
                        cfi_state = CalcNewState(cfi_state, CfgItemState.Error);
                        continue;
                    }
                    cfi_state = CalcNewState(cfi_state, _devList[i].ItemState);
                }
                return cfi_state;
            }
        }



        /// <summary>
        /// условное (короткое) имя устройства (будет в колонке значение) 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Параметры конфигурации в целом";
        }




        /// <summary>
        /// установит указатель на функцию обновления визуального отображения конфигурации
        /// используется кодом из формы при первой инициализации конфигурации
        /// </summary>
        /// <param name="dlg"></param>
        public void SetGuiUpdateHandler(DlgVoid dlg)
        {
            // Replaces any earlier delegate; passing null turns GUI refresh off.
            _ctrlUpdateHandler = dlg;
        }



        /// <summary>
        /// обновлдение визуального отображения конфигурации
        /// </summary>
        public override void UpdateGui()
        {
            // A failure inside the GUI delegate is logged and swallowed, so a refresh error cannot
            // abort the state change, load or clear that called UpdateGui.
            try
            {
                if (_ctrlUpdateHandler != null)
                {
                    // Called on whatever thread calls UpdateGui; this method does no thread
                    // marshalling.
                    _ctrlUpdateHandler.Invoke();
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }




        /// <summary>
        /// 
        /// </summary>
        public IIoConfigHandler IoConfigHandler
        {
            get { return _ioConfigHandler; }
            set
            {
                _ioConfigHandler = value;
                // Because SetCfgState skips equal states, this refreshes the GUI and raises
                // UpdateCfgState only when the state was something other than Edit.
                SetCfgState(CfgState.Edit);             // приходится выполнить сброс флагов состояния конфигурации
                                                        // на случай, если ранее указатель обработчика не был установлен, 
                                                        // но uint32 номер версии уже уст-ки
                                                        // например - это сброс после первого создания конфигурации
                                                        // если не сбросить состояние конфигурации - работа будет не такой ожидаемой
            }
        }


        /// <summary>
        /// реализация абстрактного метода базового класса
        /// использование ниже набиндить колбеки, с помощью которых будет доступ к железу по кнопкам и тд
        /// и еще способ удобен для наращивания размера конфигурации до нужного для сверки контрольных сумм
        /// </summary>
        /// <returns></returns>
        public override IIoConfig GetConfiguration()
        {
            // Returns this object, so callers work on the live configuration, not on a copy.
            return this;
        }




        /// <summary>
        /// 
        /// </summary>
        [Category(@"Параметры конфигурации")]
        [DisplayName(@"Версия SoftPLC")]
        [Description(@"Текущий номер версии SoftPLC.")]
        [PropertyOrder(1)]
        public UInt32 SoftPlcVersion { get { return _soft_plc_version; } }



        /// <summary>
        /// Order matters: the new state is stored first, then the GUI is refreshed, then the event
        /// is raised, so both the GUI and subscribers read the new ConfigState; an equal state
        /// returns before either.
        /// </summary>
        public void SetCfgState(CfgState state)
        {
            if (_cfg_state == state) return;

            _cfg_state = state;
            UpdateGui();
            // есть обязательство сообщать обо всех изменениях состояниях конфигурации
            try
            {
                // A fresh EventArgs carries no data; subscribers read ConfigState from the sender.
                UpdateCfgState?.Invoke(this, new EventArgs());
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }



        /// <summary>
        /// код состояния конфигурации
        /// Sync - соответствует железу
        /// Edit - отредактирована и еще не загружена в SoftPLC
        /// LoadError - попытка загрузки ведет к ошибкам
        /// FileError - попытка чтения с диска привела к ошибкам, конфигурацию нельзя использовать
        /// </summary>
        [Category(@"Параметры конфигурации")]
        [DisplayName(@"Состояние конфигурации")]
        [Description(@"Текущее состояние конфигурации.")]
        [PropertyOrder(2)]
        public CfgState ConfigState
        {
            get { return _cfg_state; }
        }


        /// <summary>
        /// Размер текущей конфигурации в байтах.
        /// Ожидаемый размер областей в памяти ядра SoftPLC.
        /// </summary>
        [Category(@"Параметры конфигурации")]
        [DisplayName(@"Размер конфигурации")]
        [Description(@"Текущий размер конфигурации в байтах.")]
        [PropertyOrder(3)]
        public UInt32 ConfigSize
        {
            // Recomputed through GetCfgSize on every read, so the property grid shows the size of
            // the tree as it is now.
            get { return GetCfgSize(); }
        }


        /// <summary>
        /// 
        /// </summary>
        [Category(@"Параметры конфигурации")]
        [DisplayName(@"Количество устройств")]
        [Description(@"Количество устройств конфигурации в штуках.")]
        [PropertyOrder(4)]
        public UInt32 DeviceCount
        {
            // Read directly from the list; this getter does not check it for null the way
            // GetDeviceAt does.
            get { return (UInt32)_devList.Count; }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public IIoDevice GetDeviceAt(int index)
        {
            // Any index outside 0..Count-1 gives null instead of an exception; with 3 devices,
            // indices -1 and 3 both return null, so callers must check the result.
            if ((_devList == null) || (_devList.Count <= 0) || (index < 0) || (index >= _devList.Count))
            {
                return null;
            }
            return _devList[index];
        }


        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override int GetChildCount()
        {
            // The number of direct children, that is devices; slots are counted by each device.
            if (_devList == null)
            {
                return 0;
            }
            return _devList.Count;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override UInt32 GetMaxAddDataSize()
        {
            // 32 is the same fixed amount GetCfgSize counts for this node before any data; the
            // rest of the data block limit is what extra data may use. If the limit is 32 or less,
            // 0 is returned instead of a wrapped-around unsigned value.
            int avail_size = 32;
            if(avail_size >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
            {
                return 0;
            }
            // Worked example: for a limit of 256 bytes the result would be 256 - 32 = 224.
            return (UInt32)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - avail_size);
        }



        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override UInt32 GetCfgSize()
        {
            // Total size is 32 plus this node's extra data and description sizes plus each
            // device's own GetCfgSize; with AddDataSize 4, DescriptionSize 10 and devices of 100
            // and 60 bytes the result is 32+4+10+100+60 = 206.
            UInt32 size_bytes = 32;
            size_bytes += AddDataSize;
            size_bytes += DescriptionSize;

            int chCount = _devList.Count;
            for (int i = 0; i < chCount; i++)
            {
                // Each device's size is expected to include its slots, so slots are not counted
                // again here.
                size_bytes += _devList[i].GetCfgSize();
            }
            return size_bytes;
        }





        /// <summary>
        /// Размер области входов (чтение) в байтах.
        /// </summary>
        public override UInt32 InpSizeBytes
        {
            get
            {
                // The config node has no inputs of its own; the input area is the sum of its
                // devices' input byte counts, e.g. devices with 8 and 4 input bytes give 12.
                UInt32 in_size = 0;

                int chCount = _devList.Count;
                for (int i = 0; i < chCount; i++)
                {
                    in_size += _devList[i].InpSizeBytes;
                }
                return in_size;
            }
        }


        /// <summary>
        /// Размер области выходов (запись) в байтах.
        /// </summary>
        public override UInt32 OutSizeBytes
        {
            get
            {
                // Summed the same way as InpSizeBytes, over output bytes.
                UInt32 out_size = 0;

                int chCount = _devList.Count;
                for (int i = 0; i < chCount; i++)
                {
                    out_size += _devList[i].OutSizeBytes;
                }
                return out_size;
            }
        }



        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override void Clear()
        {
            // The base part is cleared first, then each device is cleared before the list is
            // emptied, so devices drop their own contents before they are removed.
            base.Clear();
            int chCount = _devList.Count;
            for (int i = 0; i < chCount; i++)
            {
                _devList[i].Clear();
            }
            _devList.Clear();

            // The reserve values are reset too, so a cleared configuration saves with
            // Reserve1–Reserve4 set to 0.
            _res1 = 0;
            _res2 = 0;
            _res3 = 0;
            _res4 = 0;

            ClearSyncCfgState();    // превратит паспарт в Sync, если второй был Clear
        }



        /// <summary>
        /// Удаляет последнее устройство - вершину в дереве конфигурации
        /// 
        /// Вызывается из формы ядра.
        /// </summary>
        public override void RemoveLastChild()
        {
            // ind is the device count; an empty list returns at once, with no state change.
            int ind = _devList.Count;
            if (ind <= 0) return;
            // Only the last device is removed, so the remaining devices keep indices equal to
            // their list positions.
            _devList[ind - 1].Clear();
            _devList.RemoveAt(ind - 1);
            ClearSyncCfgState();    // превратит паспарт в Sync, если второй был Clear
        }



        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override IIoConfigItem AddChild()
        {
            // The new device gets the current count as its index, e.g. 0 for the first device and
            // 2 when two already exist, so index and list position match as long as devices are
            // added and removed only at the end.
            IoDevice new_dev = null;
            try
            {
                new_dev = new IoDevice(this, (UInt32)_devList.Count);
                _devList.Add(new_dev);
            }
            catch (Exception e)
            {
                // A failure while constructing the device is logged and the caller gets null; the
                // list is left as it was unless Add itself threw.
                Logger.LogException(e);
                new_dev = null;
            }
            // Runs on the failure path too, so a failed add still updates the sync state.
            ClearSyncCfgState();    // превратит паспарт в Sync, если второй был Clear
            return new_dev;
        }



        /// <summary>
        /// Загружает конфигурацию из памяти ядра SoftPLC.
        /// </summary>
        public ErrorCodes LoadFromKernel()
        {
            // Without a handler, or when it is not connected, nothing is touched and GenericError
            // is returned.
            if ((_ioConfigHandler == null) || (!_ioConfigHandler.IsConnected))
            {
                return ErrorCodes.GenericError;
            }

            // A null answer from the kernel leaves the current configuration unchanged, because
            // Clear has not yet run.
            IIoConfig ioCfg = _ioConfigHandler.LoadConfigInfoFromKernel();
            if (ioCfg == null)
            {
                return ErrorCodes.GenericError;
            }
            // From here on the old configuration is gone; each error path below calls Clear again,
            // so a half-loaded tree is never left behind.
            Clear();    // чистка текущей конфигурации IoConfig
            // The extra data is taken from the kernel's copy by assignment, and Description goes
            // through its property setter.
            _add_data = ioCfg.AddData;
            Description = ioCfg.Description;

            ErrorCodes ret = ErrorCodes.NoError;
            UInt32 dev_count = 0;
            ret = _ioConfigHandler.GetDeviceCount(out dev_count);
            if (ret != ErrorCodes.NoError)
            {
                Clear();
                return ret;
            }
            for (UInt32 ind = 0; ind < dev_count; ind++)
            {
                IIoDevice io_dev;
                // This config is passed as the parent; the device returned is not stored here,
                // this loop only checks that each request to the handler succeeds.
                ret = _ioConfigHandler.GetDeviceAt(this, ind, out io_dev);
                if (ret != ErrorCodes.NoError)
                {
                    Clear();
                    return ret;
                }
                UInt32 slot_count = 0;
                // Slot count and each slot are requested per device in turn; the first non-NoError
                // code is returned as is, after clearing.
                ret = _ioConfigHandler.GetSlotCount(io_dev, out slot_count);
                if (ret != ErrorCodes.NoError)
                {
                    Clear();
                    return ret;
                }
                for (UInt32 j = 0; j < slot_count; j++)
                {
                    IIoSlot io_slot;
                    ret = _ioConfigHandler.GetSlotAt(io_dev, j, out io_slot);
                    if (ret != ErrorCodes.NoError)
                    {
                        Clear();
                        return ret;
                    }
                }
            }

            // Marks the configuration as matching the kernel only after every device and slot
            // request has succeeded.
            SetCfgState(CfgState.Sync);
            // SetCfgState refreshes only when the state changes, so this refreshes the GUI even
            // when the state was already Sync.
            UpdateGui();
            return ErrorCodes.NoError;
        }



        /// <summary>
        /// Сохраняет текущую конфигурацию в память ядра SoftPLC.
        /// </summary>
        /// <returns>NoError - Операция выполнена успешно.
        /// GenericError - Сопряжения нет, операция вели к ошибке.
        /// </returns>
        public virtual ErrorCodes SaveToKernel()
        {
            // Same connection check as LoadFromKernel; here the local configuration is left as it
            // is either way.
            if ((_ioConfigHandler == null) || (!_ioConfigHandler.IsConnected))
            {
                return ErrorCodes.GenericError;
            }

            // The handler's code is returned as is; this method does not change ConfigState, and
            // ExecCommand turns the code into Sync or Edit.
            return _ioConfigHandler.SendConfigToKernel(this);
        }




        /// <summary>
        /// Выполняет загрузку конфигурации из файла.
        /// Реализация на стороне Этюда.
        /// </summary>
        /// <returns>Текущее состояние конфигурации.
        /// </returns>
        public virtual CfgState LoadFromFile()
        {
            // здесь нет реализации загрузки конфигурации из файла
            // так что в нашем случае функция должна возвратить текущий статус
            return _cfg_state;
        }



        /// <summary>
        /// Записывает текущую конфигурацию в фалй.
        /// Внимание реализация на сторлне Этюда.
        /// </summary>
        /// <returns>NoError - Операция выполнена успешно.
        /// GenericError - Ошибка при записи файла конфигурации.
        /// </returns>
        public virtual ErrorCodes SaveToFile()
        {
            // здесь нет реализации записи конфигурации в файл
            return ErrorCodes.NoError;
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="xmlElement"></param>
        /// <param name="Name"></param>
        /// <param name="Value"></param>
        public static XmlElement AddChildElement(XmlDocument xmlDoc, XmlElement xmlElement, string Name, string Value)
        {
            // A null or empty Value leaves the element without text, so an empty Desc or an
            // AddData container is written as an empty element.
            XmlElement elem = xmlDoc.CreateElement(Name);
            if (!String.IsNullOrEmpty(Value))
            {
                elem.InnerText = Value;
            }
            // Returns the appended element so callers can add attributes or child elements to it.
            return xmlElement.AppendChild(elem) as XmlElement;
        }


        /// <summary>
        /// 
        /// </summary>
        public static string GetAttributeValue(XmlNode node, string attrName)
        {
            // A missing attribute gives null, which Enum.TryParse and Boolean.TryParse reject, so
            // a missing Type or Enabled fails the load.
            XmlAttribute attr = node.Attributes[attrName];
            if (attr == null) return null;
            return attr.Value;
        }

        /// <summary>
        /// 
        /// </summary>
        public static bool GetAttributeUInt32(XmlNode node, string attrName, out UInt32 value)
        {
            // value is 0 whenever false is returned; TryParse rejects negative numbers and
            // anything above 4294967295, e.g. "-1" or "4294967296".
            value = 0;
            XmlAttribute attr = node.Attributes[attrName];
            if (attr == null) return false;
            return UInt32.TryParse(attr.Value, out value);
        }


        /// <summary>
        /// 
        /// </summary>
        public static bool GetAttributeUInt64(XmlNode node, string attrName, out UInt64 value)
        {
            // Same contract as GetAttributeUInt32, over the 64-bit range, used for BaseAddress.
            value = 0;
            XmlAttribute attr = node.Attributes[attrName];
            if (attr == null) return false;
            return UInt64.TryParse(attr.Value, out value);
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool SaveConfig(string filename)
        {
            // Builds a Config root element with its attributes, Desc and AddData, then one Device
            // element per device, each holding its own Desc, AddData and Slot elements. The
            // attribute names must match what LoadConfig, CreateDeviceFromXml and
            // CreateSlotFromXml read.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(@"<?xml version=""1.0"" encoding=""utf-8""?><Config></Config>");

            XmlElement root = xmlDoc.DocumentElement;

            XmlElement xmlChild = null;
            XmlElement xmlDev = null;
            XmlElement xmlSlot = null;

            int arrLen = 0;
            int ind = 0;

            int devCount = 0;
            int devInd = 0;
            int slotCount = 0;
            int slotInd = 0;

            IIoDevice _dev = null;
            IIoSlot _slot = null;

            // LoadConfig compares this Version with its own and rejects any mismatch.
            root.SetAttribute(@"Version", _soft_plc_version.ToString());
            
            // ConfigSize, InpSize and OutSize are written as computed now; LoadConfig requires
            // them to parse but does not apply them, since these values are derived from the
            // loaded items.
            root.SetAttribute(@"ConfigSize", GetCfgSize().ToString());
            root.SetAttribute(@"InpSize", InpSizeBytes.ToString());
            root.SetAttribute(@"OutSize", OutSizeBytes.ToString());
            // LoadConfig requires the number of Device elements to equal this count.
            root.SetAttribute(@"DevCount", GetChildCount().ToString());

            root.SetAttribute(@"Reserve1", Reserve1.ToString());
            root.SetAttribute(@"Reserve2", Reserve2.ToString());
            root.SetAttribute(@"Reserve3", Reserve3.ToString());
            root.SetAttribute(@"Reserve4", Reserve4.ToString());

            // On load, AddData must have exactly AddDataSize Data children when AddDataSize is
            // above 0, so _add_data.Length and AddDataSize are expected to agree.
            root.SetAttribute(@"AddDataSize", AddDataSize.ToString());
            root.SetAttribute(@"DescSize", DescriptionSize.ToString());

            AddChildElement(xmlDoc, root, @"Desc", Description);

            // The AddData element is written at every level even when it is empty; the loader
            // reads it only when AddDataSize is above 0.
            xmlChild = AddChildElement(xmlDoc, root, @"AddData", null);
            if (AddDataSize > 0)
            {
                arrLen = _add_data.Length;
                for (ind = 0; ind < arrLen; ind++)
                {
                    // Each byte is written as a decimal string in its own Data element, e.g. 255
                    // becomes <Data>255</Data>.
                    AddChildElement(xmlDoc, xmlChild, @"Data", _add_data[ind].ToString());
                }
            }

            // запись устройств
            devCount = GetChildCount();
            for (devInd = 0; devInd < devCount; devInd++)
            {
                // devInd stays inside 0..devCount-1, so GetDeviceAt cannot return null here.
                _dev = GetDeviceAt(devInd);

                xmlDev = AddChildElement(xmlDoc, root, @"Device", null);

                // The type is written by enum name and Enabled as "True" or "False", the forms
                // Enum.TryParse and Boolean.TryParse read back.
                xmlDev.SetAttribute(@"Type", _dev.DeviceType.ToString());
                xmlDev.SetAttribute(@"Index", _dev.Index.ToString());

                xmlDev.SetAttribute(@"DevConfigSize", _dev.GetCfgSize().ToString());

                xmlDev.SetAttribute(@"Enabled", _dev.Enabled.ToString());
                xmlDev.SetAttribute(@"HwAddress", _dev.HardwareAddress.ToString());
                // BaseAddress is the only 64-bit value written; CreateDeviceFromXml reads it with
                // GetAttributeUInt64.
                xmlDev.SetAttribute(@"BaseAddress", _dev.BasePhysAddress.ToString());

                // The attributes are named InLenBytes and OutLenBytes while the properties are
                // InpSizeBytes and OutSizeBytes; the reader uses the same attribute names.
                xmlDev.SetAttribute(@"InLenBytes", _dev.InpSizeBytes.ToString());
                xmlDev.SetAttribute(@"InPhysOffset", _dev.InpPhysOffset.ToString());
                xmlDev.SetAttribute(@"InCplcmOffset", _dev.InpCplcmOffset.ToString());

                xmlDev.SetAttribute(@"OutLenBytes", _dev.OutSizeBytes.ToString());
                xmlDev.SetAttribute(@"OutPhysOffset", _dev.OutPhysOffset.ToString());
                xmlDev.SetAttribute(@"OutCplcmOffset", _dev.OutCplcmOffset.ToString());

                xmlDev.SetAttribute(@"Reserve1", _dev.Reserve1.ToString());
                xmlDev.SetAttribute(@"Reserve2", _dev.Reserve2.ToString());
                xmlDev.SetAttribute(@"Reserve3", _dev.Reserve3.ToString());
                xmlDev.SetAttribute(@"Reserve4", _dev.Reserve4.ToString());

                xmlDev.SetAttribute(@"AddDataSize", _dev.AddDataSize.ToString());
                xmlDev.SetAttribute(@"DescSize", _dev.DescriptionSize.ToString());

                AddChildElement(xmlDoc, xmlDev, @"Desc", _dev.Description);

                xmlChild = AddChildElement(xmlDoc, xmlDev, @"AddData", null);
                if (_dev.AddDataSize > 0)
                {
                    arrLen = _dev.AddData.Length;
                    for (ind = 0; ind < arrLen; ind++)
                    {
                        AddChildElement(xmlDoc, xmlChild, @"Data", _dev.AddData[ind].ToString());
                    }
                }


                // запись модулей
                slotCount = _dev.GetChildCount();
                for (slotInd = 0; slotInd < slotCount; slotInd++)
                {
                    // Slots are written as children of their Device element, so the loader finds
                    // them by searching inside that element.
                    _slot = _dev.GetSlotAt(slotInd);

                    xmlSlot = AddChildElement(xmlDoc, xmlDev, @"Slot", null);

                    xmlSlot.SetAttribute(@"Type", _slot.SlotType.ToString());
                    xmlSlot.SetAttribute(@"Index", _slot.Index.ToString());

                    xmlSlot.SetAttribute(@"SlotConfigSize", _slot.GetCfgSize().ToString());

                    // Lengths are written in bits and offsets in bytes, as the attribute names
                    // say; the loader keeps the same units.
                    xmlSlot.SetAttribute(@"InpLenBits", _slot.InpLenBits.ToString());
                    xmlSlot.SetAttribute(@"InpOffsetBytes", _slot.InpOffset.ToString());
                    xmlSlot.SetAttribute(@"OutLenBits", _slot.OutLenBits.ToString());
                    xmlSlot.SetAttribute(@"OutOffsetBytes", _slot.OutOffset.ToString());
                    xmlSlot.SetAttribute(@"DataChanNum", _slot.DataChanNum.ToString());

                    // Slots carry only Reserve2–Reserve4, and CreateSlotFromXml reads the same
                    // three.
                    xmlSlot.SetAttribute(@"Reserve2", _slot.Reserve2.ToString());
                    xmlSlot.SetAttribute(@"Reserve3", _slot.Reserve3.ToString());
                    xmlSlot.SetAttribute(@"Reserve4", _slot.Reserve4.ToString());

                    xmlSlot.SetAttribute(@"AddDataSize", _slot.AddDataSize.ToString());
                    xmlSlot.SetAttribute(@"DescSize", _slot.DescriptionSize.ToString());

                    AddChildElement(xmlDoc, xmlSlot, @"Desc", _slot.Description);

                    xmlChild = AddChildElement(xmlDoc, xmlSlot, @"AddData", null);
                    if (_slot.AddDataSize > 0)
                    {
                        arrLen = _slot.AddData.Length;
                        for (ind = 0; ind < arrLen; ind++)
                        {
                            AddChildElement(xmlDoc, xmlChild, @"Data", _slot.AddData[ind].ToString());
                        }
                    }
                }
            }

            // Overwrites an existing file; I/O exceptions from Save reach the caller, and on every
            // path that does not throw the method returns true.
            xmlDoc.Save(filename);

            return true;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public bool LoadConfig(string filename)
        {
            // A missing file or malformed XML throws from Load before anything is changed; the
            // method returns bool and never changes ConfigState itself.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filename);
            XmlElement root = xmlDoc.DocumentElement;

            // These locals share names with properties of this class, so inside this method the
            // bare names mean the locals; that is why the property is written this.AddDataSize
            // further down.
            UInt32 ConfigVersion = 0;
            UInt32 ConfigSize = 0;
            UInt32 InpSize = 0;
            UInt32 OutSize = 0;

            UInt32 Reserve1 = 0;
            UInt32 Reserve2 = 0;
            UInt32 Reserve3 = 0;
            UInt32 Reserve4 = 0;

            UInt32 AddDataSize = 0;
            UInt32 DescSize = 0;

            UInt32 DevCount = 0;

            XmlNodeList xmlDevs = null;

            XmlElement xmlChild = null;

            XmlNodeList xmlDatas = null;


            // Every root attribute is checked before Clear, so a file rejected in this phase
            // leaves the current configuration as it was.
            if ((root == null) ||

                (!GetAttributeUInt32(root, @"Version", out ConfigVersion)) ||
                (ConfigVersion != _soft_plc_version)) return false;

            if (!GetAttributeUInt32(root, @"ConfigSize", out ConfigSize)) return false;
            if (!GetAttributeUInt32(root, @"InpSize", out InpSize)) return false;
            if (!GetAttributeUInt32(root, @"OutSize", out OutSize)) return false;

            if (!GetAttributeUInt32(root, @"Reserve1", out Reserve1)) return false;
            if (!GetAttributeUInt32(root, @"Reserve2", out Reserve2)) return false;
            if (!GetAttributeUInt32(root, @"Reserve3", out Reserve3)) return false;
            if (!GetAttributeUInt32(root, @"Reserve4", out Reserve4)) return false;

            if (!GetAttributeUInt32(root, @"AddDataSize", out AddDataSize)) return false;
            if (!GetAttributeUInt32(root, @"DescSize", out DescSize)) return false;

            if (!GetAttributeUInt32(root, @"DevCount", out DevCount)) return false;
            // With DevCount 0 the Device elements are not counted, so a file that says 0 loads no
            // devices even if Device elements are present.
            if (DevCount > 0)
            {
                xmlDevs = root.GetElementsByTagName(@"Device");
                // GetElementsByTagName searches all descendants; Device elements appear only under
                // the root, so this counts devices, e.g. DevCount 3 with two Device elements
                // fails.
                if ((xmlDevs == null) || (xmlDevs.Count != DevCount)) return false;
            }

            // From here on the old configuration is gone; a failure after this returns false with
            // whatever part has already been loaded.
            Clear();
            
            _res1 = Reserve1;
            _res2 = Reserve2;
            _res3 = Reserve3;
            _res4 = Reserve4;

            // The description is read only when DescSize is above 0; a missing Desc element is
            // skipped and is not an error.
            if (DescSize > 0)
            {
                xmlChild = root.SelectSingleNode(@"Desc") as XmlElement;
                if (xmlChild != null)
                {
                    Description = xmlChild.InnerText;
                }
            }

            // Set before the Data elements are parsed, because their bytes are stored straight
            // into _add_data by index.
            this.AddDataSize = AddDataSize;
            if (AddDataSize > 0)
            {
                // With AddDataSize above 0, an AddData child holding exactly that many Data
                // elements is expected; a count mismatch fails the load after Clear has run.
                xmlDatas = ((XmlElement)root.SelectSingleNode(@"AddData")).GetElementsByTagName(@"Data");
                if (xmlDatas.Count != AddDataSize) return false;

                for (int i = 0; i < xmlDatas.Count; i++)
                {
                    // The TryParse result is ignored: text outside 0–255 or not a number, e.g.
                    // "300" or "x", stores 0 at that index.
                    Byte.TryParse(xmlDatas[i].InnerText, out _add_data[i]);
                }
            }

            // A header-only file is a valid empty configuration; the reserves, description and
            // extra data are already applied.
            if (DevCount == 0)
            {
                // устройств нет - конфигурация входов/выходов пуста
                return true;
            }

            // Devices are appended in document order, so each one gets its Index from its position
            // in the list. A device that does not load fails the whole file.
            foreach (XmlElement xmlDev in xmlDevs)
            {
                // Devices loaded before the failing one remain in the list.
                if (!CreateDeviceFromXml(xmlDev)) return false;
            }
            return true;
        }



        /// <summary>
        /// 
        /// </summary>
        private bool CreateDeviceFromXml(XmlElement dev_elem)
        {
            // All attributes are parsed before AddChild runs, so an element that fails here adds
            // no device; a failure after AddChild leaves the new device in the list.
            if (dev_elem == null) return false;

            UInt32 devConfigSize = 0;
            SoftPlcDeviceTypes devType = SoftPlcDeviceTypes.UnknownDevice;
            bool Enabled = false;
            UInt32 HwAddress = 0;
            UInt64 BaseAddress = 0;
            UInt32 AddDataSize = 0;
            UInt32 DescSize = 0;
            IoDevice newDev = null;

            XmlElement xmlChild = null;
            XmlNodeList xmlSlots = null;
            XmlNodeList xmlDatas = null;

            UInt32 Reserve1 = 0;
            UInt32 Reserve2 = 0;
            UInt32 Reserve3 = 0;
            UInt32 Reserve4 = 0;

            UInt32 InpSizeBytes = 0;
            UInt32 InpPhysOffset = 0;
            UInt32 InpCplcmOffset = 0;
            UInt32 OutSizeBytes = 0;
            UInt32 OutPhysOffset = 0;
            UInt32 OutCplcmOffset = 0;


            // DevConfigSize must be present and parse, but its value is not applied, since the
            // device's size is derived from its contents.
            if (!GetAttributeUInt32(dev_elem, @"DevConfigSize", out devConfigSize)) return false;
            // Enum.TryParse accepts the enum name and also numeric text, so "999" parses even if
            // no member has that value.
            if (!Enum.TryParse<SoftPlcDeviceTypes>(GetAttributeValue(dev_elem, @"Type"), out devType)) return false;
            if (!Boolean.TryParse(GetAttributeValue(dev_elem, @"Enabled"), out Enabled)) return false;
            if (!GetAttributeUInt32(dev_elem, @"HwAddress", out HwAddress)) return false;
            if (!GetAttributeUInt64(dev_elem, @"BaseAddress", out BaseAddress)) return false;

            if (!GetAttributeUInt32(dev_elem, @"InLenBytes", out InpSizeBytes)) return false;
            if (!GetAttributeUInt32(dev_elem, @"InPhysOffset", out InpPhysOffset)) return false;
            if (!GetAttributeUInt32(dev_elem, @"InCplcmOffset", out InpCplcmOffset)) return false;
            if (!GetAttributeUInt32(dev_elem, @"OutLenBytes", out OutSizeBytes)) return false;
            if (!GetAttributeUInt32(dev_elem, @"OutPhysOffset", out OutPhysOffset)) return false;
            if (!GetAttributeUInt32(dev_elem, @"OutCplcmOffset", out OutCplcmOffset)) return false;

            if (!GetAttributeUInt32(dev_elem, @"Reserve1", out Reserve1)) return false;
            if (!GetAttributeUInt32(dev_elem, @"Reserve2", out Reserve2)) return false;
            if (!GetAttributeUInt32(dev_elem, @"Reserve3", out Reserve3)) return false;
            if (!GetAttributeUInt32(dev_elem, @"Reserve4", out Reserve4)) return false;

            if (!GetAttributeUInt32(dev_elem, @"AddDataSize", out AddDataSize)) return false;
            if (!GetAttributeUInt32(dev_elem, @"DescSize", out DescSize)) return false;


            // AddChild gives the device its index from its list position, which is why files are
            // loaded in document order.
            newDev = AddChild() as IoDevice;
            if (newDev == null) return false;

            newDev.DeviceType = devType;
            newDev.Enabled = Enabled;
            newDev.HardwareAddress = HwAddress;
            newDev.BasePhysAddress = BaseAddress;

            newDev.Reserve1 = Reserve1;
            newDev.Reserve2 = Reserve2;
            newDev.Reserve3 = Reserve3;
            newDev.Reserve4 = Reserve4;

            // The byte sizes and offsets come from the file as written; nothing here checks them
            // against the slots that follow.
            newDev.InpSizeBytes = InpSizeBytes;
            newDev.InpPhysOffset = InpPhysOffset;
            newDev.InpCplcmOffset = InpCplcmOffset;
            newDev.OutSizeBytes = OutSizeBytes;
            newDev.OutPhysOffset = OutPhysOffset;
            newDev.OutCplcmOffset = OutCplcmOffset;


            if (DescSize > 0)
            {
                xmlChild = dev_elem.SelectSingleNode(@"Desc") as XmlElement;
                if (xmlChild != null)
                {
                    newDev.Description = xmlChild.InnerText;
                }
            }

            newDev.AddDataSize = AddDataSize;
            if (AddDataSize > 0)
            {
                // As at the root, the Data count must match AddDataSize. On a mismatch the device
                // stays in the list without its slots, and the load fails.
                xmlDatas = ((XmlElement)dev_elem.SelectSingleNode(@"AddData")).GetElementsByTagName(@"Data");
                if (xmlDatas.Count != AddDataSize) return false;

                for (int i = 0; i < xmlDatas.Count; i++)
                {
                    Byte.TryParse(xmlDatas[i].InnerText, out newDev.AddData[i]);
                }
            }

            // No slot count is stored for a device; the number of slots is simply the number of
            // Slot elements inside this Device element.
            xmlSlots = dev_elem.GetElementsByTagName(@"Slot");
            if ((xmlSlots == null) || (xmlSlots.Count <= 0))
            {
                // слотов нет - устройстов может и не быть
                return true;
            }
            foreach (XmlElement xmlSlot in xmlSlots)
            {
                // Slots are created in document order; slots loaded before a failing one stay on
                // the device.
                if (!CreateSlotFromXml(xmlSlot, newDev)) return false;
            }
            return true;
        }



        /// <summary>
        /// 
        /// </summary>
        private bool CreateSlotFromXml(XmlElement slot_elem, IoDevice device)
        {
            // Like CreateDeviceFromXml, attributes are parsed before the slot is created, so a bad
            // attribute adds nothing.
            if ((slot_elem == null) || (device == null)) return false;

            SoftPlcSlotType slotType = SoftPlcSlotType.UnknownSlot;

            UInt32 slotConfigSize = 0;
            UInt32 AddDataSize = 0;
            UInt32 DescSize = 0;
            XmlElement xmlChild = null;
            XmlNodeList xmlDatas = null;

            IoSlot newSlot = null;




            UInt32 InpLenBits = 0;
            UInt32 OutLenBits = 0;
            UInt32 InpOffset = 0;
            UInt32 OutOffset = 0;
            UInt32 DataChanNum = 0;

            UInt32 Reserve2 = 0;
            UInt32 Reserve3 = 0;
            UInt32 Reserve4 = 0;

            // As for devices, the type is parsed by enum name, or by numeric text.
            if (!Enum.TryParse<SoftPlcSlotType>(GetAttributeValue(slot_elem, @"Type"), out slotType)) return false;

            if (!GetAttributeUInt32(slot_elem, @"InpLenBits", out InpLenBits)) return false;
            if (!GetAttributeUInt32(slot_elem, @"InpOffsetBytes", out InpOffset)) return false;
            if (!GetAttributeUInt32(slot_elem, @"OutLenBits", out OutLenBits)) return false;
            if (!GetAttributeUInt32(slot_elem, @"OutOffsetBytes", out OutOffset)) return false;
            // DataChanNum is the only attribute the loader allows to be missing; a missing or
            // unparsable value becomes 0 instead of failing.
            if (!GetAttributeUInt32(slot_elem, @"DataChanNum", out DataChanNum)) DataChanNum = 0;

            if (!GetAttributeUInt32(slot_elem, @"Reserve2", out Reserve2)) return false;
            if (!GetAttributeUInt32(slot_elem, @"Reserve3", out Reserve3)) return false;
            if (!GetAttributeUInt32(slot_elem, @"Reserve4", out Reserve4)) return false;

            if (!GetAttributeUInt32(slot_elem, @"AddDataSize", out AddDataSize)) return false;
            if (!GetAttributeUInt32(slot_elem, @"DescSize", out DescSize)) return false;


            // The slot is created by the device, so the device decides its index; a result that is
            // not an IoSlot fails the load.
            newSlot = device.AddChild() as IoSlot;
            if (newSlot == null) return false;

            newSlot.SlotType = slotType;
            // Lengths stay in bits and offsets in bytes, the same units SaveConfig wrote.
            newSlot.InpLenBits = InpLenBits;
            newSlot.InpOffset = InpOffset;
            newSlot.OutOffset = OutOffset;
            newSlot.OutLenBits = OutLenBits;
            newSlot.DataChanNum = DataChanNum;

            newSlot.Reserve2 = Reserve2;
            newSlot.Reserve3 = Reserve3;
            newSlot.Reserve4 = Reserve4;

            // Same rule as at the other levels: Desc is read only for a non-zero DescSize and may
            // be missing.
            if (DescSize > 0)
            {
                xmlChild = slot_elem.SelectSingleNode(@"Desc") as XmlElement;
                if (xmlChild != null)
                {
                    newSlot.Description = xmlChild.InnerText;
                }
            }

            newSlot.AddDataSize = AddDataSize;
            if (AddDataSize > 0)
            {
                // As at the root and device levels, the number of Data elements must equal
                // AddDataSize; an unparsable byte is stored as 0.
                xmlDatas = ((XmlElement)slot_elem.SelectSingleNode(@"AddData")).GetElementsByTagName(@"Data");
                if (xmlDatas.Count != AddDataSize) return false;

                for (int i = 0; i < xmlDatas.Count; i++)
                {
                    Byte.TryParse(xmlDatas[i].InnerText, out newSlot.AddData[i]);
                }
            }
            return true;
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="op_code"></param>
        /// <returns></returns>
        public virtual CfgState ExecCommand(CfgOpCodes op_code)
        {
            // Returns the state the caller should show; apart from the state changes made inside
            // LoadFromKernel and LoadFromSercos, _cfg_state is not set here. Unknown op codes fall
            // through and give Edit.
            CfgState ret = _cfg_state;
            switch (op_code)
            {
                case CfgOpCodes.LoadFromKernel:
                    // LoadFromKernel has already set Sync on success; on failure the method
                    // returns Edit but leaves _cfg_state as it was.
                    if (LoadFromKernel() == ErrorCodes.NoError)
                    {
                        UpdateGui();
                        return CfgState.Sync;
                    }
                    else
                    {
                        return CfgState.Edit;
                    }
                case CfgOpCodes.SaveToKernel:
                    // A successful send is reported as Sync, any error code as Edit.
                    if (SaveToKernel() == ErrorCodes.NoError)
                    {
                        return CfgState.Sync;
                    }
                    return CfgState.Edit;
                case CfgOpCodes.LoadFromFile:
                    // The state returned by LoadFromFile is discarded, and Edit is reported.
                    LoadFromFile();     // реализация вэтюде
                    UpdateGui();        // обновить состояние узла конфигурации в TreeView
                    return CfgState.Edit;
                case CfgOpCodes.SaveToFile:
                    SaveToFile();
                    // Saving to file does not change the state, so the state from before the
                    // command is returned.
                    return ret;
                case CfgOpCodes.ClearConfig:
                    // After a clear the configuration no longer matches the kernel, so Edit is
                    // reported.
                    Clear();
                    UpdateGui();
                    return CfgState.Edit;
                case CfgOpCodes.LoadFromSercos:
                    // Clear runs before LoadFromSercos checks the connection, so the configuration
                    // is emptied even when that call returns GenericError.
                    Clear();
                    LoadFromSercos();
                    UpdateGui();
                    return CfgState.Edit;
            }
            return CfgState.Edit;
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public ErrorCodes LoadFromSercos()
        {
            // Same connection check as the kernel operations; here the configuration is not
            // cleared first.
            if ((_ioConfigHandler == null) || (!_ioConfigHandler.IsConnected))
            {
                return ErrorCodes.GenericError;
            }

            // проверять выходы не обязательно
            // SercosApi в любом случае будет брать байт-код по утсройствам в конфигурации
            // если чего-то не хватит - конфигурацию лучше вручную довести до приемлемого состояния

            ErrorCodes ret = (_ioConfigHandler as IoConfigHandler).LoadConfigFromSercos3(this);
            // The state goes to Edit whatever code came back, since a configuration read from
            // Sercos has not been sent to the kernel; the code itself is passed on to the caller.
            SetCfgState(CfgState.Edit);
            UpdateGui();
            return ret;
        }




        #region reserved_params




        /// <summary>
        /// Резервный параметр конфигурации 1.
        /// На случай надобности в будущем.
        /// </summary>
        [Category(@"Резерв")]
        [DisplayName(@"Резервный параметр конфигурации 1")]
        [Description(@"Резервный параметр конфигурации 1, на случай надобности в будущем.")]
        [PropertyOrder(1)]
        public UInt32 Reserve1
        {
            // Plain accessors over _res1; the value goes to XML through SaveConfig, comes back
            // through LoadConfig and is reset by Clear, with Reserve2–Reserve4 handled the same
            // way.
            get { return _res1; }
            set { _res1 = value; }
        }



        /// <summary>
        /// Резервный параметр конфигурации 2.
        /// На случай надобности в будущем.
        /// </summary>
        [Category(@"Резерв")]
        [DisplayName(@"Резервный параметр конфигурации 2")]
        [Description(@"Резервный параметр конфигурации 2, на случай надобности в будущем.")]
        [PropertyOrder(2)]
        public UInt32 Reserve2
        {
            get { return _res2; }
            set { _res2 = value; }
        }


        /// <summary>
        /// Резервный параметр конфигурации 3.
        /// На случай надобности в будущем.
        /// </summary>
        [Category(@"Резерв")]
        [DisplayName(@"Резервный параметр конфигурации 3")]
        [Description(@"Резервный параметр конфигурации 3, на случай надобности в будущем.")]
        [PropertyOrder(3)]
        public UInt32 Reserve3
        {
            get { return _res3; }
            set { _res3 = value; }
        }


        /// <summary>
        /// Резервный параметр конфигурации 4.
        /// На случай надобности в будущем.
        /// </summary>
        [Category(@"Резерв")]
        [DisplayName(@"Резервный параметр конфигурации 4")]
        [Description(@"Резервный параметр конфигурации 4, на случай надобности в будущем.")]
        [PropertyOrder(4)]
        public UInt32 Reserve4
        {
            get { return _res4; }
            set { _res4 = value; }
        }
        #endregion
    }
}
