/*
 * Shows a fixed panel of PLC signal indicators and keeps them refreshed from the server.
 * InitializeComponent creates and places the controls. The constructor then finds every top-level
 * control that implements IPlcGraphObject, hands it the server and stores it in a list. A 50 ms
 * WinForms timer then calls UpdateData on each stored object on the UI thread. Dispose releases
 * that timer, so refreshing stops once the form is gone.
 */
using EvvaVo;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SoftPlcVisualization
{
    /// <summary>
    /// Представляет форму для конкретного проекта, реализующую мнемосхему состояния
    /// </summary>
    public class TurnMachineVisualization : System.Windows.Forms.Form
    {
        /// <summary>
        /// Ссылка на сервер
        /// </summary>
        AbstractServer Server;

        private System.ComponentModel.IContainer components;
        private PlcSwitcher plcSwitcher1;
        private PlcDigitalInput plcDigitalInputI09;
        private PlcSwitcher plcSwitcher2;
        private PlcDigitalInput plcDigitalInputI10;
        private PlcDigitalInput plcDigitalInputI11;
        private PlcDigitalInput plcDigitalInputI12;
        private PlcDigitalInput plcDigitalInputI13;
        private PlcDigitalInput plcDigitalInputI14;
        private PlcDigitalInput plcDigitalInput1;
        private PlcDigitalInput plcDigitalInput2;
        private PlcDigitalInput plcDigitalInput3;
        private PlcDigitalInput plcDigitalInput4;
        protected System.Windows.Forms.Timer tmr = new Timer();
        private PlcSwitcher plcSwitcher3;
        private PlcSwitcher plcSwitcher4;
        private PlcDigitalInput plcDigitalInput5;
        private PlcSwitcher plcSwitcher5;
        private PlcDigitalInput plcDigitalInput6;
        private PlcDigitalInput plcDigitalInput7;
        private PlcSwitcher plcSwitcher6;
        private PlcSwitcher plcSwitcher7;
        private PlcDigitalInput plcDigitalInput8;


        /// <summary>
        /// Filled only once, in the constructor, so controls added later, or nested inside
        /// containers, are never refreshed.
        /// </summary>
        List<IPlcGraphObject> plcVisObjects = new List<IPlcGraphObject>();

        /// <summary>
        /// Конструктор формы
        /// </summary>
        public TurnMachineVisualization(AbstractServer Server)
        {
            // Must run before the scan below, because the scan only sees controls already added to
            // Controls here.
            InitializeComponent();

            //Включаем дублирующий буфер
            this.DoubleBuffered = true;


            // Tmr_Tick checks this field, so a form built with a null server shows its controls
            // but never refreshes them.
            this.Server = Server;

            //Ищем в контролах объекты видимые интерфейсу(после вставки их в форму в Conrol Collection генерируется код InitializeComponent)
            foreach (var control in this.Controls)
            {
                //Если контрол это контрол-объект визуализации
                if (control is IPlcGraphObject)
                {
                    //Выполняем инициализацию контрола
                    (control as IPlcGraphObject).Initialize(Server);

                    //Добавляем ссылку в общий список для последующего использования в таймере обновления данных
                    plcVisObjects.Add(control as IPlcGraphObject);
                }
            }

            //Задаем интервал срабатывания таймера отрисуки
            tmr.Interval = 50;

            //Подписываемся на событие срабатывания таймера
            tmr.Tick += new System.EventHandler(Tmr_Tick);

            //Включаем таймер
            tmr.Enabled = true;

        }

        /// <summary>
        /// Таймер обновления данных об объектах с сервера
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Tmr_Tick(object sender, System.EventArgs e)
        {

            //Если сервер определен корректно
            if (Server != null)
            {
                // Objects are updated in the order they appear in Controls, once per tick.
                foreach (IPlcGraphObject obj in plcVisObjects)
                    obj.UpdateData();
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is created by the field initializer and is not part of components, so
                // it has to be disposed here or it would keep ticking.
                tmr.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Eight indicators read bits 0 through 7 of the same byte address 107401, so each one
        /// shows a single bit of that byte.
        /// </summary>
        private void InitializeComponent()
        {
            this.plcDigitalInput4 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput3 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput2 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput1 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI14 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI13 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI12 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI11 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInputI10 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher2 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInputI09 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher1 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher3 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher4 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInput5 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher5 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInput6 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcDigitalInput7 = new SoftPlcVisualization.PlcDigitalInput();
            this.plcSwitcher6 = new SoftPlcVisualization.PlcSwitcher();
            this.plcSwitcher7 = new SoftPlcVisualization.PlcSwitcher();
            this.plcDigitalInput8 = new SoftPlcVisualization.PlcDigitalInput();
            this.SuspendLayout();
            // 
            // plcDigitalInput4
            // 
            this.plcDigitalInput4.AutoUpdate = true;
            this.plcDigitalInput4.CommonPlcMemoryAdressByte = 107501;
            this.plcDigitalInput4.CommonPlcMemoryBit = 0;
            this.plcDigitalInput4.IntervalUpdate = 100;
            this.plcDigitalInput4.Location = new System.Drawing.Point(448, 338);
            this.plcDigitalInput4.Name = "plcDigitalInput4";
            this.plcDigitalInput4.Size = new System.Drawing.Size(150, 36);
            this.plcDigitalInput4.TabIndex = 11;
            this.plcDigitalInput4.TextOff = "Сменить инструмент";
            this.plcDigitalInput4.TextOn = "Сменить инструмент";
            // 
            // plcDigitalInput3
            // 
            this.plcDigitalInput3.AutoUpdate = true;
            this.plcDigitalInput3.CommonPlcMemoryAdressByte = 107400;
            this.plcDigitalInput3.CommonPlcMemoryBit = 0;
            this.plcDigitalInput3.IntervalUpdate = 100;
            this.plcDigitalInput3.Location = new System.Drawing.Point(38, 27);
            this.plcDigitalInput3.Name = "plcDigitalInput3";
            this.plcDigitalInput3.Size = new System.Drawing.Size(150, 46);
            this.plcDigitalInput3.TabIndex = 10;
            this.plcDigitalInput3.TextOff = "Силовое питание";
            this.plcDigitalInput3.TextOn = "Силовое питание";
            // 
            // plcDigitalInput2
            // 
            this.plcDigitalInput2.AutoUpdate = true;
            this.plcDigitalInput2.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInput2.CommonPlcMemoryBit = 7;
            this.plcDigitalInput2.IntervalUpdate = 100;
            this.plcDigitalInput2.Location = new System.Drawing.Point(448, 263);
            this.plcDigitalInput2.Name = "plcDigitalInput2";
            this.plcDigitalInput2.Size = new System.Drawing.Size(150, 46);
            this.plcDigitalInput2.TabIndex = 9;
            this.plcDigitalInput2.TextOff = "Защита двигателя револьверной головки в норме";
            this.plcDigitalInput2.TextOn = "Защита двигателя револьверной головки в норме";
            // 
            // plcDigitalInput1
            // 
            this.plcDigitalInput1.AutoUpdate = true;
            this.plcDigitalInput1.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInput1.CommonPlcMemoryBit = 6;
            this.plcDigitalInput1.IntervalUpdate = 100;
            this.plcDigitalInput1.Location = new System.Drawing.Point(448, 211);
            this.plcDigitalInput1.Name = "plcDigitalInput1";
            this.plcDigitalInput1.Size = new System.Drawing.Size(150, 46);
            this.plcDigitalInput1.TabIndex = 8;
            this.plcDigitalInput1.TextOff = "Револьверная головка зажата";
            this.plcDigitalInput1.TextOn = "Револьверная головка зажата";
            // 
            // plcDigitalInputI14
            // 
            this.plcDigitalInputI14.AutoUpdate = true;
            this.plcDigitalInputI14.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInputI14.CommonPlcMemoryBit = 5;
            this.plcDigitalInputI14.IntervalUpdate = 100;
            this.plcDigitalInputI14.Location = new System.Drawing.Point(448, 59);
            this.plcDigitalInputI14.Name = "plcDigitalInputI14";
            this.plcDigitalInputI14.Size = new System.Drawing.Size(46, 46);
            this.plcDigitalInputI14.TabIndex = 7;
            this.plcDigitalInputI14.TextOff = "6";
            this.plcDigitalInputI14.TextOn = "6";
            // 
            // plcDigitalInputI13
            // 
            this.plcDigitalInputI13.AutoUpdate = true;
            this.plcDigitalInputI13.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInputI13.CommonPlcMemoryBit = 4;
            this.plcDigitalInputI13.IntervalUpdate = 100;
            this.plcDigitalInputI13.Location = new System.Drawing.Point(448, 111);
            this.plcDigitalInputI13.Name = "plcDigitalInputI13";
            this.plcDigitalInputI13.Size = new System.Drawing.Size(46, 46);
            this.plcDigitalInputI13.TabIndex = 6;
            this.plcDigitalInputI13.TextOff = "5";
            this.plcDigitalInputI13.TextOn = "5";
            // 
            // plcDigitalInputI12
            // 
            this.plcDigitalInputI12.AutoUpdate = true;
            this.plcDigitalInputI12.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInputI12.CommonPlcMemoryBit = 3;
            this.plcDigitalInputI12.IntervalUpdate = 100;
            this.plcDigitalInputI12.Location = new System.Drawing.Point(500, 145);
            this.plcDigitalInputI12.Name = "plcDigitalInputI12";
            this.plcDigitalInputI12.Size = new System.Drawing.Size(46, 46);
            this.plcDigitalInputI12.TabIndex = 5;
            this.plcDigitalInputI12.TextOff = "4";
            this.plcDigitalInputI12.TextOn = "4";
            // 
            // plcDigitalInputI11
            // 
            this.plcDigitalInputI11.AutoUpdate = true;
            this.plcDigitalInputI11.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInputI11.CommonPlcMemoryBit = 2;
            this.plcDigitalInputI11.IntervalUpdate = 100;
            this.plcDigitalInputI11.Location = new System.Drawing.Point(552, 111);
            this.plcDigitalInputI11.Name = "plcDigitalInputI11";
            this.plcDigitalInputI11.Size = new System.Drawing.Size(46, 46);
            this.plcDigitalInputI11.TabIndex = 4;
            this.plcDigitalInputI11.TextOff = "3";
            this.plcDigitalInputI11.TextOn = "3";
            // 
            // plcDigitalInputI10
            // 
            this.plcDigitalInputI10.AutoUpdate = true;
            this.plcDigitalInputI10.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInputI10.CommonPlcMemoryBit = 1;
            this.plcDigitalInputI10.IntervalUpdate = 100;
            this.plcDigitalInputI10.Location = new System.Drawing.Point(552, 59);
            this.plcDigitalInputI10.Name = "plcDigitalInputI10";
            this.plcDigitalInputI10.Size = new System.Drawing.Size(46, 46);
            this.plcDigitalInputI10.TabIndex = 3;
            this.plcDigitalInputI10.TextOff = "2";
            this.plcDigitalInputI10.TextOn = "2";
            // 
            // plcSwitcher2
            // 
            this.plcSwitcher2.AutoUpdate = true;
            this.plcSwitcher2.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher2.BackColorSwitchOff = System.Drawing.Color.Red;
            this.plcSwitcher2.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher2.CommonPlcMemoryAdressByte = 107403;
            this.plcSwitcher2.CommonPlcMemoryBit = 4;
            this.plcSwitcher2.ImageSwitchOff = null;
            this.plcSwitcher2.ImageSwitchOn = null;
            this.plcSwitcher2.IntervalUpdate = 100;
            this.plcSwitcher2.Location = new System.Drawing.Point(663, 92);
            this.plcSwitcher2.Name = "plcSwitcher2";
            this.plcSwitcher2.ShowImage = false;
            this.plcSwitcher2.ShowText = true;
            this.plcSwitcher2.Size = new System.Drawing.Size(120, 49);
            this.plcSwitcher2.TabIndex = 2;
            this.plcSwitcher2.TextSwitchOff = "Вращение РГ ПР ЧС";
            this.plcSwitcher2.TextSwitchOn = "Вращение РГ ПР ЧС";
            // 
            // plcDigitalInputI09
            // 
            this.plcDigitalInputI09.AutoUpdate = true;
            this.plcDigitalInputI09.CommonPlcMemoryAdressByte = 107401;
            this.plcDigitalInputI09.CommonPlcMemoryBit = 0;
            this.plcDigitalInputI09.IntervalUpdate = 100;
            this.plcDigitalInputI09.Location = new System.Drawing.Point(500, 27);
            this.plcDigitalInputI09.Name = "plcDigitalInputI09";
            this.plcDigitalInputI09.Size = new System.Drawing.Size(46, 46);
            this.plcDigitalInputI09.TabIndex = 1;
            this.plcDigitalInputI09.TextOff = "1";
            this.plcDigitalInputI09.TextOn = "1";
            // 
            // plcSwitcher1
            // 
            this.plcSwitcher1.AutoUpdate = true;
            this.plcSwitcher1.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher1.BackColorSwitchOff = System.Drawing.Color.Red;
            this.plcSwitcher1.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher1.CommonPlcMemoryAdressByte = 107403;
            this.plcSwitcher1.CommonPlcMemoryBit = 3;
            this.plcSwitcher1.ImageSwitchOff = null;
            this.plcSwitcher1.ImageSwitchOn = null;
            this.plcSwitcher1.IntervalUpdate = 100;
            this.plcSwitcher1.Location = new System.Drawing.Point(663, 27);
            this.plcSwitcher1.Name = "plcSwitcher1";
            this.plcSwitcher1.ShowImage = false;
            this.plcSwitcher1.ShowText = true;
            this.plcSwitcher1.Size = new System.Drawing.Size(120, 49);
            this.plcSwitcher1.TabIndex = 0;
            this.plcSwitcher1.TextSwitchOff = "Вращение РГ ПО ЧС";
            this.plcSwitcher1.TextSwitchOn = "Вращение РГ ПО ЧС";
            // 
            // plcSwitcher3
            // 
            this.plcSwitcher3.AutoUpdate = true;
            this.plcSwitcher3.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher3.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher3.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher3.CommonPlcMemoryAdressByte = 107501;
            this.plcSwitcher3.CommonPlcMemoryBit = 1;
            this.plcSwitcher3.ImageSwitchOff = null;
            this.plcSwitcher3.ImageSwitchOn = null;
            this.plcSwitcher3.IntervalUpdate = 100;
            this.plcSwitcher3.Location = new System.Drawing.Point(663, 162);
            this.plcSwitcher3.Name = "plcSwitcher3";
            this.plcSwitcher3.ShowImage = false;
            this.plcSwitcher3.ShowText = true;
            this.plcSwitcher3.Size = new System.Drawing.Size(120, 95);
            this.plcSwitcher3.TabIndex = 12;
            this.plcSwitcher3.TextSwitchOff = "Смена инструмента завершена";
            this.plcSwitcher3.TextSwitchOn = "Выполняется смена инструмента";
            // 
            // plcSwitcher4
            // 
            this.plcSwitcher4.AutoUpdate = true;
            this.plcSwitcher4.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher4.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher4.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher4.CommonPlcMemoryAdressByte = 107404;
            this.plcSwitcher4.CommonPlcMemoryBit = 1;
            this.plcSwitcher4.ImageSwitchOff = null;
            this.plcSwitcher4.ImageSwitchOn = null;
            this.plcSwitcher4.IntervalUpdate = 100;
            this.plcSwitcher4.Location = new System.Drawing.Point(209, 111);
            this.plcSwitcher4.Name = "plcSwitcher4";
            this.plcSwitcher4.ShowImage = false;
            this.plcSwitcher4.ShowText = true;
            this.plcSwitcher4.Size = new System.Drawing.Size(177, 46);
            this.plcSwitcher4.TabIndex = 13;
            this.plcSwitcher4.TextSwitchOff = "ОСВЕЩЕНИЕ";
            this.plcSwitcher4.TextSwitchOn = "ОСВЕЩЕНИЕ";
            // 
            // plcDigitalInput5
            // 
            this.plcDigitalInput5.AutoUpdate = true;
            this.plcDigitalInput5.CommonPlcMemoryAdressByte = 107400;
            this.plcDigitalInput5.CommonPlcMemoryBit = 4;
            this.plcDigitalInput5.IntervalUpdate = 100;
            this.plcDigitalInput5.Location = new System.Drawing.Point(40, 175);
            this.plcDigitalInput5.Name = "plcDigitalInput5";
            this.plcDigitalInput5.Size = new System.Drawing.Size(150, 46);
            this.plcDigitalInput5.TabIndex = 14;
            this.plcDigitalInput5.TextOff = "Готовность гл. привода";
            this.plcDigitalInput5.TextOn = "Готовность гл. привода";
            // 
            // plcSwitcher5
            // 
            this.plcSwitcher5.AutoUpdate = true;
            this.plcSwitcher5.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher5.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher5.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher5.CommonPlcMemoryAdressByte = 107403;
            this.plcSwitcher5.CommonPlcMemoryBit = 0;
            this.plcSwitcher5.ImageSwitchOff = null;
            this.plcSwitcher5.ImageSwitchOn = null;
            this.plcSwitcher5.IntervalUpdate = 100;
            this.plcSwitcher5.Location = new System.Drawing.Point(209, 175);
            this.plcSwitcher5.Name = "plcSwitcher5";
            this.plcSwitcher5.ShowImage = false;
            this.plcSwitcher5.ShowText = true;
            this.plcSwitcher5.Size = new System.Drawing.Size(177, 46);
            this.plcSwitcher5.TabIndex = 15;
            this.plcSwitcher5.TextSwitchOff = "Разрешение работы гл. привода";
            this.plcSwitcher5.TextSwitchOn = "Разрешение работы гл. привода";
            // 
            // plcDigitalInput6
            // 
            this.plcDigitalInput6.AutoUpdate = true;
            this.plcDigitalInput6.CommonPlcMemoryAdressByte = 107400;
            this.plcDigitalInput6.CommonPlcMemoryBit = 5;
            this.plcDigitalInput6.IntervalUpdate = 100;
            this.plcDigitalInput6.Location = new System.Drawing.Point(40, 242);
            this.plcDigitalInput6.Name = "plcDigitalInput6";
            this.plcDigitalInput6.Size = new System.Drawing.Size(150, 46);
            this.plcDigitalInput6.TabIndex = 16;
            this.plcDigitalInput6.TextOff = "Готовность привода X";
            this.plcDigitalInput6.TextOn = "Готовность привода X";
            // 
            // plcDigitalInput7
            // 
            this.plcDigitalInput7.AutoUpdate = true;
            this.plcDigitalInput7.CommonPlcMemoryAdressByte = 107400;
            this.plcDigitalInput7.CommonPlcMemoryBit = 6;
            this.plcDigitalInput7.IntervalUpdate = 100;
            this.plcDigitalInput7.Location = new System.Drawing.Point(40, 313);
            this.plcDigitalInput7.Name = "plcDigitalInput7";
            this.plcDigitalInput7.Size = new System.Drawing.Size(150, 46);
            this.plcDigitalInput7.TabIndex = 17;
            this.plcDigitalInput7.TextOff = "Готовность привода Z";
            this.plcDigitalInput7.TextOn = "Готовность привода Z";
            // 
            // plcSwitcher6
            // 
            this.plcSwitcher6.AutoUpdate = true;
            this.plcSwitcher6.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher6.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher6.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher6.CommonPlcMemoryAdressByte = 107403;
            this.plcSwitcher6.CommonPlcMemoryBit = 1;
            this.plcSwitcher6.ImageSwitchOff = null;
            this.plcSwitcher6.ImageSwitchOn = null;
            this.plcSwitcher6.IntervalUpdate = 100;
            this.plcSwitcher6.Location = new System.Drawing.Point(209, 242);
            this.plcSwitcher6.Name = "plcSwitcher6";
            this.plcSwitcher6.ShowImage = false;
            this.plcSwitcher6.ShowText = true;
            this.plcSwitcher6.Size = new System.Drawing.Size(177, 46);
            this.plcSwitcher6.TabIndex = 18;
            this.plcSwitcher6.TextSwitchOff = "Разрешение работы X";
            this.plcSwitcher6.TextSwitchOn = "Разрешение работы X";
            // 
            // plcSwitcher7
            // 
            this.plcSwitcher7.AutoUpdate = true;
            this.plcSwitcher7.BackColor = System.Drawing.Color.Lime;
            this.plcSwitcher7.BackColorSwitchOff = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.plcSwitcher7.BackColorSwitchOn = System.Drawing.Color.Lime;
            this.plcSwitcher7.CommonPlcMemoryAdressByte = 107403;
            this.plcSwitcher7.CommonPlcMemoryBit = 2;
            this.plcSwitcher7.ImageSwitchOff = null;
            this.plcSwitcher7.ImageSwitchOn = null;
            this.plcSwitcher7.IntervalUpdate = 100;
            this.plcSwitcher7.Location = new System.Drawing.Point(209, 313);
            this.plcSwitcher7.Name = "plcSwitcher7";
            this.plcSwitcher7.ShowImage = false;
            this.plcSwitcher7.ShowText = true;
            this.plcSwitcher7.Size = new System.Drawing.Size(177, 46);
            this.plcSwitcher7.TabIndex = 19;
            this.plcSwitcher7.TextSwitchOff = "Разрешение работы Z";
            this.plcSwitcher7.TextSwitchOn = "Разрешение работы Z";
            // 
            // plcDigitalInput8
            // 
            this.plcDigitalInput8.AutoUpdate = true;
            this.plcDigitalInput8.CommonPlcMemoryAdressByte = 107400;
            this.plcDigitalInput8.CommonPlcMemoryBit = 2;
            this.plcDigitalInput8.IntervalUpdate = 100;
            this.plcDigitalInput8.Location = new System.Drawing.Point(209, 27);
            this.plcDigitalInput8.Name = "plcDigitalInput8";
            this.plcDigitalInput8.Size = new System.Drawing.Size(133, 46);
            this.plcDigitalInput8.TabIndex = 20;
            this.plcDigitalInput8.TextOff = "Аварийный останов";
            this.plcDigitalInput8.TextOn = "Аварийный останов";
            // 
            // TurnMachineVisualization
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(806, 409);
            this.Controls.Add(this.plcDigitalInput8);
            this.Controls.Add(this.plcSwitcher7);
            this.Controls.Add(this.plcSwitcher6);
            this.Controls.Add(this.plcDigitalInput7);
            this.Controls.Add(this.plcDigitalInput6);
            this.Controls.Add(this.plcSwitcher5);
            this.Controls.Add(this.plcDigitalInput5);
            this.Controls.Add(this.plcSwitcher4);
            this.Controls.Add(this.plcSwitcher3);
            this.Controls.Add(this.plcDigitalInput4);
            this.Controls.Add(this.plcDigitalInput3);
            this.Controls.Add(this.plcDigitalInput2);
            this.Controls.Add(this.plcDigitalInput1);
            this.Controls.Add(this.plcDigitalInputI14);
            this.Controls.Add(this.plcDigitalInputI13);
            this.Controls.Add(this.plcDigitalInputI12);
            this.Controls.Add(this.plcDigitalInputI11);
            this.Controls.Add(this.plcDigitalInputI10);
            this.Controls.Add(this.plcSwitcher2);
            this.Controls.Add(this.plcDigitalInputI09);
            this.Controls.Add(this.plcSwitcher1);
            this.Name = "TurnMachineVisualization";
            this.Text = "TurnMachineVisualization";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
