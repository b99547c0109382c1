/*
 * Owns one interface, one machine and one layout settings object and loads all three on
 * construction. It also relays two argument-less change notifications to any subscribers.
 */
using System.Xml.Serialization;
using System.Resources;
using System.Windows.Forms;

using EvvaVo;

namespace PcNcTerminalCommon
{
    public class SettingsContainer : Singleton<SettingsContainer>
    {
        private InterfaceSettings _IS = new InterfaceSettings();
        private MachineSettings _MS = new MachineSettings();
        private LayoutSettings _LS = new LayoutSettings();

        public InterfaceSettings InterfaceSettings { get { return _IS; } }
        public MachineSettings MachineSettings { get { return _MS; } }
        public LayoutSettings LayoutSettings { get { return _LS; } }

        public SettingsContainer()
        {
            LoadStandartSettings();
        }

        /// <summary>
        /// Each Load result is ignored and true is always returned, so a failed load is not
        /// reported through this value.
        /// </summary>
        public bool LoadStandartSettings()
        {
            _IS.Load();
            _MS.Load();
            _LS.Load();

            return true;
        }

        public event SettingsChanged eventSettingsChanged;
        public event PropertiesChanged eventPropertiesChanged;      

        public void FireSettingsChanged()
        {
            eventSettingsChanged?.Invoke();
        }

        public void FirePropertiesChanged()
        {
            eventPropertiesChanged?.Invoke();
        }
    }
}
