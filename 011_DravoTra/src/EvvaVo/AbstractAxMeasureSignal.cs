namespace EvvaVo
{
    // единица измерения - ось
    public class AbstractAxMeasureSignal : AbstractMeasureSignal
    {
        // ============================================================
        // конструктор
        public AbstractAxMeasureSignal(AbstractMeasure measure):
            base(measure)
        {
        }
    }
}
