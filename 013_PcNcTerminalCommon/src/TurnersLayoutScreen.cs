using System.Windows.Forms;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Screen layout for turners: a left column of two top parts and a bottom part with dividers,
	/// a vertical divider, and a right column. The parts are docked, so sizes set by a derived
	/// screen's designer code give the column width and the part heights.
	/// </summary>
	public class TurnersLayoutScreen : BaseUserScreen
	{
		protected Panel panel_Left;
		protected Panel panel_Divider;
		protected Panel panel_Right;
		protected Panel panel_Left_Top1;
		protected Panel panel_Left_Divider1;
		protected Panel panel_Left_Top2;
		protected Panel panel_Left_Divider2;
		protected Panel panel_Left_Bottom;
		protected Panel panel_Right_ALL;

		public TurnersLayoutScreen()
		{
			panel_Left = GOSTLayoutScreen.NewPanel(DockStyle.Left, 537, 572);
			panel_Divider = GOSTLayoutScreen.NewPanel(DockStyle.Left, 2, 572);
			panel_Right = GOSTLayoutScreen.NewPanel(DockStyle.Fill, 353, 572);
			panel_Left_Top1 = GOSTLayoutScreen.NewPanel(DockStyle.Top, 537, 230);
			panel_Left_Divider1 = GOSTLayoutScreen.NewPanel(DockStyle.Top, 537, 2);
			panel_Left_Top2 = GOSTLayoutScreen.NewPanel(DockStyle.Top, 537, 126);
			panel_Left_Divider2 = GOSTLayoutScreen.NewPanel(DockStyle.Top, 537, 2);
			panel_Left_Bottom = GOSTLayoutScreen.NewPanel(DockStyle.Fill, 537, 212);
			panel_Right_ALL = GOSTLayoutScreen.NewPanel(DockStyle.Fill, 353, 572);

			// Docking goes from the last added control to the first, so fill parts come first.
			panel_Left.Controls.AddRange(new Control[] { panel_Left_Bottom, panel_Left_Divider2, panel_Left_Top2, panel_Left_Divider1, panel_Left_Top1 });
			panel_Right.Controls.Add(panel_Right_ALL);
			Controls.AddRange(new Control[] { panel_Right, panel_Divider, panel_Left });
			Padding = new Padding(2);
			Size = new System.Drawing.Size(896, 576);
		}
	}
}
