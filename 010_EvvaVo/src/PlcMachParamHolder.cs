/*
 * Lets a property grid view and edit the PLC part of the hardware machine parameters. Every
 * property reads and writes straight through to _MachParamData._NcMachParam_t.HardwareMachParam.
 * Edits therefore land in the MachParamData passed to the constructor and are seen by anything
 * else holding it, since the holder keeps no copy.
 */
using System;

using System.ComponentModel;

namespace EvvaVo
{
	[TypeConverter(typeof(PropertySorter)),RefreshProperties(RefreshProperties.All)]
	public class PlcMachParamHolder 
	{
		/// <summary>
		/// Protected so that derived holders, which can also override Reset, reach the same
		/// parameter object.
		/// </summary>
		protected MachParamData _MachParamData;

        //---------------------- Constructor ---------------------------------------
		public 	PlcMachParamHolder (MachParamData MachParamData)
		{
			_MachParamData = MachParamData;
		}

		public virtual void Reset()
		{
		}

		public override string ToString()
		{
			return "Машинные параметры ПЛК";
		}

        #region Device Properties
        //--------------------- Drive Control --------------------------------------
        [DisplayName("Эмулятор ПЛК")]
        [Description("Активация использования эмулятора ПЛК.")]
        [PropertyOrder(1)]
        public bool PLC_Emulator
        {
            // The flag is stored as a number: any nonzero value reads as true, and the setter
            // writes only 1 or 0.
            get { return _MachParamData._NcMachParam_t.HardwareMachParam.plc_emu_usage != 0; }
            set
            {
                if (value) _MachParamData._NcMachParam_t.HardwareMachParam.plc_emu_usage = 1;
                else _MachParamData._NcMachParam_t.HardwareMachParam.plc_emu_usage = 0;
            }
        }

        [DisplayName("Тип ПЛК")]
        [Description("Выбор типа контроллера.")]
        [PropertyOrder(9)]
        public PLCDeviceType PLC_Type
        {
            get { return (PLCDeviceType)_MachParamData._NcMachParam_t.HardwareMachParam.plc_type_usage; }
            // The enum is narrowed to a byte, so only values 0 to 255 survive a round trip.
            set { _MachParamData._NcMachParam_t.HardwareMachParam.plc_type_usage = (byte)value; }
        }

        [DisplayName("Watch Dog для приводов")]
		[Description("Активация механизма Watch Dog для приводов.")]
        [PropertyOrder(10)]
        public bool PlcWatchDogEnable
		{
			get {return  _MachParamData._NcMachParam_t.HardwareMachParam.plc_watch_dog_usage != 0;}
			// Uses the same 0/1 encoding as PLC_Emulator.
			set { if( value ) _MachParamData._NcMachParam_t.HardwareMachParam.plc_watch_dog_usage = 1;
				else _MachParamData._NcMachParam_t.HardwareMachParam.plc_watch_dog_usage = 0;}
		}

        [DisplayName("Watch Dog ПЛК байт")]
		[Description("Номер байта в области памяти ПЛК для Watch Dog механизма.")]
        [PropertyOrder(11)]
        public UInt32 PlcWatchDogRegister
		{
			// Stored as given with no range check, so the grid can pass any UInt32.
			get {return _MachParamData._NcMachParam_t.HardwareMachParam.plc_wd_register;}
			set {_MachParamData._NcMachParam_t.HardwareMachParam.plc_wd_register = value;}
		}

        [DisplayName("Watch Dog интервал, мс")]
		[Description("Интервал работы Watch Dog механизма.")]
        [PropertyOrder(12)]
        public UInt32 PlcWatchDogUpdateRate
		{
			// Also stored unchanged, including zero.
			get {return _MachParamData._NcMachParam_t.HardwareMachParam.plc_wd_update_rate;}
			set {_MachParamData._NcMachParam_t.HardwareMachParam.plc_wd_update_rate = value;}
		}
        #endregion
    }
}
