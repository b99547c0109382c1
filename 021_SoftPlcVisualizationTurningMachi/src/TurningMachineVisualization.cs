/*
 * Runs the emulator window for a soft PLC. When the form is first shown it opens a modal
 * connection dialog for a local client, and once that dialog reports a connection, the form binds
 * each PLC-aware control placed directly on it to the client and starts a 50 ms timer. Each timer
 * tick refreshes all bound controls in one pass. Connection-state events update the status label
 * at the bottom, and a disconnect stops the timer and drops the event subscription. Closing the
 * form disconnects the client.
 */
using EvvaVo;
using SoftPlcClient;
using SoftPlcVisualization;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SoftPlcVisualizationTurningMachine
{
    public partial class TurningMachineVisualization : Form
    {
        /// <summary>
        /// Сервер ПЛК.
        /// </summary>
        private AbstractServer Server;

        /// <summary>
        /// Форма, доступная извне.
        /// </summary>
        protected SoftPlcClientForm spcf;

        /// <summary>
        /// Таймер визуализации сигналов ПЛК.
        /// </summary>
        protected Timer tmr = new Timer();

        /// <summary>
        /// Визуальные объекты сигналов ПЛК.
        /// </summary>
        private List<IPlcGraphObject> plcVisObjects = new List<IPlcGraphObject>();

        public TurningMachineVisualization()
        {
            InitializeComponent();
            
            this.DoubleBuffered = true;
            // The timer stays off until OnPlcClientConnected has bound the controls, so ticks
            // never run against an empty list or a null server.
            tmr.Interval = 50;
            tmr.Tick += this.Tmr_Tick;
            tmr.Enabled = false;
            // spcf is still null here, so this always shows the not-connected text.
            UpdateConnectStatus();
        }

        private void TurningMachineVisualization_Shown(object sender, EventArgs e)
        {
            spcf = new SoftPlcClientForm("127.0.0.1", true);
            spcf.Connected += OnPlcClientConnected;
            // The dialog is modal, so the status refresh below runs only after the user closes it.
            spcf.ShowDialog();
            UpdateConnectStatus();
        }

        private void Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            UpdateConnectStatus();
        }

        private void UpdateConnectStatus()
        {
            if (spcf != null && spcf.Client != null)
            {
                switch (spcf.Client.ConnectState)
                {
                    case ConnectStates.Connected:
                        toolStripLabelConnectStatus.Text = "ПОДКЛЮЧЕН";
                        toolStripLabelConnectStatus.ForeColor = System.Drawing.Color.Green;
                        break;
                    case ConnectStates.ConnectInProgress:
                        toolStripLabelConnectStatus.Text = "ПОДКЛЮЧЕНИЕ...";
                        toolStripLabelConnectStatus.ForeColor = System.Drawing.Color.Yellow;
                        break;
                    case ConnectStates.Disconnected:
                        toolStripLabelConnectStatus.Text = "НЕ ПОДКЛЮЧЕН";
                        toolStripLabelConnectStatus.ForeColor = System.Drawing.Color.Red;
                        // Stopping the timer and unsubscribing here leaves Server assigned, so a
                        // later Connected event can bind the controls and resubscribe.
                        tmr.Enabled = false;
                        if (Server != null)
                        {
                            this.Server.ChangeConnectState -= Server_ChangeConnectState;
                        }
                        break;
                    case ConnectStates.DisconnectInProgress:
                        toolStripLabelConnectStatus.Text = "ОТКЛЮЧЕНИЕ...";
                        toolStripLabelConnectStatus.ForeColor = System.Drawing.Color.Orange;
                        break;
                }
            }
            else
            {
                toolStripLabelConnectStatus.Text = "НЕ ПОДКЛЮЧЕН";
                toolStripLabelConnectStatus.ForeColor = System.Drawing.Color.Red;
            }
        }

        private void OnPlcClientConnected(object sender, EventArgs e)
        {
            Server = spcf.Client;
            Server.ChangeConnectState += Server_ChangeConnectState;
            UpdateConnectStatus();

            // Only top-level controls are scanned, so a PLC control placed inside a panel or other
            // container would not be bound or refreshed.
            foreach (Control c in this.Controls)
            {

                if (c is IPlcGraphObject)
                {
                    (c as IPlcGraphObject).AutoUpdate = false;
                    (c as IPlcGraphObject).Initialize(Server);
                    plcVisObjects.Add(c as IPlcGraphObject);
                }
            }

            this.tmr.Enabled = true;
        }

        private void Tmr_Tick(object sender, EventArgs e)
        {
            if (Server != null)
            {
                foreach (IPlcGraphObject plcVisObj in plcVisObjects)
                {
                    plcVisObj.UpdateData();
                }
            }
        }

        private void TurningMachineVisualization_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (spcf != null)
            {
                // Disconnecting on close is skipped when the client form was never created.
                spcf.Disconnect();
            }
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A client form that already exists is reused, so its Connected subscription is not
            // added a second time.
            if (spcf != null)
            {
                spcf.ShowDialog();
            }
            else
            {
                spcf = new SoftPlcClientForm("127.0.0.1", true);
                spcf.Connected += OnPlcClientConnected;
                spcf.ShowDialog();
                UpdateConnectStatus();
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
