using System;
using System.ComponentModel;
using System.Text;

using EvvaVo;


namespace DravoTra
{
	/// <summary>
	/// Базовый класс для элементов конфигурации MCommands.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public abstract class AbstractMCommConfigItem : IConfigItem
	{
		protected ConfigNodeType configType;	// тип

		protected byte[] addData;
		protected byte[] descr;							// описание


		/// <summary>
		/// Максимальный размер в байтах для соответствующего типа.
		/// </summary>
		public abstract uint GetConfigSize();

		/// <summary>
		/// Максимальный размер описания и доп данных в байтах для соответствующего типа.
		/// </summary>
		public abstract uint GetMaxAddDataSize();


		/// <summary>
		/// Тип конфигурации.
		/// </summary>
		[Category("Общие параметры элементов")]
		[DisplayName("Тип элемента")]
		[Description("Тип элемента конфигурации (М_функция, Канал, Конфигурация в целом).")]
		[PropertyOrder(1)]
		public ConfigNodeType ConfigType
		{
			get
			{
				return configType;
			}
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="cfgType"> Тип конфигурации.</param>
		public AbstractMCommConfigItem(ConfigNodeType cfgType)
		{
			configType = cfgType;
		}

		/// <summary>
		/// Очищает.
		/// </summary>
		public virtual void Clear()
		{
			addData = null;
			descr = null;
			ClearSyncConfigState();
		}

		/// <summary>
		/// Доп. данные в бинарном формате.
		/// </summary>
		[Category("Прочее")]
		[DisplayName("Дополнительные данные")]
		[Description("Дополнительные данные элемента конфигурации в бинарном виде (увеличение длины дополнительных данных приводит к уменьшению допустимой длины описания).")]
		[PropertyOrder(1)]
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
					// Assigning equal content is a no-op, so the configuration is not marked
					// unsynchronised by a redundant edit.
					if (LabObjUtilites.ArrayEquals(value, addData))
					{
						return;
					}
					if (value == null)
					{
						addData = null;
						ClearSyncConfigState();
						return;
					}
					// A value too long for the space left beside the description is ignored
					// silently, with no exception and no state change.
					if (value.Length > (int)(GetMaxAddDataSize() - DescriptionSize))
					{
						return;
					}
					addData = value;
					ClearSyncConfigState();
				}
				catch (Exception ex)
				{
					Logger.LogException(ex);
					addData = null;
					ClearSyncConfigState();
				}
			}
		}

		/// <summary>
		/// Размер доп. данных.
		/// </summary>
		[Category("Прочее")]
		[DisplayName("Размер дополнительных данных, байт")]
		[Description("Текущий размер дополнительных бинарных данных элемента конфигурации в байтах.")]
		[PropertyOrder(2)]
		public virtual uint AddDataSize
		{
			get
			{
				if (addData == null)
					return 0;
				return (uint)addData.Length;
			}
			set
			{
				int val = (int)value;
				// The cap is GetMaxAddDataSize minus the current description size, so description
				// and extra data share one budget; e.g. max 100 with a 40-byte description allows
				// at most 60 bytes here.
				if (val > (int)(GetMaxAddDataSize() - DescriptionSize))
				{
					val = (int)(GetMaxAddDataSize() - DescriptionSize);
				}
				// A negative value arises when the uint argument exceeds int.MaxValue and wraps on
				// the cast; it is treated as zero.
				if (val < 0)
				{
					val = 0;
				}
				int oldDataSize = 0;
				if (addData != null)
				{
					oldDataSize = addData.Length;
				}
				if (val == oldDataSize)
				{
					return;
				}
				// Zero length is stored as null rather than an empty array, matching the AddData
				// setter and Clear.
				if (val == 0)
				{
					addData = null;
					ClearSyncConfigState();
					return;
				}
				if (addData == null)
				{
					addData = new byte[val];
					ClearSyncConfigState();
					return;
				}
				// Resizing keeps the leading bytes: growing pads with zeros, shrinking truncates
				// to the new length.
				byte[] newData = new byte[val];
				if (val >= oldDataSize)
				{
					Array.Copy(addData, newData, oldDataSize);
				}
				else
				{
					Array.Copy(addData, newData, val);
				}
				addData = newData;
				ClearSyncConfigState();
			}
		}

		/// <summary>
		/// Устанавливает описание и дополнительные данные.
		/// </summary>
		/// <param name="data">Данные, где хранится описание и доп. информация.</param>
		/// <param name="offset">Смещение, с которого хранится описание и доп. информация в data.</param>
		/// <param name="size_in_bytes">Размер описания и доп. информации в байтах.</param>
		public virtual bool SetDescription(byte[] data, int offset, uint size_in_bytes)
		{
			// The sum offset + size_in_bytes is computed as long, so a large size cannot wrap and
			// slip past the bounds check.
			if (data == null || offset < 0 || data.Length < offset + size_in_bytes)
				return false;
			// The description may use only what the extra data leaves of the shared budget;
			// anything larger is refused with false.
			int val = (int)(GetMaxAddDataSize() - AddDataSize);
			if (size_in_bytes > val)
			{
				return false;
			}
			// Unlike the Description setter, this path never calls ClearSyncConfigState, so
			// loading data does not mark the configuration as changed.
			if (size_in_bytes == 0)
			{
				descr = null;
				return true;
			}

			try
			{
				descr = new byte[size_in_bytes];
				Array.Copy(data, offset, descr, 0, (int)size_in_bytes);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Описание элемента конфигурации.
		/// </summary>
		[Category("Общие параметры элементов")]
		[DisplayName("Описание элемента")]
		[Description("Пользовательское описание элемента конфигурации (увеличение длины описания приводит к уменьшению допустимой длины дополнительных данных).")]
		[PropertyOrder(3)]
		public virtual string Description
		{
			get
			{
				try
				{
					if (descr == null || DescriptionSize <= 0)
					{
						return "";
					}

					return TextUtilites.GetUnicodeString(descr);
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
					// The comparison goes through the getter, so a null or empty stored
					// description equals an empty input and changes nothing.
					if (Description.CompareTo(value) == 0)
					{
						return;
					}
					// Stored as UTF-16, so every character costs two bytes of the shared budget;
					// e.g. a 10-character text takes 20 bytes.
					byte[] newDescr = Encoding.Unicode.GetBytes(value);
					if (newDescr.Length == 0)
					{
						// The state is cleared only if a description actually existed, so clearing
						// an already empty one does not mark a change.
						if (DescriptionSize > 0)
						{
							ClearSyncConfigState();
						}
						descr = null;
						return;
					}
					// A description that does not fit beside the current extra data is dropped
					// silently and the old one kept.
					if ((int)(GetMaxAddDataSize() - AddDataSize) < newDescr.Length)
					{
						return;
					}
					descr = newDescr;
					ClearSyncConfigState();
				}
				catch (Exception ex)
				{
					// On any failure the description is discarded and the configuration is marked
					// unsynchronised rather than left half-updated.
					Logger.LogException(ex);
					descr = null;
					ClearSyncConfigState();
				}
			}
		}

		/// <summary>
		/// Данные описания.
		/// </summary>
		public virtual byte[] GetDescriptionData()
		{
			return descr;
		}
		/// <summary>
		/// Размер описания.
		/// </summary>
		[Category("Общие параметры элементов")]
		[DisplayName("Размер описания, байт")]
		[Description("Текущий размер пользовательского описания элемента конфигурации в байтах.")]
		[PropertyOrder(4)]
		public virtual uint DescriptionSize
		{
			get
			{
				if (descr == null)
					return 0;
				return (uint)descr.Length;
			}
		}
		/// <summary>
		/// Возвращает информацию о данном элементе в виде строки.
		/// </summary>
		public virtual string GetInfo()
		{
			return configType.ToString();
		}

		/// <summary>
		/// Возвращает число дочерних узлов.
		/// </summary>
		public virtual int GetChildCount()
		{
			return 0;
		}

		/// <summary>
		/// Возвращает ссылку на конфигурацию.
		/// </summary>
		public virtual MCommandsConfig GetConfig()
		{
			return null;
		}

		/// <summary>
		/// Удаление дочерних узлов.
		/// </summary>
		/// <param name="index">Индекс удаляемого узла.</param>
		public virtual void RemoveChild(int index)
		{
		}
		/// <summary>
		/// Создает дочерний узел.
		/// </summary>
		/// <returns>Новый созданный дочерний узел.</returns>
		public virtual IConfigItem AddChild()
		{
			return null;
		}

		/// <summary>
		/// Клонирует выделенный канал
		/// </summary>
		/// <param name="i">Индекс в списке дочерних узлов.</param>
		/// <returns>Клонированный дочерний узел.</returns>
		public virtual IConfigItem CloneChannel(int i)
		{
			return null;
		}

		/// <summary>
		/// Вставка параметра М-команды
		/// </summary>
		/// <param name="i">Индекс в списке дочерних узлов - М-команд.</param>
		/// <returns>Вставленный дочерний узел.</returns>
		public virtual IConfigItem PasteMcommand(int i)
		{
			return null;
		}
		/// <summary>
		/// Скопирует выделенную М-команду.
		/// </summary>
		/// <param name="c">Индекс в списке дочерних узлов - каналов.</param>
		/// <param name="m">Индекс в списке дочерних узлов - М-команд.</param>
		/// <returns>Скопированный дочерний узел.</returns>
		public virtual IConfigItem CopyMcommand(int c, int m)
		{
			return null;
		}

		/// <summary>
		/// Очищает состояние синхронизации конфигурации.
		/// </summary>
		protected virtual void ClearSyncConfigState()
		{
			MCommandsConfig cfg = GetConfig();
			if (cfg == null)
				return;
			cfg.SetConfigState(ConfigState.Edit);
		}
		public static readonly int SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C = 1024;
		public static readonly int BITS_IN_BYTE_C = 8;
	}
}
