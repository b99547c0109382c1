/*
 * Gives access to a graphic motion control and sets its active channel.
 */
using EvvaVo;
using DravoTra;

namespace PCNCUserScreens
{
    public interface IGraphicControl
    {
        GraphicMotionControl GraphicMotionControl { get; }
        void SetGraphActiveChannel(AbstractChannel channel);
    }
}
