using System;
using System.ComponentModel;
using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Class for ToolTable_t change. Holds the tool table and the container table, and one
	/// ToolHandler per tool for the property grid.
	/// A tool with a position count of n (odd) at container index i occupies the positions
	/// i-(n-1)/2 .. i+(n-1)/2 of its container.
	/// </summary>
	[TypeConverter(typeof(EvvaVo.PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class ToolTableHandler
	{
		/// <summary>
		/// Tool table object from NC
		/// </summary>
		public ToolTable_t _ToolTable;
		/// <summary>
		/// Tool container table, for container capacities
		/// </summary>
		public ToolContainerTable_t _Containers;
		private ToolHandler[] _handlers = new ToolHandler[256];

		public ToolTableHandler(ToolTable_t toolTable, ToolContainerTable_t containers)
		{
			_ToolTable = toolTable;
			_Containers = containers;
			for (int index = 0; index < _handlers.Length; index++)
			{
				_handlers[index] = new ToolHandler(this, index);
			}
		}

		public ToolTable_t GetToolTable()
		{
			return _ToolTable;
		}

		public void SetToolTable(ToolTable_t table)
		{
			// Handlers read _ToolTable through this object, so they see the new table at once.
			_ToolTable = table;
		}

		/// <summary>
		/// Handler of the tool with the given index in the table, null outside 0..255
		/// </summary>
		public ToolHandler GetToolHandler(int index)
		{
			if ((index < 0) || (index >= _handlers.Length))
			{
				return null;
			}
			return _handlers[index];
		}

		/// <summary>
		/// Whether the tool with the given index may occupy posCount positions in the given
		/// container: the count is odd, the positions lie inside the container's capacity and no
		/// other tool of that container uses them. Tools outside containers take any odd count.
		/// </summary>
		public bool IsPoscountAllowed(byte posCount, ToolContainerDef_t container, int toolIndex)
		{
			if ((posCount % 2) == 0)
			{
				return false;
			}
			if ((container.type == ToolContainerType.Null) || (toolIndex < 0) || (toolIndex >= _ToolTable.Tools.Length))
			{
				return true;
			}
			int half = (posCount - 1) / 2;
			int first = _ToolTable.Tools[toolIndex].tool_cont_index - half;
			int last = _ToolTable.Tools[toolIndex].tool_cont_index + half;
			int contIndex = ToolContainerTableHandler.FindContainer(_Containers, container);
			if ((first < 0) || ((contIndex >= 0) && (last >= _Containers.Containers[contIndex].capacity)))
			{
				return false;
			}
			for (int index = 0; index < _ToolTable.Tools.Length; index++)
			{
				if ((index != toolIndex) && _ToolTable.Tools[index].tool_container.IsEqualTo(container)
					&& Overlaps(first, last, _ToolTable.Tools[index]))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks that no two tools of one container occupy the same positions. Each tool that
		/// overlaps an earlier one is taken out of its container, and its index is added to
		/// badIndexes ("3, 7"). Returns false if any tool was taken out.
		/// </summary>
		public static bool CheckAndFixTable(ref ToolTable_t table, ref string badIndexes)
		{
			bool ok = true;
			for (int index = 0; index < table.Tools.Length; index++)
			{
				ToolParam_t tool = table.Tools[index];
				if (tool.tool_container.type == ToolContainerType.Null)
				{
					continue;
				}
				int half = (Math.Max((int)tool.tool_pos_count, 1) - 1) / 2;
				for (int other = 0; other < index; other++)
				{
					if (table.Tools[other].tool_container.IsEqualTo(tool.tool_container)
						&& Overlaps(tool.tool_cont_index - half, tool.tool_cont_index + half, table.Tools[other]))
					{
						table.Tools[index].tool_container.Reset();
						badIndexes += (badIndexes.Length > 0 ? ", " : "") + index.ToString();
						ok = false;
						break;
					}
				}
			}
			return ok;
		}

		private static bool Overlaps(int first, int last, ToolParam_t tool)
		{
			int half = (Math.Max((int)tool.tool_pos_count, 1) - 1) / 2;
			return (first <= tool.tool_cont_index + half) && (tool.tool_cont_index - half <= last);
		}
	}
}
