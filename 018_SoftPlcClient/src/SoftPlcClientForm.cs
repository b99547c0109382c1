/*
 * Lets the user choose a kernel address, connects a SoftPlcTerminalClient to it over an
 * AbstractCommTcpClient transport, and checks that the kernel's SoftPLC version matches the
 * editor's before it reports success. A connect runs startConnect, then ConnectToKernel, then
 * InternalConnect; the version request goes through GetVersionSoftPlc, then SendCommandSoftPLC,
 * then HandleXdata. The fields iNcClient, client and isClientConnected hold the session state that
 * connect sets up and that Disconnect, InternalDisconnect and ClientServerExit tear down. The
 * address and the auto-connect flag are kept as two lines of a text file under Settings beside the
 * executable. UpdateSettings reads that file while the form is built, and btnSetDefault_Click and
 * checkBoxAutoConnect_CheckedChanged rewrite one line of it each.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;
using PcNcCommClient;
using SoftPlcDeviceConfirurator;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace SoftPlcClient
{
	public class SoftPlcClientForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.GroupBox groupBoxTypeConnection;
		private System.Windows.Forms.RadioButton radioButtonWinPcNc;
		private System.Windows.Forms.RadioButton radioButtonLanConnection;
		private System.Windows.Forms.TextBox textBoxInformation;
		private System.Windows.Forms.Button btnClearInfo;
		private System.Windows.Forms.Label labelStateConnect;
		private System.Windows.Forms.TextBox textBoxAdress3;
		private System.Windows.Forms.TextBox textBoxAdress2;
		private System.Windows.Forms.TextBox textBoxAdress1;
		private System.Windows.Forms.TextBox textBoxAdress4;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
        private Button btnSetDefault;
        private Button btnEditHosts;
        private Button btnClose;
		private CheckBox checkBoxAutoConnect;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Transport created lazily by InternalConnect and reused by later connects; only
		/// ClientServerExit sets it back to null.
		/// </summary>
		protected INcClient iNcClient;
		/// <summary>
		/// Created lazily on top of iNcClient; InternalDisconnect and ClientServerExit null it so
		/// the next connect builds a fresh client.
		/// </summary>
		protected SoftPlcTerminalClient client;
		/// <summary>
		/// Becomes true only after InitServer succeeds; it keeps InternalConnect from running twice
		/// and makes Disconnect a no-op when no session is up.
		/// </summary>
		protected bool isClientConnected;
		public SoftPlcTerminalClient Client
        {
			get
            {
				return client;
            }
			set
            {
				client = value;
            }
        }
		/// <summary>
		/// Filled by GetVersionSoftPlc, and reset to 0 after any failed request or parse.
		/// </summary>
		protected uint				versionSoftPlcKernel;
        protected SoftPlcDeviceConfigForm frmDevice;

        public const string CRLF = "\r\n";
		/// <summary>
		/// Passes an empty address, so UpdateSettings takes the address from the settings file.
		/// </summary>
		public SoftPlcClientForm()
            : this("")
		{

		}
		protected string directoryIpAdress = "";
		protected string pathDefaultIpAdress = "";
		public SoftPlcClientForm(string ip)
		{
			frmDevice = new SoftPlcDeviceConfigForm();
            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent because it writes to the controls; client is still
			// null here, so the label shows "Клиент не создан".
			UpdateState();
			textBoxAdress1.KeyPress += new KeyPressEventHandler(textBoxAdressKeyPress);
			textBoxAdress2.KeyPress += new KeyPressEventHandler(textBoxAdressKeyPress);
			textBoxAdress3.KeyPress += new KeyPressEventHandler(textBoxAdressKeyPress);
			textBoxAdress4.KeyPress += new KeyPressEventHandler(textBoxAdressKeyPress);
			// Both paths must be set before UpdateSettings, which opens the file at
			// pathDefaultIpAdress.
			directoryIpAdress = Application.StartupPath + @"\Settings";
			pathDefaultIpAdress = directoryIpAdress + @"\SoftPlcIpAdress.txt";
			UpdateSettings(ip);
			// Without the control box there is no title-bar close button, so the form ends through
			// "Закрыть" or a successful connect.
			this.ControlBox = false;
		}
		private bool autoConnect = false;
		/// <summary>
		/// The field is assigned after the chained constructor finishes, so UpdateSettings never
		/// sees it; only the Shown handler reads it.
		/// </summary>
		public SoftPlcClientForm(string ip, bool autoConnect) :
			this(ip)
        {
			this.autoConnect = autoConnect;
        }

		/// <summary>
		/// Waits until the form is visible before connecting, so the log and the status label can
		/// be seen during the attempt.
		/// </summary>
		private void SoftPlcClientForm_Shown(object sender, EventArgs e)
        {
			if ((checkBoxAutoConnect.Checked) || (autoConnect))
            {
				startConnect();
			}
		}
		private void frmFbEditor_FormClosed(object sender, FormClosedEventArgs e)
		{
		}
		/// <summary>
		/// Unsubscribes before dropping the reference, so the closed dialog no longer points back
		/// at this form.
		/// </summary>
		private void frmDevice_FormClosed(object sender, FormClosedEventArgs e)
		{
			frmDevice.FormClosed -= new FormClosedEventHandler(frmDevice_FormClosed);
			frmDevice = null;
		}
		/// <summary>
		/// When called off the UI thread, queues InternalUpdateState with BeginInvoke and returns
		/// at once, because controls may only be changed on the thread that created them.
		/// </summary>
		protected virtual void UpdateState()
		{
			if (InvokeRequired)
			{
				DlgVoid dlg = new DlgVoid(InternalUpdateState);
				if (dlg != null)
				{
					BeginInvoke(dlg);
				}
			}
			else
			{
				InternalUpdateState();
			}
		}
		protected virtual void InternalUpdateState()
        {
			UpdateButtons();
			UpdateStateLabel();
        }
		/// <summary>
		/// ConnectInProgress and DisconnectInProgress leave the button unchanged; ConnectToKernel
		/// disables it on entry and relies on the UpdateState at its end to enable it again.
		/// </summary>
		protected virtual void UpdateButtons()
        {
			if ((client == null) || 
				(client.ConnectState == ConnectStates.Disconnected))
            {
                btnConnect.Text = "Соединиться с ядром";
				btnConnect.Enabled = true;
            }
			else
				if (client.ConnectState == ConnectStates.Connected)
				{
					btnConnect.Text = "Разъединиться";
					btnConnect.Enabled = true;
				}
        }
		/// <summary>
		/// Maps each ConnectState to a colour and a text. A connected client with ID 3 and NC
		/// version 2.1 shows "Клиент подключен, ID=3, Версия: 2.1".
		/// </summary>
		protected virtual void UpdateStateLabel()
        {
			if (client == null)
            {
				labelStateConnect.BackColor = Color.LightGray;
				labelStateConnect.Text = "Клиент не создан";
				return;
            }
			if (client.ConnectState == ConnectStates.Disconnected)
			{
				labelStateConnect.BackColor = Color.IndianRed;
				labelStateConnect.Text = "Клиент создан, не подключен";
				return;
			}
			if (client.ConnectState == ConnectStates.ConnectInProgress)
			{
				labelStateConnect.BackColor = Color.DarkOrange;
				labelStateConnect.Text = "Клиент подключается...";
				return;
			}
			if (client.ConnectState == ConnectStates.Connected)
			{
				labelStateConnect.BackColor = Color.MediumSeaGreen;
				string cl_id = client.ClientID.ToString();
				string version = client.MajorNcVersion.ToString() + 
					"." + client.MinorNcVersion.ToString();
				labelStateConnect.Text = "Клиент подключен, ID=" +
					cl_id + ", Версия: " + version;
				return;
			}
			if (client.ConnectState == ConnectStates.DisconnectInProgress)
			{
				labelStateConnect.BackColor = Color.DarkOrange;
				labelStateConnect.Text = "Клиент отключается...";
			}
		}
		/// <summary>
		/// Each line is prefixed with CRLF, so text in a cleared box starts with an empty line; the
		/// caret is then moved to the end and scrolled into view.
		/// </summary>
		protected virtual void AddStringToOutput(string text)
        {
			this.textBoxInformation.Text += CRLF + text;
			textBoxInformation.Select(textBoxInformation.Text.Length, textBoxInformation.Text.Length);
			textBoxInformation.ScrollToCaret();
		}
		/// <summary>
		/// An exception from InternalConnect is logged and counted as failure. When the client ends
		/// Connected, the result also depends on the version check. Both a failed version request
		/// and a version mismatch disconnect and return false.
		/// </summary>
		protected virtual bool ConnectToKernel(string targetName)
        {
			btnConnect.Enabled = false;
			bool connected;
			if (String.IsNullOrEmpty(targetName))
			{
				AddStringToOutput("Локальное соединение с ядром начато...");
			}
			else
			{
				AddStringToOutput("Соединение с ядром по адресу " +
					targetName + " - начато");
			}
			try
			{
				connected = InternalConnect(targetName);
			}
			catch (Exception ex)
			{
				AddStringToOutput("Соединение завершено с ошибкой:" + ex.ToString());
				connected = false;
			}
			if (connected)
			{
				AddStringToOutput("Соединение успешно завершено");
				AddStringToOutput("Проверка версии SoftPLC в ядре и редакторе...");
			}
			// The version check runs only once the client reached Connected. A mismatch
			// disconnects before the message box is shown.
			if ((client != null) && (client.ConnectState == ConnectStates.Connected))
			{
				if (GetVersionSoftPlc() == ErrorCodes.NoError)
				{
					if (versionSoftPlcKernel == SoftPlcClientCommon.SOFT_PLC_EDITOR_VERSION)
					{
						AddStringToOutput("Версии SoftPLC редактора в ядре и терминале совпадают. " +
							"Версия: " +
							SoftPlcClientCommon.GetVersionString(SoftPlcClientCommon.SOFT_PLC_EDITOR_VERSION));
						// Subscribers hear of the connection only after the versions match, never
						// on a bare transport connect.
						raiseConnected();
					}
					else
					{
						AddStringToOutput("Версии SoftPLC редактора в ядре и терминале различные!");
						Disconnect();
						connected = false;
						MessageBox.Show("Ошибка! Версии SoftPLC редактора в ядре и терминале различные! " +
							"Версия SoftPLC в ядре: " +
							SoftPlcClientCommon.GetVersionString(versionSoftPlcKernel) +
							". Версия терминала SoftPLC: " +
							SoftPlcClientCommon.GetVersionString(SoftPlcClientCommon.SOFT_PLC_EDITOR_VERSION) +
							". Подключение будет разорвано.", "Ошибка версионности",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					AddStringToOutput("Ошибка запроса SoftPLC версии в ядре!");
					Disconnect();
					connected = false;
				}
			}
			UpdateState();
			return connected;
        }
		/// <summary>
		/// Returns false straight away while a session is up. An empty target selects the local
		/// kernel: the name becomes "winpcnc" and the NC process is started if it is not running.
		/// </summary>
		protected virtual bool InternalConnect(string targetName)
        {
			if (isClientConnected)
				return false; 

			if (iNcClient == null)
			{
				iNcClient = new AbstractCommTcpClient();
			}
			AddStringToOutput("Создан приёмопередатчик терминала");

			if (client == null)
				client = new SoftPlcTerminalClient(iNcClient);
			AddStringToOutput("Создан терминальный клиент станка");

			if (String.IsNullOrEmpty(targetName))
			{
				// Если локальное соединение с ядром
				targetName = "winpcnc";
				StartNcIfNecessary();
			}

			if (	client.InitServer(targetName) != ErrorCodes.NoError)
			{
				AddStringToOutput("Ошибка при инициализации терминального клиента или ошибка соединения");
				return false;
			}
			// Set right after InitServer succeeds, so Disconnect tears this session down even if a
			// later step throws.
			isClientConnected = true;
			AddStringToOutput("Терминальный клиент станка готов к работе");
			int errCode = 0;
			client.GetNcError(out errCode);
			AddStringToOutput("КОД ОШИБКИ СТАНКА = " + errCode.ToString());
			UpdateState();
			// Subscribed on the client of this session only; a client made by a later connect
			// needs its own subscription, which this method adds again.
			client.ServerExit += new EventHandler<EventArgs>(ClientServerExit);
			return true;
		}
		/// <summary>
		/// Public because Program calls it after the dialog returns. isClientConnected is cleared
		/// at the end even when InternalDisconnect throws.
		/// </summary>
		public void Disconnect()
        {
			if (!isClientConnected)
				return;
			AddStringToOutput("Разъединение начато");
			try
            {
				InternalDisconnect();
            }
			catch(Exception ex)
            {
				AddStringToOutput("Разъединение завершено с ошибкой:" + ex.ToString());
            }
			AddStringToOutput("Разъединение успешно завершено");
			isClientConnected = false;
        }
		/// <summary>
		/// Clears the flag first, then destroys the NC client data and then the server. It keeps
		/// iNcClient, so the next connect reuses the transport with a new client.
		/// </summary>
		protected virtual void InternalDisconnect()
		{
			if (!isClientConnected)
				return;

			if (client == null)
				return;
			isClientConnected = false;
			if (client.NcClient != null)
				client.NcClient.DestroyData();
			if (client != null)
				client.DestroyServer();
			client = null;
			AddStringToOutput("Терминальный клиент станка уничтожен");

			UpdateState();
		}
		/// <summary>
		/// Returns true at once if the process exists. Otherwise it starts the executable minimized
		/// at high priority, waits 300 ms, then checks every 100 ms up to 1000 times, which is
		/// about 100 s in all, before giving up.
		/// </summary>
		protected virtual bool StartNcIfNecessary()
        {
			if (ProcessUtilites.IsNcExist("winpcnc"))
				return true;
			string fullPath, pathNc, fileName;
			if (!ProcessUtilites.GetNcFileName(out fullPath, out pathNc, out fileName))
				return false;
			System.Diagnostics.Process nc = null;
			nc = ProcessUtilites.StartProcess(fullPath, "", 
				ProcessWindowStyle.Minimized);
			if (nc == null)
			{
				return false;
			}
			nc.PriorityClass = ProcessPriorityClass.High;
			nc.EnableRaisingEvents = false;
			Thread.Sleep(300);
			int i = 1000;
			while (i > 0)
			{
				if (ProcessUtilites.IsNcExist("winpcnc"))
					return true;
				i--;
				Thread.Sleep(100);
			}
			return false;
		}

		/// <summary>
		/// Each cleanup step sits in its own try block, so a failure in Disconnect does not stop
		/// the transport from being destroyed. Nulling iNcClient as well makes the next connect
		/// build a new transport.
		/// </summary>
		protected virtual void ClientServerExit(object sender, EventArgs e)
        {
			try
			{
				Disconnect();
			}
			catch { }
			try
			{
				if (iNcClient != null)
					iNcClient.DestroyData();
			}
			catch { }
			iNcClient = null;
			client = null;
			isClientConnected = false;
			UpdateState();
		}

		/// <summary>
		/// Sends the GetVersion opcode. Any send error sets the version to 0 and passes that error
		/// code back to the caller.
		/// </summary>
		protected virtual ErrorCodes GetVersionSoftPlc()
		{
			byte[] data = null;
			ErrorCodes err = SendCommandSoftPLC((int)SoftPlcOpCodes.GetVersion, out data);
			if (err != ErrorCodes.NoError)
			{
				versionSoftPlcKernel = 0;
				return err;
			}
			// Reads the first 4 bytes in machine byte order. A null or short reply throws, leaving
			// the version at 0 and returning GenericError.
			try { versionSoftPlcKernel = BitConverter.ToUInt32(data, 0); }
			catch (Exception ex)
			{
				MessageBox.Show("Ошибка разбора версии SoftPLC в ядре: " + ex.Message);
				versionSoftPlcKernel = 0;
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The payload fills whatever remains of the transmit buffer after the request header. For
		/// example, a 24-byte header in a 1024-byte buffer leaves 1000 bytes. The first 4 bytes
		/// hold the fixed value 25, the next 4 hold the command, and the rest stays zero.
		/// </summary>
		protected virtual ErrorCodes SendCommandSoftPLC(Int32 softPlcCommand, 
			out byte[] data)
		{
			data = null;
			if (client == null)
				return ErrorCodes.GenericError;
			NcRequest req = new NcRequest();
            req.SetObjectType_Server(NcServerRequestType.NcXdata);
            req.AutoComplete();
			int dataSize = PcNcConstants.TransmitBufferSize - req.GetSize();
			// Returns Error_low_buffer when 4 bytes or fewer are left for the payload.
			if (dataSize <= 4)
				return ErrorCodes.Error_low_buffer;
			byte[] dat = new byte[dataSize];
			Array.Copy(BitConverter.GetBytes(25u), 
				0, dat, 0, 4);
			int writePos = 4;
			Array.Copy(BitConverter.GetBytes(
				(uint)softPlcCommand), 
				0, dat, writePos, 4);
			writePos += 4;
			uint retSize;
			return client.HandleXdata((uint)dataSize, dat, out data, out retSize);
		}
		/// <summary>
		/// Toggles the connection: it connects when there is no client or the client is
		/// disconnected, and disconnects when connected. Clicks during either in-progress state do
		/// nothing.
		/// </summary>
		protected virtual void btnConnectClick(object sender, System.EventArgs e)
		{
			if ((client == null) ||
				(client.ConnectState == ConnectStates.Disconnected))
			{
				startConnect();
			}
			else
				if (client.ConnectState == ConnectStates.Connected)
				{
					Disconnect();
				}

		}
		private void startConnect()
        {
			if ((client != null) &&
				(client.ConnectState == ConnectStates.Connected))
				return;
			string targetName = "127.0.0.1";
			
			if (radioButtonLanConnection.Checked)
				targetName = GetIpAdress();
			if (ConnectToKernel(targetName))
				this.Close();
		}

		private void btnClearInfo_Click(object sender, EventArgs e)
		{
			textBoxInformation.Clear();
		}
		private void SoftPlcClientForm_FormClosing(object sender, FormClosingEventArgs e)
		{
		}

		private void radioButtonLanConnection_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioButtonLanConnection.Checked)
			{
				this.textBoxAdress1.Focus();
			}
		}

		private void textBoxAdressKeyPress(object sender, KeyPressEventArgs e)
		{
			checkInputSymbol(ref e);
		}

		/// <summary>
		/// Lets digits and backspace (character 8) through; setting Handled drops every other key
		/// before it reaches the box.
		/// </summary>
		private void checkInputSymbol(ref KeyPressEventArgs e)
		{
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != Convert.ToChar(8))
			{
				e.Handled = true;
			}
		}
		protected virtual void UpdateSettings(string ip)
		{
			string settingIp = ip;
			try
			{
				bool autoConnect = false;
				if (String.IsNullOrEmpty(settingIp))
				{
					StreamReader inFile = new StreamReader(pathDefaultIpAdress);
					settingIp = inFile.ReadLine();
					autoConnect = Convert.ToBoolean(inFile.ReadLine());
					inFile.Close();
				}
				else
                {
					autoConnect = true;
                }
				string[] sett = settingIp.Split('.');
				if (sett.Length == 4)
				{
					textBoxAdress1.Text = sett[0];
					textBoxAdress2.Text = sett[1];
					textBoxAdress3.Text = sett[2];
					textBoxAdress4.Text = sett[3];
				}
				// When the value changes, checkBoxAutoConnect_CheckedChanged fires and rewrites
				// the file's second line.
				checkBoxAutoConnect.Checked = autoConnect;
			}
			catch
			{
				textBoxAdress1.Text = "127";
				textBoxAdress2.Text = "0";
				textBoxAdress3.Text = "0";
				textBoxAdress4.Text = "1";
				SaveDefaultIpAdress();
			}
		}
		protected virtual void SaveDefaultIpAdress()
        {
			string ipAdress;
			try
			{
				if (!Directory.Exists(directoryIpAdress))
				{
					Directory.CreateDirectory(directoryIpAdress);
				}
				string str = null;
				if (File.Exists(pathDefaultIpAdress))
				{
					StreamReader inFile = new StreamReader(pathDefaultIpAdress);
					inFile.ReadLine();
					str = inFile.ReadLine();
					inFile.Close();
				}
				StreamWriter outFile = new StreamWriter(pathDefaultIpAdress);
				ipAdress = GetIpAdress();
				outFile.Write(ipAdress + CRLF + str);
				outFile.Close();
			}
			catch { }
		}
		private void btnSetDefault_Click(object sender, EventArgs e)
		{
			SaveDefaultIpAdress();
		}
		/// <summary>
		/// The boxes are joined without checks, so an empty box gives a result such as "192..0.1".
		/// </summary>
		protected virtual string GetIpAdress()
		{
			return textBoxAdress1.Text + "." + textBoxAdress2.Text + "." +
				textBoxAdress3.Text + "." + textBoxAdress4.Text;
		}

		/// <summary>
		/// Opens the system hosts file in Notepad, so host names can be added there for use as
		/// connection targets.
		/// </summary>
		private void btnEditHosts_Click(object sender, EventArgs e)
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.System);
			path += @"\drivers\etc\hosts";
			ProcessUtilites.StartProcess("notepad", path, ProcessWindowStyle.Normal);
		}

		/// <summary>
		/// Setting DialogResult on a modal form ends ShowDialog; the connection, if any, stays open
		/// until Program calls Disconnect.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Visible = false;
		}
		/// <summary>
		/// Raised with null event arguments, only after a connect whose kernel version matches the
		/// editor's.
		/// </summary>
		public event EventHandler Connected;
		protected virtual void raiseConnected()
        {
			if (Connected != null)
				Connected(this, null);
        }

        private void checkBoxAutoConnect_CheckedChanged(object sender, EventArgs e)
        {
			try
			{
				if (!Directory.Exists(directoryIpAdress))
				{
					Directory.CreateDirectory(directoryIpAdress);
				}
				StreamReader inFile = new StreamReader(pathDefaultIpAdress);
				string ip = inFile.ReadLine();
				inFile.ReadLine();
				inFile.Close();
				StreamWriter outFile = new StreamWriter(pathDefaultIpAdress);
				outFile.Write(ip + CRLF + checkBoxAutoConnect.Checked.ToString());
				outFile.Close();
			}
			catch { }
		}

        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnConnect = new System.Windows.Forms.Button();
			this.groupBoxTypeConnection = new System.Windows.Forms.GroupBox();
			this.textBoxAdress4 = new System.Windows.Forms.TextBox();
			this.btnSetDefault = new System.Windows.Forms.Button();
			this.btnEditHosts = new System.Windows.Forms.Button();
			this.textBoxAdress3 = new System.Windows.Forms.TextBox();
			this.textBoxAdress2 = new System.Windows.Forms.TextBox();
			this.textBoxAdress1 = new System.Windows.Forms.TextBox();
			this.radioButtonWinPcNc = new System.Windows.Forms.RadioButton();
			this.radioButtonLanConnection = new System.Windows.Forms.RadioButton();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxInformation = new System.Windows.Forms.TextBox();
			this.btnClearInfo = new System.Windows.Forms.Button();
			this.labelStateConnect = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.checkBoxAutoConnect = new System.Windows.Forms.CheckBox();
			this.groupBoxTypeConnection.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnConnect
			// 
			this.btnConnect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btnConnect.Location = new System.Drawing.Point(144, 132);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(140, 24);
			this.btnConnect.TabIndex = 0;
			this.btnConnect.Text = "Соединиться с ядром";
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(this.btnConnectClick);
			// 
			// groupBoxTypeConnection
			// 
			this.groupBoxTypeConnection.Controls.Add(this.textBoxAdress4);
			this.groupBoxTypeConnection.Controls.Add(this.btnSetDefault);
			this.groupBoxTypeConnection.Controls.Add(this.btnEditHosts);
			this.groupBoxTypeConnection.Controls.Add(this.textBoxAdress3);
			this.groupBoxTypeConnection.Controls.Add(this.textBoxAdress2);
			this.groupBoxTypeConnection.Controls.Add(this.textBoxAdress1);
			this.groupBoxTypeConnection.Controls.Add(this.radioButtonWinPcNc);
			this.groupBoxTypeConnection.Controls.Add(this.radioButtonLanConnection);
			this.groupBoxTypeConnection.Controls.Add(this.label1);
			this.groupBoxTypeConnection.Controls.Add(this.label3);
			this.groupBoxTypeConnection.Controls.Add(this.label2);
			this.groupBoxTypeConnection.Location = new System.Drawing.Point(12, 41);
			this.groupBoxTypeConnection.Name = "groupBoxTypeConnection";
			this.groupBoxTypeConnection.Size = new System.Drawing.Size(229, 79);
			this.groupBoxTypeConnection.TabIndex = 5;
			this.groupBoxTypeConnection.TabStop = false;
			this.groupBoxTypeConnection.Text = "Тип подключения";
			// 
			// textBoxAdress4
			// 
			this.textBoxAdress4.Location = new System.Drawing.Point(124, 22);
			this.textBoxAdress4.MaxLength = 3;
			this.textBoxAdress4.Name = "textBoxAdress4";
			this.textBoxAdress4.Size = new System.Drawing.Size(26, 20);
			this.textBoxAdress4.TabIndex = 4;
			this.textBoxAdress4.Tag = "";
			// 
			// btnSetDefault
			// 
			this.btnSetDefault.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btnSetDefault.Location = new System.Drawing.Point(154, 22);
			this.btnSetDefault.Name = "btnSetDefault";
			this.btnSetDefault.Size = new System.Drawing.Size(69, 20);
			this.btnSetDefault.TabIndex = 5;
			this.btnSetDefault.Text = "Сохранить";
			this.btnSetDefault.UseVisualStyleBackColor = true;
			this.btnSetDefault.Click += new System.EventHandler(this.btnSetDefault_Click);
			// 
			// btnEditHosts
			// 
			this.btnEditHosts.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btnEditHosts.Location = new System.Drawing.Point(154, 52);
			this.btnEditHosts.Name = "btnEditHosts";
			this.btnEditHosts.Size = new System.Drawing.Size(69, 19);
			this.btnEditHosts.TabIndex = 10;
			this.btnEditHosts.Text = "Ред-ть хосты";
			this.btnEditHosts.UseVisualStyleBackColor = true;
			this.btnEditHosts.Click += new System.EventHandler(this.btnEditHosts_Click);
			// 
			// textBoxAdress3
			// 
			this.textBoxAdress3.Location = new System.Drawing.Point(92, 22);
			this.textBoxAdress3.MaxLength = 3;
			this.textBoxAdress3.Name = "textBoxAdress3";
			this.textBoxAdress3.Size = new System.Drawing.Size(26, 20);
			this.textBoxAdress3.TabIndex = 3;
			this.textBoxAdress3.Tag = "";
			// 
			// textBoxAdress2
			// 
			this.textBoxAdress2.Location = new System.Drawing.Point(60, 22);
			this.textBoxAdress2.MaxLength = 3;
			this.textBoxAdress2.Name = "textBoxAdress2";
			this.textBoxAdress2.Size = new System.Drawing.Size(26, 20);
			this.textBoxAdress2.TabIndex = 2;
			this.textBoxAdress2.Tag = "";
			// 
			// textBoxAdress1
			// 
			this.textBoxAdress1.Location = new System.Drawing.Point(29, 22);
			this.textBoxAdress1.MaxLength = 3;
			this.textBoxAdress1.Name = "textBoxAdress1";
			this.textBoxAdress1.Size = new System.Drawing.Size(26, 20);
			this.textBoxAdress1.TabIndex = 1;
			this.textBoxAdress1.Tag = "";
			// 
			// radioButtonWinPcNc
			// 
			this.radioButtonWinPcNc.AutoSize = true;
			this.radioButtonWinPcNc.Location = new System.Drawing.Point(12, 53);
			this.radioButtonWinPcNc.Name = "radioButtonWinPcNc";
			this.radioButtonWinPcNc.Size = new System.Drawing.Size(108, 17);
			this.radioButtonWinPcNc.TabIndex = 10;
			this.radioButtonWinPcNc.Text = "Локальное ядро";
			this.radioButtonWinPcNc.UseVisualStyleBackColor = true;
			// 
			// radioButtonLanConnection
			// 
			this.radioButtonLanConnection.AutoSize = true;
			this.radioButtonLanConnection.Checked = true;
			this.radioButtonLanConnection.Location = new System.Drawing.Point(12, 29);
			this.radioButtonLanConnection.Name = "radioButtonLanConnection";
			this.radioButtonLanConnection.Size = new System.Drawing.Size(14, 13);
			this.radioButtonLanConnection.TabIndex = 0;
			this.radioButtonLanConnection.TabStop = true;
			this.radioButtonLanConnection.UseVisualStyleBackColor = true;
			this.radioButtonLanConnection.CheckedChanged += new System.EventHandler(this.radioButtonLanConnection_CheckedChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(53, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(10, 13);
			this.label1.TabIndex = 9;
			this.label1.Text = ".";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(117, 26);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(10, 13);
			this.label3.TabIndex = 9;
			this.label3.Text = ".";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(85, 26);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(10, 13);
			this.label2.TabIndex = 9;
			this.label2.Text = ".";
			// 
			// textBoxInformation
			// 
			this.textBoxInformation.Location = new System.Drawing.Point(247, 14);
			this.textBoxInformation.Multiline = true;
			this.textBoxInformation.Name = "textBoxInformation";
			this.textBoxInformation.ReadOnly = true;
			this.textBoxInformation.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxInformation.Size = new System.Drawing.Size(292, 106);
			this.textBoxInformation.TabIndex = 7;
			// 
			// btnClearInfo
			// 
			this.btnClearInfo.Location = new System.Drawing.Point(476, 133);
			this.btnClearInfo.Name = "btnClearInfo";
			this.btnClearInfo.Size = new System.Drawing.Size(63, 23);
			this.btnClearInfo.TabIndex = 12;
			this.btnClearInfo.Text = "Очистить";
			this.btnClearInfo.UseVisualStyleBackColor = true;
			this.btnClearInfo.Click += new System.EventHandler(this.btnClearInfo_Click);
			// 
			// labelStateConnect
			// 
			this.labelStateConnect.BackColor = System.Drawing.Color.GreenYellow;
			this.labelStateConnect.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelStateConnect.Location = new System.Drawing.Point(12, 14);
			this.labelStateConnect.Name = "labelStateConnect";
			this.labelStateConnect.Size = new System.Drawing.Size(229, 23);
			this.labelStateConnect.TabIndex = 8;
			this.labelStateConnect.Text = "Не подключен";
			this.labelStateConnect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btnClose.Location = new System.Drawing.Point(290, 133);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(77, 24);
			this.btnClose.TabIndex = 11;
			this.btnClose.Text = "Закрыть";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// checkBoxAutoConnect
			// 
			this.checkBoxAutoConnect.AutoSize = true;
			this.checkBoxAutoConnect.Location = new System.Drawing.Point(12, 134);
			this.checkBoxAutoConnect.Name = "checkBoxAutoConnect";
			this.checkBoxAutoConnect.Size = new System.Drawing.Size(117, 17);
			this.checkBoxAutoConnect.TabIndex = 13;
			this.checkBoxAutoConnect.Text = "Автоподключение";
			this.checkBoxAutoConnect.UseVisualStyleBackColor = true;
			this.checkBoxAutoConnect.CheckedChanged += new System.EventHandler(this.checkBoxAutoConnect_CheckedChanged);
			// 
			// SoftPlcClientForm
			// 
			this.AcceptButton = this.btnConnect;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(545, 159);
			this.Controls.Add(this.checkBoxAutoConnect);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.labelStateConnect);
			this.Controls.Add(this.groupBoxTypeConnection);
			this.Controls.Add(this.btnClearInfo);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.textBoxInformation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SoftPlcClientForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Подключение к ядру контроллера";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SoftPlcClientForm_FormClosing);
			this.Shown += new System.EventHandler(this.SoftPlcClientForm_Shown);
			this.groupBoxTypeConnection.ResumeLayout(false);
			this.groupBoxTypeConnection.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
