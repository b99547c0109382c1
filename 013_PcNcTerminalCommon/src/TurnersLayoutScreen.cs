using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Экран-вид токарной компоновки: слева три области одна под другой, справа одна.
    /// Панели-разделители окрашиваются цветом заголовков.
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
            InitializeComponent();
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            panel_Divider.BackColor = interfaceSettings.HeaderBackColor;
            panel_Left_Divider1.BackColor = interfaceSettings.HeaderBackColor;
            panel_Left_Divider2.BackColor = interfaceSettings.HeaderBackColor;
        }

        private void InitializeComponent()
        {
            this.panel_Left = new System.Windows.Forms.Panel();
            this.panel_Divider = new System.Windows.Forms.Panel();
            this.panel_Right = new System.Windows.Forms.Panel();
            this.panel_Left_Top1 = new System.Windows.Forms.Panel();
            this.panel_Left_Divider1 = new System.Windows.Forms.Panel();
            this.panel_Left_Top2 = new System.Windows.Forms.Panel();
            this.panel_Left_Divider2 = new System.Windows.Forms.Panel();
            this.panel_Left_Bottom = new System.Windows.Forms.Panel();
            this.panel_Right_ALL = new System.Windows.Forms.Panel();
            this.panel_Left.SuspendLayout();
            this.panel_Divider.SuspendLayout();
            this.panel_Right.SuspendLayout();
            this.panel_Left_Top1.SuspendLayout();
            this.panel_Left_Divider1.SuspendLayout();
            this.panel_Left_Top2.SuspendLayout();
            this.panel_Left_Divider2.SuspendLayout();
            this.panel_Left_Bottom.SuspendLayout();
            this.panel_Right_ALL.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Left
            // 
            this.panel_Left.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Left.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Left.Name = "panel_Left";
            this.panel_Left.Size = new System.Drawing.Size(537, 572);
            // 
            // panel_Left_Top1
            // 
            this.panel_Left_Top1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Left_Top1.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Left_Top1.Name = "panel_Left_Top1";
            this.panel_Left_Top1.Size = new System.Drawing.Size(537, 230);
            // 
            // panel_Left_Divider1
            // 
            this.panel_Left_Divider1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Left_Divider1.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Left_Divider1.Name = "panel_Left_Divider1";
            this.panel_Left_Divider1.Size = new System.Drawing.Size(537, 2);
            // 
            // panel_Left_Top2
            // 
            this.panel_Left_Top2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Left_Top2.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Left_Top2.Name = "panel_Left_Top2";
            this.panel_Left_Top2.Size = new System.Drawing.Size(537, 126);
            // 
            // panel_Left_Divider2
            // 
            this.panel_Left_Divider2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_Left_Divider2.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Left_Divider2.Name = "panel_Left_Divider2";
            this.panel_Left_Divider2.Size = new System.Drawing.Size(537, 2);
            // 
            // panel_Left_Bottom
            // 
            this.panel_Left_Bottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Left_Bottom.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Left_Bottom.Name = "panel_Left_Bottom";
            this.panel_Left_Bottom.Size = new System.Drawing.Size(537, 212);
            // 
            // panel_Divider
            // 
            this.panel_Divider.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_Divider.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Divider.Name = "panel_Divider";
            this.panel_Divider.Size = new System.Drawing.Size(2, 572);
            // 
            // panel_Right
            // 
            this.panel_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Right.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Right.Name = "panel_Right";
            this.panel_Right.Size = new System.Drawing.Size(353, 572);
            // 
            // panel_Right_ALL
            // 
            this.panel_Right_ALL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Right_ALL.Margin = new System.Windows.Forms.Padding(0);
            this.panel_Right_ALL.Name = "panel_Right_ALL";
            this.panel_Right_ALL.Size = new System.Drawing.Size(353, 572);
            // 
            // TurnersLayoutScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "TurnersLayoutScreen";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(896, 576);
            this.Controls.Add(this.panel_Right);
            this.Controls.Add(this.panel_Divider);
            this.Controls.Add(this.panel_Left);
            this.panel_Left.Controls.Add(this.panel_Left_Bottom);
            this.panel_Left.Controls.Add(this.panel_Left_Divider2);
            this.panel_Left.Controls.Add(this.panel_Left_Top2);
            this.panel_Left.Controls.Add(this.panel_Left_Divider1);
            this.panel_Left.Controls.Add(this.panel_Left_Top1);
            this.panel_Right.Controls.Add(this.panel_Right_ALL);
            this.panel_Left.ResumeLayout(false);
            this.panel_Divider.ResumeLayout(false);
            this.panel_Right.ResumeLayout(false);
            this.panel_Left_Top1.ResumeLayout(false);
            this.panel_Left_Divider1.ResumeLayout(false);
            this.panel_Left_Top2.ResumeLayout(false);
            this.panel_Left_Divider2.ResumeLayout(false);
            this.panel_Left_Bottom.ResumeLayout(false);
            this.panel_Right_ALL.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
