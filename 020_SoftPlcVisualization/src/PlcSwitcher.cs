using EvvaVo;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SoftPlcVisualization
{
    /// <summary>
    /// Представляет выключатель для визуализации состояния дискретного сигнала с контроллера
    /// </summary>
    public class PlcSwitcher : PlcGraphBaseObject
    {
        #region Private members
        /// <summary>
        /// Ссылка на объект сервера
        /// </summary>
        protected AbstractServer Server;
        /// <summary>
        /// Цвет фона когда выключатель в состоянии OFF
        /// </summary>
        private Color backColorSwitchOff = Color.Red;
        /// <summary>
        /// Цвет фона когда выключатель в состоянии ON
        /// </summary>
        private Color backColorSwitchOn = Color.Green;

        /// <summary>
        /// Отображать ли текст на поверхности выключателя
        /// </summary>
        private bool showText = true;

        /// <summary>
        /// Текст на выключателе когда смещение равно ОФФ
        /// </summary>
        private string textSwitchOff = "OFF";

        /// <summary>
        /// Текст на выключателе когда смещение равно  ОН
        /// </summary>
        private string textSwitchOn = "ON";

        private bool showImage = false;
        private Image imageSwitchOn;
        private Image imageSwitchOff;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Docked to fill the whole control with no BackColor of its own, so the control's
        /// BackColor set in SetState shows behind its text.
        /// </summary>
        private Label labelSwitch;
        #endregion


        #region Public properties
        /// <summary>
        /// Цвет фона когда выключатель в состоянии OFF
        /// </summary>
        [Category("Switcher")]
        public Color BackColorSwitchOff { get { return backColorSwitchOff; } set { backColorSwitchOff = value; } }

        /// <summary>
        /// Цвет фона когда выключатель в состоянии ON
        /// </summary>
        [Category("Switcher")]
        public Color BackColorSwitchOn { get { return backColorSwitchOn; } set { backColorSwitchOn = value; } }

        /// <summary>
        /// Отображать ли текст на поверхности выключателя
        /// </summary>
        [Category("Switcher")]
        public bool ShowText { get { return showText; } set { showText = value; } }

        /// <summary>
        /// Текст на выключателе когда смещение равно ОФФ
        /// </summary>
        [Category("Switcher")]
        public string TextSwitchOff { get { return textSwitchOff; } set { textSwitchOff = value; } }

        /// <summary>
        /// Текст на выключателе когда смещение равно  ОН
        /// </summary>
        [Category("Switcher")]
        public string TextSwitchOn { get { return textSwitchOn; } set { textSwitchOn = value; } }

        /// <summary>
        /// Отображать кастомизированную картинку на выключателе
        /// </summary>
        [Category("Switcher")]
        public bool ShowImage { get { return showImage; } set { showImage = value; } }

        /// <summary>
        /// Изображение когда переменная равна 1
        /// </summary>
        [Category("Switcher")]
        public Image ImageSwitchOn { get { return imageSwitchOn; } set { imageSwitchOn = value; } }

        /// <summary>
        /// Изображение когда переменная равна 0
        /// </summary>
        [Category("Switcher")]
        public Image ImageSwitchOff { get { return imageSwitchOff; } set { imageSwitchOff = value; } }
        #endregion


        #region Constructor
        /// <summary>
        /// Инициализирует новый экземпляр объекта
        /// </summary>
        public PlcSwitcher()
        {
            // Must run first: SetState writes labelSwitch.Text, and labelSwitch is created only
            // here.
            InitializeComponent();

            //Включаем дублирующий буфер
            this.DoubleBuffered = true;
        }
        #endregion


        #region Public overrided methods

        /// <summary>
        /// Производит инициализацию 
        /// </summary>
        /// <param name="server">Ссылка на сервер</param>
        public override void Initialize(AbstractServer server)
        {
            //Проверяем на доступность 
            if (server != null)
            {
                //Сохраняем ссылку
                this.Server = server;
            }
        }

        
        /// <summary>
        /// Производит актуализацию данных
        /// </summary>
        public override void UpdateData()
        {
            //Считываем адрес общей памяти
            byte[] buffer = null;

            //Подключаемся к памяти и получаем буфер данных
            if (Server.NcFunctions.GetCommonPlcMemData(commonPlcMemoryAdressByte, 1, out buffer) != ErrorCodes.NoError)
            {
                // On a failed read the last shown colour and text stay as they were, so a lost
                // read does not show as OFF.
                return;
            }

            //Преобразуем входной буфер данных к массиву битов
            BitArray bits = new BitArray(buffer);

            //Считываем бит
            bool state = bits[commonPlcMemoryBit];

            //Отображаем состояние бита
            SetState(state);
        }

        /// <summary>
        /// Отображает состояние выключателя
        /// </summary>
        /// <param name="state">Состояние выключателя</param>
        public void SetState(bool state)
        {
            // Colour and text are always switched together, so the label never shows one state's
            // text on the other state's colour.
            if (state)
            {
                //Меняем цвет фона на цвет включенного состояния
                this.BackColor = backColorSwitchOn;
                // When TextSwitchOn equals TextSwitchOff, as on most switches of the form, only
                // the background colour tells the two states apart.
                labelSwitch.Text = textSwitchOn;
            }
            else
            {
                //Меняем цвет фона на цвет выключенного состояния
                this.BackColor = backColorSwitchOff;
                labelSwitch.Text = textSwitchOff;
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is touched only when disposing is true; on the finalizer path other
            // managed objects may already be finalized.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Keep this last: the base call also disposes the child controls, labelSwitch among
            // them.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelSwitch = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.labelSwitch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSwitch.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelSwitch.Location = new System.Drawing.Point(0, 0);
            this.labelSwitch.Name = "label1";
            this.labelSwitch.Size = new System.Drawing.Size(56, 49);
            this.labelSwitch.TabIndex = 0;
            this.labelSwitch.Text = "ON";
            this.labelSwitch.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PlcSwitcher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Lime;
            this.Controls.Add(this.labelSwitch);
            this.Name = "PlcSwitcher";
            this.Size = new System.Drawing.Size(56, 49);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
