/*
 * Adds number-based titles to the collection's grid entries, so each element is labelled from its
 * 1-based position instead of its default "#index" name.
 */
using System.Collections.Generic;

namespace EvvaVo
{
    public class NumberedObjectTitleCollection<T> : ObjectTitleCollection<T>
    {
        protected string _constDisplayName = "";

        protected string _formatString = "";

        public NumberedObjectTitleCollection()
            : base()
        {
        }

        public NumberedObjectTitleCollection(List<T> list)
            : base(list)
        {
        }

        public string ConstDisplayName
        {
            get { return _constDisplayName; }
            set { _constDisplayName = value; }
        }

        public string FormatString
        {
            get { return _formatString; }
            set { _formatString = value; }
        }

        /// <summary>
        /// FormatString wins over ConstDisplayName. For index 2, a ConstDisplayName of "Axis" gives
        /// "Axis 3", and with both empty the default name is kept.
        /// </summary>
        public override string GetCustomDisplayName(int index, string defaultDisplayName)
        {
            if (!string.IsNullOrEmpty(_formatString))
            {
                return string.Format(_formatString, index + 1);
            }
            if (!string.IsNullOrEmpty(_constDisplayName))
            {
                return _constDisplayName + " " + (index + 1).ToString();
            }
            return defaultDisplayName;
        }
    }
}
