/*
 * Copies a file from the NC side to a PC path and asks the user before an existing PC file is
 * overwritten. The three-argument overload opens a FileCopy session around the four-argument one
 * and ends it once that returns. Callers that already hold a session pass its Guid directly.
 */
using EvvaVo;
using System;
using System.IO;
using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    public static class NcFileOperations
    {
        public static ErrorCodes CopyFileToPc(AbstractServer server, string ncFile, string pcFile)
        {
            Guid guid = server.StartOfSession(SessionReasons.FileCopy);

            ErrorCodes err = CopyFileToPc(server, ncFile, pcFile, guid);

            server.EndOfSession(guid);

            return err;
        }

        public static ErrorCodes CopyFileToPc(AbstractServer server, string ncFile, string pcFile, Guid sessionGuid)
        {
            // check
            if (File.Exists(pcFile))
            {
                DialogResult res = PCNCMessageBox.Show(
                    "Файл '" + pcFile + "' существует!\nПерезаписать?",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Exclamation);
                // Declining the overwrite returns NoError without copying anything.
                if (res != DialogResult.Yes)
                    return ErrorCodes.NoError;
            }
            // create and copy
            return server.FileManager.CopyNcFileToPc(ncFile, pcFile, sessionGuid);
        }
    }
}
