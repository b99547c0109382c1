using System;
using System.IO;

namespace EvvaVo
{
    /// <summary>
    /// Таблица смещений нуля сервера: копия таблицы ядра (ZeroShiftTable_t), обмен с ядром и с
    /// бинарным файлом (*.zshft_bin - байты структуры).
    /// </summary>
    public class ZeroShiftData
    {
        protected AbstractServer _server;
        protected ZeroShiftTable_t _table;

        public ZeroShiftData(AbstractServer server)
        {
            _server = server;
            _table = new ZeroShiftTable_t();
            // Each table has 192 entries. WCS entries hold 16 axis values and ACS entries hold 32.
            // All are allocated up front so SizeOf gives the full size.
            _table.wcs_zs_tables = new ZeroShiftIpdAxeParam_t[192];
            _table.wcs_tables = new ZeroShiftIpdAxeParam_t[192];
            _table.acs_tables = new ZeroShiftNcAxeParam_t[192];
            for (int i = 0; i < 192; i++)
            {
                _table.wcs_zs_tables[i].axe_values = new ZeroShiftOneAxisVal_t[16];
                _table.wcs_tables[i].axe_values = new ZeroShiftOneAxisVal_t[16];
                _table.acs_tables[i].axe_values = new ZeroShiftOneAxisVal_t[32];
            }
        }

        /// <summary>
        /// Таблица (массивы общие с данными сервера: правка элементов меняет данные).
        /// </summary>
        public ZeroShiftTable_t ZeroShiftTable
        {
            get { return _table; }
        }

        public void SetTable(ZeroShiftTable_t table)
        {
            // The table is assigned, not copied, so the caller's arrays become the held ones and
            // later edits on either side are shared.
            _table = table;
        }

        public ErrorCodes LoadFromKernel()
        {
            byte[] data = new byte[MarshalHelper.SizeOf(_table)];
            // A failed chunk returns before conversion, leaving _table unchanged.
            ErrorCodes ec = KernelExchange(false, data);
            if (ec != ErrorCodes.NoError)
                return ec;
            // This class raises no change event, so callers must read ZeroShiftTable again
            // themselves after a load.
            return MarshalHelper.ByteArrayToStruct(ref data, 0, ref _table);
        }

        public ErrorCodes SendToKernel()
        {
            byte[] data = new byte[MarshalHelper.SizeOf(_table)];
            ErrorCodes ec = MarshalHelper.StructToByteArray(_table, ref data, 0);
            if (ec != ErrorCodes.NoError)
                return ec;
            return KernelExchange(true, data);
        }

        public bool Load(string filename)
        {
            try
            {
                byte[] data = File.ReadAllBytes(filename);
                // The length must equal the marshalled size exactly; on a mismatch _table is
                // untouched.
                if (data.Length != MarshalHelper.SizeOf(_table))
                    return false;
                // Unlike a failed kernel read, a failed conversion here may leave _table partly
                // overwritten, depending on ByteArrayToStruct.
                return MarshalHelper.ByteArrayToStruct(ref data, 0, ref _table) == ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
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
        /// Обмен таблицей с ядром частями, которые помещаются в один пакет; адрес и размер части - в байтах
        /// (запись берёт часть по адресу из всей таблицы, чтение кладёт часть в начало буфера).
        /// </summary>
        protected ErrorCodes KernelExchange(bool write, byte[] data)
        {
            if (_server == null || _server.NcFunctions == null)
                return ErrorCodes.GenericError;
            // This uses the same chunking as the tool tables: half the transmit buffer, with the
            // last chunk taking the remainder.
            uint part = (uint)PcNcConstants.TransmitBufferSize / 2;
            for (uint address = 0; address < data.Length; address += part)
            {
                uint count = Math.Min(part, (uint)data.Length - address);
                byte[] buf = new byte[count];
                ErrorCodes ec;
                if (write)
                {
                    ec = _server.NcFunctions.SetZeroShiftTableData(address, count, data);
                }
                else
                {
                    ec = _server.NcFunctions.GetZeroShiftTableData(address, count, ref buf);
                    // The reply sits at the start of buf and is moved to its offset in data only
                    // on success.
                    if (ec == ErrorCodes.NoError)
                        Array.Copy(buf, 0, data, address, count);
                }
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            return ErrorCodes.NoError;
        }
    }
}
