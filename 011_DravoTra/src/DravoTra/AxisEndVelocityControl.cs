/*
 * Shows an axis's end velocity in the inherited label: it replaces the base velocity subscription
 * with the axis end-velocity event, with no spindle-override subscription, and seeds the label
 * from EndVelocity, or from 0 when no axis is set.
 */
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    public class AxisEndVelocityControl : AxisVelocityControl
    {
		public AxisEndVelocityControl()
			: base()
		{
		}

		/// <summary>
		/// подписка на события
		/// </summary>
		protected override void Watch()
		{
			if (_Axis != null)
			{
				_Axis.ChangeAxisEndVel += new OnChangeAxisValue(OnChangeVelocity);
				UpdateVelocity(_Axis.EndVelocity);
			}
			else
				UpdateVelocity(0f);
		}

		/// <summary>
		/// отписка от событий
		/// </summary>
		protected override void BreakWatch()
		{
			if (_Axis != null)
				_Axis.ChangeAxisEndVel -= OnChangeVelocity;
		}
	}
}
