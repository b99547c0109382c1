using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Пакет настроек ЧПУ: собственные файлы ядра с настройками станка (машинные параметры,
    /// таблицы, переменные, ПЛК и т.д.) читаются из ЧПУ, пишутся в ЧПУ и хранятся в файле
    /// *.allsetbin - архиве tar, где каждый файл назван по своему виду (NativeFileNames).
    /// </summary>
    public class BatchSettingsControl : BaseUserControl
    {
        public event ExpImpStateChangedEvent StateChanged;

        private DataGridView _grid = new DataGridView();
        /// <summary>
        /// Keyed by kind, so there is one entry per kind, and a later value for a kind replaces the
        /// earlier one. Sorting keeps the grid rows and archive entries in enum order.
        /// </summary>
        private SortedDictionary<NativeFileNames, byte[]> _files = new SortedDictionary<NativeFileNames, byte[]>();
        private ExpImpState _state = ExpImpState.Empty;

        public BatchSettingsControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("Kind", "Настройки");
            _grid.Columns.Add("Size", "Размер, байт");
            Controls.Add(_grid);
        }

        /// <summary>
        /// Виды файлов с настройками станка; журналы, измерения, циклы и файлы программ не входят.
        /// </summary>
        private static bool IsSettingsFile(NativeFileNames nfn)
        {
            // Null names no file. The other listed kinds hold logs, measurements, cycles or
            // programs rather than settings.
            switch (nfn)
            {
                case NativeFileNames.Null:
                case NativeFileNames.MeasurementFile:
                case NativeFileNames.NcCyclesFile:
                case NativeFileNames.NcCyclesBackupFile:
                case NativeFileNames.NcFileSystemRealFile:
                case NativeFileNames.NcFileSystemRealBackupFile:
                case NativeFileNames.DebugLogFile_C:
                    return false;
                default:
                    return true;
            }
        }

        public void LoadFromNC()
        {
            SetState(ExpImpState.Progress);
            // The set is cleared first so that kinds the NC no longer returns do not remain from
            // an earlier load or file.
            _files.Clear();
            foreach (NativeFileNames nfn in Enum.GetValues(typeof(NativeFileNames)))
            {
                string name;
                byte[] data;
                // A kind is silently skipped when its name lookup or its read fails, or when the
                // data is null. Trailing NULs are trimmed from the returned name before it is used
                // as a file name.
                if (IsSettingsFile(nfn) && SpecFilesHandler.GetNativeFileName(_Server, nfn, out name) == ErrorCodes.NoError
                    && SpecFilesHandler.ReadNativeFile(_Server, name.TrimEnd('\0'), out data) == ErrorCodes.NoError && data != null)
                    _files[nfn] = data;
            }
            Fill();
            // Failed reads are not reported. The state is Empty only when nothing at all was read.
            SetState(_files.Count > 0 ? ExpImpState.Sync : ExpImpState.Empty);
        }

        public void SendToNC()
        {
            SetState(ExpImpState.Progress);
            List<string> failed = new List<string>();
            // Each file is written on its own, so one failure does not stop the rest. Failures are
            // collected for a single message.
            foreach (KeyValuePair<NativeFileNames, byte[]> f in _files)
            {
                string name;
                if (SpecFilesHandler.GetNativeFileName(_Server, f.Key, out name) != ErrorCodes.NoError
                    || SpecFilesHandler.WriteNativeFile(_Server, name.TrimEnd('\0'), f.Value, false) != ErrorCodes.NoError)
                    failed.Add(KindName(f.Key));
            }
            if (failed.Count > 0)
                PCNCMessageBox.Show("Не удалось отправить в ЧПУ:\n" + string.Join("\n", failed.ToArray()), MessageBoxButtons.OK, MessageBoxIcon.Error);
            // Any failure leaves the state at Edit, so the set stays marked as not matching the
            // NC.
            SetState(failed.Count > 0 ? ExpImpState.Edit : ExpImpState.Sync);
        }

        public void SaveFile(string fileName)
        {
            // Entries are written through a temporary directory because the tar writer takes file
            // paths.
            string temp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(temp);
            try
            {
                using (FileStream fs = File.Create(fileName))
                using (TarWriter tar = new TarWriter(fs))
                {
                    foreach (KeyValuePair<NativeFileNames, byte[]> f in _files)
                    {
                        // The entry name is the enum member name, and LoadFile parses it back.
                        // Renaming a member makes older archives skip that kind.
                        string path = Path.Combine(temp, f.Key.ToString());
                        File.WriteAllBytes(path, f.Value);
                        tar.Write(path, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                PCNCMessageBox.Show("Не удалось сохранить файл настроек", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // The temporary directory is removed on both success and failure.
                Directory.Delete(temp, true);
            }
        }

        public void LoadFile(string fileName)
        {
            string temp = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(temp);
            try
            {
                using (FileStream fs = File.OpenRead(fileName))
                    new TarReader(fs).ReadToEnd(temp);
                // The set is cleared only after extraction, so an archive that cannot be opened or
                // read leaves the previous set.
                _files.Clear();
                foreach (string path in Directory.GetFiles(temp))
                {
                    NativeFileNames nfn;
                    // Unknown names and non-settings kinds are skipped. Enum.TryParse is
                    // case-sensitive and also accepts numeric names.
                    if (Enum.TryParse(Path.GetFileName(path), out nfn) && IsSettingsFile(nfn))
                        _files[nfn] = File.ReadAllBytes(path);
                }
                Fill();
                // The state is Edit because the loaded data has not yet been sent to the NC.
                SetState(_files.Count > 0 ? ExpImpState.Edit : ExpImpState.Empty);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                PCNCMessageBox.Show("Не удалось загрузить файл настроек", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Directory.Delete(temp, true);
            }
        }

        public override void SendKeysToControl(string keys)
        {
            // SendKeys delivers keys to the focused control, so the grid is focused first.
            _grid.Focus();
            SendKeys.Send(keys);
        }

        private static string KindName(NativeFileNames nfn)
        {
            // The converter gives the display name of the kind, used both in the grid and in the
            // failure list.
            return new EnumTypeConverter(typeof(NativeFileNames)).ConvertToString(nfn);
        }

        private void Fill()
        {
            _grid.Rows.Clear();
            foreach (KeyValuePair<NativeFileNames, byte[]> f in _files)
                _grid.Rows.Add(KindName(f.Key), f.Value.Length);
        }

        private void SetState(ExpImpState state)
        {
            _state = state;
            // The event is raised on every state change, including Progress before a long
            // operation.
            if (StateChanged != null)
                StateChanged(this, new ExpImpStateChangedArgs(state));
        }
    }
}
