using System.Collections.Generic;
using FBComponents;

namespace FBViewer
{
    /// <summary>
    /// Интерфейс для доступа к данным модели
    /// </summary>
    public interface IPLC_Model
    {
        /// <summary>
        /// Уникальный (для всего кода) код модели
        /// </summary>
        ulong UniqueModelCode { get; set; }

        /// <summary>
        /// Переприсвоить уникальный идентификатор моделирования
        /// </summary>
        void UpdateUniqueCode();

        /// <summary>
        /// Получить количество объектов
        /// </summary>
        /// <returns></returns>
        int GetCountObjects();

        /// <summary>
        /// Получить список объектов ПЛК
        /// </summary>
        /// <returns></returns>
        List<SoftPLCObject> GetShortListPlcObjectsModel();

        /// <summary>
        /// Получить список объектов ПЛК
        /// </summary>
        /// <returns></returns>
        List<SoftPLCObject> GetFullListPlcObjectsModel();

        /// <summary>
        /// Получить список регионов
        /// </summary>
        List<Region> GetListRegionModels();

        /// <summary>
        /// Получить список используемых в модели пользовательских блоков
        /// </summary>
        HashSet <ulong>ListUserBlocksIDs { get; }

        /// <summary>
        /// Получить объект из списка объектов
        /// </summary>
        /// <param name="indexObject"></param>
        /// <returns></returns>
        SoftPLCObject GetModelObject(int indexObject);

        /// <summary>
        /// Изменить значение входа\выхода блока
        /// </summary>
        void SetContactValue(int blockID, int levelBlock, int[] parentsIDs, IOType contactType, int contactID, object value);

        /// <summary>
        /// Sets all input and output values of one object at once. Nested objects are addressed by
        /// level and their chain of parent ids.
        /// </summary>
        void SetContactValues(int objectID, int level, int[] parentsIDs, List<object> valueInputs, List<object> valueOutputs);

        /// <summary>
        /// Builds a graph object from serialized bytes starting at dataOffset.
        /// </summary>
        SoftPLCObjectGraph GetPlcObjectFromByte(byte[] data, int dataOffset);

    }
}
