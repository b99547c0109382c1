/*
 * Shows the server's sensor data in a property grid so it can be viewed and edited, saved to and
 * loaded from XML, and refreshed. Initialization creates the data helper and connects it to the
 * server, so the XML and update methods rely on it having run first.
 */
using EvvaVo;
using System.Windows.Forms;

namespace DravoTra
{
    public class SensorsControl : BasePropControl
    {
        protected NcSensorDataHelper _sdh;

        public SensorsControl()
        {
            this.labelHeader1.Text = "Датчики";
        }
        /// <summary>
        /// Stops if base initialization fails, which leaves _sdh null.
        /// </summary>
        protected override ErrorCodes OnInitControl()
        {
            ErrorCodes rc = base.OnInitControl();
            if (rc != ErrorCodes.NoError)
                return rc;
            _sdh = new NcSensorDataHelper();
            _sdh.Connect(this.Server);
            propertyGrid1.SelectedObject = _sdh.Sensors;
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Needs OnInitControl to have run, since _sdh is created only there.
        /// </summary>
        public void LoadFromXml(string FileName)
        {
            if (PcNcSaveLoad.LoadXml(_sdh.Sensors, FileName))
            {
                // Rebinds and refreshes so the grid shows the values read from the file.
                propertyGrid1.SelectedObject = _sdh.Sensors;
                this.propertyGrid1.Refresh();
            }
            else
                System.Windows.Forms.MessageBox.Show("Ошибка при загрузке из xml");
        }
        public void SaveToXml(string FileName)
        {
            if (!PcNcSaveLoad.SaveXml(_sdh.Sensors, FileName, false))
                System.Windows.Forms.MessageBox.Show("Не удалось сохранить в xml");
        }
        /// <summary>
        /// Does nothing before initialization. Values are updated on the calling thread, but the
        /// grid refresh runs on the UI thread, queued with BeginInvoke when called from another
        /// thread.
        /// </summary>
        public void UpdateValues()
        {
            if (_sdh != null)
            {
                _sdh.UpdateValues();
                DlgVoid d = delegate()
                {
                    propertyGrid1.Refresh();
                };
                if (this.InvokeRequired)
                    this.BeginInvoke(d);
                else
                    d();
            }
        }
    }
}
