namespace EvvaVo
{
    /// <summary>
    /// Reader of operator panel keys.
    /// </summary>
    /// 
    public interface IOpReader
    {
        /// <summary>
        /// Check connection with device.
        /// </summary>
        /// 
        bool CheckConnection();

        /// <summary>
        /// Connect to device.
        /// </summary>
        /// 
        bool Connect();

        /// <summary>
        /// Disconnect from device.
        /// </summary>
        /// 
        void Disconnect();

        /// <summary>
        /// Apply settings.
        /// </summary>
        /// <param name="settingsObj">Settings.</param>
        /// 
        ReaderErrorCodes SetSettings(object settingsObj);

        /// <summary>
        /// Initialize parameters.
        /// </summary>
        /// 
        ReaderErrorCodes InitParams();

        /// <summary>
        /// Read keys data.
        /// </summary>
        /// <param name="ret">Keys.</param>
        /// 
        ReaderErrorCodes ReadButtonData(ref OPKeys ret);
    }
}
