/*
 * Shows a channel's ipd buffer fill as label text in kilobytes, e.g. "#1, ipd 0.500 : 2.000".
 * NcDataUpdate builds the text into _labelText and sets _data_changed only when the text differs.
 * GuiUpdate later copies _labelText onto the label and clears the flag; both steps run between
 * LockGui and UnlockGui.
 */
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class ChanIpdBufferControl : ChanLabelControl
	{
		#region protected
		protected string _labelText;
		#endregion protected

		#region public
		public ChanIpdBufferControl() : base()
		{
			Name = "ChanIpdBufferControlLab";
			this._label.TextAlign = ContentAlignment.MiddleLeft;

			_labelText = "";
			TextControlUtilities.SetText(
				_label, _labelText);
		}

		public override void NcDataUpdate()
		{
			string pTxt = "";
			if(_activeChannel != null && _activeChannel.IpdBufferState != null)
			{
				// Dividing by 1024.0 keeps the result a double, so 512 bytes gives 0.500 rather
				// than integer 0.
				double pSize = _activeChannel.IpdBufferState.SizeInBytes / 1024.0;
				double pDataSize = _activeChannel.IpdBufferState.DataSizeInBytes / 1024.0;
				pTxt = "" +
					"#" + _activeChannel.Number.ToString() +
					", ipd " + pDataSize.ToString("F3") +
					" : " + pSize.ToString("F3");
			}
			
			if(_labelText == pTxt) return;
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
