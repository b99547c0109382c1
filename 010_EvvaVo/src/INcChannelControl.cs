/*
 * An INcControl that also exposes the channel it currently works with.
 */
namespace EvvaVo
{
    public interface INcChannelControl : INcControl
    {
        AbstractChannel ActiveChannel { get; set;}
    }
}
