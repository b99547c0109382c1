/*
 * Drives a status bar by panel number, setting or clearing an image or text in each panel, and
 * shows messages typed by EwiTypes, with a queue number that defaults to 0.
 */
using System.Drawing;
using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// IStatusBarController
	/// </summary>
	public interface IStatusBarController
	{
		void ClearImage(int statusPanelNumber);
		void ClearText(int statusPanelNumber);
		void SetStatus(int nStatusPanelNumber, Image img);
		void SetStatus(int nStatusPanelNumber, string text);
		void SetMessage(string msg, EwiTypes messageType, int queue = 0);
		int GetButtonsCount();
	}
}
