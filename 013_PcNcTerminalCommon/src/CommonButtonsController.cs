/*
 * Keeps the images for the standard soft keys and tracks whether the start button should offer
 * start, stop or nothing for the active channel. Init fills the image table and subscribes to two
 * ScreenManager events. Until Init runs, GetMetaImage returns null. Both event handlers recompute
 * the start-button state and then ask ScreenManager to refresh the panels on a background task.
 * The panel update sets captions on the F panel and reinitialises the M keys, unless a dialog
 * screen is active.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using EvvaVo;
using System.Threading.Tasks;

namespace PcNcTerminalCommon
{
    //Общий контроллер кнопок. Назначение «кнопкам» свойств по умолчанию
    public class CommonButtonsController : Singleton<CommonButtonsController>
    {
        /// <summary>
        /// Filled by Init. It stays null before that, which GetMetaImage treats as no image.
        /// </summary>
        public Dictionary<StandartSKeys, Image> _keys_images;

        /// <summary>
        /// Treats the bytes as metafile data by wrapping them in a memory stream and reading it as
        /// a Metafile. The overload used depends on the type of each CommonResources property.
        /// </summary>
        public static Image GetResourceImage(byte[] resource)
        {
            return new Metafile(new MemoryStream(resource));
        }
         
        public static Image GetResourceImage(Bitmap resource) 
        { 
            return (Image)resource; 
        }

        public Image GetMetaImage(StandartSKeys skey)
        {
            if (_keys_images == null)
                return null;
            Image resultMetafile = null;
            // TryGetValue leaves null for a key with no entry, so unknown keys and keys skipped by
            // a failed Init both yield null.
            _keys_images.TryGetValue(skey, out resultMetafile);
            return resultMetafile;
        }

        internal void Init()
        {
            try
            {
                // If loading any image throws, the exception is logged and the table keeps only
                // the entries added before it. The event subscriptions below still run.
                _keys_images = new Dictionary<StandartSKeys, Image>();
                _keys_images.Add(StandartSKeys.PageUp, GetResourceImage(CommonResources.PageUp));
                _keys_images.Add(StandartSKeys.Up, GetResourceImage(CommonResources.Up));
                _keys_images.Add(StandartSKeys.Left, GetResourceImage(CommonResources.Left));
                _keys_images.Add(StandartSKeys.Right, GetResourceImage(CommonResources.Right));
                _keys_images.Add(StandartSKeys.Down, GetResourceImage(CommonResources.Down));
                _keys_images.Add(StandartSKeys.PageDown, GetResourceImage(CommonResources.PageDown));
                _keys_images.Add(StandartSKeys.Enter, GetResourceImage(CommonResources.Enter));
                _keys_images.Add(StandartSKeys.Tab, GetResourceImage(CommonResources.Tab));
                _keys_images.Add(StandartSKeys.Checked, GetResourceImage(CommonResources.Checked));
            }
            catch (Exception ex) { Logger.LogException(ex); }
            Singleton<ScreenManager>.Instance.ChangeActiveChannelState += 
                new OnChangeChanState(_ScreenManager_ChangeActiveChannelState);
            Singleton<ScreenManager>.Instance.ChangeChannelMTDVector +=
                new OnChangeChannelMTDVector(_ScreenManager_ChangeChannelMTVector);
        }
        void _ScreenManager_ChangeChannelMTVector(object sender, ChangeChannelGMTDVectorEventArgs args)
        {
            // Senders that are not an AbstractChannelMTDVector are ignored, and then the panels
            // are not refreshed.
            AbstractChannelMTDVector MTDvector = sender as AbstractChannelMTDVector;
            if(MTDvector != null)
            {
                SetStartButtonState(MTDvector);
                UpdatePanels();
            }
        }

        void _ScreenManager_ChangeActiveChannelState(object sender, ChangeChanStateEventArgs args)
        {
            SetStartButtonState(args.state);
            UpdatePanels();
        }       

        private StartButtonStates _StartButtonState = StartButtonStates.Disabled;
        private enum StartButtonStates : int
        {
            Disabled = 0,
            ReadyForStart = 1,
            ReadyForStop = 2
        }

        /// <summary>
        /// Maps the channel state first, then lets the MTD vector override it. For example, Run
        /// gives ReadyForStop here, but becomes ReadyForStart if the vector reports
        /// WaitingForStart.
        /// </summary>
        private void SetStartButtonState(ChannelStates activeChannelState)
        {
            // Ready and ReadyForStart mean ready for start, Run
            // means ready for stop, and any other state disables the button.
            if (activeChannelState == ChannelStates.Ready || 
                activeChannelState == ChannelStates.ReadyForStart)
            {
                _StartButtonState = StartButtonStates.ReadyForStart;
            }
            else if (activeChannelState == ChannelStates.Run)
            {
                _StartButtonState = StartButtonStates.ReadyForStop;
            }
            else
            {
                _StartButtonState = StartButtonStates.Disabled;
            }
            // Reads the active channel from ScreenManager rather than from the event argument.
            UpdateWithButtonStateWithMTDVector(Singleton<ScreenManager>.Instance.ActiveChannel.MTDVector);
        }

        /// <summary>
        /// Changes the state only while the active channel is in Run. In any other state, or with a
        /// null vector, the value set earlier is kept.
        /// </summary>
        private void UpdateWithButtonStateWithMTDVector(AbstractChannelMTDVector MTDvector)
        {
            if (MTDvector == null) return;
            bool waitingForStart = MTDvector.WaitingForStart;
            if (Singleton<ScreenManager>.Instance.ActiveChannel.State == ChannelStates.Run & waitingForStart)
            {
                _StartButtonState = StartButtonStates.ReadyForStart;
            }
            else if(Singleton<ScreenManager>.Instance.ActiveChannel.State == ChannelStates.Run)
            {
                _StartButtonState = StartButtonStates.ReadyForStop;
            }
        }

        private void SetStartButtonState(AbstractChannelMTDVector MTDvector)
        {
            UpdateWithButtonStateWithMTDVector(MTDvector);
        }

        /// <summary>
        /// Starts the refresh on a task without waiting for it, so the event handler returns before
        /// ScreenManager.UpdatePanels finishes.
        /// </summary>
        private void UpdatePanels()
        {
            Task PanelUpdate = new Task(() => {
                Singleton<ScreenManager>.Instance.UpdatePanels();
            });
            PanelUpdate.Start();
        }

        public bool IsDialogActive()
        {
            BaseUserScreen activeScreen = Singleton<ScreenManager>.Instance.ActiveScreen;
            if (activeScreen == null)
                return false;
            Type activeScreenType = activeScreen.GetType(),
                dialogType = Type.GetType("PcNcTerminalCommon.BaseUserDialogScreen");

            if (activeScreenType.IsSubclassOf(dialogType))
                return true;
            return false;
        }

        internal void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            BaseUserScreen activeScreen = Singleton<ScreenManager>.Instance.ActiveScreen;
            if (activeScreen == null)
                return;
            if (IsDialogActive())
                return;
            if(activeScreen.GetType().BaseType.Name == "BaseUserDialogScreen")
                return;
            String activeScreenName = activeScreen.GetType().Name;
            if (activeScreen.StandartLastButton)
            {
                // The last F button gets one of two captions, chosen by the screen's class name:
                // StartScreen and ConnectionScreen get the first.
                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText =
                    (activeScreenName == "StartScreen" || activeScreenName == "ConnectionScreen") ?
                    "Выход" :
                    "Возврат";
            }

            // The log caption goes on the second-to-last button, only when the F panel has exactly
            // 10 buttons.
            if (activeScreen.ShowLogButton && fPanel.Buttons.Length == 10)
            {
                fPanel.Buttons[fPanel.Buttons.Length - 2].ButtonText = "Лог";
            }

            ScreenManager.Instance._Initialize_Mkeys(mPanel);
        }

        /// <summary>
        /// Takes no action and always returns false.
        /// </summary>
        public Boolean SPanelEventButtonClicked(IPCNCButton button)
        {
            return false;
        }

        /// <summary>
        /// Forwards every M panel click to ScreenManager and always returns true.
        /// </summary>
        public Boolean MPanelEventButtonClicked(IPCNCButton button)
        {
            ScreenManager.Instance.PlcButtonClick(button);
            return true;
        }
    }
}
