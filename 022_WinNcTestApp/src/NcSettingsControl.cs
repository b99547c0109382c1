using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Основные настройки ЧПУ из машинных параметров сервера (простой вид) для просмотра и правки;
    /// UpdateNcInfo перерисовывает их, когда данные сменились.
    /// </summary>
    public class NcSettingsControl : AbstractBaseControlLab
    {
        protected PropertyGrid _propertyGrid;
        protected NcMachParamHolder _holder = null;

        public NcSettingsControl()
        {
            _propertyGrid = new PropertyGrid();
            _propertyGrid.ToolbarVisible = false;
            _propertyGrid.Dock = DockStyle.Fill;
            Controls.Add(_propertyGrid);
        }

        public void UpdateNcInfo()
        {
            NcMachParamHolder holder = null;
            if (_Server != null && _Server.MachParams != null && _Server.MachParams.AreDataValid)
                holder = _Server.MachParams.DataHolder;

            if (holder == _holder)
            {
                _propertyGrid.Refresh();
                return;
            }

            _holder = holder;
            _propertyGrid.SelectedObject = (holder == null) ? null : new NcMachParamHolderSimple(holder);
        }

        protected override void InternalDestroyControl()
        {
            _holder = null;
            _propertyGrid.SelectedObject = null;
        }
    }
}
