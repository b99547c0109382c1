/*
 * Describes an entry in a file listing: a level-up item, directory or file, with read-only images,
 * name, size, time and in-use flag, where size and time also come as display strings.
 */
using System;
using System.Drawing;
namespace DravoTra
{
    public enum FileSystemEntryType { LevelUp, Directory, File }
    interface IFileSystemEntry
    {
        Image Image { get; }
        Image ExpandedImage { get; }
        FileSystemEntryType EntryType { get; }
        String ShortFileName { get; }
        long Size { get; }
        String SizeString { get; }
        DateTime Time { get; }
        String LastDateTimeString { get; }
        string LastDateString { get; }
        string LastTimeString { get; }
        bool InUse { get; }
    }
}
