/*
 * Implements a WinForms user control that edits a function-block diagram. Mouse, wheel and key
 * input become edits of a model kept in ModelStorageHandler, while GraphModelHandler does hit
 * tests, selection, moving and grid drawing. The control paints the cached bitmaps of regions,
 * blocks and connections, offset by two scroll bars. A gesture starts in OnMouseDown, which picks
 * a ManipulationType from what lies under the pointer, goes on in OnMouseMove (a 25 ms timer
 * scrolls when the pointer leaves the view), and is committed or dropped in OnMouseUp. Each paint
 * sorts blocks by ZOrder, rebuilds the visible-block list when it is flagged stale, and ends by
 * recomputing the scroll ranges and the content bounds that SaveToImage reuses. Documents are
 * saved as a BinaryFormatter hashtable or as version 0.3 XML, older XML layouts can be read, and
 * edits go through SetStatusDocumentChange, which renews the model's unique code and raises
 * ChangeDocument when the dirty flag flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml;
using EvvaVo;
using FBComponents;
using System.Runtime.InteropServices;
using System.Drawing.Imaging;
using Region = FBComponents.Region;

namespace FBViewer
{ 
    [Serializable()]
	public class FBViewerControl : UserControl ,IPLC_Editor
	{
	
        /// <summary>
        /// Source of new standard blocks, blocks by system ID and user-block definitions, and owner
        /// of the shared ComponentsSettings; the constructor hands this same instance to
        /// ModelStorageHandler, and both loaders import user blocks into it.
        /// </summary>
        private FBComponentManager componentsManager;

		/// <summary>
		/// Save compares the path against this same literal, so while it is unchanged Save returns
		/// false and a name has to come through SaveAs; a successful SaveAs or LoadModel replaces
		/// it.
		/// </summary>
		private string filePath = "Новый документ";//не локализовать! "New document" уже используется в базах! другая строка не подойдет!
        /// <summary>
        /// Decides what is allowed: FBL_Library_View blocks editing and every dirty-flag change,
        /// and FBL_Library_Edit adds a UserBlockHandler and binding checks on IN/OUT deletion. Both
        /// loaders can overwrite it from the file being opened.
        /// </summary>
        private TypeFBDocument typeFbDocument;
        /// <summary>
        /// Written through SetStatusDocumentChange, except in the ID check method near the end of
        /// the FBC Viewer region, which sets it directly and raises the event itself.
        /// </summary>
        private bool hasChanged;//Признак того, что в документ были изменения после его сохранения/открытия
        /// <summary>
        /// Multiplier for the diagonal shift given to pasted objects: Copy resets it to 1 and every
        /// Paste increments it, so repeated pastes of one clipboard content land 10, 20, 30 scaled
        /// units away instead of on top of each other.
        /// </summary>
        private int countPasted = 1;
        private ModelStorageHandler plcModelStorageHandler;
        private GraphModelHandler graphModelHandler;

        /// <summary>
        /// Stale flag for GraphModelHandler's list of visible blocks; resize, scrolling, adding
        /// objects, ClearAll and DrawAll set it, and the next paint rebuilds the list once and
        /// clears it.
        /// </summary>
        private bool changeVisibleBlocks = true;
        private IPLC_Editor parentViewer;
        /// <summary>
        /// Hover label created by OnTimerMouseMove; null means no tooltip is shown, which
        /// OnMouseMove checks before restarting the hover timer. A button press, or leaving every
        /// contact and region, removes it again.
        /// </summary>
        private Label toolTip;

        /// <summary>
        /// Edge or corner of the selected region grabbed in OnMouseDown; OnMouseMove reads it to
        /// pick the matching resize cursor while ResizeRegion is active.
        /// </summary>
        private RegionResizeSide _regionResizeDirection;

        public IPLC_Editor ParentViewer
        {
            get { return parentViewer; }
            set { parentViewer = value; }
        }

        private SoftPLCObjectGraph parentObject;
        public SoftPLCObjectGraph ParentObject
        {
            get { return parentObject; }
            set { parentObject = value; }
        }
        
        /// <summary>
        /// Created empty by the constructor and only exposed through the property; no code in this
        /// control reads it.
        /// </summary>
        List<IPLC_Editor> listLinkedViewers;
        public List<IPLC_Editor> ListLinkedViewers
        {
            get { return listLinkedViewers; }
            set { listLinkedViewers = value; }
        }



        /// <summary>
        /// Exists for library-edit documents only: created in the constructor, by the TypeDocument
        /// setter and by the XML loaders when the type is FBL_Library_Edit, or taken from a binary
        /// file. It holds the lists of IN and OUT blocks bound to the library, which
        /// DeleteSelectedObjects checks before removing them.
        /// </summary>
        private UserBlockHandler userBlockHandler;

        /// <summary>
        /// When true, a drag on empty canvas draws a rubber band that selects blocks; when false,
        /// the same drag outlines a new region. SelectionType turns this flag into the
        /// ManipulationType used by OnMouseDown.
        /// </summary>
        private bool isSelectionMode = true;

        /// <summary>
        /// Viewer colours, pens, brushes, the grid switch and ScaleDefault, which SetScalePercent
        /// multiplies by the percentage.
        /// </summary>
        private FBViewerSettings viewerSettings;
        /// <summary>
        /// Shared with componentsManager; SetScalePercent rescales it, and every Draw call on a
        /// graph object receives it.
        /// </summary>
        private FBComponentsSettings componentsSettings;
        
        /// <summary>
        /// Scroll offsets in screen pixels: painting subtracts Value from each object's scaled
        /// position, and hit tests get both values so pointer coordinates can be turned into canvas
        /// coordinates.
        /// </summary>
        VScrollBar vertScrollBar = new VScrollBar();
		HScrollBar horizScrollBar = new HScrollBar();

        #region public повляющие части редактора

        /// <summary>
        /// Created in the constructor and passed into the model handler; saveToXML writes it and
        /// loadFromXML fills it before IN/OUT blocks are bound to variables.
        /// </summary>
        private VariableStore storeVariable;
        /// <summary>
        /// Identifier of this editor instance, drawn from FbViewerCommon.NextUInt64 in the
        /// constructor; it is separate from the UniqueModelCode kept by ModelStorageHandler for the
        /// model.
        /// </summary>
        private UInt64 redactorCode = 0;


        public UInt64 UniqueModelCode
        {
            get
            {
                return redactorCode;
            }
            set
            {
                redactorCode = value;
            }
        }

        /// <summary>
        /// Scaled content bounds written at the end of each SetScrollSettings call, before they are
        /// widened to include the origin; SaveToImage sizes and offsets its bitmap from them, so an
        /// export reflects the state of the last paint.
        /// </summary>
        private int minXCoordinate;
        private int maxXCoordinate;
        private int maxYCoordinate;
        private int minYCoordinate;

        /// <summary>
        /// Transparent overlay as large as the control that holds the rubber band, the region
        /// outline or the connection being drawn. Each draw helper clears it before drawing,
        /// OnMouseUp wipes it, and InternalPaint draws it just above the grid.
        /// </summary>
        private Bitmap bmpTemp;
       
        /// <summary>
        /// Scratch Graphics for bmpTemp; every helper creates and disposes it within one call, so
        /// no Graphics stays open between events.
        /// </summary>
        private Graphics graph;
        /// <summary>
        /// Ctrl state tracked by OnKeyDown and OnKeyUp. Holding Ctrl adds to the selection instead
        /// of replacing it, turns the wheel into zoom and skips the contact hover checks in
        /// OnMouseMove.
        /// </summary>
        private bool ctrlPress;

        /// <summary>
        /// Layout of the Win32 ICONINFO record that GetIconInfo fills; GetBottomPointOfCursor only
        /// reads yHotspot from it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ICONINFO
        {
            public int fIcon;
            public int xHotspot;
            public int yHotspot;
            public IntPtr hbmMask;
            public IntPtr hbmColor;
        }

        /// <summary>
        /// Fills ICONINFO for a cursor handle so the hotspot can be subtracted from the lowest
        /// drawn pixel row of the cursor.
        /// </summary>
        [DllImport("user32")]public static extern int GetIconInfo(IntPtr hIcon, ref ICONINFO piconinfo);

        /// <summary>
        /// Current gesture: OnMouseDown picks it, OnMouseMove and the auto-scroll step act on it,
        /// and OnMouseUp commits it and resets it to None. Most branches of the mouse code switch
        /// on this value.
        /// </summary>
        ManipulationType mouseManipulation = ManipulationType.None;
        /// <summary>
        /// Index of the connection break point under the pointer as returned by
        /// CheckMouseOnResizeConnection, with -1 for none; resize, break and contact-change calls
        /// pass it back to GraphModelHandler.
        /// </summary>
        int numFracturePoint = 0;
        /// <summary>
        /// Drag anchor in screen pixels. Move gestures advance it in whole grid steps and
        /// auto-scroll shifts it opposite to the scroll, so it stays on the same canvas point; the
        /// arrow-key handler also passes it to GraphModelHandler.
        /// </summary>
        private int startX;
        private int startY;
        /// <summary>
        /// Point of the last button press; OnMouseUp treats a release at exactly this point as a
        /// click rather than a drag.
        /// </summary>
        private int mouseX;
        private int mouseY;
        /// <summary>
        /// Latest pointer position, used by the auto-scroll step to replay the gesture and by
        /// OnTimerMouseMove to place the tooltip.
        /// </summary>
        private int currentX;
        private int currentY;

        /// <summary>
        /// Auto-scroll directions set when the pointer or a moved region passes an edge of the
        /// view; while any of them is true, CheckMoveScrollbar keeps the 25 ms timer running.
        /// </summary>
        private bool xMaxScrollbarMove = false;
        private bool xMinScrollbarMove = false;
        private bool yMaxScrollbarMove = false;
        private bool yMinScrollbarMove = false;
        /// <summary>
        /// Record which of the two ResizeConnection behaviours a drag committed to; once one is set
        /// the other branch in OnMouseMove stays closed until OnMouseUp clears both.
        /// </summary>
        private bool _bResizeConnection = false;
        private bool _bBreakConnection = false;


        /// <summary>
        /// Set by Lock. NewModel, LoadModel and ClearAll then show a warning and return, while
        /// SelectAll, mouse editing and the arrow keys are ignored without a message; the
        /// background also switches to the lock colour.
        /// </summary>
        private bool locked = false;

        #endregion

	
		#region Designer generated methods
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// timerMoveScrollbar ticks every 25 ms while an auto-scroll flag is set; timerMouseMove
		/// fires once after 400 ms without pointer movement to show the hover tooltip.
		/// </summary>
		private System.Windows.Forms.Timer timerMoveScrollbar;
        private System.Windows.Forms.Timer timerMouseMove;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// The container also owns both timers created with it in InitializeComponent,
					// so they are disposed here too.
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.timerMoveScrollbar = new System.Windows.Forms.Timer(this.components);
            this.timerMouseMove = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.timerMoveScrollbar.Interval = 25;
            this.timerMoveScrollbar.Tick += new System.EventHandler(this.OnMoveScrollbars);
            this.timerMouseMove.Interval = 400;
            this.timerMouseMove.Tick += new System.EventHandler(this.OnTimerMouseMove);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonHighlight;
            this.Name = "FBViewerControl";
            this.Size = new System.Drawing.Size(152, 141);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnMouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.Resize += new System.EventHandler(this.FBViewerControl_Resize);
            this.ResumeLayout(false);
		}
		#endregion

        #region Event handlers

		/// <summary>
		/// Raised by SetStatusDocumentChange only when the dirty flag changes value, and
		/// unconditionally by the ID check method; the argument carries the new state.
		/// </summary>
		public event ChangeFbDocumentEventHandler ChangeDocument;
        /// <summary>
        /// Raised by every SetScalePercent call, including calls whose percentage is rejected, so
        /// listeners can re-read GetScalePercent.
        /// </summary>
        public event EventHandler Scalling;
        /// <summary>
        /// Raised on click and on double-click, but only while GraphModelHandler has an active
        /// block.
        /// </summary>
        public event PlcObjectClickEventHandler PlcObjectClick;
        /// <summary>
        /// Raised when a region-creation drag that moved the pointer ends, whether the name dialog
        /// was confirmed or cancelled.
        /// </summary>
        public event EventHandler NewRegionCreatingEnd;

	    #endregion

		#region Свойства

        public FBViewerSettings ViewerSettings
        {
            get { return viewerSettings; }
            set { viewerSettings = value; }
        }

        public ModelStorageHandler ModelHandler
        {
            get { return plcModelStorageHandler; }
            set { plcModelStorageHandler = value; }
        }

        public GraphModelHandler GraphModelHandler
        {
            get { return graphModelHandler; }
            set { graphModelHandler = value; }
        }

        public TypeFBDocument TypeDocument
        {
            get { return typeFbDocument; }
            set
            {
                // Switching to FBL_Library_Edit replaces any existing UserBlockHandler with a
                // fresh one bound to the current model handler; switching to another type keeps
                // the old handler.
                typeFbDocument = value;
                if (typeFbDocument == TypeFBDocument.FBL_Library_Edit)
                    userBlockHandler = new UserBlockHandler(plcModelStorageHandler);
            }
        }

        public VariableStore VariableStore
        {
            get { return storeVariable; }
            set { storeVariable = value; }
        }

	    #endregion

        public event PassToLinkedViewersEventHanler PassToLinkedViewers;

        /// <summary>
        /// Order matters: the variable store and ModelStorageHandler must exist before
        /// GraphModelHandler, which receives the model handler, and the scroll bars are parented
        /// and docked before the grid is drawn from their values. The mouse, key and scroll
        /// subscriptions made here are removed again by CloseDocument.
        /// </summary>
        public FBViewerControl(TypeFBDocument typeFbDocument, FBComponentManager componentsManager)
		{
            InitializeComponent();

            // Runs before typeFbDocument and the handlers are assigned; with false it only
            // compares against hasChanged, which is already false, and returns without touching
            // the model or raising ChangeDocument.
            SetStatusDocumentChange(false);

            this.DoubleBuffered = true; // To reduce flicker
            listLinkedViewers = new List<IPLC_Editor>();

            this.typeFbDocument = typeFbDocument;
            this.componentsManager = componentsManager;
            this.componentsSettings = componentsManager.ComponentsSettings;
            
            
            // The same store is given to the model handler and later written by saveToXML and
            // filled by loadFromXML.
            storeVariable = new VariableStore();
            plcModelStorageHandler = new ModelStorageHandler(componentsManager);
            plcModelStorageHandler.SetVariableStore(storeVariable);

            graphModelHandler = new GraphModelHandler(plcModelStorageHandler, this.componentsManager.ComponentsSettings, this.typeFbDocument);
            // GraphModelHandler requests repaints through NeedInvalidate, which only invalidates
            // this control.
            graphModelHandler.NeedInvalidate += new EventHandler(graphModelHandler_Invalidate);

           

            if (typeFbDocument == TypeFBDocument.FBL_Library_Edit)
                userBlockHandler = new UserBlockHandler(plcModelStorageHandler);

            viewerSettings = new FBViewerSettings();


            MouseWheel += new MouseEventHandler(OnMouseWheel);
			KeyDown += new KeyEventHandler(OnKeyDown);
			KeyUp += new KeyEventHandler(OnKeyUp);
           
			
           
			// Both bars start disabled with a 0 to 0 range; the first paint calls
			// SetScrollSettings, which enables them and sets real ranges once content exceeds the
			// view.
			vertScrollBar.Visible = true;
			vertScrollBar.Enabled = false;
			vertScrollBar.Parent = this;
			vertScrollBar.Dock = DockStyle.Right;
			vertScrollBar.ValueChanged += new EventHandler(OnVertScrollBarScrollValueChanged);
			vertScrollBar.Minimum = 0;
            vertScrollBar.Maximum = 0;

            horizScrollBar.Visible = true;
			horizScrollBar.Enabled = false;
			horizScrollBar.Parent = this;
			horizScrollBar.Dock = DockStyle.Bottom;
			horizScrollBar.ValueChanged += new EventHandler(OnHorizScrollBarValueChanged);
            horizScrollBar.Minimum = 0;
            horizScrollBar.Maximum = 0;

            // Sized to the control now; FBViewerControl_Resize recreates it whenever the size
            // changes.
            bmpTemp = new Bitmap(Width, Height);

            UniqueModelCode = FbViewerCommon.NextUInt64();

            graphModelHandler.DrawGrid(false, Width, Height, horizScrollBar.Value, vertScrollBar.Value, ViewerSettings);

            Refresh();
            Invalidate();

            // Lets the cursor return to the arrow when the hovered region stops being active.
            graphModelHandler.ActiveRegionDisabled += new EventHandler(OnActiveRegionDisabled);

		}

		#region Свойства

		/// <summary>
		/// Путь к папке
		/// </summary>
		/// <returns></returns>
        public string GetPathFolder()
		{
			// Derived from filePath, so the result changes after SetFullFileName, SaveAs or
			// LoadModel.
			return Path.GetDirectoryName(filePath);
		}

        void OnActiveRegionDisabled(object sender, EventArgs args)
        {
            // Only in selection mode; in region-creation mode the cross cursor set by
            // IsSelectionMode stays.
            if(IsSelectionMode)
                Cursor = Cursors.Default;
        }

		/// <summary>
		/// Получить имя файла без пути
		/// </summary>
		/// <returns></returns>
        public string GetShortFileName()
		{
			return Path.GetFileNameWithoutExtension(filePath);
		}

		/// <summary>
		/// Получить полное имя файла
		/// </summary>
		/// <returns></returns>
		public string GetFullFileName()
		{
			return filePath;
		}

		/// <summary>
		/// Задать путь к файлу
		/// </summary>
		/// <param name="filePath"></param>
		public void SetFullFileName(string filePath)
		{
			// Only renames the document; nothing is written and the dirty flag is untouched.
			this.filePath = filePath;
		}


		#endregion

		#region Обработчики событий

        private void FBViewerControl_Resize(object sender, EventArgs e)
		{
            // The overlay must match the new size because the helpers draw into it and paint
            // places it at 0,0; the visible-block list is flagged so the next paint rebuilds it
            // for the new area.
            bmpTemp = new Bitmap(Width, Height);
            changeVisibleBlocks = true;
            if (graphModelHandler != null)
            {
                graphModelHandler.DrawGrid(false, Width, Height, vertScrollBar.Value, horizScrollBar.Value, ViewerSettings);
            }
		}
  
        void graphModelHandler_Invalidate(object sender, EventArgs e)
        {
            Invalidate();
        }

        #endregion

        #region Загрузка, отрисовка и сохранение

        /// <summary>
        /// Добавление нового объекта (FB-блок). Выполняется при вызове из Api.
        /// </summary>
        public void AddFbObject(UInt64 systemBlockID)
        {
            // Fetches a fresh block for the system ID and adds it through the main overload with
            // checkIndex true, drawing it and marking the document changed.
            SoftPLCObjectGraph newBlockGraph = componentsManager.GetNewBlockBySystemID(systemBlockID);
            AddFbObject(newBlockGraph, true);
        }

        /// <summary>
        /// Выполнение добавления нового объекта (FB-блок) выполняется при вызове из Api.
        /// Добавление идет на позицию, заданную пользовательским объектом.
        /// </summary>
        /// <param name="systemBlockID"></param>
        /// <param name="userBlockGraphSimple"></param>
        public void AddFbObject(UInt64 systemBlockID, UserBlockGraphSimple userBlockGraphSimple)
        {
            // The cast requires the system ID to resolve to a BlockGraph. Position, name and
            // description are copied from userBlockGraphSimple, which lets the version 0.2 XML
            // reader place a rebuilt user block where the file had it; the main overload then
            // snaps the position to the grid.
            BlockGraph newBlockGraph = (BlockGraph)componentsManager.GetNewBlockBySystemID(systemBlockID);
            newBlockGraph.Left = userBlockGraphSimple.Left;
            newBlockGraph.Top = userBlockGraphSimple.Top;
            newBlockGraph.Model.Name = userBlockGraphSimple.Model.Name;
            newBlockGraph.Model.Description = userBlockGraphSimple.Model.Description;
            AddFbObject(newBlockGraph, true);
        }

        /// <summary>
        /// Добавление нового объекта 
        /// </summary>
        public void AddFbObject(string nameObject)
        {
            // nameObject must be a SoftPLCObjectType member name. A bad name is logged, and EMPTY,
            // USER_BLOCK and REGION produce nothing here; in each of these cases objectGraph stays
            // null and the main overload shows its error box.
            SoftPLCObjectGraph objectGraph = null;
            try
            {
                SoftPLCObjectType objectType = (SoftPLCObjectType)Enum.Parse(typeof(SoftPLCObjectType), nameObject);
                switch (objectType)
                { 
                    case SoftPLCObjectType.EMPTY:
                        break;
                    case SoftPLCObjectType.USER_BLOCK:
                        break;
                    case SoftPLCObjectType.REGION:
                        break;
                    default:
                        objectGraph = componentsManager.GetNewStandartBlock(objectType);
                        break;
                }
            }
            catch (Exception exp)
            {
                EvvaVo.Logger.LogException(exp);
            }
            AddFbObject(objectGraph, true);
        }

        /// <summary>
        /// Добавление нового объекта
        /// </summary>
        public void AddFbObject(SoftPLCObjectType plcObjectType)
        {
            // Typed variant of the name-based overload: any type the component manager can build
            // as a standard block is added and drawn.
            SoftPLCObjectGraph objectGraph = componentsManager.GetNewStandartBlock(plcObjectType);
            AddFbObject(objectGraph, true);
        }

        /// <summary>
        /// Добавление нового объекта
        /// </summary>
        public void AddFbObject(SoftPLCObjectGraph plcObjectGraph, bool checkIndex)
        {
            // Forwards with both drawing and dirty marking enabled, the setting used by UI calls
            // and by the XML loaders.
            AddFbObject(plcObjectGraph, checkIndex, true, true);
        }

        /// <summary>
        /// Добавление нового объекта
        /// </summary>
        public void AddFbObject(SoftPLCObjectGraph plcObjectGraph, bool checkIndex, bool drawObjects, bool changeStatusDocument)
        {
            // Null input only shows an error box. Blocks are snapped through
            // FBComponentsCommon.GetCoordinateInGrid, which receives the horizontal scroll value
            // and 30 for Left and the vertical scroll value and 15 for Top; regions and
            // connections keep their coordinates.
            if (plcObjectGraph != null)
            {
                changeVisibleBlocks = true;
                if (plcObjectGraph is BlockGraph)
                {
                    ((BlockGraph)plcObjectGraph).Left =
                     FBComponentsCommon.GetCoordinateInGrid(((BlockGraph)plcObjectGraph).Left, horizScrollBar.Value,
                                                            30, graphModelHandler.scaleFactor);
                    ((BlockGraph)plcObjectGraph).Top =
                        FBComponentsCommon.GetCoordinateInGrid(((BlockGraph)plcObjectGraph).Top, vertScrollBar.Value,
                                                            15, graphModelHandler.scaleFactor);
                }
                // The storage call always gets false for its two trailing flags; drawing and the
                // dirty flag are governed by this method's own drawObjects and
                // changeStatusDocument.
                plcModelStorageHandler.AddFbObject(plcObjectGraph, checkIndex, false, false);

                if (drawObjects)
                {
                    // Renders the object's bitmap at the current scale so the paint below can blit
                    // it; without this the object would have no up-to-date bitmap.
                    plcObjectGraph.Draw(graphModelHandler.scaleFactor, componentsSettings);
                    Invalidate();
                }
                if (changeStatusDocument)
                    SetStatusDocumentChange(true);
            }
            else
            {
                MessageBox.Show("Ошибка добавления элемента!");
            }
        }

        /// <summary>
        /// Добавление нового объекта 
        /// </summary>
        public bool AddFbObject(byte[] data, int offset)
        {
            SoftPLCObjectGraph plcObjectGraph = null;
            return AddFbObject(data, offset, out plcObjectGraph);
        }

        /// <summary>
        /// Добавление нового объекта 
        /// </summary>
        public bool AddFbObject(byte[] data, int offset, out SoftPLCObjectGraph newPlcObjectGraph)
        {
            // A null result from the parser returns false and leaves the model alone; otherwise
            // the object is added without drawing or dirty marking, both left to the caller.
            newPlcObjectGraph = plcModelStorageHandler.GetPlcObjectFromByte(data, offset);

            if (newPlcObjectGraph == null)
                return false;

            AddFbObject(newPlcObjectGraph, false, false, false);
            return true;
        }

        /// <summary>
        /// Возвращает список плк-объектов модели viewer-а
        /// </summary>
        /// <returns></returns>
        public List<SoftPLCObject> GetListPlcObjects()
        {
            return plcModelStorageHandler.GetShortListPlcObjectsModel();
        }

        /// <summary>
        /// Создание новой модели
        /// </summary>
		public void NewModel()
		{
            // View-only library documents cannot be replaced with a blank model.
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return;

            if (locked)
            {
                showMessageFbViewerLocked();
                return;
            }

			// ClearAll marks the document changed, so the flag is reset afterwards to leave a
			// blank, unmodified document.
			ClearAll();
            SetStatusDocumentChange(false);
		}

        /// <summary>
        /// Сохранение файла
        /// </summary>
        public bool Save()
        {
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return false;

            // An unnamed document returns false so the caller must obtain a name through SaveAs; a
            // named one is rewritten as XML whatever format it was opened from.
            if (filePath.Equals("Новый документ"))
			{
				return false;
			}
			else return SaveAs(filePath, FileType.XML);
        }

        /// <summary>
        /// Сохранение документа
        /// </summary>
        /// <param name="fileName">путь к сохраняемому файлу</param>
        /// <param name="fileType">тип сохраняемого файла (проект или библиотека)</param>
        /// <returns>успешность сохраниния</returns>
        public bool SaveAs(string fileName, FileType fileType)
        {
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return false;

            // The selection is cleared first, so the objects are written with nothing selected.
            graphModelHandler.DeselectAll();

            bool isSaved = false;

            // The JPG case writes nothing and leaves the result false; image export goes through
            // SaveToImage instead.
            switch (fileType)
            {
                #region FBV_FBL
                case FileType.Project_FBV_FBL:
                    isSaved = saveProject(fileName);
                    break;
                #endregion

                #region XML
                case FileType.XML:
                    isSaved = saveToXML(fileName);
                    break;
                #endregion

                #region JPG
                case FileType.JPG:
                    break;
                #endregion
            }

            // Only a successful write clears the dirty flag and adopts the new path; a failed
            // SaveAs keeps the old name and the changed state.
            if (isSaved)
            {
                SetStatusDocumentChange(false);
                filePath = fileName;
            }

           

            return isSaved;
        }

        /// <summary>
        /// Загрузка и отрисовка документа
        /// </summary>
        /// <param name="fileName">загружаемый файл</param>
        /// <param name="fileType">тип загружаемого файла</param>
        public void LoadModel(string fileName, FileType fileType)
		{
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return;

            if (locked)
            {
                showMessageFbViewerLocked();
                return;
            }

            // The old active block is about to be removed by the loader's ClearAll, so the
            // reference is dropped first.
            graphModelHandler.ActiveBlock = null;
            // Both loaders clear the model before reading and rethrow on failure, so an exception
            // skips the redraw, the dirty reset and the path change below and leaves an emptied
            // model under the old name.
            switch (fileType)
            {
                #region FBV_FBL
                case FileType.Project_FBV_FBL:
                    loadProject(fileName);
                    break;
                #endregion

                #region XML
                case FileType.XML:
                    loadFromXML(fileName);
                    break;
                #endregion

                #region JPG
                case FileType.JPG:
                    break;
                #endregion
            }

            // With the objects in storage, the handler's lists are rebuilt and everything is
            // redrawn; the dirty flag set by ClearAll and by each AddFbObject during loading is
            // then reset.
            graphModelHandler.UpdateLists();

            DrawAll();

            SetStatusDocumentChange(false);
            
            filePath = fileName;
            
        }

		#endregion

        #region Общие функции

        public bool GetStatusDocumentChange()
        {
            return hasChanged;
        }

        /// <summary>
        /// Each call with true renews the model's unique code, even when the document is already
        /// dirty, while ChangeDocument is raised only when the flag flips. Example: true, true,
        /// false renews the code twice and raises the event twice. View-only library documents
        /// never change either.
        /// </summary>
        public void SetStatusDocumentChange(bool flagChanged)
        {
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return;

            if (flagChanged)
                ModelHandler.UpdateUniqueCode();

            if (flagChanged.Equals(hasChanged))
				return;

			hasChanged = flagChanged;
			raiseHasChanged(flagChanged);
        }

	    private void raiseHasChanged(bool flagChanged)
		{
            if (ChangeDocument != null)
                ChangeDocument(this, new ChangeFbDocumentEventArgs(flagChanged));
		}

        private void raiseChangedScale()
        {
            if (Scalling != null)
                Scalling(this, null);
        }

        private void raisePlcObjectClick(bool doubleClick)
        {
            // Without an active block no event is raised, so clicks on empty canvas or on regions
            // are not reported.
            if (graphModelHandler.ActiveBlock != null && PlcObjectClick != null)
                PlcObjectClick(this, new PlcObjectClickEventArgs(graphModelHandler.ActiveBlock, doubleClick));
        }


        #endregion

        #region SoftPLCObject

        /// <summary>
        /// Scroll positions return to 0 before the objects are removed, then the document is marked
        /// changed; NewModel and LoadModel reset that flag afterwards when they need a clean state.
        /// </summary>
        public void ClearAll()
        {
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return;

            if (locked)
            {
                showMessageFbViewerLocked();
                return;
            }

            vertScrollBar.Value = 0;
            horizScrollBar.Value = 0;

            graphModelHandler.ClearAllPlcObjects();

            SetStatusDocumentChange(true);

            changeVisibleBlocks = true;
        }

        /// <summary>
        /// Removing handlers with newly created delegates works because delegate equality compares
        /// target and method. The timers and child controls are left to Dispose.
        /// </summary>
        public void CloseDocument()
        {
            graphModelHandler.ClearAllPlcObjects();
            graphModelHandler.NeedInvalidate -= new EventHandler(graphModelHandler_Invalidate);
            MouseWheel -= new MouseEventHandler(OnMouseWheel);
            KeyDown -= new KeyEventHandler(OnKeyDown);
            KeyUp -= new KeyEventHandler(OnKeyUp);
            vertScrollBar.ValueChanged -= new EventHandler(OnVertScrollBarScrollValueChanged);
            horizScrollBar.ValueChanged -= new EventHandler(OnHorizScrollBarValueChanged);
            GC.Collect();
        }

        /// <summary>
        /// Re-renders every object bitmap and the grid at the current scale and scroll, picks the
        /// background from the lock state and flags the visible list as stale; it does not
        /// invalidate the control itself.
        /// </summary>
        public void DrawAll()
        {
            graphModelHandler.DrawAllPlcObjects();
            graphModelHandler.DrawGrid(false, Width, Height, vertScrollBar.Value, horizScrollBar.Value, ViewerSettings);
            bool lockedFbViewer = IsLocked();
            BackColor = lockedFbViewer ? viewerSettings.ColorBackgroundLock : viewerSettings.ColorBackgroundUnlock;
            changeVisibleBlocks = true;
        }
        #endregion

        #region Интерфесы

        public void SetFocus()
        {
            Focus();
        }

        public bool IsFocused()
        {
            return Focused;
        }

        public void SetScalePercent(int percent)
        {
            // Accepts 11 to 409 percent. The factor is ScaleDefault times percent/100, e.g. 150
            // percent with a ScaleDefault of 1.0 gives 1.5; component settings are rescaled and
            // everything is redrawn. Values outside the range are ignored, yet Scalling is still
            // raised.
            if (percent > 10 && percent < 410)
            {
                graphModelHandler.scalePercent = percent;
                graphModelHandler.scaleFactor = viewerSettings.ScaleDefault * (graphModelHandler.scalePercent / 100.0);
                componentsSettings.UpdateSettingsByScale(graphModelHandler.scaleFactor);
                DrawAll();
            }
            raiseChangedScale();
        }

        public int GetScalePercent()
        {
            return graphModelHandler.scalePercent;
        }


        public void Increase()
        {
            // Steps of ten: from 400 the next step asks for 410, which SetScalePercent rejects,
            // and from 20 Decrease asks for 10, also rejected, so zoom stops at 410 and 20
            // percent.
            SetScalePercent(graphModelHandler.scalePercent + 10);
        }

        public void Decrease()
        {
            SetScalePercent(graphModelHandler.scalePercent - 10);
        }

        public void SelectAll()
        {
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return;

            // A locked control ignores the request without a warning, unlike the file operations.
            if (locked)
                return;
            graphModelHandler.SelectAllPlcObjects();
        }

        public UserBlockHandler GetUserBlockHandler()
        {
            return userBlockHandler;
        }

        #endregion

        #region Copy, Paste, Delete

        public bool Copy()
        {
            // Nothing goes to the clipboard when the selection is empty or is a single connection.
            // Otherwise the selected graph objects are stored under the FBEditor format that Paste
            // reads, and the paste offset restarts at one step.
            List<SoftPLCObjectGraph> listSelectedObjects = graphModelHandler.GetListSelectedObjects();
            if (listSelectedObjects.Count <= 0 || (listSelectedObjects.Count == 1 && listSelectedObjects[0].ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.CONNECT))
                return false;
            Clipboard.SetData("FBEditor", listSelectedObjects);
            
            countPasted = 1;
            return true;
        }

        public void Cut()
        {
            // The selected blocks are removed by index only when Copy succeeded; the redraw and
            // the list-changed notification run either way.
            if (Copy())
            {
                plcModelStorageHandler.RemoveObjects(graphModelHandler.GetListIndexSelectedBlocks());
                graphModelHandler.UpdateListSelectedObjects();

                SetStatusDocumentChange(true);
            }
            DrawAll();
            plcModelStorageHandler.raiseChangedListObjects();
        }

		public bool Copy_Test()
		{
            Clipboard.SetData("FBEditor", ModelHandler.GetListConnections()[0]);

			return true;
		}

		public void Paste_Tes()
		{
			ConnectionGraph connGraph = (ConnectionGraph)Clipboard.GetData("FBEditor");
		}

        public void Paste()
        {
            // Paste works in two passes because connections refer to blocks by ID: blocks are
            // added first, each new ID recorded in indexReplacer against the copied one, then both
            // connection ends are rewritten through that map. Example: a copied block with ID 4
            // that is stored as 17 turns a connection from 4 into one from 17.
            List<SoftPLCObjectGraph> listSelectedObjects = (List<SoftPLCObjectGraph>)Clipboard.GetData("FBEditor");

            // An empty clipboard, or one without this format, leaves the document untouched.
            if (listSelectedObjects == null || listSelectedObjects.Count <= 0)
                return;

            graphModelHandler.DeselectAll();

            int oldIndex;
            int newIndex;
            Dictionary<int, int> indexReplacer = new Dictionary<int, int>();
            List<ConnectionGraph> listConnections = new List<ConnectionGraph>();
            // add blocks (not connections)
            foreach (SoftPLCObjectGraph sObject in listSelectedObjects)
            {
                if (sObject is BlockGraph)
                {
                    // Pasted IN/OUT blocks are enabled whatever their state was when copied.
                    if (sObject.ModelPlcObject is InOutBlock)
                        ((InOutBlock)sObject.ModelPlcObject).Enable = true;

                    oldIndex = sObject.ModelPlcObject.ID;
                    plcModelStorageHandler.AddFbObject(sObject, true, false);
                    sObject.Draw(graphModelHandler.scaleFactor, componentsSettings);
                    newIndex = sObject.ModelPlcObject.ID;
                    indexReplacer.Add(oldIndex, newIndex);
                }
                else if (sObject is ConnectionGraph)
                    listConnections.Add((ConnectionGraph)sObject);

                else if (sObject is RegionGraph)
                {
                    // Regions are rebuilt rather than reused: a new region with the same name and
                    // size is created at the copied model position shifted by 10 scaled units,
                    // then added through AddFbObject, which draws it and marks the document
                    // changed.
                    RegionGraph regionGraph = (RegionGraph) sObject;
                    Rectangle contour = regionGraph.Contour;

                    int offset = (int) (10d*graphModelHandler.scaleFactor);
                    contour.X = regionGraph.Model.XBlock + offset;
                    contour.Y = regionGraph.Model.YBlock + offset;
                    contour.Width = regionGraph.Model.Width;
                    contour.Height = regionGraph.Model.Height;
                    RegionGraph region = graphModelHandler.CreateNewRegion(regionGraph.Model.Name, contour);
                    AddFbObject(region, true);

                }
            }
            // add connections
            foreach (ConnectionGraph newConnGraph in listConnections)
            {
                // An end whose block was not among the copied objects maps to 0, because
                // TryGetValue leaves the default value when the key is missing.
                int oldInputIndex = 0;
                indexReplacer.TryGetValue(newConnGraph.Model.InputBlockIndex, out oldInputIndex);
                newConnGraph.Model.InputBlockIndex = oldInputIndex;
                int oldOutputIndex = 0;
                indexReplacer.TryGetValue(newConnGraph.Model.OutputBlockIndex, out oldOutputIndex);
                newConnGraph.Model.OutputBlockIndex = oldOutputIndex;
                plcModelStorageHandler.AddFbObject(newConnGraph, true, false);
                newConnGraph.Draw(graphModelHandler.scaleFactor, componentsSettings);
            }

            graphModelHandler.UpdateListSelectedObjects();

            DrawAll();

            plcModelStorageHandler.raiseChangedListObjects();

            // move pasted to right down
            int moveCoord = (int)(10 * graphModelHandler.scaleFactor * countPasted);
            // The shift grows with countPasted: at scale 1.0 the first paste after Copy moves by
            // 10 in both directions, the second by 20, so copies fan out diagonally.
            graphModelHandler.MoveSelectedObjects(moveCoord, moveCoord, 0, 0, null);

            countPasted++;

            SetStatusDocumentChange(true);
        }

        

        public void DeleteSelectedObjects()
        {
            // In library-edit documents, IN and OUT blocks bound to the library need confirmation:
            // Yes unbinds them, No drops them from the deletion list. Selected regions then gather
            // the blocks inside their contours, and if any region holds blocks one question
            // decides whether those blocks go too. The model is redrawn and marked changed only
            // when storage reports a removal.
            List<SoftPLCObjectGraph> listSelectedObjects = graphModelHandler.GetListSelectedObjects();
            if (typeFbDocument == TypeFBDocument.FBL_Library_Edit)
            {
                SoftPLCObjectGraph plcObject = null;
                for (int i = 0; i < listSelectedObjects.Count; i++)
                {
                    plcObject = listSelectedObjects[i];
                    List<InOutBlock> listInOutBlocks = null;
                    IOType ioType = IOType.Unknown;
                    if (plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.IN)
                    {
                        listInOutBlocks = userBlockHandler.GetListInOutBlocks(IOType.Input);
                        ioType = IOType.Input;
                    }
                    else if (plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.OUT)
                    {
                        listInOutBlocks = userBlockHandler.GetListInOutBlocks(IOType.Output);
                        ioType = IOType.Output;
                    }
                    else
                        continue;

                    InOutBlock inOutBlock = (InOutBlock)plcObject.ModelPlcObject;
                    foreach (InOutBlock inOutBlockLib in listInOutBlocks)
                        if (plcObject.ModelPlcObject.ID == inOutBlockLib.ID)
                        {
                            string objectType = plcObject.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.IN ? "вход" : "выход";
                            if (MessageBox.Show("Объект " + objectType + "а с идентификатором: " + inOutBlock.ID + ", и именем: " + inOutBlock.Name + ", содержится в списке привязанных в библиотеке " + objectType + "ов. Вы уверены, что хотите удалить его? Объект будет удален из привязки к контакту пользовательского блока тоже.",
                                                "Подтверждение удаления привязанного объекта", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) ==
                                DialogResult.Yes)
                            {
                                userBlockHandler.RemoveInOutBlock(ioType, plcObject.ModelPlcObject.ID);
                                break;
                            }
                            else
                            {
                                listSelectedObjects.Remove(plcObject);
                                // The removal shifted the next object into slot i, so i steps back
                                // for the loop to examine it.
                                i--;
                            }
                        }
                }
            }
            // Search regions
            List<RegionGraph> regions = listSelectedObjects
                .FindAll(softPlcObject => softPlcObject is RegionGraph)
                .ConvertAll(softPlcObject => softPlcObject as RegionGraph);

            // Membership is computed now from each region's contour, so a block counts as inside
            // by its position alone.
            regions.ForEach(region => region.Blocks = graphModelHandler.GetBlocksOfRegion(region.Contour));

            RegionGraph regionWithBlocks = regions.Find(region => region.Blocks != null && region.Blocks.Count > 0);

            // One answer covers every selected region: Yes adds all their blocks to the deletion
            // without duplicates, No deletes the regions while the blocks inside stay.
            if (regionWithBlocks != null && MessageBox.Show("Вы хотите удалить объекты из региона?", "Подтверждение удаления объектов", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes) // prompt to delete region
	        {
                regions.ForEach(region =>
                {
                    foreach (BlockGraph blockGraph in region.Blocks)
                    {
                        if (!listSelectedObjects.Contains(blockGraph))
                            listSelectedObjects.Add(blockGraph);
                    }
                });
    
	        }
            bool needDraw = plcModelStorageHandler.RemoveObjects(listSelectedObjects);
            graphModelHandler.UpdateListSelectedObjects();
            if (needDraw)
            {
                DrawAll();
                SetStatusDocumentChange(true);
            }
        }

        #endregion

        #region Работа с FBC Viewer

        public void Lock()
        {
            // Only the flag and background colour change here; the operations listed at the locked
            // field check the flag themselves.
            locked = true;
            BackColor = viewerSettings.ColorBackgroundLock;
        }

        public void Unlock()
        {
            locked = false;
            BackColor = viewerSettings.ColorBackgroundUnlock;
        }

        public bool IsLocked()
        {
            return locked;
        }

        public FBViewerControl GetFbViewer()
        {
            return this;
        }

        public void AlignBlocks()
        {
            graphModelHandler.AlignBlocks();
        }

        public void FocusAtBlock(int indexPlcObject)
        {
            // Scrolls so the block with the given index sits near the middle of the view; an
            // unknown index does nothing. Each bar moves only when enabled, and the target is
            // clamped: below Minimum it becomes Minimum, and from Maximum minus LargeChange upward
            // it becomes one less than that, e.g. Maximum 2000 and LargeChange 817 give 1182.
            BlockGraph blockGraphAtBlock = ModelHandler.GetBlockByIndex(indexPlcObject);
            if (blockGraphAtBlock == null)
                return;
            if (!IsVisibleOnScreen(blockGraphAtBlock))
            {
                // Half the view size is converted to unscaled units so it can be subtracted from
                // the block's unscaled position before the sum is scaled back to pixels; the
                // horizontal target also subtracts the vertical bar's width.
                int widthSizeNoScale = FbViewerCommon.GetIntValueNotScale(Width, graphModelHandler.scaleFactor);
                int heightSizeNoScale = FbViewerCommon.GetIntValueNotScale(Height, graphModelHandler.scaleFactor);
                int leftNoScale = widthSizeNoScale / 2;
                int topNoScale = heightSizeNoScale / 2;
                if (horizScrollBar.Enabled)
                {
                    int valueToSetNoScale = FbViewerCommon.GetIntValueScale(blockGraphAtBlock.Left - leftNoScale - vertScrollBar.Width, graphModelHandler.scaleFactor) + blockGraphAtBlock.Width/2;
                    if (valueToSetNoScale < (horizScrollBar.Maximum-horizScrollBar.LargeChange))
                    {
                        if (valueToSetNoScale > horizScrollBar.Minimum)
                            horizScrollBar.Value = valueToSetNoScale;
                        else
                            horizScrollBar.Value = horizScrollBar.Minimum;
                    }
                    else
                        horizScrollBar.Value = horizScrollBar.Maximum - horizScrollBar.LargeChange - 1;
                }

                if (vertScrollBar.Enabled)
                {
                    int valueToSetNoScale = FbViewerCommon.GetIntValueScale(blockGraphAtBlock.Top - topNoScale, graphModelHandler.scaleFactor) + blockGraphAtBlock.Height/2;
                    if (valueToSetNoScale < (vertScrollBar.Maximum - vertScrollBar.LargeChange))
                    {
                        if (valueToSetNoScale > vertScrollBar.Minimum)
                            vertScrollBar.Value = valueToSetNoScale;
                        else
                            vertScrollBar.Value = vertScrollBar.Minimum;
                    }
                    else
                        vertScrollBar.Value = vertScrollBar.Maximum - vertScrollBar.LargeChange - 1;
                }
            }
        }

        public bool VerifyModel()
        {
            return ModelHandler.VerifyModelByDublicateIDs();
        }

        public bool FixIDsObjects()
        {
            // Returns true when IDs were already unique or the ID rewrite by the model handler
            // succeeded. Project and library-edit documents are then marked changed in any case by
            // writing hasChanged and raising ChangeDocument directly, so the unique code is not
            // renewed and the event fires even if the document was already dirty.
            bool correctIDs = false;
            if (VerifyModel())
                correctIDs = true;
            else
                correctIDs = ModelHandler.FixIDsObjects();
            if (typeFbDocument == TypeFBDocument.FBL_Library_Edit || typeFbDocument == TypeFBDocument.FBV_Project)
            {
                hasChanged = true;
                raiseHasChanged(true);
            }
            return correctIDs;
        }
        
        #endregion

        public bool IsSelectionMode
        {
            get { return isSelectionMode;  }
            set 
            {
                // The cursor is set together with the mode, so the mode shows before the next
                // mouse move.
                Cursor = value ? Cursors.Default : Cursors.Cross;
                isSelectionMode = value; 
            }
        }

        #region Сохранение в BMP

        public void SaveToImage(string fileName)
        {
            // Sizes the bitmap from the bounds stored by the last SetScrollSettings, so the
            // control must have painted at the current scale. The 20-pixel margin puts 10 pixels
            // on each side: an object at the left-most bound lands at x = 10. Layers go regions,
            // blocks in ascending ZOrder, connections, like the screen but without grid and
            // overlay, and the file is written as JPEG.
            int offset = 20;
            int halfOffset = offset / 2;
            Bitmap tempBMP = new Bitmap(maxXCoordinate - minXCoordinate + offset, maxYCoordinate - minYCoordinate + offset);
            Graphics gTemp = Graphics.FromImage(tempBMP);
            gTemp.FillRectangle(new SolidBrush(Color.White),
                                    new Rectangle(0, 0, tempBMP.Width, tempBMP.Height));
            // The selection is cleared first, so nothing is selected while the object bitmaps are
            // copied into the image.
            graphModelHandler.DeselectAll();


            graphModelHandler.DeselectAllRegions();
            List<RegionGraph> listRegionGraphs = plcModelStorageHandler.GetListRegions();
            for (int i = 0; i < listRegionGraphs.Count; i++)
            {
                gTemp.DrawImageUnscaled(listRegionGraphs[i].BmpObject,
                                        ((int)(listRegionGraphs[i].Left * graphModelHandler.scaleFactor)) - minXCoordinate + halfOffset,
                                        ((int)(listRegionGraphs[i].Top * graphModelHandler.scaleFactor)) - minYCoordinate + halfOffset);
            }

            List<BlockGraph> listZOrderedBlocks = getSortListBlocksOnZOrder(plcModelStorageHandler.GetListFbBlocks());
            graphModelHandler.SetFBBlocksByZOrder(listZOrderedBlocks);
            for (int i = 0; i < listZOrderedBlocks.Count; i++)
            {
                gTemp.DrawImageUnscaled(listZOrderedBlocks[i].BmpObject,
                                        (int)(listZOrderedBlocks[i].Left * graphModelHandler.scaleFactor) - minXCoordinate + halfOffset,
                                        (int)(listZOrderedBlocks[i].Top * graphModelHandler.scaleFactor - minYCoordinate + halfOffset));
            }

            List<ConnectionGraph> listConnectionGraphs = plcModelStorageHandler.GetListConnections();
            for (int i = 0; i < listConnectionGraphs.Count; i++)
            {
                ConnectionGraph connection = listConnectionGraphs[i];
                // Connections are placed by their Left and Top without scaling, as InternalPaint
                // does.
                gTemp.DrawImageUnscaled(connection.BmpObject,
                                        connection.Left - minXCoordinate + halfOffset,
                                        connection.Top - minYCoordinate + halfOffset);
            }

            tempBMP.Save(fileName, ImageFormat.Jpeg);
            gTemp.Dispose();
        }

        #endregion 

        #region Сохранение и загрузка XML-файла

        bool saveProject(string fileName)
        {
            // Serializes one Hashtable with BinaryFormatter holding version 0.3, the document
            // type, the model's unique code, the user-block definitions the model references and
            // every graph object, plus the UserBlockHandler for library-edit documents.
            // loadProject reads the same keys back; failures here are logged, shown and returned
            // as false.
            bool flagSaved = false;
            try
            {
                FileStream fileStream = 
                        new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                Hashtable hashtable = new Hashtable();
                const double curVersion = 0.3;
                hashtable.Add("Version", curVersion);
                hashtable.Add("TypeFbDocument", typeFbDocument);
                hashtable.Add("UniqueCode", plcModelStorageHandler.UniqueModelCode);
                 
                // Storing the referenced user-block definitions lets loadProject import them into
                // the component manager together with the objects that use them.
                List<UserBlockGraphFull> listUserBlocks = getNeedUserBlocks();
                hashtable.Add("ListUserComponents", listUserBlocks);
                hashtable.Add("ListPlcObjects", plcModelStorageHandler.GetListPlcObjectsGraph());

                if(typeFbDocument == TypeFBDocument.FBL_Library_Edit)
                    hashtable.Add("UserBlockHandler", userBlockHandler);

                binaryFormatter.Serialize(fileStream, hashtable);
                fileStream.Close();

                flagSaved = true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                MessageBox.Show("Ошибка сохранения: " + e.Message);
            }
            return flagSaved;
        }

        bool loadProject(string fileName)
        {
            // ClearAll runs before the file is opened, so any later failure leaves an empty model.
            // FbDocumentBinder, set as the formatter's Binder, decides which types the stream
            // resolves to. Errors are logged and rethrown with the file name.
            const double curVersion = 0.3;

            bool flagLoaded = false;
            bool versionAr = false;
            try
            {
                ClearAll();
                FileStream fileStream = 
                    new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new FbDocumentBinder();
                Hashtable hashtable = (Hashtable)binaryFormatter.Deserialize(fileStream);

                // Hashtable enumeration order is not defined, so each key is handled on its own
                // without relying on another key having been read first.
                foreach (DictionaryEntry entry in hashtable)
                {
                    switch (entry.Key.ToString())
                    {
                        case "Version":
                            if (!curVersion.Equals((double) entry.Value))
                            {
                                MessageBox.Show("Внимание! Разные версии открываемого документа (" +
                                                ((double) entry.Value).ToString() + ") и редактора (" +
                                                curVersion.ToString() +
                                                ").\r\nРекомендуется сконвертировать файлы через XML, либо, при успешном открытии, сохранить его заново.",
                                                "Ошибка версии", MessageBoxButtons.OK,
                                                MessageBoxIcon.Warning);
                            }
                            // Marks that a Version key was present; a file without one gets the
                            // stronger warning after all keys are read.
                            versionAr = true;
                            break;
                        case "TypeFbDocument":
                            typeFbDocument = (TypeFBDocument) entry.Value;
                            break;
                        case "UniqueCode":
                            plcModelStorageHandler.UniqueModelCode = (ulong) entry.Value;
                            break;
                        case "ListUserComponents":
                            componentsManager.ImportUserBlocks((List<UserBlockGraphFull>) entry.Value, false);
                            break;
                        case "ListPlcObjects":
                            plcModelStorageHandler.SetListPlcObjects((List<SoftPLCObjectGraph>) entry.Value);
                            break;
                        case "UserBlockHandler":
                            userBlockHandler = (UserBlockHandler) entry.Value;
                            // The deserialized handler has to be pointed at this control's model
                            // handler before it is used.
                            userBlockHandler.SetPlcModelHandler(plcModelStorageHandler);
                            break;
                    }
                }
                if (!versionAr)
                {
                    MessageBox.Show(
                        "Внимание! Открываемый документ имеет очень старую версию. Модель может открываться некорректно, либо не открыться совсем.\r\nРекомендуется сконвертировать файлы через XML, либо, при успешном открытии, сохранить его заново.",
                        "Ошибка версии", MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }

                fileStream.Close();
                flagLoaded = true;
            }
            catch(Exception exp)
            {
                Logger.LogException(exp);
                throw new Exception("Ошибка загрузки файла: \r\n" + fileName + ". \r\n" + exp.Message);
            }
            return flagLoaded;
        }

        public bool saveToXML(string fileName)
        {
            // An empty SoftPlcDocument root is written with XmlTextWriter, reloaded into an
            // XmlDocument, and children are appended in this order: Version, UserBlocksLibrary,
            // TypeDocument, UniqueCode, SoftPLCObjects, Regions, the user-block handler node for
            // library-edit documents, and the variables. loadFromXML walks children in document
            // order, so user-block definitions come before the objects that use them. Any
            // exception is logged and returns false without a message.
            try
            {
                XmlTextWriter xmlTextWriter = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
                xmlTextWriter.WriteStartDocument();
                xmlTextWriter.WriteStartElement("SoftPlcDocument");
                
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.Close();

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(fileName);
                
                XmlNode xmlElement = xmlDocument.CreateElement("Version");
                const double curVersion = 0.3;
                xmlElement.InnerText = curVersion.ToString();
                xmlDocument.DocumentElement.AppendChild(xmlElement);

                List<UserBlockGraphFull> listLibraries = getNeedUserBlocks();
                xmlElement = xmlDocument.CreateElement("UserBlocksLibrary");
                xmlDocument.DocumentElement.AppendChild(xmlElement);
                foreach (UserBlockGraphFull library in listLibraries)
                {
                    xmlElement.AppendChild(library.GetXmlNode(xmlDocument, xmlDocument));
                }


                xmlElement = xmlDocument.CreateElement("TypeDocument");
                xmlElement.InnerText = typeFbDocument.ToString();
                xmlDocument.DocumentElement.AppendChild(xmlElement);

                xmlElement = xmlDocument.CreateElement("UniqueCode");
                xmlElement.InnerText = plcModelStorageHandler.UniqueModelCode.ToString();
                xmlDocument.DocumentElement.AppendChild(xmlElement);

                xmlElement = xmlDocument.CreateElement("SoftPLCObjects");
                xmlDocument.DocumentElement.AppendChild(xmlElement);

                // Only model objects are written; CreatePlcObjectFromXmlNode rebuilds the graph
                // objects from this model data on load.
                foreach (SoftPLCObject softPlcObject in plcModelStorageHandler.GetShortListPlcObjectsModel())
                {
                    xmlElement.AppendChild(softPlcObject.GetXmlNode(xmlDocument, xmlDocument));    
                }

                xmlElement = xmlDocument.CreateElement("Regions");
                xmlDocument.DocumentElement.AppendChild(xmlElement);
                foreach (Region region in plcModelStorageHandler.GetListRegionModels())
                {
                    xmlElement.AppendChild(region.GetXmlNode(xmlDocument, xmlDocument));
                }
                
                if (typeFbDocument == TypeFBDocument.FBL_Library_Edit)
                    xmlDocument.DocumentElement.AppendChild(userBlockHandler.GetXmlNode(xmlDocument, xmlDocument));

                xmlDocument.DocumentElement.AppendChild(VariableStore.GetXmlNode(xmlDocument, xmlDocument));

                xmlDocument.Save(fileName);

            }
            catch(Exception exp)
            {
                Logger.LogException(exp);
                return false;
            }
            return true;
        }

        public bool loadFromXML(string fileName)
		{
			// Reads three layouts: a root named ArrayOfSoftPLCObjectGraph, a SoftPlcDocument with
			// Version 0.2, and one with Version 0.3. Any other version, including a missing
			// Version element read as 0, only shows the warning and loads no objects. Errors are
			// logged and shown by the inner handler, then logged again and rethrown by the outer
			// one with the same message.
			bool flagLoaded = false;
            try
            {
                // The model is cleared before the file is opened, so a file that fails to parse
                // leaves an empty model.
                ClearAll();
                XmlDocument xmlDocument = new XmlDocument();
                // Without a resolver, external DTDs and entities referenced by the file are not
                // fetched.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fileName);

                XmlNode rootXmlNode = null;
                XmlNode subXmlRootNode = null;
                try
                {
                    // The // path searches the whole document, so it also matches the root element
                    // itself.
                    rootXmlNode = xmlDocument.DocumentElement.SelectSingleNode("//SoftPlcDocument");
                    if (rootXmlNode == null) // очень старая версия!
                    {
                        rootXmlNode = xmlDocument.DocumentElement.SelectSingleNode("//ArrayOfSoftPLCObjectGraph");
                        if (rootXmlNode == null)
                            throw new Exception("Не удается открыть XML-файл.");

                        FbViewerCommon.ShowWarningMessage("Внимание!",
                                                          "Внимание! Версия открываемого файла значительно старше версии редактора. Рекомендуется, при успешной загрузке файла пересохранить его заново в новый файл.");
                        // In this oldest layout each SoftPLCObjectGraph wraps a ModelPlcObject
                        // node that CreatePlcObjectFromXmlNode reads directly; nothing but objects
                        // is restored.
                        foreach (XmlNode xmlNode in rootXmlNode.ChildNodes)
                        {
                            if (xmlNode.Name.Equals("SoftPLCObjectGraph"))
                            {
                                foreach (XmlNode nodeChild in xmlNode.ChildNodes)
                                {
                                    if (nodeChild.Name.Equals("ModelPlcObject"))
                                    {
                                        SoftPLCObjectGraph plcObjectGraph = CreatePlcObjectFromXmlNode(nodeChild);
                                        AddFbObject(plcObjectGraph, false);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        double version = 0;
                        ulong uniqueModelCode = 0;

                        for (int i = 0; i < rootXmlNode.ChildNodes.Count; i++)
                        {
                            if (rootXmlNode.ChildNodes[i].Name.Equals("Version"))
                                version = Convert.ToDouble(rootXmlNode.ChildNodes[i].InnerText);
                        }

                        if(!version.Equals(0.3))
                        {
                            FbViewerCommon.ShowWarningMessage("Внимание!", "Внимание! Версии открываемого файла и редактора различаются. Может потребоваться некоторое время на конвертацию старой версии файла. Также, требуется после успешного открытия файла пересохранить его заново в новый файл.");
                            // Children are handled in document order. A USER_BLOCK is not added as
                            // read: CreateOldUserPlcObjectFullFromXmlNodeAndImport finds or
                            // rebuilds its definition, and a fresh instance of that definition is
                            // placed at the saved position with the saved name and description.
                            if (version.Equals(0.2))
                            {
                                bool isUserBlocks = false;
                                bool wasEmptyUserBlock = false;
                                for (int i = 0; i < rootXmlNode.ChildNodes.Count; i++)
                                {
                                    if (rootXmlNode.ChildNodes[i].Name.Equals("TypeDocument"))
                                    {
                                        typeFbDocument = (TypeFBDocument) Enum.Parse(typeof (TypeFBDocument), rootXmlNode.ChildNodes[i].InnerText);
                                        if (typeFbDocument == TypeFBDocument.FBL_Library_Edit)
                                            userBlockHandler = new UserBlockHandler(plcModelStorageHandler);
                                    }
                                    if (rootXmlNode.ChildNodes[i].Name.Equals("SoftPLCObjects"))
                                    {
                                        subXmlRootNode = rootXmlNode.ChildNodes[i];
                                        for (int j = 0; j < subXmlRootNode.ChildNodes.Count; j++)
                                        {
                                            if (subXmlRootNode.ChildNodes[j].Name.Equals("ModelPlcObject"))
                                            {
                                                XmlNode nodeChild = subXmlRootNode.ChildNodes[j];
                                                SoftPLCObjectGraph plcObjectGraph =
                                                    CreatePlcObjectFromXmlNode(nodeChild);

															if (plcObjectGraph.ModelPlcObject.TypeObjectPLC.Equals(SoftPLCObjectType.USER_BLOCK))
															{
																UserBlockGraphFull userPlcObject = CreateOldUserPlcObjectFullFromXmlNodeAndImport(nodeChild);
																if(userPlcObject.ListGraphPlcObjects.Count == 0)
																	wasEmptyUserBlock = true;
																UserBlockGraphSimple userBlockSimpleOld = new UserBlockGraphSimple();
																userBlockSimpleOld.Left = plcObjectGraph.Left;
																userBlockSimpleOld.Top = plcObjectGraph.Top;
																userBlockSimpleOld.Model.Name = ((BlockGraph) plcObjectGraph).Model.Name;
																userBlockSimpleOld.Model.Description = ((BlockGraph)plcObjectGraph).Model.Description;
																AddFbObject(userPlcObject.SystemID, userBlockSimpleOld);
															}
															else
                                                    AddFbObject(plcObjectGraph, false);
                                            }
                                        }
                                    }
                                    // Relies on userBlockHandler already existing, which the
                                    // constructor, the TypeDocument setter or a preceding
                                    // TypeDocument element naming FBL_Library_Edit provides.
                                    if (rootXmlNode.ChildNodes[i].Name.Equals("UserBlockSettings"))
                                    {
                                        isUserBlocks = true;
                                        subXmlRootNode = rootXmlNode.ChildNodes[i];
                                        userBlockHandler.CreateUserBlockHandlerFromXmlNode(subXmlRootNode);
                                    }
                                }
                                // Both warnings are shown after the walk, once each at most,
                                // however many blocks triggered them.
                                if (wasEmptyUserBlock)
                                {
                                    FbViewerCommon.ShowWarningMessage("Внимание!", "Внимание! Одна из библиотек не содержит в себе элементов. Скорее всего, был выполнен некорректный экспорт файла из старой версии редактора. Обратитесь к разработчикам.");
                                }
                                if (typeFbDocument.Equals(TypeFBDocument.FBL_Library_Edit) && !isUserBlocks)
                                {
                                    FbViewerCommon.ShowWarningMessage("Внимание!", "Внимание! Отсутствует описание библиотеки (привязка входов/выходов)! Возможно, был выполнен некорректный экспорт файла в старой версии редактора.\r\nОбратитесь к разработчикам.");
                                       
                                }
                            }
                        }
                        else
                        {
                            // Same document-order walk for version 0.3: user-block definitions are
                            // imported first, then type, unique code, objects, regions, user-block
                            // settings (always with a fresh handler here) and variables follow as
                            // they appear.
                            for (int i = 0; i < rootXmlNode.ChildNodes.Count; i++)
                            {
                                if (rootXmlNode.ChildNodes[i].Name.Equals("UserBlocksLibrary"))
                                {
                                    List<UserBlockGraphFull> listUserBlock = new List<UserBlockGraphFull>();
                                    subXmlRootNode = rootXmlNode.ChildNodes[i];
                                    for (int j = 0; j < subXmlRootNode.ChildNodes.Count; j++)
                                    {
                                        if (subXmlRootNode.ChildNodes[j].Name.Equals("UserBlockGraphFull"))
                                        {
                                            XmlNode nodeChild = subXmlRootNode.ChildNodes[j];
                                            UserBlockGraphFull userPlcObject = CreateUserPlcObjectFullFromXmlNode(nodeChild);
                                            listUserBlock.Add(userPlcObject);
                                        }
                                    }
                                    componentsManager.ImportUserBlocks(listUserBlock, false);
                                }
                                if (rootXmlNode.ChildNodes[i].Name.Equals("TypeDocument"))
                                {
                                    typeFbDocument = (TypeFBDocument)Enum.Parse(typeof(TypeFBDocument), rootXmlNode.ChildNodes[i].InnerText);
                                    if (typeFbDocument == TypeFBDocument.FBL_Library_Edit)
                                        userBlockHandler = new UserBlockHandler(plcModelStorageHandler);
                                }
                                // The code is only remembered here and assigned after the loop,
                                // because every AddFbObject call marks the document changed, which
                                // renews the model's code; assigning it last keeps the value from
                                // the file.
                                if (rootXmlNode.ChildNodes[i].Name.Equals("UniqueCode"))
                                    uniqueModelCode = Convert.ToUInt64(rootXmlNode.ChildNodes[i].InnerText);
                                if (rootXmlNode.ChildNodes[i].Name.Equals("SoftPLCObjects"))
                                {
                                    subXmlRootNode = rootXmlNode.ChildNodes[i];
                                    for (int j = 0; j < subXmlRootNode.ChildNodes.Count; j++)
                                    {
                                        if (subXmlRootNode.ChildNodes[j].Name.Equals("PlcObject"))
                                        {
                                            XmlNode nodeChild = subXmlRootNode.ChildNodes[j];
                                            SoftPLCObjectGraph plcObjectGraph =
                                                CreatePlcObjectFromXmlNode(nodeChild);
                                            if (plcObjectGraph.ModelPlcObject.TypeObjectPLC == SoftPLCObjectType.USER_BLOCK)
                                            { 
                                                AddFbObject(plcObjectGraph, false);
                                            }
                                            else
                                                AddFbObject(plcObjectGraph, false);
                                        }
                                    }
                                }
                                // Regions are stored as PlcObject nodes whose type is REGION, so
                                // they go through the same factory as other objects.
                                if (rootXmlNode.ChildNodes[i].Name.Equals("Regions"))
                                {
                                    subXmlRootNode = rootXmlNode.ChildNodes[i];
                                    for (int j = 0; j < subXmlRootNode.ChildNodes.Count; j++)
                                    {
                                        if (subXmlRootNode.ChildNodes[j].Name.Equals("PlcObject"))
                                        {
                                            XmlNode nodeChild = subXmlRootNode.ChildNodes[j];
                                            SoftPLCObjectGraph plcObjectGraph =
                                                CreatePlcObjectFromXmlNode(nodeChild);
                                            AddFbObject(plcObjectGraph, false);
                                        }
                                    }
                                }
                                if (rootXmlNode.ChildNodes[i].Name.Equals("UserBlockSettings"))
                                {
                                    subXmlRootNode = rootXmlNode.ChildNodes[i];
                                    userBlockHandler = new UserBlockHandler(plcModelStorageHandler);
                                    userBlockHandler.CreateUserBlockHandlerFromXmlNode(subXmlRootNode);
                                }
                                if (rootXmlNode.ChildNodes[i].Name.Equals("Variables"))
                                {
                                    VariableStore.SetFromXmlNode(rootXmlNode.ChildNodes[i]);
                                }
                            }
                            plcModelStorageHandler.UniqueModelCode = uniqueModelCode;
                            // Binding runs only after both the objects and the variables have been
                            // read.
                            ModelHandler.BindAllInOutBlocksToVariables();
                        }

                    }
                }
                catch (Exception exp)
                {
                    Logger.LogException(exp);
                    MessageBox.Show("Ошибка чтения XML файла: " + exp.Message);
                    throw;
                }
            }
            catch (Exception exp)
            {
                Logger.LogException(exp);
                throw new Exception(exp.Message);
            }
			return flagLoaded;
		}

        SoftPLCObjectGraph CreatePlcObjectFromXmlNode(XmlNode nodePlcObject)
        {
            // The first TypeObjectPlc child selects the graph class, and the model then reads the
            // whole node through Create. A node without that child stays EMPTY and becomes a
            // region; an unknown type name makes Enum.Parse throw. Blocks link their graph
            // contacts to the model's contacts, and a connection takes its start and end from its
            // first and last break point, so it needs at least one.
            SoftPLCObjectGraph softPlcObjectGraph = null;

            SoftPLCObjectType typeObjectPLC = SoftPLCObjectType.EMPTY;
            foreach (XmlNode child in nodePlcObject.ChildNodes)
            {
                if (child.Name.Equals("TypeObjectPlc"))
                {
                    typeObjectPLC = (SoftPLCObjectType)Enum.Parse(typeof(SoftPLCObjectType), child.InnerText);
                    break;
                }
            }

            switch (typeObjectPLC)
           {
                case SoftPLCObjectType.CONNECT:
                    softPlcObjectGraph = new ConnectionGraph();
                    softPlcObjectGraph.ModelPlcObject = new Connection();
                    break;
                case SoftPLCObjectType.USER_BLOCK:
                case SoftPLCObjectType.USER_BLOCK_LIBRARY:
                   softPlcObjectGraph = new UserBlockGraphSimple();
                   break;
               case SoftPLCObjectType.EMPTY:
                case SoftPLCObjectType.REGION:
                    softPlcObjectGraph = new RegionGraph();
                    softPlcObjectGraph.ModelPlcObject = new Region();
                    break;
                default:
                    softPlcObjectGraph = componentsManager.GetNewStandartBlock(typeObjectPLC);
                    break;
            }
            softPlcObjectGraph.ModelPlcObject.Create(nodePlcObject);

            if (softPlcObjectGraph is BlockGraph)
            {
                (softPlcObjectGraph as BlockGraph).LinkingGraphContactsToModel();
            }
            else if (softPlcObjectGraph is ConnectionGraph)
            {
                ConnectionGraph connectionGraph = (ConnectionGraph)softPlcObjectGraph;
                Connection connectionModel = connectionGraph.Model;
                connectionGraph.StartPoint = connectionModel.BreakPoints[0];
                connectionGraph.EndPoint = connectionModel.BreakPoints[connectionModel.BreakPoints.Count - 1];
            }

            return softPlcObjectGraph;
        }

        UserBlockGraphFull CreateUserPlcObjectFullFromXmlNode(XmlNode userPlcObjectNode)
        {
            // Expects the layout written by saveToXML: the first child is the main block as
            // PlcObject, the second the UserBlockGraphObjects list; with fewer than two children
            // the index access throws. Each inner object is drawn at the current scale and added
            // to both the graph list and the model list.
            UserBlockGraphFull userPlcObject = new UserBlockGraphFull();
            if (userPlcObjectNode.ChildNodes[0].Name.Equals("PlcObject"))
            {
                UserBlockGraphSimple userBlockSimple = (UserBlockGraphSimple)CreatePlcObjectFromXmlNode(userPlcObjectNode.ChildNodes[0]);
                userPlcObject.MainBlock = userBlockSimple;
            }
            if (userPlcObjectNode.ChildNodes[1].Name.Equals("UserBlockGraphObjects"))
            {
                foreach (XmlNode child in userPlcObjectNode.ChildNodes[1].ChildNodes)
                {
                    if (child.Name.Equals("PlcObject"))
                    {
                        SoftPLCObjectGraph plcObjectGraph = CreatePlcObjectFromXmlNode(child);

		                plcObjectGraph.Draw(graphModelHandler.scaleFactor, componentsSettings);
		                userPlcObject.ListGraphPlcObjects.Add(plcObjectGraph);
                        userPlcObject.ListModelPlcObjects.Add(plcObjectGraph.ModelPlcObject);
                    }
                }
            }
            return userPlcObject;
        }

        UserBlockGraphFull CreateOldUserPlcObjectFullFromXmlNodeAndImport(XmlNode userPlcObjectNode)
        {
            // Version 0.2 reader. For the SystemName child, an existing user block with that name
            // is returned as it is. Otherwise the node itself becomes the main block at 50,50,
            // each ModelPlcObject under UserBlockGraphObjects is drawn and added, and nested
            // USER_BLOCK children are resolved recursively and replaced by a fresh instance that
            // keeps the child's ID and position. The result gets a new system ID and flattened
            // levels and is imported into the component manager.
            UserBlockGraphFull userPlcObject = new UserBlockGraphFull();
            foreach (XmlNode child in userPlcObjectNode.ChildNodes)
            {
                if (child.Name.Equals("SystemName"))
                {
                    string systemIDString = child.InnerText;

                    UserBlockGraphFull userBlockGraphFull = componentsManager.GetUserBlockByName(systemIDString);

                    if (userBlockGraphFull != null)
                        return userBlockGraphFull;
                    
                    SoftPLCObjectGraph objectGraph = CreatePlcObjectFromXmlNode(userPlcObjectNode);
                    objectGraph.Left = 50;
                    objectGraph.Top = 50;
                    if (objectGraph is UserBlockGraphSimple)
                    {
                        userPlcObject.MainBlock = objectGraph as UserBlockGraphSimple;
                        foreach (XmlNode node in userPlcObjectNode.ChildNodes)
                        {
                            if (node.Name.Equals("UserBlockGraphObjects"))
                            {
                                foreach (XmlNode nodeChild in node.ChildNodes)
                                {
                                    if (nodeChild.Name.Equals("ModelPlcObject"))
                                    {
                                        SoftPLCObjectGraph objectGraphChild = CreatePlcObjectFromXmlNode(nodeChild);
                                        SoftPLCObjectType typeObject = objectGraphChild.ModelPlcObject.TypeObjectPLC;
                                        if (typeObject.Equals(SoftPLCObjectType.USER_BLOCK))
                                        {
                                            UserBlockGraphFull userBlockChild = CreateOldUserPlcObjectFullFromXmlNodeAndImport(nodeChild);
                                            UserBlockGraphSimple subUserBlockSimple = (UserBlockGraphSimple)componentsManager.GetNewBlockBySystemID(userBlockChild.SystemID);
                                            subUserBlockSimple.Model.ID = objectGraphChild.ModelPlcObject.ID;
                                            subUserBlockSimple.Left = objectGraphChild.Left;
                                            subUserBlockSimple.Top = objectGraphChild.Top;
                                            subUserBlockSimple.Draw(graphModelHandler.scaleFactor, componentsSettings);
                                            userPlcObject.ListGraphPlcObjects.Add(subUserBlockSimple);
                                            userPlcObject.ListModelPlcObjects.Add(subUserBlockSimple.ModelPlcObject);
                                        }
                                        else
                                        {
                                            objectGraphChild.Draw(graphModelHandler.scaleFactor, componentsSettings);
                                            userPlcObject.ListGraphPlcObjects.Add(objectGraphChild);
                                            userPlcObject.ListModelPlcObjects.Add(objectGraphChild.ModelPlcObject);
                                        }
                                    }
                                }
                            }
                        }
                        userPlcObject.SystemID = FbViewerCommon.NextUInt64();

                        SetCorrectLevelsAndParentsIDsForuserBlock(ref userPlcObject);

                        componentsManager.ImportUserBlock(userPlcObject, false, true);
                    }
                    else
                    {
                        MessageBox.Show("Ошибка формирования пользовательского объекта.");
                    }
                }
            }
            // When the first child is a ModelPlcObject, the main block is built from it, replacing
            // the one set above.
            if (userPlcObjectNode.ChildNodes[0].Name.Equals("ModelPlcObject"))
            {
                UserBlockGraphSimple userBlockSimple = (UserBlockGraphSimple)CreatePlcObjectFromXmlNode(userPlcObjectNode.ChildNodes[0]);
                userPlcObject.MainBlock = userBlockSimple;
            }
            return userPlcObject;
        }

        void SetCorrectLevelsAndParentsIDsForuserBlock(ref UserBlockGraphFull userBlock)
        {
            // Resets the main block and every model object to level 0 and zeroes the first eight
            // ParentIDs entries, so each ParentIDs must hold at least eight.
            userBlock.MainBlock.Model.Level = 0;
            for (int i = 0; i < 8; i++)
                userBlock.MainBlock.Model.ParentIDs[i] = 0;
            foreach (SoftPLCObject plcObject in userBlock.ListModelPlcObjects)
            {
                plcObject.Level = 0;
                for (int i = 0; i < 8; i++)
                    plcObject.ParentIDs[i] = 0;
            }
        }

        #endregion

        #region Работа с мышью
       
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
            // Every move first disables the hover timer, so the tooltip only appears after the
            // pointer has rested. The gesture chosen in OnMouseDown is then continued; moves snap
            // the anchor to the grid and return, while other states fall through to hover checks,
            // region-edge cursors and tooltip handling.
            timerMouseMove.Enabled = false;
            currentX = e.X;
            currentY = e.Y;
            if (mouseManipulation == ManipulationType.Move)
            {
                
                Cursor = Cursors.SizeAll;
                // MoveSelectedObjects gets both the current point and the anchor; the anchor is
                // advanced further down by the whole grid steps already applied.
                graphModelHandler.MoveSelectedObjects(e.X, e.Y, startX, startY, null);
                
            }
            if (mouseManipulation == ManipulationType.MoveRegion)
            {
                Cursor = Cursors.SizeAll;
                graphModelHandler.MoveSelectedRegion(e.X, e.Y, startX, startY, true);
            }
            else if (mouseManipulation == ManipulationType.ResizeRegion)
            {
                if (_regionResizeDirection == RegionResizeSide.Right || _regionResizeDirection == RegionResizeSide.Left)
                    Cursor = Cursors.SizeWE;
                else if (_regionResizeDirection == RegionResizeSide.Top || _regionResizeDirection == RegionResizeSide.Bottom)
                    Cursor = Cursors.SizeNS;
                else if (_regionResizeDirection == RegionResizeSide.TopLeft || _regionResizeDirection == RegionResizeSide.BottomRight)
                    Cursor = Cursors.SizeNWSE;
                else if (_regionResizeDirection == RegionResizeSide.TopRight || _regionResizeDirection == RegionResizeSide.BottomLeft)
                    Cursor = Cursors.SizeNESW;
                // A false result from SetRegionResize ends the resize at once instead of waiting
                // for the release.
                if (!graphModelHandler.SetRegionResize(e.X + horizScrollBar.Value, e.Y + vertScrollBar.Value))
                {
                    mouseManipulation = ManipulationType.None;
                    Cursor = Cursors.Default;
                }
                
            }
            
            else if (mouseManipulation == ManipulationType.SelectManyBlocks)
            {
                Cursor = Cursors.Cross;
                selectSomeBlocks(e.X, e.Y);
            }
            
            else
            {
                if (mouseManipulation == ManipulationType.Connect)
                {
                    DrawTempConnect(e.X, e.Y);
                    // The flags tell CheckAllContactMouseEnter which kind of contact is still free
                    // to pick: an input contact already selected makes isInputFree false.
                    bool isInputFree = graphModelHandler.contactInputSelect != null && graphModelHandler.contactInputSelect.Selected ? false : true;
                    bool isOutputFree = graphModelHandler.contactOutputSelect != null && graphModelHandler.contactOutputSelect.Selected ? false : true;
                    graphModelHandler.CheckAllContactMouseEnter(e.X, e.Y, isInputFree, isOutputFree, horizScrollBar.Value, vertScrollBar.Value);
                    MoveScrollBars(e.X, e.Y);
                    // Returns early, so block and region hover and the grid snapping are skipped
                    // while a connection is being drawn.
                    return;
                }
                else
                {
                    if (mouseManipulation == ManipulationType.CreateRegion)
                    {
                        DrawTempRegion(e.X, e.Y);
                    }
                    else
                    {
                        if (mouseManipulation == ManipulationType.ResizeConnection)
                        {
                            // When the grabbed point can break the connection, the drag direction
                            // decides once: more than 10 pixels horizontally moves the point, more
                            // than 10 vertically breaks the connection, and after that the chosen
                            // flag keeps that behaviour. Example: pressing at (100,50) and moving
                            // to (115,55) resizes; moving to (103,70) instead breaks. Other points
                            // are dragged freely.
                            if(GraphModelHandler.IsPointForBreakConnection(numFracturePoint, _bBreakConnection))
                            {
                                if (Math.Abs(startX - e.X) > 10 || _bResizeConnection)
                                {
                                    if (!_bBreakConnection)
                                    {
                                        Cursor = Cursors.SizeWE;
                                        graphModelHandler.SetConnectionResize(numFracturePoint, e.X + horizScrollBar.Value, e.Y + vertScrollBar.Value);
                                            
                                        MoveScrollBars(e.X, e.Y);
                                        _bResizeConnection = true;
                                    }
                                }
                                if ((_bBreakConnection || Math.Abs(startY - e.Y) > 10) && !_bResizeConnection)
                                {
                                    bool isCreateBreak = graphModelHandler.BreakConnection(numFracturePoint, e.X + horizScrollBar.Value, e.Y + vertScrollBar.Value);
                                    _bBreakConnection = true;
                                    if (isCreateBreak)
                                    {
                                        Cursor = Cursors.SizeNS;
                                        MoveScrollBars(e.X, e.Y);
                                    }
                                }
                            }
                            else
                            {
                                Cursor = Cursors.SizeAll;
                                graphModelHandler.SetConnectionResize(numFracturePoint, e.X + horizScrollBar.Value, e.Y + vertScrollBar.Value);
                                MoveScrollBars(e.X, e.Y);
                            }
                        }
                        else if (mouseManipulation == ManipulationType.ChangingConnectionContact)
                        {
                            Cursor = Cursors.SizeAll;
                            graphModelHandler.SetConnectionChangeContact(numFracturePoint, e.X + horizScrollBar.Value, e.Y + vertScrollBar.Value);
                            MoveScrollBars(e.X, e.Y);
                        }
                    }
                }
            }
			if (mouseManipulation == ManipulationType.Move || mouseManipulation == ManipulationType.AddingNewPlcObject || mouseManipulation == ManipulationType.MoveRegion)
			{
			    // The anchor advances only in whole grid steps of 10 scaled units, keeping the
			    // remainder for the next event. Example: at scale 1.5 the step is 15, so a
			    // 37-pixel drag adds 30 to startX and leaves 7 pending; integer division truncates
			    // toward zero, so -37 moves by -30.
			    int deviationX = e.X - startX;
			    int deviationY = e.Y - startY;

			    int offset = (int) (10*graphModelHandler.scaleFactor);

			    int alignDeviationX = (deviationX/offset)*offset;
			    int alignDeviationY = (deviationY/offset)*offset;

			    startX += alignDeviationX;
			    startY += alignDeviationY;
			    return;
			}
			else
			{
			    graphModelHandler.CheckAllBlockMouseEnter(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
			    graphModelHandler.CheckAllRegionMouseEnter(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
			}
            // While Ctrl is held, contact hover and the region-edge cursors are skipped.
            if (!ctrlPress)
            {
                graphModelHandler.CheckAllContactMouseEnter(e.X, e.Y, true, true, horizScrollBar.Value, vertScrollBar.Value);
                if (IsSelectionMode && graphModelHandler.ActiveRegion != null && graphModelHandler.ActiveRegion.Selected)
                {
                    RegionResizeSide resizeRegionSide = graphModelHandler.CheckMouseOnResizeRegion(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                    if (resizeRegionSide == RegionResizeSide.None)
                        Cursor = Cursors.Default;
                    else if (resizeRegionSide == RegionResizeSide.Right || resizeRegionSide == RegionResizeSide.Left)
                        Cursor = Cursors.SizeWE;
                    else if (resizeRegionSide == RegionResizeSide.Top || resizeRegionSide == RegionResizeSide.Bottom)
                        Cursor = Cursors.SizeNS;
                    else if (resizeRegionSide == RegionResizeSide.TopLeft || resizeRegionSide == RegionResizeSide.BottomRight)
                        Cursor = Cursors.SizeNWSE;
                    else if (resizeRegionSide == RegionResizeSide.TopRight || resizeRegionSide == RegionResizeSide.BottomLeft)
                        Cursor = Cursors.SizeNESW;
                }
            }
            // The timer only starts while no tooltip exists; since every move disabled it, Start
            // begins a fresh 400 ms wait. The tooltip goes away once no contact and no region is
            // hovered.
            if (graphModelHandler.contactInputSelect != null || graphModelHandler.contactOutputSelect != null || 
                (graphModelHandler.ActiveRegion != null && graphModelHandler.ActiveRegion.Selected))
            {
                if (toolTip == null)
                {
                    timerMouseMove.Start();
                }
            }
            else if (graphModelHandler.contactInputSelect == null && graphModelHandler.contactOutputSelect == null && 
                graphModelHandler.ActiveRegion == null && Controls.Contains(toolTip))
            {
                Controls.Remove(toolTip);
                toolTip = null;
            }

		}

		private void OnMouseDoubleClick(object sender, MouseEventArgs e)
		{
            // The click event fires before the connection check; a double-click on a break point
            // of a selected connection removes that point.
            raisePlcObjectClick(true);
            if (graphModelHandler.IsConnectionSelected())
            {
                int numberFracture = graphModelHandler.CheckMouseOnResizeConnection(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                if(numberFracture != -1)
                {
                    graphModelHandler.DeleteDoubleClickedPoint(numberFracture);
                }
            }
		}
		
		private void OnMouseUp(object sender, MouseEventArgs e)
		{
            // Commits or drops the gesture. A release exactly at the press point counts as a
            // click: a left click reselects, a right click on empty canvas clears the selection.
            // View-only and locked controls stop after that, so they can still select but not
            // edit. Each remaining path ends with the mode reset to None, contacts released, a
            // repaint and the cursor matching the mode.
            timerMoveScrollbar.Enabled = false;
            bool clickMouse = e.X == mouseX && e.Y == mouseY;
            if (mouseManipulation == ManipulationType.Move || mouseManipulation == ManipulationType.ResizeConnection)
            {
                if(!clickMouse)
                    SetStatusDocumentChange(true);
            }
            if (mouseManipulation == ManipulationType.ResizeConnection)
            {
                if (_bBreakConnection && numFracturePoint == 1)
                {
                    numFracturePoint = 3;
                }
                graphModelHandler.DeleteImpositionPoint(numFracturePoint);
            }
            if (mouseManipulation == ManipulationType.ChangingConnectionContact)
            {
                if (graphModelHandler.ChangeConnectionContact(numFracturePoint))
                    SetStatusDocumentChange(true);
            }
            // Break and resize state is cleared on every release, whatever the gesture was.
            graphModelHandler.EndBreakConnection();
            _bBreakConnection = false;
            _bResizeConnection = false;

            // The overlay is wiped so no rubber band, outline or temporary connection remains
            // after the gesture.
            if (bmpTemp != null)
            {
                graph = Graphics.FromImage(bmpTemp);
                graph.Clear(Color.Transparent);
                graph.Dispose();
            }
            if (clickMouse)
			{
                if (e.Button == MouseButtons.Left)
                {
                    if (!ctrlPress)
                    {
                        graphModelHandler.DeselectAll();
                    }
                    graphModelHandler.CheckConnectionSelect(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                    // When InvertSelectStateActiveBlock returns false, the active region's
                    // selection is toggled instead.
                    if (!graphModelHandler.InvertSelectStateActiveBlock())
                        graphModelHandler.InvertSelectStateActiveRegion();
				    raisePlcObjectClick(false);
                }
                if (e.Button == MouseButtons.Right)
                {
                    if (graphModelHandler.ActiveBlock == null)
                        graphModelHandler.DeselectAll();
                }
			}
            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return;

            if (locked)
                return;

            // Skipped while an end of a connection is being re-attached; that case is committed
            // above through ChangeConnectionContact.
            if (mouseManipulation != ManipulationType.ChangingConnectionContact)
            {
                ConnectionGraph newConnectionGraph = graphModelHandler.CheckForNewConnect();
                if (newConnectionGraph != null)
                {
                    newConnectionGraph.Draw(graphModelHandler.scaleFactor, componentsSettings);
                    SetStatusDocumentChange(true);
                }
            }
            // A region is created only when the pointer moved between press and release. The
            // dragged screen rectangle is shifted by the scroll values and converted to unscaled
            // model coordinates before CreateNewRegion; after a region move, the other branch
            // clears the block lists held by regions.
            if (mouseManipulation == ManipulationType.CreateRegion)
            {
                if (e.X != startX || e.Y != startY)
                {
                    RegionNameDialog regionNameDialog = new RegionNameDialog();
                    if (regionNameDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        string name = regionNameDialog.RegionName;
                        Rectangle rectSelected;
                        Rectangle rectDraw;
                        GetSelectedRects(e.X, e.Y, out rectSelected, out rectDraw);
                        rectDraw = new Rectangle(
                            FBComponentsCommon.GetIntValueNotScale(rectDraw.Left + horizScrollBar.Value, graphModelHandler.scaleFactor),
                            FBComponentsCommon.GetIntValueNotScale(rectDraw.Top + vertScrollBar.Value, graphModelHandler.scaleFactor),
                            FBComponentsCommon.GetIntValueNotScale(rectDraw.Width, graphModelHandler.scaleFactor),
                            FBComponentsCommon.GetIntValueNotScale(rectDraw.Height, graphModelHandler.scaleFactor));
                        RegionGraph newRegion = graphModelHandler.CreateNewRegion(name, rectDraw);
                        AddFbObject(newRegion, true);  
                    }
                    if (NewRegionCreatingEnd != null)
                        NewRegionCreatingEnd(this, null); 
                }
            }
            else
                if(mouseManipulation == ManipulationType.MoveRegion)
                graphModelHandler.ClearBlocksInRegions();
            mouseManipulation = ManipulationType.None;
            graphModelHandler.ResetSelectContacts();

            Invalidate();
            Cursor =  IsSelectionMode ? Cursors.Default : Cursors.Cross;
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
            // Any press removes the tooltip and records the press point for click detection;
            // view-only and locked controls stop right after that.
            if (Controls.Contains(toolTip))
            {
                Controls.Remove(toolTip);
                toolTip = null;
            }

			mouseX = e.X;	
			mouseY = e.Y;

            if (typeFbDocument == TypeFBDocument.FBL_Library_View)
                return;

            if (locked)
                return;

			// A left press picks the gesture from what lies under the pointer, in this order:
			// empty canvas or region-creation mode, a block, a region in selection mode, and
			// otherwise a contact. Right presses only record the point.
			if (e.Button == MouseButtons.Left)
			{
				startX = e.X;
				startY = e.Y;
			
                if (graphModelHandler.IsNotSelectBlocksAndContacts() && !graphModelHandler.IsSelectRegion(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value)
                    || SelectionType == ManipulationType.CreateRegion)
				{
                    // With Ctrl held, the selection and the current mode stay as they are, so a
                    // Ctrl press on empty canvas begins no rubber band.
                    if (!ctrlPress)
                    {
                        graphModelHandler.DeselectAll();
                        mouseManipulation = SelectionType;
                    }

                    if (graphModelHandler.IsConnectionSelected())
                    {
                        int numberFracture = graphModelHandler.CheckMouseOnResizeConnection(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                        if (numberFracture != -1)
                        {
                            numFracturePoint = numberFracture;
                            mouseManipulation = ManipulationType.ResizeConnection;
                        }
                        else
                        {
                            graphModelHandler.DeactivateConnectionSelect();
                            mouseManipulation = SelectionType;
                        }
    
                    }

                    Invalidate();
                }
                else if (graphModelHandler.IsSelectBlock())
                {
                    graphModelHandler.ClearAllRegionSelection();
                    if (graphModelHandler.IsConnectionSelected())
                    {
                        numFracturePoint = graphModelHandler.CheckMouseOnResizeConnection(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                        // Reshaping needs a break point that is not on a contact; otherwise the
                        // press moves the block.
                        if (numFracturePoint > -1 && graphModelHandler.IsContactNotSelect(numFracturePoint))
                        {
                            mouseManipulation = ManipulationType.ResizeConnection;
                        }
                        else
                        {
                            // An unselected block becomes the only selection unless Ctrl is held;
                            // an already selected block keeps the whole group so it moves
                            // together.
                            if (!graphModelHandler.ActiveBlock.Selected && !ctrlPress)
                            {
                                graphModelHandler.DeselectAll();
                                graphModelHandler.SelectActiveBlock();
                            }
                            mouseManipulation = ManipulationType.Move;
                            startX = e.X;
                            startY = e.Y;
                        }
                    }
                    else
                    {
                        if (!graphModelHandler.ActiveBlock.Selected && !ctrlPress)
                        {
                            graphModelHandler.DeselectAll();
                            graphModelHandler.SelectActiveBlock();
                        }
                        mouseManipulation = ManipulationType.Move;
                        startX = e.X;
                        startY = e.Y;
                    }
               
                }
                else if (graphModelHandler.IsSelectRegion(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value) && graphModelHandler.contactInputSelect == null && graphModelHandler.contactOutputSelect == null && SelectionType == ManipulationType.SelectManyBlocks)
                {
                    
                    // Hitting an edge or corner starts a resize; the inside of the region starts a
                    // move, but only when no block, contact or connection is selected.
                    _regionResizeDirection = graphModelHandler.CheckMouseOnResizeRegion(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                    if(_regionResizeDirection != RegionResizeSide.None)
                    {
                        mouseManipulation = ManipulationType.ResizeRegion;
                    }
                    else if (graphModelHandler.IsNotSelectBlocksAndContacts() && !graphModelHandler.IsConnectionSelected())
                    {
                        graphModelHandler.CheckAllRegionMouseEnter(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                        if (graphModelHandler.ActiveRegion != null && !graphModelHandler.ActiveRegion.Selected)
                        {
                            graphModelHandler.DeselectAll();
                            graphModelHandler.SelectActiveRegion();
                        }
                        mouseManipulation = ManipulationType.MoveRegion;
                    }
               
                }
                else
                {
                    graphModelHandler.DeselectAll();
                    numFracturePoint = graphModelHandler.CheckMouseOnResizeConnection(e.X, e.Y, horizScrollBar.Value, vertScrollBar.Value);
                    // Returning from the ResizeConnection branch skips SelectActiveContact, so the
                    // hovered contact is not selected for a reshape.
                    if (graphModelHandler.IsConnectionSelectForChangeContact(numFracturePoint))
                    {
                        graphModelHandler.StartChangeContact();
                        mouseManipulation = ManipulationType.ChangingConnectionContact;
                    }
                    else
                    {
                        if (graphModelHandler.IsConnectionSelected() && graphModelHandler.IsContactNotSelect(numFracturePoint))
                        {
                            mouseManipulation = ManipulationType.ResizeConnection;
                            return;
                        }
                        else
                        {
                            mouseManipulation = ManipulationType.Connect;
                        }
                    }
                    graphModelHandler.SelectActiveContact();
                }
			}
        }

		private void OnMouseWheel(object sender, MouseEventArgs e)
		{
            // Ignored while moving or rubber-band selecting. Ctrl zooms by 10 percent per notch;
            // otherwise the view moves 15 pixels, clamped between Minimum and Maximum minus the
            // bar's height. Example: Maximum 1000, bar height 400, Value 590, wheel down: 605 is
            // clamped to 600. The temporary connection is redrawn last so it follows the scroll.
            if (mouseManipulation != ManipulationType.Move && mouseManipulation != ManipulationType.SelectManyBlocks)
            {    
                if (ctrlPress)
                {
                    if (e.Delta > 0)
                        Increase();
                    else
                        Decrease();
                }
                else if (vertScrollBar.Enabled)
                {
                    int newValueScroll = vertScrollBar.Value;
                    if (e.Delta > 0)
                    {
                        if (vertScrollBar.Value > vertScrollBar.Minimum)
                            newValueScroll -= 15;
                    }
                    if (e.Delta < 0)
                    {
                        if (vertScrollBar.Value < vertScrollBar.Maximum - vertScrollBar.Height)
                            newValueScroll += 15;
                    }
                    if (newValueScroll < vertScrollBar.Minimum)
                        newValueScroll = vertScrollBar.Minimum;
                    if (newValueScroll > vertScrollBar.Maximum - vertScrollBar.Height)
                        newValueScroll = vertScrollBar.Maximum - vertScrollBar.Height;
                    vertScrollBar.Value = newValueScroll;
                    graphModelHandler.DrawGrid(false, Width, Height, vertScrollBar.Value, horizScrollBar.Value, ViewerSettings);
                    Invalidate();
                }
            }
            DrawTempConnect(e.X, e.Y);
        }
        private void OnKeyDown(object sender, KeyEventArgs e)
        {

            // Ctrl is tracked before the lock check, so its state stays correct while the control
            // is locked.
            if (e.KeyCode == Keys.ControlKey)
                ctrlPress = true;

            if (locked)
                return;

            List<BlockGraph> listBlock = plcModelStorageHandler.GetListFbBlocks();
            List<ConnectionGraph> listConnections = plcModelStorageHandler.GetListConnections();
            List<ConnectionGraph> needDrawConnections = new List<ConnectionGraph>();
            // Each arrow first moves the selected regions and then the selected blocks one grid
            // step in that direction, with a synchronous Refresh after each.
            if(e.KeyCode == Keys.Down)
            {
                graphModelHandler.MoveSelectedRegionsOnGrid(MoveSelectedBlocksOnGridDirection.Down, startX, startY);
                Refresh();
                Invalidate();
            }
            if(e.KeyCode == Keys.Up)
            {
                graphModelHandler.MoveSelectedRegionsOnGrid(MoveSelectedBlocksOnGridDirection.Up, startX, startY);
                Refresh();
                Invalidate();
            }
            if(e.KeyCode == Keys.Left)
            {
                graphModelHandler.MoveSelectedRegionsOnGrid(MoveSelectedBlocksOnGridDirection.Left, startX, startY);
                Refresh();
                Invalidate();
            }
            if(e.KeyCode == Keys.Right)
            {
                graphModelHandler.MoveSelectedRegionsOnGrid(MoveSelectedBlocksOnGridDirection.Right, startX, startY);
                Refresh();
                Invalidate();
            }

            if(e.KeyCode == Keys.Down)
            {
                graphModelHandler.MoveSelectedBlocksOnGrid(MoveSelectedBlocksOnGridDirection.Down, startX, startY);
                    Refresh();
                    Invalidate();
            }
            if(e.KeyCode == Keys.Up)
            {
                graphModelHandler.MoveSelectedBlocksOnGrid(MoveSelectedBlocksOnGridDirection.Up, startX, startY);
                    Refresh();
                Invalidate();
            }
            if(e.KeyCode == Keys.Left)
            {
                graphModelHandler.MoveSelectedBlocksOnGrid(MoveSelectedBlocksOnGridDirection.Left, startX, startY);
                    Refresh();
                Invalidate();
            }
            if(e.KeyCode == Keys.Right)
            {
                graphModelHandler.MoveSelectedBlocksOnGrid(MoveSelectedBlocksOnGridDirection.Right, startX, startY);
                    Refresh();
                Invalidate();
            }
        }
        
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
                ctrlPress = false;
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // WinForms uses arrow keys for focus navigation by default; marking them as input keys
            // makes them reach OnKeyDown.
            if(e.KeyCode == Keys.Down)
            {
                e.IsInputKey = true;
            }
            if(e.KeyCode == Keys.Up)
            {
                e.IsInputKey = true;
            }
            if(e.KeyCode == Keys.Left)
            {
                e.IsInputKey = true;
            }
            if(e.KeyCode == Keys.Right)
            {
                e.IsInputKey = true;
            }
        }

        
        private void DrawPolygonLine(int x1, int y1, int x2, int y2, Pen pen)
        {
            // Draws an orthogonal route into the cleared overlay: horizontal to the middle x,
            // vertical to y2, horizontal to the end. Example: (0,0) to (100,40) draws
            // (0,0)-(50,0), (50,0)-(50,40) and (100,40)-(50,40). The middle uses integer division,
            // so (0,0) to (101,40) also turns at 50.
            graph = Graphics.FromImage(bmpTemp);
            graph.Clear(Color.Transparent);

            float x = x1;
            float y = y1;
            float width = (x1 + x2)/2;
            float height = y1;
            graph.DrawLine(pen, x, y, width, height);
            x = width;
            height = y2;
            graph.DrawLine(pen, x, y, width, height);
            x = x2;
            y = y2;
            graph.DrawLine(pen, x, y, width, height);
            graph.Dispose();
        }

        private void DrawTempLine(int x1, int y1, int x2, int y2, Pen pen)
        {
            // Straight-line variant; the overlay is cleared first like in the other helpers, so
            // only one temporary figure exists at a time.
            graph = Graphics.FromImage(bmpTemp);
            graph.Clear(Color.Transparent);

            graph.DrawLine(pen, x1, y1, x2, y2);
            graph.Dispose();
        }

        private void DrawFillRectangle(int x1, int y1, int width, int height, Pen pen, Brush brush)
        {
            // Clears the overlay, fills and then outlines the rectangle, and requests a repaint so
            // it shows at once.
            graph = Graphics.FromImage(bmpTemp);
            graph.Clear(Color.Transparent);
            
            graph.FillRectangle(brush, x1, y1, width, height);
            graph.DrawRectangle(pen, x1, y1, width, height);
            graph.Dispose();
           
            Invalidate();
        }

        private void DrawFillRectangle(Rectangle rectangle, Pen pen, Brush brush)
        {
            graph = Graphics.FromImage(bmpTemp);
            graph.Clear(Color.Transparent);
            
            graph.FillRectangle(brush, rectangle);
            graph.DrawRectangle(pen, rectangle);
            graph.Dispose();
            Trace.WriteLine(rectangle.Left + " " + rectangle.Top + " " + rectangle.Width + " " + rectangle.Height);
            Invalidate();
        }

		private void DrawTempConnect(int mouseX, int mouseY)
		{
			// Acts only in Connect mode. With one contact held the route runs from it to the
			// pointer; with both held it runs between them. Contact Left and Top are canvas
			// pixels, so the scroll values are subtracted to reach overlay coordinates.
			ContactGraph connectionInputContact = graphModelHandler.contactInputSelect;
			ContactGraph connectionOutputContact = graphModelHandler.contactOutputSelect;
            if (mouseManipulation == ManipulationType.Connect)
            {
                if (connectionInputContact != null && connectionOutputContact == null)
                {
                    DrawPolygonLine(connectionInputContact.Left - horizScrollBar.Value, connectionInputContact.Top - vertScrollBar.Value, mouseX, mouseY, componentsSettings.PenConnections);
                }
                if (connectionOutputContact != null && connectionInputContact == null)
                {
                    DrawPolygonLine(connectionOutputContact.Left - horizScrollBar.Value, connectionOutputContact.Top - vertScrollBar.Value, mouseX, mouseY, componentsSettings.PenConnections);
                }
                if (connectionInputContact != null && connectionOutputContact != null)
                {
                    DrawPolygonLine(connectionInputContact.Left - horizScrollBar.Value, connectionInputContact.Top - vertScrollBar.Value, connectionOutputContact.Left - horizScrollBar.Value, connectionOutputContact.Top - vertScrollBar.Value, componentsSettings.PenConnections);
                }
                Invalidate();
            }
		}

		private void OnPaint(object sender, PaintEventArgs e)
        {
            try
            {
                // Exceptions during painting are logged and swallowed, so one failing object does
                // not stop every later paint.
                InternalPaint(e);
            }
            catch (Exception exp)
            {
                Logger.LogException(exp); // отлавливаем вопли в логах
            }
		}

        void InternalPaint(PaintEventArgs e)
        {
            // Draw order sets the layering: grid, overlay, regions, visible blocks in ascending
            // ZOrder, then connections, each layer covering earlier ones. Regions and blocks are
            // placed at model position times scaleFactor minus scroll; connections at their Left
            // and Top minus scroll, without scaling.
            List<BlockGraph> listZOrderedBlocks = getSortListBlocksOnZOrder(plcModelStorageHandler.GetListFbBlocks());
            graphModelHandler.SetFBBlocksByZOrder(listZOrderedBlocks);

            // The visible list is rebuilt only when flagged stale, not on every paint.
            if (changeVisibleBlocks)
            {
                graphModelHandler.UpdateListVisibleBlocks(listZOrderedBlocks, horizScrollBar.Value, vertScrollBar.Value, Width, Height);
                changeVisibleBlocks = false;
            }

            int leftNoScale = horizScrollBar.Value;
            int topNoScale = vertScrollBar.Value;

            if (viewerSettings.ShowGrid)
            {
                try
                {
                    e.Graphics.DrawImageUnscaled(graphModelHandler.GridGraph.BmpObject, 0, 0);
                }
                catch (Exception exp)
                {
                    Logger.LogException(exp);
                }
            }

            e.Graphics.DrawImageUnscaled(bmpTemp, 0, 0);

            List<RegionGraph> listRegionGraphs = plcModelStorageHandler.GetListRegions();
            for (int i = 0; i < listRegionGraphs.Count; i++)
            {
                e.Graphics.DrawImageUnscaled(listRegionGraphs[i].BmpObject,
                                        (int)(listRegionGraphs[i].Left * graphModelHandler.scaleFactor) - leftNoScale,
                                        (int)(listRegionGraphs[i].Top * graphModelHandler.scaleFactor) - topNoScale);
            }
            
            for (int i = 0; i < graphModelHandler.VisibleBlocks.Count; i++)
            {
                e.Graphics.DrawImageUnscaled(graphModelHandler.VisibleBlocks[i].BmpObject,
                                        (int)(graphModelHandler.VisibleBlocks[i].Left * graphModelHandler.scaleFactor) - leftNoScale,
                                        (int)(graphModelHandler.VisibleBlocks[i].Top * graphModelHandler.scaleFactor) - topNoScale);
            }

            List<ConnectionGraph> listConnectionGraphs = plcModelStorageHandler.GetListConnections();
            for (int i = 0; i < listConnectionGraphs.Count; i++)
            {
                ConnectionGraph connection = listConnectionGraphs[i];
                // An active connection is drawn from its separate highlighted bitmap.
                if (connection.ActiveConnection)
                {
                    e.Graphics.DrawImageUnscaled(connection.BmpActiveConnection,
                                        connection.Left - leftNoScale,
                                        connection.Top - topNoScale);
                }
                else
                {
                    e.Graphics.DrawImageUnscaled(connection.BmpObject,
                                         connection.Left - leftNoScale,
                                         connection.Top - topNoScale);
                }
                
            }
           
            // Every paint ends here, so scroll ranges and the bounds used by SaveToImage follow
            // the current content.
            SetScrollSettings();
        }

        private List<BlockGraph> getSortListBlocksOnZOrder(List<BlockGraph> listGraphBlocks)
        {
            // Sorts a copy, leaving the storage order untouched; List.Sort is not stable, so
            // blocks with equal ZOrder may be drawn in either order.
            List<BlockGraph> listZOrderedBlocks = new List<BlockGraph>(listGraphBlocks);
            listZOrderedBlocks.Sort(delegate(BlockGraph fb1, BlockGraph fb2)
                                            {
                                                return fb1.Model.ZOrder.CompareTo(fb2.Model.ZOrder);
                                            });
            return listZOrderedBlocks;
        }

   
        /// <summary>
        /// Получить координаты выделяемого прямоугольника
        /// </summary>
        private void selectSomeBlocks(int x, int y)
        {
            // Draws the rubber band in screen pixels, selects by the canvas rectangle, and checks
            // whether the pointer has left the view so auto-scroll can continue the selection.
            Rectangle rectSelected;
            Rectangle rectDraw;
            GetSelectedRects(x, y, out rectSelected, out rectDraw);

            DrawFillRectangle(rectDraw, viewerSettings.PenSelectedLine, viewerSettings.BrushRectangleSelectedBlocks);
            graphModelHandler.SelectSomeBlocks(rectSelected);
            MoveScrollBars(x, y);
        }

        private void DrawTempRegion(int x, int y)
        {
            Rectangle rectSelected;
            Rectangle rectDraw;
            GetSelectedRects(x, y, out rectSelected, out rectDraw);

            // A transparent brush leaves the inside unfilled, so only the outline of the future
            // region shows.
            Brush brush = new SolidBrush(Color.Transparent);
            DrawFillRectangle(rectDraw, viewerSettings.PenSelectedLine, brush);

        }

        private void GetSelectedRects(int x, int y, out Rectangle rectSelected, out Rectangle rectDraw)
        {
            // Normalises the drag so width and height are never negative. Example: start (100,80)
            // and pointer (40,120) give left 40, top 80, width 60, height 40. rectDraw stays in
            // screen pixels for the overlay; rectSelected adds the scroll values and passes each
            // part through GetIntValueScale for selecting in canvas terms.
            int left = 0;
            int top = 0;
            int width = 0;
            int height = 0;
            if (x > startX)
            {
                left = startX;
                width = x - startX;
            }
            else
            {
                left = x;
                width = startX - x;
            }
            if (y > startY)
            {
                top = startY;
                height = y - startY;
            }
            else
            {
                top = y;
                height = startY - y;
            }
            rectSelected = new Rectangle(
                    FBComponentsCommon.GetIntValueScale(left + horizScrollBar.Value, graphModelHandler.scaleFactor),
                    FBComponentsCommon.GetIntValueScale(top + vertScrollBar.Value, graphModelHandler.scaleFactor),
                    FBComponentsCommon.GetIntValueScale(width, graphModelHandler.scaleFactor),
                    FBComponentsCommon.GetIntValueScale(height, graphModelHandler.scaleFactor));
            rectDraw = new Rectangle(left, top, width, height);
        }

        #endregion

        #region Обработка скролла

        private void MoveRegionScrollBars()
        {
            if (!horizScrollBar.Enabled && !vertScrollBar.Enabled)
                return;
            RegionGraph region = graphModelHandler.ActiveRegion;
            int rightRegion = FBComponentsCommon.GetIntValueScale(region.ContourRect.Right + horizScrollBar.Value, graphModelHandler.scaleFactor);
            int leftRegion = FBComponentsCommon.GetIntValueScale(region.ContourRect.Left + horizScrollBar.Value, graphModelHandler.scaleFactor);
            int bottomRegion = FBComponentsCommon.GetIntValueScale(region.ContourRect.Bottom + horizScrollBar.Value, graphModelHandler.scaleFactor);
            int topRegion = FBComponentsCommon.GetIntValueScale(region.ContourRect.Top + horizScrollBar.Value, graphModelHandler.scaleFactor);
            int rightBound = FBComponentsCommon.GetIntValueScale(horizScrollBar.Value + horizScrollBar.Width, graphModelHandler.scaleFactor);
            int leftBound = FBComponentsCommon.GetIntValueScale(horizScrollBar.Value, graphModelHandler.scaleFactor);
            int bottomBound = FBComponentsCommon.GetIntValueScale(vertScrollBar.Value + vertScrollBar.Width, graphModelHandler.scaleFactor);
            int topBound = FBComponentsCommon.GetIntValueScale(vertScrollBar.Value, graphModelHandler.scaleFactor);

            xMaxScrollbarMove = (rightRegion > rightBound && horizScrollBar.Enabled && !(rightRegion > horizScrollBar.Maximum));
            xMinScrollbarMove = (leftRegion < leftBound && horizScrollBar.Enabled && !(leftRegion < horizScrollBar.Minimum));
            yMaxScrollbarMove = (bottomRegion > bottomBound && vertScrollBar.Enabled);
            yMinScrollbarMove = (topRegion < topBound && vertScrollBar.Enabled);

            CheckMoveScrollbar();
        }  
        
        private void MoveScrollBars(int x, int y)
        {
            // Compares the pointer, shifted by the scroll values, with the visible window, all
            // passed through GetIntValueScale, and sets one flag per direction in which it lies
            // outside; a disabled bar never gets a flag. CheckMoveScrollbar then runs the timer
            // only while some flag is set.
            if (!horizScrollBar.Enabled && !vertScrollBar.Enabled)
                return;
            int right = FBComponentsCommon.GetIntValueScale(x + horizScrollBar.Value, graphModelHandler.scaleFactor);
            int bottom = FBComponentsCommon.GetIntValueScale(y + vertScrollBar.Value, graphModelHandler.scaleFactor);
            int rightBound = FBComponentsCommon.GetIntValueScale(horizScrollBar.Value + Width, graphModelHandler.scaleFactor);
            int leftBound = FBComponentsCommon.GetIntValueScale(horizScrollBar.Value, graphModelHandler.scaleFactor);
            int bottomBound = FBComponentsCommon.GetIntValueScale(vertScrollBar.Value + Height, graphModelHandler.scaleFactor);
            int topBound = FBComponentsCommon.GetIntValueScale(vertScrollBar.Value, graphModelHandler.scaleFactor);

            if (right > rightBound && horizScrollBar.Enabled)
            {
                xMaxScrollbarMove = true;
            }
            else
            {
                xMaxScrollbarMove = false;
            }

            if (right < leftBound && horizScrollBar.Enabled)
            {
                xMinScrollbarMove = true;
            }
            else
            {
                xMinScrollbarMove = false;
            }
            
            if (bottom > bottomBound && vertScrollBar.Enabled)
            {
                yMaxScrollbarMove = true;
            }
            else
            { 
                yMaxScrollbarMove = false;
            }

            if (bottom < topBound && vertScrollBar.Enabled)
            {
                yMinScrollbarMove = true;
            }
            else
            {
                yMinScrollbarMove = false;
            }

            CheckMoveScrollbar();
        }

        private void CheckMoveScrollbar()
        {
            if (xMaxScrollbarMove || xMinScrollbarMove || yMaxScrollbarMove || yMinScrollbarMove)
            {
                timerMoveScrollbar.Enabled = true;
            }
            else
            {
                timerMoveScrollbar.Enabled = false;
            }
        }

        /// <summary>
        /// Срабатывает таймер и запускается процедура плавного перемещения.
        /// </summary>
		private void OnMoveScrollbars(object sender, EventArgs e)
        {
            // Scrolling toward the minimum only goes on while the view lies inside the bar's
            // range; the vertical check allows 20 extra pixels, matching the +20 in the step
            // method's maxSize. The drag anchor is passed by ref so each step can shift it.
            if (xMaxScrollbarMove || (xMinScrollbarMove && horizScrollBar.Value + Width <= horizScrollBar.Maximum && horizScrollBar.Value >= horizScrollBar.Minimum))
                MoveScrollBars(xMaxScrollbarMove, horizScrollBar, ref startX);
            if (yMaxScrollbarMove || (yMinScrollbarMove && vertScrollBar.Value + Height <= vertScrollBar.Maximum + 20 && vertScrollBar.Value >= vertScrollBar.Minimum))
                MoveScrollBars(yMaxScrollbarMove, vertScrollBar, ref startY);
        }

        /// <summary>
        /// Прокрутка скроллбаров.
        /// </summary>
        private void MoveScrollBars(bool positiveDirection, ScrollBar scrollBar, ref int startPosition)
        {
            // Moves a bar 10 pixels per tick in the flagged direction and shortens the last step
            // to land on the end: with visible size 200, maxSize 300 and Value 95 a full step
            // would reach 305, so it is cut to 5; at Value 100 nothing moves. The anchor moves
            // opposite to the scroll, and the current gesture is replayed at the adjusted pointer
            // position.
            int tempCurrX = currentX;
            int tempCurrY = currentY;
            int visibleWindowSize = scrollBar is HScrollBar ? Width : Height;
            // For a vertical bar with short content, SetScrollSettings leaves Maximum at Height
            // minus 20, so maxSize equals Height and no vertical step is taken.
            int maxSize = scrollBar is HScrollBar ? scrollBar.Maximum : scrollBar.Maximum + 20;
            int scrollSpeed = 10; //Speed

            // While a region is moved, its edge in the scroll direction stands in for the pointer
            // position.
            if (mouseManipulation == ManipulationType.MoveRegion)
            {
                if (xMaxScrollbarMove)
                {
                    tempCurrX = graphModelHandler.ActiveRegion.ContourRect.Right;
                }
                if (xMinScrollbarMove)
                {
                    tempCurrX = graphModelHandler.ActiveRegion.ContourRect.Left;
                }
                if (yMaxScrollbarMove)
                {
                    tempCurrY = graphModelHandler.ActiveRegion.ContourRect.Bottom;
                }
                if (yMinScrollbarMove)
                {
                    tempCurrY = graphModelHandler.ActiveRegion.ContourRect.Top;
                }
            }

            if (!positiveDirection)
                scrollSpeed = -scrollSpeed;
            if ((!positiveDirection && scrollBar.Value + scrollSpeed < scrollBar.Minimum)
                ||
                (positiveDirection && scrollBar.Value + visibleWindowSize + scrollSpeed > maxSize))
            {
                if ((positiveDirection && scrollBar.Value + visibleWindowSize != maxSize)
                    || (!positiveDirection && scrollBar.Value != scrollBar.Minimum))
                {
                    if (positiveDirection)
                        scrollSpeed = maxSize - scrollBar.Value - visibleWindowSize;
                    else
                        scrollSpeed = scrollBar.Minimum - scrollBar.Value;
                }
                else
                    return;
            }
            scrollBar.Value += scrollSpeed;
            startPosition -= scrollSpeed;
            if (scrollBar is HScrollBar)
                tempCurrX -= scrollSpeed;
            else
                tempCurrY -= scrollSpeed;
            if (mouseManipulation == ManipulationType.SelectManyBlocks)
            {
                selectSomeBlocks(tempCurrX, tempCurrY);
            }
            else if (mouseManipulation == ManipulationType.Connect)
            {
                DrawTempConnect(tempCurrX, tempCurrY);
            }
            else if (mouseManipulation == ManipulationType.ResizeConnection)
            {                
                if(_bBreakConnection)
                    graphModelHandler.BreakConnection(numFracturePoint, tempCurrX + horizScrollBar.Value, tempCurrY + vertScrollBar.Value);
                else
                    graphModelHandler.SetConnectionResize(numFracturePoint, tempCurrX + horizScrollBar.Value, tempCurrY + vertScrollBar.Value);
            }
            else if (mouseManipulation == ManipulationType.ChangingConnectionContact)
            {
                graphModelHandler.SetConnectionChangeContact(numFracturePoint, tempCurrX + horizScrollBar.Value, tempCurrY + vertScrollBar.Value);
            }
        }

        private List<UserBlockGraphFull> getNeedUserBlocks()
        {
            // Maps the user-block IDs used in the model to system IDs and returns the base
            // definitions for those, which both save formats embed.
            HashSet<UInt64> systemIDsUserBlocks = componentsManager.GetAllSytemIDsFromListUserBlocksID(ModelHandler.ListUserBlocksIDs);
            return componentsManager.GetListBaseUserBlocks(systemIDsUserBlocks);
        } 

        private ManipulationType SelectionType
        {
            get
            {
                // Selection mode drags a rubber band, the other mode outlines a new region.
                return IsSelectionMode ? ManipulationType.SelectManyBlocks : ManipulationType.CreateRegion;
            }
        }

        /// <summary>
        /// Настройка полос прокрутки
        /// </summary>
		private void SetScrollSettings()
		{
			// Computes scaled content bounds from the blocks, starting from the first one, widened
			// by the extents of selected connections and by region contours, stores them for
			// SaveToImage, then sets bar ranges. Example: Width 800, vertical bar 17 wide, right
			// edge 500 gives maxX 763 and Maximum 800, a range exactly as wide as the view.
			int minX = 0;
			int maxX = 0;
            int maxY = 0;
            int minY = 0;
            // Without blocks the bounds stay at 0 and connections are skipped, so only regions can
            // widen them.
            if (plcModelStorageHandler.GetCountBlocks() > 0)
		    {
		        int countBlocks = plcModelStorageHandler.GetCountBlocks();
		        BlockGraph blockGraph = plcModelStorageHandler.GetBlockByIndex(0);

                double scaleFactor = graphModelHandler.scaleFactor;

                minX = FbViewerCommon.GetIntValueScale(blockGraph.Left, scaleFactor);
		        maxX = FbViewerCommon.GetIntValueScale(blockGraph.Left, scaleFactor) + blockGraph.Width;
		        maxY = FbViewerCommon.GetIntValueScale(blockGraph.Top, scaleFactor) + blockGraph.Height;
		        minY = FbViewerCommon.GetIntValueScale(blockGraph.Top, scaleFactor);

		        // for selected connections
		        int minXConnection = graphModelHandler.GetMinXOfSelectedConnection();
		        int maxXConnection = graphModelHandler.GetMaxXOfSelectedConnection();
		        int minYConnection = graphModelHandler.GetMinYOfSelectedConnection();
		        int maxYConnection = graphModelHandler.GetMaxYOfSelectedConnection();
		        minX = minXConnection < minX ? minXConnection : minX;
		        maxX = maxXConnection > maxX ? maxXConnection : maxX;
		        minY = minYConnection < minY ? minYConnection : minY;
		        maxY = maxYConnection > maxY ? maxYConnection : maxY;


                foreach (BlockGraph curBlockGraph in plcModelStorageHandler.GetListFbBlocks())
                {
                    int curLeft = FbViewerCommon.GetIntValueScale(curBlockGraph.Left, scaleFactor);
                    if (curLeft < minX)
                        minX = curLeft;
                    if (curLeft + curBlockGraph.Width > maxX)
                        maxX = curLeft + curBlockGraph.Width;
                    int curTop = FbViewerCommon.GetIntValueScale(curBlockGraph.Top, scaleFactor);
                    if (curTop < minY)
                        minY = curTop;
                    if (curTop + curBlockGraph.Height > maxY)
                        maxY = curTop + curBlockGraph.Height;
                }
		    }


            // Region contours are compared as they are, without passing through the scale
            // conversion used for blocks.
            plcModelStorageHandler.GetListRegions().ForEach(region => 
            {
                minX = region.ContourRect.Left < minX ? region.ContourRect.Left : minX;
                maxX = region.ContourRect.Right > maxX ? region.ContourRect.Right : maxX;
            });

            plcModelStorageHandler.GetListRegions().ForEach(region =>
            {
                minY = region.ContourRect.Top < minY ? region.ContourRect.Top : minY;
                maxY = region.ContourRect.Bottom > maxY ? region.ContourRect.Bottom : maxY;
            });

            minXCoordinate = minX;
            maxXCoordinate = maxX;
            maxYCoordinate = maxY;
            minYCoordinate = minY;


            if (minX < 0 || maxX > Width)
            {
                horizScrollBar.Enabled = true;
                horizScrollBar.LargeChange = Width + vertScrollBar.Width;
                horizScrollBar.SmallChange = Width / 2;
            }
            else
            {
                horizScrollBar.Enabled = false;
                horizScrollBar.Value = 0;
            }

            // Content lying entirely right of 0 still scrolls from 0, so the origin stays
            // reachable; the stored bounds above keep the tighter value.
            if (minX > 0)
            {
                minX = 0;
                horizScrollBar.Minimum = 0;
            }
            if (maxX < Width - vertScrollBar.Width)
            {
                maxX = Width - vertScrollBar.Width - 20;
                horizScrollBar.Maximum = 0;
            }

            horizScrollBar.Maximum = maxX + vertScrollBar.Width + 20;
            horizScrollBar.Minimum = minX;


            // Enabled when content lies above 0 or below the height left above the horizontal bar.
            // Example: Height 600, bar height 17, bottom edge 300 gives maxY 563 and Maximum 580.
            if (minY < 0 || maxY > Height - horizScrollBar.Height)
            {
                vertScrollBar.Enabled = true;
                vertScrollBar.LargeChange = Height - horizScrollBar.Height;
                vertScrollBar.SmallChange = Height / 2;
            }
            else
            {
                vertScrollBar.Enabled = false;
                vertScrollBar.Value = 0;
            }

            if (minY > 0)
            {
                minY = 0;
                vertScrollBar.Minimum = 0;
            }
            if (maxY < Height - horizScrollBar.Height)
            {
                maxY = Height - horizScrollBar.Height - 20;
                vertScrollBar.Maximum = 0;
            }

            vertScrollBar.Minimum = minY;
            vertScrollBar.Maximum = maxY + horizScrollBar.Height;
        }

		private void OnVertScrollBarScrollValueChanged(object sender, EventArgs e)
		{
			// The grid is redrawn for the new offset and the visible list flagged, so the pending
			// repaint shows both.
			Invalidate();
            graphModelHandler.DrawGrid(false, Width, Height, vertScrollBar.Value, horizScrollBar.Value, ViewerSettings);
            changeVisibleBlocks = true;
		}

		private void OnHorizScrollBarValueChanged(object sender, EventArgs e)
		{
			Invalidate();
            graphModelHandler.DrawGrid(false, Width, Height, vertScrollBar.Value, horizScrollBar.Value, ViewerSettings);
            changeVisibleBlocks = true;
		}

        /// <summary>
        /// Проверить видимый ли блок на экране
        /// </summary>
        /// <param name="plcObject"></param>
        /// <returns></returns>
        private bool IsVisibleOnScreen(SoftPLCObjectGraph plcObject)
        {
            return false;
        }

        #endregion

        #region Смена знаков у выделенных объектов

        public void ChangeZOrderOfSelectedBlocks(ZOrderDirection direction)
        {
            // Only the ZOrder values change; the next paint re-sorts the blocks and shows the new
            // stacking.
            GraphModelHandler.ChangeZOrderOfSelectedBlocks(direction);
        }

        #endregion

        #region Локализация

        private void showMessageFbViewerLocked()
        {
            FbViewerCommon.ShowWarningMessage("Действие невозможно",
                            "Действие невозможно, т.к. модель запущена! Сперва остановите работу модели.");
        }
        #endregion

        object IPLC_Editor.Invoke(Delegate method)
        {
            // Explicit interface member that forwards to Control.Invoke, so a caller on another
            // thread runs the delegate on this control's UI thread.
            return Invoke(method);
        }

        private void OnTimerMouseMove(object sender, System.EventArgs e)
        {
            // Text comes from the hovered input contact, then the output contact, then the active
            // region's description; null or empty text shows nothing. The label is a child control
            // at the pointer, lowered by the cursor's drawn height below its hotspot so it does
            // not cover the cursor. The timer then stops until the next move restarts it.
            string tip = null;
            if (graphModelHandler.contactInputSelect != null)
            {
                tip = graphModelHandler.contactInputSelect.SystemDescription;
            }
            else if (graphModelHandler.contactOutputSelect != null)
            {
                tip = graphModelHandler.contactOutputSelect.SystemDescription;
            }
            else if (graphModelHandler.ActiveRegion != null)
            {
                tip = graphModelHandler.ActiveRegion.Model.Description;
            }
            else
            {
                return;
            }
            if (!string.IsNullOrEmpty(tip))
            {
                
                toolTip = new Label();
                toolTip.Text = tip;
                toolTip.AutoSize = true;
                toolTip.Left = this.currentX;
                toolTip.Top = this.currentY + GetBottomPointOfCursor(Cursor.Current);
                toolTip.BackColor = Color.LightYellow;
                toolTip.ForeColor = Color.Black;
                toolTip.FlatStyle = FlatStyle.Popup;
                Controls.Add(toolTip);
            }
            timerMouseMove.Enabled = false;
        }

        private static int GetBottomPointOfCursor(Cursor cursor)

        {
            // Renders the cursor into a bitmap and scans rows from the bottom, and within a row
            // columns from the right, both down to index 1, for the first pixel whose ARGB value
            // is nonzero; that row minus the hotspot's y is the distance from hotspot to the
            // lowest drawn pixel. Example: lowest pixel in row 18 with hotspot y 0 gives 18; an
            // image with no such pixel yields 0.
            ICONINFO iconInfo = new ICONINFO();

            GetIconInfo(cursor.Handle, ref iconInfo);

            Bitmap bmpCursor = new Bitmap(cursor.Size.Width, cursor.Size.Height);
            cursor.Draw(Graphics.FromImage(bmpCursor),

              new Rectangle(0, 0, cursor.Size.Width, cursor.Size.Height));


            for (int y = cursor.Size.Height - 1; y > 0; y--)

            {

                for (int x = cursor.Size.Width - 1; x > 0; x--)

                {

                    if (bmpCursor.GetPixel(x, y).ToArgb() != 0)
                    {
                        return y - iconInfo.yHotspot;
                    }
                }
            }
            return 0;
        }
    }
}
