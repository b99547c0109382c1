using System;
using System.IO;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// Reads a tar archive written by TarWriter from a stream it does not own: 512-byte headers
    /// (name at 0, octal size at 124, type flag at 156), each followed by the file data padded to
    /// 512 bytes; an empty name marks the end.
    /// </summary>
    public class TarReader
    {
        private Stream inputStream;
        private byte[] header = new byte[512];

        public TarReader(Stream inputStream)
        {
            this.inputStream = inputStream;
        }

        /// <summary>
        /// Extracts the regular files into directory under their names without folders; other
        /// entries are skipped.
        /// </summary>
        public void ReadToEnd(string directory)
        {
            while (ReadBlock(header) && header[0] != 0)
            {
                string name = Encoding.ASCII.GetString(header, 0, 100).TrimEnd('\0');
                string octal = Encoding.ASCII.GetString(header, 124, 12).Trim('\0', ' ');
                long size = octal.Length == 0 ? 0 : Convert.ToInt64(octal, 8);
                TarEntryType type = (TarEntryType)header[156];
                bool isFile = type == TarEntryType.File || type == TarEntryType.FileObsolete;
                using (Stream output = isFile ? File.Create(Path.Combine(directory, Path.GetFileName(name))) : Stream.Null)
                {
                    byte[] block = new byte[512];
                    for (long left = size; left > 0; left -= 512)
                    {
                        if (!ReadBlock(block))
                            throw new EndOfStreamException();
                        output.Write(block, 0, (int)Math.Min(left, 512));
                    }
                }
            }
        }

        private bool ReadBlock(byte[] block)
        {
            int count = 0;
            while (count < block.Length)
            {
                int read = inputStream.Read(block, count, block.Length - count);
                if (read == 0)
                    return false;
                count += read;
            }
            return true;
        }
    }
}
