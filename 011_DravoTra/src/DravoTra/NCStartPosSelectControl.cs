/*
 * Hosts an NC code editor that shows a loaded program file and lets the user pick the line where
 * processing should start. SetNcFile copies the file's lines into the editor and records the file
 * and channel. SelectStartPos later maps the editor position back to a position in that file and
 * asks the server to run a search from it. InitControl must run first, because it hands the server
 * to the editor and clears FileWasSet, and SelectStartPos uses the server through the base class.
 * Caret moves are forwarded to the owner, and key presses become find, go-to-start and go-to-end
 * shortcuts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;
using System.Diagnostics;
using System.ComponentModel;


namespace DravoTra
{
    /// <summary>
    /// Компонент контрола для отображения выбора точки начала обработки
    /// </summary>
    public class NCStartPosSelectControl : BaseUserControl
    {
        /// <summary>
        /// The single child control; display, navigation and search calls are all delegated to it.
        /// </summary>
        private PcNc.CodeEditor.NCEditorBase _ncEditorBase;
        /// <summary>
        /// Optional receiver of caret updates; while it is null, caret changes are not reported
        /// anywhere.
        /// </summary>
        private IEditorOwner _owner;
        /// <summary>
        /// Set by SetNcFile; SelectStartPos needs it to turn an editor line into a file position
        /// and returns early while it is null.
        /// </summary>
        private EvvaVo.AbstractProgramFile _programFileForEdit = null;
        /// <summary>
        /// Channel passed with the file; its Number is 1-based, since SelectStartPos reads channel
        /// data at Number - 1.
        /// </summary>
        private EvvaVo.AbstractChannel _activeChannel = null;
        private System.ComponentModel.IContainer components;

        #region Свойства контрола
        /// <summary>
        /// Флаг, указывающий, что сервер в данный момент занят фоновой обработкой
        /// </summary>
        public bool BkGrndWork
        {
            get;
            // SetNcFile raises this flag while it copies lines and clears it in a finally block,
            // so it falls back even when copying fails.
            protected set;
        }

        /// <summary>
        /// Флаг, указывающий, что файл был загружен
        /// </summary>
        public bool FileWasSet
        {
            get;
            // Derived from whether a file and its line list are present, in SetNcFile and
            // UpdateFileWasSet; InitControl resets it to false.
            protected set;
        }

        #endregion //Свойства контрола

        #region Конструктор/деструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        public NCStartPosSelectControl()
        {
            // Требуется для поддержки конструктора форм Windows.Forms
            InitializeComponent();

            // Subscribed once per instance, so caret reporting and the key shortcuts work from
            // construction on, before InitControl.
            _ncEditorBase.CaretPositionChanged += new EventHandler(_ncEditorBase_CaretPositionChanged);
            _ncEditorBase.KeyDown += new EventHandler(_ncEditorBase_KeyDown);
            _ncEditorBase.MultiLineMode = true;
            _ncEditorBase.ShowTitle = true;
        }

        private void _ncEditorBase_KeyDown(object sender, EventArgs e)
        {
            try
            {
                // Non-Control keys are filtered out first; each test then compares the full key
                // data, so extra modifiers such as Shift give no match.
                if (_ncEditorBase.DKeys.Control == true)
                {
                    if (_ncEditorBase.DKeys.Data == (Keys.F | Keys.Control))
                    {
                        // Ctrl+F opens the find dialog on tab 1.
                        FindDialogCall(1);
                    }

                    if (_ncEditorBase.DKeys.Data == (Keys.G | Keys.Control))
                    {
                        // Ctrl+G opens the same dialog on tab 3.
                        FindDialogCall(3);
                    }

                    // MButton | Space is 0x04 | 0x20 = 0x24, the value of Keys.Home, because Keys
                    // members are bit values.
                    if (_ncEditorBase.DKeys.Data == (Keys.MButton | Keys.Space | Keys.Control)) //ctrl+Home - переход в начало
                    {
                        _ncEditorBase.Select(1);
                    }

                    // LButton | RButton | Space is 0x01 | 0x02 | 0x20 = 0x23, the value of
                    // Keys.End.
                    if (_ncEditorBase.DKeys.Data == (Keys.LButton | Keys.RButton | Keys.Space | Keys.Control)) //ctrl+End - переход в конец
                    {
                        _ncEditorBase.Select(_ncEditorBase.DKeys.TextLength);
                    }
                }
            }
            catch (Exception exc)
            {
                // A failure in shortcut handling is logged and stops at the assertion in debug
                // builds; nothing is rethrown to the editor.
                Logger.LogException(exc);
                Debug.Assert(false);
            }
        }

        private void _ncEditorBase_CaretPositionChanged(object sender, EventArgs e)
        {
            if (_owner != null)
            {
                // With a search string set, the owner also receives the search and replacement
                // texts; otherwise only the caret point and the offset.
                if (this._ncEditorBase.WhatFind.Length > 0)
                {
                    _owner.SetCaretPos(_ncEditorBase.CaretPosition, _ncEditorBase.Offset, _ncEditorBase.WhatFind, _ncEditorBase.ReplaceWith);
                }
                else
                {
                    _owner.SetCaretPos(_ncEditorBase.CaretPosition, _ncEditorBase.Offset);
                }
            }
        }

        /// <summary>
        /// Выполнить настройку контрола, прочитать нужные данны из _Server
        /// C этого метода начинается жизненный цикл контрола!
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            _ncEditorBase.Server = server;
            base.InitControl(server, activate);
            // A control initialised again reports no file until SetNcFile is called again.
            this.FileWasSet = false;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Деструктор
        /// </summary>
        public override void DestroyControl()
        {
            // Base teardown runs first; the editor is then cleared and destroyed only if the field
            // is non-null.
            base.DestroyControl();

            if (_ncEditorBase != null)
            {
                _ncEditorBase.Clear();
                _ncEditorBase.DestroyDestroyControl();
            }
        }

        /// <summary>
        /// Обновление настроек внешнего вида
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            // Each setting goes to its matching editor area (body text, header and line-number
            // gutter); the selection line takes the selection background colour.
            _ncEditorBase.ControlBackColor = interfaceSettings.ControlBackColor;
            _ncEditorBase.ControlFont = interfaceSettings.ControlFont;
            _ncEditorBase.ControlForeColor = interfaceSettings.ControlForeColor;
            _ncEditorBase.SelectionLineColor = interfaceSettings.SelectionBackColor;

            _ncEditorBase.HeaderBackColor = interfaceSettings.HeaderBackColor;
            _ncEditorBase.HeaderFont = interfaceSettings.HeaderFont;
            _ncEditorBase.HeaderForeColor = interfaceSettings.HeaderForeColor;

            _ncEditorBase.NumbersAreaBackColor = interfaceSettings.ControlNumbersBackColor;
            _ncEditorBase.NumbersAreaFont = interfaceSettings.ControlNumbersFont;
            _ncEditorBase.NumbersAreaForeColor = interfaceSettings.ControlNumbersForeColor;
        }
        #endregion //Конструктор/деструктор

        #region Методы контрола

        /// <summary>
        /// Функция проверки текущей программы, рекомендуется вызывать перед загрузкой файла в универсальный редактор
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public static bool ShouldWorkWithFile(NcFileInfo fileInfo)
        {
            // Static, so callers can check before loading; a file over the editor's FileSize32Mln
            // limit triggers a Yes/No warning, and any answer other than Yes returns false.
            if (fileInfo.Size > PcNc.CodeEditor.NCEditorBase.FileSize32Mln)
            {
                if (PCNCMessageBox.Show("Размер файла больше 32 Мб. Возможны проблемы в работе экрана поиска.\n Продолжить операцию?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Используемый редактором компонент рациснения интерфейса (вызов диалогов)
        /// </summary>
        public IEditorOwner Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }



        /// <summary>
        /// Включить/выключить разметку нумерации строк программы
        /// </summary>
        public bool NumberEnable
        {
            get { return _ncEditorBase.NumberEnable; }
            set { _ncEditorBase.NumberEnable = value; }
        }

        /// <summary>
        /// Высота, занимаемая заголовком редактора
        /// </summary>
        public int TitleHeight
        {
            get { return _ncEditorBase.TitleHeight; }
            set { _ncEditorBase.TitleHeight = value; }
        }

        /// <summary>
        /// Выполнить переход по тексту программы
        /// </summary>
        /// <param name="step">Сдвиг от текущей строки, в строках</param>
        public void ExecuteGoTo(int step)
        {
            this._ncEditorBase.Select(_ncEditorBase.CaretPosition.Y + step, 0, 0);
        }

        /// <summary>
        /// Начать обработку таймерных событий
        /// </summary>
        public void ActivateInternal()
        {
            // Pairs with DeactivateInternal, which detaches the editor from the same idle
            // processing.
            _ncEditorBase.AttachToOnIdleInternal();
        }

        /// <summary>
        /// Остановить обработку таймерных событий
        /// </summary>
        public void DeactivateInternal()
        {
            _ncEditorBase.DettachFromOnIdleInternal();
        }

        /// <summary>
        /// Открыть диалог поиска/замены
        /// </summary>
        public void FindDialogCall()
        {
            _ncEditorBase.OpenFindDialog();
        }

        /// <summary>
        /// Открыть диалог поиска/замены
        /// </summary>
        /// <param name="tabPage">Открываемая вкладка диалога</param>
        public void FindDialogCall(int tabPage)
        {
            // The tab is set before opening, so the dialog shows the requested page; the key
            // handler uses 1 for Ctrl+F and 3 for Ctrl+G.
            this._ncEditorBase.SetFindDialogActiveTabPage(tabPage);
            _ncEditorBase.OpenFindDialog();
        }

        // Подготовить точку старта обработки UI-based
        public void SelectStartPos(EvvaVo.SearchStrategy strategy, bool bFullProg = false)
        {
            // Nothing happens until SetNcFile has supplied both a file and a channel.
            if ((_activeChannel == null) || (_programFileForEdit == null))
                return;

            NcInfoChanData chan_info_data;

            // A server error while reading channel data ends the call quietly, with no search
            // started.
            if (_Server.NcFunctions.GetNcInfoChanData(out chan_info_data) != ErrorCodes.NoError)
                return;

            // Channel numbers start at 1 while the list starts at 0, so channel 1 reads entry 0.
            NC_Channel_Info_Data_t info_data = chan_info_data.GetAt(_activeChannel.Number - 1);

            // Without a current output file position there is no file index or stack level to
            // reuse, so no search is requested.
            if ((info_data != null) && (info_data.DrvOutFilepos != null))
            {
                DRV_DATA_FPOS_T pos = default(DRV_DATA_FPOS_T);

                // The file index and stack level come from the channel's current output position;
                // only the position inside the file is replaced.
                pos.file_index = info_data.DrvOutFilepos.FileIndex;
                // The editor's character offset is mapped to a real line index, and that line's
                // position in the program file becomes the target.
                int realLine = _ncEditorBase.GetRealLineFromCharIndex(_ncEditorBase.Offset);
                pos.filepos = (uint)_programFileForEdit.LinesList.GetLinePositionForIndex(realLine);
                if (bFullProg)
                {
                    // For a full-program search the caret-derived position is replaced by
                    // Int32.MaxValue, so the caret location plays no part.
                    pos.filepos = Int32.MaxValue;
                }
                pos.stack_level = info_data.DrvOutFilepos.StackLevel;

                // Runs on the given channel with the caller's strategy; the returned code is not
                // checked here.
                _Server.NcFunctions.RunSearch(_activeChannel.Number, pos, strategy);
            }
        }

        public EvvaVo.AbstractProgramFile ProgrammFile
        {
            get
            {
                return _programFileForEdit;
            }
        }

        public void CleanEditor()
        {
            // The stored file and channel are kept, so FileWasSet and SelectStartPos still refer
            // to the last file set.
            List<string> m_program = new List<string>();
            this._ncEditorBase.TextForEdit = m_program;
            this._ncEditorBase.Clear();
        }

        public ErrorCodes SetNcFile(EvvaVo.AbstractProgramFile programFileForEdit, EvvaVo.AbstractChannel channel)
        {
            List<string> m_program = new List<string>();

            BkGrndWork = true; //Занимаем сервер на время заполнения списка строк
            try
            {
                // Stored before copying, so after a copy failure they remain set while the editor
                // text stays unchanged and GenericError is returned.
                _programFileForEdit = programFileForEdit;
                _activeChannel = channel;

                // A null file throws here, which the catch turns into GenericError.
                _ncEditorBase.ProgramTitle = _programFileForEdit.NcFileName;

                //Перекладываем данные в List
                for (int i = 0; i < _programFileForEdit.LinesList.GetCount(); i++)
                {
                    // Each line is cloned and loses one trailing line break: "G01 X10\r\n" becomes
                    // "G01 X10", a line ending only in \n loses that, and other lines are kept as
                    // they are.
                    string str = (_programFileForEdit.LinesList.GetAt(i).Line.Clone() as string);

                    if ((str.Length >= 2) && (str.Substring(str.Length - 2, 2) == "\r\n"))
                    {
                        str = str.Remove(str.Length - 2);
                    }
                    else
                        if ((str.Length >= 1) && (str.Substring(str.Length - 1, 1) == "\n"))
                        {
                            str = str.Remove(str.Length - 1);
                        }
                    m_program.Add(str);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            finally
            {
                BkGrndWork = false;
            }

            // The editor text is replaced only after every line has been copied, outside the busy
            // period.
            this._ncEditorBase.TextForEdit = m_program;
            this.FileWasSet = ((_programFileForEdit != null) && (_programFileForEdit.LinesList != null));
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Пересчет признака "открыт файл" в зависимости от данных в редакторе.
        /// </summary>
        public void UpdateFileWasSet()
        {
            FileWasSet = ((_programFileForEdit != null) && (_programFileForEdit.LinesList != null));
        }

        /// <summary>
        /// Возможно ли найти следующее значение для поиска
        /// </summary>
        /// <returns></returns>
        public bool CanFindNext()
        {
            // True only when search parameters exist with a non-empty search string; a null at
            // either level gives false.
            if (this._ncEditorBase.SearchParams != null)
            {
                if (this._ncEditorBase.SearchParams.WhatFind != null)
                {
                    if (this._ncEditorBase.SearchParams.WhatFind.Length > 0)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Выполнить поиск. 
        /// </summary>
        /// <param name="forvardFind">true - к концу документа, false - к началу, или наоборот, 
        /// в зависимости от настроек контрола поиска.</param>
        /// <returns></returns>
        public bool Find(bool forvardFind)
        {
            // The flag is negated before it reaches the editor, and the method returns true
            // whether or not a match was found.
            _ncEditorBase.FindMatch(!forvardFind);
            return true;
        }

        public void SetFocused()
        {
            this._ncEditorBase.SetFocused();
        }

        public void SetFocusedDialog()
        {
            this._ncEditorBase.SetFocusOnFindDialog();
        }

        public override void SendKeysToControl(string keys)
        {
            // Up and Down first focus the editor and are sent as real keystrokes so its caret
            // moves; every key, these included, is then passed to the base handler as well.
            switch (keys)
            {
                case "{UP}":
                case "{DOWN}":
                    this._ncEditorBase.SetFocused();
                    SendKeys.Send(keys);
                    break;
            }

            base.SendKeysToControl(keys);
        }


        #endregion //Методы контрола

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NCStartPosSelectControl));
            this._ncEditorBase = new PcNc.CodeEditor.NCEditorBase();
            this.SuspendLayout();
            // 
            // _ncEditorBase
            // 
            this._ncEditorBase.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(109)))), ((int)(((byte)(146)))));
            this._ncEditorBase.CaretPosition = new System.Drawing.Point(0, 1);
            this._ncEditorBase.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(247)))), ((int)(((byte)(254)))));
            this._ncEditorBase.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._ncEditorBase.ControlForeColor = System.Drawing.SystemColors.WindowText;
            this._ncEditorBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ncEditorBase.HeaderBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(109)))), ((int)(((byte)(146)))));
            this._ncEditorBase.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._ncEditorBase.HeaderForeColor = System.Drawing.Color.White;
            this._ncEditorBase.Location = new System.Drawing.Point(0, 0);
            this._ncEditorBase.MultiLineMode = true;
            this._ncEditorBase.Name = "_ncEditorBase";
            this._ncEditorBase.NumberEnable = true;
            this._ncEditorBase.NumbersAreaBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(247)))), ((int)(((byte)(254)))));
            this._ncEditorBase.NumbersAreaFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this._ncEditorBase.NumbersAreaForeColor = System.Drawing.SystemColors.WindowText;
            this._ncEditorBase.ProgramTitle = "Title label";
            this._ncEditorBase.ShowTitle = true;
            this._ncEditorBase.Size = new System.Drawing.Size(423, 250);
            this._ncEditorBase.TabIndex = 0;
            this._ncEditorBase.TextForEdit = ((System.Collections.Generic.IList<string>)(resources.GetObject("_ncEditorBase.TextForEdit")));
            this._ncEditorBase.TitleHeight = 25;
            // 
            // NCStartPosSelectControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._ncEditorBase);
            this.Name = "NCStartPosSelectControl";
            this.Size = new System.Drawing.Size(423, 250);
            this.ResumeLayout(false);
        }
        #endregion
        # endregion //Component Designer generated code
    }
}
