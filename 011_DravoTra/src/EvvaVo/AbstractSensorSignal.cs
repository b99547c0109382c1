/*
 * Declares a sensor signal subclass that only passes its owning measurement to
 * AbstractMeasureSignal.
 */
namespace EvvaVo
{
    public class AbstractSensorSignal : AbstractMeasureSignal
    {
        // ============================================================
        // конструктор
        public AbstractSensorSignal(AbstractMeasure measure) :
            base(measure)
        {
        }
    }
}
