using System;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// One settings file of the controller held in an all-settings package: its kind, file name,
    /// description, contents and whether the contents match the controller.
    /// </summary>
    public class NativeFileData
    {
        public NativeFileNames kind = NativeFileNames.Null;
        public String filename = "";
        public String file_descr = "";
        public Byte[] data = null;
        public Boolean sync = false;
    }
}
