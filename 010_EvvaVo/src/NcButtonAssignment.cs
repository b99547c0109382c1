namespace EvvaVo
{
    /// <summary>
    /// Типы назначения обязательных кнопок с канального УЧПУ
    /// <para>HAL -> medm_ncchannels.cxx: 250</para>
    /// </summary>
    /// 
    public enum NcButtonAssignment : byte
    {
        /// <summary>
        /// Смысл кнопки пуст - кнопке не назначено никакой функции.
        /// </summary>
        /// 
        Empty = 0,

        /// <summary>
        /// Перейти в режим REF.
        /// </summary>
        /// 
        ModeRef = 1,

        /// <summary>
        /// Перейти в режим JOG.
        /// </summary>
        /// 
        ModeJog = 2,

        /// <summary>
        /// Перейти в режим возврата на контур.
        /// </summary>
        /// 
        ModeRetToContour = 3,

        /// <summary>
        /// Перейти в режим ТОЯ.
        /// </summary>
        /// 
        // ReSharper disable once InconsistentNaming
        ModeStep = 4,

        /// <summary>
        /// Перейти в режим МДИ.
        /// </summary>
        /// 
        // ReSharper disable once InconsistentNaming
        ModeMdi = 5,

        /// <summary>
        /// Перейти в режим AUTO.
        /// </summary>
        /// 
        ModeAuto = 6,

        /// <summary>
        /// Режим перемещения: пошаговый/непрерывный
        /// </summary>
        /// 
        JogKind = 7,

        /// <summary>
        /// Быстрый режим.
        /// </summary>
        /// 
        Prog_1 = 8,

        /// <summary>
        /// Сбросить ошибку.
        /// </summary>
        /// 
        ChanReset = 9,

        /// <summary>
        /// Подтвердить ввод.
        /// </summary>
        /// 
        Start = 10,

        /// <summary>
        /// Деактивировать приводы.
        /// </summary>
        /// 
        Stop = 11,

        /// <summary>
        /// Служит для N-D перемещения,
        /// когда нажата вместе с одной из кнопок
        /// осей и направления вращения шпинделя.
        /// </summary>
        /// 
        Assign_12 = 12,

        /// <summary>
        /// Выбор первой оси.
        /// </summary>
        /// 
        SelectAx_1 = 13,

        /// <summary>
        /// Выбор второй оси.
        /// </summary>
        /// 
        SelectAx_2 = 14,

        /// <summary>
        /// Выбор третьей оси.
        /// </summary>
        /// 
        SelectAx_3 = 15,

        /// <summary>
        /// Выбор четвёртой оси.
        /// </summary>
        /// 
        SelectAx_4 = 16,

        /// <summary>
        /// Выбор пятой оси.
        /// </summary>
        /// 
        SelectAx_5 = 17,

        /// <summary>
        /// Выбор шестой оси.
        /// </summary>
        /// 
        SelectAx_6 = 18,

        /// <summary>
        /// Выбор седьмой оси.
        /// </summary>
        /// 
        SelectAx_7 = 19,

        /// <summary>
        /// Выбор восьмой оси.
        /// </summary>
        /// 
        SelectAx_8 = 20,

        /// <summary>
        /// Выбор девятой оси.
        /// </summary>
        /// 
        SelectAx_9 = 21,

        /// <summary>
        /// Средний режим.
        /// </summary>
        /// 
        Prog_2 = 22,

        /// <summary>
        /// '-'
        /// </summary>
        /// 
        Minus = 23,

        /// <summary>
        /// Быстрый режим.
        /// </summary>
        /// 
        Rapid = 24,

        /// <summary>
        /// '+'
        /// </summary>
        /// 
        Plus = 25,

        /// <summary>
        /// Старт шпинделя
        /// </summary>
        /// 
        SpindleStart = 26,

        /// <summary>
        /// Реверс шпинделя
        /// </summary>
        /// 
        SpindleRev = 27,

        /// <summary>
        /// Стоп шпинделя
        /// </summary>
        /// 
        SpindleStop = 28,

        /// <summary>
        /// Режим оси X'.
        /// </summary>
        /// 
        Prog_3 = 29,

        /// <summary>
        /// Режим оси Y'.
        /// </summary>
        /// 
        Prog_4 = 30,

        /// <summary>
        /// Режим оси P'.
        /// </summary>
        /// 
        Prog_5 = 31,

        /// <summary>
        /// Режим оси Q.
        /// </summary>
        /// 
        Prog_6 = 32,

        /// <summary>
        /// Режим оси R.
        /// </summary>
        /// 
        Prog_7 = 33,

        /// <summary>
        /// Режим оси U.
        /// </summary>
        /// 
        Prog_8 = 34,

        /// <summary>
        /// Режим оси V.
        /// </summary>
        /// 
        Prog_9 = 35,

        /// <summary>
        /// Режим оси W.
        /// </summary>
        /// 
        Prog_10 = 36,

        /// <summary>
        /// Выбор активного канала - пролистывание.
        /// </summary>
        /// 
        ChanAutoReselect = 37,

        /// <summary>
        /// Режим back/restart. Лампочка загорится, если
        /// в режиме AUTO режим комплексного ПРОГОНА.
        /// </summary>
        /// 
        ChanAutoRestart = 38,

        /// <summary>
        /// Режим оси A.
        /// </summary>
        /// 
        Prog_13 = 39,

        /// <summary>
        /// Режим оси C.
        /// </summary>
        /// 
        Prog_14 = 40
    }
}
