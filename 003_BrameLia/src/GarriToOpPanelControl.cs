/*
 * A Windows Forms user control that draws a machine operator panel from an XML layout and links
 * its buttons, LEDs and multi-position switches to an NC server client. LoadLocalConfig or
 * LoadFileConfig passes XML to InitControl, which deserializes it, sizes the control and
 * background by ComputedScale, and builds one button or multi-switch child per config entry. A 66
 * ms UI timer then runs one pass per tick. Each pass pushes switch positions to the NC, turns
 * queued button events into NC commands, and reads the channel state back into a single 256-entry
 * LED array that is then copied onto the buttons. Continuous-jog state lives in private fields
 * shared by the button handlers and the LED logic.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

using EvvaVo;

namespace BrameLia
{
	/// <summary>
	/// Client may be set or replaced at any time; each timer pass reads _client afresh, so a null
	/// or disconnected client only makes the LEDs blink.
	/// </summary>
	public class GarriToOpPanelControl : UserControl
	{
		/// <summary>
		/// Connection to the NC server; null means no server, in which case every LED blinks and
		/// the button handlers do nothing.
		/// </summary>
		AbstractServer _client;
		/// <summary>
		/// Counts timer ticks; HandleServerData flips _ledBlinkState on every sixth tick, so a
		/// blinking LED changes state roughly every 6 × 66 ms ≈ 400 ms.
		/// </summary>
		int _ledBlinkCounter = 0;
		bool _ledBlinkState = false;
		/// <summary>
		/// Direction of the running continuous jog: -1, 1, or 0 after LeaveJogCont; it picks
		/// whether JogMinus or JogPlus is lit and is replayed by SetRapidJogCont.
		/// </summary>
		int _jogContDirection = 1;
		/// <summary>
		/// When true, ButtonPressedHandler skips its mode, jog, handwheel and flag functions and
		/// ButtonDownHandler ignores presses; reset, start/stop, spindle, feed and rapid presses
		/// still run.
		/// </summary>
		bool _bVELRETORRemoteFunctionBlock = false;
		/// <summary>
		/// Together with the selected handwheel's RemoteActive flag, lights the RemoteActive LED
		/// and blinks RemoteActivation.
		/// </summary>
		bool _bVELRETORRemotePresent = false;
		/// <summary>
		/// True while a continuous jog started from this panel is moving; set by EnterJogCont,
		/// cleared by LeaveJogCont, and it blocks the JogCont toggle while set.
		/// </summary>
		bool _jogContActive = false;
		/// <summary>
		/// Rapid speed for continuous jog, held while the JogRapid button is down; EnterJogCont
		/// picks the accelerated continuous value when it is set.
		/// </summary>
		bool _rapidContMovementEnabled = false;
		/// <summary>
		/// Receives the PLC marker bytes each pass; the out parameter replaces this array, so
		/// HandlePlcButtonLEDs checks byte indexes against the length actually returned.
		/// </summary>
		byte[] _plcButtonLEDs = new byte[10];
		/// <summary>
		/// Drives the whole refresh loop on the UI thread; stopped and disposed in Cleanup.
		/// </summary>
		System.Windows.Forms.Timer _btnledThreadTimer = null;
		/// <summary>
		/// Background scaled to the control size; it is built even when UseThemeColors leaves
		/// BackgroundImage unset.
		/// </summary>
		Image _backgroundImageScaled = null;
		/// <summary>
		/// Shows function tooltips for buttons and switches; emptied and refilled by
		/// CreateControls.
		/// </summary>
		ToolTip _toolTipService = null;

		/// <summary>
		/// Number of PLC marker bytes read from offset 0; 10 bytes hold button bits 0..79.
		/// </summary>
		private const int PLCNC_PANEL40_FLAGS_SIZE = 10;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Lists are created before the timer starts so the first tick finds them empty rather than
		/// null; with no config loaded the per-button loops do nothing and SetAllLEDState skips the
		/// missing board.
		/// </summary>
		public GarriToOpPanelControl ()
		{

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Works with the composited extended style set in CreateParams to reduce flicker when
			// LEDs repaint.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			Buttons = new List<GarriToPanelButton>();
			LEDStates = new List<bool[]>();
			ButtonEvents = new GarriToPanelButtonEventList();
			MSW = new List<GarriToPanelMultiSwitch>();

			// A modifier of 1 leaves ComputedScale equal to the configured layout scale; it must
			// be set before InitControl, because sizes are computed only there.
			ScaleModifier = 1;
			UseThemeColors = false;
			// Tooltip delays are in milliseconds: half a second before showing, ten seconds
			// visible.
			_toolTipService = new ToolTip();
			_toolTipService.InitialDelay = 500;
			_toolTipService.AutoPopDelay = 10000;
			_toolTipService.ReshowDelay = 500;
 
			_btnledThreadTimer = new System.Windows.Forms.Timer();
			_btnledThreadTimer.Tick += new EventHandler(_btnledThreadTimer_Tick);
			// 66 ms per pass, about 15 passes per second; the blink period and LED refresh depend
			// on this interval.
			_btnledThreadTimer.Interval = 66;
			_btnledThreadTimer.Start();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// Cleanup runs on both the dispose and finalizer paths; it nulls each field it frees,
			// so a second call does nothing.
			Cleanup();

			base.Dispose( disposing );
		}

		protected override CreateParams CreateParams
		{
			get {
				// Activate double buffering at the form level.  All child controls
				// will be double buffered as well.
				CreateParams cp = base.CreateParams;
				cp.ExStyle |= 0x02000000;
				return cp;
			}
		}

		void Cleanup()
		{
			if (_toolTipService != null)
			{
				_toolTipService.Dispose();
				_toolTipService = null;
			}

			if (_btnledThreadTimer != null)
			{
				_btnledThreadTimer.Stop();
				_btnledThreadTimer.Dispose();
				_btnledThreadTimer = null;
			}
		}

		/// <summary>
		/// The timer is stopped for the whole pass and restarted in finally, so the next 66 ms
		/// interval counts from the end of the pass and an exception in the routine still leaves
		/// the loop running.
		/// </summary>
		void _btnledThreadTimer_Tick (object sender, EventArgs e)
		{
			try
			{
				_btnledThreadTimer.Stop();
				BtnLedTreadRoutine();
			}
			finally
			{
				_btnledThreadTimer.Start();
			}
			
		}

		/// <summary>
		/// Deserialized panel layout; null until InitControl succeeds, and ComputedScale reads it
		/// without a check.
		/// </summary>
		public GarriToPanelConfig Config
		{
			get;
			internal set;
		}

		public List<GarriToPanelButton> Buttons
		{
			get;
			internal set;
		}

		/// <summary>
		/// One bool array per LED board; CreateControls adds only board 0 with 256 entries, and
		/// every LED lookup uses index 0.
		/// </summary>
		public List<bool[]> LEDStates
		{
			get;
			internal set;
		}

		/// <summary>
		/// Queue that every button writes its down, up and pressed events into; PlayButtonEvents
		/// reads it through GetAllEvents once per timer pass.
		/// </summary>
		public GarriToPanelButtonEventList ButtonEvents
		{
			get;
			internal set;
		}

		/// <summary>
		/// Multi-position switches in config order.
		/// </summary>
		public List<GarriToPanelMultiSwitch> MSW
		{
			get;
			internal set;
		}

		/// <summary>
		/// Plain field access; a replaced client takes effect on the next timer pass.
		/// </summary>
		public AbstractServer Client
		{
			get
			{
				return _client;
			}

			set
			{
				_client = value;
			}
		}

		/// <summary>
		/// When true, InitControl still builds the scaled background but does not assign it to
		/// BackgroundImage.
		/// </summary>
		public bool UseThemeColors
		{
			get;
			set;
		}

		public double ScaleModifier
		{
			get;
			set;
		}

		/// <summary>
		/// Example: layout scale 1.5 with ScaleModifier 0.5 gives 0.75, so an 800-pixel-wide layout
		/// becomes Math.Floor(800 × 0.75) = 600 pixels.
		/// </summary>
		public double ComputedScale
		{
			get
			{
				return Config.Layout.Scale*ScaleModifier;
			}
		}

		/// <summary>
		/// Loads XML stored as a string resource under configKey; a missing key or a non-string
		/// resource gives null here and the control stays unchanged.
		/// </summary>
		public void LoadLocalConfig(string configKey)
		{
			String sConfig = Resources.ResourceManager.GetObject(configKey) as String;

			if (sConfig != null)
			{
				InitControl(sConfig);
			}
		}

		public void LoadFileConfig(string filename)
		{
			String sConfig = null;

			// A missing file falls back to the built-in PanelConfig_Micro resource, but the
			// directory of filename is still added to Helper.searchPath.
			if (File.Exists(filename))
			{
				sConfig = File.ReadAllText(filename);
			}
			else
			{
				// standard config fallback
				sConfig = Resources.ResourceManager.GetObject("PanelConfig_Micro") as String;
			}
				
			if (sConfig != null)
			{
				Helper.searchPath.Add(Path.GetDirectoryName(filename));
				InitControl(sConfig);
			}
		}

		/// <summary>
		/// Config must be set before ComputedScale is read, and the control is sized before
		/// CreateControls places children in the same scaled pixels. Invalid XML makes Deserialize
		/// throw out of this method after ResumeLayout runs in finally; a null result leaves the
		/// size and children unchanged.
		/// </summary>
		public void InitControl(string xmlConfig)
		{
			try
			{
				SuspendLayout();

				XmlSerializer x = new XmlSerializer(typeof(GarriToPanelConfig));

				Config = x.Deserialize(new StringReader(xmlConfig)) as GarriToPanelConfig;

				if (Config != null)
				{
					// Floor drops fractional pixels, e.g. 321 × 0.75 = 240.75 gives 240.
					int scaledW = (int) Math.Floor(Config.Layout.Width*ComputedScale);
					int scaledH = (int) Math.Floor(Config.Layout.Height*ComputedScale);


					// resize control
					Width = scaledW;
					Height = scaledH;

					Image image = Helper.LoadImage(Config.Layout.BackgroundImage);

					_backgroundImageScaled = ImageUtilities.CreateScaledImage(image, new Size(scaledW, scaledH), false);


					if (UseThemeColors == false)
					{
						// set background image to configured background image
						BackgroundImage = _backgroundImageScaled;

						// use no further layout on the background image
						// image is already configured properly
						BackgroundImageLayout = ImageLayout.None;
					}

					// create control child elements
					CreateControls();

				}
			}
			finally
			{
					ResumeLayout();
			}
		}

		/// <summary>
		/// Rebuilds the child lists from Config. The lists, LED board and tooltips are reset, then
		/// one child is created per button and per multi-switch entry in config order, placed with
		/// the same floored ComputedScale as the control itself.
		/// </summary>
		void CreateControls()
		{
			if (Config != null && Config.Buttons != null)
			{
				try
				{
					SuspendLayout();

					Buttons.Clear();

					// we only use one single LED board, thus one LED array.
					LEDStates.Clear();
					LEDStates.Add(new bool[256]);

					MSW.Clear();
					// Removing all tooltips first keeps entries from an earlier config from
					// staying attached.
					_toolTipService.RemoveAll();

					// create buttons
					Config.Buttons.ForEach(buttonConfig => 
					    {
							// Buttons without their own images take the panel-wide Button and
							// ButtonLit images; this writes into the config object itself, so
							// later readers of Config see the filled-in values.
							if (buttonConfig.Layout.Button == null)
							{
								buttonConfig.Layout.Button = Config.Layout.Button;
							}

							if (buttonConfig.Layout.ButtonLit == null)
							{
								buttonConfig.Layout.ButtonLit = Config.Layout.ButtonLit;
							}

							// InitControl runs before the scaled bounds are set, and the
							// EventReceiver link is what routes this button's events to
							// PlayButtonEvents.
							GarriToPanelButton btn = new GarriToPanelButton();

							// Initialize button from config
							btn.InitControl(buttonConfig);

							// assign event receiver
							btn.EventReceiver = ButtonEvents;

							// scale
							btn.Left = (int) Math.Floor((buttonConfig.Layout.Left*ComputedScale));
							btn.Top = (int) Math.Floor((buttonConfig.Layout.Top*ComputedScale));
							btn.Width = (int) Math.Floor(buttonConfig.Layout.Width*ComputedScale);
							btn.Height = (int) Math.Floor(buttonConfig.Layout.Height*ComputedScale);

							Controls.Add(btn);

							// Order in Buttons matters: GetKeyFuncType and the Find calls return
							// the first button with a matching Number.
							Buttons.Add(btn);

							String sTooltip = Helper.GetFunctionTooltip(buttonConfig.Function);
							// Functions with no tooltip text get no tooltip.
							if (sTooltip != string.Empty)
							{
								_toolTipService.SetToolTip(btn, sTooltip);
							}
						}
					);

					// create appropriate multi-switch
					Config.Multiswitches.ForEach(mswConfig =>
					    {
							// Switches are placed like buttons but get no event receiver;
							// MultiswitchHandler polls their user position instead.
							GarriToPanelMultiSwitch msw = new GarriToPanelMultiSwitch();

							// init
						    msw.InitControl(mswConfig);

							// scale
							msw.Left = (int) Math.Floor((mswConfig.Layout.Left*ComputedScale));
							msw.Top = (int) Math.Floor((mswConfig.Layout.Top*ComputedScale));
							msw.Width = (int) Math.Floor(mswConfig.Layout.Width*ComputedScale);
							msw.Height = (int) Math.Floor(mswConfig.Layout.Height*ComputedScale);

							// add client
							Controls.Add(msw);

							MSW.Add(msw);

							String sTooltip = Helper.GetFunctionTooltip(mswConfig.Function);
							if (sTooltip != string.Empty)
							{
								_toolTipService.SetToolTip(msw, sTooltip);
							}
						}
					);
				}
				finally
				{
					ResumeLayout();
				}
			}
		}

		/// <summary>
		/// One refresh pass. MultiswitchHandler runs before HandleServerData so a switch the user
		/// moved is compared and sent before Position is overwritten from the NC's current
		/// override. Button events are played before the LEDs are recomputed, and WriteLEDStates
		/// comes last so the buttons show this pass's result.
		/// </summary>
		void BtnLedTreadRoutine()
		{
			MultiswitchHandler();
			PlayButtonEvents();
			HandleServerData();
			WriteLEDStates();
	
		}

		/// <summary>
		/// Sets every LED of one board; a board that does not exist, such as before any config is
		/// loaded, is skipped.
		/// </summary>
		void SetAllLEDState(int ledBoard, bool state)
		{
			if (LEDStates != null)
			{
				if (LEDStates.Count > ledBoard)
				{
					if (LEDStates[ledBoard] != null)
					{
						for (int j=0; j < LEDStates[ledBoard].Length; j++)
						{
							LEDStates[ledBoard][j] = state;
						}
					}
				}
			}
		}

		/// <summary>
		/// Lights or clears the LED of every button bound to the given function; buttons with a
		/// negative or out-of-range LEDNumber are skipped, and several buttons sharing a function
		/// all follow.
		/// </summary>
		void SetFuncLED(KeyFuncTypes function, bool state)
		{
			Buttons.ForEach( button => 
			    	{
						if ((button.Config.LEDNumber >= 0)
						   && (button.Config.LEDNumber < LEDStates[0].Length)
						   && (button.Config.Function == function))
						{
							LEDStates[0][button.Config.LEDNumber] = state;
						}
				    });
		}

		/// <summary>
		/// chanAxisNumber is one-based and must lie in 1..axis count. A SelectAxisByNumber button
		/// matches when its FunctionParam is the decimal text of the number, e.g. "2"; a
		/// SelectAxisByName button matches the name of the axis at index chanAxisNumber - 1. Zero,
		/// meaning no axis, lights nothing.
		/// </summary>
		void SetAxisSelectionLED(UInt32 chanAxisNumber, bool state)
		{
			AbstractChannel clientChannel = GetClientChannel();

			if (clientChannel != null)
			{
				if ((chanAxisNumber > 0) && (chanAxisNumber <= clientChannel.AxesList.GetCount()))
				{
					Buttons.ForEach( button => 
                                     {
						                if ((button.Config.LEDNumber >= 0)
						                    && (button.Config.LEDNumber < LEDStates[0].Length))
						                {
                 							if ((button.Config.Function == KeyFuncTypes.SelectAxisByNumber)
                 							    && (button.Config.FunctionParam == chanAxisNumber.ToString()))
                 							{
                 								// Channel Number is one based
                 								LEDStates[0][button.Config.LEDNumber] = state;
                 							}
                 							else if ((button.Config.Function == KeyFuncTypes.SelectAxisByName)
                 							    && (button.Config.FunctionParam == clientChannel.AxesList.GetAt((int)chanAxisNumber - 1).Name))
                 							{
                 								// Channel Number is one based
                 								LEDStates[0][button.Config.LEDNumber] = state;
                 							}
						               }
                                   }
                     );

				}
			}

		}

		// returns button function of configured keyboard key
		KeyFuncTypes GetKeyFuncType(int buttonNumber)
		{
			// Duplicate button numbers resolve to the first button in Buttons; an unknown number
			// gives NotUsed, which none of the handler switches act on.
			GarriToPanelButton btn = Buttons.Find(button => 
			    {
						return button.Config.Number == buttonNumber;
				}
			);

			if (btn != null)
			{
				return btn.Config.Function;
			}
			else
			{
				return KeyFuncTypes.NotUsed;
			}
		}

		/// <summary>
		/// Copies LED board 0 onto the buttons; buttons without a valid LEDNumber are forced off.
		/// </summary>
		void WriteLEDStates()
		{
			Buttons.ForEach( button => 
			    {
					if ((button.Config.LEDNumber >= 0)
					    && (button.Config.LEDNumber < LEDStates[0].Length))
					{
						button.LEDState = LEDStates[0][button.Config.LEDNumber];
					}
					else
					{
						button.LEDState = false;
					}
			    });

		}

		/// <summary>
		/// Returns the first channel whose Number equals the client's channel number, or null when
		/// there is no client, channel list or client info.
		/// </summary>
		AbstractChannel GetClientChannel()
		{
			if ((_client != null) && (_client.ChanList != null))
			{
				foreach (AbstractChannel chan in _client.ChanList)
				{
					if ((_client.ClientInfo != null) && (chan.Number == _client.ClientInfo.ChannelNumber))
					{
						return chan;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Index of the first active handwheel of the client channel; 0 when disconnected, when no
		/// channel is found or when none is active. Callers index ChannelHandwheels with it
		/// directly, so index 0 doubles as the default.
		/// </summary>
		int GetSelectedHWLIndex()
		{
			if ((_client != null) && (_client.ConnectState == ConnectStates.Connected))
			{
				AbstractChannel clientChannel = GetClientChannel();

				if (clientChannel == null)
					return 0;

				var selectedhwl = clientChannel.ChannelHandwheels.FirstOrDefault(x => x.Active);
				if (selectedhwl != null)
				{
					return ((int)selectedhwl.Index);
				}
			}

			return 0;
		}

		/// <summary>
		/// Scans at most the first 16 entries of the channel's M-function vector for an entry whose
		/// FuncNum equals mNumber; null entries are skipped.
		/// </summary>
		bool IsMCommandActive(int mNumber)
		{
			AbstractChannel clientChannel = GetClientChannel();

			if (clientChannel != null)
			{
				if (clientChannel.MTDVector != null)
				{
					for (int i = 0; (i < clientChannel.MTDVector.Length) && ( i < 16); i++)
					{
						AbstractChannelGMTDVectorData mtd = clientChannel.MTDVector.GetAt(i);

						if (mtd != null)
						{
							if (mtd.FuncNum == mNumber)
							{
								return true;
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Recomputes the LED board from server state each pass. No client, a dropped connection or
		/// missing client info blinks every LED; an inactive panel leaves everything off except a
		/// blinking PanelActivation. Otherwise all LEDs start off and are switched on function by
		/// function, and the multi-switch positions are updated from the NC overrides.
		/// </summary>
		void HandleServerData()
		{
			_ledBlinkCounter++;

			// The counter runs 1..6; on the sixth tick it resets and the blink flips, so each
			// blink phase lasts six passes.
			if (_ledBlinkCounter > 5)
			{
				_ledBlinkCounter = 0;
				_ledBlinkState = !_ledBlinkState;
			}

			if (_client == null)
			{
				// no server
				SetAllLEDState(0, _ledBlinkState);
			}

			// Each pass rebuilds the LEDs from scratch, so any LED not set below ends this pass
			// off.
			if (_client != null)
			{
				// default off
				SetAllLEDState(0, false);

				// connected with NC?
				if ((_client.ConnectState != ConnectStates.Connected) || (_client.ClientInfo == null))
				{
					SetAllLEDState(0, _ledBlinkState);
					return;
				}

				// panel active?
				if (_client.ClientInfo.IsActive == false)
				{
					// The board was already cleared above, so only the activation LED blinks.
					SetFuncLED(KeyFuncTypes.PanelActivation, _ledBlinkState);
					return;
				}

				AbstractChannel clientChannel = GetClientChannel();

				if (clientChannel == null)
					return;

				// Moves each override switch to the configured position nearest the NC value;
				// switches with any other function go to position 0.
				MSW.ForEach( msw =>
				            	{
				            		// determine position of the active override, pos.mode == 1 feedrate override
				            		int pos = 0;

				            		if (msw.Config.Function == KeyFuncTypes.MSW_FeedOverride)
				            		{
				            			// feed rate
				            			double FO = clientChannel.FeedrateOverride.DoubleData*100;

				            			// Example: an override of 0.98 gives FO = 98; with
				            			// positions 50, 100 and 120 the distances are 48, 2 and
				            			// 22, so index 1 is chosen. OrderBy is stable, so a tie
				            			// picks the earlier position, and First needs at least one
				            			// configured position.
				            			pos =  msw.Config.Positions.Select((val, index) => new
				            			                                   	{
				            			                                   		index = index,
				            			                                   		delta = Math.Abs(val-FO)
				            			                                   	}).OrderBy(val => val.delta).First().index;
				            			;
				            		}
				            		else if (msw.Config.Function == KeyFuncTypes.MSW_SpindleOverride)
				            		{
				            			// spindle override
				            			double SO = clientChannel.SpindleOverride.DoubleData*100;


					                    pos =  msw.Config.Positions.Select((val, index) => new
                 				            			           {
                 				            			           	index = index,
                 				            			           	delta = Math.Abs(val-SO)
                 				            			           }).OrderBy(val => val.delta).First().index;

				            		}

				            		msw.Position = pos;

				            	}
				);

				// mode handling
				switch (clientChannel.Mode)
				{
					// Only the current mode's LED is lit; Inactive and any unlisted mode light
					// none.
					case ChannelModes.Auto:
						SetFuncLED(KeyFuncTypes.ChanMode_Auto, true);
						break;

					case ChannelModes.Step:
						SetFuncLED(KeyFuncTypes.ChanMode_SingleBlock, true);
						break;

					case ChannelModes.MDI:
						SetFuncLED(KeyFuncTypes.ChanMode_MDI, true);
						break;

					case ChannelModes.Jog:
						SetFuncLED(KeyFuncTypes.ChanMode_Jog, true);
						break;

					case ChannelModes.Reference:
						SetFuncLED(KeyFuncTypes.ChanMode_Ref, true);
						break;

					case ChannelModes.ReturnToContour:
						SetFuncLED(KeyFuncTypes.ChanMode_Repos, true);
						break;

					case ChannelModes.Inactive:
						break;
				}

				// Spindle LEDs follow an active M3, M4 or M5 entry; the else-if chain gives M3
				// precedence, so at most one of the three is lit.
				if (IsMCommandActive(3))
				{
					SetFuncLED(KeyFuncTypes.ChanControl_SpCW, true);
				}
				else if (IsMCommandActive(4))
				{
					SetFuncLED(KeyFuncTypes.ChanControl_SpCCW, true);
				}
				else if (IsMCommandActive(5))
				{
					SetFuncLED(KeyFuncTypes.ChanControl_SpStop, true);
				}

				// process state handling
				switch (clientChannel.State)
				{
					// These waiting or stopped states light Stop. ReadyForStart blinks Start
					// instead, and Paused does both.
					case ChannelStates.Init:
						// Fall - Through
					case ChannelStates.Error:
						// Fall - Through
					case ChannelStates.Ready:
						// Fall - Through
					case ChannelStates.Inactive:
						// Fall - Through
					case ChannelStates.ExtOpPrep:
						SetFuncLED(KeyFuncTypes.ChanControl_Stop, true);
						break;

					case ChannelStates.ReadyForStart:
						SetFuncLED(KeyFuncTypes.ChanControl_Start, _ledBlinkState);
						break;

					case ChannelStates.Run:
						// Fall - Through
					case ChannelStates.Prepare:
						// Fall - Through
					case ChannelStates.ExtOp:
						// Fall - Through
					case ChannelStates.RunHistory:
						SetFuncLED(KeyFuncTypes.ChanControl_Start, true);
						break;

					case ChannelStates.Paused:
						SetFuncLED(KeyFuncTypes.ChanControl_Stop, true);
						SetFuncLED(KeyFuncTypes.ChanControl_Start, _ledBlinkState);
						break;

					case ChannelStates.Unknown:
						break;
				}





				// optional stop function
				if (clientChannel.OptStopFlag)
				{
					SetFuncLED(KeyFuncTypes.ChanControl_M1, true);
				}

				// feed rate stop function
				SetFuncLED(KeyFuncTypes.ChanControl_FeedStart, !clientChannel.IsFeedStopped);
				// FeedStop gets the opposite value of FeedStart, so exactly one of the two is lit.
				SetFuncLED(KeyFuncTypes.ChanControl_FeedStop, clientChannel.IsFeedStopped);

				// automatic process control
				if (clientChannel.AutoProgReselectFlag)
				{
					SetFuncLED(KeyFuncTypes.ChanControl_AutoReselect, true);
				}

				if (clientChannel.AutoProgStartFlag)
				{
					SetFuncLED(KeyFuncTypes.ChanControl_AutoRestart, true);
				}

				// VELRETOR remote handling
				if (_bVELRETORRemotePresent && clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].RemoteActive)
				{
					// The remote check uses the handwheel chosen by GetSelectedHWLIndex, the first
					// active one or index 0.
					SetFuncLED(KeyFuncTypes.RemoteActive, true);
					SetFuncLED(KeyFuncTypes.RemoteActivation, _ledBlinkState);
				}

				// JOG mode handling
				if (clientChannel.Mode == ChannelModes.Jog)
				{
					// jog ratio
					switch (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRatio)
					{
						// Only these five ratios have LEDs; any other ratio lights none.
						case 1:
							SetFuncLED(KeyFuncTypes.JogRatio_X1, true);
							break;
						case 10:
							SetFuncLED(KeyFuncTypes.JogRatio_X10, true);
							break;
						case 100:
							SetFuncLED(KeyFuncTypes.JogRatio_X100, true);
							break;
						case 1000:
							SetFuncLED(KeyFuncTypes.JogRatio_X1000, true);
							break;
						case 10000:
							SetFuncLED(KeyFuncTypes.JogRatio_X10000, true);
							break;
					}

					// set LED for active axis
					UInt32 chanAxisNo = clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].ChanAxNumber;
					// ChanAxNumber is one-based; 0 means no axis and lights no selection LED.
					SetAxisSelectionLED(chanAxisNo, true);

					if (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].RemoteActive == false)
					{
						// jog continuous?
						SetFuncLED(KeyFuncTypes.JogCont, clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont);
					}

					// During continuous jog the JogRapid LED shows the panel-held rapid flag; when
					// not continuous or when remote is active the block below shows the
					// handwheel's own JogRapid, and that later call wins if both apply.
					if (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont)
					{
						// rapid movement?
						SetFuncLED(KeyFuncTypes.JogRapid, _rapidContMovementEnabled);
					}

					if ((clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont == false)
					    || (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].RemoteActive))
					{
						// use axis setting
						SetFuncLED(KeyFuncTypes.JogRapid, clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRapid);
					}

					// Lights the direction of a continuous jog started from this panel; a
					// direction of 0 lights neither.
					if (_jogContActive == true)
					{
						// jog continuous started by panel?
						if (_jogContDirection == -1)
						{
							SetFuncLED(KeyFuncTypes.JogMinus, true);
						}
						else if (_jogContDirection == 1)
						{
							SetFuncLED(KeyFuncTypes.JogPlus, true);
						}
					}

					// handwheel selction
					int hwlIdx = GetSelectedHWLIndex();
					// Indexes 0..3 map to HWL1..HWL4; a higher index lights no handwheel LED.
					if (hwlIdx == 0) { SetFuncLED(KeyFuncTypes.HWL1, true); }
					else if (hwlIdx == 1) { SetFuncLED(KeyFuncTypes.HWL2, true); }
					else if (hwlIdx == 2) { SetFuncLED(KeyFuncTypes.HWL3, true); }
					else if (hwlIdx == 3) { SetFuncLED(KeyFuncTypes.HWL4, true); }
				}

				// PLC flags
				HandlePlcButtonLEDs();
			}
		}

		/// <summary>
		/// Mirrors PLC marker bits onto PLCButton LEDs. The first 10 marker bytes are read once per
		/// pass, and FunctionParam is a bit number, e.g. 13 gives byte 1, bit 5, mask 0x20. A
		/// failed read or a non-numeric FunctionParam leaves those LEDs off from the earlier reset.
		/// </summary>
		void HandlePlcButtonLEDs()
		{
			List<GarriToPanelButton> plcBtns = Buttons.FindAll(button => 
			                                           	{
						                                   		return (button.Config.Function == KeyFuncTypes.PLCButton);
						                                   	});

			if (plcBtns.Count > 0)
			{
				if (_client.NcFunctions.GetPlcData(PlcDeviceTypes.PLC, PlcDataKinds.Marker, 0, PLCNC_PANEL40_FLAGS_SIZE, out _plcButtonLEDs) == EvvaVo.ErrorCodes.NoError)
				{
					plcBtns.ForEach(button =>
					         	{
					         		UInt32 tmp = 0;
					         		if (UInt32.TryParse(button.Config.FunctionParam, out tmp))
					         		{
					         			UInt32 plcbytenum = tmp / 8;	// Plc Data byte idx 0..9
					         			UInt32 plcbitnum = tmp % 8;		// plc data bit idx 0..7
					         			Byte val = (Byte)(((Byte) 1) << (int) plcbitnum);

					         			// A button without an LED, or with a bit beyond the flags read, is skipped.
					         			if ((button.Config.LEDNumber >= 0)
					         			    && (button.Config.LEDNumber < LEDStates[0].Length)
					         			    && (plcbytenum < _plcButtonLEDs.Length))
					         			{
					         				LEDStates[0][button.Config.LEDNumber] = (_plcButtonLEDs[plcbytenum] & val) > 0 ? true : false;
					         			}
					         		}
					     		}
					  );
				}
			}
		}

		/// <summary>
		/// Dispatches each queued button event by type to the down, up or pressed handler, in queue
		/// order, on the UI thread.
		/// </summary>
		void PlayButtonEvents()
		{
			if (ButtonEvents != null)
			{
				ButtonEvents.GetAllEvents().ForEach( evt => 
				    {
					switch (evt.btnEvent)
					{
						case GarriToPanelButtonEventType.Down:
							ButtonDownHandler(evt.btnNumber);
							break;

						case GarriToPanelButtonEventType.Up:
							ButtonUpHandler(evt.btnNumber);
							break;

						case GarriToPanelButtonEventType.Pressed:
							ButtonPressedHandler(evt.btnNumber);
							break;

					}
				}
				);
			}
		}

		/// <summary>
		/// Handles a completed press; needs a connected client with client info. PanelActivation
		/// first stops any continuous jog. Everything else needs the client channel and an active
		/// panel: the first switch (mode, jog ratio, axis, jog, handwheel, M1 and auto flags) is
		/// skipped while _bVELRETORRemoteFunctionBlock is set, and the second (reset, start/stop,
		/// spindle, feed, rapid) always runs.
		/// </summary>
		void ButtonPressedHandler(int buttonNumber)
		{
			// panel activation/deactivation
			if ((_client != null) && (_client.ConnectState == ConnectStates.Connected))
			{
				if (_client.ClientInfo != null)
				{
					KeyFuncTypes function = GetKeyFuncType(buttonNumber);

					// panel activation
					if (function == KeyFuncTypes.PanelActivation)
					{
						if ((_bVELRETORRemoteFunctionBlock == false) || (_client.ConnectState == ConnectStates.Connected))
						{
							// deactivate jog-continuous
							LeaveJogCont();

							// The new state is the opposite of IsActive: an active client goes
							// back to Connected, any other becomes Active.
							_client.NcFunctions.SetClientState(_client.ClientInfo.Index, 
							                                   _client.ClientInfo.IsActive ? NcClientStates.Connected : NcClientStates.Active);
						}
					}

					AbstractChannel clientChannel = GetClientChannel();
					if (clientChannel == null)
						return;

					// Test for active Panel
					if (_client.ClientInfo.IsActive)
					{
						// Delay execution if automatic panel <-> VELRETOR handling is switched off
						// Just send panel activation status
						if (_bVELRETORRemoteFunctionBlock == false)
						{
							switch (function)
							{
								case KeyFuncTypes.ChanMode_Auto:
									SetChannelMode(ChannelModes.Auto);
									break;

								case KeyFuncTypes.ChanMode_Jog:
									SetChannelMode(ChannelModes.Jog);
									break;

								case KeyFuncTypes.ChanMode_MDI:
									SetChannelMode(ChannelModes.MDI);
									break;

								case KeyFuncTypes.ChanMode_SingleBlock:
									SetChannelMode(ChannelModes.Step);
									break;

								case KeyFuncTypes.ChanMode_Repos:
									SetChannelMode(ChannelModes.ReturnToContour);
									break;

								case KeyFuncTypes.ChanMode_Ref:
									SetChannelMode(ChannelModes.Reference);
									break;

								case KeyFuncTypes.JogRatio_X1:
									SetJogRatio(1);
									break;

								case KeyFuncTypes.JogRatio_X10:
									SetJogRatio(10);
									break;

								case KeyFuncTypes.JogRatio_X100:
									SetJogRatio(100);
									break;

								case KeyFuncTypes.JogRatio_X1000:
									SetJogRatio(1000);
									break;

								case KeyFuncTypes.JogRatio_X10000:
									SetJogRatio(10000);
									break;

								case KeyFuncTypes.SelectAxisByName:
								case KeyFuncTypes.SelectAxisByNumber:
									HandleSelectAxisButton(buttonNumber);
									break;

								case KeyFuncTypes.JogAxisByName:
								case KeyFuncTypes.JogAxisByNumber:
									HandleJogAxisButton(buttonNumber);
									break;

								case KeyFuncTypes.JogMinus:
									HandleJogButtonPressed(-1);
									break;

								case KeyFuncTypes.JogPlus:
									HandleJogButtonPressed(1);
									break;

								case KeyFuncTypes.JogCont:
									// Toggling continuous mode is refused while a panel-started
									// continuous jog is moving, and it clears the rapid flag so
									// the new mode starts at normal speed.
									if ((clientChannel.Mode == ChannelModes.Jog) && (_jogContActive == false))
									{
										clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].SetJogCont(!clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont);
										_rapidContMovementEnabled = false;
									}
									break;

								// Handwheel buttons activate a fixed index 0..3 and only in Jog
								// mode; GetSelectedHWLIndex then reports the first active
								// handwheel.
								case KeyFuncTypes.HWL1:
									if (clientChannel.Mode == ChannelModes.Jog)
									{
										clientChannel.ChannelHandwheels[0].SetActive(true);
									}
									break;

								case KeyFuncTypes.HWL2:
									if (clientChannel.Mode == ChannelModes.Jog)
									{
										clientChannel.ChannelHandwheels[1].SetActive(true);
									}
									break;

								case KeyFuncTypes.HWL3:
									if (clientChannel.Mode == ChannelModes.Jog)
									{
										clientChannel.ChannelHandwheels[2].SetActive(true);
									}
									break;

								case KeyFuncTypes.HWL4:
									if (clientChannel.Mode == ChannelModes.Jog)
									{
										clientChannel.ChannelHandwheels[3].SetActive(true);
									}
									break;

								case KeyFuncTypes.ChanControl_M1:
									// M1 and the two auto flags each send the opposite of the
									// value the channel currently reports.
									Boolean optstopflag = clientChannel.OptStopFlag;
									_client.NcFunctions.SetChannelOptStopFlag(clientChannel.Number, !optstopflag);
									break;

								case KeyFuncTypes.ChanControl_AutoReselect:
									Boolean autoreselectflag = clientChannel.AutoProgReselectFlag;
									_client.NcFunctions.SetChannelAutoProgReselectFlag(clientChannel.Number, !autoreselectflag);
									break;

								case KeyFuncTypes.ChanControl_AutoRestart:
									Boolean autorestartflag = clientChannel.AutoProgStartFlag;
									_client.NcFunctions.SetChannelAutoProgStartFlag(clientChannel.Number, !autorestartflag);
									break;

							}
						}

						switch (function)
						{
							case KeyFuncTypes.ChanControl_Reset:
								_client.NcFunctions.ChannelReset(clientChannel.Number);
								break;

							case KeyFuncTypes.ChanControl_Start:
								_client.NcFunctions.ProcessStart(clientChannel.Number);
								break;

							case KeyFuncTypes.ChanControl_Stop:
								_client.NcFunctions.ProcessStop(clientChannel.Number);
								break;

							case KeyFuncTypes.ChanControl_SpCW:
								// Spindle commands always address spindle 1 of the channel.
								_client.NcFunctions.StartChannelSpindel(clientChannel.Number, 1, SpindelMotionDirection.CW);
								break;

							case KeyFuncTypes.ChanControl_SpCCW:
								_client.NcFunctions.StartChannelSpindel(clientChannel.Number, 1, SpindelMotionDirection.CCW);
								break;

							case KeyFuncTypes.ChanControl_SpStop:
								_client.NcFunctions.StopChannelSpindel(clientChannel.Number, 1);
								break;

							case KeyFuncTypes.ChanControl_FeedStart:
								_client.NcFunctions.SetChannelFeedStop(clientChannel.Number, false);
								break;
								
							case KeyFuncTypes.ChanControl_FeedStop:
								_client.NcFunctions.SetChannelFeedStop(clientChannel.Number, true);
								break;

							case KeyFuncTypes.JogRapid:
								if (clientChannel.Mode == ChannelModes.Jog)
								{
									// Rapid is toggled on the handwheel only outside continuous
									// jog or under remote; during continuous jog it is instead
									// held by the down and up handlers.
									if ((clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont == false)
									    || (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].RemoteActive == true))
									{
										// not in jog continuous or remote movement -> toggle axis rapid
										clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].SetJogRapid(!clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRapid);
									}
								}
								break;

						}
					}


				}
			}
		}

		/// <summary>
		/// Handles the press-down edge for an active, connected panel while
		/// _bVELRETORRemoteFunctionBlock is clear. A PLCButton sets its marker bit; in Jog mode
		/// with continuous jog, JogMinus or JogPlus starts a velocity jog and JogRapid switches on
		/// rapid speed until release.
		/// </summary>
		void ButtonDownHandler(int buttonNumber)
		{
			if ((_client != null) && (_client.ConnectState == ConnectStates.Connected))
			{
				if ((_client.ClientInfo != null) && (_client.ClientInfo.IsActive))
				{
					if (_bVELRETORRemoteFunctionBlock == false)
					{
						KeyFuncTypes function = GetKeyFuncType(buttonNumber);

						AbstractChannel clientChannel = GetClientChannel();
						if (clientChannel == null)
							return;

						// PLC Button handling
						if (function == KeyFuncTypes.PLCButton)
						{
							// find associated button 
							GarriToPanelButton btn = Buttons.Find(
                   											btn2 => 
                   											    {
                   													return (btn2.Config.Number == buttonNumber);
                            									});
                            	 
							// PLC address
							if (btn != null)
							{
								UInt32 tmp = 0;
								if (UInt32.TryParse(btn.Config.FunctionParam, out tmp))
								{
									// Example: FunctionParam "13" addresses marker byte 1, bit 5;
									// ButtonUpHandler clears the same bit, so the bit is high only
									// while the button is held.
									UInt32 plcbitidx = tmp / 8;		// PLC Address byte index 0..9 (Offsets 0..9)
									UInt32 plcbitnum = tmp % 8;		// plc data bit idx 0..7

									_client.NcFunctions.SetPlcBit(PlcDeviceTypes.PLC, PlcDataKinds.Marker, plcbitidx, (byte)plcbitnum, true);
								}
							}
						}

						if (clientChannel.Mode == ChannelModes.Jog)
						{
							if (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont == true)
							{
								// determine JOG direction button down
								switch (function)
								{
									case KeyFuncTypes.JogMinus:
										EnterJogCont(-1);
										break;
	
									case KeyFuncTypes.JogPlus:
										EnterJogCont(1);
										break;
	
									case KeyFuncTypes.JogRapid:
										SetRapidJogCont(true);
										break;
	
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Release edge. Unlike the down handler it does not check _bVELRETORRemoteFunctionBlock,
		/// so a held PLC bit, rapid flag or continuous jog is still released.
		/// </summary>
		void ButtonUpHandler(int buttonNumber)
		{
			if ((_client != null) && (_client.ConnectState == ConnectStates.Connected))
			{
				if ((_client.ClientInfo != null) && (_client.ClientInfo.IsActive))
				{
					KeyFuncTypes function = GetKeyFuncType(buttonNumber);

					// PLC Button handling
					if (function == KeyFuncTypes.PLCButton)
					{
						// find associated button
						GarriToPanelButton btn = Buttons.Find(btn2 => {
		    												return (btn2.Config.Number == buttonNumber);
		    											});
						
		    			// PLC Address
						if (btn != null)
						{
							UInt32 tmp = 0;
							if (UInt32.TryParse(btn.Config.FunctionParam, out tmp))
							{
								UInt32 plcbitidx = tmp / 8;  // PLC Address byte index 0..9 (Offset 0..9)
								UInt32 plcbitnum = tmp % 8;	 // bit number 0..7

								_client.NcFunctions.SetPlcBit(PlcDeviceTypes.PLC, PlcDataKinds.Marker, plcbitidx, (byte)plcbitnum, false);
							}
						}
					}

					switch (function)
					{
						case KeyFuncTypes.JogRapid:
							SetRapidJogCont(false);
							break;

						// Releasing either direction stops the continuous jog; LeaveJogCont itself
						// sends nothing outside Jog mode.
						case KeyFuncTypes.JogMinus:
						case KeyFuncTypes.JogPlus:
							LeaveJogCont();
							break;

					}
				}
			}
		}

		/// <summary>
		/// Pushes user-moved override switches to the NC. A switch counts as moved when
		/// UserPosition differs from Position, which HandleServerData set from the NC on the
		/// previous pass; the command is sent only when the selected value divided by 100 differs
		/// from the NC value by more than 0.001, so an unchanged value is not sent again each pass.
		/// </summary>
		void MultiswitchHandler()
		{
			if ((_client != null) && (_client.ConnectState == ConnectStates.Connected))
			{
				if ((_client.ClientInfo != null) && (_client.ClientInfo.IsActive))
				{
					AbstractChannel clientChannel = GetClientChannel();
					if (clientChannel == null)
						return;

					MSW.ForEach(  multiswitch => 
					            {

						            	if (multiswitch.Config.Function == KeyFuncTypes.MSW_FeedOverride)
						            	{
						            		// feed rate
						            		if (multiswitch.Position != multiswitch.UserPosition)
						            		{
						            			double doSet = multiswitch.Config.Positions[multiswitch.UserPosition]/100;
						            			double doGet = clientChannel.FeedrateOverride.DoubleData;

						            			if (Math.Abs(doSet-doGet) > 0.001)
						            			{
						            				_client.NcFunctions.SetChannelFeedOverride(clientChannel.Number, multiswitch.Config.Positions[multiswitch.UserPosition]/100);
						            			}
						            		}
							            }
						            	else if (multiswitch.Config.Function == KeyFuncTypes.MSW_SpindleOverride)
						            	{
						            		// Spindle override
						            		if (multiswitch.Position != multiswitch.UserPosition)
						            		{
						            			double doSet = multiswitch.Config.Positions[multiswitch.UserPosition]/100;
						            			double doGet = clientChannel.SpindleOverride.DoubleData;

						            			if (Math.Abs(doSet-doGet) > 0.001)
						            			{
						            				_client.NcFunctions.SetChannelSpindleOverride(clientChannel.Number, multiswitch.Config.Positions[multiswitch.UserPosition]/100);
						            			}
						            		}
							            }

						            }
					);
				}
			}
		}

		/// <summary>
		/// Sets the selected handwheel's one-based channel axis number, in Jog mode only. By name,
		/// the first axis whose Name equals FunctionParam is used; by number, FunctionParam is
		/// parsed and the axis at that number minus one must exist.
		/// </summary>
		void HandleSelectAxisButton(int buttonNumber)
		{
			if (_client != null)
			{
				AbstractChannel clientChannel = GetClientChannel();
						
				if (clientChannel != null)
				{
					if (clientChannel.Mode == ChannelModes.Jog)
					{
						// find associated button and determine axis type
						GarriToPanelButton btn = Buttons.Find(btn2 => 
						                                     	{
						                                     		return (btn2.Config.Number == buttonNumber);
						                                     	});
						if (btn != null)
						{
							KeyFuncTypes function = btn.Config.Function;

							switch (function)
							{
								// select axis by name
								case KeyFuncTypes.SelectAxisByName:
									for (int j=0; j < clientChannel.AxesList.GetCount(); j++)
									{
										AbstractAxis axis = clientChannel.AxesList.GetAt(j);
										if (axis != null)
										{
											if (axis.Name == btn.Config.FunctionParam)
											{
												// Channel Axis Number is one based
												clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].SetChanAxNumber((UInt32)(j+1));
												break;
											}
										}
									}
									break;

								// select axis by number
								case KeyFuncTypes.SelectAxisByNumber:

									int axNo = -1;
									if ((int.TryParse(btn.Config.FunctionParam, out axNo)) && (clientChannel.AxesList.GetAt(axNo-1) != null))
									{
										// Channel Axis Number is one based
										clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].SetChanAxNumber((UInt32)axNo);

									}
									break;

							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Incremental jog of the handwheel's selected axis, only while continuous jog is off.
		/// Distance is the default impulse jog value × direction × JogRatio, or the accelerated
		/// value when JogRapid is set; e.g. 5 × -1 × 100 = -500. The one-based axis number becomes
		/// a zero-based index for NcJogRelPos.
		/// </summary>
		void HandleJogButtonPressed(int direction)
		{
			AbstractChannel clientChannel = GetClientChannel();
			if (clientChannel == null)
				return;

			if (clientChannel.Mode == ChannelModes.Jog)
			{
				int j = (int)clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].ChanAxNumber;

				if ((j > 0) && (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont == false))
				{
					// one-based index!!
				 	AbstractAxis axis = clientChannel.AxesList.GetAt(j-1);

					if (axis != null)
					{
						int jogVal = 0;
						if (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRapid == false)
						{
						 	// select number of motion based axis machine parameters
						 	jogVal = (int)_client.MachParams.Data.AxesMachParam[axis.Index].uint32_default_imp_jog_value
						 		* direction * (int)clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRatio;
						}
						else
						{
						    // select number of motion based axis machine parameters
						    jogVal = (int)_client.MachParams.Data.AxesMachParam[axis.Index].uint32_default_acc_imp_jog_value
						    	* direction * (int)clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRatio;
						}

						// convert axis number into 0-based index and jog
						_client.NcFunctions.NcJogRelPos(NcAxAssignment.ChanAx, clientChannel.Number, j-1, jogVal);
					}
				}
			}
		}  


		/// <summary>
		/// Like HandleJogButtonPressed, but the axis comes from the button, by name (first match,
		/// one-based) or by parsed number, and the direction from FunctionParam2, "+" or "-". Any
		/// other FunctionParam2, an axis number of 0 or less, or a missing axis sends nothing.
		/// Unlike HandleJogButtonPressed it does not check JogCont.
		/// </summary>
		void HandleJogAxisButton(int buttonNumber)
		{
			if (_client != null)
			{
				AbstractChannel clientChannel = GetClientChannel();
						
				if (clientChannel != null)
				{
					if (clientChannel.Mode == ChannelModes.Jog)
					{
						// find associated button and determine axis type
						GarriToPanelButton btn = Buttons.Find(
                     											btn2 => 
											                                     {
									                                     			return (btn2.Config.Number == buttonNumber);
								                   								  }
                     											);

						if (btn != null)
						{
							// axis number
							int axnum = 0;

							KeyFuncTypes function = btn.Config.Function;

							switch (function)
							{
								// select axis by name
								case KeyFuncTypes.JogAxisByName:
									for (int j=0; j < clientChannel.AxesList.GetCount(); j++)
									{
										AbstractAxis axis = clientChannel.AxesList.GetAt(j);
										if (axis != null)
										{
											if (axis.Name == btn.Config.FunctionParam)
											{
												// Channel Axis Number is one based
												axnum = j+1;
												break;
											}
										}
									}
									break;

								// select axis by number
								case KeyFuncTypes.JogAxisByNumber:
									int.TryParse(btn.Config.FunctionParam, out axnum);
									break;
							}

							// determine jog dirction and jog value
							int jogValIdx = 0;
							if (btn.Config.FunctionParam2 == "+")
							{
								jogValIdx = 1;
							}
							else if (btn.Config.FunctionParam2 == "-")
							{
								jogValIdx = -1;
							}

							if ((axnum > 0) && (jogValIdx != 0))
							{
								AbstractAxis axis = clientChannel.AxesList.GetAt(axnum-1);

								if (axis != null)
								{
									int jogVal = 0;
									if (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRapid == false)
									{
									 	// select number of motion based axis machine parameters
									 	jogVal = (int)_client.MachParams.Data.AxesMachParam[axis.Index].uint32_default_imp_jog_value
									 		* jogValIdx * (int)clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRatio;
									}
									else
									{
									    // select number of motion based axis machine parameters
									    jogVal = (int)_client.MachParams.Data.AxesMachParam[axis.Index].uint32_default_acc_imp_jog_value
									    	* jogValIdx * (int)clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogRatio;
									}

									// convert axis number into 0-based index and jog
									_client.NcFunctions.NcJogRelPos(NcAxAssignment.ChanAx, clientChannel.Number, axnum-1, jogVal);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Starts or updates a velocity jog of the selected axis in continuous jog mode. The flags
		/// are set before the command so the LED logic and SetRapidJogCont see the running jog, and
		/// direction 0 routes to LeaveJogCont. Velocity is direction × default continuous jog
		/// value, or the accelerated value while rapid is enabled.
		/// </summary>
		void EnterJogCont(int direction)
		{
			if (_client != null)
			{
				AbstractChannel clientChannel = GetClientChannel();
						
				if (clientChannel != null)
				{
					if ((clientChannel.Mode == ChannelModes.Jog) && (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont == true))
					{
						int j = (int)clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].ChanAxNumber;

						if (j > 0)
						{
						 	AbstractAxis axis = clientChannel.AxesList.GetAt(j-1);					 

							// set direction
							if (axis != null)
							{
								_jogContActive = true;
								_jogContDirection = direction;

								if (_jogContDirection == 0)
								{
									LeaveJogCont();
								}
								else
								{
								    int jogVal = (int)(_rapidContMovementEnabled ? _client.MachParams.Data.AxesMachParam[axis.Index].uint32_default_acc_cont_jog_value 
								                            : _client.MachParams.Data.AxesMachParam[axis.Index].uint32_default_cont_jog_value);

								    int  contJogVal = _jogContDirection * jogVal;

								    // convert axis number into 0-based index and jog
							    	_client.NcFunctions.NcJogVel(NcAxAssignment.ChanAx, clientChannel.Number, j-1, contJogVal);
								}
							}
						}
					}
				}
			}
		}	

		/// <summary>
		/// Stops the continuous jog by sending velocity 0 to the selected axis. Outside Jog mode or
		/// without a valid selected axis nothing is sent and _jogContActive keeps its value.
		/// </summary>
		void LeaveJogCont()
		{
			if (_client != null)
			{
				AbstractChannel clientChannel = GetClientChannel();
						
				if (clientChannel != null)
				{
					if (clientChannel.Mode == ChannelModes.Jog)
					{
						int j = (int)clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].ChanAxNumber;

						if ((j > 0) && (clientChannel.AxesList.GetAt(j-1) != null))
						{
							_jogContActive = false;
							_jogContDirection = 0;

						    // convert axis number into 0-based index and jog
						    _client.NcFunctions.NcJogVel(NcAxAssignment.ChanAx, clientChannel.Number, j-1, 0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores the rapid flag and, if a continuous jog is running, calls EnterJogCont again with
		/// the same direction so the new speed applies at once. Ignored outside Jog and continuous
		/// mode or without a selected axis.
		/// </summary>
		void SetRapidJogCont(bool bSet)
		{
			if (_client != null)
			{
				AbstractChannel clientChannel = GetClientChannel();
						
				if (clientChannel != null)
				{
					if ((clientChannel.Mode == ChannelModes.Jog) && (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].JogCont == true)
					    && (clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].ChanAxNumber > 0))
					{
						// activate rapid movement
						_rapidContMovementEnabled = bSet;

						// jog continuous?
						if (_jogContActive == true)
						{
							// inject rapid movement
							EnterJogCont(_jogContDirection);
						}
					}
				}
			}
		}

		/// <summary>
		/// LeaveJogCont clears _jogContActive first, so the following SetRapidJogCont(false) only
		/// resets the rapid flag and does not restart the jog.
		/// </summary>
		void SetChannelMode(ChannelModes channelMode)
		{
			if (_client != null)
			{
				if (_jogContActive == true)
				{
					LeaveJogCont();
					SetRapidJogCont(false);
				}
				
				AbstractChannel clientChannel = GetClientChannel();
				if (clientChannel != null)
				{
					_client.NcFunctions.SetChannelMode(clientChannel.Number, channelMode);
				}
			}
		}

		/// <summary>
		/// The ratio is applied to the selected handwheel, only in Jog mode; it multiplies the
		/// incremental jog distance.
		/// </summary>
		void SetJogRatio(uint ratio)
		{
			if (_client != null)
			{
				AbstractChannel clientChannel = GetClientChannel();
						
				if (clientChannel == null)
					return;

				if (clientChannel.Mode == ChannelModes.Jog)
				{
					clientChannel.ChannelHandwheels[GetSelectedHWLIndex()].SetJogRatio(ratio);
				}
			}
		}

		private void GarriToOpPanelControl_Load (object sender, EventArgs e)
		{
			
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// GarriToOpPanelControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.Margin = new System.Windows.Forms.Padding(0);
			this.MinimumSize = new System.Drawing.Size(320, 180);
			this.Name = "GarriToOpPanelControl";
			this.Size = new System.Drawing.Size(322, 182);
			this.Load += new System.EventHandler(this.GarriToOpPanelControl_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}

}
