/*
 * Turns the base editor into an editable text area that accepts dropped text and renumbers NC
 * program lines with N words. NumerateStrings maps the current selection, or the whole text, onto
 * a range of whole lines using _lines and _lines_lengths. It builds renumbered text for that range
 * and pastes it over the range through the clipboard, then puts back the user's clipboard and
 * selection. OpenNumerateLinesDialog shows a NumerateLinesDialog that calls back into
 * NumerateStrings, and NumerateStrings closes that dialog when it is done. The dialog's closing
 * event stores its parameters, and the next dialog opened is loaded with them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Text;
using System.Collections;
using System.Drawing.Drawing2D;
using EvvaVo;
using PcNcTerminalCommon;
namespace PcNc.CodeEditor
{
    public class NCCodeEditorLite:NCEditorBase
    {
        /// <summary>
        /// The dialog while it is open; the closing handler sets it back to null, so the next
        /// OpenNumerateLinesDialog builds a new one.
        /// </summary>
        private NumerateLinesDialog _numLinesDialog;
        /// <summary>
        /// Parameters read from the last dialog that closed and loaded into each new dialog; null
        /// until a dialog has closed once.
        /// </summary>
        private NumerateParameters _numParams;
        private IContainer components;

        /// <summary>
        /// Makes the area editable with character-level selection and turns on drag and drop; the
        /// handlers below choose copy or move and decide where dropped text lands.
        /// </summary>
        public NCCodeEditorLite() :base()
        {
            this._textEditorArea.ReadOnly = false;
            this._textEditorArea.SelectFullLine = false;
            this._textEditorArea.EnableAutoDragDrop = true;
            this._textEditorArea.AllowDrop = true;
            this._textEditorArea.DragEnter += new System.Windows.Forms.DragEventHandler(_textEditorArea_DragEnter);
            this._textEditorArea.DragDrop += new System.Windows.Forms.DragEventHandler(_textEditorArea_DragDrop);
            this._textEditorArea.DragOver += new System.Windows.Forms.DragEventHandler(_textEditorArea_DragOver);
        }
  

        /// <summary>
        /// Bit 8 of KeyState is the Ctrl key, so dragging with Ctrl held copies and dragging
        /// without it moves.
        /// </summary>
        private void _textEditorArea_DragOver(object sender, DragEventArgs e)
        {
            if ((e.KeyState & 8) == 8)
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Drop coordinates arrive in screen space, so they are converted to client space before
        /// looking up the character under the pointer, and the caret is collapsed at that index.
        /// </summary>
        private void _textEditorArea_DragDrop(object sender, DragEventArgs e)
        {
            
            Point p = this._textEditorArea.PointToClient(new Point(e.X, e.Y));
            int i = this._textEditorArea.GetCharIndexFromPosition(p);
            System.Console.WriteLine(string.Format("EDITOR DRAG CHAR POS: {0} X {1} Y {2}!", i, p.X, p.Y));
            this._textEditorArea.SelectionStart = i;
            this._textEditorArea.SelectionLength = 0;
            // For a copy the handler inserts the text itself and reports None; for a move it
            // inserts nothing and leaves the effect as Move.
            if (e.Effect == DragDropEffects.Copy){
                this._textEditorArea.SelectedText = e.Data.GetData(DataFormats.Text).ToString();
                e.Effect = DragDropEffects.None;
            }
            else{
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Only drops that carry text are accepted; anything else gets the no-drop effect.
        /// </summary>
        private void _textEditorArea_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                e.Effect = DragDropEffects.Move;
            }
            else {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Renumbers the whole lines that cover the selection, or all text when NumerateAll is set,
        /// starting at StartNum and stepping by IntervalNum. It runs under a lock on this with
        /// _canUpdateNumbers2 cleared, and finally sets the flag back even on error.
        /// </summary>
        public void NumerateStrings(NumerateParameters paramNum) {
            lock (this) {
                _canUpdateNumbers2 = false;
                if (paramNum.NumerateAll) {
                    this._textEditorArea.SelectAll();
                }
                int cursorPosStart = this._textEditorArea.SelectionStart;
                // SelectedText, not SelectionLength: under Mono the latter counts each line break twice.
                int cursorPosEnd = this._textEditorArea.SelectionStart + _textEditorArea.SelectedText.Length;
                int selectionTempCounter = 0;
                int selectionLinesStart = 0;
                int selectionLinesEnd = 0;
                for (int i = 1; i <= this._lines.Length; i++) {
                    selectionTempCounter += this._lines[i - 1].Length + 1;
                    if (cursorPosStart < selectionTempCounter && cursorPosEnd <= selectionTempCounter) {
                        selectionLinesEnd = i - 1;
                        break;
                    }else if(cursorPosStart >= selectionTempCounter) {
                        selectionLinesStart++;
                    }
                }
                // The original caret and selection; they are shifted below by each inserted number
                // and restored in finally.
                int selStart = this._textEditorArea.SelectionStart;
                int selLen = this._textEditorArea.SelectedText.Length;
            
                bool change = false;
                DataClipboard cb = default(DataClipboard);
                StringBuilder sb = new StringBuilder();
                try{
                    // Сохраняем данные из буфера обмена
                    cb = Get_Clipboard();
                    this._textEditorArea.SelectionLength = 0;
                    // Repainting is frozen until finally, so the intermediate selection changes
                    // and the paste are not drawn.
                    LockWindowUpdate(this._textEditorArea.Handle);

                    // _lines_lengths is read as cumulative offsets: entry k-1 is where line k
                    // begins, so the difference between neighbouring entries is one line's length.
                    // The range selected here is the text the paste will replace.
                    if (selectionLinesStart - 1 < 0) this._textEditorArea.SelectionStart = 0;
                    else this._textEditorArea.SelectionStart = this._lines_lengths[selectionLinesStart - 1];
                    if (selectionLinesStart == selectionLinesEnd) {
                        if (selectionLinesStart - 1 < 0)
                            this._textEditorArea.SelectionLength = this._lines_lengths[selectionLinesStart];
                        else
                            this._textEditorArea.SelectionLength = this._lines_lengths[selectionLinesStart] - this._lines_lengths[selectionLinesStart - 1];
                    } else {
                        if (selectionLinesStart - 1 < 0) {
                            // When the selection end falls exactly on
                            // _lines_lengths[selectionLinesEnd - 1], the range stops there instead
                            // of running through line selectionLinesEnd.
                            if (cursorPosEnd == this._lines_lengths[selectionLinesEnd - 1]) {
                                this._textEditorArea.SelectionLength = this._lines_lengths[selectionLinesEnd - 1];
                            } else {
                                this._textEditorArea.SelectionLength = this._lines_lengths[selectionLinesEnd];
                            }
                        } else {
                            if(cursorPosEnd == this._lines_lengths[selectionLinesEnd - 1]){
                                this._textEditorArea.SelectionLength = this._lines_lengths[selectionLinesEnd - 1] - this._lines_lengths[selectionLinesStart - 1];
                            }else{
                                this._textEditorArea.SelectionLength = this._lines_lengths[selectionLinesEnd] - this._lines_lengths[selectionLinesStart - 1];
                            }
                        }
                    }

                    int count = paramNum.StartNum;
                    int interval = paramNum.IntervalNum;
                    bool includeComment = paramNum.IncludeComments;
                    bool includeEmpty = paramNum.IncludeEmpty;

                    // Matches an existing N word at the start of a line, e.g. "N10 " in "N10 G0
                    // X5".
                    string nopattern = @"^(\s*[N|n]\s*\d+\s*)";
                    Regex nofindPattern = new Regex(nopattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    Regex scomments = new Regex(@"^\s*(?:[\*;%]|\/\/).*$|^\s*\([^()]*\)\s*$|^\s*/\*[^*]*\*+(?:[^/*][^*]*\*+)*/\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                    string replaceLine;
                    string stringLine;
                    string replaceNumeral;
                    Match nm;
                    bool commentMatch = false;
                    bool changeNumber = false;
                    for (int i = selectionLinesStart; i <= selectionLinesEnd; i++) {
                        commentMatch = false;
                        change = false;
                        changeNumber = false;
                        nm = null;
                        // Each line builds its candidate word from the current count, but only
                        // lines that set change move the count on.
                        replaceLine = "N" + count.ToString() + " ";
                        if (!string.IsNullOrWhiteSpace(this._lines[i])) {
                            replaceNumeral = replaceLine;
                            stringLine = this._lines[i];
                            // A line that already starts with an N word is always renumbered and always
                            // advances the count.
                            if (nofindPattern.IsMatch(stringLine)) {
                                nm = nofindPattern.Match(stringLine);
                                this._lines[i] = Regex.Replace(stringLine, nopattern, replaceNumeral);
                                changeNumber = true;
                                commentMatch = true;
                            } else {
                                // Comment lines get no number; with includeComment they still use
                                // one up, which leaves a gap in the sequence.
                                if (!scomments.IsMatch(stringLine)) {
                                    sb.Append(replaceLine);
                                    commentMatch = true;
                                    changeNumber = true;
                                }
                                if (includeComment) {
                                    commentMatch = true;
                                }
                            }
                            // A selection grows, or a bare caret moves right, by the net
                            // characters added. Example: count 100 over "N10 " adds 5 - 4 = 1, and
                            // over an unnumbered line it adds 5.
                            if (changeNumber && selLen > 0) selLen = selLen + (nm == null ? replaceLine.Length : replaceLine.Length - nm.Length);
                            if (changeNumber && selLen == 0) selStart = selStart + (nm == null ? replaceLine.Length : replaceLine.Length - nm.Length);
                            if (commentMatch) change = true;
                        } else if (includeEmpty) {
                            change = true;
                        }
                        if (change) {
                            count = count + interval;
                        }
                        sb.Append(this._lines[i]);
                        sb.Append('\n');
                    }
                    // An extra line break is appended when the range does not reach the last line
                    // of the text.
                    if (selectionLinesEnd < this._lines.Length - 1) {
                        sb.Append('\n');
                    }
                    // The new text replaces the selected range by pasting, which is why the user's
                    // clipboard was saved first and is restored in finally.
                    Clipboard.SetText(sb.ToString());
                    this._textEditorArea.Paste();

                }catch(Exception exc){
                    Logger.LogException(exc);
                    PCNCMessageBox.Show("Error in NCCodeEditorLite NumerateStrings: " + exc.Message + "\n Source: " + exc.Source + "\n Stack:" + exc.StackTrace);
                } finally {
                    // Runs on both success and error, putting back the clipboard, the adjusted
                    // selection, repainting and number updates.
                    Set_Clipboard(cb);
                    this._textEditorArea.SelectionStart = selStart;
                    this._textEditorArea.SelectionLength = selLen;
                    NCEditorBase.LockWindowUpdate(IntPtr.Zero);
                    _canUpdateNumbers2 = true;
                }
            }
            // Closing raises the dialog's ClosingInfoEvent, which stores its parameters and clears
            // _numLinesDialog.
            if (_numLinesDialog != null)
            {
                _numLinesDialog.Close();
            }
        }

        /// <summary>
        /// Mouse and key handling in the editor is switched off while the dialog is up and restored
        /// by the closing handler. Saved parameters are applied after Show and override the
        /// defaults set when the dialog was created.
        /// </summary>
        public void OpenNumerateLinesDialog() {
            if (this._numLinesDialog == null) {
                this._numLinesDialog = new NumerateLinesDialog(this);
                this._numLinesDialog.SetNumerateParameters(new NumerateParameters());
                this._numLinesDialog.ClosingInfoEvent += _numLinesDialog_ClosingInfoEvent;
            }
            this._handleMouseAndKeys = false;
            this._numLinesDialog.Show();
            _numLinesDialog.Invalidate(true);
            if (_numParams != null) {
                this._numLinesDialog.SetNumerateParameters(this._numParams);
            }
            _numLinesDialog.Focus();
        }

        /// <summary>
        /// Keeps the closing dialog's parameters, unhooks itself and drops the reference, so a new
        /// dialog is built next time.
        /// </summary>
        private void _numLinesDialog_ClosingInfoEvent(object sender, EventArgs e)
        {
            NumerateLinesDialog dialog = sender as NumerateLinesDialog;
            if (dialog == null) {
                return;
            }
            this._numParams = dialog.GetNumerateParameters();
            dialog.ClosingInfoEvent -= _numLinesDialog_ClosingInfoEvent;
            this._numLinesDialog = null;
            this._handleMouseAndKeys = true;
            _doFocus = 1;
        }

        protected override void Dispose(bool disposing)
        {
            // A disposed editor leaves Application.Idle, which it joined when given text.
            DettachFromOnIdleInternal();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        }
    }
}
