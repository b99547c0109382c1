/*
 * Clears the read-only attribute of an existing file. A missing path or a logged exception returns
 * false; an already writable file returns true without change.
 */
using System;
using System.IO;

namespace EvvaVo
{
    public static class FileUtils
    {
        public static bool ClearReadOnlyFileAttribute(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                FileAttributes attr = File.GetAttributes(path);
                if (attr.HasFlag(FileAttributes.ReadOnly))
                {
                    attr &= ~FileAttributes.ReadOnly;
                    File.SetAttributes(path, attr);
                }    
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
            return true;
        }
    }
}
