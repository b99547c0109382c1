/*
 * Supplies a fixed ".." entry through IFileSystemEntry. It shows the level-up icon in both states,
 * has zero size, empty size and date strings, and is never in use.
 */
using System;

namespace DravoTra
{
    public sealed class LevelUpFileSystemEntry : IFileSystemEntry
    {
        public System.Drawing.Image Image
        { get { return FileManagerIcons.DirectoryLevelUp; } }
        public System.Drawing.Image ExpandedImage
        { get { return FileManagerIcons.DirectoryLevelUp; } }

        public FileSystemEntryType EntryType
        { get { return FileSystemEntryType.LevelUp; } }

        public string ShortFileName { get { return ".."; } }

        public long Size { get { return 0; } }

        public string SizeString { get { return ""; } }

        /// <summary>
        /// Returns a fresh DateTime.Now on each read, so two reads rarely match. The display
        /// strings stay empty rather than being derived from it.
        /// </summary>
        public DateTime Time { get { return DateTime.Now; } }

        public string LastDateTimeString { get { return ""; } }
        public string LastDateString { get { return ""; } }
        public string LastTimeString { get { return ""; } }

        public bool InUse { get { return false; } }
    }
}
