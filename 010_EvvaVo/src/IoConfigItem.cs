namespace EvvaVo;

using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;

/// <summary>
/// Базовый класс узла настроек конфигурации входов-выходов 
/// для элемента дерева конфигурации входов-выходов,
/// класс наследник должен реализовывать методы для построения бинарного описания конфигурации для записи в контроллер
/// </summary>
[TypeConverter(typeof(PropertySorter))]
[RefreshProperties(RefreshProperties.All)]
public abstract class IoConfigItem : IIoConfigItem
{
    public static readonly int SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C = 1024;     //максимальный размер данных выделенного блока для конфигурации входов выходов
    public static readonly int BITS_IN_BYTE_C = 8;                                 //количество бит в байте

    /// <summary>
    /// Тип конфигурационного узла
    /// </summary>
    protected CfgNodeType _cfg_type;

    /// <summary>
    /// Пользовательские дополнительные данные, занесённые в конфигурацию
    /// RAW бинарный формат.
    /// </summary>
    protected Byte[] _add_data;

    /// <summary>
    /// Описание элемента конфигурации, занесённое пользователем
    /// internal structure of array item(string as PLC_STRING)
    /// </summary>
    protected Byte[] _descr;

    /// <summary>
    /// Создать узел заданного типа
    /// </summary>
    /// <param name="cfg_type">Тип узла конфигурации</param>
    public IoConfigItem(CfgNodeType cfg_type)
    {
        _cfg_type = cfg_type;
    }

    /// <summary>
    /// Вычисление нового состояния конфигурации для группы элементов
    /// </summary>
    /// <param name="prev_state">Текущее состояние</param>
    /// <param name="new_state">Новое состояние</param>
    /// <returns>Новое состояние</returns>
    public virtual CfgItemState CalcNewState(
        CfgItemState prev_state,
        CfgItemState new_state)
    {
        // This merges child states into a group state. The order of checks matters: Unknown and
        // Empty never override a defined state. After that, Error beats Warning, and Warning beats
        // Ok.
        if (prev_state == new_state)
            return prev_state;
        //если прежнее состояние не определено, то установить новое состояние
        if (prev_state == CfgItemState.Unknown)
            return new_state;
        //новое состояние определено - установить новое состояние
        if (new_state == CfgItemState.Unknown)
            return prev_state;
        //пустой конфиг - не определяет состояния
        if (prev_state == CfgItemState.Empty)
            return new_state;
        if (new_state == CfgItemState.Empty)
            return prev_state;
        //выдать наиболее важное состояние из двух
        switch (new_state)
        {
            case CfgItemState.Warning:
                if (prev_state == CfgItemState.Error)
                    return prev_state;
                else
                    return new_state;
            // Error has the highest priority, so it always replaces the previous state.
            case CfgItemState.Error:
                return new_state;
            // Ok never lowers a Warning or an Error that was already collected.
            case CfgItemState.OK:
                return prev_state;
            default:
                return prev_state;
        }//switch(new_state)
    }//public virtual CfgItemState CalcNewState(...

    public override string ToString()
    {
        return "Описание элемента конфигурации входов-выходов";
    }

    #region PROPERTY

    /// <summary>
    /// Типом элемента конфигурации
    /// </summary>
    [Category("Общие параметры элементов")]
    [DisplayName("Тип элемента")]
    [Description("Тип элемента конфигурации (слот, устройство, конфигурация в целом).")]
    [PropertyOrder(1)]
    public CfgNodeType CfgType
    {
        get
        {
            return this._cfg_type;
        }
    }

    /// <summary>
    /// Состояние элемента конфигурации. 
    /// Нужно переопределить - отображает статус текущей конфигурации.
    /// </summary>
    [Category("Общие параметры элементов")]
    [DisplayName("Состояние элемента")]
    [Description("Состояние элемента конфигурации.")]
    [PropertyOrder(2)]
    public virtual CfgItemState ItemState
    {
        get
        {
            return CfgItemState.Unknown;
        }
    }
    #endregion PROPERTY

    #region MANAGMENT

    /// <summary>
    /// Очистка настроек конфигурации входов-выходов
    /// </summary>
    public virtual void Clear()
    {
        _add_data = null;
        _descr = null;
        // Clearing counts as an edit, so the configuration is marked for transfer to the
        // controller before the screen is refreshed.
        ClearSyncCfgState();
        UpdateGui();
    }

    /// <summary>
    /// Получить размер бинарной конфигурации 
    /// </summary>
    /// <returns>размер в байтах 0-конфигурации нет</returns>
    public virtual UInt32 GetCfgSize()
    {
        return 0;
    }

    /// <summary>
    /// Получить максимальный размер дополнительных данных для элемента конфигурации
    /// </summary>
    /// <returns>Максимальный размер в байтах</returns>
    public virtual UInt32 GetMaxAddDataSize()
    {
        //никаких доп.данных в родительском классе нет
        return 0;
    }
    #endregion MANAGMENT

    #region SIZE
    /// <summary>
    /// Получить размер входов в байтах
    /// </summary>
    [Category("Общие параметры элементов")]
    [DisplayName("Объём входов")]
    [Description("Объём входов в байтах.")]
    [PropertyOrder(10)]
    public virtual UInt32 InpSizeBytes
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// Получить размер выходов в байтах
    /// </summary>
    [Category("Общие параметры элементов")]
    [DisplayName("Объём выходов")]
    [Description("Объём выходов в байтах.")]
    [PropertyOrder(20)]
    public virtual UInt32 OutSizeBytes
    {
        get
        {
            return 0;
        }
    }
    #endregion SIZE

    #region SYNC
    /// <summary>
    /// Пометить состояние конфигурации входов-выходов как измененное для передачи в контроллер
    /// </summary>
    protected virtual void ClearSyncCfgState()
    {
        //запросить интерфейс к элементу конфигурации
        IIoConfig cfg = GetConfiguration();
        // GetConfiguration returns null in this base class, so a node that is not attached to a
        // configuration skips the change mark silently.
        if (cfg == null)
            return; //для настроек осей нет элементов конфигурации
        //в результате вызова состояние будет изменено на Edit если возможно 
        //(состояние не Upload при котором синхронизация не нужна)
        cfg.SetCfgState(CfgState.Edit);
    }

    /// <summary>
    /// Обновить GUI связанные с конфигурацией входов выходов
    /// </summary>
    public virtual void UpdateGui()
    {
        //запросить интерфейс к элементу конфигурации
        IIoConfig cfg = GetConfiguration();
        // With no attached configuration there is nothing to redraw.
        if (cfg == null)
            return; //нет элементов конфигурации настройки осей
        //обновить GUI
        cfg.UpdateGui();
    }
    #endregion SYNC

    #region DESRIPTION

    /// <summary>
    /// Задать описание элемента конфигурации в бинарном виде
    /// </summary>
    /// <param name="data">Данные (бинарное описание)</param>
    /// <param name="offset">Смещение описания в массиве</param>
    /// <param name="size_in_bytes">Размер описания в байтах в массиве data</param>
    /// <returns>true - описание задано корректно</returns>
    public virtual bool SetDescription(Byte[] data, Int32 offset, UInt32 size_in_bytes)
    {
        // offset + size_in_bytes is computed as a long, so a large size cannot wrap past the array
        // length check.
        if (data == null || offset < 0 || (data.Length < (offset + size_in_bytes)))
            return false;
        // Both sizes are unsigned, so if the extra data ever exceeds GetMaxAddDataSize() the
        // difference wraps before the cast; a wrapped value becomes negative as Int32, and the
        // next check then rejects every non-empty description.
        Int32 free_size = (Int32)(GetMaxAddDataSize() - this.AddDataSize);
        // The description shares one limit with the extra data: with a maximum of 100 and 60 bytes
        // of extra data, at most 40 description bytes are accepted.
        if (size_in_bytes > free_size)
            return false;
        // An empty description is stored as null, not as a zero-length array, so DescriptionSize
        // and the getters treat both the same way.
        if (size_in_bytes == 0)
        {
            _descr = null;
            return true;
        }
        try
        {
            // The copy goes into a new array, so later changes to the caller's buffer do not
            // change the stored description.
            _descr = new Byte[size_in_bytes];
            Array.Copy(data, offset, _descr, 0, size_in_bytes);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            return false;
        }
        return true;
    }//public virtual bool SetDescription(byte[] data, int offset, UInt32 size_in_bytes)

    /// <summary>
    /// Пользовательское описание элемента конфигурации
    /// </summary>
    [Category("Общие параметры элементов")]
    [DisplayName("Описание элемента")]
    [Description("Пользовательское описание элемента конфигурации (увеличение длины описания приводит к уменьшению допустимой длины дополнительных данных).")]
    [PropertyOrder(3)]
    public virtual String Description
    {
        get
        {
            try
            {
                // Null and empty both map to an empty string, so the setter's no-change comparison
                // works when no description is set.
                if (_descr == null || DescriptionSize <= 0)
                    return "";
                return TextUtilites.GetUnicodeString(_descr);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "";
            }
        }
        set
        {
            try
            {
                //нет изменений описания
                if (this.Description.CompareTo(value) == 0)
                    return;
                // The text is stored as UTF-16 bytes, two per character, so a 20-character
                // description takes 40 bytes of the shared limit.
                Byte[] new_desc = Encoding.Unicode.GetBytes(value);
                if (new_desc.Length == 0)
                {
                    // The change mark is set only when a description actually existed; clearing
                    // one that was already empty marks nothing.
                    if (this.DescriptionSize > 0)
                        ClearSyncCfgState();
                    _descr = null;
                    // This early return skips UpdateGui, unlike the other paths of the setter.
                    return;
                }
                //Допустимый размер данных
                Int32 free_size = (Int32)(GetMaxAddDataSize() - this.AddDataSize);
                if (free_size < new_desc.Length)
                    return; //праметр не задан превышен размер дополнительных данных
                _descr = new_desc;
                ClearSyncCfgState();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // After any failure the description is dropped and the node is still marked
                // changed, so the stored value is known to be empty.
                _descr = null;
                ClearSyncCfgState();
            }
            UpdateGui();
        }
    }//public virtual String Description

    /// <summary>
    /// Получить данные описания
    /// </summary>
    /// <returns>данные описания (ссылка!)</returns>
    public virtual Byte[] GetDescriptionData()
    {
        // The stored array itself is returned, so a caller that writes into it changes the
        // description without marking the configuration changed.
        return _descr;
    }

    /// <summary>
    /// Получить размер описания в байтах
    /// </summary>
    [Category("Общие параметры элементов")]
    [DisplayName("Размер описания, байт")]
    [Description("Текущий размер пользовательского описания элемента конфигурации в байтах.")]
    [PropertyOrder(4)]
    public virtual UInt32 DescriptionSize
    {
        get
        {
            if (_descr == null)
                return 0;
            return (UInt32)_descr.Length;
        }
    }

    /// <summary>
    /// Допустимый размер данных описания в байтах
    /// </summary>
    [Category("Общие параметры элементов")]
    [DisplayName("Остаток памяти для описания, байт")]
    [Description("Остаток памяти для описания, байт (строка описания может быть увеличена за счёт уменьшения размера дополнительных данных).")]
    [PropertyOrder(5)]
    public virtual Int32 FreeExtraDataSize
    {
        get
        {
            //остаток памяти от максимально доступного
            return (Int32)(GetMaxAddDataSize() - this.DescriptionSize);
        }
    }
    #endregion DESRIPTION

    #region ADD_DATA

    /// <summary>
    /// Пользовательские дополнительные данные, занесённые в конфигурацию
    /// </summary>
    [Category("Прочее")]
    [DisplayName("Дополнительные данные")]
    [Description("Дополнительные данные элемента конфигурации в бинарном виде (увеличение длины дополнительных данных приводит к уменьшению допустимой длины описания).")]
    [PropertyOrder(1)]
    public virtual Byte[] AddData
    {
        get
        {
            return _add_data;
        }
        set
        {
            try
            {
                //нет изменений доп.данных
                if (LabObjUtilites.ArrayEquals(value, _add_data))
                    return;
                if (value == null)
                {
                    _add_data = null;
                    ClearSyncCfgState();
                    return;
                }
                //Допустимый размер данных
                Int32 free_size = (Int32)(GetMaxAddDataSize() - DescriptionSize);
                if (value.Length > free_size)
                    return; //праметр не задан превышен размер дополнительных данных
                // The caller's array is kept by reference, not copied.
                _add_data = value;
                ClearSyncCfgState();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                _add_data = null;
                ClearSyncCfgState();
            }
            UpdateGui();
        }
    }//public virtual Byte[] AddData

    /// <summary>
    /// Размер дополнительных данных в байтах
    /// </summary>
    [Category("Прочее")]
    [DisplayName("Размер дополнительных данных, байт")]
    [Description("Текущий размер дополнительных бинарных данных элемента конфигурации в байтах.")]
    [PropertyOrder(2)]
    public virtual UInt32 AddDataSize
    {
        get
        {
            if (_add_data == null)
                return 0;
            return (UInt32)_add_data.Length;
        }
        set
        {
            Int32 new_size = (Int32)value;
            //не должно быть переполнения - ограничить
            if (new_size > (Int32)(GetMaxAddDataSize() - DescriptionSize))
                new_size = (Int32)(GetMaxAddDataSize() - DescriptionSize);
            // Negative values are clamped to zero, for example a cast value with the top bit set,
            // or a negative limit.
            if (new_size < 0)
                new_size = 0;
            //получить старый размер
            Int32 old_size = 0;
            if (_add_data != null)
                old_size = _add_data.Length;
            //размер не изменяется
            if (new_size == old_size)
                return;
            //размер равен нулю 
            if (new_size == 0)
            {
                _add_data = null;
                ClearSyncCfgState();
                UpdateGui();
                return;
            }
            //предыдущий массив пуст - создать массив нудей
            if (_add_data == null)
            {
                // A new array starts filled with zeros.
                _add_data = new Byte[new_size];
                ClearSyncCfgState();
                UpdateGui();
                return;
            }
            //выделить требуемый массив нулей
            Byte[] new_add_data = new Byte[new_size];
            //скопировать предыдущие данные
            if (new_size >= old_size)
            {
                Array.Copy(_add_data, new_add_data, old_size);
            }
            else
            {
                Array.Copy(_add_data, new_add_data, new_size);
            }
            _add_data = new_add_data;
            ClearSyncCfgState();
            UpdateGui();
        }
    }//public virtual UInt32 AddDataSize
    #endregion ADD_DATA

    #region LIST_TREE

    /// <summary>
    /// Получить информацию по элементу списка/дерева конфигурации входов-выходов
    /// </summary>
    /// <returns>Текстовая информация элемента</returns>
    public virtual String GetInfo()
    {
        return _cfg_type.ToString();
    }

    /// <summary>
    /// Получить количество дочерних элементов configuration tree
    /// </summary>
    /// <returns>Количество дочерних элементов</returns>
    public virtual Int32 GetChildCount()
    {
        return 0;
    }

    /// <summary>
    /// Получить родительский узел конфигурации (объект входов-выходов к которому присоединено дерево)
    /// </summary>
    public virtual IIoConfig GetConfiguration()
    {
        return null;
    }

    /// <summary>
    /// Удалить последний дочерний элемент
    /// </summary>
    public virtual void RemoveLastChild()
    {
        //Реализация в наследниках при необходимости
    }

    /// <summary>
    /// Добавить дочерний элемент
    /// </summary>
    /// <returns>Добавленный элемент (null - нельзя добавлять)</returns>
    public virtual IIoConfigItem AddChild()
    {
        return null;
    }
    #endregion LIST_TREE

    #region HEX_EDIT
    /// <summary>
    /// Получить HEX представление 32-битного свойства
    /// </summary>
    /// <param name="uint32_prop">Свойство</param>
    /// <returns>HEX представление</returns>
    public virtual String GetHexPropValue(UInt32 uint32_prop)
    {
        return uint32_prop.ToString("X");
    }

    /// <summary>
    /// Получить HEX представление 64-битного свойства
    /// </summary>
    /// <param name="uint64_prop">Свойство</param>
    /// <returns>HEX представление</returns>
    public virtual String GetHexPropValue(UInt64 uint64_prop)
    {
        return uint64_prop.ToString("X");
    }

    /// <summary>
    /// Задать значение свойство из строки в 16-ричном формате
    /// </summary>
    /// <param name="value">Новое значение параметра</param>
    /// <param name="uint64_prop">Ссылка на свойство</param>
    /// <returns>true - свойство установлено</returns>
    public virtual bool SetHexPropValue(String value, ref UInt64 uint64_prop)
    {
        //проверка на ввод положительного числа
        UInt64 number = 0;
        //преобразовать число из строки
        if (!UInt64.TryParse(value, NumberStyles.HexNumber,
            NumberFormatInfo.InvariantInfo, out number))
        {
            //ошибка преобразования строки в число
            return false;
        }
        //без изменений
        if (uint64_prop == number)
            return true;
        //запомнить в свойстве новое значение
        uint64_prop = number;
        // The order of steps matters: the value is stored first, then the configuration is marked
        // for transfer to the controller, and only then is the GUI refreshed, so the refresh shows
        // the new value.
        ClearSyncCfgState();
        UpdateGui();
        return true;
    }

    /// <summary>
    /// Задать значение свойство из строки в 16-ричном формате
    /// </summary>
    /// <param name="value">Новое значение параметра</param>
    /// <param name="uint32_prop">Ссылка на свойство</param>
    /// <returns>true - свойство установлено</returns>
    public virtual bool SetHexPropValue(String value, ref UInt32 uint32_prop)
    {
        //проверка на ввод положительного числа
        UInt32 number = 0;
        //преобразовать число из строки
        if (!UInt32.TryParse(value, NumberStyles.HexNumber,
            NumberFormatInfo.InvariantInfo, out number))
        {
            //ошибка преобразования строки в число
            return false;
        }
        //без изменений
        if (uint32_prop == number)
            return true;
        //запомнить в свойстве новое значение
        uint32_prop = number;
        // The configuration is marked changed only after the value is written, and only when it
        // actually changed.
        ClearSyncCfgState();
        UpdateGui();
        return true;
    }
    #endregion HEX_EDIT

}//public abstract class IoConfigItem
