/*
 * Keeps one image of the CNC machine parameter block and moves it between the kernel, binary files
 * and a property editor. MachParamData owns the image. Update reads the image from the server in
 * parts after checking its size and version, and ApplyChanges writes it back in parts. Load and
 * SaveAs go through a BinaryFormatter, and replacing the whole image raises OnUpdate. The holder
 * and prop classes keep a MachParamData reference plus channel and slot indices, and they read or
 * write the public image field on every access, so they work on whatever image is current. Two
 * string converters map flag bytes 0, 1 and 2 to fixed texts for the G and M/T function holders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

namespace EvvaVo
{

    /// <summary>
    /// Машинные параметры ЧПУ: образ блока ядра (_NcMachParam_t), его чтение из ядра и запись в
    /// ядро, файлы сериализации МП и дерево свойств (DataHolder) для редактирования.
    /// </summary>
    public class MachParamData
    {
        /// <summary>
        /// Образ машинных параметров; свойства DataHolder читают и пишут прямо в него.
        /// </summary>
        public NcMachParam_t _NcMachParam_t;

        /// <summary>
        /// Connection to the kernel. It is null when the object was built without a server or after
        /// DestroyData, and then Update and ApplyChanges return GenericError.
        /// </summary>
        protected AbstractServer _server;
        protected NcMachParamHolder _DataHolder;
        /// <summary>
        /// Only OnDataLoad sets or clears this flag; in this class it is otherwise just reported
        /// through DataLoadInProgress.
        /// </summary>
        protected bool _dataLoadInProgress;
        /// <summary>
        /// True only after an Update finished with matching size and version and a successful
        /// conversion; while it is false ApplyChanges refuses to write.
        /// </summary>
        protected bool _areDataValid;

        /// <summary>
        /// Данные обновлены (прочитаны из ядра или заменены целиком).
        /// </summary>
        public event EventHandler OnUpdate;

        /// <summary>
        /// server == null даёт блок параметров по умолчанию без связи с ядром.
        /// </summary>
        public MachParamData(AbstractServer server)
        {
            _server = server;
            // Start from the block returned by Create, so an image exists before any kernel read
            // or file load.
            _NcMachParam_t = NcMachParam_t.Create();
            // The holder gets this object and is created once for the life of this instance.
            _DataHolder = new NcMachParamHolder(this);
        }

        public AbstractServer Server
        {
            get { return _server; }
        }

        public NcMachParamHolder DataHolder
        {
            get { return _DataHolder; }
        }

        public NcMachParam_t Data
        {
            get { return _NcMachParam_t; }
            // Replacing the whole image notifies subscribers; edits made through holders change
            // the field directly and raise no event.
            set
            {
                _NcMachParam_t = value;
                FireUpdate();
            }
        }

        /// <summary>
        /// Идёт загрузка набора параметров: производные пересчёты в свойствах пропускаются.
        /// </summary>
        public bool DataLoadInProgress
        {
            get { return _dataLoadInProgress; }
        }

        /// <summary>
        /// Данные прочитаны из ядра и их версия совпадает с версией клиента.
        /// </summary>
        public bool AreDataValid
        {
            get { return _areDataValid; }
        }

        /// <summary>
        /// Callers bracket a bulk load with true and then false; inside this class the flag has no
        /// effect beyond being reported.
        /// </summary>
        public void OnDataLoad(bool start)
        {
            _dataLoadInProgress = start;
        }

        /// <summary>
        /// Connecting is just a first read, so the result code is the one from Update.
        /// </summary>
        public ErrorCodes Connect()
        {
            return Update();
        }

        /// <summary>
        /// Only marks the data invalid so that later ApplyChanges calls are refused; the server is
        /// kept and a new Update can make the data valid again.
        /// </summary>
        public void Disconnect()
        {
            _areDataValid = false;
        }

        /// <summary>
        /// Drops all OnUpdate subscribers and the server reference; after this, Update and
        /// ApplyChanges return GenericError.
        /// </summary>
        public void DestroyData()
        {
            Disconnect();
            OnUpdate = null;
            _server = null;
        }

        /// <summary>
        /// Читает машинные параметры из ядра порциями; размер и версия блока в ядре должны
        /// совпадать с NcMachParam_t.
        /// </summary>
        public ErrorCodes Update()
        {
            // Without a server or its function table nothing is read and the validity flag keeps
            // its previous value.
            if (_server == null || _server.NcFunctions == null)
                return ErrorCodes.GenericError;

            UInt32 size, majVer, minVer;
            // The kernel reports the byte size and the major and minor version of its block before
            // any data is read.
            ErrorCodes ec = _server.NcFunctions.GetMachParamDataSize(out size, out majVer, out minVer);
            if (ec != ErrorCodes.NoError)
                return ec;

            int buff_size = Marshal.SizeOf(typeof(NcMachParam_t));
            // The byte copy is only meaningful if the kernel layout matches this struct, so any
            // mismatch clears validity and returns VersionError before reading.
            if (size != buff_size || majVer != PcNcConstants.NC_MP_MAJOR_VERSION_C || minVer != PcNcConstants.NC_MP_MINOR_VERSION_C)
            {
                _areDataValid = false;
                return ErrorCodes.VersionError;
            }

            byte[] buff = new byte[buff_size];
            // Reads go in parts no larger than the transfer limit, and the same part buffer is
            // reused for each call.
            byte[] part = new byte[PcNcConstants.MaxTypTransmitDataSize_C];
            // Example: for a 1000-byte block and 256-byte parts the addresses are 0, 256, 512 and
            // 768, and the last count is 1000 - 768 = 232.
            for (int address = 0; address < buff_size; address += part.Length)
            {
                int count = Math.Min(part.Length, buff_size - address);
                ec = _server.NcFunctions.GetMachParamData((UInt32)address, (UInt32)count, ref part);
                // A failed part returns at once; the stored image and the validity flag keep their
                // previous state.
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Only count bytes are taken from the part, so bytes left over from an earlier,
                // longer part are never copied.
                Array.Copy(part, 0, buff, address, count);
            }

            // Conversion goes into the local variable mp, and the field is reassigned only after
            // the conversion succeeds.
            NcMachParam_t mp = _NcMachParam_t;
            ec = MarshalHelper.ByteArrayToStruct<NcMachParam_t>(buff, 0, ref mp);
            if (ec != ErrorCodes.NoError)
                return ec;

            // Validity is set before Data is assigned, so OnUpdate handlers already see
            // AreDataValid as true.
            _areDataValid = true;
            Data = mp;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Записывает машинные параметры в ядро; без действительных данных ядра (другая версия
        /// или нет связи) запись не выполняется.
        /// </summary>
        public ErrorCodes ApplyChanges()
        {
            // Without a server or its function table nothing is written.
            if (_server == null || _server.NcFunctions == null)
                return ErrorCodes.GenericError;
            // Writing is refused unless the last Update matched the kernel's size and version;
            // loading a file alone does not enable it.
            if (!_areDataValid)
                return ErrorCodes.VersionError;

            byte[] buff = new byte[Marshal.SizeOf(typeof(NcMachParam_t))];
            // The whole image is converted to bytes, so every field is sent, not only the edited
            // ones.
            ErrorCodes ec = MarshalHelper.StructToByteArray(_NcMachParam_t, ref buff, 0);
            if (ec != ErrorCodes.NoError)
                return ec;

            // Uses the same part size as Update; each call passes the full buffer together with a
            // start address and a count.
            for (int address = 0; address < buff.Length; address += PcNcConstants.MaxTypTransmitDataSize_C)
            {
                int count = Math.Min(PcNcConstants.MaxTypTransmitDataSize_C, buff.Length - address);
                ec = _server.NcFunctions.SetMachParamData((UInt32)address, (UInt32)count, buff);
                // A failed part stops the loop; parts before it have already been sent to the
                // kernel.
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Загружает файл сериализации МП (*.mch_bin).
        /// </summary>
        public bool Load(string filename)
        {
            try
            {
                BinaryFormatter b = new BinaryFormatter();
                // Deserialization resolves types through MachParamBinder instead of the default
                // lookup.
                b.Binder = new MachParamBinder();
                NcMachParam_t mp;
                // Opened read-only. A missing file or a stream that does not hold an NcMachParam_t
                // ends in the catch block, and the method returns false.
                using (Stream stream = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    mp = (NcMachParam_t)b.Deserialize(stream);
                }
                // The loaded value passes through CorrectOldVersion and then replaces the image
                // through Data, which raises OnUpdate; AreDataValid is not changed.
                mp.CorrectOldVersion();
                Data = mp;
                return true;
            }
            catch (Exception exc)
            {
                // Errors are logged and reported only as false, and the current image is left as
                // it was.
                Logger.LogException(exc);
            }
            return false;
        }

        /// <summary>
        /// Сохраняет машинные параметры в файл сериализации МП (*.mch_bin).
        /// </summary>
        public bool SaveAs(string filename)
        {
            try
            {
                BinaryFormatter b = new BinaryFormatter();
                // FileMode.Create overwrites an existing file, and FileShare.None keeps other
                // openers out while writing.
                using (Stream stream = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // Serializes the current image as it stands, including edits made through
                    // holders that were never sent to the kernel.
                    b.Serialize(stream, _NcMachParam_t);
                }
                return true;
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            return false;
        }

        protected void FireUpdate()
        {
            // Copy the delegate first, so a subscriber removed between the null check and the call
            // cannot cause a call through null.
            EventHandler h = OnUpdate;
            if (h != null)
                h(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// класс конфигурируемой пользователем М - функции канала
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class ChannelFuncCfgProp
    {

        /// <summary>
        /// The three indices select the channel, the M-function and the configuration slot; they
        /// are fixed at construction and used on every property access.
        /// </summary>
        protected MachParamData _MachParamData;
        protected int _chan_index;
        protected int _func_index;
        protected int _cfg_index;

        public ChannelFuncCfgProp(MachParamData MachParamData, int chan_index, int func_index, int cfg_index)
        {
            _MachParamData = MachParamData;
            _chan_index = chan_index;
            _func_index = func_index;
            _cfg_index = cfg_index;
        }

        /// <summary>
        /// сброс редактируемых свойств объекта в начальное состояние
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// The read guards against bytes with no enum member and against bad indices or missing
        /// arrays: both give NotInit, and the second case is also logged. The setter stores the
        /// enum as a byte with no check.
        /// </summary>
        [System.ComponentModel.DisplayName("Тип функции")]
        [System.ComponentModel.Description("Тип функции (задействуются: для М ПЛК, М канала, программы и дом. поз.- номер; для задержки - параметр; для уст.вых. параметр определяет адрес, номер - маску (байт), доп.пар. - значение (байт)).")]
        [PropertyOrder(1)]
        [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]

        public ChannelFunc_Type Type
        {
            get
            {
                try
                {
                    // Example: a stored byte that matches no ChannelFunc_Type member makes
                    // IsDefined false, and the slot reads as NotInit.
                    if (!System.Enum.IsDefined(typeof(ChannelFunc_Type), (ChannelFunc_Type)_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].type))
					{
                        return ChannelFunc_Type.NotInit;
                    }
                    return (ChannelFunc_Type)_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].type;
                }
                catch (System.Exception exc)
                {
                    EvvaVo.Logger.LogException(exc);
                    return ChannelFunc_Type.NotInit;
                }
            }
            set
            {
                // The byte is written outside any try block, so an index or null error reaches the
                // caller.
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].type = (byte)value;
            }
        }

        /// <summary>
        /// Which of Number, Value and AddValue matter depends on Type, as the description of Type
        /// says; all three are stored whatever the type.
        /// </summary>
        [System.ComponentModel.DisplayName("Номер")]
        [System.ComponentModel.Description("Номер функции.")]
        [PropertyOrder(2)]
        public ushort Number
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].number;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].number = value;
            }
        }

        [System.ComponentModel.DisplayName("Параметр")]
        [System.ComponentModel.Description("Параметр функции.")]
        [PropertyOrder(3)]
        public int Value
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].int_param;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].int_param = value;
            }
        }

        [System.ComponentModel.DisplayName("Доп. параметр")]
        [System.ComponentModel.Description("Дополнительный параметр функции.")]
        [PropertyOrder(4)]
        public byte AddValue
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].byte_param;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg[_cfg_index].byte_param = value;
            }
        }

        /// <summary>
        /// возвращает строковое представление текущего значения свойства.
        /// </summary>
        /// <returns></returns>
        public virtual string GetStringValue()
        {
            // Example: SetOut with Value 0x40, AddValue 3 and Number 0x10F gives "Уст. выхода 0x40
            // в 0x03 с маской 0x0F", because the mask is cut to its low byte. NotInit and any type
            // without a case give "Не используется".
            switch (Type)
            {
                case ChannelFunc_Type.M_PLC:        return "М " + Number + " ПЛК"; 
                case ChannelFunc_Type.M_Chan:       return "М " + Number + " канала";
                case ChannelFunc_Type.WaitMs:       return "Ожидание " + Value + " мсек";
                case ChannelFunc_Type.HomePos:      return  "Выезд в дом. поз. с индексом " + Number; 
                case ChannelFunc_Type.SetOut:       return "Уст. выхода 0x" + Value.ToString("X") + " в 0x" + AddValue.ToString("X2") + " с маской 0x" + ((byte)Number).ToString("X2");
                case ChannelFunc_Type.Program:      return "Программа " + Number;
                case ChannelFunc_Type.AutoSelectProgram: return "Автовыбор УП";
                default: return "Не используется";
            }
        }

        /// <summary>
        /// Empty text; readable titles come from GetStringValue through the holder's display
        /// callback.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

    }

    /// <summary>
    /// класс конфигурируемой пользовательой М функции канала
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class ChannelMFuncCfgHolder
    {

        protected MachParamData _MachParamData;
        protected int _chan_index;
        protected int _func_index;
        /// <summary>
        /// Eight prop objects, one per configuration slot, created once in the constructor and
        /// reused by every read of CfgMFunctionsProp.
        /// </summary>
        protected ChannelFuncCfgProp[] _ChannelFuncCfgProp;

        public virtual void Reset()
        {
            // Delegates to each slot. The base ChannelFuncCfgProp.Reset is empty, so unless a
            // subclass overrides it the image does not change.
            for (int i = 0; i < 8; i++)
            {
                _ChannelFuncCfgProp[i].Reset();
            }
        }

        public ChannelMFuncCfgHolder(MachParamData MachParamData, int chan_index, int func_index)
        {
            _MachParamData = MachParamData;
            _chan_index = chan_index;
            _func_index  = func_index ;

            int i;

            // The count of eight is fixed here and in Reset and ToString, and CfgMFunctionsProp
            // relies on ChanFuncCfg having no more entries than this array.
            _ChannelFuncCfgProp = new ChannelFuncCfgProp[8];
            for(i = 0; i < 8; i++)
            {
                _ChannelFuncCfgProp[i] = new ChannelFuncCfgProp(MachParamData,chan_index,func_index, i);
            }

        }


        [System.ComponentModel.DisplayName("Номер")]
        [System.ComponentModel.Description("Номер конфигурируемой М-функции.")]
        [PropertyOrder(1)]

        public int Number
        {
            get
            {
                // Number is signed here, and GetStringValue treats a negative value as an unused
                // function.
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].number;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].number = value;
            }
        }

		/// <summary>
		/// Display callback for the collection: each entry is titled by its slot's GetStringValue,
		/// and a null entry gets an empty title.
		/// </summary>
		public string OnDisplayCfgPropName(ObjectTitleCollection<ChannelFuncCfgProp> coll, int ind)
		{
			ChannelFuncCfgProp holder = coll[ind];

			if (holder == null) return "";

			return holder.GetStringValue();
		}

		[System.ComponentModel.DisplayName("Конфигурация")]
		[System.ComponentModel.Description("Набор выполняемых функций.")]
		[PropertyOrder(2)]
		[System.ComponentModel.TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelFuncCfgProp>))]
		public NumberedObjectTitleCollection<ChannelFuncCfgProp> CfgMFunctionsProp
		{
			get
			{
				// If the channel has no M-function array, or this function has no slot array, the
				// property returns null and no collection is offered.
				if (_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM == null || _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg == null)
					return null;

				// Each read builds a new collection, but its entries are the same prop objects, so
				// edits through it go straight into the image.
				NumberedObjectTitleCollection<ChannelFuncCfgProp> MoPropColl = new NumberedObjectTitleCollection<ChannelFuncCfgProp>();
				MoPropColl.DisplayNameCallback = new OnDisplayName<ChannelFuncCfgProp>(OnDisplayCfgPropName);

				// The loop runs over the image's slot count and indexes the eight-entry prop
				// array, so it depends on ChanFuncCfg holding at most eight entries.
				for (int k = 0; k < _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].ChannelM[_func_index].ChanFuncCfg.Length; k++)
					MoPropColl.Add(_ChannelFuncCfgProp[k]);

				return MoPropColl;
			}
		}

		/// <summary>
		/// возвращает строковое представление текущего значения свойства.
		/// </summary>
		/// <returns></returns>
		public virtual string GetStringValue()
        {
            // Example: Number -1 gives "Не используется" and Number 6 gives "M 6".
            if(Number < 0 )
            {
                return "Не используется";
            }
            return "M " + Number;
        }

        public override string ToString()
        {
            // Builds a one-line summary of all eight slots in short forms; slots whose type has no
            // case add nothing. Example: slot 0 M_PLC with Number 5 and slot 1 WaitMs with Value
            // 200 give "Мп 5, Ож. 200".
            string title_str= "";
            int len;

            for (len = 0; len < 8; len++)
            {
                switch (this._ChannelFuncCfgProp[len].Type)
                {
                    case ChannelFunc_Type.SetOut:       
                        {
                            // The comma is chosen by slot position: every slot after the first
                            // that has a case is prefixed with ", ".
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            // The SetOut short form is address[mask]=value; for example Value
                            // 0x40, Number 0x0F and AddValue 3 give "0x40[0F]=0x03".
                            title_str += "0x" + this._ChannelFuncCfgProp[len].Value.ToString("X");
                            title_str += "[" + ((byte)this._ChannelFuncCfgProp[len].Number).ToString("X2") + "]";
                            title_str += "=0x" + this._ChannelFuncCfgProp[len].AddValue.ToString("X2");
                            break;
                        }
                    case ChannelFunc_Type.M_PLC:        
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Мп " + this._ChannelFuncCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.M_Chan:       
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Mк " + this._ChannelFuncCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.WaitMs:       
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Ож. " + this._ChannelFuncCfgProp[len].Value;
                            break;
                        }
                    case ChannelFunc_Type.HomePos:      
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Д.п. " + this._ChannelFuncCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.Program:      
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Пр. " + this._ChannelFuncCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.AutoSelectProgram:
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "А.выб.УП";
                            break;
                        }
                    default: break;
                }
            }
            return title_str;
        }


    }

    /// <summary>
    /// класс конфигурируемой пользователем функции reset канала
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class ChannelResetCfgProp
    {

        /// <summary>
        /// Channel index and slot index into the channel's reset configuration; unlike the
        /// M-function prop there is no function index.
        /// </summary>
        protected MachParamData _MachParamData;
        protected int _chan_index;
        protected int _cfg_index;

        public ChannelResetCfgProp(MachParamData MachParamData, int chan_index, int cfg_index)
        {
            _MachParamData = MachParamData;
            _chan_index = chan_index;
            _cfg_index = cfg_index;
        }

        /// <summary>
        /// сброс редактируемых свойств объекта в начальное состояние
        /// </summary>
        public virtual void Reset()
        {
        }
        

        /// <summary>
        /// Uses the same guard as the M-function prop: undefined bytes and access errors read as
        /// NotInit, and access errors are also logged.
        /// </summary>
        [System.ComponentModel.DisplayName("Тип функции")]
        [System.ComponentModel.Description("Тип функции (задействуются: для М ПЛК, М канала, программы и дом. поз.- номер; для задержки - параметр; для уст. вых. параметра определяет адрес, номер - маску (байт), доп. пар. - значение (байт)).")]
        [PropertyOrder(1)]
        [System.ComponentModel.TypeConverter(typeof(EnumTypeConverter))]
        public ChannelFunc_Type Type
        {
            get
            {
                try
                {
                    if (!System.Enum.IsDefined(typeof(ChannelFunc_Type), (ChannelFunc_Type)_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].type))
					{
                        return ChannelFunc_Type.NotInit;
                    }
                    return (ChannelFunc_Type)_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].type;
                }
                catch (System.Exception exc)
                {
                    EvvaVo.Logger.LogException(exc);
                    return ChannelFunc_Type.NotInit;
                }
            }
            set
            {
                // The setter has no guard, so an index or null error reaches the caller.
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].type = (byte)value;
            }
        }

        [System.ComponentModel.DisplayName("Номер")]
        [System.ComponentModel.Description("Номер функции.")]
        [PropertyOrder(2)]
        public ushort Number
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].number;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].number = value;
            }
        }

        [System.ComponentModel.DisplayName("Параметр")]
        [System.ComponentModel.Description("Параметр функции.")]
        [PropertyOrder(3)]
        public int Value
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].int_param;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].int_param = value;
            }
        }

        [System.ComponentModel.DisplayName("Доп. параметр")]
        [System.ComponentModel.Description("Дополнительный параметр функции.")]
        [PropertyOrder(4)]
        public byte AddValue
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].byte_param;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[_cfg_index].byte_param = value;
            }
        }

        /// <summary>
        /// возвращает строковое представление текущего значения свойства.
        /// </summary>
        /// <returns></returns>
        public virtual string GetStringValue()
        {
            // Same texts as the M-function prop. For example, WaitMs with Value 200 gives
            // "Ожидание 200 мсек", and HomePos with Number 2 gives "Выезд в дом. поз. с индексом
            // 2".
            switch (Type)
            {
                case ChannelFunc_Type.M_PLC:        return "М " + Number + " ПЛК"; 
                case ChannelFunc_Type.M_Chan:       return "М " + Number + " канала";
                case ChannelFunc_Type.WaitMs:       return "Ожидание " + Value + " мсек";
                case ChannelFunc_Type.HomePos:      return  "Выезд в дом. поз. с индексом " + Number; 
                case ChannelFunc_Type.SetOut:       return "Уст. выхода 0x" + Value.ToString("X") + " в 0x" + AddValue.ToString("X2") + " с маской 0x" + ((byte)Number).ToString("X2");
                case ChannelFunc_Type.Program:      return "Программа " + Number;
                case ChannelFunc_Type.AutoSelectProgram: return "Автовыбор УП";
                default: return "Не используется";
            }
        }

        /// <summary>
        /// Empty text; the holder's display callback uses GetStringValue instead.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

    }

    /// <summary>
    /// класс конфигурируемой пользователем функции reset канала
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class ChannelResetCfgHolder
    {

        protected MachParamData _MachParamData;
        protected int _chan_index;
        /// <summary>
        /// The image is never indexed with _func_index; it is only reported through Number.
        /// </summary>
        protected int _func_index;
        protected ChannelResetCfgProp[] _ChannelResetCfgProp;

        public virtual void Reset()
        {
            for (int i = 0; i < 8; i++)
            {
                _ChannelResetCfgProp[i].Reset();
            }
        }

        public ChannelResetCfgHolder(MachParamData MachParamData, int chan_index, int func_index)
        {
            _MachParamData = MachParamData;
            _chan_index = chan_index;
            _func_index  = func_index ;

            int i;

            _ChannelResetCfgProp  = new ChannelResetCfgProp[8];
            for(i = 0; i < 8; i++)
            {
                // Slots are built from the channel and slot index only; func_index is not passed
                // on.
                _ChannelResetCfgProp[i] = new ChannelResetCfgProp(MachParamData,chan_index,i);
            }

        }


        [System.ComponentModel.DisplayName("Номер")]
        [System.ComponentModel.Description("Номер конфигурируемой М-функции.")]
        [PropertyOrder(1)]

        public int Number
        {
            get
            {
                // Read-only; returns the index given at construction, not a value from the image.
                return _func_index ;
            }
        }

		/// <summary>
		/// Display callback: each reset slot is titled by its GetStringValue, and a null entry gets
		/// an empty title.
		/// </summary>
		public string OnDisplayCfgPropName(ObjectTitleCollection<ChannelResetCfgProp> coll, int ind)
		{
			ChannelResetCfgProp holder = coll[ind];

			if (holder == null) return "";

			return holder.GetStringValue();
		}

		[System.ComponentModel.DisplayName("Конфигурация")]
        [System.ComponentModel.Description("Набор выполняемых функций.")]
        [PropertyOrder(2)]
        [System.ComponentModel.TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelResetCfgProp>))]
        public NumberedObjectTitleCollection<ChannelResetCfgProp> CfgResetProp
        {
            get
            {
                NumberedObjectTitleCollection<ChannelResetCfgProp> MoPropColl = new NumberedObjectTitleCollection<ChannelResetCfgProp>();
                MoPropColl.DisplayNameCallback = new OnDisplayName<ChannelResetCfgProp>(OnDisplayCfgPropName);

                // Unlike the M-function holder, a missing reset slot array is created here with
                // eight default entries, so reading this property can change the image.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg == null)
                {
                    _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg = new ChannelFuncCfg_t[8];
                    for (int j = 0; j < 8; j++)
                    {
                        _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg[j] = new ChannelFuncCfg_t();
                    }
                }


                // The same limit applies as in the M-function holder: the prop array has eight
                // entries, so the slot array must not be longer.
                for (int k = 0; k < _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].reset_cfg.ChanFuncCfg.Length; k++)
                    MoPropColl.Add(_ChannelResetCfgProp[k]);

                return MoPropColl;
            }
        }

        /// <summary>
        /// возвращает строковое представление текущего значения свойства.
        /// </summary>
        /// <returns></returns>
        public virtual string GetStringValue()
        {
            // Fixed title; the slot contents are summarized by ToString instead.
            return "Reset";
        }

        public override string ToString()
        {
            // Same summary format as ChannelMFuncCfgHolder.ToString, built over the eight reset
            // slots.
            string title_str= "";
            int len;

            for (len = 0; len < 8; len++)
            {
                switch (this._ChannelResetCfgProp[len].Type)
                {
                    case ChannelFunc_Type.SetOut:       
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "0x" + this._ChannelResetCfgProp[len].Value.ToString("X");
                            title_str += "[" + ((byte)this._ChannelResetCfgProp[len].Number).ToString("X2") + "]";
                            title_str += "=0x" + this._ChannelResetCfgProp[len].AddValue.ToString("X2");
                            break;
                        }
                    case ChannelFunc_Type.M_PLC:        
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Мп " + this._ChannelResetCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.M_Chan:       
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Mк " + this._ChannelResetCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.WaitMs:       
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Ож. " + this._ChannelResetCfgProp[len].Value;
                            break;
                        }
                    case ChannelFunc_Type.HomePos:      
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Д.п. " + this._ChannelResetCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.Program:      
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "Пр. " + this._ChannelResetCfgProp[len].Number;
                            break;
                        }
                    case ChannelFunc_Type.AutoSelectProgram:
                        {
                            if (len != 0)
                            {
                                title_str += ", ";
                            }
                            title_str += "А.выб.УП";
                            break;
                        }
                    default: break;
                }
            }
            return title_str;
        }


    }

    /// <summary>
    /// Edits the default axis assigned to one handwheel of one channel. The axis is stored as a
    /// 1-based number, and 0 means no axis.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class ChanHandwheelAxNumHolder
    {

        protected MachParamData _MachParamData;
        protected int _chan_index;
        /// <summary>
        /// Zero-based index into DefChanHandwheelAxNum; the user sees it through Number as one
        /// higher.
        /// </summary>
        protected int _handwheel_index;

        public ChanHandwheelAxNumHolder(MachParamData MachParamData, int chan_index, int handwheel_index)
        {
            _MachParamData = MachParamData;
            _chan_index = chan_index;
            _handwheel_index = handwheel_index;
        }

        public virtual void Reset()
        {
            // Zero clears the assignment, and AxName then gives an empty text.
            _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].DefChanHandwheelAxNum[_handwheel_index] =0;
        }


        [System.ComponentModel.DisplayName("Номер маховика")]
        [System.ComponentModel.Description("Номер маховика канала.")]
        [PropertyOrder(1)]

        public int Number
        {
            get
            {
                // Example: handwheel index 0 is shown as handwheel 1.
                return _handwheel_index+1;
            }
        }


        [System.ComponentModel.DisplayName("Номер оси")]
        [System.ComponentModel.Description("Номер оси канала, назначенный по умолчанию.")]
        [PropertyOrder(2)]
        public byte AxNumber
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].DefChanHandwheelAxNum[_handwheel_index];
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].DefChanHandwheelAxNum[_handwheel_index] = value;
            }
        }

        [System.ComponentModel.DisplayName("Имя оси")]
        [System.ComponentModel.Description("Имя оси канала, назначенной по умолчанию.")]
        [PropertyOrder(3)]
        public string AxName
        {
            get
            {
                try
                {
                    // Axis numbers are 1-based: 0 means no axis, and n selects entry n - 1 of the
                    // channel's axis list.
                    byte axis_num = this.AxNumber;

                    AbstractServer nc = _MachParamData.Server;

                    // Without a server the name cannot be looked up, so an assigned axis still
                    // shows as empty.
                    if (axis_num == 0 || nc == null)
                    {
                        return "";
                    }
                    AbstractChannel pChan = nc.ChanList.GetAt(_chan_index);
                    // Example: AxNumber 3 needs at least three axes and reads GetAt(2); with only
                    // two axes the name is empty.
                    if (pChan == null || pChan.AxesList == null || pChan.AxesList.GetCount() < axis_num)
                    {
                        return "";
                    }
                    AbstractAxis axis = pChan.AxesList.GetAt(axis_num - 1);
                    if (axis == null)
                    {
                        return "";
                    }

                    return axis.Name;
                }
                catch (System.Exception exc)
                {
                    // Lookup errors are logged and shown as an empty name.
                    EvvaVo.Logger.LogException(exc);
                    return "";
                }
            }
        }

        /// <summary>
        /// GetStringValue and ToString both give the axis name, which is empty when no axis is
        /// assigned or when it cannot be found.
        /// </summary>
        public virtual string GetStringValue()
        {
            if(Number == 0 )
            {
                return "Не используется";
            }
            return AxName;
        }

        public override string ToString()
        {
            return GetStringValue();
        }
    }


    /// <summary>
    /// Offers a fixed drop-down of three flag texts whose list index equals the stored flag byte: 0
    /// Недопустима, 1 Выключена, 2 Включена.
    /// </summary>
    public class ChannelGFuncTypeConverter : System.ComponentModel.StringConverter
    {

        protected System.Collections.Generic.List<string> _list = new System.Collections.Generic.List<string>();

        /// <summary>
        /// The list order sets the mapping between texts and flag bytes, so these three Add calls
        /// must stay in this order.
        /// </summary>
        private ChannelGFuncTypeConverter()
        {
            _list.Add("Недопустима");
            _list.Add("Выключена");
            _list.Add("Включена");
        }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            // With exclusive values the editor accepts only items from the list, not free text.
            return true;
        }


        /// <summary>
        /// The choices depend on the holder being edited. A flag of 0 offers only Недопустима, so a
        /// forbidden function cannot be switched on here; any other flag offers only Выключена and
        /// Включена.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {

            ChannelGFuncHolder older = context.Instance as ChannelGFuncHolder;

            // Any context instance other than a ChannelGFuncHolder gets no standard values.
            if (older == null)
            {
                return null;
            }

            System.Collections.Generic.List<string> standardValues = new System.Collections.Generic.List<string>();

            // older.Flags is the text of the current flag, and it is turned back into its byte to
            // choose the list.
            if (GetValueForString(older.Flags) == 0)
            {
                standardValues.Add(_list[0]);
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(standardValues);
            }
            else
            {
                standardValues.Add(_list[1]);
                standardValues.Add(_list[2]);
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(standardValues);
            }
        }

        public static string GetStringForValue(byte value)
        {
            // Each static call builds a fresh instance just to reach the list.
            ChannelGFuncTypeConverter converter = new ChannelGFuncTypeConverter();

            // Example: 2 gives Включена, while 0 and every value above 2 give Недопустима.
            switch (value)
            {
                case  1: return converter._list[1];
                case  2: return converter._list[2];
                default: return converter._list[0];
            }
        }

        public static byte GetValueForString(string value)
        {
            ChannelGFuncTypeConverter converter = new ChannelGFuncTypeConverter();
            // This is the reverse of GetStringForValue. Text not in the list makes IndexOf return
            // -1, and that gives 0, the same as Недопустима.
            int index = converter._list.IndexOf(value);
            if(index > 0)
                return (byte)index;
            return 0;
        }
    }

    /// <summary>
    /// Same three-text mapping as the G converter, but bound to ChannelMTFuncHolder.
    /// </summary>
    public class ChannelMTFuncTypeConverter : System.ComponentModel.StringConverter
    {

        protected System.Collections.Generic.List<string> _list = new System.Collections.Generic.List<string>();

        private ChannelMTFuncTypeConverter()
        {
            _list.Add("Недопустима");
            _list.Add("Выключена");
            _list.Add("Включена");
        }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }


        /// <summary>
        /// A flag of 0 offers only Недопустима, and any other flag offers Выключена and Включена.
        /// </summary>
        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {

            // Any context instance other than a ChannelMTFuncHolder gets no standard values.
            ChannelMTFuncHolder older = context.Instance as ChannelMTFuncHolder;

            if (older == null)
            {
                return null;
            }

            System.Collections.Generic.List<string> standardValues = new System.Collections.Generic.List<string>();

            if (GetValueForString(older.Flags) == 0)
            {
                standardValues.Add(_list[0]);
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(standardValues);
            }
            else
            {
                standardValues.Add(_list[1]);
                standardValues.Add(_list[2]);
                return new System.ComponentModel.TypeConverter.StandardValuesCollection(standardValues);
            }
        }

        public static string GetStringForValue(byte value)
        {
            ChannelMTFuncTypeConverter converter = new ChannelMTFuncTypeConverter();

            // Values other than 1 and 2 map to the text at index 0.
            switch (value)
            {
                case  1: return converter._list[1];
                case  2: return converter._list[2];
                default: return converter._list[0];
            }
        }

        public static byte GetValueForString(string value)
        {
            ChannelMTFuncTypeConverter converter = new ChannelMTFuncTypeConverter();
            // Unknown text and Недопустима both map to 0.
            int index = converter._list.IndexOf(value);
            if(index > 0)
                return (byte)index;
            return 0;
        }
    }

    /// <summary>
    /// класс конфигурируемой G - функции канала
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class ChannelGFuncHolder
    {

        protected MachParamData _MachParamData;
        protected int _chan_index;
        /// <summary>
        /// Index into the channel's GFunctions array.
        /// </summary>
        protected int _func_index;

        public ChannelGFuncHolder(MachParamData MachParamData, int chan_index, int func_index)
        {
            _MachParamData = MachParamData;
            _chan_index = chan_index;
            _func_index = func_index ;
        }

        /// <summary>
        /// сброс редактируемых свойств объекта в начальное состояние
        /// </summary>
        public virtual void Reset()
        {
        }

        [System.ComponentModel.DisplayName("Номер")]
        [System.ComponentModel.Description("Номер функции.")]
        [PropertyOrder(1)]
        public ushort Number
        {
            // Read-only; the G number comes from the image and cannot be edited.
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].GFunctions[_func_index].number;
            }
        }

        [System.ComponentModel.DisplayName("Разрешение")]
        [System.ComponentModel.Description("Допустимость выполнения функции.")]
        [PropertyOrder(2)]
        [System.ComponentModel.TypeConverter(typeof(ChannelGFuncTypeConverter))]
        public string Flags
        {
            get
            {
                // Shown as converter text; the stored byte keeps its raw value, so 3 or more reads
                // as Недопустима.
                return ChannelGFuncTypeConverter.GetStringForValue(_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].GFunctions[_func_index].flags);
            }
            set
            {
                byte val = ChannelGFuncTypeConverter.GetValueForString(value);
                // Writes only when the stored flag is non-zero, so a function marked 0 stays
                // forbidden. From 1 or 2, the text Недопустима or unknown text would write 0.
                if(_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].GFunctions[_func_index].flags > 0)
                {
                    _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].GFunctions[_func_index].flags = val;
                }
            }
        }

        /// <summary>
        /// возвращает строковое представление текущего значения свойства.
        /// </summary>
        /// <returns></returns>
        public virtual string GetStringValue()
        {
            // Forbidden functions, with a flag of 0, get an empty title.
            if (_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].GFunctions[_func_index].flags == 0)
            {
                return "";
            }
            string gnum = Number.ToString();
            // Known numbers get a mnemonic appended. Example: Number 601 with flag 2 gives "G601
            // (TRAORI) (Включена)", and Number 5 with flag 1 gives "G5 (Выключена)".
            switch(Number)
            {
                case 31: gnum += " (ASPLINE)" ;break;
                case 32: gnum += " (CSPLINE)";break;
                case 33: gnum += " (BSPLINE)";break;
                case 34: gnum += " (SPLBREAK)";break;
                case 600: gnum += " (TRAFOFF)";break;
                case 601: gnum += " (TRAORI)";break;
                case 605: gnum += " (ORIEULER)";break;
                case 606: gnum += " (ORIRPY)";break;
                case 608: gnum += " (ORIAXIS)";break;
                case 609: gnum += " (ORIVECT)";break;
                case 614: gnum += " (ORIWKS)";break;
                case 615: gnum += " (ORIMKS)";break;
                case 660: gnum += " (BRISK)";break;
                case 661: gnum += " (SOFT)";break;
                case 665: gnum += " (CUT2DF)"    ;break;
                case 666: gnum += " (CUT3DF)"    ;break;
                case 667: gnum += " (CUT3DFF)"   ;break;
                case 668: gnum += " (CUT3DFS)"   ;break;
                case 669: gnum += " (CUT3DC)"    ;break;
                case 670: gnum += " (CUT3DCC)"   ;break;
                case 671: gnum += " (CUT3DCCD)"  ;break;
            }
            
            return "G" + gnum + " (" + Flags + ")" ;
        }

        public override string ToString()
        {
            // Empty text; readable titles come from GetStringValue.
            return "";
        }

    }

    /// <summary>
    /// класс конфигурируемой M/T - функции канала
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class ChannelMTFuncHolder
    {

        protected MachParamData _MachParamData;
        protected int _chan_index;
        /// <summary>
        /// Index into the channel's MTFunctions array.
        /// </summary>
        protected int _func_index;

        public ChannelMTFuncHolder(MachParamData MachParamData, int chan_index, int func_index)
        {
            _MachParamData = MachParamData;
            _chan_index = chan_index;
            _func_index = func_index ;
        }

        /// <summary>
        /// сброс редактируемых свойств объекта в начальное состояние
        /// </summary>
        public virtual void Reset()
        {
        }

        [System.ComponentModel.DisplayName("Номер")]
        [System.ComponentModel.Description("Номер функции.")]
        [PropertyOrder(1)]
        public ushort Number
        {
            get
            {
                // Read-only; the M/T number comes from the image.
                return _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].MTFunctions[_func_index].number;
            }
        }

        [System.ComponentModel.DisplayName("Разрешение")]
        [System.ComponentModel.Description("Допустимость выполнения функции.")]
        [PropertyOrder(2)]
        [System.ComponentModel.TypeConverter(typeof(ChannelMTFuncTypeConverter))]
        public string Flags
        {
            get
            {
                return ChannelMTFuncTypeConverter.GetStringForValue(_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].MTFunctions[_func_index].flags);
            }
            set
            {
                byte val = ChannelMTFuncTypeConverter.GetValueForString(value);
                // Same rule as the G holder: only a non-zero flag can be changed, so a function
                // marked 0 stays forbidden.
                if(_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].MTFunctions[_func_index].flags > 0)
                {
                    _MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].MTFunctions[_func_index].flags = val;
                }
            }
        }

        /// <summary>
        /// возвращает строковое представление текущего значения свойства.
        /// </summary>
        /// <returns></returns>
        public virtual string GetStringValue()
        {
            // A flag of 0 gives an empty title. Otherwise, for example, Number 6 with flag 1 gives
            // "M6 (Выключена)".
            if (_MachParamData._NcMachParam_t.ChannelMachParam[_chan_index].MTFunctions[_func_index].flags == 0)
            {
                return "";
            }
            return "M" + Number + " (" + Flags + ")"; 
        }

        public override string ToString()
        {
            // Empty text; readable titles come from GetStringValue.
            return "";
        }

    }

}
