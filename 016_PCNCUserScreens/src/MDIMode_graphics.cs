/*
 * Lays out an MDI screen: a motion plot at top left, axis positions at bottom left, spindle and
 * feed values at bottom right, and at top right either an NC code editor for manual input or a
 * program viewer. InitControl initializes each child against the server and the active channel,
 * and preloads any MDI block the channel already holds into the editor. ChangeActiveChannelState
 * and FreeProgControl switch the top-right panel between editor and viewer, using Invoke to run on
 * the UI thread when called from another thread. The viewer is supplied through
 * SetProgramViewCtrl, and ParentScreen must be set before InitControl or UpdateView runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;


namespace PCNCUserScreens
{
	public class MDIMode_graphics : StandartLayoutScreen, IMDIModeView, IGraphicControl
	{
		private ProgramViewControl _programViewControl1;
		private IEditorOwner _owner;
		private System.ComponentModel.IContainer components;
		private ChannelSpindleControl channelSpindleControl1;
		private BaseControlPanel baseControlPanel4;
		private BaseControlPanel baseControlPanel2;
		private NcCodeEditor _codeEditor;
		private GraphicMotionControl graphicMotionControl1;
		private ChannelAxisControl channelAxisControl1;
		/// <summary>
		/// Places the editor just under the 32-pixel-high header panel at the top of the right-hand
		/// panel; the same Y value is also subtracted from the editor height.
		/// </summary>
		protected readonly Point _codeEditorLocation = new Point(0, 32);
		private CoordinateSystemType _currentCoordinateSystem = CoordinateSystemType.UCS;

		public MDIModeScreen ParentScreen
		{
			get; set;
		}

		public MDIMode_graphics()
			: base()
		{
			InitializeComponent();
		}

		public void SetUserZeroOffset()
		{
			channelAxisControl1.SetUserZeroOffset();
		}

		/// <summary>
		/// Plotter settings are handed to the graphic control before that control is initialized.
		/// _ChildControls is cleared first so that repeated calls do not list a child twice.
		/// </summary>
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			base.InitControl(server, activate);
			_codeEditor.InitControl(server, activate);
			_codeEditor.Owner = this.Owner;

			channelAxisControl1.InitControl(server, activate);
			channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;

			channelSpindleControl1.InitControl(server, activate);
			channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;

			graphicMotionControl1.SetPlotterSettings(ParentScreen.GraphPlotterSettings);
			graphicMotionControl1.InitControl(server, activate);

			this._ChildControls.Clear();
			this._ChildControls.Add(channelSpindleControl1);
			this._ChildControls.Add(channelAxisControl1);
			this._ChildControls.Add(baseControlPanel2);
			this._ChildControls.Add(baseControlPanel4);
			this._ChildControls.Add(graphicMotionControl1);
			this._ChildControls.Add(_codeEditor);

			//Обновим данные о возможном введенном MDI блоке.
			if (_ScreenManager.ActiveChannel != null && _ScreenManager.ActiveChannel.MdiString != null &&
									_ScreenManager.ActiveChannel.MdiString.MdiString.Length != 0)
			{
				// Only a non-empty MDI block of an existing channel is loaded, as the editor's
				// single line; otherwise the editor keeps its lines.
				IList<string> temp = new List<string>();
				temp.Add(_ScreenManager.ActiveChannel.MdiString.MdiString);
				_codeEditor.TextStringsForEdit = temp;
			}

			return ErrorCodes.NoError;
		}

		public override void OnShowUserScreen()
		{
			OnMDIShowView();
			channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
			channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;
			// The size is reset to the full client area before UpdateCodeEditorLocation shrinks
			// it, so the header offset is subtracted once per show.
			_codeEditor.Size = panel_Top_Right.ClientSize;
			UpdateCodeEditorLocation(true);
		}

		/// <summary>
		/// Runs the same steps as SwitchToCodeEditor: remove the viewer, then resize the editor,
		/// place it below the header, refresh it with the channel's MDI string and add it back.
		/// Nothing happens if the editor is already shown.
		/// </summary>
		public void FreeProgControlInv()
		{
			if (!panel_Top_Right.Controls.Contains(_codeEditor))
			{
				SuspendLayout();
				panel_Top_Right.SuspendLayout();
				panel_Top_Right.Controls.Remove(_programViewControl1);
				_codeEditor.Size = panel_Top_Right.ClientSize;
				UpdateCodeEditorLocation();
				UpdateMdiStringInCodeEditor();
				panel_Top_Right.Controls.Add(_codeEditor);
				panel_Top_Right.ResumeLayout(false);
				ResumeLayout(false);
				panel_Top_Right.Invalidate();
			}
		}

		public void SetProgramViewCtrl(ProgramViewControl progCtrl)
		{
			_programViewControl1 = progCtrl;
		}

		/// <summary>
		/// Invoke blocks until the UI thread has run the switch, so on return the editor is in the
		/// panel.
		/// </summary>
		public void FreeProgControl()
		{
			if (InvokeRequired)
			{
				Action act = FreeProgControlInv;
				Invoke(act);
				return;
			}
			FreeProgControlInv();
		}

		public string MdiString
		{
			get { return _codeEditor.EditText; }
		}

		public IList<string> MdiStrings
		{
			get { return _codeEditor.TextStringsForEdit; }
		}

		public void OnMDIShowView()
		{
			var stringCnt = MdiStrings.Count;
			// Lines come from the MDIModeScreen's list, then UpdateMdiStringInCodeEditor
			// overwrites the edit text if the channel holds a non-empty MDI string.
			_codeEditor.TextStringsForEdit = (ActiveScreen as MDIModeScreen).MdiStrings;
			UpdateMdiStringInCodeEditor();
			stringCnt = MdiStrings.Count;
			_codeEditor.Focus();
			_codeEditor.SetFocused();
		}
		public void OnMDIBlockCorrection()
		{
			_codeEditor.SetFocused();
		}

		public IEditorOwner Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public void UpdateTextForView(NcCodeEditor editor)
		{
			// An update raised by this screen's own editor is skipped, so only edits from another
			// editor resync this one from the owner's list.
			if (_owner is MDIModeScreen && editor != _codeEditor)
			{
				_codeEditor.TextStringsForEdit = (_owner as MDIModeScreen).MdiStrings;
			}
		}

		public CoordinateSystemType CurrentCoordinateSystem
		{
			set
			{
				_currentCoordinateSystem = value;
				if (channelAxisControl1 != null)
				{
					channelAxisControl1.CurrentCoordinateSystem = value;
				}
			}
		}

		public void ChangeActiveChannelState()
		{
			if (InvokeRequired)
			{
				Action act = ChangeActiveChannelStateInv;
				Invoke(act);
				return;
			}
			ChangeActiveChannelStateInv();
		}

		/// <summary>
		/// Expects an active channel and does nothing until a viewer has been supplied. Outside MDI
		/// mode the editor is shown. In MDI mode, Run, Ready, Paused and Prepare show the viewer
		/// and any other state shows the editor; for example, a Ready MDI channel swaps the editor
		/// out for the viewer.
		/// </summary>
		public void ChangeActiveChannelStateInv()
		{
			if (_programViewControl1 == null)
			{
				return;
			}
			if (_ScreenManager.ActiveChannel.Mode != ChannelModes.MDI)
			{
				SwitchToCodeEditor();
				return;
			}
			switch (_ScreenManager.ActiveChannel.State)
			{
				case ChannelStates.Run:
				case ChannelStates.Ready:
				case ChannelStates.Paused:
				case ChannelStates.Prepare:
					{
						SwithcToProgrammViewer();
						break;
					}
				default:
					{
						SwitchToCodeEditor();
						break;
					}
			}
		}

		protected void SwitchToCodeEditor()
		{
			if (!panel_Top_Right.Controls.Contains(_codeEditor))
			{
				SuspendLayout();
				panel_Top_Right.SuspendLayout();
				panel_Top_Right.Controls.Remove(_programViewControl1);
				_codeEditor.Size = panel_Top_Right.ClientSize;
				UpdateCodeEditorLocation();
				UpdateMdiStringInCodeEditor();
				panel_Top_Right.Controls.Add(_codeEditor);
				panel_Top_Right.ResumeLayout(false);
				ResumeLayout(false);
				panel_Top_Right.Invalidate();
			}
		}

		protected void SwithcToProgrammViewer()
		{
			// Checking for the editor makes a second call do nothing. The viewer gets the whole
			// client area, without the 32-pixel offset used for the editor.
			if (panel_Top_Right.Controls.Contains(_codeEditor))
			{
				panel_Top_Right.SuspendLayout();
				_programViewControl1.Size = panel_Top_Right.ClientSize;
				panel_Top_Right.Controls.Remove(_codeEditor);
				panel_Top_Right.Controls.Add(_programViewControl1);
				panel_Top_Right.ResumeLayout(false);
				panel_Top_Right.Invalidate();
			}
		}

		/// <summary>
		/// Location is set absolutely but height is reduced relatively, so callers set Size to
		/// panel_Top_Right.ClientSize first: a 357-pixel client height gives an editor at Y 32 with
		/// height 325. lockLayout suspends layout of this control and the panel for callers that
		/// have not already done so.
		/// </summary>
		public void UpdateCodeEditorLocation(bool lockLayout=false)
		{
			if (lockLayout)
			{
				this.SuspendLayout();
				panel_Top_Right.SuspendLayout();
			}
			_codeEditor.Location = _codeEditorLocation;
			_codeEditor.Height -= _codeEditorLocation.Y;
			if (lockLayout)
			{
				panel_Top_Right.ResumeLayout(false);
				this.ResumeLayout(false);				
			}
		}

		public void UpdateMdiStringInCodeEditor()
		{
			if (_ScreenManager.ActiveChannel == null)
			{ return; }
			string curMdiString;
			// The string is read from the server by channel number; a null or empty result leaves
			// the editor text unchanged.
			_ScreenManager.ActiveChannel.Server.NcFunctions.GetChannelMdiString(_ScreenManager.ActiveChannel.Number, out curMdiString);
			if (!String.IsNullOrEmpty(curMdiString))
			{
				_codeEditor.EditText = curMdiString;
			}					
		}
		public override void DestroyControl()
		{			
			// The editor is torn down before the base screen's own cleanup.
			_codeEditor.DestroyControl();
          base.DestroyControl();
		}

		public void UpdateView()
        {
			_codeEditor.NumberEnable = ParentScreen.ShowNumbers;
            channelSpindleControl1.ShowActualValues = _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
            channelAxisControl1.ShowDistanceInsteadEndPosition = ParentScreen.ShowDistanceInsteadEndPosition;
            // The header text depends on ShowActualValues, which is assigned two lines above, so
            // that assignment must come first.
            baseControlPanel4.HeaderText = TerminalUtilities.GetFeedrateHeader(channelSpindleControl1.ShowActualValues);
			// The viewer mirrors the editor's line-number setting, which requires
			// SetProgramViewCtrl to have been called beforehand.
			_programViewControl1.ShowNumbers = _codeEditor.NumberEnable;
        }

		public GraphicMotionControl GraphicMotionControl
		{
			get
			{
				return graphicMotionControl1;
			}
		}

		public void SetGraphActiveChannel(AbstractChannel channel)
		{
			graphicMotionControl1.UpdateViewByActiveChannelAndCoordinateSystem();
		}

		protected override void Dispose(bool disposing)
		{
			// components is disposed only on explicit disposal.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MDIMode_graphics));
			this.channelSpindleControl1 = new DravoTra.ChannelSpindleControl();
			this.baseControlPanel4 = new DravoTra.BaseControlPanel();
			this.baseControlPanel2 = new DravoTra.BaseControlPanel();
			this._codeEditor = new DravoTra.NcCodeEditor();
			this.channelAxisControl1 = new DravoTra.ChannelAxisControl();
			this.graphicMotionControl1 = new DravoTra.GraphicMotionControl();
			this.panel_Top.SuspendLayout();
			this.panel_Bottom.SuspendLayout();
			this.panel_Top_Left.SuspendLayout();
			this.panel_Top_Right.SuspendLayout();
			this.panel_Bottom_Left.SuspendLayout();
			this.panel_Bottom_Right.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_Top
			// 
			this.panel_Top.Size = new System.Drawing.Size(892, 357);
			// 
			// panel_Divider
			// 
			this.panel_Divider.Location = new System.Drawing.Point(2, 359);
			// 
			// panel_Bottom
			// 
			this.panel_Bottom.Location = new System.Drawing.Point(2, 361);
			this.panel_Bottom.Size = new System.Drawing.Size(892, 213);
			// 
			// panel_Top_Left
			// 
			this.panel_Top_Left.Controls.Add(this.graphicMotionControl1);
			this.panel_Top_Left.Size = new System.Drawing.Size(537, 357);
			// 
			// panel_Top_Divider
			// 
			this.panel_Top_Divider.Location = new System.Drawing.Point(537, 0);
			this.panel_Top_Divider.Size = new System.Drawing.Size(2, 357);
			// 
			// panel_Top_Right
			// 
			this.panel_Top_Right.Controls.Add(this._codeEditor);
			this.panel_Top_Right.Controls.Add(this.baseControlPanel2);
			this.panel_Top_Right.Location = new System.Drawing.Point(539, 0);
			this.panel_Top_Right.Size = new System.Drawing.Size(353, 357);
			// 
			// panel_Bottom_Left
			// 
			this.panel_Bottom_Left.Controls.Add(this.channelAxisControl1);
			this.panel_Bottom_Left.Size = new System.Drawing.Size(537, 213);
			// 
			// panel_Bottom_Divider
			// 
			this.panel_Bottom_Divider.Location = new System.Drawing.Point(537, 0);
			this.panel_Bottom_Divider.Size = new System.Drawing.Size(2, 213);
			// 
			// panel_Bottom_Right
			// 
			this.panel_Bottom_Right.Controls.Add(this.channelSpindleControl1);
			this.panel_Bottom_Right.Controls.Add(this.baseControlPanel4);
			this.panel_Bottom_Right.Location = new System.Drawing.Point(539, 0);
			this.panel_Bottom_Right.Size = new System.Drawing.Size(353, 213);
			// 
			// channelSpindleControl1
			// 
			this.channelSpindleControl1.Active = false;
			this.channelSpindleControl1.ActiveChannel = null;
			this.channelSpindleControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.channelSpindleControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.channelSpindleControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.channelSpindleControl1.ControlFontLargeSize = 1.25F;
			this.channelSpindleControl1.ControlFontSmallSize = 0.75F;
			this.channelSpindleControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.channelSpindleControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.channelSpindleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.channelSpindleControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.channelSpindleControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.channelSpindleControl1.HeaderBackColor = System.Drawing.Color.Empty;
			this.channelSpindleControl1.HeaderFont = null;
			this.channelSpindleControl1.HeaderForeColor = System.Drawing.Color.Empty;
			this.channelSpindleControl1.HeaderWidth = 110;
			this.channelSpindleControl1.Location = new System.Drawing.Point(0, 32);
			this.channelSpindleControl1.Name = "channelSpindleControl1";
			this.channelSpindleControl1.ShowActualValues = false;
			this.channelSpindleControl1.ShowHeader = false;
			this.channelSpindleControl1.ShowImage = true;
			this.channelSpindleControl1.ShowUnit = true;
			this.channelSpindleControl1.Size = new System.Drawing.Size(351, 179);
			this.channelSpindleControl1.TabIndex = 8;
			this.channelSpindleControl1.TabStop = false;
			this.channelSpindleControl1.TwoChannelsMode = false;
			// 
			// baseControlPanel4
			// 
			this.baseControlPanel4.Active = false;
			this.baseControlPanel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.baseControlPanel4.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.baseControlPanel4.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.baseControlPanel4.ControlFontLargeSize = 1.25F;
			this.baseControlPanel4.ControlFontSmallSize = 0.75F;
			this.baseControlPanel4.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.baseControlPanel4.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.baseControlPanel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.baseControlPanel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.baseControlPanel4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.baseControlPanel4.HeaderBackColor = System.Drawing.Color.Empty;
			this.baseControlPanel4.HeaderFont = null;
			this.baseControlPanel4.HeaderForeColor = System.Drawing.Color.Empty;
			this.baseControlPanel4.HeaderText = "Подача | Обороты";
			this.baseControlPanel4.Location = new System.Drawing.Point(0, 0);
			this.baseControlPanel4.Name = "baseControlPanel4";
			this.baseControlPanel4.Size = new System.Drawing.Size(351, 32);
			this.baseControlPanel4.TabIndex = 7;
			this.baseControlPanel4.TabStop = false;
			// 
			// baseControlPanel2
			// 
			this.baseControlPanel2.Active = false;
			this.baseControlPanel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.baseControlPanel2.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.baseControlPanel2.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.baseControlPanel2.ControlFontLargeSize = 1.25F;
			this.baseControlPanel2.ControlFontSmallSize = 0.75F;
			this.baseControlPanel2.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.baseControlPanel2.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.baseControlPanel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.baseControlPanel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.baseControlPanel2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.baseControlPanel2.HeaderBackColor = System.Drawing.Color.Empty;
			this.baseControlPanel2.HeaderFont = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.baseControlPanel2.HeaderForeColor = System.Drawing.Color.Empty;
			this.baseControlPanel2.HeaderText = "Ручной ввод";
			this.baseControlPanel2.Location = new System.Drawing.Point(0, 0);
			this.baseControlPanel2.Name = "baseControlPanel2";
			this.baseControlPanel2.Size = new System.Drawing.Size(351, 32);
			this.baseControlPanel2.TabIndex = 1;
			this.baseControlPanel2.TabStop = false;
			// 
			// _codeEditor
			// 
			(this._codeEditor as BaseUserControl).Active = false;
			this._codeEditor.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			(this._codeEditor as BaseUserControl).ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			(this._codeEditor as BaseUserControl).ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			(this._codeEditor as BaseUserControl).ControlFontLargeSize = 1.25F;
			(this._codeEditor as BaseUserControl).ControlFontSmallSize = 0.75F;
			(this._codeEditor as BaseUserControl).ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			(this._codeEditor as BaseUserControl).CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
			this._codeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._codeEditor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._codeEditor.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			(this._codeEditor as BaseUserControl).HeaderBackColor = System.Drawing.Color.Empty;
			(this._codeEditor as BaseUserControl).HeaderFont = null;
			(this._codeEditor as BaseUserControl).HeaderForeColor = System.Drawing.Color.Empty;
			this._codeEditor.Location = new System.Drawing.Point(0, 32);
			this._codeEditor.MultiLineMode = true;
			this._codeEditor.Name = "codeEditor";
			this._codeEditor.NumberEnable = true;
			this._codeEditor.Owner = null;
			this._codeEditor.ProgramTitle = "";
			this._codeEditor.ShowTitle = false;
			this._codeEditor.Size = new System.Drawing.Size(351, 323);
			this._codeEditor.TabIndex = 6;
			this._codeEditor.TabStop = false;
			this._codeEditor.TitleHeight = 25;
			// 
			// channelAxisControl1
			// 
			this.channelAxisControl1.Active = false;
			this.channelAxisControl1.ActiveAxisIndex = -1;
			this.channelAxisControl1.ActiveChannel = null;
			this.channelAxisControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.channelAxisControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.channelAxisControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.channelAxisControl1.ControlFontLargeSize = 1.25F;
			this.channelAxisControl1.ControlFontSmallSize = 0.75F;
			this.channelAxisControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.channelAxisControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.channelAxisControl1.CurrentValueWidth = 0;
			this.channelAxisControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.channelAxisControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.channelAxisControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.channelAxisControl1.HeaderBackColor = System.Drawing.Color.Empty;
			this.channelAxisControl1.HeaderFont = null;
			this.channelAxisControl1.HeaderForeColor = System.Drawing.Color.Empty;
			this.channelAxisControl1.HeaderWidth = 110;
			this.channelAxisControl1.Icon = new PcNcTerminalCommon.Icons[32];
			this.channelAxisControl1.IconType = DravoTra.AxisCoordControlIconTypes.Axis;
			this.channelAxisControl1.Location = new System.Drawing.Point(0, 0);
			this.channelAxisControl1.MaxAxisNumber = 0;
			this.channelAxisControl1.Name = "channelAxisControl1";
			this.channelAxisControl1.ShowAxisStateIcons = false;
			this.channelAxisControl1.ShowAxShift = false;
			this.channelAxisControl1.ShowChannelHeader = true;
			this.channelAxisControl1.ShowCurrentValue = true;
			this.channelAxisControl1.ShowDistanceInsteadEndPosition = false;
			this.channelAxisControl1.ShowEndValue = true;
			this.channelAxisControl1.ShowHeader = true;
			this.channelAxisControl1.ShowImage = true;
			this.channelAxisControl1.ShowPositionTrackBar = false;
			this.channelAxisControl1.ShowUnit = true;
			this.channelAxisControl1.Size = new System.Drawing.Size(535, 211);
			this.channelAxisControl1.TabIndex = 8;
			this.channelAxisControl1.TabStop = false;
			this.channelAxisControl1.TwoChannelsMode = false;
			// 
			// graphicMotionControl1
			// 
			this.graphicMotionControl1.Active = false;
			this.graphicMotionControl1.ChannelIndex = 0;
			this.graphicMotionControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.graphicMotionControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.graphicMotionControl1.ControlFontLargeSize = 1.25F;
			this.graphicMotionControl1.ControlFontSmallSize = 0.75F;
			this.graphicMotionControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.graphicMotionControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.graphicMotionControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graphicMotionControl1.HeaderBackColor = System.Drawing.Color.Empty;
			this.graphicMotionControl1.HeaderFont = null;
			this.graphicMotionControl1.HeaderForeColor = System.Drawing.Color.Empty;
			this.graphicMotionControl1.Location = new System.Drawing.Point(0, 0);
			this.graphicMotionControl1.Name = "graphicMotionControl1";
			this.graphicMotionControl1.Size = new System.Drawing.Size(535, 355);
			this.graphicMotionControl1.TabIndex = 0;
			this.graphicMotionControl1.TabStop = false;
			// 
			// MDIMode_graphics
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "MDIMode_graphics";
			this.panel_Top.ResumeLayout(false);
			this.panel_Bottom.ResumeLayout(false);
			this.panel_Top_Left.ResumeLayout(false);
			this.panel_Top_Right.ResumeLayout(false);
			this.panel_Bottom_Left.ResumeLayout(false);
			this.panel_Bottom_Right.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
