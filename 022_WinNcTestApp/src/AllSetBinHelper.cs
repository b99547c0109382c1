/*
 * Builds and reads one binary package that holds many controller settings files, and keeps the
 * list of files it holds. Callers fill the list with AddFile or LoadAllSetBin, query it by kind or
 * by name, then call RecreateAllData to turn it into the bytes exposed by Data. The list and the
 * package bytes are kept apart: editing the list leaves Data as it was until RecreateAllData runs
 * again. LoadAllSetBin replaces both only when it returns NoError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Package of all controller settings files (*.allsetbin). The package is a signature, the
    /// total length of the package, the file count and then, per file, its kind, name and contents;
    /// strings are UTF-8 with a length prefix.
    /// </summary>
    public class AllSetBinHelper
    {
        /// <summary>
        /// BinaryWriter writes this as a one-byte length prefix plus 9 UTF-8 bytes, and
        /// LoadAllSetBin rejects any package whose first string differs.
        /// </summary>
        protected const String Signature = "ALLSETBIN";
        protected const Int32 Version = 1;

        protected List<NativeFileData> _files = new List<NativeFileData>();
        /// <summary>
        /// Stays null until RecreateAllData succeeds or a package is loaded; Clear sets it back to
        /// null.
        /// </summary>
        protected Byte[] _data = null;

        public List<NativeFileData> Files
        {
            get { return _files; }
        }

        public Int32 FilesCount
        {
            get { return _files.Count; }
        }

        /// <summary>
        /// The package built by the last RecreateAllData or LoadAllSetBin.
        /// </summary>
        public Byte[] Data
        {
            get { return _data; }
        }

        /// <summary>
        /// Counts the held files, not the package bytes, so it can be true while Data is still
        /// null.
        /// </summary>
        public Boolean HasData
        {
            get { return _files.Count > 0; }
        }

        /// <summary>
        /// Empty list gives false here, whereas AreFilesSync gives true for a kind with no files,
        /// because TrueForAll on an empty list is true.
        /// </summary>
        public Boolean AreAllFilesSync
        {
            get { return _files.Count > 0 && _files.TrueForAll(f => f.sync); }
        }

        /// <summary>
        /// Kinds that belong to the settings of a machine; logs, measurements, backups and the
        /// file system image are left out.
        /// </summary>
        public Boolean IsHandledNativeFile(NativeFileNames nfn)
        {
            switch (nfn)
            {
                case NativeFileNames.Null:
                case NativeFileNames.MeasurementFile:
                case NativeFileNames.NcCyclesBackupFile:
                case NativeFileNames.NcFileSystemRealFile:
                case NativeFileNames.NcFileSystemRealBackupFile:
                case NativeFileNames.DebugLogFile_C:
                    return false;
                default:
                    // A value cast from a number that the enum does not define, such as a kind
                    // read from a package, falls here and is rejected.
                    return Enum.IsDefined(typeof(NativeFileNames), nfn);
            }
        }

        /// <summary>
        /// Kinds read from the controller when the package is filled from it.
        /// </summary>
        public Boolean IsLoadedNativeFile(NativeFileNames nfn)
        {
            return IsHandledNativeFile(nfn);
        }

        public void Clear()
        {
            _files.Clear();
            _data = null;
        }

        public void ClearSync()
        {
            _files.ForEach(f => f.sync = false);
        }

        public void AddFile(NativeFileData nfd)
        {
            // Null is ignored, but duplicates are kept; FindFile then returns the first match in
            // insertion order.
            if (nfd != null)
                _files.Add(nfd);
        }

        public void RemoveFile(NativeFileData nfd)
        {
            _files.Remove(nfd);
        }

        public void RemoveFiles(NativeFileNames nfn)
        {
            _files.RemoveAll(f => f.kind == nfn);
        }

        public NativeFileData GetFileAt(Int32 index)
        {
            // An index out of range gives null rather than an exception.
            if (index < 0 || index >= _files.Count)
                return null;
            return _files[index];
        }

        public NativeFileData FindFile(NativeFileNames nfn)
        {
            return _files.Find(f => f.kind == nfn);
        }

        public NativeFileData FindFile(String filename)
        {
            // Names match without regard to case, so "A.bin" finds "a.bin".
            return _files.Find(f => String.Compare(f.filename, filename, StringComparison.OrdinalIgnoreCase) == 0);
        }

        public List<NativeFileData> FindFiles(NativeFileNames nfn)
        {
            return _files.FindAll(f => f.kind == nfn);
        }

        public Int32 GetFilesCount(NativeFileNames nfn)
        {
            return FindFiles(nfn).Count;
        }

        public Int32 GetFilesSize(NativeFileNames nfn)
        {
            Int32 size = 0;
            foreach (NativeFileData f in FindFiles(nfn))
            {
                if (f.data != null)
                    size += f.data.Length;
            }
            return size;
        }

        public String GetFileNames(NativeFileNames nfn)
        {
            return String.Join(", ", FindFiles(nfn).ConvertAll(f => f.filename).ToArray());
        }

        public Boolean AreFilesSync(NativeFileNames nfn)
        {
            return FindFiles(nfn).TrueForAll(f => f.sync);
        }

        /// <summary>
        /// Builds the package from the files held.
        /// </summary>
        public ErrorCodes RecreateAllData()
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                using (BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8))
                {
                    // The header order must mirror the reads in LoadAllSetBin; the Int64 zero
                    // reserves eight bytes that are patched below once the total length is known.
                    bw.Write(Signature);
                    bw.Write(Version);
                    bw.Write((Int64)0);
                    bw.Write(_files.Count);
                    foreach (NativeFileData f in _files)
                    {
                        bw.Write((UInt32)f.kind);
                        bw.Write(f.filename ?? "");
                        // Null contents are written with length zero, so after a reload that file
                        // holds an empty array rather than null.
                        Byte[] data = f.data ?? new Byte[0];
                        bw.Write(data.Length);
                        bw.Write(data);
                    }
                    bw.Flush();
                    // The length field follows the signature and the version.
                    ms.Position = Encoding.UTF8.GetByteCount(Signature) + 1 + sizeof(Int32);
                    bw.Write(ms.Length);
                    bw.Flush();
                    _data = ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                // On failure _data keeps the package built before.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads a package. When the length written in the package differs from the file length,
        /// the load fails with FsSizeError unless force is set; the files read are then marked not
        /// synchronized with the controller.
        /// </summary>
        public Tuple<ErrorCodes, String> LoadAllSetBin(String filename, Boolean force)
        {
            // Files are collected in a local list, so an early return leaves the held files and
            // Data untouched.
            List<NativeFileData> files = new List<NativeFileData>();
            Byte[] bytes = null;
            try
            {
                bytes = File.ReadAllBytes(filename);
                using (BinaryReader br = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
                {
                    // Because of short-circuiting, the version is read only when the signature
                    // matches.
                    if (br.ReadString() != Signature || br.ReadInt32() != Version)
                        return Tuple.Create(ErrorCodes.FsVersionError, "Файл " + filename + " не является файлом всех настроек");

                    Int64 length = br.ReadInt64();
                    if (length != bytes.Length && !force)
                        return Tuple.Create(ErrorCodes.FsSizeError, "Размер файла " + bytes.Length.ToString() + " не совпадает с записанным в нём " + length.ToString());

                    Int32 count = br.ReadInt32();
                    for (Int32 i = 0; i < count; i++)
                    {
                        NativeFileData f = new NativeFileData();
                        // The kind is cast exactly as read, so it may be a value the enum does not
                        // define.
                        f.kind = (NativeFileNames)br.ReadUInt32();
                        f.file_descr = EnumUtilities.GetDescription(f.kind);
                        f.filename = br.ReadString();
                        f.data = br.ReadBytes(br.ReadInt32());
                        f.sync = false;
                        files.Add(f);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // Without force, any read failure, including a missing or unreadable file, gives
                // FsSizeError. With force, the files read before the failure are kept and the load
                // succeeds; only when none were read does it return FsFileError.
                if (!force)
                    return Tuple.Create(ErrorCodes.FsSizeError, "Файл " + filename + " прочитан не полностью");
                if (files.Count <= 0)
                    return Tuple.Create(ErrorCodes.FsFileError, "Не удалось прочитать файл " + filename);
            }

            _files = files;
            _data = bytes;
            return Tuple.Create(ErrorCodes.NoError, "");
        }
    }
}
