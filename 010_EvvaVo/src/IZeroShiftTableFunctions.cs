namespace EvvaVo
{
    /// <summary>
    /// Interface for functions, that work with the zero shift table.
    /// </summary>
    /// 
    public interface IZeroShiftTableFunctions
    {
        /// <summary>
        /// Read zero shift table.
        /// </summary>
        /// <param name="address">Zero shift number.</param>
        /// <param name="count">Count of zero shifts.</param>
        /// <param name="data">Raw data read from kernel.</param>
        /// <returns></returns>
        ErrorCodes GetZeroShiftTableData(uint address, uint count, ref byte[] data);

        /// <summary>
        /// Write zero shift table.
        /// </summary>
        /// <param name="address">Zero shift number.</param>
        /// <param name="count">Count of zero shifts.</param>
        /// <param name="pdata">Raw data to write to kernel.</param>
        /// <returns></returns>
        ErrorCodes SetZeroShiftTableData(uint address, uint count, byte[] pdata);
    }
}
