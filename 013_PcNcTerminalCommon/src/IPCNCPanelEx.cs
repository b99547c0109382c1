/*
 * A panel whose buttons are IPCNCButtonEx, with panel-level fonts, colors, helper size and checked
 * color that mirror the per-button settings.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// IPCNCPanelEx
	/// </summary>
	public interface IPCNCPanelEx : IPCNCPanel
	{
		new IPCNCButtonEx[] Buttons { get; }

		Color ButtonsBackColor
		{
			get; set;
		}
		Font ButtonsFont
		{
			get; set;
		}
		Color ButtonsForeColor
		{
			get; set;
		}
		Font HelpersFont
		{
			get; set;
		}
		Color HelpersForeColor
		{
			get; set;
		}
		Color HelpersBackColor
		{
			get; set;
		}
		Size HelpersSize
		{
			get; set;
		}
		Color ButtonsCheckedColor
		{
			get; set;
		}
	}
}
