/*
 * Moves files, logs and the machine-parameter block between this program and a connected server by
 * sending SpecFileCommand_t requests through server.NcFunctions.HandleSpecFile. The base class
 * transfers one block of at most 32000 bytes, with the remote position and length in the first
 * eight bytes of op_params. SpecFilesHandler loops that block call over a whole buffer and reports
 * progress. Higher-level operations usually send an opening command whose 4-byte reply gives the
 * remote size, run the block transfer inside a server session, and end with an EndIo command.
 * Apart from GetLogText, the public methods return ErrorCodes values and log the exceptions they
 * catch through Logger.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Globalization;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Single-block primitives shared by the whole-buffer loops below. Each call is one round trip
    /// to the server.
    /// </summary>
    public class SpecFilesHandlerBase
    {
        #region ============ Block transfer functions ============

        /// <summary>
        /// Reads count bytes starting at remote offset startPos into data at data_offset. A count
        /// above 32000 is clipped to 32000, and the reply must hold exactly that many bytes. data
        /// must already be large enough, because it is never resized.
        /// </summary>
        public static ErrorCodes ReadSpecFile(AbstractServer server, uint startPos, uint count, uint data_offset, ref byte[] data, out uint received_count)
        {
            received_count = 0;
            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes = null;
            int recvBytesCount = 0;

            if (count > 32000)
            {
                count = 32000;
            }

            try
            {
                spfc = new SpecFileCommand_t();
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.Read;

                int startOffs = 0;
                // op_params layout: bytes 0-3 carry startPos and bytes 4-7 carry the count, both
                // in BitConverter's byte order.
                Array.Copy(BitConverter.GetBytes(startPos), 0, spfc.op_params, startOffs, 4);
                startOffs += 4;
                Array.Copy(BitConverter.GetBytes(count), 0, spfc.op_params, startOffs, 4);

                // A transport error code is passed back unchanged, and received_count stays 0.
                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) return ec;

                // A reply of any other length counts as failure and nothing is copied.
                if (recvBytesCount != count) return ErrorCodes.GenericError;

                received_count = count;
                Array.Copy(recvBytes, 0, data, data_offset, received_count);
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Mirror of the block read: sends count bytes taken from data at data_offset in op_data.
        /// It succeeds only if the server reports exactly count bytes back.
        /// </summary>
        public static ErrorCodes WriteSpecFile(AbstractServer server, uint startPos, uint count, uint data_offset, ref byte[] data, out uint writed_count)
        {
            writed_count = 0;
            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes = null;
            int recvBytesCount = 0;

            if (count > 32000)
            {
                count = 32000;
            }

            try
            {
                spfc = new SpecFileCommand_t();
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.Write;

                int startOffs = 0;
                Array.Copy(BitConverter.GetBytes(startPos), 0, spfc.op_params, startOffs, 4);
                startOffs += 4;
                Array.Copy(BitConverter.GetBytes(count), 0, spfc.op_params, startOffs, 4);
                startOffs += 4;

                // The copy happens after clipping, so at most 32000 bytes go out in one command.
                Array.Copy(data, data_offset, spfc.op_data, 0, count);

                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) return ec;

                if (recvBytesCount != count) return ErrorCodes.GenericError;
                
                writed_count = count;

            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        #endregion

    }

    /// <summary>
    /// Whole-buffer transfers and named file operations built on the base block calls.
    /// </summary>
    public sealed class SpecFilesHandler : SpecFilesHandlerBase
    {
        #region ============ Wizard functions ============

        /// <summary>
        /// Reads size bytes from remote offset 0 into data in 32000-byte blocks, putting each block
        /// at the same offset in data as on the server. For size 100000 it reads full blocks at 0,
        /// 32000 and 64000, then a final 4000 bytes at 96000.
        /// </summary>
        public static ErrorCodes ReadSpecFile(AbstractServer server, uint size, ref byte[] data, Guid sessionGuid)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            if (size == 0)
                return ErrorCodes.NoError;
            int countBytes = (int)size;
            uint startPos = 0;
            uint readedBytes = 0;
            uint blockSize = 32000;
            // Progress is counted in full blocks, so 100000 bytes gives 3. The session state is
            // pushed only on failure and after every 1000th full block, that is every 32,000,000
            // bytes, and pending UI events are pumped at the same time.
            uint maxCurrentPercent = (size / blockSize);
            uint currentPercent = 0;

            ErrorCodes ec = ErrorCodes.NoError;
            ThreadPriority savedPriority = Thread.CurrentThread.Priority;

            try
            {
                // устанавливаем приоритет потока в Highest, чтобы главный интерфейсной поток не перебивал действия в этом потоке
                Thread.CurrentThread.Priority = ThreadPriority.Highest;

                while (countBytes > 0)
                {
                    // Last or only block: reads the remainder and leaves the loop.
                    if (countBytes <= blockSize)
                    {
                        ec = ReadSpecFile(server, startPos, (uint)countBytes, startPos, ref data, out readedBytes);
                        if (ec != ErrorCodes.NoError)
                        {
                            currentPercent = maxCurrentPercent;
                            server.UpdateSessionState(sessionGuid, maxCurrentPercent, currentPercent);

                            // On failure data is set to null, so callers do not receive a partly
                            // filled buffer.
                            data = null;
                            return ec;
                        }
                        break;
                    }

                    else
                    {
                        // A failed full block is reported as GenericError, dropping the block
                        // call's own code. A failed final block returns that code unchanged.
                        if (ReadSpecFile(server, startPos, blockSize, startPos, ref data, out readedBytes) != ErrorCodes.NoError)
                        {
                            data = null;

                            currentPercent = maxCurrentPercent;
                            server.UpdateSessionState(sessionGuid, maxCurrentPercent, currentPercent);

                            return ErrorCodes.GenericError;
                        }

                        startPos += blockSize;
                        countBytes -= (int)blockSize;

                        currentPercent++;
                        if ((currentPercent % 1000) == 0)
                        {
                            server.UpdateSessionState(sessionGuid, maxCurrentPercent, currentPercent);
                            NcApplication.DoEvents();
                        }
                    }
                }

            }

            finally
            {
                // Restores the caller's priority on every exit, including early returns and
                // exceptions.
                if (Thread.CurrentThread.Priority != savedPriority)
                    Thread.CurrentThread.Priority = savedPriority;
            }       // finally

            return ErrorCodes.NoError;
        }       // ReadSpecFile()


        /// <summary>
        /// Sends size bytes of data to remote offsets starting at 0, with the same block stepping
        /// and progress rules as ReadSpecFile. Unlike the read, it leaves data as it is on failure.
        /// </summary>
        public static ErrorCodes WriteSpecFile(AbstractServer server, uint size, ref byte[] data, Guid sessionGuid)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;


            if (size == 0)
                return ErrorCodes.NoError;
            int countBytes = (int)size;
            uint startPos = 0;
            uint writedBytes = 0;
            uint blockSize = 32000;
            uint maxCurrentPercent = (size / blockSize);
            uint currentPercent = 0;

            ErrorCodes ec = ErrorCodes.NoError;
            ThreadPriority savedPriority = Thread.CurrentThread.Priority;

            try
            {
                // устанавливаем приоритет потока в Highest, чтобы главный интерфейсной поток не перебивал действия в этом потоке
                Thread.CurrentThread.Priority = ThreadPriority.Highest;

                while (countBytes > 0)
                {
                    if (countBytes <= blockSize)
                    {
                        ec = WriteSpecFile(server, startPos, (uint)countBytes, startPos, ref data, out writedBytes);
                        if (ec != ErrorCodes.NoError)
                        {
                            currentPercent = maxCurrentPercent;
                            server.UpdateSessionState(sessionGuid, maxCurrentPercent, currentPercent);

                            return ec;
                        }
                        break;
                    }

                    else
                    {
                        // As in reading, a failed full block becomes GenericError.
                        if (WriteSpecFile(server, startPos, blockSize, startPos, ref data, out writedBytes) != ErrorCodes.NoError)
                        {
                            currentPercent = maxCurrentPercent;
                            server.UpdateSessionState(sessionGuid, maxCurrentPercent, currentPercent);

                            return ErrorCodes.GenericError;
                        }

                        startPos += blockSize;
                        countBytes -= (int)blockSize;

                        currentPercent++;
                        if ((currentPercent % 1000) == 0)
                        {
                            server.UpdateSessionState(sessionGuid, maxCurrentPercent, currentPercent);
                            NcApplication.DoEvents();
                        }
                    }
                }

            }

            finally
            {
                if (Thread.CurrentThread.Priority != savedPriority)
                    Thread.CurrentThread.Priority = savedPriority;
            }       // finally

            return ErrorCodes.NoError;
        }       // WriteSpecFile()



        #endregion

        #region ============ Wizard specific public functions ============
        /// <summary>
        /// Checks a file name on the server. The answer is carried only by the returned code,
        /// because the reply bytes are not examined. Names must be 1 to 256 characters and are sent
        /// as ASCII in op_data starting at offset 0.
        /// </summary>
        public static ErrorCodes IsNativeFileExist(AbstractServer server, string filename)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected || String.IsNullOrEmpty(filename) || filename.Length > 256)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes = null;
            int recvBytesCount = 0;
            byte[] filenameBuf = null;

            try
            {
                spfc = new SpecFileCommand_t();
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.IsFileExists;

                filenameBuf = Encoding.ASCII.GetBytes(filename);
                Array.Copy(filenameBuf, 0, spfc.op_data, 0, filenameBuf.Length);

                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) return ec;

            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same request shape as IsNativeFileExist, but with the RemoveFile operation.
        /// </summary>
        public static ErrorCodes RemoveNativeFile(AbstractServer server, string filename)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected || String.IsNullOrEmpty(filename) || filename.Length > 256)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes = null;
            int recvBytesCount = 0;
            byte[] filenameBuf = null;

            try
            {
                spfc = new SpecFileCommand_t();
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.RemoveFile;

                filenameBuf = Encoding.ASCII.GetBytes(filename);
                Array.Copy(filenameBuf, 0, spfc.op_data, 0, filenameBuf.Length);

                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) return ec;

            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Opens the named file on the server with a size query, reads it whole, then closes the
        /// transfer with EndIo. A zero-length file returns NoError and leaves data null. The outer
        /// finally ends the session and restores thread priority on every exit path.
        /// </summary>
        public static ErrorCodes ReadNativeFile(AbstractServer server, string filename, out byte[] data)
        {
            data = null;

            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected || String.IsNullOrEmpty(filename) || filename.Length > 256)
                return ErrorCodes.GenericError;

            uint native_file_size = 0;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes = null;
            int recvBytesCount = 0;
            byte[] filenameBuf = null;

            Guid sessionGuid = server.StartOfSession(SessionReasons.ReadFile);
            ThreadPriority savedPriority = Thread.CurrentThread.Priority;

            try
            {
                try
                {
                    // устанавливаем приоритет потока в Highest, чтобы главный интерфейсной поток не перебивал действия в этом потоке
                    Thread.CurrentThread.Priority = ThreadPriority.Highest;

                    spfc = new SpecFileCommand_t();
                    spfc.fileop = (uint)SpecFileCommand_t.FileOp.GetNativeFileSize;

                    filenameBuf = Encoding.ASCII.GetBytes(filename);
                    Array.Copy(filenameBuf, 0, spfc.op_data, 0, filenameBuf.Length);


                    ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    if (ec != ErrorCodes.NoError) return ec;

                    // The size reply must be exactly 4 bytes. Otherwise the transfer is closed
                    // with EndIo and FsSizeError is returned.
                    if (recvBytesCount != 4)
                    {
                        spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                        server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                        return ErrorCodes.FsSizeError;
                    }

                    native_file_size = BitConverter.ToUInt32(recvBytes, 0);

                    if (native_file_size == 0)
                    {
                        spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                        server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                        return ErrorCodes.NoError;
                    }
                }

                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return ErrorCodes.ExceptionError;
                }

                // If allocation fails, the transfer is still closed with EndIo before
                // Error_mem_alloc is returned.
                try
                {
                    data = new byte[native_file_size];
                }

                catch (Exception exc)
                {
                    Logger.LogException(exc);

                    spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                    server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    return ErrorCodes.Error_mem_alloc;
                }

                // data has exactly the reported file size, and ReadSpecFile fills it block by
                // block.
                ec = ReadSpecFile(server, native_file_size, ref data, sessionGuid);
                if (ec != ErrorCodes.NoError) return ec;

                spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);

            }

            finally
            {
                server.EndOfSession(sessionGuid);
                if (Thread.CurrentThread.Priority != savedPriority)
                    Thread.CurrentThread.Priority = savedPriority;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Text form of ReadNativeFile. Bytes are decoded as ASCII, so bytes above 127 become
        /// question marks, and an empty or absent file gives an empty string.
        /// </summary>
        public static ErrorCodes ReadNativeFile(AbstractServer server, string filename, out string content)
        {
            content = "";
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            byte[] data;
            ec = ReadNativeFile(server, filename, out data);
            if (ec != ErrorCodes.NoError) return ec;

            if (data != null && data.Length > 0)
            {
                content = Encoding.ASCII.GetString(data);
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Creates a remote file of data.Length bytes (0 when data is null or empty), uploads the
        /// bytes, stores them under filename with SaveToMap, and closes with EndIo. Failures in the
        /// create step are returned before any session starts, and an exception there maps to
        /// FsCreateNcFileError.
        /// </summary>
        public static ErrorCodes WriteNativeFile(AbstractServer server, string filename, byte[] data, bool lockNcSave)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected || String.IsNullOrEmpty(filename) || filename.Length > 256)
                return ErrorCodes.GenericError;

            uint native_file_size = 0;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes = null;
            int recvBytesCount = 0;
            byte[] filenameBuf = null;

            try
            {
                if (data != null && data.Length > 0)
                    native_file_size = (uint)data.Length;

                spfc = new SpecFileCommand_t();
                // fileop is assigned after Create, so the operation sent is
                // CreateNativeFileForWrite.
                spfc.Create(native_file_size);
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.CreateNativeFileForWrite;
                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) return ec;
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.FsCreateNcFileError;
            }

            ThreadPriority savedPriority = Thread.CurrentThread.Priority;
            // The session covers only the upload, the save and the closing EndIo.
            Guid sessionGuid = server.StartOfSession(SessionReasons.SaveFile);

            try
            {
                // устанавливаем приоритет потока в Highest, чтобы главный интерфейсной поток не перебивал действия в этом потоке
                Thread.CurrentThread.Priority = ThreadPriority.Highest;


                // For size 0 this returns NoError at once, so only SaveToMap and EndIo are sent.
                ec = WriteSpecFile(server, native_file_size, ref data, sessionGuid);
                if (ec != ErrorCodes.NoError)
                {
                    spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                    server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    return ec;
                }


                // The same command object is reused. Only fileop and the name in op_data are
                // written before the save request.
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.SaveToMap;
                filenameBuf = Encoding.ASCII.GetBytes(filename);
                Array.Copy(filenameBuf, 0, spfc.op_data, 0, filenameBuf.Length);

                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);

                // EndIo is sent even if SaveToMap failed, and its own result is ignored; the
                // SaveToMap code is returned afterwards. With lockNcSave set, the LockNcSave flag
                // goes into op_params bytes 0-3.
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                if (lockNcSave)
                {
                    Array.Copy(BitConverter.GetBytes((uint)SpecFileCommand_t.EndIoFlags.LockNcSave), 0, spfc.op_params, 0, 4);
                }
                server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);

                if (ec != ErrorCodes.NoError) return ec;
            }

            finally
            {
                server.EndOfSession(sessionGuid);
                if (Thread.CurrentThread.Priority != savedPriority)
                    Thread.CurrentThread.Priority = savedPriority;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Encodes content as ASCII and delegates to the byte overload. Null or empty content
        /// creates an empty remote file. Any exception while encoding or writing is reported as
        /// Error_mem_alloc.
        /// </summary>
        public static ErrorCodes WriteNativeFile(AbstractServer server, string filename, string content, bool lockNcSave)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            byte[] data = null;
            ErrorCodes ec = ErrorCodes.NoError;

            try
            {

                if (!String.IsNullOrEmpty(content))
                {
                    data = Encoding.ASCII.GetBytes(content);
                }

                ec = WriteNativeFile(server, filename, data, lockNcSave);
                if (ec != ErrorCodes.NoError) return ec;

            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.Error_mem_alloc;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Asks the server which file name it uses for the given kind, placing kind in op_params
        /// bytes 0-3. An empty reply yields Error_file_absent. The whole reply array is decoded as
        /// ASCII, whatever recvBytesCount says.
        /// </summary>
        public static ErrorCodes GetNativeFileName(AbstractServer server, NativeFileNames kind, out string filename)
        {
            filename = "";
            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes = null;
            int recvBytesCount = 0;

            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            try
            {
                spfc = new SpecFileCommand_t();
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.GetNativeFileName;

                // добавим тип файла для получения через MDC
                Array.Copy(BitConverter.GetBytes((uint)kind), spfc.op_params, 4);

                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) return ec;

                if (recvBytes == null || recvBytes.Length == 0 || recvBytesCount == 0)
                {
                    return ErrorCodes.Error_file_absent;
                }

                filename = Encoding.ASCII.GetString(recvBytes);

            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Fetches the list of log file names. Create(MainLog) returns the list size in 4 bytes,
        /// the list is read whole, and after a LogHeader_t header it holds fixed 32-byte ASCII name
        /// records. For a list of header size plus 70 bytes, two names come back and the last 6
        /// bytes are ignored. log_filenames stays null on any failure.
        /// </summary>
        public static ErrorCodes GetMainLog(AbstractServer server, out string[] log_filenames)
        {
            log_filenames = null;

            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;
            byte[] recvBytes;
            int recvBytesCount;

            uint size = 0;
            byte[] data;
            int countBytes = 0;
            int currentOffset = 0;

            LogHeader_t lh;

            Guid sessionGuid = Guid.Empty;

            try
            {
                recvBytes = null;
                recvBytesCount = 0;
                spfc = new SpecFileCommand_t();
                lh = new LogHeader_t();

                List<string> lfs = new List<string>();

                sessionGuid = server.StartOfSession(SessionReasons.ReadFile);

                try
                {
                    spfc.Create(SpecFileCreateOp.MainLog);
                    ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    if (ec != ErrorCodes.NoError) return ec;
                    if (recvBytesCount != 4 || recvBytes == null) return ErrorCodes.Error_file_absent;

                    // The size comes from the first 4 bytes of the reply, and zero is treated as
                    // an absent list.
                    size = BitConverter.ToUInt32(recvBytes, 0);
                    if (size == 0) return ErrorCodes.Error_file_absent;

                    data = new byte[size];

                    ec = ReadSpecFile(server, size, ref data, sessionGuid);
                    if (ec != ErrorCodes.NoError) return ec;

                    countBytes = (int)size;

                    ec = MarshalHelper.ByteArrayToStruct<LogHeader_t>(data, currentOffset, ref lh);
                    if (ec != ErrorCodes.NoError) return ec;
                    currentOffset += (int)MarshalHelper.SizeOf(lh);
                    countBytes -= (int)MarshalHelper.SizeOf(lh);

                    while (countBytes >= 32)
                    {
                        // Each 32-byte slot is decoded and passed through
                        // TextUtilites.TrimUnprintableChars before it is stored.
                        string s = TextUtilites.TrimUnprintableChars(Encoding.ASCII.GetString(data, currentOffset, 32));
                        lfs.Add(s);
                        currentOffset += 32;
                        countBytes -= 32;
                    }

                    log_filenames = lfs.ToArray();

                }

                finally
                {
                    // Runs on every exit from the inner block, including early returns. The
                    // session ends and EndIo is sent even when the Create request itself failed.
                    server.EndOfSession(sessionGuid);
                    spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                    server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                }
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads one log file, named as in GetMainLog's list with 1 to 32 characters, and returns
        /// it as text. A date line comes first when the name parses as hex.
        /// </summary>
        public static ErrorCodes GetLog(AbstractServer server, string log_filename, out string log_text)
        {
            log_text = String.Empty;

            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected || String.IsNullOrEmpty(log_filename) || log_filename.Length > 32)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;

            byte[] recvBytes = null;
            int recvBytesCount = 0;
            uint size = 0;
            byte[] logData = null;

            Guid sessionGuid = Guid.Empty;

            byte[] tempBuff = null;

            string strDateTime = String.Empty;

            try
            {
                spfc = new SpecFileCommand_t();
                sessionGuid = server.StartOfSession(SessionReasons.ReadFile);


                try
                {
                    if (Encoding.ASCII.GetByteCount(log_filename) > 32)
                        return ErrorCodes.GenericError;
                    
                    tempBuff = Encoding.ASCII.GetBytes(log_filename);

                    spfc.Create(SpecFileCreateOp.Log);
                    Array.Copy(tempBuff, 0, spfc.op_data, 0, tempBuff.Length);
                    ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    if (ec != ErrorCodes.NoError) return ec;

                    if (recvBytesCount != 4 || recvBytes == null) return ErrorCodes.Error_file_absent;

                    size = BitConverter.ToUInt32(recvBytes, 0);
                    // A zero size leaves logData null, so GetLogText returns an empty string and
                    // the finally below sends no EndIo.
                    if (size > 0)
                    {
                        logData = new byte[size];

                        ec = ReadSpecFile(server, size, ref logData, sessionGuid);
                        if (ec != ErrorCodes.NoError) return ec;
                    }

                    // конвертим имя файла в дату и время
                    ulong log_filename_u64;
                    // The name's hex value is divided by 1,000,000 to get seconds for
                    // UnixTimeToLocalDateTime. A value of 1,700,000,000,123,456 gives
                    // 1,700,000,000 seconds. A name that does not parse simply has no date line.
                    if (BaseInvariantDataParser.TryParseHex64(log_filename, out log_filename_u64))
                    {
                        DateTime dtTime;

                        TimeUtilites.UnixTimeToLocalDateTime((uint)(log_filename_u64 / 1000000), out dtTime);
                        // Formatted with the invariant culture and ended with CRLF, so the log
                        // text starts on the next line.
                        strDateTime = dtTime.ToString(CultureInfo.InvariantCulture) + "\r\n";
                    }

                    log_text = strDateTime + GetLogText(logData);
                }

                finally
                {
                    server.EndOfSession(sessionGuid);

                    if (size > 0)
                    {
                        spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                        server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    }
                }
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Formats raw log bytes as fixed 512-byte ASCII records of ';'-separated fields. Each
        /// record with at least seven fields becomes one text entry, and shorter records are
        /// skipped.
        /// </summary>
        public static String GetLogText(byte[] data)
        {
            if (data == null)
                return String.Empty;

            int size = data.Length;
            int currentOffset = 0;

            string str;
            string sl = String.Empty;

            ulong uli64 = 0;
            UInt32 seconds = 0;

            while (size >= 512)
            {
                string x;
                str = "";

                // The offset advances before reading, so bytes 0-511 are never decoded. For 1024
                // bytes only the record at 512 is read, and the second pass breaks because offset
                // 1024 reaches the end.
                size -= 512;
                currentOffset += 512;

                if (currentOffset >= data.Length)
                    break;

                x = Encoding.ASCII.GetString(data, currentOffset, 512);

                string[] vals = x.Split(';');

                if (vals.Length >= 7)
                {
                    int cln = 0;
                    int chan = 0;
                    int ax = 0;
                    int dr = 0;
                    double value = 0;
                    UInt64 useconds = 0;
                    int mseconds;

                    if (!String.IsNullOrEmpty(vals[(int)LogLine.Fields.dt]) && BaseInvariantDataParser.TryParseHex64(vals[(int)LogLine.Fields.dt], out uli64))
                    {
                        // The dt field is a hex count of microseconds. A value of
                        // 1,700,000,000,250,700 splits into 1,700,000,000 seconds and 250,700
                        // microseconds.
                        seconds = (uint)(uli64 / (ulong)1000000);
                        useconds = uli64 - seconds * ((ulong)1000000);

                        DateTime dtTime;

                        TimeUtilites.UnixTimeToLocalDateTime(seconds, out dtTime);
                        string t = dtTime.ToString(CultureInfo.InvariantCulture); 

                        // Rounds microseconds to milliseconds, with exact halves going down.
                        // 250,700 gives ceil(250.2) = 251, while 1,500 gives ceil(1.0) = 1.
                        mseconds = (int)Math.Ceiling(useconds / (double)1000 - 0.5); // количество миллисекунд
                        str += t + " " + useconds.ToString("D6") + " мкс (" + mseconds.ToString("D3") + " мс)\r\n";
                    }

                    // cln is printed whenever it parses. chan, ax and dr are printed only when
                    // positive.
                    if (!String.IsNullOrEmpty(vals[(int)LogLine.Fields._cln]) && BaseInvariantDataParser.TryParseInt32(vals[(int)LogLine.Fields._cln], out cln))
                        str += "cln " + cln.ToString();

                    if (!String.IsNullOrEmpty(vals[(int)LogLine.Fields._chan]) && BaseInvariantDataParser.TryParseInt32(vals[(int)LogLine.Fields._chan], out chan) && chan > 0)
                        str += ", chan " + chan.ToString();

                    if (!String.IsNullOrEmpty(vals[(int)LogLine.Fields._ax]) && BaseInvariantDataParser.TryParseInt32(vals[(int)LogLine.Fields._ax], out ax) && ax > 0)
                        str += ", ax " + ax.ToString();

                    if (!String.IsNullOrEmpty(vals[(int)LogLine.Fields._dr]) && BaseInvariantDataParser.TryParseInt32(vals[(int)LogLine.Fields._dr], out dr) && dr > 0)
                        str += ", dr " + dr.ToString();

                    // The value is checked as a double but printed as the original field text.
                    if (!String.IsNullOrEmpty(vals[(int)LogLine.Fields._value]) && BaseInvariantDataParser.TryParseDouble(vals[(int)LogLine.Fields._value], out value))
                        str += ", value " + vals[(int)LogLine.Fields._value];

                    // The free-text field ends with its own CRLF. Together with the one added
                    // below, this leaves a blank line after the entry.
                    if (!String.IsNullOrEmpty(vals[(int)LogLine.Fields._str]))
                    {
                        string s = vals[(int)LogLine.Fields._str];
                        s = TextUtilites.TrimUnprintableChars(s);
                        s = s.Trim() + "\r\n";
                        str += ", ";
                        str += s;
                    }

                    sl += str + "\r\n";
                }
            }

            return sl;
        }

        /// <summary>
        /// Sends the ClearLogs operation as one request, with no session and no EndIo.
        /// </summary>
        public static ErrorCodes ClearLogs(AbstractServer server)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;


            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;

            byte[] recvBytes = null;
            int recvBytesCount = 0;

            try
            {
                spfc = new SpecFileCommand_t();
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.ClearLogs;

                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) 
                    return ec;
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Like ClearLogs, but sends DeleteLogsDir.
        /// </summary>
        public static ErrorCodes DeleteLogs(AbstractServer server)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;

            byte[] recvBytes = null;
            int recvBytesCount = 0;

            try
            {
                spfc = new SpecFileCommand_t();
                spfc.fileop = (uint)SpecFileCommand_t.FileOp.DeleteLogsDir;

                ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                if (ec != ErrorCodes.NoError) 
                    return ec;
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the NcMachParam_t block. The server's reported size must equal Marshal.SizeOf of
        /// the local struct, otherwise Error_file_size is returned. The bytes are then read and
        /// unmarshalled into mp, which is default-initialised before any check.
        /// </summary>
        public static ErrorCodes ReadMpFromNc(AbstractServer server, out NcMachParam_t mp)
        {
            mp = new NcMachParam_t();
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;

            Guid sessionGuid = Guid.Empty;

            byte[] recvBytes = null;
            int recvBytesCount = 0;

            byte[] buff = null;
            int buff_size = 0;
            int startPos = 0;

            uint nc_mp_size = 0;

            try
            {
                spfc = new SpecFileCommand_t();
                sessionGuid = server.StartOfSession(SessionReasons.ReadFile);

                try
                {
                    buff_size = Marshal.SizeOf(mp);
                    buff = new byte[buff_size];

                    spfc.Create((uint)buff_size, SpecFileCreateOp.Mp);
                    ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    if (ec != ErrorCodes.NoError) 
                        return ec;

                    if (recvBytesCount != 4 || recvBytes == null) 
                        return ErrorCodes.Error_file_absent;

                    nc_mp_size = BitConverter.ToUInt32(recvBytes, 0);
                    if (nc_mp_size == 0) 
                        return ErrorCodes.Error_file_absent;

                    // A size mismatch stops before any block is read.
                    if (nc_mp_size != buff_size)
                        return ErrorCodes.Error_file_size;

                    ec = ReadSpecFile(server, nc_mp_size, ref buff, sessionGuid);
                    if (ec != ErrorCodes.NoError)
                    { 
                        return ec;
                    }

                    ec = MarshalHelper.ByteArrayToStruct<NcMachParam_t>(buff, startPos, ref mp);
                    if (ec != ErrorCodes.NoError)
                    {
                        return ec;
                    }
                }

                finally
                {
                    // Here EndIo is sent before the session ends, the reverse of the other
                    // readers, and it goes out on every exit from the inner block.
                    spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                    server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    server.EndOfSession(sessionGuid);
                }
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Marshals mp to bytes, opens the parameter block with the same size check as
        /// ReadMpFromNc, and uploads it. The closing EndIo tells the server to apply or to cancel.
        /// </summary>
        public static ErrorCodes WriteMpToNc(AbstractServer server, NcMachParam_t mp)
        {
            if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected)
                return ErrorCodes.GenericError;

            ErrorCodes ec = ErrorCodes.NoError;
            SpecFileCommand_t spfc;

            Guid sessionGuid = Guid.Empty;

            byte[] recvBytes = null;
            int recvBytesCount = 0;

            byte[] buff = null;
            int buff_size = 0;
            int startPos = 0;

            uint nc_mp_size = 0;

            try
            {
                spfc = new SpecFileCommand_t();
                sessionGuid = server.StartOfSession(SessionReasons.SaveFile);

                try
                {
                    buff_size = Marshal.SizeOf(mp);
                    buff = new byte[buff_size];

                    ec = MarshalHelper.StructToByteArray(mp, ref buff, startPos);
                    if (ec != ErrorCodes.NoError)
                    {
                        return ec;
                    }

                    spfc.Create((uint)buff_size, SpecFileCreateOp.Mp);
                    ec = server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                    if (ec != ErrorCodes.NoError) 
                        return ec;

                    // Assigning ec inside the return keeps the failure code visible to the finally
                    // block, which picks MpCancel from it.
                    if (recvBytesCount != 4 || recvBytes == null) 
                        return ec = ErrorCodes.Error_file_absent;

                    nc_mp_size = BitConverter.ToUInt32(recvBytes, 0);
                    if (nc_mp_size == 0) 
                        return ec = ErrorCodes.Error_file_absent;

                    if (nc_mp_size != buff_size)
                        return ec = ErrorCodes.Error_file_size;

                    ec = WriteSpecFile(server, nc_mp_size, ref buff, sessionGuid);
                    if (ec != ErrorCodes.NoError) 
                        return ec;

                    ec = MarshalHelper.ByteArrayToStruct<NcMachParam_t>(buff, startPos, ref mp);
                    if (ec != ErrorCodes.NoError)
                    {
                        return ec;
                    }
                }
                finally
                {
                    server.EndOfSession(sessionGuid);

                    startPos = 0;

                    // MpApply is sent only when ec is NoError at this point. Any recorded failure
                    // sends MpCancel in op_params bytes 0-3.
                    if (ec == ErrorCodes.NoError)
                        Array.Copy(BitConverter.GetBytes((uint)SpecFileCommand_t.EndIoFlags.MpApply), 0, spfc.op_params, startPos, 4);
                    else
                        Array.Copy(BitConverter.GetBytes((uint)SpecFileCommand_t.EndIoFlags.MpCancel), 0, spfc.op_params, startPos, 4);
                    spfc.fileop = (uint)SpecFileCommand_t.FileOp.EndIo;
                    server.NcFunctions.HandleSpecFile(spfc, out recvBytes, out recvBytesCount);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                // Exceptions caught here, including ones thrown from the finally, end as
                // ExceptionError.
                ec = ErrorCodes.ExceptionError;
            }

            if (ec != ErrorCodes.NoError) return ec;
            return ErrorCodes.NoError;
        }

        #endregion
    }
}
