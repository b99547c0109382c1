/*
 * Edits a channel's kinematic settings in a property grid and exchanges them with the machine
 * kernel, binary files and XML files. Init builds a KinematicSettingsContainer over the server,
 * fills it from the kernel or with defaults, and binds its SettingsHolder to the grid. Apply sends
 * the holder back to the kernel. Each file load rebinds the grid and expands it again. Every later
 * handler works on the shared _ksc and does nothing if Init left it null.
 */
using System.Windows.Forms;
using EvvaVo;
using BrameLia;

namespace WinNcTestApp
{
    public class KinParamForm : ServerForm
    {
        protected KinematicSettingsContainer _ksc;

        public KinParamForm(AbstractServer server)
            : base(server)
        {
        }

        protected override void Init()
        {
            this.Name = "KinParamForm";
            this.Text = "Параметры кинематики";

            try
            {
                // If reading from the kernel fails, defaults are used. Any exception leaves _ksc
                // possibly null, which is why the file handlers and Apply test it.
                _ksc = new KinematicSettingsContainer(_server);
                if (!_ksc.LoadFromKernel())
                {
                    _ksc.Reset();
                }

                // The grid edits SettingsHolder rather than the container itself, and expanding
                // every item exposes nested settings without manual clicks.
                _propertyGrid.SelectedObject = _ksc.SettingsHolder;
                _propertyGrid.ExpandAllGridItems();

                // This is reached only when every step above succeeded. OnClose still unsubscribes
                // in either case, and removing a handler that was never added has no effect.
                _propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(propertyGrid1_PropertyValueChanged);
            }
            catch
            {
            }
            // This runs whether or not the try block threw, so the form still opens with an empty
            // grid when the settings cannot be built.
            base.Init();
        }

        void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Only a change to a ChannelKinematics property refreshes the grid. Edits of any other
            // type keep the current layout.
            if (e.ChangedItem.PropertyDescriptor.PropertyType != typeof(ChannelKinematics))
            {
                return;
            }

            // Picking the same kinematics value again changes nothing, so the refresh and
            // re-expansion are skipped.
            if ((ChannelKinematics)e.OldValue == (ChannelKinematics)e.ChangedItem.Value)
            {
                return;
            }

            // Refresh rereads the property set and collapses items, so expanding again afterwards
            // restores the fully opened view.
            _propertyGrid.Refresh();
            _propertyGrid.ExpandAllGridItems();
        }

        protected override void Apply()
        {
            // A missing container and a failed send give the same error message, and the success
            // box is shown only when SendToKernel returns true.
            if(_ksc == null || !_ksc.SendToKernel())
            {
                MessageBox.Show("Не удалось отправить настройки на станок", 
                    "Настройки кинематики", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show(this, "Настройки кинематики успешно загружены в станок.",
                "Настройки кинематики", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected override void OnClose()
        {
            _propertyGrid.PropertyValueChanged -= propertyGrid1_PropertyValueChanged;
            base.OnClose();
        }

        protected override void LoadFromFile()
        {
            if (_ksc == null)
            {
                return;
            }
            using (OpenFileDialog fd = new OpenFileDialog())
            {
                fd.Filter = "Файлы настроек кинематики (*.knm_bin)|*.knm_bin|Файлы настроек кинематики (*.*)|*.*";
                if (fd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // After a successful Load, setting SelectedObject again makes the grid read the
                // holder's new contents before it refreshes and expands.
                if (_ksc.Load(fd.FileName))
                {
                    _propertyGrid.SelectedObject = _ksc.SettingsHolder;
                    _propertyGrid.Refresh();
                    _propertyGrid.ExpandAllGridItems();
                }
                else
                {
                    MessageBox.Show("Ошибка при загрузке настроек");
                }
            }
        }

        protected override void SaveToFile()
        {
            if (_ksc == null)
            {
                return;
            }
            using (SaveFileDialog fd = new SaveFileDialog())
            {
                fd.Filter = "Файлы настроек кинематики (*.knm_bin)|*.knm_bin";
                if (fd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                if (!_ksc.SaveAs(fd.FileName))
                {
                    MessageBox.Show("Не удалось сохранить настройки в файл");
                }
            }
        }

        protected override void LoadFromXml()
        {
            if (_ksc == null)
            {
                return;
            }

            using (OpenFileDialog fd = new OpenFileDialog())
            {
                fd.Filter = "Файлы настроек кинематики (*.knm_xml)|*.knm_xml|Файлы настроек кинематики (*.*)|*.*";
                if (fd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                // The XML is read into the existing SettingsHolder, and the grid is then rebound
                // exactly as after a binary load.
                if (PcNcSaveLoad.LoadXml(_ksc.SettingsHolder, fd.FileName))
                {
                    _propertyGrid.SelectedObject = _ksc.SettingsHolder;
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
            if (_ksc == null)
            {
                return;
            }

            using (SaveFileDialog fd = new SaveFileDialog())
            {
                fd.Filter = "Файлы настроек кинематики (*.knm_xml)|*.knm_xml";
                if (fd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                if (!PcNcSaveLoad.SaveXml(_ksc.SettingsHolder, fd.FileName, false))
                {
                    MessageBox.Show("Не удалось сохранить настройки в файл");
                }
            }
        }
    }
}
