/*
 * Extends IPCNCButton with fonts, colors and size for the button and its helper label, a
 * checked-state color, a read-only button size, and a parameterless ButtonClick method.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// IPCNCButtonEx
	/// </summary>
	public interface IPCNCButtonEx : IPCNCButton
	{
		string HelperText
		{
			get; set;
		}
		Font ButtonFont
		{
			get; set;
		}
		Color ButtonForeColor
		{
			get; set;
		}
		Color ButtonBackColor
		{
			get; set;
		}
		Color ButtonBorderColor
		{
			get; set;
		}
		Font HelperFont
		{
			get; set;
		}
		Color HelperForeColor
		{
			get; set;
		}
		Color HelperBackColor
		{
			get; set;
		}
		Size HelperSize
		{
			get; set;
		}
		Size ButtonSize
		{
			get;
		}
		Color ButtonCheckedColor
		{
			get; set;
		}

		void ButtonClick();
	}
}
