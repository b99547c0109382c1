/*
 * Locates the application and program folders and reads and writes text and binary files,
 * reporting failure as false instead of throwing. Text readers go from a short name through a full
 * path to raw bytes, then to a string built by TextUtilites.GetAsciiString, and optionally to
 * lines. Binary helpers write whole byte arrays or marshaled structs and read them back. The
 * struct variants go through MarshalHelper and treat any nonzero result from it as failure.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EvvaVo;

namespace WinNcTestApp
{
    public sealed class LabFileUtilities
    {
        /////////////////////////////////////////////////
        // File help

        public static bool GetProgDir(out string strProgDir)
        {
            strProgDir = "";
            if (!GetAppDir(out strProgDir))
            {
                return false;
            }
            // The subfolder name is appended with a backslash. When the folder does not exist the
            // method returns false, but strProgDir still holds the built path.
            strProgDir += "\\УП";//с русским текстом
            if (!Directory.Exists(strProgDir))
            {
                return false;
            }
            return true;
        }

        public static bool GetAppDir(out string strDir)
        {
            strDir = "";
            string fileName = "";
            // Only the directory is passed on; the file name out value is discarded.
            return TextUtilites.GetAppFileName(out strDir,out fileName);
        }

        public static bool ReadTextBinFile(string shortFileName,out string text)
        {
            text = "";
            string fullFileName = "";
            if (!TextUtilites.GetFullBinFileName(shortFileName, out fullFileName))
            {
                return false;
            }
            return ReadTextAsciiFile(fullFileName, out text);
        }

        public static bool ReadTextAsciiFile(string fullFileName, out string text)
        {
            text = "";
            try
            {
                // A missing file returns false without an exception and leaves text empty.
                if (!File.Exists(fullFileName))
                {
                    return false;
                }
                byte[] data = File.ReadAllBytes(fullFileName);
                text = TextUtilites.GetAsciiString(data);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool ReadTextAsciiLines(string fullFileName, out List<string> lineList)
        {
            lineList = null;
            string text = "";
            try
            {
                if (!ReadTextAsciiFile(fullFileName, out text))
                {
                    return false;
                }
                lineList = new List<string>();
                // Splitting on line feed and then stripping any carriage return handles both LF
                // and CRLF files. A text ending in a newline gives a final empty entry: a CRLF b
                // CRLF becomes a, b and an empty string.
                string[] array = text.Split('\n');
                if (array.Length == 0)
                {
                    return false;
                }
                foreach (string str in array)
                {
                    string res = str.Replace("\r\n", "");
                    res = res.Replace("\n", "");
                    res = res.Replace("\r", "");
                    lineList.Add(res);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }


        public static bool WriteDataToBinFile(string filename, ref byte[] data)
        {
            try
            {
                // FileMode.Create replaces or truncates an existing file, and FileShare.None keeps
                // other opens out until the stream is disposed.
                using (Stream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    fs.Write(data, 0, data.Length);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool WriteStructToBinFile(string filename, object obj)
        {
            try
            {
                // The buffer is sized from the marshaled size of obj, so the file holds exactly
                // its unmanaged layout.
                int size = Marshal.SizeOf(obj);
                byte[] data = new byte[size];
                if (MarshalHelper.StructToByteArray(obj, ref data, 0) != 0)
                {
                    return false;
                }
                if (!WriteDataToBinFile(filename, ref data))
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static bool ReadDataFromBinFile(string filename, out byte[] data)
        {
            data = null;
            try
            {
                using (Stream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    // An empty file counts as success with data left null, so callers must check
                    // for null before use.
                    if (fs.Length == 0)
                    {
                        return true;
                    }
                    data = new byte[fs.Length];
                    fs.Read(data, 0, (int)fs.Length);
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the whole file, then MarshalHelper fills structure from offset 0. A read failure
        /// or a nonzero marshal result returns false.
        /// </summary>
        public static bool ReadStructFromBinFile<T>(string filename, ref T structure)
        {
            byte[] data = null;
            try
            {
                if (!ReadDataFromBinFile(filename, out data))
                {
                    return false;
                }
                if (MarshalHelper.ByteArrayToStruct(ref data, 0, ref structure) != 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
