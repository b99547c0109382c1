/*
 * Full-size graphics view for MDI mode that hosts a GraphicMotionControl. Most of its IMDIModeView
 * members are empty: the text members return an empty string and null. InitControl needs
 * ParentScreen to be assigned first, because plotter settings are read from it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;

namespace PCNCUserScreens
{
	public partial class MDIMode_graphics_full : BaseUserScreen, IMDIModeView, IGraphicControl
  {
    private IEditorOwner _owner;

    public MDIModeScreen ParentScreen { get; set; }

    public MDIMode_graphics_full()
		{
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    private CoordinateSystemType _currentCoordinateSystem = CoordinateSystemType.WCS;

    public void SetUserZeroOffset()
    {
    }

    public GraphicMotionControl GraphicMotionControl
    {
      get { return graphicMotionControl; }
    }

    public override ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
    {
      base.InitControl(server, activate);
      // ParentScreen must be set before this call. The plotter settings are applied before the
      // graphic control's own InitControl runs.
      graphicMotionControl.SetPlotterSettings(ParentScreen.GraphPlotterSettings);

      graphicMotionControl.InitControl(server, activate);
      // Clearing first means a repeated InitControl still leaves exactly one child entry.
      _ChildControls.Clear();
      _ChildControls.Add(graphicMotionControl);

      return ErrorCodes.NoError;
    }

    public void SetProgramViewCtrl(ProgramViewControl progCtrl)
    {
    }

    public void FreeProgControl()
    {
    }

    public string MdiString
    {
      get { return ""; }
    }

    public IList<string> MdiStrings
    {
      // Returns null, not an empty list, so callers have to handle null.
      get { return null; }
    }

    public void OnMDIShowView()
    {
    }

    public void OnMDIBlockCorrection()
    {
    }

    public IEditorOwner Owner
    {
      get { return _owner; }
      set { _owner = value; }
    }

    public void UpdateTextForView(NcCodeEditor editor)
    {
    }

    public CoordinateSystemType CurrentCoordinateSystem
    {
      set { _currentCoordinateSystem = value; }
    }

    public void ChangeActiveChannelState()
    {
    }

    public override void UpdateInterfaceSettings(PcNcTerminalCommon.InterfaceSettings InterfaceSettings)
    {
      base.UpdateInterfaceSettings(InterfaceSettings);

      // After the base class applies the new settings, the plotter is resized to match.
      graphicMotionControl.GraphPlotter.ResizePlotter();
    }

    public void UpdateView()
    {
    }

    public void SetGraphActiveChannel(AbstractChannel channel)
    {
      // The channel argument is not used. The control refreshes from its own active channel and
      // coordinate system.
      graphicMotionControl.UpdateViewByActiveChannelAndCoordinateSystem();
    }
  }
}
