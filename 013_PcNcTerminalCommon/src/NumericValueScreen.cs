/*
 * Shows a modal screen where the user types a number under a caption and confirms or cancels it.
 * The OK and Cancel panel buttons and the Enter and Escape keys all lead to ReturnResult.
 * ReturnResult parses the text as an integer or a decimal and applies the optional bounds. It
 * closes the screen only once a result is set, so bad input leaves the screen open for another
 * try.
 */
using System;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using EvvaVo;
using PcNcCommClient;

namespace PcNcTerminalCommon
{
    public class NumericValueScreen : BaseUserDialogScreen
    {
        /// <summary>
        /// Holds the last accepted number; setting Value also copies it into the text box so the
        /// screen opens showing it.
        /// </summary>
        double _value = 0.0;
        public double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                textBoxValue.Text = _value.ToString();
            }
        }

            /// <summary>
            /// Limits and flags set only by the full constructor; with the default constructor,
            /// input is parsed as a decimal and no bound is checked.
            /// </summary>
            double _min = 0.0;
            double _max = 0.0;
            bool _integerOnly = false;
            bool _checkMin = false;
            bool _checkMax = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private NumericTextBox textBoxValue;

        public NumericValueScreen()
            : base()
        {
            InitializeComponent();
                    }

        /// <summary>
        /// min and max are enforced only where checkMin or checkMax is true; for example, checkMax
        /// false with max 10 accepts 15.
        /// </summary>
        public NumericValueScreen(string caption, bool integerOnly, double min, double max, bool checkMin, bool checkMax)
            : base()
        {
            InitializeComponent();
            _integerOnly = integerOnly;
            _min = min;
            _max = max;
            _checkMin = checkMin;
            _checkMax = checkMax;

            label1.Text = caption;
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // Button index 0 is OK and index 1 is cancel, which matches the index test in
            // OnFPanelButtonClicked.
            fPanel.Buttons[0].ButtonText = "OK";
            fPanel.Buttons[1].ButtonText = "Отмена";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            ReturnResult(button.Index == 0);
        }

        private void ReturnResult(bool buttonOK)
        {
            if (buttonOK)
            {

                if (_integerOnly)
                {
                    int val;
                    
                    // The invariant culture with integer style rejects "3.5" and "3,5", so a
                    // fractional entry keeps the screen open.
                    if (!int.TryParse(textBoxValue.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out val))
                    {
                        return;
                    }
                    _value = val;
                }
                else 
                {
                    // Commas become dots before the invariant parse, so "3,5" and "3.5" both give
                    // 3.5.
                    if (!double.TryParse(textBoxValue.Text.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out _value))
	                {
                        return;
	                }
                }

                // && binds tighter than ||, so each bound counts only when its own flag is set.
                if (_checkMin && _value < _min || _checkMax && _value > _max)
                {
                    return;
                }

                // _Result is set only after parsing and range checks pass; every early return
                // skips Close.
                _Result = DialogResult.OK;
            }
            else
            {
                _Result = DialogResult.Cancel;
            }
            Close();
        }

        /// <summary>
        /// Enter acts as OK and Escape as Cancel, so the value can be confirmed without the panel
        /// buttons.
        /// </summary>
        private void textBoxValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ReturnResult(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                ReturnResult(false);
            }
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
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
            this.textBoxValue = new PcNcTerminalCommon.NumericTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxValue
            // 
            this.textBoxValue.Dock = System.Windows.Forms.DockStyle.Left;
            this.textBoxValue.Location = new System.Drawing.Point(155, 10);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new System.Drawing.Size(123, 20);
            this.textBoxValue.TabIndex = 0;
            this.textBoxValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.textBoxValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxValue_KeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(5);
            this.label1.Size = new System.Drawing.Size(145, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Введите новое значение:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // NumericValueScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.Controls.Add(this.textBoxValue);
            this.Controls.Add(this.label1);
            this.Name = "NumericValueScreen";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(338, 56);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
