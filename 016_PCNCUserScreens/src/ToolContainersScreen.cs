/*
 * Shows the tool container table in an editable grid and keeps it in step with the server's copy
 * of that table and with the machine. InitControl loads the table from the kernel, wraps it with
 * the tool table in a handler that the grid shares, and subscribes to the server's change event.
 * Function keys apply edits, import or export XML or binary files, reset the table or reload it
 * from the machine. Soft keys move through the grid and toggle values. Labels are redrawn whenever
 * the grid's modified flag or selection changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
	public class ToolContainersScreen : BaseUserScreen
	{
		protected AbstractChannel _channel;
		/// <summary>
		/// Handler shared with the grid; RefreshOnDataChanged swaps its table in place and hands
		/// the same instance back to the grid.
		/// </summary>
		protected ToolContainerTableHandler m_ToolTableHandler;
		private System.ComponentModel.IContainer components = null;
		private ToolContainersControl viewControl;

		public ToolContainersScreen()
		{
			InitializeComponent();

			// Both events end in UpdatePanels, so the asterisk on the apply and return labels and
			// the enabled state of the toggle key follow the grid.
			viewControl.ModifiedChanged += new System.EventHandler(UpdateHandler);
			viewControl.TableSelectionChanged += new EventHandler(UpdateHandler);

			StandartLastButton = false;
			_CatchFocusControl = viewControl;

		}
		private void UpdateHandler(object sender, System.EventArgs e)
		{
			this.UpdatePanels();
		}
		public override EvvaVo.ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
		{
			EvvaVo.ErrorCodes ret = base.InitControl(server, activate);
			
			_ChildControls.Clear();
			_ChildControls.Add(viewControl);

			// A failed kernel load only shows a message; the handler below is still built from
			// whatever table the server currently holds.
			if (_Server.ToolContainersTable.LoadFromKernel() != ErrorCodes.NoError)
			{
				PCNCMessageBox.Show("Не удалось загрузить таблицу из станка");
			}
			m_ToolTableHandler = new ToolContainerTableHandler(_Server.ToolContainersTable.GetTable(),
				_Server.ToolTable.GetToolTable());
			viewControl.TableHandler = m_ToolTableHandler;

			_Server.ToolContainersTable.eventOnToolContainersDataChanged += OnTableDataChanged;

			viewControl.InitControl(server, activate);
			return ret;
		}

		private void OnTableDataChanged()
		{
			RefreshOnDataChanged(false);

		}
		private void RefreshOnDataChanged(bool bImperativeRefresh)
		{
			// Change notifications that carry an identical table are skipped so the grid is not
			// reloaded needlessly; file loads pass true to force the reload.
			if (!bImperativeRefresh && ToolContainersData.EqualTables(_Server.ToolContainersTable.GetTable(), m_ToolTableHandler.GetTable()))
			{
				return;
			}
			DlgVoid d = delegate ()
			{
				m_ToolTableHandler.SetTable(_Server.ToolContainersTable.GetTable());
				viewControl.TableHandler = m_ToolTableHandler;
				viewControl.ReloadTable();
			};
			// The reload touches the grid, so it is routed through SafeInvoke rather than run
			// directly on the calling thread.
			base.SafeInvoke(d);
		}

		public override void OnShowUserScreen()
		{
			viewControl.Select();
		}

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);

			if (viewControl.IsModified)
			{
				fPanel.Buttons[0].ButtonText = "Применить*";
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат*";
			}
			else
			{
				fPanel.Buttons[0].ButtonText = "Применить";
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
			}

			fPanel.Buttons[1].ButtonText = "Загрузить...";
			fPanel.Buttons[2].ButtonText = "Сохранить...";

			// The fourth key is blanked and disabled, and the click handler has no branch for its
			// index.
			fPanel.Buttons[3].ButtonText = "";
			fPanel.Buttons[3].ButtonEnabled = false;

			fPanel.Buttons[4].ButtonText = "Сбросить таблицу";
			fPanel.Buttons[5].ButtonText = "Загрузить из станка";


			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageDown, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);

			sPanel.Buttons[0].ButtonText = "Изменить значение";
			sPanel.Buttons[0].ButtonEnabled = viewControl.CanToggleValue;

		}

		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			if (button.Index == 0) // Применить
			{
				viewControl.ApplyTable();
			}
			else if (button.Index == 1) // Загрузить...
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = "Файлы таблиц контейнеров (*.tcont_xml)|*.tcont_xml|" +
					"Файлы таблиц контейнеров (*.tcont_bin)|*.tcont_bin";
				if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// FilterIndex is 1-based, so 2 selects the binary filter, which the server
					// loads itself; any other index goes through the XML loader, which fills the
					// current table that SetTable then writes back.
					if (openFileDialog.FilterIndex == 2)
					{
						if (_Server.ToolContainersTable.Load(openFileDialog.FileName) == false)
						{
							PCNCMessageBox.Show("Ошибка при загрузке таблицы контейнеров");
						}
						else
						{
							RefreshOnDataChanged(true);
						}
					}
					else
					{
						ToolContainerTable_t containersTable = _Server.ToolContainersTable.GetTable();
						if (EvvaVo.PcNcSaveLoad.LoadXml(containersTable, openFileDialog.FileName) == true)
						{
							_Server.ToolContainersTable.SetTable(containersTable);
							RefreshOnDataChanged(true);
						}
						else
						{
							PCNCMessageBox.Show("Ошибка при загрузке таблицы контейнеров");
						}
					}
				}
			}
			else if (button.Index == 2) // Сохранить
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Filter = "Файлы таблиц контейнеров (*.tcont_xml)|*.tcont_xml|" +
					"Файлы таблиц контейнеров (*.tcont_bin)|*.tcont_bin"; ;
				if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					if (saveFileDialog.FilterIndex == 2)
					{
						// Pending grid edits are applied first so the file receives what the user
						// sees rather than the last applied table.
						viewControl.ApplyTable();
						if (_Server.ToolContainersTable.SaveAs(saveFileDialog.FileName) == false)
						{
							PCNCMessageBox.Show("Не удалось сохранить таблицу в файл");
						}
					}
					else
					{
						viewControl.ApplyTable();
						if (EvvaVo.PcNcSaveLoad.SaveXml(_Server.ToolContainersTable.GetTable(),
							saveFileDialog.FileName, true) == false)
						{
							PCNCMessageBox.Show("Не удалось сохранить таблицу в файл");
					}
				}
			}
		}
			else if (button.Index == 4) // Сбросить таблицу
			{
				viewControl.ResetTable();
			}
			else if (button.Index == 5) // Загрузить из станка
			{
				if (_Server.ToolContainersTable.LoadFromKernel() != ErrorCodes.NoError)
				{
					PCNCMessageBox.Show("Не удалось загрузить таблицу из станка");
				}
				else
				{
					// Reuses the change handler, so the grid reloads only if the machine's table
					// differs from the one shown.
					OnTableDataChanged();
				}
			}
			else if (button.Index == button.ParentPanel.Buttons.Length - 1) // Назад
			{
				// Yes applies the edits before closing and No discards them; either way the screen
				// closes.
				if (viewControl.IsModified)
				{
					if (PCNCMessageBox.Show("Сохранить внесённые изменения?",
						MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
					{
						viewControl.ApplyTable();
					}
					else
					{
						Close();
						return;
					}
				}
				Close();
			}
		}
		public override void OnSPanelButtonClicked(IPCNCButton button)
		{
			if (button.Index == 0) // Изменить значение
			{
				viewControl.ToggleValue();
			}
			else
			{
				string stroka;
				if (ButtonHelpers.OnStandartSButtonClicked(button, out stroka) &&
					stroka != "")
				{
					viewControl.SendKeysToControl(stroka);
				}
			}
			// Runs after every soft key, since moving or toggling can change whether the toggle
			// key is enabled and whether the table counts as modified.
			UpdatePanels();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.viewControl = new DravoTra.ToolContainersControl();
			this.SuspendLayout();
			// 
			// viewControl
			// 
			this.viewControl.Active = false;
			this.viewControl.ControlBackColor = System.Drawing.SystemColors.Control;
			this.viewControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.viewControl.ControlFontLargeSize = 1.25F;
			this.viewControl.ControlFontSmallSize = 0.75F;
			this.viewControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.viewControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.viewControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewControl.HeaderBackColor = System.Drawing.Color.Empty;
			this.viewControl.HeaderFont = null;
			this.viewControl.HeaderForeColor = System.Drawing.Color.Empty;
			this.viewControl.Location = new System.Drawing.Point(0, 0);
			this.viewControl.Name = "toolsControl1";
			this.viewControl.Padding = new System.Windows.Forms.Padding(1);
			this.viewControl.Size = new System.Drawing.Size(447, 331);
			this.viewControl.TabIndex = 0;
			this.viewControl.TabStop = false;
			// 
			// ToolContainersScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.viewControl);
			this.Name = "ToolContainersScreen";
			this.Size = new System.Drawing.Size(447, 331);
			this.ResumeLayout(false);
		}
	}
}
