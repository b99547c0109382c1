/*
 * Turns styled text from a rich text box into flattened outline paths, shows them as a preview
 * bitmap, and writes G-code that traces each outline. A toolbar click calls Init, which runs
 * FontToGcode: the text is cut into per-line word segments, SetDrawnText reads each segment's font
 * through the box's selection, SetMinYLine places lines vertically, SetPointText chains segments
 * horizontally, and all outlines go into the shared Path. DrawText paints Path, while the G-code
 * handler walks its points and emits moves using the axis letters set by SwitchPlane and the
 * values in propCfg. Path and the three cursor points are form state that every pass rebuilds or
 * resets before use, and the G-code pass empties Path when it finishes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;

using MeltaLix.PropertyClasses;
using MeltaLix.TextImageBox;

namespace FontToGcode
{
    /// <summary>
    /// Drawing and G-code state lives in fields so that the redraw handlers (resize, frame toggle,
    /// font change) can rerun a pass without arguments.
    /// </summary>
    internal class FontToGcodeForm : Form
    {
        /// <summary>
        /// Rebuilt by every FontToGcode call; after Flatten it holds only straight-segment points.
        /// The G-code pass resets it, so its PointCount stays 0 until the next Init.
        /// </summary>
        private GraphicsPath Path;
        /// <summary>
        /// Cutting moves in both previews. Widths are in drawing units, so on the G-code bitmap
        /// they appear five times wider because of its ScaleTransform.
        /// </summary>
        private Pen RemoveMaterial = new Pen(Color.White, 0.5f);
        /// <summary>
        /// Rapid moves between outlines, drawn from the end of one figure to the start of the next.
        /// </summary>
        private Pen Transition = new Pen(Color.Red, 0.1f);
        private Pen FramePen = new Pen(Color.DarkOliveGreen, 0.1f);

        /// <summary>
        /// Last point drawn or cut. PointF is a struct, and these are fields, so their X and Y can
        /// be set in place.
        /// </summary>
        private PointF StartPoint = new PointF(0, 0);
        /// <summary>
        /// First point of the figure being traced; the pass returns to it to close the figure
        /// before moving on.
        /// </summary>
        private PointF SubStartPoint = new PointF(0, 0);
        /// <summary>
        /// Point currently being reached; ClearGCodeGraphics zeroes all three before each G-code
        /// pass.
        /// </summary>
        private PointF EndPoint = new PointF(0, 0);

        private Graphics f_TextGraphics;
        private Graphics f_GCodeGraphics;

        /// <summary>
        /// Edited through the property grid; supplies plane, tool, speeds, depths, safe height,
        /// offsets and whether header and M30 are written.
        /// </summary>
        private PropertyClasses.PropertyConfig propCfg = new PropertyClasses.PropertyConfig();

        /// <summary>
        /// Axis letters: N is the depth axis for retract and plunge, F and G are the in-plane axes.
        /// The defaults match the G17 branch of SwitchPlane.
        /// </summary>
        private string strNAxis = "Z";
        private string strFAxis = "X";
        private string strGAxis = "Y";

        public FontToGcodeForm()
        {
            InitializeComponent();

            // Installed family names fill both the drop-down list and the autocomplete source, so
            // a typed name can be completed to a real family.
            string[] sfamilies = FontFamily.Families.Select(f => f.Name).ToArray();
            comboBoxFont.AutoCompleteCustomSource.AddRange(sfamilies);
            comboBoxFont.Items.AddRange(sfamilies);
            comboBoxFont.Text = "Arial";
            propertyGrid_Params.SelectedObject = propCfg;

            // Dispose removes this same handler; delegate equality on target and method lets the
            // new delegate there match this one.
            propCfg.PropertyChanged += new PropertyChangedEventHandler(PropertyChanged);
        }

        private void PropertyChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads fonts by moving the text box selection (in SetDrawnText), so the user's selection
        /// is saved here and restored at the end.
        /// </summary>
        private void FontToGcode(string Text, PointF origin)
        {
            int selectionStart = this.textBox_StrLine.SelectionStart;
            int selectionLength = this.textBox_StrLine.SelectionLength;

            Path = new GraphicsPath();
            // Each line break is assumed to be one character; the running index below counts it as
            // such.
            var splitText = Text.Split(new char[] { '\n' });
            var drawnTexts = new List<DrawText>();
            var indLine = 1;
            var firstLetterLine = true;
            var indexLetter = 0;
            foreach (var str in splitText)
            {
                // Split drops the separating spaces; the loop below adds one empty entry after
                // every non-blank word so that each empty entry stands for exactly one space.
                // Example: "ab  cd" splits to ["ab","","cd"] and becomes ["ab","","","cd"], that
                // is two spaces.
                var splitStr = str.Split(' ').ToList();
                var space = 0;
                for (int i = 1; i < splitStr.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(splitStr[i - 1].ToString()))
                        splitStr.Insert(i, "");
                }
                // Spaces are folded into the front of the next word. For "ab cd", "ab" starts at
                // index 0 and " cd" at index 2, and its NumberLetter is 3, the index of 'c'.
                for (int i = 0; i < splitStr.Count; i++)
                {
                    if (string.IsNullOrWhiteSpace(splitStr[i].ToString()) && i == splitStr.Count - 1)
                    {
                        // не добавлять последний пробел в строке
                    }
                    else if (string.IsNullOrWhiteSpace(splitStr[i].ToString()))
                    {
                        // A space at the very end of a line is not turned into a segment; it is
                        // added to the index after the loop, so "ab \n" still advances the index
                        // by 4.
                        space++;
                    }
                    else
                    {
                        var str1 = "";
                        for (int k = 0; k < space; k++)
                            str1 += " ";
                        // The letter index points past the leading spaces at the word's first
                        // letter, whose font decides the whole segment's font.
                        var drawnText = new DrawText(str1 + splitStr[i], indexLetter + space, indLine);
                        // Only the first segment of each line gets true; SetPointText uses it to
                        // restart X at the left edge.
                        drawnText.IsFirstLetterLine = firstLetterLine;
                        drawnText.NumberLine = indLine;

                        drawnTexts.Add(drawnText);
                        indexLetter += drawnText.Text.Length;
                        space = 0;
                        firstLetterLine = false;
                    }
                }
                indexLetter += space;
                indLine += 1;
                indexLetter += 1; // \n
                firstLetterLine = true;
            }

            // Order matters: SetDrawnText fills Font, FontSize, MaxX and MaxY, SetMinYLine needs
            // those to set MinY per line, and SetPointText then chains MinX along each line.
            this.SetDrawnText(drawnTexts);

            this.SetMinYLine(drawnTexts);

            this.SetPointText(drawnTexts);

            for (int i = 0; i < drawnTexts.Count; i++)
            {
                // The placement point is truncated to whole units, so fractional offsets from the
                // layout are dropped.
                Path.AddString(drawnTexts[i].Text, drawnTexts[i].Font.FontFamily,
                    (int)drawnTexts[i].Font.Style, drawnTexts[i].FontSize,
                    new Point((int)drawnTexts[i].MinX, (int)drawnTexts[i].MinY), StringFormat.GenericDefault);
            }

            // Curves become short straight segments, so every point is a line end point and the
            // G-code pass can emit only linear moves.
            Path.Flatten();
            Path.FillMode = FillMode.Winding;

            // Restores the caret and selection that SetDrawnText moved.
            this.textBox_StrLine.SelectionStart = selectionStart;
            this.textBox_StrLine.SelectionLength = selectionLength;
        }

        /// <summary>
        /// Fills each segment's font, size and extents. A one-character selection at the word's
        /// first letter always has a single font, so SelectionFont is not null here.
        /// </summary>
        private void SetDrawnText(List<DrawText> drawnTexts)
        {
            int wordIndex = 0;
            for (int i = 0; i < drawnTexts.Count; i++)
            {
                textBox_StrLine.SelectionStart = drawnTexts[i].NumberLetter;
                textBox_StrLine.SelectionLength = 1;
                drawnTexts[i].Font = textBox_StrLine.SelectionFont;
                // The size used for the outline is the font size scaled by ascent over em height.
                // Example: a 20-point font whose ascent is 1600 of 2000 em units gives 16.
                var fontAsc = textBox_StrLine.SelectionFont.Size
                    * drawnTexts[i].Font.FontFamily.GetCellAscent(textBox_StrLine.SelectionFont.Style)
                    / drawnTexts[i].Font.FontFamily.GetEmHeight(textBox_StrLine.SelectionFont.Style);
                drawnTexts[i].FontSize = fontAsc;

                // подсчет размеров текста
                textBox_StrLine.SelectionStart = wordIndex;
                textBox_StrLine.SelectionLength = drawnTexts[i].Text.Length;
                // The segment is outlined at the origin only to measure it; its largest X becomes
                // the right edge used to place the next segment.
                var newPath = new GraphicsPath();
                newPath.AddString(drawnTexts[i].Text, drawnTexts[i].Font.FontFamily,
                    (int)drawnTexts[i].Font.Style, drawnTexts[i].FontSize,
                    new PointF(0, 0), StringFormat.GenericDefault);

                var max = this.MaxPoint(newPath.PathPoints);

                newPath.GetBounds();

                drawnTexts[i].MaxX = max.X;
                // Height is the font's nominal size, not the outline height; SetMinYLine uses the
                // largest of these per line as the line pitch.
                drawnTexts[i].MaxY = drawnTexts[i].Font.Size;
                wordIndex += drawnTexts[i].Text.Length;
            }
        }

        /// <summary>
        /// Runs after SetMinYLine. MaxX becomes an absolute right edge along the line, so each word
        /// starts where the previous one ended. Example: "ab" with MaxX 20 then " cd" of width 25
        /// gives " cd" MinX 20 and MaxX 45. The first segment is not changed here.
        /// </summary>
        private void SetPointText(List<DrawText> drawnTexts)
        {
            for (int i = 1; i < drawnTexts.Count; i++)
            {
                var drawnText = drawnTexts[i];
                var prevDrawnText = drawnTexts[i - 1];
                // new line
                if (drawnText.IsFirstLetterLine)
                { // фиксированный отступ слева строки
                    // A new line starts at X 0; its vertical place was already set by SetMinYLine.
                    drawnText.MinX = 0;
                    drawnText.MinY = drawnText.MinY;
                    drawnText.MaxX = drawnText.MaxX;
                    drawnText.MaxY = drawnText.MaxY + prevDrawnText.MaxY;
                }
                else
                {
                    drawnText.MinX = prevDrawnText.MaxX;
                    drawnText.MinY = drawnText.MinY;
                    drawnText.MaxX = drawnText.MaxX + prevDrawnText.MaxX;
                    drawnText.MaxY = prevDrawnText.MaxY;
                }
            }
        }

        /// <summary>
        /// GroupBy keeps lines in order of first appearance, which is line order, so prevMaxY
        /// accumulates downward. An empty list sets nothing.
        /// </summary>
        private void SetMinYLine(List<DrawText> drawnTexts)
        {
            var groupDT = drawnTexts.GroupBy(dT => dT.NumberLine);

            double prevMaxY = 0;
            foreach (var drawnTs in groupDT)
            {
                // maxY is the largest nominal font size in the line and maxFontSize the largest
                // ascent-scaled size.
                var maxY = drawnTs.Max(t => t.MaxY);
                var maxFontSize = drawnTs.Max(t => t.FontSize);
                foreach (var text in drawnTs)
                {
                    var fontAsc = text.Font.Size
                        * text.Font.FontFamily.GetCellAscent(text.Font.Style)
                        / text.Font.FontFamily.GetEmHeight(text.Font.Style);
                    text.OffsetY = maxY - text.MaxY;
                    // Smaller fonts are pushed down by the difference in ascent, which brings
                    // baselines close together. Example: ascents 16 and 8 in one line put the
                    // smaller word 16 - 8 - 2/3 ≈ 7.33 lower; the tallest word sits at prevMaxY -
                    // 1/3.
                    text.MinY = prevMaxY + (maxFontSize - fontAsc - (maxFontSize / fontAsc) / 3);
                }

                // Line pitch equals the largest nominal font size in the line.
                prevMaxY += maxY;
            }
        }

        private string GetTextWithSpace(ref int i, List<string> splitText, ref bool firstWord)
        {
            var str = "";
            if (firstWord)
            {
                while (i < splitText.Count)
                {
                    if (string.IsNullOrWhiteSpace(splitText[i].ToString()))
                        str += " ";
                    else
                    {
                        str += splitText[i];
                        i++;
                        break;
                    }
                    i++;
                }
                while (i < splitText.Count)
                {
                    if (string.IsNullOrWhiteSpace(splitText[i].ToString()))
                    {
                        str += " ";
                        i++;
                    }
                    else
                        break;
                }

                firstWord = false;
            }
            else
            {
                str = splitText[i];
                i++;
                while (i < splitText.Count)
                {
                    if (string.IsNullOrWhiteSpace(splitText[i].ToString()))
                    {
                        str += " ";
                        i++;
                    }
                    else
                        break;
                }
            }

            return str;
        }

        private void toolStripButton_SelectFont_Click(object sender, EventArgs e)
        {
            selectFontDialog.ShowDialog();
        }

        /// <summary>
        /// Rebuilds Path from the current text and fonts; every draw and generate action calls it
        /// first.
        /// </summary>
        private void Init()
        {
            FontToGcode(textBox_StrLine.Text, new PointF(0, 0));
        }

        private void toolStripButton_DrawText_Click(object sender, EventArgs e)
        {
            // The checked state tells OnResizeEnd to redraw the preview.
            toolStripButton3_DrawText.Checked = true;
            Init();
            DrawText();
        }

        /// <summary>
        /// Clears the old preview and returns on an empty path, so an empty text box leaves a blank
        /// panel.
        /// </summary>
        private void DrawText()
        {
            if (f_TextGraphics != null)
            {
                panelText.Image = null;
                f_TextGraphics.Clear(Color.DimGray);
            }

            if (Path == null || Path.PointCount == 0)
                return;

            var maxPoint = this.MaxPoint(Path.PathPoints);
            // The bitmap reaches the largest point plus a 10-unit margin; with a non-empty path it
            // is at least 10 by 10.
            panelText.Image = new Bitmap(maxPoint.X + 10, maxPoint.Y + 10);
            f_TextGraphics = Graphics.FromImage(panelText.Image);
            f_TextGraphics.DrawPath(RemoveMaterial, Path);
            f_TextGraphics.Save();
        }

        /// <summary>
        /// Starts from 0, so a negative-only coordinate yields 0 and an empty array yields (0,0).
        /// Convert.ToInt32 rounds to nearest with ties to even: 12.5 gives 12 and 13.5 gives 14.
        /// </summary>
        private Point MaxPoint(PointF[] points)
        {
            int maxX = 0;
            int maxY = 0;
            foreach (var point in points)
            {
                if (maxX <= point.X)
                    maxX = Convert.ToInt32(point.X);
                if (maxY <= point.Y)
                    maxY = Convert.ToInt32(point.Y);
            }

            return new Point(maxX, maxY);
        }

        private Point MinPoint(PointF[] points)
        {
            int minX = 0;
            int minY = 0;
            foreach (var point in points)
            {
                if (minX >= point.X)
                    minX = Convert.ToInt32(point.X);
                if (minY >= point.Y)
                    minY = Convert.ToInt32(point.Y);
            }

            return new Point(minX, minY);
        }

        /// <summary>
        /// Order matters: SwitchPlane sets the axis letters, Init rebuilds Path, and
        /// ClearGCodeGraphics zeroes the cursor points that the first drawn line starts from.
        /// </summary>
        private void toolStripButton_DrawGCode_Click(object sender, EventArgs e)
        {
            toolStripButton4_CreateGCode.Checked = true;
            SwitchPlane(propCfg.Plane);

            richTextBox_Gcode.Text = "";
            Init();
            ClearGCodeGraphics();

            if (Path == null || Path.PointCount == 0)
                return;

            var maxPoint = this.MaxPoint(Path.PathPoints);
            // The bitmap and the drawing are both scaled by 5, so one path unit is five pixels;
            // the ruler handlers divide scroll offsets by the same 5.
            panel_Gcode.Image = new Bitmap((int)((maxPoint.X + 10) * 5f),
                                           (int)((maxPoint.Y + 10) * 5f));
            f_GCodeGraphics = Graphics.FromImage(panel_Gcode.Image);
            f_GCodeGraphics.ScaleTransform(5, 5);
            // The header (safe block, plane with tool change, spindle speed) is written only
            // together with M30; otherwise the program starts directly with the first retract.
            string work =
                propCfg.Generate_M30 ?
                propCfg.SafeNCBlock + "\n" +
                propCfg.Plane.ToString() + " M06 T" + propCfg.ToolNumber.ToString() + "\n" +
                "M03 S" + propCfg.WrkSeedrate.ToString(CultureInfo.InvariantCulture) + "\n\n" : "";
            if (Path == null) return;
            float boundTop = 0;
            for (var i = 0; i < Path.PointCount; i++)
            {
                // Type 0 marks the start of a new figure. The previous figure is closed back to
                // SubStartPoint, and then the tool retracts, moves rapidly to the new start and
                // plunges.
                if (Path.PathData.Types[i] == 0)
                {
                    EndPoint.X = Path.PathPoints[i].X;
                    EndPoint.Y = Path.PathPoints[i].Y;

                    f_GCodeGraphics.DrawLine(RemoveMaterial, StartPoint, SubStartPoint);
                    // There is no previous figure to close before the first point, so no move is
                    // written; the zero-length line drawn just before it is invisible.
                    if (i != 0)
                        work += "       " + strFAxis + (SubStartPoint.X + propCfg.StartPlanePoint.StartF).ToString(CultureInfo.InvariantCulture)
                             + " " + strGAxis + (-SubStartPoint.Y + boundTop + propCfg.StartPlanePoint.StartG).ToString(CultureInfo.InvariantCulture) + "\n";
                    StartPoint.X = SubStartPoint.X;
                    StartPoint.Y = SubStartPoint.Y;
                    f_GCodeGraphics.DrawLine(Transition, StartPoint, EndPoint);

                    if (i != 0)
                        work += "\n";
                    work += "G00 " + strNAxis + propCfg.SafeN.ToString(CultureInfo.InvariantCulture) + "\n";

                    work += "G00 " + strFAxis + (EndPoint.X + propCfg.StartPlanePoint.StartF).ToString(CultureInfo.InvariantCulture)
                        + " " + strGAxis + (-EndPoint.Y + boundTop + propCfg.StartPlanePoint.StartG).ToString(CultureInfo.InvariantCulture) + "\n";

                    // The plunge sets G01 and the feed; the indented lines that follow carry only
                    // coordinates and rely on that modal linear mode.
                    work += "G01 " + strNAxis + propCfg.DeptN.ToString(CultureInfo.InvariantCulture)
                        + " F" + propCfg.WrkFeedrate.ToString(CultureInfo.InvariantCulture) + "\n";

                    SubStartPoint.X = EndPoint.X;
                    SubStartPoint.Y = EndPoint.Y;
                    StartPoint.X = EndPoint.X;
                    StartPoint.Y = EndPoint.Y;
                }
                else
                {
                    // Every non-start point continues the current figure as a straight cut.
                    EndPoint.X = Path.PathPoints[i].X;
                    EndPoint.Y = Path.PathPoints[i].Y;
                    f_GCodeGraphics.DrawLine(RemoveMaterial, StartPoint, EndPoint);

                    work += "       " + strFAxis + (EndPoint.X + propCfg.StartPlanePoint.StartF).ToString(CultureInfo.InvariantCulture)
                         + " " + strGAxis + (-EndPoint.Y + boundTop + propCfg.StartPlanePoint.StartG).ToString(CultureInfo.InvariantCulture) + "\n";

                    StartPoint.X = EndPoint.X;
                    StartPoint.Y = EndPoint.Y;
                }
            }

            if (Path.PointCount <= 0)
                return;

            // The last figure is closed here because the loop only closes a figure when the next
            // one starts.
            EndPoint = Path.GetLastPoint();
            f_GCodeGraphics.DrawLine(RemoveMaterial, EndPoint, SubStartPoint);

            work += "       " + strFAxis + (SubStartPoint.X + propCfg.StartPlanePoint.StartF).ToString(CultureInfo.InvariantCulture)
                 + " " + strGAxis + (-SubStartPoint.Y + boundTop + propCfg.StartPlanePoint.StartG).ToString(CultureInfo.InvariantCulture) + "\n";
            // Ends with a retract to the safe height, then M30 only when the header was written.
            work += "G00 " + strNAxis + propCfg.SafeN.ToString(CultureInfo.InvariantCulture) + "\n";

            if (propCfg.Generate_M30)
                work += "\nM30\n";

            richTextBox_Gcode.Text = work;


            // The frame is drawn only in the preview; it writes no G-code.
            if (toolStripButton1_TextBox.Checked)
                f_GCodeGraphics.DrawRectangles(FramePen, new RectangleF[] { Path.GetBounds() });
            // Empties Path after output, so a later DrawText without Init would find no points.
            Path.Reset();
            toolStripButton_Save.Enabled = true;
        }

        /// <summary>
        /// Unchecking both buttons stops OnResizeEnd from redrawing after a clear; Save is disabled
        /// until new G-code exists.
        /// </summary>
        private void toolStripButton_Clear_Click(object sender, EventArgs e)
        {
            Path?.Reset();

            richTextBox_Gcode.Text = "";

            if (f_TextGraphics != null)
            {
                panelText.Image = null;
                f_TextGraphics.Clear(Color.DimGray);
            }
            ClearGCodeGraphics();

            toolStripButton_Save.Enabled = false;
            toolStripButton3_DrawText.Checked = false;
            toolStripButton4_CreateGCode.Checked = false;
        }

        /// <summary>
        /// The cursor points are reset even if no bitmap has ever been made, so the next pass
        /// always starts from the origin.
        /// </summary>
        private void ClearGCodeGraphics()
        {
            if (f_GCodeGraphics != null)
            {
                panel_Gcode.Image = null;
                f_GCodeGraphics.Clear(Color.Black);
                rulerControl_H.StartValue = 0;
                rulerControl_V.StartValue = 0;
            }

            StartPoint.X = 0;
            StartPoint.Y = 0;
            SubStartPoint.X = 0;
            SubStartPoint.Y = 0;
            EndPoint.X = 0;
            EndPoint.Y = 0;
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            richTextBox_Gcode.Copy();
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            richTextBox_Gcode.SelectAll();
        }

        private void panel_Gcode_Scroll(object sender, ScrollEventArgs e)
        {
            // Scroll offsets are in bitmap pixels; dividing by the scale of 5 gives path units, so
            // 250 pixels shows 50. Integer division drops remainders.
            if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
                rulerControl_V.StartValue = e.NewValue / 5;
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
                rulerControl_H.StartValue = e.NewValue / 5;
        }

        private void panel_Gcode_MouseWheel(object sender, MouseEventArgs e)
        {
            // AutoScrollPosition is negative while scrolled, hence the sign change.
            rulerControl_V.StartValue = (panel_Gcode.AutoScrollPosition.Y * -1) / 5;
            rulerControl_H.StartValue = (panel_Gcode.AutoScrollPosition.X * -1) / 5;
        }

        private void textBox_StrLine_Click(object sender, EventArgs e)
        {
            // A selection over several fonts has no SelectionFont: the boxes keep what they show.
            if (textBox_StrLine.SelectionFont == null)
                return;
            // The handler is detached from both boxes while they are synced to the caret. Without
            // this, setting Text would call SetFont and restyle the selection.
            comboBoxFont.SelectedIndexChanged -= comboBoxFont_SelectedIndexChanged;
            comboBoxFontSize.SelectedIndexChanged -= comboBoxFont_SelectedIndexChanged;
            comboBoxFont.Text = textBox_StrLine.SelectionFont.Name;
            comboBoxFontSize.Text = textBox_StrLine.SelectionFont.Size.ToString();
            // A FixedSingle border is how a style button shows "on"; the GetFontStyle helpers read
            // these borders back when SetFont builds the font.
            if (textBox_StrLine.SelectionFont.Italic)
                labelItalic.BorderStyle = BorderStyle.FixedSingle;
            else
                labelItalic.BorderStyle = BorderStyle.None;
            if (textBox_StrLine.SelectionFont.Bold)
                labelBold.BorderStyle = BorderStyle.FixedSingle;
            else
                labelBold.BorderStyle = BorderStyle.None;
            if (textBox_StrLine.SelectionFont.Strikeout)
                labelStrikeout.BorderStyle = BorderStyle.FixedSingle;
            else
                labelStrikeout.BorderStyle = BorderStyle.None;
            if (textBox_StrLine.SelectionFont.Underline)
                labelUnderline.BorderStyle = BorderStyle.FixedSingle;
            else
                labelUnderline.BorderStyle = BorderStyle.None;
            comboBoxFont.SelectedIndexChanged += comboBoxFont_SelectedIndexChanged;
            comboBoxFontSize.SelectedIndexChanged += comboBoxFont_SelectedIndexChanged;
        }

        private void toolStripButton_Save_Click(object sender, EventArgs e)
        {
            string fileName = "";
            try
            {
                // The file gets the G-code text in UTF-8, which with Encoding.UTF8 includes a byte
                // order mark. Any failure, from the dialog or the write, ends in the error box,
                // and fileName is still empty if it happened before a name was chosen.
                partProg_SaveFileDialog.ValidateNames = true;
                if (partProg_SaveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    fileName = partProg_SaveFileDialog.FileName;
                    File.WriteAllText(fileName, richTextBox_Gcode.Text, Encoding.UTF8);
                }
            }
            catch
            {
                MessageBox.Show($"Не удалось сохранить файл {fileName}",
                    "Исключение", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// G17 cuts in X/Y with Z as depth, G18 in Z/X with Y, and G19 in Y/Z with X. Any other
        /// value falls back to G17 through one recursive call.
        /// </summary>
        private void SwitchPlane(PropertyClasses.enPlane nPlaneId)
        {
            if (nPlaneId == PropertyClasses.enPlane.G17)
            {
                strNAxis = "Z";
                strFAxis = "X";
                strGAxis = "Y";
            }
            else if (nPlaneId == PropertyClasses.enPlane.G18)
            {
                strNAxis = "Y";
                strFAxis = "Z";
                strGAxis = "X";
            }
            else if (nPlaneId == PropertyClasses.enPlane.G19)
            {
                strNAxis = "X";
                strFAxis = "Y";
                strGAxis = "Z";
            }
            else
                SwitchPlane(PropertyClasses.enPlane.G17);
        }

        #region Font

        private void labelFont_Click(object sender, EventArgs e)
        {
            // Only the four style labels are wired here; the click flips the label's on/off border
            // and reapplies the font to the selection.
            var bLabel = sender as Label;
            switch (bLabel.BorderStyle)
            {
                case BorderStyle.None:
                    bLabel.BorderStyle = BorderStyle.FixedSingle;
                    break;
                case BorderStyle.FixedSingle:
                    bLabel.BorderStyle = BorderStyle.None;
                    break;
            }
            SetFont(GetFontSize());
        }

        private float GetFontSize()
        {
            // A typed size is parsed with the current culture. The key filter therefore allows a
            // comma as the decimal separator. An empty or zero size keeps the selection's size (the
            // text box's own size for a selection in several fonts).
            float size;
            if (comboBoxFontSize.SelectedItem != null)
                return Convert.ToSingle(comboBoxFontSize.SelectedItem);
            else if (float.TryParse(comboBoxFontSize.Text, out size) && size > 0)
                return size;
            else
                return (textBox_StrLine.SelectionFont ?? textBox_StrLine.Font).Size;
        }

        /// <summary>
        /// Shared by the family and size boxes; textBox_StrLine_Click detaches it while syncing the
        /// boxes to the caret.
        /// </summary>
        private void comboBoxFont_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetFont(GetFontSize());
        }

        private void SetFont(float size)
        {
            // The font and its family are not disposed here: the text box keeps drawing the
            // selection with them and the outlines are built from them later.
            // The box's text is the picked family or a name typed with its completion.
            FontFamily fontFamily = new FontFamily(comboBoxFont.Text);
            // FontStyle.Regular is 0, so OR-ing the four helpers keeps only the styles whose
            // labels are on.
            Font fT = new Font(fontFamily, size,
                GetFontStyleBold() | GetFontStyleItalic() |
                GetFontStyleUnderline() | GetFontStyleStrikeout());
            // With nothing selected the new font is built but not applied, and the preview is not
            // redrawn.
            if (textBox_StrLine.SelectedText != "")
            {
                textBox_StrLine.SelectionFont = fT;
                textBox_StrLine.Focus();
                Init();
                DrawText();
            }
        }

        private FontStyle GetFontStyleStrikeout()
        {
            if (labelStrikeout.BorderStyle == BorderStyle.FixedSingle)
                return FontStyle.Strikeout;
            else
                return FontStyle.Regular;
        }

        private FontStyle GetFontStyleUnderline()
        {
            if (labelUnderline.BorderStyle == BorderStyle.FixedSingle)
                return FontStyle.Underline;
            else
                return FontStyle.Regular;
        }

        private FontStyle GetFontStyleItalic()
        {
            if (labelItalic.BorderStyle == BorderStyle.FixedSingle)
                return FontStyle.Italic;
            else
                return FontStyle.Regular;
        }

        private FontStyle GetFontStyleBold()
        {
            if (labelBold.BorderStyle == BorderStyle.FixedSingle)
                return FontStyle.Bold;
            else
                return FontStyle.Regular;
        }

        private void comboBoxFontSize_KeyUp(object sender, KeyEventArgs e)
        {
            // A typed size is applied only on Enter, because typing does not raise
            // SelectedIndexChanged.
            if (e.KeyCode == Keys.Return)
            {
                SetFont(GetFontSize());
            }
        }

        private void comboBoxFontSize_KeyPress(object sender, KeyPressEventArgs e)
        {
            char ch = e.KeyChar;
            // Digits, backspace (8), delete (127) and a comma pass; any other key is marked
            // handled, so it never reaches the box.
            if (!Char.IsDigit(ch) && ch != 127 && ch != 8 && ch != ',')
                e.Handled = true;
        }

        /// <summary>
        /// Hover highlight for the style labels, undone on MouseLeave.
        /// </summary>
        private void labelFont_MouseMove(object sender, MouseEventArgs e)
        {
            (sender as Label).BackColor = SystemColors.ControlLight;
        }

        private void labelFont_MouseLeave(object sender, EventArgs e)
        {
            (sender as Label).BackColor = SystemColors.Control;
        }

        #endregion

        /// <summary>
        /// Reruns whichever outputs are shown; each rerun rebuilds Path, so both can run in turn.
        /// </summary>
        private void OnResizeEnd(object sender, EventArgs e)
        {
            if (toolStripButton3_DrawText.Checked)
                this.toolStripButton_DrawText_Click(sender, e);

            if (toolStripButton4_CreateGCode.Checked)
                this.toolStripButton_DrawGCode_Click(sender, e);
        }

        /// <summary>
        /// The G-code view is regenerated so that the frame appears or disappears at once.
        /// </summary>
        private void toolStripButton_TextBox_Click(object sender, EventArgs e)
        {
            toolStripButton1_TextBox.Checked = !toolStripButton1_TextBox.Checked;
            if (toolStripButton4_CreateGCode.Checked)
                toolStripButton_DrawGCode_Click(sender, e);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                // Removes the handler added in the constructor; this happens only when components
                // exist.
                propCfg.PropertyChanged -= new PropertyChangedEventHandler(PropertyChanged);
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FontToGcodeForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton3_DrawText = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton4_CreateGCode = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton5_Clear = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton_Save = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1_TextBox = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panel_Gcode = new MeltaLix.TextImageBox.TextImageBox();
            this.richTextBox_Gcode = new System.Windows.Forms.RichTextBox();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectFontDialog = new System.Windows.Forms.FontDialog();
            this.partProg_SaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.labelWrkFeedrate = new System.Windows.Forms.Label();
            this.textBox_StrLine = new System.Windows.Forms.RichTextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelStrikeout = new System.Windows.Forms.Label();
            this.labelUnderline = new System.Windows.Forms.Label();
            this.labelItalic = new System.Windows.Forms.Label();
            this.labelBold = new System.Windows.Forms.Label();
            this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
            this.comboBoxFont = new System.Windows.Forms.ComboBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.propertyGrid_Params = new System.Windows.Forms.PropertyGrid();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.panelText = new MeltaLix.TextImageBox.TextImageBox();
            this.rulerControl_V = new Lyquidity.UtilityLibrary.Controls.RulerControl();
            this.rulerControl_H = new Lyquidity.UtilityLibrary.Controls.RulerControl();
            this.toolStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton3_DrawText,
            this.toolStripSeparator4,
            this.toolStripButton4_CreateGCode,
            this.toolStripSeparator5,
            this.toolStripButton5_Clear,
            this.toolStripSeparator2,
            this.toolStripSeparator6,
            this.toolStripButton_Save,
            this.toolStripSeparator3,
            this.toolStripSeparator1,
            this.toolStripButton1_TextBox,
            this.toolStripSeparator7});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(1203, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton3_DrawText
            // 
            this.toolStripButton3_DrawText.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton3_DrawText.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton3_DrawText.Image")));
            this.toolStripButton3_DrawText.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3_DrawText.Name = "toolStripButton3_DrawText";
            this.toolStripButton3_DrawText.Size = new System.Drawing.Size(94, 22);
            this.toolStripButton3_DrawText.Text = "Написать текст";
            this.toolStripButton3_DrawText.Click += new System.EventHandler(this.toolStripButton_DrawText_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton4_CreateGCode
            // 
            this.toolStripButton4_CreateGCode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton4_CreateGCode.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton4_CreateGCode.Image")));
            this.toolStripButton4_CreateGCode.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4_CreateGCode.Name = "toolStripButton4_CreateGCode";
            this.toolStripButton4_CreateGCode.Size = new System.Drawing.Size(89, 22);
            this.toolStripButton4_CreateGCode.Text = "Создать G-код";
            this.toolStripButton4_CreateGCode.Click += new System.EventHandler(this.toolStripButton_DrawGCode_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton5_Clear
            // 
            this.toolStripButton5_Clear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton5_Clear.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton5_Clear.Image")));
            this.toolStripButton5_Clear.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5_Clear.Name = "toolStripButton5_Clear";
            this.toolStripButton5_Clear.Size = new System.Drawing.Size(63, 22);
            this.toolStripButton5_Clear.Text = "Очистить";
            this.toolStripButton5_Clear.Click += new System.EventHandler(this.toolStripButton_Clear_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton_Save
            // 
            this.toolStripButton_Save.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButton_Save.Enabled = false;
            this.toolStripButton_Save.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton_Save.Image")));
            this.toolStripButton_Save.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton_Save.Name = "toolStripButton_Save";
            this.toolStripButton_Save.Size = new System.Drawing.Size(23, 22);
            this.toolStripButton_Save.ToolTipText = "Сохранить УП";
            this.toolStripButton_Save.Click += new System.EventHandler(this.toolStripButton_Save_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButton1_TextBox
            // 
            this.toolStripButton1_TextBox.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton1_TextBox.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1_TextBox.Image")));
            this.toolStripButton1_TextBox.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1_TextBox.Name = "toolStripButton1_TextBox";
            this.toolStripButton1_TextBox.Size = new System.Drawing.Size(85, 22);
            this.toolStripButton1_TextBox.Text = " Рамка текста";
            this.toolStripButton1_TextBox.Click += new System.EventHandler(this.toolStripButton_TextBox_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            //
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1203, 639);
            this.panel1.TabIndex = 9;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 26.60017F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 73.39983F));
            this.tableLayoutPanel1.Controls.Add(this.richTextBox_Gcode, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1203, 639);
            this.tableLayoutPanel1.TabIndex = 8;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel4, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(323, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 37.44076F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 62.55924F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(877, 633);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.panel_Gcode, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.rulerControl_V, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.rulerControl_H, 1, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 240);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(871, 390);
            this.tableLayoutPanel4.TabIndex = 1;
            // 
            // panel_Gcode
            // 
            this.panel_Gcode.AutoScroll = true;
            this.panel_Gcode.BackColor = System.Drawing.Color.Black;
            this.panel_Gcode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_Gcode.Image = null;
            this.panel_Gcode.Location = new System.Drawing.Point(26, 26);
            this.panel_Gcode.Margin = new System.Windows.Forms.Padding(1);
            this.panel_Gcode.Name = "panel_Gcode";
            this.panel_Gcode.Size = new System.Drawing.Size(844, 363);
            this.panel_Gcode.TabIndex = 6;
            this.panel_Gcode.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panel_Gcode_Scroll);
            this.panel_Gcode.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.panel_Gcode_MouseWheel);
            // 
            // richTextBox_Gcode
            // 
            this.richTextBox_Gcode.ContextMenuStrip = this.contextMenuStrip1;
            this.richTextBox_Gcode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox_Gcode.Location = new System.Drawing.Point(3, 3);
            this.richTextBox_Gcode.Name = "richTextBox_Gcode";
            this.richTextBox_Gcode.Size = new System.Drawing.Size(314, 633);
            this.richTextBox_Gcode.TabIndex = 2;
            this.richTextBox_Gcode.Text = "";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.copyToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(123, 48);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.selectAllToolStripMenuItem.Text = "Select All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // rulerControl_V
            // 
            this.rulerControl_V.ActualSize = true;
            this.rulerControl_V.DivisionMarkFactor = 5;
            this.rulerControl_V.Divisions = 10;
            this.rulerControl_V.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rulerControl_V.ForeColor = System.Drawing.Color.Black;
            this.rulerControl_V.Location = new System.Drawing.Point(1, 26);
            this.rulerControl_V.MajorInterval = 10;
            this.rulerControl_V.Margin = new System.Windows.Forms.Padding(1);
            this.rulerControl_V.MiddleMarkFactor = 3;
            this.rulerControl_V.MouseTrackingOn = true;
            this.rulerControl_V.Name = "rulerControl_V";
            this.rulerControl_V.Orientation = Lyquidity.UtilityLibrary.Controls.enumOrientation.orVertical;
            this.rulerControl_V.RulerAlignment = Lyquidity.UtilityLibrary.Controls.enumRulerAlignment.raBottomOrRight;
            this.rulerControl_V.ScaleMode = Lyquidity.UtilityLibrary.Controls.enumScaleMode.smMillimetres;
            this.rulerControl_V.Size = new System.Drawing.Size(23, 363);
            this.rulerControl_V.StartValue = 0D;
            this.rulerControl_V.TabIndex = 1;
            this.rulerControl_V.Text = "rulerControl2";
            this.rulerControl_V.VerticalNumbers = false;
            this.rulerControl_V.ZoomFactor = 1D;
            // 
            // rulerControl_H
            // 
            this.rulerControl_H.ActualSize = true;
            this.rulerControl_H.DivisionMarkFactor = 5;
            this.rulerControl_H.Divisions = 10;
            this.rulerControl_H.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rulerControl_H.ForeColor = System.Drawing.Color.Black;
            this.rulerControl_H.Location = new System.Drawing.Point(26, 1);
            this.rulerControl_H.MajorInterval = 10;
            this.rulerControl_H.Margin = new System.Windows.Forms.Padding(1);
            this.rulerControl_H.MiddleMarkFactor = 3;
            this.rulerControl_H.MouseTrackingOn = true;
            this.rulerControl_H.Name = "rulerControl_H";
            this.rulerControl_H.Orientation = Lyquidity.UtilityLibrary.Controls.enumOrientation.orHorizontal;
            this.rulerControl_H.RulerAlignment = Lyquidity.UtilityLibrary.Controls.enumRulerAlignment.raBottomOrRight;
            this.rulerControl_H.ScaleMode = Lyquidity.UtilityLibrary.Controls.enumScaleMode.smMillimetres;
            this.rulerControl_H.Size = new System.Drawing.Size(844, 23);
            this.rulerControl_H.StartValue = 0D;
            this.rulerControl_H.TabIndex = 0;
            this.rulerControl_H.Text = "rulerControl1";
            this.rulerControl_H.VerticalNumbers = false;
            this.rulerControl_H.ZoomFactor = 1D;
            // 
            // panelText
            // 
            this.panelText.AutoScroll = true;
            this.panelText.AutoSize = true;
            this.panelText.BackColor = System.Drawing.Color.DimGray;
            this.panelText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelText.Image = null;
            this.panelText.Location = new System.Drawing.Point(1, 101);
            this.panelText.Margin = new System.Windows.Forms.Padding(1);
            this.panelText.Name = "panelText";
            this.panelText.Size = new System.Drawing.Size(431, 127);
            this.panelText.TabIndex = 7;
            // 
            // partProg_SaveFileDialog
            // 
            this.partProg_SaveFileDialog.DefaultExt = "nc";
            this.partProg_SaveFileDialog.Filter = "*.nc|*.*";
            this.partProg_SaveFileDialog.Title = "Сохранить управляющую программу";
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel5, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(871, 231);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Controls.Add(this.labelWrkFeedrate, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.panelText, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this.textBox_StrLine, 0, 1);
            this.tableLayoutPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel5.Location = new System.Drawing.Point(1, 1);
            this.tableLayoutPanel5.Margin = new System.Windows.Forms.Padding(1);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 3;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(433, 229);
            this.tableLayoutPanel5.TabIndex = 11;
            // 
            // labelWrkFeedrate
            // 
            this.labelWrkFeedrate.AutoSize = true;
            this.labelWrkFeedrate.Location = new System.Drawing.Point(3, 0);
            this.labelWrkFeedrate.Name = "labelWrkFeedrate";
            this.labelWrkFeedrate.Size = new System.Drawing.Size(40, 13);
            this.labelWrkFeedrate.TabIndex = 0;
            this.labelWrkFeedrate.Text = "Текст:";
            // 
            // textBox_StrLine
            // 
            this.textBox_StrLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_StrLine.Location = new System.Drawing.Point(3, 18);
            this.textBox_StrLine.Name = "textBox_StrLine";
            this.textBox_StrLine.Size = new System.Drawing.Size(427, 79);
            this.textBox_StrLine.TabIndex = 8;
            this.textBox_StrLine.Text = "";
            this.textBox_StrLine.Click += new System.EventHandler(this.textBox_StrLine_Click);
            //
            // flowLayoutPanel1
            //
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.panel3);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(438, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(430, 225);
            this.flowLayoutPanel1.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Шрифт";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelStrikeout);
            this.panel2.Controls.Add(this.labelUnderline);
            this.panel2.Controls.Add(this.labelItalic);
            this.panel2.Controls.Add(this.labelBold);
            this.panel2.Controls.Add(this.comboBoxFontSize);
            this.panel2.Controls.Add(this.comboBoxFont);
            this.panel2.Location = new System.Drawing.Point(3, 16);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(424, 30);
            this.panel2.TabIndex = 0;
            // 
            // labelStrikeout
            // 
            this.labelStrikeout.AutoSize = true;
            this.labelStrikeout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Strikeout, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelStrikeout.Location = new System.Drawing.Point(330, 9);
            this.labelStrikeout.Name = "labelStrikeout";
            this.labelStrikeout.Size = new System.Drawing.Size(19, 13);
            this.labelStrikeout.TabIndex = 3;
            this.labelStrikeout.Text = "ab";
            this.labelStrikeout.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelStrikeout.Click += new System.EventHandler(this.labelFont_Click);
            this.labelStrikeout.MouseLeave += new System.EventHandler(this.labelFont_MouseLeave);
            this.labelStrikeout.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelFont_MouseMove);
            // 
            // labelUnderline
            // 
            this.labelUnderline.AutoSize = true;
            this.labelUnderline.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Underline))), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelUnderline.Location = new System.Drawing.Point(309, 9);
            this.labelUnderline.Name = "labelUnderline";
            this.labelUnderline.Size = new System.Drawing.Size(15, 13);
            this.labelUnderline.TabIndex = 3;
            this.labelUnderline.Text = "Ч";
            this.labelUnderline.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelUnderline.Click += new System.EventHandler(this.labelFont_Click);
            this.labelUnderline.MouseLeave += new System.EventHandler(this.labelFont_MouseLeave);
            this.labelUnderline.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelFont_MouseMove);
            // 
            // labelItalic
            // 
            this.labelItalic.AutoSize = true;
            this.labelItalic.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Italic)), System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelItalic.Location = new System.Drawing.Point(289, 9);
            this.labelItalic.Name = "labelItalic";
            this.labelItalic.Size = new System.Drawing.Size(14, 13);
            this.labelItalic.TabIndex = 3;
            this.labelItalic.Text = "К";
            this.labelItalic.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelItalic.Click += new System.EventHandler(this.labelFont_Click);
            this.labelItalic.MouseLeave += new System.EventHandler(this.labelFont_MouseLeave);
            this.labelItalic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelFont_MouseMove);
            // 
            // labelBold
            // 
            this.labelBold.AutoSize = true;
            this.labelBold.BackColor = System.Drawing.SystemColors.Control;
            this.labelBold.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelBold.Location = new System.Drawing.Point(262, 9);
            this.labelBold.Name = "labelBold";
            this.labelBold.Size = new System.Drawing.Size(19, 13);
            this.labelBold.TabIndex = 3;
            this.labelBold.Text = "Ж";
            this.labelBold.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelBold.Click += new System.EventHandler(this.labelFont_Click);
            this.labelBold.MouseLeave += new System.EventHandler(this.labelFont_MouseLeave);
            this.labelBold.MouseMove += new System.Windows.Forms.MouseEventHandler(this.labelFont_MouseMove);
            // 
            // comboBoxFontSize
            // 
            this.comboBoxFontSize.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxFontSize.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxFontSize.DisplayMember = "Size";
            this.comboBoxFontSize.FormatString = "N2";
            this.comboBoxFontSize.FormattingEnabled = true;
            this.comboBoxFontSize.Items.AddRange(new object[] {
            "8",
            "9",
            "10",
            "11",
            "12",
            "14",
            "16",
            "18",
            "20",
            "22",
            "24",
            "26",
            "28",
            "36",
            "48",
            "72"});
            this.comboBoxFontSize.Location = new System.Drawing.Point(200, 6);
            this.comboBoxFontSize.Name = "comboBoxFontSize";
            this.comboBoxFontSize.Size = new System.Drawing.Size(53, 21);
            this.comboBoxFontSize.TabIndex = 2;
            this.comboBoxFontSize.Text = "14";
            this.comboBoxFontSize.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
            this.comboBoxFontSize.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxFontSize_KeyPress);
            this.comboBoxFontSize.KeyUp += new System.Windows.Forms.KeyEventHandler(this.comboBoxFontSize_KeyUp);
            // 
            // comboBoxFont
            // 
            this.comboBoxFont.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxFont.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.comboBoxFont.DisplayMember = "Name";
            this.comboBoxFont.FormattingEnabled = true;
            this.comboBoxFont.Location = new System.Drawing.Point(0, 6);
            this.comboBoxFont.MaxDropDownItems = 10;
            this.comboBoxFont.Name = "comboBoxFont";
            this.comboBoxFont.Size = new System.Drawing.Size(190, 21);
            this.comboBoxFont.TabIndex = 2;
            this.comboBoxFont.Text = "Arial";
            this.comboBoxFont.SelectedIndexChanged += new System.EventHandler(this.comboBoxFont_SelectedIndexChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.propertyGrid_Params);
            this.panel3.Location = new System.Drawing.Point(3, 52);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(424, 186);
            this.panel3.TabIndex = 1;
            // 
            // propertyGrid_Params
            // 
            this.propertyGrid_Params.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid_Params.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid_Params.Margin = new System.Windows.Forms.Padding(2);
            this.propertyGrid_Params.Name = "propertyGrid_Params";
            this.propertyGrid_Params.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.propertyGrid_Params.Size = new System.Drawing.Size(424, 186);
            this.propertyGrid_Params.TabIndex = 13;
            this.propertyGrid_Params.ToolbarVisible = false;
            //
            // FontToGcodeForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1203, 664);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FontToGcodeForm";
            this.Text = "АксиОМА Контрол - Текст в G-код";
            this.ResizeEnd += new System.EventHandler(this.OnResizeEnd);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.RichTextBox richTextBox_Gcode;
        /// <summary>
        /// The toolpath bitmap shown here is drawn at five times scale; its scroll and wheel events
        /// keep the rulers in path units.
        /// </summary>
        private MeltaLix.TextImageBox.TextImageBox panel_Gcode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.FontDialog selectFontDialog;
        private System.Windows.Forms.ToolStripButton toolStripButton3_DrawText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripButton toolStripButton4_CreateGCode;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripButton toolStripButton5_Clear;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private MeltaLix.TextImageBox.TextImageBox panelText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripButton_Save;
        private System.Windows.Forms.SaveFileDialog partProg_SaveFileDialog;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelWrkFeedrate;
        private Lyquidity.UtilityLibrary.Controls.RulerControl rulerControl_V;
        private Lyquidity.UtilityLibrary.Controls.RulerControl rulerControl_H;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButton1_TextBox;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// The source text: its per-character fonts are read back through its selection when
        /// outlines are built, so layout follows whatever fonts the user applied.
        /// </summary>
        private System.Windows.Forms.RichTextBox textBox_StrLine;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PropertyGrid propertyGrid_Params;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxFontSize;
        private System.Windows.Forms.ComboBox comboBoxFont;
        private System.Windows.Forms.Label labelItalic;
        private System.Windows.Forms.Label labelBold;
        private System.Windows.Forms.Label labelUnderline;
        private System.Windows.Forms.Label labelStrikeout;
    }
}
