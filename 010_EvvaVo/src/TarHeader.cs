using System;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// ustar header of one tar entry: 512 bytes, numbers as NUL-terminated octal text.
    /// </summary>
    public class TarHeader : ITarHeader
    {
        private static readonly DateTime TheEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly byte[] buffer = new byte[512];

        public string FileName { get; set; }

        public int Mode { get; set; }

        public int UserId { get; set; }

        public string UserName { get; set; }

        public int GroupId { get; set; }

        public string GroupName { get; set; }

        public long SizeInBytes { get; set; }

        public DateTime LastModification { get; set; }

        public int HeaderSize { get { return 512; } }

        public TarEntryType EntryType { get; set; }

        /// <summary>
        /// The header block; the checksum is counted with its own field as eight spaces.
        /// </summary>
        public byte[] GetHeaderValue()
        {
            Array.Clear(buffer, 0, buffer.Length);

            PutText(FileName, 0, 100);
            PutOctal(Mode, 100, 8);
            PutOctal(UserId, 108, 8);
            PutOctal(GroupId, 116, 8);
            PutOctal(SizeInBytes, 124, 12);
            PutOctal((long)(LastModification.ToUniversalTime() - TheEpoch).TotalSeconds, 136, 12);
            PutText("        ", 148, 8);
            buffer[156] = (byte)EntryType;
            PutText("ustar", 257, 6);
            PutText("00", 263, 2);
            PutText(UserName, 265, 32);
            PutText(GroupName, 297, 32);

            long checksum = 0;
            foreach (byte b in buffer)
                checksum += b;
            PutOctal(checksum, 148, 7);
            buffer[155] = (byte)' ';

            return buffer;
        }

        // Text cut to length - 1 bytes so the field keeps its closing NUL.
        private void PutText(string text, int offset, int length)
        {
            if (string.IsNullOrEmpty(text))
                return;
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            Array.Copy(bytes, 0, buffer, offset, Math.Min(bytes.Length, length - 1));
        }

        // length - 1 octal digits with leading zeros, then NUL.
        private void PutOctal(long value, int offset, int length)
        {
            PutText(Convert.ToString(value, 8).PadLeft(length - 1, '0'), offset, length);
        }
    }
}
