namespace EvvaVo
{
	using System;
	using System.Reflection;
	using System.Text;
	using System.IO;
	using System.Windows.Forms;

    /// <summary>
    /// Класс текстовых утилитов
    /// </summary>
    public sealed class TextUtilites
    {
		/// <summary>
		/// Получить полное имя FANUC-файла
		/// </summary>
		/// <param name="strFullNcDirName"> Полное имя FANUC-директории </param>
		/// <param name="strShortNcFileName"> Короткое имя FANUC-файла </param>
		/// <param name="strFullNcFileName"> Полное имя FANUC-файла </param>
		/// <returns> bool true - OK; false - объекта нет</returns>
		public static bool GetFullNcFileName(string strFullNcDirName, string strShortNcFileName, out string strFullNcFileName)
		{
			strFullNcFileName = "";

			try
			{
				// NC paths always use a forward slash, whatever the PC separator; a null part is
				// treated as empty by string concatenation.
				strFullNcFileName = strFullNcDirName + "/" + strShortNcFileName;
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Получить полное имя FANUC-поддиректории
		/// </summary>
		/// <param name="strFullNcParentDirName"> Полное имя parent FANUC-директории </param>
		/// <param name="strShortNcChildDirName"> Короткое имя child FANUC-директории </param>
		/// <param name="strFullNcDirName"> Полное имя child FANUC-директории </param>
		/// <returns> bool true - OK; false - объекта нет</returns>
		public static bool GetChildNcDirName(string strFullNcParentDirName, string strShortNcChildDirName, out string strFullNcDirName)
		{
			strFullNcDirName = "";

			try
			{
				strFullNcDirName = strFullNcParentDirName + "/" + strShortNcChildDirName;
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Выделить из полного имя FANUC-директории с файлом и короткое имя FANUC-файла
		/// </summary>
		/// <param name="strFullNcFileName"> Полное имя FANUC-файла </param>
		/// <param name="strFullNcDirName"> Полное имя FANUC-директории </param>
		/// <param name="strNcShortFileName"> Короткое имя FANUC-файла </param>
		/// <returns> bool true - OK; false - объекта нет</returns>
		public static bool GetNcDirAndFileName(string strFullNcFileName, out string strFullNcDirName, out string strNcShortFileName)
		{
			strFullNcDirName = "";
			strNcShortFileName = "";
			int i1 = 0;

			try
			{
				// A null name throws here and is logged, returning false.
				if(strFullNcFileName.Length <= 0)
				{
					return false;
				}

				// Splits at the last slash: "/prg/a/O100" gives "/prg/a" and "O100", while "O100"
				// without a slash fails.
				i1 = strFullNcFileName.LastIndexOf("/");
				if(i1 < 0)
				{
					return false;
				}

				strFullNcDirName = strFullNcFileName.Substring(0, i1);
				strNcShortFileName = strFullNcFileName.Substring(i1 + 1);
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return false;
			}

			// A name ending in a slash fails, though the directory part has already been set.
			if(strNcShortFileName.Length <= 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
        /// Обрезка строки в Unicode(char) по первый встречный нулевой символ
		/// </summary>
		/// <param name="text"> Строка </param>
        public static void NcTrimString(ref string text)
		{
			if (String.IsNullOrEmpty(text)) 
			{
				return;
			}

			for (int ialpha = 0; ialpha < text.Length; ialpha++) 
			{
				// Cuts at the first NUL: "AB\0CD" becomes "AB"; a string without NUL stays
				// unchanged.
				if (text[ialpha] == 0) 
				{
					text = text.Substring(0, ialpha);
					return;
				}
			}
		}


		///<summary>
		/// Получить текст единицы измерения по переданному типу единиц измерения
		///</summary>
		///<param name="unitType">Тип едениц измерения</param>
        public static string GetUnitText(CommonUnitType unitType)
		{
            switch (unitType)
            {
                case CommonUnitType.Metric:
                    return "мм";
                case CommonUnitType.Inch:
                    return "дюйм";
                case CommonUnitType.Degree:
                    return "град";
                case CommonUnitType.Vel:
                    return "об/мин";
                default:
                    return "";
            }
		}

        ///<summary>
        /// Строка со значением сдвига оси с учетом системы измерения и размерности числа
        ///</summary>
        public static string AxZeroShiftString(AbstractServer server, AbstractAxis ax, out double ax_zero_shift, string format = "F3")
        {
            ax_zero_shift = 0;

            // Any failed condition leaves the shift at 0, so "0.000" is shown both for a real zero
            // and for missing data; a null ax throws.
            if (server != null && server.ConnectState == ConnectStates.Connected &&
                server.DriveOperData.drives != null && server.DriveOperData.drives.Length > ax.DriveIndex && ax.DriveIndex >= 0 &&
                server.MachParams != null && server.MachParams.DataHolder != null && server.MachParams.DataHolder.Drives != null &&
                server.MachParams.DataHolder.Drives.Count > ax.DriveIndex)
            {
                DriveMachParamHolder drive_mach_params = server.MachParams.DataHolder.Drives[ax.DriveIndex];
                // The raw drive value is scaled by the position discretization; with 1000 and a
                // factor of 0.001 the result is 1.
                ax_zero_shift = server.DriveOperData.drives[ax.DriveIndex].zero_shift * drive_mach_params.GetPosDiscr(true);
            }

            return ax_zero_shift.ToString(format);
        }
 
		/// <summary>
		/// Преобразование массива байт USASCII в строку 
		/// </summary>
		/// <param name="bytes"> Массив байт </param>
		///<returns> Строка </returns>
		public static string GetAsciiString(byte[] bytes)
		{
			if(bytes == null)
			{
				return "";
			}

			return TrimUnprintableChars(System.Text.Encoding.ASCII.GetString(bytes));
		}

		/// <summary>
		/// Преобразование массива байт в Unicode строку 
		/// </summary>
		/// <param name="bytes"> Массив байт </param>
		///<returns> Строка </returns>
		public static string GetUnicodeString(byte[] bytes)
		{
			if(bytes == null)
			{
				return "";
			}

			return TrimUnprintableChars(System.Text.Encoding.Unicode.GetString(bytes));
		}

		/// <summary>
		/// Преобразование массива байт в UTF8 строку
		/// </summary>
		/// <param name="bytes"> Массив байт </param>
		///<returns> Строка </returns>
		public static string GetUTF8String(byte[] bytes)
		{
			if(bytes == null)
				return "";
			return TrimUnprintableChars(System.Text.Encoding.UTF8.GetString(bytes));
		}

        /// <summary>
        /// Удаляем символы с юникод символом 0 (NUL, 0x00)
        /// </summary>
        public static string TrimUnprintableChars(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return "";
            }

            // Removes every NUL anywhere, unlike NcTrimString, which cuts at the first one:
            // "AB\0CD" becomes "ABCD".
            return s.Replace("\0", "");
        }

		/// <summary>
		/// Установить значение в поле-property в формате юникод, чтобы строковое представление значения доходило до контроллера
		/// </summary>
		/// <param name="prop"> Массив байт для поля-property </param>
        /// <param name="value"> Значение строкового представления значения, которое записываем в поле-property </param>
		///<returns> bool true - OK; false - объекта нет</returns>
		public static bool SetUnicodeStringProperty(byte[] prop, string value)
		{
			if(prop == null || prop.Length == 0)
			{
				return false;
			}

			try
			{
				int l = prop.Length;

				// The buffer is zeroed first, so a shorter value leaves no remains of the old one.
				Array.Clear(prop, 0, l);
				if(String.IsNullOrEmpty(value))
				{
					return true;
				}

				byte[] bs = System.Text.Encoding.Unicode.GetBytes(value);
				// The last two bytes are kept free for a UTF-16 terminating NUL; with a 10-byte
				// buffer at most 8 bytes, four characters, are copied.
				l = l - 2;
				if(bs.Length < l)
				{
					l = bs.Length;
				}

				// A buffer of 1 or 2 bytes gives a negative or zero limit, so it stays all zeros
				// and true is returned.
				if(l > 0)
				{
					Array.Copy(bs, prop, l);
				}
			}
			catch(Exception e)
			{
				Logger.LogException(e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Получить текст начального XML-тэга
		/// </summary>
		/// <param name="tag"> Исходный тэг </param>
		/// <returns> Текст тэга </returns>
        public static string GetBeginXmlTag(string tag)
		{
			return "<" + tag + ">";
		}

		/// <summary>
		/// Получить текст конечного XML-тэга
		/// </summary>
		/// <param name="tag"> Исходный тэг </param>
		/// <returns> Текст тэга </returns>
        public static string GetEndXmlTag(string tag)
		{
			return "</" + tag + ">";
		}
	

		/// <summary>
		/// Получить простое имя (без расширения) и папку расположения .exe-файла
		/// </summary>
		/// <param name="strDir"> Папка </param>
		/// <param name="strShortFileName"> Короткое имя файла без расширения</param>
		///<returns> bool true - OK; false - объекта нет</returns>
        public static bool GetAppFileName(out string strDir, out string strShortFileName)
		{
			strDir = "";
			strShortFileName = "";

			// Location of the assembly holding this code, which is the library file rather than
			// the .exe when loaded as a library.
			string fileLocation = Assembly.GetExecutingAssembly().Location;

			if(String.IsNullOrEmpty(fileLocation))
			{
				return false;
			}

			if(!GetPcDirAndFileName(fileLocation, out strDir, out strShortFileName))
			{
				return false;
			}

			return true;
		}

        /// <summary>
        /// Полное имя файла с заданным именем, расположенного там же, где .exe-файл
        /// </summary>
        /// <param name="shortFileName"> Короткое имя файла </param>
        /// <param name="strFullFileName"> Полное имя файла </param>
        ///<returns> bool true - OK; false - объекта нет</returns>
        public static bool GetFullBinFileName(string shortFileName, out string strFullFileName)
        {
            strFullFileName = "";
            string strDirPath = "";
            string strShortName = "";

            if (!GetAppFileName(out strDirPath, out strShortName))
            {
                return false;
            }

            // Path.Combine returns shortFileName unchanged when it is a rooted path.
            strFullFileName = Path.Combine(strDirPath, shortFileName);
            return true;
        }

		/// <summary>
		/// Получить простое имя файла (без расширения) и папку расположения заданного файла
		/// </summary>
		/// <param name="strFullFileName"> Полное имя файла </param>
		/// <param name="strDir"> Папка </param>
		/// <param name="strShortFileName"> Короткое имя файла без расширения</param>
		///<returns> bool true - OK; false - объекта нет</returns>
		public static bool GetPcDirAndFileName(string strFullFileName, out string strDir, out string strShortFileName)
		{
			strDir = "";
			strShortFileName = "";

			if(String.IsNullOrEmpty(strFullFileName))
			{
				return false;
			}

			strDir = Path.GetDirectoryName(strFullFileName);
			// Despite the summary the name keeps its extension: GetFileName, not
			// GetFileNameWithoutExtension.
			strShortFileName = Path.GetFileName(strFullFileName);

			if(String.IsNullOrEmpty(strDir) || String.IsNullOrEmpty(strShortFileName))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Найти кодировку текстового файла по первым байтам BOM
		/// </summary>
		/// <param name="data"> Данные </param>
		/// <param name="replaceBom"> Нужно удалять BOM </param>
		/// <param name="encoding"> Кодировка </param>
		///<returns> bool true - найдена; false - нет</returns>
		public static bool FindTextEncoding(ref byte[] data, bool replaceBom, out Encoding encoding)
		{
			byte[] newData = null;
			encoding = Encoding.ASCII;

			try
			{
                // A null array throws here, is logged and returns false.
                if (data.Length >= 4) {

                    // The 4-byte UTF-32 BOMs are tested before the 2-byte ones because FF FE 00 00
                    // also starts with the UTF-16 LE BOM FF FE.
                    if ((data[0] == 0x00) && (data[1] == 0x00) &&
                       (data[2] == 0xFE) && (data[3] == 0xFF)) {
                        if (replaceBom) {
                            // Нужно удалить BOM при преобразовании
                            newData = new byte[data.Length - 4];
                            Array.Copy(data, 4, newData, 0, newData.Length);
                            data = newData;
                        }

                        // UTF-32 big endian with BOM emission on.
                        encoding = new UTF32Encoding(true, true);

                        return true;
                    }

                    if ((data[0] == 0xFF) && (data[1] == 0xFE) &&
                       (data[2] == 0x00) && (data[3] == 0x00)) {
                        if (replaceBom) {
                            // Нужно удалить BOM при преобразовании
                            newData = new byte[data.Length - 4];
                            Array.Copy(data, 4, newData, 0, newData.Length);
                            data = newData;
                        }

                        encoding = Encoding.UTF32;

                        return true;
                    }
                }
                
                if (data.Length >= 3 &&
					(data[0] == 0xEF) && (data[1] == 0xBB) && 
					(data[2] == 0xBF)) 
				{
					if (replaceBom) 
					{
						// Нужно удалить BOM при преобразовании
						newData = new byte[data.Length - 3];
						Array.Copy(data, 3, newData, 0, newData.Length);
						data = newData;
					}

					encoding = Encoding.UTF8;

					return true;
				}

				// Without a BOM true is still returned with ASCII, so the result never signals
				// that no BOM was found.
				if(data.Length >= 2 &&
					(data[0] == 0xFE) && (data[1] == 0xFF)) 
				{
					if (replaceBom) 
					{
						// Нужно удалить BOM при преобразовании
						newData = new byte[data.Length - 2];
						Array.Copy(data, 2, newData, 0, newData.Length);
						data = newData;
					}

					encoding = Encoding.BigEndianUnicode;

					return true;
				}

				if(data.Length >= 2 &&
					(data[0] == 0xFF) && (data[1] == 0xFE)) 
				{
					if (replaceBom) 
					{
						// Нужно удалить BOM при преобразовании
						newData = new byte[data.Length - 2];
						Array.Copy(data, 2, newData, 0, newData.Length);
						data = newData;
					}

					encoding = Encoding.Unicode;

					return true;
				}
			}
			catch(Exception e)
			{
				Logger.LogException(e);
				return false;
			}


			// не нашли следов BOM. Предполагаем английский 
			encoding = Encoding.ASCII;

			return true;
		}


		/// <summary>
		/// Имеет ли строка вид МЗ[3] и возвращает индекс 3 в строке-результате без индекса
		/// </summary>
		/// <param name="src"> Исходная строка </param>
		/// <param name="src_withouth_index"> Строка-результат без индекса</param>
		/// <param name="index"> Индекс </param>
		///<returns> bool true - да; false - нет</returns>
		public static bool IsIndexedSring(string src, out string src_withouth_index, out int index)
		{
			src_withouth_index = "";
			index = 0;
			// The shortest accepted form has 3 characters, such as "[3]", which yields an empty
			// name.
			if(String.IsNullOrEmpty(src) || src.Length < 3)
			{
				return false;
			}

			int id = 0;

			if(src[src.Length - 1] != ']')
			{
				return false;
			}

			id = src.LastIndexOf('[');
			if(id < 0)
			{
				return false;
			}

			// The text between the brackets must parse as an int: "X[3]" gives "X" and 3, "X[]"
			// and "X[a]" fail, "X[-1]" gives -1.
			if(!int.TryParse(src.Substring(id + 1, src.Length - (id + 2)), out index))
			{
				return false;
			}

			src_withouth_index = src.Substring(0, id);

			return true;
		}

		/// <summary>
		/// AssemblyTitle
		/// </summary>
		public string AssemblyTitle
		{
			get
			{
				// Get all Title attributes on this assembly
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);

				// If there is at least one Title attribute
				if (attributes.Length>0)
				{
					// Select the first one
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];

					// If it is not an empty string, return it
					if (titleAttribute.Title != "")
					{
						return titleAttribute.Title;
					}
				}
				// If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
 
				return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().Location);
			}
		}

		/// <summary>
		/// AssemblyVersion
		/// </summary>
		public string AssemblyVersion
		{
			get
			{
				// Version is always set for a loaded assembly, so this does not return null.
				return Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		/// <summary>
		/// AssemblyDescription
		/// </summary>
		public string AssemblyDescription
		{
			get
			{
				// Get all Description attributes on this assembly
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
				if (attributes.Length == 0)
				{
					return "";
				}

				// If there is a Description attribute, return its value
				return ((AssemblyDescriptionAttribute)attributes[0]).Description;
			}
		}

		/// <summary>
		/// AssemblyProduct
		/// </summary>
		public string AssemblyProduct
		{
			get
			{
				// Get all Product attributes on this assembly
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
				// If there aren't any Product attributes, return an empty string
				if (attributes.Length == 0)
				{
					return "";
				}

				// If there is a Product attribute, return its value
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}

		/// <summary>
		/// AssemblyCopyright
		/// </summary>
		public string AssemblyCopyright
		{
			get
			{
				// Get all Copyright attributes on this assembly
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				// If there aren't any Copyright attributes, return an empty string
				if (attributes.Length == 0)
				{
					return "";
				}

				// If there is a Copyright attribute, return its value
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}

		/// <summary>
		/// AssemblyCompany
		/// </summary>
		public string AssemblyCompany
		{
			get
			{
				// Get all Company attributes on this assembly
				object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				// If there aren't any Company attributes, return an empty string
				if (attributes.Length == 0)
				{
					return "";
				}

				// If there is a Company attribute, return its value
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
	}
}
