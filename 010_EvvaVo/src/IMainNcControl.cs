/*
 * Pairs a main NC control, which holds the server and a list of child INcControl objects, with a
 * receiver that is told of init, destroy, GUI updates and NC data updates.
 */
using System.Collections.Generic;

namespace EvvaVo
{
    public interface IMainNcControlReceiver
    {
        void OnInitMainNcControl();
        void OnDestroyMainNcControl();

        void OnGuiUpdate();
        void OnNcDataUpdate();
    }

    public interface IMainNcControl
    {
        void InitMainNcControl();
        void DestroyMainNcControl();

        AbstractServer Server { get; set; }

        void ReloadControls();
        void AddControl(INcControl control);
        void RemoveControl(INcControl control);

        List<INcControl> GetNcControlsList();
    }
}
