using System;
using System.Threading;
using System.Collections.Generic;
using EvvaVo;


namespace PcNcCommClient
{
    /* a data structure for encapsulating bytes + the type of the message */
    public class CommClientMessage
    {
        public NcObjectType msgType;
        public int msgSize;
        public int data_offset;
        public byte[] message;
    }

    /* a simple queue for handling incoming messages */
    public class CommClientMessageQueue
    {
        public CommClientMessageQueue()
        {
            // 128 is only the starting capacity; the queue grows past it.
            _messageQueue = new Queue<CommClientMessage>(128);
            _queueWaitHandle = new ManualResetEventSlim(false);
            // The count of one makes this semaphore a mutex around every queue access.
            _queueAccessObject = new SemaphoreSlim(1);
            _queueWaitHandle.Reset();
        }

        /* public accessors for the manual reset event and semaphore */
        public ManualResetEventSlim QueueWaitHandle
        {
            get { return _queueWaitHandle; }
        }

        /// <summary>
        /// SemaphoreSlim is not reentrant, so a caller holding this and then calling PushMessage,
        /// PopMessage or Clear blocks forever.
        /// </summary>
        public SemaphoreSlim QueueAccessObject
        {
            get { return _queueAccessObject; }
        }

        /* public interface for pushing a message onto the queue */
        public ErrorCodes PushMessage(CommClientMessage msg)
        {
            try
            {
                _queueAccessObject.Wait();
                _messageQueue.Enqueue(msg);
            }
            finally
            {
                if (_messageQueue.Count > 0)
                {
                    _queueWaitHandle.Set();
                }
                else
                {
                    _queueWaitHandle.Reset();
                }
                _queueAccessObject.Release();
            }

            return ErrorCodes.NoError;
        }

        /* public interface for popping a message off the queue */
        public ErrorCodes PopMessage(ref CommClientMessage msg)
        {
            // This emptiness check runs before the semaphore is taken, so an empty queue returns
            // Error_no_data at once and leaves the event unchanged.
            if (_messageQueue == null || _messageQueue.Count <= 0)
            {
                return ErrorCodes.Error_no_data;
            }

            try
            {
                _queueAccessObject.Wait();

                CommClientMessage outputMessage = null;
                try
                {
                    outputMessage = _messageQueue.Dequeue();
                    // A null entry leaves msg unchanged, yet the call still returns NoError.
                    if (outputMessage != null)
                    {
                        msg = outputMessage;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // Returning here still runs the finally block, so the semaphore is released
                    // and the event updated.
                    return ErrorCodes.Error_no_data;
                }
            }
            finally
            {
                // The event is recomputed from the count after every pop, so it stays signalled
                // while messages remain and waiting threads keep draining without a fresh push.
                if (_messageQueue.Count > 0)
                {
                    _queueWaitHandle.Set();
                }
                else
                {
                    _queueWaitHandle.Reset();
                }
                _queueAccessObject.Release();
            }

            return ErrorCodes.NoError;
        }

        /* just clear everything */
        public ErrorCodes Clear()
        {
            try
            {
                _queueAccessObject.Wait();
                _messageQueue.Clear();
            }
            finally
            {
                // The queue is always empty after Clear, so the event is reset with no count
                // check.
                _queueWaitHandle.Reset();
                _queueAccessObject.Release();
            }

            return ErrorCodes.NoError;
        }

        /* variables */
        private Queue<CommClientMessage> _messageQueue;
        private ManualResetEventSlim _queueWaitHandle;
        private SemaphoreSlim _queueAccessObject;
    }
}
