namespace EvvaVo
{
	/// <summary>
	/// Состояние завершения команды ПЛК смены инструмента (EWI 820, поле Data).
	/// 1 - инструмент не найден, 2 - ошибка установки параметров операции для ПЛК.
	/// </summary>
	public enum PlcTCState
	{
		ToolNotFound = 1,
		ParamError = 2,
		MpParamError = 3,
		EnduranceBad = 4,
		SpindleNotFound = 5,
		EdgeNotFound = 6,
		ToolIsSet = 7,
		NcParamsSetError = 8,
		SetToMagazSizeError = 9,
		EdgeNotFoundInSpindle = 10,
		PlaceForToolNotFound = 11,
		PlcParamsSetError = 12,
		PlcParamsSetError2 = 13,
		EndurForCurrToolBad = 14,
		T0NotNeed = 15,
		T0ShouldBeCall = 16,
		InitToolEnduranceBad = 17,
		InitToolSetInSpindle = 18,
		BadBackPlace = 19,
		MagazinNotSetForSp = 20,
	}
}
