using System;
using System.Windows.Forms;
using System.Collections.Generic;
using FBComponents;

namespace FBViewer
{
    public delegate void ChangeFbDocumentEventHandler(object sender, ChangeFbDocumentEventArgs e);
    
    /// <summary>
    /// Интерфейс для взаимодействия с программным обеспечением
    /// </summary>
    public interface IPLC_Editor
    {
        #region Events
        /// <summary>
        /// Raised when the modified flag of the document changes; FlagChanged holds the new state.
        /// </summary>
        event ChangeFbDocumentEventHandler ChangeDocument;
        event EventHandler Scalling;
        event PlcObjectClickEventHandler PlcObjectClick;
        event EventHandler NewRegionCreatingEnd;
        #endregion

        #region Properties
        /// <summary>
        /// Mirrors Control.InvokeRequired and Control.Invoke, so callers on other threads can
        /// marshal work onto the UI thread.
        /// </summary>
        bool InvokeRequired { get; }
        
        object Invoke(System.Delegate method);
        /// <summary>
        /// Viewers linked to this one, with ParentViewer and ParentObject giving the owning viewer
        /// and object for nested views.
        /// </summary>
        List<IPLC_Editor> ListLinkedViewers { get; set; }
        IPLC_Editor ParentViewer { get; set; }
        SoftPLCObjectGraph ParentObject { get; set; }
        ModelStorageHandler ModelHandler { get; }
        GraphModelHandler GraphModelHandler { get; }

        /// <summary>
        /// Режим выделения объекта
        /// </summary>
        bool IsSelectionMode { get; set; }
        #endregion 

        #region Operations with whole model
        #region Создание новой модели
        /// <summary>
        /// Создание новой модели
        /// </summary>
        /// <returns></returns>
        void NewModel();
        #endregion Создание новой модели

        #region Путь к папке
        /// <summary>
        /// Путь к папке проекта
        /// </summary>
        /// <returns></returns>
        string GetPathFolder();
        #endregion

        #region Имя файла
        /// <summary>
        /// Имя файла без пути
        /// </summary>
        /// <returns></returns>
        string GetShortFileName();

        /// <summary>
        /// Имя проекта с полным путём
        /// </summary>
        /// <returns></returns>
        string GetFullFileName();
        #endregion Имя файла

        #region Save&Load
        /// <summary>
        /// Сохранение с текущим именем
        /// </summary>
        /// <returns></returns>
        bool Save();

        /// <summary>
        /// Сохранение под новым именем
        /// </summary>
        /// <returns></returns>
        bool SaveAs(string fileName, FileType fileType);

        /// <summary>
        /// Загрузка проекта
        /// </summary>
        /// <param name="fileName"></param>
        void LoadModel(string fileName, FileType fileType);
        #endregion Save&Load

        #region Управление признаком модификации
        /// <summary>
        /// Получить признак изменения проекта
        /// </summary>
        bool GetStatusDocumentChange();

        /// <summary>
        /// Установить признак изменения проекта
        /// </summary>
        void SetStatusDocumentChange(bool flagChanged);
        #endregion Управление признаком модификации
        #endregion Operations with whole model

        #region Operations with part of model
        #region Добавление объектов в модель
        /// <summary>
         /// Добавление нового объекта
         /// </summary>
        void AddFbObject(ulong systemBlockID);
        
        /// <summary>
        /// The overloads add an object by system block id, name, type, existing graph object or
        /// serialized bytes. The byte forms return false when the data at the offset cannot be
        /// read.
        /// </summary>
        void AddFbObject(string nameObject);

        void AddFbObject(SoftPLCObjectType plcObjectType);

        void AddFbObject(SoftPLCObjectGraph plcObjectGraph, bool checkIndex);

        bool AddFbObject(byte[] data, int offset);

        bool AddFbObject(byte[] data, int offset, out SoftPLCObjectGraph newPlcObjectGraph);

        /// <summary>
        /// This overload lets the caller skip the redraw and leave the modified flag unchanged, for
        /// instance when adding in bulk.
        /// </summary>
        void AddFbObject(SoftPLCObjectGraph plcObjectGraph, bool checkIndex, bool drawObjects, bool changeStatusDocument);

        /// <summary>
        /// Очистка модели
        /// </summary>
        void ClearAll();

        /// <summary>
        /// Перерисовать всю модель
        /// </summary>
        void DrawAll();
        #endregion Добавление объектов в модель

        #region Операции с выделенными блоками
        /// <summary>
        /// Удаление выделенных блоков
        /// </summary>
        void DeleteSelectedObjects();

        /// <summary>
        /// Выделить все блоки
        /// </summary>
        void SelectAll();
        #endregion Операции с выделенными блоками

        #region Операции с контекстыми меню
        #region
        /// <summary>
        /// Назначить элемент управления
        /// </summary>
        void SetFocus();
        /// <summary>
        /// Проверка назначения ужлу управления
        /// </summary>
        /// <returns></returns>
        bool IsFocused();
        #endregion

        #region Тип документа
        /// <summary>
        /// Chooses between project, library edit and library view handling.
        /// </summary>
        TypeFBDocument TypeDocument { get; set; }
        #endregion

        #region Обработчик пользовательских блоков
        UserBlockHandler GetUserBlockHandler();
        #endregion Обработчик пользовательских блоков

        #region Операции с выделенными блоками
        /// <summary>
        /// Скопировать выделенные блоки
        /// </summary>
        /// <returns></returns>
        bool Copy();

        /// <summary>
        /// Вырезать выделенные блоки
        /// </summary>
        void Cut();

        /// <summary>
        /// Inserts the blocks previously copied or cut.
        /// </summary>
        void Paste();

        /// <summary>
        /// Закрыть документ
        /// </summary>
        void CloseDocument();
        #endregion Операции с выделенными блоками    

        
        #region Блокирование возможности изменять документ
        /// <summary>
        /// Установка блокировки
        /// </summary>
        void Lock();

        /// <summary>
        /// Снятие блокировки
        /// </summary>
        void Unlock();

        /// <summary>
        /// Возвращает true, если заблокирован
        /// </summary>
        /// <returns></returns>
        bool IsLocked();
        #endregion Блокирование возможности изменять документ

        #region Выделить блок
        /// <summary>
        /// Selects and brings into view the object with this index.
        /// </summary>
        void FocusAtBlock(int indexPlcObject);
        #endregion Выделить блок

        #region выравнивание размера блоков
        /// <summary>
        /// Выравнивание размера выделенных блоков
        /// </summary>
        void AlignBlocks();
        #endregion выравнивание размера блоков        
        #endregion Операции с контекстыми меню  
        #endregion Operations with part of model

        #region Working with ELEMENT
        /// <summary>
        /// Проверить наличие электрических связей
        /// </summary>
        /// <returns></returns>
        bool VerifyModel();
        #endregion Working with ELEMENT

        #region Get EditorControl
        /// <summary>
        /// Получить элемент управления EditorControl
        /// </summary>
        /// <returns></returns>
        FBViewerControl GetFbViewer();
        #endregion Get EditorControl

        #region ModelID
        /// <summary>
        /// Model code shared with IPLC_Model; FixIDsObjects reassigns object ids and reports
        /// success.
        /// </summary>
        ulong UniqueModelCode { get; set; }

        bool FixIDsObjects();
        #endregion 

        #region Изменение размера

        /// <summary>
        /// Sets the display scale as a percentage, so 100 means actual size.
        /// </summary>
        void SetScalePercent(int percent);
        #endregion Изменение размера

        #region Управление порядком объектов
        /// <summary>
        /// Moves the selected blocks by one step or all the way in front or behind.
        /// </summary>
        void ChangeZOrderOfSelectedBlocks(ZOrderDirection direction);
        #endregion Управление порядком объектов

        #region Ввод\вывод
        /// <summary>
        /// Holds the controller variables that blocks of this document bind to.
        /// </summary>
        VariableStore VariableStore { get; set; }
        #endregion Ввод\вывод

        #region Сохранение вида схемы в файл
        /// <summary>
        /// Writes the current diagram view to an image file.
        /// </summary>
        void SaveToImage(string fileName);
        #endregion Сохранение вида схемы в файл
    }
}
