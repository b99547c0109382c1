/*
 * Builds the operator-facing message for one kernel port-manager event, inside the partial
 * AbstractHandlerEWI class. It turns the event number carried by an AbstractEWI into a Russian
 * text, a longer description and a set of ErrorHint flags naming suggested actions. A single
 * switch on ewi.Number picks fixed wording for each case. Many cases splice ewi.Data into the text
 * and then build the description from that finished text, so both strings carry the same value.
 * Cases 1380 and 1381 pass the text through AddStartupDescription before the description is
 * copied. Numbers without a case get a generic message and a GenericError result, while every
 * matched number returns NoError.
 */
namespace EvvaVo
{
    public partial class AbstractHandlerEWI
    {
        
        /// <summary>
        /// Describes one event from the port-manager number group. The return value tells the
        /// caller whether the number was recognised: NoError for any listed case, GenericError for
        /// the rest. The three out values are filled on both paths, so a caller can display them
        /// whatever the result. The outputs depend on ewi.Number and ewi.Data, and for 1380/1381
        /// also on what AddStartupDescription does to the text. Being virtual, a derived handler
        /// can override it to replace or extend the wording for this group.
        /// </summary>
        public virtual ErrorCodes GetEwiDescription_1300_1499_KernelPortManager(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)
        {
            description = "";
            text = ewi.StringData;
            // Cases that never assign hint (1305, 1355, 1357, 1359, 1369, 1377, 1379 and 1389)
            // return with NoActions, so no suggested action is shown for them.
            hint = ErrorHint.NoActions;
            // Only Number chooses the branch. Numbers with no case go to default: anything below
            // 1300, the gaps 1306–1312, 1330–1339 and 1382–1388, and everything from 1400 upward.
            switch (ewi.Number)
            {
                // Cases 1300–1305 cover creating the driver manager and the SERCOS handler,
                // checking devices, and virtual devices. Hints are flag sets joined with bitwise
                // OR; here both SendMsg and KernRst are set, so a consumer that tests flags one at
                // a time sees both.
                case 1300:
                    text = "Ошибка создания менеджера драйверов. Взаимодействие со сторонними устройствами невозможно.";
                    description = "Внутренняя ошибка.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // 1301 and 1302 produce identical text, description and hint, so a caller can tell
                // them apart only by ewi.Number.
                case 1301:
                    text = "Ошибка создания обработчика SERCOS. Взаимодействие с SERCOS-устройствами невозможно.";
                    description = "Типичная причина – отсутствие или неисправность SERCOS-устройств и (или) SERCOS-адаптеров.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                case 1302:
                    text = "Ошибка создания обработчика SERCOS. Взаимодействие с SERCOS-устройствами невозможно.";
                    description = "Типичная причина – отсутствие или неисправность SERCOS-устройств и (или) SERCOS-адаптеров.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                case 1303:
                    text = "Скорее всего, не удалось запустить драйвер уровня ядра ОС, или в компьютере нет SERCANS-а.";
                    description = "Типичная причина – отсутствие или неисправность SERCOS-адаптеров.";
                    hint = ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // 1304 is the only case in the switch that sets SyncKernFw.
                case 1304:
                    text = "Не удалось осуществить проверку устройств.";
                    description = "Внутренняя ошибка. Необходимо перезапустить ядро, а если проблема повторится - реинсталлировать.";
                    hint = ErrorHint.KernRst | ErrorHint.SyncKernFw;
                    break;

                // 1305 fills both strings with fixed wording and keeps the NoActions hint set
                // before the switch.
                case 1305:
                    text = "Виртуальные устройства не будут работать.";
                    description = "Не удалось создать виртуальные устройства.";
                    break;

                // From 1313 the SERCOS cases deal with passing drive and sensor data to the driver
                // and recognising drives. 1313 itself uses no Data and has fixed text.
                case 1313:
                    text = "Не удалось передать данные SERCOS устройства в драйвер. Взаимодействие с SERCOS-устройствами невозможно.";
                    description = "Типичная причина – неисправность SERCOS-устройств и (или) SERCOS-адаптеров.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // 1314 copies the finished text into description unchanged, so both outputs are
                // the same string.
                case 1314:
                    text = "Ошибка определения соединений привода SERCOS III. Неправильные настройки SERCANS-а.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // In 1315–1318, Data identifies the drive; it is formatted with ToString and
                // followed by a period, and then the description appends one more sentence.
                // Example: for Number 1315, with Data whose ToString() yields 7, text is
                // "...привода SERCOS II 7." and description is that text followed by " Приводы
                // SERCOS II не будут работать.".
                case 1315:
                    text = "Не удалось установить адреса циклических данных для привода SERCOS II " + ewi.Data.ToString() + ".";
                    description = text + " Приводы SERCOS II не будут работать.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // Same pattern as 1315, but the wording reports that the sensor resolution for the
                // SERCOS II drive could not be obtained.
                case 1316:
                    text = "Не удалось получить дискретность датчика для привода SERCOS II " + ewi.Data.ToString() + ".";
                    description = text + " Приводы SERCOS II не будут работать.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // Same shape as 1315, with the text and the appended sentence naming SERCOS III
                // instead of SERCOS II.
                case 1317:
                    text = "Не удалось установить адреса циклических данных для привода SERCOS III " + ewi.Data.ToString() + ".";
                    description = text + " Приводы SERCOS III не будут работать.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // Same shape as 1316, with SERCOS III in both the text and the appended sentence.
                case 1318:
                    text = "Не удалось получить дискретность датчика для привода SERCOS III " + ewi.Data.ToString() + ".";
                    description = text + " Приводы SERCOS III не будут работать.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // In 1319 the description is a plain copy of the text, with no extra sentence,
                // unlike 1315–1318.
                case 1319:
                    text = "Не удалось установить параметры циклического обмена SERCOS для привода номер " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // Cases 1320–1325 all concern a sensor identified by Data and carry only SendMsg,
                // unlike the SERCOS drive cases above, which also set CorrMp, KernRst and
                // CheckNetwork. In 1320 and 1325, Data sits mid-sentence, before the closing words
                // about the driver.
                case 1320:
                    text = "Не удалось получить описание датчика номер " + ewi.Data.ToString() + " из драйвера.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1321:
                    text = "Не найдено устройство для датчика номер " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1322:
                    text = "Недопустимое смещение адреса датчика номер " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1323:
                    text = "Нулевая длина данных датчика номер " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1324:
                    text = "Недопустимая длина данных датчика номер " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1325:
                    text = "Не удалось записать описание датчика номер " + ewi.Data.ToString() + " в драйвер.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                // 1326, 1327, 1342 and 1362 form one family: a drive type is declared in МП but
                // the adapter number is 0. None of them use Data.
                case 1326:
                    text = "В МП заявлен хотя бы один привод SERCOS II, но номер адаптера равен 0.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1327:
                    text = "В МП заявлен хотя бы один привод SERCOS III, но номер адаптера равен 0.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                // In 1328 and 1329 the description adds that the addresses in МП may be wrong, and
                // the hint is CorrMp | KernRst without SendMsg.
                case 1328:
                    text = "Не все приводы SERCOS II распознаны.";
                    description = text + " Возможно, в МП указаны неверные адреса.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;

                case 1329:
                    text = "Не все приводы SERCOS III распознаны.";
                    description = text + " Возможно, в МП указаны неверные адреса.";
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst;
                    break;

                // Cases 1340–1359 cover the EtherCAT-SOEM subsystem. 1340 and 1341 are the only
                // cases in the switch that set CorrPlc, and 1340's description also tells the user
                // to check the SoftPLC configuration.
                case 1340:
                    text = "Ошибка проверки EtherCAT-SOEM устройств. Взаимодействие с EtherCAT-SOEM устройствами невозможно.";
                    description = text + " Проверьте конфигурацию машинных параметров и конфигурацию SoftPLC.";
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc;
                    break;

                case 1341:
                    text = "Ошибка создания обработчика EtherCAT-SOEM. Взаимодействие с EtherCAT-SOEM устройствами невозможно.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrPlc | ErrorHint.CheckNetwork;
                    break;

                case 1342:
                    text = "В МП заявлен хотя бы один привод EtherCAT, но номер адаптера равен 0.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                // Here Data is reported as the error code returned when the EtherCAT subsystem was
                // initialised.
                case 1343:
                    text = "Не удалось инициализировать подсистему EtherCAT. Код ошибки " + ewi.Data.ToString();
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                // In 1344 and 1346, Data is the adapter number taken from МП and is shown in
                // parentheses in the middle of the sentence.
                case 1344:
                    text = "Сетевой адаптер с указанным в МП номером (" + ewi.Data.ToString() + ") не может использоваться для работы с EtherCAT.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                // Names WinPcap as a possible cause. Data is appended as an error code, and the
                // hint is SendMsg only.
                case 1345:
                    text = "Нет сетевых адаптеров, либо (Windows) не установлен пакет WinPcap. Код ошибки " + ewi.Data.ToString();
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1346:
                    text = "Сетевой адаптер с указанным в МП номером (" + ewi.Data.ToString() + ") отсутствует, либо EtherCAT устройства не подключены.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // 1347 reports a substitution rather than a failure: Data is the adapter number
                // that replaced the МП value. The hint is still SendMsg.
                case 1347:
                    text = "Указанный в МП номер сетевого адаптера автоматически заменён на " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1348:
                    text = "Ошибка конфигурирования EtherCAT устройств. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // Data is the configuration timeout, in seconds, that was set in МП.
                case 1349:
                    text = "Таймаут конфигурирования EtherCAT устройств. В МП установлено " + ewi.Data.ToString() + " секунд.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                // Data here is a state code, not an error code; the same holds for 1358, 1370 and
                // 1378.
                case 1350:
                    text = "Неподходящее состояние для конфигурирования EtherCAT устройств. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                // In 1351 Data is a device index, while in 1352–1354 it is a device address. All
                // four carry the same four-flag hint.
                case 1351:
                    text = "Ошибка получения информации об EtherCAT устройстве с индексом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                case 1352:
                    text = "Ошибка проверки свойств EtherCAT устройства с адресом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                case 1353:
                    text = "Ошибка создания объекта EtherCAT устройства с адресом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                case 1354:
                    text = "Ошибка добавления объекта EtherCAT устройства с адресом " + ewi.Data.ToString() + " в список.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // 1355 still puts Data into text, but its description is the fixed phrase
                // "Внутренняя ошибка." rather than a copy of the text, and its hint stays
                // NoActions.
                case 1355:
                    text = "Не получены МП EtherCAT устройства с адресом " + ewi.Data.ToString() + " в список.";
                    description = "Внутренняя ошибка.";
                    break;

                case 1356:
                    text = "Ошибка активации EtherCAT подсистемы. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // Fixed text with no Data. The hint stays NoActions.
                case 1357:
                    text = "Таймаут активации EtherCAT подсистемы.";
                    description = text;
                    break;

                case 1358:
                    text = "Неподходящее состояние для активации EtherCAT устройств. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // A success message: Data is the resulting state code, and no hint is set.
                case 1359:
                    text = "EtherCAT устройства успешно активированы. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    break;

                // 1360 covers the activation thread for both EtherCAT and CAN devices. The CAN
                // cases 1361–1379 then mirror the EtherCAT cases 1341–1359 shifted by 20, but
                // their hint sets differ.
                case 1360:
                    text = "Ошибка создания потока активации EtherCAT, CAN устройств.";
                    description = text + " Взаимодействие с EtherCAT, CAN устройствами невозможно.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // The CAN counterpart of 1341, but it sets only SendMsg and KernRst, and its
                // description adds that CAN devices cannot be used.
                case 1361:
                    text = "Ошибка создания обработчика CAN.";
                    description = text + " Взаимодействие с CAN устройствами невозможно.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1362:
                    text = "В МП заявлен хотя бы один привод CAN, но номер адаптера CAN равен 0.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1363:
                    text = "Не удалось инициализировать подсистему CAN. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1364:
                    text = "Адаптер CAN с указанным в МП номером (" + ewi.Data.ToString() + ") не может использоваться для работы с CAN.";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1365:
                    text = "Нет адаптеров CAN. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1366:
                    text = "Адаптер CAN с указанным в МП номером (" + ewi.Data.ToString() + ") отсутствует, либо CAN устройства не подключены.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                case 1367:
                    text = "Указанный в МП номер адаптера CAN автоматически заменён на " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg;
                    break;

                case 1368:
                    text = "Ошибка конфигурирования CAN устройств. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CheckNetwork;
                    break;

                // 1369 leaves the hint at NoActions, whereas its EtherCAT counterpart 1349 sets
                // SendMsg.
                case 1369:
                    text = "Таймаут конфигурирования CAN устройств. В МП установлено " + ewi.Data.ToString() + " секунд.";
                    description = text;
                    break;

                case 1370:
                    text = "Неподходящее состояние для конфигурирования CAN устройств. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // 1371–1375 use SendMsg | KernRst, while the matching EtherCAT cases 1351–1354 add
                // CorrMp and CheckNetwork, and 1355 sets no hint.
                case 1371:
                    text = "Ошибка получения информации о CAN устройстве с индексом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1372:
                    text = "Ошибка проверки свойств CAN устройства с адресом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1373:
                    text = "Ошибка создания объекта CAN устройства с адресом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1374:
                    text = "Ошибка добавления объекта CAN устройства с адресом " + ewi.Data.ToString() + " в список.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1375:
                    text = "Не получены МП CAN устройства с адресом " + ewi.Data.ToString() + " в список.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1376:
                    text = "Ошибка активации CAN подсистемы. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // Fixed text with no Data and the NoActions hint, like 1357.
                case 1377:
                    text = "Таймаут активации CAN подсистемы.";
                    description = text;
                    break;

                case 1378:
                    text = "Неподходящее состояние для активации CAN устройств. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // A success message for CAN, built like 1359: Data is the state code and no hint
                // is set.
                case 1379:
                    text = "CAN устройства успешно активированы. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    break;

                // AddStartupDescription receives text by ref and may change it, so it must run
                // before description = text; in the other order, description would lack whatever
                // the call adds. Example: with Data giving 5, text starts as "...Код ошибки 5."
                // and description receives the text as it stands after the call.
                case 1380:
                    text = "Ошибка подготовки startup параметров привода. Код ошибки " + ewi.Data.ToString() + ".";
                    AddStartupDescription(ewi, ref text);
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // Same order as 1380: the text may be extended by AddStartupDescription before it
                // is copied into description.
                case 1381:
                    text = "Ошибка применения startup параметров привода. Код ошибки " + ewi.Data.ToString() + ".";
                    AddStartupDescription(ewi, ref text);
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                // Cases 1389–1399 cover external devices. 1389 is a success message with no hint,
                // and the CorrIoCfg flag appears only within this group.
                case 1389:
                    text = "Внешние устройства успешно активированы. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    break;

                case 1390:
                    text = "Неподходящее состояние для активации внешних устройств. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                // 1391 is the one failure in this group without CorrIoCfg or CorrMp; its
                // description adds that external devices cannot be used.
                case 1391:
                    text = "Ошибка создания обработчика внешних устройств.";
                    description = text + " Взаимодействие с внешними устройствами невозможно.";
                    hint = ErrorHint.SendMsg | ErrorHint.KernRst;
                    break;

                case 1392:
                    text = "Ошибка конфигурирования внешних устройств. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                // As in 1349, Data is the timeout in seconds set in МП, but here the hint is the
                // full external-device set.
                case 1393:
                    text = "Таймаут конфигурирования внешних устройств. В МП установлено " + ewi.Data.ToString() + " секунд.";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                case 1394:
                    text = "Неподходящее состояние для конфигурирования внешних устройств. Код состояния " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                // 1395 uses fixed text without Data and omits SendMsg from its hint.
                case 1395:
                    text = "Время ожидания активации внешних устройств истекло.";
                    description = text;
                    hint = ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                case 1396:
                    text = "Ошибка проверки свойств внешнего устройства с адресом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                // 1397 and 1398 are the only cases in the switch that set FreeMem.
                case 1397:
                    text = "Ошибка создания объекта внешнего устройства с адресом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                // 1398 sets no SendMsg and no CorrIoCfg, unlike the cases around it.
                case 1398:
                    text = "Не получены МП внешнего устройства с адресом " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.CorrMp | ErrorHint.FreeMem | ErrorHint.KernRst;
                    break;

                case 1399:
                    text = "Ошибка активации подсистемы внешних устройств. Код ошибки " + ewi.Data.ToString() + ".";
                    description = text;
                    hint = ErrorHint.SendMsg | ErrorHint.CorrMp | ErrorHint.KernRst | ErrorHint.CorrIoCfg;
                    break;

                // An unrecognised number still yields something to display: for example, Number
                // 1310 gives text "Ошибка № 1310", description "Нет описания." and hint SendMsg.
                default:
                    text = "Ошибка № " + ewi.Number.ToString();
                    description = "Нет описания.";
                    hint = ErrorHint.SendMsg;
                    // Returning here skips the NoError return below, so GenericError is the only
                    // signal that the number had no case of its own.
                    return ErrorCodes.GenericError;
            }

            // Reached through the break of every listed case, whether the event reports a failure,
            // a substitution or a success.
            return ErrorCodes.NoError;
        } //public virtual ErrorCodes GetEwiDescription_1300_1499_KernelPortManager(AbstractEWI ewi, out string text, out string description, out ErrorHint hint)



    } //	public   class AbstractHandlerEWI
} //namespace EvvaVo
