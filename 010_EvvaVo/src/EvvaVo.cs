/*
 * Converts NC requests to and from byte buffers and reads or writes fixed-size diagnostic records.
 * NcRequest.Serialize writes an 8-byte header: total size, object type, kind and check code. It
 * then calls the Serialize of whichever sub-request matches the object type, copies the result
 * into a managed array and puts a 16-bit byte sum into bytes 6 and 7. Deserialize reverses this,
 * choosing the sub-request class from the object-type byte. Multi-byte fields use the machine's
 * native byte order. The Diag*Point_t structs wrap one debug record each and move it between byte
 * arrays and a BinaryWriter through MarshalHelper.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaVo {
    // PLC Request 구조체 포팅
    public class NcPlcRequest {
        public PlcDeviceTypes deviceType;
        public PlcDataTypes dataType;
        public uint address;
        /// <summary>
        /// New requests default to the Marker kind. SetObjectType_Plc overwrites it, and
        /// Deserialize replaces it with the value read from the buffer.
        /// </summary>
        public PlcDataKinds dataKind = PlcDataKinds.Marker;
        public uint transferredToNcDataSize;
        public byte[] transferredToNcData;

        public NcPlcRequest() {
        }
        /// <summary>
        /// The 20 fixed bytes are five 4-byte fields. For example, a request carrying 3 data bytes
        /// reports 23.
        /// </summary>
        public uint GetSize() {
            return 20 + transferredToNcDataSize;
        }
        /// <summary>
        /// Writes deviceType, dataKind, dataType, address and the data size in that order, which is
        /// not the order the fields are declared in. Deserialize reads the same order, so both
        /// methods must change together. The caller must supply a block with at least GetSize()
        /// bytes free from offset.
        /// </summary>
        public bool Serialize(IntPtr ptr, int offset) {
            try {
                Marshal.WriteInt32(ptr, offset, (int)deviceType); offset += 4;
                Marshal.WriteInt32(ptr, offset, (int)dataKind); offset += 4;
                Marshal.WriteInt32(ptr, offset, (int)dataType); offset += 4;
                Marshal.WriteInt32(ptr, offset, (int)address); offset += 4;
                Marshal.WriteInt32(ptr, offset, (int)transferredToNcDataSize); offset += 4;
                // If transferredToNcData is null or shorter than transferredToNcDataSize, the
                // indexer throws. The catch below logs it and the method returns false, possibly
                // after writing part of the bytes.
                for (int i = 0; i < transferredToNcDataSize; i++) {
                    Marshal.WriteByte(ptr, offset, transferredToNcData[i]);
                    offset += 1;
                }
            } catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the layout Serialize writes, starting at offset, which is 8 inside
        /// NcRequest.Deserialize. Marshal reads on an unmanaged block are not bounds-checked, so
        /// the caller must ensure the block holds 20 plus the size-field bytes.
        /// NcRequest.Deserialize checks this with FitsInRequest first.
        /// </summary>
        public bool Deserialize(IntPtr ptr, int offset) {
            try {
                deviceType = (PlcDeviceTypes)Marshal.ReadInt32(ptr, offset); offset += 4;
                dataKind = (PlcDataKinds)Marshal.ReadInt32(ptr, offset); offset += 4;
                dataType = (PlcDataTypes)Marshal.ReadInt32(ptr, offset); offset += 4;
                address = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                transferredToNcDataSize = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                // With no payload the method returns early and leaves transferredToNcData as it
                // was, which is null on a freshly created object.
                if (transferredToNcDataSize == 0) {
                    return true;
                }

                // The array length comes straight from the size field read from the buffer. Any
                // limit on it has to be enforced before this method is called.
                transferredToNcData = new byte[transferredToNcDataSize];
                if (transferredToNcData == null) {
                    return false;
                }
                for (int i = 0; i < transferredToNcDataSize; i++) {
                    transferredToNcData[i] = Marshal.ReadByte(ptr, offset);
                    offset += 1;
                }

            } catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Driver sub-request: two 2-byte codes followed by a 4-byte payload length and the payload
    /// bytes.
    /// </summary>
    public class NcDriverRequest {
        public NcDriverRequestType requestType;
        public NcDriverType driverType;
        public uint transferredToNcDataSize;
        public byte[] transferredToNcData;

        public NcDriverRequest() {
        }
        /// <summary>
        /// Two Int16 codes plus a 4-byte length, then the payload. For example, a 10-byte payload
        /// gives 18.
        /// </summary>
        public uint GetSize() {
            return 2 + 2 + 4 + transferredToNcDataSize;
        }
        public bool Serialize(IntPtr ptr, int offset) {
            try {
                // Both enum values are written as Int16, so only their low 16 bits reach the
                // buffer. Deserialize reads them back as Int16.
                Marshal.WriteInt16(ptr, offset, (Int16)requestType); offset += 2;
                Marshal.WriteInt16(ptr, offset, (Int16)driverType); offset += 2;
                Marshal.WriteInt32(ptr, offset, (int)transferredToNcDataSize); offset += 4;

                for (int i = 0; i < transferredToNcDataSize; i++) {
                    Marshal.WriteByte(ptr, offset, transferredToNcData[i]);
                    offset += 1;
                }

            } catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// The payload length sits 4 bytes after offset. NcRequest.Deserialize passes 4 as the
        /// size-field position to FitsInRequest for this reason.
        /// </summary>
        public bool Deserialize(IntPtr ptr, int offset) {
            try {
                requestType = (NcDriverRequestType)Marshal.ReadInt16(ptr, offset); offset += 2;
                driverType = (NcDriverType)Marshal.ReadInt16(ptr, offset); offset += 2;
                transferredToNcDataSize = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                // A zero length ends the read after the 8 fixed bytes, with no payload array
                // allocated.
                if (transferredToNcDataSize == 0) {
                    return true;
                }

                transferredToNcData = new byte[transferredToNcDataSize];
                if (transferredToNcData == null) {
                    return false;
                }
                for (int i = 0; i < transferredToNcDataSize; i++) {
                    transferredToNcData[i] = Marshal.ReadByte(ptr, offset);
                    offset += 1;
                }

            } catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
    }


    // 포팅된 복합 Request 구조체 NcRequest
    public class NcRequest {
        protected uint requestSize;                 // NC_REQUEST가 전달하는 데이타의 전체 바이트 크기, NC_REQUEST 구조체 및 그 외 데이타를 포함한 전체 바이트 크기
        protected NcObjectType requestObjectType;       // NC_REQUEST가 전달하는 데이타의 객체 타입
        protected NcRequestKind requestKind;
        /// <summary>
        /// Holds whatever Deserialize read from bytes 6 and 7. Serialize resets it to zero before
        /// writing the header.
        /// </summary>
        protected UInt16 requestCheckCode;

        protected NcRequestType requestMainType;     // 공용체 메모리
        public const int INTSIZE = sizeof(Int32);     // size of an int field in request data
        public const int LNGSIZE = sizeof(Int64);     // size of a long field (file handle) in request data

        //
        // property 호출, 일부 public 멤버들은 property를 사용하도록 합니다.
        //
        public uint Size {
            // NC_REQUEST가 전달하는 데이타의 전체 바이트 크기, NC_REQUEST 구조체 및 그 외 데이타를 포함한 전체 바이트 크기
            get => requestSize;
        }
         public NcObjectType ObjectType {
            get => requestObjectType;   // NC_REQUEST에 지정된 객체 타입을 전달합니다.
        }
        public NcRequestKind Kind {
            get => requestKind;
            set { requestKind = value; }
        }
        public NcRequestType MainType {
            get => requestMainType;     // NC_REQUEST 구조체를 전달합니다.
        }

        /// <summary>
        /// Each SetObjectType_* method sets the object type and replaces only the matching member
        /// of requestMainType with a fresh object that has no payload. The other members are left
        /// as they were. Serialize and GetSize switch on requestObjectType, so only the member
        /// chosen by the most recent call is used.
        /// </summary>
        public bool SetObjectType_Server(NcServerRequestType type) {
            requestObjectType = NcObjectType.Server;
            requestMainType.serverRequest = new NcServerRequest();
            if (requestMainType.serverRequest == null) {
                return false;
            }
            requestMainType.serverRequest.requestType = type;
            requestMainType.serverRequest.transferredToNcData = null;
            requestMainType.serverRequest.transferredToNcDataSize = 0;

            return true;
        }
        /// <summary>
        /// The int channel number is cast to uint, so a negative argument becomes a large value,
        /// for example -1 gives 4294967295. The request type is left at the sub-request's default;
        /// the overload below sets it.
        /// </summary>
        public bool SetObjectType_Channel(int channelNum) {
            requestObjectType = NcObjectType.Channel;
            requestMainType.channelRequest = new NcChannelRequest();
            if (requestMainType.channelRequest == null) {
                return false;
            }
            requestMainType.channelRequest.channelNum = (uint)channelNum;
            requestMainType.channelRequest.transferredToNcData = null;
            requestMainType.channelRequest.transferredToNcDataSize = 0;

            return true;
        }
        /// <summary>
        /// Delegates to the one-argument version, which creates a new channel object, and only then
        /// sets the type on it. Reversing the order would lose the type.
        /// </summary>
        public bool SetObjectType_Channel(int channelNum, NcChannelRequestType type) {
            if (!SetObjectType_Channel(channelNum)) {
                return false;
            }
            requestMainType.channelRequest.requestType = type;
            return true;
        }
        /// <summary>
        /// As with channels, a negative index wraps when cast to uint, and the overload below adds
        /// the axis request type.
        /// </summary>
        public bool SetObjectType_Axis(int axisIndex) {
            requestObjectType = NcObjectType.Axis;
            requestMainType.axisRequest = new NcAxisRequest();
            if (requestMainType.axisRequest == null) {
                return false;
            }
            requestMainType.axisRequest.axisIndex = (uint)axisIndex;
            requestMainType.axisRequest.transferredToNcData = null;
            requestMainType.axisRequest.transferredToNcDataSize = 0;

            return true;
        }
        public bool SetObjectType_Axis(int axisIndex, NcAxisRequestType type) {
            if (!SetObjectType_Axis(axisIndex)) {
                return false;
            }
            requestMainType.axisRequest.requestType = type;
            return true;
        }
        /// <summary>
        /// The payload is left empty here. Fill transferredToNcData and transferredToNcDataSize
        /// through MainType before calling Serialize, or the request carries only the command.
        /// </summary>
        public bool SetObjectType_File(NcFileRequestType type) {
            requestObjectType = NcObjectType.File;
            requestMainType.fileRequest = new NcFileRequest();
            if (requestMainType.fileRequest == null) {
                return false;
            }
            requestMainType.fileRequest.requestType = type;
            requestMainType.fileRequest.transferredToNcData = null;
            requestMainType.fileRequest.transferredToNcDataSize = 0;

            return true;
        }

        // PLC 타입은 조금 특이하게 SetObjectType 으로 세팅을 하는가 싶더니, 요청 PLC 포맷 정보가 다른 것과 겹치게 할당되기 때문에
        // 미리 다른 Type 들은 초기화하지 않고, 다른 Struct 와의 사이즈 비교 시 PLC 구조체는 따로 관리되게 한다.
        public bool SetObjectType_Plc(PlcDeviceTypes deviceType, PlcDataKinds dataKind, PlcDataTypes dataType, uint address) {
            requestObjectType = NcObjectType.PLC;
            requestMainType.plcRequest = new NcPlcRequest();
            if (requestMainType.plcRequest == null) {
                return false;
            }
            requestMainType.plcRequest.deviceType = deviceType;
            requestMainType.plcRequest.dataKind = dataKind;
            requestMainType.plcRequest.dataType = dataType;
            requestMainType.plcRequest.address = address;
            requestMainType.plcRequest.transferredToNcData = null;
            requestMainType.plcRequest.transferredToNcDataSize = 0;

            return true;
        }

        /// <summary>
        /// Both codes are stored as given, but Serialize keeps only 16 bits of each.
        /// </summary>
        public bool SetObjectType_Driver(NcDriverType driverType, NcDriverRequestType requestType) {
            requestObjectType = NcObjectType.Driver;
            requestMainType.driverRequest = new NcDriverRequest();
            if (requestMainType.driverRequest == null) {
                return false;
            }
            requestMainType.driverRequest.requestType = requestType;
            requestMainType.driverRequest.driverType = driverType;
            requestMainType.driverRequest.transferredToNcData = null;
            requestMainType.driverRequest.transferredToNcDataSize = 0;

            return true;
        }

        //
        // public 멤버 IPC 함수들
        //
        public static int GetFixedSize() { return 8; }  // request size(4) + object type(1) + kind(1) + check code(2)
        /// <summary>
        /// Adds the 8 header bytes to the active sub-request's own GetSize. For example, a PLC
        /// request with 3 data bytes gives 8 + 20 + 3 = 31. An object type not in the switch adds
        /// nothing, giving 8. The sub-request for the current type must exist, or the call throws.
        /// </summary>
        public int GetSize() {
            // NC_REQUEST 구조체가 전달하는 데이타의 전체 바이트 크기를 전달합니다.
            int size = GetFixedSize();

            // union 멤버베 대해 지정된 data type에 따른 바이트 크기
            switch (requestObjectType) {
                case NcObjectType.Server: {
                        size += (int)requestMainType.serverRequest.GetSize();
                    }
                    break;
                case NcObjectType.Channel: {
                        size += (int)requestMainType.channelRequest.GetSize();
                    }
                    break;
                case NcObjectType.Axis: {
                        size += (int)requestMainType.axisRequest.GetSize();
                    }
                    break;
                case NcObjectType.File: {
                        size += (int)requestMainType.fileRequest.GetSize();
                    }
                    break;
                case NcObjectType.PLC: {
                        size += (int)requestMainType.plcRequest.GetSize();
                    }
                    break;
                case NcObjectType.Driver: {
                        size += (int)requestMainType.driverRequest.GetSize();
                    }
                    break;
            }

            return size;
        }
        /// <summary>
        /// Returns only the payload length of the active sub-request, without header or fixed
        /// fields. It is 0 for an object type the switch does not list.
        /// </summary>
        public int GetDataSize() {
            // 실제 데이터에 대한 사이즈
            int size = 0;
           
            switch (requestObjectType) {
                case NcObjectType.Server: {
                        size += (int)requestMainType.serverRequest.transferredToNcDataSize;
                    }
                    break;
                case NcObjectType.Channel: {
                        size += (int)requestMainType.channelRequest.transferredToNcDataSize;
                    }
                    break;
                case NcObjectType.Axis: {
                        size += (int)requestMainType.axisRequest.transferredToNcDataSize;
                    }
                    break;
                case NcObjectType.File: {
                        size += (int)requestMainType.fileRequest.transferredToNcDataSize;
                    }
                    break;
                case NcObjectType.PLC: {
                        size += (int)requestMainType.plcRequest.transferredToNcDataSize;
                    }
                    break;
                case NcObjectType.Driver: {
                        size += (int)requestMainType.driverRequest.transferredToNcDataSize;
                    }
                    break;
            }

            return size;
        }        
        /// <summary>
        /// Serialize calls this itself, so Size reflects the last serialization or deserialization
        /// rather than later payload edits.
        /// </summary>
        public void AutoComplete() {
            // 요청 데이타의 전체 바이트 크기를 자동으로 계산해서 requestSize 에 저장합니다.
            // requestSize 값에 따라 NcRequest 가 전달하는 전체 데이타의 크기가 결정됩니다.
            requestSize = (UInt32)GetSize();
        }
        /// <summary>
        /// Returns true and a complete byte array only when the sub-request writes successfully. On
        /// failure the out array may still be non-null but only partly filled, so callers should
        /// check the return value. The unmanaged buffer is freed on every path.
        /// </summary>
        public bool Serialize(out byte[] request) {
            // 전체 데이타의 크기는 AutoComplete() 함수로 자동으로 계산
            request = null;
            // Must run before the allocations below, because both the managed array and the
            // unmanaged block are sized from requestSize.
            AutoComplete();

            // 데이타의 크기를 주지 않으면 바로 리턴
            if (requestSize <= 0) {
                return false;
            }
            int offset = 0;

            // The check code is zeroed before the header is written, so bytes 6 and 7 are zero
            // while the sum is taken and do not count themselves.
            requestCheckCode = 0;
            request = new byte[requestSize];
            if (request == null) {
                return false;
            }

            // The header and sub-request are built in an unmanaged block so the Marshal write
            // helpers can be used, then copied into the managed array in one step.
            IntPtr ptr = Marshal.AllocHGlobal((int)requestSize);
            if (ptr == IntPtr.Zero) {
                return false;
            }

            bool bSuccess = false;

            ushort checksum = 0;
            try {
                // 각 멤버에 주어진 데이타를 바이트 순서대로 복사합니다.
                // Byte 0, 1, 2, 3 : 요청 데이타의 전체 바이트 크기
                Marshal.WriteInt32(ptr, offset, (Int32)requestSize);
                offset += 4;

                // Byte 4
                // 요청 객체의 타입 구조체를 구별하기 위한 객체 타입 정보 
                Marshal.WriteByte(ptr, offset, (byte)requestObjectType);
                offset += 1;

                // Byte 5
                Marshal.WriteByte(ptr, offset, (byte)requestKind);
                offset += 1;

                // Byte 6, 7
                Marshal.WriteInt16(ptr, offset, (Int16)requestCheckCode);
                offset += 2;

                // Every sub-request writes starting at offset 8, directly after the header. An
                // object type with no case frees the block and fails immediately.
                switch (requestObjectType) {
                    case NcObjectType.Server: {
                            bSuccess = requestMainType.serverRequest.Serialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.Channel: {
                            bSuccess = requestMainType.channelRequest.Serialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.Axis: {
                            bSuccess = requestMainType.axisRequest.Serialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.File: {
                            bSuccess = requestMainType.fileRequest.Serialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.PLC: {
                            bSuccess = requestMainType.plcRequest.Serialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.Driver: {
                            bSuccess = requestMainType.driverRequest.Serialize(ptr, offset);
                        }
                        break;
                    default:
                        Marshal.FreeHGlobal(ptr);
                        return false;
                }
                // The copy happens only on success. Otherwise the array stays all zeros apart from
                // the sum below.
                if (bSuccess) {
                    Marshal.Copy(ptr, request, 0, (int)requestSize);
                }

                // CheckSum Type 1 방식 -> 값을 모두 합산한다.
                for (int i = 0; i < requestSize; ++i) {
                    byte data = request[i];
                    checksum += (ushort)data;
                }
                // Each byte is added into a ushort, which wraps modulo 65536. For example, bytes
                // adding up to 70000 give 4464. GetBytes produces the two bytes in native order.
                byte[] checkSumByte = System.BitConverter.GetBytes(checksum);

                // The sum overwrites the zeroed check-code slot at bytes 6 and 7 of the returned
                // array only. The requestCheckCode field keeps 0.
                offset = 6;
                // 1바이트씩 순서대로 저장한다.
                Array.Copy(checkSumByte, 0, request, offset, 2);
            }
            catch (Exception e) {
                Logger.LogException(e);
                Marshal.FreeHGlobal(ptr);
                return false;
            }
            Marshal.FreeHGlobal(ptr);
            return bSuccess;
        }
        /// <summary>
        /// Rejects null or anything shorter than the 8-byte header, then rebuilds the header fields
        /// and a new sub-request from the bytes. Returns the sub-request's result. The stored check
        /// code is kept as read.
        /// </summary>
        public bool Deserialize(byte[] request) {
            // 요청 데이타가 없으면 함수를 바로 리턴합니다.
            if (request == null || request.Length < GetFixedSize()) {
                return false;
            }
            IntPtr ptr = IntPtr.Zero;
            int offset = 0;

            // The whole input is copied into unmanaged memory so the offset-based Marshal readers
            // can be used. The block is freed on every return path below.
            ptr = Marshal.AllocHGlobal(request.Length);
            if (ptr == IntPtr.Zero) {
                return false;
            }

            bool bSuccess = false;

            try {
                Marshal.Copy(request, 0, ptr, request.Length);
                requestSize = (UInt32)Marshal.ReadInt32(ptr, offset);
                offset += 4;

                // The declared size may not exceed the bytes received. A declared size smaller
                // than the array is accepted, and reading continues over the full array.
                if (requestSize > request.Length) {
                    Marshal.FreeHGlobal(ptr);
                    return false;
                }

                // This byte selects which requestMainType member is created and filled below. An
                // unknown value fails in the default case.
                requestObjectType = (NcObjectType)Marshal.ReadByte(ptr, offset);
                offset += 1;

                requestKind = (NcRequestKind)Marshal.ReadByte(ptr, offset);
                offset += 1;

                requestCheckCode = (UInt16)Marshal.ReadInt16(ptr, offset);
                offset += 2;


                // Each case creates a new sub-request, so data from an earlier request of the same
                // type is not carried over.
                switch (requestObjectType) {
                    case NcObjectType.Server: {
                            requestMainType.serverRequest = new NcServerRequest();
                            if (requestMainType.serverRequest == null) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            bSuccess = requestMainType.serverRequest.Deserialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.Channel: {
                            requestMainType.channelRequest = new NcChannelRequest();
                            if (requestMainType.channelRequest == null) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            bSuccess = requestMainType.channelRequest.Deserialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.Axis: {
                            requestMainType.axisRequest = new NcAxisRequest();
                            if (requestMainType.axisRequest == null) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            bSuccess = requestMainType.axisRequest.Deserialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.File: {
                            requestMainType.fileRequest = new NcFileRequest();
                            if (requestMainType.fileRequest == null) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            bSuccess = requestMainType.fileRequest.Deserialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.PLC: {
                            // Before reading through unmanaged memory, checks that the 20 fixed
                            // PLC bytes fit. It then checks the payload length, stored 16 bytes
                            // into the PLC block, still fits. For example, with 30 input bytes and
                            // offset 8, a length of 2 passes (8 + 20 + 2 = 30) but 3 fails.
                            if (!FitsInRequest(request, offset, 16, 20)) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            requestMainType.plcRequest = new NcPlcRequest();
                            if (requestMainType.plcRequest == null) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            bSuccess = requestMainType.plcRequest.Deserialize(ptr, offset);
                        }
                        break;
                    case NcObjectType.Driver: {
                            // The driver block has 8 fixed bytes, with its length field 4 bytes in
                            // after the two Int16 codes.
                            if (!FitsInRequest(request, offset, 4, 8)) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            requestMainType.driverRequest = new NcDriverRequest();
                            if (requestMainType.driverRequest == null) {
                                Marshal.FreeHGlobal(ptr);
                                return false;
                            }
                            bSuccess = requestMainType.driverRequest.Deserialize(ptr, offset);
                        }
                        break;
                    default:
                        Marshal.FreeHGlobal(ptr);
                        return false;
                }
            }
            catch (Exception e) {
                Logger.LogException(e);
                Marshal.FreeHGlobal(ptr);
                return false;
            }
            Marshal.FreeHGlobal(ptr);

            return bSuccess;
        }

        /// <summary>
        /// Reads the sub-request's payload length from the managed array and checks that the fixed
        /// part plus that length ends within the array. The long arithmetic keeps a length near
        /// uint.MaxValue from wrapping into a small sum that would pass.
        /// </summary>
        private static bool FitsInRequest(byte[] request, int offset, int sizeFieldOffset, int fixedSize) {
            // This check must come first so that ToUInt32 below never reads past the end of the
            // array.
            if ((long)offset + fixedSize > request.Length) {
                return false;
            }
            // The length is read in native byte order, matching how the sub-request Serialize
            // methods write it.
            uint dataSize = BitConverter.ToUInt32(request, offset + sizeFieldOffset);
            return (long)offset + fixedSize + dataSize <= request.Length;
        }
    }


    // ncdiag.cs

    public struct DiagNcDbgDataPoint_t
    {
        /// <summary>
        /// Wraps a single NcDbgData_t record. Because the wrapper is a struct, a copy starts out
        /// sharing the same _data object until CopyTo or NcRead changes it.
        /// </summary>
        public NcDbgData_t _data;

        /// <summary>
        /// Copies this record's content into dest._data through MarshalHelper, so the destination
        /// is updated in place through the ref.
        /// </summary>
        public void CopyTo(ref DiagNcDbgDataPoint_t dest) {
            MarshalHelper.CopyStruct(this._data, ref dest._data);
        }

        /// <summary>
        /// Creates an empty record on first use so there is something to measure. The size
        /// MarshalHelper reports is cast to UInt16 and fixes both how far NcRead advances and how
        /// many bytes Write emits.
        /// </summary>
        public UInt16 StructSize {
            get {
                if (_data == null) _data = new NcDbgData_t();
                return (UInt16)MarshalHelper.SizeOf(_data);
            }
        }

        /// <summary>
        /// Fills _data from data starting at offset, then moves offset past the record, so
        /// consecutive calls read records laid end to end. On an exception offset is left unchanged
        /// and false is returned.
        /// </summary>
        public bool NcRead(byte[] data, ref int offset) {
            try {
                if (_data == null) _data = new NcDbgData_t();
                MarshalHelper.ByteArrayToStruct(data, offset, ref _data);
                // The step is StructSize. For example, a 64-byte record read at offset 128 leaves
                // offset at 192.
                offset += StructSize;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only forwards to NcRead. The outer catch adds nothing, since NcRead already catches its
        /// own exceptions.
        /// </summary>
        public bool Read(byte[] data, ref int offset) {
          
            try {
                if (NcRead(data, ref offset) == false)
                    return false;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Writes exactly StructSize bytes for the record with no length prefix. A reader must
        /// therefore know the record type to split the stream.
        /// </summary>
        public bool Write(System.IO.BinaryWriter w) {
            try {
                byte[] byteArray = new byte[StructSize];
                MarshalHelper.StructToByteArray(this._data, ref byteArray, 0);
                w.Write(byteArray);
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
    }



    /// <summary>
    /// Same read, write and copy pattern as DiagNcDbgDataPoint_t, applied to a SoftPlcDbgData_t
    /// record.
    /// </summary>
    public struct DiagSoftPlcDbgDataPoint_t {
        public SoftPlcDbgData_t _data;

        /// <summary>
        /// Copies content into dest._data, which is updated in place through the ref.
        /// </summary>
        public void CopyTo(ref DiagSoftPlcDbgDataPoint_t dest) {
            MarshalHelper.CopyStruct(this._data, ref dest._data);
        }

        /// <summary>
        /// Lazily creates the record, so reading the size of an empty wrapper also gives it a data
        /// object.
        /// </summary>
        public UInt16 StructSize {
            get {
                if (_data == null) _data = new SoftPlcDbgData_t();
                return (UInt16)MarshalHelper.SizeOf(_data);
            }
        }

        /// <summary>
        /// Advances offset by the SoftPlcDbgData_t size, which may differ from the other record
        /// types, so mixed streams must be read in the order they were written.
        /// </summary>
        public bool NcRead(byte[] data, ref int offset) {
            try {
                if (_data == null) _data = new SoftPlcDbgData_t();
                MarshalHelper.ByteArrayToStruct(data, offset, ref _data);
                offset += StructSize;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }

        public bool Read(byte[] data, ref int offset) {

            try {
                if (NcRead(data, ref offset) == false)
                    return false;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }

        public bool Write(System.IO.BinaryWriter w) {
            try {
                byte[] byteArray = new byte[StructSize];
                MarshalHelper.StructToByteArray(this._data, ref byteArray, 0);
                w.Write(byteArray);
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Same pattern for an EthercatDbgData_t record. Its StructSize decides how far each NcRead
    /// call advances and how many bytes Write outputs.
    /// </summary>
    public struct DiagEthercatDbgDataPoint_t {
        public EthercatDbgData_t _data;

        public void CopyTo(ref DiagEthercatDbgDataPoint_t dest) {
            MarshalHelper.CopyStruct(this._data, ref dest._data);
        }

        public UInt16 StructSize {
            get {
                if (_data == null) _data = new EthercatDbgData_t();
                return (UInt16)MarshalHelper.SizeOf(_data);
            }
        }

        public bool NcRead(byte[] data, ref int offset) {
            try {
                if (_data == null) _data = new EthercatDbgData_t();
                MarshalHelper.ByteArrayToStruct(data, offset, ref _data);
                offset += StructSize;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }

        public bool Read(byte[] data, ref int offset) {

            try {
                if (NcRead(data, ref offset) == false)
                    return false;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }

        public bool Write(System.IO.BinaryWriter w) {
            try {
                byte[] byteArray = new byte[StructSize];
                MarshalHelper.StructToByteArray(this._data, ref byteArray, 0);
                w.Write(byteArray);
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
    }


    /// <summary>
    /// Same pattern for a DRV_DBG_DATA_T record: lazy creation in StructSize, read at an offset
    /// with advance, and a fixed-length write to a BinaryWriter.
    /// </summary>
    public struct DiagDataDbgDrvPoint_t {
        public DRV_DBG_DATA_T _data;

        public void CopyTo(ref DiagDataDbgDrvPoint_t dest) {
            MarshalHelper.CopyStruct(this._data, ref dest._data);
        }

        public UInt16 StructSize {
            get {
                if (_data == null) _data = new DRV_DBG_DATA_T();
                return (UInt16)MarshalHelper.SizeOf(_data);
            }
        }

        public bool NcRead(byte[] data, ref int offset) {
            try {
                if (_data == null) _data = new DRV_DBG_DATA_T();
                MarshalHelper.ByteArrayToStruct(data, offset, ref _data);
                offset += StructSize;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }

        public bool Read(byte[] data, ref int offset) {

            try {
                if (NcRead(data, ref offset) == false)
                    return false;
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }

        public bool Write(System.IO.BinaryWriter w) {
            try {
                byte[] byteArray = new byte[StructSize];
                MarshalHelper.StructToByteArray(this._data, ref byteArray, 0);
                w.Write(byteArray);
            }
            catch (Exception e) {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
    }
}
