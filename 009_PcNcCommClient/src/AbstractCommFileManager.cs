using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.Remoting.Messaging;

using EvvaVo;


namespace PcNcCommClient {
    // классы менеджеров файлов на клиенте в AbstractCommFileManager
    // работают так: выполняют запросы к серверу, при необходимости обновляют дерево данных
    // корнем дерева является объект _rootNcFileData

    internal class AbstractCommFileManager : AbstractFileManager {

        // для работы с коммуникациями:
        private AbstractCommClient _client;

        // очередь событий с сервера FILES для обработки:
        protected Queue<FileMessage> _FileMessageQueue;
        // поток, который обрабатывает очередь файловых событий:
        protected SafeCycleThread _FileMessageThread;

        // класс для хранения сообщения «файлы»:
        public class FileMessage {
            public EwiFileKinds kind;
            public String filename;
            public EwiFileInfoTypes fileInfoType;
            public Int32 fileInfoValue;
            public DateTime dateTime;

            // конструктор из самой структуры fileMessage:
            public FileMessage(EwiFileKinds kind, String filename, EwiFileInfoTypes fileInfoType, Int32 fileInfoValue, DateTime dateTime) {
                this.kind = kind;
                this.filename = filename;
                this.fileInfoType = fileInfoType;
                this.fileInfoValue = fileInfoValue;
                this.dateTime = dateTime;
            }
        }


        // конструктор:
        public AbstractCommFileManager(AbstractServer server) : base(server) {

            _client = server as AbstractCommClient;
        }


        // инициализация своих внутренних данных:
        public override ErrorCodes InternalInitData() {
            // The manager only works over a server object that is an AbstractCommClient; with any
            // other server the cast in the constructor leaves _client null and nothing is set up.
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            String rootDir = "";
            try {
                // The queue and its thread are created before the tree is read, so notices that
                // arrive while the tree is being filled have somewhere to go.
                _FileMessageQueue = new Queue<FileMessage>();
                _FileMessageThread = new SafeCycleThread(new ThreadStart(CheckFileMessages), "AbstractCommFileManager::CheckFileMessages");
                _FileMessageThread.CycleTimeMs = PcNcConstants.wait_quantum_ms;
            } catch (Exception exc) {
                Logger.LogException(exc);
                return ErrorCodes.Error_mem_alloc;
            }

            // The tree's root is the server's NC root directory, so every full name later looked
            // up must lie under it.
            if (_client.GetNcRootDirectoryName(out rootDir) != ErrorCodes.NoError) {
                return ErrorCodes.NullPointer;
            }

            // определяем корневую директорию дерева файлов, которая должна соответствовать корню НЦ (slot)
            NcFileInfo dirInfo;
            if (_client.GetDirInfo(rootDir, out dirInfo) != ErrorCodes.NoError) {
                return ErrorCodes.NullPointer;
            }

            // создаем запись файла сразу с информацией о корневой директории:
            _rootNcFileData = new FileData(dirInfo, null);
            if (_rootNcFileData == null) {
                return ErrorCodes.NullPointer;
            }


            // у корневой директории создаем список вложенных файлов:
            if (_rootNcFileData.ChildFileDataList == null) {
                return ErrorCodes.NullPointer;
            }


            // очищаем очередь сообщений:
            lock (_FileMessageQueue) {
                _FileMessageQueue.Clear();
            }

            // получаем всю структуру каталогов и начинаем запрашивать изменения из сообщений «ФАЙЛЫ»:
            return FillNcDir(_rootNcFileData);
        }


        // заполняем переданную директорию всеми вложенными директориями и файлами по запросам к серверу:
        private ErrorCodes FillNcDir(FileData dirInfo) {
            // Builds the subtree depth first. One child that the server cannot describe is
            // reported as an error message and skipped, but a failure to add a record or to fill a
            // subdirectory stops the whole fill with NullPointer.
            if (dirInfo == null) {
                return ErrorCodes.NullPointer;
            }

            Int32 childFilesCount = 0;
            try {
                if (_client.GetChildFilesCount(dirInfo.FileName, out childFilesCount) != ErrorCodes.NoError) {
                    return ErrorCodes.NullPointer;
                }

                if (childFilesCount == 0) {
                    return ErrorCodes.NoError;
                }

                // получаем информацию обо всех дочерних файлах и записываем ее в FileData-объекты:
                NcFileInfo childDirInfo;
                // Children are asked for by index from 0 to count-1, so a change on the server
                // between the count and the last request can shift the indexes and skip or repeat
                // an entry.
                for (Int32 i = 0; i < childFilesCount; i++) {
                    if (_client.GetChildFileInfo(dirInfo.FileName, i, out childDirInfo) != ErrorCodes.NoError) {
                        if (_client.EwiHandler != null) {
                            _client.EwiHandler.OnEwiMessage(
                                    EwiTypes.Error, EwiKinds.Pulse, 0, 8,
                                    dirInfo.FileName, DateTime.Now, i, EwiExDataKind.Null, null, 0);
                        }
                        // дальше продолжаем
                    } else {
                        // The record is created before the virtual check, so virtual entries are
                        // built and then left out of the tree.
                        FileData f = new FileData(childDirInfo, dirInfo);

                        // проверяем, что файл не виртуальный:
                        if (!f.Type.HasFlag(FileTypes.Invisible)) {
                            // добавляем запись о файле в структуру дерева файлов:
                            if (dirInfo.ChildFileDataList.Add(f) != ErrorCodes.NoError) {
                                return ErrorCodes.NullPointer;
                            }

                            // Only entries whose type equals Directory exactly are descended into;
                            // a directory type with extra flags is kept as a record but its
                            // contents are not loaded.
                            if (f.Type == FileTypes.Directory) { // рекурсивно заполняем дочерние директории:
                                if (FillNcDir(f) != ErrorCodes.NoError) {
                                    return ErrorCodes.NullPointer;
                                }
                            }
                        }
                    }
                } // все файлы перебрали

            } catch(Exception exc) {
                Logger.LogException(exc);
                return ErrorCodes.Error_mem_alloc;
            }

            return ErrorCodes.NoError;
        }


        // очищение собственных внутренних данных:
        public override void DestroyData() {

            // The queue is emptied before the thread stops, so the thread finds nothing more to
            // apply to a tree that is about to be destroyed.
            if (_FileMessageQueue != null) {
                lock (_FileMessageQueue) {
                    _FileMessageQueue.Clear();
                }
            }

            if (_FileMessageThread != null) {
                _FileMessageThread.Stop();
                _FileMessageThread.Destroy();
                _FileMessageThread = null;
            }
            _FileMessageQueue = null;

            // The thread is stopped and destroyed before the tree is torn down, so no notice can
            // be applied to a half-destroyed tree.
            if (_rootNcFileData != null) {
                _rootNcFileData.DestroyData();
                _rootNcFileData = null;
            }

            _client = null;
        }


        // обработчик нового сообщения «файлы» с сервера:
        public override void OnFileMessage(EwiFileKinds kind, string filename, EwiFileInfoTypes fileInfoType, int fileInfoValue, DateTime dateTime) {
            // Notices without a file name are dropped, since every kind handled later looks the
            // file or directory up by its name.
            if(String.IsNullOrEmpty(filename)) {
                return;
            }

            try {
                FileMessage fileMessage = new FileMessage(kind, filename, fileInfoType, fileInfoValue, dateTime);
                // The notice is only queued here; the tree is changed later on the message thread
                // under the content lock, so this handler never touches the tree itself. Queue<T>
                // is not synchronized, and this call and the Dequeue in CheckFileMessages run on
                // different threads, so both take the queue's own lock.
                lock (_FileMessageQueue) {
                    _FileMessageQueue.Enqueue(fileMessage); // просто помещаем сообщения в очередь для их обработки потоком
                }
            } catch (Exception exc) {
                Logger.LogException(exc);
            }
        }

        // обработка сообщений с сервера «ФАЙЛЫ»
        // вызывается из потока _FileMessageThread, когда очередь сообщений не пуста
        protected virtual void CheckFileMessages() {

            if (_FileMessageQueue == null || _FileMessageQueue.Count <= 0) {
                return;
            }

            // Drains every queued message in one pass, so a burst of notices is applied before the
            // thread sleeps for its next cycle. Each message is handled in its own try block, so
            // one failing notice is logged and the rest still run.
            while (_FileMessageQueue.Count > 0) {
                try {
                    FileMessage fileMessage;
                    lock (_FileMessageQueue) {
                        fileMessage = _FileMessageQueue.Count > 0 ? _FileMessageQueue.Dequeue() : null;
                    }
                    if (fileMessage == null) {
                        continue;
                    }
                    // The tree is locked per message rather than for the whole drain, so readers
                    // of the tree can get in between two notices. If HandleFileMessage throws,
                    // the lock is still given back before the exception goes to the catch.
                    LockContent();
                    try {
                        HandleFileMessage(fileMessage.kind, fileMessage.filename, fileMessage.fileInfoType, fileMessage.fileInfoValue, fileMessage.dateTime); // с блокировкой корня дерева NC-файлов
                    } finally {
                        UnlockContent();
                    }
                } catch (Exception exc) {
                    Logger.LogException(exc);
                }
            }
        }


        /// <summary>
        /// Applies one server notice to the local tree. It is called with the tree locked. A notice
        /// whose file or directory is not in the tree is ignored, and so is any kind not listed
        /// here.
        /// </summary>
        protected virtual void HandleFileMessage(EwiFileKinds kind, string filename, EwiFileInfoTypes fileInfoType, int fileInfoValue, DateTime dateTime) {
            FileData f = null;

            // обрабатываем в соответствии с типом события:
            switch(kind) {
                case EwiFileKinds.ChangeUseCounter:
                    if (FindNcFile(filename, out f) != ErrorCodes.NoError) {
                        return;
                    }
                    SetUseCounter(f, fileInfoValue);
                    break;
                case EwiFileKinds.CreateDir:
                    InternalCreateNcDirectoryIfNecessary(filename);
                    break;
                case EwiFileKinds.RemoveDir:
                    InternalRemoveNcDirectoryIfNecessary(filename);
                    break;
                case EwiFileKinds.CreateFile:
                    InternalCreateNcFileIfNecessary(filename);
                    break;
                case EwiFileKinds.RemoveFile:
                    InternalRemoveNcFileIfNecessary(filename);
                    break;
                case EwiFileKinds.ChangeType: // изменение информации о файле (но не о его размере)
                    if (FindNcFile(filename, out f) != ErrorCodes.NoError) {
                        return;
                    }

                    // Only a change of the file type is applied; any other info type under this
                    // kind leaves the record unchanged.
                    if (fileInfoType == EwiFileInfoTypes.FileType) { // изменение типа файла -- основная информация
                        SetType(f, fileInfoValue);
                    }
                    break;
                case EwiFileKinds.ChangeFile: // <= размер
                    if (FindNcFile(filename, out f) != ErrorCodes.NoError) {
                        return;
                    }

                    if (fileInfoType == EwiFileInfoTypes.FileSize) {
                        // The server sends the size as Int32 and it is reinterpreted as UInt32, so
                        // a negative value such as -1 becomes 4294967295 rather than being
                        // rejected.
                        SetSize(f, (UInt32)fileInfoValue, dateTime); // с записью времени модификации файла
                    }
                    break;
                case EwiFileKinds.ChangeDir:
                    if (FindNcDirectory(filename, out f) != ErrorCodes.NoError) {
                        return;
                    }

                    if (fileInfoType == EwiFileInfoTypes.FileSize) {
                        SetSize(f, (uint)fileInfoValue, dateTime);
                    }
                    break;
            }
        } // HandleFileMessage


        // если директория не найдена в дереве, то создаем запись о ней в родительской директории:
        // запись о файле может не существовать, так что мы делаем запрос к серверу, чтобы получить реальное значение
        protected virtual ErrorCodes InternalCreateNcDirectoryIfNecessary(string filename) {
            ErrorCodes err = ErrorCodes.NoError;
            FileData pNcFileData = null;
            FileData ch = null;
            string dirname, shortName;
            NcFileInfo dirInfo = null;

            if (_rootNcFileData == null) {
                return ErrorCodes.NullPointer;
            }

            try {
                // проверяем, сущствует ли уже такой файл:
                pNcFileData = _rootNcFileData.FindNcFile(filename, true);
                if (pNcFileData != null) { // если запись уже существует, то не нужно создавать:
                    return ErrorCodes.NoError;
                }

                if (!TextUtilites.GetNcDirAndFileName(filename, out dirname, out shortName)) {
                    return ErrorCodes.NullPointer;
                }

                // ищем родительскую директорию:
                err = FindNcDirectory(dirname, out pNcFileData);
                // The parent must already be in the tree; a notice for a directory whose parent is
                // not known yet fails here and the directory is not added.
                if (err != ErrorCodes.NoError) {
                   // если родительской директории нет, тогда не может быть и той, что нужно создать
                   return err;
                }

                if (pNcFileData.ChildFileDataList == null) {
                    return ErrorCodes.GenericError;
                }

                // запрашиваем информацию об этой директории прямо с сервера:
                err = _client.GetDirInfo(filename, out dirInfo);
                if (err != ErrorCodes.NoError) {
                    return err;
                }

                // создаем новую запись для созданной на сервере директории:
                ch = new FileData(dirInfo, pNcFileData);

                // добавляем эту информацию в свое дерево файлов:
                err = AddChildToFile(pNcFileData, ch);
                if (err != ErrorCodes.NoError) {
                    // A record that could not be linked into the parent is destroyed so it does
                    // not hang on with a parent pointer into the tree.
                    ch.DestroyData(); // расходимся миром
                    return err;
                }
            } catch (Exception exc) {
                 Logger.LogException(exc);
                 return ErrorCodes.Error_mem_alloc;
            }

            return ErrorCodes.NoError;
        } // InternalCreateNcDirectoryIfNecessary


        // если директория найдена в своем дереве файлов, то из родителя удаляем указатель на нее, а саму запись уничтожаем:
        protected virtual ErrorCodes InternalRemoveNcDirectoryIfNecessary(string filename) {
            ErrorCodes err = ErrorCodes.NoError;
            FileData pNcFileData = null;

            try {
                err = FindNcDirectory(filename, out pNcFileData);
                // A directory that is not in the tree counts as already removed, so repeated
                // delete notices return OK.
                if (err != ErrorCodes.NoError || pNcFileData == null) {
                    // если директории нет, тогда не может быть и той, что нужно удалить
                    return ErrorCodes.NoError;
                }

                // проверяем, что у нее есть родитель:
                if (pNcFileData.ParentFileData == null) {
                    return ErrorCodes.GenericError;
                }

                // The record is unlinked from its parent before it is destroyed, so the tree never
                // points at a destroyed record.
                err = RemoveChildFromFile(pNcFileData.ParentFileData, pNcFileData);
                if (err != ErrorCodes.NoError) {
                    return err;
                }

                // удаляем запись о директории со всеми ее внутренностями:
                pNcFileData.DestroyData();

            } catch(Exception exc) {
                Logger.LogException(exc);
                return ErrorCodes.Error_mem_alloc;
            }

            return ErrorCodes.NoError;
        }


        // берем информацию об этом файле прямо с сервера и добавляем запись о нем в дерево:
        protected virtual ErrorCodes InternalCreateNcFileIfNecessary(string filename) {
            ErrorCodes err = ErrorCodes.NoError;
            FileData pNcFileData = null;
            FileData ch = null;
            string dirname, shortName;
            NcFileInfo fileInfo = null;

            if (_rootNcFileData == null) {
                return ErrorCodes.NullPointer;
            }

            try {
                // проверяем, сущствует ли уже такой файл:
                pNcFileData = _rootNcFileData.FindNcFile(filename, false);
                if (pNcFileData != null) { // если запись уже существует, то не нужно создавать:
                    return ErrorCodes.NoError;
                }

                if (!TextUtilites.GetNcDirAndFileName(filename, out dirname, out shortName)) {
                    return ErrorCodes.NullPointer;
                }

                // ищем родительскую директорию:
                err = FindNcDirectory(dirname, out pNcFileData);
                if (err != ErrorCodes.NoError) {
                    return err;
                }

                if (pNcFileData.ChildFileDataList == null) {
                    return ErrorCodes.GenericError;
                }

                // запрашиваем информацию об этом файле прямо с сервера:
                err = _client.GetFileInfo(filename, out fileInfo);
                if (err != ErrorCodes.NoError) {
                    return err;
                }

                // создаем новую запись для созданного на сервере файла:
                ch = new FileData(fileInfo, pNcFileData);

                // добавляем эту информацию в свое дерево файлов:
                err = AddChildToFile(pNcFileData, ch);
                if (err != ErrorCodes.NoError) {
                    ch.DestroyData(); // расходимся миром
                    return err;
                }

            } catch (Exception exc) {
                Logger.LogException(exc);
                return ErrorCodes.Error_mem_alloc;
            }

            return ErrorCodes.NoError;
        }


        // если файл найден в своем дереве файлов, то из родителя удаляем указатель на него, а саму запись уничтожаем:
        protected virtual ErrorCodes InternalRemoveNcFileIfNecessary(string filename) {
            ErrorCodes err = ErrorCodes.NoError;
            FileData pNcFileData = null;

            try {
                err = FindNcFile(filename, out pNcFileData);
                // Missing files return OK, so a delete notice that follows a local removal, or
                // vice versa, is harmless.
                if (err != ErrorCodes.NoError || pNcFileData == null) {
                    // если файла нет, тогда и удалять вроде как не нужно. Еще ОК возвращается при вызовах «UseNcFile» с декрементом.
                    return ErrorCodes.NoError;
                }

                // проверяем, что у него есть родитель:
                if (pNcFileData.ParentFileData == null) {
                    return ErrorCodes.GenericError;
                }

                err = RemoveChildFromFile(pNcFileData.ParentFileData, pNcFileData);
                if (err != ErrorCodes.NoError) {
                    return err;
                }

                // удаляем запись о файле:
                pNcFileData.DestroyData();
            } catch(Exception exc) {
                Logger.LogException(exc);
                return ErrorCodes.Error_mem_alloc;
            }

            return ErrorCodes.NoError;
        }


        // должны создаваться и директория на сервере и информация о ней в дереве
        public override ErrorCodes CreateNcDirectory(string parentFullNcDirName, string shortNewNcDirName) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            string fullNcDirName;
            ErrorCodes err = ErrorCodes.NoError;
            if (!TextUtilites.GetFullNcFileName(parentFullNcDirName, shortNewNcDirName, out fullNcDirName)) {
                return ErrorCodes.NullPointer;
            }

            // создаем новую директорию на сервере
            if (!_client.IsNcDirectoryExist(fullNcDirName)) {
                err = _client.CreateDirectory(fullNcDirName);
                if (err != ErrorCodes.NoError) {
                    return err;
                }
            }


            // создаем он-лайн запись в своем дереве файлов
            err = InternalCreateNcDirectoryIfNecessary(fullNcDirName);
            if (err != ErrorCodes.NoError) {
                return err;
            }

            return ErrorCodes.NoError;
        }


        // должны удаляться и вся информация о ней в дереве и удаляется директория из NC
        public override ErrorCodes RemoveNcDirectory(string fullNcDirName) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            // A directory that is already gone returns OK without touching the tree; its record
            // goes when the delete notice arrives.
            if (!_client.IsNcDirectoryExist(fullNcDirName)) { // уже удалена
                return ErrorCodes.NoError;
            }


            Int32 count = 0;
            ErrorCodes err = ErrorCodes.NoError;
            err = _client.GetChildFilesCount(fullNcDirName, out count);
            if (err != ErrorCodes.NoError) {
                // A failed count is taken as success only if the directory has vanished in the
                // meantime; otherwise the error is passed on.
                if (!_client.IsNcDirectoryExist(fullNcDirName)) { // странно, но уже удалено
                    InternalRemoveNcDirectoryIfNecessary(fullNcDirName); // удаляем свое дерево
                    return ErrorCodes.NoError;
                }
                return err;
            }
            
            if (count <= 0) { // пустая директория, поэтому ее можно удалить
                err = _client.RemoveDirectory(fullNcDirName);
                if (err != ErrorCodes.NoError) {
                    return err;
                }
                InternalRemoveNcDirectoryIfNecessary(fullNcDirName); // удаляем свое дерево
                return ErrorCodes.NoError;
            }

            try {
                NcFileInfo childInfo;
                // All child infos are collected first and removed afterwards, since deleting while
                // reading by index would shift the indexes. Example: with 3 children, indexes 0,
                // 1, 2 are read, then each is removed in turn.
                var children = new List<NcFileInfo>();
                // получаем информацию обо всех файлах данной директории и удаляем их:
                for (Int32 i = 0; i < count; i++) {
                    err = _client.GetChildFileInfo(fullNcDirName, i, out childInfo);
                    if (err != ErrorCodes.NoError) {
                        return err;
                    }
                    children.Add(childInfo);
                }

                if (children.Count > 0) {
                    foreach(var ch in children) {
                        // Subdirectories are removed recursively, so the directory is empty before
                        // the server is asked to remove it.
                        if (ch.Type == FileTypes.Directory) {
                            err = RemoveNcDirectory(ch.FileName);
                        } else {
                            err = RemoveNcFile(ch.FileName);
                        }
                        // The first failing child stops the removal, leaving the children already
                        // deleted gone and the rest in place.
                        if (err != ErrorCodes.NoError) {
                            return err;
                        }
                    }
                }

                // теперь директория пуста, удаляем и ее саму:
                err = _client.RemoveDirectory(fullNcDirName);
                if (err != ErrorCodes.NoError) {
                    return err;
                }
                InternalRemoveNcDirectoryIfNecessary(fullNcDirName); // удаляем свое дерево
            } catch (Exception exc) {
                Logger.LogException(exc);
                return ErrorCodes.Error_mem_alloc;
            }

            return ErrorCodes.NoError;
        } // RemoveNcDirectory


        // должен создаваться и файл и запись в дереве:
        public override ErrorCodes CreateNcFile(string parentFullNcDirName, string shortNewNcFileName) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            string fullNcFileName;
            ErrorCodes err = ErrorCodes.NoError;
            if (!TextUtilites.GetFullNcFileName(parentFullNcDirName, shortNewNcFileName, out fullNcFileName)) {
                return ErrorCodes.NullPointer;
            }

            // создаем файл:
            if (!_client.IsNcFileExist(fullNcFileName)) {
                err = _client.CreateFile(fullNcFileName);
                if (err != ErrorCodes.NoError) {
                    return err;
                }
            }


            // создаем он-лайн запись в своем дереве файлов
            InternalCreateNcFileIfNecessary(fullNcFileName);

            return ErrorCodes.NoError;
        }


        // должны удаляться и файл и запись в дереве
        public override ErrorCodes RemoveNcFile(string fullNcFileName) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            if (_client.IsNcFileExist(fullNcFileName)) {
                ErrorCodes err = _client.DeleteFile(fullNcFileName);
                if (err != ErrorCodes.NoError) {
                    return err;
                }
            }

            // удаляем запись из своего дерева:
            InternalRemoveNcFileIfNecessary(fullNcFileName);
            return ErrorCodes.NoError;
        }

        // операция передается на сервер, а дерево здесь не обновляется:
        // сервер сделает все сам, а обновление в дерево придет через сообщение «файлы», которое обработается в «HandleFileMessage»
        public override ErrorCodes ChangeNcFileType(string fullNcFileName, FileTypes newType) {
            if (_rootNcFileData == null) {
                return ErrorCodes.NullPointer;
            }

            // ищем сам файл:
            FileData dataFile = _rootNcFileData.FindNcFile(fullNcFileName, false);
            // Files in use are not retyped; a missing file and an in-use file both give
            // NullPointer.
            if (dataFile == null || dataFile.IsInUse) {
                return ErrorCodes.NullPointer;
            }

            // Asking for the current type is a success without a server call.
            if (newType == dataFile.Type) {
                return ErrorCodes.NoError;
            }

            // можно превращать только основные и программируемые типы
            if (!dataFile.Type.HasFlag(FileTypes.ReadWrite)) {
                return ErrorCodes.NullPointer;
            }
            if (!newType.HasFlag(FileTypes.ReadWrite)) {
                return ErrorCodes.NullPointer;
            }

            return _client.ChangeNcFileType(fullNcFileName, newType);
        }


        // отвечает за увеличение/уменьшение счетчика использования NC-файла на сервере
        public override ErrorCodes UseNcFile(string fullNcFileName, bool incCounter) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            // The new counter value from the server is not used here; the tree's counter is
            // updated by the ChangeUseCounter notice.
            Int32 count = 0; // новый счетчик используемости
            if (incCounter) {
                return _client.IncrementUseCounter(fullNcFileName, out count);
            }

            return _client.DecrementUseCounter(fullNcFileName, out count);
        }


        // получение общего и свободного места в файловой системе NC:
        public override ErrorCodes GetNcFsInfo(string filename, out double totalSize, out double freeSize) {
            // The out values are set to 0 first so they are defined on the early return.
            totalSize = 0;
            freeSize = 0;
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }
            return _client.GetNcFsInfo(filename, out totalSize, out freeSize);
        }


        // чтение данных из файла и из окружения NC:
        
        // работа с файлом -- открывает файл для чтения с сервера и возвращает дескриптор
        public override ErrorCodes OpenFileForReading(string fileName, out int handle, out int size) {
            // Handle and size are 0 when the manager has no client.
            handle = 0;
            size = 0;

            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.OpenFileForReading(fileName, out handle, out size);
        }


        // отсылка запроса на чтение блока данных на сервер
        public override ErrorCodes ReadFile(string fileName, int handle, int startPos, int count, int data_offset, ref byte[] data, out int received_count) {
            // On a missing client nothing is read and the count received is 0.
            received_count = 0;

            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.ReadFile(fileName, handle, startPos, count, data_offset, ref data, out received_count);
        }


        // конец чтения файла с сервера:
        public override ErrorCodes EndFileReading(string fileName, int handle) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.EndFileReading(fileName, handle);
        }


        // запись в NC:
        
        // открытие файла для записи, размер передается серверу
        public override ErrorCodes OpenFileForWriting(string fileName, out int handle, int size) {
            handle = 0;

            if (_client == null) {
                return ErrorCodes.NullPointer;
            }
            return _client.OpenFileForWriting(fileName, out handle, size);
        }

        // отсылка команды записи блока данных в открытый файл:
        public override ErrorCodes WriteFile(string fileName, int handle, int startPos, int count, int data_offset, byte[] data, out int saved_count) {
            saved_count = 0;

            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.WriteFile(fileName, handle, startPos, count, data_offset, data, out saved_count);
        }


        // закрытие файла на запись с сервера:
        public override ErrorCodes EndFileWriting(string fileName, int handle) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.EndFileWriting(fileName, handle);
        }


        // запись напрямую в NC, которая идет без контроля NC_файловой системы:
        // вначале открывает файл на запись с сервера:
        public override ErrorCodes OpenFileForWritingDirect(string fileName, out ulong handle, int size) {
            handle = 0;

            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.OpenFileForWritingDirect(fileName, out handle, size);
        }


        // отсылка команды записи блока данных в открытый файл напрямую:
        public override ErrorCodes WriteFileDirect(ulong handle, int startPos, int count, int data_offset, byte[] data, out int saved_count) {
            saved_count = 0;

            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.WriteFileDirect(handle, startPos, count, data_offset, data, out saved_count);
        }


        // закрывает открытый на запись NC-файл:
        public override ErrorCodes EndFileWritingDirect(ulong handle) {
            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.EndFileWritingDirect(handle);
        }


        // получение числа сообщений и числа свободных сообщений в очереди
        public override ErrorCodes GetFileMessagesInfo(out int count, out int free_count) {
            count = 0;
            free_count = 0;

            if (_client == null) {
                return ErrorCodes.NullPointer;
            }

            return _client.GetFileMessagesInfo(out count, out free_count);
        }

    }
}
