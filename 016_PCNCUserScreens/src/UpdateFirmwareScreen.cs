/*
 * Lets the operator view the controller's firmware version, load a firmware package from disk,
 * send it to the controller, or copy files to it. A package is split at the first '#', '!', '/',
 * 'b' byte sequence. The bytes before it are parsed as an XML header whose elements fill an
 * NC_VERSION_T, and the bytes from the marker on are kept as the payload. Sending the payload or
 * copying files is queued with BeginInvoke, writes into the controller inside a server session,
 * and then hard-resets the kernel. bFirmwareLoaded and firmwareData carry a loaded package from
 * the load key to the send key.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Text;
using System.Collections.Generic;

using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
	/// <summary>
	/// Диалоговое окно "Обновление ПО"
	/// </summary>
	public class UpdateFirmwareScreen : BaseUserScreen
	{
		private NC_VERSION_T currentFirmwareVersion;
		/// <summary>
		/// True only after a package's header parsed completely; it gates the first function key
		/// and, together with a non-null firmwareData, the send itself.
		/// </summary>
		private bool bFirmwareLoaded;
		/// <summary>
		/// Payload bytes from the marker to the end of the package; may be assigned even when the
		/// header later fails to parse, so bFirmwareLoaded is what marks them valid.
		/// </summary>
		private byte[] firmwareData;
		private System.ComponentModel.IContainer components = null;
		private UpdateFirmwareControl updateFirmwareControl = new UpdateFirmwareControl();

		public UpdateFirmwareScreen()
		{
			InitializeComponent();
			updateFirmwareControl.Left = 0;
			updateFirmwareControl.Top = 0;
			updateFirmwareControl.Dock = DockStyle.Fill;
			updateFirmwareControl.Parent = this;
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			base.InitControl(server, activate);

			updateFirmwareControl.InitControl(server, activate);

			_ChildControls.Clear();
			_ChildControls.Add(updateFirmwareControl);

			return ErrorCodes.NoError;
		}

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);

			if (fPanel != null)
			{
				// Обновить загруженной
				fPanel.Buttons[0].ButtonText = "Обновить загруженной";
				// Sending is enabled only after a package has loaded successfully.
				fPanel.Buttons[0].ButtonEnabled = bFirmwareLoaded;
				// Загрузить прошивку
				fPanel.Buttons[1].ButtonText = "Загрузить прошивку...";
				// Обновить простой
				fPanel.Buttons[2].ButtonText = "Обновить простой...";
				// Возврат
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Назад";
			}

			// Перезапуск ядра ЧПУ
			sPanel.Buttons[7].ButtonText = "Перезапуск\nядра ЧПУ";
		}

		/// <summary>
		/// Text that is not a number yields 0 after logging; a missing element or a value beyond
		/// uint range throws past this catch to the caller's general handler.
		/// </summary>
		private uint GetUintFromXMLElement(XmlElement root, string elementName)
		{
			try
			{
				return uint.Parse(root[elementName].InnerText);
			}
			catch (FormatException exc)
			{
				Logger.LogException(exc);
				return 0;
			}
		}

		public override void OnSPanelButtonClicked(IPCNCButton button)
		{
			// Перезапуск ядра ЧПУ
			if (button.Index == 7)
			{
				// Soft key index 7 hard-resets the controller kernel immediately, with no
				// confirmation.
				_Server.NcFunctions.NcExit(NcExitCodes.NcExit_HardReset);
			}
		}

		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
				// Обновить загруженной
				case 0:
				{
					// Both checks are needed because a failed header parse can leave payload bytes
					// behind while the flag is false.
					if (!bFirmwareLoaded || firmwareData == null)
					{
						PCNCMessageBox.Show("Прошивка не выбрана",
							MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						return;
					}

					SendFirmwareToNcDirect(firmwareData);

					break;
				}

				// Загрузить прошивку
				case 1:
				{
					using (PCNCOpenFilesDialog openFileDialog = new PCNCOpenFilesDialog())
					{
					openFileDialog.Filter = ".pack";

					if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						NC_VERSION_T nc_version = new NC_VERSION_T();

						byte[] data;

						try
						{
							data = File.ReadAllBytes(openFileDialog.FileName);
						}
						catch (Exception exc)
						{
							Logger.LogException(exc);
							PCNCMessageBox.Show("Невозможно открыть файл!",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
							// Each failure path clears the flag, shows the unavailable splash for
							// the loaded side and redraws the panels, so an older loaded package
							// can no longer be sent.
							bFirmwareLoaded = false;
							updateFirmwareControl.SetNotAvailableSplash(false, true);
							UpdatePanels();
							break;
						}

						int firstPartEnd = -1;

						// Finds the first offset where the four marker bytes occur in sequence;
						// everything before that offset is the header.
						for (int i = 0; i < data.GetLength(0) - 5; ++i)
						{
							if ((data[i] == '#') &&
								(data[i + 1] == '!') &&
								(data[i + 2] == '/') &&
								(data[i + 3] == 'b'))
							{
								firstPartEnd = i;
								break;
							}
						}

						// With no marker there is no header boundary, so the package is rejected.
						if (firstPartEnd == -1)
						{
							PCNCMessageBox.Show("Некорректный формат файла",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
							bFirmwareLoaded = false;
							updateFirmwareControl.SetNotAvailableSplash(false, true);
							UpdatePanels();
							break;
						}

						// A marker at offset 0 gives an empty header, which LoadXml rejects below.
						byte[] firstPart = new byte[firstPartEnd];
						Array.Copy(data, firstPart, firstPartEnd);

						string xmlString = Encoding.UTF8.GetString(firstPart);

						XmlDocument document = new XmlDocument();
						// With no resolver, the parser does not fetch external DTDs or entities
						// referenced by the header.
						document.XmlResolver = null;
						try
						{
							document.LoadXml(xmlString);
						}
						catch (Exception exc)
						{
							Logger.LogException(exc);
							PCNCMessageBox.Show("Некорректный формат файла",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
							bFirmwareLoaded = false;
							updateFirmwareControl.SetNotAvailableSplash(false, true);
							UpdatePanels();
							break;
						}

						// The payload includes the marker itself: with the marker at 1200 in a
						// 50000-byte file, 48800 bytes are copied, starting at the '#'.
						firmwareData = new byte[data.GetLength(0) - firstPart.GetLength(0)];

						Array.Copy(data, firstPartEnd, firmwareData, 0, data.GetLength(0) - firstPart.GetLength(0));

						try
						{
							XmlElement el = document.DocumentElement;
							var ch = el.ChildNodes;
							// Text fields are stored as ASCII bytes; any element missing from the
							// header throws here, and the whole package is rejected.
							nc_version._drv_version.date_text = Encoding.ASCII.GetBytes(el["DRVDATE"].InnerText);
							nc_version._drv_version.drv_desc_text = Encoding.ASCII.GetBytes(el["DRVDESC"].InnerText);
							nc_version._drv_version.drv_version = GetUintFromXMLElement(el, "DRVVER");
							nc_version._drv_version.is_virtual = 0;
							nc_version._drv_version.os_text = Encoding.ASCII.GetBytes(el["DRVOSTEXT"].InnerText);
							nc_version._drv_version.time_text = Encoding.ASCII.GetBytes(el["DRVTIME"].InnerText);

							// The kernel's date and time come from two elements joined by a single
							// space.
							nc_version._kernel_version.date_time_text = Encoding.ASCII.GetBytes(el["NCDATE"].InnerText + " " + el["NCTIME"].InnerText);
							nc_version._kernel_version.dbg_mp_version = GetUintFromXMLElement(el, "DBGMPVER");
							nc_version._kernel_version.feature_text = Encoding.ASCII.GetBytes(el["FEATURETEXT"].InnerText);
							nc_version._kernel_version.fs_version = GetUintFromXMLElement(el, "FSVER");
							nc_version._kernel_version.mp_major_version = GetUintFromXMLElement(el, "MPMAJORVER");
							nc_version._kernel_version.mp_minor_version = GetUintFromXMLElement(el, "MPMINORVER");
							nc_version._kernel_version.nc_major_version = GetUintFromXMLElement(el, "NCMAJORVER");
							nc_version._kernel_version.nc_minor_version = GetUintFromXMLElement(el, "NCMINORVER");
							nc_version._kernel_version.os_ext_text = Encoding.ASCII.GetBytes(el["OSEXT"].InnerText);
							nc_version._kernel_version.platform_text = Encoding.ASCII.GetBytes(el["PLATFORM"].InnerText);

							nc_version._libs_version.libc_text = Encoding.ASCII.GetBytes(el["GLIBCVER"].InnerText);
							nc_version._libs_version.libstdcpp_text = Encoding.ASCII.GetBytes(el["CPPLIBVER"].InnerText);
						}
						catch (Exception exc)
						{
							Logger.LogException(exc);
							PCNCMessageBox.Show("Некорректный формат файла",
								MessageBoxButtons.OK,
								MessageBoxIcon.Error);
							bFirmwareLoaded = false;
							updateFirmwareControl.SetNotAvailableSplash(false, true);
							UpdatePanels();
							break;
						}

						bFirmwareLoaded = true;
						// Called with false here and with true in OnShowUserScreen, which passes
						// the version read from the controller.
						updateFirmwareControl.SetVersionData(false, nc_version);
					updateFirmwareControl.SetNotAvailableSplash(false, false);
					UpdatePanels();
				}
				else
				{
					// Cancelling the dialog also clears the loaded state, so a previously loaded
					// package cannot be sent afterwards.
					updateFirmwareControl.SetNotAvailableSplash(false, true);
					bFirmwareLoaded = false;
					UpdatePanels();
				}
					}
					break;
			}

				case 2:
				{
                using (PCNCOpenFilesDialog openFileDialog = new PCNCOpenFilesDialog())
                {
                    if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
						CopyFilesAndFoldersFromPCDirect(openFileDialog.Files, openFileDialog.Directories);
					}
				}
				break;
			}
			}
		}

		public override void OnShowUserScreen()
		{
			HelpText = "Работа с обновлением прошивки ЧПУ";
			// A nonzero result means the version could not be read, so the current-version side
			// shows the unavailable splash instead of data.
			if (((AbstractServer)ConnectionManager.Instance._Client).NcFunctions.GetNcVersionEx(ref currentFirmwareVersion) != 0)
			{
				updateFirmwareControl.SetNotAvailableSplash(true, true);
			}
			else
			{
				updateFirmwareControl.SetVersionData(true, currentFirmwareVersion);
				updateFirmwareControl.SetNotAvailableSplash(true, false);
			}
		}

		public override bool OnBeforeExit()
		{
			return true;
		}

		public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
		{
			base.UpdateInterfaceSettings(InterfaceSettings);
		}

		private void SendFirmwareToNcDirect(byte[] firmwareData)
		{
			DlgVoid ackFunc = delegate ()
			{
				InternalSendFirmwareToNcDirect(firmwareData);
			};

			// BeginInvoke queues the transfer on the control's thread and returns at once, so the
			// click handler finishes before the write starts, and the returned error code is
			// discarded.
			BeginInvoke(ackFunc);
		}

		private ErrorCodes InternalSendFirmwareToNcDirect(byte[] firmwareData)
		{
			ErrorCodes err = ErrorCodes.NoError;

			// Передавать будем в корень
			FileData rootDir;

			// Either a failed or a null root lookup ends the transfer before any session is
			// opened.
			err = _Server.FileManager.GetNcRootDirectory(out rootDir);
			if (err != ErrorCodes.NoError)
			{
				return err;
			}
			if (rootDir == null)
			{
				return ErrorCodes.GenericError;
			}

			string ncFileName = "GarriToFirmware";
			// The session brackets only the write and is closed whether or not the write
			// succeeded.
			Guid sessionID = _Server.StartOfSession(SessionReasons.UserScreen);
			err = _Server.FileManager.WriteNcFileDirect(ncFileName, firmwareData, sessionID);
			_Server.EndOfSession(sessionID);

			if (err != ErrorCodes.NoError)
			{
				PCNCMessageBox.Show("Не удалось скопировать прошивку в МРВ",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);

				return err;
			}

			// The kernel is hard-reset only after a successful write, and _NeedRefresh is set
			// afterwards.
			_Server.NcFunctions.NcExit(NcExitCodes.NcExit_HardReset);

			_NeedRefresh = true;

			return err;
		}

		/// <summary>
		/// Only the selected files are copied, each to the controller's root directory under its
		/// own name. The kernel is restarted once, after the last copy, when any file was copied.
		/// </summary>
		private void CopyFilesAndFoldersFromPCDirect(List<FileInfo> files, List<DirectoryInfo> directories)
		{
			DlgVoid ackFunc = delegate ()
			{
				bool copied = false;
				foreach (FileInfo info in files)
				{
					// A failed copy has already shown its own message; the loop keeps going, so
					// later files are still copied.
					if (CopyFileToNcDirect(null, info.FullName) == ErrorCodes.NoError)
						copied = true;
				}
				if (copied)
				{
					_Server.NcFunctions.NcExit(NcExitCodes.NcExit_HardReset);

					_NeedRefresh = true;
				}
			};

			BeginInvoke(ackFunc);
		}

		private ErrorCodes CopyFileToNcDirect(FileData fileData, string file)
		{
			ErrorCodes err = ErrorCodes.NoError;

			// A null fileData stands for the controller's root directory; a failed or null lookup
			// returns before any copy.
			if (fileData == null)
			{
				// Передавать будем в корень
				err = _Server.FileManager.GetNcRootDirectory(out fileData);
				if (err != ErrorCodes.NoError)
				{
					return err;
				}
			}

			if (fileData == null)
			{
				return ErrorCodes.GenericError;
			}

			string pcDir;
			string pcFile;
			// Найти ПУТЬ из полного имени файла на ПК
			if (!TextUtilites.GetPcDirAndFileName(file, out pcDir, out pcFile))
			{
				return ErrorCodes.GenericError;
			}
			// Path.Combine returns the second argument unchanged when it is rooted, so a full path
			// in file is used as the source as it stands.
			string srcPcFileName = System.IO.Path.Combine(pcDir, file);
			// The controller-side name is only the file name part, so files with the same name
			// from different folders end up under the same name.
			string ncFileName = pcFile;

			Guid sessionID = _Server.StartOfSession(SessionReasons.UserScreen);
			err = _Server.FileManager.CopyPcFileToNcDirect(srcPcFileName, ncFileName, sessionID);
			_Server.EndOfSession(sessionID);

			if (err != ErrorCodes.NoError)
			{
				PCNCMessageBox.Show("Не удалось скопировать файл " + ncFileName + " в МРВ",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);

				return err;
			}

			return err;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		}
	}
}
