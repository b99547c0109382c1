/*
 * Tar header type-flag byte. Each member holds the ASCII code of its character, so File is 0 and
 * Directory is 0x35.
 */
namespace EvvaVo
{
    public enum TarEntryType : byte
    {
        File = (byte)'\0',
        FileObsolete = (byte)'0',
        HardLink = (byte)'1',
        SymLink = (byte)'2',
        CharDevice = (byte)'3',
        BlockDevice = (byte)'4',
        Directory = (byte)'5',
        Fifo = (byte)'6',
    }
}
