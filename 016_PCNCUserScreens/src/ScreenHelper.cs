/*
 * Opens the tool editor for a channel's active tool. The tool table is reloaded from the kernel,
 * then the tool and edge indexes are taken from the channel's interpolation parameters; a tool
 * index of 256 or more aborts with a message.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System.Windows.Forms;

namespace PCNCUserScreens
{
    public static class ScreenHelper
    {
        public static void ShowActiveToolEditScreen(AbstractServer server, AbstractChannel channel)
        {
            server.ToolTable.LoadFromKernel();

            var toolTable = new ToolTableHandler(
                server.ToolTable.GetToolTable(),
                server.ToolContainersTable.GetTable());

            uint toolIndex = channel.IpoParams.tool_index;
            uint toolEdgeIndex = channel.IpoParams.tool_edge_index;

            if (toolIndex >= 256u)
            {
                PCNCMessageBox.Show("Активный инструмент канала не выбран");
                return;
            }

            // An edge index of 4 or more only warns; the editor then opens on edge 0.
            if (toolEdgeIndex >= 4u)
            {
                PCNCMessageBox.Show("Активная кромка инструмента не выбрана!\nПереход к первой кромке для редактирования");
            }

            var h = toolTable.GetToolHandler((int)toolIndex);

            var s = new ToolEditScreen(server, ref toolTable, h.tool_index,
                toolEdgeIndex < 4u ? (int)toolEdgeIndex : 0, true);
            s.Show();
        }
    }
}
