using System;

using System.Xml.Serialization;

namespace BrameLia
{
	#region ■■■■■■■■■■ Define Key Function Types ■■■■■■■■■■
	//===================================================
	// ＜＜ Define Key Function Types ＞＞
	//---------------------------------------------------
	[Serializable]
	public enum KeyFuncTypes
	{
		// Other
		[XmlEnum(Name = "KeyFuncTypes_NotUsed")]				NotUsed					= 0,	// not used


		// --- Channel Mode ---
		[XmlEnum(Name = "KeyFuncTypes_ChanMode_Inactive")]		ChanMode_Inactive		= 1,	// Channel Mode : Inactive
		/// <summary>
		/// Like every member here, this is saved under its XmlEnum name, not its number. Renaming a
		/// Name string stops saved settings that hold the old text from loading, and XmlSerializer
		/// throws on a name it does not know.
		/// </summary>
		[XmlEnum(Name = "KeyFuncTypes_ChanMode_Auto")]			ChanMode_Auto			= 2,	// Channel Mode : Auto
		[XmlEnum(Name = "KeyFuncTypes_ChanMode_Jog")]			ChanMode_Jog			= 3,	// Channel Mode : Jog
		[XmlEnum(Name = "KeyFuncTypes_ChanMode_MDI")]			ChanMode_MDI			= 4,	// Channel Mode : MDI
		[XmlEnum(Name = "KeyFuncTypes_ChanMode_SingleBlock")]	ChanMode_SingleBlock	= 5,	// Channel Mode : Single-Block
		[XmlEnum(Name = "KeyFuncTypes_ChanMode_Repos")]			ChanMode_Repos			= 6,	// Channel Mode : Repositioning
		[XmlEnum(Name = "KeyFuncTypes_ChanMode_Ref")]			ChanMode_Ref			= 7,	// Channel Mode : Ref


		// --- Jog Ratio ---
		[XmlEnum(Name = "KeyFuncTypes_JogRatio_X1")]			JogRatio_X1				=  8,	// Jog Ratio 計測単位×1
		/// <summary>
		/// Each step is ten times the one before, so X1 through X10000 give 1, 10, 100, 1000 and
		/// 10000 measurement units per step.
		/// </summary>
		[XmlEnum(Name = "KeyFuncTypes_JogRatio_X10")]			JogRatio_X10			=  9,	// Jog Ratio 計測単位×10
		[XmlEnum(Name = "KeyFuncTypes_JogRatio_X100")]			JogRatio_X100			= 10,	// Jog Ratio 計測単位×100
		[XmlEnum(Name = "KeyFuncTypes_JogRatio_X1000")]			JogRatio_X1000			= 11,	// Jog Ratio 計測単位×1000
		[XmlEnum(Name = "KeyFuncTypes_JogRatio_X10000")]		JogRatio_X10000			= 12,	// Jog Ratio 計測単位×10000
		/// <summary>
		/// JogRatio_Var stands outside the fixed power-of-ten series above.
		/// </summary>
		[XmlEnum(Name = "KeyFuncTypes_JogRatio_Var")]			JogRatio_Var			= 13,	// Jog Ratio Fan


		// --- JogCont ---
		[XmlEnum(Name = "KeyFuncTypes_JogCont")]				JogCont					= 14,	// Jog Cont = OFF/ON (OFF:押下中のみJog::ON:押下→解除で状態更新)


		// --- JogRapid ---
		[XmlEnum(Name = "KeyFuncTypes_JogRapid")]				JogRapid				= 15,	// Jog Rapid = OFF/ON (OFF:押下中のみJog::ON:押下→解除で状態更新)


		// --- Jog Plus/Minus ---
		[XmlEnum(Name = "KeyFuncTypes_JogPlus")]				JogPlus					= 16,	// Jog+
		[XmlEnum(Name = "KeyFuncTypes_JogMinus")]				JogMinus				= 17,	// Jog-


		// --- Channel Control ---
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_Reset")]		ChanControl_Reset		= 18,	// Channel Control : Reset
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_Start")]		ChanControl_Start		= 19,	// Channel Control : Start
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_Stop")]		ChanControl_Stop		= 20,	// Channel Control : Stop
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_M1")]			ChanControl_M1			= 21,	// Channel Control : M01

		[XmlEnum(Name = "KeyFuncTypes_ChanControl_SpCW")]		ChanControl_SpCW		= 22,	// Channel Control : SpCW
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_SpCCW")]		ChanControl_SpCCW		= 23,	// Channel Control : SpCCW
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_SpStop")]		ChanControl_SpStop		= 24,	// Channel Control : SpStop

		[XmlEnum(Name = "KeyFuncTypes_ChanControl_FeedStart")]	ChanControl_FeedStart	= 25,	// Channel Control : FeedStart
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_FeedStop")]	ChanControl_FeedStop	= 26,	// Channel Control : FeedStop

		[XmlEnum(Name = "KeyFuncTypes_ChanControl_AutoReselect")] ChanControl_AutoReselect = 27,	// Channel Control : Auto Reselect
		[XmlEnum(Name = "KeyFuncTypes_ChanControl_AutoRestart")]  ChanControl_AutoRestart  = 28,	// Channel Control : Auto Restart


		// --- Panel Key ---
		[XmlEnum(Name = "KeyFuncTypes_PanelActivation")]		PanelActivation			= 29,	// Panel Key Activation


		// --- HW Level ---
		[XmlEnum(Name = "KeyFuncTypes_HWL1")]					HWL1					= 30,	// Set to HW-ManLev 1
		[XmlEnum(Name = "KeyFuncTypes_HWL2")]					HWL2					= 31,	// Set to HW-ManLev 2
		[XmlEnum(Name = "KeyFuncTypes_HWL3")]					HWL3					= 32,	// Set to HW-ManLev 3
		[XmlEnum(Name = "KeyFuncTypes_HWL4")]					HWL4					= 33,	// Set to HW-ManLev 4


		// --- RemoteActivation ---
		[XmlEnum(Name = "KeyFuncTypes_RemoteActivation")]		RemoteActivation		= 34,	// Remote Activation ※リモート接続許可確認(Function Key "RemoteActiveConfirm" の取得値がTrueの時に実行)

		/// <summary>
		/// This entry holds the OFF/ON permission setting itself. RemoteActivation above only acts
		/// when the confirm key reads True, so the two stay separate entries.
		/// </summary>
		[XmlEnum(Name = "KeyFuncTypes_RemoteActive")]			RemoteActive			= 35,	// Remote Active = OFF/ON (O/C:リモート接続許可設定=<ON/OFF>)


		// --- SelectAxis ---
		[XmlEnum(Name = "KeyFuncTypes_SelectAxisByName")]		SelectAxisByName		= 36,	// 軸名称を指定する軸選択機能	... WinAxis Evoの ".SelectActiveAxis" を使用

		/// <summary>
		/// The ByName and ByNumber entries differ only in how the axis is given, and each maps to
		/// its own WinAxis Evo member.
		/// </summary>
		[XmlEnum(Name = "KeyFuncTypes_SelectAxisByNumber")]		SelectAxisByNumber		= 37,	// 軸番号を指定する軸選択機能	... WinAxis Evoの ".SelectActiveAxis_byNum" を使用


		// --- Spindle/Feed Override ---
		[XmlEnum(Name = "KeyFuncTypes_MSW_SpindleOverride")]	MSW_SpindleOverride		= 38,	// マルチスイッチで主軸オーバーライドを操作する機能 (01/02/05/20/50/80/100/120/150/200/250.. %)	... WinAxis Evoの ".SpindleOverride_FixValue_level" を使用 (Overrideギャップ処理は EvoWin API 側で処理される)

		/// <summary>
		/// The feed list runs from 0 to 120 % in 10 % steps, which makes 13 levels. Unlike the
		/// spindle list, it includes 0 %.
		/// </summary>
		[XmlEnum(Name = "KeyFuncTypes_MSW_FeedOverride")]		MSW_FeedOverride		= 39,	// マルチスイッチで送り軸オーバーライドを操作する機能   ( 0/10/20/30/40/50/60/70/80/90/100/110/120 %)			... WinAxis Evoの ".FeedOverride_FixValue_level" を使用


		// --- Jog Axis ---
		[XmlEnum(Name = "KeyFuncTypes_JogAxisByName")]			JogAxisByName			= 40,	// 軸名称を指定する軸選択機能	... WinAxis Evoの ".JogAxis_Active" を使用

		/// <summary>
		/// As with SelectAxis, the name and number forms are distinct entries in saved settings.
		/// </summary>
		[XmlEnum(Name = "KeyFuncTypes_JogAxisByNumber")]		JogAxisByNumber			= 41,	// 軸番号を指定する軸選択機能	... WinAxis Evoの ".JogAxis_Active_byNum" を使用


		// --- PLC ---
		[XmlEnum(Name = "KeyFuncTypes_PLCButton")]				PLCButton				= 42,	// PLCキーの定義に基づき、PLC操作を行う機能
	}
	#endregion

}
