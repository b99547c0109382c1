using System;

namespace EvvaVo
{
	/// <summary>
	/// Shared controller limits and defaults. Many are static rather than const and can be changed
	/// at run time by any code.
	/// </summary>
	public sealed class PcNcConstants
	{
		public static string ModelFileKernelName = "softplcmodel_tmp.bin";

		public const string TargetName = "winpcnc";							//	название ОС
		public const string RootDirName_C = "/NC";							//	название корневого каталога
		public const string CyclesDirName_C = "/NC/cycles";
		public const string NoValue = "---";


		public const uint DataHeaderSize = 4;						//размер заголовка ответа (код ошибки ядра)
		public const uint DataSize = 4;								//размер одного значения int в ответе
		public static int TransmitBufferSize = 32768;					//размер буфера передачи
		public static int FileBufferSize = 32000;						//размер буфера для записи на диск/чтения с диска
		//Константы, управляющие режимом работы и стадиями жизненного цикла панели
		public static int maxAsyncErrorCount = 3;						//число ошибок при опросе асинхронного сервера,
																			//после чего соединение считается разорванным
		//Все временные параметры задаются в миллисекундах
		
		//Константы, управляющие таймаутами
		public static int wait_quantum_ms = 100;						//Ожидание в WaitForONM_ServiceReady
		public static int wait_quantum_low_ms = 20;						//Ожидание ответа от сервера
		public static int max_connect_wait_ms = 10000;					//Макс. время для соединения с сервером
		public static int max_send_sync_wait_ms = 3000;					//Макс. время для отправки синхронного сообщения
		public static int syncTimeout_ms = 3000;						//синхронный таймаут
		public static int asyncTimeout_ms = 3000;						//асинхронный таймаут
		public static int maxTransferErrorCount = 5;					//Количество возможных ошибок при обмене с сервером
		public static int maxReadFileAttemptCount = 10;					//количество ошибок при чтении циклограммы (с сервера)
		public static int max_file_op_wait_ms = 3000;					//Макс. время для файловых операций с ядром
		public const uint MachParamSize = 96384;						//полный размер машинных параметров	
		public static int max_ch_reset_wait_ms = 100000;				//Макс. время для снятия ошибок с каналов
		public static int max_ch_change_mode_wait_ms = 10000;			//Макс. время для смены режима на канале
		public static int ScanTimeInMs = 200;
		public static int MaxLenOfEwiTextInSymb = 300;

		public static int MaxFileCount_C = 1024;						//максимальное количество имён файлов в списке вывода на панель

		public const int PORT_NAME_LEN = 16;
		public static int MaxLenOfFileNameInSymb = 256;

		public const int FEEDRATE_TABLE_SIZE = 128;	
		public const int SPEEDRATE_TABLE_SIZE = 128;	
		public const int TOOL_TABLE_SIZE = 128;
		public const int IPD_AXES_COUNT_C = 16;							//число осей для ЦК

		public const int MaxChannelsCount_C = 8;
		public const int MaxAxesCount_C = 32;
		public const int MaxDrivesCount_C = 32;

		public const int MaxCOMPortsCount_C = 16;
		public const int COMPortNameLen_C = 16;

		public const int MaxNcPanelsCount_C = 8;

		public const int MaxToolMagazCount_C = 2;

		public const int PROG_TABLE_SIZE = 64;
		public const int MaxAxnameLen_C = 20;
		public const int MaxMpDescrLen_C = 256;
		public const int MaxChanDescrLen_C = 256;
		public const int MaxObjDescrLen_C = 32;
		public const int MaxVarNameLen_C = 64;

		public const int InternalFilenameLen_C = 64;
		public const int MaxLogFilesShortNameLen_C = 32;
		public const int NcOneLogMsgMaxSize_C = 512;
		public const int NcOneLogMsgMaxTextSize_C = 491;
		public const int MaxReducersCount_C = 8;
		public const int MaxDriveHomePosCount_C = 8;
		public const int MaxLastClientDataSize_C = 128;
		public const int MAX_DRIVE_REG_VALUES = 10;			// Количество регистрируемых параметров диагностики. Доступны через NetLib.MsgDrvRegGetData()
		public const int DRV_DBG_SIG_COUNT = 10;			// Число регистрируемых приводом параметров.
		public const int SOFT_PLC_DBG_SIG_COUNT = 8;		// Число регистрируемых параметров SoftPLC
		public const int ETHERCAT_DBG_SIG_COUNT = 8;			// Число регистрируемых параметров интерфейса обменом по EtherCAT-шине
		public const int NC_DBG_SIG_COUNT = 6;		// Число регистрируемых параметров системы ЧПУ
		public const uint SOFT_PLC_CFG_VERSION = 26;

		public const int NC_MAJOR_VERSION = 2;				// Версии ядра ЧПУ
		public const int NC_MINOR_VERSION = 8;
		public const int NC_MP_MAJOR_VERSION_C = 1;	
		public const int NC_MP_MINOR_VERSION_C = 45;
		public const int CMD_RESET_NUMBER_C = 65534;
		public const uint MIN_NC_USAGE_TIME_MKS_C = 250000;

		public const int SyncPortNum = 55555;						//номер порта для cинхронных сообщений
		public const int AsyncPortNum = 55556;						//номер порта для асинхронных сообщений
		public const int UDPPortNum = 55557;						//номер порта для сообщений UDP протокола

		//------ Константы, определяющие работу с файлами ------
		public const int MaxTypTransmitDataSize_C = 32000;			//типичный размер данных для пересылки по TCP-каналу
		public const int MaxConnectedClients_C = 8;					//Максимальное количество одновременных подключений ko ЧПУ
		public const int NC_COMMUNICATION_VERSION_EX_C = 2;			//Версия интерфейса обмена
		public const int MaxFilePathLen_C = 256;					//Максимальная длина полного пути.
		public const int MaxFilesCount_C = 1024;					//Маскимальное кол-во файлов в списке

		public const int MAX_GFUNC_COUNT_C = 256;
		public const int MAX_MFUNC_COUNT_C = 256;
		public const int MAX_MFUNC_COUNT_OLD_C = 64;

		public const int GVectSize = 64;
		public const int MVectSize = 16;
		public const int TVectSize = 4;
		public const int DVectSize = 4;
		/// <summary>
		/// Sum of the M, T and D vector sizes: 16+4+4 = 24.
		/// </summary>
		public const int MTDVectSize = MVectSize + TVectSize + DVectSize; 

		public const int GVectToolLenCorrectGroupIndex = 7;
		public const int GVectZeroShiftGroupIndex = 18;
		public const int GVectZeroShiftPageGroupIndex = 19;
		public const int GVectWCSTableGroupIndex = 24;
		public const int GVectWCSTablePageGroupIndex = 25;
		public const int GVectInterpolateGroupIndex = 10;
		public const int GVectKinTransformModeGroupIndex = 21;
		public const int GVectOrientationModeGroupIndex = 22;
		public const int GVectOrientationMoveTypeGroupIndex = 23; //тип интерполяции сплайнов ориентации (линейная, сфера, cсплайн)
		public const int GVectSplineBreakGroupIndex = 27;
		public const int GVectOrientationBaseGroupIndex = 28;
		public const int GVectAccelerationTypeGroupIndex = 30;		//Режим ограничения ускорения
		public const int GVectRadiusCompensationGroupIndex = 31;

		public const int GFuncNumbers_TRAORI = 601;
		
		public const int Million_C = 1000000;
		public const int BITS_IN_BYTE_C = 8;
		public const int ONE_IN_PERCENT_C = 100;
		
		public const int IPO_MAX_MESSAGE_SIZE = 256;

		public const uint IMPOSSIBLE_INDEX_C = 0xFFFFFFFF;

		public const int REGULATOR_PARAMS_COUNT_C = 64;

		public const int MaxEwiExDataLen_C = 64;
		public const int MAX_CFG_CHAN_FUNC_COUNT_C = 10;
		public const int MAX_CFG_CHAN_FUNC_DEPTH_C = 8;

		public const int MeasurementVariablesPerChannel = 4;

		public const int DrvDevCount_C = 128;
		public const int OuterIfacesCount_C = 32;
		public const int ChanHandwheelsCount = 4;

		public const int MAX_CHAN_SPINDLE_COUNT_C = 4;

		public const int IFACE_DATA_MAX_SIZE_C = 1024;
		public const int IFACE_DATA_VERSION_C = 1;
		
		public const uint MinCubicSplineCount_C = 4;
		public const uint MaxCubicSplineCount_C = 10;
		public const string IntervalStrCubicSplineCount = "[4 - 10]";

		public const double MinInterpolationDiscrInMm_C = 0.000001;
		public const double MaxInterpolationDiscrInMm_C = 0.100000;
		public const string IntervalStrInterpolationDiscr = "[0.000001 - 0.1]";

		public const double MinContourSamplingFactor_C = 1.0;
		public const double MaxContourSamplingFactor_C = 10.0;
		public const string IntervalStrContourSampling = "[1.0 - 10.0]";

		public const float MinContourPrecisionValue_C = 0.00001f;
		public const float MaxContourPrecisionValue_C = 0.100000f;
		public const string IntervalStrContourPrecision = "[0.00001 - 0.1]";

		public const double MinAngularPrecisionValue_C = 0.00001;
		public const double MaxAngularPrecisionValue_C = 0.100000;
		public const string IntervalStrAngularPrecision = "[0.00001 - 0.1]";

		public const ushort MinAxOvlFactor = 1;
		public const ushort MaxAxOvlFactor = 10000;
		public const string IntervalStrAxOvlFactor = "[1 - 10000]";

		public const ushort MinJerkOvlFactor = 0;
		public const ushort MaxJerkOvlFactor = 10000;
		public const string IntervalStrJerkOvlFactor = "[0 - 10000]";
		
		public const ushort MinLAFrequency = 0;
		public const ushort MaxLAFrequency = 10000;
		public const string IntervalStrLAFrequency = "[0 - 10000]";

		public const ushort MinLASmoothFactor = 0;
		public const ushort MaxLASmoothFactor = 10000;
		public const string IntervalStrLASmoothFactor = "[0 - 10000]";

		public const uint MinAccelSoftMode = 1;
		public const uint MaxAccelSoftMode = 1000;
		public const string IntervalStrAccelSoftMode = "[1 - 1000]";

		public const uint MinLookaheadDepth = 1;
		public const uint MaxLookaheadDepth = 10000;
		public const string IntervalStrLookaheadDepth = "[1 - 10000]";

		public const float MinFeed_C = 0.0F;
		public const float MaxFeed_C = 1000000.0F;
		public const string IntervalStrMaxFeed = "[0 - 1000000]";

		public static int MinFeedratePercent = 0;
		public static int MaxFeedratePercent = 120;
		public static int FeedrateDeltaPercent = 5;
		public static int MinSpindlePercent = 50;
		public static int MaxSpindlePercent = 150;
		public static int SpindleDeltaPercent = 10;

		public static double ExternalFeedOver_1_C = 10000.0;

		
		public static int PERM_INT_VARS_COUNT_C = 128;
		public static int PERM_DBL_VARS_COUNT_C = 128;
		public static int MKeyCount = 8;
		public static int FKeyCount = 8;
		public static int NcKeyCount = 64;
		public static int NcSelectorCount = 2;
		public static int NcHandwheelCount = 2;
		public static int SKeyCount = 10;
		public static int MaxIpdCycleIntParamCount_C = 16;
		public static int MaxIpdCycleFloatParamCount_C = 16;
		public const int ChanDblSyncVarCount = 32;
		public const int ChanIntSyncVarCount = 32;

		/// <summary>
		/// Size in bytes of one channel kinematics record in files and on the wire: 12+988+5 =
		/// 1005. SaveAs and Load both depend on this value.
		/// </summary>
		public static int KINEMATIC_SIZE_C = 12+988+5;

		/// <summary>
		/// The upper bound shown in the second message is 2^16 = 65536.
		/// </summary>
		public static string warning_serial_port_1 = "Введённое значение должно находиться в диапазоне [0.." + Convert.ToString(15) + "]";
		public static string warning_serial_port_2 = "ПРЕДУПРЕЖДЕНИЕ!\nВведённое значение должно:\n1. Находиться в диапазоне [0.." + Convert.ToString(Math.Pow(2, 16)) + "]\n2. Вводиться в десятичном формате: 52365\n3. Вводиться в шестнадцатеричном формате: 0xCC8D";

		/// <summary>
		/// Number of selector steps from min to max in steps of delta, counting both ends. For
		/// example, the feedrate settings 0..120 by 5 give 25. A delta of -1 means no selector, and
		/// a delta of 0 throws a division error.
		/// </summary>
		public static int GetSelectorCount(int min, int max, int delta)
		{
			if (delta == -1)	return 0;
			// Integer division drops any remainder, so a range that is not an exact multiple of
			// delta leaves out its top value.
			int count = (max-min)/delta + 1;
			if (count <= 0)		return 1;			
			return count;
		}

		/// <summary>
		/// Maps a value to a selector index by linear scaling. For example, value 60 in 0..120 with
		/// 25 steps gives 60*24/120 = 12. The result is clamped to 0..count-1.
		/// </summary>
		public static int GetSelectorIndex(int min, int max, int count, int value)
		{
				if (max == min)	return 0;
				int cur_val = (value-min)*(count-1)/(max-min);
				if (cur_val < 0)				return 0;
				if (cur_val >= count)		return count-1;
				return cur_val;
			}
		/// <summary>
		/// Inverse of GetSelectorIndex. For example, index 12 of 25 in 0..120 gives 0+120*12/24 =
		/// 60. An index out of range, or a count of 1, returns 0 rather than min.
		/// </summary>
		public static int GetSelectorValue(int min, int max, int count, int index)
		{
				if (count == 1 || index<0 || index>=count)	return 0;
				int cur_val = min + (max-min)*index/(count-1);
				if (cur_val < min)		return min;
				if (cur_val > max)		return max;
				return cur_val;
		}

		public const uint OSC_DATA_VERSION = 13;
		public const UInt64 OSC_MAGIC = 0xFFFFFFFFFFFFFFFF;
	}
}
