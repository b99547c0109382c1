/*
 * Plain holder with one public int per asynchronous event kind, read and written directly by
 * callers.
 */
namespace EvvaVo
{
    /// <summary>
    /// Последние версии асинхронных событий, полученных сервером.
    /// </summary>
    public class AsyncEventVersions
    {
        /// <summary>
        /// Each field stays 0 until a caller assigns a version.
        /// </summary>
        public int MKeyVersion;
        public int FKeyVersion;
        public int SKeyVersion;
        public int NcKeyVersion;
        public int InfoStringVersion;
        public int EwiMessageVersion;
        public int MpVersion;
        public int ToolTableVersion;
    }
}
