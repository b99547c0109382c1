using System.Windows.Input;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EvvaVo;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// KeyStateInfo
    /// </summary>
    public struct KeyStateInfo
    {
        /// <summary>
        /// Snapshot of one key's state at the time of the query; it is not updated afterwards.
        /// </summary>
        private Keys _key;
        private bool _isPressed;
        private bool _isToggled;

        public KeyStateInfo(Keys key, bool ispressed, bool istoggled)
        {
            _key = key;
            _isPressed = ispressed;
            _isToggled = istoggled;
        }

        public static KeyStateInfo Default { get { return new KeyStateInfo(Keys.None, false, false); } }

        /// <summary>The requested key </summary>
        public Keys Key { get { return _key; } }
        /// <summary>Indicates the Hi Bit (&gt;1) is set indicating the key is depressed </summary>
        public bool IsPressed { get { return _isPressed; } }
        /// <summary>Indicates the Low Bit (&amp;1) is set indicating the key is toggled </summary>
        public bool IsToggled { get { return _isToggled; } }
    }

    /// <summary>
    /// KeyboardInfo wraps the Windows API's to get the current
    /// pressed state of any given key
    /// </summary>
    public class KeyboardInfo
    {
        private KeyboardInfo() { }

        public static KeyStateInfo GetKeyState(Keys key)
        {
            bool isToggled = false;
            bool isPressed = false;

            // Under Windows the low bit of the result marks toggled and bit 0x8000 marks pressed.
            // The sign-extended short still passes the 0x8000 mask.
            if (OSUtilites.IsRunningMono() != true)
            {
                short retKey = GetKeyState((int)key);
                isToggled = (retKey & 1) == 1;
                isPressed = (retKey & 0x8000) == 0x8000;
            }
            else
            {
                //  http://stackoverflow.com/questions/6270934/net-how-can-i-check-if-alt-is-pre
                isToggled = false;
                // Under Mono only the Shift, Control and Alt flags can report pressed, since plain
                // key codes share no bits with Control.ModifierKeys. Toggled is always false here.
                isPressed = ((Control.ModifierKeys & key) > 0);
            }

            return new KeyStateInfo(key, isPressed, isToggled);
        }

        [DllImport("user32")]
        private static extern short GetKeyState(int vKey);
    }
}
