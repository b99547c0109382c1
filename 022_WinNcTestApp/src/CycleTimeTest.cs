/*
 * Defines the value sets a cycle-time test is described by: the test's outer state, its inner
 * cycle steps, which kind of measurement it uses, and its option flags. All four enums store their
 * values as UInt32.
 */
using System;
using EvvaVo;

namespace WinNcTestApp
{
	//==============================================================
	//					Стадии обработки теста
	public enum CycleTimeTestStates : UInt32
	{
		Unknown						= 0,
		Ready						= 1,
		WaitForEvent				= 2,
		Run							= 3,
		Error						= 4
	}

	//==============================================================
	//					Стадии обработки теста
	//						внутренняя ф-я
	public enum CycleStates : UInt32
	{
		Init						= 0,
		WaitForFirstRunState		= 1,
		WaitForFirstData			= 2,
		WaitForFirstCycle			= 3
	}

	//==============================================================
	//					Вид теста
	public enum CycleTimeTestKind : UInt32
	{
		None						= 0,
		UseChanState				= 1,
		UseAnyAxCoordCh				= 2,
		UseUpAxCoordCh				= 3,
		UseDownAxCoordCh			= 4,
		UseTimeCycle				= 5,
	}

	//==============================================================
	//					Параметры теста
	[Flags]
	public enum CycleTimeTestOptions : UInt32
	{
		/// <summary>
		/// Each option is its own bit, so options combine with bitwise OR; for example,
		/// ErrorAutoStop | ShowErrorMsg gives 0x06, and None (0) means that no option is set.
		/// </summary>
		None						= 0x00,
		UseTimePercent				= 0x01,
		ErrorAutoStop				= 0x02,
		ShowErrorMsg				= 0x04,
		ShowAll						= 0x08,
		UseTimeMks					= 0x10,
	}

}
