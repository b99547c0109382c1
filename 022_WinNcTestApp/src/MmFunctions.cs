using System;
using System.Runtime.InteropServices;

namespace WinNcTestApp {
	/// <summary>
	/// Joystick functions of winmm.dll and their structures.
	/// </summary>
	public static class MmFunctions {
		[StructLayout(LayoutKind.Sequential)]
		public struct JOYINFOEX {
			public uint dwSize;
			public uint dwFlags;
			public uint dwXpos;
			public uint dwYpos;
			public uint dwZpos;
			public uint dwRpos;
			public uint dwUpos;
			public uint dwVpos;
			public uint dwButtons;
			public uint dwButtonNumber;
			public uint dwPOV;
			public uint dwReserved1;
			public uint dwReserved2;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct JOYCAPSW {
			public ushort wMid;
			public ushort wPid;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string szPname;
			public uint wXmin;
			public uint wXmax;
			public uint wYmin;
			public uint wYmax;
			public uint wZmin;
			public uint wZmax;
			public uint wNumButtons;
			public uint wPeriodMin;
			public uint wPeriodMax;
			public uint wRmin;
			public uint wRmax;
			public uint wUmin;
			public uint wUmax;
			public uint wVmin;
			public uint wVmax;
			public uint wCaps;
			public uint wMaxAxes;
			public uint wNumAxes;
			public uint wMaxButtons;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
			public string szRegKey;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szOEMVxD;
		}

		[DllImport("winmm.dll")]
		public static extern uint joyGetNumDevs();

		[DllImport("winmm.dll")]
		public static extern uint joyGetDevCapsW(uint uJoyID, ref JOYCAPSW pjc, uint cbjc);

		[DllImport("winmm.dll")]
		public static extern uint joyGetPosEx(uint uJoyID, ref JOYINFOEX pji);
	}
}
