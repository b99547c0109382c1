using System;

namespace EvvaVo
{
    /// <summary>
    /// Interface for communication with NC panel.
    /// </summary>
    /// 
    public interface INcPanel
    {
        /// <summary>
        /// Raised by the panel to signal it has exited; subscribers are expected to treat the panel
        /// as gone and not call Update methods on it afterwards.
        /// </summary>
        event EventHandler<EventArgs> OnExit;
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
        /// Обновить кнопку.
        /// </summary>
        /// <param name="key_index">Индекс кнопки.</param>
        /// <param name="down_counter">Counter of key down.</param>
        /// <param name="up_counter">Counter of key up.</param>
        /// <param name="key_state">Состояние кнопки.</param>
        /// <param name="assignment">Смысл кнопки.</param>
        /// <param name="version">Версия.</param>
        /// 
        void UpdateNcKey(ushort key_index, UInt64 down_counter, UInt64 up_counter, KeyStateFlags key_state, NcButtonAssignment assignment, int version);

        /// <summary>
        /// Обновить тумблер.
        /// </summary>
        /// <param name="index">Индекс.</param>
        /// <param name="value">Значение.</param>
        /// <param name="max_value">Максимальное значение от 0 до N.</param>
        /// <param name="assignment">Смысл тумблера.</param>
        /// <param name="version">ВАерсия.</param>
        /// 
        void UpdateNcSelector(byte index, UInt64 value, UInt64 max_value, NcSelectorAssignment assignment, int version);

        /// <summary>
        /// Обновить маховик.
        /// </summary>
        /// <param name="index">Индекс.</param>
        /// <param name="value">Значение.</param>
        /// <param name="old_value">Предыдущее значение.</param>
        /// <param name="assignment">Смысл.</param>
        /// <param name="chan_index">Индекс канала.</param>
        /// <param name="ax_index">Индекс оси.</param>
        /// <param name="ratio">Коэффициент.</param>
        /// <param name="version">Версия.</param>
        /// 
        void UpdateNcHandWheel(byte index, int value, int old_value, NcAxAssignment assignment, int chan_index, int ax_index, int ratio, int version);
    }
}
