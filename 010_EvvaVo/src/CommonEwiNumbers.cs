namespace EvvaVo
{
    /// <summary>
    /// Номера EWI, общие для ядра, интерпретатора ISO и ПЛК (AbstractHandlerEWI).
    /// </summary>
    public enum CommonEwiNumbers
    {
        /// <summary>
        /// These numbers are shared with the kernel, the ISO interpreter and the PLC, so they must
        /// not be renumbered. Names prefixed Iso and Plc hold the 100000-range numbers.
        /// </summary>
        KernelToolsError = 2470,
        KernelGetToolTableFileFullPathError = 2487,
        KernelToolTableFileLoadError = 2488,
        FeedrateMustBeNonzero = 2500,
        FeedrateMustBePositive = 2501,
        IsoErrorCodes_WriteToOutBuffer = 100502,
        IsoErrorCodes_NullPrc = 100504,
        IsoErrorCodes_NullPreprocessor = 100505,
        IsoErrorCodes_SYSVAR_FAILED = 100507,
        IsoErrorCodes_NullPreprocessorPipe = 100509,
        IsoErrorCodes_WrongMode = 100513,
        IsoErrorCodes_WrongLathOrientNum = 100514,
        PlcErr_M_RuntimeSystemError = 100815,
    }
}
