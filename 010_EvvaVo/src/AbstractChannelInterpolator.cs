/*
 * Bridges an interpolator to its NC channel. Init binds a channel, creates an AbstractInterpolator
 * and hands this object to it as its IInterpolSupport, so the interpolator can call back through
 * the transfer-data, output-buffer and error methods here. Each of those methods walks from the
 * channel to its Server and then to Server.NcFunctions. It answers GenericError if any link is
 * null, and otherwise forwards the call keyed by the channel's Number. Reset and Start pass
 * through only while an interpolator is held, and Destroy or replacing the Interpolator property
 * tears the held one down.
 */
using System;


namespace EvvaVo
{
    /// <summary>
    /// Event data pairing a channel with the interpolation parameters it changed to.
    /// </summary>
    public class ChangeIpoParamsEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public InterpolationParams_t ipo_params;
        public ChangeIpoParamsEventArgs(AbstractChannel channel, InterpolationParams_t ipo_params)
        {
            this.channel = channel;
            this.ipo_params = ipo_params;
        }
    }
    /// <summary>
    /// Event data pairing a channel with the workpiece parameters it changed to.
    /// </summary>
    public class ChangeWorkpieceParamsEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public WorkpieceParams_t w_params;
        public ChangeWorkpieceParamsEventArgs(AbstractChannel channel, WorkpieceParams_t w_params)
        {
            this.channel = channel;
            this.w_params = w_params;
        }
    }
    /// <summary>
    /// Abstract base class for 'interpolator's. Not really doing any interpolation. 
    /// This is a class that provides purely channel control methods to interpolator classes.
    /// </summary>
    public class AbstractChannelInterpolator : IInterpolSupport
    {
        protected AbstractChannel _channel;
        protected IInterpolator _interpolator;

        public AbstractChannelInterpolator()
        {
        }
        #region IInterpolSupport Members

        /// <summary>
        /// The channel must be stored before the interpolator's Init runs, because Init receives
        /// this object and any call it makes back into the channel methods here needs _channel. An
        /// error from the interpolator's Init is passed back unchanged.
        /// </summary>
        public virtual ErrorCodes Init(AbstractChannel channel)
        {
            _channel = channel;
            this._interpolator = new AbstractInterpolator();
            if (_interpolator == null) return ErrorCodes.GenericError;
            ErrorCodes err = this._interpolator.Init(this);
            if (err != ErrorCodes.NoError) return err;
            return ErrorCodes.NoError;
        }

        public virtual void Destroy()
        {
            // Clearing the field after Destroy makes a second call a no-op, and Reset and Start
            // then skip the missing interpolator.
            if (_interpolator == null) return;
            _interpolator.Destroy();
            _interpolator = null;
        }

        public virtual IInterpolator Interpolator
        {
            get { return _interpolator; }
            // The interpolator being replaced is destroyed first, so callers must not keep using
            // it. Assigning the instance that is already held destroys it and then stores it
            // again.
            set
            {
                if (_interpolator != null)
                {
                    _interpolator.Destroy();
                    _interpolator = null;
                }
                _interpolator = value;
            }
        }
        public virtual void Reset()
        {
            if (_interpolator != null) this._interpolator.Reset();
        }
        public virtual void Start()
        {
            if (_interpolator != null) this._interpolator.Start();
        }
        public virtual ErrorCodes GetTransData(out TransIpoCommand transCommand)
        {
            // Cleared first so that every early error return still leaves a defined null.
            transCommand = null; // init output params
            if (_channel == null) return ErrorCodes.GenericError;
            if (_channel.Server == null) return ErrorCodes.GenericError;
            if (_channel.Server.NcFunctions == null) return ErrorCodes.GenericError;
            return _channel.Server.NcFunctions.GetChannelTransData(_channel.Number, out transCommand);
        }
        public virtual ErrorCodes SetTransData(TransIpoCommand transCommand)
        {
            if (_channel == null) return ErrorCodes.GenericError;
            if (_channel.Server == null) return ErrorCodes.GenericError;
            if (_channel.Server.NcFunctions == null) return ErrorCodes.GenericError;
            return _channel.Server.NcFunctions.SetChannelTransData(_channel.Number, transCommand); 
        }
        public virtual ErrorCodes ClearTransDataReadyFlag()
        {
            if (_channel == null) return ErrorCodes.GenericError;
            if (_channel.Server == null) return ErrorCodes.GenericError;
            if (_channel.Server.NcFunctions == null) return ErrorCodes.GenericError;
            return _channel.Server.NcFunctions.ClearChannelTransDataReadyFlag(_channel.Number);
        }
        public virtual ErrorCodes GetTransDataAndClearDataReadyFlag(out TransIpoCommand transCommand)
        {
            transCommand = null; // init output params
            if (_channel == null) return ErrorCodes.GenericError;
            if (_channel.Server == null) return ErrorCodes.GenericError;
            if (_channel.Server.NcFunctions == null) return ErrorCodes.GenericError;
            return _channel.Server.NcFunctions.GetChannelTransDataAndClearDataReadyFlag(_channel.Number, out transCommand);
        }
        public virtual ErrorCodes GetOutBufferState(out uint freeSize, out uint maxDataSize, out bool canAddData)
        {
            // On any failure the caller sees zero free space, zero size and canAddData false,
            // which reads as a buffer that accepts nothing.
            freeSize = 0;
            maxDataSize = 0;
            canAddData = false;
            if (_channel == null) return ErrorCodes.GenericError;
            if (_channel.Server == null) return ErrorCodes.GenericError;
            if (_channel.Server.NcFunctions == null) return ErrorCodes.GenericError;
            return _channel.Server.NcFunctions.GetChannelOutBufferState(_channel.Number, out freeSize, out maxDataSize, out canAddData);

        }
        public virtual ErrorCodes AddOutData(byte[] data)
        {
            // Null or empty payloads are refused before the channel chain is even checked.
            if (data == null) return ErrorCodes.GenericError;
            if (data.Length == 0)  return ErrorCodes.GenericError;
            if (_channel == null) return ErrorCodes.GenericError;
            if (_channel.Server == null) return ErrorCodes.GenericError;
            if (_channel.Server.NcFunctions == null) return ErrorCodes.GenericError;
            return _channel.Server.NcFunctions.AddChannelOutData(_channel.Number, data);
        }
        public virtual void OnError(EwiTypes type, int errNum, string errText, IpoCMD_Filepos filepos)
        {
            // Both the channel and its server are needed before the server's EwiHandler can be
            // reached.
            if (_channel == null) return;
            if (_channel.Server == null) return;
            AbstractHandlerEWI ewiHandler = _channel.Server.EwiHandler;

        }

		#endregion

		protected virtual void InternalChangeState(InterpolStates state)
		{
			// The setter runs only on a real transition, never for the state already held. An
			// interpolator must be held when this is called.
			if(state == this._interpolator.State) return;
			this._interpolator.State = state;
		}
    }

}
