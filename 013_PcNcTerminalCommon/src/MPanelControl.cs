namespace PcNcTerminalCommon
{
    /// <summary>
    /// Панель кнопок M (справа, кнопки ПЛК)
    /// </summary>
    public class MPanelControl : PCNCPanelControl
    {
        public MPanelControl(int numberOfButtons)
            : base(numberOfButtons, PanelOrientation.Vertical)
        {
        }
    }
}
