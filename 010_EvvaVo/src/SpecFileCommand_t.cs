/*
 * Command block for a file operation: a 32-bit opcode, eight parameter bytes and a 32000-byte data
 * area, laid out sequentially with no padding. Being a class, it is passed by reference. The
 * constructor allocates both arrays at their declared lengths, and Create fills the block for a
 * create request.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace EvvaVo
{
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public class SpecFileCommand_t
    {
        // коды операции fileop (2 - создание, см. Create)
        public enum FileOp : uint { Read = 0, Write = 1, Create = 2, IsFileExists, RemoveFile, GetNativeFileSize, EndIo, CreateNativeFileForWrite, SaveToMap, GetNativeFileName, ClearLogs, DeleteLogsDir }
        // флаги op_params операции EndIo
        [Flags] public enum EndIoFlags : uint { LockNcSave = 1, MpApply = 2, MpCancel = 4 }

        [MarshalAs(UnmanagedType.U4)] public uint fileop;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] op_params;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32000)] public byte[] op_data;

        public SpecFileCommand_t()
        {
            this.fileop = 0;
            this.op_params = new byte[8];
            this.op_data = new byte[32000];
        }

        /// <summary>
        /// The one-argument overloads fill in the other value: size alone uses
        /// SpecFileCreateOp.Unknown, and op alone uses size 0.
        /// </summary>
        public void Create(uint size)
        {
            Create(size, SpecFileCreateOp.Unknown);
        }
        public void Create(SpecFileCreateOp op)
        {
            Create(0, op);
        }
        public void Create(uint size, SpecFileCreateOp op)
        {
            // The raw value 2 is FileOp.Create.
            this.fileop = 2;

            int i = 0;
            // Bytes 0 to 3 hold the size and bytes 4 to 7 the op code, each in BitConverter's
            // machine byte order. For example, size 16 on a little-endian machine is stored as 10
            // 00 00 00.
            Array.Copy(BitConverter.GetBytes(size), 0, this.op_params, i, 4); i += 4;
            Array.Copy(BitConverter.GetBytes((uint)op), 0, this.op_params, i, 4);
        }
    }
}
