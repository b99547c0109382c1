/*
 * Provides a compact row with three LabFormatControl editors, for hex integers, decimal integers
 * and doubles, each after a short caption. The FormatChanged events of all three are merged into
 * one FormatChanged raised by this control. Public properties and conversion methods have no
 * storage of their own and read, write or call the matching inner editor directly. Layout is
 * recomputed on each resize by dividing the width into sixths.
 */
using System;
using WinNcTestApp.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
namespace WinNcTestApp
{
    /// <summary>
    /// Сверхкомпактный элемент-контрол.
    /// </summary>
    public class LabFormatControlEx : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Raised with this control as sender whenever any inner editor reports a change. The inner
        /// sender is not passed on, so subscribers cannot tell which editor changed.
        /// </summary>
        public event System.EventHandler<System.EventArgs> FormatChanged;

        public LabFormatControlEx()
        {
            InitializeComponent();
            // Layout is applied before the subscriptions, and the three editors share one handler.
            ReallocateControls();
            labFormatControl_dec.FormatChanged += new System.EventHandler<System.EventArgs>(OnFormatChanged);
            labFormatControl_hex.FormatChanged += new System.EventHandler<System.EventArgs>(OnFormatChanged);
            labFormatControl_dbl.FormatChanged += new System.EventHandler<System.EventArgs>(OnFormatChanged);
        }

        private void OnFormatChanged(object sender, EventArgs e)
        {
            try
            {
                // Any exception thrown by a subscriber is discarded, so it does not return to the
                // inner editor that raised the event.
                if (FormatChanged != null) FormatChanged(this, new EventArgs());
            }
            catch
            {
            }
        }

        #region Компоненты

        /// <summary>
        /// Последовательность ХХ
        /// </summary>
        protected System.Windows.Forms.Label label_hex_values;
        /// <summary>
        /// Set up in InitializeComponent as HexInteger with Use0x on and 8 integer digits.
        /// HexDigits and ConvertHexToString use it.
        /// </summary>
        protected LabFormatControl labFormatControl_hex;

        /// <summary>
        /// Set up as Integer with 6 integer digits. IntDigits and both ConvertDecToString overloads
        /// use it.
        /// </summary>
        protected LabFormatControl labFormatControl_dec;
        /// <summary>
        /// Последовательность ХХ
        /// </summary>
        protected System.Windows.Forms.Label label_dec_values;

        /// <summary>
        /// Set up as Double with 6 integer digits, 3 fraction digits and a "," separator. The three
        /// Dbl properties use it.
        /// </summary>
        protected LabFormatControl labFormatControl_dbl;
        /// <summary>
        /// Последовательность ХХ
        /// </summary>
        protected System.Windows.Forms.Label label_dbl_values;

        protected System.Windows.Forms.Label label_formats;
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        protected System.ComponentModel.IContainer components;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.label_hex_values = new System.Windows.Forms.Label();
            this.label_dec_values = new System.Windows.Forms.Label();
            this.labFormatControl_dec = new WinNcTestApp.LabFormatControl();
            labFormatControl_hex = new WinNcTestApp.LabFormatControl();
            this.labFormatControl_dbl = new WinNcTestApp.LabFormatControl();
            this.label_dbl_values = new System.Windows.Forms.Label();
            this.label_formats = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_hex_values
            // 
            label_hex_values.Location = new System.Drawing.Point(53, 0);
            label_hex_values.Name = "label_hex_values";
            label_hex_values.Size = new System.Drawing.Size(64, 26);
            label_hex_values.TabIndex = 0;
            label_hex_values.Text = "Hex";
            label_hex_values.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // 
            // label_dec_values
            // 
            label_dec_values.Location = new System.Drawing.Point(197, -1);
            label_dec_values.Name = "label_dec_values";
            label_dec_values.Size = new System.Drawing.Size(64, 26);
            label_dec_values.TabIndex = 2;
            label_dec_values.Text = "Dec";
            label_dec_values.TextAlign = System.Drawing.ContentAlignment.MiddleRight;

            // 
            // labFormatControl_dec
            // 
            this.labFormatControl_dec.DecSeparator = ",";
            this.labFormatControl_dec.FormattedDataType = WinNcTestApp.LabFormatControl.DataType.Integer;
            this.labFormatControl_dec.FractMax = ((ushort)(10));
            this.labFormatControl_dec.FractMin = ((ushort)(0));
            this.labFormatControl_dec.FractValue = ((ushort)(3));
            this.labFormatControl_dec.IntMax = ((ushort)(100));
            this.labFormatControl_dec.IntMin = ((ushort)(0));
            this.labFormatControl_dec.IntValue = ((ushort)(6));
            this.labFormatControl_dec.Location = new System.Drawing.Point(267, 4);
            this.labFormatControl_dec.Name = "labFormatControl_dec";
            this.labFormatControl_dec.Size = new System.Drawing.Size(68, 22);
            this.labFormatControl_dec.TabIndex = 3;
            this.labFormatControl_dec.Use0x = false;
            // 
            // labFormatControl_hex
            // 
            labFormatControl_hex.DecSeparator = ",";
            labFormatControl_hex.FormattedDataType = WinNcTestApp.LabFormatControl.DataType.HexInteger;
            labFormatControl_hex.FractMax = ((ushort)(10));
            labFormatControl_hex.FractMin = ((ushort)(0));
            labFormatControl_hex.FractValue = ((ushort)(3));
            labFormatControl_hex.IntMax = ((ushort)(100));
            labFormatControl_hex.IntMin = ((ushort)(0));
            labFormatControl_hex.IntValue = ((ushort)(8));
            labFormatControl_hex.Location = new System.Drawing.Point(123, 3);
            labFormatControl_hex.Name = "labFormatControl_hex";
            labFormatControl_hex.Size = new System.Drawing.Size(68, 22);
            labFormatControl_hex.TabIndex = 1;
            labFormatControl_hex.Use0x = true;
            // 
            // labFormatControl_dbl
            // 
            this.labFormatControl_dbl.DecSeparator = ",";
            this.labFormatControl_dbl.FormattedDataType = WinNcTestApp.LabFormatControl.DataType.Double;
            this.labFormatControl_dbl.FractMax = ((ushort)(10));
            this.labFormatControl_dbl.FractMin = ((ushort)(0));
            this.labFormatControl_dbl.FractValue = ((ushort)(3));
            this.labFormatControl_dbl.IntMax = ((ushort)(100));
            this.labFormatControl_dbl.IntMin = ((ushort)(0));
            this.labFormatControl_dbl.IntValue = ((ushort)(6));
            this.labFormatControl_dbl.Location = new System.Drawing.Point(398, 3);
            this.labFormatControl_dbl.Name = "labFormatControl_dbl";
            this.labFormatControl_dbl.Size = new System.Drawing.Size(106, 22);
            this.labFormatControl_dbl.TabIndex = 5;
            this.labFormatControl_dbl.Use0x = false;
            // 
            // label_dbl_values
            // 
            this.label_dbl_values.Location = new System.Drawing.Point(328, 3);
            this.label_dbl_values.Name = "label_dbl_values";
            this.label_dbl_values.Size = new System.Drawing.Size(64, 26);
            this.label_dbl_values.TabIndex = 4;
            this.label_dbl_values.Text = "Dbl";
            this.label_dbl_values.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_formats
            // 
            this.label_formats.Location = new System.Drawing.Point(3, 6);
            this.label_formats.Name = "label_formats";
            this.label_formats.Size = new System.Drawing.Size(76, 23);
            this.label_formats.TabIndex = 6;
            this.label_formats.Text = "Formats:";
            this.label_formats.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LabFormatControlEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_formats);
            this.Controls.Add(this.labFormatControl_dbl);
            this.Controls.Add(this.label_dbl_values);
            this.Controls.Add(this.labFormatControl_dec);
            this.Controls.Add(this.label_dec_values);
            this.Controls.Add(labFormatControl_hex);
            this.Controls.Add(label_hex_values);
            this.Name = "LabFormatControlEx";
            this.Size = new System.Drawing.Size(507, 150);
            this.Resize += new EventHandler(LabFormatControlEx_Resize);
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        #region Геометрия

        private void LabFormatControlEx_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        /// <summary>
        /// Выполняет размещение компонент на канве.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int cw = this.ClientSize.Width;
            int ch = this.ClientSize.Height;

            // Example: width 507 gives col_width 84. The Formats label spans 0–84, and the
            // captions are half a column (42) wide. The editors start at 126, 252 and 378, and the
            // double editor takes the remaining 129 pixels.
            int col_width = cw / 6;

            int left = 0;
            int y_lab_height = 20;
            // Same height rule as the other rows: 20 pixels, reduced to the client height when
            // that is smaller.
            if (y_lab_height > ch) { y_lab_height = ch; }

            label_formats.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;

            label_hex_values.SetBounds(left, 0, col_width / 2, y_lab_height);
            left += col_width / 2;

            labFormatControl_hex.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;

            label_dec_values.SetBounds(left, 0, col_width / 2, y_lab_height);
            left += col_width / 2;

            labFormatControl_dec.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;

            label_dbl_values.SetBounds(left, 0, col_width / 2, y_lab_height);
            left += col_width / 2;

            // The double editor gets everything left over, because it holds both an integer and a
            // fraction part.
            labFormatControl_dbl.SetBounds(left, 0, cw - left, y_lab_height);
        }

        #endregion

        #region Параметры формата

        /// <summary>
        /// Цифр в hex-формате
        /// </summary>
        public ushort HexDigits
        {
            // Passes straight through to the hex editor's IntValue, so any range limits are those
            // of the inner editor (IntMin 0, IntMax 100 as set up).
            get { return labFormatControl_hex.IntValue; }
            set { labFormatControl_hex.IntValue = value; }
        }

        /// <summary>
        /// Цифр в dec-формате
        /// </summary>
        public ushort IntDigits
        {
            get { return labFormatControl_dec.IntValue; }
            set { labFormatControl_dec.IntValue = value; }
        }
        

        /// <summary>
        /// Цифр в целой части double-формата
        /// </summary>
        public ushort DblIntDigits
        {
            get { return labFormatControl_dbl.IntValue; }
            set { labFormatControl_dbl.IntValue = value; }
        }

        /// <summary>
        /// Цифр в дробной части double-формата
        /// </summary>
        public ushort DblFractDigits
        {
            // Maps to FractValue of the double editor, which is set up with a range of 0 to 10.
            get { return labFormatControl_dbl.FractValue; }
            set { labFormatControl_dbl.FractValue = value; }
        }

        /// <summary>
        /// Разделитель в дробной части double-формата
        /// </summary>
        public string DblDecSeparator
        {
            get { return labFormatControl_dbl.DecSeparator; }
            set { labFormatControl_dbl.DecSeparator = value; }
        }

        /// <summary>
        /// Преобразование double в string
        /// </summary>
        public string ConvertDoubleToString(double d_value)
        {
            // Formats with whatever settings the double editor currently holds, so changing
            // DblFractDigits or DblDecSeparator changes later results.
            return labFormatControl_dbl.ConvertDoubleToString(d_value);
        }

        /// <summary>
        /// Преобразование int в string
        /// </summary>
        public string ConvertDecToString(int value)
        {
            // The int and uint overloads both use the decimal editor and its current IntValue.
            return labFormatControl_dec.ConvertDecToString(value);
        }

        /// <summary>
        /// Преобразование uint в string
        /// </summary>
        public string ConvertDecToString(uint value)
        {
            return labFormatControl_dec.ConvertDecToString(value);
        }

        /// <summary>
        /// Преобразование int в string
        /// </summary>
        public string ConvertHexToString(int value)
        {
            // The int and uint overloads both use the hex editor, which is set up with Use0x on.
            return labFormatControl_hex.ConvertHexToString(value);
        }

        /// <summary>
        /// Преобразование uint в string
        /// </summary>
        public string ConvertHexToString(uint value)
        {
            return labFormatControl_hex.ConvertHexToString(value);
        }

        #endregion
    }
}
