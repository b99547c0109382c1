/*
 * Shows a channel's IpoData mode and state as label text "#<number>, ipo <mode> : <state>", or
 * empty text when there is no channel or no IpoData. It uses the same two steps as the buffer
 * label: NcDataUpdate stores changed text and sets _data_changed, and GuiUpdate writes that text
 * to the label.
 */
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class ChanIpoDataControl : ChanLabelControl
	{
		#region protected
		protected string _labelText;
		#endregion protected

		#region public
		public ChanIpoDataControl() : base()
		{
			Name = "ChanIpoDataControlLab";
			this._label.TextAlign = ContentAlignment.MiddleLeft;

			_labelText = "";
			TextControlUtilities.SetText(
				_label, _labelText);
		}

		public override void NcDataUpdate()
		{
			string pTxt = _activeChannel == null ||
				_activeChannel.IpoData == null
				? "" : "" +
				"#" + _activeChannel.Number.ToString() +
				", ipo " + _activeChannel.IpoData.IpoMode.ToString() +
				" : " + _activeChannel.IpoData.IpoState.ToString();

			if (_labelText == pTxt) return;
			LockGui();
			_labelText = pTxt;
			_data_changed = true;
			UnlockGui();
		}

		public override void GuiUpdate()
		{
			LockGui();

			_data_changed = false;
			TextControlUtilities.SetText(
				_label, _labelText);

			UnlockGui();
		}
		#endregion public
	}

}
