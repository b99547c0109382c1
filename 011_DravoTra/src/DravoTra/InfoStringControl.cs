/*
 * Shows a one-line status made of an icon and a text, both chosen by two byte indices that the
 * server reports in InfoString. At construction it reads an XML config into two tables that map
 * byte tokens to images and to strings. NcDataUpdate looks up both tokens under the GUI lock,
 * stores the result in _text and _image, and raises _data_changed when either differs. GuiUpdate
 * then copies those values into the picture box and label. Colours and font come from the
 * SettingsContainer and are applied again whenever it raises its change event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	/// <summary>
	/// Сводная информационная строчка (иконка и строчка прописью)
	/// </summary>
	public class InfoStringControl : BaseAppNcControl
	{
		/// <summary>
		/// Keys are boxed bytes, so lookups must also use byte values: a boxed int with the same
		/// number is not an equal key.
		/// </summary>
		protected Hashtable _PlcIcons;		// Хранит как коллекцию byte-token -> Image-object
		protected Hashtable _PlcText;		// Хранит как коллекцию byte-token -> string
		/// <summary>
		/// _text and _image are written by NcDataUpdate and read by GuiUpdate, each time between
		/// LockGui and UnlockGui.
		/// </summary>
		protected string _text;				// Текущая выбранная строка
		protected Image _image;				// Текущая выбранная иконка
		private SettingsContainer _SettingsContainer;

		// -----------------------------------------------------------------

		public InfoStringControl()
		{
			_text = "";
			_image = null;
			InitializeComponent();
			_PlcIcons = new Hashtable();
			_PlcText = new Hashtable();
			// The path is relative, so File.Exists resolves it against the process's current
			// directory.
			LoadPlcIconsAndText("plc_config/PlcConfig.xml");
		}

		/// <summary>
		/// Загрузить конфигурационный файл PLC с описанием иконок информационного экрана
		/// </summary>
		/// <param name="strConfigFileName"></param>
		private void LoadPlcIconsAndText(string strConfigFileName)
		{
			// With no config file both tables stay empty, so every lookup yields empty text and no
			// icon.
			if (!File.Exists(strConfigFileName))
				return;

			XmlDocument xml_doc = new XmlDocument();

			// Защищаем загрузку от исключений
			try
			{
				xml_doc.Load(strConfigFileName);
			}
			catch (Exception ex)
			{
				EvvaVo.Logger.LogException(ex);
				return;
			}

			// Читаем иконки
			foreach (XmlElement xml_element in xml_doc.SelectNodes("//PlcConfig/Images/Image"))
			{
				string str_token = xml_element.GetAttribute("Token");
				byte b_token = 0;
				
				// Защищаем каст от исключений
				try
				{
					// Only "0" to "255" parse. A value such as "256", "abc" or an empty string
					// from a missing attribute throws, is logged, and the element is skipped.
					b_token = Convert.ToByte(str_token);
				}
				catch (Exception ex)
				{
					EvvaVo.Logger.LogException(ex);
					continue;
				}

				string file_name = xml_element.GetAttribute("FileName");
				// The first element for a token wins and later duplicates are ignored. A missing
				// image file is skipped without logging; only a file that fails to load is logged.
				if (File.Exists(file_name) && !_PlcIcons.Contains(b_token))
				{
					Image img = null;
					// Защищаем загрузку изображения от исключений
					try
					{
						img = Image.FromFile(file_name);
					}
					catch (Exception ex)
					{
						EvvaVo.Logger.LogException(ex);
						continue;
					}

					_PlcIcons.Add(b_token, img);
				}
			}

			// Читаем тексты
			foreach (XmlElement xml_element in xml_doc.SelectNodes("//PlcConfig/Strings/String"))
			{
				string str_token = xml_element.GetAttribute("Token");
				byte b_token = 0;
				
				// Защищаем каст от исключений
				try
				{
					b_token = Convert.ToByte(str_token);
				}
				catch (Exception ex)
				{
					EvvaVo.Logger.LogException(ex);
					continue;
				}

				// A missing Text attribute gives an empty string, which is stored like any other
				// text.
				string str_text = xml_element.GetAttribute("Text");
				if (!_PlcText.Contains(b_token))
					_PlcText.Add(b_token, str_text);
			}
		}
		
		public SettingsContainer SettingsContainer
		{
			get { return _SettingsContainer; }
			set
			{
				// The new container is subscribed and its settings are applied at once by
				// UpdateInterfaceSettings below.
				if (value != null)
					value.eventSettingsChanged += new SettingsChanged(SettingsContainer_eventSettingsChanged);
				else if (_SettingsContainer != null)
					_SettingsContainer.eventSettingsChanged -= new SettingsChanged(SettingsContainer_eventSettingsChanged);
				
				_SettingsContainer = value;
				UpdateInterfaceSettings();
			}
		}

		private void SettingsContainer_eventSettingsChanged()
		{
			UpdateInterfaceSettings();
		}

		/// <summary>
		/// Does nothing when no container is set; the current colours and fonts are kept.
		/// </summary>
		private void UpdateInterfaceSettings()
		{
			if (_SettingsContainer != null)
			{
				this.ForeColor = _SettingsContainer.InterfaceSettings.ForeColor;
				this.BackColor = _SettingsContainer.InterfaceSettings.BackColor;
				
				labelMessage.Font = _SettingsContainer.InterfaceSettings.StatusBarFont;
				labelMessage.ForeColor = _SettingsContainer.InterfaceSettings.ForeColor;
				labelMessage.BackColor = _SettingsContainer.InterfaceSettings.BackColor;

				pictureBoxMessage.BackColor = _SettingsContainer.InterfaceSettings.BackColorIcons;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBoxMessage;
		private System.Windows.Forms.Label labelMessage;
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
					components.Dispose();			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBoxMessage = new System.Windows.Forms.PictureBox();
			this.labelMessage = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessage)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBoxMessage
			// 
			this.pictureBoxMessage.Dock = System.Windows.Forms.DockStyle.Left;
			this.pictureBoxMessage.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxMessage.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBoxMessage.Name = "pictureBoxMessage";
			this.pictureBoxMessage.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxMessage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBoxMessage.TabIndex = 0;
			this.pictureBoxMessage.TabStop = false;
			// 
			// labelMessage
			// 
			this.labelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelMessage.Location = new System.Drawing.Point(32, 0);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(414, 32);
			this.labelMessage.TabIndex = 1;
			this.labelMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// InfoStringControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.pictureBoxMessage);
			this.Name = "InfoStringControl";
			this.Size = new System.Drawing.Size(446, 32);
			this.Resize += new System.EventHandler(this.InfoStringControl_Resize);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessage)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void InfoStringControl_Resize(object sender, System.EventArgs e)
		{
			// Иконку всегда отображаем квадратной и достаточно маленькой чтоб не мешать выводу текста
			pictureBoxMessage.Width = pictureBoxMessage.Height;
		}

		public override void NcDataUpdate()
		{
			string text = String.Empty;
			Image img = null;

			if ((_server != null) && (_server.OpPanelData != null))
			{
				// A token with no table entry gives null, which becomes empty text and no icon,
				// clearing what was shown before.
				byte b_img = _server.InfoString.image_index;
				byte b_text = _server.InfoString.text_index;
				
				text = _PlcText[b_text] as string;
				if (text == null)
					text = String.Empty;

				img = _PlcIcons[b_img] as Image;
			}

			// Comparing and storing under the lock keeps the text and image consistent for
			// GuiUpdate.
			LockGui();

			if (_text != text)
			{
				_text = text;
				_data_changed = true;
			}

			// Images are compared by reference, so a change is seen only when the token maps to a
			// different table object.
			if (_image != img)
			{
				_image = img;
				_data_changed = true;
			}

			UnlockGui();
		}

		public override void GuiUpdate()
		{
			LockGui();

			// The flag is cleared first; controls are assigned only when they differ, so an
			// unchanged label or icon is not reset.
			_data_changed = false;

			if (pictureBoxMessage.Image != _image)
				pictureBoxMessage.Image = _image;

			if (labelMessage.Text != _text)
				labelMessage.Text = _text;

			UnlockGui();
		}
	}
}
