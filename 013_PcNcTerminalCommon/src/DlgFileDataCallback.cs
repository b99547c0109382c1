using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// DlgFileDataCallback
	/// </summary>
	public delegate void DlgFileDataCallback( FileData file );
}
