using System.Linq;
using BrameLia;
using Xunit;

namespace Tests
{
    public class BrameLiaTests
    {
        [Fact]
        public void PanelLaysItselfOutFromTheMicroConfig()
        {
            using (var panel = new GarriToOpPanelControl())
            {
                panel.ScaleModifier = 1;
                panel.LoadLocalConfig("PanelConfig_Micro");
                Assert.NotNull(panel.Config);
                Assert.Equal(panel.Config.Layout.Width, panel.Width);
                Assert.NotEmpty(panel.Buttons);
                Assert.Equal(panel.Config.Buttons.Count, panel.Buttons.Count);
                Assert.Contains(panel.Buttons, b => b.Config.Function == KeyFuncTypes.PanelActivation);
                Assert.NotEmpty(panel.MSW);
            }
        }
    }
}
