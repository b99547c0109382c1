using System;
using System.Windows.Forms;

namespace PCNCUserScreens
{
   /// <summary>
   /// Screen hosting ParamProgramControl. The control is created at field initialization and
   /// parented to fill the screen in the constructor.
   /// </summary>
   public class ParamProgramScreen : PcNcTerminalCommon.BaseUserScreen
   {
      private System.ComponentModel.IContainer components;
      private DravoTra.ParamProgramControl paramProgramControl = new DravoTra.ParamProgramControl();
      /// <summary>
      /// Вставка кадра цикла в редактор, из которого вызван экран.
      /// </summary>
      public Action<string> _DlgCycleBlock;

      public ParamProgramScreen()
      {
         InitializeComponent();
         paramProgramControl.Left = 0;
         paramProgramControl.Top = 0;
         paramProgramControl.Dock = DockStyle.Fill;
         paramProgramControl.Parent = this;
      }

      #region ICCIUserScreen Members

      public override EvvaVo.ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
      {
         base.InitControl(server, activate);
         paramProgramControl.InitControl(server, activate);
         // The list is cleared first, so a repeated InitControl leaves exactly one child control.
         _ChildControls.Clear();
         _ChildControls.Add(paramProgramControl);
         return EvvaVo.ErrorCodes.NoError;
      }

      public override void UpdatePanels(PcNcTerminalCommon.IPCNCPanel fPanel, PcNcTerminalCommon.IPCNCPanel mPanel, PcNcTerminalCommon.IPCNCPanel sPanel)
      {
         base.UpdatePanels(fPanel, mPanel, sPanel);
         fPanel.Buttons[0].ButtonText = "Вставить";
      }

      public override void OnFPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
      {
         // Function button 0 inserts the cycle's block at the editor's caret and goes back to it;
         // a refused value keeps the form open.
         string block;
         if (button.Index == 0 && (block = paramProgramControl.GetCycleBlock()) != null)
         {
            _DlgCycleBlock(block + "\n");
            Close();
         }
      }

      public override void OnShowUserScreen()
      {
      }

      /// <summary>
      /// Leaving this screen is always allowed.
      /// </summary>
      public override bool OnBeforeExit()
      {
         return true;
      }

      public override void UpdateInterfaceSettings(PcNcTerminalCommon.InterfaceSettings InterfaceSettings)
      {
         base.UpdateInterfaceSettings(InterfaceSettings);
      }

      #endregion

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      #region Component Designer generated code

      /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.AutoScaleMode = AutoScaleMode.None;
      }
      #endregion
   }
}
