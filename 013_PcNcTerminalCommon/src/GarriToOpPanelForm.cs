using System.Drawing;
using System.Windows.Forms;
using BrameLia;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Окно виртуальной панели оператора станка. Размер окна подстраивается под виджет панели;
    /// при Draggable окно перетаскивается мышью за фон панели.
    /// </summary>
    public class GarriToOpPanelForm : Form
    {
        private GarriToOpPanelControl _OperationPanelControl;
        private Point _DragStart;
        private bool _Dragging;

        public GarriToOpPanelForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // Manual placement, so the caller must set Location.
            StartPosition = FormStartPosition.Manual;
            // GrowAndShrink makes the window follow the panel widget's size in both directions.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Text = "Панель оператора";
        }

        /// <summary>
        /// Окно можно перетаскивать мышью за фон панели
        /// </summary>
        public bool Draggable { get; set; }

        /// <summary>
        /// Виджет панели оператора, показываемый в окне
        /// </summary>
        public GarriToOpPanelControl OperationPanelControl
        {
            get { return _OperationPanelControl; }
            set
            {
                if (_OperationPanelControl != null)
                {
                    // Detach from the old widget, so it no longer drags this window after being
                    // replaced.
                    _OperationPanelControl.MouseDown -= Panel_MouseDown;
                    _OperationPanelControl.MouseMove -= Panel_MouseMove;
                    _OperationPanelControl.MouseUp -= Panel_MouseUp;
                    Controls.Remove(_OperationPanelControl);
                }
                _OperationPanelControl = value;
                if (_OperationPanelControl != null)
                {
                    // At the origin, AutoSize wraps the window exactly around the widget.
                    _OperationPanelControl.Location = new Point(0, 0);
                    _OperationPanelControl.MouseDown += Panel_MouseDown;
                    _OperationPanelControl.MouseMove += Panel_MouseMove;
                    _OperationPanelControl.MouseUp += Panel_MouseUp;
                    Controls.Add(_OperationPanelControl);
                }
            }
        }

        private void Panel_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button starts a drag, and only when Draggable is set.
            _Dragging = Draggable && e.Button == MouseButtons.Left;
            _DragStart = e.Location;
        }

        private void Panel_MouseMove(object sender, MouseEventArgs e)
        {
            if (_Dragging)
                Location = new Point(Left + e.X - _DragStart.X, Top + e.Y - _DragStart.Y);
        }

        private void Panel_MouseUp(object sender, MouseEventArgs e)
        {
            _Dragging = false;
        }
    }
}
