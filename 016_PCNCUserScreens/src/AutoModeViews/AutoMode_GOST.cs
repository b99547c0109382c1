using PcNcTerminalCommon;

namespace PCNCUserScreens.AutoModeViews
{
    /// <summary>
    /// Укрупнённый вид автоматического режима: стандартный вид с крупным шрифтом позиций осей и
    /// программы.
    /// </summary>
    public class AutoMode_GOST : AutoMode_tuners
    {
        public AutoMode_GOST()
        {
            _axes.CurrentCtrlFontSizeKind = FontSizeKind.LargeSize;
            _program.CurrentCtrlFontSizeKind = FontSizeKind.LargeSize;
        }
    }
}
