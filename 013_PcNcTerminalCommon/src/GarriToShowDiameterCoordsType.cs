/*
 * Selects whether coordinates are shown in diameter or radius form, either fixed or following the
 * active G10 mode.
 */
using System.ComponentModel;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// GarriToShowDiameterCoordsType enum
	/// </summary>
	[TypeConverter(typeof(EvvaVo.EnumTypeConverter))]
	public enum GarriToShowDiameterCoordsType
	{
		[Description("Всегда в диаметральном исчислении.")]
		RadiusAlwaysOff = 0,
		[Description("Всегда в радиальном исчислении.")]
		RadiusAlwaysOn,
		[Description("В зависимости от активного режима G10.")]
		RadiusDependsOnGMode
	}
}
