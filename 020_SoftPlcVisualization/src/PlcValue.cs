/*
 * Displays a value from common PLC memory in a label, decoded as a single bit, a 32-bit integer or
 * a double according to ValueType. Initialize stores the server in the base server field. Each
 * UpdateData call reads the needed bytes from the configured address and replaces the label text.
 * A failed read leaves the previous text, and a decoding exception is logged.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using FBComponents;

namespace SoftPlcVisualization
{
	/// <summary>
    /// 設備狀態顯示
    /// </summary>
	public class PlcValue : PlcGraphBaseObject
    {
        #region Attributes
        /// <summary>
        /// Its numeric value is passed as the read length (1 byte for Bit, 4 for Digital); Analog
        /// reads the 8 bytes of a double.
        /// </summary>
        private TypeValue valueType;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelValue;

        #endregion

        #region Public Properties

        /// <summary>
        /// This writes straight to the label, and the next successful UpdateData overwrites it.
        /// </summary>
        public string TextValue
        {
            get => labelValue.Text;
            set => labelValue.Text = value;
        }
        public Font FontValue
        {
            get => labelValue.Font;
            set => labelValue.Font = value;
        }
        public Color ForeColorValue
        {
            get => labelValue.ForeColor;
            set => labelValue.ForeColor = value;
        }
        public Color BackColorValue
        {
            get => labelValue.BackColor;
            set => labelValue.BackColor = value;
        }
        
        public TypeValue ValueType
        {
            get => valueType;
            set => valueType = value;
        }
        #endregion

        public PlcValue()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true; // 是否使用雙緩存 避免撕裂
        }

        /// <summary>
        /// 綁定PC-NC服務以便後續使用
        /// </summary>
        /// <param name="server">server</param>
        public override void Initialize(AbstractServer server)
        {
            // A null server leaves any earlier one in place. UpdateData dereferences server
            // without a check, so Initialize must have supplied one first.
            if(server != null)
            {
                this.server = server;
            }
        }

        /// <summary>
        /// 更新數
        /// </summary>
        public override void UpdateData()
        {
            /// 獲取普通PLC內存數據
            byte[] g_CommonPlcMemData = null;
            ErrorCodes ret = server.NcFunctions.GetCommonPlcMemData(commonPlcMemoryAdressByte, valueType == TypeValue.Analog ? sizeof(double) : (uint)valueType, out g_CommonPlcMemData);
            // Any code other than NoError returns before decoding, so the label keeps its last
            // text.
            if(ret != ErrorCodes.NoError)
            {
                return;
            }

            try
            {
                switch (valueType)
                {
                    case TypeValue.Bit:
                        // BitArray numbers bits least-significant first within each byte. With the
                        // single byte read, commonPlcMemoryBit 0 to 7 selects a bit, while 8 or
                        // more throws and is logged.
                        BitArray bitArray = new BitArray(g_CommonPlcMemData);
                        // Convert.ToUInt16 turns the bool into 1 or 0, so the label shows a digit
                        // rather than True or False.
                        labelValue.Text = Convert.ToUInt16(bitArray[commonPlcMemoryBit]).ToString(); // 獲取某一位變化後的值
                        break;
                    case TypeValue.Digital:
                        // The bytes are interpreted in the machine's byte order, as given by
                        // BitConverter.IsLittleEndian.
                        labelValue.Text = BitConverter.ToInt32(g_CommonPlcMemData, 0).ToString(); // 轉為整數
                        break;
                    case TypeValue.Analog:
                        // ToString uses the current culture, so the decimal separator depends on
                        // regional settings; for example, 1.5 may appear as 1,5.
                        labelValue.Text = BitConverter.ToDouble(g_CommonPlcMemData, 0).ToString(); // 轉為浮點數double或float
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

        }

        #region Component Designer generated code
        /// <summary>
        /// 釋放資源
        /// </summary>
        /// <param name="disposing">如果release管理資源為true；否則爲false</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// 元件設計必須的方法 - 不能修改這個方法
        /// </summary>
        private void InitializeComponent()
        {
            this.labelValue = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.labelValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelValue.Location = new System.Drawing.Point(0, 0);
            this.labelValue.Name = "labelValue";
            this.labelValue.Size = new System.Drawing.Size(94, 40);
            this.labelValue.TabIndex = 0;
            this.labelValue.Text = "value";
            this.labelValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PlcValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelValue);
            this.Name = "PlcValue";
            this.Size = new System.Drawing.Size(94, 40);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
