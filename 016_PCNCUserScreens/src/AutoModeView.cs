/*
 * Base view for the auto-mode screen. It keeps a link to its parent AutoModeScreen and the current
 * coordinate system for subclasses to use. Each time it is shown, it turns off the status bar's
 * two-channel mode. Update and zero-offset setting are empty virtual hooks that subclasses may
 * override.
 */
using System.Windows.Forms;
using System.Media;
using DravoTra;
using PcNcTerminalCommon;
using GraphPlotter;
using PCNCUserScreens.Properties;
using EvvaVo;

namespace PCNCUserScreens
{
    public class AutoModeView : StandartLayoutScreen, IAutoModeView
    {
		#region Поля
        protected AutoModeScreen _ParentScreen;
        protected CoordinateSystemType _currentCoordinateSystem;
		#endregion

		#region Public Методы

		/// <summary>
		/// Runs the base initialization first, then stores the parent screen, and returns NoError
		/// in every case.
		/// </summary>
		public virtual ErrorCodes InitControl(AbstractServer server, bool activate, AutoModeScreen parentScreen)
		{
		    base.InitControl(server, activate);
		    _ParentScreen = parentScreen;

		    return ErrorCodes.NoError;
		}

		public virtual void SetUserZeroOffset()
		{

		}
		#endregion

		#region Protected Методы

        public override void OnShowUserScreen()
        {
            ((StatusBarControl)_ScreenManager.StatusBarControl).TwoChannelsMode = false;
        }
        #endregion

		#region Public Свойства

		public virtual void UpdateView()
		{

		}

        public virtual CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                _currentCoordinateSystem = value;
            }
        }

		#endregion		
    }
}
