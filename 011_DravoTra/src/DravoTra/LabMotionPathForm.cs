using System.Collections.Generic;
using System.Windows.Forms;
using static EvvaVo.KgNcMeasure;

namespace DravoTra
{
    /// <summary>
    /// Форма с объектом управления "LabMotionPathControl"
    /// </summary>
    public partial class LabMotionPathForm : Form
    {
        public LabMotionPathForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window title keeps its designer value here and in the file overload; only the
        /// control's content changes.
        /// </summary>
        public virtual void ShowPoints(List<CircleXyPoint> xyPointsList)
        {
            this.labMotionPathControl1.ShowPoints(xyPointsList);
        }

        /// <summary>
        /// Перегрузка для отрисовки по точкам из файла
        /// </summary>
        public virtual void ShowPoints(string filename)
        {
            this.labMotionPathControl1.LoadList(filename);
        }
    }
}
