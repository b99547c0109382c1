/*
 * Loads a program file from a server through a file manager on a background task, then splits its
 * bytes into lines in parallel. Init starts LoadFileAsync, which reads the file with retries,
 * parses the bytes into FileLineData entries, fetches a use counter and raises FileLoaded when the
 * task ends. One cancellation source is shared by the read, the waits between attempts and the
 * parallel parse; CancelLoading and DestroyData cancel it. After DestroyData the file data is
 * gone, so a later Init returns GenericError.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace EvvaVo
{
    public class AbstractProgramFile
    {
        protected AbstractFileManager _fileManager;
        protected FileData _filedata;
        protected int _internalLinksCount;
        protected string _content;
        protected FileLinesList _linesList;
        /// <summary>
        /// Taken from the file manager in the constructor; it stays null when no manager is given,
        /// and Init then refuses to start loading.
        /// </summary>
        protected AbstractServer _server;
        protected bool _is_loaded;
        // Replaced by Init once cancelled, and used to cancel current load if it works
        private CancellationTokenSource _loadTaskCancellationSource = new CancellationTokenSource();
        // Async load task created when loading starts
        private Task<ErrorCodes> _loadTask;
        /// <summary>
        /// Static and false, so the Trace.WriteLineIf calls below write nothing.
        /// </summary>
        private static bool TRACE_FILE_OPERATIONS = false;
        //----------------------------------------------------------
        public AbstractProgramFile(FileData filedata, AbstractFileManager fileManager)
        {
            _filedata = filedata;
            _fileManager = fileManager;
            _internalLinksCount = 0;
            _content = "";
            _linesList = new FileLinesList();
            _server = null;
            _is_loaded = false;
            if (_fileManager != null)
            {
                _server = _fileManager.Server;
            }
        }
        //----------------------------------------------------------
        public event EventHandler<EventArgs> FileLoaded;
        /// <summary>
        /// The task is created unstarted so the continuation can be attached before Start, and the
        /// caller gets it back through LoadTask.
        /// </summary>
        private Task<ErrorCodes> LoadFileAsync()
        {
            Task<ErrorCodes> t = new Task<ErrorCodes>(() =>
            {
                try
                {
                    ErrorCodes res = ErrorCodes.NoError;
                    byte[] data = null;
                    // Non-busy failures count down from this value while it is still at least
                    // zero, so a constant of 3 allows 4 reads: attempts 0, 1, 2 and 3.
                    int attempt_count = PcNcConstants.maxReadFileAttemptCount;
                    // Try to read file at maxReadFileAttemptCount attempts; breaks when file reading succeeds
                    while (attempt_count >= 0)
                    {
                        Trace.WriteLineIf(TRACE_FILE_OPERATIONS, string.Format("Read file: attempt {0}", PcNcConstants.maxReadFileAttemptCount - attempt_count));
                        ConnectStates state = _server.ConnectState;
                        // The connection is checked before every attempt; any state but connected
                        // or disconnect-in-progress ends the load at once with TransferError.
                        if ((state != ConnectStates.Connected) && (state != ConnectStates.DisconnectInProgress))
                        {
                            return ErrorCodes.TransferError;
                        }
                        res = _fileManager.ReadNcFile(_filedata.FileName, out _content, out data, _loadTaskCancellationSource.Token);
                        if (res == ErrorCodes.NoError)
                        {
                            break; // reading succeded, exit loop
                        }
                        // Pauses between failed attempts, but the wait handle is signalled on
                        // cancel, so the pause ends early and the next line throws
                        // OperationCanceledException, which the catch turns into
                        // OperationCancelled.
                        _loadTaskCancellationSource.Token.WaitHandle.WaitOne(PcNcConstants.max_file_op_wait_ms);
                        _loadTaskCancellationSource.Token.ThrowIfCancellationRequested();
                        // A busy result does not use up an attempt, so busy files are retried
                        // until they are freed or the load is cancelled.
                        if (res == ErrorCodes.Error_file_busy)
                        {
                            Trace.WriteLineIf(TRACE_FILE_OPERATIONS, string.Format("Read file: file is busy", PcNcConstants.maxReadFileAttemptCount - attempt_count));
                        }
                        else
                        {
                            attempt_count--;
                            Trace.WriteLineIf(TRACE_FILE_OPERATIONS, string.Format("Read file: attempt {0} failed", PcNcConstants.maxReadFileAttemptCount - attempt_count));
                        }
                    }
                    if (res != ErrorCodes.NoError)
                    {
                        return ErrorCodes.TransferError;
                    }
                    if (_content == null)
                    {
                        return ErrorCodes.TransferError;
                    }
                    _linesList.Clear();
                    res = Parse(data, _loadTaskCancellationSource.Token);
                    if ((_server != null) && (_server.NcFunctions != null))
                    {
                        int count = 0;
                        // On success the count is stored on the file data; on failure the stored
                        // count is left as it was.
                        res = _server.NcFunctions.GetUseCounter(_filedata.FileName, out count);
                        if (res == ErrorCodes.NoError)
                        {
                            _filedata.SetUseCounter(count);
                        }
                    }
                    // Set only after parsing and the use-counter step, so IsLoaded stays false for
                    // any load that returned early or threw.
                    _is_loaded = true;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    if (e is OperationCanceledException)
                    {
                        return ErrorCodes.OperationCancelled;
                    }
                    return ErrorCodes.GenericError;
                }
                return ErrorCodes.NoError;
            }, _loadTaskCancellationSource.Token
        );
            // The continuation runs however the task ends, so FileLoaded is raised after success,
            // failure and cancellation alike, on a pool thread; handler exceptions are logged.
            t.ContinueWith((x) =>
            {
                try
                {
                    Trace.WriteLineIf(TRACE_FILE_OPERATIONS, "FileLoaded " + _filedata.ShortFileName);
                    if (FileLoaded != null)
                    {
                        FileLoaded(this, new EventArgs());
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            });
            t.Start();
            return t;
        }
        //----------------------------------------------------------
        public Task<ErrorCodes> LoadTask
        {
            get
            {
                return _loadTask;
            }
        }
        //----------------------------------------------------------
        public bool IsLoaded
        {
            get
            {
                return _is_loaded;
            }
        }
        //----------------------------------------------------------
        public string Content
        {
            get
            {
                return _content;
            }
        }
        public string NcFileName
        {
            get
            {
                if (_filedata == null)
                {
                    return "";
                }
                return _filedata.FileName;
            }
        }
        internal int LinksCount
        {
            get
            {
                return _internalLinksCount;
            }
            set
            {
                _internalLinksCount = value;
            }
        }
        /// <summary>
        /// Returns the new count; nothing here keeps it from going below zero.
        /// </summary>
        internal int InctrementLinksCount()
        {
            _internalLinksCount++;
            return _internalLinksCount;
        }
        internal int DectrementLinksCount()
        {
            _internalLinksCount--;
            return _internalLinksCount;
        }
        public ErrorCodes Init()
        {
            try
            {
                if (_filedata == null)
                {
                    return ErrorCodes.GenericError;
                }
                if (_linesList == null)
                {
                    _linesList = new FileLinesList();
                }
                if ((_fileManager == null) || (_server == null))
                {
                    return ErrorCodes.GenericError;
                }
                // A cancelled source is replaced, so a new Init after CancelLoading starts a task
                // with a fresh token.
                if (_loadTaskCancellationSource == null || _loadTaskCancellationSource.IsCancellationRequested)
                {
                    _loadTaskCancellationSource = new CancellationTokenSource();
                }
                _loadTask = LoadFileAsync();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.ExceptionError;
            }
            return ErrorCodes.NoError;
        }
        public ErrorCodes CancelLoading(bool bWait = false)
        {
            // The source is null only after DestroyData, which is the one case that yields
            // GenericError.
            if (_loadTaskCancellationSource != null)
            {
                _loadTaskCancellationSource.Cancel();
                if (_loadTask != null && bWait)
                {
                    // Task.WaitAny blocks until the load ends without rethrowing its exception or
                    // cancellation.
                    Task.WaitAny(_loadTask);
                }
                return ErrorCodes.NoError;
            }
            return ErrorCodes.GenericError;
        }

        protected ErrorCodes Parse(byte[] file_data, CancellationToken ct)
        {
            // Empty content or zero bytes return before a server session is opened.
            if (string.IsNullOrEmpty(_content))
            {
                return ErrorCodes.GenericError;
            }
            int fileLen = file_data.Length;
            if (fileLen <= 0)
            {
                return ErrorCodes.GenericError;
            }
            ct.ThrowIfCancellationRequested();
            // The session is always closed in the finally block, also when cancellation throws out
            // of Parallel.For.
            Guid session = _server.StartOfSession(SessionReasons.ParseFile);
            try
            {
                // Step 1: Divide the file on byte chunks using 1mb block size.
                int chunkLen = 1024 * 1024;
                byte delimiter = (byte)'\n';
                // Always one more than the count of whole megabytes: 2,500,000 bytes give 3
                // chunks, and exactly 2,097,152 bytes also give 3, the last of which starts past
                // the end and adds no lines.
                int numberOfChunks = ((fileLen / chunkLen) + 1);

                // Step 2: Process the chunks in parallel.
                int totalLines = 0;
                int chunksProceessed = 0;
                List<FileLineData>[] results = new List<FileLineData>[numberOfChunks];
                var parallelOptions = new ParallelOptions
                {
                    CancellationToken = ct,
                    MaxDegreeOfParallelism = Environment.ProcessorCount,
                };
                Parallel.For(0, numberOfChunks, parallelOptions, (int index, ParallelLoopState loopState) =>
                {
                    if (loopState.ShouldExitCurrentIteration)
                    {
                        return;
                    }
                    List<FileLineData> cresult;
                    cresult = new List<FileLineData>();
                    // Each chunk writes only its own slot, so no locking is needed, and reading
                    // the slots in index order below keeps the lines in file order.
                    results[index] = cresult;
                    // Compute read range for this chunk.
                    int i0 = index * chunkLen;
                    int i1 = Math.Min((index + 1) * chunkLen - 1, fileLen - 1);
                    int i = i0;
                    // if not the first chunk, skip already processed bytes.
                    if (index > 0 && file_data[i - 1] != delimiter)
                    {
                        while (i <= i1 && file_data[i] != delimiter)
                        {
                            i++;
                        }
                        ++i;
                    }
                    // Look for line, add it if it falls into scop of the current task,
                    while (i <= i1)
                    {
                        if (loopState.ShouldExitCurrentIteration)
                        {
                            return;
                        }
                        {
                            int j = i;
                            // Scan until the end of the line.
                            while (i < fileLen - 1 && file_data[i] != delimiter)
                                ++i;
                            int len = i - j;
                            // The decoded text includes the delimiter: for bytes "ab\ncd" the
                            // first line is "ab\n" with offsets 0 and 2, and the last, stopped at
                            // fileLen - 1, is "cd" with offsets 3 and 4.
                            string s = _fileManager.FilesEncoding.GetString(file_data, j, len + 1);
                            cresult.Add(new FileLineData(s, j, i));
                        }
                        i++;
                    }
                    Interlocked.Add(ref totalLines, cresult.Count);
                    // Progress is reported as chunks finished out of the total, counted with
                    // Interlocked because chunks finish in any order.
                    _server.UpdateSessionState(session, (uint)numberOfChunks, (uint)Interlocked.Increment(ref chunksProceessed));
                });          
                ct.ThrowIfCancellationRequested();
                // The list is given the summed line count before any lines are added.
                _linesList.Init(totalLines);
                foreach (List<FileLineData> cresult in results)
                {
                    ct.ThrowIfCancellationRequested();
                    if (cresult != null && cresult.Count > 0)
                    {
                        _linesList.AddLines(cresult);
                    }
                }
            }
            finally
            {
                _server.EndOfSession(session);
            }
            return ErrorCodes.NoError;
        }
        public FileLinesList LinesList
        {
            get
            {
                return _linesList;
            }
        }
        public void DestroyData()
        {
            if (_loadTaskCancellationSource != null)
            {
                _loadTaskCancellationSource.Cancel();
                if (_loadTask != null)
                {
                    // Unlike CancelLoading, this always waits for the load to end before disposing
                    // the source, so the task never sees a disposed token.
                    Task.WaitAny(_loadTask);
                }
                _loadTaskCancellationSource.Dispose();
                _loadTaskCancellationSource = null;
            }
            _is_loaded = false;
            _content = String.Empty;
            // With the file data cleared, NcFileName returns an empty string and Init returns
            // GenericError.
            _filedata = null;
            if (_linesList != null)
            {
                _linesList.DestroyData();
                _linesList = null;
            }
        }
    }
}
