using System;
using System.IO;

namespace EvvaVo
{
    /// <summary>
    /// Таблица инструментов сервера: копия таблицы ядра, обмен с ядром и с бинарным файлом.
    /// </summary>
    public class ToolTableData
    {
        protected AbstractServer _server;
        protected ToolTable_t _table;

        // событие изменения данных таблицы
        public event DlgVoid eventOnToolTableDataChanged;

        public ToolTableData(AbstractServer server)
        {
            _server = server;
            // The table starts fully allocated so SizeOf and the conversions work before the first
            // load.
            _table = CreateDefaultToolTable();
        }

        public static ToolTable_t CreateDefaultToolTable()
        {
            ToolTable_t table = new ToolTable_t();
            // 256 tools, each with a 30-byte name and 4 cutting edges.
            table.Tools = new ToolParam_t[256];
            for (int i = 0; i < table.Tools.Length; i++)
            {
                table.Tools[i].tool_name = new byte[30];
                table.Tools[i].cutting_edge = new ToolCuttingEdge_t[4];
            }
            return table;
        }

        /// <summary>
        /// Comparison errors count as a difference, so failed checks never report equality.
        /// </summary>
        public static bool EqualTools(ToolParam_t tool1, ToolParam_t tool2)
        {
            bool diff;
            return MarshalHelper.CompareStruct(tool1, tool2, out diff) == ErrorCodes.NoError && !diff;
        }

        public static bool EqualTables(ToolTable_t table1, ToolTable_t table2)
        {
            bool diff;
            return MarshalHelper.CompareStruct(table1, table2, out diff) == ErrorCodes.NoError && !diff;
        }

        /// <summary>
        /// Возвращает копию таблицы.
        /// </summary>
        public ToolTable_t GetToolTable()
        {
            ToolTable_t table = new ToolTable_t();
            MarshalHelper.CopyStruct(_table, ref table);
            return table;
        }

        public void SetToolTable(ToolTable_t table)
        {
            MarshalHelper.CopyStruct(table, ref _table);
            OnDataChanged();
        }

        public bool GetTool(int index, ref ToolParam_t tool)
        {
            // An out-of-range index returns false and leaves tool as it was.
            if (index < 0 || index >= _table.Tools.Length)
                return false;
            ToolParam_t copy = new ToolParam_t();
            // The copy goes into a temporary first, so a failed copy leaves the caller's tool
            // unchanged.
            if (MarshalHelper.CopyStruct(_table.Tools[index], ref copy) != ErrorCodes.NoError)
                return false;
            tool = copy;
            return true;
        }

        public void SetTool(ToolParam_t tool, int index)
        {
            // An out-of-range index is ignored without notice, and no change event fires.
            if (index < 0 || index >= _table.Tools.Length)
                return;
            MarshalHelper.CopyStruct(tool, ref _table.Tools[index]);
            OnDataChanged();
        }

        public ErrorCodes LoadFromKernel()
        {
            byte[] data = new byte[MarshalHelper.SizeOf(_table)];
            // The first false selects the tool table, not the containers; the second false means
            // read.
            ErrorCodes ec = KernelExchange(_server, false, false, data);
            if (ec != ErrorCodes.NoError)
                return ec;
            ec = MarshalHelper.ByteArrayToStruct(ref data, 0, ref _table);
            if (ec == ErrorCodes.NoError)
                OnDataChanged();
            return ec;
        }

        public ErrorCodes SendToKernel()
        {
            byte[] data = new byte[MarshalHelper.SizeOf(_table)];
            ErrorCodes ec = MarshalHelper.StructToByteArray(_table, ref data, 0);
            if (ec != ErrorCodes.NoError)
                return ec;
            return KernelExchange(_server, false, true, data);
        }

        public bool Load(string filename)
        {
            try
            {
                byte[] data = File.ReadAllBytes(filename);
                if (data.Length != MarshalHelper.SizeOf(_table))
                    return false;
                if (MarshalHelper.ByteArrayToStruct(ref data, 0, ref _table) != ErrorCodes.NoError)
                    return false;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            OnDataChanged();
            return true;
        }

        public bool SaveAs(string filename)
        {
            try
            {
                byte[] data = new byte[MarshalHelper.SizeOf(_table)];
                if (MarshalHelper.StructToByteArray(_table, ref data, 0) != ErrorCodes.NoError)
                    return false;
                File.WriteAllBytes(filename, data);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Таблица в ядре изменилась: перечитываем её.
        /// </summary>
        public void Update()
        {
            // The result is discarded. On failure the previous table stays and no change event
            // fires.
            LoadFromKernel();
        }

        public void DestroyToolTable()
        {
            eventOnToolTableDataChanged = null;
            _server = null;
        }

        protected void OnDataChanged()
        {
            try
            {
                if (eventOnToolTableDataChanged != null)
                    eventOnToolTableDataChanged();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Обмен данными таблицы инструментов (containers == false) или контейнеров с ядром частями,
        /// которые помещаются в один пакет. Адрес и размер части - в байтах.
        /// </summary>
        internal static ErrorCodes KernelExchange(AbstractServer server, bool containers, bool write, byte[] data)
        {
            if (server == null || server.NcFunctions == null)
                return ErrorCodes.GenericError;
            // Chunks are half the transmit buffer, and the last one takes the remainder. For
            // example, if the buffer were 1024 bytes, a 1300-byte table would go as 512, 512 and
            // 276.
            uint part = (uint)PcNcConstants.TransmitBufferSize / 2;
            // address is a byte offset into data. An empty array sends nothing and returns
            // NoError.
            for (uint address = 0; address < data.Length; address += part)
            {
                uint count = Math.Min(part, (uint)data.Length - address);
                byte[] buf = new byte[count];
                ErrorCodes ec;
                if (write)
                {
                    // A write passes the whole array together with address and count, and the
                    // callee takes that slice.
                    ec = containers ? server.NcFunctions.SetToolContainersData(address, count, data)
                                    : server.NcFunctions.SetToolTableData(address, count, data);
                }
                else
                {
                    // A read fills a fresh buffer of count bytes. It is copied into data at
                    // address only on success.
                    ec = containers ? server.NcFunctions.GetToolContainersData(address, count, ref buf)
                                    : server.NcFunctions.GetToolTableData(address, count, ref buf);
                    if (ec == ErrorCodes.NoError)
                        Array.Copy(buf, 0, data, address, count);
                }
                // The first failing chunk stops the exchange. On a read, data then holds only the
                // chunks before it.
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            return ErrorCodes.NoError;
        }
    }
}
