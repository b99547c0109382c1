using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Станочные панели сервера: по клавише на каждый вид панели. Зарегистрированная панель
    /// доступна, активная подсвечена; нажатие на клавишу делает панель этого вида активной.
    /// </summary>
    public class LabPanelsControl : AbstractBaseControlLab
    {
        protected LabPanelTail _tail;

        public LabPanelsControl()
        {
            _tail = new LabPanelTail();
            _tail.Dock = DockStyle.Fill;
            _tail.MouseDown += new MouseEventHandler(_tail_MouseDown);
            Controls.Add(_tail);
            UpdatePanels();
        }

        protected override ErrorCodes InternalInitControl()
        {
            if (_Server != null && _Server.PanelHandler != null)
                _Server.PanelHandler.ActiveOpKeyPanelChanged += PanelHandler_ActiveOpKeyPanelChanged;
            UpdatePanels();
            return ErrorCodes.NoError;
        }

        protected override void InternalDestroyControl()
        {
            if (_Server != null && _Server.PanelHandler != null)
                _Server.PanelHandler.ActiveOpKeyPanelChanged -= PanelHandler_ActiveOpKeyPanelChanged;
        }

        private void PanelHandler_ActiveOpKeyPanelChanged(object sender, ChangeOpPanelEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DlgVoid(UpdatePanels));
                return;
            }
            UpdatePanels();
        }

        /// <summary>
        /// Key i stands for NcPanelKind i.
        /// </summary>
        protected void UpdatePanels()
        {
            AbstractPanelHandler handler = (_Server == null) ? null : _Server.PanelHandler;
            IOpPanel active = (handler == null) ? null : handler.ActiveOpPanel;
            for (int i = 0; i < _tail.GetCount(); i++)
            {
                LabImageTextControl key = _tail.GetControl(i);
                key.ClearData();
                if (!Enum.IsDefined(typeof(NcPanelKind), (NcPanelKind)i))
                    continue;
                NcPanelKind kind = (NcPanelKind)i;
                IOpPanel panel = (handler == null) ? null : handler.GetOpPanel(kind);
                key.KeyText = kind.ToString();
                key.StatusText = i.ToString();
                key.KeyEnabled = panel != null;
                key.BackColor = (panel != null && panel == active) ? Color.LightGreen : SystemColors.Control;
            }
        }

        private void _tail_MouseDown(object sender, MouseEventArgs e)
        {
            LabImageTextControl key = _tail.GetChildAtPoint(e.Location) as LabImageTextControl;
            if (key == null || _Server == null || _Server.PanelHandler == null)
                return;
            int index = _tail.GetIndex(key);
            if (!Enum.IsDefined(typeof(NcPanelKind), (NcPanelKind)index))
                return;
            IOpPanel panel = _Server.PanelHandler.GetOpPanel((NcPanelKind)index);
            if (panel != null)
                _Server.PanelHandler.ActivateOpPanel(panel);
            UpdatePanels();
        }
    }
}
