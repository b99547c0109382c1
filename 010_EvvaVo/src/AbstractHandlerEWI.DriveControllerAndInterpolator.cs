/*
 * Turns numeric event codes from the kernel's drive controller and interpolator into Russian
 * message text, a longer explanation and a set of ErrorHint flags. Each of the two virtual methods
 * switches on ewi.Number, fills all three out parameters, and uses its return value to say whether
 * the number had its own entry (NoError) or fell to the generic fallback (GenericError). The
 * interpolator method can also look up an axis name from ewi.Data and ewi.ChannelNumber through
 * GetProgAxName, and it passes most descriptions to AddFileposDescription by reference. The
 * methods keep no state between calls, so the result depends only on the ewi passed in and on
 * those two helper calls.
 */
namespace EvvaVo
{
    public partial class AbstractHandlerEWI
    {

        /// <summary>
        /// Maps a drive controller event code to text, description and hint flags. The return value
        /// tells whether the code has its own entry, not whether the event is a failure:
        /// informational code 109 also returns NoError. The method does not check that ewi.Number
        /// lies in the range its name mentions. Any number without a case, for example 150 or 400,
        /// goes to the default branch. The method is virtual, so a derived handler can override the
        /// whole mapping.
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_100_299_KernelDriveController(AbstractEWI ewi,
                                 out string text, out string description, out ErrorHint hint)
        {
            // All out parameters must be assigned before any return, and these defaults meet that
            // rule. Every case below then overwrites text, description and hint, so none of these
            // starting values reaches the caller from this method.
            description = "";
            text = ewi.StringData;
            hint = ErrorHint.NoActions;
            // Only the listed numbers get their own wording. ewi.Data is read only by cases 107,
            // 108 and 123, where it is formatted with ToString and placed into the message.
            switch (ewi.Number)
            {
                case 102:
                    text = "Не удалось получить набор машинных параметров.";
                    description = "Файл машинных параметров не найден, повреждён или несовместим с текущей версией ядра системы.";
                    // Hint values are combined with bitwise OR, so one message can carry several
                    // flags at once. Here it carries four: SendMsg, CorrMp, KernRst and
                    // LoadParams. The consumer has to test each flag on its own rather than
                    // compare the hint for equality.
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.LoadParams;
                    break;
                case 104:
                    text = "Не удалось получить указатель на DeviceHandler.";
                    description = "Приводы работать не будут.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                // Codes 106 and 120 give identical text, description and hint. A consumer that
                // sees only these outputs cannot tell the two apart, and only ewi.Number still
                // separates them.
                case 106:
                    text = "Ошибка инициализации OmronF7-устройств.";
                    description = "Работа OmronF7-приводов невозможна.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 107:
                    // ewi.Data is read as the drive index and spliced into the sentence before the
                    // closing period. For example, Data equal to 3 makes the text end with the
                    // index 3 followed by a period. Case 108 builds its text the same way.
                    text = "Не удалось получить указатель на DriveMachParam_t для привода с индексом " + ewi.Data.ToString() + ".";
                    description = "Ошибка инициализации привода.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 108:
                    text = "Не удалось инициализировать привод с индексом " + ewi.Data.ToString() + ".";
                    description = "Ошибка инициализации привода.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                // Informational entry. The hint is NoActions and the method still returns NoError,
                // the same result as a real failure that has its own entry. Callers therefore
                // cannot use the return value to judge severity.
                case 109:
                    text = "DriveController инициализирован.";
                    description = "Информационное сообщение при нормальной работе системы.";
                    hint = ErrorHint.NoActions;
                    break;
                case 119:
                    text = "Ошибка инициализации UCSNET-устройств.";
                    description = "Работа UCSNet-приводов невозможна.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 120:
                    text = "Ошибка инициализации OmronF7-устройств.";
                    description = "Работа OmronF7-приводов невозможна.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 121:
                    text = "Не удалось получить набор машинных параметров портов.";
                    description = "Приводы работать не будут.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 122:
                    text = "Не удалось установить начальные параметры (в т.ч. командное положение) приводов.";
                    description = "Приводы работать не будут.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 123:
                    text = "Приводы не готовы.";
                    // Here ewi.Data is read as the configured wait time and goes into the
                    // description rather than the text. For example, a value of 5 ends the
                    // description with 5 followed by the word for seconds.
                    description = "В машинных параметрах задано слишком малое время ожидания готовности приводов, " +
                                      "либо приводы не вышли за указанное время в состояние готовности. Установленное значение " + ewi.Data.ToString() + " секунд.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                // Fallback for numbers with no case. The text becomes the generic error prefix
                // plus the number, so 150 yields the prefix followed by 150. The description says
                // there is no description, and the hint is SendMsg alone.
                default:
                    text = "Ошибка № " + ewi.Number.ToString();
                    description = "Нет описания.";
                    hint = ErrorHint.SendMsg;
                    // Returning here skips the final NoError return, so GenericError is the only
                    // sign that these strings are generic. The out values are still fully set and
                    // can be shown as they are.
                    return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Maps an interpolator event code to text, description and hint. Most cases pass the
        /// description to AddFileposDescription; codes 323 through 329 do not, so their description
        /// stays exactly as written here. As in the drive controller method, the range in the name
        /// is not checked, and NoError only means that the number has its own entry.
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_300_499_KernelInterpolator(AbstractEWI ewi,
                                 out string text, out string description, out ErrorHint hint)
        {
            description = "";
            text = ewi.StringData;
            // axname gets a value before it is passed as an out argument. Its content is used only
            // in the branches where GetProgAxName returns true.
            string axname = "";
            hint = ErrorHint.NoActions;

            // Every case, the default included, assigns text, description and hint. The StringData
            // default above is therefore always replaced before the method returns.
            switch (ewi.Number)
            {
                case 306:
                    text = "Выход за левый предел допустимых перемещений оси ";
                    description = "На этапе интерполяции обнаружена конечная точка кадра, выходящая за левый предел допустимых перемещений оси ";
                    // ewi.Data and ewi.ChannelNumber are handed to GetProgAxName to get an axis
                    // name. When it returns false, text and description keep their base wording,
                    // which ends with the word for axis and no name after it.
                    if (GetProgAxName(ewi.Data, ewi.ChannelNumber, out axname))
                    {
                        // Worked example: with a name found, text becomes the base string, then a
                        // space, then the name. The description is extended the same way and is
                        // closed with a period on the next step.
                        text = text + " " + axname;
                        description = description + " " + axname;
                    }
                    // The period is added before AddFileposDescription is called. The string that
                    // call receives is already a complete sentence, whether or not an axis name
                    // was found.
                    description = description + ".";
                    // description is passed by ref. Whatever AddFileposDescription leaves in it is
                    // what the caller gets back through the out parameter.
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.RstNcPrg | ErrorHint.CheckZeroTbl;
                    break;
                case 307:
                    text = "Выход за правый предел допустимых перемещений оси ";
                    description = "На этапе интерполяции обнаружена конечная точка кадра, выходящая за правый предел допустимых перемещений оси ";
                    if (GetProgAxName(ewi.Data, ewi.ChannelNumber, out axname))
                    {
                        text = text + " " + axname;
                        description = description + " " + axname;
                    }
                    // Unlike 306, the right-limit message also states that an emergency stop of
                    // the channel is under way. Both cases share the same five hint flags.
                    description = description + ". Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.RstNcPrg | ErrorHint.CheckZeroTbl;
                    break;

                // Code 309 does no axis lookup. Its hint drops CorrPrg and CorrMp but adds SendMsg
                // and KernRst to ChanRst, RstNcPrg and CheckZeroTbl.
                case 309:
                    text = "Нулевая команда в потоке интерполяции.";
                    description = "Внутренняя ошибка интерполятора. Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.KernRst | ErrorHint.RstNcPrg | ErrorHint.CheckZeroTbl;
                    break;

                // For 316 and 317 the axis name goes only into the description, while text stays
                // the generic program-error message. A display that shows only text will not name
                // the axis.
                case 316:
                    text = "Ошибка УП.";
                    description = "На этапе интерполяции рассчитано движение, выходящее за левый предел допустимых перемещений оси ";
                    if (GetProgAxName(ewi.Data, ewi.ChannelNumber, out axname))
                    {
                        description = description + " " + axname;
                    }
                    description = description + ". Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.RstNcPrg | ErrorHint.CheckZeroTbl;
                    break;
                case 317:
                    text = "Ошибка УП.";
                    description = "На этапе интерполяции рассчитано движение, выходящее за правый предел допустимых перемещений оси ";
                    if (GetProgAxName(ewi.Data, ewi.ChannelNumber, out axname))
                    {
                        description = description + " " + axname;
                    }
                    description = description + ". Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.RstNcPrg | ErrorHint.CheckZeroTbl;
                    break;
                // Code 318 covers a NURBS calculation failure. It adds SendMsg but no CorrMp or
                // CheckZeroTbl, unlike the limit cases above it.
                case 318:
                    text = "Ошибка УП.";
                    description = "Ошибка при расчёте NURBS. Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                // Code 320 states in its description that it is found at the translation stage.
                // Its hint has no ChanRst flag, only CorrMp, KernRst and RstNcPrg.
                case 320:
                    text = "Некорректная попытка использования внешнего интерполятора.";
                    description = "В машинных параметрах канала не разрешено использование внешнего интерполятора. Ошибка обнаружена на этапе трансляции.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.RstNcPrg;
                    break;
                case 321:
                    text = "Ошибка при трансляции.";
                    description = "Внутренняя ошибка. Требуется перезапустить ядро.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.KernRst | ErrorHint.RstNcPrg;
                    break;
                case 322:
                    text = "Некорректная команда движения.";
                    description = "Ошибка при верификации команды движения на входе интерполятора. Нулевая подача в команде движения.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                // Codes 323 to 329 cover thread creation, drive parameter, interpolation step and
                // kinematics failures. This method does not call AddFileposDescription for any of
                // them.
                case 323:
                    text = "Внутренняя ошибка ядра.";
                    description = "Не удалось создать поток (MacroInterpolatorThread). Работа невозможна.";
                    hint = ErrorHint.KernRst;
                    break;
                case 324:
                    text = "Внутренняя ошибка ядра.";
                    description = "Не удалось создать поток (TranslateThread). Работа невозможна.";
                    hint = ErrorHint.KernRst;
                    break;
                // Code 325 is the only one in this group whose hint combines CorrMp with KernRst
                // and nothing else.
                case 325:
                    text = "Ошибочные параметры привода.";
                    description = "Разрешение датчиков положения и скорости привода или предельные значения не установлены.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;
                case 326:
                    text = "Нулевой шаг интерполяции.";
                    description = "При расчете шага дробления кадра получено нулевое значение.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;
                case 327:
                    text = "Ошибки в конфигурации кинематической схемы.";
                    description = "В конфигурации кинематической схемы есть ошибки (могут быть не заданы нужные номера осей).";
                    hint = ErrorHint.ChkKin | ErrorHint.KernRst;
                    break;
                // Codes 328 and 329 both add SendMsg and ChkKin to KernRst. For 329, the text and
                // the description are the same sentence.
                case 328:
                    text = "Не удалось рассчитать углы ориентации.";
                    description = "На основе заданной конфигурации позиций осей не удалось вычислить углы Эйлера.";
                    hint = ErrorHint.SendMsg | ErrorHint.ChkKin | ErrorHint.KernRst;
                    break;
                case 329:
                    text = "Ошибка в обобщенном алгоритме решения обратной задачи.";
                    description = "Ошибка в обобщенном алгоритме решения обратной задачи.";
                    hint = ErrorHint.SendMsg | ErrorHint.ChkKin | ErrorHint.KernRst;
                    break;
                case 332:
                    text = "Ошибка интерполяции.";
                    description = "Возникла проблема во время интерполяции контура. Выполняется аварийный останов канала";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                // Code 333 points at kinematics rather than the program: its hint uses ChkKin in
                // place of CorrPrg, alongside ChanRst and RstNcPrg.
                case 333:
                    text = "Ошибка интерполяции (конфигурация осей).";
                    description = "Не все оси кадра сконфигурированы в кинематике. Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.ChkKin | ErrorHint.RstNcPrg;
                    break;
                case 334:
                    text = "Ошибка интерполяции (нужные объекты канала не созданы).";
                    description = "Обнаружен нулевой указатель на запрашиваемый объект. Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 335:
                    text = "Ошибка интерполяции (запись в буфер).";
                    description = "Не удалось добавить микрокоманду в буфер. Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 336:
                    text = "Ошибка интерполяции (не удалось рассчитать сплайн).";
                    description = "Расчет приращения для сплайна занял слишком много итераций. Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                // Code 337 carries the widest hint set among the dedicated entries: ChanRst,
                // CorrPrg, CorrMp, ChkKin and RstNcPrg. The message blames the current axis and
                // kinematics settings as well as the program.
                case 337:
                    text = "Заданное движение не может быть выполнено.";
                    description = "При текущих настройках осей и кинематики заданное движение невыполнимо (нарушение пределов). Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.CorrMp | ErrorHint.ChkKin | ErrorHint.RstNcPrg;
                    break;
                case 338:
                    text = "Ошибка подготовки сплайна.";
                    description = "Подготовка команды сплайн-интерполяции завершилась ошибкой. Выполняется аварийный останов канала.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                // Entries 339 to 341 spell out B-spline rules in the message itself. With degree
                // SD=3, a knot multiplicity above 3 is rejected, and at least 4 points, that is 3
                // blocks, are required.
                case 339:
                    text = "Движение или ориентация в пропускаемом кадре B-сплайна.";
                    description = "Для последнего кадра B-сплайна (а также первого при SD=3) запрещено программирование ориентации и осей, не участвующих в сплайновой интерполяции.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 340:
                    text = "Недопустимая кратность узла B-сплайна.";
                    description = "Кратность узла не может превышать степень кривой (например, для кривой степени SD=3 кратность более 3-х является ошибкой).";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 341:
                    text = "Недостаточно точек для построения B-сплайна.";
                    description = "Минимальное количество точек для построения B-сплайна на единицу больше степени кривой (например, для SD=3 нужны 4 точки и, соответственно, 3 кадра).";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                // Cases 342 to 357 share the hint ChanRst, CorrPrg and RstNcPrg, except 346, which
                // gives ChanRst and KernRst instead.
                case 342:
                    text = "Переключение режима компенсации радиуса запрещено.";
                    description = "Новый режим компенсации радиуса можно активировать только после выхода из предыдущего.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 343:
                    text = "Недопустимый кадр входа или выхода для коррекции радиуса.";
                    description = "Кадр входа на контур и выхода из контура коррекции радиуса должен быть линейным.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 344:
                    text = "Превышение предельного угла между инструментом и нормалью поверхности.";
                    // Several descriptions from here on contain embedded newline characters. A
                    // consumer that shows them has to allow multi-line text.
                    description = "В ходе коррекции радиуса инструмент принял ориентацию с закритическим углом\n(т.е. оказался под поверхностью с заданной нормалью).";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 345:
                    text = "Ошибка подготовки контура в режиме 3D коррекции.";
                    description = "В ходе подготовки контура произошла ошибка.\nВозможная причина: в программе слишком много команд ориентации вставлено между двумя командами перемещения.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 346:
                    text = "Ошибка при вставке кадра обхода угла.";
                    description = "В режиме 3D коррекции произошла ошибка при вставке в буфер кадра обхода угла.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.KernRst;
                    break;
                case 347:
                    text = "3D коррекция при выключенной трансформации ориентации (TRAFOFF).";
                    description = "Текущая кинематическая схема поддерживает трансформацию ориентации.\nВ этом случае только при включенной трансформации (TRAORI) можно использовать 3D коррекцию контура.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 348:
                    text = "Инструмент коллинеарен касательной к контуру.";
                    description = "В режиме периферийной 3D коррекции вектор ориентации инструмента не может быть коллинеарен касательной к контуру.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 349:
                    text = "Нормали смежных кадров антипараллельны.";
                    description = "В режиме 3D коррекции запрещен поворот нормали поверхности на 180 градусов в точке соединения кадров.\nВ этом случае путь инструмента геометрически не определен.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 350:
                    text = "Касательные смежных кадров антипараллельны.";
                    description = "В режиме 3D коррекции запрещен поворот касательной к контуру на 180 градусов в точке соединения кадров.\nВ этом случае путь инструмента геометрически не определен.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 351:
                    text = "Заданная нормаль поверхности не перпендикулярна касательной к контуру.";
                    description = "В режиме 3D коррекции выявлено недопустимо большое отклонение заданной нормали от перпендикуляра к касательной.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 352:
                    text = "Нарушение топологических ограничений.";
                    description = "В режиме 3D коррекции выявлено скачкообразное изменение ориентации поверхностей на границе смежных кадров.\nТип угла (внешний или внутренний) не определяется. Следует проверить заданные в программе нормали.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 353:
                    text = "Заданное значение параметра лежит за пределами области определения кривой.";
                    description = "В ходе расчетов задано значение параметра, находящееся вне границ области определения.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 354:
                    text = "Пересечение для внутреннего угла не найдено.";
                    description = "Режим 3D коррекции: невозможно определить точку пересечения кривых при расчете обхода внутреннего угла.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 355:
                    text = "Кадр слишком короткий для компенсации радиуса инструмента.";
                    description = "Режим 3D коррекции: кадр, образующий два внутренних угла, слишком короткий для требуемого сокращения с обоих концов.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 356:
                    text = "Ошибка обработки внутреннего угла.";
                    description = "Режим 3D коррекции: ошибка обработки внутреннего угла.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                case 357:
                    text = "Указанная базовая ориентация запрещена.";
                    description = "Кинематика не позволяет использовать текущую базовую ориентацию при программировании ориентации в обобщенных координатах.";
                    AddFileposDescription(ewi, ref description);
                    hint = ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    break;
                // Fallback for interpolator numbers with no case. Unlike the drive controller
                // fallback, its hint also includes ChanRst, CorrPrg and RstNcPrg, and it does not
                // call AddFileposDescription.
                default:
                    text = "Ошибка № " + ewi.Number.ToString();
                    description = "Нет описания.";
                    hint = ErrorHint.SendMsg | ErrorHint.ChanRst | ErrorHint.CorrPrg | ErrorHint.RstNcPrg;
                    // Early GenericError return that skips the NoError at the end. The return
                    // value is the only thing that tells a caller this generic text apart from a
                    // described code.
                    return ErrorCodes.GenericError;
            }
            // Reached only through a break in one of the listed cases, so NoError means a
            // dedicated entry was applied.
            return ErrorCodes.NoError;
        }
    }
}
