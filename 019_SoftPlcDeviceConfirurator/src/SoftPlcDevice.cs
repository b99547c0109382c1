/*
 * Models one device node of a soft-PLC configuration for editing in a property grid, where
 * attributes set each property's category, caption, help text and order. The device holds
 * addressing values, input/output sizes and offsets, four reserve words, and an ordered list of
 * slot children. Setters for type, enable flag, logical address and physical address, and the
 * methods that change the slot list, call ClearSyncConfigState and then UpdateGui when something
 * actually changes. GetConfigSize adds a fixed part to the sizes reported by each slot to give the
 * device's total configuration size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;

using EvvaVo;

namespace SoftPlcDeviceConfirurator
{
  /// <summary>
  /// PlcDevice - устройство в конфигурации PLC.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class SoftPlcDevice : AbstractSoftPlcItem
  {
    /// <summary>
    /// Owning configuration, kept only so GetConfig can hand it back to callers.
    /// </summary>
    protected SoftPlcConfig plcConfig;

    protected bool enabled;
    protected SoftPlcDeviceTypes deviceType;
    protected UInt32 deviceIndex;
    protected UInt32 hardwareAdress;
    protected UInt64 baseAdress;

    protected UInt32 inLengthBytes;
    protected UInt32 inPhysOffset;
    protected UInt32 inCplcmOffset;
    protected UInt32 outLengthBytes;
    protected UInt32 outPhysOffset;
    protected UInt32 outCplcmOffset;

    protected UInt32 reserve1;
    protected UInt32 reserve2;
    protected UInt32 reserve3;
    protected UInt32 reserve4;

    /// <summary>
    /// Ordered slot children; their list order is the order GetConfigSize adds them in and the
    /// order that MoveUp and MoveDown change.
    /// </summary>
    protected List<SoftPlcSlot> slotList = new List<SoftPlcSlot>();

    /// <summary>
    /// Only the owner and index are set here; the other fields keep C# defaults, so enabled starts
    /// false and deviceType starts at the enum's zero value.
    /// </summary>
    public SoftPlcDevice(SoftPlcConfig plcConfig, UInt32 deviceIndex) : 
      base(CfgNodeType.Device)
    {
      this.plcConfig = plcConfig;
      this.deviceIndex = deviceIndex;
      reserve1 = 0;
      reserve2 = 0;
      reserve3 = 0;
      reserve4 = 0;
    }

    [Category("Параметры устройства")]
    [DisplayName("Индекс устройства")]
    [Description("Индекс устройства.")]
    [PropertyOrder(2)]
    public UInt32 Index
    {
      get
      {
        return deviceIndex;
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Тип устройства")]
    [Description("Тип устройства.")]
    [TypeConverter(typeof(EnumTypeConverter))]
    [PropertyOrder(1)]
    public SoftPlcDeviceTypes DeviceType
    {
      get
      {
        return deviceType;
      }
      set
      {
        // An equal value returns early, so reassigning the current type neither calls
        // ClearSyncConfigState nor redraws the GUI.
        if (value == this.deviceType)
        {
          return;
        }
        this.deviceType = value;

        ClearSyncConfigState();
        UpdateGui();
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Логический адрес")]
    [Description("Как правило, адрес устройства в цепи однотипных (например, SERCOS-адрес).")]
    [PropertyOrder(3)]
    public UInt32 HardwareAddress
    {
      get
      {
        return this.hardwareAdress;
      }
      set
      {
        if (value == this.hardwareAdress)
        {
          return;
        }
        this.hardwareAdress = value;

        ClearSyncConfigState();
        UpdateGui();
      }
    }

    public string HardwareAddressHex
    {
      get
      {
        return GetHexPropValue(hardwareAdress);
      }
      set
      {
        // The value is passed by ref so SetHexPropValue writes the parsed number straight into the
        // field; no ClearSyncConfigState or UpdateGui call appears in this accessor itself.
        SetHexPropValue(value, ref hardwareAdress);
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Физический адрес")]
    [Description("Физический адрес устройства (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS).")]
    [PropertyOrder(4)]
    public UInt64 BasePhysAddress
    {
      get
      {
        return this.baseAdress;
      }
      set
      {
        if (value == this.baseAdress)
        {
          return;
        }
        this.baseAdress = value;

        ClearSyncConfigState();
        UpdateGui();
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Физический адрес HEX")]
    [Description("Физический адрес устройства (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS).")]
    [PropertyOrder(5)]
    public string BaseAddressHex
    {
      get
      {
        return GetHexPropValue(baseAdress);
      }
      set
      {
        SetHexPropValue(value, ref baseAdress);
      }
    }

    public override SoftPlcConfig GetConfig()
    {
      return plcConfig;
    }

    [Category("Параметры устройства")]
    [DisplayName("Активность")]
    [Description("Если true, то устройство активно и должно работать (этот флаг может быть сброшен ядром, если ему не понравится какие-либо параметры конфигурации).")]
    [PropertyOrder(3)]
    public bool Enabled
    {
      get
      {
        return enabled;
      }
      set
      {
        //Если значение не поменяно, ничего не делаем.
        if (value.Equals(enabled))
        {
          return;
        }
        enabled = value;

        ClearSyncConfigState();
        UpdateGui();
      }
    }

    public override UInt32 GetConfigSize()
    {
      // Total is a fixed 80 bytes plus additional data, description and every slot's own size.
      // Example: description 16, no additional data, two slots of 40 each gives 80 + 0 + 16 + 80 =
      // 176.
      UInt32 size = 80;

      size += AddDataSize;
      size += DescriptionSize;

      //Добавляем размер для детей.
      for (int i = 0, count = slotList.Count; i < count; i++)
      {
        size += slotList[i].GetConfigSize();
      }

      return size;
    }

    public override UInt32 GetMaxAddDataSize()
    {
      // Uses the same 80 that GetConfigSize starts from as the part of the block already taken.
      int notUsed = 80;
      // The result is unsigned, so a limit no larger than 80 returns 0 rather than wrapping around
      // to a huge value.
      if (notUsed >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
      {
        return 0;
      }

      // For example, a limit of 1024 would leave 944 bytes for additional data.
      return (UInt32)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - notUsed);
    }

    [Category("Общие параметры элементов")]
    [DisplayName("Объём входов")]
    [Description("Объём входов в байтах (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS).")]
    [PropertyOrder(10)]
    public UInt32 InpSizeBytes
    {
      get
      {
        return inLengthBytes;
      }
      set
      {
        // Unlike the addressing setters, the size and offset setters only store the value, with no
        // equality check, ClearSyncConfigState or UpdateGui call.
        inLengthBytes = value;
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Смещение физического адреса для входов")]
    [Description("Смещение области входов устройства от физического адреса (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS).")]
    [PropertyOrder(10)]
    public UInt32 InpPhysOffset
    {
      get
      {
        return inPhysOffset;
      }
      set
      {
        inPhysOffset = value;
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Смещение входов в CPLCM")]
    [Description("Место в CPLCM, куда попадут значения входов, получаемые устройством.")]
    [PropertyOrder(11)]
    public UInt32 InpCplcmOffset
    {
      get
      {
        return inCplcmOffset;
      }
      set
      {
        inCplcmOffset = value;
      }
    }

    [Category("Общие параметры элементов")]
    [DisplayName("Объём выходов")]
    [Description("Объём выходов в байтах (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS).")]
    [PropertyOrder(20)]
    public UInt32 OutSizeBytes
    {
      get
      {
        return outLengthBytes;
      }
      set
      {
        outLengthBytes = value;
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Смещение физического адреса для выходов")]
    [Description("Смещение области выходов устройства от физического адреса (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS).")]
    [PropertyOrder(20)]
    public UInt32 OutPhysOffset
    {
      get
      {
        return outPhysOffset;
      }
      set
      {
        outPhysOffset = value;
      }
    }

    [Category("Параметры устройства")]
    [DisplayName("Смещение выходов в CPLCM")]
    [Description("Место в CPLCM, откуда устройство будет брать новые значения выходов.")]
    [PropertyOrder(21)]
    public UInt32 OutCplcmOffset
    {
      get
      {
        return outCplcmOffset;
      }
      set
      {
        outCplcmOffset = value;
      }
    }

    public override void Clear()
    {
      //Очищаем детей.
      for (int i = 0, count = slotList.Count; i < count; i++)
      {
        // Each slot is cleared before the list is emptied so its own children and state are
        // released first.
        slotList[i].Clear();
      }
      slotList.Clear();

      // Only the reserve words are reset; addresses, sizes, offsets, type and enable flag keep
      // their values.
      reserve1 = 0;
      reserve2 = 0;
      reserve3 = 0;
      reserve4 = 0;

      ClearSyncConfigState();
      UpdateGui();
    }

    public override void RemoveLastChild()
    {
      int count = slotList.Count;
      // An empty list returns without clearing sync state or redrawing.
      if (count <= 0)
      {
        return;
      }

      //Очищаем последний элемент, который удаляем.
      slotList[count - 1].Clear();
      slotList.RemoveAt(count - 1);

      ClearSyncConfigState();
      UpdateGui();
    }

    public override IConfigItem AddChild()
    {
      SoftPlcSlot sldt = null;
      try
      {
        // The new slot's index is the current count, so the first slot gets 0 and later ones
        // follow in order of addition.
        sldt = new SoftPlcSlot(this, (UInt32)slotList.Count);
        slotList.Add(sldt);
      }
      catch(System.Exception exc)
      {
        Logger.LogException(exc);
        sldt = null;
      }

      ClearSyncConfigState();
      UpdateGui();
      return sldt;
    }

    public override void RemoveChild(AbstractSoftPlcItem item)
    {
      // A non-slot item becomes null through the cast and nothing is removed. The removed slot is
      // not cleared here, unlike in RemoveLastChild.
      slotList.Remove(item as SoftPlcSlot);

      ClearSyncConfigState();
      UpdateGui();
    }

    public override void MoveDown(AbstractSoftPlcItem item)
    {
      int index = slotList.IndexOf(item as SoftPlcSlot);
      // The last slot returns early: with three slots, index 2 is greater than 3 - 2 = 1.
      if (index > slotList.Count - 2)
      {
        return;
      }

      //Меняем местами.
      SoftPlcSlot sldt = slotList[index];
      // Swaps the slot with its next neighbour, so it moves one position toward the end.
      slotList[index] = slotList[index + 1];
      slotList[index + 1] = sldt;

      ClearSyncConfigState();
      UpdateGui();
    }

    public override void MoveUp(AbstractSoftPlcItem item)
    {
      int index = slotList.IndexOf(item as SoftPlcSlot);
      // Catches both the first slot (index 0) and an item not in the list (IndexOf gives -1).
      if (index < 1)
      {
        return;
      }

      //Меняем местами.
      SoftPlcSlot sldt = slotList[index];
      slotList[index] = slotList[index - 1];
      slotList[index - 1] = sldt;

      ClearSyncConfigState();
      UpdateGui();
    }

    public override int GetChildCount()
    {
      return slotList.Count;
    }

    public SoftPlcSlot GetSlotAt(int index)
    {
      // Out-of-range or empty lookups return null instead of throwing, so callers must check the
      // result.
      if (slotList == null || slotList.Count <= 0 || index < 0 || index >= slotList.Count)
      {
        return null;
      }
      return slotList[index];
    }

    [Category("Резерв")]
    [DisplayName("Резервный параметр устройства 1")]
    [Description("Резервный параметр устройства 1, на случай надобности в будущем.")]
    [PropertyOrder(10)]
    public UInt32 Reserve1
    {
      get
      {
        return reserve1;
      }
      set
      {
        // Reserve setters store the value directly without notifying the GUI.
        reserve1 = value;
      }
    }

    [Category("Резерв")]
    [DisplayName("Резервный параметр устройства 2")]
    [Description("Резервный параметр устройства 2, на случай надобности в будущем.")]
    [PropertyOrder(11)]
    public UInt32 Reserve2
    {
      get
      {
        return reserve2;
      }
      set
      {
        reserve2 = value;
      }
    }

    [Category("Резерв")]
    [DisplayName("Резервный параметр устройства 3")]
    [Description("Резервный параметр устройства 3, на случай надобности в будущем.")]
    [PropertyOrder(12)]
    public UInt32 Reserve3
    {
      get
      {
        return reserve3;
      }
      set
      {
        reserve3 = value;
      }
    }

    [Category("Резерв")]
    [DisplayName("Резервный параметр устройства 4")]
    [Description("Резервный параметр устройства 4, на случай надобности в будущем.")]
    [PropertyOrder(13)]
    public UInt32 Reserve4
    {
      get
      {
        return reserve4;
      }
      set
      {
        reserve4 = value;
      }
    }

  }//public class SoftPlcDevice : AbstractSoftPlcItem

}
