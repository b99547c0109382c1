using System;
using System.Globalization;

namespace EvvaVo
{
	///************************************************************************
	/// <summary>
	/// Klasa StringParser ma na celu zapewnienie poprawnego operowania znakami
	/// liczbowymi na wszystkich platformach. W zwiazku z koniecznoscia zapisu
	/// liczb w formacie anglojezycznym (np. 1.2) obowiazuje i zalecane uzywanie
	/// tej klasy do przeksztalcania ciagow liczb postaci tekstowej (string)
	/// na liczby [i odwrotnie].
	/// Klasa wewnetrznie wykorzystuje format niezalezny od ustawien regionalnych.
	/// </summary>
	/// <remarks>
	/// Metody klasy dzialaja tylko w formacie anglojezycznym!!!
	/// </remarks>
	///************************************************************************
	public class BaseInvariantDataParser
	{
		/// <summary>
		/// The invariant format keeps '.' as the decimal point whatever the regional settings, so
		/// "1.2" parses the same on every system.
		/// </summary>
		public static NumberFormatInfo nfi = NumberFormatInfo.InvariantInfo;
		/// <summary>
		/// Unsigned parsing allows only surrounding white space: no sign, no thousands separator,
		/// no decimal point.
		/// </summary>
		public static NumberStyles ns_uint = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
		public static NumberStyles ns_int = ns_uint | NumberStyles.AllowLeadingSign;
		public static NumberStyles ns_hex = ns_uint | NumberStyles.AllowHexSpecifier;
		/// <summary>
		/// Floats accept a leading or trailing sign and a decimal point, but no exponent and no
		/// thousands separator, so "1e3" and "1,000" are rejected.
		/// </summary>
		public static NumberStyles ns_float = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint;
		/// <summary>
		/// Only ns_double allows an exponent; TryParseDouble below uses ns_float, so exponent
		/// notation is rejected there too.
		/// </summary>
		public static NumberStyles ns_double = ns_float | NumberStyles.AllowExponent;


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w format daty i czasu w UTC
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="dt">data i czas</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseDateTimeUTC(string str, out DateTime dt)
		{
			// Parse does not convert the value to UTC; the result keeps whatever kind the string
			// implies, and only the failure fallback is the current UTC time.
			try {
				dt = DateTime.Parse(str, CultureInfo.InvariantCulture);
			} catch (Exception e) {
				Logger.LogException(e);
				// On failure dt still gets a value, the current UTC time, so callers must check
				// the return value rather than test dt.
				dt = DateTime.Now.ToUniversalTime();
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w format daty i czasu w UTC
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <returns>data i czas</returns>
		public static DateTime ParseDateTimeUTC(string str)
		{
			try {
				return DateTime.Parse(str, CultureInfo.InvariantCulture);
			} catch (Exception e) {
				Logger.LogException(e);
				// On failure the current UTC time is returned with no error signal, so a bad
				// string cannot be told apart from "now".
				return DateTime.Now.ToUniversalTime();
			}
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w format daty i czasu
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="dt">data i czas</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseDateTime(string str, out DateTime dt)
		{
			try {
				dt = DateTime.Parse(str, CultureInfo.InvariantCulture);
			} catch (Exception e) {
				Logger.LogException(e);
				// On failure dt gets the current local time, not the UTC time used by
				// TryParseDateTimeUTC.
				dt = DateTime.Now;
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w format daty i czasu
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <returns>data i czas</returns>
		public static DateTime ParseDateTime(string str)
		{
			try {
				return DateTime.Parse(str, CultureInfo.InvariantCulture);
			} catch (Exception e) {
				Logger.LogException(e);
				// A bad string returns the current local time silently; only the log records the
				// failure.
				return DateTime.Now;
			}
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe int8_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc int8_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseInt8(string str, out sbyte value)
		{
			value = 0;
			// Null and empty input return false without logging, unlike format errors caught
			// below.
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				// On a failed parse TryParse resets value to 0; numbers out of range, such as
				// "128" for sbyte, fail here.
				if (!SByte.TryParse(str, ns_int, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe int16_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc int16_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseInt16(string str, out Int16 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				if (!Int16.TryParse(str, ns_int, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe int32_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc int32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseInt32(string str, out Int32 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				if (!Int32.TryParse(str, ns_int, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe int64_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc int64_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseInt64(string str, out Int64 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				if (!Int64.TryParse(str, ns_int, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe uint8_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc uint8_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseUInt8(string str, out byte value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				// A leading sign is not allowed for unsigned types, so "-0" and "+5" are rejected.
				if (!Byte.TryParse(str, ns_uint, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe uint16_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc uint16_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseUInt16(string str, out UInt16 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				if (!UInt16.TryParse(str, ns_uint, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe uint32_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc uint32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseUInt32(string str, out UInt32 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				if (!UInt32.TryParse(str, ns_uint, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe uint64_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc uint64_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseUInt64(string str, out UInt64 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				if (!UInt64.TryParse(str, ns_uint, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe hex8_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc hex8_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseHex8(string str, out byte value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			// Replace removes every "0x" in the string, not just a prefix; "0x1F" becomes "1F",
			// which gives 31. An uppercase "0X" is not stripped and fails, and a bare "0x" is kept
			// because of the length test, so it fails too.
			if ((str.Length > 2) && (str.Contains("0x"))) {
				str = str.Replace("0x", "");
			}
			try {
				str = str.Trim();
				// AllowHexSpecifier takes only hex digits, so a leading sign or "h" suffix fails;
				// values over 0xFF overflow and return false.
				if (!Byte.TryParse(str, ns_hex, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe hex16_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc hex16_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseHex16(string str, out UInt16 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			if ((str.Length > 2) && (str.Contains("0x"))) {
				str = str.Replace("0x", "");
			}
			try {
				str = str.Trim();
				if (!UInt16.TryParse(str, ns_hex, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe hex32_t/uint32_t, w zaleznosci od obecnosci znakow "0x"
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc hex32_t/uint32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseHexOrUint32(string str, out UInt32 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			// The "0x" marker alone picks the base: "0x10" gives 16 and "10" gives 10; hex digits
			// without the marker, such as "1F", fail as decimal.
			if ((str.Length > 2) && (str.Contains("0x"))) {
				return TryParseHex32(str, out value);
			} else {
				return TryParseUInt32(str, out value);
			}
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe hex32_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc hex32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseHex32(string str, out UInt32 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			if ((str.Length > 2) && (str.Contains("0x"))) {
				str = str.Replace("0x", "");
			}
			try {
				str = str.Trim();
				if (!UInt32.TryParse(str, ns_hex, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe hex64_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc hex64_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseHex64(string str, out UInt64 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			if ((str.Length > 2) && (str.Contains("0x"))) {
				str = str.Replace("0x", "");
			}
			try {
				str = str.Trim();
				if (!UInt64.TryParse(str, ns_hex, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda usuwajaca wszystkie znaki rozdzielajace z postaci tekstowej liczby binarnej.
		/// </summary>
		/// <param name="str">postac tekstowa liczby binarnej</param>
		/// <returns>ciag znakow</returns>
		public static string RemoveBinSeparators(string str)
		{
			if (string.IsNullOrEmpty(str)) {
				return str;
			}
			// Dots, spaces and '|' are all removed, so "1010.0101", "1010 0101" and "1010|0101"
			// all become "10100101".
			str = str.Trim();
			str = str.Replace(".", "");
			str = str.Replace(" ", "");
			str = str.Replace("|", "");
			return str;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin8_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin8_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt8(string str, out byte value)
		{
			return TryParseBinUInt8(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin8_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin8_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt8(string str, char separator, out byte value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				// A '\0' separator means "remove the default set"; any other separator removes
				// only that character, and the string is not trimmed, so surrounding spaces make
				// the conversion fail.
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				// Convert.ToByte in base 2 accepts at most 8 digits; more digits overflow and the
				// catch returns false.
				value = Convert.ToByte(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin16_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin16_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt16(string str, out UInt16 value)
		{
			return TryParseBinUInt16(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin16_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin16_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt16(string str, char separator, out UInt16 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				value = Convert.ToUInt16(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin32_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt32(string str, out UInt32 value)
		{
			return TryParseBinUInt32(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin32_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt32(string str, char separator, out UInt32 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				value = Convert.ToUInt32(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin64_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin64_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt64(string str, out UInt64 value)
		{
			return TryParseBinUInt64(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin64_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin64_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinUInt64(string str, char separator, out UInt64 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				value = Convert.ToUInt64(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin8_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin8_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt8(string str, out sbyte value)
		{
			return TryParseBinInt8(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin8_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin8_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt8(string str, char separator, out sbyte value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				// Eight digits with a leading 1 are read as two's complement: "11111111" gives -1
				// and "10000000" gives -128.
				value = Convert.ToSByte(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin16_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin16_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt16(string str, out Int16 value)
		{
			return TryParseBinInt16(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin16_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin16_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt16(string str, char separator, out Int16 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				// Sixteen digits with a leading 1 give a negative value, for example
				// "1111111111111111" gives -1.
				value = Convert.ToInt16(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin32_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt32(string str, out Int32 value)
		{
			return TryParseBinInt32(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin32_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin32_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt32(string str, char separator, out Int32 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				value = Convert.ToInt32(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin64_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc bin64_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt64(string str, out Int64 value)
		{
			return TryParseBinInt64(str, '\0', out value);
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe binarna bin64_t
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="separator">znak separatora bitow</param>
		/// <param name="value">wartosc bin64_t</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBinInt64(string str, char separator, out Int64 value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				if (separator == '\0') {
					str = RemoveBinSeparators(str);
				} else {
					str = str.Replace(separator.ToString(), "");
				}
				value = Convert.ToInt64(str, 2);
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe float
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc float</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseFloat(string str, out float value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				if (!float.TryParse(str, ns_float, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w liczbe double
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="value">wartosc double</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseDouble(string str, out double value)
		{
			value = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Trim();
				// Parsed with ns_float, so exponent notation such as "1e3" returns false.
				if (!double.TryParse(str, ns_float, nfi, out value)) {
					return false;
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w bajty
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="data">bajty</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseBin(string str, out byte[] data)
		{
			data = null;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				// Only spaces are removed; each remaining pair of characters must be a hex byte.
				str = str.Replace(" ", "");	//usuwamy odstepy
				// An odd length is rounded down, and because pairs are cut from the end the first
				// character is dropped: "ABCDE" gives data[0]=0xBC and data[1]=0xDE.
				int len = str.Length / 2;
				data = new byte[len];
				// Text order is kept, so the first pair lands in data[0]; "0A1B" gives {0x0A,
				// 0x1B}.
				for (int n = str.Length - 2; n >= 0; n -= 2) {
					// A failure part-way returns false with data already allocated and partly
					// filled.
					if (!TryParseHex8(str.Substring(n, 2), out data[n / 2])) {
						return false;
					}
				}
			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Metoda przeksztalcania ciagu znakow w adres ip
		/// </summary>
		/// <param name="str">ciag znakow</param>
		/// <param name="data1">bajt starszy</param>
		/// <param name="data4">bajt mlodszy</param>
		/// <returns>w przypadku powodzenia: true, w przeciwnym razie false</returns>
		public static bool TryParseIp(string str, out byte data1, out byte data2, out byte data3, out byte data4)
		{
			data1 = 0;
			data2 = 0;
			data3 = 0;
			data4 = 0;
			if (string.IsNullOrEmpty(str)) {
				return false;
			}
			try {
				str = str.Replace(" ", "");	//usuwamy odstepy
				int len = str.Length;
				string[] arr = null;

				// Splitting into at most 4 parts leaves any extra dots in the last part:
				// "1.2.3.4.5" gives "4.5", which fails. Empty parts are removed, so "1..2.3.4" is
				// accepted as 1.2.3.4.
				arr = str.Split(new string[] { "." }, 4, StringSplitOptions.RemoveEmptyEntries);
				if (arr.Length < 4) {
					return false;
				}

				// Each part must be a decimal number from 0 to 255; the outputs are filled in
				// order, so a failure leaves earlier bytes set.
				if (!TryParseUInt8(arr[0], out data1)) {
					return false;
				}
				if (!TryParseUInt8(arr[1], out data2)) {
					return false;
				}
				if (!TryParseUInt8(arr[2], out data3)) {
					return false;
				}
				if (!TryParseUInt8(arr[3], out data4)) {
					return false;
				}

			} catch (Exception e) {
				Logger.LogException(e);
				return false;
			}
			return true;
		}
	}
}
