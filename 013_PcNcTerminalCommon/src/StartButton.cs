/*
 * Describes one start button: its caption, action, arguments, access level and, when an assembly
 * file is given, the type named by StartName loaded from that file.
 */
using System;
using System.Reflection;
using EvvaVo;

namespace PcNcTerminalCommon
{
	//***************************************************************************
	public class StartButton
	{
		//***************************************************************************
		public string Text;
		public string StartName;
		public Type Type;
		public bool Persistent;
		public StartButtonActionType ActionType;
		public string Arguments;
		public NcUserLevel UserLevelForActivate;
		//***************************************************************************

		//***************************************************************************
		public StartButton(string text, StartButtonActionType actionType,
		                   string startName, string arguments, string assemblyFile, bool persistent,
		                   NcUserLevel userLevelForActivate)
		{
			Text = text;
			StartName = startName;
			ActionType = actionType;
			Persistent = persistent;
			Arguments = arguments;
			
			// A load or lookup failure is logged and reported to the message log instead of being
			// thrown, and Type is left null.
			try {
				if (assemblyFile == null) Type = null;
				else {
					Assembly assembly = Assembly.LoadFile(assemblyFile);
					// GetType returns null when the assembly has no type with this name.
					Type = assembly.GetType(StartName);
				}
			} catch (Exception ex) {
				Logger.LogException(ex);
                Singleton<MessageLog>.Instance.AddError ("Ошибка загрузки стартовых кнопок");
			}
			// Without a resolved type a ShowScreen button has nothing to open, so its action
			// becomes None.
			if (Type == null && ActionType == StartButtonActionType.ShowScreen) ActionType = StartButtonActionType.None;
			UserLevelForActivate = userLevelForActivate;
		}
		//***************************************************************************
	}
	//***************************************************************************
}
