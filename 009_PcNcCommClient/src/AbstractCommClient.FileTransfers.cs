/*
 * Builds file and directory requests for the NC server, serialises them and hands each buffer to
 * the receive helper that matches the expected reply. Most methods that take a filename reject a
 * null or empty name, create an NcRequest with a kind (GetData, SetData or Command) and a file
 * request subtype, and pack a payload into fileRequest.transferredToNcData. The byte length of
 * that payload goes into transferredToNcDataSize. Create and delete calls also wait on
 * WaitForFileOperation after a successful reply. The handle returned by an open call is what the
 * matching read, write and end calls take. Direct writing uses a 64-bit handle and no filename.
 */
using System;
using System.IO;
using System.Text;
using EvvaVo;

namespace PcNcCommClient
{
	/// <summary>
	/// Class to unify comunication to ncq server from different clients.
	/// </summary>
	public partial class AbstractCommClient :AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
	{
		#region INcFunctions for File transfers

        /// <summary>
        /// Payload layout: index, then the UTF-16 name's byte count, then the name bytes. The name
        /// "AB" is 4 bytes, so with INTSIZE at 4 (the width BitConverter gives an int) the payload
        /// is 4 + 4 + 4 = 12 bytes.
        /// </summary>
        public virtual ErrorCodes GetChildFileInfo(string filename, int index, out NcFileInfo fileInfo)
        {
            // Set before validation so the caller sees null on every early exit, including the
            // empty-name rejection.
            fileInfo = null;

            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_File(NcFileRequestType.ChildFileInfo);
                // Encoding.Unicode is UTF-16 little-endian, so a character in the basic plane
                // counts 2 bytes. The same count is used for the length prefix and for the size
                // total, so the two cannot disagree.
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    // The size is reset, then increased next to each write, so after the block it
                    // equals the number of bytes in the stream.
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(index), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;

                    // ToArray copies the stream contents, so the array stays valid after the using
                    // block disposes the stream.
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                // If serialisation fails, the method returns before anything reaches a receive
                // helper.
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                // Only building and serialising are covered here. The receive call sits below the
                // try, so this handler does not wrap it.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The result code and the fileInfo filled by ReceiveNcFileInfo are passed back to the
            // caller unchanged.
            return ReceiveNcFileInfo(sendBuff, out fileInfo);
        }
        /// <summary>
        /// Unlike the length-prefixed requests, this payload is the bare UTF-16 name, and its size
        /// equals the name's byte count. Success needs two steps to pass: the immediate reply and
        /// then the completion wait.
        /// </summary>
        public virtual ErrorCodes CreateDirectory(string filename)
        {
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;
            
            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            // Rejects names whose bytes would not fit the transmit buffer once the fixed request
            // header and room for five ints are taken off. A 10-character ASCII name counts 20
            // bytes against that limit.
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.CreateDir);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The wait below is reached only when the server's reply is NoError. Any other code
            // from ReceiveVoid is returned as is.
            ErrorCodes functionRC = ReceiveVoid(sendBuff);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            // Waits for the server to report the directory creation for this same name. A
            // non-NoError result here means the request was accepted but the operation did not
            // finish as expected.
            functionRC = WaitForFileOperation(EwiFileKinds.CreateDir, filename);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Same shape as CreateDirectory, with the RemoveDir request type and the RemoveDir wait
        /// kind.
        /// </summary>
        public virtual ErrorCodes RemoveDirectory(string filename)
        {
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            // Same limit as the other single-name requests: name bytes must fit the transmit
            // buffer after the fixed header and five ints.
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.RemoveDir);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The removal is confirmed in two stages: the reply code, then the completion wait for
            // the same name.
            ErrorCodes functionRC = ReceiveVoid(sendBuff);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            functionRC = WaitForFileOperation(EwiFileKinds.RemoveDir, filename);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Same sequence as CreateDirectory: bare UTF-16 name payload, ReceiveVoid, then
        /// WaitForFileOperation with the CreateFile kind.
        /// </summary>
        public virtual ErrorCodes CreateFile(string filename)
        {
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;
            
            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long
            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.CreateFile);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The file-creation wait runs only after a NoError reply, so a rejected request never
            // waits.
            ErrorCodes functionRC = ReceiveVoid(sendBuff);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            functionRC = WaitForFileOperation(EwiFileKinds.CreateFile, filename);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Reads the counter held by the server for this file. The request is GetData and the reply
        /// is a single int.
        /// </summary>
        public virtual ErrorCodes GetUseCounter(string filename, out int counter)
        {
            // Zero is the value left in counter when validation, serialisation or the receive
            // fails early.
            counter = 0;

            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long
            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_File(NcFileRequestType.GetFileCounter);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // ReceiveIntData supplies both the return code and the counter value.
            return ReceiveIntData(sendBuff, out counter);
        }
        /// <summary>
        /// Same payload as GetUseCounter, but sent as SetData with IncFileCounter. The int in the
        /// reply is placed in counter.
        /// </summary>
        public virtual ErrorCodes IncrementUseCounter(string filename, out int counter)
        {
            counter = 0;

            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long

            byte[] sendBuff = null;
            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.IncFileCounter);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ReceiveIntData(sendBuff, out counter);
        }
        /// <summary>
        /// Mirror of IncrementUseCounter using DecFileCounter. counter stays 0 on any early
        /// failure.
        /// </summary>
        public virtual ErrorCodes DecrementUseCounter(string filename, out int counter)
        {
            counter = 0;

            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.DecFileCounter);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ReceiveIntData(sendBuff, out counter);
        }
        /// <summary>
        /// The request type is RemoveFile, and the completion wait uses EwiFileKinds.RemoveFile for
        /// the same name.
        /// </summary>
        public virtual ErrorCodes DeleteFile(string filename)
        {
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.RemoveFile);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // As with the other create and delete calls, the completion wait runs only after a
            // NoError reply.
            ErrorCodes functionRC = ReceiveVoid(sendBuff);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            functionRC = WaitForFileOperation(EwiFileKinds.RemoveFile, filename);
            if (functionRC != ErrorCodes.NoError)
                return functionRC;

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Opens a server-side read session. The reply carries two ints, a handle and a size, and
        /// the handle is what ReadFile and EndFileReading take later. The request kind is SetData
        /// even though data is read.
        /// </summary>
        public virtual ErrorCodes OpenFileForReading(string filename, out int handle, out int size)
        {
            // Both outputs stay 0 when the call fails before a reply is decoded.
            handle = 0;
            size = 0;
            
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
            if (bytesInFName > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 5 * NcRequest.INTSIZE))
                return ErrorCodes.GenericError; //name is too long

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.OpenFileForReading);
                request.MainType.fileRequest.transferredToNcData = System.Text.Encoding.Unicode.GetBytes(filename);
                request.MainType.fileRequest.transferredToNcDataSize = (uint)bytesInFName;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // ReceiveTwoIntData decodes the reply's two ints into handle and size, in that order.
            return ReceiveTwoIntData(sendBuff, out handle, out size);
        }
        /// <summary>
        /// Payload layout: handle, startPos, count, name byte count, then the UTF-16 name. The name
        /// "AB" gives a 16-byte header plus 4 name bytes, with INTSIZE at 4. The same count and
        /// data_offset are also passed to ReceiveNcData, which places the returned bytes into data.
        /// </summary>
        public virtual ErrorCodes ReadFile(string filename, int handle, int startPos
            , int count, int data_offset, ref byte[] data, out int received_count)
        {
            // received_count stays 0 unless ReceiveNcData sets it.
            received_count = 0;
            
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_File(NcFileRequestType.Read);
                // This path has no transmit-buffer length check, unlike the single-name requests.
                // The name bytes go straight into the payload.
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(handle), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(startPos), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(count), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The byte count actually returned is reported in received_count. It can differ from
            // the count that was requested.
            return ReceiveNcData(sendBuff, count, data_offset, ref data, out received_count);
            
        }
        /// <summary>
        /// Closes the read session: the handle first, then the length-prefixed name. The reply
        /// carries no data.
        /// </summary>
        public virtual ErrorCodes EndFileReading(string filename, int handle)
        {
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.EndReading);
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(handle), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The ReceiveVoid result is the method's result.
            return ReceiveVoid(sendBuff);
        }
        /// <summary>
        /// Payload layout: the intended file size, the name byte count, then the name. The reply is
        /// a single int used as the write handle for WriteFile and EndFileWriting.
        /// </summary>
        public virtual ErrorCodes OpenFileForWriting(string filename, out int handle, int size)
        {
            handle = 0;

            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            try
            {
                // prepare and serialise request
                byte[] sendBuff = null;
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.OpenFileForWriting);
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(size), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;

                // This receive sits inside the try, so an exception raised during it is logged and
                // returned as GenericError, unlike the methods that return their receive call
                // directly.
                ErrorCodes res = ReceiveIntData(sendBuff, out handle);
                if (res != ErrorCodes.NoError)
                    return res;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Sent as a Command. Layout: handle, startPos, count, blockSize, name, then count bytes
        /// taken from data starting at data_offset.
        /// </summary>
        public virtual ErrorCodes WriteFile(string filename, int handle, int startPos
            , int count, int data_offset, byte[] data, out int saved_count)
        {
            saved_count = 0;

            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            try
            {
                // prepare and serialise request
                byte[] sendBuff = null;
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_File(NcFileRequestType.Write);
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(handle), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(startPos), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(count), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    // blockSize covers the name bytes plus the data bytes. For name "AB" (4 bytes)
                    // and count 100 it is 104, and with INTSIZE at 4 the whole payload is 16 + 4 +
                    // 100 = 120 bytes.
                    int blockSize = count + bytesInFName;
                    ms.Write(BitConverter.GetBytes(blockSize), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;                    
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
                    // With count of zero or less, no data bytes are appended, although count still
                    // appears in the header and in blockSize.
                    if (count > 0)
                    {
                        // If data_offset plus count runs past the end of data, or data is null,
                        // MemoryStream.Write throws. The catch below logs that and returns
                        // GenericError.
                        ms.Write(data, data_offset, count);
                        request.MainType.fileRequest.transferredToNcDataSize += (uint)count;
                    }
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;

                // The int in the reply becomes saved_count, the number of bytes the server reports
                // as written.
                ErrorCodes res = ReceiveIntData(sendBuff, out saved_count);
                if (res != ErrorCodes.NoError)
                    return res;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Closes the write session opened by OpenFileForWriting, using the same handle-plus-name
        /// layout as EndFileReading.
        /// </summary>
        public virtual ErrorCodes EndFileWriting(string filename, int handle)
        {
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.EndWriting);
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(handle), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ReceiveVoid(sendBuff);
        }

        /// <summary>
        /// Same payload as OpenFileForWriting: size, name byte count, name. The reply is decoded as
        /// an unsigned 64-bit handle for WriteFileDirect and EndFileWritingDirect.
        /// </summary>
        public virtual ErrorCodes OpenFileForWritingDirect(string filename, out ulong handle, int size)
        {
            handle = 0;

            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            try
            {
                // prepare and serialise request
                byte[] sendBuff = null;
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.OpenFileForWritingDirect);
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(size), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;

                // The UInt64 receive is inside the try, so its exceptions are also logged and
                // mapped to GenericError.
                ErrorCodes res = ReceiveUInt64(sendBuff, out handle);
                if (res != ErrorCodes.NoError)
                    return res;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Carries no filename: the 64-bit handle alone identifies the target. Layout: handle,
        /// startPos, count, then count data bytes.
        /// </summary>
        public virtual ErrorCodes WriteFileDirect(ulong handle, int startPos, int count, int data_offset, byte[] data, out int saved_count)
        {
            saved_count = 0;

            try
            {
                // prepare and serialise request
                byte[] sendBuff = null;
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_File(NcFileRequestType.WriteDirect);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    // BitConverter.GetBytes on a ulong yields 8 bytes, and LNGSIZE of them are
                    // written. With LNGSIZE at 8 and INTSIZE at 4, a count of 100 gives a payload
                    // of 8 + 4 + 4 + 100 = 116 bytes.
                    ms.Write(BitConverter.GetBytes(handle), 0, NcRequest.LNGSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.LNGSIZE;
                    ms.Write(BitConverter.GetBytes(startPos), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(count), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (count > 0)
                    {
                        // The same bounds rule as WriteFile applies. A range outside data throws
                        // and ends as GenericError.
                        ms.Write(data, data_offset, count);
                        request.MainType.fileRequest.transferredToNcDataSize += (uint)count;
                    }
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;

                // saved_count receives the int from the reply.
                ErrorCodes res = ReceiveIntData(sendBuff, out saved_count);
                if (res != ErrorCodes.NoError)
                    return res;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// The payload is just the 64-bit handle. There is no name and no other field.
        /// </summary>
        public virtual ErrorCodes EndFileWritingDirect(ulong handle)
        {
            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.EndWritingDirect);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(handle), 0, NcRequest.LNGSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.LNGSIZE;
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ReceiveVoid(sendBuff);
        }

        /// <summary>
        /// The new type is cast to uint and written as INTSIZE bytes ahead of the length-prefixed
        /// name, so the server reads the type before the name.
        /// </summary>
        public virtual ErrorCodes ChangeNcFileType(string filename, FileTypes newType)
        {
            if (String.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;

            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_File(NcFileRequestType.ChangeType);
                int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
                using (MemoryStream ms = new MemoryStream())
                {
                    request.MainType.fileRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes((uint)newType), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
                    request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
                    if (bytesInFName > 0)
                        ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
                    request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
                    request.MainType.fileRequest.transferredToNcData = ms.ToArray();
                }
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The ReceiveVoid result is the method's result. No completion wait follows, unlike
            // the create and delete calls.
            return ReceiveVoid(sendBuff);
        }

        /// <summary>
        /// Sends a request with no payload. The reply's two ints are placed in count and
        /// free_count, in that order.
        /// </summary>
        public virtual ErrorCodes GetFileMessagesInfo(out int count, out int free_count)
        {
            count = 0;
            free_count = 0;
            byte[] sendBuff = null;

            try
            {
                // prepare and serialise request
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_File(NcFileRequestType.MessagesInfo);
                // transferredToNcData is not assigned. Only the size is set to zero.
                request.MainType.fileRequest.transferredToNcDataSize = 0;
                if (!request.Serialize(out sendBuff))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            
            // Both outputs stay 0 unless ReceiveTwoIntData fills them.
            return ReceiveTwoIntData(sendBuff, out count, out free_count);
        }

        /// <summary>
        /// Reads the filename stored in one program-table slot. The reply is decoded as a UTF-16
        /// string.
        /// </summary>
        public virtual ErrorCodes GetProgTableItem(uint number, out string filename)
        {
        	// filename stays empty on the range check, on a failed serialisation and on an
        	// exception.
        	filename = String.Empty;
        	byte[] sendBuff  = null;
        	ErrorCodes retCode = ErrorCodes.NoError;
        	
        	// Valid slot numbers are 1 through 64. Both 0 and 65 return GenericError before any
        	// request is built.
        	if (number == 0 || number > 64)
        		return ErrorCodes.GenericError;
        	try
        	{
        		// prepare and serialise request
        		NcRequest request = new NcRequest();
        		request.Kind = NcRequestKind.GetData;
        		request.SetObjectType_File(NcFileRequestType.ProgTable);
        		// The payload is the slot number alone, as the 4 bytes that BitConverter gives for
        		// a uint.
        		request.MainType.fileRequest.transferredToNcDataSize = NcRequest.INTSIZE;
        		request.MainType.fileRequest.transferredToNcData = BitConverter.GetBytes(number);
        		if (!request.Serialize(out sendBuff))
        			return ErrorCodes.GenericError;
        		
        		retCode = ReceiveStringDataUTF16(sendBuff, out filename);
        	}
        	catch (Exception ex)
        	{
        		Logger.LogException(ex);
        		// A failure here is reported as TransferError, not Failed. This covers
        		// serialisation and also the receive on the line above, because that receive is
        		// inside the try.
        		return ErrorCodes.TransferError;
        	}
        	
            return retCode;
        }

        /// <summary>
        /// Writes a filename into program-table slot number. Layout: the slot number, the name byte
        /// count, then the UTF-16 name. The filename is not checked, so an empty name goes out with
        /// a length of 0 and no name bytes.
        /// </summary>
        public virtual ErrorCodes SetProgTableItem(uint number, string filename)
        {
        	byte[] sendBuff  = null;
        	
        	// Same 1-to-64 slot range as GetProgTableItem.
        	if (number == 0 || number > 64)
        		return ErrorCodes.GenericError;
        	try
        	{
        		// prepare and serialise request
        		NcRequest request = new NcRequest();
        		request.Kind = NcRequestKind.Command;
        		request.SetObjectType_File(NcFileRequestType.ProgTable);
        		// A null filename makes GetByteCount throw ArgumentNullException, which the catch
        		// below logs and returns as TransferError.
        		int bytesInFName = System.Text.Encoding.Unicode.GetByteCount(filename);
        		using (MemoryStream ms = new MemoryStream())
				{
					request.MainType.fileRequest.transferredToNcDataSize = 0;
					ms.Write(BitConverter.GetBytes(number), 0, NcRequest.INTSIZE);
					request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
					ms.Write(BitConverter.GetBytes(bytesInFName), 0, NcRequest.INTSIZE);
					request.MainType.fileRequest.transferredToNcDataSize += NcRequest.INTSIZE;
					if (bytesInFName > 0)
						ms.Write(System.Text.Encoding.Unicode.GetBytes(filename), 0, bytesInFName);
					request.MainType.fileRequest.transferredToNcDataSize += (uint)bytesInFName;
					request.MainType.fileRequest.transferredToNcData = ms.ToArray();
				}
        		if (!request.Serialize(out sendBuff))
        			return ErrorCodes.GenericError;
        		
        		// The receive is inside the try, so an exception during the exchange is logged and
        		// reported as TransferError.
        		return ReceiveVoid(sendBuff);

        	}
        	catch (Exception ex)
        	{
        		Logger.LogException(ex);
        		return ErrorCodes.TransferError;
        	}
        	

        }

        #endregion INcFunctions for File transfers
	}
}
