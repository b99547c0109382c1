using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using EvvaVo;
using System.Text.RegularExpressions;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Interface class for a tool container. Note that if the typeconverter and editor attributes are used here
	/// an appropriate dialog will be provided in the property manager.
	/// </summary>
	[TypeConverter(typeof(EvvaVo.PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class ToolContainerHandler
	{
		/// <summary>
		/// Owner tool container table handler
		/// </summary>
		public ToolContainerTableHandler _ToolContainerHandler;
		/// <summary>
		/// Container index in tool container table
		/// </summary>
		public int table_index = -1;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="tableHandler"></param>
		/// <param name="index"></param>
		public ToolContainerHandler(ToolContainerTableHandler tableHandler, int index)
		{
			// Store
			this.table_index = index;
			// Keeps only the owner and index; all properties read the owner's current table.
			this._ToolContainerHandler = tableHandler;
		}
		/// <summary>
		/// Property for container index (load order)
		/// </summary>
		[DisplayName("Индекс")]
        [Description("Индекс контейнера")]
		[ReadOnly(true)]
		[PropertyOrder(1)]
		public int Index
		{
			get
			{
				// Shown 1-based, the same numbering the Links text uses; table_index 0 shows as 1.
				return(this.table_index+1);
			}
		}
		/// <summary>
		/// Property for container name
		/// </summary>
		[DisplayName("Имя")]
        [Description("Имя контейнера")]
		[PropertyOrder(2)]
		public string Name
		{
			get
			{
				if(this._ToolContainerHandler._table.Containers[this.table_index].name == null)
				{
					return("");
				}
				else
				{
					return(TextUtilites.GetUnicodeString(this._ToolContainerHandler._table.Containers[this.table_index].name));
				}
			}
			// The wipe runs before the null test, so null clears the name to all zeros.
			set
			{
				int count;
				// Wipe first
				for(int index=0;index<30;index++)
				{
					this._ToolContainerHandler._table.Containers[this.table_index].name[index] = (byte)0;
				}
				// Check that it isn't null
				if(value != null)
				{
					// Convert to bytes (Unicode)
					byte [] conv_str = System.Text.Encoding.Unicode.GetBytes(value);
					// Count up to a max of the max length of the array - 2 for NULL terminator and at least one spare
					if(conv_str == null)
					{
						return;
					}
					count = conv_str.Length;
					// Same 28-byte limit as tool names: at most 14 UTF-16 characters, leaving a
					// two-byte zero terminator.
					if(count >= 30)
					{
						count = 28;
					}
					// Copy in
					Array.Copy( conv_str, this._ToolContainerHandler._table.Containers[this.table_index].name, count );
				}
			}
		}
		/// <summary>
		/// Property for container type.
		/// </summary>
		[DisplayName("Тип")]
        [Description("Тип контейнера")]
		[TypeConverter(typeof(EnumTypeConverter))]
		[PropertyOrder(3)]
		public ToolContainerType Type
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].cont_def.type );
			}
			// The new definition is rejected if any container, this one included, already has it;
			// NONE is always accepted because FindContainer never matches it.
			set
			{
				// Can't have two of the same
				ToolContainerDef_t temp = this._ToolContainerHandler._table.Containers[this.table_index].cont_def;
				// Set
				temp.type = value;
				// Check
				if(this._ToolContainerHandler.FindContainer( temp ) >= 0)
				{
					return;
				}
				// Okay to set
				this._ToolContainerHandler._table.Containers[this.table_index].cont_def = temp;
			}
		}
		/// <summary>
		/// Property for container order number
		/// </summary>
		[DisplayName("Номер")]
        [Description("Логический номер контейнера")]
		[TypeConverter(typeof(UIntCheckConverter))]
		[PropertyOrder(4)]
		public byte Number
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].cont_def.number );
			}
			// Same duplicate check as Type, applied to the number together with the current type.
			set
			{
				// Can't have two of the same
				ToolContainerDef_t temp = this._ToolContainerHandler._table.Containers[this.table_index].cont_def;
				// Set
				temp.number = value;
				// Check
				if(this._ToolContainerHandler.FindContainer( temp ) >= 0)
				{
					return;
				}
				// Okay to set
				this._ToolContainerHandler._table.Containers[this.table_index].cont_def = temp;
			}
		}
		/// <summary>
		/// Property for magazine type
		/// </summary>
		[DisplayName("Тип магазина")]
        [Description("Тип (для магазина)")]
		[TypeConverter(typeof(EnumTypeConverter))]
		[PropertyOrder(5)]
		public ToolMagazineType MagType
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].mag_type );
			}
			set
			{
				this._ToolContainerHandler._table.Containers[this.table_index].mag_type = value;
			}
		}
		/// <summary>
		/// Property for tool position count
		/// </summary>
		[DisplayName("Ёмкость")]
        [Description("Количество позиций в контейнере")]
		[TypeConverter(typeof(UIntCheckConverter))]
		[PropertyOrder(6)]
		public UInt16 Capacity
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].capacity );
			}
			// Accepted only if at most 128 and above the last occupied index; a tool at zero-based
			// position 5 needs a capacity of 6 or more.
			set
			{
				// Can't be bigger than max limit, or smaller than tool count
				if((value <= 128)&&(value > this.GetLastToolIndex()))
				{
					this._ToolContainerHandler._table.Containers[this.table_index].capacity = value;
				}
				// Change limitation
				if(this._ToolContainerHandler._table.Containers[this.table_index].cont_def.type == ToolContainerType.Spindel)
				{
					// For a spindle this runs after the check above, so the capacity always ends
					// as 1 whatever value was given.
					this._ToolContainerHandler._table.Containers[this.table_index].capacity = 1;
				}
			}
		}
		/// <summary>
		/// Property for change mode
		/// </summary>
		[DisplayName("Способ смены")]
        [Description("Способ смены инструмента")]
		[TypeConverter(typeof(EnumTypeConverter))]
		[PropertyOrder(7)]
		public ToolChangeMode ChangeMode
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].change_mode );
			}
			set
			{
				this._ToolContainerHandler._table.Containers[this.table_index].change_mode = value;
			}
		}
		/// <summary>
		/// Property for wear calc target
		/// </summary>
		[DisplayName("Режим расчета износа")]
        [Description("Режим расчета износа")]
		[TypeConverter(typeof(EnumTypeConverter))]
		[PropertyOrder(8)]
		public WearCalcTarget WearTarget
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].wear_calc );
			}
			set
			{
				this._ToolContainerHandler._table.Containers[this.table_index].wear_calc = value;
			}
		}
		/// <summary>
		/// Property for drive num
		/// </summary>
		[DisplayName("Номер привода")]
        [Description("Номер привода")]
		[TypeConverter(typeof(UIntCheckConverter))]
		[PropertyOrder(9)]
		public byte DriveNum
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].drive_num );
			}
			set
			{
				// 0 to 32 is stored; larger values are ignored.
				if(value <= 32)
				this._ToolContainerHandler._table.Containers[this.table_index].drive_num = value;
			}
		}
		/// <summary>
		/// Property for chan num
		/// </summary>
		[DisplayName("Номер канала")]
        [Description("Номер канала")]
		[TypeConverter(typeof(UIntCheckConverter))]
		[PropertyOrder(10)]
		public byte ChanNum
		{
			get
			{
				return( this._ToolContainerHandler._table.Containers[this.table_index].chan_num );
			}
			set
			{
				// 0 to 8 is stored; larger values are ignored.
				if(value <= 8)
				this._ToolContainerHandler._table.Containers[this.table_index].chan_num = value;
			}
		}
		/// <summary>
		/// Property for linked containers (containers related to this one)
		/// </summary>
		[DisplayName("Связанные контейнеры")]
        [Description("Связанные контейнеры")]
		[PropertyOrder(11)]
		public string Links
		{
			// reserve_i1 is a bitmask of linked containers, where bit n means container n+1. A
			// value of 0b101 reads as "1,3".
			get
			{
				int num;
				int bitpos;
				string rv;
				
				// Get the value
				num = this._ToolContainerHandler._table.Containers[this.table_index].reserve_i1;
				// Loop for up to 16 containers and see if they correspond bit for index at 1 (the current one is not listed)
				rv = "";
				for(int index=0;index<16;index++)
				{
					// 1-offset
					bitpos = index+1;
					// Check
					if((num & (1<<index)) != 0)
					{
						// If we already have characters (numbers) separate with a ,
						if(rv.Length > 0)
						{
							rv += ",";
						}
						rv += bitpos.ToString();
					}
				}
				return(rv);
			}
			// null leaves num at 0, which clears every link to and from this container.
			set
			{
				string text;
				MatchCollection matches;
				int num=0;
				int entry;
				// Convert, remove space
				if(value != null)
				{
					text = TxtParser.RemoveSpaces(value);
					// Check valid by comparing to regex
					Regex rx = new Regex("[0-9]+(,[0-9]+)*");
					if (!rx.IsMatch(text))
					{
						return;
					}
					// Now go through all numbers and ensure in range 1-16 (1-offset)
					matches = Regex.Matches(text, "[0-9]+");
					foreach (Match m in matches)
					{
						entry = int.Parse(m.Value);
						// Any number outside 1 to 16 aborts the whole edit; "2,5" gives num 0x12.
						if((entry > 0)&&(entry <= 16))
						{
							// Okay at this point we know it is valid, so OR it in
							num |= (1<<(entry-1));
						}
						else
						{
							// Abort invalid range
							return;
						}
					}
				}
				// Check if the bit we are setting is this container (bad config!!) - we can't be linked with ourselves
				if((num & (1<<(table_index))) != 0)
				{
					// A list naming this container itself is rejected and nothing changes.
					return;
				}
				// Okay at this poin we have decoded everything, we can store, but first we need to check that all items in the list
				// have the current bit saying they belong to them

				int count = 16;
				// The cap keeps 1<<index inside a 32-bit int; with 16 containers it has no effect.
				if (count > 31)
				{
					// 31 BITS
					count = 31;
				}
				// Keeps links symmetric: each listed container gains this container's bit and
				// every other one loses it.
				for (int index = 0; index < count; index++)
				{
					// Check for present (starting with LSB)
					if((num & (1<<index)) != 0)
					{
						this._ToolContainerHandler._table.Containers[index].reserve_i1 |= (1 << table_index);
					}
					else
					{
						// Set bit to zero
						this._ToolContainerHandler._table.Containers[index].reserve_i1 &= ~(1 << table_index);
					}
				}
				// Store current container
				this._ToolContainerHandler._table.Containers[this.table_index].reserve_i1 = num;
			}
		}
		/// <summary>
		/// Override to string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Blank for grid
			return("");
		}
		/// <summary>
		/// Internal helper for determining the largest index of a tool in the container
		/// Returns index, zero based!!!
		/// </summary>
		/// <returns></returns>
		private int GetLastToolIndex()
		{
			// Returns -1 when no tool is in this container or its type is NONE, so any capacity
			// passes in that case.
			int index;
			int highest_index = -1;
			// A tool at position 7 with a position count of 2 returns 8; counts of 1 or 3 add
			// nothing.
			int highest_pos_count = 1;

			// _tools must hold at least 256 tools. Only the tool at the highest position counts;
			// ties keep the first one found.
			for(index=0;index<256;index++)
			{
				if( this._ToolContainerHandler._tools.Tools[index].tool_container.IsEqualTo( this._ToolContainerHandler._table.Containers[this.table_index].cont_def )
					&& (this._ToolContainerHandler._table.Containers[this.table_index].cont_def.type != ToolContainerType.Null) )
				{
					// It's in the right container, check highest position
					if(_ToolContainerHandler._tools.Tools[index].tool_cont_index > highest_index)
					{
						highest_index = this._ToolContainerHandler._tools.Tools[index].tool_cont_index;
						highest_pos_count = this._ToolContainerHandler._tools.Tools[index].tool_pos_count;
					}

				}
			}// End for
			// Guard check
			if(highest_pos_count == 0)
			{
				// Without this, (0-1)%2 is -1 in C#, which would lower the result by one.
				highest_pos_count = 1;
			}
			// Return the corrected value with the count added for spindle tools
			return (highest_index+((highest_pos_count-1)%2));
		}
	}
}
