/*
 * Lets the user jump inside a parent code editor to a numbered line or position. A spin box takes
 * the number, from 1 to int.MaxValue, and two radio buttons choose between line mode and position
 * mode. ExecuteGoTo first raises ClosingInfoEvent, then moves focus and selection in the editor
 * and refreshes the editor's search parameters. ProcessDialogKey handles Tab, Shift+Tab, Return
 * and Escape itself, and ChangeIndex walks focus around a fixed ring of the five input controls.
 * The chosen mode and number can be saved and restored through SearchParameters.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace PcNc.CodeEditor
{
	public class GoToDialogBox : BaseUserControl, IPreprocessDialogKeys
	{
		#region Private_Fields

		private NCEditorBase _parentCodeEditor;

		private IContainer                              components = null;
		private System.Windows.Forms.NumericUpDown      _numericUpDown;
		private System.Windows.Forms.Button             _goToButton;
		private System.Windows.Forms.Button             _cancelButton;
		private System.Windows.Forms.Label              label1;
		private System.Windows.Forms.GroupBox           _DirectionGroupBox;
		private System.Windows.Forms.RadioButton        _posRadioButton;
		private System.Windows.Forms.RadioButton        _strRadioButton;
		private System.Windows.Forms.TableLayoutPanel   tableLayoutPanel1;
		private System.Windows.Forms.Panel              panel1;
		private System.Windows.Forms.Panel              panel2;
		private System.Windows.Forms.Label              label2;

		#endregion

		/// <summary>
		/// Close only raises this event; removing or hiding the control is left to the subscribers.
		/// </summary>
		public event EventHandler ClosingInfoEvent;

		#region Constructor

		public GoToDialogBox(NCEditorBase parentCodeEditor)
		{
			if(parentCodeEditor == null)
			{
				throw new ArgumentNullException();
			}
			InitializeComponent();

			// The border is inset by 2 pixels on width and height; at the designer size of 442 x
			// 170 it becomes 0,0,440,168, and OnSizeChanged recomputes it after every resize.
			_borderRect = new Rectangle(0, 0, Width - 2, Height - 2);

			_parentCodeEditor = parentCodeEditor;

		}
		//скрывает вторую колонку...и делает недоступными кнопки
		public void HideShowButtonsCollumn(bool hide)
		{
			if(tableLayoutPanel1 == null)
			{
				return;
			}
			if(tableLayoutPanel1.ColumnStyles.Count < 3)//если колонок меньше трех можно вывалиться из диапазонов
			{
				return;
			}
			tableLayoutPanel1.ColumnStyles[2].Width = hide ? 0.0f : 125.0f; //если скрыть то 0 иначе 125
			_goToButton.IsAccessible = !hide; //и недоступны
			_goToButton.Enabled = !hide;
			_cancelButton.IsAccessible = !hide;
			_cancelButton.Enabled = !hide;
		}

		public bool SetFocusToFirstControl()
		{
			_numericUpDown.Focus();
			return true;
		}

		public Control GetFocusingFirstControl()
		{
			return _numericUpDown;
		}

		/// <summary>
		/// Swaps the checked radio button when one of them is the active control or change is true;
		/// it returns false only when no child is active, and true otherwise even when no swap
		/// happened.
		/// </summary>
		public bool Change_Flag(bool change)
		{
			if(ActiveControl == null)
			{
				return false;
			}
			if(ActiveControl.Equals(_posRadioButton) || ActiveControl.Equals(_strRadioButton) || change)
			{
				// Both buttons are written from the saved state, so exactly one stays checked; for
				// example, line checked becomes position checked.
				bool flag = _strRadioButton.Checked;
				_posRadioButton.Checked = flag;
				_strRadioButton.Checked = !flag;
			}
			return true;
		}
		#endregion

		#region Border (BorderRect, BorderPen)

		private Rectangle _borderRect = Rectangle.Empty;
		private Pen       _borderPen  = new Pen(new SolidBrush(Color.Blue), 3);

		#endregion

		#region Public_Properties

		public Color BorderColor
		{
			get { return _borderPen.Color; }
			set
			{
				// Color.Empty is ignored, so the pen keeps its previous color.
				if(value != Color.Empty)
					_borderPen.Color = value;
			}
		}


		public int SelectedValue
		{
			// Value is a decimal, but Minimum 1 and Maximum int.MaxValue keep this cast within the
			// int range.
			get { return (int) _numericUpDown.Value; }
		}

		#endregion

		#region Event_Handlers
		private void _goToButton_Click(object sender, EventArgs e)
		{
			ExecuteGoTo();
		}
		#endregion

		#region Private_Methods_

		protected void CheckReferences()
		{
			if(_parentCodeEditor == null)
			{
				throw new ArgumentNullException("parentCodeEditor");
			}
		}
		private void GoToDialogBox_KeyDown(object sender, KeyEventArgs e)
		{
			Keys key = e.KeyCode;
		}
		private void _numericUpDown_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Escape)
			{
				Close();
			}
			if(e.KeyCode == Keys.Return)
			{
				ExecuteGoTo();
			}
		}
		#endregion

		#region Event_Handlers

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			_borderRect = new Rectangle(0, 0, Width - 2, Height - 2);
		}

		#endregion

		#region Public_Methods
		/// <summary>
		/// Raises an event indicating that the dialog box requests processing. 
		/// </summary>
		public void Close()
		{
			if(ClosingInfoEvent != null)
			{
				ClosingInfoEvent(this, new EventArgs());
			}
		}
		/// <summary>
		/// Performs the same swap as Change_Flag, but tests the radio buttons' Focused state
		/// instead of ActiveControl and returns nothing.
		/// </summary>
		public void Change_List_to_Go(bool change)
		{
			if(_strRadioButton.Focused || _posRadioButton.Focused || change)
			{
				bool flag = _strRadioButton.Checked;
				_posRadioButton.Checked = flag;
				_strRadioButton.Checked = !flag;
			}
		}

		//выполнить функцию перехода
		public void ExecuteGoTo()
		{
			// Close runs first, so ClosingInfoEvent subscribers react before the editor's
			// selection moves, and the editor receives focus before Select or Select_pos is
			// called.
			Close();
			_parentCodeEditor.Focus();
			// Line mode passes the number to Select and position mode passes it to Select_pos; for
			// example, with value 12 in line mode the call is Select(12).
			if(_strRadioButton.Checked)
			{
				_parentCodeEditor.Select(SelectedValue);
			}
			else
			{
				_parentCodeEditor.Select_pos(SelectedValue);
			}
			_parentCodeEditor.SetFocusOnEditor();
			_parentCodeEditor.UpdateSearchParams();
		}

		#endregion

		#region implementation of IButtonPanelHolder

		public void OnMainPanelButtonClicked(IPCNCButton button)
		{
			try
			{
				// Only main-panel button index 2 acts here, and exceptions from the jump are
				// logged and shown instead of reaching the panel.
				if(button.Index == 2)
				{
					ExecuteGoTo();
				}
			}
			catch(Exception excp)
			{
				Logger.LogException(excp);
				MessageBox.Show(this, @"Problem! Exception: " + excp.Message, @"Problem!");
			}
		}
		public void UpdatePanels(IPCNCPanel mainPanel, IPCNCPanel sidePanel)
		{
		}
		#endregion
		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			ControlBackColor = interfaceSettings.ControlBackColor;
			ControlForeColor = interfaceSettings.ControlForeColor;
			HeaderBackColor = interfaceSettings.HeaderBackColor;
			HeaderForeColor = interfaceSettings.HeaderForeColor;
			// Each entry in _ChildControls is cast to ITerminalUIControl, so a child that does not
			// implement it makes this loop throw InvalidCastException.
			foreach(ICommonControl control in _ChildControls)
			{
				((ITerminalUIControl) control).UpdateInterfaceSettings(interfaceSettings);
			}
			// The font is scaled to 70 percent of the interface font while keeping its family and
			// style; for example, a 20 pt setting gives 14 pt.
			ControlFont = new Font(
				                       interfaceSettings.ControlFont.FontFamily,
				                       (float) (interfaceSettings.ControlFont.Size * 0.7),
				                       interfaceSettings.ControlFont.Style
			                       );
		}
		private void _CancelButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		///<summary>
		///Processes a dialog key. This method is called during message pre-processing to handle dialog characters, such as TAB, RETURN, ESCAPE, and arrow keys. This method is called only if the control is hosted in a <see cref="T:System.Windows.Forms.Form" />.
		///</summary>
		///
		///<returns>
		///true if the key was processed by the control; otherwise, false.
		///</returns>
		///<param name="keyData">
		///One of the <see cref="T:System.Windows.Forms.Keys" /> values that represents the key to process. 
		///</param>
		///<PermissionSet>
		///	<IPermission class="System.Security.Permissions.SecurityPermission, mscorlib, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b77a5c561934e089" version="1" Flags="UnmanagedCode" />
		///</PermissionSet>
		public bool ProcessDialogKeyInternal(Keys keyData)
		{
			// Gives outside key pre-processing access to the protected ProcessDialogKey, so it
			// gets the same Tab, Return and Escape handling.
			return ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Moves focus one step around the ring spin box, line radio, position radio, Go button,
		/// Cancel button, back to the spin box, or in the opposite direction when reverse is true.
		/// Buttons disabled by HideShowButtonsCollumn are skipped. If none of these five controls
		/// has focus, nothing happens.
		/// </summary>
		private void ChangeIndex(bool reverse)
		{
			bool isStrFlag = false;

			if(_numericUpDown.Focused)//если спин
			{
				if(reverse)
				{
					if(_cancelButton.Enabled)
					{
						_cancelButton.Focus();
						return;
					}
					else
					{
						// Focusing a radio button during Tab handling can check it, so the saved
						// mode is written back to both buttons after Focus to keep the user's
						// choice.
						isStrFlag = _strRadioButton.Checked;
						_posRadioButton.Focus();
						_strRadioButton.Checked = isStrFlag;
						_posRadioButton.Checked = !isStrFlag;
						return;
					}
				}
				else
				{
					isStrFlag = _strRadioButton.Checked;
					_strRadioButton.Focus();
					_strRadioButton.Checked = isStrFlag;
					_posRadioButton.Checked = !isStrFlag;
					return;

				}
			}
			if(_strRadioButton.Focused)//если строка
			{
				if(reverse)
				{
					_numericUpDown.Focus();
					return;
				}
				else
				{
					isStrFlag = _strRadioButton.Checked;
					_posRadioButton.Focus();
                    _strRadioButton.Checked = isStrFlag;
					_posRadioButton.Checked = !isStrFlag;
					return;
				}
			}
			if(_posRadioButton.Focused)//если позиция
			{
				if(reverse)
				{
					isStrFlag = _strRadioButton.Checked;
					_strRadioButton.Focus();
					_strRadioButton.Checked = isStrFlag;
					_posRadioButton.Checked = !isStrFlag;
					return;
				}
				else
				{
					if(_goToButton.Enabled)
					{
						_goToButton.Focus();
						return;
					}
					else
					{
						_numericUpDown.Focus();
						return;
					}
				}
			}
			if(_goToButton.Focused)//если переход
			{
				if(reverse)
				{
					isStrFlag = _strRadioButton.Checked;
					_posRadioButton.Focus();
					_strRadioButton.Checked = isStrFlag;
					_posRadioButton.Checked = !isStrFlag;
					return;
				}
				else
				{
					_cancelButton.Focus();
					return;
				}
			}
			if(_cancelButton.Focused)//если отмена
			{
				if(reverse)
				{
					_goToButton.Focus();
					return;
				}
				else
				{
					_numericUpDown.Focus();
					return;
				}
			}
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			bool handled = false;
			if(keyData == Keys.Tab)
			{
				ChangeIndex(false);
				handled = true;
			}
			if(keyData == (Keys.Tab | Keys.Shift))
			{
				ChangeIndex(true);
				handled = true;
			}
			// Return on the Cancel button only closes the dialog; on any other control it runs the
			// jump.
			if(keyData == Keys.Return)
			{
				handled = true;
				if(_cancelButton.Focused)
				{
					Close();
				}
				else
				{
					ExecuteGoTo();
				}
			}
			if(keyData == Keys.Escape)
			{
				handled = true;
				Close();
			}
			// Unhandled keys are passed to the base handler, but this method returns handled
			// (false here) whatever the base returns.
			if(!handled)
			{
				base.ProcessDialogKey(keyData);
			}
			return handled;
		}

		#region Searching

		private SearchParameters _searchParams = null;

		/// <summary>
		/// Reuses one SearchParameters instance and refreshes TypePos (true in position mode) and
		/// NumberPos from the controls on every call.
		/// </summary>
		public SearchParameters GetSearchParameters()
		{
			if(_searchParams == null)
			{
				_searchParams = new SearchParameters();
			}
			_searchParams.TypePos = _posRadioButton.Checked;
			_searchParams.NumberPos = _numericUpDown.Value;
			return _searchParams;
		}

		/// <summary>
		/// A null argument only installs fresh defaults and leaves the controls unchanged;
		/// otherwise the given instance is kept and its mode and number are pushed into the
		/// controls. A NumberPos outside 1 to int.MaxValue makes NumericUpDown throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void SetSearchParameters(SearchParameters param)
		{
			if(param == null)
			{
				_searchParams = new SearchParameters();
				return;
			}
			else
			{
				_searchParams = param;
			}
			_posRadioButton.Checked = param.TypePos;
			_strRadioButton.Checked = !param.TypePos;
			_numericUpDown.Value = param.NumberPos;
		}
		#endregion

		/// <summary>
		/// A gray background marks the radio button that currently holds focus in the Tab ring;
		/// Leave restores WhiteSmoke.
		/// </summary>
		private void _strRadioButton_Enter(object sender, EventArgs e)
		{
            _strRadioButton.BackColor = Color.LightGray;
		}

		private void _strRadioButton_Leave(object sender, EventArgs e)
		{
            _strRadioButton.BackColor = Color.WhiteSmoke;
		}

		private void _posRadioButton_Enter(object sender, EventArgs e)
		{
			_posRadioButton.BackColor = Color.LightGray;
		}

		private void _posRadioButton_Leave(object sender, EventArgs e)
		{
			_posRadioButton.BackColor = Color.WhiteSmoke;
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

		/// <summary>
		/// Column 2 of tableLayoutPanel1 is created at 125 pixels, the width that
		/// HideShowButtonsCollumn restores when it shows the buttons again.
		/// </summary>
		private void InitializeComponent()
		{
			_numericUpDown     = new System.Windows.Forms.NumericUpDown();
			_goToButton        = new System.Windows.Forms.Button();
			_cancelButton      = new System.Windows.Forms.Button();
			label1             = new System.Windows.Forms.Label();
			_DirectionGroupBox = new System.Windows.Forms.GroupBox();
			_posRadioButton    = new System.Windows.Forms.RadioButton();
			_strRadioButton    = new System.Windows.Forms.RadioButton();
			tableLayoutPanel1  = new System.Windows.Forms.TableLayoutPanel();
			panel1             = new System.Windows.Forms.Panel();
			panel2             = new System.Windows.Forms.Panel();
			label2             = new System.Windows.Forms.Label();
			((ISupportInitialize) _numericUpDown).BeginInit();
			_DirectionGroupBox.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			panel1.SuspendLayout();
			panel2.SuspendLayout();
			SuspendLayout();
			// 
			// _numericUpDown
			// 
			_numericUpDown.Dock      = DockStyle.Top;
			_numericUpDown.Location  = new Point(3, 13);
			_numericUpDown.Maximum   = int.MaxValue;
			_numericUpDown.Minimum   = 1;
			_numericUpDown.Name      = "_numericUpDown";
			_numericUpDown.Size      = new Size(161, 20);
			_numericUpDown.TabIndex  = 2;
			_numericUpDown.TextAlign = HorizontalAlignment.Center;
			_numericUpDown.Value     = 1;
			_numericUpDown.KeyDown  += _numericUpDown_KeyDown;
			// 
			// _goToButton
			// 
			_goToButton.Cursor                  = Cursors.Hand;
			_goToButton.DialogResult            = DialogResult.OK;
			_goToButton.Dock                    = DockStyle.Top;
			_goToButton.Location                = new Point(2, 13);
			_goToButton.Name                    = "_goToButton";
			_goToButton.Size                    = new Size(120, 25);
			_goToButton.TabIndex                = 3;
			_goToButton.Text                    = "Перейти";
			_goToButton.UseVisualStyleBackColor = true;
			_goToButton.Click                  += _goToButton_Click;
			// 
			// _cancelButton
			// 
			_cancelButton.Cursor                  = Cursors.Hand;
			_cancelButton.DialogResult            = DialogResult.Cancel;
			_cancelButton.Dock                    = DockStyle.Bottom;
			_cancelButton.Location                = new Point(2, 142);
			_cancelButton.Name                    = "_cancelButton";
			_cancelButton.Size                    = new Size(120, 25);
			_cancelButton.TabIndex                = 4;
			_cancelButton.Text                    = "Отмена";
			_cancelButton.UseVisualStyleBackColor = true;
			_cancelButton.Click                  += _CancelButton_Click;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Dock     = DockStyle.Top;
			label1.Location = new Point(3, 0);
			label1.Name     = "label1";
			label1.Size     = new Size(87, 13);
			label1.TabIndex = 5;
			label1.Text     = "Введите номер:";
			// 
			// _DirectionGroupBox
			// 
			_DirectionGroupBox.Controls.Add(_posRadioButton);
			_DirectionGroupBox.Controls.Add(_strRadioButton);
			_DirectionGroupBox.Dock     = DockStyle.Top;
			_DirectionGroupBox.Location = new Point(3, 3);
			_DirectionGroupBox.Name     = "_DirectionGroupBox";
			_DirectionGroupBox.Size     = new Size(144, 64);
			_DirectionGroupBox.TabIndex = 6;
			_DirectionGroupBox.TabStop  = false;
			_DirectionGroupBox.Text     = "Выберите объект";
			// 
			// _posRadioButton
			// 
			_posRadioButton.AutoSize                = true;
			_posRadioButton.Location                = new Point(6, 41);
			_posRadioButton.Name                    = "_posRadioButton";
			_posRadioButton.Size                    = new Size(69, 17);
			_posRadioButton.TabIndex                = 6;
			_posRadioButton.Text                    = "Позиция";
			_posRadioButton.UseVisualStyleBackColor = true;
			_posRadioButton.Enter                  += _posRadioButton_Enter;
			_posRadioButton.Leave                  += _posRadioButton_Leave;
			// 
			// _strRadioButton
			// 
			_strRadioButton.AutoSize                = true;
			_strRadioButton.Checked                 = true;
			_strRadioButton.Location                = new Point(6, 19);
			_strRadioButton.Name                    = "_strRadioButton";
			_strRadioButton.Size                    = new Size(61, 17);
			_strRadioButton.TabIndex                = 5;
			_strRadioButton.TabStop                 = true;
			_strRadioButton.Text                    = "Строка";
			_strRadioButton.UseVisualStyleBackColor = true;
			_strRadioButton.Enter                  += _strRadioButton_Enter;
			_strRadioButton.Leave                  += _strRadioButton_Leave;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 3;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 125f));
			tableLayoutPanel1.Controls.Add(panel2, 2, 0);
			tableLayoutPanel1.Controls.Add(_DirectionGroupBox, 0, 0);
			tableLayoutPanel1.Controls.Add(panel1, 1, 0);
			tableLayoutPanel1.Dock     = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name     = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 1;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			tableLayoutPanel1.Size     = new Size(442, 170);
			tableLayoutPanel1.TabIndex = 7;
			// 
			// panel1
			// 
			panel1.Controls.Add(_numericUpDown);
			panel1.Controls.Add(label1);
			panel1.Dock     = DockStyle.Fill;
			panel1.Location = new Point(150, 0);
			panel1.Margin   = new Padding(0);
			panel1.Name     = "panel1";
			panel1.Padding  = new Padding(3, 0, 3, 0);
			panel1.Size     = new Size(167, 170);
			panel1.TabIndex = 7;
			// 
			// panel2
			// 
			panel2.Controls.Add(_goToButton);
			panel2.Controls.Add(label2);
			panel2.Controls.Add(_cancelButton);
			panel2.Dock     = DockStyle.Fill;
			panel2.Location = new Point(317, 0);
			panel2.Margin   = new Padding(0, 0, 0, 0);
			panel2.Name     = "panel2";
			panel2.Padding  = new Padding(2, 0, 3, 3);
			panel2.Size     = new Size(125, 170);
			panel2.TabIndex = 8;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Dock     = DockStyle.Top;
			label2.Location = new Point(2, 0);
			label2.Name     = "label2";
			label2.Size     = new Size(0, 13);
			label2.TabIndex = 5;
			// 
			// GoToDialogBox
			// 
			AutoScaleMode = AutoScaleMode.None;
			AutoSize      = true;
			Controls.Add(tableLayoutPanel1);
			Name     = "GoToDialogBox";
			Size     = new Size(442, 170);
			KeyDown += GoToDialogBox_KeyDown;
			((ISupportInitialize) _numericUpDown).EndInit();
			_DirectionGroupBox.ResumeLayout(false);
			_DirectionGroupBox.PerformLayout();
			tableLayoutPanel1.ResumeLayout(false);
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			ResumeLayout(false);
		}

		#endregion
	}
}
