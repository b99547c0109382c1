/*
 * Holds the editor's configuration: nested settings objects for the viewer, components and kernel
 * PLC, plus flags and periods, all as plain get/set members with no validation. The constructor
 * creates each nested settings object, so a new instance never has null nested settings, and it
 * also resets several defaults.
 */
using FBComponents;
using FBViewer;

namespace FBEditor
{
    public class FBEditorSettings
    {
        FBViewerSettings viewerSettings;
        public FBViewerSettings ViewerSettings
        {
            get { return viewerSettings; }
            set { viewerSettings = value; }
        }

        FBComponentsSettings componentsSettings;
        public FBComponentsSettings ComponentsSettings
        {
            get { return componentsSettings; }
            set { componentsSettings = value; }
        }

        /// <summary>
        /// Unlike the other members, this is a public field rather than a property.
        /// </summary>
        public KernelPlcSettings KernelPlcSettings;

        bool timerRun = true;
        public bool TimerRun
        {
            get { return timerRun; }
            set { timerRun = value;}
        }


        bool updateDataFromCore = true;
        public bool UpdateDataFromCore
        {
            get { return updateDataFromCore; }
            set { updateDataFromCore = value; }
        }

        bool showTransferInformation;
        public bool ShowTransferInformation
        {
            get { return showTransferInformation; }
            set { showTransferInformation = value; }
        }

        bool showMessagePauseStopModel;
        public bool ShowMessagePauseStopModel
        {
            get { return showMessagePauseStopModel; }
            set { showMessagePauseStopModel = value; }
        }

        /// <summary>
        /// The constructor later sets this to 300, and constructors run after field initializers,
        /// so a new instance reports 300, not 100.
        /// </summary>
        int periodUpdateTerminal = 100;
        public int PeriodUpdateTerminal
        {
            get { return periodUpdateTerminal; } 
            set { periodUpdateTerminal = value; }
        }

        int periodUpdateCore;
        public int PeriodUpdateCore
        {
            get { return periodUpdateCore; }
            set { periodUpdateCore = value; }
        }

        bool autoSave = true;
        public bool AutoSave
        {
            get { return autoSave; }
            set { autoSave = value; }
        }

        /// <summary>
        /// The constructor does not touch this field or autoSave, so their initializer values (5
        /// and true) are the effective defaults.
        /// </summary>
        int autoSavePeriod = 5;
        public int AutoSavePeriod
        {
            get { return autoSavePeriod; }
            set { autoSavePeriod = value; }
        }

        /// <summary>
        /// Values assigned here override the field initializers above.
        /// </summary>
        public FBEditorSettings()
        {
            viewerSettings = new FBViewerSettings();
            componentsSettings = new FBComponentsSettings();
            KernelPlcSettings = new KernelPlcSettings();

            timerRun = true;
            updateDataFromCore = true;

            showTransferInformation = false;
            showMessagePauseStopModel = true;

            periodUpdateTerminal = 300;
            periodUpdateCore = 0;
        }
    }
}
