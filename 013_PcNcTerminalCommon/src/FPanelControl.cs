namespace PcNcTerminalCommon
{
    /// <summary>
    /// Панель функциональных кнопок F (внизу окна)
    /// </summary>
    public class FPanelControl : PCNCPanelControl
    {
        public FPanelControl(int numberOfButtons)
            : base(numberOfButtons, PanelOrientation.Horizontal)
        {
        }
    }
}
