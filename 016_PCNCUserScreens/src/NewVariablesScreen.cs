/*
 * Wraps a VariablesControl as a user screen. InitControl initializes it with the server, adds it
 * to the base screen's child list and subscribes to its UpdatePanels event, so the control can ask
 * for the panels to be redrawn; DestroyControl undoes this. The screen itself only labels the last
 * function button and enables the left, right and down standard soft keys. Its button handlers act
 * on nothing, and interface settings go to both the base and the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using PcNcCommClient;
using PcNcTerminalCommon;
using EvvaVo;
using DravoTra;

namespace PCNCUserScreens
{
   public class NewVariablesScreen : BaseUserScreen
   {
      private System.ComponentModel.IContainer components;
      private VariablesControl _variablesControl;

      public NewVariablesScreen()
      {
         InitializeComponent();
      }

      public override ErrorCodes InitControl(AbstractServer server, bool activate)
      {
         base.InitControl(server, activate);

         _variablesControl.InitControl(server, activate);
         _ChildControls.Add(_variablesControl);
         _variablesControl.UpdatePanels += new DlgVoid(_ncStartPosSelectControl_UpdatePanels);

         return ErrorCodes.NoError;
      }

      public override void DestroyControl()
      {
         // The event is unsubscribed before the control is destroyed. Removal with a fresh
         // delegate works because delegates compare equal by target and method.
         this._variablesControl.UpdatePanels -= new DlgVoid(_ncStartPosSelectControl_UpdatePanels);
         _variablesControl.DestroyControl();
         base.DestroyControl();
      }

      /// <summary>
      /// Routes the control's request to the base's parameterless UpdatePanels.
      /// </summary>
      private void _ncStartPosSelectControl_UpdatePanels()
      {
         base.UpdatePanels();
      }

      public override void OnShowUserScreen()
      {
         base.OnShowUserScreen();
      }

      public override bool OnBeforeExit()
      {
         if (!base.OnBeforeExit())
            return false;
         return true;
      }
      
      public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
      {
         fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";


         ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
         ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
         ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);

      }

      public override void OnFPanelButtonClicked(IPCNCButton button)
      {
         switch (button.Index)
         {
         }
      }

      public override void OnSPanelButtonClicked(IPCNCButton button)
      {
         switch (button.Index)
         {
         }
      }

      public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
      {
         base.UpdateInterfaceSettings(interfaceSettings);
         // Unlike the start-position screen, settings are also pushed down to the child control.
         _variablesControl.UpdateInterfaceSettings(interfaceSettings);
      }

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
         this._variablesControl = new DravoTra.VariablesControl();
         this.SuspendLayout();
         // 
         // _batchSettingsControl
         // 
         this._variablesControl.Active = false;
         this._variablesControl.BackColor = System.Drawing.SystemColors.Control;
         this._variablesControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this._variablesControl.ControlBackColor = System.Drawing.SystemColors.Control;
         this._variablesControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this._variablesControl.ControlFontLargeSize = 1.25F;
         this._variablesControl.ControlFontSmallSize = 0.75F;
         this._variablesControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
         this._variablesControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
         this._variablesControl.Dock = System.Windows.Forms.DockStyle.Fill;
         this._variablesControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this._variablesControl.ForeColor = System.Drawing.SystemColors.ControlText;
         this._variablesControl.HeaderBackColor = System.Drawing.Color.Empty;
         this._variablesControl.HeaderFont = null;
         this._variablesControl.HeaderForeColor = System.Drawing.Color.Empty;
         this._variablesControl.Location = new System.Drawing.Point(1, 1);
         this._variablesControl.Name = "_batchSettingsControl";
         this._variablesControl.Size = new System.Drawing.Size(650, 442);
         this._variablesControl.TabIndex = 0;
         this._variablesControl.TabStop = false;
         // 
         // VariablesScreen
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.Controls.Add(this._variablesControl);
         this.Name = "VariablesScreen";
         this.Padding = new System.Windows.Forms.Padding(1);
         this.Size = new System.Drawing.Size(652, 444);
         this.ResumeLayout(false);
      }
      #endregion
   }
}
