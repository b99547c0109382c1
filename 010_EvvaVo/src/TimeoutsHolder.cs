/*
 * Exposes process-wide timeout, wait and retry settings to a property grid. The class has no
 * fields of its own: every property reads or writes static members of PcNcConstants or
 * PcNcDebugConstants. All instances therefore share the same values, and an edit affects all code
 * reading those statics. Most settings appear twice, as a writable millisecond property and a
 * read-only seconds property derived from it. Millisecond setters clamp to int.MaxValue because
 * the statics hold int.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace EvvaVo
{
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class TimeoutsHolder
    {
        /// <summary>
        /// There is nothing to set up, since all state lives in the static classes.
        /// </summary>
        public TimeoutsHolder()
        {
        }

        #region Operation Timeout Control Properties
        [Category("Общие параметры")]
        [DisplayName("Стандартный квант ожидания, мсек")]
        [Description("Период, с которым выполняется ожидание возможно длительных процедур (например, сброс канала).")]
        [PropertyOrder(1)]
        public UInt16 WaitQuantum
        {
            // The stored value is cast to UInt16 on read, so only its low 16 bits show; for
            // example, 70000 would read as 4464.
            get { return (UInt16)PcNcConstants.wait_quantum_ms; }
            set
            {
                // UInt16 cannot be negative, so this replaces only 0 with 1, keeping the wait
                // quantum nonzero.
                if (value <= 0) value = 1;

                PcNcConstants.wait_quantum_ms = value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Общие параметры")]
        [DisplayName("Квант ожидания частых операций, мсек")]
        [Description("Период, с которым выполняется ожидание относительно частых событий (например, ожидание подтверждения удаления файла).")]
        [PropertyOrder(2)]
        public UInt16 WaitQuantumLow
        {
            get { return (UInt16)PcNcConstants.wait_quantum_low_ms; }
            set
            {
                // The same rule applies to the frequent-operation quantum: 0 becomes 1.
                if (value <= 0) value = 1;

                PcNcConstants.wait_quantum_low_ms = value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Коммуникационные параметры")]
        [DisplayName("Ожидание соединения, сек")]
        [Description("Максимальное время ожидания соединения, сек.")]
        [TypeConverter(typeof(CustomSingleTypeConverter))]
        [PropertyOrder(10)]
        public float MaxConnectWaitS
        { get { return PcNcConstants.max_connect_wait_ms / 1000f; } }

        /// <summary>
        /// This is the source of MaxConnectWaitS above, which divides by 1000f and keeps fractions,
        /// so 2500 ms reads as 2.5 s.
        /// </summary>
        [Category("Коммуникационные параметры")]
        [DisplayName("Ожидание соединения, мсек")]
        [Description("Максимальное время ожидания соединения, мсек.")]
        [PropertyOrder(11)]
        public UInt32 MaxConnectWaitMs
        {
            get { return (UInt32)PcNcConstants.max_connect_wait_ms; }
            set
            {
                // The static is an int, so UInt32 values above int.MaxValue are clamped:
                // 3,000,000,000 is stored as 2,147,483,647, and the getter reads it back
                // unchanged.
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcConstants.max_connect_wait_ms = (int)value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Коммуникационные параметры")]
        [DisplayName("Ожидание приёмопередачи, сек")]
        [Description("Максимальное время ожидания приёмопередачи (объект синхронизации), сек.")]
        [TypeConverter(typeof(CustomSingleTypeConverter))]
        [PropertyOrder(12)]
        public float MaxSendSyncWaitS
        { get { return PcNcConstants.max_send_sync_wait_ms / 1000f; } }

        /// <summary>
        /// This is the source of MaxSendSyncWaitS, which also uses float division, so 1500 ms shows
        /// as 1.5.
        /// </summary>
        [Category("Коммуникационные параметры")]
        [DisplayName("Ожидание приёмопередачи, мсек")]
        [Description("Максимальное время ожидания приёмопередачи (объект синхронизации), мсек.")]
        [PropertyOrder(13)]
        public UInt32 MaxSendSyncWaitMs
        {
            get { return (UInt32)PcNcConstants.max_send_sync_wait_ms; }
            set
            {
                // Clamped to int.MaxValue in the same way as MaxConnectWaitMs.
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcConstants.max_send_sync_wait_ms = (int)value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Коммуникационные параметры")]
        [DisplayName("Синхронный таймаут, сек")]
        [Description("Таймаут синхронного сокета, сек.")]
        [TypeConverter(typeof(CustomSingleTypeConverter))]
        [PropertyOrder(14)]
        public float SyncTimeoutS
        { get { return (UInt32)(PcNcConstants.syncTimeout_ms / 1000f); } }

        /// <summary>
        /// SyncTimeoutS above casts to UInt32 before returning its float, so the fraction is
        /// dropped: 2500 ms shows as 2, not 2.5.
        /// </summary>
        [Category("Коммуникационные параметры")]
        [DisplayName("Синхронный таймаут, мсек")]
        [Description("Таймаут синхронного сокета, мсек.")]
        [PropertyOrder(15)]
        public UInt32 SyncTimeoutMs
        {
            get { return (UInt32)PcNcConstants.syncTimeout_ms; }
            set
            {
                // Clamped to int.MaxValue like the other millisecond setters.
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcConstants.syncTimeout_ms = (int)value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Коммуникационные параметры")]
        [DisplayName("Асинхронный таймаут, сек")]
        [Description("Таймаут асинхронного сокета, сек.")]
        [PropertyOrder(16)]
        public UInt32 AsyncTimeoutS
        { get { return (UInt32)(PcNcConstants.asyncTimeout_ms / 1000f); } }

        /// <summary>
        /// AsyncTimeoutS above is a UInt32 and truncates the same way, so 999 ms reads as 0
        /// seconds.
        /// </summary>
        [Category("Коммуникационные параметры")]
        [DisplayName("Асинхронный таймаут, мсек")]
        [Description("Таймаут асинхронного сокета, мсек.")]
        [PropertyOrder(17)]
        public UInt32 AsyncTimeoutMs
        {
            get { return (UInt32)PcNcConstants.asyncTimeout_ms; }
            set
            {
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcConstants.asyncTimeout_ms = (int)value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Коммуникационные параметры")]
        [DisplayName("Повторов приёмопередачи")]
        [Description("Максимальное количество попыток повтора приёмопередачи.")]
        [PropertyOrder(18)]
        public byte SendSyncRepeat
        {
            // Read back through a byte cast, so a stored count above 255 wraps (300 reads as 44);
            // values written here are always 0 to 255.
            get { return (byte)PcNcConstants.maxTransferErrorCount; }
            set { PcNcConstants.maxTransferErrorCount = value; }
        }

        //------------------------------------------------------------------------
        [Category("Коммуникационные параметры")]
        [DisplayName("Отладочное время выполнения синхронного запроса, сек")]
        [Description("Максимальное время ожидания выполнения синхронного запроса, сек.")]
        [PropertyOrder(19)]
        public UInt32 MaxKernelOpWaitS
        { get { return (UInt32)(PcNcDebugConstants.max_kernel_op_wait_ms / 1000f); } }

        /// <summary>
        /// A debug limit in PcNcDebugConstants; MaxKernelOpWaitS above truncates it to whole
        /// seconds.
        /// </summary>
        [Category("Коммуникационные параметры")]
        [DisplayName("Отладочное время выполнения синхронного запроса, мсек")]
        [Description("Максимальное время ожидания выполнения синхронного запроса, мсек.")]
        [PropertyOrder(20)]
        public UInt32 MaxKernelOpWaitMs
        {
            get { return (UInt32)PcNcDebugConstants.max_kernel_op_wait_ms; }
            set
            {
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcDebugConstants.max_kernel_op_wait_ms = (int)value;
            }
        }

        /// <summary>
        /// Writable, so the grid can overwrite this debug value as well as show it; large inputs
        /// are clamped to int.MaxValue.
        /// </summary>
        [Category("Коммуникационные параметры")]
        [DisplayName("Текущее время синхронного запроса, мсек")]
        [Description("Текущее наибольшее время выполнения синхронного запроса, мсек.")]
        [PropertyOrder(21)]
        public UInt32 MaxCurKernelOpWaitMs
        {
            get { return (UInt32)PcNcDebugConstants.max_cur_kernel_op_wait_ms; }
            set
            {
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcDebugConstants.max_cur_kernel_op_wait_ms = (int)value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Параметры файловых операций")]
        [DisplayName("Повторов чтения файла")]
        [Description("Максимальное количество попыток повтора чтения файла.")]
        [PropertyOrder(30)]
        public byte ReadFileAttempt
        {
            // Uses a byte cast on read, like SendSyncRepeat.
            get { return (byte)PcNcConstants.maxReadFileAttemptCount; }
            set { PcNcConstants.maxReadFileAttemptCount = value; }
        }

        /// <summary>
        /// Shows whole seconds only, so 4999 ms reads as 4.
        /// </summary>
        [Category("Параметры файловых операций")]
        [DisplayName("Ожидание файловой операции, сек")]
        [Description("Максимальное время ожидания файловой операции, сек.")]
        [PropertyOrder(31)]
        public UInt32 MaxFileOpWaitS
        { get { return (UInt32)(PcNcConstants.max_file_op_wait_ms / 1000f); } }

        /// <summary>
        /// The millisecond source of MaxFileOpWaitS, clamped to int.MaxValue on write.
        /// </summary>
        [Category("Параметры файловых операций")]
        [DisplayName("Ожидание файловой операции, мсек")]
        [Description("Максимальное время ожидания файловой операции, мсек.")]
        [PropertyOrder(32)]
        public UInt32 MaxFileOpWaitMs
        {
            get { return (UInt32)PcNcConstants.max_file_op_wait_ms; }
            set
            {
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcConstants.max_file_op_wait_ms = (int)value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Параметры канала")]
        [DisplayName("Ожидание сброса канала, сек")]
        [Description("Максимальное время ожидания сброса канала, сек.")]
        [TypeConverter(typeof(CustomSingleTypeConverter))]
        [PropertyOrder(50)]
        public float MaxChResetWaitS
        { get { return (UInt32)(PcNcConstants.max_ch_reset_wait_ms / 1000f); } }

        /// <summary>
        /// MaxChResetWaitS above uses the float converter yet casts to UInt32 first, so 1500 ms
        /// shows as 1.
        /// </summary>
        [Category("Параметры канала")]
        [DisplayName("Ожидание сброса канала, мсек")]
        [Description("Максимальное время ожидания сброса канала, мсек.")]
        [PropertyOrder(51)]
        public UInt32 MaxChResetWaitMs
        {
            get { return (UInt32)PcNcConstants.max_ch_reset_wait_ms; }
            set
            {
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcConstants.max_ch_reset_wait_ms = (int)value;
            }
        }

        //------------------------------------------------------------------------
        [Category("Параметры канала")]
        [DisplayName("Ожидание смены режима канала, сек")]
        [Description("Максимальное время ожидания смены режима канала, сек.")]
        [PropertyOrder(52)]
        public UInt32 MaxChModeWaitS
        { get { return (UInt32)(PcNcConstants.max_ch_change_mode_wait_ms / 1000f); } }

        /// <summary>
        /// MaxChModeWaitS above truncates the same way, while this property reads and writes the
        /// millisecond value directly.
        /// </summary>
        [Category("Параметры канала")]
        [DisplayName("Ожидание смены режима канала, мсек")]
        [Description("Максимальное время ожидания смены режима канала, мсек.")]
        [PropertyOrder(53)]
        public UInt32 MaxChModeWaitMs
        {
            get { return (UInt32)PcNcConstants.max_ch_change_mode_wait_ms; }
            set
            {
                if (value > int.MaxValue)
                    value = int.MaxValue;

                PcNcConstants.max_ch_change_mode_wait_ms = (int)value;
            }
        }
        #endregion

        /// <summary>
        /// An empty caption leaves the grid's value cell blank for this object.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
