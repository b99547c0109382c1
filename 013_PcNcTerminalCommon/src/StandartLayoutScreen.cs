using System.Windows.Forms;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// GOST layout whose bottom area is split into left and right parts like the top one.
	/// </summary>
	public class StandartLayoutScreen : GOSTLayoutScreen
	{
		protected Panel panel_Bottom_Left;
		protected Panel panel_Bottom_Divider;
		protected Panel panel_Bottom_Right;

		public StandartLayoutScreen()
		{
			panel_Bottom_Left = NewPanel(DockStyle.Left, 537, 213);
			panel_Bottom_Divider = NewPanel(DockStyle.Left, 2, 213);
			panel_Bottom_Right = NewPanel(DockStyle.Fill, 353, 213);
			panel_Bottom.Controls.AddRange(new Control[] { panel_Bottom_Right, panel_Bottom_Divider, panel_Bottom_Left });
		}
	}
}
