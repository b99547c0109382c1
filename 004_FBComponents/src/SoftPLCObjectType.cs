namespace FBComponents

{
    // Тип объекта ПЛК, который управляет физикой входа/выхода
    public enum SoftPLCObjectType
    {
        // Пустой блок (заглушка) - не нужно отображать
        EMPTY = 0,
        // Отрезок связи
        CONNECT = 1,    
        // Входной физический сигнал
        IN = 2,
        // Выходной физический сигнал
        OUT = 3,
        // Функциональные блоки
        AND = 4,
        OR = 5,
        NOT = 6,
        ADD = 7,
        SUB = 8,
        MUL = 9,
        DIV = 10,
        COUNTER = 11,
        TIMER = 12,
        RS = 13,
        D = 14,
        COMPARE = 15,
        TRUETIMER = 16,
        MULTIPLEXER = 17,
        IN_SYNCH = 18,
        OUT_SYNCH = 19,
        SR = 20,
        XOR = 21,
        SHL = 22,
        SHR = 23,
        MAX = 24,
        MIN = 25,
        R_TRIG = 26,
        F_TRIG = 27,
        PACK = 28,
        UNPACK = 29,
        BLINK = 30,
        COUNTER_ROUND = 31,
        ABS = 32,
        DOUBLE_TO_INT = 33,

        // Моушн-блок
        CDRIVE = 100,

        // Пользовательский блок (основа)
        USER_BLOCK = 1000,

        // Пользовательский блок из библиотеки
        USER_BLOCK_LIBRARY = 1100,

        // Область
        REGION = 1200,
    }

    // Тип источника ввода-вывода
    public enum IoKind : uint
    {
        // Нет устройства
        Empty = 0,

        // Общие данные ПЛК
        CommonPlcMemory = 2,

        // Порт параллельных выходов
        LPT_Port = 3,
    }

    public enum TypeValue : uint
    {
        [System.ComponentModel.Description("Неопределенный")] None = 0,

        [System.ComponentModel.Description("Битовый")] Bit = 1,

        /// <summary>
        /// Bool is hidden from property grids and has no display description.
        /// </summary>
        [System.ComponentModel.Browsable(false)] Bool = 2,

        [System.ComponentModel.Description("Аналоговый")] Analog = 3,
        
        [System.ComponentModel.Description("Цифровой")] Digital = 4,
    }

    //Вид сигнала
    public enum TypeShowValue : uint
    {
        None = 0,
       
        ShowOnContacts = 1, //Сигнал отображается на контактах

        ShowOnConnections = 2 //Сигнал отображается на связях
    };
}
