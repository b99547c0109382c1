namespace EvvaVo
{
    /// <summary>
    /// Состояние кнопки панели.
    /// </summary>
    /// 
    public struct Key
    {
        /// <summary>
        /// Состояние изменилось.
        /// </summary>
        /// 
        public bool _changed;

        /// <summary>
        /// Кнопка нажата.
        /// </summary>
        /// 
        public bool _pressed;
    }
}
