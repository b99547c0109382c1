/*
 * Answers requests for IUIService with a PcNcUIService bound to one PropertyGrid, created once in
 * the constructor.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PcNcTerminalCommon
{
	//***************************************************************************
	public class PcNcServiceProvider : IServiceProvider
	{
		PcNcUIService service;
		public PcNcServiceProvider(PropertyGrid grid)
		{
			service = new PcNcUIService(grid);
		}

        public object GetService(Type serviceType)
        {
            // Any other requested type gets null, which tells the caller the service is not
            // offered.
            if (serviceType == typeof(IUIService))
            {
                return service;
            }

            return null;
        }
	}
}
