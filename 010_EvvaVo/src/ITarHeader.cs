/*
 * Describes the fields of one tar archive entry header: name, mode, owner ids and names, size,
 * modification time and entry type.
 */
using System;

namespace EvvaVo
{
    public interface ITarHeader
    {
        string FileName { get; set; }

        int Mode { get; set; }

        int UserId { get; set; }

        string UserName { get; set; }

        int GroupId { get; set; }

        string GroupName { get; set; }

        long SizeInBytes { get; set; }

        DateTime LastModification { get; set; }

        int HeaderSize { get; }

        TarEntryType EntryType { get; set; }
    }
}
