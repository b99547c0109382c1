using System;
using System.IO;

namespace EvvaVo
{
    /// <summary>
    /// Таблица контейнеров инструмента сервера: копия таблицы ядра, обмен с ядром и с бинарным файлом.
    /// </summary>
    public class ToolContainersData
    {
        protected AbstractServer _server;
        protected ToolContainerTable_t _table;

        // событие изменения данных таблицы
        public event DlgVoid eventOnToolContainersDataChanged;

        public ToolContainersData(AbstractServer server)
        {
            _server = server;
            // Arrays are allocated before any use so that SizeOf and the byte conversions work on
            // a full table: 16 containers with 30-byte names.
            _table.Containers = new ToolContainerObject_t[16];
            for (int i = 0; i < _table.Containers.Length; i++)
                _table.Containers[i].name = new byte[30];
        }

        public static bool EqualTables(ToolContainerTable_t table1, ToolContainerTable_t table2)
        {
            bool diff;
            // A failed comparison counts as unequal, so an error never reports two tables as the
            // same.
            return MarshalHelper.CompareStruct(table1, table2, out diff) == ErrorCodes.NoError && !diff;
        }

        /// <summary>
        /// Возвращает копию таблицы.
        /// </summary>
        public ToolContainerTable_t GetTable()
        {
            ToolContainerTable_t table = new ToolContainerTable_t();
            // The struct is copied through MarshalHelper rather than assigned. A plain struct
            // assignment would share its arrays with the held table.
            MarshalHelper.CopyStruct(_table, ref table);
            return table;
        }

        public void SetTable(ToolContainerTable_t table)
        {
            MarshalHelper.CopyStruct(table, ref _table);
            OnDataChanged();
        }

        public ErrorCodes LoadFromKernel()
        {
            byte[] data = new byte[MarshalHelper.SizeOf(_table)];
            // true selects the container table in the shared chunked exchange. The second flag,
            // false, means read.
            ErrorCodes ec = ToolTableData.KernelExchange(_server, true, false, data);
            if (ec != ErrorCodes.NoError)
                return ec;
            // _table is overwritten only after every chunk has arrived; a failed kernel read
            // returns before touching it.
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
            return ToolTableData.KernelExchange(_server, true, true, data);
        }

        public bool Load(string filename)
        {
            try
            {
                byte[] data = File.ReadAllBytes(filename);
                // The file must be exactly the size of the marshalled table. Any other length is
                // refused without touching _table or raising the event.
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

        public void DestroyTable()
        {
            // With _server cleared, later kernel loads and sends return GenericError from
            // KernelExchange.
            eventOnToolContainersDataChanged = null;
            _server = null;
        }

        protected void OnDataChanged()
        {
            try
            {
                // Handler exceptions are logged and swallowed, so a subscriber cannot make a load
                // or set fail.
                if (eventOnToolContainersDataChanged != null)
                    eventOnToolContainersDataChanged();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
    }
}
