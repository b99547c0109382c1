namespace EvvaVo
{
    /// <summary>
    /// Synchronized Logic Analyzer sensor (output or input line group that has shared sampling)
    /// </summary>
    public class AbstractMeasureSensor
    {
        /// <summary>
        /// The number (index zero based)
        /// </summary>
        public int sensorNum;

        /// <summary>
        /// Owning measurement
        /// </summary>
        public AbstractMeasure measure;

        #region Signals
        public AbstractMeasureSignal signal_typed;

        public AbstractMeasureSignal signal_32;

        public AbstractMeasureSignal signal_bool;
        #endregion
        #region Methods
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="sensorNum">The index of the sensor (sensor 1 is index 0)</param>
        public AbstractMeasureSensor(int sensorNum)
        {
            this.sensorNum = sensorNum;
        }
        
        /// <summary>
        /// Prepares the sensor to plot signals
        /// </summary>
        public virtual ErrorCodes Init(AbstractMeasure measure)
        {
            ErrorCodes result = ErrorCodes.NoError;

            // Must have a valid measurement
            if (null == measure)
                return ErrorCodes.GenericError;

            this.measure = measure;

            signal_typed = new AbstractSensorSignal(measure);
            // On failure Init returns at once, so the signals after it are never created and keep
            // their previous values; Clear still works because it checks each one for null.
            result = signal_typed.Init();
            if (ErrorCodes.NoError != result)
                return result;

            // The back-link and the settings below are set only after the signal's own Init
            // succeeds, so a failed Init cannot overwrite them.
            signal_typed.sensor = this;
            // All three signal types are fixed to sensor 1, whatever sensorNum is, so sensorNum
            // has no effect on which types are used.
            signal_typed.type = SignalType.SensorTyped;
            signal_typed.kind = SignalKind.SIGKIND_CAPTURED;
            // Signed 32-bit, typed value.
            signal_typed.dataType = DiagUserDataType.Int32;

            signal_32 = new AbstractSensorSignal(measure);
            result = signal_32.Init();
            if (ErrorCodes.NoError != result)
                return result;
            signal_32.sensor = this;
            signal_32.type = SignalType.Sensor32;
            signal_32.kind = SignalKind.SIGKIND_CAPTURED;
            // The same 32 bits, read unsigned and raw.
            signal_32.dataType = DiagUserDataType.UInt32;

            signal_bool = new AbstractSensorSignal(measure);
            result = signal_bool.Init();
            if (ErrorCodes.NoError != result)
                return result;
            signal_bool.sensor = this;
            signal_bool.type = SignalType.SensorBool;
            // A single line is plotted as a digital boolean rather than as a captured value.
            signal_bool.kind = SignalKind.SIGKIND_DIGBOOL;
            signal_bool.dataType = DiagUserDataType.Bool;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Prepares the sensor for destruction
        /// </summary>
        public virtual void DestroyData()
        {
            // Currently, both methods do the same thing.
            Clear();
        }

        /// <summary>
        /// Clears all the sensor's memory
        /// </summary>
        public virtual void Clear()
        {
            // Each signal is checked for null on its own, because a partial Init can leave some of
            // them unset. Only their data is destroyed; the references are kept, so Init can run
            // again without calling Clear first.
            if (null != this.signal_typed)
                this.signal_typed.DestroyData();

            if (null != this.signal_32)
                this.signal_32.DestroyData();

            if (null != this.signal_bool)
                this.signal_bool.DestroyData();
        }
        #endregion
    }
}
