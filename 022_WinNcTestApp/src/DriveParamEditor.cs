/*
 * Hosts a WinForms editor for drive parameter files. The left pane is a virtual-mode grid that
 * shows and edits the text lines held in a DriveParamFileData, and the right pane is a property
 * grid that shows the parsed parameter model. Loading, converting and saving are delegated to that
 * file-data object, whose ProcessState and ConvertFinished events come back here to update the
 * grid header, the property grid, message boxes and button states. Work may start on a worker
 * thread, but changes to controls are marshalled to the UI thread with BeginInvoke or Invoke. A
 * strip of buttons drives actions through ExecuteAction, and their enabled state is recomputed
 * after each relevant event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using EvvaVo;
using PcNcCommClient;
using BrameLia;

namespace WinNcTestApp
{
    public class DriveParamEditor : AbstractBaseControlLab, IDriveParamEditor
    {
        /// <summary>
        /// Each value is stored in the Tag of one strip button by InitButtonsControl, and is cast
        /// back from that Tag by FindButton and the click handler to pick the action.
        /// </summary>
        public enum ButtonsAssignment
        {
            Open = 0,
            Edit,
            ConvertToModel,
            Save,
            Send,
            Receive,
            Online,
        }

        /// <summary>
        /// These delegate types let the Safe and public wrappers below queue their Internal
        /// counterparts onto the UI thread through BeginInvoke or Invoke, matching each target's
        /// parameter list.
        /// </summary>
        public delegate void VoidDlgInt(Int32 data);
        public delegate void VoidDlgIntString(Int32 data, String text);
        public delegate void VoidDlgObject(Object obj);
        public delegate void VoidDlgString(String text);
        public delegate void VoidDlgVoid();
        public delegate ErrorCodes ErrorCodesDlgFilenameFormat(String Filename, DriveParametersFormat format);
        public delegate ErrorCodes ErrorCodesDlgFormat(DriveParametersFormat format);

        protected DataGridView dataGridView_prog;
        protected DataGridViewTextBoxColumn column_line_num;
        protected DataGridViewTextBoxColumn column_line;

        /// <summary>
        /// Owns the loaded lines and the parsed parameter model. It is created in the constructor
        /// before InitializeComponent and is never reassigned in this class, so the null checks on
        /// it below guard only against subclass changes.
        /// </summary>
        protected DriveParamFileData _fileData;

        protected IContainer components;
        SplitContainer splitContainer1;
        PropertyGrid propertyGrid1;
        private LabButtonsControl labButtonsControl1;

        /// <summary>
        /// The file-data events are subscribed before Clear and before the buttons are set up, so
        /// state changes raised by any later load reach this control.
        /// </summary>
        public DriveParamEditor()
        {
            _messageTitle = "Редактор параметров привода";
            _fileData = new DriveParamFileData();

            InitializeComponent();

            // Корректируем указатели внутренних обработчиков на хендлеры
            _fileData.ProcessState += new ChangeProcessState(_fileData_ProcessState);
            // ConvertFinished brings conversion results back here, where errors become message
            // boxes and successful models go to the property grid.
            _fileData.ConvertFinished += new ConvertFinished(_fileData_ConvertFinished);

            // Основное окно - редактируем
            dataGridView_prog.ReadOnly = false;

            // Добавляем обработчики на события редактирования
            dataGridView_prog.CellValuePushed += new DataGridViewCellValueEventHandler(dataGridView_prog_CellValuePushed);
            // KeyDown is the only route for adding and removing rows, because the designer turns
            // off AllowUserToAddRows and AllowUserToDeleteRows.
            dataGridView_prog.KeyDown += new KeyEventHandler(dataGridView_prog_KeyDown);

            // Очищаем привязанные к контролу данные
            Clear();

            // Кнопки
            InitButtonsControl();
            // UpdateButtons runs last because it needs the buttons that InitButtonsControl has
            // just tagged; with no server yet, the online, send and receive buttons start
            // disabled.
            UpdateButtons();
        }

        protected void InitButtonsControl()
        {
            // Setting Count to 7 here overrides the designer's 6, and it must come before the
            // ControlsArr[6] accesses below.
            labButtonsControl1.Count = 7;

            labButtonsControl1.ControlsArr[0].Text = "Open ...";
            labButtonsControl1.ControlsArr[0].Tag = ButtonsAssignment.Open;

            labButtonsControl1.ControlsArr[1].Text = "Edit ...";
            labButtonsControl1.ControlsArr[1].Tag = ButtonsAssignment.Edit;

            labButtonsControl1.ControlsArr[2].Text = "To Model";
            labButtonsControl1.ControlsArr[2].Tag = ButtonsAssignment.ConvertToModel;

            labButtonsControl1.ControlsArr[3].Text = "Save ...";
            labButtonsControl1.ControlsArr[3].Tag = ButtonsAssignment.Save;

            labButtonsControl1.ControlsArr[4].Text = "Send ...";
            labButtonsControl1.ControlsArr[4].Tag = ButtonsAssignment.Send;

            labButtonsControl1.ControlsArr[5].Text = "Recv ...";
            labButtonsControl1.ControlsArr[5].Tag = ButtonsAssignment.Receive;

            labButtonsControl1.ControlsArr[6].Text = "Online ...";
            labButtonsControl1.ControlsArr[6].Tag = ButtonsAssignment.Online;

            // Clicks are routed by the button's Tag, not by its position, so reordering the texts
            // here does not change which action a button runs.
            labButtonsControl1.ControlClickNum += labButtonsControl1_ControlClickNum;
        }

        /// <summary>
        /// Casting a null or foreign Tag throws, and the empty catch turns that into a null result,
        /// which callers treat as a missing button.
        /// </summary>
        protected virtual Button FindButton(ButtonsAssignment assign) { try
        {
            for (Int32 i = 0; i < labButtonsControl1.Count; ++i)
            {
                if ((ButtonsAssignment)labButtonsControl1.ControlsArr[i].Tag == assign)
                {
                    return labButtonsControl1.ControlsArr[i];
                }
            }
        } catch { }
            return null;}

        /// <summary>
        /// A missing button is silently ignored, so enabling an unknown assignment is harmless.
        /// </summary>
        protected virtual void InternalEnableButton(ButtonsAssignment assign, Boolean enable)
        {
            Button bt = FindButton(assign);
            if (bt == null)
            {
                return;
            }
            bt.Enabled = enable;
        }

        /// <summary>
        /// Fails with GenericError when the server reference has not been set, and leaves the
        /// buttons untouched in that case.
        /// </summary>
        protected override ErrorCodes InternalInitControl()
        {
            if (_Server == null)
            {
                return ErrorCodes.GenericError;
            }

            UpdateButtons();

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// A change in connection state only affects the send, receive and online buttons, which
        /// all depend on ConnectState.
        /// </summary>
        protected override void InternalChangeConnectState(ConnectStates state)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Safe to call from any thread: off the UI thread the refresh is queued with BeginInvoke
        /// and happens later, not before this method returns.
        /// </summary>
        protected void UpdateButtons()
        {
            if (this.InvokeRequired)
            {
                DlgVoid dlg = new DlgVoid(InternalUpdateButtons);
                this.BeginInvoke(dlg, null);
            }
            else
            {
                InternalUpdateButtons();
            }
        }

        /// <summary>
        /// Open and Edit are always enabled; To Model needs at least one text line; Save needs at
        /// least one parsed parameter; Send needs parameters and a connected server; Receive and
        /// Online need a server with NcFunctions in the Connected state.
        /// </summary>
        protected void InternalUpdateButtons()
        {
            Boolean convert_en = true;
            Boolean save_en = true;
            Boolean online_en = true;

            if ((_Server == null) ||
                (_Server.NcFunctions == null) ||
                (_Server.ConnectState != ConnectStates.Connected))
            {
                online_en = false;
            }

            // Count <= 0 disables saving, so an empty but non-null parameter collection counts as
            // having nothing to save.
            if ((_fileData == null) ||
                (_fileData.Parameters == null) ||
                (_fileData.Parameters.DriveParametersProp == null) ||
                (_fileData.Parameters.DriveParametersProp.Count <= 0))
            {
                save_en = false;
            }

            if ((_fileData == null) ||
                (_fileData.Lines == null) ||
                (_fileData.Lines.Count <= 0))
            {
                convert_en = false;
            }

            // Включаем кнопки
            InternalEnableButton(ButtonsAssignment.Open, true);
            InternalEnableButton(ButtonsAssignment.Edit, true);

            if (convert_en)
            {
                InternalEnableButton(ButtonsAssignment.ConvertToModel, true);
            }
            else
            {
                InternalEnableButton(ButtonsAssignment.ConvertToModel, false);
            }

            if (save_en)
            {
                InternalEnableButton(ButtonsAssignment.Save, true);
            }
            else
            {
                InternalEnableButton(ButtonsAssignment.Save, false);
            }

            // Send is enabled only when both conditions hold; for example, a parsed model with the
            // server disconnected enables Save but not Send.
            if (save_en && online_en)
            {
                InternalEnableButton(ButtonsAssignment.Send, true);
            }
            else
            {
                InternalEnableButton(ButtonsAssignment.Send, false);
            }

            if (online_en)
            {
                InternalEnableButton(ButtonsAssignment.Receive, true);
                InternalEnableButton(ButtonsAssignment.Online, true);
            }
            else
            {
                InternalEnableButton(ButtonsAssignment.Receive, false);
                InternalEnableButton(ButtonsAssignment.Online, false);
            }
        }

        /// <summary>
        /// The button strip takes a fixed 20-pixel band at the top and the split container fills
        /// the rest; with the designer size 569 by 348, the split container gets bounds (0, 20,
        /// 569, 328).
        /// </summary>
        protected override void ReallocateControls()
        {
            int cw = this.ClientSize.Width;
            int ch = this.ClientSize.Height;

            // Ширина всех остальных контролов
            int control_height = 20;

            // Верхняя и нижняя панели кнопок
            labButtonsControl1.SetBounds(0, 0, cw, control_height, BoundsSpecified.All);

            // Левая и правая панели
            splitContainer1.SetBounds(0, control_height, cw, ch - control_height, BoundsSpecified.All);
        }

        /// <summary>
        /// Any exception from the action, including an invalid Tag cast, is swallowed so a failing
        /// button click never reaches the form.
        /// </summary>
        private void labButtonsControl1_ControlClickNum(object sender, ControlClickData<Button> e) { try
        {
            ExecuteAction((ButtonsAssignment)e.control.Tag);
        } catch { } }

        /// <summary>
        /// Sets the caption used by InternalShowMessage; the constructor initialises it to a fixed
        /// title.
        /// </summary>
        public string MessageTitle
        {
            get { return _messageTitle; }
            set { _messageTitle = value; }
        }

        public event ConvertFinished ConvertFinished;
        public event ChangeProcessState ProcessState;
        /// <summary>
        /// Exceptions thrown by external subscribers are swallowed so that UpdateButtons still runs
        /// after every conversion, successful or not.
        /// </summary>
        protected virtual void FireConvertFinished(DriveParamConvertEventArgs args)
        {
            try { if (ConvertFinished != null) ConvertFinished(this, args); } catch { }
            // Обновляем кнопки
            UpdateButtons();
        }
        /// <summary>
        /// Buttons are refreshed only on ChangeState; progress and new-text updates pass through to
        /// subscribers without touching the buttons.
        /// </summary>
        protected virtual void FireChangeProcessState(ProcessEventArgs args)
        {
            try { if (ProcessState != null) ProcessState(this, args); } catch { }
            // Обновляем кнопки
            if (args.updateKind == SessionUpdateKind.ChangeState)
            {
                UpdateButtons();
            }
        }

        [NonSerialized]
        protected Encoding _encoding = LabConst.utf8_encoding;
        /// <summary>
        /// Chooses the worker-thread path for loads and saves; when false, the Internal methods run
        /// directly on the caller's thread and their error codes are returned.
        /// </summary>
        protected Boolean _use_handle_thread = true;
        public string _messageTitle = "";

        /// <summary>
        /// On success, a Model_to_nc_file result is reloaded into the grid from args.fileName and
        /// the new model is shown in the property grid.
        /// </summary>
        private void _fileData_ConvertFinished(object sender, DriveParamConvertEventArgs args)
        {
            if (args.error == ErrorCodes.NoError)
            {
                if (args.kind == ConvertKind.Model_to_nc_file)
                {
                    LoadFile(args.fileName);
                }

                SafeSetPropGridObject(args.drive_parameters);
                // Only failures reach the message below; both paths reach FireConvertFinished.
            }
            else
            {
                // An empty text suppresses the message box, so each case below leaves text empty
                // when it lacks the detail it needs.
                String text = "";

                switch (args.kind)
                {
                    case ConvertKind.Model_to_nc_file:
                        {
                            if (string.IsNullOrEmpty(args.fileName))
                                break;
                            text = "Не удалось конвертировать файл в NC формат";
                            text += " " + args.fileName;
                            break;
                        }
                    case ConvertKind.NC_file_to_Model:
                    case ConvertKind.TC2_file_to_model:
                        {
                            if (string.IsNullOrEmpty(args.fileName))
                                break;
                            text = "Не удалось конвертировать файл";
                            text += " " + args.fileName;
                            if (args.line_num <= 0)
                                break;
                            text += ", ошибка в строке " + args.line_num;
                            break;
                        }
                    case ConvertKind.Model_to_velretor_file:
                    case ConvertKind.Model_to_br_file:
                    case ConvertKind.Model_to_TC2_file:
                        {
                            if (args.drive_parameter == null)
                                break;
                            text = "Не удалось конвертировать параметр";
                            // The position is shown one-based with the total count; for a
                            // parameter at index 4 of 20 the text gets " 5/20" before the
                            // description.
                            Int32 pnum = 0;
                            Int32 pcount = 0;
                            if (args.drive_parameters != null)
                            {
                                pcount = args.drive_parameters.ParamCount;
                                pnum = args.drive_parameters.FindParameterIndex(args.drive_parameter);
                                if ((pnum >= 0) && (pcount > 0))
                                {
                                    text = text + " " + (pnum + 1) + "/" + pcount;
                                }
                            }
                            text += " " + args.drive_parameter.GetDescription();
                            break;
                        }
                    // Unknown produces no message at all, while any kind not listed falls to
                    // default and shows a generic text.
                    case ConvertKind.Unknown:
                        break;
                    default:
                        text = "Не опознанный формат конверсии";
                        break;
                }
                if (!string.IsNullOrEmpty(text))
                {
                    ShowMessage(text);
                }
            }

            FireConvertFinished(args);
        }

        /// <summary>
        /// The assignment is queued with BeginInvoke when called off the UI thread, so the property
        /// grid may still show the old object briefly after this returns.
        /// </summary>
        protected virtual void SafeSetPropGridObject(Object obj) { try
        {
            if (this.InvokeRequired)
            {
                VoidDlgObject dlg = new VoidDlgObject(InternalSetSetPropGridObject);
                this.BeginInvoke(dlg, new object[] { obj });
            }
            else
            {
                InternalSetSetPropGridObject(obj);
            }
        } catch { } }

        /// <summary>
        /// Passing null clears the property grid; the edit paths do this whenever the text changes
        /// and no longer matches the displayed model.
        /// </summary>
        protected virtual void InternalSetSetPropGridObject(Object obj) { try
        {
            if (propertyGrid1 == null)
            {
                return;
            }

            propertyGrid1.SelectedObject = obj;
        } catch { } }

        /// <summary>
        /// Only unmodified keys are handled, and none while a cell is being edited, so Enter and
        /// Delete inside an open editor keep their normal meaning.
        /// </summary>
        void dataGridView_prog_KeyDown(object sender, KeyEventArgs e)
        {
            // Редактируем кейдауном
            if (e.Control ||
                e.Shift ||
                e.Alt)
            {
                return;
            }
            if (dataGridView_prog.IsCurrentCellInEditMode)
            {
                return;
            }

            switch (e.KeyCode)
            {
                // Enter inserts an empty line before the current row, or appends one when there is
                // no current row, for example in an empty grid.
                case Keys.Enter:
                    {
                        if (dataGridView_prog.CurrentRow == null)
                        {
                            InternalAddLine("");
                        }
                        else
                        {
                            InternalInsertLine(dataGridView_prog.CurrentRow.Index, "");
                        }
                        break;
                    }
                case Keys.Delete:
                    {
                        if (dataGridView_prog.CurrentRow != null)
                        {
                            InternalDeleteLine(dataGridView_prog.CurrentRow.Index);
                        }
                        break;
                    }
            }
        }
        /// <summary>
        /// Off the UI thread the append is queued with BeginInvoke, so it takes effect later and
        /// gives no success result to the caller.
        /// </summary>
        public virtual void AddLine(string line) { try
        {
            if (this.InvokeRequired)
            {
                VoidDlgString dlg = new VoidDlgString(InternalAddLine);
                this.BeginInvoke(dlg, new object[] { line });
            }
            else
            {
                InternalAddLine(line);
            }
        } catch { } }
        /// <summary>
        /// The grid row is added only when the file data accepted the line, keeping the grid's row
        /// count equal to the line count.
        /// </summary>
        protected virtual void InternalAddLine(string line)
        {
            if (!_fileData.AddLine(line))
            {
                return;
            }

            // Сбрасываем линкованные объекты
            SafeSetPropGridObject(null);

            // Если линию добавили успешно - добавляем запись таблицы
            dataGridView_prog.Rows.Add();
            dataGridView_prog.Refresh();
        }

        public virtual void InsertLine(int index_before, string line) { try
        {
            if (this.InvokeRequired)
            {
                VoidDlgIntString dlg = new VoidDlgIntString(InternalInsertLine);
                this.BeginInvoke(dlg, new object[] { index_before, line });
            }
            else
            {
                InternalInsertLine(index_before, line);
            }
        } catch { } }
        /// <summary>
        /// Because cell values come from CellValueNeeded by index, appending one row is enough
        /// after an insert; rows from index_before onward simply show shifted lines on refresh.
        /// </summary>
        protected virtual void InternalInsertLine(int index_before, string line)
        {
            if (!_fileData.InsertLine(index_before, line))
            {
                return;
            }

            // Сбрасываем линкованные объекты
            SafeSetPropGridObject(null);

            // Если линию добавили успешно - добавляем запись таблицы
            dataGridView_prog.Rows.Add();
            dataGridView_prog.Refresh();
        }

        public virtual void DeleteLine(Int32 index) { try
        {
            if (this.InvokeRequired)
            {
                VoidDlgInt dlg = new VoidDlgInt(InternalDeleteLine);
                this.BeginInvoke(dlg, new object[] { index });
            }
            else
            {
                InternalDeleteLine(index);
            }
        } catch { } }
        /// <summary>
        /// Out-of-range indexes are ignored, and so is a delete the file data refuses, leaving grid
        /// and data unchanged.
        /// </summary>
        protected virtual void InternalDeleteLine(Int32 index)
        {
            // Проверяем возможность удаления
            if ((_fileData == null) ||
                (_fileData.Lines == null) ||
                (index < 0) ||
                (index >= _fileData.Lines.GetCount()))
            {
                return;
            }

            // Удаляем линию
            if (!_fileData.DeleteLine(index))
            {
                return;
            }

            // Сбрасываем линкованные объекты
            SafeSetPropGridObject(null);

            // The grid row at the same index is removed after the data line, so both counts drop
            // by one together.
            dataGridView_prog.Rows.RemoveAt(index);
        }

        /// <summary>
        /// Virtual mode calls this when a cell edit is committed; the edited text is written back
        /// to the file data by row index.
        /// </summary>
        void dataGridView_prog_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            SetLineValue(e.RowIndex, e.Value.ToString());
        }

        /// <summary>
        /// Writes one line of text; an index outside 0 to LinesCount minus 1 is silently ignored.
        /// </summary>
        public virtual void SetLineValue(int index, string text)
        {
            if ((_fileData == null) ||
                (_fileData.Lines == null) ||
                (index < 0) ||
                (index >= _fileData.Lines.GetCount()))
            {
                return;
            }

            _fileData.SetLineValue(index, text);

            // Сбрасываем линкованные объекты
            SafeSetPropGridObject(null);
        }

        /// <summary>
        /// Returns 0 when no lines are loaded instead of failing.
        /// </summary>
        public virtual int LinesCount
        {
            get
            {
                if ((_fileData == null) ||
                    (_fileData.Lines == null))
                {
                    return 0;
                }
                return _fileData.Lines.GetCount();
            }
        }

        /// <summary>
        /// Returns null rather than throwing for a missing line collection or an index out of
        /// range.
        /// </summary>
        public virtual string GetLineValue(int index)
        {
            if ((_fileData == null) ||
                (_fileData.Lines == null) ||
                (index < 0) ||
                (index >= _fileData.Lines.GetCount()))
            {
                return null;
            }
            return _fileData.Lines.GetAt(index);
        }

        /// <summary>
        /// Turns file-data progress into header text: NewText clears the property grid, ChangeState
        /// shows the current parameter model, and any other kind is shown as a percentage.
        /// </summary>
        private void _fileData_ProcessState(object sender, ProcessEventArgs args)
        {
            String text = "";

            switch (args.updateKind)
            {
                case SessionUpdateKind.NewText:
                    {
                        // Сбрасываем линкованные объекты
                        SafeSetPropGridObject(null);
                        text = args.text;
                        break;
                    }
                case SessionUpdateKind.ChangeState:
                    {
                        // Актуализируем линкованные объекты
                        if ((_fileData != null) &&
                            (_fileData.Parameters != null))
                        {
                            SafeSetPropGridObject(_fileData.Parameters);
                        }

                        text = args.text;
                        break;
                    }
                default:
                    {
                        // A non-positive maximum is forced to 1 to avoid dividing by zero; this
                        // changes args itself, so FireChangeProcessState subscribers see the
                        // adjusted value.
                        if (args.maxValue <= 0)
                        {
                            args.maxValue = 1;
                        }
                        // For example curValue 30 and maxValue 120 give 25.0, shown as the text
                        // followed by " 25.0 % ".
                        Double pos = 100.0 * args.curValue / args.maxValue;
                        text = args.text + " " + pos.ToString("F1") + " % ";
                        break;
                    }
            }

            SafeSetHeaderText(text);

            FireChangeProcessState(args);
        }

        /// <summary>
        /// Thread-safe entry for the header text, queued with BeginInvoke when called off the UI
        /// thread.
        /// </summary>
        protected virtual void SafeSetHeaderText(string text) { try
        {
            if (this.InvokeRequired)
            {
                VoidDlgString dlg = new VoidDlgString(InternalSetHeaderText);
                this.BeginInvoke(dlg, new object[] { text });
            }
            else
            {
                InternalSetHeaderText(text);
            }
        } catch { } }
        /// <summary>
        /// The header of the text column serves as the status line for progress, file names and
        /// errors.
        /// </summary>
        protected virtual void InternalSetHeaderText(String text) { try
        {
            column_line.HeaderCell.Value = text;
            dataGridView_prog.Refresh();
        } catch { } }

        /// <summary>
        /// Builds the split layout with the line grid in Panel1 and the property grid in Panel2.
        /// The grid runs in virtual mode with CellValueNeeded attached, so it never stores line
        /// text itself.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.dataGridView_prog = new System.Windows.Forms.DataGridView();
            this.column_line_num = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column_line = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.labButtonsControl1 = new LabButtonsControl();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_prog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView_prog
            // 
            this.dataGridView_prog.AllowUserToAddRows = false;
            this.dataGridView_prog.AllowUserToDeleteRows = false;
            this.dataGridView_prog.AllowUserToOrderColumns = true;
            this.dataGridView_prog.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView_prog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_prog.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.column_line_num,
            this.column_line});
            this.dataGridView_prog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_prog.Location = new System.Drawing.Point(0, 0);
            this.dataGridView_prog.MultiSelect = false;
            this.dataGridView_prog.Name = "dataGridView_prog";
            this.dataGridView_prog.RowHeadersVisible = false;
            this.dataGridView_prog.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_prog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_prog.ShowRowErrors = false;
            this.dataGridView_prog.Size = new System.Drawing.Size(172, 285);
            this.dataGridView_prog.TabIndex = 0;
            this.dataGridView_prog.VirtualMode = true;
            this.dataGridView_prog.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView_prog_CellValueNeeded);
            // 
            // column_line_num
            // 
            this.column_line_num.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            this.column_line_num.Frozen = true;
            this.column_line_num.HeaderText = "№";
            this.column_line_num.Name = "column_line_num";
            this.column_line_num.ReadOnly = true;
            this.column_line_num.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.column_line_num.Width = 5;
            // 
            // column_line
            // 
            this.column_line.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.column_line.HeaderText = "";
            this.column_line.MinimumWidth = 50;
            this.column_line.Name = "column_line";
            this.column_line.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(60, 47);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView_prog);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Size = new System.Drawing.Size(393, 285);
            this.splitContainer1.SplitterDistance = 172;
            this.splitContainer1.TabIndex = 1;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid1.Size = new System.Drawing.Size(217, 285);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            // 
            // labButtonsControl1
            // 
            this.labButtonsControl1.Count = 6;
            this.labButtonsControl1.FillLastItem = false;
            this.labButtonsControl1.Location = new System.Drawing.Point(67, 12);
            this.labButtonsControl1.Name = "labButtonsControl1";
            this.labButtonsControl1.Size = new System.Drawing.Size(362, 26);
            this.labButtonsControl1.TabIndex = 2;
            this.labButtonsControl1.Vert = false;
            // 
            // DriveParamEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labButtonsControl1);
            this.Controls.Add(this.splitContainer1);
            this.Name = "DriveParamEditor";
            this.Size = new System.Drawing.Size(569, 348);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_prog)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here; other child controls are
            // left to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Exposes _use_handle_thread, which chooses between worker-thread and direct execution for
        /// LoadAndConvertText, LoadAndConvertFile and SaveModelToFile.
        /// </summary>
        public virtual Boolean UseHandleThread
        {
            get { return _use_handle_thread; }
            set { _use_handle_thread = value; }
        }

        /// <summary>
        /// Loads text without conversion, since DriveParametersFormat.Unknown stops
        /// InternalLoadText before ConvertToModel.
        /// </summary>
        public virtual ErrorCodes LoadText(String text)
        {
            return LoadAndConvertText(text, DriveParametersFormat.Unknown);
        }

        /// <summary>
        /// Чтение из строки
        /// </summary>
        /// <param name="text">текст с информацией о параметрах</param>
        /// <param name="format">((формат текста)), который необходимо конвертировать в ((модель параметров))</param>
        /// <returns>ErrorCodes - код ошибки</returns>
        public virtual ErrorCodes LoadAndConvertText(String text, DriveParametersFormat format)
        {
            // With threading off, the text is read and the grid filled on the caller's thread and
            // the real result is returned.
            if (!_use_handle_thread)
            {
                return InternalLoadText(text, format);
            }

            try
            {
                // An empty filename in the thread data makes LoadThreadFunc choose the text path.
                DriveParamEditorThreadData fvt = new DriveParamEditorThreadData();

                fvt.fv = this;
                fvt.filename = "";
                fvt.text = text;
                fvt.format = format;

                Thread tr = new Thread(LoadThreadFunc);
                tr.Start(fvt);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            // On the thread path NoError only means the worker started; read failures are reported
            // later through ShowMessage and the grid header.
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Loads a file without conversion; the text appears in the grid and the model is left
        /// unchanged.
        /// </summary>
        public virtual ErrorCodes LoadFile(String fileName)
        {
            return LoadAndConvertFile(fileName, DriveParametersFormat.Unknown);
        }

        /// <summary>
        /// Загрузка с форматированием
        /// </summary>
        /// <param name="fileName">Имя файла, содержащего информацию о параметрах</param>
        /// <param name="format">((Формат файла)), который необходимо конвертировать в ((модель параметров))</param>
        /// <returns>ErrorCodes - код ошибки</returns>
        public virtual ErrorCodes LoadAndConvertFile(String fileName, DriveParametersFormat format)
        {
            // With threading off, the file is read and the grid filled on the caller's thread and
            // the real result is returned.
            if (!_use_handle_thread)
            {
                return InternalLoadFile(fileName, format);
            }

            try
            {
                DriveParamEditorThreadData fvt = new DriveParamEditorThreadData();

                fvt.fv = this;
                fvt.filename = fileName;
                fvt.format = format;
                fvt.text = "";

                Thread tr = new Thread(LoadThreadFunc);
                tr.Start(fvt);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            // As with text loading, NoError here only confirms that the worker thread was started.
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Carries the editor, format and source to the static thread entry points; for loads, an
        /// empty filename selects the text path.
        /// </summary>
        public class DriveParamEditorThreadData
        {
            public DriveParamEditor fv;
            public DriveParametersFormat format;
            public String filename = "";
            public String text = "";
        }

        /// <summary>
        /// Runs on the worker thread. The error code returned by the Internal methods is discarded,
        /// and any exception, including one from a wrong argument type, ends the thread silently.
        /// </summary>
        public static void LoadThreadFunc(object arg) { try
        {
            DriveParamEditorThreadData fvt = arg as DriveParamEditorThreadData;
            if (string.IsNullOrEmpty(fvt.filename))
            {
                fvt.fv.InternalLoadText(fvt.text, fvt.format);
            }
            else
            {
                fvt.fv.InternalLoadFile(fvt.filename, fvt.format);
            }
        } catch { } }

        /// <summary>
        /// Внутренняя функция загрузки текста для выполнения в отдельном потоке
        /// </summary>
        /// <param name="text">текст, подлежащий конвертированию в модель параметров</param>
        /// <param name="format">формат текста, который необходимо конвертировать в модель параметров</param>
        /// <returns>код ошибки</returns>
        protected virtual ErrorCodes InternalLoadText(String text, DriveParametersFormat format)
        {
            ErrorCodes err = ErrorCodes.NoError;

            err = _fileData.LoadText(text, _encoding);
            if (err != ErrorCodes.NoError)
            {
                ShowMessage("Не удалось прочитать текст");
                return err;
            }

            try
            {
                // From a worker thread the grid step is queued with BeginInvoke, so its result is
                // lost and this returns NoError; on the UI thread it runs inline and its result is
                // returned.
                if (this.InvokeRequired)
                {
                    ErrorCodesDlgFormat dlg = new ErrorCodesDlgFormat(InternalLoadText);
                    this.BeginInvoke(dlg, new object[] { format });
                }
                else
                {
                    return InternalLoadText(format);
                }
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Внутренняя функция загрузки и конвертирования текстового файла для запуска в отдельном потоке
        /// </summary>
        /// <param name="fileName">имя файла, подлежащего конвертированию в модель параметров</param>
        /// <param name="format">((Формат файла)), который необходимо конвертировать в ((модель параметров))</param>
        /// <returns>код ошибки</returns>
        protected virtual ErrorCodes InternalLoadFile(String fileName, DriveParametersFormat format)
        {
            ErrorCodes err = ErrorCodes.NoError;

            err = _fileData.LoadFile(fileName, _encoding);
            if (err != ErrorCodes.NoError)
            {
                ShowMessage("Не удалось прочитать файл " + fileName);
                return err;
            }

            try
            {
                // From a worker thread the grid step is queued and this returns NoError; on the UI
                // thread its own result is returned.
                if (this.InvokeRequired)
                {
                    ErrorCodesDlgFormat dlg = new ErrorCodesDlgFormat(InternalLoadFile);
                    this.BeginInvoke(dlg, new object[] { format });
                }
                else
                {
                    return InternalLoadFile(format);
                }
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Must run on the UI thread. It rebuilds the grid row count from the loaded lines and,
        /// unless format is Unknown, remembers the format and starts ConvertToModel.
        /// </summary>
        public virtual ErrorCodes InternalLoadText(DriveParametersFormat format)
        {
            dataGridView_prog.Rows.Clear();
            if ((_fileData.Lines == null) ||
                (_fileData.Lines.Count <= 0))
            {
                return ErrorCodes.GenericError;
            }

            Int32 lines = _fileData.Lines.Count;
            // Fewer than 400 lines give a step of 3 or less and are added in one call; larger
            // inputs are added in chunks of about one percent with progress in the header.
            Int32 step = lines / 100;
            if (step <= 3)
            {
                try
                {
                    dataGridView_prog.Rows.Add(_fileData.Lines.Count);
                }
                catch
                {
                    Clear();
                    SafeSetHeaderText("Ошибка при обработке текста");
                    return ErrorCodes.GenericError;
                }
            }
            else
            {
                Int32 show = 0;
                Int32 left = lines;
                Int32 count = step;
                Double cur = 0.0;
                String text = "";
                while (left > 0)
                {
                    // The last chunk takes whatever is left; for 450 lines the step is 4, giving
                    // 112 chunks of 4 and a final chunk of 2.
                    if (left <= step)
                        count = left;

                    show += count;
                    left -= count;

                    try
                    {
                        dataGridView_prog.Rows.Add(count);
                        // DoEvents lets the header and grid repaint between chunks, because this
                        // loop runs on the UI thread and would otherwise block painting.
                        Application.DoEvents();
                    }
                    catch
                    {
                        Clear();
                        SafeSetHeaderText("Ошибка при обработке текста");
                        return ErrorCodes.GenericError;
                    }

                    // After the first of 100 chunks of a 1000-line file, show is 10 and the header
                    // reads "Добавлено 1.0 % строк".
                    cur = 100.0 * show / lines;
                    text = "Добавлено " + cur.ToString("F1") + " % строк";
                    SafeSetHeaderText(text);
                }

                // Once all rows are added, the header shows the file name in place of the progress
                // text.
                text = _fileData.FileName;
                SafeSetHeaderText(text);
            }

            // Clear disables the grid, so it is enabled again only after a successful fill.
            dataGridView_prog.Enabled = true;
            dataGridView_prog.Invalidate();

            if (format == DriveParametersFormat.Unknown)
            {
                return ErrorCodes.NoError;
            }

            // The format is stored before conversion so EditCurFile can reuse it when the text is
            // edited and saved back.
            _cur_text_format = format;
            return ConvertToModel(format);
        }

        /// <summary>
        /// Format of the text last converted by a load; InternalClear resets it to Unknown.
        /// </summary>
        protected DriveParametersFormat _cur_text_format;
        /// <summary>
        /// File variant of the grid step; it follows the same chunking, progress and conversion
        /// rules but includes the file name in progress and error texts.
        /// </summary>
        public virtual ErrorCodes InternalLoadFile(DriveParametersFormat format)
        {
            dataGridView_prog.Rows.Clear();
            if ((_fileData.Lines == null) ||
                (_fileData.Lines.Count <= 0))
            {
                return ErrorCodes.GenericError;
            }

            Int32 lines = _fileData.Lines.Count;
            Int32 step = lines / 100;
            if (step <= 3)
            {
                try
                {
                    dataGridView_prog.Rows.Add(_fileData.Lines.Count);
                }
                catch
                {
                    Clear();
                    SafeSetHeaderText("Ошибка при обработке файла" + _fileData.FileName);
                    return ErrorCodes.GenericError;
                }
            }
            else
            {
                Int32 show = 0;
                Int32 left = lines;
                Int32 count = step;
                Double cur = 0.0;
                String text = "";
                while (left > 0)
                {
                    if (left <= step)
                        count = left;

                    show += count;
                    left -= count;

                    try
                    {
                        dataGridView_prog.Rows.Add(count);
                        Application.DoEvents();
                    }
                    catch
                    {
                        Clear();
                        SafeSetHeaderText("Ошибка при обработке файла" + _fileData.FileName);
                        return ErrorCodes.GenericError;
                    }

                    cur = 100.0 * show / lines;
                    text = "Добавлено " + cur.ToString("F1") + " % строк " + _fileData.FileName;
                    SafeSetHeaderText(text);
                }

                text = _fileData.FileName;
                SafeSetHeaderText(text);
            }

            dataGridView_prog.Enabled = true;
            dataGridView_prog.Invalidate();

            if (format == DriveParametersFormat.Unknown)
            {
                return ErrorCodes.NoError;
            }

            _cur_text_format = format;
            return ConvertToModel(format);
        }

        /// <summary>
        /// Thread-safe entry for InternalClear; off the UI thread the clear is queued, and
        /// exceptions are swallowed.
        /// </summary>
        public virtual void Clear()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    VoidDlgVoid dlg = new VoidDlgVoid(InternalClear);
                    this.BeginInvoke(dlg, null);
                }
                else
                {
                    InternalClear();
                }
            }
            catch { }
        }

        /// <summary>
        /// Empties the grid and header and forgets the current format; the lines held by the file
        /// data are not cleared here.
        /// </summary>
        protected virtual void InternalClear()
        {
            dataGridView_prog.Enabled = false;
            dataGridView_prog.Rows.Clear();
            SafeSetHeaderText("");
            dataGridView_prog.Invalidate();

            _cur_text_format = DriveParametersFormat.Unknown;
        }

        public virtual DriveParamFileData FileData
        {
            get { return _fileData; }
        }

        /// <summary>
        /// Supplies every visible cell in virtual mode: the number column shows 1-based positions,
        /// for example row index 0 as "1", and the text column shows the stored line.
        /// </summary>
        void dataGridView_prog_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // Rows beyond the line count, which can exist briefly while rows and lines are
            // updated, show an empty cell instead of throwing.
            if ((_fileData.Lines == null) ||
                (e.RowIndex < 0) ||
                (e.RowIndex >= _fileData.Lines.GetCount()))
            {
                e.Value = string.Empty;
                return;
            }

            try
            {
                if (e.ColumnIndex == column_line_num.Index)
                {
                    e.Value = (e.RowIndex + 1).ToString();
                }
                else if (e.ColumnIndex == column_line.Index)
                {
                    e.Value = _fileData.Lines.GetAt(e.RowIndex);
                }
                else
                {
                    e.Value = string.Empty;
                }
            }
            catch { e.Value = string.Empty; }
        }

        /// <summary>
        /// Hidden from the designer so it is never serialised into form code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Encoding Encoding
        {
            get { return _encoding; }
            // Changing the encoding of a loaded file rereads that file without conversion, so the
            // grid shows it decoded with the new encoding.
            set { _encoding = value; if (_fileData.IsLoaded) LoadAndConvertFile(_fileData.FileName, DriveParametersFormat.Unknown); }
        }

        /// <summary>
        /// Конвертация в модель
        /// </summary>
        /// <param name="format">формат, в котором хранятся параметры в открытом файле</param>
        /// <returns>ErrorCodes - код ошибки</returns>
        public virtual ErrorCodes ConvertToModel(DriveParametersFormat format)
        {
            if (_fileData == null)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes err = _fileData.ConvertToModel(format);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Passes through to the file data with a null guard and returns its error code unchanged.
        /// </summary>
        public virtual ErrorCodes ConvertToLineList(String filename, DriveParametersFormat format)
        {
            if (_fileData == null)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes err = _fileData.ConvertToLineList(filename, format);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Сохранение модели параметров в файл
        /// </summary>
        /// <param name="filename">имя файла</param>
        /// <param name="format">((формат выходного файла)), на основе модели параметров</param>
        /// <returns>ErrorCodes - код ошибки</returns>
        public virtual ErrorCodes SaveModelToFile(String filename, DriveParametersFormat format)
        {
            if (_fileData == null)
            {
                return ErrorCodes.GenericError;
            }

            if (String.IsNullOrEmpty(filename))
            {
                ShowMessage("Пустое имя файла");
                return ErrorCodes.GenericError;
            }

            if ((_fileData.Parameters == null) ||
                (_fileData.Parameters.DriveParametersProp == null) ||
                (_fileData.Parameters.DriveParametersProp.Count <= 0))
            {
                ShowMessage("Нечего сохранять");
                return ErrorCodes.GenericError;
            }

            // VELRETOR_PAR and BR_PAR_AND_VELRETOR_PAR can be written from any model. Every other format
            // must equal the model's own format.
            switch (format)
            {
                case DriveParametersFormat.TC2STARTUP:
                case DriveParametersFormat.NC:
                    break;
                default:
                    {
                        if (_fileData.Parameters.Format != format)
                        {
                            ShowMessage("Несовместимый формат параметров в файле " + filename);
                            return ErrorCodes.GenericError;
                        }
                        break;
                    }
            }

            if (!_use_handle_thread)
            {
                return SafeInternalSaveModelToFile(filename, format);
            }

            try
            {
                // The text field keeps its default empty string; SaveModelToFileThreadFunc reads
                // only filename and format.
                DriveParamEditorThreadData fvt = new DriveParamEditorThreadData();

                fvt.fv = this;
                fvt.filename = filename;
                fvt.format = format;

                Thread tr = new Thread(SaveModelToFileThreadFunc);
                tr.Start(fvt);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// The worker only marshals the save back to the UI thread; its error code is discarded and
        /// any exception is swallowed.
        /// </summary>
        public static void SaveModelToFileThreadFunc(object arg) { try
        {
            DriveParamEditorThreadData fvt = arg as DriveParamEditorThreadData;
            fvt.fv.SafeInternalSaveModelToFile(fvt.filename, fvt.format);
        } catch { } }

        /// <summary>
        /// Вспомогательная функция вывода в диалоговом потоке
        /// </summary>
        protected virtual ErrorCodes SafeInternalSaveModelToFile(String filename, DriveParametersFormat format)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    ErrorCodesDlgFilenameFormat dlg = new ErrorCodesDlgFilenameFormat(InternalSaveModelToFile);
                    this.BeginInvoke(dlg, new object[] { filename, format });
                }
                else
                {
                    return InternalSaveModelToFile(filename, format);
                }
            }
            catch
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes InternalSaveModelToFile(String filename, DriveParametersFormat format)
        {
            ErrorCodes err = ErrorCodes.NoError;

            // Saving in the model's own format clears the grid first, while NC and TC2STARTUP
            // saves leave the current text shown.
            switch (format)
            {
                case DriveParametersFormat.TC2STARTUP:
                case DriveParametersFormat.NC:
                    break;
                default:
                    {
                        Clear();
                        break;
                    }
            }

            err = _fileData.SaveModelToFile(filename, format);
            if (err != ErrorCodes.NoError)
            {
                // Only GenericError from the file data shows the nothing-to-write message; other
                // codes are returned without a message.
                if (err == ErrorCodes.GenericError)
                {
                    ShowMessage("Нечего записывать");
                }
                return err;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Конвертация файла из текста в модель параметров
        /// </summary>
        /// <returns>ErrorCodes - код ошибки</returns>
        public virtual ErrorCodes ConvertCurrentDataToModel()
        {
            if (_fileData == null)
            {
                ShowMessage("Нечего конвертировать");
                return ErrorCodes.GenericError;
            }

            ErrorCodes err = _fileData.TryConvertToModel();
            if (err != ErrorCodes.NoError)
            {
                ShowMessage("Ошибка запуска конверсии");
                return err;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Uses Invoke rather than BeginInvoke, so a worker thread that reports an error waits
        /// until the user closes the message box.
        /// </summary>
        protected virtual void ShowMessage(String msg) { try
        {
            if (this.InvokeRequired)
            {
                VoidDlgString dlg = new VoidDlgString(InternalShowMessage);
                this.Invoke(dlg, new object[] { msg });
            }
            else
            {
                InternalShowMessage(msg);
            }
        } catch { } }
        protected virtual void InternalShowMessage(String msg)
        {
            MessageBox.Show(this, msg, _messageTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// One-shot handler attached by the Open action: on the first ChangeState event it detaches
        /// itself and, if lines were loaded, starts conversion to the model.
        /// </summary>
        private void _fileData_ProcessStateExecAction(object sender, ProcessEventArgs args)
        {
            if (args.updateKind != SessionUpdateKind.ChangeState)
            {
                return;
            }

            // Удаляем себя
            try
            {
                // Detaching before converting keeps a ChangeState raised by the conversion itself
                // from starting another conversion.
                _fileData.ProcessState -= _fileData_ProcessStateExecAction;
            }
            catch { }

            try
            {
                if ((_fileData.Lines != null) &&
                    (_fileData.Lines.Count > 0))
                {
                    ConvertCurrentDataToModel();
                }
            }
            catch { }
        }

        /// <summary>
        /// Does nothing when the file data is missing, and ends with a button refresh unless a
        /// dialog was cancelled, which returns early.
        /// </summary>
        public void ExecuteAction(ButtonsAssignment assign)
        {
            if (_fileData == null)
            {
                return;
            }

            DriveParametersFormat save_format = DriveParametersFormat.Unknown;
            switch (assign)
            {
                case ButtonsAssignment.Open:
                    {
                        using (OpenFileDialog dlg = new OpenFileDialog())
                        {
                            // Three filter entries give FilterIndex 1, 2 and 3; only index 2, the
                            // all-files entry, loads with TC2 conversion, while 1 and 3 load the
                            // text without conversion.
                            dlg.Filter =
                                "Файлы параметров (*.par)|*.par|" +
                                "Файлы параметров (*.*)|*.*|" +
                                "Файлы TwinCAT параметров (*.csv)|*.csv";
                            dlg.FilterIndex = 1;
                            if (dlg.ShowDialog() != DialogResult.OK)
                            {
                                return;
                            }
                            save_format = DriveParametersFormat.Unknown;

                            // Attached before the load starts so the ChangeState from the load
                            // triggers conversion through _fileData_ProcessStateExecAction.
                            _fileData.ProcessState += new ChangeProcessState(_fileData_ProcessStateExecAction);
                            if (dlg.FilterIndex == 2)
                            {
                                save_format = DriveParametersFormat.TC2;
                                LoadAndConvertFile(dlg.FileName, save_format);
                            }
                            else
                            {
                                LoadFile(dlg.FileName);
                            }
                        }
                        break;
                    }
                case ButtonsAssignment.Edit:
                    {
                        EditCurFile();
                        break;
                    }
                case ButtonsAssignment.ConvertToModel:
                    {
                        ConvertCurrentDataToModel();
                        break;
                    }
                case ButtonsAssignment.Save:
                    {
                        // The offered filters depend on the model's current format; reading
                        // Parameters.Format assumes a model exists, which the Save button's
                        // enabled state requires.
                        using (SaveFileDialog dlg = new SaveFileDialog())
                        {
                            String span_par = "Файлы TwinCAT параметров (*.csv)|*.csv|" +
                                              "Файлы TwinCAT параметров (*.*)|*.*";
                            String velretor_par = "Файлы VELRETOR параметров (*.par)|*.par|" +
                                             "Файлы VELRETOR параметров (*.*)|*.*";
                            String br_par = "Файлы BR параметров (*.par)|*.par|" +
                                            "Файлы BR параметров (*.*)|*.*";
                            String nc_par = "Файлы NC параметров (*.par)|*.par|" +
                                            "Файлы NC параметров (*.*)|*.*";
                            String tct_par = "Файлы TwinCAT startup (*.xml)|*.xml";
                            if (_fileData.Parameters.Format == DriveParametersFormat.NC)
                            {
                                dlg.Filter = nc_par + "|" + velretor_par + "|" + tct_par;
                                dlg.FilterIndex = 1;
                                if (dlg.ShowDialog() != DialogResult.OK)
                                {
                                    return;
                                }

                                // Filter pairs give indices 1,2 (NC), 3,4 (the model's own format)
                                // and 5 (startup xml). Indices 1 and 2 save as BR_PAR_AND_VELRETOR_PAR,
                                // 5 as VELRETOR_PAR, and 3 or 4 in the model's own format.
                                switch (dlg.FilterIndex)
                                {
                                    case 1:
                                    case 2:
                                        save_format = DriveParametersFormat.NC;
                                        break;
                                    case 5:
                                        save_format = DriveParametersFormat.TC2STARTUP;
                                        break;
                                    default:
                                        save_format = DriveParametersFormat.NC;
                                        break;
                                }
                            }
                            else if (_fileData.Parameters.Format == DriveParametersFormat.BR)
                            {
                                // With a BR model the filters give indices 1 and 2 for NC, 3 and 4
                                // for BR, and 5 for the startup xml.
                                dlg.Filter = nc_par + "|" + br_par + "|" + tct_par;
                                dlg.FilterIndex = 1;
                                if (dlg.ShowDialog() != DialogResult.OK)
                                {
                                    return;
                                }

                                // Indices 1 and 2 save as NC, 5 as TC2STARTUP, and 3 or 4 fall to
                                // default and save as BR.
                                switch (dlg.FilterIndex)
                                {
                                    case 1:
                                    case 2:
                                        save_format = DriveParametersFormat.NC;
                                        break;
                                    case 5:
                                        save_format = DriveParametersFormat.TC2STARTUP;
                                        break;
                                    default:
                                        save_format = DriveParametersFormat.BR;
                                        break;
                                }
                            }
                            else if (_fileData.Parameters.Format == DriveParametersFormat.TC2)
                            {
                                // With a TC2 model only two filter pairs are offered: 1 and 2 save
                                // as NC, and 3 or 4 save as TC2.
                                dlg.Filter = nc_par + "|" + span_par;
                                dlg.FilterIndex = 1;
                                if (dlg.ShowDialog() != DialogResult.OK)
                                {
                                    return;
                                }

                                switch (dlg.FilterIndex)
                                {
                                    case 1:
                                    case 2:
                                        save_format = DriveParametersFormat.NC;
                                        break;
                                    default:
                                        save_format = DriveParametersFormat.TC2;
                                        break;
                                }
                            }
                            else
                            {
                                // Any other model format offers only the NC pair.
                                dlg.Filter = nc_par;
                                dlg.FilterIndex = 1;
                                if (dlg.ShowDialog() != DialogResult.OK)
                                {
                                    return;
                                }
                                // Any other model format offers only the NC pair, which always
                                // saves as BR_PAR_AND_VELRETOR_PAR.
                                save_format = DriveParametersFormat.NC;
                            }

                            // The chosen file is saved through SaveModelToFile, which checks that
                            // the format is allowed for this model and may run on a worker thread.
                            SaveModelToFile(dlg.FileName, save_format);
                        }
                        break;
                    }
                case ButtonsAssignment.Online:
                    {
                        // Opens a separate non-modal form bound to the current server; this editor
                        // does not wait for it.
                        LabMultiParamForm dlg = new LabMultiParamForm(_Server);
                        dlg.Show();

                        break;
                    }
            }

            UpdateButtons();
        }

        /// <summary>
        /// Edits the raw text in a modal dialog. On confirmation it reloads the text with the
        /// current format and, if the data has a file name, writes the model back to that file in
        /// the same format.
        /// </summary>
        protected virtual void EditCurFile()
        {
            using (EditFileForm dlg = new EditFileForm())
            {
                try
                {
                    if ((_fileData != null) &&
                        (!string.IsNullOrEmpty(_fileData.Content)))
                    {
                        dlg.EditText = _fileData.Content;
                    }
                    // Only Cancel aborts; any other dialog result applies the edited text.
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    // The file name and format are read before the reload, which runs through the
                    // grid-filling path and can start a conversion.
                    string edit_text = dlg.EditText;
                    string cur_file_name = _fileData.FileName;
                    DriveParametersFormat cur_format = _cur_text_format;
                    // Called on the UI thread, this fills the grid inline and returns the real
                    // result of the grid step and any conversion start.
                    if (InternalLoadText(edit_text, cur_format) != ErrorCodes.NoError)
                    {
                        ShowMessage("Не удалось прочитать текст");
                        return;
                    }
                    if (!string.IsNullOrEmpty(cur_file_name))
                    {
                        // With an Unknown format this reaches the default branch of
                        // InternalSaveModelToFile, which clears the grid before saving.
                        InternalSaveModelToFile(cur_file_name, _cur_text_format);
                    }
                }
                catch { }
            }

            // Runs whether the edit was applied or not, except after Cancel or a failed reload,
            // which return from inside the using block.
            UpdateButtons();
        }
    }
}
