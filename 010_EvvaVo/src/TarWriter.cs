/*
 * Writes files as tar archive entries into a stream the caller supplies and keeps open. Each entry
 * is a header, the file's bytes and zero padding up to the next 512-byte boundary. Close, which
 * Dispose also runs, appends two empty 512-byte blocks to end the archive, so running both appends
 * them twice.
 */
using System;
using System.IO;

namespace EvvaVo
{
    public class TarWriter : IDisposable
    {
        private Stream outputStream;
        private byte[] buffer = new byte[1024];

        public TarWriter(Stream outputStream)
        {
            this.outputStream = outputStream;
        }

        public void Dispose()
        {
            Close();
        }

        public void Write(string fileName, bool bUseShortFileName)
        {
            using (FileStream file = File.OpenRead(fileName))
            {
                // Stores either the bare file name or the path as given, with fixed user id, group
                // id and mode, and the file's last write time.
                Write(file, file.Length, bUseShortFileName ? Path.GetFileName(fileName) : fileName, 61, 61,
                           511, File.GetLastWriteTime(file.Name));
            }
        }

        void Write(Stream data, long size, string name, int userID, int groupID, int mode, DateTime modificationTime)
        {
            WriteHeader(name, modificationTime, size, userID, groupID, mode, TarEntryType.File);
            WriteData(size, data);
            AlignTo512(size, false);
        }

        private void WriteData(long count, Stream data)
        {
            // Full 1024-byte chunks are copied while more than one buffer remains, so 2500 bytes
            // go out as 1024, 1024 and 452. If the source ends early, the loop stops and the final
            // step pads the rest with zero bytes.
            while (count > 0 && count > buffer.Length)
            {
                int read = data.Read(buffer, 0, buffer.Length);
                if (read == 0)
                    break;
                outputStream.Write(buffer, 0, read);
                count -= read;
            }

            if (count > 0)             
            {
                int read = data.Read(buffer, 0, (int)count);
                if (read == 0)
                {
                    for (; count > 0; count--)
                        outputStream.WriteByte(0);
                    return;
                }

                outputStream.Write(buffer, 0, read);
            }
        }

        private void AlignTo512(long size, bool acceptZero)
        {
            // Pads to a 512-byte boundary: a size of 1000 leaves 488, so 24 zero bytes follow. An
            // exact multiple adds nothing unless acceptZero is set, in which case a full zero
            // block is written.
            size = size % 512;
            if (size == 0 && !acceptZero)
                return;

            for (; size < 512; size++)
            {
                outputStream.WriteByte(0);
            }
        }

        public void Close()
        {
            AlignTo512(0, true);
            AlignTo512(0, true);
        }

        protected void WriteHeader(string name, DateTime lastModificationTime, long count, int userId, int groupId, int mode, TarEntryType entryType)
        {
            TarHeader header = new TarHeader();
            header.FileName = name;
            header.LastModification = lastModificationTime;
            header.SizeInBytes = count;
            header.UserId = userId;
            // The user and group names are the ids written as octal digits, so 61 becomes "75".
            header.UserName = Convert.ToString(userId, 8);
            header.GroupId = groupId;
            header.GroupName = Convert.ToString(groupId, 8);
            header.Mode = mode;
            header.EntryType = entryType;
            outputStream.Write(header.GetHeaderValue(), 0, header.HeaderSize);
        }
    }
}
