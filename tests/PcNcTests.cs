using System.Windows.Forms;
using EvvaVo;
using PcNc.CodeEditor;
using Xunit;

namespace Tests
{
    public class PcNcTests
    {
        /// <summary>
        /// Offsets used below: "G1 X10 F100" starts at 24 (X10 at 27), the blank line is 36, "G1
        /// Y20" starts at 37, and the length is 48.
        /// </summary>
        const string Program = "%\nN5 G0 X0 Y0\n(COMMENT)\nG1 X10 F100\n\nG1 Y20\nM30\n";

        static SearchResult Find(int from, string what, bool wholeWord = false, bool caseSensitive = false, bool reverse = false, bool special = false)
        {
            var s = new Searcher();
            s.Text = Program;
            return s.Find(from, new SearchParameters { WhatFind = what, WholeWord = wholeWord, CaseSensative = caseSensitive, Reverse = reverse, SpecialCharachters = special });
        }

        [Fact]
        public void SearcherFindsByTheChosenRules()
        {
            var r = Find(0, "g1");
            Assert.True(r.IsSuccessful());
            Assert.Equal(24, r.Index);
            // Searching from 30 skips the G1 at 24 and finds the next one at 37.
            Assert.Equal(37, Find(30, "g1").Index);
            Assert.True(Find(0, "g1", caseSensitive: true).IsFailed());
            // X10 is the only X1 in the text, and it is not a whole word.
            Assert.True(Find(0, "X1", wholeWord: true).IsFailed());
            Assert.Equal(37, Find(Program.Length, "G1", reverse: true).Index);
            // With special characters on, ? matches one character: X10 at 27, length 3.
            r = Find(0, "X?0", special: true);
            Assert.Equal(27, r.Index);
            Assert.Equal(3, r.Length);
        }

        class Editor : NCCodeEditorLite
        {
            /// <summary>
            /// Sets the protected search parameters directly, as a search dialog would.
            /// </summary>
            public void Search(SearchParameters p) { _s_params = p; }
        }

        static Editor Open(Form form)
        {
            var ed = new Editor();
            form.Controls.Add(ed);
            // Closed as its owner closes it, so that its idle handler does not outlive the form.
            form.Disposed += (s, e) => ed.DestroyDestroyControl();
            ed.Server = new AbstractServer(null);
            ed.EditText = Program;
            Application.DoEvents();
            return ed;
        }

        [Fact]
        public void RenumberingNumbersBlocksAndSkipsComments()
        {
            using (var form = new Form())
            {
                var ed = Open(form);
                // N5 is replaced, and the "%" line, the comment and the empty line get no number.
                ed.NumerateStrings(new NumerateParameters(10, 10, false, false, true));
                Assert.Equal("%\nN10 G0 X0 Y0\n(COMMENT)\nN20 G1 X10 F100\n\nN30 G1 Y20\nN40 M30\n", ed.EditText);
            }
        }

        [Fact]
        public void RenumberingAndMixedLineEndsKeepTheText()
        {
            using (var form = new Form())
            {
                var ed = Open(form);
                ed.EditText = "G0 X0\r\nG1 X10 (PASS N2)\nM30\r\n";
                Application.DoEvents();
                // CRLF and LF both come back as LF, and the N2 inside the parenthesised comment is
                // not taken for a block number.
                Assert.Equal("G0 X0\nG1 X10 (PASS N2)\nM30", ed.EditText.TrimEnd('\n'));
                ed.NumerateStrings(new NumerateParameters(10, 10, false, false, true));
                Assert.Equal("N10 G0 X0\nN20 G1 X10 (PASS N2)\nN30 M30", ed.EditText.TrimEnd('\n'));
            }
        }

        [Fact]
        public void ReplaceSelectsThenReplacesTheNextMatch()
        {
            using (var form = new Form())
            {
                var ed = Open(form);
                ed.Search(new SearchParameters { WhatFind = "G1", ReplaceWith = "G01" });
                // The first call only selects the first G1; the second replaces it, and the later
                // G1 stays as it is.
                Assert.True(ed.Replace(false));
                Assert.True(ed.Replace(false));
                Assert.Contains("G01 X10 F100\n\nG1 Y20", ed.EditText);
            }
        }
    }
}
