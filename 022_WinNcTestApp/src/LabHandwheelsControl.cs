using System.Windows.Forms;

namespace WinNcTestApp
{
	// Набор элементов управления в виде маховичков
	public class LabHandwheelsControl : LabControlsControl<LabHandwheelControl>
	{
		// Конструктор по умолчанию
		public LabHandwheelsControl()
		{
			// Количество маховичков
			Count = 4;
		}
	}
}
