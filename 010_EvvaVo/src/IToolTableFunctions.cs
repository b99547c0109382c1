namespace EvvaVo
{
    /// <summary>
    /// Tool table functions.
    /// </summary>
    /// 
    public interface IToolTableFunctions
    {
        /// <summary>
        /// Get tool table data from kernel.
        /// </summary>
        /// <param name="address">Address of tool in table.</param>
        /// <param name="count">Count of tools to read from kernel.</param>
        /// <param name="data">Raw data.</param>
        /// <returns></returns>
        ErrorCodes GetToolTableData(uint address, uint count, ref byte[] data);

        /// <summary>
        /// Set tool table data in kernel.
        /// </summary>
        /// <param name="address">Address of tool in table.</param>
        /// <param name="count">Count of tools to write from kernel.</param>
        /// <param name="pdata">Raw data.</param>
        /// <returns></returns>
        ErrorCodes SetToolTableData(uint address, uint count, byte[] pdata);

        /// <summary>
        /// Get tool containers data from kernel.
        /// </summary>
        /// <param name="address">Address of tool in container table.</param>
        /// <param name="count">Count of tools to read from kernel.</param>
        /// <param name="data">Raw data.</param>
        /// <returns></returns>
        ErrorCodes GetToolContainersData(uint address, uint count, ref byte[] data);

        /// <summary>
        /// Set tool containers data in kernel.
        /// </summary>
        /// <param name="address">Address of tool in container table.</param>
        /// <param name="count">Count of tools to write from kernel.</param>
        /// <param name="pdata">Raw data.</param>
        /// <returns></returns>
        ErrorCodes SetToolContainersData(uint address, uint count, byte[] pdata);

    }
}
