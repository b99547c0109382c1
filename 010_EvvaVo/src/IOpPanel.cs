namespace EvvaVo
{
    /// <summary>
    /// Interface for communication with operator panel.
    /// </summary>
    /// 
    public interface IOpPanel
    {
        /// <summary>
        /// Server
        /// </summary>
        /// 
        AbstractServer Server { get; }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        /// 
        NcPanelKind Kind { get; }

        /// <summary>
        /// Разрешено одновременное нажатие нескольких кнопок.
        /// </summary>
        /// 
        bool CanMultiClick { get; set; }

        /// <summary>
        /// Инициализация панели.
        /// </summary>
        /// <param name="server"></param>
        /// <returns></returns>
        /// 
        ErrorCodes Init(AbstractServer server);

        /// <summary>
        /// Показать панель
        /// </summary>
        void ShowPanel();

        /// <summary>
        /// Спрятать панель
        /// </summary>
        void HidePanel();

        /// <summary>
        /// Уничтожить панель.
        /// </summary>
        /// 
        void Destroy();

        /// <summary>
        /// Обновить кнопку станка.
        /// </summary>
        /// <param name="mkey_index">Индекс кнопки.</param>
        /// <param name="text_index">Индекс текста.</param>
        /// <param name="image_index">Индекс изображения.</param>
        /// <param name="key_state">Состояние кнопки.</param>
        /// <param name="version">Версия.</param>
        /// 
        void UpdateMKey(byte mkey_index, byte text_index, byte image_index, KeyStateFlags key_state, int version);

        /// <summary>
        /// Обновить функциональную кнопку.
        /// </summary>
        /// <param name="fkey_index">Индекс кнопки.</param>
        /// <param name="down_counter">Counter of key down.</param>
        /// <param name="up_counter">Counter of key up.</param>
        /// <param name="key_state">Состояние кнопки.</param>
        /// <param name="version">Версия.</param>
        /// 
        void UpdateFKey(ushort fkey_index, ulong down_counter, ulong up_counter, KeyStateFlags key_state, int version);

        /// <summary>
        /// Обновить информационную строку.
        /// </summary>
        /// <param name="text_index">Индекс текста.</param>
        /// <param name="image_index">Индекс изображения.</param>
        /// <param name="version">Версия.</param>
        /// 
        void UpdateInfoString(byte text_index, byte image_index, int version);

        /// <summary>
        /// Обновить софт-кнопку.
        /// </summary>
        /// <param name="skey_index">Индекс кнопки.</param>
        /// <param name="text_index">Индекс текста.</param>
        /// <param name="image_index">Индекс изображения.</param>
        /// <param name="key_state">Состояние кнопки.</param>
        /// <param name="version">Версия.</param>
        /// 
        void UpdateSKey(byte skey_index, byte text_index, byte image_index, KeyStateFlags key_state, int version);
    }
}
