using System;
using System.Collections.Generic;
using System.IO;
using EvvaVo;
using FBComponents;
using FBViewer;
using PcNcCommClient;
using SoftPlcLogger;

namespace FBEditor.Plc_Load_Actions
{
    /// <summary>
    /// Обмен моделью ПЛК с ядром. Модель передаётся файлом: объекты полного списка модели подряд,
    /// каждый - размер u32 и байты объекта (GetByte). Код модели хранится в ядре отдельно
    /// (SetModelId/GetModelId), по нему сверяется документ с моделью в ядре.
    /// Значения отладки (GetSoftPlcValues): число объектов u32, затем для каждого: ID u32,
    /// уровень u32, идентификаторы родителей u32 по уровню, число входов u32 и их значения double,
    /// число выходов u32 и их значения double.
    /// </summary>
    public class PlcModelToKernelHandler : IPlcModelToKernelHandler
    {
        public AbstractCommClient ClientNc { get; set; }
        public AbstractServer Server { get; set; }
        public IPlcLoggerHandler PlcLogger { get; set; }
        public FBComponentManager ComponentManager { get; set; }
        public ModelStorageHandler PlcModel { get; set; }
        /// <summary>
        /// While false, UpdatePlcObjectsData returns GenericError without asking the kernel.
        /// </summary>
        public bool AllowUpdateModel { get; set; }
        public bool AllowUpdateStateModel { get; set; } = true;

        public ErrorCodes SendPlcModelToKernel(string fileName)
        {
            if (ClientNc == null || PlcModel == null)
                return logResult(ErrorCodes.TransferError, "Передача модели в ядро", "");
            ErrorCodes err;
            try
            {
                // The writer must be closed before the client reads the file. A return from inside
                // the using still closes it, and then nothing is sent.
                using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
                {
                    foreach (SoftPLCObject plcObject in PlcModel.GetFullListPlcObjectsModel())
                    {
                        byte[] data = null;
                        int size = 0;
                        if (!plcObject.GetByte(ref data, ref size))
                            return logResult(ErrorCodes.GenericError, "Передача модели в ядро", "Ошибка преобразования объекта " + plcObject.GetShortInfo());
                        // The size goes in as a 4-byte int ahead of the object bytes, so a 20-byte
                        // object takes 24 bytes in the file.
                        writer.Write(size);
                        writer.Write(data, 0, size);
                    }
                }
                err = ClientNc.SendPlcModelToKernel(fileName);
                // The model code goes to the kernel only after the model itself arrived, so a
                // failed transfer leaves the old code for PlcModelVerify.
                if (err == ErrorCodes.NoError)
                    err = sendSoftPlcRequest(SoftPlcOpCodes.SetModelId, BitConverter.GetBytes(PlcModel.UniqueModelCode), out _);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                err = ErrorCodes.ExceptionError;
            }
            return logResult(err, "Передача модели в ядро", "Модель передана в ядро");
        }

        public ErrorCodes GetPlcModelFromKernel(IPLC_Editor plcEditor)
        {
            if (ClientNc == null || plcEditor == null)
                return logResult(ErrorCodes.TransferError, "Получение модели из ядра", "");
            // GetTempFileName creates an empty file, which the client fills.
            string fileName = Path.GetTempFileName();
            ulong modelId = 0;
            ErrorCodes err = ClientNc.ReadPlcModelFromKernel(fileName);
            if (err == ErrorCodes.NoError)
                err = GetModelIdInKernel(out modelId);
            if (err == ErrorCodes.NoError)
            {
                byte[] data = File.ReadAllBytes(fileName);
                // The document is cleared only after both the model file and the model code were
                // read.
                plcEditor.ClearAll();
                int offset = 0;
                // A trailing tail shorter than 4 bytes is ignored.
                while (offset + 4 <= data.Length)
                {
                    int size = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    // Объекты, вложенные в пользовательские блоки (уровень больше 0), берутся из библиотеки
                    if (BitConverter.ToUInt32(data, offset + 8) == 0)
                        plcEditor.AddFbObject(data, offset);
                    // Skipped objects are stepped over too. The size counts only the object bytes,
                    // not its 4-byte prefix.
                    offset += size;
                }
                // Lists and contact connections are rebuilt once, after every object is added.
                plcEditor.GraphModelHandler.UpdateLists();
                plcEditor.ModelHandler.SetBlockContactsIsConnect();
                // Adopting the kernel's code makes a later PlcModelVerify report a match for this
                // document.
                plcEditor.ModelHandler.UniqueModelCode = modelId;
                plcEditor.DrawAll();
            }
            // The temp file is removed whether or not reading succeeded.
            File.Delete(fileName);
            return logResult(err, "Получение модели из ядра", "Модель получена из ядра");
        }

        public ErrorCodes ReloadModelInKernelFromBinFile()
        {
            return logResult(ClientNc == null ? ErrorCodes.TransferError : ClientNc.ReloadModelInKernelFromBinFile(), "Перезагрузка модели в ядре", "Модель перезагружена из файла");
        }

        public ErrorCodes PlcModelRun()
        {
            return logResult(ClientNc == null ? ErrorCodes.TransferError : ClientNc.PlcModelRun(), "Запуск модели", "Модель запущена");
        }

        public ErrorCodes PlcModelPause()
        {
            return logResult(ClientNc == null ? ErrorCodes.TransferError : ClientNc.PlcModelPause(), "Пауза модели", "Модель приостановлена");
        }

        public ErrorCodes PlcModelStop()
        {
            return logResult(ClientNc == null ? ErrorCodes.TransferError : ClientNc.PlcModelStop(), "Останов модели", "Модель остановлена");
        }

        public ErrorCodes PlcModelInKernelClear(bool showMessage)
        {
            // Unlike logResult, the caller decides whether the message pops up, for success and
            // error alike.
            ErrorCodes err = ClientNc == null ? ErrorCodes.TransferError : ClientNc.PlcModelClear();
            if (PlcLogger != null)
                PlcLogger.AddLogMessage(PlcMsgSender.FBEditor, err == ErrorCodes.NoError ? PlcMsgType.Success : PlcMsgType.Error,
                    "Очистка модели в ядре", err == ErrorCodes.NoError ? "Модель в ядре очищена" : "Ошибка: " + err.ToString(), "", showMessage);
            return err;
        }

        public ErrorCodes GetPlcModelState(out SoftPlcStates state)
        {
            // The state stays SOFT_PLC_UNK_C when there is no client.
            state = SoftPlcStates.SOFT_PLC_UNK_C;
            if (ClientNc == null)
                return ErrorCodes.TransferError;
            return ClientNc.GetPlcModelState(out state);
        }

        public ErrorCodes GetModelIdInKernel(out ulong modelId)
        {
            modelId = 0;
            byte[] recData;
            ErrorCodes err = sendSoftPlcRequest(SoftPlcOpCodes.GetModelId, null, out recData);
            if (err != ErrorCodes.NoError)
                return err;
            // Fewer than 8 reply bytes give GenericError. Bytes past the first 8 are ignored.
            if (recData == null || recData.Length < 8)
                return ErrorCodes.GenericError;
            modelId = BitConverter.ToUInt64(recData, 0);
            return ErrorCodes.NoError;
        }

        public int GetFullCountPlcObjectsInKernel()
        {
            uint count = 0;
            ErrorCodes err = ClientNc == null ? ErrorCodes.TransferError : ClientNc.GetPlcObjectsCount(true, out count);
            if (err != ErrorCodes.NoError)
            {
                logResult(err, "Количество объектов в ядре", "");
                // -1 marks failure and cannot be a real count.
                return -1;
            }
            return (int)count;
        }

        public string GetInfoText(out SoftPlcStates state)
        {
            uint count = 0;
            // GetPlcModelState fails first when ClientNc is null, so the short-circuit keeps
            // ClientNc from being dereferenced. Any failure gives empty text.
            if (GetPlcModelState(out state) != ErrorCodes.NoError || ClientNc.GetPlcObjectsCount(true, out count) != ErrorCodes.NoError)
                return "";
            return "Объектов в ядре: " + count.ToString();
        }

        public bool PlcModelVerify(IPLC_Editor plcEditor)
        {
            ulong modelId;
            // Any failure to read the code is logged as TransferError and returns false, the same
            // result as a mismatch.
            if (plcEditor == null || GetModelIdInKernel(out modelId) != ErrorCodes.NoError)
            {
                logResult(ErrorCodes.TransferError, "Сверка модели с ядром", "");
                return false;
            }
            bool equal = modelId == plcEditor.ModelHandler.UniqueModelCode;
            if (PlcLogger != null)
                PlcLogger.AddLogMessage(PlcMsgSender.FBEditor, equal ? PlcMsgType.Success : PlcMsgType.Warning, "Сверка модели с ядром",
                    equal ? "Модель в ядре совпадает с документом" : "Модель в ядре отличается от документа", "", true);
            return equal;
        }

        public ErrorCodes UpdatePlcObjectsData(ModelStorageHandler plcModel)
        {
            if (!AllowUpdateModel || plcModel == null)
                return ErrorCodes.GenericError;
            byte[] data;
            ErrorCodes err = sendSoftPlcRequest(SoftPlcOpCodes.GetSoftPlcValues, null, out data);
            if (err != ErrorCodes.NoError || data == null || data.Length < 4)
                return ErrorCodes.GenericError;
            try
            {
                int offset = 0;
                // Example: an object with level 2, one input and one output takes 4+4+2*4+4+8+4+8
                // = 40 bytes.
                uint count = readUInt(data, ref offset);
                for (uint i = 0; i < count; i++)
                {
                    int id = (int)readUInt(data, ref offset);
                    int level = (int)readUInt(data, ref offset);
                    // The level is the number of parent IDs that follow.
                    int[] parentIDs = new int[level];
                    for (int j = 0; j < level; j++)
                        parentIDs[j] = (int)readUInt(data, ref offset);
                    List<object> inputs = readValues(data, ref offset);
                    List<object> outputs = readValues(data, ref offset);
                    plcModel.SetContactValues(id, level, parentIDs, inputs, outputs);
                }
            }
            catch (Exception ex)
            {
                // Truncated data makes BitConverter throw. Objects read before that point keep
                // their new values.
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }
            return ErrorCodes.NoError;
        }

        public ErrorCodes GetKernelPlcSettings(ref KernelPlcSettings settings)
        {
            byte[] data;
            ErrorCodes err = sendSoftPlcRequest(SoftPlcOpCodes.GetSettings, null, out data);
            // Transfer errors pass through unchanged and unlogged. An empty reply or a failed
            // parse gives GenericError.
            if (err == ErrorCodes.NoError && (data == null || !settings.Create(data, 0)))
                err = ErrorCodes.GenericError;
            return err;
        }

        public ErrorCodes SetKernelPlcSettings(KernelPlcSettings settings)
        {
            byte[] data = null;
            int size = 0;
            if (!settings.GetByte(ref data, ref size))
                return ErrorCodes.GenericError;
            return logResult(sendSoftPlcRequest(SoftPlcOpCodes.SetSettings, data, out _), "Настройки ПЛК ядра", "Настройки переданы в ядро");
        }

        /// <summary>
        /// Запрос SoftPLC через Xdata: идентификатор подсистемы u32, код операции u32, данные
        /// </summary>
        protected ErrorCodes sendSoftPlcRequest(SoftPlcOpCodes code, byte[] sendData, out byte[] recData)
        {
            recData = null;
            if (ClientNc == null || !ClientNc.IsConnected)
                return ErrorCodes.TransferError;
            int length = sendData == null ? 0 : sendData.Length;
            // The 8-byte header comes before the payload, so SetModelId with an 8-byte code sends
            // 16 bytes. Fields are in host byte order, as BitConverter gives them.
            byte[] data = new byte[8 + length];
            Array.Copy(BitConverter.GetBytes((uint)SubsystemID.SOFT_PLC_ID_C), 0, data, 0, 4);
            Array.Copy(BitConverter.GetBytes((uint)code), 0, data, 4, 4);
            if (sendData != null)
                Array.Copy(sendData, 0, data, 8, length);
            uint recCount;
            return ClientNc.HandleXdata((uint)data.Length, data, out recData, out recCount);
        }

        static uint readUInt(byte[] data, ref int offset)
        {
            uint value = BitConverter.ToUInt32(data, offset);
            offset += 4;
            return value;
        }

        static List<object> readValues(byte[] data, ref int offset)
        {
            uint count = readUInt(data, ref offset);
            List<object> values = new List<object>();
            // Each value is an 8-byte double, and the offset moves past it after the read.
            for (uint i = 0; i < count; i++, offset += 8)
                values.Add(BitConverter.ToDouble(data, offset));
            return values;
        }

        /// <summary>
        /// Пишет итог операции в лог: успех без окна, ошибку с окном
        /// </summary>
        protected ErrorCodes logResult(ErrorCodes err, string header, string successText)
        {
            // Without a logger the result is only returned.
            if (PlcLogger != null)
            {
                if (err == ErrorCodes.NoError)
                    PlcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Success, header, successText, "", false);
                else
                    PlcLogger.AddLogMessage(PlcMsgSender.FBEditor, PlcMsgType.Error, header, "Ошибка: " + err.ToString(), "", true);
            }
            return err;
        }
    }
}
