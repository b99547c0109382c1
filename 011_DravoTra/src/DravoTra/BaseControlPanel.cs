/*
 * Base panel with a header label whose colours, font and height follow the interface settings.
 * HeaderText stores the full text, and UpdateHeaderText decides what the label shows. With
 * ShowOnlyTail off it shows the whole string; with it on, it shows the result of
 * TerminalUtilities.GetOptimizedStringWithEllipsis for the label. UpdateHeader reapplies style and
 * height first and then recomputes the text, so the shortened form is built for the label's
 * current state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	public partial class BaseControlPanel : BaseUserControl
	{
		//==========================================================================================
		public bool ShowOnlyTail
		{
			// Does not refresh the label; the new mode shows on the next HeaderText set or
			// UpdateHeader call.
			set
			{
				_bShowOnlyTail = value;

				// Turning tail mode on disables the label's own ellipsis because the text is
				// shortened in code instead; turning it off leaves AutoEllipsis as it is.
				if (value)
					labelHeader.AutoEllipsis = false;
			}
		}

		private bool _bShowOnlyTail;

		//==========================================================================================
		public string HeaderText
		{
			get { return _strHeaderText; }
			set
			{
				_strHeaderText = value;
				UpdateHeaderText();
			}
		}

		//==========================================================================================
		private void UpdateHeaderText()
		{
			String text = "";
			if (_bShowOnlyTail)
			{
				if (!String.IsNullOrEmpty(_strHeaderText))
					text = TerminalUtilities.GetOptimizedStringWithEllipsis(labelHeader, _strHeaderText);
			}
			else
				text = _strHeaderText;

			// Covers a null HeaderText and a null shortened result, so the label is never given
			// null.
			if (text == null)
				text = "";

			// Assigns only when the text differs, which avoids a needless label update.
			if (labelHeader.Text != text)
				labelHeader.Text = text;
		}

		//==========================================================================================
		private string _strHeaderText = string.Empty;

		//==========================================================================================
		//==========================================================================================
		public int HeaderHeight
		{
			get
			{
				return labelHeader.Height;
			}
		}

		//==========================================================================================
		// Constructors
		//==========================================================================================
		public BaseControlPanel()
		{
			InitializeComponent();
		}

		//==========================================================
		protected override void UpdateHeader()
		{
			labelHeader.ForeColor = HeaderForeColor;
			labelHeader.BackColor = HeaderBackColor;
			labelHeader.Font = HeaderFont;

			// Without a screen manager and its settings, the designer height of 32 stays.
			if (_ScreenManager != null && _ScreenManager.SettingsContainer != null)
			{
				labelHeader.Height = _ScreenManager.SettingsContainer.InterfaceSettings.StandartControlGridHeight;
			}

			UpdateHeaderText();
		}

	}
}
