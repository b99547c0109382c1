/*
 * Shows the active channel's MDI string in a label, and defines the event data and the button and
 * check-box specialisations of the lab control container. NcDataUpdate works out the text and
 * background from the channel's mode and state. It stores them in shared fields under LockGui and
 * raises _data_changed. GuiUpdate later copies those fields into the label under the same lock and
 * clears the flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
namespace WinNcTestApp
{
  /// <summary>
  /// Вывод на экран строки MDI канала
  /// </summary>
  public class ChanMdiStringControl : ChanLabelControl
  {
    /// <summary>
    /// Last computed text and colour. NcDataUpdate writes them and GuiUpdate reads them, always
    /// while holding the GUI lock.
    /// </summary>
    protected string _labelText;
    protected Color _labelBackColor;

    public ChanMdiStringControl()
    {
      Name = "ChanMdiStringControlLab";
      _labelText = "";
      _labelBackColor = SystemColors.Control;

      TextControlUtilities.SetTextAndBackColor(_label, _labelText, _labelBackColor);
    }

    public override void NcDataUpdate()
    {
      string _text_data;
      Color _back_color_data;
      // With no channel, a channel not in MDI mode, or no MDI string, the label is blanked with
      // the control background.
      if (_activeChannel == null || _activeChannel.Mode != ChannelModes.MDI || _activeChannel.MdiString == null)
      {
        _text_data = "";
        _back_color_data = SystemColors.Control;
      }
      else
      {
        // Only Run, Paused and ExtOp show the MDI string on a Window background. Every other state
        // blanks it.
        switch (_activeChannel.State)
        {
          case ChannelStates.Run:
          case ChannelStates.Paused:
          case ChannelStates.ExtOp:
            _text_data = _activeChannel.MdiString.MdiString;
            _back_color_data = SystemColors.Window;
            break;
          default:
            _text_data = "";
            _back_color_data = SystemColors.Control;
            break;
        }
      }

      // Returning early when nothing differs means _data_changed is raised only on a real change.
      if (_labelText == _text_data && _labelBackColor == _back_color_data)
        return;

      // Text, colour and flag are written together inside the lock, so GuiUpdate never sees a
      // half-updated pair.
      LockGui();
      _labelText = _text_data;
      _labelBackColor = _back_color_data;
      _data_changed = true;
      UnlockGui();
    }

    public override void GuiUpdate()
    {
      LockGui();
      // The flag is cleared and the label refreshed in the same locked step as the fields are
      // read.
      _data_changed = false;
      TextControlUtilities.SetTextAndBackColor(_label, _labelText, _labelBackColor);
      UnlockGui();
    }

  }


  /// <summary>
  /// Pairs the clicked control with its index. The new() constraint limits T to controls with a
  /// parameterless constructor.
  /// </summary>
  public class ControlClickData<T> : EventArgs where T : Control, new()
  {
    public T control;
    public int controlNum;
    public ControlClickData(T control, int controlNum)
    {
      this.control = control;
      this.controlNum = controlNum;
    }
  }

  /// <summary>
  /// Управление лабораторными кнопками
  /// </summary>
  public class LabButtonsControl : LabControlsControl<Button>
  {

  }

  /// <summary>
  /// Управление лабораторными флажками
  /// </summary>
  public class LabCheckBoxControl : LabControlsControl<CheckBox>
  {

  }

}
