/*
 * Swaps the values of two variables passed by reference.
 */
namespace EvvaVo
{
    public sealed class SimpleUtilities
    {
        public static void Swap<T>(ref T obj1, ref T obj2)
        {
            T tmp = obj1;
            obj1 = obj2;
            obj2 = tmp;
        }
    }
}
