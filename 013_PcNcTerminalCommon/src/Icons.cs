/*
 * Names the icons for modes, channel states, axis and spindle states, status levels, jog feedback,
 * LEDs and coordinate systems. Values are implicit, starting with None at 0, so inserting a member
 * anywhere but the end shifts every later number.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// Icons
	/// </summary>
	public enum Icons
	{
		None,
		Mode_ZeroShift,
		Mode_ZeroDatum,
		Mode_Reading,
		Mode_Auto,
		Mode_SingleBlockInput,
		Mode_SingleBlockMode,
		Mode_Stop,
		Mode_Edit,
		Mode_MDI,
		Mode_Jog,
		Mode_JogJoystick,
		Mode_EditProgram,
		Mode_EditBlock,
		Mode_EditData,
		Mode_ReadError,
		Mode_ProgramError,
		Mode_MachineFailure,
		Mode_MemmoryError,
		Mode_MemmoryOverflow,
		Mode_MemmoryOverflowWarning,
		Channel_Ready,
		Channel_Running,
		Channel_Paused,
		Channel_Fault,
		Cahnnel_Preparation,
		Channel_Inactive,
		Channel_Reset,
		Axis_SpindleCWRotation,
		Axis_SpindleCCWRotation,
		Axis_SpindleCWRotation_coolant,
		Axis_SpindleCCWRotation_coolant,
		Axis_SpindleStop,
		Axis_SpindleSetup,
		Axis_SpindleSpring,
		Axis_SpindleScrew,
		Axis_SpindleZeroNotHomed,
		Axis_SpindleZeroHomed,
		Axis_Automatic,
		Status_Error,
		Status_Warning,
		Status_Waiting,
		Jog_HWL1,
		Jog_HWL2,
		Jog_HWL3,
		Jog_HWL4,
		Jog_Active,
		Ok_mark,
		Ok_mark2,
		Axis_SpindleOrientation,
		Axis_InterpolationRight,
		Axis_InterpolationLeft,
		Jog_AccelerationNegative,
		Jog_AccelerationPositive,
		Jog_DecelerationPositive,
		Jog_DecelerationNegative,
		Jog_ConstantSpeedPositive,
		Jog_ConstantSpeedNegative,
		Axis_Chasing,
		Axis_ASPLINE,
		Axis_BSPLINE,
		Axis_CSPLINE,
		Axis_normal_behavior,
		Axis_not_ready,
		Axis_not_used,
		Axis_error,
		Status_Question,
		Status_Inform,
		Status_DevInfo,
		LED_Red,
		LED_Green,
		CS_MCS,
		CS_WCS,
		/// <summary>
		/// This member sits between CS_WCS and CS_UCS, so the coordinate-system icons do not have
		/// consecutive values.
		/// </summary>
		Channel_NCSearch,
		CS_UCS,
		Mode_ReturnToContour
	}
}
