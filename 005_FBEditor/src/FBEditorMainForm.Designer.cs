namespace FBEditor
{
	using System.Windows.Forms;
	
	public partial class FBEditorMainForm : Form
	{
		protected void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FBEditorMainForm));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.FileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.NewFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenFileOldVersionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.SaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.ImportLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jPGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FromXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportUserLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.InfoAboutDocumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.PrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FastPrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PreviewPrintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.ExitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.UndoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RedoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.CutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.ClearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SelectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.ToFrontToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ToBackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Scale25ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Scale50ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Scale100ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Scale200ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.Scale400ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.AutoScaleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SortModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.VerifyModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FixIDsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SortModel_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.SendToKernelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetCountObjToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.GetFromKernelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ClearModelInCoreToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowGettingObjToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.saveModelToKernelByFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.reloadModelInKernelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
            this.StartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.SendAndGetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReloadModelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.testToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.test2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.VerifyLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FixIDsLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SortLibrary_ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.LibraryLinkSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ServiceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.KernelClientToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeviceConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.variablesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.visualizationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SeparatorToolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.SettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripSeparator();
            this.testVisToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.turningVisualizationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.тестToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.задатьЗначениеВыхода1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.задатьЗначениеВхода0ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.перерисовать0ОбъектToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripBlocksAdditional = new System.Windows.Forms.ToolStrip();
            this.toolStripBoxBlocks = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripBtnAddBlock = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControlDocuments = new System.Windows.Forms.TabControl();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.PropertyGridPlcModel = new System.Windows.Forms.PropertyGrid();
            this.toolStripMenuBlocks = new System.Windows.Forms.ToolStrip();
            this.BtnAddPlcObj_In = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_InSynch = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Out = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_OutSynch = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_And = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Or = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Not = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Add = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Sub = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Mul = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Div = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Counter = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Timer = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_TrueTimer = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_RS = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_SR = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_D = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_Compare = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_MultiPlexer = new System.Windows.Forms.ToolStripButton();
            this.BtnAddPlcObj_CDRIVE = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripScale = new System.Windows.Forms.ToolStrip();
            this.toolStripBtnOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripTextBoxScale = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripBtnIn = new System.Windows.Forms.ToolStripButton();
            this.ModelToolStrip = new System.Windows.Forms.ToolStrip();
            this.CompileToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SendToKernelToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.GetFromKernelToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.VerifyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.StartToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PauseToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.StopToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.DebugToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.TestToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.contextMenuUserBlocks = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextMenuSaveUserBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuOpenUserBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuReplaceUserBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuRemoveUserBlock = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuRemoveAllUserBlocks = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuTabs = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CloseTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseAllButThisTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CloseAllTabsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.SaveTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveAsTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.CopyFullFilePathTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenFolderTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.ReloadTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintTabMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripFileWork = new System.Windows.Forms.ToolStrip();
            this.NewFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.OpenFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SaveFileToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PrintToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.CutToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.CopyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PasteToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.PointerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.RegionToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.HelpToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.SettingsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.VarTableToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.timer_upd_info = new System.Windows.Forms.Timer(this.components);
            this.KernelStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.ModelStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusRun1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.StatusRun2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelInfo = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelMemory = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelGCCollect = new System.Windows.Forms.ToolStripStatusLabel();
            this.contextMenuViewer = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.CutContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PasteContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RemoveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.SelectAllContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.StepToForwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StepToBackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.ToForwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.PropertiesBlockContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.ChangeInputsContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ShowAllContactsContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HideAllContactsContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.SaveLibraryContextMenuitem = new System.Windows.Forms.ToolStripMenuItem();
            this.EditLibraryContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ReplaceLibraryContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ChangeInOutContextMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SetVarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timer_autosave = new System.Windows.Forms.Timer(this.components);
            this.CreateVarToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.toolStripBlocksAdditional.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.LeftToolStripPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.toolStripMenuBlocks.SuspendLayout();
            this.toolStripScale.SuspendLayout();
            this.ModelToolStrip.SuspendLayout();
            this.contextMenuUserBlocks.SuspendLayout();
            this.contextMenuTabs.SuspendLayout();
            this.toolStripFileWork.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.contextMenuViewer.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileToolStripMenuItem,
            this.EditToolStripMenuItem,
            this.ViewToolStripMenuItem,
            this.ModelToolStripMenuItem,
            this.LibraryToolStripMenuItem,
            this.ServiceToolStripMenuItem,
            this.HelpToolStripMenuItem,
            this.тестToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(962, 24);
            this.menuStrip1.TabIndex = 3;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // FileToolStripMenuItem
            // 
            this.FileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewFileToolStripMenuItem,
            this.OpenFileToolStripMenuItem,
            this.OpenFileOldVersionToolStripMenuItem,
            this.SeparatorToolStripMenuItem6,
            this.SaveToolStripMenuItem,
            this.SaveAsToolStripMenuItem,
            this.saveAsImageToolStripMenuItem,
            this.SeparatorToolStripMenuItem7,
            this.ImportLibraryToolStripMenuItem,
            this.ExportToolStripMenuItem,
            this.ImportToolStripMenuItem,
            this.toolStripMenuItem1,
            this.InfoAboutDocumentToolStripMenuItem,
            this.toolStripMenuItem4,
            this.PrintToolStripMenuItem,
            this.toolStripMenuItem2,
            this.ExitToolStripMenuItem});
            this.FileToolStripMenuItem.Name = "FileToolStripMenuItem";
            this.FileToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.FileToolStripMenuItem.Text = "Файл";
            // 
            // NewFileToolStripMenuItem
            // 
            this.NewFileToolStripMenuItem.Name = "NewFileToolStripMenuItem";
            this.NewFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.NewFileToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.NewFileToolStripMenuItem.Text = "Создать";
            this.NewFileToolStripMenuItem.Click += new System.EventHandler(this.NewFileToolStripMenuItem_Click);
            // 
            // OpenFileToolStripMenuItem
            // 
            this.OpenFileToolStripMenuItem.Name = "OpenFileToolStripMenuItem";
            this.OpenFileToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.OpenFileToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.OpenFileToolStripMenuItem.Text = "Открыть";
            this.OpenFileToolStripMenuItem.Click += new System.EventHandler(this.OpenFileToolStripMenuItem_Click);
            // 
            // OpenFileOldVersionToolStripMenuItem
            // 
            this.OpenFileOldVersionToolStripMenuItem.Name = "OpenFileOldVersionToolStripMenuItem";
            this.OpenFileOldVersionToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.OpenFileOldVersionToolStripMenuItem.Text = "Открыть старую версию файла";
            this.OpenFileOldVersionToolStripMenuItem.Visible = false;
            this.OpenFileOldVersionToolStripMenuItem.Click += new System.EventHandler(this.OpenFileOldVersionToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem6
            // 
            this.SeparatorToolStripMenuItem6.Name = "SeparatorToolStripMenuItem6";
            this.SeparatorToolStripMenuItem6.Size = new System.Drawing.Size(288, 6);
            // 
            // SaveToolStripMenuItem
            // 
            this.SaveToolStripMenuItem.Name = "SaveToolStripMenuItem";
            this.SaveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.SaveToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.SaveToolStripMenuItem.Text = "Сохранить";
            this.SaveToolStripMenuItem.Click += new System.EventHandler(this.SaveToolStripMenuItem_Click);
            // 
            // SaveAsToolStripMenuItem
            // 
            this.SaveAsToolStripMenuItem.Name = "SaveAsToolStripMenuItem";
            this.SaveAsToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.SaveAsToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.SaveAsToolStripMenuItem.Text = "Сохранить как...";
            this.SaveAsToolStripMenuItem.Click += new System.EventHandler(this.SaveAsToolStripMenuItem_Click);
            // 
            // saveAsImageToolStripMenuItem
            // 
            this.saveAsImageToolStripMenuItem.Name = "saveAsImageToolStripMenuItem";
            this.saveAsImageToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.saveAsImageToolStripMenuItem.Text = "Сохранить как изображение";
            this.saveAsImageToolStripMenuItem.Click += new System.EventHandler(this.saveAsImageToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem7
            // 
            this.SeparatorToolStripMenuItem7.Name = "SeparatorToolStripMenuItem7";
            this.SeparatorToolStripMenuItem7.Size = new System.Drawing.Size(288, 6);
            // 
            // ImportLibraryToolStripMenuItem
            // 
            this.ImportLibraryToolStripMenuItem.Name = "ImportLibraryToolStripMenuItem";
            this.ImportLibraryToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.ImportLibraryToolStripMenuItem.Text = "Импорт пользовательской библиотеки";
            this.ImportLibraryToolStripMenuItem.Click += new System.EventHandler(this.ImportLibraryToolStripMenuItem_Click);
            // 
            // ExportToolStripMenuItem
            // 
            this.ExportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToXMLToolStripMenuItem,
            this.jPGToolStripMenuItem});
            this.ExportToolStripMenuItem.Name = "ExportToolStripMenuItem";
            this.ExportToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.ExportToolStripMenuItem.Text = "Экспорт";
            this.ExportToolStripMenuItem.Visible = false;
            // 
            // ToXMLToolStripMenuItem
            // 
            this.ToXMLToolStripMenuItem.Name = "ToXMLToolStripMenuItem";
            this.ToXMLToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.ToXMLToolStripMenuItem.Text = "XML";
            this.ToXMLToolStripMenuItem.Click += new System.EventHandler(this.ToXMLToolStripMenuItem_Click);
            // 
            // jPGToolStripMenuItem
            // 
            this.jPGToolStripMenuItem.Name = "jPGToolStripMenuItem";
            this.jPGToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.jPGToolStripMenuItem.Text = "Изображение";
            // 
            // ImportToolStripMenuItem
            // 
            this.ImportToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FromXMLToolStripMenuItem,
            this.ImportUserLibraryToolStripMenuItem});
            this.ImportToolStripMenuItem.Name = "ImportToolStripMenuItem";
            this.ImportToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.ImportToolStripMenuItem.Text = "Импорт";
            this.ImportToolStripMenuItem.Visible = false;
            // 
            // FromXMLToolStripMenuItem
            // 
            this.FromXMLToolStripMenuItem.Name = "FromXMLToolStripMenuItem";
            this.FromXMLToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.FromXMLToolStripMenuItem.Text = "XML";
            this.FromXMLToolStripMenuItem.Click += new System.EventHandler(this.FromXMLToolStripMenuItem_Click);
            // 
            // ImportUserLibraryToolStripMenuItem
            // 
            this.ImportUserLibraryToolStripMenuItem.Name = "ImportUserLibraryToolStripMenuItem";
            this.ImportUserLibraryToolStripMenuItem.Size = new System.Drawing.Size(216, 22);
            this.ImportUserLibraryToolStripMenuItem.Text = "Библиотека компонентов";
            this.ImportUserLibraryToolStripMenuItem.Click += new System.EventHandler(this.ImportUserLibraryToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(288, 6);
            // 
            // InfoAboutDocumentToolStripMenuItem
            // 
            this.InfoAboutDocumentToolStripMenuItem.Name = "InfoAboutDocumentToolStripMenuItem";
            this.InfoAboutDocumentToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.InfoAboutDocumentToolStripMenuItem.Text = "Настройки документа";
            this.InfoAboutDocumentToolStripMenuItem.Click += new System.EventHandler(this.InfoAboutDocumentToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(288, 6);
            this.toolStripMenuItem4.Visible = false;
            // 
            // PrintToolStripMenuItem
            // 
            this.PrintToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PrintingToolStripMenuItem,
            this.FastPrintToolStripMenuItem,
            this.PreviewPrintToolStripMenuItem});
            this.PrintToolStripMenuItem.Name = "PrintToolStripMenuItem";
            this.PrintToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.PrintToolStripMenuItem.Text = "Печать";
            // 
            // PrintingToolStripMenuItem
            // 
            this.PrintingToolStripMenuItem.Name = "PrintingToolStripMenuItem";
            this.PrintingToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.PrintingToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.PrintingToolStripMenuItem.Text = "Печать";
            this.PrintingToolStripMenuItem.Click += new System.EventHandler(this.PrintingToolStripMenuItem_Click);
            // 
            // FastPrintToolStripMenuItem
            // 
            this.FastPrintToolStripMenuItem.Name = "FastPrintToolStripMenuItem";
            this.FastPrintToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.FastPrintToolStripMenuItem.Text = "Быстрая печать";
            this.FastPrintToolStripMenuItem.Click += new System.EventHandler(this.FastPrintToolStripMenuItem_Click);
            // 
            // PreviewPrintToolStripMenuItem
            // 
            this.PreviewPrintToolStripMenuItem.Name = "PreviewPrintToolStripMenuItem";
            this.PreviewPrintToolStripMenuItem.Size = new System.Drawing.Size(233, 22);
            this.PreviewPrintToolStripMenuItem.Text = "Предварительный просмотр";
            this.PreviewPrintToolStripMenuItem.Click += new System.EventHandler(this.PreviewPrintToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(288, 6);
            // 
            // ExitToolStripMenuItem
            // 
            this.ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
            this.ExitToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt)));
            this.ExitToolStripMenuItem.Size = new System.Drawing.Size(291, 22);
            this.ExitToolStripMenuItem.Text = "Выход";
            this.ExitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItem_Click);
            // 
            // EditToolStripMenuItem
            // 
            this.EditToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UndoToolStripMenuItem,
            this.RedoToolStripMenuItem,
            this.SeparatorToolStripMenuItem3,
            this.CutToolStripMenuItem,
            this.CopyToolStripMenuItem,
            this.PasteToolStripMenuItem,
            this.DelToolStripMenuItem,
            this.SeparatorToolStripMenuItem4,
            this.ClearToolStripMenuItem,
            this.SelectAllToolStripMenuItem,
            this.SeparatorToolStripMenuItem5,
            this.ToFrontToolStripMenuItem,
            this.ToBackToolStripMenuItem});
            this.EditToolStripMenuItem.Name = "EditToolStripMenuItem";
            this.EditToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.EditToolStripMenuItem.Text = "Правка";
            // 
            // UndoToolStripMenuItem
            // 
            this.UndoToolStripMenuItem.Enabled = false;
            this.UndoToolStripMenuItem.Name = "UndoToolStripMenuItem";
            this.UndoToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.UndoToolStripMenuItem.Text = "Отменить";
            this.UndoToolStripMenuItem.Click += new System.EventHandler(this.UndoToolStripMenuItem_Click);
            // 
            // RedoToolStripMenuItem
            // 
            this.RedoToolStripMenuItem.Enabled = false;
            this.RedoToolStripMenuItem.Name = "RedoToolStripMenuItem";
            this.RedoToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.RedoToolStripMenuItem.Text = "Повторить";
            this.RedoToolStripMenuItem.Click += new System.EventHandler(this.RedoToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem3
            // 
            this.SeparatorToolStripMenuItem3.Name = "SeparatorToolStripMenuItem3";
            this.SeparatorToolStripMenuItem3.Size = new System.Drawing.Size(195, 6);
            // 
            // CutToolStripMenuItem
            // 
            this.CutToolStripMenuItem.Name = "CutToolStripMenuItem";
            this.CutToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.X)));
            this.CutToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.CutToolStripMenuItem.Text = "Вырезать";
            this.CutToolStripMenuItem.Click += new System.EventHandler(this.CutToolStripMenuItem_Click);
            // 
            // CopyToolStripMenuItem
            // 
            this.CopyToolStripMenuItem.Name = "CopyToolStripMenuItem";
            this.CopyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.C)));
            this.CopyToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.CopyToolStripMenuItem.Text = "Копировать";
            this.CopyToolStripMenuItem.Click += new System.EventHandler(this.CopyToolStripMenuItem_Click);
            // 
            // PasteToolStripMenuItem
            // 
            this.PasteToolStripMenuItem.Name = "PasteToolStripMenuItem";
            this.PasteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.V)));
            this.PasteToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.PasteToolStripMenuItem.Text = "Вставить";
            this.PasteToolStripMenuItem.Click += new System.EventHandler(this.PasteToolStripMenuItem_Click);
            // 
            // DelToolStripMenuItem
            // 
            this.DelToolStripMenuItem.Name = "DelToolStripMenuItem";
            this.DelToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.DelToolStripMenuItem.Text = "Удалить";
            this.DelToolStripMenuItem.Click += new System.EventHandler(this.DelToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem4
            // 
            this.SeparatorToolStripMenuItem4.Name = "SeparatorToolStripMenuItem4";
            this.SeparatorToolStripMenuItem4.Size = new System.Drawing.Size(195, 6);
            // 
            // ClearToolStripMenuItem
            // 
            this.ClearToolStripMenuItem.Name = "ClearToolStripMenuItem";
            this.ClearToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.L)));
            this.ClearToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.ClearToolStripMenuItem.Text = "Очистить";
            this.ClearToolStripMenuItem.Click += new System.EventHandler(this.ClearToolStripMenuItem_Click);
            // 
            // SelectAllToolStripMenuItem
            // 
            this.SelectAllToolStripMenuItem.Name = "SelectAllToolStripMenuItem";
            this.SelectAllToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
            this.SelectAllToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.SelectAllToolStripMenuItem.Text = "Выделить все";
            this.SelectAllToolStripMenuItem.Click += new System.EventHandler(this.SelectAllToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem5
            // 
            this.SeparatorToolStripMenuItem5.Name = "SeparatorToolStripMenuItem5";
            this.SeparatorToolStripMenuItem5.Size = new System.Drawing.Size(195, 6);
            // 
            // ToFrontToolStripMenuItem
            // 
            this.ToFrontToolStripMenuItem.Name = "ToFrontToolStripMenuItem";
            this.ToFrontToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.ToFrontToolStripMenuItem.Text = "На передний план";
            this.ToFrontToolStripMenuItem.Click += new System.EventHandler(this.ToFrontToolStripMenuItem_Click);
            // 
            // ToBackToolStripMenuItem
            // 
            this.ToBackToolStripMenuItem.Name = "ToBackToolStripMenuItem";
            this.ToBackToolStripMenuItem.Size = new System.Drawing.Size(198, 22);
            this.ToBackToolStripMenuItem.Text = "На задний план";
            this.ToBackToolStripMenuItem.Click += new System.EventHandler(this.ToBackToolStripMenuItem_Click);
            // 
            // ViewToolStripMenuItem
            // 
            this.ViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ScaleToolStripMenuItem,
            this.SortModelToolStripMenuItem});
            this.ViewToolStripMenuItem.Name = "ViewToolStripMenuItem";
            this.ViewToolStripMenuItem.Size = new System.Drawing.Size(39, 20);
            this.ViewToolStripMenuItem.Text = "Вид";
            // 
            // ScaleToolStripMenuItem
            // 
            this.ScaleToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Scale25ToolStripMenuItem,
            this.Scale50ToolStripMenuItem,
            this.Scale100ToolStripMenuItem,
            this.Scale200ToolStripMenuItem,
            this.Scale400ToolStripMenuItem,
            this.SeparatorToolStripMenuItem8,
            this.AutoScaleToolStripMenuItem});
            this.ScaleToolStripMenuItem.Name = "ScaleToolStripMenuItem";
            this.ScaleToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.ScaleToolStripMenuItem.Text = "Масштаб";
            // 
            // Scale25ToolStripMenuItem
            // 
            this.Scale25ToolStripMenuItem.Name = "Scale25ToolStripMenuItem";
            this.Scale25ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.Scale25ToolStripMenuItem.Text = "20%";
            this.Scale25ToolStripMenuItem.Click += new System.EventHandler(this.Scale25ToolStripMenuItem_Click);
            // 
            // Scale50ToolStripMenuItem
            // 
            this.Scale50ToolStripMenuItem.Name = "Scale50ToolStripMenuItem";
            this.Scale50ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.Scale50ToolStripMenuItem.Text = "50%";
            this.Scale50ToolStripMenuItem.Click += new System.EventHandler(this.Scale50ToolStripMenuItem_Click);
            // 
            // Scale100ToolStripMenuItem
            // 
            this.Scale100ToolStripMenuItem.Checked = true;
            this.Scale100ToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.Scale100ToolStripMenuItem.Name = "Scale100ToolStripMenuItem";
            this.Scale100ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.Scale100ToolStripMenuItem.Text = "100%";
            this.Scale100ToolStripMenuItem.Click += new System.EventHandler(this.Scale100ToolStripMenuItem_Click);
            // 
            // Scale200ToolStripMenuItem
            // 
            this.Scale200ToolStripMenuItem.Name = "Scale200ToolStripMenuItem";
            this.Scale200ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.Scale200ToolStripMenuItem.Text = "200%";
            this.Scale200ToolStripMenuItem.Click += new System.EventHandler(this.Scale200ToolStripMenuItem_Click);
            // 
            // Scale400ToolStripMenuItem
            // 
            this.Scale400ToolStripMenuItem.Name = "Scale400ToolStripMenuItem";
            this.Scale400ToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.Scale400ToolStripMenuItem.Text = "400%";
            this.Scale400ToolStripMenuItem.Click += new System.EventHandler(this.Scale400ToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem8
            // 
            this.SeparatorToolStripMenuItem8.Name = "SeparatorToolStripMenuItem8";
            this.SeparatorToolStripMenuItem8.Size = new System.Drawing.Size(224, 6);
            // 
            // AutoScaleToolStripMenuItem
            // 
            this.AutoScaleToolStripMenuItem.Enabled = false;
            this.AutoScaleToolStripMenuItem.Name = "AutoScaleToolStripMenuItem";
            this.AutoScaleToolStripMenuItem.Size = new System.Drawing.Size(227, 22);
            this.AutoScaleToolStripMenuItem.Text = "Подогнать под размер окна";
            // 
            // SortModelToolStripMenuItem
            // 
            this.SortModelToolStripMenuItem.Name = "SortModelToolStripMenuItem";
            this.SortModelToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
            this.SortModelToolStripMenuItem.Text = "Упорядочить блоки и связи";
            this.SortModelToolStripMenuItem.Click += new System.EventHandler(this.SortModelToolStripMenuItem_Click);
            // 
            // ModelToolStripMenuItem
            // 
            this.ModelToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.VerifyModelToolStripMenuItem,
            this.FixIDsToolStripMenuItem,
            this.SortModel_ToolStripMenuItem,
            this.toolStripMenuItem9,
            this.SendToKernelToolStripMenuItem,
            this.GetCountObjToolStripMenuItem,
            this.GetFromKernelToolStripMenuItem,
            this.ClearModelInCoreToolStripMenuItem,
            this.ShowGettingObjToolStripMenuItem,
            this.SeparatorToolStripMenuItem1,
            this.saveModelToKernelByFileToolStripMenuItem,
            this.reloadModelInKernelToolStripMenuItem,
            this.toolStripMenuItem11,
            this.StartToolStripMenuItem,
            this.PauseToolStripMenuItem,
            this.StopToolStripMenuItem,
            this.SeparatorToolStripMenuItem2,
            this.SendAndGetToolStripMenuItem,
            this.ReloadModelToolStripMenuItem,
            this.toolStripMenuItem7,
            this.testToolStripMenuItem1,
            this.test2ToolStripMenuItem});
            this.ModelToolStripMenuItem.Name = "ModelToolStripMenuItem";
            this.ModelToolStripMenuItem.Size = new System.Drawing.Size(62, 20);
            this.ModelToolStripMenuItem.Text = "Модель";
            this.ModelToolStripMenuItem.Visible = false;
            // 
            // VerifyModelToolStripMenuItem
            // 
            this.VerifyModelToolStripMenuItem.Name = "VerifyModelToolStripMenuItem";
            this.VerifyModelToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.VerifyModelToolStripMenuItem.Text = "Верификация модели (проверка идентификаторов)";
            this.VerifyModelToolStripMenuItem.Click += new System.EventHandler(this.VerifyModelToolStripMenuItem_Click);
            // 
            // FixIDsToolStripMenuItem
            // 
            this.FixIDsToolStripMenuItem.Name = "FixIDsToolStripMenuItem";
            this.FixIDsToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.FixIDsToolStripMenuItem.Text = "Исправить повторяемость идентификаторов";
            this.FixIDsToolStripMenuItem.Click += new System.EventHandler(this.FixIDsToolStripMenuItem_Click);
            // 
            // SortModel_ToolStripMenuItem
            // 
            this.SortModel_ToolStripMenuItem.Name = "SortModel_ToolStripMenuItem";
            this.SortModel_ToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.SortModel_ToolStripMenuItem.Text = "Топологическая сортировка модели";
            this.SortModel_ToolStripMenuItem.Click += new System.EventHandler(this.SortModel_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(355, 6);
            // 
            // SendToKernelToolStripMenuItem
            // 
            this.SendToKernelToolStripMenuItem.Name = "SendToKernelToolStripMenuItem";
            this.SendToKernelToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.SendToKernelToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.SendToKernelToolStripMenuItem.Text = "Передать модель в ядро";
            this.SendToKernelToolStripMenuItem.Click += new System.EventHandler(this.SendToKernelToolStripMenuItem_Click);
            // 
            // GetCountObjToolStripMenuItem
            // 
            this.GetCountObjToolStripMenuItem.Name = "GetCountObjToolStripMenuItem";
            this.GetCountObjToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.GetCountObjToolStripMenuItem.Text = "Получить количество объектов модели в ядре";
            this.GetCountObjToolStripMenuItem.Click += new System.EventHandler(this.GetCountObjToolStripMenuItem_Click);
            // 
            // GetFromKernelToolStripMenuItem
            // 
            this.GetFromKernelToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.GetFromKernelToolStripMenuItem.Name = "GetFromKernelToolStripMenuItem";
            this.GetFromKernelToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.GetFromKernelToolStripMenuItem.Text = "Получить модель из ядра";
            this.GetFromKernelToolStripMenuItem.Click += new System.EventHandler(this.GetModelToolStripMenuItem_Click);
            // 
            // ClearModelInCoreToolStripMenuItem
            // 
            this.ClearModelInCoreToolStripMenuItem.Name = "ClearModelInCoreToolStripMenuItem";
            this.ClearModelInCoreToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.ClearModelInCoreToolStripMenuItem.Text = "Очистить модель в ядре";
            this.ClearModelInCoreToolStripMenuItem.Click += new System.EventHandler(this.ClearModelInCoreToolStripMenuItem_Click);
            // 
            // ShowGettingObjToolStripMenuItem
            // 
            this.ShowGettingObjToolStripMenuItem.Name = "ShowGettingObjToolStripMenuItem";
            this.ShowGettingObjToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.ShowGettingObjToolStripMenuItem.Text = "Показать принимаемые объекты";
            this.ShowGettingObjToolStripMenuItem.Visible = false;
            // 
            // SeparatorToolStripMenuItem1
            // 
            this.SeparatorToolStripMenuItem1.Name = "SeparatorToolStripMenuItem1";
            this.SeparatorToolStripMenuItem1.Size = new System.Drawing.Size(355, 6);
            // 
            // saveModelToKernelByFileToolStripMenuItem
            // 
            this.saveModelToKernelByFileToolStripMenuItem.Name = "saveModelToKernelByFileToolStripMenuItem";
            this.saveModelToKernelByFileToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.saveModelToKernelByFileToolStripMenuItem.Text = "Передать модель в ядро через файл";
            this.saveModelToKernelByFileToolStripMenuItem.Click += new System.EventHandler(this.SaveModelToKernelByFileToolStripMenuItem_Click);
            // 
            // reloadModelInKernelToolStripMenuItem
            // 
            this.reloadModelInKernelToolStripMenuItem.Name = "reloadModelInKernelToolStripMenuItem";
            this.reloadModelInKernelToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.reloadModelInKernelToolStripMenuItem.Text = "Перезагрузить модель в ядре из файла";
            this.reloadModelInKernelToolStripMenuItem.Click += new System.EventHandler(this.reloadModelInKernelToolStripMenuItem_Click);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(355, 6);
            // 
            // StartToolStripMenuItem
            // 
            this.StartToolStripMenuItem.Name = "StartToolStripMenuItem";
            this.StartToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.StartToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.StartToolStripMenuItem.Text = "Старт";
            this.StartToolStripMenuItem.Click += new System.EventHandler(this.StartToolStripMenuItem_Click);
            // 
            // PauseToolStripMenuItem
            // 
            this.PauseToolStripMenuItem.Name = "PauseToolStripMenuItem";
            this.PauseToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.Pause)));
            this.PauseToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.PauseToolStripMenuItem.Text = "Пауза";
            this.PauseToolStripMenuItem.Click += new System.EventHandler(this.PauseToolStripMenuItem_Click);
            // 
            // StopToolStripMenuItem
            // 
            this.StopToolStripMenuItem.Name = "StopToolStripMenuItem";
            this.StopToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.F5 | System.Windows.Forms.Keys.Shift)));
            this.StopToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.StopToolStripMenuItem.Text = "Стоп";
            this.StopToolStripMenuItem.Click += new System.EventHandler(this.StopToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem2
            // 
            this.SeparatorToolStripMenuItem2.Name = "SeparatorToolStripMenuItem2";
            this.SeparatorToolStripMenuItem2.Size = new System.Drawing.Size(355, 6);
            this.SeparatorToolStripMenuItem2.Visible = false;
            // 
            // SendAndGetToolStripMenuItem
            // 
            this.SendAndGetToolStripMenuItem.Name = "SendAndGetToolStripMenuItem";
            this.SendAndGetToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.SendAndGetToolStripMenuItem.Text = "Проверка (отправка и прием)";
            this.SendAndGetToolStripMenuItem.Visible = false;
            this.SendAndGetToolStripMenuItem.Click += new System.EventHandler(this.SendAndGetToolStripMenuItem_Click);
            // 
            // ReloadModelToolStripMenuItem
            // 
            this.ReloadModelToolStripMenuItem.Name = "ReloadModelToolStripMenuItem";
            this.ReloadModelToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.ReloadModelToolStripMenuItem.Text = "Перезагрузка модели";
            this.ReloadModelToolStripMenuItem.Visible = false;
            this.ReloadModelToolStripMenuItem.Click += new System.EventHandler(this.OnResetModelToolStripMenuItemClick);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(355, 6);
            this.toolStripMenuItem7.Visible = false;
            // 
            // testToolStripMenuItem1
            // 
            this.testToolStripMenuItem1.Name = "testToolStripMenuItem1";
            this.testToolStripMenuItem1.Size = new System.Drawing.Size(358, 22);
            this.testToolStripMenuItem1.Text = "Отправить настройки";
            this.testToolStripMenuItem1.Visible = false;
            this.testToolStripMenuItem1.Click += new System.EventHandler(this.testToolStripMenuItem1_Click);
            // 
            // test2ToolStripMenuItem
            // 
            this.test2ToolStripMenuItem.Name = "test2ToolStripMenuItem";
            this.test2ToolStripMenuItem.Size = new System.Drawing.Size(358, 22);
            this.test2ToolStripMenuItem.Text = "Получить настройки";
            this.test2ToolStripMenuItem.Visible = false;
            this.test2ToolStripMenuItem.Click += new System.EventHandler(this.test2ToolStripMenuItem_Click);
            // 
            // LibraryToolStripMenuItem
            // 
            this.LibraryToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.VerifyLibraryToolStripMenuItem,
            this.FixIDsLibraryToolStripMenuItem,
            this.SortLibrary_ToolStripMenuItem,
            this.toolStripMenuItem10,
            this.LibraryLinkSettingsToolStripMenuItem});
            this.LibraryToolStripMenuItem.Name = "LibraryToolStripMenuItem";
            this.LibraryToolStripMenuItem.Size = new System.Drawing.Size(84, 20);
            this.LibraryToolStripMenuItem.Text = "Библиотека";
            this.LibraryToolStripMenuItem.Visible = false;
            // 
            // VerifyLibraryToolStripMenuItem
            // 
            this.VerifyLibraryToolStripMenuItem.Name = "VerifyLibraryToolStripMenuItem";
            this.VerifyLibraryToolStripMenuItem.Size = new System.Drawing.Size(382, 22);
            this.VerifyLibraryToolStripMenuItem.Text = "Верификация библиотеки (проверка идентификаторов)";
            this.VerifyLibraryToolStripMenuItem.Click += new System.EventHandler(this.VerifyLibraryToolStripMenuItem_Click);
            // 
            // FixIDsLibraryToolStripMenuItem
            // 
            this.FixIDsLibraryToolStripMenuItem.Name = "FixIDsLibraryToolStripMenuItem";
            this.FixIDsLibraryToolStripMenuItem.Size = new System.Drawing.Size(382, 22);
            this.FixIDsLibraryToolStripMenuItem.Text = "Исправить повторяемость идентификаторов";
            this.FixIDsLibraryToolStripMenuItem.Click += new System.EventHandler(this.FixIDsLibraryToolStripMenuItem_Click);
            // 
            // SortLibrary_ToolStripMenuItem
            // 
            this.SortLibrary_ToolStripMenuItem.Name = "SortLibrary_ToolStripMenuItem";
            this.SortLibrary_ToolStripMenuItem.Size = new System.Drawing.Size(382, 22);
            this.SortLibrary_ToolStripMenuItem.Text = "Топологическая сортировка библиотеки";
            this.SortLibrary_ToolStripMenuItem.Click += new System.EventHandler(this.SortLibrary_ToolStripMenuItem_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(379, 6);
            // 
            // LibraryLinkSettingsToolStripMenuItem
            // 
            this.LibraryLinkSettingsToolStripMenuItem.Name = "LibraryLinkSettingsToolStripMenuItem";
            this.LibraryLinkSettingsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F6;
            this.LibraryLinkSettingsToolStripMenuItem.Size = new System.Drawing.Size(382, 22);
            this.LibraryLinkSettingsToolStripMenuItem.Text = "Привязка входов/выходов";
            this.LibraryLinkSettingsToolStripMenuItem.Click += new System.EventHandler(this.LibraryLinkSettingsToolStripMenuItem_Click);
            // 
            // ServiceToolStripMenuItem
            // 
            this.ServiceToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.KernelClientToolStripMenuItem,
            this.DeviceConfigToolStripMenuItem,
            this.variablesToolStripMenuItem,
            this.LogToolStripMenuItem,
            this.visualizationToolStripMenuItem,
            this.SeparatorToolStripMenuItem9,
            this.SettingsToolStripMenuItem,
            this.toolStripMenuItem12,
            this.testVisToolStripMenuItem1,
            this.turningVisualizationToolStripMenuItem});
            this.ServiceToolStripMenuItem.Name = "ServiceToolStripMenuItem";
            this.ServiceToolStripMenuItem.Size = new System.Drawing.Size(59, 20);
            this.ServiceToolStripMenuItem.Text = "Сервис";
            // 
            // KernelClientToolStripMenuItem
            // 
            this.KernelClientToolStripMenuItem.Name = "KernelClientToolStripMenuItem";
            this.KernelClientToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F4;
            this.KernelClientToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.KernelClientToolStripMenuItem.Text = "Подключение к ядру";
            this.KernelClientToolStripMenuItem.Click += new System.EventHandler(this.KernelClientToolStripMenuItem_Click);
            // 
            // DeviceConfigToolStripMenuItem
            // 
            this.DeviceConfigToolStripMenuItem.Name = "DeviceConfigToolStripMenuItem";
            this.DeviceConfigToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F8;
            this.DeviceConfigToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.DeviceConfigToolStripMenuItem.Text = "Конфигурация устройств";
            this.DeviceConfigToolStripMenuItem.TextDirection = System.Windows.Forms.ToolStripTextDirection.Horizontal;
            this.DeviceConfigToolStripMenuItem.Click += new System.EventHandler(this.DeviceConfigToolStripMenuItemClick);
            // 
            // variablesToolStripMenuItem
            // 
            this.variablesToolStripMenuItem.Name = "variablesToolStripMenuItem";
            this.variablesToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.variablesToolStripMenuItem.Text = "Менеджер переменных";
            this.variablesToolStripMenuItem.Click += new System.EventHandler(this.variablesToolStripMenuItem_Click);
            // 
            // LogToolStripMenuItem
            // 
            this.LogToolStripMenuItem.Name = "LogToolStripMenuItem";
            this.LogToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.LogToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.LogToolStripMenuItem.Text = "Логгер";
            this.LogToolStripMenuItem.Click += new System.EventHandler(this.LogToolStripMenuItem_Click);
            // 
            // visualizationToolStripMenuItem
            // 
            this.visualizationToolStripMenuItem.Name = "visualizationToolStripMenuItem";
            this.visualizationToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.visualizationToolStripMenuItem.Text = "Визуализация процессов";
            this.visualizationToolStripMenuItem.Click += new System.EventHandler(this.VisualizationToolStripMenuItem_Click);
            // 
            // SeparatorToolStripMenuItem9
            // 
            this.SeparatorToolStripMenuItem9.Name = "SeparatorToolStripMenuItem9";
            this.SeparatorToolStripMenuItem9.Size = new System.Drawing.Size(229, 6);
            // 
            // SettingsToolStripMenuItem
            // 
            this.SettingsToolStripMenuItem.Name = "SettingsToolStripMenuItem";
            this.SettingsToolStripMenuItem.ShortcutKeys = System.Windows.Forms.Keys.F7;
            this.SettingsToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.SettingsToolStripMenuItem.Text = "Настройки";
            this.SettingsToolStripMenuItem.Click += new System.EventHandler(this.SettingsToolStripMenuItem_Click);
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(229, 6);
            // 
            // testVisToolStripMenuItem1
            // 
            this.testVisToolStripMenuItem1.Name = "testVisToolStripMenuItem1";
            this.testVisToolStripMenuItem1.Size = new System.Drawing.Size(232, 22);
            this.testVisToolStripMenuItem1.Text = "AR Test";
            this.testVisToolStripMenuItem1.Click += new System.EventHandler(this.testVisToolStripMenuItem1_Click);
            // 
            // turningVisualizationToolStripMenuItem
            // 
            this.turningVisualizationToolStripMenuItem.Name = "turningVisualizationToolStripMenuItem";
            this.turningVisualizationToolStripMenuItem.Size = new System.Drawing.Size(232, 22);
            this.turningVisualizationToolStripMenuItem.Text = "ЭА токарный станок";
            this.turningVisualizationToolStripMenuItem.Click += new System.EventHandler(this.turningVisualizationToolStripMenuItem_Click);
            // 
            // HelpToolStripMenuItem
            // 
            this.HelpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AboutToolStripMenuItem});
            this.HelpToolStripMenuItem.Name = "HelpToolStripMenuItem";
            this.HelpToolStripMenuItem.Size = new System.Drawing.Size(68, 20);
            this.HelpToolStripMenuItem.Text = "Помощь";
            // 
            // AboutToolStripMenuItem
            // 
            this.AboutToolStripMenuItem.Name = "AboutToolStripMenuItem";
            this.AboutToolStripMenuItem.Size = new System.Drawing.Size(149, 22);
            this.AboutToolStripMenuItem.Text = "О программе";
            this.AboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItem_Click);
            // 
            // тестToolStripMenuItem
            // 
            this.тестToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.задатьЗначениеВыхода1ToolStripMenuItem,
            this.задатьЗначениеВхода0ToolStripMenuItem,
            this.перерисовать0ОбъектToolStripMenuItem});
            this.тестToolStripMenuItem.Name = "тестToolStripMenuItem";
            this.тестToolStripMenuItem.Size = new System.Drawing.Size(42, 20);
            this.тестToolStripMenuItem.Text = "Тест";
            this.тестToolStripMenuItem.Visible = false;
            // 
            // задатьЗначениеВыхода1ToolStripMenuItem
            // 
            this.задатьЗначениеВыхода1ToolStripMenuItem.Name = "задатьЗначениеВыхода1ToolStripMenuItem";
            this.задатьЗначениеВыхода1ToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.задатьЗначениеВыхода1ToolStripMenuItem.Text = "Задать значение выхода - 1";
            this.задатьЗначениеВыхода1ToolStripMenuItem.Click += new System.EventHandler(this.задатьЗначениеВыхода1ToolStripMenuItem_Click);
            // 
            // задатьЗначениеВхода0ToolStripMenuItem
            // 
            this.задатьЗначениеВхода0ToolStripMenuItem.Name = "задатьЗначениеВхода0ToolStripMenuItem";
            this.задатьЗначениеВхода0ToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.задатьЗначениеВхода0ToolStripMenuItem.Text = "Задать значение входа - true";
            this.задатьЗначениеВхода0ToolStripMenuItem.Click += new System.EventHandler(this.задатьЗначениеВхода0ToolStripMenuItem_Click);
            // 
            // перерисовать0ОбъектToolStripMenuItem
            // 
            this.перерисовать0ОбъектToolStripMenuItem.Name = "перерисовать0ОбъектToolStripMenuItem";
            this.перерисовать0ОбъектToolStripMenuItem.Size = new System.Drawing.Size(230, 22);
            this.перерисовать0ОбъектToolStripMenuItem.Text = "Перерисовать 0 объект";
            this.перерисовать0ОбъектToolStripMenuItem.Click += new System.EventHandler(this.перерисовать0ОбъектToolStripMenuItem_Click);
            // 
            // toolStripBlocksAdditional
            // 
            this.toolStripBlocksAdditional.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripBlocksAdditional.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBoxBlocks,
            this.toolStripBtnAddBlock,
            this.toolStripSeparator1});
            this.toolStripBlocksAdditional.Location = new System.Drawing.Point(985, 24);
            this.toolStripBlocksAdditional.Name = "toolStripBlocksAdditional";
            this.toolStripBlocksAdditional.Size = new System.Drawing.Size(174, 25);
            this.toolStripBlocksAdditional.TabIndex = 8;
            this.toolStripBlocksAdditional.Text = "toolStrip2";
            this.toolStripBlocksAdditional.Visible = false;
            // 
            // toolStripBoxBlocks
            // 
            this.toolStripBoxBlocks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripBoxBlocks.Name = "toolStripBoxBlocks";
            this.toolStripBoxBlocks.Size = new System.Drawing.Size(121, 25);
            // 
            // toolStripBtnAddBlock
            // 
            this.toolStripBtnAddBlock.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnAddBlock.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnAddBlock.Image")));
            this.toolStripBtnAddBlock.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnAddBlock.Name = "toolStripBtnAddBlock";
            this.toolStripBtnAddBlock.Size = new System.Drawing.Size(33, 22);
            this.toolStripBtnAddBlock.Text = "Add";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.splitContainer1);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(883, 503);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.LeftToolStripPanel.Controls.Add(this.toolStripMenuBlocks);
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 24);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(962, 528);
            this.toolStripContainer1.TabIndex = 9;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStripScale);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tabControlDocuments);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(875, 476);
            this.splitContainer1.SplitterDistance = 679;
            this.splitContainer1.TabIndex = 3;
            // 
            // tabControlDocuments
            // 
            this.tabControlDocuments.AllowDrop = true;
            this.tabControlDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlDocuments.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControlDocuments.HotTrack = true;
            this.tabControlDocuments.Location = new System.Drawing.Point(0, 0);
            this.tabControlDocuments.Multiline = true;
            this.tabControlDocuments.Name = "tabControlDocuments";
            this.tabControlDocuments.Padding = new System.Drawing.Point(12, 3);
            this.tabControlDocuments.SelectedIndex = 0;
            this.tabControlDocuments.Size = new System.Drawing.Size(679, 476);
            this.tabControlDocuments.TabIndex = 0;
            this.tabControlDocuments.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControlDocuments_DrawItem);
            this.tabControlDocuments.SelectedIndexChanged += new System.EventHandler(this.tabControlDocumentsSelectedIndexChanged);
            this.tabControlDocuments.DragOver += new System.Windows.Forms.DragEventHandler(this.tabControlDocuments_DragOver);
            this.tabControlDocuments.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabControlDocuments_KeyDown);
            this.tabControlDocuments.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tabControlDocuments_MouseClick);
            this.tabControlDocuments.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tabControlDocuments_MouseDown);
            this.tabControlDocuments.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tabControlDocuments_MouseMove);
            this.tabControlDocuments.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabControlDocumentsMouseUp);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.PropertyGridPlcModel);
            this.splitContainer2.Size = new System.Drawing.Size(192, 476);
            this.splitContainer2.SplitterDistance = 197;
            this.splitContainer2.TabIndex = 2;
            // 
            // PropertyGridPlcModel
            // 
            this.PropertyGridPlcModel.CategoryForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.PropertyGridPlcModel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PropertyGridPlcModel.Location = new System.Drawing.Point(0, 0);
            this.PropertyGridPlcModel.Name = "PropertyGridPlcModel";
            this.PropertyGridPlcModel.Size = new System.Drawing.Size(192, 275);
            this.PropertyGridPlcModel.TabIndex = 0;
            this.PropertyGridPlcModel.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.OnPropertyGridPlcObjectValueChanged);
            // 
            // toolStripMenuBlocks
            // 
            this.toolStripMenuBlocks.AutoSize = false;
            this.toolStripMenuBlocks.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripMenuBlocks.Enabled = false;
            this.toolStripMenuBlocks.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMenuBlocks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BtnAddPlcObj_In,
            this.BtnAddPlcObj_InSynch,
            this.BtnAddPlcObj_Out,
            this.BtnAddPlcObj_OutSynch,
            this.BtnAddPlcObj_And,
            this.BtnAddPlcObj_Or,
            this.BtnAddPlcObj_Not,
            this.BtnAddPlcObj_Add,
            this.BtnAddPlcObj_Sub,
            this.BtnAddPlcObj_Mul,
            this.BtnAddPlcObj_Div,
            this.BtnAddPlcObj_Counter,
            this.BtnAddPlcObj_Timer,
            this.BtnAddPlcObj_TrueTimer,
            this.BtnAddPlcObj_RS,
            this.BtnAddPlcObj_SR,
            this.BtnAddPlcObj_D,
            this.BtnAddPlcObj_Compare,
            this.BtnAddPlcObj_MultiPlexer,
            this.BtnAddPlcObj_CDRIVE,
            this.toolStripSeparator14});
            this.toolStripMenuBlocks.Location = new System.Drawing.Point(0, 0);
            this.toolStripMenuBlocks.Name = "toolStripMenuBlocks";
            this.toolStripMenuBlocks.Size = new System.Drawing.Size(79, 503);
            this.toolStripMenuBlocks.Stretch = true;
            this.toolStripMenuBlocks.TabIndex = 0;
            this.toolStripMenuBlocks.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripMenuBlocksClicked);
            // 
            // BtnAddPlcObj_In
            // 
            this.BtnAddPlcObj_In.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_In.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_In.Image")));
            this.BtnAddPlcObj_In.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_In.Name = "BtnAddPlcObj_In";
            this.BtnAddPlcObj_In.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_In.Tag = "2";
            this.BtnAddPlcObj_In.Text = "IN";
            this.BtnAddPlcObj_In.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_InSynch
            // 
            this.BtnAddPlcObj_InSynch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_InSynch.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_InSynch.Image")));
            this.BtnAddPlcObj_InSynch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_InSynch.Name = "BtnAddPlcObj_InSynch";
            this.BtnAddPlcObj_InSynch.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_InSynch.Tag = "18";
            this.BtnAddPlcObj_InSynch.Text = "IN-SYNCH";
            this.BtnAddPlcObj_InSynch.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // BtnAddPlcObj_Out
            // 
            this.BtnAddPlcObj_Out.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Out.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Out.Image")));
            this.BtnAddPlcObj_Out.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Out.Name = "BtnAddPlcObj_Out";
            this.BtnAddPlcObj_Out.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Out.Tag = "3";
            this.BtnAddPlcObj_Out.Text = "OUT";
            this.BtnAddPlcObj_Out.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_OutSynch
            // 
            this.BtnAddPlcObj_OutSynch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_OutSynch.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_OutSynch.Image")));
            this.BtnAddPlcObj_OutSynch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_OutSynch.Name = "BtnAddPlcObj_OutSynch";
            this.BtnAddPlcObj_OutSynch.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_OutSynch.Tag = "19";
            this.BtnAddPlcObj_OutSynch.Text = "OUT-SYNCH";
            this.BtnAddPlcObj_OutSynch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_And
            // 
            this.BtnAddPlcObj_And.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_And.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_And.Image")));
            this.BtnAddPlcObj_And.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_And.Name = "BtnAddPlcObj_And";
            this.BtnAddPlcObj_And.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_And.Tag = "4";
            this.BtnAddPlcObj_And.Text = "AND";
            this.BtnAddPlcObj_And.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Or
            // 
            this.BtnAddPlcObj_Or.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Or.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Or.Image")));
            this.BtnAddPlcObj_Or.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Or.Name = "BtnAddPlcObj_Or";
            this.BtnAddPlcObj_Or.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Or.Tag = "5";
            this.BtnAddPlcObj_Or.Text = "OR";
            this.BtnAddPlcObj_Or.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Not
            // 
            this.BtnAddPlcObj_Not.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Not.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Not.Image")));
            this.BtnAddPlcObj_Not.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Not.Name = "BtnAddPlcObj_Not";
            this.BtnAddPlcObj_Not.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Not.Tag = "6";
            this.BtnAddPlcObj_Not.Text = "NOT";
            this.BtnAddPlcObj_Not.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Add
            // 
            this.BtnAddPlcObj_Add.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Add.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Add.Image")));
            this.BtnAddPlcObj_Add.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Add.Name = "BtnAddPlcObj_Add";
            this.BtnAddPlcObj_Add.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Add.Tag = "7";
            this.BtnAddPlcObj_Add.Text = "ADD";
            this.BtnAddPlcObj_Add.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Sub
            // 
            this.BtnAddPlcObj_Sub.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Sub.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Sub.Image")));
            this.BtnAddPlcObj_Sub.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Sub.Name = "BtnAddPlcObj_Sub";
            this.BtnAddPlcObj_Sub.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Sub.Tag = "8";
            this.BtnAddPlcObj_Sub.Text = "SUB";
            this.BtnAddPlcObj_Sub.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Mul
            // 
            this.BtnAddPlcObj_Mul.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Mul.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Mul.Image")));
            this.BtnAddPlcObj_Mul.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Mul.Name = "BtnAddPlcObj_Mul";
            this.BtnAddPlcObj_Mul.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Mul.Tag = "9";
            this.BtnAddPlcObj_Mul.Text = "MUL";
            this.BtnAddPlcObj_Mul.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Div
            // 
            this.BtnAddPlcObj_Div.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Div.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Div.Image")));
            this.BtnAddPlcObj_Div.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Div.Name = "BtnAddPlcObj_Div";
            this.BtnAddPlcObj_Div.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Div.Tag = "10";
            this.BtnAddPlcObj_Div.Text = "DIV";
            this.BtnAddPlcObj_Div.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Counter
            // 
            this.BtnAddPlcObj_Counter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Counter.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Counter.Image")));
            this.BtnAddPlcObj_Counter.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Counter.Name = "BtnAddPlcObj_Counter";
            this.BtnAddPlcObj_Counter.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Counter.Tag = "11";
            this.BtnAddPlcObj_Counter.Text = "Counter";
            this.BtnAddPlcObj_Counter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Timer
            // 
            this.BtnAddPlcObj_Timer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Timer.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Timer.Image")));
            this.BtnAddPlcObj_Timer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Timer.Name = "BtnAddPlcObj_Timer";
            this.BtnAddPlcObj_Timer.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Timer.Tag = "12";
            this.BtnAddPlcObj_Timer.Text = "Timer";
            this.BtnAddPlcObj_Timer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_TrueTimer
            // 
            this.BtnAddPlcObj_TrueTimer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_TrueTimer.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_TrueTimer.Image")));
            this.BtnAddPlcObj_TrueTimer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_TrueTimer.Name = "BtnAddPlcObj_TrueTimer";
            this.BtnAddPlcObj_TrueTimer.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_TrueTimer.Tag = "16";
            this.BtnAddPlcObj_TrueTimer.Text = "TrueTimer";
            this.BtnAddPlcObj_TrueTimer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_RS
            // 
            this.BtnAddPlcObj_RS.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_RS.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_RS.Image")));
            this.BtnAddPlcObj_RS.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_RS.Name = "BtnAddPlcObj_RS";
            this.BtnAddPlcObj_RS.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_RS.Tag = "13";
            this.BtnAddPlcObj_RS.Text = "RS-trig";
            this.BtnAddPlcObj_RS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_SR
            // 
            this.BtnAddPlcObj_SR.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_SR.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_SR.Image")));
            this.BtnAddPlcObj_SR.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_SR.Name = "BtnAddPlcObj_SR";
            this.BtnAddPlcObj_SR.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_SR.Tag = "20";
            this.BtnAddPlcObj_SR.Text = "SR-trig";
            this.BtnAddPlcObj_SR.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_D
            // 
            this.BtnAddPlcObj_D.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_D.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_D.Image")));
            this.BtnAddPlcObj_D.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_D.Name = "BtnAddPlcObj_D";
            this.BtnAddPlcObj_D.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_D.Tag = "14";
            this.BtnAddPlcObj_D.Text = "D-Trig";
            this.BtnAddPlcObj_D.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_Compare
            // 
            this.BtnAddPlcObj_Compare.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_Compare.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_Compare.Image")));
            this.BtnAddPlcObj_Compare.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_Compare.Name = "BtnAddPlcObj_Compare";
            this.BtnAddPlcObj_Compare.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_Compare.Tag = "15";
            this.BtnAddPlcObj_Compare.Text = "Compare";
            this.BtnAddPlcObj_Compare.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_MultiPlexer
            // 
            this.BtnAddPlcObj_MultiPlexer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_MultiPlexer.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_MultiPlexer.Image")));
            this.BtnAddPlcObj_MultiPlexer.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_MultiPlexer.Name = "BtnAddPlcObj_MultiPlexer";
            this.BtnAddPlcObj_MultiPlexer.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_MultiPlexer.Tag = "17";
            this.BtnAddPlcObj_MultiPlexer.Text = "MultiPlexer";
            this.BtnAddPlcObj_MultiPlexer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BtnAddPlcObj_CDRIVE
            // 
            this.BtnAddPlcObj_CDRIVE.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.BtnAddPlcObj_CDRIVE.Image = ((System.Drawing.Image)(resources.GetObject("BtnAddPlcObj_CDRIVE.Image")));
            this.BtnAddPlcObj_CDRIVE.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BtnAddPlcObj_CDRIVE.Name = "BtnAddPlcObj_CDRIVE";
            this.BtnAddPlcObj_CDRIVE.Size = new System.Drawing.Size(77, 19);
            this.BtnAddPlcObj_CDRIVE.Tag = "100";
            this.BtnAddPlcObj_CDRIVE.Text = "CDrive";
            this.BtnAddPlcObj_CDRIVE.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            this.toolStripSeparator14.Size = new System.Drawing.Size(77, 6);
            // 
            // toolStripScale
            // 
            this.toolStripScale.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripScale.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripBtnOut,
            this.toolStripTextBoxScale,
            this.toolStripBtnIn});
            this.toolStripScale.Location = new System.Drawing.Point(35, 0);
            this.toolStripScale.Name = "toolStripScale";
            this.toolStripScale.Size = new System.Drawing.Size(110, 25);
            this.toolStripScale.TabIndex = 10;
            // 
            // toolStripBtnOut
            // 
            this.toolStripBtnOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnOut.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnOut.Image")));
            this.toolStripBtnOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnOut.Name = "toolStripBtnOut";
            this.toolStripBtnOut.Size = new System.Drawing.Size(23, 22);
            this.toolStripBtnOut.Text = "-";
            this.toolStripBtnOut.Click += new System.EventHandler(this.toolStripBtnOut_Click);
            // 
            // toolStripTextBoxScale
            // 
            this.toolStripTextBoxScale.Font = new System.Drawing.Font("Segoe UI", 9F);
            this.toolStripTextBoxScale.Name = "toolStripTextBoxScale";
            this.toolStripTextBoxScale.Size = new System.Drawing.Size(50, 25);
            this.toolStripTextBoxScale.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.toolStripTextBoxScale.Leave += new System.EventHandler(this.toolStripTextBoxScale_Leave);
            this.toolStripTextBoxScale.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripTextBoxScale_KeyDown);
            this.toolStripTextBoxScale.MouseDown += new System.Windows.Forms.MouseEventHandler(this.toolStripTextBoxScale_MouseDown);
            // 
            // toolStripBtnIn
            // 
            this.toolStripBtnIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripBtnIn.Image = ((System.Drawing.Image)(resources.GetObject("toolStripBtnIn.Image")));
            this.toolStripBtnIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripBtnIn.Name = "toolStripBtnIn";
            this.toolStripBtnIn.Size = new System.Drawing.Size(23, 22);
            this.toolStripBtnIn.Text = "+";
            this.toolStripBtnIn.Click += new System.EventHandler(this.toolStripBtnIn_Click);
            // 
            // ModelToolStrip
            // 
            this.ModelToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.ModelToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ModelToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CompileToolStripButton,
            this.SendToKernelToolStripButton,
            this.GetFromKernelToolStripButton,
            this.VerifyToolStripButton,
            this.toolStripSeparator9,
            this.StartToolStripButton,
            this.PauseToolStripButton,
            this.StopToolStripButton,
            this.toolStripSeparator4,
            this.DebugToolStripButton,
            this.TestToolStripButton});
            this.ModelToolStrip.Location = new System.Drawing.Point(303, 24);
            this.ModelToolStrip.Name = "ModelToolStrip";
            this.ModelToolStrip.Size = new System.Drawing.Size(176, 25);
            this.ModelToolStrip.TabIndex = 9;
            this.ModelToolStrip.Visible = false;
            // 
            // CompileToolStripButton
            // 
            this.CompileToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CompileToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("CompileToolStripButton.Image")));
            this.CompileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CompileToolStripButton.Name = "CompileToolStripButton";
            this.CompileToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.CompileToolStripButton.Text = "Верификация модели";
            this.CompileToolStripButton.ToolTipText = "Верификация модели: проверка на повторяющиеся идентификаторы объектов в модели и " +
    "пользовательских блоках";
            this.CompileToolStripButton.Click += new System.EventHandler(this.CompileToolStripButton_Click);
            // 
            // SendToKernelToolStripButton
            // 
            this.SendToKernelToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SendToKernelToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SendToKernelToolStripButton.Image")));
            this.SendToKernelToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SendToKernelToolStripButton.Name = "SendToKernelToolStripButton";
            this.SendToKernelToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.SendToKernelToolStripButton.Text = "Отправить в ядро";
            this.SendToKernelToolStripButton.Click += new System.EventHandler(this.SendToKernelToolStripButton_Click);
            // 
            // GetFromKernelToolStripButton
            // 
            this.GetFromKernelToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.GetFromKernelToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("GetFromKernelToolStripButton.Image")));
            this.GetFromKernelToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.GetFromKernelToolStripButton.Name = "GetFromKernelToolStripButton";
            this.GetFromKernelToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.GetFromKernelToolStripButton.Text = "Получить из ядра";
            this.GetFromKernelToolStripButton.Click += new System.EventHandler(this.GetFromKernelToolStripButton_Click);
            // 
            // VerifyToolStripButton
            // 
            this.VerifyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.VerifyToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("VerifyToolStripButton.Image")));
            this.VerifyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.VerifyToolStripButton.Name = "VerifyToolStripButton";
            this.VerifyToolStripButton.Size = new System.Drawing.Size(86, 22);
            this.VerifyToolStripButton.Text = "Верификация";
            this.VerifyToolStripButton.Visible = false;
            this.VerifyToolStripButton.Click += new System.EventHandler(this.VerifyToolStripButton_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
            // 
            // StartToolStripButton
            // 
            this.StartToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StartToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("StartToolStripButton.Image")));
            this.StartToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StartToolStripButton.Name = "StartToolStripButton";
            this.StartToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.StartToolStripButton.Text = "Старт";
            this.StartToolStripButton.Click += new System.EventHandler(this.StartToolStripButton_Click);
            // 
            // PauseToolStripButton
            // 
            this.PauseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PauseToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("PauseToolStripButton.Image")));
            this.PauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PauseToolStripButton.Name = "PauseToolStripButton";
            this.PauseToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.PauseToolStripButton.Text = "Пауза";
            this.PauseToolStripButton.Click += new System.EventHandler(this.PauseToolStripButton_Click);
            // 
            // StopToolStripButton
            // 
            this.StopToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StopToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("StopToolStripButton.Image")));
            this.StopToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StopToolStripButton.Name = "StopToolStripButton";
            this.StopToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.StopToolStripButton.Text = "Стоп";
            this.StopToolStripButton.Click += new System.EventHandler(this.StopToolStripButton_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // DebugToolStripButton
            // 
            this.DebugToolStripButton.CheckOnClick = true;
            this.DebugToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DebugToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("DebugToolStripButton.Image")));
            this.DebugToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DebugToolStripButton.Name = "DebugToolStripButton";
            this.DebugToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.DebugToolStripButton.Text = "Отладка модели";
            this.DebugToolStripButton.Click += new System.EventHandler(this.DebugToolStripButton_Click);
            // 
            // TestToolStripButton
            // 
            this.TestToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.TestToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("TestToolStripButton.Image")));
            this.TestToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.TestToolStripButton.Name = "TestToolStripButton";
            this.TestToolStripButton.Size = new System.Drawing.Size(34, 22);
            this.TestToolStripButton.Text = "Тест";
            this.TestToolStripButton.Visible = false;
            this.TestToolStripButton.Click += new System.EventHandler(this.TestToolStripButton_Click);
            // 
            // contextMenuUserBlocks
            // 
            this.contextMenuUserBlocks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextMenuSaveUserBlock,
            this.ContextMenuOpenUserBlock,
            this.ContextMenuReplaceUserBlock,
            this.ContextMenuRemoveUserBlock,
            this.ContextMenuRemoveAllUserBlocks});
            this.contextMenuUserBlocks.Name = "contextMenuMenuBlocks";
            this.contextMenuUserBlocks.Size = new System.Drawing.Size(300, 114);
            // 
            // ContextMenuSaveUserBlock
            // 
            this.ContextMenuSaveUserBlock.Name = "ContextMenuSaveUserBlock";
            this.ContextMenuSaveUserBlock.Size = new System.Drawing.Size(299, 22);
            this.ContextMenuSaveUserBlock.Text = "Сохранить как библиотеку";
            this.ContextMenuSaveUserBlock.Click += new System.EventHandler(this.ContextMenuSaveUserBlock_Click);
            // 
            // ContextMenuOpenUserBlock
            // 
            this.ContextMenuOpenUserBlock.Enabled = false;
            this.ContextMenuOpenUserBlock.Name = "ContextMenuOpenUserBlock";
            this.ContextMenuOpenUserBlock.Size = new System.Drawing.Size(299, 22);
            this.ContextMenuOpenUserBlock.Text = "Редактировать библиотеку";
            this.ContextMenuOpenUserBlock.Click += new System.EventHandler(this.ContextMenuOpenUserBlock_Click);
            // 
            // ContextMenuReplaceUserBlock
            // 
            this.ContextMenuReplaceUserBlock.Name = "ContextMenuReplaceUserBlock";
            this.ContextMenuReplaceUserBlock.Size = new System.Drawing.Size(299, 22);
            this.ContextMenuReplaceUserBlock.Text = "Заменить библиотеку";
            this.ContextMenuReplaceUserBlock.Click += new System.EventHandler(this.ContextMenuReplaceUserBlock_Click);
            // 
            // ContextMenuRemoveUserBlock
            // 
            this.ContextMenuRemoveUserBlock.Name = "ContextMenuRemoveUserBlock";
            this.ContextMenuRemoveUserBlock.Size = new System.Drawing.Size(299, 22);
            this.ContextMenuRemoveUserBlock.Text = "Убрать из меню";
            this.ContextMenuRemoveUserBlock.Click += new System.EventHandler(this.ContextMenuRemoveUserBlock_Click);
            // 
            // ContextMenuRemoveAllUserBlocks
            // 
            this.ContextMenuRemoveAllUserBlocks.Name = "ContextMenuRemoveAllUserBlocks";
            this.ContextMenuRemoveAllUserBlocks.Size = new System.Drawing.Size(299, 22);
            this.ContextMenuRemoveAllUserBlocks.Text = "Убрать все неиспользуемые библиотеки";
            this.ContextMenuRemoveAllUserBlocks.Click += new System.EventHandler(this.ContextMenuRemoveAllUserBlocks_Click);
            // 
            // contextMenuTabs
            // 
            this.contextMenuTabs.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CloseTabMenuItem,
            this.CloseAllButThisTabMenuItem,
            this.CloseAllTabsMenuItem,
            this.toolStripSeparator11,
            this.SaveTabMenuItem,
            this.SaveAsTabMenuItem,
            this.toolStripSeparator12,
            this.CopyFullFilePathTabMenuItem,
            this.OpenFolderTabMenuItem,
            this.toolStripMenuItem3,
            this.ReloadTabMenuItem,
            this.PrintTabMenuItem});
            this.contextMenuTabs.Name = "contextMenuTabs";
            this.contextMenuTabs.Size = new System.Drawing.Size(278, 220);
            this.contextMenuTabs.Text = "1";
            // 
            // CloseTabMenuItem
            // 
            this.CloseTabMenuItem.Name = "CloseTabMenuItem";
            this.CloseTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.CloseTabMenuItem.Text = "Закрыть";
            this.CloseTabMenuItem.Click += new System.EventHandler(this.CloseTabMenuItem_Click);
            // 
            // CloseAllButThisTabMenuItem
            // 
            this.CloseAllButThisTabMenuItem.Name = "CloseAllButThisTabMenuItem";
            this.CloseAllButThisTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.CloseAllButThisTabMenuItem.Text = "Закрыть все, кроме этой";
            this.CloseAllButThisTabMenuItem.Click += new System.EventHandler(this.CloseAllButThisTabMenuItem_Click);
            // 
            // CloseAllTabsMenuItem
            // 
            this.CloseAllTabsMenuItem.Name = "CloseAllTabsMenuItem";
            this.CloseAllTabsMenuItem.Size = new System.Drawing.Size(277, 22);
            this.CloseAllTabsMenuItem.Text = "Закрыть все";
            this.CloseAllTabsMenuItem.Click += new System.EventHandler(this.CloseAllTabsMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(274, 6);
            // 
            // SaveTabMenuItem
            // 
            this.SaveTabMenuItem.Name = "SaveTabMenuItem";
            this.SaveTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.SaveTabMenuItem.Text = "Сохранить";
            this.SaveTabMenuItem.Click += new System.EventHandler(this.SaveTabMenuItem_Click);
            // 
            // SaveAsTabMenuItem
            // 
            this.SaveAsTabMenuItem.Name = "SaveAsTabMenuItem";
            this.SaveAsTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.SaveAsTabMenuItem.Text = "Сохранить как";
            this.SaveAsTabMenuItem.Click += new System.EventHandler(this.SaveAsTabMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(274, 6);
            // 
            // CopyFullFilePathTabMenuItem
            // 
            this.CopyFullFilePathTabMenuItem.Name = "CopyFullFilePathTabMenuItem";
            this.CopyFullFilePathTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.CopyFullFilePathTabMenuItem.Text = "Копировать полный путь";
            this.CopyFullFilePathTabMenuItem.Click += new System.EventHandler(this.CopyFullFilePathTabMenuItem_Click);
            // 
            // OpenFolderTabMenuItem
            // 
            this.OpenFolderTabMenuItem.Name = "OpenFolderTabMenuItem";
            this.OpenFolderTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.OpenFolderTabMenuItem.Text = "Открыть папку, содержащую проект";
            this.OpenFolderTabMenuItem.Click += new System.EventHandler(this.OpenFolderTabMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(274, 6);
            // 
            // ReloadTabMenuItem
            // 
            this.ReloadTabMenuItem.Enabled = false;
            this.ReloadTabMenuItem.Name = "ReloadTabMenuItem";
            this.ReloadTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.ReloadTabMenuItem.Text = "Переоткрыть";
            this.ReloadTabMenuItem.Click += new System.EventHandler(this.ReloadTabMenuItem_Click);
            // 
            // PrintTabMenuItem
            // 
            this.PrintTabMenuItem.Enabled = false;
            this.PrintTabMenuItem.Name = "PrintTabMenuItem";
            this.PrintTabMenuItem.Size = new System.Drawing.Size(277, 22);
            this.PrintTabMenuItem.Text = "Печать";
            this.PrintTabMenuItem.Click += new System.EventHandler(this.PrintTabMenuItem_Click);
            // 
            // toolStripFileWork
            // 
            this.toolStripFileWork.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripFileWork.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFileWork.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewFileToolStripButton,
            this.OpenFileToolStripButton,
            this.SaveFileToolStripButton,
            this.PrintToolStripButton,
            this.toolStripSeparator,
            this.CutToolStripButton,
            this.CopyToolStripButton,
            this.PasteToolStripButton,
            this.toolStripSeparator2,
            this.PointerToolStripButton,
            this.RegionToolStripButton,
            this.HelpToolStripButton,
            this.toolStripSeparator3,
            this.SettingsToolStripButton,
            this.toolStripSeparator7,
            this.VarTableToolStripButton});
            this.toolStripFileWork.Location = new System.Drawing.Point(0, 24);
            this.toolStripFileWork.Name = "toolStripFileWork";
            this.toolStripFileWork.Size = new System.Drawing.Size(303, 25);
            this.toolStripFileWork.TabIndex = 9;
            // 
            // NewFileToolStripButton
            // 
            this.NewFileToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.NewFileToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("NewFileToolStripButton.Image")));
            this.NewFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.NewFileToolStripButton.Name = "NewFileToolStripButton";
            this.NewFileToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.NewFileToolStripButton.Text = "&New";
            this.NewFileToolStripButton.Click += new System.EventHandler(this.NewFileToolStripButton_Click);
            // 
            // OpenFileToolStripButton
            // 
            this.OpenFileToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.OpenFileToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("OpenFileToolStripButton.Image")));
            this.OpenFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.OpenFileToolStripButton.Name = "OpenFileToolStripButton";
            this.OpenFileToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.OpenFileToolStripButton.Text = "&Open";
            this.OpenFileToolStripButton.Click += new System.EventHandler(this.OpenFileToolStripButton_Click);
            // 
            // SaveFileToolStripButton
            // 
            this.SaveFileToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SaveFileToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SaveFileToolStripButton.Image")));
            this.SaveFileToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SaveFileToolStripButton.Name = "SaveFileToolStripButton";
            this.SaveFileToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.SaveFileToolStripButton.Text = "&Save";
            this.SaveFileToolStripButton.Click += new System.EventHandler(this.SaveFileToolStripButton_Click);
            // 
            // PrintToolStripButton
            // 
            this.PrintToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PrintToolStripButton.Enabled = false;
            this.PrintToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("PrintToolStripButton.Image")));
            this.PrintToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PrintToolStripButton.Name = "PrintToolStripButton";
            this.PrintToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.PrintToolStripButton.Text = "&Print";
            this.PrintToolStripButton.Click += new System.EventHandler(this.PrintToolStripButton_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // CutToolStripButton
            // 
            this.CutToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CutToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("CutToolStripButton.Image")));
            this.CutToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CutToolStripButton.Name = "CutToolStripButton";
            this.CutToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.CutToolStripButton.Text = "C&ut";
            this.CutToolStripButton.Click += new System.EventHandler(this.CutToolStripButton_Click);
            // 
            // CopyToolStripButton
            // 
            this.CopyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CopyToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("CopyToolStripButton.Image")));
            this.CopyToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CopyToolStripButton.Name = "CopyToolStripButton";
            this.CopyToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.CopyToolStripButton.Text = "&Copy";
            this.CopyToolStripButton.Click += new System.EventHandler(this.CopyToolStripButton_Click);
            // 
            // PasteToolStripButton
            // 
            this.PasteToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PasteToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("PasteToolStripButton.Image")));
            this.PasteToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PasteToolStripButton.Name = "PasteToolStripButton";
            this.PasteToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.PasteToolStripButton.Text = "&Paste";
            this.PasteToolStripButton.Click += new System.EventHandler(this.PasteToolStripButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // PointerToolStripButton
            // 
            this.PointerToolStripButton.Checked = true;
            this.PointerToolStripButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PointerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PointerToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("PointerToolStripButton.Image")));
            this.PointerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PointerToolStripButton.Name = "PointerToolStripButton";
            this.PointerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.PointerToolStripButton.Text = "Управление объектами";
            this.PointerToolStripButton.Click += new System.EventHandler(this.PointerToolStripButton_Click);
            // 
            // RegionToolStripButton
            // 
            this.RegionToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RegionToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("RegionToolStripButton.Image")));
            this.RegionToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RegionToolStripButton.Name = "RegionToolStripButton";
            this.RegionToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.RegionToolStripButton.Text = "Создание региона";
            this.RegionToolStripButton.Click += new System.EventHandler(this.RegionToolStripButton_Click);
            // 
            // HelpToolStripButton
            // 
            this.HelpToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.HelpToolStripButton.Enabled = false;
            this.HelpToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("HelpToolStripButton.Image")));
            this.HelpToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HelpToolStripButton.Name = "HelpToolStripButton";
            this.HelpToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.HelpToolStripButton.Text = "He&lp";
            this.HelpToolStripButton.Click += new System.EventHandler(this.HelpToolStripButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // SettingsToolStripButton
            // 
            this.SettingsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SettingsToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("SettingsToolStripButton.Image")));
            this.SettingsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SettingsToolStripButton.Name = "SettingsToolStripButton";
            this.SettingsToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.SettingsToolStripButton.Text = "toolStripButton1";
            this.SettingsToolStripButton.Click += new System.EventHandler(this.SettingsToolStripButton_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            // 
            // VarTableToolStripButton
            // 
            this.VarTableToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.VarTableToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("VarTableToolStripButton.Image")));
            this.VarTableToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.VarTableToolStripButton.Name = "VarTableToolStripButton";
            this.VarTableToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.VarTableToolStripButton.Text = "Управление переменными";
            this.VarTableToolStripButton.Click += new System.EventHandler(this.VarTableToolStripButton_Click);
            // 
            // timer_upd_info
            // 
            this.timer_upd_info.Enabled = true;
            this.timer_upd_info.Interval = 1000;
            this.timer_upd_info.Tick += new System.EventHandler(this.OnTimerUpdateInfoTick);
            // 
            // KernelStatusLabel
            // 
            this.KernelStatusLabel.Name = "KernelStatusLabel";
            this.KernelStatusLabel.Size = new System.Drawing.Size(37, 17);
            this.KernelStatusLabel.Text = "Ядро:";
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.Font = new System.Drawing.Font("Wingdings 2", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.toolStripStatusLabel4.ForeColor = System.Drawing.Color.Silver;
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new System.Drawing.Size(22, 17);
            this.toolStripStatusLabel4.Text = "Е";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(102, 17);
            this.toolStripStatusLabel1.Text = "НЕ ОПРЕДЕЛЕНО";
            // 
            // ModelStatusLabel
            // 
            this.ModelStatusLabel.Name = "ModelStatusLabel";
            this.ModelStatusLabel.Size = new System.Drawing.Size(53, 17);
            this.ModelStatusLabel.Text = "Модель:";
            // 
            // StatusRun1
            // 
            this.StatusRun1.Font = new System.Drawing.Font("Wingdings 2", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.StatusRun1.ForeColor = System.Drawing.Color.Silver;
            this.StatusRun1.Name = "StatusRun1";
            this.StatusRun1.Size = new System.Drawing.Size(22, 17);
            this.StatusRun1.Text = "Е";
            // 
            // StatusRun2
            // 
            this.StatusRun2.ForeColor = System.Drawing.Color.Black;
            this.StatusRun2.Name = "StatusRun2";
            this.StatusRun2.Size = new System.Drawing.Size(102, 17);
            this.StatusRun2.Text = "НЕ ОПРЕДЕЛЕНО";
            // 
            // toolStripStatusLabelInfo
            // 
            this.toolStripStatusLabelInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelInfo.Name = "toolStripStatusLabelInfo";
            this.toolStripStatusLabelInfo.Size = new System.Drawing.Size(491, 17);
            this.toolStripStatusLabelInfo.Spring = true;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.KernelStatusLabel,
            this.toolStripStatusLabel4,
            this.toolStripStatusLabel1,
            this.ModelStatusLabel,
            this.StatusRun1,
            this.StatusRun2,
            this.toolStripStatusLabelInfo,
            this.toolStripStatusLabelMemory,
            this.toolStripStatusLabelGCCollect});
            this.statusStrip1.Location = new System.Drawing.Point(0, 530);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(962, 22);
            this.statusStrip1.TabIndex = 7;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelMemory
            // 
            this.toolStripStatusLabelMemory.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripStatusLabelMemory.Name = "toolStripStatusLabelMemory";
            this.toolStripStatusLabelMemory.Size = new System.Drawing.Size(55, 17);
            this.toolStripStatusLabelMemory.Text = "Memory:";
            // 
            // toolStripStatusLabelGCCollect
            // 
            this.toolStripStatusLabelGCCollect.BackColor = System.Drawing.Color.LightSteelBlue;
            this.toolStripStatusLabelGCCollect.Name = "toolStripStatusLabelGCCollect";
            this.toolStripStatusLabelGCCollect.Size = new System.Drawing.Size(63, 17);
            this.toolStripStatusLabelGCCollect.Text = "GC.Collect";
            this.toolStripStatusLabelGCCollect.Click += new System.EventHandler(this.toolStripStatusLabelGCCollect_Click);
            this.toolStripStatusLabelGCCollect.MouseEnter += new System.EventHandler(this.toolStripStatusLabelGCCollect_MouseEnter);
            this.toolStripStatusLabelGCCollect.MouseLeave += new System.EventHandler(this.toolStripStatusLabelGCCollect_MouseLeave);
            // 
            // contextMenuViewer
            // 
            this.contextMenuViewer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CutContextMenuItem,
            this.CopyContextMenuItem,
            this.PasteContextMenuItem,
            this.RemoveToolStripMenuItem,
            this.toolStripMenuItem6,
            this.SelectAllContextMenuItem,
            this.toolStripSeparator5,
            this.StepToForwardToolStripMenuItem,
            this.StepToBackToolStripMenuItem,
            this.toolStripSeparator8,
            this.ToForwardToolStripMenuItem,
            this.toolStripMenuItem8,
            this.toolStripSeparator13,
            this.PropertiesBlockContextMenuItem,
            this.toolStripMenuItem5,
            this.ChangeInputsContextMenuItem,
            this.ShowAllContactsContextMenuItem,
            this.HideAllContactsContextMenuItem,
            this.toolStripSeparator6,
            this.SaveLibraryContextMenuitem,
            this.EditLibraryContextMenuItem,
            this.ReplaceLibraryContextMenuItem,
            this.ChangeInOutContextMenuItem,
            this.CreateVarToolStripMenuItem,
            this.SetVarToolStripMenuItem});
            this.contextMenuViewer.Name = "contextMenuStrip1";
            this.contextMenuViewer.Size = new System.Drawing.Size(288, 436);
            this.contextMenuViewer.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuViewer_Opening);
            // 
            // CutContextMenuItem
            // 
            this.CutContextMenuItem.Name = "CutContextMenuItem";
            this.CutContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.CutContextMenuItem.Text = "Вырезать";
            this.CutContextMenuItem.Click += new System.EventHandler(this.CutContextMenuItem_Click);
            // 
            // CopyContextMenuItem
            // 
            this.CopyContextMenuItem.Name = "CopyContextMenuItem";
            this.CopyContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.CopyContextMenuItem.Text = "Копировать";
            this.CopyContextMenuItem.Click += new System.EventHandler(this.CopyContextMenuItem_Click);
            // 
            // PasteContextMenuItem
            // 
            this.PasteContextMenuItem.Name = "PasteContextMenuItem";
            this.PasteContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.PasteContextMenuItem.Text = "Вставить";
            this.PasteContextMenuItem.Click += new System.EventHandler(this.PasteContextMenuItem_Click);
            // 
            // RemoveToolStripMenuItem
            // 
            this.RemoveToolStripMenuItem.Name = "RemoveToolStripMenuItem";
            this.RemoveToolStripMenuItem.Size = new System.Drawing.Size(287, 22);
            this.RemoveToolStripMenuItem.Text = "Удалить";
            this.RemoveToolStripMenuItem.Click += new System.EventHandler(this.RemoveToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(284, 6);
            // 
            // SelectAllContextMenuItem
            // 
            this.SelectAllContextMenuItem.Name = "SelectAllContextMenuItem";
            this.SelectAllContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.SelectAllContextMenuItem.Text = "Выделить все";
            this.SelectAllContextMenuItem.Click += new System.EventHandler(this.SelectAllContextMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(284, 6);
            // 
            // StepToForwardToolStripMenuItem
            // 
            this.StepToForwardToolStripMenuItem.Name = "StepToForwardToolStripMenuItem";
            this.StepToForwardToolStripMenuItem.Size = new System.Drawing.Size(287, 22);
            this.StepToForwardToolStripMenuItem.Text = "Переместить вперед";
            this.StepToForwardToolStripMenuItem.Click += new System.EventHandler(this.StepToForwardToolStripMenuItemClick);
            // 
            // StepToBackToolStripMenuItem
            // 
            this.StepToBackToolStripMenuItem.Name = "StepToBackToolStripMenuItem";
            this.StepToBackToolStripMenuItem.Size = new System.Drawing.Size(287, 22);
            this.StepToBackToolStripMenuItem.Text = "Переместить назад";
            this.StepToBackToolStripMenuItem.Click += new System.EventHandler(this.StepToBackToolStripMenuItemClick);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(284, 6);
            // 
            // ToForwardToolStripMenuItem
            // 
            this.ToForwardToolStripMenuItem.Name = "ToForwardToolStripMenuItem";
            this.ToForwardToolStripMenuItem.Size = new System.Drawing.Size(287, 22);
            this.ToForwardToolStripMenuItem.Text = "На передний план";
            this.ToForwardToolStripMenuItem.Click += new System.EventHandler(this.ToForwardToolStripMenuItemClick);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(287, 22);
            this.toolStripMenuItem8.Text = "На задний план";
            this.toolStripMenuItem8.Click += new System.EventHandler(this.toolStripMenuItem8Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(284, 6);
            // 
            // PropertiesBlockContextMenuItem
            // 
            this.PropertiesBlockContextMenuItem.Name = "PropertiesBlockContextMenuItem";
            this.PropertiesBlockContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.PropertiesBlockContextMenuItem.Text = "Свойства";
            this.PropertiesBlockContextMenuItem.Click += new System.EventHandler(this.PropertiesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(284, 6);
            // 
            // ChangeInputsContextMenuItem
            // 
            this.ChangeInputsContextMenuItem.Name = "ChangeInputsContextMenuItem";
            this.ChangeInputsContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.ChangeInputsContextMenuItem.Text = "Изменить входы";
            this.ChangeInputsContextMenuItem.Click += new System.EventHandler(this.ChangeInputsToolStripMenuItem_Click);
            // 
            // ShowAllContactsContextMenuItem
            // 
            this.ShowAllContactsContextMenuItem.Name = "ShowAllContactsContextMenuItem";
            this.ShowAllContactsContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.ShowAllContactsContextMenuItem.Text = "Показать все контакты";
            this.ShowAllContactsContextMenuItem.Click += new System.EventHandler(this.ShowAllContactsContextMenuItem_Click);
            // 
            // HideAllContactsContextMenuItem
            // 
            this.HideAllContactsContextMenuItem.Name = "HideAllContactsContextMenuItem";
            this.HideAllContactsContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.HideAllContactsContextMenuItem.Text = "Скрыть все неиспользуемые контакты";
            this.HideAllContactsContextMenuItem.Click += new System.EventHandler(this.HideAllContactsContextMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(284, 6);
            // 
            // SaveLibraryContextMenuitem
            // 
            this.SaveLibraryContextMenuitem.Enabled = false;
            this.SaveLibraryContextMenuitem.Name = "SaveLibraryContextMenuitem";
            this.SaveLibraryContextMenuitem.Size = new System.Drawing.Size(287, 22);
            this.SaveLibraryContextMenuitem.Text = "Сохранить как библиотеку";
            this.SaveLibraryContextMenuitem.Click += new System.EventHandler(this.SaveLibraryContextMenuitem_Click);
            // 
            // EditLibraryContextMenuItem
            // 
            this.EditLibraryContextMenuItem.Enabled = false;
            this.EditLibraryContextMenuItem.Name = "EditLibraryContextMenuItem";
            this.EditLibraryContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.EditLibraryContextMenuItem.Text = "Редактировать библиотеку";
            this.EditLibraryContextMenuItem.Click += new System.EventHandler(this.EditLibraryContextMenuItem_Click);
            // 
            // ReplaceLibraryContextMenuItem
            // 
            this.ReplaceLibraryContextMenuItem.Enabled = false;
            this.ReplaceLibraryContextMenuItem.Name = "ReplaceLibraryContextMenuItem";
            this.ReplaceLibraryContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.ReplaceLibraryContextMenuItem.Text = "Заменить библиотеку";
            this.ReplaceLibraryContextMenuItem.Click += new System.EventHandler(this.ReplaceLibraryContextMenuItem_Click);
            // 
            // ChangeInOutContextMenuItem
            // 
            this.ChangeInOutContextMenuItem.Name = "ChangeInOutContextMenuItem";
            this.ChangeInOutContextMenuItem.Size = new System.Drawing.Size(287, 22);
            this.ChangeInOutContextMenuItem.Text = "Изменить вход на выход (и наоборот)";
            this.ChangeInOutContextMenuItem.Click += new System.EventHandler(this.ChangeInOutContextMenuItem_Click);
            // 
            // SetVarToolStripMenuItem
            // 
            this.SetVarToolStripMenuItem.Name = "SetVarToolStripMenuItem";
            this.SetVarToolStripMenuItem.Size = new System.Drawing.Size(287, 22);
            this.SetVarToolStripMenuItem.Text = "Привязать переменную";
            this.SetVarToolStripMenuItem.Click += new System.EventHandler(this.SetVarToolStripMenuItem_Click);
            // 
            // timer_autosave
            // 
            this.timer_autosave.Tick += new System.EventHandler(this.OnTimerAutosaveTick);
            // 
            // CreateVarToolStripMenuItem
            // 
            this.CreateVarToolStripMenuItem.Name = "CreateVarToolStripMenuItem";
            this.CreateVarToolStripMenuItem.Size = new System.Drawing.Size(515, 38);
            this.CreateVarToolStripMenuItem.Text = "Создать переменнную";
            this.CreateVarToolStripMenuItem.Click += new System.EventHandler(this.CreateVarToolStripMenuItem_Click);
            // 
            // FBEditorMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(962, 552);
            this.Controls.Add(this.ModelToolStrip);
            this.Controls.Add(this.toolStripFileWork);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.toolStripBlocksAdditional);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(398, 292);
            this.Name = "FBEditorMainForm";
            this.Text = "FB редактор управляющих программ для PLC";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FBEditorMainFormClosing);
            this.Shown += new System.EventHandler(this.FBEditorMainFormShown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStripBlocksAdditional.ResumeLayout(false);
            this.toolStripBlocksAdditional.PerformLayout();
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.LeftToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.toolStripMenuBlocks.ResumeLayout(false);
            this.toolStripMenuBlocks.PerformLayout();
            this.toolStripScale.ResumeLayout(false);
            this.toolStripScale.PerformLayout();
            this.ModelToolStrip.ResumeLayout(false);
            this.ModelToolStrip.PerformLayout();
            this.contextMenuUserBlocks.ResumeLayout(false);
            this.contextMenuTabs.ResumeLayout(false);
            this.toolStripFileWork.ResumeLayout(false);
            this.toolStripFileWork.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.contextMenuViewer.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
	}
}
