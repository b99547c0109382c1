/*
 * Shows a wheel image rotated by an angle read from common PLC memory. UpdateData reads
 * CommonPlcMemoryLength 16-bit words from the configured address and takes the first four bytes as
 * an Int32 angle in degrees. It then calls Rotate, which draws a fresh rotated copy of the
 * original wheel bitmap into the picture box. The class keeps its own address, bit, update and
 * server fields rather than using the base ones.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace SoftPlcVisualization
{
    public class PlcWheel : PlcGraphBaseObject
    {
        #region Attributes
        /// <summary>
        /// The server is stored here, not in the base class's lowercase server field. UpdateData
        /// uses it without a null check, so Initialize must have run with a non-null server first.
        /// </summary>
        protected AbstractServer Server; // PC-NC服務
        /// <summary>
        /// These fields and the matching properties below hide the base members of the same names.
        /// Code holding a PlcGraphBaseObject reference reaches the base copies, which UpdateData
        /// here never reads.
        /// </summary>
        protected uint commonPlcMemoryAdressByte = 0; // 表示地址偏移量(0~5999)*Byte
        protected int commonPlcMemoryBit = 0; // 表示某1Byte內的第幾位(bool 0 or 1)，一個Byte有8位(0~7)
        protected bool autoUpdate = true; // 自動更新
        protected int intervalUpdate = 100; // 自動更新間隔 ms

        protected Timer tmr = new Timer(); // 自動更新
        private System.ComponentModel.IContainer components; // 元件容器
        private PictureBox pictureBox1;
        /// <summary>
        /// Length in 16-bit words; UpdateData reads twice as many bytes and decodes the first four as
        /// an Int32.
        /// </summary>
        private uint commonPlcMemoryLength = 2;
        /// <summary>
        /// 旋轉圖片
        /// </summary>
        private Image mainImage = Image.FromHbitmap(SoftPlcVisualization.Properties.Resources.Wheel.GetHbitmap()); // 讀取資源文件圖片
        private Image _img;
        private float _angle;
        #endregion

        #region Public interface

        /// <summary>
        /// 記憶偏移地址
        /// </summary>
        public int CommonPlcMemoryAdressByte
        {
            get { return Convert.ToInt32(commonPlcMemoryAdressByte); }
            set { commonPlcMemoryAdressByte = Convert.ToUInt32(value); }
        }
        /// <summary>
        /// 記憶位索引
        /// </summary>
        public int CommonPlcMemoryBit
        {
            get { return commonPlcMemoryBit; }
            set { commonPlcMemoryBit = value; }
        }
        /// <summary>
        /// 是否自動更新
        /// </summary>
        public bool AutoUpdate
        {
            get { return autoUpdate; }
            // The setter also enables or disables tmr, so switching AutoUpdate off stops the timer
            // at once.
            set
            { // 設置與使用tmr連繫
                autoUpdate = value;
                tmr.Enabled = autoUpdate;
            }
        }
        /// <summary>
        /// PLC連接間隔，單位：毫秒
        /// </summary>
        public int IntervalUpdate
        {
            get { return intervalUpdate; }
            set { intervalUpdate = value; }
        }
        /// <summary>
        /// 寫入字的個數
        /// </summary>
        public uint CommonPlcMemoryLength
        {
            get { return this.commonPlcMemoryLength; }
            set { this.commonPlcMemoryLength = value; }
        }

        /// <summary>
        /// Setting Angle only stores the value; the picture changes on the next Rotate call.
        /// </summary>
        public float Angle
        {
            get { return this._angle; }
            set { this._angle = value; }
        }
        #endregion

        public PlcWheel()
        {
            this.InitializeComponent();

            this.DoubleBuffered = true; // 是否使用雙緩存 避免撕裂
        }

        /// <summary>
        /// 初始化綁定PC-NC服務，以便後續使用
        /// </summary>
        /// <param name="server">server</param>
        public override void Initialize(AbstractServer server)
        {
            if (server != null)
            {
                Server = server;
            }
        }

        /// <summary>
        /// 刷新數據
        /// </summary>
        public override void UpdateData()
        {
            /// 獲取普通PLC內存數據
            byte[] g_CommonPlcMemData = null;
            // The length is in words, so the default of 2 reads 4 bytes. A length of 1 reads only
            // 2 bytes, and the Int32 conversion below then throws and is logged.
            ErrorCodes ret = Server.NcFunctions.GetCommonPlcMemData(commonPlcMemoryAdressByte, commonPlcMemoryLength * sizeof(UInt16), out g_CommonPlcMemData);
            if (ret != ErrorCodes.NoError)
            {
                return;
            }

            try
            {
                // The integer is taken as degrees; for example, 450 turns the wheel the same as
                // 90.
                _angle = BitConverter.ToInt32(g_CommonPlcMemData, 0);
                this.Rotate();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        public void Rotate()
        {
            try
            {
                // Rotate always starts from the unrotated mainImage with the absolute angle, so
                // successive updates neither accumulate rotation nor degrade the image.
                this.pictureBox1.Image = this.rotateImage(this.mainImage, this._angle);
                // This forces a collection after each new bitmap so that bitmaps replaced on
                // earlier updates are reclaimed.
                GC.Collect();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// 圖片局部旋轉
        /// </summary>
        /// <param name="input"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        private Bitmap rotateImage(Image input, float angle)
        {
            // The output keeps the input's size, so at most angles the corners of the rotated
            // image fall outside the canvas and are cut off.
            Bitmap bm = new Bitmap(input.Width, input.Height);
            Graphics gra = Graphics.FromImage(bm);

            // Translating, rotating and translating back makes the image turn about its centre,
            // with positive angles turning clockwise on screen. Without the two translations it
            // would turn about the top-left corner and swing out of view.
            gra.TranslateTransform((float)input.Width / 2, (float)input.Height / 2);// 先换到圈轨迹的中点
            gra.RotateTransform(angle);// 再旋转
            gra.TranslateTransform(-(float)input.Width / 2, -(float)input.Height / 2);// 再从中点换到原始点
            gra.DrawImage(input, new Point(0, 0));

            return bm;
        }
        #region Component Designer generated code
        /// <summary>
        /// 釋放資源
        /// </summary>
        /// <param name="disposing">如果release管理資源為true；否則爲false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 元件設計必須的方法 - 不能修改這個方法
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = global::SoftPlcVisualization.Properties.Resources.Wheel;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(218, 219);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // PlcWheel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Name = "PlcWheel";
            this.Size = new System.Drawing.Size(218, 219);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
