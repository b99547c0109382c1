/*
 * Abstract UserControl base for the PLC display controls. It holds the memory location (byte
 * address and bit index) and the update settings that derived controls read. Derived classes
 * implement Initialize to receive the server and UpdateData to read PLC memory and redraw.
 */
using System.Windows.Forms;
using EvvaVo;

namespace SoftPlcVisualization
{
	public abstract class PlcGraphBaseObject : UserControl, IPlcGraphObject
    {
        protected AbstractServer server; // PC-NC服務
        protected uint commonPlcMemoryAdressByte = 0; // 表示地址偏移量(0~5999)*Byte
        protected int commonPlcMemoryBit = 0; // 表示某1Byte內的第幾位(bool 0 or 1)，一個Byte有8位(0~7)
        /// <summary>
        /// AutoUpdate and IntervalUpdate are only stored here; nothing in this class acts on them.
        /// </summary>
        protected bool autoUpdate = true; // 自動更新
        protected int intervalUpdate = 100; // 自動更新間隔 ms

        /// <summary>
        /// 記憶偏移地址
        /// </summary>
        public int CommonPlcMemoryAdressByte
        {
            get => System.Convert.ToInt32(commonPlcMemoryAdressByte);
            // The value is kept as uint, so setting a negative value such as -1 makes
            // Convert.ToUInt32 throw OverflowException.
            set => commonPlcMemoryAdressByte = System.Convert.ToUInt32(value);
        }
        /// <summary>
        /// 記憶位索引
        /// </summary>
        public int CommonPlcMemoryBit
        {
            get => commonPlcMemoryBit;
            set => commonPlcMemoryBit = value;
        }
        /// <summary>
        /// 是否自動更新
        /// </summary>
        public bool AutoUpdate
        {
            get => autoUpdate;
            set => autoUpdate = value;
        }
        /// <summary>
        /// PLC連接間隔，單位：毫秒
        /// </summary>
        public int IntervalUpdate
        {
            get => intervalUpdate;
            set => intervalUpdate = value;
        }

        /// <summary>
        /// 刷新數據
        /// </summary>
        public abstract void UpdateData();
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="server">server</param>
        public abstract void Initialize(AbstractServer server);
    }
}
