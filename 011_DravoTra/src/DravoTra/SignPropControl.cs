using System.Windows.Forms;

namespace DravoTra
{
    /// <summary>
    /// Усиление и смещение сигнала (или оси времени): подпись, поле ввода, кнопки "-", "+" и
    /// кнопка установки введённого значения. Обработчики подключает владелец.
    /// </summary>
    public class SignPropControl : UserControl
    {
        public Label label_koeff;
        public TextBox textBox_koeff;
        public Button button_koeff_minus;
        public Button button_koeff_plus;
        public Button button_koeff_set;
        public Label label_shift;
        public TextBox textBox_shift;
        public Button button_shift_minus;
        public Button button_shift_plus;
        public Button button_shift_set;

        /// <summary>
        /// All ten controls are public and get no Click or text handlers here. The owner subscribes
        /// to them, and nothing in this class parses the text boxes.
        /// </summary>
        public SignPropControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.label_koeff = new System.Windows.Forms.Label();
            this.textBox_koeff = new System.Windows.Forms.TextBox();
            this.button_koeff_minus = new System.Windows.Forms.Button();
            this.button_koeff_plus = new System.Windows.Forms.Button();
            this.button_koeff_set = new System.Windows.Forms.Button();
            this.label_shift = new System.Windows.Forms.Label();
            this.textBox_shift = new System.Windows.Forms.TextBox();
            this.button_shift_minus = new System.Windows.Forms.Button();
            this.button_shift_plus = new System.Windows.Forms.Button();
            this.button_shift_set = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_koeff
            // 
            this.label_koeff.Location = new System.Drawing.Point(3, 4);
            this.label_koeff.Name = "label_koeff";
            this.label_koeff.Size = new System.Drawing.Size(240, 16);
            this.label_koeff.Text = "Усиление";
            // 
            // textBox_koeff
            // 
            this.textBox_koeff.Location = new System.Drawing.Point(3, 22);
            this.textBox_koeff.Name = "textBox_koeff";
            this.textBox_koeff.Size = new System.Drawing.Size(100, 20);
            this.textBox_koeff.TabIndex = 0;
            // 
            // button_koeff_minus
            // 
            this.button_koeff_minus.Location = new System.Drawing.Point(107, 21);
            this.button_koeff_minus.Name = "button_koeff_minus";
            this.button_koeff_minus.Size = new System.Drawing.Size(30, 23);
            this.button_koeff_minus.TabIndex = 1;
            this.button_koeff_minus.Text = "-";
            // 
            // button_koeff_plus
            // 
            this.button_koeff_plus.Location = new System.Drawing.Point(141, 21);
            this.button_koeff_plus.Name = "button_koeff_plus";
            this.button_koeff_plus.Size = new System.Drawing.Size(30, 23);
            this.button_koeff_plus.TabIndex = 2;
            this.button_koeff_plus.Text = "+";
            // 
            // button_koeff_set
            // 
            this.button_koeff_set.Location = new System.Drawing.Point(175, 21);
            this.button_koeff_set.Name = "button_koeff_set";
            this.button_koeff_set.Size = new System.Drawing.Size(68, 23);
            this.button_koeff_set.TabIndex = 3;
            this.button_koeff_set.Text = "Установить";
            // 
            // label_shift
            // 
            this.label_shift.Location = new System.Drawing.Point(3, 52);
            this.label_shift.Name = "label_shift";
            this.label_shift.Size = new System.Drawing.Size(240, 16);
            this.label_shift.Text = "Смещение";
            // 
            // textBox_shift
            // 
            this.textBox_shift.Location = new System.Drawing.Point(3, 70);
            this.textBox_shift.Name = "textBox_shift";
            this.textBox_shift.Size = new System.Drawing.Size(100, 20);
            this.textBox_shift.TabIndex = 4;
            // 
            // button_shift_minus
            // 
            this.button_shift_minus.Location = new System.Drawing.Point(107, 69);
            this.button_shift_minus.Name = "button_shift_minus";
            this.button_shift_minus.Size = new System.Drawing.Size(30, 23);
            this.button_shift_minus.TabIndex = 5;
            this.button_shift_minus.Text = "-";
            // 
            // button_shift_plus
            // 
            this.button_shift_plus.Location = new System.Drawing.Point(141, 69);
            this.button_shift_plus.Name = "button_shift_plus";
            this.button_shift_plus.Size = new System.Drawing.Size(30, 23);
            this.button_shift_plus.TabIndex = 6;
            this.button_shift_plus.Text = "+";
            // 
            // button_shift_set
            // 
            this.button_shift_set.Location = new System.Drawing.Point(175, 69);
            this.button_shift_set.Name = "button_shift_set";
            this.button_shift_set.Size = new System.Drawing.Size(68, 23);
            this.button_shift_set.TabIndex = 7;
            this.button_shift_set.Text = "Установить";
            // 
            // SignPropControl
            // 
            this.Controls.Add(this.label_koeff);
            this.Controls.Add(this.textBox_koeff);
            this.Controls.Add(this.button_koeff_minus);
            this.Controls.Add(this.button_koeff_plus);
            this.Controls.Add(this.button_koeff_set);
            this.Controls.Add(this.label_shift);
            this.Controls.Add(this.textBox_shift);
            this.Controls.Add(this.button_shift_minus);
            this.Controls.Add(this.button_shift_plus);
            this.Controls.Add(this.button_shift_set);
            this.Name = "SignPropControl";
            this.Size = new System.Drawing.Size(249, 147);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
