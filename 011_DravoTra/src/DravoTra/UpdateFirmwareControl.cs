/*
 * Builds a firmware-update screen with a docked base panel and two firmware metadata panels side
 * by side: the left one is headed as the CNC components and the right one as the firmware being
 * loaded. InitControl must run first. It passes the server to the three children, registers them
 * in _ChildControls, and sets the headers and splashes. Callers then set version data or the
 * splash on one panel, chosen by the actual flag. Every resize or interface-settings change
 * recomputes the two panels' bounds.
 */
using System;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;


namespace DravoTra
{
	public class UpdateFirmwareControl : PcNcTerminalCommon.BaseUserControl
	{
		#region Объявления переменных для графических компонентов

		private System.ComponentModel.IContainer components;
		private DravoTra.BaseControlPanel baseControlPanel1;
		private FirmwareMetadataControl actualFirmwareMetadataControl;
		private FirmwareMetadataControl loadedFirmwareMetadataControl;

        #endregion

        #region Конструкторы

        public UpdateFirmwareControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Interface methods

		/// <summary>
		/// The base is initialized before the children. _ChildControls is cleared before the adds,
		/// so a repeated call still leaves exactly three entries.
		/// </summary>
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			base.InitControl(server, activate);
            baseControlPanel1.InitControl(server, activate);
			actualFirmwareMetadataControl.InitControl(server, activate);
			loadedFirmwareMetadataControl.InitControl(server, activate);

            _ChildControls.Clear();
            _ChildControls.Add(baseControlPanel1);
			_ChildControls.Add(loadedFirmwareMetadataControl);
			_ChildControls.Add(actualFirmwareMetadataControl);

			actualFirmwareMetadataControl.HeaderText = "Компоненты ЧПУ";
			loadedFirmwareMetadataControl.HeaderText = "Загружаемая прошивка";
            // Both panels start with the not-available splash on until SetNotAvailableSplash
            // changes it.
            actualFirmwareMetadataControl.NotAvailableSplash = true;
			loadedFirmwareMetadataControl.NotAvailableSplash = true;
			return ErrorCodes.NoError;
		}

        /// <summary>
        /// The children are torn down before the base, the reverse of the order InitControl uses.
        /// </summary>
        public override void DestroyControl()
        {
			baseControlPanel1.DestroyControl();
			loadedFirmwareMetadataControl.DestroyControl();
			actualFirmwareMetadataControl.DestroyControl();
			base.DestroyControl();
		}

		public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
		{
			base.UpdateInterfaceSettings(InterfaceSettings);
			baseControlPanel1.UpdateInterfaceSettings(InterfaceSettings);
			actualFirmwareMetadataControl.UpdateInterfaceSettings(InterfaceSettings);
			loadedFirmwareMetadataControl.UpdateInterfaceSettings(InterfaceSettings);		
			// Layout runs only after every child has received the new settings.
			UpdateLayout();
        }

		/// <summary>
		/// For a 390x293 control, the actual panel gets Left 2 and Width 193, and the loaded panel
		/// gets Left 197 and Width 193. Both get Top 35 and Height 258, so they reach the bottom
		/// edge below the 35-pixel header strip.
		/// </summary>
		private void UpdateLayout()
		{
			int top = 35;
			loadedFirmwareMetadataControl.Top = top;
			actualFirmwareMetadataControl.Top = top;
			actualFirmwareMetadataControl.Left = 2;
			loadedFirmwareMetadataControl.Left = (this.Width / 2) + 2;
			actualFirmwareMetadataControl.Width = (this.Width / 2) - 2;
			loadedFirmwareMetadataControl.Width = (this.Width / 2) - 2;
			loadedFirmwareMetadataControl.Height = this.Height - top;
			actualFirmwareMetadataControl.Height = this.Height - top;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
			base.OnSizeChanged(e);
			UpdateLayout();
		}

		/// <summary>
		/// When actual is true the left panel is updated; otherwise the right, loaded-firmware
		/// panel is updated.
		/// </summary>
		public void SetVersionData(bool actual, NC_VERSION_T ver)
		{
			if (actual)
				actualFirmwareMetadataControl.SetVersionData = ver;
            else
				loadedFirmwareMetadataControl.SetVersionData = ver;
		}

		public void SetNotAvailableSplash(bool actual, bool setsplash)
		{
			if (actual)
				actualFirmwareMetadataControl.NotAvailableSplash = setsplash;
			else
				loadedFirmwareMetadataControl.NotAvailableSplash = setsplash;
        }
		
		#endregion
		#region Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.baseControlPanel1 = new DravoTra.BaseControlPanel();
			this.actualFirmwareMetadataControl = new DravoTra.FirmwareMetadataControl();
			this.loadedFirmwareMetadataControl = new DravoTra.FirmwareMetadataControl();
			this.SuspendLayout();
			// 
			// baseControlPanel1
			// 
			this.baseControlPanel1.Active = false;
			this.baseControlPanel1.BackColor = System.Drawing.SystemColors.Control;
			this.baseControlPanel1.ControlBackColor = System.Drawing.SystemColors.Control;
			this.baseControlPanel1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.baseControlPanel1.ControlFontLargeSize = 1.25F;
			this.baseControlPanel1.ControlFontSmallSize = 0.75F;
			this.baseControlPanel1.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.baseControlPanel1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.baseControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.baseControlPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.baseControlPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.baseControlPanel1.HeaderBackColor = System.Drawing.Color.Empty;
			this.baseControlPanel1.HeaderFont = null;
			this.baseControlPanel1.HeaderForeColor = System.Drawing.Color.Empty;
			this.baseControlPanel1.HeaderText = "Работа с ядром СЧПУ";
			this.baseControlPanel1.Location = new System.Drawing.Point(0, 0);
			this.baseControlPanel1.Name = "baseControlPanel1";
			this.baseControlPanel1.Size = new System.Drawing.Size(390, 293);
			this.baseControlPanel1.TabIndex = 0;
			this.baseControlPanel1.TabStop = false;
			// 
			// actualFirmwareMetadataControl
			// 
			this.actualFirmwareMetadataControl.Active = false;
			this.actualFirmwareMetadataControl.ControlBackColor = System.Drawing.SystemColors.Control;
			this.actualFirmwareMetadataControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.actualFirmwareMetadataControl.ControlFontLargeSize = 1.25F;
			this.actualFirmwareMetadataControl.ControlFontSmallSize = 0.75F;
			this.actualFirmwareMetadataControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.actualFirmwareMetadataControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.actualFirmwareMetadataControl.HeaderBackColor = System.Drawing.Color.Empty;
			this.actualFirmwareMetadataControl.HeaderFont = null;
			this.actualFirmwareMetadataControl.HeaderForeColor = System.Drawing.Color.Empty;
			this.actualFirmwareMetadataControl.Location = new System.Drawing.Point(4, 45);
			this.actualFirmwareMetadataControl.Name = "actualFirmwareMetadataControl";
			this.actualFirmwareMetadataControl.Size = new System.Drawing.Size(154, 128);
			this.actualFirmwareMetadataControl.TabIndex = 1;
			this.actualFirmwareMetadataControl.TabStop = false;
			// 
			// loadedFirmwareMetadataControl
			// 
			this.loadedFirmwareMetadataControl.Active = false;
			this.loadedFirmwareMetadataControl.ControlBackColor = System.Drawing.SystemColors.Control;
			this.loadedFirmwareMetadataControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.loadedFirmwareMetadataControl.ControlFontLargeSize = 1.25F;
			this.loadedFirmwareMetadataControl.ControlFontSmallSize = 0.75F;
			this.loadedFirmwareMetadataControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.loadedFirmwareMetadataControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.loadedFirmwareMetadataControl.HeaderBackColor = System.Drawing.Color.Empty;
			this.loadedFirmwareMetadataControl.HeaderFont = null;
			this.loadedFirmwareMetadataControl.HeaderForeColor = System.Drawing.Color.Empty;
			this.loadedFirmwareMetadataControl.Location = new System.Drawing.Point(164, 45);
			this.loadedFirmwareMetadataControl.Name = "loadedFirmwareMetadataControl";
			this.loadedFirmwareMetadataControl.Size = new System.Drawing.Size(211, 128);
			this.loadedFirmwareMetadataControl.TabIndex = 2;
			this.loadedFirmwareMetadataControl.TabStop = false;
			// 
			// UpdateFirmwareControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(loadedFirmwareMetadataControl);
			this.Controls.Add(actualFirmwareMetadataControl);
			this.Controls.Add(baseControlPanel1);
			this.Name = "UpdateFirmwareControl";
			this.Size = new System.Drawing.Size(390, 293);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
