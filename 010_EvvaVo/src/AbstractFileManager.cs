using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace EvvaVo
{
    /// <summary>
    /// Менеджер файлов ЧПУ: дерево файлов ядра (_rootNcFileData), кэш загруженных программ и
    /// передача файлов блоками через примитивы Open/Read/Write/End. Примитивы и изменение дерева
    /// выполняет менеджер клиента (наследник); у базового класса дерева нет.
    /// </summary>
    public class AbstractFileManager
    {
        protected AbstractServer _server;
        // корень дерева файлов ЧПУ
        protected FileData _rootNcFileData;
        // загруженные программы
        protected List<AbstractProgramFile> _programFiles = new List<AbstractProgramFile>();
        protected Encoding _filesEncoding = Encoding.UTF8;

        public AbstractFileManager(AbstractServer server)
        {
            _server = server;
        }

        public AbstractServer Server
        {
            get { return _server; }
        }

        public Encoding FilesEncoding
        {
            get { return _filesEncoding; }
        }

        public ErrorCodes InitData()
        {
            return InternalInitData();
        }

        public virtual ErrorCodes InternalInitData()
        {
            return ErrorCodes.NoError;
        }

        public virtual void DestroyData()
        {
            // The _programFiles list is its own lock, shared with FindProgramFile, AddProgramFile
            // and RemoveProgramFile.
            lock (_programFiles)
            {
                foreach (AbstractProgramFile pf in _programFiles)
                    pf.DestroyData();
                _programFiles.Clear();
            }
            if (_rootNcFileData != null)
            {
                _rootNcFileData.DestroyData();
                _rootNcFileData = null;
            }
        }

        #region изменение дерева файлов по сообщениям ядра (для наследника)
        /// <summary>
        /// This lock is separate from the _programFiles lock. Every LockContent must be paired with
        /// an UnlockContent on the same thread, because Monitor.Exit throws
        /// SynchronizationLockException when the thread does not hold the lock.
        /// </summary>
        private readonly object _contentLock = new object();
        protected void LockContent() { System.Threading.Monitor.Enter(_contentLock); }
        protected void UnlockContent() { System.Threading.Monitor.Exit(_contentLock); }
        protected void SetUseCounter(FileData f, int useCounter) { f.SetUseCounter(useCounter); }
        protected void SetType(FileData f, int type) { f.ChangeType((FileTypes)type); }
        protected void SetSize(FileData f, uint size, DateTime dateTime) { f.ChangeContent(size, dateTime); }
        protected ErrorCodes AddChildToFile(FileData parent, FileData child) { return parent.AddChild(child); }
        protected ErrorCodes RemoveChildFromFile(FileData parent, FileData child) { return parent.RemoveChild(child); }
        #endregion

        #region операции ядра (выполняет наследник)
        /// <summary>
        /// The base versions do nothing or return GenericError. Real kernel access exists only in a
        /// derived manager that overrides them.
        /// </summary>
        public virtual void OnFileMessage(EwiFileKinds kind, string filename, EwiFileInfoTypes fileInfoType, int fileInfoValue, DateTime dateTime) { }
        public virtual ErrorCodes CreateNcDirectory(string parentFullNcDirName, string shortNewNcDirName) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes RemoveNcDirectory(string fullNcDirName) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes CreateNcFile(string parentFullNcDirName, string shortNewNcFileName) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes RemoveNcFile(string fullNcFileName) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes ChangeNcFileType(string fullNcFileName, FileTypes newType) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes UseNcFile(string fullNcFileName, bool incCounter) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes GetNcFsInfo(string filename, out double totalSize, out double freeSize) { totalSize = freeSize = 0; return ErrorCodes.GenericError; }
        public virtual ErrorCodes OpenFileForReading(string fileName, out int handle, out int size) { handle = size = 0; return ErrorCodes.GenericError; }
        public virtual ErrorCodes ReadFile(string fileName, int handle, int startPos, int count, int data_offset, ref byte[] data, out int received_count) { received_count = 0; return ErrorCodes.GenericError; }
        public virtual ErrorCodes EndFileReading(string fileName, int handle) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes OpenFileForWriting(string fileName, out int handle, int size) { handle = 0; return ErrorCodes.GenericError; }
        public virtual ErrorCodes WriteFile(string fileName, int handle, int startPos, int count, int data_offset, byte[] data, out int saved_count) { saved_count = 0; return ErrorCodes.GenericError; }
        public virtual ErrorCodes EndFileWriting(string fileName, int handle) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes OpenFileForWritingDirect(string fileName, out ulong handle, int size) { handle = 0; return ErrorCodes.GenericError; }
        public virtual ErrorCodes WriteFileDirect(ulong handle, int startPos, int count, int data_offset, byte[] data, out int saved_count) { saved_count = 0; return ErrorCodes.GenericError; }
        public virtual ErrorCodes EndFileWritingDirect(ulong handle) { return ErrorCodes.GenericError; }
        public virtual ErrorCodes GetFileMessagesInfo(out int count, out int free_count) { count = free_count = 0; return ErrorCodes.GenericError; }
        #endregion

        #region дерево файлов
        public virtual ErrorCodes FindNcFile(string fullNcFileName, out FileData fileData)
        {
            // With no tree loaded, this reports the file as absent. The second FindNcFile argument
            // selects files (false) or directories (true).
            fileData = _rootNcFileData == null ? null : _rootNcFileData.FindNcFile(fullNcFileName, false);
            return fileData != null ? ErrorCodes.NoError : ErrorCodes.Error_file_absent;
        }

        public virtual ErrorCodes FindNcDirectory(string fullNcDirName, out FileData fileData)
        {
            fileData = _rootNcFileData == null ? null : _rootNcFileData.FindNcFile(fullNcDirName, true);
            return fileData != null ? ErrorCodes.NoError : ErrorCodes.Error_folder_absent;
        }

        public bool ContainsFile(string fullNcFileName)
        {
            FileData fd;
            return FindNcFile(fullNcFileName, out fd) == ErrorCodes.NoError;
        }

        public bool ContainsDirectory(string fullNcDirName)
        {
            FileData fd;
            return FindNcDirectory(fullNcDirName, out fd) == ErrorCodes.NoError;
        }

        public bool IsNcFileExist(string fullNcFileName)
        {
            return ContainsFile(fullNcFileName);
        }

        /// <summary>
        /// Unlike the bool overload, this separates "no tree" (Error_folder_absent) from "file
        /// absent" (NoError with exist == false).
        /// </summary>
        public ErrorCodes IsNcFileExist(string fullNcFileName, out bool exist)
        {
            exist = false;
            if (_rootNcFileData == null)
                return ErrorCodes.Error_folder_absent;
            exist = ContainsFile(fullNcFileName);
            return ErrorCodes.NoError;
        }

        public ErrorCodes IsNcFileOrDirInUse(string fullNcName, bool isDirectory, out bool inUse)
        {
            inUse = false;
            FileData fd = _rootNcFileData == null ? null : _rootNcFileData.FindNcFile(fullNcName, isDirectory);
            if (fd == null)
                return isDirectory ? ErrorCodes.Error_folder_absent : ErrorCodes.Error_file_absent;
            // For a directory, this asks whether any file inside it is in use, not the directory
            // itself.
            inUse = isDirectory ? fd.ContainsInUseFiles : fd.IsInUse;
            return ErrorCodes.NoError;
        }

        public ErrorCodes GetNcRootDirectory(out FileData root)
        {
            root = _rootNcFileData;
            return root != null ? ErrorCodes.NoError : ErrorCodes.Error_folder_absent;
        }

        /// <summary>
        /// Копия всего дерева файлов (для отображения без блокировки дерева менеджера).
        /// </summary>
        public FileData CloneNcFileSystemData()
        {
            // The field is read once into a local so that DestroyData nulling it between the check
            // and Clone cannot cause a NullReferenceException.
            FileData root = _rootNcFileData;
            return root == null ? null : root.Clone(null);
        }
        #endregion

        #region загруженные программы
        public AbstractProgramFile FindProgramFile(string fullNcFileName)
        {
            lock (_programFiles)
            {
                return _programFiles.Find(pf => pf.NcFileName == fullNcFileName);
            }
        }

        /// <summary>
        /// Даёт программу из кэша или начинает её загрузку; каждый вызов добавляет ссылку,
        /// которую снимает RemoveProgramFile.
        /// </summary>
        public ErrorCodes AddProgramFile(string fullNcFileName, out AbstractProgramFile programFile)
        {
            lock (_programFiles)
            {
                // Names are matched by exact, case-sensitive string comparison on the full NC
                // name.
                programFile = _programFiles.Find(pf => pf.NcFileName == fullNcFileName);
                if (programFile == null)
                {
                    FileData fd;
                    ErrorCodes ec = FindNcFile(fullNcFileName, out fd);
                    if (ec != ErrorCodes.NoError)
                        return ec;
                    AbstractProgramFile pf = new AbstractProgramFile(fd, this);
                    ec = pf.Init();
                    if (ec != ErrorCodes.NoError)
                        return ec;
                    // The program is cached only after Init succeeds, so the list never holds an
                    // uninitialised program.
                    _programFiles.Add(pf);
                    programFile = pf;
                }
                // Both cached and new programs get a link here. Each successful call must be
                // balanced by exactly one RemoveProgramFile.
                programFile.InctrementLinksCount();
            }
            return ErrorCodes.NoError;
        }

        public void RemoveProgramFile(AbstractProgramFile programFile)
        {
            if (programFile == null)
                return;
            lock (_programFiles)
            {
                // The program is destroyed only when its last link is released. DestroyData runs
                // outside the lock so teardown does not block lookups.
                if (programFile.DectrementLinksCount() > 0)
                    return;
                _programFiles.Remove(programFile);
            }
            programFile.DestroyData();
        }
        #endregion

        #region передача файлов
        // размер блока передачи
        protected int BlockSize
        {
            // A block is half the transmit buffer. For example, a 4096-byte buffer would give
            // 2048-byte blocks.
            get { return PcNcConstants.TransmitBufferSize / 2; }
        }

        public ErrorCodes ReadNcFile(string fullNcFileName, out string content, CancellationToken ct)
        {
            byte[] data;
            return ReadNcFile(fullNcFileName, out content, out data, Guid.Empty, ct);
        }

        public ErrorCodes ReadNcFile(string fullNcFileName, out string content, Guid session, CancellationToken ct)
        {
            byte[] data;
            return ReadNcFile(fullNcFileName, out content, out data, session, ct);
        }

        public ErrorCodes ReadNcFile(string fullNcFileName, out string content, out byte[] data, CancellationToken ct)
        {
            return ReadNcFile(fullNcFileName, out content, out data, Guid.Empty, ct);
        }

        public virtual ErrorCodes ReadNcFile(string fullNcFileName, out string content, out byte[] data, Guid session, CancellationToken ct)
        {
            content = null;
            data = null;
            int handle, size;
            ErrorCodes ec = OpenFileForReading(fullNcFileName, out handle, out size);
            if (ec != ErrorCodes.NoError)
                return ec;
            try
            {
                // The whole file is held in memory. When size is 0 the loop is skipped and an
                // empty string is returned with NoError.
                byte[] buf = new byte[size];
                int pos = 0;
                while (pos < size)
                {
                    // Cancellation is checked before each block. The exception becomes
                    // OperationCancelled below, and finally still closes the handle.
                    ct.ThrowIfCancellationRequested();
                    int received;
                    // The buffer mirrors the file, so the file position and the buffer offset are
                    // both pos. For size 5000 with 2048-byte blocks, the requests are 2048, 2048
                    // and 904.
                    ec = ReadFile(fullNcFileName, handle, pos, Math.Min(BlockSize, size - pos), pos, ref buf, out received);
                    if (ec != ErrorCodes.NoError)
                        return ec;
                    // A read that returns no bytes without an error would otherwise loop forever.
                    if (received <= 0)
                        return ErrorCodes.Error_file_read;
                    pos += received;
                    ReportProgress(session, size, pos);
                }
                data = buf;
                // The raw bytes are also returned so that binary files can be copied without a
                // decode and re-encode.
                content = _filesEncoding.GetString(buf);
            }
            catch (OperationCanceledException)
            {
                return ErrorCodes.OperationCancelled;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }
            finally
            {
                // This runs on every path after a successful open, including the early returns
                // inside the loop.
                EndFileReading(fullNcFileName, handle);
            }
            return ErrorCodes.NoError;
        }

        public ErrorCodes WriteNcFile(string fullNcFileName, string content)
        {
            return WriteNcFile(fullNcFileName, content, Guid.Empty);
        }

        public ErrorCodes WriteNcFile(string fullNcFileName, string content, Guid session)
        {
            // A null content writes an empty file.
            return WriteNcFileData(fullNcFileName, _filesEncoding.GetBytes(content ?? ""), session, false);
        }

        /// <summary>
        /// Запись в файл ЧПУ напрямую (без файловой системы ядра), например, прошивки.
        /// </summary>
        public ErrorCodes WriteNcFileDirect(string fullNcFileName, byte[] data, Guid session)
        {
            return WriteNcFileData(fullNcFileName, data, session, true);
        }

        protected virtual ErrorCodes WriteNcFileData(string fullNcFileName, byte[] data, Guid session, bool direct)
        {
            if (data == null)
                return ErrorCodes.NullPointer;
            int handle = 0;
            ulong dhandle = 0;
            // Only one of the two handles is set: the ulong one for direct writes, the int one
            // otherwise.
            ErrorCodes ec = direct ? OpenFileForWritingDirect(fullNcFileName, out dhandle, data.Length)
                                   : OpenFileForWriting(fullNcFileName, out handle, data.Length);
            if (ec != ErrorCodes.NoError)
                return ec;
            try
            {
                int pos = 0;
                while (pos < data.Length)
                {
                    int saved;
                    int count = Math.Min(BlockSize, data.Length - pos);
                    ec = direct ? WriteFileDirect(dhandle, pos, count, pos, data, out saved)
                                : WriteFile(fullNcFileName, handle, pos, count, pos, data, out saved);
                    if (ec != ErrorCodes.NoError)
                        return ec;
                    // A write that saves nothing without an error would otherwise loop forever.
                    if (saved <= 0)
                        return ErrorCodes.Error_file_write;
                    pos += saved;
                    ReportProgress(session, data.Length, pos);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }
            finally
            {
                // The handle is always closed. The close result is kept only when the transfer
                // succeeded, so the first error wins. A return in catch is already fixed and is
                // not changed here.
                ErrorCodes end_ec = direct ? EndFileWritingDirect(dhandle) : EndFileWriting(fullNcFileName, handle);
                if (ec == ErrorCodes.NoError)
                    ec = end_ec;
            }
            return ec;
        }

        public ErrorCodes CopyNcFileToPc(string fullNcFileName, string pcFileName, Guid session)
        {
            string content;
            byte[] data;
            ErrorCodes ec = ReadNcFile(fullNcFileName, out content, out data, session, CancellationToken.None);
            if (ec != ErrorCodes.NoError)
                return ec;
            try
            {
                // The raw bytes are written, not the decoded content, so the file is copied byte
                // for byte.
                File.WriteAllBytes(pcFileName, data);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_file_write;
            }
            return ErrorCodes.NoError;
        }

        public ErrorCodes CopyPcFileToNc(string pcFileName, string fullNcFileName, Guid session)
        {
            return CopyPcFileToNc(pcFileName, fullNcFileName, session, false);
        }

        public ErrorCodes CopyPcFileToNcDirect(string pcFileName, string fullNcFileName, Guid session)
        {
            return CopyPcFileToNc(pcFileName, fullNcFileName, session, true);
        }

        protected ErrorCodes CopyPcFileToNc(string pcFileName, string fullNcFileName, Guid session, bool direct)
        {
            byte[] data;
            try
            {
                // The whole PC file is read into memory before the NC file is opened.
                data = File.ReadAllBytes(pcFileName);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_file_read;
            }
            return WriteNcFileData(fullNcFileName, data, session, direct);
        }

        /// <summary>
        /// Проверка передачи: записывает файл заданного размера, читает его обратно, сравнивает
        /// и удаляет.
        /// </summary>
        public ErrorCodes AutoTestNcFileTransferring(string fullNcFileName, int size, out string status)
        {
            // size must be non-negative, or the array allocation throws.
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++)
                data[i] = (byte)(i % 251);
            DateTime start = DateTime.Now;
            ErrorCodes ec = WriteNcFileData(fullNcFileName, data, Guid.Empty, false);
            if (ec != ErrorCodes.NoError)
            {
                status = "Ошибка записи файла: " + ec;
                return ec;
            }
            TimeSpan write_time = DateTime.Now - start;
            string content;
            byte[] read_data;
            start = DateTime.Now;
            ec = ReadNcFile(fullNcFileName, out content, out read_data, Guid.Empty, CancellationToken.None);
            TimeSpan read_time = DateTime.Now - start;
            // The test file is removed even when the read failed. The removal result is ignored.
            RemoveNcFile(fullNcFileName);
            if (ec != ErrorCodes.NoError)
            {
                status = "Ошибка чтения файла: " + ec;
                return ec;
            }
            // A length mismatch counts as a data mismatch and returns Error_crc.
            bool equal = read_data.Length == data.Length;
            for (int i = 0; equal && i < data.Length; i++)
                equal = read_data[i] == data[i];
            status = string.Format("Размер {0} байт, запись {1:F3} с, чтение {2:F3} с, данные {3}",
                size, write_time.TotalSeconds, read_time.TotalSeconds, equal ? "совпадают" : "НЕ совпадают");
            return equal ? ErrorCodes.NoError : ErrorCodes.Error_crc;
        }

        protected void ReportProgress(Guid session, int total, int done)
        {
            // Progress is reported only for a real session. Guid.Empty means no reporting.
            if (session != Guid.Empty && _server != null)
                _server.UpdateSessionState(session, (uint)total, (uint)done);
        }
        #endregion
    }
}
