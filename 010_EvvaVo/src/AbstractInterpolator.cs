/*
 * Provides the base interpolator lifecycle and a time-sliced processing cycle over an
 * IInterpolSupport. Init binds the support object, resets the last file position and sets Ready,
 * and Run refuses to work before that. Start sets Run and starts a 100 ms timer whose callback
 * calls Run with a 50 ms budget, split into input, command and output thirds. Input pulls
 * commands, records their file position and switches to OffReceived on M-command 901. Output
 * writes either a file-position command or, after 901, an M-901 command, and then stops the timer.
 * The fields _state, _lastFilepos and _interpolSupport are shared between the caller's thread and
 * the timer callback.
 */
using System;
using System.Threading;

namespace EvvaVo
{
    /// <summary>
    /// Абстарктный интерполятор: позволяет использовать различные алгоритмы IPO - на тэкущий - не важно.
    /// </summary>
    public class AbstractInterpolator : IInterpolator
    {
        #region Protected constants - members

        /// <summary>
        /// Мин. номер: 900 - 999 -зарезервирован для внутреннего исп. 
        /// </summary>
        protected static UInt16 IPD_INTERNAL_MIN_CMD_NUMBER_C = 900;        

        /// <summary>
        /// Вкл.
        /// </summary>
        protected static UInt16 IPD_INTERNAL_CMD_EXT_IPO_ON_NUMBER_C  = 900;

        /// <summary>
        /// Выкл.
        /// </summary>
        protected static UInt16 IPD_INTERNAL_CMD_EXT_IPO_OFF_NUMBER_C = 901;
        #endregion

        #region Protected members
        /// <summary>
        /// Init before Init() and after Destroy; Ready after Init, Reset or Stop; Run after Start;
        /// OffReceived once M-command 901 has been read.
        /// </summary>
        protected InterpolStates _state = InterpolStates.Init;

        /// <summary>
        /// Starts true so that the first Init skips Destroy.
        /// </summary>
        protected bool _isDestroyed = true;

        protected bool _isInit = false;

        protected IInterpolSupport _interpolSupport = null;

        /// <summary>
        /// Таймер, который обрабатывает входные-обратотанные данные.
        /// Timer to handle incoming-outgoing data.
        /// Core does not handle any data. This includes:
        /// 1) input data: iso-program codes (g-codes), trajectory data
        /// 2) output data: sent to NCKr, drawing/VIS info
        /// </summary>
        protected System.Threading.Timer _timer = null;

        /// <summary>
        /// Holds the last file position read from input and is copied into every output command;
        /// Init creates it as (0, 0, -1).
        /// </summary>
        protected IpoCMD_Filepos _lastFilepos = null;
        #endregion
        //----------------------------------------------------
        
        #region Custom constructors
        /// <summary>
        /// Custom constructor.
        /// </summary>
        public AbstractInterpolator()
        {
        }
        #endregion

    
        #region Interfaces implementation
        public virtual ErrorCodes Init(IInterpolSupport iInterpolSupport)
        {
            // Re-initialising tears down the old binding first. A null support then returns
            // GenericError and leaves the object destroyed.
            if (!_isDestroyed)
                Destroy();

            if (iInterpolSupport == null)
                return ErrorCodes.GenericError;

            _isInit = true;
            _isDestroyed = false;
            _interpolSupport = iInterpolSupport;

            _lastFilepos = new IpoCMD_Filepos();
            if (_lastFilepos == null)
                return ErrorCodes.GenericError;
            _lastFilepos.Set(0, (Byte)0, -1);

            State = InterpolStates.Ready;
            return ErrorCodes.NoError;

        } // Init

        public virtual void Destroy()
        {
            // A second Destroy call returns at once.
            if (_isDestroyed)
                return;
            
            _isDestroyed = true;
            _isInit = false;
            State = InterpolStates.Init;
            _interpolSupport = null;
        }//Destroy

        public virtual ErrorCodes Run(UInt32 work_time_ms)
        {
            // Init must have succeeded; after Destroy both checks fail and Run returns
            // GenericError.
            if (!_isInit || _interpolSupport == null)
                return ErrorCodes.GenericError;

            // Only Ready, Run and OffReceived may execute a slice; the input loop below additionally
            // runs only in Run.
            switch(_state)
            {
                case InterpolStates.Ready:
                case InterpolStates.Run:
                case InterpolStates.OffReceived:
                    break;

                default:
                    return ErrorCodes.GenericError;
            }
            
            // With work_time_ms = 50 and t = 1000, input runs until 1016, commands until 1033 and
            // output until 1050. All three loops share tc, so if one phase overruns its deadline,
            // the later phases run no more than the remaining time allows.
            int t = Environment.TickCount;
            int t_1_3 = t + (int)work_time_ms / 3;
            int t_2_3 = t + (int)(work_time_ms * 2) / 3;
            int t_full = t + (int)work_time_ms;
            int tc = Environment.TickCount;

            // Input is read only in the Run state; Ready and OffReceived go straight to command
            // and output.
            while ((_state == InterpolStates.Run) && (tc <= t_1_3))
            {
                // ВХОД
                if (HandleInput() != ErrorCodes.NoError)
                    break;
                tc = Environment.TickCount;
            }

            // ВЫПОЛНЕНИЕ. Последний вход ведёт к выполнению КАДРА
            while (tc <= t_2_3)
            {
                // The base HandleCommand always fails, so without an override this phase makes one
                // call and ends.
                if (HandleCommand() != ErrorCodes.NoError)
                    break;
                tc = Environment.TickCount;
            }

            // ВЫХОД
            while (tc <= t_full)
            {
                // The base HandleOutput returns GenericError on every path, so in the base class
                // each slice emits at most one output command.
                if (HandleOutput() != ErrorCodes.NoError)
                    break;
                tc = Environment.TickCount;
            }

            // The slice reports success whatever the phases returned; failures only end a phase
            // early.
            return ErrorCodes.NoError;
        }//Run


        public virtual void Reset()
        {
            // Only the state changes; a running timer keeps calling Run, which in Ready skips
            // input.
            State = InterpolStates.Ready;
        }

        public virtual void Start()
        {
            // The state is set before the timer starts because the timer's due time is zero and
            // its first tick may run at once.
            State = InterpolStates.Run;
            StartTimer();
        }

        public virtual InterpolStates State
        {
            get { return _state; }
            set { _state = value; }
        }
        #endregion

        #region Private methods
        protected virtual void Stop()
        {
            StopTimer();
            State = InterpolStates.Ready;
        }

        protected virtual ErrorCodes HandleInput()
        {
            if (_interpolSupport == null)
                return ErrorCodes.GenericError;

            TransIpoCommand transData = null;
            // Reading the data also clears the support object's data-ready flag.
            ErrorCodes code = _interpolSupport.GetTransDataAndClearDataReadyFlag(out transData);

            // The position is taken only when data was returned; a null value is rejected by
            // InternalHandleInput.
            if (transData != null)
                _lastFilepos.Set(transData.Filepos);

            code = InternalHandleInput(transData);
            if (code != ErrorCodes.NoError)
                return code;

            return ErrorCodes.NoError;
        }//HandleInput

        protected virtual ErrorCodes InternalHandleInput(TransIpoCommand transData)
        {
            if (transData == null)
                return ErrorCodes.GenericError;

            if (transData.Header.Type == IpoCommandType.M)
            {
                if (transData.M_CommandNumber == IPD_INTERNAL_CMD_EXT_IPO_OFF_NUMBER_C)
                    State = InterpolStates.OffReceived;
            }

            // Every path returns GenericError, so in the base class the input loop in Run
            // processes one command per slice.
            return ErrorCodes.GenericError;
        }//Handle

        protected virtual ErrorCodes HandleCommand()
        {
            return ErrorCodes.GenericError;
        }

        protected virtual ErrorCodes HandleOutput()
        {
            if (_lastFilepos == null || _interpolSupport == null)
                return ErrorCodes.GenericError;
            UInt32 bufferSize = 0;
            UInt32 bufferBusy = 0;
            bool isDataAdded = false;
            if (_interpolSupport.GetOutBufferState(out bufferSize, out bufferBusy, out isDataAdded) != ErrorCodes.NoError)
                return ErrorCodes.GenericError;
            // Nothing is written unless busy does not exceed size and the support object reports
            // isDataAdded.
            if (bufferSize < bufferBusy || isDataAdded == false)
                return ErrorCodes.GenericError;

            Byte[] err_data = null;
            // After M-901 has been read, it is echoed with the last file position and the
            // interpolator stops. Stop disposes the timer and sets Ready, so no further ticks
            // occur until Start.
            if (_state == InterpolStates.OffReceived)
            {
                IpoCommand_M eodCmd_M = new IpoCommand_M();
                eodCmd_M.Filepos.Set(_lastFilepos);
                eodCmd_M.CommandNumber = IPD_INTERNAL_CMD_EXT_IPO_OFF_NUMBER_C;

                err_data = new Byte[(int)MarshalHelper.SizeOf(eodCmd_M)];
                if (MarshalHelper.StructToByteArray(eodCmd_M, ref err_data, 0) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                if (_interpolSupport.AddOutData(err_data) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                Stop();
            }
            else
            {
                // In every other state the output is a file-position command carrying the last
                // input position; the AddOutData result is ignored here.
                IpoCommand_Filepos eodCmd_LOC = new IpoCommand_Filepos();
                eodCmd_LOC.Filepos.Set(_lastFilepos);

                err_data = new Byte[(int)MarshalHelper.SizeOf(eodCmd_LOC)];
                if (MarshalHelper.StructToByteArray(eodCmd_LOC, ref err_data, 0) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                _interpolSupport.AddOutData(err_data);

                return ErrorCodes.GenericError;
            }

            return ErrorCodes.GenericError;
        }


        /// <summary>
        /// The timer uses a zero due time and a 100 ms period. The boxed Int64 100 becomes the
        /// callback state, and a second Start reuses the existing timer.
        /// </summary>
        protected virtual ErrorCodes StartTimer()
        {
            if (_timer == null)
            {
                Int64 t = 100;

                _timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), t, 0, t);
            }

            if (_timer == null)
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }//StartTimer

        protected virtual ErrorCodes StopTimer()
        {
            if (_timer != null)
            { 
                _timer.Dispose();
                _timer = null;
            }

            return ErrorCodes.NoError;

        }//StopTimer

        protected virtual void OnTimer(Object obj)
        {
            // The state is unboxed as Int64 and halved, so each 100 ms tick runs a 50 ms slice.
            Int64 t = (Int64)obj / 2;
            Run((UInt32)t);
        }//OnTimer
        #endregion
    }
}
