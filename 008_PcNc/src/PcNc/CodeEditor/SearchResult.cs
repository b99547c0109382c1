/*
 * Describes one regex hit by its start index and length, plus a message for the user. Both values
 * set to Searcher.InvalidSearchArgument (-1) mark a failed search, and Searcher also uses such a
 * failed-looking result to carry the final replacement-count message.
 */
using System;


namespace PcNc.CodeEditor
{
    public class SearchResult
    {
        private int _nIndex;
        private int _nLength;

        public int Index { get { return _nIndex; } }
        public int Length { get { return _nLength; } }

        public string Message 
        {
            set
            {
                _stMessage = value;
            }
            get
            {
                return _stMessage;
            }
        }

        private string _stMessage = String.Empty;

        public SearchResult()
        {
            _nIndex = Searcher.InvalidSearchArgument;
            _nLength = Searcher.InvalidSearchArgument;
        }

        public SearchResult(int nIndex, int nLength)
        {
            _nIndex = nIndex;
            _nLength = nLength;
        }

        /// <summary>
        /// Success needs both values above -1, so a zero-length hit at index 0 still counts;
        /// IsFailed is its exact negation.
        /// </summary>
        public bool IsSuccessful()
        {
            if (_nIndex > Searcher.InvalidSearchArgument
                && _nLength > Searcher.InvalidSearchArgument)
            {
                return true;
            }

            return false;
        }
        public bool IsFailed()
        {
            if (_nIndex <= Searcher.InvalidSearchArgument
                || _nLength <= Searcher.InvalidSearchArgument)
            {
                return true;
            }

            return false;
        }
        public static bool AreResultsEqual(SearchResult resultA, SearchResult resultB, bool rep)
        {
            if (resultA == null || resultB == null)
            {
                return false;
            }
            // With rep set, a later hit counts as equal to the first whatever its length: first at
            // 5 and current at 9 gives true, while without rep the same pair falls through and
            // compares false. The single & evaluates both operands.
            if (resultB.Index > resultA.Index & rep)
            {
                return true;
            }

            return resultA.Index == resultB.Index && resultA.Length == resultB.Length;
        }
    }
}
