/*
 * Declares SoftPlc model operations: copying it between a file path and the kernel, run, pause,
 * stop and clear control, and state and object-count queries.
 */
namespace EvvaVo
{
    public interface ISimpleSoftPlcHandler
    {
        ErrorCodes ReadPlcModelFromKernel(string path);

        ErrorCodes SendPlcModelToKernel(string path);

        ErrorCodes ReloadModelInKernelFromBinFile();

        ErrorCodes PlcModelRun();

        ErrorCodes PlcModelPause();

        ErrorCodes PlcModelStop();

        ErrorCodes PlcModelClear();

        ErrorCodes GetPlcModelState(out SoftPlcStates state);

        ErrorCodes GetPlcObjectsCount(bool fullCount, out uint count);
    }
}
