/*
 * Wraps a DirectoryInfo as an IFileSystemEntry. The icons are fixed, and the size is zero with a
 * blank size string. The name and time come from the DirectoryInfo; a null one gives a null name
 * and the current time. The three display strings all derive from Time.
 */
using System;
using System.IO;

namespace DravoTra
{
    public sealed class LocalDirectoryFileSystemEntry : IFileSystemEntry
    {
        private DirectoryInfo directoryInfo = null;

        public System.Drawing.Image Image
        { get { return FileManagerIcons.Directory; } }
        public System.Drawing.Image ExpandedImage
        { get { return FileManagerIcons.DirectoryExpanded; } }

        public FileSystemEntryType EntryType
        { get { return FileSystemEntryType.Directory; } }

        public LocalDirectoryFileSystemEntry(DirectoryInfo _directoryInfo)
        {
            directoryInfo = _directoryInfo;
        }

        public string ShortFileName
        { get { return (directoryInfo == null ? null : directoryInfo.Name); } }

        public long Size { get { return 0; } }

        public string SizeString { get { return ""; } }

        public DateTime Time
        {
            get
            {
                if (directoryInfo != null)
                {
                    // Refresh re-reads the directory from disk, so LastWriteTime is current rather
                    // than the value cached at first access.
                    directoryInfo.Refresh();
                    return directoryInfo.LastWriteTime;
                }

                return DateTime.Now;
            }
        }

        /// <summary>
        /// Reads Time twice, refreshing twice, so the date and time parts can come from separate
        /// reads.
        /// </summary>
        public string LastDateTimeString { get { return this.LastDateString + " " + this.LastTimeString; } }
        public string LastDateString { get { return this.Time.ToShortDateString(); } }
        public string LastTimeString { get { return this.Time.ToLongTimeString(); } }

        public bool InUse { get { return false; } }
    }
}
