using System;
using System.Text;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Панель управления РТК с ПУ на основе ПК. Класс со вспомогательными функциями.
    /// </summary>
    public sealed class ControlPanelUtilites
    {
        /// <summary>
        /// Нажата ли клавиша?
        /// </summary>
        /// <param name="state">Состояние клавиши</param>
        /// <returns>Да/Нет</returns>
        public static bool IsPressed(KeyStateFlags state)
        {
            // KeyStateFlags is a bit set, so other bits such as Highlighted or WasPressed may be
            // set at the same time and do not affect this test.
            if ((state & KeyStateFlags.Pressed) == KeyStateFlags.Pressed)
                return true;
            return false;
        }

        /// <summary>
        /// Нажата ли клавиша?
        /// </summary>
        /// <param name="state">Состояние клавиши</param>
        /// <returns>Да/Нет</returns>
        public static bool WasPressed(KeyStateFlags state)
        {
            if ((state & KeyStateFlags.WasPressed) == KeyStateFlags.WasPressed)
                return true;
            return false;
        }

        /// <summary>
        /// Подсвечена ли клавиша?
        /// </summary>
        /// <param name="state">Состояние клавиши</param>
        /// <returns>Да/Нет</returns>
        public static bool IsHighlighted(KeyStateFlags state)
        {
            if ((state & KeyStateFlags.Highlighted) == KeyStateFlags.Highlighted)
                return true;
            return false;
        }

        /// <summary>
        /// Можно ли нажать клавишу?
        /// </summary>
        /// <param name="state">Состояние клавиши</param>
        /// <returns>Да/Нет</returns>
        public static bool CanPressed(KeyStateFlags state)
        {
            // A key counts as pressable only when neither Pressed nor a not-yet-consumed
            // WasPressed is set. This keeps a second press from being sent on top of one the
            // controller has not processed. Highlighting does not block a press.
            if (IsPressed(state) || WasPressed(state))
                return false;
            return true;
        }

        /// <summary>
        /// Получение смещения начала описателя активной клавиши М1..М16 в общей памяти.
        /// </summary>
        /// <param name="index">Номер клавиши (0..15)</param>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static uint GetMKeyAddress(uint index)
        {
            // Descriptors for M1..M16 start at offset 0 of the operator panel area and are packed
            // back to back. Key i starts at i * SizeOf(MKeyValue_t). The marshalled size, not the
            // managed size, is used because that size matches the layout in shared memory.
            return (uint)(Marshal.SizeOf(typeof(MKeyValue_t)) * index);
        }

        /// <summary>
        /// Получение смещения начала описателя активной клавиши F1..F32 в общей памяти.
        /// </summary>
        /// <param name="index">Номер клавиши (0..31)</param>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static uint GetFKeyAddress(uint index)
        {
            // The F-key block begins right after all PcNcConstants.MKeyCount M descriptors. This
            // is why GetMKeyAddress is called with the count instead of an index: it returns the
            // end of the M block.
            return GetMKeyAddress((uint)PcNcConstants.MKeyCount) + (uint)(Marshal.SizeOf(typeof(FKeyValue_t)) * index);
        }

        /// <summary>
        /// Получение смещения начала описателя информационной строки в общей памяти.
        /// </summary>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static uint GetInfoStringAddress()
        {
            // The info string descriptor directly follows the last F descriptor. Its offset is
            // therefore MKeyCount * SizeOf(MKeyValue_t) + FKeyCount * SizeOf(FKeyValue_t).
            return GetFKeyAddress((uint)PcNcConstants.FKeyCount);
        }

        /// <summary>
        /// Получение смещения начала описателя активной клавиши S1..S24 в общей памяти.
        /// </summary>
        /// <param name="index">Номер клавиши (0..23)</param>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static uint GetSKeyAddress(uint index)
        {
            // S keys follow the info string. Each S descriptor is stepped by SizeOf(MKeyValue_t),
            // not by SizeOf(SKeyValue_t), so both structures must have the same marshalled size
            // for these offsets to line up.
            return (GetInfoStringAddress() + (uint)Marshal.SizeOf(typeof(InfoStringValue_t)))
                + (uint)(Marshal.SizeOf(typeof(MKeyValue_t)) * index);
        }

        /// <summary>
        /// Устанавливает индексы изображения и текста по умолчанию в информационной строке. Тестовая функция.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="text_index">Индекс строки в информационной строке (0..XX), см. файл с описаниями строк.</param>
        /// <param name="imageIndex">Номер изображения в информационной строке (0..XX), см. файл с описаниями строк.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes SetInfoStringData(AbstractServer server, byte text_index, byte imageIndex)
        {
            if (server == null || server.NcFunctions == null)
                return ErrorCodes.GenericError;

            // The info string descriptor begins with the text index byte and is followed by the
            // image index byte. The two writes go to consecutive offsets in that order.
            ErrorCodes error = ErrorCodes.NoError;
            uint addr = GetInfoStringAddress();
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, addr, text_index);
            // If the first write fails, the image byte is not written, so a failure never leaves
            // only the image updated.
            if (error != ErrorCodes.NoError)
                return error;
            ++addr;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, addr, imageIndex);
            return error;
        }

        /// <summary>
        /// Получение данных информационной строки.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="text_index">Индекс строки в информационной строке (0..XX), см. файл с описаниями строк.</param>
        /// <param name="imageIndex">Номер изображения в информационной строке (0..XX), см. файл с описаниями строк.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetInfoStringData(AbstractServer server,
                                                    out byte text_index, out byte imageIndex)
        {
            // The outputs are zeroed first, so callers see 0/0 and not stale values when an error
            // code is returned.
            text_index = 0;
            imageIndex = 0;
            if (server == null || server.OpPanelData == null)
                return ErrorCodes.GenericError;
            // This reads the server's cached InfoString copy, not shared memory, so it can lag
            // behind a SetInfoStringData that has just been issued.
            text_index = server.InfoString.text_index;
            imageIndex = server.InfoString.image_index;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получение смещения начала описателя активной клавиши ПУ УЧПУ в общей памяти.
        /// </summary>
        /// <param name="index">Номер клавиши</param>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static uint GetNcKeyAddress(uint index)
        {
            // The panel key area has its own base at offset 0. These offsets are relative to the
            // panel device passed to the Plc calls, not to the operator panel layout above.
            return (uint)(Marshal.SizeOf(typeof(NcKeyValue_t)) * index);
        }

        /// <summary>
        /// Получение смещения начала описателя поворотного переключателя ПУ УЧПУ в общей памяти.
        /// </summary>
        /// <param name="index">Номер переключателя</param>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static uint GetNcSelectorAddress(uint index)
        {
            // Selectors follow all PcNcConstants.NcKeyCount key descriptors in the panel area.
            return GetNcKeyAddress((uint)PcNcConstants.NcKeyCount)
                + (uint)(Marshal.SizeOf(typeof(SelectorData_t)) * index);
        }

        /// <summary>
        /// Получение смещения начала описателя мамховичка ПУ УЧПУ в общей памяти.
        /// </summary>
        /// <param name="index">Номер переключателя</param>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static uint GetNcHandwheelAddress(uint index)
        {
            // Handwheels follow all PcNcConstants.NcSelectorCount selector descriptors. Their
            // offset is NcKeyCount * SizeOf(NcKeyValue_t) + NcSelectorCount *
            // SizeOf(SelectorData_t) + index * SizeOf(HandwheelData_t).
            return GetNcSelectorAddress((uint)PcNcConstants.NcSelectorCount)
                + (uint)(Marshal.SizeOf(typeof(HandwheelData_t)) * index);
        }

        /// <summary>
        /// Получение смещения начала описателя значения мамховичка ПУ УЧПУ в общей памяти.
        /// </summary>
        /// <param name="index">Номер мамховичка</param>
        /// <returns>Смещение описателя в общей памяти</returns>
        public static ErrorCodes GetNcHandwheelValueAddress(uint index, ref uint address)
        {
            // This range check is the only bounds check for the handwheel value getters and
            // setters that call this method. `address` is left unchanged on failure.
            if (index >= PcNcConstants.NcHandwheelCount)
                return ErrorCodes.GenericError;

            address = GetNcHandwheelAddress(index);
            // The field offset of "value" is taken from the marshalled layout. Renaming that field
            // breaks this call at run time with an ArgumentException, not at compile time.
            address = address + (uint)Marshal.OffsetOf(typeof(HandwheelData_t), "value").ToInt32();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получение смещения начала значения поворотного переключателя ПУ УЧПУ в общей памяти.
        /// </summary>
        /// <param name="index">Номер переключателя</param>
        /// <param name="address">Смещение значения в общей памяти</param>
        public static ErrorCodes GetNcSelectorValueAddress(uint index, ref uint address)
        {
            // This range check is the only bounds check for GetNcSelectorValue and
            // SetNcSelectorValue. `address` is left unchanged on failure.
            if (index >= PcNcConstants.NcSelectorCount)
                return ErrorCodes.GenericError;

            address = GetNcSelectorAddress(index);
            address = address + (uint)Marshal.OffsetOf(typeof(SelectorData_t), "value").ToInt32();
            return ErrorCodes.NoError;
        }

        #region Функции с кнопками ОБЩЕГО поля управления (ОПУЧПУ).
        /// <summary>
        /// Чтение состояния активной клавиши F1..F32.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..31)</param>
        /// <param name="state">Состояние клавиши.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetFKeyState(AbstractServer server, uint index, ref KeyStateFlags state)
        {
            // The bound is the length of the server's cached array, not PcNcConstants.FKeyCount. A
            // shorter array therefore rejects indexes that the address functions would accept.
            if (server == null || server.FKeyData == null || (index >= server.FKeyData.Length))
                return ErrorCodes.GenericError;

            // The state comes from the cached cur_state, not from shared memory. PressFKey reads
            // shared memory directly, so the two can disagree briefly.
            state = server.FKeyData[index].cur_state;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Проверка возможности нажатия активной клавиши F1..F32.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..31)</param>
        /// <returns>Да/Нет</returns>
        public static bool CanPressFKey(AbstractServer server, uint index)
        {
            KeyStateFlags state = KeyStateFlags.Empty;
            if (GetFKeyState(server, index, ref state) != ErrorCodes.NoError)
                return false;
            if (CanPressed(state))
                return true;
            return false;
        }

        /// <summary>
        /// Попытка нажатия активной клавиши ОПУЧПУ F1..F32.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..31)</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes PressFKey(AbstractServer server, uint index)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.FKeyCount))
                return ErrorCodes.GenericError;
            byte state = 0;
            ErrorCodes error = ErrorCodes.NoError;
            // For F keys, the state byte is at offset 0 of the descriptor, so no extra offset is
            // added here, unlike the M and S keys.
            uint stateAddr = GetFKeyAddress(index);
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input,
                                                    stateAddr, out state);
            if (error != ErrorCodes.NoError)
                return error;
            // The state is read from the Input area, and the new state is written to the Output
            // area at the same offset. The existing bits are kept and Pressed is ORed in.
            KeyStateFlags st = (KeyStateFlags)state;
            // A press is refused while a previous press is still pending (Pressed or WasPressed
            // set). This makes repeated calls harmless instead of queuing extra presses.
            if (CanPressed(st) == false)
                return ErrorCodes.GenericError;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Output,
                                                    stateAddr, (byte)((byte)st | (byte)KeyStateFlags.Pressed));
            return error;
        }

        /// <summary>
        /// Чтение состояния активной клавиши М1..М16.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..15)</param>
        /// <param name="state">Состояние клавиши</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetMKeyState(AbstractServer server, uint index, ref KeyStateFlags state)
        {
            // The bound comes from the cached MKeyData length, as in GetFKeyState.
            if (server == null || server.MKeyData == null || (index >= server.MKeyData.Length))
                return ErrorCodes.GenericError;

            state = server.MKeyData[index].state;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Чтение данных активной клавиши М1..М16.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..15)</param>
        /// <param name="data">Данные клавиши</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetMKeyData(AbstractServer server, uint index, ref MKeyValue_t data)
        {
            if (server == null || server.MKeyData == null || (index >= server.MKeyData.Length))
                return ErrorCodes.GenericError;

            // This returns a copy of the cached descriptor, because MKeyValue_t is a struct array
            // element.
            data = server.MKeyData[index];
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Чтение данных активной клавиши S1..S24.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..23)</param>
        /// <param name="data">Данные клавиши</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetSKeyData(AbstractServer server, uint index, ref SKeyValue_t data)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.SKeyCount))
                return ErrorCodes.GenericError;

            // S-key data is read directly from shared memory, not from a server cache as with M
            // keys.
            byte[] buff = null;
            ErrorCodes error = ErrorCodes.NoError;
            uint addr = GetSKeyAddress(index);
            uint len = (uint)Marshal.SizeOf(typeof(SKeyValue_t));
            error = server.NcFunctions.GetPlcData(PlcDeviceTypes.OpPanel, PlcDataKinds.Input,
                                                    addr, len, out buff);
            if (error != ErrorCodes.NoError)
                return error;
            // A buffer shorter than the marshalled structure is rejected, because PtrToStructure
            // would otherwise read past its end.
            if ((buff == null) || (buff.Length < len))
                return ErrorCodes.GenericError;
            // The buffer is pinned so that the garbage collector cannot move it while
            // PtrToStructure copies from its raw address. The handle is freed only after the copy
            // has finished.
            GCHandle gch = GCHandle.Alloc(buff, GCHandleType.Pinned);
            if (!gch.IsAllocated)
                return ErrorCodes.GenericError;
            data = (SKeyValue_t)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(SKeyValue_t));
            gch.Free();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Проверка возможности нажатия активной клавиши М1..М16.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..15)</param>
        /// <returns>Да/Нет</returns>
        public static bool CanPressMKey(AbstractServer server, uint index)
        {
            KeyStateFlags state = KeyStateFlags.Empty;
            if (GetMKeyState(server, index, ref state) != ErrorCodes.NoError)
                return false;
            if (CanPressed(state))
                return true;
            return false;
        }

        /// <summary>
        /// Передать состояние активной клавиши F1..F32.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..31)</param>
        /// <param name="changed">Флаг изменения состояния.</param>
        /// <param name="pressed">Флаг нажатия.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes SendFKey(AbstractServer server, uint index, bool changed, bool pressed)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.FKeyCount))
                return ErrorCodes.GenericError;
            byte state = 0;
            ErrorCodes error = ErrorCodes.NoError;
            uint stateAddr = GetFKeyAddress(index);
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input,
                                                    stateAddr, out state);
            if (error != ErrorCodes.NoError)
                return error;
            // In this method and in SendMKey and SendSKey the rules are the same. A press requires
            // a pressable key and keeps its other bits. A release always clears every bit,
            // including Highlighted. WasPressed is added only when the state both changed and is
            // pressed, so a release never sets WasPressed.
            KeyStateFlags st = (KeyStateFlags)state;
            if (pressed)
            {
                if (CanPressed(st) == false)
                    return ErrorCodes.GenericError;
            }
            else
            {
                st = KeyStateFlags.Empty;
            }
            // These rules give these results: a press with changed set writes old bits |
            // WasPressed; a press without changed writes the old bits unchanged, and Pressed
            // itself is not set; a release writes Empty.
            if (changed && pressed)
                st |= KeyStateFlags.WasPressed;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Output,
                                                    stateAddr, (byte)st);
            return error;
        }

        /// <summary>
        /// Передать состояние активной клавиши М1..М16.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..15)</param>
        /// <param name="changed">Флаг изменения состояния.</param>
        /// <param name="pressed">Флаг нажатия.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes SendMKey(AbstractServer server, uint index, bool changed, bool pressed)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.MKeyCount))
                return ErrorCodes.GenericError;
            byte state = 0;
            ErrorCodes error = ErrorCodes.NoError;
            uint stateAddr = GetMKeyAddress(index);
            // The M and S key state byte sits 2 bytes into the descriptor, after two leading
            // bytes. For M key 3, the state is at 3 * SizeOf(MKeyValue_t) + 2.
            stateAddr += sizeof(byte) * 2;
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input,
                                                    stateAddr, out state);
            if (error != ErrorCodes.NoError)
                return error;
            KeyStateFlags st = (KeyStateFlags)state;
            if (pressed)
            {
                if (CanPressed(st) == false)
                    return ErrorCodes.GenericError;
            }
            else
            {
                st = KeyStateFlags.Empty;
            }
            if (changed && pressed)
                st |= KeyStateFlags.WasPressed;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Output,
                                                    stateAddr, (byte)st);
            return error;
        }

        /// <summary>
        /// Передать состояние активной клавиши S1..S24.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..23)</param>
        /// <param name="changed">Флаг изменения состояния.</param>
        /// <param name="pressed">Флаг нажатия.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes SendSKey(AbstractServer server, uint index, bool changed, bool pressed)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.SKeyCount))
                return ErrorCodes.GenericError;
            byte state = 0;
            ErrorCodes error = ErrorCodes.NoError;
            uint stateAddr = GetSKeyAddress(index);
            // S keys use the same +2 state offset as M keys. This relies on the shared descriptor
            // stride used in GetSKeyAddress.
            stateAddr += sizeof(byte) * 2;
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input,
                                                    stateAddr, out state);
            if (error != ErrorCodes.NoError)
                return error;
            KeyStateFlags st = (KeyStateFlags)state;
            if (pressed)
            {
                if (CanPressed(st) == false)
                    return ErrorCodes.GenericError;
            }
            else
            {
                st = KeyStateFlags.Empty;
            }
            if (changed && pressed)
                st |= KeyStateFlags.WasPressed;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Output,
                                                    stateAddr, (byte)st);
            return error;
        }

        /// <summary>
        /// Попытка нажатия активной клавиши М1..М16.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..15)</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes PressMKey(AbstractServer server, uint index)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.MKeyCount))
                return ErrorCodes.GenericError;
            byte state = 0;
            ErrorCodes error = ErrorCodes.NoError;
            uint stateAddr = GetMKeyAddress(index);
            // This is the same +2 state-byte offset as in SendMKey. Writing without it would
            // overwrite the leading bytes of the descriptor.
            stateAddr += sizeof(byte) * 2;
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input,
                                                    stateAddr, out state);
            if (error != ErrorCodes.NoError)
                return error;
            KeyStateFlags st = (KeyStateFlags)state;
            if (CanPressed(st) == false)
                return ErrorCodes.GenericError;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Output,
                                                    stateAddr, (byte)((byte)st | (byte)KeyStateFlags.Pressed));
            return error;
        }

        /// <summary>
        /// Попытка нажатия активной клавиши S1..S24.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши (0..23)</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes PressSKey(AbstractServer server, uint index)
        {
            if (server == null || server.NcFunctions == null || (index >= PcNcConstants.SKeyCount))
                return ErrorCodes.GenericError;
            byte state = 0;
            ErrorCodes error = ErrorCodes.NoError;
            uint stateAddr = GetSKeyAddress(index);
            stateAddr += sizeof(byte) * 2;
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Input, stateAddr, out state);
            if (error != ErrorCodes.NoError)
                return error;
            KeyStateFlags st = (KeyStateFlags)state;
            if (CanPressed(st) == false)
                return ErrorCodes.GenericError;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.OpPanel, PlcDataKinds.Output,
                                                    stateAddr, (byte)((byte)st | (byte)KeyStateFlags.Pressed));
            return error;
        }
        #endregion

        #region Функции с кнопками ПУЧПУ (панели управления ЧПУ).
        /// <summary>
        /// Чтение состояния клавиши ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши</param>
        /// <param name="state">Состояние клавиши.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetNcKeyState(AbstractServer server, uint index, ref KeyStateFlags state)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.NcKeyCount))
                return ErrorCodes.GenericError;
            byte tmp = 0;
            ErrorCodes error = ErrorCodes.NoError;
            uint address = GetNcKeyAddress(index);
            // Panel keys have a 1-byte state at offset 0 of each NcKeyValue_t. The whole byte is
            // converted to KeyStateFlags.
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                  address, out tmp);
            if (error != ErrorCodes.NoError)
                return error;
            state = (KeyStateFlags)tmp;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Подсвечена ли клавиша ПУ УЧПУ?
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши</param>
        /// <returns>Да/Нет</returns>
        public static bool IsNcKeyHighlighted(AbstractServer server, uint index)
        {
            KeyStateFlags state = KeyStateFlags.Empty;
            // Any read error, including a bad index or a null server, is reported as "not
            // highlighted".
            if (GetNcKeyState(server, index, ref state) != ErrorCodes.NoError)
                return false;
            return IsHighlighted(state);
        }

        /// <summary>
        /// Установка признака подсвечивания ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes HighlightNcKey(AbstractServer server, uint index)
        {
            KeyStateFlags state = KeyStateFlags.Empty;
            ErrorCodes error = ErrorCodes.NoError;
            byte state_val = 0;
            uint address = GetNcKeyAddress(index);
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                  address, out state_val);
            if (error != ErrorCodes.NoError)
                return error;
            state = (KeyStateFlags)state_val;
            if (error != ErrorCodes.NoError)
                return error;
            // If the key is already highlighted, nothing is written, so no redundant shared memory
            // write is made.
            if (IsHighlighted(state))
                return ErrorCodes.NoError;
            // Highlighted is ORed into the existing state, so Pressed and WasPressed bits read
            // just before are written back unchanged.
            state |= KeyStateFlags.Highlighted;
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Output,
                                                    address, (byte)state);
            return error;
        }

        /// <summary>
        /// Получение данных ключа ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши</param>
        /// <param name="data">Данные клавиши.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetNcKeyData(AbstractServer server, uint index, ref NcKeyValue_t data)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.NcKeyCount))
                return ErrorCodes.GenericError;

            byte[] buff = null;
            ErrorCodes error = ErrorCodes.NoError;
            uint addr = GetNcKeyAddress(index);
            uint len = (uint)Marshal.SizeOf(typeof(NcKeyValue_t));
            error = server.NcFunctions.GetPlcData(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                    addr, len, out buff);
            if (error != ErrorCodes.NoError)
                return error;
            // A buffer shorter than NcKeyValue_t is rejected before pinning, for the same reason
            // as in GetSKeyData.
            if ((buff == null) || (buff.Length < len))
                return ErrorCodes.GenericError;
            GCHandle gch = GCHandle.Alloc(buff, GCHandleType.Pinned);
            if (!gch.IsAllocated)
                return ErrorCodes.GenericError;
            data = (NcKeyValue_t)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(NcKeyValue_t));
            gch.Free();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Получение назначения ключа ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши</param>
        /// <param name="assignment">Назначение клавиши.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetNcKeyAssignment(AbstractServer server, uint index, ref NcButtonAssignment assignment)
        {
            // This reads the whole descriptor and takes only the assignment field. Index and
            // server checks happen inside GetNcKeyData, and `assignment` is left unchanged on
            // error.
            NcKeyValue_t data = new NcKeyValue_t();
            ErrorCodes error = ErrorCodes.NoError;
            error = GetNcKeyData(server, index, ref data);
            if (error != ErrorCodes.NoError)
                return error;
            assignment = data.assignment;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Проверка возможности нажатия ключа ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши</param>
        /// <returns>Да/Нет</returns>
        public static bool CanPressNcKey(AbstractServer server, uint index)
        {
            KeyStateFlags state = KeyStateFlags.Empty;
            // A read failure reports the key as not pressable.
            if (GetNcKeyState(server, index, ref state) != ErrorCodes.NoError)
                return false;
            // This is the same rule as CanPressed, written out in full here.
            if (((state & KeyStateFlags.Pressed) == KeyStateFlags.Pressed) ||
                ((state & KeyStateFlags.WasPressed) == KeyStateFlags.WasPressed))
                return false;
            return true;
        }

        /// <summary>
        /// Попытка нажатия ключа ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер клавиши</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes PressNcKey(AbstractServer server, uint index)
        {
            if (server == null || server.NcFunctions == null ||
                (index >= PcNcConstants.NcKeyCount))
                return ErrorCodes.GenericError;
            byte state = 0;
            ErrorCodes error = ErrorCodes.NoError;
            uint address = GetNcKeyAddress(index);
            error = server.NcFunctions.GetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                    address, out state);
            if (error != ErrorCodes.NoError)
                return error;
            KeyStateFlags st = (KeyStateFlags)state;
            if (((st & KeyStateFlags.Pressed) == KeyStateFlags.Pressed) ||
                ((st & KeyStateFlags.WasPressed) == KeyStateFlags.WasPressed))
                return ErrorCodes.GenericError;
            // Unlike the operator panel keys, the press for a panel key is written back to the
            // Input area at the same address it was read from.
            error = server.NcFunctions.SetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                    address, (byte)((byte)st | (byte)KeyStateFlags.Pressed));
            return error;
        }
        #endregion

        #region Функции с поворотными переключателями ПУ УЧПУ.
        /// <summary>
        /// Чтение данных поворотного переключателя ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер переключателя</param>
        /// <param name="data">Данные переключателя.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetNcSelectorData(AbstractServer server, uint index, out SelectorData_t data)
        {
            ErrorCodes error = ErrorCodes.NoError;
            // `data` is set to a default structure before any check, so the out parameter is
            // defined on every return path.
            data = new SelectorData_t();
            if (server == null || server.NcFunctions == null || (index >= PcNcConstants.NcSelectorCount))
                return ErrorCodes.GenericError;
            uint addr = GetNcSelectorAddress(index);

            byte[] buff = null;
            error = server.NcFunctions.GetPlcData(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                  addr, (uint)Marshal.SizeOf(typeof(SelectorData_t)), out buff);
            if (error != ErrorCodes.NoError)
                return error;
            // The buffer is rejected if it is shorter than the marshalled size of SelectorData_t.
            if (buff == null || buff.Length < Marshal.SizeOf(typeof(SelectorData_t)))
                return ErrorCodes.GenericError;
            GCHandle gch = GCHandle.Alloc(buff, GCHandleType.Pinned);
            if (!gch.IsAllocated)
                return ErrorCodes.GenericError;
            data = (SelectorData_t)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(SelectorData_t));
            gch.Free();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Чтение значения поворотного переключателя ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер переключателя</param>
        /// <param name="value">Значение переключателя.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetNcSelectorValue(AbstractServer server, uint index, ref uint value)
        {
            ErrorCodes error = ErrorCodes.NoError;
            if (server == null || server.NcFunctions == null)
                return ErrorCodes.GenericError;
            uint addr = 0;
            if (GetNcSelectorValueAddress(index, ref addr) != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

            byte[] buff = null;
            // Only the 4-byte value field is read, not the whole descriptor. The offset comes from
            // the marshalled field layout.
            error = server.NcFunctions.GetPlcData(PlcDeviceTypes.NcPanel, PlcDataKinds.Input, addr, sizeof(int), out buff);
            if (error != ErrorCodes.NoError)
                return error;
            if (buff == null || buff.Length < sizeof(int))
                return ErrorCodes.GenericError;
            // The bytes are read as a signed Int32 and reinterpreted as uint, so bit patterns
            // round-trip unchanged. For example, -1 reads as 0xFFFFFFFF.
            value = (uint)BitConverter.ToInt32(buff, 0);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Установка значения переключателя ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер переключателя</param>
        /// <param name="value">Значение переключателя.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes SetNcSelectorValue(AbstractServer server, uint index, uint value)
        {
            if (server == null || server.NcFunctions == null)
                return ErrorCodes.GenericError;
            uint addr = 0;
            if (GetNcSelectorValueAddress(index, ref addr) != ErrorCodes.NoError)
                return ErrorCodes.GenericError;
            // The value is written into the Input area, where the panel code reads selector
            // positions. The uint is cast to int only to produce the same 4 bytes that
            // GetNcSelectorValue reads back.
            return server.NcFunctions.SetPlcData(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                    addr, sizeof(int), BitConverter.GetBytes((int)value));
        }
        #endregion

        #region Функции с мамховичками ПУ УЧПУ.
        /// <summary>
        /// Чтение данных мамховичка ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер переключателя</param>
        /// <param name="data">Данные переключателя.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetNcHandwheelData(AbstractServer server, uint index, out HandwheelData_t data)
        {
            ErrorCodes error = ErrorCodes.NoError;
            // `data` is defaulted before the checks, so callers always receive an initialised
            // structure.
            data = new HandwheelData_t();
            if (server == null || server.NcFunctions == null || (index >= PcNcConstants.NcHandwheelCount))
                return ErrorCodes.GenericError;
            uint addr = GetNcHandwheelAddress(index);

            byte[] buff = null;
            error = server.NcFunctions.GetPlcData(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                  addr, (uint)Marshal.SizeOf(typeof(HandwheelData_t)), out buff);
            if (error != ErrorCodes.NoError)
                return error;
            // The buffer is rejected if it is shorter than the marshalled size of HandwheelData_t.
            if (buff == null || buff.Length < Marshal.SizeOf(typeof(HandwheelData_t)))
                return ErrorCodes.GenericError;
            GCHandle gch = GCHandle.Alloc(buff, GCHandleType.Pinned);
            if (!gch.IsAllocated)
                return ErrorCodes.GenericError;
            data = (HandwheelData_t)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(HandwheelData_t));
            gch.Free();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Чтение значения мамховичка ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер мамховичка</param>
        /// <param name="value">Значение мамховичка.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes GetNcHandwheelValue(AbstractServer server, uint index, ref int value)
        {
            ErrorCodes error = ErrorCodes.NoError;
            if (server == null || server.NcFunctions == null)
                return ErrorCodes.GenericError;
            uint addr = 0;
            if (GetNcHandwheelValueAddress(index, ref addr) != ErrorCodes.NoError)
                return ErrorCodes.GenericError;

            byte[] buff = null;
            error = server.NcFunctions.GetPlcData(PlcDeviceTypes.NcPanel, PlcDataKinds.Input, addr, sizeof(int), out buff);
            if (error != ErrorCodes.NoError)
                return error;
            if (buff == null || buff.Length < sizeof(int))
                return ErrorCodes.GenericError;
            // The handwheel value is signed, so negative counts are preserved as read.
            value = BitConverter.ToInt32(buff, 0);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Установка значения мамховичка ПУ УЧПУ.
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <param name="index">Номер мамховичка</param>
        /// <param name="value">Значение мамховичка.</param>
        /// <returns>Код ошибки.</returns>
        public static ErrorCodes SetNcHandwheelValue(AbstractServer server, uint index, int value)
        {
            if (server == null || server.NcFunctions == null)
                return ErrorCodes.GenericError;
            uint addr = 0;
            if (GetNcHandwheelValueAddress(index, ref addr) != ErrorCodes.NoError)
                return ErrorCodes.GenericError;
            // The handwheel value is written to the Input area at the "value" field offset, in the
            // same 4-byte layout that GetNcHandwheelValue reads.
            return server.NcFunctions.SetPlcData(PlcDeviceTypes.NcPanel, PlcDataKinds.Input,
                                                    addr, sizeof(int), BitConverter.GetBytes(value));
        }
        #endregion

        /// <summary>
        /// Получение номера активной (подсвеченной) оси ручной коррекции (РУСС).
        /// </summary>
        /// <param name="server">Указатель на КЛАСС сервера.</param>
        /// <returns>Номер активной оси или -1 (ошибка).</returns>
        public static int GetActiveJogAxisNumber(AbstractServer server)
        {
            KeyStateFlags state = KeyStateFlags.Empty;
            // Panel keys 12..20 are the jog axis keys, and they map to axes 0..8. For example, if
            // key 14 is highlighted, the method returns 2. The first highlighted key in that range
            // wins.
            for (int i = 12; i <= 20; ++i)
            {
                GetNcKeyState(server, (uint)i, ref state);
                if (IsHighlighted(state))
                    return i - 12;
            }
            // The method returns -1 when none of the nine keys is highlighted.
            return -1;
        }
    }
}
