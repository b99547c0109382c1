using System;

namespace WinNcTestApp
{
	/// <summary>
	/// Предоставляет способы преобразования величин для входных-выходных данных драйвера.
	/// </summary>
	public sealed class LabConvertor
	{
		/// <summary>
		/// Переводит во внутренние единицы.
		/// </summary>
		/// <param name="val_discr">Входная величина.</param>
		/// <returns></returns>
		public static int GetIntValue( double val_discr )
		{
			//преобразуем
			return (int)Math.Ceiling( (double)(val_discr - 0.5) );
		}
		
		/// <summary>
		/// Переводит во внутренние единицы с учётом дискреты.
		/// </summary>
		/// <param name="val_discr">Входная величина.</param>
		/// <param name="discr">Дискрета.</param>
		/// <returns></returns>
		public static int GetIntValue( double val_discr, double discr )
		{
			// A step of zero falls back to plain rounding instead of dividing by zero.
			if( discr == 0 )
				return GetIntValue( val_discr );

			//преобразуем
			return (int)System.Math.Ceiling( (double)(val_discr / discr - 0.5) );
		}
	}
}
