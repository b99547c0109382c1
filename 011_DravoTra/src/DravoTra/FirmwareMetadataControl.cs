using System.Drawing;
using System.Windows.Forms;

using EvvaVo;

namespace DravoTra
{
	/// <summary>
	/// Панель с заголовком и сведениями о версиях компонентов ЧПУ (NC_VERSION_T в PropertyGrid).
	/// NotAvailableSplash закрывает сведения надписью "Нет данных".
	/// </summary>
	public class FirmwareMetadataControl : BaseControlPanel
	{
		private PropertyGrid propertyGridVersion;
		private Label labelNotAvailable;

		public FirmwareMetadataControl()
		{
			propertyGridVersion = new PropertyGrid();
			propertyGridVersion.Dock = DockStyle.Fill;
			propertyGridVersion.HelpVisible = false;
			propertyGridVersion.ToolbarVisible = false;
			propertyGridVersion.PropertySort = PropertySort.NoSort;
			labelNotAvailable = new Label();
			labelNotAvailable.Dock = DockStyle.Fill;
			labelNotAvailable.TextAlign = ContentAlignment.MiddleCenter;
			labelNotAvailable.Text = "Нет данных";
			labelNotAvailable.Visible = false;
			Controls.Add(labelNotAvailable);
			Controls.Add(propertyGridVersion);
			// Заголовок (labelHeader, Dock = Top) раскладывается последним, заполнение - под ним.
			Controls.SetChildIndex(labelNotAvailable, 0);
			Controls.SetChildIndex(propertyGridVersion, 1);
		}

		public NC_VERSION_T SetVersionData
		{
			set
			{
				propertyGridVersion.SelectedObject = value;
				propertyGridVersion.ExpandAllGridItems();
			}
		}

		public bool NotAvailableSplash
		{
			get { return labelNotAvailable.Visible; }
			set
			{
				labelNotAvailable.Visible = value;
				propertyGridVersion.Visible = !value;
			}
		}
	}
}
