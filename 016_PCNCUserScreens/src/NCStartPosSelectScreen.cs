/*
 * Hosts an NCStartPosSelectControl as a user screen where the operator picks a position in the
 * active channel's program and starts from it by one of several search strategies, or computes run
 * time. InitControl wires the child into the base screen's _ChildControls and makes this screen
 * its IEditorOwner. OnShowUserScreen and SetActiveProgFromChannel compare the current channel and
 * its program file with what the control holds, then clear the editor or load the file.
 * UpdatePanels derives button texts and enabled states from the control's flags and from the
 * server and channel state. The button handlers either open the control's dialogs or go back and
 * call SelectStartPos.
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
   public class NCStartPosSelectScreen : BaseUserScreen, IEditorOwner
   {
      /// <summary>
      /// Channel whose program the control last showed. Each show compares it with the screen
      /// manager's active channel, so a channel switch clears the editor; UpdatePanels reads its
      /// state.
      /// </summary>
      private AbstractChannel _activeChannel;
      private System.ComponentModel.IContainer components;
      private NCStartPosSelectControl _ncStartPosSelectControl;

      private readonly string _help_str_pattern_short = "Строка: {0}, Смещение {1}, Позиция {2}";
      /// <summary>
      /// Same as the short pattern plus the current search text as the fourth value.
      /// </summary>
      private readonly string _help_str_pattern = "Строка: {0}, Смещение {1}, Позиция {2}, Поиск {3}";
      private bool[] _arrayOfButtonsActivity = new bool[8];

      public NCStartPosSelectScreen()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Base initialization runs first, then the child gets the same server and flag. Owner set to
      /// this routes the editor's caret and text callbacks back here. The result is always NoError,
      /// whatever the base call returned.
      /// </summary>
      public override ErrorCodes InitControl(AbstractServer server, bool activate)
      {
         base.InitControl(server, activate);      

         _ncStartPosSelectControl.InitControl(server, activate);
         _ncStartPosSelectControl.Owner = this;
         _ChildControls.Add(_ncStartPosSelectControl);

         return ErrorCodes.NoError;
      }

      /// <summary>
      /// The child is torn down before the base, the reverse of the order in InitControl.
      /// </summary>
      public override void DestroyControl()
      {
         _ncStartPosSelectControl.DestroyControl();
         base.DestroyControl();
      }

      private void _ncStartPosSelectControl_UpdatePanels()
      {
         base.UpdatePanels();
      }

      public override void OnShowUserScreen()
      {
         base.OnShowUserScreen();
         // Any change of the manager's active channel, including to or from null, clears the
         // editor. The call is marshalled with Invoke when it comes from another thread, because
         // Windows Forms controls may only be touched on the thread that created them.
         if (_ScreenManager.ActiveChannel != _activeChannel)
         {
            _activeChannel = _ScreenManager.ActiveChannel;
            if (this.InvokeRequired)
            {
               Action action = _ncStartPosSelectControl.CleanEditor;
               Invoke(action);
            }
            else
               _ncStartPosSelectControl.CleanEditor();
         }
         // Even on the same channel, the editor is cleared when the channel's file name resolves
         // to a program file other than the one the control holds. A null FilePosition or an empty
         // file name leaves the editor as it is.
         if (_activeChannel != null && _activeChannel.FilePosition != null)
         {
            string fileName = _activeChannel.FilePosition.Filename;

            if (string.IsNullOrEmpty(fileName))
               return;

            if (_Server.FileManager.FindProgramFile(fileName) != _ncStartPosSelectControl.ProgrammFile)
            {
               if (this.InvokeRequired)
               {
                  Action action = _ncStartPosSelectControl.CleanEditor;
                  Invoke(action);
               }
               else
                  _ncStartPosSelectControl.CleanEditor();
            }
         }
      }

      public override bool OnBeforeExit()
      {
         // Exit is refused whenever the base refuses. Otherwise the control gets ExecuteGoTo(0)
         // and is deactivated before the screen closes.
         if (!base.OnBeforeExit())
            return false;

         _ncStartPosSelectControl.ExecuteGoTo(0);
         _ncStartPosSelectControl.DeactivateInternal();
         return true;
      }

      public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
      {
         fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";

         // While the control works in the background or has no file, the first eight function
         // buttons are all disabled and no texts are set.
         if (_ncStartPosSelectControl.BkGrndWork || !_ncStartPosSelectControl.FileWasSet)
         {
            fPanel.Buttons[0].ButtonEnabled = false;
            fPanel.Buttons[1].ButtonEnabled = false;
            fPanel.Buttons[2].ButtonEnabled = false;
            fPanel.Buttons[3].ButtonEnabled = false;
            fPanel.Buttons[4].ButtonEnabled = false;
            fPanel.Buttons[5].ButtonEnabled = false;
            fPanel.Buttons[6].ButtonEnabled = false;
            fPanel.Buttons[7].ButtonEnabled = false;
         }
         else
         {
            fPanel.Buttons[0].ButtonText = "Время выполнения\nдо кадра УП";
            fPanel.Buttons[1].ButtonText = "Время выполнения\nдо конца УП";
            fPanel.Buttons[2].ButtonEnabled = true;
            fPanel.Buttons[2].ButtonText = "Поиск...";
            fPanel.Buttons[4].ButtonText = "Переход...";
            sPanel.Buttons[5].ButtonText = "Найти далее";

            // The null test comes after the control has already been used above, so in practice
            // only CanFindNext decides whether soft button 5 is disabled.
            if (_ncStartPosSelectControl == null || !_ncStartPosSelectControl.CanFindNext())
               sPanel.Buttons[5].ButtonEnabled = false;

            // Starting from a chosen position needs an OPC client connection and the active
            // channel ready to start its selected program, the state in which the Auto screen
            // offers this screen; otherwise those buttons are disabled and the screen returns to
            // the previous one.
            bool workAvaliable = true;
            // The checks short-circuit left to right, so the state checks never read a null
            // _Server or _activeChannel.
            if (_Server == null || _Server.NcFunctions == null || _activeChannel == null
               || _Server.ConnectState != ConnectStates.Connected
               || _activeChannel.State != ChannelStates.ReadyForStart)
               workAvaliable = false;

            fPanel.Buttons[5].ButtonText = "Поиск без предыстории";
            fPanel.Buttons[6].ButtonText = "Поиск с предысторией";

            fPanel.Buttons[5].ButtonEnabled = workAvaliable;
            fPanel.Buttons[6].ButtonEnabled = workAvaliable;
            fPanel.Buttons[0].ButtonEnabled = workAvaliable;
            fPanel.Buttons[1].ButtonEnabled = workAvaliable;

            sPanel.Buttons[0].ButtonText = "Нумерация";
            // The checked state mirrors the control's numbering flag, which soft button 0 toggles.
            sPanel.Buttons[0].Checked = _ncStartPosSelectControl.NumberEnable;

            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);

            // This is reached only when a file is set and no background work runs. During
            // background work the buttons are disabled but the screen stays open.
            if (!workAvaliable)
               _ScreenManager.PrevScreen();
         }
      }

      public override void OnFPanelButtonClicked(IPCNCButton button)
      {
         switch (button.Index)
         {
            // Buttons 0 and 1 both compute run time from the beginning. The flag selects up to the
            // chosen block (false) or to the end of the program (true). The screen returns to the
            // previous one before the search starts: the channel leaves ReadyForStart then, and
            // UpdatePanels, called on that change, would leave once more from a screen still shown.
            case 0:
               {
                  _ScreenManager.PrevScreen();
                  _ncStartPosSelectControl.SelectStartPos(SearchStrategy.FromBeginingWithCalculations, false);
                  break;
               }
            case 1:
               {
                  _ScreenManager.PrevScreen();
                  _ncStartPosSelectControl.SelectStartPos(SearchStrategy.FromBeginingWithCalculations, true);
                  break;
               }
            // Buttons 2 and 4 open the control's dialog with different mode arguments, redraw the
            // panels, then move focus into the dialog.
            case 2:
               {
                  _ncStartPosSelectControl.FindDialogCall(1);
                  UpdatePanels();
                  _ncStartPosSelectControl.SetFocusedDialog();
               }
               break;
            case 4:
               {
                  _ncStartPosSelectControl.FindDialogCall(3);
                  UpdatePanels();
                  _ncStartPosSelectControl.SetFocusedDialog();
               }
               break;
            case 5:
               {
                  _ScreenManager.PrevScreen();
                  _ncStartPosSelectControl.SelectStartPos(SearchStrategy.WithoutHistory, false);
                  break;
               }
            // Buttons 5 and 6 differ only in the strategy, WithoutHistory or WithHistory. Like 0
            // and 1, both leave the screen before the search is called.
            case 6:
               {
                  _ScreenManager.PrevScreen();
                  _ncStartPosSelectControl.SelectStartPos(SearchStrategy.WithHistory, false);
                  break;
               }
         }
      }

      public override void OnSPanelButtonClicked(IPCNCButton button)
      {
         // Soft key 0 flips numbering and redraws so its checked state follows; soft key 5 repeats
         // the search with Find(false). Every button is then offered to ButtonHelpers, and a
         // recognised standard key such as the arrows enabled in UpdatePanels is sent to the
         // control as a key string.
         switch (button.Index)
         {
            case 0:
               {
                  _ncStartPosSelectControl.NumberEnable = !_ncStartPosSelectControl.NumberEnable;
                  UpdatePanels();
               }
               break;
            case 5:
               {
                  _ncStartPosSelectControl.Find(false);
               }
               break;
         }
         string controlKey;
         if (ButtonHelpers.OnStandartSButtonClicked(button, out controlKey))
            _ncStartPosSelectControl.SendKeysToControl(controlKey);
      }

      public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
      {
         base.UpdateInterfaceSettings(interfaceSettings);
      }

      #region IEditorOwner Members


      public void SetTextChanged(object sender)
      {
      }

      /// <summary>
      /// Help text is written only once _ScreenManager is set; before that, caret moves are
      /// ignored.
      /// </summary>
      public void SetCaretPos(Point pos, int offset)
      {
         if (_ScreenManager != null)
         {
            HelpText = string.Format(_help_str_pattern_short, pos.Y, pos.X, offset);
         }
      }
      public void SetCaretPos(Point pos, int offset, string find, string replace)
      {
         if (_ScreenManager != null)
         {
            HelpText = string.Format(_help_str_pattern, pos.Y, pos.X, offset, find, replace);
         }
      }


      //Реализация интерфейса

      public void LockUIButtons()
      {
      }

      public void UnlockUIButtons()
      {
      }
      #endregion

      /// <summary>
      /// An already loaded file goes straight to the control together with the channel, and the
      /// panels are refreshed. Otherwise the method waits for FileLoaded, whose handler calls it
      /// again.
      /// </summary>
      private void LoadFile(AbstractProgramFile file)
      {
         if (file.IsLoaded)
         {
            _ncStartPosSelectControl.SetNcFile(file, _activeChannel);
            UpdatePanels();
         }
         else
         {
            file.FileLoaded += new EventHandler<EventArgs>(file_FileLoaded);
         }
      }

      /// <summary>
      /// The handler unsubscribes first, so it runs once per wait. Removal with a new delegate
      /// works because delegates compare equal by target and method. It then re-enters LoadFile on
      /// the UI thread.
      /// </summary>
      void file_FileLoaded(object sender, EventArgs e)
      {
         AbstractProgramFile file = sender as AbstractProgramFile;
         if (file == null)
            return;

         file.FileLoaded -= new EventHandler<EventArgs>(file_FileLoaded);

         if (InvokeRequired)
         {
            Action<AbstractProgramFile> action = LoadFile;
            Invoke(action, new object[] { file });
         }
         else
         {
            LoadFile(file);
         }
      }

      /// <summary>
      /// Every activation change makes the control re-evaluate whether a file is set, which
      /// UpdatePanels reads through FileWasSet.
      /// </summary>
      protected override void SetActive(bool value)
      {
         base.SetActive(value);
         if (_ncStartPosSelectControl != null)
            _ncStartPosSelectControl.UpdateFileWasSet();
      }

      /// <summary>
      /// Unlike OnShowUserScreen, a different program is loaded here rather than just cleared, and
      /// the control is activated afterwards. A null channel or FilePosition changes nothing. With
      /// an empty file name, _activeChannel has already been replaced before the method returns.
      /// </summary>
      public void SetActiveProgFromChannel(AbstractChannel channel)
      {
         if (channel != null && channel.FilePosition != null)
         {
            _activeChannel = channel;
            string fileName = channel.FilePosition.Filename;
            if (string.IsNullOrEmpty(fileName))
               return;
            AbstractProgramFile prog = _Server.FileManager.FindProgramFile(fileName);
            if (prog != _ncStartPosSelectControl.ProgrammFile)
            {
               Action<AbstractProgramFile> action = LoadFile;
               action(prog);
            }
            _ncStartPosSelectControl.UpdateFileWasSet();
            _ncStartPosSelectControl.ActivateInternal();
         }
      }

      /// <summary>
      /// A static check handed to the control type, so it needs no screen instance.
      /// </summary>
      public static bool ShouldOpen(NcFileInfo fileInfo)
      {
         return DravoTra.NCStartPosSelectControl.ShouldWorkWithFile(fileInfo);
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
         this._ncStartPosSelectControl = new DravoTra.NCStartPosSelectControl();
         this.SuspendLayout();
         // 
         // _ncStartPosSelectControl
         // 
         this._ncStartPosSelectControl.Active = false;
         this._ncStartPosSelectControl.BackColor = System.Drawing.SystemColors.Control;
         this._ncStartPosSelectControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         this._ncStartPosSelectControl.ControlBackColor = System.Drawing.SystemColors.Control;
         this._ncStartPosSelectControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this._ncStartPosSelectControl.ControlFontLargeSize = 1.25F;
         this._ncStartPosSelectControl.ControlFontSmallSize = 0.75F;
         this._ncStartPosSelectControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
         this._ncStartPosSelectControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
         this._ncStartPosSelectControl.Dock = System.Windows.Forms.DockStyle.Fill;
         this._ncStartPosSelectControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
         this._ncStartPosSelectControl.ForeColor = System.Drawing.SystemColors.ControlText;
         this._ncStartPosSelectControl.HeaderBackColor = System.Drawing.Color.Empty;
         this._ncStartPosSelectControl.HeaderFont = null;
         this._ncStartPosSelectControl.HeaderForeColor = System.Drawing.Color.Empty;
         this._ncStartPosSelectControl.Location = new System.Drawing.Point(1, 1);
         this._ncStartPosSelectControl.Name = "_ncStartPosSelectControl";
         this._ncStartPosSelectControl.Size = new System.Drawing.Size(650, 442);
         this._ncStartPosSelectControl.TabIndex = 0;
         this._ncStartPosSelectControl.TabStop = false;
         // 
         // NCStartPosSelectScreen
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.Controls.Add(this._ncStartPosSelectControl);
         this.Name = "NCStartPosSelectScreen";
         this.Padding = new System.Windows.Forms.Padding(1);
         this.Size = new System.Drawing.Size(652, 444);
         this.ResumeLayout(false);
      }
      #endregion

   }
}
