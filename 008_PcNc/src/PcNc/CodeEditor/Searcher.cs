/*
 * Runs find and find-next over a text snapshot with a regex built from the user's options, and
 * decides when a pass around the text has come back to where it began. Find rebuilds the regex on
 * each call, matches from the given offset, and on a miss wraps once to the start, or to the end
 * when reversed. The first hit of a cycle is remembered, and IsEndOfSearching compares later hits
 * with it. A cycle ends when that hit is reached again, when a whole-word hit overlaps it, or when
 * a hit crosses it after a wrap; the end is reported with the replacement count. Edits and caret
 * moves in an attached editor restart the cycle.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using EvvaVo;


namespace PcNc.CodeEditor
{
    public class Searcher
    {
        public Searcher()
        {
        }

        /// <summary>
        /// Guards so that each Attach method subscribes at most once per Searcher instance.
        /// </summary>
        private bool _bNotAttachedToEditedTextChangedEvent = true;
        private bool _bNotAttachedToCaretPositionChangedEvent = true;

        /// <summary>
        /// True from the first hit of a cycle until ResetStartSearchParameters; FailedSearchResult
        /// uses it to tell a finished cycle apart from a search that found nothing.
        /// </summary>
        private bool _bSearching;
        /// <summary>
        /// One-shot flag set by SelectInSearching and consumed by the next caret change.
        /// </summary>
        private bool _bSelectInSearching;
        private SearchParameters _searchParams;
        private string _stText = String.Empty;
        private Regex _regex;

        /// <summary>
        /// The hit that opened the current cycle; every later hit is measured against it.
        /// </summary>
        private SearchResult _firstResult;

        /// <summary>
        /// Lets IsEndOfSearching pass over the opening hit itself without ending the cycle.
        /// </summary>
        private bool _bFirstSearch;

        /// <summary>
        /// Sentinel that SearchResult uses for the index and length of a failed search.
        /// </summary>
        public static readonly int InvalidSearchArgument = -1;

        /// <summary>
        /// Write-only; it must hold a non-empty snapshot before Find, because CheckReferences
        /// throws on empty text and nothing in this class refreshes it when the editor changes.
        /// </summary>
        public string Text 
        { 
            set
            { 
                _stText = value; 

            } 
        }
        public void SelectInSearching()
        {
            _bSelectInSearching = true;
        }
        /// <summary>
        /// Rises only on non-final successful hits with rep set; it returns to zero when a cycle
        /// ends or when a hit arrives without rep.
        /// </summary>
        private int count_rep;
        public SearchResult Find(int nOffset, SearchParameters searchParams)
        {
            // A changed query, or the first call when no parameters are stored yet, restarts the
            // cycle; an equal query keeps the stored object, so only its Replace flag is read from
            // the new one.
            if (!SearchParameters.AreParamsEqual(_searchParams, searchParams))
            {
                _searchParams = searchParams;
                ResetStartSearchParameters();
            }

            return Find(nOffset, searchParams.Replace);
        }
        public SearchResult Find(int nOffset, bool rep)
        {
            SearchResult searchResult = null;
            // A negative offset returns null without touching any state.
            if (nOffset < 0)
                return searchResult;

            // Called outside the try block, so empty text or a missing WhatFind reaches the caller
            // as an exception instead of a message box.
            CheckReferences();
            try
            {
                string stPattern = GetPattern(_searchParams.WhatFind, _searchParams.WholeWord, _searchParams.SpecialCharachters);
                CreateRegex(stPattern, _searchParams.Reverse, _searchParams.CaseSensative);
                // An offset past the end of the text makes Regex.Match throw; the catch logs it,
                // shows it, and the method returns null.
                searchResult = FindMatch(nOffset);
                searchResult = AnalyzeSearchResult(searchResult, rep);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                MessageBox.Show(e.Message);
            }
            return searchResult;
        }
        private SearchResult AnalyzeSearchResult(SearchResult searchResult, bool rep)
        {
            if (searchResult.IsSuccessful())
            {
                searchResult = SuccessfulSearchResult(searchResult, rep);
            }
            else
            {
                // On a miss the search wraps once: a reversed regex restarts from the text length
                // and a forward one from 0; a second miss means the text has no match.
                int s = GetNewOffset(_searchParams.Reverse);
                searchResult = FindMatch(s);
                if (searchResult.IsSuccessful())
                {
                    searchResult = SuccessfulSearchResult(searchResult, rep);
                }
                else
                {
                    searchResult = FailedSearchResult();
                }
            }
            return searchResult;
        }
        private SearchResult SuccessfulSearchResult(SearchResult searchResult, bool rep)
        {
            searchResult.Message = "Поиск завершен успешно!";
            // Only the first hit of a cycle is stored, because SetStartSearchParameters does
            // nothing while _bSearching is true.
            SetStartSearchParameters(searchResult);
            if (IsEndOfSearching(searchResult, rep))
            {
                // With more than one replacement the hit is swapped for a failed result carrying
                // the count, e.g. Index -1 and a message giving 3; with a count of one or zero the
                // hit itself is returned.
                if (count_rep > 1)
                {
                    searchResult = new SearchResult();
                    searchResult.Message = "Поиск завершён.\nПроизведено замен: " + Convert.ToString(count_rep) + ".";
                }
                count_rep = 0;
            }
            else
            {
                if (rep)
                {
                    count_rep++;
                }
                else
                {
                    count_rep = 0;
                }
            }
            return searchResult;
        }
        private SearchResult FailedSearchResult()
        {
            SearchResult searchResult = new SearchResult();
            if (_bSearching)
            {
                // A miss after earlier hits in this cycle reports completion, adding the
                // replacement count when there was at least one; a miss before any hit reports
                // that nothing matched.
                if (count_rep < 1)
                {
                    searchResult.Message = "Поиск завершён.";
                }
                else
                {
                    searchResult.Message = "Поиск завершён.\nПроизведено замен: " + Convert.ToString(count_rep) + ".";
                }
                count_rep = 0;
            }
            else
            {
                searchResult.Message = "Совпадений не найдено.";
            }
            return searchResult;
        }
        private void SetStartSearchParameters(SearchResult firstResult)
        {
            if (!_bSearching)
            {
                _bFirstSearch = true;
                _firstResult = firstResult;
                _bSearching = true;
            }
        }
        private void ResetStartSearchParameters()
        {
            // Also re-arms the direction tracking so the next hit opens a fresh cycle;
            // _bFirstSearch is left alone and set again by SetStartSearchParameters.
            _bSearching = false;
            _firstResult = null;
            _forward = false;
            _forwardChanged = false;
            _secondSearch = true;
        }
        private bool IsEndOfSearching(SearchResult currentResult, bool rep)
        {
            // The opening hit never ends the cycle; consuming the flag here makes the next hit get
            // compared.
            if (_bFirstSearch)
            {
                _bFirstSearch = false;
                return false;
            }


            // This algorithm's assumption is that second search result will be last
            // if the _firstResult and currentResult are equal or if _firstResult is
            // within (inside) currentResult and used WholeWord search.

            // Exaple: wordToFind = TEXT
            // TEXT...  [TE[XT]]
            //    Result1: TEXT ending at index 3
            // ...TEXT  [[TE]XT]
            //    Result2: TEXT ending at the end of string
            // TEXT...TEXT  [TE[XT]...TE[XT]]
            //    Result1: TEXT ending at index 3
            //    Result2: TEXT ending at index 10.

            // About two cases with WholeWord where currentResength is less or more than _firstResult:
            // say length of _firstResult is 4; some index [10, 10+length)

                // TextTEXT...  [[TextT[TE]XT]]
                // Result1: TEXT 
                //     [TE(10<=9 <14)XT]
                // Result2: TEXT ending at the end of string

                // ...TEXTText  [[TE]XT[TextT]]
                // Result1: TEXT 
                //     [TE(12>= 7 <16)XT]
                // Result2: TextT ending, but whole word wants ...TEXT


                // TEXT.TEXT...  [TE[XT]...TE[XT]]
                // Result1: TEXT ending at index 3
                //     [TE(4 !< 4)XT]
                // Result2: TEXT ending at index 10.

            if (_secondSearch && !_bFirstSearch)
            {
                // The second hit fixes the reference direction, true when it lies after the first
                // hit: first at 10 and second at 20 gives forward.
                _forward = currentResult.Index > _firstResult.Index;
                _secondSearch = false;
            }
            CheckFirstResultReference();
            // With rep, any hit after the first one ends the cycle here; without rep, only the
            // same index and length does.
            bool areEqual = SearchResult.AreResultsEqual(_firstResult, currentResult, rep);

            if (areEqual)
            {
                ResetStartSearchParameters();
                return areEqual;
            }
            else
                if ((currentResult.Index > _firstResult.Index
                    && currentResult.Index < _firstResult.Index + _firstResult.Length)
                    && _searchParams.WholeWord)
            {
                // In whole-word mode, a hit starting strictly inside the first hit's span ends the
                // cycle, e.g. first at 10 with length 4 and current at 12.
                areEqual = true;
            }
            else
            {
                // Direction rule for when the first hit is not met exactly: once a hit lands on
                // the other side of the first hit, a later hit back on the original side ends the
                // cycle. Trace: first 10, second 20 (forward), a wrap to 2 marks the change, 5
                // continues, then 15 is forward again and ends it.
                bool _cur_forward = currentResult.Index > _firstResult.Index;

                // detecting changing direction (forward->backward or backward->forward)
                if (_cur_forward != _forward && !_forwardChanged)
                {
                    _forwardChanged = true;
                }
                
                // detecting previous rule since changed direction
                if (_cur_forward == _forward && _forwardChanged)
                {
                    areEqual = true;
                }
            }
            if (areEqual)
            {
                ResetStartSearchParameters();
            }
            return areEqual;
        }

        // Since algorithm takes in account only one _firstResult, at the beggining it's assigned to null.
        // But while iterating, comparing state between _firstResult and other's result is just undefined behavior
        // so it's checked if _firstResult is being assigned.
        private void CheckReferences()
        {
            // Shared precondition for Find, GetNewOffset and FindMatch: non-empty text, stored
            // parameters and a non-empty WhatFind, each failing with ArgumentNullException.
            if (String.IsNullOrEmpty(_stText))
            {
                throw new ArgumentNullException("text");
            }

            if (_searchParams == null)
            {
                throw new ArgumentNullException("_searchParams");
            }

            _searchParams.CheckParameters();
        }
        private void CheckRegexReference()
        {
            if (_regex == null)
            {
                throw new ArgumentNullException("regex");
            }
        }
        private void CheckFirstResultReference()
        {
            if (_firstResult == null)
            {
                throw new ArgumentNullException("firstResult");
            }
        }

        private int GetNewOffset(bool bReverse)
        {
            CheckReferences();
            if (bReverse)
            {
                // A right-to-left regex scans leftwards from its start position, so starting at
                // the text length makes the wrapped search cover the whole text.
                return _stText.Length;
            }
            else
            {
                return 0;
            }
        }

        private SearchResult FindMatch(int nOffset)
        {
            SearchResult searchResult = null;

            if (String.IsNullOrEmpty(_stText))
            {
                return searchResult;
            }
            CheckReferences();
            CheckRegexReference();

            // With RightToLeft the match must end at or before nOffset and the nearest such match
            // is found; a forward regex finds the first match starting at or after it.
            Match match = _regex.Match(_stText, nOffset);
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            if (match.Success)
            {
                searchResult = new SearchResult(match.Index, match.Length);
            }
            else
            {
                searchResult = new SearchResult();
            }

            return searchResult;
        }

        private void CreateRegex(string stPattern, bool bReverse, bool bCaseSensitive)
        {
            if (String.IsNullOrEmpty(stPattern))
            {
                throw new ArgumentNullException("pattern");
            }

            // Case-insensitive unless CaseSensative was set; Reverse becomes RightToLeft so that
            // Match searches backwards from the offset.
            RegexOptions options = RegexOptions.None;

            if (!bCaseSensitive)
            {
                options |= RegexOptions.IgnoreCase;
            }

            if (bReverse)
            {
                options |= RegexOptions.RightToLeft;
            }

            _regex = new Regex(stPattern, options);

            CheckRegexReference();
        }

        private string GetPattern(string stWhatFind, bool bWholeWord, bool bSpecialCharacters)
        {
            if (String.IsNullOrEmpty(stWhatFind))
            {
                throw new ArgumentNullException("whatFind");
            }

            string stPattern = String.Format("{0}", stWhatFind);
            // The backslash is escaped first because, if done later, it would double the
            // backslashes the other replacements add; the metacharacters then become literals,
            // e.g. 'a.b' becomes 'a\.b'.
            stPattern = stPattern.Replace(@"\", @"\\");
            stPattern = stPattern.Replace(@"$", @"\$");
            stPattern = stPattern.Replace(@"{", @"\{");
            stPattern = stPattern.Replace(@"}", @"\}");
            stPattern = stPattern.Replace(@"(", @"\(");
            stPattern = stPattern.Replace(@")", @"\)");
            stPattern = stPattern.Replace(@"[", @"\[");
            stPattern = stPattern.Replace(@"]", @"\]");
            stPattern = stPattern.Replace(@"<", @"\<");
            stPattern = stPattern.Replace(@">", @"\>");
            stPattern = stPattern.Replace(@"!", @"\!");
            stPattern = stPattern.Replace(@"|", @"\|");
            stPattern = stPattern.Replace(@"^", @"\^");
            stPattern = stPattern.Replace(@"+", @"\+");
            stPattern = stPattern.Replace(@".", @"\.");

            // Wildcards run after the escaping so the brackets and caret they insert stay active:
            // '?' matches one non-newline character and '*' a shortest run of them, e.g. 'a*b'
            // becomes 'a[^\n]*?b'. Without the option both are escaped as literals.
            if (bSpecialCharacters)
            {
                stPattern = stPattern.Replace(@"?", "[^\n]");
                stPattern = stPattern.Replace(@"*", "[^\n]*?");
            }
            else
            {
                stPattern = stPattern.Replace(@"?", @"\?");
                stPattern = stPattern.Replace(@"*", @"\*");
            }

            if (bWholeWord)
            {
                // Word boundaries on both sides: 'TEXT' becomes '\bTEXT\b', so 'TEXTS' no longer
                // matches.
                stPattern = @"\b" + stPattern + @"\b";
            }

            return stPattern;
        }

        public void AttachToEditedTextChangedEvent(NCEditorBase codeEditor)
        {
            if (codeEditor == null)
            {
                throw new ArgumentNullException("codeEditor");
            }

            // The flag keeps repeated calls from adding the handler twice, so an editor passed in
            // a later call is not subscribed.
            if (_bNotAttachedToEditedTextChangedEvent)
            {
                codeEditor.EditedTextChanged += EditedTextChangedHandler;
                _bNotAttachedToEditedTextChangedEvent = false;
            }
        }
        private void EditedTextChangedHandler( object sender, EventArgs e )
        {
            if (_searchParams != null)
            {
                // Any text edit restarts the cycle, except while ActiveMode is 1.
                if (_searchParams.ActiveMode != 1)
                {
                    ResetStartSearchParameters();
                }
            }
        }

        public void AttachToCaretPositionChanged(NCEditorBase codeEditor)
        {
            if (codeEditor == null)
            {
                throw new ArgumentNullException("codeEditor");
            }

            if (_bNotAttachedToCaretPositionChangedEvent)
            {
                codeEditor.CaretPositionChanged += CaretPositionChangedHandler;
                _bNotAttachedToCaretPositionChangedEvent = false;
            }
        }
        private void CaretPositionChangedHandler( object sender, EventArgs e )
        {
            // From caret position changed search by _bSelectInSearching flag,
            // not from-to-the-end of searching.
            if (!_bSelectInSearching)
            {
                // Discarding the stored first hit makes the next Find open a new cycle from
                // wherever the caret now is.
                ResetStartSearchParameters();
            }
            else
            {
                _bSelectInSearching = false;
            }
        }

        /// <summary>
        /// Direction state for IsEndOfSearching: _secondSearch marks that the next compared hit
        /// sets _forward, the side of the first hit on which that hit lies, and _forwardChanged
        /// records that a later hit crossed to the other side.
        /// </summary>
        private bool _secondSearch = true;
        private bool _forward = false;
        private bool _forwardChanged = false;

    }
}
