using System;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;

namespace SoftPlcDeviceConfirurator
{
	/// <summary>
	/// Окно конфигурации устройств Soft PLC: дерево "конфигурация - устройства - слоты", свойства
	/// выбранного элемента и команды обмена конфигурацией с ядром (канал XData) и с XML-файлом.
	/// </summary>
	public class SoftPlcDeviceConfigForm : Form
	{
		protected SoftPlcConfig plcConfig = new SoftPlcConfig();
		protected PlcConfigHandler configHandler = new PlcConfigHandler();

		private ToolStrip toolStrip;
		private SplitContainer splitContainer;
		private TreeView treeConfig;
		private PropertyGrid propertyGrid;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel labelCfgState;
		private ToolStripStatusLabel labelModelState;

		public SoftPlcDeviceConfigForm()
		{
			InitializeComponent();

			plcConfig.SetConfigHandler(configHandler);
			plcConfig.UpdateConfigurationState += plcConfig_UpdateConfigurationState;
			configHandler.SoftPlcMsg += configHandler_SoftPlcMsg;

			UpdateTree();
			UpdateStates();
		}

		/// <summary>
		/// Связывает окно с клиентом ядра; прежняя связь снимается.
		/// </summary>
		public void Connect(ISimpleNcFunctions clientNc)
		{
			configHandler.Disconnect();
			configHandler.Connect(clientNc);
			UpdateStates();
		}

		private void InitializeComponent()
		{
			toolStrip = new ToolStrip();
			splitContainer = new SplitContainer();
			treeConfig = new TreeView();
			propertyGrid = new PropertyGrid();
			statusStrip = new StatusStrip();
			labelCfgState = new ToolStripStatusLabel();
			labelModelState = new ToolStripStatusLabel();

			toolStrip.Items.Add("Загрузить из ядра", null, (s, e) => ExecCommand(CfgOpCodes.LoadFromKernel));
			toolStrip.Items.Add("Записать в ядро", null, (s, e) => ExecCommand(CfgOpCodes.SaveToKernel));
			toolStrip.Items.Add("Открыть файл...", null, (s, e) => ExecCommand(CfgOpCodes.LoadFromFile));
			toolStrip.Items.Add("Сохранить в файл...", null, (s, e) => ExecCommand(CfgOpCodes.SaveToFile));
			toolStrip.Items.Add("Очистить", null, (s, e) => ExecCommand(CfgOpCodes.ClearConfig));
			toolStrip.Items.Add(new ToolStripSeparator());
			toolStrip.Items.Add("Добавить", null, (s, e) => AddItem());
			toolStrip.Items.Add("Удалить", null, (s, e) => RemoveItem());
			toolStrip.Items.Add("Вверх", null, (s, e) => MoveItem(true));
			toolStrip.Items.Add("Вниз", null, (s, e) => MoveItem(false));
			toolStrip.Items.Add(new ToolStripSeparator());
			toolStrip.Items.Add("Пуск ПЛК", null, (s, e) => { configHandler.StartSoftPlc(); UpdateStates(); });
			toolStrip.Items.Add("Стоп ПЛК", null, (s, e) => { configHandler.StopSoftPlc(); UpdateStates(); });

			toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;

			treeConfig.Dock = DockStyle.Fill;
			treeConfig.HideSelection = false;
			treeConfig.AfterSelect += (s, e) => propertyGrid.SelectedObject = e.Node.Tag;

			propertyGrid.Dock = DockStyle.Fill;
			propertyGrid.PropertyValueChanged += propertyGrid_PropertyValueChanged;

			splitContainer.Dock = DockStyle.Fill;
			splitContainer.Panel1.Controls.Add(treeConfig);
			splitContainer.Panel2.Controls.Add(propertyGrid);

			labelCfgState.Spring = true;
			labelCfgState.TextAlign = ContentAlignment.MiddleLeft;
			statusStrip.Items.Add(labelCfgState);
			statusStrip.Items.Add(labelModelState);

			Controls.Add(splitContainer);
			Controls.Add(toolStrip);
			Controls.Add(statusStrip);
			ClientSize = new Size(900, 550);
			splitContainer.SplitterDistance = 300;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Конфигурация устройств Soft PLC";
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			configHandler.SoftPlcMsg -= configHandler_SoftPlcMsg;
			configHandler.Disconnect();
			base.OnFormClosed(e);
		}

		/// <summary>
		/// Выполняет операцию над конфигурацией и принимает возвращённое ею состояние.
		/// </summary>
		protected virtual void ExecCommand(CfgOpCodes opCode)
		{
			CfgState state = CfgState.Edit;
			Cursor = Cursors.WaitCursor;
			try
			{
				state = plcConfig.ExecCommand(opCode);
				plcConfig.SetConfigState(state);
			}
			catch (Exception exc)
			{
				Logger.LogException(exc);
			}
			finally
			{
				Cursor = Cursors.Default;
			}
			UpdateTree();
			UpdateStates();

			if ((opCode == CfgOpCodes.LoadFromKernel || opCode == CfgOpCodes.SaveToKernel) && state != CfgState.Sync)
			{
				MessageBox.Show(this, "Ошибка обмена конфигурацией с ядром", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Конфигурации добавляет устройство, устройству - слот; при выбранном слоте слот добавляется в его устройство.
		/// </summary>
		protected virtual void AddItem()
		{
			IConfigItem item = SelectedItem() ?? plcConfig;
			if (item is SoftPlcSlot)
			{
				item = ((SoftPlcSlot)item).GetDevice();
			}
			object added = item.AddChild();
			UpdateTree();
			SelectItem(added);
		}

		protected virtual void RemoveItem()
		{
			AbstractSoftPlcItem item = SelectedItem();
			IConfigItem parent = GetParent(item);
			if (parent == null)
			{
				return;
			}
			parent.RemoveChild(item);
			UpdateTree();
		}

		protected virtual void MoveItem(bool up)
		{
			AbstractSoftPlcItem item = SelectedItem();
			IConfigItem parent = GetParent(item);
			if (parent == null)
			{
				return;
			}
			if (up)
			{
				parent.MoveUp(item);
			}
			else
			{
				parent.MoveDown(item);
			}
			UpdateTree();
		}

		private AbstractSoftPlcItem SelectedItem()
		{
			if (treeConfig.SelectedNode == null)
			{
				return null;
			}
			return treeConfig.SelectedNode.Tag as AbstractSoftPlcItem;
		}

		private IConfigItem GetParent(AbstractSoftPlcItem item)
		{
			if (item is SoftPlcDevice)
			{
				return plcConfig;
			}
			if (item is SoftPlcSlot)
			{
				return ((SoftPlcSlot)item).GetDevice();
			}
			return null;
		}

		private static string GetNodeText(object item)
		{
			string text;
			AbstractSoftPlcItem plcItem = (AbstractSoftPlcItem)item;
			if (item is SoftPlcDevice)
			{
				text = string.Format("Устройство {0}: {1}", ((SoftPlcDevice)item).Index, ((SoftPlcDevice)item).DeviceType);
			}
			else if (item is SoftPlcSlot)
			{
				text = string.Format("Слот {0}: {1}", ((SoftPlcSlot)item).Index, ((SoftPlcSlot)item).SlotType);
			}
			else
			{
				text = "Конфигурация";
			}
			if (plcItem.DescriptionSize > 0)
			{
				text += " - " + plcItem.Description;
			}
			return text;
		}

		/// <summary>
		/// Перестраивает дерево по конфигурации, сохраняя выбранный элемент.
		/// </summary>
		protected virtual void UpdateTree()
		{
			object selected = SelectedItem();

			treeConfig.BeginUpdate();
			treeConfig.Nodes.Clear();
			TreeNode root = treeConfig.Nodes.Add(GetNodeText(plcConfig));
			root.Tag = plcConfig;
			for (int d = 0; d < plcConfig.GetChildCount(); d++)
			{
				SoftPlcDevice device = plcConfig.GetDeviceAt(d);
				TreeNode deviceNode = root.Nodes.Add(GetNodeText(device));
				deviceNode.Tag = device;
				for (int s = 0; s < device.GetChildCount(); s++)
				{
					SoftPlcSlot slot = device.GetSlotAt(s);
					deviceNode.Nodes.Add(GetNodeText(slot)).Tag = slot;
				}
			}
			treeConfig.ExpandAll();
			treeConfig.EndUpdate();

			SelectItem(selected);
		}

		private void SelectItem(object item)
		{
			TreeNode node = FindNode(treeConfig.Nodes[0], item);
			treeConfig.SelectedNode = node ?? treeConfig.Nodes[0];
			propertyGrid.SelectedObject = treeConfig.SelectedNode.Tag;
		}

		private static TreeNode FindNode(TreeNode node, object item)
		{
			if (node.Tag == item)
			{
				return node;
			}
			foreach (TreeNode child in node.Nodes)
			{
				TreeNode found = FindNode(child, item);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Показывает состояние конфигурации и состояние модели ПЛК в ядре.
		/// </summary>
		protected virtual void UpdateStates()
		{
			labelCfgState.Text = "Конфигурация: " + plcConfig.StateConfig.ToString();

			SoftPlcStates state;
			if (!configHandler.IsConnected)
			{
				labelModelState.Text = "ПЛК: нет связи с ядром";
			}
			else if (configHandler.GetSoftPlcModelState(out state) != ErrorCodes.NoError)
			{
				labelModelState.Text = "ПЛК: состояние не получено";
			}
			else
			{
				labelModelState.Text = "ПЛК: " + state.ToString();
			}
		}

		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			if (treeConfig.SelectedNode != null)
			{
				treeConfig.SelectedNode.Text = GetNodeText(treeConfig.SelectedNode.Tag);
			}
			UpdateStates();
		}

		private void plcConfig_UpdateConfigurationState(object sender, EventArgs e)
		{
			UpdateStates();
		}

		/// <summary>
		/// Сообщения ядра приходят из потока приёма, поэтому обновление передаётся в поток окна.
		/// </summary>
		private void configHandler_SoftPlcMsg(object sender, SoftPlcMsgEventArgs e)
		{
			if (IsHandleCreated && !IsDisposed)
			{
				BeginInvoke(new MethodInvoker(UpdateStates));
			}
		}
	}
}
