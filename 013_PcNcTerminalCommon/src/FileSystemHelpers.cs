using System;
using System.Collections.Generic;
using System.IO;
using EvvaVo;

namespace PcNcTerminalCommon
{
    public static class FileSystemHelpers
    {
        /// <summary>
        /// Determines whether a given dir (or internal structure) has all the attributes of another dir
        ///  It is possible that this dir has more directory structure inner then another dir.
        /// </summary>
        /// <param name="ancestorDirPath">Ancestor directory</param>
        /// <param name="dirPath">directory in question path</param>
        public static bool IsAncestorDirectory(string ancestorDirPath, string dirPath)
        {
            // Compares full paths, case-insensitively, on whole directory segments.
            var ancestor = Path.GetFullPath(ancestorDirPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var dir = Path.GetFullPath(dirPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return dir.Equals(ancestor, StringComparison.OrdinalIgnoreCase)
                || dir.StartsWith(ancestor + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        public static IEnumerable<string> GetDirectoryDescendants(string path)
        {
            // Lazy and depth-first: a directory's own files come before those of its
            // subdirectories. Directory errors surface while enumerating, not at the call.
            foreach (var index in Directory.GetFiles(path)) yield return index;
            foreach (var dir in Directory.GetDirectories(path))
                foreach (var file in GetDirectoryDescendants(dir)) yield return file;
        }

        public static bool IsFileAccessAllowedForUser(FileData fData)
        {
            if (fData == null)
                return false;

            // Only protected files and the cycles directory are gated; everything else is
            // allowed. Those need a level whose value is at most MachineDeveloper's. fData must be an
            // NcFileInfo, or the cast throws.
            if (((NcFileInfo)fData).Type.HasFlag(FileTypes.Protected) == false && fData.IsCyclesDirectory == false)
                return true;

            NcUserLevel curLevel = Singleton<ConnectionManager>.Instance.userManager.CurrentLevel;
            if ((int)curLevel <= (int)NcUserLevel.MachineDeveloper)
                return true;
            else
                return false;
        }
    }
}
