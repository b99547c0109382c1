/*
 * Wraps the CommonResources resource manager: GetString logs any exception and returns an empty
 * string instead, while GetObject lets exceptions pass to the caller.
 */
using System;
using EvvaVo;

namespace PcNcTerminalCommon
{
    public class CommonResourceManager : Singleton<CommonResourceManager>
    {
        public String GetString(String name)
        {
            try { return CommonResources.ResourceManager.GetString(name); }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return "";
            }
        }

        public Object GetObject(String name) { return CommonResources.ResourceManager.GetObject(name); }
    }
}
