/*
 * Adapts an EvvaVo FileData to IFileSystemEntry as a directory with no size. The name, time and
 * in-use flag come from the FileData, and the in-use flag picks between the used and plain
 * directory icons. A null FileData gives a null name and the current time, and counts as in use.
 */
using System;
using EvvaVo;

namespace DravoTra
{
    public sealed class NCDirectoryFileSystemEntry : IFileSystemEntry
    {
        private FileData fileData = null;


        public System.Drawing.Image Image
        { get { return (this.InUse ? FileManagerIcons.DirectoryUsed : FileManagerIcons.Directory); } }
        public System.Drawing.Image ExpandedImage
        { get { return (this.InUse ? FileManagerIcons.DirectoryUsedExpanded : FileManagerIcons.DirectoryExpanded); } }

        public FileSystemEntryType EntryType
        { get { return FileSystemEntryType.Directory; } }

        public NCDirectoryFileSystemEntry(FileData _fileData)
        {
            fileData = _fileData;
        }

        public string ShortFileName
        { get { return (fileData == null ? null : fileData.ShortFileName); } }

        public long Size { get { return 0; } }

        public string SizeString { get { return ""; } }

        public DateTime Time
        { get { return (fileData == null ? DateTime.Now : fileData.LastDateTime); } }

        /// <summary>
        /// The date and time parts each read Time; with null data they are two separate
        /// DateTime.Now reads.
        /// </summary>
        public string LastDateTimeString { get { return this.LastDateString + " " + this.LastTimeString; } }
        public string LastDateString { get { return this.Time.ToShortDateString(); } }
        public string LastTimeString { get { return this.Time.ToLongTimeString(); } }

        /// <summary>
        /// With null data this returns true, so Image shows DirectoryUsed.
        /// </summary>
        public bool InUse
        { get { return (fileData == null ? true : fileData.IsInUse); } }
    }
}
