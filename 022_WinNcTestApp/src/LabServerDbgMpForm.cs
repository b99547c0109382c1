/*
 * A dialog for editing debug machine parameters through a hosted LabDbgMpControl bound to the
 * server passed in. Its overrides set up the control's look and buttons, tear the control down,
 * and write its values to the machine through Apply. Parameter sets can also be read from and
 * written to XML files through PcNcSaveLoad.
 */
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class LabServerDbgMpForm : LabServerForm<LabDbgMpControl>
	{
		public LabServerDbgMpForm(AbstractServer server) 
				: base(server, "LabDbgMpControl")
		{
			// Kept so InitControl can hand the server to the hosted control.
			_server = server;
		}

		protected override void InternalInitializeControl(LabDbgMpControl control)
		{
			_control.Active = false;
			_control.BackColor = SystemColors.Control;
			_control.Font = new Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			_control.ForeColor = SystemColors.ControlText;
			_control.HelpVisible = true;
			Name = "LabServerDbgMpForm";
			Text = "Отладочные параметры";

			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			ClientSize = new System.Drawing.Size(640, 480);
		}

		protected override void InitControl()
		{
			// Only OK starts enabled; the Load and Save buttons start disabled.
			button_OK.Enabled = true;

			button_Load.Enabled = false;
			button_Save.Enabled = false;

			_control.InitControl(_server, true);
		}

		protected override void DestroyControl()
		{
			_control.DestroyControl();
		}

		protected override void Apply()
		{
			// Only ErrorCodes.NoError counts as written; every other code gets the same error
			// message.
			if ( _control.Apply() == ErrorCodes.NoError)
				MessageBox.Show(this, "Отладочные параметры успешно загружены в станок", "Запись отладочных параметров в ядро", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show(this, "Ошибка записи отладочных параметров в ядро. Скорее всего, не хватило timeout-а соединения. Возможно, не совпадает версия.", "Запись отладочных параметров в ядро", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		protected override void LoadFromXml()
		{
			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Filter = "Файлы настроек отладки (*.dbg_xml)|*.dbg_xml|Файлы настроек отладки (*.*)|*.*";
				// Cancelling the dialog leaves the current parameters untouched.
				if (ofd.ShowDialog() != DialogResult.OK)
					return;

				// A fresh holder is filled first, so a failed load never replaces the control's
				// current holder.
				DebugNcMachParamHolder holder = DebugNcMachParamHolder.CreateHolder();
				if (PcNcSaveLoad.LoadXml(holder, ofd.FileName))
				{
					_control.DebugParamHolder = holder;
					// Redraws the control so it shows the newly loaded holder.
					_control.Refresh();
				}
				else
					MessageBox.Show("Ошибка при загрузке настроек отладки");
			}
		}

		protected override void SaveToXml()
		{
			using (SaveFileDialog ofd = new SaveFileDialog())
			{
				ofd.Filter = "Файлы настроек отладки (*.dbg_xml)|*.dbg_xml";
				if (ofd.ShowDialog() != DialogResult.OK)
					return;

				// A false result from SaveXml is reported only by the message box; nothing else is
				// changed.
				if (!PcNcSaveLoad.SaveXml(_control.DebugParamHolder, ofd.FileName, false))
					MessageBox.Show("Не удалось сохранить настройки отладки в файл");
			}
		}
	}
}
