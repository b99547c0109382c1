using System;
using EvvaVo;

namespace WinNcTestApp
{
    //======================================================================
    //          This enum has the same values (and order) 
    //          as in ExDiagKind_t of LabFovExtDiagnostic.c
    //======================================================================
    internal enum ExDiagDataKind : UInt32
    {
		/// <summary>
		/// The numeric values are shared with the native side, so none may be renumbered, including
		/// the gap where 7 is skipped.
		/// </summary>
		Unknown					= 0,
		State					= 1,
		Points					= 2,
		Efo						= 3,
		Stop					= 4,
		EmergStop				= 5,
		XData					= 6,
		Limits					= 8
    }  

    //======================================================================
    //          This enum has the same values (and order) 
    //          as in ExDiagState_t of LabFovExtDiagnostic.c
    //======================================================================
    internal enum ExDiagStates : UInt32
    {
		/// <summary>
		/// Values must match the native state codes, so new states go at the end with new numbers.
		/// </summary>
		Unknown					= 0,
		Started					= 1,
		Run						= 2,
		Destroying				= 3,
		Closed					= 4,
		Error					= 5,
		Paused					= 6,
    }

    //======================================================================
    //          This enum has the same values (and order) 
    //          as in ExDiagCmd_t of LabFovExtDiagnostic.c
    //======================================================================
    internal enum ExDiagCommands : UInt32
    {
		/// <summary>
		/// Command codes are sent across to the native side; renumbering one would make it run a
		/// different command.
		/// </summary>
		Unknown					= 0,
		GetState				= 1,
		Start					= 2,
		Exit					= 3,
		XData					= 4,
		Pause					= 5,
		Go						= 6,
    }


    /// <summary>
    /// Header of each data block; field order and types must match the native header, since a
    /// reordered field would be read from the wrong offset.
    /// </summary>
    internal struct ExDiagDataHeader_t
    {
		public SubsystemID			ID;
		public UInt32				chan_num;
		/// <summary>
		/// Stored as UInt32 by the enum's base type, so the header keeps the same size on both
		/// sides.
		/// </summary>
		public ExDiagDataKind		data_kind;
		public UInt32				header_data;
	}


    /// <summary>
    /// Field order and types must match the native sensor record; the two UInt16 fields come before
    /// the doubles.
    /// </summary>
    internal struct ExDiagSensorData_t
    {
		public UInt16				sensor_number;
		public UInt16				graph_number;
		public double				sensor_x;
		public double				sensor_y;
    }


    /// <summary>
    /// Request header; the field order must match the native request layout.
    /// </summary>
    internal struct ExDiagRequestHeader_t
    {
		public SubsystemID			ID;
		public UInt32				chanNum;
		public ExDiagCommands		command_ID;
		/// <summary>
		/// Size of any extra data that follows this header.
		/// </summary>
		public UInt32				addDataSize;
	}
}
