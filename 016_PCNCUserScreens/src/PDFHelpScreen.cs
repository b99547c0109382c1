/*
 * Shows a PDFHelpControl that fills the screen and maps panel buttons onto it. The control is
 * created with the field and parented in the constructor after InitializeComponent; InitControl
 * initializes it with the server and makes it the only entry in _ChildControls. Function buttons
 * load a document and turn pages, soft buttons 1 and 4 scroll by sending key strings, and exit is
 * never refused.
 */
using System;
using System.Windows.Forms;

namespace PCNCUserScreens
{
   public class PDFHelpScreen : PcNcTerminalCommon.BaseUserScreen
   {
      private System.ComponentModel.IContainer components;
      private DravoTra.PDFHelpControl pdfControl = new DravoTra.PDFHelpControl();

      public PDFHelpScreen()
      {
         InitializeComponent();
         pdfControl.Left = 0;
         pdfControl.Top = 0;
         pdfControl.Dock = DockStyle.Fill;
         pdfControl.Parent = this;
      }

      #region ICCIUserScreen Members

      public override EvvaVo.ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
      {
         base.InitControl(server, activate);
         pdfControl.InitControl(server, activate);
         // Clearing before Add keeps a single child entry even if InitControl runs more than once.
         _ChildControls.Clear();
         _ChildControls.Add(pdfControl);
         return EvvaVo.ErrorCodes.NoError;
      }

      public override void UpdatePanels(PcNcTerminalCommon.IPCNCPanel fPanel, PcNcTerminalCommon.IPCNCPanel mPanel, PcNcTerminalCommon.IPCNCPanel sPanel)
      {
         base.UpdatePanels(fPanel, mPanel, sPanel);

         // Texts are written only when a function panel is supplied, after the base's own setup.
         // The last index labels the final button whatever the panel's size.
         if (fPanel != null)
         {
            fPanel.Buttons[0].ButtonText = "Load";
            fPanel.Buttons[1].ButtonText = "NextPage";
            fPanel.Buttons[2].ButtonText = "PrevPage";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Назад";         
         }
         PcNcTerminalCommon.ButtonHelpers.SetStandartSKey(sPanel, EvvaVo.StandartSKeys.Left, true);
         PcNcTerminalCommon.ButtonHelpers.SetStandartSKey(sPanel, EvvaVo.StandartSKeys.Right, true);            
      }

      public override void OnFPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
      {
         // Function button 0 loads the PDF through LoadMasterPdf; buttons 1 and 2 turn the page.
         if (button.Index == 0)
         {
            pdfControl.LoadMasterPdf();
         }
         else if (button.Index == 1)
         {
            // Page turns go through the same key path as scrolling, using the SendKeys notation
            // {PGDN} and {PGUP}.
            pdfControl.SendKeysToControl("{PGDN}");
         }
         else if (button.Index == 2)
         {
            pdfControl.SendKeysToControl("{PGUP}");
         }
      }

      public override void OnSPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
      {
         switch(button.Index)
         {
            case 1:
            {
               pdfControl.SendKeysToControl("{UP}");
               break;
            }
            case 4:
            {
               pdfControl.SendKeysToControl("{DOWN}");
               break;
            }
         }

         // The screen is redrawn after every soft button, including those without a case.
         Refresh();
      }

      public override void OnShowUserScreen()
      {
      }

      /// <summary>
      /// Exit is always allowed, and nothing is reset when the screen is shown again.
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
