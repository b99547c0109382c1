/*
 * Main window of the function-block editor. It hosts each open program or library diagram in its
 * own tab page and keeps the list of open editors and the active editor in step with those pages.
 * It also links the editor to a kernel client through one shared handler that carries the logger,
 * the component manager and the current model. The constructor builds the settings, logger,
 * component manager and kernel handler in a fixed order and wires their events before it refreshes
 * menus and status. New documents from the creation wizard and files from the open dialog both end
 * in NewDocumentInNewPage, and the bulk-close methods select each page and then call
 * CloseActiveTab.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing.Printing;
using System.Diagnostics;
using PcNcCommClient;
using EvvaVo;
using SoftPlcDeviceConfirurator;
using FBComponents;
using FBViewer;
using SoftPlcLogger;
using SoftPlcClient;

using System.ComponentModel;

using System.Drawing;
using SoftPlcVisualizationTurningMachine;
using FBEditor.Plc_Load_Actions;

namespace FBEditor
{
    public partial class FBEditorMainForm : Form
    {
        protected SoftPlcClientForm spcf;
        /// <summary>
        /// Created in the constructor before the component manager and the timers, because their
        /// settings are read from it there; NewDocumentInNewPage also hands its viewer settings to
        /// every new viewer.
        /// </summary>
        protected FBEditorSettings fbSettings;
        protected SoftPlcDeviceConfigForm confFrm;
        protected TurningMachineVisualization turnVisForm;
        /// <summary>
        /// Editor of the selected tab; CloseActiveTab sets it to null while a page is removed, and
        /// the methods below dereference it without a null check, so they expect at least one open
        /// document.
        /// </summary>
        protected IPLC_Editor activeDocument;
        /// <summary>
        /// CloseActiveTab clears this when the document being closed is the one it refers to, so it
        /// does not keep a closed editor.
        /// </summary>
        protected IPLC_Editor debugModel;
        protected IPlcLoggerHandler plcLogger;
        /// <summary>
        /// Shared link to the kernel: it gets the logger and the component manager in the
        /// constructor and the client in Connect, and CloseActiveTab resets its model to null.
        /// </summary>
        protected IPlcModelToKernelHandler plcKernelHandler;
        protected FBComponentManager componentsManager;
        /// <summary>
        /// One entry per open editor: NewDocumentInNewPage adds it before its tab page exists and
        /// CloseActiveTab removes it.
        /// </summary>
        protected List<IPLC_Editor> listPlcEditors;
        protected Dictionary<GroupBlocks, bool> showGroupBlocks;
        protected bool collapsePropertyGrid;
        protected ListPlcObjectsControl listPlcObjectsControl;
        protected TransferDataInfoForm frmTransferData; //Вывод текста в отдельном окне
        /// <summary>
        /// Name of the running process, read once in the constructor.
        /// </summary>
        private string processName;
        private string kernelIP;
        /// <summary>
        /// This and the next flag are set only by the three-argument constructor; with the other
        /// constructors they stay false.
        /// </summary>
        private bool autoConnect;
        private bool autoLoadProgramFromKernel;

        protected MenuStrip menuStrip1;
        protected ToolStripMenuItem FileToolStripMenuItem;
        protected ToolStripMenuItem ExitToolStripMenuItem;
        protected ToolStripMenuItem EditToolStripMenuItem;
        protected ToolStripMenuItem HelpToolStripMenuItem;
        protected ToolStrip toolStripBlocksAdditional;
        protected ToolStripComboBox toolStripBoxBlocks;
        protected ToolStripButton toolStripBtnAddBlock;
        protected ToolStripSeparator toolStripSeparator1;
        protected ToolStripContainer toolStripContainer1;
        protected ToolStrip toolStripFileWork;
        protected ToolStrip toolStripScale;
        protected ToolStripButton toolStripBtnIn;
        protected ToolStripButton toolStripBtnOut;
        protected ToolStripButton NewFileToolStripButton;
        protected ToolStripButton OpenFileToolStripButton;
        protected ToolStripButton SaveFileToolStripButton;
        protected ToolStripButton PrintToolStripButton;
        protected ToolStripSeparator toolStripSeparator;
        protected ToolStripButton CutToolStripButton;
        protected ToolStripButton CopyToolStripButton;
        protected ToolStripButton PasteToolStripButton;
        protected ToolStripSeparator toolStripSeparator2;
        protected ToolStripButton HelpToolStripButton;
        protected ToolStripTextBox toolStripTextBoxScale;
        protected ToolStrip toolStripMenuBlocks;
        protected ToolStripButton BtnAddPlcObj_In;
        protected ToolStripButton BtnAddPlcObj_Out;
        protected ToolStripButton BtnAddPlcObj_And;
        protected ToolStripButton BtnAddPlcObj_Or;
        protected ToolStripButton BtnAddPlcObj_Not;
        protected ToolStripButton BtnAddPlcObj_Add;
        protected ToolStripButton BtnAddPlcObj_Sub;
        protected ToolStripButton BtnAddPlcObj_Mul;
        protected ToolStripButton BtnAddPlcObj_Div;
        protected ToolStripButton BtnAddPlcObj_D;
        protected ToolStripButton BtnAddPlcObj_RS;
        protected ToolStripButton BtnAddPlcObj_Timer;
        protected ToolStripButton BtnAddPlcObj_Counter;
        protected ToolStripMenuItem NewFileToolStripMenuItem;
        protected ToolStripMenuItem OpenFileToolStripMenuItem;
        protected ToolStripMenuItem SaveToolStripMenuItem;
        protected ToolStripMenuItem SaveAsToolStripMenuItem;
        protected ToolStripSeparator toolStripMenuItem1;
        protected ToolStripSeparator SeparatorToolStripMenuItem6;
        protected ToolStripMenuItem UndoToolStripMenuItem;
        protected ToolStripMenuItem RedoToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem3;
        protected ToolStripMenuItem CutToolStripMenuItem;
        protected ToolStripMenuItem CopyToolStripMenuItem;
        protected ToolStripMenuItem PasteToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem4;
        protected ToolStripMenuItem ClearToolStripMenuItem;
        protected ToolStripMenuItem SelectAllToolStripMenuItem;
        protected ToolStripMenuItem ServiceToolStripMenuItem;
        protected ToolStripMenuItem AboutToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem5;
        protected ToolStripMenuItem ToFrontToolStripMenuItem;
        protected ToolStripMenuItem ToBackToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem7;
        protected SplitContainer splitContainer1;
        protected PropertyGrid PropertyGridPlcModel;
        protected SplitContainer splitContainer2;
        protected ToolStripButton BtnAddPlcObj_Compare;
        protected ToolStripMenuItem SettingsToolStripMenuItem;
        protected System.Windows.Forms.Timer timer_upd_info;
        protected ToolStrip ModelToolStrip;
        protected ToolStripButton GetFromKernelToolStripButton;
        protected ToolStripButton SendToKernelToolStripButton;
        protected ToolStripSeparator toolStripSeparator4;
        protected ToolStripButton TestToolStripButton;
        protected ToolStripButton StartToolStripButton;
        protected ToolStripButton StopToolStripButton;
        protected ToolStripButton VerifyToolStripButton;
        protected ToolStripSeparator toolStripSeparator9;
        protected ToolStripButton CompileToolStripButton;
        protected ToolStripMenuItem ModelToolStripMenuItem;
        protected ToolStripMenuItem SendToKernelToolStripMenuItem;
        protected ToolStripMenuItem GetCountObjToolStripMenuItem;
        protected ToolStripMenuItem GetFromKernelToolStripMenuItem;
        protected ToolStripMenuItem ClearModelInCoreToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem1;
        protected ToolStripMenuItem SendAndGetToolStripMenuItem;
        protected ToolStripMenuItem StartToolStripMenuItem;
        protected ToolStripMenuItem StopToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem2;
        protected ToolStripButton BtnAddPlcObj_TrueTimer;
        protected ToolStripButton BtnAddPlcObj_MultiPlexer;
        protected ToolStripMenuItem ShowGettingObjToolStripMenuItem;
        protected ToolStripMenuItem ReloadModelToolStripMenuItem;
        protected ToolStripButton BtnAddPlcObj_InSynch;
        protected ToolStripButton BtnAddPlcObj_OutSynch;
        protected ToolStripButton BtnAddPlcObj_SR;
        protected ToolStripMenuItem тестToolStripMenuItem;
        protected ToolStripMenuItem задатьЗначениеВыхода1ToolStripMenuItem;
        protected ToolStripMenuItem задатьЗначениеВхода0ToolStripMenuItem;
        protected ToolStripMenuItem перерисовать0ОбъектToolStripMenuItem;
        protected ToolStripMenuItem ExportToolStripMenuItem;
        protected ToolStripMenuItem ToXMLToolStripMenuItem;
        protected ToolStripMenuItem ImportToolStripMenuItem;
        protected ToolStripMenuItem FromXMLToolStripMenuItem;
        protected ToolStripMenuItem DeviceConfigToolStripMenuItem;
        protected TabControl tabControlDocuments;
        protected ToolStripMenuItem ViewToolStripMenuItem;
        protected ToolStripMenuItem ScaleToolStripMenuItem;
        protected ToolStripMenuItem Scale25ToolStripMenuItem;
        protected ToolStripMenuItem Scale50ToolStripMenuItem;
        protected ToolStripMenuItem Scale100ToolStripMenuItem;
        protected ToolStripMenuItem Scale200ToolStripMenuItem;
        protected ToolStripMenuItem Scale400ToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem8;
        protected ToolStripMenuItem AutoScaleToolStripMenuItem;
        protected ToolStripMenuItem LogToolStripMenuItem;
        protected ToolStripSeparator SeparatorToolStripMenuItem9;
        protected ToolStripMenuItem PrintToolStripMenuItem;
        protected ToolStripMenuItem PrintingToolStripMenuItem;
        protected ToolStripMenuItem FastPrintToolStripMenuItem;
        protected ToolStripMenuItem PreviewPrintToolStripMenuItem;
        protected ToolStripSeparator toolStripMenuItem2;
        protected ContextMenuStrip contextMenuTabs;
        protected ToolStripMenuItem CloseTabMenuItem;
        protected ToolStripMenuItem CloseAllButThisTabMenuItem;
        protected ToolStripSeparator toolStripSeparator11;
        protected ToolStripMenuItem SaveTabMenuItem;
        protected ToolStripMenuItem SaveAsTabMenuItem;
        protected ToolStripSeparator toolStripSeparator12;
        protected ToolStripMenuItem ReloadTabMenuItem;
        protected ToolStripMenuItem PrintTabMenuItem;
        protected ToolStripMenuItem LibraryToolStripMenuItem;
        protected ToolStripMenuItem LibraryLinkSettingsToolStripMenuItem;
        protected ToolStripSeparator toolStripSeparator14;
        protected ToolStripMenuItem CopyFullFilePathTabMenuItem;
        protected ToolStripMenuItem OpenFolderTabMenuItem;
        protected ToolStripSeparator toolStripMenuItem3;
        protected ToolStripMenuItem CloseAllTabsMenuItem;
        protected ToolStripMenuItem ImportUserLibraryToolStripMenuItem;
        protected ToolStripMenuItem jPGToolStripMenuItem;
        protected ToolStripStatusLabel KernelStatusLabel;
        protected ToolStripStatusLabel toolStripStatusLabel4;
        protected ToolStripStatusLabel toolStripStatusLabel1;
        protected ToolStripStatusLabel ModelStatusLabel;
        protected ToolStripStatusLabel StatusRun1;
        protected ToolStripStatusLabel StatusRun2;
        protected ToolStripStatusLabel toolStripStatusLabelInfo;
        protected StatusStrip statusStrip1;
        protected ContextMenuStrip contextMenuViewer;
        protected ToolStripMenuItem CutContextMenuItem;
        protected ToolStripMenuItem CopyContextMenuItem;
        protected ToolStripMenuItem PasteContextMenuItem;
        protected ToolStripMenuItem SelectAllContextMenuItem;
        protected ToolStripSeparator toolStripSeparator5;
        protected ToolStripMenuItem StepToForwardToolStripMenuItem;
        protected ToolStripMenuItem StepToBackToolStripMenuItem;
        protected ToolStripSeparator toolStripSeparator8;
        protected ToolStripMenuItem ToForwardToolStripMenuItem;
        protected ToolStripMenuItem toolStripMenuItem8;
        protected ToolStripSeparator toolStripSeparator13;
        protected ToolStripMenuItem ChangeInputsContextMenuItem;
        protected ToolStripMenuItem PropertiesBlockContextMenuItem;
        protected ToolStripMenuItem InfoAboutDocumentToolStripMenuItem;
        protected ToolStripSeparator toolStripMenuItem4;
        protected ContextMenuStrip contextMenuUserBlocks;
        protected ToolStripMenuItem ContextMenuSaveUserBlock;
        protected ToolStripMenuItem ContextMenuOpenUserBlock;
        protected ToolStripMenuItem ContextMenuRemoveUserBlock;
        protected ToolStripMenuItem SaveLibraryContextMenuitem;
        protected ToolStripMenuItem EditLibraryContextMenuItem;
        protected ToolStripSeparator toolStripMenuItem5;
        protected ToolStripMenuItem OpenFileOldVersionToolStripMenuItem;
        protected ToolStripMenuItem ImportLibraryToolStripMenuItem;
        protected ToolStripButton PauseToolStripButton;
        protected ToolStripSeparator toolStripSeparator3;
        protected ToolStripButton SettingsToolStripButton;
        protected ToolStripSeparator toolStripSeparator7;
        protected ToolStripMenuItem PauseToolStripMenuItem;
        protected ToolStripMenuItem RemoveToolStripMenuItem;
        protected ToolStripSeparator toolStripMenuItem6;
        protected ToolStripMenuItem DelToolStripMenuItem;
        protected ToolStripMenuItem SortModelToolStripMenuItem;
        protected ToolStripMenuItem ContextMenuReplaceUserBlock;
        protected ToolStripMenuItem ContextMenuRemoveAllUserBlocks;
        protected ToolStripButton BtnAddPlcObj_CDRIVE;
        protected System.Windows.Forms.Timer timer_autosave;
        protected ToolStripSeparator toolStripMenuItem7;
        protected ToolStripMenuItem testToolStripMenuItem1;
        protected ToolStripMenuItem test2ToolStripMenuItem;
        protected ToolStripMenuItem VerifyModelToolStripMenuItem;
        protected ToolStripMenuItem FixIDsToolStripMenuItem;
        protected ToolStripSeparator toolStripMenuItem9;
        protected ToolStripMenuItem VerifyLibraryToolStripMenuItem;
        protected ToolStripMenuItem FixIDsLibraryToolStripMenuItem;
        protected ToolStripSeparator toolStripMenuItem10;
        protected ToolStripButton VarTableToolStripButton;
        protected ToolStripButton DebugToolStripButton;
        protected ToolStripMenuItem ReplaceLibraryContextMenuItem;
        protected ToolStripMenuItem ChangeInOutContextMenuItem;
        protected ToolStripMenuItem KernelClientToolStripMenuItem;
        protected ToolStripButton PointerToolStripButton;
        protected ToolStripButton RegionToolStripButton;
        protected ToolStripMenuItem saveModelToKernelByFileToolStripMenuItem;
        protected ToolStripMenuItem reloadModelInKernelToolStripMenuItem;
        protected ToolStripSeparator toolStripMenuItem11;
        private IContainer components;
        private ToolStripMenuItem visualizationToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem12;
        private ToolStripMenuItem testVisToolStripMenuItem1;
        private ToolStripMenuItem saveAsImageToolStripMenuItem;
        private ToolStripMenuItem SetVarToolStripMenuItem;
        private ToolStripMenuItem SortModel_ToolStripMenuItem;
        private ToolStripMenuItem SortLibrary_ToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusLabelMemory;
        private ToolStripStatusLabel toolStripStatusLabelGCCollect;
        private ToolStripMenuItem variablesToolStripMenuItem;
        protected ToolStripMenuItem ShowAllContactsContextMenuItem;
        protected ToolStripMenuItem HideAllContactsContextMenuItem;
        protected ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem turningVisualizationToolStripMenuItem;
        private ToolStripMenuItem CreateVarToolStripMenuItem;

        /// <summary>
        /// Chains to the address constructor with an empty address.
        /// </summary>
        public FBEditorMainForm() : this(string.Empty)
        {                        
        }

        private bool updateWorkingSetMemory = true;
        private bool updatePagedMemory = true;

        public FBEditorMainForm(string ip)
        {
            kernelIP = ip;
            confFrm = new SoftPlcDeviceConfigForm();
            listPlcEditors = new List<IPLC_Editor>();
            showGroupBlocks = new Dictionary<GroupBlocks, bool>();
            frmTransferData = new TransferDataInfoForm();
            processName = Process.GetCurrentProcess().ProcessName;

            // Must run before the lines below, which use the tool strips, split containers, status
            // strip and timers that it creates.
            InitializeComponent();
            // Mono does not turn a strip in the left panel vertical as .NET does, and lays the left
            // panel from the container's top, under the tool strips that the form places there.
            toolStripMenuBlocks.LayoutStyle = ToolStripLayoutStyle.VerticalStackWithOverflow;
            toolStripMenuBlocks.Padding = new Padding(0, toolStripFileWork.Height, 0, 0);

            // The object list is built in code and docked to fill the upper pane of
            // splitContainer2; its selection event is wired further down.
            listPlcObjectsControl = new ListPlcObjectsControl();
            splitContainer2.Panel1.Controls.Add(listPlcObjectsControl);
            listPlcObjectsControl.Dock = DockStyle.Fill;
            listPlcObjectsControl.Location = new System.Drawing.Point(0, 0);
            listPlcObjectsControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            listPlcObjectsControl.Name = "listPlcObjectsControl";
            listPlcObjectsControl.Size = new System.Drawing.Size(248, 242);
            listPlcObjectsControl.TabIndex = 0;
            // Moves the status strip into the bottom panel of the tool strip container so it sits
            // under the document area.
            statusStrip1.Parent = toolStripContainer1.BottomToolStripPanel;

            // The logger comes first because the kernel handler created below is given it.
            plcLogger = new PlcLoggerHandler();
            plcLogger.OnAddLogMessage += plcLoggerOnAddLogMessage;
            fbSettings = new FBEditorSettings();
            // The component manager reports changes to user objects through this event and takes
            // its component settings from fbSettings.
            componentsManager = new FBComponentManager();
            componentsManager.ChangeUserObjects += fbComponentsChangeUserObjects;
            componentsManager.ComponentsSettings = fbSettings.ComponentsSettings;

            // The information timer gets its period from the settings but starts disabled.
            timer_upd_info.Interval = fbSettings.PeriodUpdateTerminal;
            timer_upd_info.Enabled = false;
            timer_autosave.Enabled = fbSettings.AutoSave;
            // The auto-save period is converted from minutes to milliseconds: a setting of 5 gives
            // 300000.
            timer_autosave.Interval = fbSettings.AutoSavePeriod * 60000;
            plcKernelHandler = new PlcModelToKernelHandler();
            plcKernelHandler.PlcLogger = plcLogger;
            plcKernelHandler.ComponentManager = componentsManager;

            confFrm.FormClosed += confFrm_FormClosed;

            listPlcObjectsControl.OnSelectPlcObjects += listPlcObjectsControl_OnSelectPlcObjects;

            // Menus and the kernel and model labels are refreshed only now, once the handler and
            // the manager they can read exist.
            UpdateMenuPlcObjects(true);
            UpdateKernelState();
            UpdateModelState();

            // Splits the form 80/20 and the side panel 50/50: a 1000-pixel-wide splitContainer1
            // gets its splitter at 800, and a 500-pixel-high splitContainer2 gets its splitter at
            // 250, with each side panel at least 100 pixels.
            if (splitContainer1 != null && splitContainer2 != null)
            {
                splitContainer1.SplitterDistance = (int)(splitContainer1.Width * 0.8);
                splitContainer2.SplitterDistance = (int)(splitContainer2.Height * 0.5);

                splitContainer2.Panel1MinSize = 100;
                splitContainer2.Panel2MinSize = 100;
            }

        }

        /// <summary>
        /// The address constructor runs first, so both flags are still false throughout its body
        /// and are stored only afterwards.
        /// </summary>
        public FBEditorMainForm(string ip, bool autoConnect, bool autoLoadProgramFromKernel) : this(ip)
        {
            this.autoConnect = autoConnect;
            this.autoLoadProgramFromKernel = autoLoadProgramFromKernel;
        }

        /// <summary>
        /// Hands the kernel client to the kernel handler and to the device configuration form, then
        /// listens for its connection changes and refreshes the kernel status.
        /// </summary>
        public virtual void Connect(AbstractCommClient client)
        {
            AddLogMessage(PlcMsgType.Info, "Подключение к объекту взаимодействия с ядром",
                "Передача ссылки на подключение взаимодействия с ядром", false);
            // A null client only logs an error, and the handler and configuration form keep
            // whatever client they had before.
            if (client == null)
            {
                AddLogMessage(PlcMsgType.Error, "Подключение к объекту взаимодействия с ядром",
                "Ссылка на объект пустая, взаимодействия с ядром нет", false);
                return;
            }
            // The same client object serves as both the NC client and the server of the handler.
            plcKernelHandler.ClientNc = client;
            plcKernelHandler.Server = client;
            if (confFrm != null)
            { 
                confFrm.Connect(client);
            }
            // The handler is subscribed only after the handler's client is set, and
            // UpdateKernelState then shows the new client's state at once.
            plcKernelHandler.ClientNc.ChangeConnectState += client_ChangeConnectState;
            UpdateKernelState();

            AddLogMessage(PlcMsgType.Info, "Подключение к объекту взаимодействия с ядром", "Ссылка удачно передана", false);
        }

        /// <summary>
        /// The wizard's result picks the action: OK builds an empty document of the chosen type,
        /// Yes opens an XML file, Retry imports from XML, and any other result does nothing.
        /// </summary>
        public virtual void NewDocumentInNewPage()
        {
            MasterCreateProjectForm masterCreateProjectForm = new MasterCreateProjectForm();
            DialogResult dialogResult = masterCreateProjectForm.ShowDialog();
            if( dialogResult == DialogResult.OK)
            {
                // The viewer gets its file name, region-created handler and the current selection
                // mode before it is placed on a page.
                FBViewerControl fbDocument = new FBViewerControl(masterCreateProjectForm.TypeFbDocument, componentsManager);
                fbDocument.SetFullFileName(masterCreateProjectForm.GetFullFileName());
                fbDocument.NewRegionCreatingEnd += OnNewRegionCreated;
                fbDocument.IsSelectionMode = IsSelectionMode;
                NewDocumentInNewPage(ref fbDocument);
            }
            else if(dialogResult == DialogResult.Yes)
            {
                OpenDocument(FileType.XML);
            }
            else if(dialogResult == DialogResult.Retry)
            {
                ImportFromXML();
            }
            // Focus goes to whichever document is active afterwards, which may be an already open
            // one if the wizard was cancelled.
            if(activeDocument != null)
            {
                activeDocument.SetFocus();
            }
             
        }

        /// <summary>
        /// Gives the viewer the shared settings, name and context menu, places it on a new page and
        /// selects that page.
        /// </summary>
        public virtual void NewDocumentInNewPage(ref FBViewerControl fbDocument)
        {
            // The page count before adding is the new page's index: with two pages open, the new
            // page gets index 2 and the name "2".
            int tabCount = tabControlDocuments.TabPages.Count;
            fbDocument.ViewerSettings = fbSettings.ViewerSettings;
            fbDocument.Name = EditorCommon.NameOfFbViewer;
            fbDocument.ContextMenuStrip = contextMenuViewer;
            // On Mono the first page added is selected at once, so the editor is listed and the
            // page carries its code before the page is added.
            listPlcEditors.Add(fbDocument);
            tabControlDocuments.TabPages.Add(new TabPage { Name = tabCount.ToString(), Tag = fbDocument.UniqueModelCode });
            fbDocument.Parent = tabControlDocuments.TabPages[tabCount];
            fbDocument.Dock = DockStyle.Fill;
            tabControlDocuments.SelectedIndex = tabCount;

            // When the new page is the only one, index 0 was already selected, so the active
            // document is set directly here instead of through a selection change.
            if (tabControlDocuments.TabPages.Count == 1)
            {
                changeActiveFbDocument();
                updateMainText();
            }
            updateNameTabActiveDocument();
        }

        /// <summary>
        /// Returns false if the user cancels the save prompt or a Yes save leaves the document
        /// still changed; otherwise it closes the document, removes its page and returns true.
        /// </summary>
        public virtual bool CloseActiveTab()
        {
            if (activeDocument.GetStatusDocumentChange())
            {
                string TypeDoc = "";
                // The type label only changes the prompt text: library project, control program
                // project, or a generic document.
                if (activeDocument.TypeDocument ==TypeFBDocument.FBL_Library_Edit)
                {
                    TypeDoc = "Проект пользовательской библиотеки";
                }
                else if(activeDocument.TypeDocument == TypeFBDocument.FBV_Project)
                {
                    TypeDoc = "Проект управляющей программы";
                }
                else
                {
                    TypeDoc = "Документ";
                }

                DialogResult res = MessageBox.Show(TypeDoc+" \"" + activeDocument.GetShortFileName() + "\" был изменен. Сохранить?", "Сохранение документа",
                  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                // Answering No skips saving and the document is closed with its changes lost.
                if (res == DialogResult.Cancel)
                {
                    return false;
                }
                else if (res == DialogResult.Yes)
                {
                    // SaveDocument may open a Save As dialog. If that dialog is cancelled, the
                    // document stays open.
                    SaveDocument();
                    if (activeDocument.GetStatusDocumentChange())
                    {
                        return false;
                    }
                }
            }
            //Отписка от событий
            UnsubscribeFromEventsActiveDocument();

            // The document is closed before the tabs derived from it, and only after its events
            // were unsubscribed.
            activeDocument.CloseDocument();
            closeAllLinkedTabs(activeDocument); //Закрываем все вкладки, которые являются наследниками

            listPlcEditors.Remove(activeDocument);

            // If the document being closed is the debug model, that reference is cleared too.
            if (activeDocument.Equals(debugModel))
            {
                debugModel = null;
            }

            // The cast expects every editor in a tab to be an FBViewerControl; it is detached from
            // its menu, settings and parent before being disposed.
            var activeDoc = (FBViewerControl)activeDocument;
            activeDoc.ContextMenuStrip = null; //Обнуляем контекстное меню
            activeDoc.ViewerSettings = null;
            activeDoc.Parent = null;
            activeDoc.Dispose();
            activeDocument.ParentViewer = null;
            activeDocument = null;
            plcKernelHandler.PlcModel = null;
            // The page's Tag is cleared before the page itself is removed, so the page no longer
            // refers to the document's code.
            tabControlDocuments.SelectedTab.Tag = null;
            tabControlDocuments.TabPages.Remove(tabControlDocuments.SelectedTab);

            // With no pages left the menu and title are reset; otherwise a new active document is
            // chosen only if removing the page did not already set one.
            if (tabControlDocuments.TabPages.Count == 0)
            {
                updateMainMenu();
                updateMainText();
            }
            else if (activeDocument == null)
            {
                // Mono may leave the index on the next page without raising the change.
                changeActiveFbDocument();
                updateMainText();
            }

            // The first collection queues finalizers for the disposed viewer, the wait runs them,
            // and the second collection frees what they released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            return true;
        }

        /// <summary>
        /// Closing a page shifts the later pages left, so i is stepped back to revisit the same
        /// index, and indexTab drops by one when a page before it is closed. Example: with four
        /// pages and indexTab 2, page 0 is closed twice (indexTab becomes 1, then 0), i moves past
        /// 0, and the page then at index 1 is closed, leaving only the kept page. The first
        /// cancelled close stops the whole operation.
        /// </summary>
        public virtual void CloseAllTabsBut(int indexTab)
        {
            for (int i = 0; i < tabControlDocuments.TabPages.Count; i++)
            {
                if (i != indexTab)
                {
                    tabControlDocuments.SelectedIndex = i;
                    if (!CloseActiveTab())
                    {
                        return;
                    }
                    if (indexTab > i)
                    {
                        indexTab--;
                    }
                    i--;
                }
            }
        }

        /// <summary>
        /// The loop's step decrements and then increments i, so i stays 0 and page 0 is closed each
        /// time until none remain. It returns false as soon as one close is cancelled, leaving the
        /// remaining pages open.
        /// </summary>
        public virtual bool CloseAllTabs()
        {
            for (int i = 0; i < tabControlDocuments.TabPages.Count; i--, i++)
            {
                tabControlDocuments.SelectedIndex = (i);
                if (!CloseActiveTab())
                {
                    return false;
                }
            }
            return true;
        }

        //Открываем окно, чтобы выбрать путь файла, и открыть
        public virtual void OpenDocument(FileType fileType)
        {

            // Files already open in a tab are not opened a second time; checkAlreadyOpenedFile
            // decides that and the method simply returns.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = EditorCommon.DefaultExt;
            ofd.Filter = EditorCommon.OpenFilter;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (checkAlreadyOpenedFile(ofd.FileName))
                    return;

                // Every opened file gets a program-project viewer whatever its contents, and the
                // model is loaded before the page is added, so a file that fails to load does not
                // create a tab.
                var newFbDocument = new FBViewerControl(TypeFBDocument.FBV_Project, componentsManager);
                newFbDocument.NewRegionCreatingEnd += OnNewRegionCreated;
                newFbDocument.IsSelectionMode = IsSelectionMode;
                try
                {
                    newFbDocument.LoadModel(ofd.FileName, fileType);

                    NewDocumentInNewPage(ref newFbDocument);
                    UpdateMenuPlcObjects();

                    // Contact connection flags are set only after the document is on its page and
                    // the object menu is refreshed.
                    newFbDocument.ModelHandler.SetBlockContactsIsConnect();
                }
                catch (Exception ex)
                {
                    // The exception is written to the log file and also reported in the message
                    // log with its text.
                    Logger.LogException(ex);
                    AddLogMessage(PlcMsgType.Error, "Ошибка загрузки файла", ex.Message, ex.Message, true);
                }
            }
        }

        /// <summary>
        /// Documents still carrying the default new-document name go through Save As to get a file
        /// name; named documents are saved in place.
        /// </summary>
        public virtual void SaveDocument()
        {
            if (activeDocument.GetShortFileName().Equals("Новый документ"))
            {
                SaveDocumentAs();
               
            }
            else
            {
                //Сохранение файла
                activeDocument.Save();
            }
        }

        /// <summary>
        /// The filter depends on the document type, and other types get no filter. The file is
        /// always saved as FileType.XML whatever the type. Cancelling the dialog leaves the
        /// document and the tab name unchanged.
        /// </summary>
        public virtual void SaveDocumentAs(IPLC_Editor plcEditor)
        {
            // The dialog starts with the document's current short name.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.FileName = plcEditor.GetShortFileName();
            switch (plcEditor.TypeDocument)
            {
                case TypeFBDocument.FBV_Project:
                    {
                        sfd.Filter = EditorCommon.ProjectFilesFilter;
                        break;
                    }
                case TypeFBDocument.FBL_Library_Edit:
                    {
                        sfd.Filter = EditorCommon.LibraryFilesFilter;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
          
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                plcEditor.SaveAs(sfd.FileName, FileType.XML);
                
                updateNameTabAndMain();
            }
        }

        /// <summary>
        /// Applies Save As to the active document, so it needs an open document.
        /// </summary>
        public virtual void SaveDocumentAs()
        {
            SaveDocumentAs(activeDocument);
        }



    }
}
