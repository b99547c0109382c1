/*
 * Enumerations for serial port kinds, configuration node kinds and configuration states;
 * COMPortType is byte-backed so it matches a one-byte struct field.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace EvvaVo
{
    public enum COMPortType : byte
    {
        COMPortType_Unknown = 0,
        COMPortType_Standart = 1,
        COMPortType_MOXACP114 = 2
    };

    public enum ConfigNodeType
    {
        Unknown = 0,
        Config = 1,
        Channel = 2,
        Mfunction = 3,
    };

    public enum ConfigState
    {
        Sync = 1,
        Edit = 2,
        LoadFromKernelError = 3
    };
}
