using System;
using System.ComponentModel;

using EvvaVo;

namespace SoftPlcDeviceConfirurator
{
	/// <summary>
	/// Абстрактный класс элемента конфигурации устройства ПЛК
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public abstract class AbstractSoftPlcItem : IConfigItem
	{
		/// <summary>
		/// Тип элемента конфигурации.
		/// </summary>
		protected CfgNodeType configType;
		/// <summary>
		/// Дополнительные бинарные данные устройства ПЛК 
		/// (используются для последующей реализации модулей расширения, специфичных для устройства ПЛК, или параметрических устройств, когда необходимо обеспечить распространение параметров устройства по всем его экземплярам одномоментно и т.д. (т.е. содержимое устройства в этом случае может частично храниться централизованно).
		/// </summary>
		protected byte[] addData;
		/// <summary>
		/// Описание устройства ПЛК.
		/// </summary>
		protected byte[] descr;
		public static readonly int SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C = 1024;
		/// <summary>
		/// Число бит в байте.
		/// </summary>
		public static readonly int BITS_IN_BYTE_C = 8;

		/// <summary>
		/// Опрашивает размер конфигурации.
		/// </summary>
		/// <returns>Размер конфигурации.</returns>
		public abstract uint GetConfigSize();

		/// <summary>
		/// любой класс, наследующий данный, должен указывать, какой максимальный размер (в байтах) занимает сериализованная версия дополнительных бинарных данных.
		/// </summary>
		public abstract uint GetMaxAddDataSize();

		/// <summary>
		/// Получает тип конфигурации
		/// </summary>
		[Category("Общие параметры элементов"), 
		DisplayName("Тип элемента"),
		Description("Тип элемента конфигурации (слот, устройство, конфигурация в целом)."),
		PropertyOrder(1)]
		public CfgNodeType ConfigType
		{
			get
			{
				return configType;
			}
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="cfgType">Тип элемента конфигурации.</param>
		public AbstractSoftPlcItem(CfgNodeType cfgType)
		{
			configType = cfgType;
		}

		/// <summary>
		/// Очищает данные элемента.
		/// </summary>
		public virtual void Clear()
		{
			addData = null;
			descr = null;
			ClearSyncConfigState();
			UpdateGui();
		}

		/// <summary>
		/// Получает или устанавливает необходимый объём входов (в байтах).
		/// Минимальным объектом выделения является слот.
		/// </summary>
		[Category("Общие параметры элементов"), 
		DisplayName("Объём входов"), 
		Description("Объём входов в байтах."),
		PropertyOrder(10)]
		public virtual uint InpSizeBytes 
        {
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Получает или устанавливает необходимый объём выходов (в байтах).
		/// Минимальным объектом выделения является слот.
		/// </summary>
		[Category("Общие параметры элементов"), 
		DisplayName("Объём выходов"), 
		Description("Объём выходов в байтах."),
		PropertyOrder(20)]
		public virtual uint OutSizeBytes 
        {
			get
			{
				return 0;
			}
		}

		/// <summary>
		/// Получает остаток памяти для описания, байт. Вычисляется по доступной памяти минус уже занятую из-за добавленных данных.
		/// </summary>
		[Category("Общие параметры элементов"), 
		DisplayName("Остаток памяти для описания, байт"),
		Description("Остаток памяти для описания, байт (строка описания может быть увеличена за счёт уменьшения размера дополнительных данных)."),
		PropertyOrder(5)]
		public virtual int FreeExtraDataSize	
        {
			get
			{
				// Descriptions and extra data share one byte budget, so this is what is left for
				// either one. Example: a limit of 1024 with a 100-byte description leaves 924.
				return (int)(GetMaxAddDataSize() - DescriptionSize);
			}
		}

		/// <summary>
		/// Получает или задаёт дополнительные данные.
		/// </summary>
		[Category("Прочее"), 
		 DisplayName("Дополнительные данные"),
		 Description("Дополнительные данные элемента конфигурации в бинарном виде (увеличение длины дополнительных данных приводит к уменьшению допустимой длины описания)."),
		 PropertyOrder(1)]
		public virtual byte[] AddData
		{
			get
			{
				return addData;
			}
			set
			{
				try
				{
					// This compares array references, not contents, so an equal copy still counts
					// as a change.
					if (object.Equals(value, addData))
					{
						return;
					}
					if (value == null)
					{
						addData = null;
						ClearSyncConfigState();
						return;
					}
					else
					{
						// The length check uses int, so a description larger than the limit gives
						// a negative room and every non-null array is turned away.
						if (value.Length > (int)(GetMaxAddDataSize() - DescriptionSize))
						{
							// An array that does not fit is dropped without notice and the current
							// data stays as it was.
							return;
						}
						addData = value;
						ClearSyncConfigState();
					}
				}
				catch
				{
					// On any failure the extra data is cleared rather than left half set.
					addData = null;
					ClearSyncConfigState();
				}
				UpdateGui();
			}
		}

		/// <summary>
		/// Получает или задаёт размер дополнительных данных.
		/// </summary>
		[Category("Прочее"), 
		 DisplayName("Размер дополнительных данных, байт"),
		 Description("Текущий размер дополнительных бинарных данных элемента конфигурации в байтах."),
		 PropertyOrder(2)]
		public virtual uint AddDataSize
        {
			get
			{
				if (addData == null)
				{
					return 0;
				}
				return (uint)addData.Length;
			}
			set
			{
				// Values above int.MaxValue wrap to negative here and then become 0 at the floor
				// below.
				int value_i32 = (int)value;
				if (value_i32 > (int)(GetMaxAddDataSize() - DescriptionSize))
				{
					// The size is clamped to the room the description leaves. Example: a limit of
					// 1024 with a 24-byte description caps it at 1000.
					value_i32 = (int)(GetMaxAddDataSize() - DescriptionSize);
				}
				if (value_i32 < 0)
				{
					value_i32 = 0;
				}
				int old_size = 0;
				if (addData != null)
				{
					old_size = addData.Length;
				}
				if (value_i32 == old_size)
				{
					return;
				}
				// A size of 0 is stored as null, which keeps AddDataSize and the null checks in
				// step.
				if (value_i32 == 0)
				{
					addData = null;
					ClearSyncConfigState();
					UpdateGui();
					return;
				}
				if (addData == null)
				{
					addData = new byte[value_i32];
					ClearSyncConfigState();
					UpdateGui();
					return;
				}
				byte[] new_array = new byte[value_i32];
				// Growing keeps the old bytes and pads with zeros; shrinking keeps only the
				// leading bytes.
				if (value_i32 >= old_size)
				{
					Array.Copy(addData, new_array, old_size);
				}
				else
				{
					Array.Copy(addData, new_array, value_i32);
				}
				addData = new_array;
				ClearSyncConfigState();
				UpdateGui();
			}
		}


		/// <summary>
		/// Устанавливает описание устройства ПЛК из бинарного вида (utf8). После установки очищает состояние конфигурации устройства.
		/// </summary>
		/// <param name="data">Массив с бинарными данными.</param>
		/// <param name="offset">Смещение в массиве.</param>
		/// <param name="size_in_bytes">Размер описания в байтах.</param>
		/// <returns>true - если установилось; false - в случае неудачи.</returns>
		public virtual bool SetDescription(byte[] data, int offset, uint size_in_bytes)
		{
			// The bounds check is done in long because a uint is added to an int, so a large size
			// cannot wrap past the test.
			if (data == null || offset < 0 || data.Length < offset + size_in_bytes)
			{
				return false;
			}
			// The description may use only what the extra data leaves free.
			int av_size = (int)(GetMaxAddDataSize() - AddDataSize);
			if (size_in_bytes > av_size)
			{
				return false;
			}
			// Unlike the Description setter, this neither marks the config as modified nor
			// refreshes the GUI.
			if (size_in_bytes == 0)
			{
				descr = null;
				return true;
			}
			try
			{
				descr = new byte[size_in_bytes];
				Array.Copy(data, offset, descr, 0, size_in_bytes);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Получает или задаёт описание (utf8).
		/// </summary>
		[Category("Общие параметры элементов"), 
		 DisplayName("Описание элемента"),
		 Description("Пользовательское описание элемента конфигурации (увеличение длины описания приводит к уменьшению допустимой длины дополнительных данных)."),
		 PropertyOrder(3)]
		public virtual string Description
		{
			get
			{
				try
				{
					// An empty description reads back as an empty string, never as null.
					if (descr == null || DescriptionSize <= 0)
					{
						return "";
					}
					return TextUtilites.GetUnicodeString(descr);
				}
				catch
				{
					return "";
				}
			}
			set
			{
				try
				{
					string curr_str = Description;
					// A null value throws in CompareTo or GetBytes, and the catch below then
					// clears the description.
					if (curr_str.CompareTo(value) == 0)
					{
						return;
					}
					// The text is stored as UTF-16, so each character takes two bytes or more out
					// of the shared budget.
					byte[] new_descr = System.Text.Encoding.Unicode.GetBytes(value);
					if (new_descr.Length == 0)
					{
						// Clearing marks the config as modified only when there was text before.
						// This path returns before UpdateGui.
						if (DescriptionSize > 0)
						{
							ClearSyncConfigState();
						}
						descr = null;
						return;
					}
					else
					{
						int add_size = (int)AddDataSize;
						// Text that does not fit is ignored and the old description stays.
						if ((GetMaxAddDataSize() - add_size) < new_descr.Length)
						{
							return;
						}
						descr = new_descr;
						ClearSyncConfigState();
					}
				}
				catch
				{
					descr = null;
					ClearSyncConfigState();
				}
				UpdateGui();
			}
		}

		/// <summary>
		/// Получает описание.
		/// </summary>
		public virtual byte[] GetDescriptionData()
		{
			return descr;
		}

		/// <summary>
		/// Размер описания в байтах.
		/// </summary>
		[Category("Общие параметры элементов"), 
		 DisplayName("Размер описания, байт"),
		 Description("Текущий размер пользовательского описания элемента конфигурации в байтах."),
		 PropertyOrder(4)]
		public virtual uint DescriptionSize
		{
			get
			{
				if (descr == null)
				{
					return 0;
				}
				return (uint)descr.Length;
			}
		}

		/// <summary>
		/// Получает информацию об элементе конфигурации.
		/// </summary>
		public virtual string GetInfo()
		{
			return configType.ToString();
		}

		/// <summary>
		/// Опрашивает кол-во потомков в структуре конфигурации.
		/// </summary>
		public virtual int GetChildCount()
		{
			return 0;
		}

		/// <summary>
		/// Получает конфигурацию-предка.
		/// </summary>
		public virtual SoftPlcConfig GetConfig()
		{
			return null;
		}

		/// <summary>
		/// Удаляет последний потомок.
		/// </summary>
		public virtual void RemoveLastChild()
		{
		}

		/// <summary>
		/// Добавляет потомока.
		/// </summary>
		public virtual IConfigItem AddChild()
		{
			return null;
		}

		/// <summary>
		/// Удаляет потомков.
		/// </summary>
		public virtual void RemoveChild(AbstractSoftPlcItem item)
		{
		}

		/// <summary>
		/// Перемещает потомка вверх.
		/// </summary>
		public virtual void MoveUp(AbstractSoftPlcItem item)
		{
		}

		/// <summary>
		/// Перемещает потомка вниз.
		/// </summary>
		public virtual void MoveDown(AbstractSoftPlcItem item)
		{
		}

		/// <summary>
		/// При изменении любого свойства конфигурации обязательно вызываем эту функцию, чтобы пометить, что состояние загруженной конфигурации изменилось.
		/// </summary>
		protected virtual void ClearSyncConfigState()
		{
			// An item with no parent config has no sync state to reset, so the call does nothing.
			SoftPlcConfig config = GetConfig();
			if (config == null)
			{
				return;
			}
			config.SetConfigState(CfgState.Edit);
		}


		protected virtual void UpdateGui()
		{
		}

		/// <summary>
		/// Получает 32- или 64-битное значение в виде строки в шестнадцатеричном формате.
		/// </summary>
		/// <param name="uint32_prop">32-битное значение.</param>
		/// <returns>Строка в шестнадцатеричном формате.</returns>
		public virtual string GetHexPropValue(uint uint32_prop)
		{
			return uint32_prop.ToString("X");
		}

		public virtual string GetHexPropValue(ulong uint64_prop)
		{
			return uint64_prop.ToString("X");
		}

		/// <summary>
		/// Устанавливает значение свойства.
		/// </summary>
		/// <param name="value">Значение в виде строки в шестнадцатеричном формате.</param>
		/// <param name="uint64_prop">Свойство.</param>
		/// <returns>true - если установилось; false - в случае неудачи.</returns>
		public virtual bool SetHexPropValue(string value, ref ulong uint64_prop)
		{
			ulong new_value = 0;
			// HexNumber accepts only hex digits, with no "0x" prefix. Parsing uses invariant
			// culture.
			if (!ulong.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out new_value))
			{
				return false;
			}
			// An unchanged value returns true without marking the config as modified.
			if (uint64_prop == new_value)
			{
				return true;
			}
			uint64_prop = new_value;
			ClearSyncConfigState();
			UpdateGui();
			return true;
		}

		/// <summary>
		/// Устанавливает значение свойства.
		/// </summary>
		/// <param name="value">Значение в виде строки в шестнадцатеричном формате.</param>
		/// <param name="uint32_prop">Свойство.</param>
		/// <returns>true - если установилось; false - в случае неудачи.</returns>
		public virtual bool SetHexPropValue(string value, ref uint uint32_prop)
		{
			uint new_value = 0;
			// Hex text longer than 8 digits fails here as an overflow instead of being cut short.
			if (!uint.TryParse(value, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out new_value))
			{
				return false;
			}
			if (uint32_prop == new_value)
			{
				return true;
			}
			uint32_prop = new_value;
			ClearSyncConfigState();
			UpdateGui();
			return true;
		}
	}
}
