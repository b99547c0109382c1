/*
 * Adapts an EvvaVo FileData to IFileSystemEntry as a file. The name, time and in-use flag come
 * from the FileData, the size from it as an NcFileInfo, and the in-use flag picks the used or
 * plain file icon. Null data gives a null name, size 0 and the current time, and counts as in use.
 */
using System;
using EvvaVo;

namespace DravoTra
{
    public sealed class NCFileFileSystemEntry : IFileSystemEntry
    {
        private FileData fileData = null;

        public System.Drawing.Image Image
        { get { return (this.InUse ? FileManagerIcons.FileRWUsed : FileManagerIcons.FileRW); } }
        public System.Drawing.Image ExpandedImage
        { get { return (this.InUse ? FileManagerIcons.FileRWUsed : FileManagerIcons.FileRW); } }

        public FileSystemEntryType EntryType
        { get { return FileSystemEntryType.File; } }


        public NCFileFileSystemEntry(FileData _fileData)
        {
            fileData = _fileData;
        }

        public string ShortFileName
        { get { return (fileData == null ? null : fileData.ShortFileName); } }

        /// <summary>
        /// The cast requires the FileData to be an NcFileInfo; any other type throws
        /// InvalidCastException.
        /// </summary>
        public long Size
        { get { return (fileData == null ? 0 : ((NcFileInfo)fileData).Size); } }

        /// <summary>
        /// Literal spaces group the digits; for example, 1234567 shows as "1 234 567".
        /// </summary>
        public string SizeString
        { get { return this.Size.ToString("## ### ##0"); } }

        public DateTime Time
        { get { return (fileData == null ? DateTime.Now : fileData.LastDateTime); } }

        public string LastDateTimeString { get { return this.LastDateString + " " + this.LastTimeString; } }
        public string LastDateString { get { return this.Time.ToShortDateString(); } }
        public string LastTimeString { get { return this.Time.ToLongTimeString(); } }

        public bool InUse
        { get { return (fileData == null ? true : fileData.IsInUse); } }
    }
}
