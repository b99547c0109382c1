namespace EvvaVo
{
    /// <summary>
    /// Simple functions for Sercos
    /// </summary>
    /// 
    public interface ISimpleSercosFunctions
    {

        /// <summary>
        /// Created driver wrapper
        /// </summary>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes IsDriverWrapperCreated(NcDriverType type);

        /// <summary>
        /// Is driver loaded
        /// </summary>
        /// <param name="type"></param>
        /// <param name="linkCounter">Connection counter.</param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes IsDriverLoaded(NcDriverType type, out int linkCounter);

        /// <summary>
        /// Read mem-map from kernel
        /// </summary>
        /// <param name="type"></param>
        /// <param name="memMapData">Mem-map parameter</param>
        /// <returns>State of operation</returns>
        ///
        ErrorCodes DriverMemMapRead(NcDriverType type, ref NcDriverMemMapData memMapData);

        /// <summary>
        /// Write mem-map from kernel
        /// </summary>
        /// <param name="type"></param>
        /// <param name="memMapData">Mem-map parameter</param>
        /// <returns>State of operation</returns>
        /// 
        ErrorCodes DriverMemMapWrite(NcDriverType type, ref NcDriverMemMapData memMapData);

        /// <summary>
        /// Work with sercan parameter in driver.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="drvSercansData">Sercans параметры</param>
        /// <returns>State of operation</returns>
        ///
        ErrorCodes DriverHandleSercansData(NcDriverType type, ref NcDriverSercansData drvSercansData);
    }
}
