using System;
using System.Windows.Forms;
using System.Drawing;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// IPCNCButton
	/// </summary>
	public interface IPCNCButton
	{
		/// <summary>
		/// Only ParentPanel and Index are read-only; callers may set every other member of a
		/// button.
		/// </summary>
		IPCNCPanel ParentPanel { get; }
		PCNCButtonType ButtonType
		{
			get; set;
		}
		Image ButtonImage
		{
			get; set;
		}
		string ButtonText
		{
			get; set;
		}
		int Index
		{
			get;
		}
		// Following three should be used together, otherwise they will behave wierd
		bool Checked
		{
			get; set;
		}
		bool ButtonEnabled
		{
			get; set;
		}
		object Tag
		{
			get; set;
		}
		// If this is set to false the button will not trigger multiple delegate events, that is if this button was clicked for the first time
		// then the following clicks will be ignored until MultiClick is set to true again. Used mainly in operations panel button handling.
		bool MultiClick
		{
			get; set;
		}
	}
}
