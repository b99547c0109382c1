/*
 * Edits the workpiece shape, its size and the model resolution held in
 * CuttingSimulationScreenSettings. The constructor fills the combo boxes and text boxes, then runs
 * the shape handler once so the labels and visible controls match the shape; after that the
 * handler keeps them matched whenever the shape changes. On OK, CheckAndGetValues parses the three
 * sizes into _x, _y and _z and turns the resolution into a power-of-two exponent in _scale. The
 * read-only properties then return these values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Globalization;
using PcNcTerminalCommon;
using VoxelModeling;

namespace PCNCUserScreens
{
	/// <summary>
    /// Диалог задания параметров имитации обработки.
	/// </summary>
	public class WorkpieceSettingsDialog : BaseUserDialogScreen
	{
        //###################################################################
        #region Public fields
        public float _x;
        /// <summary>
        /// Like _x, written only by CheckAndGetValues, so it stays 0 until an OK passes validation.
        /// </summary>
        public float _y;
        public float _z;

        /// <summary>
        /// Exponent of the resolution, so resolution = 2^_scale; it stays 1 until an OK passes
        /// validation.
        /// </summary>
        public int _scale = 1;
        #endregion
        //###################################################################
        #region Private fields
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Shares its location with textSize3; the shape handler shows one or the other.
        /// </summary>
        private ComboBox comboAxis;
        private Label labelRes;
        /// <summary>
        /// Limited to 16..65536, which is 2^4..2^16.
        /// </summary>
        private NumericUpDown numResolution;
        private Label labelSize3;
        private Label labelSize2;
        private Label labelSize1;
        private TextBox textSize2;
        private TextBox textSize1;
        private Label labelShape;
        private ComboBox comboShape;
        private TextBox textSize3;
        #endregion
        //###################################################################
        #region Public methods
        public WorkpieceSettingsDialog(CuttingSimulationScreenSettings settings)
        {
            InitializeComponent();

            comboShape.Items.Add("Параллелепипед");
            comboShape.Items.Add("Цилиндр");

            comboAxis.Items.Add("X");
            comboAxis.Items.Add("Y");
            comboAxis.Items.Add("Z");

            // The enum is cast to an item index, so the WorkpieceShape values must follow the item
            // order: parallelepiped, then cylinder.
            comboShape.SelectedIndex = (int)settings.Shape;
            // I1 is kept only when it names one of the three axes; any other value selects Z
            // (index 2).
            comboAxis.SelectedIndex = (settings.I1 >= 0 && settings.I1 <= 2) ? settings.I1 : 2;

            comboShape.DropDownStyle = ComboBoxStyle.DropDownList;
            comboAxis.DropDownStyle = ComboBoxStyle.DropDownList;
            // Hooked after the initial SelectedIndex so that assignment does not fire it; the
            // handler is called by hand at the end of the constructor instead.
            comboShape.SelectedIndexChanged += new EventHandler(comboShape_SelectedIndexChanged);

            textSize1.Text = settings.WorkpieceSize.X.ToString().Replace(",", ".");
            textSize2.Text = settings.WorkpieceSize.Y.ToString().Replace(",", ".");
            textSize3.Text = settings.WorkpieceSize.Z.ToString().Replace(",", ".");
            // ModelScale is an exponent, so 8 shows 256; it must lie in 4..16 to fit the box's
            // range, or NumericUpDown throws.
            numResolution.Value = (int)Math.Round(Math.Pow(2, settings.ModelScale));

            comboShape_SelectedIndexChanged(null, null);
        }

        private void comboShape_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is the cylinder: the third size box is hidden, the axis combo appears in its
            // place, and sizes 1 and 2 are relabelled as diameter and height.
            bool isCylinder = (comboShape.SelectedIndex == 1);
            textSize3.Visible = !isCylinder;
            comboAxis.Visible = isCylinder;

            if (isCylinder)
            {
                labelSize1.Text = "Диаметр, мм";
                labelSize2.Text = "Высота, мм";
                labelSize3.Text = "Ось цилиндра";
            }
            else
            {
                labelSize1.Text = "Размер по оси X, мм";
                labelSize2.Text = "Размер по оси Y, мм";
                labelSize3.Text = "Размер по оси Z, мм";
            }
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // Button 0 is handled as OK in OnFPanelButtonClicked, and every other index as Cancel.
            fPanel.Buttons[0].ButtonText = "OK";
            fPanel.Buttons[1].ButtonText = "Отмена";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            base.OnFPanelButtonClicked(button);

            if (button.Index == 0)
            {
                // A failed check returns before Close, leaving the dialog open with the bad
                // control in red.
                if (!CheckAndGetValues())
                    return;
                _Result = DialogResult.OK;
            }
            else
            {
                _Result = DialogResult.Cancel;
            }

            Close();
        }
        #endregion
        //###################################################################
        #region Private methods
        private void SetErrorState(Control c)
        {
            c.ForeColor = Color.Red;
        }

        private bool ParseString(string str, out float val)
        {
            val = 0.0f;
            return float.TryParse(str.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out val);
        }

        public WorkpieceShape Shape
        {
            get
            {
                // Any index other than 0 reads as a cylinder.
                return comboShape.SelectedIndex == 0 ? WorkpieceShape.Parallelepiped : WorkpieceShape.Cylinder;
            }
        }

        public Point3DF WorkpieceSize
        {
            get
            {
                // For a cylinder, X holds the diameter and Y the height, while Z holds whatever
                // text the hidden third box last had.
                return new Point3DF(_x, _y, _z);
            }
        }

        public int ModelScale
        {
            get { return _scale; }
        }

        public int[] Parameters
        {
            get
            {
                // Always one element, the axis index 0..2, returned whatever the shape.
                return new int[] { comboAxis.SelectedIndex };
            }
        }

        private bool CheckAndGetValues()
        {
            // Sizes are parsed in order and the first failure stops; earlier fields keep their new
            // values and the failing field becomes 0. textSize3 is parsed even while it is hidden.
            if (!ParseString(textSize1.Text, out _x))
            {
                SetErrorState(textSize1);
                return false;
            }

            if (!ParseString(textSize2.Text, out _y))
            {
                SetErrorState(textSize2);
                return false;
            }

            if (!ParseString(textSize3.Text, out _z))
            {
                SetErrorState(textSize3);
                return false;
            }

            // The value must be an exact power of two: 256 gives a base-2 logarithm of 8 and
            // passes, while 300 gives about 8.23, which differs from its rounding and is rejected.
            double scale = Math.Log((int)numResolution.Value, 2);
            if (scale != Math.Round(scale))
            {
                SetErrorState(numResolution);
                return false;
            }

            // _scale changes only after every check has passed.
            _scale = (int)scale;
            return true;
        }

        #region Component Designer generated code
        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.comboAxis = new System.Windows.Forms.ComboBox();
            this.labelRes = new System.Windows.Forms.Label();
            this.numResolution = new System.Windows.Forms.NumericUpDown();
            this.labelSize3 = new System.Windows.Forms.Label();
            this.labelSize2 = new System.Windows.Forms.Label();
            this.labelSize1 = new System.Windows.Forms.Label();
            this.textSize2 = new System.Windows.Forms.TextBox();
            this.textSize1 = new System.Windows.Forms.TextBox();
            this.labelShape = new System.Windows.Forms.Label();
            this.comboShape = new System.Windows.Forms.ComboBox();
            this.textSize3 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.numResolution)).BeginInit();
            this.SuspendLayout();
            // 
            // comboAxis
            // 
            this.comboAxis.FormattingEnabled = true;
            this.comboAxis.Location = new System.Drawing.Point(9, 103);
            this.comboAxis.Name = "comboAxis";
            this.comboAxis.Size = new System.Drawing.Size(121, 21);
            this.comboAxis.TabIndex = 22;
            this.comboAxis.Visible = false;
            // 
            // labelRes
            // 
            this.labelRes.AutoSize = true;
            this.labelRes.Location = new System.Drawing.Point(139, 140);
            this.labelRes.Name = "labelRes";
            this.labelRes.Size = new System.Drawing.Size(99, 13);
            this.labelRes.TabIndex = 21;
            this.labelRes.Text = "Разрешение (2^N)";
            // 
            // numResolution
            // 
            this.numResolution.Location = new System.Drawing.Point(9, 137);
            this.numResolution.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
            this.numResolution.Minimum = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.numResolution.Name = "numResolution";
            this.numResolution.Size = new System.Drawing.Size(120, 20);
            this.numResolution.TabIndex = 20;
            this.numResolution.Value = new decimal(new int[] {
            256,
            0,
            0,
            0});
            // 
            // labelSize3
            // 
            this.labelSize3.AutoSize = true;
            this.labelSize3.Location = new System.Drawing.Point(139, 106);
            this.labelSize3.Name = "labelSize3";
            this.labelSize3.Size = new System.Drawing.Size(114, 13);
            this.labelSize3.TabIndex = 19;
            this.labelSize3.Text = "Размер по оси Z, мм";
            // 
            // labelSize2
            // 
            this.labelSize2.AutoSize = true;
            this.labelSize2.Location = new System.Drawing.Point(139, 77);
            this.labelSize2.Name = "labelSize2";
            this.labelSize2.Size = new System.Drawing.Size(114, 13);
            this.labelSize2.TabIndex = 18;
            this.labelSize2.Text = "Размер по оси Y, мм";
            // 
            // labelSize1
            // 
            this.labelSize1.AutoSize = true;
            this.labelSize1.Location = new System.Drawing.Point(139, 48);
            this.labelSize1.Name = "labelSize1";
            this.labelSize1.Size = new System.Drawing.Size(114, 13);
            this.labelSize1.TabIndex = 17;
            this.labelSize1.Text = "Размер по оси X, мм";
            // 
            // textSize2
            // 
            this.textSize2.Location = new System.Drawing.Point(9, 74);
            this.textSize2.Name = "textSize2";
            this.textSize2.Size = new System.Drawing.Size(121, 20);
            this.textSize2.TabIndex = 16;
            this.textSize2.Text = "100";
            // 
            // textSize1
            // 
            this.textSize1.Location = new System.Drawing.Point(9, 45);
            this.textSize1.Name = "textSize1";
            this.textSize1.Size = new System.Drawing.Size(121, 20);
            this.textSize1.TabIndex = 15;
            this.textSize1.Text = "100";
            // 
            // labelShape
            // 
            this.labelShape.AutoSize = true;
            this.labelShape.Location = new System.Drawing.Point(139, 14);
            this.labelShape.Name = "labelShape";
            this.labelShape.Size = new System.Drawing.Size(99, 13);
            this.labelShape.TabIndex = 14;
            this.labelShape.Text = "Форма заготовки";
            // 
            // comboShape
            // 
            this.comboShape.FormattingEnabled = true;
            this.comboShape.Location = new System.Drawing.Point(9, 11);
            this.comboShape.Name = "comboShape";
            this.comboShape.Size = new System.Drawing.Size(121, 21);
            this.comboShape.TabIndex = 13;
            // 
            // textSize3
            // 
            this.textSize3.Location = new System.Drawing.Point(9, 103);
            this.textSize3.Name = "textSize3";
            this.textSize3.Size = new System.Drawing.Size(121, 20);
            this.textSize3.TabIndex = 23;
            this.textSize3.Text = "100";
            // 
            // WorkpieceSettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textSize3);
            this.Controls.Add(this.comboAxis);
            this.Controls.Add(this.labelRes);
            this.Controls.Add(this.numResolution);
            this.Controls.Add(this.labelSize3);
            this.Controls.Add(this.labelSize2);
            this.Controls.Add(this.labelSize1);
            this.Controls.Add(this.textSize2);
            this.Controls.Add(this.textSize1);
            this.Controls.Add(this.labelShape);
            this.Controls.Add(this.comboShape);
            this.Name = "WorkpieceSettingsDialog";
            this.Size = new System.Drawing.Size(260, 169);
            ((System.ComponentModel.ISupportInitialize)(this.numResolution)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
