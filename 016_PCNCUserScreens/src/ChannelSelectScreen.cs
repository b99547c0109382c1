/*
 * Hosts a channel-selection control as a main screen and maps the function and soft-key panel
 * buttons onto its actions. InitControl sets up the base screen and the control, registers the
 * control as a child, and subscribes to its panel-change event so the panels are redrawn when the
 * control asks. UpdatePanels labels the buttons and turns soft key 0 into a checkbox that mirrors
 * the nullable virtual-mode flag. Soft-key clicks move the selection, select a channel, toggle the
 * mode or request an NC reset.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;

namespace PCNCUserScreens
{
  public partial class ChannelSelectScreen : BaseMainScreen
  {
    public ChannelSelectScreen()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }

    public override ErrorCodes InitControl(AbstractServer server, bool activate)
    {
      base.InitControl(server, activate);
      channelSelectControl1.InitControl(server, activate);
      _ChildControls.Add(channelSelectControl1);

      // The handler is attached on each InitControl call, after the control has been initialized.
      channelSelectControl1.ChangeScreenPanel+=new OnChangeScreenPanel(channelSelectControl1_ChangeScreenPanel);

      return ErrorCodes.NoError;
    }

    void channelSelectControl1_ChangeScreenPanel(object sender, EventArgs args)
    {
      UpdatePanels();
    }

    public override void OnShowUserScreen()
    {
      channelSelectControl1.UpdateChannelsInfo();
    }

    public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
    {
      fPanel.Buttons[0].ButtonText = "Выбрать канал";
      fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";
      ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
      ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
      ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
      sPanel.Buttons[0].ButtonType = PCNCButtonType.Checkbox;
      // ChannelVirtMode is a nullable flag. For example, true gives the "ВКЛ" label with Checked
      // set, false gives "ВЫКЛ" unchecked, and null blanks and disables the button.
      if (channelSelectControl1.ChannelVirtMode != null)
      {
          sPanel.Buttons[0].ButtonText = (bool)channelSelectControl1.ChannelVirtMode ? "Вирт. режим\nВКЛ" : "Вирт. режим\nВЫКЛ";
          sPanel.Buttons[0].Checked = (bool)channelSelectControl1.ChannelVirtMode;
          sPanel.Buttons[0].ButtonEnabled = true;
      }
      else
      {
          sPanel.Buttons[0].ButtonText = "";
          sPanel.Buttons[0].Checked = false;
          sPanel.Buttons[0].ButtonEnabled = false;
      }
      // Fixed index 7, so the soft-key panel must have at least eight buttons.
      sPanel.Buttons[7].ButtonText = "Сброс системы";        
    }

    public override void OnFPanelButtonClicked(IPCNCButton button)
    {
      switch (button.Index)
      {
        case 0: channelSelectControl1.DoSelectChannel(); break;
      }
    }

    public override void OnSPanelButtonClicked(IPCNCButton button)
    {
      switch (button.Index)
      {
        case 1: channelSelectControl1.SelectPrevious(); break;
        case 4: channelSelectControl1.SelectNext(); break;
        case 6: channelSelectControl1.DoSelectChannel(); break;
        // Toggling changes the flag that button 0's text and Checked state are built from, so the
        // panels are refreshed straight away.
        case 0: channelSelectControl1.ToggleChannelVirtMode();
          UpdatePanels(); break;
        // With no NC function interface on the server, the reset click does nothing.
        case 7: if (_Server.NcFunctions != null)
          {
            _Server.NcFunctions.NcReset();
          }
        break;
      }
    }
  }
}
