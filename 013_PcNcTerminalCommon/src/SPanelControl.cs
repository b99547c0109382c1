namespace PcNcTerminalCommon
{
    /// <summary>
    /// Боковая панель кнопок S (справа, кнопки экрана)
    /// </summary>
    public class SPanelControl : PCNCPanelControl
    {
        public SPanelControl(int numberOfButtons)
            : base(numberOfButtons, PanelOrientation.Vertical)
        {
        }
    }
}
