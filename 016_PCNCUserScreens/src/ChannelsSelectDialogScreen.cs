/*
 * Dialog for assigning two different channels to the screen manager's two selected-channel slots.
 * Two owner-drawn list boxes each list every enabled channel, and whichever box activeListBox
 * names receives S-key navigation and a dotted frame on its selected row. Every selection change
 * re-evaluates whether OK is enabled. OK writes both selections to SelectedChannels, first moving
 * the active channel if it is in neither, and closes the dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
	/// <summary>
	/// Диалоговое окно для выбора каналов
	/// </summary>
	public class ChannelsSelectDialogScreen : PcNcTerminalCommon.BaseUserDialogScreen
	{
		/// <summary>
		/// Делегат для работы с контролами из потоков
		/// </summary>
		private delegate void DlgUpdatePanels(
			PcNcTerminalCommon.IPCNCPanel fPanel
			, PcNcTerminalCommon.IPCNCPanel mPanel
			, PcNcTerminalCommon.IPCNCPanel sPanel);
		/// <summary>
		/// The box that S keys 1 and 4 move within and that Tab or S key 7 toggles. It starts as
		/// listBox1, and DrawChannelItem frames the selection only in this box.
		/// </summary>
		System.Windows.Forms.ListBox activeListBox;
		private System.ComponentModel.IContainer components;
		private DravoTra.BaseControlPanel baseControlPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.ListBox listBox2;
		/// <summary>
		/// Конструктор
		/// </summary>
		public ChannelsSelectDialogScreen()
		{
			InitializeComponent();
			// Items are drawn by DrawChannelItem because DrawMode is OwnerDrawFixed.
			listBox1.DisplayMember = "Number";
			listBox2.DisplayMember = "Number";
			activeListBox = listBox1;
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			// The base result is returned unchanged after both lists have been filled.
			ErrorCodes res = base.InitControl(server, activate);
			UpdateChannels();
			return res;
		}

		private void UpdateChannels()
		{
			// Both lists are cleared and refilled from EnabledChannelsList with the same channel
			// objects. The one equal to SelectedChannels[0] is preselected on the left and the one
			// equal to SelectedChannels[1] on the right.
			DlgVoid doSafe = delegate()
			{
								listBox1.Items.Clear();
								listBox2.Items.Clear();
								// With no server both lists stay empty, so both selections are
								// null and OK stays disabled.
								if (_Server == null)
									return ;
								_Server.EnabledChannelsList.ForEach(channel =>
																	{
										int num;
										// Items.Add returns the new row index, which SetSelected
										// needs. Selecting a row raises SelectedIndexChanged and
										// so refreshes the panels.
										num = listBox1.Items.Add(channel);
										if (_ScreenManager.SelectedChannels[0] == channel)
										{
											listBox1.SetSelected(num, true);
										}
										num = listBox2.Items.Add(channel);
										if (_ScreenManager.SelectedChannels[1] == channel)
										{
											listBox2.SetSelected(num, true);
										}
								});
			};
			SafeInvoke(doSafe);
		}

		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			base.UpdateInterfaceSettings(interfaceSettings);
			// Row height follows the control font, and the cast truncates, for example 15.6
			// becomes 15.
			listBox1.ItemHeight = (int)interfaceSettings.ControlFont.GetHeight();
			listBox2.ItemHeight = (int)interfaceSettings.ControlFont.GetHeight();
		}

		#region UserScreen methods
		/// <summary>
		/// Обработка обновления панелей кнопок.
		/// </summary>
		/// <param name="fPanel">Панель кнопок F</param>
		/// <param name="mPanel">Панель кнопок M</param>
		/// <param name="sPanel">Панель кнопок S</param>
		public override void UpdatePanels(
			PcNcTerminalCommon.IPCNCPanel fPanel
			, PcNcTerminalCommon.IPCNCPanel mPanel
			, PcNcTerminalCommon.IPCNCPanel sPanel)
		{
			// From another thread the update is queued with BeginInvoke, so this call returns
			// before the panels change.
			if (InvokeRequired)
			{
				BeginInvoke(new DlgUpdatePanels(SafeUpdatePanels), new object[] { fPanel, mPanel, sPanel });
			}
			else
			{
				SafeUpdatePanels(fPanel, mPanel, sPanel);
			}
		}

		private void SafeUpdatePanels(
			PcNcTerminalCommon.IPCNCPanel fPanel
			, PcNcTerminalCommon.IPCNCPanel mPanel
			, PcNcTerminalCommon.IPCNCPanel sPanel)
		{
			// SelectedItem is null when a box has no selection.
			AbstractChannel ch1 = (AbstractChannel)listBox1.SelectedItem;
			AbstractChannel ch2 = (AbstractChannel)listBox2.SelectedItem;

			fPanel.Buttons[0].ButtonText = "ОК";
			fPanel.Buttons[1].ButtonText = "Отмена";

			// OK needs two selections with different numbers, each with channel_enabled equal to
			// 1. The array is indexed by Number minus 1, so channel 3 reads element 2.
			if (ch1 == null 
					|| ch2 == null 
                    || ch1.Number == ch2.Number
                    || _Server.MachParams._NcMachParam_t.ChannelMachParam[ch1.Number-1].channel_enabled != 1
                    || _Server.MachParams._NcMachParam_t.ChannelMachParam[ch2.Number-1].channel_enabled != 1)
                fPanel.Buttons[0].ButtonEnabled = false;
            else
                fPanel.Buttons[0].ButtonEnabled = true;

			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Tab, true);
		}
		/// <summary>
		/// Handle click on F panel.
		/// </summary>
		/// <param name="button">Reference to button IPCNCButton interface.</param>
		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
				case 0:
					// Compares references, so it also stops the dialog when both boxes have no
					// selection.
					if (listBox1.SelectedItem == listBox2.SelectedItem)
					{
						System.Windows.Forms.MessageBox.Show("Нужно выбрать разные каналы!");
						return;
					}
					// If the active channel is in neither new selection, it is replaced by the
					// pick for the slot it occupied. For example, with slots (1, 2), active
					// channel 2 and a new choice of (3, 4), slot 0 is not active, so channel 4
					// becomes active.
					if (_ScreenManager.ActiveChannel != listBox1.SelectedItem
						&& _ScreenManager.ActiveChannel != listBox2.SelectedItem)
					{
						if (_ScreenManager.SelectedChannels[0] == _ScreenManager.ActiveChannel)
						{
							ActivateChannel((AbstractChannel) listBox1.SelectedItem);
							}else
						{
							ActivateChannel((AbstractChannel)listBox2.SelectedItem);
						}
				}
					_ScreenManager.SelectedChannels[0] = (AbstractChannel) listBox1.SelectedItem;
					_ScreenManager.SelectedChannels[1] = (AbstractChannel) listBox2.SelectedItem;
					// Both slots are written before the screen manager is told to apply them.
					_ScreenManager.UpdateSelectedChannels();


					Close();
					break;
				case 1:
					Close();
					break;
			}
		}

		private void ActivateChannel(AbstractChannel abstractChannel)
		{
			// A null channel leaves both the screen manager's and the server's active channel
			// unchanged.
			if (abstractChannel != null)
			{
				_ScreenManager.ActiveChannel = abstractChannel;
				_Server.NcPanelActChannel = abstractChannel;
			}
		}

		/// <summary>
		/// Handle click on S panel.
		/// </summary>
		/// <param name="button">Reference to button IPCNCButton interface.</param>
		public override void OnSPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
				case 1:
					// With no selection (-1) moving up does nothing, while moving down selects row
					// 0 because -1 is below Count minus 1.
					if (activeListBox.SelectedIndex > 0)
						activeListBox.SelectedIndex--;
					break;
				case 4:
					if (activeListBox.SelectedIndex < activeListBox.Items.Count - 1)
						activeListBox.SelectedIndex++;
					break;
				case 7:
					// Same toggle as TabButtonPress. Refresh below redraws the dotted frame in the
					// new box.
					activeListBox = activeListBox == listBox1 ? listBox2 : listBox1;
					activeListBox.Focus();
					break;
			}
			Refresh();
		}

		#endregion Overridable UserScreen methods
		void listBox_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			DrawChannelItem(sender, e);
		}

		private void DrawChannelItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			// A dotted, 1-pixel pen in the item's foreground colour, used for the frame around the
			// selection in the active box.
			Brush actForeBrush = new SolidBrush(e.ForeColor);
			var p = new Pen(actForeBrush);
			p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
			p.Width = 1;

			e.DrawBackground();
			// Index -1 occurs when a box has no items, so only the background and focus rectangle
			// are drawn.
			if (e.Index < 0)
			{
				e.DrawFocusRectangle();
				return;
			}
			// The active channel gets a "(*)" suffix, so channel 2 is drawn as "2(*)".
			if ((AbstractChannel) ((System.Windows.Forms.ListBox) sender).Items[e.Index] == _ScreenManager.ActiveChannel)
			{
                e.Graphics.DrawString(((AbstractChannel)((System.Windows.Forms.ListBox)sender).Items[e.Index]).Number.ToString()+"(*)",
					e.Font, actForeBrush, e.Bounds, StringFormat.GenericDefault);
			}
			else
			{
                e.Graphics.DrawString(((AbstractChannel)((System.Windows.Forms.ListBox)sender).Items[e.Index]).Number.ToString(),
					e.Font, actForeBrush, e.Bounds, StringFormat.GenericDefault);
			}
			// Only the selected row of the active box gets the dotted frame.
			if ((System.Windows.Forms.ListBox)sender == activeListBox && e.Index == ((System.Windows.Forms.ListBox)sender).SelectedIndex)
				e.Graphics.DrawRectangle(p, e.Bounds);
			e.DrawFocusRectangle();
		}
		
		
		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Re-evaluates OK and redraws both boxes so the frame and marker follow the new
			// selection.
			UpdatePanels();
			this.Refresh();
		}

		public override void TabButtonPress()
		{
			activeListBox = activeListBox == listBox1 ? listBox2 : listBox1;
			activeListBox.Focus();
			Refresh();
		}

		#region Component Designer generated code
		/// <summary>
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Обязательный метод для поддержки конструктора - не изменяйте
		/// содержимое данного метода при помощи редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.baseControlPanel1 = new DravoTra.BaseControlPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.listBox2 = new System.Windows.Forms.ListBox();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// baseControlPanel1
			// 
			this.baseControlPanel1.Active = false;
			this.baseControlPanel1.BackColor = System.Drawing.SystemColors.Control;
			this.baseControlPanel1.ControlBackColor = System.Drawing.SystemColors.Control;
			this.baseControlPanel1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.baseControlPanel1.ControlFontLargeSize = 1.25F;
			this.baseControlPanel1.ControlFontSmallSize = 0.75F;
			this.baseControlPanel1.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.baseControlPanel1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.baseControlPanel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.baseControlPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.baseControlPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.baseControlPanel1.HeaderBackColor = System.Drawing.Color.Empty;
			this.baseControlPanel1.HeaderFont = null;
			this.baseControlPanel1.HeaderForeColor = System.Drawing.Color.Empty;
			this.baseControlPanel1.HeaderText = "Выбор каналов";
			this.baseControlPanel1.Location = new System.Drawing.Point(0, 0);
			this.baseControlPanel1.Name = "baseControlPanel1";
			this.baseControlPanel1.Size = new System.Drawing.Size(478, 33);
			this.baseControlPanel1.TabIndex = 1;
			this.baseControlPanel1.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.5F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 47.5F));
			this.tableLayoutPanel1.Controls.Add(this.listBox1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.listBox2, 2, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 33);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(478, 284);
			this.tableLayoutPanel1.TabIndex = 2;
			// 
			// listBox1
			// 
			this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Location = new System.Drawing.Point(3, 3);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(221, 278);
			this.listBox1.TabIndex = 0;
			this.listBox1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_DrawItem);
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// listBox2
			// 
			this.listBox2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listBox2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBox2.FormattingEnabled = true;
			this.listBox2.Location = new System.Drawing.Point(253, 3);
			this.listBox2.Name = "listBox2";
			this.listBox2.Size = new System.Drawing.Size(222, 278);
			this.listBox2.TabIndex = 1;
			this.listBox2.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_DrawItem);
			this.listBox2.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
			// 
			// ChannelsSelectDialogScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.baseControlPanel1);
			this.Name = "ChannelsSelectDialogScreen";
			this.Size = new System.Drawing.Size(478, 317);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code
	}
}
