using System;
using System.Text;
using System.Globalization;

namespace EvvaVo
{
	public class BaseInvariantDataConvertor : BaseInvariantDataParser
	{
		/// <summary>
		/// Metoda konwersji uint do int. 
		/// </summary>
		/// <param name="uval">wartosc uint</param>
		/// <returns>Do wyswietlania wartosci uint, konwersja na int jest konieczna ze wzgledu na w wyniku niejasnosci wewnetrznej dokumentacji firmy Microsoft (kolejnosc byte-ow), w ktorej nie sposob znalezc odpowiedniej metody, co by od razu konwertowala uint na string.</returns>
		public static Int32 UintToInt32(UInt32 uval)
		{
			// The bits are reinterpreted, not range-checked: 4294967295 gives -1 and 2147483648
			// gives -2147483648.
			return BitConverter.ToInt32(BitConverter.GetBytes(uval), 0);
		}


		/// <summary>
		/// Metoda konwersji uint do int.
		/// </summary>
		/// <param name="uval">wartosc uint</param>
		/// <returns>Do wyswietlania wartosci uint, konwersja na int64 jest konieczna ze wzgledu na w wyniku niejasnosci wewnetrznej dokumentacji firmy Microsoft (kolejnosc byte-ow), w ktorej nie sposob znalezc odpowiedniej metody, co by od razu konwertowala uint na string.</returns>
		public static Int64 UintToInt64(UInt64 uval)
		{
			// Same bit reinterpretation for 64 bits: UInt64.MaxValue gives -1.
			return BitConverter.ToInt64(BitConverter.GetBytes(uval), 0);
		}


		/// <summary>
		/// Metoda konwersji daty i czasu na ciag znakow
		/// </summary>
		/// <param name="dt">data i czas</param>
		/// <returns>ciag znakow</returns>
		public static string GetStringDateTime(DateTime dt)
		{
			return dt.ToString(CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Metoda konwertujaca ciag znakow na bajty
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool GetBytesFromAsciiString(string str, out byte[] data)
		{
			data = null;
			try {
				if (str == null) {
					str = "";
				}

				// ASCII encoding replaces each non-ASCII character with '?', so "zaż" is sent as
				// "za?".
				byte[] tmpdata = Encoding.ASCII.GetBytes(str);
				int len = tmpdata.Length;
				// One extra byte holds the terminating zero, so a null or empty string becomes a
				// single zero byte.
				data = new byte[len + 1];
				Array.Copy(tmpdata, data, len);
				data[len] = 0;	//znak konca ciagu znakow
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda konwertujaca bajty na ciag znakow
		/// </summary>
		/// <param name="offset">offset od poczatku w data</param>
		/// <param name="str">ciag znakow</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool GetAsciiStringFromBytes(byte[] data, int offset, int length, out string str)
		{
			str = "";
			if (offset < 0) {
				return false;
			}
			// A null buffer or a length of 0 or less counts as success with an empty string.
			if ((data == null) || (length <= 0)) {
				return true;
			}

			try {
				int diffsize = data.Length - offset;

				if (diffsize < 0) {
					return false;
				}
				// An offset exactly at the end of the buffer is success with an empty string; an
				// offset past the end is failure.
				if (diffsize == 0) {
					return true;
				}
				// The requested length must fit completely after offset; the text is not cut short
				// at the end of the buffer.
				if (diffsize < length) {
					return false;
				}

				// All length bytes are decoded, so zero terminators and anything after them stay
				// in the string.
				str = Encoding.ASCII.GetString(data, offset, length);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Metoda konwertujaca wartosc binarna, zapisana jako ciag znakow na tablice bajtow
		/// </summary>
		/// <param name="str">ciag znakow zawierajacy wartosc binarna</param>
		/// <param name="data_size">wielkosc bufora w bajtach</param>
		/// <param name="signed">zmienna ze znakiem</param>
		/// <param name="data">zwracany bufor wynikowy</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool GetBytesFromBinString(string str, int data_size, bool signed, out byte[] data)
		{
			data = null;
			try {
				if (string.IsNullOrEmpty(str)) {
					return false;
				}

				// Only sizes 1, 2, 4 and 8 are handled; any other size falls through and returns
				// true with data still null.
				switch (data_size) {
					case 1:
						if (signed) {
							sbyte tmpval = 0;
							if (!TryParseBinInt8(str, out tmpval)) {
								return false;
							}
							data = new byte[1];
							// The cast keeps the two's complement bits: -1 is stored as 0xFF.
							data[0] = (byte)tmpval;
						} else {
							byte tmpval = 0;
							if (!TryParseBinUInt8(str, out tmpval)) {
								return false;
							}
							data = new byte[1];
							data[0] = tmpval;
						}
						break;
					case 2:
						if (signed) {
							Int16 tmpval = 0;
							if (!TryParseBinInt16(str, out tmpval)) {
								return false;
							}
							// BitConverter uses the machine byte order, little-endian on x86, so
							// 0x1234 is stored as {0x34, 0x12}.
							data = BitConverter.GetBytes(tmpval);
						} else {
							UInt16 tmpval = 0;
							if (!TryParseBinUInt16(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						}
						break;
					case 4:
						if (signed) {
							Int32 tmpval = 0;
							if (!TryParseBinInt32(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						} else {
							UInt32 tmpval = 0;
							if (!TryParseBinUInt32(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						}
						break;
					case 8:
						if (signed) {
							Int64 tmpval = 0;
							if (!TryParseBinInt64(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						} else {
							UInt64 tmpval = 0;
							if (!TryParseBinUInt64(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						}
						break;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda konwertujaca wartosc calkowita, zapisana jako ciag znakow na tablice bajtow
		/// </summary>
		/// <param name="str">ciag zawierajacy wartosc calkowita</param>
		/// <param name="data_size">wielkosc bufora w bajtach</param>
		/// <param name="signed">zmienna ze znakiem</param>
		/// <param name="data">zwracany bufor wynikowy</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool GetBytesFromIntString(string str, int data_size, bool signed, out byte[] data)
		{
			data = null;
			try {
				if (string.IsNullOrEmpty(str)) {
					return false;
				}
				// As with binary strings, sizes other than 1, 2, 4 and 8 return true with data
				// null.
				switch (data_size) {
					case 1:
						if (signed) {
							sbyte tmpval = 0;
							if (!TryParseInt8(str, out tmpval)) {
								return false;
							}
							data = new byte[1];
							// A negative sbyte is stored by its bits, so -2 becomes 0xFE.
							data[0] = (byte)tmpval;
						} else {
							byte tmpval = 0;
							if (!TryParseUInt8(str, out tmpval)) {
								return false;
							}
							data = new byte[1];
							data[0] = tmpval;
						}
						break;
					case 2:
						if (signed) {
							Int16 tmpval = 0;
							if (!TryParseInt16(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						} else {
							UInt16 tmpval = 0;
							if (!TryParseUInt16(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						}
						break;
					case 4:
						if (signed) {
							Int32 tmpval = 0;
							if (!TryParseInt32(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						} else {
							UInt32 tmpval = 0;
							if (!TryParseUInt32(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						}
						break;
					case 8:
						if (signed) {
							Int64 tmpval = 0;
							if (!TryParseInt64(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						} else {
							UInt64 tmpval = 0;
							if (!TryParseUInt64(str, out tmpval)) {
								return false;
							}
							data = BitConverter.GetBytes(tmpval);
						}
						break;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda konwertujaca wartosc szesnastkowa, zapisana jako ciag znakow na tablice bajtow
		/// </summary>
		/// <param name="str">ciag zawierajacy wartosc szesnastkowa</param>
		/// <param name="data_size">wielkosc bufora w bajtach</param>
		/// <param name="data">zwracany bufor wynikowy</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool GetBytesFromHexString(string str, int data_size, out byte[] data)
		{
			data = null;
			byte val8;
			UInt16 val16;
			UInt32 val32;
			UInt64 val64;

			try {
				if (string.IsNullOrEmpty(str)) {
					return false;
				}
				// Sizes other than 1, 2, 4 and 8 return true with data null; the value must fit
				// the chosen size or parsing fails.
				switch (data_size) {
					case 1:
						if (!TryParseHex8(str, out val8)) {
							return false;
						}
						data = new byte[1];
						data[0] = val8;
						break;
					case 2:
						if (!TryParseHex16(str, out val16)) {
							return false;
						}
						data = BitConverter.GetBytes(val16);
						break;
					case 4:
						if (!TryParseHex32(str, out val32)) {
							return false;
						}
						data = BitConverter.GetBytes(val32);
						break;
					case 8:
						if (!TryParseHex64(str, out val64)) {
							return false;
						}
						data = BitConverter.GetBytes(val64);
						break;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda konwertujaca wartosc float, zapisana jako ciag znakow na tablice bajtow
		/// </summary>
		/// <param name="str">ciag zawierajacy wartosc float</param>
		/// <param name="data">zwracany bufor wynikowy</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool GetBytesFromFloatString(string str, out byte[] data)
		{
			data = null;
			try {
				float val;
				if (!TryParseFloat(str, out val)) {
					return false;
				}
				// Produces the 4 bytes of a single-precision IEEE 754 value in machine byte order.
				data = BitConverter.GetBytes(val);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda konwertujaca wartosc double, zapisana jako ciag znakow na tablice bajtow
		/// </summary>
		/// <param name="str">ciag zawierajacy wartosc double</param>
		/// <param name="data">zwracany bufor wynikowy</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool GetBytesFromDoubleString(string str, out byte[] data)
		{
			data = null;
			try {
				double val;
				if (!TryParseDouble(str, out val)) {
					return false;
				}
				// Produces the 8 bytes of a double-precision IEEE 754 value in machine byte order.
				data = BitConverter.GetBytes(val);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda ogolna. Jezeli nowe metody maja byc dodane do klasy, to powinny skorzystac z tej metody
		/// </summary>
		public static bool GetBinString(byte[] data, char separator, out string value)
		{
			return GetBinString(data, 0, data.Length, separator, out value);
		}


		/// <summary>
		/// Metoda ogolna. Jezeli nowe metody maja byc dodane do klasy, to powinny skorzystac z tej metody
		/// </summary>
		public static bool GetBinString(byte[] data, int offset, int length, out string value)
		{
			return GetBinString(data, offset, length, '\0', out value);
		}


		/// <summary>
		/// Metoda ogolna. Jezeli nowe metody maja byc dodane do klasy, to powinny skorzystac z tej metody
		/// </summary>
		public static bool GetBinString(byte[] data, int offset, int length, char separator, out string value)
		{
			value = "";
			try {
				int i = 0;
				string tmp = "";
				string sep = ".";
				bool addsep = true;
				byte[] tmpdata = null;

				// The whole range from offset to offset plus length must lie inside data; an empty
				// range or empty buffer is a failure.
				if ((data == null) || (length <= 0) || (offset < 0) || (data.Length == 0) || (data.Length < (offset + length))) {
					return false;
				}

				if (separator == '\0') {
					addsep = false;
				} else {
					sep = separator.ToString();
				}

				tmpdata = new byte[length];
				Array.Copy(data, offset, tmpdata, 0, length);

				// Bytes are written from the last to the first, so a little-endian buffer prints
				// most significant first: {0x01, 0x80} with '.' gives "1000.0000.0000.0001".
				for (i = tmpdata.Length - 1; i >= 0; i--) {
					// Each byte is padded to 8 digits, so 5 becomes "00000101" and every byte
					// takes the same width.
					tmp = System.Convert.ToString(tmpdata[i], 2).PadLeft(8, '0');	//konwersja do base 2 trzeba uzupelnic o 0 do 8 bit-ow

					if (addsep) {
						// The separator goes between the two nibbles of every byte and between
						// bytes, but not after the last byte printed.
						tmp = tmp.Insert(4, sep);

						if (i != 0) {
							tmp += sep;
						}
					}
					value += tmp;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		public static bool GetBinString(byte[] data, out string value)
		{
			// With no separator the digits run together; with '.', ' ' or '|' the output can be
			// read back by the TryParseBin methods using their default separator set.
			return GetBinString(data, '\0', out value);
		}
	}
}
