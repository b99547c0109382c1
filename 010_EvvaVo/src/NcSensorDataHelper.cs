/*
 * Loads the sensor list from a server that implements INcFunctions and shows it in a property grid
 * as a numbered collection. Connect must run first: it queries the count, builds one DrvSensorProp
 * per index and keeps them in _sensors. UpdateValues then refreshes each of those objects in
 * place. Disconnect drops the server references but keeps the last list.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class NcSensorDataHelper
    {
        protected AbstractServer _server = null;
        protected INcFunctions _iNcFunctions = null;
        protected DrvSensorProp[] _sensors = null;

        public NcSensorDataHelper() { }

        [Category("Все параметры"), DisplayName("Датчики")]
        [Description("Датчики в ядре.")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<DrvSensorProp>))]
        public NumberedObjectTitleCollection<DrvSensorProp> Sensors
        {
            get
            {
                // Null until Connect succeeds with at least one sensor, so the grid shows no
                // collection then.
                if (_sensors == null)
                {
                    return null;
                }
                // A new collection is built on each read. With FormatString "Датчик {0}", the
                // element at index 0 gets the name "Датчик 1".
                NumberedObjectTitleCollection<DrvSensorProp> std = new NumberedObjectTitleCollection<DrvSensorProp>();
                std.FormatString = "Датчик {0}";
                std.ConstDisplayValue = "Датчики в ядре.";
                for (int i = 0; i < _sensors.Length; i++)
                {
                    std.Add(_sensors[i]);
                }
                return std;
            }
        }

        public override string ToString()
        {
            return "";
        }


        public ErrorCodes Connect(AbstractServer server)
        {
            ErrorCodes res = ErrorCodes.NoError;
            // Cleared first so that any failed or empty connect leaves no stale list. A count of
            // zero returns NoError with _sensors still null.
            _sensors = null;
            _server = server;
            if (_server == null)
            {
                return ErrorCodes.GenericError;
            }
            _iNcFunctions = _server as INcFunctions;
            if (_iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                UInt32 cnt = _iNcFunctions.GetSensorsCount();
                if (cnt == 0)
                {
                    return ErrorCodes.NoError;
                }
                _sensors = new DrvSensorProp[cnt];
                NcSensorData sd = null;
                for (UInt32 i = 0; i < cnt; i++)
                {
                    // One failing index discards all sensors read so far and returns that index's
                    // error code.
                    res = _iNcFunctions.GetSensorData(i, out sd);
                    if (res != ErrorCodes.NoError)
                    {
                        _sensors = null;
                        return res;
                    }
                    _sensors[i] = new DrvSensorProp(_server, sd, i);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                _sensors = null;
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public ErrorCodes UpdateValues()
        {
            if (_server == null)
            {
                return ErrorCodes.GenericError;
            }
            _iNcFunctions = _server as INcFunctions;
            if (_iNcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                // If _sensors is null, reading Length throws, and the catch logs it and returns
                // GenericError.
                int cnt = _sensors.Length;
                if (cnt <= 0)
                {
                    return ErrorCodes.NoError;
                }
                for (int i = 0; i < cnt; i++)
                {
                    _sensors[i].UpdateValue();
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// After this, UpdateValues returns GenericError until Connect is called again, while
        /// Sensors still returns the old list.
        /// </summary>
        public void Disconnect()
        {
            _server = null;
            _iNcFunctions = null;
        }
    }
}
