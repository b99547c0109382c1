/*
 * Shared look for terminal controls: separate fonts and colors for the header and the body, plus
 * methods to apply InterfaceSettings and to refresh.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// TerminalUIControl
	/// </summary>
	public interface ITerminalUIControl
	{
		Font HeaderFont
		{
			get;
			set;
		}
		Font ControlFont
		{
			get;
			set;
		}

		Color ControlForeColor
		{
			get;
			set;
		}
		Color ControlBackColor
		{
			get;
			set;
		}

		Color HeaderForeColor
		{
			get;
			set;
		}
		Color HeaderBackColor
		{
			get;
			set;
		}

		void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings);
		void RefreshControl();
	}
}
