/*
 * Holds the options of one find or replace request as a mutable bag: the text to find and its
 * replacement, the direction, whole-word, case and wildcard flags, a position pair, a mode number,
 * and the lists of items offered for find and replace. Searcher stores one instance and compares
 * each new request to it with AreParamsEqual to decide whether a search cycle restarts. It also
 * calls CheckParameters before every search, so WhatFind must be non-empty by then.
 */
using System;
using System.Collections;
using EvvaVo;


namespace PcNc.CodeEditor
{
    public class SearchParameters
    {
        public SearchParameters()
        {
        }

        // For SearchFormHandler
        private ArrayList _findItems = new ArrayList();
        private ArrayList _replaceItems = new ArrayList();

        private string _stWhatFind = String.Empty;
        private string _stReplaceWith = String.Empty;
        /// <summary>
        /// Starts at one, not zero.
        /// </summary>
        private decimal _inumberPos = decimal.One;
        private bool _itypePos;
        private bool _bReverse;
        private bool _bReplace;
        private bool _bWholeWord;
        private bool _bCaseSensitive;
        private bool _bSpecialCharacters;

        private int _activeMode;

        public void SetFindItems(object[] objects)
        {
            // Replaces the whole list rather than appending; passing null makes ArrayList.AddRange
            // throw ArgumentNullException after the list has already been cleared.
            _findItems.Clear();
            _findItems.AddRange(objects);
        }
        public void SetReplaceItems(object[] objects)
        {
            _replaceItems.Clear();
            _replaceItems.AddRange(objects);
        }
        public object[] GetFindItems()
        {
            // Returns a fresh array, so callers that edit it do not change the stored list; an
            // empty list yields a zero-length array, never null.
            object[] items = new object[_findItems.Count];
            _findItems.CopyTo(items);
            return items;
        }
        public object[] GetReplaceItems()
        {
            object[] items = new object[_replaceItems.Count];
            _replaceItems.CopyTo(items);
            return items;
        }
        public string WhatFind
        {
            get
            {
                // String.Copy gives callers and this object separate string instances; setting
                // null makes String.Copy throw ArgumentNullException, so the field never holds
                // null.
                return String.Copy( _stWhatFind );
            }
            set
            {
                _stWhatFind = String.Copy( value );
            }
        }
        public string ReplaceWith
        {
            get
            {
                // Same copying as WhatFind; null is rejected the same way.
                return String.Copy( _stReplaceWith );
            }
            set
            {
                _stReplaceWith = String.Copy( value );
            }
        }
        public bool TypePos
        {
        get
        {
            return _itypePos;
        }
        set
        {
            _itypePos = value;
        }
        }
        public decimal NumberPos
        {
            get
            {
                return _inumberPos;
            }
            set
            {
                _inumberPos = value;
            }
        }
        public bool Reverse
        {
            get
            {
                return _bReverse;
            }
            set
            {
                _bReverse = value;
            }
        }
        public bool Replace
        {
            get
            {
                return _bReplace;
            }
            set
            {
                _bReplace = value;
            }
        }
        public bool WholeWord
        {
            get
            {
                return _bWholeWord;
            }
            set
            {
                _bWholeWord = value;
            }
        }
        public bool CaseSensative
        {
            get
            {
                return _bCaseSensitive;
            }
            set
            {
                _bCaseSensitive = value;
            }
        }
        public bool SpecialCharachters
        {
            get
            {
                return _bSpecialCharacters;
            }
            set
            {
                _bSpecialCharacters = value;
            }
        }

        /// <summary>
        /// Compares only the five options that shape the regex and its direction: the text to find,
        /// Reverse, CaseSensative, WholeWord and SpecialCharachters. ReplaceWith, Replace, the
        /// position values, ActiveMode and the item lists are ignored, so changing only those keeps
        /// the running search cycle. Either side being null gives false, which makes Searcher's
        /// first Find always adopt the new object.
        /// </summary>
        public static bool AreParamsEqual(
            SearchParameters paramA,
            SearchParameters paramB )
        {
            if (paramA == null || paramB == null)
            {
                return false;
            }

            // string.Equals is ordinal and case-sensitive, so 'Text' and 'TEXT' differ here even
            // when CaseSensative is off.
            return ( paramA.WhatFind.Equals( paramB.WhatFind ) )
                && ( paramA.Reverse == paramB.Reverse )
                && ( paramA.CaseSensative == paramB.CaseSensative )
                && ( paramA.WholeWord == paramB.WholeWord )
                && ( paramA.SpecialCharachters == paramB.SpecialCharachters );
        }
        /// <summary>
        /// Throws rather than returning a flag; IsParamsSettled is the non-throwing twin with the
        /// same null-or-empty test.
        /// </summary>
        public void CheckParameters()
        {
            if (String.IsNullOrEmpty(_stWhatFind))
            {
                throw new ArgumentNullException("whatFind");
            }
        }
        public bool IsParamsSettled()
        {
            bool bParamsLoaded = true;
            if (String.IsNullOrEmpty(_stWhatFind))
            {
                bParamsLoaded = false;
            }
            return bParamsLoaded;
        }
        /// <summary>
        /// Searcher only compares this against 1: while it equals 1, edits to the text do not
        /// restart the search cycle.
        /// </summary>
        public int ActiveMode
        {
            get
            {
                return _activeMode;
            }
            set
            {
                _activeMode = value;
            }
        }
    }
}
