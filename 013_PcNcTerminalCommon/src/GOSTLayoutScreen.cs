using System.Windows.Forms;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Screen layout: a top area split into left and right parts, a divider, and a bottom area.
	/// The parts are docked, so sizes set by a derived screen's designer code give the top height
	/// and the left width, and the rest follows the screen size.
	/// </summary>
	public class GOSTLayoutScreen : BaseUserScreen
	{
		protected Panel panel_Top;
		protected Panel panel_Divider;
		protected Panel panel_Bottom;
		protected Panel panel_Top_Left;
		protected Panel panel_Top_Divider;
		protected Panel panel_Top_Right;

		public GOSTLayoutScreen()
		{
			panel_Top = NewPanel(DockStyle.Top, 892, 357);
			panel_Divider = NewPanel(DockStyle.Top, 892, 2);
			panel_Bottom = NewPanel(DockStyle.Fill, 892, 213);
			panel_Top_Left = NewPanel(DockStyle.Left, 537, 357);
			panel_Top_Divider = NewPanel(DockStyle.Left, 2, 357);
			panel_Top_Right = NewPanel(DockStyle.Fill, 353, 357);

			// Docking goes from the last added control to the first, so the fill part is added
			// first.
			panel_Top.Controls.AddRange(new Control[] { panel_Top_Right, panel_Top_Divider, panel_Top_Left });
			Controls.AddRange(new Control[] { panel_Bottom, panel_Divider, panel_Top });
			Padding = new Padding(2);
			Size = new System.Drawing.Size(896, 576);
		}

		internal static Panel NewPanel(DockStyle dock, int width, int height)
		{
			Panel panel = new Panel();
			panel.Dock = dock;
			panel.Size = new System.Drawing.Size(width, height);
			panel.Margin = new Padding(0);
			return panel;
		}
	}
}
