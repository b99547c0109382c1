/*
 * Wraps a FileInfo as an IFileSystemEntry with the fixed read-write file icon, never in use. The
 * name, length and last write time come from the FileInfo. A null FileInfo yields a null name,
 * size 0 and the current time.
 */
using System;
using System.IO;

namespace DravoTra
{
    public sealed class LocalFileFileSystemEntry : IFileSystemEntry
    {
        private FileInfo fileInfo = null;

        public System.Drawing.Image Image
        { get { return FileManagerIcons.FileRW; } }
        public System.Drawing.Image ExpandedImage
        { get { return FileManagerIcons.FileRW; } }

        public FileSystemEntryType EntryType
        { get { return FileSystemEntryType.File; } }

        public LocalFileFileSystemEntry(FileInfo _fileInfo)
        {
            fileInfo = _fileInfo;
        }

        public string ShortFileName
        { get { return (fileInfo == null ? null : fileInfo.Name); } }

        public long Size
        { get { return (fileInfo == null ? 0 : fileInfo.Length); } }

        /// <summary>
        /// The spaces in the format are literal and group digits by three; for example, 1234567
        /// becomes "1 234 567".
        /// </summary>
        public string SizeString
        { get { return this.Size.ToString("## ### ##0"); } }

        public DateTime Time
        {
            get
            {
                if (fileInfo != null)
                {
                    // Refresh makes each read report the current last write time instead of a
                    // cached one.
                    fileInfo.Refresh();
                    return fileInfo.LastWriteTime;
                }

                return DateTime.Now;
            }
        }

        public string LastDateTimeString { get { return this.LastDateString + " " + this.LastTimeString; } }
        public string LastDateString { get { return this.Time.ToShortDateString(); } }
        public string LastTimeString { get { return this.Time.ToLongTimeString(); } }

        public bool InUse { get { return false; } }
    }
}
