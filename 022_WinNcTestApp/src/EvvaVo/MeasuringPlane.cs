/*
 * Names the plane a measurement is taken in as an Int32 enum, with Unknown as the zero default.
 */
using System;

namespace EvvaVo
{
	//==============================================================================
	//					Плоскость измерения
	//==============================================================================
	public enum MeasuringPlane : Int32
	{
		Unknown							= 0,
		XY								= 1,
		ZX								= 2,
		YZ								= 3,
	}

}
