using System.IO;
using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Строка файлового менеджера: файл или папка ЧПУ (FileData) либо компьютера (FileInfo,
	/// DirectoryInfo); для строки перехода на уровень вверх все три пусты.
	/// </summary>
	public class DisplayedFileData
	{
		public DisplayedFileDataType Type;
		public FileData FileData;
		public FileInfo FileInfo;
		public DirectoryInfo DirectoryInfo;

		public string ShortFileName
		{
			get
			{
				if (FileData != null)
					return FileData.ShortFileName;
				if (FileInfo != null)
					return FileInfo.Name;
				if (DirectoryInfo != null)
					return DirectoryInfo.Name;
				return "..";
			}
		}
	}
}
