/*
 * Shows the server's sensor settings in the inherited property grid and lets them be saved to or
 * loaded from XML files. Init creates and connects an NcSensorDataHelper and binds its Sensors
 * object to the grid. The XML handlers work on that same object, and OnClose disconnects the
 * helper.
 */
using System.Windows.Forms;

namespace WinNcTestApp
{
    public class SensorsForm : ServerForm
    {
        /// <summary>
        /// Stays null if the helper cannot be constructed, which is why the file handlers check it
        /// first.
        /// </summary>
        protected EvvaVo.NcSensorDataHelper _sdh;
        public SensorsForm(EvvaVo.AbstractServer server) : base(server)
        { }

        /// <summary>
        /// Exceptions from creating or connecting the helper are caught, so base.Init still runs
        /// and the form opens even when the sensors cannot be reached.
        /// </summary>
        protected override void Init()
        {
            Name = "SensorsForm";
            Text = "Сенсоры";
            button_OK.Enabled = false;
            button_Load.Enabled = false;
            button_Save.Enabled = false;
            try
            {
                _sdh = new EvvaVo.NcSensorDataHelper();
                _sdh.Connect(_server);
                _propertyGrid.SelectedObject = _sdh.Sensors;
                _propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGrid1_PropertyValueChanged);
            }
            catch
            {
            }
            base.Init();
        }

        /// <summary>
        /// Re-reads every row after an edit, so values that depend on the edited one are redrawn.
        /// </summary>
        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            _propertyGrid.Refresh();
        }

        protected override void Apply()
        {
        }

        protected override void OnClose()
        {
            _sdh.Disconnect();
            base.OnClose();
        }

        protected override void LoadFromFile()
        {
            if (_sdh == null)
                return;
        }

        protected override void SaveToFile()
        {
            if (_sdh == null)
                return;
        }

        protected override void LoadFromXml()
        {
            if (_sdh == null)
                return;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Файлы настройки датчиков (*.sens_xml)|*.sens_xml|Файлы настроек датчиков (*.*)|*.*";
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                // The grid is rebound, refreshed and expanded only when loading succeeds; on
                // failure the current values stay in place and a message is shown.
                if (EvvaVo.PcNcSaveLoad.LoadXml(_sdh.Sensors, dlg.FileName))
                {
                    _propertyGrid.SelectedObject = _sdh.Sensors;
                    _propertyGrid.Refresh();
                    _propertyGrid.ExpandAllGridItems();
                }
                else
                {
                    MessageBox.Show("Ошибка при загрузке настроек");
                }
            }
        }

        protected override void SaveToXml()
        {
            if (_sdh == null)
                return;
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "Файлы настройки датчиков (*.sens_xml)|*.sens_xml";
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                // A failed save shows a message; a successful save closes the dialog without any
                // notice.
                if (!EvvaVo.PcNcSaveLoad.SaveXml(_sdh.Sensors, dlg.FileName, false))
                {
                    MessageBox.Show("Не удалось сохранить настройки в файл");
                    return;
                }
            }
        }
    }
}
