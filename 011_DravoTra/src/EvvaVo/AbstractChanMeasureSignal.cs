namespace EvvaVo
{
    // единица измерения - канал
    public class AbstractChanMeasureSignal : AbstractMeasureSignal
    {
        // ============================================================
        // конструктор
        public AbstractChanMeasureSignal(AbstractMeasure measure) :
            base(measure)
        {
        }
    }
}
