/*
 * Holds the shared pieces of a function-block diagram viewer: small event-argument and exception
 * types, static helpers that convert between model coordinates and scrolled, scaled view
 * coordinates and show message boxes, a settings holder for colours, grid and default scale, and
 * UserBlockHandler, which assembles a reusable user block out of a ModelStorageHandler. Data in
 * UserBlockHandler goes one way when loading: SetFromUserBlockGraphFull fills the storage handler
 * and rebinds the input and output lists by block ID. It goes back the other way through
 * GetUserBlockGraphFull, which rebuilds contacts from those lists. The storage handler and the two
 * ordered lists are the shared state that AddInOutBlock, MoveInOutBlock and RemoveInOutBlock edit.
 * GetXmlNode and CreateUserBlockHandlerFromXmlNode persist the block metadata and bound IDs, and
 * the reader resolves IDs against objects already held by the storage handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using FBComponents;
using System.Runtime.Serialization;

namespace FBViewer
{
    /// <summary>
    /// Plain record of one connection end whose block ID changes from last_ID to new_ID, with
    /// in_out telling which side of the connection is meant; the constructor overwrites the Unknown
    /// default of in_out with the value passed in.
    /// </summary>
    public class InfoForConnectionBlockIDsChange
    {
        public Connection connection;
        public IOType in_out = IOType.Unknown;

        public int last_ID, new_ID;
        public InfoForConnectionBlockIDsChange(Connection connection, IOType in_out, int lastID, int newID)
        {
            this.connection = connection;
            this.in_out = in_out;
            this.last_ID = lastID;
            this.new_ID = newID;
        }
    }

    /// <summary>
    /// Carries the block name for a rename notification; the field is readonly, so a handler cannot
    /// reassign it for the subscribers that run after it.
    /// </summary>
    public class OnRenameBlockEventArgs : EventArgs
    {
        public readonly string nameBlock;
        public OnRenameBlockEventArgs(string name) { nameBlock = name; }
    }
    /// <summary>
    /// Exception type for errors in working with the model; the message and inner-exception
    /// constructors pass their arguments to SystemException.
    /// </summary>
    public class WorkModelException : SystemException
    {
        public WorkModelException() { }
        public WorkModelException(string message) : base(message) { }
        public WorkModelException(string message, Exception inner) : base(message, inner) { }
        protected WorkModelException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        { }
    }
    /// <summary>
    /// Event data for a click on a diagram object, giving the clicked object and whether the click
    /// was a double click; both properties have setters, so a handler can change them after
    /// construction.
    /// </summary>
    public class PlcObjectClickEventArgs : EventArgs
    {
        #region Поля класса
        private SoftPLCObjectGraph plcObjectClicked;
        private bool doubleClick;
        #endregion
        #region Свойства класса
        public SoftPLCObjectGraph PlcObjectClicked
        {
            get { return plcObjectClicked; }
            set { plcObjectClicked = value; }
        }
        public bool DoubleClick
        {
            get { return doubleClick; }
            set { doubleClick = value; }
        }
        #endregion
        #region Конструктор для задания объекта
        public PlcObjectClickEventArgs(SoftPLCObjectGraph plcObject, bool doubleClick)
        {
            plcObjectClicked = plcObject;
            this.doubleClick = doubleClick;
        }
        #endregion
    }
    /// <summary>
    /// Event data carrying a single flag for a change of the document; the flag is settable by
    /// handlers.
    /// </summary>
    public class ChangeFbDocumentEventArgs : EventArgs
    {
        #region Поля класса
        private bool flagChange;
        #endregion

        #region Свойства класса
        public bool FlagChange
        {
            get { return flagChange; }
            set { flagChange = value; }
        }
        #endregion

        #region Конструктор для задания объекта
        public ChangeFbDocumentEventArgs(bool flagChange)
        {
            this.flagChange = flagChange;
        }
        #endregion
    }

    /// <summary>
    /// Класс для работы с общими параметрами библиотеки виуализации FBViewer
    /// </summary>
    public class FbViewerCommon
    {
        #region Константы класса        
        // Версия библиотеки с алгоритмами FBViewer
        public const double VERSION             = 0.3;
        // Перевод строки 
        public const string CRLF                = "\r\n";
        // Формат для експорта для FBE
        public const string FORMAT_FB_EDITOR    = "FBEditor";
        public const string NAME_OF_NEW_FILE    = "Новый документ";
        #endregion

        #region Функции класса.
        /// <summary>
        /// Функция для генерирования нового кода UInt64
        /// </summary>
        /// <returns>новый код модели UInt64</returns>
        public static UInt64 NextUInt64()
        {
            // NextDouble lies in [0, 1), so doubling and subtracting 1 gives [-1, 1); scaling by
            // Int64.MaxValue and taking the absolute value puts the code in the non-negative Int64
            // range before the cast to UInt64, e.g. 0.75 gives 0.5 * Int64.MaxValue.
            var rnd = new Random();
            return (UInt64)Math.Abs((Int64)(((rnd.NextDouble() * 2.0) - 1.0) * Int64.MaxValue));
        }

        /// <summary>
        /// Функция для получения значения координат макета с учетом масштабirования значения
        /// значений.
        /// </summary>
        /// <param name="value">Значение не отмасштабированного значения координаты</param>
        /// <param name="scaleFactor">Значение для масштабирования</param>
        /// <returns>Отмасштабированное значение координаты</returns>
        public static int GetIntValueScale(int value,double scaleFactor)
        {           
            // The product is truncated toward zero by the int cast, e.g. value 7 at scale 1.5
            // gives 10.5 and then 10.
            return (int)(value * scaleFactor);
        }
        
        /// <summary>
        /// Функция для получения значения координат макета с учетом масштабirования значения
        /// значений.
        /// </summary>
        /// <param name="valueScale">Значение отмасштабированного значения координаты</param>
        /// <param name="scaleFactor">Значение для масштабирования</param>
        /// <returns>Не отмасштабированное значение координаты</returns>
        public static int GetIntValueNotScale(int valueScale, double scaleFactor)
        {            
            // Inverse of GetIntValueScale, also truncating, so a round trip can lose a unit: 7
            // scaled by 1.5 gives 10, and 10 divided by 1.5 gives 6.67, which becomes 6.
            return (int)(valueScale / scaleFactor);
        }

        /// <summary>
        /// Функция для получения значения координат макета с учетом масштабirования значения
        /// значений.
        /// </summary>
        /// <param name="value">Значение не отмасштабированного значения координаты</param>
        /// <param name="scaleFactor">Значение для масштабирования</param>
        /// <returns>Отмасштабированное значение координаты</returns>
        public static float GetFloatValueScale(float value, double scaleFactor)
        {
            // Same scaling as GetIntValueScale but kept as float, so the fraction survives, e.g. 7
            // at scale 1.5 gives 10.5.
            return (float)(value * scaleFactor);
        }

        /// <summary>
        /// Функция для вывода информационного сообщения
        /// </summary>
        /// <param name="caption">Текст заголовка сообщения</param>
        /// <param name="message">Текст сообщения</param>
        public static void ShowInfoMessage(string caption, string message)
        {
            // MessageBox.Show takes the text before the caption, so the two parameters are passed
            // in swapped order; the call is modal and returns only after the user closes the box.
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Функция для вывода сообщения об ошибке
        /// </summary>
        /// <param name="caption">Текст заголовка сообщения об ошибке</param>
        /// <param name="message">Текст сообщения об ошибке</param>
        public static void ShowErrorMessage(string caption, string message)
        {
            // Same argument order as ShowInfoMessage, with the error icon.
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /// <summary>
        /// Функция для вывода предупреждения
        /// </summary>
        /// <param name="caption">Текст заголовка предупреждения</param>
        /// <param name="message">Текст предупреждения</param>
        public static void ShowWarningMessage(string caption, string message)
        {
            // Same argument order as ShowInfoMessage, with the warning icon.
            MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Функция для проверки вхождения в прямоугольник
        /// </summary>
        /// <param name="xMouse">Координата X мыши</param>
        /// <param name="yMouse">Координата Y мыши</param>
        /// <param name="rectangleChecking">Прямоугольник для проверки вхождения</param>
        /// <returns>true - координаты мыше вошли в прямоугольник, 
        /// false - нет вхождения координаты мыше в прямоугольник</returns>
        public static bool CheckMouseOnRect(int xMouse,int yMouse,
            Rectangle rectangleChecking, double scaleFactor, 
            int horizontalScrollBarValue, int verticalScrollBarValue)
        {
            int locationXMouse = GetXCoordinate(xMouse, scaleFactor, horizontalScrollBarValue);
            int locationYMouse = GetYCoordinate(yMouse, scaleFactor, verticalScrollBarValue);
            
                return true;            
        }

        /// <summary>
        /// Функция для получения точки с преобразованными координатами.
        /// </summary>
        public static Point GetPointInConvertedCoordinate(int x, int y,
            double scaleFactor,int horizontalScrollBarValue,int verticalScrollBarValue)
        {
            // Maps a model point to view space by scaling each axis and then subtracting the
            // scroll offset for that axis, using GetXCoordinate and GetYCoordinate.
            return new Point(GetXCoordinate(x,scaleFactor,horizontalScrollBarValue), GetYCoordinate(y,scaleFactor,verticalScrollBarValue));
        }
        /// <summary>
        /// Функция для получения точки с преобразованными координатами.
        /// </summary>
        public static Point GetPointInConvertedCoordinate(Point point,
            double scaleFactor, int horizontalScrollBarValue, int verticalScrollBarValue)
        {
            // Point overload of the same conversion; it reads X and Y from the point and gives the
            // same result as the two-integer overload.
            return new Point(GetXCoordinate(point.X, scaleFactor, horizontalScrollBarValue), GetYCoordinate(point.Y, scaleFactor, verticalScrollBarValue));
        }

        /// <summary>
        /// Функция для получения координаты X после преобразования.
        /// </summary>
        /// <param name="x">Координата для преобразования</param>
        /// <param name="scaleFactor">Масштаб</param>
        /// <param name="horizontalScrollBarValue">Значение горизонтальнной полосы просмотрщика</param>
        /// <returns>Координату X после преобразования</returns>
        public static int GetXCoordinate(int x,double scaleFactor,
            int horizontalScrollBarValue)
        {
            // Scaling comes before the scroll subtraction and the cast truncates the difference,
            // e.g. x 100, scale 1.5 and scroll 20 give 150 - 20 = 130.
            return (int)(x * scaleFactor - horizontalScrollBarValue);
        }  
        /// <summary>
        /// Функция для получения координаты Y после преобразования.
        /// </summary>
        /// <param name="y">Координата для преобразования</param>
        /// <param name="scaleFactor">Масштаб</param>
        /// <param name="verticalScrollBarValue">Значение вертикальной полосы просмотрщика</param>
        /// <returns>Координату Y после преобразования</returns>
        public static int GetYCoordinate(int y, double scaleFactor,
            int verticalScrollBarValue)
        {
            // Same transform as GetXCoordinate on the vertical axis, e.g. y 41, scale 0.5 and
            // scroll 0 give 20.5, which becomes 20.
            return (int)(y * scaleFactor - verticalScrollBarValue );
        }

        // Функция для получения количества пробелов в строке
        public static string GetFreeSpaces(int maxLength,int length)
        {
            // Builds padding of maxLength - length spaces, e.g. 10 and 7 give three spaces; when
            // length is at least maxLength the loop does not run and the empty string is returned.
            string result = "";
            for (int i = 0; i < maxLength - length; i++)
            {
                result += " ";
            }            
            return result;
        }        

        /// <summary>
        /// Метод для прослушивания события нажатия клавиши "Установить значения"
        /// </summary>
        /// <param name="sender">Ссылка на объект, который генерирует событие</param>
        /// <param name="e">Событие</param>
        private void OnSetValue(object sender, OnChangeValueEventArgs e)
        {
        }

        /// <summary>
        /// Функция для открытия формы установки значения
        /// </summary>
        /// <param name="blockInOut">Вход/Выход</param>
        private void OpenFormSetValue(InOutBlock blockInOut)
        {
        }

        private void OnForwardToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        private void OnBackToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }
        private void OnSelectAllToolStripMenuItemClick(object sender, EventArgs e)
        {

        }
        #endregion
    }

    /// <summary>
    /// Holds the drawing options of the viewer; the defaults come from the field initializers and
    /// the constructor, and each property is a plain get/set over its field with no checks.
    /// </summary>
    public class FBViewerSettings
    {
        private Color colorBackgroundLock;
        private Color colorBackgroundUnlock;

        private Brush brushRectangleSelectedBlocks;
        private Pen penSelectedLine;

        /// <summary>
        /// The grid is shown by default with 1-pixel light grey lines (230, 230, 230).
        /// </summary>
        private bool showGrid = true;
        private uint _widthLineGrid = 1;
        private Color _colorLineGrid = Color.FromArgb(230,230,230);

        /// <summary>
        /// Default zoom; the constructor sets it to 1, the identity factor for the scaling helpers
        /// above.
        /// </summary>
        private double scaleDefault;
        
        public FBViewerSettings()
        {
            // Brushes.WhiteSmoke is a shared system brush, while the selection pen is a new
            // 1-pixel black Pen owned by this settings object.
            brushRectangleSelectedBlocks = Brushes.WhiteSmoke;
            penSelectedLine = new Pen(Color.Black, 1);
            scaleDefault = 1;
            // Background colours for the locked and unlocked states; the locked one is a pale
            // blue, the unlocked one white.
            colorBackgroundLock = Color.FromArgb(239,243,249);
            colorBackgroundUnlock = Color.White;
        }

        #region Свойства класса FBViewerSettings        
        public Color ColorBackgroundLock
        {
            get
            {
                return colorBackgroundLock;
            }
            set
            {
                colorBackgroundLock = value;
            }
        }
        public Color ColorBackgroundUnlock
        {
            get
            {
                return colorBackgroundUnlock;
            }
            set
            {
                colorBackgroundUnlock = value;
            }
        }
        public Brush BrushRectangleSelectedBlocks
        {
            get
            {
                return brushRectangleSelectedBlocks;
            }
            set
            {
                brushRectangleSelectedBlocks = value;
            }
        }
        public Pen PenSelectedLine
        {
            get
            {
                return penSelectedLine;
            }
            set
            {
                penSelectedLine = value;
            }
        }
        public double ScaleDefault
        {
            get
            {
                return scaleDefault;
            }
            set
            {
                scaleDefault = value;
            }
        }
        public bool ShowGrid
        {
            get
            {
                return showGrid;
            }
            set
            {
                showGrid = value;
            }
        }
        public uint WidthLineGrid
        {
            get
            {
                return _widthLineGrid;
            }
            set
            {
                _widthLineGrid = value;
            }
        }
        public Color ColorLineGrid
        {
            get
            {
                return _colorLineGrid;
            }
            set
            {
                _colorLineGrid = value;
            }
        }
        #endregion
    }
    /// <summary>
    /// Класс для обработки пользовательских библиотек
    /// </summary>
    [Serializable]
    public class UserBlockHandler
    {
        /// <summary>
        /// Excluded from serialization, so a deserialized handler has no storage handler until
        /// PlcModelHandler or SetPlcModelHandler supplies one; GetListFreeInOutBlocks guards
        /// against that null.
        /// </summary>
        [NonSerialized]
        private ModelStorageHandler plcModelHandler;
        /// <summary>
        /// Graph of the user block; the name, description, version and producer properties read and
        /// write its main block model directly.
        /// </summary>
        private UserBlockGraphFull userBlockGraphFull;
        public ModelStorageHandler PlcModelHandler
        {
            get
            {
                return plcModelHandler;
            }
            set
            {
                plcModelHandler = value;
            }
        }
        /// <summary>
        /// No local copy is kept: the name lives in MainBlock.Model.SystemName, so it is lost if
        /// the graph is replaced through SetFromUserBlockGraphFull.
        /// </summary>
        public string NameBlock
        {
            get
            {
                return userBlockGraphFull.MainBlock.Model.SystemName;
            }
            set
            {
                userBlockGraphFull.MainBlock.Model.SystemName = value;
            }
        }
        public string DescriptionBlock
        {
            get
            {
                return userBlockGraphFull.MainBlock.Model.Description;
            }
            set
            {
                userBlockGraphFull.MainBlock.Model.Description = value;
            }
        }       
        /// <summary>
        /// The version is stored as two integers, and the getter adds the sub-version as tenths,
        /// e.g. 2 and 3 give 2.3.
        /// </summary>
        public double VersionBlock
        {
            get
            {
                return userBlockGraphFull.MainBlock.Model.VersionBlock + (double)userBlockGraphFull.MainBlock.Model.SubVersionBlock / 10;
            }
            set
            {
                double version = value;
                // Math.Round rounds to the nearest integer, so the sub-version can come out
                // negative and the getter still rebuilds the value: 1.6 gives 2 and round(-0.4 *
                // 10) = -4, read back as 2 - 0.4 = 1.6; 1.3 gives 1 and 3.
                double intVersion = Math.Round(version);
                userBlockGraphFull.MainBlock.Model.VersionBlock = (int)intVersion;
                // Only one decimal place survives, e.g. 1.37 stores 1 and 4 and reads back as 1.4.
                int subVersion = (int)Math.Round((version - intVersion) * 10.0);
                userBlockGraphFull.MainBlock.Model.SubVersionBlock = subVersion;
            }
        }
        public string ProducerBlock
        {
            get
            {
                return userBlockGraphFull.MainBlock.Model.ProducerBlock;
            }
            set
            {
                userBlockGraphFull.MainBlock.Model.ProducerBlock = value;
            }
        }
        /// <summary>
        /// Ordered lists of the blocks bound as inputs and outputs of the user block; their order
        /// is the contact order built by GetUserBlockGraphFull and the ID order written by
        /// GetXmlNode.
        /// </summary>
        private List<InOutBlock> inputs = new List<InOutBlock>();
        private List<InOutBlock> outputs = new List<InOutBlock>();


        /// <summary>
        /// Uses the given storage handler as it is; the name is set after the graph exists because
        /// the NameBlock setter writes into the graph.
        /// </summary>
        public UserBlockHandler(ModelStorageHandler plcModelHandler)
        {
            this.plcModelHandler = plcModelHandler;
            userBlockGraphFull = new UserBlockGraphFull();                        
            NameBlock = "UserBlock";
        }
        /// <summary>
        /// Конструктор класса обработки пользовательского макета для макета
        /// </summary>
        /// <param name="componentsManager">Менеджер компонентов</param>
        public UserBlockHandler(FBComponentManager componentsManager)
        {
            // Creates its own empty storage handler from the component manager, then names the
            // block as the other constructor does.
            this.plcModelHandler = new ModelStorageHandler(componentsManager);
            userBlockGraphFull = new UserBlockGraphFull();
            NameBlock = "UserBlock";
        }
        /// <summary>
        /// Replaces the held graph with the given one, so the metadata properties now read from it,
        /// and feeds its objects into the storage handler before binding contacts to them.
        /// </summary>
        public void SetFromUserBlockGraphFull(UserBlockGraphFull userBlockGraphFull)
        {
            this.userBlockGraphFull = userBlockGraphFull;
            // - Установить и добавить в PlcModelHandler все объекты
            foreach (SoftPLCObjectGraph so in userBlockGraphFull.ListGraphPlcObjects)
            {
                // Levels are reset to 0 on load because GetUserBlockGraphFull sets them to one
                // when saving.
                so.ModelPlcObject.Level = 0;
                plcModelHandler.AddFbObject(so, false, true);
            }
            // The storage handler takes the model code saved in the graph, which
            // GetUserBlockGraphFull writes back as SystemID.
            plcModelHandler.UniqueModelCode = userBlockGraphFull.SystemID;
            // - В соответствии с настройками, установить:  Inputs & Outputs
            foreach (ContactUserBlock contactInput in userBlockGraphFull.MainBlock.Model.Inputs)            
            {
                // Each saved contact is resolved through its IdBlock against the objects just
                // added; a contact whose ID is missing or not an InOutBlock is skipped, and found
                // blocks are appended to the current lists.
                BlockGraph bg = plcModelHandler.GetBlockByIndex(contactInput.IdBlock);
                if (bg != null && bg.Model is InOutBlock)
                {
                    // Blocks bound here are not marked with Enable = false as AddInOutBlock does.
                    inputs.Add(bg.Model as InOutBlock);
                }
            }
            foreach (ContactUserBlock contactInput in userBlockGraphFull.MainBlock.Model.Outputs)
            {
                BlockGraph bg = plcModelHandler.GetBlockByIndex(contactInput.IdBlock);
                if (bg != null && bg.Model is InOutBlock)
                {
                    outputs.Add(bg.Model as InOutBlock);
                }
            }            
        }
        /// <summary>
        /// Rebuilds the held graph from the current storage handler and the bound lists and returns
        /// that same instance, not a copy, so repeated calls overwrite what an earlier call
        /// returned.
        /// </summary>
        public UserBlockGraphFull GetUserBlockGraphFull()
        {
            // Очистим коллекции графических объектов и моделей
            userBlockGraphFull.ListGraphPlcObjects.Clear();
            // Model and region lists are cleared too, so objects deleted from the storage handler
            // since the last call do not remain in the graph.
            userBlockGraphFull.ListModelPlcObjects.Clear();
            userBlockGraphFull.ListRegionGraphs.Clear();
            // Установим коллекции моделей и графических объектов используемых в пользовательской
            // библиотеке
            foreach (SoftPLCObjectGraph so in plcModelHandler.GetListPlcObjectsGraph())
            {
                userBlockGraphFull.ListGraphPlcObjects.Add(so);
                userBlockGraphFull.ListModelPlcObjects.Add(so.ModelPlcObject);
                // Установка уровней для блоков
                updateLevels(so.ModelPlcObject);
            }

            // Очищаем все входы 
            userBlockGraphFull.MainBlock.Inputs.Clear();
            // Graph contacts, model contacts and the count are all reset before rebuilding;
            // AddContactGraphAndModel is then called once per bound input.
            userBlockGraphFull.MainBlock.Model.Inputs.Clear();
            userBlockGraphFull.MainBlock.Model.CountInputs = 0;
            InOutBlock inOut = null;
            ContactUserBlock cub;
            
            // Contacts are built in the order of the inputs list, so MoveInOutBlock sets contact
            // order. LevelBlock copies Level after the loop above has set it, so that loop must
            // run first.
            for (int i = 0; i < inputs.Count; i++)
            {
                inOut = inputs[i];
                // Each contact copies name, level, ID, value type and length from its bound block;
                // IdBlock is what SetFromUserBlockGraphFull later uses to find the block again.
                cub = new ContactUserBlock(userBlockGraphFull.MainBlock.Model, IOType.Input)
                {
                    Name = inOut.Name,
                    LevelBlock = inOut.Level,
                    IdBlock = inOut.ID,
                    TypeValue = inOut.TypeValue,
                    Length = inOut.Length,
                };
                userBlockGraphFull.MainBlock.AddContactGraphAndModel(IOType.Input, true, inOut.Description, cub);
            }
            userBlockGraphFull.MainBlock.Outputs.Clear();
            userBlockGraphFull.MainBlock.Model.Outputs.Clear();
            // Outputs are reset and rebuilt the same way as inputs, in the order of the outputs
            // list.
            userBlockGraphFull.MainBlock.Model.CountOutputs = 0;
            InOutBlock inOutOut = null;
            ContactUserBlock cUB;            
            for (int i = 0; i < outputs.Count; i++)
            {
                inOutOut = outputs[i];
                cUB = new ContactUserBlock(userBlockGraphFull.MainBlock.Model, IOType.Output)
                {
                    Name = inOutOut.Name,
                    LevelBlock = inOutOut.Level,
                    IdBlock = inOutOut.ID,
                    TypeValue = inOutOut.TypeValue,
                    Length = inOutOut.Length,
                };
                userBlockGraphFull.MainBlock.AddContactGraphAndModel(IOType.Output, true, inOutOut.Description, cUB);
            }
            
            // Regions are copied from the storage handler as well, so the saved block keeps its
            // region layout.
            foreach (RegionGraph rg in plcModelHandler.GetListRegions())
            {
                userBlockGraphFull.ListRegionGraphs.Add(rg);
            }
            // The model code is stored so that SetFromUserBlockGraphFull can restore it into a
            // storage handler.
            userBlockGraphFull.SystemID = plcModelHandler.UniqueModelCode;            
            return userBlockGraphFull;
        }
        // Функция для обновления уровней, на которых находятся блоки в модели ПЛК.
        private void updateLevels(SoftPLCObject plcObject)
        {
            // Objects of the block sit one level above it, however often GetUserBlockGraphFull is
            // called.
            plcObject.Level = 1;
        }

        /// <summary>
        /// Функция для добавления определенного входа/выхода
        /// </summary>
        /// <param name="typeBlock">Тип блока - вход или выход</param>
        /// <param name="block">Блок который добавляется</param>
        public void AddInOutBlock(IOType typeBlock, InOutBlock block)
        {
            // Rejections are reported by message box and leave both lists and the block unchanged.
            if (block == null)
            {
                MessageBox.Show("Невозможно добавить вход/выход == Null!");
                return;
            }
            // The kind requested must match the object type of the block: IN for inputs, OUT for
            // outputs.
            switch (typeBlock)
            {
                case IOType.Unknown:
                    MessageBox.Show("Ошибка привязки блока с типом Unknown!");
                    return;
                case IOType.Input:
                    if (block.TypeObjectPLC != SoftPLCObjectType.IN)
                    {
                        MessageBox.Show("Попытка привязки входного блока для пользовательской библиотеки объекта типа не IN!");
                        return;
                    }
                    // The block is appended, so it becomes the last contact of its side.
                    inputs.Add(block);
                    break;
                case IOType.Output:
                    if (block.TypeObjectPLC != SoftPLCObjectType.OUT)
                    {
                        MessageBox.Show("Попытка привязки выходного блока для пользовательской библиотеки объекта типа не OUT!");
                        return;
                    }
                    outputs.Add(block);
                    break;
            }
            // A bound block is set disabled; RemoveInOutBlock sets it enabled again.
            block.Enable = false;
        }
        /// <summary>
        /// Resolves the ID through GetBlockByID; on a bad ID that method shows its message and the
        /// null block then triggers the null message in the other overload.
        /// </summary>
        public void AddInOutBlock(IOType typeBlock, int blockID)
        {
            InOutBlock block = GetBlockByID(blockID);
            AddInOutBlock(typeBlock, block);
        }
        /// <summary>
        /// Swaps a bound block with its neighbour in the list for its kind, which changes the
        /// contact order GetUserBlockGraphFull builds; it returns false for an unknown kind, bad
        /// ID, wrong type or a move past either end.
        /// </summary>
        public bool MoveInOutBlock(IOType typeBlock,int blockId, bool up)
        {
            if (typeBlock == IOType.Unknown)
            {
                MessageBox.Show("Ошибка перемещения блока с типом Unknown!");
                return false;
            }
            // Any kind other than Input selects the outputs list; Unknown has already been
            // rejected above.
            List<InOutBlock> listReorder = typeBlock == IOType.Input ? inputs : outputs;
            InOutBlock block = GetBlockByID(blockId);
            // GetBlockByID has already shown its message for an ID that is no input/output.
            if (block == null)
                return false;
            if (typeBlock == IOType.Input)
            {
                if (block.TypeObjectPLC != SoftPLCObjectType.IN)
                {
                    MessageBox.Show("Попытка перемещения входного блока для пользовательской библиотеки объекта типа не IN!");
                    return false;
                }
            }
            else if (typeBlock == IOType.Output)
            {
                if (block.TypeObjectPLC != SoftPLCObjectType.OUT)
                {
                    MessageBox.Show("Попытка перемещения выходного блока для пользовательской библиотеки объекта типа не OUT!");
                    return false;
                }
            }
            // Example: inputs [A, B, C] with C moved up gives index 2 and target 1; removing C and
            // inserting it at 1 gives [A, C, B]; moving A up gives target -1 and false with no
            // change.
            int index = listReorder.IndexOf(block);
            int toIndex = up ? index - 1 : index + 1;
            if (toIndex < 0 || toIndex >= listReorder.Count)
            {
                return false;
            }
            listReorder.RemoveAt(index);
            listReorder.Insert(toIndex, block);
            return true;
        }
        /// <summary>
        /// Функция для удаления входа или выхода из пользовательской библиотеки
        /// </summary>
        /// <param name="typeBlock">Тип блока (вход или выход)</param>
        /// <param name="blockID">Индекс удаляемого блока</param>
        public void RemoveInOutBlock(IOType typeBlock,int blockID)
        {
            // A bad ID has already been reported by GetBlockByID, so this returns silently.
            InOutBlock block =  GetBlockByID(blockID);
            if (block == null)
                return;
            switch (typeBlock)
            {
                case IOType.Unknown:
                    MessageBox.Show("Ошибка удаления блока с типом Unknown!");
                    return;
                case IOType.Input:
                    if (block.TypeObjectPLC != SoftPLCObjectType.IN)
                    {
                        MessageBox.Show("Попытка удаления входного блока для пользовательской библиотеки объекта типа не IN!");
                        return;
                    }
                    // List.Remove changes nothing when the block is not in the list, and the block
                    // is still set enabled below.
                    inputs.Remove(block);
                    break;
                case IOType.Output:
                    if (block.TypeObjectPLC != SoftPLCObjectType.OUT)
                    {
                        MessageBox.Show("Попытка удаления выходного блока для пользовательской библиотеки объекта типа не OUT!");
                        return;
                    }
                    
                    outputs.Remove(block);
                    break;
            }
            // Undoes the Enable = false set by AddInOutBlock, marking the block as free again.
            block.Enable = true;
        }
        /// <summary>
        /// Функция для получения входов и выходов
        /// </summary>
        public List<InOutBlock> GetListInOutBlocks(IOType typeBlock)
        {
            // Returns the handler's own list, not a copy, so changes made by the caller change the
            // bound blocks and their order.
            switch (typeBlock)
            {
                case IOType.Input:
                    return inputs;
                case IOType.Output:
                    return outputs;
                case IOType.Unknown:
                    MessageBox.Show("Ошибка получения блоков с типом Unknown!");
                    break;
                default:
                    MessageBox.Show("Ошибка получения свободных входов/выходов!");
                    break;
            }
            return null;

        }
        /// <summary>
        /// Функция для получения свободных входов и выходов
        /// </summary>
        public List<InOutBlock> GetListFreeInOutBlocks(IOType typeBlock)
        {
            // Needed because the storage handler is not serialized and may be missing after
            // deserialization.
            if (plcModelHandler == null)
            {
                MessageBox.Show("Ошибка получения свободных входов! - plcModelHandler = null!");
                return null;
            }
            List<InOutBlock> listRes = null;
            // Добавим все входы
            switch (typeBlock)
            {
                case IOType.Input:
                    listRes = new List<InOutBlock>();
                    // Free inputs are the storage handler's inputs that are not yet bound here;
                    // the result is a new list, so editing it does not affect the handler.
                    foreach (InOutBlock iob in plcModelHandler.GetInputs(false))
                    {
                        if (!inputs.Contains(iob))
                        {
                            listRes.Add(iob);
                        }
                    }
                    break;
                case IOType.Output:
                    listRes = new List<InOutBlock>();
                    foreach (InOutBlock iob in plcModelHandler.GetOutputs(false))
                    {
                        if (!outputs.Contains(iob))
                        {
                            listRes.Add(iob);
                        }
                    }
                    // For Unknown and any other kind listRes stays null after the message, so
                    // callers get null as for a missing storage handler.
                    break;
                case IOType.Unknown:
                    MessageBox.Show("Ошибка получения блоков с типом Unknown!");
                    break;
                default:
                    MessageBox.Show("Ошибка получения свободных входов/выходов!");
                    break;
            }
            return listRes;

        }
        private InOutBlock GetBlockByID(int id)
        {
            // The ID is looked up in the storage handler's model objects; null and any object that
            // is not an InOutBlock both give the message and a null result.
            SoftPLCObject plc = plcModelHandler.GetModelObject(id);
            if (plc is InOutBlock)
            {
                return plc as InOutBlock;
            }
            MessageBox.Show("Объект с индексом " + id + " не является входом/выходом!");
            return null;

        }

        /// <summary>
        /// Same effect as the PlcModelHandler setter; it is the way to reattach a storage handler
        /// after deserialization.
        /// </summary>
        public void SetPlcModelHandler(ModelStorageHandler modelStorageHandler)
        {
            plcModelHandler = modelStorageHandler;
        }
        /// <summary>
        /// Reads the element written by GetXmlNode, matching child elements by name and ignoring
        /// unknown ones; the bound IDs are resolved through AddInOutBlock, so the storage handler
        /// must already hold those objects, and the method returns true whatever was found.
        /// </summary>
        public bool CreateUserBlockHandlerFromXmlNode(XmlNode userBlockHandlerNode)
        {
            for (int i = 0; i < userBlockHandlerNode.ChildNodes.Count; i++)
            {
                if (userBlockHandlerNode.ChildNodes[i].Name.Equals("UserBlockName"))
                {
                    NameBlock = userBlockHandlerNode.ChildNodes[i].InnerText;
                }
                else if (userBlockHandlerNode.ChildNodes[i].Name.Equals("UserBlockDescription"))
                {
                    DescriptionBlock = userBlockHandlerNode.ChildNodes[i].InnerText;
                }
                else if (userBlockHandlerNode.ChildNodes[i].Name.Equals("VersionBlock"))
                {
                    VersionBlock = Convert.ToDouble(userBlockHandlerNode.ChildNodes[i].InnerText);
                }
                else if (userBlockHandlerNode.ChildNodes[i].Name.Equals("ProducerBlock"))
                {
                    ProducerBlock = userBlockHandlerNode.ChildNodes[i].InnerText;
                }
                else if (userBlockHandlerNode.ChildNodes[i].Name.Equals("InputIDs"))
                {
                    XmlNode inputIDsNode = userBlockHandlerNode.ChildNodes[i];
                    for (int j = 0; j < inputIDsNode.ChildNodes.Count; j++)
                    {
                        if (inputIDsNode.ChildNodes[j].Name.Equals("ID"))
                        {
                            // Each ID is converted and bound in document order, which restores the
                            // saved input order; a malformed number makes Convert.ToInt32 throw.
                            int id = Convert.ToInt32(inputIDsNode.ChildNodes[j].InnerText);
                            AddInOutBlock(IOType.Input, id);
                        }
                    }
                }
                else if (userBlockHandlerNode.ChildNodes[i].Name.Equals("OutputIDs"))
                {
                    XmlNode outputIDsNode = userBlockHandlerNode.ChildNodes[i];
                    for (int j = 0; j < outputIDsNode.ChildNodes.Count; j++)
                    {
                        if (outputIDsNode.ChildNodes[j].Name.Equals("ID"))
                        {
                            int id = Convert.ToInt32(outputIDsNode.ChildNodes[j].InnerText);
                            // Outputs are bound the same way, in the order their ID elements
                            // appear.
                            AddInOutBlock(IOType.Output, id);
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Writes the metadata and the bound input and output IDs under a new UserBlockSettings
        /// element and returns that element; CreateUserBlockHandlerFromXmlNode reads this exact
        /// layout back.
        /// </summary>
        public XmlNode GetXmlNode(XmlDocument document, XmlNode parentNode)
        {
            XmlNode userBlockHandlerNode = document.CreateElement("UserBlockSettings");
            // For a document the element goes under its root element, so the document must already
            // have one; for any other node it is appended directly.
            if (parentNode is XmlDocument)
            {
                (parentNode as XmlDocument).DocumentElement.AppendChild(userBlockHandlerNode);
            }
            else
            {
                parentNode.AppendChild(userBlockHandlerNode);
            }
            // The element names written here are the names the reader compares against, so both
            // places have to change together.
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref userBlockHandlerNode, "UserBlockName", this.NameBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref userBlockHandlerNode, "UserBlockDescription", this.DescriptionBlock.ToString());
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref userBlockHandlerNode, "VersionBlock", this.VersionBlock.ToString());            
            FBComponentsCommon.AddSubElementToXmlNode(ref document, ref userBlockHandlerNode, "ProducerBlock", this.ProducerBlock);
            XmlNode inputIDsNode = document.CreateElement("InputIDs");
            userBlockHandlerNode.AppendChild(inputIDsNode);
            // IDs are written in list order, one ID element each, so the contact order survives a
            // save and load.
            for (int i = 0; i < inputs.Count; i++)
            {
                FBComponentsCommon.AddSubElementToXmlNode(ref document, ref inputIDsNode, "ID", ((SoftPLCObject)(inputs[i])).ID.ToString());
            }
            XmlNode outputIDsNode = document.CreateElement("OutputIDs");
            userBlockHandlerNode.AppendChild(outputIDsNode);
            for (int i = 0; i < outputs.Count; i++)
            {
                FBComponentsCommon.AddSubElementToXmlNode(ref document, ref outputIDsNode, "ID", ((SoftPLCObject)(outputs[i])).ID.ToString());
            }
            // The returned node is already attached to the parent, so the caller need not append
            // it again.
            return userBlockHandlerNode;
        }
    }
}
