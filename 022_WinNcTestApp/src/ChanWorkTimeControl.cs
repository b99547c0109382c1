/*
 * Shows a channel's status as a label's text and background color. NcDataUpdate picks one of three
 * sources through GetData: empty gray when there is no server or session, session progress when
 * the session counter is positive, otherwise the active channel's work time and percentage. The
 * result is stored in _text and _bk_color under LockGui, and _data_changed is set, only when it
 * differs from the stored pair. GuiUpdate later copies that pair onto _label and clears the flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class ChanWorkTimeControl : ChanLabelControl
	{
		protected string _text;
		protected Color _bk_color;

		public ChanWorkTimeControl() : base()
		{
			this.Name = "ChanWorkTimeControlLab";
			_text = "";
			_bk_color = Color.Gray;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Session data outranks channel work data: any positive session counter routes to
		/// GetSessionData, even when that branch then yields empty gray.
		/// </summary>
		protected virtual void GetData(out string text, out Color bk_color)
		{
			if (_server == null || _server.Session == null)
			{
				GetEmptyData(out text, out bk_color);
				return;
			}

			if (_server.Session.GetSessionCounter() > 0)
			{
				GetSessionData(out text, out bk_color);
				return;
			}

			GetWorkData(out text, out bk_color);
		}

		protected virtual void GetEmptyData(out string text, out Color bkColor)
		{
			text = "";
			bkColor = Color.Gray;
		}
		protected virtual void GetSessionData(out string text, out Color bkColor)
		{
			// не включена сессия
			if (_server == null || _server.Session == null || !_server.Session.IsSessionInProgress())
			{
				text = "";
				bkColor = Color.Gray;
				return;
			}

			SessionReasons reason;
			uint max;
			uint cur;
			// не вкючена ни одна сессия
			if (!_server.Session.GetLastSessionState(out reason, out max, out cur) || max == 0)
			{
				text = "";
				bkColor = Color.Gray;
				return;
			}

			UInt32 percent = 0;
			if (max != 0)
			{
				// Integer percentage, truncated toward zero: cur 37 of max 200 gives 3700 / 200 =
				// 18.
				percent = (cur * 100) / max;
			}
			text = _server.Session.GetStringReasonValue(reason) + " (" + percent.ToString() + " %)";

			if (string.IsNullOrEmpty(text))
				bkColor = Color.Gray;
			else
				bkColor = Color.Cyan;
		}
		protected virtual bool GetWorkData(out string text, out Color bkColor)
		{
			NcInfoChanData data = null;
			NC_Channel_Info_Data_t data1 = null;

			if (_server == null || _activeChannel == null || _activeChannel.Number <= 0
					|| _server.NcFunctions == null || _server.ConnectState != ConnectStates.Connected)
			{
				GetEmptyData(out text, out bkColor);
				return true;
			}

			// Channel numbers are 1-based while GetAt is indexed from zero, so channel 1 reads
			// entry 0; the guard above already rejects numbers of zero or below.
			int index = _activeChannel.Number - 1;

			if (_server.NcFunctions.GetNcInfoChanData(out data) != ErrorCodes.NoError || data == null)
			{
				GetEmptyData(out text, out bkColor);
				return false;
			}

			data1 = data.GetAt(index);
			if (data1 == null)
			{
				GetEmptyData(out text, out bkColor);
				return false;
			}

			bkColor = Color.Gray;
			text = "";

			text += "Время работы " + data1.StringTime;
			text += " (" + data1.WorkPercent.ToString() + "%)";
			// Only Run and Ready take a state color; every other state keeps the gray set above.
			switch (data1.ChannelState)
			{
				case ChannelStates.Run:
				case ChannelStates.Ready:
					bkColor = EnumUtilities.GetChannelStateColor(data1.ChannelState);
					break;
			}
			return true;
		}

		public override void NcDataUpdate()
		{
			string dat = "";
			Color cr = Color.Gray;
			GetData(out dat, out cr);

			// данные не изменились.
			if (_text == dat && _bk_color == cr)
				return;

			this.LockGui();
			_text = dat;
			_bk_color = cr;
			_data_changed = true;
			this.UnlockGui();
		}

		public override void GuiUpdate()
		{
			this.LockGui();
			_data_changed = false;
			TextControlUtilities.SetTextAndBackColor(_label, _text, _bk_color);
			this.UnlockGui();
		}
	}
}
