/*
 * Exposes one drive's entry in drParam of the debug parameter data as grid-editable bools, using
 * the drive index and DebugNcMachParamHolder handed to the constructor. Each property reads its
 * field at access time and treats any nonzero value as true. Each setter writes exactly 1 or 0, so
 * a stored 3 shows as true and becomes 1 once saved.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace EvvaVo
{
    [TypeConverterAttribute(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DbgMpDriveHolder
    {
        protected DebugNcMachParamHolder _dbgMPH;
        /// <summary>
        /// Index into drParam, not chanParam. It is never range-checked here, so it must fit the
        /// drParam array.
        /// </summary>
        protected Int32 _index;
        protected AbstractServer _server = null;

        public DbgMpDriveHolder(
            DebugNcMachParamHolder dbgMPH,
            Int32 index
            ) :
            base()
        {
            _dbgMPH = dbgMPH;
            _index = index;
        }

        public void SetServer(
            AbstractServer server
            )
        {
            _server = server;
        }


        #region Properties

        [DisplayName("Трасс. активации-деактивации")]
        [Description("Трассировка активации-деактивации привода.")]
        [PropertyOrder(1)]
        public bool TraceDrvActivate
        {
            get
            {
                if (_dbgMPH._dbgMP.drParam[_index].trace_drv_activate == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.drParam[_index].trace_drv_activate = 1;
                else
                    _dbgMPH._dbgMP.drParam[_index].trace_drv_activate = 0;
            }
        }

        /// <summary>
        /// TraceDrvEnable is stored apart from TraceDrvActivate, so setting one never changes the
        /// other's field.
        /// </summary>
        [DisplayName("Трасс. enable-disable")]
        [Description("Трассировка enable-disable привода.")]
        [PropertyOrder(2)]
        public bool TraceDrvEnable
        {
            get
            {
                if (_dbgMPH._dbgMP.drParam[_index].trace_drv_enable == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _dbgMPH._dbgMP.drParam[_index].trace_drv_enable = 1;
                else
                    _dbgMPH._dbgMP.drParam[_index].trace_drv_enable = 0;
            }
        }

        /// <summary>
        /// Hidden from the grid; gives read-only access to the drive index.
        /// </summary>
        [Browsable(false)]
        public Int32 Index
        {
            get
            {
                return _index;
            }
        }
        #endregion

        public override String ToString()
        {
            String stmp = "";

            return stmp;
        }
    }
}
