/*
 * Internal contract for MDI-mode views: access to the parent screen and editor owner, the current
 * MDI text as a single string and as a list, block correction and refresh hooks, attaching and
 * freeing a program view control, and responding to changes of the active channel.
 */
using System.Collections.Generic;
using EvvaVo;
using DravoTra;

namespace PCNCUserScreens
{
    internal interface IMDIModeView
    {
        MDIModeScreen ParentScreen { get; set; }
        string MdiString { get; }
        IList<string> MdiStrings { get; }
        void OnMDIShowView();
        void OnMDIBlockCorrection();
        IEditorOwner Owner { get; set; }
        void UpdateTextForView(NcCodeEditor editor);
        void UpdateView();
        void SetUserZeroOffset();
        CoordinateSystemType CurrentCoordinateSystem { set; }
        void SetProgramViewCtrl(ProgramViewControl progCtrl);
        void ChangeActiveChannelState();
        void FreeProgControl();
    }
}
