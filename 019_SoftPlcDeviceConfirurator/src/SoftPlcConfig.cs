/*
 * Holds the root of a soft PLC configuration tree, an ordered list of SoftPlcDevice children that
 * each own slots, and keeps a stateConfig flag that records whether the tree is being edited or
 * matches the kernel. Size totals are computed on demand by summing the 32-byte root header, the
 * root's own data and every device. Edits to the device list end with ClearSyncConfigState, and
 * SetConfigState raises UpdateConfigurationState whenever the state really changes. SaveConfig
 * writes the tree to XML and LoadConfig reads the same element and attribute names back, checking
 * the root before clearing and rebuilding through AddChild. ExecCommand maps operation codes onto
 * file, kernel and clear actions and returns the state the caller should take on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
using System.ComponentModel;
using System.Xml;

namespace SoftPlcDeviceConfirurator
{
    /// <summary>
    /// PropertySorter orders the grid entries by their PropertyOrder values, and
    /// RefreshProperties.All makes a property grid re-read every property after any one of them
    /// changes, so totals such as ConfigSize and DeviceCount stay current on screen.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class SoftPlcConfig : AbstractSoftPlcItem
    {
        #region Config fields

        /// <summary>
        /// LoadConfig rejects any file whose Version attribute differs from versionSoftPlc, and
        /// that field starts from this value with no setter, so only version-26 files load.
        /// </summary>
        protected static readonly uint DEFAULT_SOFT_PLC_CFG_VERSION = 26u;

        /// <summary>
        /// Stays null until SetConfigHandler is called; LoadFromKernel and SaveToKernel return
        /// GenericError while it is null or not connected.
        /// </summary>
        private PlcConfigHandler configHandler;

        //
        //Параметры ниже не настраиваются пользователем в конфигураторе!
        //Ниже какие-то технологические отладочные параметры, о которых обычный пользователь ничего не знает и знать не должен
        //
        protected uint versionSoftPlc = DEFAULT_SOFT_PLC_CFG_VERSION; //Текущий номер версии ПЛК
        /// <summary>
        /// List order is the device order written to XML, and AddChild passes the current count as
        /// the new device's index, so a new device always takes the next index at the end.
        /// </summary>
        protected List <SoftPlcDevice> deviceList = new List <SoftPlcDevice>(); //Список устройств

        /// <summary>
        /// The four reserve fields are written as root attributes by SaveConfig, restored by
        /// LoadConfig and set back to zero by Clear.
        /// </summary>
        protected uint reserve1 = 0u; //Резерв
        protected uint reserve2 = 0u; //Резерв
        protected uint reserve3 = 0u; //Резерв
        protected uint reserve4 = 0u; //Резерв
        /// <summary>
        /// Changed only through SetConfigState; ExecCommand returns a state but does not store it
        /// itself.
        /// </summary>
        protected CfgState stateConfig = CfgState.Edit; //Текущее состояние конфигурации ПЛК

        #endregion
        #region Construction / destruction

        /// <summary>
        /// CfgNodeType.Config marks this node as the root kind for the base class.
        /// </summary>
        public SoftPlcConfig( ) : base( CfgNodeType.Config ) { }

        #endregion

        #region Public events

        /// <summary>
        /// Raised only from SetConfigState and only on an actual change; exceptions thrown by
        /// handlers are logged there and do not reach the caller.
        /// </summary>
        public event EventHandler <EventArgs> UpdateConfigurationState;

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null when no handler has been attached.
        /// </summary>
        public PlcConfigHandler GetConfigHandler( )
        {
            return configHandler;
        }

        /// <summary>
        /// Attaching a handler always resets to Edit, so a tree that was Sync raises
        /// UpdateConfigurationState once; one already in Edit raises nothing.
        /// </summary>
        public void SetConfigHandler( PlcConfigHandler configHandler )
        {
            this.configHandler = configHandler;
            SetConfigState( CfgState.Edit );
        }

        #region Conversion operations

        /// <summary>
        /// The root answers with itself, so no parent lookup is needed at this level.
        /// </summary>
        public override SoftPlcConfig GetConfig( )
        {
            return this;
        }

        #endregion
        #region Getters / setters

        /// <summary>
        /// Текущий номер версии SoftPLC.
        /// </summary>
        [
        Category( "Параметры конфигурации" ),
        DisplayName( "Версия SoftPLC" ),
        Description( "Текущий номер версии SoftPLC." ),
        PropertyOrder(1)
        ]
        public uint SoftPlcVersion
        {
            // Read-only: nothing in this class changes versionSoftPlc, so it stays at
            // DEFAULT_SOFT_PLC_CFG_VERSION.
            get { return versionSoftPlc; }
        }

        /// <summary>
        /// Текущее состояние конфигурации.
        /// </summary>
        [
        Category( "Параметры конфигурации" ),
        DisplayName( "Состояние конфигурации" ),
        Description( "Текущее состояние конфигурации." ),
        PropertyOrder(2)
        ]
        public CfgState StateConfig
        {
            get { return stateConfig; }
        }

        /// <summary>
        /// Comparing first means setting the same state twice raises the event only once, e.g. Edit
        /// then Edit gives no notification.
        /// </summary>
        public void SetConfigState( CfgState state )
        {
            if ( stateConfig != state )
            {
                stateConfig = state;
                try
                {
                    // The null-conditional call makes this a no-op when nobody has subscribed.
                    UpdateConfigurationState?.Invoke( this, new EventArgs( ) );
                }
                catch ( Exception exc )
                {
                    Logger.LogException( exc );
                }
            }
        }

        /// <summary>
        /// Текущий размер конфигурации в байтах.
        /// </summary>
        [
        Category( "Параметры конфигурации" ),
        DisplayName( "Размер конфигурации" ),
        Description( "Текущий размер конфигурации в байтах." ),
        PropertyOrder(3)
        ]
        public uint ConfigSize
        {
            // Not cached: each read walks all devices through GetConfigSize.
            get { return GetConfigSize( ); }
        }

        /// <summary>
        /// Out-of-range indexes yield null instead of throwing; with three devices, index 3 or -1
        /// returns null and index 2 returns the last device.
        /// </summary>
        public SoftPlcDevice GetDeviceAt( int index )
        {
            if ( deviceList != null &&
                 deviceList.Count > 0 &&
                 index >= 0 &&
                 index < deviceList.Count )
            {
                return deviceList[index];
            }

            return null;
        }

        /// <summary>
        /// Возвращает количество дочерних узлов текущего узла.
        /// </summary>
        /// <returns>Возвращает количество дочерних узлов текущего узла.</returns>
        public override int GetChildCount( )
        {
            // Reports zero children instead of throwing when the list is null.
            if ( deviceList == null )
            {
                return 0;
            }
            return deviceList.Count;
        }

        /// <summary>
        /// Текущие количество устройств, подключенных к SoftPLC.
        /// </summary>
        [
        Category( "Параметры конфигурации" ),
        DisplayName( "Количество устройств" ),
        Description( "Количество устройств конфигурации в штуках." ),
        PropertyOrder(4)
        ]
        public uint DeviceCount
        {
            // Reads deviceList.Count directly, without the null check GetChildCount has.
            get { return (uint)deviceList.Count; }
        }

        #endregion
        #region base class overrided functions

        /// <summary>
        /// Space left for additional data is the data block limit minus the 32-byte root header;
        /// for a limit of 256 bytes this gives 224, and a limit of 32 or less gives 0.
        /// </summary>
        public override uint GetMaxAddDataSize( )
        {
            // Same 32-byte fixed header that GetConfigSize counts for the root.
            uint cur_fixed = 32u; //0x20 байт, для корневого элемента, чтобы сделать элемент полностью заполненным

            if ( cur_fixed >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C )
            {
                return 0u;
            }

            return (uint)SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - cur_fixed;
        }

        /// <summary>
        /// Total = 32 + AddDataSize + DescriptionSize + each device's own GetConfigSize; e.g. 4
        /// bytes of data, a 10-byte description and two devices of 100 bytes give 32 + 4 + 10 + 200
        /// = 246.
        /// </summary>
        public override uint GetConfigSize( )
        {
            uint cfg_size = 0u;

            //Фиксированный размер корневого элемента без учёта размера дополнительных данных и описания
            cfg_size += 32u; //0x20 байт

            //Размер занимаемый под дополнительные данные
            cfg_size += AddDataSize;

            //Размер занимаемый под текстовое описание
            cfg_size += DescriptionSize;

            //Размер согласно числу вложенных устройств
            int dev_count = deviceList.Count;
            // Each device reports its own size, so the total depends on whatever each device
            // includes in that figure.
            for ( int d = 0 ; d < dev_count ; d++ )
            {
                cfg_size += deviceList[d].GetConfigSize( );
            }

            return cfg_size;
        }

        /// <summary>
        /// The root has no input area of its own; its input size is the sum over devices, e.g.
        /// devices of 8 and 4 bytes give 12.
        /// </summary>
        public override uint InpSizeBytes
        {
            get
            {
                uint byte_size = 0u;

                int dev_count = deviceList.Count;
                for ( int d = 0 ; d < dev_count ; d++ )
                {
                    byte_size += deviceList[d].InpSizeBytes;
                }

                return byte_size;
            }
        }

        /// <summary>
        /// Output size is summed the same way as InpSizeBytes, one term per device.
        /// </summary>
        public override uint OutSizeBytes
        {
            get
            {
                uint byte_size = 0u;

                int dev_count = deviceList.Count;
                for ( int d = 0 ; d < dev_count ; d++ )
                {
                    byte_size += deviceList[d].OutSizeBytes;
                }

                return byte_size;
            }
        }

        /// <summary>
        /// Clears the base data first, then calls Clear on each device before emptying the list,
        /// then zeroes the reserves; versionSoftPlc and stateConfig are left as they are.
        /// </summary>
        public override void Clear( )
        {
            base.Clear( );

            int dev_count = deviceList.Count;
            for ( int d = 0 ; d < dev_count ; d++ )
            {
                deviceList[d].Clear( );
            }
            deviceList.Clear( );

            reserve1 = 0u;
            reserve2 = 0u;
            reserve3 = 0u;
            reserve4 = 0u;

            // Any change to the tree content is followed by this call, as in every list-editing
            // method below.
            ClearSyncConfigState( );
        }

        /// <summary>
        /// Does nothing on an empty list; otherwise the last device is cleared first and only then
        /// removed.
        /// </summary>
        public override void RemoveLastChild( )
        {
            int dev_count = deviceList.Count;
            if ( dev_count <= 0 )
            {
                return;
            }

            deviceList[dev_count - 1].Clear( );
            deviceList.RemoveAt( dev_count - 1 );

            ClearSyncConfigState( );
        }

        /// <summary>
        /// The new device gets this root as parent and the current count as its index, so with
        /// three devices it gets index 3; if construction throws, the error is logged and null is
        /// returned, which CreateDeviceFromXml treats as failure.
        /// </summary>
        public override IConfigItem AddChild( )
        {
            SoftPlcDevice new_dev = null;

            try
            {
                new_dev = new SoftPlcDevice( this, (uint)deviceList.Count );
                deviceList.Add( new_dev );
            }
            catch ( Exception exc )
            {
                Logger.LogException( exc );
                new_dev = null;
            }

            // Runs even when creation failed and nothing was added.
            ClearSyncConfigState( );

            return new_dev;
        }

        /// <summary>
        /// The item is cast with as, so a non-device or a device not in the list leaves the list
        /// unchanged, but the sync state is still cleared and the GUI refreshed; unlike
        /// RemoveLastChild, the removed device is not cleared.
        /// </summary>
        public override void RemoveChild( AbstractSoftPlcItem item )
        {
            deviceList.Remove( item as SoftPlcDevice );

            ClearSyncConfigState( );

            UpdateGui( );
        }

        /// <summary>
        /// Swaps the device with the next one; with three devices, index 2 is already last (2 &gt;
        /// 1) and returns, while index 1 swaps with index 2.
        /// </summary>
        public override void MoveDown( AbstractSoftPlcItem item )
        {
            //Получаем индекс текущего устройства
            int dev_ind = deviceList.IndexOf( item as SoftPlcDevice );

            //Крайний нижний?
            if ( dev_ind > deviceList.Count - 2 )
            {
                return;
            }

            //Меняем местами с нижним
            SoftPlcDevice temp = deviceList[dev_ind];
            deviceList[dev_ind] = deviceList[dev_ind + 1];
            deviceList[dev_ind + 1] = temp;

            ClearSyncConfigState( );

            UpdateGui( );
        }

        /// <summary>
        /// Swaps the device with the previous one; index 0 returns, and so does -1, the IndexOf
        /// result for an item not in the list.
        /// </summary>
        public override void MoveUp( AbstractSoftPlcItem item )
        {
            //Получаем индекс текущего устройства
            int dev_ind = deviceList.IndexOf( item as SoftPlcDevice );

            //Крайний верхний?
            if ( dev_ind < 1 )
            {
                return;
            }

            //Меняем местами с верхним
            SoftPlcDevice temp = deviceList[dev_ind];
            deviceList[dev_ind] = deviceList[dev_ind - 1];
            deviceList[dev_ind - 1] = temp;

            ClearSyncConfigState( );

            UpdateGui( );
        }
        #endregion
        #endregion
        #region integration configuratio

        /// <summary>
        /// Returns the current state unchanged when the dialog is cancelled, and Edit after every
        /// load attempt, whether it succeeded, returned false or threw; exceptions such as a
        /// missing file or malformed XML are logged and reported with a message box.
        /// </summary>
        public CfgState LoadFromFile()
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Filter = "Файлы конфигурации (*.xml)|*.xml";
                if (fileDialog.ShowDialog() != DialogResult.OK)
                {
                    return this.stateConfig;
                }
                try
                {
                    if (false == this.LoadConfig(fileDialog.FileName))
                    {
                        MessageBox.Show("Ошибка при загрузке конфигурации");
                        return CfgState.Edit;
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    MessageBox.Show("Ошибка при загрузке конфигурации");
                    return CfgState.Edit;
                }
            }

            return CfgState.Edit;
        }

        /// <summary>
        /// Cancelling the dialog counts as NoError; a false result or an exception gives
        /// GenericError after a message box, and the shown SaveConfig only fails by throwing.
        /// </summary>
        public ErrorCodes SaveToFile( )
        {
            using ( SaveFileDialog fileDialog = new SaveFileDialog( ) )
            {
                fileDialog.Filter = "Файлы конфигурации (*.xml)|*.xml";
                // The dialog asks for confirmation before an existing file is replaced.
                fileDialog.OverwritePrompt = true;
                if ( fileDialog.ShowDialog( ) != DialogResult.OK )
                {
                    return ErrorCodes.NoError;
                }

                try
                {
                    if ( false == this.SaveConfig( fileDialog.FileName ) )
                    {
                        MessageBox.Show( "Ошибка при сохранении конфигурации" );
                        return ErrorCodes.GenericError;
                    }
                }
                catch ( Exception exc )
                {
                    Logger.LogException( exc );
                    MessageBox.Show( "Ошибка при сохранении конфигурации" );
                    return ErrorCodes.GenericError;
                }
            }

            return ErrorCodes.NoError;
        }

        #endregion
        #region work with configuration

        //
        //Сохранение конфигурации в .XML файл.
        //
        public bool SaveConfig( string filename )
        {
            //Создаём документ для сохранения конфигурации в xml
            XmlDocument xml_doc = new XmlDocument( );
            // The layout built here is a Config root carrying attributes, then Desc, AddData with
            // one Data child per byte, then Device elements that each repeat that pattern and
            // contain Slot elements; LoadConfig looks up these exact names.
            XmlElement xml_cfg_root = null;
            XmlElement xml_cfg_data_add = null;
            XmlElement xml_cfg_device = null;
            XmlElement xml_device_slot = null;

            int add_data_len = 0;

            //Загружаем базовый шаблон
            xml_doc.LoadXml( "<?xml version=\"1.0\" encoding=\"utf-8\"?><Config></Config>" );
            xml_cfg_root = xml_doc.DocumentElement;

            //Информация в корневом узле
            xml_cfg_root.SetAttribute( "Version", versionSoftPlc.ToString( ) );
            // ConfigSize, InpSize and OutSize are computed totals; LoadConfig requires them to be
            // present as numbers but does not compare or apply them.
            xml_cfg_root.SetAttribute( "ConfigSize", GetConfigSize( ).ToString( ) );
            xml_cfg_root.SetAttribute( "InpSize", InpSizeBytes.ToString( ) );
            xml_cfg_root.SetAttribute( "OutSize", OutSizeBytes.ToString( ) );
            // DevCount must equal the number of Device elements, or LoadConfig rejects the file.
            xml_cfg_root.SetAttribute( "DevCount", GetChildCount( ).ToString( ) );
            xml_cfg_root.SetAttribute( "Reserve1", Reserve1.ToString( ) );
            xml_cfg_root.SetAttribute( "Reserve2", Reserve2.ToString( ) );
            xml_cfg_root.SetAttribute( "Reserve3", Reserve3.ToString( ) );
            xml_cfg_root.SetAttribute( "Reserve4", Reserve4.ToString( ) );
            xml_cfg_root.SetAttribute( "AddDataSize", AddDataSize.ToString( ) );
            xml_cfg_root.SetAttribute( "DescSize", DescriptionSize.ToString( ) );

            // Desc is always written, even when empty; the loader reads it only when DescSize is
            // above zero.
            XmlUtils.AddChildElement( xml_doc, xml_cfg_root, "Desc", Description );

            // AddData is always present, but Data children are added only when AddDataSize is
            // positive, one per entry of addData as decimal text; the loader requires their count
            // to equal AddDataSize.
            xml_cfg_data_add = XmlUtils.AddChildElement( xml_doc, xml_cfg_root, "AddData", null );
            if ( AddDataSize > 0 )
            {
                add_data_len = addData.Length;
                for ( int a = 0 ; a < add_data_len ; a++ )
                {
                    XmlUtils.AddChildElement( xml_doc, xml_cfg_data_add, "Data", addData[a].ToString( ) );
                }
            }

            //Устройства
            SoftPlcDevice device;
            // Devices are written in list order; their Index attribute is not read back, since
            // loading assigns indexes through AddChild in document order.
            int dev_count = GetChildCount( );
            for ( int d = 0 ; d < dev_count ; d++ )
            {
                device = GetDeviceAt( d );

                xml_cfg_device = XmlUtils.AddChildElement( xml_doc, xml_cfg_root, "Device", null );

                // Enum values are written by name and booleans as True or False, which is what
                // Enum.TryParse and bool.TryParse read back; BaseAddress is a 64-bit value and is
                // read back as UInt64.
                xml_cfg_device.SetAttribute( "Type", device.DeviceType.ToString( ) );
                xml_cfg_device.SetAttribute( "Index", device.Index.ToString( ) );
                // DevConfigSize must be present on load, but its value is not used there.
                xml_cfg_device.SetAttribute( "DevConfigSize", device.GetConfigSize( ).ToString( ) );
                xml_cfg_device.SetAttribute( "Enabled", device.Enabled.ToString( ) );
                xml_cfg_device.SetAttribute( "HwAddress", device.HardwareAddress.ToString( ) );
                xml_cfg_device.SetAttribute( "BaseAddress", device.BasePhysAddress.ToString( ) );
                xml_cfg_device.SetAttribute( "InLenBytes", device.InpSizeBytes.ToString( ) );
                xml_cfg_device.SetAttribute( "InPhysOffset", device.InpPhysOffset.ToString( ) );
                xml_cfg_device.SetAttribute( "InCplcmOffset", device.InpCplcmOffset.ToString( ) );
                xml_cfg_device.SetAttribute( "OutLenBytes", device.OutSizeBytes.ToString( ) );
                xml_cfg_device.SetAttribute( "OutPhysOffset", device.OutPhysOffset.ToString( ) );
                xml_cfg_device.SetAttribute( "OutCplcmOffset", device.OutCplcmOffset.ToString( ) );
                xml_cfg_device.SetAttribute( "Reserve1", device.Reserve1.ToString( ) );
                xml_cfg_device.SetAttribute( "Reserve2", device.Reserve2.ToString( ) );
                xml_cfg_device.SetAttribute( "Reserve3", device.Reserve3.ToString( ) );
                xml_cfg_device.SetAttribute( "Reserve4", device.Reserve4.ToString( ) );
                xml_cfg_device.SetAttribute( "AddDataSize", device.AddDataSize.ToString( ) );
                xml_cfg_device.SetAttribute( "DescSize", device.DescriptionSize.ToString( ) );

                XmlUtils.AddChildElement( xml_doc, xml_cfg_device, "Desc", device.Description );

                // xml_cfg_data_add is reused at each level, so it always refers to the AddData
                // element currently being filled.
                xml_cfg_data_add = XmlUtils.AddChildElement( xml_doc, xml_cfg_device, "AddData", null );
                if ( device.AddDataSize > 0 )
                {
                    add_data_len = device.AddData.Length;
                    for ( int a = 0 ; a < add_data_len ; a++ )
                    {
                        XmlUtils.AddChildElement( xml_doc, xml_cfg_data_add, "Data", device.AddData[a].ToString( ) );
                    }
                }

                //Слоты
                SoftPlcSlot slot;
                // Slot elements are nested inside their device element in slot order; slot Index
                // and SlotConfigSize are written but not read back.
                int slot_count = device.GetChildCount( );
                for ( int s = 0 ; s < slot_count ; s++ )
                {
                    slot = device.GetSlotAt( s );

                    xml_device_slot = XmlUtils.AddChildElement( xml_doc, xml_cfg_device, "Slot", null );

                    xml_device_slot.SetAttribute( "Type", slot.SlotType.ToString( ) );
                    xml_device_slot.SetAttribute( "Index", slot.Index.ToString( ) );
                    xml_device_slot.SetAttribute( "SlotConfigSize", slot.GetConfigSize( ).ToString( ) );
                    xml_device_slot.SetAttribute( "InpLenBits", slot.InpLengthBits.ToString( ) );
                    xml_device_slot.SetAttribute( "InpOffsetBytes", slot.InpOffset.ToString( ) );
                    xml_device_slot.SetAttribute( "OutLenBits", slot.OutLengthBits.ToString( ) );
                    xml_device_slot.SetAttribute( "OutOffsetBytes", slot.OutOffset.ToString( ) );
                    // Slots store DataChanNum where the root and devices store Reserve1, and the
                    // loader expects this same attribute name.
                    xml_device_slot.SetAttribute( "DataChanNum", slot.DataChanNum.ToString( ) );
                    xml_device_slot.SetAttribute( "Reserve2", slot.Reserve2.ToString( ) );
                    xml_device_slot.SetAttribute( "Reserve3", slot.Reserve3.ToString( ) );
                    xml_device_slot.SetAttribute( "Reserve4", slot.Reserve4.ToString( ) );
                    xml_device_slot.SetAttribute( "AddDataSize", slot.AddDataSize.ToString( ) );
                    xml_device_slot.SetAttribute( "DescSize", slot.DescriptionSize.ToString( ) );

                    XmlUtils.AddChildElement( xml_doc, xml_device_slot, "Desc", slot.Description );

                    xml_cfg_data_add = XmlUtils.AddChildElement( xml_doc, xml_device_slot, "AddData", null );
                    if ( slot.AddDataSize > 0 )
                    {
                        add_data_len = slot.AddData.Length;
                        for ( int a = 0 ; a < add_data_len ; a++ )
                        {
                            XmlUtils.AddChildElement( xml_doc, xml_cfg_data_add, "Data", slot.AddData[a].ToString( ) );
                        }
                    }
                }
            }

            //Сохраняем в файл
            xml_doc.Save( filename );

            // Any failure surfaces as an exception from building or saving the document, never as
            // false.
            return true;
        }

        /// <summary>
        /// All root attributes are checked before anything is changed, so a rejected header leaves
        /// the current tree intact; once Clear runs, a later failure in AddData or any device
        /// returns false with the tree cleared and partly rebuilt.
        /// </summary>
        public bool LoadConfig( string filename )
        {
            //Создаём документ для загрузки конфигурации из xml
            XmlDocument xml_doc = new XmlDocument();
            // With no resolver, external resources referenced by the file, such as a DTD, are not
            // fetched while loading.
            xml_doc.XmlResolver = null;

            // Throws on a missing file or malformed XML; LoadFromFile catches and logs that.
            xml_doc.Load(filename);

            XmlElement xml_cfg_root = xml_doc.DocumentElement;
            uint uinttemp = 0u;

            uint cfg_size = 0u;
            uint inp_size = 0u;
            uint out_size = 0u;
            uint dev_count = 0u;
            uint reserve1 = 0u;
            uint reserve2 = 0u;
            uint reserve3 = 0u;
            uint reserve4 = 0u;
            uint add_data_len = 0u;
            uint desc_len = 0u;

            int at = 0;

            XmlElement descElement = null;
            XmlNodeList nodeAddData = null;

            XmlNodeList device_list = null;

            //Проверяем что всё необходимое есть
            if ( xml_cfg_root == null )
            {
                return false;
            }

            // Version must both parse and match exactly; a file with Version 25 against
            // versionSoftPlc 26 returns false with nothing changed.
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "Version", out uinttemp ) ||
                 uinttemp != versionSoftPlc )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "ConfigSize", out cfg_size ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "InpSize", out inp_size ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "OutSize", out out_size ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "Reserve1", out reserve1 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "Reserve2", out reserve2 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "Reserve3", out reserve3 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "Reserve4", out reserve4 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "AddDataSize", out add_data_len ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "DescSize", out desc_len ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( xml_cfg_root, "DevCount", out dev_count ) )
            {
                return false;
            }

            // GetElementsByTagName searches all descendants, not just direct children, and Device
            // appears only under the root in the saved layout; DevCount 2 with three Device
            // elements fails here, before Clear. With a count of zero device_list stays null, and
            // the early return below runs before it would be used.
            if ( dev_count > 0 )
            {
                //Список устройств
                device_list = xml_cfg_root.GetElementsByTagName( "Device" );
                if ( device_list == null || device_list.Count != dev_count )
                {
                    return false;
                }
            }

            //Очищаем текущую конфигурацию
            this.Clear();

            //Далее создаём устройства
            this.reserve1 = reserve1;
            // The locals shadow the fields, hence this., and they are set after Clear, which had
            // zeroed them.
            this.reserve2 = reserve2;
            this.reserve3 = reserve3;
            this.reserve4 = reserve4;

            // When DescSize is zero or the Desc element is missing, Description keeps the value
            // Clear left.
            if ( desc_len > 0 )
            {
                //Описание
                descElement = xml_cfg_root.SelectSingleNode( "Desc" ) as XmlElement;
                if ( descElement != null )
                {
                    Description = descElement.InnerText;
                }
            }

            // AddDataSize is assigned before the Data values are written into addData by position.
            AddDataSize = add_data_len;
            if ( add_data_len > 0 )
            {
                //AddData
                nodeAddData = ( (XmlElement)xml_cfg_root.SelectSingleNode( "AddData" ) ).GetElementsByTagName( "Data" );
                if ( nodeAddData.Count != add_data_len )
                {
                    return false;
                }
                //AddData
                for ( at = 0 ; at < nodeAddData.Count ; at++ )
                {
                    // The TryParse result is ignored: text that is not a byte, such as "300" or
                    // "x", leaves 0 in that entry and loading continues.
                    Byte.TryParse( nodeAddData[at].InnerText, out this.addData[at] );
                }
            }

            // With no devices the load is complete; device_list was never fetched in this case.
            if ( dev_count == 0 )
            {
                //устройств нет, не создаём ничего
                return true;
            }

            // A device element that fails to parse fails the whole load.
            foreach ( XmlElement device_node in device_list )
            {
                // Devices are appended in document order, so the list order and the indexes given
                // by AddChild follow the file.
                if ( false == CreateDeviceFromXml( device_node ) )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Every attribute is parsed before AddChild, so a device with a missing or bad attribute
        /// is never appended; a failure after that point (AddData count, a bad slot) leaves the
        /// device in the list.
        /// </summary>
        private bool CreateDeviceFromXml( XmlElement dev_elem )
        {
            if ( dev_elem == null )
            {
                return false;
            }

            uint dev_config_size = 0u;
            SoftPlcDeviceTypes dev_type = default( SoftPlcDeviceTypes );
            bool enabled = false;
            uint hw_address = 0u;
            ulong base_address = 0ul;
            uint add_data_len = 0u;
            uint desc_len = 0u;
            uint reserve1 = 0u;
            uint reserve2 = 0u;
            uint reserve3 = 0u;
            uint reserve4 = 0u;
            uint inp_size = 0u;
            uint out_size = 0u;
            uint inp_phys_offset = 0u;
            uint out_phys_offset = 0u;
            uint inp_cplcm_offset = 0u;
            uint out_cplcm_offset = 0u;

            SoftPlcDevice added_device = null;
            XmlElement descElement = null;
            XmlNodeList nodeAddData = null;
            XmlNodeList slot_list = null;

            // DevConfigSize only has to parse; the value is not used.
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "DevConfigSize", out dev_config_size ) )
            {
                return false;
            }
            // Enum.TryParse accepts a member name as written by SaveConfig, and it also accepts
            // numeric text.
            if ( false == Enum.TryParse<SoftPlcDeviceTypes>( XmlUtils.GetAttributeValue( dev_elem, "Type" ), out dev_type ) )
            {
                return false;
            }
            if ( false == bool.TryParse( XmlUtils.GetAttributeValue( dev_elem, "Enabled" ), out enabled ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "HwAddress", out hw_address ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt64( dev_elem, "BaseAddress", out base_address ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "InLenBytes", out inp_size ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "InPhysOffset", out inp_phys_offset ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "InCplcmOffset", out inp_cplcm_offset ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "OutLenBytes", out out_size ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "OutPhysOffset", out out_phys_offset ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "OutCplcmOffset", out out_cplcm_offset ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "Reserve1", out reserve1 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "Reserve2", out reserve2 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "Reserve3", out reserve3 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "Reserve4", out reserve4 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "AddDataSize", out add_data_len ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( dev_elem, "DescSize", out desc_len ) )
            {
                return false;
            }

            //Добавляем устройство
            added_device = AddChild() as SoftPlcDevice;
            // AddChild returns null when device construction threw.
            if ( added_device == null )
            {
                return false;
            }

            //Устанавливаем существующие параметры созданного устройства
            added_device.DeviceType = dev_type;
            // Only the parsed values are applied; the index comes from AddChild rather than the
            // file.
            added_device.Enabled = enabled;
            added_device.HardwareAddress = hw_address;
            added_device.BasePhysAddress = base_address;
            added_device.Reserve1 = reserve1;
            added_device.Reserve2 = reserve2;
            added_device.Reserve3 = reserve3;
            added_device.Reserve4 = reserve4;
            added_device.InpSizeBytes = inp_size;
            added_device.InpPhysOffset = inp_phys_offset;
            added_device.InpCplcmOffset = inp_cplcm_offset;
            added_device.OutSizeBytes = out_size;
            added_device.OutPhysOffset = out_phys_offset;
            added_device.OutCplcmOffset = out_cplcm_offset;

            // Same rule as the root: Desc is read only when DescSize is positive and the element
            // exists.
            if ( desc_len > 0 )
            {
                //Описание устройства
                descElement = dev_elem.SelectSingleNode( "Desc" ) as XmlElement;
                if ( descElement != null )
                {
                    added_device.Description = descElement.InnerText;
                }
            }

            // Same AddData handling as the root: the count must match exactly, and unparsable
            // values become 0.
            added_device.AddDataSize = add_data_len;
            if ( add_data_len > 0 )
            {
                //Дополнительные данные устройства
                nodeAddData = ( (XmlElement)dev_elem.SelectSingleNode( "AddData" ) ).GetElementsByTagName( "Data" );

                if ( nodeAddData.Count != add_data_len )
                {
                    return false;
                }

                for ( int a = 0 ; a < nodeAddData.Count ; a++ )
                {
                    Byte.TryParse( nodeAddData[a].InnerText, out added_device.AddData[a] );
                }
            }

            //Слоты устройства
            slot_list = dev_elem.GetElementsByTagName( "Slot" );
            // GetElementsByTagName searches descendants of this device element only, so slots of
            // other devices are not picked up; a device without slots is kept as it is.
            if ( slot_list == null || slot_list.Count <= 0 )
            {
                //нет слотов, не создаём ничего
                return true;
            }

            // Slots are appended to the device in document order through device.AddChild.
            foreach ( XmlElement slot_node in slot_list )
            {
                // A bad slot element fails the device, and so the load.
                if ( false == CreateSlotFromXml( slot_node, added_device ) )
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same pattern as CreateDeviceFromXml: every attribute is parsed first, then
        /// the slot is added and filled; the Index and SlotConfigSize attributes are not read.
        /// </summary>
        private bool CreateSlotFromXml( XmlElement slot_elem, SoftPlcDevice device )
        {
            if ( slot_elem == null || device == null )
            {
                return false;
            }

            SoftPlcSlotType slot_type = default( SoftPlcSlotType );
            uint slot_config_size = 0u;
            uint inp_length_bits = 0u;
            uint out_length_bits = 0u;
            uint inp_offset = 0u;
            uint out_offset = 0u;
            uint add_data_len = 0u;
            uint desc_len = 0u;
            uint dataChanNum = 0u;
            uint reserve2 = 0u;
            uint reserve3 = 0u;
            uint reserve4 = 0u;

            XmlElement descElement = null;
            XmlNodeList nodeAddData = null;
            SoftPlcSlot added_slot = null;

            if ( false == Enum.TryParse<SoftPlcSlotType>( XmlUtils.GetAttributeValue( slot_elem, "Type" ), out slot_type ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "InpLenBits", out inp_length_bits ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "InpOffsetBytes", out inp_offset ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "OutLenBits", out out_length_bits ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "OutOffsetBytes", out out_offset ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "DataChanNum", out dataChanNum ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "Reserve2", out reserve2 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "Reserve3", out reserve3 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "Reserve4", out reserve4 ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "AddDataSize", out add_data_len ) )
            {
                return false;
            }
            if ( false == XmlUtils.GetAttributeUInt32( slot_elem, "DescSize", out desc_len ) )
            {
                return false;
            }

            //Добавляем слот в устройство
            added_slot = device.AddChild() as SoftPlcSlot;
            // A null result from the device's AddChild fails the slot, the device and the load.
            if ( added_slot == null )
            {
                return false;
            }

            //Устанавливаем существующие параметры созданного слота
            added_slot.SlotType = slot_type;
            // The values are copied as read; none of them is checked against the device's input or
            // output sizes here.
            added_slot.InpLengthBits = inp_length_bits;
            added_slot.InpOffset = inp_offset;
            added_slot.OutOffset = out_offset;
            added_slot.OutLengthBits = out_length_bits;
            added_slot.DataChanNum = dataChanNum;
            added_slot.Reserve2 = reserve2;
            added_slot.Reserve3 = reserve3;
            added_slot.Reserve4 = reserve4;

            // Desc is read only when DescSize is positive and the element exists.
            if ( desc_len > 0 )
            {
                descElement = slot_elem.SelectSingleNode( "Desc" ) as XmlElement;
                if ( descElement != null )
                {
                    added_slot.Description = descElement.InnerText;
                }
            }

            // The AddData count must equal AddDataSize; unparsable values become 0.
            added_slot.AddDataSize = add_data_len;
            if ( add_data_len > 0 )
            {
                //Добавленные данные слота
                nodeAddData = ( (XmlElement)slot_elem.SelectSingleNode( "AddData" ) ).GetElementsByTagName( "Data" );
                if ( nodeAddData.Count != add_data_len )
                {
                    return false;
                }
                for ( int a = 0 ; a < nodeAddData.Count ; a++ )
                {
                    Byte.TryParse( nodeAddData[a].InnerText, out added_slot.AddData[a] );
                }
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Returns the state that follows each operation: kernel operations give Sync on success
        /// and Edit on failure, file saving keeps the previous state, and every other code gives
        /// Edit.
        /// </summary>
        public virtual CfgState ExecCommand( CfgOpCodes op_code )
        {
            // Captured for SaveToFile, because writing a file does not change whether the tree
            // matches the kernel.
            CfgState old_state = stateConfig;

            switch (op_code)
            {
                // LoadFromKernel has already set Sync on success; on failure it may have cleared
                // the tree.
                case CfgOpCodes.LoadFromKernel:
                    //Вызываем загрузку с логики
                    if ( LoadFromKernel( ) != ErrorCodes.NoError )
                    {
                        return CfgState.Edit;
                    }
                    else
                    {
                        //Вызываем обновление внешнего вида
                        UpdateGui( );
                        return CfgState.Sync;
                    }
                // SaveToKernel sets Sync itself on success and leaves the state alone on failure.
                case CfgOpCodes.SaveToKernel:
                    //Вызываем отправку на логику
                    if ( SaveToKernel( ) != ErrorCodes.NoError )
                    {
                        return CfgState.Edit;
                    }
                    else
                    {
                        return CfgState.Sync;
                    }

                // LoadFromFile's result is ignored, and the GUI is refreshed even when the dialog
                // was cancelled.
                case CfgOpCodes.LoadFromFile:
                    LoadFromFile();
                    UpdateGui();
                    return CfgState.Edit;

                // Any error is reported inside SaveToFile, and the sync state is kept.
                case CfgOpCodes.SaveToFile:
                    SaveToFile();
                    return old_state;

                case CfgOpCodes.ClearConfig:
                    //Очищаем настройки в конфигураторе
                    Clear( );

                    //Вызываем обновление внешнего вида
                    UpdateGui( );
                    return CfgState.Edit;

                // The tree is cleared before LoadFromSercos runs, and that call's result is not
                // checked, so this ends with an empty tree in Edit.
                case CfgOpCodes.LoadFromSercos:
                    Clear();
                    LoadFromSercos();
                    return CfgState.Edit;

                // Unrecognised codes change nothing and report Edit.
                default:
                    return CfgState.Edit;
            }
        }

        #region integration configuratio

        #region Interaction with Kernel

        /// <summary>
        /// Clears the tree, then copies AddData and Description from the handler's info object,
        /// then walks devices and their slots through the handler; any handler error clears the
        /// tree again and returns that code.
        /// </summary>
        public ErrorCodes LoadFromKernel()
        {
            if (configHandler == null || configHandler.IsConnected == false)
            {
                return ErrorCodes.GenericError;
            }
            SoftPlcConfig cfg_info = configHandler.LoadConfigInfoFromKernel();
            if (cfg_info == null)
            {
                return ErrorCodes.GenericError;
            }
            Clear();

            // Only AddData and Description come from cfg_info; the reserves stay zero from Clear.
            this.addData = cfg_info.AddData;
            this.Description = cfg_info.Description;

            SoftPlcSlot slot;
            ErrorCodes result = ErrorCodes.NoError;
            uint deviceIndex = 0u;
            // deviceIndex receives the device count and serves as the loop bound below.
            result = configHandler.GetDeviceCount(out deviceIndex);
            if (result != ErrorCodes.NoError)
            {
                Clear();
                return result;
            }
            for (uint d = 0u; d < deviceIndex; d++)
            {
                SoftPlcDevice device = null;
                // The handler gets this root as parent; nothing in this loop adds the returned
                // device to deviceList.
                result = configHandler.GetDeviceAt(this, d, out device);
                if (result != ErrorCodes.NoError)
                {
                    Clear();
                    return result;
                }
                uint slot_count = 0u;
                result = configHandler.GetSlotCount(device, out slot_count);
                if (result != ErrorCodes.NoError)
                {
                    Clear();
                    return result;
                }
                for (uint s = 0u; s < slot_count; s++)
                {
                    // The slot returned here is not used further in this method; only the result
                    // code is checked.
                    result = configHandler.GetSlotAt(device, s, out slot);
                    if (result != ErrorCodes.NoError)
                    {
                        Clear();
                        return result;
                    }
                }
            }
            // Reached only when every device and slot call returned NoError.
            SetConfigState(CfgState.Sync);

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends the whole tree through the handler; the state becomes Sync only on NoError, and
        /// any other code is returned with the state unchanged.
        /// </summary>
        public ErrorCodes SaveToKernel()
        {
            if (configHandler == null || configHandler.IsConnected == false)
            {
                return ErrorCodes.GenericError;
            }
            ErrorCodes result = configHandler.SendConfigToKernel(this);
            if (result == ErrorCodes.NoError)
            {
                SetConfigState(CfgState.Sync);
            }
            return result;

        }

        /// <summary>
        /// Always returns GenericError without changing anything.
        /// </summary>
        public ErrorCodes LoadFromSercos( )
        {

            return ErrorCodes.GenericError;
        }

        #endregion
        #endregion integration

        #region Public Properties

        /// <summary>
        /// Резервный параметр конфигурации 1, на случай надобности в будущем.
        /// </summary>
        [
        Category( "Резерв" ),
        DisplayName( "Резервный параметр конфигурации 1" ),
        Description( "Резервный параметр конфигурации 1, на случай надобности в будущем." ),
        PropertyOrder(1)
        ]
        public uint Reserve1
        {
            // Plain accessors: changing a reserve here does not call ClearSyncConfigState or
            // change stateConfig.
            get { return reserve1; }
            set { reserve1 = value; }
        }

        /// <summary>
        /// Резервный параметр конфигурации 2, на случай надобности в будущем.
        /// </summary>
        [
        Category( "Резерв" ),
        DisplayName( "Резервный параметр конфигурации 2" ),
        Description( "Резервный параметр конфигурации 2, на случай надобности в будущем." ),
        PropertyOrder(2)
        ]
        public uint Reserve2
        {
            get { return reserve2; }
            set { reserve2 = value; }
        }

        /// <summary>
        /// Резервный параметр конфигурации 3, на случай надобности в будущем.
        /// </summary>
        [
        Category( "Резерв" ),
        DisplayName( "Резервный параметр конфигурации 3" ),
        Description( "Резервный параметр конфигурации 3, на случай надобности в будущем." ),
        PropertyOrder(3)
        ]
        public uint Reserve3
        {
            get { return reserve3; }
            set { reserve3 = value; }
        }

        /// <summary>
        /// Резервный параметр конфигурации 4, на случай надобности в будущем.
        /// </summary>
        [
        Category( "Резерв" ),
        DisplayName( "Резервный параметр конфигурации 4" ),
        Description( "Резервный параметр конфигурации 4, на случай надобности в будущем." ),
        PropertyOrder(4)
        ]
        public uint Reserve4
        {
            get { return reserve4; }
            set { reserve4 = value; }
        }

        #endregion
    }
}
