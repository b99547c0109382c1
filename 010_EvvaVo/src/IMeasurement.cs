/*
 * Callbacks around a measurement: begin before it, end after it.
 */
namespace EvvaVo
{
    public interface IMeasurement
    {
        void OnBeginMeasurement();
        void OnEndMeasurement();
    }
}
