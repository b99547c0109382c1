using System.Windows.Forms;

namespace WinNcTestApp
{
	// Набор приводов, отображаемых контролами LabDriveControl
	public class LabDrivesControlBase : LabControlsControl<LabDriveControl>
	{
		// Конструктор по умолчанию
		public LabDrivesControlBase()
		{
			// Количество дочерних контролов
			Count = 0;
		}
	}
}
