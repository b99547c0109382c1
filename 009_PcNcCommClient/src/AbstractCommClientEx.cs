using System;
using System.Collections.Generic;
using System.Threading;
using EvvaVo;

namespace PcNcCommClient
{
    /// <summary>
    /// Client that can keep async messages until CheckUpdates: with auto-update on (the default)
    /// they are handled as in AbstractCommClient; with it off they wait in _async_input_data.
    /// </summary>
    public class AbstractCommClientEx : AbstractCommClient
    {
        protected bool _is_auto_update = true;
        protected Semaphore _buffersSemaphore = new Semaphore(1, 1);
        protected List<AsyncData> _async_input_data = new List<AsyncData>();

        public AbstractCommClientEx(INcClient iNcClient)
            : base(iNcClient)
        {
        }

        public bool Autoupdated
        {
            get { return _is_auto_update; }
        }

        protected override void AsyncDataRecFunction(byte[] data)
        {
            if (_is_auto_update)
            {
                base.AsyncDataRecFunction(data);
                return;
            }
            int start_index = 0;
            while (start_index < data.Length)
            {
                AsyncData asyncData = new AsyncData();
                int result = asyncData.SetData(data, start_index);
                if (result == 0)
                    break;
                start_index += result;
                _buffersSemaphore.WaitOne();
                _async_input_data.Add(asyncData);
                _buffersSemaphore.Release();
            }
        }

        /// <summary>
        /// Handles the messages kept since the last call, in arrival order.
        /// </summary>
        public override void CheckUpdates()
        {
            if (_buffersSemaphore == null)
                return;
            _buffersSemaphore.WaitOne();
            List<AsyncData> list = _async_input_data;
            _async_input_data = new List<AsyncData>();
            _buffersSemaphore.Release();
            foreach (AsyncData asyncData in list)
                HandleCommClientMessage(asyncData);
        }
    }
}
