/*
 * Reads and writes a binary table of per-channel kinematics records, and turns each record into
 * typed settings that can be edited. A KINEMATICS_HEADER of three 32-bit words is followed by
 * records of fixed length PcNcConstants.KINEMATIC_SIZE_C. Both FromByteArray methods move a
 * caller-owned ref offset forward, so one buffer can be read as the header and then each record in
 * turn. Each settings holder converts both ways: InitFromChannelKinematicsStruct unpacks a
 * CHANNEL_KINEMATICS into fields, and CreateChannelKinematicsStruct packs them back, with lengths
 * stored as integers scaled by 10^9. The holders' attributed properties show these fields in a
 * System.ComponentModel property grid, and each named axis maps to a fixed array slot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Table header of three UInt32 words, read and written in the machine byte order that
    /// BitConverter uses.
    /// </summary>
    public class KINEMATICS_HEADER
    {
        public UInt32 version;
        public UInt32 kinematics_count;
        /// <summary>
        /// Kept as read and written back unchanged; FromByteArray here does not compare it with
        /// PcNcConstants.KINEMATIC_SIZE_C or use it to size records.
        /// </summary>
        public UInt32 kinematic_size;
        /// <summary>
        /// Twelve bytes: version at offset 0, kinematics_count at 4, kinematic_size at 8, the same
        /// offsets GetBytes writes.
        /// </summary>
        public const int SIZE = 4 * 3;

        /// <summary>
        /// Reads the three words in field order and moves start on by 4 after each, so a call at
        /// start = 0 leaves start = 12, where the first record begins. If the buffer runs out,
        /// BitConverter throws and start keeps whatever it had already gained.
        /// </summary>
        public static KINEMATICS_HEADER FromByteArray(byte[] array, ref int start)
        {
            KINEMATICS_HEADER kin_header = new KINEMATICS_HEADER();
            kin_header.version = BitConverter.ToUInt32(array, start);
            start += 4;

            kin_header.kinematics_count = BitConverter.ToUInt32(array, start);
            start += 4;

            kin_header.kinematic_size = BitConverter.ToUInt32(array, start);
            start += 4;

            return kin_header;
        }


        /// <summary>
        /// Inverse of FromByteArray: returns a new SIZE-byte array with the fields at offsets 0, 4
        /// and 8, so a header read and then written gives the same 12 bytes on one machine.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] res = new byte[SIZE];

            BitConverter.GetBytes(version).CopyTo(res, 0);
            BitConverter.GetBytes(kinematics_count).CopyTo(res, 4);
            BitConverter.GetBytes(kinematic_size).CopyTo(res, 8);

            return res;
        }
    }

    /// <summary>
    /// One channel record of PcNcConstants.KINEMATIC_SIZE_C bytes. The fixed part is 1 type byte +
    /// 16 bytes of programmed coordinate indexes + 16 drive-number bytes + 32 Int64 parameters =
    /// 289 bytes, and reserve covers the rest of the record.
    /// </summary>
    public class CHANNEL_KINEMATICS
    {
        /// <summary>
        /// A new record starts as NullTransform with every array zeroed; the holders' Create
        /// methods start from this state.
        /// </summary>
        public ChannelKinematics kinematics_type = ChannelKinematics.NullTransform;   
	    public byte[] prog_coord_idx = new byte[16];
	    public byte[] drive_num = new byte[16];
        /// <summary>
        /// Each holder gives these 32 slots its own meaning. Lengths in them are fixed-point values
        /// scaled by 10^9, as the holders below show.
        /// </summary>
        public Int64[] parameters = new Int64[32];
	    /// <summary>
	    /// Its length is whatever is left of the record after the 289 fixed bytes, so the record
	    /// stays exactly KINEMATIC_SIZE_C long.
	    /// </summary>
	    public byte[] reserve = new byte[PcNcConstants.KINEMATIC_SIZE_C - (1 + 16 + 16 + 32 * 8)];

        /// <summary>
        /// Reads one record at start in the order GetBytes writes it. start moves forward by
        /// exactly KINEMATIC_SIZE_C, so repeated calls walk a packed table record by record.
        /// </summary>
        public static CHANNEL_KINEMATICS FromByteArray(byte[] array, ref int start)
        {
            CHANNEL_KINEMATICS res = new CHANNEL_KINEMATICS();

            // The cast accepts any byte, including values with no named ChannelKinematics member;
            // nothing here checks the value.
            res.kinematics_type = (ChannelKinematics)array[start];
            start++;

            for (int i = 0; i < 16; i++)
            {
                res.prog_coord_idx[i] = array[start + i];
            }
            start += 16;

            for (int i = 0; i < 16; i++)
            {
                res.drive_num[i] = array[start + i];
            }
            start += 16;

            for (int i = 0; i < 32; i++)
            {
                // Each parameter is 8 bytes in machine byte order, so the 32 values take 256
                // bytes.
                res.parameters[i] = BitConverter.ToInt64(array, start);
                start += 8;
            }

            // The reserve bytes are skipped, not copied, and the new object's reserve stays all
            // zero. Moving past them keeps the next record aligned.
            start += PcNcConstants.KINEMATIC_SIZE_C - (1 + 16 + 16 + 32 * 8);

            return res;
        }


        /// <summary>
        /// Packs the record in the layout FromByteArray reads. The result is always
        /// KINEMATIC_SIZE_C long, and its tail after the 289 fixed bytes is the zero fill of the
        /// new array, whatever the reserve field holds.
        /// </summary>
        public byte[] GetBytes()
        {
            int index = 0;
            byte[] res = new byte[PcNcConstants.KINEMATIC_SIZE_C];

            // The enum is cut to a single byte, which matches the one byte FromByteArray reads
            // back.
            res[0] = (byte)kinematics_type;
            index++;
            
            // CopyTo writes the whole 16-byte array at offset 1, so drive_num must follow at
            // offset 17.
            prog_coord_idx.CopyTo(res, index);
            index += 16;

            drive_num.CopyTo(res, index);
            index += 16;

            for (int i = 0; i < 32; i++)
            {
                BitConverter.GetBytes(parameters[i]).CopyTo(res, index);
                index += 8;
            }

            return res;
        }
    }

    /// <summary>
    /// Base for all settings holders. As it stands, Create returns a blank NullTransform record,
    /// and Init and Reset do nothing. Subclasses override these to move their own fields in and out
    /// of a record. The attributes make a property grid refresh every property after any edit.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class BaseKinematicSettingsHolder
    {
        public virtual CHANNEL_KINEMATICS CreateChannelKinematicsStruct()
        {
            return new CHANNEL_KINEMATICS();
        }
        public virtual void InitFromChannelKinematicsStruct(CHANNEL_KINEMATICS kin)
        {
        }
        public virtual void Reset()
        {
        }
    }

    /// <summary>
    /// Adds only a display label, so it keeps the base behaviour: packing gives a blank
    /// NullTransform record and loading ignores the record's contents.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class KinematicSettingsHolder_Unknown : BaseKinematicSettingsHolder
    {
        public override string ToString()
        {
            return "Неопределенная кинематическая схема";
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class KinematicSettingsHolder_XYZ : BaseKinematicSettingsHolder
    {
        /// <summary>
        /// The drive numbers are signed here but bytes in the record. The unchecked casts carry the
        /// bit pattern both ways, so -1 is packed as 255 and 255 loads back as -1.
        /// </summary>
        public sbyte[] drive_num = new sbyte[16];

        /// <summary>
        /// Packs a NullTransform record that carries only the drive numbers; prog_coord_idx and all
        /// 32 parameters keep their zero defaults.
        /// </summary>
        public override CHANNEL_KINEMATICS CreateChannelKinematicsStruct()
        {
            CHANNEL_KINEMATICS res = new CHANNEL_KINEMATICS();
            res.kinematics_type = ChannelKinematics.NullTransform;
            for (int i = 0; i < 16; i++)
            {
                res.drive_num[i] = (byte)drive_num[i];
            }
            return res;
        }
        /// <summary>
        /// Loads only drive_num from the record, so its type, coordinate indexes and parameters are
        /// ignored.
        /// </summary>
        public override void InitFromChannelKinematicsStruct(CHANNEL_KINEMATICS kin)
        {
            for (int i = 0; i < 16; i++)
            {
                drive_num[i] = (sbyte)kin.drive_num[i];
            }
        }
        /// <summary>
        /// Zeroes all 16 drive numbers, the same state a new object has.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < 16; i++)
            {
                drive_num[i] = 0;
            }
        }
        public override string ToString()
        {
            return "Параметры базовой кинематической схемы";
        }

        /// <summary>
        /// Each axis property reads and writes one fixed slot of drive_num, and the slot order is
        /// not the display order: A uses slot 0, X slot 1, Z slot 2, Y slot 3, then B through W use
        /// slots 4 to 15. Changing a slot index changes which byte of the record that axis is
        /// stored in.
        /// </summary>
        [DisplayName("X")]
        [Description("Номер физической оси для оси X")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(1)]
        public sbyte Xdr
        {
            get { return drive_num[1]; }
            set { drive_num[1] = value; }
        }
        [DisplayName("Y")]
        [Description("Номер физической оси для оси Y")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(2)]
        public sbyte Ydr
        {
            get { return drive_num[3]; }
            set { drive_num[3] = value; }
        }
        [DisplayName("Z")]
        [Description("Номер физической оси для оси Z")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(3)]
        public sbyte Zdr
        {
            get { return drive_num[2]; }
            set { drive_num[2] = value; }
        }
        [DisplayName("A")]
        [Description("Номер физической оси для оси A")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(4)]
        public sbyte Adr
        {
            get { return drive_num[0]; }
            set { drive_num[0] = value; }
        }
        [DisplayName("B")]
        [Description("Номер физической оси для оси B")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(5)]
        public sbyte Bdr
        {
            get { return drive_num[4]; }
            set { drive_num[4] = value; }
        }
        [DisplayName("C")]
        [Description("Номер физической оси для оси C")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(6)]
        public sbyte CAdr
        {
            get { return drive_num[5]; }
            set { drive_num[5] = value; }
        }
        [DisplayName("D'")]
        [Description("Номер физической оси для оси D'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(7)]
        public sbyte CBdr
        {
            get { return drive_num[6]; }
            set { drive_num[6] = value; }
        }
        [DisplayName("E")]
        [Description("Номер физической оси для оси E")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(8)]
        public sbyte Tdr
        {
            get { return drive_num[7]; }
            set { drive_num[7] = value; }
        }
        [DisplayName("X'")]
        [Description("Номер физической оси для оси X'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(9)]
        public sbyte X1dr
        {
            get { return drive_num[8]; }
            set { drive_num[8] = value; }
        }
        [DisplayName("Y'")]
        [Description("Номер физической оси для оси Y'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(10)]
        public sbyte Y1dr
        {
            get { return drive_num[9]; }
            set { drive_num[9] = value; }
        }
        [DisplayName("P'")]
        [Description("Номер физической оси для оси P'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(11)]
        public sbyte Pdr
        {
            get { return drive_num[10]; }
            set { drive_num[10] = value; }
        }
        [DisplayName("Q")]
        [Description("Номер физической оси для оси Q")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(12)]
        public sbyte Qdr
        {
            get { return drive_num[11]; }
            set { drive_num[11] = value; }
        }
        [DisplayName("R")]
        [Description("Номер физической оси для оси R")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(13)]
        public sbyte Rdr
        {
            get { return drive_num[12]; }
            set { drive_num[12] = value; }
        }
        [DisplayName("U")]
        [Description("Номер физической оси для оси U")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(14)]
        public sbyte Udr
        {
            get { return drive_num[13]; }
            set { drive_num[13] = value; }
        }
        [DisplayName("V")]
        [Description("Номер физической оси для оси V")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(15)]
        public sbyte Vdr
        {
            get { return drive_num[14]; }
            set { drive_num[14] = value; }
        }
        [DisplayName("W")]
        [Description("Номер физической оси для оси W")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(16)]
        public sbyte Wdr
        {
            get { return drive_num[15]; }
            set { drive_num[15] = value; }
        }
    }


    /// <summary>
    /// Holder for the general rotary layout. It packs drive numbers, programmed coordinate indexes,
    /// two offset vectors, a flag, a selection mode and six reference offsets into one LLLRR-type
    /// record. The fields are public and have no property for L1/L2 here;
    /// KinematicSettingsHolder_LLLRR exposes those.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class KinematicSettingsHolder_Base5Coord : BaseKinematicSettingsHolder
    {
        public sbyte[] drive_num = new sbyte[16];
        /// <summary>
        /// Programmed coordinate index per slot, stored in prog_coord_idx. Slots 0 to 2 are set
        /// through R1, R2 and R3 with an offset of minus one.
        /// </summary>
        public sbyte[] ipd_idx = new sbyte[16];

        /// <summary>
        /// Lengths held as doubles and packed as Int64 values times 10^9: L1 goes into parameter
        /// slots 1 to 3 and L2 into slots 4 to 6.
        /// </summary>
        public double m_L2x = 0.0;
        public double m_L2y = 0.0;
        public double m_L2z = 0.0;

        public double m_L1x = 0.0;
        public double m_L1y = 0.0;
        public double m_L1z = 0.0;

        public bool m_bAuxTrans = false;
        public AxisConfigSelectionBehavior m_cfg_sel_mode = AxisConfigSelectionBehavior.AnyPossibleExceptVectMode;

        /// <summary>
        /// Has 16 entries, but only entries 0 to 5 are packed (parameter slots 10 to 15) and
        /// exposed as properties.
        /// </summary>
        public double[] m_ref = new double[16];

        /// <summary>
        /// Parameter slot map: 1–3 L1 xyz, 4–6 L2 xyz, 7 aux flag, 8 selection mode, 10–15
        /// reference offsets. Slots 0 and 9 stay zero here, and the LLLRR subclass fills slot 0
        /// itself. Both index arrays are copied through unchecked sbyte-to-byte casts.
        /// </summary>
        public override CHANNEL_KINEMATICS CreateChannelKinematicsStruct()
        {
            CHANNEL_KINEMATICS res = new CHANNEL_KINEMATICS();
            res.kinematics_type = ChannelKinematics.LLLRR;

            for (int i = 0; i < 16; i++)
            {
                res.prog_coord_idx[i] = (byte)ipd_idx[i];
                res.drive_num[i] = (byte)drive_num[i];
            }

            // Fixed-point scaling by 10^9 with truncation toward zero: 12.5 becomes 12500000000,
            // and 0.0000000019 becomes 1, losing the fraction.
            res.parameters[1] = (Int64)(m_L1x * 1000000000);
            res.parameters[2] = (Int64)(m_L1y * 1000000000);
            res.parameters[3] = (Int64)(m_L1z * 1000000000);
            res.parameters[4] = (Int64)(m_L2x * 1000000000);
            res.parameters[5] = (Int64)(m_L2y * 1000000000);
            res.parameters[6] = (Int64)(m_L2z * 1000000000);
            // The flag is packed as 1 for true and 0 for false.
            res.parameters[7] = (Int64)(m_bAuxTrans == true ? 1 : 0);
            // The mode goes through a byte cast first, so only the enum's low 8 bits reach the
            // slot.
            res.parameters[8] = (Int64)((byte)m_cfg_sel_mode);
            res.parameters[10] = (Int64)(m_ref[0] * 1000000000);
            res.parameters[11] = (Int64)(m_ref[1] * 1000000000);
            res.parameters[12] = (Int64)(m_ref[2] * 1000000000);
            res.parameters[13] = (Int64)(m_ref[3] * 1000000000);
            res.parameters[14] = (Int64)(m_ref[4] * 1000000000);
            res.parameters[15] = (Int64)(m_ref[5] * 1000000000);

            return res;
        }

        /// <summary>
        /// Inverse of CreateChannelKinematicsStruct. It reads the record's index arrays and
        /// parameter slots and ignores the record's type byte.
        /// </summary>
        public override void InitFromChannelKinematicsStruct(CHANNEL_KINEMATICS kin)
        {
            for (int i = 0; i < 16; i++)
            {
                ipd_idx[i] = (sbyte)kin.prog_coord_idx[i];
                drive_num[i] = (sbyte)kin.drive_num[i];

            }

            // Dividing by 1000000000.0 forces double division, so 12500000000 gives back 12.5
            // instead of an integer quotient.
            m_L1x = kin.parameters[1] / 1000000000.0;
            m_L1y = kin.parameters[2] / 1000000000.0;
            m_L1z = kin.parameters[3] / 1000000000.0;
            m_L2x = kin.parameters[4] / 1000000000.0;
            m_L2y = kin.parameters[5] / 1000000000.0;
            m_L2z = kin.parameters[6] / 1000000000.0;
            // Any positive slot value counts as true; zero and negative values both give false.
            m_bAuxTrans = kin.parameters[7] > 0 ? true : false;
            // Only the low byte of slot 8 is kept before the enum cast, matching how it was
            // packed.
            m_cfg_sel_mode = (AxisConfigSelectionBehavior)(byte)kin.parameters[8];
            
            m_ref[0] = kin.parameters[10] / 1000000000.0;
            m_ref[1] = kin.parameters[11] / 1000000000.0;
            m_ref[2] = kin.parameters[12] / 1000000000.0;
            m_ref[3] = kin.parameters[13] / 1000000000.0;
            m_ref[4] = kin.parameters[14] / 1000000000.0;
            m_ref[5] = kin.parameters[15] / 1000000000.0;
        }
        /// <summary>
        /// Zeroes all 16 entries of each array, then clears lengths, flag and mode. The R1–R3
        /// setters run after the loop, so ipd_idx slots 0 to 2 end up as those enum values minus
        /// one, not zero.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < 16; i++)
            {
                drive_num[i] = 0;
                ipd_idx[i] = 0;
                m_ref[i] = 0.0;
            }

            m_L1x = 0.0;
            m_L1y = 0.0;
            m_L1z = 0.0;
            m_L2x = 0.0;
            m_L2y = 0.0;
            m_L2z = 0.0;

            // These go through the property setters, so the default axes are stored with the same
            // minus-one offset that R1, R2 and R3 use.
            R1 = IpdAxisNum.C;
            R2 = IpdAxisNum.B;
            R3 = IpdAxisNum.NULL;

            m_bAuxTrans = false;
            m_cfg_sel_mode = AxisConfigSelectionBehavior.AnyPossibleExceptVectMode;
        }
        public override string ToString()
        {
            return "Параметры общей 5-координатной схемы";
        }

        /// <summary>
        /// Same slot mapping as in KinematicSettingsHolder_XYZ: A is slot 0, X slot 1, Z slot 2, Y
        /// slot 3, then B to W are slots 4 to 15.
        /// </summary>
        [DisplayName("X")]
        [Description("Номер физической оси для оси X")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(1)]
        public sbyte Xdr
        {
            get { return drive_num[1]; }
            set { drive_num[1] = value; }
        }
        [DisplayName("Y")]
        [Description("Номер физической оси для оси Y")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(2)]
        public sbyte Ydr
        {
            get { return drive_num[3]; }
            set { drive_num[3] = value; }
        }
        [DisplayName("Z")]
        [Description("Номер физической оси для оси Z")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(3)]
        public sbyte Zdr
        {
            get { return drive_num[2]; }
            set { drive_num[2] = value; }
        }
        [DisplayName("A")]
        [Description("Номер физической оси для оси A")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(4)]
        public sbyte Adr
        {
            get { return drive_num[0]; }
            set { drive_num[0] = value; }
        }
        [DisplayName("B")]
        [Description("Номер физической оси для оси B")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(5)]
        public sbyte Bdr
        {
            get { return drive_num[4]; }
            set { drive_num[4] = value; }
        }
        [DisplayName("C")]
        [Description("Номер физической оси для оси C")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(6)]
        public sbyte CAdr
        {
            get { return drive_num[5]; }
            set { drive_num[5] = value; }
        }
        [DisplayName("D'")]
        [Description("Номер физической оси для оси D'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(7)]
        public sbyte CBdr
        {
            get { return drive_num[6]; }
            set { drive_num[6] = value; }
        }
        [DisplayName("E")]
        [Description("Номер физической оси для оси E")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(8)]
        public sbyte Tdr
        {
            get { return drive_num[7]; }
            set { drive_num[7] = value; }
        }
        [DisplayName("X'")]
        [Description("Номер физической оси для оси X'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(9)]
        public sbyte X1dr
        {
            get { return drive_num[8]; }
            set { drive_num[8] = value; }
        }
        [DisplayName("Y'")]
        [Description("Номер физической оси для оси Y'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(10)]
        public sbyte Y1dr
        {
            get { return drive_num[9]; }
            set { drive_num[9] = value; }
        }
        [DisplayName("P'")]
        [Description("Номер физической оси для оси P'")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(11)]
        public sbyte Pdr
        {
            get { return drive_num[10]; }
            set { drive_num[10] = value; }
        }
        [DisplayName("Q")]
        [Description("Номер физической оси для оси Q")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(12)]
        public sbyte Qdr
        {
            get { return drive_num[11]; }
            set { drive_num[11] = value; }
        }
        [DisplayName("R")]
        [Description("Номер физической оси для оси R")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(13)]
        public sbyte Rdr
        {
            get { return drive_num[12]; }
            set { drive_num[12] = value; }
        }
        [DisplayName("U")]
        [Description("Номер физической оси для оси U")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(14)]
        public sbyte Udr
        {
            get { return drive_num[13]; }
            set { drive_num[13] = value; }
        }
        [DisplayName("V")]
        [Description("Номер физической оси для оси V")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(15)]
        public sbyte Vdr
        {
            get { return drive_num[14]; }
            set { drive_num[14] = value; }
        }
        [DisplayName("W")]
        [Description("Номер физической оси для оси W")]
        [Category("Сопоставление программируемых осей и физических осей")]
        [PropertyOrder(16)]
        public sbyte Wdr
        {
            get { return drive_num[15]; }
            set { drive_num[15] = value; }
        }

        /// <summary>
        /// R1, R2 and R3 store the enum value minus one in ipd_idx slots 0, 1 and 2, and add one
        /// back when read.
        /// </summary>
        [DisplayName("Программируемый адрес для оси R1")]
        [Description("Программируемая ось для задания поворота вокруг оси R1")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(17)]
        public IpdAxisNum R1
        {
            get 
            {
                // Adding one undoes the setter's offset: a stored 2 reads back as enum value 3.
                return (IpdAxisNum)(byte)(ipd_idx[0] + 1);
            }
            set
            {
                ipd_idx[0] = (sbyte)(byte)value;
                // The decrement runs after the byte cast, so enum value 0 is stored as -1, packed
                // as 255, and reads back as 0 once one is added again.
                ipd_idx[0]--;
            }
        }
        [DisplayName("Программируемый адрес для оси R2")]
        [Description("Программируемая ось для задания поворота вокруг оси R2")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(18)]
        public IpdAxisNum R2
        {
            get
            {
                return (IpdAxisNum)(byte)(ipd_idx[1] + 1);
            }
            set
            {
                ipd_idx[1] = (sbyte)(byte)value;
                ipd_idx[1]--;
            }
        }
        [DisplayName("Программируемый адрес для оси ψ")]
        [Description("Программируемая ось для задания поворота вокруг оси собственного вращения инструмента")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(19)]
        public IpdAxisNum R3
        {
            get
            {
                return (IpdAxisNum)(byte)(ipd_idx[2] + 1);
            }
            set
            {
                ipd_idx[2] = (sbyte)(byte)value;
                ipd_idx[2]--;
            }
        }

        /// <summary>
        /// Wraps the flag packed into parameter slot 7.
        /// </summary>
        [DisplayName("Компенсация осей UVW при трансформации")]
        [Description("Определяет, будут ли перемещения по осям U, V, W компенсироваться при расчете движений в режиме кинематической трансформации")]
        [Category("Параметры 5-координатной схемы")]
        [PropertyOrder(27)]
        public bool AuxTrans
        {
            get { return m_bAuxTrans; }
            set { m_bAuxTrans = value; }
        }

        /// <summary>
        /// Wraps the mode packed into parameter slot 8; the grid shows it through
        /// EnumTypeConverter.
        /// </summary>
        [DisplayName("Выбор пути для движения ориентации")]
        [Description("Определяет поведение системы ЧПУ при выборе пути движения для ориентации, запрограммированной в обобщенных координатах")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(40)]
        public AxisConfigSelectionBehavior AxisConfigSel
        {
            get { return m_cfg_sel_mode; }
            set { m_cfg_sel_mode = value; }
        }

        /// <summary>
        /// Ref_R1, Ref_R2, Ref_R3, Ref_X, Ref_Y and Ref_Z map in that order to m_ref entries 0 to
        /// 5, and so to parameter slots 10 to 15.
        /// </summary>
        [DisplayName("Смещение R1")]
        [Description("Смещение оси, необходимое  для приведения станка в базовое положение")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(41)]
        public double Ref_R1
        {
            get { return m_ref[0]; }
            set { m_ref[0] = value; }
        }

        [DisplayName("Смещение R2")]
        [Description("Смещение оси, необходимое  для приведения станка в базовое положение")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(42)]
        public double Ref_R2
        {
            get { return m_ref[1]; }
            set { m_ref[1] = value; }
        }

        [DisplayName("Смещение ψ")]
        [Description("Смещение оси, необходимое  для приведения станка в базовое положение")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(43)]
        public double Ref_R3
        {
            get { return m_ref[2]; }
            set { m_ref[2] = value; }
        }

        [DisplayName("Смещение X")]
        [Description("Смещение оси, необходимое  для приведения станка в базовое положение")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(44)]
        public double Ref_X
        {
            get { return m_ref[3]; }
            set { m_ref[3] = value; }
        }

        [DisplayName("Смещение Y")]
        [Description("Смещение оси, необходимое  для приведения станка в базовое положение")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(45)]
        public double Ref_Y
        {
            get { return m_ref[4]; }
            set { m_ref[4] = value; }
        }

        [DisplayName("Смещение Z")]
        [Description("Смещение оси, необходимое  для приведения станка в базовое положение")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(46)]
        public double Ref_Z
        {
            get { return m_ref[5]; }
            set { m_ref[5] = value; }
        }
    }

    /// <summary>
    /// Adds the axis arrangement, packed into parameter slot 0, and exposes the base class's L1/L2
    /// fields as grid properties.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class KinematicSettingsHolder_LLLRR : KinematicSettingsHolder_Base5Coord
    {
        /// <summary>
        /// Defaults to ZY; Reset restores this value after the base reset.
        /// </summary>
        private OrthogonalHeadAxisArrangement m_axis_arr = OrthogonalHeadAxisArrangement.ZY;

        /// <summary>
        /// The base call builds the record and fills every shared slot. This override then sets the
        /// type and parameter slot 0, which the base leaves at zero.
        /// </summary>
        public override CHANNEL_KINEMATICS CreateChannelKinematicsStruct()
        {
            CHANNEL_KINEMATICS res = base.CreateChannelKinematicsStruct();
            res.kinematics_type = ChannelKinematics.LLLRR;
            // The enum goes through a byte cast, so only its low 8 bits are stored in the Int64
            // slot.
            res.parameters[0] = (byte)m_axis_arr;
            return res;
        }

        /// <summary>
        /// Lets the base load the shared fields first, then reads the arrangement from the low byte
        /// of parameter slot 0.
        /// </summary>
        public override void InitFromChannelKinematicsStruct(CHANNEL_KINEMATICS kin)
        {
            base.InitFromChannelKinematicsStruct(kin);

            m_axis_arr = (OrthogonalHeadAxisArrangement)((byte)(kin.parameters[0]));
        }
        /// <summary>
        /// Base reset first, then the arrangement goes back to its ZY default.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            m_axis_arr = OrthogonalHeadAxisArrangement.ZY;
        }
        public override string ToString()
        {
            return "Параметры 6-координатной схемы LLLRR+R";
        }

        /// <summary>
        /// L1x, L1y and L1z wrap the base fields packed into parameter slots 1 to 3.
        /// </summary>
        [DisplayName("L1 X")]
        [Description("Координата X оси R2 относительно оси R1")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(20)]
        public double L1x
        {
            get { return m_L1x; }
            set { m_L1x = value; }
        }

        [DisplayName("L1 Y")]
        [Description("Координата Y оси R2 относительно оси R1")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(21)]
        public double L1y
        {
            get { return m_L1y; }
            set { m_L1y = value; }
        }

        [DisplayName("L1 Z")]
        [Description("Координата Z оси R2 относительно оси R1")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(22)]
        public double L1z
        {
            get { return m_L1z; }
            set { m_L1z = value; }
        }

        /// <summary>
        /// L2x, L2y and L2z wrap the base fields packed into parameter slots 4 to 6.
        /// </summary>
        [DisplayName("L2 X")]
        [Description("Координата X конца нулевого инструмента (нуля БСКД) относительно оси R2")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(23)]
        public double L2x
        {
            get { return m_L2x; }
            set { m_L2x = value; }
        }

        [DisplayName("L2 Y")]
        [Description("Координата Y конца нулевого инструмента (нуля БСКД) относительно оси R2")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(24)]
        public double L2y
        {
            get { return m_L2y; }
            set { m_L2y = value; }
        }

        [DisplayName("L2 Z")]
        [Description("Координата Z конца нулевого инструмента (нуля БСКД) относительно оси R2")]
        [Category("Параметры 5-координатной схемы")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(26)]
        public double L2z
        {
            get { return m_L2z; }
            set { m_L2z = value; }
        }

        /// <summary>
        /// Wraps the arrangement that CreateChannelKinematicsStruct packs into parameter slot 0.
        /// </summary>
        [DisplayName("Направление осей R1 и R2")]
        [Description("Пара осей станочной системы, вдоль которых направлены оси вращения R1 и R2 в базовом положении кинематической схемы")]
        [Category("Параметры 5-координатной схемы")]
        [PropertyOrder(30)]
        public OrthogonalHeadAxisArrangement AxisArr
        {
            get { return m_axis_arr; }
            set { m_axis_arr = value; }
        }
    }

}
