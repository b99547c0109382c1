/*
 * Carries five line-numbering settings: a start number, an interval, and flags for including
 * comments, including empty lines and numbering all lines. The default constructor starts at 10
 * with a step of 10 and clears every flag.
 */
using System.Windows.Forms;

namespace PcNc.CodeEditor
{
	public class NumerateParameters
	{
		public NumerateParameters()
		{
            this.StartNum = 10;
            this.IntervalNum = 10;
            this.IncludeComments = false;
            this.IncludeEmpty = false;
            this.NumerateAll = false;
        }

		/// <summary>
		/// Copies each argument into its property unchanged, with no range checks.
		/// </summary>
		public NumerateParameters(int start, int interval, bool inclComments, bool inclEmpty, bool numAll)
		{
			this.StartNum = start;
			this.IntervalNum = interval;
			this.IncludeComments = inclComments;
			this.IncludeEmpty = inclEmpty;
			this.NumerateAll = numAll;
		}

        public int StartNum
        {
            get;
            set;
        }

        public int IntervalNum
        {
            get;
            set;
        }

        public bool IncludeComments
        {
            get;
            set;
        }

        public bool IncludeEmpty
        {
            get;
            set;
        }

        public bool NumerateAll
        {
            get;
            set;
        }
	};
}
