using System;
using System.Drawing;
using System.Windows.Forms;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Line arithmetic for the editor's text area. "Real" lines are the program's lines (split at
    /// line breaks); a real line may wrap into several rows on screen. The length tables hold
    /// cumulative end offsets, each line counting one break character: lines "G1" and "X10" give
    /// {3, 7}.
    /// </summary>
    public static class RichBoxHelper
    {
        /// <summary>
        /// Distance between tab stops in pixels.
        /// </summary>
        public static int TabWidth = 32;

        /// <summary>
        /// Height of one row: the distance between the first two rows of the text area, or the
        /// font height while the text has fewer than two rows.
        /// </summary>
        public static float GetLineHeigh(RichTextBox rtb, ref string[] lines, ref int[] linesLengths)
        {
            int second = rtb.GetFirstCharIndexFromLine(1);
            if (second > 0)
            {
                float h = rtb.GetPositionFromCharIndex(second).Y - rtb.GetPositionFromCharIndex(0).Y;
                if (h > 0)
                    return h;
            }
            return rtb.Font.GetHeight();
        }

        /// <summary>
        /// Zero-based real line holding the character, and the offset where that line begins.
        /// A position past the table gives line 0 and a begin of -1.
        /// </summary>
        public static int GetCurrentRealLineFromCharPosition(int charPos, out int lineCharIndexBegin, ref string[] lines, ref int[] linesLengths)
        {
            lineCharIndexBegin = -1;
            if (linesLengths == null)
                return 0;
            for (int i = 0; i < linesLengths.Length; i++)
            {
                if (charPos < linesLengths[i])
                {
                    lineCharIndexBegin = i > 0 ? linesLengths[i - 1] : 0;
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Offset of the first character of a zero-based real line.
        /// </summary>
        public static int GetFirstCharIndexFromRealLine(int lineIndex, ref string[] lines)
        {
            int index = 0;
            for (int i = 0; lines != null && i < lineIndex && i < lines.Length; i++)
                index += lines[i].Length + 1;
            return index;
        }

        /// <summary>
        /// Number of rows the text takes when wrapped at the given width less the margin; at
        /// least one.
        /// </summary>
        public static int GetLineStringsCount(Graphics g, Font font, int width, int margin, string text)
        {
            TextFormatFlags flags = TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.NoPadding;
            int rowHeight = TextRenderer.MeasureText(g, "0", font, new Size(int.MaxValue, int.MaxValue), flags).Height;
            if (String.IsNullOrEmpty(text) || rowHeight <= 0 || width - margin <= 0)
                return 1;
            int height = TextRenderer.MeasureText(g, text, font, new Size(width - margin, int.MaxValue), flags).Height;
            return Math.Max(1, (height + rowHeight / 2) / rowHeight);
        }

        public static float GetLineStringsCountWithMeasurement(Graphics g, Font font, Size clientSize, int margin, string text)
        {
            return GetLineStringsCount(g, font, clientSize.Width, margin, text);
        }
    }
}
