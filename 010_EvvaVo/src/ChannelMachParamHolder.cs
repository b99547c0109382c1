/*
 * Presents one channel's machine parameters, stored in ChannelMachParam[_index] of a shared
 * MachParamData, as an object for a property grid. Most properties convert between display types
 * and raw fields on every access, and none keeps a value of its own. Child holders for motion
 * parameters, G and M function slots, configurable M functions, handwheels and reset configuration
 * are built once in the constructor from the same data and channel index. Reset delegates to each
 * child and then restores a few of this class's own fields. Table properties build a fresh
 * collection on each read, and a callback on that collection supplies each entry's title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// These attributes and the PropertyOrder values on each property control how a property grid
    /// shows the channel. Properties without a setter appear read-only.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ChannelMachParamHolder
    {
        /// <summary>
        /// This is the shared parameter store. Every getter and setter indexes
        /// ChannelMachParam[_index] inside it, so a value written here can be seen through any
        /// other object that holds the same MachParamData.
        /// </summary>
        protected MachParamData _MachParamData;
        /// <summary>
        /// Channel number, set once in the constructor. It indexes ChannelMachParam and is passed
        /// to every child holder.
        /// </summary>
        protected int                            _index;
        protected ChannelMotionParamHolder       _MotionParams;
        /// <summary>
        /// One holder for each G-function slot. GFunctionsProp indexes this array with the counter
        /// that runs over the struct's GFunctions array, so that array must not have more than 256
        /// entries.
        /// </summary>
        protected ChannelGFuncHolder[]           _GFunctions;
        /// <summary>
        /// One holder for each M/T-function slot. It has the same size rule against the struct's
        /// MTFunctions array as _GFunctions has against GFunctions.
        /// </summary>
        protected ChannelMTFuncHolder[]          _MTFunctions;
        /// <summary>
        /// Holders for configurable M functions. CfgMFunctionsProp indexes them up to the length of
        /// the struct's ChannelM array, which must not exceed 10.
        /// </summary>
        protected ChannelMFuncCfgHolder[]        _CfgMFunctions;

        /// <summary>
        /// Default-axis holders for the channel's four handwheels. ChanHandwheelAxNumHolderProp
        /// shows every one of them.
        /// </summary>
        protected ChanHandwheelAxNumHolder[]     _ChanDefHandwheels;
        /// <summary>
        /// Reset configuration holder. It can be replaced through ResetCfg, and Reset always resets
        /// whichever holder is stored here at that moment.
        /// </summary>
        protected ChannelResetCfgHolder          _resetCfg;

        /// <summary>
        /// Creates every child holder against the same data and channel index, and gives each its
        /// own slot number i. This constructor writes no parameter values itself.
        /// </summary>
        public ChannelMachParamHolder(MachParamData MachParamData, int index)
        {
            _MachParamData                  = MachParamData;
            _index                          = index;
            _MotionParams                   = new ChannelMotionParamHolder(MachParamData, index);

            int i;

            // The counts 256, 256, 10 and 4 appear again as literal loop bounds in Reset. Changing
            // an array size here means changing the matching loop there, or Reset will skip slots
            // or index past the end.
            _GFunctions = new ChannelGFuncHolder[256];
            for (i=0; i<256; ++i)
                _GFunctions[i] = new ChannelGFuncHolder(MachParamData, index, i);

            _MTFunctions = new ChannelMTFuncHolder[256];
            for (i = 0; i < 256; ++i)
                _MTFunctions[i] = new ChannelMTFuncHolder(MachParamData, index, i);

            _CfgMFunctions = new ChannelMFuncCfgHolder[10];
            for (i = 0; i < 10; ++i)
                _CfgMFunctions[i] = new ChannelMFuncCfgHolder(MachParamData, index, i);

            _ChanDefHandwheels = new ChanHandwheelAxNumHolder[4];
            for (i = 0; i < 4; ++i)
                _ChanDefHandwheels[i] = new ChanHandwheelAxNumHolder(MachParamData, index, i);

            _resetCfg                        = new ChannelResetCfgHolder(MachParamData, index, 
                65534);            
        }

        /// <summary>
        /// Children are reset first, then four fields of this class are restored: an empty
        /// description, the channel disabled, jog mode RelCurCmdPos and a search factor of 10.
        /// Spindle axes, overrides, PLC flags, periods and offsets are not written by this method.
        /// </summary>
        public virtual void Reset()
        {
            _MotionParams.Reset();
            int i;
            for (i = 0; i < 256; ++i)
                _GFunctions[i].Reset();
            for (i = 0; i < 256; ++i)
                _MTFunctions[i].Reset();
            for (i = 0; i < 10; ++i)
                _CfgMFunctions[i].Reset();

            for (i = 0; i < 4; ++i)
                _ChanDefHandwheels[i].Reset();

            _resetCfg.Reset();

            // Assigned through the property, so the text is written by SetUnicodeStringProperty.
            Description = "";
            Enabled     = false;
            // An undefined stored byte reads back as RelLastCmdPos, but Reset stores RelCurCmdPos.
            this.RelJogMode = JogRelMode.RelCurCmdPos;
            this.SearchAccelTimeFactor = 10;
        }

        [DisplayName("Описание")]
        [Description("Описание канала.")]
        [PropertyOrder(1)]
        public string Description
        {
            // A conversion failure is logged and shown as an empty string, so the grid can still
            // draw the channel. The setter has no such guard, and its exceptions reach the caller.
            get
            {
                try
                {                        
                    return TextUtilites.GetUnicodeString(
                        _MachParamData._NcMachParam_t.ChannelMachParam[_index].chan_descr);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return "";
                }
            }
            set
            {
                TextUtilites.SetUnicodeStringProperty(
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index].chan_descr, value);
            }
        }

        [DisplayName("Включен")]
        [Description("Разрешение на работу канала.")]
        [PropertyOrder(2)]
        public bool Enabled
        {
            get
            {
                // Any nonzero byte reads as true, and the setter stores only 1 or 0. For example,
                // a stored 5 reads true, and writing true then stores 1.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].channel_enabled == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index].channel_enabled = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index].channel_enabled = 0;
            }
        }

        [DisplayName("Интерполяция и управление движением")]
        [Description("Параметры интерполяции и управления движением.")]        
        [PropertyOrder(3)]
        public ChannelMotionParamHolder MotionParams
        {
            get
            {
                return _MotionParams;
            }
        }

        /// <summary>
        /// Title callback for the feed table. It reads the current value at feed_ind, so titles
        /// follow later edits. For example, index 3 holding 1500 gives "Подача 3 (1500 мм/мин)".
        /// The number is formatted with the current culture.
        /// </summary>
        public string OnDisplayFeedrateName<FeedrateDoubleHolder>(ObjectTitleCollection<FeedrateDoubleHolder> coll, int feed_ind)
        {
            double v = _MachParamData._NcMachParam_t.ChannelMachParam[_index].FeedrateTable[feed_ind];            
            return String.Format("Подача {0} ({1} мм/мин)", feed_ind, v);
        }

        [DisplayName("Таблица подач, мм/мин")]
        [Description("Таблица значений подачи по интерполируемым осям.")]
        [PropertyOrder(10)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<FeedrateParamHolder>))]
        public NumberedObjectTitleCollection<FeedrateParamHolder> FeedrateTableProp
        {
            // A null table gives a null property. Otherwise a new collection is built on every
            // read, with one FeedrateParamHolder per table entry added in index order, so a
            // position in the collection equals its table index.
            get
            {
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].FeedrateTable == null)
                    return null;
                NumberedObjectTitleCollection<FeedrateParamHolder> coll = new NumberedObjectTitleCollection<FeedrateParamHolder>();
                coll.DisplayNameCallback = OnDisplayFeedrateName;                
                for (int i = 0; i < _MachParamData._NcMachParam_t.ChannelMachParam[_index].FeedrateTable.Length; i++)
                {                    
                    FeedrateParamHolder feedparam = new FeedrateParamHolder(_MachParamData._NcMachParam_t.ChannelMachParam[_index], i);
                    coll.Add(feedparam);
                }
                return coll;
            }
        }


        /// <summary>
        /// Title callback for the spindle speed table, built the same way as OnDisplayFeedrateName
        /// but reading SpeedrateTable.
        /// </summary>
        public string OnDisplaySpeedrateName<SpeedrateDoubleHolder>(ObjectTitleCollection<SpeedrateDoubleHolder> coll, int speed_ind)
        {
            double v = _MachParamData._NcMachParam_t.ChannelMachParam[_index].SpeedrateTable[speed_ind];
            return String.Format("Скорость {0} ({1} об/мин)", speed_ind, v);
        }

        [DisplayName("Таблица шпинделей, об/мин")]
        [Description("Таблица скоростей вращения шпинделей.")]
        [PropertyOrder(11)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<SpeedrateParamHolder>))]
        public NumberedObjectTitleCollection<SpeedrateParamHolder> SpeedrateTableProp
        {
            // Works like FeedrateTableProp, creating a SpeedrateParamHolder for each entry of
            // SpeedrateTable.
            get
            {
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].SpeedrateTable == null)
                    return null;
                NumberedObjectTitleCollection<SpeedrateParamHolder> coll = new NumberedObjectTitleCollection<SpeedrateParamHolder>();
                coll.DisplayNameCallback = OnDisplaySpeedrateName;
                for (int i = 0; i < _MachParamData._NcMachParam_t.ChannelMachParam[_index].SpeedrateTable.Length; i++)
                {
                    SpeedrateParamHolder feedparam = new SpeedrateParamHolder(_MachParamData._NcMachParam_t.ChannelMachParam[_index], i);
                    coll.Add(feedparam);
                }
                return coll;
            }
        }

        [DisplayName("Период интерполяции")]
        [Description("Период интерполяции, в периодах главного таймера.")]
        [PropertyOrder(15)]
        public uint InterpolPeriod
        {
            get
            {
                // A raw count of main-timer periods, stored without range checks. Zero is
                // accepted.
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index].macro_period_in_timer_periods;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_index].macro_period_in_timer_periods = value;
            }
        }


        [DisplayName("Период трансляции")]
        [Description("Период трансляции, в периодах главного таймера.")]
        [PropertyOrder(16)]
        public uint TransPeriod
        {
            get
            {
                // Also a raw count of timer periods with no validation, in the same way as
                // InterpolPeriod.
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index].translate_period_in_timer_periods;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_index].translate_period_in_timer_periods = value;
            }

        }

        /// <summary>
        /// Sorts G-function holders in ascending order of Number. A null on either side compares
        /// equal, and an exception while reading Number is logged and treated as equal, so Compare
        /// itself never throws.
        /// </summary>
        public class GFuncComparer: IComparer<ChannelGFuncHolder>
        {
            public int Compare(ChannelGFuncHolder x, ChannelGFuncHolder y)
            {
                try
                {
                    if (x == null || y == null)
                        return 0;

                    if (x.Number > y.Number) return 1;
                    if (x.Number < y.Number) return -1;
                    return 0;                   
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return 0;                    
                }
            }
        }

        /// <summary>
        /// ind is a position in the sorted, filtered collection, not a slot number. The title is
        /// whatever the holder's GetStringValue returns, and a null entry gives an empty title.
        /// </summary>
        public string OnDisplayGFuncName(ObjectTitleCollection<ChannelGFuncHolder> coll, int ind)
        {
            ChannelGFuncHolder c = coll[ind];
            if (c == null)
                return "";
            return c.GetStringValue();
        }

        [DisplayName("Таблица G-функций")]
        [Description("Таблица допустимых G-функций.")]
        [PropertyOrder(17)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelGFuncHolder>))]
        public NumberedObjectTitleCollection<ChannelGFuncHolder> GFunctionsProp
        {
            // Unlike the feed tables, this property reuses the long-lived holders from
            // _GFunctions, so grid edits go through the same objects that Reset works on. Slots
            // whose flags are 0 are left out unless ShowAllMachParams is set. For example, if only
            // slots 0 and 17 have nonzero flags, the list has two entries.
            get
            {
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].GFunctions == null)
                    return null;

                NumberedObjectTitleCollection<ChannelGFuncHolder> coll = new NumberedObjectTitleCollection<ChannelGFuncHolder>();
                coll.DisplayNameCallback = OnDisplayGFuncName;
                
                for (int i = 0; i < _MachParamData._NcMachParam_t.ChannelMachParam[_index].GFunctions.Length; i++)
                {
                    if (PcNcDebugConstants.ShowAllMachParams == true)
                    {
                        coll.Add(_GFunctions[i]);
                    }
                    else
                    {
                        if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].GFunctions[i].flags != 0)
                            coll.Add(_GFunctions[i]);
                    }
                }
                // Sorting happens after filtering, so the display order follows each holder's
                // Number rather than its slot index.
                coll.Sort(new GFuncComparer());
                return coll;
            }
        }

        /// <summary>
        /// The same ordering as GFuncComparer, applied to M/T-function holders: ascending by
        /// Number, with nulls and exceptions treated as equal.
        /// </summary>
        public class MTFuncComparer : IComparer<ChannelMTFuncHolder>
        {
            public int Compare(ChannelMTFuncHolder x, ChannelMTFuncHolder y)
            {
                try
                {
                    if (x == null || y == null)
                        return 0;

                    if (x.Number > y.Number) return 1;
                    if (x.Number < y.Number) return -1;
                    return 0;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Title callback for the M/T table. As with G functions, ind counts positions after
        /// filtering and sorting.
        /// </summary>
        public string OnDisplayMTFuncName(ObjectTitleCollection<ChannelMTFuncHolder> coll, int ind)
        {
            ChannelMTFuncHolder c = coll[ind];
            if (c == null)
                return "";
            return c.GetStringValue();
        }

        [DisplayName("Таблица M-функций")]
        [Description("Таблица допустимых M-функций.")]
        [PropertyOrder(18)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelMTFuncHolder>))]
        public NumberedObjectTitleCollection<ChannelMTFuncHolder> MTFunctionsProp
        {
            // Same filter and sort as GFunctionsProp, over the struct's MTFunctions array and the
            // _MTFunctions holders.
            get
            {
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].MTFunctions == null)
                    return null;

                NumberedObjectTitleCollection<ChannelMTFuncHolder> coll = new NumberedObjectTitleCollection<ChannelMTFuncHolder>();
                coll.DisplayNameCallback = OnDisplayMTFuncName;

                for (int i = 0; i < _MachParamData._NcMachParam_t.ChannelMachParam[_index].MTFunctions.Length; i++)
                {
                    if (PcNcDebugConstants.ShowAllMachParams == true)
                    {
                        coll.Add(_MTFunctions[i]);
                    }
                    else
                    {
                        if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].MTFunctions[i].flags != 0)
                            coll.Add(_MTFunctions[i]);
                    }
                }
                coll.Sort(new MTFuncComparer());
                return coll;
            }
        }

        /// <summary>
        /// Title callback for configurable M functions. A null entry gives an empty title, and
        /// otherwise the holder supplies its own text.
        /// </summary>
        public string OnDisplayCfgMFuncName(ObjectTitleCollection<ChannelMFuncCfgHolder> coll, int ind)
        {
            ChannelMFuncCfgHolder c = coll[ind];
            if (c == null)
                return "";
            return c.GetStringValue();
        }

        [DisplayName("M - конфигурация")]
        [Description("Таблица конфигурируемых M функций.")]
        [PropertyOrder(19)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelMFuncCfgHolder>))]
        public NumberedObjectTitleCollection<ChannelMFuncCfgHolder> CfgMFunctionsProp
        {
            // The null check is on MTFunctions, while the loop bound comes from ChannelM. Every
            // slot is added in index order, with no flags filter and no sort.
            get
            {
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].MTFunctions == null)
                    return null;

                NumberedObjectTitleCollection<ChannelMFuncCfgHolder> coll = new NumberedObjectTitleCollection<ChannelMFuncCfgHolder>();
                coll.DisplayNameCallback = OnDisplayCfgMFuncName;

                for (int i = 0; i < _MachParamData._NcMachParam_t.ChannelMachParam[_index].ChannelM.Length; i++)
                {
                    coll.Add(_CfgMFunctions[i]);                    
                }
                return coll;
            }
        }

        /// <summary>
        /// 0 means no spindle, and 1 to 32 selects an axis. A value above 32 is dropped without an
        /// error, and the field keeps its old value.
        /// </summary>
        [DisplayName("Шпиндель 1")]
        [Description("Номер оси для шпинделя 1. Если 0, шпиндель не используется.")]
        [PropertyOrder(20)]
        public byte AxSp1Num
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp1Num;
            }
            set
            {
                if (value > 32)
                    return;
                _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp1Num = value;
            }

        }

        [DisplayName("Ось шпинделя 1")]
        [Description("Имя оси шпинделя 1.")]
        [PropertyOrder(21)]
        public string AxisSp1
        {
            get
            {
                // Converts the 1-based axis number to a 0-based list index. For example, _AxSp1Num
                // 3 looks up GetAt(2), while 0 gives -1 and an empty name. A missing server, a
                // missing axes list or a null entry also gives an empty string.
                int ind = _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp1Num - 1;
                if (ind < 0 ||_MachParamData.Server == null || _MachParamData.Server.AxesList == null)
                    return "";
                if (_MachParamData.Server.AxesList.GetAt(ind) == null)
                    return "";
                return _MachParamData.Server.AxesList.GetAt(ind).Name;
            }
        }

        [DisplayName("Шпиндель 2")]
        [Description("Номер оси для шпинделя 2. Если 0, шпиндель не используется.")]
        [PropertyOrder(22)]
        public byte AxSp2Num
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp2Num;
            }
            set
            {
                if (value > 32)
                    return;
                _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp2Num = value;
            }

        }

        [DisplayName("Ось шпинделя 2")]
        [Description("Имя оси шпинделя 2.")]
        [PropertyOrder(23)]
        public string AxisSp2
        {
            get
            {
                // Same lookup as AxisSp1, using _AxSp2Num.
                int ind = _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp2Num - 1;
                if (ind < 0 || _MachParamData.Server == null || _MachParamData.Server.AxesList == null)
                    return "";
                if (_MachParamData.Server.AxesList.GetAt(ind) == null)
                    return "";
                return _MachParamData.Server.AxesList.GetAt(ind).Name;
            }
        }

        [DisplayName("Шпиндель 3")]
        [Description("Номер оси для шпинделя 3. Если 0, шпиндель не используется.")]
        [PropertyOrder(24)]
        public byte AxSp3Num
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp3Num;
            }
            set
            {
                if (value > 32)
                    return;
                _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp3Num = value;
            }

        }

        [DisplayName("Ось шпинделя 3")]
        [Description("Имя оси шпинделя 3.")]
        [PropertyOrder(25)]
        public string AxisSp3
        {
            get
            {
                // Same lookup as AxisSp1, using _AxSp3Num.
                int ind = _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp3Num - 1;
                if (ind < 0 || _MachParamData.Server == null || _MachParamData.Server.AxesList == null)
                    return "";
                if (_MachParamData.Server.AxesList.GetAt(ind) == null)
                    return "";
                return _MachParamData.Server.AxesList.GetAt(ind).Name;
            }
        }

        [DisplayName("Шпиндель 4")]
        [Description("Номер оси для шпинделя 4. Если 0, шпиндель не используется.")]
        [PropertyOrder(26)]
        public byte AxSp4Num
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp4Num;
            }
            set
            {
                if (value > 32)
                    return;
                _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp4Num = value;
            }
        }

        [DisplayName("Ось шпинделя 4")]
        [Description("Имя оси шпинделя 4.")]
        [PropertyOrder(27)]
        public string AxisSp4
        {
            get
            {
                // Same lookup as AxisSp1, using _AxSp4Num.
                int ind = _MachParamData._NcMachParam_t.ChannelMachParam[_index]._AxSp4Num - 1;
                if (ind < 0 || _MachParamData.Server == null || _MachParamData.Server.AxesList == null)
                    return "";
                if (_MachParamData.Server.AxesList.GetAt(ind) == null)
                    return "";
                return _MachParamData.Server.AxesList.GetAt(ind).Name;
            }
        }

        [DisplayName("Внешний интерполятор")]
        [Description("Разрешение использования внешнего интерполятора.")]
        [PropertyOrder(28)]
        public bool ExtIntEnabled
        {
            get
            {
                // Same byte-to-bool mapping as Enabled: nonzero reads true, and writes store 1 or
                // 0.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index]._ext_interpolator_enabled == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._ext_interpolator_enabled = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._ext_interpolator_enabled = 0;
            }
        }

        [DisplayName("Магазин инструментов")]
        [Description("Номер магазина инструментов, используемого каналом. Если 0, магазин инструментов не используется.")]
        [PropertyOrder(29)]
        public byte ToolMagNum
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._ToolMagNum;
            }
            set
            {
                if (value > 2)
                    return;
                _MachParamData._NcMachParam_t.ChannelMachParam[_index]._ToolMagNum = value;
            }

        }


        [DisplayName("Управление от ПЛК")]
        [Description("Разрешение управления каналом со стороны ПЛК.")]
        [PropertyOrder(30)]
        public bool PlcControlEnabled
        {
            get
            {
                // Same byte-to-bool mapping as Enabled.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_control_enabled == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_control_enabled = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_control_enabled = 0;
            }
        }


        [DisplayName("Ошибки ПЛК")]
        [Description("Если true, то любая ошибка выполнения команды ПЛК будет переводить канал в состояние ошибки.")]
        [PropertyOrder(31)]
        public bool PlcErrorsEnabled
        {
            get
            {
                // Same byte-to-bool mapping as Enabled. Its effect is tied to PlcTimeoutMs.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_errors_enabled == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_errors_enabled = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_errors_enabled = 0;
            }
        }


        [DisplayName("Таймаут ПЛК, мс")]
        [Description("Если не 0, то задаёт максимальное время ожидания выполнения команды ПЛК в мс. При установленном параметре \"Ошибки ПЛК\" будет переводить канал в состояние ошибки.")]
        [PropertyOrder(32)]
        public uint PlcTimeoutMs
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._max_plc_timeout_ms;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_index]._max_plc_timeout_ms = value;
            }
        }


        [DisplayName("Управление УП от ПЛК")]
        [Description("Если true, то ПЛК контролирует выполнение управляющей программы.")]
        [PropertyOrder(33)]
        public bool PlcControlProgramEnabled
        {
            get
            {
                // Same byte-to-bool mapping as Enabled.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_control_program_enabled == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_control_program_enabled = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._plc_control_program_enabled = 0;
            }
        }



        [DisplayName("Буфер возврата на контур")]
        [Description("Размер буфера возврата на контур в точках траектории (должен быть не менее 2 точек).")]
        [PropertyOrder(34)]
        public uint RtcBufferSize
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint32_rtc_buffer_size;
            }
            set
            {
                // Too-small values are raised rather than rejected. For example, writing 0 or 1
                // stores 2.
                if (value < 2)
                    value = 2;

                _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint32_rtc_buffer_size = value;
            }
        }


        [DisplayName("Минимальный Feedrate override")]
        [Description("Минимальный Feedrate override, %.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(40)]
        public double MinFeedrateOverride
        {
            get
            {
                // The raw field holds a fraction of 100 % scaled by 1e6. For example, 500000 reads
                // as 50 % and 1000000 as 100 %.
                return 100.0 * _MachParamData._NcMachParam_t.ChannelMachParam[_index]._min_feed_over / 1e6;

            }
            set
            {
                try
                {
                    // Negative values are ignored. The cast drops the fraction, so 12.3456789 %
                    // becomes 123456.789, is stored as 123456, and reads back as 12.3456 %.
                    if (value < 0)
                        return;
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._min_feed_over =
                        (uint)(value * 1e6 / 100);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }


        [DisplayName("Максимальный Feedrate override")]
        [Description("Максимальный Feedrate override, %.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(41)]
        public double MaxFeedrateOverride
        {
            get
            {
                return 100.0 * _MachParamData._NcMachParam_t.ChannelMachParam[_index]._max_feed_over / 1e6;

            }
            set
            {
                try
                {
                    // The lower bound is the minimum as it reads right now. For example, with the
                    // minimum at 50 %, writing 40 % is ignored. The minimum setter does not
                    // compare against this maximum.
                    if (value < MinFeedrateOverride)
                        return;
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._max_feed_over =
                        (uint)(value * 1e6 / 100);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }
        

        [DisplayName("Минимальный Spindle override")]
        [Description("Минимальный Spindle override, %.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(42)]
        public double MinSpindleOverride
        {
            get
            {
                // Same scaling as MinFeedrateOverride, applied to the spindle minimum.
                return 100.0 * _MachParamData._NcMachParam_t.ChannelMachParam[_index]._min_spindle_over / 1e6;

            }
            set
            {
                try
                {
                    // Negative values are ignored, and the fraction is truncated in the same way
                    // as the feed minimum.
                    if (value < 0)
                        return;
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._min_spindle_over =
                        (uint)(value * 1e6 / 100);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }


        [DisplayName("Максимальный Spindle override")]
        [Description("Максимальный Spindle override, %.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(43)]
        public double MaxSpindleOverride
        {
            get
            {
                return 100.0 * _MachParamData._NcMachParam_t.ChannelMachParam[_index]._max_spindle_over / 1e6;

            }
            set
            {
                try
                {
                    // Checked against the current spindle minimum, in the same way as
                    // MaxFeedrateOverride.
                    if (value < MinSpindleOverride)
                        return;
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._max_spindle_over =
                        (uint)(value * 1e6 / 100);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        [DisplayName("Глубина коррекции")]
        [Description("Максимальная глубина эквидистантной коррекции.")]
        [PropertyOrder(44)]
        public uint EqMaxDepth
        {
            get
            {
                // Raw depth, stored without validation.
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint32_eq_max_depth;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint32_eq_max_depth = value;
            }
        }


        [DisplayName("Виртуальный режим")]
        [Description("В виртуальном режиме канал пропускает обработку перемещений и большинства М-команд.")]
        [PropertyOrder(45)]
        public bool IsVirtualMode
        {
            get
            {
                // Same byte-to-bool mapping as Enabled.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].uint8_virt_mode == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint8_virt_mode = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint8_virt_mode = 0;
            }
        }


        [DisplayName("Уведомление о состоянии ошибки")]
        [Description("При установленном флаге канал каждый раз при переходе в состояние ошибки формирует соотв. дополнительное уведомление.")]
        [PropertyOrder(46)]
        public bool FireAddErrorStateMsg
        {
            get
            {
                // Same byte-to-bool mapping as Enabled.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_fire_error_state_msg == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_fire_error_state_msg = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_fire_error_state_msg = 0;
            }
        }

        [DisplayName("Информационные уведомления")]
        [Description("При установленном флаге канал формирует некоторые дополнительные информационные уведомления.")]
        [PropertyOrder(47)]
        public bool FireAddInfoMsg
        {
            get
            {
                // Same byte-to-bool mapping as Enabled.
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_fire_info_state_msg == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_fire_info_state_msg = 1;
                else
                    _MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_fire_info_state_msg = 0;
            }
        }

        [DisplayName("Смещение выходов")]
        [Description("Смещение адресов выходных сигналов в памяти ПЛК. Используется командами G110, G111.")]
        [PropertyOrder(50)]
        public uint OutOffset
        {
            get
            {
                return _MachParamData._NcMachParam_t.
                        ChannelMachParam[_index]._uint32_cplcm_G110_G111_offset;
            }
            set
            {
                _MachParamData._NcMachParam_t.
                        ChannelMachParam[_index]._uint32_cplcm_G110_G111_offset = value;
            }
        }

        [DisplayName("Смещение выходов (HEX)")]
        [Description("Смещение адресов (HEX) выходных сигналов в памяти ПЛК. Используется командами G110, G111.")]
        [PropertyOrder(51)]
        public string OutOffsetHex
        {
            get
            {
                // Uppercase hex with no prefix or padding. For example, 8000 reads as "1F40".
                return _MachParamData._NcMachParam_t.
                        ChannelMachParam[_index]._uint32_cplcm_G110_G111_offset.ToString("X");
            }
            set
            {
                // Parses hex digits without a "0x" prefix, so "1f40" stores 8000. Text that does
                // not parse, or does not fit in 32 bits, leaves the field unchanged.
                uint off = 0;
                if (!UInt32.TryParse(value, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.InvariantCulture, out off))
                    return;

                _MachParamData._NcMachParam_t.
                        ChannelMachParam[_index]._uint32_cplcm_G110_G111_offset =off;
            }
        }


        /// <summary>
        /// The title comes from the holder's Number. A null entry gives an empty title.
        /// </summary>
        public string OnDisplayChanHandwheelAxNumHolderName(ObjectTitleCollection<ChanHandwheelAxNumHolder> coll, int ind)
        {
            ChanHandwheelAxNumHolder c = coll[ind];
            if (c == null)
                return "";
            return "Параметры маховика " + c.Number.ToString();
        }

        [DisplayName("Маховики")]
        [Description("Таблица осей по умолчанию для маховиков канала.")]
        [PropertyOrder(52)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChanHandwheelAxNumHolder>))]
        public NumberedObjectTitleCollection<ChanHandwheelAxNumHolder> ChanHandwheelAxNumHolderProp
        {
            // The null check is on MTFunctions. All four handwheel holders are then added in array
            // order, with no filter and no sort.
            get
            {
                if (_MachParamData._NcMachParam_t.ChannelMachParam[_index].MTFunctions == null)
                    return null;

                NumberedObjectTitleCollection<ChanHandwheelAxNumHolder> coll = new NumberedObjectTitleCollection<ChanHandwheelAxNumHolder>();
                coll.DisplayNameCallback = OnDisplayChanHandwheelAxNumHolderName;

                for (int i = 0; i < _ChanDefHandwheels.Length; i++)
                {                    
                        coll.Add(_ChanDefHandwheels[i]);
                }                
                return coll;
            }
        }


        [DisplayName("Таймаут остановки приводов, сек")]
        [Description("Максимальное время в сек, в течение которого приводы канала должны остановиться. " +
        "Если 0, контроль остановки не производится. Используется, например, при ожидании фактического выхода в домашние позиции.")]
        [PropertyOrder(54)]
        public byte MaxStopWaitTimeSec
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_max_stop_wait_time_sec;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_index]._uint8_max_stop_wait_time_sec = value;
            }
        }


        [DisplayName("Конфигурация Reset")]
        [Description("Определяет дополнительные действия, выполняемые при сбросе канала.")]
        [PropertyOrder(55)]
        public ChannelResetCfgHolder ResetCfg
        {
            get
            {
                return _resetCfg;
            }
            set
            {
                _resetCfg = value;
            }
        }

        [DisplayName("Режим относительных Jog-перемещений")]
        [Description("Определяет, какая позиция будет браться за исходную при расчёте относительных перемещений в режиме Jog.\n"+
        "Применяется непосредственно после изменения значения параметра.")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(56)]        
        public JogRelMode RelJogMode
        {
            get 
            {
                // An unknown stored byte reads as RelLastCmdPos, and the stored byte is left
                // unchanged. The setter casts to byte, so every JogRelMode value must fit in one
                // byte.
                if (!Enum.IsDefined(typeof(JogRelMode), _MachParamData._NcMachParam_t.ChannelMachParam[_index].jog_rel_mode))
                    return JogRelMode.RelLastCmdPos;
                return (JogRelMode)_MachParamData._NcMachParam_t.ChannelMachParam[_index].jog_rel_mode;
            }
            set 
            { 
                _MachParamData._NcMachParam_t.ChannelMachParam[_index].jog_rel_mode = (byte)value;
            }
        }

        [DisplayName("Ускорение времени при поиске")]
        [Description("Коэффициент ускорения времени при операциях, выполняемых без движения интерполируемых " +
        "осей (определение времени выполнения УП, поиск кадра с предысторией, ...). "+
        "Применяется немедленно. Для отключения ускорения установить в 1.")]
        [PropertyOrder(57)]        
        public UInt16 SearchAccelTimeFactor
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index].accelerating_time_factor;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_index].accelerating_time_factor = value;
            }
        }

        [DisplayName("Время M-функции при поиске, мсек")]
        [Description("Среднее время выполнения M-функций, компенсируемое при поиске, в миллисекундах. " +
        "Применяется немедленно.")]
        [PropertyOrder(57)]
        public UInt16 SearchMFuncTimeMs
        {
            get
            {
                return _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint16_m_func_time_ms;
            }
            set
            {
                _MachParamData._NcMachParam_t.ChannelMachParam[_index].uint16_m_func_time_ms = value;
            }
        }


        /// <summary>
        /// Hidden from the grid. It gives callers the channel number this holder edits.
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// Summary text shown for the object. A disabled channel shows only a status word, and an
        /// enabled one adds MaxFeedProp from the motion parameters.
        /// </summary>
        public override string ToString()
        {
            if (Enabled)
                return "Включен, макс. подача " + this._MotionParams.MaxFeedProp.ToString();
            else
                return "Отключен";
        }

    }
}
