/*
 * Keeps an axis index together with the DebugNcMachParamHolder passed to the constructor, and
 * exposes only that index, which Browsable(false) hides from property grids. Unlike the channel
 * and drive holders, it maps no axis parameters to editable rows.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace EvvaVo
{
    [TypeConverterAttribute(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DbgMpAxisHolder
    {
        protected DebugNcMachParamHolder _dbgMPH;
        protected Int32 _index;
        protected AbstractServer _server = null;

        public DbgMpAxisHolder(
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
        /// <summary>
        /// Read-only: the constructor sets the axis index once, and nothing here changes it
        /// afterwards.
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
