/*
 * Lets the user fill in the parameters of a cycle defined in an XML file, and builds a program
 * block from the values. InitControl loads the definition from the cycles_config folder into a
 * list of CycleParam objects, then fills a grid with one row per parameter, tagging each row with
 * its CycleParam. Selecting a row shows that parameter's picture and description, and each edited
 * value is checked against the parameter's rules. GetCycleBlock then puts the grid values, in row
 * order, into the cycle's syntax string.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DravoTra
{
    public partial class ParamProgramControl : BaseUserControl
    {
        public ParamProgramControl()
        {
            InitializeComponent();
        }

        //------------ Public methods -------------
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);

            baseControlPanel1.InitControl(server, activate);

            _ChildControls.Clear();
            _ChildControls.Add(baseControlPanel1);

            UpdateLayout();

            // Loading has to come before FillData, which reads the description and parameter list
            // that LoadCycleXml sets. If the file is missing, FillData uses whatever was loaded
            // before; on the first call that is an empty grid and a null header.
            LoadCycleXml("DrillOne.xml");
            FillData();

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Кадр цикла: CycleSyntax, где {0}, {1}... - значения параметров в порядке таблицы.
        /// null, если введённое значение не принято.
        /// </summary>
        public string GetCycleBlock()
        {
            // EndEdit commits the cell being edited and runs CellValidating on it, so a rejected
            // value makes this return false instead of producing a block.
            if (!cycleParamsDataGridView.EndEdit())
                return null;
            object[] values = new object[cycleParamsDataGridView.Rows.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = cycleParamsDataGridView[valueColumn.Index, i].Value;
            // For example, the syntax "X{0} Z{1}" with grid values "10" and "5" gives "X10 Z5". A
            // placeholder index at or beyond the row count makes string.Format throw
            // FormatException.
            return string.Format(cycleSyntax, values);
        }

        public override void DestroyControl()
        {
            baseControlPanel1.DestroyControl();
            base.DestroyControl();
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            baseControlPanel1.UpdateInterfaceSettings(interfaceSettings);

            // This height must be computed before UpdateLayout below, because UpdateLayout sizes
            // the description strip from it.
            _descriptionHeight = TerminalUtilities.GetTextHeightForNumberLines(interfaceSettings.PropertyGridFont, interfaceSettings.PropertyGridDescriptionLines);

            cycleParamsDataGridView.Font = interfaceSettings.PropertyGridFont;
            cycleParamsDataGridView.ForeColor = interfaceSettings.ControlForeColor;
            cycleParamsDataGridView.DefaultCellStyle.BackColor = interfaceSettings.ControlBackColor;
            cycleParamsDataGridView.DefaultCellStyle.ForeColor = interfaceSettings.ControlForeColor;
            cycleParamsDataGridView.BackgroundColor = interfaceSettings.ControlBackColor;
            cycleParamsDataGridView.DefaultCellStyle.SelectionBackColor = interfaceSettings.SelectionBackColor;
            cycleParamsDataGridView.DefaultCellStyle.SelectionForeColor = interfaceSettings.SelectionForeColor;
            cycleParamsDataGridView.ColumnHeadersDefaultCellStyle.BackColor = interfaceSettings.HeaderBackColor;
            cycleParamsDataGridView.ColumnHeadersDefaultCellStyle.ForeColor = interfaceSettings.HeaderForeColor;

            descriptionLabel.BackColor = interfaceSettings.ControlBackColor;
            descriptionLabel.Font = interfaceSettings.PropertyGridFont;
            descriptionLabel.ForeColor = interfaceSettings.ControlForeColor;

            cycleExampleImageBox.BackColor = interfaceSettings.ControlBackColor;
            cycleExampleImageBox.Font = interfaceSettings.PropertyGridFont;
            cycleExampleImageBox.ForeColor = interfaceSettings.ControlForeColor;

            UpdateLayout();
        }

        //------------- Private methods --------------
        private void UpdateLayout()
        {
            // Worked layout for a 390x293 panel with header height 20 and _descriptionHeight 40:
            // the label top is 293-40-2=251 and its width is 388. The picture and the grid each
            // start at top 21, are 193 wide and 229 high. The grid's left edge is 196.
            int headerHeight = baseControlPanel1.HeaderHeight;

            int currHeight = baseControlPanel1.Height;
            int currWidth = baseControlPanel1.Width;

            descriptionLabel.Top = currHeight - _descriptionHeight - 2;
            descriptionLabel.Left = 1;
            descriptionLabel.Width = currWidth - 2;
            descriptionLabel.Height = _descriptionHeight;

            cycleExampleImageBox.Top = headerHeight + 1;
            cycleExampleImageBox.Left = 1;
            cycleExampleImageBox.Width = currWidth / 2 - 2;
            cycleExampleImageBox.Height = descriptionLabel.Top - cycleExampleImageBox.Top - 1;

            cycleParamsDataGridView.Top = headerHeight + 1;
            cycleParamsDataGridView.Left = currWidth / 2 + 1;
            cycleParamsDataGridView.Width = currWidth / 2 - 2;
            cycleParamsDataGridView.Height = descriptionLabel.Top - cycleParamsDataGridView.Top - 1;

            // Truncation makes the column widths for a 193-pixel grid 57, 96 and 38, which sum to
            // 191, so the columns never overflow the grid's width.
            paramNameColumn.Width = (int)(cycleParamsDataGridView.Width * 0.3);
            valueColumn.Width = (int)(cycleParamsDataGridView.Width * 0.5);
            unitColumn.Width = (int)(cycleParamsDataGridView.Width * 0.2);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLayout();
        }

        /// <summary>
        /// Holds one parameter read from a CycleParam XML element. The existence flags record
        /// whether a bound was given, so that a missing bound is never compared as 0.
        /// </summary>
        public class CycleParam
        {
            //Name
            //Unit
            //Type            
            //Description
            //DescriptionImage
            //MinValue
            //MaxValue
            //AllowEmpty
            //DefaultValue

            private string paramName;
            private string paramUnit;
            private string paramDescriptionImage;
            private string paramDescription;
            private string paramType;
            private double minValue;
            private double maxValue;
            private bool minValueExist;
            private bool maxValueExist;
            private bool canBeEmpty;
            private string defaultValue;

            public string Name { get { return paramName; } }
            public string Unit { get { return paramUnit; } }
            public string Type { get { return paramType; } }
            public string Description { get { return paramDescription; } }
            public string DescriptionImage { get { return paramDescriptionImage; } }
            public bool MinValueExist { get { return minValueExist; } }
            public bool MaxValueExist { get { return maxValueExist; } }
            public double MinValue { get { return minValue; } }
            public double MaxValue { get { return maxValue; } }
            public bool AllowEmpty { get { return canBeEmpty; } }
            public string DefaultValue { get { return defaultValue; } }

            public CycleParam(XmlNode node)
            {
                minValueExist = false;
                maxValueExist = false;
                canBeEmpty = false;

                paramName = node.Attributes["name"].InnerText;

                foreach (XmlNode xmlNode in node.ChildNodes)
                {
                    switch (xmlNode.Name)
                    {
                        case "Description":
                            paramDescription = xmlNode.InnerText;
                            break;
                        case "Unit":
                            paramUnit = xmlNode.InnerText;
                            break;
                        case "Type":
                            paramType = xmlNode.InnerText;
                            break;
                        case "Picture":
                            paramDescriptionImage = xmlNode.InnerText;
                            break;
                        case "MinValue":
                            minValueExist = true;
                            minValue = Convert.ToDouble(xmlNode.InnerText);
                            break;
                        case "MaxValue":
                            maxValueExist = true;
                            maxValue = Convert.ToDouble(xmlNode.InnerText);
                            break;
                        case "AllowEmpty":
                            canBeEmpty = Convert.ToBoolean(xmlNode.InnerText);
                            break;
                        case "DefaultValue":
                            defaultValue = xmlNode.InnerText;
                            break;
                    }
                }
            }

            /// <summary>
            /// Both bounds are inclusive. With MinValue 0 and MaxValue 100, 100 passes and 100.1
            /// fails, while a parameter with neither bound accepts any number.
            /// </summary>
            public bool CheckIfValueInRange(double value)
            {
                if (minValueExist == true && value < minValue)
                    return false;

                if (maxValueExist == true && value > maxValue)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// The path is relative to the working directory. The XmlResolver is set to null so that no
        /// external resources named in the file are fetched while loading.
        /// </summary>
        private void LoadCycleXml(string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            if (!File.Exists(@".\cycles_config\" + name))
                return;

            doc.Load(@".\cycles_config\" + name);
            // The list is cleared only after Load succeeds, so a malformed file throws with the
            // previous parameters still intact. Description and syntax are not reset, so a file
            // without them keeps the earlier values.
            cycleParams.Clear();

            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                switch (node.Name)
                {
                    case "Description":
                        cycleDescription = node.InnerText;
                        break;
                    case "CycleParams":
                        // Only CycleParam children become parameters, and they keep their file
                        // order, which is the order of the {n} placeholders in CycleSyntax.
                        foreach (XmlNode childNode in node)
                        {
                            if (childNode.Name == "CycleParam")
                                cycleParams.Add(new CycleParam(childNode));
                        }
                        break;
                    case "CycleSyntax":
                        cycleSyntax = node.InnerText;
                        break;
                }
            }
        }

        private void FillParamsGrid()
        {
            cycleParamsDataGridView.Rows.Clear();
            foreach (CycleParam cycleParam in cycleParams)
            {
                // The value cell starts as the parameter's DefaultValue, which is empty when the
                // file gives none. The Tag lets the event handlers find the CycleParam behind each
                // row.
                int index = cycleParamsDataGridView.Rows.Add(new object[] { cycleParam.Name, cycleParam.DefaultValue, cycleParam.Unit });
                cycleParamsDataGridView.Rows[index].Tag = cycleParam;
            }

            // Selecting the first row raises SelectionChanged, so the picture and description show
            // the first parameter right away.
            if (cycleParamsDataGridView.Rows.Count > 0)
                cycleParamsDataGridView.Rows[0].Selected = true;
        }

        private void FillData()
        {
            baseControlPanel1.HeaderText = cycleDescription;

            FillParamsGrid();
        }

        private string cycleDescription;
        private string cycleSyntax;
        private List<CycleParam> cycleParams = new List<CycleParam>();

        /// <summary>
        /// This starting height is used until UpdateInterfaceSettings computes the real one from
        /// the font and line count.
        /// </summary>
        private int _descriptionHeight = 3;

        private void cycleParamsDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // MultiSelect is off, so this skips only the moment when no row is selected.
            if (cycleParamsDataGridView.SelectedRows.Count != 1)
                return;

            CycleParam cycleParam = cycleParamsDataGridView.SelectedRows[0].Tag as CycleParam;

            // A parameter without a picture leaves the previous image in place.
            if (!string.IsNullOrEmpty(cycleParam.DescriptionImage))
                cycleExampleImageBox.Load(@".\cycles_config\" + cycleParam.DescriptionImage);

            descriptionLabel.Text = "Параметр " + cycleParam.Name + ":\n" + cycleParam.Description;
        }

        private void cycleParamsDataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Значение параметра - число (с точкой, как в УП) в его диапазоне; пустое - если разрешено
            CycleParam cycleParam = cycleParamsDataGridView.Rows[e.RowIndex].Tag as CycleParam;
            // Only the value column is checked. The number is parsed with the invariant culture,
            // so "2.5" is accepted and "2,5" is rejected, and the result must also pass the range
            // check.
            string text = e.FormattedValue.ToString();
            double value;
            if (e.ColumnIndex != valueColumn.Index || (text.Length == 0 && cycleParam.AllowEmpty) ||
                (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) && cycleParam.CheckIfValueInRange(value)))
                return;
            // Cancelling keeps the cell in edit mode with the rejected text, so the user must
            // correct it before leaving the cell.
            e.Cancel = true;
            PCNCMessageBox.Show("Недопустимое значение параметра " + cycleParam.Name + ": \"" + text + "\"");
        }

        private void cycleParamsDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {

        }

    }
}
