using System;

namespace EvvaVo
{
    /// <summary>
    /// Members common to the configuration, its devices and its slots.
    /// </summary>
    public interface IIoConfigItem
    {
        // Тип записи комфигурации (CfgNodeType)
        CfgNodeType CfgType { get; }

        /// <summary>
        /// Size of this item's configuration data in bytes.
        /// </summary>
        UInt32 GetCfgSize();
        /// <summary>
        /// Upper limit on the length of AddData.
        /// </summary>
        UInt32 GetMaxAddDataSize();
        /// <summary>
        /// Configuration that owns this item.
        /// </summary>
        IIoConfig GetConfiguration();

        void Clear();

        // Размер данных, вводимых в слоте, в байтах
        UInt32 InpSizeBytes { get; }
        // Размер данных, выводимых в слоте, в байтах
        UInt32 OutSizeBytes { get; }
        // Текстовое описание данных, содержащихся в слоте (для вывода на панель информации в NCC)
        string Description { get; set; }
        // длина в байтах описания
        UInt32 DescriptionSize { get; }
        // получить массив байт с описанием
        Byte[] GetDescriptionData();
        // Установить описание
        Boolean SetDescription(Byte[] data, Int32 offset, UInt32 size_in_bytes);
        // Дополнительные данные, специфичные для слота
        Byte[] AddData { get; set; }

        /// <summary>
        /// Length of the additional data in bytes.
        /// </summary>
        UInt32 AddDataSize { get; set; }

        // Состояние записи комфигурации (<PolarisTypes.h>::CfgItemState)
        CfgItemState ItemState { get; }

        /// <summary>
        /// Passes a change on to the GUI.
        /// </summary>
        void UpdateGui();
    }
}
