/*
 * Subscribes to active-channel changes on the shared screen manager. On each switch it checks
 * whether the channel is unreferenced and in Manual or MDI mode. If so, it returns to the start
 * screen and opens a persistent reference screen, loaded by reflection from an assembly in the
 * startup folder.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PcNcTerminalControllers
{
    // Shows the reference screen when the active channel needs referencing
    public class ReferenceController : Singleton<ReferenceController>
    {
        public ReferenceController()
        {
            // The handler is attached once, in the constructor, so checks happen only after the
            // singleton instance exists.
            Singleton<ScreenManager>.Instance.ActiveChannelChanged += scr_ActiveChannelChanged;
        }
        
        private void scr_ActiveChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            CheckReference();
        }

        private void CheckReference()
        {
            AbstractChannel channel = Singleton<ScreenManager>.Instance.ActiveChannel;

            if (channel != null && ! channel.IsReferred && ChannelModeNeedsReference())
            {
                Singleton<ScreenManager>.Instance.GoToStartScreen();

                string path = Path.Combine(Application.StartupPath, "PCNCUserScreens.dll");
                // The assembly is loaded by file path on every check that passes.
                Assembly assembly = Assembly.LoadFile(path);

                Singleton<ScreenManager>.Instance.NewPersistentScreen(assembly.GetType("PCNCUserScreens.ReferenceScreen"), true);
            }
        }

        private bool ChannelModeNeedsReference()
        {
            AbstractChannel channel = Singleton<ScreenManager>.Instance.ActiveChannel;
            if (channel is null) return true;

            ChannelModes mode = channel.Mode;

            if (mode == ChannelModes.Manual || mode == ChannelModes.MDI)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
