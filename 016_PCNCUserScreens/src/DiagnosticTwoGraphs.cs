using PcNcTerminalCommon;
using System.ComponentModel;

namespace PCNCUserScreens
{
    /// <summary>
    /// Screen built on the TurnersLayoutScreen layout. It adds no controls of its own, only the
    /// designer container.
    /// </summary>
    public class DiagnosticTwoGraphs : PcNcTerminalCommon.TurnersLayoutScreen
    {
        /// <summary>
        /// Необходимая переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public DiagnosticTwoGraphs()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // InitializeComponent always creates components, so this disposes it along with
                // anything added to it.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }

        #endregion
    }
}
