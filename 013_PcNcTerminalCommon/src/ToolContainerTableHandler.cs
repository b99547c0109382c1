using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using EvvaVo;
using PcNcTerminalCommon;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Class for ToolContainerTable_t change
	/// </summary>
	[TypeConverter(typeof(EvvaVo.PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class ToolContainerTableHandler
	{
		/// <summary>
		/// Public members
		/// </summary>
		public ToolContainerTable_t _table;	// Tool container table object class from NC
		/// <summary>
		/// Read by each ToolContainerHandler when checking capacity; its Tools array is indexed 0
		/// to 255 there.
		/// </summary>
		public ToolTable_t _tools;		// Tool tables, required to check for things like removing a container with a tool still in it. Can be
		// populated in ToolTableHandler object
		/// <summary>
		/// Internal members
		/// </summary>
		private ToolContainerHandler[] _handlers = new ToolContainerHandler[16];		// Make sure this is always the right number
		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="table">NC structure containing the tool container table</param>
		public ToolContainerTableHandler(ToolContainerTable_t table, ToolTable_t tool_table)
		{
			// Assign our class members
			_table = table;
			// Handlers keep only this owner and their index, so every access goes through _table.
			_tools = tool_table;
			// Loop to initialize all container handlers
			for (int index = 0; index < 16; index++)
			{
				// Create the handler
				_handlers[index] = new ToolContainerHandler(this, index);
			}
		}
		/// <summary>
		/// Set a new (whole) tool container table object. Sets the object reference used by the handlers to reference the tool container table
		/// </summary>
		/// <param name="table"></param>
		public void	SetTable(ToolContainerTable_t table)
		{
			// No handler rebuild is needed, since handlers read _table through this object on each
			// access.
			_table = table;
		}
		/// <summary>
		/// A convenience indexer returning ToolContainerhandler objects, using
		/// only the Cell indices as reference. Allows the use of the table 
		/// handler as if it is an array/collection type
		/// </summary>
		[TypeConverter(typeof(EvvaVo.PropertySorter))]
		[RefreshProperties(RefreshProperties.All)]
		public ToolContainerHandler[] Handlers
		{
			get
			{
				// The same 16 handlers live as long as this object; handler n always maps to
				// Containers[n].
				return _handlers;
			}
		}

		/// <summary>
		/// Set a new tool container object
		/// </summary>
		/// <param name="cont"></param>
		/// <param name="index"></param>
		public void SetContainer(ToolContainerObject_t cont, int index)
		{
			// Copy the entire object to the container. Slow but safe.
			_table.Containers[index] = GetCopy(ref cont);
		}
		/// <summary>
		/// Get the (whole) tool container table object
		/// </summary>
		public ToolContainerTable_t GetTable()
		{
			return _table;
		}

		/// <summary>
		/// Replaces all 16 containers with blanks that have a 30-byte name, capacity 128 and a
		/// reset definition.
		/// </summary>
		public void InitTable()
		{
			// fill it with empty containers
			_table.Containers = new ToolContainerObject_t[16];
			// Reset
			_table.TableSize = 0;
			// Add a blank entry in
			for (int index = 0; index < 16; index++)
			{
				_table.Containers[index].name = new byte[30];
				// 0x0080 is 128, the largest capacity the Capacity setter accepts.
				_table.Containers[index].capacity = 0x0080;
				_table.Containers[index].cont_def.Reset();
			}
		}

		private void Swap(int index1, int index2)
		{
			// Both copies are taken before either slot is written, so neither container is lost.
			ToolContainerObject_t Container_1 = GetCopy(ref this._table.Containers[index1]);
			ToolContainerObject_t Container_2 = GetCopy(ref this._table.Containers[index2]);
			this._table.Containers[index2] = Container_1;
			this._table.Containers[index1] = Container_2;
		}

		public void CopyContainer(int sourceIndex, int destIndex)
		{
			// Copy
			this._table.Containers[destIndex] = GetCopy(ref this._table.Containers[sourceIndex]);

			// Reset dest container
			this._table.Containers[destIndex].drive_num = 0;
			// The copy gets drive 0 and number 0 rather than keeping the source's drive and
			// container number.
			this._table.Containers[destIndex].cont_def.number = 0;

		}
		/// <summary>
		/// Getter for an attached handler
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public ToolContainerHandler GetContainerHandler(int index)
		{
			// Range check the index
			if ((index < 0) || (index >= 16))
			{
				// Indices outside 0 to 15 yield null, so callers must check the result.
				return null;
			}
			return _handlers[index];
		}

		/// <summary>
		/// Do a deep copy of a tool container object
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		protected static EvvaVo.ToolContainerObject_t GetCopy(ref EvvaVo.ToolContainerObject_t obj)
		{
			// Containers are structs, so plain assignment would share their arrays such as name;
			// the serializer round trip builds new ones.
			object rv = null;
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(EvvaVo.ToolContainerObject_t));
				serializer.WriteObject(stream, obj);
				// Rewind so ReadObject starts at the data just written.
				stream.Position = 0;
				rv = serializer.ReadObject(stream);
			}
			return (EvvaVo.ToolContainerObject_t)rv;
		}
		protected EvvaVo.ToolContainerTable_t GetTableCopy()
		{
			object rv = null;
			using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(EvvaVo.ToolContainerTable_t));
				serializer.WriteObject(stream, this._table);
				stream.Position = 0;
				rv = serializer.ReadObject(stream);
			}
			return (EvvaVo.ToolContainerTable_t)rv;
		}

		/// <summary>
		/// Determine if the given container is in the table returns index or -1 for not found
		/// </summary>
		/// <param name="cont"></param>
		/// <returns></returns>
		public int FindContainer(ToolContainerDef_t cont)
		{
			int index;

			for (index = 0; index < 16; index++)
			{
				// A Null type never matches, so blank containers are never reported as duplicates;
				// the first match wins.
				if (this._table.Containers[index].cont_def.IsEqualTo(cont) && (cont.type != ToolContainerType.Null))
				{
					return (index);
				}
			}
			return (-1);
		}
		/// <summary>
		/// Determine if the given container is in the table returns index or -1 for not found, static version
		/// </summary>
		/// <param name="cont"></param>
		/// <returns></returns>
		static public int FindContainer(ToolContainerTable_t table, ToolContainerDef_t cont)
		{
			int index;

			for (index = 0; index < 16; index++)
			{
				if (table.Containers[index].cont_def.IsEqualTo(cont) && (cont.type != ToolContainerType.Null))
				{
					return (index);
				}
			}
			return (-1);
		}
	}// Class
}// Namespace
