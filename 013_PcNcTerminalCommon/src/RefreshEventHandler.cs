using System;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// RefreshEventHandler
	/// </summary>
	public delegate void RefreshEventHandler(object sender, EventArgs e);
}
