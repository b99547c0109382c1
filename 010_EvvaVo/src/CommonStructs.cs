/*
 * Defines packed, sequential-layout command objects that describe interpolator commands, plus one
 * general transfer record, TransIpoCommand, that holds every field any command kind may use. Each
 * specific class (delay, M-function, parameter-block call and motion) builds its header from the
 * base: its constructor first allocates its own sub-objects, then writes its summed byte size and
 * its type into the header. Each class's Set(TransIpoCommand) copies only its own subset of the
 * transfer record into its fields. The motion command also turns real coordinates into whole
 * position counts using the record's position step. Because every layout uses Pack=1, each size is
 * a plain sum of field sizes in declaration order.
 */
using System;
#region Libs
using System.Runtime.InteropServices;
using EvvaVo;
using System.Net.Sockets;
#endregion

namespace EvvaVo
{
    #region IPO командные структуры 
    /// <summary>
    /// Packed delay command: a wait time in TimeMks and a one-byte flag saying whether that time is
    /// relative.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public class IpoCommand_Delay : IpoCommand_Base
    {
        #region Переменные
        /// <summary>
        /// Wait time, set directly by the first Set overload or, from a transfer record, as
        /// IO_val32_1 multiplied by 1000.
        /// </summary>
        protected UInt64 _time_mks;
        /// <summary>
        /// Kept as a byte rather than a bool so it marshals as exactly one byte; IsTimeRel maps it
        /// to and from 1 or 0.
        /// </summary>
        protected byte _rel_time_flag;
        #endregion

        #region Методы
        /// <summary>
        /// The header length comes from GetSizeInBytes, which returns 0 if _header or _filepos is
        /// null. New delays start with zero time and with the relative flag set.
        /// </summary>
        public IpoCommand_Delay()
        {
            _header.Length = (UInt16)GetSizeInBytes();
            _header.Type = ExternIpoCmdTypes.Delay;
            _time_mks = 0;
            _rel_time_flag = 1;
        }

        #region Доступ к полям класса
        public UInt64 TimeMks
        {
            get
            {
                return _time_mks; 
            }
            set
            {
                _time_mks = value; 
            }
        }

        public bool IsTimeRel 
        {
            get
            {
                // Any nonzero byte reads as true, not only 1, so a value of 2 received from
                // elsewhere still counts as relative.
                return _rel_time_flag != 0; 
            }
            set
            {
                // The setter always stores 1 or 0, so the byte never holds any other value after a
                // write through this property.
                if(value)
                    _rel_time_flag = 1;
                else
                    _rel_time_flag = 0;
            }
        }
        #endregion

        #region Связанные с контролем за версиями
        /// <summary>
        /// Adds the marshalled sizes of the header and file position to 8 bytes for the time and 1
        /// for the flag. With Pack=1 there is no padding, so the sum equals the sequential layout.
        /// For example, header and file position sizes of 6 and 6 give 6 + 6 + 8 + 1 = 21.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            // A missing header or file position gives 0 instead of an exception, and the
            // constructor then writes 0 as the length.
            if(_header == null || _filepos == null) return 0;
            int c = 0;
            c = Marshal.SizeOf(_header) + Marshal.SizeOf(_filepos) + 
                                    sizeof(UInt64) + sizeof(byte);            
            return c;
        }
        #endregion

        /// <summary>
        /// Fills the file position and the time directly without a transfer record. This path
        /// always marks the time as relative.
        /// </summary>
        public virtual void Set(UInt32 filepos, byte file_index, sbyte stack_level, UInt64 mks)
        {
            // Writes into the existing file-position object rather than replacing it.
            _filepos.Set(filepos,file_index,stack_level);
            IsTimeRel = true;
            _time_mks = mks;
        }

        /// <summary>
        /// Takes only the file position and the time from the transfer record. The relative flag
        /// keeps whatever value it had, which is 1 for a newly constructed delay.
        /// </summary>
        public override void Set(TransIpoCommand transData)
        {
            _filepos.Set(transData.Filepos.FilePosition, transData.Filepos.FileIndex, transData.Filepos.StackLevel);
            // IO_val32_1 is multiplied by 1000 before it is stored, so a value of 25 becomes a
            // TimeMks of 25000.
            _time_mks = transData.IO_val32_1 * 1000;
        }
        #endregion
    }

    /// <summary>
    /// Packed M-function command: a function number plus integer and floating parameter blocks with
    /// their counts, filled from the M_ fields of a transfer record.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class IpoCommand_M : IpoCommand_Base
    {
        #region Переменные
        protected UInt16   _commandNum;              //!< Номер НС функции
        protected byte      _intParamsCount;           //!< Число целочисленных параметров 
        /// <summary>
        /// Allocated in the constructor before the size is computed, because GetSizeInBytes returns
        /// 0 while it is null.
        /// </summary>
        protected IpdIntParams _intParams;                      //!< Массив целочисленных параметров 
        protected byte      _floatParamsCount;         //!< Число вещественных параметров
        protected IpdFloatParams _floatParams;                        //!< Массив вещественных параметров
        #endregion

        #region Методы
        /// <summary>
        /// Both parameter blocks are created before GetSizeInBytes runs. If either were still null,
        /// that method would return 0 and the header length would be written as 0.
        /// </summary>
        public IpoCommand_M()
        {
            _intParams = new IpdIntParams();
            _floatParams = new IpdFloatParams();
            _header.Length = (UInt16)this.GetSizeInBytes();
            _header.Type = ExternIpoCmdTypes.M;

        }
        #region Доступ к полям класса
        public UInt16 CommandNumber
        {
          get
          {
              return _commandNum;
          }
          set
          {
              _commandNum = value; 
          }
        }

        public byte IntParamsCount
        {
            get
            {
                return _intParamsCount; 
            }
            set
            {
                _intParamsCount = value; 
            }
        }

        /// <summary>
        /// Read-only reference. Callers change entries in place, and Set refills this same object
        /// through CopyFrom instead of swapping it out.
        /// </summary>
        public IpdIntParams IntParams
        {
            get
            {
                return _intParams; 
            }
        }

        public byte FloatParamsCount
        {
            get
            {
                return _floatParamsCount; 
            }
            set
            {
                _floatParamsCount = value; 
            }
        }

        public IpdFloatParams FloatParams
        {
            get
            {
                return _floatParams; 
            }
        }

        #endregion

        #region Связанные с контролем за версиями
        /// <summary>
        /// Sums, in field order, the header, the file position, 2 bytes for the number, 1 for the
        /// integer count, the integer block, 1 for the float count and the float block. This is 4
        /// bytes of scalars plus the four marshalled parts.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            if(_header == null || _filepos == null || _intParams == null || _floatParams == null) return 0;
            int c = 0;
            c = Marshal.SizeOf(_header) + Marshal.SizeOf(_filepos) + 
                sizeof(UInt16) + sizeof(byte) +
                Marshal.SizeOf(_intParams) +
                sizeof(byte) +
                Marshal.SizeOf(_floatParams);
            
            return c;
        }
        #endregion

        /// <summary>
        /// Copies the file position, the function number, both counts and both parameter blocks.
        /// The counts are taken as given, not derived from or checked against the blocks.
        /// </summary>
        public override void Set(TransIpoCommand transData)
        {
            _filepos.Set(transData.Filepos.FilePosition, transData.Filepos.FileIndex, transData.Filepos.StackLevel);
            _commandNum = transData.M_CommandNumber;
            _intParamsCount = transData.M_IntParamsCount;
            // CopyFrom is called on this command's own block, so a reference already handed out
            // through IntParams still points at the refilled data.
            _intParams.CopyFrom(transData.M_IntParams);
            _floatParamsCount = transData.M_FloatParamsCount;
            _floatParams.CopyFrom(transData.M_FloatParams);
        }
        #endregion
    }

    /// <summary>
    /// Packed command that carries four parameter blocks and a one-byte info-call flag, all copied
    /// from the GMTV_ fields of a transfer record.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class IpoCommand_GMTVect : IpoCommand_Base
    {
        #region Переменные
        protected IpdGVect _gVect;
        protected IpdGVectSet _gVect_Set;
        protected IpdMTDVect _mtdVect;
        protected IpdMTDVectSet _mtdVect_Set;
        /// <summary>
        /// The field initializer runs before the constructor body, so every new instance starts
        /// with the flag at 1.
        /// </summary>
        protected byte _bIsInfoCall = 1;        //!< Является информационным вызовом
        #endregion

        #region Методы
        /// <summary>
        /// All four blocks are allocated before the size is measured, since a null block makes
        /// GetSizeInBytes return 0.
        /// </summary>
        public IpoCommand_GMTVect()
        {
            _gVect = new IpdGVect();
            _gVect_Set = new IpdGVectSet();
            _mtdVect = new IpdMTDVect();
            _mtdVect_Set = new IpdMTDVectSet();
            _header.Length = (UInt16)this.GetSizeInBytes();
            _header.Type = ExternIpoCmdTypes.GMTVect;
        }

        #region Доступ к полям класса
        public IpdGVect GVect 
        {
            get
            {
                return _gVect; 
            }
        }

        public IpdGVectSet GVectSet
        {
            get
            {
                return _gVect_Set; 
            }
        }

        public IpdMTDVect MtdVect
        {
            get
            {
                return _mtdVect; 
            }
        }

        public IpdMTDVectSet MTDVectSet
        {
            get
            {
                return _mtdVect_Set; 
            }
        }

        public bool IsInfoCall
        {
            get
            {
                // Any nonzero byte reads as true, while the setter below stores only 1 or 0.
                return _bIsInfoCall != 0; 
            }
            set
            {
                if(value)
                    _bIsInfoCall = 1;
                else
                    _bIsInfoCall = 0;
            }
        }
        #endregion

        #region Связанные с контролем за версиями
        /// <summary>
        /// Sums the header, the file position, the four blocks in field order and 1 byte for the
        /// info-call flag.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            if(_header == null || _filepos == null || _gVect == null || _gVect_Set == null || _mtdVect == null || _mtdVect_Set == null) return 0;
            int c = 0;
            c = Marshal.SizeOf(_header) + Marshal.SizeOf(_filepos) +
                Marshal.SizeOf(_gVect) + Marshal.SizeOf((_gVect_Set)) +
                Marshal.SizeOf(_mtdVect) + Marshal.SizeOf(_mtdVect_Set) +
                sizeof(byte);
            
            return c;
        }
        #endregion

        /// <summary>
        /// The info-call flag is taken from transData.GMTV_IsInfoCall.
        /// </summary>
        public override void Set(TransIpoCommand transData)
        {
            _filepos.Set(transData.Filepos.FilePosition, transData.Filepos.FileIndex, transData.Filepos.StackLevel);
            // Each block is refilled in place through CopyFrom, so objects returned by the getters
            // stay attached to this command.
            _gVect.CopyFrom(transData.GMTV_GVect);
            _gVect_Set.CopyFrom(transData.GMTV_GVectSet);
            _mtdVect.CopyFrom(transData.GMTV_MTDVect);
            _mtdVect_Set.CopyFrom(transData.GMTV_MTVectSet);
            IsInfoCall = transData.GMTV_IsInfoCall;
        }
        #endregion
    }
    /// <summary>
    /// Packed motion command. It holds per-axis integer positions and velocities, axis enable
    /// flags, physical and drive numbers, feed, position and velocity steps, a command type, and a
    /// time with a relative flag. It also holds drive start and end positions and drive velocities.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public class IpoCommand_Motion : IpoCommand_Base
    {
        #region Переменные
        /// <summary>
        /// Per-axis positions in whole position counts rather than coordinate units. Set fills
        /// indices 0 to 15.
        /// </summary>
        protected IpdAxValue _pos;
        protected IpdAxValue _vel;
        protected IpdAxBool _ax_enable;
        protected IpdAxData _ax_phys_number;
        protected IpdAxData _ax_drive_number;
        /// <summary>
        /// The explicit MarshalAs widths pin each scalar to the byte count added for it in
        /// GetSizeInBytes.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        protected double _feed;
        [MarshalAs(UnmanagedType.R8)]
        protected double _pos_discr;
        [MarshalAs(UnmanagedType.R8)]
        protected double _vel_discr;
        /// <summary>
        /// Occupies two bytes in the layout, but CmdType reads and writes only its low byte.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        protected UInt16   _cmd_type;
        [MarshalAs(UnmanagedType.U8)]
        protected UInt64   _time_mks;
        [MarshalAs(UnmanagedType.U1)]
        protected byte      _rel_time_flag;
        /// <summary>
        /// Drive start, end and velocity arrays. Set writes start and end in position counts and
        /// writes zero velocity.
        /// </summary>
        protected IpdAxValue _drv_start_pos;
        protected IpdAxValue _drv_end_pos;
        protected IpdAxValue _drv_vel;
        #endregion
        #region Методы
        /// <summary>
        /// Every array object is allocated before GetSizeInBytes runs, because a null one would
        /// make it return 0 and the header length would be 0. Scalars start at zero and the time is
        /// relative by default.
        /// </summary>
        public IpoCommand_Motion()
        {
            _pos = new IpdAxValue();
            _vel = new IpdAxValue();
            _ax_enable = new IpdAxBool();
            _ax_phys_number = new IpdAxData();
            _ax_drive_number = new IpdAxData();
            _feed = 0;
            _pos_discr = 0;
            _vel_discr = 0;
            _cmd_type = 0;
            _time_mks = 0;
            _rel_time_flag = 1;
            _drv_start_pos = new IpdAxValue();
            _drv_end_pos = new IpdAxValue();
            _drv_vel = new IpdAxValue();
            _header.Length = (UInt16)this.GetSizeInBytes();
            _header.Type = ExternIpoCmdTypes.Motion;
        }
        #region Доступ к полям класса
        public IpdAxValue Pos
        {
            get
            {
                return _pos; 
            }
        }
        public IpdAxValue Vel
        {
            get
            {
                return _vel; 
            }
        }
        public IpdAxBool AxEnable
        {
            get
            {
                return _ax_enable; 
            }
        }
        public IpdAxData AxPhysNumber
        {
            get
            {
                return _ax_phys_number; 
            }
        }
        public IpdAxData AxDriveNumber
        {
            get
            {
                return _ax_drive_number; 
            }
        }
        public double Feed
        {
            get
            {
                return _feed; 
            }
            set
            {
                _feed = value; 
            }
        }


        public double PosDiscr
        {
            get
            {
                return _pos_discr; 
            }
            set
            {
                _pos_discr = value; 
            }
        }

        public double VelDiscr
        {
            get
            {
                return _vel_discr; 
            }
            set
            {
                _vel_discr = value; 
            }
        }

        public IpoCommandType CmdType
        {
            get
            {
                // Casting through byte keeps only the low byte of the stored value, so a stored
                // 0x0102 reads back as type 2.
                return (IpoCommandType)(byte)_cmd_type; 
            }
            set
            {
                // The enum value is cut to a byte before being widened back into the two-byte
                // field.
                _cmd_type = (byte)value; 
            }
        }

        public UInt64 TimeMks
        {
            get
            {
                return _time_mks; 
            }
            set
            {
                _time_mks = value; 
            }
        }

        public bool IsTimeRel 
        {
            get
            {
                // Any nonzero byte means relative time; the setter normalizes to 1 or 0.
                return _rel_time_flag != 0; 
            }
            set
            {
                if(value)
                    _rel_time_flag = 1;
                else
                    _rel_time_flag = 0;
            }
        }

        /// <summary>
        /// The setter replaces the whole array object. A null value would make GetSizeInBytes
        /// return 0, and Set would then fail when it writes into the array.
        /// </summary>
        public IpdAxValue DrvStartPos
        {
            get
            {
                return _drv_start_pos; 
            }
            set
            {
                _drv_start_pos = value; 
            }
        }

        public IpdAxValue DrvEndPos
        {
            get
            {
                return _drv_end_pos; 
            }
            set
            {
                _drv_end_pos = value; 
            }
        }

        public IpdAxValue DrvVel
        {
            get
            {
                return _drv_vel; 
            }
            set
            {
                _drv_vel = value; 
            }
        }



        #endregion

        #region Связанные с контролем за версиями
        /// <summary>
        /// Adds 35 bytes of scalars to the marshalled sizes of the header, the file position and
        /// the eight array objects, in field order. The scalars are three doubles (24), the command
        /// type (2), the time (8) and the flag (1).
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            if(_header == null || _filepos == null ||
               _pos == null ||
               _vel == null ||
               _ax_enable == null ||
               _ax_phys_number == null ||
               _ax_drive_number == null ||
               _drv_start_pos == null ||
               _drv_end_pos == null ||
               _drv_vel == null) return 0;
            int c = 0;
            c = Marshal.SizeOf(_header) + Marshal.SizeOf(_filepos) + 
                Marshal.SizeOf(_pos) + Marshal.SizeOf(_vel) + 
                Marshal.SizeOf(_ax_enable) + Marshal.SizeOf(_ax_phys_number) + Marshal.SizeOf(_ax_drive_number) +
                                    sizeof(Double) + sizeof(Double) + sizeof(Double) + sizeof(UInt16) + 
                                    sizeof(UInt64) + sizeof(byte) + 
                Marshal.SizeOf(_drv_start_pos) +
                Marshal.SizeOf(_drv_end_pos) +
                Marshal.SizeOf(_drv_vel);
            return c;
        }
        #endregion

        /// <summary>
        /// Fills positions, axis data, feed and step from a transfer record, turning each real
        /// coordinate into a count by dividing by the step and rounding, with exact halves going
        /// down. _vel, _vel_discr, _cmd_type, _time_mks and the relative flag keep their previous
        /// values. The loops touch indices 0 to 15, so every axis array must hold at least 16
        /// entries, and PosDiscr must be nonzero for the counts to mean anything.
        /// </summary>
        public override void Set(TransIpoCommand transData)
        {
            // The file position is copied first. The step carried by transData is stored next,
            // so the coordinate loops below divide by the incoming PosDiscr.
            _filepos.Set(transData.Filepos.FilePosition, transData.Filepos.FileIndex, transData.Filepos.StackLevel);
            _pos_discr = transData.PosDiscr;
            int i = 0;
            //Переводим координаты из абсолютных в дискреты
            for (i = 0; i < 16; i++)
            {
                // Converts a coordinate into a whole number of position units: divide by PosDiscr,
                // subtract half a count, then round up. With 10.0 and PosDiscr 0.001 that is
                // 10000 - 0.5, which rounds up to 10000; 10.0003 gives 10000 as well.
                _pos.Value[i] = (int)Math.Ceiling((double)(transData.FinalCoords.Value[i] / PosDiscr)
                    - 0.5);
            }
            // Axis enable flags, physical numbers and drive numbers are refilled in place through
            // CopyFrom.
            _ax_enable.CopyFrom(transData.AxEnable);
            _ax_phys_number.CopyFrom(transData.AxPhysNumber);
            _ax_drive_number.CopyFrom(transData.AxDriveNumber);
            _feed = transData.Feed;
            // This is the same source value stored before the first loop, so both loops use one
            // step.
            _pos_discr = transData.PosDiscr;
            for (i = 0; i < 16; i++)
            {
                // Negative coordinates follow the same rule: -10.0007 with step 0.001 gives
                // -10000.7 - 0.5 = -10001.2, which rounds up to -10001. With step 0.5, the exact
                // half 1.25 gives 2.5 - 0.5 = 2.0, so the count is 2.
                _drv_start_pos.Value[i] = (int)Math.Ceiling((double)(transData.StartCoords.Value[i] / PosDiscr)
                    - 0.5);
                // Uses the same conversion as _pos, so after Set the drive end position and _pos
                // hold equal counts.
                _drv_end_pos.Value[i] = (int)Math.Ceiling((double)(transData.FinalCoords.Value[i] / PosDiscr)
                    - 0.5);
                // Drive velocity is set to 0 on every one of the 16 indices.
                _drv_vel.Value[i] = 0;
            }
        }
        #endregion
    }
    /// <summary>
    /// Ориентация в Эйлеровых углах
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OriAngles
    {
        [MarshalAs(UnmanagedType.R8)]
        public double phi;              //!< Угол Эйлера phi, град
        [MarshalAs(UnmanagedType.R8)]
        public double theta;            //!< Угол Эйлера theta, град
        [MarshalAs(UnmanagedType.R8)]
        public double psi;              //!< Угол Эйлера psi, град

        /// <summary>
        /// Sets all three angles to zero. OrientationData and TransIpoCommand use it to give their
        /// struct fields defaults.
        /// </summary>
        public void Reset()
        {
            phi = theta = psi = 0;
        }
    }
    /// <summary>
    /// Ориентация в векторном виде
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OriVector
    {
        [MarshalAs(UnmanagedType.R8)]
        public double x;                //!< Направляющий вектор инструмента, х-координата
        [MarshalAs(UnmanagedType.R8)]
        public double y;                //!< Направляющий вектор инструмента, y-координата
        /// <summary>
        /// Even without MarshalAs, a double marshals as an 8-byte value, so all three fields lay
        /// out the same way.
        /// </summary>
        public double z;                //!< Направляющий вектор инструмента, z-координата

        /// <summary>
        /// Resets to the unit vector (0, 0, 1) rather than to zero, so a reset vector still has
        /// length 1.
        /// </summary>
        public void Reset()
        {
            x = y = 0;
            z = 1;
        }
    }
    /// <summary>
    /// Структура, описывающая ориентацию инструмента в пространстве
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct OrientationData
    {
        private OriAngles Euler;
        private OriAngles RPY;
        private OriVector Vector;
        private OriVector SurfaceNormalStart;           //!< Нормаль к поверхности в начале блока (с учетом всех контуров)
        private OriVector SurfaceNormalEnd;             //!< Нормаль к поверхности в конце блока (с учетом всех контуров)
        private OriAngles LeadTiltTheta;
        /// <summary>
        /// Sets the two angle sets and the lead/tilt angles to zero and the three vectors to (0, 0,
        /// 1).
        /// </summary>
        public void Reset()
        {
            Euler.Reset();
            RPY.Reset();
            Vector.Reset();
            SurfaceNormalStart.Reset();
            SurfaceNormalEnd.Reset();
            LeadTiltTheta.Reset();
        }       
    }    
    /// <summary>
    /// Структура, описывающая формат передаваемой IPO-команды
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class TransIpoCommand
    {
        #region Переменные 
        /// <summary>
        /// One flat, packed record that carries every field any command kind may use. The specific
        /// command classes' Set methods each read only their own subset.
        /// </summary>
        protected IpoCMD_Header2 _header;
        protected IpoCMD_Filepos _filepos;              //!< Позиция в файле
        protected IpdAxBool _ax_enable;
        protected IpdAxData _ax_phys_number;
        protected IpdAxData _ax_drive_number;
        /// <summary>
        /// Real-valued coordinates. IpoCommand_Motion.Set divides these by _pos_discr to get
        /// integer counts.
        /// </summary>
        protected IpdAxDValue _startCoords;             //!< Начальные точки в системе координат
        protected IpdAxDValue _finalCoords;             //!< Координаты конечной точки в системе координат
        /// <summary>
        /// Defaults to 1 in the constructor. With that default, a coordinate of 12.4 becomes 12.4 -
        /// 0.5 = 11.9, which rounds up to 12 counts in IpoCommand_Motion.Set.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        protected double _pos_discr;                    //!< Дискрет задания координат
        [MarshalAs(UnmanagedType.R8)]
        protected double _feed;                         //!< Величина подачи на данном участке, дискр.л.ед./сек 
        [MarshalAs(UnmanagedType.U2)]
        protected UInt16 _feedID;                 //!< Идентификатор типа подачи
        [MarshalAs(UnmanagedType.U2)]
        protected UInt16 _m_cmd_number;                 //!< Номер M функции
        [MarshalAs(UnmanagedType.U1)]
        protected byte _m_intParamsCount;               //!< Число целочисленных параметров М функции
        protected IpdIntParams _m_intParams;               //!< Целочисленные параметры М функции
        [MarshalAs(UnmanagedType.U1)]
        protected byte _m_floatParamsCount;             //!< Число вещественных параметров M функции
        protected IpdFloatParams _m_floatParams;             //!< Вещественные параметры M функции
        //---Функция инициализации нарезки-------
        protected IpdGVect _gmt_gVect;                   //!< Заготовка структуры глобальных параметров
        protected IpdGVectSet _gmt_gVect_Set;             //!< Нументальный или истинный вызов
        protected IpdMTDVect _gmt_mtdVect;                //!< Глобальные параметры для ММТД
        protected IpdMTDVectSet _gmt_mtdVect_Set;          //!< Нументальный или истинный вызов
        /// <summary>
        /// Stored as one byte that GMTV_IsInfoCall maps to a bool. It defaults to 1, so a fresh
        /// record copies an info-call flag of true into IpoCommand_GMTVect.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        protected byte _gmt_isInfoCall;                 //!< Является информационным вызовом
        //----Параметры для функций круговой интерполяции--
        [MarshalAs(UnmanagedType.U1)]
        protected byte _circ_fIndex;                //!< F - Индекс оси 1
        [MarshalAs(UnmanagedType.U1)]
        protected byte _circ_gIndex;                //!< G - Индекс оси 2
        [MarshalAs(UnmanagedType.R8)]
        protected double _circ_radius;                  //!< Радиус кривизны окружности
        [MarshalAs(UnmanagedType.R8)]
        protected double _circ_beginAngle;              //!< Начальный угол участка окружности
        [MarshalAs(UnmanagedType.R8)]
        protected double _circ_relAngle;                //!< Относительный угол участка окружности
        [MarshalAs(UnmanagedType.R8)]
        protected double _circ_relF;                    //!< Относительное F-смещение конечной точки
        [MarshalAs(UnmanagedType.R8)]
        protected double _circ_relG;                    //!< Относительное G-смещение конечной точки
        [MarshalAs(UnmanagedType.I4)]
        protected int _circ_helixSteps;              //!< Число ступеней по оси P для создания винтовой линии
        //--Параметры для функций сплайновой интерполяции
        [MarshalAs(UnmanagedType.R8)]
        protected double _spline_s;          //!< Полная длина NURBS-кривой, л.ед.
        [MarshalAs(UnmanagedType.U1)]
        protected byte _spline_k;        //!< Порядок NURBS-кривой
        [MarshalAs(UnmanagedType.R8)]
        protected double _spline_knotVect; //!< Узловой вектор NURBS-кривой, л.ед.
        [MarshalAs(UnmanagedType.R8)]
        protected double _spline_point_weight;  //!< Веса контрольных точек NURBS-кривой
        //-------
        [MarshalAs(UnmanagedType.R8)]
        protected double _reserve_dbl;                  //!< Резерв для передачи дополнительных данных
        [MarshalAs(UnmanagedType.I4)]
        protected int _reserve_int;                  //!< Резерв для передачи дополнительных данных
        [MarshalAs(UnmanagedType.U1)]
        protected byte _reserve_bool;       //!< Резерв для передачи дополнительных данных
        //-------
        [MarshalAs(UnmanagedType.U1)]
        protected byte _run_internal;                   //!< Флаг для внутреннего использования UOIP-интерпретатором
        //----
        protected IpoMsg _msg;                          //!< Объект сообщения
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 _io_mask;                //!< Маска выводов ввода-вывода
        /// <summary>
        /// Read by IpoCommand_Delay.Set and multiplied by 1000 to give that command's time.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 _io_val32_1;             //!< Значение ввода-вывода 1  
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 _io_val32_2;             //!< Значение ввода-вывода 2  
        [MarshalAs(UnmanagedType.U8)]
        protected UInt64 _io_val64;               //!< Значение ввода-вывода
        [MarshalAs(UnmanagedType.U8)]
        protected UInt64 _io_val64_2;               //!< Значение ввода-вывода

        /// <summary>
        /// Struct fields that start all zero. The constructor resets angles to zero and vectors to
        /// (0, 0, 1).
        /// </summary>
        protected OriAngles _tool_ori_start;            //!< Ориентация инструмента, град (Эйлеровы углы)
        protected OriAngles _tool_ori_end;              //!< Ориентация инструмента, град (Эйлеровы углы)
        protected OriVector _tool_vector_start;         //!< Вектор инструмента
        protected OriVector _tool_vector_end;           //!< Вектор инструмента
        protected OriVector _surface_normal_start;      //!< Нормаль к поверхности вдоль всей траектории
        protected OriVector _surface_normal_end;        //!< Нормаль к поверхности вдоль всей траектории
        [MarshalAs(UnmanagedType.U1)]
        protected byte _ori_type_cmd;         //!< Задает способ интерполяции ориентации
        [MarshalAs(UnmanagedType.U1)]
        protected byte _data_ready;          //!< Флаг готовности данных
        #endregion

        #region Методы
        /// <summary>
        /// Allocates every reference field and gives every scalar a default before measuring the
        /// whole object. Step and feed default to 1, the info-call flag to 1, and all other scalars
        /// to 0.
        /// </summary>
        public TransIpoCommand()
        {
            _header = new IpoCMD_Header2();
            _filepos = new IpoCMD_Filepos();
            _ax_enable = new IpdAxBool();
            _ax_phys_number = new IpdAxData();
            _ax_drive_number = new IpdAxData();
            _startCoords = new IpdAxDValue();
            _finalCoords = new IpdAxDValue();
            _pos_discr = 1;
            _feed = 1;
            _feedID = 0;
            _m_cmd_number = 0;
            _m_intParamsCount = 0;
            _m_intParams = new IpdIntParams();
            _m_floatParamsCount = 0;
            _m_floatParams = new IpdFloatParams();
            _gmt_gVect = new IpdGVect();
            _gmt_gVect_Set = new IpdGVectSet();
            _gmt_mtdVect = new IpdMTDVect();
            _gmt_mtdVect_Set = new IpdMTDVectSet();
            _gmt_isInfoCall = 1;
            _circ_fIndex = 0;
            _circ_gIndex = 0;
            _circ_radius = 0;
            _circ_beginAngle = 0;
            _circ_relAngle = 0;
            _circ_relF = 0;
            _circ_relG = 0;
            _circ_helixSteps = 0;
            _spline_s = 0;
            _spline_k = 0;
            _spline_knotVect = 0;
            _spline_point_weight = 0;
            _reserve_dbl = 0;
            _reserve_int = 0;
            _reserve_bool = 0;
            _run_internal = 0;
            _msg = new IpoMsg();
            _io_mask = 0;
            _io_val32_1 = 0;
            _io_val32_2 = 0;
            _io_val64 = 0;
            _io_val64_2 = 0;
            // Without these calls the vector fields would stay all zero; Reset gives them the unit
            // direction (0, 0, 1).
            _tool_ori_start.Reset();
            _tool_ori_end.Reset();
            _tool_vector_start.Reset();
            _tool_vector_end.Reset();
            _surface_normal_start.Reset();
            _surface_normal_end.Reset();
            _ori_type_cmd = 0;
            _data_ready = 0;

            // Measured last, once every sub-object exists, and written into the header as the
            // record's length. The type is set to Based.
            _header.Length = (UInt16)MarshalHelper.SizeOf(this);
            _header.Type = IpoCommandType.Based;
        }

        #region Доступ к полям класса

        /// <summary>
        /// Read-only. Callers change the header in place rather than replacing it.
        /// </summary>
        public IpoCMD_Header2 Header
        {
            get
            {
                return _header; 
            }
        }

        public IpoCMD_Filepos Filepos
        {
            get
            {
                return _filepos; 
            }
        }

        public IpdAxBool AxEnable
        {
            get
            {
                return _ax_enable; 
            }
        }

        public IpdAxData AxPhysNumber
        {
            get
            {
                return _ax_phys_number; 
            }
        }

        public IpdAxData AxDriveNumber
        {
            get
            {
                return _ax_drive_number; 
            }
        }

        public IpdAxDValue StartCoords
        {
            get
            {
                return _startCoords; 
            }
        }

        public IpdAxDValue FinalCoords
        {
            get
            {
                return _finalCoords; 
            }
        }

        /// <summary>
        /// IpoCommand_Motion.Set divides coordinates by this value, so it must be nonzero for that
        /// conversion.
        /// </summary>
        public double PosDiscr
        {
            get
            {
                return _pos_discr; 
            }
            set
            {
                _pos_discr = value; 
            }
        }

        public double Feed
        {
            get
            {
                return _feed; 
            }
            set
            {
                _feed = value; 
            }
        }

        public ushort FeedID
        {
            get
            {
                return _feedID; 
            }
            set
            {
                _feedID = value; 
            }
        }

        public UInt16 M_CommandNumber
        {
            get
            {
                return _m_cmd_number; 
            }
            set
            {
                _m_cmd_number = value; 
            }
        }

        public byte M_IntParamsCount
        {
            get
            {
                return _m_intParamsCount; 
            }
            set
            {
                _m_intParamsCount = value; 
            }
        }

        public IpdIntParams M_IntParams
        {
            get
            {
                return _m_intParams; 
            }
        }

        public byte M_FloatParamsCount
        {
            get
            {
                return _m_floatParamsCount; 
            }
            set
            {
                _m_floatParamsCount = value; 
            }
        }

        public IpdFloatParams M_FloatParams
        {
            get
            {
                return _m_floatParams; 
            }
        }

        public IpdGVect GMTV_GVect
        {
            get
            {
                return _gmt_gVect; 
            }
        }

        public IpdGVectSet GMTV_GVectSet
        {
            get
            {
                return _gmt_gVect_Set; 
            }
        }

        public IpdMTDVect GMTV_MTDVect
        {
            get
            {
                return _gmt_mtdVect; 
            }
        }

        public IpdMTDVectSet GMTV_MTVectSet
        {
            get
            {
                return _gmt_mtdVect_Set; 
            }
        }

        public bool GMTV_IsInfoCall
        {
            get
            {
                // Any nonzero byte reads as true. The setter below stores only 1 or 0, which keeps
                // the field a single byte in the packed layout.
                return _gmt_isInfoCall != 0; 
            }
            set
            {
                if(value)
                    _gmt_isInfoCall = 1;
                else
                    _gmt_isInfoCall = 0;
            }
        }

        public byte Circ_F_Index
        {
            get
            {
                return _circ_fIndex; 
            }
            set
            {
                _circ_fIndex = value; 
            }
        }

        public byte Circ_G_Index
        {
            get
            {
                return _circ_gIndex; 
            }
            set
            {
                _circ_gIndex = value; 
            }
        }

        public double Circ_Radius
        {
            get
            {
                return _circ_radius; 
            }
            set
            {
                _circ_radius = value; 
            }
        }

        public double Circ_BeginAngle
        {
            get
            {
                return _circ_beginAngle; 
            }
            set
            {
                _circ_beginAngle = value; 
            }
        }

        public double Circ_RelAngle
        {
            get
            {
                return _circ_relAngle; 
            }
            set
            {
                _circ_relAngle = value; 
            }
        }

        public double Circ_RelF
        {
            get
            {
                return _circ_relF; 
            }
            set
            {
                _circ_relF = value; 
            }
        }

        public double Circ_RelG
        {
            get
            {
                return _circ_relG; 
            }
            set
            {
                _circ_relG = value; 
            }
        }

        public int Circ_HelixSteps
        {
            get
            {
                return _circ_helixSteps; 
            }
            set
            {
                _circ_helixSteps = value; 
            }
        }

        public double Spline_S
        {
            get
            {
                return _spline_s; 
            }
            set
            {
                _spline_s = value; 
            }
        }

        public byte Spline_K
        {
            get
            {
                return _spline_k; 
            }
            set
            {
                _spline_k = value; 
            }
        }

        public double Spline_KnotVect
        {
            get
            {
                return _spline_knotVect; 
            }
            set
            {
                _spline_knotVect = value; 
            }
        }

        public double Spline_PointW
        {
            get
            {
                return _spline_point_weight; 
            }
            set
            {
                _spline_point_weight = value; 
            }
        }

        public double Reserve_Dbl
        {
            get
            {
                return _reserve_dbl; 
            }
            set
            {
                _reserve_dbl = value; 
            }
        }

        public int Reserve_Int
        {
            get
            {
                return _reserve_int; 
            }
            set
            {
                _reserve_int = value; 
            }
        }


        public bool Reserve_Bool
        {
            get
            {
                // Any nonzero byte reads as true; writes store 1 or 0.
                return _reserve_bool != 0; 
            }
            set
            {
                if(value)
                    _reserve_bool = 1;
                else
                    _reserve_bool = 0;
            }
        }

        public bool RunInternalFlag
        {
            get
            {
                // Same byte-to-bool mapping as the other flags: nonzero is true, and writes store
                // 1 or 0.
                return _run_internal != 0; 
            }
            set
            {
                if(value)
                    _run_internal = 1;
                else
                    _run_internal = 0;
            }
        }

        public IpoMsg Msg
        {
            get
            {
                return _msg; 
            }
        }

        public UInt32 IO_Mask
        {
            get
            {
                return _io_mask; 
            }
            set
            {
                _io_mask = value; 
            }
        }

        public UInt32 IO_val32_1
        {
            get
            {
                // This value is the time source for IpoCommand_Delay.Set, which multiplies it by
                // 1000.
                return _io_val32_1;
            }
            set
            {
                _io_val32_1 = value;
            }
        }

        public UInt32 IO_val32_2
        {
            get
            {
                return _io_val32_2;
            }
            set
            {
                _io_val32_2 = value;
            }
        }

        public UInt64 IO_val64
        {
            get
            {
                return _io_val64; 
            }
            set
            {
                _io_val64 = value; 
            }
        }

        public UInt64 IO_val64_2
        {
            get
            {
                return _io_val64_2; 
            }
            set
            {
                _io_val64_2 = value; 
            }
        }

        public bool DataReady
        {
            get
            {
                // Nonzero means the data is marked ready. The constructor starts it at 0, so a
                // fresh record reads as not ready.
                return _data_ready != 0; 
            }
            set
            {
                if(value)
                    _data_ready = 1;
                else
                    _data_ready = 0;
            }
        }

        #endregion

        /// <summary>
        /// Builds a new record with its own defaults, then asks MarshalHelper.CopyStruct to copy
        /// this record into it. Any nonzero return from CopyStruct makes Clone return null, so
        /// callers must check the result before use.
        /// </summary>
        public TransIpoCommand Clone()
        {
            TransIpoCommand n = new TransIpoCommand();
            if (MarshalHelper.CopyStruct(this, ref n) != 0)
            {
                return null;
            }
            return n;
        }

        #endregion
    }
    #endregion

}
