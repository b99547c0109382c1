using System.Windows.Forms;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Конфигурация М-команд ПЛК: дерево "конфигурация - каналы - М-команды" и свойства выбранного
    /// узла. Конфигурация читается из ЧПУ и отправляется в ЧПУ через PlcConfigHandler, хранится в
    /// файлах *.plccfg_xml. TAB переключает дерево и свойства.
    /// </summary>
    public class PlcConfigScreen : BaseUserScreen
    {
        private TreeView _tree = new TreeView();
        private PropertyGrid _props = new PropertyGrid();
        private MCommandsConfig _config = new MCommandsConfig();
        private PlcConfigHandler _handler = new PlcConfigHandler();

        public PlcConfigScreen()
        {
            _tree.Dock = DockStyle.Left;
            _tree.Width = 300;
            _tree.HideSelection = false;
            _tree.AfterSelect += (s, e) => { _props.SelectedObject = e.Node.Tag; UpdatePanels(); };
            _props.Dock = DockStyle.Fill;
            _props.ToolbarVisible = false;
            _props.PropertyValueChanged += (s, e) => { _config.SetConfigState(ConfigState.Edit); FillTree(); };
            Controls.Add(_props);
            Controls.Add(_tree);
            _CatchFocusControl = _tree;
            _config.UpdateConfigurationState += (s, e) => UpdatePanels();
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes res = base.InitControl(server, activate);
            _handler.ClientNc = server == null ? null : server.NcFunctions;
            _config.SetConfigHandler(_handler);
            if (_config.LoadFromKernel() != ErrorCodes.NoError)
                HelpText = "Не удалось загрузить конфигурацию ПЛК из ЧПУ";
            FillTree();
            return res;
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            IConfigItem item = SelectedItem;
            fPanel.Buttons[0].ButtonText = "Отправить в ЧПУ";
            fPanel.Buttons[1].ButtonText = "Загрузить из ЧПУ";
            fPanel.Buttons[2].ButtonText = "Загрузить...";
            fPanel.Buttons[3].ButtonText = "Сохранить...";
            fPanel.Buttons[4].ButtonText = item is PlcChannel ? "Добавить М-команду" : "Добавить канал";
            fPanel.Buttons[4].ButtonEnabled = item is MCommandsConfig || item is PlcChannel;
            fPanel.Buttons[5].ButtonText = "Удалить";
            fPanel.Buttons[5].ButtonEnabled = item is PlcChannel || item is PlcMCommand;
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            ButtonHelpers.FillStandartSButtons(sPanel, false, true);
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    if (_config.SaveToKernel() != ErrorCodes.NoError)
                        PCNCMessageBox.Show("Не удалось отправить конфигурацию ПЛК в ЧПУ");
                    break;
                case 1:
                    if (_config.LoadFromKernel() != ErrorCodes.NoError)
                        PCNCMessageBox.Show("Не удалось загрузить конфигурацию ПЛК из ЧПУ");
                    break;
                case 2:
                    _config.LoadFromFile();
                    break;
                case 3:
                    _config.SaveToFile();
                    break;
                case 4:
                    if (SelectedItem is MCommandsConfig || SelectedItem is PlcChannel)
                    {
                        SelectedItem.AddChild();
                        _config.SetConfigState(ConfigState.Edit);
                    }
                    break;
                case 5:
                    TreeNode node = _tree.SelectedNode;
                    if (node != null && node.Parent != null)
                    {
                        ((IConfigItem)node.Parent.Tag).RemoveChild(node.Index);
                        _config.SetConfigState(ConfigState.Edit);
                    }
                    break;
            }
            FillTree();
            UpdatePanels();
        }

        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            string keys;
            if (ButtonHelpers.OnStandartSButtonClicked(button, out keys) && keys != "")
            {
                _tree.Focus();
                SendKeys.Send(keys);
            }
        }

        public override void TabButtonPress()
        {
            if (_tree.Focused)
                _props.Focus();
            else
                _tree.Focus();
        }

        private IConfigItem SelectedItem
        {
            get { return _tree.SelectedNode == null ? null : (IConfigItem)_tree.SelectedNode.Tag; }
        }

        /// <summary>
        /// Перестраивает дерево, сохраняя выбор по пути индексов.
        /// </summary>
        private void FillTree()
        {
            string path = _tree.SelectedNode == null ? "" : _tree.SelectedNode.FullPath;
            _tree.BeginUpdate();
            _tree.Nodes.Clear();
            TreeNode root = _tree.Nodes.Add("Конфигурация ПЛК");
            root.Tag = _config;
            for (int c = 0; c < _config.GetChildCount(); c++)
            {
                PlcChannel chan = _config.GetChannelAt(c);
                TreeNode chanNode = root.Nodes.Add("Канал " + chan.ChanNumber + " " + chan.ChanUserName);
                chanNode.Tag = chan;
                for (int m = 0; m < chan.GetChildCount(); m++)
                {
                    PlcMCommand cmd = chan.GetMCommandAt(m);
                    chanNode.Nodes.Add(cmd.CommandName).Tag = cmd;
                }
            }
            _tree.ExpandAll();
            _tree.SelectedNode = FindNode(_tree.Nodes, path) ?? root;
            _tree.EndUpdate();
        }

        private static TreeNode FindNode(TreeNodeCollection nodes, string path)
        {
            foreach (TreeNode n in nodes)
            {
                if (n.FullPath == path)
                    return n;
                TreeNode found = FindNode(n.Nodes, path);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
