using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Экран-вид компоновки ГОСТ: две области сверху и одна во всю ширину снизу.
    /// Панели-разделители окрашиваются цветом заголовков.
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
            InitializeComponent();
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            // Both dividers are 2-pixel panels whose only visible part is this background color.
            panel_Divider.BackColor = interfaceSettings.HeaderBackColor;
            panel_Top_Divider.BackColor = interfaceSettings.HeaderBackColor;
        }

        /// <summary>
        /// Fill panels are added before the Top/Left-docked ones, so the docked panels are laid out
        /// first and Fill takes the remainder. Reordering the Add calls changes the layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel_Top = new System.Windows.Forms.Panel();
            this.panel_Divider = new System.Windows.Forms.Panel();
            this.panel_Bottom = new System.Windows.Forms.Panel();
            this.panel_Top_Left = new System.Windows.Forms.Panel();
            this.panel_Top_Divider = new System.Windows.Forms.Panel();
            this.panel_Top_Right = new System.Windows.Forms.Panel();
            this.panel_Top.SuspendLayout();
            this.panel_Divider.SuspendLayout();
            this.panel_Bottom.SuspendLayout();
            this.panel_Top_Left.SuspendLayout();
            this.panel_Top_Divider.SuspendLayout();
            this.panel_Top_Right.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Top
            // 
            this.panel_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Top.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Top.Name = "panel_Top";
            this.panel_Top.Size = new System.Drawing.Size(892, 357);
            // 
            // panel_Top_Left
            // 
            this.panel_Top_Left.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Top_Left.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Top_Left.Name = "panel_Top_Left";
            this.panel_Top_Left.Size = new System.Drawing.Size(448, 357);
            // 
            // panel_Top_Divider
            // 
            this.panel_Top_Divider.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Top_Divider.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Top_Divider.Name = "panel_Top_Divider";
            this.panel_Top_Divider.Size = new System.Drawing.Size(2, 357);
            // 
            // panel_Top_Right
            // 
            this.panel_Top_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Top_Right.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Top_Right.Name = "panel_Top_Right";
            this.panel_Top_Right.Size = new System.Drawing.Size(442, 357);
            // 
            // panel_Divider
            // 
            this.panel_Divider.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Divider.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Divider.Name = "panel_Divider";
            this.panel_Divider.Size = new System.Drawing.Size(892, 2);
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Bottom.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Bottom.Name = "panel_Bottom";
            this.panel_Bottom.Size = new System.Drawing.Size(892, 213);
            // 
            // GOSTLayoutScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "GOSTLayoutScreen";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(896, 576);
            this.Controls.Add(this.panel_Bottom);
            this.Controls.Add(this.panel_Divider);
            this.Controls.Add(this.panel_Top);
            this.panel_Top.Controls.Add(this.panel_Top_Right);
            this.panel_Top.Controls.Add(this.panel_Top_Divider);
            this.panel_Top.Controls.Add(this.panel_Top_Left);
            this.panel_Top.ResumeLayout(false);
            this.panel_Divider.ResumeLayout(false);
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Top_Left.ResumeLayout(false);
            this.panel_Top_Divider.ResumeLayout(false);
            this.panel_Top_Right.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
