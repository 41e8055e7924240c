using System;

namespace ConfigMode
{
    /// <summary>
    /// Where the tool keeps its configuration, beside the exe.
    /// </summary>
    public static class ConfigMain
    {
        /// <summary>
        /// The config folder: host plant \ project \ product.
        /// </summary>
        public static string Config_Path = AppDomain.CurrentDomain.BaseDirectory + "config";

        /// <summary>
        /// The ToolSetting of the chosen project.
        /// </summary>
        public static string FireSetting_Path = AppDomain.CurrentDomain.BaseDirectory + "setting.xml";

        /// <summary>
        /// The GeneralSetting (shared folder).
        /// </summary>
        public static string GeneralSetting_Path = AppDomain.CurrentDomain.BaseDirectory + "GeneralSetting.xml";
    }
}
