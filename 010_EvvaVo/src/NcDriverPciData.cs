/*
 * Describes a PCI device lookup request together with the device details, laid out as a 64-byte
 * record that is copied to and from a byte buffer. A caller picks a search mode with an Init
 * method: by vendor and device ID, by bus, slot and function, by device class, or by interrupt
 * number. Each Init method calls Reset first, so only the chosen mode's fields are nonzero. The
 * Find properties test which fields are zero, with the card number telling the bus mode apart from
 * the others, and IsRequestValid combines them. ReadFromBuffer fills the returned details, which
 * read-only properties expose.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvvaVo
{
    public class NcDriverPciData : IKernelSerialize
    {
        //size reporting before data
        protected uint uint32_size_of_struct;

        protected UInt16 uint16_vendorID;
        protected UInt16 uint16_deviceID;
        protected uint uint32_deviceClass; //using only 24 bits!!
        protected UInt16 uint16_deviceRevision;
        protected byte uint8_headerType;
        protected byte uint8_BIST; //BIST - built-in self test
        /// <summary>
        /// Holds exactly six entries; the read, write and reset loops and the BaseAddresses copy
        /// all rely on that length.
        /// </summary>
        protected uint[] uint32_baseAddresses = new uint[6]; //6
        protected UInt64 uint64_translatedBaseAddress;
        protected uint uint32_busNum;
        protected uint uint32_slotNum;
        protected uint uint32_funcNum;
        protected byte uint8_cardNum;
        protected byte uint8_intNum;
        protected byte uint8_intPin;
        protected byte uint8_isBusValid;

        /// <summary>
        /// Inclusive upper limits for the 1-based bus, slot and function numbers that FindForBus
        /// accepts: 256, 32 and 8.
        /// </summary>
        public readonly uint maxBusNum = 256;
        public readonly uint maxSlotNum = 32;
        public readonly uint maxFuncNum = 8;


        /// <summary>
        /// Sets the size field to 64, the value IsRequestValid and ReadFromBuffer expect.
        /// </summary>
        public NcDriverPciData()
        {
            this.uint32_size_of_struct = (uint)GetSizeInBytes();
        }

        //request validation
        public virtual bool IsRequestValid
        {
            get
            {
                // A size field other than 64, for example one left by reading a record of a
                // different size, makes every request invalid.
                if (this.uint32_size_of_struct != this.GetSizeInBytes())
                {
                    return false;
                }
                // The request is valid as soon as any one of the four modes holds, so a record
                // that has only been through Reset is invalid.
                if (FindForVendorDeviceID)
                {
                    return true;
                }
                if (FindForBus)
                {
                    return true;
                }
                if (FindForDeviceClass)
                {
                    return true;
                }
                if (FindForInterrupt)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reads the 64-byte record at offset in this order: size, vendor and device IDs, class,
        /// revision, header type, BIST, six base addresses, translated address, bus, slot,
        /// function, then four single bytes. It moves offset forward by 64, and the fields are
        /// already overwritten when the size field is compared.
        /// </summary>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // Rejects null or short buffers before any read and leaves offset unchanged.
            if (data == null || data.Length < offset + GetSizeInBytes()) //sizeof(cy_pci_data_t)
            {
                return ErrorCodes.GenericError;
            }

            this.uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint16_vendorID = BitConverter.ToUInt16(data, offset); offset += 2;
            this.uint16_deviceID = BitConverter.ToUInt16(data, offset); offset += 2;
            this.uint32_deviceClass = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint16_deviceRevision = BitConverter.ToUInt16(data, offset); offset += 2;
            // Single-byte fields are copied directly; the header type and BIST sit at record
            // offsets 14 and 15, so the base addresses start at 16.
            this.uint8_headerType = data[offset]; offset += 1;
            this.uint8_BIST = data[offset]; offset += 1;
            for (int i = 0; i < 6; i++) //6
            {
                this.uint32_baseAddresses[i] = BitConverter.ToUInt32(data, offset); offset += 4;
            }
            // The translated address sits at offset 40, after the 24 bytes of base addresses, and
            // bus, slot and function follow at 48, 52 and 56.
            this.uint64_translatedBaseAddress = BitConverter.ToUInt64(data, offset); offset += 8;
            this.uint32_busNum = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_slotNum = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_funcNum = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint8_cardNum = data[offset]; offset += 1;
            this.uint8_intNum = data[offset]; offset += 1;
            this.uint8_intPin = data[offset]; offset += 1;
            this.uint8_isBusValid = data[offset]; offset += 1;

            if (this.uint32_size_of_struct != this.GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes the fields back in exactly the order and widths ReadFromBuffer expects; any
        /// exception is logged and returned as GenericError.
        /// </summary>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + GetSizeInBytes()) //sizeof(cy_pci_data_t)
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                Array.Copy(BitConverter.GetBytes(this.uint32_size_of_struct), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint16_vendorID), 0, data, offset, 2); offset += 2;
                Array.Copy(BitConverter.GetBytes(this.uint16_deviceID), 0, data, offset, 2); offset += 2;
                Array.Copy(BitConverter.GetBytes(this.uint32_deviceClass), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint16_deviceRevision), 0, data, offset, 2); offset += 2;
                data[offset] = this.uint8_headerType; offset += 1;
                data[offset] = this.uint8_BIST; offset += 1;
                for (int i = 0; i < 6; i++) //6
                {
                    Array.Copy(BitConverter.GetBytes(this.uint32_baseAddresses[i]), 0, data, offset, 4); offset += 4;
                }
                Array.Copy(BitConverter.GetBytes(this.uint64_translatedBaseAddress), 0, data, offset, 8); offset += 8;
                Array.Copy(BitConverter.GetBytes(this.uint32_busNum), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_slotNum), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_funcNum), 0, data, offset, 4); offset += 4;
                data[offset] = this.uint8_cardNum; offset += 1;
                data[offset] = this.uint8_intNum; offset += 1;
                data[offset] = this.uint8_intPin; offset += 1;
                data[offset] = this.uint8_isBusValid; offset += 1;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Totals the fixed layout: 4+2+2+4+2+1+1+24+8+4+4+4+1+1+1+1 = 64 bytes, used by both
        /// bounds checks and by the size-field comparison.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            //NOTE: any modification with structure have to be repeat in functions: ReadFromBuffer, WriteToBuffer

            //4 uint32_size_of_struct
            //2 uint16_vendorID
            //2 uint16_deviceID
            //4 uint32_deviceClass
            //2 uint16_deviceRevision
            //1 uint8_headerType
            //1 uint8_BIST
            //24 uint32_baseAddresses[6]
            //8 uint64_translatedBaseAddress
            //4 uint32_busNum
            //4 uint32_slotNum
            //4 uint32_funcNum
            //1 uint8_cardNum
            //1 uint8_intNum
            //1 uint8_intPin
            //1 uint8_isBusValid

            return 4 + 2 + 2 + 4 + 2 + 1 + 1 + (4 * 6) + 8 + 4 + 4 + 4 + 1 + 1 + 1 + 1;
        }

        /// <summary>
        /// Zeroes every field and sets the size field back to 64, so a size left by an earlier read
        /// no longer makes the next request invalid; every Init method calls it so fields from an
        /// earlier mode cannot carry over.
        /// </summary>
        public void Reset()
        {
            this.uint32_size_of_struct = (uint)GetSizeInBytes();
            this.uint16_vendorID = 0;
            this.uint16_deviceID = 0;
            this.uint32_deviceClass = 0;
            this.uint16_deviceRevision = 0;
            this.uint8_headerType = 0;
            this.uint8_BIST = 0;
            for (int i = 0; i < 6; i++) //6
            {
                this.uint32_baseAddresses[i] = 0;
            }
            this.uint64_translatedBaseAddress = 0;
            this.uint32_busNum = 0;
            this.uint32_slotNum = 0;
            this.uint32_funcNum = 0;
            this.uint8_cardNum = 0;
            this.uint8_intNum = 0;
            this.uint8_intPin = 0;
            this.uint8_isBusValid = 0;
        }

        public bool FindForVendorDeviceID
        {
            get
            {
                // All three must be nonzero, so a vendor or device ID of 0 never makes a valid
                // request in this mode.
                if (this.uint16_vendorID != 0 && this.uint16_deviceID != 0 && this.uint8_cardNum != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void InitForVendorDeviceID(UInt16 vendorID, UInt16 deviceID)
        {
            // Uses card 1 when no card number is given.
            InitForVendorDeviceID(vendorID, deviceID, 1);
        }

        public void InitForVendorDeviceID(UInt16 vendorID, UInt16 deviceID, byte cardNum)
        {
            Reset();

            this.uint16_vendorID = vendorID;
            this.uint16_deviceID = deviceID;
            // A card number of 0 becomes 1, so FindForVendorDeviceID sees the nonzero card it
            // requires.
            if (cardNum == 0)
                cardNum = 1;
            this.uint8_cardNum = cardNum;
        }

        public bool FindForBus
        {
            get
            {
                // Bus mode is the only mode that needs card 0, which keeps it apart from the
                // others. The numbers are 1-based, so 0 means unset, and the limits are inclusive;
                // for example bus 3, slot 0, function 1 fails because slot is 0.
                if (this.uint32_busNum != 0 && this.uint32_slotNum != 0 && this.uint32_funcNum != 0 && this.uint8_cardNum == 0
                    && this.uint32_busNum <= this.maxBusNum && this.uint32_slotNum <= this.maxSlotNum && this.uint32_funcNum <= this.maxFuncNum)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        //ATTENTION: busNum, slotNum and funcNum have a 1-based index (e.g. minimum values are 1)
        public void InitForBusNum(uint busNum, uint slotNum, uint funcNum)
        {
            // Reset leaves card 0, as FindForBus requires; the numbers are stored without checks,
            // so out-of-range values only show up as an invalid request.
            Reset();

            this.uint32_busNum = busNum;
            this.uint32_slotNum = slotNum;
            this.uint32_funcNum = funcNum;
        }

        //ATTENTION: busInd, slotInd and funcInd have a 0-based index (e.g. minimum values are 0)
        public void InitForBusInd(uint busInd, uint slotInd, uint funcInd)
        {
            Reset();

            // Turns 0-based indices into the 1-based numbers the record carries; for example
            // indices 255, 31 and 7 become 256, 32 and 8, the highest FindForBus accepts.
            this.uint32_busNum = busInd + 1;
            this.uint32_slotNum = slotInd + 1;
            this.uint32_funcNum = funcInd + 1;
        }

        public bool FindForDeviceClass
        {
            get
            {
                // Needs only a nonzero class and a nonzero card; the class is tested as a whole
                // 32-bit value.
                if (this.uint32_deviceClass != 0 && this.uint8_cardNum != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        
        public void InitForDeviceClass(uint deviceClass, byte cardNum)
        {
            Reset();

            this.uint32_deviceClass = deviceClass;
            // As in the vendor mode, card 0 becomes 1.
            if (cardNum == 0)
                cardNum = 1;
            this.uint8_cardNum = cardNum;
        }

        public void InitForDeviceClass(uint deviceClass)
        {
            InitForDeviceClass(deviceClass, 1);
        }

        public bool FindForInterrupt
        {
            get
            {
                // Interrupt number 0 cannot be searched for, because 0 marks the field as unset.
                if (this.uint8_intNum != 0 && this.uint8_cardNum != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public void InitForInterrupt(byte intNum, byte cardNum)
        {
            Reset();

            this.uint8_intNum = intNum;
            if (cardNum == 0)
                cardNum = 1;
            this.uint8_cardNum = cardNum;
        }

        public void InitForInterrupt(byte intNum)
        {
            InitForInterrupt(intNum, 1);
        }

        public UInt16 VendorID
        {
            get { return this.uint16_vendorID; }
        }

        public UInt16 DeviceID
        {
            get { return this.uint16_deviceID; }
        }

        public UInt32 DeviceClass
        {
            get { return this.uint32_deviceClass; }
        }

        public UInt16 DeviceRevision
        {
            get { return this.uint16_deviceRevision; }
        }

        public byte HeaderType
        {
            get { return this.uint8_headerType; }
        }

        public byte BIST
        {
            get { return this.uint8_BIST; }
        }

        public uint[] BaseAddresses //6 base register addresses
        {
            get
            {
                // Returns a new copy, so callers cannot change the stored addresses through the
                // array they get.
                uint[] baseAddresses = new uint[6];
                this.uint32_baseAddresses.CopyTo(baseAddresses, 0);
                return baseAddresses;
            }
        }

        public UInt64 TranslatedBaseAddress
        {
            get { return this.uint64_translatedBaseAddress; }
        }

        public UInt32 BusNumber
        {
            get { return this.uint32_busNum; }
        }

        public UInt32 SlotNumber
        {
            get { return this.uint32_slotNum; }
        }

        public UInt32 FuncNumber
        {
            get { return this.uint32_funcNum; }
        }

        public byte CardNumber
        {
            get { return this.uint8_cardNum; }
        }

        public byte InterruptNumber
        {
            get { return this.uint8_intNum; }
        }

        public byte InterruptPin
        {
            get { return this.uint8_intPin; }
        }

        public bool IsBusValid
        {
            get
            {
                // Any nonzero byte from the buffer counts as true.
                if (this.uint8_isBusValid == 0)
                    return false;
                else
                    return true;
            }
        }
    }
}
