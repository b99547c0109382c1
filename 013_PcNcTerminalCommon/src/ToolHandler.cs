using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using EvvaVo;
using PcNcTerminalCommon;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Interface class for a tool. Note that if the typeconverter and editor attributes are used here
	/// an appropriate dialog will be provided in the property manager.
	/// </summary>
	[TypeConverter(typeof(EvvaVo.PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class ToolHandler
	{
		/// <summary>
		/// Owner tool table handler
		/// </summary>
		public ToolTableHandler _ToolTableHandler;
		/// <summary>
		/// Tool index in tool table
		/// </summary>
		public int tool_index = -1;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="toolTableHandler"></param>
		/// <param name="index"></param>
		public ToolHandler(ToolTableHandler toolTableHandler, int index)
		{
			// Store
			this.tool_index = index;
			// Properties index the owner's tool table on every access; nothing is cached here.
			this._ToolTableHandler = toolTableHandler;
		}
		
		/// <summary>
		/// Property for tool type
		/// </summary>
		[DisplayName("Группа инструмента")]
		[Description("Группа, которой принадлежит инструмент (тип инструмента)")]
		[TypeConverter(typeof(EnumTypeConverter))]
		[Editor(typeof(ToolGroupEditor),typeof(System.Drawing.Design.UITypeEditor))]
		[PropertyOrder(1)]
		public ToolGroupType ToolGroup
		{
			// Edited through ToolGroupEditor in the property grid.
			get
			{
				return( this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_group);
			}
			set
			{
				this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_group = value;
			}
		}
		/// <summary>
		/// Property for tool name
		/// </summary>
		[DisplayName("Название инструмента")]
		[Description("Название инструмента")]
		[PropertyOrder(3)]
		public string ToolName
		{
			get
			{
				// A null name buffer reads as an empty string.
				if(this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_name == null)
				{
					return("");
				}
				else
				{
					return(TextUtilites.GetUnicodeString(this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_name));
				}
			}
			set
			{
				// Convert to bytes (Unicode)
				byte [] conv_str = System.Text.Encoding.Unicode.GetBytes(value);
				int count;
				// Wipe first
				for(int index=0;index<30;index++)
				{
					// Wiping all 30 bytes first stops a shorter name from leaving the tail of the
					// old one; tool_name must hold at least 30 bytes.
					this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_name[index] = (byte)0;
				}
				// Check that it isn't null
				if(conv_str == null)
				{
					return;
				}
				// Count up to a max of the max length of the array - 2 for NULL terminator and at least one spare
				count = conv_str.Length;
				// UTF-16 byte counts are even, so 15 or more characters (30+ bytes) are cut to 14
				// (28 bytes), keeping bytes 28 and 29 zero as the terminator.
				if(count >= 30)
				{
					count = 28;
				}
				// Copy in
				Array.Copy( conv_str, this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_name, count );
			}
		}
		/// <summary>
		/// Property for tool number
		/// </summary>
		[DisplayName("Номер инструмента")]
        [Description("Номер инструмента")]
		[TypeConverter(typeof(IntCheckConverter))]
		[ReadOnly(true)]
		[PropertyOrder(5)]
		[System.ComponentModel.Browsable(false)]
		public short ToolNumber
		{
			get
			{
				return(this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_number);
			}
			set
			{
				// Don't allow negative
				if(value < 0)
				{
					// Negative numbers are ignored without any error.
					return;
				}
				// Try to store
				this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_number = value;
			}
		}
		/// <summary>
		/// Property for tool Cutting edge count
		/// Sets up the respective array to the appropriate number of cutting edges
		/// </summary>
		[DisplayName("Количество режущих кромок")]
        [Description("Количество режущих кромок у инструмента")]
		[TypeConverter(typeof(UIntCheckConverter))]
		[ReadOnly(true)]
		[PropertyOrder(10)]
		public byte CuttingEdgeCount
		{
			get
			{
				return( this._ToolTableHandler._ToolTable.Tools[this.tool_index].cutting_edge_count );
			}
			// Only 1 to 4 is accepted; other values leave the count and edges unchanged. Setting 2
			// makes edges 0 and 1 active and edges 2 and 3 inactive.
			set
			{
				// Don't allow zero
				if(value < 1)
				{
					return;
				}
				// Restrict
				if(value > 4)
				{
					return;
				}
				// Try to store
				this._ToolTableHandler._ToolTable.Tools[this.tool_index].cutting_edge_count = value;
				// Set all edges resp
				for(int index=0;index<4;index++)
				{
					// Clearing all four first means lowering the count deactivates the edges above
					// it.
					this._ToolTableHandler._ToolTable.Tools[this.tool_index].cutting_edge[index].active = 0;
				}
				// Now, all edges up to the count should be active
				for(int index=0;index<(int)value;index++)
				{
					this._ToolTableHandler._ToolTable.Tools[this.tool_index].cutting_edge[index].active = 1;
				}
			}
		}
		/// <summary>
		/// Property for tool container
		/// </summary>
		[DisplayName("Контейнер")]
        [Description("Контейнер, в котором находится инструмент")]
		[ReadOnly(true)]
		[PropertyOrder(15)]
		[System.ComponentModel.Browsable(false)]
		public ToolContainerDef_t ToolContainer
		{
			get
			{
				return(this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_container);
			}
			set
			{
				this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_container = value;
			}
		}
		/// <summary>
		/// Property for tool position count (in container)
		/// - 1,2,3, etc
		/// </summary>
		[DisplayName("Количество занимаемых позиций")]
        [Description("Количество позиций, занимаемых инструментом")]
		[TypeConverter(typeof(UIntCheckConverter))]
		[ReadOnly(true)]
		[PropertyOrder(16)]
		[System.ComponentModel.Browsable(false)]
		public byte PositionCount
		{
			get
			{
				return( this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_pos_count );
			}
			// Only odd counts are stored; 0, 2 and other even values are ignored.
			set
			{
				// Don't allow negative
				if(value < 0)
				{
					return;
				}
				// Check evenness
				if((value%2) == 0)
				{
					return;
				}
				// Try to store
				this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_pos_count = value;
			}
		}
		/// <summary>
		/// Property for tool position index in container
		/// </summary>
		[DisplayName("Позиция")]
        [Description("Индекс позиции в контейнере")]
		[TypeConverter(typeof(UIntCheckConverter))]
		[ReadOnly(true)]
		[PropertyOrder(17)]
		[System.ComponentModel.Browsable(false)]
		public UInt16 Position
		{
			get
			{
				return( this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_cont_index );
			}
			set
			{
				// Try to store
				this._ToolTableHandler._ToolTable.Tools[this.tool_index].tool_cont_index = value;
			}
		}
		/// <summary>
		/// Property IsBadTool
		/// </summary>
		public bool IsBadTool
		{
			// True if any of the first cutting_edge_count edges has remaining endurance of zero or
			// less; a count of 0 gives false.
			get
			{
				for (int index = 0; index < this._ToolTableHandler._ToolTable.Tools[this.tool_index].cutting_edge_count; index++)
				{
					if (this._ToolTableHandler._ToolTable.Tools[this.tool_index].cutting_edge[index].endurance_rem <= 0.0)
					{
						return (true);
					}
				}
				return (false);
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
	}
}
