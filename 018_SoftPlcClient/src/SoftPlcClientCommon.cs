/*
 * Packs the editor version into one uint and formats packed versions as "major.minor".
 */
using PcNcCommClient;
using SoftPlcDeviceConfirurator;


namespace SoftPlcClient
{
	public static class SoftPlcClientCommon
	{
		public static uint SOFT_PLC_EDITOR_VERSION_MAJOR = 1;
		public static uint SOFT_PLC_EDITOR_VERSION_MINOR = 8;
		/// <summary>
		/// Major goes in the high 16 bits and minor in the low 16: 1 and 8 give 65544, shown as
		/// "1.8".
		/// </summary>
		public static uint SOFT_PLC_EDITOR_VERSION = (SOFT_PLC_EDITOR_VERSION_MAJOR << 16) | (SOFT_PLC_EDITOR_VERSION_MINOR);

		public static string GetVersionString(uint version)
		{
			return string.Format("{0}.{1}", version >> 16, version & 0xffff);
		}
	}

}
