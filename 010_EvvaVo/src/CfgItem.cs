using System.Windows.Forms;
namespace EvvaVo
{
    /// <summary>
    /// Состояние параметра
    /// </summary>
    public enum CfgItemState
    {
        /// <summary>
        /// Unknown = 0 is what an uninitialized field of this type reads as.
        /// </summary>
        Unknown = 0,
        Empty = 1,      //пустое (сбросить в формах)
        Warning = 2,    //нестандартно
        Error = 3,      //ошибка    
        OK = 4         //устраивает
    }

    /// <summary>
    /// Тип узла дерева параметров
    /// </summary>
    public enum CfgNodeType
    {
        Unknown = 0,
        Config = 1,
        Device = 2,
        Slot = 3
    }

    /// <summary>
    /// Операции с параметрами
    /// </summary>
    public enum CfgOpCodes
    {
        /// <summary>
        /// Loading from Sercos uses 100, which keeps it apart from the consecutive 1 to 8 file and
        /// kernel operations.
        /// </summary>
        Unknown = 0,
        LoadFromKernel = 1,
        LoadFromFile = 2,
        SaveToKernel = 3,
        SaveToFile = 4,
        ClearConfig = 5,
        ClearItem = 6,
        AddChild = 7,
        RemoveChild = 8,
        LoadFromSercos = 100
    }

    /// <summary>
    /// Состояние конфигурации
    /// </summary>
    public enum CfgState
    {
        /// <summary>
        /// There is no zero member, so a default-initialized CfgState variable holds a value that
        /// is not named.
        /// </summary>
        Sync = 1,
        Edit = 2
    }
}
