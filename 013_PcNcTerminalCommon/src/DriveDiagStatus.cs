/*
 * Lists the diagnostic states of a drive axis; each member carries a Russian Description attribute
 * giving its display text.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// DriveDiagStatus
	/// </summary>
	public enum DriveDiagStatus
	{
        [System.ComponentModel.Description("Обычное поведение оси")]
        Normal = 0,
        [System.ComponentModel.Description("Ось не готова")]
        Warning,
        [System.ComponentModel.Description("Для этой оси имеется ошибка")]
        Error,
        [System.ComponentModel.Description("Ось не участвует")]
        Disabled, 
        [System.ComponentModel.Description("С осью не согласован привод")]
        NoDrive, 
        /// <summary>
        /// Unlike Error, this marks a failed data read, such as missing data, not a fault on the
        /// axis.
        /// </summary>
        [System.ComponentModel.Description("Ошибка при чтении данных, к примеру, если данные отсутствуют.")]
        ErrorReading
	}

}
