using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EvvaVo;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Справка терминала (клавиша F1): экран справки PCNCUserScreens.PDFHelpScreen из
    /// PCNCUserScreens.dll рядом с программой.
    /// </summary>
    public class HelpManager : Singleton<HelpManager>
    {
        private Type _HelpScreenType;

        /// <summary>
        /// Находит тип экрана справки. Без PCNCUserScreens.dll справка не показывается.
        /// </summary>
        public void Load()
        {
            try
            {
                Assembly assembly = Assembly.LoadFile(Path.Combine(Application.StartupPath, "PCNCUserScreens.dll"));
                _HelpScreenType = assembly.GetType("PCNCUserScreens.PDFHelpScreen");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                _HelpScreenType = null;
            }
        }

        /// <summary>
        /// Открывает экран справки, если он ещё не открыт и сверху нет диалога
        /// </summary>
        public void ShowHelp()
        {
            BaseUserScreen active = Singleton<ScreenManager>.Instance.ActiveScreen;
            if (_HelpScreenType == null || active == null || active is BaseUserDialogScreen || active.GetType() == _HelpScreenType)
                return;
            Singleton<ScreenManager>.Instance.NewPersistentScreen(_HelpScreenType, true);
        }
    }
}
