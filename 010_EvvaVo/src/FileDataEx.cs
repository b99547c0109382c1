/*
 * Flattens a file tree into a list of FileDataEx entries, each pairing a controller path
 * ('/'-separated) with a PC path ('\'-separated) under one name and a directory flag. The NC
 * variant walks an in-memory FileData tree, while the PC variant scans the local file system with
 * System.IO. Both add a node before its contents and recurse through the same entry point. Child
 * entries derive both paths from their parent's, so the root's two paths decide where the whole
 * list maps to. A failure or exception ends the walk with GenericError, and the list then holds
 * only the entries added so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EvvaVo
{
    //============================================================================================
    public class FileDataEx
    {
        protected string _short_filename;
        protected string _nc_path;
        protected string _pc_path;
        protected bool _is_dir;

        //------------------------------------------------------------------------------------
        public string ShortFileName
        {
            get { return _short_filename; }
        }

        //------------------------------------------------------------------------------------
        public string NcPath
        {
            get { return _nc_path; }
        }

        //------------------------------------------------------------------------------------
        public string PcPath
        {
            get { return _pc_path; }
        }

        //------------------------------------------------------------------------------------
        public bool IsDirectory
        {
            get { return _is_dir; }
        }

        //------------------------------------------------------------------------------------
        public FileDataEx(FileDataEx parent, string short_filename, bool is_dir)
        {
            this._is_dir = is_dir;
            this._short_filename = short_filename;
            this._nc_path = parent.NcPath + "/" + short_filename;
            this._pc_path = parent.PcPath + @"\" + short_filename;
        }

        //------------------------------------------------------------------------------------
        public FileDataEx(string short_filename, string nc_path, string pc_path, bool is_dir)
        {
            this._is_dir = is_dir;
            this._short_filename = short_filename;
            this._nc_path = nc_path;
            this._pc_path = pc_path;
        }

        //------------------------------------------------------------------------------------
        public static ErrorCodes GetFullNcFileDataList(FileData fileData, string pc_folder_path, 
            out AbstractTypedList<FileDataEx> dataList)
        {
            return GetFullNcFileDataList(fileData, pc_folder_path, out dataList, /*incl_root=*/true);
        }

        //------------------------------------------------------------------------------------
        public static ErrorCodes GetFullNcFileDataList(FileData fileData, string pc_folder_path, 
            out AbstractTypedList<FileDataEx> dataList, bool incl_root)
        {
            dataList = null;
            if (fileData == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                // The root is always marked as a directory, takes its controller path from
                // fileData and its PC path from the caller, and seeds the paths of all entries
                // below it.
                FileDataEx fdl = new FileDataEx(/*short_filename=*/fileData.ShortFileName,
                    fileData.FileName, pc_folder_path, /*is_dir=*/true);  // Root noch anlegen.
                dataList = new AbstractTypedList<FileDataEx>();
                return FileDataEx.AddNcFileDataToList(fdl, fileData, incl_root, dataList);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
        }

        //------------------------------------------------------------------------------------
        public static ErrorCodes AddNcFileDataToList(FileDataEx fdl, FileData fileData,
            bool inclusive, AbstractTypedList<FileDataEx> dataList)
        {
            if (fdl == null || fileData == null || dataList == null)
            {
                return ErrorCodes.GenericError;
            }
            ErrorCodes err = ErrorCodes.NoError;
            try
            {
                // With inclusive false only this node is left out; its children are still listed.
                if (inclusive)
                {
                    dataList.Add(fdl); // Root zur Liste hinzufügen.
                }

                // FileData.IsDirectory needs an exact Directory type and a child list, so a
                // directory node without a list is treated as a leaf and nothing below it is
                // listed.
                if (!fileData.IsDirectory)
                {
                    return ErrorCodes.NoError;
                }

                if (fileData.ChildFileDataList == null || fileData.ChildFileDataList.Count <= 0)
                {
                    return ErrorCodes.NoError;
                }
                foreach (FileData fd in fileData.ChildFileDataList)
                {
                    // The child's flag and the recursion both follow IsDirectory. Directories
                    // recurse with inclusive true and appear before their contents, while files
                    // are added directly.
                    FileDataEx fdlNew = new FileDataEx(/*parent*/fdl, fd.ShortFileName, fd.IsDirectory);

                    if (fd.IsDirectory)
                    {
                        err = FileDataEx.AddNcFileDataToList(fdlNew, fd, /*inclusive*/true, dataList);
                        if (err != ErrorCodes.NoError)
                        {
                            return err;
                        }
                    }
                    else
                    {
                        dataList.Add(fdlNew);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        //------------------------------------------------------------------------------------
        public static ErrorCodes GetFullPcFileDataList(FileData fileData, string pc_dir_filename,
            out AbstractTypedList<FileDataEx> dataList)
        {
            return GetFullPcFileDataList(fileData, pc_dir_filename, out dataList, /*incl_root=*/true);
        }

        //------------------------------------------------------------------------------------
        public static ErrorCodes GetFullPcFileDataList(FileData fileData, string pc_dir_filename,
            out AbstractTypedList<FileDataEx> dataList, bool incl_root)
        {
            dataList = null;
            if (fileData == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                string dir, file;
                // A failed split of the PC path returns before any list exists, so dataList stays
                // null.
                if (!TextUtilites.GetPcDirAndFileName(pc_dir_filename, out dir, out file))
                {
                    return ErrorCodes.GenericError;
                }

                // The PC file or folder name is appended to the controller path, and the root is
                // marked as a directory unless the PC path names an existing file.
                FileDataEx fdl = new FileDataEx(/*short_filename=*/fileData.ShortFileName + "/" + file,
                    fileData.FileName + "/" + file, pc_dir_filename, /*is_dir=*/!System.IO.File.Exists(pc_dir_filename));  // Root noch anlegen.
                // With FileName /NC/prog and the split name job, the root's controller path
                // becomes /NC/prog/job.
                dataList = new AbstractTypedList<FileDataEx>();

                return FileDataEx.AddPcFileDataToList(fdl, incl_root, dataList);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
        }

        //------------------------------------------------------------------------------------
        public static ErrorCodes AddPcFileDataToList(FileDataEx fdl, bool inclusive, AbstractTypedList<FileDataEx> dataList)
        {
            if (fdl == null || dataList == null)
            {
                return ErrorCodes.GenericError;
            }
            ErrorCodes err = ErrorCodes.NoError;
            FileDataEx fdlNew = null;
            System.IO.FileAttributes attribs = System.IO.FileAttributes.Normal;
            string[] paths = null;
            try
            {
                //------------------------------------------
                if (inclusive)
                {
                    dataList.Add(fdl); // Root zur Liste hinzufügen.
                }
                //------------------------------------------
                if (!fdl.IsDirectory)
                {
                    return ErrorCodes.NoError;
                }
                //------------------------------------------
                // FILES
                // The returned strings are fully qualified, i.e. they include the directory path.
                paths = System.IO.Directory.GetFiles(fdl.PcPath);
                // Files are added before any subdirectory, so in the result each directory's files
                // come before its subfolders and their contents.
                if (paths.Length > 0)
                {
                    foreach (string fullpath in paths)
                    {
                        string dir, file;
                        if (!TextUtilites.GetPcDirAndFileName(fullpath, out dir, out file))
                        {

                            return ErrorCodes.GenericError;
                        }

                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(fullpath);
                        attribs = fileInfo.Attributes;
                        // Entries flagged System, Device, Temporary, Offline or Encrypted are
                        // skipped silently. Only the name part from GetPcDirAndFileName is used;
                        // the full path is rebuilt from the parent.
                        if (!attribs.HasFlag(System.IO.FileAttributes.System) &&
                            !attribs.HasFlag(System.IO.FileAttributes.Device) &&
                            !attribs.HasFlag(System.IO.FileAttributes.Temporary) &&
                            !attribs.HasFlag(System.IO.FileAttributes.Offline) &&
                            !attribs.HasFlag(System.IO.FileAttributes.Encrypted) &&
                            !attribs.HasFlag(System.IO.FileAttributes.Directory))
                        {
                            fdlNew = new FileDataEx(/*parent*/fdl, file, false);
                            dataList.Add(fdlNew);
                        }
                    }
                }

                //------------------------------------------
                // DIRECTORIES
                // The returned strings are fully qualified, i.e. they include the directory path.
                paths = System.IO.Directory.GetDirectories(fdl.PcPath);
                // A level without subdirectories ends with success.
                if (paths.Length == 0)
                {
                    return ErrorCodes.NoError;
                }
                foreach (string fullpath in paths)
                {
                    string dir, file;
                    if (!TextUtilites.GetPcDirAndFileName(fullpath, out dir, out file))
                    {
                        return ErrorCodes.GenericError;
                    }

                    // FileInfo is also built for a directory path; its Attributes describe the
                    // directory, and the Directory bit becomes the new entry's flag.
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(fullpath);
                    attribs = fileInfo.Attributes;
                    if (!attribs.HasFlag(System.IO.FileAttributes.System) &&
                        !attribs.HasFlag(System.IO.FileAttributes.Device) &&
                        !attribs.HasFlag(System.IO.FileAttributes.Temporary) &&
                        !attribs.HasFlag(System.IO.FileAttributes.Offline) &&
                        !attribs.HasFlag(System.IO.FileAttributes.Encrypted))
                    {
                        fdlNew = new FileDataEx(/*parent*/fdl, file, attribs.HasFlag(System.IO.FileAttributes.Directory));

                        // Each accepted subdirectory is added and scanned recursively, and the
                        // first failing subtree ends the whole walk.
                        err = FileDataEx.AddPcFileDataToList(fdlNew, /*inclusive*/true, dataList);
                        if (err != ErrorCodes.NoError)
                        {
                            return err;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // I/O errors such as a vanished folder or denied access arrive here as exceptions,
                // are logged and become GenericError.
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
    }

    //--------------------------------------------------------------------------------------
    public class FileExComparer : IComparer
    {
        protected string _short_filename;

        protected bool _is_dir;

        //------------------------------------------------------------------------------
        public int Compare(object x, object y)
        {
            // Expects both arguments to be FileDataEx. Directories sort before files, and within
            // the same kind names compare case-insensitively. Example: comparing folder Z with
            // file a.txt gives -1.
            FileDataEx fdX = x as FileDataEx;
            FileDataEx fdY = y as FileDataEx;

            if (fdX.IsDirectory == fdY.IsDirectory)
            {
                return new CaseInsensitiveComparer().Compare(fdX.ShortFileName, fdY.ShortFileName);
            }
            else
            {
                if (fdX.IsDirectory)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }
    }
}
