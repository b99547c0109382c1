/*
 * Edits the simulation parameters held in a CuttingSimulationScreenSettings. The constructor
 * copies them into the controls, the two function-panel buttons labelled by UpdatePanels end the
 * dialog, and on OK the six text boxes are parsed back before the dialog closes. The workpiece
 * shift and orientation are kept twice, as float fields and as text: the property setters write
 * both, while CheckAndGetValues refreshes the fields from the text. The other settings have no
 * backing field and are read straight from the combo box, up-down box and check boxes, so a caller
 * reads every property after the dialog reports OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PcNcTerminalCommon;
using VoxelModeling;
using System.Globalization;

namespace PCNCUserScreens
{
	/// <summary>
    /// Диалог задания параметров имитации обработки.
	/// </summary>
	public class CuttingParamsDialog : BaseUserDialogScreen
	{
        //###################################################################
        #region Public fields
        public float _x;
        /// <summary>
        /// Like _x, written by its property setter and overwritten by CheckAndGetValues on OK; a
        /// text box that fails to parse leaves its field at 0.
        /// </summary>
        public float _y;
        public float _z;
        public float _phi;
        public float _theta;
        public float _psi;
        #endregion
        //###################################################################
        #region Private fields
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The six text boxes hold the values as text with a dot decimal separator; they show "0.0"
        /// until the constructor writes the settings in.
        /// </summary>
        private TextBox textX;
        private TextBox textY;
        private TextBox textZ;
        private GroupBox groupBox1;
        /// <summary>
        /// The item order set in the constructor (turning at 0, milling at 1) is what CuttingMode
        /// casts to and from the enum.
        /// </summary>
        private ComboBox comboMode;
        private Label label1;
        /// <summary>
        /// Limited to 1..1000 with 30 as the designer default; the label gives the unit as
        /// milliseconds.
        /// </summary>
        private NumericUpDown numPeriod;
        private Label label2;
        private CheckBox checkStopOnErrors;
        private CheckBox checkUsePrgStart;
        private GroupBox groupBox2;
        private TextBox textPhi;
        private TextBox textPsi;
        private TextBox textTheta;
        private CheckBox check5Dopt;
        private CheckBox checkCollision;
        private CheckBox dataFiltration;
        #endregion
        //###################################################################
        #region Public methods
        public CuttingParamsDialog(CuttingSimulationScreenSettings settings)
        {
            // InitializeComponent must run first, because every property setter below writes into
            // controls it creates.
            InitializeComponent();

            // Items must exist before CuttingMode is assigned below, since SelectedIndex can only
            // point at an existing item.
            comboMode.Items.Add("Токарный");
            comboMode.Items.Add("Фрезерный");
            comboMode.SelectedIndex = 0;
            // DropDownList blocks free text, so SelectedIndex always names a listed item.
            comboMode.DropDownStyle = ComboBoxStyle.DropDownList;

            // Each setter stores the value and shows it in its text box, so fields and text start
            // out matching.
            X = settings.ZeroShift.X;
            Y = settings.ZeroShift.Y;
            Z = settings.ZeroShift.Z;
            Phi = settings.Orientation.Phi;
            Theta = settings.Orientation.Theta;
            Psi = settings.Orientation.Psi;
            CuttingMode = settings.CuttingMode;
            // NumericUpDown throws ArgumentOutOfRangeException outside 1..1000, so ThreadPeriod
            // must lie in that range.
            DataThreadPeriod = settings.ThreadPeriod;
            WatchPrgStart = settings.WatchProgrammedStart;
            StopOnErrors = settings.StopOnErrors;
            Optimization5D = settings.Optimization5D;
            CollisionDetectionMode = settings.CollisionDetectionMode;
            DataFiltration = settings.DataFiltration;
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // Button 0 acts as OK and button 1 as Cancel in OnFPanelButtonClicked.
            base.UpdatePanels(fPanel, mPanel, sPanel);

            fPanel.Buttons[0].ButtonText = "OK";
            fPanel.Buttons[1].ButtonText = "Отмена";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            base.OnFPanelButtonClicked(button);

            // Index 0 is OK; any other index cancels without parsing.
            if (button.Index == 0)
            {
                // On a parse failure the method returns before Close, leaving the dialog open with
                // the bad box in red.
                if (!CheckAndGetValues())
                    return;
                _Result = DialogResult.OK;
            }
            else
            {
                _Result = DialogResult.Cancel;
            }

            // Reached for Cancel and for a validated OK; _Result tells the caller which.
            Close();
        }
        #endregion
        //###################################################################
        #region Private methods
        private void SetErrorState(Control c)
        {
            // Only the text colour changes; the box keeps the text for the user to correct.
            c.ForeColor = Color.Red;
        }

        private bool ParseString(string str, out float val)
        {
            // A comma becomes a dot and the invariant culture parses it, so "12,5" and "12.5" both
            // give 12.5; on failure val ends as 0.
            val = 0.0f;
            return float.TryParse(str.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out val);
        }

        public float X
        {
            get { return _x; }
            set
            {
                _x = value;
                // ToString follows the current culture, so a comma separator is swapped for a dot;
                // ParseString reads either form back.
                textX.Text = _x.ToString().Replace(",", ".");
            }
        }
        public float Y
        {
            get { return _y; }
            set
            {
                _y = value;
                textY.Text = _y.ToString().Replace(",", ".");
            }
        }
        public float Z
        {
            get { return _z; }
            set
            {
                _z = value;
                textZ.Text = _z.ToString().Replace(",", ".");
            }
        }
        public float Phi
        {
            get { return _phi; }
            set
            {
                _phi = value;
                textPhi.Text = _phi.ToString().Replace(",", ".");
            }
        }
        public float Theta
        {
            get { return _theta; }
            set
            {
                _theta = value;
                textTheta.Text = _theta.ToString().Replace(",", ".");
            }
        }
        public float Psi
        {
            get { return _psi; }
            set
            {
                _psi = value;
                textPsi.Text = _psi.ToString().Replace(",", ".");
            }
        }

        public CuttingSimulationMode CuttingMode
        {
            get
            {
                // The enum comes from the item position, so its values must match the item order 0
                // and 1; setting a value with no item throws.
                return (CuttingSimulationMode)comboMode.SelectedIndex;
            }
            set
            {
                comboMode.SelectedIndex = (int)value;
            }
        }

        public int DataThreadPeriod
        {
            get
            {
                // Value is a decimal; the int cast drops any fraction.
                return (int)numPeriod.Value;
            }
            set
            {
                numPeriod.Value = value;
            }
        }

        public bool WatchPrgStart
        {
            get
            {
                return checkUsePrgStart.Checked;
            }
            set
            {
                checkUsePrgStart.Checked = value;
            }
        }

        public bool StopOnErrors
        {
            get
            {
                return checkStopOnErrors.Checked;
            }
            set
            {
                checkStopOnErrors.Checked = value;
            }
        }

        public bool Optimization5D
        {
            get
            {
                return check5Dopt.Checked;
            }
            set
            {
                check5Dopt.Checked = value;
            }
        }

        public bool CollisionDetectionMode
        {
            get
            {
                return checkCollision.Checked;
            }
            set
            {
                checkCollision.Checked = value;
            }
        }

        public bool DataFiltration
        {
            get
            {
                return dataFiltration.Checked;
            }
            set
            {
                dataFiltration.Checked = value;
            }
        }

        private bool CheckAndGetValues()
        {
            // Boxes are checked in the order X, Y, Z, Phi, Theta, Psi and the first failure stops;
            // fields parsed before it already hold their new values, and the failing one is set to
            // 0.
            if (!ParseString(textX.Text, out _x))
            {
                SetErrorState(textX);
                return false;
            }

            if (!ParseString(textY.Text, out _y))
            {
                SetErrorState(textY);
                return false;
            }

            if (!ParseString(textZ.Text, out _z))
            {
                SetErrorState(textZ);
                return false;
            }

            if (!ParseString(textPhi.Text, out _phi))
            {
                SetErrorState(textPhi);
                return false;
            }

            if (!ParseString(textTheta.Text, out _theta))
            {
                SetErrorState(textTheta);
                return false;
            }

            if (!ParseString(textPsi.Text, out _psi))
            {
                SetErrorState(textPsi);
                return false;
            }

            return true;
        }

        #region Component Designer generated code
        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not from a finalizer; the
            // base class releases the rest.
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
            this.textX = new System.Windows.Forms.TextBox();
            this.textY = new System.Windows.Forms.TextBox();
            this.textZ = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboMode = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numPeriod = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.checkStopOnErrors = new System.Windows.Forms.CheckBox();
            this.checkUsePrgStart = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textPhi = new System.Windows.Forms.TextBox();
            this.textPsi = new System.Windows.Forms.TextBox();
            this.textTheta = new System.Windows.Forms.TextBox();
            this.check5Dopt = new System.Windows.Forms.CheckBox();
            this.checkCollision = new System.Windows.Forms.CheckBox();
            this.dataFiltration = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPeriod)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // textX
            // 
            this.textX.Location = new System.Drawing.Point(11, 19);
            this.textX.Name = "textX";
            this.textX.Size = new System.Drawing.Size(65, 20);
            this.textX.TabIndex = 3;
            this.textX.Text = "0.0";
            // 
            // textY
            // 
            this.textY.Location = new System.Drawing.Point(82, 19);
            this.textY.Name = "textY";
            this.textY.Size = new System.Drawing.Size(65, 20);
            this.textY.TabIndex = 4;
            this.textY.Text = "0.0";
            // 
            // textZ
            // 
            this.textZ.Location = new System.Drawing.Point(153, 19);
            this.textZ.Name = "textZ";
            this.textZ.Size = new System.Drawing.Size(65, 20);
            this.textZ.TabIndex = 5;
            this.textZ.Text = "0.0";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textX);
            this.groupBox1.Controls.Add(this.textZ);
            this.groupBox1.Controls.Add(this.textY);
            this.groupBox1.Location = new System.Drawing.Point(7, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(229, 51);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Смещение заготовки (X, Y, Z), мм";
            // 
            // comboMode
            // 
            this.comboMode.FormattingEnabled = true;
            this.comboMode.Location = new System.Drawing.Point(18, 119);
            this.comboMode.Name = "comboMode";
            this.comboMode.Size = new System.Drawing.Size(100, 21);
            this.comboMode.TabIndex = 7;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(124, 122);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(98, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Режим обработки";
            // 
            // numPeriod
            // 
            this.numPeriod.Location = new System.Drawing.Point(18, 148);
            this.numPeriod.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numPeriod.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numPeriod.Name = "numPeriod";
            this.numPeriod.Size = new System.Drawing.Size(50, 20);
            this.numPeriod.TabIndex = 8;
            this.numPeriod.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(79, 150);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(143, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Период потока данных, мс";
            // 
            // checkStopOnErrors
            // 
            this.checkStopOnErrors.AutoSize = true;
            this.checkStopOnErrors.Location = new System.Drawing.Point(18, 176);
            this.checkStopOnErrors.Name = "checkStopOnErrors";
            this.checkStopOnErrors.Size = new System.Drawing.Size(192, 17);
            this.checkStopOnErrors.TabIndex = 10;
            this.checkStopOnErrors.Text = "Останов при ошибках обработки";
            this.checkStopOnErrors.UseVisualStyleBackColor = true;
            // 
            // checkUsePrgStart
            // 
            this.checkUsePrgStart.AutoSize = true;
            this.checkUsePrgStart.Location = new System.Drawing.Point(18, 198);
            this.checkUsePrgStart.Name = "checkUsePrgStart";
            this.checkUsePrgStart.Size = new System.Drawing.Size(177, 17);
            this.checkUsePrgStart.TabIndex = 13;
            this.checkUsePrgStart.Text = "Отслеживать команды из УП";
            this.checkUsePrgStart.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textPhi);
            this.groupBox2.Controls.Add(this.textPsi);
            this.groupBox2.Controls.Add(this.textTheta);
            this.groupBox2.Location = new System.Drawing.Point(7, 62);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(229, 51);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Ориентация заготовки (φ, θ, ψ), град";
            // 
            // textPhi
            // 
            this.textPhi.Location = new System.Drawing.Point(11, 19);
            this.textPhi.Name = "textPhi";
            this.textPhi.Size = new System.Drawing.Size(65, 20);
            this.textPhi.TabIndex = 3;
            this.textPhi.Text = "0.0";
            // 
            // textPsi
            // 
            this.textPsi.Location = new System.Drawing.Point(153, 19);
            this.textPsi.Name = "textPsi";
            this.textPsi.Size = new System.Drawing.Size(65, 20);
            this.textPsi.TabIndex = 5;
            this.textPsi.Text = "0.0";
            // 
            // textTheta
            // 
            this.textTheta.Location = new System.Drawing.Point(82, 19);
            this.textTheta.Name = "textTheta";
            this.textTheta.Size = new System.Drawing.Size(65, 20);
            this.textTheta.TabIndex = 4;
            this.textTheta.Text = "0.0";
            // 
            // check5Dopt
            // 
            this.check5Dopt.AutoSize = true;
            this.check5Dopt.Location = new System.Drawing.Point(18, 220);
            this.check5Dopt.Name = "check5Dopt";
            this.check5Dopt.Size = new System.Drawing.Size(229, 17);
            this.check5Dopt.TabIndex = 14;
            this.check5Dopt.Text = "Оптимиз. для сложн. операций резания";
            this.check5Dopt.UseVisualStyleBackColor = true;
            // 
            // checkCollision
            // 
            this.checkCollision.AutoSize = true;
            this.checkCollision.Location = new System.Drawing.Point(18, 242);
            this.checkCollision.Name = "checkCollision";
            this.checkCollision.Size = new System.Drawing.Size(211, 17);
            this.checkCollision.TabIndex = 15;
            this.checkCollision.Text = "Режим отслеживания столкновений";
            this.checkCollision.UseVisualStyleBackColor = true;
            // 
            // dataFiltration
            // 
            this.dataFiltration.AutoSize = true;
            this.dataFiltration.Location = new System.Drawing.Point(18, 265);
            this.dataFiltration.Name = "dataFiltration";
            this.dataFiltration.Size = new System.Drawing.Size(168, 17);
            this.dataFiltration.TabIndex = 15;
            this.dataFiltration.Text = "Фильтрация потока данных";
            this.dataFiltration.UseVisualStyleBackColor = true;
            // 
            // CuttingParamsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataFiltration);
            this.Controls.Add(this.checkCollision);
            this.Controls.Add(this.check5Dopt);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.checkUsePrgStart);
            this.Controls.Add(this.checkStopOnErrors);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numPeriod);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboMode);
            this.Controls.Add(this.groupBox1);
            this.Name = "CuttingParamsDialog";
            this.Size = new System.Drawing.Size(244, 287);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numPeriod)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
    }
}
