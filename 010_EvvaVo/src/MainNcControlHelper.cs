/*
 * Runs two update loops over a list of INcControl instances. A SafeCycleThread with a 200 ms cycle
 * calls NcUpdThreadCycle for data, and a 300 ms WinForms timer calls GuiUpdThreadCycle for
 * display. InitMainNcControl builds the list, gives each control the current server and creates
 * both loops; DestroyMainNcControl shuts them down and disposes the mutex. One Mutex guards the
 * list and server changes; ReloadControls passes it to every control, so controls lock the same
 * object. Each loop copies the list under the lock, then calls the controls outside it and logs
 * each control's exceptions on their own.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace EvvaVo
{
    public class MainNcControlHelper : IMainNcControl
    {
        protected SafeCycleThread? _nc_upd_thread;
        protected System.Windows.Forms.Timer? _gui_timer;
        protected List<INcControl>? _controls_list;
        protected System.Threading.Mutex? _gui_mutex;
        protected AbstractServer? _server;
        /// <summary>
        /// Set on the first InitMainNcControl and never reset, so later calls return at once,
        /// including calls made after a destroy.
        /// </summary>
        protected bool _loaded = false;
        protected bool _unloaded = false; // только для DestroyMainNcControl()
        /// <summary>
        /// When true, _check_times times whole loop cycles and _check_control_times times each
        /// control's update with the stopwatches below.
        /// </summary>
        protected bool _check_times = false;
        protected bool _check_control_times = false;

        protected Stopwatch _stopwatch_nc = new Stopwatch();
        protected Stopwatch _stopwatch_gui = new Stopwatch();
        protected Stopwatch _stopwatch_control_nc = new Stopwatch();
        protected Stopwatch _stopwatch_control_gui = new Stopwatch();
        /// <summary>
        /// Timing figures are in milliseconds. A max of 0 means no sample yet for StopTimeMeas, and
        /// SetControlsServer resets all of them when a non-null server is set.
        /// </summary>
        protected double _max_nc_ms = 0;
        protected double _aver_nc_ms = 0;
        protected double _total_nc_ms = 0;
        protected ulong _counter_nc = 0;
        protected double _max_gui_ms = 0;
        protected double _aver_gui_ms = 0;
        protected double _total_gui_ms = 0;
        protected ulong _counter_gui = 0;
        protected double _max_control_nc_ms = 0;
        protected double _max_control_gui_ms = 0;

        protected IMainNcControlReceiver? _receiver;
        /// <summary>
        /// Incremented on every entry to the matching loop method, even when there are no controls.
        /// </summary>
        protected ulong _nc_cycles = 0;
        protected ulong _gui_cycles = 0;

        public MainNcControlHelper(IMainNcControlReceiver? receiver)
        {
            _receiver = receiver;
            _server = null;
            // The mutex is created before Server is assigned because the setter locks it; with no
            // list yet, SetControlsServer only takes and releases the lock.
            _gui_mutex = new System.Threading.Mutex();
            Server = null;
        }

        public virtual void InitMainNcControl()
        {
            if (_loaded)
                return;
            _loaded = true;
            // The list is read from the owner at load time. Controls get the server here but not
            // LoadControl, which only ReloadControls calls.
            _controls_list = GetNcControlsList();
            SetControlsServer(_server);
            _gui_timer = new System.Windows.Forms.Timer();
            _gui_timer.Enabled = true;
            _gui_timer.Interval = 300;
            _gui_timer.Tick += new System.EventHandler(_gui_timer_Tick);
            // NcUpdThreadCycle is passed as the cycle callback, and CycleTimeMs sets the cycle
            // length to 200 ms.
            _nc_upd_thread = new SafeCycleThread(NcUpdThreadCycle, "InitMainNcControl");
            _nc_upd_thread.CycleTimeMs = 200;
            System.Diagnostics.Trace.WriteLine("------NcUpdThread" + ", ManagedThreadId = " + _nc_upd_thread.ThreadId.ToString() + "(0x" + _nc_upd_thread.ThreadId.ToString("X") + ")");
            try
            {
                // Receiver errors are logged, so a failing OnInitMainNcControl does not stop the
                // loops that were just created.
                if(_receiver != null)
                    _receiver.OnInitMainNcControl(); 
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }
        }

        public virtual void DestroyMainNcControl()
        {
            // Guarded by its own flag, so a second close or handle-destroy event does nothing;
            // each step has its own try, so one failure does not skip the rest.
            if (_unloaded)
                return;
            _unloaded = true;
            try
            {
                // The thread and timer are shut down before OnDestroyMainNcControl, so the
                // receiver is notified only after both loops have been told to stop.
                if (_nc_upd_thread != null)
                {
                    _nc_upd_thread.Stop();
                    _nc_upd_thread.Destroy();
                    _nc_upd_thread = null;
                    System.Diagnostics.Trace.WriteLine("DestroyMainNcControl - kill _nc_upd_thread");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            };
            try
            {
                if (_gui_timer != null)
                {
                    _gui_timer.Stop();
                    _gui_timer.Dispose();
                    _gui_timer = null;
                    System.Diagnostics.Trace.WriteLine("DestroyMainNcControl - kill _gui_timer");
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }; 
            try
            {
                if (_receiver != null)
                    _receiver.OnDestroyMainNcControl();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }
            try
            {
                if (_gui_mutex != null)
                {
                    // Waits up to 100 ms for any current holder to release the lock before the
                    // mutex is closed and the field cleared, after which LockGui and UnlockGui
                    // here do nothing.
                    _gui_mutex.WaitOne(100);
                    _gui_mutex.Close();
                    _gui_mutex.Dispose();
                    _gui_mutex = null;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }
            return;
        }

        public AbstractServer? Server
        {
            get { return _server; }
            set 
            { 
                // A Mutex can be taken again by the thread that owns it, so SetControlsServer
                // locking it inside this lock does not deadlock.
                LockGui();
                try
                {
                _server = value;
                SetControlsServer(_server); 
                }
                finally
                {
                UnlockGui();
                }
            }
        }
        public virtual void LockGui()
        {
            if (_gui_mutex != null)
                _gui_mutex.WaitOne();
        }

        public virtual void UnlockGui()
        {
            if (_gui_mutex != null)
                _gui_mutex.ReleaseMutex();
        }

        //------------    GUI    --------------
        public virtual void GuiUpdThreadCycle()
        {
            _gui_cycles++;
            if (_controls_list != null)
            {
                if (_controls_list.Count > 0)
                {
                    LockGui();                    // блокируем визуальное обновление всех контролов
                    List<INcControl>? changed_list = null;
                    try
                    {
                        // The copy made under the lock lets AddControl, RemoveControl or
                        // ReloadControls change the real list while controls are updated outside
                        // the lock.
                        changed_list = new List<INcControl>();
                        if (_controls_list.Count > 0)
                        {
                            foreach (INcControl control in _controls_list)
                            {
                                changed_list.Add(control);
                            }
                        }
                    }
                    catch { }
                    UnlockGui();          // разблокируем визуальное обновление всех контролов

                    if (changed_list != null)
                    {
                        if (changed_list.Count > 0)
                        {
                            foreach (INcControl control in changed_list)
                            {
                                if (control.IsControlVisible)
                                {
                                    // A flagged control whose effective Visible is false has its
                                    // flag cleared, so neither loop updates it until
                                    // VisibleChanged sets the flag again; GuiUpdate runs only for
                                    // visible controls whose DataChanged is true.
                                    if (!control.Visible) // только видимый элемент управления (!!! НЕ TabPage, ни другой контейнер !!!)
                                    {
                                        control.IsControlVisible = false;
                                    }
                                    else if (control.DataChanged)
                                    {
                                        try
                                        {
                                            if (_check_control_times)
                                                StartTimeMeas(_stopwatch_control_gui);
                                            control.GuiUpdate();
                                            if (_check_control_times)
                                                StopTimeMeas(_stopwatch_control_gui, "GUI control: ", control, ref _max_control_gui_ms);
                                        }
                                        catch (Exception ex)
                                        {
                                            Logger.LogException(ex);
                                            System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            try
            {
                // The receiver's per-tick callback runs even when the list is empty or not yet
                // built.
                OnGuiUpdThreadCycle();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }
        }

        //------------    NC    --------------
        public virtual void NcUpdThreadCycle()
        {
            _nc_cycles++;
            if (_controls_list != null)
            {
                if (_controls_list.Count > 0)
                {
                    //------ NC loop
                    if (_check_times)
                        StartTimeMeas(_stopwatch_nc);
                    LockGui();
                    // Same copy-under-lock step as in the GUI loop.
                    List<INcControl> changed_list = new List<INcControl>();
                    if (_controls_list.Count > 0)
                    {
                        foreach (INcControl control in _controls_list)
                        {
                            changed_list.Add(control);
                        }
                    }
                    UnlockGui();
                    if (changed_list != null)
                    {
                        if (changed_list.Count > 0)
                        {
                            foreach (INcControl control in changed_list)
                            {
                                // Only the IsControlVisible flag is checked here, not DataChanged,
                                // so a flagged control that has just been hidden still gets data
                                // until the next GUI tick clears its flag.
                                if (control.IsControlVisible)
                                {
                                    try
                                    {
                                        if (_check_control_times)
                                            StartTimeMeas(_stopwatch_control_nc);
                                        control.NcDataUpdate();
                                        if (_check_control_times)
                                            StopTimeMeas(_stopwatch_control_nc, "NC control: ", control, ref _max_control_nc_ms);
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogException(ex);
                                        System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
                                    }
                                }
                            }
                            // Cycle timing is recorded only when the list had at least one
                            // control.
                            if (_check_times)
                                StopTimeMeas(_stopwatch_nc, "NC: ", ref _counter_nc, ref _total_nc_ms, ref _max_nc_ms, ref _aver_nc_ms);
                        }
                    }
                }
            }
            try
            {
                OnNcUpdThreadCycle();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }
        }

        public virtual void ReloadControls()
        {
            ReloadControls(null);
        }

        public virtual void ReloadControls(Control? control)
        {
            List<INcControl>? nc_controls_list;
            // Where the new list comes from: this helper's own GetNcControlsList for null, the
            // host's own list for an IMainNcControl such as a BaseNcForm, and otherwise
            // ControlUtilities applied to the given control.
            if (control == null)
            {
                nc_controls_list = GetNcControlsList();
            }
            else if (control is IMainNcControl)
            {
                nc_controls_list = ((IMainNcControl)control).GetNcControlsList();
            }
            else
            {
                nc_controls_list = ControlUtilities.GetControlsList<INcControl>(control);
            }
            List<INcControl> same_controls_list = new List<INcControl>();   // уже загруженные, которые надо оставить
            List<INcControl> del_controls_list = new List<INcControl>();    // ранее загруженные контролы, которых больше нет на форме
            List<INcControl> new_controls_list = new List<INcControl>();    // новые на форме
            List<INcControl> all_controls_list = new List<INcControl>();    // новый весь аггрегированный список
            if (_controls_list == null)
            {
                _controls_list = new List<INcControl>();
            }
            LockGui();                    // блокируем визуальное обновление всех контролов
            try
            {
            if (nc_controls_list != null)
            {
                if (nc_controls_list.Count > 0)
                {
                    // Example: current list [A, B] and found [B, C] give same [B], new [C] and del
                    // [A]. A and B are unloaded with Server cleared, the list becomes [B, C], and
                    // B and C are both loaded and given the server, so kept controls are reloaded
                    // too.
                    for (int i = 0; i < nc_controls_list.Count; i++)
                    {
                        INcControl con = nc_controls_list[i];
                        if (_controls_list.Contains(con))
                        {
                            same_controls_list.Add(con);
                        }
                        else
                        {
                            new_controls_list.Add(con);
                        }
                        all_controls_list.Add(con);
                    }
                    for (int i = 0; i < _controls_list.Count; i++)
                    {
                        INcControl con = _controls_list[i];
                        if (!nc_controls_list.Contains(con))
                        {
                            del_controls_list.Add(con);
                        }
                    }
                }
                else
                {
                    // An empty or null result unloads every current control and leaves the list
                    // empty.
                    del_controls_list = _controls_list;
                }

            }
            else
            {
                del_controls_list = _controls_list;
            }
            for (int i = 0; i < del_controls_list.Count; i++)
            {
                INcControl con = del_controls_list[i];
                con.Server = null;
                con.UnloadControl();
            }
            for (int i = 0; i < same_controls_list.Count; i++)
            {
                INcControl con = same_controls_list[i];
                con.Server = null;
                con.UnloadControl();
            }
            // LoadControl runs first so each control has this host and the mutex before the Server
            // setter calls its OnChangeServer.
            _controls_list = all_controls_list;
            for (int i = 0; i < _controls_list.Count; i++)
            {
                INcControl con = _controls_list[i];
                con.LoadControl(this, _gui_mutex);
                con.Server = _server;
            }
            }
            finally
            {
                UnlockGui();          // разблокируем визуальное обновление всех контролов
            }
        }

        public virtual void AddControl(INcControl control)
        {
            // Only changes list membership; the control is neither loaded nor given a server.
            // Before the list exists the call does nothing, and a control already in the list is
            // not added again.
            if (control == null) 
                return;
            LockGui();
            if (_controls_list != null && !_controls_list.Contains(control))
                _controls_list.Add(control);
            UnlockGui();
        }

        public virtual void RemoveControl(INcControl control)
        {
            if (control == null)
                return;
            LockGui();
            if (_controls_list != null && _controls_list.Contains(control))
                _controls_list.Remove(control);
            UnlockGui();
        }

        /// <summary>
        /// The WinForms timer raises Tick on the UI thread; exceptions are logged so they never
        /// escape the event.
        /// </summary>
        private void _gui_timer_Tick(object? sender, EventArgs e)
        {

            try
            {
                gui_timer_Tick();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }
        }

        protected virtual void gui_timer_Tick()
        {
            if (_check_times)
                StartTimeMeas(_stopwatch_gui);
            GuiUpdThreadCycle();
            if (_check_times) 
                StopTimeMeas(_stopwatch_gui, "GUI: ", ref _counter_gui, ref _total_gui_ms, ref _max_gui_ms, ref _aver_gui_ms);
        }

        protected virtual void SetControlsServer(AbstractServer? server)
        {
            // Figures restart only for a non-null server, so clearing the server keeps the last
            // figures.
            if (server != null)
            {
                _max_nc_ms = 0;
                _aver_nc_ms = 0;
                _total_nc_ms = 0;
                _counter_nc = 0;
                _max_gui_ms = 0;
                _aver_gui_ms = 0;
                _total_gui_ms = 0;
                _counter_gui = 0;
                _max_control_nc_ms = 0;
                _max_control_gui_ms = 0;
            }
            LockGui();
            // This early return releases the lock taken just above it, the same as the finally
            // block below.
            if (_controls_list == null || _controls_list.Count <= 0)
            {
                UnlockGui();
                return;
            }
            try
            {
            foreach (INcControl control in _controls_list)
            {
                control.Server = server;
            }
            }
            finally
            {
                UnlockGui();
            }
        }

        public virtual bool IsServerConnected
        {
            get
            {
                try
                {
                    // Unlike the control's version, this has no window-handle check and tests
                    // _unloaded instead; any exception counts as not connected.
                    if (_server == null ||
                        _server.ConnectState != ConnectStates.Connected ||
                        _server.NcFunctions == null || _unloaded)
                    {
                        return false;
                    }
                    return true;
                }
                catch { return false; }
            }
        }

        protected virtual void OnNcUpdThreadCycle()
        {
            // Runs after each NC cycle, even when no controls exist.
            if (_receiver != null)
                _receiver.OnNcDataUpdate();
        }

        public virtual void OnGuiUpdThreadCycle()
        {
            if (_receiver != null)
                _receiver.OnGuiUpdate();
        }

        protected virtual void StartTimeMeas(Stopwatch stopwatch)
        {
            stopwatch.Reset();
            stopwatch.Start();
        }

        /// <summary>
        /// The first sample only sets the starting values. Example: 4 ms then 6 ms gives counter 1
        /// with max, total and average all 4, then counter 2, total 10, average 5 and a new max of
        /// 6, which is traced as "max = 6.0 ms, aver = 5.0 ms". Average is total divided by count,
        /// so the first sample is included.
        /// </summary>
        protected virtual void StopTimeMeas(Stopwatch stopwatch, string text, ref ulong counter, ref double total_ms, ref double max_ms, ref double aver_ms)
        {
            stopwatch.Stop();
            counter++;
            double milli = stopwatch.Elapsed.Duration().TotalMilliseconds;
            if (max_ms <= 0)
            {
                max_ms = milli;
                total_ms = milli;
                aver_ms = milli;
                return;
            }
            total_ms += milli;
            aver_ms = total_ms / counter;
            if (max_ms < milli)
            {
                max_ms = milli;
                System.Diagnostics.Trace.WriteLine(text + " max = " + max_ms.ToString("F1") + " ms, aver = " + aver_ms.ToString("F1") + " ms");
            }
        }

        /// <summary>
        /// Per-control version: it tracks only a max and traces the control's Name, empty for a
        /// non-Control, each time a new max is reached. The first sample only sets the max and is
        /// not traced.
        /// </summary>
        protected virtual void StopTimeMeas(Stopwatch stopwatch, string text, INcControl? nc_control, ref double max_ms)
        {
            stopwatch.Stop();
            double milli = stopwatch.Elapsed.Duration().TotalMilliseconds;
            if (max_ms <= 0)
            {
                max_ms = milli;
                return;
            }
            if (max_ms < milli)
            {
                Control? control = nc_control as Control;
                string text2 = "";
                if (control != null)
                {
                    text2 = control.Name;
                }
                    max_ms = milli;
                System.Diagnostics.Trace.WriteLine(text + text2 + " max = " + max_ms.ToString("F1") + " ms");
            }
        }

        public virtual List<Control> GetAllControlsList()
        {
            // The base versions return empty lists; the form and control helpers override them to
            // read real controls.
            return new List<Control>();
        }

        public virtual List<INcControl> GetNcControlsList()
        {
            return new List<INcControl>();
        }
    }
}
