using System;

namespace EvvaVo
{
    /// <summary>
    /// Works with the file system of the NC kernel.
    /// </summary>
    public interface INcFileManager
    {
        // Можно ли изменять файл/директорию с заданным именем
        // strNcFilename - Имя файла
        // isDirectory - директория или файл следует передавать в переменной
        // canBeChanged - результат true/false
        ErrorCodes CanNcFileOrDirChanged(string strNcFilename, bool isDirectory, out bool canBeChanged);

        // Используется ли Nc Kernel файл/директория с заданным именем. 
        //	true - директория(файл) используется, нельзя менять, сборщик мусора не тронет файл, новое имя не будет выдано кодом GetNewEPossibleFile
        //	false - не используется
        // параметр - имя файла, имя директории
        // результат – true или false
        ErrorCodes IsNcFileOrDirInUse(string strNcFilename, bool isDirectory, out bool isInUse);

        // Получить ссылку на корневую директорию
        ErrorCodes GetNcRootDirectory(out FileData dir);

        /// <summary>
        /// Lists the files under the given path.
        /// </summary>
        ErrorCodes GetNcFileDataList(string strNcFilename, out FileDataList DataList);

        /// <summary>
        /// The parent is a full path, while the new name is a short name.
        /// </summary>
        ErrorCodes CreateNcDirectory(string parentFullNcDirName, string shortNewNcDirName);

        ErrorCodes FindNcDirectory(string fullNcDirName, out FileData dir);

        /// <summary>
        /// A directory that is in use cannot be changed, so check IsNcFileOrDirInUse first.
        /// </summary>
        ErrorCodes RemoveNcDirectory(string fullNcDirName);

        ErrorCodes CreateNcFile(string parentFullNcDirName, string shortNewNcFileName);

        /// <summary>
        /// Writes the content inside the given session.
        /// </summary>
        ErrorCodes WriteNcFile(string fullNcFileName, string content, Guid sessionGuid);

        ErrorCodes FindNcFile(string fullNcFileName, out FileData file);

        /// <summary>
        /// Returns both the content as a string and the raw bytes; the token allows the read to be
        /// cancelled.
        /// </summary>
        ErrorCodes ReadNcFile(string fullNcFileName,	out string content,
														out byte[] data,
														Guid sessionGuid,
														System.Threading.CancellationToken ct);

        /// <summary>
        /// A file the kernel is using is protected from change.
        /// </summary>
        ErrorCodes RemoveNcFile(string fullNcFileName);

        /// <summary>
        /// Sets a new file type on the file.
        /// </summary>
        ErrorCodes ChangeNcFileType(string fullNcFileName, FileTypes newType);

        /// <summary>
        /// incCounter picks whether the usage count goes up or down.
        /// </summary>
        ErrorCodes UseNcFile(string fullNcFileName, bool incCounter);
        /// <summary>
        /// Total and free space of the file system that holds the given file.
        /// </summary>
        ErrorCodes GetNcFsInfo(string filename, out double totalSize, out double freeSize);

        /// <summary>
        /// Number of file messages, and how many are free.
        /// </summary>
        ErrorCodes GetFileMessagesInfo(out int count, out int free_count);

        /// <summary>
        /// Checks whether the name exists, as a file or as a directory.
        /// </summary>
        bool ContainsFile(String filename);
        bool ContainsDirectory(String filename);
    }
}
