/*
 * Test selector stored as uint, with implicit values from 0 (None) to 5 (Measure_1).
 */
namespace EvvaVo
{
    public enum TestKinds : uint
    {
        None,
        StepDirMotion,
        StepDirMotionWithReverse,
        SetClearMessages,
        PulseMessages,
        Measure_1,
    }
}
