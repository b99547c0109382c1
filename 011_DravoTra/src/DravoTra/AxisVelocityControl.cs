/*
 * Shows the velocity of a bound axis as formatted text in a single label. Setting Axis
 * unsubscribes from the old axis, stores the new one and subscribes to its velocity event. When
 * the axis's channel has a spindle override, it also subscribes to the override's change event,
 * and each of these paths ends in UpdateVelocity. UpdateVelocity shows 0 for axes that are not
 * spindles and, when ShowActualVelocity is on, scales the value by the override. Subclasses
 * replace Watch and BreakWatch to listen to other axis events.
 */
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	public partial class AxisVelocityControl : BaseUserControl
	{
		private bool _ShowActualVelocity;
		protected AbstractAxis _Axis;

		public bool ShowActualVelocity
		{
			get { return _ShowActualVelocity; }
			set
			{
				_ShowActualVelocity = value;

				if (_Axis != null)
					UpdateVelocity(_Axis.Velocity);
				else
					UpdateVelocity(0f);
			}
		}

		public AbstractAxis Axis
		{
			get
			{
				return _Axis;
			}
			set
			{
				// Unsubscribing first stops the old axis from keeping handlers that would still
				// write to this label.
				BreakWatch();
				_Axis = value;
				Watch();
			}
		}

		/// <summary>
		/// UpdateInterfaceSettings rebuilds this as "F" plus the configured digit count; with 3
		/// digits it is "F3", so 12.5 shows as 12.500.
		/// </summary>
		protected string coord_format = "F3";

		public AxisVelocityControl()
		{
			InitializeComponent();
		}

		public override void DestroyControl()
		{
			base.DestroyControl();
			BreakWatch();
		}

		/// <summary>
		/// подписка на события
		/// </summary>
		protected virtual void Watch()
		{
			if (_Axis != null)
			{
				_Axis.ChangeAxisVel += new OnChangeAxisValue(OnChangeVelocity);
				// Subscribes to the override only when the axis has a Channel with a SpindleOverride,
				// matching the checks in BreakWatch.
				if ((_Axis.Channel != null) && (_Axis.Channel.SpindleOverride != null))
					_Axis.Channel.SpindleOverride.ChangeChannelDoubleData += new OnChangeChannelDoubleData(SpindleOverride_ChangeChannelDoubleData);
				UpdateVelocity(_Axis.Velocity);
			}
			else
				UpdateVelocity(0f);
		}

		void SpindleOverride_ChangeChannelDoubleData(object sender, ChangeChannelDoubleDataEventArgs args)
		{
			// Re-reads the stored axis velocity so the shown value picks up the new override
			// factor.
			UpdateVelocity(_Axis.Velocity);
		}

		/// <summary>
		/// отписка от событий
		/// </summary>
		protected virtual void BreakWatch()
		{
			if (_Axis != null)
			{
				_Axis.ChangeAxisVel -= OnChangeVelocity;
				if ((_Axis.Channel != null) && (_Axis.Channel.SpindleOverride != null))
					_Axis.Channel.SpindleOverride.ChangeChannelDoubleData -= SpindleOverride_ChangeChannelDoubleData;
			}
		}

		protected void OnChangeVelocity(object sender, ChangeAxisValueEventArgs args)
		{
			UpdateVelocity(args.ax_value);
		}

		protected virtual void UpdateVelocity(double value)
		{
			// With no axis or no channel the label keeps its last text, so the UpdateVelocity(0f)
			// calls for a missing axis leave it unchanged.
			if (_Axis == null)
				return;
			if (_Axis.Channel == null)
				return;

			// Axes that are not spindles always show 0, whatever value arrives.
			if (!_Axis.IsSpindle)
				value = 0;

			// Example: a velocity of 1000 with an override of 0.8 shows as 800.000 under "F3".
			if (_ShowActualVelocity && (_Axis.Channel.SpindleOverride != null))
				value *= _Axis.Channel.SpindleOverride.DoubleData;

			DlgVoid d = delegate()
			{
				label1.Text = value.ToString(coord_format);
			};

			SafeInvoke(d);
		}

		public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
		{
			base.UpdateInterfaceSettings(InterfaceSettings);

			label1.Font = ControlFont;
			coord_format = "F"+_ScreenManager.SettingsContainer.LayoutSettings.NumberOfDigitsAfterDecimalPoint.ToString();
		}
	}
}
