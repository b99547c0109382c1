/*
 * Describes a tree of configuration items: each item reports its config and data sizes, yields an
 * MCommandsConfig, holds a description and extra bytes, and adds or removes children by index.
 */
using System;
using System.Windows.Forms;
using PcNcTerminalCommon;
using System.ComponentModel;

namespace DravoTra
{
    public interface IConfigItem
    {
        uint GetConfigSize();
        uint GetMaxAddDataSize();
        MCommandsConfig GetConfig();
        void Clear();
        int GetChildCount();
        string Description { get; set; }
        uint DescriptionSize { get; }
        Byte[] AddData { get; set; }
        uint AddDataSize { get; }
        void RemoveChild(int i);
        IConfigItem AddChild();
    }
}
