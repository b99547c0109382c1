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
            // Returns up to two zero-based axis numbers for the active channel's handwheels. The
            // controller reports them one-based, with 0 meaning unassigned, so 3 becomes 2.
            // Servers without INcFunctions give an empty list, and failed queries are skipped.
            INcFunctions nc = server as INcFunctions;
            if (nc == null)
                return handwellsAxList;

            // Support 2-channel control
            // handwell axes are set in HandwheelAssignments struct
            for (int i = 0; i < 2; i++)        // maximum 2 handwell Axes
            {
                uint handwellAxNum = 0;

                ErrorCodes err = nc.GetChannelHandwheelAxNum(server.NcPanelActChannel.Number, (uint)i, out handwellAxNum);

                if (err == ErrorCodes.Ok)
                {
                    if (handwellAxNum > 0)
                        handwellsAxList.Add((int)(handwellAxNum - 1));
                }
            }

            return handwellsAxList;
        }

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

                // Unlike GetChannelHandwellsAxes, the number is used as a position in the
                // channel's axes list and the axis Index is returned. Numbers beyond the list
                // count are skipped.
                if (err == ErrorCodes.Ok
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
            List<AbstractAxis> AxList = Singleton<ScreenManager>.Instance.ActiveChannel.AxesListWithoutSpindles;

            int i = 0;
            foreach (AbstractAxis ax in AxList)
            {
                // Only the first seven axes get buttons; buttons not reached keep their old text
                // and tag. The last button is set to return afterwards, overwriting any axis
                // written there on a short panel.
                if (i == 7) break;

                panel.Buttons[i].ButtonText = ax.Name;
                panel.Buttons[i].Tag = ax.Index;

                i++;
            }

            panel.Buttons[panel.Buttons.Length - 1].ButtonText = "Возврат";
        }
        public static void SetStandartSKey(IPCNCPanel sPanel, StandartSKeys key, bool active = true)
        {
            // The key's enum value is the button's position on the panel.
            SetStandartSKey(sPanel.Buttons[(int)key], key, active);
        }

        public static void SetStandartSKey(IPCNCButton b, StandartSKeys key, bool active = true)
        {
            b.ButtonImage = Singleton<CommonButtonsController>.Instance.GetMetaImage(key);

            switch (key)
            {
                case StandartSKeys.PGUP:
                    b.ButtonText = "Стр вверх";
                    break;
                // Only the arrow keys get MultiClick, and their existing text is left as it is.
                // MultiClick is never cleared here.
                case StandartSKeys.UP:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.LEFT:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.RIGHT:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.DOWN:
                    b.MultiClick = true;
                    break;
                case StandartSKeys.PGDN:
                    b.ButtonText = "Стр вниз";
                    break;
                case StandartSKeys.ENTER:
                    b.ButtonText = "Ввод";
                    break;
                case StandartSKeys.TAB:
                    b.ButtonText = "Таб";
                    break;
            }

            b.ButtonEnabled = active;
        }

        public static void FillStandartSButtons(IPCNCPanel sPanel, bool enter = true, bool tab = true)
        {
            SetStandartSKey(sPanel, StandartSKeys.PGUP, true);
            SetStandartSKey(sPanel, StandartSKeys.UP, true);
            SetStandartSKey(sPanel, StandartSKeys.LEFT, true);
            SetStandartSKey(sPanel, StandartSKeys.RIGHT, true);
            SetStandartSKey(sPanel, StandartSKeys.DOWN, true);
            SetStandartSKey(sPanel, StandartSKeys.PGDN, true);
            if (enter)
                SetStandartSKey(sPanel, StandartSKeys.ENTER, true);
            if (tab)
                SetStandartSKey(sPanel, StandartSKeys.TAB, true);
        }

        public static bool OnStandartSButtonClicked(IPCNCButton button, out string keys)
        {
            keys = "";
            // keys gets SendKeys syntax. Tab is handled here by the active screen and leaves keys
            // empty; any other button returns false.
            switch (button.Index)
            {
                case (int)StandartSKeys.PGUP:
                    keys = "{PGUP}";
                    break;
                case (int)StandartSKeys.UP:
                    keys = "{UP}";
                    break;
                case (int)StandartSKeys.LEFT:
                    keys = "{LEFT}";
                    break;
                case (int)StandartSKeys.RIGHT:
                    keys = "{RIGHT}";
                    break;
                case (int)StandartSKeys.DOWN:
                    keys = "{DOWN}";
                    break;
                case (int)StandartSKeys.PGDN:
                    keys = "{PGDN}";
                    break;
                case (int)StandartSKeys.ENTER:
                    keys = "{ENTER}";
                    break;
                case (int)StandartSKeys.TAB:
                    Singleton<ScreenManager>.Instance.ActiveScreen.TabButtonPress();
                    return true;
                default:
                    return false;
            }
            return true;
        }
    }
}
