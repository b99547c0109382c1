using EvvaVo;
using FBComponents;
using FBViewer;
using PcNcCommClient;
using SoftPlcLogger;

namespace FBEditor.Plc_Load_Actions
{
    /// <summary>
    /// Обмен моделью ПЛК редактора с ядром: передача, чтение, запуск, пауза, останов, очистка,
    /// состояние, значения объектов для отладки и настройки ПЛК ядра
    /// </summary>
    public interface IPlcModelToKernelHandler
    {
        AbstractCommClient ClientNc { get; set; }
        AbstractServer Server { get; set; }
        IPlcLoggerHandler PlcLogger { get; set; }
        FBComponentManager ComponentManager { get; set; }

        /// <summary>
        /// Модель, с которой работают команды ядра и в которую пишутся значения отладки
        /// </summary>
        ModelStorageHandler PlcModel { get; set; }

        /// <summary>
        /// Разрешено ли писать значения из ядра в PlcModel
        /// </summary>
        bool AllowUpdateModel { get; set; }
        bool AllowUpdateStateModel { get; set; }

        ErrorCodes SendPlcModelToKernel(string fileName);
        ErrorCodes GetPlcModelFromKernel(IPLC_Editor plcEditor);
        ErrorCodes ReloadModelInKernelFromBinFile();
        ErrorCodes PlcModelRun();
        ErrorCodes PlcModelPause();
        ErrorCodes PlcModelStop();
        ErrorCodes PlcModelInKernelClear(bool showMessage);
        ErrorCodes GetPlcModelState(out SoftPlcStates state);
        ErrorCodes GetModelIdInKernel(out ulong modelId);
        int GetFullCountPlcObjectsInKernel();
        string GetInfoText(out SoftPlcStates state);
        bool PlcModelVerify(IPLC_Editor plcEditor);
        ErrorCodes UpdatePlcObjectsData(ModelStorageHandler plcModel);
        ErrorCodes GetKernelPlcSettings(ref KernelPlcSettings settings);
        ErrorCodes SetKernelPlcSettings(KernelPlcSettings settings);
    }
}
