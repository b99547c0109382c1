using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using SoftPlcVisualization;

namespace SoftPlcTestVisualization
{
    /// <summary>
    /// Проверка визуализации: байт общей памяти ПЛК по заданному адресу - восемь его битов
    /// (отметка бита пишет его в память) и целое с этого адреса (4 байта), обновляемые по
    /// таймеру
    /// </summary>
    public class SoftPlcTestVisualization : Form
    {
        private AbstractServer server;
        private List<PlcGraphBaseObject> plcObjects = new List<PlcGraphBaseObject>();
        /// <summary>
        /// A Forms timer, so UpdateData runs on the UI thread every 100 ms.
        /// </summary>
        private Timer timer = new Timer { Interval = 100 };

        public SoftPlcTestVisualization(AbstractServer server)
        {
            this.server = server;
            Text = "Проверка визуализации ПЛК";
            ClientSize = new Size(360, 300);
            Controls.Add(new Label { Text = "Адрес байта:", Location = new Point(12, 15), AutoSize = true });
            // One address drives all nine objects, the eight bits and the integer alike.
            NumericUpDown numericAddress = new NumericUpDown { Location = new Point(110, 12), Width = 80, Maximum = 5999 };
            numericAddress.ValueChanged += (s, e) => plcObjects.ForEach(o => o.CommonPlcMemoryAdressByte = (int)numericAddress.Value);
            Controls.Add(numericAddress);
            for (int bit = 0; bit < 8; bit++)
                addPlcObject(new PlcDigitalInput { TextOff = "Бит " + bit + ": 0", TextOn = "Бит " + bit + ": 1", CommonPlcMemoryBit = bit, Location = new Point(12, 44 + bit * 28), Size = new Size(150, 24) });
            addPlcObject(new PlcValue { ValueType = FBComponents.TypeValue.Digital, Location = new Point(180, 44), Size = new Size(150, 24) });
            timer.Tick += (s, e) => plcObjects.ForEach(o => o.UpdateData());
            // Without a server nothing is polled, and the objects stay as initialised.
            timer.Enabled = server != null;
            // Disposed on close so the ticks stop with the form.
            FormClosed += (s, e) => timer.Dispose();
        }

        void addPlcObject(PlcGraphBaseObject plcObject)
        {
            // AutoUpdate is off because the form's timer drives every refresh.
            plcObject.AutoUpdate = false;
            plcObject.Initialize(server);
            plcObjects.Add(plcObject);
            Controls.Add(plcObject);
        }
    }
}
