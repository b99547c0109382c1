/*
 * Reads the driver's device list through the server's INcFunctions interface and exposes it as a
 * read-only array for a property grid. Connect must run before Devices holds anything. It rebuilds
 * the array from scratch, with one DrvDeviceProp per driver index, each holding the same server.
 * Disconnect drops the server references.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace EvvaVo
{
    /// <summary>
    /// Помощник для вывода списка устройств в driver.dll
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DrvDeviceHelper
    {
        protected AbstractServer _server = null;

        protected INcFunctions _iNcFunctions = null;

        protected DrvDeviceProp[] _devices = null;

        public DrvDeviceHelper()
        {

        }

        [DisplayName("Устройства в драйвере")]
        [Description("Устройства в драйвере (только чтение).")]
        [Category("Все параметры")]
        [PropertyOrder(1)]
        public virtual DrvDeviceProp[] Devices
        {
            get
            {
                // Null until a Connect call has succeeded with at least one device.
                return this._devices;
            }
        }


        public override string ToString()
        {
            return "Устройства драйвера";
        }

        /// <summary>
        /// Считывает список устройств из драйвера
        /// </summary>
        /// <param name="server">сервер</param>
        /// <returns>код ошибки</returns>
        public ErrorCodes Connect(AbstractServer server)
        {
            ErrorCodes ret = ErrorCodes.NoError;
            // Cleared first so that every early return below leaves Devices null rather than
            // holding a list from an earlier server.
            this._devices = null;
            this._server = server;
            if (this._server == null)
            {
                return ErrorCodes.GenericError;
            }

            // The driver calls go through the server object itself cast to INcFunctions, so a
            // server without that interface fails the same way as a null one.
            this._iNcFunctions = this._server as INcFunctions;
            if (this._iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                uint cnt = this._iNcFunctions.GetDrvDevCount();

                // A count of zero returns NoError with Devices left null, not an empty array.
                if (cnt == 0)
                {
                    return ErrorCodes.NoError;
                }

                this._devices = new DrvDeviceProp[cnt];

                DrvDeviceData dte = null;

                for (uint i = 0; i < cnt; i++)
                {
                    ret = this._iNcFunctions.GetDrvDevData(i, out dte);
                    // An error for any single index discards the partly filled array and passes
                    // the driver's own code to the caller, so Devices is either complete or null.
                    if ((uint)ret != (uint)ErrorCodes.NoError)
                    {
                        this._devices = null;
                        return ret;
                    }
                    this._devices[i] = new DrvDeviceProp(this._server, dte, i);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the driver calls are logged and reported as GenericError, again
                // with Devices reset to null.
                Logger.LogException(ex);
                this._devices = null;
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Очищает помощник
        /// </summary>
        public void Disconnect()
        {
            // Devices is not touched here, so it keeps returning the last list read until the next
            // Connect.
            _server = null;
            _iNcFunctions = null;
        }
    }
}
