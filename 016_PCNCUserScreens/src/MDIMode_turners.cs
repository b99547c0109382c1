namespace PCNCUserScreens
{
    /// <summary>
    /// Стандартный вид режима ручного ввода: позиции осей и шпиндель сверху, ввод кадров или
    /// программа снизу, как в виде MDIMode_GOST.
    /// </summary>
    public class MDIMode_turners : MDIMode_GOST
    {
    }
}
