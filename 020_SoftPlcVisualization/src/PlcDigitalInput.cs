/*
 * Shows one bit of common PLC memory as a toggle button and writes the user's toggles back to that
 * bit. Initialize stores the server and sets the caption. UpdateData reads the byte at the
 * configured address and checks or unchecks the button from the configured bit. A check change
 * reads that byte again, replaces only the selected bit with SetBit, writes the byte back and
 * switches the caption between TextOn and TextOff.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace SoftPlcVisualization
{
	public class PlcDigitalInput : PlcGraphBaseObject
    {
        #region Attributes
        private string textOff = "OFF";
        private string textOn = "ON";
        #endregion

        /// <summary>
        /// This is separate from the base class's lowercase server field, and the members here use
        /// only this one. UpdateData dereferences it without a check, so Initialize must have
        /// supplied a non-null server first.
        /// </summary>
        protected AbstractServer Server; // PC-NC服務
        private System.ComponentModel.IContainer components; // 元件容器
        private CheckBox MainCheckBox; // 動態元件

        #region Public Properties
        
        public string TextOff
        {
            get => textOff;
            set => textOff = value;
        }
        
        public string TextOn
        {
            get => textOn;
            set => textOn = value;
        }

        #endregion

        public PlcDigitalInput()
        {
            this.InitializeComponent();
        }      

        /// <summary>
        /// 綁定PC-NC服務
        /// </summary>
        /// <param name="server">server</param>
        public override void Initialize(AbstractServer server)
        {
            if (server != null)
            {
                Server = server;
            }

            this.UpdateStateCheckBox();
        }

        /// <summary>
        /// 更新數據
        /// </summary>
        public override void UpdateData()
        {
            /// 獲取普通PLC內存數據
            byte[] g_CommonPlcMemData = null;
            // Only one byte is read, so a CommonPlcMemoryBit from 0 to 7 selects a bit within it.
            // An index of 8 or more throws inside the try below and is only logged.
            Server.NcFunctions.GetCommonPlcMemData(commonPlcMemoryAdressByte, 1, out g_CommonPlcMemData);
            try
            {
                BitArray bitArray = new
                BitArray(g_CommonPlcMemData);
                // Assigning CheckState raises CheckedChanged when the state differs, which writes
                // the same bit back and refreshes the caption, so the text follows the PLC without
                // a separate call here.
                MainCheckBox.CheckState = bitArray[CommonPlcMemoryBit] ? CheckState.Checked : CheckState.Unchecked; // 獲取某一位變化後的值
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void MainCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Toggles made before Initialize supplied a server are ignored, and the caption is not
            // refreshed in that case.
            if (Server == null || Server.NcFunctions == null)
            {
                return;
            }

            byte[] g_CommonPlcMemData = null;
            // This is a read-modify-write of the whole byte: the fresh read keeps the other seven
            // bits as the PLC currently holds them, and only the selected bit is replaced before
            // writing back.
            Server.NcFunctions.GetCommonPlcMemData(commonPlcMemoryAdressByte, 1, out g_CommonPlcMemData);
            SetBit(ref g_CommonPlcMemData[0], CommonPlcMemoryBit, MainCheckBox.Checked);
            Server.NcFunctions.SetCommonPlcMemData(commonPlcMemoryAdressByte, 1, g_CommonPlcMemData);

            this.UpdateStateCheckBox();                
        }

        /// <summary>
        /// 更新連級元件
        /// </summary>
        private void UpdateStateCheckBox()
        {
            var check = MainCheckBox.Checked;
            if (check)
            {
                MainCheckBox.Text = textOn;
            }
            else
            {
                MainCheckBox.Text = textOff;
            }
        }
        /// <summary>
        /// Byte類型值設置某一位
        /// </summary>
        /// <param name="val">Byte類型值</param>
        /// <param name="num">num為0~7</param>
        /// <param name="bit">設為bool類型</param>
        /// <returns></returns>
        public byte SetBit(ref byte val, int num, bool bit)
        {
            // A num outside 0 to 7 throws before val is touched.
            if (num > 7 || num < 0)
            {
                throw new ArgumentException();
            }

            // Example: val 0xA5 (bits 0, 2, 5 and 7 set), num 2, bit false gives mask 0x04, and
            // val & 0xFB yields 0xA1. With bit true the OR restores 0x04, giving 0xA5.
            byte msk = 1;
            msk <<= num;
            val &= (byte)~msk;
            if (bit)
                val |= msk;

            // val is changed in place through ref and also returned, so callers may use either.
            return val;
        }

        #region Component Designer generated code
        
        /// <summary>
        /// 釋放資源
        /// </summary>
        /// <param name="disposing">如果release管理資源為true；否則爲false</param>
        protected override void Dispose( bool disposing )
        {
            // The container is disposed only on an explicit Dispose, not when called from a
            // finalizer.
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
            this.MainCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();

            this.MainCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.MainCheckBox.AutoSize = true;
            this.MainCheckBox.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.MainCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainCheckBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.MainCheckBox.Location = new System.Drawing.Point(0, 0);
            this.MainCheckBox.Name = "MainCheckBox";
            this.MainCheckBox.Size = new System.Drawing.Size(129, 134);
            this.MainCheckBox.TabIndex = 0;
            this.MainCheckBox.Text = "n/a";
            this.MainCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.MainCheckBox.UseVisualStyleBackColor = false;
            this.MainCheckBox.CheckedChanged += new System.EventHandler(this.MainCheckBox_CheckedChanged);
            // 
            // PlcDI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.MainCheckBox);
            this.Name = "PlcDI";
            this.Size = new System.Drawing.Size(129, 134);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
