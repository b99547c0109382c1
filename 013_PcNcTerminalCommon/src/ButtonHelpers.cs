/*
 * Fills soft-key panels and reads the handwheel assignments of the active NC channel. The two
 * handwheel methods ask the server, through INcFunctions, about slots 0 and 1 and turn the 1-based
 * axis numbers it reports into positions or axis indices. The other methods set text, tags, images
 * and flags on panel buttons, where a standard key's enum value is also its button position.
 * OnStandartSButtonClicked maps a pressed button back to a key name or, for Tab, acts on the
 * active screen itself.
 */
using System.Collections.Generic;
using System.Linq;

using EvvaVo;
using System;


namespace PcNcTerminalCommon
{
    public static class ButtonHelpers
    {
        /// <summary>
        /// Used for 2 channel TMC620
        /// </summary>
        /// <returns></returns>
        public static List<int> GetChannelHandwellsAxes(AbstractServer server)
        {
            // Handwell axes can be a list
            List<int> handwellsAxList = new List<int>();
            // A reported 0 means the slot is unassigned, and a failed query is skipped, so the
            // list holds zero to two entries. Non-zero numbers are 1-based and are returned
            // zero-based without any check against the axis list: a reported 3 becomes 2. A server
            // that is not INcFunctions yields an empty list.
            INcFunctions nc = server as INcFunctions;
            if (nc == null)
                return handwellsAxList;

            // Support 2-channel control
            // handwell axes are set in HandwheelAssignments struct
            for (int i = 0; i < 2; i++)        // maximum 2 handwell Axes
            {
                uint handwellAxNum = 0;

                ErrorCodes err = nc.GetChannelHandwheelAxNum(server.NcPanelActChannel.Number, (uint)i, out handwellAxNum);

                if (err == ErrorCodes.NoError)
                {
                    if (handwellAxNum > 0)
                        handwellsAxList.Add((int)(handwellAxNum - 1));
                }
            }

            return handwellsAxList;
        }

        /// <summary>
        /// Runs the same queries, but each number is used as a 1-based position in the active
        /// channel's axis list, and that axis's Index is returned. For example, with four axes a
        /// reported 2 yields the Index at position 1, while a reported 5 fails the count check and
        /// is left out.
        /// </summary>
        public static List<int> GetHandwellsAxes(AbstractServer server)
        {
            // Handwell axes can be a list
            List<int> handwellsAxList = new List<int>();
            var nc = server as INcFunctions;
            if (nc == null)
            {
                return handwellsAxList;
            }

            // Support 2-channel control
            // handwell axes are set in HandwheelAssignments struct
            for (int i = 0; i < 2; i++)        // maximum 2 handwell Axes
            {
                uint handwellAxNum = 0;

                ErrorCodes err = nc.GetChannelHandwheelAxNum(
                    server.NcPanelActChannel.Number,
                    (uint)i,
                    out handwellAxNum);

                if (err == ErrorCodes.NoError
                    && handwellAxNum > 0
                    && ((AbstractAxesList)server.NcPanelActChannel.AxesList).GetCount() >= handwellAxNum)
                {
                    handwellsAxList.Add(((AbstractAxesList)server.NcPanelActChannel.AxesList).GetAt((int)(handwellAxNum - 1)).Index);
                }
            }

            return handwellsAxList;
        }


        public static void FillAxesButtons(IPCNCPanel panel)
        {
            // Spindles are excluded. Only the first seven axes get buttons 0–6, each with the axis
            // name as its text and the axis Index as its Tag.
            List<AbstractAxis> AxList = Singleton<ScreenManager>.Instance.ActiveChannel.AxesListWithoutSpindles;

            int i = 0;
            foreach (AbstractAxis ax in AxList)
            {
                if (i == 7) break;

                panel.Buttons[i].ButtonText = ax.Name;
                panel.Buttons[i].Tag = ax.Index;

                i++;
            }

            // This runs after the loop, so the last button gets the fixed return label whatever
            // the panel length.
            panel.Buttons[panel.Buttons.Length - 1].ButtonText = "Возврат";
        }
        /// <summary>
        /// The enum value is used directly as the button position, so the panel's buttons must
        /// follow the StandartSKeys order.
        /// </summary>
        public static void SetStandartSKey(this IPCNCPanel sPanel, StandartSKeys key, bool active = true)
        {
            SetStandartSKey(sPanel.Buttons[(int)key], key, active);
        }

        public static void SetStandartSKey(IPCNCButton b, StandartSKeys key, bool active = true)
        {
            // Every key gets its image here. The page, Enter and Tab keys also get a text label;
            // the four arrows get no text and are marked MultiClick. Keys outside the switch only
            // get the image and the enabled state.
            b.ButtonImage = Singleton<CommonButtonsController>.Instance.GetMetaImage(key);

            switch (key)
            {
                case StandartSKeys.PageUp:
                    b.ButtonText = "Стр вверх";
                    break;
                case StandartSKeys.Up:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.Left:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.Right:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.Down:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.PageDown:
                    b.ButtonText = "Стр вниз";
                    break;
                case StandartSKeys.Enter:
                    b.ButtonText = "Ввод";
                    break;
                case StandartSKeys.Tab:
                    b.ButtonText = "Таб";
                    break;
            }

            b.ButtonEnabled = active;
        }

        /// <summary>
        /// The six navigation keys are always set. Enter and Tab are set only when asked for;
        /// otherwise their buttons are left untouched.
        /// </summary>
        public static void FillStandartSButtons(IPCNCPanel sPanel, bool enter = true, bool tab = true)
        {
            SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
            SetStandartSKey(sPanel, StandartSKeys.Up, true);
            SetStandartSKey(sPanel, StandartSKeys.Left, true);
            SetStandartSKey(sPanel, StandartSKeys.Right, true);
            SetStandartSKey(sPanel, StandartSKeys.Down, true);
            SetStandartSKey(sPanel, StandartSKeys.PageDown, true);
            if (enter)
                SetStandartSKey(sPanel, StandartSKeys.Enter, true);
            if (tab)
                SetStandartSKey(sPanel, StandartSKeys.Tab, true);
        }

        /// <summary>
        /// Dispatches on button.Index, which must equal the StandartSKeys value. Navigation keys
        /// return true with a brace-style key name. Tab calls TabButtonPress and returns true with
        /// keys empty. Any other index returns false with keys empty, so the caller handles that
        /// button.
        /// </summary>
        public static bool OnStandartSButtonClicked(IPCNCButton button, out string keys)
        {
            keys = "";
            switch (button.Index)
            {
                case (int)StandartSKeys.PageUp:
                    keys = "{PGUP}";
                    break;
                case (int)StandartSKeys.Up:
                    keys = "{UP}";
                    break;
                case (int)StandartSKeys.Left:
                    keys = "{LEFT}";
                    break;
                case (int)StandartSKeys.Right:
                    keys = "{RIGHT}";
                    break;
                case (int)StandartSKeys.Down:
                    keys = "{DOWN}";
                    break;
                case (int)StandartSKeys.PageDown:
                    keys = "{PGDN}";
                    break;
                case (int)StandartSKeys.Enter:
                    keys = "{ENTER}";
                    break;
                case (int)StandartSKeys.Tab:
                    Singleton<ScreenManager>.Instance.ActiveScreen.TabButtonPress();
                    return true;
                default:
                    return false;
            }
            return true;
        }
    }
}
