/*
 * Implements a WinForms code-editor control: a RichTextBoxEx under a title bar, with a line-number
 * strip beside it, Tab and Shift+Tab indentation, commenting and uncommenting of lines, and
 * search/replace. The control's text is mirrored in line buffers: _lines holds the lines and
 * _lines_lengths holds cumulative end offsets. A background thread rebuilds those buffers from a
 * text snapshot taken on each change, and Application.Idle copies them back on the UI thread.
 * _line_mux guards the shared temporary buffers; _line_mux2 is held by the UI thread and released
 * briefly as a gate that lets the worker make one pass. Line numbers are painted in the idle
 * handler whenever a resize, scroll, paint or text change has flagged them dirty. Edits that
 * rewrite whole lines go through the system clipboard and Paste, and the user's clipboard is saved
 * before each edit and restored after it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using PcNc.CodeEditor;
using PcNcTerminalCommon;
using EvvaVo;

namespace PcNc.CodeEditor
{
	/// <summary>
	/// Also implements IMessageFilter, so PreFilterMessage sees every message the application
	/// pumps, for every live editor at once. The editor is useful only after text has been loaded
	/// through TextForEdit or EditText, because most members index _lines and _lines_lengths
	/// directly.
	/// </summary>
	public class NCEditorBase : UserControl, INcEditor, INcRTBOwner, INcEditorViewSettings, IMessageFilter {

		const int WM_VSCROLL = 0x115;
		const int SB_LINEUP = 0x0;
		const int SB_LINEDOWN = 0x1;
		const int SB_THUMBPOSITION = 0x4;
		const int SB_THUMBTRACK = 0x5;

		public static readonly UInt32 FileSize32Mln = 32000000;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = false)]
		protected static extern IntPtr SendMessage( IntPtr hWnd, UInt32 Msg, IntPtr wParam, IntPtr lParam );

        [DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
        static extern bool LockWindowUpdateNative(IntPtr HWndLock);

        /// <summary>
        /// Mono has no user32: there the window is not locked and simply keeps drawing.
        /// </summary>
        public static bool LockWindowUpdate(IntPtr HWndLock) {
            // Only one window can be locked at a time. Every caller in this class locks
            // _textEditorArea and unlocks with IntPtr.Zero in a finally block.
            if (OSUtilites.IsRunningMono())
                return false;
            return LockWindowUpdateNative(HWndLock);
        }

		[DllImport("User32.Dll", EntryPoint = "PostMessageA")]
		static extern bool PostMessage(IntPtr hWnd, UInt32 msg, Int32 wParam, Int32 lParam);

		[DllImport("user32.dll")]
		static extern Int32 SetScrollPos(IntPtr hWnd, Int32 nBar, Int32 nPos, bool bRedraw);

		[DllImport("user32.dll")]
		public static extern Int32 GetScrollPos(IntPtr hwnd, int nBar);

		protected FindReplaceDialog _findDialog;
		/// <summary>
		/// Set when fewer than five lines are loaded. While it is set, TextChanged recomputes the
		/// line height once the text has grown past five lines, then clears it.
		/// </summary>
		protected bool _empty_editor_opened;
		protected RichTextBoxEx _textEditorArea;
		/// <summary>
		/// Line snapshot that the worker thread splits from _tmp_text. It is read and written under
		/// _line_mux, and Application_Idle copies it into _lines.
		/// </summary>
		protected String[] _tmp_lines;
		/// <summary>
		/// Cumulative end offsets for _tmp_lines: entry i is the character offset just past line
		/// i's newline, which is also where line i+1 starts. For the lines "G1" and "X10" it holds
		/// 3 and 7.
		/// </summary>
		protected int[] _tmp_lines_lengths;
		/// <summary>
		/// Copy of the control text taken by TextChanged and by RefillTextLines; the worker splits
		/// it on '\n'.
		/// </summary>
		protected String _tmp_text;
		/// <summary>
		/// Request flag: the UI thread sets it, and the worker clears it once it has rebuilt
		/// _tmp_lines and _tmp_lines_lengths. CommentUnCommentExecution polls it to wait for that
		/// pass.
		/// </summary>
		protected bool _tmp_lines_update;
		protected System.Threading.Thread _upd_thread;
		/// <summary>
		/// _closing stops the worker loop and the idle handler; _closed makes DestroyDestroyControl
		/// run only once.
		/// </summary>
		protected bool _closing;
		protected bool _closed;
		/// <summary>
		/// Same layout as _tmp_lines_lengths, but for _lines. Callers find the line holding a
		/// character offset by scanning for the first entry greater than that offset.
		/// </summary>
		protected int[] _lines_lengths;
		protected SplitContainer _topSplitContainer;
		protected Label _titleLabel;
		protected SplitContainer _commonSplitContainer;
		protected Font _numbersFont;
		/// <summary>
		/// Runs only between a scroll and the moment scrolling has paused; see _scrolTimer_Tick.
		/// </summary>
		protected Timer _scrolTimer;
		private IContainer components;
		protected ContextMenuStrip _contextMenu;
		protected ToolStripMenuItem _copyContextMenuItem;
		protected ToolStripMenuItem _pasteContextMenuItem;
		protected ToolStripMenuItem _cutContextMenuItem;
		protected ToolStripSeparator toolStripSeparator1;
		protected ToolStripMenuItem _undoContextMenuItem;
		protected ToolStripMenuItem _redoContextMenuItem;
		protected ToolStripMenuItem _commentContextMenuItem;
		protected ToolStripMenuItem _uncommentContextMenuItem;
		public byte[] _coloredStringsState;

		/// <summary>
		/// Both colours stay Color.Empty until the constructor copies the editor's own colours into
		/// them.
		/// </summary>
		protected Color _numbersForeColor = Color.Empty;
		protected Color _numbersBackColor = Color.Empty;
		/// <summary>
		/// Cleared by RefillTextLines while it reloads the text, so that TextChanged,
		/// SelectionChanged and UpdateNumbersText ignore the intermediate states of Clear and of
		/// the Text assignment.
		/// </summary>
		protected bool _canUpdateNumbers = true;
		/// <summary>
		/// When false, TextChanged still snapshots the text and raises EditedTextChanged, but skips
		/// the line-height recalculation.
		/// </summary>
		protected bool _canUpdateNumbers2 = true;
		private Timer _colorTimer = new Timer();
		protected Point _rangeSel = new Point(0, 0);

		public Searcher SearcherOfCode{
			get{return _searcher;}
		}
		public SearchParameters SearchParams{
			get {return _s_params;}
		}

        /// <summary>
        /// Used by RefillTextLines to report loading progress. When it is null, the first load
        /// takes the server from the ScreenManager singleton.
        /// </summary>
        public AbstractServer Server { get; set; }

        protected Searcher _searcher = new Searcher();

		public NCEditorBase()
		{					    
			InitializeComponent();
			// Hooked after InitializeComponent, because the text area only exists from that point.
			_textEditorArea.TextChanged += new EventHandler(_textEditorArea_TextChanged);
            // The number strip starts with the editor's font and colours. These setters ignore
            // null and Color.Empty, so an unset value leaves the default in place.
            NumbersAreaFont = this.ControlFont;
            NumbersAreaForeColor = this.ControlForeColor;
            NumbersAreaBackColor = this.ControlBackColor;
			_searcher.AttachToEditedTextChangedEvent(this);
            _searcher.AttachToCaretPositionChanged(this);

            // _line_mux2 is taken on the constructing thread before the worker starts. The
            // worker's first lockIns2 therefore blocks until this thread opens the gate in
            // TextChanged, CommentUnCommentExecution or DestroyDestroyControl.
            _upd_thread = new System.Threading.Thread(UpdThreadProc);
            lockIns2("Constructor");
			_upd_thread.Start();
			// With a 200 ms interval, the number strip is redrawn only after scrolling has paused
			// for at least one full tick.
			_scrolTimer.Enabled = false;
			_scrolTimer.Interval = 200;
			_textEditorArea.Owner = this;
			_textEditorArea.SelectFullLine = true;
			_textEditorArea.ScrollBars = RichTextBoxScrollBars.Vertical;
            // Both Graphics fields are still null here, so this block always runs.
            // UpdateNumbersText repeats it whenever a setter or SetFocusOnEditor has cleared them.
            if (_gPanel == null || _gEditor == null){
                _gPanel = Graphics.FromHwndInternal(_commonSplitContainer.Panel1.Handle);
                _gEditor = Graphics.FromHwndInternal(_textEditorArea.Handle);

                _gPanel.PageUnit = GraphicsUnit.Pixel;
                _gPanel.SmoothingMode = SmoothingMode.HighQuality;
                _gPanel.InterpolationMode = InterpolationMode.HighQualityBicubic;
                _gPanel.CompositingMode = CompositingMode.SourceOver;
                _gPanel.CompositingQuality = CompositingQuality.HighQuality;

                _gEditor.PageUnit = GraphicsUnit.Pixel;
                _gEditor.SmoothingMode = SmoothingMode.HighQuality;
                _gEditor.InterpolationMode = InterpolationMode.HighQualityBicubic;
                _gEditor.CompositingMode = CompositingMode.SourceOver;
                _gEditor.CompositingQuality = CompositingQuality.HighQuality;
            }
			// From here on, PreFilterMessage sees every message of the application until
			// DestroyDestroyControl removes the filter.
			Application.AddMessageFilter(this);
        }//NCEditorBase
    
        protected bool _idleAttached = false;
		/// <summary>
		/// The flag keeps Application_Idle from being subscribed twice. Removal with a fresh
		/// delegate works because delegates compare equal by target and method.
		/// </summary>
		public void AttachToOnIdleInternal(){
			if (!_idleAttached) {
				_idleAttached = true;
				Application.Idle += new EventHandler(Application_Idle);
            }
		}
        public void DettachFromOnIdleInternal()
        {
			if (_idleAttached) {
				_idleAttached = false;
				Application.Idle -= new EventHandler(Application_Idle);
			}
		}
			    
		/// <summary>
		/// Number of text rows that fit in the editor's height, kept by UpdateLinesCount and passed
		/// to RefillTextLines.
		/// </summary>
		protected int _countOfLines	= 0;

		/// <summary>
		/// Set to false while the find dialog is open, which turns PreFilterMessage into a
		/// pass-through.
		/// </summary>
		protected bool _handleMouseAndKeys = true;

		/// <summary>
		/// Pixel gaps on each side of the line numbers; UpdateNumbersAreaWidth adds both to the
		/// width of the widest number.
		/// </summary>
		protected int _x_RightMargine = 4;
		protected int _x_LeftMargine = 4;

		/// <summary>
		/// _line_mux guards _tmp_text, _tmp_lines and _tmp_lines_lengths. _line_mux2 is the gate
		/// described at the constructor. Both are Mutex objects, so the thread that owns one can
		/// take it again, and every take needs a matching release.
		/// </summary>
		protected System.Threading.Mutex _line_mux = new System.Threading.Mutex();
		protected System.Threading.Mutex _line_mux2 = new System.Threading.Mutex();

		/// <summary>
		/// Once set, RefillTextLines strips a leading U+FEFF from the first line it loads.
		/// </summary>
		protected bool _bomClean = false;

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			// Tab stops are placed every RichBoxHelper.TabWidth pixels up to the client width.
			// With a width of 20 and a client width of 100, the stops are 20, 40, 60 and 80.
			ArrayList tabStopsList = new ArrayList();
            int tabStops = RichBoxHelper.TabWidth;

            while (tabStops < _textEditorArea.ClientSize.Width){
				tabStopsList.Add(tabStops);
                tabStops += RichBoxHelper.TabWidth;
			}
			int[] numArray = new int[tabStopsList.Count];
			tabStopsList.CopyTo(numArray);
			// _colloringState makes TextChanged, VScroll and Redrawing ignore the events that
			// these property changes raise, and the locked window hides the redraw.
			_colloringState = true;
            LockWindowUpdate(_textEditorArea.Handle);
            try {
				_textEditorArea.SelectionTabs = numArray;
				_textEditorArea.LanguageOption = RichTextBoxLanguageOptions.AutoFont | 
                                                 RichTextBoxLanguageOptions.AutoFontSizeAdjust | 
                                                 RichTextBoxLanguageOptions.UIFonts;
            }finally {
				_colloringState = false;
                LockWindowUpdate(IntPtr.Zero);
            }
        }//OnLoad

		/// <summary>
		/// 0 after the mouse has left the text area; 1 when focus should be pulled back to the text
		/// area on the next filtered message; 2 once that has happened.
		/// </summary>
		protected int _doFocus = 1;
		/// <summary>
		/// Returning true swallows the message before any control sees it. Returning false lets
		/// normal dispatch go on.
		/// </summary>
		public bool PreFilterMessage(ref Message m) {
			if (_handleMouseAndKeys == false)
				return false;
			// Every editor filters every message. Under Mono the text area of an editor on no form
			// (a screen or view left, kept for later) can still take the focus, and with it the
			// keys and Return of the editor on display: such an editor leaves them alone.
			if (_textEditorArea.FindForm() == null)
				return false;
			// Pulls focus into the text area once, then sets _doFocus to 2 so later messages do
			// not keep selecting it.
			if (_textEditorArea.CanSelect && _doFocus == 1) {
                _textEditorArea.Select();
                _doFocus = 2;
            }
            // This message is swallowed whenever either Control key is down, so the text area
            // never receives it while Control is held.
            if (m.Msg == 0x20A) {
				KeyStateInfo lControl	= KeyboardInfo.GetKeyState(Keys.LControlKey);
				KeyStateInfo rControl	= KeyboardInfo.GetKeyState(Keys.RControlKey);
				if (lControl.IsPressed || rControl.IsPressed)
					return true;
			}
			// Only while the text area has focus, WParam chooses one of the three handlers below;
			// any other value passes through.
			if (m.Msg == 0x100 && _textEditorArea.Focused) {
                // This key goes to HandleTabKey together with the Shift state, and HandleTabKey's
                // result decides whether the message is swallowed.
                if ((int)m.WParam == 9) {
                    KeyStateInfo lShift		= KeyboardInfo.GetKeyState(Keys.LShiftKey);
                    KeyStateInfo rShift		= KeyboardInfo.GetKeyState(Keys.RShiftKey);
                    bool bShiftBack			= lShift.IsPressed || rShift.IsPressed;
                    if (HandleTabKey(bShiftBack))
                        return true;
                    else
                        return false;
                }
                // With Shift held, this key pastes plain text through Menu_Paste. With Control
                // held, it copies through Menu_Copy. Both cases are swallowed so the control does
                // not act on the key as well.
                if ((int)m.WParam == 0x2D) {
                    KeyStateInfo lShift		= KeyboardInfo.GetKeyState(Keys.LShiftKey);
                    KeyStateInfo rShift		= KeyboardInfo.GetKeyState(Keys.RShiftKey);
                    if (lShift.IsPressed || rShift.IsPressed) {
                        Menu_Paste(null, null);
                        return true;
                    }
                    KeyStateInfo lControl	= KeyboardInfo.GetKeyState(Keys.LControlKey);
                    KeyStateInfo rControl	= KeyboardInfo.GetKeyState(Keys.RControlKey);
                    if (lControl.IsPressed || rControl.IsPressed) {
                        Menu_Copy(null, null);
                        return true;
                    }
                }
                // This key inserts a newline after the selection and copies the current line's
                // leading indentation onto the new line. A read-only editor swallows the key and
                // changes nothing.
                if ((int)m.WParam == 0xD) {
                    if (_textEditorArea.ReadOnly) {
                        return true;
                    }
                    int pos = _textEditorArea.SelectionStart;
                    int lineIndex = -1;
                    for (int i = 1; i <= _lines_lengths.Length; i++){
                        if (_lines_lengths[i - 1] > pos) {
                            lineIndex = i - 1;
                            break;
                        }
                    }
                    if (lineIndex >= 0 && _textEditorArea.Lines.Length > 0) {
                        string temp_output = "";
                        temp_output			= temp_output.Insert(0, _textEditorArea.Lines[lineIndex]);

                        int totalShift		= 0;
                        bool continueSearch = true;
                        // Counts the leading spaces and tabs of that line. For "  \tG1" the count
                        // is 3, so the new line begins with those same three characters.
                        while (continueSearch && totalShift < temp_output.Length) {
                            continueSearch 	= temp_output[totalShift] == (char)0x20 || 
                                              temp_output[totalShift] == (char)0x09;
                            if(continueSearch)
                                totalShift++;
                        }
                        // The text area is hidden while text is inserted and the view is scrolled,
                        // so the intermediate states are not drawn.
                        _textEditorArea.Visible = false;
                        // The selected text is kept, and the newline and indentation are inserted
                        // after it.
                        _textEditorArea.SelectedText = _textEditorArea.SelectedText + "\n" + 
                                                        temp_output.Substring(0, totalShift);
                        // _currentLine is the index after the last line numbered by
                        // UpdateNumbersText. Selecting a whole line three above it brings that
                        // part of the text into view before the caret is placed.
                        if (_currentLine > 3) {
                            Select(_currentLine - 3);
                        }else {
                            Select(1);
                        }
                        // The caret goes after the new newline and indentation, measured from the
                        // old selection start: line "  G1" with the caret at 4 becomes caret 4 + 1
                        // + 2 = 7.
                        _textEditorArea.Select(pos + 1 + temp_output.Substring(0, totalShift).Length, 0);
                        _textEditorArea.Visible = true;
                        return true;
                    } else
                        return false;
                }
            }
            return false;
        }//PreFilterMessage
		
        /// <summary>
        /// First and last character offsets of the text visible at the last number redraw, set by
        /// UpdateNumbersText.
        /// </summary>
        int _colorStart;
        int _colorEnd;
        Graphics _gPanel, _gEditor;
        protected int _currentLine;
		/// <summary>
		/// Worker loop. It waits at the _line_mux2 gate, then takes _line_mux; if the text changed,
		/// it resplits _tmp_text and recomputes the cumulative lengths. It polls every 100 ms until
		/// _closing is set.
		/// </summary>
		void UpdThreadProc() {

			while (true)
            {
                if (_closing)
                    break;

                try {
					// Taking and at once releasing _line_mux2 makes the loop pass only while the
					// UI thread has opened the gate.
					lockIns2("UpdTreadProc");
					unlokIns2("UpdTreadProc");
                
                    lockIns("UpdTreadProc");
                    // Checked again after waking, because DestroyDestroyControl opens the gate
                    // only in order to let the loop exit.
                    if (_closing) {
						unlokIns("UpdTreadProc");
						break;
					}
					if (_tmp_lines_update) {
						// Splitting on '\n' alone matches the line layout used by the cumulative
						// lengths, which add 1 for each line break.
						_tmp_lines = _tmp_text.Split('\n');
						TmpObtainTextFromTextArea();
						_tmp_lines_update = false;
					}
					unlokIns("UpdTreadProc");
					System.Threading.Thread.Sleep(100);

				} catch (Exception ex) {
					Logger.LogException(ex);
				}
			}
		}
        
        /// <summary>
        /// The caller string only labels the call site; the locking ignores it.
        /// </summary>
        void lockIns(String caller) {
			_line_mux.WaitOne();
		}

		void unlokIns(String caller) {
			_line_mux.ReleaseMutex();
		}
        void lockIns2(String caller) {
			_line_mux2.WaitOne();
		}

		void unlokIns2(String caller) {
			_line_mux2.ReleaseMutex();
		}


		/// <summary>
		/// Publishes the worker's buffers to the UI thread by copying the two references under
		/// _line_mux, then redraws the line numbers if something has flagged them dirty.
		/// </summary>
		void Application_Idle(object sender, EventArgs e)
		{		
            if (_closing)
               return;
            lockIns("Application_Idle");
			_lines = _tmp_lines;
			if (_lines == null) {
				unlokIns("Application_Idle");
				return;
			}
			_lines_lengths = _tmp_lines_lengths;
			unlokIns("Application_Idle");
			if (_lines == null || _closing)
				return;
			// Numbers are drawn only when the strip is visible and no reload is running.
			// _scrollUpdate is reset here so the scroll timer can request the next redraw.
			if (_bNumbUpdateRequired && _canUpdateNumbers && NumberEnable) {
                UpdateNumbersText();
				_scrollUpdate = false;
                _bNumbUpdateRequired = false;
            }
        }//Application_Idle
        
        /// <summary>
        /// While true, TextChanged, VScroll and Redrawing do nothing. OnLoad sets it around its
        /// formatting, and ColoringState lets other code do the same.
        /// </summary>
        bool _colloringState = false;
		public bool ColoringState {
			get {return _colloringState;}
			set {_colloringState = value;}
        }

        /// <summary>
        /// Dirty flag for the number strip. Text changes, resizes, panel paints, scrolling and
        /// reloads set it; Application_Idle consumes it.
        /// </summary>
        private bool _bNumbUpdateRequired = false;
		/// <summary>
		/// Snapshots the text for the worker, flags the numbers, and raises EditedTextChanged. It
		/// does nothing during a reload or while _colloringState is set.
		/// </summary>
		void _textEditorArea_TextChanged(object sender, EventArgs e) {
			if (_canUpdateNumbers == false)
				return;
			if (_colloringState == true)
				return;

			// Order matters. The handler holds _line_mux, opens the _line_mux2 gate and sleeps 10
			// ms, so a worker waiting at the gate can pass it. The worker then blocks on _line_mux
			// until the new snapshot and request flag are written here, and only after that does
			// it rebuild the buffers.
			lockIns("_textEditorArea_TextChanged");
            unlokIns2("_textEditorArea_TextChanged");
            System.Threading.Thread.Sleep(10);

			_tmp_text = _textEditorArea.Text;
			_tmp_lines_update = true;
			lockIns2("_textEditorArea_TextChanged");
            unlokIns("_textEditorArea_TextChanged");

            _bNumbUpdateRequired = true;
            if (EditedTextChanged != null)
                EditedTextChanged(this, new EventArgs());
            if (_canUpdateNumbers2 == false)
				return;
			// The line height is measured again once text grows past five lines, because a
			// measurement taken on an almost empty editor may not hold for the full text.
			if (_empty_editor_opened) {
				if (_textEditorArea.Lines.Length > 5) {
					if (_lines_lengths.Length == 0)
                        _lines_lengths = _tmp_lines_lengths;
					_line_height = RichBoxHelper.GetLineHeigh(_textEditorArea, ref _tmp_lines, ref _lines_lengths);
					if (_textEditorArea.Lines.Length > 5)
						_empty_editor_opened = false;
				}
			}
		}
		/// <summary>
		/// On a thread other than the UI thread, copies _tmp_lines and recomputes
		/// _tmp_lines_lengths along the way. On the UI thread, reads the control's Lines directly.
		/// </summary>
		List<String> TmpObtainLinesFromTextArea() {
			List<String> list;
			if (_textEditorArea.InvokeRequired) {
				list = new List<string>(_tmp_lines.Length);
				_tmp_lines_lengths = new int[_tmp_lines.Length];
				for (int i = 0; i < _tmp_lines.Length; i++) {
					list.Add(_tmp_lines[i]);
					if (i > 0) {
						_tmp_lines_lengths[i] = _tmp_lines_lengths[i - 1] + 
												_tmp_lines[i].Length + 1;
					} else
						_tmp_lines_lengths[i] = _tmp_lines[i].Length + 1;
				}
			} else {
				list = new List<String>(_textEditorArea.Lines.Length);
				list.InsertRange(0, _textEditorArea.Lines);
			}
			return list;
		}
		/// <summary>
		/// Off the UI thread, joins _tmp_lines with AppendLine, so every line, the last included,
		/// ends in Environment.NewLine; it also recomputes _tmp_lines_lengths. On the UI thread it
		/// returns the control's Text. Either way the finally block releases _line_mux.
		/// </summary>
		String TmpObtainStringFromTextArea() {
			StringBuilder result = new StringBuilder();
            lockIns("get_EditText");
            try {
				if (_textEditorArea.InvokeRequired) {
					_tmp_lines_lengths = new int[_tmp_lines.Length];
					for (int i = 0; i < _tmp_lines.Length; i++) {
						result.AppendLine(_tmp_lines[i]);
						if (i > 0) {
							_tmp_lines_lengths[i] = _tmp_lines_lengths[i - 1] + _tmp_lines[i].Length + 1;
						} else
							_tmp_lines_lengths[i] = _tmp_lines[i].Length + 1;
					}
                } else
					return _textEditorArea.Text;
			} finally { unlokIns("get_EditText"); }
			return result.ToString();
		}
		/// <summary>
		/// Called only from the worker, where InvokeRequired holds. It turns _tmp_lines into
		/// cumulative end offsets, adding one for each line break: "G1" and "X10" give 3 and 7.
		/// </summary>
		void TmpObtainTextFromTextArea() {
			try {
				if (_textEditorArea.InvokeRequired) {
					_tmp_lines_lengths = new int[_tmp_lines.Length];
					for (int i = 0; i < _tmp_lines.Length; i++) {
						if (i > 0) {
							_tmp_lines_lengths[i] = _tmp_lines_lengths[i - 1] + 
													_tmp_lines[i].Length + 1;
						} else
							_tmp_lines_lengths[i] = _tmp_lines[i].Length + 1;
					}
				}
			} catch (Exception ex) {
				Logger.LogException(ex);
			}
		}

		/// <summary>
		/// Builds the layout. The control holds _topSplitContainer, whose fixed top panel carries
		/// _titleLabel and whose lower panel holds _commonSplitContainer. That container's fixed
		/// left panel is the line-number strip, and its right panel holds the text area, which
		/// starts out read-only.
		/// </summary>
		protected void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._commonSplitContainer = new SplitContainer();
			this._textEditorArea = new RichTextBoxEx();
			this._contextMenu = new ContextMenuStrip(this.components);
			this._copyContextMenuItem = new ToolStripMenuItem();
			this._pasteContextMenuItem = new ToolStripMenuItem();
			this._cutContextMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this._undoContextMenuItem = new ToolStripMenuItem();
			this._redoContextMenuItem = new ToolStripMenuItem();
			this._commentContextMenuItem = new ToolStripMenuItem();
			this._uncommentContextMenuItem = new ToolStripMenuItem();
			this._topSplitContainer = new SplitContainer();
			this._titleLabel = new Label();
			this._scrolTimer = new Timer(this.components);
			((System.ComponentModel.ISupportInitialize)this._commonSplitContainer).BeginInit();
			this._commonSplitContainer.Panel2.SuspendLayout();
			this._commonSplitContainer.SuspendLayout();
			this._contextMenu.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this._topSplitContainer).BeginInit();
			this._topSplitContainer.Panel1.SuspendLayout();
			this._topSplitContainer.Panel2.SuspendLayout();
			this._topSplitContainer.SuspendLayout();
			base.SuspendLayout();
			this._commonSplitContainer.Dock = DockStyle.Fill;
			this._commonSplitContainer.FixedPanel = FixedPanel.Panel1;
			this._commonSplitContainer.IsSplitterFixed = true;
			this._commonSplitContainer.Location = new System.Drawing.Point(0, 0);
			this._commonSplitContainer.Margin = new System.Windows.Forms.Padding(0);
			this._commonSplitContainer.Name = "_commonSplitContainer";
			this._commonSplitContainer.Panel1.BackColor = System.Drawing.Color.FromArgb(229, 229, 229);
			this._commonSplitContainer.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this._commonSplitContainer_Panel1_OnPaint);
			this._commonSplitContainer.Panel2.BackColor = System.Drawing.Color.FromArgb(234, 247, 254);
			this._commonSplitContainer.Panel2.Controls.Add(this._textEditorArea);
			this._commonSplitContainer.Size = new System.Drawing.Size(550, 372);
			this._commonSplitContainer.SplitterWidth = 1;
			this._commonSplitContainer.TabIndex = 10;
			this._commonSplitContainer.TabStop = false;
			this._textEditorArea.AcceptsTab = true;
			this._textEditorArea.BackColor = System.Drawing.Color.FromArgb(234, 247, 254);
			this._textEditorArea.BorderStyle = BorderStyle.None;
			this._textEditorArea.ContextMenuStrip = this._contextMenu;
			this._textEditorArea.Dock = DockStyle.Fill;
			this._textEditorArea.HideSelection = false;
			this._textEditorArea.Location = new System.Drawing.Point(0, 0);
			this._textEditorArea.Name = "_textEditorArea";
			this._textEditorArea.ReadOnly = true;
			this._textEditorArea.Size = new System.Drawing.Size(499, 372);
			this._textEditorArea.TabIndex = 1;
			this._textEditorArea.TabStop = false;
			this._textEditorArea.Text = "";
			this._textEditorArea.SelectionChanged += new EventHandler(this._textEditorArea_SelectionChanged);
			this._textEditorArea.VScroll += new EventHandler(this._textEditorArea_VScroll);
			this._textEditorArea.MouseEnter += new EventHandler(this._textEditorArea_MouseEnter);
			this._textEditorArea.MouseLeave += new EventHandler(this._textEditorArea_MouseLeave);
			this._textEditorArea.MouseUp += new MouseEventHandler(this._textEditorArea_MouseUp);
			this._textEditorArea.PreviewKeyDown += this._textEditorArea_PreviewKeyDown;
			this._textEditorArea.MouseDoubleClick += new MouseEventHandler(this._textEditorArea_MouseDoubleClick);
			this._contextMenu.Items.AddRange(new ToolStripItem[]
			{
				this._copyContextMenuItem,
				this._pasteContextMenuItem,
				this._cutContextMenuItem,
				this.toolStripSeparator1,
				this._undoContextMenuItem,
				this._redoContextMenuItem,
				this._commentContextMenuItem,
				this._uncommentContextMenuItem
			});
			this._contextMenu.Name = "_contextMenu";
			this._contextMenu.Size = new System.Drawing.Size(203, 164);
			this._contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this._contextMenu_Opening);
			this._copyContextMenuItem.Image = PcNc.CodeEditor.Properties.Resources.EditCopy;
			this._copyContextMenuItem.Name = "_copyContextMenuItem";
			this._copyContextMenuItem.ShortcutKeyDisplayString = "Ctrl+C";
			this._copyContextMenuItem.ShortcutKeys = Keys.C | Keys.Control;
			this._copyContextMenuItem.Size = new System.Drawing.Size(202, 22);
			this._copyContextMenuItem.Text = "Копировать";
			this._copyContextMenuItem.Click += new EventHandler(this.Menu_Copy);
			this._pasteContextMenuItem.Image = PcNc.CodeEditor.Properties.Resources.EditPaste;
			this._pasteContextMenuItem.Name = "_pasteContextMenuItem";
			this._pasteContextMenuItem.ShortcutKeyDisplayString = "Ctrl+V";
			this._pasteContextMenuItem.ShortcutKeys = Keys.V | Keys.Control;
			this._pasteContextMenuItem.Size = new System.Drawing.Size(202, 22);
			this._pasteContextMenuItem.Text = "Вставить";
			this._pasteContextMenuItem.Click += new EventHandler(this.Menu_Paste);
			this._cutContextMenuItem.Image = PcNc.CodeEditor.Properties.Resources.EditCut;
			this._cutContextMenuItem.Name = "_cutContextMenuItem";
			this._cutContextMenuItem.ShortcutKeyDisplayString = "Ctrl+X";
			this._cutContextMenuItem.ShortcutKeys = Keys.X | Keys.Control;
			this._cutContextMenuItem.Size = new System.Drawing.Size(202, 22);
			this._cutContextMenuItem.Text = "Вырезать";
			this._cutContextMenuItem.Click += new EventHandler(this.Menu_Cut);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(199, 6);
			this._undoContextMenuItem.Image = PcNc.CodeEditor.Properties.Resources.EditUndo;
			this._undoContextMenuItem.Name = "_undoContextMenuItem";
			this._undoContextMenuItem.ShortcutKeyDisplayString = "Ctrl+Z";
			this._undoContextMenuItem.ShortcutKeys = Keys.Z | Keys.Control;
			this._undoContextMenuItem.Size = new System.Drawing.Size(202, 22);
			this._undoContextMenuItem.Text = "Отменить ввод";
			this._undoContextMenuItem.Click += new EventHandler(this.Menu_Undo);
			this._redoContextMenuItem.Image = PcNc.CodeEditor.Properties.Resources.EditRedo;
			this._redoContextMenuItem.Name = "_redoContextMenuItem";
			this._redoContextMenuItem.ShortcutKeyDisplayString = "Ctrl+Y";
			this._redoContextMenuItem.ShortcutKeys = Keys.Y | Keys.Control;
			this._redoContextMenuItem.Size = new System.Drawing.Size(202, 22);
			this._redoContextMenuItem.Text = "Повторить ввод";
			this._redoContextMenuItem.Click += new EventHandler(this.Menu_Redo);
			this._commentContextMenuItem.Name = "_commentContextMenuItem";
			this._commentContextMenuItem.Size = new System.Drawing.Size(202, 22);
			this._commentContextMenuItem.Text = "Комент. линии";
			this._commentContextMenuItem.Click += new EventHandler(this._commentContextMenuItem_Click);
			this._uncommentContextMenuItem.Name = "_uncommentContextMenuItem";
			this._uncommentContextMenuItem.Size = new System.Drawing.Size(202, 22);
			this._uncommentContextMenuItem.Text = "Раскомент. линии";
			this._uncommentContextMenuItem.Click += new EventHandler(this._uncommentContextMenuItem_Click);
			this._topSplitContainer.Dock = DockStyle.Fill;
			this._topSplitContainer.FixedPanel = FixedPanel.Panel1;
			this._topSplitContainer.IsSplitterFixed = true;
			this._topSplitContainer.Location = new System.Drawing.Point(0, 0);
			this._topSplitContainer.Margin = new System.Windows.Forms.Padding(0);
			this._topSplitContainer.Name = "_topSplitContainer";
			this._topSplitContainer.Orientation = Orientation.Horizontal;
			this._topSplitContainer.Panel1.BackColor = System.Drawing.Color.White;
			this._topSplitContainer.Panel1.Controls.Add(this._titleLabel);
			this._topSplitContainer.Panel2.Controls.Add(this._commonSplitContainer);
			this._topSplitContainer.Size = new System.Drawing.Size(550, 398);
			this._topSplitContainer.SplitterDistance = 25;
			this._topSplitContainer.SplitterWidth = 1;
			this._topSplitContainer.TabIndex = 4;
			this._topSplitContainer.TabStop = false;
			this._titleLabel.BackColor = System.Drawing.Color.FromArgb(72, 109, 146);
			this._titleLabel.Dock = DockStyle.Fill;
			this._titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 204);
			this._titleLabel.ForeColor = System.Drawing.Color.White;
			this._titleLabel.Location = new System.Drawing.Point(0, 0);
			this._titleLabel.Name = "_titleLabel";
			this._titleLabel.Size = new System.Drawing.Size(550, 25);
			this._titleLabel.TabIndex = 5;
			this._titleLabel.Text = "Title label";
			this._titleLabel.TextAlign = ContentAlignment.MiddleCenter;
			this._scrolTimer.Tick += new EventHandler(this._scrolTimer_Tick);
			this.BackColor = System.Drawing.Color.FromArgb(72, 109, 146);
			base.Controls.Add(this._topSplitContainer);
			base.Name = "NCEditorBase";
			base.Size = new System.Drawing.Size(550, 398);
			this._commonSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this._commonSplitContainer).EndInit();
			this._commonSplitContainer.ResumeLayout(false);
			this._contextMenu.ResumeLayout(false);
			this._topSplitContainer.Panel1.ResumeLayout(false);
			this._topSplitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this._topSplitContainer).EndInit();
			this._topSplitContainer.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Trims trailing whitespace off a double-click selection by shrinking its length. A
		/// selection "X10 \n" of 5 characters becomes "X10" of 3.
		/// </summary>
		void _textEditorArea_MouseDoubleClick(object sender, MouseEventArgs e) {
			if (_textEditorArea != null && !String.IsNullOrEmpty(_textEditorArea.SelectedText)) {
				String text = _textEditorArea.SelectedText;
				String t = text.TrimEnd();
				if (text.Length > t.Length) {
					_textEditorArea.SelectionLength -= (text.Length - t.Length);
				}
			}
		}

		void _textEditorArea_MouseUp(object sender, MouseEventArgs e) {
		}

		/// <summary>
		/// Pixel height of one text row, taken from RichBoxHelper.GetLineHeigh. It drives the row
		/// count, the number spacing and the vertical centring of the numbers.
		/// </summary>
		protected float _line_height;

		/// <summary>
		/// Returns the 0-based line whose end offset is the first one above charIndex. With entries
		/// 3 and 7, index 2 gives 0, index 3 gives 1, and any index of 7 or more falls back to 0.
		/// </summary>
		public int GetRealLineFromCharIndex(int charIndex) {
			int realLineInx = 0;
			for (int i = 0; i < _lines_lengths.Length; i++) {
				if (charIndex < _lines_lengths[i]) {
                    realLineInx = i;
					break;
				}
			}
			return realLineInx;
		}

		/// <summary>
		/// Published line buffer, without line breaks. Application_Idle and RefillTextLines replace
		/// it.
		/// </summary>
		protected String[] _lines;
		public String[] BuffLines {
			get {return _lines;}
		}

		/// <summary>
		/// Switching to single-line mode first cuts the text down to its first line through
		/// TextForEdit. WordWrap is switched on in both modes.
		/// </summary>
		public bool MultiLineMode {
			get {
				return _textEditorArea.Multiline;
			}
			set {
				if (value == _textEditorArea.Multiline)
					return;
				if (value == false) {
					if (TextForEdit.Count > 1) {
						IList<String> list = new List<String>();
						list.Add(TextForEdit[0]);
						TextForEdit = list; 
					}
				}
				_textEditorArea.Multiline = value;
				_textEditorArea.WordWrap = true;
			}
		}
		public Point CaretPosition {
			get {
				Point pos = new Point(1, 0);
				int offset = _textEditorArea.SelectionStart;
				int lineCharIndexBegin = -1;
				pos.Y = 1 + RichBoxHelper.GetCurrentRealLineFromCharPosition(offset, out lineCharIndexBegin, 
																			 ref _lines, ref _lines_lengths);
				
				if (pos.Y > 1 && lineCharIndexBegin != -1) {
					pos.X = offset - lineCharIndexBegin;
				}
				if (pos.Y == 1)
					pos.X = offset;
				return pos;
			}
			// Expects a 1-based Y and a 0-based X. A Y of 0, a Y past the last line, or an empty
			// buffer leaves the caret where it is.
			set {
				if (_lines == null || _lines.Length == 0) {
					return;
				}
				int firstLineCharIndex = _textEditorArea.GetFirstCharIndexFromLine(value.Y);
				if (value.Y > _lines.Length || _lines.Length == 0 || value.Y == 0)
					return;
				int colCount = _lines[value.Y - 1].Length;
                int firstLineCharIndex2 = RichBoxHelper.GetFirstCharIndexFromRealLine(value.Y - 1, ref _lines);
				// No check limits X to the line, so a larger X moves the caret into the following
				// lines.
				_textEditorArea.SelectionStart = firstLineCharIndex2 + value.X;
				_textEditorArea.SelectionLength = 0;
			}
		}//CaretPosition

		public int LinesCount {
			get {
				return _lines.Length;
			}
		}

		/// <summary>
		/// The getter marshals to the UI thread with Invoke and waits for the result. The setter
		/// uses BeginInvoke, so when called from another thread it returns before the text is
		/// loaded. Failures are logged, and the getter then returns null.
		/// </summary>
		public IList<String> TextForEdit {
			get {
                try {
					if (_textEditorArea.InvokeRequired) {
						DlgGetTextForEdit d = new DlgGetTextForEdit(GetTextForEdit);
						return _textEditorArea.Invoke(d) as IList<String>;
					} else {
						return GetTextForEdit();
					}
                } catch (Exception ex) {
					Logger.LogException(ex);
					return null;
				}
			}
			set {
				try {
					if (_textEditorArea.InvokeRequired) {
						DlgSetTextForEdit d = new DlgSetTextForEdit(SetTextForEdit);
						_textEditorArea.BeginInvoke(d, new object[] { value });
					} else {
						SetTextForEdit(ref value);
					}
				} catch (Exception ex) {
					Logger.LogException(ex);
				}
			}
		}
		/// <summary>
		/// Unlike TextForEdit, both accessors here use Invoke, so a call from another thread waits
		/// until the UI thread has finished.
		/// </summary>
		public String EditText {
			get {
				try {
					if (_textEditorArea.InvokeRequired) {
						DlgGetEditText d = new DlgGetEditText(GetEditText);
						return _textEditorArea.Invoke(d) as String;
					} else {
						return GetEditText();
					}
				} catch (Exception ex) {
					Logger.LogException(ex);
					return null;
				}
			}
			set {
				try {
					if (_textEditorArea.InvokeRequired) {
						DlgSetTextForEditstr d = new DlgSetTextForEditstr(SetEditText);
						_textEditorArea.Invoke(d, new object[] { value });
					} else {
						SetEditText(value);
					}
				} catch (Exception ex) {
					Logger.LogException(ex);
				}
			}
		}
		protected virtual String GetEditText() {
			return TmpObtainStringFromTextArea();
		}
		/// <summary>
		/// Splits text into lines, drops trailing empty lines and strips leftover carriage returns.
		/// For "G1\r\nX5\r\n\r\n", both splits give four parts, so the "\r\n" split is kept, and
		/// its two trailing empty entries are dropped, leaving "G1" and "X5".
		/// </summary>
		protected IList<string> SplitTextFromString(string text) {
			IList<String> result = new List<String>();
			if (String.IsNullOrEmpty(text))
				return result;
			String[] array = text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
			String[] array1 = text.Split(new string[] { "\n" }, StringSplitOptions.None);
			// Each "\r\n" contains a "\n", so the "\n" split never has fewer parts. It is taken
			// only when it has more, that is, when the text also has bare line feeds.
			if (array1.Length > array.Length)
				array = array1;
			if (array.Length > 0) {
				int end_blank_lines = 0;
				for (int i = array.Length - 1; i >= 0; i--) {
					if (!String.IsNullOrEmpty(array[i]))
						break;
					else
						end_blank_lines++;
				}
				// Text made only of line breaks yields an empty list.
				if (array.Length - end_blank_lines <= 0)
					return result;
				result = new List<String>(array.Length - end_blank_lines);
				for (int i = 0; i < array.Length - end_blank_lines; i++) {
					// A stray CR left in a line is removed.
					array[i] = array[i].Replace("\r", "");
					result.Add(array[i]);
				}
			}
			return result;
		}
		protected virtual void SetEditText(string text) {
			IList<string> lst = SplitTextFromString(text);
			if (lst != null)
				SetTextForEdit(ref lst);
		}
		/// <summary>
		/// Loads a list of lines into the control through RefillTextLines while holding _line_mux.
		/// It also subscribes the idle handler that publishes later buffers and redraws the
		/// numbers.
		/// </summary>
		protected virtual void SetTextForEdit(ref IList<String> list) {
			if (list == null)
				return;
			AttachToOnIdleInternal();
			// A short text marks the editor as nearly empty; see _empty_editor_opened.
			if (list.Count < 5) {
				_empty_editor_opened = true;
			}
			try {
                //Глобальный лок
                lockIns("set_TextForEdit");

                // RefillTextLines takes _line_mux again inside; the owning thread may do that, so
                // it does not block here. An empty list clears the editor and returns early
                // without raising CaretPositionChanged; the finally block still releases the lock.
                if (list != null && list.Count == 0) {
                    RefillTextLines(0, _countOfLines, ref list);
                    UpdateLinesCount();
                    _bNumbUpdateRequired = true;
                    return;
                } else if (list != null && list.Count > 0) {
                    // Only a non-empty load enables stripping of a leading byte-order mark.
                    _bomClean = true;
                    RefillTextLines(0, _countOfLines, ref list);
                    UpdateLinesCount();
                    _bNumbUpdateRequired = true;
                }
                if (this.CaretPositionChanged != null)
					this.CaretPositionChanged(this, new EventArgs());
			} catch (OutOfMemoryException ex) {
                Logger.LogException(ex);
                PCNCMessageBox.Show("Ошибка при установке текста в редактор.\nУстанавливаемый текст слишком большой.\nПопробуйте 64-х разрядную версию ПО.");
			} catch (Exception ex) {
                Logger.LogException(ex);
                PCNCMessageBox.Show("Ошибка при установке текста в редактор. " + ex.Message);
			} finally {
                //Глобальный анлок
                unlokIns("set_TextForEdit");
            }
		}//set_TextForEdit
        /// <summary>
        /// Reads the lines under _line_mux, so the worker cannot rebuild _tmp_lines halfway through
        /// the copy.
        /// </summary>
        protected virtual IList<String> GetTextForEdit() {
            IList<String> list;
            //Глобальный лок
            lockIns("get_TextForEdit");
            try {
                list = TmpObtainLinesFromTextArea();
            } finally {
                //Глобальный анлок
                unlokIns("get_TextForEdit");
            }
            return list;
        }//TextForEdit

        /// <summary>
        /// Appends "\n" to every piece, so the result is the control text plus one trailing "\n":
        /// "A\nB" becomes "A\nB\n". Search offsets therefore match positions in the control text.
        /// </summary>
        public String GetTextForSearch() {
            StringBuilder result = new StringBuilder();
            String[] lines = _textEditorArea.Text.Split('\n');
            for (int i = 0; i < lines.Length; i++) {
                result.Append(lines[i]);
                result.Append("\n");
            }
            return result.ToString();
        }

        /// <summary>
        /// Converts the control's "\n" breaks into "\r\n". A non-empty last piece gets no break,
        /// and every empty piece becomes one break: "A\nB" gives "A\r\nB", and "A\n" gives
        /// "A\r\n\r\n".
        /// </summary>
        public String GetCurrentText() {
            StringBuilder result = new StringBuilder();
            String[] lines = _textEditorArea.Text.Split('\n');
            for (int i = 0; i < lines.Length; i++) {
                if (!String.IsNullOrEmpty(lines[i])) {
                    result.Append(lines[i]);
                    if (i != lines.Length - 1)
                        result.Append("\r\n");
                } else
                    result.Append("\r\n");
            }
            return result.ToString();
        }

        public event EventHandler EditedTextChanged;
        public event EventHandler CaretPositionChanged;
        /// <summary>
        /// Hides the UserControl event. It is raised from the text area's PreviewKeyDown after the
        /// key is recorded in _dKeys.
        /// </summary>
        public new event EventHandler KeyDown;

        public String ProgramTitle {
            get { return _titleLabel.Text; }
            set { _titleLabel.Text = value; }
        }

        /// <summary>
        /// Returns -1 for a negative index or for an index at or past the control's line count;
        /// otherwise it computes the offset from _lines.
        /// </summary>
        public int GetFirstCharIndexFromRealLine(int nLineIndx) {
            if (nLineIndx < 0 || _textEditorArea == null || _textEditorArea.Lines.Length <= nLineIndx)
                return -1;
            return RichBoxHelper.GetFirstCharIndexFromRealLine(nLineIndx, ref _lines);
        }

        /// <summary>
        /// Treats Fpos as a 0-based character offset and selects the whole line that contains it,
        /// line break included. With "G1" and "X10", Fpos 2 selects 0..3 and Fpos 3 selects 3..7.
        /// Zero or a negative value is ignored, and an offset past the text shows a message.
        /// </summary>
        public void Select_pos(int Fpos) {
            if (Fpos <= 0)
                return;
            int lastCharIndex = -1;
            for (int i = 1; i <= _lines.Length; i++) {
                lastCharIndex += _lines[i - 1].Length + 1;
                if (Fpos <= lastCharIndex) {
                    _textEditorArea.Select(lastCharIndex - _lines[i - 1].Length, _lines[i - 1].Length + 1);
                    return;
                }
            }
            FindReplaceDialog.ShowInfoMsg("Заданная позиция отсутствует.", _findDialog);
        }

        /// <summary>
        /// Selects the whole 1-based line, without its line break. A line outside 1.._lines.Length
        /// shows a message instead.
        /// </summary>
        public void Select(int nLine) {
            if (nLine <= 0 || nLine > _lines.Length) {
                FindReplaceDialog.ShowInfoMsg("Заданная позиция отсутствует.", _findDialog);
                return;
            }
            Select(nLine, 0, _lines[nLine - 1].Length);
        }

        /// <summary>
        /// For a valid 1-based line, nStart and nEnd are columns in that line, and a start past the
        /// line end puts an empty selection at the line end. For any other line value,
        /// firstCharIndex stays 0, so nStart works as an absolute offset; Search relies on this.
        /// </summary>
        public void Select(int nLine, int nStart, int nEnd) {
            int firstCharIndex = 0;
            int length = nEnd - nStart;
            if (nLine > 0 && _lines.Length > 0 && nLine <= _lines.Length) {
                if (nEnd < nStart) {
                    int tmp = nStart;
                    nStart = nEnd;
                    nEnd = tmp;
                }
                firstCharIndex = RichBoxHelper.GetFirstCharIndexFromRealLine(nLine - 1, ref _lines);
                int lineLength = _lines[nLine - 1].Length;
                if (lineLength < nStart) {
                    length = 0;
                    nStart = lineLength;
                }
            }
            _textEditorArea.Select(firstCharIndex + nStart, length);
            // Asks PreFilterMessage to pull focus back into the text area on the next message.
            _doFocus = 1;
        }

        /// <summary>
        /// Replaces the current selection with searchParams.ReplaceWith by pasting it through the
        /// clipboard, or by cutting when the replacement is empty. It returns the inserted length,
        /// or 0 when nothing was selected or no replacement is set. The user's clipboard is
        /// restored in every case.
        /// </summary>
        protected int ReplaceOnceWithClipboardFromSearchParams(SearchParameters param) {
            if (_textEditorArea.SelectionLength == 0)
                return 0;
            SearchParameters searchParams = param;
            if (searchParams.ReplaceWith == null)
                return 0;
            int replacedLength = 0;
            DataClipboard clipboardData = Get_Clipboard();
            try {
                Clipboard.Clear();
                if (searchParams.ReplaceWith.Length > 0) {
                    Clipboard.SetText(searchParams.ReplaceWith);
                    _textEditorArea.Paste();
                } else {
                    _textEditorArea.Cut();
                }
                replacedLength = searchParams.ReplaceWith.Length;
            } catch (System.Runtime.InteropServices.ExternalException ex) {
                Logger.LogException(ex);
                PCNCMessageBox.Show("Error in NCCodeEditorLite ReplaceOnceWithClipboardFromSearchParams: " + ex.Message);
            } finally {
                Clipboard.Clear();
                Set_Clipboard(clipboardData);
            }
            return replacedLength;
        }

        /// <summary>
        /// Switching the scroll bars to ForcedVertical and back makes the control apply its scroll
        /// bar setting again. Clearing both Graphics makes the next number redraw recreate them.
        /// </summary>
        public void SetFocusOnEditor() {
            _textEditorArea.SuspendLayout();
            _textEditorArea.ScrollBars = RichTextBoxScrollBars.ForcedVertical;
            _textEditorArea.ScrollBars = RichTextBoxScrollBars.Vertical;
            _gEditor = null;
            _gPanel = null;
            _textEditorArea.ResumeLayout(true);
            _textEditorArea.Focus();
        }

        public void SetFocusOnFindDialog() {
            if (_findDialog != null)
                _findDialog.SetFocuseOnActiveTab();
        }

        /// <summary>
        /// Shutdown order: remove the message filter and the parent hook, set _closing, then open
        /// the _line_mux2 gate so a worker waiting there wakes, sees _closing and exits. Only after
        /// the sleeps are both mutexes closed. The gate is released from the thread that took it,
        /// which must therefore be the constructing thread.
        /// </summary>
        public void DestroyDestroyControl() {
            if (_closed)
                return;
            Application.RemoveMessageFilter(this);
            if (this.Parent != null && _mouse_event_connected) {
                _mouse_event_connected = false;
                this.Parent.MouseUp -= new MouseEventHandler(Parent_MouseUp);
            }
            _closing = true;
            System.Threading.Thread.Sleep(200);
            unlokIns2("Destroy");
            System.Threading.Thread.Sleep(200);
            _line_mux.Close();
            _line_mux2.Close();
            _closed = true;
        }

        /// <summary>
        /// The strip is the fixed left panel, so collapsing it hides the numbers, and
        /// UpdateNumbersText is then skipped in Application_Idle.
        /// </summary>
        public bool NumberEnable {
            get { return !_commonSplitContainer.Panel1Collapsed; }
            set {
                _commonSplitContainer.Panel1Collapsed = !value;
                _doFocus = 1;
            }
        }

        public Font HeaderFont {
            get { return _titleLabel.Font; }
            set {
                if (value != null)
                    _titleLabel.Font = value;
            }
        }

        /// <summary>
        /// A font change measures the line height again and clears the undo history, so the change
        /// cannot be undone as an edit.
        /// </summary>
        public Font ControlFont {
            get { return _textEditorArea.Font; }
            set {
                if (value != null) {
                    _textEditorArea.Font = value;
                    if (_lines != null)
                        _line_height = RichBoxHelper.GetLineHeigh(_textEditorArea, ref _lines, ref _lines_lengths);
                    _textEditorArea.ClearUndo();
                }
            }
        }

        public Color ControlForeColor {
            get { return _textEditorArea.ForeColor; }
            set {
                if (value != Color.Empty) {
                    _textEditorArea.ForeColor = value;
                    _textEditorArea.ClearUndo();
                }
            }
        }

        public Color ControlBackColor {
            get { return _textEditorArea.BackColor; }
            set {
                if (value != Color.Empty)
                    _textEditorArea.BackColor = value;
            }
        }

        public Color HeaderForeColor {
            get { return _titleLabel.ForeColor; }
            set {
                if (value != Color.Empty)
                    _titleLabel.ForeColor = value;
            }
        }

        public Color SelectionLineColor {
            get { return _textEditorArea.SelectLineColor; }
            set {
                if (value != Color.Empty)
                    _textEditorArea.SelectLineColor = value;
            }
        }

        public Color HeaderBackColor {
            get { return _titleLabel.BackColor; }
            set {
                if (value != Color.Empty)
                    _titleLabel.BackColor = value;
            }
        }

        /// <summary>
        /// Every font assignment resizes the number strip, even when the digit count is unchanged.
        /// </summary>
        public Font NumbersAreaFont {
            get { return _numbersFont; }
            set {
                if (value != null) {
                    _numbersFont = value;
                    UpdateNumbersAreaWidth(true);
                }
            }
        }

        public Color NumbersAreaForeColor {
            get { return _numbersForeColor; }
            set {
                if (value != Color.Empty)
                    _numbersForeColor = value;
            }
        }

        /// <summary>
        /// Also paints the strip panel, because UpdateNumbersText clears it with the panel's own
        /// BackColor.
        /// </summary>
        public Color NumbersAreaBackColor {
            get { return _numbersBackColor; }
            set {
                if (value != Color.Empty) {
                    _numbersBackColor = value;
                    _commonSplitContainer.Panel1.BackColor = value;
                }
            }
        }

        /// <summary>
        /// Recounts the visible rows and flags the numbers for the next idle redraw, unless a
        /// formatting pass is running.
        /// </summary>
        public void Redrawing() {
            if (_colloringState)
                return;
            UpdateLinesCount();
            _bNumbUpdateRequired = true;
        }

        public bool ShowTitle {
            get { return !_topSplitContainer.Panel1Collapsed; }
            set { _topSplitContainer.Panel1Collapsed = !value; }
        }

        /// <summary>
        /// The setter moves the splitter, while the getter reads the label, which fills the panel
        /// above that splitter.
        /// </summary>
        public int TitleHeight {
            get { return _titleLabel.Height; }
            set {
                if (value >= 0)
                    _topSplitContainer.SplitterDistance = value;
            }
        }

        /// <summary>
        /// Rows that fit are the height divided by the line height, rounded up: a height of 372
        /// with a line height of 15 gives 24.8, so 25 rows.
        /// </summary>
        protected void UpdateLinesCount() {
            _line_height = RichBoxHelper.GetLineHeigh(_textEditorArea, ref _tmp_lines, ref _lines_lengths);
            if (_line_height > 0f)
                _countOfLines = (int)(_textEditorArea.Height / _line_height);
            if (_countOfLines < _textEditorArea.Height / _line_height)
                _countOfLines++;
        }

        /// <summary>
        /// Replaces the whole control text with linesSource and rebuilds _lines, _lines_lengths and
        /// the worker's temporary buffers to match. Files over 10000 lines report progress through
        /// a server session. Without a server, nothing is loaded.
        /// </summary>
        protected void RefillTextLines(int firstLineIndex, int countOfLines, ref IList<String> linesSource) {
            _canUpdateNumbers = false;
            uint linesCount = (uint)linesSource.Count;
            if (Server == null) {
                Server = Singleton<ScreenManager>.Instance.Server;
                if (Server == null) {
                    _canUpdateNumbers = true;
                    return;
                }
            }
            ((AbstractTypedSession<SessionReasons>)Server.Session).Reset();
            // The session is reset before a new loading session starts, and the finally block
            // always ends it.
            Guid sessionId = Server.StartOfSession(SessionReasons.EditorTextLoading);
            try {
                _textEditorArea.Clear();
                String[] lines = new String[linesSource.Count];
                _lines_lengths = new int[linesSource.Count];
                // Progress starts at 5 out of 100 and is reported only for files over
                // bigFileLines.
                uint progress = 5;
                uint bigFileLines = 10000;
                if (linesCount > bigFileLines) {
                    Server.UpdateSessionState(sessionId, 100u, progress);
                    Application.DoEvents();
                }
                int index = 0;
                StringBuilder text = new StringBuilder();
                // About 85 progress steps are spread over the lines: 17000 lines give a step of
                // 200, so 84 updates in the loop lift progress to 89, and the two later +5 steps
                // reach 99.
                uint progressStep = linesCount > bigFileLines ? linesCount / 85 : 0;
                // The first line is handled apart, so that a leading byte-order mark can be
                // removed. A one-line text is appended without a trailing break.
                if (index < linesSource.Count) {
                    if (_bomClean && index == 0 && linesSource[0] != null && linesSource[0] != String.Empty && 
                        linesSource[index][0] == '\uFEFF') {
                        linesSource[index] = linesSource[index].Substring(1);
                    }
                    String line = linesSource[index].Replace("\n", "");
                    line = line.Replace("\r", "");
                    lines[index] = line;
                    if (index == linesSource.Count - 1)
                        text.Append(line);
                    else
                        text.AppendLine(line);
                    // The cumulative lengths count the source line as given, plus 1 for the break.
                    _lines_lengths[index] = linesSource[index].Length + 1;
                    index++;
                }
                // Middle lines get a break, and each one adds its length plus 1 to the previous
                // end offset. The last line is handled after the loop, so the text does not end
                // with an extra break.
                for (; index < linesSource.Count - 1; index++) {
                    String line = linesSource[index].Replace("\n", "");
                    line = line.Replace("\r", "");
                    lines[index] = line;
                    text.AppendLine(line);
                    _lines_lengths[index] = _lines_lengths[index - 1] + linesSource[index].Length + 1;
                    // Application.DoEvents keeps the progress display responsive during long
                    // loads.
                    if (progressStep > 0 && index % progressStep == 0) {
                        progress++;
                        Server.UpdateSessionState(sessionId, 100u, progress);
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }
                }
                if (index < linesSource.Count) {
                    String line = linesSource[index].Replace("\n", "");
                    line = line.Replace("\r", "");
                    lines[index] = line;
                    text.Append(line);
                    _lines_lengths[index] = _lines_lengths[index - 1] + linesSource[index].Length + 1;
                }
                // Setting the text all at once raises TextChanged a single time, and the handler
                // ignores it because _canUpdateNumbers is false.
                _textEditorArea.Text = text.ToString();
                if (linesCount > bigFileLines) {
                    progress += 5;
                    Server.UpdateSessionState(sessionId, 100u, progress);
                    Application.DoEvents();
                }
                // The new buffers are published at once, both to _lines and, under _line_mux, to
                // the worker's temporary fields, so the next idle pass does not bring back the old
                // lines.
                _lines = lines;
                lockIns("RefillTextLines");
                _tmp_text = _textEditorArea.Text;
                _tmp_lines = lines;
                _tmp_lines_lengths = _lines_lengths;
                unlokIns("RefillTextLines");
                // Loading is removed from undo history, so Undo cannot return to the previous
                // file.
                _textEditorArea.ClearUndo();
                if (linesCount > bigFileLines) {
                    progress += 5;
                    Server.UpdateSessionState(sessionId, 100u, progress);
                    Application.DoEvents();
                }
            } catch (Exception ex) {
                Logger.LogException(ex);
                throw ex;
            } finally {
                // Number updates are enabled again even when loading fails.
                _canUpdateNumbers = true;
                Server.EndOfSession(sessionId);
            }
        }//RefillTextLines

        /// <summary>
        /// Returns a MemoryStream rewound to position 0 that holds s as written by a StreamWriter
        /// with its default encoding. The writer is flushed but not disposed, because disposing it
        /// would close the stream.
        /// </summary>
        public static System.IO.Stream GenerateStreamFromString(string s) {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Half the gap between the line height and the measured number height, set by
        /// UpdateNumbersAreaWidth and used to centre numbers vertically.
        /// </summary>
        float _height_correction;
        protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			if (_textEditorArea.Owner != null) {
                UpdateLinesCount();//Обязательно, иначе по сравнению с предыдущим размером можно потерять число строк!!!
			}
			// The parent's MouseUp is hooked only once, on the first resize after a parent exists;
			// DestroyDestroyControl unhooks it.
			if (this.Parent != null && _mouse_event_connected == false) {
				_mouse_event_connected = true;
				this.Parent.MouseUp += new MouseEventHandler(Parent_MouseUp);
			}
			// The flag is set under _line_mux, so it is checked against the same _lines that the
			// idle handler publishes.
			lockIns("OnResize");
			if (_lines != null && _lines.Length > 0) {
				_bNumbUpdateRequired = true;
			}
			unlokIns("OnResize");
		}

		void Parent_MouseUp(object sender, MouseEventArgs e) {
			int tmp_x = e.X;
			int ncEditorWidth = Width - 30;
		}
        
        /// <summary>
        /// _scrollStarted records that a scroll has happened since the last tick. _scrollUpdate
        /// records that a redraw has been requested and is waiting for the idle handler.
        /// </summary>
        private bool _scrollUpdate = false;
        bool _scrollStarted = false;
        /// <summary>
        /// Scrolling only starts the timer; the numbers are redrawn after scrolling pauses, not on
        /// every scroll event.
        /// </summary>
        protected void _textEditorArea_VScroll(object sender, EventArgs e) {
            if (_colloringState == true)
                return;
            if (_scrolTimer.Enabled == false)
				_scrolTimer.Enabled = true;
			_scrollStarted = true;
			int pos = OSUtilites.IsRunningMono() ? 0 : GetScrollPos(_textEditorArea.Handle, 1);
		}

		/// <summary>
		/// Paints the line numbers for the rows now visible. It finds the text line at the top of
		/// the view, then walks down the lines, advancing each by its wrapped row count times
		/// _line_height, until it passes the bottom of the editor.
		/// </summary>
		protected void UpdateNumbersText() {
			try {
				// Resizing first may clear _gPanel, which the block below then recreates.
				UpdateNumbersAreaWidth(false);
				if (_canUpdateNumbers == false) {
					return;
				}
                if (_gPanel == null || _gEditor == null) {
                    _gPanel = Graphics.FromHwndInternal(_commonSplitContainer.Panel1.Handle);
                    _gEditor = Graphics.FromHwndInternal(_textEditorArea.Handle);

                    _gPanel.PageUnit = GraphicsUnit.Pixel;
                    _gPanel.SmoothingMode = SmoothingMode.HighQuality;
                    _gPanel.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    _gPanel.CompositingMode = CompositingMode.SourceOver;
                    _gPanel.CompositingQuality = CompositingQuality.HighQuality;

                    _gEditor.PageUnit = GraphicsUnit.Pixel;
                    _gEditor.SmoothingMode = SmoothingMode.HighQuality;
                    _gEditor.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    _gEditor.CompositingMode = CompositingMode.SourceOver;
                    _gEditor.CompositingQuality = CompositingQuality.HighQuality;
                }
				// The strip is cleared before drawing, so numbers from the last scroll position do
				// not remain.
				_gPanel.Clear(_commonSplitContainer.Panel1.BackColor);
				if (_lines.Length == 0)
					return;
				int nLine = 0;
				// The character under the top-left corner of the text area, half a number-font
				// height down, marks the first visible text.
				int currentFirstCharIndx = _textEditorArea.GetCharIndexFromPosition(new Point(1, _numbersFont.Height / 2));

                _colorStart = currentFirstCharIndx;
                
                PointF firstPoint = _textEditorArea.GetPositionFromCharIndex(currentFirstCharIndx);
				
                int strings_count = 0;
                int lineCharIndxBegin = 0;
                String multiStrLineName = string.Empty;

				nLine = RichBoxHelper.GetCurrentRealLineFromCharPosition(currentFirstCharIndx, out lineCharIndxBegin, 
                                                                         ref _lines, ref _lines_lengths);

                // When the top row is the wrapped continuation of a longer line, the wrapped rows
                // left in that line are counted. Numbering then starts at the next line, pushed
                // down by that many rows.
                if ((lineCharIndxBegin > 0 && currentFirstCharIndx > lineCharIndxBegin) || 
                    nLine == 0 && currentFirstCharIndx > 0) {
					multiStrLineName = _lines[nLine].Substring(currentFirstCharIndx - lineCharIndxBegin);
					strings_count = RichBoxHelper.GetLineStringsCount(_gEditor, ControlFont, 
                                                                       _textEditorArea.ClientSize.Width, 
                                                                       0, 
                                                                       multiStrLineName);
                }
				
                // Starting at minus the correction, together with the double correction added in
                // DrawNumberForLinePos, leaves each number one _height_correction below its row
                // top, which centres it in the row.
                float corr = -_height_correction;

                if (strings_count >= 1)
                {
                    corr += strings_count * _line_height;
                    nLine += 1;
                }
				PointF currentLinePos = new PointF(0, firstPoint.Y + corr);

                int currentLineIndex = nLine;
                int countNumbers = 0;
                int currentCharIndx = currentFirstCharIndx;

                // Stops at the bottom of the editor or at the last line, whichever comes first.
                while (currentLinePos.Y < _textEditorArea.Height && currentLineIndex < _lines.Length) {
                    DrawNumberForLinePos(currentLineIndex, currentLinePos, 
                                         (currentLineIndex + 1).ToString(),
                                         _gPanel, _gEditor);

                    // A wrapped line takes several rows, so the next number moves down by the row
                    // count times the line height.
                    float nextYInc = RichBoxHelper.GetLineStringsCountWithMeasurement(
                                                              _gEditor, 
                                                              ControlFont, 
                                                              _textEditorArea.ClientSize, 
                                                              0, 
                                                              _lines[currentLineIndex]) * _line_height;

                    currentCharIndx += _lines[currentLineIndex].Length + 1; //1 - ожидаем CR на конце
                    currentLineIndex++;
                    currentLinePos.Y += nextYInc;
                    countNumbers++;
                }
                // Records the visible text range, and in _currentLine the index after the last
                // numbered line, which Return handling in PreFilterMessage uses to scroll.
                _colorEnd = currentCharIndx - 1;
				_currentLine = currentLineIndex;
			} catch (Exception ex) {
                Logger.LogException(ex);
                // Drawing failures are logged and shown in a message box; the next redraw request
                // tries again.
                MessageBox.Show(this, ex.Message, "Exception");
            }
        }//UpdateNumbersText

        /// <summary>
        /// Right-aligns one number in the strip: x is the panel width minus the right margin minus
        /// the measured text width.
        /// </summary>
        protected void DrawNumberForLinePos(int nLine, PointF currentLinePos, String strLineNumber, 
                                            Graphics gNum, Graphics gRTB) {

            using (Brush brush = new SolidBrush(_numbersForeColor)) {
				
                // Adds twice the correction; the caller has already taken off one, so the net
                // shift is one correction downward.
                float y = currentLinePos.Y + _height_correction * 2;

				float x = _commonSplitContainer.Panel1.Width - _x_RightMargine - 
                            TextRenderer.MeasureText(strLineNumber, _numbersFont).Width;
				
                PointF numberPos = new PointF(x, y);
				gNum.DrawString(strLineNumber.ToString(), _numbersFont, brush, numberPos);
			}//using
		}//DrawNumberForLinePos
        
        /// <summary>
        /// Digit count of the line total at the last resize; the strip is resized only when this
        /// count changes or the font changes.
        /// </summary>
        int _numbersMaxLength = 0;
        /// <summary>
        /// Painting only flags the numbers; Application_Idle redraws them afterwards.
        /// </summary>
        protected void _commonSplitContainer_Panel1_OnPaint(Object sender, PaintEventArgs e) {
			_bNumbUpdateRequired = true;
		}

		/// <summary>
		/// Resizes the strip to fit the widest line number. Going from 99 to 100 lines changes the
		/// digit count from 2 to 3 and triggers a resize, while 100 to 101 does not.
		/// </summary>
		protected void UpdateNumbersAreaWidth(bool bFontChanged){	
			if (_lines == null || _lines.Length == 0)
				return;
			int numbersLength = _lines.Length.ToString().Length;
			if (numbersLength != _numbersMaxLength || bFontChanged) {
				_numbersMaxLength = numbersLength;
				Size size = TextRenderer.MeasureText(_lines.Length.ToString(), NumbersAreaFont);
				int max = size.Width;
                // The strip width is the rendered width of the line total plus both margins.
                _commonSplitContainer.SplitterDistance = max + _x_LeftMargine + _x_RightMargine;
				_commonSplitContainer.Refresh();
                // The panel's Graphics is dropped after the resize so the next redraw creates one
                // for the new size.
                _gPanel = null;
                // With a line height of 16 and a number height of 12, the correction is 2 pixels.
                _height_correction = (_line_height - size.Height) / 2;
			}
		}//UpdateNumbersAreaWidth

        bool _mouse_event_connected = false;
		/// <summary>
		/// Set only while Search selects a match, so the read-only collapse in
		/// _textEditorArea_SelectionChanged leaves that selection in place.
		/// </summary>
		protected bool _selectInSearch = false;

        /// <summary>
        /// In read-only mode any selection collapses to the caret unless a search is currently
        /// selecting a match. It collapses through SelectionLength: Mono raises this event on
        /// every Select, even one that changes nothing, so a Select here recursed without end.
        /// </summary>
        protected void _textEditorArea_SelectionChanged(object sender, EventArgs e) {
			// Selection changes caused by a reload are ignored.
			if (_canUpdateNumbers == false)
				return;
			if (this.CaretPositionChanged != null)
				CaretPositionChanged(this, new EventArgs());
			if (_textEditorArea.ReadOnly == true && _selectInSearch == false) {
                _textEditorArea.SelectionLength = 0;
            }
		}
        
        public int Offset {
            get { return _textEditorArea.SelectionStart; }
        }
        public String WhatFind {
		    get { if(_s_params != null) return _s_params.WhatFind; else return ""; }
	    }

        public String ReplaceWith {
		    get { if(_s_params != null) return _s_params.ReplaceWith; else return ""; }
	    }

        protected SearchParameters _s_params = null;

        /// <summary>
        /// When no dialog is open and search parameters are stored, their direction replaces the
        /// argument, so repeated searches keep the direction last chosen in the dialog.
        /// </summary>
        public bool FindMatch(bool reverse) {
            if (_findDialog == null && _s_params != null)
				reverse = _s_params.Reverse;
			return FindMatch(reverse, false);
        }

        /// <summary>
        /// Takes the parameters from the open dialog, or else the stored ones, and opens the dialog
        /// when none exist or they are incomplete. It then searches, or replaces, from just past or
        /// before the current selection.
        /// </summary>
        internal bool FindMatch(bool reverse, bool replace) {
            bool result = false;
            SearchParameters searchParams = null;
			if (_findDialog != null)
                searchParams = _findDialog.GetSearchParameters();
			else
                searchParams = _s_params;
            if (searchParams == null) {
				OpenFindDialog();
				return result;
			}
            searchParams.Reverse = reverse;
			if (!searchParams.IsParamsSettled()) {
				OpenFindDialog();
				return result;
			}
			
            // The searcher gets a fresh copy of the text for every call, so edits since the last
            // search are seen.
            string str = GetTextForSearch();
			if (String.IsNullOrEmpty(str)) {
				FindReplaceDialog.ShowInfoMsg("Файл реализации пуст.", _findDialog);
				return result;
			}
            _searcher.Text = str;
            // See CalculateOffset: a forward search starts after the selection, so the current
            // match is not found again.
            int offset = CalculateOffset(searchParams.Reverse, _textEditorArea.SelectionStart, _textEditorArea.SelectionLength);
			searchParams.Replace = replace;
			try {
				if (!replace) {
					result = Search(offset, searchParams);
				} else {
					result = Replace(offset, searchParams);
				}
			} catch (Exception ex) {
                // Search errors are logged, and the call then reports no match.
                Logger.LogException(ex);
            }
            return result;
        }//FindMatch
        
        /// <summary>
        /// Stores the dialog's current parameters, or keeps the stored ones. It throws when neither
        /// exists.
        /// </summary>
        public void UpdateSearchParams() {
			SearchParameters searchParams = null;
			if (_findDialog != null)
				searchParams = _findDialog.GetSearchParameters();
			else
				searchParams = _s_params;
			if (searchParams == null)
				throw new ArgumentNullException("searchParams");
			_s_params = searchParams;
		}
        
        public bool Replace(bool reverce) {
			if (_findDialog == null && _s_params != null)
				reverce = _s_params.Reverse;
			return FindMatch(reverce, true);
        }
        /// <summary>
        /// Caret offset saved by ReplaceAll, and the net length change from replacements made
        /// before it, used to put the caret back afterwards.
        /// </summary>
        protected int _start;
        protected int _shift;

		/// <summary>
		/// Saves the clipboard and the caret, starts at the text's beginning with the editor
		/// hidden, and replaces until FindMatch fails. The caret is then put back, shifted by
		/// _shift. The loop exits only when match is false, so the result is true whenever the
		/// method returns.
		/// </summary>
		public bool ReplaceAll(bool forvardFind) {
			bool match = true;
			PrepareForReplaceAll();
			_start = _textEditorArea.SelectionStart;
			_shift = 0;
			_textEditorArea.SelectionStart = 0;
			_textEditorArea.Visible = false;
			while (match) {
				match = FindMatch(forvardFind, true);
			}
			_textEditorArea.SelectionStart = _start + _shift;
			CompleteReplaceAll();
			_textEditorArea.Visible = true;
			return !match;
		}

		protected void PrepareForReplaceAll() {
			_preReplaceTempObj = Get_Clipboard();
		}

		protected void CompleteReplaceAll() {
			try {
				Clipboard.Clear();
				Set_Clipboard(_preReplaceTempObj);
			} catch (Exception ex) {
				Logger.LogException(ex);
			}
		}

		/// <summary>
		/// Replaces the selection only when it equals WhatFind, case-sensitively or not as the
		/// parameters say, and then searches on from the replacement. A selection that does not
		/// match is searched past without being changed.
		/// </summary>
		protected bool Replace(int nOffset, SearchParameters searchParams) {
			int repl = 0;
			if (_textEditorArea.SelectedText.Equals(searchParams.WhatFind
                                                    , searchParams.CaseSensative ?
												StringComparison.InvariantCulture : 
												StringComparison.InvariantCultureIgnoreCase)) {
				_searcher.SelectInSearching();
				repl = ReplaceOnceWithClipboardFromSearchParams(searchParams);
                String text = GetTextForSearch();
                if (String.IsNullOrEmpty(text)) {
					FindReplaceDialog.ShowInfoMsg("Файл реализации пуст.", _findDialog);
					return false;
				}
                _searcher.Text = text;
				// A forward search continues from the caret after the paste; a backward search
				// steps back by the inserted length to start before the replacement.
				if (searchParams.Reverse)
					nOffset = _textEditorArea.SelectionStart - repl;
				else
					nOffset = _textEditorArea.SelectionStart;
				// Replacing "X" with "XYZ" before the saved caret adds 2 to _shift.
				if (nOffset < _start)
					_shift += repl - searchParams.WhatFind.Length;
				searchParams.Replace = true;
			}
            bool res = Search(nOffset, searchParams);
			// Replace is switched off again when nothing more matches after a replacement.
			if (!res && repl > 0) {
				searchParams.Replace = false;
			}
			return res;
		}

		/// <summary>
		/// Selects a found match and closes a visible dialog, keeping its parameters. A failed
		/// search shows the searcher's message. It throws when the searcher returns no result.
		/// </summary>
		protected bool Search(int nOffset, SearchParameters searchParams) {
			bool result = false;
			SearchResult searchResult = _searcher.Find(nOffset, searchParams);
			if(searchResult == null)
                throw new ArgumentNullException("searchResult");
            if (searchResult.IsSuccessful()) {
                if (_findDialog != null && _findDialog.Visible) {
					_s_params = _findDialog.GetSearchParameters(); 
                    _findDialog.Close();
                }
				_selectInSearch = true;
				_searcher.SelectInSearching();
				// The line argument is not a valid line, so Select treats the match index and end
				// as absolute offsets.
				Select(Searcher.InvalidSearchArgument, searchResult.Index, 
														searchResult.Index + searchResult.Length);
				result = true;
				_selectInSearch = false;
			} else {
                // ReplaceAll hides the editor; it is shown again while the message is up and
                // hidden again afterwards.
                bool visibleHelper = false;
                if (!_textEditorArea.Visible) {
                    visibleHelper = true;
                    _textEditorArea.Visible = true;
                }
                FindReplaceDialog.ShowInfoMsg(searchResult.Message, _findDialog);
                if (visibleHelper)
					_textEditorArea.Visible = false;
			}
			return result;
		}
		/// <summary>
		/// Backward searches start at the selection start, forward searches at its end: a selection
		/// at 10 of length 3 gives 10 or 13.
		/// </summary>
		public int CalculateOffset(bool bReverse, int nIndex, int nLength) {
			int offset = Searcher.InvalidSearchArgument;
			if (bReverse) {
				offset = nIndex;
			} else
				offset = nIndex + nLength;
			return offset;
		}

        /// <summary>
        /// Control+F opens the find dialog, Control+F3 searches forward, and Control+Shift+F3
        /// searches backward.
        /// </summary>
        internal void _textEditorArea_KeyUp(object sender, KeyEventArgs e) {
			if (e.KeyCode == Keys.F && e.Control)
				OpenFindDialog();
			if (e.KeyCode == Keys.F3 && e.Control == true && e.Shift == false) {
				FindMatch(false);
			}
			if (e.KeyCode == Keys.F3 && e.Control == true && e.Shift == true) {
				FindMatch(true);
			}
        }
        
        int _findDialogPageNum = 1;
		public void SetFindDialogActiveTabPage(int tabPageNum) {
			_findDialogPageNum = tabPageNum;
        }
        
        /// <summary>
        /// Creates the dialog at most once and then reuses it. A read-only editor hides the replace
        /// part. Text selected in the editor becomes the search string.
        /// </summary>
        public void OpenFindDialog() {
			bool newOpen = false;
            if (_findDialog == null) {
                _findDialog = new FindReplaceDialog(this);
                _findDialog.ClosingInfoEvent += new EventHandler(_findDialog_ClosingInfoEvent);
				newOpen = true;
				_findDialog.Load += _findDialog_Load;
            }
			// While the dialog is open, PreFilterMessage lets all messages through; closing the
			// dialog turns this back on.
			_handleMouseAndKeys = false;
			_findDialog.Show();
			if (_textEditorArea.ReadOnly == true) {
				_findDialog.HideReplace();
			}
			// A newly created dialog gets its tab in _findDialog_Load; a reused one gets it here.
			if (!newOpen)
				_findDialog.SetActivePanel(_findDialogPageNum);
			_findDialog.Invalidate(true);
			if (_s_params != null) {
				if (_textEditorArea.SelectedText.Length > 0)
					_s_params.WhatFind = _textEditorArea.SelectedText;
                _findDialog.SetSearchParameters(_s_params);
			} else {
				if (_textEditorArea.SelectedText.Length > 0) {
					_s_params = _findDialog.GetSearchParameters();
					_s_params.WhatFind = _textEditorArea.SelectedText;
					_findDialog.SetSearchParameters(_s_params);
				}
			}
		}


		/// <summary>
		/// Applies the tab chosen through SetFindDialogActiveTabPage once a new dialog has loaded.
		/// </summary>
		void _findDialog_Load(object sender, EventArgs e) {
			_findDialog.SetActivePanel(_findDialogPageNum);
		}
		/// <summary>
		/// Shows the name dialog modally and returns its result and file name together.
		/// </summary>
		public GetNameDialogueResult GetNewFileNameDialogue(String baseName) {
			GetNewNameDialogBox dialog = new GetNewNameDialogBox(baseName);
			dialog.ShowDialog();
            GetNameDialogueResult result;
            result.Result   = dialog.Result;
            result.FileName = dialog.FileNameString;
			return result;
		}
        /// <summary>
        /// Keeps the closing dialog's parameters for later searches, unhooks it, and gives keyboard
        /// handling and focus back to the editor.
        /// </summary>
        void _findDialog_ClosingInfoEvent(object sender, EventArgs e) {
			FindReplaceDialog findDialog = sender as FindReplaceDialog;
			if (findDialog != null) {
				_s_params = findDialog.GetSearchParameters();
				findDialog.ClosingInfoEvent -= _findDialog_ClosingInfoEvent;
				findDialog.Load -= _findDialog_Load;
			}
			_findDialog = null;
			_handleMouseAndKeys = true;
			_doFocus = 1;
        }
		public void SetFocused() {
			if (_textEditorArea == null)
				return;
			_textEditorArea.Focus();
		}
		// Вставка текста в позицию курсора (на место выделения)
		public void InsertText(String text) {
			_textEditorArea.SelectedText = text;
		}
		public void SetReadOnly(bool readOnly) {
			if (_textEditorArea == null)
				return;
			_textEditorArea.ReadOnly = readOnly;
		}
        /// <summary>
        /// The first tick after a scroll only clears _scrollStarted. If no scroll happens before
        /// the next tick, that tick requests a redraw and stops the timer. The numbers are
        /// therefore redrawn 200 to 400 ms after scrolling stops.
        /// </summary>
        protected void _scrolTimer_Tick(object sender, EventArgs e) {
            if (_scrollStarted && _scrollUpdate == false) {
                _scrollStarted = false;
                return;
            }
			if (_scrollStarted == false && _scrollUpdate == false) {
				_scrollUpdate = true;
				_bNumbUpdateRequired = true;
				_scrolTimer.Enabled = false;
			}
		}
		protected void _commentContextMenuItem_Click(object sender, EventArgs e) {
			CommentUnCommentExecution(true);
		}
		protected void _uncommentContextMenuItem_Click(object sender, EventArgs e) {
			CommentUnCommentExecution(false);
		}

		/// <summary>
		/// Takes a snapshot of the clipboard: the data object plus, where present, text, image,
		/// audio and file list, so the editor's own clipboard use can be undone afterwards.
		/// </summary>
		public DataClipboard Get_Clipboard() {
			DataClipboard data;
			data.temp_obj = Clipboard.GetDataObject();

			if (Clipboard.ContainsText()) {
                data.temp_str = Clipboard.GetText();
            } else data.temp_str = null;
			if (Clipboard.ContainsImage()) {
                data.temp_im = Clipboard.GetImage();
            } else data.temp_im = null;
			if (Clipboard.ContainsAudio()) {
                data.temp_aud = Clipboard.GetAudioStream();
            } else data.temp_aud = null;
			if (Clipboard.ContainsFileDropList()) {
                data.temp_fil = Clipboard.GetFileDropList();
            } else data.temp_fil = null;
			return data;
		}//Get_Clipboard
        /// <summary>
        /// Writes the snapshot back in a fixed order. If any write fails, the clipboard is cleared
        /// rather than left partly restored.
        /// </summary>
        public void Set_Clipboard(DataClipboard data) {
			try {
				if (data.temp_obj != null)
					Clipboard.SetDataObject(data.temp_obj);
				if (data.temp_str != null)
					Clipboard.SetText(data.temp_str);
				if (data.temp_im != null)
					Clipboard.SetImage(data.temp_im);
				if (data.temp_aud != null)
					Clipboard.SetAudio(data.temp_aud);
				if (data.temp_fil != null)
					Clipboard.SetFileDropList(data.temp_fil);
			} catch (Exception ex) {
				Logger.LogException(ex);
				Clipboard.Clear();
			}
		}
		protected void Menu_Copy(object sender, EventArgs e) {
            if (_textEditorArea.SelectionLength > 0) {
                _textEditorArea.Copy();
            }
		}

        protected void Menu_Cut(object sender, EventArgs e) {
            if (_textEditorArea.SelectedText != "") {
                _textEditorArea.Cut();
			}
		}

		/// <summary>
		/// Pastes only the text format, so formatted content copied elsewhere arrives as plain
		/// text.
		/// </summary>
		protected void Menu_Paste(object sender, EventArgs e) {
            IDataObject iData = null;
            try {
                iData = Clipboard.GetDataObject();
                if (iData != null && iData.GetDataPresent(DataFormats.Text)) {
                    DataFormats.Format dataFormat = DataFormats.GetFormat(DataFormats.Text);
                    _textEditorArea.Paste(dataFormat);
				}
            } catch (System.Runtime.InteropServices.ExternalException ex) {
				Logger.LogException(ex);
				PCNCMessageBox.Show("Error in NCCodeEditorLite Menu_Paste: " + ex.Message);
			}
        }

        protected void Menu_Undo(object sender, EventArgs e) {
            if (_textEditorArea.CanUndo) {
                _textEditorArea.Undo();
			}
		}

        protected void Menu_Redo(object sender, EventArgs e) {
            if (_textEditorArea.CanRedo) {
                _textEditorArea.Redo();
			}
		}

		private DataClipboard _preReplaceTempObj;

		/// <summary>
		/// Enables each context-menu item from the current selection, undo and redo state, and
		/// clipboard content.
		/// </summary>
		protected void _contextMenu_Opening(object sender, CancelEventArgs e) {
            DataFormats.Format dataFormat = DataFormats.GetFormat(DataFormats.Text);
            _pasteContextMenuItem.Enabled = _textEditorArea.CanPaste(dataFormat);
            _undoContextMenuItem.Enabled = _textEditorArea.CanUndo;
            _redoContextMenuItem.Enabled = _textEditorArea.CanRedo;
            _cutContextMenuItem.Enabled = (_textEditorArea.SelectedText.Length > 0);
            _copyContextMenuItem.Enabled = (_textEditorArea.SelectedText.Length > 0);
        }
#region Alignment
		/// <summary>
		/// 5000000 ticks of 100 ns are half a second. Tab and comment commands share _updTime, so a
		/// second one within that time is ignored.
		/// </summary>
		const long TicksConst = 5000000;
		DateTime _updTime = DateTime.Now;
		/// <summary>
		/// Indents or unindents the selected lines by rewriting them through the clipboard. A
		/// single line gets two spaces at the caret or loses up to two leading characters; several
		/// lines each gain two spaces or lose two spaces or one tab. It returns true to swallow the
		/// key, and a repeat within half a second is swallowed without any change.
		/// </summary>
		protected bool HandleTabKey(bool shiftBack) {
			DateTime dtNow = DateTime.Now;
			if (dtNow.Ticks - _updTime.Ticks > TicksConst)
				_updTime = dtNow;
			else
				return true;

			// Indentation width in characters, used both for inserting spaces and for the
			// selection arithmetic below.
			int tabWidth = 2;
			StringBuilder text = new StringBuilder();
            
            Int32 nSelectionStart, nSelectionEnd;
			Int32 nStartLine, nEndLine;
			Int32 nLinesCount;
			Int32 nCopySelectionStart, nCopySelectionLength = 0;
			Int32 CreatTextLine;
			// ПРЕДВАРИТЕЛЬНАЯ ПОДГОТОВКА ДАННЫХ
			lock (this)
            {
                nSelectionStart		= _textEditorArea.SelectionStart;
                nSelectionEnd		= _textEditorArea.SelectionStart + _textEditorArea.SelectionLength;
				// A selection ending in a line break is shortened by one, so the next line is not
				// treated as selected.
				if (_textEditorArea.SelectedText.EndsWith("\n")) {
					nSelectionEnd--;
					_textEditorArea.SelectionLength -= 1;
				}
                nStartLine			= 0;
                nEndLine			= 0;
                for (CreatTextLine = 1; CreatTextLine <= _lines.Length; CreatTextLine++)
                {
                    if ((nSelectionStart < _lines_lengths[CreatTextLine - 1]) &&
                        (nSelectionEnd <= _lines_lengths[CreatTextLine - 1]))
                    {
                        nEndLine	= CreatTextLine - 1;
                        break;
                    }
                    else
                    {
                        if (nSelectionStart >= _lines_lengths[CreatTextLine - 1])
                            nStartLine++;
                    }
                }//for
                if (nEndLine == 0) {
                 nEndLine = nStartLine;
                }

				// Unindent is refused when any non-empty selected line lacks two leading spaces or
				// a tab; the key is still swallowed.
				if (shiftBack && !CanShiftToLeft(nStartLine, nEndLine))
					return true;
                nLinesCount			= nEndLine - nStartLine;
                // СМЕЩЕНИЕ СТРОК ЛИБО В ЛЕВО ЛИБО В ПРАВО
                nCopySelectionStart = _textEditorArea.SelectionStart;
                nCopySelectionLength = _textEditorArea.SelectionLength;

                // Single-line case: forward inserts two spaces at the caret, and backward rewrites
                // the whole line without its first characters.
                if (nLinesCount == 0)
                {
					DataClipboard temp_obj = Get_Clipboard();
                    bool bInsertEmptyLine = false;
                    try
                    {
                        LockWindowUpdate(_textEditorArea.Handle);
						if (!shiftBack)
                        {
                            for (int i = 0; i < tabWidth; i++) {
								text.Append(' ');
                            }
                            nCopySelectionStart += tabWidth;
                            nCopySelectionLength = 0;
                            Clipboard.SetText(text.ToString());
                        } else {
                            // The selection covers the caret's line, and the final decrement
                            // leaves out its line break.
                            if (nStartLine - 1 < 0) {
                                _textEditorArea.SelectionStart = 0;
                                _textEditorArea.SelectionLength = _lines_lengths[0];
                            } else {
                                _textEditorArea.SelectionStart = _lines_lengths[nStartLine - 1];
                                _textEditorArea.SelectionLength = _lines_lengths[nStartLine] - _lines_lengths[nStartLine - 1];
                            }
                            _textEditorArea.SelectionLength--;
                            String temp_str = _lines[nStartLine];
                            Int32 shift = temp_str.Length - temp_str.TrimStart().Length;
                            // Removes the leading whitespace count modulo 2, or 2 when it is even:
                            // five leading spaces lose one, four lose two.
                            Int32 tabNumbs = shift % tabWidth > 0 ? shift % tabWidth : tabWidth;
                            // A caret at least two characters into the line moves left with the
                            // text; otherwise it goes to the line start.
                            if (nCopySelectionStart >= _textEditorArea.SelectionStart + tabWidth) {
                                nCopySelectionStart -= tabNumbs;
                            } else
                                nCopySelectionStart = _textEditorArea.SelectionStart;
                            String contentPaste = temp_str.Substring(tabNumbs);
                            if (!String.IsNullOrEmpty(contentPaste))
                                Clipboard.SetText(contentPaste);
                            else
                                bInsertEmptyLine = true;
                        }
						// When nothing would remain after removing the characters, nothing is
						// pasted and the line stays as it was.
						if (!bInsertEmptyLine)
							_textEditorArea.Paste();
                    }
                    finally
					{
						// Runs for both branches: the clipboard and the adjusted selection are
						// restored, and the text handler is called directly so the new text is
						// snapshotted for the worker.
						Set_Clipboard(temp_obj);
                        _textEditorArea.SelectionStart = nCopySelectionStart;
                        _textEditorArea.SelectionLength = nCopySelectionLength;
                        _textEditorArea_TextChanged(null, null);
                        LockWindowUpdate(IntPtr.Zero);
                    }
                    return true;
                } else if (nLinesCount > 0) {
					DataClipboard temp_obj = Get_Clipboard();
					try {
                        LockWindowUpdate(_textEditorArea.Handle);
                        if (nStartLine - 1 < 0) {
                            _textEditorArea.SelectionStart = 0;
                        } else {
                            _textEditorArea.SelectionStart = _lines_lengths[nStartLine - 1];
						}
                        // When the selection ends exactly where the end line begins, that line is
                        // left out of the replaced range.
                        if (nStartLine - 1 < 0) {
                            if (nSelectionEnd == _lines_lengths[nEndLine - 1])
                                _textEditorArea.SelectionLength = _lines_lengths[nEndLine - 1];
                            else
                                _textEditorArea.SelectionLength = _lines_lengths[nEndLine];
                        } else
                        if (nSelectionEnd == _lines_lengths[nEndLine - 1])
							_textEditorArea.SelectionLength = _lines_lengths[nEndLine - 1] - _lines_lengths[nStartLine - 1];
						else
							_textEditorArea.SelectionLength = _lines_lengths[nEndLine] - _lines_lengths[nStartLine - 1];
						// Each line gains two spaces. The caret moves right by two, and the
						// selection grows by two for every line but the last.
						if (!shiftBack) {
							nCopySelectionStart += 2;
							for (int i = nStartLine; i <= nEndLine; i++) {
                                // Skips an end line that the selection only reaches at its first
                                // character, and keeps the selection length consistent with that.
                                if (i == nEndLine && i > 0 && nSelectionEnd == _lines_lengths[i - 1] && nEndLine - nStartLine > 0) {
                                    nCopySelectionLength -= tabWidth;
                                    continue;
                                }
								text.Append("  ");
								text.Append(_lines[i]);
								text.Append('\n');
                                if (i != nEndLine)
									nCopySelectionLength += tabWidth;
							}
						} else {
                            // Each line loses two leading spaces, or else one leading tab.
                            // bOneShiftOccurs records whether a line outside the original
                            // selection was shifted, which decides the length correction for a
                            // skipped end line.
                            bool bOneShiftOccurs = false;
							for (int i = nStartLine; i <= nEndLine; i++) {
                                if (i == nStartLine + 1 && nEndLine - nStartLine == 1 && nSelectionEnd == _lines_lengths[i - 1]) {
                                    continue;
                                }
                                //Не размыкать вправо последню строку
                                if (i > 0 && i == nEndLine && nSelectionEnd == _lines_lengths[nEndLine - 1] && nSelectionEnd != nSelectionStart) {
									if (!bOneShiftOccurs)
										nCopySelectionLength += tabWidth;
                                    continue;
                                }
                                String tmp_txt = _lines[i];
                                if (tmp_txt.Length == 0) {
									text.Append('\n');
                                    continue;
								} else {
                                    Int32 offsetOfLinePosition = 0;
                                    if (i - 1 > 0)
                                        offsetOfLinePosition = _lines_lengths[i - 1];

									bool shift = tmp_txt.StartsWith("  ");
									Int32 scCount = 0;

									if (shift) {
										scCount = tabWidth;
										text.Append(tmp_txt.Substring(2, tmp_txt.Length - 2));
                                        text.Append('\n');
                                        if (nCopySelectionLength >= 2 && nStartLine < nEndLine) 
                                            nCopySelectionLength -= 2;									
                                    } else if (tmp_txt.StartsWith("\t")) {
										shift = true;
										scCount = 1;
										text.Append(tmp_txt.Substring(1, tmp_txt.Length - 1));
										text.Append('\n');
                                    } else {
                                        text.Append(tmp_txt);
                                        text.Append('\n');
                                    }
                                    // On the first line, a caret past the line start moves left by
                                    // the characters removed, so it stays on the same text.
                                    if (i == nStartLine && offsetOfLinePosition < nCopySelectionStart) {
										if (shift) {
											nCopySelectionStart -= scCount;
											if (nCopySelectionLength > 0 && nStartLine < nEndLine) {
                                                nCopySelectionLength += scCount;
											}
										}
                                    } else if (nStartLine == nEndLine && offsetOfLinePosition == nCopySelectionStart && shift) {
                                        nCopySelectionLength -= scCount;
                                    }

									if (shift && !bOneShiftOccurs  && offsetOfLinePosition > nCopySelectionStart) {
                                        bOneShiftOccurs = true;
                                    }
                                }
							}
						}
						// The block ends with one more line break before it goes onto the
						// clipboard.
						text.Append('\n');
						Clipboard.SetText(text.ToString());
						_textEditorArea.Paste();
					} finally {
						Set_Clipboard(temp_obj);
						// ВОССТАНОВЛЕНИЕ Объекта Копирования
						_textEditorArea.SelectionStart = nCopySelectionStart;
						_textEditorArea.SelectionLength = nCopySelectionLength;
						_textEditorArea_TextChanged(null, null);
						LockWindowUpdate(IntPtr.Zero);
					}
					return true;
				}
                return false;
			}//lock
		}//HandleTabKey
#endregion

#region Comment//Unccoment

		private bool CheckIsCommentedIntoLineText(String text) {
			if (text.StartsWith("/*") && text.EndsWith("*/"))
				return true;
			else if (text.StartsWith("/*") && text.EndsWith("*/\n"))
				return true;
			return false;
		}

		/// <summary>
		/// Same test, also returning the inner text and how many characters the wrapping took: 4,
		/// or 5 with a trailing break.
		/// </summary>
		private bool CheckIsCommentedIntoLineText(String text, out String uncommentedText, out int reducingLenOfText) {
			uncommentedText = String.Empty;
			reducingLenOfText = 0;
            if (text.StartsWith("/*") && text.EndsWith("*/")) {
				uncommentedText = text.Substring(2, text.Length - 4);
				reducingLenOfText = 4;
				return true;
			} else if (text.StartsWith("/*") && text.EndsWith("*/\n")) {
				uncommentedText = text.Substring(2, text.Length - 5);
				reducingLenOfText = 5;
				return true;
			}
            return false;
        }

		private bool IsTextCanBeUncomment(int startLine) {
			String check_txt = _textEditorArea.Text.Substring(_textEditorArea.SelectionStart, _textEditorArea.SelectionLength);
            if (check_txt.StartsWith("/*")) {
				if (check_txt.EndsWith("*/") || check_txt.EndsWith("*/\n"))
					return true;
			}
			return false;
		}

		private bool IsTextCanBeUncomment2(int startLine, int selStart, int selLen, out int lSpacesCount, out int rSpacesCount) {
			lSpacesCount = rSpacesCount = -2;
			int lBound = startLine > 0 ? _lines_lengths[startLine - 1] : 0;
			int rBound = _lines_lengths[startLine];
            int dl_start = selStart;
			int dl_end = selStart + selLen;
			bool inCycle = true;
			int lenOfSpaceSeries = 0;
			
			String check_txt = _textEditorArea.Text.Substring(dl_start, selLen + lenOfSpaceSeries);
            if (check_txt.StartsWith("/*") && check_txt.EndsWith("*/")) {
				return true;
			}
			check_txt = check_txt.Trim();
			
			if (check_txt.StartsWith("/*") && check_txt.EndsWith("*/"))
				return true;

            if (!check_txt.StartsWith("/*")) {
				inCycle = true;
				while (inCycle && dl_start > 0) {
					dl_start--;
					lenOfSpaceSeries++;
					if (_textEditorArea.Text[dl_start] != ' ' || dl_start == lBound)
						inCycle = false;
				}
				if (dl_start <= 0)
					return false;
				if (_textEditorArea.Text[dl_start] != '*' || _textEditorArea.Text[dl_start - 1] != '/')
					return false;
				lSpacesCount = lenOfSpaceSeries > 0 ? lenOfSpaceSeries - 1 : 0;
			}

			if (!check_txt.EndsWith("*/")) {
				inCycle = true;
				int rlenOfSpaceSeries = 0;
				// Walks right over spaces from the selection end; the marker must start at the
				// first non-space character.
				while (inCycle) {
					if (_textEditorArea.Text[dl_end] != ' ' || dl_end == rBound) {
						inCycle = false;
						break;
					}
					dl_end++;
					rlenOfSpaceSeries++;
				}
				if (_textEditorArea.Text[dl_end] != '*' || _textEditorArea.Text[dl_end + 1] != '/')
					return false;
				rSpacesCount = rlenOfSpaceSeries > 0 ? rlenOfSpaceSeries : 0;
			}
			return true;
		}

		/// <summary>
		/// True only when every non-empty line in the range starts with two spaces or a tab. A
		/// range of empty lines only gives false.
		/// </summary>
		private bool CanShiftToLeft(Int32 startLine, Int32 endLine) {
			var same_lines = false;
			for (int i = startLine; i <= endLine; i++) {
				String text = _lines[i];
				if (text.Length == 0) { continue; }
				same_lines = text.StartsWith("  ") || text.StartsWith("\t");
				if (!same_lines)
					return false;
			}
			return same_lines;
		}
        
        /// <summary>
        /// True as soon as any line in the range, after its leading spaces and tabs, starts with
        /// "//". Lines are read from the control text by the cumulative lengths, without their line
        /// break.
        /// </summary>
        private bool IsLinesCanBeUncomment(int startLine, int endLine) {
			try {
				for (Int32 i = startLine; i <= endLine; i++) {
					string tmp_txt = "";
					if (i == 0) {
						tmp_txt = _textEditorArea.Text.Substring(0, _lines_lengths[i] - 1);
					} else {
						tmp_txt = _textEditorArea.Text.Substring(_lines_lengths[i - 1], 
						                                     (_lines_lengths[i] - _lines_lengths[i - 1]) - 1);
					}
					String temp_str = tmp_txt;
					if (temp_str.Length == 0)
						continue;
					var shift = 0;
					bool continueSearch = true;
					do {
						continueSearch = temp_str[shift] == ' ' || 
										 temp_str[shift] == '\t';
						if (continueSearch)
							shift++;
					} while (continueSearch && shift < temp_str.Length);
					if (temp_str.Substring(shift, temp_str.Length - shift).StartsWith("//")) {
						return true;
					} else
						continue;
				}
			} catch (Exception ex) {
				Logger.LogException(ex);
				PCNCMessageBox.Show("Error in NCCodeEditorLite IsLinesCanBeUncomment: " + ex.Message);
			}
			return false;
		}
        
		public void CommentUnCommentExecution(bool comment) {
			//Синхронизация
			if (_lines == null)
				return;

			// Shares the half-second repeat guard with HandleTabKey.
			DateTime dtNow = DateTime.Now;
			if (dtNow.Ticks - _updTime.Ticks > TicksConst)
				_updTime = dtNow;
			else
				return;

			// Asks the worker for a fresh pass, opens the gate and waits until the pass is done.
			// The cumulative lengths then match the text as last snapshotted, before any offsets
			// are computed.
			_tmp_lines_update = true;
			unlokIns2("CommentUnCommentExecution");

			while (_tmp_lines_update) {
				System.Threading.Thread.Sleep(50);
			}
			lockIns2("CommentUnCommentExecution");
			_lines_lengths = _tmp_lines_lengths;

			//Блокировака при форматировании
			lock (this) {
				Int32 dl_start	= _textEditorArea.SelectionStart;
				Int32 dl_end	= _textEditorArea.SelectionStart + _textEditorArea.SelectionLength;
				String sel_txt	= _textEditorArea.SelectedText;
                bool bBreakLinePresent = false;
				// A selection ending in a line break is shortened by one, and this is remembered,
				// because it stops the single-line case from being treated as a span inside a
				// line.
				if (sel_txt.EndsWith("\n")) {
					dl_end--;
                    bBreakLinePresent = true;
					_textEditorArea.SelectionLength -= 1;
				}
                Int32 start_lines	= 0;
                Int32 end_lines		= 0;
                // Same line search as in HandleTabKey: the first line whose end holds both the
                // selection start and end becomes the end line, and each line ending at or before
                // the start adds one to the start line.
                for (Int32 i = 1; i <= _lines.Length; i++)
				{
					if ((dl_start < _lines_lengths[i - 1]) &&
						(dl_end <= _lines_lengths[i - 1]))
					{
						end_lines = i - 1;
						break;
					}
					else
					{
						if (dl_start >= _lines_lengths[i - 1])
							start_lines++;
					}
				}// for
            	if (end_lines == 0)
				{
					// A caret past the last line counts one line too many, so the start line is
					// stepped back to the last line.
					if (start_lines == _lines_lengths.Length)
						start_lines--;
					end_lines = start_lines;
				}
				// Есть ли возможность раскомментирования
				Int32 lSpacesCount = 0;
				Int32 rSpacesCount = 0;
				if(!comment) {
					if (!IsLinesCanBeUncomment(start_lines, end_lines) &&
											   !IsTextCanBeUncomment2(start_lines, _textEditorArea.SelectionStart, 
																	  _textEditorArea.SelectionLength, out lSpacesCount, 
																	  out rSpacesCount)) {
						return;
					}
				}
				// Set when the edit should wrap or unwrap a span inside one line rather than work
				// on whole lines.
				bool inFullCommentationLine = false;
                Int32 nCopySelectionStart	= _textEditorArea.SelectionStart;
				Int32 nCopySelectionLength	=
					_textEditorArea.SelectionLength > 0 ? _textEditorArea.SelectionLength : 0;
				DataClipboard temp_obj		= default(DataClipboard);
				// Подключение к буфферу обмена
				try {
					temp_obj = Get_Clipboard();
					_textEditorArea.SelectionLength = 0;
					LockWindowUpdate(_textEditorArea.Handle);
					StringBuilder text = new StringBuilder();
					//Существует ли 1-я выделенная строка
                    if (start_lines - 1 < 0) {
                        _textEditorArea.SelectionStart = 0;
                    } else {
                        _textEditorArea.SelectionStart = _lines_lengths[start_lines - 1];
					}
					//Случай с 1 строкой
					var lineWithSelPos = -1;
                    bool isFirstLine = false;
                    // Single-line case: the selection is widened to the whole line, line break
                    // included.
                    if (start_lines == end_lines) {
						if (start_lines == 0)
							isFirstLine = true;
						lineWithSelPos = start_lines - 1 < 0 ? 0 : start_lines - 1;
                        if (start_lines == 0)
							_textEditorArea.SelectionLength = _lines_lengths[start_lines];
                        else if (start_lines >= _lines_lengths.Length) {
							_textEditorArea.SelectionLength = _lines_lengths[_lines_lengths.Length - 1];
						} else
							_textEditorArea.SelectionLength = _lines_lengths[start_lines] - _lines_lengths[lineWithSelPos];
						// A non-empty selection shorter than its line can be wrapped, or unwrapped
						// when it is already inside a block comment.
						if (nCopySelectionLength > 0 &&
							(
                                (nCopySelectionStart >= _lines_lengths[lineWithSelPos] &&
                                 _textEditorArea.SelectionLength > nCopySelectionLength)
                                || (nCopySelectionLength > 0 && isFirstLine &&
							        _textEditorArea.SelectionLength > nCopySelectionLength)
                            )
						) {
                            String sel_txt2 = _textEditorArea.Text.Substring(nCopySelectionStart, 
                                                                              nCopySelectionLength);
							if (CheckIsCommentedIntoLineText(sel_txt2) || 
                                IsTextCanBeUncomment2(start_lines, nCopySelectionStart, 
                                                      nCopySelectionLength, out lSpacesCount, 
                                                      out rSpacesCount) || comment) {
									inFullCommentationLine = true;
							}
						}
                        // A selection starting at the recorded line offset that ended in a line
                        // break is treated as whole lines after all.
                        if (nCopySelectionStart == _lines_lengths[lineWithSelPos] && bBreakLinePresent) {
							inFullCommentationLine = false;
						} else {
							//Множественный комент
							var shiftInCommentation = 0;
                            int lenMinusBreakSign = (_textEditorArea.SelectionLength > 0) ? 
                                _textEditorArea.SelectionLength - 1 : 0;


							int textLineBound = (start_lines == 0) ? 0 : _lines_lengths[lineWithSelPos];
							String temp_txt = _textEditorArea.Text.Substring(textLineBound, lenMinusBreakSign);
                            // Steps over "//" pairs at the start of the line. A selection that
                            // begins two characters past them goes through the whole-line path
                            // instead.
                            if (temp_txt.Length > 2) {
                                    while (temp_txt.Length > (shiftInCommentation + 1) &&
                                            temp_txt[shiftInCommentation] == '/' &&
                                            temp_txt[shiftInCommentation + 1] == '/') {

										shiftInCommentation += 2;
										if ((temp_txt.Length - (shiftInCommentation + 2)) == nCopySelectionLength) {
												break;
										}
									}
								if (nCopySelectionStart == (_lines_lengths[lineWithSelPos] + shiftInCommentation + 2))
									inFullCommentationLine = false;
                            }
						}
					} else if (start_lines - 1 < 0) {
                        if (dl_end == _lines_lengths[end_lines - 1])
							_textEditorArea.SelectionLength = _lines_lengths[end_lines - 1];
						else
							_textEditorArea.SelectionLength = _lines_lengths[end_lines];
                    } else 
                    if (dl_end == _lines_lengths[end_lines - 1])
						_textEditorArea.SelectionLength = _lines_lengths[end_lines - 1] - _lines_lengths[start_lines - 1];
					else
						_textEditorArea.SelectionLength = _lines_lengths[end_lines] - _lines_lengths[start_lines - 1];
					// Inline path: the edit uses only the original selection, and the method
					// returns once it is pasted. The finally block still restores the clipboard
					// and selection, but the closing sync with the worker is skipped.
					if (inFullCommentationLine) {
						_textEditorArea.SelectionStart = nCopySelectionStart;
                        if (comment) {
                            _textEditorArea.SelectionLength = nCopySelectionLength;
                            String txt_to_comment = _textEditorArea.Text.Substring(nCopySelectionStart, 
                                                                                   nCopySelectionLength);
                            if (txt_to_comment.StartsWith("/*")) {
                                if (txt_to_comment.EndsWith("*/") || txt_to_comment.EndsWith("*/\n")) {
                                    return;
                                }
                            }
                            if (txt_to_comment.EndsWith("\n")) {
                                txt_to_comment = txt_to_comment.Substring(0, txt_to_comment.Length - 1);
                                _textEditorArea.SelectionLength -= 1;
                            }
                            text.Append("/*");
                            text.Append(txt_to_comment);
                            text.Append("*/");
                            nCopySelectionLength += 4;
                            Clipboard.SetText(text.ToString());
                            _textEditorArea.Paste();
                        } else {
                            // Takes the selection together with the spaces and markers found
                            // around it. When the selection already holds a marker, a side count
                            // of -2 makes the extra width zero for that side.
                            String txt_to_commente = _textEditorArea.Text.Substring(nCopySelectionStart - 
                                                                (lSpacesCount + 2),
                                                                nCopySelectionLength + 
                                                                (rSpacesCount + lSpacesCount + 4));
                            txt_to_commente = txt_to_commente.Trim();
                            if (txt_to_commente.StartsWith("/*") && txt_to_commente.EndsWith("*/")) {
                                _textEditorArea.SelectionStart = nCopySelectionStart - (lSpacesCount + 2);
                                _textEditorArea.SelectionLength = nCopySelectionLength + 
                                                                (lSpacesCount + rSpacesCount + 4);
                                nCopySelectionLength = txt_to_commente.Length - 4;
                                txt_to_commente = txt_to_commente.Substring(2, nCopySelectionLength);
                                nCopySelectionStart -= (lSpacesCount + 2);
                            } else if (txt_to_commente.StartsWith("/*") && txt_to_commente.EndsWith("*/\n")) {
								_textEditorArea.SelectionStart = nCopySelectionStart - (lSpacesCount + 2);
								_textEditorArea.SelectionLength = nCopySelectionLength + (lSpacesCount + rSpacesCount);
								nCopySelectionLength = txt_to_commente.Length - 5;
								txt_to_commente = txt_to_commente.Substring(2, nCopySelectionLength);
								nCopySelectionStart -= (lSpacesCount + 2);
                            } else {
                                // When no block comment surrounds the selection, the rest of the
                                // line from the selection start is pasted back as it was.
                                if (lineWithSelPos >= 0) {
                                    _textEditorArea.SelectionLength = _lines_lengths[start_lines] - 
                                                                        _lines_lengths[lineWithSelPos];
                                    if (_textEditorArea.SelectionLength > nCopySelectionLength) {
                                        txt_to_commente = _textEditorArea.Text.Substring(nCopySelectionStart, 
                                                                            _textEditorArea.SelectionLength);
                                    } else
                                        return;
                                } else
                                    return;
                            }
                            Clipboard.SetText(txt_to_commente);
                            _textEditorArea.Paste();
                        }
                        return;
                    }
					// Whole-line comment: each line gets a leading "//". The caret moves right by
					// two, and the selection grows by two for every line but the last.
					if (comment) {
                        nCopySelectionStart += 2;
						for (Int32 i = start_lines; i <= end_lines; i++) {
							// An end line that the selection only touches at its first character
							// is left alone, and the length is adjusted to match.
							if (i == end_lines && i > 0 && dl_end == _lines_lengths[i - 1] && 
							    end_lines - start_lines > 0) {
								nCopySelectionLength -= 2;
								continue;
							}
							String tmp_txt = "";
							if (i == 0) {
								tmp_txt = _textEditorArea.Text.Substring(0, _lines_lengths[i] - 1);
							} else {
								tmp_txt = _textEditorArea.Text.Substring(_lines_lengths[i - 1], 
								                                          (_lines_lengths[i] - _lines_lengths[i - 1]) - 1);
							}
							if (_lines.Length > 0 && tmp_txt.Length == _lines[i].Length) {
								var cmpres = String.CompareOrdinal(tmp_txt, _lines[i]);
							}
							text.Append("//");
							text.Append(tmp_txt);
							text.Append('\n');
                            if (i != end_lines)
                                nCopySelectionLength += 2;
						}
					} else {
                        // Whole-line uncomment: the first "//" after the indentation is removed
                        // and the indentation is kept, while empty lines and lines without "//"
                        // are copied unchanged.
                        bool bOneShiftOccurs = false;
                        for (Int32 i = start_lines; i <= end_lines; i++) {
                            if (i == start_lines + 1 && end_lines - start_lines == 1 && 
                                dl_end == _lines_lengths[i - 1]) {
                                //смещать первую линию не должны
                                continue;
                            }
                            // An end line reached only at its first character is skipped. Without
                            // an earlier shift outside the selection, two is added back to the
                            // selection length.
                            if (i > 0 && i == end_lines && dl_end == _lines_lengths[end_lines - 1] && 
                                dl_end != dl_start) {
                                if (!bOneShiftOccurs) {
                                    nCopySelectionLength += 2;
                                }
                                continue;
                            }
                            String tmp_txt = "";
							if (i == 0) {
								tmp_txt = _textEditorArea.Text.Substring(0, _lines_lengths[i] - 1);
							} else {
								tmp_txt =
									_textEditorArea.Text.Substring(_lines_lengths[i - 1], 
									                                (_lines_lengths[i] - _lines_lengths[i - 1]) - 1);
							}
							String temp_str = tmp_txt;
							if (temp_str.Length == 0) {
								text.Append('\n');
								continue;
							}
							// Counts the leading spaces and tabs; the "//" test and the removal
							// both start after them.
							var shift = 0;
							bool continueSearch = true;
							do {
								continueSearch = temp_str[shift] == ' ' || 
												 temp_str[shift] == '\t';
								if (continueSearch)
									shift++;
							} while (continueSearch && shift < temp_str.Length);

                            // Line-start offset plus indentation, used to decide whether the caret
                            // lies past the removed characters on the first line.
                            var eturnPos = 0;
                            if (i - 1 > 0)
                                eturnPos = _lines_lengths[i - 1] + shift;

                            if (temp_str.Substring(shift, temp_str.Length - shift).StartsWith("//")) {
                                text.Append(temp_str.Substring(0, shift));
								text.Append(temp_str.Substring(shift + 2, temp_str.Length - shift - 2));
								text.Append('\n');
                                if (nCopySelectionLength >= 2 && start_lines < end_lines) {
                                     nCopySelectionLength -= 2;
                                }
							}
                            else {
                                text.Append(temp_str);
                                text.Append('\n');
                            }
                            // On the first line, a caret after the removed "//" moves left by two,
                            // so it stays on the same text.
                            if (i == start_lines && eturnPos < nCopySelectionStart) {
								if (temp_str.Substring(shift, temp_str.Length - shift).StartsWith("//")) {
                                    nCopySelectionStart -= 2;
                                    if (nCopySelectionLength > 0 && start_lines < end_lines) {
                                         nCopySelectionLength += 2;
                                    }
                                }
                            }
							else if (start_lines == end_lines && eturnPos == nCopySelectionStart && 
                                    temp_str.Substring(shift, temp_str.Length - shift).StartsWith("//")) {
                                    nCopySelectionLength -= 2;
                            }

                            if (temp_str.Substring(shift, temp_str.Length - shift).StartsWith("//")) {
                                if (!bOneShiftOccurs  && eturnPos > nCopySelectionStart) {
                                    //Во многлистрочной выделенной области
                                    //смешение закончено так, как первое смещение
                                    //произошли за рамками обьласти выделения
                                    bOneShiftOccurs = true;
                                }
                            }
						}
					}
					// The rebuilt block gets one more line break and replaces the widened
					// selection through the clipboard.
					text.Append('\n');
					//Вставка блока из модифицированных строк
					Clipboard.SetText(text.ToString());
					_textEditorArea.Paste();

				} catch (System.Runtime.InteropServices.ExternalException ex) {
					Logger.LogException(ex);
					PCNCMessageBox.Show("Error in NCCodeEditorLite CommentUnCommentExecution: " + ex.Message);
				} finally {
					// Restores the user's clipboard and puts the selection back, with a negative
					// start or length clamped to zero.
					Set_Clipboard(temp_obj);
					if (nCopySelectionStart < 0)
						nCopySelectionStart = 0;
					_textEditorArea.SelectionStart = nCopySelectionStart;
					_textEditorArea.SelectionLength = nCopySelectionLength < 0 ? 0 : nCopySelectionLength;
					LockWindowUpdate(IntPtr.Zero);
				} //finally
			}//lock

	//Освобождение контроля
			_tmp_lines_update = true;
			// A second worker pass after the edit, so the cumulative lengths match the changed
			// text before control returns.
			unlokIns2("CommentUnCommentExecution");

			while (_tmp_lines_update) {
				System.Threading.Thread.Sleep(50);
			}
			lockIns2("CommentUnCommentExecution");
		}//CommentUnCommentExecution
#endregion
		protected void _textEditorArea_Enter(object sender, EventArgs e) {
		}

		/// <summary>
		/// Entering the text area asks for focus on the next filtered message; leaving it stops
		/// that.
		/// </summary>
		protected void _textEditorArea_MouseEnter(object sender, EventArgs e) {
			_doFocus = 1;
		}

		protected void _textEditorArea_MouseLeave(object sender, EventArgs e) {
			_doFocus = 0;
		}

		protected DKeyaData _dKeys;
		public DKeyaData DKeys {
			get {return _dKeys;}
		}
		/// <summary>
		/// Records the Control state, the key data and the current line count in _dKeys, then
		/// raises this control's KeyDown with the text area as sender.
		/// </summary>
		protected void _textEditorArea_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
			if (e == null)
				return;
			_dKeys.Control = e.Control;
			_dKeys.Data = e.KeyData;
			if (_lines_lengths != null)
				_dKeys.TextLength = _lines_lengths.Length;
			if (KeyDown != null)
				KeyDown(sender, e);
		}

		/// <summary>
		/// Empties the control and all four buffers, and unsubscribes the idle handler until the
		/// next load attaches it again.
		/// </summary>
		public void Clear() {
			_lines_lengths	= new int[0];
			_lines			= new String[0];
			_tmp_lines		= new String[0];
			_tmp_lines_lengths = new int[0];
			_textEditorArea.Clear();
			DettachFromOnIdleInternal();
		}
	}
}
