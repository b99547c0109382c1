using System;

namespace EvvaVo
{
    /// <summary>
    /// Root of the I/O configuration, made up of devices, which in turn hold slots.
    /// </summary>
    public interface IIoConfig : IIoConfigItem, IIoConfigComplex
    {
        IIoConfigHandler IoConfigHandler { get; set; }

        /// <summary>
        /// The delegate is called when configuration data changes.
        /// </summary>
        void SetGuiUpdateHandler(DlgVoid dlg);

        void SetCfgState(CfgState state);
        /// <summary>
        /// Runs a configuration operation and returns the state that results.
        /// </summary>
        CfgState ExecCommand(CfgOpCodes op_code);

        IIoDevice GetDeviceAt(int index);

        // Версия soft PLC, под которую составлена конфигурация
        UInt32 SoftPlcVersion { get; }
        // Состояние конфигурации (CfgState)
        CfgState ConfigState { get; }
        /// Размер требуемой памяти для ConfigState и операций на нем
        UInt32 ConfigSize { get; }

        /// <summary>
        /// Reserved values carried along with the configuration.
        /// </summary>
        UInt32 Reserve1 { get; set; }
        UInt32 Reserve2 { get; set; }
        UInt32 Reserve3 { get; set; }
        UInt32 Reserve4 { get; set; }
    }
}
