namespace EvvaVo
{
    using System.Xml.Serialization;

    /// <summary>
    /// код операции программируемого логического контроллера
    /// </summary>
    public enum SoftPlcOpCodes
    {
        /// <summary>
        /// Операция SoftPlc зарезервирована
        /// </summary>
        Empty = 0,

        /// <summary>
        /// Тест SoftPlc  (Out: int response; In: int request; )
        /// </summary>
        Test = 13,
        /// <summary>
        /// Сбросить все объекты из модели и закрыть драйверы устройств  (Out: -; In: -; )
        /// </summary>
        ResetAll = 15,
        /// <summary>
        /// Отправить заголовок конфигурации  (Out: -; In: int unused; SoftPlcConfigHeader cfg; )
        /// </summary>
        SendCfgHeader = 16,
        /// <summary>
        /// Получить заголовок конфигурации  (Out: SoftPlcConfigHeader cfg; In: int unused; )
        /// </summary>
        ReceiveCfgHeader = 17,
        /// <summary>
        /// Отправить устройство конфигурации  (Out: -; In: int deviceIndex; plcConfigDevice device; )
        /// </summary>
        SendDevice = 18,
        /// <summary>
        /// Получить устройство конфигурации  (Out: plcConfigDevice device; In: int deviceIndex; )
        /// </summary>
        ReceiveDevice = 19,
        /// <summary>
        /// Отправить слот конфигурации  (Out: -; In: int deviceIndex; int slotIndex; plcConfigSlot slot; )
        /// </summary>
        SendSlot = 20,
        /// <summary>
        /// Получить слот конфигурации  (Out: plcConfigSlot slot; In: int deviceIndex; int slotIndex; )
        /// </summary>
        ReceiveSlot = 21,
        /// <summary>
        /// Получить общее число устройств из памяти для конфигурации  (Out: int count; In: -; )
        /// </summary>
        GetDeviceCount = 22,
        /// <summary>
        /// Получить общее число слотов из памяти для конфигурации  (Out: int count; In: int deviceIndex; )
        /// </summary>
        GetSlotCount = 23,

        /// <summary>
        /// Создать объекты модели  (Out: -; In: -; )
        /// </summary>
        CreatePlcObject = 51,
        /// <summary>
        /// Вернуть объекты в исходное состояние без создания модели  (Out: -; In: -; )
        /// </summary>
        ReturnPlcObject = 52,
        /// <summary>
        /// Очистить модель ПЛК, удалить объекты модели  (Out: -; In: -; )
        /// </summary>
        ClearModel = 53,
        /// <summary>
        /// Запуск процесса выполнения ПЛК-кода  (Out: -; In: -; )
        /// </summary>
        RunPlcObjects = 54,
        /// <summary>
        /// Остановить процесс выполнения ПЛК-кода  (Out: -; In: -; )
        /// </summary>
        StopPlcObjects = 55,
        /// <summary>
        /// Получить число объектов в модели  (Out: int count; In: -; )
        /// </summary>
        GetSoftPlcObjectsCount = 56,
        /// <summary>
        /// Получить состояние ПЛК-модели  (Out: deviceOperState state; In: -; )
        /// </summary>
        GetSoftPlcState = 57,
        /// <summary>
        /// Получить состояние ПЛК-модели  (Out: SoftPlcStates state; In: -; )
        /// </summary>
        GetModelState = 58,
        /// <summary>
        /// Получить текущие значения входов и выходов всех объектов модели  (Out: plcIoValue_t values; In: -; )
        /// </summary>
        GetSoftPlcValues = 59,
        /// <summary>
        /// Установить текущие значения входов/выходов объектов модели  (Out: -; In: plcIoValue_t values; )
        /// </summary>
        SetSoftPlcValues = 60,

        /// <summary>
        /// Получить версию работы ПЛК  (Out: long version; In: -; )
        /// </summary>
        GetVersion = 61,
        /// <summary>
        /// Начать верификацию конфигурации подключённых устройств  (Out: -; In: -; )
        /// </summary>
        StartVerification = 62,
        /// <summary>
        /// Получить настройки ПЛК  (Out: plcSettings settings; In: -; )
        /// </summary>
        GetSettings = 63,
        /// <summary>
        /// Установить настройки ПЛК  (Out: -; In: plcSettings settings; )
        /// </summary>
        SetSettings = 64,
        /// <summary>
        /// Получить идентификатор текущей модели и версию содержимого модели в памяти ПЛК  (Out: long modelId; In: -; )
        /// </summary>
        GetModelId = 65,
        /// <summary>
        /// Задать id модели и версию её содержимого в памяти ПЛК  (Out: -; In: long modelId; )
        /// </summary>
        SetModelId = 66,

        /// <summary>
        /// Сформировать временный файл в памяти контроллера  (Out: long size; In: string filename; byte[] buf; )
        /// </summary>
        CreateTempForTerminal = 67,
        /// <summary>
        /// Записать блок данных в файл в памяти контроллера  (Out: -; In: string filename; long offset; long size; byte[] buf; )
        /// </summary>
        WriteInTempForTerminal = 68,
        /// <summary>
        /// Считать блок данных из файла в памяти контроллера  (Out: -; In: string filename; long offset; long size; byte[] buf; )
        /// </summary>
        ReadFromTempForTerminal = 69,
        /// <summary>
        /// From here on the codes carry no in/out description. Values are explicit and gapped (76
        /// and 84 are not used), so a new code must not reuse a number already taken.
        /// </summary>
        ReturnCreateSizeTempForTerminal = 70,

        GetSoftPlcObjectsWithLevel0Count = 71,
        ReturnPlcObjectModelFromLevel0 = 72,
        SetSoftPlcListUpdate = 73,
        GetSoftPlcValuesUpdate = 74,
        GetSoftPlcObjectsCountForUpdate = 75,
        /// <summary>
        /// Jumps from 75 to 77; the number is part of the exchange with the controller and must
        /// stay as is.
        /// </summary>
        PausePlcObjects = 77,
        GetSoftPlcWorkObjectsCount = 78,
        GetSoftPlcModelInfo = 79,
        GetSoftPlcObjectBlockDescription = 80,
        PrepareReloadSoftPlcModelFromFile = 81,
        SetActiveIOFromDiag = 82,
        SetValueIOFromDiag = 83,
        /// <summary>
        /// Jumps from 83 to 85.
        /// </summary>
        SetEnableActiveForAllIOFromDiag = 85,
        SaveModelToFileAsync = 86,
    }
}
