/*
 * Shows the controller's operating-time counters in a property grid, through an
 * OutNcHoursDataHolder wrapped around a cached OutNcHoursData. OnInitControl binds an empty
 * record, UpdateValues fetches fresh counters from NcFunctions when connected and rebinds them,
 * and ResetHoursData asks the server to reset the counters. AttachServer only sets Server.
 */
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Представления всех наработок в СУ в виде предела свойств
    /// </summary>
    public class HoursControl : BasePropControl
    {
        // Кэшированная структура обмена с сервером для информации о наработках
        protected EvvaVo.OutNcHoursData _hours;
        
        public HoursControl() : base()
        {
            labelHeader1.Text = "Информация о времени активности объектов системы";
        }

        protected override EvvaVo.ErrorCodes OnInitControl()
        {
            base.OnInitControl();
            // Starts with a blank record, so the grid has an object to show before the first
            // UpdateValues call.
            _hours = new EvvaVo.OutNcHoursData();
            EvvaVo.OutNcHoursDataHolder hoursHolder =
                new EvvaVo.OutNcHoursDataHolder(_hours);
            this.propertyGrid1.SelectedObject = hoursHolder;
            return ErrorCodes.NoError;
        }

        public void UpdateValues()
        {
            AbstractServer server = this.Server;
            if (server == null || server.NcFunctions == null ||
                server.ConnectState != ConnectStates.Connected)
            {
                return;
            }
            // _hours is an out argument, so it is replaced even when the call reports an error;
            // the grid is rebound only on success.
            if (server.NcFunctions.GetNcHours(out _hours) != ErrorCodes.NoError)
            {
                return;
            }
            EvvaVo.OutNcHoursDataHolder hoursHolder =
                new EvvaVo.OutNcHoursDataHolder(_hours);
            this.propertyGrid1.SelectedObject = hoursHolder;
            // Refresh and ExpandAllGridItems display the new values with every category open.
            this.propertyGrid1.Refresh();
            this.propertyGrid1.ExpandAllGridItems();
        }

        public void AttachServer(AbstractServer server)
        {
            this.Server = server;
        }

        #region "events"
        public void ResetHoursData()
        {
            AbstractServer server = this.Server;
            if (server == null || server.NcFunctions == null ||
                server.ConnectState != ConnectStates.Connected)
            {
                return;
            }
            // The grid is rebound to the cached _hours without fetching them again, so it keeps
            // showing the last fetched values until UpdateValues runs.
            server.NcFunctions.ResetNcHours();
            EvvaVo.OutNcHoursDataHolder hoursHolder =
                new EvvaVo.OutNcHoursDataHolder(_hours);
            this.propertyGrid1.SelectedObject = hoursHolder;
            this.propertyGrid1.Refresh();
            this.propertyGrid1.ExpandAllGridItems();
        }
        #endregion
    }
}
