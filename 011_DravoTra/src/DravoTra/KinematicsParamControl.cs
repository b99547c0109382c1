/*
 * Shows kinematic settings in a property grid and moves them between the grid, binary or XML files
 * and the server's kernel. LinkToData must run first, because it creates the settings container
 * that every other public method reads; until then each of them returns false or does nothing.
 * File loads and Reset refresh the grid from the container's settings holder and raise the
 * modified notification, but LoadFromKernel only refreshes the grid.
 */
using EvvaVo;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DravoTra
{
    public class KinematicsParamControl : BasePropControl
    {
        public KinematicsParamControl() : base()
        {
            HeaderText = "Параметры кинематики";
        }

        KinematicSettingsContainer _Settings;

        /// <summary>
        /// When the holder is null the grid is left bound to whatever object it showed before.
        /// Otherwise ExpandAllGridItems opens the holder's nested settings fully after the refresh.
        /// </summary>
        private void UpdateGrid()
        {
            if (_Settings.SettingsHolder != null)
            {
                propertyGrid1.SelectedObject = _Settings.SettingsHolder;
                propertyGrid1.Refresh();
                propertyGrid1.ExpandAllGridItems();
            }
        }

        protected override void OnPropertyValueChanged(GridItem changedItem, object oldValue)
        {
            // The grid is re-expanded only for a ChannelKinematics property whose value actually
            // differs from the old one. The base handler runs in every case.
            if (changedItem.PropertyDescriptor.PropertyType == typeof(ChannelKinematics))
            {
                if ((ChannelKinematics)oldValue != (ChannelKinematics)changedItem.Value)
                    propertyGrid1.ExpandAllGridItems();
            }
            base.OnPropertyValueChanged(changedItem, oldValue);
        }

        /// <summary>
        /// Write and Apply do the same thing: each sends the current settings to the kernel and
        /// returns the container's result.
        /// </summary>
        public bool Write()
        {
            if (_Settings == null) return false;
            return _Settings.SendToKernel();
        }

        public bool LoadBinary(string filename)
        {
            if (_Settings == null) return false;
            if (_Settings.Load(filename) == false) return false;
            UpdateGrid();
            OnModifiedChanged();
            return true;
        }

        public bool LoadXml(string filename)
        {
            if (_Settings == null) return false;
            if (!PcNcSaveLoad.LoadXml(this._Settings.SettingsHolder, filename)) return false;
            UpdateGrid();
            OnModifiedChanged();
            return true;
        }
        public bool SaveBinary(string filename)
        {
            if (_Settings == null) return false;
            return _Settings.SaveAs(filename);
        }
        public bool SaveXml(string filename)
        {
            if (_Settings == null) return false;
            return PcNcSaveLoad.SaveXml(_Settings.SettingsHolder, filename);
        }

        public void Reset()
        {
            if (_Settings == null) return;
            _Settings.Reset();
            UpdateGrid();
            OnModifiedChanged();
        }

        public bool LoadFromKernel()
        {
            if (_Settings == null) return false;
            if (_Settings.LoadFromKernel() == false) return false;
            UpdateGrid();
            return true;
        }

        public bool Apply()
        {
            if (_Settings == null) return false;
            return _Settings.SendToKernel();
        }


        public bool LinkToData(AbstractServer server)
        {
            bool ret = true;
            Server = server;
            _Settings = new KinematicSettingsContainer(Server);
            // If the kernel read fails, the container is reset so the grid still has settings to
            // show. The false result tells the caller that these are reset values, not the
            // kernel's.
            if (_Settings.LoadFromKernel() == false)
            {
                _Settings.Reset();
                ret = false;
            }
            UpdateGrid();
            return ret;
        }
    }
}
