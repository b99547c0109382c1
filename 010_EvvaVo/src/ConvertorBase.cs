/*
 * Runs the shared loop for line-based drive-parameter converters. The list-to-model Convert walks
 * the lines once and passes each non-empty line to the subclass's ConvertLineToParameterProp,
 * together with the parameter being built. It also reports progress through the ProcessState
 * event. Subclasses supply the parameter collection, the per-line state machine and the
 * ConvertState mapping, and the base only checks at the end that the subclass reached Convert_OK.
 * The session flag on the collection is raised during a conversion and lowered in a finally block.
 * Static helpers split text into lines, join lines back into text and look up tag lines.
 */
using System;
using System.Collections.Generic;

namespace EvvaVo
{
    public abstract class ConvertorBase : IDriveParamConvertor
    {
        // Protected variables
        protected SercosParameterID _param_id_helper = new SercosParameterID();
        /// <summary>
        /// Index of the line being converted. It is left on the failing line when a conversion
        /// stops early, and GetLastLineNumber reports it 1-based.
        /// </summary>
        protected int _last_line_index = 0;
        /// <summary>
        /// Set only by subclasses; the base just returns it from GetLastParameter.
        /// </summary>
        protected DriveParameter _last_drive_parameter = null;

        /// <summary>
        /// Comment lines collected by a subclass; the base never fills or clears this list.
        /// </summary>
        protected List<string> _file_comment_lines = new List<string>();

        #region States

        public enum ConvertStates
        {
            Init,
            Process,
            Convert_OK,
            Convert_Error
        }

        /// <summary>
        /// Subclasses map their own detailed states onto these four values, and both Convert and
        /// GetLastLineNumber depend on that mapping.
        /// </summary>
        protected abstract ConvertStates ConvertState { get; }
        #endregion

        #region Construction

        protected ConvertorBase()
        {
        }
        #endregion

        #region Methods

        protected abstract DriveParameters CreateParameters();

        // Анализ строки и свойств параметра
        protected abstract ErrorCodes ConvertLineToParameterProp(DriveParameters parameters, ref DriveParameter parameter, string line);

        public abstract ErrorCodes Convert(DriveParameters parameters, out List<string> lines);
        #endregion

        #region Events
        public event ChangeProcessState ProcessState;

        /// <summary>
        /// A null collection is a no-op. Exceptions from setting the flag are logged and swallowed,
        /// so the finally block in Convert does not throw from here.
        /// </summary>
        public virtual void SetSessionState(DriveParameters parameters, bool start_session)
        {
            if (parameters == null)
                return;

            try
            {
                parameters.SessionInProgress = start_session;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        public virtual ErrorCodes Convert(List<string> lines, out DriveParameters parameters)
        {
            // Cleared first, so the caller sees null when the input is empty or the collection
            // cannot be created.
            parameters = null;
            _last_line_index = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                SafeFireProcessEvent("Конверсия в модель", SessionUpdateKind.Start, 0, 0);
                try
                {
                    // A null or empty list is reported as NullPointer before any collection is
                    // created.
                    if (lines == null || lines.Count <= 0)
                        return ErrorCodes.NullPointer;

                    parameters = CreateParameters();

                    if (parameters == null)
                        return ErrorCodes.NullPointer;

                    SetSessionState(parameters, true);

                    DriveParameter curparam = null;
                    int lines_count = lines.Count;

                    // Progress is reported about every hundredth line. For 250 lines modulo is 2,
                    // so an Update event fires every second line; below 200 lines it is raised to
                    // 1, one event per line.
                    int modulo = lines_count / 100;
                    if (modulo < 1)
                        modulo = 1;
                    int process_counter = 0;

                    _last_line_index = 0;
                    while (_last_line_index < lines_count)
                    {
                        string curline = lines[_last_line_index];
                        process_counter++;

                        if (process_counter >= modulo)
                        {
                            SafeFireProcessEvent("Отконвертировано в модель", SessionUpdateKind.Update, (uint)lines_count, (uint)_last_line_index);
                            process_counter = 0;
                        }

                        // Empty lines never reach the subclass, so blank lines between blocks are
                        // harmless, but they still count toward progress.
                        if (!string.IsNullOrEmpty(curline))
                        {
                            ret = ConvertLineToParameterProp(parameters, ref curparam, curline);
                            // The first error stops the loop. The finally block still closes the
                            // session, this return skips the final state check, and
                            // _last_line_index stays on the failing line.
                            if (ret != ErrorCodes.NoError)
                                return ret;
                        }

                        _last_line_index++;
                    }

                    // The index is pulled back to the last line before the subclass's end-of-input
                    // hook runs, so GetLastLineNumber then reports lines_count.
                    if (_last_line_index == lines_count)
                    {
                        _last_line_index = lines_count - 1;

                        ret = OnLastLineProceeded(parameters);
                        if (ret != ErrorCodes.NoError)
                            return ret;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return ErrorCodes.GenericError;
                }
            }
            finally
            {
                // parameters may still be null here, in which case SetSessionState does nothing.
                SetSessionState(parameters, false);
                SafeFireProcessEvent("", SessionUpdateKind.End, 0, 0);
            }

            // Reached only when every line was consumed without error. The subclass must have
            // ended in Convert_OK, so input that ends inside a block is rejected here.
            if (ConvertState != ConvertStates.Convert_OK)
                return ErrorCodes.Error_unsuitable_state;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Hook run after the last line; the base accepts the end of input as it is.
        /// </summary>
        protected virtual ErrorCodes OnLastLineProceeded(DriveParameters parameters)
        {
            return ErrorCodes.NoError;
        }

        public virtual uint GetLastLineNumber()
        {
            // Before any line has been processed there is nothing to report, so the result is 0;
            // otherwise it is the stored zero-based index plus one.
            if (ConvertState == ConvertStates.Init)
                return 0;

            return (uint)(_last_line_index + 1);
        }

        public virtual DriveParameter GetLastParameter()
        {
            return _last_drive_parameter;
        }

        /// <summary>
        /// Handler exceptions are logged and never reach the converter.
        /// </summary>
        protected virtual void SafeFireProcessEvent(string text, SessionUpdateKind updateKind, uint maxValue, uint curValue)
        {
            try
            {
                if (ProcessState != null)
                {
                    ProcessState(this, new ProcessEventArgs(text, updateKind, maxValue, curValue));
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Only the line is trimmed. The comparison is exact and case-sensitive, so a tag passed
        /// with surrounding spaces never matches.
        /// </summary>
        public static bool IsTag(string line, string tag)
        {
            if (string.IsNullOrEmpty(line))
                return false;

            line = line.Trim();
            if (!string.Equals(line, tag))
                return false;

            return true;
        }

        /// <summary>
        /// Prefix test: the trimmed line must start with tag, case-sensitively. For example,
        /// "&lt;InitCmd ABC&gt;" contains the tag "&lt;InitCmd ". A line shorter than the tag never
        /// matches.
        /// </summary>
        public static bool ContainsTag(string line, string tag)
        {
            if (string.IsNullOrEmpty(line))
                return false;

            line = line.Trim();
            if (string.Compare(line, 0, tag, 0, tag.Length, false) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Splits on '\n' and strips every '\r', so LF and CRLF input give the same lines. A
        /// trailing newline leaves a final empty entry, which Convert skips.
        /// </summary>
        public static List<string> GetLinesList(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;

            try
            {
                List<string> lines = new List<string>();
                string[] str_arr = content.Split(new char[] { '\n' });
                for (int index = 0; index < str_arr.Length; index++)
                    lines.Add(str_arr[index].Replace("\r", ""));
                return lines;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the index of the first line that starts with tag, or -1 when nothing matches or
        /// the input is missing.
        /// </summary>
        public static int FindTag(List<string> lines, string tag)
        {
            if (lines == null || lines.Count <= 0 || string.IsNullOrEmpty(tag))
                return -1;

            for (int i = 0; i < lines.Count; i++)
            {
                if (ContainsTag(lines[i], tag))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Searches from min_index to max_index inclusive. max_index must be a valid index above 0;
        /// otherwise -1 is returned without searching.
        /// </summary>
        public static int FindSubstring(List<string> lines, string str, int min_index, int max_index)
        {
            if (lines == null || lines.Count <= max_index || min_index < 0 || max_index <= 0 || string.IsNullOrEmpty(str))
                return -1;

            for (int i = min_index; i <= max_index; i++)
            {
                if (ContainsTag(lines[i], str))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Appends "\r\n" after every line, the last one included. A null or empty list gives an
        /// empty string and true.
        /// </summary>
        public static bool GetListContentString(List<string> lines, out string content)
        {
            content = "";
            if (lines == null || lines.Count <= 0)
                return true;

            try
            {
                for (int i = 0; i < lines.Count; i++)
                    content += lines[i] + "\r\n";
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                content = "";
                return false;
            }
            return true;
        }
                #endregion
    }
}
