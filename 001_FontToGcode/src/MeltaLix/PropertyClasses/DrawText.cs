using System.Drawing;

namespace MeltaLix.PropertyClasses
{
    public class DrawText
    {
        /// <summary>
        /// Font, size, bounds and offsets stay unset until assigned.
        /// </summary>
        public DrawText(string text, int numberLetter, int numberLine)
        {
            Text = text;
            NumberLine = numberLine;
            // Counts space-separated pieces: "AB CD" gives 2, an empty string gives
            // 1, and double spaces add empty pieces. A null text throws here.
            PieceCount = text.Split(' ').Length;
            NumberLetter = numberLetter;
        }
        public string Text { get; set; }
        public Font Font { get; set; }
        public float FontSize { get; set; }
        public int PieceCount { get; set; }
        public int NumberLine { get; set; }
        public int NumberLetter { get; set; }
        public double MaxX { get; set; }
        public double MaxY { get; set; }
        public double MinX { get; set; }
        public double MinY { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public bool IsFirstLetterLine { get; set; }

    }
}
