using FBComponents;

namespace FBViewer
{
    /// <summary>
    /// Интерфейс для доступа к хранилищу моделей
    /// </summary>
    public interface IModelStorage : IPLC_Model
    {
        #region Operations with PLC_Objects
        /// <summary>
        /// Добавление нового объекта в модель
        /// </summary>
        /// <param name="fbObject">Добавляемый объект</param>
        /// <param name="checkIndex">Если true, то при обнаружении дублирования индекса присвоить новый</param>
        /// <param name="addForView">Задействовать для показа (добавить в список рабочих/показываемых) или только добавить в модель</param>
        /// <returns></returns>
        bool AddFbObject(SoftPLCObjectGraph fbObject, bool checkIndex, bool addForView);

        /// <summary>
        /// Удаление объекта из модели
        /// </summary>
        /// <param name="plcObject">objectPLC</param>
        /// <returns></returns>
        bool RemoveObject(SoftPLCObjectGraph plcObject);

        /// <summary>
        /// Removes by object index instead of by reference.
        /// </summary>
        bool RemoveObject(int indexPlcObject);

        /// <summary>
        /// Returns the graphical object with the given index.
        /// </summary>
        SoftPLCObjectGraph GetGraphPlcObjectByIndex(int plcObjectIndex);
        #endregion Operations with PLC_Objects        
    }
}
