/*
 * Shows a text box for entering a new file name inside the terminal's dialog-screen system, and
 * reports the outcome through DialogResult and FileNameString. The user decides either with the
 * function-panel buttons (index 0 accepts, index 1 cancels) or with Return and Escape in the text
 * box. Both paths set _Result, copy the text into _fileName only on acceptance, and close through
 * _ScreenManager rather than through the Form's own Close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PcNcTerminalCommon;
using EvvaVo;

namespace PcNc.CodeEditor
{
	public class GetNewNameDialogBox : BaseUserDialogScreen
	{
		#region Private_Fields

		private IContainer                 components = null;
		private System.Windows.Forms.Label _label;
		/// <summary>
		/// Holds the base name until the user accepts, so a cancelled dialog still reports the name
		/// it was opened with (empty for the parameterless constructor).
		/// </summary>
		private string                     _fileName = String.Empty;
		private System.Windows.Forms.TextBox _FileNameBox;

		#endregion

		public GetNewNameDialogBox()
		{
			InitializeComponent();
		}

		public GetNewNameDialogBox(string baseName)
		{
			InitializeComponent();

			_FileNameBox.Text = baseName;
			_fileName = baseName;
		}

		#region Public_Properties

		public string FileNameString
		{
			get { return _fileName; }
		}

		public new DialogResult DialogResult
		{
			get { return _Result; }
		}

		#endregion

		public new void Close()
		{
			_ScreenManager.CloseDialogScreen(this);
		}

		#region Event_Handlers

		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			try
			{
				if(button.Index == 1)
				{
					_Result = DialogResult.Cancel;
					Close();
				}

				if(button.Index == 0)
				{
					_Result   = DialogResult.OK;
					_fileName = _FileNameBox.Text;
				}
			}
			catch(Exception excp)
			{
				Logger.LogException(excp);
				MessageBox.Show(this, @"Problem! Exception: " + excp.Message, @"Problem!");
			}

			// This check sits outside the try block, so the dialog closes whenever a result other
			// than None is set; button indexes other than 0 and 1 set nothing here.
			if(_Result != DialogResult.None)
			{
				Close();
			}
		}

		#endregion

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);

			fPanel.Buttons[0].ButtonText = "Сохранить";
			fPanel.Buttons[1].ButtonText = "Отмена";
		}

		private void _FileNameBox_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				_Result = DialogResult.Cancel;
				Close();
				return;
			}

			if(e.KeyCode == Keys.Return)
			{
				_Result   = DialogResult.OK;
				_fileName = _FileNameBox.Text;
				Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			_label       = new System.Windows.Forms.Label();
			_FileNameBox = new System.Windows.Forms.TextBox();
			SuspendLayout();
			// 
			// _label
			// 
			_label.AutoSize = true;
			_label.Dock     = DockStyle.Top;
			_label.Location = new Point(8, 16);
			_label.Name     = "_label";
			_label.Padding  = new Padding(0, 0, 0, 8);
			_label.Size     = new Size(143, 21);
			_label.TabIndex = 1;
			_label.Text     = "Введите новое имя файла:";
			// 
			// _FileNameBox
			// 
			_FileNameBox.Dock     = DockStyle.Top;
			_FileNameBox.Location = new Point(8, 37);
			_FileNameBox.Name     = "_FileNameBox";
			_FileNameBox.Size     = new Size(384, 20);
			_FileNameBox.TabIndex = 0;
			_FileNameBox.KeyDown += _FileNameBox_KeyDown;
			// 
			// GetNewNameDialogBox
			// 
			AutoScaleMode = AutoScaleMode.None;
			AutoSize      = true;
			Controls.Add(_FileNameBox);
			Controls.Add(_label);
			Name    = "GetNewNameDialogBox";
			Padding = new Padding(8, 16, 8, 0);
			Size    = new Size(400, 100);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
