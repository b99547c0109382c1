/*
 * Moves a packet of controller settings files between the connected controller, one combined
 * settings file on the PC and a folder of separate files, showing each file kind's status in the
 * file panel and overall progress in the bar. Button clicks and context-menu picks start worker
 * threads (FromNc, ToNc, Unpack, ContextMenuFunc) after setting _progress. Those workers normally
 * finish by resetting _progress and calling UpdateState, which recomputes _state and enables or
 * disables the buttons. All file data lives in _helper, which the UI thread and the workers share.
 * Worker threads reach the UI through BeginInvoke in UpdateState, UpdateProgress and FuncNfn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public partial class LabExpImpControl : AbstractBaseControlLab
    {
        /// <summary>
        /// Класс свойств пунктов контекстного меню.
        /// </summary>
        public class ContMenuItemProp
        {
            /// <summary>
            /// Вид пункта контекстного меню.
            /// </summary>
            public ContMenuItemTypes        type;

            /// <summary>
            /// Вид файла NativeFile.
            /// </summary>
            public NativeFileNames          nfn;

            /// <summary>
            /// Контрол-владелец.
            /// </summary>
            public LabExpImpControl         control;

            /// <summary>
            /// Конструктор.
            /// </summary>
            /// <param name="control">Задает контрол-владелец.</param>
            /// <param name="type">Вид пункта контекстного меню.</param>
            /// <param name="nfn">Задает вид файла nativefile.</param>
            public ContMenuItemProp(LabExpImpControl control, ContMenuItemTypes type, NativeFileNames nfn)
            {
                // The owner reference lets the static ContextMenuThreadFunc, which receives only
                // this object, call back into the right control instance.
                this.control = control;
                this.type    = type;
                this.nfn     = nfn;
            }
        };

        /// <summary>
        /// Делегат для функции с параметром NativeFileNames.
        /// </summary>
        public delegate bool DlgNfn(NativeFileNames nfn);

        /// <summary>
        /// Делегат для функции обновления progress bar window ProgressBarWindow.
        /// </summary>
        public delegate void DlgUpdateProgress(uint number, uint count);

        /// <summary>
        /// Вид пункта контекстного меню.
        /// </summary>
        public enum ContMenuItemTypes
        {
            /// <summary>
            /// The numeric order of these values is never used: they are only compared in the
            /// switches of MustBeItemEnabled and ContextMenuFunc and stored in
            /// ContMenuItemProp.type.
            /// </summary>
            Info,               // информация.
            RemoveFromPacket,   // исключить из пакета.
            LoadFromPC,         // загрузить из ПC.
            LoadFromNC,         // загрузить из ЧПУ.
            SaveToPC            // сохранить на ПC.
        };

        /// <summary>
        /// Cостояние операции.
        /// </summary>
        protected ExpImpState           _state;

        /// <summary>
        /// Состояние процесса копирования.
        /// </summary>
        protected bool                  _progress;

        /// <summary>
        /// Признак соединения с контроллером.
        /// </summary>
        protected bool                  _connected;

        /// <summary>
        /// Каталог для записи/чтения файлов.
        /// </summary>
        protected String                _oper_dir;

        /// <summary>
        /// Объект для работы с файлами настроек.
        /// </summary>
        private AllSetBinHelper   _helper;

        /// <summary>
        /// Событие изменения состояния.
        /// </summary>
        public event ExpImpStateChangedEvent ExpImpStateChanged;

        /// <summary>
        /// Функция с параметром типа NativeFileNames.
        /// Если находимся извне базового потока, вызывает его через BeginInvoke.
        /// </summary>
        public void FuncNfn(DlgNfn dlg, NativeFileNames nfn)
        {
            // On a worker thread, such as the one running ContextMenuFunc, InvokeRequired is true.
            // BeginInvoke then queues dlg on the UI thread and returns at once, throwing away its
            // bool result, so the caller does not wait for any dialog the delegate opens.
            if (InvokeRequired)
            {
                BeginInvoke(dlg, nfn);
            }
            else
            {
                // On the UI thread the delegate runs synchronously, but its result is still
                // ignored.
                dlg(nfn);
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public LabExpImpControl()
        {
            // InitializeComponent must run first because it creates every child control that the
            // lines below touch.
            InitializeComponent();

            // A 0..100 range matches the whole-number percentage that InternalUpdateProgress
            // computes.
            progressBar_all.Minimum = 0;
            progressBar_all.Maximum = 100;

            _progress               = false;
            _connected              = false;
            // If the new helper reports no data, the first UpdateState resolves to Empty. Only
            // loading from a file is then enabled, and reading from the controller stays off
            // because _connected is false.
            _state                  = ExpImpState.Empty;
            _helper                 = new AllSetBinHelper();

            UpdateState();
            // Replaces the designer's fixed coordinates with the proportional layout computed from
            // the current client size.
            ReallocateControls();
        }

        /// <summary>
        /// Есть данные и они все синхронизированы.
        /// </summary>
        public bool IsSync
        {
            get
            {
                // Sync needs a live link, a server, a helper and at least one file. An empty
                // packet is therefore never reported as synchronized, even though nothing in it
                // differs from the controller.
                if (   !_connected 
                    || _Server == null
                    || _helper == null
                    || _helper.FilesCount <= 0)
                {
                    return false;
                }
                // Only when all of those hold do the helper's per-file sync flags decide. The
                // nfd.sync assignments in the read, write and load paths, and the ClearSync calls
                // on disconnect, feed this value.
                return _helper.AreAllFilesSync;
            }
        }

        /// <summary>
        /// Есть данные.
        /// </summary>
        public bool HasData
        {
            get
            {
                // Without a helper the control counts as empty, which sends InternalUpdateState to
                // Empty.
                if (_helper == null)
                {
                    return false;
                }
                return _helper.HasData;
            }
        }

        /// <summary>
        /// Позиционировать контролы при изменении размера.
        /// </summary>
        protected override void ReallocateControls()
        {
            // Lays out three bands: a 20-pixel status row (the label takes one fifth and the bar
            // the rest), a 20-pixel row of five buttons, and the file panel filling what remains.
            // At the designer size of 352x218, but_w is 70, so the buttons start at x 0, 70, 140
            // and 210. The unpack button covers 280..352, 72 wide, taking the rounding remainder.
            // The panel starts at y 40 and is 178 high.
            Int32 width  = ClientSize.Width;
            Int32 height = ClientSize.Height;
            Int32 line_h = 20;
            Int32 but_w  = width / 5;
            Int32 x      = 0;
            Int32 y      = 0;

            // Состояние.
            label_all.SetBounds(x, y, but_w, line_h);
            x += but_w;
            // width - x gives the bar all the remaining width, so rounding but_w down never leaves
            // a gap at the right edge.
            progressBar_all.SetBounds(x, y, width - x, line_h);

            y += line_h;
            x  = 0;

            // Операции.
            button_from_nc.SetBounds(x, y, but_w, line_h);
            x += but_w;
            button_to_nc.SetBounds(x, y, but_w, line_h);
            x += but_w;
            button_save.SetBounds(x, y, but_w, line_h);
            x += but_w;
            button_load.SetBounds(x, y, but_w, line_h);
            x += but_w;
            button_unpack.SetBounds(x, y, width - x, line_h);

            y += line_h;
            x  = 0;

            // Данные.
            labExpImpTail1.SetBounds(x, y, width, height - y);
        }

        /// <summary>
        /// Внутренняя инициализация контрола. Нужно переопределить.
        /// Возвращает признак успешного выполнения инициализации.
        /// </summary>
        protected override ErrorCodes InternalInitControl()
        {
            // Without a server, initialization reports GenericError and leaves _connected and the
            // buttons as they were.
            if (_Server == null)
            {
                return ErrorCodes.GenericError;
            }

            // IsSync and the button rules in InternalUpdateState read this cached flag. The click
            // handlers, the workers and MustBeItemEnabled query the server's state again
            // themselves.
            _connected = (_Server.ConnectState == ConnectStates.Connected);
            // When the link is down, ClearSync is called on the helper before UpdateState
            // recomputes the state.
            if (!_connected && _helper != null)
            {
                _helper.ClearSync();
            }

            UpdateState();

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Внутренняя обработка изменения состояния связи контрола. Нужно переопределить.
        /// </summary>
        protected override void InternalChangeConnectState(ConnectStates state)
        {
            // The state argument is not used. The server's current state is read instead, with the
            // same disconnect handling as InternalInitControl.
            if (_Server == null)
            {
                return;
            }

            _connected = (_Server.ConnectState == ConnectStates.Connected);
            if (!_connected && _helper != null)
            {
                _helper.ClearSync();
            }

            UpdateState();
        }

        /// <summary>
        /// Внутреняя деинициализация контрола. Нужно переопределить.
        /// </summary>
        protected override void InternalDestroyControl()
        {
            // Teardown clears the sync marks and forces _connected to false. The recomputed state
            // then cannot be Sync, and both controller buttons end up disabled in every remaining
            // state.
            if (_helper != null)
            {
                _helper.ClearSync();
            }
           _connected = false;
            UpdateState();
        }

        /// <summary>
        /// Обновить состояние.
        /// Если находимся извне базового потока, вызывает его через BeginInvoke.
        /// </summary>
        protected void UpdateState()
        {
            // Worker threads call this. Off the UI thread it queues InternalUpdateState through
            // BeginInvoke and returns at once, so the new state appears only after the UI thread
            // processes the queued call.
            if (InvokeRequired)
            {
                DlgVoid dlg = new DlgVoid(InternalUpdateState);
                BeginInvoke(dlg);
            }
            else
            {
                InternalUpdateState();
            }

        }

        /// <summary>
        /// Обновить состояние.
        /// Из базового потока.
        /// </summary>
        protected void InternalUpdateState()
        {
            // Priority order: an operation in progress wins, then Sync (data present and all
            // synchronized), then Empty (no data), and anything else is Edit. Example: _progress
            // false, HasData true and IsSync false gives Edit, while HasData false gives Empty
            // whatever IsSync says.
            if (_progress)
            {
                _state = ExpImpState.Progress;
            }
            else if (HasData && IsSync)
            {
                _state = ExpImpState.Sync;
            }
            else if (!HasData)
            {
                _state = ExpImpState.Empty;
            }
            else
            {
                _state = ExpImpState.Edit;
            }

            // The label text is the description attached to the ExpImpState value, so the wording
            // is set by the enum, not here.
            label_all.Text = EnumUtilities.GetDescription(_state);
            switch (_state)
            {
                // Empty: there is nothing to send, save or unpack, and reading from the controller
                // still depends on the link.
                case ExpImpState.Empty:
                    label_all.BackColor = Color.Gray;

                    button_from_nc.Enabled = _connected;
                    button_to_nc.Enabled = false;
                    button_load.Enabled = true;

                    button_save.Enabled = false;
                    button_unpack.Enabled = false;
                    break;

                // Progress turns every button off, so no button can start another operation while
                // _progress is set.
                case ExpImpState.Progress:
                    label_all.BackColor = Color.DarkRed;

                    button_from_nc.Enabled = false;
                    button_to_nc.Enabled = false;
                    button_load.Enabled = false;

                    button_save.Enabled = false;
                    button_unpack.Enabled = false;
                    break;

                // to_nc is enabled here without checking _connected. That matches the rules
                // because IsSync already returns false when the link is down.
                case ExpImpState.Sync:
                    label_all.BackColor = Color.LightGreen;

                    button_from_nc.Enabled = _connected;
                    button_to_nc.Enabled = true;
                    button_load.Enabled = true;

                    button_save.Enabled = true;
                    button_unpack.Enabled = true;
                    break;

                // Edit allows sending only while connected. Saving and unpacking need only the
                // data.
                case ExpImpState.Edit:
                    label_all.BackColor = Color.Green;

                    button_from_nc.Enabled = _connected;
                    button_to_nc.Enabled = _connected;
                    button_load.Enabled = true;

                    button_save.Enabled = true;
                    button_unpack.Enabled = true;
                    break;
            }
            // Subscriber exceptions are swallowed, so a failing handler cannot stop the state
            // update or escape from a BeginInvoke callback.
            try
            {
                ExpImpStateChanged?.Invoke(this, new ExpImpStateChangedArgs(_state));
            }
            catch { }
        }

        /// <summary>
        /// Обновить окно прогрессбара.
        /// Если находимся извне базового потока, вызывает его через BeginInvoke.
        /// </summary>
        /// <param name="file_number">Номер файла с 1.</param>
        /// <param name="files_count">Количество файлов.</param>
        protected virtual void UpdateProgress(UInt32 file_number, UInt32 files_count)
        {
            // Same marshaling pattern as UpdateState: the worker does not wait for the bar to
            // change.
            if (InvokeRequired)
            {
                DlgUpdateProgress dlg = new DlgUpdateProgress(InternalUpdateProgress);
                BeginInvoke(dlg, file_number, files_count);
            }
            else
            {
                InternalUpdateProgress(file_number, files_count);
            }
        }

        /// <summary>
        /// Обновить окно прогрессбара.
        /// Из базового потока.
        /// </summary>
        /// <param name="file_number">Номер файла с 1.</param>
        /// <param name="files_count">Количество файлов.</param>
        protected virtual void InternalUpdateProgress(UInt32 file_number, UInt32 files_count)
        {
            // A zero in either value resets the bar. The workers pass (0, total) before the first
            // file and again at the end, so the bar returns to empty once an operation finishes.
            if (file_number == 0 || files_count == 0)
            {
                progressBar_all.Value = 0;
                return;
            }
            // Clamping keeps the value within the Maximum of 100 set in the constructor. A
            // ProgressBar throws ArgumentOutOfRangeException for a Value above its Maximum.
            if (file_number > files_count)
            {
                file_number = files_count;
            }

            // Whole-number percentage, rounded down: file 3 of 7 gives 300 / 7 = 42, and file 7 of
            // 7 gives 100. The multiplication is done in UInt32 before the division.
            Int32 n = (Int32)(file_number * 100 / files_count);
            progressBar_all.Value = n;
        }

        /// <summary>
        /// Нажатие на кнопку - получить настройки из ЧПУ.
        /// </summary>
        private void button_from_nc_Click(object sender, EventArgs e)
        {
            // Returns silently when the server is missing or not connected at the moment of the
            // click.
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }

            try
            {
                // _progress is set and the buttons are disabled before the worker starts. The
                // control itself is the thread argument because the thread function is static.
                Thread thr = new Thread(FromNcThreadFunc);
                _progress = true;
                UpdateState();
                thr.Start(this);
            }
            catch
            {
                // If creating or starting the thread throws, no worker exists to reset _progress,
                // so it is reset here.
                _progress = false;
                UpdateState();
            }
        }

        /// <summary>
        /// Нажатие на кнопку - передать настройки в ЧПУ.
        /// </summary>
        private void button_to_nc_Click(object sender, EventArgs e)
        {
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }

            try
            {
                // Same start sequence as button_from_nc_Click, with ToNcThreadFunc running the
                // two-pass send.
                Thread thr = new Thread(ToNcThreadFunc);
                _progress = true;
                UpdateState();
                thr.Start(this);
            }
            catch
            {
                _progress = false;
                UpdateState();
            }
        }

        /// <summary>
        /// Функция потока - получить настройки из ЧПУ.
        /// </summary>
        public static void FromNcThreadFunc(object arg)
        {
            // Контроллер.
            LabExpImpControl control = (LabExpImpControl)arg;
            // Any exception from FromNc is swallowed. The lines below reset _progress whether
            // FromNc returned normally, failed, or had already reset it itself.
            try
            {
                control.FromNc();
            }
            catch { }

            // This runs on the worker thread, and UpdateState forwards the refresh to the UI
            // thread.
            control._progress = false;
            control.UpdateState();
        }

        /// <summary>
        /// Функция потока - передать настройки в ЧПУ.
        /// </summary>
        public static void ToNcThreadFunc(object arg)
        {
            // Контроллер.
            LabExpImpControl control = (LabExpImpControl)arg;
            try
            {
                // First a verification pass (test true) checks the file names against the
                // controller and may correct them without writing anything. Only if it returns
                // true does the write pass run, so refusing any prompt in the first pass prevents
                // every write.
                if (control.ToNc(true))
                {
                    control.ToNc(false);
                }
            }
            catch { }

            control._progress = false;
            control.UpdateState();
        }

        /// <summary>
        /// Очистить содержимое. Не private для расширения.
        /// </summary>
        protected virtual void Clear()
        {
            // Without a helper nothing is cleared, and the panel keeps its current entries.
            if (_helper == null)
            {
                return;
            }

            // Очистка данных.
            _helper.Clear();

            // Очистка контрола.
            labExpImpTail1.Clear();
            // After clearing, each kind the helper handles is shown again as an inactive entry
            // with its empty-status text, so the panel still lists the handled kinds.
            foreach (NativeFileNames nfn in Enum.GetValues(typeof(NativeFileNames)))
            {
                if (_helper.IsHandledNativeFile(nfn))
                {
                    labExpImpTail1.Activate(nfn, false, GetItemText(nfn));
                }
            }
        }

        /// <summary>
        /// Получить файлы из ЧПУ. Не private для расширения.
        /// </summary>
        protected virtual void FromNc()
        {
            // Reads the whole packet from the controller on a worker thread. The order is: clear;
            // count the kinds to load; read each non-drive kind, where the machine parameter file
            // also yields the drive file names; read the drive parameter files; and finally
            // rebuild the combined data with RecreateAllData.
            if (_Server == null 
                || _Server.ConnectState != ConnectStates.Connected
                || _helper == null)
            {
                return;
            }

            // files_i counts finished steps and files_all the total for the progress bar.
            // filenames_dp stays null until the machine parameter file has been read.
            UInt32                       files_i   = 0;
            UInt32                       files_all = 0;
            NativeFileData               nfd       = null;
            List<String>                 filenames_dp = null;

            try
            {
                // Очищаем перед операцией.
                Clear();

                // Все загруженные файлы.
                foreach (NativeFileNames nfn in Enum.GetValues(typeof(NativeFileNames)))
                {
                    // The count includes DriveParameters, which later takes a single step however
                    // many drive files exist. Example: 5 loaded kinds including drive parameters
                    // give steps of 20, 40, 60 and 80 percent for the other four, and 100 for the
                    // drive step.
                    if (_helper.IsLoadedNativeFile(nfn))
                    {
                        files_all++;
                        // Kinds to be loaded appear as inactive first. Each one switches to active
                        // only after its data has been read.
                        labExpImpTail1.Activate(nfn, false, GetItemText(nfn));
                    }
                }

                // Все файлы, кроме параметров привода.
                foreach (NativeFileNames nfn in Enum.GetValues(typeof(NativeFileNames)))
                {
                    if (_helper.IsLoadedNativeFile(nfn))
                    {
                        // nfd is created before the DriveParameters check. The catch block below
                        // builds its message from nfd.file_descr of the last one created.
                        nfd = new NativeFileData();
                        nfd.kind = nfn;
                        nfd.file_descr = EnumUtilities.GetDescription(nfn);

                        // Параметры привода потом.
                        if (nfn == NativeFileNames.DriveParameters)
                        {
                            // Drive parameter files have no single controller file name. Their
                            // names come from the machine parameter data, so they are read in the
                            // later block.
                            continue;
                        }

                        // Получить файл из контроллера.
                        if (SpecFilesHandler.GetNativeFileName(_Server, nfn, out nfd.filename) != ErrorCodes.NoError)
                        {
                            // A missing file name aborts the whole operation and clears whatever
                            // was already read. A failed read just below, by contrast, skips that
                            // kind without a message.
                            UpdateProgress(0, files_all);
                            MessageBox.Show("Не удалось получить имя файла \"" + nfd.file_descr + "\". Операция прекращена.", "Копирование всех настроек на терминал", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Clear();
                            _progress = false;
                            UpdateState();
                            return;
                        }
                        files_i++;
                        UpdateProgress(files_i, files_all);
                        if (SpecFilesHandler.ReadNativeFile(_Server, nfd.filename, out nfd.data) == ErrorCodes.NoError)
                        {
                            // Имена файлов параметров привода хранятся в загруженных файлах.
                            if (nfn == NativeFileNames.NcMachParamFile)
                            {
                                // The raw machine parameter bytes are parsed right away. If this
                                // kind is not read, or parsing yields null or an empty list, the
                                // drive parameter block is skipped.
                                filenames_dp = GetDriveParamFilenames(nfd.data);
                            }
                            // Data just read from the controller is marked as sync.
                            nfd.sync = true;
                            _helper.AddFile(nfd);

                            // Делаем контрол активным.
                            labExpImpTail1.Activate(nfn, true, GetItemText(nfn));
                        }
                    }
                }

                // Параметры привода.
                if (filenames_dp != null && filenames_dp.Count > 0)
                {
                    // The drive parameter step is counted once, before the loop, for any number of
                    // drive files.
                    files_i++;
                    UpdateProgress(files_i, files_all);

                    bool has_dp = false;
                    foreach (String filename in filenames_dp)
                    {
                        nfd = new NativeFileData();
                        nfd.kind = NativeFileNames.DriveParameters;
                        nfd.file_descr = EnumUtilities.GetDescription(NativeFileNames.DriveParameters);
                        nfd.filename = filename;
                        if (SpecFilesHandler.ReadNativeFile(_Server, nfd.filename, out nfd.data) != ErrorCodes.NoError)
                        {
                            // The user chooses here: No aborts and clears everything, while Yes
                            // skips only this file and moves on to the next name.
                            if (MessageBox.Show("Не удалось получить файл " + nfd.filename + " ( " + nfd.file_descr + " ). Продолжать ?", "Копирование всех настроек на терминал", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                            {
                                UpdateProgress(0, files_all);
                                Clear();
                                _progress = false;
                                UpdateState();
                                return;
                            }
                            continue;
                        }
                        // The panel entry for drive parameters turns active only if at least one
                        // drive file was read.
                        has_dp =  true;

                        nfd.sync = true;
                        _helper.AddFile(nfd);
                    }
                    if (has_dp)
                    {
                        // Делаем контрол активным.
                        labExpImpTail1.Activate(NativeFileNames.DriveParameters, true, GetItemText(NativeFileNames.DriveParameters));
                    }
                }
            }
            catch
            {
                // Any exception aborts the operation. The message names the kind of the last nfd
                // created, or a generic settings file if none was created yet, and the partial
                // packet is cleared.
                UpdateProgress(0, files_all);
                if (nfd != null)
                {
                    MessageBox.Show("Не удалось получить файл " + nfd.file_descr + ". Операция прекращена.", "Копирование всех настроек на терминал", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show("Не удалось получить файл настроек. Операция прекращена.", "Копирование всех настроек на терминал", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                Clear();
                _progress = false;
                UpdateState();
                return;
            }

            // After the reads, RecreateAllData is called. If it reports an error, the files that
            // were read are discarded by Clear before the error box.
            UpdateProgress(0, files_all);
            _progress = false;
            if (_helper.RecreateAllData() != ErrorCodes.NoError)
            {
                Clear();
                MessageBox.Show("Не удалось создать общие данные настроек. Операция прекращена.", "Копирование всех настроек на терминал", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show("Операция закончена успешно", "Копирование всех настроек на терминал", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            UpdateState();
        }

        /// <summary>
        /// Извлечь имена файлов параметров привода из машинных параметров.
        /// Если ничего возвращает, то параметры привода не считываем.
        /// </summary>
        protected virtual List<String> GetDriveParamFilenames(Byte[] mp_bytes)
        {
            // Returns an empty list when the bytes cannot be converted to NcMachParam_t, and null
            // on any exception. FromNc treats both results as meaning there are no drive files.
            try
            {
                List<String> ret = new List<String>();

                // Размер не совпадает. Вообще ничего не считываем.
                NcMachParam_t mp_struct = new MachParamData((AbstractServer)null).Data;
                // mp_struct starts as the Data of a MachParamData built with a null server, then
                // is overwritten from mp_bytes at offset 0. Any error code returns the list while
                // it is still empty.
                if (MarshalHelper.ByteArrayToStruct<NcMachParam_t>(ref mp_bytes, 0, ref mp_struct) != ErrorCodes.NoError)
                {
                    return ret;
                }

                String filename;
                // Имена файлов параметров приводов.
                for (int i=0; i<32; i++)
                {
                    // Takes the startup file name from each of the 32 drive entries. Empty names
                    // are skipped, and a repeated name is kept once, in first-seen order. Example:
                    // a.par, empty, a.par, b.par gives [a.par, b.par].
                    filename = TextUtilites.GetAsciiString(mp_struct.DriveMachParam[i].startup_filename);
                    if (!String.IsNullOrEmpty(filename) && !ret.Contains(filename))
                    {
                        ret.Add(filename);
                    }
                }
                return ret;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Передать файлы настроек в ЧПУ.
        /// Не private для расширения, возможно параметрич. файлы.
        /// </summary>
        protected virtual Boolean ToNc(Boolean test)
        {
            // Nothing is sent without a connected server and at least one file in the packet.
            // Returning false here also keeps ToNcThreadFunc from starting the write pass.
            if (   _Server == null
                || _Server.ConnectState != ConnectStates.Connected
                || _helper == null
                || _helper.FilesCount <= 0)
            {
                return false;
            }

            UInt32         files_i=0, files_all=0;
            NativeFileData nfd=null;
            Int32          i;
            String         filename;
            String         oper_header  = "Копирование всех настроек в ЧПУ";

            // The header suffix marks the messages of the verification pass.
            if (test)
            {
                oper_header += " (проверка)";
            }
            // _progress is set here as well as in the click handler, and every return after this
            // point resets it.
            _progress = true;
            try
            {
                // Количество обрабатываемых файлов.
                for (i=0; i<_helper.FilesCount; i++)
                {
                    // Only files whose kind the helper handles are counted and later sent. Null
                    // entries and unhandled kinds are skipped in both loops, so files_i and
                    // files_all stay in step.
                    nfd = _helper.GetFileAt(i);
                    if (nfd != null && _helper.IsHandledNativeFile(nfd.kind))
                    {
                        files_all++;
                    }
                }
                // A packet with no handled files ends with an error box and nothing written.
                if (files_all == 0)
                {
                    MessageBox.Show("Нечего посылать в ЧПУ. Операция прекращена.", oper_header, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _progress = false;
                    UpdateState();
                    return false;
                }
                UpdateProgress(0, files_all);

                for (i=0; i<_helper.FilesCount; i++)
                {
                    nfd = _helper.GetFileAt(i);
                    if (nfd == null || !_helper.IsHandledNativeFile(nfd.kind))
                    {
                        continue;
                    }

                    files_i++;
                    UpdateProgress(files_i, files_all);

                    // Имя считываем с ЧПУ - для всех типов файлов не годится.
                    if (nfd.kind != NativeFileNames.DriveParameters)
                    {
                        // In the test pass, each non-drive file gets its current name from the
                        // controller. Drive parameter files skip this block and keep their stored
                        // names.
                        if (test)
                        {
                            if (SpecFilesHandler.GetNativeFileName(_Server, nfd.kind, out filename) != ErrorCodes.NoError)
                            {
                                // If the name cannot be read, Yes continues with the stored name,
                                // which then passes the comparison below unchanged.
                                if (MessageBox.Show("Не удалось получить текущее имя файла " + nfd.file_descr + " для верификации. Продолжать с именем файла " + nfd.filename + " ?", oper_header, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                                {
                                    UpdateProgress(0, files_all);
                                    _progress = false;
                                    UpdateState();
                                    return false;
                                }
                                filename = nfd.filename;
                            }
                        }
                        else
                        {
                            // The write pass uses the stored name, which the test pass may already
                            // have corrected.
                            filename = nfd.filename;
                        }
                        // On a name mismatch, Yes rewrites nfd.filename in the packet with the
                        // controller's name, so the write pass that follows uses it. No cancels
                        // before anything is written.
                        if (test && String.Compare(filename, nfd.filename)!=0)
                        {
                            if (MessageBox.Show("Текущее имя файла " + nfd.filename + " не совпадает с используемым ЧПУ (" + filename + " . Продолжать с откорректированным именем файла "  + filename + " ?", oper_header, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                            {
                                UpdateProgress(0, files_all);
                                _progress = false;
                                UpdateState();
                                return false;
                            }
                            nfd.filename = filename;
                        }
                    }

                    // Only the write pass touches the controller. A failed write offers to
                    // continue, and a skipped file keeps its previous sync flag.
                    if (!test)
                    {
                        // Записать файл.
                        if (SpecFilesHandler.WriteNativeFile(_Server, nfd.filename, nfd.data, true) != ErrorCodes.NoError)
                        {
                            if (MessageBox.Show("Не удалось передать в ядро файл " + nfd.file_descr + " . Продолжать ?", oper_header, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                            {
                                UpdateProgress(0, files_all);
                                _progress = false;
                                UpdateState();
                                return false;
                            }
                            continue;
                        }
                        // Each file is marked sync only after its own successful write.
                        nfd.sync = true;
                    }
                }
            }
            catch
            {
                UpdateProgress(0, files_all);
                MessageBox.Show("Не удалось передать файл настроек. Операция прекращена.", oper_header, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _progress = false;
                UpdateState();
                return false;
            }
            // The test pass returns true without a message; only the write pass reports success.
            // True is returned even if the user chose to skip failed writes.
            UpdateProgress(0, files_all);
            _progress = false;

            if (!test)
            {
                MessageBox.Show("Операция закончена успешно", oper_header, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return true;
        }

        /// <summary>
        /// Нажатие на кнопку - сохранить в файл.
        /// </summary>
        private void button_save_Click(object sender, EventArgs e)
        {
            // Saving needs at least one file, and the dialog offers only the .allsetbin type.
            if (_helper == null || _helper.FilesCount <= 0)
            {
                return;
            }

            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter      = @"Бин. файлы настроек (*.allsetbin)|*.allsetbin";
                dlg.FilterIndex = 1;
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // ToPc runs directly on the UI thread, without a worker and without the Progress
                // state.
                ToPc(dlg.FileName);
            }
        }

        /// <summary>
        /// Сохранить в файл.
        /// </summary>
        /// <param name="filename">Имя файла.</param>
        protected virtual Boolean ToPc(String filename)
        {
            try
            {
                // Returns false without a message when there is no helper or no file name.
                if (_helper == null || String.IsNullOrEmpty(filename))
                {
                    return false;
                }

                // RecreateAllData is called right before the write. An error code from it, or an
                // empty packet, ends with an error box and false.
                ErrorCodes err = _helper.RecreateAllData();
                if (_helper.FilesCount <= 0 || err != ErrorCodes.NoError)
                {
                    MessageBox.Show("Не удалось объединить настройки в один файл", "Копирование всех настроек в файл", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The combined bytes in _helper.Data are written in one call, replacing any
                // existing file. Any I/O exception lands in the catch below.
                File.WriteAllBytes(filename, _helper.Data);
                MessageBox.Show("Операция закончена успешно", "Копирование всех настроек в файл", MessageBoxButtons.OK, MessageBoxIcon.Information);            
            }
            catch
            {
                // Write errors, such as a bad path or refused access, end here with false.
                MessageBox.Show("Не удалось записать файл", "Копирование всех настроек в файл", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Нажатие на кнопку - загрузить из файла.
        /// </summary>
        private void button_load_Click(object sender, EventArgs e)
        {
            if (_helper == null)
            {
                return;
            }

            String filename;
            NativeFileData nfd=null;

            try
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Filter      = @"Бин. файлы настроек (*.allsetbin)|*.allsetbin";
                    dlg.FilterIndex = 1;
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    filename  = dlg.FileName;

                    // _progress is set only after the user confirms a file, so cancelling the
                    // dialog leaves the state untouched.
                    _progress = true;
                    UpdateState();
                }
                // Чтение файла. Обрабатываем размер.
                Tuple<ErrorCodes, String> tp = _helper.LoadAllSetBin(filename, false);
                // The first attempt is strict. On FsSizeError the helper's message is shown with a
                // yes/no prompt, and Yes retries with true as the second argument. After No, tp
                // still holds FsSizeError and is reported as an error below.
                if (tp.Item1 == ErrorCodes.FsSizeError)
                {
                    if (MessageBox.Show(tp.Item2 + "\nЗагрузить в любом случае?", "Чтение всех настроек из файла", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        tp = _helper.LoadAllSetBin(filename, true);
                    }
                }
                if (tp.Item1 != ErrorCodes.NoError)
                {
                    MessageBox.Show(tp.Item2, "Чтение всех настроек из файла", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _progress = false;
                    UpdateState();
                    return;
                }
            }
            catch
            {
                // Any exception while opening the dialog or loading unlocks the buttons before the
                // error box appears.
                _progress = false;
                UpdateState();
                MessageBox.Show("Не удалось прочитать файл", "Чтение всех настроек из файла", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Активируем все просчитанные файлы.
            for (int i=0; i<_helper.FilesCount; i++)
            {
                // Every kind present after loading is shown active with its text from GetItemText.
                // Kinds that are not in the loaded file keep their previous panel entries.
                nfd = _helper.GetFileAt(i);
                if (nfd != null)
                {
                    labExpImpTail1.Activate(nfd.kind, true, GetItemText(nfd.kind));
                }
            }
            _progress = false;
            UpdateState();
            MessageBox.Show("Операция закончена успешно", "Чтение всех настроек из файла", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Получить строку состояния для контрола.
        /// </summary>
        /// <param name="nfn">Kind параметра.</param>
        protected virtual String GetItemText(NativeFileNames nfn)
        {
            // Builds the three-line panel text: the kind's description, then the file name or a
            // file count when several files share the kind, then the total size with a sync mark.
            // With no helper, only the description is returned; with no files, the description
            // followed by a line break.
            if (_helper == null)
            {
                return EnumUtilities.GetDescription(nfn);
            }

            Boolean sync      = true;
            Int32   size      = 0;
            String  ret       = EnumUtilities.GetDescription(nfn) + "\r\n";
            String  file_name = "";

            // Ищем файлу по kind.
            List<NativeFileData> files = _helper.FindFiles(nfn);
            if (files == null || files.Count <= 0)
            {
                return ret;
            }

            // sync stays true only if every file of the kind is synchronized. file_name ends up as
            // the last file's name and is shown only when there is exactly one file.
            foreach (NativeFileData f in files)
            {
                if (!f.sync)
                {
                    sync = false;
                }
                // Sizes are summed over all files of the kind, and null data adds nothing.
                if (f.data != null)
                {
                    size += f.data.Length;
                }
                file_name = f.filename;
            }

            // Основная строка.
            if (files.Count == 1)
            {
                ret += file_name;
            }
            else
            {
                ret += "Файлов " + files.Count.ToString();
            }

            // Размер файла.
            ret += "\r\n";
            // Sizes up to 10240 bytes are shown in bytes, larger ones in kilobytes with three
            // decimals. Example: 10240 shows as 10240 Б, and 10241 as 10.001 КБ (10241 / 1024 =
            // 10.00098). The decimal separator follows the current culture.
            if (size <= 1024 * 10)
            {
                ret += size.ToString() + " Б";
            }
            else
            {
                Single val = ((Single)size) / 1024;
                ret += val.ToString("F3") + " КБ";
            }

            // Синхронизован.
            if (sync)
            {
                ret += ", синхр";
            }
            return ret;
        }

        /// <summary>
        /// Нажатие на кнопку - распаковать все.
        /// </summary>
        private void button_unpack_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                String dir;
                // The folder dialog opens at the program directory when
                // LabFileUtilities.GetProgDir succeeds, and otherwise at the user's Personal
                // folder.
                if (LabFileUtilities.GetProgDir(out dir))
                {
                    dlg.SelectedPath = dir;
                }
                else
                {
                    dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // _oper_dir is written before the worker starts, and Unpack reads it on that
                // thread as the target folder.
                _oper_dir = dlg.SelectedPath;
            }

            try
            {
                Thread thr = new Thread(UnpackFunc);
                // Same start sequence as the other buttons, with UnpackFunc as the thread
                // function.
                _progress = true;
                UpdateState();
                thr.Start(this);
            }
            catch
            {
                _progress = false;
                UpdateState();
            }
        }

        /// <summary>
        /// Функция распаковки всех файлов.
        /// </summary>
        public static void UnpackFunc(object arg)
        {
            // Контроллер.
            LabExpImpControl control = (LabExpImpControl)arg;
            try
            {
                // Unpack receives the helper's full file list together with the title for its
                // messages.
                control.Unpack(control._helper.Files, "Распаковка всех настроек");
            }
            catch { }

            control._progress = false;
            control.UpdateState();
        }

        /// <summary>
        /// Распаковать все файлы.
        /// Не StartThread-функция под потоком контролла.
        /// Не private для расширения.
        /// </summary>
        public void Unpack(List<NativeFileData> files, String title)
        {
            // Writes each file of files into _oper_dir under its stored name. It runs on whichever
            // thread calls it: the UnpackFunc worker, or the UI thread when SaveToPC, queued
            // through FuncNfn, calls it.
            if (_helper == null)
            {
                return;
            }

            // An empty list or no chosen folder ends with an error box and resets _progress.
            if (files == null || files.Count <= 0 || String.IsNullOrEmpty(_oper_dir))
            {
                MessageBox.Show("Нечего сохранять. Операция прекращена.", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _progress = false;
                UpdateState();
                return;
            }

            // files_all is fixed from the list count. Every file counts as one progress step,
            // including files the user skips after an error.
            UInt32         files_i=0, files_all = (UInt32)files.Count;
            NativeFileData nfd=null;
            Int32          i;
            _progress = true;

            try
            {
                if (files.Count <= 0)
                {
                    MessageBox.Show("Нечего сохранять. Операция прекращена.", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _progress = false;
                    UpdateState();
                    return;
                }
                UpdateProgress(0, files_all);

                for (i=0; i<files.Count; i++)
                {
                    nfd = files[i];
                    files_i++;
                    UpdateProgress(files_i, files_all);

                    // Записать файл.
                    String filename = Path.Combine(_oper_dir, nfd.filename);
                    try
                    {
                        // Файл должен остаться внутри выбранного каталога.
                        String base_dir = Path.GetFullPath(_oper_dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                        // Both paths are made absolute before comparing. base_dir ends with
                        // exactly one separator, so a sibling folder sharing the prefix does not
                        // match. Example: folder C:\out with name ..\x.par resolves to C:\x.par,
                        // which does not start with C:\out\ and is rejected. A rooted name makes
                        // Path.Combine return it unchanged, so it is rejected too unless it lies
                        // inside the folder.
                        filename = Path.GetFullPath(filename);
                        if (!filename.StartsWith(base_dir, StringComparison.OrdinalIgnoreCase))
                        {
                            // Throwing here sends a rejected name into the same per-file prompt as
                            // a failed write.
                            throw new IOException(filename);
                        }
                        // An empty file is read with data null; it is written empty.
                        File.WriteAllBytes(filename, nfd.data ?? new Byte[0]);
                    }
                    catch
                    {
                        // No stops the whole run, and Yes moves on to the next file. Either way,
                        // the failed file is not written.
                        if (MessageBox.Show("Не удалось сохранить файл " + nfd.file_descr + " . Продолжать ?", title, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                        {
                            UpdateProgress(0, files_all);
                            _progress = false;
                            UpdateState();
                            return;
                        }
                    }
                }
            }
            catch
            {
                // An exception outside the per-file block ends the run with an error box and
                // resets the bar and _progress.
                UpdateProgress(0, files_all);
                MessageBox.Show("Не удалось сохранить файлы настроек. Операция прекращена.", title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _progress = false;
                UpdateState();
                return;
            }

            // Success is reported even when some files were skipped. _progress is reset here, but
            // the state refresh is left to the caller, UnpackFunc or SaveToPC.
            UpdateProgress(0, files_all);
            _progress = false;
            MessageBox.Show("Операция закончена успешно", title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Нажатие на кнопку контрола с файлами (правая кнопка).
        /// </summary>
        private void labExpImpTail1_ExpImpTailMouseDown(object sender, ExpImpTailMouseEventArgs args)
        {
            // Only the right mouse button opens the menu; other buttons are ignored here.
            if (args.Button != MouseButtons.Right)
            {
                return;
            }

            NativeFileNames nfn = args.FileNameKind;
            // The click point arrives in the file panel's coordinates. It is converted through
            // screen coordinates into this control's client coordinates because the menu is shown
            // relative to this control.
            Point pt  = labExpImpTail1.PointToScreen(args.Location);
            Point pt2 = this.PointToClient(pt);
            ViewContextMenu(pt2, nfn);
        }

        /// <summary>
        /// Нажатие на пункт контекстного меню.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // 1 нажатие.
            contextMenuStrip1.Hide();
            // The clicked item's Tag carries the ContMenuItemProp that decides which action runs.
            StripItemClicked(e);
        }

        /// <summary>
        /// Получить всю информацию по файлу или файлам.
        /// </summary>
        protected virtual String GetInfoText(NativeFileNames nfn)
        {
            // Builds the text for the Info menu item: the description, whether the kind is handled
            // at all, the file names, the total size in bytes and the sync wording.
            if (_helper == null)
            {
                return EnumUtilities.GetDescription(nfn);
            }

            String ret = "";
            ret += EnumUtilities.GetDescription(nfn) + "\r\n";

            if (!_helper.IsHandledNativeFile(nfn))
            {
                ret += "Не обрабатывается";
                return ret;
            }

            // All four values come from the helper for this kind. GetFileNames supplies the name
            // list shown after the singular or plural prefix.
            Int32   count = _helper.GetFilesCount(nfn);
            Int32   size  = _helper.GetFilesSize(nfn);
            String  filenames = _helper.GetFileNames(nfn);
            Boolean sync = _helper.AreFilesSync(nfn);

            if (count <= 0)
            {
                ret += "Файла(ов) нет";
            }
            else if (count == 1)
            {
                ret += "Файл " + filenames;
            }
            else
            {
                ret += "Файлы " + filenames;
            }

            if (count > 0)
            {
                ret += "\r\n" + "Размер " + size.ToString() + " байт";

                // Drive parameters use plural sync wording when several files exist. Every other
                // kind uses the singular form whatever the count.
                if (nfn == NativeFileNames.DriveParameters)
                {
                    if (count == 1)
                    {
                        if (sync)
                        {
                            ret += "\r\n" + "Синхронизирован";
                        }
                        else
                        {
                            ret += "\r\n" + "Не синхронизирован";
                        }
                    }
                    else
                    {
                        if (sync)
                        {
                            ret += "\r\n" + "Синхронизированы";
                        }
                        else
                        {
                            ret += "\r\n" + "Не синхронизированы";
                        }
                    }
                }
                else if (count > 0)
                {
                    if (sync)
                    {
                        ret += "\r\n" + "Синхронизирован";
                    }
                    else
                    {
                        ret += "\r\n" + "Не синхронизирован";
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Этот пункт контекстного меню должен быть разрешен.
        /// </summary>
        public Boolean MustBeItemEnabled(ContMenuItemProp prop)
        {
            // Sets each menu item's Enabled flag when the menu is built. Removing and saving need
            // at least one file of the kind. Loading from the controller needs a live link and is
            // never offered for drive parameters. Info and loading from the PC fall to the default
            // and are always enabled.
            if (_helper == null || prop == null)
            {
                return false;
            }

            // The link is read live from the server here, not from _connected.
            Boolean connected = (_Server != null && _Server.ConnectState == ConnectStates.Connected);
            Int32   count     = _helper.GetFilesCount(prop.nfn);
            switch (prop.type)
            {
                case ContMenuItemTypes.RemoveFromPacket:
                case ContMenuItemTypes.SaveToPC:
                    return count > 0;
                case ContMenuItemTypes.LoadFromNC:
                    // LoadFromNC reads only kinds that have a single controller file name, so this
                    // item is off for drive parameters.
                    if (prop.nfn == NativeFileNames.DriveParameters)
                    {
                        return false;
                    }
                    return connected;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Обработка события на Strip-е контекстного меню
        /// Если находимся извне базового потока, передает в StartThread-функцию.
        /// </summary>
        protected virtual void StripItemClicked(ToolStripItemClickedEventArgs e)
        {
            // Items without a ContMenuItemProp tag are ignored and start no thread.
            ContMenuItemProp cmip = e.ClickedItem.Tag as ContMenuItemProp;
            if (cmip == null)
            {
                return;
            }

            try
            {
                // StartThread-функция для долгих операций.
                Thread thr = new Thread(ContextMenuThreadFunc);
                // The item's ContMenuItemProp, not the control, is the thread argument; its
                // control field leads back to this instance. _progress keeps the buttons disabled
                // until ContextMenuFunc resets it.
                _progress = true;
                UpdateState();
                thr.Start(cmip);
            }
            catch
            {
                _progress = false;
                UpdateState();
            }
        }

        /// <summary>
        /// Потоковая функция контекстного меню. В параметре класс ContMenuItemProp.
        /// </summary>
        public static void ContextMenuThreadFunc(object arg)
        {
            // An argument of another type, or one without an owner, ends the thread at once.
            ContMenuItemProp cmip = arg as ContMenuItemProp;
            if (cmip == null || cmip.control == null)
            {
                return;
            }

            try
            {
                // Exceptions escaping ContextMenuFunc are swallowed. An unhandled exception on a
                // thread would otherwise end the process.
                cmip.control.ContextMenuFunc(cmip);
            }
            catch { }
        }

        /// <summary>
        /// Исключить из пакета.
        /// Не private для расширения.
        /// </summary>
        protected virtual void RemoveFromPacket(NativeFileNames nfn)
        {
            // Drops every file of the kind from the helper and shows the entry as inactive with
            // refreshed text. It does not refresh the state itself; ContextMenuFunc does that
            // afterwards.
            if (_helper == null)
            {
                return;
            }

            _helper.RemoveFiles(nfn);
            labExpImpTail1.Activate(nfn, false, GetItemText(nfn));
        }

        /// <summary>
        /// Загрузить из ПК.
        /// Не private для расширения.
        /// </summary>
        protected virtual Boolean LoadFromPC(NativeFileNames nfn)
        {
            // Adds files picked on the PC to the packet as unsynchronized data. Cancelling the
            // dialog returns true, so only a missing helper or a read error gives false.
            if (_helper == null)
            {
                return false;
            }

            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                NativeFileData nfd=null, nfd2;

                try
                {
                    // Заголовок.
                    dlg.Title = EnumUtilities.GetDescription(nfn) + ", загрузка в пакет";

                    // Параметры привода - несколько файлов.
                    if (nfn == NativeFileNames.DriveParameters)
                    {
                        // Drive parameters accept several .par files at once. Each picked file
                        // replaces the packet file with the same name, and other drive files stay.
                        // Example: a packet with a.par and b.par plus picked b.par and c.par ends
                        // with a.par, the new b.par and c.par.
                        dlg.Multiselect = true;
                        dlg.Filter      = @"Файлы параметризации приводов (*.par)|*.par";
                        if (dlg.ShowDialog() != DialogResult.OK || dlg.FileNames.Length == 0)
                        {
                            return true;
                        }

                        try
                        {
                            foreach (String filename in dlg.FileNames)
                            {
                                nfd = new NativeFileData();
                                nfd.kind       = nfn;
                                nfd.file_descr = EnumUtilities.GetDescription(NativeFileNames.DriveParameters);
                                // Only the file name is kept, without its folder. Unpack and the
                                // write to the controller later use this name.
                                nfd.filename   = Path.GetFileName(filename);
                                nfd.data       = File.ReadAllBytes(filename);
                                // Data loaded from the PC is marked as not sync.
                                nfd.sync       = false;

                                // Если такое имя уже есть - удаляем.
                                nfd2 = _helper.FindFile(nfd.filename);
                                if (nfd2 != null)
                                {
                                    _helper.RemoveFile(nfd2);
                                }
                                _helper.AddFile(nfd);
                            }
                        }
                        catch
                        {
                            // A read error stops the loop, and files added before it stay in the
                            // packet.
                            MessageBox.Show("Не удалось прочитать один или несколько файлов параметризации приводов", "Добавление файлов в пакет", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else
                    {
                        // Ищем файл по kind, если уже есть, то замещаем.
                        nfd = _helper.FindFile(nfn);

                        // Остальные файлы.
                        if (dlg.ShowDialog() != DialogResult.OK)
                        {
                            // Cancelling leaves the packet unchanged and returns true.
                            return true;
                        }

                        try
                        {
                            // Multiselect is off in this branch, so the loop reads one file, and
                            // that is the file added below.
                            foreach (String filename in dlg.FileNames)
                            {
                                nfd = new NativeFileData();
                                nfd.kind       = nfn;
                                nfd.file_descr = EnumUtilities.GetDescription(nfn);
                                nfd.filename   = Path.GetFileName(filename);
                                nfd.data       = File.ReadAllBytes(filename);
                                nfd.sync       = false;
                            }
                        }
                        catch
                        {
                            MessageBox.Show("Не удалось прочитать файл " + nfd.file_descr, "Добавление файлов в пакет", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                        // The whole kind is removed before adding, so a non-drive kind holds a
                        // single file afterwards. RemoveFromPacket also redraws the entry as
                        // inactive, and the Activate call below makes it active again.
                        RemoveFromPacket(nfn);
                        _helper.AddFile(nfd);
                    }

                    // Обновляем.
                    labExpImpTail1.Activate(nfn, true, GetItemText(nfn));
                    // The state is refreshed here too, because the FuncNfn call that reaches this
                    // method does not wait for it to finish.
                    UpdateState();
                }
                finally
                {
                    dlg?.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Загрузить из ЧПУ.
        /// Не private для расширения.
        /// </summary>
        protected virtual Boolean LoadFromNC(NativeFileNames nfn)
        {
            // Replaces one kind in the packet with the file the controller currently uses, marked
            // as sync. It runs on the context menu worker thread.
            if (_helper == null || _Server == null || _Server.ConnectState != ConnectStates.Connected)
            {
                return false;
            }

            NativeFileData nfd = null;
            try
            {
                // Общие поля.
                nfd = new NativeFileData();
                nfd.kind       = nfn;
                nfd.file_descr = EnumUtilities.GetDescription(nfn);

                // Все файлы, кроме параметров привода.
                if (nfn != NativeFileNames.DriveParameters)
                {
                    // Получить файл из контроллера.
                    if (SpecFilesHandler.GetNativeFileName(_Server, nfn, out nfd.filename) != ErrorCodes.NoError)
                    {
                        MessageBox.Show("Не удалось получить имя файла \"" + nfd.file_descr + "\".", "Загрузка из NC", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    // Each failure here returns before RemoveFromPacket, so the packet keeps its
                    // old files for this kind.
                    if (SpecFilesHandler.ReadNativeFile(_Server, nfd.filename, out nfd.data) != ErrorCodes.NoError)
                    {
                        MessageBox.Show("Не удалось получить файл " + nfd.filename + " из NC.", "Загрузка из NC", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    // Это отдельный файл, значит его надо убрать из пакета.
                    RemoveFromPacket(nfn);
                    nfd.sync = true;
                    _helper.AddFile(nfd);

                    // Обновляем.
                    labExpImpTail1.Activate(nfn, true, GetItemText(nfn));
                    return true;
                }                
            }
            catch
            {
                MessageBox.Show("Не удалось получить файл(ы) настроек. Операция прекращена.", "Загрузка из NC", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Сразу всё.
            UpdateState();
            // Only drive parameters reach this point; nothing is loaded for them, and the method
            // returns true.
            return true;
        }

        /// <summary>
        /// Сохранить на ПC.
        /// Не private для расширения.
        /// </summary>
        protected virtual Boolean SaveToPC(NativeFileNames nfn)
        {
            // Writes the files of one kind to the PC. A single file goes through a save dialog
            // prefilled with its name. Several files go to a folder chosen as in
            // button_unpack_Click and are written by Unpack. Cancelling the single-file dialog
            // returns true, while cancelling the folder dialog returns false.
            if (_helper == null || _helper.FilesCount <= 0)
            {
                return false;
            }

            List<NativeFileData> files = _helper.FindFiles(nfn);
            if (files == null || files.Count <= 0)
            {
                return false;
            }

            try
            {
                if (files.Count == 1)
                {
                    using (SaveFileDialog dlg = new SaveFileDialog())
                    {
                        dlg.FileName = files[0].filename;
                        if (dlg.ShowDialog() != DialogResult.OK)
                        {
                            return true;
                        }
                        // Null or empty data still produces a file: File.Create makes a
                        // zero-length file, and its stream is disposed at once to release the
                        // handle.
                        if (files[0].data == null || files[0].data.Length == 0)
                        {
                            File.Create(dlg.FileName).Dispose();
                        }
                        else
                        {
                            File.WriteAllBytes(dlg.FileName, files[0].data);
                        }
                    }
                }
                else
                {
                    using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                    {
                        String dir;
                        if (LabFileUtilities.GetProgDir(out dir))
                        {
                            dlg.SelectedPath = dir;
                        }
                        else
                        {
                            dlg.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        }
                        if (dlg.ShowDialog(this) != DialogResult.OK)
                        {
                            return false;
                        }
                        _oper_dir = dlg.SelectedPath;
                    }

                    try
                    {
                        // Unpack runs synchronously here on the calling thread, the UI thread when
                        // reached through FuncNfn, so _progress is set directly around the call.
                        _progress = true;
                        UpdateState();
                        Unpack(files, "Сохранение на PC");
                    }
                    catch
                    {
                        _progress = false;
                        UpdateState();
                    }
                }
            }
            catch
            {
                MessageBox.Show("Не удалось сохранить файл(ы) настроек.", "Сохранение на PC", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            UpdateState();
            return true;
        }



        /// <summary>
        /// Показать контекстное меню.
        /// </summary>
        /// <param name="pt">Позиция в контроле.</param>
        /// <param name="nfn">Вид файла</param>
        protected virtual void ViewContextMenu(Point pt, NativeFileNames nfn)
        {
            // Rebuilds the menu for one kind on each right click. The old items are cleared, then
            // five items are added in a fixed order, each tagged with a ContMenuItemProp holding
            // this control, the item type and the kind.
            if (_helper == null)
            {
                return;
            }

            ToolStripItem tsitem;
            ContMenuItemProp cmip;
            ContMenuItemTypes mtem;
            String mstr="";

            contextMenuStrip1.Items.Clear();

            // Указатель на контрол.
            contextMenuStrip1.Tag     = labExpImpTail1;

            mtem = ContMenuItemTypes.Info;
            mstr = EnumUtilities.GetDescription(nfn) + ", информация";
            tsitem = contextMenuStrip1.Items.Add(mstr);
            // cmip only feeds MustBeItemEnabled. The Tag gets a separate instance with the same
            // values, which StripItemClicked later reads.
            cmip   = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Tag      = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Enabled  = MustBeItemEnabled(cmip);

            mtem = ContMenuItemTypes.RemoveFromPacket;
            mstr = "Исключить из пакета";
            tsitem = contextMenuStrip1.Items.Add(mstr);
            cmip   = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Tag      = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Enabled  = MustBeItemEnabled(cmip);

            mtem = ContMenuItemTypes.LoadFromPC;
            mstr = "Загрузить из PC ...";
            tsitem = contextMenuStrip1.Items.Add(mstr);
            cmip   = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Tag      = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Enabled  = MustBeItemEnabled(cmip);

            mtem = ContMenuItemTypes.LoadFromNC;
            mstr = "Загрузить из NC ...";
            tsitem = contextMenuStrip1.Items.Add(mstr);
            cmip   = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Tag      = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Enabled  = MustBeItemEnabled(cmip);

            mtem = ContMenuItemTypes.SaveToPC;
            mstr = "Сохранить на PC ...";
            tsitem = contextMenuStrip1.Items.Add(mstr);
            cmip   = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Tag      = new ContMenuItemProp(this, mtem, nfn);
            tsitem.Enabled  = MustBeItemEnabled(cmip);

            // pt is already in this control's client coordinates, as converted in
            // labExpImpTail1_ExpImpTailMouseDown.
            contextMenuStrip1.Show(this, pt, ToolStripDropDownDirection.Default);
        }

        /// <summary>
        /// Функция обработки пунктов контекстного меню.
        /// </summary>
        protected virtual void ContextMenuFunc(ContMenuItemProp cmip)
        {
            // Runs on the context menu worker thread. Info, removal and loading from the
            // controller run directly on it. LoadFromPC and SaveToPC open dialogs, so they go
            // through FuncNfn, which queues them on the UI thread without waiting.
            try
            {
                if (cmip == null)
                {
                    return;
                }
                switch (cmip.type)
                {
                    // Информация.
                    case ContMenuItemTypes.Info:
                        MessageBox.Show(GetInfoText(cmip.nfn), "Информация", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                    case ContMenuItemTypes.RemoveFromPacket:
                        RemoveFromPacket(cmip.nfn);
                        break;
                    case ContMenuItemTypes.LoadFromPC:
                        // FuncNfn returns at once here, so the _progress reset below can happen
                        // before the queued call runs. LoadFromPC and SaveToPC call UpdateState
                        // themselves.
                        FuncNfn(LoadFromPC, cmip.nfn);
                        break;
                    case ContMenuItemTypes.LoadFromNC:
                        LoadFromNC(cmip.nfn);
                        break;
                    case ContMenuItemTypes.SaveToPC:
                        FuncNfn(SaveToPC, cmip.nfn);
                        break;
                }
            }
            catch { }

            // Reached after every branch, including exceptions swallowed above, so the buttons are
            // unlocked again.
            _progress = false;
            UpdateState();
        }
    }
}
