using System.Collections.Generic;
using System.Windows.Forms;
using static EvvaVo.KgNcMeasure;
using EvvaVo;

namespace DravoTra
{
    /// <summary>
    /// Форма с объектом управления "LabCircleDiagControl"
    /// </summary>
    public partial class CircleDiagForm : Form
    {
        /// <summary>
        /// Initialized before the constructor body runs, so InitializeComponent can use it as the
        /// title; the methods below append suffixes to it.
        /// </summary>
        protected string const_title_text = "Круговая диаграмма";

        public CircleDiagForm()
        {
            InitializeComponent();
        }

        public string ConstTitleText 
        {
            get
            {
                return const_title_text;
            }
        }

        public virtual void ShowPoints(List<CircleXyPoint> xyPointsList, double radius_mm)
        {
            this.Text = const_title_text + ", внешние данные";

            this.labCircleDiagControl1.ShowPoints("", xyPointsList, radius_mm);
        }

        public virtual ErrorCodes ReadCircleDiagData(string fullFileName)
        {
            // The title is set before reading, so it names the file even when the read returns an
            // error.
            this.Text = const_title_text + ", " + fullFileName;

            return this.labCircleDiagControl1.ReadCircleDiagData(fullFileName);
        }

        public virtual ErrorCodes WriteCircleDiagData(string fullFileName)
        {
            return this.labCircleDiagControl1.WriteCircleDiagData(fullFileName);
        }
    }
}
